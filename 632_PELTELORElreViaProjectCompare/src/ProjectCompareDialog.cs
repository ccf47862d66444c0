/*
 * A Windows Forms dialog that gathers the settings for a project comparison: either the two
 * objects currently selected in the primary project, or a project file on disk, plus three ignore
 * flags. OnLoad fills the controls from the values remembered in OptionsHelper and from the
 * current selection. The radio-button handlers keep the path box and browse button enabled only in
 * disk mode. The OK handler validates the path and writes the choices back to OptionsHelper.
 * Callers should read the internal properties after the dialog closes with OK, because GuidObjectA
 * and GuidObjectB are only assigned during OnLoad.
 */
using System;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.ProjectCompare.Properties;


namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
    /// This dialog collects user preferences for project comparisons.  They allow the user to specify what to compare against and whether comments/whitespace is significant.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_project_compare.htm")]
    [AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/project_compare.htm")]
	public class ProjectCompareDialog : Form
	{
        private System.ComponentModel.IContainer components;

        private Button _projectOnDiskButton;
        private TextBox _projectOnDiskTextBox;
        private RadioButton _projectOnDiskRadioButton;
        private CheckBox _ignoreCommentsCheckBox;
        private CheckBox _ignoreWhitespaceCheckBox;
        private CheckBox _ignorePropertiesCheckBox;
        private Button _cancelButton;
        private Button _okButton;
        /// <summary>
        /// A single instance is reused across browse clicks, so its FileName and FilterIndex carry
        /// over between openings.
        /// </summary>
        private OpenFileDialog _selectProjectOnDiskDialog;
        /// <summary>
        /// Hosts both group boxes and the OK and Cancel buttons, so the whole layout sits in one
        /// container.
        /// </summary>
        private Panel _panelContainer;
        private RadioButton _selectedObjectsRadioButton;

		/// <summary>
		/// Construct a dialog.
		/// </summary>
		public ProjectCompareDialog()
		{
			// Builds the controls and wires the handlers only; no stored values are applied until
			// OnLoad runs.
			InitializeComponent();
		}

        /// <summary>
        /// Get whether to compare the device application objects.
        /// </summary>
        internal bool CompareObjects
        {
            // This can only be true if exactly two nodes were selected at load, because otherwise
            // the button is disabled in OnLoad.
            get { return this._selectedObjectsRadioButton.Checked; }
        }

        /// <summary>
        /// Get the Guid of the first object being compared
        /// </summary>
        internal Guid GuidObjectA { get; private set; }

        /// <summary>
        /// Get the Guid of the second object being compared
        /// </summary>
        internal Guid GuidObjectB { get; private set; }

        /// <summary>
        /// The two radio buttons share one group box, so this is normally the complement of
        /// CompareObjects.
        /// </summary>
        internal bool ProjectOnDisk
        {
            get
            {
                return _projectOnDiskRadioButton.Checked;
            }
        }

        /// <summary>
        /// Get the location of the file against which to compare.  
        /// </summary>
        internal string FileLocation
        {
            // Returns the raw text, untrimmed, so leading or trailing spaces reach the caller
            // exactly as typed.
            get { return this._projectOnDiskTextBox.Text; }
        }

        /// <summary>
        /// Get whether to ignore whitespace changes.
        /// </summary>
        internal bool IgnoreWhitespace
        {
            get { return this._ignoreWhitespaceCheckBox.Checked; }
        }

        /// <summary>
        /// Get whether to ignore comment changes.
        /// </summary>
        internal bool IgnoreComments
        {
            get { return this._ignoreCommentsCheckBox.Checked; }
        }

        /// <summary>
        /// Get whether to ignore property changes.
        /// </summary>
        internal bool IgnoreProperties
        {
            get { return this._ignorePropertiesCheckBox.Checked; }
        }

        #region Override event handlers

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The radio buttons are set further down, and those assignments raise CheckedChanged
            // when they change state, which calls UpdateControlStates again.
            this.UpdateControlStates();

            // Restore the last used file location.
            _projectOnDiskTextBox.Text = OptionsHelper.FileLocation;

            // Set the default file location to the currently compiled project.
            if (string.IsNullOrEmpty(this._projectOnDiskTextBox.Text))
            {
                // With no remembered path, the default is the primary project's own file, so the
                // comparison starts against the saved copy of the open project.
                _projectOnDiskTextBox.Text = APEnvironment.Engine.Projects.PrimaryProject.Path;
            }

            // Set the device application objects to be those currently selected, but only if there are exactly
            // two objects selected.  Otherwise, default to comparing the whole project.
            ISVNode[] selectedSVNode = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
            // Any other count leaves both Guids at Guid.Empty; for example, one or three selected
            // nodes fall through to the else branch.
            if (null != selectedSVNode && 2 == selectedSVNode.Length)
            {
                this.GuidObjectA = selectedSVNode[0].ObjectGuid;
                this.GuidObjectB = selectedSVNode[1].ObjectGuid;

                this._projectOnDiskRadioButton.Checked = false;
                this._selectedObjectsRadioButton.Checked = true;
            }
            else
            {
                // Disabling the button stops the user from choosing object mode when there is no
                // pair of Guids to compare.
                this._selectedObjectsRadioButton.Enabled = false;
                this._projectOnDiskRadioButton.Checked = true;
            }

            // Initialize the comparison options.
            this._ignoreWhitespaceCheckBox.Checked = OptionsHelper.IgnoreWhitespace;
            // The ignore flags are restored from the values saved by the last OK.
            this._ignoreCommentsCheckBox.Checked = OptionsHelper.IgnoreComments;
            this._ignorePropertiesCheckBox.Checked = OptionsHelper.IgnoreProperties;
        }

        #endregion

        #region Control event handlers

        /// <summary>
        /// Update the UI to reflect the currently selected project source.
        /// </summary>
        private void UpdateControlStates()
        {
            // The path box and browse button are only meaningful in disk mode, so they follow that
            // radio button's state.
            this._projectOnDiskTextBox.Enabled = _projectOnDiskRadioButton.Checked;
            this._projectOnDiskButton.Enabled = _projectOnDiskRadioButton.Checked;
        }

        /// <summary>
        /// The project source click event handler.  Call UpdateControlStates.
        /// </summary>
        private void _projectOnDiskRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// The source control project to react to source control plugins.  Call UpdateControlStates.
        /// </summary>
        private void _projectInSourceControlRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// The selected objects project source click event handler.  Call UpdateControlStates.
        /// </summary>
        private void _selectedObjectsRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// The Filesystem button click event handler.  Open the "select file" dialog box and update the location text box.
        /// </summary>
        private void _projectOnDiskButton_Click(object sender, EventArgs e)
        {
            // Pre-select the filename from the location text box.
            try
            {
                // An empty or invalid path makes FileInfo throw, which skips the extension setup
                // below as well. The dialog then keeps the "project" DefaultExt set in
                // InitializeComponent.
                this._selectProjectOnDiskDialog.FileName = new FileInfo(this._projectOnDiskTextBox.Text).FullName;
                // The extension check is case-insensitive; for example, "Foo.LIBRARY" gives
                // ".library". A null project path makes ToLower throw, and the catch absorbs it.
                if (APEnvironment.Engine.Projects.PrimaryProject.Library || Path.GetExtension(APEnvironment.Engine.Projects.PrimaryProject.Path).ToLower() == ".library")
                {
                    this._selectProjectOnDiskDialog.DefaultExt = "library";
                    // FilterIndex is 1-based, so this selects the second entry of the filter list
                    // supplied through resources.
                    this._selectProjectOnDiskDialog.FilterIndex = 2;
                }
                else
                {
                    this._selectProjectOnDiskDialog.DefaultExt = "project";
                    this._selectProjectOnDiskDialog.FilterIndex = 1;
                }
            }
            catch
            {
                // This is only a convenience feature so ignore all errors.
            }

            // The text box changes only when the user confirms the file dialog; cancelling keeps
            // the previous text.
            if (DialogResult.OK == this._selectProjectOnDiskDialog.ShowDialog(this))
            {
                this._projectOnDiskTextBox.Text = this._selectProjectOnDiskDialog.FileName;
            }
        }

        /// <summary>
        /// The OK button event handler.  Validate dialog box controls and record user preferences.
        /// </summary>
        private void _okButton_Click(object sender, EventArgs e)
        {
            // Validate the result.
            if (this._projectOnDiskRadioButton.Checked)
            {
                // Trimming means a path made only of spaces is rejected, just like an empty one.
                if (this._projectOnDiskTextBox.Text.Trim().Length == 0)
                {
                    APEnvironment.Engine.MessageService.Error(Resources.ProjectLocationRequired);
                    this._projectOnDiskTextBox.Focus();

                    // Disallow dialog closing.
                    this.DialogResult = DialogResult.None;

                    // Returning here leaves OptionsHelper untouched, so nothing is remembered from
                    // a rejected input.
                    return;
                }
                else    // Check if file exists
                {
                    bool path = false;
                    try
                    {
                        // Any exception from the existence check counts as the file being missing.
                        path = AuthFile.Exists(this._projectOnDiskTextBox.Text);
                    }
                    catch { }

                    if (!path)
                    {
                        APEnvironment.Engine.MessageService.Error(
                            String.Format(Resources.ProjectDoesNotExist, this._projectOnDiskTextBox.Text));
                        this._projectOnDiskTextBox.Focus();

                        // Disallow dialog closing.
                        this.DialogResult = DialogResult.None;

                        return;
                    }
                }
            }

            // Record user preferences.
            if (this._projectOnDiskRadioButton.Checked)
            {
                // The path is saved only in disk mode, so using object mode keeps the previously
                // remembered location for next time.
                OptionsHelper.FileLocation = this._projectOnDiskTextBox.Text;
            }
            // The ignore flags are saved in both modes and are read back in the next OnLoad.
            OptionsHelper.IgnoreWhitespace = this._ignoreWhitespaceCheckBox.Checked;
            OptionsHelper.IgnoreComments = this._ignoreCommentsCheckBox.Checked;
            OptionsHelper.IgnoreProperties = this._ignorePropertiesCheckBox.Checked;
        }

        #endregion

        /// <summary>
        /// Clean up any managed resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // This is true only for an explicit Dispose call, so the component container is
            // released then and not during finalization.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectCompareDialog));
            GroupBox groupBoxProject;
            GroupBox groupBoxComparisonOptions;

            this._selectedObjectsRadioButton = new RadioButton();
            this._projectOnDiskButton = new Button();
            this._projectOnDiskTextBox = new TextBox();
            this._projectOnDiskRadioButton = new RadioButton();
            this._ignorePropertiesCheckBox = new CheckBox();
            this._ignoreCommentsCheckBox = new CheckBox();
            this._ignoreWhitespaceCheckBox = new CheckBox();
            this._cancelButton = new Button();
            this._okButton = new Button();
            this._selectProjectOnDiskDialog = new OpenFileDialog();
            this._panelContainer = new Panel();
            groupBoxProject = new GroupBox();
            groupBoxComparisonOptions = new GroupBox();
            groupBoxProject.SuspendLayout();
            groupBoxComparisonOptions.SuspendLayout();
            this._panelContainer.SuspendLayout();
            SuspendLayout();
            // 
            // groupBoxProject
            // 
            resources.ApplyResources(groupBoxProject, "groupBox1");
            groupBoxProject.Controls.Add(this._selectedObjectsRadioButton);
            groupBoxProject.Controls.Add(this._projectOnDiskButton);
            groupBoxProject.Controls.Add(this._projectOnDiskTextBox);
            groupBoxProject.Controls.Add(this._projectOnDiskRadioButton);
            groupBoxProject.Name = "groupBox1";
            groupBoxProject.TabStop = false;
            // 
            // _selectedObjectsRadioButton
            // 
            resources.ApplyResources(this._selectedObjectsRadioButton, "_selectedObjectsRadioButton");
            this._selectedObjectsRadioButton.Name = "_selectedObjectsRadioButton";
            this._selectedObjectsRadioButton.TabStop = true;
            this._selectedObjectsRadioButton.UseVisualStyleBackColor = true;
            this._selectedObjectsRadioButton.CheckedChanged += new EventHandler(this._selectedObjectsRadioButton_CheckedChanged);
            // 
            // _projectOnDiskButton
            // 
            resources.ApplyResources(this._projectOnDiskButton, "_projectOnDiskButton");
            this._projectOnDiskButton.Name = "_projectOnDiskButton";
            this._projectOnDiskButton.UseVisualStyleBackColor = true;
            this._projectOnDiskButton.Click += new EventHandler(this._projectOnDiskButton_Click);
            // 
            // _projectOnDiskTextBox
            // 
            resources.ApplyResources(this._projectOnDiskTextBox, "_projectOnDiskTextBox");
            this._projectOnDiskTextBox.Name = "_projectOnDiskTextBox";
            // 
            // _projectOnDiskRadioButton
            // 
            resources.ApplyResources(this._projectOnDiskRadioButton, "_projectOnDiskRadioButton");
            this._projectOnDiskRadioButton.Name = "_projectOnDiskRadioButton";
            this._projectOnDiskRadioButton.TabStop = true;
            this._projectOnDiskRadioButton.UseVisualStyleBackColor = true;
            this._projectOnDiskRadioButton.CheckedChanged += new EventHandler(this._projectOnDiskRadioButton_CheckedChanged);
            // 
            // groupBoxComparisonOptions
            // 
            resources.ApplyResources(groupBoxComparisonOptions, "groupBox2");
            groupBoxComparisonOptions.Controls.Add(this._ignorePropertiesCheckBox);
            groupBoxComparisonOptions.Controls.Add(this._ignoreCommentsCheckBox);
            groupBoxComparisonOptions.Controls.Add(this._ignoreWhitespaceCheckBox);
            groupBoxComparisonOptions.Name = "groupBox2";
            groupBoxComparisonOptions.TabStop = false;
            // 
            // _ignorePropertiesCheckBox
            // 
            resources.ApplyResources(this._ignorePropertiesCheckBox, "_ignorePropertiesCheckBox");
            this._ignorePropertiesCheckBox.Name = "_ignorePropertiesCheckBox";
            this._ignorePropertiesCheckBox.UseVisualStyleBackColor = true;
            // 
            // _ignoreCommentsCheckBox
            // 
            resources.ApplyResources(this._ignoreCommentsCheckBox, "_ignoreCommentsCheckBox");
            this._ignoreCommentsCheckBox.Name = "_ignoreCommentsCheckBox";
            this._ignoreCommentsCheckBox.UseVisualStyleBackColor = true;
            // 
            // _ignoreWhitespaceCheckBox
            // 
            resources.ApplyResources(this._ignoreWhitespaceCheckBox, "_ignoreWhitespaceCheckBox");
            this._ignoreWhitespaceCheckBox.Name = "_ignoreWhitespaceCheckBox";
            this._ignoreWhitespaceCheckBox.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new EventHandler(this._okButton_Click);
            // 
            // _selectProjectOnDiskDialog
            // 
            this._selectProjectOnDiskDialog.DefaultExt = "project";
            resources.ApplyResources(this._selectProjectOnDiskDialog, "_selectProjectOnDiskDialog");
            // 
            // _panelContainer
            // 
            this._panelContainer.Controls.Add(this._okButton);
            this._panelContainer.Controls.Add(this._cancelButton);
            this._panelContainer.Controls.Add(groupBoxComparisonOptions);
            this._panelContainer.Controls.Add(groupBoxProject);
            resources.ApplyResources(this._panelContainer, "_panelContainer");
            this._panelContainer.Name = "_panelContainer";
            // 
            // ProjectCompareDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._panelContainer);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProjectCompareDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            groupBoxProject.ResumeLayout(false);
            groupBoxProject.PerformLayout();
            groupBoxComparisonOptions.ResumeLayout(false);
            groupBoxComparisonOptions.PerformLayout();
            this._panelContainer.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
