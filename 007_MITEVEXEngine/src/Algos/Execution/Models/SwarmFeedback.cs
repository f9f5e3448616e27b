/*
 * Keeps a swarm feedback DTO, marks the feedback dirty when its planned order count changes, and
 * returns copies enriched with the base statistics. A new run starts from a fresh DTO stamped with
 * its guid and the clock time, while an existing DTO is wrapped unchanged.
 */
using System;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Algos.Execution.Models
{
    public class SwarmFeedback : InternalExecutionAlgoFeedback, IExecutionAlgoFeedback
    {
        private SwarmFeedbackDTO _sdto => (SwarmFeedbackDTO)_dto;
        
        public SwarmFeedback(IClock clock, Guid guid) : base(clock)
        {
            _dto = new SwarmFeedbackDTO();
            AlgoGuid = guid;
            FeedbackDateTimeUTC = _clock.UTCNow;
        }
        
        /// <summary>
        /// Uses the given DTO without stamping it, and later setter writes go into that same
        /// instance.
        /// </summary>
        public SwarmFeedback(IClock clock, SwarmFeedbackDTO dto) : base(clock)
        {
            _dto = dto;
        }
        
        public int TotalNumberOfOrdersToPlace 
        { 
            get => _sdto.TotalNumberOfOrdersToPlace; 
            set
            {
                // Writing the count that is already stored skips the write and leaves IsDirty as
                // it was, whether set or not.
                if (_sdto.TotalNumberOfOrdersToPlace != value)
                {
                    _sdto.TotalNumberOfOrdersToPlace = value;
                    IsDirty = true;
                }
            }
        }
        
        /// <summary>
        /// Produces a new record rather than exposing _dto, with the six shared fields refreshed
        /// from the base.
        /// </summary>
        public override ExecutionAlgoFeedbackDTO GetDTO() => _sdto with 
        {
            TotalNumberOfOrdersPlaced = TotalNumberOfOrdersPlaced,
            PercentageofVolumeFilled = PercentageofVolumeFilled,
            PercentageofVolumePlaced = PercentageofVolumePlaced,
            RealisedParticipationRate = RealisedParticipationRate,
            FilledVolumeInCurrentUserCurrency = FilledVolumeInCurrentUserCurrency,
            UnfilledActiveVolumePercentOfTotal = UnfilledActiveVolumePercentOfTotal
        };
    }
}
