using System.Globalization;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.I700MotorCommissioning.Motor
{
  /// <summary>
  /// Holds the inputs for one commissioning run; it is handed to the background worker as its
  /// argument.
  /// </summary>
  internal class WorkerInput
  {
    // Worker role
    internal UseCase UseCase;

    // Figure out to which device to assign the motor.
    internal IDevice Device;

    // Index offset
    internal int Offset;

    // Access to parameter write access.
    internal IIndexParameterManager IndexParameterManager;

    // Access to motor strategy.
    internal IMotorCommissioning MotorCommissioningStrategy;

    // Currently selected motor.
    internal IMotorDescription RecentlySelectedMotor;

    // Thermal sensor settings
    internal ThermalSensorSettings ThermalSensorSettings;

    // Ignore load moment of inertia for speed controller
    internal bool IgnoreLoadMomentOfInertiaForSpeedController;

    // Monitoring user input
    internal MonitoringUserInput MonitoringUserInput;

    // cultures of the creating thread
    internal CultureInfo CurrentCulture { get; }
    internal CultureInfo CurrentUICulture { get; }

    /// <summary>
    /// This captures the creating thread's cultures, so work on the background pool thread can
    /// format and localize as that thread would.
    /// </summary>
    internal WorkerInput()
    {
      CurrentCulture = CultureInfo.CurrentCulture;
      CurrentUICulture = CultureInfo.CurrentUICulture;
    }
  }
}
