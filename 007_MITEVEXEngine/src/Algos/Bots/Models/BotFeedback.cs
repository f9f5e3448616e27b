/*
 * Abstract base for a bot's feedback. Its properties read and write a BotFeedbackDTO, and each
 * setter raises IsDirty when it changes a value. UpdateFeedbackDateTimeUTC writes the clock's
 * current time through the same setter path. Subclasses supply GetDTO and must assign _dto before
 * any property is used, since nothing here creates it.
 */
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Algo.Bots;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Bots;
using MITEVEX.Models.UtilitiesModels;

namespace MITEVEX.Engine.Algos.Bots.Models
{
    public abstract class BotFeedback : IBotFeedback
    {
        /// <summary>
        /// Starts true, so a new object counts as changed. Setters here only raise it and never
        /// clear it.
        /// </summary>
        public bool IsDirty { get; set; } = true;

        protected IClock _clock;
        protected BotFeedbackDTO _dto;

        /// <summary>
        /// Per-leg balances kept outside the DTO; changing this dictionary does not touch IsDirty.
        /// </summary>
        public IDictionary<Guid, AvailableBalanceDTO> BotLegAvailableBalances { get; set; } = new SWConcDictionary<Guid, AvailableBalanceDTO>();

        public Guid BotGuid
        {
            get { return _dto.BotGuid; }
            set
            {
                if (_dto.BotGuid != value)
                {
                    _dto.BotGuid = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        public OnlineStatus OnlineStatus
        {
            get { return _dto.OnlineStatus; }
            set
            {
                if (_dto.OnlineStatus != value)
                {
                    _dto.OnlineStatus = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        public DateTime UpdatedDateTimeUTC
        {
            get { return _dto.UpdatedDateTimeUTC; }
            set
            {
                if (_dto.UpdatedDateTimeUTC != value)
                {
                    _dto.UpdatedDateTimeUTC = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        internal BotFeedback(IClock clock) => _clock = clock;

        internal void UpdateFeedbackDateTimeUTC() => UpdatedDateTimeUTC = _clock.UTCNow;

        public abstract BotFeedbackDTO GetDTO();
    }
}
