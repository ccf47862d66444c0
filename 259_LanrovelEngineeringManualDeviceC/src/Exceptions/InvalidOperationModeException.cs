using System;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;

namespace Lanrovel.Engineering.ManualDeviceControl.Main.Services.Exceptions
{
    /// <summary>
    /// OperationMode ist falsch für die ausgewählte Operation.
    /// </summary>
    [Serializable]
    public class InvalidOperationModeException : ApplicationException
    {
        /// <summary>
        /// Keeps the requested and current modes so handlers can read them without parsing the
        /// message.
        /// </summary>
        public InvalidOperationModeException(string message, DeviceOperationMode[] requestedModes, DeviceOperationMode currentMode) : base(message)
        {
            this.AllowedModes = requestedModes;
            this.CurrentMode = currentMode;
        }

        /// <summary>
        /// Erlaubte Modes (für die Message).
        /// </summary>
        public DeviceOperationMode[] AllowedModes { get; }

        /// <summary>
        /// The mode at the moment Validate failed.
        /// </summary>
        public DeviceOperationMode CurrentMode { get; }
    }
}
