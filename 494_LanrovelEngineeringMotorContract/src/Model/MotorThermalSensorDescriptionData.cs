namespace Lanrovel.Engineering.Motor.Contracts.Model
{
  using System.Security;

  /// <summary>
  /// Description data for thermal sensor.
  /// </summary>
  public class MotorThermalSensorDescriptionData
  {
    /// <summary>
    /// Gets or sets the name of a thermal sensor, e.g. KTY83+2xPTC.
    /// </summary>
    public string ThermalSensor { get; set; }

    /// <summary>
    /// Gets or sets the name of a thermal sensor, that was used by a former version of the motor.
    /// </summary>
    public string ThermalSensorOld { get; set; }

    /// <summary>
    /// Gets or sets the state of availability of a thermal sensor without any thermal sensor.
    /// </summary>
    public string AvailableWithoutThermalSensor { get; set; }

    /// <summary>
    /// Gets or sets a marker to avoid replacements of text.
    /// </summary>
    public string Kennung { get; set; }
  }
}
