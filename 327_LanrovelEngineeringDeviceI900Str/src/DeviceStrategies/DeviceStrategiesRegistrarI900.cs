using Engineering.ComponentModel.DeviceStrategies;
using Lanrovel.Engineering.Device.Contracts.Strategies;
#if I900_MANUAL_CONTROL
using Lanrovel.Engineering.DeviceI900.Strategies.ManualDeviceControl;
using Lanrovel.Engineering.DeviceI900.Strategies.ManualDeviceControl.ManualOpenLoop;
using Lanrovel.Engineering.DeviceI900.Strategies.ManualDeviceControl.ReversingDrive;
#endif
using Lanrovel.Engineering.Encoder.Contracts.Strategies;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.OpenLoop;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.ReversingDrive;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.SafetyEditor.Contracts.Strategies;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Lanrovel.Engineering.StrategyLibrary.SafetyParameterset;
using ISafetyParametersetStrategy = Lanrovel.Engineering.SafetyEditor.Contracts.Strategies.ISafetyParametersetStrategy;

namespace Lanrovel.Engineering.DeviceI900.Strategies.DeviceStrategies
{
    /// <summary>
    /// Registrar for the Device strategies.
    /// </summary>
    public class DeviceStrategiesRegistrarI900 : IDeviceStrategiesRegistrar
    {
        public void RegisterDeviceStrategies()
        {
            // Maps each host strategy contract to its I900 implementation.
            SystemManager.RegisterStrategyComponent<IApplicationState, ApplicationStateI5810>();
            SystemManager.RegisterStrategyComponent<IIdentification, IdDevI900>();
            SystemManager.RegisterStrategyComponent<IEncoderCommissioning, EncoderCommissioningI900>();
            SystemManager.RegisterStrategyComponent<IParameterSetDownload, ParameterSetDownloadi900>();
            SystemManager.RegisterStrategyComponent<ISafetyParametersetStrategy, SafetyParametersetiSeries>();
            SystemManager.RegisterStrategyComponent<ILogbookStrategy, LogbookStrategyI900>();
            SystemManager.RegisterStrategyComponent<ApplicationLogic.Contracts.Strategies.i750.IDoubleAxis, DoubleAxisi750>();
            // Two implementations are registered for IParameterObservation; both registrations are
            // kept, so the host decides how they are chosen.
            SystemManager.RegisterStrategyComponent<IParameterObservation, ObjectObservationI1018Sub2I6041I5810Sub1I2040>();
            SystemManager.RegisterStrategyComponent<IParameterObservation, ObjectObservationI6041I2040WithoutCtrlState>();
#if I900_MANUAL_CONTROL
            // The manual control, test movement and axis detection strategies reuse i950
            // implementations, and the double-axis strategy uses the i750 one.
            SystemManager.RegisterStrategyComponent<IManualMOLProfile, ManualMOLProfilei950>();
            SystemManager.RegisterStrategyComponent<ITestMovement, TestMovementi950>();
            SystemManager.RegisterStrategyComponent<IAxisDetector, AxisDetectori950>();
#endif
        }
    }
}
