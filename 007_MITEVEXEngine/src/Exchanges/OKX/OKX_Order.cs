using System;
using System.Text.Json.Serialization;
using MITEVEX.Core;

namespace MITEVEX.Engine.Exchanges.OKX
{
	/// <summary>
	/// One order row, as in the reply sample below. Numbers arrive quoted and several as empty
	/// strings. Keys not mapped here, such as cancelSource and cancelSourceReason, are dropped, so
	/// the cancel reason is lost.
	/// </summary>
	public class OKX_Order
	{
		/* 	 https://www.okx.com/docs-v5/en/#order-book-trading-trade-ws-place-order
			{
			   "accFillSz": "0",
			   "algoClOrdId": "",
			   "algoId": "",
			   "amendResult": "",
			   "amendSource": "",
			   "avgPx": "0",
			   "cTime": "1623120782180",
			   "cancelSource": "15",
			   "cancelSourceReason": "Margin for isolated position is insufficient.",
			   "category": "normal",
			   "ccy": "USDT",
			   "clOrdId": "",
			   "code": "0",
			   "execType": "",
			   "fee": "0",
			   "feeCcy": "ETH",
			   "fillFee": "0",
			   "fillFeeCcy": "",
			   "fillNotionalUsd": "",
			   "fillPx": "",
			   "fillSz": "0",
			   "fillTime": "",
			   "instId": "ETH-USDT",
			   "instType": "SWAP",
			   "lever": "0",
			   "msg": "",
			   "notionalUsd": "1845.936",
			   "ordId": "259670075937845248",
			   "ordType": "limit",
			   "pnl": "0",
			   "posSide": "short",
			   "px": "1845.936",
			   "pxType": "",
			   "pxUsd": "",
			   "pxVol": "",
			   "quickMgnType": "",
			   "rebate": "0",
			   "rebateCcy": "ETH",
			   "reduceOnly": "false",
			   "reqId": "",
			   "side": "sell",
			   "slOrdPx": "",
			   "slTriggerPx": "",
			   "slTriggerPxType": "last",
			   "source": "",
			   "state": "canceled",
			   "stpId": "",
			   "stpMode": "",
			   "sz": "0.1",
			   "tag": "<ORDER_TAG>",
			   "tdMode": "cross",
			   "tgtCcy": "",
			   "tpOrdPx": "",
			   "tpTriggerPx": "",
			   "tpTriggerPxType": "last",
			   "tradeId": "",
			   "uTime": "1752290814693",
			   "url": ""
			} */
		[JsonPropertyName("instType")] public string? InstType { get; set; }
		[JsonPropertyName("instId")] public string? InstrumentId { get; set; }
		[JsonPropertyName("ccy")] public string? Ccy { get; set; }
		/// <summary>
		/// Order ids are long digit strings sent quoted and kept as strings.
		/// </summary>
		[JsonPropertyName("ordId")] public string? OrdId { get; set; }
		[JsonPropertyName("algoId")] public string? AlgoId { get; set; }
		[JsonPropertyName("clOrdId")] public string? ClOrdId { get; set; }
		[JsonPropertyName("tag")] public string? Tag { get; set; }
		[JsonPropertyName("px")] public decimal? Price { get; set; }
		[JsonPropertyName("sz")] public decimal? Size { get; set; }
		[JsonPropertyName("notionalUsd")] public decimal? NotionalUsd { get; set; }
		[JsonPropertyName("ordType")] public string? OrdType { get; set; }
		[JsonPropertyName("side")] public string? Side { get; set; }
		[JsonPropertyName("posSide")] public string? PosSide { get; set; }
		[JsonPropertyName("tdMode")] public string? TdMode { get; set; }

		[JsonPropertyName("tgtCcy")] public string? TgtCcy { get; set; } // quote_ccy : Quote currency ; base_ccy: Base currency

