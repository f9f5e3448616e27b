/*
 * Holds a full order book for one instrument and derives the best bid and offer and an estimated
 * market-order fill from it. GetBBO and EstimateMarketFill both treat the first entry of Bids and
 * Offers as the top of the book, so both lists are read as ordered best first. Equality looks only
 * at the price levels, not at the identifying fields.
 */
using MITEVEX.Models.DTO.Public;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.EngineModels;

public class OrderBookSnapshot : IEquatable<OrderBookSnapshot>
{
	public OrderBookSnapshot()
	{
		
	}

	public int BobId { get; set; }
	public ExchangeName ExchangeName { get; set; }
	public ExchangeSite ExchangeSite { get; set; }
    public string SymbolExchange { get; set; }
	public ExchangeInstrumentKind ExchangeInstrumentKind { get; set; }
	public string SymbolSW { get; set; }
    public int OrderBookSize { get; set; }
	public CurrencyType CurrencyType { get; set; }
	public DateTime DateTimeUTC { get; set; }

	public List<OrderBookEntry> Bids { get; set; }
	public List<OrderBookEntry> Offers { get; set; }
	
	public int NonNullBids { get; set; }
	public int NonNullOffers { get; set; }

	public BBODTO GetBBO()
	{
		var bbo = new BBODTO(ExchangeName, ExchangeSite, BobId) { SymbolExchange = SymbolExchange, ExchangeInstrumentKind = ExchangeInstrumentKind, SymbolSW = SymbolSW, SizeCurrencyType = CurrencyType, DateTimeUTC = DateTimeUTC};

		// Returns null unless both sides have a priced first level; the bid side is checked first.
		if (Bids.Count == 0 || Bids[0].Price ==null ) { return null; }
		bbo.Bid = (decimal)Bids[0].Price!;
		bbo.BidSize = Bids[0].Size;

		if (Offers.Count == 0 || Offers[0].Price == null ) { return null; }
		bbo.Offer = (decimal)Offers[0].Price!;
		bbo.OfferSize = Offers[0].Size;
		return bbo;
	}

	public EstimatedMarketFill EstimateMarketFill(decimal sizeToFill)
	{
		if (sizeToFill == 0)
		{
			return new EstimatedMarketFill();
		}

		// The sign of the size picks the side: a positive size buys against Offers and a negative
		// size sells into Bids. A zero size or an empty side returns a blank fill with FilledSize
		// 0 and CanExecuteFully false.
		var buySell = sizeToFill < 0 ? BuySell.Sell : BuySell.Buy;
		var remaining = Math.Abs(sizeToFill);
		var book = (buySell == BuySell.Buy) ? Offers : Bids;

		if (book.Count == 0)
		{
			return new EstimatedMarketFill();
		}

		// Calculate the fill
		var totalPriceSize = 0.0M;
		var totalFilledSize = 0.0M;
		decimal? worstPrice = null;

		foreach (var level in book)
		{
			// Levels with no price or with no size are skipped and add nothing to the fill.
			if (level.Price == null || level.Size <= 0) continue;

			// For example, buying 3 against offers 100x2 and 101x5 fills 2 at 100 and 1 at 101,
			// giving an average of 100.333, a worst price of 101, slippage of 0.00333 and a full
			// execution.
			var fillSize = Math.Min(level.Size, remaining);
			totalPriceSize += fillSize * (decimal) level.Price;
			totalFilledSize += fillSize;
			remaining -= fillSize;
			worstPrice = (decimal)level.Price;

			if (remaining == 0) break;
		}

		// Set the sign
		if (buySell == BuySell.Sell) totalFilledSize = -totalFilledSize;
		
		// Calculate the average
		decimal? averagePrice = totalFilledSize == 0.0M ? null : totalPriceSize / Math.Abs(totalFilledSize); 
		decimal? slippage = null;

		if (book[0].Price != null && book[0].Price != 0) 
		{
			// Slippage is measured against the first level's price and stays null when that price
			// is null or zero.
			slippage = averagePrice == null ? null : Math.Abs((decimal)(averagePrice - book[0].Price) / (decimal)book[0].Price);
		}

		return new EstimatedMarketFill
		{
			AveragePrice = averagePrice,
			FilledSize = totalFilledSize,
			Slippage = slippage,
			WorstExecutionPrice = worstPrice,
			CanExecuteFully = remaining == 0
		};
	}

	public bool Equals(OrderBookSnapshot? other)
	{
		if (other is null) return false;
		if (ReferenceEquals(this, other)) return true;
		if (GetType() != other.GetType()) return false;

		return (Bids.SequenceEqual(other.Bids) && Offers.SequenceEqual(other.Offers));     
	}
}

public class EstimatedMarketFill
{
	public decimal? AveragePrice { get; set; }
	public decimal? Slippage { get; set; }
	public decimal? WorstExecutionPrice { get; set; }
	public decimal FilledSize { get; set; }
	public bool CanExecuteFully { get; set; }
}
