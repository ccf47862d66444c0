using System.Collections.Generic;
using System.Runtime.Remoting;
using Lanrovel.Engineering.Motor.Contracts.Model;

namespace Lanrovel.Engineering.Motor.Contracts.Model
{
    /// <summary>
    /// Support for motor description files and for motor selection decisions.
    /// </summary>
    public interface ISelectableMotor
    {
        /// <summary>
        /// Gets or sets the motor description index entry.
        /// </summary>
        IMotorDescriptionIndexEntry MotorDescriptionIndexEntry { get; set; }

        /// <summary>
        /// Gets or sets the motor thermal sensor description data.
        /// </summary>
        MotorThermalSensorDescriptionData ThermalSensorDescriptionData { get; set; }

        /// <summary>
        /// Gets a flag whether user has to select thermal sensor.
        /// </summary>
        bool UserHasToSelectThermalSensor { get; }

        /// <summary>
        /// A Get a list of strings that represent the options that are offered by 'IsMotorSelectionValid'
        /// for selection as thermal sensor.
        /// </summary>
        IList<string> ThermalSensorOptions { get; }

        /// <summary>
        /// Gets or sets the text of sensor the user has to select.
        /// </summary>
        string SensorToBeUsed { get; set; }
    }
}
