using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.DataTransferManager.Contracts.Services;

namespace Lanrovel.Gui.DataTransfer
{
    /// <summary>
    /// Runs transfers through the data transfer manager and lists their messages; Cancel aborts
    /// them, Close closes the form once they ended. The base of the forms that save parameter sets
    /// and reset devices to their factory settings.
    /// </summary>
    public class TransferForm : Form, ITransferMessageHandler
    {
        private readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Top };
        private readonly ListBox listMessages = new ListBox { Dock = DockStyle.Fill };
        private ITransferProcess transferProcess;

        public TransferForm()
        {
            Width = 450;
            Height = 300;
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(listMessages);
            Controls.Add(progressBar);
            Controls.Add(ButtonClose);
            ButtonClose.Click += (sender, args) =>
            {
                if (IsRunning)
                {
                    DataTransferManager.Abort(transferProcess);
                }
                else
                {
                    Close();
                }
            };
        }

        /// <summary>Gets the messages shown so far.</summary>
        public IEnumerable<string> Messages => listMessages.Items.Cast<string>();

        /// <summary>Gets a value indicating whether the transfers are running.</summary>
        public bool IsRunning { get; private set; }

        /// <summary>Gets a value indicating whether every transfer of the last run succeeded.</summary>
        public bool Successful { get; private set; }

        protected Button ButtonClose { get; } = new Button { Text = "Close", Dock = DockStyle.Bottom };

        private static IDataTransferManager DataTransferManager => SystemManager.GetService<IDataTransferManager>();

        /// <summary>Starts the transfers in one transfer process.</summary>
        protected void StartTransfers(IEnumerable<ITransfer> transfers)
        {
            transferProcess = DataTransferManager.CreateTransferProcess();
            foreach (var transfer in transfers)
            {
                DataTransferManager.Add(transferProcess, transfer);
            }

            IsRunning = true;
            ButtonClose.Text = "Cancel";
            DataTransferManager.Start(transferProcess, this);

            // A process with nothing to transfer ends in its start, which tells no handler.
            if (transferProcess.Transfers.Count == 0)
            {
                NotifyProcessFinished(transferProcess);
            }
        }

        /// <summary>Called on the form's thread when the transfer process ended.</summary>
        protected virtual void OnTransfersFinished(ITransferProcess process)
        {
        }

        protected void AddMessage(string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                listMessages.Items.Add(message);
            }
        }

        private void OnUiThread(Action action)
        {
            if (InvokeRequired)
            {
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
                progressBar.Maximum = Math.Max(max, 1);
                progressBar.Value = Math.Max(0, Math.Min(current, progressBar.Maximum));
            });
        }

        public void NotifyError(ITransfer transfer, string message)
        {
            OnUiThread(() => AddMessage(message));
        }

        public void NotifyFinished(ITransfer transfer)
        {
        }

        public void NotifyProcessFinished(ITransferProcess process)
        {
            OnUiThread(() =>
            {
                IsRunning = false;
                Successful = process.Successful;
                ButtonClose.Text = "Close";
                ButtonClose.Enabled = true;
                OnTransfersFinished(process);
            });
        }

        public void NotifyMessage(ITransfer transfer, string message, bool preventAutoClose = false)
        {
            OnUiThread(() => AddMessage(message));
        }

        public void NotifyAborting(ITransferProcess process)
        {
            OnUiThread(() => ButtonClose.Enabled = false);
        }

        #endregion
    }
}
