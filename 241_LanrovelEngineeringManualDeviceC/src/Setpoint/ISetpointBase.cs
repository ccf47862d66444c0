/*
 * Declares the base setpoint strategy: it joins IManualMovementBase with the read-only
 * ISetpointInfo and adds per-axis ramp and target setpoint getters and setters, plus a Run that
 * takes the setpoint.
 */
namespace Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.Setpoint
{
    using Lanrovel.Engineering.Device.Contracts.Strategies;

    public interface ISetpointBase : IManualMovementBase, IDeviceStrategy, ISetpointInfo
    {
        bool IsSupported();

        double GetRampValue(int axisNumber);

        double GetTargetSetpoint(int axisNumber);

        /* Commands */
        void Run(int axisNumber, double setpoint, System.Threading.CancellationToken cancelToken);

        void SetRampValue(int axisNumber, double value, System.Threading.CancellationToken cancelToken);

        void SetTargetSetpoint(int axisNumber, double setpoint, System.Threading.CancellationToken cancelToken);
    }
}
