/*
 * Holds a bot leg's identity, whether it has unfilled orders, and the user currency it was created
 * with, in a BotLegInfoDTO whose setters raise IsDirty on any real change. The constructor stamps
 * UpdatedDateTimeUTC from the clock, so a new object normally starts dirty. Later setters do not
 * refresh that time.
 */
using MITEVEX.Models.DTO.Algo.Bots.Legs;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Algos.Bots.Models.Legs
{
    // Don't declare as abstract - must be able to newly construct from the generic base class
    public class BotLegInfo : IBotLegInfo
    {
        /// <summary>
        /// Protected for derived classes; assigning _dto fields directly bypasses the change check.
        /// </summary>
        protected IClock _clock;
        protected BotLegInfoDTO _dto;

        public BotLegInfo(IClock clock)
        {
            _clock = clock;
            _dto = new BotLegInfoDTO();

            UpdatedDateTimeUTC = _clock.UTCNow;
        }

        public bool IsDirty { get; internal set; }

        public Guid BotLegGuid
        {
            get { return _dto.BotLegGuid; }
            set
            {
                if (_dto.BotLegGuid != value)
                {
                    _dto.BotLegGuid = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        public bool HasUnfilledOrders
        {
            get { return _dto.HasUnfilledOrders; }
            set
            {
                if (_dto.HasUnfilledOrders != value)
                {
                    _dto.HasUnfilledOrders = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Strings compare by content, so an equal string held in another instance changes nothing.
        /// </summary>
        public string UserCurrencyAtCreation
        {
            get { return _dto.UserCurrencyAtCreation; }
            set
            {
                if (_dto.UserCurrencyAtCreation != value)
                {
                    _dto.UserCurrencyAtCreation = value;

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

        /// <summary>
        /// Returns a shallow copy via a with expression; virtual so derived leg types can return
        /// their own DTO.
        /// </summary>
        public virtual BotLegInfoDTO GetDTO() => _dto with { };
    }
}
