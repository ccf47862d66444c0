/*
 * Modal form that lists missing required licenses and stores the user's choice in Result for the
 * caller to read after it closes. Initialize fills the table and sets the usage mode that the
 * continue handler reads later, so it must run before the form is shown. Once the form loads, a
 * timer clicks Retry by itself unless a button stops it first. Every button has DialogResult OK,
 * so any click closes the form, and only Result tells which action was chosen.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CodeMeter
{
    public class MissingLicenseDialog : Form
    {
        private MissingLicenseDialogUsage _usage;

        #region Constructors, Destructors

        public MissingLicenseDialog()
        {
            InitializeComponent();
        }

        #endregion Constructors, Destructors

        #region Methods

        /// <summary>
        /// Usage defaults to StartUp and decides what the continue button reports later.
        /// </summary>
        public void Initialize(IEnumerable<RequiredLicenseInfo> missingLicenses, MissingLicenseDialogUsage usage = MissingLicenseDialogUsage.StartUp)
        {
            _requiredLicenseView.Model = new MissingLicenseTreeTableModel(missingLicenses);
            _usage = usage;
            if (_usage == MissingLicenseDialogUsage.Runtime)
                _continueButton.Text = Properties.Resources.ContinueButtonStartupText;
            else
                _continueButton.Text = Properties.Resources.ContinueButtonRuntimeText;
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            CenterToScreen();
            // The countdown starts at load, not at construction; with Interval 30000 the first
            // Tick comes 30 s after the form appears.
            _timer.Enabled = true;
        }

        #endregion Methods

        #region Properties

        public MissingLicenseDialogResult Result
        {
            get
            {
                return _result;
            }
        }

        #endregion Properties

        #region Event handling

        private void _retryButton_Click(object sender, System.EventArgs e)
        {
            _result = MissingLicenseDialogResult.Retry;
        }

        private void _continueButton_Click(object sender, System.EventArgs e)
        {
            // StartUp gives Continue and Runtime gives SaveProjectAndExit; any other usage value
            // leaves _result unchanged.
            if (_usage == MissingLicenseDialogUsage.StartUp)
                _result = MissingLicenseDialogResult.Continue;
            else if (_usage == MissingLicenseDialogUsage.Runtime)
                _result = MissingLicenseDialogResult.SaveProjectAndExit;
            _timer.Enabled = false;
        }

        private void _exitButton_Click(object sender, System.EventArgs e)
        {
            _result = MissingLicenseDialogResult.Exit;
            _timer.Enabled = false;
        }

        /// <summary>
        /// Timer tick handler: it stops the timer first so it fires only once, then clicks Retry,
        /// which sets the Retry result and closes the form.
        /// </summary>
        private void TryRetry(object sender, System.EventArgs e)
        {
            _timer.Enabled = false;
            _retryButton.PerformClick();
        }

        #endregion Event handling

        #region Fields

        private System.ComponentModel.IContainer components;

        private TreeTableView _requiredLicenseView;
        private Button _retryButton;
        private Button _continueButton;
        private Button _exitButton;
        /// <summary>
        /// Exit is the default, so a form closed from the title bar without any button click still
        /// reports Exit.
        /// </summary>
        private MissingLicenseDialogResult _result = MissingLicenseDialogResult.Exit;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (_timer != null)
            {
                _timer.Enabled = false;
                _timer.Tick -= TryRetry;
                _timer.Dispose();
            }
            _timer = null;

            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MissingLicenseDialog));
            this._requiredLicenseView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._retryButton = new System.Windows.Forms.Button();
            this._continueButton = new System.Windows.Forms.Button();
            this._exitButton = new System.Windows.Forms.Button();
            System.Windows.Forms.PictureBox pictureBox1 = new System.Windows.Forms.PictureBox();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            this._timer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            resources.ApplyResources(pictureBox1, "pictureBox1");
            pictureBox1.Name = "pictureBox1";
            pictureBox1.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // _requiredLicenseView
            // 
            resources.ApplyResources(this._requiredLicenseView, "_requiredLicenseView");
            this._requiredLicenseView.BackColor = System.Drawing.SystemColors.Window;
            this._requiredLicenseView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._requiredLicenseView.DoNotShrinkColumnsAutomatically = false;
            this._requiredLicenseView.ForceFocusOnClick = false;
            this._requiredLicenseView.GridLines = false;
            this._requiredLicenseView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._requiredLicenseView.HideSelection = false;
            this._requiredLicenseView.ImmediateEdit = false;
            this._requiredLicenseView.Indent = 20;
            this._requiredLicenseView.KeepColumnWidthsAdjusted = true;
            this._requiredLicenseView.Model = null;
            this._requiredLicenseView.MultiSelect = true;
            this._requiredLicenseView.Name = "_requiredLicenseView";
            this._requiredLicenseView.OpenEditOnDblClk = false;
            this._requiredLicenseView.ReadOnly = false;
            this._requiredLicenseView.Scrollable = true;
            this._requiredLicenseView.ShowLines = false;
            this._requiredLicenseView.ShowPlusMinus = false;
            this._requiredLicenseView.ShowRootLines = false;
            // 
            // _retryButton
            // 
            resources.ApplyResources(this._retryButton, "_retryButton");
            this._retryButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._retryButton.Name = "_retryButton";
            this._retryButton.UseVisualStyleBackColor = true;
            this._retryButton.Click += new System.EventHandler(this._retryButton_Click);
            // 
            // _continueButton
            // 
            resources.ApplyResources(this._continueButton, "_continueButton");
            this._continueButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._continueButton.Name = "_continueButton";
            this._continueButton.UseVisualStyleBackColor = true;
            this._continueButton.Click += new System.EventHandler(this._continueButton_Click);
            // 
            // _exitButton
            // 
            resources.ApplyResources(this._exitButton, "_exitButton");
            this._exitButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._exitButton.Name = "_exitButton";
            this._exitButton.UseVisualStyleBackColor = true;
            this._exitButton.Click += new System.EventHandler(this._exitButton_Click);
            // 
            // _timer
            // 
            this._timer.Interval = 30000;
            this._timer.Tick += new System.EventHandler(this.TryRetry);
            // 
            // MissingLicenseDialog
            // 
            this.AcceptButton = this._retryButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._exitButton;
            this.Controls.Add(this._exitButton);
            this.Controls.Add(this._continueButton);
            this.Controls.Add(this._retryButton);
            this.Controls.Add(this._requiredLicenseView);
            this.Controls.Add(label1);
            this.Controls.Add(pictureBox1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MissingLicenseDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #region Fields
        private System.Windows.Forms.Timer _timer;

        #endregion Fields
    }
}
