/*
 * Settings for the limit chase algo, built on the shared execution fields. Clip bounds, chase
 * distance, limit price and minimum chase size are all nullable, so an unset value stays null
 * instead of becoming zero. The refresh cadence is a whole number of seconds. The values are
 * serialized like those of the other parameter classes, through the base converter when held as
 * the base type.
 */
using MITEVEX.Models.DTO.Algo.Execution;
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels.Algos.Execution
{
    public class LimitChaseParams : ExecutionAlgoParameters
    {
        /// <summary>
        /// Nullable here, unlike the sizes on adaptive chase, so null means the user gave no bound.
        /// </summary>
        [JsonPropertyName("MinOrderSize")]
        [DisplayName("Min Order Size")]
        [Description("The algo will place orders of random size between the min and max clip sizes while adhering to exchange's min and max quantities.\r\n\r\nMin Order Size will be rounded up at creation if it doesn't adhere to the step interval of the exchange.")]
        public decimal? MinOrderSize { get; set; }


        /// <summary>
        /// Pairs with MinOrderSize as the upper bound of the random clip size; this class does not
        /// compare the two.
        /// </summary>
        [JsonPropertyName("MaxOrderSize")]
        [DisplayName("Max Order Size")]
        [Description("The algo will place orders of random size between the min and max clip sizes while adhering to the exchange's min and max quantities.\r\n\r\nMax Order Size will be rounded up at creation if it doesn't adhere to the step interval of the exchange.")]
        public decimal? MaxOrderSize { get; set; }

        /// <summary>
        /// Null means orders are generated at any market price.
        /// </summary>
        [DisplayName("(Optional) Limit Price")]
        [Description("For BUY order Limit Chase, orders will not be generated when the market price is ABOVE this limit. \r\n\r\nFor SELL order Limit Chase, orders will not be generated when the market price is BELOW this limit.")]
        public decimal? LimitPrice { get; set; }

        /// <summary>
        /// Nullable, so a missing distance stays null rather than reading as zero.
        /// </summary>
        [JsonPropertyName("ChaseDistance")]
        [DisplayName("Chase Distance")]
        [Description("The Chase Distance in a limit chase algo defines the maximum allowed deviation from the current best bid/offer. \r\n\r\nFor buy orders, the algo adjusts the price upward to stay within the chase distance, while for sell orders, it adjusts downward.")]
        public decimal? ChaseDistance { get; set; }

        /// <summary>
        /// Null turns the minimum-size condition off, so the price can move whatever size sits at
        /// the best level.
        /// </summary>
        [DisplayName("(Optional) Min Chase Size (default quantity)")]
        [Description("When enabled, the Limit Chase algo will only adjust its price if the total quantity at the best bid or offer exceeds the specified Min Chase Size. \r\n\r\nFor BUY orders, this applies to the total quantity at best bid. \r\n\r\nFor SELL orders, this applies to the total quantity at best offer.")]
        public decimal? MinChaseSize { get; set; }

        /// <summary>
        /// A long count of whole seconds; the type allows 0 or negative values, and this class
        /// applies no range.
        /// </summary>
        [DisplayName("Time Interval (seconds)")]
        [Description("The number of seconds between each price refresh.")]
        public long TimeIntervalSeconds { get; set; }
    }
}
