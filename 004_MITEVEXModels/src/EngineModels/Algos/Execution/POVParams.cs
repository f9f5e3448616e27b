/*
 * Settings for the percentage-of-volume algo, built on the shared execution fields. They cover
 * participation rate, clip cadence, maker or taker order type, and optional limit, would-fill,
 * time variability and slippage values. Optional members are nullable, so null means the feature
 * is off. The values are serialized like those of the other parameter classes.
 */
using System.ComponentModel;

namespace MITEVEX.Models.EngineModels.Algos.Execution
{
    public class POVParams : ExecutionAlgoParameters
    {
        /// <summary>
        /// A bare decimal with no range check in this class.
        /// </summary>
        [DisplayName("Participation Rate")]
        [Description("Targeted participation percentage rate for the order as a proportion of market trade volume. \r\n\r\nDegree of order aggressiveness; the higher this rate, the more aggressive the order, with higher potential market impact")]
        public decimal ParticipationRate { get; set; }

        /// <summary>
        /// Whole seconds as int, unlike the long seconds of LimitChaseParams.
        /// </summary>
        [DisplayName("Interval/Cadence")]
        [Description("The interval or cadence (in seconds) between individual clips")]
        public int IntervalInSeconds { get; set; }

        /// <summary>
        /// When no value is given, the enum property holds its zero member.
        /// </summary>
        [DisplayName("Maker/Taker (Optional)")]
        [Description("\"Taker\" is equivalent to individual clips being entered as market orders, executing immediately. \r\n\r\n\"Maker\" attempts to save on fees and is equivalent to individual clips being entered as limit orders.\r\nWith a lower probability of being filled and thus higher probability of the order’s average execution price deviating from market's volume weighted average price")]
        public POVOrderTypes OrderType { get; set; }

        /// <summary>
        /// Null means clips are generated at any market price.
        /// </summary>
        [DisplayName("Price Limit (Optional) ")]
        [Description("For BUY order POV, individual clip orders will not be generated when the market price is ABOVE this limit. \r\n\r\nFor SELL order POV, individual clip orders will not be generated when the market price is BELOW this limit.")]
        public decimal? LimitPrice { get; set; }

        /// <summary>
        /// Null turns would-fill trading off.
        /// </summary>
        [DisplayName("Would Fill Price")]
        [Description("If enabled, the price at which the total remaining quantity can be completed immediately. \r\n\r\nWhen a Would Fill opportunity occurs, the algo trades aggressively whenever liquidity is available at the Would Fill price.")]
        public decimal? WouldFillPrice { get; set; }

        /// <summary>
        /// Null means clips follow the interval with no variation.
        /// </summary>
        [DisplayName("Time Variability (Optional)")]
        [Description("Degree of variation in the Interval/Cadence to reduce original order’s market visibility. \r\n\r\nSelecting a higher degree of variation may result in an average order execution price away from the market's volume weighted average price")]
        public decimal? TimeVariability { get; set; }       

        /// <summary>
        /// A percentage per its description; null sets no slippage limit.
        /// </summary>
        [DisplayName("Max Slippage (Optional)")]
        [Description("For Taker Order Types, this is the maximum percentage in the price movement away from the market price for individual clips. \r\n\r\nNote that some exchanges have their own maximum slippage tolerance and therefore using a large value may lead your clip order entries to fail")]
        public decimal? MaxSlippage { get; set; }
    }
}
