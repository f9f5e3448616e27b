/*
 * Keeps a time slice feedback DTO holding the planned order count, the next placement time and
 * size, and the final placement time. Setters write through to the DTO and raise IsDirty only when
 * the value differs. A new run gets a fresh DTO stamped with its guid and the current clock time,
 * while a stored DTO is wrapped as is. GetDTO returns a cloned record with the base's statistics
 * merged in.
 */
using System;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Algos.Execution.Models
{
    public class TimeSliceFeedback : InternalExecutionAlgoFeedback, IExecutionAlgoFeedback
    {
        private TimeSliceFeedbackDTO _tdto => (TimeSliceFeedbackDTO)_dto;
        
        public TimeSliceFeedback(IClock clock, Guid guid) : base(clock)
        {
            _dto = new TimeSliceFeedbackDTO();
            AlgoGuid = guid;
            FeedbackDateTimeUTC = _clock.UTCNow;
        }
        
        /// <summary>
        /// The caller's DTO is used directly, and no guid or timestamp is applied to it.
        /// </summary>
        public TimeSliceFeedback(IClock clock, TimeSliceFeedbackDTO dto) : base(clock)
        {
            _dto = dto;
        }
        
        public int TotalNumberOfOrdersToPlace 
        { 
            get => _tdto.TotalNumberOfOrdersToPlace; 
            set
            {
                if (_tdto.TotalNumberOfOrdersToPlace != value)
                {
                    _tdto.TotalNumberOfOrdersToPlace = value;
                    IsDirty = true;
                }
            }
        }

        public DateTime? NextOrderPlacementTimeUTC
        {
            get => _tdto.NextOrderPlacementTimeUTC;
            set
            {
                // Null against null counts as unchanged, while null against a time counts as
                // changed. Non-null times compare by ticks alone, so a value with the same ticks
                // but a different Kind is not stored.
                if (_tdto.NextOrderPlacementTimeUTC != value)
                {
                    _tdto.NextOrderPlacementTimeUTC = value;
                    IsDirty = true;
                }
            }
        }

        public decimal? NextOrderPlacementSize
        {
            get => _tdto.NextOrderPlacementSize;
            set 
            {
                // Lifted decimal equality ignores scale: writing 10.00 over 10.0 is no change, and
                // clearing to null only marks dirty if a size was stored.
                if (_tdto.NextOrderPlacementSize != value)
                {
                    _tdto.NextOrderPlacementSize = value;
                    IsDirty = true;
                }
            }
        }

        public DateTime? FinalOrderPlacementTimeUTC
        {
            get => _tdto.FinalOrderPlacementTimeUTC;
            set 
            {
                if (_tdto.FinalOrderPlacementTimeUTC != value)
                {
                    _tdto.FinalOrderPlacementTimeUTC = value;
                    IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Returns a new record of the time slice DTO type in which only the six base statistics
        /// are replaced, so the held DTO stays as it was.
        /// </summary>
        public override ExecutionAlgoFeedbackDTO GetDTO() => _tdto with 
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
