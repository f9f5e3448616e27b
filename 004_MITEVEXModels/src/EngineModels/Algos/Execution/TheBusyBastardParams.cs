/*
 * Parameters and expectation curves for an execution algo that runs for a set time, deviates
 * around a linear trade model, and caps both orders per interval and active orders.
 */
using MITEVEX.Models.DTO.Private;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels.Algos.Execution
{
    public class TheBusyBastardExpectations : AlgoExpectations
    {
        /// <summary>
        /// These dictionaries have no setter and no JsonInclude, unlike the Smart TWAP ones, so
        /// their contents can change only through the existing instances.
        /// </summary>
        public Dictionary<int, decimal> Upper { get; } = new();
        public Dictionary<int, decimal> Target { get; } = new();
        public Dictionary<int, decimal> Lower { get; } = new();
    }

    public class TheBusyBastardParams : ExecutionAlgoParameters
    {
        [DisplayName("Total Timespan")]
        [Description("Total time for which the Busy Bastard will run")]
        public int TotalTimeSpanInSeconds { get; set; }

        [DisplayName("DeviationPercent")]
        [Description("Degree of variation around linear trade model. 0.1 = 10%")]
        public decimal DeviationPercent { get; set; }

        [DisplayName("Number of orders per timer interval")]
        [Description("Number of orders per timer interval")]
        public int NumOrders { get; set; }

        [DisplayName("Max Number of Active Orders")]
        [Description("Max Number of Active Orders")]
        public int MaxNumActiveOrders { get; set; }
    }
}
