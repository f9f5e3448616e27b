/*
 * Keeps the DTO for TheBusyBastard feedback, which holds deviation lines, a target line and filled
 * volume. Each setter writes through to the DTO and flags IsDirty only on a real change. GetDTO
 * hands out a cloned record carrying the base's current statistics. A fresh DTO is created and
 * stamped when the guid constructor is used, while an existing one is adopted as is by the other
 * constructor.
 */
using System;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Algos.Execution.Models
{
    public class TheBusyBastardFeedback : InternalExecutionAlgoFeedback, IExecutionAlgoFeedback
    {
        /// <summary>
        /// Re-casts _dto on every access, so any other DTO type stored there throws
        /// InvalidCastException.
        /// </summary>
        private TheBusyBastardFeedbackDTO _bbdto => (TheBusyBastardFeedbackDTO)_dto;
        
        public TheBusyBastardFeedback(IClock clock, Guid guid) : base(clock)
        {
            _dto = new TheBusyBastardFeedbackDTO();
            AlgoGuid = guid;
            FeedbackDateTimeUTC = _clock.UTCNow;
        }
        
        /// <summary>
        /// Adopts the DTO without setting the guid or the time, so the values it arrives with stay
        /// in place.
        /// </summary>
        public TheBusyBastardFeedback(IClock clock, TheBusyBastardFeedbackDTO dto) : base(clock)
        {
            _dto = dto;
        }
        
        public decimal UpperDeviationLine 
        { 
            get => _bbdto.UpperDeviationLine; 
            set
            {
                // If 3.10 is written over a stored 3.1, equality holds, so neither the stored
                // value nor IsDirty changes.
                if (_bbdto.UpperDeviationLine != value)
                {
                    _bbdto.UpperDeviationLine = value;
                    IsDirty = true;
                }
            }
        }
        
        public decimal TargetVolumeLine 
        { 
            get => _bbdto.TargetVolumeLine; 
            set
            {
                if (_bbdto.TargetVolumeLine != value)
                {
                    _bbdto.TargetVolumeLine = value;
                    IsDirty = true;
                }
            }
        }
        
        public decimal LowerDeviationLine 
        { 
            get => _bbdto.LowerDeviationLine; 
            set
            {
                if (_bbdto.LowerDeviationLine != value)
                {
                    _bbdto.LowerDeviationLine = value;
                    IsDirty = true;
                }
            }
        }
        
        public decimal FilledVolumeAbs 
        { 
            get => _bbdto.FilledVolumeAbs; 
            set
            {
                // As with the lines above, a write equal in value is ignored, so repeated
                // identical updates never raise the flag.
                if (_bbdto.FilledVolumeAbs != value)
                {
                    _bbdto.FilledVolumeAbs = value;
                    IsDirty = true;
                }
            }
        }
        
        /// <summary>
        /// Cloning through with keeps the runtime DTO type and its algo-specific fields, replaces
        /// the six shared statistics, and leaves _dto unaffected by later changes to the copy.
        /// </summary>
        public override ExecutionAlgoFeedbackDTO GetDTO() => _bbdto with 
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
