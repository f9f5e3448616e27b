/*
 * One row of the candlestick interval table: the interval string sent to Gate.io, the matching
 * engine Interval, and whether the row is supported. All three can be reassigned after
 * construction.
 */
using MITEVEX.Models.EngineModels;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.GateIO
{
    public class GateIO_Candlesticks_Map
    {
        public GateIO_Candlesticks_Map(string gateIOInterval, Interval swInterval, bool supported)
        {
            GateIOInterval = gateIOInterval;
            SWInterval = swInterval;
            Supported = supported;
        }

        public string GateIOInterval { get; set; }
        public Interval SWInterval { get; set; }
        public bool Supported { get; set; }
    }
}
