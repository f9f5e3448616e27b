/*
 * Places one order on Lighter and reports the outcome through a single feedback object. PlaceOrder
 * resolves the instrument and market index, assigns a numeric client order index, builds the order
 * info and sends it through the private exchange. Any failure before or during the send sets
 * Failed, reports the feedback and returns early. After sending, it looks up the exchange order id
 * from the transaction hash, first with TryGetOrderIdAndOrderFeedback and then over REST if that
 * finds nothing. A found id marks the order Booked, registers it in the local order set and
 * notifies the cashier. ProvideTradingFeedback is called exactly once on every path.
 */
using Nethereum.ABI.Encoders;
using Nethereum.Signer;
using MITEVEX.Engine.Exchanges.Extensions;
using MITEVEX.Engine.Exchanges.Lighter.Models;
using MITEVEX.Engine.Exchanges.Lighter.Utils;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Feedback;
using MITEVEX.Models.EngineModels.Request;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.ExchangeModels;
using MITEVEX.Models.ExchangeModels.Lighter.Private;
using MITEVEX.Utilities;
using System.Collections.Immutable;
using System.Net.WebSockets;
using System.Security;
using System.Text.Json;
using System.Threading.Channels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Lighter;

public partial class LighterSWExchange : SWExchangeBase
{
    public async Task<SWPlaceOrderFeedback> PlaceOrder(SWPlaceOrder order)
    {
        var feedback = BuildSWPlaceOrderFeedback(order);

        // An unknown SymbolSW fails the order before any client id is assigned.
        if (!Bob.TryGetSWInstrumentInternal(order.SymbolSW, out var swInstrument))
        {
            feedback.TradeState = TradeState.Failed;
            feedback.ErrorMessage = $"Could not retrieve SWInstrument from symbolSW {order.SymbolSW} on Exchange {PrivateExchange.ExchangeName}";
            await ProvideTradingFeedback(feedback);
            return feedback;
        }

        if (!_lighterBob.TryGetMarketIndexFromSymbolExchange(swInstrument.SymbolExchange, out var marketIndex))
        {
            feedback.TradeState = TradeState.Failed;
            feedback.ErrorMessage = $"Could not find market index for {swInstrument.SymbolExchange} on {Bob.ExchangeName}. Please send logs for this error to be fixed.";
            await ProvideTradingFeedback(feedback);
            return feedback;
        }

        // We need to set the clientOrderId on the order object and the execution feedback.
        await AssignClientIdToOrder(order, swInstrument.ExchangeInstrumentKind, feedback);

        // The order info needs the client id as a long, but AssignClientIdToOrder leaves a string
        // on the order, so a non-integer value fails here before anything is sent.
        if (!long.TryParse(order.ClientOrderId, out var clientOrderIndex))
        {
            feedback.TradeState = TradeState.Failed;
            feedback.ErrorMessage = $"Attempted to assign invalid ClientOrderIndex {order.ClientOrderId} on {Bob.ExchangeName}. Please send logs for this error to be fixed.";
            await ProvideTradingFeedback(feedback);
            return feedback;
        }

        LighterPlaceOrderInfo lighterOrder;

        try
        {
            // marketIndex is nullable, and a true result from TryGetMarketIndexFromSymbolExchange
            // is taken to mean it has a value. Exceptions while building the order are reported as
            // a failed order rather than rethrown.
            lighterOrder = this.GetLighterPlaceOrderInfo(order, swInstrument, marketIndex!.Value, clientOrderIndex);

        }
        catch (Exception ex)
        {
            feedback.TradeState = TradeState.Failed;
            feedback.ErrorMessage = $"Encountered exception while generating LighterPlaceOrderInfo, ex.Message: {ex.Message}";
            await ProvideTradingFeedback(feedback);
            return feedback;
        }

        // The fee is held in hundredths of a basis point, so dividing by 100 gives bps; for
        // example, 250 becomes 2.5 bps. A zero fee leaves BuilderFeeAppliedInBps unset.
        if (lighterOrder.IntegratorFeeInHundredthsOfBps > 0)
        {
            feedback.BuilderFeeAppliedInBps = (decimal)lighterOrder.IntegratorFeeInHundredthsOfBps / 100m; // just to make it expressed in bps
        }

        LighterTxResponse? resp = null;

        try
        {
            // The state is Placing during the call, so a throw moves it to Failed and a returned
            // response moves it to Placed.
            feedback.TradeState = TradeState.Placing;
            resp = await _lighterPrivateExchange.PlaceOrder(lighterOrder);
            feedback.TradeState = TradeState.Placed;
        }
        catch (Exception ex)
        {
            feedback.TradeState = TradeState.Failed;
            // The inner exception's message is used when there is one. An ExchangeException also
            // fills in structured failure details.
            feedback.ErrorMessage = ex.InnerException?.Message ?? ex.Message;

            if (ex is ExchangeException tradingEx)
                feedback.PopulateFailedTradeFeedbackFromExchangeException(tradingEx);

            await ProvideTradingFeedback(feedback);
            return feedback;
        }

        feedback.ExchangeFeedback = resp;
        feedback.ClientOrderId = lighterOrder.ClientOrderIndex.ToString();

        (string? orderId, LighterOrderPlacementFeedback? statusFeedback) = await TryGetOrderIdAndOrderFeedback(resp.TxHash);

        // Both values being null means the first lookup found nothing. Errors from the REST
        // fallback are only logged, so a lookup failure never turns a sent order into a failed
        // one.
        if (orderId is null && statusFeedback is null)
        {
            try
            {
                (orderId, statusFeedback) = await _lighterPrivateExchange.GetOrderIdAndOrderFeedbackRest(resp.TxHash);
            }
            catch (Exception ex)
            {
                await Logger.Error(ex, nameof(PlaceOrder_Internal));
            }

        }

        // An error in the status feedback overrides Placed with Failed, even though the send
        // itself returned a response.
        if (statusFeedback?.Error != null)
        {
            feedback.TradeState = TradeState.Failed;
            feedback.ErrorMessage = statusFeedback.Error.Message;
        }
        else if (orderId is not null)
        {
            feedback.ExchangeOrderId = orderId;
            feedback.TradeState = TradeState.Booked;

            var ensureId = new SWEnsureOrderAddedInfo()
            {
                ExchangeOrderId = orderId,
                SymbolExchange = swInstrument.SymbolExchange,
                ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind
            };

            // Records whether the order reached the local order set, using TryFindOrder to search
            // for it and UpdateOrders to refresh it.
            feedback.OrderAddedToSWExchange = await EnsureThisOrderIsAddedToSWOrders<LighterUserOrder>(
                ensureId,
                TryFindOrder,
                UpdateOrders);

            await _exchangeServicePackage.Cashier.NewOrderPlacementFeedback(feedback, swInstrument);
        }
        else
        {
            // Without an id the state stays Placed and the cashier is not notified.
            await Logger.Warn($"{PrivateExchange.ExchangeName} did not return an order Id for symbol: {swInstrument.SymbolExchange}. This will impact billing.");
        }

        // The status is applied last, so whatever state it sets is the one ProvideTradingFeedback
        // and the caller receive.
        if (statusFeedback?.Status is not null)
        {
            UpdatePlaceOrderFeedbackFromStatus(feedback, statusFeedback.Status.Value);
        }

        await ProvideTradingFeedback(feedback);
        return feedback;
    }
}
