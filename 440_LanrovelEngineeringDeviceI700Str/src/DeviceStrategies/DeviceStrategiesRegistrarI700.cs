using Engineering.ComponentModel.DeviceStrategies;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Encoder.Contracts.Strategies;
using Lanrovel.Engineering.FactorySettings.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.StrategyLibrary.SetLanrovelDefaultSetting;

namespace Lanrovel.Engineering.DeviceI700.Strategies.DeviceStrategies
{
    /// <summary>
    /// Registers the i700 device strategies (declared by no part; written from the i7xx device
    /// family plug-in that adds it to the device strategy manager). The default setting is the
    /// copy the strategy library builds.
    /// </summary>
    public class DeviceStrategiesRegistrarI700 : IDeviceStrategiesRegistrar
    {
        public void RegisterDeviceStrategies()
        {
            SystemManager.RegisterStrategyComponent<IEncoderCommissioning, EncoderCommissioningI700>();
            SystemManager.RegisterStrategyComponent<IParameterObservation, ObjectObservationI6041I6841>();
            SystemManager.RegisterStrategyComponent<IParameterSetDownload, ParameterSetDownloadi700>();
            SystemManager.RegisterStrategyComponent<IParameterSetUpload, ParameterSetUploadi700>();
            SystemManager.RegisterStrategyComponent<ISTOState, STOStateI6041I6841>();
            SystemManager.RegisterStrategyComponent<ISetLanrovelDefaultSetting, SetLanrovelDefaultSetting0x2022>();
        }
    }
}
