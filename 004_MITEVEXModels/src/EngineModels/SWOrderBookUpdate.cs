/*
 * An order book change message; when built from a snapshot it becomes a Snapshot update with
 * Checksum left at zero.
 */
namespace MITEVEX.Models.EngineModels;

public class SWOrderBookUpdate
{	
	public OrderbookUpdateType     OBUpdateType   { get; set; }

	public List<OrderBookEntry> Bids { get; set; }
    public List<OrderBookEntry> Offers { get; set; }
    
    public int Checksum { get; set; }
    public string SymbolSW { get; set; }
    
    public int BobId { get; set; }
	
	public SWOrderBookUpdate()
	{
		
	}
	
	public SWOrderBookUpdate(OrderBookSnapshot obs)
	{
		OBUpdateType = OrderbookUpdateType.Snapshot;
        SymbolSW = obs.SymbolSW;
        BobId= obs.BobId;
    	// The lists are shared with the snapshot rather than copied, so a later change to either
    	// shows in both.
    	Bids = obs.Bids;
		Offers = obs.Offers;
 	}
} 
