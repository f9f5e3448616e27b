using MITEVEX.Models.DTO.Algo.Execution;
using System;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels.Algos.Execution
{
    public class FeedbackSnapshotBase
    {
        public DateTime SnapshotDateTimeUTC { get; set; }

        public virtual ExecutionAlgoFeedbackDTO FeedbackBase { get; set; }
    }

    /// <summary>
    /// Contains a snapshot of an algo feedback with time
    /// </summary>
    public class FeedbackSnapshot<T> : FeedbackSnapshotBase
        where T : ExecutionAlgoFeedbackDTO
    {
        public T Feedback { get; set; }

        /// <summary>
        /// This overrides the base property, so a FeedbackSnapshotBase reference also returns
        /// the typed Feedback.
        /// </summary>
        [JsonIgnore]
        public override ExecutionAlgoFeedbackDTO FeedbackBase => Feedback;

    }
}
