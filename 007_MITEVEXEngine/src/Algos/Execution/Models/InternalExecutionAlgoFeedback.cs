/*
 * Base state for execution-algorithm feedback. A mutable ExecutionAlgoFeedbackDTO sits behind
 * properties for volumes placed and filled, order counts, prices, market statistics and fees.
 * Settable properties write into the DTO, and on a real change most of them refresh
 * FeedbackDateTimeUTC from the injected clock and raise IsDirty. The percentages, the fiat fill
 * value, the order total and the participation rate are computed on each read and never stored.
 * Subclasses assign _dto with their own DTO type and override GetDTO to copy those computed values
 * into the snapshot they return.
 */
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.UtilitiesModels;
using System;

namespace MITEVEX.Engine.Algos.Execution.Models
{
    public class InternalExecutionAlgoFeedback : IExecutionAlgoFeedback
    {
        /// <summary>
        /// Used to stamp FeedbackDateTimeUTC when a value changes; the subclass constructors also
        /// read it to set the first stamp.
        /// </summary>
        protected IClock _clock;
        /// <summary>
        /// The clock-only constructor leaves this null, so a subclass must assign it before any
        /// property is used, or every accessor throws NullReferenceException.
        /// </summary>
        protected ExecutionAlgoFeedbackDTO _dto;

        /// <summary>
        /// Starts true, so a new object is dirty before any property changes; callers clear it
        /// through the public setter.
        /// </summary>
        public bool IsDirty { get; set; } = true;
        public InternalExecutionAlgoFeedback(IClock clock)
        {
            _clock = clock;
        }
        /// <summary>
        /// Stores the given DTO itself, so later setter calls modify that object.
        /// </summary>
        public InternalExecutionAlgoFeedback(IClock clock, ExecutionAlgoFeedbackDTO dto) : this(clock)
        {
            _dto = dto;
        }

        public DateTime FeedbackDateTimeUTC
        {
            get => _dto.FeedbackDateTimeUTC;
            // Raises the flag directly; calling UpdateFeedbackDateTimeUTCAndSetIsDirty here would
            // assign this property again from inside its own setter.
            set { if (_dto.FeedbackDateTimeUTC != value) { _dto.FeedbackDateTimeUTC = value; IsDirty = true; } }
        }

