/*
 * Keeps the engine's local view of balances, margin positions, open orders and fills in step with
 * one spot/margin exchange account, and turns engine place/cancel requests into exchange requests.
 * Private websocket streams feed OnBalances, OnPositions, OnOrderUpdates and OnOwnTrades, and a
 * self-rescheduling timer pulls the same data over REST. Both paths share one Update method per
 * kind, which writes into the base class's _balances, _positions, _orders and _fills caches. The
 * REST path, flagged by enforceRecon, also lets the base class reconcile away entries the exchange
 * no longer reports. Placement and cancellation fill in trading feedback and, on success, ask the
 * base to confirm the order state.
 */
using MessagePack;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using System.Linq;
using System.Net.WebSockets;
using System.Text.Encodings.Web;
using System.Text.Json.Serialization;
using System.Text.Json;
using Microsoft.IdentityModel.Tokens;
using System.Threading;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.KrakenSpot
{
    public class KrakenSpotSWExchange : SWExchangeBase
    {
        /// <summary>
        /// Casts the base PrivateExchange to the exchange-specific type; the cast throws
        /// InvalidCastException if the base was built with any other private exchange type.
        /// </summary>
        private KrakenSpotPrivateExchange KrakenSpotPrivateExchange => (KrakenSpotPrivateExchange)PrivateExchange;
        /// <summary>
        /// The market data provider holds ExchangeInstruments, keyed by REST pair name, and the
        /// REST-to-socket pair lookup that order and position mapping need.
        /// </summary>
        private KrakenSpotMarketDataProvider KrakenSpotMarketDataProvider => (KrakenSpotMarketDataProvider)PrivateExchange.MarketDataProviderBase;
        /// <summary>
        /// The sync context carries the matching-engine rate-limit topic that UpdateRateLimitsUsed
        /// charges.
        /// </summary>
        private KrakenSpotSyncContext KrakenSpotSyncContext => (KrakenSpotSyncContext)PrivateExchange.Requestor.SyncContext;

        public KrakenSpotSWExchange(PrivateExchangeBase privateExchangeBase, ExchangeServicePackage exchangeServicePackage, SubWay subWay, ClassificationHelper classificationHelper, SWFunnel sWFunnel)
            : base(privateExchangeBase, exchangeServicePackage, subWay, classificationHelper, sWFunnel)
        {
        
        }

        #region Init
        /// <summary>
        /// The common init runs first so the caches and services are ready before the first timer
        /// tick can touch them.
        /// </summary>
        protected override async Task Init_Internal()
        {
            await Init_Internal_Common();
           // The timer is created without a schedule; the Change call below fires it once straight
           // away, and each tick then schedules its own next run.
           _bpoReconTimer = new System.Threading.Timer(BPOReconTimer_Tick);
            _bpoReconTimer?.Change(0, -1);
        }

        /// <summary>
        /// Returns a new list on each call, so callers may change it without affecting later calls.
        /// </summary>
        public override List<ExchangeInstrumentKind> SupportedExchangeInstrumentKinds()
        {
            return new List<ExchangeInstrumentKind>() { ExchangeInstrumentKind.Spot, ExchangeInstrumentKind.Margin };
        }
        #endregion

        #region GetBpoDataPeriodicallyFromExchange
        /// <summary>
        /// One REST reconciliation pass. Because the timer is only ever armed as one-shot (period
        /// -1) and re-armed in finally, a pass never overlaps the next; the next run starts 20
        /// seconds after this one ends, whatever its outcome.
        /// </summary>
        private async void BPOReconTimer_Tick(object? state)
        {
            try
            {
                // Set by Dispose, so a tick already queued after disposal does nothing and,
                // through finally, only re-arms the timer.
                if (_swExchangeInfo.IsDisposed)
                    return;

                // While the online monitor reports the exchange as unreachable, the REST calls are
                // skipped and the pass retries after the usual delay.
                if (!_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck)
                    return;

                // The three fetches run at the same time; each one updates its own cache
                // independently, so one failing does not undo the others.
                List<Task> tasks = new List<Task>()
                {
                    GetBalancesAndUpdate(),
                    GetPositionsAndUpdate(),
                    GetOrdersAndUpdate()
                };

                try
                {
                    // WithAggregatedExceptions lets the catch below see every failed fetch rather
                    // than only the first, and LogKrakenException logs each one.
                    await Task.WhenAll(tasks).WithAggregatedExceptions();
                }
                catch (Exception ex)
                {
                    await LogKrakenException(ex);
                }
               
                // These steps run even when a fetch failed, so subscribers still get notified of
                // whatever the successful fetches changed.
                await RemoveCompletedUnfilledOrdersIfNecessary();
                await NotifyBalancesChanged();
                await NotifyPositionsChanged();
                await NotifyOrdersChanged();
            }
            catch (Exception ex)
            {
                // The logging is wrapped again so a logging failure cannot escape an async void
                // handler, which would otherwise be raised on the thread pool.
                try
                {
                    await LogKrakenException(ex);
                }
                catch (Exception) { }
            }
            finally
            {
                _bpoReconTimer?.Change(20000, -1);
            }
        }
        #endregion

        #region Subscribe to private websocket data
        /// <summary>
        /// The caller's callback is registered with the base using includeSnapshot false, whatever
        /// was passed. The exchange balance stream is opened at most once per instance: the
        /// semaphore serialises concurrent callers and BalancesLoaded records that the stream is
        /// open.
        /// </summary>
        public async override Task SubscribeToBalanceDeltas(SWSubscribeType subscribeType, Func<SWBalanceNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToBalanceDeltas(subscribeType, callBack, false);

            try
            {
                await _balancesSubscriptionSemaphore.WaitAsync();
                if (!_swExchangeInfo.BalancesLoaded)
                {
                    // The stream pushes into OnBalances, which takes the same update path as the
                    // REST fetch but without reconciliation.
                    await KrakenSpotPrivateExchange.SubscribeToBalances(SWSubscribeType.Subscribe, OnBalances);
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
        /// Same once-only pattern as balances, with its own semaphore and PositionsLoaded flag,
        /// feeding OnPositions.
        /// </summary>
        public async override Task SubscribeToPositionsDeltas(SWSubscribeType subscribeType, Func<SWPositionNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToPositionsDeltas(subscribeType, callBack, false);

            try
            {
                await _positionsSubscriptionSemaphore.WaitAsync();
                if (!_swExchangeInfo.PositionsLoaded)
                {
                    await KrakenSpotPrivateExchange.SubscribeToPositions(SWSubscribeType.Subscribe, OnPositions);
                    _swExchangeInfo.PositionsLoaded = true;
                    await NotifySWExchangeInfoChanged();
                }
            }
            finally
            {
                _positionsSubscriptionSemaphore.Release();
            }
        }

        /// <summary>
        /// Same once-only pattern, with OrdersLoaded, feeding OnOrderUpdates; that path also
        /// charges the rate-limit counter for each order message.
        /// </summary>
        public async override Task SubscribeToOrderDeltas(SWSubscribeType subscribeType, Func<SWOrderNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToOrderDeltas(subscribeType, callBack, false);

            try
            {
                await _ordersSubscriptionSemaphore.WaitAsync();

                if (!_swExchangeInfo.OrdersLoaded)
                {
                    await KrakenSpotPrivateExchange.SubscribeToOpenOrders(SWSubscribeType.Subscribe, OnOrderUpdates);
                    _swExchangeInfo.OrdersLoaded = true;
                    await NotifySWExchangeInfoChanged();
                }
            }
            finally
            {
                _ordersSubscriptionSemaphore.Release();
            }
        }


        /// <summary>
        /// Same once-only pattern, with FillsLoaded, feeding OnOwnTrades; fills have no REST path
        /// in this class.
        /// </summary>
        public async override Task SubscribeToFillDeltas(SWSubscribeType subscribeType, Func<SWFillNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToFillDeltas(subscribeType, callBack, false);

            try
            {
                await _fillSubscriptionSemaphore.WaitAsync();

                if (!_swExchangeInfo.FillsLoaded)
                {
                    await KrakenSpotPrivateExchange.SubscribeToOwnTrades(SWSubscribeType.Subscribe, OnOwnTrades);
                    _swExchangeInfo.FillsLoaded = true;
                    await NotifySWExchangeInfoChanged();
                }
            }
            finally
            {
                _fillSubscriptionSemaphore.Release();
            }
        }

        #endregion

        #region GetBPODataMethods
        /// <summary>
        /// REST fetch for the timer pass; passing true lets UpdateBalances remove balances the
        /// exchange no longer lists.
        /// </summary>
        private async Task GetBalancesAndUpdate()
        {
            List<KrakenSpotBalance> kraken_balances = await KrakenSpotPrivateExchange.GetBalances();
            await UpdateBalances(kraken_balances, true);
        }

        private async Task GetPositionsAndUpdate()
        {
            List<KrakenSpotPositionInfo> kraken_positions = await KrakenSpotPrivateExchange.GetPositions();
            await UpdatePositions(kraken_positions, true);
        }

        /// <summary>
        /// REST orders carry REST pair names, which UpdateOrders converts to socket names because
        /// enforceRecon is true.
        /// </summary>
        private async Task GetOrdersAndUpdate()
        {
            List<KrakenSpotOrder> kraken_orders = await KrakenSpotPrivateExchange.GetOpenOrders();
            await UpdateOrders(kraken_orders, true);

        }
        #endregion

        #region Balances
        /// <summary>
        /// Websocket entry point; false means a partial message never causes reconciliation.
        /// </summary>
        private async Task OnBalances(List<KrakenSpotBalance> kraken_balances)
        {
            await UpdateBalances(kraken_balances, false);
        }

        /// <summary>
        /// Maps each exchange balance onto a spot SWBalance keyed by engine currency, creating
        /// entries on first sight. If any entry is older than what the cache already holds,
        /// reconciliation is switched off for the whole batch, so a stale snapshot cannot remove
        /// balances that newer updates set.
        /// </summary>
        private async Task UpdateBalances(List<KrakenSpotBalance> kraken_balances, bool enforceRecon)
        {
            HashSet<string> coinsInMessage = new HashSet<string>();
            foreach (KrakenSpotBalance kraken_balance in kraken_balances)
            {
                // Coins with no engine currency are skipped with a warning, so they never enter
                // coinsInMessage and are left to reconciliation like any unlisted coin.
                if (!Bob.TryGetSWCurrencyFromExchangeCurrency(kraken_balance.Coin, out var swCurrency))
                {
                    await Logger.Warn($"Couldn't look up SWCurrency from coin {kraken_balance.Coin} on {PrivateExchange.ExchangeName}. This balance will not be shown.");
                    continue;
                }
                var balanceKey = GetBalanceKey(ExchangeInstrumentKind.Spot, swCurrency.CurrencySW, "");

                // TryAdd keeps the first instance if another update added the same key in the
                // meantime; this method keeps working on its own local instance.
                if (!_balances.TryGetValue(balanceKey, out var swBalance))
                {
                    swBalance = GetNewSWBalance(balanceKey);
                    SetBaseCurrencyOnSWBalance(swBalance, swCurrency.CurrencySW);
                    await SetSWBalanceDisplayBaseCurrency(swBalance, false);
                    swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
                    _balances.TryAdd(balanceKey, swBalance);
                }
                // Added before the staleness check, so a coin skipped as stale still counts as
                // present for reconciliation.
                coinsInMessage.Add(swBalance.BaseCurrency);

                if (!await ShouldUpdateSWBalanceBasedOnSWUpdateTime(kraken_balance.RestRequestTimeUTC, swBalance, false))
                {
                    enforceRecon = false;
                    continue;
                }

                swBalance.Tag = kraken_balance;
                swBalance.BaseCurrency_WalletBalance = kraken_balance.WalletBalance;
                // For spot balances NAV is set equal to the wallet balance; available balance is
                // taken separately from the exchange.
                swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance;
                swBalance.BaseCurrency_Available = kraken_balance.AvailableBalance;
            }
            // Only a full REST snapshot with no stale entries reaches here with true; coins of
            // spot kind missing from coinsInMessage may then be removed by the base.
            if (enforceRecon)
                await ReconcileBalancesAndRemoveIfNecessary(coinsInMessage, ExchangeInstrumentKind.Spot);
            await NotifyBalancesChanged();
        }
        #endregion

        #region OrderUpdated

        /// <summary>
        /// Websocket entry point for order updates; false skips reconciliation and turns on
        /// rate-limit charging.
        /// </summary>
        public async Task OnOrderUpdates(List<KrakenSpotOrder> orders)
        {
            await UpdateOrders(orders, false);
        }

        /// <summary>
        /// Maps exchange orders onto cached SWOrders keyed by exchange order id, creating each on
        /// first sight with instrument data, then refreshes state, type, prices and quantities.
        /// Null orders and orders without an id are skipped. Called both from the stream and REST
        /// (enforceRecon false/true) and also handed to the base's ensure and reconcile helpers as
        /// their update callback.
        /// </summary>
        public async Task UpdateOrders(List<KrakenSpotOrder> orders, bool enforceRecon)
        {
            foreach (var order in orders)
            {
                if (order == null)
                    continue;

                if (string.IsNullOrEmpty(order.OrderId))
                    continue;
                //Not needed for enforceRecon because this doesn't get ratelimits from ws

                if (!enforceRecon)
                    await UpdateRateLimitsUsed(order);

                if (!_orders.TryGetValue(order.OrderId, out var swOrder))
                {
                    /* When we get all orders via 'GetOpenOrders()' .. we dont get pair name. so need to add another call to 'QueryOrders()' with 'trades': true and 'userRef'
                     * 
                     * For now, orders for which we cant extract pair name are not shown
                     */
					if(order.Description == null)
					{
						await Logger.LogWarningMessageOnce($"Unable to extract Pair name from an order on {PrivateExchange.ExchangeName}. Orders on this instrument will not be shown.", order);
						continue;
					}
                    string pair = order.Description.Pair;

					// REST results name pairs in the REST format, while instruments are looked up
					// by socket pair name; an unknown REST pair throws and ends the whole batch
					// instead of skipping one order.
					if (enforceRecon)
					{
						if(!KrakenSpotMarketDataProvider.KrakenRestToSocketSymbolExchangeLookup.TryGetValue(pair, out var socket_pair))
							throw new Exception("Could not retrieve socket_pair from rest_pair " + pair + " on Exchange " + PrivateExchange.ExchangeName);
						pair = socket_pair;
					}

					UniqueExchangeSymbol symbol = new UniqueExchangeSymbol(pair, ExchangeInstrumentKind.Spot);
                    if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(symbol, out var swInstrument))
                    {
						await Logger.LogWarningMessageOnce($"Unable to retrieve SWInstrument from UniqueExchangeSymbol {symbol} for an order on {PrivateExchange.ExchangeName}. Orders on this instrument will not be shown.", order);
                        continue;
                    }

                    swOrder = GetNewSWOrder(order.OrderId);
                    // UserRef becomes the client order id, which
                    // AssignSourceGuidAndCreationSourceIfClientOrderIdExists uses to link the
                    // order back to its creator.
                    swOrder.ClientOrderId = order.UserRef.ToString();
                    swOrder.SymbolExchange = swInstrument.SymbolExchange;
                    swOrder.SymbolSW = swInstrument.SymbolSW;
                    swOrder.PositionSide = PositionSide.Net;
                    swOrder.InstrumentHashCode = swInstrument.HashCode;
                    swOrder.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                    swOrder.InstrumentKind = swInstrument.InstrumentKind;
                    swOrder.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                    swOrder.BaseCurrency = swInstrument.BaseCurrency;
                    swOrder.QuoteCurrency = swInstrument.QuoteCurrency;
                    swOrder.ExchangeFeeCurrency = swOrder.QuoteCurrency;
                    swOrder.QuantityExchangeUnit = swOrder.BaseCurrency;
                    // OpenTimestamp is in seconds and is rounded to whole seconds by
                    // Convert.ToInt64; without it, the time the order was first seen is used.
                    swOrder.ExchangeOrPOCOCreationTimeUTC = order.OpenTimestamp.HasValue ? TimeUtils.DateTimeFromSeconds(Convert.ToInt64(order.OpenTimestamp.Value)) : SWDateTime.UTCNow;

                    AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);

                    _orders.TryAdd(swOrder.Id, swOrder);
                }

                // Refreshed on every update, so a timestamp that arrives later replaces the
                // first-seen time set at creation.
                if (order.OpenTimestamp.HasValue)
                    swOrder.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromSeconds(Convert.ToInt64(order.OpenTimestamp.Value));

                // An update older than the cached state is ignored, and as with balances this also
                // disables reconciliation for the rest of the batch.
                if (!await ShouldUpdateSWOrderBasedOnSWUpdateTime(order.RestRequestTimeUTC, swOrder, false))
                {
                    enforceRecon = false;
                    continue;
                }

                swOrder.Tag = order;

                // Only worked out once per order; later updates keep the first algo and bot order
                // found.
                if (swOrder.ExecutionAlgoOrder == null)
                {
                    (swOrder.ExecutionAlgoOrder, swOrder.BotOrder) = ExtractAlgoAndBotOrderFromClientOrderId(swOrder.ClientOrderId);
                }

                if (order.Status != null)
                {
                    swOrder.OrderStateString = order.Status;
                    // Status is mapped by GetOrderState; for example "closed" becomes Filled and
                    // "canceled" becomes Cancelled.
                    swOrder.OrderState = await GetOrderState(order.Status);
                }

                // A "partial" marker in the miscellaneous field overrides whatever the status
                // gave, so an open order with part of its volume executed reads as PartFilled.
                if (order.Miscellaneous != null && order.Miscellaneous.Contains("partial"))
                    swOrder.OrderState = OrderState.PartFilled;

                if (order.TimeInForce != null)
                {
                    swOrder.TimeInForceString = order.TimeInForce;
                    swOrder.TimeInForce = await GetTimeInForce(order.TimeInForce);
                }

                if (order.Description?.OrderType != null)
                {
                    swOrder.OrderType = await GetOrderType(order.Description.OrderType);
                }

                // Only plain limit and market orders have no trigger; every other type, including
                // Unknown, is marked as triggered on mark price.
                swOrder.TriggerReferencePrice = (swOrder.OrderType == OrderType.Limit || swOrder.OrderType == OrderType.Market) ? TriggerReferencePrice.None : TriggerReferencePrice.MarkPrice;

                if (order.Description != null && order.Description.Price != null)
                {
                    // For the two stop/take-profit limit types the exchange sends the trigger in
                    // Price and the limit in SecondPrice; for example a stop-loss-limit with Price
                    // 95 and SecondPrice 94 becomes TriggerPrice 95 and Price 94.
                    if (swOrder.OrderType == OrderType.StopLossLimit || swOrder.OrderType == OrderType.TakeProfitLimit)
                    {
                        swOrder.Price = order.Description.SecondPrice;
                        swOrder.TriggerPrice = order.Description.Price;
                    }
                    else
                        swOrder.Price = order.Description.Price;
                }

                if (order.OrderFlags != null)
                {
                    swOrder.PostOnly = order.OrderFlags.Contains("post");
                }

                // Side comes from the description when there is one; otherwise the side already
                // stored on the cached order is reused, which matters for updates that carry no
                // description.
                bool isSell = order.Description != null ? order.Description.Type.ToLower() == "sell" : swOrder.OrderSide == OrderSide.Sell;
                    
                // Quantities are passed with the side so the SWOrder methods can apply the
                // engine's sign convention for sells.
                swOrder.UpdateQuantity(isSell, order.Volume);
                swOrder.UpdateFilledQuantity(isSell, order.VolumeExecuted);

                await swOrder.UpdateFilledQuantityQuoteAndAveragePrice(Bob, isSell, order.Cost, order.AveragePrice, CurrencyConverter);

                // A zero or missing fee leaves any fee recorded earlier in place instead of
                // clearing it.
                if (order.Fee != null && order.Fee != 0)
                {
                    swOrder.ExchangeFee = order.Fee.Value;
                }
            }

            if (enforceRecon)
            {
                // Built from every order in the batch, including ones skipped above, so only ids
                // absent from the REST result count as missing to the base reconciliation.
                HashSet<string> orderIds = orders.Select(p => p.OrderId).ToHashSet();
                await ReconcileOrdersAndUpdateIfNecessary(orderIds, new List<ExchangeInstrumentKind>() { ExchangeInstrumentKind.Spot }, KrakenSpotPrivateExchange.QueryOrderInfo, UpdateOrders);
            }

            // Notifies only when the message had entries; an empty list changes nothing and stays
            // silent.
            if (orders.Count > 0)
                await NotifyOrdersChanged();
        }

        /// <summary>
        /// Charges the order message's RateCount against this requestor's matching-engine limit
        /// through the sync context.
        /// </summary>
        public async Task UpdateRateLimitsUsed(KrakenSpotOrder order)
        {
            List<RateLimitUsed> rateLimitUsed = new List<RateLimitUsed>()
            {
                new RateLimitUsed(Key.UniqueId, PrivateExchange.Requestor.HttpRequestorId, KrakenSpotSyncContext.Matching_Engine_Topic, order.RateCount)
            };
            await KrakenSpotSyncContext.UpdateRateLimits(rateLimitUsed);
        }
        #endregion

        #region OwnTradesUpdated
        /// <summary>
        /// Turns own-trade messages into SWFills keyed by trade id and notifies subscribers only of
        /// fills not seen before. A trade for an order not yet cached creates a minimal SWOrder so
        /// the fill can take its SourceGuid.
        /// </summary>
        public async Task OnOwnTrades(List<KrakenSpotOwnTrade> trades)
        {
            List<SWFill> swFills = new List<SWFill>();
            foreach (var trade in trades)
            {
                UniqueExchangeSymbol symbol = new UniqueExchangeSymbol(trade.Pair, ExchangeInstrumentKind.Spot);
                if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(symbol, out var swInstrument))
                {
                    await Logger.LogWarningMessageOnce($"Unable to retrieve SWInstrument from UniqueExchangeSymbol {symbol} for a trade on {PrivateExchange.ExchangeName}. Fills on this instrument will not be shown.", trade);
                    continue;
                }

                // The order id on the trade is the exchange order id, the same key UpdateOrders
                // uses, so a later order update fills in the rest of this entry.
                if(!_orders.TryGetValue(trade.OrderTxId, out var swOrder))
                {
                    swOrder = GetNewSWOrder(trade.OrderTxId);
                    swOrder.ClientOrderId = trade.UserRef;
                    swOrder.SymbolExchange = swInstrument.SymbolExchange;
                    swOrder.SymbolSW = swInstrument.SymbolSW;
                    swOrder.PositionSide = PositionSide.Net;
                    swOrder.InstrumentHashCode = swInstrument.HashCode;
                    swOrder.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                    swOrder.InstrumentKind = swInstrument.InstrumentKind;
                    swOrder.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                    swOrder.BaseCurrency = swInstrument.BaseCurrency;
                    swOrder.QuoteCurrency = swInstrument.QuoteCurrency;
                    swOrder.ExchangeFeeCurrency = swOrder.QuoteCurrency;
                    swOrder.QuantityExchangeUnit = swOrder.BaseCurrency;
                    swOrder.ExchangeOrPOCOCreationTimeUTC = trade.Time.HasValue ? TimeUtils.DateTimeFromSeconds(Convert.ToInt64(trade.Time.Value)) : SWDateTime.UTCNow;
                    AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);

                    _orders.TryAdd(swOrder.Id, swOrder);
                }

                // Trades already in _fills are skipped entirely, so a repeated message neither
                // alters the stored fill nor notifies twice.
                if (!_fills.TryGetValue(trade.TradeId, out var swFill))
                {
                    swFill = GetNewSWFill(trade.TradeId);
                    swFill.SourceGuid = swOrder.SourceGuid;
                    swFill.ExchangeName = PrivateExchange.ExchangeName;
                    swFill.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
                    swFill.OrderId = trade.OrderTxId;
                    swFill.ClientOrderId = trade.UserRef;
                    swFill.SymbolExchange = trade.Pair;
                    swFill.SymbolSW = swInstrument.SymbolSW;
                    swFill.QuantityExchangeUnit = swInstrument.BaseCurrency;
                    swFill.ExecutionTimeUTC = trade.Time.HasValue ? TimeUtils.DateTimeFromSeconds(Convert.ToInt64(trade.Time.Value)) : SWDateTime.UTCNow;
                    swFill.Tag = trade;
                    if (trade.Price != null)
                        swFill.Price = trade.Price.Value;
                    if (trade.Volume != null)
                        swFill.FilledQuantity = Math.Abs(trade.Volume.Value);
                    // Sells are stored as negative quantities; for example a sell of 0.3 becomes
                    // -0.3, and a buy of 0.3 stays 0.3.
                    if (trade.Type.ToLower() == "sell")
                        swFill.FilledQuantity *= -1;

                    // Only the call that actually adds the fill reports it, so a concurrent add of
                    // the same trade id is notified once.
                    if (_fills.TryAdd(trade.TradeId, swFill))
                        swFills.Add(swFill);
                }
            }
            if (swFills.Count > 0)
                await NotifyFills(swFills);
        }

        #endregion

        #region PositionUpdated

        /// <summary>
        /// Websocket entry point for margin positions; false skips reconciliation.
        /// </summary>
        private async Task OnPositions(List<KrakenSpotPositionInfo> kraken_positions)
        {
            await UpdatePositions(kraken_positions, false);
        }

        /// <summary>
        /// Maps open margin positions onto cached SWPositions. The key is built from the
        /// instrument, Margin kind, Net side and Cross mode only, so all exchange positions on one
        /// pair share one entry and the last one in the message sets its quantity. Positions no
        /// longer reported are dropped, with price subscriptions kept in step.
        /// </summary>
        private async Task UpdatePositions(List<KrakenSpotPositionInfo> kraken_positions, bool enforceRecon)
        {
            HashSet<string> positionKeysInMessage = new HashSet<string>();
            var bpoKind = ExchangeInstrumentKind.Margin;
            var bpoSide = PositionSide.Net;

            foreach (KrakenSpotPositionInfo kraken_position in kraken_positions)
            {
                // Exchange positions name pairs in the REST format, so the provider's instrument
                // table translates them to the socket name used for engine lookup.
                if (!KrakenSpotMarketDataProvider.ExchangeInstruments.TryGetValue(kraken_position.Pair, out var tradeableAsset))
                {
                    await Logger.LogWarningMessageOnce($"Unable to retrieve ExchangeInstrument from KrakenSpotMarketDataProvider.ExchangeInstruments for {kraken_position.Pair}. This position will not be shown.", null);
                    continue;
                }

                // Looked up under Margin kind, so the instrument must be registered as a margin
                // instrument for the position to appear.
                string symbolExchange = tradeableAsset.WebSocketPairName;

                UniqueExchangeSymbol symbol = new UniqueExchangeSymbol(symbolExchange, bpoKind);
                if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(symbol, out var swInstrument))
                {
                    await Logger.LogWarningMessageOnce($"Unable to retrieve SWInstrument from UniqueExchangeSymbol {symbol} on {PrivateExchange.ExchangeName}. This position will not be shown.", kraken_position);
                    continue;
                }

                if (string.IsNullOrEmpty(kraken_position.TradeID))
                    continue;

                string positionKey = GetPositionKey(swInstrument.SymbolSW, bpoKind, bpoSide, MITEVEX.Models.EngineModels.MarginMode.Cross);

                if (!_positions.TryGetValue(positionKey, out var swPosition))
                {
                    swPosition = SetupSWPositionStaticInformation(positionKey, swInstrument);
                    // The entry's Id is the exchange trade id of the position that created it; the
                    // removal pass below matches on this id.
                    swPosition.Id = kraken_position.TradeID;
                    swPosition.PositionSide = bpoSide;
                    swPosition.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
                    
                    swPosition.MarginMode = MITEVEX.Models.EngineModels.MarginMode.Cross;
                    _positions.TryAdd(positionKey, swPosition); 
                }

                positionKeysInMessage.Add(positionKey);

                swPosition.Tag = kraken_position;

                // Kept to detect the move from flat to open, which is when a price subscription is
                // needed.
                decimal prev_quantity = swPosition.QuantityExchange;

                // Open quantity is volume minus closed volume, signed by side; for example volume
                // 2, closed 0.5, type "sell" gives -1.5.
                if (kraken_position.Volume != 0 && kraken_position.Type != null)
                {
                    swPosition.QuantityExchange = (kraken_position.Volume - kraken_position.VolumeClosed) * (kraken_position.Type.ToLower() == "buy" ? 1 : -1);
                    swPosition.EntryQuantityBaseCurrency = swPosition.QuantityExchange;
                }
                // The price subscription feeds OnSWPrice, which keeps mark and last price on the
                // position current.
                if (prev_quantity == 0 && swPosition.QuantityExchange != 0)
                {
                    await Bob.SubscribeToSWPrices(SWSubscribeType.Subscribe, swPosition.SymbolSW, OnSWPrice, 0);
                }

                // All five values must be non-zero, so both divisions below are safe. For example
                // cost 100, volume 2 and margin 20 give entry price 50 and leverage 5.
                if (kraken_position.Cost != 0 && kraken_position.Fee != 0 && kraken_position.Volume != 0 &&
                    kraken_position.Margin != 0 && kraken_position.Value != 0)
                {
                    swPosition.EntryPriceQuoteCurrency = kraken_position.Cost / kraken_position.Volume;
                    swPosition.Leverage = kraken_position.Cost / kraken_position.Margin;
                    if (swPosition.EntryPriceQuoteCurrency != 0)
                    {
                        // Uses the signed open quantity, so with the example above and -1.5 open
                        // the quote quantity is -75.
                        swPosition.EntryQuantityQuoteCurrency = swPosition.QuantityExchange * swPosition.EntryPriceQuoteCurrency;
                    }
                    swPosition.ExposureBaseCurrency = swPosition.EntryQuantityBaseCurrency;
                    swPosition.MarginInitialSettlementCurrency = kraken_position.Margin;

                }

                // A zero net PnL leaves the previous value in place instead of writing zero.
                if (kraken_position.Net != 0)
                {
                    swPosition.UnrealisedPnLSettlementCurrency = kraken_position.Net;
                }
            }

            //Find WillBeUnsubscribed positions
            if (kraken_positions.Count < _positions.Count)
            {
                // Runs only when the message has fewer entries than the cache. Any cached position
                // whose Id matches no trade id in the message is removed; its price stream is
                // dropped only if no reported position remains on the same pair.
                foreach (var position in _positions)
                {
                    if (!kraken_positions.Any(x => x.TradeID == position.Value.Id))
                    {
                        if(!kraken_positions.Any(x => KrakenSpotMarketDataProvider.ExchangeInstruments[x.Pair].WebSocketPairName == position.Value.SymbolExchange))
                        {
                            await Bob.SubscribeToSWPrices(SWSubscribeType.UnSubscribe, position.Value.SymbolSW, OnSWPrice, 0);
                        }
                        _positions.TryRemove(position.Key, out var ignored);
                    }
                }
            }


            // Called with Spot kind, while the entries above are keyed under Margin.
            if (enforceRecon)
            {
                await ReconcilePositionsAndSetToZeroIfNecessary(positionKeysInMessage, ExchangeInstrumentKind.Spot);
            }
            await NotifyPositionsChanged();
        }

        /// <summary>
        /// Price callback for positions subscribed above; prices for symbols without a cached
        /// position are ignored.
        /// </summary>
        private async Task OnSWPrice(SWPriceDTO swPrice)
        {
            ExchangeInstrumentKind exchangeInstrumentKind = ExchangeInstrumentKind.Margin;
            PositionSide positionSide = PositionSide.Net;

            string positionKey = GetPositionKey(swPrice.SymbolSW, exchangeInstrumentKind, positionSide, MITEVEX.Models.EngineModels.MarginMode.Cross);

            if (!_positions.TryGetValue(positionKey, out var swPosition))
                return;

            swPosition.MarkPriceQuoteCurrency = swPrice.MarkPrice;
            swPosition.LastPriceQuoteCurrency = swPrice.LastPrice;

            // Avoids building a notification when nobody subscribes to position deltas.
            if (_positionDeltasSubscribers.Count > 0)
                await NotifyPositionsChanged();
        }
        #endregion

        #region PrepareForTrading
        /// <summary>
        /// Builds the exchange order request from an engine order. On any lookup failure it marks
        /// the feedback Failed, sends it, and returns null, so callers must check for null and must
        /// not send feedback again.
        /// </summary>
        private async Task<KrakenSpotPlaceOrder> CreateOrder(SWPlaceOrder order, SWPlaceOrderFeedback tf)
        {
            SWInstrument? swInstrument;
            KrakenSpotPlaceOrder krakenPlaceOrder = new KrakenSpotPlaceOrder();

            if (!Bob.TryGetSWInstrumentInternal(order.SymbolSW, out swInstrument))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = Bob.ExchangeName + " could not look up SWInstrument from SymbolSW: " + order.SymbolSW;
                await ProvideTradingFeedback(tf);
                return null;
            }

            // A client id is assigned only if the caller did not supply one; it then becomes the
            // exchange UserRef.
            if (string.IsNullOrEmpty(order.ClientOrderId))
            {
                await AssignClientIdToOrder(order, swInstrument.ExchangeInstrumentKind, tf);
            }

            krakenPlaceOrder.UserRef = order.ClientOrderId;
            // Reverse lookup: the REST pair name is the key of the instrument whose socket name
            // equals the engine instrument's exchange symbol.
            krakenPlaceOrder.Pair = this.KrakenSpotMarketDataProvider.ExchangeInstruments
                .Where(x => x.Value.WebSocketPairName == swInstrument.SymbolExchange)
                .Select(x => x.Key)
                .FirstOrDefault();

            if (krakenPlaceOrder.Pair == null)
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = Bob.ExchangeName + " could not look up ExchangeInstrument from SymbolExchange: " + swInstrument.SymbolExchange;
                await ProvideTradingFeedback(tf);
                return null;
            }

            if (order is SWPlaceLimitOrder limitOrder)
            {
                krakenPlaceOrder.Price = limitOrder.Price;
                krakenPlaceOrder.OrderType = "limit";
                if (limitOrder.PostOnly == true)
                    krakenPlaceOrder.OFlags = "post";
                // FOK and Unknown are left unset so the exchange applies its default; any other
                // value is sent by its enum name, for example "IOC".
                if (limitOrder.TimeInForce != TimeInForce.FOK && limitOrder.TimeInForce != TimeInForce.Unknown)
                    krakenPlaceOrder.TimeInForce = limitOrder.TimeInForce.ToString();
            }
            else if (order is SWPlaceMarketOrder marketOrder)
            {
                krakenPlaceOrder.OrderType = "market";
            }

            // The sign of Quantity gives the side and its size gives Volume; for example -0.5
            // becomes a sell of 0.5, and zero becomes a buy of 0.
            if (order.Quantity >= 0)
                krakenPlaceOrder.Type = "buy";
            else
                krakenPlaceOrder.Type = "sell";

            krakenPlaceOrder.Volume = Math.Abs(order.Quantity);

            return krakenPlaceOrder;
        }

        /// <summary>
        /// Places one order and always returns its feedback. Failures at any stage (lookup,
        /// exchange exception, error list, missing result) end as Failed feedback; success carries
        /// the first returned txid.
        /// </summary>
        protected override async Task<SWPlaceOrderFeedback> PlaceOrder_Internal(SWPlaceOrder order)
        {
            SWPlaceOrderFeedback tf = BuildSWPlaceOrderFeedback(order);

            var krakenPlaceOrder = await CreateOrder(order, tf);

            if(krakenPlaceOrder == null)
                return tf;

            // Assigned in the try below; the catch returns, so after the try it is always set.
            KrakenSpotResponse<KrakenSpotOrderPlacementFeedback> krakenFeedback;

            try
            {
                tf.TradeState = TradeState.Sending;
                krakenFeedback = await KrakenSpotPrivateExchange.PlaceOrder(krakenPlaceOrder);
            }
            catch (ExchangeException ex)
            {
                tf.PopulateFailedTradeFeedbackFromExchangeException(ex);
                await ProvideTradingFeedback(tf);
                return tf;
            }

            // A non-empty error list counts as failure even if a result was also returned.
            if (krakenFeedback.Errors.Count > 0)
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = string.Join(", ", krakenFeedback.Errors);
                await ProvideTradingFeedback(tf);
                return tf;
            }

            KrakenSpotOrderPlacementFeedback krakenPlacementFeedback = krakenFeedback.Result;

            tf.ExchangeFeedback = krakenPlacementFeedback;

            if (krakenPlacementFeedback == null)
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = "No feedback.";
            }
            else if (krakenPlacementFeedback.TradeID.Length > 0)
            {
                tf.TradeState = TradeState.Successful;
                tf.ClientOrderId = order.ClientOrderId;
                tf.ExchangeOrderId = krakenPlacementFeedback.TradeID.First().ToString();
            }
            else if (!string.IsNullOrEmpty(krakenPlacementFeedback.Error))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = krakenPlacementFeedback.Error;
            }

            await ProvideTradingFeedback(tf);

            // Still warns after the failure feedback above, so a missing result shows up in both
            // places.
            if (krakenPlacementFeedback == null)
            {
                await Logger.Warn("KrakenSpot did not return a txid for SWPlaceOrder: " + SWSerializer.Serialize(krakenFeedback) + ". This will impact billing.");
                return tf;
            }

            // Only exactly one txid leads to cashier logging; zero or several are warned about
            // instead.
            if (krakenPlacementFeedback.TradeID.Count() == 1)
            {
                await LogOrderWithCashier(tf, order.SymbolSW);
            }
            else if (krakenPlacementFeedback.TradeID.Count() == 0)
            {
                await Logger.Warn("KrakenSpot did not return a txid for SWPlaceOrder: " + SWSerializer.Serialize(krakenFeedback) + ". This will impact billing.");
            }
            else if (krakenPlacementFeedback.TradeID.Count() > 1)
            {
            	await Logger.Warn("KrakenSpot returned multiple txid's for SWPlaceOrder: " + SWSerializer.Serialize(krakenFeedback) + ". This will impact billing.");
            }

            return tf;
        }

        /// <summary>
        /// Confirms the placed order appears in the order cache, using QueryOrderInfo and
        /// UpdateOrders to load it if needed, records the result on the feedback, then reports the
        /// placement to the cashier.
        /// </summary>
        private async Task LogOrderWithCashier(SWPlaceOrderFeedback tf, string symbolSW)
        {
            if (!Bob.TryGetSWInstrumentInternal(symbolSW, out var swInstrument)) //Should always work
            {
                await Logger.Warn("Unable to lookup SWInstrument from " + symbolSW + ". Order not logged");
                return;
            }

            SWEnsureOrderAddedInfo searchInfo = new SWEnsureOrderAddedInfo()
            {
                ExchangeOrderId = tf.ExchangeOrderId,
                SymbolExchange = swInstrument.SymbolExchange,
                ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind
            };
            tf.OrderAddedToSWExchange = await EnsureThisOrderIsAddedToSWOrders<KrakenSpotOrder>(searchInfo, KrakenSpotPrivateExchange.QueryOrderInfo, UpdateOrders);

            await _exchangeServicePackage.Cashier.NewOrderPlacementFeedback(tf, swInstrument);
        }

        /// <summary>
        /// Sends orders in parallel batches of at most 15. When the count leaves a remainder of
        /// exactly one, the last order is removed from the caller's list and placed on its own; for
        /// example 16 orders give one batch of 15 plus one single, and 1 order gives no batch at
        /// all. The single order's feedback comes first in the result.
        /// </summary>
        protected override async Task<List<SWPlaceOrderFeedback>> PlaceBatchOrder_Internal(List<SWPlaceOrder> orders)
        {
            List<SWPlaceOrderFeedback> swTradeFeedback = new List<SWPlaceOrderFeedback>();
            List<KrakenSpotPlaceOrder> krakenOrders = new List<KrakenSpotPlaceOrder>();
            int krakenMaxOrdersPerBatchPlacement = 15;
            SWPlaceOrder? loneOrder = null;
            if (orders.Count % krakenMaxOrdersPerBatchPlacement == 1)
            {
                loneOrder = orders[orders.Count - 1];
                orders.RemoveAt(orders.Count - 1);
            }
            foreach (var order in orders)
            {
                SWPlaceOrderFeedback tf = BuildSWPlaceOrderFeedback(order);

                if (!Bob.TryGetSWInstrumentInternal(order.SymbolSW, out var swInstrument))
                {
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = $"Could not retrieve SWInstrument from symbolSW {order.SymbolSW} on Exchange {PrivateExchange.ExchangeName}";
                    await ProvideTradingFeedback(tf);
                    continue;
                }

                // Always assigns a fresh client id here, even when one was supplied, so
                // CreateOrder's own check never has to assign one.
                await AssignClientIdToOrder(order, swInstrument.ExchangeInstrumentKind, tf);
                KrakenSpotPlaceOrder? krakenPlaceOrder = await CreateOrder(order, tf);

                if (krakenPlaceOrder != null)
                    krakenOrders.Add(krakenPlaceOrder);


                // This feedback object is not kept;
                // LoopThroughSpotBatchOrderPlacementTasksAndProvideFeedback builds new feedback
                // per order from the batch results.
                tf.TradeState = TradeState.Sending;
            }
            // Chunk keeps order, so the batch results flattened later line up with the order list
            // in the same sequence.
            List<KrakenSpotPlaceOrder[]> krakenOrderList = krakenOrders.Chunk(krakenMaxOrdersPerBatchPlacement).ToList();

            var batchOrderTasks = new List<Task<List<KrakenSpotBatchOrderResult>>>();

            string errorMessage = "";

            try
            {
                krakenOrderList.ForEach(orderBatch =>
                {
                    batchOrderTasks.Add(KrakenSpotPrivateExchange.PlaceBatchOrder(orderBatch.ToList()));
                }
                );
                await Task.WhenAll(batchOrderTasks).WithAggregatedExceptions();
            }
            catch (Exception ex)
            {
                // Only one message is kept for all batches; it becomes the error text of every
                // order without a result.
                errorMessage = ex.InnerException?.Message ?? ex.Message;
            }

            if (loneOrder != null)
            {
                SWPlaceOrderFeedback loneTradingFeedback = await PlaceOrder_Internal(loneOrder);
                swTradeFeedback.Add(loneTradingFeedback);
            }

            await LoopThroughSpotBatchOrderPlacementTasksAndProvideFeedback(orders, swTradeFeedback, batchOrderTasks, errorMessage);

            return swTradeFeedback;
        }

        /// <summary>
        /// Pairs results with orders by position: the i-th result from batches that completed
        /// successfully goes to orders[i]. Orders past the last result get Failed feedback with the
        /// shared error message. For example 30 orders in two batches where only the second batch
        /// throws give 15 results, so orders 15 to 29 fail with that message.
        /// </summary>
        private async Task LoopThroughSpotBatchOrderPlacementTasksAndProvideFeedback(List<SWPlaceOrder> orders, 
            List<SWPlaceOrderFeedback> swTradeFeedback, List<Task<List<KrakenSpotBatchOrderResult>>> batchOrderTasks, 
            string errorMessage)
        {
            var taskResults = batchOrderTasks.Where(x => x.IsCompletedSuccessfully).Select(x => x.Result).SelectMany(x => x).ToList();
            for (int i=0; i < taskResults.Count; i++)
            {
                var krakenTaskResult = taskResults[i];
                SWPlaceOrder order = orders[i];
                SWPlaceOrderFeedback tfb = BuildSWPlaceOrderFeedback(order);

                if (!string.IsNullOrEmpty(krakenTaskResult.Error))
                {
                    tfb.TradeState = TradeState.Failed;
                    tfb.ClientOrderId = order.ClientOrderId;
                    tfb.ExchangeFeedback = krakenTaskResult.Error;
                    tfb.ErrorMessage = krakenTaskResult.Error;
                    swTradeFeedback.Add(tfb);

                    await ProvideTradingFeedback(tfb);
                }
                else
                {
                    tfb.TradeState = TradeState.Successful;
                    tfb.ClientOrderId = order.ClientOrderId;
                    // A successful result's TradeID becomes the exchange order id, which the
                    // cashier logging below uses to find the order.
                    tfb.ExchangeOrderId = krakenTaskResult.TradeID.ToString();
                    tfb.ExchangeFeedback = krakenTaskResult;
                    swTradeFeedback.Add(tfb);

                    await ProvideTradingFeedback(tfb);
                    await LogOrderWithCashier(tfb, order.SymbolSW);
                }
            }

            if (taskResults.Count < orders.Count)
            {
                for (int i = taskResults.Count; i < orders.Count; i++)
                {
                    SWPlaceOrder order = orders[i];
                    SWPlaceOrderFeedback tfb = BuildSWPlaceOrderFeedback(order);
                    tfb.TradeState = TradeState.Failed;
                    tfb.ClientOrderId = order.ClientOrderId;
                    tfb.ExchangeFeedback = errorMessage;
                    tfb.ErrorMessage = errorMessage;
                    swTradeFeedback.Add(tfb);

                    await ProvideTradingFeedback(tfb);
                }
            }
        }
        #endregion

        #region CancelOrder
        /// <summary>
        /// Cancels one order that must already be in the order cache. After the exchange accepts
        /// the request, EnsureThisOrderIsCancelled checks, reloading through QueryOrderInfo and
        /// UpdateOrders, that the cached order has reached Cancelled, and the result is recorded on
        /// the feedback.
        /// </summary>
        public override async Task<SWTradeFeedback> CancelOrder(SWCancelOrder cancelOrder)
        {
            var tf = BuildSWCancelOrderFeedback(cancelOrder);

            if (!_orders.TryGetValue(cancelOrder.OrderId, out var swOrder))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = "Order not available in Sandwich on Exchange " + Key.ExchangeName + ".";
                await ProvideTradingFeedback(tf);
                return tf;
            }

            tf.SetSWOrder(swOrder.GetDTO());

            try
            {
                tf.TradeState = TradeState.Sending;
                await KrakenSpotPrivateExchange.CancelOrder(cancelOrder.OrderId);
            }
            catch (ExchangeException ex)
            {
                tf.PopulateFailedTradeFeedbackFromExchangeException(ex);
                await ProvideTradingFeedback(tf);
                return tf;
            }

            tf.TradeState = TradeState.Successful;

            SWEnsureOrderAddedInfo searchInfo = new SWEnsureOrderAddedInfo()
            {
                ExchangeOrderId = tf.ExchangeOrderId,
                SymbolExchange = swOrder.SymbolExchange,
                ExchangeInstrumentKind = swOrder.ExchangeInstrumentKind
            };
            tf.OrderStateIsCancelledInSWExchange = await EnsureThisOrderIsCancelled<KrakenSpotOrder>(searchInfo, KrakenSpotPrivateExchange.QueryOrderInfo, UpdateOrders);

            await ProvideTradingFeedback(tf);
            return tf;
        }

        /// <summary>
        /// Cancels orders in parallel batches of at most 50, with the same remainder-of-one rule as
        /// placement; for example 51 cancels give one batch of 50 plus one single CancelOrder. A
        /// single-item list goes straight to CancelOrder. All batch entries share one outcome: if
        /// any batch throws, every entry is reported failed.
        /// </summary>
        public override async Task<List<SWTradeFeedback>> CancelOrders(List<SWCancelOrder> cancelOrders)
        {
            if(cancelOrders.Count == 1)
            {
                var cof = await CancelOrder(cancelOrders.First());
                return new List<SWTradeFeedback>() { cof };
            }

            List<Task> cancelOrderTasks;
            
            int krakenMaxOrdersPerBatchCancel = 50;
            SWCancelOrder? loneOrder = null;
            if (cancelOrders.Count % krakenMaxOrdersPerBatchCancel == 1)
            {
                loneOrder = cancelOrders[cancelOrders.Count - 1];
                cancelOrders.RemoveAt(cancelOrders.Count - 1);
            }

            List<SWCancelOrderFeedback> swTradeFeedback = new List<SWCancelOrderFeedback>();
            foreach (var cancelOrder in cancelOrders)
            {
                var tf = BuildSWCancelOrderFeedback(cancelOrder);

                // Ids not in the cache get Failed feedback at once but stay in swTradeFeedback,
                // and their ids are still sent in the batch below.
                if (!_orders.TryGetValue(cancelOrder.OrderId, out var swOrder))
                {
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = "Order not available in Sandwich on Exchange " + Key.ExchangeName + ".";
                    await ProvideTradingFeedback(tf);
                }
                else
                {
                    tf.SetSWOrder(swOrder.GetDTO());
                }
                swTradeFeedback.Add(tf);
            }

            // Every entry in swTradeFeedback is moved to Sending, including the ones already sent
            // as Failed above.
            foreach (var tf in swTradeFeedback)
            {
                tf.TradeState = TradeState.Sending;
            }
            try
            {
                List<SWCancelOrder[]> cancelOrdersSubLists = cancelOrders.Chunk(krakenMaxOrdersPerBatchCancel).ToList();
                cancelOrderTasks = new List<Task>();
                cancelOrdersSubLists.ForEach(chunk =>
                    cancelOrderTasks.Add(KrakenSpotPrivateExchange.CancelOrders(chunk.Select(order => order.OrderId).ToList()
                )));
                await Task.WhenAll(cancelOrderTasks).WithAggregatedExceptions();

                foreach (var tf in swTradeFeedback)
                {
                    tf.TradeState = TradeState.Successful;

                    SWEnsureOrderAddedInfo searchInfo = new SWEnsureOrderAddedInfo()
                    {
                        ExchangeOrderId = tf.ExchangeOrderId,
                        SymbolExchange = tf.SWOrder.SymbolExchange,
						ExchangeInstrumentKind = tf.SWOrder.ExchangeInstrumentKind
                    };
                    tf.OrderStateIsCancelledInSWExchange = await EnsureThisOrderIsCancelled<KrakenSpotOrder>(searchInfo, KrakenSpotPrivateExchange.QueryOrderInfo, UpdateOrders);
                    await ProvideTradingFeedback(tf);
                }
            }
            catch (ExchangeException ex)
            {
                foreach (var tf in swTradeFeedback)
                {
                    tf.PopulateFailedTradeFeedbackFromExchangeException(ex);
                    await ProvideTradingFeedback(tf);
                }
            }
            catch (Exception ex)
            {
                // Non-exchange errors, such as the aggregate from WhenAll, are reported with the
                // inner message when there is one.
                string errorMessage = ex.InnerException?.Message ?? ex.Message;
                foreach (var tf in swTradeFeedback)
                {
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = errorMessage;
                    await ProvideTradingFeedback(tf);
                }
            }
            // The lone order is cancelled last, after all batch feedback is sent, and its feedback
            // is appended at the end.
            var stfb = swTradeFeedback.ToList<SWTradeFeedback>();
            if (loneOrder != null)
            {
                SWTradeFeedback loneFeedback = await CancelOrder(loneOrder);
                stfb.Add(loneFeedback);
            }
            return stfb;
        }
        #endregion

        /// <summary>
        /// Always generates a new client id, replacing any on the order, and records its creation
        /// source and source guid under that id so later order and fill updates can be traced back
        /// to it. An empty id is only warned about once.
        /// </summary>
        protected override async Task AssignClientIdToOrder(SWPlaceOrder order, ExchangeInstrumentKind exchangeInstrumentKind, SWPlaceOrderFeedback sWPlaceOrderFeedback)
        {
            order.ClientOrderId = await GetBaseClientOrderId(true, 32, false, order.OrderCreationSource);
            sWPlaceOrderFeedback.ClientOrderId = order.ClientOrderId;

            if (!order.ClientOrderId.IsNullOrEmpty())
            {
                _orderCreationSource.TryAdd(order.ClientOrderId, (order.OrderCreationSource, order.SourceGuid));
            }
            else
            {
                await Logger.LogWarningMessageOnce($"Failed to create client order ID for a {exchangeInstrumentKind} order on exchange {PrivateExchange.ExchangeName}.", null);
            }
        }


        #region Log Exceptions

        /// <summary>
        /// Flattens an AggregateException so each inner failure is logged on its own, with the
        /// nonce rule applied to each one.
        /// </summary>
        private async Task LogKrakenException(Exception ex)
        {
            if (ex is AggregateException ae)
            {
                foreach (var e in ae.InnerExceptions)
                {
                    await LogKrakenErrorOrDebugIfNonce(e);
                }
            }
            else
            {
                await LogKrakenErrorOrDebugIfNonce(ex);
            }
        }

        /// <summary>
        /// Errors whose message mentions "nonce" in any letter case are logged at debug level;
        /// everything else is logged as an error.
        /// </summary>
        private async Task LogKrakenErrorOrDebugIfNonce(Exception ex)
        {
            if (!string.IsNullOrEmpty(ex.Message) && ex.Message.ToLower().Contains("nonce"))
            {
                await Logger.Debug("Error in Kraken SWExchange: " + ex.Message + ".");
            }
            else
            {
                await Logger.Error(ex);
            }
        }
        #endregion
        #region Converters

        #region SWPosition
        /// <summary>
        /// Copies the instrument fields that never change onto a new position; UpdatePositions then
        /// sets id, side, quantity unit and margin mode.
        /// </summary>
        private SWPosition SetupSWPositionStaticInformation(string positionKey, SWInstrument swInstrument)
        {
            SWPosition swPosition = GetNewSWPosition(positionKey);
            swPosition.InstrumentHashCode = swInstrument.HashCode;
            swPosition.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
            swPosition.SymbolExchange = swInstrument.SymbolExchange;
            swPosition.SymbolSW = swInstrument.SymbolSW;
            swPosition.InstrumentKind = swInstrument.InstrumentKind;
            swPosition.BaseCurrency = swInstrument.BaseCurrency;
            swPosition.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
            swPosition.QuoteCurrency = swInstrument.QuoteCurrency;
            swPosition.SettlementCurrency = swInstrument.SettlementCurrency;
            swPosition.ExposureCurrency = swInstrument.GetExposureCurrency();
            swPosition.ExpiryDateTime = swInstrument.ExpiryDateTime;

            return swPosition;
        }
        #endregion
        #region SWOrder
        /// <summary>
        /// Maps the exchange order-type strings; matching is exact and case-sensitive, and anything
        /// else is warned about once and becomes Unknown, which UpdateOrders then treats as a
        /// mark-price-triggered order.
        /// </summary>
        private async Task<OrderType> GetOrderType(string orderType)
        {
            switch (orderType)
            {
                case "market":
                    return OrderType.Market;
                case "limit":
                    return OrderType.Limit;
                case "stop-loss":
                    return OrderType.StopLossMarket;
                case "stop-loss-limit":
                    return OrderType.StopLossLimit;
                case "take-profit":
                    return OrderType.TakeProfitMarket;
                case "take-profit-limit":
                    return OrderType.TakeProfitLimit;
                default:
                    await Logger.LogWarningMessageOnce("Could not determine OrderType for an order on " + Key.ExchangeName + " from the string " + orderType, null);
                    return OrderType.Unknown;
            }
        }

        /// <summary>
        /// Exact, case-sensitive status mapping; "pending" maps to Received and "closed" to Filled.
        /// Partial fills are handled by the caller from the miscellaneous field, not here.
        /// </summary>
        private async Task<OrderState> GetOrderState(string orderState)
        {
            switch (orderState)
            {
                case "open":
                    return OrderState.Open;
                case "pending":
                    return OrderState.Received;
                case "canceled":
                    return OrderState.Cancelled;
                case "closed":
                    return OrderState.Filled;
                default:
                    await Logger.LogWarningMessageOnce("Could not determine OrderState for an order on " + Key.ExchangeName + " from the string " + orderState, null);
                    return OrderState.Unknown;
            }
        }

        /// <summary>
        /// Only GTC, IOC and GTD are recognised; any other string, including FOK, is warned about
        /// once and becomes Unknown.
        /// </summary>
        private async Task<TimeInForce> GetTimeInForce(string timeInForce)
        {
            switch (timeInForce)
            {
                case "GTC":
                    return TimeInForce.GTC;
                case "IOC":
                    return TimeInForce.IOC;
                case "GTD":
                    return TimeInForce.GTD;
                default:
                    await Logger.LogWarningMessageOnce("Could not determine TimeInForce for an order on " + Key.ExchangeName + " from the string " + timeInForce, null);
                    return TimeInForce.Unknown;
            }
        }
        #endregion

        #endregion
        /// <summary>
        /// The flag is set first so a timer tick that starts during disposal returns early; price
        /// subscriptions made for positions are then dropped before the base cleans up.
        /// </summary>
        public override void Dispose()
        {
            _swExchangeInfo.IsDisposed = true;
            this.UnsubscribeFromAllSWPricesInTheBackground(OnSWPrice);
            base.Dispose();
        }
    }
}
