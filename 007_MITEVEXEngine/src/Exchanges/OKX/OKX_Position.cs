using System.Text.Json.Serialization;
using MITEVEX.Core;

namespace MITEVEX.Engine.Exchanges.OKX
{
	/* https://www.okx.com/docs-v5/en/#trading-account-websocket-positions-channel
 {
        "adl": "2",
        "availPos": "",
        "avgPx": "3833.7",
        "baseBal": "",
        "baseBorrowed": "",
        "baseInterest": "",
        "bizRefId": "",
        "bizRefType": "",
        "cTime": "1650873985400",
        "ccy": "ETH",
        "closeOrderAlgo": [
          {
            "algoId": "",
            "slTriggerPx": "",
            "slTriggerPxType": "",
            "closeFraction": ""
          }
        ],
        "deltaBS": "",
        "deltaPA": "",
        "gammaBS": "",
        "gammaPA": "",
        "idxPx": "3813.1",
        "imr": "",
        "instId": "BTC-USDT-SWAP",
        "instType": "SWAP",
        "interest": "",
        "last": "3811.6",
        "lever": "",
        "liab": "",
        "liabCcy": "",
        "liqPenalty": "0",
        "liqPx": "",
        "margin": "",
        "markPx": "3812.5",
        "mgnMode": "isolated",
        "mgnRatio": "",
        "mmr": "",
        "notionalUsd": "759.0405",
        "optVal": "",
        "pTime": "1648049848864",
        "pos": "-1.99",
        "posCcy": "",
        "posId": "452031757112705025",
        "posSide": "short",
        "quoteBal": "",
        "quoteBorrowed": "",
        "quoteInterest": "",
        "spotInUseAmt": "",
        "spotInUseCcy": "",
        "thetaBS": "",
        "thetaPA": "",
        "tradeId": "242910586",
        "uTime": "1650874046475",
        "upl": "-.0008466164026631766908298698",
        "uplLastPx": "-.00084661640263",
        "uplRatio": "-.0002302434959698572730",
        "uplRatioLastPx": "-.00023024349596986457",
        "vegaBS": "",
        "vegaPA": ""
      }
    */

	/*{
            "adl": "1",
            "availPos": "",
            "avgPx": "2566.57",
            "cTime": "1619507758793",
            "ccy": "ETH",
            "deltaBS": "",
            "deltaPA": "",
            "gammaBS": "",
            "gammaPA": "",
            "imr": "",
            "instId": "ETH-USDT-210430",
            "instType": "FUTURES",
            "interest": "0",
            "last": "2566.22",
            "usdPx": "",
            "bePx": "2566.33",
            "lever": "10",
            "liab": "",
            "liabCcy": "",
            "liqPx": "2352.8496681818233",
            "markPx": "2353.849",
            "margin": "0.0003896645377994",
            "mgnMode": "isolated",
            "mgnRatio": "11.731726509588816",
            "mmr": "0.0000031289111389",
            "notionalUsd": "2276.2546609999997",
            "optVal": "",
            "pTime": "1619507761462",
            "pos": "1",
            "baseBorrowed": "",
            "baseInterest": "",
            "quoteBorrowed": "",
            "quoteInterest": "",
            "posCcy": "",
            "availPos": "1",
            "posId": "307173036051017730",
            "posSide": "long",
            "spotInUseAmt": "",
            "spotInUseCcy": "",
            "bizRefId": "",
            "bizRefType": "",
            "thetaBS": "",
            "thetaPA": "",
            "tradeId": "109844",
            "quoteBal": "",
            "baseBal": "",
            "uTime": "1619507761462",
            "upl": "-0.0000009932766034",
            "uplLastPx": "-0.0000009932766034",
            "uplRatio": "-0.0025490556801078",
            "uplRatioLastPx": "-0.0025490556801078",
            "vegaBS": "",
            "vegaPA": "",
            "realizedPnl": "0.001",
            "pnl": "0.01",
            "fee": "-0.001",
            "fundingFee": "-0.002",
            "liqPenalty": "0",
            "closeOrderAlgo": [
              {
                "algoId": "123",
                "slTriggerPx": "123",
                "slTriggerPxType": "mark",
                "tpTriggerPx": "123",
                "tpTriggerPxType": "mark",
                "closeFraction": "0.6"
              },
              {
                "algoId": "123",
                "slTriggerPx": "123",
                "slTriggerPxType": "mark",
                "tpTriggerPx": "123",
                "tpTriggerPxType": "mark",
                "closeFraction": "0.4"
              }
            ]
	}	*/

