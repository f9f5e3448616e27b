using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Binance
{
    /// <summary>
    /// Holds one element of the "data" array in the sample below, so read the reply as an outer
    /// object with a list of these, not as this type directly. Both properties share
    /// Binance_SubAccount_Futures_Assets, though the two sample objects differ in shape: the
    /// delivery one carries totals such as totalAsset and accountEquity, and the futures one
    /// carries positionVos and account. Only keys that type declares are read; every other key,
    /// nested instruments included, is skipped without error.
    /// </summary>
    public class Bianance_Binance_SubAccount_Futures_Assets_Wrap
    {
        /// <summary>
        /// An absent key leaves this null despite the non-nullable declaration, so guard before
        /// use.
        /// </summary>
        [JsonPropertyName("deliveryAccountResp")]
        public Binance_SubAccount_Futures_Assets DeliveryAccountResp { get; set; }
        /// <summary>
        /// In the sample, "code" is the quoted text "000000" and "takeProfitPrice" is an empty
        /// string. Any field on the shared type mapped to these must accept text, because an empty
        /// string will not parse as a number. "socialLoss" arrives as a bare 0.0 while its siblings
        /// are quoted, so a decimal field for it must accept both forms.
        /// </summary>
        [JsonPropertyName("futureAccountResp")]
        public Binance_SubAccount_Futures_Assets FutureAccountResp { get; set; }
    }
  //  {
  //      "data": [
  //          {
  //              "deliveryAccountResp": {
  //                  "maxWithdrawAmount": "0.00000000",
  //                  "socialLoss": 0.0,
  //                  "code": "000000",
  //                  "totalAsset": "0.00000000",
  //                  "message": null,
  //                  "accountEquity": "0",
  //                  "isSocialLoss": null,
  //                  "unrealizedPNL": "0.00000000",
  //                  "marginAccountResp": null,
  //                  "success": true
  //              },
  //              "futureAccountResp": {
  //                  "positionVos": [
  //                      {
  //                          "instrument": {
  //                              "instrumentId": "BTCFDUSD",
  //                              "underlying": "BTCFDUSD",
  //                              "riskCoefficient": "0",
  //                              "minMoveUnit": null,
  //                              "optionType": "Unknown",
  //                              "multiplier": "0.0001",
  //                              "valuationCoefficient": "1",
  //                              "settleAsset": null,
  //                              "lowerLimit": "0",
  //                              "type": "crypto_futures",
  //                              "lastTime": 168728205900,
  //                              "upperLimit": "0",
  //                              "instrumentName": "BTCFDUSD",
  //                              "flag": null,
  //                              "expireAt": 4133404799999
  //},
  //                          "liquidationPrice": "0.00",
  //                          "markPrice": "70120",
  //                          "marginMode": "Cross",
  //                          "maintMarginRatio": "0.01",
  //                          "unrealized": "0",
  //                          "liquidationWarning": false,
  //                          "takeProfitPrice": "",
  //                          "stopLossPrice": "",
  //                          "positionSide": "Long"
  //                      },
  //                      {
  //                          "instrument": {
  //                              "instrumentId": "ETHUSD_PERP",
  //                              "underlying": "ETHUSD",
  //                              "riskCoefficient": "0",
  //                              "minMoveUnit": null,
  //                              "optionType": "Unknown",
  //                              "multiplier": "1",
  //                              "valuationCoefficient": "1",
  //                              "settleAsset": null,
  //                              "lowerLimit": "0",
  //                              "type": "crypto_futures",
  //                              "lastTime": 168355337100,
  //                              "upperLimit": "0",
  //                              "instrumentName": "ETH USDⓈ-M",
  //                              "flag": null,
  //                              "expireAt": 4133404799999
  //                          },
  //                          "liquidationPrice": "0.00",
  //                          "markPrice": "3516.4",
  //                          "marginMode": "Cross",
  //                          "maintMarginRatio": "0.01",
  //                          "unrealized": "0",
  //                          "liquidationWarning": false,
  //                          "takeProfitPrice": "",
  //                          "stopLossPrice": "",
  //                          "positionSide": "Long"
  //                      },
  //                      {
  //                          "instrument": {
  //                              "instrumentId": "SHIB1000USD_PERP",
  //                              "underlying": "SHIB1000USD-PERP",
  //                              "riskCoefficient": "0",
  //                              "minMoveUnit": null,
  //                              "optionType": "Unknown",
  //                              "multiplier": "1000",
  //                              "valuationCoefficient": "1",
  //                              "settleAsset": null,
  //                              "lowerLimit": "0",
  //                              "type": "crypto_futures",
  //                              "lastTime": 169791398500,
  //                              "upperLimit": "0",
  //                              "instrumentName": "SHIB 1000K USDⓈ-M",
  //                              "flag": null,
  //                              "expireAt": 4133404799999
  //                          },
  //                          "liquidationPrice": "0.00",
  //                          "markPrice": "0.0089882",
  //                          "marginMode": "Cross",
  //                          "maintMarginRatio": "0.01",
  //                          "unrealized": "0",
  //                          "liquidationWarning": false,
  //                          "takeProfitPrice": "",
  //                          "stopLossPrice": "",
  //                          "positionSide": "Long"
  //                      }
  //                  ],
  //                  "code": "000000",
  //                  "message": null,
  //                  "success": true,
  //                  "account": {
  //                      "marginMode": "Cross",
  //                      "totalMaintMargin": "0.0000",
  //                      "availableBalance": "0.00000000000",
  //                      "instruments": [
  //                          {
  //                              "instrumentId": "BTCFDUSD",
  //                              "underlying": "BTCFDUSD",
  //                              "riskCoefficient": "0",
  //                              "minMoveUnit": null,
  //                              "optionType": "Unknown",
  //                              "multiplier": "0.0001",
  //                              "valuationCoefficient": "1",
  //                              "settleAsset": null,
  //                              "lowerLimit": "0",
  //                              "type": "crypto_futures",
  //                              "lastTime": 168728205900,
  //                              "upperLimit": "0",
  //                              "instrumentName": "BTCFDUSD",
  //                              "flag": null,
  //                              "expireAt": 4133404799999
  //                          },
  //                          {
  //                              "instrumentId": "ETHUSD_PERP",
  //                              "underlying": "ETHUSD",
  //                              "riskCoefficient": "0",
  //                              "minMoveUnit": null,
  //                              "optionType": "Unknown",
  //                              "multiplier": "1",
  //                              "valuationCoefficient": "1",
  //                              "settleAsset": null,
  //                              "lowerLimit": "0",
  //                              "type": "crypto_futures",
  //                              "lastTime": 168355337100,
  //                              "upperLimit": "0",
  //                              "instrumentName": "ETH USDⓈ-M",
  //                              "flag": null,
  //                              "expireAt": 4133404799999
  //                          },
  //                          {
  //                              "instrumentId": "SHIB1000USD_PERP",
  //                              "underlying": "SHIB1000USD-PERP",
  //                              "riskCoefficient": "0",
  //                              "minMoveUnit": null,
  //                              "optionType": "Unknown",
  //                              "multiplier": "1000",
  //                              "valuationCoefficient": "1",
  //                              "settleAsset": null,
  //                              "lowerLimit": "0",
  //                              "type": "crypto_futures",
  //                              "lastTime": 169791398500,
  //                              "upperLimit": "0",
  //                              "instrumentName": "SHIB 1000K USDⓈ-M",
  //                              "flag": null,
  //                              "expireAt": 4133404799999
  //                          }
  //                      ],
  //                      "riskLevel": "Normal",
  //                      "activated": true,
  //                      "updateTime": -1,
  //                      "totalInitMargin": "0.00",
  //                      "totalWalletBalance": "0.00"
  //                  }
  //              }
  //          }
  //      ]
  //  }
}
