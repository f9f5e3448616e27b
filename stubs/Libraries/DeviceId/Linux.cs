// Stands in for the DeviceId.Linux package (not served by NuGet): the Linux-only part of a device
// id built with the served DeviceId package. OnLinux runs its configuration on Linux only; the
// parts are read from the files where Linux keeps them, through the served package's file
// component.
using DeviceId.Components;

namespace DeviceId.Linux;

public class LinuxDeviceIdBuilder
{
    public LinuxDeviceIdBuilder(DeviceIdBuilder baseBuilder)
    {
        BaseBuilder = baseBuilder ?? throw new ArgumentNullException(nameof(baseBuilder));
    }

    public DeviceIdBuilder BaseBuilder { get; }

    public LinuxDeviceIdBuilder AddComponent(string name, IDeviceIdComponent component)
    {
        BaseBuilder.AddComponent(name, component);
        return this;
    }
}

public static class LinuxDeviceIdBuilderExtensions
{
    public static DeviceIdBuilder OnLinux(this DeviceIdBuilder builder, Action<LinuxDeviceIdBuilder> linuxBuilderConfiguration)
    {
        if (Environment.OSVersion.Platform == PlatformID.Unix && !File.Exists("/System/Library/CoreServices/SystemVersion.plist"))
        {
            linuxBuilderConfiguration?.Invoke(new LinuxDeviceIdBuilder(builder));
        }
        return builder;
    }

    public static LinuxDeviceIdBuilder AddMachineId(this LinuxDeviceIdBuilder builder)
        => builder.AddComponent("MachineID", new FileContentsDeviceIdComponent(new[] { "/var/lib/dbus/machine-id", "/etc/machine-id" }, false));

    public static LinuxDeviceIdBuilder AddProductUuid(this LinuxDeviceIdBuilder builder)
        => builder.AddComponent("ProductUUID", new FileContentsDeviceIdComponent("/sys/class/dmi/id/product_uuid", false));

    public static LinuxDeviceIdBuilder AddMotherboardSerialNumber(this LinuxDeviceIdBuilder builder)
        => builder.AddComponent("MotherboardSerialNumber", new FileContentsDeviceIdComponent("/sys/class/dmi/id/board_serial", false));
}
