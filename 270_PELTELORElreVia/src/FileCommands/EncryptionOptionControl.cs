/*
 * A Windows Forms user control for choosing how the primary project is protected: no security, an
 * integrity check, or encryption by password, dongle or X.509 certificate. OnLoad reads the
 * project's current settings into the radio buttons while a loading flag holds back refreshes,
 * then calls UpdateControlStates once. After that, every CheckedChanged handler calls
 * UpdateControlStates, which puts exactly one child into the content panel: the matching
 * encryption sub-control or the info text box. Save writes the chosen mode back, handing
 * encryption to the selected sub-control.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.ComponentModel;
using System.Drawing;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.FileCommands
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_dlg_project_settings_security.htm")]
	public class EncryptionOptionControl : UserControl
	{
		#region Control creation
		private RadioButton _passwordRadioButton;
		private RadioButton _dongleRadioButton;
		private RadioButton _x509RadioButton;
		private Panel _panel;

		private PasswordEncryptionControl _passwordControl = new PasswordEncryptionControl();
		private DongleEncryptionControl _dongleControl = new DongleEncryptionControl();

		/// <summary>
		/// Stays null unless a primary project exists and the security manager supports X.509
		/// encryption of it; UpdateControlStates shows the X.509 radio button only when this is
		/// set.
		/// </summary>
		private Core.Security.IX509ProjectEncryptionControl _x509Control;

		private System.ComponentModel.Container components = null;
		private RadioButton _rbNoSecurity;
		private RadioButton _rbEncryption;
		private RadioButton _rbIntegrityCheck;
		private Panel _panelRadioButtons;
		private TextBox _tbInfo;

		/// <summary>
		/// True only inside OnLoad, so the CheckedChanged events raised while restoring settings do
		/// not rebuild the panel from a half-restored state.
		/// </summary>
		private bool _bLoading;


		public EncryptionOptionControl()
		{
			InitializeComponent();

			if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.SecurityMgrOrNull != null && APEnvironment.SecurityMgrOrNull.X509CertificateProvider.IsUseCaseSupported(Core.Security.X509UseCase.EncryptPrimaryProject))
			{
				_x509Control = APEnvironment.SecurityMgrOrNull.X509UIProvider.ServeProjectEncryptionControl();
				_x509Control.Initialize(APEnvironment.Engine.Projects.PrimaryProject.Handle);
			}

			// hide integrity check option
			if ( FileCommandHelper.IsProjectFileIntegrityDisabled() )
			{
				// Encryption takes over the hidden option's position so no empty gap is left in
				// the radio panel.
				_rbEncryption.Location = _rbIntegrityCheck.Location;
				_rbIntegrityCheck.Visible = false;
			}

			// hide licensing if the OEM customization asks for it
			if (APEnvironment.Engine.OEMCustomization.HasValue("ProjectInfoEditor", "HideLicensingTab") && APEnvironment.Engine.OEMCustomization.GetBoolValue("ProjectInfoEditor", "HideLicensingTab"))
			{
				// hide dongle
				_x509RadioButton.Location = _dongleRadioButton.Location;
				_dongleRadioButton.Visible = false;

			}
		}

		/// <summary>
		/// For encryption, the result and any message or failing control come from the selected
		/// sub-control's Save; integrity check and no security always return true.
		/// </summary>
		public bool Save(ref string stMessage, ref Control failedControl)
		{
			if( _rbEncryption.Checked )
			{
				// encryption
				if ( _passwordRadioButton.Checked )
				{
					// dock content -> reference.
					return _passwordControl.Save(ref stMessage, ref failedControl);
				}
				else if ( _dongleRadioButton.Checked )
				{
					// dock content -> reference.
					return _dongleControl.Save(ref stMessage, ref failedControl);
				}
				else if ( _x509RadioButton.Checked )
				{
					// dock content -> reference.
					return _x509Control.Save(ref stMessage, ref failedControl);
				}
				else
				{
					Debug.Assert(false);
					return false;
				}
			}
			else if ( _rbIntegrityCheck.Checked )
			{
				// Both non-encryption branches mark the project dirty after changing its security
				// setting.
				int iHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				APEnvironment.ObjectMgr.EnableProjectIntegrityCheck(iHandle);
				APEnvironment.Engine.Projects.GetProjectByHandle(iHandle).SetDirty();
				return true;
			}
			else
			{
				// no security
				int iHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				APEnvironment.ObjectMgr.DisableEncryption(iHandle);
				APEnvironment.Engine.Projects.GetProjectByHandle(iHandle).SetDirty();
				return true;
			}
		}

		/// <summary>
		/// The panel is cleared and refilled on every call; the sub-controls are fields created
		/// once, so their contents survive switching between methods.
		/// </summary>
		private void UpdateControlStates()
		{
			if ( _bLoading )
				return;

			_panel.Controls.Clear();


			_passwordRadioButton.Visible = true;
			_dongleRadioButton.Visible = true;
			_x509RadioButton.Visible = false;
			
			if (_x509Control != null)
				_x509RadioButton.Visible = true;

			// The method radio buttons are enabled only under encryption; the other two modes
			// disable them and show explanatory text instead.
			if ( _rbEncryption.Checked )
			{
				_passwordRadioButton.Enabled = true;
				_dongleRadioButton.Enabled = true;
				_x509RadioButton.Enabled = true;

				// show password control?
				if ( _passwordRadioButton.Checked )
				{
					_panel.Controls.Add(_passwordControl);
				}
				else if(_dongleRadioButton.Checked)
				{
					// show dongle control?
					_panel.Controls.Add(_dongleControl);
				}
				else if(_x509RadioButton.Checked)
				{
					// show x509 control?
					_panel.Controls.Add(_x509Control.Control);
				}
				else
				{
					Debug.Assert(false);
				}
				return;
			}

			if( _rbIntegrityCheck.Checked)
			{
				// The recovery text is inserted as the first format argument of the integrity
				// text.
				_tbInfo.Text = String.Format(Properties.Resources.Info_ProjectIntegrity_0, Properties.Resources.Info_ProjectRecovery);
				_panel.Controls.Add(_tbInfo);
				_passwordRadioButton.Enabled = false;
				_dongleRadioButton.Enabled = false;
				_x509RadioButton.Enabled = false;
				return;
			}

			_tbInfo.Text = Properties.Resources.Info_NoSecurity;
			_panel.Controls.Add(_tbInfo);
			_passwordRadioButton.Enabled = false;
			_dongleRadioButton.Enabled = false;
			_x509RadioButton.Enabled = false;
		}


		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Overrides
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			_bLoading = true;

			// set current settings
			_rbNoSecurity.Checked = true;

			int iHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			string stPassword = APEnvironment.ObjectMgr.GetEncryptionPassword(iHandle);
			Core.Objects.IDongleEncryption dongle = APEnvironment.ObjectMgr.GetDongleEncryption(iHandle);
			IList<X509Certificate2> x509 = APEnvironment.ObjectMgr.GetX509CircleOfTrust(iHandle);

			// Encryption counts as active if any one of password, dongle or certificate list is
			// non-null.
			_rbEncryption.Checked = ((stPassword != null) || (dongle != null) || (x509 != null));

			// If all three are null, none of the method buttons stays checked. If several are
			// non-null, the later true assignment wins, because sibling radio buttons uncheck each
			// other.
			_passwordRadioButton.Checked = (stPassword != null);
			_dongleRadioButton.Checked = (dongle != null);
			_x509RadioButton.Checked = (x509 != null);

			if ( !_rbEncryption.Checked )
			{
				// Integrity is consulted only when no encryption was found, so encryption takes
				// precedence.
				_rbIntegrityCheck.Checked = APEnvironment.ObjectMgr.IsProjectIntegrityCheckEnabled(iHandle);
			}
			
			_bLoading = false;

			// One refresh after the flag is cleared applies all the restored selections.
			UpdateControlStates();
		}
		#endregion

		#region Private
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EncryptionOptionControl));
			this._passwordRadioButton = new System.Windows.Forms.RadioButton();
			this._dongleRadioButton = new System.Windows.Forms.RadioButton();
			this._panel = new System.Windows.Forms.Panel();
			this._tbInfo = new System.Windows.Forms.TextBox();
			this._x509RadioButton = new System.Windows.Forms.RadioButton();
			this._rbNoSecurity = new System.Windows.Forms.RadioButton();
			this._rbEncryption = new System.Windows.Forms.RadioButton();
			this._rbIntegrityCheck = new System.Windows.Forms.RadioButton();
			this._panelRadioButtons = new System.Windows.Forms.Panel();
			this._panel.SuspendLayout();
			this._panelRadioButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// _passwordRadioButton
			// 
			resources.ApplyResources(this._passwordRadioButton, "_passwordRadioButton");
			this._passwordRadioButton.Checked = true;
			this._passwordRadioButton.Name = "_passwordRadioButton";
			this._passwordRadioButton.TabStop = true;
			this._passwordRadioButton.UseVisualStyleBackColor = true;
			this._passwordRadioButton.CheckedChanged += new System.EventHandler(this._passwordRadioButton_CheckedChanged);
			// 
			// _dongleRadioButton
			// 
			resources.ApplyResources(this._dongleRadioButton, "_dongleRadioButton");
			this._dongleRadioButton.Name = "_dongleRadioButton";
			this._dongleRadioButton.UseVisualStyleBackColor = true;
			this._dongleRadioButton.CheckedChanged += new System.EventHandler(this._dongleRadioButton_CheckedChanged);
			// 
			// _panel
			// 
			this._panel.Controls.Add(this._tbInfo);
			resources.ApplyResources(this._panel, "_panel");
			this._panel.Name = "_panel";
			// 
			// _tbInfo
			// 
			this._tbInfo.BackColor = System.Drawing.SystemColors.Info;
			this._tbInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this._tbInfo, "_tbInfo");
			this._tbInfo.ForeColor = System.Drawing.Color.Blue;
			this._tbInfo.Name = "_tbInfo";
			this._tbInfo.ReadOnly = true;
			this._tbInfo.TabStop = false;
			// 
			// _x509RadioButton
			// 
			resources.ApplyResources(this._x509RadioButton, "_x509RadioButton");
			this._x509RadioButton.Name = "_x509RadioButton";
			this._x509RadioButton.UseVisualStyleBackColor = true;
			this._x509RadioButton.CheckedChanged += new System.EventHandler(this._certRadioButton_CheckedChanged);
			// 
			// _rbNoSecurity
			// 
			resources.ApplyResources(this._rbNoSecurity, "_rbNoSecurity");
			this._rbNoSecurity.BackColor = System.Drawing.Color.Red;
			this._rbNoSecurity.Checked = true;
			this._rbNoSecurity.ForeColor = System.Drawing.SystemColors.HighlightText;
			this._rbNoSecurity.Name = "_rbNoSecurity";
			this._rbNoSecurity.TabStop = true;
			this._rbNoSecurity.UseVisualStyleBackColor = false;
			this._rbNoSecurity.CheckedChanged += new System.EventHandler(this._rbNoSecurity_CheckedChanged);
			// 
			// _rbEncryption
			// 
			resources.ApplyResources(this._rbEncryption, "_rbEncryption");
			this._rbEncryption.BackColor = System.Drawing.Color.LightGreen;
			this._rbEncryption.ForeColor = System.Drawing.SystemColors.HighlightText;
			this._rbEncryption.Name = "_rbEncryption";
			this._rbEncryption.UseVisualStyleBackColor = false;
			this._rbEncryption.CheckedChanged += new System.EventHandler(this._rbEncryption_CheckedChanged);
			// 
			// _rbIntegrityCheck
			// 
			resources.ApplyResources(this._rbIntegrityCheck, "_rbIntegrityCheck");
			this._rbIntegrityCheck.BackColor = System.Drawing.Color.Orange;
			this._rbIntegrityCheck.ForeColor = System.Drawing.SystemColors.HighlightText;
			this._rbIntegrityCheck.Name = "_rbIntegrityCheck";
			this._rbIntegrityCheck.UseVisualStyleBackColor = false;
			this._rbIntegrityCheck.CheckedChanged += new System.EventHandler(this._rbIntegrityChecks_CheckedChanged);
			// 
			// _panelRadioButtons
			// 
			this._panelRadioButtons.Controls.Add(this._rbEncryption);
			this._panelRadioButtons.Controls.Add(this._rbIntegrityCheck);
			this._panelRadioButtons.Controls.Add(this._rbNoSecurity);
			resources.ApplyResources(this._panelRadioButtons, "_panelRadioButtons");
			this._panelRadioButtons.Name = "_panelRadioButtons";
			// 
			// EncryptionOptionControl
			// 
			this.Controls.Add(this._panelRadioButtons);
			this.Controls.Add(this._x509RadioButton);
			this.Controls.Add(this._panel);
			this.Controls.Add(this._dongleRadioButton);
			this.Controls.Add(this._passwordRadioButton);
			resources.ApplyResources(this, "$this");
			this.Name = "EncryptionOptionControl";
			this._panel.ResumeLayout(false);
			this._panel.PerformLayout();
			this._panelRadioButtons.ResumeLayout(false);
			this._panelRadioButtons.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Switching between radio buttons raises CheckedChanged on both the unchecked and the
		/// checked button, so UpdateControlStates runs twice per switch.
		/// </summary>
		private void _passwordRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _dongleRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _certRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _rbNoSecurity_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _rbIntegrityChecks_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _rbEncryption_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}
		#endregion
	}
}
