using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.EngineModels.Automations.Actions.CreationParameters
{
    /// <summary>
    /// Parameters of an automation action of the desired type.
    /// It is serializable because it must be persistend with automation 
    /// description itself to MITEVEX.Server to be executed later by other instances
    /// in case if automation is bound to backup.
    /// </summary>
    public class StartAlgoActionParameters : IActionParameters
    {
        /// <summary>
        /// Fixed per class, so callers can switch on ActionType without type checks.
        /// </summary>
        public ActionType ActionType => ActionType.StartAlgo;

        /// <summary>
        /// Declared as the base type; the converter on ExecutionAlgoParameters keeps the concrete
        /// subclass through JSON.
        /// </summary>
        public required ExecutionAlgoParameters AlgoParameters { get; init; }
        public required ExecutionAlgoName ExecutionAlgoName { get; init; }
        public required ApiKeyDTO Account { get; init; }
        public OrderCreationSource CreationSource { get; init; } // not used, send anything

    }
}
