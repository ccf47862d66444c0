/*
 * Defines SetpointMode as bit flags and the event arguments for
 * ISetpointInfo.SetpointValueChanged, which carry a new setpoint value together with its mode.
 */
namespace Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts
{
    using System;

    [Flags]
    public enum SetpointMode
    {
        None = 0,
        Velocity = 1,
        Torque = 2,
        /// <summary>
        /// Powers of two let modes combine; for example, Velocity | Torque is 3.
        /// </summary>
        PidSet = 4
    }
}

namespace Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.Setpoint
{
    using System;

    public class SetpointValueChangedEventArgs : EventArgs
    {
        public readonly SetpointMode Mode;
        public readonly double SetpointValue;

        public SetpointValueChangedEventArgs(double value, SetpointMode mode)
        {
            this.SetpointValue = value;
            this.Mode = mode;
        }
    }
}
