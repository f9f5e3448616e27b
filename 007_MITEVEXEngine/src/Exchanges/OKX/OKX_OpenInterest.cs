/*
 * Holds open interest for one instrument, in contracts and in currency, with a timestamp.
 */
using System.Text.Json.Serialization;
using MITEVEX.Core;

namespace MITEVEX.Engine.Exchanges.OKX
{
	public class OKX_OpenInterest
	{
		[JsonPropertyName("instType")] public string InstrumentType { get; set; }
		[JsonPropertyName("instId")] public string InstrumentId { get; set; }
		/// <summary>
		/// This is not nullable, so a missing key leaves 0 rather than null.
		/// </summary>
		[JsonPropertyName("oi")] public decimal OpenInterestContracts { get; set; }
		[JsonPropertyName("oiCcy")] public decimal OpenInterestCurrency { get; set; }
		[JsonPropertyName("ts")] public long Timestamp { get; set; }
	}
}
