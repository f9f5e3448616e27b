/*
 * Stores one order book event for an instrument: an action string, bid and offer lists, a single
 * entry and a UTC timestamp.
 */
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.EngineModels;

public class PersistedOrderBookData
{
	public ExchangeName ExchangeName { get; set; }
    public string SymbolExchange { get; set; }
	public ExchangeInstrumentKind ExchangeInstrumentKind { get; set; }
	public string SymbolSW { get; set; }
	public string Action { get; set; }
	public List<OrderBookEntry> Bids { get; set; }
	public List<OrderBookEntry> Offers { get; set; }
	public OrderBookEntry Entry { get; set; }
    public DateTime DateTimeUTC { get; set; }
}
