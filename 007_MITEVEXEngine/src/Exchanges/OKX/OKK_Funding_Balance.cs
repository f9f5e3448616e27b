/*
 * Holds one currency row of the funding account balance reply, pairing the total, available and
 * frozen amounts with a request time that lives outside the JSON.
 */
using System;
using System.Text.Json.Serialization;
using MITEVEX.Core;

namespace MITEVEX.Engine.Exchanges.OKX
{
	/* https://www.okx.com/docs-v5/en/#funding-account-rest-api-get-balance
	{
      "availBal": "37.11827078",
      "bal": "37.11827078",
      "ccy": "USDT",
      "frozenBal": "0"
    }*/
	public class OKK_Funding_Balance
	{
		/// <summary>
		/// JsonIgnore keeps this out of serialization, so it stays null until other code assigns
		/// it.
		/// </summary>
		[JsonIgnore]   public DateTime? RestRequestTimeUTC { get; set; }		
		[JsonPropertyName("availBal")] public decimal? AvailableBalance { get; set; } // Available balance
		[JsonPropertyName("bal")]      public decimal? Balance          { get; set; } // Balance
		[JsonPropertyName("ccy")]      public string? Currency          { get; set; } // Currency
		[JsonPropertyName("frozenBal")]public decimal? FrozenBalance    { get; set; } // Frozen balance
	}
}
