/*
 * Defines the parameters and expectation curves of the Smart TWAP execution algo. The parameter
 * class adds a run length, an allowed deviation and three optional price controls to the base
 * execution parameters, with attributes supplying UI labels and help text.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.Json;
using System.Text.Json.Serialization;
using MITEVEX.Models.DTO.Private;

namespace MITEVEX.Models.EngineModels.Algos.Execution
{
    public class SmartTWAPExpectations : AlgoExpectations
    {
        /// <summary>
        /// Each curve maps an int key to a decimal. JsonInclude lets System.Text.Json assign the
        /// private setters, and the empty initial dictionaries keep a curve non-null when the JSON
        /// omits it.
        /// </summary>
        [JsonInclude] public Dictionary<int, decimal> Upper { get; private set; } = new();
        [JsonInclude] public Dictionary<int, decimal> Target { get; private set; } = new();
        [JsonInclude] public Dictionary<int, decimal> Lower { get; private set; } = new();
    }

    public class SmartTWAPParams : ExecutionAlgoParameters
    {
        [DisplayName("Total Timespan")]
        [Description("Total time for which the Smart TWAP will run")]
        public int TotalTimeSpanInSeconds { get; set; }

        [DisplayName("DeviationPercent")]
        [Description("Maximum deviation from market TWAP as percentage of total order volume")]
        public decimal DeviationPercent { get; set; }

        /// <summary>
        /// Null in any of the three nullable prices means that control is not set.
        /// </summary>
        [DisplayName("Limit Price (Optional)")]
        [Description(
            "For BUY order SmartTWAP, orders will not be generated ABOVE this limit. \r\n\r\nFor SELL order SmartTWAP, orders will not be generated BELOW this limit.")]
        public decimal? LimitPrice { get; set; }

        [DisplayName("Would Fill Price")]
        [Description(
            "If enabled, the price at which the total remaining quantity can be completed immediately. \r\n\r\nWhen a Would Fill opportunity occurs, the algo trades aggressively whenever liquidity is available at the Would Fill price.")]
        public decimal? WouldFillPrice { get; set; }

        [DisplayName("Max Slippage (Optional)")]
        [Description(
            "The maximum penetration into orderbook for any given order. \r\n\r\nNote that some exchanges have their own maximum slippage tolerance. Using a large value may cause order entries to fail")]
        public decimal? MaxSlippage { get; set; }
    }
}
