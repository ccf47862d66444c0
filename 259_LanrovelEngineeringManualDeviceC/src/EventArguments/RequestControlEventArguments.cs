/*
 * Request passed to the control callback, asking the host to show the home view, the condition
 * view or the movement execution view for an axis, together with the function that sent it.
 */
using System;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;

namespace Lanrovel.Engineering.ManualDeviceControl.Main.Services.EventArguments
{
    /// <summary>
    /// Event-Args für RequestControl.
    /// </summary>
    public class RequestControlEventArguments : EventArgs
    {
        /// <summary>
        /// Axis is null when ReleaseAsync gives up control and asks for the home view.
        /// </summary>
        public RequestControlEventArguments(IAxisInformation axis, IDeviceFunction movement, ControlRequestState state)
        {
            this.Axis = axis;
            this.Movement = movement;
            this.State = state;
        }

        /// <summary>
        /// Achse.
        /// </summary>
        public IAxisInformation Axis { get; }

        /// <summary>
        /// ApplicationRunner.
        /// </summary>
        public IDeviceFunction Movement { get; }

        /// <summary>
        /// Sollzustand.
        /// </summary>
        public ControlRequestState State { get; }
    }
}
