/*
 * Market order for backtesting that adds a simulated time, a stop-loss percentage and an optional
 * fixed stop-loss price.
 */
using Newtonsoft.Json;
using System;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels
{
    public class SWPlaceBacktestingMarketOrder : SWPlaceMarketOrder
    {
        public DateTime DateTime { get; set; }
        public decimal StopLossPercentage { get; set; }
        public decimal? StopLossPrice { get; set; }
    }
}
