/*
 * Records the outcome of amending an order by cancelling it and placing it again. The constructor
 * stores the amend request, the exchange and the creation source. SetOriginalOrder then captures
 * the symbol, the client id and the values from before the amendment, and the cancel and place
 * steps attach their own feedback through the two setters. GetDisplayString builds a message whose
 * wording depends on TradeState, and adds change lines only for fields the amend touched and whose
 * values differ.
 */
using System;
using MITEVEX.Models.DTO.Private;
using MITEVEX.WebService.Models;
using System.Text.Json.Serialization;
using Newtonsoft.Json.Linq;

namespace MITEVEX.Models.EngineModels.TradingFeedback;

public class SWAmendOrderCancelReplaceFeedback : SWTradeFeedback
{
    /// <summary>
    /// JsonInclude lets System.Text.Json fill these private setters when reading back.
    /// </summary>
    [JsonInclude]
    public SWAmendOrder AmendOrder { get; private set; }
    [JsonInclude]
    public MITEVEX.Models.DTO.Private.SWOrderDTO OriginalOrder { get; private set; }

    /// <summary>
    /// Set only by SetOriginalOrder, and only for fields the amend request changes; otherwise they
    /// stay null.
    /// </summary>
    public decimal? QuantityBeforeAmendment { get; set; }
    public decimal? PriceBeforeAmendment { get; set; }

    [JsonInclude]
    public SWCancelOrderFeedback CancelOrderFeedback { get; private set; }
    [JsonInclude]
    public SWPlaceOrderFeedback PlaceOrderFeedback { get; private set; }

    /// <summary>
    /// Used only by deserialization; AmendOrder is then whatever the JSON held.
    /// </summary>
    [JsonConstructor]
    private SWAmendOrderCancelReplaceFeedback()
    {
    }

