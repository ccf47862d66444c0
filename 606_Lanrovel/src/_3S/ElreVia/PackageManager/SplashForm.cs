/*
 * Borderless splash window with a progress bar showing completed jobs out of a total.
 * SetStatusInfo may be called from any thread: it stores the counts, then PropertiesChanged
 * re-runs itself on the form's UI thread before it touches the bar.
 */
#define CODE_ANALYSIS
using System.Windows.Forms;

namespace _3S.ElreVia.PackageManager
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002", Justification="No F1 help required")]
	public class SplashForm : Form
	{
		#region ctor

		public SplashForm()
		{
            InitializeComponent();
		}

		#endregion

		public void SetStatusInfo(int nCompletedJobs, int nTotalJobs)
		{
            _nCompletedJobs = nCompletedJobs;
            _nTotalJobs = nTotalJobs;

			PropertiesChanged();
		}

		private void PropertiesChanged()
		{
			if (InvokeRequired)
			{
				// Invoke blocks the caller until the UI thread has applied the counts.
				Invoke((MethodInvoker)PropertiesChanged);
				return;
			}

            _progressBar.Minimum = 0;
            // Maximum is set before Value so that Value is checked against the new range. The
            // completed count must lie within 0 to nTotalJobs, or the ProgressBar throws.
            _progressBar.Maximum = _nTotalJobs;
            _progressBar.Value = _nCompletedJobs;
		}

		#region other code

        private int _nCompletedJobs = 0;
        private int _nTotalJobs = 0;

        #endregion

		#region Windows Form Designer generated code
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashForm));
            System.Windows.Forms.Panel panel1;
            this._progressBar = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            panel1 = new System.Windows.Forms.Panel();
            panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.Color.White;
            panel1.Controls.Add(this._progressBar);
            panel1.Controls.Add(this.label1);
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // 
            // _progressBar
            // 
            resources.ApplyResources(this._progressBar, "_progressBar");
            this._progressBar.Name = "_progressBar";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // SplashForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SplashForm";
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion


        private System.Windows.Forms.ProgressBar _progressBar;
        private System.Windows.Forms.Label label1;
    }
}
