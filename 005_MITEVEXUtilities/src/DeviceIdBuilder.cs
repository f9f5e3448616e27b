/*
 * Collects identifying values of the running machine through the DeviceId library and turns them
 * into a Device record. GetCurrentDevice sets up the library's builder, then
 * GetDeviceComponentValues stores the builder's combined string and copies each non-empty
 * component value, hashed with SHA-256 unless the caller's weight table says otherwise.
 */
namespace MITEVEX.Utilities;

using MITEVEX.WebService.Models;
using DeviceId;
using DeviceId.Windows;
using DeviceId.Linux;
using DeviceId.Mac;
using System;
using System.Security.Cryptography;
using System.Text;
using DeviceId.Windows.WmiLight;

public class DeviceIdBuilder : IDeviceIdBuilder
{
    /// <summary>
    /// Reads this machine's components (the OS-specific ones only on their OS). The file token
    /// is kept in the application data folder, so it survives restarts.
    /// </summary>
    public Device GetCurrentDevice(DeviceComponents components)
    {
        // For the MAC address, wireless adapters are excluded.
        var deviceIdBuilder = new DeviceId.DeviceIdBuilder()
            .AddMachineName()
            .AddOsVersion()
            .AddMacAddress(excludeWireless: true)
            .AddFileToken(Path.Combine(FilePathService.FilePathService.GetApplicationDataFolder(), "device.token"))
            .OnWindows(windows => windows
                .AddMachineGuid()
                .AddProcessorId()
                .AddMotherboardSerialNumber()
                .AddSystemDriveSerialNumber())
            .OnLinux(linux => linux
                .AddMachineId()
                .AddProductUuid()
                .AddMotherboardSerialNumber())
            .OnMac(mac => mac
                .AddPlatformSerialNumber()
                .AddSystemDriveSerialNumber());

        return GetDeviceComponentValues(components, deviceIdBuilder);
    }

    private static Device GetDeviceComponentValues(DeviceComponents components, DeviceId.DeviceIdBuilder deviceIdBuilder)
    {
        var device = new Device()
        {
            DeviceIdHash = deviceIdBuilder.ToString()
        };

        //obtain set of component values <name, value>
        foreach (var component in deviceIdBuilder.Components)
        {
            //remove FileToken path in name
            var name = component.Key;
            // The file token's key includes its file path, so it is cut down to the fixed name
            // "FileToken", which is what the weight table lookup and the stored key use.
            if (name.StartsWith("FileToken"))
            {
                name = "FileToken";
            }

            var value = component.Value.GetValue();
            // Components whose value is null or empty are left out of Components.
            if (!string.IsNullOrEmpty(value))
            {
                // Components missing from the weight table default to hashed, so a raw value is
                // stored only when an entry sets IsHashed to false.
                var isHashed = true;

                if (components.DeviceComponentWeights.TryGetValue(name, out var componentWeight))
                {
                    isHashed = componentWeight.IsHashed;
                }

                if (isHashed)
                {
                    device.Components.Add(name, CreateSHA256Hash(value));
                }
                else
                {
                    device.Components.Add(name, value);
                }
            }
        }

        return device;
    }

    static string CreateSHA256Hash(string input)
    {
        // ASCII encoding turns any non-ASCII character into '?' before hashing, and the digest
        // comes back as 64 uppercase hex characters.
        using (SHA256 sha256Hash = SHA256.Create())
        {
            // Convert string to byte array
            byte[] bytes = Encoding.ASCII.GetBytes(input);

            // Compute hash
            byte[] hashBytes = sha256Hash.ComputeHash(bytes);

            // Convert byte array to hex string
            return Convert.ToHexString(hashBytes);
        }
    }
}
