/*
 * Wraps an already prepared project-files download transfer so it can run as an ITransfer while
 * rewriting the sender of its notifications. Execute stores the caller's handler, then runs the
 * inner transfer and its post-transfer action with this wrapper as their handler, so per-transfer
 * notifications reach the caller with the wrapper, not the inner object, as the transfer. Device,
 * State, IsSequential and Abort pass straight through to the inner transfer.
 */
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.DataTransfer
{
    /// <summary>
    /// This is the Tranferobject for Downloading a devce application
    /// </summary>
    public class DownloadDeviceApplicationTransfer : ITransfer, ITransferMessageHandler
    {
        #region Constructors
        public DownloadDeviceApplicationTransfer(ILorlatixProjectsFilesDownloadTransfer lorlatixProjectsFilesDownloadTransfer)
        {
            this.LorlatixProjectsFilesDownloadTransfer = lorlatixProjectsFilesDownloadTransfer;

        }
        #endregion

        #region Properties

        /// <summary>
        /// This is the already initrialized transfer object over which everything will be transfered and handled
        /// </summary>
        public ILorlatixProjectsFilesDownloadTransfer LorlatixProjectsFilesDownloadTransfer { get; }

        #endregion Properties 



        #region ITransfer Interface Members

        public IDevice Device => this.LorlatixProjectsFilesDownloadTransfer.Device;

        public TransferState State => this.LorlatixProjectsFilesDownloadTransfer.State;

        public bool IsSequential => this.LorlatixProjectsFilesDownloadTransfer.IsSequential;

        /// <summary>
        /// The handler is set only for the duration of the two inner calls; notifications arriving
        /// before or after find it null and are dropped by the null-conditional calls below.
        /// </summary>
        public void Execute(ITransferMessageHandler messageHandler)
        {
            this.MessageHandler = messageHandler;

            this.LorlatixProjectsFilesDownloadTransfer.Execute(this);

            this.LorlatixProjectsFilesDownloadTransfer.PostTransferAction(this);

            this.MessageHandler = null;


        }

        public void Abort()
        {
            this.LorlatixProjectsFilesDownloadTransfer.Abort();
        }
        #endregion


        #region ITransferMessageHandler Interface Members


        private ITransferMessageHandler MessageHandler { get; set; }

        /// <summary>
        /// The incoming transfer argument is ignored and replaced by this, so the outer handler
        /// sees the wrapper it scheduled rather than the inner transfer.
        /// </summary>
        public void NotifyProgress(ITransfer transfer, int current, int max, string message)
        {
            this.MessageHandler?.NotifyProgress(this, current, max, message);
        }

        public void NotifyError(ITransfer transfer, string message)
        {
            this.MessageHandler?.NotifyError(this, message);
        }

        public void NotifyFinished(ITransfer transfer)
        {
            this.MessageHandler?.NotifyFinished(this);
        }

        /// <summary>
        /// Process-level notifications carry no transfer, so the process object is passed on
        /// unchanged.
        /// </summary>
        public void NotifyProcessFinished(ITransferProcess transferProcess)
        {
            this.MessageHandler?.NotifyProcessFinished(transferProcess);
        }

        public void NotifyMessage(ITransfer transfer, string message, bool preventAutoClose = false)
        {
            this.MessageHandler?.NotifyMessage(this, message, preventAutoClose);
        }

        public void NotifyAborting(ITransferProcess transferProcess)
        {
            this.MessageHandler?.NotifyAborting(transferProcess);
        }
        #endregion
    }
}
