using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_library_properties.htm")]
    [AssociatedOnlineHelpTopic("core.LibManEditor.LibraryManager.chm::/Properties_of_library.htm")]
    public class PropertiesDialog : System.Windows.Forms.Form
    {
        #region Fields

        private ILibManItem[]         _lmis;

        private System.Collections.Generic.IList<string> _blacklistedLibraries;

        private string                _stNamespace;
        private string                _stDefaultLibrary;
        private string                _stVersion;
        private CheckState            _hideWhenReferencedAsDependency;
        private CheckState            _publishSymbolsInContainer;
        private CheckState            _qualifiedAccessOnly;
        private CheckState            _optional;

        // old values are only used to determine whether values actually have changed at all
        // and shall thus only be saved when exiting via the OK button
        private string                _oldNamespace;
        private string                _oldDefaultLibrary;
        private string                _oldVersion;
        private CheckState            _oldHideWhenReferencedAsDependency;
        private CheckState            _oldPublishSymbolsInContainer;
        private CheckState            _oldQualifiedAccessOnly;
        private CheckState            _oldOptional;

        private bool                  _bAtLeastOneInheritedPoolLibrary;

        private System.ComponentModel.IContainer components = null;
        private GroupBox _visibilityGroupBox;
        private Label _explanationLabel;
        private CheckBox _hideCheckBox;
        private CheckBox _publishCheckBox;
        private GroupBox _versionGroupBox;
        private RadioButton _newestVersionRadioButton;
        private ComboBox _specificVersionComboBox;
        private RadioButton _specificVersionRadioButton;
        private GroupBox _generalGroupBox;
        private TextBox _namespaceTextBox;
        private Label _namespaceLabel;
        private Button _cancelButton;
        private Button _okButton;
        private Label _defaultLibraryLabel;
        private TextBox _defaultLibraryTextBox;
        private Button _defaultLibraryButton;
        private CheckBox _cbQualifiedOnly;
        private System.Windows.Forms.CheckBox _optionalCheckBox;

        #endregion

        #region Constructors

        public PropertiesDialog()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        public void Initialize(ILibManObject lmo, LibManCtrl.LibraryTreeNode[] selectedTopLevelNodes, System.Collections.Generic.IList<string> blacklistedLibraries)
        {
            if (lmo == null)
                throw new System.ArgumentNullException("lmo");
            if (selectedTopLevelNodes == null)
                throw new System.ArgumentNullException("selectedTopLevelNodes");

            _lmis = new ILibManItem[selectedTopLevelNodes.Length];

            for (int i = 0; i < selectedTopLevelNodes.Length; ++i)
                _lmis[i] = selectedTopLevelNodes[i].Item;

            if (_lmis.Length == 1)
                Text = string.Format("{0} - {1}", Text, _lmis[0].Name);

            _blacklistedLibraries = blacklistedLibraries;
            _bAtLeastOneInheritedPoolLibrary = selectedTopLevelNodes.OfType<LibManCtrl.InheritedPoolLibraryTreeNode>().Any();

            if (!OptionsHelper.ShowDefaultLibraryProperty)
            {
                _defaultLibraryLabel.Visible = false;
                _defaultLibraryTextBox.Visible = false;
                _defaultLibraryButton.Visible = false;
            }
        }

        #endregion

        #region Properties

        public bool HasChanges
        {
            get
            {
                return _oldNamespace != _stNamespace || _oldDefaultLibrary != _stDefaultLibrary
                    || _oldVersion != _stVersion || _oldHideWhenReferencedAsDependency != _hideWhenReferencedAsDependency 
                    || _oldPublishSymbolsInContainer != _publishSymbolsInContainer || _oldQualifiedAccessOnly != _qualifiedAccessOnly
                    || _oldOptional != _optional;
            }
        }

        public string Namespace
        {
            get { return _stNamespace; }
        }

        public string DefaultLibrary
        {
            get { return _stDefaultLibrary; }
        }

        public string Version
        {
            get { return _stVersion; }
        }

        public CheckState HideWhenReferencedAsDependency
        {
            get { return _hideWhenReferencedAsDependency; }
        }

        public CheckState PublishSymbolsInContainer
        {
            get { return _publishSymbolsInContainer; }
        }

        public CheckState QualifiedAccessOnly
        {
            get { return _qualifiedAccessOnly; }
        }

        public CheckState Optional
        {
            get { return _optional; }
        }

        #endregion

        #region Protected methods

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be fixed with FENVAVEL-81986")]
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            if (_lmis == null)
                throw new System.InvalidOperationException("This dialog has not been initialized yet.");
            if (_lmis.Length < 1)
                throw new System.InvalidOperationException("Must be initialized with at least one library.");

            if (_lmis.Length == 1)
            {
                _generalGroupBox.Enabled = true;

                _namespaceTextBox.Text = _lmis[0].Namespace;

                if (_lmis[0] is IPlaceholderLibManItem)
                {
                    _defaultLibraryTextBox.Text = ((IPlaceholderLibManItem)_lmis[0]).DefaultResolution;
                    _defaultLibraryLabel.Enabled = true;
                    _defaultLibraryTextBox.Enabled = true;
                    _defaultLibraryButton.Enabled = true;
                }
                else
                {
                    _defaultLibraryLabel.Enabled = false;
                    _defaultLibraryTextBox.Enabled = false;
                    _defaultLibraryButton.Enabled = false;
                }
            }
            else
                _generalGroupBox.Enabled = false;

            bool bVersionManaged           = false;
            bool bVersionSpecific          = true;
            bool bVersionLatest            = true;
            string stVersion               = null;

            Utilities.LList<System.Version> versions = new Utilities.LList<System.Version>();
            bool bFirst = true;

            foreach (ILibManItem lmi in _lmis)
            {
                if (lmi is IManagedLibManItem)
                {
                    bVersionManaged = true;

                    string stTitle, stCompany;
                    ILibraryVersion version;
                    bool bParsed = Common.ParseDisplayName(lmi.Name, out stTitle, out version, out stCompany);
                    System.Diagnostics.Debug.Assert(bParsed);

                    if (version is IExactVersion)
                    {
                        bVersionLatest = false;
                        if (stVersion == null)
                            stVersion = version.ToString();
                        else if (stVersion != version.ToString())
                            stVersion = string.Empty; // mixed versions -> clear
                    }
                    else
                        bVersionSpecific = false;

                    // we need to lookup the available versions for this library
                    // on more than one selected library just use the set of versions for the first one,
                    // this makes it easier to implement and is good enough
                    if (bFirst)
                    {
                        IManagedLibrary[] availableLibraries = APEnvironment.ManagedLibraryMgr.GetAllLibraries(true);
                        System.Diagnostics.Debug.Assert(availableLibraries != null);

                        foreach (IManagedLibrary entry in availableLibraries)
                        {
                            if (string.Compare(entry.Title, stTitle, System.StringComparison.OrdinalIgnoreCase) == 0
                                && string.Compare(entry.Company, stCompany, System.StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                if (!Common.IsLibraryBlacklistedInDeviceDescr(entry.DisplayName, _blacklistedLibraries))
                                    versions.Add(entry.Version);
                                else
                                {
                                    // disable the "newest version" radio button if there is at least one version of this library blacklisted!
                                    _newestVersionRadioButton.Enabled = false;

                                    // select the radio button for the specific version instead if necessary
                                    bVersionLatest = false;
                                    bVersionSpecific = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int i = versions.Count - 1; i >= 0; --i)
                        {
                            string stDisplayName = string.Format("{0}, {1} ({2})", stTitle, versions[i], stCompany);
                            IManagedLibraryRepository libRep;
                            if (APEnvironment.ManagedLibraryMgr.FindLibrary(stDisplayName, out libRep) == null)
                                versions.RemoveAt(i);
                        }
                    }
                }
                else if (lmi is IPlaceholderLibManItem)
                {
                    bVersionManaged = false;
                    bVersionSpecific = false;
                    bVersionLatest = false;
                    stVersion = null;
                    versions.Clear();

                    // the version of one placeholder item disables the version UI for the whole selection
                    break;
                }

                bFirst = false;
            }

            // make sure that every control of the version UI is disabled automatically
            // (depending on the selected libraries, the specific version radio button
            // can be checked, but the control may not be enabled)
            _versionGroupBox.Enabled = bVersionManaged;

            _specificVersionRadioButton.Checked = bVersionSpecific;
            _newestVersionRadioButton.Checked = bVersionLatest;
            _specificVersionComboBox.Text = string.IsNullOrEmpty(stVersion) ? string.Empty : stVersion;

            // sort low to high, then reverse
            versions.Sort();
            versions.Reverse();

            foreach (System.Version version in versions)
                _specificVersionComboBox.Items.Add(version);

            CheckState? checkPublish = null;
            CheckState? checkHide = null;
            CheckState? checkQualifiedOnly = null;
            CheckState? checkOptional = null;
            foreach (ILibManItem lmi in _lmis)
            {
                ExtendedLibManItemAttributes eliAttr = ExtendedLibManItemAttributes.CreateFromItem(lmi);

                ModifyCheckState(ref checkPublish, eliAttr.PublishSymbolsInContainer);
                ModifyCheckState(ref checkHide, eliAttr.HideWhenReferencedAsDependency);
                ModifyCheckState(ref checkQualifiedOnly, eliAttr.QualifiedOnly);
                ModifyCheckState(ref checkOptional, eliAttr.Optional);
            }

            _publishCheckBox.CheckState = checkPublish.Value;
            _hideCheckBox.CheckState = checkHide.Value;
            _cbQualifiedOnly.CheckState = checkQualifiedOnly.Value;
            _optionalCheckBox.CheckState = checkOptional.Value;

            UpdateControlStates();

            GetCurrentControlValues(out _oldNamespace, out _oldDefaultLibrary, out _oldVersion, out _oldHideWhenReferencedAsDependency, out _oldPublishSymbolsInContainer, out _oldQualifiedAccessOnly, out _oldOptional);

            if (_bAtLeastOneInheritedPoolLibrary)
            {
                _cbQualifiedOnly.Enabled = false;
                _hideCheckBox.Enabled = false;
                _publishCheckBox.Enabled = false;
                _optionalCheckBox.Enabled = false;
                _versionGroupBox.Enabled = false;
                _visibilityGroupBox.Enabled = false;
                _generalGroupBox.Enabled = false;
                _okButton.Enabled = false;
                _explanationLabel.Enabled = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        #endregion

        #region Private methods

        private void GetCurrentControlValues(out string @namespace, out string defaultLibrary, out string version, out CheckState hideWhenReferencedAsDependency, out CheckState publishSymbolsInContainer, out CheckState qualifiedAccessOnly, out CheckState optional)
        {
            @namespace = _namespaceTextBox.Text;
            defaultLibrary = _defaultLibraryTextBox.Text;
            if (_specificVersionRadioButton.Checked)
                version = _specificVersionComboBox.Text;
            else if (_newestVersionRadioButton.Checked)
                version = "*";
            else
                version = string.Empty;

            publishSymbolsInContainer = _publishCheckBox.CheckState;
            hideWhenReferencedAsDependency = _hideCheckBox.CheckState;
            qualifiedAccessOnly = _cbQualifiedOnly.CheckState;
            optional = _optionalCheckBox.CheckState;
        }

        private static void ModifyCheckState(ref CheckState? checkState, bool flag)
        {
            if (checkState.HasValue)
            {
                switch (checkState.Value)
                {
                case CheckState.Checked:
                    if (!flag)
                        checkState = CheckState.Indeterminate;
                    break;

                case CheckState.Unchecked:
                    if (flag)
                        checkState = CheckState.Indeterminate;
                    break;
                }
            }
            else
                checkState = flag ? CheckState.Checked : CheckState.Unchecked;
        }

        private void UpdateControlStates()
        {
            _specificVersionComboBox.Enabled = _specificVersionRadioButton.Checked;
        }

        private void _specificVersionRadioButton_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateControlStates();
        }

        private void _newestVersionRadioButton_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateControlStates();
        }

        private void _okButton_Click(object sender, System.EventArgs e)
        {
            if (_lmis.Length == 1 && !CheckIdentifier(_namespaceTextBox.Text))
            {
                APEnvironment.Engine.MessageService.Error(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidNamespace"));
                _namespaceTextBox.Focus();
                _namespaceTextBox.SelectAll();
                DialogResult = DialogResult.None;
                return;
            }

            if (_specificVersionRadioButton.Checked && !CheckVersion(_specificVersionComboBox.Text, _lmis.Length > 1))
            {
                APEnvironment.Engine.MessageService.Error(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidVersion"));
                _specificVersionComboBox.Focus();
                _specificVersionComboBox.SelectAll();
                DialogResult = DialogResult.None;
                return;
            }

            GetCurrentControlValues(out _stNamespace, out _stDefaultLibrary, out _stVersion, out _hideWhenReferencedAsDependency, out _publishSymbolsInContainer, out _qualifiedAccessOnly, out _optional);
        }

        private void _defaultLibraryButton_Click(object sender, System.EventArgs e)
        {
            LibraryUIServices libraryUIServices = new LibraryUIServices();
            string stTitle = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SelectDefaultLibrary");
            string stDescription = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SelectDefaultLibraryDescription");
            string stLibrary = libraryUIServices.SelectLibrary(this, stTitle, stDescription);
            if (stLibrary != null)
                _defaultLibraryTextBox.Text = stLibrary;
        }

        private static bool CheckIdentifier(string stName)
        {
            Core.LanguageModel.IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stName, false, false, false, false);
            System.Diagnostics.Debug.Assert(scanner != null);
            Core.LanguageModel.IToken token;
            int iToken = scanner.Match(Core.LanguageModel.TokenType.eIdentifier, true, out token);
            return iToken > 0;
        }

        private static bool CheckVersion(string stName, bool bAllowEmpty)
        {
            System.Diagnostics.Debug.Assert(stName != null);
            if (stName.Trim().Length == 0)
                return bAllowEmpty;

            try
            {
                new System.Version(stName);
            }
            catch
            {
                return false;
            }

            return true;
        }

        #endregion

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertiesDialog));
            _visibilityGroupBox = new System.Windows.Forms.GroupBox();
            _cbQualifiedOnly = new System.Windows.Forms.CheckBox();
            _hideCheckBox = new System.Windows.Forms.CheckBox();
            _publishCheckBox = new System.Windows.Forms.CheckBox();
            _explanationLabel = new System.Windows.Forms.Label();
            _versionGroupBox = new System.Windows.Forms.GroupBox();
            _newestVersionRadioButton = new System.Windows.Forms.RadioButton();
            _specificVersionComboBox = new System.Windows.Forms.ComboBox();
            _specificVersionRadioButton = new System.Windows.Forms.RadioButton();
            _generalGroupBox = new System.Windows.Forms.GroupBox();
            _defaultLibraryButton = new System.Windows.Forms.Button();
            _defaultLibraryLabel = new System.Windows.Forms.Label();
            _defaultLibraryTextBox = new System.Windows.Forms.TextBox();
            _namespaceLabel = new System.Windows.Forms.Label();
            _namespaceTextBox = new System.Windows.Forms.TextBox();
            _cancelButton = new System.Windows.Forms.Button();
            _okButton = new System.Windows.Forms.Button();
            _optionalCheckBox = new System.Windows.Forms.CheckBox();
            _visibilityGroupBox.SuspendLayout();
            _versionGroupBox.SuspendLayout();
            _generalGroupBox.SuspendLayout();
            SuspendLayout();
            // 
            // _visibilityGroupBox
            // 
            _visibilityGroupBox.Controls.Add(_cbQualifiedOnly);
            _visibilityGroupBox.Controls.Add(_hideCheckBox);
            _visibilityGroupBox.Controls.Add(_publishCheckBox);
            _visibilityGroupBox.Controls.Add(_explanationLabel);
            resources.ApplyResources(_visibilityGroupBox, "_visibilityGroupBox");
            _visibilityGroupBox.Name = "_visibilityGroupBox";
            _visibilityGroupBox.TabStop = false;
            // 
            // _cbQualifiedOnly
            // 
            resources.ApplyResources(_cbQualifiedOnly, "_cbQualifiedOnly");
            _cbQualifiedOnly.Name = "_cbQualifiedOnly";
            _cbQualifiedOnly.UseVisualStyleBackColor = true;
            // 
            // _hideCheckBox
            // 
            resources.ApplyResources(_hideCheckBox, "_hideCheckBox");
            _hideCheckBox.Name = "_hideCheckBox";
            _hideCheckBox.UseVisualStyleBackColor = true;
            // 
            // _publishCheckBox
            // 
            resources.ApplyResources(_publishCheckBox, "_publishCheckBox");
            _publishCheckBox.Name = "_publishCheckBox";
            _publishCheckBox.UseVisualStyleBackColor = true;
            // 
            // _explanationLabel
            // 
            resources.ApplyResources(_explanationLabel, "_explanationLabel");
            _explanationLabel.Name = "_explanationLabel";
            // 
            // _versionGroupBox
            // 
            _versionGroupBox.Controls.Add(_newestVersionRadioButton);
            _versionGroupBox.Controls.Add(_specificVersionComboBox);
            _versionGroupBox.Controls.Add(_specificVersionRadioButton);
            resources.ApplyResources(_versionGroupBox, "_versionGroupBox");
            _versionGroupBox.Name = "_versionGroupBox";
            _versionGroupBox.TabStop = false;
            // 
            // _newestVersionRadioButton
            // 
            resources.ApplyResources(_newestVersionRadioButton, "_newestVersionRadioButton");
            _newestVersionRadioButton.Name = "_newestVersionRadioButton";
            _newestVersionRadioButton.TabStop = true;
            _newestVersionRadioButton.UseVisualStyleBackColor = true;
            _newestVersionRadioButton.CheckedChanged += _newestVersionRadioButton_CheckedChanged;
            // 
            // _specificVersionComboBox
            // 
            _specificVersionComboBox.FormattingEnabled = true;
            resources.ApplyResources(_specificVersionComboBox, "_specificVersionComboBox");
            _specificVersionComboBox.Name = "_specificVersionComboBox";
            // 
            // _specificVersionRadioButton
            // 
            resources.ApplyResources(_specificVersionRadioButton, "_specificVersionRadioButton");
            _specificVersionRadioButton.Name = "_specificVersionRadioButton";
            _specificVersionRadioButton.TabStop = true;
            _specificVersionRadioButton.UseVisualStyleBackColor = true;
            _specificVersionRadioButton.CheckedChanged += _specificVersionRadioButton_CheckedChanged;
            // 
            // _generalGroupBox
            // 
            _generalGroupBox.Controls.Add(_defaultLibraryButton);
            _generalGroupBox.Controls.Add(_defaultLibraryLabel);
            _generalGroupBox.Controls.Add(_defaultLibraryTextBox);
            _generalGroupBox.Controls.Add(_namespaceLabel);
            _generalGroupBox.Controls.Add(_namespaceTextBox);
            resources.ApplyResources(_generalGroupBox, "_generalGroupBox");
            _generalGroupBox.Name = "_generalGroupBox";
            _generalGroupBox.TabStop = false;
            // 
            // _defaultLibraryButton
            // 
            resources.ApplyResources(_defaultLibraryButton, "_defaultLibraryButton");
            _defaultLibraryButton.Name = "_defaultLibraryButton";
            _defaultLibraryButton.UseVisualStyleBackColor = true;
            _defaultLibraryButton.Click += _defaultLibraryButton_Click;
            // 
            // _defaultLibraryLabel
            // 
            resources.ApplyResources(_defaultLibraryLabel, "_defaultLibraryLabel");
            _defaultLibraryLabel.Name = "_defaultLibraryLabel";
            // 
            // _defaultLibraryTextBox
            // 
            resources.ApplyResources(_defaultLibraryTextBox, "_defaultLibraryTextBox");
            _defaultLibraryTextBox.Name = "_defaultLibraryTextBox";
            _defaultLibraryTextBox.ReadOnly = true;
            // 
            // _namespaceLabel
            // 
            resources.ApplyResources(_namespaceLabel, "_namespaceLabel");
            _namespaceLabel.Name = "_namespaceLabel";
            // 
            // _namespaceTextBox
            // 
            resources.ApplyResources(_namespaceTextBox, "_namespaceTextBox");
            _namespaceTextBox.Name = "_namespaceTextBox";
            // 
            // _cancelButton
            // 
            _cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(_cancelButton, "_cancelButton");
            _cancelButton.Name = "_cancelButton";
            _cancelButton.UseVisualStyleBackColor = true;
            // 
            // _okButton
            // 
            _okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(_okButton, "_okButton");
            _okButton.Name = "_okButton";
            _okButton.UseVisualStyleBackColor = true;
            _okButton.Click += _okButton_Click;
            // 
            // _optionalCheckBox
            // 
            resources.ApplyResources(_optionalCheckBox, "_optionalCheckBox");
            _optionalCheckBox.Name = "_optionalCheckBox";
            _optionalCheckBox.UseVisualStyleBackColor = true;
            // 
            // PropertiesDialog
            // 
            AcceptButton = _okButton;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = _cancelButton;
            Controls.Add(_optionalCheckBox);
            Controls.Add(_okButton);
            Controls.Add(_cancelButton);
            Controls.Add(_generalGroupBox);
            Controls.Add(_versionGroupBox);
            Controls.Add(_visibilityGroupBox);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "PropertiesDialog";
            ShowInTaskbar = false;
            _visibilityGroupBox.ResumeLayout(false);
            _visibilityGroupBox.PerformLayout();
            _versionGroupBox.ResumeLayout(false);
            _versionGroupBox.PerformLayout();
            _generalGroupBox.ResumeLayout(false);
            _generalGroupBox.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
