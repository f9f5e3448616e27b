/*
 * Base for order requests, tracking creation sources and whether trading feedback is given.
 */
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.EngineModels;

public class OrderBase
{
	public OrderCreationSource OrderCreationSource { get; set; }

	public void AddOrderCreationSource(OrderCreationSource source)
	{
		OrderCreationSource |= source;
	}

	public bool ProvideTradingFeedback { get; set; } = true;
}