		/// <summary>
		/// Covers only the latest fill, while AccumulatedFillSize holds the running total. For
		/// example, fills of 0.04 then 0.06 give 0.06 here and 0.1 there.
		/// </summary>
		[JsonPropertyName("fillSz")] public decimal? LastFillSize { get; set; } // Last filled quantity is 0 when there is no filled
		[JsonPropertyName("fillPx")] public decimal? LastFillPrice { get; set; } // Last filled price
		[JsonPropertyName("tradeId")] public string? LastTradeId { get; set; } // Last trade ID
		[JsonPropertyName("accFillSz")] public decimal? AccumulatedFillSize { get; set; } // Accumulated filled quantity
		[JsonPropertyName("fillNotionalUsd")] public decimal? FillNotionalUsd { get; set; } // Filled notional value in USD of order
		/// <summary>
		/// Nullable because an order with no fill sends it empty, unlike UTime and CTime below.
		/// </summary>
		[JsonPropertyName("fillTime")] public long? LastFillTime { get; set; } // Last filled time : '', '1597026383085'
		[JsonPropertyName("fillFee")] public decimal? LastFillFee { get; set; } // Last filled trading fee or rebate
		[JsonPropertyName("fillFeeCcy")] public string? LastFillFeeCcy { get; set; } // Last filled fee currency or rebate currency
		[JsonPropertyName("execType")] public string? ExecType { get; set; } // Liquidity taker or maker, T: taker; M: maker
		[JsonPropertyName("state")] public string? State { get; set; } // Order state
		/// <summary>
		/// 0, not empty, in the unfilled sample, so zero rather than null marks no fill.
		/// </summary>
		[JsonPropertyName("avgPx")] public decimal? AvgFilledPrice { get; set; } // Average filled price

		/// <summary>
		/// 0 in the cross-margin sample.
		/// </summary>
		[JsonPropertyName("lever")] public decimal? Lever { get; set; }

		// callbackRatio, callbackSpread

		[JsonPropertyName("callbackRatio")] public decimal? CallbackRatio { get; set; } // Callback price ratio for trailing stop order

		/// <summary>
		/// The trailing-stop fields are absent from the plain limit order sample and stay null
		/// there.
		/// </summary>
		[JsonPropertyName("callbackSpread")] public decimal? CallbackSpread { get; set; } // Callback price spread for trailing stop order

		[JsonPropertyName("tpTriggerPx")] public decimal? TpTriggerPx { get; set; } // Take-profit trigger price
		[JsonPropertyName("tpOrdPx")] public decimal? TpOrdPx { get; set; } // Take-profit order price
		[JsonPropertyName("ordPx")] public decimal? OrdPx { get; set; } // Additional order price for post-only, fok, ioc orders.

		[JsonPropertyName("slTriggerPx")] public decimal? SlTriggerPx { get; set; } // Stop-loss trigger price
		[JsonPropertyName("triggerPx")] public decimal? TriggerPx { get; set; } // Trigger price, only applicable to trigger order and trailing stop order

		[JsonPropertyName("slOrdPx")] public decimal? SlOrdPx { get; set; } // Stop-loss order price

		[JsonPropertyName("moveTriggerPx")] public decimal? MoveTriggerPx { get; set; } // Trigger price for trailing stop order

		[JsonPropertyName("triggerPxType")] public string? TriggerPxType { get; set; } // last: Last price, index: Index price, mark: Mark price; Applicable to trigger order, trailing stop order and move order

		[JsonPropertyName("tpTriggerPxType")] public string? TpTriggerPxType { get; set; } // Take-profit trigger price type, last: last price index: index price mark: mark price

		[JsonPropertyName("slTriggerPxType")] public string? SlTriggerPxType { get; set; } // Stop-loss trigger price type, last: last price index: index price mark: mark price 

		[JsonPropertyName("feeCcy")] public string? FeeCcy { get; set; }

		[JsonPropertyName("fee")] public decimal? Fee { get; set; } // Fee accumulated in the trading
		[JsonPropertyName("rebateCcy")] public string? RebateCcy { get; set; }	// Rebate accumulated in the trading
		[JsonPropertyName("rebate")] public decimal? Rebate { get; set; }
		[JsonPropertyName("reduceOnly")] public bool? ReduceOnly { get; set; }
		[JsonPropertyName("pnl")] public decimal? Pnl { get; set; }
		[JsonPropertyName("category")] public string? Category { get; set; }
		/// <summary>
		/// UTime and CTime are non-nullable, so a missing key reads as 0 rather than null.
		/// </summary>
		[JsonPropertyName("uTime")] public long UTime { get; set; }
		[JsonPropertyName("cTime")] public long CTime { get; set; }

		[JsonPropertyName("reqId")] public string? ReqId { get; set; }
		[JsonPropertyName("amendResult")] public string? AmendResult { get; set; }
		/// <summary>
		/// A string here, unlike the int? Code on the WebSocket envelope. The sample sends "0".
		/// </summary>
		[JsonPropertyName("code")] public string? ErrorCode { get; set; }
		[JsonPropertyName("msg")] public string? ErrorMsg { get; set; }
	}
}
