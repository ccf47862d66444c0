/*
 * Shows one logger message in a modal-style dialog, with a numbered headline, the node name, the
 * message text and an icon picked by severity. The constructor runs InitializeComponent first,
 * then overwrites colors and texts, so its values win over the designer resources. If auto-close
 * was requested, OnShown closes the form as soon as it has appeared.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.SafetyOnline.SK1;

namespace PELTELOR.ElreVia.SafetyOnline.OnlineDevice {
    internal class LoggerMessageForm : Form, IHasAssociatedOnlineHelpTopic {
        private PictureBox _boxIcon;
        private TextBox _tbCurrNodeName;
        private Label _lbNodeName;
        private TextBox _tbLoggerMessages;
        private Button _okButton;
        private Label _lbMessBoxHeadline;
        /// <summary>
        /// When true, the form closes itself right after it is first shown.
        /// </summary>
        private bool _bAutoClose = false;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// stNodeName must not be null, because its Length is read without a check; unNumMess only
        /// feeds the headline format string.
        /// </summary>
        internal LoggerMessageForm(string stNodeName, uint unNumMess, string stMessage, Severity severity,
                                   bool bAutoClose) {
            InitializeComponent();
            this.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            this._tbCurrNodeName.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            this._lbNodeName.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            this._tbLoggerMessages.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            _bAutoClose = bAutoClose;
            _lbNodeName.Text = ResourcesSK1.GenericNodeName + ":";
            _lbMessBoxHeadline.Text = String.Format(Strings.SrtsMessageBoxHeadline, unNumMess.ToString());
            _tbLoggerMessages.Text = stMessage;
            // Names up to 42 characters are shown whole; a 50-character name becomes its first 40
            // characters plus "(...)", 45 characters in all.
            if (stNodeName.Length > 42) {
                _tbCurrNodeName.Text = stNodeName.Substring(0, 40) + "(...)";
            } else {
                _tbCurrNodeName.Text = stNodeName;
            }

            _okButton.Text = ResourcesSK1.ButtonOK;
            // FatalError and Error share the error icon, Warning gets the warning icon, and every
            // other severity falls through to the info icon.
            switch (severity) {
                case Severity.FatalError:
                case Severity.Error:
                    _boxIcon.Image = ResourcesSK1.ErrorIcon.ToBitmap();
                    _boxIcon.Name = "_boxIconError";
                    break;
                case Severity.Warning:
                    _boxIcon.Image = ResourcesSK1.WarningIcon.ToBitmap();
                    _boxIcon.Name = "_boxIconWarning";
                    break;
                default:
                    _boxIcon.Image = ResourcesSK1.InfoIcon.ToBitmap();
                    _boxIcon.Name = "_boxIconInfo";
                    break;
            }
            this.Text = SosHelper.ProductName;
        }

        protected override void OnShown(EventArgs e) {
            base.OnShown(e);

            if (_bAutoClose) {
                Close();
            }
        }

        #region IHasAssociatedOnlineHelpTopic Members

        /// <summary>
        /// Both help lookups return null, so no help topic is attached to this form.
        /// </summary>
        public string GetOnlineHelpKeyword() {
            string result = null;
            return result;
        }

        public string GetOnlineHelpUrl() {
            string result = null;
            return result;
        }

        #endregion

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The OK button is both AcceptButton and CancelButton and carries DialogResult.OK, so
        /// Enter and Escape both close the dialog with OK.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoggerMessageForm));
            this._boxIcon = new System.Windows.Forms.PictureBox();
            this._tbCurrNodeName = new System.Windows.Forms.TextBox();
            this._lbNodeName = new System.Windows.Forms.Label();
            this._tbLoggerMessages = new System.Windows.Forms.TextBox();
            this._okButton = new System.Windows.Forms.Button();
            this._lbMessBoxHeadline = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._boxIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // _boxIcon
            // 
            resources.ApplyResources(this._boxIcon, "_boxIcon");
            this._boxIcon.Name = "_boxIcon";
            this._boxIcon.TabStop = false;
            // 
            // _tbCurrNodeName
            // 
            resources.ApplyResources(this._tbCurrNodeName, "_tbCurrNodeName");
            this._tbCurrNodeName.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            this._tbCurrNodeName.Name = "_tbCurrNodeName";
            this._tbCurrNodeName.ReadOnly = true;
            this._tbCurrNodeName.TabStop = false;
            // 
            // _lbNodeName
            // 
            resources.ApplyResources(this._lbNodeName, "_lbNodeName");
            this._lbNodeName.Name = "_lbNodeName";
            // 
            // _tbLoggerMessages
            // 
            resources.ApplyResources(this._tbLoggerMessages, "_tbLoggerMessages");
            this._tbLoggerMessages.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            this._tbLoggerMessages.Name = "_tbLoggerMessages";
            this._tbLoggerMessages.ReadOnly = true;
            this._tbLoggerMessages.TabStop = false;
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            // 
            // _lbMessBoxHeadline
            // 
            resources.ApplyResources(this._lbMessBoxHeadline, "_lbMessBoxHeadline");
            this._lbMessBoxHeadline.Name = "_lbMessBoxHeadline";
            // 
            // LoggerMessageForm
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            this.CancelButton = this._okButton;
            this.Controls.Add(this._lbMessBoxHeadline);
            this.Controls.Add(this._tbLoggerMessages);
            this.Controls.Add(this._tbCurrNodeName);
            this.Controls.Add(this._lbNodeName);
            this.Controls.Add(this._boxIcon);
            this.Controls.Add(this._okButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoggerMessageForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._boxIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
