/*
 * Holds the Bitget parts of the exchange adapter that load account settings, open private streams
 * and keep balances and positions current. Margin mode and leverage are fetched per instrument in
 * rate-limited batches. Each private stream (balances, fills, orders, positions) is set up behind
 * its own semaphore and loaded flag so that only the first caller does the setup work. Incoming
 * spot, funding and futures balance messages are merged into the shared `_balances` dictionary.
 * Price and trade-metadata feeds update the open positions for a symbol and raise a change
 * notification only when a value actually differs.
 */
using MessagePack;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.WebService.Models;
using static MITEVEX.Engine.Models.Private.AccountInstrument;
using MITEVEX.Engine.Models;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public partial class BitgetSWExchange : SWExchangeBase
    {
        /// <summary>
        /// Works through the list in rounds. Each round, every request the rate-limit budget allows
        /// is fired in parallel, and the round is padded to at least 1100 ms. If the budget comes
        /// back as 0, that round updates nothing and only waits before asking again.
        /// </summary>
        private async Task FetchMarginModeAndLeverageAndUpdate(List<AccountInstrument> instruments, bool firstLoad)
        {
            var topic = "/api/v2/mix/account/account";
            var counterToRefreshUI = 0;
            var instrumentsUpdated = 0;

            while (instrumentsUpdated < instruments.Count)
            {
                // Checked at the start of every round so a long load stops once the exchange info
                // has been disposed.
                if (_swExchangeInfo.IsDisposed)
                    return;

                //get the limited request
                var requestsAvailableForNextSecond = await GetAvailableRequestsForNextSecondPerRateLimitTopic(topic);

                // Skip/Take picks the next slice of instruments. On the last round the slice can
                // be shorter than the budget, which lets `instrumentsUpdated` pass `Count` and end
                // the loop.
                var tasksToExecute = instruments.Skip(instrumentsUpdated).Take(requestsAvailableForNextSecond).ToList().Select(i => UpdateMarginModeAndLeverageForSingleInstrument(i)).ToList();

                //fetch all account configs for the available requests asynchronously
                var before = SWDateTime.UTCNow;
                await Task.WhenAll(tasksToExecute).WithAggregatedExceptions();
                var after = SWDateTime.UTCNow;

                // Advances by the budget, not by the number of tasks that ran.
                instrumentsUpdated += requestsAvailableForNextSecond;

                // The counter starts at 0, so rounds 1, 6, 11 and so on publish updates. During
                // the first load, progress is logged as well: 30 of 120 instruments logs "25.0%".
                if (counterToRefreshUI % 5 == 0)
                {
                    InvokeAccountInstrumentsUpdatedAndCleanDirtyPOCOs();
                    await Task.Delay(100);

                    if (firstLoad)
                    {
                        var percent = instrumentsUpdated / (double)instruments.Count * 100;
                        await Logger.Info($"BitGet Instruments load progress: {percent:N1}%");
                    }
                }

                counterToRefreshUI++;

                //calculate remainder of 1 second
                var diff = Convert.ToInt32((after - before).TotalMilliseconds);
                if (diff < 0)
                    diff = 0;

                var delayTime = 1100 - diff;
                if (delayTime > 0)
                    await Task.Delay(delayTime);
            }

            if (firstLoad)
                await Logger.Info("BitGet Instruments load complete.");

            // Final publish, so rounds that fell between the every-fifth refreshes still reach
            // listeners.
            InvokeAccountInstrumentsUpdatedAndCleanDirtyPOCOs();
        }

        /// <summary>
        /// Turns the rate-limit snapshot for a topic into a per-second request count. It divides
        /// the snapshot's available count by the model interval in seconds, keeps 70%, and
        /// truncates. With a 2000 ms interval and 20 available, that gives 20 / 2 = 10, then 7. It
        /// throws if the Bitget sync context has no model for the topic.
        /// </summary>
        private async Task<int> GetAvailableRequestsForNextSecondPerRateLimitTopic(string topic)
        {
            //query the requests available
            if (!((BitgetSyncContext)PrivateExchange.Requestor.SyncContext).UIDRateLimitModels.TryGetValue(topic, out var accountsConfig))
                throw new Exception("Unable to find RateLimitModel for topic " + topic);

            var denominatorInSeconds = accountsConfig.IntervalMilliseconds / 1000.0;
            // The id combines the key, the HTTP requestor and the topic, so the snapshot is scoped
            // to this account and connection.
            var rateLimitModelUniqueId = RateLimitHelper.GetRateLimitModelUniqueId(Key.UniqueId, PrivateExchange.Requestor.HttpRequestorId, topic);
            var rateLimitSnapShot = await PrivateExchange.Requestor.SyncContext.GetRateLimitSnapshot(rateLimitModelUniqueId);
            return (int)Math.Truncate((rateLimitSnapShot.Available / denominatorInSeconds) * 0.7);
        }

        private async Task UpdateMarginModeAndLeverageForSingleInstrument(AccountInstrument instrument)
        {
            // Any settlement currency other than USDT or USDC is treated as coin-margined. In that
            // case the base currency becomes the margin coin sent with the request.
            var category = instrument.SettlementCurrency switch
            {
                "USDT" => "USDT-FUTURES",
                "USDC" => "USDC-FUTURES",
                _ => "COIN-FUTURES",
            };
            var marginCoin = category == "COIN-FUTURES" ? instrument.BaseCurrency : instrument.SettlementCurrency;
            var response = await _bitgetPrivateExchange.GetFuturesAccountConfigForSymbol(instrument.SymbolExchange, category, marginCoin);

            // Any margin mode other than "crossed" maps to Isolated, and any position mode other
            // than "hedge_mode" maps to one-way. Isolated leverage is taken from the long side
            // only.
            var marginMode = response.MarginMode == "crossed" ? MarginMode.Cross : MarginMode.Isolated;
            instrument.MarginMode = marginMode;
            instrument.PositionMode = response.PosMode == "hedge_mode" ? PositionMode.Hedge : PositionMode.Oneway;
            instrument.IsolatedMarginLeverage = response.IsolatedLongLever;
            instrument.CrossMarginLeverage = response.CrossedMarginLeverage;
        }

        /// <summary>
        /// Creates an instrument tied to the requestor's key. Hedge mode is marked adjustable, and
        /// margin mode and both leverages are marked adjustable per account instrument.
        /// </summary>
        protected internal override AccountInstrument SetupDefaultAccountInstrumentsValues(ISWInstrument swi)
        {
            var accountInstrument = new AccountInstrument(PrivateExchange.Requestor.Key.UniqueId);

            accountInstrument.CanAdjustHedgeMode = true;
            accountInstrument.MarginModeAdjustmentLevel = AdjustmentLevel.AccountInstrument;
            accountInstrument.CrossMarginLeverageAdjustmentLevel = AdjustmentLevel.AccountInstrument;
            accountInstrument.IsolatedMarginLeverageAdjustmentLevel = AdjustmentLevel.AccountInstrument;

            return accountInstrument;
        }

        protected override async Task AssignClientIdToOrder(SWPlaceOrder order, ExchangeInstrumentKind exchangeInstrumentKind, SWPlaceOrderFeedback sWPlaceOrderFeedback)
        {
            // The id is copied into the feedback even when it is null or empty.
            order.ClientOrderId = await GetBaseClientOrderId(false, 40, orderCreationSource: order.OrderCreationSource);
            sWPlaceOrderFeedback.ClientOrderId = order.ClientOrderId;

            // The creation source is recorded only for a non-empty id. TryAdd keeps the first
            // entry if the same id is added again.
            if (!order.ClientOrderId.IsNullOrEmpty())
                _orderCreationSource.TryAdd(order.ClientOrderId, (order.OrderCreationSource, order.SourceGuid));
            else
                await Logger.LogWarningMessageOnce($"Failed to create client order ID for a {exchangeInstrumentKind} order on exchange {PrivateExchange.ExchangeName}.");
        }

        /// <summary>
        /// The base registration runs on every call. The semaphore and `BalancesLoaded` make sure
        /// only the first caller fetches balances and opens the channels. The REST snapshot is
        /// loaded before the streams start, so later deltas apply to existing entries.
        /// </summary>
        public override async Task SubscribeToBalanceDeltas(SWSubscribeType subscribeType, Func<SWBalanceNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToBalanceDeltas(subscribeType, callBack);

            try
            {
                //Can't subscribe to balances until symbols are subscribed
                await _balancesSubscriptionSemaphore.WaitAsync();
                if (!_swExchangeInfo.BalancesLoaded)
                {
                    //Implement wait for subscribe symbols
                    await WaitForSWInstruments(10);

                    await GetBalancesAndUpdate();

                    var tasks = new List<Task>();

                    // A channel is skipped when an earlier failure already set the permission flag
                    // for its market.
                    if (!_spotPermissionFailed)
                    {
                        tasks.Add(_bitgetPrivateExchange.SubscribeToSpotAccountChannel(SWSubscribeType.Subscribe, OnAccountInformation));
                    }

                    if (!_futuresPermissionFailed)
                    {
                        tasks.Add(_bitgetPrivateExchange.SubscribeToFuturesAccountChannel(SWSubscribeType.Subscribe, OnFuturesAccountInformation));
                    }

                    try
                    {
                        await Task.WhenAll(tasks).WithAggregatedExceptions();
                    }
                    catch (Exception e)
                    {
                        // A subscription failure only updates the permission flags and is not
                        // rethrown. `BalancesLoaded` is still set, so balances are not retried on
                        // later calls.
                        await CheckAndSetPermissionFlags(e);
                    }

                    _swExchangeInfo.BalancesLoaded = true;
                    await NotifySWExchangeInfoChanged();
                }
            }
            finally
            {
                _balancesSubscriptionSemaphore.Release();
            }
        }

        /// <summary>
        /// Unlike balances and orders, fills do not check the permission flags and do not catch
        /// exceptions. A failure propagates out before `FillsLoaded` is set.
        /// </summary>
        public override async Task SubscribeToFillDeltas(SWSubscribeType subscribeType, Func<SWFillNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToFillDeltas(subscribeType, callBack);

            try
            {
                //Can't subscribe to fills until symbols are subscribed
                await _fillSubscriptionSemaphore.WaitAsync();
                if (!_swExchangeInfo.FillsLoaded)
                {
                    //Implement wait for subscribe symbols
                    await WaitForSWInstruments(10);

                    await Task.WhenAll
                    (
                        //Spot Subscribe
                        _bitgetPrivateExchange.SubscribeToSpotFillChannel(SWSubscribeType.Subscribe, OnSpotFills),

                        //Futures Subscribe
                         _bitgetPrivateExchange.SubscribeToFuturesFillChannel(subscribeType, OnFuturesFills)
                    ).WithAggregatedExceptions();

                    // Reached only when both fill subscriptions completed without throwing.
                    _swExchangeInfo.FillsLoaded = true;
                    await NotifySWExchangeInfoChanged();
                }
            }
            finally
            {
                _fillSubscriptionSemaphore.Release();
            }
        }

        public override async Task SubscribeToOrderDeltas(SWSubscribeType subscribeType, Func<SWOrderNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToOrderDeltas(subscribeType, callBack);

            try
            {
                //Can't subscribe to orders until symbols are subscribed
                await _ordersSubscriptionSemaphore.WaitAsync();
                if (!_swExchangeInfo.OrdersLoaded)
                {
                    // Errors from waiting or subscribing are caught here, fed to the permission
                    // check and logged, and are not rethrown to the caller.
                    try
                    {
                        //Implement wait for subscribe symbols
                        await WaitForSWInstruments(10);

                        var tasks = new List<Task>();

                        if (!_spotPermissionFailed)
                        {
                            tasks.Add(_bitgetPrivateExchange.SubscribeToSpotOrdersChannel(SWSubscribeType.Subscribe, OnSpotOrders));
                        }

                        if (!_futuresPermissionFailed)
                        {
                            tasks.Add(_bitgetPrivateExchange.SubscribeToFuturesOrdersChannel(SWSubscribeType.Subscribe, OnFuturesOrders));
                        }

                        await Task.WhenAll(tasks).WithAggregatedExceptions();
                    }
                    catch (Exception ex)
                    {
                        await CheckAndSetPermissionFlags(ex);
                        await Logger.Error(ex, "SubscribeToOrderDeltas");
                    }
                }
            }
            finally
            {
                _ordersSubscriptionSemaphore.Release();
            }
        }

        /// <summary>
        /// Positions use only the futures channel and do not wait for instruments.
        /// `PositionsLoaded` is set even when futures permission has failed and nothing was
        /// subscribed.
        /// </summary>
        public override async Task SubscribeToPositionsDeltas(SWSubscribeType subscribeType, Func<SWPositionNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToPositionsDeltas(subscribeType, callBack);

            try
            {
                await _positionsSubscriptionSemaphore.WaitAsync();
                if (!_swExchangeInfo.PositionsLoaded)
                {
                    if (!_futuresPermissionFailed)
                    {
                        //Futures Subscribe
                        await _bitgetPrivateExchange.SubscribeToFuturesPositionsChannel(SWSubscribeType.Subscribe, OnPositions);
                    }

                    _swExchangeInfo.PositionsLoaded = true;
                    await NotifySWExchangeInfoChanged();
                }
            }
            finally
            {
                _positionsSubscriptionSemaphore.Release();
            }
        }

        private async Task OnAccountInformation(List<Bitget_Spot_Balance> accountInformation)
        {
            await UpdateSpotBalances(accountInformation, false);
        }

        private async Task OnFuturesAccountInformation(List<Bitget_Futures_Balance> accountInformation)
        {
            // This `FirstOrDefault` overload returns the supplied fallback for an empty list. The
            // kind passed on is therefore the first entry's instrument type, or None when the
            // message is empty. That kind limits which balances reconciliation looks at.
            var firstOrDefaultBitgetFuturesBalance = accountInformation.FirstOrDefault(new Bitget_Futures_Balance
            {
                InstrumentType = ExchangeInstrumentKind.None
            });

            await UpdateFuturesBalances(accountInformation, false, firstOrDefaultBitgetFuturesBalance.InstrumentType);
        }

        private async Task OnPositions(List<Bitget_Futures_Position> positions)
        {
            // Same fallback as for balances: an empty message yields kind None.
            var firstOrDefaultBitgetFuturesPosition = positions.FirstOrDefault(new Bitget_Futures_Position
            {
                ExchangeInstrumentKind = ExchangeInstrumentKind.None
            });

            await UpdateFuturesPositions(positions, false, firstOrDefaultBitgetFuturesPosition.ExchangeInstrumentKind);
        }

        private async Task OnSpotFills(List<Bitget_Fill> fills)
        {
            await UpdateSpotFills(fills, false);
        }

        private async Task OnFuturesFills(List<Bitget_Fill> fills)
        {
            await UpdateFuturesFills(fills, false);
        }

        private async Task OnSpotOrders(List<Bitget_Order_Base> orders)
        {
            await UpdateSpotOrders(orders, false);
        }

        private async Task OnFuturesOrders(List<Bitget_Futures_Order> orders)
        {
            await UpdateFuturesOrders(orders, false);
        }

        /// <summary>
        /// Applies a price update to every position for the symbol's account instrument. Unknown
        /// symbols are ignored.
        /// </summary>
        protected async Task OnMarginedSWPrice(SWPriceDTO swPrice)
        {
            if (!TryGetAccountInstrumentInternal(swPrice.SymbolSW, out var accountInstrument))
            {
                return;
            }

            var changed = false;
            var positions = GetPositionsForSymbolAndKind(accountInstrument);
            foreach (var position in positions)
            {
                if (swPrice.MarkPrice.HasValue && position.MarkPriceQuoteCurrency != swPrice.MarkPrice.Value)
                {
                    changed = true;
                    position.MarkPriceQuoteCurrency = swPrice.MarkPrice.Value;

                    // USDT-margined PnL is computed in the quote currency and then converted to
                    // settlement. For quantity 2, mark 105 and entry 100 that is 10 quote units.
                    // Other kinds write the same product directly as settlement PnL.
                    if (position.ExchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture)
                    {
                        position.UnrealisedPnLQuoteCurrency = position.QuantityExchange * (position.MarkPriceQuoteCurrency - position.EntryPriceQuoteCurrency);
                        position.UnrealisedPnLSettlementCurrency = (await CurrencyConverter.ConvertCurrency(position.QuoteCurrency, position.SettlementCurrency, position.UnrealisedPnLQuoteCurrency, ExchangeName.Bitget, Key.Site, 0)).ReturnedValue;
                    }
                    else
                    {
                        position.UnrealisedPnLSettlementCurrency = position.QuantityExchange * (position.MarkPriceQuoteCurrency - position.EntryPriceQuoteCurrency);
                    }
                }

                if (swPrice.LastPrice.HasValue && position.LastPriceQuoteCurrency != swPrice.LastPrice.Value)
                {
                    changed = true;
                    position.LastPriceQuoteCurrency = swPrice.LastPrice.Value;
                }
            }

            // Listeners are notified only when at least one mark or last price actually changed.
            if (changed)
            {
                await NotifyPositionsChanged();
            }
        }

        /// <summary>
        /// Copies open interest from trade metadata onto the symbol's positions and notifies only
        /// when a value changed.
        /// </summary>
        private async Task OnMarginedSWTradeMetadata(SWTradeMetadatumDTO sWTradeMetadatum)
        {
            if (!TryGetAccountInstrumentInternal(sWTradeMetadatum.SymbolSW, out var accountInstrument))
            {
                return;
            }

            var changed = false;
            var positions = GetPositionsForSymbolAndKind(accountInstrument);

            foreach (var position in positions)
            {
                if (sWTradeMetadatum.OpenInterestInDefaultCurrency.HasValue && position.InstrumentOpenInterest != sWTradeMetadatum.OpenInterestInDefaultCurrency.Value)
                {
                    changed = true;
                    position.InstrumentOpenInterest = sWTradeMetadatum.OpenInterestInDefaultCurrency.Value;
                }
            }

            if (changed)
            {
                await NotifyPositionsChanged();
            }
        }

        /// <summary>
        /// Creates the spot entry on first sight, keyed by kind and coin. After that, updates whose
        /// exchange time does not pass `ShouldUpdateSWBalanceBasedOnExchangeUpdateTime` are
        /// dropped.
        /// </summary>
        private async Task AddAndUpdateSpotBalance(Bitget_Spot_Balance bitgetBalance, SWConcDictionary<string, SWBalance> balanceList)
        {
            if (bitgetBalance.Symbol == null)
                return;

            var rootKey = GetBalanceKey(ExchangeInstrumentKind.Spot, bitgetBalance.Symbol);
            if (!balanceList.TryGetValue(rootKey, out var swBalance))
            {
                swBalance = GetNewSWBalance(rootKey);
                swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
                SetBaseCurrencyOnSWBalance(swBalance, bitgetBalance.Symbol);
                await SetSWBalanceDisplayBaseCurrency(swBalance);
                balanceList.TryAdd(rootKey, swBalance);
            }

            if (!await ShouldUpdateSWBalanceBasedOnExchangeUpdateTime(bitgetBalance.UTime, swBalance))
                return;

            swBalance.Tag = bitgetBalance;
            swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;

            // Wallet balance is the available amount alone, while NAV adds frozen when both are
            // present. Available 3 and frozen 1 give wallet 3 and NAV 4. Available is assigned
            // even when null.
            if (bitgetBalance.Available.HasValue)
                swBalance.BaseCurrency_WalletBalance = bitgetBalance.Available.Value;

            if (bitgetBalance.Available.HasValue)
                if (bitgetBalance.Frozen.HasValue)
                    swBalance.BaseCurrency_NAV = bitgetBalance.Available.Value + bitgetBalance.Frozen.Value;

            swBalance.BaseCurrency_Available = bitgetBalance.Available;
        }

        /// <summary>
        /// The key is built from the instrument type and the margin coin, so the same coin in two
        /// futures kinds gets separate entries. Staleness is judged by `RequestTime`.
        /// </summary>
        private async Task AddAndUpdateFuturesBalance(Bitget_Futures_Balance bitgetBalance, SWConcDictionary<string, SWBalance> balanceList)
        {
            if (bitgetBalance.MarginCoin == null)
                return;

            var key = GetBalanceKey(bitgetBalance.InstrumentType, bitgetBalance.MarginCoin);
            if (!balanceList.TryGetValue(key, out var swBalance))
            {
                swBalance = GetNewSWBalance(key);
                swBalance.ExchangeInstrumentKind = bitgetBalance.InstrumentType;
                SetBaseCurrencyOnSWBalance(swBalance, bitgetBalance.MarginCoin);
                await SetSWBalanceDisplayBaseCurrency(swBalance);
                balanceList.TryAdd(key, swBalance);
            }

            if (!await ShouldUpdateSWBalanceBasedOnExchangeUpdateTime(bitgetBalance.RequestTime, swBalance))
                return;

            swBalance.Tag = bitgetBalance;

            //Wallet Balance
            if (bitgetBalance.AccountEquity == 0 && bitgetBalance.Available != null && bitgetBalance.Available != 0)
                swBalance.BaseCurrency_WalletBalance = bitgetBalance.Available.Value;
            else if (bitgetBalance.AccountEquity != null)
                swBalance.BaseCurrency_WalletBalance = bitgetBalance.AccountEquity.Value;

            //Variation margin
            swBalance.BaseCurrency_VariationMargin = bitgetBalance.Locked;

            //Unrealised PnL
            if (bitgetBalance.UnrealizedPL != null)
            {
                // A non-zero PnL for USDT- or coin-margined futures is converted from "USD" or
                // "USDC" into the balance currency on the Live site, and the method throws if
                // conversion yields null. A PnL of 0 skips conversion, and a null PnL leaves the
                // previous value untouched.
                if (bitgetBalance.UnrealizedPL.Value != 0)
                {
                    if (bitgetBalance.InstrumentType == ExchangeInstrumentKind.USDTMarginedFuture || bitgetBalance.InstrumentType == ExchangeInstrumentKind.CoinMarginedFuture)
                    {
                        var unrealizedPnl = (await CurrencyConverter.ConvertCurrency(bitgetBalance.InstrumentType == ExchangeInstrumentKind.USDTMarginedFuture ? "USD" : "USDC", swBalance.BaseCurrency, bitgetBalance.UnrealizedPL, ExchangeName.Bitget, ExchangeSite.Live));
                        if (unrealizedPnl.ReturnedValue != null)
                        {
                            swBalance.BaseCurrency_UPnl = unrealizedPnl.ReturnedValue.Value;
                        }
                        else
                        {
                            throw new Exception($"Currency converter could not convert from {bitgetBalance.MarginCoin} to {swBalance.BaseCurrency} for order for exchange {ExchangeName.Bitget} for market buy");
                        }
                    }
                    else
                    {
                        swBalance.BaseCurrency_UPnl = bitgetBalance.UnrealizedPL.Value;
                    }
                }
                else
                {
                    swBalance.BaseCurrency_UPnl = 0;
                }
            }


            swBalance.BaseCurrency_Available = bitgetBalance.MaxTransferOut;
            // NAV is recomputed from the current fields. Wallet 100 and PnL -5 give 95.
            swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance + swBalance.BaseCurrency_UPnl;
        }

        /// <summary>
        /// Entries whose available plus frozen equals 0 are skipped and kept out of the
        /// reconciliation set. If either value is null the sum is null, which does not equal 0, so
        /// such entries are still processed.
        /// </summary>
        private async Task UpdateSpotBalances(List<Bitget_Spot_Balance> balances, bool enforceRecon)
        {
            var coinsInMessage = new HashSet<string>();
            foreach (var bitgetBalance in balances)
            {
                if (bitgetBalance.Available + bitgetBalance.Frozen != 0)
                {
                    coinsInMessage.Add(bitgetBalance.Symbol);
                    await AddAndUpdateSpotBalance(bitgetBalance, _balances);
                }
            }

            // Only when reconciliation is requested are the coins seen in this message passed on,
            // scoped to Spot.
            if (enforceRecon)
                await ReconcileBalancesAndRemoveIfNecessary(coinsInMessage, ExchangeInstrumentKind.Spot);

            await NotifyBalancesChanged();
        }

        /// <summary>
        /// Unlike spot, funding entries have no staleness check and no zero filter. Wallet and NAV
        /// are both available plus frozen, and they are set only when both values are present.
        /// </summary>
        private async Task UpdateFundingBalances(List<Bitget_Spot_Balance> balances, bool enforceRecon)
        {
            var coinsInMessage = new HashSet<string>();
            foreach (var bitgetBalance in balances)
            {
                if (bitgetBalance.Symbol == null)
                    continue;

                var rootKey = GetBalanceKey(ExchangeInstrumentKind.Funding, bitgetBalance.Symbol);
                coinsInMessage.Add(bitgetBalance.Symbol);

                if (!_balances.TryGetValue(rootKey, out var swBalance))
                {
                    swBalance = GetNewSWBalance(rootKey);
                    swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Funding;
                    SetBaseCurrencyOnSWBalance(swBalance, bitgetBalance.Symbol);
                    await SetSWBalanceDisplayBaseCurrency(swBalance);
                    _balances.TryAdd(rootKey, swBalance);
                }
                swBalance.Tag = bitgetBalance;

                if (bitgetBalance.Available.HasValue)
                    if (bitgetBalance.Frozen.HasValue)
                    {
                        swBalance.BaseCurrency_WalletBalance = bitgetBalance.Available.Value + bitgetBalance.Frozen.Value;
                        swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance;
                    }

                swBalance.BaseCurrency_Available = bitgetBalance.Available;
            }
            if (enforceRecon)
                await ReconcileBalancesAndRemoveIfNecessary(coinsInMessage, ExchangeInstrumentKind.Funding);

            await NotifyBalancesChanged();
        }

        /// <summary>
        /// Reconciliation is scoped to the kind passed in, which the stream handler takes from the
        /// first entry of the message.
        /// </summary>
        private async Task UpdateFuturesBalances(List<Bitget_Futures_Balance> balances, bool enforceRecon, ExchangeInstrumentKind exchangeInstrumentKind)
        {
            var coinsInMessage = new HashSet<string>();
            foreach (var bitgetBalance in balances)
            {
                if (bitgetBalance.MarginCoin != null)
                {
                    coinsInMessage.Add(bitgetBalance.MarginCoin);
                    await AddAndUpdateFuturesBalance(bitgetBalance, _balances);
                }
            }

            if (enforceRecon)
                await ReconcileBalancesAndRemoveIfNecessary(coinsInMessage, exchangeInstrumentKind);

            // Notifies after every message, whether or not any entry changed.
            await NotifyBalancesChanged();
        }
    }
}
