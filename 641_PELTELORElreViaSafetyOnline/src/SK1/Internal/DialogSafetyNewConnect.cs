/*
 * Asks the user to confirm a connection to a safety controller. Depending on which access radio
 * button is chosen, it collects either a device instance ID or a hash of a password. The caller
 * constructs the form, then calls Initialize to fill the labels, resize for the connection type
 * and preselect confirmed access. While the form is open, radio clicks and instance-ID edits
 * toggle which controls are enabled. On OK the handler stores the chosen input, which the caller
 * reads through InstanceID, IsSelectedConfirmedConnection and GetTelePwHash.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.SafetyOnline.SK1.Internal
{
    [ConditionalActivateMessages("AP.Safety")]
    public class DialogSafetyNewConnect : Form, IHasAssociatedOnlineHelpTopic
    {
        private string _stInstanceID = string.Empty;
		/// <summary>
		/// Replaced by the MD5 digest of the password when OK is pressed with password access. The
		/// constructor checks its length against MD5's output size.
		/// </summary>
		private byte[] _abyPwHash = new byte[16]; 
        /// <summary>
        /// Extra pixels removed together with the instance ID row when that row is dropped for
        /// confirm-by-action.
        /// </summary>
        private const int PADDING_PIXEL = 15;

        private Button _okButton;
        private Button _cancelButton;
        private Label _lbTargetNameValue;
        private Label _lbDeviceObjectValue;
        private Label _lbDeviceObject;
        private Label _lbTargetName;
        private Label _lbInfoText;
        private Label _lbDeviceName;
        private Label _lbDeviceNameValue;
        private TextBox _tbTelePassword;
        private Label _lbTelePassword;
        private Label _lbInstanceId;
        private Label _lbMessage;
        private TextBox _tbInstanceId;
        private RadioButton _rbAccessConfirmed;
        private RadioButton _rbAccessTele;
        private IContainer components = null;

        public string InstanceID
        {
            get { return _stInstanceID; }
        }

        public bool IsSelectedConfirmedConnection
        {
            get { return _rbAccessConfirmed.Checked; }
        } 
        
        /// <summary>
        /// Returns the stored array itself, not a copy, so a caller that changes it changes the
        /// array the dialog holds.
        /// </summary>
        public byte[] GetTelePwHash()
        {
            return _abyPwHash;
        }

        private Guid _guidDeviceObject = Guid.Empty;


        public DialogSafetyNewConnect()
        {
            InitializeComponent();
            // Trace.Assert reports the message if the preallocated array size differs from the
            // digest length MD5 produces.
            Trace.Assert(_abyPwHash.Length == MD5.Create().ComputeHash(new byte[] { 0 }).Length, "Wrong dimension in password hash array");
        }


        internal void Initialize(Guid guidDeviceObject, SosConnectionType type, string stNameOfDeviceObject, string stTargetName, string stDeviceName, string stCustomPlcInfo, bool bIsPossibleTeleAccess)
        {
            _guidDeviceObject = guidDeviceObject;
            _cancelButton.Select();
            _lbTargetName.Text = ResourcesSK1.GenericDeviceType;
            _lbDeviceObject.Text = ResourcesSK1.GenericDeviceObject;
            _lbDeviceName.Text = ResourcesSK1.GenericNodeName + ":";

                        this.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
                        _lbDeviceObject.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
                        _lbDeviceObjectValue.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
                        _lbTargetName.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
                        _lbTargetNameValue.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;

			if (42 < stDeviceName.Length)
			{
				_lbDeviceNameValue.Text = stDeviceName.Substring(0, 40) + "(...)";
			}
			else
			{
				_lbDeviceNameValue.Text = stDeviceName;
			}

			if (42 < stNameOfDeviceObject.Length)
			{
				_lbDeviceObjectValue.Text = stNameOfDeviceObject.Substring(0, 40) + "(...)";
			}
			else
			{
				_lbDeviceObjectValue.Text = stNameOfDeviceObject;
			}

			if (42 < stTargetName.Length)
			{
				_lbTargetNameValue.Text = stTargetName.Substring(0, 40) + "(...)";
			}
			else
			{
				_lbTargetNameValue.Text = stTargetName;
			}

                        // The message text is set before the checks below compare _lbMessage's
                        // height with its minimum height.
                        _lbMessage.Text = stCustomPlcInfo;
            _lbInstanceId.Text = ResourcesSK1.DialogConnectLabelDeviceIdentification;
            _lbInfoText.Text = ResourcesSK1.DialogConnectLabelConfirmConnectionToPlc;
            Text = ResourcesSK1.DialogConnectTitleConnectToSafetyPlc;

            // For confirm-by-action, the instance ID row is removed. The form shrinks by that
            // row's height plus PADDING_PIXEL, less however far the message label grew past its
            // minimum. Example: a 13-pixel label, a 20-pixel text box and 15 pixels of padding
            // give 48; a message 10 pixels over its minimum leaves a 38-pixel shrink. For other
            // types the form only grows by that message excess.
            if (SosConnectionType.CONFIRM_BY_ACTION == type)
            {
				// Some rough corrections for the label of current error message
				int iPixels = _lbInstanceId.Size.Height + _tbInstanceId.Size.Height + PADDING_PIXEL;

				if (_lbMessage.Size.Height > _lbMessage.MinimumSize.Height)
				{
					iPixels = iPixels - (_lbMessage.Height - _lbMessage.MinimumSize.Height);
				}
				else
				{
					InternalHelper.DoNothingButRespectCodingRules();
				}

                Size = new System.Drawing.Size(Size.Width, Size.Height - iPixels);
                Controls.Remove(_lbInstanceId);
                Controls.Remove(_tbInstanceId);
            }
            else
            {
                if (_lbMessage.Size.Height > _lbMessage.MinimumSize.Height)
                {
                    Size = new System.Drawing.Size(Size.Width, Size.Height + _lbMessage.Height - _lbMessage.MinimumSize.Height);
                }
                else
                {
                    InternalHelper.DoNothingButRespectCodingRules();
                }
            }

            // Setting Checked in code raises no Click, so ActivateConnectionElements is called
            // directly to match the enabled states to the preselected mode.
            _rbAccessConfirmed.Checked = true;
			_rbAccessTele.Enabled      = bIsPossibleTeleAccess;
            ActivateConnectionElements();
        }


        /// <summary>
        /// Also runs when Enter triggers the accept button. Only the selected mode's output is
        /// written; the other keeps its earlier value.
        /// </summary>
        void OkButtonClick(object sender, EventArgs e)
        {
            if (IsSelectedConfirmedConnection)
            {
                _stInstanceID = _tbInstanceId.Text;
            }
            else
            {
				// Generate hash value from current password
				MD5 md5 = MD5.Create();
                // The password bytes come from Encoding.Default, so the digest depends on that
                // encoding.
                _abyPwHash = md5.ComputeHash(Encoding.Default.GetBytes(_tbTelePassword.Text));
            }
        }


        /// <summary>
        /// The OK button's enabled state follows only the instance ID text. It is updated when that
        /// text changes, not when the access mode switches.
        /// </summary>
        void IDTextChanged(object sender, EventArgs e)
        {
            _okButton.Enabled = InternalHelper.CheckTextForValidCharacters(_tbInstanceId.Text);
        }


        public string GetOnlineHelpKeyword()
        {
            return null;
        }


        public string GetOnlineHelpUrl()
        {
            return SrtsOnlineHelpTopics.DIALOG_CONNECT;
        }


        void AccessConfirmedClick(object sender, EventArgs e)
        {
            ActivateConnectionElements();
        }


        void AccessTeleClick(object sender, EventArgs e)
        {
            ActivateConnectionElements();
        }


        /// <summary>
        /// Disables every mode-specific control first, then enables those for the checked mode. The
        /// instance ID controls are enabled only while they are still on the form, since Initialize
        /// removes them for confirm-by-action.
        /// </summary>
        private void ActivateConnectionElements()
        {
            _lbMessage.Enabled = false;
            _lbInstanceId.Enabled = false;
            _tbInstanceId.Enabled = false;
            _lbTelePassword.Enabled = false;
            _tbTelePassword.Enabled = false;

            if (_rbAccessConfirmed.Checked)
            {
                _lbMessage.Enabled = true;

                if (Controls.Contains(_lbInstanceId) && Controls.Contains(_tbInstanceId))
                {
                    _lbInstanceId.Enabled = true;
                    _tbInstanceId.Enabled = true;
                }
                else
                {
                    InternalHelper.DoNothingButRespectCodingRules();
                }
            }
            else
            {
                _lbTelePassword.Enabled = true;
                _tbTelePassword.Enabled = true;
            }
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Besides layout, this wires the OK click, the instance ID text change and both radio
        /// clicks to their handlers. It also masks the password box with the system password
        /// character.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogSafetyNewConnect));
            _lbDeviceObject = new Label();
            _lbTargetName = new Label();
            _okButton = new Button();
            _cancelButton = new Button();
            _lbTargetNameValue = new Label();
            _lbDeviceObjectValue = new Label();
            _lbInfoText = new Label();
            _lbDeviceName = new Label();
            _lbDeviceNameValue = new Label();
            _tbTelePassword = new TextBox();
            _lbTelePassword = new Label();
            _lbInstanceId = new Label();
            _lbMessage = new Label();
            _tbInstanceId = new TextBox();
            _rbAccessConfirmed = new RadioButton();
            _rbAccessTele = new RadioButton();
            SuspendLayout();

            resources.ApplyResources(_lbDeviceObject, "_lbDeviceObject");
            _lbDeviceObject.Name = "_lbDeviceObject";

            resources.ApplyResources(_lbTargetName, "_lbTargetName");
            _lbTargetName.Name = "_lbTargetName";

            resources.ApplyResources(_okButton, "_okButton");
            _okButton.DialogResult = DialogResult.OK;
            _okButton.Name = "_okButton";
            _okButton.UseVisualStyleBackColor = true;
            _okButton.Click += new EventHandler(OkButtonClick);

            resources.ApplyResources(_cancelButton, "_cancelButton");
            _cancelButton.DialogResult = DialogResult.Cancel;
            _cancelButton.Name = "_cancelButton";
            _cancelButton.UseVisualStyleBackColor = true;

            resources.ApplyResources(_lbTargetNameValue, "_lbTargetNameValue");
            _lbTargetNameValue.Name = "_lbTargetNameValue";

            resources.ApplyResources(_lbDeviceObjectValue, "_lbDeviceObjectValue");
            _lbDeviceObjectValue.Name = "_lbDeviceObjectValue";

            resources.ApplyResources(_lbInfoText, "_lbInfoText");
            _lbInfoText.Name = "_lbInfoText";

            resources.ApplyResources(_lbDeviceName, "_lbDeviceName");
            _lbDeviceName.Name = "_lbDeviceName";

            resources.ApplyResources(_lbDeviceNameValue, "_lbDeviceNameValue");
            _lbDeviceNameValue.Name = "_lbDeviceNameValue";

            resources.ApplyResources(_tbTelePassword, "_tbTelePassword");
            _tbTelePassword.Name = "_tbTelePassword";
            _tbTelePassword.UseSystemPasswordChar = true;

            resources.ApplyResources(_lbTelePassword, "_lbTelePassword");
            _lbTelePassword.Name = "_lbTelePassword";

            resources.ApplyResources(_lbInstanceId, "_lbInstanceId");
            _lbInstanceId.Name = "_lbInstanceId";

            resources.ApplyResources(_lbMessage, "_lbMessage");
            _lbMessage.Name = "_lbMessage";

            resources.ApplyResources(_tbInstanceId, "_tbInstanceId");
            _tbInstanceId.Name = "_tbInstanceId";
            _tbInstanceId.TextChanged += new EventHandler(IDTextChanged);

            resources.ApplyResources(_rbAccessConfirmed, "_rbAccessConfirmed");
            _rbAccessConfirmed.Name = "_rbAccessConfirmed";
            _rbAccessConfirmed.TabStop = true;
            _rbAccessConfirmed.UseVisualStyleBackColor = true;
            _rbAccessConfirmed.Click += new EventHandler(AccessConfirmedClick);

            resources.ApplyResources(_rbAccessTele, "_rbAccessTele");
            _rbAccessTele.Name = "_rbAccessTele";
            _rbAccessTele.TabStop = true;
            _rbAccessTele.UseVisualStyleBackColor = true;
            _rbAccessTele.Click += new EventHandler(AccessTeleClick);

            AcceptButton = _okButton;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            CancelButton = _cancelButton;
            Controls.Add(_tbTelePassword);
            Controls.Add(_lbTelePassword);
            Controls.Add(_lbInstanceId);
            Controls.Add(_lbMessage);
            Controls.Add(_tbInstanceId);
            Controls.Add(_rbAccessConfirmed);
            Controls.Add(_rbAccessTele);
            Controls.Add(_lbDeviceName);
            Controls.Add(_lbInfoText);
            Controls.Add(_lbDeviceObjectValue);
            Controls.Add(_lbDeviceNameValue);
            Controls.Add(_lbTargetNameValue);
            Controls.Add(_lbTargetName);
            Controls.Add(_lbDeviceObject);
            Controls.Add(_okButton);
            Controls.Add(_cancelButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DialogSafetyNewConnect";
            ShowIcon = false;
            ShowInTaskbar = false;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
