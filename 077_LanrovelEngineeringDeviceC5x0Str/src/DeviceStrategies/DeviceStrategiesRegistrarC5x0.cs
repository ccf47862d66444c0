/*
 * Binds this device series' strategy implementations to their interfaces in SystemManager, so that
 * later lookups of application state, device identification and application identification resolve
 * to the classes registered here.
 */
using Engineering.ComponentModel.DeviceStrategies;
using Lanrovel.Engineering.Device.Contracts.Strategies;

namespace Lanrovel.Engineering.DeviceC5x0.Strategies.DeviceStrategies
{
    public class DeviceStrategiesRegistrarC5x0 : IDeviceStrategiesRegistrar
    {
        #region IDeviceStrategiesRegistrar
        // ------------------------------------------------------
        // IDeviceStrategiesRegistrar:
        // ------------------------------------------------------
        public void RegisterDeviceStrategies() 
        {
            // Each call pairs an interface with the concrete type that SystemManager will supply
            // for it.
            SystemManager.RegisterStrategyComponent<IApplicationState,
                ApplicationStateI5810I2022>();

            SystemManager.RegisterStrategyComponent<IIdentification,
                DevicecSeriesIdentificationStrategy>();

            SystemManager.RegisterStrategyComponent<IApplicationIdentification,
                IdApplcSeries>();
        }
        #endregion
    }
}
