// Stands in for the DeviceId.Windows.WmiLight package (not served by NuGet): device id parts that
// Windows reports through WMI (processor id, motherboard serial number, serial number of the disk
// that holds the system drive). The WMI queries go through the framework's System.Management.
using System.Management;

namespace DeviceId.Windows.WmiLight;

public static class WmiLightWindowsDeviceIdBuilderExtensions
{
    public static WindowsDeviceIdBuilder AddProcessorId(this WindowsDeviceIdBuilder builder)
        => builder.AddComponent("ProcessorId", new Components.DeviceIdComponent(() => QueryFirst("SELECT ProcessorId FROM Win32_Processor", "ProcessorId")));

    public static WindowsDeviceIdBuilder AddMotherboardSerialNumber(this WindowsDeviceIdBuilder builder)
        => builder.AddComponent("MotherboardSerialNumber", new Components.DeviceIdComponent(() => QueryFirst("SELECT SerialNumber FROM Win32_BaseBoard", "SerialNumber")));

    /// <summary>
    /// Follows the system drive's letter to its partition and from there to the physical disk.
    /// </summary>
    public static WindowsDeviceIdBuilder AddSystemDriveSerialNumber(this WindowsDeviceIdBuilder builder)
        => builder.AddComponent("SystemDriveSerialNumber", new Components.DeviceIdComponent(() =>
        {
            var systemDrive = Environment.GetEnvironmentVariable("SystemDrive") ?? "C:";
            foreach (var partition in Query($"ASSOCIATORS OF {{Win32_LogicalDisk.DeviceID='{systemDrive}'}} WHERE AssocClass = Win32_LogicalDiskToPartition"))
            {
                foreach (var disk in Query($"ASSOCIATORS OF {{Win32_DiskPartition.DeviceID='{partition["DeviceID"]}'}} WHERE AssocClass = Win32_DiskDriveToDiskPartition"))
                {
                    var serial = (disk["SerialNumber"] as string)?.Trim();
                    if (!string.IsNullOrEmpty(serial)) return serial;
                }
            }
            return null;
        }));

    private static string QueryFirst(string query, string property)
        => Query(query).Select(x => (x[property] as string)?.Trim()).FirstOrDefault(x => !string.IsNullOrEmpty(x));

    private static List<ManagementBaseObject> Query(string query)
    {
        try
        {
            using var searcher = new ManagementObjectSearcher(query);
            return searcher.Get().Cast<ManagementBaseObject>().ToList();
        }
        catch (ManagementException)
        {
            return new List<ManagementBaseObject>();
        }
    }
}
