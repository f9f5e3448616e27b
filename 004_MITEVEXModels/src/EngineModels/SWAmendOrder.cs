/*
 * Amends an order by its id; Quantity and Price are nullable, so either can be left unset.
 */
namespace MITEVEX.Models.EngineModels;

public class SWAmendOrder : OrderBase
{
	public string OrderId { get; set; }
	public Guid SourceGuid { get; set; } = Guid.Empty;
	public decimal? Quantity { get; set; }
	public decimal? Price { get; set; }
}
