/*
 * One price level of an order book, with value equality on price and size.
 */
namespace MITEVEX.Models.EngineModels;

public class OrderBookEntry : IEquatable<OrderBookEntry>
{
	public decimal? Price { get; set; }
    public decimal Size { get; set; }
    
    public bool Equals(OrderBookEntry? other)
    {
        if (other is null) return false;
        if (ReferenceEquals(this, other)) return true;
        // The exact type check stops a subclass instance from equaling a base instance that has
        // the same values.
        if (GetType() != other.GetType()) return false;

		return Price == other.Price && Size == other.Size;
	}
	
	public override string ToString()
	{
		return $"Price: {Price}, Size: {Size}";
	}
}
