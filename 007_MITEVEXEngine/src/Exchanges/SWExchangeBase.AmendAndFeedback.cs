/*
 * Supplies the exchange base class's shared helpers for amending orders, capping prices by
 * slippage, publishing feedback and building client order ids. AmendOrder emulates an amend in
 * three steps: it cancels the tracked order through CancelOrder, re-reads the order from _orders,
 * and places a replacement limit order through PlaceOrder_Internal. Both inner steps are told not
 * to emit feedback, so one combined SWAmendOrderCancelReplaceFeedback goes out.
 * GetMaxSlippagePrice briefly subscribes through Bob to BBO updates, or to last-price updates if
 * no BBO arrives, polls until a value appears and turns it into a step-rounded price limit. Client
 * order ids end in three characters recording bot origin, algo origin and encoding version;
 * GetBaseClientOrderId writes them and ExtractAlgoAndBotOrderFromClientOrderId reads them back.
 */
using MITEVEX.Engine.Algos.Bots;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using System.Security.Cryptography;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Time;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.GeneralFeedback;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.WebService.Models;
using System.Linq;

namespace MITEVEX.Engine.Exchanges
{
    public abstract partial class SWExchangeBase : IDisposable, ISWExchange
    {
        /// <summary>
        /// Waits on live market data in stages. It first waits up to about 5 seconds (250 polls of
        /// 20 ms) for a BBO. If none arrived, or the BBO is more than 10 seconds old, it forces a
        /// REST refresh and polls up to about 2 more seconds. If there is still no BBO, it waits up
        /// to about 5 seconds for a last traded price. It throws only when neither source gives a
        /// value, and it still uses a stale BBO that the REST refresh did not replace.
        /// </summary>
        protected async Task<decimal> GetMaxSlippagePrice(string symbolSW, OrderSide orderSide, decimal slippagePercentage, SWInstrument swInstrument)
        {
            BBODTO? best = null;
            decimal? lastPrice = null;
            int bboCount = 0;
            // Stores the newest BBO and bumps a counter, so the REST step below can tell a fresh
            // update from the one already held; the counter restarts at zero near int.MaxValue
            // instead of overflowing.
            Func<BBODTO, Task> bboCallback= (bbo) =>
            {
                best = bbo;
                bboCount=bboCount==int.MaxValue-100?0:bboCount + 1;
                return Task.CompletedTask;
            };
            try
            {
                // The matching unsubscribe sits in the outer finally, so the callback is detached
                // even when a later await throws.
                await Bob.SubscribeToSWBBO(SWSubscribeType.Subscribe, symbolSW, bboCallback);
                for (int i = 0; i < 250; i++)
                {
                    if (best != null)
                        break;
                    await Task.Delay(20);
                }

                // Null means no BBO came during the first wait; the age test compares the BBO's
                // own DateTimeUTC with SWDateTime.UTCNow.
                if (best == null || SWDateTime.UTCNow - best.DateTimeUTC > new TimeSpan(0, 0, 10))
                {
                    // Snapshot of the counter, so the loop below stops as soon as any newer BBO
                    // callback has run, whether it came from the REST refresh or from the stream.
                    var currentBboCount = bboCount;
                    await Bob.ForceBBOUpdateViaRest(swInstrument);
                    for (int i = 0; i < 100; i++)
                    {
                        if (bboCount > currentBboCount)
                            break;
                        await Task.Delay(20);
                    }
                }

                // The last-price fallback runs only when no BBO came at all, not when the BBO is
                // merely stale; its subscription is released in its own finally.
                if (best == null)
                {
                    Func<SWPriceDTO, Task> priceCallBack = (price) =>
                    {
                        lastPrice = price.LastPrice;
                        return Task.CompletedTask;
                    };
                    try
                    {
                        await Bob.SubscribeToSWPrices(SWSubscribeType.Subscribe, symbolSW, priceCallBack!);
                        for (int i = 0; i < 250; i++)
                        {
                            if (lastPrice != null)
                                break;
                            await Task.Delay(20);
                        }
                    }
                    finally
                    {
                        await Bob.SubscribeToSWPrices(SWSubscribeType.UnSubscribe, symbolSW, priceCallBack!);
                    }
                }
            }
            finally
            {
                await Bob.SubscribeToSWBBO(SWSubscribeType.UnSubscribe, symbolSW,bboCallback);
            }

            decimal maxSlippagePrice;
            // A BBO is preferred over the last price whenever one was received.
            if (best != null)
            {
                maxSlippagePrice = GetMaxSlippagePriceFromRecentPrice(swInstrument, orderSide, best, slippagePercentage);
            }
            else
            {
                // Reached only when both the BBO waits and the last-price wait produced nothing.
                if (lastPrice == null)
                    throw new Exception("Could not get BBO or last price for "+symbolSW);
                maxSlippagePrice = GetMaxSlippagePriceFromRecentPrice(swInstrument, orderSide,lastPrice.Value, slippagePercentage);
            }

            return maxSlippagePrice;
        }

