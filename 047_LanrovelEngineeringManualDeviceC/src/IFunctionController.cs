/*
 * Contract for a constant-setpoint device function: strategy info, ramp and target values,
 * starting a move, and disposal.
 */
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.Setpoint;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Lanrovel.Engineering.ManualDeviceControl.Functions.ConstantSetpoint
{
    public interface IFunctionController : IDeviceFunction, IDisposable
    {
        ISetpointInfo StrategyInfo { get; }

        double GetRampValue();

        double GetTargetSetpoint();

        void SetRampTime(double value);

        void SetTargetSetpointValue(double value);

        /// <summary>
        /// Returns void, so callers cannot await completion or catch its exceptions.
        /// </summary>
        [SuppressMessage("Design", "CA1068: event handlers must not be declared async", Justification = "Reviewed. It's not an event handler")]
        void StartAsync(double setpointValue);
    }
}
