using System;

namespace Lanrovel.Engineering.DataTransferManager.Contracts.Model
{
    /// <summary>
    /// TransferAbortedException occurs when a transfer process is aborted.
    /// </summary>
    [Serializable]
    public class TransferAbortedException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TransferAbortedException"/> class.
        /// </summary>
        public TransferAbortedException()
            : base()
        {
        }
    }
}
