/*
 * Registers the motor service implementations with the engineering services container;
 * MotorCommissioningService backs two commissioning interfaces.
 */
namespace Lanrovel.Implementations.Motor
{
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Motor.Contracts.Services;

    public class MotorModule : IEngineeringModule
    {
        public void AddServices(EngineeringServicesContainer services)
        {
            services
                .Add<IMotorCommissioningWithCalculationService, MotorCommissioningService>()
                .Add<IMotorCommissioningWithPresetValuesService, MotorCommissioningService>()
                .Add<IMotorDescriptionManager, MotorDescriptionManager>()
                .Add<IMotorMonitoring, MotorMonitoring>()
                .Add<IMotorThermalSensorCommissioningService, MotorThermalSensorCommissioningService>();
        }

        /// <summary>
        /// No initialization work beyond the service registration.
        /// </summary>
        public void Initialize()
        {
        }
    }
}
