/*
 * Device kinds 0 to 3, where Flash, CodeParameter, IndexParameter and Automation alias
 * NonDeterminable, NonIODevice, IODevice and HybridDevice.
 */
namespace Lanrovel.Engineering.DataLogger.Contracts.Model
{
    public enum DeviceType
    {
        IODevice = 0,
        NonIODevice = 1,
        HybridDevice = 2,
        NonDeterminable = 3,
        Flash = NonDeterminable,
        CodeParameter = NonIODevice,
        IndexParameter = IODevice,
        Automation = HybridDevice
    }
}
