/*
 * Pulls options balances, options positions and options orders from the private Binance client and
 * merges them into the shared _balances, _positions and _orders dictionaries, raising a change
 * notification after each import. The three importers share the _optionsAuthenticationFailed flag.
 * The first ExchangeException whose code is in _authenticationErrors logs a warning and sets the
 * flag, and every later call to any of them then returns before contacting the exchange. For
 * portfolio-margin accounts it also works out available balance and buying or selling power from
 * those balances and positions. It also sets margin adjustment limits on isolated positions and
 * lists symbols with received orders.
 */
using ConcurrentCollections;
using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.WebService.Models;
using System.Collections.Concurrent;
using System.Linq;
using System.Text.Json.Nodes;


namespace MITEVEX.Engine.Exchanges.Binance
{
    public partial class BinanceSWExchange : SWExchangeBase
    {
        #region Options trading

        /// <summary>
        /// Fetches the options asset list and creates or updates one option-kind SWBalance per
        /// currency. An existing balance is reused, so its identity stays stable across polls, and
        /// only its figures are overwritten.
        /// </summary>
        public async Task ImportOptionsAccountInformationAndParseIntoSWBalances(SWSubscribeType subscribeType)
        {
            try
            {
                // Once any options importer has hit an authentication error, this call is skipped
                // entirely while the flag stays set.
                if (_optionsAuthenticationFailed)
                    return;

                // Unsubscribing does nothing here: balances already imported are neither cleared
                // nor removed.
                if (subscribeType == SWSubscribeType.UnSubscribe)
                    return;

                var optionsAccountInformation = await BinancePrivateExchange.GetOptionsAccountAssetInformation();

                foreach (var bBal in optionsAccountInformation)
                {
                    // An asset without a Balance value is skipped completely, so no SWBalance is
                    // created for it.
                    if (bBal.Balance.HasValue)
                    {
                        // The key carries ExchangeInstrumentKind.Option as well as the currency,
                        // so an options balance does not share an entry with a balance of another
                        // kind in the same currency.
                        string key = GetBalanceKey(ExchangeInstrumentKind.Option, bBal.Currency);
                        SWBalance? swBalance;

                        if (_balances.TryGetValue(key, out swBalance) == false)
                        {
                            // A new balance gets its currency, display currency and kind before
                            // TryAdd publishes it, so readers of _balances never see it half set
                            // up.
                            swBalance = GetNewSWBalance(key);
                            SetBaseCurrencyOnSWBalance(swBalance, bBal.Currency);
                            await SetSWBalanceDisplayBaseCurrency(swBalance);
                            swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Option;
                            _balances.TryAdd(key, swBalance);
                        }

                        // The REST request time of this response is passed in, and
                        // ShouldUpdateSWBalanceBasedOnSWUpdateTime decides whether these values
                        // replace what the balance already holds.
                        if (await ShouldUpdateSWBalanceBasedOnSWUpdateTime(bBal.RestRequestTimeUTC, swBalance))
                        {
                            // Tag keeps the raw exchange record alongside the mapped values.
                            swBalance.Tag = bBal;

                            swBalance.BaseCurrency_WalletBalance = bBal.Balance.Value;
                            swBalance.BaseCurrency_InitialMargin = bBal.PositionMargin;
                            // Variation margin and realised PnL are set to null on every update,
                            // and a missing unrealised PnL becomes 0 rather than null.
                            swBalance.BaseCurrency_VariationMargin = null;
                            swBalance.BaseCurrency_UPnl = bBal.UnrealizedPNL.GetValueOrDefault();
                            swBalance.BaseCurrency_RPnl = null;
                            swBalance.BaseCurrency_Available = bBal.Available;
                        }
                    }
                }

                // The notification fires after the loop even when the response was empty or no
                // balance passed the time check.
                await NotifyBalancesChanged();
            }
            catch (ExchangeException ex)
            {
                // Only error codes listed in _authenticationErrors are absorbed; any other
                // ExchangeException is rethrown, and exceptions of other types are not caught
                // here.
                if (_authenticationErrors.Contains(ex.ExchangeError.ExchangeErrorCode))
                {
                    await Logger.LogWarningMessageOnce("The API key you used to connect to " + BinancePrivateExchange.ExchangeName.ToString() + " is either not permissioned for this IP address, or for Options trading.", null);
                    _optionsAuthenticationFailed = true;
                    return;
                }
                else
                    throw;
            }
        }

