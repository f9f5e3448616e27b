using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.EngineModels.Automations.Actions.CreationParameters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels.Automations.Actions
{
    /// <summary>
    /// Automation action which starts certian type of algorithm.
    /// It is serializable because it must be persistend with automation 
    /// description itself to MITEVEX.Server to be executed later by other instances
    /// in case if automation is bound to backup.
    /// </summary>
    public class StartAlgoActionModel : ActionModelBase
    {
        public override ActionType ActionType => ActionType.StartAlgo;

        [JsonIgnore]
        public override IActionParameters ParameterBase=> Parameters;


        /// <summary>
        /// Builds a new list on every read, so changes to it never reach StartAlgoActionResults. It
        /// is ignored in JSON so results are not stored twice.
        /// </summary>
        [JsonIgnore]
        public override List<RunActionResult> ActionResults => StartAlgoActionResults.Values.Cast<RunActionResult>().ToList();

        /// <summary>
        /// Starts empty, so ResetActionHistory and ActionResults never see null unless JSON
        /// supplies null.
        /// </summary>
        public SWConcDictionary<Guid, RunActionResult<AlgoCreationFeedback, AlgorithmState>> StartAlgoActionResults { get; init; } = new();



        public required StartAlgoActionParameters Parameters { get; init; }

        public override void ResetActionHistory() => StartAlgoActionResults.Clear();

    }
}
