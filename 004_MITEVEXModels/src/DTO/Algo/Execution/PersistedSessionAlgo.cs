/*
 * Bundles one algo session's state for persistence: info, parameters, current feedback with its
 * snapshot history, recent logs and expectations, with the generic types chosen for each algo.
 */
using System.Collections.Generic;

namespace MITEVEX.Models.DTO.Algo.Execution
{
    public class PersistedSessionAlgo<TParams, TFeedback, TExpectations>
    {
        public AlgoInfoDTO AlgoInfo { get; set; }
        public TParams AlgoParams { get; set; }
        public TFeedback AlgoFeedback { get; set; }
        public List<AlgoLogEntryDTO>? RecentAlgoLogs { get; set; }
        public TExpectations AlgoExpectationsBase { get; set; }
        public List<TFeedback> AlgoFeedbackSnapshots { get; set; }
    }
}
