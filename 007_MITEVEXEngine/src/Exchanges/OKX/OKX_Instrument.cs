/*
 * Describes one tradable instrument's specification: identifiers, currencies, contract sizing,
 * order-size limits, tick size, and listing and expiry times. All of these are nullable fields
 * bound by their JSON key names.
 */
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.OKX
{
	/// <summary>
	/// The readable property names stand in for the terse JSON keys, so code uses these names and
	/// not the keys in the attributes.
	/// </summary>
	public class OKX_Instrument
	{
		[JsonPropertyName("alias"      )] public string?  Alias { get; set; }
		[JsonPropertyName("baseCcy"    )] public string?  BaseCurrency { get; set; }
		/// <summary>
		/// The category arrives as a short code such as "1", but it is bound to a number rather
		/// than kept as a string code.
		/// </summary>
		[JsonPropertyName("category"   )] public decimal? CategoryFeeSchedule { get; set; }// Instrument category. "1": Category ; "2": Category ; "3": Category ; "4": Category
		[JsonPropertyName("ctMult"     )] public decimal? ContractMultiplier { get; set; }
		[JsonPropertyName("ctType"     )] public string?  ContractType { get; set; }//   Contract type, linear, inverse; only applicable to FUTURES/SWAP
		[JsonPropertyName("ctVal"      )] public decimal? ContractValue { get; set; }
		[JsonPropertyName("ctValCcy"   )] public string?  ContractValueCurrency { get; set; }
		/// <summary>
		/// ExpiryTime and ListingTime are epoch values held as long?, and they are null when the
		/// reply omits them.
		/// </summary>
		[JsonPropertyName("expTime"    )] public long?    ExpiryTime { get; set; }
		[JsonPropertyName("instId"     )] public string?  InstrumentId { get; set; }
		[JsonPropertyName("instType"   )] public string?  InstrumentType  { get; set; }
		[JsonPropertyName("lever"      )] public decimal? Leverage  { get; set; }
		[JsonPropertyName("listTime"   )] public long?    ListingTime { get; set; }
		/// <summary>
		/// LotSize, MinimumOrderSize and TickSize are all nullable, so callers must handle null
		/// before sizing or rounding an order with them.
		/// </summary>
		[JsonPropertyName("lotSz"      )] public decimal? LotSize { get; set; }
		[JsonPropertyName("minSz"      )] public decimal? MinimumOrderSize { get; set; }
		[JsonPropertyName("optType"    )] public string?  OptionType { get; set; }//   Option type, C: Call P: put; only applicable to OPTION
		[JsonPropertyName("quoteCcy"   )] public string?  QuoteCurrency { get; set; }
		[JsonPropertyName("settleCcy"  )] public string?  SettleCurrency { get; set; }
		[JsonPropertyName("state"      )] public string?  InstrumentStatus { get; set; }
		[JsonPropertyName("stk"        )] public decimal? StrikePrice { get; set; }
		[JsonPropertyName("tickSz"     )] public decimal? TickSize { get; set; }
		[JsonPropertyName("uly"        )] public string?  Underlying { get; set; }
		/// <summary>
		/// The four maximums are split by order type (limit or market) and by unit (size or
		/// amount).
		/// </summary>
		[JsonPropertyName("maxLmtSz"   )] public decimal? MaxLimitOrderSize { get; set; }
		[JsonPropertyName("maxMktSz"   )] public decimal? MaxMarketOrderSize { get; set; }
		[JsonPropertyName("maxLmtAmt"  )] public decimal? MaxLimitOrderAmount { get; set; }
		[JsonPropertyName("maxMktAmt"  )] public decimal? MaxMarketOrderAmount { get; set; }
	}
}
