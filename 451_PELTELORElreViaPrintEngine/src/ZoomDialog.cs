/*
 * Edits a zoom factor in a small modal dialog. The caller sets ZoomFactor as a fraction before
 * showing it, and OnLoad shows that value as a whole percentage. Each text change parses the
 * percentage back into the fraction, and OK is enabled only for 10 to 400 percent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PrintEngine
{
    /// <summary>
    /// The zoom dialog class.
    /// </summary>
    public class ZoomDialog : Form
    {
        private IContainer components;
        private TextBox _textBox;
        private Button _cancelButton;
        private Button _okButton;
        /// <summary>
        /// Holds the factor as a fraction, so 1.5 means 150 percent.
        /// </summary>
        private float _fZoomFactor;

        /// <summary>
        /// Creates a new instance of the <see cref="ZoomDialog"/> class.
        /// </summary>
        public ZoomDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets/sets the current zoom factor.
        /// </summary>
        public float ZoomFactor
        {
            get { return _fZoomFactor; }
            set { _fZoomFactor = value; }
        }

        /// <summary>
        /// Overrides the form OnLoad method.
        /// </summary>
        /// <param name="e"><see cref="EventArgs "/> instance containing the data of the event.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The "{0:0}" format rounds to a whole number, so 1.255 is shown as "126".
            this._textBox.Text = string.Format("{0:0}", 100 * _fZoomFactor);
        }

        #region Private Event Handlers
        private void _textBox_TextChanged(object sender, EventArgs e)
        {
            // TryParse writes straight into the field and sets it to 0 on failure. Out-of-range
            // input is still stored, but OK stays disabled.
            _okButton.Enabled = float.TryParse(_textBox.Text, out _fZoomFactor) && 10.0f <= _fZoomFactor && 400.0f >= _fZoomFactor;
            // Runs even for invalid input. For example, "250" becomes 2.5.
            _fZoomFactor /= 100.0f;
        }
        #endregion //Private Event Handlers

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZoomDialog));
            this._textBox = new System.Windows.Forms.TextBox();
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // _textBox
            // 
            resources.ApplyResources(this._textBox, "_textBox");
            this._textBox.Name = "_textBox";
            this._textBox.TextChanged += new System.EventHandler(this._textBox_TextChanged);
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _okButton
            // 
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            // 
            // ZoomDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(label1);
            this.Controls.Add(this._textBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ZoomDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion //Component Designer generated code
    }
}
