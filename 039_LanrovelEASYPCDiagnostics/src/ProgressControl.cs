/*
 * Shows the progress of report collection: a bar, a percentage text and an info line, updated from
 * a ProgressManager's events.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;

namespace Lanrovel.EASYPCDiagnostics
{
    public partial class ProgressControl : UserControl
    {
        [ExcludeFromCodeCoverage]
        public ProgressControl()
        {
            InitializeComponent();
        }

        [ExcludeFromCodeCoverage]
        public void Initialize(ProgressManager progressManager)
        {
            // Must be called once after construction; the form does so with its manager, and
            // calling it again would subscribe twice.
            progressManager.ProgressChanged += ProgressManagerOnProgressChanged;
        }

        [ExcludeFromCodeCoverage]
        private void ProgressManagerOnProgressChanged(object sender, ProgressEventArgs progressEventArgs)
        {
            if (this.InvokeRequired)
            {
                // Events may arrive from the collection worker thread, so the handler re-runs
                // itself on the UI thread.
                this.Invoke(new MethodInvoker(()=>ProgressManagerOnProgressChanged(sender, progressEventArgs)));
                return;
            }

            
            // A value of 0, as after a Reset, hides the collect-data label.
            lblCollectData.Visible = progressEventArgs.ProgressValue != 0;
            progressBarStatus.Value = progressEventArgs.ProgressValue;
            lblProgressInfo.Text = progressEventArgs.ProgressInfo;
            lblProgressPercentage.Text = string.Format(CultureInfo.InvariantCulture,"{0} %", progressEventArgs.ProgressValue);
        }
    }
}
