/*
 * Automation parameters for placing an order. The creation source is read from the wrapped order,
 * so PlaceOrder, which is required, supplies it.
 */
using MITEVEX.Models.DTO.Private;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.EngineModels.Automations.Actions.CreationParameters
{
    public class PlaceOrderActionParameters : IActionParameters
    {
        public ActionType ActionType => ActionType.PlaceOrder;
        public required SWPlaceOrder PlaceOrder { get; init; }
        public required ApiKeyDTO Account { get; init; }

        public OrderCreationSource CreationSource => PlaceOrder.OrderCreationSource;
    }
}
