/*
 * A fixed-size dialog that asks for a comment when an archive is saved. Its layout and texts come
 * from resources, and Comment reads and writes the text box directly. The OK and Cancel buttons
 * close the form with the matching DialogResult.
 */
#region Using Directives
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ELREVIA.ProjectUpdateConfigurator;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.ProjectArchive.Properties;
#endregion

namespace PELTELOR.ElreVia.ProjectArchive {
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_save_send_archive.htm")]
	[AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/Project_Archive_Save_Send_Archive.htm")]
	public class SaveCommentDialog : Form {
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Both buttons carry a DialogResult and are also registered as the form's accept and
		/// cancel buttons, so either one closes the modal dialog with that result.
		/// </summary>
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.TextBox _textBox;
		private System.Windows.Forms.Label _projectArchiveCommentLabel;
		private System.Windows.Forms.Label _useCtrlEnterLabel;

		public SaveCommentDialog() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// Only managed disposal releases the designer container; the base class disposes the
			// child controls.
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Set it before the dialog is shown to prefill the text, and read it after the dialog
		/// closes with OK.
		/// </summary>
		public string Comment
		{
			get { return _textBox.Text; }
			set { _textBox.Text = value; }
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveCommentDialog));
			this._projectArchiveCommentLabel = new System.Windows.Forms.Label();
			this._useCtrlEnterLabel = new System.Windows.Forms.Label();
			this._cancelButton = new System.Windows.Forms.Button();
			this._okButton = new System.Windows.Forms.Button();
			this._textBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// _projectArchiveCommentLabel
			// 
			resources.ApplyResources(this._projectArchiveCommentLabel, "_projectArchiveCommentLabel");
			this._projectArchiveCommentLabel.Name = "_projectArchiveCommentLabel";
			// 
			// _useCtrlEnterLabel
			// 
			resources.ApplyResources(this._useCtrlEnterLabel, "_useCtrlEnterLabel");
			this._useCtrlEnterLabel.Name = "_useCtrlEnterLabel";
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
			// _textBox
			// 
			resources.ApplyResources(this._textBox, "_textBox");
			this._textBox.Name = "_textBox";
			// 
			// SaveCommentDialog
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._textBox);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._useCtrlEnterLabel);
			this.Controls.Add(this._projectArchiveCommentLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SaveCommentDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
