namespace Lanrovel.Implementations.Motor
{
    using System.Collections.Generic;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Motor.Contracts.Model;
    using Lanrovel.Engineering.Motor.Contracts.Services;

    /// <summary>
    /// A catalogue motor with its thermal sensor data, as created by
    /// <see cref="MotorThermalSensorCommissioningService.CreateSelectableMotor"/>. Whether the user has to
    /// select a sensor, and which sensors are offered, follow from the sensor data through the
    /// thermal sensor commissioning service.
    /// </summary>
    internal class SelectableMotor : ISelectableMotor
    {
        public IMotorDescriptionIndexEntry MotorDescriptionIndexEntry { get; set; }

        public MotorThermalSensorDescriptionData ThermalSensorDescriptionData { get; set; }

        public bool UserHasToSelectThermalSensor =>
            SystemManager.GetService<IMotorThermalSensorCommissioningService>().UserHasToSelectThermalSensor(ThermalSensorDescriptionData);

        public IList<string> ThermalSensorOptions =>
            SystemManager.GetService<IMotorThermalSensorCommissioningService>().ThermalSensorOptions(ThermalSensorDescriptionData);

        public string SensorToBeUsed { get; set; }
    }
}
