/*
 * A modal dialog that edits a search scope. The caller sets Filter, shows the form, and after OK
 * reads back a new filter built from the controls. OnLoad fills the object-type list and the saved
 * scheme names, then SearchFilterToUserInput turns the given filter into control settings;
 * UserInputToSearchFilter does the reverse when OK is clicked or a scheme is saved. Saved schemes
 * are kept in OptionsHelper and picked in the combo box, and two flags stop the combo, the type
 * list and the name box from re-triggering each other while code changes them.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;


namespace PELTELOR.ElreVia.FindReplace
{
    public class SearchDialog : Form
	{
		#region Fields
		/// <summary>
		/// Serves as both input and result: it must be set before the form loads, and OK replaces
		/// it with a newly built filter, while Cancel leaves the given one in place.
		/// </summary>
		private ISearchFilter _filter;

		/// <summary>
		/// True while code itself changes the scheme combo selection, so the selection handler
		/// updates control states but doesn't load a stored scheme over the controls.
		/// </summary>
		private bool _bDuringImplicitSchemeSelection;
		/// <summary>
		/// True while a stored scheme is being copied into the controls, so the check and text
		/// handlers don't reset the combo to the empty entry as they do on a user edit.
		/// </summary>
		private bool _bDuringUserSchemeSelection;
		#endregion
		private RadioButton _entireProjectRadioButton;
		private RadioButton _withinTheFollowingObjectsRadioButton;
		private Label _objectTypesLabel;
		private CheckedListBox _objectTypesCheckedListBox;
		private TextBox _nameFilterTextBox;
		private Label _nameFilterLabel;
		private Label _schemeLabel;
		private ComboBox _schemeComboBox;
		private Button _saveAsButton;
		private Button _removeButton;
		private RadioButton _activeEditorRadioButton;
		private Button _okButton;
		private Button _cancelButton;
		private RadioButton _allOpenEditorsRadioButton;
		private Label _captionLabel;
		private Label _divider1;
		private Label _divider2;
		private RadioButton _selectionOnlyRadioButton;
		private RadioButton _entireProjectAndAllSrcLibsradioButton;
		private RadioButton _selectedObjectsRecursiveRadioButton;


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private Container components = null;
        
        public SearchDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

        #region Override

        #region Properties
		public ISearchFilter Filter
		{
			get { return _filter; }
			set { _filter = value; }
		}
        #endregion // Properties

        #region Methods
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
        #endregion // Methods

        /// <summary>
        /// The null check runs before base.OnLoad, so with no filter the Load event is never
        /// raised.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (_filter == null)
            {
                throw new InvalidOperationException("The filter has not been initialized yet.");
            }

            base.OnLoad(e);

            Core.Objects.IObjectFactory[] objectFactories = APEnvironment.ObjectMgr.ObjectFactoryManager.Factories;
            Debug.Assert(objectFactories != null);

            //Get supported object types and fills _objectTypesCheckedListBox
            foreach (Core.Objects.IObjectFactory factory in objectFactories)
            {
                //hide all with interface IHiddenObject
                if (!typeof(IHiddenObject).IsAssignableFrom(factory.ObjectType))
                {
                    // The factory's type GUID identifies the entry, and its Name is what the
                    // sorted list shows and sorts by, through ObjectTypeItem.ToString.
                    Guid guid = Core.Components.TypeGuidAttribute.FromObject(factory).Guid;
                    string stName = factory.Name;
                    ObjectTypeItem item = new ObjectTypeItem(guid, stName);
                    _objectTypesCheckedListBox.Items.Add(item);
                }
            }


            string[] userDefinedSearchFilterNames = OptionsHelper.UserDefinedSearchFilterNames;
            Debug.Assert(userDefinedSearchFilterNames != null);

            //fill _schemeComboBox (add all existing and sort them)
            foreach (string name in userDefinedSearchFilterNames)
            {
                _schemeComboBox.Items.Add(name);
            }
            // The combo is Sorted, so Add returns the position where the item landed, and that
            // index is selected. The empty entry stands for no saved scheme. Selecting it raises
            // the selection handler with both flags clear.
            _schemeComboBox.SelectedIndex = _schemeComboBox.Items.Add(String.Empty);

            //fill _nameFilterTextBox and _objectTypesCheckedListBox
            SearchFilterToUserInput(_filter);

        }
        #endregion //Override

        #region Methods
        /// <summary>
        /// The scheme, type list and name filter controls are enabled only while the
        /// within-the-following-objects option is checked. Remove also needs a non-empty scheme
        /// name, so it stays disabled while the empty entry is selected.
        /// </summary>
        private void UpdateControlStates()
        {
            bool bObjectSelectionControlsEnabled = _withinTheFollowingObjectsRadioButton.Checked;

            bool bSchemeSelected = (_schemeComboBox.SelectedItem != null &&
                _schemeComboBox.SelectedItem.ToString().Length > 0);

            _schemeLabel.Enabled = bObjectSelectionControlsEnabled;
            _schemeComboBox.Enabled = bObjectSelectionControlsEnabled;
            _saveAsButton.Enabled = bObjectSelectionControlsEnabled;
            _removeButton.Enabled = (bObjectSelectionControlsEnabled && bSchemeSelected);
            _objectTypesLabel.Enabled = bObjectSelectionControlsEnabled;
            _objectTypesCheckedListBox.Enabled = bObjectSelectionControlsEnabled;
            _nameFilterLabel.Enabled = bObjectSelectionControlsEnabled;
            _nameFilterTextBox.Enabled = bObjectSelectionControlsEnabled;
        }

        /// <summary>
        /// Tests the radio buttons in a fixed order and returns a new filter for the first checked
        /// one. If none of the six named buttons is checked, the within-the-following-objects case
        /// is assumed and a user-defined filter is built. PersistentName isn't set here; the save
        /// path sets it.
        /// </summary>
        private ISearchFilter UserInputToSearchFilter()
        {
            if (_entireProjectRadioButton.Checked)
            {
                return new EntireProjectSearchFilter();
            }
            else if (_entireProjectAndAllSrcLibsradioButton.Checked)
            {
                return new EntireProjectAndAllSourceLibrariesSearchFilter();
            }
            else if (_allOpenEditorsRadioButton.Checked)
            {
                return new AllOpenEditorsSearchFilter();
            }
            else if (_activeEditorRadioButton.Checked)
            {
                return new ActiveEditorSearchFilter();
            }
            else if (_selectionOnlyRadioButton.Checked)
            {
                return new SelectionOnlySearchFilter();
            }
            else if (_selectedObjectsRecursiveRadioButton.Checked)
            {
                return new SelectedObjectsRecursiveSearchFilter();
            }
            else
            {
                // CheckedItems follows list order, which is sorted by name. So with three types
                // checked, the array holds their three GUIDs in name order; with none checked, it
                // is empty.
                Guid[] objectTypes = new Guid[_objectTypesCheckedListBox.CheckedItems.Count];
                for (int i = 0; i < objectTypes.Length; i++)
                {
                    objectTypes[i] = ((ObjectTypeItem)_objectTypesCheckedListBox.CheckedItems[i]).Guid;
                }

                return new UserDefinedSearchFilter()
                {
                    ObjectTypes = objectTypes,
                    NameFilter = _nameFilterTextBox.Text
                };
            }
        }

        /// <summary>
        /// Checks one radio button per known filter type. Only a user-defined filter also sets the
        /// scheme combo, the name text and the check boxes; other types leave those controls as
        /// they are. Setting these controls raises their change handlers, so the two flags decide
        /// whether the combo gets reset or a scheme gets reloaded.
        /// </summary>
        private void SearchFilterToUserInput(ISearchFilter searchFilter)
        {
            if (searchFilter is EntireProjectSearchFilter)
            {
                _entireProjectRadioButton.Checked = true;
            }
            else if (searchFilter is EntireProjectAndAllSourceLibrariesSearchFilter)
            {
                _entireProjectAndAllSrcLibsradioButton.Checked = true;
            }
            else if (searchFilter is AllOpenEditorsSearchFilter)
            {
                _allOpenEditorsRadioButton.Checked = true;
            }
            else if (searchFilter is ActiveEditorSearchFilter)
            {
                _activeEditorRadioButton.Checked = true;
            }
            else if (searchFilter is SelectionOnlySearchFilter)
            {
                _selectionOnlyRadioButton.Checked = true;
            }
            else if (searchFilter is SelectedObjectsRecursiveSearchFilter)
            {
                _selectedObjectsRecursiveRadioButton.Checked = true;
            }
            else if (searchFilter is UserDefinedSearchFilter)
            {
                _withinTheFollowingObjectsRadioButton.Checked = true;

                if (searchFilter.PersistentName != null) //select an existing scheme
                {
                    int nSchemeIndex = _schemeComboBox.Items.IndexOf(searchFilter.PersistentName);
                    // A scheme name missing from the combo is added rather than dropped; because
                    // the combo is Sorted, Add's return value is the index to select.
                    if (nSchemeIndex < 0)
                    {
                        nSchemeIndex = _schemeComboBox.Items.Add(searchFilter.PersistentName);
                    }
                    _schemeComboBox.SelectedIndex = nSchemeIndex;
                }
                else
                {
                    // With no persistent name, the empty entry is chosen, so the settings aren't
                    // tied to any stored scheme.
                    _schemeComboBox.SelectedItem = String.Empty;
                }

                _nameFilterTextBox.Text = ((UserDefinedSearchFilter)searchFilter).NameFilter;

                Guid[] selectedObjectTypes = ((UserDefinedSearchFilter)searchFilter).ObjectTypes;
                // Every entry is set explicitly: checked when its GUID is in the filter's list,
                // unchecked otherwise. This way checks left from an earlier scheme don't carry
                // over.
                for (int i = 0; i < _objectTypesCheckedListBox.Items.Count; i++)
                {
                    ObjectTypeItem item = (ObjectTypeItem)_objectTypesCheckedListBox.Items[i];
                    Debug.Assert(item != null);
                    if (Array.IndexOf(selectedObjectTypes, item.Guid) >= 0)
                    {
                        _objectTypesCheckedListBox.SetItemChecked(i, true);
                    }
                    else
                    {
                        _objectTypesCheckedListBox.SetItemChecked(i, false);
                    }
                }
            }
            else
            {
                // Any other filter type leaves the controls unchanged; only debug builds report
                // it.
                Debug.Fail("Unknown search filter type.");
            }
        }
        #endregion // Methods

        #region Initialization
        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchDialog));
            this._captionLabel = new System.Windows.Forms.Label();
            this._entireProjectRadioButton = new System.Windows.Forms.RadioButton();
            this._withinTheFollowingObjectsRadioButton = new System.Windows.Forms.RadioButton();
            this._objectTypesLabel = new System.Windows.Forms.Label();
            this._objectTypesCheckedListBox = new System.Windows.Forms.CheckedListBox();
            this._nameFilterTextBox = new System.Windows.Forms.TextBox();
            this._nameFilterLabel = new System.Windows.Forms.Label();
            this._schemeLabel = new System.Windows.Forms.Label();
            this._schemeComboBox = new System.Windows.Forms.ComboBox();
            this._saveAsButton = new System.Windows.Forms.Button();
            this._removeButton = new System.Windows.Forms.Button();
            this._allOpenEditorsRadioButton = new System.Windows.Forms.RadioButton();
            this._activeEditorRadioButton = new System.Windows.Forms.RadioButton();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._divider1 = new System.Windows.Forms.Label();
            this._divider2 = new System.Windows.Forms.Label();
            this._selectionOnlyRadioButton = new System.Windows.Forms.RadioButton();
            this._entireProjectAndAllSrcLibsradioButton = new System.Windows.Forms.RadioButton();
            this._selectedObjectsRecursiveRadioButton = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // _captionLabel
            // 
            resources.ApplyResources(this._captionLabel, "_captionLabel");
            this._captionLabel.Name = "_captionLabel";
            // 
            // _entireProjectRadioButton
            // 
            this._entireProjectRadioButton.Checked = true;
            resources.ApplyResources(this._entireProjectRadioButton, "_entireProjectRadioButton");
            this._entireProjectRadioButton.Name = "_entireProjectRadioButton";
            this._entireProjectRadioButton.TabStop = true;
            this._entireProjectRadioButton.CheckedChanged += new System.EventHandler(this.OnEntireProjectRadioButtonCheckedChanged);
            // 
            // _withinTheFollowingObjectsRadioButton
            // 
            resources.ApplyResources(this._withinTheFollowingObjectsRadioButton, "_withinTheFollowingObjectsRadioButton");
            this._withinTheFollowingObjectsRadioButton.Name = "_withinTheFollowingObjectsRadioButton";
            this._withinTheFollowingObjectsRadioButton.CheckedChanged += new System.EventHandler(this.OnWithinTheFollowingObjectsRadioButtonCheckedChanged);
            // 
            // _objectTypesLabel
            // 
            resources.ApplyResources(this._objectTypesLabel, "_objectTypesLabel");
            this._objectTypesLabel.Name = "_objectTypesLabel";
            // 
            // _objectTypesCheckedListBox
            // 
            this._objectTypesCheckedListBox.CheckOnClick = true;
            resources.ApplyResources(this._objectTypesCheckedListBox, "_objectTypesCheckedListBox");
            this._objectTypesCheckedListBox.Name = "_objectTypesCheckedListBox";
            this._objectTypesCheckedListBox.Sorted = true;
            this._objectTypesCheckedListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnObjectTypesCheckedListBox);
            // 
            // _nameFilterTextBox
            // 
            resources.ApplyResources(this._nameFilterTextBox, "_nameFilterTextBox");
            this._nameFilterTextBox.Name = "_nameFilterTextBox";
            this._nameFilterTextBox.TextChanged += new System.EventHandler(this.OnNameFilterTextBoxTextChanged);
            // 
            // _nameFilterLabel
            // 
            resources.ApplyResources(this._nameFilterLabel, "_nameFilterLabel");
            this._nameFilterLabel.Name = "_nameFilterLabel";
            // 
            // _schemeLabel
            // 
            resources.ApplyResources(this._schemeLabel, "_schemeLabel");
            this._schemeLabel.Name = "_schemeLabel";
            // 
            // _schemeComboBox
            // 
            this._schemeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._schemeComboBox, "_schemeComboBox");
            this._schemeComboBox.Name = "_schemeComboBox";
            this._schemeComboBox.Sorted = true;
            this._schemeComboBox.SelectedIndexChanged += new System.EventHandler(this.OnSchemeComboBoxSelectedIndexChanged);
            // 
            // _saveAsButton
            // 
            resources.ApplyResources(this._saveAsButton, "_saveAsButton");
            this._saveAsButton.Name = "_saveAsButton";
            this._saveAsButton.Click += new System.EventHandler(this.OnSaveAsButtonClick);
            // 
            // _removeButton
            // 
            resources.ApplyResources(this._removeButton, "_removeButton");
            this._removeButton.Name = "_removeButton";
            this._removeButton.Click += new System.EventHandler(this.OnRemoveButtonClick);
            // 
            // _allOpenEditorsRadioButton
            // 
            resources.ApplyResources(this._allOpenEditorsRadioButton, "_allOpenEditorsRadioButton");
            this._allOpenEditorsRadioButton.Name = "_allOpenEditorsRadioButton";
            this._allOpenEditorsRadioButton.CheckedChanged += new System.EventHandler(this.OnAllOpenEditorsRadioButtonCheckedChanged);
            // 
            // _activeEditorRadioButton
            // 
            resources.ApplyResources(this._activeEditorRadioButton, "_activeEditorRadioButton");
            this._activeEditorRadioButton.Name = "_activeEditorRadioButton";
            this._activeEditorRadioButton.CheckedChanged += new System.EventHandler(this.OnActiveEditorRadioButtonCheckedChanged);
            // 
            // _okButton
            // 
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            this._okButton.Click += new System.EventHandler(this.OnOkButtonClick);
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            // 
            // _divider1
            // 
            this._divider1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._divider1, "_divider1");
            this._divider1.Name = "_divider1";
            // 
            // _divider2
            // 
            this._divider2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._divider2, "_divider2");
            this._divider2.Name = "_divider2";
            // 
            // _selectionOnlyRadioButton
            // 
            resources.ApplyResources(this._selectionOnlyRadioButton, "_selectionOnlyRadioButton");
            this._selectionOnlyRadioButton.Name = "_selectionOnlyRadioButton";
            // 
            // _entireProjectAndAllSrcLibsradioButton
            // 
            resources.ApplyResources(this._entireProjectAndAllSrcLibsradioButton, "_entireProjectAndAllSrcLibsradioButton");
            this._entireProjectAndAllSrcLibsradioButton.Name = "_entireProjectAndAllSrcLibsradioButton";
            this._entireProjectAndAllSrcLibsradioButton.TabStop = true;
            this._entireProjectAndAllSrcLibsradioButton.UseVisualStyleBackColor = true;
            this._entireProjectAndAllSrcLibsradioButton.CheckedChanged += new System.EventHandler(this.OnEntireProjectAndAllSrcLibsRadioButtonCheckedChanged);
            // 
            // _selectedObjectsRecursiveRadioButton
            // 
            resources.ApplyResources(this._selectedObjectsRecursiveRadioButton, "_selectedObjectsRecursiveRadioButton");
            this._selectedObjectsRecursiveRadioButton.Name = "_selectedObjectsRecursiveRadioButton";
            this._selectedObjectsRecursiveRadioButton.TabStop = true;
            this._selectedObjectsRecursiveRadioButton.UseVisualStyleBackColor = true;
            // 
            // SearchDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._selectedObjectsRecursiveRadioButton);
            this.Controls.Add(this._entireProjectAndAllSrcLibsradioButton);
            this.Controls.Add(this._selectionOnlyRadioButton);
            this.Controls.Add(this._divider2);
            this.Controls.Add(this._divider1);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._activeEditorRadioButton);
            this.Controls.Add(this._allOpenEditorsRadioButton);
            this.Controls.Add(this._removeButton);
            this.Controls.Add(this._saveAsButton);
            this.Controls.Add(this._schemeComboBox);
            this.Controls.Add(this._schemeLabel);
            this.Controls.Add(this._nameFilterLabel);
            this.Controls.Add(this._nameFilterTextBox);
            this.Controls.Add(this._objectTypesLabel);
            this.Controls.Add(this._objectTypesCheckedListBox);
            this.Controls.Add(this._withinTheFollowingObjectsRadioButton);
            this.Controls.Add(this._entireProjectRadioButton);
            this.Controls.Add(this._captionLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SearchDialog";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion // Designer generated code

        #endregion // Initialization

        #region EventHandling
        /// <summary>
        /// The radio handlers only refresh enabled states. CheckedChanged fires both for the button
        /// being checked and for the one losing its check.
        /// </summary>
        private void OnEntireProjectRadioButtonCheckedChanged(object sender, System.EventArgs e)
        {
            UpdateControlStates();
        }

        private void OnEntireProjectAndAllSrcLibsRadioButtonCheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void OnWithinTheFollowingObjectsRadioButtonCheckedChanged(object sender, System.EventArgs e)
        {
            UpdateControlStates();
        }

        private void OnAllOpenEditorsRadioButtonCheckedChanged(object sender, System.EventArgs e)
        {
            UpdateControlStates();
        }

        private void OnActiveEditorRadioButtonCheckedChanged(object sender, System.EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// States are updated first, so Remove follows the new selection. Then, unless code made
        /// the change, the named scheme is fetched from the options and copied into the controls
        /// with the user-scheme flag set, so the copy doesn't clear the selection that caused it.
        /// </summary>
        private void OnSchemeComboBoxSelectedIndexChanged(object sender, System.EventArgs e)
        {
            UpdateControlStates();

            if (!_bDuringImplicitSchemeSelection)
            {
                UserDefinedSearchFilter userDefFilter = OptionsHelper.GetUserDefinedSearchFilter(_schemeComboBox.SelectedItem.ToString());
                if (userDefFilter != null)
                {
                    try
                    {
                        _bDuringUserSchemeSelection = true;
                        SearchFilterToUserInput(userDefFilter);
                    }
                    finally
                    {
                        _bDuringUserSchemeSelection = false;
                    }
                }
            }
        }

        private void OnSaveAsButtonClick(object sender, System.EventArgs e)
        {
            SaveSchemeDialog dlg = new SaveSchemeDialog();
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                string schemeName = dlg.SchemeName;

                // An existing name needs confirmation, with No as the default. Yes removes the old
                // scheme so the new one takes its place; No returns without saving.
                if (OptionsHelper.GetUserDefinedSearchFilter(schemeName) != null)
                {
                    IEngine engine = (IEngine)APEnvironment.Engine;
                    string msg = engine.ResourceManager.GetString(typeof(Strings), "SchemeIsAlreadyExisting");
                    if (engine.MessageService.Prompt(msg, PromptChoice.YesNo, PromptResult.No) == PromptResult.Yes)
                    {
                        // overwrite scheme
                        OptionsHelper.RemoveUserDefinedSearchFilter(schemeName);
                    }
                    else
                    {
                        return;
                    }
                }

                // Save As is enabled only in the within-the-following-objects mode, so the built
                // filter is the user-defined kind the assert expects.
                UserDefinedSearchFilter newUserDefinedSearchFilter = UserInputToSearchFilter() as UserDefinedSearchFilter;
                Debug.Assert(newUserDefinedSearchFilter != null);
                newUserDefinedSearchFilter.PersistentName = schemeName;

                OptionsHelper.AddUserDefinedSearchFilter(newUserDefinedSearchFilter);

                // Shows the saved scheme as selected, adding its name to the combo when it is new;
                // the implicit flag keeps the selection handler from reloading the filter just
                // saved.
                try
                {
                    _bDuringImplicitSchemeSelection = true;
                    SearchFilterToUserInput(newUserDefinedSearchFilter);
                }
                finally
                {
                    _bDuringImplicitSchemeSelection = false;
                }
            }
        }

        /// <summary>
        /// A check change made by the user detaches the settings from any saved scheme by selecting
        /// the empty entry. This is skipped while a scheme is being loaded, and the implicit flag
        /// stops the combo handler from loading anything.
        /// </summary>
        private void OnObjectTypesCheckedListBox(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            if (!_bDuringUserSchemeSelection)
            {
                try
                {
                    _bDuringImplicitSchemeSelection = true;
                    _schemeComboBox.SelectedItem = String.Empty;
                }
                finally
                {
                    _bDuringImplicitSchemeSelection = false;
                }
            }
        }

        /// <summary>
        /// Follows the same rule as the type list: editing the name filter by hand drops the scheme
        /// selection.
        /// </summary>
        private void OnNameFilterTextBoxTextChanged(object sender, System.EventArgs e)
        {
            if (!_bDuringUserSchemeSelection)
            {
                try
                {
                    _bDuringImplicitSchemeSelection = true;
                    _schemeComboBox.SelectedItem = String.Empty;
                    
                }
                finally
                {
                    _bDuringImplicitSchemeSelection = false;
                }
            }
        }

        /// <summary>
        /// Deletes the scheme from the options and from the combo, then selects the empty entry;
        /// that selection change reruns UpdateControlStates, which disables Remove again.
        /// </summary>
        private void OnRemoveButtonClick(object sender, System.EventArgs e)
        {
            if (_schemeComboBox.SelectedItem != null)
            {
                OptionsHelper.RemoveUserDefinedSearchFilter(_schemeComboBox.SelectedItem.ToString());
                _schemeComboBox.Items.Remove(_schemeComboBox.SelectedItem);
                _schemeComboBox.SelectedItem = String.Empty;
            }
        }

        /// <summary>
        /// Runs before the dialog closes with OK, including when Enter triggers the accept button,
        /// so Filter holds the newly built filter once ShowDialog returns OK this way.
        /// </summary>
        private void OnOkButtonClick(object sender, System.EventArgs e)
        {
            _filter = UserInputToSearchFilter();
        }

        #endregion // EventHandling
    }
    #region HelpClass ObjectTypeItem
    /// <summary>
    /// Helpclass for SearchDialog. Objects of this class will added to/removed from the checkedListBox.
    /// </summary>
    internal class ObjectTypeItem
    {
        /// <summary>
        /// Identifies the object type inside a filter; the name is only used for display and
        /// sorting.
        /// </summary>
        private Guid _guid;
        private string _stName;

        public ObjectTypeItem(Guid guid, string stName)
        {
            _guid = guid;
            _stName = stName;
        }

        public Guid Guid
        {
            get { return _guid; }
        }

        /// <summary>
        /// The checked list box shows and sorts its entries by this text.
        /// </summary>
        public override string ToString()
        {
            return _stName;
        }
    }
    #endregion HelpClass ObjectTypeItem
}
