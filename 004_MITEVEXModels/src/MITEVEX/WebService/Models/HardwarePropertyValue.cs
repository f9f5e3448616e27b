namespace MITEVEX.WebService.Models;

public class HardwarePropertyValue
{
    public HardwarePropertyValue()
    {
    }

    public HardwarePropertyValue(HardwareProperty hardwareProperty, string value)
    {
        HardwarePropertyId = hardwareProperty.HardwarePropertyId;
        IsMainProperty = hardwareProperty.IsMainProperty;
        Value = value;
    }

    public int HardwarePropertyId { get; set; }
    public bool IsMainProperty { get; set; }
    public string Value { get; set; }
}
