/*
 * Records the outcome of placing a limit or market order and builds its message. The constructor
 * takes the symbol, source and request from the SWPlaceOrder; the caller later sets TradeState,
 * ExchangeOrderId, the error fields and OrderAddedToSWExchange. GetDisplayString branches first on
 * TradeState and then on the runtime type of PlaceOrder, and each message includes the request's
 * own ToString. Any other request type yields an empty string in every state.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels.TradingFeedback;

public class SWPlaceOrderFeedback : SWTradeFeedback
{

    /// <summary>
    /// Private setter with JsonInclude, so the request survives a JSON round trip but is set from
    /// outside only through the constructor.
    /// </summary>
    [JsonInclude]
    public SWPlaceOrder PlaceOrder { get; private set; }
    /// <summary>
    /// Starts false; while it is still false, success and unknown-state messages carry the
    /// reconciliation note.
    /// </summary>
    public bool OrderAddedToSWExchange { get; set; }
    /// <summary>
    /// Stored for callers only; no display text here uses it.
    /// </summary>
    public decimal? BuilderFeeAppliedInBps { get; set; }

    /// <summary>
    /// Private parameterless constructor for the JSON deserializer.
    /// </summary>
    [JsonConstructor]
    private SWPlaceOrderFeedback() { }

    public SWPlaceOrderFeedback(SWPlaceOrder placeOrder, ExchangeName exchangeName, ExchangeSite exchangeSite)
    {
        // ExchangeOrderId keeps its empty default here, and the display text leaves it out while
        // it is empty.
        this.TradeType = TradeType.Place;
        this.ExchangeName = exchangeName;
        this.ExchangeSite = exchangeSite;
        this.SymbolSW = placeOrder.SymbolSW;
        this.OrderCreationSource = placeOrder.OrderCreationSource;
        this.PlaceOrder = placeOrder;
    }

    /// <summary>
    /// The limit type is tested before the market type in every state, so an object matching both
    /// gets the limit wording.
    /// </summary>
    protected override string GetDisplayString()
    {

        string text = "";

        switch (TradeState)
        {
            case TradeState.Successful:

                if (PlaceOrder is SWPlaceLimitOrder)
                {
                    text = "Limit order placed: " + (PlaceOrder as SWPlaceLimitOrder).ToString();

                    if (!String.IsNullOrEmpty(this.ExchangeOrderId))
                    {
                        text += " ExchangeOrderId: " + ExchangeOrderId + ".";
                    }

                    // Success text reads "Limit order placed: <order> ExchangeOrderId: X. On
                    // <exchange> <site>.", with the id part left out when it is empty.
                    text = text + " On " + ExchangeName + " " + ExchangeSite + ".";

                    if (!OrderAddedToSWExchange)
                    {
                        text += " This order could not be added to Sandwich's internal collection of orders in a reasonable time and has been flagged for reconciliation.";
                    }
                }
                else if (PlaceOrder is SWPlaceMarketOrder)
                {
                    // Market success text has the same shape as the limit one: the request text,
                    // an optional id, the exchange and site, then the note if the order was not
                    // added.
                    text = "Market order placed: " + (PlaceOrder as SWPlaceMarketOrder).ToString();

                    if (!String.IsNullOrEmpty(this.ExchangeOrderId))
                    {
                        text += " ExchangeOrderId: " + ExchangeOrderId + ".";
                    }

                    text = text + " On " + ExchangeName + " " + ExchangeSite + ".";

                    if (!OrderAddedToSWExchange)
                    {
                        text += " This order could not be added to Sandwich's internal collection of orders in a reasonable time and has been flagged for reconciliation.";
                    }

                }

                break;

            case TradeState.Failed:

                if (PlaceOrder is SWPlaceLimitOrder)
                {
                    // Failure text leads with the error and then the order, so the cause is read
                    // first.
                    string failedMessage = "Limit order failed.";

                    if (!String.IsNullOrEmpty(this.ErrorMessage))
                    {
                        failedMessage = failedMessage + " ErrorMessage: " + ErrorMessage;
                    }

                    // Trim drops any trailing spaces of ErrorMessage, so the period check below
                    // looks at its real last character.
                    failedMessage = failedMessage.Trim();

                    // Length - 1 cannot go negative because the literal prefix keeps the string
                    // non-empty. For example, ErrorMessage "Insufficient balance" gives "Limit
                    // order failed. ErrorMessage: Insufficient balance.", while a message already
                    // ending in "." is left as it is.
                    if (failedMessage.Substring(failedMessage.Length - 1) != ".")
                    {
                        failedMessage += ".";
                    }

                    // The code is added after the period check, so it always follows a full stop:
                    // "... balance. Error code: 7.".
                    if (!String.IsNullOrEmpty(this.ErrorCode))
                    {
                        failedMessage = failedMessage + " Error code: " + ErrorCode + ".";
                    }

                    failedMessage = failedMessage + " " + (PlaceOrder as SWPlaceLimitOrder).ToString();

                    if (!String.IsNullOrEmpty(this.ExchangeOrderId))
                    {
                        failedMessage = failedMessage + " ExchangeOrderId: " + ExchangeOrderId + ".";
                    }

                    // Unlike the success and unknown branches, the failed text ends without a
                    // period and never adds the reconciliation note.
                    text = failedMessage + " On " + ExchangeName + " " + ExchangeSite;
                }
                else if (PlaceOrder is SWPlaceMarketOrder)
                {
                    // Same steps as the limit branch, differing only in the lead text and the
                    // cast.
                    string failedMessage = "Market order failed.";

                    if (!String.IsNullOrEmpty(this.ErrorMessage))
                    {
                        failedMessage = failedMessage + " ErrorMessage: " + ErrorMessage;
                    }

                    failedMessage = failedMessage.Trim();

                    if (failedMessage.Substring(failedMessage.Length - 1) != ".")
                    {
                        failedMessage += ".";
                    }

                    if (!String.IsNullOrEmpty(this.ErrorCode))
                    {
                        failedMessage = failedMessage + " Error code: " + ErrorCode + ".";
                    }

                    failedMessage = failedMessage + " " + (PlaceOrder as SWPlaceMarketOrder).ToString();

                    if (!String.IsNullOrEmpty(this.ExchangeOrderId))
                    {
                        failedMessage = failedMessage + " ExchangeOrderId: " + ExchangeOrderId + ".";
                    }

                    text = failedMessage + " On " + ExchangeName + " " + ExchangeSite;
                }

                break;

            // Any state other than Successful or Failed uses the failure layout but, as on
            // success, ends with a period and adds the reconciliation note when
            // OrderAddedToSWExchange is false.
            default:

                if (PlaceOrder is SWPlaceLimitOrder)
                {
                    string failedMessage = "Unknown state for limit order.";

                    if (!String.IsNullOrEmpty(this.ErrorMessage))
                    {
                        failedMessage = failedMessage + " ErrorMessage: " + ErrorMessage;
                    }

                    failedMessage = failedMessage.Trim();

                    if (failedMessage.Substring(failedMessage.Length - 1) != ".")
                    {
                        failedMessage += ".";
                    }

                    if (!String.IsNullOrEmpty(this.ErrorCode))
                    {
                        failedMessage = failedMessage + " Error code: " + ErrorCode + ".";
                    }

                    failedMessage = failedMessage + " " + (PlaceOrder as SWPlaceLimitOrder).ToString();

                    if (!String.IsNullOrEmpty(this.ExchangeOrderId))
                    {
                        failedMessage = failedMessage + " ExchangeOrderId: " + ExchangeOrderId + ".";
                    }

                    text = failedMessage + " On " + ExchangeName + " " + ExchangeSite + ".";

                    if (!OrderAddedToSWExchange)
                    {
                        text += " This order could not be added to Sandwich's internal collection of orders in a reasonable time and has been flagged for reconciliation.";
                    }
                }
                else if (PlaceOrder is SWPlaceMarketOrder)
                {
                    // Mirrors the limit branch above, with market wording.
                    string failedMessage = "Unknown state for market order.";

                    if (!String.IsNullOrEmpty(this.ErrorMessage))
                    {
                        failedMessage = failedMessage + " ErrorMessage: " + ErrorMessage;
                    }

                    failedMessage = failedMessage.Trim();

                    if (failedMessage.Substring(failedMessage.Length - 1) != ".")
                    {
                        failedMessage += ".";
                    }

                    if (!String.IsNullOrEmpty(this.ErrorCode))
                    {
                        failedMessage = failedMessage + " Error code: " + ErrorCode + ".";
                    }

                    failedMessage = failedMessage + " " + (PlaceOrder as SWPlaceMarketOrder).ToString();

                    if (!String.IsNullOrEmpty(this.ExchangeOrderId))
                    {
                        failedMessage = failedMessage + " ExchangeOrderId: " + ExchangeOrderId + ".";
                    }

                    text = failedMessage + " On " + ExchangeName + " " + ExchangeSite + ".";

                    if (!OrderAddedToSWExchange)
                    {
                        text += " This order could not be added to Sandwich's internal collection of orders in a reasonable time and has been flagged for reconciliation.";
                    }
                }

                break;
        }

        return text;

    }

}
