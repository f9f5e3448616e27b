/*
 * Keeps the descriptive and lifecycle record of one execution algorithm (identity, venue, symbols,
 * account, timestamps, state and stop reason) in an AlgoInfoDTO, behind properties that track
 * changes. Nearly every setter compares the new value with the stored one. On a real change it
 * calls UpdateInfoDateTimeUTCAndSetIsDirty, which stamps InfoDateTimeUTC from the injected clock
 * and raises IsDirty. InfoDateTimeUTC itself only raises the flag. GetDTO returns a copy of the
 * record, and nothing here clears IsDirty, which is left to code in the same assembly through the
 * internal setter.
 */
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Immutable;

namespace MITEVEX.Engine.Algos.Execution.Models
{
    public class InternalAlgoInfo : IAlgoInfo
    {
        /// <summary>
        /// Starts false and becomes true as soon as any constructor assignment changes a stored
        /// value.
        /// </summary>
        public bool IsDirty { get; internal set; }
        AlgoInfoDTO _dto;
        /// <summary>
        /// Both constructors replace this with their clock argument; the initializer only gives the
        /// field a value before that assignment.
        /// </summary>
        IClock _clock = new SWClock();

        /// <summary>
        /// Overwrites ConstructedUTC, InfoDateTimeUTC, AlgoGuid and
        /// MaxNumberOfItemsInFeedbackSnapshots even when a populated DTO is passed in.
        /// </summary>
        public InternalAlgoInfo(IClock clock, Guid guid, AlgoInfoDTO dto)
        {
            _dto = dto;
            _clock = clock;
            // The clock is read once here, so ConstructedUTC and the explicit InfoDateTimeUTC
            // assignment use the same instant.
            var now = _clock.UTCNow;
            ConstructedUTC = now;
            // The ConstructedUTC setter may have just restamped InfoDateTimeUTC from a second
            // clock read, and this puts it back to the shared instant. The AlgoGuid and limit
            // assignments below restamp it again if they change a value.
            InfoDateTimeUTC = now;
            AlgoGuid = guid;
            // Default snapshot limit of 2000 items, applied whatever the passed DTO held.
            MaxNumberOfItemsInFeedbackSnapshots = 2000;
        }
        /// <summary>
        /// Starts from a new AlgoInfoDTO, so every field the main constructor doesn't set keeps
        /// that DTO's defaults.
        /// </summary>
        public InternalAlgoInfo(IClock clock, Guid guid) : this(clock, guid, new AlgoInfoDTO())
        {
        }

        public DateTime InfoDateTimeUTC
        {
            get => _dto.InfoDateTimeUTC;
            set
            {
                // Raises the flag directly rather than through UpdateInfoDateTimeUTCAndSetIsDirty,
                // because that helper assigns this property and would re-enter this setter.
                if (_dto.InfoDateTimeUTC != value)
                {
                    _dto.InfoDateTimeUTC = value;
                    IsDirty = true;
                }
            }
        }