        /// <summary>
        /// Builds a fresh SWPosition for each options position and stores it under a net-side key.
        /// Instrument data and Greeks are taken from the market data provider's option caches, and
        /// the position is dropped with a logged warning when any lookup fails.
        /// </summary>
        public async Task ImportOptionsPositionsAndParseIntoSWPositions(SWSubscribeType subscribeType)
        {
            try
            {
                if (_optionsAuthenticationFailed)
                    return;

                if (subscribeType == SWSubscribeType.UnSubscribe)
                    return;

                var optionsPositions = await BinancePrivateExchange.GetOptionsPositions();

                // The mark price cache is loaded on demand only when there are positions and the
                // cache is empty. Without it every position would fail the mark price lookup
                // further down and be skipped.
                if (optionsPositions.Count > 0 && BinancePrivateExchange.BinanceMarketDataProvider.OptionsMarkPrices.Count < 1)
                {
                    var optionsMarkPrices = await BinancePrivateExchange.BinanceMarketDataProvider.GetOptionMarkPrices();
                    BinancePrivateExchange.BinanceMarketDataProvider.UpdateOptionMarkPrices(optionsMarkPrices);
                }

                foreach (var bPos in optionsPositions)
                {
                    var uniqueExchangeSymbol = new UniqueExchangeSymbol(bPos.Symbol, ExchangeInstrumentKind.Option);

                    // The position must resolve to both an SWInstrument and an AccountInstrument.
                    // The first supplies the SW symbol and hash code, and the second supplies the
                    // margin mode used in the key.
                    if (Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument? swInstrument) == false)
                    {
                        await Logger.LogWarningMessageOnce("Unable to look up SWInstrument from symbolExchange " + uniqueExchangeSymbol.SymbolExchange + " for exchangeInstrumentKind " + ExchangeInstrumentKind.Option.ToString() + " on " + Key.ExchangeName.ToString() + ". This position will not be shown.", bPos);
                        continue;
                    }

                    if (GetAccountInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out AccountInstrument? accInstrument) == false)
                    {
                        await Logger.LogWarningMessageOnce("Unable to look up AccountInstrument from symbolExchange " + uniqueExchangeSymbol.SymbolExchange + " for exchangeInstrumentKind " + ExchangeInstrumentKind.Option.ToString() + " on " + Key.ExchangeName.ToString() + ". This position will not be shown.", bPos);
                        continue;
                    }

                    // The key uses PositionSide.Net and the account instrument's margin mode, so a
                    // symbol has one options position entry per margin mode.
                    string posKey = GetPositionKey(swInstrument.SymbolSW, ExchangeInstrumentKind.Option, PositionSide.Net, accInstrument.MarginMode);

                    // A new object is built on every poll rather than reusing the stored one. If a
                    // later lookup fails, this object is discarded and the previously stored
                    // position for the key stays as it was.
                    SWPosition swPos = GetNewSWPosition(posKey);

                    swPos.Tag = bPos;

                    // Exchange instrument information is needed for the id, currencies, expiry and
                    // call/put side.
                    if (BinancePrivateExchange.BinanceMarketDataProvider.OptionInstrumentInformation.TryGetValue(bPos.Symbol, out Binance_Option_Information? binOptInfo) == false)
                    {
                        await Logger.LogWarningMessageOnce("Unable to obtain the Exchange Instrument from " + bPos.Symbol + " for a position on Exchange " + Key.ExchangeName.ToString() + ". This position will not be shown.", bPos);
                        continue;
                    }

                    swPos.Id = binOptInfo.Id.ToString();
                    swPos.InstrumentHashCode = swInstrument.HashCode;
                    swPos.ExchangeInstrumentKind = ExchangeInstrumentKind.Option;
                    swPos.SymbolExchange = bPos.Symbol;
                    swPos.InstrumentKind = InstrumentKind.Option;

                    // The base currency is the underlying with the quote asset text removed. For
                    // example, an underlying of "BTCUSDT" with quote asset "USDT" yields "BTC".
                    // Settlement then uses the quote currency.
                    swPos.BaseCurrency = binOptInfo.Underlying.Replace(binOptInfo.QuoteAsset, "");
                    swPos.QuoteCurrency = binOptInfo.QuoteAsset;
                    swPos.SettlementCurrency = swPos.QuoteCurrency;
                    swPos.PositionSide = PositionSide.Net;
                    swPos.QuantityExchange = bPos.Quantity;
                    swPos.QuantityExchangeUnit = "cont";

                    swPos.EntryQuantityBaseCurrency = bPos.Quantity;
                    swPos.EntryPriceQuoteCurrency = bPos.EntryPrice;
                    // The entry value in quote currency is quantity times entry price, with a
                    // fixed multiplier of 1. For example, a quantity of 2 at 1500 gives 3000.
                    swPos.EntryQuantityQuoteCurrency = swPos.EntryQuantityBaseCurrency * swPos.EntryPriceQuoteCurrency;
                    swPos.Multiplier = 1m;

                    // The Greeks come only from the mark price cache, so a symbol missing from it
                    // loses the whole position, not just its Greeks.
                    if (BinancePrivateExchange.BinanceMarketDataProvider.OptionsMarkPrices.TryGetValue(bPos.Symbol, out Binance_Options_Mark_Price? binMarkPrice) == false)
                    {
                        await Logger.LogWarningMessageOnce("Unable to obtain the Mark Price for symbol " + bPos.Symbol + " for a position on Exchange " + Key.ExchangeName.ToString() + ". This position will not be shown.", bPos);
                        continue;
                    }

                    swPos.Delta = binMarkPrice.Delta;
                    // Exposure is delta times quantity. For example, a delta of 0.4 on 2 contracts
                    // gives 0.8 in base currency; a negative quantity gives a negative exposure.
                    swPos.ExposureBaseCurrency = swPos.Delta * swPos.EntryQuantityBaseCurrency;
                    // The expiry is held in epoch milliseconds and converted here.
                    swPos.ExpiryDateTime = TimeUtils.DateTimeFromMilliseconds(binOptInfo.ExpiryDate);
                    swPos.MarginMode = MarginMode.Cross;
                    swPos.Leverage = bPos.Leverage;
                    swPos.MarkPriceQuoteCurrency = bPos.MarkPrice;
                    swPos.LastPriceQuoteCurrency = null;
                    swPos.LiquidationPriceQuoteCurrency = null;
                    swPos.UnrealisedPnLSettlementCurrency = bPos.UnrealizedPNL;
                    swPos.RealisedPnLSettlementCurrency = null;
                    swPos.TotalPnLSettlementCurrency = (swPos.UnrealisedPnLSettlementCurrency + swPos.RealisedPnLSettlementCurrency);
                    swPos.MarginInitialSettlementCurrency = null;
                    swPos.MarginMaintenanceSettlementCurrency = null;
                    swPos.MarginTotalSettlementCurrency = null;
                    swPos.StrikePrice = bPos.StrikePrice;
                    // Side is compared in upper case, so "call" and "Call" both map to Call, and
                    // any other value maps to Put.
                    swPos.OptionKind = binOptInfo.Side.ToUpper() == "CALL" ? OptionKind.Call : OptionKind.Put;
                    swPos.EntryPriceImpliedVolatility = null;
                    swPos.Gamma = binMarkPrice.Gamma;
                    swPos.Theta = binMarkPrice.Theta;
                    swPos.Vega = binMarkPrice.Vega;

                    // The indexer replaces any existing entry with the same key instead of failing
                    // on a duplicate.
                    _positions[posKey] = swPos;
                }

