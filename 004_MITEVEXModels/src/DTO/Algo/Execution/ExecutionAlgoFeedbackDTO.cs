/*
 * Holds one snapshot of an execution algo's progress, fills, fees, order counts and market
 * benchmarks as a mutable record, with DisplayName and Description attributes supplying readable
 * labels. System.Text.Json handles it polymorphically. When a derived feedback type is serialized
 * through a reference typed as this record, the listed discriminator string is written with its
 * properties. Reading JSON as this record uses that discriminator to build the matching derived
 * type.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;
using MITEVEX.Models.UtilitiesModels;

namespace MITEVEX.Models.DTO.Algo.Execution
{
    /// <summary>
    /// Each discriminator string must stay as written, because JSON saved earlier is matched on it
    /// when read back. A derived type absent from this list cannot be serialized through a
    /// reference typed as this record.
    /// </summary>
    [JsonDerivedType(typeof(AdaptiveChaseFeedbackDTO), "AdaptiveChaseFeedbackDTO")]
    [JsonDerivedType(typeof(IcebergFeedbackDTO), "IcebergFeedbackDTO")]
    [JsonDerivedType(typeof(LimitChaseFeedbackDTO), "LimitChaseFeedbackDTO")]
    [JsonDerivedType(typeof(POVFeedbackDTO), "POVFeedbackDTO")]
    [JsonDerivedType(typeof(ScaleFeedbackDTO), "ScaleFeedbackDTO")]
    [JsonDerivedType(typeof(SmartTWAPFeedbackDTO), "SmartTWAPFeedbackDTO")]
    [JsonDerivedType(typeof(SwarmFeedbackDTO), "SwarmFeedbackDTO")]
    [JsonDerivedType(typeof(TheBusyBastardFeedbackDTO), "TheBusyBastardFeedbackDTO")]
    [JsonDerivedType(typeof(TimeSliceFeedbackDTO), "TimeSliceFeedbackDTO")]
    [JsonDerivedType(typeof(WickCatcherFeedbackDTO), "WickCatcherFeedbackDTO")]
    public record ExecutionAlgoFeedbackDTO : IExecutionAlgoFeedback
    {
        /// <summary>
        /// Non-nullable decimals and ints in this record read 0 until assigned, so a zero cannot
        /// tell an unreported value from a real zero; nullable ones stay null instead. As a record,
        /// equality compares every property, and with-expressions produce altered copies.
        /// </summary>
        [DisplayName("Total Volume to Place")]
        public decimal TotalVolumeToPlace { get; set; }

        [DisplayName("Volume Placed")]
        public decimal VolumePlaced { get; set; }

        /// <summary>
        /// This percentage is stored separately, not computed here from VolumePlaced and
        /// TotalVolumeToPlace, so whoever fills the record must keep the two consistent; the same
        /// holds for the filled and active percentages.
        /// </summary>
        [DisplayName("Percentage of Volume Placed")]
        public decimal PercentageofVolumePlaced { get; set; }

        [DisplayName("Volume Filled")]
        public decimal FilledVolume { get; set; }

        [DisplayName("Percentage of Volume Filled")]
        public decimal PercentageofVolumeFilled { get; set; }

        [DisplayName("Volume Filled, denominated in UserCurrency")]
        public decimal? FilledVolumeInUserCurrency { get; set; }

        [DisplayName("Total Order Quantity in UserCurrency")]
        public decimal TotalOrderQuantityInCurrentUserCurrency { get; set; }

        [DisplayName("Filled Volume in UserCurrency")]
        public decimal FilledVolumeInCurrentUserCurrency { get; set; }

        [DisplayName("User currency at the time of quantity calculation")]
        [Description("User currency at the time of quantity calculation")]
        public string? UserCurrencyAtTimeOfCreation { get; set; }

        [DisplayName("Average Execution Price")]
        [Description("Average Execution Price of the Algo")]
        public decimal? AverageExecutionPrice { get; set; }

        [DisplayName("Exchange Fees paid in UserCurrency")]
        [Description("Exchange Fees paid in UserCurrency")]
        public decimal? ExchangeFeesPaidInUserCurrency { get; set; }

        /// <summary>
        /// Following the description, a fee of 2.5 on 10,000 of filled volume is 0.025%, which is
        /// 2.5 bps.
        /// </summary>
        [DisplayName("Exchange Fees paid, expressed in basis points")]
        [Description("Exchange Fees paid, expressed in basis points, as proportion of the filled volume (e.g. 0.1% fee is 10 bps)")]
        public decimal? ExchangeFeesPaidInBasisPoints { get; set; }

        [DisplayName("Number of Successful Orders Placed")]
        public int NumberOfSuccessfulOrders { get; set; }

        [DisplayName("Number of Failed Orders Placed")]
        public int NumberOfFailedOrders { get; set; }

        [DisplayName("Number of Acknowledged Failed Orders")]
        public int NumberOfAcknowledgedFailedOrders { get; set; }

        [DisplayName("Number of Unknown Orders Placed")]
        public int NumberOfUnknownOrders { get; set; }

        [DisplayName("Number of Currently Active Orders")]
        public int NumberOfActiveOrders { get; set; }

        [DisplayName("Total number of orders placed")]
        public int TotalNumberOfOrdersPlaced { get; set; }

        [DisplayName("Volume currently active on the book")]
        public decimal UnfilledActiveVolume { get; set; }

        [DisplayName("Percentage of total volume that is currently active on the book")]
        public decimal UnfilledActiveVolumePercentOfTotal { get; set; }

        [DisplayName("Last Price")]
        public decimal? LastPrice { get; set; }

        [DisplayName("Arrival Price")]
        public decimal? ArrivalPrice { get; set; }

        [DisplayName("Sweep price at Algo start")]
        public decimal? SweepPriceAtAlgoStart { get; set; }

        [DisplayName("Periodic sweep price")]
        [Description("The sweep price of a naive strategy to sweep the book at regular periodic intervals (currently every 5 seconds).")]
        public decimal? PeriodicSweepPrice { get; set; }

        [DisplayName("Price to sweep the remaining quantity - updated twice per second if orderbooks change")]
        public decimal? PriceToSweepRemainder { get; set; }

        /// <summary>
        /// Per its description, periodic sweep prices of 100, 102 and 104 give a MarketTWAP of 102.
        /// </summary>
        [DisplayName("Market TWAP")]
        [Description("Average of all the periodic sweep prices")]
        public decimal? MarketTWAP { get; set; }

        [DisplayName("Market Volume Traded")]
        [Description("Volume Traded in the market")]
        public decimal MarketVolume { get; set; }

        [DisplayName("Market Turnover")]
        [Description("Market Turnover: Sum of Price * Volume")]
        public decimal MarketTurnover { get; set; }

        /// <summary>
        /// Under the standard VWAP definition this matches MarketTurnover divided by MarketVolume:
        /// trades of 1 at 100 and 3 at 104 give a turnover of 412 over a volume of 4, so 103.
        /// </summary>
        [DisplayName("Market VWAP")]
        [Description("Market VWAP")]
        public decimal? MarketVWAP { get; set; }

        [DisplayName("Realized Participation Rate")]
        public decimal RealisedParticipationRate { get; set; }

        [DisplayName("Maker Percentage")]
        public decimal? MakerPercentage { get; set; }

        [DisplayName("Online Status")]
        public OnlineStatus OnlineStatus { get; set; }

        /// <summary>
        /// The UTC in the name is not enforced by the type, since a DateTime carries its own Kind,
        /// so callers must assign a UTC value themselves.
        /// </summary>
        public DateTime FeedbackDateTimeUTC { get; set; }

        public Guid AlgoGuid { get; set; }
    }
}
