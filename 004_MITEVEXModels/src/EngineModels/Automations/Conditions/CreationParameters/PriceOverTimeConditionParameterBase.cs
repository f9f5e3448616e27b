using MITEVEX.WebService.Models;

namespace MITEVEX.Models.EngineModels.Automations.Conditions.CreationParameters;

public abstract class PriceOverTimeConditionParameterBase : IConditionParameters {
    public abstract ConditionType ConditionType {get;}
    public int? SecondsToRemainWithinRange { get; init; }
    /// <summary>
    /// Operator and target price have setters, unlike the market fields, so they can change after
    /// creation.
    /// </summary>
    public required PriceBasedConditionOperators PriceBasedConditionOperator { get; set; }

    /// <summary>
    /// Price that will make the condition true.
    /// </summary>
    public required decimal TargetPrice { get; set; }

    //Used to get updates from StockDataSocket subscription.
    public required ExchangeName ExchangeName { get; init; }
    /// <summary>
    /// Not required; when omitted it stays at the enum's zero value.
    /// </summary>
    public ExchangeSite Site { get; init; }
    public required string SymbolSW { get; init; }
}
