/*
 * Builds a safety prompt dialog that shows a message, an optional node name, an icon and one or
 * two buttons, and records which prompt result the user picked. The constructor sizes the layout
 * first: it drops the node row when no name is given, then grows the form by however much the
 * wrapped message is taller than its minimum. It then maps the requested PromptChoice onto the two
 * buttons, storing the PromptResult each one yields in fields that the click handlers copy into
 * _result. Callers read SafetyMessageFormResult after the dialog closes.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.SafetyOnline.SK1.Internal {
    [ConditionalActivateMessages("AP.Safety")]
    public class SafetyMessageForm : Form {
        private
            const int DIALOG_WIDTH = 800;
        private bool _bAutoClose = false;

        public SafetyMessageForm(string stNodeName, string stMessage, Severity severity, bool bIsFromYellowCode,
                                 PromptChoice choice, PromptResult defaultResult, bool bAutoClose) {
            InitializeComponent();
            this.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            this._lbNodeName.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            this._lbMessage.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            this._tbCurrNodeName.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            _bAutoClose = bAutoClose;
            _lbNodeName.Text = ResourcesSK1.GenericNodeName + ":";
            _lbMessage.AutoSize = true;
            // The label keeps its designer minimum width (432) as its maximum width, so long text
            // wraps into more lines instead of widening the form; its height is capped at
            // DIALOG_WIDTH (800).
            _lbMessage.MaximumSize = new System.Drawing.Size(_lbMessage.MinimumSize.Width, DIALOG_WIDTH);
            _lbMessage.Text = stMessage;

            // The node row is shown only for a non-empty name; longer than 42 characters is cut to
            // 40 plus "(...)".
            if (stNodeName != null && stNodeName != string.Empty) {
                if (stNodeName.Length > 42) {
                    _tbCurrNodeName.Text = stNodeName.Substring(0, 40) + "(...)";
                } else {
                    _tbCurrNodeName.Text = stNodeName;
                }
            } else {
                // Verschiebt das Label _lbMessage hoch an die Stelle der Node-Anzeige
                _lbMessage.Location = _lbNodeName.Location;

                // Entfernt das viewTextBox und das Label für den Node-Namen, hat nämlich kein Restulat 
                this.Controls.Remove(_tbCurrNodeName);
                // The removed text box is still read below for its Height, which is allowed
                // because removal does not dispose it.
                this.Controls.Remove(_lbNodeName);

                //aktuelle Höhe verringern
                this.Size = new System.Drawing.Size(this.Size.Width, this.Size.Height - _tbCurrNodeName.Height + 10);
            }

            // This must run after the message text and node-row handling, since it adds the
            // label's extra height over its 37-pixel minimum. Example: a label that auto-sizes to
            // 87 pixels makes the form 50 pixels taller.
            if (_lbMessage.Size.Height > _lbMessage.MinimumSize.Height) {
                Size = new System.Drawing.Size(Size.Width, Size.Height + _lbMessage.Size.Height -
                                                               _lbMessage.MinimumSize.Height);
            } else {
                InternalHelper.DoNothingButRespectCodingRules();
            }

            // With a plain OK choice the OK button takes the cancel button's place and the cancel
            // button is removed, so only one button stays.
            if (choice == PromptChoice.OK) {
                _okButton.Text = ResourcesSK1.ButtonOK;
                _resultButtonOK = PromptResult.OK;
                _okButton.Location = _cancelButton.Location;
                this.Controls.Remove(_cancelButton);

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
            } else
            {
                // Every choice except plain OK gets the question icon, whatever the severity.
                _boxIcon.Image = ResourcesSK1.QuestionIcon.ToBitmap();
                _boxIcon.Name = "_boxIconQuestion";

                _okButton.Focus();

                // Each case sets the button captions and the PromptResult that each button
                // reports; selecting the cancel-side button makes it the starting selection when
                // defaultResult points to that side.
                switch (choice) {
                    case PromptChoice.OK_CANCEL:
                        _okButton.Text = ResourcesSK1.ButtonOK;
                        _cancelButton.Text = ResourcesSK1.ButtonCancel;
                        _resultButtonOK = PromptResult.OK;
                        _resultButtonCancel = PromptResult.Cancel;
                        if (defaultResult == PromptResult.Cancel) _cancelButton.Select();
                        else InternalHelper.DoNothingButRespectCodingRules();
                        break;
                    case PromptChoice.YES_NO:
                        _okButton.Text = ResourcesSK1.ButtonYes;
                        _cancelButton.Text = ResourcesSK1.ButtonNo;
                        _resultButtonOK = PromptResult.Yes;
                        _resultButtonCancel = PromptResult.No;
                        if (defaultResult == PromptResult.No) _cancelButton.Select();
                        else InternalHelper.DoNothingButRespectCodingRules();
                        break;
                    case PromptChoice.YES_NO_CANCEL:
                        _okButton.Text = ResourcesSK1.ButtonYes;
                        _cancelButton.Text = ResourcesSK1.ButtonNo;
                        _resultButtonOK = PromptResult.Yes;
                        _resultButtonCancel = PromptResult.No;
                        // YES_NO_CANCEL has only two buttons, so a Cancel default is treated like
                        // No and selects the No button.
                        if (defaultResult == PromptResult.No || defaultResult == PromptResult.Cancel)
                            _cancelButton.Select();
                        else
                            InternalHelper.DoNothingButRespectCodingRules();
                        break;
                    case PromptChoice.RETRY_CANCEL:
                        _okButton.Text = ResourcesSK1.ButtonRetry;
                        _cancelButton.Text = ResourcesSK1.ButtonCancel;
                        _resultButtonOK = PromptResult.Retry;
                        _resultButtonCancel = PromptResult.Cancel;
                        if (defaultResult == PromptResult.Cancel) _cancelButton.Select();
                        else InternalHelper.DoNothingButRespectCodingRules();
                        break;
                    case PromptChoice.ABORT_IGNORE:
                        _okButton.Text = ResourcesSK1.ButtonAbort;
                        _cancelButton.Text = ResourcesSK1.ButtonIgnore;
                        _resultButtonOK = PromptResult.Abort;
                        _resultButtonCancel = PromptResult.Ignore;
                        // ABORT_IGNORE selects the Ignore button for a Retry or Ignore default;
                        // any other default leaves Abort as the OK-side button.
                        if (defaultResult == PromptResult.Retry || defaultResult == PromptResult.Ignore)
                            _cancelButton.Select();
                        else
                            InternalHelper.DoNothingButRespectCodingRules();
                        break;
                    // Only the OK caption and result are set here; the cancel button keeps its
                    // designer caption and reports the initial Cancel result.
                    default: // OK
                        _okButton.Text = ResourcesSK1.ButtonOK;
                        _resultButtonOK = PromptResult.OK;
                        break;
                }
            }
            this.Text = SosHelper.ProductName;
        }

        /// <summary>
        /// Auto-close shuts the form right after it appears, before any button click, so the result
        /// stays at its initial Cancel.
        /// </summary>
        protected override void OnShown(EventArgs e) {
            base.OnShown(e);

            if (_bAutoClose) {
                Close();
            } else {
                InternalHelper.DoNothingButRespectCodingRules();
            }
        }

        #region "Properties"

        /// <summary>
        /// Only meaningful after the form has closed; it holds whatever the last button click
        /// stored.
        /// </summary>
        internal PromptResult SafetyMessageFormResult {
            get { return _result; }
        }

        #endregion

        #region "Button-Events"

        /// <summary>
        /// Starts as Cancel, so closing without a button click (title bar, auto-close) reports
        /// Cancel.
        /// </summary>
        private PromptResult _result = PromptResult.Cancel;
        /// <summary>
        /// Results reported by the OK-side and cancel-side buttons; the constructor overwrites them
        /// according to the PromptChoice.
        /// </summary>
        private PromptResult _resultButtonOK = PromptResult.OK;
        private PromptResult _resultButtonCancel = PromptResult.Cancel;

        /// <summary>
        /// Escape also reaches OnCancelButtonClicked, because the cancel button is the form's
        /// CancelButton.
        /// </summary>
        private void OnOKButtonClicked(object sender, EventArgs e) {
            _result = _resultButtonOK;
        }

        private void OnCancelButtonClicked(object sender, EventArgs e) {
            _result = _resultButtonCancel;
        }

        #endregion

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SafetyMessageForm));
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._boxIcon = new System.Windows.Forms.PictureBox();
            this._tbCurrNodeName = new System.Windows.Forms.TextBox();
            this._lbNodeName = new System.Windows.Forms.Label();
            this._lbMessage = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._boxIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this.OnOKButtonClicked);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this.OnCancelButtonClicked);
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
            // _lbMessage
            // 
            resources.ApplyResources(this._lbMessage, "_lbMessage");
            this._lbMessage.MinimumSize = new System.Drawing.Size(432, 37);
            this._lbMessage.Name = "_lbMessage";
            // 
            // SafetyMessageForm
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._lbMessage);
            this.Controls.Add(this._tbCurrNodeName);
            this.Controls.Add(this._lbNodeName);
            this.Controls.Add(this._boxIcon);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SafetyMessageForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._boxIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region "Private components"

        private Button _okButton;
        private Button _cancelButton;
        private PictureBox _boxIcon;
        private TextBox _tbCurrNodeName;
        private Label _lbNodeName;
        private Label _lbMessage;
        private System.ComponentModel.IContainer components = null;

        #endregion
    }
}
