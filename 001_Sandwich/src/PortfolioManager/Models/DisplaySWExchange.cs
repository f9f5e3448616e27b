/*
 * Wraps one API key as a display row and, once an exchange object is attached, mirrors that
 * exchange's live figures. Name, site and account come from the key; order and position counts are
 * read from the exchange on each access. Load and requests per minute are stored totals, refreshed
 * by the exchange's requestor-health events.
 */
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.DTO.Public;

namespace Sandwich.PortfolioManager.Models
{
    public class DisplaySWExchange
    {
        private ISWExchange _swExchange;

        public ApiKeyDTO ApiKeyDTO { get; private set; }
        public ISWExchange SWExchange { get => _swExchange; }

        public DisplaySWExchange(ApiKeyDTO dto)
        {
            ApiKeyDTO = dto;
        }

        public void SetSWExchange(ISWExchange swExchange)
        {
            // Unsubscribe from the old exchange before subscribing to the new one, so that health
            // updates come from one exchange only; setting the same instance again does nothing.
            if (_swExchange != swExchange)
            {
                if (_swExchange != null)
                {
                    _swExchange.SubscribeToRequestorHealthUpdate(SWSubscribeType.UnSubscribe, _swExchange_OnRequestorHealthUpdate);
                }

                _swExchange = swExchange;
                if (_swExchange != null)
                {
                    _swExchange.SubscribeToRequestorHealthUpdate(SWSubscribeType.Subscribe, _swExchange_OnRequestorHealthUpdate);
                }
            }
        }

        /// <summary>
        /// Totals are summed over all requestors, e.g. loads 3 and 5 give Load 8; an empty list
        /// sets both to 0.
        /// </summary>
        private async Task _swExchange_OnRequestorHealthUpdate(List<RequestorHealthDTO> e)
        {
            this.Load = e.Sum(x => x.Load);
            this.Rpm = e.Sum(x => x.RequestsPerMinute);
        }

        public ExchangeName ExchangeName { get => ApiKeyDTO.ExchangeName; }
        public ExchangeSite Site { get => ApiKeyDTO.Site; }
        public SWExchangeLoadingStatus Status { get; internal set; }
        public string AccountName { get => ApiKeyDTO.AccountName; }
        public int Load { get; private set; }
        public int Rpm { get; private set; }
        /// <summary>
        /// Counts read as 0 until an exchange is attached.
        /// </summary>
        public int Orders_Count { get => _swExchange?.SWExchangeInfo.ActiveOrdersCount ?? 0; }
        public int Positions_Count { get => _swExchange?.SWExchangeInfo.PositionsCount ?? 0; }
    }
}
