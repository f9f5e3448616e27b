using System.Text.Json.Serialization;

namespace MITEVEX.WebService.Models;

/// <summary>
/// Read from the IP lookup service's lower-case JSON. Successful is set by the caller.
/// </summary>
public class IpInfo
{
    [JsonPropertyName("ip")]
    public string Ip { get; set; }
    [JsonPropertyName("city")]
    public string City { get; set; }
    [JsonPropertyName("region")]
    public string Region { get; set; }
    [JsonPropertyName("country")]
    public string Country { get; set; }
    [JsonPropertyName("timezone")]
    public string Timezone { get; set; }
    [JsonIgnore]
    public bool Successful { get; set; }
}
