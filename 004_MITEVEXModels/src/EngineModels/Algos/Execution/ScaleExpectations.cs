/*
 * Expected scale trade prices and quantities, kept as two lists.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels.Algos.Execution
{
    public class ScaleExpectations : AlgoExpectations
    {
        /// <summary>
        /// JsonInclude is needed because System.Text.Json skips fields.
        /// </summary>
        [JsonInclude]
        public List<decimal> TradePrices;
        [JsonInclude]
        public List<decimal> TradeQuantities;

    }
}
