/*
 * Keeps the cached orders, fills and balances in step with Binance portfolio-margin data, and
 * passes position data on to UpdatePMPositionsFromRest. Order updates from the socket create or
 * refresh a cached SWOrder keyed by the exchange order id. The order is filled in from the
 * resolved instrument, Binance strings are mapped to engine enums, and on trade executions one
 * SWFill is added per trade id. Balance and position refreshes run two REST reads at once and
 * write the results into the shared _balances dictionary or the position updater. Each writer
 * first checks the exchange update time, so stale data is dropped, and then notifies listeners.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Extensions = MITEVEX.Core.Utilities.Extensions;

namespace MITEVEX.Engine.Exchanges.Binance
{
    public partial class BinanceSWExchange : SWExchangeBase
    {
        /// <summary>
        /// Merges one portfolio-margin order update into the cached order and, for trade
        /// executions, records one new fill. Listeners get the order notification first and then
        /// the fill notification.
        /// </summary>
        private async Task UpdatePMOrdersFromSocket(long timestamp, Binance_Futures_Order_Update bfo, ExchangeInstrumentKind exchangeInstrumentKind)
        {
            // Holds only fills added by this call, so NotifyFills runs at most once and only when
            // a fill is actually new.
            List<SWFill> swFills = new();

            // initialize order
            string srcId = bfo.OrderId.ToString();
            // An order seen before reuses its cached instance. Only the first sighting builds the
            // instrument-derived fields and the creation time.
            if (!_orders.TryGetValue(srcId, out SWOrder? newSWOrder))
            {
                newSWOrder = GetNewSWOrder(srcId);
                newSWOrder.ClientOrderId = bfo.ClientOrderId;
                newSWOrder.SymbolExchange = bfo.Symbol;

                newSWOrder.PositionSide = GetPositionSide(bfo.PositionSide);

                UniqueExchangeSymbol uniqueExchangeSymbol = new(newSWOrder.SymbolExchange, exchangeInstrumentKind);
                // The order goes into _orders only after its instrument resolves. An unknown
                // symbol leaves nothing cached, so a later update for the same order will try
                // again from scratch.
                if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument? swInstrument))
                {
                    //do nothing if the symbol cannot be found
                    await Logger.LogWarningMessageOnce($"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Exchange {ExchangeName.Binance}");
                    return;
                }
                newSWOrder.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                newSWOrder.InstrumentHashCode = swInstrument.HashCode;
                newSWOrder.SymbolSW = swInstrument.SymbolSW;
                newSWOrder.BaseCurrency = swInstrument.BaseCurrency;
                newSWOrder.QuoteCurrency = swInstrument.QuoteCurrency;
                newSWOrder.InstrumentKind = swInstrument.InstrumentKind;
                newSWOrder.SettlementCurrency = swInstrument.SettlementCurrency;
                newSWOrder.OptionKind = swInstrument.OptionKind;
                newSWOrder.StrikePrice = swInstrument.StrikePrice;
                newSWOrder.ExpiryDateTime = swInstrument.ExpiryDateTime;
                newSWOrder.ExchangeInstrumentKind = exchangeInstrumentKind;
                newSWOrder.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
                // Both times come from the first update's OrderTradeTime and are not touched on
                // later updates.
                newSWOrder.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromMilliseconds(bfo.OrderTradeTime);
                newSWOrder.TimeReceivedAsReportedByExchange = TimeUtils.DateTimeFromMilliseconds(bfo.OrderTradeTime);
                AssignSourceGuidAndCreationSourceIfClientOrderIdExists(newSWOrder);
                // TryAdd does not replace an entry that is already under this id.
                _orders.TryAdd(srcId, newSWOrder);
            }

            // Updates that are not newer than the order's last exchange update stop here. A
            // brand-new order stays cached with only the instrument fields set above.
            if (!await ShouldUpdateSWOrderBasedOnExchangeUpdateTime(timestamp, newSWOrder)) return;


            newSWOrder.Tag = bfo;
            // The algo and bot orders are parsed from the client order id once, and only while no
            // algo order has been attached yet.
            if (newSWOrder.ExecutionAlgoOrder == null)
                (newSWOrder.ExecutionAlgoOrder, newSWOrder.BotOrder) = ExtractAlgoAndBotOrderFromClientOrderId(newSWOrder.ClientOrderId);

            newSWOrder.Price = bfo.OriginalPrice;
            newSWOrder.OrderStateString = bfo.OrderStatus;
            newSWOrder.TimeInForceString = bfo.TimeInForce;

            newSWOrder.OrderType = await GetOrderType(bfo.OrderType);
            newSWOrder.OrderState = await GetOrderState(bfo.OrderStatus);
            newSWOrder.TimeInForce = await GetTimeInForce(bfo.TimeInForce);
            // Market and Limit orders get no trigger reference. Every other type maps the Binance
            // working type of its stop price.
            newSWOrder.TriggerReferencePrice = newSWOrder.OrderType is OrderType.Market or OrderType.Limit ? TriggerReferencePrice.None : await GetTriggerReference(bfo.StopPriceWorkingType);
            // Binance's GTX time-in-force is the post-only flag, so for example "GTX" gives
            // PostOnly true and "GTC" gives false.
            newSWOrder.PostOnly = bfo.TimeInForce == "GTX";
            newSWOrder.ReduceOnly = bfo.ReduceOnly;

            // The branches below decide the final Price, so they replace the OriginalPrice set
            // above. This branch uses the stop price as Price and leaves TriggerPrice as it was.
            if (newSWOrder.OrderType is OrderType.StopLossMarket or OrderType.TakeProfitMarket)
            {
                newSWOrder.Price = bfo.StopPrice;
            }
            else if (newSWOrder.OrderType is OrderType.TrailingStop)
            {
                // A trailing stop uses its activation price as Price and its callback rate as the
                // trigger offset. TriggerPrice is cleared because this type has no fixed trigger.
                newSWOrder.Price = bfo.ActivationPrice;
                newSWOrder.TriggerOffsetPercentage = bfo.CallbackRate;
                newSWOrder.TriggerPrice = null;
            }
            else
            {
                // All other types, including stop-limit orders, keep the limit price and store the
                // stop price as TriggerPrice.
                newSWOrder.Price = bfo.OriginalPrice;
                newSWOrder.TriggerPrice = bfo.StopPrice;
            }

            // This is an exact match on "SELL", while the fill code below upper-cases Side first.
            // The sell flag is handed to the quantity updaters.
            bool isSellOrder = bfo.Side == "SELL";
            newSWOrder.UpdateQuantity(isSellOrder, bfo.OriginalQuantity);
            newSWOrder.UpdateFilledQuantity(isSellOrder, bfo.OrderFilledAccumulatedQuantity);
            // No quote quantity is given here; it is passed as null and the exchange's average
            // price is supplied instead.
            await newSWOrder.UpdateFilledQuantityQuoteAndAveragePrice(Bob, isSellOrder, null, bfo.AveragePrice, CurrencyConverter);
            if (!string.IsNullOrEmpty(bfo.CommissionAsset))
                newSWOrder.ExchangeFeeCurrency = bfo.CommissionAsset;

            // A commission present on the update is passed to AddExchangeFee. An update without
            // one leaves the fee untouched.
            if (bfo.Commission != null)
                newSWOrder.AddExchangeFee(bfo.Commission.Value);

            // The order notification goes out before any fill is built, so listeners see the
            // updated order state first.
            await NotifyOrdersChanged();

            // Only executions of type "trade", compared without regard to case, create a fill. The
            // fill id is the exchange trade id.
            if (bfo.ExecutionType?.ToLower() == "trade")
            {
                string swFillId = bfo.TradeId.ToString();
                // A trade id already in _fills is skipped, so a repeated update adds no second
                // fill.
                if (!_fills.TryGetValue(swFillId, out SWFill? swFill))
                {
                    swFill = GetNewSWFill(swFillId);
                    swFill.SourceGuid = newSWOrder.SourceGuid;
                    swFill.ExchangeName = PrivateExchange.ExchangeName;
                    swFill.ExchangeInstrumentKind = exchangeInstrumentKind;
                    swFill.OrderId = bfo.OrderId.ToString();
                    swFill.ClientOrderId = bfo.ClientOrderId ?? "";
                    swFill.SymbolExchange = bfo.Symbol;
                    swFill.SymbolSW = newSWOrder.SymbolSW;
                    swFill.QuantityExchangeUnit = newSWOrder.QuantityExchangeUnit;
                    swFill.ExecutionTimeUTC = TimeUtils.DateTimeFromMilliseconds(bfo.OrderTradeTime);
                    swFill.IsMaker = bfo.Maker;
                    swFill.Tag = bfo;
                    if (bfo.LastFilledPrice != null)
                        swFill.Price = bfo.LastFilledPrice.Value;
                    // The quantity is made positive and then negated for sells. For example, a
                    // SELL with last filled quantity 0.5 gives -0.5. If the quantity is null, the
                    // value from GetNewSWFill is kept.
                    if (bfo.OrderLastFilledQuantity != null)
                        swFill.FilledQuantity = Math.Abs(bfo.OrderLastFilledQuantity.Value);
                    if (bfo.Side.ToUpper() == "SELL")
                        swFill.FilledQuantity *= decimal.MinusOne;

                    // Only the call whose TryAdd succeeds reports the fill. Another call that
                    // inserted the same trade id first keeps it out of swFills.
                    if (_fills.TryAdd(swFillId, swFill))
                    {
                        swFills.Add(swFill);
                    }
                }
            }

            if (swFills.Count > 0) await NotifyFills(swFills);
        }

        /// <summary>
        /// Refreshes wallet balances and the account-wide available balance at the same time and
        /// awaits both.
        /// </summary>
        private async Task GetAllPMAccountBalancesAndUpdate()
        {
            await Task.WhenAll(
                GetPMWalletBalancesAndUpdate(),
                GetPMAccountAvailableBalance()
            ).WithAggregatedExceptions();
        }

        /// <summary>
        /// Writes the account's total available balance into one USD cross-margin balance entry.
        /// </summary>
        private async Task GetPMAccountAvailableBalance()
        {

            Binance_PM_AccountInfo balancesResponse = await BinancePrivateExchange.GetPortfolioMarginAccountInformation();

            // A single USD key stands for the whole account figure, whatever assets the account
            // holds.
            string coinBalanceKey = GetBalanceKey(ExchangeInstrumentKind.CrossMargin, "USD");
            if (!_balances.TryGetValue(coinBalanceKey, out SWBalance? mSWBalance))
            {
                mSWBalance = GetNewSWBalance(coinBalanceKey);
                SetBaseCurrencyOnSWBalance(mSWBalance, "USD");
                await SetSWBalanceDisplayBaseCurrency(mSWBalance, false);
                mSWBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.CrossMargin;
                _balances.TryAdd(coinBalanceKey, mSWBalance);
            }

            // Response times that are not newer than the entry's last update change nothing, and
            // no notification is sent.
            if (!await ShouldUpdateSWBalanceBasedOnExchangeUpdateTime(balancesResponse.UpdateTime, mSWBalance)) return;

            mSWBalance.Tag = balancesResponse;
            // A missing total available balance is stored as 0 instead of keeping the old value.
            mSWBalance.BaseCurrency_Available = balancesResponse.TotalAvailableBalance ?? 0;
            await NotifyBalancesChanged();
        }

        /// <summary>
        /// Spreads each asset's portfolio-margin balance across three entries keyed by instrument
        /// kind and asset: cross margin, USDT-margined futures and coin-margined futures.
        /// </summary>
        private async Task GetPMWalletBalancesAndUpdate()
        {

            List<Binance_PM_Asset> balancesResponse = await BinancePrivateExchange.GetPortfolioMarginBalances();

            foreach (Binance_PM_Asset bBal in balancesResponse)
            {
                // Assets with no total wallet balance are skipped entirely, so none of their three
                // entries is created or updated.
                if (bBal.TotalWalletBalance == null)
                    continue;

                string crossMarginBalanceKey = GetBalanceKey(ExchangeInstrumentKind.CrossMargin, bBal.Asset);
                // A new entry gets its kind, base currency and display currency once. Later
                // refreshes only change the amounts.
                if (!_balances.TryGetValue(crossMarginBalanceKey, out SWBalance? crossMarginSWBalance))
                {
                    crossMarginSWBalance = GetNewSWBalance(crossMarginBalanceKey);
                    crossMarginSWBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.CrossMargin;
                    SetBaseCurrencyOnSWBalance(crossMarginSWBalance, bBal.Asset);
                    await SetSWBalanceDisplayBaseCurrency(crossMarginSWBalance, false);
                    _balances.TryAdd(crossMarginBalanceKey, crossMarginSWBalance);
                }


                // Each of the three entries is checked against the same asset update time on its
                // own, so one entry can be stale while another is updated.
                if (await ShouldUpdateSWBalanceBasedOnExchangeUpdateTime(bBal.UpdateTime, crossMarginSWBalance))
                {
                    crossMarginSWBalance.Tag = bBal;
                    
                    // A null field leaves the earlier value in place, so a partial response does
                    // not reset wallet, locked or free amounts.
                    if (bBal.CrossMarginAsset != null)
                        crossMarginSWBalance.BaseCurrency_WalletBalance = bBal.CrossMarginAsset.Value;

                    if (bBal.CrossMarginLocked != null)
                        crossMarginSWBalance.BaseCurrency_InitialMargin = bBal.CrossMarginLocked.Value;

                    if (bBal.CrossMarginFree != null)
                        crossMarginSWBalance.BaseCurrency_Available = bBal.CrossMarginFree.Value;
                        
                    // The cross-margin UPnl is never set in this method. Its NAV is the new wallet
                    // balance plus whatever UPnl the entry already held.
                    crossMarginSWBalance.BaseCurrency_NAV = crossMarginSWBalance.BaseCurrency_WalletBalance + crossMarginSWBalance.BaseCurrency_UPnl;
                }


                string usdtMarginBalanceKey = GetBalanceKey(ExchangeInstrumentKind.USDTMarginedFuture, bBal.Asset);
                if (!_balances.TryGetValue(usdtMarginBalanceKey, out SWBalance? usdtMarginedSWBalance))
                {
                    usdtMarginedSWBalance = GetNewSWBalance(usdtMarginBalanceKey);
                    usdtMarginedSWBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture;
                    SetBaseCurrencyOnSWBalance(usdtMarginedSWBalance, bBal.Asset);
                    await SetSWBalanceDisplayBaseCurrency(usdtMarginedSWBalance, false);
                    _balances.TryAdd(usdtMarginBalanceKey, usdtMarginedSWBalance);
                }


                if (await ShouldUpdateSWBalanceBasedOnExchangeUpdateTime(bBal.UpdateTime, usdtMarginedSWBalance))
                {
                    usdtMarginedSWBalance.Tag = bBal;
                    
                    if (bBal.UmWalletBalance != null) 
                        usdtMarginedSWBalance.BaseCurrency_WalletBalance = bBal.UmWalletBalance.Value;
                    
                    if (bBal.UmUnrealizedPNL != null) 
                        usdtMarginedSWBalance.BaseCurrency_UPnl = bBal.UmUnrealizedPNL.Value;

                    // Realized PnL is set to 0, so TotalPnl equals UPnl. For example, wallet 1000
                    // and UPnl -25 give TotalPnl -25 and NAV 975.
                    usdtMarginedSWBalance.BaseCurrency_RPnl = 0;
                    usdtMarginedSWBalance.BaseCurrency_TotalPnl = usdtMarginedSWBalance.BaseCurrency_UPnl + usdtMarginedSWBalance.BaseCurrency_RPnl;
                    usdtMarginedSWBalance.BaseCurrency_NAV = usdtMarginedSWBalance.BaseCurrency_WalletBalance + usdtMarginedSWBalance.BaseCurrency_UPnl;
                    
                }


                string coinMarginBalanceKey = GetBalanceKey(ExchangeInstrumentKind.CoinMarginedFuture, bBal.Asset);
                if (!_balances.TryGetValue(coinMarginBalanceKey, out SWBalance? coinMarginedSWBalance))
                {
                    coinMarginedSWBalance = GetNewSWBalance(coinMarginBalanceKey);
                    coinMarginedSWBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.CoinMarginedFuture;
                    SetBaseCurrencyOnSWBalance(coinMarginedSWBalance, bBal.Asset);
                    await SetSWBalanceDisplayBaseCurrency(coinMarginedSWBalance, false);
                    _balances.TryAdd(coinMarginBalanceKey, coinMarginedSWBalance);
                }


                if (await ShouldUpdateSWBalanceBasedOnExchangeUpdateTime(bBal.UpdateTime, coinMarginedSWBalance))
                {
                    coinMarginedSWBalance.Tag = bBal;

                    if (bBal.CmWalletBalance != null)
                        coinMarginedSWBalance.BaseCurrency_WalletBalance = bBal.CmWalletBalance.Value;
                    if (bBal.CmUnrealizedPNL != null)
                        coinMarginedSWBalance.BaseCurrency_UPnl = bBal.CmUnrealizedPNL.Value;

                    // These are the same rules as the USDT-margined entry, applied to the
                    // coin-margined wallet and unrealized PnL fields.
                    coinMarginedSWBalance.BaseCurrency_RPnl = 0;
                    coinMarginedSWBalance.BaseCurrency_TotalPnl = coinMarginedSWBalance.BaseCurrency_UPnl + coinMarginedSWBalance.BaseCurrency_RPnl;
                    coinMarginedSWBalance.BaseCurrency_NAV = coinMarginedSWBalance.BaseCurrency_WalletBalance + coinMarginedSWBalance.BaseCurrency_UPnl;
                }

                crossMarginSWBalance = null;
                usdtMarginedSWBalance = null;
                coinMarginedSWBalance = null;
            }

            // One notification follows the whole loop, and it is sent even if every entry was
            // skipped as stale.
            await NotifyBalancesChanged();
        }

        /// <summary>
        /// Loads the full UM and CM account details at the same time. Both results go to
        /// UpdatePMPositionsFromRest with the flag set to false.
        /// </summary>
        private async Task GetAllPMAccountPositionsAndUpdate()
        {
            await Task.WhenAll(
                GetAllUMPositionsAndUpdate(),
                GetAllCMPositionsAndUpdate()
            ).WithAggregatedExceptions();
        }

        /// <summary>
        /// Reads the USDT-margined account detail and passes its position list on, tagged as
        /// USDTMarginedFuture.
        /// </summary>
        private async Task GetAllUMPositionsAndUpdate()
        {
            Binance_PM_AccountDetail positionAccount = await BinancePrivateExchange.GetUMAccountDetail();
            await UpdatePMPositionsFromRest(positionAccount.Positions,
                ExchangeInstrumentKind.USDTMarginedFuture, false);
        }

        private async Task GetAllCMPositionsAndUpdate()
        {
            Binance_PM_AccountDetail positionAccount = await BinancePrivateExchange.GetCMAccountDetail();
            await UpdatePMPositionsFromRest(positionAccount.Positions,
                ExchangeInstrumentKind.CoinMarginedFuture, false);
        }


        /// <summary>
        /// Reads the UM and CM position lists at the same time. Unlike the account-detail path,
        /// both results pass the flag as true.
        /// </summary>
        private async Task GetPMActivePositionsAndUpdate()
        {
            await Task.WhenAll(
                GetUMPositionsAndUpdate(),
                GetCMPositionsAndUpdate()
            ).WithAggregatedExceptions();
        }

        /// <summary>
        /// Passes the USDT-margined positions on as USDTMarginedFuture, and the sibling method
        /// below does the same for coin-margined positions.
        /// </summary>
        private async Task GetUMPositionsAndUpdate()
        {
            List<Binance_PM_PositionInfo> positionAccount = await BinancePrivateExchange.GetUMPositions();
            await UpdatePMPositionsFromRest(positionAccount,
                ExchangeInstrumentKind.USDTMarginedFuture, true);
        }
        private async Task GetCMPositionsAndUpdate()
        {
            List<Binance_PM_PositionInfo> positionAccount = await BinancePrivateExchange.GetCMPositions();
            await UpdatePMPositionsFromRest(positionAccount,
                ExchangeInstrumentKind.CoinMarginedFuture, true);
        }
    }
}
