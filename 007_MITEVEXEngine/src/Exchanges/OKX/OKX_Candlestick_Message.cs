/*
 * Carries one candle push for an instrument and interval. Every property is excluded from JSON
 * binding, so whatever parses the message must fill them.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.OKX
{
	/*
	{
		"arg": {
			"channel": "candle60",
			"instId": "BTC-USDT"
		},
		"data": [
			["1752550500000","42316.2","42398","42315.8","42376.1","3181.0133946","134680257.3159822","134680257.3159822","0"]
		]
	}*/
	public class OKX_Candlestick_Message
	{
		[JsonIgnore]
		public string? InstrumentId { get; set; }
		[JsonIgnore]
		public string? Interval { get; set; }
		/// <summary>
		/// Each inner list is one candle, with its values kept as strings.
		/// </summary>
		[JsonIgnore]
		public List<List<string>>? Candlesticks { get; set; } // Format [ time,open,high,low,close,vol,contract_value, contract_value_ccy,confirm]
	}
}
