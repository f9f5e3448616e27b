/*
 * Carries the API key id and order id of a cancel request. The values are either set through the
 * properties or taken from an SWCancelOrder.
 */
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges
{
    public class SWCancelOrderDTO
    {
        /// <summary>
        /// Leaves both properties null until they are set.
        /// </summary>
        public SWCancelOrderDTO()
        {
        }

        public SWCancelOrderDTO(SWCancelOrder cancelOrder)
        {
            ApiKeyUniqueId = cancelOrder.ApiKeyUniqueId;
            OrderId = cancelOrder.OrderId;
        }

        public string ApiKeyUniqueId
        {
            get;
            set;
        }

        public string OrderId
        {
            get;
            set;
        }
    }
}
