/*
 * Keeps a wick catcher feedback DTO holding volume thresholds and an optional reference price
 * behind properties that mark the feedback dirty on real changes. A new run starts from a fresh
 * DTO stamped with its guid and the clock's UTC time, while an existing DTO is wrapped unchanged.
 * GetDTO produces a cloned record with the base's computed statistics added.
 */
using System;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Algos.Execution.Models
{
    public class WickCatcherFeedback : InternalExecutionAlgoFeedback, IExecutionAlgoFeedback
    {
        private WickCatcherFeedbackDTO _adto => (WickCatcherFeedbackDTO)_dto;
        
        public WickCatcherFeedback(IClock clock, Guid guid) : base(clock)
        {
            _dto = new WickCatcherFeedbackDTO();
            AlgoGuid = guid;
            FeedbackDateTimeUTC = _clock.UTCNow;
        }
        
        /// <summary>
        /// The given DTO is used as received, so its own guid and timestamp stay in place.
        /// </summary>
        public WickCatcherFeedback(IClock clock, WickCatcherFeedbackDTO dto) : base(clock)
        {
            _dto = dto;
        }
        
        public decimal TotalVolumeLessReservedVolume 
        { 
            get => _adto.TotalVolumeLessReservedVolume; 
            set
            {
                // Writing 7.0 over a stored 7 compares equal, so the stored value and IsDirty both
                // stay as they are.
                if (_adto.TotalVolumeLessReservedVolume != value)
                {
                    _adto.TotalVolumeLessReservedVolume = value;
                    IsDirty = true;
                }
            }
        }
        
        public decimal VolumeBeyondWhichToPlaceFinalTrade 
        { 
            get => _adto.VolumeBeyondWhichToPlaceFinalTrade; 
            set
            {
                if (_adto.VolumeBeyondWhichToPlaceFinalTrade != value)
                {
                    _adto.VolumeBeyondWhichToPlaceFinalTrade = value;
                    IsDirty = true;
                }
            }
        }
        
        public decimal? ReferencePrice 
        { 
            get => _adto.ReferencePrice; 
            set
            {
                // Assigning null when no price is stored is no change, while setting a price where
                // there was none, or clearing one that was set, marks the feedback dirty.
                if (_adto.ReferencePrice != value)
                {
                    _adto.ReferencePrice = value;
                    IsDirty = true;
                }
            }
        }
        
        /// <summary>
        /// The with clone keeps the wick catcher fields and runtime type and refreshes the six
        /// shared statistics, and changes to the returned record do not reach _dto.
        /// </summary>
        public override ExecutionAlgoFeedbackDTO GetDTO() => _adto with 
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
