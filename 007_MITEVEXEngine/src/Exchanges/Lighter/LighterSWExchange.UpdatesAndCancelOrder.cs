/*
 * Turns Lighter account snapshots into the engine's shared position and order caches, and cancels
 * orders on the exchange. UpdatePositions and UpdateOrders look up or create an entry in
 * _positions or _orders, skip updates the base-class time checks reject, overwrite fields from the
 * exchange record, optionally reconcile entries missing from the batch, and then notify listeners.
 * Client order ids pack an order creation source above a 20-bit random part, so
 * CreateClientOrderId must stay in step with GetOrderCreationSourceFromClientOrderId and the two
 * helpers that read the source back. CancelOrder resolves the cached order to a market index and
 * order index, sends the cancel, checks the transaction result, and waits for the cache to show
 * the cancellation before reporting.
 */
using MessagePack;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.DTO;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.Metrics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.Lighter
{
    public partial class LighterSWExchange : SWExchangeBase
    {
        #region UpdatePositions

        /// <summary>
        /// Applies one batch of Lighter positions at the given timestamp; with enforceRecon, cached
        /// positions absent from the batch are handed to reconciliation, which may set them to
        /// zero.
        /// </summary>
        private async Task UpdatePositions(List<LighterPosition> positionsUpdate, long timestamp, bool enforceRecon = false)
        {
            // InitialMarginFraction is read as a percentage, so dividing by 100 turns it into a
            // fraction of the position value.
            int percentToFractionDivisor = 100;

            ExchangeInstrumentKind exchangeInstrumentKind = ExchangeInstrumentKind.PerpetualSwap;

            // Collects the key of each position that got past the validation checks, so
            // reconciliation can tell which cached positions the batch did not mention.
            HashSet<string> positionKeysInUpdate = new HashSet<string>();

            foreach (LighterPosition position in positionsUpdate) // position exists only if it has a position
            {
                // A record missing size, value or entry price, or with a sign other than 1 or -1,
                // is logged once and skipped, so its cached position keeps its previous values.
                if (position.Position == null)
                {
                    await Logger.LogWarningMessageOnce($"Missing Position size for position {position.Symbol} on Exchange {Key.ExchangeName}. This position will not be shown.", position);
                    continue;
                }

                if (position.PositionValue == null)
                {
                    await Logger.LogWarningMessageOnce($"Missing PositionValue for position {position.Symbol} on Exchange {Key.ExchangeName}. This position will not be shown.", position);
                    continue;
                }

                if (position.AvgEntryPrice == null)
                {
                    await Logger.LogWarningMessageOnce($"Missing AvgEntryPrice for position {position.Symbol} on Exchange {Key.ExchangeName}. This position will not be shown.", position);
                    continue;
                }

                if (!(position.Sign == 1 || position.Sign == -1))
                {
                    await Logger.LogWarningMessageOnce($"Unexpected Sign \"{position.Sign}\" for position {position.Symbol} on Exchange {Key.ExchangeName}. This position will not be shown.", position);
                    continue;
                }

                // Lighter positions are always treated as one-way, so the side is fixed to Net and
                // only the margin mode varies the key.
                PositionSide positionSide = PositionSide.Net;
                MarginMode marginMode = GetMarginMode(position.MarginMode);

                // Only set when an initial margin fraction is present; it is used to push the
                // leverage setting, not stored on the position.
                decimal? leverage = null;

                UniqueExchangeSymbol uniqueExchangeSymbol = new UniqueExchangeSymbol(position.Symbol, exchangeInstrumentKind);
                if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out var swInstrument))
                {
                    await Logger.LogWarningMessageOnce($"Unable to retrieve SWInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} for a position on {PrivateExchange.ExchangeName}. This position will not be shown.");
                    continue;
                }

                // The key combines symbol, instrument kind, side and margin mode, so the same
                // symbol under a different margin mode becomes a separate cached position.
                string positionKey = GetPositionKey(swInstrument.SymbolSW, exchangeInstrumentKind, positionSide, marginMode);
                positionKeysInUpdate.Add(positionKey);

                // A new position is filled with static instrument data and added to the cache
                // before the time check, so it stays cached even if this update is then rejected
                // as stale.
                if (!_positions.TryGetValue(positionKey, out var swPosition))
                {
                    swPosition = GetNewSWPosition(positionKey);
                    swPosition.Id = positionKey;
                    swPosition.ExchangeName = swInstrument.ExchangeName;
                    swPosition.InstrumentHashCode = swInstrument.HashCode;
                    swPosition.ExchangeInstrumentKind = exchangeInstrumentKind;
                    swPosition.SymbolSW = swInstrument.SymbolSW;
                    swPosition.SymbolExchange = swInstrument.SymbolExchange;
                    swPosition.InstrumentKind = swInstrument.InstrumentKind;
                    swPosition.BaseCurrency = swInstrument.BaseCurrency;
                    swPosition.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                    swPosition.QuoteCurrency = swInstrument.QuoteCurrency;
                    swPosition.SettlementCurrency = swInstrument.SettlementCurrency;
                    swPosition.PositionSide = positionSide;
                    swPosition.Multiplier = swInstrument.Multiplier ?? 0;
                    swPosition.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
                    swPosition.ExpiryDateTime = swInstrument.ExpiryDateTime;
                    swPosition.ExposureCurrency = swInstrument.GetExposureCurrency();

                    _ = _positions.TryAdd(positionKey, swPosition);
                }

                // One stale position turns reconciliation off for the rest of the batch, since a
                // batch that is partly older than the cache cannot safely zero missing positions.
                if (!await ShouldUpdateSWPositionBasedOnExchangeUpdateTime(timestamp, swPosition))
                {
                    enforceRecon = false;
                    continue;
                }

                swPosition.Tag = position;

                var quantityBefore = swPosition.QuantityExchange;
                swPosition.Delta = 1m;
                // The unsigned size times the sign gives a signed quantity; a short of 2 arrives
                // as Position 2 and Sign -1 and is stored as -2.
                swPosition.QuantityExchange = position.Sign * position.Position.Value;
                swPosition.EntryQuantityBaseCurrency = position.Sign * position.Position.Value;
                swPosition.ExposureBaseCurrency = position.Sign * position.Position.Value;
                // Quote exposure has the opposite sign to the base exposure, so a long with value
                // 5000 gives -5000 in quote.
                swPosition.ExposureQuoteCurrency = -position.Sign * position.PositionValue.Value;
                swPosition.EntryPriceQuoteCurrency = position.AvgEntryPrice.Value;
                swPosition.EntryQuantityQuoteCurrency = swPosition.EntryQuantityBaseCurrency * swPosition.EntryPriceQuoteCurrency;
                swPosition.LiquidationPriceQuoteCurrency = position.LiquidationPrice;
                swPosition.UnrealisedPnLSettlementCurrency = position.UnrealizedPnl;
                // Funding paid out is folded into realised PnL, and a missing value on either side
                // counts as zero.
                swPosition.RealisedPnLSettlementCurrency = (position.RealizedPnl ?? 0) + (position.TotalFundingPaidOut ?? 0);
                swPosition.TotalPnLSettlementCurrency = swPosition.UnrealisedPnLSettlementCurrency + swPosition.RealisedPnLSettlementCurrency;
                swPosition.MarginMode = marginMode;

                // Pushes the observed margin mode into the instrument settings so they follow the
                // exchange.
                await TryUpdateMarginMode(new UniqueExchangeSymbol(swPosition.SymbolExchange, swPosition.ExchangeInstrumentKind), swPosition.MarginMode);

                swPosition.CanAdjustMargin = swPosition.MarginMode == MarginMode.Isolated;

                // Example: InitialMarginFraction 20 and PositionValue 5000 give initial margin 20
                // * 5000 / 100 = 1000 and leverage round(100 / 20) = 5; zero is skipped to avoid
                // dividing by it.
                if (position.InitialMarginFraction != null && position.InitialMarginFraction != 0)
                {
                    swPosition.MarginInitialSettlementCurrency = (position.InitialMarginFraction * position.PositionValue) / percentToFractionDivisor;

                    const decimal percentOfAllocatedMarginLeft = 100m;
                    leverage = Math.Round(percentOfAllocatedMarginLeft / position.InitialMarginFraction.Value, 0);

                    await TryUpdateLeverage(new UniqueExchangeSymbol(swPosition.SymbolExchange, swPosition.ExchangeInstrumentKind), leverage);
                }

                // For isolated positions leverage is value over allocated margin plus total PnL:
                // value 1000, margin 200 and PnL 50 give 1000 / 250 = 4; a zero denominator leaves
                // the previous leverage in place.
                if (swPosition.MarginMode == MarginMode.Isolated)
                {
                    swPosition.MarginTotalSettlementCurrency = position.AllocatedMargin;
                    if (swPosition.MarginTotalSettlementCurrency + swPosition.TotalPnLSettlementCurrency != 0)
                    {
                        swPosition.Leverage = position.PositionValue / (swPosition.MarginTotalSettlementCurrency + swPosition.TotalPnLSettlementCurrency);
                    }
                }

                // Price and trade metadata subscriptions follow the position: subscribe when the
                // quantity moves away from zero and unsubscribe when it returns to zero, so the
                // callbacks only run for open positions.
                if (quantityBefore == 0 && swPosition.QuantityExchange != 0)
                {
                    await Bob.SubscribeToSWPrices(SWSubscribeType.Subscribe, swPosition.SymbolSW, OnSWPrice);
                    await Bob.SubscribeToSWTradeMetadata(SWSubscribeType.Subscribe, swPosition.SymbolSW, OnSWTradeMetadata);
                }
                else if (quantityBefore != 0 && swPosition.QuantityExchange == 0)
                {
                    await Bob.SubscribeToSWPrices(SWSubscribeType.UnSubscribe, swPosition.SymbolSW, OnSWPrice);
                    await Bob.SubscribeToSWTradeMetadata(SWSubscribeType.UnSubscribe, swPosition.SymbolSW, OnSWTradeMetadata);
                }
            }

            // Reconciliation gets the same callbacks so that any position it sets to zero can also
            // be unsubscribed.
            if (enforceRecon)
            {
                // set positions we have that haven't been updated to zero
                await ReconcilePositionsAndSetToZeroIfNecessary(positionKeysInUpdate, exchangeInstrumentKind, this.OnSWPrice, this.OnSWTradeMetadata);
            }

            // Listeners are notified even when every record was skipped.
            await NotifyPositionsChanged();
        }

        #endregion UpdatePositions

        #region UpdateOrders

        /// <summary>
        /// Applies a batch of Lighter orders to _orders; with enforceRecon, cached orders missing
        /// from the batch are looked up again through TryFindInactiveOrder and fed back into this
        /// method.
        /// </summary>
        private async Task UpdateOrders(List<LighterUserOrder> orderUpdates, bool enforceRecon = false)
        {
            List<ExchangeInstrumentKind> exchangeInstrumentKinds = new List<ExchangeInstrumentKind>()
            {
                ExchangeInstrumentKind.PerpetualSwap,
            };

            long secondsToMillisecondsMultiplier = 1000;
            foreach (LighterUserOrder order in orderUpdates)
            {
                // TWAP orders are never cached, but their ids still appear in the set passed to
                // reconciliation below.
                if (order.Type == "twap") 
                {
                    continue;
                }

                // let's add it, if it's new
                if (!_orders.TryGetValue(order.OrderId, out var swOrder))
                {
                    SWInstrument swInstrument = null;
                    // Lighter orders carry a market index rather than a symbol, so the symbol is
                    // resolved through the index map before the instrument lookup; a failure on
                    // either step skips the order.
                    if (_lighterBob.TryGetSymbolExchangeFromMarketIndex(order.MarketIndex, out var symbolExchange))
                    {
                        var uniqueExchangeSymbol = new UniqueExchangeSymbol(symbolExchange, ExchangeInstrumentKind.PerpetualSwap);
                        Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out swInstrument);
                    }

                    if (swInstrument == null)
                    {
                        await Logger.LogWarningMessageOnce($"Unable to retrieve SWInstrument from market index {order.MarketIndex} for an order on {PrivateExchange.ExchangeName}. This order will not be shown.");
                        continue;
                    }

                    swOrder = GetNewSWOrder(order.OrderId);
                    swOrder.SymbolExchange = swInstrument.SymbolExchange;
                    swOrder.PositionSide = PositionSide.Net;
                    swOrder.ClientOrderId = order.ClientOrderId;
                    swOrder.InstrumentKind = swInstrument.InstrumentKind;
                    swOrder.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                    swOrder.SymbolSW = swInstrument.SymbolSW;
                    swOrder.InstrumentHashCode = swInstrument.HashCode;
                    swOrder.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                    swOrder.BaseCurrency = swInstrument.BaseCurrency;
                    swOrder.QuoteCurrency = swInstrument.QuoteCurrency;
                    swOrder.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
                    // Lighter creation and update times are in seconds; creation time is converted
                    // here, and the update time is scaled to milliseconds for the stale check.
                    swOrder.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromSeconds(order.CreatedAt);
                    swOrder.SettlementCurrency = swInstrument.SettlementCurrency;
                    swOrder.ExpiryDateTime = swInstrument.ExpiryDateTime;
                    swOrder.OptionKind = swInstrument.OptionKind;
                    swOrder.StrikePrice = swInstrument.StrikePrice;

                    var algoAndBotOrder = ExtractAlgoAndBotOrderFromClientOrderId(swOrder.ClientOrderId);
                    swOrder.ExecutionAlgoOrder = algoAndBotOrder.IsAlgoOrder;
                    swOrder.BotOrder = algoAndBotOrder.IsBotOrder;

                    // The source is first taken from a known client order id; only if that leaves
                    // None is it decoded from the numeric id layout.
                    AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);
                    if (swOrder.OrderCreationSource == OrderCreationSource.None)
                    {
                        TryAssignOrderCreationSourceFromClientOrderID(swOrder);
                    }

                    _orders.TryAdd(swOrder.Id, swOrder);
                }

                // An order older than the cached one is skipped and turns reconciliation off for
                // the rest of the batch.
                if (!await ShouldUpdateSWOrderBasedOnExchangeUpdateTime(order.UpdatedAt * secondsToMillisecondsMultiplier, swOrder))
                {
                    enforceRecon = false;
                    continue;
                }

                swOrder.Tag = order;
                swOrder.OrderStateString = order.Status;
                swOrder.TimeInForceString = order.TimeInForce;

                swOrder.OrderType = GetOrderType(order);
                swOrder.OrderState = GetOrderState(order.Status);
                swOrder.TimeInForce = GetTimeInForce(order.TimeInForce);
                // Post-only is not a separate field on the Lighter order; it is inferred from the
                // time-in-force string.
                swOrder.PostOnly = order.TimeInForce == "post-only";
                swOrder.ReduceOnly = order.ReduceOnly;

                // Market orders keep whatever price they already had, so the Lighter price field
                // does not overwrite it.
                if (swOrder.OrderType != OrderType.Market)
                {
                    swOrder.Price = order.Price;
                }
                swOrder.TriggerPrice = order.TriggerPrice;

                swOrder.BuySell = order.IsAsk ? BuySell.Sell : BuySell.Buy;
                // The side flag is passed along with each amount so the quantity helpers can apply
                // the sign convention for sells.
                swOrder.UpdateQuantity(order.IsAsk, order.InitialBaseAmount);
                swOrder.UpdateFilledQuantity(order.IsAsk, order.FilledBaseAmount);
                swOrder.UpdateFilledQuantityQuote(order.IsAsk, order.FilledQuoteAmount);

                // Calculate average fill price if we have filled quantity
                if (swOrder.FilledQuantity != 0)
                {
                    // Average price is quote filled over base filled, for example 1500 quote for
                    // 0.5 base gives 3000; the check above avoids dividing by zero.
                    swOrder.UpdateAveragePrice(swOrder.FilledQuantityQuote / swOrder.FilledQuantity);
                }

                // Ensure the order state is "PartFilled" instead of "Filled" if it is filled
                // only partially
                if (swOrder.OrderState == OrderState.Filled)
                {
                    // A terminal filled status with less filled than requested is reported as
                    // PartFilled, for example 0.3 filled of 1.0.
                    if (order.FilledBaseAmount < order.InitialBaseAmount)
                    {
                        swOrder.OrderState = OrderState.PartFilled;
                    }
                }
            }

            if (enforceRecon)
            {
                // All ids in the incoming batch count as seen, including ones skipped above, so
                // only orders absent from the batch are rechecked.
                await ReconcileOrdersAndUpdateIfNecessary(
                                            orderUpdates.Select(x => x.OrderId).ToHashSet(),
                                            exchangeInstrumentKinds,
                                            TryFindInactiveOrder,
                                            UpdateOrders);
            }

            await NotifyOrdersChanged();
        }

        /// <summary>
        /// Decodes the source bits of a numeric client order id and reports whether they belong to
        /// an execution algo and to a bot; a non-numeric id or an invalid source gives nulls
        /// instead of false.
        /// </summary>
        protected override (bool? IsAlgoOrder, bool? IsBotOrder) ExtractAlgoAndBotOrderFromClientOrderId(string clientOrderId)
        {
            if (!long.TryParse(clientOrderId, out var clientOrderIdLong))
            {
                return (null, null);
            }

            var sourceAsOrderCreationSource = GetOrderCreationSourceFromClientOrderId(clientOrderIdLong);
            if (!sourceAsOrderCreationSource.IsValidOrderCreationSource())
            {
                return (null, null);
            }

            // The tuple order is algo first, bot second, matching the declared return type.
            bool isBotOrder = MITEVEX.Engine.Algos.Bots.BotHelpers.OrderCreationSourceWasAnyOfTheBotsInternal(sourceAsOrderCreationSource);
            bool isExecAlgoOrder = _exchangeServicePackage.ExecutionAlgoManager.ExecutionAlgoHelper.OrderCreationSourceWasAnyOfTheAlgos(sourceAsOrderCreationSource);

            return (isExecAlgoOrder, isBotOrder);
        }

        /// <summary>
        /// Leaves the order untouched unless the client order id is numeric and its upper bits
        /// decode to a valid creation source.
        /// </summary>
        private void TryAssignOrderCreationSourceFromClientOrderID(SWOrder swOrder)
        {
            if (!long.TryParse(swOrder.ClientOrderId, out var clientOrderIdLong))
            {
                return;
            }

            var sourceAsOrderCreationSource = GetOrderCreationSourceFromClientOrderId(clientOrderIdLong);
            if (!sourceAsOrderCreationSource.IsValidOrderCreationSource())
            {
                return;
            }

            swOrder.OrderCreationSource = sourceAsOrderCreationSource;
        }

        /// <summary>
        /// Builds a numeric client order id that encodes the creation source, retrying with a new
        /// random part while an active cached order already uses the same id.
        /// </summary>
        private long CreateClientOrderId(OrderCreationSource orderCreationSource)
        {
            // The client order id keeps a random number in its lower 20 bits and the
            // order creation source (28 bits) above it, limited to 48 bits in total.
            // We look for collisions among the active orders.

            bool? collision = null;

            long orderNumber = 0;

            // collision starts as null so the loop body runs at least once; it only checks active
            // orders, so ids of finished orders may be reused.
            while (collision != false)
            {
                long randomPart = Random.Shared.Next(0, 1048576) & 0x000FFFFF; // Take the lower 20 bits for the random part

                // Example: source 3 shifted left by 20 gives 3145728, and OR-ing a random part r
                // in 0 to 1048575 gives 3145728 + r.
                long sourceAsBits = (long)orderCreationSource & 0xFFFFFFF;

                long alteredSourceAsBits = sourceAsBits << 20;

                orderNumber = randomPart | alteredSourceAsBits;

                // Masks the result to 48 bits, which cuts off any source bits that would land
                // above that width.
                orderNumber &= 281474976710655;

                var clientOrderId = orderNumber.ToString();
                collision = _orders.Values.Where(x => x.IsActive() && x.ClientOrderId == clientOrderId).Any();
            }

            return orderNumber;
        }

        #endregion UpdateOrders

        #region Helpers

        /// <summary>
        /// Inverse of CreateClientOrderId: shifting right by 20 drops the random part and the
        /// 28-bit mask keeps the source, so 3145728 + r decodes back to 3.
        /// </summary>
        internal OrderCreationSource GetOrderCreationSourceFromClientOrderId(long clientOrderId)
        {
            long unshiftedLeftBits = (clientOrderId >> 20) & 0xFFFFFFF;

            return (OrderCreationSource)unshiftedLeftBits;
        }

        #endregion Helpers

        #region SWExchange

        /// <summary>
        /// Cancels a cached order and returns feedback that is also published through
        /// ProvideTradingFeedback on every exit path.
        /// </summary>
        public override async Task<SWTradeFeedback> CancelOrder(SWCancelOrder cancelOrder)
        {
            // map to Dto object
            var tradeFeedback = BuildSWCancelOrderFeedback(cancelOrder);
            // An order the engine has not cached cannot be cancelled here, since its market index
            // and numeric id both come from the cache.
            if (!_orders.TryGetValue(cancelOrder.OrderId, out var swOrder))
            {
                tradeFeedback.TradeState = TradeState.Failed;
                tradeFeedback.ErrorMessage = "Order not available in Sandwich on Exchange " + Key.ExchangeName.ToString() + ".";
                await ProvideTradingFeedback(tradeFeedback);
                return tradeFeedback;
            }
            tradeFeedback.SetSWOrder(swOrder.GetDTO());

            if (!_lighterBob.TryGetMarketIndexFromSymbolExchange(swOrder.SymbolExchange, out var marketIndex))
            {
                tradeFeedback.TradeState = TradeState.Failed;
                tradeFeedback.ErrorMessage = ($"Could not find market index for {swOrder.SymbolExchange} on {this.Bob.ExchangeName}. Please send logs for this error to be fixed.");
                await ProvideTradingFeedback(tradeFeedback);
                return tradeFeedback;
            }

            // The cached order id is the Lighter order index in text form, so it must parse as a
            // long to build the cancel request.
            if (!long.TryParse(swOrder.Id, out var orderIndex))
            {
                tradeFeedback.TradeState = TradeState.Failed;
                tradeFeedback.ErrorMessage = $"Could not convert order id {swOrder.Id} to OrderIndex on Exchange {Key.ExchangeName}.";
                await ProvideTradingFeedback(tradeFeedback);
                return tradeFeedback;
            }

            LighterOrderInfo lighterOrderInfo = new LighterOrderInfo()
            {
                MarketIndex = marketIndex.Value,
                OrderIndex = orderIndex
            };

            LighterTxResponse txResponse = default;
            try
            {
                // Successful only means the transaction was submitted; the checks below can turn
                // it back into Sending or Failed.
                tradeFeedback.TradeState = TradeState.Sending;

                txResponse = await _lighterPrivateExchange.CancelOrder(lighterOrderInfo);

                tradeFeedback.TradeState = TradeState.Successful;
            }
            catch (Exception e)
            {
                tradeFeedback.TradeState = TradeState.Failed;
                // The inner exception's message is preferred when there is one, and exchange
                // exceptions add their own details to the feedback.
                tradeFeedback.ErrorMessage = e.InnerException?.Message ?? e.Message;
                if (e is ExchangeException exchangeException)
                {
                    tradeFeedback.PopulateFailedTradeFeedbackFromExchangeException(exchangeException);
                }

                await ProvideTradingFeedback(tradeFeedback);
                return tradeFeedback;
            }

            // The transaction hash is first checked through TryGetCancelOrderErrorMessage, and
            // only if that gives null is the REST endpoint asked; a REST failure is logged and
            // leaves the state Successful.
            string errorMessage = await TryGetCancelOrderErrorMessage(txResponse.TxHash);
            if (errorMessage == null)
            {
                try
                {
                    errorMessage = await _lighterPrivateExchange.GetCancelOrderErrorRest(txResponse.TxHash);
                }
                catch (Exception e)
                {
                    await Logger.Error(e, nameof(CancelOrder));
                }
            }

            if (errorMessage != null)
            {
                // An empty message puts the feedback back to Sending, while a non-empty message
                // marks it Failed with that text; a null from both checks keeps Successful.
                if (errorMessage == String.Empty)
                {
                    tradeFeedback.TradeState = TradeState.Sending;
                }
                else
                {
                    tradeFeedback.TradeState = TradeState.Failed;
                    tradeFeedback.ErrorMessage = errorMessage;
                }
            }

            tradeFeedback.ExchangeFeedback = txResponse;
            tradeFeedback.ExchangeOrderId = cancelOrder.OrderId;
            var info = new SWEnsureOrderAddedInfo()
            {
                ExchangeOrderId = tradeFeedback.ExchangeOrderId,
                SymbolExchange = swOrder.SymbolExchange,
                ExchangeInstrumentKind = swOrder.ExchangeInstrumentKind
            };
            // Waits until the cached order shows as cancelled, using TryFindOrder and UpdateOrders
            // to refresh it, and records the result on the feedback before publishing it.
            tradeFeedback.OrderStateIsCancelledInSWExchange = await EnsureThisOrderIsCancelled(info, TryFindOrder, UpdateOrders);

            await ProvideTradingFeedback(tradeFeedback);
            return tradeFeedback;
        }

        #endregion SWExchange
    }
}
