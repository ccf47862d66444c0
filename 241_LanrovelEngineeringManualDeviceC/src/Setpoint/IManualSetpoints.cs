namespace Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.Setpoint
{
    using Lanrovel.Engineering.Device.Contracts.Strategies;

    /// <summary>
    /// Runs the axis at a constant frequency setpoint; the manual control engine offers one
    /// constant-setpoint function per setpoint strategy a device has.
    /// </summary>
    [Strategy]
    public interface IManualSetFrequency : ISetpointBase
    {
    }

    /// <summary>
    /// Runs the axis at a constant torque setpoint.
    /// </summary>
    [Strategy]
    public interface IManualSetTorque : ISetpointBase
    {
    }

    /// <summary>
    /// Runs the process controller at a constant PID setpoint.
    /// </summary>
    [Strategy]
    public interface IManualPIDSetpoint : ISetpointBase
    {
    }
}
