/*
 * Shows a small fixed dialog while packages install on a background thread, then closes itself.
 * Loading the form starts the BackgroundWorker, whose DoWork runs the library and device installs
 * on the shared Packages instance, passing this dialog in. PerformStep and SetLabelText marshal
 * onto the UI thread, so worker-thread callers can update the bar and the label. When the work
 * finishes, the completion handler closes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Main;

namespace _3S.ElreVia.Main
{
    public class ProgressBarDialog : Form
    {
        private delegate void SetLabelTextDelegate(string text);

        private IContainer components;
        private ProgressBar progressBar;
        private Label label1;
        private BackgroundWorker backgroundWorker1;

        /// <summary>
        /// Used by Initialize on the caller's thread and by the installs on the worker thread.
        /// </summary>
        private readonly Packages packageManager = new Packages();

        public ProgressBarDialog()
        {
            InitializeComponent();

            // Without this, the ReportProgress call in PerformStep throws
            // InvalidOperationException.
            backgroundWorker1.WorkerReportsProgress = true;

            progressBar.Minimum = 0;
            progressBar.Style = ProgressBarStyle.Blocks;
        }

        public void Initialize()
        {
            Text = Properties.Resources.InstallDrameTrosText;

            packageManager.InitPackageValues();
        }

        public void SetMaximum(int value)
        {
            progressBar.Maximum = value;

            // Marquee ignores Value, so a maximum of 2 or less shows a running animation instead.
            // Setting a larger maximum later does not switch it back to Blocks.
            if (value <= 2)
            {
                progressBar.Style = ProgressBarStyle.Marquee;
            }
        }

        public void PerformStep()
        {
            // A worker-thread call is re-run synchronously on the UI thread, so the controls are
            // only changed there.
            if (InvokeRequired == true)
            {
                Invoke(new MethodInvoker(PerformStep));
            }
            else
            {
                if (progressBar.Value < progressBar.Maximum)
                {
                    // Steps by 10 and clamps: with Maximum 25 and Value 20 the bar lands on 25,
                    // and later calls leave it there.
                    progressBar.Value = Math.Min(progressBar.Value + 10, progressBar.Maximum);
                }

                // Raises ProgressChanged, which writes the same value and label text again.
                backgroundWorker1.ReportProgress(progressBar.Value, label1.Text);
            }
        }

        public void SetLabelText(string text)
        {
            if (InvokeRequired == true)
            {
                Invoke(new SetLabelTextDelegate(SetLabelText), new object[] {text});
            }
            else
            {
                label1.Text = text;
            }
        }



        private void ProgressBarDialog_Load(object sender, EventArgs e)
        {
            backgroundWorker1.RunWorkerAsync();
        }

        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // Library packages install before device packages.
            packageManager.InstallLibraryPackages(this);
            packageManager.InstallDevicePackages(this);
        }

        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            label1.Text = e.UserState.ToString();
            progressBar.Value = e.ProgressPercentage;
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs even if DoWork threw, because the error in e is not checked.
            Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            progressBar = new ProgressBar();
            label1 = new Label();
            backgroundWorker1 = new BackgroundWorker();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            progressBar.Location = new Point(15, 40);
            progressBar.MarqueeAnimationSpeed = 50;
            progressBar.Name = "progressBar";
            progressBar.Size = new Size(239, 17);
            progressBar.TabIndex = 0;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(15, 20);
            label1.Name = "label1";
            label1.Size = new Size(29, 13);
            label1.TabIndex = 1;
            label1.Text = "label";
            // 
            // backgroundWorker1
            // 
            backgroundWorker1.DoWork += new DoWorkEventHandler(backgroundWorker1_DoWork);
            backgroundWorker1.ProgressChanged += new ProgressChangedEventHandler(backgroundWorker1_ProgressChanged);
            backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker1_RunWorkerCompleted);
            // 
            // ProgressBarDialog
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(257, 70);
            ControlBox = false;
            Controls.Add(label1);
            Controls.Add(progressBar);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ProgressBarDialog";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Installing packages...";
            Load += new EventHandler(ProgressBarDialog_Load);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
