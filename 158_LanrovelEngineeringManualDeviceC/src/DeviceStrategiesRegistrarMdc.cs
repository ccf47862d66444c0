/*
 * Binds each manual-device-control contract to its 8400 implementation in the SystemManager, so
 * strategy lookups for the 8400 resolve to these classes.
 */
using Lanrovel.Engineering.ManualDeviceControl.StrategyLibrary.Device8400;

using Engineering.ComponentModel.DeviceStrategies;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.RotationIndication;

namespace Lanrovel.Engineering.ManualDeviceControl.StrategyLibrary
{
    /// <summary>
    /// Class for registration.
    /// </summary>
    public class DeviceStrategiesRegistrarMdc : IDeviceStrategiesRegistrar
    {
        /// <summary>
        /// Registers device strategies.
        /// </summary>
        public void RegisterDeviceStrategies()
        {
            // The registered detector reports no axes and no multiple axes; ManualControl8400 also
            // creates its own AxisDetector8400 in its constructor.
            SystemManager.RegisterStrategyComponent<IAxisDetector, AxisDetector8400>();

            SystemManager.RegisterStrategyComponent<IManualControl, ManualControl8400>();
        }
    }
}
