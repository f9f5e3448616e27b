/*
 * Parameters for an algo that splits an order into clips of a chosen size, with optional size
 * variation and a placement rate.
 */
using System;
using System.ComponentModel;

namespace MITEVEX.Models.EngineModels.Algos.Execution
{
    public class SwarmParams : ExecutionAlgoParameters
    {
        [DisplayName("Number of Clips")]
        [Description(
            "Number of orders to break the original order into\r\n\r\nLimited to 20 to prevent rate limiting as orders are placed in parallel")]
        public int NumberOfClips
        {
            // Rounds total quantity over clip size to the even neighbour on ties, so 5 over 2
            // gives 2. A zero clip size gives 0 instead of dividing by zero.
            get => IndividualOrderQuantity == 0 ? 0 : (int)Math.Round(TotalOrderQuantity / IndividualOrderQuantity);
        }

        [DisplayName("Individual Order Quantity")]
        [Description("Individual clip size determined by user inputs")]
        public decimal IndividualOrderQuantity { get; set; }

        [DisplayName("Size Variability (Optional)")]
        [Description("Degree of variation in individual Clip Size to reduce original orders' market visibility")]
        public decimal? SizeVariability { get; set; }

        [DisplayName("Orders Per Second")]
        [Description("Number of orders that the algo will place per second")]
        public int OrdersPerSecond { get; set; }
    }
}
