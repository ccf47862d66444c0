using Lanrovel.Engineering.DataTransferManager.Contracts.Model;

namespace Lanrovel.Engineering.DataTransferManager.Contracts.Services
{
    /// <summary>
    /// Data Transfer Manager 
    /// </summary>
    [Service]
    public interface IDataTransferManager
    {
        /// <summary>
        /// Creates a new transfer process.
        /// </summary>
        /// <returns>The new transfer process.</returns>
        ITransferProcess CreateTransferProcess();


        /// <summary>
        /// Adds ITransfer to ITransferProcess.
        /// </summary>
        /// <param name="transferProcess">The transfer process.</param>
        /// <param name="transfer">transfer that will be executed.</param>
        void Add(ITransferProcess transferProcess, ITransfer transfer);

        /// <summary>
        /// Executes given ITransferProcess.
        /// </summary>
        /// <param name="transferProcess">The transfer process.</param>
        /// <param name="messageHandler">The message handler.</param>
        void Start(ITransferProcess transferProcess, ITransferMessageHandler messageHandler);

       
        /// <summary>
        /// Aborts given ITransferProcess.
        /// </summary>
        /// <param name="transferProcess">The transfer process.</param>
        void Abort(ITransferProcess transferProcess);

        /// <summary>
        /// Terminate any operation of the given ITransferProcess.
        /// </summary>
        /// <param name="transferProcess">The transfer process.</param>
        void Terminate(ITransferProcess transferProcess);
    }
}
