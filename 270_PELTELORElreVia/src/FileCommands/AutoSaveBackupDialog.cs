/*
 * A modal dialog that shows a project's name and location together with the timestamps of its
 * original file and its auto-saved backup, and lets the user choose which one to open. The caller
 * constructs it, calls Initialize to fill the read-only boxes, shows it, and reads OpenBackup once
 * it returns OK. Both open buttons close the dialog with OK, so the flag set by their click
 * handlers is the only way to tell them apart.
 */
using PELTELOR.ElreVia.Core.OnlineHelp;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.FileCommands
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_dlg_options_load_save.htm")]
	[AssociatedOnlineHelpTopic("core.frame.preferences.options.chm::/options_load_and_save.htm")]
	public class AutoSaveBackupDialog : Form
	{
		/// <summary>
		/// Set only by the two open-button click handlers. It stays false when the dialog is
		/// cancelled, so it should be read only after an OK result.
		/// </summary>
		private bool _bOpenBackup;

		private Label _projectLabel;

		private TextBox _projectTextBox;

		private Label _locationLabel;

		private TextBox _locationTextBox;

		private Label _originalDateLabel;

		private TextBox _originalDateTextBox;

		private Label _backupDateLabel;

		private TextBox _backupDateTextBox;

		private Button _openOriginalFileButton;

		private Button _cancelButton;

		private Label _captionLabel;

		private Button _openBackupFileButton;

		private Container components;

		public AutoSaveBackupDialog()
		{
			InitializeComponent();
		}

		public void Initialize(string stProject, string stLocation, DateTime dtOriginal, DateTime dtBackup)
		{
			_projectTextBox.Text = stProject;
			_locationTextBox.Text = stLocation;
			// "F" is the full date and long time pattern of the current culture, so the text
			// depends on the user's locale.
			_originalDateTextBox.Text = dtOriginal.ToString("F");
			_backupDateTextBox.Text = dtBackup.ToString("F");
		}

		/// <summary>
		/// Pressing Enter clicks the backup button, because it is the AcceptButton, and that makes
		/// this true.
		/// </summary>
		public bool OpenBackup => _bOpenBackup;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoSaveBackupDialog));
			_captionLabel = new System.Windows.Forms.Label();
			_projectLabel = new System.Windows.Forms.Label();
			_projectTextBox = new System.Windows.Forms.TextBox();
			_locationLabel = new System.Windows.Forms.Label();
			_locationTextBox = new System.Windows.Forms.TextBox();
			_originalDateLabel = new System.Windows.Forms.Label();
			_originalDateTextBox = new System.Windows.Forms.TextBox();
			_backupDateLabel = new System.Windows.Forms.Label();
			_backupDateTextBox = new System.Windows.Forms.TextBox();
			_openBackupFileButton = new System.Windows.Forms.Button();
			_openOriginalFileButton = new System.Windows.Forms.Button();
			_cancelButton = new System.Windows.Forms.Button();
			base.SuspendLayout();
			_captionLabel.AccessibleDescription = null;
			_captionLabel.AccessibleName = null;
			resources.ApplyResources(_captionLabel, "_captionLabel");
			_captionLabel.Name = "_captionLabel";
			_projectLabel.AccessibleDescription = null;
			_projectLabel.AccessibleName = null;
			resources.ApplyResources(_projectLabel, "_projectLabel");
			_projectLabel.Font = null;
			_projectLabel.Name = "_projectLabel";
			_projectTextBox.AccessibleDescription = null;
			_projectTextBox.AccessibleName = null;
			resources.ApplyResources(_projectTextBox, "_projectTextBox");
			_projectTextBox.BackgroundImage = null;
			_projectTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			_projectTextBox.Font = null;
			_projectTextBox.Name = "_projectTextBox";
			_projectTextBox.ReadOnly = true;
			_locationLabel.AccessibleDescription = null;
			_locationLabel.AccessibleName = null;
			resources.ApplyResources(_locationLabel, "_locationLabel");
			_locationLabel.Font = null;
			_locationLabel.Name = "_locationLabel";
			_locationTextBox.AccessibleDescription = null;
			_locationTextBox.AccessibleName = null;
			resources.ApplyResources(_locationTextBox, "_locationTextBox");
			_locationTextBox.BackgroundImage = null;
			_locationTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			_locationTextBox.Font = null;
			_locationTextBox.Name = "_locationTextBox";
			_locationTextBox.ReadOnly = true;
			_originalDateLabel.AccessibleDescription = null;
			_originalDateLabel.AccessibleName = null;
			resources.ApplyResources(_originalDateLabel, "_originalDateLabel");
			_originalDateLabel.Font = null;
			_originalDateLabel.Name = "_originalDateLabel";
			_originalDateTextBox.AccessibleDescription = null;
			_originalDateTextBox.AccessibleName = null;
			resources.ApplyResources(_originalDateTextBox, "_originalDateTextBox");
			_originalDateTextBox.BackgroundImage = null;
			_originalDateTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			_originalDateTextBox.Font = null;
			_originalDateTextBox.Name = "_originalDateTextBox";
			_originalDateTextBox.ReadOnly = true;
			_backupDateLabel.AccessibleDescription = null;
			_backupDateLabel.AccessibleName = null;
			resources.ApplyResources(_backupDateLabel, "_backupDateLabel");
			_backupDateLabel.Font = null;
			_backupDateLabel.Name = "_backupDateLabel";
			_backupDateTextBox.AccessibleDescription = null;
			_backupDateTextBox.AccessibleName = null;
			resources.ApplyResources(_backupDateTextBox, "_backupDateTextBox");
			_backupDateTextBox.BackgroundImage = null;
			_backupDateTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			_backupDateTextBox.Font = null;
			_backupDateTextBox.Name = "_backupDateTextBox";
			_backupDateTextBox.ReadOnly = true;
			_openBackupFileButton.AccessibleDescription = null;
			_openBackupFileButton.AccessibleName = null;
			resources.ApplyResources(_openBackupFileButton, "_openBackupFileButton");
			_openBackupFileButton.BackgroundImage = null;
			_openBackupFileButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			_openBackupFileButton.Font = null;
			_openBackupFileButton.Name = "_openBackupFileButton";
			_openBackupFileButton.Click += new System.EventHandler(OnOpenBackupFileButtonClick);
			_openOriginalFileButton.AccessibleDescription = null;
			_openOriginalFileButton.AccessibleName = null;
			resources.ApplyResources(_openOriginalFileButton, "_openOriginalFileButton");
			_openOriginalFileButton.BackgroundImage = null;
			_openOriginalFileButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			_openOriginalFileButton.Font = null;
			_openOriginalFileButton.Name = "_openOriginalFileButton";
			_openOriginalFileButton.Click += new System.EventHandler(OnOpenOriginalFileButtonClick);
			_cancelButton.AccessibleDescription = null;
			_cancelButton.AccessibleName = null;
			resources.ApplyResources(_cancelButton, "_cancelButton");
			_cancelButton.BackgroundImage = null;
			_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			_cancelButton.Font = null;
			_cancelButton.Name = "_cancelButton";
			base.AcceptButton = _openBackupFileButton;
			base.AccessibleDescription = null;
			base.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			BackgroundImage = null;
			base.CancelButton = _cancelButton;
			base.Controls.Add(_cancelButton);
			base.Controls.Add(_openOriginalFileButton);
			base.Controls.Add(_openBackupFileButton);
			base.Controls.Add(_backupDateTextBox);
			base.Controls.Add(_backupDateLabel);
			base.Controls.Add(_originalDateTextBox);
			base.Controls.Add(_originalDateLabel);
			base.Controls.Add(_locationTextBox);
			base.Controls.Add(_locationLabel);
			base.Controls.Add(_projectTextBox);
			base.Controls.Add(_projectLabel);
			base.Controls.Add(_captionLabel);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			base.Icon = null;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "AutoSaveBackupDialog";
			base.ShowInTaskbar = false;
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private void OnOpenBackupFileButtonClick(object sender, EventArgs e)
		{
			_bOpenBackup = true;
		}

		private void OnOpenOriginalFileButtonClick(object sender, EventArgs e)
		{
			_bOpenBackup = false;
		}
	}
}
