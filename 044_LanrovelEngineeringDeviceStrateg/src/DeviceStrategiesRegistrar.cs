/*
 * Registers device strategies with SystemManager in one parameterless method, binding each
 * concrete type to the strategy interface it implements. Several interfaces get more than one
 * implementation here: two for IIdentification, two for ILogbookStrategy and
 * IIdentificationExtension, four for IParameterObservation, and two each for IAxisDetector and
 * IManualControl.
 */
using Lanrovel.Engineering.DeviceStrategies.Strategies.Logbook;
using Lanrovel.Engineering.DeviceStrategies.Strategies.Logbook.Controller;
using Lanrovel.Engineering.DeviceStrategies.Strategies.ManualDeviceControl.DeviceI700;
using Lanrovel.Engineering.DeviceStrategies.Strategies.ManualDeviceControl.DeviceI900;
using Lanrovel.Engineering.DeviceStrategies.Strategies.Motor;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.RotationIndication;
using Lanrovel.Engineering.Motor.Contracts.Strategies;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Engineering.ComponentModel.DeviceStrategies;

namespace Lanrovel.Engineering.DeviceStrategies.Strategies
{
    public class DeviceStrategiesRegistrar : IDeviceStrategiesRegistrar
    {
        /// <summary>
        /// Adding a strategy means adding one more call of the same form, naming the interface and
        /// the type that implements it.
        /// </summary>
        public void RegisterDeviceStrategies()
        {
            SystemManager.RegisterStrategyComponent<IMotorCommissioning, MotorCommissioningi500>();

            // IIdentification gets two registrations, this one and IdDevCANopen further down; both
            // decide through IsCompatible against a device description.
            SystemManager.RegisterStrategyComponent<IIdentification, ControllerPlatformIdentificationStrategy>();

            SystemManager.RegisterStrategyComponent<ILogbookStrategy, LogbookReaderEtherCAT>();
            SystemManager.RegisterStrategyComponent<ILogbookStrategy, LogbookStrategyControllerPlatform>();
            
           
            SystemManager.RegisterStrategyComponent<IParameterObservation, ObjectObservationI1018Sub2I6041I5810Sub1>();

            SystemManager.RegisterStrategyComponent<IParameterObservation, ObjectObservationI1000>();

            SystemManager.RegisterStrategyComponent<IParameterObservation, ObjectObservationI6041>();

            SystemManager.RegisterStrategyComponent<IParameterObservation, ObjectObservationI6041I2040>();

            SystemManager.RegisterStrategyComponent<IIdentification, IdDevCANopen>();
            SystemManager.RegisterStrategyComponent<IIdentificationExtension, IdExtSliceIO>();
            SystemManager.RegisterStrategyComponent<IIdentificationExtension, IdExtSliceIOEtherCAT>();
            // IdDevModSliceIOEtherCAT judges single SliceIO slots through
            // IDeviceModuleIdentification rather than a whole device, so it is registered apart
            // from the IIdentification strategies.
            SystemManager.RegisterStrategyComponent<IDeviceModuleIdentification, IdDevModSliceIOEtherCAT>();

            SystemManager.RegisterStrategyComponent<IOpticalTracking, OpticalTrackingIndex0x2021>();
            
            SystemManager.RegisterStrategyComponent<IAxisDetector, AxisDetectori700>();

            SystemManager.RegisterStrategyComponent<IAxisDetector, AxisDetectori900>();

            SystemManager.RegisterStrategyComponent<IManualControl, ManualControlI900>();

            SystemManager.RegisterStrategyComponent<IManualControl, ManualControli700>();
        }
    }
}