        public Guid AlgoGuid
        {
            get => _dto.AlgoGuid;
            set
            {
                if (_dto.AlgoGuid != value)
                {
                    _dto.AlgoGuid = value;
                    // Changing the guid also moves InfoDateTimeUTC to the clock's current time.
                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public OrderCreationSource CreationSource
        {
            get => _dto.CreationSource;
            set
            {
                if (_dto.CreationSource != value)
                {
                    _dto.CreationSource = value;
                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }


        public ExecutionAlgoName AlgoName
        {
            get => _dto.AlgoName;
            set
            {
                if (_dto.AlgoName != value)
                {
                    _dto.AlgoName = value;
                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public string ApiKeyUniqueId
        {
            get => _dto.ApiKeyUniqueId;
            set
            {
                // String != compares contents, so assigning an equal string leaves the timestamp
                // and flag untouched.
                if (_dto.ApiKeyUniqueId != value)
                {
                    _dto.ApiKeyUniqueId = value;
                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public ExchangeName ExchangeName
        {
            get => _dto.ExchangeName;
            set
            {
                if (_dto.ExchangeName != value)
                {
                    _dto.ExchangeName = value;
                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public string SymbolSW
        {
            get => _dto.SymbolSW;
            set
            {
                if (_dto.SymbolSW != value)
                {
                    _dto.SymbolSW = value;
                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public string SymbolExchange
        {
            get => _dto.SymbolExchange;
            set
            {
                if (_dto.SymbolExchange != value)
                {
                    _dto.SymbolExchange = value;
                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public string AccountName
        {
            get => _dto.AccountName;
            set
            {
                if (_dto.AccountName != value)
                {
                    _dto.AccountName = value;
                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public bool HadUnfilledOrders
        {
            get => _dto.HadUnfilledOrders;
            set
            {
                if (_dto.HadUnfilledOrders != value)
                {
                    _dto.HadUnfilledOrders = value;
                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public bool HadCompleted
        {
            get => _dto.HadCompleted;
            set
            {
                if (_dto.HadCompleted != value)
                {
                    _dto.HadCompleted = value;
                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        /// <summary>
        /// ConstructedUTC goes through the same stamping path, so setting it also moves
        /// InfoDateTimeUTC.
        /// </summary>
        public DateTime ConstructedUTC
        {
            get => _dto.ConstructedUTC;
            set
            {
                if (_dto.ConstructedUTC != value)
                {
                    _dto.ConstructedUTC = value;
                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public DateTime? CreatedUTC
        {
            get => _dto.CreatedUTC;
            set
            {
                if (_dto.CreatedUTC != value)
                {
                    _dto.CreatedUTC = value;
                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public DateTime? StartedUTC
        {
            get => _dto.StartedUTC;
            set
            {
                if (_dto.StartedUTC != value)
                {
                    _dto.StartedUTC = value;
                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public DateTime? EndedUTC
        {
            get => _dto.EndedUTC;
            set
            {
                if (_dto.EndedUTC != value)
                {
                    _dto.EndedUTC = value;
                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public AlgorithmState State
        {
            get => _dto.State;
            set
            {
                if (_dto.State != value)
                {
                    _dto.State = value;
                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public AlgorithmDisplayState DisplayState
        {
            get => _dto.DisplayState;
            set
            {
                if (_dto.DisplayState != value)
                {
                    _dto.DisplayState = value;
                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public AlgorithmStopReason AlgoStopReason
        {
            get => _dto.AlgoStopReason;
            set
            {
                if (_dto.AlgoStopReason != value)
                {
                    _dto.AlgoStopReason = value;
                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public int MaxNumberOfItemsInFeedbackSnapshots
        {
            get => _dto.MaxNumberOfItemsInFeedbackSnapshots;
            set
            {
                if (_dto.MaxNumberOfItemsInFeedbackSnapshots != value)
                {
                    _dto.MaxNumberOfItemsInFeedbackSnapshots = value;
                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public bool ComputerSettingsAllowSleepWhenAlgoStarted
        {
            get => _dto.ComputerSettingsAllowSleepWhenAlgoStarted;
            set
            {
                if (_dto.ComputerSettingsAllowSleepWhenAlgoStarted != value)
                {
                    _dto.ComputerSettingsAllowSleepWhenAlgoStarted = value;
                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }
        public SWConcDictionary<string, string> UniqueOrderIds
        {
            get => _dto.UniqueOrderIds;
            set
            {
                // Only assigning a different dictionary counts as a change. Adding or removing
                // entries through the getter never reaches this setter, so it neither stamps the
                // time nor raises IsDirty.
                if (_dto.UniqueOrderIds != value)
                {
                    _dto.UniqueOrderIds = value;
                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public DateTime? LogsSent
        {
            get => _dto.LogsSent;
            set
            {
                if (_dto.LogsSent != value)
                {
                    _dto.LogsSent = value;
                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public ExchangeSite Site
        {
            get => _dto.Site;
            set
            {
                if (_dto.Site != value)
                {
                    _dto.Site = value;
                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }




        /// <summary>
        /// The flag is set explicitly for the case where the clock returns the instant already
        /// stored; the InfoDateTimeUTC setter then sees no change and leaves IsDirty alone.
        /// </summary>
        void UpdateInfoDateTimeUTCAndSetIsDirty()
        {
            InfoDateTimeUTC = _clock.UTCNow;
            if (!IsDirty)
            {
                IsDirty = true;
            }
        }

        /// <summary>
        /// The with expression makes a shallow copy. Value fields are independent of the live
        /// record, but reference members such as UniqueOrderIds stay shared, and IsDirty is not
        /// reset.
        /// </summary>
        public AlgoInfoDTO GetDTO()
        {
            return _dto with { };
        }

    }
}
