/*
 * Builds a modal dialog for choosing a machine module template, either from library projects or
 * from exported files in a user folder, plus a template name and an instance base name. The
 * constructor fills two tree models. Each selection change, text edit or key press then re-runs a
 * chain of helpers that derive default names, set error icons and enable or disable OK. Two flags
 * record whether the user has typed over a default, so later defaults do not overwrite that text.
 * After the dialog closes with OK, GetBatchArguments turns the selection and both names into a
 * string array whose layout depends on which tree holds the selection.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;



using AlleTro.Properties;

namespace AlleTro.Import_Export_MM
{
    public partial class LoadMachineModuleDialogue : System.Windows.Forms.Form
    {

        /// <summary>
        /// Model behind the user tab; holds one node per exported file found by InitUserMM.
        /// </summary>
        private MMUserModel _mmUserModel;
        /// <summary>
        /// Model behind the library tab; holds one root node per library project that passes the
        /// template check in InitLanrovelMM.
        /// </summary>
        private MMLanrovelLibModel _mmLibModel;

        public static readonly Guid WorkspaceObject = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");

        /// <summary>
        /// Set only by _tbName_KeyDown; while true and the template is not fixed,
        /// SetMachineModuleNameDefault keeps the user's name.
        /// </summary>
        private bool _bNameEditedByUser;
        /// <summary>
        /// True when the instance text differs from GetInstanceName; while true,
        /// SetMachineModuleInstanceNameDefault keeps the user's text.
        /// </summary>
        private bool _bInstanceEditedByUser;
        /// <summary>
        /// Passed to every template-existence check, so the same name can count as existing or not
        /// depending on this object.
        /// </summary>
        private Guid _selectedObject;

        public LoadMachineModuleDialogue(Guid selectedObject)
        {
            // Must run first: the Init methods assign models to tree views that
            // InitializeComponent creates.
            InitializeComponent();
            
            InitUserMM();
            InitLanrovelMM();
            _selectedObject = selectedObject;
        }

        private void InitLanrovelMM()
        {
            // The model is attached to the tree before any root nodes are added to it.
            _mmLibModel = new MMLanrovelLibModel();
            _treeViewMMLanrovel.Model = _mmLibModel;
            (AlleTroHelper.LibraryManagerToRead().Object as ILibManObject).GetAllLibraries(false);
            foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
            {
                // Only library projects that the helper reports as machine module templates become
                // roots; other open projects are skipped.
                if (proj.Library && AlleTroHelper.IsMMTemplateObjectFromLib(proj.Handle))
                {
                    _mmLibModel.AddRootNode(proj);
                }
            }
        }

        private void InitUserMM()
        {
            // The user tab stays empty when the folder below is missing, because nodes are added
            // only when it exists.
            _mmUserModel = new MMUserModel();
            _treeViewMMUser.Model = _mmUserModel;

            // Init BaseNode
            DirectoryInfo di = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Lanrovel", "Application Template"));
            if (di.Exists == true)
            {
                // GetFiles with a pattern searches only the top folder, so exports in subfolders
                // are not listed.
                foreach (FileInfo fi in di.GetFiles("*.export"))
                {
                    _mmUserModel.AddNode(fi);
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Stretches the single visible column to the control width before base.OnLoad raises
            // the Load event.
            _treeViewMMUser.Columns[0].Width = _treeViewMMUser.Width;
            _treeViewMMLanrovel.Columns[0].Width = _treeViewMMLanrovel.Width;
            base.OnLoad(e);
        }

        #region Properties

        #region Constructs
        /// <summary>
        /// Creates the argument array, to prepare a variable for the AP-BatchCommandHandler.
        /// </summary>        
        internal string[] GetBatchArguments()
        {
            // Both layouts send the name text as typed; any prefix stripping happens only in the
            // defaults shown to the user.
            string mmNameToUse = _tbName.Text;

            // Both existence flags travel as bool.ToString() text, so they arrive as "True" or
            // "False".
            string stIsMMAlreadyExsisting = AlleTroHelper.IsMachineModuleTemplateAlreadyExisting(_tbName.Text, _selectedObject).ToString();
            string stIsInstanceExisting = IsInstanceExisting(_tbUserDefinedBaseName.Text).ToString();

            // The library tree is checked before the user tree, so a stale selection in both would
            // favour the library.
            if (IsTreeViewNodeSelected(_treeViewMMLanrovel) == true)
            {
                TreeTableViewNode ttNode = _treeViewMMLanrovel.SelectedNodes[0];
                MMLanrovelLibTemplateNode libNode = _treeViewMMLanrovel.GetModelNode(ttNode) as MMLanrovelLibTemplateNode;

                IMetaObjectStub stubLib = libNode.MachineModule;

                // Library layout, ten entries: a tag, the project handle and object Guid of the
                // template, the template name, the instance base name, both existence flags and
                // the three run-method options, which are always "False".
                return (new string[]
                {
                LoadMachineModuleCommand.LIBRARY,
                stubLib.ProjectHandle.ToString(),
                stubLib.ObjectGuid.ToString(),
                mmNameToUse,
                _tbUserDefinedBaseName.Text,
                stIsMMAlreadyExsisting,
                stIsInstanceExisting,
                AddReadInputs.ToString(),
                AddWriteOutputs.ToString(),
                AddMultiTaskCalls.ToString()
                });
            }
            else if (IsTreeViewNodeSelected(_treeViewMMUser) == true)
            {
                TreeTableViewNode ttNode = _treeViewMMUser.SelectedNodes[0];
                MMUserNode userNode = _treeViewMMUser.GetModelNode(ttNode) as MMUserNode;
                // File layout, six entries: a tag, the full path of the export file, the template
                // name, the instance base name and both existence flags.
                return new string[] { LoadMachineModuleCommand.FILE, userNode.File.FullName, _tbName.Text, _tbUserDefinedBaseName.Text, stIsMMAlreadyExsisting, stIsInstanceExisting };
            }
            else
            {
                // With no selection in either tree the caller receives an empty array, not null.
                return new string[0];
            }
        }

        /// <summary>
        /// Is the Ok-Button should be enabled
        /// </summary>
        /// <returns></returns>
        private bool OkButtonEnabled()
        {
            // True only when the selection check passes and the template name text box is not
            // empty.
            return ValidTreeNodeSelection() && !string.IsNullOrEmpty(_tbName.Text);
        }

        /// <summary>
        /// indicates whether the associated tree table view node is selected
        /// </summary>
        /// <returns>checks the validity of the selected tree view node</returns>
        private bool ValidTreeNodeSelection()
        {
            if (IsTreeViewNodeSelected(_treeViewMMLanrovel) == true)
            {

                TreeTableViewNode ttnode = _treeViewMMLanrovel.SelectedNodes[0];
                MMLanrovelLibTemplateNode libNode = _treeViewMMLanrovel.GetModelNode(ttnode) as MMLanrovelLibTemplateNode;

                return libNode != null;

            }
            else
            {
                // Reached without a library selection; the lookup reads SelectedNodes[0] of the
                // user tree, so the user tree must hold a selection here.
                TreeTableViewNode ttNode = _treeViewMMUser.SelectedNodes[0];
                MMUserNode userNode = _treeViewMMUser.GetModelNode(ttNode) as MMUserNode;

                return userNode != null;
            }
        }

        /// <summary>
        /// Shall the read inputs be added to the run method.
        /// </summary>
        /// <returns>Always false.</returns>
        public bool AddReadInputs
        {
            get
            {
                // Fixed false, so the tenth to eighth library entries are always "False".
                return false;
            }
        }

        /// <summary>
        /// Shall the write outputs be added to the run method.
        /// </summary>
        /// <returns>Always false.</returns>
        public bool AddWriteOutputs
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Shall the multitask calls be added to the run method.
        /// </summary>
        /// <returns>Always false.</returns>
        public bool AddMultiTaskCalls
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// The order matters: root name and defaults are written after the OK state, and writing
        /// the text boxes fires their TextChanged handlers, which recompute the root name, the
        /// instance default and the OK state again.
        /// </summary>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            this.ButtonOkEnabled();
            SetRootName();

            SetMachineModuleInstanceNameDefault();

            SetMachineModuleNameDefault();
        }

        /// <summary>
        /// Derives the instance text box state and default from the current selection and template
        /// name.
        /// </summary>
        private void SetMachineModuleInstanceNameDefault()
        {
            // check overall
            bool SelectedMMAlreadyExisting = AlleTroHelper.IsMachineModuleTemplateAlreadyExisting(_tbName.Text, _selectedObject);
            // The instance box is usable only when a valid node is selected and the chosen
            // template name does not already exist. On selection changes the name box is updated
            // after this call, so this check can see the previous name; OnNameTextChanged runs
            // this method again once the name text changes.
            _tbUserDefinedBaseName.Enabled = IsValidNodeSelected() && !SelectedMMAlreadyExisting;
            if (_tbUserDefinedBaseName.Enabled == false)
            {
                // Clearing happens before the user-edit check, so a disabled box is emptied even
                // if the user had typed in it.
                _tbUserDefinedBaseName.Text = string.Empty;
            }

            if (_bInstanceEditedByUser == true)
            {
                return;
            }
            // An existing template gets no instance default; the empty text then disables OK only
            // while the box is enabled.
            if (SelectedMMAlreadyExisting == true)
            {
                _tbUserDefinedBaseName.Text = string.Empty;
                return;
            }

            _tbUserDefinedBaseName.Text = GetInstanceName();
        }

        private void SetMachineModuleNameDefault()
        {
            // A fixed library template disables the name box, and its default always replaces the
            // text even if the user edited it.
            bool isMMFixed = IsMMFixedFromLib();
            _tbName.Enabled = IsValidNodeSelected() && !isMMFixed;

            if (_bNameEditedByUser && !isMMFixed)
            {
                return;
            }

            string tbName = GetTBName();
            // The name box shows the default without its leading prefix; the first three
            // characters are removed.
            if (tbName.StartsWith(RefactoringConstants.MM_PREFIX))
            {
                tbName = tbName.Remove(0, 3);
            }
            _tbName.Text = tbName;
        }

        /// <summary>
        /// Is the MM selected from the lib with a FIXED instance name.
        /// </summary>
        /// <returns>true = fixed MM; false = not fixed mm.</returns>
        private bool IsMMFixedFromLib()
        {
            // Always false for the user tree or an empty selection; only a library template node
            // is asked.
            bool retValue = false;
            if (IsTreeViewNodeSelected(_treeViewMMLanrovel) == true)
            {
                TreeTableViewNode ttnode = _treeViewMMLanrovel.SelectedNodes[0];
                MMLanrovelLibTemplateNode libNode = _treeViewMMLanrovel.GetModelNode(ttnode) as MMLanrovelLibTemplateNode;

                if (libNode != null)
                {
                    retValue = AlleTroHelper.IsMMFixedFromLib(libNode.MachineModule.ProjectHandle);
                }
            }
            return retValue;
        }

        private void SetRootName()
        {
            // Later overwritten by OnNameTextChanged whenever setting the name text changes it.
            _tbRootName.Text = GetTBName();
        }

        #endregion

        #region Local Methods

        /// <summary>
        /// Gets the instance name, if no machine module template node is selected, returns string.empty.
        /// </summary>
        /// <returns>machine module template node instance name</returns>
        private string GetInstanceName()
        {
            // The user tree is checked first. Returns empty when no node is selected or the node
            // is not of the expected type.
            string tbInstanceName = string.Empty;
            if (IsTreeViewNodeSelected(_treeViewMMUser) == true)
            {
                TreeTableViewNode ttNode = _treeViewMMUser.SelectedNodes[0];
                MMUserNode userNode = _treeViewMMUser.GetModelNode(ttNode) as MMUserNode;
                if (userNode != null)
                {
                    tbInstanceName = userNode.GetInstanceName();
                }
            }
            else if (IsTreeViewNodeSelected(_treeViewMMLanrovel) == true)
            {
                TreeTableViewNode ttNode = _treeViewMMLanrovel.SelectedNodes[0];
                MMLanrovelLibTemplateNode libNode = _treeViewMMLanrovel.GetModelNode(ttNode) as MMLanrovelLibTemplateNode;
                if (libNode != null)
                {
                    // Drops the first three characters of the library base name; Remove throws if
                    // BaseName is shorter than three characters.
                    tbInstanceName = libNode.BaseName.Remove(0, 3);
                }
            }

            return tbInstanceName;
        }

        /// <summary>
        /// Gets the textbox name according to corresponding node selected.
        /// </summary>
        /// <returns>string, if no tree view node is selected returns string.empty, </returns>
        private string GetTBName()
        {
            // The result always starts with the prefix for a user node, and is the unchanged
            // BaseName for a library node; empty otherwise.
            string tbName = string.Empty;
            if (IsTreeViewNodeSelected(_treeViewMMUser) == true)
            {
                TreeTableViewNode ttNode = _treeViewMMUser.SelectedNodes[0];
                if (_treeViewMMUser.GetModelNode(ttNode) as MMUserNode != null)
                {
                    string stInstanceName = GetInstanceName();
                    // For example, an instance name "Conveyor" without the prefix becomes the
                    // prefix followed by "Conveyor"; a name that already has it is kept as is.
                    if (stInstanceName.StartsWith(RefactoringConstants.MM_PREFIX) == false)
                    {
                        tbName = RefactoringConstants.MM_PREFIX + stInstanceName;
                    }
                    else
                    {
                        tbName = stInstanceName;
                    }
                }
            }
            else if (IsTreeViewNodeSelected(_treeViewMMLanrovel) == true)
            {
                TreeTableViewNode ttNode = _treeViewMMLanrovel.SelectedNodes[0];
                MMLanrovelLibTemplateNode libNode = _treeViewMMLanrovel.GetModelNode(ttNode) as MMLanrovelLibTemplateNode;
                if (libNode != null)
                {
                    tbName = libNode.BaseName;
                }
            }

            return tbName;
        }

        /// <summary>
        /// Enables or disables Ok-Button depending on the parameters tbRootName.Text and isValid
        /// </summary>
        private void ButtonOkEnabled()
        {
            // An empty instance box counts as valid only while it is disabled, which is the state
            // for an existing template or no valid node.
            bool isValid = IsValidIdentifier(_tbUserDefinedBaseName.Text) || (_tbUserDefinedBaseName.Text == string.Empty && _tbUserDefinedBaseName.Enabled == false);
            // OK stays off when the root name is empty, the instance text is invalid, or an
            // enabled instance box is empty.
            if (string.IsNullOrEmpty(_tbRootName.Text) || isValid == false || (_tbUserDefinedBaseName.Enabled == true && string.IsNullOrEmpty(_tbUserDefinedBaseName.Text)))
            {
                _buttonOK.Enabled = false;
            }
            else
            {
                string baseName = _tbUserDefinedBaseName.Text;
                // The existence lookup below uses the base name with its first three characters
                // removed when it starts with the prefix.
                if (baseName.StartsWith(RefactoringConstants.MM_PREFIX))
                {
                    //remove the "MM" from start of the name
                    baseName = baseName.Remove(0, 3);
                }
                // BaseName (_tbUserDefinedBaseName.Text) is checked already in 'isValid'
                _buttonOK.Enabled = this.IsValidNodeSelected() && this.IsValidIdentifier(_tbName.Text) && !this.IsInstanceExisting(baseName);
            }
        }

        /// <summary>
        /// Returns whether the selected node is a valid node.
        /// </summary>
        /// <returns>true = valid node; false = invalid node</returns>
        private bool IsValidNodeSelected()
        {
            // Any selected user node counts as valid; a library node must be a template node, so a
            // selection on another kind of node fails.
            bool isValid = false;

            if (IsTreeViewNodeSelected(_treeViewMMUser) == true)
            {
                isValid = true;
            }
            else if (IsTreeViewNodeSelected(_treeViewMMLanrovel) == true)
            {
                TreeTableViewNode ttNode = _treeViewMMLanrovel.SelectedNodes[0];

                MMLanrovelLibTemplateNode libNode = _treeViewMMLanrovel.GetModelNode(ttNode) as MMLanrovelLibTemplateNode;
                isValid = libNode != null;
            }
            return isValid;
        }

        /// <summary>
        /// Returns whether a node is selected in the tree table view.
        /// </summary>
        /// <param name="treeview">treeview to validate</param>
        /// <returns>true = valid node is selected; false = no valid node selected</returns>
        private bool IsTreeViewNodeSelected(TreeTableView treeview)
        {
            // Guards every SelectedNodes[0] read in this class.
            return treeview.SelectedNodes.Count > 0;
        }

        private void OnNameTextChanged(object sender, EventArgs e)
        {
            ValidatingTextBoxName(_tbName, true);
            // The root name is built from a template string by replacing its placeholder with the
            // typed name.
            string templateName = (RefactoringConstants.EMPTY_MODULE_TEMPLATE).Replace(RefactoringConstants.TEMPLATE_SUB_STRING, _tbName.Text);
            // A blank or whitespace-only name clears the root name, which makes ButtonOkEnabled
            // turn OK off.
            if (_tbName.Text.Trim() == string.Empty)
            {
                _tbRootName.Text = string.Empty;
            }
            else
            {
                _tbRootName.Text = templateName;
            }
            SetMachineModuleInstanceNameDefault();
            ButtonOkEnabled();

        }

        /// <summary>
        /// Validates the textbox / shows error message.
        /// </summary>
        /// <param name="textBox">textbox to validate</param>
        /// <param name="bName">Is it Name(true) or User defined textbox(false).</param>
        private void ValidatingTextBoxName(TextBox textBox, bool bName)
        {
            // Nothing is validated, and the edit flag is left alone, when no valid node is
            // selected.
            if (IsValidNodeSelected() == true)
            {
                string tbName = textBox.Text;
                string errorMessage = GetErrorMessage(tbName, bName);
                // A disabled box never shows an error icon; an empty message clears any icon
                // already set.
                if (textBox.Enabled == true)
                {
                    _errorProvider.SetError(textBox, errorMessage);
                }
                else
                {
                    _errorProvider.SetError(textBox, string.Empty);
                }
                // Recomputed for the instance box on edits of either text box, so typing in the
                // name box can also change this flag.
                _bInstanceEditedByUser = _tbUserDefinedBaseName.Text != GetInstanceName();
            }
        }

        /// <summary>
        /// Returns the first rule the text breaks, or an empty string when it breaks none.
        /// </summary>
        private string GetErrorMessage(string stTextBoxValue, bool bName)
        {
            string errorMessage;
            // The prefix rule applies only to the name box (bName true); the non-short-circuit
            // operator evaluates both sides but gives the same result here.
            if (stTextBoxValue.StartsWith(RefactoringConstants.MM_PREFIX) == true & bName == true)
            {
                errorMessage = String.Format(Resources.ErrorIdentifierHasToStartWithMM);
            }
            else if (IsValidIdentifier(stTextBoxValue) == false)
            {
                errorMessage = String.Format(Resources.Error_Not_Valid_IEC, stTextBoxValue);
            }
            else
            {
                string InstanceName;
                if (stTextBoxValue.StartsWith(RefactoringConstants.MM_PREFIX))
                {
                    InstanceName = stTextBoxValue.Remove(0, 3);
                }
                else
                {
                    InstanceName = stTextBoxValue;
                }
                // The existence check runs only for the instance box and uses the text without its
                // leading prefix.
                if (IsInstanceExisting(InstanceName) == true & bName == false)
                {
                    errorMessage = String.Format(Resources.Error_Name_Already_Exists, stTextBoxValue);
                }
                else
                {
                    return string.Empty;
                }
            }
            return errorMessage;
        }

        #region Name and UserDefinedName


        /// <summary>
        /// Validates the type
        /// </summary>
        /// <param name="st"></param>
        /// <returns></returns>
        private bool IsValidIdentifier(string st)
        {
            // The bare prefix on its own is rejected before the scanner runs.
            if (st.Equals(RefactoringConstants.MM_PREFIX))
            {
                return false;
            }

            IToken token;
            // The text is valid only when the scanner matches a whole identifier token; a partial
            // match or any other token type fails.
            if (APEnvironment.LanguageModelMgr.CreateScanner(st, false /*caseSensitive*/, false, false, false).Match(
                        TokenType.Identifier, true /*full*/, out token) > 0)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region IsInstanceExisting
        /// <summary>
        /// Checks whether there already is a global variable with name stBaseName
        /// </summary>
        /// <param name="stBaseName">global variable name</param>
        /// <returns>true = already existing global variable; false = there is no global variable with the name of stBaseName</returns>
        private bool IsInstanceExisting(string stBaseName)
        {
            // Null or empty names count as not existing without asking the helper, so an empty
            // instance box never reports a clash.
            if (string.IsNullOrEmpty(stBaseName))
            {
                return false;
            }

            return AlleTroHelper.IsInstanceExisting(stBaseName);
        }

        #endregion

        #endregion

        /// <summary>
        /// Wired to both SelectedIndexChanged and TabIndexChanged; clearing both trees keeps a
        /// selection in the hidden tab from being picked up by checks that test one tree before the
        /// other.
        /// </summary>
        private void OnTabIndexChanged(object sender, EventArgs e)
        {
            _treeViewMMLanrovel.DeselectAll();
            _treeViewMMUser.DeselectAll();
        }


        /// <summary>
        /// The button's DialogResult is OK, so the dialog closes with OK unless this handler sets
        /// Cancel.
        /// </summary>
        private void _buttonOK_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                // Both buttons are disabled while checking; the finally block re-enables them and
                // resets the cursor, also after the early return.
                _buttonOK.Enabled = _buttonCancel.Enabled = false;

                string errorMessage = string.Empty;
                if (IsValidIdentifier(_tbName.Text) == false)
                {
                    // The template-existence check uses the root name, so the message reports
                    // either a name clash or an invalid identifier for it.
                    if (AlleTroHelper.IsMachineModuleTemplateAlreadyExisting(_tbRootName.Text, _selectedObject) == true)
                    {
                        errorMessage = string.Format(Resources.Error_Name_Already_Exists, _tbRootName.Text);
                    }
                    else
                    {
                        errorMessage = String.Format(Resources.Error_Not_Valid_IEC, _tbRootName.Text);
                    }
                    // Setting Cancel closes the dialog with Cancel, so the caller does not run the
                    // import.
                    this.DialogResult = DialogResult.Cancel;
                    errorMessage = (Resources.Error_Insert_MM + " " + errorMessage);
                    APEnvironment.Engine.MessageService.Error(errorMessage);
                    return;
                }
                else if (IsTreeViewNodeSelected(_treeViewMMLanrovel) == false && IsTreeViewNodeSelected(_treeViewMMUser) == false)
                {
                    this.DialogResult = DialogResult.Cancel;
                    errorMessage = Resources.Error_No_Node_Selected;
                    APEnvironment.Engine.MessageService.Error(errorMessage);
                }
            }
            finally
            {
                _buttonOK.Enabled = _buttonCancel.Enabled = true;
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        private void _treeViewMMLanrovel_Validating(object sender, CancelEventArgs e)
        {
            this.ValidateTreeView(_treeViewMMLanrovel);
        }
        private void _treeViewMMUser_Validating(object sender, CancelEventArgs e)
        {
            this.ValidateTreeView(_treeViewMMUser);
        }

        /// <summary>
        /// Only sets or clears the error icon; the event is never cancelled, so focus can still
        /// leave the tree.
        /// </summary>
        private void ValidateTreeView(TreeTableView treeView)
        {
            string validationErrorMessage;
            if (this.IsTreeViewNodeSelected(treeView) == true)
            {
                validationErrorMessage = string.Empty;
            }
            else
            {
                validationErrorMessage = Resources.Error_No_Node_Selected;
            }
            _errorProvider.SetError(treeView, validationErrorMessage);
        }

        private void _descriptionLabel_Click(object sender, EventArgs e)
        {

        }

        private void OnUserDefinedTextBoxChanged(object sender, EventArgs e)
        {
            // Validates the instance box (bName false), which also checks for an existing
            // instance, then recomputes OK.
            ValidatingTextBoxName(_tbUserDefinedBaseName, false);
            ButtonOkEnabled();
        }

        /// <summary>
        /// KeyDown fires before the key changes the text, so the flag compares the text as it was
        /// before this keystroke.
        /// </summary>
        private void _tbName_KeyDown(object sender, KeyEventArgs e)
        {
            if (IsValidNodeSelected() == true)
            {
                string defaultName = GetTBName();
                if (defaultName.StartsWith(RefactoringConstants.MM_PREFIX))
                {
                    // Strips the prefix by its actual length, matching what
                    // SetMachineModuleNameDefault shows, so an untouched default compares equal.
                    defaultName = defaultName.Remove(0, RefactoringConstants.MM_PREFIX.Length);
                }
                _bNameEditedByUser = _tbName.Text != defaultName;
            }
        }

        /// <summary>
        /// Like the name handler, this compares the text before the keystroke;
        /// OnUserDefinedTextBoxChanged updates the flag again after the change.
        /// </summary>
        private void _tbUserDefinedBaseName_KeyDown(object sender, KeyEventArgs e)
        {
            if (IsValidNodeSelected() == true)
            {
                _bInstanceEditedByUser = _tbUserDefinedBaseName.Text != GetInstanceName();
            }
        }
    }
    #endregion
}
