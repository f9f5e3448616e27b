/*
 * What an automation action does: start an algo or place an order.
 */
namespace MITEVEX.Models.EngineModels.Automations;

public enum ActionType
{
    StartAlgo,
    PlaceOrder
}
