/*
 * Modal dialog that asks for a project title, company and version, and shows the library name
 * read-only. The OK handler checks the title, the company and the version in that order. On the
 * first failure it shows an error, focuses that field and sets DialogResult to None, so the form
 * stays open. Callers read Title, Company and Version after the dialog closes with OK.
 */
using System;
using System.Drawing;

using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.LibManEditor
{
	#region Documentation reference: "_fenvavel_cmd_open_project.htm"

	#region online.help reference: "core.filecommands.file.chm::/open_project.htm"

	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_cmd_open_project.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.filecommands.file.chm::/open_project.htm")]
	public class ProjectInfoInputDialog : Form
	{
		private string _stTitle = null;
		private string _stCompany = null;
		private IVersion _version = null;
		private Label _titleLabel;
		private TextBox _titleTextBox;
		private Label _versionLabel;
		private TextBox _versionTextBox;
		private Label _companyLabel;
		private TextBox _companyTextBox;
		private Label _explanationLabel;
		private Button _okButton;
		private Button _cancelButton;

		private TextBox _libraryTextBox;
		private Label _libraryLabel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private Container components;

		public ProjectInfoInputDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Call this before showing the dialog; the library box is read-only, so this is the only
		/// way its text is set.
		/// </summary>
		public void Initialize(string stLibrary)
		{
			_libraryTextBox.Text = stLibrary;
		}

		/// <summary>
		/// These values are filled in step by step during validation, so after a failed attempt
		/// Title may be set while Company and Version are still null.
		/// </summary>
		public string Title { get { return this._stTitle; } }
		public string Company { get { return this._stCompany; } }
		public IVersion Version { get { return this._version; } }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ProjectInfoInputDialog));
			this._titleLabel = new Label();
			this._titleTextBox = new TextBox();
			this._versionLabel = new Label();
			this._versionTextBox = new TextBox();
			this._companyLabel = new Label();
			this._companyTextBox = new TextBox();
			this._explanationLabel = new Label();
			this._okButton = new Button();
			this._cancelButton = new Button();
			this._libraryTextBox = new TextBox();
			this._libraryLabel = new Label();
			SuspendLayout();
			// 
			// _titleLabel
			// 
			this._titleLabel.AccessibleDescription = null;
			this._titleLabel.AccessibleName = null;
			resources.ApplyResources(this._titleLabel, "_titleLabel");
			this._titleLabel.Font = null;
			this._titleLabel.Name = "_titleLabel";
			// 
			// _titleTextBox
			// 
			this._titleTextBox.AccessibleDescription = null;
			this._titleTextBox.AccessibleName = null;
			resources.ApplyResources(this._titleTextBox, "_titleTextBox");
			this._titleTextBox.BackgroundImage = null;
			this._titleTextBox.Font = null;
			this._titleTextBox.Name = "_titleTextBox";
			// 
			// _versionLabel
			// 
			this._versionLabel.AccessibleDescription = null;
			this._versionLabel.AccessibleName = null;
			resources.ApplyResources(this._versionLabel, "_versionLabel");
			this._versionLabel.Font = null;
			this._versionLabel.Name = "_versionLabel";
			// 
			// _versionTextBox
			// 
			this._versionTextBox.AccessibleDescription = null;
			this._versionTextBox.AccessibleName = null;
			resources.ApplyResources(this._versionTextBox, "_versionTextBox");
			this._versionTextBox.BackgroundImage = null;
			this._versionTextBox.Font = null;
			this._versionTextBox.Name = "_versionTextBox";
			// 
			// _companyLabel
			// 
			this._companyLabel.AccessibleDescription = null;
			this._companyLabel.AccessibleName = null;
			resources.ApplyResources(this._companyLabel, "_companyLabel");
			this._companyLabel.Font = null;
			this._companyLabel.Name = "_companyLabel";
			// 
			// _companyTextBox
			// 
			this._companyTextBox.AccessibleDescription = null;
			this._companyTextBox.AccessibleName = null;
			resources.ApplyResources(this._companyTextBox, "_companyTextBox");
			this._companyTextBox.BackgroundImage = null;
			this._companyTextBox.Font = null;
			this._companyTextBox.Name = "_companyTextBox";
			// 
			// _explanationLabel
			// 
			this._explanationLabel.AccessibleDescription = null;
			this._explanationLabel.AccessibleName = null;
			resources.ApplyResources(this._explanationLabel, "_explanationLabel");
			this._explanationLabel.Font = null;
			this._explanationLabel.Name = "_explanationLabel";
			// 
			// _okButton
			// 
			this._okButton.AccessibleDescription = null;
			this._okButton.AccessibleName = null;
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.BackgroundImage = null;
			this._okButton.DialogResult = DialogResult.OK;
			this._okButton.Font = null;
			this._okButton.Name = "_okButton";
			this._okButton.Click += new EventHandler(this.OnOkButtonClick);
			// 
			// _cancelButton
			// 
			this._cancelButton.AccessibleDescription = null;
			this._cancelButton.AccessibleName = null;
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.BackgroundImage = null;
			this._cancelButton.DialogResult = DialogResult.Cancel;
			this._cancelButton.Font = null;
			this._cancelButton.Name = "_cancelButton";
			// 
			// _libraryTextBox
			// 
			this._libraryTextBox.AccessibleDescription = null;
			this._libraryTextBox.AccessibleName = null;
			resources.ApplyResources(this._libraryTextBox, "_libraryTextBox");
			this._libraryTextBox.BackgroundImage = null;
			this._libraryTextBox.Font = null;
			this._libraryTextBox.Name = "_libraryTextBox";
			this._libraryTextBox.ReadOnly = true;
			// 
			// _libraryLabel
			// 
			this._libraryLabel.AccessibleDescription = null;
			this._libraryLabel.AccessibleName = null;
			resources.ApplyResources(this._libraryLabel, "_libraryLabel");
			this._libraryLabel.Font = null;
			this._libraryLabel.Name = "_libraryLabel";
			// 
			// ProjectInfoInputDialog
			// 
			this.AcceptButton = this._okButton;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._libraryLabel);
			this.Controls.Add(this._libraryTextBox);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._explanationLabel);
			this.Controls.Add(this._companyTextBox);
			this.Controls.Add(this._versionTextBox);
			this.Controls.Add(this._titleTextBox);
			this.Controls.Add(this._companyLabel);
			this.Controls.Add(this._versionLabel);
			this.Controls.Add(this._titleLabel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Icon = null;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProjectInfoInputDialog";
			this.ShowInTaskbar = false;
			ResumeLayout(false);
			PerformLayout();
		}
		#endregion

		private void OnOkButtonClick(object sender, EventArgs e)
		{
			// Trimming first means a title of only spaces counts as empty.
			this._stTitle = this._titleTextBox.Text.Trim();
			if (this._stTitle.Length == 0)
			{
				string stMsg = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PleaseEnterTitle");
				APEnvironment.Engine.MessageService.Error(stMsg);
				this._titleTextBox.Focus();
				// None overrides the OK button's own DialogResult and keeps the form open for
				// correction.
				DialogResult = DialogResult.None;
				return;
			}

			this._stCompany = this._companyTextBox.Text.Trim();
			if (this._stCompany.Length == 0)
			{
				string stMsg = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PleaseEnterCompany");
				APEnvironment.Engine.MessageService.Error(stMsg);
				this._companyTextBox.Focus();
				DialogResult = DialogResult.None;
				return;
			}

			try
			{
				// System.Version throws on text such as "1", "" or "a.b", because it needs at
				// least major.minor; "1.2" parses, with Build and Revision set to -1.
				Version version = new Version(this._versionTextBox.Text);
				this._version = APEnvironment.CreateVersionImpl();
				// The project information's version is set whole; missing parts (-1) count as 0.
				this._version.FromVersion(new Version(Math.Max(0, version.Major), Math.Max(0, version.Minor),
					Math.Max(0, version.Build), Math.Max(0, version.Revision)));
			}
			catch
			{
				// Any exception in the try block, whether from parsing or from the version object,
				// ends up with this same message.
				string stMsg = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PleaseEnterVersion");
				APEnvironment.Engine.MessageService.Error(stMsg);
				this._versionTextBox.Focus();
				DialogResult = DialogResult.None;
				return;
			}

			DialogResult = DialogResult.OK;
		}
	}

	#endregion

	#endregion
}
