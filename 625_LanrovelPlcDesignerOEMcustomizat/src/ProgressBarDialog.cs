/*
 * Shows a small progress dialog that runs package installation on a background worker as soon as
 * it loads, then closes itself when that work ends. The worker installs library packages, then
 * device packages, and passes this dialog so the installers can call SetMaximum, SetLabelText and
 * PerformStep. Those calls marshal to the UI thread before they touch any controls.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin
{
    public partial class ProgressBarDialog : Form
    {
        private readonly Packages packageManager = new Packages();

        public ProgressBarDialog()
        {
            InitializeComponent();

            // Without this, ReportProgress in PerformStep throws InvalidOperationException.
            bgWorkerProgressBar.WorkerReportsProgress = true;
            this.progressBar.Minimum = 0;
            this.progressBar.Style = ProgressBarStyle.Blocks;
        }

        public void Initialize()
        {
            this.Text = Resources.InstallDrameTrosText;

            packageManager.InitPackageValues();
        }

        public void SetMaximum(int value)
        {
            this.progressBar.Maximum = value;

            // A maximum of 2 or less switches to marquee animation, which ignores Value. Nothing
            // switches it back to Blocks.
            if (value <= 2)
            {
                this.progressBar.Style = ProgressBarStyle.Marquee;
            }
        }

        public void PerformStep()
        {
            // The installers call this from the worker thread.
            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate { this.PerformStep(); }));
                return;
            }

            if (this.progressBar.Value < this.progressBar.Maximum)
            {
                // Advances in steps of 10, capped at Maximum. For example, with Maximum 25 the
                // values run 0, 10, 20, 25.
                this.progressBar.Value = Math.Min(this.progressBar.Value + 10, this.progressBar.Maximum);
            }

            // Raises ProgressChanged, which writes this value and the current label text back to
            // the controls.
            bgWorkerProgressBar.ReportProgress(progressBar.Value, this.lblInstallPackText.Text);
        }

        public void SetLabelText(string text)
        {
            if(InvokeRequired)
            {
                this.Invoke(new SetLabelTextDelegate(SetLabelText), new object[] { text });
                return;
            }

            this.lblInstallPackText.Text = text;
        }

        private void ProgressBarDialog_Load(object sender, EventArgs e)
        {
            bgWorkerProgressBar.RunWorkerAsync();
        }

        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            packageManager.InstallLibraryPackages(this);
            packageManager.InstallDevicePackages(this);
        }

        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.lblInstallPackText.Text = e.UserState.ToString();
            this.progressBar.Value = e.ProgressPercentage;
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs once both install calls have returned or one has thrown.
            this.Close();
        }

        private delegate void SetLabelTextDelegate(string text);
    }
}
