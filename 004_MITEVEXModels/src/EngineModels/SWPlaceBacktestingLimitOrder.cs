/*
 * Limit order for backtesting that also carries a simulated time and a stop-loss percentage.
 */
using Newtonsoft.Json;
using System;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels
{
    public class SWPlaceBacktestingLimitOrder : SWPlaceLimitOrder
    {
        public DateTime DateTime { get; set; }
        public decimal StopLossPercentage { get; set; }
    }
}
