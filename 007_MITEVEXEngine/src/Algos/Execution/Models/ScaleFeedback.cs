/*
 * Keeps a scale feedback DTO and tracks changes to its planned order count through IsDirty. GetDTO
 * returns a copy that carries the base's live statistics. A new run gets a fresh DTO stamped with
 * its guid and the clock time, while an existing DTO is wrapped untouched.
 */
using System;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Algos.Execution.Models
{
    public class ScaleFeedback : InternalExecutionAlgoFeedback, IExecutionAlgoFeedback
    {
        private ScaleFeedbackDTO _sdto => (ScaleFeedbackDTO)_dto;
        
        public ScaleFeedback(IClock clock, Guid guid) : base(clock)
        {
            _dto = new ScaleFeedbackDTO();
            AlgoGuid = guid;
            FeedbackDateTimeUTC = _clock.UTCNow;
        }
        
        /// <summary>
        /// The supplied DTO becomes the object that setters change, and its guid and time are left
        /// as they are.
        /// </summary>
        public ScaleFeedback(IClock clock, ScaleFeedbackDTO dto) : base(clock)
        {
            _dto = dto;
        }
        
        public int TotalNumberOfOrdersToPlace 
        { 
            get => _sdto.TotalNumberOfOrdersToPlace; 
            set
            {
                if (_sdto.TotalNumberOfOrdersToPlace != value)
                {
                    _sdto.TotalNumberOfOrdersToPlace = value;
                    IsDirty = true;
                }
            }
        }
        
        /// <summary>
        /// Clones the record, keeping its runtime type, and overwrites the six shared statistics,
        /// leaving _dto unchanged.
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
