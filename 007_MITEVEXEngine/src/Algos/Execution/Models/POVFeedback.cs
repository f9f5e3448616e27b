/*
 * Keeps a POV feedback DTO behind properties that mark the feedback dirty only when a value
 * actually changes, and produces a snapshot for sending out. The guid constructor starts a fresh
 * DTO stamped with the clock's current UTC time. The DTO constructor wraps an existing one. GetDTO
 * copies whichever DTO is held and adds the statistics the base computes.
 */
using System;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Algos.Execution.Models
{
    public class POVFeedback : InternalExecutionAlgoFeedback, IExecutionAlgoFeedback
    {
        private POVFeedbackDTO _pdto => (POVFeedbackDTO)_dto;
        
        public POVFeedback(IClock clock, Guid guid) : base(clock)
        {
            _dto = new POVFeedbackDTO();
            AlgoGuid = guid;
            FeedbackDateTimeUTC = _clock.UTCNow;
        }
        
        /// <summary>
        /// Takes the caller's DTO by reference without re-stamping it, so property writes are
        /// visible through that same object.
        /// </summary>
        public POVFeedback(IClock clock, POVFeedbackDTO dto) : base(clock)
        {
            _dto = dto;
        }
        
        public decimal VolumeInLatestInterval 
        { 
            get => _pdto.VolumeInLatestInterval; 
            set
            {
                // If 100 is written over a stored 100.0, the two compare equal, so nothing is
                // stored and the dirty flag is not raised.
                if (_pdto.VolumeInLatestInterval != value)
                {
                    _pdto.VolumeInLatestInterval = value;
                    IsDirty = true;
                }
            }
        }
        
        public DateTime? NextOrderPlacementTimeUTC 
        { 
            get => _pdto.NextOrderPlacementTimeUTC; 
            set
            {
                // With nullable values, null over null counts as no change, while null against a
                // time counts as a change. DateTime equality compares ticks only, so a value with
                // the same ticks but a different Kind neither replaces the stored value nor marks
                // it dirty.
                if (_pdto.NextOrderPlacementTimeUTC != value)
                {
                    _pdto.NextOrderPlacementTimeUTC = value;
                    IsDirty = true;
                }
            }
        }
        
        public decimal TotalVolumeLessReservedVolume 
        { 
            get => _pdto.TotalVolumeLessReservedVolume; 
            set
            {
                if (_pdto.TotalVolumeLessReservedVolume != value)
                {
                    _pdto.TotalVolumeLessReservedVolume = value;
                    IsDirty = true;
                }
            }
        }
        
        /// <summary>
        /// Returns a new record of the POV DTO type in which only the six base statistics are
        /// replaced. Later setter calls do not reach snapshots already returned.
        /// </summary>
        public override ExecutionAlgoFeedbackDTO GetDTO() => _pdto with 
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
