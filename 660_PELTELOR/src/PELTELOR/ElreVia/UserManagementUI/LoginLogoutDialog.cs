/*
 * Modal choice between logging on, logging off and cancelling. Log on opens SimplePlainLoginDialog
 * and copies its user name and password before closing with OK. If that inner dialog is not
 * confirmed, both values are cleared and this dialog closes with Cancel. Log off closes with OK
 * and empty strings. The Cancel button or Esc closes with Cancel and leaves both properties unset.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.UserManagement;

#endregion

namespace PELTELOR.ElreVia.UserManagementUI
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_logon_via_user_account.htm")]
	public class LoginLogoutDialog : Form
	{
		#region Fields (private)

		private System.ComponentModel.IContainer components; 
		private System.Windows.Forms.PictureBox _pictureBox; 
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Button _cancelButton;

		#endregion


		#region Constructors (public)

		public LoginLogoutDialog()
		{
			InitializeComponent();
		}


		#endregion



		#region Properties (public)

		/// <summary>
		/// Stays null unless a log on or log off handler has run.
		/// </summary>
		public string UserName { get; private set; }
		public string Password { get; private set; }

		#endregion



		#region Methods (private, UI event handling)

		/// <summary>
		/// User button clicked within LoginLogout Dialog 
		/// </summary>
		private void OnLogonClick(object sender, EventArgs e)
		{
			// Shown with this form as owner so the login prompt stays modal over this dialog.
			SimplePlainLoginDialog dlg = new SimplePlainLoginDialog();
			if (dlg.ShowDialog (this) == DialogResult.OK)
			{
				UserName = dlg.UserName;
				Password = dlg.Password;
				DialogResult = DialogResult.OK;
			}
			else
			{
				UserName = string.Empty;
				Password = string.Empty;
				DialogResult = DialogResult.Cancel;
			}
		}

		private void OnLogoffClick(object sender, EventArgs e)
		{
			// An OK result with empty credentials is what marks a log off.
			UserName = string.Empty;
			Password = string.Empty;
			DialogResult = DialogResult.OK;
		}

		#endregion


		#region Methods (protected)

		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion


		#region Methods (private)
		
		/// <summary>
		/// button1 is wired to log on and button2 to log off. Both are locals, so the handlers are
		/// their only link to the form.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginLogoutDialog));
			System.Windows.Forms.Button button1;
			System.Windows.Forms.Button button2;
			this._cancelButton = new System.Windows.Forms.Button();
			this._pictureBox = new System.Windows.Forms.PictureBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			button1 = new System.Windows.Forms.Button();
			button2 = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// button1
			// 
			resources.ApplyResources(button1, "button1");
			button1.Name = "button1";
			button1.UseVisualStyleBackColor = true;
			button1.Click += new System.EventHandler(this.OnLogonClick);
			// 
			// button2
			// 
			resources.ApplyResources(button2, "button2");
			button2.Name = "button2";
			button2.UseVisualStyleBackColor = true;
			button2.Click += new System.EventHandler(this.OnLogoffClick);
			// 
			// _cancelButton
			// 
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// _pictureBox
			// 
			resources.ApplyResources(this._pictureBox, "_pictureBox");
			this._pictureBox.Name = "_pictureBox";
			this._pictureBox.TabStop = false;
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// LoginLogoutDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(button2);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(button1);
			this.Controls.Add(this._pictureBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LoginLogoutDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		#endregion


	}
}
