/*
 * Declares one parameterless operation through which implementers register device strategies.
 */
namespace Engineering.ComponentModel.DeviceStrategies
{
    public interface IDeviceStrategiesRegistrar
    {
        void RegisterDeviceStrategies();
    }
}
