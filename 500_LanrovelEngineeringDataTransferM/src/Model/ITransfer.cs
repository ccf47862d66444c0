using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.DataTransferManager.Contracts.Model
{
    /// <summary>
    /// Transfer interface.
    /// </summary>
    public interface ITransfer
    {
        /// <summary>
        /// Gets the device related to transfer.
        /// </summary>
        /// <value>
        /// The device.
        /// </value>
        IDevice Device { get; }

        /// <summary>
        /// Gets the transfer state.
        /// </summary>
        /// <value>
        /// The transfer state.
        /// </value>
        TransferState State { get; }

        /// <summary>
        /// Gets a value indicating whether the transfer is sequential.
        /// </summary>
        /// <value>
        /// <c>true</c> if is sequential; otherwise, <c>false</c>.
        /// </value>
        bool IsSequential { get; }

        /// <summary>
        /// Executes the transfer.
        /// </summary>
        /// <param name="messageHandler">The message handler.</param>
        void Execute(ITransferMessageHandler messageHandler);

        /// <summary>
        /// Aborts the transfer.
        /// </summary>
        void Abort();
    }
}
