/*
 * Keeps adaptive chase feedback in an AdaptiveChaseFeedbackDTO and exposes it through properties
 * that track changes, on top of the shared feedback fields in InternalExecutionAlgoFeedback. Each
 * setter writes straight into the held DTO and marks the object dirty only on a real change.
 * GetDTO hands out a copy with the base class's computed figures filled in.
 */
using System;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.EngineModels.Algos.Execution;

namespace MITEVEX.Engine.Algos.Execution.Models
{
    public class AdaptiveChaseFeedback: InternalExecutionAlgoFeedback, IExecutionAlgoFeedback
    {
        /// <summary>
        /// Typed view of the base _dto. Both constructors store an AdaptiveChaseFeedbackDTO there,
        /// so the cast holds.
        /// </summary>
        AdaptiveChaseFeedbackDTO _adto => (AdaptiveChaseFeedbackDTO)_dto!;
        public AdaptiveChaseFeedback(IClock clock, Guid guid) : base(clock)
        {
            _dto = new AdaptiveChaseFeedbackDTO();
            AlgoGuid = guid;
            // Stamped explicitly, because the AlgoGuid setter refreshes the time only when the
            // guid differs from the new DTO's value.
            _ = FeedbackDateTimeUTC = _clock.UTCNow;
        }

        public AdaptiveChaseFeedback(IClock clock, AdaptiveChaseFeedbackDTO dto) : base(clock) => _dto = dto;


        public decimal? ReferencePrice
        {
            get => _adto.ReferencePrice;
            // Unlike most base-class setters, a change here marks the object dirty without
            // refreshing FeedbackDateTimeUTC.
            set { if (_adto.ReferencePrice != value) { _adto.ReferencePrice = value; IsDirty = true; } }
        }

        public decimal? BestPrice
        {
            get => _adto.BestPrice;
            set { if (_adto.BestPrice != value) { _adto.BestPrice = value; IsDirty = true; } }
        }

        public decimal TotalVolumeLessReservedVolume
        {
            get => _adto.TotalVolumeLessReservedVolume;
            set { if (_adto.TotalVolumeLessReservedVolume != value) { _adto.TotalVolumeLessReservedVolume = value; IsDirty = true; } }
        }

        public decimal VolumeBeyondWhichToPlaceFinalTrade
        {
            get => _adto.VolumeBeyondWhichToPlaceFinalTrade;
            set { if (_adto.VolumeBeyondWhichToPlaceFinalTrade != value) { _adto.VolumeBeyondWhichToPlaceFinalTrade = value; IsDirty = true; } }
        }



        public override ExecutionAlgoFeedbackDTO GetDTO()
        {
            // The with copy takes the computed values written below, so they land in the snapshot
            // and not in the live DTO.
            AdaptiveChaseFeedbackDTO dto = _adto with { };
            dto.TotalNumberOfOrdersPlaced = TotalNumberOfOrdersPlaced;
            dto.PercentageofVolumeFilled = PercentageofVolumeFilled;
            dto.PercentageofVolumePlaced = PercentageofVolumePlaced;
            dto.RealisedParticipationRate = RealisedParticipationRate;
            dto.FilledVolumeInCurrentUserCurrency = FilledVolumeInCurrentUserCurrency;
            dto.UnfilledActiveVolumePercentOfTotal = UnfilledActiveVolumePercentOfTotal;
            return dto;
        }
    }
}
