using System.Collections.ObjectModel;

namespace Lanrovel.Engineering.DataTransferManager.Contracts.Model
{
    /// <summary>
    /// ITransferProcess interface.
    /// </summary>
    public interface ITransferProcess
    {
        #region properties

        /// <summary>
        /// Gets the transfers.
        /// </summary>
        /// <value>
        /// The transfers.
        /// </value>
        ReadOnlyCollection<ITransfer> Transfers { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is running.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is running; otherwise, <c>false</c>.
        /// </value>
        bool IsRunning { get; }

        /// <summary>
        /// Gets a value indicating whether the transfer process was Successful.
        /// </summary>
        /// <value>
        ///   <c>true</c> if executed Successful; otherwise, <c>false</c>
        /// </value>
        bool Successful { get; }

        #endregion
    }
}