                // Unlike the balance import, no notification is sent when the exchange returns no
                // positions.
                if (optionsPositions.Count > 0)
                    await NotifyPositionsChanged();
            }
            catch (ExchangeException ex)
            {
                if (_authenticationErrors.Contains(ex.ExchangeError.ExchangeErrorCode))
                {
                    await Logger.LogWarningMessageOnce("The API key you used to connect to " + BinancePrivateExchange.ExchangeName.ToString() + " is either not permissioned for this IP address, or for Options trading.", null);
                    _optionsAuthenticationFailed = true;
                    return;
                }
                else
                    throw;
            }
        }

        /// <summary>
        /// Merges open options orders into _orders keyed by the exchange order id. Fixed facts such
        /// as symbol, currencies and option terms are set only when an order is first seen. Price,
        /// state, time in force, quantities and fees are refreshed on every poll.
        /// </summary>
        public async Task ImportOptionsOrdersAndParseIntoSWOrders(SWSubscribeType subscribeType)
        {
            try
            {
                if (_optionsAuthenticationFailed)
                    return;

                if (subscribeType == SWSubscribeType.UnSubscribe)
                    return;

                var optionsOrders = await BinancePrivateExchange.GetOptionsOrders();

                foreach (var bPercOrder in optionsOrders)
                {
                    var kind = ExchangeInstrumentKind.Option;
                    // The exchange's Id is the dictionary key, so repeated polls update the same
                    // SWOrder instance.
                    var orderKey = bPercOrder.Id;

                    if (_orders.TryGetValue(orderKey, out SWOrder? swOrder) == false)
                    {
                        swOrder = GetNewSWOrder(orderKey);
                        swOrder.ClientOrderId = bPercOrder.ClientOrderId?.ToString();
                        swOrder.SymbolExchange = bPercOrder.Symbol;
                        swOrder.PositionSide = PositionSide.Net;
                        swOrder.InstrumentKind = InstrumentKind.Option;
                        swOrder.ExchangeInstrumentKind = kind;
                        swOrder.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromMilliseconds(bPercOrder.CreateDate);
                        // If instrument information or the SWInstrument is missing, the half-built
                        // order is never added. It is therefore attempted again from scratch on
                        // the next poll.
                        if (BinancePrivateExchange.BinanceMarketDataProvider.OptionInstrumentInformation.TryGetValue(bPercOrder.Symbol, out Binance_Option_Information? binOptInfo) == false)
                        {
                            await Logger.LogWarningMessageOnce("Unable to obtain the Exchange Instrument from " + bPercOrder.Symbol + " on Exchange " + Key.ExchangeName.ToString() + ". This order will not be shown.", bPercOrder);
                            continue;
                        }

                        UniqueExchangeSymbol uniqueExchangeSymbol = new(swOrder.SymbolExchange, kind);

                        if (Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument? swInstrument) == false)
                        {
                            await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + uniqueExchangeSymbol + " on Exchange " + ExchangeName.Binance.ToString(), null);
                            continue;
                        }

                        // Display currency, hash code, settlement currency and option terms all
                        // come from the SW instrument, while the base and quote currencies come
                        // from the exchange information.
                        swOrder.SWDisplayBaseCurrency = swInstrument!.SWDisplayBaseCurrency;
                        swOrder.InstrumentHashCode = swInstrument!.HashCode;

                        swOrder.BaseCurrency = binOptInfo.Underlying.Replace(binOptInfo.QuoteAsset, "");
                        swOrder.QuoteCurrency = binOptInfo.QuoteAsset;
                        // Fees are recorded in the base currency derived just above.
                        swOrder.ExchangeFeeCurrency = swOrder.BaseCurrency;
                        swOrder.QuantityExchangeUnit = "cont";
                        swOrder.SettlementCurrency = swInstrument.SettlementCurrency;

                        swOrder.OptionKind = swInstrument.OptionKind;
                        swOrder.StrikePrice = swInstrument.StrikePrice;
                        swOrder.ExpiryDateTime = swInstrument.ExpiryDateTime;
                        // The order is fully initialised, including source data taken from any
                        // client order id, before TryAdd makes it visible in _orders.
                        AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);
                        _orders.TryAdd(orderKey, swOrder);
                    }

                    // Tag is refreshed on every poll so it always holds the latest raw record.
                    swOrder.Tag = bPercOrder;

                    // The algo and bot order lookup from the client order id is attempted again on
                    // each poll until it yields an ExecutionAlgoOrder.
                    if (swOrder.ExecutionAlgoOrder == null)
                        (swOrder.ExecutionAlgoOrder, swOrder.BotOrder) = ExtractAlgoAndBotOrderFromClientOrderId(swOrder.ClientOrderId);

                    swOrder.Price = bPercOrder.Price;
                    // Each exchange string for type, status and time in force is mapped to its
                    // enum value, and the raw status and time-in-force strings are kept as well.
                    swOrder.OrderType = await GetOrderType(bPercOrder.Type);
                    swOrder.OrderStateString = bPercOrder.Status;
                    swOrder.OrderState = await GetOrderState(bPercOrder.Status);
                    swOrder.TimeInForceString = bPercOrder.TimeInForce;
                    swOrder.TimeInForce = await GetTimeInForce(bPercOrder.TimeInForce);
                    // Options orders are always marked as not post-only.
                    swOrder.PostOnly = false;
                    swOrder.ReduceOnly = bPercOrder.ReduceOnly;
                    // The side is inferred from the sign of the quantity. For example, -3 gives
                    // isSell true, and the signed value is passed to both quantity updates.
                    var isSell = (bPercOrder.Quantity < 0);
                    swOrder.UpdateQuantity(isSell, bPercOrder.Quantity);
                    swOrder.UpdateFilledQuantity(isSell, bPercOrder.ExecutedQuantity);
                    // The exchange's average price is passed with a null filled quote amount,
                    // leaving the order's own method to derive the filled quote value and average
                    // price.
                    await swOrder.UpdateFilledQuantityQuoteAndAveragePrice(Bob, isSell, null, bPercOrder.AvgPrice, CurrencyConverter);
                    swOrder.ExchangeFee = bPercOrder.Fee;
                }

                // As with positions, an empty response sends no notification.
                if (optionsOrders.Count > 0)
                    await NotifyOrdersChanged();
            }
            catch (ExchangeException ex)
            {
                if (_authenticationErrors.Contains(ex.ExchangeError.ExchangeErrorCode))
                {
                    await Logger.LogWarningMessageOnce("The API key you used to connect to " + BinancePrivateExchange.ExchangeName.ToString() + " is either not permissioned for this IP address, or for Options trading.", null);
                    _optionsAuthenticationFailed = true;
                    return;
                }
                else
                    throw;
            }
        }

        #endregion Options trading

        /// <summary>
        /// Computes available balance plus buying and selling power for one SW symbol, but only for
        /// portfolio-margin accounts. It chooses by instrument kind: both futures kinds read the
        /// balance in "USD", while spot reads separate base and quote balances.
        /// </summary>
        public async override Task<AvailableBalanceDTO> GetAvailableBalanceForTrading(string symbolSW)
        {
            // Accounts without portfolio margin use the base class calculation unchanged.
            if (BinancePrivateExchange.IsPortfolioMargin == false)
                return await base.GetAvailableBalanceForTrading(symbolSW);

            AvailableBalanceDTO availableBalanceDTO = new AvailableBalanceDTO();

            // If the instrument is unknown, the error is logged and an empty DTO is returned with
            // not even the symbols filled in.
            if (TryGetAccountInstrumentInternal(symbolSW, out AccountInstrument? accInst) == false)
            {
                await Logger.Error("Could not look up AccountInstrument " + symbolSW + " on Exchange " + Key.ExchangeName.ToString() + " to calculate available balance.", "GetAvailableBalanceForTrading");

                return availableBalanceDTO;
            }

            availableBalanceDTO.SymbolSW = symbolSW;
            availableBalanceDTO.SymbolExchange = accInst.SymbolExchange;

            // Instrument kinds other than the three handled here return a DTO with only the two
            // symbols set.
            switch (accInst.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    {
                        // A USDT-margined future reads the first balance whose currency is "USD",
                        // whatever its instrument kind.
                        availableBalanceDTO.AvailableBalance1Currency = "USD";

                        var ab = GetBalancesInternal().Where(b => b.BaseCurrency == availableBalanceDTO.AvailableBalance1Currency).FirstOrDefault();
                        // Without such a balance, only the currency label is filled in.
                        if (ab == null)
                            break;

                        availableBalanceDTO.AvailableBalance1 = ab!.BaseCurrency_Available.GetValueOrDefault();
                        availableBalanceDTO.AvailableBalance1InUserCurrency = ab!.UserCurrency_Available.GetValueOrDefault();
                        availableBalanceDTO.UserCurrency = ab.UserCurrency;

                        // Buying and selling power are computed only in net mode; in hedge mode
                        // they are left unset.
                        if (accInst.HedgeMode == false)
                        {
                            decimal leverage;
                            // The leverage matches the margin mode. A missing value becomes 0,
                            // which makes both powers 0.
                            if (accInst.MarginMode == MarginMode.Isolated)
                                leverage = accInst.IsolatedMarginLeverage.GetValueOrDefault();
                            else
                                leverage = accInst.CrossMarginLeverage.GetValueOrDefault();

                            // The default limit for both directions is available balance times
                            // leverage. For example, 1000 at leverage 10 gives 10000.
                            decimal commonBuyAndSellLimitInUserCurrency = availableBalanceDTO.AvailableBalance1InUserCurrency * leverage;
                            availableBalanceDTO.SpotAndNetModeBuyingPowerInUserCurrency = commonBuyAndSellLimitInUserCurrency;
                            availableBalanceDTO.SpotAndNetModeSellingPowerInUserCurrency = commonBuyAndSellLimitInUserCurrency;

                            var positionKey = GetPositionKey(accInst.SymbolSW, accInst.ExchangeInstrumentKind, PositionSide.Net, accInst.MarginMode);

                            // An open net position raises the limit for the opposite direction by
                            // twice its total margin. For example, a long position with margin
                            // 200, available 1000 and leverage 10 gives selling power (1000 + 2 ×
                            // 200) × 10 = 14000, while buying stays 10000.
                            if (_positions.TryGetValue(positionKey, out SWPosition? swPos))
                            {
                                if (swPos.QuantityExchange > 0m)
                                {
                                    availableBalanceDTO.SpotAndNetModeBuyingPowerInUserCurrency = commonBuyAndSellLimitInUserCurrency;
                                    availableBalanceDTO.SpotAndNetModeSellingPowerInUserCurrency = (availableBalanceDTO.AvailableBalance1InUserCurrency + 2m * swPos.MarginTotalUserCurrency.GetValueOrDefault()) * leverage;
                                }
                                else if (swPos.QuantityExchange < 0m)
                                {
                                    availableBalanceDTO.SpotAndNetModeBuyingPowerInUserCurrency = (availableBalanceDTO.AvailableBalance1InUserCurrency + 2m * swPos.MarginTotalUserCurrency.GetValueOrDefault()) * leverage;
                                    availableBalanceDTO.SpotAndNetModeSellingPowerInUserCurrency = commonBuyAndSellLimitInUserCurrency;
                                }
                            }
                        }
                        else
                        {
                            // Hedge mode only writes a debug message, so both powers keep their
                            // default values.
                            await Logger.LogDebugMessageOnce("TODO: HedgeModeBuyingPowerInUserCurrency for Hedge mode instruments. Remember to do this for all SWExchanges.", null);
                        }

                        break;
                    }
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    {
                        // A coin-margined future also starts from the "USD" balance, but reports
                        // AvailableBalance1 in the instrument's base currency.
                        var ab = GetBalancesInternal().Where(b => b.BaseCurrency == "USD").FirstOrDefault();
                        if (ab == null)
                            break;
                        var availableBalanceInUSD = ab!.BaseCurrency_Available.GetValueOrDefault();
                        availableBalanceDTO.AvailableBalance1Currency = accInst.BaseCurrency;

                        // The USD amount is converted through the currency converter. A null
                        // ReturnedValue leaves every figure except the currency label unset.
                        var availableBalanceInBaseCurrency = (await _exchangeServicePackage.TheCurrencyConverter.ConvertCurrency("USD", accInst.BaseCurrency, availableBalanceInUSD, ExchangeName.Binance, Key.Site)).ReturnedValue;

                        if (availableBalanceInBaseCurrency.HasValue == false)
                        {
                            await Logger.LogWarningMessageOnce("Unable to convert available balance from USD to " + accInst.BaseCurrency + " in Binance SWExchange. Available balance will not be populated.", null);
                        }
                        else
                        {
                            availableBalanceDTO.AvailableBalance1 = availableBalanceInBaseCurrency.Value;
                            // The user-currency amount and the power figures below come from the
                            // USD balance itself, not from the converted amount.
                            availableBalanceDTO.AvailableBalance1InUserCurrency = ab!.UserCurrency_Available.GetValueOrDefault();
                            availableBalanceDTO.UserCurrency = ab.UserCurrency;

                            if (accInst.HedgeMode == false)
                            {
                                decimal leverage;
                                if (accInst.MarginMode == MarginMode.Isolated)
                                    leverage = accInst.IsolatedMarginLeverage.GetValueOrDefault();
                                else
                                    leverage = accInst.CrossMarginLeverage.GetValueOrDefault();

                                decimal commonBuyAndSellLimitInUserCurrency = availableBalanceDTO.AvailableBalance1InUserCurrency * leverage;
                                // The power calculation repeats the USDT-margined logic: balance
                                // times leverage, increased by twice the position margin for the
                                // side opposite to an open net position.
                                availableBalanceDTO.SpotAndNetModeBuyingPowerInUserCurrency = commonBuyAndSellLimitInUserCurrency;
                                availableBalanceDTO.SpotAndNetModeSellingPowerInUserCurrency = commonBuyAndSellLimitInUserCurrency;

                                var positionKey = GetPositionKey(accInst.SymbolSW, accInst.ExchangeInstrumentKind, PositionSide.Net, accInst.MarginMode);

                                if (_positions.TryGetValue(positionKey, out SWPosition? swPos))
                                {
                                    if (swPos.QuantityExchange > 0m)
                                    {
                                        availableBalanceDTO.SpotAndNetModeBuyingPowerInUserCurrency = commonBuyAndSellLimitInUserCurrency;
                                        availableBalanceDTO.SpotAndNetModeSellingPowerInUserCurrency = (availableBalanceDTO.AvailableBalance1InUserCurrency + 2m * swPos.MarginTotalUserCurrency.GetValueOrDefault()) * leverage;
                                    }
                                    else if (swPos.QuantityExchange < 0m)
                                    {
                                        availableBalanceDTO.SpotAndNetModeBuyingPowerInUserCurrency = (availableBalanceDTO.AvailableBalance1InUserCurrency + 2m * swPos.MarginTotalUserCurrency.GetValueOrDefault()) * leverage;
                                        availableBalanceDTO.SpotAndNetModeSellingPowerInUserCurrency = commonBuyAndSellLimitInUserCurrency;
                                    }
                                }
                            }
                            else
                            {
                                await Logger.LogDebugMessageOnce("TODO: HedgeModeBuyingPowerInUserCurrency for Hedge mode instruments. Remember to do this for all SWExchanges.", null);
                            }
                        }

                        break;
                    }
                // Spot looks up base and quote balances of spot kind. The base balance is what can
                // be sold and the quote balance is what can buy, so for BTC/USDT the BTC balance
                // sets selling power and the USDT balance sets buying power.
                case ExchangeInstrumentKind.Spot:
                    {
                        availableBalanceDTO.AvailableBalance1Currency = accInst.BaseCurrency;
                        var ab1 = GetBalancesInternal().Where(b => (b.BaseCurrency == availableBalanceDTO.AvailableBalance1Currency && b.ExchangeInstrumentKind == accInst.ExchangeInstrumentKind)).FirstOrDefault();
                        if (ab1 != null)
                        {
                            availableBalanceDTO.AvailableBalance1 = ab1.BaseCurrency_Available.GetValueOrDefault();
                            availableBalanceDTO.AvailableBalance1InUserCurrency = ab1.UserCurrency_Available.GetValueOrDefault();
                            availableBalanceDTO.UserCurrency = ab1.UserCurrency;

                            availableBalanceDTO.SpotAndNetModeSellingPowerInUserCurrency = availableBalanceDTO.AvailableBalance1InUserCurrency;
                        }

                        // When both balances exist, UserCurrency ends up as the quote balance's
                        // user currency because it is written second.
                        availableBalanceDTO.AvailableBalance2Currency = accInst.QuoteCurrency;
                        var ab2 = GetBalancesInternal().Where(b => (b.BaseCurrency == availableBalanceDTO.AvailableBalance2Currency && b.ExchangeInstrumentKind == accInst.ExchangeInstrumentKind)).FirstOrDefault();
                        if (ab2 != null)
                        {
                            availableBalanceDTO.AvailableBalance2 = ab2.BaseCurrency_Available.GetValueOrDefault();
                            availableBalanceDTO.AvailableBalance2InUserCurrency = ab2.UserCurrency_Available.GetValueOrDefault();
                            availableBalanceDTO.UserCurrency = ab2.UserCurrency;

                            availableBalanceDTO.SpotAndNetModeBuyingPowerInUserCurrency = availableBalanceDTO.AvailableBalance2InUserCurrency;
                        }

                        break;
                    }
            }

            return availableBalanceDTO;
        }

        /// <summary>
        /// Marks which open positions may have their margin adjusted and sets the limits for doing
        /// so, then notifies listeners. Only isolated-margin positions can be adjusted.
        /// </summary>
        private async Task ProcessPositionMarginAdjustments(EmptyBufferType type)
        {
            // Only positions with a non-zero quantity, long or short, are considered.
            var allPositions = _positions.Values.Where(x => Math.Abs(x.QuantityExchange) > 0m).ToList();

            // Every open position is reset first, so a position that has switched to cross margin
            // loses its earlier permission.
            allPositions.ForEach(x => x.CanAdjustMargin = false);

            var isolatedMarginPositions = allPositions.Where(x => x.MarginMode == MarginMode.Isolated).ToList();

            if (isolatedMarginPositions.Count > 0)
            {
                // The balances are copied into a list once so that each position is matched
                // against the same snapshot.
                var swBalances = _balances.Values.ToList();

                foreach (var posi in isolatedMarginPositions)
                {
                    posi.CanAdjustMargin = true;
                    // A position is matched to a balance by instrument kind and settlement
                    // currency. The limits are set only when exactly one balance matches;
                    // otherwise the position can still be adjusted but keeps its previous limits.
                    var matches = swBalances.Where(x => x.ExchangeInstrumentKind == posi.ExchangeInstrumentKind && x.BaseCurrency == posi.SettlementCurrency).ToList();

                    if (matches.Count == 1)
                    {
                        posi.MaxMarginIncrease = matches[0].BaseCurrency_Available;
                        // The decrease is the smaller of the margin above maintenance and the
                        // margin plus unrealised PnL above initial, floored at 0. For example,
                        // total 100 with maintenance 30 gives 70; 100 − 20 unrealised loss − 60
                        // initial gives 20; so the decrease is 20.
                        var marginAboveMaintenance = posi.MarginTotalSettlementCurrency.GetValueOrDefault() - posi.MarginMaintenanceSettlementCurrency.GetValueOrDefault();
                        var marginAboveInitial = posi.MarginTotalSettlementCurrency.GetValueOrDefault() + posi.UnrealisedPnLSettlementCurrency.GetValueOrDefault() - posi.MarginInitialSettlementCurrency.GetValueOrDefault();
                        posi.MaxMarginDecrease = Math.Max(0, Math.Min(marginAboveMaintenance, marginAboveInitial));
                    }
                }
            }

            // Listeners are notified even when no position qualified.
            await NotifyPositionsChanged();
        }

        /// <summary>
        /// Returns each exchange symbol that has at least one order of the given kind in the
        /// Received state, listed once regardless of how many such orders it has.
        /// </summary>
        public List<string> GetSymbolsWithOpenOrdersForExchangeInstrumentKind(ExchangeInstrumentKind kind)
        {
            return
                GetOrdersInternal()
                .Where(o => o.ExchangeInstrumentKind == kind)
                .Where(o => o.OrderState == OrderState.Received)
                .Select(o => o.SymbolExchange)
                .Distinct()
                .ToList();
        }
    }
}
