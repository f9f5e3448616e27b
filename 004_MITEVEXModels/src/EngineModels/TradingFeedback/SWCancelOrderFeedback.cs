/*
 * Records the outcome of cancelling one order and turns it into a readable message. The
 * constructor fills the shared trade fields from the cancel request, and SetSWOrder later adds the
 * matched order and its ClientOrderId. The caller sets TradeState and
 * OrderStateIsCancelledInSWExchange before DisplayString is read, because the text is built from
 * them on each read.
 */
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels.TradingFeedback;

public class SWCancelOrderFeedback : SWTradeFeedback
{
    /// <summary>
    /// Private setters with JsonInclude let the deserializer restore these values, while other code
    /// can set them only through the constructor and SetSWOrder.
    /// </summary>
    [JsonInclude]
    public SWOrderDTO SWOrder { get; private set; }
    [JsonInclude]
    public SWCancelOrder CancelOrder { get; private set; }
    public bool OrderStateIsCancelledInSWExchange { get; set; }

    /// <summary>
    /// Parameterless constructor for the JSON deserializer; because it is private, outside code
    /// must use the public one.
    /// </summary>
    [JsonConstructor]
    private SWCancelOrderFeedback() { }

    /// <summary>
    /// SymbolSW is not set here, so messages leave out the symbol unless a caller assigns it.
    /// </summary>
    public SWCancelOrderFeedback(SWCancelOrder cancelOrder, ExchangeName exchangeName, ExchangeSite exchangeSite)
    {
        this.TradeType = TradeType.Cancel;
        this.ExchangeName = exchangeName;
        this.ExchangeSite = exchangeSite;
        this.ExchangeOrderId = cancelOrder.OrderId;
        this.OrderCreationSource = cancelOrder.OrderCreationSource;
        this.CancelOrder = cancelOrder;
    }

    /// <summary>
    /// swOrder must not be null, because its ClientOrderId is read straight away.
    /// </summary>
    public void SetSWOrder(SWOrderDTO swOrder)
    {
        this.SWOrder = swOrder;
        this.ClientOrderId = swOrder.ClientOrderId;

    }

    /// <summary>
    /// Each branch names the exchange and ExchangeOrderId and adds the symbol and ClientOrderId
    /// only when they are non-empty; the Successful branch leaves out the error fields.
    /// </summary>
    protected override string GetDisplayString()
    {

        string text = "";

        switch (TradeState)
        {
            case TradeState.Successful:

                text = "Order cancellation successful ";

                if (!String.IsNullOrEmpty(this.SymbolSW))
                {
                    text += "for symbol " + this.SymbolSW + " ";
                }

                text += $"on exchange {this.ExchangeName} {this.ExchangeSite} ExchangeOrderId: {ExchangeOrderId} ";

                if (!String.IsNullOrEmpty(this.ClientOrderId))
                {
                    text += "ClientOrderId: " + this.ClientOrderId;
                }

                // The flag defaults to false, so unless a caller sets it every message ends with
                // the reconciliation note, even on success.
                if (!this.OrderStateIsCancelledInSWExchange)
                {
                    text += " This order's state could not be determined to be cancelled has been flagged for reconciliation.";
                }

                break;

            case TradeState.Failed:

                text = "Order cancellation failed ";

                if (!String.IsNullOrEmpty(this.SymbolSW))
                {
                    text += "for symbol " + this.SymbolSW + " ";
                }

                text += $"on exchange {this.ExchangeName} {this.ExchangeSite} ExchangeOrderId: {ExchangeOrderId} ";

                if (!String.IsNullOrEmpty(this.ClientOrderId))
                {
                    text += "ClientOrderId: " + this.ClientOrderId + " ";
                }

                // ErrorMessage is appended with no trailing space, so a following error code
                // reads, for example, "Error message: Timeout Error code: 42.".
                if (!String.IsNullOrEmpty(this.ErrorMessage))
                {
                    text += "Error message: " + this.ErrorMessage;
                }

                if (!String.IsNullOrEmpty(this.ErrorCode))
                {
                    text += " Error code: " + this.ErrorCode + ".";
                }

                if (!this.OrderStateIsCancelledInSWExchange)
                {
                    text += " This order's state could not be determined to be cancelled has been flagged for reconciliation.";
                }

                break;

            default:

                text = "Unkown status for order cancellation ";

                if (!String.IsNullOrEmpty(this.SymbolSW))
                {
                    text += "with symbol " + this.SymbolSW + " ";
                }

                text += $"on exchange {this.ExchangeName} {this.ExchangeSite} ExchangeOrderId: {ExchangeOrderId} ";

                if (!String.IsNullOrEmpty(this.ClientOrderId))
                {
                    text += "ClientOrderId: " + this.ClientOrderId + " ";
                }

                if (!String.IsNullOrEmpty(this.ErrorMessage))
                {
                    text += "Error message: " + this.ErrorMessage;
                }

                if (!String.IsNullOrEmpty(this.ErrorCode))
                {
                    text += " Error code: " + this.ErrorCode + ".";
                }

                if (!this.OrderStateIsCancelledInSWExchange)
                {
                    text += " This order's state could not be determined to be cancelled has been flagged for reconciliation.";
                }

                break;
        }

        return text;
    }
}
