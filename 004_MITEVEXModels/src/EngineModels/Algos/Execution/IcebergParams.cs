/*
 * Iceberg algo settings: a fixed clip size and limit price, with a clip count derived from the
 * total.
 */
using System;
using System.ComponentModel;

namespace MITEVEX.Models.EngineModels.Algos.Execution
{
    public class IcebergParams : ExecutionAlgoParameters
    {
        /// <summary>
        /// Rounds total over clip size to the nearest even at midpoints: 10 / 4 = 2.5 gives 2, and
        /// 10 / 3 gives 3. A sell total gives a negative count, and a zero clip size gives 0.
        /// </summary>
        [DisplayName("Number of Clips")]
        [Description("Number of orders to break the original order into")]
        public int NumberOfClips => IndividualOrderQuantity != 0 ? (int)Math.Round(TotalOrderQuantity / IndividualOrderQuantity) : 0;

        [DisplayName("Individual Order Quantity")]
        [Description("Individual clip size determined by user inputs")]
        public decimal IndividualOrderQuantity { get; set; }

        [DisplayName("Limit Price")]
        [Description("Limit price for your order.")]
        public decimal LimitPrice { get; set; }

        [DisplayName("Size Variability (Optional)")]
        [Description("Degree of variation in individual Clip Size to reduce original order’s market visibility")]
        public decimal? SizeVariability { get; set; }



    }
}
