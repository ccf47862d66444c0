using Engineering.ComponentModel.DeviceStrategies;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.Services
{
    /// <summary>
    /// Hands out the strategy that the description of a device names for a strategy interface;
    /// device families add their strategies and function strategy factories to it.
    /// </summary>
    public interface IDeviceStrategyManager
    {
        T GetStrategy<T>(IDevice device) where T : class;

        T GetStrategy<T>(IDeviceDescription deviceDescription) where T : class;

        IDeviceStrategyManager AddDeviceStrategies(IDeviceStrategiesRegistrar registrar);

        IDeviceStrategyManager AddFunctionStrategyFactory(IFunctionStrategyFactory factory);
    }
}
