/*
 * Shows the advanced options for extracting a project archive. The user picks a device repository
 * source and a library repository, and decides for each additional file whether to extract it into
 * the project folder, into a chosen folder, or not at all. Initialize must run before the dialog
 * is shown, because OnLoad preselects repositories from the paths it stores and the properties
 * read the AdditionalFilesModel it creates. That model keeps its own copy of the file-to-folder
 * mapping, where "$PROJECT$" marks the project folder and a missing key means the file is skipped.
 * UpdateControlStates derives the radio buttons from the selected rows and the change handlers
 * write back to the model, with a flag stopping the two from triggering each other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.ProjectArchive
{
    /// <summary>
    /// This class implements the advanced dialog for the project archive extraction.
    /// <para>This dialog asks for destination folders, optionaly the extract of the
    ///    additional data, and optional the repository to use for missing Libraries,
    ///    and Devices.</para>
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_extract_archive.htm")]
    [AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/Project_Archive_Extract_Archive.htm")]
    public class ExtractProjectArchiveAdvancedDialog : Form
    {
        /// <summary>
        /// Create a new instance of <see cref="ExtractProjectArchiveAdvancedDialog"/>.
        /// </summary>
        public ExtractProjectArchiveAdvancedDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initialize the dialog with the needed data.
        /// </summary>
        /// <param name="deviceRepositoryPath">The default device repository path.</param>
        /// <param name="libraryRepositoryPath">The default library repository path.</param>
        /// <param name="additionalFiles">The list of additional files to extract.</param>
        /// <param name="additionalFilesToExtract">The additional files to extract and their target folder.</param>
        public void Initialize(string deviceRepositoryPath, string libraryRepositoryPath, IEnumerable<string> additionalFiles, IDictionary<string, string> additionalFilesToExtract)
        {
            SelectedDeviceRepositoryPath = deviceRepositoryPath;
            SelectedLibraryRepositoryPath = libraryRepositoryPath;
            // Replaces any earlier model. The model copies additionalFilesToExtract, so the
            // caller's dictionary stays unchanged and the edited result is read back through
            // AdditionalFilesToExtract.
            _additionalFilesModel = new AdditionalFilesModel(additionalFiles, additionalFilesToExtract);
            _treeTableView.Model = _additionalFilesModel;
        }

        /// <summary>
        /// The selected custom dvice repository path.
        /// </summary>
        public string SelectedDeviceRepositoryPath { get; private set; }
        /// <summary>
        /// The selected custom library repository path.
        /// </summary>
        public string SelectedLibraryRepositoryPath { get; private set; }
        /// <summary>
        /// The extracted additional files name mapped against
        /// their extraction path.
        /// </summary>
        public IDictionary<string, string> AdditionalFilesToExtract
        {
            // Returns the model's live dictionary; before Initialize the model is null and this
            // getter throws a NullReferenceException.
            get { return _additionalFilesModel.AdditionalFilesToExtract; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // BeginUpdate defers repainting while both lists are refilled, and the finally block
            // ends the update even if a repository query throws.
            try
            {
                _devicesComboBox.BeginUpdate();
                _devicesComboBox.Items.Clear();

                _librariesComboBox.BeginUpdate();
                _librariesComboBox.Items.Clear();

                if (APEnvironment.DeviceRepository.Sources != null)
                {
                    foreach (IRepositorySource source in APEnvironment.DeviceRepository.Sources)
                    {
                        _devicesComboBox.Items.Add(source);
                        // The source whose LocationUrl equals the path from Initialize is
                        // preselected; if several match, the last one wins.
                        if (source.LocationUrl == SelectedDeviceRepositoryPath)
                        {
                            _devicesComboBox.SelectedItem = source;
                        }
                    }
                }
                // With no match, the first entry is chosen, so the box has a selection whenever it
                // has items.
                if (_devicesComboBox.SelectedIndex < 0 && _devicesComboBox.Items.Count > 0)
                {
                    _devicesComboBox.SelectedIndex = 0;
                }
                
                IManagedLibraryRepository[] repos = APEnvironment.ManagedLibraryMgr.GetAllRepositories();
                foreach (IManagedLibraryRepository repo in repos)
                {
                    _librariesComboBox.Items.Add(repo);
                    if (repo.RootFolder == SelectedLibraryRepositoryPath)
                    {
                        _librariesComboBox.SelectedItem = repo;
                    }
                }
                if (_librariesComboBox.SelectedIndex < 0 && _librariesComboBox.Items.Count > 0)
                {
                    _librariesComboBox.SelectedIndex = 0;
                }
            }
            finally
            {
                _devicesComboBox.EndUpdate();
                _librariesComboBox.EndUpdate();
            }
            // Runs once after loading so the per-file controls start disabled, since no row is
            // selected yet.
            UpdateControlStates();
        }

        private void OnOkButtonClick(object sender, EventArgs e)
        {
            // If a combo box is empty or holds no item of the expected type, the path from
            // Initialize is kept.
            IRepositorySource source = (_devicesComboBox.SelectedItem as IRepositorySource);
            if (source != null)
            {
                SelectedDeviceRepositoryPath = source.LocationUrl;
            }

            IManagedLibraryRepository repo = (_librariesComboBox.SelectedItem as IManagedLibraryRepository);
            if (repo != null)
            {
                SelectedLibraryRepositoryPath = repo.RootFolder;
            }

            // Every target other than the project marker must be an existing directory; an empty
            // folder string also fails Directory.Exists.
            foreach (KeyValuePair<string, string> kvp in _additionalFilesModel.AdditionalFilesToExtract)
            {
                if (kvp.Value != "$PROJECT$" && !System.IO.Directory.Exists(kvp.Value))
                {
                    APEnvironment.Engine.MessageService.Error(string.Format(Properties.Resources.InvalidFolder, kvp.Value, kvp.Key));
                    // The OK button's DialogResult would close the form; resetting it to None
                    // keeps the dialog open so the user can correct the folder named in the error.
                    DialogResult = DialogResult.None;
                    return;
                }
            }
        }

        /// <summary>
        /// Recomputes the radio buttons, folder text and enabled states from the selected rows. The
        /// flag makes nested calls return at once, and because the handlers check it too, the
        /// Checked and Text changes made here never write back to the model.
        /// </summary>
        private void UpdateControlStates()
        {
            if (_duringUpdateControlStates)
            {
                return;
            }
            try
            {
                _duringUpdateControlStates = true;
                string commonFolder = null;
                // -2 means no row has been examined yet; UpdateRadio turns it into 0, 1 or 2 for a
                // shared mode, or -1 for a mixed one.
                int commonRadio = -2;
                bool anySelected = (_treeTableView.SelectedNodes.Count > 0);
                // All three are cleared first so a mixed selection, result -1, leaves none
                // checked.
                _extractIntoProjectFolderRadioButton.Checked = false;
                _extractIntoFolderRadioButton.Checked = false;
                _doNotExtractRadioButton.Checked = false;
                if (anySelected)
                {
                    foreach (TreeTableViewNode tableNode in _treeTableView.SelectedNodes)
                    {
                        commonRadio = UpdateRadio(tableNode, commonRadio, commonFolder, out commonFolder);
                    }
                    switch (commonRadio)
                    {
                    case 0:
                        _extractIntoProjectFolderRadioButton.Checked = true;
                        break;
                    case 1:
                        _extractIntoFolderRadioButton.Checked = true;
                        break;
                    case 2:
                        _doNotExtractRadioButton.Checked = true;
                        break;
                    }
                    // A null common folder means no selected row uses a custom folder, so the text
                    // box keeps its content; an empty string means the rows use different folders,
                    // and the box is cleared.
                    if (commonFolder != null)
                    {
                        _extractIntoFolderTextBox.Text = commonFolder;
                    }
                }
                _extractIntoProjectFolderRadioButton.Enabled = anySelected;
                _extractIntoFolderRadioButton.Enabled = anySelected;
                _extractIntoFolderTextBox.Enabled = _extractIntoFolderRadioButton.Checked && anySelected;
                _extractIntoFolderBrowseButton.Enabled = _extractIntoFolderRadioButton.Checked && anySelected;
                _doNotExtractRadioButton.Enabled = anySelected;
                // Splits the width evenly over the model's two columns after leaving room for a
                // vertical scroll bar: a width of 400 with a 17-pixel scroll bar gives 191 per
                // column.
                int columnWidth = (_treeTableView.Width - SystemInformation.VerticalScrollBarWidth) / 2;
                foreach (ColumnHeader column in _treeTableView.Columns)
                {
                    column.Width = columnWidth;
                }
            }
            finally
            {
                _duringUpdateControlStates = false;
            }
        }

        /// <summary>
        /// Folds one row into the running state. A row with no target counts as mode 2, the project
        /// marker as 0, and any other folder as 1; the first row sets the mode, and a later row
        /// with a different mode turns it into -1. For folder rows, commonFolder takes the first
        /// folder seen and becomes an empty string once two differ. For example, rows "$PROJECT$"
        /// then "C:\a" give mode 0, then -1, with commonFolder "C:\a".
        /// </summary>
        private int UpdateRadio(TreeTableViewNode viewNode, int nCommonRadio, string stCommonFolder, out string commonFolder)
        {
            commonFolder = stCommonFolder;
            AdditionalFileNode modelNode = _treeTableView.GetModelNode(viewNode) as AdditionalFileNode;
            Debug.Assert(modelNode != null);
            string folder = _additionalFilesModel.GetExtractToFolder(modelNode.AdditionalFile);
            if (folder == null)
            {
                if (nCommonRadio == -2)
                {
                    nCommonRadio = 2;
                }
                else if (nCommonRadio != 2)
                {
                    nCommonRadio = -1;
                }
            }
            else if (folder == "$PROJECT$")
            {
                if (nCommonRadio == -2)
                {
                    nCommonRadio = 0;
                }
                else if (nCommonRadio != 0)
                {
                    nCommonRadio = -1;
                }
            }
            else
            {
                if (nCommonRadio == -2)
                {
                    nCommonRadio = 1;
                }
                else if (nCommonRadio != 1)
                {
                    nCommonRadio = -1;
                }
                if (stCommonFolder == null)
                {
                    commonFolder = folder;
                }
                else if (stCommonFolder != folder)
                {
                    commonFolder = string.Empty;
                }
            }
            return nCommonRadio;
        }

        private void OnTreeTableViewSelectionChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// Returns early while UpdateControlStates runs. Otherwise it stores the target for every
        /// selected row inside a view update, and the finally block refreshes the controls and
        /// restores the cursor even if the model call throws.
        /// </summary>
        private void OnExtractIntoProjectFolderRadioButtonCheckedChanged(object sender, System.EventArgs e)
        {
            if (_duringUpdateControlStates)
            {
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                _treeTableView.BeginUpdate();
                _additionalFilesModel.SetExtractToFolder(GetSelectedNodes(), "$PROJECT$");
            }
            finally
            {
                _treeTableView.EndUpdate();
                UpdateControlStates();
                Cursor = Cursors.Default;
            }
        }

        private void OnExtractIntoFolderRadioButtonCheckedChanged(object sender, System.EventArgs e)
        {
            if (_duringUpdateControlStates)
            {
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                _treeTableView.BeginUpdate();
                _additionalFilesModel.SetExtractToFolder(GetSelectedNodes(), _extractIntoFolderTextBox.Text);
            }
            finally
            {
                _treeTableView.EndUpdate();
                UpdateControlStates();
                Cursor = Cursors.Default;
            }
        }

        private void OnDoNotExtractRadioButtonCheckedChanged(object sender, System.EventArgs e)
        {
            if (_duringUpdateControlStates)
            {
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                _treeTableView.BeginUpdate();
                // Passing null removes the rows from the mapping, which UpdateRadio then reads as
                // mode 2.
                _additionalFilesModel.SetExtractToFolder(GetSelectedNodes(), null);
            }
            finally
            {
                _treeTableView.EndUpdate();
                UpdateControlStates();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Applies on every text change, so the selected rows always carry the text currently
        /// typed, including partial or empty paths.
        /// </summary>
        private void OnExtractIntoFolderTextBoxTextChanged(object sender, System.EventArgs e)
        {
            if (_duringUpdateControlStates)
            {
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                _treeTableView.BeginUpdate();
                _additionalFilesModel.SetExtractToFolder(GetSelectedNodes(), _extractIntoFolderTextBox.Text);
            }
            finally
            {
                _treeTableView.EndUpdate();
                UpdateControlStates();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Copies the selection into a list; the cast throws if a view node maps to anything other
        /// than an AdditionalFileNode.
        /// </summary>
        private IEnumerable<AdditionalFileNode> GetSelectedNodes()
        {
            List<AdditionalFileNode> nodes = new List<AdditionalFileNode>();
            foreach (TreeTableViewNode viewNode in _treeTableView.SelectedNodes)
            {
                nodes.Add((AdditionalFileNode)_treeTableView.GetModelNode(viewNode));
            }
            return nodes;
        }

        private void OnExtractIntoFolderBrowseButtonClick(object sender, System.EventArgs e)
        {
            // Seeds the browser with the current text. Assigning the chosen path raises
            // TextChanged, which assigns that folder to the selected rows.
            _folderBrowserDialog.SelectedPath = _extractIntoFolderTextBox.Text;
            if (_folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
            {
                _extractIntoFolderTextBox.Text = _folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Created by Initialize; null until then.
        /// </summary>
        private AdditionalFilesModel _additionalFilesModel;
        /// <summary>
        /// Set only while UpdateControlStates runs, telling the change handlers that control
        /// changes come from code rather than the user.
        /// </summary>
        private bool _duringUpdateControlStates;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExtractProjectArchiveAdvancedDialog));
            this.label2 = new System.Windows.Forms.Label();
            this._librariesComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this._devicesComboBox = new System.Windows.Forms.ComboBox();
            this._extractIntoFolderBrowseButton = new System.Windows.Forms.Button();
            this._extractIntoFolderTextBox = new System.Windows.Forms.TextBox();
            this._extractIntoProjectFolderRadioButton = new System.Windows.Forms.RadioButton();
            this._extractIntoFolderRadioButton = new System.Windows.Forms.RadioButton();
            this._doNotExtractRadioButton = new System.Windows.Forms.RadioButton();
            this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.label3 = new System.Windows.Forms.Label();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.GroupBox groupBox1 = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.GroupBox groupBox2 = new System.Windows.Forms.GroupBox();

            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Controls.Add(this.label2);
            groupBox1.Controls.Add(this._librariesComboBox);
            groupBox1.Controls.Add(this.label1);
            groupBox1.Controls.Add(this._devicesComboBox);
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _librariesComboBox
            // 
            resources.ApplyResources(this._librariesComboBox, "_librariesComboBox");
            this._librariesComboBox.FormattingEnabled = true;
            this._librariesComboBox.Name = "_librariesComboBox";
            this._librariesComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _devicesComboBox
            // 
            resources.ApplyResources(this._devicesComboBox, "_devicesComboBox");
            this._devicesComboBox.FormattingEnabled = true;
            this._devicesComboBox.Name = "_devicesComboBox";
            this._devicesComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            // 
            // groupBox2
            // 
            resources.ApplyResources(groupBox2, "groupBox2");
            groupBox2.Controls.Add(this._extractIntoFolderBrowseButton);
            groupBox2.Controls.Add(this._extractIntoFolderTextBox);
            groupBox2.Controls.Add(this._extractIntoProjectFolderRadioButton);
            groupBox2.Controls.Add(this._extractIntoFolderRadioButton);
            groupBox2.Controls.Add(this._doNotExtractRadioButton);
            groupBox2.Controls.Add(this._treeTableView);
            groupBox2.Controls.Add(this.label3);
            groupBox2.Name = "groupBox2";
            groupBox2.TabStop = false;
            // 
            // _extractIntoFolderBrowseButton
            // 
            resources.ApplyResources(this._extractIntoFolderBrowseButton, "_extractIntoFolderBrowseButton");
            this._extractIntoFolderBrowseButton.Name = "_extractIntoFolderBrowseButton";
            this._extractIntoFolderBrowseButton.UseVisualStyleBackColor = true;
            this._extractIntoFolderBrowseButton.Click += new System.EventHandler(this.OnExtractIntoFolderBrowseButtonClick);
            // 
            // _extractIntoFolderTextBox
            // 
            resources.ApplyResources(this._extractIntoFolderTextBox, "_extractIntoFolderTextBox");
            this._extractIntoFolderTextBox.Name = "_extractIntoFolderTextBox";
            this._extractIntoFolderTextBox.TextChanged += new System.EventHandler(this.OnExtractIntoFolderTextBoxTextChanged);
            // 
            // _extractIntoProjectFolderRadioButton
            // 
            resources.ApplyResources(this._extractIntoProjectFolderRadioButton, "_extractIntoProjectFolderRadioButton");
            this._extractIntoProjectFolderRadioButton.Name = "_extractIntoProjectFolderRadioButton";
            this._extractIntoProjectFolderRadioButton.TabStop = true;
            this._extractIntoProjectFolderRadioButton.UseVisualStyleBackColor = true;
            this._extractIntoProjectFolderRadioButton.CheckedChanged += new System.EventHandler(this.OnExtractIntoProjectFolderRadioButtonCheckedChanged);
            // 
            // _extractIntoFolderRadioButton
            // 
            resources.ApplyResources(this._extractIntoFolderRadioButton, "_extractIntoFolderRadioButton");
            this._extractIntoFolderRadioButton.Name = "_extractIntoFolderRadioButton";
            this._extractIntoFolderRadioButton.TabStop = true;
            this._extractIntoFolderRadioButton.UseVisualStyleBackColor = true;
            this._extractIntoFolderRadioButton.CheckedChanged += new System.EventHandler(this.OnExtractIntoFolderRadioButtonCheckedChanged);
            // 
            // _doNotExtractRadioButton
            // 
            resources.ApplyResources(this._doNotExtractRadioButton, "_doNotExtractRadioButton");
            this._doNotExtractRadioButton.Name = "_doNotExtractRadioButton";
            this._doNotExtractRadioButton.TabStop = true;
            this._doNotExtractRadioButton.UseVisualStyleBackColor = true;
            this._doNotExtractRadioButton.CheckedChanged += new System.EventHandler(this.OnDoNotExtractRadioButtonCheckedChanged);
            // 
            // _treeTableView
            // 
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._treeTableView.HideSelection = false;
            this._treeTableView.ImmediateEdit = false;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = true;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.OpenEditOnDblClk = false;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = false;
            this._treeTableView.ShowPlusMinus = false;
            this._treeTableView.ShowRootLines = false;
            this._treeTableView.SelectionChanged += new System.EventHandler(this.OnTreeTableViewSelectionChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this.OnOkButtonClick);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _folderBrowserDialog
            // 
            resources.ApplyResources(this._folderBrowserDialog, "_folderBrowserDialog");
            // 
            // ExtractProjectArchiveAdvancedDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(groupBox2);
            this.Controls.Add(groupBox1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExtractProjectArchiveAdvancedDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }

        private IContainer components;
        private Label label2;
        private ComboBox _librariesComboBox;
        private Label label1;
        private ComboBox _devicesComboBox;
        private Button _okButton;
        private Button _cancelButton;
        private Label label3;
        private TreeTableView _treeTableView;
        private RadioButton _doNotExtractRadioButton;
        private RadioButton _extractIntoFolderRadioButton;
        private TextBox _extractIntoFolderTextBox;
        private RadioButton _extractIntoProjectFolderRadioButton;
        private Button _extractIntoFolderBrowseButton;
        private FolderBrowserDialog _folderBrowserDialog;
        #endregion
    }

    /// <summary>
    /// Tree-table model with one root row per additional file, sorted by
    /// AdditionalFileNodeComparer, and two columns for the file and its extraction folder.
    /// </summary>
    internal class AdditionalFilesModel : DefaultTreeTableModel
    {
        internal AdditionalFilesModel(IEnumerable<string> additionalFiles, IDictionary<string, string> additionalFilesToExtract)
        {
            Debug.Assert(additionalFiles != null);
            Debug.Assert(additionalFilesToExtract != null);
            // The copy keeps edits made in this dialog out of the caller's dictionary.
            _additionalFilesToExtract = new Dictionary<string, string>(additionalFilesToExtract);
            AddColumn(Properties.Resources.AdditionalFile, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            AddColumn(Properties.Resources.ExtractFolder, HorizontalAlignment.Left, LabelTreeTableViewRenderer.PathString, TextBoxTreeTableViewEditor.TextBox, false);
            foreach (string stAdditionalFile in additionalFiles)
            {
                AddRootNode(new AdditionalFileNode(this, stAdditionalFile));
            }
            Sort(Sentinel, true, AdditionalFileNodeComparer.Singleton);
        }

        internal IDictionary<string, string> AdditionalFilesToExtract
        {
            get { return _additionalFilesToExtract; }
        }

        /// <summary>
        /// TryGetValue leaves folder null for a file without an entry, which callers treat as not
        /// extracted.
        /// </summary>
        internal string GetExtractToFolder(string stAdditionalFile)
        {
            string folder;
            _additionalFilesToExtract.TryGetValue(stAdditionalFile, out folder);
            return folder;
        }

        internal void SetExtractToFolder(IEnumerable<AdditionalFileNode> nodes, string stFolder)
        {
            Debug.Assert(nodes != null);
            foreach (AdditionalFileNode modelNode in nodes)
            {
                if (stFolder == null)
                {
                    _additionalFilesToExtract.Remove(modelNode.AdditionalFile);
                }
                else
                {
                    _additionalFilesToExtract[modelNode.AdditionalFile] = stFolder;
                }
                // Raises one change event per node, carrying the node's index under the root
                // sentinel.
                RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(modelNode), modelNode));
            }
        }

        /// <summary>
        /// Maps file name to target folder or the project marker. The reference is readonly, but
        /// its contents change through SetExtractToFolder.
        /// </summary>
        private readonly IDictionary<string, string> _additionalFilesToExtract;
    }
}
