using System.Text.Json.Serialization;
using System.Text.Json;

namespace MITEVEX.Engine.Exchanges.OKX
{
    /// <summary>
    /// One position-tier record; explicit JSON names are needed because System.Text.Json matches
    /// property names case-sensitively by default.
    /// </summary>
    public class OKX_Position_Tiers
    {
        [JsonPropertyName("baseMaxLoan")]
        public string BaseMaxLoan { get; set; } //string 最大可借 / 持有币数。

        [JsonPropertyName("imr")]
        public string Imr { get; set; } // string 初始保证金率。

        [JsonPropertyName("instId")]
        public string InstId { get; set; } // string 产品 ID

        [JsonPropertyName("maxLever")]
        public string MaxLever { get; set; } // string 杠杆倍数。

        /// <summary>
        /// The only numeric field: JSON null stays null, and a quoted number reads only if number
        /// handling allows strings.
        /// </summary>
        [JsonPropertyName("maxSz")]
        public decimal? MaxSz { get; set; } //string 仓位档位张数上限。

        [JsonPropertyName("minSz")]
        public string MinSz { get; set; } // string 仓位档位张数下限。

        [JsonPropertyName("mmr")]
        public string Mmr { get; set; } //string 维持保证金率。

        [JsonPropertyName("optMgnFactor")]
        public string OptMgnFactor { get; set; } //期权空头头寸确定保证金额时所需参数。

        [JsonPropertyName("quoteMaxLoan")]
        public string QuoteMaxLoan { get; set; } //计价币币种最大可借数量

        [JsonPropertyName("tier")]
        public string Tier { get; set; } //string 档位。

        [JsonPropertyName("uly")]
        public string Uly { get; set; } //string 标的指数，仅适用于交割 / 永续 / 期权杠杆逐仓仓位档位，现货返回 ""

        [JsonPropertyName("instFamily")]
        public string InstFamily { get; set; } // string 交易品种，仅适用于交割 / 永续 / 期权。
    }
}
