namespace MITEVEX.WebService.Models;

/// <summary>
/// One WMI property to read: Device is the WMI class (for example Win32_Processor), Property the
/// column of that class.
/// </summary>
public class HardwareProperty
{
    public int HardwarePropertyId { get; set; }
    public string Device { get; set; }
    public string Property { get; set; }
    public bool IsHashed { get; set; }
    public bool IsMainProperty { get; set; }
}
