using System;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services
{
    /// <summary>
    /// Provides data for the LoadLogbookStateChanged event.
    /// </summary>
    public class LoadLogbookStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoadLogbookStateChangedEventArgs" /> class.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="message">The message.</param>
        /// <param name="showDialog">Whether a dialog should be shown.</param>
        public LoadLogbookStateChangedEventArgs(LoadState state, string message, bool showDialog)
        {
            // The constructor only copies its arguments and checks none of them, so Message may be
            // null and State may be any LoadState value, None included. Subscribers should check
            // these values themselves instead of assuming the raiser did.
            State = state;
            Message = message;
            ShowDialog = showDialog;
        }

        /// <summary>
        /// Gets the state which indicates the load operation status.
        /// </summary>
        public LoadState State { get; }

        /// <summary>
        /// Gets the message related to the loading information.
        /// </summary>
        public string Message { get; }

        /// <summary>
        /// Gets the show dialog.
        /// </summary>
        public bool ShowDialog { get; }
    }
}
