using MITEVEX.Core;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.OKX
{
	/*{
	  "arg": {
		"channel": "account",
		"uid": "77982378738415879"
	  },
	  "data": [
		{
		  "adjEq": "",
		  "availEq": "10774.03487836",
		  "borrowFroz": "",
		  "details": [
			{
			  "availBal": "",
			  "availEq": "870",
			  "borrowFroz": "",
			  "cashBal": "870",
			  "ccy": "VENUS",
			  "crossLiab": "0",
			  "disEq": "765.6",
			  "eq": "870",
			  "eqUsd": "3028.9332",
			  "fixedBal": "0",
			  "frozenBal": "0",
			  "interest": "0",
			  "isoEq": "0",
			  "isoLiab": "0",
			  "isoUpl": "0",
			  "liab": "0",
			  "maxLoan": "0",
			  "mgnRatio": "",
			  "notionalLever": "0",
			  "ordFrozen": "0",
			  "spotInUseAmt": "",
			  "stgyEq": "0",
			  "twap": "2",
			  "uTime": "1705449606062",
			  "upl": "0",
			  "uplLiab": "0"
			},
			{
			  "availBal": "",
			  "availEq": "8.47",
			  "borrowFroz": "",
			  "cashBal": "10.36",
			  "ccy": "BTC",
			  "crossLiab": "0",
			  "disEq": "995541.410181",
			  "eq": "10.36",
			  "eqUsd": "704506.1492",
			  "fixedBal": "0",
			  "frozenBal": "0",
			  "interest": "0",
			  "isoEq": "0",
			  "isoLiab": "0",
			  "isoUpl": "0",
			  "liab": "0",
			  "maxLoan": "0",
			  "mgnRatio": "",
			  "notionalLever": "0",
			  "ordFrozen": "0",
			  "spotInUseAmt": "",
			  "stgyEq": "0",
			  "twap": "0",
			  "uTime": "1705549436651",
			  "upl": "0",
			  "uplLiab": "0"
			},
			{
			  "availBal": "",
			  "availEq": "19",
			  "borrowFroz": "",
			  "cashBal": "19",
			  "ccy": "TON",
			  "crossLiab": "0",
			  "disEq": "46.2779",
			  "eq": "19",
			  "eqUsd": "55.575",
			  "fixedBal": "0",
			  "frozenBal": "0",
			  "interest": "0",
			  "isoEq": "0",
			  "isoLiab": "0",
			  "isoUpl": "0",
			  "liab": "0",
			  "maxLoan": "0",
			  "mgnRatio": "",
			  "notionalLever": "0",
			  "ordFrozen": "0",
			  "spotInUseAmt": "",
			  "stgyEq": "0",
			  "twap": "0",
			  "uTime": "1705449606062",
			  "upl": "0",
			  "uplLiab": "0"
			},
			{
			  "availBal": "",
			  "availEq": "9.81",
			  "borrowFroz": "",
			  "cashBal": "9.81",
			  "ccy": "USDT",
			  "crossLiab": "0",
			  "disEq": "9.8073",
			  "eq": "9.81",
			  "eqUsd": "9.8103",
			  "fixedBal": "0",
			  "frozenBal": "0",
			  "interest": "0",
			  "isoEq": "0",
			  "isoLiab": "0",
			  "isoUpl": "0",
			  "liab": "0",
			  "maxLoan": "0",
			  "mgnRatio": "",
			  "notionalLever": "0",
			  "ordFrozen": "0",
			  "spotInUseAmt": "",
			  "stgyEq": "0",
			  "twap": "0",
			  "uTime": "1705548719246",
			  "upl": "0",
			  "uplLiab": "0"
			}
		  ],
		  "imr": "",
		  "isoEq": "0",
		  "mgnRatio": "",
		  "mmr": "",
		  "notionalUsd": "",
		  "notionalUsdForBorrow": "",
		  "notionalUsdForFutures": "",
		  "notionalUsdForOption": "",
		  "notionalUsdForSwap": "",
		  "ordFroz": "",
		  "totalEq": "800626.1646536208",
		  "uTime": "1705549436651",
		  "upl": "0"
		}
	  ]
	}*/

	public class OKX_Account_Information 
	{	
		/// <summary>
		/// One entry of the account channel's data array. Numbers arrive as quoted strings, some of
		/// them empty. Keys not mapped here, such as availEq, borrowFroz and stgyEq, are dropped.
		/// In the sample this uTime equals the latest details uTime (BTC's).
		/// </summary>
		[JsonPropertyName("uTime")] public long?    UnixTimestamp{ get; set; }
		/// <summary>
		/// Not the sum of details eqUsd: the sample gives 800626.16 here against 707600.47 summed,
		/// so don't rebuild it from the rows.
		/// </summary>
		[JsonPropertyName("totalEq")] public decimal? TotalEq  { get; set; }
		/// <summary>
		/// Empty in the sample, like imr, mmr, notionalUsd and mgnRatio, so these can come back
		/// null.
		/// </summary>
		[JsonPropertyName("adjEq")] public decimal? AdjEq  { get; set; }
		[JsonPropertyName("isoEq")] public decimal? IsoEq  { get; set; }
		[JsonPropertyName("ordFroz")] public decimal? OrdFroz  { get; set; }
		[JsonPropertyName("imr")] public decimal? Imr  { get; set; }
		[JsonPropertyName("mmr")] public decimal? Mmr  { get; set; }
		[JsonPropertyName("notionalUsd")] public decimal? NotionalUsd  { get; set; }
		[JsonPropertyName("mgnRatio")] public decimal? MgnRatio  { get; set; }
		/// <summary>
		/// Starts as an empty list, so a message without details leaves it empty rather than null.
		/// </summary>
		[JsonPropertyName("details")] public List<OKX_Currency_Balance> CurrencyBalances {get; set;} = new List<OKX_Currency_Balance>();
	}

	/// <summary>
	/// Per-currency row of details. The same shape appears in both account samples, where many
	/// fields are empty strings.
	/// </summary>
	public class OKX_Currency_Balance
	{
		/// <summary>
		/// Empty in every sample, so expect null here.
		/// </summary>
		[JsonPropertyName("availBal")]	public decimal? AvailableBalance	{ get; set; }
		/// <summary>
		/// Can sit below CashBalance: BTC shows 8.47 available against 10.36 cash, while frozenBal
		/// and ordFrozen are both 0.
		/// </summary>
		[JsonPropertyName("availEq")]	public decimal? AvailableEquity		{ get; set; }
		[JsonPropertyName("ccy")]	public string? Currency					{ get; set; }
		[JsonPropertyName("cashBal")]	public decimal? CashBalance			{ get; set; }
		/// <summary>
		/// Per-currency update time. Rows within one message carry different values.
		/// </summary>
		[JsonPropertyName("uTime")]		public long? UnixTimestamp			{ get; set; }
		[JsonPropertyName("disEq")]	public decimal? DiscountEquity			{ get; set; }  // Discount equity of currency in USD.
		[JsonPropertyName("eq")]		public decimal? Equity				{ get; set; }
		[JsonPropertyName("eqUsd")]		public decimal? EquityUsd			{ get; set; }
		[JsonPropertyName("frozenBal")]	public decimal? FrozenBalance		{ get; set; } // Balance which is locked
		[JsonPropertyName("interest")]	public decimal? Interest			{ get; set; }
		[JsonPropertyName("isoEq")]		public decimal? IsolatedMarginEquity{ get; set; }
		[JsonPropertyName("liab")]		public decimal? Liabilities			{ get; set; }
		[JsonPropertyName("maxLoan")]	public decimal? MaxLoan				{ get; set; }
		[JsonPropertyName("mgnRatio")]	public decimal? MarginRatio			{ get; set; }
		[JsonPropertyName("notionalLever")]public decimal? NotionalLeverage	{ get; set; }
		[JsonPropertyName("ordFrozen")]	public decimal? OrderFrozenMargin	{ get; set; }
		[JsonPropertyName("twap")]		public decimal? Twap { get; set; } // TWAP = 1, on-going risk mitigation by Auto-Borrowing; risk = 2, Being liquidated as Auto-Borrowing exceeded max-loan; risk = 5, Auto-Borrowing repaid
		[JsonPropertyName("upl")]		public decimal? UnrealizedProfitAndLoss {get; set;}
		[JsonPropertyName("uplLiab")]	public decimal? UnrealizedLossLiabilities{ get; set; }
		[JsonPropertyName("crossLiab")]	public decimal? CrossLiabilities{ get; set; }
		[JsonPropertyName("isoLiab")]	public decimal? IsolatedLiabilities{ get; set; }
		[JsonPropertyName("coinUsdPrice")]	public decimal? CoinUsdPrice{ get; set; } // Last USD price for the coin; type is string, and returns empty string: ''

	/*{
          "availBal": "",
          "availEq": "10.90473903",
          "ccy": "USDT",
          "cashBal": "10.90473903",
          "uTime": "1712138239690",
          "disEq": "10.9047",
          "eq": "10.90473903",
          "eqUsd": "10.9047",
          "frozenBal": "0",
          "interest": "",
          "isoEq": "",
          "liab": "",
          "maxLoan": "",
          "mgnRatio": "",
          "notionalLever": "0",
          "ordFrozen": "",
          "twap": "0",
          "uplLiab": "",
          "crossLiab": "",
          "isoLiab": "",
          "upl": "",
          "stgyEq": "0"
        },	  */
	}
}
