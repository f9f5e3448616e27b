/*
 * A request to cancel an order, naming the order id and the API key id.
 */
namespace MITEVEX.Models.EngineModels;

public class SWCancelOrder : OrderBase
{
	public string OrderId { get; set; }
	public string ApiKeyUniqueId { get; set; }
}
