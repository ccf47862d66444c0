/*
 * A modal dialog asks for a profile name. On OK it rejects names that fail the shared profile-name
 * check or that match an existing profile ignoring case. On rejection it shows an error, resets
 * DialogResult to None so the form stays open, and puts focus back in the text box. Callers pass
 * the existing names to the constructor, can preset the text through Profile, and read the trimmed
 * name from Profile after OK.
 */
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
	[AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_visual_element_repository.htm")]
	public class EnterProfileNameDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// This holds the preset value or the trimmed text from the last OK click, including a
		/// rejected one.
		/// </summary>
		private string _stProfile;
		private string[] _stsExistingProfiles;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Label _label;
		private System.Windows.Forms.TextBox _textBox;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// A null list becomes an empty array, so the duplicate loop needs no null check.
		/// </summary>
		public EnterProfileNameDialog(string[] stsExistingProfiles)
		{
			if (stsExistingProfiles == null)
				stsExistingProfiles = new string[0];
			_stsExistingProfiles = stsExistingProfiles;
			InitializeComponent();
		}
		/// <summary>
		/// The setter fills the text box and selects all of its text, so typing replaces the preset
		/// name.
		/// </summary>
		public string Profile
		{
			get { return _stProfile; }
			set
			{
				_stProfile = value;
				_textBox.Text = _stProfile;
				_textBox.SelectAll();
			}
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnterProfileNameDialog));
			this._label = new System.Windows.Forms.Label();
			this._textBox = new System.Windows.Forms.TextBox();
			this._cancelButton = new System.Windows.Forms.Button();
			this._okButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _label
			// 
			resources.ApplyResources(this._label, "_label");
			this._label.Name = "_label";
			// 
			// _textBox
			// 
			resources.ApplyResources(this._textBox, "_textBox");
			this._textBox.Name = "_textBox";
			// 
			// _cancelButton
			// 
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.Name = "_cancelButton";
			// 
			// _okButton
			// 
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.Name = "_okButton";
			this._okButton.Click += new System.EventHandler(this.OnOkButtonClick);
			// 
			// EnterProfileNameDialog
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._textBox);
			this.Controls.Add(this._label);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EnterProfileNameDialog";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// The OK button's DialogResult would close the form after this click, so each rejection
		/// sets None to keep it open. For example, with "Default" already existing, an entry of "
		/// default " is trimmed to "default", matches ignoring case, and is rejected.
		/// </summary>
		private void OnOkButtonClick(object sender, System.EventArgs e)
		{
			_stProfile = _textBox.Text.Trim();
			string errorMessage = null;
			// The name check returns an exception instead of throwing one; its message becomes the
			// error text.
			Exception exceptionCheckName = Utilities.CheckProfileName(_stProfile, false, 0);
			if (exceptionCheckName == null)
			{
                foreach (string existingProfile in _stsExistingProfiles)
				    if (existingProfile.Equals(_stProfile, StringComparison.OrdinalIgnoreCase))
					{
						errorMessage = string.Format(Strings.ProfileAlreadyExisting, _stProfile);
						break;
					}
			}
			else
				errorMessage = exceptionCheckName.Message;

			if (errorMessage != null)
			{
				APEnvironment.MessageService.Error(errorMessage, "VisualElemRepo_EnterProfileName_Error");
				this.DialogResult = DialogResult.None;
				_textBox.Focus();
			}
		}
	}
}
