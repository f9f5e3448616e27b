/*
 * Settings for the adaptive chase algo, added to the fields shared by every execution algo. Each
 * setting is pinned to a JSON name and given a label and help text for display. Nullable members
 * are optional and stay null when the user leaves them unset. Properties typed as the base class
 * read and write these values through its converter, which tags them with $type.
 */
using System;
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels.Algos.Execution
{
    public class AdaptiveChaseParams : ExecutionAlgoParameters
    {
        /// <summary>
        /// The JSON name matches the property name, so the attribute only keeps the name fixed if
        /// the options apply a naming policy.
        /// </summary>
        [JsonPropertyName("MaxOrderSize")]
        [DisplayName("Max Order Size")]
        [Description("The algo will place orders of random size between the min and max clip sizes while adhering to the exchange's min and max quantities.\r\n\r\nMax Order Size will be rounded up at creation if it doesn't adhere to the step interval of the exchange.")]
        public decimal MaxOrderSize { get; set; }

        /// <summary>
        /// Min and max bound a random clip size; this class only stores the values, and any step
        /// rounding described happens where the algo is created.
        /// </summary>
        [JsonPropertyName("MinOrderSize")]
        [DisplayName("Min Order Size")]
        [Description("The algo will place orders of random size between the min and max clip sizes while adhering to exchange's min and max quantities.\r\n\r\nMin Order Size will be rounded up at creation if it doesn't adhere to the step interval of the exchange.")]
        public decimal MinOrderSize { get; set; }
        /// <summary>
        /// A plain flag defaulting to false, so orders are not post-only unless it is set.
        /// </summary>
        [JsonPropertyName("PostOnly")]
        [DisplayName("Post Only")]
        [Description("Algo will place Post Only orders if supported by the instrument on the exchange.")]
        public bool PostOnly { get; set; }
        /// <summary>
        /// Stored as a quote-currency distance, not ticks or a percentage.
        /// </summary>
        [JsonPropertyName("ChaseDistance")]
        [DisplayName("Chase Distance")]
        [Description("The distance in quote currency from best bid/offer where a reference price gets struck. When the top of the book reaches this reference price, a new order gets placed nearer the middle of the book and the old order gets cancelled.")]
        public decimal ChaseDistance { get; set; }

        /// <summary>
        /// Null means no price cap on order placement.
        /// </summary>
        [JsonPropertyName("LimitPrice")]
        [DisplayName("Limit Price")]
        [Description("When set, the algo will refrain from placing orders beyond the limit price.")]
        public decimal? LimitPrice { get; set; }
        /// <summary>
        /// Null turns would-fill trading off.
        /// </summary>
        [JsonPropertyName("WouldFillPrice")]
        [DisplayName("Would Fill Price")]
        [Description("If enabled, the price at which the total remaining quantity can be completed immediately. \r\n\r\nWhen a Would Fill opportunity occurs, the algo trades aggressively whenever liquidity is available at the Would Fill price.")]
        public decimal? WouldFillPrice { get; set; }
        /// <summary>
        /// Null means no activation price has to be crossed first.
        /// </summary>
        [JsonPropertyName("ActivationPrice")]
        [DisplayName("Activation Price")]
        [Description("When set, the algo will begin placing orders beyond the activation price.")]
        public decimal? ActivationPrice { get; set; }

        /// <summary>
        /// Null means no pause after a complete fill; System.Text.Json writes a five-second value
        /// as "00:00:05".
        /// </summary>
        [JsonPropertyName("LockoutPeriod")]
        [DisplayName("Lockout Period")]
        [Description("When set, the algo will not place a new order for this period after a complete fill.")]
        public TimeSpan? LockoutPeriod { get; set; }
    }
}
