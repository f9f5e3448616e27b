/*
 * Tracks a bot's identity, lifecycle times, state and stop reason on top of a BotInfoDTO. Every
 * setter except InfoDateTimeUTC goes through UpdateInfoDateTimeUTCAndSetIsDirty when its value
 * changes. That helper stamps InfoDateTimeUTC with the clock's time and raises IsDirty, so the DTO
 * records when it last changed. GetDTO hands out a copy for callers to keep or send.
 */
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Algo.Bots;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Bots;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Bots;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Algos.Bots.Models
{
    public class BotInfo : IBotInfo
    {
        /// <summary>
        /// Starts false; setters only ever raise it, and only code in the same assembly can clear
        /// it.
        /// </summary>
        public bool IsDirty { get; internal set; }

        private BotInfoDTO _dto;
        private IClock _clock = new SWClock();

        /// <summary>
        /// Builds a fresh DTO and fills it through the setters, so the object ends dirty unless
        /// every value equals the DTO's defaults. With the clock at T, setting ConstructedUTC also
        /// makes the helper stamp InfoDateTimeUTC with T. If the clock still reads T, the explicit
        /// InfoDateTimeUTC assignment then changes nothing, and setting BotGuid stamps the clock
        /// once more.
        /// </summary>
        public BotInfo(IClock clock, Guid guid)
        {
            // The DTO must exist before any setter runs, since each setter reads it.
            _dto = new BotInfoDTO();

            _clock = clock;
            ConstructedUTC = _clock.UTCNow;
            InfoDateTimeUTC = _clock.UTCNow;
            BotGuid = guid;
        }

        /// <summary>
        /// Wraps the given DTO without copying it here and without stamping any time. IsDirty stays
        /// false, so an object built from stored data starts clean.
        /// </summary>
        public BotInfo(IClock clock, BotInfoDTO dto)
        {
            _clock = clock;
            _dto = dto;
        }

        /// <summary>
        /// Sets IsDirty directly instead of calling the helper, because the helper itself assigns
        /// this property. Routing through the helper could call itself again with each new clock
        /// reading.
        /// </summary>
        public DateTime InfoDateTimeUTC
        {
            get { return _dto.InfoDateTimeUTC; }
            set
            {
                if (_dto.InfoDateTimeUTC != value)
                {
                    _dto.InfoDateTimeUTC = value;

                    IsDirty = true;
                }
            }
        }

        public Guid BotGuid
        {
            get { return _dto.BotGuid; }
            set
            {
                if (_dto.BotGuid != value)
                {
                    _dto.BotGuid = value;

                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public OrderCreationSource CreationSource
        {
            get { return _dto.CreationSource; }
            set
            {
                if (_dto.CreationSource != value)
                {
                    _dto.CreationSource = value;

                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public BotName BotName
        {
            get { return _dto.BotName; }
            set
            {
                if (_dto.BotName != value)
                {
                    _dto.BotName = value;

                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public DateTime ConstructedUTC
        {
            get { return _dto.ConstructedUTC; }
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
            get { return _dto.CreatedUTC; }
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
            get { return _dto.StartedUTC; }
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
            get { return _dto.EndedUTC; }
            set
            {
                if (_dto.EndedUTC != value)
                {
                    _dto.EndedUTC = value;

                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public BotState State
        {
            get { return _dto.State; }
            set
            {
                if (_dto.State != value)
                {
                    _dto.State = value;

                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public BotStopReason BotStopReason
        {
            get { return _dto.BotStopReason; }
            set
            {
                if (_dto.BotStopReason != value)
                {
                    _dto.BotStopReason = value;

                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public BotDisplayState DisplayState
        {
            get { return _dto.DisplayState; }
            set
            {
                if (_dto.DisplayState != value)
                {
                    _dto.DisplayState = value;

                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        /// <summary>
        /// Stored as given with no range check; zero or negative values are accepted here.
        /// </summary>
        public int MaxNumberOfItemsInFeedbackSnapshots
        {
            get { return _dto.MaxNumberOfItemsInFeedbackSnapshots; }
            set
            {
                if (_dto.MaxNumberOfItemsInFeedbackSnapshots != value)
                {
                    _dto.MaxNumberOfItemsInFeedbackSnapshots = value;

                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public bool ThereWereManualTrades
        {
            get { return _dto.ThereWereManualTrades; }
            set
            {
                if (_dto.ThereWereManualTrades != value)
                {
                    _dto.ThereWereManualTrades = value;

                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        public bool ThereWereRebalancingTrades
        {
            get { return _dto.ThereWereRebalancingTrades; }
            set
            {
                if (_dto.ThereWereRebalancingTrades != value)
                {
                    _dto.ThereWereRebalancingTrades = value;

                    UpdateInfoDateTimeUTCAndSetIsDirty();
                }
            }
        }

        /// <summary>
        /// Shared by the tracked setters. The IsDirty check here still matters: when the clock
        /// returns the value InfoDateTimeUTC already holds, that setter does nothing, and only this
        /// line marks the change.
        /// </summary>
        private void UpdateInfoDateTimeUTCAndSetIsDirty()
        {
            InfoDateTimeUTC = _clock.UTCNow;

            if (!IsDirty)
                IsDirty = true;
        }

        /// <summary>
        /// Returns a copy made by a with expression, so later setter calls leave it unchanged;
        /// members of reference type are still shared with the live DTO.
        /// </summary>
        public BotInfoDTO GetDTO() => _dto with { };
    }
}
