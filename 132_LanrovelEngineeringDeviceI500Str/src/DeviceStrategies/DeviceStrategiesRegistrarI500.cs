using Engineering.ComponentModel.DeviceStrategies;
using Engineering.StrategyLibrary.IoLink;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Lanrovel.Engineering.StrategyLibrary;
using Lanrovel.Engineering.StrategyLibrary.Logbook;

namespace Lanrovel.Engineering.DeviceI500.Strategies.DeviceStrategies
{
    /// <summary>
    /// Registers the i500 device strategies (declared by no part; written from the i5xx device
    /// family plug-in that adds it to the device strategy manager). The identifications and the
    /// logbook are the copies the strategy libraries build.
    /// </summary>
    public class DeviceStrategiesRegistrarI500 : IDeviceStrategiesRegistrar
    {
        public void RegisterDeviceStrategies()
        {
            SystemManager.RegisterStrategyComponent<IIdentification, IdDevIndex2000>();
            SystemManager.RegisterStrategyComponent<IIdentification, IdDevIndex2000WithIoLink>();
            SystemManager.RegisterStrategyComponent<IIoLinkIdentification, IdDevIndex2000WithIoLink>();
            SystemManager.RegisterStrategyComponent<IParameterObservation, ObjectObservationI6041WithCtrlState>();
            SystemManager.RegisterStrategyComponent<IParameterSetDownload, ParameterSetDownloadi500>();
            SystemManager.RegisterStrategyComponent<IParameterSetDownload, ParameterSetDownloadi500WithFieldbusPar>();
            SystemManager.RegisterStrategyComponent<ILogbookStrategy, LogbookReaderi500>();
        }
    }
}
