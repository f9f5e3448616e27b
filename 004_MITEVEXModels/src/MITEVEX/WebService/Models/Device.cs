namespace MITEVEX.WebService.Models;

/// <summary>
/// Component values by component name, hashed unless their weight says otherwise.
/// </summary>
public class Device
{
    public string DeviceIdHash { get; set; }
    public Dictionary<string, string> Components { get; set; } = new();
}