	public class OKX_Position
	{
		/// <summary>
		/// One position row. Values arrive as strings, often empty, so every numeric field is
		/// nullable. bePx, idxPx, realizedPnl, pnl, fee, fundingFee, uplLastPx, liqPenalty and
		/// closeOrderAlgo are not mapped and are dropped. adl comes as a small level such as 1 or
		/// 2.
		/// </summary>
		[JsonPropertyName("adl"          )] public decimal? AutoDecreaseLine								{ get; set; }// Auto-Deleveraging warning sign.
		/// <summary>
		/// Empty in the short sample and 1 in a long one, so treat null as unknown, not as zero
		/// closable.
		/// </summary>
		[JsonPropertyName("availPos"     )] public decimal? AvailablePositionThatCanBeClosed			{ get; set; }
		[JsonPropertyName("avgPx"        )] public decimal? AvgerageOpenPrice							{ get; set; }
		/// <summary>
		/// cTime, pTime and uTime are raw Unix time values kept as long, not converted to DateTime.
		/// </summary>
		[JsonPropertyName("cTime"        )] public long?    CreationTime									{ get; set; }
		[JsonPropertyName("ccy"          )] public string?  CurrencyUsedForMargin						{ get; set; }
		/// <summary>
		/// The BS and PA Greeks are empty in all three swap and futures samples, so expect null for
		/// those types.
		/// </summary>
		[JsonPropertyName("deltaBS"      )] public decimal? DeltaBSinUSD								{ get; set; }
		[JsonPropertyName("deltaPA"      )] public decimal? DeltaPAinCoin								{ get; set; }
		[JsonPropertyName("gammaBS"      )] public decimal? GammaBSinUSD								{ get; set; }
		[JsonPropertyName("gammaPA"      )] public decimal? GammaPAinCoin								{ get; set; }
		[JsonPropertyName("imr"          )] public decimal? InitialMarginRequirement					{ get; set; }
		[JsonPropertyName("instId"       )] public string?  InstrumentId								{ get; set; }
		[JsonPropertyName("instType"     )] public string?  InstrumentType								{ get; set; }
		[JsonPropertyName("interest"     )] public decimal? Interest									{ get; set; }	   
		[JsonPropertyName("last"         )] public decimal? LastPrice									{ get; set; }	   
		/// <summary>
		/// Empty in the first sample and 10 in the others, so an open position can still have null
		/// leverage.
		/// </summary>
		[JsonPropertyName("lever"        )] public decimal? Leverage									{ get; set; }	   
		[JsonPropertyName("liab"         )] public decimal? Liabilities									{ get; set; }
		[JsonPropertyName("liabCcy"      )] public string?  LiabilitiesCurrency							{ get; set; }
		/// <summary>
		/// Empty for the isolated short in the first sample, so a live position can lack a
		/// liquidation price.
		/// </summary>
		[JsonPropertyName("liqPx"        )] public decimal? LiquidationPrice							{ get; set; }	   
		[JsonPropertyName("markPx"       )] public decimal? MarkPrice									{ get; set; }	   
		/// <summary>
		/// Margin, mmr and mgnRatio are empty in the first sample and filled in the other two.
		/// </summary>
		[JsonPropertyName("margin"       )] public decimal? Margin										{ get; set; }
		[JsonPropertyName("mgnMode"      )] public string?  MarginMode									{ get; set; }
		[JsonPropertyName("mgnRatio"     )] public decimal? MarginRatio									{ get; set; }	   
		[JsonPropertyName("mmr"          )] public decimal? MaintenanceMarginRequirement				{ get; set; }
		[JsonPropertyName("notionalUsd"  )] public decimal? NotionalUSD									{ get; set; }
		[JsonPropertyName("optVal"       )] public decimal? OptionValue									{ get; set; }
		[JsonPropertyName("pTime"        )] public long?    PushInfoTime									{ get; set; }//	Push data time
		/// <summary>
		/// Signed: -1.99 in the short sample and positive in the long ones. The sign carries
		/// direction alongside PositionSide, so take the absolute value for a size.
		/// </summary>
		[JsonPropertyName("pos"          )] public decimal? PositionQuantity							{ get; set; }
		[JsonPropertyName("posCcy"       )] public string?  PositionCurrency							{ get; set; }//	Position currency, only applicable to MARGIN positions.
		/// <summary>
		/// Ids such as 452031757112705025 arrive quoted and are kept as strings.
		/// </summary>
		[JsonPropertyName("posId"        )] public string?  PositionId									{ get; set; }
		[JsonPropertyName("posSide"      )] public string?  PositionSide								{ get; set; }
		[JsonPropertyName("thetaBS"      )] public decimal? ThetaBSinUSD								{ get; set; }
		[JsonPropertyName("thetaPA"      )] public decimal? ThetaPAinCoin								{ get; set; }
		[JsonPropertyName("tradeId"      )] public string?  LastTradeId								{ get; set; }
		[JsonPropertyName("uTime"        )] public long?    LastPosUpdateTime							{ get; set; }
		/// <summary>
		/// The first sample carries 28 decimal places (-.0008466164026631766908298698), the most
		/// decimal can hold, so converting to double would lose digits.
		/// </summary>
		[JsonPropertyName("upl"          )] public decimal? UnrealisedPnL								{ get; set; }
		/// <summary>
		/// Ratio as sent, for example 0.020080321285140591 in the STRK sample. No scaling happens
		/// here.
		/// </summary>
		[JsonPropertyName("uplRatio"     )] public decimal? UnrealisedPnLRatio							{ get; set; }
		[JsonPropertyName("vegaBS"       )] public decimal? VegaBSinUSD									{ get; set; }
		[JsonPropertyName("vegaPA"       )] public decimal? VegaPAinCoin								{ get; set; }

