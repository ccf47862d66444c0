/*
 * Names whether an access was reading, writing, or of unknown kind.
 */
namespace Lanrovel.Engineering.DeviceStrategies.Strategies.ManualDeviceControl.Exceptions
{
    public enum AccessType
    {
        Unknown,
        Reading,
        Writing
    }
}
