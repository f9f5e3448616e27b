/*
 * Builds a Device for the current machine from the chosen components.
 */
using MITEVEX.WebService.Models;

namespace MITEVEX.Utilities
{
    public interface IDeviceIdBuilder
    {
        Device GetCurrentDevice(DeviceComponents components);
    }
}
