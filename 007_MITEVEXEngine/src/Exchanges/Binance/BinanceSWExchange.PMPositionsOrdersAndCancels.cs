/*
 * Keeps the in-memory positions and orders of a portfolio-margin account in step with REST
 * snapshots from the exchange, and cancels orders. Position snapshots for one instrument kind are
 * merged into the shared _positions map, derived quantities and exposures are computed, and price
 * and trade-metadata subscriptions are switched on or off as a position opens or goes flat. Open
 * orders for the USDT- and coin-margined kinds are fetched concurrently and merged into the shared
 * _orders map. Each kind is then reconciled with its own query method, and its own update method
 * is passed back in as the callback. Cancellation picks the exchange call by instrument kind, then
 * confirms the cancel through that same query and update pair.
 */
using System.Collections.Concurrent;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Enums;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Binance;

public partial class BinanceSWExchange : SWExchangeBase
{
    #region Private - Exchange.StartSingleInstrumentKind-Private-UpdatePositionsMethod
    /// <summary>
    /// Merges one snapshot into _positions, keyed by account instrument, position side and cross
    /// margin mode. An entry is created the first time its key is seen and skipped if the
    /// update-time check rejects this snapshot. A rejected entry also turns enforceRecon off, so a
    /// partly stale snapshot never drives reconciliation.
    /// </summary>
    private async Task UpdatePMPositionsFromRest(List<Binance_PM_PositionInfo> positions, ExchangeInstrumentKind exchangeInstrumentKind, bool enforceRecon)
    {
        // Checked again inside the loop, because the warning log there is awaited and disposal can
        // happen meanwhile.
        if (_swExchangeInfo.IsDisposed)
        {
            return;
        }

        // Gets a key for every row whose instrument resolves, even rows later skipped for missing
        // fields, so reconciliation treats those positions as still present.
        var positionKeysInMessage =  new HashSet<string>();
        // Raised only when margin mode or leverage actually differs, so the instrument-updated
        // event fires at most once, after the loop, however many rows changed.
        var accountInstrumentsChanged = false;
        foreach (var p in positions)
        {
            var positionSide = GetPositionSide(p.PositionSide);
            var uniqueExchangeSymbol = new UniqueExchangeSymbol(p.Symbol, exchangeInstrumentKind);
            // A symbol with no account instrument is logged once and skipped, and no key is
            // recorded for it.
            if (!GetAccountInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out AccountInstrument accountInstrument))
            {
                if (_swExchangeInfo.IsDisposed)
                {
                    return;
                }

                await Logger.LogWarningMessageOnce($"Unable to look up AccountInstrument from symbolExchange {uniqueExchangeSymbol.SymbolExchange} " +
                                                   $"for exchangeInstrumentKind {exchangeInstrumentKind} on {Key.ExchangeName}. This position will not be shown.", p);
                continue;
            }
                        
            // Margin mode is always Cross in this method, so each symbol yields at most one entry
            // per position side.
            var idKey = GetPositionKey(accountInstrument, positionSide, MarginMode.Cross);
            
            positionKeysInMessage.Add(idKey);
            
            
            // Static instrument data is copied only on creation; later snapshots touch just the
            // quantity, price, PnL and margin fields below.
            if (!_positions.TryGetValue(idKey, out var np))
            {
                np = GetNewSWPosition(idKey);
                
                np.InstrumentHashCode = accountInstrument.HashCode;
                np.Id = idKey;
                np.ExchangeInstrumentKind = exchangeInstrumentKind;
                np.SymbolExchange = p.Symbol;
                np.SymbolSW = accountInstrument.SymbolSW;

                np.InstrumentKind = accountInstrument.InstrumentKind;
                np.QuantityExchangeUnit = accountInstrument.GetDefaultQuantityCurrency();
                np.BaseCurrency = accountInstrument.BaseCurrency;
                np.SWDisplayBaseCurrency = accountInstrument.SWDisplayBaseCurrency;
                np.QuoteCurrency = accountInstrument.QuoteCurrency;
                np.ExposureCurrency = accountInstrument.GetExposureCurrency();
                np.SettlementCurrency = accountInstrument.SettlementCurrency;
                np.ExpiryDateTime = accountInstrument.ExpiryDateTime;
                np.PositionSide = positionSide;
                np.Delta = 1;
                
                _positions.TryAdd(idKey, np);
            }
            
            // Compares the snapshot's request time with the entry's last update; on false the
            // entry keeps its newer data and reconciliation is disabled for the whole call.
            if (!await ShouldUpdateSWPositionBasedOnSWUpdateTime(p.RestRequestTimeUTC, np, false))
            {
                enforceRecon = false;
                continue;
            }

            // The raw row is attached before field validation, so a row skipped below still
            // replaces the previous Tag.
            np.Tag = p;
            
            // A missing amount leaves the entry's quantity unchanged, and its key is already
            // recorded, so reconciliation will not zero it either.
            if (!p.PositionAmount.HasValue)
            {
                await Logger.LogWarningMessageOnce($"Unable to obtain QuantityExchange for position {p.Symbol} on Exchange {Key.ExchangeName}. This position will not be shown.", p);
                continue;
            }
            
            // The prior quantity is kept to detect the transitions from zero to non-zero and back
            // that drive the subscription calls further down.
            var oldQuantityExchange = np.QuantityExchange;
            np.QuantityExchange = p.PositionAmount.Value;
            
            // QuantityExchange is already overwritten at this point, so a missing entry price
            // updates the quantity but skips derived values, subscriptions and every later field.
            if (!p.EntryPrice.HasValue)
            {
                await Logger.LogWarningMessageOnce($"Unable to obtain EntryPrice for position {p.Symbol} on Exchange {Key.ExchangeName}. This position will not be shown.", p);
                continue;
            }

            // Coin-margined values scale quantity by Multiplier. Example: quantity 3 with
            // multiplier 100 gives EntryQuantityQuoteCurrency 300 and ExposureQuoteCurrency -300;
            // at entry price 30000 the base quantity is 300 / 30000 = 0.01.
            if (exchangeInstrumentKind == ExchangeInstrumentKind.CoinMarginedFuture)
            {
                // Without a multiplier no quote value can be derived, so the row is skipped after
                // the quantity update.
                if (!accountInstrument.Multiplier.HasValue)
                {
                    await Logger.LogWarningMessageOnce($"Unable to obtain Multiplier for position {p.Symbol} on Exchange {Key.ExchangeName}. This position will not be shown.", p);
                    continue;
                }

                np.Multiplier = accountInstrument.Multiplier.Value;
                
                np.EntryQuantityQuoteCurrency = np.QuantityExchange * np.Multiplier;
                np.ExposureQuoteCurrency = -1 * np.EntryQuantityQuoteCurrency;
                
                // A zero entry price skips the division, and EntryQuantityBaseCurrency keeps
                // whatever value it had before.
                if (p.EntryPrice.Value != 0)
                {
                    np.EntryQuantityBaseCurrency = np.EntryQuantityQuoteCurrency / p.EntryPrice.Value;
                }
            }
            else
            {
                // Every other kind uses quantity in base units with multiplier 1. Example:
                // quantity 0.5 at entry price 30000 gives quote quantity 15000 and base exposure
                // 0.5.
                np.Multiplier = 1;
                np.EntryQuantityBaseCurrency = np.QuantityExchange;
                np.EntryQuantityQuoteCurrency = np.QuantityExchange * p.EntryPrice.Value;
                np.ExposureBaseCurrency = np.EntryQuantityBaseCurrency;
            }

            // Streams are requested when a position opens and released when it goes flat. A
            // quantity change between two non-zero values leaves subscriptions alone.
            if (oldQuantityExchange == 0 && np.QuantityExchange != 0)
            {
                await HandlePortfolioMarginedPriceSubscription(SWSubscribeType.Subscribe, np.SymbolSW, exchangeInstrumentKind);
                await HandlePortfolioMarginedTradeMetadataSubscription(SWSubscribeType.Subscribe, np.SymbolSW, exchangeInstrumentKind);
            }
            else if (oldQuantityExchange != 0 && np.QuantityExchange == 0)
            {
                await HandlePortfolioMarginedPriceSubscription(SWSubscribeType.UnSubscribe, np.SymbolSW, exchangeInstrumentKind);
                await HandlePortfolioMarginedTradeMetadataSubscription(SWSubscribeType.UnSubscribe, np.SymbolSW, exchangeInstrumentKind);
            }

            np.MarginMode = MarginMode.Cross;
            
            // When leverage is absent, np.Leverage keeps its previous value, and that value is
            // still compared with the instrument below.
            if (p.Leverage.HasValue)
            {
                np.Leverage = p.Leverage.Value;
            }
            
            if (accountInstrument.MarginMode != np.MarginMode)
            {
                accountInstrumentsChanged = true;
                accountInstrument.MarginMode = np.MarginMode;
            }
            
            // Cross and isolated leverage are both set to the position's leverage, so either one
            // differing marks the instrument as changed.
            if (accountInstrument.CrossMarginLeverage != np.Leverage ||
                accountInstrument.IsolatedMarginLeverage != np.Leverage)
            {
                accountInstrumentsChanged = true;
                accountInstrument.CrossMarginLeverage = np.Leverage;
                accountInstrument.IsolatedMarginLeverage = np.Leverage;
            }

            // MaxNotional is stored in quote currency. When MaxQty is also present, the next block
            // overwrites it with the base-currency limit.
            if (p.MaxNotional.HasValue)
            {
                accountInstrument.MaxPositionValue = p.MaxNotional.Value;
                accountInstrument.MaxPositionValueCurrency = np.QuoteCurrency;
            }
            
            if (p.MaxQty.HasValue)
            {
                accountInstrument.MaxPositionValue = p.MaxQty.Value;
                accountInstrument.MaxPositionValueCurrency = np.BaseCurrency;
            }
            
            if (p.EntryPrice.HasValue)
            {
                np.EntryPriceQuoteCurrency = p.EntryPrice.Value;
            }
            
            if (p.MarkPrice.HasValue)
            {
                np.MarkPriceQuoteCurrency = p.MarkPrice;
            }
            
            if (p.LiquidationPrice.HasValue)
            {
                np.LiquidationPriceQuoteCurrency = p.LiquidationPrice.Value;
            }
            
            if (p.UnrealizedProfit.HasValue)
            {
                np.UnrealisedPnLSettlementCurrency = p.UnrealizedProfit.Value;
            }
            
            // Setting this to 0 since realizedPNL only if for the day, presume TotalPNL = UnrealizedPNL
            np.RealisedPnLSettlementCurrency = 0;
            // Because realised PnL is forced to zero, the total here always equals the unrealised
            // PnL.
            np.TotalPnLSettlementCurrency = np.UnrealisedPnLSettlementCurrency + np.RealisedPnLSettlementCurrency;

            if (p.InitialMargin.HasValue)
            {
                np.MarginInitialSettlementCurrency = p.InitialMargin.Value;
            }
            
            if (p.MaintMargin.HasValue)
            {
                np.MarginMaintenanceSettlementCurrency = p.MaintMargin.Value;
            }
            
            // Total margin mirrors initial margin, or 0 when the exchange has never reported one.
            np.MarginTotalSettlementCurrency = np.MarginInitialSettlementCurrency.GetValueOrDefault();
        }

