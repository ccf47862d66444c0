using System;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.DataTransferManager.Contracts.Services;

namespace Lanrovel.Gui.DataTransfer
{
    /// <summary>
    /// The arguments of the Apply button: the transfer process that ran, and whether the dialog closes after the
    /// apply step (declared by no part; written from the device add-ins that handle it).
    /// </summary>
    public class ApplyButtonClickedEventArgs : EventArgs
    {
        public ApplyButtonClickedEventArgs(ITransferProcess transferProcess)
        {
            TransferProcess = transferProcess;
        }

        public ITransferProcess TransferProcess { get; }

        public bool CloseDialog { get; set; }
    }

    /// <summary>
    /// Runs a transfer process that the caller filled, shows its progress and messages, and, when the caller gave the
    /// Apply button a text, offers it once every transfer succeeded (declared by no part; written, plain, from the
    /// device add-ins' import and export that open it). AutoStart starts the process when the form is shown, AutoClose
    /// closes the form when it ended without messages; Cancel aborts a running process.
    /// </summary>
    public class GenericTransferForm : Form, ITransferMessageHandler
    {
        private readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Top };
        private readonly ListBox listMessages = new ListBox { Dock = DockStyle.Fill };
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
        private readonly Button buttonClose = new Button { Text = "Close" };
        private readonly Button buttonApply = new Button { Visible = false, Enabled = false };
        private ITransferProcess transferProcess;
        private bool preventAutoClose;

        public GenericTransferForm()
        {
            Width = 450;
            Height = 300;
            StartPosition = FormStartPosition.CenterParent;
            buttons.Controls.Add(buttonClose);
            buttons.Controls.Add(buttonApply);
            Controls.Add(listMessages);
            Controls.Add(progressBar);
            Controls.Add(buttons);
            buttonClose.Click += (sender, args) =>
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
            buttonApply.Click += (sender, args) => OnApply();
        }

        public event EventHandler<ApplyButtonClickedEventArgs> ApplyButtonClicked;

        public bool AutoClose { get; set; } = true;

        public bool AutoStart { get; set; } = true;

        public string ApplyButtonText
        {
            get => buttonApply.Text;
            set
            {
                buttonApply.Text = value;
                buttonApply.Visible = !string.IsNullOrEmpty(value);
            }
        }

        /// <summary>Gets a value indicating whether the transfer process is running.</summary>
        public bool IsRunning { get; private set; }

        private static IDataTransferManager DataTransferManager => SystemManager.GetService<IDataTransferManager>();

        public void Initialize(ITransferProcess process)
        {
            transferProcess = process;
        }

        /// <summary>Starts the transfer process (AutoStart does so when the form is shown).</summary>
        public void Start()
        {
            IsRunning = true;
            preventAutoClose = false;
            buttonApply.Enabled = false;
            buttonClose.Text = "Cancel";
            DataTransferManager.Start(transferProcess, this);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (AutoStart && transferProcess != null)
            {
                Start();
            }
        }

        /// <summary>Raises ApplyButtonClicked and closes the form when the handler asks for it.</summary>
        protected void OnApply()
        {
            var args = new ApplyButtonClickedEventArgs(transferProcess);
            ApplyButtonClicked?.Invoke(this, args);
            if (args.CloseDialog)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void AddMessage(string message)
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
            OnUiThread(() =>
            {
                preventAutoClose = true;
                AddMessage(message);
            });
        }

        public void NotifyFinished(ITransfer transfer)
        {
        }

        public void NotifyProcessFinished(ITransferProcess process)
        {
            OnUiThread(() =>
            {
                IsRunning = false;
                buttonClose.Text = "Close";
                buttonClose.Enabled = true;
                buttonApply.Enabled = process.Successful;
                if (AutoClose && process.Successful && !preventAutoClose)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            });
        }

        public void NotifyMessage(ITransfer transfer, string message, bool preventAutoClose = false)
        {
            OnUiThread(() =>
            {
                this.preventAutoClose |= preventAutoClose;
                AddMessage(message);
            });
        }

        public void NotifyAborting(ITransferProcess process)
        {
            OnUiThread(() => buttonClose.Enabled = false);
        }

        #endregion
    }
}
