/*
 * Two-valued state in which the device is either online or offline.
 */
namespace Lanrovel.Engineering.DeviceI700.Strategies.FunctionStrategies.FactorySettings
{
    public enum OnlineState
    {
        Online,
        Offline
    }
}
