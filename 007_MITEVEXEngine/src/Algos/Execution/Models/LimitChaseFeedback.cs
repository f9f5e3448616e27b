/*
 * Keeps a limit chase feedback DTO behind change-tracking properties and hands out copies of it
 * with the shared statistics filled in. The DTO sits in the base's _dto field. The typed accessor
 * casts it on each access, each setter writes straight through to it and raises IsDirty, and
 * GetDTO builds a separate record from it.
 */
using System;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Algos.Execution.Models
{
    public class LimitChaseFeedback : InternalExecutionAlgoFeedback, IExecutionAlgoFeedback
    {
        /// <summary>
        /// The cast runs on every use and throws InvalidCastException if _dto holds a DTO of any
        /// other type.
        /// </summary>
        private LimitChaseFeedbackDTO _ldto => (LimitChaseFeedbackDTO)_dto;
        
        public LimitChaseFeedback(IClock clock, Guid guid) : base(clock)
        {
            _dto = new LimitChaseFeedbackDTO();
            AlgoGuid = guid;
            FeedbackDateTimeUTC = _clock.UTCNow;
        }
        
        /// <summary>
        /// Wraps the given instance as is and sets neither AlgoGuid nor the timestamp, so later
        /// setter calls change that caller-supplied object.
        /// </summary>
        public LimitChaseFeedback(IClock clock, LimitChaseFeedbackDTO dto) : base(clock)
        {
            _dto = dto;
        }
        
        public decimal TotalVolumeLessReservedVolume 
        { 
            get => _ldto.TotalVolumeLessReservedVolume; 
            set
            {
                // Decimal equality ignores scale, so writing 5.00 over a stored 5.0 keeps 5.0 and
                // leaves IsDirty alone. An equal write never clears a flag that is already set.
                if (_ldto.TotalVolumeLessReservedVolume != value)
                {
                    _ldto.TotalVolumeLessReservedVolume = value;
                    IsDirty = true;
                }
            }
        }
        
        public decimal VolumeBeyondWhichToPlaceFinalTrade 
        { 
            get => _ldto.VolumeBeyondWhichToPlaceFinalTrade; 
            set
            {
                if (_ldto.VolumeBeyondWhichToPlaceFinalTrade != value)
                {
                    _ldto.VolumeBeyondWhichToPlaceFinalTrade = value;
                    IsDirty = true;
                }
            }
        }
        
        /// <summary>
        /// The with expression clones the record and keeps its runtime type. It then overwrites the
        /// six shared fields with the base's current values, so a caller can change the result
        /// without affecting _dto.
        /// </summary>
        public override ExecutionAlgoFeedbackDTO GetDTO() => _ldto with 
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
