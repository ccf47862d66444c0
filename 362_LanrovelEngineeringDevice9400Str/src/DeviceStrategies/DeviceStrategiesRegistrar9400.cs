/*
 * Registers LogbookReaderDevice9400 with SystemManager as the component that serves
 * ILogbookStrategy, so logbook requests for this device family resolve to that reader.
 */
using Lanrovel.StrategyLibrary.Device9400.Logbook;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;

namespace Lanrovel.Engineering.Device9400.Strategies.DeviceStrategies
{
    public class DeviceStrategiesRegistrar9400: global::Engineering.ComponentModel.DeviceStrategies.IDeviceStrategiesRegistrar
    {
        public void RegisterDeviceStrategies()
        {
            SystemManager.RegisterStrategyComponent<ILogbookStrategy, LogbookReaderDevice9400>();
        }
    }
}
