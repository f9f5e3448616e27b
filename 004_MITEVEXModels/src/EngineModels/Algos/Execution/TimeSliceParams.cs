/*
 * Inputs for a time-sliced execution algo. The user sets a clip size and a total timespan, and two
 * read-only properties derive the clip count and the spacing between clips from those values and
 * the base order quantity. The nullable fields are optional limits and variation settings that
 * stay null when not chosen. The attributes provide display labels and help text.
 */
using System;
using Newtonsoft.Json.Linq;
using MITEVEX.Models.DTO.Algo;
using MITEVEX.Models.DTO.Private;
using System.ComponentModel;
using System.Text.Json;
using System.Text.Json.Serialization;
namespace MITEVEX.Models.EngineModels.Algos.Execution
{
    public class TimeSliceParams : ExecutionAlgoParameters
    {
        [DisplayName("Time Interval")]
        [Description("Time interval between individual clips determined by user inputs")]
        public long TimeIntervalInSeconds
        {
            // Uses integer division of longs, so the remainder is dropped: 100 seconds over 3
            // clips gives 33. Returns 0 instead of dividing by zero when the clip count is 0.
            get => NumberOfClips == 0
                ? 0
                : TotalTimeSpanInSeconds / NumberOfClips;
        }

        [DisplayName("Number of Clips")]
        [Description("Number of orders to break the original order into")]
        public int NumberOfClips
        {
            // Divides total quantity by clip size and rounds with Math.Round's default to-even
            // rule: 10 over 4 is 2.5 and gives 2, while 7 over 2 is 3.5 and gives 4. A zero clip
            // size yields 0, which also makes TimeIntervalInSeconds 0. A quotient outside the int
            // range throws on the cast.
            get => IndividualOrderQuantity == 0 ? 0 : (int)Math.Round(TotalOrderQuantity / IndividualOrderQuantity);
        }

        [DisplayName("Clip Size")]
        [Description("Individual clip size determined by user inputs")]
        public decimal IndividualOrderQuantity { get; set; }

        /// <summary>
        /// Feeds TimeIntervalInSeconds; with a fixed clip count, a longer span widens every
        /// interval equally.
        /// </summary>
        [DisplayName("Total Timespan")]
        [Description("Total time for which the Time Slice will run")]
        public long TotalTimeSpanInSeconds { get; set; }

        [DisplayName("Maker/Taker (Optional)")]
        [Description(
            "\"Taker\" is equivalent to individual clips being entered as market orders, executing immediately. \r\n\r\n\"Maker\" attempts to save on fees and is equivalent to individual clips being entered as limit orders.\r\nWith a lower probability of being filled and thus higher probability of the order’s average execution price deviating from market's TWAP")]
        public TimeSliceOrderTypes OrderType { get; set; }

        [DisplayName("Limit Price (Optional)")]
        [Description(
            "For BUY order Time Slice, individual clip orders will not be generated when the market price is ABOVE this limit. \r\n\r\nFor SELL order Time Slice, individual clip orders will not be generated when the market price is BELOW this limit.")]
        public decimal? LimitPrice { get; set; }

        [DisplayName("Would Fill Price")]
        [Description(
            "If enabled, the price at which the total remaining quantity can be completed immediately. \r\n\r\nWhen a Would Fill opportunity occurs, the algo trades aggressively whenever liquidity is available at the Would Fill price.")]
        public decimal? WouldFillPrice { get; set; }

        [DisplayName("Time Variability (Optional)")]
        [Description(
            "Degree of variation in Time Interval between clips to reduce original order’s market visibility. \r\n\r\nSelecting a higher degree of variation may result in an average order execution price away from the market's TWAP")]
        public decimal? TimeVariability { get; set; }

        [DisplayName("Size Variability (Optional)")]
        [Description(
            "Degree of variation in individual Clip Size to reduce original order’s market visibility. \r\n\r\nSelecting a higher degree of variation may result in an average order execution price away from the market's TWAP")]
        public decimal? SizeVariability { get; set; }

        [DisplayName("Max Slippage (Optional)")]
        [Description(
            "For Taker Order Types, this is the maximum percentage in the price movement away from the market price for individual clips. \r\n\r\nNote that some exchanges have their own maximum slippage tolerance and therefore using a large value may lead your clip order entries to fail")]
        public decimal? MaxSlippage { get; set; }
    }
}
