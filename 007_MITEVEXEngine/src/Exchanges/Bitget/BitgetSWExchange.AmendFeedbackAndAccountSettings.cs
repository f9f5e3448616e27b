/*
 * Bitget order amendment, batch result handling and account settings (margin mode, leverage,
 * position mode, futures permission probe) for this exchange. Each path builds a request, calls
 * the private exchange client, copies the outcome onto a feedback object, publishes it with a
 * Provide…Feedback method and, when the exchange accepts a setting, updates the cached account
 * instrument. Batch placement and cancel results are matched back to the caller's feedback
 * dictionary by order id. Any entry still Sending after all answers are read is then failed with
 * the caller's message. That sweep needs every entry in the dictionary to start in that state.
 */
using System.Linq.Expressions;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.GeneralFeedback;
using MITEVEX.Models.EngineModels.TradingFeedback;
using Private = MITEVEX.Engine.Models.Private;
using PublicEngine = MITEVEX.Engine.Models.Public;


namespace MITEVEX.Engine.Exchanges.Bitget;

public partial class BitgetSWExchange : SWExchangeBase
{
    /// <summary>
    /// Amends a futures order with one Bitget amend request, but reports it as a cancel of the
    /// original order plus placement of a new one. The cancel and place feedbacks are attached to
    /// tf and always share the same outcome. The new order keeps the original's symbol, side, time
    /// in force, post-only and reduce-only flags, and gets a freshly generated client order id.
    /// Quantity and price come from the amendment when set, else from the original order. On an
    /// ExchangeException the feedback is marked failed and the method returns without rethrowing.
    /// </summary>
    private async Task AmendOrder_MarginedFutures(
        SWAmendOrder amendOrder,
        PublicEngine.SWInstrument swInstrument,
        SWAmendOrderCancelReplaceFeedback tf,
        string productType)
    {
        // The order id must parse as a long or the method throws before any request is built; a
        // parsed id is written back in canonical form, so "00123" is sent as "123".
        var futuresAmendOrder = new Bitget_Amend_Order()
        {
            OrderId = long.TryParse(amendOrder.OrderId, out long val)
                ? val.ToString()
                : throw new Exception("Could not get orderId for " + swInstrument.SymbolSW + " on Bitget"),
            ClientOid = tf.OriginalOrder.ClientOrderId,
            NewClientOid = await GetBaseClientOrderId(false, 40, false, amendOrder.OrderCreationSource),
        };

        var cancelSWOrder = new SWCancelOrder()
        {
            ApiKeyUniqueId = Key.UniqueId,
            OrderId = amendOrder.OrderId
        };

        // The cancel and place requests inherit the amendment's creation source, so downstream
        // feedback can be attributed to the same origin.
        cancelSWOrder.AddOrderCreationSource(amendOrder.OrderCreationSource);

        var placeNewOrder = new SWPlaceLimitOrder
        {
            Quantity = amendOrder.Quantity ?? tf.OriginalOrder.QuantityExchange,
            SymbolSW = tf.OriginalOrder.SymbolSW,
            TimeInForce = tf.OriginalOrder.TimeInForce,
            OrderSide = tf.OriginalOrder.OrderSide,
            PostOnly = tf.OriginalOrder.PostOnly,
            ReduceOnly = tf.OriginalOrder.ReduceOnly,
            ClientOrderId = futuresAmendOrder.NewClientOid,
        };

        placeNewOrder.AddOrderCreationSource(amendOrder.OrderCreationSource);

        // Price is taken from the amendment, else from the original order when it has one.
        if (amendOrder.Price.HasValue == true)
        {
            placeNewOrder.Price = amendOrder.Price.Value;
        }
        else if (tf.OriginalOrder.Price.HasValue == true)
        {
            placeNewOrder.Price = tf.OriginalOrder.Price!.Value;
        }

        // The amend request uses the exchange symbol of the original order, not the SW symbol used
        // for the placement feedback.
        futuresAmendOrder.Symbol = tf.OriginalOrder.SymbolExchange;

        if (amendOrder.Quantity.HasValue == true)
        {
            // Size is sent as an absolute value, so a signed quantity such as -5 goes out as 5.
            futuresAmendOrder.NewSize = Math.Abs(amendOrder.Quantity!.Value);
        }
        else
        {
            futuresAmendOrder.NewSize = Math.Abs(tf.OriginalOrder.QuantityExchange);
        }

        if (amendOrder.Price.HasValue == true)
        {
            futuresAmendOrder.NewPrice = amendOrder.Price.Value;
        }
        else if (tf.OriginalOrder.Price.HasValue == true)
        {
            futuresAmendOrder.NewPrice = tf.OriginalOrder.Price.Value;
        }

        futuresAmendOrder.ProductType = productType;

        // Both feedback objects are built before the request so the failure branch can attach them
        // even when the call throws.
        var cotf = BuildSWCancelOrderFeedback(cancelSWOrder);
        var potf = BuildSWPlaceOrderFeedback(placeNewOrder);

        Bitget_Order_Amendment_Feedback response;
        try
        {
            // The new client id is stored before the call, so a failed amend still reports the id
            // that was attempted.
            tf.ClientOrderId = futuresAmendOrder.NewClientOid;
            potf.ClientOrderId = futuresAmendOrder.NewClientOid;

            response = await _bitgetPrivateExchange.AmendFuturesOrder(futuresAmendOrder);
            // Sending is an intermediate state; tf only becomes Successful at the end, after the
            // replacement order has been checked.
            tf.TradeState = MITEVEX.Models.EngineModels.TradeState.Sending;
            tf.ExchangeOrderId = response.OrderId;
            potf.ExchangeOrderId = response.OrderId;

            var ensureOrderAddedInfo = new SWEnsureOrderAddedInfo
            {
                ExchangeOrderId = potf.ExchangeOrderId,
                SymbolExchange = swInstrument.SymbolExchange,
                ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind,
            };

            // The replacement is confirmed through the futures query chosen for the instrument
            // kind, and the result is recorded on the place feedback; a false result does not turn
            // the amend into a failure.
            potf.OrderAddedToSWExchange = await EnsureThisOrderIsAddedToSWOrders<Bitget_Futures_Order>(
                ensureOrderAddedInfo,
                GetQueryOrderMethod(swInstrument.ExchangeInstrumentKind),
                UpdateFuturesOrders);

            potf.TradeState = MITEVEX.Models.EngineModels.TradeState.Successful;
            cotf.TradeState = MITEVEX.Models.EngineModels.TradeState.Successful;
            // The cancel feedback reports the original client and exchange ids, since the amend
            // request replaces that order.
            cotf.ClientOrderId = futuresAmendOrder.ClientOid;
            cotf.ExchangeOrderId = futuresAmendOrder.OrderId;

            tf.SetCancelOrderFeedback(cotf);
            tf.SetPlaceOrderFeedback(potf);
        }
        catch (MITEVEX.Models.EngineModels.ExchangeException ex)
        {
            // Only ExchangeException is handled here; other exceptions propagate to the caller
            // with tf still holding the new client id.
            potf.TradeState = MITEVEX.Models.EngineModels.TradeState.Failed;
            cotf.TradeState = MITEVEX.Models.EngineModels.TradeState.Failed;
            cotf.ClientOrderId = futuresAmendOrder.ClientOid;
            cotf.ExchangeOrderId = futuresAmendOrder.OrderId;

            tf.SetCancelOrderFeedback(cotf);
            tf.SetPlaceOrderFeedback(potf);
            // Returning here leaves ExchangeFeedback and TradeState as the exception helper set
            // them instead of the success values below.
            Private.SWPocoExtensions.PopulateFailedTradeFeedbackFromExchangeException(tf, ex);
            return;
        }

        tf.ExchangeFeedback = response;

        tf.TradeState = MITEVEX.Models.EngineModels.TradeState.Successful;
    }
    /// <summary>
    /// Reads the results of batch placement tasks and publishes one feedback per order. Successes
    /// and failures are matched to swTradeFeedback by client order id. Successes are also checked
    /// against the local order store and logged with the cashier.
    /// </summary>
    private async Task LoopThroughBatchOrderPlacementTasksAndProvideFeedback(
        Dictionary<string, SWPlaceOrderFeedback> swTradeFeedback,
        List<Task<Bitget_Batch_Order_Amendment_Feedback>> batchOrderTasks,
        string errorMessage)
    {
        // Faulted or cancelled tasks are skipped without inspecting their exceptions, so their
        // orders are caught only by the final sweep.
        var batchFeedbacks = batchOrderTasks.Where(x => x.IsCompletedSuccessfully).Select(x => x.Result).ToList();

        foreach (var batchFeedback in batchFeedbacks)
        {
            foreach (var success in batchFeedback.Successes)
            {
                // A success whose client id is not in the dictionary is ignored without logging,
                // unlike an unknown failure below.
                if (swTradeFeedback.TryGetValue(success.ClientOid, out SWPlaceOrderFeedback swFeedback) == true)
                {
                    swFeedback.TradeState = MITEVEX.Models.EngineModels.TradeState.Successful;
                    swFeedback.ClientOrderId = success.ClientOid;
                    swFeedback.ExchangeOrderId = success.OrderId;
                    swFeedback.ExchangeFeedback = success;

                    // Without an account instrument the order cannot be queried, so it is reported
                    // successful but flagged as not added.
                    if (TryGetAccountInstrumentInternal(swFeedback.SymbolSW, out Private.AccountInstrument ai) == true)
                    {
                        var ensureOrderAddedInfo = new SWEnsureOrderAddedInfo
                        {
                            ExchangeOrderId = swFeedback.ExchangeOrderId,
                            SymbolExchange = ai.SymbolExchange,
                            ExchangeInstrumentKind = ai.ExchangeInstrumentKind
                        };

                        // As for a single placement, spot orders are confirmed through the spot
                        // query and update, and every other kind through its futures query.
                        swFeedback.OrderAddedToSWExchange = ai.ExchangeInstrumentKind switch
                        {
                            MITEVEX.WebService.Models.ExchangeInstrumentKind.Spot
                                => await EnsureThisOrderIsAddedToSWOrders<Bitget_Order_Base>(
                                    ensureOrderAddedInfo,
                                    _bitgetPrivateExchange.QuerySpotOrder,
                                    UpdateSpotOrders),
                            _ => await EnsureThisOrderIsAddedToSWOrders<Bitget_Futures_Order>(
                                ensureOrderAddedInfo,
                                GetQueryOrderMethod(ai.ExchangeInstrumentKind, null),
                                UpdateFuturesOrders)
                        };
                    }
                    else
                    {
                        swFeedback.OrderAddedToSWExchange = false;
                    }

                    await ProvideTradingFeedback(swFeedback);
                    // Only successful placements reach the cashier; failed or timed-out ones are
                    // published but not logged there.
                    await LogOrderWithCashier(swFeedback, swFeedback.SymbolSW);
                }
            }

            foreach (var failure in batchFeedback.Failures)
            {
                if (swTradeFeedback.TryGetValue(failure.ClientOid, out SWPlaceOrderFeedback tf) == true)
                {
                    tf.TradeState = MITEVEX.Models.EngineModels.TradeState.Failed;
                    tf.ExchangeFeedback = failure.Message;
                    tf.ErrorMessage = failure.Message;
                    await ProvideTradingFeedback(tf);
                }
                else
                {
                    // An unmatched failure is only logged at debug level, and no feedback object
                    // is published for it.
                    await Logger.Debug($"{PrivateExchange.ExchangeName} returned a ClientOrderId: {failure.ClientOid} that failed during batch order placement.");
                }
            }
        }

        // Any order still Submitted got no answer from any batch, so it is failed with the
        // caller's errorMessage. This relies on every entry sent in a batch being Submitted on
        // entry; an entry whose request could not be built is already Failed.
        var timedOutOrWaitingForFirstResponse = swTradeFeedback.Values.Where(v => v.TradeState == TradeState.Sending).ToList();
        // Each leftover entry is published individually, after all matched results, so callers may
        // see sweep failures last.
        foreach (var tf in timedOutOrWaitingForFirstResponse)
        {
            tf.TradeState = TradeState.Failed;
            tf.ErrorMessage = errorMessage;
            await ProvideTradingFeedback(tf);
        }
    }
    /// <summary>
    /// Same flow as the placement loop, for batch cancels. Entries are matched by exchange order id
    /// when the response has one, else by client id, so the dictionary keys must follow the same
    /// choice. Each success is checked for a cancelled state locally before its feedback is
    /// published.
    /// </summary>
    private async Task LoopThroughBatchOrderCancelTasksAndProvideFeedback(
        Dictionary<string, SWCancelOrderFeedback> swTradeFeedback,
        List<Task<Bitget_Batch_Order_Amendment_Feedback>> cancelOrderTasks,
        string errorMessage)
    {
        var batchFeedbacks = cancelOrderTasks.Where(x => x.IsCompletedSuccessfully).Select(t => t.Result).ToList();

        foreach (var batch in batchFeedbacks)
        {
            foreach (var success in batch.Successes)
            {
                // For example, a success with OrderId "42" is looked up under "42" even if it also
                // carries a client id; the client id is used only when OrderId is null.
                if (swTradeFeedback.TryGetValue(success.OrderId ?? success.ClientOid, out SWCancelOrderFeedback tf) == true)
                {
                    tf.TradeState = TradeState.Successful;

                    var ensureOrderAddedInfo = new SWEnsureOrderAddedInfo
                    {
                        ExchangeOrderId = tf.ExchangeOrderId,
                        SymbolExchange = tf.SWOrder.SymbolExchange,
                        ExchangeInstrumentKind = tf.SWOrder.ExchangeInstrumentKind,
                    };

                    // The check uses the exchange order id already on the feedback, not the id
                    // returned in the success entry.
                    tf.OrderStateIsCancelledInSWExchange = await EnsureThisOrderIsCancelled(ensureOrderAddedInfo);
                    await ProvideTradingFeedback(tf);
                }
            }

            foreach (var failure in batch.Failures)
            {
                if (swTradeFeedback.TryGetValue(failure.OrderId ?? failure.ClientOid, out SWCancelOrderFeedback tf) == true)
                {
                    tf.TradeState = TradeState.Failed;
                    // The status code is used as both exchange feedback and error text, and
                    // unmatched failures are dropped without logging.
                    tf.ExchangeFeedback = failure.StatusCode;
                    tf.ErrorMessage = failure.StatusCode;
                    await ProvideTradingFeedback(tf);
                }
            }
        }

        // Entries still Sending after every batch are treated as timed out and failed with
        // errorMessage.
        var timedOutOrWaitingForFirstResponse = swTradeFeedback.Values.Where(v => v.TradeState == TradeState.Sending).ToList();
        foreach (var tf in timedOutOrWaitingForFirstResponse)
        {
            tf.TradeState = TradeState.Failed;
            tf.ErrorMessage = errorMessage;
            await ProvideTradingFeedback(tf);
        }
    }
    /// <summary>
    /// Hands a placement result to the cashier with its resolved SW instrument; if the symbol
    /// cannot be resolved, it logs a warning and nothing is recorded.
    /// </summary>
    private async Task LogOrderWithCashier(SWPlaceOrderFeedback orderPlacementFeedback, string symbolSW)
    {
        if (Bob.TryGetSWInstrumentInternal(symbolSW, out var swInstrument) == false)
        {
            await Logger.Warn("Unable to lookup SWInstrument from " + symbolSW + ". Order not logged");
            return;
        }

        await _exchangeServicePackage.Cashier.NewOrderPlacementFeedback(orderPlacementFeedback, swInstrument);
    }
    /// <summary>
    /// Switches an instrument between cross and isolated margin. Every outcome is published through
    /// ProvideMarginAndLeverageFeedback and also returned. Asking for the mode already cached is
    /// reported as a failure, and no request is sent.
    /// </summary>
    public override async Task<SWMarginAndLeverageFeedback> AdjustAccountInstrumentMarginMode(string symbolSW, MarginMode newMarginMode)
    {
        var marginFeedback = new SWMarginAndLeverageFeedback();
        marginFeedback.ExchangeName = PrivateExchange.ExchangeName;
        marginFeedback.ExchangeSite = PrivateExchange.ExchangeSite;

        if (TryGetAccountInstrumentInternal(symbolSW, out Private.AccountInstrument ai) == false)
        {
            marginFeedback.Success = false;
            marginFeedback.ErrorMessage = $"Failed to look up account instrument for symbolSW {symbolSW} on {PrivateExchange.ExchangeName}.";
            await ProvideMarginAndLeverageFeedback(marginFeedback);
            // Awaiting Task.FromResult just yields marginFeedback; the same applies to every
            // return in this method.
            return await Task.FromResult(marginFeedback);
        }

        if (ai.MarginMode != newMarginMode)
        {
            Bitget_Change_Margin marginRequest = new Bitget_Change_Margin();
            marginRequest.ProductType = GetProductType(ai.ExchangeInstrumentKind);
            // Only Cross maps to "crossed"; every other MarginMode value is sent as "isolated".
            marginRequest.MarginMode = newMarginMode == MarginMode.Cross ? "crossed" : "isolated";
            marginRequest.MarginCoin = GetMarginCoin(ai.ExchangeInstrumentKind, ai);
            marginRequest.Symbol = ai.SymbolExchange;

            try
            {
                await _bitgetPrivateExchange.SetInstrumentMarginMode(marginRequest);
                // The cached mode changes only after the exchange call returns without throwing,
                // so a failed request leaves the local instrument as it was.
                ai.MarginMode = newMarginMode;
                InvokeAccountInstrumentsUpdatedAndCleanDirtyPOCOs();
                marginFeedback.Success = true;
                marginFeedback.MarginMode = newMarginMode;
                await ProvideMarginAndLeverageFeedback(marginFeedback);
                return await Task.FromResult(marginFeedback);
            }
            catch (Exception ex)
            {
                // Any exception type, including exchange errors, is reduced to its message here.
                marginFeedback.Success = false;
                marginFeedback.ErrorMessage = ex.Message;
                await ProvideMarginAndLeverageFeedback(marginFeedback);
                return await Task.FromResult(marginFeedback);
            }
        }
        else
        {
            marginFeedback.Success = false;
            marginFeedback.ErrorMessage = $"Margin mode is already set to {newMarginMode} for this instrument.";
            await ProvideMarginAndLeverageFeedback(marginFeedback);
            return await Task.FromResult(marginFeedback);
        }
    }
    /// <summary>
    /// Sets leverage for the margin mode currently cached on the instrument. A request is sent only
    /// when the value differs from the cached leverage for that mode. The cached leverage is then
    /// updated from the exchange response rather than from the argument.
    /// </summary>
    public override async Task<SWMarginAndLeverageFeedback> AdjustAccountInstrumentLeverage(string symbolSW, decimal leverage)
    {
        var leverageFeedback = new SWMarginAndLeverageFeedback();
        leverageFeedback.ExchangeName = PrivateExchange.ExchangeName;
        leverageFeedback.ExchangeSite = PrivateExchange.ExchangeSite;
        leverageFeedback.Leverage = leverage;

        // Zero leverage returns right away, with no lookup, request or published feedback.
        if (leverage == 0)
        {
            return leverageFeedback;
        }

        if (TryGetAccountInstrumentInternal(symbolSW, out Private.AccountInstrument ai) == false)
        {
            leverageFeedback.Success = false;
            leverageFeedback.ErrorMessage = $"Failed to look up account instrument for symbolSW {symbolSW} on {PrivateExchange.ExchangeName}.";
            await ProvideMarginAndLeverageFeedback(leverageFeedback);
            return leverageFeedback;
        }

        // For example, in Cross mode with CrossMarginLeverage 10, a request for 20 is sent and a
        // request for 10 falls through to the "already set" branch; a mode that is neither Cross
        // nor Isolated also falls through.
        if ((leverage != ai.CrossMarginLeverage && ai.MarginMode == MarginMode.Cross) ||
            (leverage != ai.IsolatedMarginLeverage && ai.MarginMode == MarginMode.Isolated))
        {
            Bitget_Change_Leverage leverageRequest = new Bitget_Change_Leverage();
            leverageRequest.ProductType = GetProductType(ai.ExchangeInstrumentKind);
            leverageRequest.Leverage = leverage.ToString();
            leverageRequest.MarginCoin = GetMarginCoin(ai.ExchangeInstrumentKind, ai);
            leverageRequest.Symbol = ai.SymbolExchange;

            try
            {
                // Bitget requires leverage to be set for each side (long and short) if the instrument is in isolated margin mode.
                // Unless AdjustAccountInstrumentLeverage() offers more control over the leverage being set, we ensure both sides are updated.
                if (ai.MarginMode == MarginMode.Isolated)
                {
                    // The same request object is sent twice, changing only HoldSide, and each
                    // side's leverage is read from its own response.
                    leverageRequest.HoldSide = "long";
                    Bitget_Change_Leverage_Margin_Feedback longFeedback = await _bitgetPrivateExchange.SetInstrumentLeverage(leverageRequest);
                    decimal? longLeverage = longFeedback.LongLeverage;

                    leverageRequest.HoldSide = "short";
                    Bitget_Change_Leverage_Margin_Feedback shortFeedback = await _bitgetPrivateExchange.SetInstrumentLeverage(leverageRequest);
                    decimal? shortLeverage = shortFeedback.ShortLeveage;

                    // The sandwich model of account instrument only supports one margin leverage per instrument.
                    if (shortLeverage != longLeverage)
                    {
                        // This lands in the general catch below, so the feedback carries this
                        // message and the cached isolated leverage is not changed.
                        throw new NotImplementedException($"Sandwich does not yet support different leverage for short and long for exchange Bitget");
                    }

                    ai.IsolatedMarginLeverage = longLeverage;
                }
                else
                {
                    Bitget_Change_Leverage_Margin_Feedback response = await _bitgetPrivateExchange.SetInstrumentLeverage(leverageRequest);
                    // The cached cross leverage is whatever the exchange reports back, which may
                    // be null if the response lacks it.
                    ai.CrossMarginLeverage = response.CrossMarginLeverage;
                }

                leverageFeedback.Success = true;

                // Runs only on success, so the cached instrument is not republished after an
                // exception.
                InvokeAccountInstrumentsUpdatedAndCleanDirtyPOCOs();
            }
            catch (MITEVEX.Models.EngineModels.ExchangeException e)
            {
                // Exchange errors keep the full error as ExchangeFeedback and its message as
                // ErrorMessage; other exceptions below keep only the message.
                leverageFeedback.Success = false;
                leverageFeedback.ExchangeFeedback = e.ExchangeError.ToString();
                leverageFeedback.ErrorMessage = e.ExchangeError.ExchangeErrorMessage;
            }
            catch (Exception ex)
            {
                leverageFeedback.Success = false;
                leverageFeedback.ErrorMessage = ex.Message;
            }

            await ProvideMarginAndLeverageFeedback(leverageFeedback);
            return leverageFeedback;
        }
        // Reached when the leverage already matches the cached value for the current mode.
        leverageFeedback.Success = false;
        leverageFeedback.ErrorMessage = $"Leverage is already set to {leverage} for this instrument.";

        await ProvideMarginAndLeverageFeedback(leverageFeedback);
        return await Task.FromResult(leverageFeedback);
    }
    /// <summary>
    /// Changes the position mode to hedge or one-way. The request carries only the product type of
    /// the symbol's instrument kind, not the symbol itself. Only that instrument's cached mode is
    /// updated on success.
    /// </summary>
    public override async Task<SWPositionModeFeedback> ChangePositionMode(string symbolSW, PositionMode newPositionMode, bool exchangeInstrumentKindWide = true)
    {
        var positionModeFeedback = new SWPositionModeFeedback()
        {
            ExchangeName = PrivateExchange.ExchangeName,
            ExchangeSite = PrivateExchange.ExchangeSite
        };
        try
        {

            if (TryGetAccountInstrumentInternal(symbolSW, out Private.AccountInstrument ai) == false)
            {
                positionModeFeedback.Success = false;
                positionModeFeedback.ErrorMessage = "Cannot lookup account instrument for symbol MITEVEX: " + symbolSW + " on Bitget";
                await ProvidePositionModeFeedback(positionModeFeedback);
                return positionModeFeedback;
            }

            Bitget_Change_Position_Mode requestObject = new()
            {
                ProductType = GetProductType(ai.ExchangeInstrumentKind),
                PositionMode = newPositionMode == PositionMode.Hedge ? "hedge_mode" : "one_way_mode"
            };

            var response = await _bitgetPrivateExchange.SetInstrumentPositionMode(requestObject);

            // A null response is a failure: ErrorMessage is set but the cached mode is left
            // unchanged.
            if (response != null)
            {
                positionModeFeedback.PositionMode = newPositionMode;
                positionModeFeedback.Success = true;
                ai.PositionMode = newPositionMode;
                InvokeAccountInstrumentsUpdatedAndCleanDirtyPOCOs();
            }
            else
            {
                positionModeFeedback.ErrorMessage = "failed to set position mode";
            }

        }
        catch (MITEVEX.Models.EngineModels.ExchangeException e)
        {
            // Only ExchangeException is caught here; any other exception leaves the method without
            // publishing feedback.
            positionModeFeedback.Success = false;
            positionModeFeedback.ExchangeFeedback = e.ExchangeError.ToString();
            positionModeFeedback.ErrorMessage = e.ExchangeError.ExchangeErrorMessage;
        }

        await ProvidePositionModeFeedback(positionModeFeedback);
        return positionModeFeedback;
    }
    /// <summary>
    /// Probes futures access when the account loads by requesting USDT futures balances; the
    /// balances are discarded. Any exception is passed to CheckAndSetPermissionFlags and does not
    /// propagate.
    /// </summary>
    private async Task CheckFuturesPermissionsOnAccountLoad()
    {
        try
        {
            var swBalanceFeedback = await _bitgetPrivateExchange.GetUSDTFuturesBalances();
        }
        catch (Exception ex)
        {
            await CheckAndSetPermissionFlags(ex);
        }
    }
}
