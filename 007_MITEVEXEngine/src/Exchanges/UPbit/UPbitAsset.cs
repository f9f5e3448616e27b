/*
 * Carries one asset's currency, balance and locked amount read from JSON, and RestRequestTimeUTC
 * stays null unless assigned.
 */
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.UPbit;

public class UPbitAsset : IUPbitAsset
{
    [JsonIgnore]
    public DateTime? RestRequestTimeUTC { get; set; }
    
    [JsonPropertyName("currency")]
    public string Currency { get; set; }

    [JsonPropertyName("balance")]
    public decimal Balance { get; set; }

    [JsonPropertyName("locked")]
    public string Locked { get; set; }
}
