/*
 * Readonly snapshot passed with OperationModeChanged, holding the current mode, the busy flag and
 * an optional error, all set once in the constructor.
 */
using System;

namespace Lanrovel.Engineering.ManualDeviceControl.Main.Services.EventArguments
{
    /// <summary>
    /// Event-Args für OperationMode-Änderungen.
    /// </summary>
    public class OperationModeEventArgs : EventArgs
    {
        /// <summary>
        /// Null unless a failed operation raised the event, because SetOperationMode fires whenever
        /// an error is passed, even if neither the mode nor the busy flag changed.
        /// </summary>
        public readonly Exception Error;
        public readonly bool IsBusy;
        public readonly Contracts.DeviceOperationMode OperationMode;

        /// <summary>
        /// .ctor.
        /// </summary>
        public OperationModeEventArgs(Contracts.DeviceOperationMode operationMode, bool isBusy, Exception error)
        {
            this.Error = error;
            this.IsBusy = isBusy;
            this.OperationMode = operationMode;
        }
    }
}
