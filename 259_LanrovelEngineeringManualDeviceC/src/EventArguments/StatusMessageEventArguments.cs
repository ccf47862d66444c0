/*
 * Status text sent through the device control's FireStatus, tagged with a message type, an
 * optional error and the operation mode at the time of sending.
 */
using System;

namespace Lanrovel.Engineering.ManualDeviceControl.Main.Services.EventArguments
{
    /// <summary>
    /// Status-Nachricht.
    /// </summary>
    public class StatusMessageEventArguments : EventArgs
    {
        /// <summary>
        /// Type defaults to Info and error to null, so progress messages need only text and mode.
        /// msg may be null, since StopAction sends null text when nothing was running.
        /// </summary>
        public StatusMessageEventArguments(string msg, Contracts.DeviceOperationMode? operationMode, Contracts.StatusMessageType messageType = Contracts.StatusMessageType.Info, Exception error = null)
        {
            this.Error = error;
            this.MessageType = messageType;
            this.Message = msg;
            this.OperationMode = operationMode;
        }

        /// <summary>
        /// Fehler.
        /// </summary>
        public Exception Error { get; }

        /// <summary>
        /// Text.
        /// </summary>
        public string Message { get; }

        public Contracts.StatusMessageType MessageType { get; }

        /// <summary>
        /// geänderter OperationMode.
        /// </summary>
        public Contracts.DeviceOperationMode? OperationMode { get; }
    }
}
