/*
 * Shows a caller-titled message with Yes, No and Cancel buttons whose DialogResult values become
 * the dialog's answer, plus a button that opens the configuration dialog. Texts, tooltips and
 * layout come from the form's resources.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

// For AssociatedOnlineHelpTopicAttribute
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// A modal dialog to be shown by the refactoring query user. Its main
    /// purpose is to host the user message label, but it adds a button to
    /// configure refactoring.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_refactoring.htm")]
    internal sealed class QueryAutomaticRefactoringDialog : Form
    {
        #region Fields

        private IContainer components;
        private Button _configureButton;
        private Button _yesButton;
        private Button _noButton;
        private Button _cancelButton;
        private Label _messageLabel;
        private ToolTip _toolTip;

        #endregion

        #region .ctor

        /// <summary>
        /// The parameterless constructor only builds the controls; callers use the titled
        /// constructor.
        /// </summary>
        private QueryAutomaticRefactoringDialog()
        {
            InitializeComponent();
        }

        internal QueryAutomaticRefactoringDialog(string stTitle, string stMessage)
            : this()
        {
            _messageLabel.Text = stMessage;
            this.Text = stTitle;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// This button has no DialogResult, so the dialog stays open while the configuration is
        /// shown.
        /// </summary>
        private void ConfigureButtonClick(object sender, EventArgs e)
        {
            Common.Configuration.ShowConfigurationDialog();
        }

        #endregion

        #region WindowsFormsDesigner-generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Enter triggers Yes as AcceptButton, and Escape triggers Cancel as CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QueryAutomaticRefactoringDialog));
            this._configureButton = new System.Windows.Forms.Button();
            this._yesButton = new System.Windows.Forms.Button();
            this._noButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._messageLabel = new System.Windows.Forms.Label();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // _configureButton
            // 
            resources.ApplyResources(this._configureButton, "_configureButton");
            this._configureButton.Name = "_configureButton";
            this._toolTip.SetToolTip(this._configureButton, resources.GetString("_configureButton.ToolTip"));
            this._configureButton.UseVisualStyleBackColor = true;
            this._configureButton.Click += new System.EventHandler(this.ConfigureButtonClick);
            // 
            // _yesButton
            // 
            resources.ApplyResources(this._yesButton, "_yesButton");
            this._yesButton.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this._yesButton.Name = "_yesButton";
            this._toolTip.SetToolTip(this._yesButton, resources.GetString("_yesButton.ToolTip"));
            this._yesButton.UseVisualStyleBackColor = true;
            // 
            // _noButton
            // 
            resources.ApplyResources(this._noButton, "_noButton");
            this._noButton.DialogResult = System.Windows.Forms.DialogResult.No;
            this._noButton.Name = "_noButton";
            this._toolTip.SetToolTip(this._noButton, resources.GetString("_noButton.ToolTip"));
            this._noButton.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._toolTip.SetToolTip(this._cancelButton, resources.GetString("_cancelButton.ToolTip"));
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _messageLabel
            // 
            resources.ApplyResources(this._messageLabel, "_messageLabel");
            this._messageLabel.Name = "_messageLabel";
            // 
            // QueryAutomaticRefactoringDialog
            // 
            this.AcceptButton = this._yesButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._messageLabel);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._noButton);
            this.Controls.Add(this._yesButton);
            this.Controls.Add(this._configureButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QueryAutomaticRenameDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }

        #endregion
    }
}
