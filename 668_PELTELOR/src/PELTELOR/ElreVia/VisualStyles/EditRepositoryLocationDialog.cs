/*
 * Modal form for entering a repository source's folder and name, used both to create a source and
 * to edit one. Initialize must run before the form is shown: it stores the source and seeds
 * _stLocation and _stName, which OnLoad copies into the text boxes. After load, every text change,
 * including one made through the browse button, goes through UpdateControlStates. That method
 * rewrites both fields from the boxes and enables OK only when the path is valid, the name is a
 * valid identifier, and neither clashes with another source in Repository.Singleton.Sources.
 * Callers read the result through ReposLocation and ReposName.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.VisualStyles
{
    [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_install_style.htm")]
    public class EditRepositoryLocationDialog : Form
    {
        private IRepositorySource _repository;
        private string _stLocation;
        private string _stName;
        /// <summary>
        /// Stays false until OnLoad has filled both text boxes, so UpdateControlStates ignores the
        /// TextChanged events those assignments raise.
        /// </summary>
        private bool _bLoaded;

        public EditRepositoryLocationDialog()
        {
            InitializeComponent();
        }

        /// <param name="repository">Source to be edited; or NULL if new repository should be created.</param>
        public void Initialize(IRepositorySource repository)
        {
            // A null repository means a new source. Both fields start empty, and in
            // UpdateControlStates any existing source with the same location or name counts as a
            // clash.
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
        /// These hold the normalized path and trimmed name from the last UpdateControlStates run,
        /// not the raw box text; before load they still hold the Initialize values.
        /// </summary>
        public string ReposLocation { get { return _stLocation; } }
        public string ReposName { get { return _stName; } }

        #region Form overrides

        /// <inheritdoc/>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _locationTextBox.Text = _stLocation;
            _nameTextBox.Text = _stName;

            // Set only after both boxes are filled. If validation ran when the location text was
            // set, it would read the still empty name box and overwrite _stName with an empty
            // string before the name box is filled from it.
            _bLoaded = true;
            UpdateControlStates();
        }

        #endregion

        private void UpdateControlStates()
        {
            if (!_bLoaded)
            {
                return;
            }

            bool bValidPath;
            // The path is normalized with false here but with true when compared in
            // FindRepositoryByLocation; bValidPath comes back from NormalizePath and gates the
            // location check below.
            _stLocation = Utilities.NormalizePath(_locationTextBox.Text, false, out bValidPath);
            _stName = _nameTextBox.Text.Trim();

            bool bLocationNonEmpty = (!string.IsNullOrEmpty(_stLocation)) && bValidPath;
            bool bNameNonEmpty = (!string.IsNullOrEmpty(_stName)) && Utilities.IsValidIdentifier(_stName);
            var similarByLocation = FindRepositoryByLocation(_stLocation);
            var similarByName = FindRepositoryByName(_stName);
            // A match on the edited source itself is not a clash. For example, editing a source
            // named Lib and keeping that name finds the same object, so ReferenceEquals clears it.
            // With a null _repository, every match blocks OK.
            bool bAlreadyExists = (similarByLocation != null) && (!ReferenceEquals(similarByLocation, _repository));
            bool bNameNotUnique = (similarByName != null) && (!ReferenceEquals(similarByName, _repository));

            _okButton.Enabled = bLocationNonEmpty && bNameNonEmpty && !bAlreadyExists && !bNameNotUnique;
        }

        private IRepositorySource FindRepositoryByLocation(string stLocation)
        {
            // The input and each RootFolder both go through NormalizePath with true before the
            // string equality test, and the first matching source is returned.
            var stNormalisedLocation = Utilities.NormalizePath(stLocation, true);
            foreach (var source in Repository.Singleton.Sources)
            {
                if (stNormalisedLocation == Utilities.NormalizePath(source.RootFolder, true))
                {
                    return source;
                }
            }
            return null;
        }

        private IRepositorySource FindRepositoryByName(string stName)
        {
            foreach (var source in Repository.Singleton.Sources)
            {
                // Names match after trimming both sides and ignoring case with ordinal rules, so "
                // lib" and "Lib" count as the same; the first match is returned.
                if (String.Compare(stName.Trim(), source.Name.Trim(), StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return source;
                }
            }
            return null;
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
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
            resources.ApplyResources(this._locationBrowseButton, "_locationBrowseButton");
            this._locationBrowseButton.Name = "_locationBrowseButton";
            this._locationBrowseButton.Click += new System.EventHandler(this.OnLocationBrowseButtonClick);
            // 
            // _nameTextBox
            // 
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.Name = "_nameTextBox";
            this._nameTextBox.TextChanged += new System.EventHandler(this.OnNameTextBoxTextChanged);
            // 
            // _locationTextBox
            // 
            resources.ApplyResources(this._locationTextBox, "_locationTextBox");
            this._locationTextBox.Name = "_locationTextBox";
            this._locationTextBox.TextChanged += new System.EventHandler(this.OnLocationTextBoxTextChanged);
            // 
            // _nameLabel
            // 
            resources.ApplyResources(this._nameLabel, "_nameLabel");
            this._nameLabel.Name = "_nameLabel";
            // 
            // _locationLabel
            // 
            resources.ApplyResources(this._locationLabel, "_locationLabel");
            this._locationLabel.Name = "_locationLabel";
            // 
            // _okButton
            // 
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            // 
            // EditRepositoryLocationDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._locationBrowseButton);
            this.Controls.Add(this._nameTextBox);
            this.Controls.Add(this._locationTextBox);
            this.Controls.Add(this._nameLabel);
            this.Controls.Add(this._locationLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditRepositoryLocationDialog";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void OnLocationTextBoxTextChanged(object sender, System.EventArgs e)
        {
            UpdateControlStates();
        }

        private void OnNameTextBoxTextChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void OnLocationBrowseButtonClick(object sender, System.EventArgs e)
        {
            // Opens the folder picker at the current text. On OK the chosen path is written to the
            // box, whose TextChanged event then revalidates; Cancel leaves the box unchanged.
            _folderBrowserDialog.SelectedPath = _locationTextBox.Text;
            if (_folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
            {
                _locationTextBox.Text = _folderBrowserDialog.SelectedPath;
            }
        }

        #endregion

        private Button _locationBrowseButton;
        private TextBox _nameTextBox;
        private TextBox _locationTextBox;
        private Label _nameLabel;
        private Label _locationLabel;
        private Button _okButton;
        private Button _cancelButton;
        private FolderBrowserDialog _folderBrowserDialog;
        private System.ComponentModel.Container components;
    }
}
