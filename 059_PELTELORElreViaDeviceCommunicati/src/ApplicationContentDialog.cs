/*
 * Shows the application name read-only beside an embedded diff view that compares the project's
 * application content with the device's, under two title labels. After construction the caller
 * must call Initialize, which fills the name, creates the diff view through APEnvironment, docks
 * it into the panel, sets the label texts and sizes the labels. On every resize, SizeChanged
 * recomputes the label widths so each label stays over one half of the panel.
 */
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    using System;
    using System.Windows.Forms;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.OnlineCommands;

    /// <summary>
    /// Dialog showing the application content of the project next to the application content of the device.
    /// </summary>
    [AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_edt_device_applications.htm")]
    [AssociatedOnlineHelpTopicAttribute("core.deviceeditor.editor.chm::/applications.htm")]
    public class ApplicationContentDialog : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox _applicationNameIDETextBox;
        private System.Windows.Forms.Button _closeButton;
        private Panel _panel;
        private Label _rightLabel;
        private Label _leftLabel;

        /// <summary>
        /// Creates a new ApplicationContentDialog class.
        /// </summary>
        public ApplicationContentDialog()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Assigns an ApplicationContentDiffView object as a child of a panel
        /// </summary>
        /// <param name="pdv">Control containing the project's application content on the left side,
        /// and the device's application content on the right side.</param>
        private void SetEmbeddedDiffViewer(IApplicationContentDiffView pdv)
        {
            // Only a diff view that is also a WinForms Control can be embedded; for any other view
            // the panel keeps its old content and UpdateContents is never called.
            if (pdv is Control ctrl)
            {
                ctrl.Dock = DockStyle.Fill;

                // Clearing first keeps exactly one child in the panel when Initialize runs more
                // than once.
                _panel.Controls.Clear();

                _panel.Controls.Add(ctrl);

                pdv.UpdateContents();

                ctrl.Focus();
            }
        }

        /// <summary>
        /// This method initializes the dialog.
        /// </summary>
        internal void Initialize(string stAppName, IApplicationContent appContent,
            IApplicationContent appContentProject, ICompileContext9 comcon)
        {
            _applicationNameIDETextBox.Text = stAppName;

            IApplicationContentDiffView pdv = APEnvironment.CreateApplicationContentDiffView();
            // The project content is passed first and the device content second, which matches the
            // IDE (left) and PLC (right) titles set below, although Initialize receives them in
            // the other order.
            pdv.Initialize(appContentProject, appContent, comcon);

            SetEmbeddedDiffViewer(pdv);

            _leftLabel.Text = Strings.ApplicationContent_Title_IDE;
            _rightLabel.Text = Strings.ApplicationContent_Title_PLC;

            SetTitleLabelsPosition();
        }

        private void SetTitleLabelsPosition()
        {
            // Each label gets half the panel width minus 6 pixels, and the right one starts 3
            // pixels after the left one ends; for a 600-pixel panel both are 294 wide and the gap
            // is 3.
            _leftLabel.Width = _panel.Width / 2 - 6;
            _rightLabel.Width = _panel.Width / 2 - 6;
            _rightLabel.Left = _leftLabel.Right + 3;
        }

        private void ApplicationContentDialog_SizeChanged(object sender, EventArgs e)
        {
            SetTitleLabelsPosition();
        }

        #region Windows Form Designer generated code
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ApplicationContentDialog));
            this._applicationNameIDETextBox = new System.Windows.Forms.TextBox();
            this._closeButton = new System.Windows.Forms.Button();
            this._panel = new System.Windows.Forms.Panel();
            this._rightLabel = new System.Windows.Forms.Label();
            this._leftLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label8 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label8
            // 
            resources.ApplyResources(label8, "label8");
            label8.Name = "label8";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // _applicationNameIDETextBox
            // 
            this._applicationNameIDETextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this._applicationNameIDETextBox, "_applicationNameIDETextBox");
            this._applicationNameIDETextBox.Name = "_applicationNameIDETextBox";
            this._applicationNameIDETextBox.ReadOnly = true;
            // 
            // _closeButton
            // 
            resources.ApplyResources(this._closeButton, "_closeButton");
            this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._closeButton.Name = "_closeButton";
            this._closeButton.UseVisualStyleBackColor = true;
            // 
            // _panel
            // 
            resources.ApplyResources(this._panel, "_panel");
            this._panel.Name = "_panel";
            // 
            // _rightLabel
            // 
            this._rightLabel.AutoEllipsis = true;
            this._rightLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._rightLabel, "_rightLabel");
            this._rightLabel.Name = "_rightLabel";
            // 
            // _leftLabel
            // 
            this._leftLabel.AutoEllipsis = true;
            this._leftLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._leftLabel, "_leftLabel");
            this._leftLabel.Name = "_leftLabel";
            // 
            // ApplicationContentDialog
            // 
            this.AcceptButton = this._closeButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._closeButton;
            this.Controls.Add(this._rightLabel);
            this.Controls.Add(this._leftLabel);
            this.Controls.Add(this._panel);
            this.Controls.Add(this._closeButton);
            this.Controls.Add(label8);
            this.Controls.Add(label3);
            this.Controls.Add(this._applicationNameIDETextBox);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ApplicationContentDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeChanged += new System.EventHandler(this.ApplicationContentDialog_SizeChanged);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
