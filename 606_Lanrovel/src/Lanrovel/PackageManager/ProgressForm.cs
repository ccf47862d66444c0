// In no part; written from its callers (the import dialog's hash command; the package commands).
namespace Lanrovel.PackageManager
{
    using System;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;
    using Lanrovel.Engineering.PackageManagement.Contracts.Model;
    using Lanrovel.GuiToolbox;
    using Lanrovel.PackageManager.Commands;

    /// <summary>
    /// Runs a package command as a dialog: its progress values fill the bar and its messages the
    /// list. The dialog closes when the command ends, unless it failed or asks to keep its
    /// messages shown; Cancel asks a command that can be cancelled to stop.
    /// </summary>
    internal class ProgressForm : Form
    {
        /// <summary>
        /// The command this dialog runs once, when it is first shown; its Name becomes the window
        /// title and its CanBeCanceled flag decides whether Cancel starts enabled.
        /// </summary>
        private readonly IPackagesCommand command;

        /// <summary>
        /// Called with the result once the command has ended, whether it returned or threw; it may
        /// be null, in which case nothing is called.
        /// </summary>
        private readonly Action<ExecuteResult> finished;

        /// <summary>
        /// Its token goes to the command's Execute; Cancel signals it, and Dispose releases it with
        /// the form.
        /// </summary>
        private readonly CancellationTokenSource cancellation = new CancellationTokenSource();

        private readonly ToolStripLabelledProgressBar progressBar = new ToolStripLabelledProgressBar { Style = ProgressBarStyle.Continuous, Width = 300 };

        private readonly Button buttonCancel = new Button { Text = "Cancel", Dock = DockStyle.Bottom, Name = "buttonCancel" };

        public ProgressForm(IPackagesCommand command, Action<ExecuteResult> finished)
        {
            this.command = command;
            this.finished = finished;
            this.Text = command.Name;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(480, 240);
            this.Messages = new ListBox { Dock = DockStyle.Fill, Name = "listBoxMessages" };
            var statusStrip = new StatusStrip();
            statusStrip.Items.Add(this.progressBar);
            this.buttonCancel.Enabled = command.CanBeCanceled;
            this.buttonCancel.Click += this.ButtonCancel_Click;
            this.Controls.Add(this.Messages);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(statusStrip);
            // The command starts from Shown rather than from the constructor, so it runs only once
            // the modal window is up; ShowDialog in Start keeps blocking until Close is called.
            this.Shown += this.ProgressForm_Shown;
        }

        /// <summary>
        /// Stays null while the command runs; ButtonCancel_Click uses this to tell a running
        /// command from a finished one.
        /// </summary>
        public ExecuteResult Result { get; private set; }

        internal ListBox Messages { get; }

        /// <summary>Shows the dialog over the owner and runs the command; returns when it is closed.</summary>
        public void Start(IWin32Window owner)
        {
            this.ShowDialog(owner);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.cancellation.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Progress&lt;T&gt; is created here on the UI thread, so Report is posted back to that
        /// thread, and the code after the await also resumes there; this lets both touch the
        /// controls directly.
        /// </summary>
        private async void ProgressForm_Shown(object sender, EventArgs e)
        {
            var progress = new Progress<ProgressBase>(this.Report);
            try
            {
                this.Result = await this.command.Execute(this.cancellation.Token, progress);
            }
            catch (Exception ex)
            {
                // A thrown exception becomes an error result, with its message added to the list,
                // so the dialog stays open to show it.
                this.Result = new ExecuteResult { HasError = true };
                this.Messages.Items.Add(ex.Message);
            }

            this.finished?.Invoke(this.Result);
            // The dialog stays open after an error or when the command asks to keep its messages
            // shown. The Cancel button turns into an enabled Close, and because Result is now set,
            // clicking it closes the form.
            if (this.Result.HasError || this.Result.ContinueToDisplayMessagesAfterFinish)
            {
                this.buttonCancel.Text = "Close";
                this.buttonCancel.Enabled = true;
                return;
            }

            this.Close();
        }

        private void Report(ProgressBase value)
        {
            var progressValue = value as ProgressValue;
            if (progressValue != null)
            {
                if (progressValue.Value.HasValue)
                {
                    // Clamps the value to the bar's range; with Minimum 0 and Maximum 100, a value
                    // of 130 shows as 100 and -5 shows as 0.
                    this.progressBar.Value = Math.Max(this.progressBar.Minimum, Math.Min(this.progressBar.Maximum, progressValue.Value.Value));
                }

                // A null text leaves the current label unchanged.
                if (progressValue.Text != null)
                {
                    this.progressBar.Text = progressValue.Text;
                }
            }

            var message = value as ProgressMessage;
            if (message != null)
            {
                this.Messages.Items.Add(message.Message);
            }
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            // Result is set only after the command has finished, and by then this button reads
            // Close.
            if (this.Result != null)
            {
                this.Close();
                return;
            }

            // Disabled so that the stop is requested only once; the window stays open until the
            // command returns, and then the Shown handler closes it or keeps it open.
            this.buttonCancel.Enabled = false;
            this.cancellation.Cancel();
        }
    }
}
