/*
 * Shows a modal form for entering a library repository's name and root folder, either to edit an
 * existing repository or, when none is passed, starting from empty fields. Every text change
 * re-runs one validation step that stores the normalized path and trimmed name, and enables OK
 * only if both are usable and neither clashes with another entry in the existing-repository list.
 * Test automation drives the same text boxes and closes the form through the same dialog result,
 * and it throws once its disposed flag has been set. ReposLocation and ReposName return the values
 * from the last validation.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LibManEditor.TestAutomation.RepositoryLocation;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.LibManEditor
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_library_repository.htm")]
    [AssociatedOnlineHelpTopic("core.LibManObject.Installation.chm::/library_repository.htm")]
    public class EditRepositoryLocationDialog : System.Windows.Forms.Form, ILibraryRepositoryLocationProcessingLogicTestAutomationSupport, ILibraryRepositoryLocationUserInteractions
    {
        #region fields

        readonly IEnumerable<IManagedLibraryRepository6> _existingRepositories;
        readonly IManagedLibraryRepository6 _repository;
        /// <summary>
        /// Hold the repository's values from construction until OnLoad, then the normalized path
        /// and trimmed name from each later validation.
        /// </summary>
        string _stLocation;
        string _stName;
        /// <summary>
        /// Stays false until OnLoad has copied both fields into the text boxes; validation is a
        /// no-op until then.
        /// </summary>
        bool _bLoaded;

        private System.Windows.Forms.Button _locationBrowseButton;
        private System.Windows.Forms.TextBox _nameTextBox;
        private System.Windows.Forms.TextBox _locationTextBox;
        private System.Windows.Forms.Label _nameLabel;
        private System.Windows.Forms.Label _locationLabel;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.FolderBrowserDialog _folderBrowserDialog;
        private System.ComponentModel.Container components;

        #endregion

        [Obsolete("Do not use this constructor directly. Use APEnvironment.LibraryManagerTestAutomationSupport.CreateManagedEditRepositoryLocationsDialog instead")]
        public EditRepositoryLocationDialog(IEnumerable<IManagedLibraryRepository6> existingRepositories, IManagedLibraryRepository6 repository)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // A null repository means a new entry: both fields start empty, and no existing
            // repository is exempt from the clash checks.
            if (repository != null)
            {
                _stLocation = repository.RootFolder;
                _stName = repository.Name;
            }
            else
            {
                _stLocation = string.Empty;
                _stName = string.Empty;
            }
            _repository = repository;
            // Enumerated twice on every validation, once by path and once by name.
            _existingRepositories = existingRepositories;
        }

        public string ReposLocation { get { return _stLocation; } }
        public string ReposName { get { return _stName; } }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            // Setting the text raises TextChanged. Without the _bLoaded guard, validation would
            // then read the still empty name box and overwrite _stName before the next line copies
            // it in.
            _locationTextBox.Text = _stLocation;
            _nameTextBox.Text = _stName;

            _bLoaded = true;
            // Runs once explicitly, so the OK button is already correct for the initial values
            // before any typing.
            UpdateControlStates();
        }

        private void UpdateControlStates()
        {
            if (!_bLoaded)
            {
                return;
            }

            bool isValidPath;
            // The path is accepted only if this normalization reports it valid and it is
            // non-empty.
            _stLocation = Common.NormalizePath(_locationTextBox.Text, out isValidPath);
            _stName = _nameTextBox.Text.Trim();

            bool isPathValid = _stLocation != null && _stLocation.Length > 0 && isValidPath;
            bool isNameValid = _stName != null && _stName.Length > 0;

            IManagedLibraryRepository6 repoByExistingPath = FindRepositoryByLocation(_stLocation);
            IManagedLibraryRepository6 repoByExistingName = FindRepositoryByName(_stName);
            // The repository being edited is compared by reference, so keeping its own path or
            // name is not a clash. For a new entry, any match is a clash.
            bool samePathInOtherRepo = (repoByExistingPath != null && repoByExistingPath != _repository);
            bool sameNameInOtherRepo = (repoByExistingName != null && repoByExistingName != _repository);

            _okButton.Enabled = ((isPathValid && isNameValid) &&
                (!samePathInOtherRepo && !sameNameInOtherRepo));
        }

        private IManagedLibraryRepository6 FindRepositoryByLocation(string stLocation)
        {
            // Both sides are normalized and compared case-insensitively, so the stored root folder
            // and the typed text only need to agree after normalization.
            string normalizedLocation = Common.NormalizePath(stLocation);
            return _existingRepositories.FirstOrDefault(repo => 
                String.Equals(normalizedLocation, Common.NormalizePath(repo.RootFolder), StringComparison.OrdinalIgnoreCase));
        }

        private IManagedLibraryRepository6 FindRepositoryByName(string stName)
        {
            // Both names are trimmed and compared case-insensitively, so " lib " clashes with an
            // existing "Lib".
            string normalizedName = stName.Trim();
            return _existingRepositories.FirstOrDefault(repo =>
                String.Equals(normalizedName, repo.Name.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditRepositoryLocationDialog));
            this._locationBrowseButton = new System.Windows.Forms.Button();
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this._locationTextBox = new System.Windows.Forms.TextBox();
            this._nameLabel = new System.Windows.Forms.Label();
            this._locationLabel = new System.Windows.Forms.Label();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.SuspendLayout();
            // 
            // _locationBrowseButton
            // 
            this._locationBrowseButton.AccessibleDescription = null;
            this._locationBrowseButton.AccessibleName = null;
            resources.ApplyResources(this._locationBrowseButton, "_locationBrowseButton");
            this._locationBrowseButton.BackgroundImage = null;
            this._locationBrowseButton.Font = null;
            this._locationBrowseButton.Name = "_locationBrowseButton";
            this._locationBrowseButton.Click += new System.EventHandler(this.OnLocationBrowseButtonClick);
            // 
            // _nameTextBox
            // 
            this._nameTextBox.AccessibleDescription = null;
            this._nameTextBox.AccessibleName = null;
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.BackgroundImage = null;
            this._nameTextBox.Font = null;
            this._nameTextBox.Name = "_nameTextBox";
            this._nameTextBox.TextChanged += new System.EventHandler(this.OnNameTextBoxTextChanged);
            // 
            // _locationTextBox
            // 
            this._locationTextBox.AccessibleDescription = null;
            this._locationTextBox.AccessibleName = null;
            resources.ApplyResources(this._locationTextBox, "_locationTextBox");
            this._locationTextBox.BackgroundImage = null;
            this._locationTextBox.Font = null;
            this._locationTextBox.Name = "_locationTextBox";
            this._locationTextBox.TextChanged += new System.EventHandler(this.OnLocationTextBoxTextChanged);
            // 
            // _nameLabel
            // 
            this._nameLabel.AccessibleDescription = null;
            this._nameLabel.AccessibleName = null;
            resources.ApplyResources(this._nameLabel, "_nameLabel");
            this._nameLabel.Font = null;
            this._nameLabel.Name = "_nameLabel";
            // 
            // _locationLabel
            // 
            this._locationLabel.AccessibleDescription = null;
            this._locationLabel.AccessibleName = null;
            resources.ApplyResources(this._locationLabel, "_locationLabel");
            this._locationLabel.Font = null;
            this._locationLabel.Name = "_locationLabel";
            // 
            // _okButton
            // 
            this._okButton.AccessibleDescription = null;
            this._okButton.AccessibleName = null;
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.BackgroundImage = null;
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Font = null;
            this._okButton.Name = "_okButton";
            // 
            // _cancelButton
            // 
            this._cancelButton.AccessibleDescription = null;
            this._cancelButton.AccessibleName = null;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.BackgroundImage = null;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Font = null;
            this._cancelButton.Name = "_cancelButton";
            // 
            // _folderBrowserDialog
            // 
            resources.ApplyResources(this._folderBrowserDialog, "_folderBrowserDialog");
            // 
            // EditRepositoryLocationDialog
            // 
            this.AcceptButton = this._okButton;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._locationBrowseButton);
            this.Controls.Add(this._nameTextBox);
            this.Controls.Add(this._locationTextBox);
            this.Controls.Add(this._nameLabel);
            this.Controls.Add(this._locationLabel);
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

        private void OnLocationTextBoxTextChanged(object sender, System.EventArgs e)
        {
            UpdateControlStates();
        }

        private void OnNameTextBoxTextChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void OnLocationBrowseButtonClick(object sender, EventArgs e)
        {
            // Starts the folder browser at the typed path. Only an OK result writes back, which
            // fires TextChanged and revalidates.
            _folderBrowserDialog.SelectedPath = _locationTextBox.Text;
            if(_folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
            {
                _locationTextBox.Text = _folderBrowserDialog.SelectedPath;
            }
        }

        public void RepositoryLocationChanged(string stLocation)
        {
            CheckForDisposed();

            // Goes through the text box, so validation runs just as it does for typing.
            _locationTextBox.Text = stLocation;
        }

        public void RepositoryNameChanged(string stName)
        {
            CheckForDisposed();

            _nameTextBox.Text = stName;
        }

        public void ApplyChanges()
        {
            CheckForDisposed();

            // Closes with OK. Callers then read ReposLocation and ReposName, which hold the last
            // validated values.
            DialogResult = DialogResult.OK;
            Close();
        }

        public void Cancel()
        {
            CheckForDisposed();

            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void CheckForDisposed()
        {
            if (IsTestAutomationSupportDisposed)
            {
                throw new LibManAutotestException("ILibraryRepositoryLocationProcessingLogicTestAutomationSupport has been already disposed");
            }
        }

        /// <summary>
        /// Once true, every automation entry point throws through CheckForDisposed.
        /// </summary>
        internal bool IsTestAutomationSupportDisposed { get; set; }
    }
}
