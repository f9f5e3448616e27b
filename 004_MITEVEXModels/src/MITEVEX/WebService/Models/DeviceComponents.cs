namespace MITEVEX.WebService.Models;

public class DeviceComponents
{
    public Dictionary<string, DeviceComponentWeight> DeviceComponentWeights { get; set; } = new();
}

public class DeviceComponentWeight
{
    public bool IsHashed { get; set; } = true;
}
