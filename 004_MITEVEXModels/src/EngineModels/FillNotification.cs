/*
 * Describes one fill of an order on an exchange and renders it as a short readable line.
 */
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.EngineModels;

public class FillNotification
{
    public ExchangeName ExchangeName { get; set; }
    public string OrderId { get; set; }
    public string CompositeId { get; set; }
    public string SymbolExchange { get; set; }
    public string SymbolSW { get; set; }
    public BuySell BuySell { get; set; }
    public decimal FilledQuantity { get; set; }
    public string QuantityExchangeUnit { get; set; }

    public override string ToString()
	{
		// The quantity is printed as an absolute value, so only the side word shows direction; for
		// example a Sell with -2.5 prints as "Sell 2.5 ...".
		return BuySell.ToString() + " " + Math.Abs(FilledQuantity) + " " + QuantityExchangeUnit + " of " + SymbolExchange + " on " + ExchangeName.ToString();
    }
} 
