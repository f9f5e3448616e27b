using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.Interfaces.Algos.Execution;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels.Algos.Execution
{
    /// <summary>
    /// Summary information about an algorithm
    /// </summary>
    public class AlgoOverview
    {
        [JsonConstructor]
        public AlgoOverview() { }

        /// <summary>
        /// Reads info, parameters and feedback from the session algo once, at construction.
        /// </summary>
        public AlgoOverview(ISessionAlgo historicAlgo)
        {
            Info = historicAlgo.GetAlgoInfo();
            Params = historicAlgo.GetParamsBase();
            Feedback = historicAlgo.GetFeedbackBase();
        }

        /// <summary>
        /// Hash code of object before serialization
        /// </summary>
        public int SerialisedHash { get; set; }


        /// <summary>
        /// Computed from Info and written to JSON. With no setter the stored value is not read
        /// back, so it is recomputed after deserialization. Throws if Info is null.
        /// </summary>
        [JsonPropertyName("MayHaveUnfilledOrders")]
        [JsonInclude] // update with each new deserialization
        public bool MayHaveUnfilledOrders => Info.HadUnfilledOrders;

        [JsonPropertyName("IsArchived")]
        [JsonInclude] // update with each new deserialization
        public bool IsArchived => Info.DisplayState == AlgorithmDisplayState.Archived;

        public AlgoInfoDTO Info { get; set; }

        public ExecutionAlgoParameters Params { get; init; }

        public ExecutionAlgoFeedbackDTO Feedback { get; init; }

        /// <summary>
        /// Determines if a client order ID is managed by this algorithm
        /// </summary>
        /// <param name="clientOrderId">Client order ID to check</param>
        /// <returns>True if this algo manages the specified client order ID, false otherwise</returns>
        public bool ManagesClientOrderId(string clientOrderId)
        {
            // Null or empty IDs return false before the lookup.
            if (string.IsNullOrEmpty(clientOrderId))
            {
                return false;
            }
            return Info.UniqueOrderIds.ContainsKey(clientOrderId);
        }

        /// <summary>
        /// Sets a flag indicated algo had unfilled orders at some point
        /// </summary>
        public void SetUnfilledOrdersFlag (bool hasUnfilledOrders)
        {
            // Passing false clears the flag; MayHaveUnfilledOrders reflects the change at once.
            Info.HadUnfilledOrders = hasUnfilledOrders;
        }
    }
}