        /// <summary>
        /// From here on, setters compare first and on a change refresh FeedbackDateTimeUTC and
        /// raise IsDirty; assigning an equal value leaves both untouched.
        /// </summary>
        public OnlineStatus OnlineStatus
        {
            get => _dto.OnlineStatus;
            set
            {
                if (_dto.OnlineStatus != value)
                {
                    _dto.OnlineStatus = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }
        /// <summary>
        /// Both subclass constructors for new objects set this from the guid they are given.
        /// </summary>
        public Guid AlgoGuid
        {
            get => _dto.AlgoGuid;
            set
            {
                if (_dto.AlgoGuid != value)
                {
                    _dto.AlgoGuid = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }

        /// <summary>
        /// Denominator for PercentageofVolumePlaced, PercentageofVolumeFilled and
        /// UnfilledActiveVolumePercentOfTotal, each of which returns 0 while this is 0.
        /// </summary>
        public decimal TotalVolumeToPlace
        {
            get => _dto.TotalVolumeToPlace;
            set
            {
                if (_dto.TotalVolumeToPlace != value)
                {
                    _dto.TotalVolumeToPlace = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public decimal VolumePlaced
        {
            get => _dto.VolumePlaced;
            set
            {
                if (_dto.VolumePlaced != value)
                {
                    _dto.VolumePlaced = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public decimal PercentageofVolumePlaced
        {
            // A fraction, not a percent: 25 placed of 100 to place gives 0.25. A zero total
            // returns 0 instead of throwing DivideByZeroException.
            get => _dto.TotalVolumeToPlace == 0 ? 0 : _dto.VolumePlaced / _dto.TotalVolumeToPlace;
        }

        /// <summary>
        /// Numerator of both PercentageofVolumeFilled and RealisedParticipationRate.
        /// </summary>
        public decimal FilledVolume
        {
            get => _dto.FilledVolume;
            set
            {
                if (_dto.FilledVolume != value)
                {
                    _dto.FilledVolume = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public decimal PercentageofVolumeFilled
        {
            // Same fraction form: 40 filled of 100 gives 0.4, and a zero total gives 0.
            get => _dto.TotalVolumeToPlace == 0 ? 0 : _dto.FilledVolume / _dto.TotalVolumeToPlace;
        }


        /// <summary>
        /// Stored as given and nullable. FilledVolumeInCurrentUserCurrency is computed separately
        /// and does not read it.
        /// </summary>
        public decimal? FilledVolumeInUserCurrency
        {
            get => _dto.FilledVolumeInUserCurrency;
            set
            {
                if (_dto.FilledVolumeInUserCurrency != value)
                {
                    _dto.FilledVolumeInUserCurrency = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public decimal TotalOrderQuantityInCurrentUserCurrency
        {
            get => _dto.TotalOrderQuantityInCurrentUserCurrency;
            set
            {
                if (_dto.TotalOrderQuantityInCurrentUserCurrency != value)
                {
                    _dto.TotalOrderQuantityInCurrentUserCurrency = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }
        /// <summary>
        /// Scales the fiat order size by the filled fraction. Example: 40 of 100 filled on an order
        /// worth 5000 gives 0.4 times 5000 = 2000.
        /// </summary>
        public decimal FilledVolumeInCurrentUserCurrency => PercentageofVolumeFilled * _dto.TotalOrderQuantityInCurrentUserCurrency;

        public string UserCurrencyAtTimeOfCreation
        {
            get => _dto.UserCurrencyAtTimeOfCreation;
            set
            {
                if (_dto.UserCurrencyAtTimeOfCreation != value)
                {
                    _dto.UserCurrencyAtTimeOfCreation = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }


        public decimal? AverageExecutionPrice
        {
            get => _dto.AverageExecutionPrice;
            set
            {
                if (_dto.AverageExecutionPrice != value)
                {
                    _dto.AverageExecutionPrice = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public decimal? ExchangeFeesPaidInUserCurrency
        {
            get => _dto.ExchangeFeesPaidInUserCurrency;
            set
            {
                if (_dto.ExchangeFeesPaidInUserCurrency != value)
                {
                    _dto.ExchangeFeesPaidInUserCurrency = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }
        public decimal? ExchangeFeesPaidInBasisPoints
        {
            get => _dto.ExchangeFeesPaidInBasisPoints;
            set
            {
                if (_dto.ExchangeFeesPaidInBasisPoints != value)
                {
                    _dto.ExchangeFeesPaidInBasisPoints = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public int NumberOfSuccessfulOrders
        {
            get => _dto.NumberOfSuccessfulOrders;
            set
            {
                if (_dto.NumberOfSuccessfulOrders != value)
                {
                    _dto.NumberOfSuccessfulOrders = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public int NumberOfFailedOrders
        {
            get => _dto.NumberOfFailedOrders;
            set
            {
                if (_dto.NumberOfFailedOrders != value)
                {
                    _dto.NumberOfFailedOrders = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public int NumberOfAcknowledgedFailedOrders
        {
            get => _dto.NumberOfAcknowledgedFailedOrders;
            set
            {
                if (_dto.NumberOfAcknowledgedFailedOrders != value)
                {
                    _dto.NumberOfAcknowledgedFailedOrders = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public int NumberOfUnknownOrders
        {
            get => _dto.NumberOfUnknownOrders;
            set
            {
                if (_dto.NumberOfUnknownOrders != value)
                {
                    _dto.NumberOfUnknownOrders = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public int NumberOfActiveOrders
        {
            get => _dto.NumberOfActiveOrders;
            set
            {
                if (_dto.NumberOfActiveOrders != value)
                {
                    _dto.NumberOfActiveOrders = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }

        /// <summary>
        /// Adds failed, successful and unknown orders; active and acknowledged-failed counts are
        /// not included. Example: 3 successful, 1 failed and 2 unknown gives 6.
        /// </summary>
        public int TotalNumberOfOrdersPlaced => _dto.NumberOfFailedOrders + _dto.NumberOfSuccessfulOrders + _dto.NumberOfUnknownOrders;

        /// <summary>
        /// Numerator of UnfilledActiveVolumePercentOfTotal.
        /// </summary>
        public decimal UnfilledActiveVolume
        {
            get => _dto.UnfilledActiveVolume;
            set
            {
                if (_dto.UnfilledActiveVolume != value)
                {
                    _dto.UnfilledActiveVolume = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }
        /// <summary>
        /// Unfilled active volume as a fraction of the total, or 0 when the total to place is 0.
        /// </summary>
        public decimal UnfilledActiveVolumePercentOfTotal => _dto.TotalVolumeToPlace == 0 ? 0 : _dto.UnfilledActiveVolume / _dto.TotalVolumeToPlace;



        public decimal? LastPrice
        {
            get => _dto.LastPrice;
            set
            {
                if (_dto.LastPrice != value)
                {
                    _dto.LastPrice = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public decimal? ArrivalPrice
        {
            get => _dto.ArrivalPrice;
            set
            {
                if (_dto.ArrivalPrice != value)
                {
                    _dto.ArrivalPrice = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public decimal? SweepPriceAtAlgoStart
        {
            get => _dto.SweepPriceAtAlgoStart;
            set
            {
                if (_dto.SweepPriceAtAlgoStart != value)
                {
                    _dto.SweepPriceAtAlgoStart = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }
        public decimal? PeriodicSweepPrice
        {
            get => _dto.PeriodicSweepPrice;
            set
            {
                if (_dto.PeriodicSweepPrice != value)
                {
                    _dto.PeriodicSweepPrice = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public decimal? PriceToSweepRemainder
        {
            get => _dto.PriceToSweepRemainder;
            set
            {
                if (_dto.PriceToSweepRemainder != value)
                {
                    _dto.PriceToSweepRemainder = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public decimal? MarketTWAP
        {
            get => _dto.MarketTWAP;
            set
            {
                if (_dto.MarketTWAP != value)
                {
                    _dto.MarketTWAP = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }
        /// <summary>
        /// Denominator of RealisedParticipationRate.
        /// </summary>
        public decimal MarketVolume
        {
            get => _dto.MarketVolume;
            set
            {
                if (_dto.MarketVolume != value)
                {
                    _dto.MarketVolume = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public decimal MarketTurnover
        {
            get => _dto.MarketTurnover;
            set
            {
                if (_dto.MarketTurnover != value)
                {
                    _dto.MarketTurnover = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public decimal? MarketVWAP
        {
            get => _dto.MarketVWAP;
            set
            {
                if (_dto.MarketVWAP != value)
                {
                    _dto.MarketVWAP = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }

        /// <summary>
        /// Divides the fill by market volume, rounds to four places with Math.Round's default
        /// to-even rule, takes the absolute value and caps it at 1. Example: 3 of 7 gives 0.428571…
        /// then 0.4286, 12 of 10 gives 1.2 then 1, and zero market volume gives 0.
        /// </summary>
        public decimal RealisedParticipationRate => Math.Min(Math.Abs(_dto.MarketVolume == 0 ? 0 : Math.Round(_dto.FilledVolume / _dto.MarketVolume, 4)), 1);

        public decimal? MakerPercentage
        {
            get => _dto.MakerPercentage;
            set
            {
                if (_dto.MakerPercentage != value)
                {
                    _dto.MakerPercentage = value;
                    UpdateFeedbackDateTimeUTCAndSetIsDirty();
                }
            }
        }

        /// <summary>
        /// IsDirty is raised explicitly because the new timestamp may equal the stored one, in
        /// which case the FeedbackDateTimeUTC setter changes nothing.
        /// </summary>
        void UpdateFeedbackDateTimeUTCAndSetIsDirty()
        {
            FeedbackDateTimeUTC = _clock.UTCNow;
            if (!IsDirty)
            {
                IsDirty = true;
            }
        }

        /// <summary>
        /// A shallow with copy of the stored fields only. Derived values are left to overrides, and
        /// IsDirty is not cleared.
        /// </summary>
        public virtual ExecutionAlgoFeedbackDTO GetDTO()
        {
            return _dto with { };
        }
    }
}
