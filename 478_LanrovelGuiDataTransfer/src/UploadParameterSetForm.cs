/*
 * Uploads the parameter sets of a list of devices and reports how the upload ended.
 * InitializeParameterSetUpload must run before the form is shown, because it creates the transfer
 * process that OnShown then starts with this form as its message handler. The data transfer
 * manager reports back through the ITransferMessageHandler methods, and OnUiThread moves each
 * report onto the form's thread. Progress and messages update the bar and the label. The
 * process-finished report sets UploadStatus and closes the form.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.DataTransferManager.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.DataTransfer
{
    /// <summary>
    /// Uploads the parameter sets of devices through the data transfer manager while it shows the
    /// progress; Cancel aborts. When the upload ends the form closes, and Transfers and
    /// UploadStatus tell what came of it: Done when every transfer succeeded, Cancel when it was
    /// aborted, else Failed.
    /// </summary>
    public class UploadParameterSetForm : Form, ITransferMessageHandler
    {
        private readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Top };
        private readonly Label labelMessage = new Label { Dock = DockStyle.Fill };
        private readonly Button buttonCancel = new Button { Text = "Cancel", Dock = DockStyle.Bottom };
        private ITransferProcess transferProcess;
        /// <summary>
        /// Set only by Abort and checked first when the process ends, so a cancelled upload reports
        /// Cancel even if its transfers had succeeded.
        /// </summary>
        private bool aborted;

        public UploadParameterSetForm()
        {
            Text = "Upload parameter set";
            Width = 400;
            Height = 150;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            // With no control box, the title bar has no close button, which leaves Cancel as the
            // way to stop the upload.
            ControlBox = false;
            Controls.Add(labelMessage);
            Controls.Add(progressBar);
            Controls.Add(buttonCancel);
            buttonCancel.Click += (sender, args) => Abort();
            // UploadStatus stays Initialized until the form is shown.
            UploadStatus = TransferState.Initialized;
        }

        /// <summary>
        /// Set when the upload serves the printing of the parameter list.
        /// </summary>
        public bool IsPrintingParameterList { get; set; }

        public ReadOnlyCollection<ITransfer> Transfers { get; private set; } = new ReadOnlyCollection<ITransfer>(new ITransfer[0]);

        public TransferState UploadStatus { get; private set; }

        private IDataTransferManager DataTransferManager => SystemManager.GetService<IDataTransferManager>();

        /// <summary>
        /// Prepares one upload transfer for each device that has a parameter set upload.
        /// </summary>
        public void InitializeParameterSetUpload(ReadOnlyCollection<IDevice> devices)
        {
            var parameterSetUpload = SystemManager.GetService<IParameterSetUpload>();
            transferProcess = DataTransferManager.CreateTransferProcess();
            foreach (IDevice device in devices.Where(parameterSetUpload.HasParameterSetUpload))
            {
                DataTransferManager.Add(transferProcess, parameterSetUpload.GetParameterSetUploadTransfer(device));
            }

            // Devices without a parameter set upload are skipped, so Transfers can hold fewer
            // entries than the device list.
            Transfers = transferProcess.Transfers;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Running is set before Start, so a process that ends at once still has its final
            // state written afterwards by NotifyProcessFinished.
            UploadStatus = TransferState.Running;
            DataTransferManager.Start(transferProcess, this);
        }

        private void Abort()
        {
            aborted = true;
            // Disabling the button prevents a second abort request while the manager winds the
            // process down.
            buttonCancel.Enabled = false;
            DataTransferManager.Abort(transferProcess);
        }

        private void OnUiThread(Action action)
        {
            if (InvokeRequired)
            {
                // BeginInvoke queues the action without waiting, so the reporting thread is not
                // held up by the form's thread.
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        #region ITransferMessageHandler

        public void NotifyProgress(ITransfer transfer, int current, int max, string message)
        {
            OnUiThread(() =>
            {
                // The maximum is kept at least 1 and the value is clamped into range, which a
                // ProgressBar requires. For example, max 0 and current 5 give Maximum 1 and Value
                // 1, and a current of -3 gives Value 0.
                progressBar.Maximum = Math.Max(max, 1);
                progressBar.Value = Math.Max(0, Math.Min(current, progressBar.Maximum));
                labelMessage.Text = message;
            });
        }

        public void NotifyError(ITransfer transfer, string message)
        {
            OnUiThread(() => labelMessage.Text = message);
        }

        public void NotifyFinished(ITransfer transfer)
        {
        }

        public void NotifyProcessFinished(ITransferProcess process)
        {
            OnUiThread(() =>
            {
                // Abort wins over the result: aborted gives Cancel, otherwise a successful process
                // gives Done and a failed one gives Failed.
                UploadStatus = aborted ? TransferState.Cancel : process.Successful ? TransferState.Done : TransferState.Failed;
                Close();
            });
        }

        public void NotifyMessage(ITransfer transfer, string message, bool preventAutoClose = false)
        {
            OnUiThread(() => labelMessage.Text = message);
        }

        public void NotifyAborting(ITransferProcess process)
        {
            OnUiThread(() => buttonCancel.Enabled = false);
        }

        #endregion
    }
}
