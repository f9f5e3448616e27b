/*
 * Applies Binance USDT-margined futures user-data updates to the exchange's shared in-memory
 * balances, positions, orders and fills, and keeps open positions' prices and open interest
 * current from SW feeds. For each update the handler creates any missing balance, position or
 * order entry and stores it in its dictionary. It writes the new values only when an update-time
 * check allows it, then raises a change notification for that category. When a position's quantity
 * moves from zero to non-zero it subscribes the price and trade-metadata callbacks below, and when
 * it returns to zero it unsubscribes them. The callbacks then refresh the same position objects.
 * New fills from the whole batch are announced once at the end, after an entry is queued on the
 * margin-adjustment buffer.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Binance
{
    public partial class BinanceSWExchange : SWExchangeBase
    {


        /// <summary>
        /// Walks the batch in order, and one update can carry both a balance-and-position part and
        /// an order part. The fills list covers the whole batch. A `continue` inside the order
        /// block applies to this outer loop, so it skips the rest of that update.
        /// </summary>
        private async Task OnUSDTMarginedUserDataUpdates(List<Binance_USDT_Margined_User_Data_Update> userDataUpdates)
        {
            // Once the exchange info is disposed, nothing is written and no notifications or
            // buffer entries are produced.
            if (_swExchangeInfo.IsDisposed)
            {
                return;
            }
            var fills = new List<SWFill>();
            foreach (var userDataUpdate in userDataUpdates)
            {
                if (userDataUpdate.BalanceAndPositionUpdate != null)
                {
                    foreach (var uBal in userDataUpdate.BalanceAndPositionUpdate.Balances)
                    {
                        // A balance without a wallet balance is skipped before lookup, so no entry
                        // is ever created for it.
                        if(uBal.WalletBalance == null)
                        {
                            continue;
                        }

                        // The third key part is empty here, so each asset maps to exactly one
                        // USDT-margined futures balance.
                        var key = GetBalanceKey(ExchangeInstrumentKind.USDTMarginedFuture, uBal.Asset, "");
                        SWBalance swBalance;
                        if (!_balances.TryGetValue(key, out swBalance))
                        {
                            // A new balance gets its base and display currencies and its
                            // instrument kind before it is added, so readers of the dictionary
                            // never see it half-initialised.
                            swBalance = GetNewSWBalance(key);
                            SetBaseCurrencyOnSWBalance(swBalance, uBal.Asset);
                            await SetSWBalanceDisplayBaseCurrency(swBalance, false);
                            swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture;
                            _balances.TryAdd(key, swBalance);
                        }
                        // The update's single TransactionTime is used as the update time for every
                        // balance in it.
                        if (await ShouldUpdateSWBalanceBasedOnExchangeUpdateTime(userDataUpdate.TransactionTime, swBalance, false))
                        {
                            swBalance.Tag = uBal;
                            swBalance.BaseCurrency_WalletBalance = uBal.WalletBalance ?? decimal.Zero; 
                        }
                    }
                    // This fires whenever the update listed any balances, even if all of them were
                    // skipped or rejected by the time check.
                    if (userDataUpdate.BalanceAndPositionUpdate.Balances.Count > 0)
                    {
                        await NotifyBalancesChanged();
                    }
                    foreach (var p in userDataUpdate.BalanceAndPositionUpdate.Positions)
                    {
                        var positionSide = GetPositionSide(p.PositionSide);
                        var exchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture;
                        var uniqueExchangeSymbol = new UniqueExchangeSymbol(p.Symbol, exchangeInstrumentKind);

                        // A symbol that does not resolve to an account instrument is logged once
                        // and skipped. The other positions in the update are still processed.
                        if (!GetAccountInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out var accountInstrument))
                        {
                            // string tradeable instrument sent to exchange did not match known symbols on this exchange
                            if (_swExchangeInfo.IsDisposed)
                            {
                                return;
                            }
                            // The method returned above if the exchange info was disposed while
                            // resolving, which also abandons the remaining updates and the final
                            // fill notification.
                            await Logger.LogWarningMessageOnce("Unable to look up AccountInstrument from symbolExchange " + uniqueExchangeSymbol.SymbolExchange +
                                                " for exchangeInstrumentKind " + exchangeInstrumentKind +
                                                " on " + Key.ExchangeName + ". This position will not be shown.", p);
                            continue;
                        }

                        // Any margin type other than ISOLATED, in any letter case, is treated as
                        // cross.
                        var marginMode = p.MarginType.ToUpper() == "ISOLATED" ? MarginMode.Isolated : MarginMode.Cross;
                        // Side and margin mode are part of the key. For example, a long isolated
                        // position and a long cross position on the same symbol are tracked as two
                        // separate positions.
                        var positionKey = GetPositionKey(accountInstrument, positionSide, marginMode);
                        if (!_positions.TryGetValue(positionKey, out var swPosition))
                        {
                            // A new position is built from the account instrument, with quantity
                            // measured in the base currency and Delta and Multiplier fixed at one.
                            swPosition = GetNewSWPosition(positionKey);
                            swPosition.InstrumentHashCode = accountInstrument.HashCode;
                            swPosition.Id = positionKey;
                            swPosition.ExchangeInstrumentKind = exchangeInstrumentKind;
                            swPosition.SymbolExchange = p.Symbol;
                            swPosition.SymbolSW = accountInstrument.SymbolSW;
                            swPosition.InstrumentKind = accountInstrument.InstrumentKind;
                            swPosition.BaseCurrency = accountInstrument.BaseCurrency;
                            swPosition.SWDisplayBaseCurrency = accountInstrument.SWDisplayBaseCurrency;
                            swPosition.QuantityExchangeUnit = swPosition.BaseCurrency;
                            swPosition.QuoteCurrency = accountInstrument.QuoteCurrency;
                            swPosition.ExposureCurrency = accountInstrument.GetExposureCurrency();
                            swPosition.SettlementCurrency = accountInstrument.SettlementCurrency;
                            swPosition.ExpiryDateTime = accountInstrument.ExpiryDateTime;
                            swPosition.PositionSide = positionSide;
                            swPosition.Delta = decimal.One;
                            swPosition.Multiplier = decimal.One;
                            _positions.TryAdd(positionKey, swPosition);
                        }
                        // A null time is passed here, unlike the balance and order paths, which
                        // pass the update's TransactionTime.
                        if (await ShouldUpdateSWPositionBasedOnSWUpdateTime(null, swPosition, false))
                        {
                            swPosition.Tag = p;
                            // The Tag is already set at this point, but a missing amount leaves
                            // every other field of the position unchanged.
                            if (p.PositionAmount == null)
                            {
                                await Logger.LogWarningMessageOnce("Unable to obtain QuantityExchange for position " + p.Symbol + " on Exchange " + Key.ExchangeName + ". This position will not be shown.", p);
                                continue;
                            }
                            // The old quantity is kept so the zero-crossing check below can tell
                            // when the position opens or closes.
                            var prevQty = swPosition.QuantityExchange;
                            swPosition.QuantityExchange = p.PositionAmount.Value;
                            swPosition.EntryQuantityBaseCurrency = swPosition.QuantityExchange;
                            // When the entry price is missing, the quantity has already been
                            // updated, but the subscriptions, margin and PnL steps are skipped.
                            if (p.EntryPrice == null)
                            {
                                await Logger.LogWarningMessageOnce("Unable to obtain EntryPrice for position " + p.Symbol + " on Exchange " + Key.ExchangeName + ". This position will not be shown.", p);
                                continue;
                            }
                            // The value is signed. For example, a quantity of -2 at an entry price
                            // of 30000 gives -60000.
                            swPosition.EntryQuantityQuoteCurrency = swPosition.QuantityExchange * p.EntryPrice.Value;
                            swPosition.ExposureBaseCurrency = swPosition.EntryQuantityBaseCurrency;

                            // Subscriptions change only when the quantity crosses zero. A move
                            // such as 1 to 3, or 3 to -1, leaves them as they are.
                            if (prevQty == decimal.Zero && swPosition.QuantityExchange != decimal.Zero)
                            {
                                await this.Bob.SubscribeToSWPrices(SWSubscribeType.Subscribe, swPosition.SymbolSW, OnUSDTMarginedSWPrice);
                                await this.Bob.SubscribeToSWTradeMetadata(SWSubscribeType.Subscribe, swPosition.SymbolSW, OnUSDTMarginedSWTradeMetadata);
                            }
                            else if (prevQty != decimal.Zero && swPosition.QuantityExchange == decimal.Zero)
                            {
                                await this.Bob.SubscribeToSWPrices(SWSubscribeType.UnSubscribe, swPosition.SymbolSW, OnUSDTMarginedSWPrice);
                                await this.Bob.SubscribeToSWTradeMetadata(SWSubscribeType.UnSubscribe, swPosition.SymbolSW, OnUSDTMarginedSWTradeMetadata);
                            }

                            swPosition.MarginMode = marginMode;
                            // An isolated position keeps its previous margin total when
                            // IsolatedWallet is absent. A cross position copies
                            // MarginInitialSettlementCurrency, which this method never sets.
                            if (swPosition.MarginMode == MarginMode.Isolated)
                            {
                                if (p.IsolatedWallet.HasValue)
                                {
                                    swPosition.MarginTotalSettlementCurrency = p.IsolatedWallet.Value;
                                }
                            }
                            else
                            {
                                swPosition.MarginTotalSettlementCurrency = swPosition.MarginInitialSettlementCurrency;
                            }

                            swPosition.EntryPriceQuoteCurrency = p.EntryPrice.Value;
                            // Mark, last and liquidation prices are cleared here. The price
                            // callback fills in mark and last again on its next tick.
                            swPosition.MarkPriceQuoteCurrency = null;
                            swPosition.LastPriceQuoteCurrency = null;
                            swPosition.LiquidationPriceQuoteCurrency = null;
                            swPosition.UnrealisedPnLSettlementCurrency = p.UnrealizedPnL;
                            // Realised PnL is fixed at zero here, so total PnL equals the
                            // unrealised PnL reported by the exchange.
                            swPosition.RealisedPnLSettlementCurrency = decimal.Zero;
                            swPosition.TotalPnLSettlementCurrency = swPosition.UnrealisedPnLSettlementCurrency + swPosition.RealisedPnLSettlementCurrency;

                            // Leverage is editable only if the instrument allows adjustment for
                            // the position's own margin mode.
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
                    if(userDataUpdate.BalanceAndPositionUpdate.Positions.Count > 0)
                    {
                        await NotifyPositionsChanged();
                    }
                }

                if (userDataUpdate.OrderUpdate != null)
                {
                    var bfo = userDataUpdate.OrderUpdate;
                    var exchangeinstrumentkind = ExchangeInstrumentKind.USDTMarginedFuture;
                    // Orders are keyed by the exchange order id as text, so later updates for the
                    // same order find this entry.
                    var key = bfo.OrderId.ToString();
                    if (!_orders.TryGetValue(key, out var swOrder))
                    {
                        swOrder = GetNewSWOrder(key);
                        swOrder.ClientOrderId = bfo.ClientOrderId?.ToString();

                        swOrder.SymbolExchange = bfo.Symbol;
                        swOrder.PositionSide = GetPositionSide(bfo.PositionSide);

                        // The creation time and the exchange-reported receive time are both taken
                        // from the first update's trade time, in milliseconds.
                        swOrder.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromMilliseconds(bfo.OrderTradeTime);
                        swOrder.TimeReceivedAsReportedByExchange = swOrder.ExchangeOrPOCOCreationTimeUTC;

                        var uniqueExchangeSymbol = new UniqueExchangeSymbol(swOrder.SymbolExchange, exchangeinstrumentkind);
                        // If the instrument is unknown, the order is never added and the rest of
                        // this update is skipped. A later update with the same order id will try
                        // the lookup again.
                        if (!this.Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out var swInstrument))
                        {
                            await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + uniqueExchangeSymbol + " on Exchange " + ExchangeName.Binance, null);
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
                        swOrder.ExchangeInstrumentKind = exchangeinstrumentkind;

                        // This runs before the order is added, so any source information derived
                        // from the client order id is present when the order first becomes
                        // visible.
                        AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);

                        _orders.TryAdd(key, swOrder);
                    }

                    // Fields are refreshed only when the update-time check accepts this update's
                    // TransactionTime.
                    if (await ShouldUpdateSWOrderBasedOnExchangeUpdateTime(userDataUpdate.TransactionTime, swOrder, false))
                    {
                        swOrder.Tag = bfo;

                        // The algo and bot orders are derived from the client order id only once,
                        // while the order has none yet.
                        if (swOrder.ExecutionAlgoOrder == null)
                        {
                            var (executionAlgoOrder, botOrder) = ExtractAlgoAndBotOrderFromClientOrderId(swOrder.ClientOrderId);
                            swOrder.ExecutionAlgoOrder = executionAlgoOrder;
                            swOrder.BotOrder = botOrder;
                        }
                        swOrder.QuantityExchangeUnit = swOrder.BaseCurrency;
                        swOrder.OrderStateString = bfo.OrderStatus;
                        swOrder.TimeInForceString = bfo.TimeInForce;
                        swOrder.OrderType = await GetOrderType(bfo.OrderType);
                        swOrder.OrderState = await GetOrderState(bfo.OrderStatus);
                        swOrder.TimeInForce = await GetTimeInForce(bfo.TimeInForce);
                        // Only orders that are neither market nor limit take their trigger
                        // reference from the stop-price working type. Market and limit orders are
                        // set to LastPrice.
                        swOrder.TriggerReferencePrice = swOrder.OrderType != OrderType.Market && swOrder.OrderType != OrderType.Limit ?
                                                         await GetTriggerReference(bfo.StopPriceWorkingType) : TriggerReferencePrice.LastPrice;
                        // The GTX time-in-force string is what marks an order as post-only.
                        swOrder.PostOnly = bfo.TimeInForce == "GTX";
                        swOrder.ReduceOnly = bfo.ReduceOnly;

                        // For stop-market orders the stop price is shown as the order price.
                        // Trailing stops use the activation price and callback rate and have no
                        // fixed trigger.
                        if (swOrder.OrderType == OrderType.StopLossMarket)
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

                        // The isSell flag is passed to the quantity helpers so they can apply the
                        // sell direction to the quantities.
                        var isSell = bfo.Side == "SELL";
                        swOrder.UpdateQuantity(isSell, bfo.OriginalQuantity);
                        swOrder.UpdateFilledQuantity(isSell, bfo.OrderFilledAccumulatedQuantity);
                        await swOrder.UpdateFilledQuantityQuoteAndAveragePrice(this.Bob, isSell, null, bfo.AveragePrice, CurrencyConverter);

                        // An empty commission asset leaves the fee currency as it was.
                        if (!string.IsNullOrEmpty(bfo.CommissionAsset))
                        {
                            swOrder.ExchangeFeeCurrency = bfo.CommissionAsset;
                        }

                        if (bfo.Commission != null)
                        {
                            // This is called for every accepted update that carries a commission.
                            swOrder.AddExchangeFee(bfo.Commission.Value);
                        }

                        // Orders are notified once per accepted order update, while fills are
                        // collected and notified once per batch.
                        await NotifyOrdersChanged();

                        // Only a trade execution type, in any letter case, produces a fill. Fills
                        // are keyed by trade id, so a repeated trade id is ignored.
                        if (bfo.ExecutionType?.ToLower() == "trade")
                        {
                            var fillId = bfo.TradeId.ToString();
                            if (!_fills.TryGetValue(fillId, out var fill)) //Fill event with the given FillId not found
                            {
                                fill = GetNewSWFill(fillId);
                                fill.SourceGuid = swOrder.SourceGuid;
                                fill.ExchangeName = this.PrivateExchange.ExchangeName;
                                fill.ExchangeInstrumentKind = exchangeinstrumentkind;
                                fill.OrderId = bfo.OrderId.ToString();
                                fill.ClientOrderId = bfo.ClientOrderId ?? "";
                                fill.SymbolExchange = bfo.Symbol;
                                fill.SymbolSW = swOrder.SymbolSW;
                                fill.QuantityExchangeUnit = swOrder.QuantityExchangeUnit;

                                fill.ExecutionTimeUTC = TimeUtils.DateTimeFromMilliseconds(bfo.OrderTradeTime);
                                fill.IsMaker = bfo.Maker;
                                fill.Tag = bfo;

                                if (bfo.LastFilledPrice.HasValue)
                                {
                                    fill.Price = bfo.LastFilledPrice.Value;
                                }

                                if (bfo.OrderLastFilledQuantity.HasValue)
                                {
                                    // The absolute value is taken first and the sign is applied
                                    // below. For example, 0.5 filled on a SELL is stored as -0.5.
                                    fill.FilledQuantity = Math.Abs(bfo.OrderLastFilledQuantity.Value);
                                }

                                if (bfo.Side.ToUpper() == "SELL")
                                {
                                    fill.FilledQuantity *= -1;
                                }

                                // Only fills that were actually added to the dictionary go into
                                // the batch list, so a duplicate is never announced twice.
                                if (_fills.TryAdd(fillId, fill))
                                {
                                    fills.Add(fill);
                                }
                            }
                        }
                    }
                }
            }

            // An Empty marker is queued once per processed batch, whether or not anything changed.
            await _bufferMarginAdjustments.Enqueue(EmptyBufferType.Empty);
            if (fills.Count > 0)
            {
                await NotifyFills(fills);
            }
        }


        /// <summary>
        /// Price-feed callback, subscribed while a position is non-zero. It ignores symbols with no
        /// SW instrument and updates every USDT-margined position of that instrument.
        /// </summary>
        protected async Task OnUSDTMarginedSWPrice(SWPriceDTO swPrice)
        {
            if(!this.Bob.TryGetSWInstrumentInternal(swPrice.SymbolSW, out var instrument))
            {
                return;
            }

            var isDirty = false;
            foreach (var swPosition in GetPositionsForSymbolAndKind(instrument.SymbolSW, ExchangeInstrumentKind.USDTMarginedFuture))
            {
                if(swPrice.MarkPrice != null)
                {
                    if(swPosition.MarkPriceQuoteCurrency != swPrice.MarkPrice)
                    {
                        isDirty = true;
                        swPosition.MarkPriceQuoteCurrency = swPrice.MarkPrice.Value;
                        // Unrealised PnL is recomputed as (mark minus entry) times quantity. For
                        // example, an entry of 100, a mark of 105 and a quantity of -2 give -10.
                        // Total PnL is not recalculated here.
                        swPosition.UnrealisedPnLSettlementCurrency = (swPrice.MarkPrice - swPosition.EntryPriceQuoteCurrency) * swPosition.QuantityExchange;
                    }
                }
                if (swPrice.LastPrice != null)
                {
                    if (swPosition.LastPriceQuoteCurrency != swPrice.LastPrice)
                    {
                        isDirty = true;
                        swPosition.LastPriceQuoteCurrency = swPrice.LastPrice.Value;
                    }
                }
            }
            // Positions are notified only once per price, and only if a mark or last price
            // actually changed.
            if(isDirty)
            {
                await NotifyPositionsChanged();
            }
        }

        /// <summary>
        /// Trade-metadata callback, subscribed together with the price callback. It copies open
        /// interest onto each matching position when the value differs and notifies once if any
        /// position changed.
        /// </summary>
        private async Task OnUSDTMarginedSWTradeMetadata(SWTradeMetadatumDTO tradeMetadatum)
        {
            if (!this.Bob.TryGetSWInstrumentInternal(tradeMetadatum.SymbolSW, out var instrument))
            {
                return;
            }

            var isDirty = false;
            foreach (var swPosition in GetPositionsForSymbolAndKind(instrument.SymbolSW, ExchangeInstrumentKind.USDTMarginedFuture))
            {
                if (tradeMetadatum.OpenInterestInDefaultCurrency != null)
                {
                    if (swPosition.InstrumentOpenInterest != tradeMetadatum.OpenInterestInDefaultCurrency)
                    {
                        isDirty = true;
                        swPosition.InstrumentOpenInterest = tradeMetadatum.OpenInterestInDefaultCurrency.Value;
                    }
                }
            }
            if (isDirty)
            {
                await NotifyPositionsChanged();
            }
        }
    }
}
