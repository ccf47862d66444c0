namespace Lanrovel.Engineering.ApplicationLogic.Contracts.Model
{
    using System;

    using Lanrovel.Model.ProjectManager;

    /// <summary>
    /// Event arguments for events dealing with unidentified devices.
    /// </summary>
    public class UnidentifiedDeviceEventArgs : EventArgs
    {
        /// <summary>
        /// Unidentified device affected by the event
        /// </summary>
        private readonly IUnidentifiedDevice unidentifiedDevice;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnidentifiedDeviceEventArgs"/> class.
        /// </summary>
        /// <param name="unidentifiedDevice">The affected unidentified device.</param>
        public UnidentifiedDeviceEventArgs(IUnidentifiedDevice unidentifiedDevice)
        {
            // init private class member with parameter value
            this.unidentifiedDevice = unidentifiedDevice;
        }

        /// <summary>
        /// Gets the affected unidentified device of this event.
        /// </summary>
        /// <value>
        /// The unidentified device.
        /// </value>
        public IUnidentifiedDevice UnidentifiedDevice 
        {
            // Read-only access to the value captured in the constructor; it may be null because
            // the constructor does not check it.
            get
            {
                // The same instance is returned on every call, so all handlers share one device
                // reference.
                return this.unidentifiedDevice; 
            }
        }
    }
}
