namespace Lanrovel.Engineering.ApplicationLogic.Contracts.Services
{
    using System;

    using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
    using Lanrovel.Model.Device;

    /// <summary>
    /// Arguments for an event associated with device connections.
    /// </summary>
    public class ConnectionInformationEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes new instance of the <see cref="ConnectionInformationEventArgs"/> class.
        /// </summary>
        /// <param name="device">
        /// The device on which the connection data has changed.
        /// </param>
        /// <param name="connectionInformation">
        /// The connection information which has changed.
        /// </param>
        public ConnectionInformationEventArgs(
            IDevice device,
            ConnectionInformation connectionInformation)
        {
            // Both values are stored as given, with no null check, so handlers must allow for a
            // null device or null connection information.
            Device = device;
            // The instance is immutable after construction; a handler sees the state passed by the
            // raiser and cannot replace it.
            ConnectionInformation = connectionInformation;
        }

        /// <summary>
        /// Gets the device on which the connection data has changed.
        /// </summary>
        /// <value>
        /// The device.
        /// </value>
        public IDevice Device { get; }

        /// <summary>
        /// Gets the connection information which has changed.
        /// </summary>
        /// <value>
        /// The connection information.
        /// </value>
        public ConnectionInformation ConnectionInformation { get; }
    }
}
