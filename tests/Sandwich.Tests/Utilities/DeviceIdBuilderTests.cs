using MITEVEX.WebService.Models;
using Xunit;

namespace Sandwich.Tests.Utilities;

public class DeviceIdBuilderTests
{
    [Fact]
    public void Current_device_hashes_each_component_unless_its_weight_says_otherwise()
    {
        var weights = new DeviceComponents();
        weights.DeviceComponentWeights["MachineName"] = new DeviceComponentWeight { IsHashed = false };

        var device = new MITEVEX.Utilities.DeviceIdBuilder().GetCurrentDevice(weights);
        var again = new MITEVEX.Utilities.DeviceIdBuilder().GetCurrentDevice(new DeviceComponents());

        Assert.Equal(Environment.MachineName, device.Components["MachineName"]);
        Assert.Matches("^[0-9A-F]{64}$", device.Components["OSVersion"]);
        Assert.Matches("^[0-9A-F]{64}$", device.Components["FileToken"]);
        Assert.Equal(device.Components["FileToken"], again.Components["FileToken"]);
        Assert.Equal(device.DeviceIdHash, again.DeviceIdHash);
        Assert.False(string.IsNullOrEmpty(device.DeviceIdHash));
    }
}
