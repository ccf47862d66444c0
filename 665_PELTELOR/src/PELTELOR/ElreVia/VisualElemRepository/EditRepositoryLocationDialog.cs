/*
 * Provides a dialog for entering the name and folder of a visual element repository source, either
 * for an existing source or, when none is given, for a new one. Initialize seeds the cached name
 * and location before the form is shown, and OnLoad copies them into the text boxes. After that,
 * every text change runs UpdateControlStates. It re-reads and normalizes both fields, writes them
 * back into the cached values that ReposLocation and ReposName expose, and enables OK only when
 * the input is valid, short enough and not already used by another registered source. The browse
 * button writes the chosen folder into the location box, which triggers the same validation.
 */
using System;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_visual_element_repository.htm")]
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/Visual_Element_Repository.htm")]
    [AssociatedOnlineHelpTopic("core.VisualElemRepository.Installation.chm::/Visual_Element_Repository.htm")]
    public class EditRepositoryLocationDialog : Form
    {
        /// <summary>
        /// The source being edited, or null for a new one; a lookup that finds this same source
        /// still counts as unique, so an edit that keeps its own name or folder stays acceptable.
        /// </summary>
        private IRepositorySource _repository;
        private string _stLocation=null;
        private string _stName=null;
        /// <summary>
        /// Stays false until OnLoad has filled both text boxes; without it, the TextChanged raised
        /// by filling the location box would overwrite _stName from the still unfilled name box
        /// before OnLoad copies it.
        /// </summary>
        private bool _bLoaded = false;
        private Button _locationBrowseButton;
        private TextBox _nameTextBox;
        private TextBox _locationTextBox;
        private Label _nameLabel;
        private Label _locationLabel;
        private Button _okButton;
        private Button _cancelButton;
        private FolderBrowserDialog _folderBrowserDialog;
        private ErrorProvider _errProvider;
        private System.ComponentModel.IContainer components;

        /// <summary>Konstruktor.</summary>
        public EditRepositoryLocationDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Call before showing the dialog; a null repository means a new entry, so both cached
        /// values start empty.
        /// </summary>
        public void Initialize(IRepositorySource repository)
        {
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
        }

        /// <summary>
        /// After the dialog closes, this holds the normalized path from the last
        /// UpdateControlStates run, or the Initialize value if the text never changed.
        /// </summary>
        public string ReposLocation
        {
            get {return _stLocation;}
        }

        public string ReposName
        {
            get {return _stName;}
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _locationTextBox.Text = _stLocation;
            _nameTextBox.Text = _stName;

            _bLoaded = true;
            UpdateControlStates();
        }

        /// <summary>
        /// Recomputes the cached values from the text boxes and derives the OK button state from
        /// five conditions that must all hold.
        /// </summary>
        private void UpdateControlStates()
        {
            // Skip updates until the dialog has been loaded
            if (!_bLoaded)
                return;

            bool bAllowed;
            _stLocation = Utilities.NormalizePath(_locationTextBox.Text, out bAllowed);
            _stName = _nameTextBox.Text.Trim();

            // The location counts as filled only when it is non-empty and NormalizePath also
            // reports it as allowed.
            bool bFilled = _stLocation != null && _stLocation.Length > 0 && bAllowed;
            bool bValidName = _stName != null && _stName.Length > 0 && Utilities.IsValidIdentifier(_stName);

            // Check if the path name is too long, 
            // so that file services won't be able to handle it.
            bool bPathLengthOk = true;
            if (bFilled && bValidName)
            {
                // Builds the longest file path the source would use, for example folder "C:\Repos"
                // and name "Lib" give "C:\Repos\Lib.app", which must stay under 250 characters.
                bPathLengthOk = Path.ChangeExtension(
                    Path.Combine(_stLocation, _stName), "app").Length < 250;
            }
            // The error is cleared first so that the icon disappears once the path is short enough
            // again.
            _errProvider.SetError(_locationTextBox, null);
            if (!bPathLengthOk)
            {
                _errProvider.SetError(_locationTextBox, Strings.RepositoryPathTooLong);
            }

            IRepositorySource foundRepositoryByLocation = FindRepositoryByLocation(_stLocation);
            IRepositorySource foundRepositoryByName = FindRepositoryByName(_stName);

            bool bUniqueLocation = foundRepositoryByLocation == null || foundRepositoryByLocation == _repository;
            bool bUniqueName = foundRepositoryByName == null || foundRepositoryByName == _repository;

            _okButton.Enabled = bFilled && bValidName && bPathLengthOk && bUniqueLocation && bUniqueName;
        }

        // Tries to find a visual element repository by its location and 
        // returns that or null if not found
        private IRepositorySource FindRepositoryByLocation(string stLocation)
        {
            // Both sides are normalized and compared ignoring case, so two spellings of the same
            // folder match.
            foreach (IRepositorySource repository in APEnvironment.VisualElementRepository.Sources)
            {
                if (string.Compare(
                    Utilities.NormalizePath(stLocation), 
                    Utilities.NormalizePath(repository.RootFolder), 
                    StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return repository;
                }
            }

            return null;
        }

        // Tries to find a visual element repository by its name and 
        // returns that or null if not found
        private IRepositorySource FindRepositoryByName(string stName)
        {
            // Both names are trimmed and compared ignoring case, so "Lib " matches an existing
            // "lib".
            foreach (IRepositorySource repository in APEnvironment.VisualElementRepository.Sources)
            {
                if (string.Compare(
                    stName.Trim(),
                    repository.Name.Trim(),
                    StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return repository;
                }   
            }
            
            return null;
        }

        #region Klassencode

        /// <summary>Ressourcen freigeben.</summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>Designer-Unterstützung - Diese Methode nicht mit Code-Editierer ändern</summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditRepositoryLocationDialog));
			this._locationBrowseButton = new System.Windows.Forms.Button();
			this._nameTextBox = new System.Windows.Forms.TextBox();
			this._locationTextBox = new System.Windows.Forms.TextBox();
			this._nameLabel = new System.Windows.Forms.Label();
			this._locationLabel = new System.Windows.Forms.Label();
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this._errProvider = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this._errProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _locationBrowseButton
			// 
			this._locationBrowseButton.AccessibleDescription = null;
			this._locationBrowseButton.AccessibleName = null;
			resources.ApplyResources(this._locationBrowseButton, "_locationBrowseButton");
			this._locationBrowseButton.BackgroundImage = null;
			this._errProvider.SetError(this._locationBrowseButton, resources.GetString("_locationBrowseButton.Error"));
			this._locationBrowseButton.Font = null;
			this._errProvider.SetIconAlignment(this._locationBrowseButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_locationBrowseButton.IconAlignment"))));
			this._errProvider.SetIconPadding(this._locationBrowseButton, ((int)(resources.GetObject("_locationBrowseButton.IconPadding"))));
			this._locationBrowseButton.Name = "_locationBrowseButton";
			this._locationBrowseButton.Click += new System.EventHandler(this.OnLocationBrowseButtonClick);
			// 
			// _nameTextBox
			// 
			this._nameTextBox.AccessibleDescription = null;
			this._nameTextBox.AccessibleName = null;
			resources.ApplyResources(this._nameTextBox, "_nameTextBox");
			this._nameTextBox.BackgroundImage = null;
			this._errProvider.SetError(this._nameTextBox, resources.GetString("_nameTextBox.Error"));
			this._nameTextBox.Font = null;
			this._errProvider.SetIconAlignment(this._nameTextBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_nameTextBox.IconAlignment"))));
			this._errProvider.SetIconPadding(this._nameTextBox, ((int)(resources.GetObject("_nameTextBox.IconPadding"))));
			this._nameTextBox.TextChanged += new System.EventHandler(this.OnNameTextBoxTextChanged);
			// 
			// _locationTextBox
			// 
			this._locationTextBox.AccessibleDescription = null;
			this._locationTextBox.AccessibleName = null;
			resources.ApplyResources(this._locationTextBox, "_locationTextBox");
			this._locationTextBox.BackgroundImage = null;
			this._errProvider.SetError(this._locationTextBox, resources.GetString("_locationTextBox.Error"));
			this._locationTextBox.Font = null;
			this._errProvider.SetIconAlignment(this._locationTextBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_locationTextBox.IconAlignment"))));
			this._errProvider.SetIconPadding(this._locationTextBox, ((int)(resources.GetObject("_locationTextBox.IconPadding"))));
			this._locationTextBox.TextChanged += new System.EventHandler(this.OnLocationTextBoxTextChanged);
			// 
			// _nameLabel
			// 
			this._nameLabel.AccessibleDescription = null;
			this._nameLabel.AccessibleName = null;
			resources.ApplyResources(this._nameLabel, "_nameLabel");
			this._errProvider.SetError(this._nameLabel, resources.GetString("_nameLabel.Error"));
			this._nameLabel.Font = null;
			this._errProvider.SetIconAlignment(this._nameLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_nameLabel.IconAlignment"))));
			this._errProvider.SetIconPadding(this._nameLabel, ((int)(resources.GetObject("_nameLabel.IconPadding"))));
			// 
			// _locationLabel
			// 
			this._locationLabel.AccessibleDescription = null;
			this._locationLabel.AccessibleName = null;
			resources.ApplyResources(this._locationLabel, "_locationLabel");
			this._errProvider.SetError(this._locationLabel, resources.GetString("_locationLabel.Error"));
			this._locationLabel.Font = null;
			this._errProvider.SetIconAlignment(this._locationLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_locationLabel.IconAlignment"))));
			this._errProvider.SetIconPadding(this._locationLabel, ((int)(resources.GetObject("_locationLabel.IconPadding"))));
			// 
			// _okButton
			// 
			this._okButton.AccessibleDescription = null;
			this._okButton.AccessibleName = null;
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.BackgroundImage = null;
			this._errProvider.SetError(this._okButton, resources.GetString("_okButton.Error"));
			this._okButton.Font = null;
			this._errProvider.SetIconAlignment(this._okButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_okButton.IconAlignment"))));
			this._errProvider.SetIconPadding(this._okButton, ((int)(resources.GetObject("_okButton.IconPadding"))));
			// 
			// _cancelButton
			// 
			this._cancelButton.AccessibleDescription = null;
			this._cancelButton.AccessibleName = null;
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.BackgroundImage = null;
			this._errProvider.SetError(this._cancelButton, resources.GetString("_cancelButton.Error"));
			this._cancelButton.Font = null;
			this._errProvider.SetIconAlignment(this._cancelButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_cancelButton.IconAlignment"))));
			this._errProvider.SetIconPadding(this._cancelButton, ((int)(resources.GetObject("_cancelButton.IconPadding"))));
			// 
			// _folderBrowserDialog
			// 
			resources.ApplyResources(this._folderBrowserDialog, "_folderBrowserDialog");
			// 
			// _errProvider
			// 
			this._errProvider.ContainerControl = this;
			resources.ApplyResources(this._errProvider, "_errProvider");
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
			this.Icon = null;
			((System.ComponentModel.ISupportInitialize)(this._errProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
        }

        private void OnLocationTextBoxTextChanged(object sender, System.EventArgs e)
        {
            UpdateControlStates();
        }

        private void OnNameTextBoxTextChanged(object sender, System.EventArgs e)
        {
            UpdateControlStates();
        }

        private void OnLocationBrowseButtonClick(object sender, System.EventArgs e)
        {
            // The picker starts at the typed path; setting Text after OK raises TextChanged, which
            // revalidates the dialog.
            _folderBrowserDialog.SelectedPath = _locationTextBox.Text;
            if (_folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
                _locationTextBox.Text = _folderBrowserDialog.SelectedPath;
        }

        #endregion
    }
}