		/*"pos": "
            "availPos": "1",
            "baseBal": "",
            "baseBorrowed": "",
            "baseInterest": "",
            "bizRefId": "",
            "bizRefType": "",
            "cTime": "1732088758934",
            "ccy": "USDT",
            "closeOrderAlgo": [],
            "deltaBS": "",
            "deltaPA": "",
            "gammaBS": "",
            "gammaPA": "",
            "idxPx": "0.9956",
            "imr": "",
            "instId": "STRK-USDT-SWAP",
            "instType": "SWAP",
            "interest": "0",
            "last": "0.9958",
            "usdPx": "",
            "bePx": "0.9956",
            "lever": "10",
            "liab": "",
            "liabCcy": "",
            "liqPx": "0.8765029496178902",
            "markPx": "0.9958",
            "margin": "0.0099548",
            "mgnMode": "isolated",
            "mgnRatio": "13.115453937803921",
            "mmr": "0.0000199096",
            "notionalUsd": "9.958",
            "optVal": "",
            "pTime": "1732089646215",
            "pos": "1",
            "posCcy": "",
            "posId": "995976177284960259",
            "posSide": "long",
            "quoteBal": "",
            "quoteBorrowed": "",
            "quoteInterest": "",
            "spotInUseAmt": "",
            "spotInUseCcy": "",
            "thetaBS": "",
            "thetaPA": "",
            "tradeId": "3",
            "uTime": "1732088758934",
            "upl": "0.0001999999999999999",
            "uplLastPx": "0.0002",
            "uplRatio": "0.020080321285140591",
            "uplRatioLastPx": "0.020120724346076502",
            "vegaBS": "",
            "vegaPA": "",
            "realizedPnl": "0",
            "pnl": "0",
            "fee": "-0.0000049779",
            "fundingFee": "0",
            "closeFeeSum": "",
            "liqPenalty": "0",
            "closeOrderAlgo": [
              {
                "algoId": "193576340304445440",
                "slTriggerPx": "",
                "slTriggerPxType": "",
                "closeFraction": "1"
              }
            ]
        } */
	}
}
