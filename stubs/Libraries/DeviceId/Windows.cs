// Stands in for the DeviceId.Windows package (not served by NuGet): the Windows-only part of a
// device id built with the served DeviceId package. OnWindows runs its configuration on Windows
// only; AddMachineGuid reads the machine GUID that Windows keeps in the registry.
using Microsoft.Win32;

namespace DeviceId.Windows;

public class WindowsDeviceIdBuilder
{
    public WindowsDeviceIdBuilder(DeviceIdBuilder baseBuilder)
    {
        BaseBuilder = baseBuilder ?? throw new ArgumentNullException(nameof(baseBuilder));
    }

    public DeviceIdBuilder BaseBuilder { get; }

    public WindowsDeviceIdBuilder AddComponent(string name, IDeviceIdComponent component)
    {
        BaseBuilder.AddComponent(name, component);
        return this;
    }
}

public static class WindowsDeviceIdBuilderExtensions
{
    public static DeviceIdBuilder OnWindows(this DeviceIdBuilder builder, Action<WindowsDeviceIdBuilder> windowsBuilderConfiguration)
    {
        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
        {
            windowsBuilderConfiguration?.Invoke(new WindowsDeviceIdBuilder(builder));
        }
        return builder;
    }

    public static WindowsDeviceIdBuilder AddMachineGuid(this WindowsDeviceIdBuilder builder)
        => builder.AddComponent("MachineGuid", new Components.DeviceIdComponent(() =>
        {
            using var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32);
            using var key = baseKey.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography");
            return key?.GetValue("MachineGuid") as string;
        }));
}
