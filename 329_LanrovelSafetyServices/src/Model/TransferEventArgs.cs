/*
 * Event data with a transfer's result, its operation, and whether it was a parameter-set error;
 * only AskForDownloadRetry can be set after construction, so a handler can change it.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    public class TransferEventArgs : EventArgs
    {
        /// <summary>
        /// Passes false for isParametersetError.
        /// </summary>
        public TransferEventArgs(bool result, TransferOperation operationType)
            : this(result, operationType, false)
        {
        }

        public TransferEventArgs(bool result, TransferOperation operationType, bool isParametersetError)
        {
            Result = result;
            OperationType = operationType;
            IsParametersetError = isParametersetError;
        }

        public bool Result { get; private set; }

        public TransferOperation OperationType { get; private set; }

        public bool IsParametersetError { get; private set; }

        /// <summary>
        /// Set when the device asks the user whether to repeat the download.
        /// </summary>
        public bool AskForDownloadRetry { get; set; }
    }
}
