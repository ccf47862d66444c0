using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// This dialog is used for configuring the device repositories
	/// </summary>
	[AssociatedOnlineHelpTopic("ELREVIA.chm::/_fenvavel_cmd_device_repository.htm")]
	public class EditRepositoryLocationDialog : Form
	{
		/// <summary>
		/// The entry being edited. It is excluded from the duplicate checks by reference, so
		/// keeping its own name or location is allowed.
		/// </summary>
		private IRepositorySource _repository;

		private string _stLocation;
		private string _stName;
		/// <summary>
		/// False until OnLoad has filled both text boxes. Setting the location text fires
		/// TextChanged before the name box is filled, and without this guard _stName would be
		/// overwritten with an empty string.
		/// </summary>
		private bool _bLoaded;

		private System.Windows.Forms.Button _locationBrowseButton;
		private System.Windows.Forms.TextBox _nameTextBox;
		private System.Windows.Forms.TextBox _locationTextBox;
		private System.Windows.Forms.Label _nameLabel;
		private System.Windows.Forms.Label _locationLabel;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.FolderBrowserDialog _folderBrowserDialog;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private readonly System.ComponentModel.Container components;

		/// <summary>
		/// Constructor of this dialog
		/// </summary>
		public EditRepositoryLocationDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initializes this dialog
		/// </summary>
		/// <param name="repository">Device repository</param>
		public void Initialize(IRepositorySource repository)
		{
			if (repository != null)
			{
				_stLocation = repository.LocationUrl;
				_stName = repository.RepositoryName;
			}
			else
			{
				// A null repository means a new entry, so both fields start empty.
				_stLocation = string.Empty;
				_stName = string.Empty;
			}

			_repository = repository;
		}

		/// <summary>
		/// Gets repository location URL configured on this dialog
		/// </summary>
		public string ReposLocation
		{
			get { return _stLocation; }
		}

		/// <summary>
		/// Gets repository name configured on this dialog
		/// </summary>
		public string ReposName
		{
			get { return _stName; }
		}

		#region private helpers
		/// <summary>
		/// Handles load event by initializing data fields with repository data
		/// </summary>
		/// <param name="e">Event arguments</param>
		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);

            _locationTextBox.Text = _stLocation;
            _nameTextBox.Text = _stName;

			// This is set only after both boxes hold their values, so the first validation sees
			// the real data.
			_bLoaded = true;
			this.UpdateControlStates();
		}

		/// <summary>
		/// Updates the control states depending on the repository data fields
		/// </summary>
		private void UpdateControlStates()
		{
			if (!_bLoaded)
			{
				return;
			}

			bool bIsAbsoluteLocationPath;
			// ReposLocation and ReposName are refreshed on every edit. After OK, they hold the
			// normalized location and the trimmed name.
			_stLocation = Common.NormalizePath(_locationTextBox.Text, out bIsAbsoluteLocationPath);
			_stName = _nameTextBox.Text.Trim();

			// The location must be non-empty and absolute. A relative path leaves OK disabled.
			bool bValid = ((_stLocation != null) && (_stLocation.Length > 0) && bIsAbsoluteLocationPath);
			bool bNameEntered = ((_stName != null) && (_stName.Length > 0));

			IRepositorySource existingReposByLocation = this.FindRepositoryByLocation(_stLocation);
			IRepositorySource existingReposByName = this.FindRepositoryByName(_stName);

			bool bLocationAlreadyExists = ((existingReposByLocation != null) && (existingReposByLocation != _repository));
			bool bNameAlreadyExists = ((existingReposByName != null) && (existingReposByName != _repository));

			// OK also stays disabled when another source already uses the same location or name,
			// ignoring case.
			_okButton.Enabled = bValid && bNameEntered && !bLocationAlreadyExists && !bNameAlreadyExists;
		}

		/// <summary>
		/// Tries to find a device repository with the given location URL
		/// </summary>
		/// <param name="stLocation">Location URL of a repository we search for</param>
		/// <returns>Device repository if one with the given location URL exists; null otherwise</returns>
		private IRepositorySource FindRepositoryByLocation(string stLocation)
		{
			// Each source is cast to IRepositorySource by the foreach loop. The first match wins.
			IEnumerable repDb = APEnvironment.DeviceRepository.Sources;
			foreach (IRepositorySource repDescr in repDb)
			{
				// Both sides are normalized before comparing, so differently written forms of the
				// same path can still match.
				if (String.Compare(Common.NormalizePath(stLocation),
					Common.NormalizePath(repDescr.LocationUrl), StringComparison.OrdinalIgnoreCase) == 0)
				{
					return repDescr;
				}
			}

			return null;
		}

		/// <summary>
		/// Tries to find a device repository with the given name
		/// </summary>
		/// <param name="stName">Name of a repository we search for</param>
		/// <returns>Device repository if one with the given name exists; null otherwise</returns>
		private IRepositorySource FindRepositoryByName(string stName)
		{
			IEnumerable repDb = APEnvironment.DeviceRepository.Sources;
			foreach (IRepositorySource repDescr in repDb)
			{
				// Both names are trimmed and compared ignoring case, so " Lib " and "lib" count as
				// duplicates.
				if (String.Compare(stName.Trim(), repDescr.RepositoryName.Trim(), StringComparison.OrdinalIgnoreCase) == 0)
				{
					return repDescr;
				}
			}

			return null;
		}
		#endregion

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
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditRepositoryLocationDialog));
			_locationBrowseButton = new System.Windows.Forms.Button();
			_nameTextBox = new System.Windows.Forms.TextBox();
			_locationTextBox = new System.Windows.Forms.TextBox();
			_nameLabel = new System.Windows.Forms.Label();
			_locationLabel = new System.Windows.Forms.Label();
			_okButton = new System.Windows.Forms.Button();
			_cancelButton = new System.Windows.Forms.Button();
			_folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.SuspendLayout();
			// 
			// _locationBrowseButton
			// 
			_locationBrowseButton.AccessibleDescription = null;
			_locationBrowseButton.AccessibleName = null;
			resources.ApplyResources(_locationBrowseButton, "_locationBrowseButton");
			_locationBrowseButton.BackgroundImage = null;
			_locationBrowseButton.Font = null;
			_locationBrowseButton.Name = "_locationBrowseButton";
			_locationBrowseButton.Click += new System.EventHandler(OnLocationBrowseButtonClick);
			// 
			// _nameTextBox
			//             
			_nameTextBox.AccessibleDescription = null;
			_nameTextBox.AccessibleName = null;
			resources.ApplyResources(_nameTextBox, "_nameTextBox");
			_nameTextBox.BackgroundImage = null;
			_nameTextBox.Font = null;
			_nameTextBox.Name = "_nameTextBox";
			_nameTextBox.TextChanged += new System.EventHandler(OnNameTextBoxTextChanged);
			// 
			// _locationTextBox
			// 
			_locationTextBox.AccessibleDescription = null;
			_locationTextBox.AccessibleName = null;
			resources.ApplyResources(_locationTextBox, "_locationTextBox");
			_locationTextBox.BackgroundImage = null;
			_locationTextBox.Font = null;
			_locationTextBox.Name = "_locationTextBox";
			_locationTextBox.TextChanged += new System.EventHandler(OnLocationTextBoxTextChanged);
			// 
			// _nameLabel
			// 
			_nameLabel.AccessibleDescription = null;
			_nameLabel.AccessibleName = null;
			resources.ApplyResources(_nameLabel, "_nameLabel");
			_nameLabel.Font = null;
			_nameLabel.Name = "_nameLabel";
			// 
			// _locationLabel
			// 
			_locationLabel.AccessibleDescription = null;
			_locationLabel.AccessibleName = null;
			resources.ApplyResources(_locationLabel, "_locationLabel");
			_locationLabel.Font = null;
			_locationLabel.Name = "_locationLabel";
			// 
			// _okButton
			// 
			_okButton.AccessibleDescription = null;
			_okButton.AccessibleName = null;
			resources.ApplyResources(_okButton, "_okButton");
			_okButton.BackgroundImage = null;
			_okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			_okButton.Font = null;
			_okButton.Name = "_okButton";
			// 
			// _cancelButton
			// 
			_cancelButton.AccessibleDescription = null;
			_cancelButton.AccessibleName = null;
			resources.ApplyResources(_cancelButton, "_cancelButton");
			_cancelButton.BackgroundImage = null;
			_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			_cancelButton.Font = null;
			_cancelButton.Name = "_cancelButton";
			// 
			// _folderBrowserDialog
			// 
			resources.ApplyResources(_folderBrowserDialog, "_folderBrowserDialog");
			// 
			// EditRepositoryLocationDialog
			// 
			this.AcceptButton = _okButton;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.CancelButton = _cancelButton;
			this.Controls.Add(_cancelButton);
			this.Controls.Add(_okButton);
			this.Controls.Add(_locationBrowseButton);
			this.Controls.Add(_nameTextBox);
			this.Controls.Add(_locationTextBox);
			this.Controls.Add(_nameLabel);
			this.Controls.Add(_locationLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = null;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditRepositoryLocationDialog";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region event handlers
		private void OnLocationTextBoxTextChanged(object sender, System.EventArgs e)
		{
			this.UpdateControlStates();
		}

		private void OnNameTextBoxTextChanged(object sender, System.EventArgs e)
		{
			this.UpdateControlStates();
		}

		private void OnLocationBrowseButtonClick(object sender, System.EventArgs e)
		{
			// The browser starts at the folder currently typed in the text box.
			_folderBrowserDialog.SelectedPath = _locationTextBox.Text;
			if (_folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
			{
				// Setting the text fires TextChanged, which runs the validation again.
				_locationTextBox.Text = _folderBrowserDialog.SelectedPath;
			}
		}
		#endregion
	}
}
