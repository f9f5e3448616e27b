/*
 * Pairs a market with the order book levels it supports, and the list starts empty when the object
 * is built.
 */
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.UPbit;

public class UPbitSupportedOBLevels
{
    [JsonPropertyName("market")]
    public string Market { get; set; }
    
    [JsonPropertyName("supported_levels")]
    public List<decimal> SupportedLevels { get; set; } = [];
}
