/*
 * Place-order action that keeps typed results, each pairing order feedback with a trade state, and
 * exposes them through the base class's untyped members.
 */
using System.Linq;
using System.Text.Json.Serialization;
using MITEVEX.Models.EngineModels.Automations.Actions.CreationParameters;
using MITEVEX.Models.EngineModels.TradingFeedback;

namespace MITEVEX.Models.EngineModels.Automations.Actions;

public class PlaceOrderActionModel : ActionModelBase {

    public override ActionType ActionType
        => ActionType.PlaceOrder;

    [JsonIgnore]
    public override IActionParameters ParameterBase => Parameters;

    public List<RunActionResult<SWPlaceOrderFeedback, TradeState>> PlaceOrderActionResults { get; init;} = [];

    /// <summary>
    /// Builds a new list on each read, so adding to or clearing it leaves PlaceOrderActionResults
    /// unchanged; use ResetActionHistory to clear the history.
    /// </summary>
    [JsonIgnore]
    public override List<RunActionResult> ActionResults 
        => PlaceOrderActionResults.Cast<RunActionResult>().ToList();

    public override void ResetActionHistory()
        => PlaceOrderActionResults.Clear();

    public required PlaceOrderActionParameters Parameters { get; init; }
}
