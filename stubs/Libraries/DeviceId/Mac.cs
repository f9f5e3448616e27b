// Stands in for the DeviceId.Mac package (not served by NuGet): the macOS-only part of a device id
// built with the served DeviceId package. OnMac runs its configuration on macOS only; the parts
// are read from the system's own tools through the served package's command component.
using DeviceId.CommandExecutors;
using DeviceId.Components;

namespace DeviceId.Mac;

public class MacDeviceIdBuilder
{
    public MacDeviceIdBuilder(DeviceIdBuilder baseBuilder)
    {
        BaseBuilder = baseBuilder ?? throw new ArgumentNullException(nameof(baseBuilder));
    }

    public DeviceIdBuilder BaseBuilder { get; }

    public MacDeviceIdBuilder AddComponent(string name, IDeviceIdComponent component)
    {
        BaseBuilder.AddComponent(name, component);
        return this;
    }
}

public static class MacDeviceIdBuilderExtensions
{
    public static DeviceIdBuilder OnMac(this DeviceIdBuilder builder, Action<MacDeviceIdBuilder> macBuilderConfiguration)
    {
        if (Environment.OSVersion.Platform == PlatformID.Unix && File.Exists("/System/Library/CoreServices/SystemVersion.plist"))
        {
            macBuilderConfiguration?.Invoke(new MacDeviceIdBuilder(builder));
        }
        return builder;
    }

    public static MacDeviceIdBuilder AddPlatformSerialNumber(this MacDeviceIdBuilder builder)
        => builder.AddComponent("PlatformSerialNumber", new CommandComponent("ioreg -l | grep IOPlatformSerialNumber | sed 's/.*= //' | sed 's/\"//g'", CommandExecutor.Bash));

    public static MacDeviceIdBuilder AddSystemDriveSerialNumber(this MacDeviceIdBuilder builder)
        => builder.AddComponent("SystemDriveSerialNumber", new CommandComponent("system_profiler SPSerialATADataType SPNVMeDataType | grep 'Serial Number' | head -1 | sed 's/.*: //'", CommandExecutor.Bash));
}
