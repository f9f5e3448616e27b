/*
 * Holds one entry of the ETH staking balance reply: the staked amount, its currency, the latest
 * and total accrued interest, and a timestamp. Every field is nullable, so a missing key leaves
 * null.
 */
using MITEVEX.Core;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.OKX
{
	/* https://www.okx.com/docs-v5/en/#financial-product-eth-staking-get-eth-staking-balance
	{
      "amt": "0.20341",
      "ccy": "ETH",
      "latestInterestAccrual": "0.00000441",
      "ts": "1703030270000",
      "totalInterestAccrual": "0.00000441"
    }*/
	public class OKK_ETH_Staking_Balance
	{
		[JsonPropertyName("amt")]	                    public decimal? Amt                    { get; set; }
		[JsonPropertyName("ccy")]	                    public string? Currency                { get; set; }
		[JsonPropertyName("latestInterestAccrual")]	    public decimal? LatestInterestAccrual  { get; set; }
		[JsonPropertyName("totalInterestAccrual")]	    public decimal? TotalInterestAccrual   { get; set; }
		/// <summary>
		/// The sample value has 13 digits, which is too large for int, so this is a long.
		/// </summary>
		[JsonPropertyName("ts")]	                    public long? Timestamp                 { get; set; }
	}
}
