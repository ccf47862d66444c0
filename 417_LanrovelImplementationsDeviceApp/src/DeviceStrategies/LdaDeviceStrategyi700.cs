/*
 * Declares a device strategy that adds nothing to LdaDeviceStrategyBase.
 */
namespace Lanrovel.Implementations.DeviceApplication.DeviceStrategies
{
    internal class LdaDeviceStrategyi700 : LdaDeviceStrategyBase
    {
    }
}