        // recon
        if (enforceRecon)
        {
            // Only USDT-margined gets the USDT price and trade-metadata handlers; any other kind
            // gets the coin-margined ones. Positions whose keys are absent from the snapshot are
            // handled by this reconciliation.
            await ReconcilePositionsAndSetToZeroIfNecessary(
                positionKeysInMessage,
                exchangeInstrumentKind, exchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture ? OnUSDTMarginedSWPrice : OnCoinMarginedSWPrice,
                exchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture ? OnUSDTMarginedSWTradeMetadata : OnCoinMarginedSWTradeMetadata);
        }
        
        // Listeners are notified even when every row was skipped.
        await NotifyPositionsChanged();

        if (accountInstrumentsChanged)
        {
            InvokeAccountInstrumentsUpdatedAndCleanDirtyPOCOs();
        }
    }
    #endregion Private - Exchange.StartSingleInstrumentKind-Private-UpdatePositionsMethod

    
    #region Private - Exchange.StartSingleInstrumentKind-Private-UpdateOrdersMethod
    

    /// <summary>
    /// Both fetch-and-update chains run concurrently, and this completes only after both finish.
    /// </summary>
    private async Task GetPMOpenOrdersAndUpdate()
    {
        var tasks = new[]
        {
            GetUMOrdersAndUpdate(),
            GetCMOrdersAndUpdate(),
        };
            
        await Task.WhenAll(tasks).WithAggregatedExceptions();
    }
    
    private async Task GetUMOrdersAndUpdate()
    {
        var openOrders = await BinancePrivateExchange.GetUMOpenOrders();
        await UpdateUMOrders(openOrders, true);
    }
    
    private async Task GetCMOrdersAndUpdate()
    {
        var openOrders = await BinancePrivateExchange.GetCMOpenOrders();
        await UpdateCMOrders(openOrders, true);
    }
    
    /// <summary>
    /// The sequence is merge, then reconcile against the ids in this snapshot, then notify.
    /// UpdateUMOrders passes itself as the callback, so orders the reconciler queries go back
    /// through this same path.
    /// </summary>
    private async Task UpdateUMOrders(List<Binance_PM_Order> orders, bool enforceRecon)
    {
        enforceRecon = await UpdatePMOrdersFromRest(orders, enforceRecon, ExchangeInstrumentKind.USDTMarginedFuture);

        if (enforceRecon)
        {
            // The id set covers every order in the list, including those skipped during merging.
            await ReconcileOrdersAndUpdateIfNecessary(
                orders.Select(p => p.OrderId.ToString()).ToHashSet(),
                new List<ExchangeInstrumentKind> { ExchangeInstrumentKind.USDTMarginedFuture },
                BinancePrivateExchange.QueryUMOrder,
                UpdateUMOrders);
        }

        await NotifyOrdersChanged();
    }

    /// <summary>
    /// Mirrors UpdateUMOrders for coin-margined orders, with the coin-margined query and itself as
    /// callback.
    /// </summary>
    private async Task UpdateCMOrders(List<Binance_PM_Order> orders, bool enforceRecon)
    {
        enforceRecon = await UpdatePMOrdersFromRest(orders, enforceRecon, ExchangeInstrumentKind.CoinMarginedFuture);

        if (enforceRecon)
        {
            await ReconcileOrdersAndUpdateIfNecessary(
                orders.Select(p => p.OrderId.ToString()).ToHashSet(),
                new List<ExchangeInstrumentKind> { ExchangeInstrumentKind.CoinMarginedFuture },
                BinancePrivateExchange.QueryCMOrder,
                UpdateCMOrders);
        }

        await NotifyOrdersChanged();
    }

    /// <summary>
    /// Merges orders into _orders keyed by the exchange order id as a string. Returns enforceRecon,
    /// which is set to false if any order was rejected by the update-time check.
    /// </summary>
    public async Task<bool> UpdatePMOrdersFromRest(List<Binance_PM_Order> orders, bool enforceRecon, ExchangeInstrumentKind exchangeInstrumentKind)
    {
        foreach (var order in orders)
        {
            var idKey = order.OrderId.ToString();
            
            if (!_orders.TryGetValue(idKey, out var npo))
            {
                npo = GetNewSWOrder(idKey);
                
                npo.ClientOrderId = order.ClientOrderId?.ToString();
                npo.SymbolExchange = order.Symbol;
                npo.PositionSide = GetPositionSide(order.PositionSide);
                
                var uniqueExchangeSymbol = new UniqueExchangeSymbol(npo.SymbolExchange, exchangeInstrumentKind);
                // An order whose symbol has no instrument is skipped before TryAdd, so it is never
                // stored and is looked up again on every later snapshot.
                if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out var swInstrument))
                {
                    // The query to the exchange includes orders not just for the account, including those from strategies not run by us.
                    
                    await Logger.LogWarningMessageOnce($"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Exchange {ExchangeName.Binance}", null);
                    continue;
                }

                npo.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                npo.InstrumentHashCode = swInstrument.HashCode;
                npo.SymbolSW = swInstrument.SymbolSW;
                npo.BaseCurrency = swInstrument.BaseCurrency;
                npo.QuoteCurrency = swInstrument.QuoteCurrency;
                npo.InstrumentKind = swInstrument.InstrumentKind;
                npo.SettlementCurrency = swInstrument.SettlementCurrency;
                npo.ExpiryDateTime = swInstrument.ExpiryDateTime;
                
                npo.ExchangeInstrumentKind = exchangeInstrumentKind;
                npo.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();

                // Both timestamps come from the order's creation time in milliseconds, and are set
                // only once, when the entry is created.
                npo.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromMilliseconds(order.Time);
                npo.TimeReceivedAsReportedByExchange = TimeUtils.DateTimeFromMilliseconds(order.Time);
                
                AssignSourceGuidAndCreationSourceIfClientOrderIdExists(npo);

                _orders.TryAdd(idKey, npo);
            }         

            // An older or equal update time leaves the stored order as is and disables
            // reconciliation for this batch.
            if (!await ShouldUpdateSWOrderBasedOnExchangeUpdateTime(order.UpdateTime, npo, false))
            {
                enforceRecon = false;
                continue;
            }

            npo.Tag = order;
            
            // Algo and bot markers are derived from the client order id only until
            // ExecutionAlgoOrder has a value.
            if (!npo.ExecutionAlgoOrder.HasValue)
            {
                (npo.ExecutionAlgoOrder, npo.BotOrder) = ExtractAlgoAndBotOrderFromClientOrderId(npo.ClientOrderId);
            }
            
            // Without an original quantity the state, type and price fields stay as they were, but
            // Tag has already been replaced.
            if (!order.OrigQty.HasValue)
            {
                await Logger.LogWarningMessageOnce(
                    $"Unable to determine Quantity for symbol {order.Symbol}" +
                    $" for a {exchangeInstrumentKind} order on Exchange {ExchangeName.Binance}. This order will not be shown.", order);
                continue;
            }
            
            npo.OrderStateString = order.Status;
            npo.TimeInForceString = order.TimeInForce;
            npo.OrderType = await GetOrderType(order.Type);
            npo.OrderState = await GetOrderState(order.Status);
            npo.TimeInForce = await GetTimeInForce(order.TimeInForce);
            // Limit and market orders get TriggerReferencePrice.None; every other type maps the
            // exchange's working type.
            npo.TriggerReferencePrice = npo.OrderType is OrderType.Limit or OrderType.Market ? TriggerReferencePrice.None : await GetTriggerReference(order.WorkingType);
            
            // Price = TimeInForceOption within Binance
            // When you place conditional (trigger) orders to Binance USDS margined futures, 
            // we will place an limit order into the order book with limit order to user's conditional order quantity.
            // https://developers.binance.com/docs/derivatives/usds-margined-futures/trade/rest-api/PostOnly-Coin-M
            npo.PostOnly = order.TimeInForce == "GTX";
            npo.ReduceOnly = order.ReduceOnly;

            // https://developers.binance.com/docs/derivatives/usds-margined-futures/trade/rest-api/New-Order
            // In the differing order types below
            
            // Stop_Market - stopPrice = Used with STOP_MARKET or TAKE_PROFIT_MARKET orders.
            // Take_Profit_Market - stopPrice = Used with STOP_MARKET or TAKE_PROFIT_MARKET orders.
            // Take_Profit_Limit - stopPrice = triggerPrice
            // Stop - stopPrice = triggerPrice
            // Trailing_Stop_Market = activationPrice Used with TRAILING_STOP_MARKET orders, default as the latest price(supporting different workingType)
            // Trailing_Stop_Market - priceRate = callbackRate

            // so we can handel all the prices together
            // "price":"31800", = TP & SL & Limit & Market
            // "priceRate":"0", = TP & SL
            // "activatePrice":"31800.00000000", = Trailing_Stop_Market
            // "stopPrice":"31800",

            if (npo.OrderType is OrderType.TakeProfitMarket or OrderType.StopLossMarket)
            {
                // Market take-profit and stop-loss have no limit price, so the stop price is shown
                // as Price and TriggerPrice is left unchanged.
                npo.Price = order.StopPrice;
            }
            else if (npo.OrderType is OrderType.TrailingStop)
            {
                // Trailing stops use the activation price and carry the callback rate as a
                // percentage offset, with no fixed trigger.
                npo.Price = order.ActivatePrice;                
                npo.TriggerOffsetPercentage = order.PriceRate;
                npo.TriggerPrice = null;
            }
            else
            {
                // All remaining types show the limit price, with the stop price as trigger, which
                // is null for plain orders.
                npo.Price = order.Price;
                npo.TriggerPrice = order.StopPrice;
            }

            // Only the exact string "SELL" counts as a sell; any other side value is treated as a
            // buy in the quantity updates.
            var isSell = order.Side == "SELL";
            npo.UpdateQuantity(isSell, order.OrigQty);
            npo.UpdateFilledQuantity(isSell, order.ExecutedQty);
            await npo.UpdateFilledQuantityQuoteAndAveragePrice(Bob, isSell, null, order.AvgPrice, CurrencyConverter);
        }

        return enforceRecon;
    }
    #endregion Private - Exchange.StartSingleInstrumentKind-Private-UpdateOrdersMethod


    #region Private - Exchange.StartSingleInstrumentKind-Trading
    /// <summary>
    /// Fails at once, with feedback and no exchange call, when the order id is not in _orders.
    /// Otherwise it cancels by instrument kind and then records whether the cancel was confirmed.
    /// An ExchangeException returns failed feedback without any confirmation step.
    /// </summary>
    public async Task<SWTradeFeedback> CancelPMOrder(SWCancelOrder order)
    {
        var tf = BuildSWCancelOrderFeedback(order);

        if (!_orders.TryGetValue(order.OrderId, out var swOrder))
        {
            tf.TradeState = TradeState.Failed;
            tf.ErrorMessage = $"Order not available in Sandwich on Exchange {Key.ExchangeName}.";
            await ProvideTradingFeedback(tf);
            return tf;
        }

        tf.SetSWOrder(swOrder.GetDTO());

        try
        {
            tf.TradeState = TradeState.Sending;

            if (tf.SWOrder.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot)
            {
                await BinancePrivateExchange.CancelOrder_Spot(order.OrderId, swOrder.SymbolExchange);
            }
            else if (tf.SWOrder.ExchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture)
            {
                await BinancePrivateExchange.CancelUMOrder(order.OrderId, swOrder.SymbolExchange);
            }
            else if (tf.SWOrder.ExchangeInstrumentKind == ExchangeInstrumentKind.CoinMarginedFuture)
            {
                await BinancePrivateExchange.CancelCMOrder(order.OrderId, swOrder.SymbolExchange);
            }
            else if (tf.SWOrder.ExchangeInstrumentKind == ExchangeInstrumentKind.CrossMargin)
            {
                await BinancePrivateExchange.CancelOrder_Margin(order.OrderId, swOrder.SymbolExchange, true);
            }
            else if (tf.SWOrder.ExchangeInstrumentKind == ExchangeInstrumentKind.CrossMargin)
            {
                await BinancePrivateExchange.CancelPMMarginOrder(order.OrderId, swOrder.SymbolExchange);
            }
            else
            {
                // This exception is not an ExchangeException, so it propagates to the caller
                // without feedback being provided.
                throw new NotImplementedException($"Binance order cancellation for ExchangeInstrumentKind {tf.SWOrder.ExchangeInstrumentKind} not implemented.");
            }
        }
        catch (ExchangeException e)
        {
            tf.PopulateFailedTradeFeedbackFromExchangeException(e);
            await ProvideTradingFeedback(tf);
            return tf;
        }

        
        tf.TradeState = TradeState.Sending;

        // The exchange order id comes from the feedback built from the request, and symbol and
        // kind come from the stored order.
        var eoai = new SWEnsureOrderAddedInfo
        {
            ExchangeOrderId = tf.ExchangeOrderId,
            SymbolExchange = swOrder.SymbolExchange,
            ExchangeInstrumentKind = swOrder.ExchangeInstrumentKind,
        };

        tf.OrderStateIsCancelledInSWExchange = await EnsureThisOrderIsCancelledPM(eoai);
        await ProvideTradingFeedback(tf);

        return tf;
    }

    /// <summary>
    /// Confirms a cancel by kind. Spot uses the overload without callbacks, and the future kinds
    /// pass their query and update pair. Unhandled kinds log a warning and report true. Any
    /// exception is logged, the order is queued to come back during reconciliation, and false is
    /// returned.
    /// </summary>
    protected virtual async Task<bool> EnsureThisOrderIsCancelledPM(SWEnsureOrderAddedInfo eoai)
    {
        try
        {
            if (eoai.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot)
            {
                return await EnsureThisOrderIsCancelled(eoai);
            }

            if (eoai.ExchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture)
            {
                return await EnsureThisOrderIsCancelled(eoai, BinancePrivateExchange.QueryUMOrder, UpdateUMOrders);
            }

            if (eoai.ExchangeInstrumentKind == ExchangeInstrumentKind.CoinMarginedFuture)
            {
                return await EnsureThisOrderIsCancelled(eoai, BinancePrivateExchange.QueryCMOrder, UpdateCMOrders);
            }

            Logger?.Warn($"{PrivateExchange.ExchangeName} EnsureThisOrderIsCancelled received a request for ExchangeInstrumentKind {eoai.ExchangeInstrumentKind} that is doesn't handle. Please send logs for a developer to fix this.");
            return true;
        }
        catch (Exception e)
        {
            Logger?.Error(e, nameof(EnsureThisOrderIsCancelledPM));
            await EnsureThisOrderIsBroughtBackDuringRecon(eoai);
            return false;
        }
    }

    /// <summary>
    /// Starts every cancellation at once and waits for all of them. Results are read only after
    /// every task has completed, in the same order as cancelOrders.
    /// </summary>
    public async Task<List<SWTradeFeedback>> CancelPMOrders(List<SWCancelOrder> cancelOrders)
    {
        var cancelOrderTasks = new List<Task<SWTradeFeedback>>();
        
        cancelOrders.ForEach(cancelOrder =>
        {
            cancelOrderTasks.Add(CancelOrder(cancelOrder));
        });
        
        await Task.WhenAll(cancelOrderTasks).WithAggregatedExceptions();

        return cancelOrderTasks.Select(t => t.Result).ToList();
    }
    #endregion Private - Exchange.StartSingleInstrumentKind-Trading
}
