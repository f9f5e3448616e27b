/*
 * Holds one currency row of a flexible earn balance reply: the amount, earnings, rate, loan and
 * pending amounts, and a timestamp, each nullable.
 */
using MITEVEX.Core;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.OKX
{
	/*
	{
      "amt": "42.09848124",
      "ccy": "USDT",
      "earnings": "0",
      "rate": "0.09",
      "loanAmt": "",
      "pendingAmt": "",
      "ts": "1737952558000"
    }*/
	public class OKK_Simple_Flexible_Earn_Balance
	{
		[JsonPropertyName("amt")]	        public decimal? Amt         { get; set; }
		[JsonPropertyName("ccy")]	        public string? Currency     { get; set; }
		[JsonPropertyName("earnings")]	    public decimal? Earnings    { get; set; }
		[JsonPropertyName("rate")]	        public decimal? Rate        { get; set; }
		/// <summary>
		/// The sample shows an empty string for this field and for PendingAmt, so either field can
		/// arrive with no number at all.
		/// </summary>
		[JsonPropertyName("loanAmt")]	    public decimal? LoanAmt     { get; set; }
		[JsonPropertyName("pendingAmt")]	public decimal? PendingAmt  { get; set; }
		[JsonPropertyName("ts")]	        public long? Timestamp      { get; set; }
	}
}
