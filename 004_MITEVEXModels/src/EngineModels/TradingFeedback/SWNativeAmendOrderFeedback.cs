/*
 * Records the outcome of amending an existing order in place and renders it as text. The
 * constructor copies the exchange, order id and source from the amend request. SetOriginalOrder
 * then adds the symbol, the ClientOrderId and the pre-amend quantity and price, and the caller
 * sets TradeState before DisplayString is read. Without SetOriginalOrder the before-values stay
 * null, so the success text shows no change lines and the symbol is blank.
 */
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels.TradingFeedback;

public class SWNativeAmendOrderFeedback : SWTradeFeedback
{
    [JsonInclude]
    public SWAmendOrder AmendOrder { get; private set; }
    [JsonInclude]
    public SWOrderDTO OriginalOrder { get; private set; }
    public decimal? QuantityBeforeAmendment { get; set; }
    public decimal? PriceBeforeAmendment { get; set; }

    /// <summary>
    /// Private parameterless constructor for the JSON deserializer, which fills the JsonInclude
    /// properties through their private setters.
    /// </summary>
    [JsonConstructor]
    private SWNativeAmendOrderFeedback() { }

    public SWNativeAmendOrderFeedback(SWAmendOrder amendOrder, ExchangeName exchangeName, ExchangeSite exchangeSite)
    {
        this.TradeType = TradeType.Amend;
        this.ExchangeName = exchangeName;
        this.ExchangeSite = exchangeSite;
        this.AmendOrder = amendOrder;
        this.OrderCreationSource = amendOrder.OrderCreationSource;
        this.ExchangeOrderId = amendOrder.OrderId;
    }

    /// <summary>
    /// Before-values are captured only for fields the amend request changes, so a price-only amend
    /// leaves QuantityBeforeAmendment null. AmendOrder must already be set, which the public
    /// constructor does.
    /// </summary>
    public void SetOriginalOrder(SWOrderDTO order)
    {
        this.OriginalOrder = order;
        this.SymbolSW = order.SymbolSW;
        this.ClientOrderId = order.ClientOrderId;

        if (this.AmendOrder.Quantity != null)
        {
            this.QuantityBeforeAmendment = order.QuantityExchange;
        }

        if (this.AmendOrder.Price != null)
        {
            this.PriceBeforeAmendment = order.Price;
        }
    }

    protected override string GetDisplayString()
    {
        string text = "";

        switch (TradeState)
        {
            case TradeState.Successful:

                // SymbolSW is inserted unconditionally, so it prints blank if SetOriginalOrder was
                // never called.
                text = $"Amend order successful for symbol {SymbolSW} on exchange {ExchangeName} {ExchangeSite}.";

                if (!String.IsNullOrEmpty(this.ExchangeOrderId))
                {
                    text += $" ExchangeOrderId: {ExchangeOrderId}.";
                }

                if (!String.IsNullOrEmpty(this.ClientOrderId))
                {
                    text += $" ClientOrderId: {ClientOrderId}.";
                }

                // Quantities are compared by absolute value, so a difference in sign alone is not
                // reported: before -5 and amended 5 print nothing, while before 5 and amended 3
                // print "Quantity changed from 5 to 3.".
                if (AmendOrder.Quantity != null && QuantityBeforeAmendment != null && Math.Abs(AmendOrder.Quantity.Value) != Math.Abs(QuantityBeforeAmendment.Value))
                {
                    text += $" Quantity changed from {QuantityBeforeAmendment.Value} to {AmendOrder.Quantity.Value}.";
                }

                // Price is compared exactly; a change line appears only when both the old and
                // requested prices are known and they differ.
                if (AmendOrder.Price != null && PriceBeforeAmendment != null && AmendOrder.Price != PriceBeforeAmendment.Value)
                {
                    text += $" Price changed from {PriceBeforeAmendment.Value} to {AmendOrder.Price}.";
                }

                break;

            // The failed and unknown states share one layout, adding the error message and code
            // when non-empty but never the change lines.
            case TradeState.Failed:

                text = $"Amend order failed for symbol {SymbolSW} on exchange {ExchangeName} {ExchangeSite}.";

                if (!String.IsNullOrEmpty(this.ExchangeOrderId))
                {
                    text += $" ExchangeOrderId: {ExchangeOrderId}.";
                }

                if (!String.IsNullOrEmpty(this.ClientOrderId))
                {
                    text += $" ClientOrderId: {ClientOrderId}.";
                }

                if (!String.IsNullOrEmpty(this.ErrorMessage))
                {
                    text += $" Error message: {ErrorMessage}";
                }

                if (!String.IsNullOrEmpty(this.ErrorCode))
                {
                    text += $" Error code: {ErrorCode}.";
                }

                break;

            default:

                text = $"Unknown status for amend order for symbol {SymbolSW} on exchange {ExchangeName} {ExchangeSite}.";

                if (!String.IsNullOrEmpty(this.ExchangeOrderId))
                {
                    text += $" ExchangeOrderId: {ExchangeOrderId}.";
                }

                if (!String.IsNullOrEmpty(this.ClientOrderId))
                {
                    text += $" ClientOrderId: {ClientOrderId}.";
                }

                if (!String.IsNullOrEmpty(this.ErrorMessage))
                {
                    text += $" Error message: {ErrorMessage}";
                }

                if (!String.IsNullOrEmpty(this.ErrorCode))
                {
                    text += $" Error code: {ErrorCode}.";
                }

                break;
        }


        return text;

    }


}
