/*
 * Keeps Iceberg feedback in an IcebergFeedbackDTO behind properties that track changes, and reuses
 * the common feedback fields and dirty flag of InternalExecutionAlgoFeedback. GetDTO returns a
 * copy of the DTO with the base class's computed totals and percentages written in.
 */
using System;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.EngineModels.Algos.Execution;


namespace MITEVEX.Engine.Algos.Execution.Models
{
    public class IcebergFeedback : InternalExecutionAlgoFeedback, IExecutionAlgoFeedback
    {
        IcebergFeedbackDTO _idto => (IcebergFeedbackDTO)_dto!;

        public IcebergFeedback(IClock clock, Guid guid) : base(clock)
        {
            _dto = new IcebergFeedbackDTO();
            AlgoGuid = guid;
            // Stamps the time even when the AlgoGuid setter saw no change and so skipped its own
            // timestamp update.
            _ = FeedbackDateTimeUTC = _clock.UTCNow;
        }

        /// <summary>
        /// Wraps the given DTO as it is. IsDirty still starts true from the base initializer.
        /// </summary>
        public IcebergFeedback(IClock clock, IcebergFeedbackDTO dto) : base(clock) => _dto = dto;



        public int TotalNumberOfOrdersToPlace
        {
            get => _idto.TotalNumberOfOrdersToPlace;
            set { if (_idto.TotalNumberOfOrdersToPlace != value) { _idto.TotalNumberOfOrdersToPlace = value; IsDirty = true; } }
        }


        public decimal? NextOrderPlacementSize
        {
            get => _idto.NextOrderPlacementSize;
            set { if (_idto.NextOrderPlacementSize != value) { _idto.NextOrderPlacementSize = value; IsDirty = true; } }
        }




        public override ExecutionAlgoFeedbackDTO GetDTO()
        {
            // Derived figures are computed on each read, so they are copied into this snapshot
            // rather than into the live DTO.
            IcebergFeedbackDTO dto = _idto with { };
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