    /// <summary>
    /// TradeType is fixed to Amend, and OrderCreationSource is copied from the amend request.
    /// </summary>
    public SWAmendOrderCancelReplaceFeedback(SWAmendOrder amendOrder, ExchangeName exchangeName, ExchangeSite exchangeSite)
    {
        TradeType = TradeType.Amend;
        ExchangeName = exchangeName;
        ExchangeSite = exchangeSite;
        AmendOrder = amendOrder;
        OrderCreationSource = amendOrder.OrderCreationSource;
    }
    /// <summary>
    /// Call this before displaying; without it the symbol, the client id and both before-values
    /// stay unset, and no change lines appear.
    /// </summary>
    public void SetOriginalOrder(SWOrderDTO order)
    {
        this.OriginalOrder = order;
        SymbolSW = order.SymbolSW;
        ClientOrderId = order.ClientOrderId;
        if (AmendOrder.Quantity != null)
        {
            // Takes the exchange-side quantity, QuantityExchange, as the value before the
            // amendment.
            QuantityBeforeAmendment = order.QuantityExchange;
        }
        if (AmendOrder.Price != null)
        {
            PriceBeforeAmendment = order.Price;
        }
    }
    public void SetCancelOrderFeedback(MITEVEX.Models.EngineModels.TradingFeedback.SWCancelOrderFeedback cancelOrderFeedback)
    {
        this.CancelOrderFeedback = cancelOrderFeedback;
    }
    public void SetPlaceOrderFeedback(SWPlaceOrderFeedback placeOrderFeedback)
    {
        this.PlaceOrderFeedback = placeOrderFeedback;
    }
    protected override string GetDisplayString()
    {
        string toRet = "";
        switch (TradeState)
        {
            case TradeState.Successful:
                // Every branch follows its lead sentence with ExchangeOrderId and ClientOrderId,
                // each only when it is set.
                toRet = $"Amend order successful for symbol {SymbolSW} on exchange {ExchangeName} {ExchangeSite}.";
                if (!string.IsNullOrEmpty(ExchangeOrderId))
                {
                    toRet += " Order ID: " + ExchangeOrderId + ".";
                }
                if (!string.IsNullOrEmpty(ClientOrderId))
                {
                    toRet += " Client Order ID: " + ClientOrderId + ".";
                }
                // Compares magnitudes: a quantity of -5 before and 5 after prints nothing, while 5
                // before and 3 after prints " Quantity changed from 5 to 3."
                if (AmendOrder.Quantity != null && QuantityBeforeAmendment != null && AmendOrder.Quantity != null && (Math.Abs(AmendOrder.Quantity.Value) != Math.Abs(QuantityBeforeAmendment.Value)))
                {
                    toRet += $" Quantity changed from {QuantityBeforeAmendment.Value} to {AmendOrder.Quantity.Value}.";
                }
                // Price compares exact values: 100 before and 101 after prints " Price changed
                // from 100 to 101."
                if (AmendOrder.Price != null && PriceBeforeAmendment != null && AmendOrder.Price != null && (AmendOrder.Price.Value != PriceBeforeAmendment.Value))
                {
                    toRet += $" Price changed from {PriceBeforeAmendment.Value} to {AmendOrder.Price}.";
                }
                // The nested feedback text is appended inline after a label, with no separator
                // beyond the colon.
                if (CancelOrderFeedback != null)
                {
                    toRet += " CancelOrderFeedback:" + CancelOrderFeedback.DisplayString;
                }
                if (PlaceOrderFeedback != null)
                {
                    toRet += " PlaceOrderFeedback:" + PlaceOrderFeedback.DisplayString;
                }
                break;
            // The failure text includes the error message and code, which the success branch
            // leaves out; the message gets no trailing period.
            case TradeState.Failed:
                toRet = $"Amend order failed for symbol {SymbolSW} on exchange {ExchangeName} {ExchangeSite}.";
                if (!string.IsNullOrEmpty(ExchangeOrderId))
                {
                    toRet += " Order ID: " + ExchangeOrderId + ".";
                }
                if (!string.IsNullOrEmpty(ClientOrderId))
                {
                    toRet += " Client Order ID: " + ClientOrderId + ".";
                }
                if (!string.IsNullOrEmpty(ErrorMessage))
                {
                    toRet += " Error message: " + ErrorMessage;
                }
                if (!string.IsNullOrEmpty(ErrorCode))
                {
                    toRet += " Error code: " + ErrorCode + ".";
                }
                if (CancelOrderFeedback != null)
                {
                    toRet += " CancelOrderFeedback:" + CancelOrderFeedback.DisplayString;
                }
                if (PlaceOrderFeedback != null)
                {
                    toRet += " PlaceOrderFeedback:" + PlaceOrderFeedback.DisplayString;
                }
                break;
            // Unknown and any unlisted state share this branch, which has the same content as
            // Failed under a different lead sentence.
            case TradeState.Unknown:
            default:
                toRet = $"Unknown status for amend order for symbol {SymbolSW} on exchange {ExchangeName} {ExchangeSite}.";
                if (!string.IsNullOrEmpty(ExchangeOrderId))
                {
                    toRet += " Order ID: " + ExchangeOrderId + ".";
                }
                if (!string.IsNullOrEmpty(ClientOrderId))
                {
                    toRet += " Client Order ID: " + ClientOrderId + ".";
                }
                if (!string.IsNullOrEmpty(ErrorMessage))
                {
                    toRet += " Error message: " + ErrorMessage;
                }
                if (!string.IsNullOrEmpty(ErrorCode))
                {
                    toRet += " Error code: " + ErrorCode + ".";
                }
                if (CancelOrderFeedback != null)
                {
                    toRet += " CancelOrderFeedback:" + CancelOrderFeedback.DisplayString;
                }
                if (PlaceOrderFeedback != null)
                {
                    toRet += " PlaceOrderFeedback:" + PlaceOrderFeedback.DisplayString;
                }
                break;
        }
        return toRet;
    }
}
