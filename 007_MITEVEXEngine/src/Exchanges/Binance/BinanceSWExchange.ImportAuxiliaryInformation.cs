/*
 * Keeps the engine's copy of Binance futures accounts in step with the exchange. For USDT-margined
 * futures it polls trade history for symbols with active or recently completed orders, builds any
 * missing orders and fills, and adds their fees. For coin-margined futures it subscribes to user
 * data events. Its handler applies balance, position and order/fill changes to the shared
 * _balances, _positions, _orders and _fills dictionaries, then notifies listeners. Authentication
 * errors set per-product flags, and the methods that check a flag return early once it is set
 * instead of calling the exchange again.
 */
using log4net;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Binance
{
    public partial class BinanceSWExchange : SWExchangeBase
    {
        /// <summary>
        /// Builds fills from Binance trade history for USDT-margined futures. The window starts one
        /// recon interval before the last successful recon, so trades already seen in the previous
        /// poll come back again and are skipped by trade id. Orders the engine never saw are
        /// created on the fly. Each new fill adds its commission to its order, and all new fills
        /// are sent in one notification.
        /// </summary>
        private async Task
        ImportUSDTMarginedFillsSinceLastReconAndUpdate()
        {
            try
            {
                // Set in the catch below when the exchange rejects the key, so a key without
                // futures permission does not produce a failing request on every poll.
                if (_usdtMarginedFuturesAuthenticationFailed)
                {
                    return;
                }

                //We add a -seconds just to be safe for potential inconsistent latency
                if (_lastSuccessfulReconTimerCompletionTimeSWUTC == default) return;
                // Only symbols that can have new trades are queried: those with an active
                // USDT-margined order, or one that completed at or after the last recon.
                // Duplicates are removed so each symbol is fetched once.
                List<string> symbols = GetOrdersInternal()
                                        .Where(o => o.ExchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture
                                                    && (o.IsActive()
                                                        || (o.OrderCompletionTimeSWUTC >= _lastSuccessfulReconTimerCompletionTimeSWUTC)))
                                        .Select(o => o.SymbolExchange)
                                        .Distinct()
                                        .ToList();

                List<Task<List<Binance_HistoricalTrades_Futures>>> tasks = new List<Task<List<Binance_HistoricalTrades_Futures>>>();

                // One request per symbol, all started at once. Example: last recon at 12:00:30
                // with an interval of 30 seconds queries trades from 12:00:00.
                symbols.ForEach(s => tasks.Add(BinancePrivateExchange.GetBinanceHistoricalUSDTMarginTrades(_lastSuccessfulReconTimerCompletionTimeSWUTC.AddSeconds(-_reconTimerIntervalSeconds), s)));

                // Every request must finish before the Result values are read below, so reading
                // them does not block. A failure reaches the catch at the end of the method.
                await Task.WhenAll(tasks).WithAggregatedExceptions();

                List<Binance_HistoricalTrades_Futures> apiResult = tasks.SelectMany(t => t.Result).ToList();

                List<SWFill> swFills = new List<SWFill>();

                foreach (Binance_HistoricalTrades_Futures bfut in apiResult)
                {
                    // A trade id already in _fills was handled by an earlier poll or another path,
                    // so it is skipped. This keeps the overlapping windows from creating duplicate
                    // fills.
                    if (!_fills.TryGetValue(bfut.Id, out SWFill swFill))
                    {
                        // The order is unknown here, so a minimal order is built from the trade.
                        // It is registered under the trade's order id so that later trades of the
                        // same order reuse it.
                        if (!_orders.TryGetValue(bfut.OrderId, out SWOrder swOrder))
                        {
                            //Binance apparently does not call the User Data Stream on fees executed in a closing order
                            //We create an order if we don't have. We will also need to get the price at which the instrument was traded at that time.
                            swOrder = GetNewSWOrder(bfut.OrderId);

                            // These fields are fixed defaults for an order known only from a
                            // trade: net position side, perpetual, and a last-price trigger
                            // reference.
                            swOrder.SymbolExchange = bfut.Symbol;
                            swOrder.PositionSide = PositionSide.Net;
                            swOrder.InstrumentKind = InstrumentKind.Perp;
                            swOrder.ExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture;
                            swOrder.TriggerReferencePrice = TriggerReferencePrice.LastPrice;

                            swOrder.ExchangeOrPOCOCreationTimeUTC = bfut.Time;

                            UniqueExchangeSymbol us = new UniqueExchangeSymbol(bfut.Symbol, ExchangeInstrumentKind.USDTMarginedFuture);

                            // If the instrument is unknown, the whole trade is skipped. The order
                            // is not stored and no fill is created. A later poll tries again while
                            // the trade is still inside the window.
                            if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(us, out SWInstrument swInstrument))
                            {
                                await Logger.LogWarningMessageOnce($"Could not retrieve swInstrument from UniqueExchangeSymbol {us} on Exchange {ExchangeName.Binance}");
                                continue;
                            }

                            // Instrument-derived fields give the order the engine's symbol,
                            // currencies and default quantity unit, and the fill below copies some
                            // of them.
                            swOrder.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;

                            swOrder.InstrumentHashCode = swInstrument.HashCode;
                            swOrder.SymbolSW = swInstrument.SymbolSW;
                            swOrder.BaseCurrency = swInstrument.BaseCurrency;
                            swOrder.QuoteCurrency = swInstrument.QuoteCurrency;
                            swOrder.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();

                            AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);

                            // The order is added only after it is fully populated, so other
                            // readers of _orders never see a half-built entry.
                            _orders.TryAdd(bfut.OrderId, swOrder);
                        }

                        // Fill fields come from the trade itself; the engine symbol, unit and
                        // client order id come from the order.
                        swFill = GetNewSWFill(bfut.Id);

                        // Copying the order's SourceGuid ties the fill to the same origin as its
                        // order.
                        swFill.SourceGuid = swOrder.SourceGuid;

                        swFill.ExchangeName = PrivateExchange.ExchangeName;
                        swFill.ExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture;
                        swFill.OrderId = bfut.OrderId;
                        swFill.ClientOrderId = swOrder.ClientOrderId ?? "";
                        swFill.SymbolExchange = bfut.Symbol;
                        swFill.SymbolSW = swOrder.SymbolSW;
                        swFill.QuantityExchangeUnit = swOrder.QuantityExchangeUnit;
                        swFill.ExecutionTimeUTC = bfut.Time;
                        swFill.IsMaker = bfut.Maker;
                        swFill.Tag = bfut;

                        swFill.Price = bfut.Price;
                        // Sign convention: buys are positive and sells negative. Example: a sell
                        // of 0.5 gives -0.5. Abs first guards against a signed quantity in the
                        // feed.
                        swFill.FilledQuantity = Math.Abs(bfut.Quantity);

                        if (!bfut.Buyer)
                        {
                            swFill.FilledQuantity *= -1;
                        }

                        // TryAdd fails if the same trade id was added in the meantime. The fill is
                        // then not notified and its commission is not added a second time.
                        if (_fills.TryAdd(bfut.Id, swFill))
                        {
                            swFills.Add(swFill);
                            if (!string.IsNullOrEmpty(bfut.CommissionAsset))
                            {
                                // An empty commission asset leaves the order's current fee
                                // currency unchanged.
                                swOrder.ExchangeFeeCurrency = bfut.CommissionAsset;
                            }
                            // Commission is added once per new fill, so the order's fee total
                            // grows with each of its trades.
                            swOrder.AddExchangeFee(bfut.Commission);
                        }
                    }
                }

                // Fills are sent as one batch, and only when at least one is new.
                if (swFills.Count > 0)
                {
                    await NotifyFills(swFills);
                }
            }
            catch (ExchangeException ex)
            {
                // Only the listed authentication codes are absorbed, and they disable further
                // USDT-margined calls. Any other exchange error is rethrown to the caller.
                if (_authenticationErrors.Contains(ex.ExchangeError.ExchangeErrorCode))
                {
                    await Logger.LogWarningMessageOnce($"The API key you used to connect to {BinancePrivateExchange.ExchangeName} is either not permissioned for this IP address, or for USDT Margined Futures trading.");
                    _usdtMarginedFuturesAuthenticationFailed = true;
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Wraps the exchange's credit-mode check. It uses the same USDT-margined flag as the fill
        /// import, so an authentication failure in either method stops both.
        /// </summary>
        private async Task
        CheckIfBinanceFuturesCreditMode()
        {
            try
            {
                if (_usdtMarginedFuturesAuthenticationFailed)
                {
                    return;
                }
                await BinancePrivateExchange.CheckIfBinanceFuturesCreditMode();
            }
            catch (ExchangeException ex)
            {
                if (_authenticationErrors.Contains(ex.ExchangeError.ExchangeErrorCode))
                {
                    await Logger.LogWarningMessageOnce($"The API key you used to connect to {BinancePrivateExchange.ExchangeName} is either not permissioned for this IP address, or for USDT Margined Futures trading.");
                    _usdtMarginedFuturesAuthenticationFailed = true;
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs the coin-margined account import and positions import at the same time and waits
        /// for both. Unlike the other methods here, it does not check the coin-margined
        /// authentication flag.
        /// </summary>
        private async Task
        RefreshCoinMarginedAccount()
        {
            await
            Task.WhenAll(new List<Task>() { ImportCoinMarginedAccountInformationAndParseIntoSWBalancesAndPositionsMarginAmounts(),
                                            ImportCoinMarginedPositionsInformationAndParseIntoSWPositions()})
            .WithAggregatedExceptions();
            
        }

        /// <summary>
        /// Registers or removes, depending on subscribeType, OnCoinMarginedUserDataUpdates as the
        /// callback for coin-margined user data. A permission error sets the coin-margined flag, so
        /// later calls return at once.
        /// </summary>
        private async Task
        SubscribeToCoinMarginedUserDataUpdates(SWSubscribeType subscribeType)
        {
            try
            {
                if (_coinMarginedFuturesAuthenticationFailed)
                {
                    return;
                }
                await BinancePrivateExchange.SubscribeToCoinMarginedUserDataUpdates(subscribeType, OnCoinMarginedUserDataUpdates);
            }
            catch (ExchangeException ex)
            {
                if (_authenticationErrors.Contains(ex.ExchangeError.ExchangeErrorCode))
                {
                    await Logger.LogWarningMessageOnce($"The API key you used to connect to {BinancePrivateExchange.ExchangeName} is either not permissioned for this IP address, or for Coin Margined Futures trading.");
                    _coinMarginedFuturesAuthenticationFailed = true;
                }
                else
                {
                    throw;
                }
            }
        }


        /// <summary>
        /// Handles a batch of coin-margined events in order. For each event it applies balances,
        /// then positions, then the order and its fill. Fills from the whole batch are collected
        /// and sent once at the end. A margin-adjustment request is then queued, unless the method
        /// returned early.
        /// </summary>
        private async Task
        OnCoinMarginedUserDataUpdates(List<Binance_Coin_Margined_User_Data_Update> userDataUpdates)
        {
            // Events can still arrive after disposal, and they are ignored.
            if (_swExchangeInfo.IsDisposed) return;

            // Declared once for the whole batch, so a margin-mode change seen in any event is
            // carried forward to the following events.
            bool accountInstrumentsChanged = false;
            List<SWFill> swFills = new List<SWFill>();

            foreach (Binance_Coin_Margined_User_Data_Update userDataUpdate in userDataUpdates)
            {
                if (userDataUpdate.BalanceAndPositionUpdate != null)
                {
                    foreach (Binance_Futures_User_Data_Balance uBal in userDataUpdate.BalanceAndPositionUpdate.Balances)
                    {
                        // A balance entry with no wallet balance is skipped entirely, and no
                        // balance record is created for it.
                        if (uBal.WalletBalance != null)
                        {
                            // The key combines instrument kind and asset, so a coin-margined
                            // wallet stays separate from other wallets in the same asset.
                            string key = GetBalanceKey(ExchangeInstrumentKind.CoinMarginedFuture, uBal.Asset);

                            if (!_balances.TryGetValue(key, out SWBalance swBalance))
                            {
                                // New balances are fully set up before TryAdd, so other readers
                                // never see one without its currency or display fields.
                                swBalance = GetNewSWBalance(key);
                                SetBaseCurrencyOnSWBalance(swBalance, uBal.Asset);
                                await SetSWBalanceDisplayBaseCurrency(swBalance, false);
                                swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.CoinMarginedFuture;
                                _balances.TryAdd(key, swBalance);
                            }

                            //Transaction time is just event time in this case.
                            if (await ShouldUpdateSWBalanceBasedOnExchangeUpdateTime(userDataUpdate.TransactionTime, swBalance, false))
                            {
                                swBalance.Tag = uBal;
                                swBalance.BaseCurrency_WalletBalance = uBal.WalletBalance ?? 0;
                            }
                        }
                    }

                    // Listeners are notified whenever the event carried balances, even if every
                    // entry was skipped above.
                    if (userDataUpdate.BalanceAndPositionUpdate.Balances.Count > 0)
                    {
                        await NotifyBalancesChanged();
                    }

                    foreach (Binance_Futures_User_Data_Position uPos in userDataUpdate.BalanceAndPositionUpdate.Positions)
                    {
                        ExchangeInstrumentKind instrumentKind = ExchangeInstrumentKind.CoinMarginedFuture;

                        PositionSide positionSide = GetPositionSide(uPos.PositionSide);

                        UniqueExchangeSymbol uniqueExchangeSymbol = new UniqueExchangeSymbol(uPos.Symbol, instrumentKind);
                        // Without an account instrument there is no position key. A disposed
                        // exchange ends the whole batch, dropping fills collected so far.
                        // Otherwise only this position is skipped.
                        if (!GetAccountInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out MITEVEX.Engine.Models.Private.AccountInstrument accountInstrument))
                        {
                            if (_swExchangeInfo.IsDisposed) return;
                            await Logger.LogWarningMessageOnce("Unable to look up AccountInstrument from symbolExchange " +
                                                            $"{uniqueExchangeSymbol.SymbolExchange} for exchangeInstrumentKind {instrumentKind} on {Key.ExchangeName}. This position will not be shown.", uPos);
                            continue;
                        }


                        // The comparison ignores case, and any value other than isolated is
                        // treated as cross.
                        MarginMode marginMode = uPos.MarginType.ToLower() == "isolated" ? MarginMode.Isolated : MarginMode.Cross;

                        // Margin mode is part of the key, so the same instrument and side held in
                        // isolated and in cross map to different positions.
                        string key = GetPositionKey(accountInstrument, positionSide, marginMode);

                        // Only positions already in _positions are updated. An unknown key is
                        // ignored here and no new position is created.
                        if (_positions.TryGetValue(key, out SWPosition swPosition))
                        {
                            if (await ShouldUpdateSWPositionBasedOnSWUpdateTime(null, swPosition, false /*Disregard Order Cycle due to coin margin being updated in several batches*/))
                            {
                                swPosition.Tag = uPos;

                                // The nullable fields act as partial updates: a null keeps the
                                // previous value on the position.
                                if (uPos.EntryPrice != null)
                                {
                                    swPosition.EntryPriceQuoteCurrency = uPos.EntryPrice.Value;
                                }

                                //WE chck whether it is a new position or a position going from one side to the other here.
                                //in regards to subscribe or unsubscribe to positions
                                decimal prevQuantityExchange = swPosition.QuantityExchange;


                                if (uPos.PositionAmount != null)
                                {
                                    swPosition.QuantityExchange = uPos.PositionAmount.Value;
                                }

                                // Derived sizes, for example 3 contracts with a multiplier of 100
                                // give 300 in quote currency. At an entry price of 25000 that is
                                // 0.012 base, and exposure is -300. With an entry price of zero
                                // the base quantity keeps its old value.
                                swPosition.EntryQuantityQuoteCurrency = swPosition.QuantityExchange * swPosition.Multiplier;
                                if (swPosition.EntryPriceQuoteCurrency != 0)
                                {
                                    swPosition.EntryQuantityBaseCurrency = swPosition.EntryQuantityQuoteCurrency / swPosition.EntryPriceQuoteCurrency;
                                }
                                swPosition.ExposureQuoteCurrency = -1.0M * swPosition.EntryQuantityQuoteCurrency;

                                // Price and trade-metadata feeds are needed only while the
                                // position is open. Going from 0 to nonzero subscribes, and from
                                // nonzero to 0 unsubscribes. A direct flip such as 5 to -5 changes
                                // neither.
                                if ((prevQuantityExchange == 0) && (swPosition.QuantityExchange != 0))
                                {
                                    //Subscribe
                                    await Bob.SubscribeToSWPrices(SWSubscribeType.Subscribe, swPosition.SymbolSW, OnCoinMarginedSWPrice);
                                    await Bob.SubscribeToSWTradeMetadata(SWSubscribeType.Subscribe, swPosition.SymbolSW, OnCoinMarginedSWTradeMetadata);
                                }
                                else if ((prevQuantityExchange != 0) && (swPosition.QuantityExchange == 0))
                                {
                                    //Unsubscribe
                                    await Bob.SubscribeToSWPrices(SWSubscribeType.UnSubscribe, swPosition.SymbolSW, OnCoinMarginedSWPrice);
                                    await Bob.SubscribeToSWTradeMetadata(SWSubscribeType.UnSubscribe, swPosition.SymbolSW, OnCoinMarginedSWTradeMetadata);
                                }

                                if (uPos.AccumulatedRealized != null)
                                {
                                    swPosition.RealisedPnLSettlementCurrency = uPos.AccumulatedRealized.Value;
                                }

                                if (uPos.UnrealizedPnL != null)
                                {
                                    swPosition.UnrealisedPnLSettlementCurrency = uPos.UnrealizedPnL.Value;
                                }

                                // The total may combine a fresh value with one kept from an
                                // earlier update if only one of the two PnL fields arrived.
                                swPosition.TotalPnLSettlementCurrency = swPosition.UnrealisedPnLSettlementCurrency + swPosition.RealisedPnLSettlementCurrency;

                                swPosition.MarginMode = marginMode;


                                // Isolated positions take margin from the isolated wallet. Cross
                                // positions sum the initial and maintenance margin already stored
                                // on the position, which this method does not set.
                                if (swPosition.MarginMode == MarginMode.Isolated)
                                {
                                    if (uPos.IsolatedWallet != null)
                                    {
                                        swPosition.MarginTotalSettlementCurrency = uPos.IsolatedWallet.Value;
                                    }
                                }
                                else
                                {
                                    swPosition.MarginTotalSettlementCurrency = swPosition.MarginInitialSettlementCurrency
                                                                             + swPosition.MarginMaintenanceSettlementCurrency;
                                }

                                // The account instrument follows the margin mode the exchange
                                // reports, and the change is flagged so it can be published after
                                // the positions.
                                if (accountInstrument.MarginMode != swPosition.MarginMode)
                                {
                                    accountInstrumentsChanged = true;
                                    accountInstrument.MarginMode = swPosition.MarginMode;
                                }

                                // Leverage can be edited only if the instrument allows adjustment
                                // in the position's current margin mode.
                                if (swPosition.MarginMode == MarginMode.Cross)
                                {
                                    swPosition.CanEditLeverage = accountInstrument.CrossMarginLeverageAdjustmentLevel != AdjustmentLevel.None;
                                }
                                else if (swPosition.MarginMode == MarginMode.Isolated)
                                {
                                    swPosition.CanEditLeverage = accountInstrument.IsolatedMarginLeverageAdjustmentLevel != AdjustmentLevel.None;
                                }
                            }
                        }
                    }

                    if (userDataUpdate.BalanceAndPositionUpdate.Positions.Count > 0)
                    {
                        await NotifyPositionsChanged();
                    }

                    // The account instrument update is published after the position notification
                    // for this event.
                    if (accountInstrumentsChanged)
                    {
                        InvokeAccountInstrumentsUpdatedAndCleanDirtyPOCOs();
                    }
                }
                if (userDataUpdate.OrderUpdate != null)
                {
                    Binance_Futures_Order_Update bfo = userDataUpdate.OrderUpdate;
                    ExchangeInstrumentKind exchangeinstrumentKind = ExchangeInstrumentKind.CoinMarginedFuture;

                    // Orders are keyed by the numeric order id as text. Fills below use the trade
                    // id, so several fills can belong to one order.
                    string key = bfo.OrderId.ToString();

                    if (!_orders.TryGetValue(key, out SWOrder swOrder))
                    {
                        swOrder = GetNewSWOrder(key);
                        swOrder.ClientOrderId = bfo.ClientOrderId?.ToString();
                        swOrder.SymbolExchange = bfo.Symbol;

                        // Input is trimmed and case is ignored; any value other than LONG or SHORT
                        // is treated as net.
                        switch (bfo.PositionSide.ToUpper().Trim())
                        {
                            case "LONG":
                                swOrder.PositionSide = PositionSide.Long;
                                break;

                            case "SHORT":
                                swOrder.PositionSide = PositionSide.Short;
                                break;

                            default:
                                swOrder.PositionSide = PositionSide.Net;
                                break;
                        }

                        UniqueExchangeSymbol uniqueExchangeSymbol = new UniqueExchangeSymbol(swOrder.SymbolExchange, exchangeinstrumentKind);
                        // If the instrument is unknown, the order is not stored and the rest of
                        // this event, including any fill, is skipped.
                        if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument swInstrument))
                        {
                            await Logger.LogWarningMessageOnce($"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Exchange {ExchangeName.Binance}");
                            continue;
                        }

                        swOrder.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;

                        swOrder.InstrumentHashCode = swInstrument.HashCode;
                        swOrder.SymbolSW = swInstrument.SymbolSW;
                        swOrder.BaseCurrency = swInstrument.BaseCurrency;
                        swOrder.QuoteCurrency = swInstrument.QuoteCurrency;
                        swOrder.SettlementCurrency = swInstrument.SettlementCurrency;
                        swOrder.ExpiryDateTime = swInstrument.ExpiryDateTime;
                        swOrder.InstrumentKind = swInstrument.InstrumentKind;
                        swOrder.ExchangeInstrumentKind = exchangeinstrumentKind;
                        swOrder.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
                        // Both times come from the event's trade time, in milliseconds since the
                        // Unix epoch.
                        swOrder.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromMilliseconds(bfo.OrderTradeTime);
                        swOrder.TimeReceivedAsReportedByExchange = TimeUtils.DateTimeFromMilliseconds(bfo.OrderTradeTime);

                        AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);

                        _orders.TryAdd(key, swOrder);
                    }

                    // The transaction time decides whether this event is newer than what the order
                    // already holds, so stale events leave the order untouched.
                    if (await ShouldUpdateSWOrderBasedOnExchangeUpdateTime(userDataUpdate.TransactionTime, swOrder, false))
                    {
                        swOrder.Tag = bfo;
                        // Algo and bot links are parsed from the client order id only once per
                        // order.
                        if (swOrder.ExecutionAlgoOrder == null)
                        {
                            (swOrder.ExecutionAlgoOrder, swOrder.BotOrder) = ExtractAlgoAndBotOrderFromClientOrderId(swOrder.ClientOrderId);
                        }

                        // With no quantity the rest of the event is skipped. A newly created order
                        // stays in _orders with only its static fields and no notification.
                        if (bfo.OriginalQuantity == null)
                        {
                            await Logger.LogWarningMessageOnce($"Unable to obtain the Quantity from {bfo.Symbol} for an order on Exchange {Key.ExchangeName}. This order will not be shown.", bfo);
                            continue;
                        }

                        swOrder.Price = bfo.OriginalPrice;

                        swOrder.OrderStateString = bfo.OrderStatus;
                        swOrder.TimeInForceString = bfo.OriginalOrderType;

                        swOrder.OrderType = await GetOrderType(bfo.OrderType);
                        swOrder.OrderState = await GetOrderState(bfo.OrderStatus);
                        swOrder.TimeInForce = await GetTimeInForce(bfo.TimeInForce);
                        // Market and limit orders always use last price. Other types take the
                        // trigger reference from the stop price working type.
                        swOrder.TriggerReferencePrice = swOrder.OrderType == OrderType.Market || swOrder.OrderType == OrderType.Limit ? TriggerReferencePrice.LastPrice : await GetTriggerReference(bfo.StopPriceWorkingType);
                        // A time in force of GTX marks the order as post-only.
                        swOrder.PostOnly = bfo.TimeInForce == "GTX";
                        swOrder.ReduceOnly = bfo.ReduceOnly;

                        // Price depends on type. Stop limits show the stop price. Trailing stops
                        // show the activation price, store the callback rate as the trigger
                        // offset, and have no trigger price. All others show the original price
                        // with the stop price as trigger.
                        if (swOrder.OrderType == OrderType.StopLimit || swOrder.OrderType == OrderType.StopLossLimit)
                        {
                            swOrder.Price = bfo.StopPrice;
                        }
                        else if (swOrder.OrderType == OrderType.TrailingStop)
                        {
                            swOrder.Price = bfo.ActivationPrice;
                            swOrder.TriggerOffsetPercentage = bfo.CallbackRate;
                            swOrder.TriggerPrice = null;
                        }
                        else
                        {
                            swOrder.Price = bfo.OriginalPrice;
                            swOrder.TriggerPrice = bfo.StopPrice ?? null;
                        }

                        // The side flag lets the quantity helpers apply the sell sign to both the
                        // order and filled quantities.
                        bool isSellOrder = bfo.Side == "SELL";

                        swOrder.UpdateQuantity(isSellOrder, bfo.OriginalQuantity);
                        swOrder.UpdateFilledQuantity(isSellOrder, bfo.OrderFilledAccumulatedQuantity);


                        await swOrder.UpdateFilledQuantityQuoteAndAveragePrice(Bob, isSellOrder, null, bfo.AveragePrice, CurrencyConverter);

                        // An empty commission asset keeps the previous fee currency, and a null
                        // commission adds nothing.
                        if (!string.IsNullOrEmpty(bfo.CommissionAsset))
                        {
                            swOrder.ExchangeFeeCurrency = bfo.CommissionAsset;
                        }

                        if (bfo.Commission != null)
                        {
                            swOrder.AddExchangeFee(bfo.Commission.Value);
                        }
                        // Orders are notified for each accepted event, unlike fills, which are
                        // batched until the end of the method.
                        await NotifyOrdersChanged();

                        //Fill
                        if (bfo.ExecutionType?.ToLower() == "trade")
                        {
                            string key1 = bfo.TradeId.ToString();

                            if (!_fills.TryGetValue(key1, out SWFill swFill))
                            {
                                swFill = GetNewSWFill(key1);
                                swFill.SourceGuid = swOrder.SourceGuid;
                                swFill.ExchangeName = PrivateExchange.ExchangeName;
                                swFill.ExchangeInstrumentKind = exchangeinstrumentKind;
                                swFill.OrderId = bfo.OrderId.ToString();
                                swFill.ClientOrderId = bfo.ClientOrderId ?? "";
                                swFill.SymbolExchange = bfo.Symbol;
                                swFill.SymbolSW = swOrder.SymbolSW;
                                swFill.QuantityExchangeUnit = swOrder.QuantityExchangeUnit;
                                swFill.ExecutionTimeUTC = TimeUtils.DateTimeFromMilliseconds(bfo.OrderTradeTime);
                                swFill.IsMaker = bfo.Maker;
                                swFill.Tag = bfo;

                                if (bfo.LastFilledPrice != null)
                                {
                                    swFill.Price = bfo.LastFilledPrice.Value;
                                }
                                if (bfo.OrderLastFilledQuantity != null)
                                {
                                    // Same sign convention as the USDT path: buys positive and
                                    // sells negative. A null last quantity leaves the quantity the
                                    // new fill had.
                                    swFill.FilledQuantity = Math.Abs(bfo.OrderLastFilledQuantity.Value);
                                }
                                if (bfo.Side.ToUpper() == "SELL")
                                {
                                    swFill.FilledQuantity *= -1;
                                }

                                // If another path added this trade id in the meantime, TryAdd
                                // fails and the fill is not notified twice.
                                if (_fills.TryAdd(key1, swFill))
                                {
                                    swFills.Add(swFill);
                                }
                            }
                        }
                    }
                }
            }

            // All new fills from the batch go out in one notification.
            if (swFills.Count > 0)
            {
                await NotifyFills(swFills);
            }

            // Queued after every batch that is processed, so margin amounts are recalculated once
            // the positions and balances above have changed.
            await _bufferMarginAdjustments.Enqueue(EmptyBufferType.Empty);
        }
    }
}
