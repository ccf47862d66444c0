/*
 * Shows a borderless splash window with a logo, the product version, the current profile, a job
 * text and a progress bar. The constructor sets the version label once. Callers report progress
 * through SetStatusInfo from any thread: the values go into fields, and PropertiesChanged copies
 * them into the controls on the UI thread. OnLoad raises the window and centers it when it first
 * loads.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Main
{
    #region class SplashForm

    [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help required")]
    class SplashForm : Form
    {
        #region ctors

        public SplashForm()
        {
            InitializeComponent();

            //set version info
            var dir = new FileInfo(Application.ExecutablePath).Directory;
            // Only the existence of a file named SuppressVersionInfo next to the executable
            // matters; its contents are never read.
            if (dir != null)
            {
                string spvi = Path.Combine(dir.FullName, "SuppressVersionInfo");
                if (File.Exists(spvi))
                {
                    suppressVersionInfo = true;
                }
            }

            if (!suppressVersionInfo)
            {
                Version assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
                labelPlcVersion.Text = "PLC Designer " + assemblyVersion;
            }
            else
            {
                labelPlcVersion.Text = "PLC Designer";
            }
        }

        #endregion

        #region private members


        /// <summary>
        /// These hold the last values passed to SetStatusInfo, and PropertiesChanged reads them
        /// when it updates the controls.
        /// </summary>
        private string _stProfile;
        private string _stCurrentJob;
        private int _nCompletedJobs;
        private int _nTotalJobs;

        #endregion

        #region public methods

        /// <summary>
        /// nCompletedJobs must lie between 0 and nTotalJobs, because it becomes the progress bar's
        /// Value against a Maximum of nTotalJobs; for example, 3 of 12 fills a quarter of the bar.
        /// </summary>
        public void SetStatusInfo(string stProfile, string stCurrentJob, int nCompletedJobs, int nTotalJobs)
        {
            _stProfile        = stProfile;
            _stCurrentJob     = stCurrentJob;
            _nCompletedJobs   = nCompletedJobs;
            _nTotalJobs       = nTotalJobs;
            PropertiesChanged();
        }
        #endregion

        #region protected methods

        protected override CreateParams CreateParams
        {
            // Windows reads class styles when the window handle is created, so the shadow bit must
            // be added here.
            get
            {
                var createParams = base.CreateParams;
                createParams.ClassStyle |= 0x20000; // CS_DROPSHADOW
                return createParams;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // activate in front of all other visible windows
            Activate();
            Select();
            BringToFront();

            // center logo and version on screen
            CenterToScreen();
        }

        #endregion

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region private methods

        private void PropertiesChanged()
        {
          // When called off the UI thread, Invoke reruns this method on the UI thread and blocks
          // the caller until the controls are updated.
          if( InvokeRequired )
          {
            Invoke( new MethodInvoker( PropertiesChanged ) );
            return;
          }
          
            _profileLabel.Text              = _stProfile;
            _currentJobLabel.Text           = _stCurrentJob;
            // Maximum is set before Value, so the new Value is checked against the new range and
            // not the previous one.
            _progressBar.Minimum            = 0;
            _progressBar.Maximum            = _nTotalJobs;
            _progressBar.Value              = _nCompletedJobs;
        }

        #endregion

        #region misc generated code

        #region fields

        private Container      components;
        private ProgressBar _progressBar;
        private Label _currentJobLabel;
        private Label _profileLabel;
        private Panel _panel;
        private PictureBox _pictureBox;
        private Label licenseText;
        private Label labelPlcVersion;
        private bool suppressVersionInfo;

        #endregion

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SplashForm));
            this._progressBar = new ProgressBar();
            this._currentJobLabel = new Label();
            this._profileLabel = new Label();
            this._panel = new Panel();
            this.licenseText = new Label();
            this.labelPlcVersion = new Label();
            this._pictureBox = new PictureBox();
            this._panel.SuspendLayout();
            ((ISupportInitialize) (this._pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // _progressBar
            // 
            resources.ApplyResources(this._progressBar, "_progressBar");
            this._progressBar.Name = "_progressBar";
            // 
            // _currentJobLabel
            // 
            this._currentJobLabel.BackColor = Color.Transparent;
            resources.ApplyResources(this._currentJobLabel, "_currentJobLabel");
            this._currentJobLabel.ForeColor = Color.DarkGray;
            this._currentJobLabel.Name = "_currentJobLabel";
            // 
            // _profileLabel
            // 
            this._profileLabel.BackColor = Color.Transparent;
            resources.ApplyResources(this._profileLabel, "_profileLabel");
            this._profileLabel.ForeColor = SystemColors.ControlText;
            this._profileLabel.Name = "_profileLabel";
            // 
            // _panel
            // 
            this._panel.BackColor = Color.White;
            this._panel.BorderStyle = BorderStyle.FixedSingle;
            this._panel.Controls.Add(this.licenseText);
            this._panel.Controls.Add(this.labelPlcVersion);
            this._panel.Controls.Add(this._profileLabel);
            this._panel.Controls.Add(this._currentJobLabel);
            this._panel.Controls.Add(this._progressBar);
            this._panel.Controls.Add(this._pictureBox);
            resources.ApplyResources(this._panel, "_panel");
            this._panel.Name = "_panel";
            // 
            // licenseText
            // 
            resources.ApplyResources(this.licenseText, "licenseText");
            this.licenseText.Name = "licenseText";
            // 
            // labelPlcVersion
            // 
            resources.ApplyResources(this.labelPlcVersion, "labelPlcVersion");
            this.labelPlcVersion.Name = "labelPlcVersion";
            // 
            // _pictureBox
            // 
            resources.ApplyResources(this._pictureBox, "_pictureBox");
            this._pictureBox.Name = "_pictureBox";
            this._pictureBox.TabStop = false;
            // 
            // SplashForm
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = Color.Black;
            this.Controls.Add(this._panel);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "SplashForm";
            this._panel.ResumeLayout(false);
            this._panel.PerformLayout();
            ((ISupportInitialize) (this._pictureBox)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }

    #endregion
}
