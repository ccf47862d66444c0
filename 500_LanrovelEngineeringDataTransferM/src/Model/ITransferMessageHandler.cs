namespace Lanrovel.Engineering.DataTransferManager.Contracts.Model
{
    /// <summary>
    /// The message handler interface.
    /// </summary>
    public interface ITransferMessageHandler
    {
        #region public methods

        /// <summary>
        /// Notify progress.
        /// </summary>
        /// <param name="transfer">The transfer.</param>
        /// <param name="current">The current.</param>
        /// <param name="max">The max.</param>
        /// <param name="message">The message.</param>
        void NotifyProgress(ITransfer transfer, int current, int max, string message);

        /// <summary>
        /// Notify error.
        /// </summary>
        /// <param name="transfer">The transfer.</param>
        /// <param name="message">The message.</param>
        void NotifyError(ITransfer transfer, string message);

        /// <summary>
        /// Notify the transfer is finished.
        /// </summary>
        /// <param name="transfer">The transfer.</param>
        void NotifyFinished(ITransfer transfer);

        /// <summary>
        /// Notifies the Process is finished.
        /// </summary>
        /// <param name="transferProcess">The Process.</param>
        void NotifyProcessFinished(ITransferProcess transferProcess);

        /// <summary>
        /// Notify with message the transfer is finished.
        /// </summary>
        /// <param name="transfer">The transfer.</param>
        /// <param name="message">The message.</param>
        /// <param name="preventAutoClose"><c>true</c> to the process finished window has not a timer to close itself.</param>
        void NotifyMessage(ITransfer transfer, string message, bool preventAutoClose = false);

        /// <summary>
        /// Notifies the transfer Process is aborting.
        /// </summary>
        /// <param name="transferProcess">The transfer process.</param>
        void NotifyAborting(ITransferProcess transferProcess);

        #endregion
    }
}
