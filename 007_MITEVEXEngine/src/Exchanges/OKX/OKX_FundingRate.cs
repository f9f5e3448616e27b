using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.OKX
{
	/// <summary>
	/// Keys such as premium, settState and settFundingRate are not mapped and are dropped.
	/// </summary>
	public class OKX_FundingRate
	{

		/* {
	    "instType": "SWAP",
	    "instId": "BTC-USD-SWAP",
	    "fundingRate": "0.00024156",
	    "nextFundingRate": "",
	    "fundingTime": "1597026383085",
	    "nextFundingTime": "1597026383085",
	    "premium": "0.0192",
	    "settState": "settled",
	    "settFundingRate": "0.00001398",
	    "minFundingRate": "",
	    "maxFundingRate": "",
	    "method": "current_period",
	    "formulaType": "noRate",
	    "impactValue": "",
	    "interestRate": "",
	    "ts": "1703742964795"
  	} */

		[JsonPropertyName("instType")] public string InstrumentType { get; set; }
		[JsonPropertyName("instId")] public string InstrumentId { get; set; }
		/// <summary>
		/// Non-nullable, unlike NextFundingRate, which the sample sends empty. A missing
		/// fundingRate reads as 0.
		/// </summary>
		[JsonPropertyName("fundingRate")] public decimal FundingRate { get; set; }
		[JsonPropertyName("nextFundingRate")] public decimal? NextFundingRate { get; set; }
		/// <summary>
		/// Raw Unix time values kept as long; both times are equal in the sample.
		/// </summary>
		[JsonPropertyName("fundingTime")] public long FundingTime { get; set; }
		[JsonPropertyName("nextFundingTime")] public long NextFundingTime { get; set; }
	}
}
