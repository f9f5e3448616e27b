/*
 * Keeps a smart TWAP feedback DTO holding deviation lines, a target line and filled volume, with
 * setters that raise IsDirty on real changes. The guid constructor creates and stamps a fresh DTO.
 * The other constructor adopts an existing DTO. GetDTO returns a cloned record with the base's
 * computed statistics merged in.
 */
using System;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Algos.Execution.Models
{
    public class SmartTWAPFeedback : InternalExecutionAlgoFeedback, IExecutionAlgoFeedback
    {
        /// <summary>
        /// Cast on each read or write, so this throws InvalidCastException if _dto holds another
        /// DTO type.
        /// </summary>
        private SmartTWAPFeedbackDTO _sdto => (SmartTWAPFeedbackDTO)_dto;
        
        public SmartTWAPFeedback(IClock clock, Guid guid) : base(clock)
        {
            _dto = new SmartTWAPFeedbackDTO();
            AlgoGuid = guid;
            FeedbackDateTimeUTC = _clock.UTCNow;
        }
        
        /// <summary>
        /// No guid or timestamp is set here, because the supplied DTO is used exactly as received.
        /// </summary>
        public SmartTWAPFeedback(IClock clock, SmartTWAPFeedbackDTO dto) : base(clock)
        {
            _dto = dto;
        }
        
        public decimal UpperDeviationLine 
        { 
            get => _sdto.UpperDeviationLine; 
            set
            {
                // Decimal comparison ignores trailing zeros: writing 2.50 over 2.5 changes
                // nothing, the stored value keeps its old scale, and IsDirty keeps its current
                // state.
                if (_sdto.UpperDeviationLine != value)
                {
                    _sdto.UpperDeviationLine = value;
                    IsDirty = true;
                }
            }
        }
        
        public decimal TargetVolumeLine 
        { 
            get => _sdto.TargetVolumeLine; 
            set
            {
                if (_sdto.TargetVolumeLine != value)
                {
                    _sdto.TargetVolumeLine = value;
                    IsDirty = true;
                }
            }
        }
        
        public decimal LowerDeviationLine 
        { 
            get => _sdto.LowerDeviationLine; 
            set
            {
                if (_sdto.LowerDeviationLine != value)
                {
                    _sdto.LowerDeviationLine = value;
                    IsDirty = true;
                }
            }
        }
        
        public decimal FilledVolumeAbs 
        { 
            get => _sdto.FilledVolumeAbs; 
            set
            {
                if (_sdto.FilledVolumeAbs != value)
                {
                    _sdto.FilledVolumeAbs = value;
                    IsDirty = true;
                }
            }
        }
        
        /// <summary>
        /// The with expression copies every field of the held DTO into a new record of the same
        /// runtime type, then replaces the six shared statistics with the base's current values.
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
