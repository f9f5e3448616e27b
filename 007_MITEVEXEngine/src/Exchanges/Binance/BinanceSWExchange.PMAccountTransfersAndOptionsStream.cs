/*
 * Builds the spot transfer routes that the Binance connection can offer between main and sub
 * accounts, refreshing cached sub-account spot balances along the way. It also handles the options
 * user data stream, turning its balance, position and order updates into SW balances, positions,
 * orders and fills. The three options subscribe methods all call
 * SubscribeToOptionsUserDataUpdates. That method registers OnOptionsUserDataUpdates as the
 * callback and stops trying once an authentication error has set a flag. The callback writes into
 * the shared _balances, _positions, _orders and _fills dictionaries, then raises the matching
 * change notifications.
 */
using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using System.Net.Sockets;
using ConcurrentCollections;
namespace MITEVEX.Engine.Exchanges.Binance
{
    public partial class BinanceSWExchange : SWExchangeBase
    {
        /// <summary>
        /// Returns a fresh set of transfer routes on each call. With main account keys it adds two
        /// routes per sub account, one each way. With sub account keys it adds exactly two, and the
        /// main-to-sub route is marked as needing main account keys.
        /// </summary>
        public async Task<ConcurrentHashSet<SupportedAccountTransfer>> LoadPMAccountTransfers()
        {
            var supportedAccountTransfers = new ConcurrentHashSet<SupportedAccountTransfer>();
            // The key restrictions are fetched once and reused for the HasApiKeyPermissions flag
            // of every route built below.
            var keyInfo = await BinancePrivateExchange.GetApiKeyRestrictions();
            if (BinancePrivateExchange.IsMainAccount)
            {
                var subAccounts = await BinancePrivateExchange.GetSubAccountList();
                foreach (var account in subAccounts)
                {
                    //Load spot balances.
                    if(!_subAccounts.TryGetValue(account.Email, out var swSubAccount))
                    {
                        // A sub account seen for the first time gets a cached SWSubAccount keyed
                        // by its email, so later calls update the same balance collection in
                        // place.
                        swSubAccount = new SWSubAccount();
                        swSubAccount.AccountName = account.Email;
                        _subAccounts.TryAdd(account.Email, swSubAccount);
                    }
                    // The spot assets are read per sub account by email, so each sub account costs
                    // one request inside this loop.
                    var resultSpotBalances = await BinancePrivateExchange.GetSubAccountSpotAssets(account.Email);
                    // The filter keeps an asset with a null Free amount, because null is not 0M.
                    // It drops an asset whose Free is zero even when Locked is positive, so the
                    // removal loop below also deletes that asset's cached balance.
                    var subAccountSpotBalances = resultSpotBalances
                        .Where(b => b.Free is not 0M) //Unlike binance, I don't want to expose empty balances which might be unnecessary and confusing
                                                      //That said. We need wallet balance 0 balances. When placing a trade we can't find out
                                                      //the balance for an asset, and so we end up creating this manually. However, once we do, we have no way of 
                                                      //distinguishing it from others.
                        .ToList();
                    //Remove any assets we found locally but no longer exist in the exchange.
                    if (subAccountSpotBalances is not null)
                    {
                        //Add or update exchange balances.
                        foreach (var binanceBalance in subAccountSpotBalances)
                        {
                            // Entries with no asset name are skipped here and are also left out of
                            // keepAssetNames, so any cached balance for them is removed below.
                            if (!string.IsNullOrEmpty(binanceBalance.Asset))
                            {
                                // This key must be built exactly as in keepAssetNames below (spot
                                // kind, empty third argument); otherwise every freshly updated
                                // balance would be deleted again by the removal loop.
                                var key = GetBalanceKey(ExchangeInstrumentKind.Spot, binanceBalance.Asset, "");
                                //If there are any wallet balances requested which were not returned by Binance Exchange, create those objects.
                                if (!swSubAccount.Balances.TryGetValue(key, out var swBalance))
                                {
                                    // A missing balance is created and added before its fields are
                                    // filled, so later refreshes update the same object rather
                                    // than replacing it.
                                    swBalance = GetNewSWBalance(key);
                                    swSubAccount.Balances.TryAdd(key, swBalance);
                                }
                                swBalance.Tag = binanceBalance;
                                swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
                                SetBaseCurrencyOnSWBalance(swBalance, binanceBalance.Asset);
                                await SetSWBalanceDisplayBaseCurrency(swBalance);
                                // Wallet balance counts both free and locked amounts, with nulls
                                // as zero; for example Free 1.5 and Locked 0.5 give 2.0.
                                swBalance.BaseCurrency_WalletBalance = (binanceBalance.Free ?? 0M) + (binanceBalance.Locked ?? 0M);
                                swBalance.BaseCurrency_InitialMargin = null;
                                swBalance.BaseCurrency_VariationMargin = null;
                                swBalance.BaseCurrency_RPnl = null;
                                // Available and NAV both use only the free amount: Available keeps
                                // a null Free as null, while NAV turns it into 0.
                                swBalance.BaseCurrency_Available = binanceBalance.Free;
                                swBalance.BaseCurrency_NAV = binanceBalance.Free ?? 0;
                            }
                        }
                        //Delete any spot balances found, which no longer appear in the exchange
                        var keepAssetNames = subAccountSpotBalances.Where(b => !string.IsNullOrEmpty(b.Asset))
                            .Select(b => GetBalanceKey(ExchangeInstrumentKind.Spot, b.Asset, "")).Distinct().ToList();
                        // Every cached key not in the spot key list is removed, so after this loop
                        // the sub account holds only spot balances returned with a non-zero or
                        // null free amount and a non-empty asset name.
                        foreach (var assetName in swSubAccount.Balances.Keys)
                        {
                            if (!keepAssetNames.Contains(assetName))
                            {
                                swSubAccount.Balances.TryRemove(assetName, out _);
                            }
                        }
                    }
                    // The coins offered for the main-to-sub route come from this connection's own
                    // _balances: spot balances whose wallet balance is above zero. The result is
                    // the same for every sub account in the loop.
                    var transferableCoinsSubToMain = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot
                        && b.BaseCurrency_WalletBalance > 0M)
                        .Select(b => b.BaseCurrency).ToList();
                    supportedAccountTransfers.Add(new SupportedAccountTransfer()
                    {
                        FromAccountName = "Main Account",
                        ToAccountName = account.Email,
                        FromExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                        ToExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                        UserWarningMessage = "",
                        TransferableCoins = transferableCoinsSubToMain,
                        HasApiKeyPermissions = keyInfo.PermitsUniversalTransfer,
                    });
                    // The coins for the sub-to-main route come from the sub account's freshly
                    // refreshed spot balances with Available above zero; a null Available fails
                    // the comparison and is left out.
                    var transferableCoinsMainToSub = swSubAccount.Balances.Values.ToList().Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot && b.BaseCurrency_Available > 0M).Select(b => b.BaseCurrency).ToList();
                    supportedAccountTransfers.Add(new SupportedAccountTransfer()
                    {
                        FromAccountName = account.Email,
                        ToAccountName = "Main Account",
                        FromExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                        ToExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                        UserWarningMessage = "",
                        TransferableCoins = transferableCoinsMainToSub,
                        HasApiKeyPermissions = keyInfo.PermitsUniversalTransfer,
                    });
                }
            }
            else
            {
                //If this is a sub account, then it should only transfer to main account (Except for PM)
                var subAccountKeyName = "Sub Account";
                // With sub account keys, only this connection's own spot balances with a positive
                // Available amount are offered for transfer to main.
                var transferableCoins = _balances.Values.Where(x =>
                    x.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot
                    && x.BaseCurrency_Available.HasValue
                    && x.BaseCurrency_Available.Value > 0M)
                   .Select(b => b.BaseCurrency).ToList();

                // The registered "Sub Account" shares the same _balances object, so later balance
                // updates show through it. On a repeat call TryAdd keeps the entry already stored
                // and this new object is discarded.
                var subAccount = new SWSubAccount();
                subAccount.AccountName = subAccountKeyName;
                subAccount.Balances = _balances;
                _subAccounts.TryAdd(subAccountKeyName, subAccount);
                // This route's permission comes from spot and margin trading being enabled rather
                // than from universal transfer permission.
                supportedAccountTransfers.Add(new SupportedAccountTransfer()
                {
                    FromAccountName = subAccountKeyName,
                    ToAccountName = "Main Account",
                    FromExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                    ToExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                    UserWarningMessage = "Binance only allows spot transfers from sub to main account using sub account keys",
                    TransferableCoins = transferableCoins,
                    //Binance does not allow subaccounts with spot and futures trading enabled.
                    HasApiKeyPermissions = keyInfo.EnableSpotAndMarginTrading,
                });
                //For sub accounts, we don't have permissions to load main account balances using sub API keys.
                //So need to specify this is not possible.
                supportedAccountTransfers.Add(new SupportedAccountTransfer()
                {
                    FromAccountName = "Main Account",
                    ToAccountName = subAccountKeyName,
                    FromExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                    ToExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                    UserWarningMessage = "Binance does not allow transfers from main to sub account using sub account keys. Please load main account keys to perform this transfer.",
                    TransferableCoins = new List<string>(),
                    HasApiKeyPermissions = true,
                });
            }
            // The set is built locally and handed to the caller; nothing here stores it.
            return supportedAccountTransfers;
        }

        /// <summary>
        /// Once an authentication error has been seen, every later call returns without contacting
        /// the exchange. ExchangeExceptions with other codes are rethrown, and other exception
        /// types are not caught here.
        /// </summary>
        async Task SubscribeToOptionsUserDataUpdates(SWSubscribeType subscribeType)
        {
            try
            {
                // The flag is only ever set in the catch below, so a failed key is not retried for
                // the life of this instance.
                if (_optionsAuthenticationFailed)
                {
                    return;
                }
                await BinancePrivateExchange.SubscribeToOptionsUserDataUpdates(subscribeType,
                    OnOptionsUserDataUpdates);
            }
            catch (ExchangeException exception)
            {
                // Error	{"code":-2014,"msg":"API-key format invalid."}	
                // Error	{"code":-4081,"msg":"API-key can't access to this portfolio margin endpoint."}	
                // Error	{"code":-4082,"msg":"API-key no trade permission for options."}
                if (_authenticationErrors.Contains(exception.ExchangeError.ExchangeErrorCode))
                {
                    // LogWarningMessageOnce keeps repeated subscribe attempts for the three
                    // options streams from logging the same warning over and over.
                    await Logger.LogWarningMessageOnce($"The API key you used to connect to {BinancePrivateExchange.ExchangeName} is either not permissioned for this IP address, or for Options trading.");
                    _optionsAuthenticationFailed = true; //so that we don't keep trying to resubscribe either.
                } else
                {
                    // A bare throw rethrows the same exception with its original stack trace.
                    throw;
                }
            }
            
        }

        // Balances, positions and orders of options all arrive on the one options user data stream.
        Task SubscribeToOptionsBalances(SWSubscribeType subscribeType) => SubscribeToOptionsUserDataUpdates(subscribeType);
        Task SubscribeToOptionsPositions(SWSubscribeType subscribeType) => SubscribeToOptionsUserDataUpdates(subscribeType);
        Task SubscribeToOptionsOrders(SWSubscribeType subscribeType) => SubscribeToOptionsUserDataUpdates(subscribeType);


        /// <summary>
        /// Each update in the batch is handled in order: balances, then positions, then orders with
        /// their fills. Fills from the whole batch are collected and notified together at the end,
        /// and NotifyOrdersChanged runs on every call, even when the batch has no order updates.
        /// </summary>
        async Task OnOptionsUserDataUpdates(List<Binance_Options_User_Data_Update> userDataUpdates)
        {
            var swFills = new List<SWFill>();
            foreach (var userDataUpdate in userDataUpdates)
            {
                //Needs translation to our models.
                foreach (var uBal in userDataUpdate.Balances)
                {
                    // Every balance entry maps to the single USDT option balance key, so when one
                    // update carries several entries, the last non-null one sets the values.
                    var assetName = "USDT";
                    var exchangeInstrumentKind = ExchangeInstrumentKind.Option;
                    // An entry with a null Balance is skipped entirely and leaves the stored
                    // balance unchanged.
                    if (uBal.Balance is not null) //don't know why this happens
                    {
                        var key = GetBalanceKey(exchangeInstrumentKind, assetName, "");
                        // Base currency, display currency and instrument kind are set only when
                        // the balance is first created; later updates change only the amounts
                        // below.
                        if (!_balances.TryGetValue(key, out var swBalance))
                        {
                            swBalance = GetNewSWBalance(key);
                            SetBaseCurrencyOnSWBalance(swBalance, assetName);
                            await SetSWBalanceDisplayBaseCurrency(swBalance);
                            swBalance.ExchangeInstrumentKind = exchangeInstrumentKind;
                            _balances.TryAdd(key, swBalance);
                        }
                        swBalance.Tag = uBal;
                        swBalance.BaseCurrency_WalletBalance = uBal.Balance.Value;
                        // A missing unrealised PnL is stored as 0. Initial margin takes the
                        // position margin, and variation margin takes the maintenance margin.
                        swBalance.BaseCurrency_UPnl = uBal.UnrealizedPNL.GetValueOrDefault();
                        swBalance.BaseCurrency_InitialMargin = uBal.PositionMargin;
                        swBalance.BaseCurrency_VariationMargin = uBal.MaintenanceMargin;
                    }
                }

                // Notification depends only on the entry count, so it also fires when every entry
                // was skipped for a null Balance.
                if (userDataUpdate.Balances.Count > 0)
                {
                    await NotifyBalancesChanged();
                }

                // Mark prices are fetched over REST only when the cache is completely empty; a
                // cache that lacks just some symbols is not refilled here, and those positions are
                // skipped further down.
                if (userDataUpdate.Positions.Count > 0 && BinancePrivateExchange.BinanceMarketDataProvider.OptionsMarkPrices.Count < 1)
                {
                    //Ensure we have mark prices cached before we use them
                    //Workaround because Binance Options mark prices mysteriously don't work on websockets.
                    var optionMarkPrices = await BinancePrivateExchange.BinanceMarketDataProvider.GetOptionMarkPrices();
                    BinancePrivateExchange.BinanceMarketDataProvider.UpdateOptionMarkPrices(optionMarkPrices);
                }

                foreach (var uPos in userDataUpdate.Positions)
                {
                    var symbolExchange = uPos.Symbol;
                    var exchangeInstrumentKind = ExchangeInstrumentKind.Option;
                    var uniqueKey = new UniqueExchangeSymbol(symbolExchange, exchangeInstrumentKind);

                    // A position whose instrument cannot be found in either lookup is logged once
                    // and skipped, leaving any previously stored position for that key as it was.
                    if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueKey, out var swInstrument))
                    {
                        await Logger.LogWarningMessageOnce(
                            $"Unable to look up SWInstrument from symbolExchange {uniqueKey.SymbolExchange} for exchangeInstrumentKind {ExchangeInstrumentKind.Option} on {Key.ExchangeName}. This position will not be shown.",
                            uPos);
                        continue;
                    }
                    if (!GetAccountInstrumentFromUniqueExchangeSymbolInternal(uniqueKey, out var accountInstrument))
                    {
                        await Logger.LogWarningMessageOnce(
                            $"Unable to look up AccountInstrument from symbolExchange {uniqueKey.SymbolExchange} for exchangeInstrumentKind {ExchangeInstrumentKind.Option} on {Key.ExchangeName}. This position will not be shown.",
                            uPos);
                        continue;
                    }

                    // The key uses PositionSide.Net, so all quantity in one option shares a
                    // single entry.
                    var key = GetPositionKey(swInstrument.SymbolSW, ExchangeInstrumentKind.Option, PositionSide.Net, accountInstrument.MarginMode);

                    // A new SWPosition is built for each update and replaces the stored one only
                    // at the end of the loop body. Any skip before then leaves the old position in
                    // place, and no field carries over from the old object.
                    var swPosition = GetNewSWPosition(key);
                    swPosition.Tag = uPos;
                    if (!BinancePrivateExchange.BinanceMarketDataProvider.OptionInstrumentInformation.TryGetValue(uPos.Symbol, out var optionInfo))
                    {
                        await Logger.LogWarningMessageOnce($"Unable to obtain the Exchange Instrument from {uPos.Symbol} for a position on Exchange {Key.ExchangeName}. This position will not be shown.", uPos);
                        continue;
                    }
                    // The position Id comes from the exchange's numeric instrument id, not from
                    // the symbol.
                    swPosition.Id = optionInfo.Id.ToString();
                    swPosition.InstrumentHashCode = swInstrument.HashCode;
                    swPosition.ExchangeInstrumentKind = exchangeInstrumentKind;
                    swPosition.SymbolExchange = uPos.Symbol;
                    swPosition.InstrumentKind = InstrumentKind.Option;
                    // The base currency is the underlying with the quote asset removed; for
                    // example an underlying of BTCUSDT with quote USDT gives BTC.
                    swPosition.BaseCurrency = optionInfo.Underlying.Replace(optionInfo.QuoteAsset, "");
                    swPosition.QuoteCurrency = optionInfo.QuoteAsset;
                    swPosition.SettlementCurrency = swPosition.QuoteCurrency;
                    swPosition.PositionSide = PositionSide.Net;
                    if(!uPos.NumberOfCurrentPositions.HasValue)
                    {
                        await Logger.LogWarningMessageOnce($"Unable to obtain the Exchange Quantity from {uPos.Symbol} for a position on Exchange {Key.ExchangeName}. This position will not be shown.", uPos);
                        continue;
                    }
                    // Quantity is kept in contracts, and with Multiplier set to 1 the base
                    // quantity is the same number.
                    swPosition.QuantityExchange = uPos.NumberOfCurrentPositions.Value;
                    swPosition.QuantityExchangeUnit = "cont";
                    swPosition.EntryQuantityBaseCurrency = swPosition.QuantityExchange;
                    if (!uPos.AverageEntryPrice.HasValue)
                    {
                        await Logger.LogWarningMessageOnce($"Unable to obtain the Average Entry Price from {uPos.Symbol} for a position on Exchange {Key.ExchangeName}. This position will not be shown.", uPos);
                        continue;
                    }
                    swPosition.EntryPriceQuoteCurrency = uPos.AverageEntryPrice.Value;
                    // Entry value in quote currency is quantity times average entry price; for
                    // example 2 contracts at 150 give 300.
                    swPosition.EntryQuantityQuoteCurrency = swPosition.EntryQuantityBaseCurrency * swPosition.EntryPriceQuoteCurrency;
                    swPosition.Multiplier = 1;
                    if (!BinancePrivateExchange.BinanceMarketDataProvider.OptionsMarkPrices.TryGetValue(uPos.Symbol, out var markPrice))
                    {
                        await Logger.LogWarningMessageOnce($"Unable to obtain the Mark Price for symbol {uPos.Symbol} for a position on Exchange {Key.ExchangeName}. This position will not be shown.", uPos);
                        continue;
                    }
                    swPosition.Delta = markPrice.Delta;
                    // Exposure is delta times quantity; for example delta 0.5 on 2 contracts gives
                    // 1.0, and a negative quantity gives a negative exposure.
                    swPosition.ExposureBaseCurrency = swPosition.Delta * swPosition.EntryQuantityBaseCurrency;
                    swPosition.ExpiryDateTime = TimeUtils.DateTimeFromMilliseconds(optionInfo.ExpiryDate);
                    swPosition.MarginMode = MarginMode.Cross;
                    swPosition.Leverage = 0;
                    swPosition.MarkPriceQuoteCurrency = markPrice.MarkPrice;
                    swPosition.LastPriceQuoteCurrency = null; 
                    swPosition.LiquidationPriceQuoteCurrency = null;
                    swPosition.UnrealisedPnLSettlementCurrency = null;
                    swPosition.RealisedPnLSettlementCurrency = null;
                    // Both operands are null, and lifted decimal addition with a null operand
                    // yields null, so total PnL stays null.
                    swPosition.TotalPnLSettlementCurrency = swPosition.UnrealisedPnLSettlementCurrency 
                        + swPosition.RealisedPnLSettlementCurrency;
                    swPosition.MarginInitialSettlementCurrency = null;
                    swPosition.MarginMaintenanceSettlementCurrency = null;
                    swPosition.MarginTotalSettlementCurrency = null;
                    if (!optionInfo.StrikePrice.HasValue)
                    {
                        await Logger.LogWarningMessageOnce($"Unable to obtain the StrikePrice for symbol {uPos.Symbol} for a position on Exchange {Key.ExchangeName}. This position will not be shown.", uPos);
                        continue;
                    }
                    swPosition.StrikePrice = optionInfo.StrikePrice.Value;
                    // The comparison ignores case; any side other than CALL is treated as a put.
                    swPosition.OptionKind = optionInfo.Side.ToUpper() == "CALL" ? OptionKind.Call : OptionKind.Put;
                    swPosition.EntryPriceImpliedVolatility = null;
                    swPosition.Gamma = markPrice.Gamma;
                    swPosition.Theta = markPrice.Theta;
                    swPosition.Vega = markPrice.Vega;
                    // The indexer assignment adds the position or overwrites the stored one under
                    // the same key.
                    _positions[key] = swPosition;
                }
                if (userDataUpdate.Positions.Count > 0)
                {
                    await NotifyPositionsChanged();
                }

                if (userDataUpdate.OrderUpdates.Count > 0)
                {
                    // Each order update either creates the order on first sight or refreshes the
                    // mutable fields of the one already stored under its Id.
                    foreach (var ou in userDataUpdate.OrderUpdates)
                    {
                        var exchangeInstrumentKind = ExchangeInstrumentKind.Option;
                        var orderId = ou.Id; 

                        // The fields inside this block are set only when the order is first seen;
                        // later updates never change its symbol, currencies, strike or creation
                        // time.
                        if (!_orders.TryGetValue(orderId, out var swOrder))
                        {
                            swOrder = GetNewSWOrder(orderId);
                            swOrder.ClientOrderId = ou.ClientOrderId?.ToString();
                            swOrder.SymbolExchange = ou.Symbol;
                            swOrder.PositionSide = PositionSide.Net;
                            swOrder.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromMilliseconds(ou.TradeTime);
                            swOrder.TimeReceivedAsReportedByExchange = TimeUtils.DateTimeFromMilliseconds(ou.TradeTime);
                            swOrder.InstrumentKind = InstrumentKind.Option;
                            swOrder.ExchangeInstrumentKind = exchangeInstrumentKind;
                            // If either lookup fails, the loop continues before TryAdd, so the
                            // order is not stored and the next update for it tries the lookups
                            // again.
                            if (!BinancePrivateExchange.BinanceMarketDataProvider.OptionInstrumentInformation.TryGetValue(ou.Symbol, out var symbolData))
                            {
                                await Logger.LogWarningMessageOnce($"Unable to obtain the Exchange Instrument from {ou.Symbol} on Exchange {Key.ExchangeName}. This order will not be shown.", ou);
                                continue;
                            }
                            var uniqueKey = new UniqueExchangeSymbol(swOrder.SymbolExchange, exchangeInstrumentKind);
                            if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueKey, out var swInstrument))
                            {
                                await Logger.LogWarningMessageOnce(
                                    $"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueKey} on Exchange {ExchangeName.Binance}.");
                                continue;
                            }
                            swOrder.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                            swOrder.InstrumentHashCode = swInstrument.HashCode;
                            // The base currency is derived the same way as for positions, and the
                            // fee currency is then set equal to it.
                            swOrder.BaseCurrency = symbolData.Underlying.Replace(symbolData.QuoteAsset, "");
                            swOrder.QuoteCurrency = symbolData.QuoteAsset;
                            swOrder.ExchangeFeeCurrency = swOrder.BaseCurrency;
                            swOrder.QuantityExchangeUnit = "cont";
                            swOrder.SettlementCurrency = swInstrument.SettlementCurrency;
                            swOrder.OptionKind = swInstrument.OptionKind;
                            swOrder.StrikePrice = swInstrument.StrikePrice;
                            swOrder.ExpiryDateTime = swInstrument.ExpiryDateTime;
                            AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);
                            _orders.TryAdd(orderId, swOrder);
                        }
                        swOrder.Tag = ou;
                        // The algo and bot flags are derived from the client order id only while
                        // ExecutionAlgoOrder is unset, so a null result is tried again on the next
                        // update.
                        if (!swOrder.ExecutionAlgoOrder.HasValue)
                        {
                            (bool? isExecutionAlgoOrder, bool? isBotOrder) = ExtractAlgoAndBotOrderFromClientOrderId(swOrder.ClientOrderId);
                            swOrder.ExecutionAlgoOrder = isExecutionAlgoOrder;
                            swOrder.BotOrder = isBotOrder;
                        }
                        swOrder.Price = ou.Price;
                        swOrder.OrderStateString = ou.Status.ToString();
                        swOrder.TimeInForceString = "Unknown";
                        swOrder.OrderState = await GetOrderStateForWebsocketOptions(ou.Status);
                        swOrder.PostOnly = false;
                        swOrder.ReduceOnly = ou.ReduceOnly;
                        // The sign of the exchange quantity decides the side: a negative quantity
                        // marks a sell, and the signed values are passed on as received.
                        var isSell = ou.Quantity < 0;
                        swOrder.UpdateQuantity(isSell, ou.Quantity);
                        swOrder.UpdateFilledQuantity(isSell, ou.ExecutedQuantity);
                        await swOrder.UpdateFilledQuantityQuoteAndAveragePrice(Bob, isSell, null, ou.ExecutedAmount, CurrencyConverter);
                        swOrder.AddExchangeFee(ou.Fee);
                        if(ou.FillInfo.Count > 0)
                        {
                            foreach (var orderFill in ou.FillInfo)
                            {
                                // Fills are keyed by trade id, so a fill repeated in later order
                                // updates is neither rebuilt nor notified again.
                                var fillId = orderFill.TradeId.ToString();
                                if (!_fills.TryGetValue(fillId, out var swFill))
                                {
                                    swFill = GetNewSWFill(fillId);
                                    swFill.SourceGuid = swOrder.SourceGuid;
                                    swFill.ExchangeName = PrivateExchange.ExchangeName;
                                    swFill.ExchangeInstrumentKind = exchangeInstrumentKind;
                                    swFill.OrderId = ou.Id;
                                    swFill.ClientOrderId = ou.ClientOrderId ?? "";
                                    swFill.SymbolExchange = ou.Symbol;
                                    swFill.SymbolSW = swOrder.SymbolSW;
                                    swFill.QuantityExchangeUnit = swOrder.QuantityExchangeUnit;
                                    // The execution time is the order update's trade time, not a
                                    // time carried by the individual fill.
                                    swFill.ExecutionTimeUTC = TimeUtils.DateTimeFromMilliseconds(ou.TradeTime);
                                    swFill.Tag = orderFill;
                                    swFill.Price = orderFill.Price;
                                    // The quantity is made positive and then negated for sell
                                    // orders; for example a fill of -3 on a sell order becomes 3
                                    // and then -3.
                                    swFill.FilledQuantity = Math.Abs(orderFill.Quantity);
                                    swFill.IsMaker = orderFill.Maker == 1;
                                    if (swOrder.OrderSide == OrderSide.Sell)
                                    {
                                        swFill.FilledQuantity *= -1;
                                    }
                                    // Only fills that this call actually added are queued, so a
                                    // fill added concurrently elsewhere is not reported twice.
                                    if (_fills.TryAdd(fillId, swFill))
                                    {
                                        swFills.Add(swFill);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The fills notification is sent once for the whole batch and only when at least one
            // new fill was added.
            if(swFills.Count > 0)
            {
                await NotifyFills(swFills);
            }
            await NotifyOrdersChanged();
        }

        
    }
}
