/*
 * Abstract base for order feedback: it holds the shared exchange, order, error and logging fields,
 * and each subclass supplies its message through GetDisplayString. DisplayString calls that method
 * on every read, so the text always matches the current field values.
 */
using MITEVEX.WebService.Models;
using MITEVEX.Models.EngineModels;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels.TradingFeedback;

/// <summary>
/// Polymorphic JSON uses each class name as the type discriminator, so renaming a subclass stops
/// JSON stored under the old name from resolving.
/// </summary>
[JsonDerivedType(typeof(SWAmendOrderCancelReplaceFeedback), typeDiscriminator: nameof(SWAmendOrderCancelReplaceFeedback))]
[JsonDerivedType(typeof(SWNativeAmendOrderFeedback), typeDiscriminator: nameof(SWNativeAmendOrderFeedback))]
[JsonDerivedType(typeof(SWPlaceOrderFeedback), typeDiscriminator: nameof(SWPlaceOrderFeedback))]
[JsonDerivedType(typeof(SWCancelOrderFeedback), typeDiscriminator: nameof(SWCancelOrderFeedback))]
public abstract class SWTradeFeedback
{
    public OrderCreationSource OrderCreationSource { get; set; }
    public TradeType TradeType { get; set; }
    public TradeState TradeState { get; set; }
    public ExchangeName ExchangeName { get; set; }
    public ExchangeSite ExchangeSite { get; set; }
    public string SymbolSW { get; set; }
    public string ExchangeOrderId { get; set; } = "";
    public string ClientOrderId { get; set; } = "";
    public object ExchangeFeedback { get; set; }
    public string ErrorMessage { get; set; } = "";
    public string ErrorCode { get; set; } = "";

    /// <summary>
    /// By default new feedback is flagged for the app logs at High severity, unless the caller
    /// changes these values.
    /// </summary>
    public bool WriteToAppLogs { get; set; } = true;
    public ErrorSeverity ErrorSeverity { get; set; } = ErrorSeverity.High;

    public string DisplayString
    {
        get
        {
            return GetDisplayString();
        }
    }

    protected abstract string GetDisplayString();

}
