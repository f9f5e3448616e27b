/*
 * Holds the maximum buyable and sellable amounts for one instrument, taken from the maximum
 * buy/sell or open-amount reply; both amounts are nullable decimals tied to InstId.
 */
using System.Text.Json.Serialization;
using MITEVEX.Core;

namespace MITEVEX.Engine.Exchanges.OKX
{
    /* https://www.okx.com/docs-v5/en/#trading-account-rest-api-get-maximum-buy-sell-amount-or-open-amount
	{
    	"availBuy": "661.60172526",
    	"availSell": "0.3143932814565599",
    	"instId": "ETH-USD-240409-5000-P"
    },
    https://www.okex.com/docs-v5/en/#private-websocket-limit-order    
	*/
	public class OKX_AvailableBalance
	{
		[JsonPropertyName("instId")] public string?  InstId    { get; set; } // Instrument ID
		[JsonPropertyName("availBuy")] public decimal? AvailBuy { get; set; } // Maximum buyable/openable
		[JsonPropertyName("availSell")] public decimal? AvailSell{ get; set; } // Maximum sellable/closable
	}
}