        /// <summary>
        /// Buy-type sides (Buy, OpenLong, CloseShort) get the offer raised by the slippage
        /// fraction, rounded down to the price step. Sell-type sides get the bid lowered by it,
        /// rounded up. With offer 100, slippage 0.01 and a 0.5 step, a Buy gives 101; with bid 100
        /// a Sell gives 99. Rounding toward the quote keeps the limit inside the slippage band.
        /// OrderSide.None and any unlisted side return 0.
        /// </summary>
        private decimal GetMaxSlippagePriceFromRecentPrice(SWInstrument instrument,OrderSide side, BBODTO best, decimal maxSlippage)
        {
            switch (side)
            {
                case OrderSide.Buy:
                case OrderSide.OpenLong:
                case OrderSide.CloseShort:
                    return InstrumentHelper.RoundPriceStepSizeDown(instrument, best.Offer * (1 + maxSlippage));
                case OrderSide.Sell:
                case OrderSide.CloseLong:
                case OrderSide.OpenShort:
                    return InstrumentHelper.RoundPriceStepSizeUp(instrument, best.Bid * (1 - maxSlippage));
                case OrderSide.None:
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Uses the same side mapping as the BBO overload, but both directions start from the
        /// single last traded price. For example, a last price of 200 with slippage 0.02 gives 204
        /// for a Buy and 196 for a Sell, before step rounding.
        /// </summary>
        private decimal GetMaxSlippagePriceFromRecentPrice(SWInstrument instrument, OrderSide side, decimal lastPrice, decimal maxSlippage)
        {
            switch (side)
            {
                case OrderSide.Buy:
                case OrderSide.OpenLong:
                case OrderSide.CloseShort:
                    return InstrumentHelper.RoundPriceStepSizeDown(instrument, lastPrice * (1 + maxSlippage));
                case OrderSide.Sell:
                case OrderSide.CloseLong:
                case OrderSide.OpenShort:
                    return InstrumentHelper.RoundPriceStepSizeUp(instrument, lastPrice * (1 - maxSlippage));
                case OrderSide.None:
                default:
                    return 0;
            }
        }


        /// <summary>
        /// Every failure path sets Failed, sends the combined feedback and returns it. The result
        /// is Successful only when the cancel and the new placement both report Successful.
        /// Exceptions raised inside the try are caught and reported the same way.
        /// </summary>
        public virtual async Task<SWTradeFeedback> AmendOrder(SWAmendOrder amendOrder)
        {
            SWAmendOrderCancelReplaceFeedback tf= BuildAmendOrderCancelReplaceFeedback(amendOrder);
            try
            {
                // Only orders already tracked in _orders can be amended; the lookup also supplies
                // the creation source copied onto both inner requests.
                if(!_orders.TryGetValue(amendOrder.OrderId, out SWOrder? originalOrder))
                {
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = $"Order not available in Sandwich on Exchange {Key.ExchangeName}.";
                    await ProvideTradingFeedback(tf);
                    return tf;
                }

                tf.TradeState = TradeState.Sending;

                // ProvideTradingFeedback is false here and on the placement below, so the inner
                // steps stay silent and only the amend's own feedback is published.
                SWCancelOrder cancelOrder = new SWCancelOrder() { ApiKeyUniqueId = Key.UniqueId, OrderId = amendOrder.OrderId, ProvideTradingFeedback = false };
                cancelOrder.AddOrderCreationSource(originalOrder.OrderCreationSource);
                
                
                // A result that is not SWCancelOrderFeedback is treated as a failure in the else
                // branch.
                SWTradeFeedback cfToBeCast = await CancelOrder(cancelOrder);
                if (cfToBeCast is SWCancelOrderFeedback cf)
                {
                    tf.SetCancelOrderFeedback(cf);
                    // When the cancel fails, no replacement is attempted.
                    if (cfToBeCast.TradeState != TradeState.Successful)
                    {
                        tf.TradeState = TradeState.Failed;
                        await ProvideTradingFeedback(tf);
                        return tf;
                    }
                }
                else
                {
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = $"Order (Amend->Cancel) not of the correct SWType on Exchange {Key.ExchangeName}.";
                    await ProvideTradingFeedback(tf);
                    return tf;
                }
                //in case there were successful fills on the order so far, the fills will count
                if (!_orders.TryGetValue(amendOrder.OrderId, out originalOrder))
                {
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = $"Order not available in Sandwich on Exchange {Key.ExchangeName}.";
                    await ProvideTradingFeedback(tf);
                    return tf;
                }

                // The snapshot taken after the cancel becomes tf.OriginalOrder. The replacement
                // copies its quantity, symbol, time in force, side and flags, while the amend
                // request supplies the SourceGuid.
                tf.SetOriginalOrder(originalOrder.GetDTO());
                SWPlaceLimitOrder placeOrder = new SWPlaceLimitOrder
                {
                    Quantity = tf.OriginalOrder.QuantityExchange,
                    SymbolSW = tf.OriginalOrder.SymbolSW,
                    TimeInForce = tf.OriginalOrder.TimeInForce,
                    OrderSide = tf.OriginalOrder.OrderSide,
                    PostOnly = tf.OriginalOrder.PostOnly,
                    ReduceOnly = tf.OriginalOrder.ReduceOnly,
                    SourceGuid = amendOrder.SourceGuid,
                    ProvideTradingFeedback = false,
                };

                placeOrder.AddOrderCreationSource(originalOrder.OrderCreationSource);
                // The price starts from the original order's price, if it has one, and is
                // overridden by the amend's price when that is given.
                if (tf.OriginalOrder.Price.HasValue)
                { placeOrder.Price = tf.OriginalOrder.Price.Value; }
                if (amendOrder.Price.HasValue)
                {
                    placeOrder.Price = amendOrder.Price.Value; //no worries about requoting here cause its always fully exite.
                }

                if (amendOrder.Quantity.HasValue)
                {
                    placeOrder.Quantity = amendOrder.Quantity.Value;
                }

                // An amend quantity replaces the original total, and the filled amount is then
                // subtracted, so only the remainder is placed. For example, with 10 ordered and 4
                // filled, an amend quantity of 8 places 4, and no amend quantity places 6.
                if (tf.OriginalOrder.FilledQuantity.HasValue)
                {
                    placeOrder.Quantity -= tf.OriginalOrder.FilledQuantity.Value;
                }

                // Compares the original's BuySell with what the replacement reports after the
                // quantity change. On a mismatch nothing is placed, and because the cancel has
                // already succeeded the amend ends with no open order.
                if (originalOrder.BuySell != placeOrder.BuySell)
                {
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = $"Order (Amend->Place) will not be placed. New quantity is less than filled quantity on Exchange {Key.ExchangeName}.";
                    await ProvideTradingFeedback(tf);
                    return tf;
                }

                // The ids are copied from the response before its type is checked, so they appear
                // on the feedback even when the placement failed.
                var exchangeResponse = await PlaceOrder_Internal(placeOrder);
                tf.ClientOrderId=exchangeResponse.ClientOrderId;
                tf.ExchangeOrderId=exchangeResponse.ExchangeOrderId;
                if (exchangeResponse is SWPlaceOrderFeedback pf)
                {
                    tf.SetPlaceOrderFeedback(pf);
                    if (pf.TradeState != TradeState.Successful)
                    {
                        tf.TradeState = TradeState.Failed;
                        await ProvideTradingFeedback(tf);
                        return tf;
                    }
                }
                else
                {
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = $"Order (Amend->Place) not of the correct SWType on Exchange {Key.ExchangeName}.";
                    await ProvideTradingFeedback(tf);
                    return tf;
                }
            }
            catch (Exception ex)
            {
                // Any exception in the steps above lands here; a cancel that already succeeded is
                // not undone.
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = "Ex.Message: " + ex.Message;
                await ProvideTradingFeedback(tf);
                return tf;
            }

            tf.TradeState = TradeState.Successful;
            await ProvideTradingFeedback(tf);
            return tf;
        }

        /// <summary>
        /// Each Build method stamps its feedback with this exchange's name and site taken from
        /// PrivateExchange.
        /// </summary>
        protected SWCancelOrderFeedback BuildSWCancelOrderFeedback(SWCancelOrder cancelOrder)
        {
            return new SWCancelOrderFeedback(cancelOrder, PrivateExchange.ExchangeName,PrivateExchange.ExchangeSite);
        }

        protected SWPlaceOrderFeedback BuildSWPlaceOrderFeedback(SWPlaceOrder placeOrder)
        {
            return new SWPlaceOrderFeedback(placeOrder, PrivateExchange.ExchangeName, PrivateExchange.ExchangeSite);
        }

        protected SWNativeAmendOrderFeedback BuildSWNativeAmendOrderFeedback(SWAmendOrder amendOrder)
        {
            return new SWNativeAmendOrderFeedback(amendOrder, PrivateExchange.ExchangeName, PrivateExchange.ExchangeSite);
        }
        protected SWAmendOrderCancelReplaceFeedback BuildAmendOrderCancelReplaceFeedback(SWAmendOrder amendOrder)
        {
            return new SWAmendOrderCancelReplaceFeedback(amendOrder, PrivateExchange.ExchangeName, PrivateExchange.ExchangeSite);
        }

        /// <summary>
        /// Each overload forwards to _sWFunnel only when the originating request is present and
        /// opted in through ProvideTradingFeedback; otherwise the feedback goes back to the caller
        /// without being published.
        /// </summary>
        protected async Task ProvideTradingFeedback(SWCancelOrderFeedback tradeFeedback)
        {
            if(tradeFeedback.CancelOrder != null && tradeFeedback.CancelOrder.ProvideTradingFeedback)
            {
                await _sWFunnel.TradeFeedback(tradeFeedback);
            }
        }

        protected async Task ProvideTradingFeedback(SWPlaceOrderFeedback tradeFeedback)
        {
            if (tradeFeedback.PlaceOrder != null && tradeFeedback.PlaceOrder.ProvideTradingFeedback)
            {
                await _sWFunnel.TradeFeedback(tradeFeedback);
            }
        }

        protected async Task ProvideTradingFeedback(SWNativeAmendOrderFeedback tradeFeedback)
        {
            if (tradeFeedback.AmendOrder != null && tradeFeedback.AmendOrder.ProvideTradingFeedback)
            {
                await _sWFunnel.TradeFeedback(tradeFeedback);
            }
        }

        /// <summary>
        /// AmendOrder reports through this overload, while its inner cancel and place feedbacks are
        /// held back by the overloads above because their requests set the flag to false.
        /// </summary>
        protected async Task ProvideTradingFeedback(SWAmendOrderCancelReplaceFeedback tradeFeedback)
        {
            if (tradeFeedback.AmendOrder != null && tradeFeedback.AmendOrder.ProvideTradingFeedback)
            {
                await _sWFunnel.TradeFeedback(tradeFeedback);
            }
        }

        /// <summary>
        /// Derived classes should return Not implemented feedback.
        /// </summary>
        /// <param name="symbolSW"></param>
        /// <returns></returns>
        public virtual Task<SWMarginAndLeverageFeedback> AdjustAccountInstrumentMarginMode(string symbolSW, MarginMode newMarginMode)
        {
            // This base body runs only when the exchange class does not override it, and the
            // caller then gets NotImplementedException rather than a feedback object.
            throw new NotImplementedException("Adjust margin mode not implemented for this exchange. Please log a feature request.");
        }

        /// <summary>
        /// Derived classes should return Not implemented feedback.
        /// </summary>
        /// <param name="symbolSW"></param>
        /// <returns></returns>
        public virtual Task<SWMarginAndLeverageFeedback> AdjustAccountInstrumentLeverage(string symbolSW, decimal leverage)
        {
            throw new NotImplementedException("Adjust leverage not implemented for this exchange. Please log a feature request.");
        }

        /// <summary>
        /// Derived classes should return Not implemented feedback.
        /// </summary>
        /// <param name="positionId"></param>
        /// <returns></returns>
        public virtual Task<SWMarginAndLeverageFeedback> AdjustPositionMarginMode(string positionId, MarginMode newMarginMode)
        {
            throw new NotImplementedException("Adjust isolated margin not implemented for this exchange. Please log a feature request.");
        }

        /// <summary>
        /// Derived classes should return Not implemented feedback.
        /// </summary>
        /// <param name="positionId"></param>
        /// <returns></returns>
        public virtual Task<SWMarginAndLeverageFeedback> AdjustPositionLeverage(string positionId,decimal leverage)
        {
            throw new NotImplementedException("Adjust leverage not implemented for this exchange. Please log a feature request.");
        }

        /// <summary>
        /// Derived classes should return Not implemented feedback.
        /// </summary>
        /// <param name="positionId"></param>
        /// <returns></returns>
        public virtual Task<SWMarginAndLeverageFeedback> TransferPositionMargin(string positionId, decimal amount)
        {
            throw new NotImplementedException("Margin transfer not implemented for this exchange. Please log a feature request.");
        }

        /// <summary>
        /// Builds DisplayString from the first field that matches, checked in this order: a margin
        /// mode other than None, then leverage, then a new isolated margin amount, then a positive
        /// or negative margin change. A success that matches none of these, or a failure without
        /// error text, goes out with an empty string. The feedback is always forwarded, since there
        /// is no opt-in flag.
        /// </summary>
        protected async Task ProvideMarginAndLeverageFeedback(SWMarginAndLeverageFeedback marginAndLeverageFeedback)
        {
            marginAndLeverageFeedback.DisplayString = "";
            if (marginAndLeverageFeedback.Success)
            {
                if(marginAndLeverageFeedback.MarginMode != MarginMode.None)
                { 
                    marginAndLeverageFeedback.DisplayString = $"Successfully changed margin mode to {marginAndLeverageFeedback.MarginMode} margin on {marginAndLeverageFeedback.ExchangeName}.";
                }
                else if(marginAndLeverageFeedback.Leverage!=null)
                {
                    marginAndLeverageFeedback.DisplayString = $"Successfully changed leverage to {marginAndLeverageFeedback.Leverage}x on {marginAndLeverageFeedback.ExchangeName}.";
                }
                else if(marginAndLeverageFeedback.NewIsolatedMarginAmount!=null)
                {
                    // The isolated-margin messages dereference Position, so these branches expect
                    // it to be set.
                    marginAndLeverageFeedback.DisplayString = $"Successfully changed isolated margin to {marginAndLeverageFeedback.NewIsolatedMarginAmount} {marginAndLeverageFeedback.Position.SettlementCurrency} on {marginAndLeverageFeedback.ExchangeName} {marginAndLeverageFeedback.Position.SymbolExchange} position.";
                }
                else if(marginAndLeverageFeedback.IsolatedMarginToAddOrReduce > default(decimal))
                {
                    marginAndLeverageFeedback.DisplayString = $"Successfully added {marginAndLeverageFeedback.IsolatedMarginToAddOrReduce} {marginAndLeverageFeedback.Position.SettlementCurrency} to {marginAndLeverageFeedback.Position.SymbolExchange} position margin on {marginAndLeverageFeedback.ExchangeName}.";
                }
                else if(marginAndLeverageFeedback.IsolatedMarginToAddOrReduce < default(decimal))
                {
                    marginAndLeverageFeedback.DisplayString = $"Successfully reduced {marginAndLeverageFeedback.Position.SymbolExchange} position margin by {marginAndLeverageFeedback.IsolatedMarginToAddOrReduce} {marginAndLeverageFeedback.Position.SettlementCurrency} on {marginAndLeverageFeedback.ExchangeName}.";
                }
            }
            else if (!string.IsNullOrEmpty(marginAndLeverageFeedback.ErrorMessage))
            {
                marginAndLeverageFeedback.DisplayString = "Change unsuccessful. Error message: " + marginAndLeverageFeedback.ErrorMessage;
            }

            await _sWFunnel.MarginAndLeverageFeedback(marginAndLeverageFeedback);
        }

        /// <summary>
        /// Derived classes should return Not implemented feedback.
        /// </summary>
        /// <param name="symbolSW"></param>
        /// <returns></returns>
        public virtual Task<SWPositionModeFeedback> ChangePositionMode(string symbolSW, PositionMode newPositionnMode, bool exchangeInstrumentKindWide = true)
        {
            throw new NotImplementedException("Change position mode not implemented for this exchange. Please log a feature request.");
        }

        /// <summary>
        /// Follows the margin feedback pattern: success text only when PositionMode is not None,
        /// error text only when a message exists, otherwise an empty string, and the feedback is
        /// always forwarded.
        /// </summary>
        protected async Task ProvidePositionModeFeedback(SWPositionModeFeedback positionModeFeedback)
        {
            positionModeFeedback.DisplayString = "";
            if (positionModeFeedback.Success)
            {
                if (positionModeFeedback.PositionMode != PositionMode.None)
                {
                    positionModeFeedback.DisplayString = $"Successfully changed margin mode to {positionModeFeedback.PositionMode} margin on {positionModeFeedback.ExchangeName}.";
                }
            }
            else if (!string.IsNullOrEmpty(positionModeFeedback.ErrorMessage))
            {
                positionModeFeedback.DisplayString = "Change unsuccessful. Error message: " + positionModeFeedback.ErrorMessage;
            }

            await _sWFunnel.PositionModeFeedback(positionModeFeedback);
        }

        /// <summary>
        /// Generates a client order ID for an order
        /// Base clientOrderId
        ///     isNumeric=true - use only numbers, and keep total output length between 1 and 18
        ///     otherwise - total length is maxCharacters. defaults to 32
        /// Uses createpart: last 3 characters for encoding data as a number. 1 character long, 0-9, represents whether the order is a bot order 1 (true) or 0 (false). cant be excluded
        /// </summary>
        /// <param name="isNumeric"></param>
        /// <param name="orderCreationSource"></param>
        /// <returns></returns>
        protected virtual async Task<string> GetBaseClientOrderId(bool isNumeric, int maxCharacters = 32,bool is128BitHexString=false, OrderCreationSource orderCreationSource = OrderCreationSource.None)
        {
            //EncodingVersion is the index, add new versions to the top
            //EncodingVersions
            //0: 3 encoding numbers appended to a clientOrderId - bot and algo order.

            string encodingVersion = "0"; // not const so i can remove objsolete
            // The bot and algo flags become the first two of the three reserved trailing
            // characters; the third is encodingVersion, which the extractor checks first.
            bool botOrder = BotHelpers.OrderCreationSourceWasAnyOfTheBotsInternal(orderCreationSource);
            bool algoOrder = _exchangeServicePackage.ExecutionAlgoManager.ExecutionAlgoHelper.OrderCreationSourceWasAnyOfTheAlgos(orderCreationSource);
            int charactersNeededForEncoding = 3;
            try
            {
                // The semaphore serialises use of the shared _clientOrderIdRand across concurrent
                // callers, and the finally releases it on every return path.
                await _clientOrderIdSemaphore.WaitAsync();
                string newClientOrderId;
                // Two characters, bot flag then algo flag, each '1' or '0'.
                string createPart = (botOrder ? "1" : "0") + (algoOrder ? "1" : "0");
                if (is128BitHexString)
                {
                    // Step 1: Generate 128 bits (16 bytes)
                    byte[] bytes = new byte[16];
                    // 16 random bytes give 32 lowercase hex characters. The last 3 are overwritten
                    // with createPart and the version, and "0x" is prefixed, giving 34 characters;
                    // maxCharacters is ignored on this path.
                    _clientOrderIdRand.NextBytes(bytes);

                    // Step 2: Convert to hex string
                    string hex = BitConverter.ToString(bytes).Replace("-", "").ToLower();
                    hex = hex.Substring(0, hex.Length - charactersNeededForEncoding)+createPart+encodingVersion;
                    newClientOrderId = "0x" + hex;
                }
                else if (isNumeric)
                {
                    // Next(1, int.MaxValue) yields 1 to 10 digits. With 3 or more digits, the last
                    // three are replaced and the length is kept: 123456789 for a bot order that is
                    // not an algo order becomes 123456100. Shorter values have the 3 characters
                    // appended, so 42 for a non-bot, non-algo order becomes 42000.
                    int next = _clientOrderIdRand.Next(1, int.MaxValue);
                    string base_ = next.ToString();

                    if (base_.Length >= charactersNeededForEncoding)
                    {
                        newClientOrderId = base_.Substring(0, base_.Length - charactersNeededForEncoding) + createPart + encodingVersion;
                    }
                    else
                    {
                        newClientOrderId = base_ + createPart + encodingVersion;
                    }
                }
                else
                {
                    // Only letters and digits are drawn. maxCharacters minus 3 random characters
                    // plus the 3 encoding characters give exactly maxCharacters, 32 by default; a
                    // maxCharacters below 3 makes the repeat count negative and throws.
                    const string chars = "AaBbCcDdEeFfGgHhIiJjKkLlMmNnOoPpQqRrSsTtUuVvWwXxYyZz0123456789"; // Bybit/Kraken doesnt get clientordid with special chars.
                    //dont use special chars bybit/kraken doesnt get clientordid with special chars.
                    string base_ = new string(Enumerable.Repeat(chars, maxCharacters - charactersNeededForEncoding).Select(s => s[_clientOrderIdRand.Next(s.Length)]).ToArray());

                    newClientOrderId = base_ + createPart + encodingVersion;
                }

                return newClientOrderId;
            }
            finally
            {
                _clientOrderIdSemaphore?.Release();
            }
        }

        /// <summary>
        /// The last character selects the encoding version, and only '0' is understood. Null, ids
        /// shorter than 3 characters and any other final character give (null, null), meaning
        /// unknown rather than false. Any id ending in '0' is read as version 0, even one this
        /// class did not generate.
        /// </summary>
        protected virtual (bool? IsAlgoOrder, bool? IsBotOrder) ExtractAlgoAndBotOrderFromClientOrderId(string clientOrderId)
        {
            if (clientOrderId == null)
            {
                return (null, null);
            }
            else if (clientOrderId.Length < 3)
            {
                return (null, null);
            }
            else if (clientOrderId[clientOrderId.Length-1] == '0')
            {
                //add an else if with the new version using the next character.
                //0:
                return ExtractAlgoAndBotOrderFromClientOrderIdVersion0(clientOrderId);
            }
            else
            {
                return (null, null);
            }
        }

        private (bool? IsAlgoOrder, bool? IsBotOrder) ExtractAlgoAndBotOrderFromClientOrderIdVersion0(string clientOrderId)
        {
            // Third-from-last holds the bot flag and second-from-last the algo flag, the order
            // GetBaseClientOrderId writes them in; any character other than '1' reads as false.
            // The tuple lists algo first, so callers should read it by name, not position.
            char encodingByte0 = clientOrderId[^3];
            char encodingByte1 = clientOrderId[^2];

            var isBotOrder = encodingByte0 == '1';
            var isAlgoOrder = encodingByte1 == '1';

            return (IsAlgoOrder: isAlgoOrder, IsBotOrder: isBotOrder);
        }

        /// <summary>
        /// Restores the creation source and SourceGuid recorded in _orderCreationSource under this
        /// client order id. TryRemove consumes the entry, so only the first order seen with that id
        /// receives it. The source is always overwritten, while a stored Guid.Empty leaves the
        /// order's existing SourceGuid unchanged.
        /// </summary>
        protected void AssignSourceGuidAndCreationSourceIfClientOrderIdExists(SWOrder swOrder)
        {
            if (string.IsNullOrEmpty(swOrder.ClientOrderId))
            {
                return;
            }

            if(_orderCreationSource.TryRemove(swOrder.ClientOrderId,out var orderCreationSourceAndGuid))
            {
                swOrder.OrderCreationSource = orderCreationSourceAndGuid.Source;
                if(orderCreationSourceAndGuid.sourceGuid!=Guid.Empty)
                {
                    swOrder.SourceGuid = orderCreationSourceAndGuid.sourceGuid;
                }
            }
        }

        protected async Task NotifyBalancesRemoved(List<SWBalance> balances)
        {

            // Every subscriber buffer gets the same notification, with an empty added list and the
            // removed balances as DTOs. A failure in one buffer is logged and the loop continues
            // with the rest.
            foreach (var item in _balanceDeltaSubscribers)
            {
                try
                {
                    if (item.Key == null)
                        continue;

                    var balanceBuffer = item.Value;
                    await balanceBuffer.Enqueue(new SWBalanceNotification
                    {
                        ApiKeyUniqueId = Key.UniqueId,
                        AddedOrUpdated = new List<SWBalanceDTO>(),
                        Deleted = balances.Select(x => x.GetDTO()).ToList()
                    });
                }
                catch (Exception ex)
                {
                    await Logger.Error(ex, nameof(NotifyBalancesRemoved));
                }
            }
        }

    }
}
