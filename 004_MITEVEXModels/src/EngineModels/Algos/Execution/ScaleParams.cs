/*
 * Settings for the scale algo, which splits the total into clips priced between a lower and upper
 * bound. Prices are spread by a distribution type and an optional factor. The clip count is
 * derived from the total and the clip size rather than stored.
 */
using System;
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels.Algos.Execution
{
    public class ScaleParams : ExecutionAlgoParameters
    {
        /// <summary>
        /// Total 100 with a clip size of 30 gives 3.33, which rounds to 3; a zero clip size gives
        /// 0, and a sell total gives a negative count.
        /// </summary>
        [DisplayName("Number of Clips")]
        [Description("Number of orders to break the original order into\r\n\r\nLimited to 100 to prevent rate limiting\r\n\r\nCertain exchanges also have limits on the number of open orders allowed")]
        public int NumberOfClips => IndividualOrderQuantity != 0 ? (int)Math.Round(TotalOrderQuantity / IndividualOrderQuantity) : 0;

        /// <summary>
        /// Paired with UpperPrice to form the price range; this class does not check their order.
        /// </summary>
        [DisplayName("Lower Price Bound")]
        [Description("Orders will be placed between this price range")]
        public decimal LowerPrice { get; set; }

        [DisplayName("Upper Price Bound")]
        [Description("Orders will be placed between this price range")]
        public decimal UpperPrice { get; set; }

        [DisplayName("Individual Order Quantity")]
        [Description("Individual clip size determined by user inputs")]
        public decimal IndividualOrderQuantity { get; set; }

        /// <summary>
        /// Hidden from the editor, but still serialized and read back.
        /// </summary>
        [DisplayName("Price Distribution")]
        [Description("Choose to distribute order prices evenly or use an exponential function.")]
        [Browsable(false)]
        public ScaleDistributionType DistributionType { get; set; }

        /// <summary>
        /// Null when unset; the -1 to 1 range in the description is not applied by this class.
        /// </summary>
        [DisplayName("Distribution Factor")]
        [Description("Distribution factor for exponential distribution between - 1 and 1. \r\n\r\nMoving the slider higher results in individual clips being bunched towards the Upper Price Bound and vice versa. \r\n\r\nThe theoretical average execution price for the order is displayed by the dotted line")]
        public decimal? DistributionFactor { get; set; }

        /// <summary>
        /// A flag defaulting to false, so several orders can be on the book at once unless it is
        /// set.
        /// </summary>
        [DisplayName("Off Book")]
        [Description("When enabled, only one limit order will be active on the order book at a time. Subsequent orders will be placed only after the active order is fully executed.")]
        public bool OffBook { get; set; }



    }
}
