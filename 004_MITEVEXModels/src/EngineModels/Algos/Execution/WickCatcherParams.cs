/*
 * Settings for an algo that places orders a fractional distance from the best bid or offer,
 * refreshes prices on a fixed interval, and sizes orders between optional bounds. Nothing here
 * validates or rounds the values; the attributes only supply JSON names and display text.
 */
using System.ComponentModel;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels.Algos.Execution
{
    public class WickCatcherParams : ExecutionAlgoParameters
    {
        /// <summary>
        /// JsonPropertyName fixes the serialized name of both size bounds to match the property
        /// exactly, overriding any naming policy in the serializer options.
        /// </summary>
        [JsonPropertyName("MinOrderSize")]
        [DisplayName("Min Order Size")]
        [Description(
            "The algo will place orders of random size between the min and max clip sizes while adhering to exchange's min and max quantities.\r\n\r\nMin Order Size will be rounded up at creation if it doesn't adhere to the step interval of the exchange.")]
        public decimal? MinOrderSize { get; set; }

        [JsonPropertyName("MaxOrderSize")]
        [DisplayName("Max Order Size")]
        [Description(
            "The algo will place orders of random size between the min and max clip sizes while adhering to the exchange's min and max quantities.\r\n\r\nMax Order Size will be rounded up at creation if it doesn't adhere to the step interval of the exchange.")]
        public decimal? MaxOrderSize { get; set; }

        [DisplayName("(Optional) Limit Price")]
        [Description(
            "For BUY order Wick Catcher, orders will not be generated when the market price is ABOVE this limit. \r\n\r\nFor SELL order Wick Catcher, orders will not be generated when the market price is BELOW this limit.")]
        public decimal? LimitPrice { get; set; }

        /// <summary>
        /// A fraction, not a percent: 0.05 means 5 percent.
        /// </summary>
        [DisplayName("Stalk Distance of X % (where 0.05 = 5%)")]
        [Description("Percentage distance from market best bid or offer price.")]
        public decimal StalkDistance { get; set; }

        [DisplayName("Price Sensitivity")]
        [Description(
            "Defines how sensitive the algo is to market price changes, determining when to place or adjust orders based on the movement of the market price.")]
        public decimal PriceSensitivity { get; set; }

        /// <summary>
        /// Whole seconds between refreshes, held as a long.
        /// </summary>
        [DisplayName("Time Interval (seconds)")]
        [Description("The number of seconds between each price refresh.")]
        public long TimeIntervalSeconds { get; set; }
    }
}
