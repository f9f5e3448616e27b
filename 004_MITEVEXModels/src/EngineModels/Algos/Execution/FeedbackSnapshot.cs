using MITEVEX.Models.DTO.Algo.Execution;
using System;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels.Algos.Execution
{
    public class FeedbackSnapshotBase
    {
        public DateTime SnapshotDateTimeUTC { get; set; }

        public ExecutionAlgoFeedbackDTO FeedbackBase { get; set; }
    }

    /// <summary>
    /// Contains a snapshot of an algo feedback with time
    /// </summary>
    public class FeedbackSnapshot<T> : FeedbackSnapshotBase
        where T : ExecutionAlgoFeedbackDTO
    {
        public T Feedback { get; set; }

        /// <summary>
        /// This hides rather than overrides: through a FeedbackSnapshotBase reference, the base's
        /// own stored value is read instead.
        /// </summary>
        [JsonIgnore]
        public new ExecutionAlgoFeedbackDTO FeedbackBase => Feedback;

    }
}
