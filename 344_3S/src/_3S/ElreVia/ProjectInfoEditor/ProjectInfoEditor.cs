/*
 * Implements a modal Windows Forms dialog that shows and edits a project's information object. It
 * shows file details read from disk and object counts from the object manager, and it edits
 * summary, custom-property, licensing and signing values stored under string keys. SetObject fixes
 * the project handle and object GUID. Reload then fills the file and statistics pages and the
 * option checkboxes, and every other tab is filled when it is selected. Each edit goes straight
 * into a modifiable copy from GetObjectToModify, while the _bDuringReload flag stops programmatic
 * control updates from writing back. Save hands that copy to the object manager, and the OK button
 * keeps the dialog open while any error remains on the error provider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManObject;
using PrintPainterDefinition = System.Collections.Generic.List<string[]>;

using PELTELOR.ElreVia.ProjectInfoEditor;

namespace _3S.ElreVia.ProjectInfoEditor
{
    /// <summary>
    /// Dialog form that acts as the editor, modal view and printable for one project-information
    /// object; the attributes tie the type to a fixed GUID and to two help topics.
    /// </summary>
    [TypeGuid("{A0F816BC-3AA4-43fe-91CA-9C89B553693F}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_project_information.htm")]
    [AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/Project_Information.htm")]
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Will be fixed with FENVAVEL-80040")]
    public class ProjectInfoEditor : Form, IEditor, IModalEditorView, IPrintable
    {
        /// <summary>
        /// Cached meta object for ProjectHandle/ObjectGuid; it holds either a read-only or a
        /// modifiable copy, and SetObject and Save reset it to null so the next access fetches it
        /// again.
        /// </summary>
        private IMetaObject _metaObject;
        /// <summary>
        /// True while controls are filled from stored values; every change handler that writes to
        /// the object checks it first, so filling a text box does not write the same value back.
        /// </summary>
        private bool _bDuringReload;

        /// <summary>
        /// Positions in _typeComboBox; StringToValue, GetTypeIndex and GetTypeString all rely on
        /// the combo items (loaded from resources in InitializeComponent) appearing in this order.
        /// </summary>
        private const int IDX_TEXT = 0;
        private const int IDX_DATE = 1;
        private const int IDX_NUMBER = 2;
        private const int IDX_BOOLEAN = 3;
        private const int IDX_VERSION = 4;

        /// <summary>
        /// Base of the edit-control message range; EM_SETCUEBANNER is sent in FillSigningTabPage to
        /// show a grey hint text in the empty private key file box.
        /// </summary>
        private const uint ECM_FIRST = 0x1500;      // Edit control messages
        private const uint EM_SETCUEBANNER = ECM_FIRST + 1;      // Set the cue banner with the lParam = LPCWSTR
        private System.Windows.Forms.CheckBox _generateLibraryInfoCheckBox;
        private System.Windows.Forms.TextBox _placeholderTextBox;
        private System.Windows.Forms.Label _placeholderLabel;
        private TabControl _tabControl;
        private TabPage _fileTabPage;
        private Label _nameLabel;
        private Label _locationLabel;
        private Label _sizeLabel;
        private Label _msdosNameLabel;
        private Label _createdLabel;
        private Label _changedLabel;
        private Label _lastAccessLabel;
        private Label _attributesLabel;
        private TextBox _nameTextBox;
        private TextBox _locationTextBox;
        private TextBox _sizeTextBox;
        private TextBox _msdosNameTextBox;
        private TextBox _createdTextBox;
        private TextBox _changedTextBox;
        private TextBox _lastAccessTextBox;
        private CheckBox _readOnlyCheckBox;
        private CheckBox _hiddenCheckBox;
        private CheckBox _archiveCheckBox;
        private CheckBox _systemCheckBox;
        private TabPage _summaryTabPage;
        private Label _titleLabel;
        private TextBox _titleTextBox;
        private TextBox _descriptionTextBox;
        private Label _descriptionLabel;
        private TabPage _propertiesTabPage;
        private Label _keyLabel;
        private TextBox _keyTextBox;
        private Label _typeLabel;
        private ComboBox _typeComboBox;
        private Label _valueLabel;
        private TextBox _valueTextBox;
        private Button _addButton;
        private Button _modifyButton;
        private Button _removeButton;
        private GroupBox _propertiesGroupBox;
        private ListView _propertiesListView;
        private ColumnHeader _keyHeader;
        private ColumnHeader _valueHeader;
        private ColumnHeader _typeHeader;
        private TabPage _statisticsTabPage;
        private Label _objectCountLabel;
        private Label _totalValueLabel;
        private Button _okButton;
        private Button _cancelButton;
        private ListView _objectCountListView;
        private ColumnHeader _objectTypeHeader;
        private ColumnHeader _countHeader;
        private Label _lastSavedWithLabel;
        private TextBox _lastSavedWithTextBox;
        private TextBox _versionTextBox;
        private Label _versionLabel;
        private TextBox _authorTextBox;
        private Label _authorLabel;
        private TextBox _companyTextBox;
        private Label _companyLabel;
        /// <summary>
        /// _errorProvider holds the validation messages that OnOkButtonClick inspects before
        /// letting the dialog close; _warningProvider gets its own icon in the constructor.
        /// </summary>
        private ErrorProvider _errorProvider;
        private ErrorProvider _warningProvider;
        private Label _defaultNamespaceLabel;
        private TextBox _defaultNamespaceTextBox;
        private CheckBox _generateProjectInfoCheckBox;
        private System.ComponentModel.IContainer components;
        private Label _categoryLabel;
        private Label _explanationLabel;
        private TextBox _categoriesTextBox;
        private Button _categoriesButton;
        private CheckBox _releasedCheckBox;
        private TabPage _licensingTabPage;
        private CheckBox _activateDongleLicensingCheckBox;
        private CheckBox _activateOEMLicensingCheckBox;
        private Label _productCodeLabel;
        private TextBox _productCodeTextBox;
        private Label _firmCodeLabel;
        private TextBox _firmCodeTextBox;
        private TextBox _activationMailTextBox;
        private TextBox _activationUrlTextBox;
        private Label _activationMailLabel;
        private Label _activationUrlLabel;
        private TabPage _signingTabPage;
        private CheckBox _activateSigningCheckBox;
        private TextBox _privateKeyFileTextBox;
        private Label _publicKeyTokenValueLabel;
        private Button _createPrivateKeyFileButton;
        private Label _privateKeyFileLabel;
        private Label _publicKeyTokenLabel;
        private SaveFileDialog _createPrivateKeyFileDialog;
        /// <summary>
        /// Checks title and company text for illegal characters and leading or trailing blanks;
        /// created once in the constructor and used by the title and company change handlers.
        /// </summary>
        private readonly ILibraryPropertyCheckerService _libraryPropertyCheckerService;
        /// <summary>
        /// Shown only for library files or when the path is empty; its checked state is stored
        /// under the key "IsStorageFormatPinned".
        /// </summary>
        private CheckBox _cbkPinStorageVersion;

        /// <summary>
        /// InitializeComponent must run first, because the OEM customization steps below change
        /// controls it creates. The dialog caption is replaced only when the customization provides
        /// a ProjectInfoName value.
        /// </summary>
        public ProjectInfoEditor()
        {
            InitializeComponent();

            // Use caption of ProjectInfo property page for ProjectInfo editor dialog.
            if (APEnvironment.Engine.OEMCustomization.HasValue("ProjectInfoEditor", "ProjectInfoName"))
            {
                Text = APEnvironment.Engine.OEMCustomization.GetStringValue("ProjectInfoEditor", "ProjectInfoName");
            }

            // The OEM licensing option is visible only when at least one OEM library license
            // provider is registered.
            _activateOEMLicensingCheckBox.Visible = APEnvironment.OEMLibraryLicenseProviders.Any();

            // The licensing tab is removed only when HideLicensingTab is both present and true; a
            // present but false value leaves the tab in place.
            if (APEnvironment.Engine.OEMCustomization.HasValue("ProjectInfoEditor", "HideLicensingTab") &&
                APEnvironment.Engine.OEMCustomization.GetBoolValue("ProjectInfoEditor", "HideLicensingTab"))
            {
                _tabControl.TabPages.Remove(_licensingTabPage);
            }

            _warningProvider.Icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.ProjectInfoEditor.Resources.Warning.ico");

            _libraryPropertyCheckerService = APEnvironment.CreateLibraryPropertyCheckerService();
        }

        /// <summary>
        /// Picks a unit by thresholds of 1024 and passes both the scaled float and the raw byte
        /// count to a localized pattern. For example, 1536 bytes is not below 1024 but is below
        /// 1048576, so KB_Pattern receives 1.5 and 1536; values of 1 GiB and above use GB_Pattern.
        /// </summary>
        private string GetFileSizeText(long nFileSize)
        {
            if (nFileSize < 1024)
            {
                return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "B_Pattern"), nFileSize);
            }
            else if (nFileSize < 1024 * 1024)
            {
                return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "KB_Pattern"), nFileSize / 1024f, nFileSize);
            }
            else if (nFileSize < 1024 * 1024 * 1024)
            {
                return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MB_Pattern"), nFileSize / 1024f / 1024f, nFileSize);
            }
            else
            {
                return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GB_Pattern"), nFileSize / 1024f / 1024f / 1024f, nFileSize);
            }
        }

        /// <summary>
        /// Disposes the designer container, which owns both error providers, before the base form
        /// is disposed.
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

        /// <summary>
        /// Designer-generated layout: it creates the six tab pages and all controls, applies
        /// localized resources, and wires each change handler. SelectedIndex is set to 1, so the
        /// dialog opens on the summary page. The OK button carries DialogResult.OK, which
        /// OnOkButtonClick overrides with None to keep the dialog open.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectInfoEditor));
            System.Windows.Forms.Label label1;
            System.Windows.Forms.PictureBox pictureBox1;
            this._tabControl = new System.Windows.Forms.TabControl();
            this._fileTabPage = new System.Windows.Forms.TabPage();
            this._lastSavedWithTextBox = new System.Windows.Forms.TextBox();
            this._lastSavedWithLabel = new System.Windows.Forms.Label();
            this._systemCheckBox = new System.Windows.Forms.CheckBox();
            this._archiveCheckBox = new System.Windows.Forms.CheckBox();
            this._hiddenCheckBox = new System.Windows.Forms.CheckBox();
            this._readOnlyCheckBox = new System.Windows.Forms.CheckBox();
            this._lastAccessTextBox = new System.Windows.Forms.TextBox();
            this._changedTextBox = new System.Windows.Forms.TextBox();
            this._createdTextBox = new System.Windows.Forms.TextBox();
            this._msdosNameTextBox = new System.Windows.Forms.TextBox();
            this._sizeTextBox = new System.Windows.Forms.TextBox();
            this._locationTextBox = new System.Windows.Forms.TextBox();
            this._attributesLabel = new System.Windows.Forms.Label();
            this._lastAccessLabel = new System.Windows.Forms.Label();
            this._changedLabel = new System.Windows.Forms.Label();
            this._createdLabel = new System.Windows.Forms.Label();
            this._msdosNameLabel = new System.Windows.Forms.Label();
            this._sizeLabel = new System.Windows.Forms.Label();
            this._locationLabel = new System.Windows.Forms.Label();
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this._nameLabel = new System.Windows.Forms.Label();
            this._summaryTabPage = new System.Windows.Forms.TabPage();
            this._placeholderTextBox = new System.Windows.Forms.TextBox();
            this._placeholderLabel = new System.Windows.Forms.Label();
            this._releasedCheckBox = new System.Windows.Forms.CheckBox();
            this._categoriesButton = new System.Windows.Forms.Button();
            this._categoriesTextBox = new System.Windows.Forms.TextBox();
            this._categoryLabel = new System.Windows.Forms.Label();
            this._defaultNamespaceTextBox = new System.Windows.Forms.TextBox();
            this._defaultNamespaceLabel = new System.Windows.Forms.Label();
            this._explanationLabel = new System.Windows.Forms.Label();
            this._companyTextBox = new System.Windows.Forms.TextBox();
            this._companyLabel = new System.Windows.Forms.Label();
            this._authorTextBox = new System.Windows.Forms.TextBox();
            this._authorLabel = new System.Windows.Forms.Label();
            this._versionTextBox = new System.Windows.Forms.TextBox();
            this._versionLabel = new System.Windows.Forms.Label();
            this._descriptionTextBox = new System.Windows.Forms.TextBox();
            this._descriptionLabel = new System.Windows.Forms.Label();
            this._titleTextBox = new System.Windows.Forms.TextBox();
            this._titleLabel = new System.Windows.Forms.Label();
            this._propertiesTabPage = new System.Windows.Forms.TabPage();
            this._propertiesGroupBox = new System.Windows.Forms.GroupBox();
            this._propertiesListView = new System.Windows.Forms.ListView();
            this._keyHeader = new System.Windows.Forms.ColumnHeader();
            this._valueHeader = new System.Windows.Forms.ColumnHeader();
            this._typeHeader = new System.Windows.Forms.ColumnHeader();
            this._removeButton = new System.Windows.Forms.Button();
            this._modifyButton = new System.Windows.Forms.Button();
            this._addButton = new System.Windows.Forms.Button();
            this._valueTextBox = new System.Windows.Forms.TextBox();
            this._valueLabel = new System.Windows.Forms.Label();
            this._typeComboBox = new System.Windows.Forms.ComboBox();
            this._typeLabel = new System.Windows.Forms.Label();
            this._keyTextBox = new System.Windows.Forms.TextBox();
            this._keyLabel = new System.Windows.Forms.Label();
            this._statisticsTabPage = new System.Windows.Forms.TabPage();
            this._objectCountListView = new System.Windows.Forms.ListView();
            this._objectTypeHeader = new System.Windows.Forms.ColumnHeader();
            this._countHeader = new System.Windows.Forms.ColumnHeader();
            this._totalValueLabel = new System.Windows.Forms.Label();
            this._objectCountLabel = new System.Windows.Forms.Label();
            this._licensingTabPage = new System.Windows.Forms.TabPage();
            this._activateOEMLicensingCheckBox = new System.Windows.Forms.CheckBox();
            this._activationMailLabel = new System.Windows.Forms.Label();
            this._activationUrlLabel = new System.Windows.Forms.Label();
            this._activationMailTextBox = new System.Windows.Forms.TextBox();
            this._activationUrlTextBox = new System.Windows.Forms.TextBox();
            this._productCodeLabel = new System.Windows.Forms.Label();
            this._productCodeTextBox = new System.Windows.Forms.TextBox();
            this._firmCodeLabel = new System.Windows.Forms.Label();
            this._firmCodeTextBox = new System.Windows.Forms.TextBox();
            this._activateDongleLicensingCheckBox = new System.Windows.Forms.CheckBox();
            this._signingTabPage = new System.Windows.Forms.TabPage();
            this._createPrivateKeyFileButton = new System.Windows.Forms.Button();
            this._publicKeyTokenValueLabel = new System.Windows.Forms.Label();
            this._publicKeyTokenLabel = new System.Windows.Forms.Label();
            this._privateKeyFileTextBox = new System.Windows.Forms.TextBox();
            this._privateKeyFileLabel = new System.Windows.Forms.Label();
            this._activateSigningCheckBox = new System.Windows.Forms.CheckBox();
            this._cbkPinStorageVersion = new System.Windows.Forms.CheckBox();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._warningProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._generateProjectInfoCheckBox = new System.Windows.Forms.CheckBox();
            this._createPrivateKeyFileDialog = new System.Windows.Forms.SaveFileDialog();
            this._generateLibraryInfoCheckBox = new System.Windows.Forms.CheckBox();
            label1 = new System.Windows.Forms.Label();
            pictureBox1 = new System.Windows.Forms.PictureBox();
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label5 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
            this._tabControl.SuspendLayout();
            this._fileTabPage.SuspendLayout();
            this._summaryTabPage.SuspendLayout();
            this._propertiesTabPage.SuspendLayout();
            this._propertiesGroupBox.SuspendLayout();
            this._statisticsTabPage.SuspendLayout();
            this._licensingTabPage.SuspendLayout();
            this._signingTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._warningProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(pictureBox1, "pictureBox1");
            pictureBox1.Name = "pictureBox1";
            pictureBox1.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // label5
            // 
            resources.ApplyResources(label5, "label5");
            label5.Name = "label5";
            // 
            // _tabControl
            // 
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.Controls.Add(this._fileTabPage);
            this._tabControl.Controls.Add(this._summaryTabPage);
            this._tabControl.Controls.Add(this._propertiesTabPage);
            this._tabControl.Controls.Add(this._statisticsTabPage);
            this._tabControl.Controls.Add(this._licensingTabPage);
            this._tabControl.Controls.Add(this._signingTabPage);
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 1;
            this._tabControl.SelectedIndexChanged += new System.EventHandler(this.OnTabControlSelectedIndexChanged);
            // 
            // _fileTabPage
            // 
            this._fileTabPage.Controls.Add(this._lastSavedWithTextBox);
            this._fileTabPage.Controls.Add(this._lastSavedWithLabel);
            this._fileTabPage.Controls.Add(this._systemCheckBox);
            this._fileTabPage.Controls.Add(this._archiveCheckBox);
            this._fileTabPage.Controls.Add(this._hiddenCheckBox);
            this._fileTabPage.Controls.Add(this._readOnlyCheckBox);
            this._fileTabPage.Controls.Add(this._lastAccessTextBox);
            this._fileTabPage.Controls.Add(this._changedTextBox);
            this._fileTabPage.Controls.Add(this._createdTextBox);
            this._fileTabPage.Controls.Add(this._msdosNameTextBox);
            this._fileTabPage.Controls.Add(this._sizeTextBox);
            this._fileTabPage.Controls.Add(this._locationTextBox);
            this._fileTabPage.Controls.Add(this._attributesLabel);
            this._fileTabPage.Controls.Add(this._lastAccessLabel);
            this._fileTabPage.Controls.Add(this._changedLabel);
            this._fileTabPage.Controls.Add(this._createdLabel);
            this._fileTabPage.Controls.Add(this._msdosNameLabel);
            this._fileTabPage.Controls.Add(this._sizeLabel);
            this._fileTabPage.Controls.Add(this._locationLabel);
            this._fileTabPage.Controls.Add(this._nameTextBox);
            this._fileTabPage.Controls.Add(this._nameLabel);
            resources.ApplyResources(this._fileTabPage, "_fileTabPage");
            this._fileTabPage.Name = "_fileTabPage";
            // 
            // _lastSavedWithTextBox
            // 
            resources.ApplyResources(this._lastSavedWithTextBox, "_lastSavedWithTextBox");
            this._lastSavedWithTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._lastSavedWithTextBox.Name = "_lastSavedWithTextBox";
            this._lastSavedWithTextBox.ReadOnly = true;
            // 
            // _lastSavedWithLabel
            // 
            resources.ApplyResources(this._lastSavedWithLabel, "_lastSavedWithLabel");
            this._lastSavedWithLabel.Name = "_lastSavedWithLabel";
            // 
            // _systemCheckBox
            // 
            resources.ApplyResources(this._systemCheckBox, "_systemCheckBox");
            this._systemCheckBox.Name = "_systemCheckBox";
            // 
            // _archiveCheckBox
            // 
            resources.ApplyResources(this._archiveCheckBox, "_archiveCheckBox");
            this._archiveCheckBox.Name = "_archiveCheckBox";
            // 
            // _hiddenCheckBox
            // 
            resources.ApplyResources(this._hiddenCheckBox, "_hiddenCheckBox");
            this._hiddenCheckBox.Name = "_hiddenCheckBox";
            // 
            // _readOnlyCheckBox
            // 
            resources.ApplyResources(this._readOnlyCheckBox, "_readOnlyCheckBox");
            this._readOnlyCheckBox.Name = "_readOnlyCheckBox";
            // 
            // _lastAccessTextBox
            // 
            resources.ApplyResources(this._lastAccessTextBox, "_lastAccessTextBox");
            this._lastAccessTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._lastAccessTextBox.Name = "_lastAccessTextBox";
            this._lastAccessTextBox.ReadOnly = true;
            // 
            // _changedTextBox
            // 
            resources.ApplyResources(this._changedTextBox, "_changedTextBox");
            this._changedTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._changedTextBox.Name = "_changedTextBox";
            this._changedTextBox.ReadOnly = true;
            // 
            // _createdTextBox
            // 
            resources.ApplyResources(this._createdTextBox, "_createdTextBox");
            this._createdTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._createdTextBox.Name = "_createdTextBox";
            this._createdTextBox.ReadOnly = true;
            // 
            // _msdosNameTextBox
            // 
            resources.ApplyResources(this._msdosNameTextBox, "_msdosNameTextBox");
            this._msdosNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._msdosNameTextBox.Name = "_msdosNameTextBox";
            this._msdosNameTextBox.ReadOnly = true;
            // 
            // _sizeTextBox
            // 
            resources.ApplyResources(this._sizeTextBox, "_sizeTextBox");
            this._sizeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._sizeTextBox.Name = "_sizeTextBox";
            this._sizeTextBox.ReadOnly = true;
            // 
            // _locationTextBox
            // 
            resources.ApplyResources(this._locationTextBox, "_locationTextBox");
            this._locationTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._locationTextBox.Name = "_locationTextBox";
            this._locationTextBox.ReadOnly = true;
            // 
            // _attributesLabel
            // 
            resources.ApplyResources(this._attributesLabel, "_attributesLabel");
            this._attributesLabel.Name = "_attributesLabel";
            // 
            // _lastAccessLabel
            // 
            resources.ApplyResources(this._lastAccessLabel, "_lastAccessLabel");
            this._lastAccessLabel.Name = "_lastAccessLabel";
            // 
            // _changedLabel
            // 
            resources.ApplyResources(this._changedLabel, "_changedLabel");
            this._changedLabel.Name = "_changedLabel";
            // 
            // _createdLabel
            // 
            resources.ApplyResources(this._createdLabel, "_createdLabel");
            this._createdLabel.Name = "_createdLabel";
            // 
            // _msdosNameLabel
            // 
            resources.ApplyResources(this._msdosNameLabel, "_msdosNameLabel");
            this._msdosNameLabel.Name = "_msdosNameLabel";
            // 
            // _sizeLabel
            // 
            resources.ApplyResources(this._sizeLabel, "_sizeLabel");
            this._sizeLabel.Name = "_sizeLabel";
            // 
            // _locationLabel
            // 
            resources.ApplyResources(this._locationLabel, "_locationLabel");
            this._locationLabel.Name = "_locationLabel";
            // 
            // _nameTextBox
            // 
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._nameTextBox.Name = "_nameTextBox";
            this._nameTextBox.ReadOnly = true;
            // 
            // _nameLabel
            // 
            resources.ApplyResources(this._nameLabel, "_nameLabel");
            this._nameLabel.Name = "_nameLabel";
            // 
            // _summaryTabPage
            // 
            this._summaryTabPage.Controls.Add(this._placeholderTextBox);
            this._summaryTabPage.Controls.Add(this._placeholderLabel);
            this._summaryTabPage.Controls.Add(this._releasedCheckBox);
            this._summaryTabPage.Controls.Add(this._categoriesButton);
            this._summaryTabPage.Controls.Add(this._categoriesTextBox);
            this._summaryTabPage.Controls.Add(this._categoryLabel);
            this._summaryTabPage.Controls.Add(this._defaultNamespaceTextBox);
            this._summaryTabPage.Controls.Add(this._defaultNamespaceLabel);
            this._summaryTabPage.Controls.Add(this._explanationLabel);
            this._summaryTabPage.Controls.Add(this._companyTextBox);
            this._summaryTabPage.Controls.Add(this._companyLabel);
            this._summaryTabPage.Controls.Add(this._authorTextBox);
            this._summaryTabPage.Controls.Add(this._authorLabel);
            this._summaryTabPage.Controls.Add(this._versionTextBox);
            this._summaryTabPage.Controls.Add(this._versionLabel);
            this._summaryTabPage.Controls.Add(this._descriptionTextBox);
            this._summaryTabPage.Controls.Add(this._descriptionLabel);
            this._summaryTabPage.Controls.Add(this._titleTextBox);
            this._summaryTabPage.Controls.Add(this._titleLabel);
            resources.ApplyResources(this._summaryTabPage, "_summaryTabPage");
            this._summaryTabPage.Name = "_summaryTabPage";
            this._summaryTabPage.UseVisualStyleBackColor = true;
            // 
            // _placeholderTextBox
            // 
            resources.ApplyResources(this._placeholderTextBox, "_placeholderTextBox");
            this._errorProvider.SetIconPadding(this._placeholderTextBox, ((int)(resources.GetObject("_placeholderTextBox.IconPadding"))));
            this._placeholderTextBox.Name = "_placeholderTextBox";
            this._placeholderTextBox.TextChanged += new System.EventHandler(this.OnPlaceholderTextBoxTextChanged);
            // 
            // _placeholderLabel
            // 
            resources.ApplyResources(this._placeholderLabel, "_placeholderLabel");
            this._placeholderLabel.Name = "_placeholderLabel";
            // 
            // _releasedCheckBox
            // 
            resources.ApplyResources(this._releasedCheckBox, "_releasedCheckBox");
            this._releasedCheckBox.Name = "_releasedCheckBox";
            this._releasedCheckBox.UseVisualStyleBackColor = true;
            this._releasedCheckBox.CheckedChanged += new System.EventHandler(this.OnReleasedCheckBoxCheckedChanged);
            // 
            // _categoriesButton
            // 
            resources.ApplyResources(this._categoriesButton, "_categoriesButton");
            this._categoriesButton.Name = "_categoriesButton";
            this._categoriesButton.UseVisualStyleBackColor = true;
            this._categoriesButton.Click += new System.EventHandler(this.OnCategoriesButtonClick);
            // 
            // _categoriesTextBox
            // 
            resources.ApplyResources(this._categoriesTextBox, "_categoriesTextBox");
            this._errorProvider.SetIconPadding(this._categoriesTextBox, ((int)(resources.GetObject("_categoriesTextBox.IconPadding"))));
            this._categoriesTextBox.Name = "_categoriesTextBox";
            this._categoriesTextBox.ReadOnly = true;
            // 
            // _categoryLabel
            // 
            resources.ApplyResources(this._categoryLabel, "_categoryLabel");
            this._categoryLabel.Name = "_categoryLabel";
            // 
            // _defaultNamespaceTextBox
            // 
            resources.ApplyResources(this._defaultNamespaceTextBox, "_defaultNamespaceTextBox");
            this._errorProvider.SetIconPadding(this._defaultNamespaceTextBox, ((int)(resources.GetObject("_defaultNamespaceTextBox.IconPadding"))));
            this._defaultNamespaceTextBox.Name = "_defaultNamespaceTextBox";
            this._defaultNamespaceTextBox.TextChanged += new System.EventHandler(this.OnDefaultNamespaceTextBoxTextChanged);
            // 
            // _defaultNamespaceLabel
            // 
            resources.ApplyResources(this._defaultNamespaceLabel, "_defaultNamespaceLabel");
            this._defaultNamespaceLabel.Name = "_defaultNamespaceLabel";
            // 
            // _explanationLabel
            // 
            resources.ApplyResources(this._explanationLabel, "_explanationLabel");
            this._explanationLabel.Name = "_explanationLabel";
            // 
            // _companyTextBox
            // 
            resources.ApplyResources(this._companyTextBox, "_companyTextBox");
            this._errorProvider.SetIconPadding(this._companyTextBox, ((int)(resources.GetObject("_companyTextBox.IconPadding"))));
            this._companyTextBox.Name = "_companyTextBox";
            this._companyTextBox.TextChanged += new System.EventHandler(this.OnCompanyTextBoxTextChanged);
            // 
            // _companyLabel
            // 
            resources.ApplyResources(this._companyLabel, "_companyLabel");
            this._companyLabel.Name = "_companyLabel";
            // 
            // _authorTextBox
            // 
            resources.ApplyResources(this._authorTextBox, "_authorTextBox");
            this._authorTextBox.Name = "_authorTextBox";
            this._authorTextBox.TextChanged += new System.EventHandler(this.OnAuthorTextBoxTextChanged);
            // 
            // _authorLabel
            // 
            resources.ApplyResources(this._authorLabel, "_authorLabel");
            this._authorLabel.Name = "_authorLabel";
            // 
            // _versionTextBox
            // 
            resources.ApplyResources(this._versionTextBox, "_versionTextBox");
            this._errorProvider.SetIconPadding(this._versionTextBox, ((int)(resources.GetObject("_versionTextBox.IconPadding"))));
            this._versionTextBox.Name = "_versionTextBox";
            this._versionTextBox.TextChanged += new System.EventHandler(this.OnVersionTextBoxTextChanged);
            // 
            // _versionLabel
            // 
            resources.ApplyResources(this._versionLabel, "_versionLabel");
            this._versionLabel.Name = "_versionLabel";
            // 
            // _descriptionTextBox
            // 
            this._descriptionTextBox.AcceptsReturn = true;
            this._descriptionTextBox.AcceptsTab = true;
            resources.ApplyResources(this._descriptionTextBox, "_descriptionTextBox");
            this._descriptionTextBox.Name = "_descriptionTextBox";
            this._descriptionTextBox.TextChanged += new System.EventHandler(this.OnDescriptionTextBoxTextChanged);
            // 
            // _descriptionLabel
            // 
            resources.ApplyResources(this._descriptionLabel, "_descriptionLabel");
            this._descriptionLabel.Name = "_descriptionLabel";
            // 
            // _titleTextBox
            // 
            resources.ApplyResources(this._titleTextBox, "_titleTextBox");
            this._errorProvider.SetIconPadding(this._titleTextBox, ((int)(resources.GetObject("_titleTextBox.IconPadding"))));
            this._titleTextBox.Name = "_titleTextBox";
            this._titleTextBox.TextChanged += new System.EventHandler(this.OnTitleTextBoxTextChanged);
            // 
            // _titleLabel
            // 
            resources.ApplyResources(this._titleLabel, "_titleLabel");
            this._titleLabel.Name = "_titleLabel";
            // 
            // _propertiesTabPage
            // 
            this._propertiesTabPage.Controls.Add(this._propertiesGroupBox);
            this._propertiesTabPage.Controls.Add(this._removeButton);
            this._propertiesTabPage.Controls.Add(this._modifyButton);
            this._propertiesTabPage.Controls.Add(this._addButton);
            this._propertiesTabPage.Controls.Add(this._valueTextBox);
            this._propertiesTabPage.Controls.Add(this._valueLabel);
            this._propertiesTabPage.Controls.Add(this._typeComboBox);
            this._propertiesTabPage.Controls.Add(this._typeLabel);
            this._propertiesTabPage.Controls.Add(this._keyTextBox);
            this._propertiesTabPage.Controls.Add(this._keyLabel);
            resources.ApplyResources(this._propertiesTabPage, "_propertiesTabPage");
            this._propertiesTabPage.Name = "_propertiesTabPage";
            this._propertiesTabPage.UseVisualStyleBackColor = true;
            // 
            // _propertiesGroupBox
            // 
            resources.ApplyResources(this._propertiesGroupBox, "_propertiesGroupBox");
            this._propertiesGroupBox.Controls.Add(this._propertiesListView);
            this._propertiesGroupBox.Name = "_propertiesGroupBox";
            this._propertiesGroupBox.TabStop = false;
            // 
            // _propertiesListView
            // 
            resources.ApplyResources(this._propertiesListView, "_propertiesListView");
            this._propertiesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._keyHeader,
            this._valueHeader,
            this._typeHeader});
            this._propertiesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._propertiesListView.HideSelection = false;
            this._propertiesListView.MultiSelect = false;
            this._propertiesListView.Name = "_propertiesListView";
            this._propertiesListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this._propertiesListView.UseCompatibleStateImageBehavior = false;
            this._propertiesListView.View = System.Windows.Forms.View.Details;
            this._propertiesListView.SelectedIndexChanged += new System.EventHandler(this.OnPropertiesListViewSelectedIndexChanged);
            // 
            // _keyHeader
            // 
            resources.ApplyResources(this._keyHeader, "_keyHeader");
            // 
            // _valueHeader
            // 
            resources.ApplyResources(this._valueHeader, "_valueHeader");
            // 
            // _typeHeader
            // 
            resources.ApplyResources(this._typeHeader, "_typeHeader");
            // 
            // _removeButton
            // 
            resources.ApplyResources(this._removeButton, "_removeButton");
            this._removeButton.Name = "_removeButton";
            this._removeButton.Click += new System.EventHandler(this.OnRemoveButtonClick);
            // 
            // _modifyButton
            // 
            resources.ApplyResources(this._modifyButton, "_modifyButton");
            this._modifyButton.Name = "_modifyButton";
            this._modifyButton.Click += new System.EventHandler(this.OnModifyButtonClick);
            // 
            // _addButton
            // 
            resources.ApplyResources(this._addButton, "_addButton");
            this._addButton.Name = "_addButton";
            this._addButton.Click += new System.EventHandler(this.OnAddButtonClick);
            // 
            // _valueTextBox
            // 
            resources.ApplyResources(this._valueTextBox, "_valueTextBox");
            this._valueTextBox.Name = "_valueTextBox";
            this._valueTextBox.TextChanged += new System.EventHandler(this.OnValueTextBoxTextChanged);
            // 
            // _valueLabel
            // 
            resources.ApplyResources(this._valueLabel, "_valueLabel");
            this._valueLabel.Name = "_valueLabel";
            // 
            // _typeComboBox
            // 
            resources.ApplyResources(this._typeComboBox, "_typeComboBox");
            this._typeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._typeComboBox.Items.AddRange(new object[] {
            resources.GetString("_typeComboBox.Items"),
            resources.GetString("_typeComboBox.Items1"),
            resources.GetString("_typeComboBox.Items2"),
            resources.GetString("_typeComboBox.Items3"),
            resources.GetString("_typeComboBox.Items4")});
            this._typeComboBox.Name = "_typeComboBox";
            this._typeComboBox.SelectedIndexChanged += new System.EventHandler(this.OnTypeComboBoxSelectedIndexChanged);
            // 
            // _typeLabel
            // 
            resources.ApplyResources(this._typeLabel, "_typeLabel");
            this._typeLabel.Name = "_typeLabel";
            // 
            // _keyTextBox
            // 
            resources.ApplyResources(this._keyTextBox, "_keyTextBox");
            this._keyTextBox.Name = "_keyTextBox";
            this._keyTextBox.TextChanged += new System.EventHandler(this.OnKeyTextBoxTextChanged);
            // 
            // _keyLabel
            // 
            resources.ApplyResources(this._keyLabel, "_keyLabel");
            this._keyLabel.Name = "_keyLabel";
            // 
            // _statisticsTabPage
            // 
            this._statisticsTabPage.Controls.Add(this._objectCountListView);
            this._statisticsTabPage.Controls.Add(this._totalValueLabel);
            this._statisticsTabPage.Controls.Add(this._objectCountLabel);
            resources.ApplyResources(this._statisticsTabPage, "_statisticsTabPage");
            this._statisticsTabPage.Name = "_statisticsTabPage";
            this._statisticsTabPage.UseVisualStyleBackColor = true;
            // 
            // _objectCountListView
            // 
            resources.ApplyResources(this._objectCountListView, "_objectCountListView");
            this._objectCountListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._objectTypeHeader,
            this._countHeader});
            this._objectCountListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._objectCountListView.HideSelection = false;
            this._objectCountListView.MultiSelect = false;
            this._objectCountListView.Name = "_objectCountListView";
            this._objectCountListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this._objectCountListView.UseCompatibleStateImageBehavior = false;
            this._objectCountListView.View = System.Windows.Forms.View.Details;
            // 
            // _objectTypeHeader
            // 
            resources.ApplyResources(this._objectTypeHeader, "_objectTypeHeader");
            // 
            // _countHeader
            // 
            resources.ApplyResources(this._countHeader, "_countHeader");
            // 
            // _totalValueLabel
            // 
            resources.ApplyResources(this._totalValueLabel, "_totalValueLabel");
            this._totalValueLabel.Name = "_totalValueLabel";
            // 
            // _objectCountLabel
            // 
            resources.ApplyResources(this._objectCountLabel, "_objectCountLabel");
            this._objectCountLabel.Name = "_objectCountLabel";
            // 
            // _licensingTabPage
            // 
            this._licensingTabPage.Controls.Add(this._activateOEMLicensingCheckBox);
            this._licensingTabPage.Controls.Add(this._activationMailLabel);
            this._licensingTabPage.Controls.Add(this._activationUrlLabel);
            this._licensingTabPage.Controls.Add(this._activationMailTextBox);
            this._licensingTabPage.Controls.Add(this._activationUrlTextBox);
            this._licensingTabPage.Controls.Add(this._productCodeLabel);
            this._licensingTabPage.Controls.Add(this._productCodeTextBox);
            this._licensingTabPage.Controls.Add(this._firmCodeLabel);
            this._licensingTabPage.Controls.Add(this._firmCodeTextBox);
            this._licensingTabPage.Controls.Add(label1);
            this._licensingTabPage.Controls.Add(this._activateDongleLicensingCheckBox);
            this._licensingTabPage.Controls.Add(pictureBox1);
            resources.ApplyResources(this._licensingTabPage, "_licensingTabPage");
            this._licensingTabPage.Name = "_licensingTabPage";
            this._licensingTabPage.UseVisualStyleBackColor = true;
            // 
            // _activateOEMLicensingCheckBox
            // 
            resources.ApplyResources(this._activateOEMLicensingCheckBox, "_activateOEMLicensingCheckBox");
            this._activateOEMLicensingCheckBox.Name = "_activateOEMLicensingCheckBox";
            this._activateOEMLicensingCheckBox.UseVisualStyleBackColor = true;
            this._activateOEMLicensingCheckBox.CheckedChanged += new System.EventHandler(this.OnActivateOEMLicensingCheckBoxCheckedChanged);
            // 
            // _activationMailLabel
            // 
            resources.ApplyResources(this._activationMailLabel, "_activationMailLabel");
            this._activationMailLabel.Name = "_activationMailLabel";
            // 
            // _activationUrlLabel
            // 
            resources.ApplyResources(this._activationUrlLabel, "_activationUrlLabel");
            this._activationUrlLabel.Name = "_activationUrlLabel";
            // 
            // _activationMailTextBox
            // 
            resources.ApplyResources(this._activationMailTextBox, "_activationMailTextBox");
            this._activationMailTextBox.Name = "_activationMailTextBox";
            this._activationMailTextBox.TextChanged += new System.EventHandler(this.OnActivationMailTextBoxTextChanged);
            // 
            // _activationUrlTextBox
            // 
            resources.ApplyResources(this._activationUrlTextBox, "_activationUrlTextBox");
            this._activationUrlTextBox.Name = "_activationUrlTextBox";
            this._activationUrlTextBox.TextChanged += new System.EventHandler(this.OnActivationUrlTextBoxTextChanged);
            // 
            // _productCodeLabel
            // 
            resources.ApplyResources(this._productCodeLabel, "_productCodeLabel");
            this._productCodeLabel.Name = "_productCodeLabel";
            // 
            // _productCodeTextBox
            // 
            resources.ApplyResources(this._productCodeTextBox, "_productCodeTextBox");
            this._errorProvider.SetIconPadding(this._productCodeTextBox, ((int)(resources.GetObject("_productCodeTextBox.IconPadding"))));
            this._productCodeTextBox.Name = "_productCodeTextBox";
            this._productCodeTextBox.TextChanged += new System.EventHandler(this.OnProductCodeTextBoxTextChanged);
            // 
            // _firmCodeLabel
            // 
            resources.ApplyResources(this._firmCodeLabel, "_firmCodeLabel");
            this._firmCodeLabel.Name = "_firmCodeLabel";
            // 
            // _firmCodeTextBox
            // 
            resources.ApplyResources(this._firmCodeTextBox, "_firmCodeTextBox");
            this._errorProvider.SetIconPadding(this._firmCodeTextBox, ((int)(resources.GetObject("_firmCodeTextBox.IconPadding"))));
            this._firmCodeTextBox.Name = "_firmCodeTextBox";
            this._firmCodeTextBox.TextChanged += new System.EventHandler(this.OnFirmCodeTextBoxTextChanged);
            // 
            // _activateDongleLicensingCheckBox
            // 
            resources.ApplyResources(this._activateDongleLicensingCheckBox, "_activateDongleLicensingCheckBox");
            this._activateDongleLicensingCheckBox.Name = "_activateDongleLicensingCheckBox";
            this._activateDongleLicensingCheckBox.UseVisualStyleBackColor = true;
            this._activateDongleLicensingCheckBox.CheckedChanged += new System.EventHandler(this.OnActivateDongleLicensingCheckBoxCheckedChanged);
            // 
            // _signingTabPage
            // 
            this._signingTabPage.Controls.Add(label5);
            this._signingTabPage.Controls.Add(this._createPrivateKeyFileButton);
            this._signingTabPage.Controls.Add(this._publicKeyTokenValueLabel);
            this._signingTabPage.Controls.Add(this._publicKeyTokenLabel);
            this._signingTabPage.Controls.Add(this._privateKeyFileTextBox);
            this._signingTabPage.Controls.Add(this._privateKeyFileLabel);
            this._signingTabPage.Controls.Add(this._activateSigningCheckBox);
            this._signingTabPage.Controls.Add(label2);
            resources.ApplyResources(this._signingTabPage, "_signingTabPage");
            this._signingTabPage.Name = "_signingTabPage";
            this._signingTabPage.UseVisualStyleBackColor = true;
            // 
            // _createPrivateKeyFileButton
            // 
            resources.ApplyResources(this._createPrivateKeyFileButton, "_createPrivateKeyFileButton");
            this._createPrivateKeyFileButton.Name = "_createPrivateKeyFileButton";
            this._createPrivateKeyFileButton.UseVisualStyleBackColor = true;
            this._createPrivateKeyFileButton.Click += new System.EventHandler(this.OnCreatePrivateKeyFileButtonClick);
            // 
            // _publicKeyTokenValueLabel
            // 
            resources.ApplyResources(this._publicKeyTokenValueLabel, "_publicKeyTokenValueLabel");
            this._publicKeyTokenValueLabel.Name = "_publicKeyTokenValueLabel";
            // 
            // _publicKeyTokenLabel
            // 
            resources.ApplyResources(this._publicKeyTokenLabel, "_publicKeyTokenLabel");
            this._publicKeyTokenLabel.Name = "_publicKeyTokenLabel";
            // 
            // _privateKeyFileTextBox
            // 
            resources.ApplyResources(this._privateKeyFileTextBox, "_privateKeyFileTextBox");
            this._privateKeyFileTextBox.Name = "_privateKeyFileTextBox";
            this._privateKeyFileTextBox.TextChanged += new System.EventHandler(this.OnPrivateKeyFileTextBoxTextChanged);
            // 
            // _privateKeyFileLabel
            // 
            resources.ApplyResources(this._privateKeyFileLabel, "_privateKeyFileLabel");
            this._privateKeyFileLabel.Name = "_privateKeyFileLabel";
            // 
            // _activateSigningCheckBox
            // 
            resources.ApplyResources(this._activateSigningCheckBox, "_activateSigningCheckBox");
            this._activateSigningCheckBox.Name = "_activateSigningCheckBox";
            this._activateSigningCheckBox.UseVisualStyleBackColor = true;
            this._activateSigningCheckBox.CheckedChanged += new System.EventHandler(this.OnActivateSigningCheckBoxCheckedChanged);
            // 
            // _cbkPinStorageVersion
            // 
            resources.ApplyResources(this._cbkPinStorageVersion, "_cbkPinStorageVersion");
            this._cbkPinStorageVersion.Name = "_cbkPinStorageVersion";
            this._cbkPinStorageVersion.UseVisualStyleBackColor = true;
            this._cbkPinStorageVersion.CheckedChanged += new System.EventHandler(PinnedStorageVersion_CheckedChanged);
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.Click += new System.EventHandler(this.OnOkButtonClick);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            resources.ApplyResources(this._errorProvider, "_errorProvider");
            // 
            // _warningProvider
            // 
            this._warningProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._warningProvider.ContainerControl = this;
            // 
            // _generateProjectInfoCheckBox
            // 
            resources.ApplyResources(this._generateProjectInfoCheckBox, "_generateProjectInfoCheckBox");
            this._generateProjectInfoCheckBox.Name = "_generateProjectInfoCheckBox";
            this._generateProjectInfoCheckBox.CheckedChanged += new System.EventHandler(this.OnGenerateProjectInfoCheckBoxCheckedChanged);
            // 
            // _createPrivateKeyFileDialog
            // 
            this._createPrivateKeyFileDialog.DefaultExt = "libpk";
            resources.ApplyResources(this._createPrivateKeyFileDialog, "_createPrivateKeyFileDialog");
            // 
            // _generateLibraryInfoCheckBox
            // 
            resources.ApplyResources(this._generateLibraryInfoCheckBox, "_generateLibraryInfoCheckBox");
            this._generateLibraryInfoCheckBox.Name = "_generateLibraryInfoCheckBox";
            this._generateLibraryInfoCheckBox.CheckedChanged += new System.EventHandler(this.OnGenerateLibraryInfoCheckBoxCheckedChanged);
            // 
            // ProjectInfoEditor
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._cbkPinStorageVersion);
            this.Controls.Add(this._generateLibraryInfoCheckBox);
            this.Controls.Add(this._generateProjectInfoCheckBox);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._tabControl);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProjectInfoEditor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
            this._tabControl.ResumeLayout(false);
            this._fileTabPage.ResumeLayout(false);
            this._fileTabPage.PerformLayout();
            this._summaryTabPage.ResumeLayout(false);
            this._summaryTabPage.PerformLayout();
            this._propertiesTabPage.ResumeLayout(false);
            this._propertiesTabPage.PerformLayout();
            this._propertiesGroupBox.ResumeLayout(false);
            this._statisticsTabPage.ResumeLayout(false);
            this._statisticsTabPage.PerformLayout();
            this._licensingTabPage.ResumeLayout(false);
            this._licensingTabPage.PerformLayout();
            this._signingTabPage.ResumeLayout(false);
            this._signingTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._warningProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region IEditor Members

        /// <summary>
        /// Returns the cached meta object if one exists, even a modifiable copy, so reads after an
        /// edit see the pending changes rather than the stored state.
        /// </summary>
        public IMetaObject GetObjectToRead()
        {
            if (_metaObject == null)
            {
                _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid);
            }
            return _metaObject;
        }

        /// <summary>
        /// Set only through SetObject together with ProjectHandle.
        /// </summary>
        public Guid ObjectGuid
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// Fills the file and statistics pages and the generate/pin checkboxes, then fills the
        /// currently selected tab. _bDuringReload is held true for the whole run so assignments to
        /// bound controls do not write back. Cursor and flag are restored in finally even if the
        /// project lookup throws.
        /// </summary>
        public void Reload()
        {
            try
            {
                _bDuringReload = true;

                Cursor = Cursors.WaitCursor;

                IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(ProjectHandle);
                System.Diagnostics.Debug.Assert(project != null);

                // file page
                _nameTextBox.Text = System.IO.Path.GetFileName(project.Path);
                _locationTextBox.Text = System.IO.Path.GetDirectoryName(project.Path);
                // Any failure reading file data or the profile falls through to the catch, which
                // shows "?" in each file field and clears the attribute boxes.
                try
                {
                    FileInfo info = new FileInfo(project.Path);
                    _sizeTextBox.Text = GetFileSizeText(info.Length);
                    // GetShortPathName fills a buffer of 261 characters, which is MAX_PATH plus
                    // one.
                    StringBuilder shortName = new StringBuilder(260 + 1);
                    Kernel32.GetShortPathName(project.Path, shortName, (uint)(260 + 1));
                    _msdosNameTextBox.Text = shortName.ToString();
                    _createdTextBox.Text = info.CreationTime.ToString("F");
                    _changedTextBox.Text = info.LastWriteTime.ToString("F");
                    _lastAccessTextBox.Text = info.LastAccessTime.ToString("F");
                    _readOnlyCheckBox.Checked = ((info.Attributes & FileAttributes.ReadOnly) != 0);
                    _hiddenCheckBox.Checked = ((info.Attributes & FileAttributes.Hidden) != 0);
                    _archiveCheckBox.Checked = ((info.Attributes & FileAttributes.Archive) != 0);
                    _systemCheckBox.Checked = ((info.Attributes & FileAttributes.System) != 0);
                    Profile profile;
                    string stProfileName;
                    // The profile name is used only when GetProfile succeeds and returns a
                    // non-null name; otherwise "?" is shown.
                    if (project.GetProfile(out profile, out stProfileName) && (stProfileName != null))
                    {
                        _lastSavedWithTextBox.Text = stProfileName;
                    }
                    else
                    {
                        _lastSavedWithTextBox.Text = "?";
                    }
                    // The pin checkbox stays visible only when the path is empty or ends with
                    // ".library"; in that case its caption names the profile the project was last
                    // saved with.
                    if (!string.IsNullOrWhiteSpace(project.Path) && !project.Path.EndsWith(".library"))
                    {
                        _cbkPinStorageVersion.Visible = false;
                    }
                    else
                    {
                        _cbkPinStorageVersion.Text = "Enforce project compatibility to '" + stProfileName + "'";
                    }
                }
                catch
                {
                    _sizeTextBox.Text = "?";
                    _msdosNameTextBox.Text = "?";
                    _createdTextBox.Text = "?";
                    _changedTextBox.Text = "?";
                    _lastAccessTextBox.Text = "?";
                    _readOnlyCheckBox.Checked = false;
                    _hiddenCheckBox.Checked = false;
                    _archiveCheckBox.Checked = false;
                    _systemCheckBox.Checked = false;
                    _lastSavedWithTextBox.Text = "?";
                    if (!string.IsNullOrWhiteSpace(project.Path) && !project.Path.EndsWith(".library"))
                    {
                        _cbkPinStorageVersion.Visible = false;
                    }
                    else
                    {
                        _cbkPinStorageVersion.Text = "Enforce project compatibility to '?'";
                    }
                }

                // Statistics page
                Hashtable factoryToCount = new Hashtable();
                Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(ProjectHandle);
                System.Diagnostics.Debug.Assert(guids != null);
                _totalValueLabel.Text = guids.Length.ToString();
                IProgressCallback progress = null;
                // Projects with 50 or fewer objects get no progress display; larger ones get a
                // non-abortable task advanced once per object.
                if (guids.Length > 50)  //arbitrary chosen to also not render a progress bar for small projects/libraries
                {
                    progress = APEnvironment.Engine.StartLengthyOperation();
                    progress.Abortable = false;
                    string stTask = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "StatisticsTask");
                    string stUnit = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "StatisticsUnit");
                    progress.NextTask(stTask, guids.Length, stUnit);
                }
                foreach (Guid guid in guids)
                {
                    // Any object whose stub or factory lookup throws is skipped silently, so
                    // _totalValueLabel can exceed the sum of the listed counts.
                    try
                    {
                        IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, guid);
                        System.Diagnostics.Debug.Assert(stub != null);
                        IObjectFactory[] factories = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactories(stub.ObjectType);
                        System.Diagnostics.Debug.Assert(factories != null);
                        if (factories != null && factories.Length > 0)
                        {
                            IObjectFactory factory = factories[0];
                            if (factoryToCount.ContainsKey(factory))
                            {
                                factoryToCount[factory] = (int)factoryToCount[factory] + 1;
                            }
                            else
                            {
                                factoryToCount[factory] = 1;
                            }
                        }
                        if (progress != null)
                            progress.TaskProgress(stub.Name);
                    }
                    catch
                    {
                    }
                }
                if (progress != null)
                    progress.Finish();
                // A fresh image list is attached on each reload. An index of -1 means the row gets
                // no icon when the factory has no small icon.
                _objectCountListView.SmallImageList = new ImageList();
                foreach (DictionaryEntry entry in factoryToCount)
                {
                    IObjectFactory factory = (IObjectFactory)entry.Key;
                    int nCount = (int)entry.Value;
                    int nIndex = -1;
                    if (factory.SmallIcon != null)
                    {
                        _objectCountListView.SmallImageList.Images.Add(factory.SmallIcon);
                        nIndex = _objectCountListView.SmallImageList.Images.Count - 1;
                    }
                    _objectCountListView.Items.Add(factory.Name, nIndex).SubItems.Add(nCount.ToString());
                }

                // ProjectInfo
                var pio = GetProjectInfoObject(false);
                System.Diagnostics.Debug.Assert(pio != null);
                _generateLibraryInfoCheckBox.Checked = pio.GenerateLibraryInfoFunctions;
                _generateProjectInfoCheckBox.Checked = pio.GenerateProjectInfoFunctions;
                // A missing or non-boolean "IsStorageFormatPinned" value leaves the pin checkbox
                // unchecked.
                object toPin = pio.GetValue("IsStorageFormatPinned");
                if (toPin is bool bToPin1)
                {
                    _cbkPinStorageVersion.Checked = bToPin1;
                }
                else
                {
                    _cbkPinStorageVersion.Checked = false;
                }
                SetSigningTabVisibility(pio);

                // OnTabControlSelectedIndexChanged sets and clears _bDuringReload itself, so the
                // flag is already false when control returns here.
                OnTabControlSelectedIndexChanged(this, EventArgs.Empty);
            }
            finally
            {
                Cursor = Cursors.Default;

                _bDuringReload = false;
            }
        }

        /// <summary>
        /// Keeps the signing tab only when ACTIVATESIGNING exists and holds the boolean true. For
        /// example, a missing key or the string "true" both remove it. Nothing in this class adds
        /// the tab back afterwards.
        /// </summary>
        private void SetSigningTabVisibility(IProjectInfoObject3 pio)
        {
            bool bSigningIsActive = pio.ContainsValue(WellknownProperties.ACTIVATESIGNING);

            object value = null;
            if (bSigningIsActive)
            {
                value = pio.GetValue(WellknownProperties.ACTIVATESIGNING);
                bSigningIsActive = value is bool;
            }

            if (bSigningIsActive)
            {
                bSigningIsActive = (bool)value;
            }

            if (!bSigningIsActive)
            {
                _tabControl.TabPages.Remove(_signingTabPage);
            }
        }

        /// <summary>
        /// Must be called before the object is read; clearing _metaObject ensures the next Get call
        /// fetches the newly addressed object.
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            _metaObject = null;
        }

        public int ProjectHandle
        {
            get;
            private set;
        }

        /// <summary>
        /// Hands the object to the object manager only when a modifiable copy is held, passing this
        /// editor and the commit flag. The cache is cleared in every case, so later reads fetch
        /// again.
        /// </summary>
        public void Save(bool bCommit)
        {
            if (_metaObject != null && _metaObject.IsToModify)
            {
                APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, Editor);
            }
            _metaObject = null;
        }

        /// <summary>
        /// Replaces a missing or read-only cached object with a modifiable one and keeps it cached
        /// for later edits. Any exception yields null, which the change handlers answer by calling
        /// Reload.
        /// </summary>
        public IMetaObject GetObjectToModify()
        {
            try
            {
                if (_metaObject == null || !_metaObject.IsToModify)
                {
                    _metaObject = APEnvironment.ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid);
                }
                return _metaObject;
            }
            catch
            {
                return null;
            }
        }

        // SaveValues
        private void OnTitleTextBoxTextChanged(object sender, EventArgs e)
        {
            // Illegal characters are reported before blanks at the ends, so a title failing both
            // checks shows only the illegal-character message. The value is written only when both
            // checks pass.
            var checkResults = _libraryPropertyCheckerService.CheckTitle(_titleTextBox.Text);

            if (checkResults.Any(res => res == ELibraryPropertyCheckResult.IllegalCharacters))
            {
                _errorProvider.SetError(_titleTextBox, Strings.IllegalTitleCharacters);
            }
            else if (checkResults.Any(res => res == ELibraryPropertyCheckResult.BlanksAtBeginningOrEnd))
            {
                _errorProvider.SetError(_titleTextBox, Strings.IllegalBeginningOrTrailingTitleCharacters);
            }
            else if (!_bDuringReload)
            {
                IProjectInfoObject pio = GetProjectInfoObject(true);
                if (pio != null)
                {
                    pio.PutValue(WellknownProperties.TITLE, _titleTextBox.Text);
                }
                else
                {
                    Reload();
                }

                // Clearing the error here lets OnOkButtonClick pass once the title is valid again.
                _errorProvider.SetError(_titleTextBox, null);
            }
        }

        /// <summary>
        /// Writes the author on each keystroke outside a reload; the text is not validated.
        /// </summary>
        private void OnAuthorTextBoxTextChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload)
            {
                IProjectInfoObject pio = GetProjectInfoObject(true);
                if (pio != null)
                {
                    pio.PutValue(WellknownProperties.AUTHOR, _authorTextBox.Text);
                }
                else
                {
                    Reload();
                }
            }
        }

        private void OnCompanyTextBoxTextChanged(object sender, EventArgs e)
        {
            // Same two-stage check as the title: illegal characters first, then leading or
            // trailing blanks. The company is written only when both pass.
            var checkResults = _libraryPropertyCheckerService.CheckCompany(_companyTextBox.Text);

            if (checkResults.Any(res => res == ELibraryPropertyCheckResult.IllegalCharacters))
            {
                _errorProvider.SetError(_companyTextBox, Strings.IllegalCompanyCharacters);
            }
            else if (checkResults.Any(res => res == ELibraryPropertyCheckResult.BlanksAtBeginningOrEnd))
            {
                _errorProvider.SetError(_companyTextBox, Strings.IllegalBeginningOrTrailingCompanyCharacters);
            }
            else if (!_bDuringReload)
            {
                IProjectInfoObject pio = GetProjectInfoObject(true);
                if (pio != null)
                {
                    pio.PutValue(WellknownProperties.COMPANY, _companyTextBox.Text);
                }
                else
                {
                    Reload();
                }

                _errorProvider.SetError(_companyTextBox, null);
            }
        }

        /// <summary>
        /// Writes the description on each change outside a reload; the box accepts Return and Tab,
        /// so the value may span several lines.
        /// </summary>
        private void OnDescriptionTextBoxTextChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload)
            {
                IProjectInfoObject pio = GetProjectInfoObject(true);
                if (pio != null)
                {
                    pio.PutValue(WellknownProperties.DESCRIPTION, _descriptionTextBox.Text);
                }
                else
                {
                    Reload();
                }
            }
        }

        /// <summary>
        /// Non-empty text is parsed as a version. A parse failure puts the exception message on the
        /// error provider and leaves newValue null, so nothing is written. Empty text clears the
        /// error and removes the VERSION key entirely instead of storing an empty value.
        /// </summary>
        private void OnVersionTextBoxTextChanged(object sender, EventArgs e)
        {
            if (_versionTextBox.Text.Length > 0)
            {
                IVersion newValue = null;
                try
                {
                    newValue = (IVersion)StringToValue(_versionTextBox.Text, IDX_VERSION, true);
                    _errorProvider.SetError(_versionTextBox, null);
                }
                catch (Exception ex)
                {
                    _errorProvider.SetError(_versionTextBox, ex.Message);
                }
                if (!_bDuringReload && newValue != null)
                {
                    IProjectInfoObject pio = GetProjectInfoObject(true);
                    if (pio != null)
                    {
                        pio.PutValue(WellknownProperties.VERSION, newValue);
                    }
                    else
                    {
                        Reload();
                    }
                }
            }
            else
            {
                _errorProvider.SetError(_versionTextBox, null);
                if (!_bDuringReload)
                {
                    IProjectInfoObject pio = GetProjectInfoObject(true);
                    if (pio != null)
                    {
                        pio.RemoveValue(WellknownProperties.VERSION);
                    }
                    else
                    {
                        Reload();
                    }
                }
            }
        }

        /// <summary>
        /// Stores the released flag as a bool under RELEASED outside a reload.
        /// </summary>
        private void OnReleasedCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload)
            {
                IProjectInfoObject pio = GetProjectInfoObject(true);
                if (pio != null)
                {
                    pio.PutValue(WellknownProperties.RELEASED, _releasedCheckBox.Checked);
                }
                else
                {
                    Reload();
                }
            }
        }

        /// <summary>
        /// Writes the default namespace outside a reload, without validation.
        /// </summary>
        private void OnDefaultNamespaceTextBoxTextChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload)
            {
                IProjectInfoObject pio = GetProjectInfoObject(true);
                if (pio != null)
                {
                    pio.PutValue(WellknownProperties.DEFAULTNAMESPACE, _defaultNamespaceTextBox.Text);
                }
                else
                {
                    Reload();
                }
            }
        }

        /// <summary>
        /// Writes the placeholder text outside a reload, without validation.
        /// </summary>
        private void OnPlaceholderTextBoxTextChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload)
            {
                IProjectInfoObject pio = GetProjectInfoObject(true);
                if (pio != null)
                {
                    pio.PutValue(WellknownProperties.PLACEHOLDER, _placeholderTextBox.Text);
                }
                else
                {
                    Reload();
                }
            }
        }

        /// <summary>
        /// Both properties return this form, for callers that expect the editor or the form view.
        /// </summary>
        public IEditor Editor
        {
            get { return this; }
        }

        public Form Form
        {
            get { return this; }
        }

        /// <summary>
        /// Returns null rather than throwing. If GetObjectToModify yields null, the dereference
        /// below throws and is caught, and an object that is not IProjectInfoObject3 also yields
        /// null.
        /// </summary>
        private IProjectInfoObject3 GetProjectInfoObject(bool bToModify)
        {
            try
            {
                IMetaObject metaObject = null;
                if (bToModify)
                {
                    metaObject = GetObjectToModify();
                }
                else
                {
                    metaObject = GetObjectToRead();
                }
                return metaObject.Object as IProjectInfoObject3;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Fills only the newly selected tab from the stored values. The file and statistics tabs
        /// have no branch because Reload fills them. The flag keeps the assignments from triggering
        /// writes.
        /// </summary>
        private void OnTabControlSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                _bDuringReload = true;
                if (_tabControl.SelectedTab == _summaryTabPage)
                {
                    FillSummaryTabPage();
                }
                else if (_tabControl.SelectedTab == _propertiesTabPage)
                {
                    FillPropertiesTabPage();
                }
                else if (_tabControl.SelectedTab == _licensingTabPage)
                {
                    FillLicensingTabPage();
                }
                else if (_tabControl.SelectedTab == _signingTabPage)
                {
                    FillSigningTabPage();
                }
            }
            finally
            {
                _bDuringReload = false;
            }
        }

        /// <summary>
        /// Rebuilds the list from every key except the two category keys, which are shown as text
        /// on the summary page. The list view sorts rows ascending by key. A type is preselected so
        /// UpdateControlStates always has a valid index.
        /// </summary>
        private void FillPropertiesTabPage()
        {
            IProjectInfoObject pio = GetProjectInfoObject(false);
            if (pio != null)
            {
                _propertiesListView.Items.Clear();
                string[] stKeys = pio.Keys;
                if (stKeys != null)
                {
                    foreach (string stKey in stKeys)
                    {
                        if (stKey == WellknownProperties.LIBRARYCATEGORIES || stKey == WellknownProperties.LIBRARYCATEGORYIDS)
                        {
                            // That settings are maintained separately and are visualized on summary page
                            continue;
                        }
                        object value = pio.GetValue(stKey);
                        string stValue = ValueToString(value);
                        ListViewItem item = _propertiesListView.Items.Add(stKey);
                        item.SubItems.Add(stValue);
                        item.SubItems.Add(GetTypeString(value));
                    }
                }
            }
            if (_typeComboBox.SelectedIndex < 0)
            {
                _typeComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Missing keys come back from GetValueAsString as the stored text; RELEASED is checked
        /// only when it exists as a bool and is true.
        /// </summary>
        private void FillSummaryTabPage()
        {
            IProjectInfoObject pio = GetProjectInfoObject(false);
            if(pio != null)
            {
                _titleTextBox.Text = pio.GetValueAsString<string>(WellknownProperties.TITLE);
                _authorTextBox.Text = pio.GetValueAsString<string>(WellknownProperties.AUTHOR);
                _companyTextBox.Text = pio.GetValueAsString<string>(WellknownProperties.COMPANY);
                _descriptionTextBox.Text = pio.GetValueAsString<string>(WellknownProperties.DESCRIPTION);
                _versionTextBox.Text = pio.GetValueAsString<IVersion>(WellknownProperties.VERSION);
                _releasedCheckBox.Checked = pio.TryGetValue<bool>(WellknownProperties.RELEASED, out var isReleased) && isReleased;
                _defaultNamespaceTextBox.Text = pio.GetValueAsString<string>(WellknownProperties.DEFAULTNAMESPACE);
                _placeholderTextBox.Text = pio.GetValueAsString<string>(WellknownProperties.PLACEHOLDER);
                _categoriesTextBox.Text = GetLibraryCategoriesString();
            }
        }

        private void FillLicensingTabPage()
        {
            IProjectInfoObject pio = GetProjectInfoObject(false);
            if (pio != null)
            {
                // FirmCode
                string stFirmCode = pio.GetValueAsString<int>(WellknownProperties.FIRMCODE);
                string stAlternativeFirmCodes = pio.GetValueAsString<string>(WellknownProperties.ALTERNATIVEFIRMCODES);
                if (string.IsNullOrEmpty(stAlternativeFirmCodes))
                {
                    _firmCodeTextBox.Text = stFirmCode;
                }
                else
                {
                    _firmCodeTextBox.Text = string.Join(",", new string[] { stFirmCode, stAlternativeFirmCodes });
                }

                // ProductCode
                _productCodeTextBox.Text = pio.GetValueAsString<int>(WellknownProperties.PRODUCTCODE);

                // ActivationUrl
                _activationUrlTextBox.Text = pio.GetValueAsString<string>(WellknownProperties.ACTIVATIONURL);

                // ActivationMail
                _activationMailTextBox.Text = pio.GetValueAsString<string>(WellknownProperties.ACTIVATIONMAIL);

                // ActivateLicensing
                bool bActivateDongleLicensing = pio.TryGetValue<bool>(WellknownProperties.ACTIVATEDONGLELICENSING, out bool tmp) && tmp;
                // Dongle and OEM licensing are kept exclusive. If both stored flags are true, both
                // checkboxes are shown unchecked.
                bool bActivateOEMLicensing = pio.TryGetValue<bool>(WellknownProperties.ACTIVATEOEMLICENSING, out tmp) && tmp;
                _activateDongleLicensingCheckBox.Checked = bActivateDongleLicensing && !bActivateOEMLicensing;
                _activateOEMLicensingCheckBox.Checked = bActivateOEMLicensing && !bActivateDongleLicensing;

                UpdateControlStates();
            }
        }

        /// <summary>
        /// Sends the cue banner before filling the box; reading Handle creates the window handle if
        /// needed. wParam 0 hides the cue while the box has focus.
        /// </summary>
        private void FillSigningTabPage()
        {
            SendMessage(_privateKeyFileTextBox.Handle, EM_SETCUEBANNER, 0, Strings.PrivateKeyFileCue);

            IProjectInfoObject3 pio = GetProjectInfoObject(false);
            if (null != pio)
            {
                // FILE
                _privateKeyFileTextBox.Text = pio.GetValueAsString<string>(WellknownProperties.PRIVATEKEYFILE);

                // ACTIVATESIGNING
                _activateSigningCheckBox.Checked = pio.TryGetValue(WellknownProperties.ACTIVATESIGNING, out bool bTemp) && bTemp;

                UpdateControlStates();
            }
        }

        /// <summary>
        /// The type is set before the value, because each change runs UpdateControlStates. The
        /// combo index is found by the exact type text that GetTypeString stored in column 2. With
        /// no single selection, the inputs reset to an empty key of type text.
        /// </summary>
        private void OnPropertiesListViewSelectedIndexChanged(object sender, EventArgs e)
        {
            if (_propertiesListView.SelectedItems.Count == 1)
            {
                ListViewItem item = _propertiesListView.SelectedItems[0];
                _keyTextBox.Text = item.Text;
                _typeComboBox.SelectedIndex = _typeComboBox.FindStringExact(item.SubItems[2].Text);
                _valueTextBox.Text = item.SubItems[1].Text;
            }
            else
            {
                _keyTextBox.Text = String.Empty;
                _typeComboBox.SelectedIndex = IDX_TEXT;
                _valueTextBox.Text = String.Empty;
            }
        }

        /// <summary>
        /// DateTime values use the full date/time pattern "F" of the current culture, which
        /// DateTime.Parse in StringToValue reads back under the same culture. Null becomes an empty
        /// string.
        /// </summary>
        private string ValueToString(object value)
        {
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("F");
            }
            else if (value != null)
            {
                return value.ToString();
            }
            else
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Parses text according to the type index. With bThrowException false, any parse failure
        /// returns null; for example, "abc" as a number gives null. An index outside 0–4, such as
        /// -1 for no selection, returns the text unchanged.
        /// </summary>
        private object StringToValue(string stValue, int nTypeIndex, bool bThrowException)
        {
            try
            {
                switch (nTypeIndex)
                {
                    case IDX_TEXT:
                        return stValue;
                    case IDX_BOOLEAN:
                        return bool.Parse(stValue);
                    case IDX_NUMBER:
                        return int.Parse(stValue);
                    case IDX_DATE:
                        return DateTime.Parse(stValue);
                    case IDX_VERSION:
                        IVersion version = APEnvironment.CreateVersionImpl();
                        System.Diagnostics.Debug.Assert(version != null);
                        version.FromString(stValue);
                        return version;
                    default:
                        return stValue;
                }
            }
            catch
            {
                if (bThrowException)
                {
                    throw;
                }
                return null;
            }

        }

        /// <summary>
        /// Maps a value to the combo item text at its type index, which is also the text written to
        /// the properties list's type column.
        /// </summary>
        private string GetTypeString(object value)
        {
            int nIndex = GetTypeIndex(value);
            return _typeComboBox.Items[nIndex].ToString();
        }

        /// <summary>
        /// Anything that is not DateTime, bool, int or IVersion, including null and strings, is
        /// classed as text.
        /// </summary>
        private int GetTypeIndex(object value)
        {
            if (value is DateTime)
            {
                return IDX_DATE;
            }
            else if (value is bool)
            {
                return IDX_BOOLEAN;
            }
            else if (value is int)
            {
                return IDX_NUMBER;
            }
            else if (value is IVersion)
            {
                return IDX_VERSION;
            }
            return IDX_TEXT;
        }

        /// <summary>
        /// Resolves each selected category id through a lookup built from all stored categories and
        /// joins the display names with "; ". A duplicate id in the category list keeps the last
        /// entry. If either key is missing or has another type, the result is an empty string.
        /// </summary>
        private string GetLibraryCategoriesString()
        {
            IProjectInfoObject3 pio = GetProjectInfoObject(false);
            System.Diagnostics.Debug.Assert(pio != null);
            LibraryCategory[] categories = pio.GetValue(WellknownProperties.LIBRARYCATEGORIES) as LibraryCategory[];
            Guid[] selectedCategoryIds = pio.GetValue(WellknownProperties.LIBRARYCATEGORYIDS) as Guid[];

            if (categories == null || selectedCategoryIds == null)
            {
                return string.Empty;
            }

            Dictionary<Guid, LibraryCategory> lookup = new Dictionary<Guid, LibraryCategory>();
            foreach (LibraryCategory c in categories)
            {
                lookup[c.Id] = c;
            }
            string[] result = new string[selectedCategoryIds.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = LibraryCategoryUtil.GetDisplayName(selectedCategoryIds[i], lookup);
            }
            return string.Join("; ", result);
        }

        /// <summary>
        /// The key, type and value inputs all re-evaluate which of Add, Modify and Remove apply.
        /// </summary>
        private void OnKeyTextBoxTextChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void OnTypeComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void OnValueTextBoxTextChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// Add needs a non-empty trimmed key that is not yet stored. Remove needs an existing key,
        /// and Modify also needs the parsed value to differ by object.Equals. For example, a stored
        /// int 5 and input "5" as number compare equal, so Modify stays disabled. The licensing and
        /// signing controls follow their activation checkboxes, and the public key token is
        /// recomputed from the file on every call.
        /// </summary>
        private void UpdateControlStates()
        {
            IProjectInfoObject pio = GetProjectInfoObject(false);
            if (pio != null)
            {
                string stKey = _keyTextBox.Text.Trim();
                object value = StringToValue(_valueTextBox.Text, _typeComboBox.SelectedIndex, false);
                bool bKeyIsEmpty = stKey.Length == 0;
                bool bKeyExists = pio.ContainsValue(stKey);
                bool bValueModified = !object.Equals(value, pio.GetValue(stKey));
                _addButton.Enabled = !bKeyIsEmpty && !bKeyExists;
                _modifyButton.Enabled = !bKeyIsEmpty && bKeyExists && bValueModified;
                _removeButton.Enabled = !bKeyIsEmpty && bKeyExists;
            }

            // Licensing
            _firmCodeLabel.Enabled = _activateDongleLicensingCheckBox.Checked;
            _firmCodeTextBox.Enabled = _activateDongleLicensingCheckBox.Checked;
            _productCodeLabel.Enabled = _activateDongleLicensingCheckBox.Checked;
            _productCodeTextBox.Enabled = _activateDongleLicensingCheckBox.Checked;
            _activationMailLabel.Enabled = _activateDongleLicensingCheckBox.Checked;
            _activationMailTextBox.Enabled = _activateDongleLicensingCheckBox.Checked;
            _activationUrlLabel.Enabled = _activateDongleLicensingCheckBox.Checked;
            _activationUrlTextBox.Enabled = _activateDongleLicensingCheckBox.Checked;

            // Signing
            _privateKeyFileLabel.Enabled = _activateSigningCheckBox.Checked;
            _privateKeyFileTextBox.Enabled = _activateSigningCheckBox.Checked;
            _publicKeyTokenLabel.Enabled = _activateSigningCheckBox.Checked;
            _publicKeyTokenValueLabel.Enabled = _activateSigningCheckBox.Checked;
            _publicKeyTokenValueLabel.Text = GetPublicKeyTokenFromPrivateKeyFile(_privateKeyFileTextBox.Text, out bool error);
            _publicKeyTokenValueLabel.ForeColor = error ? Color.Red : Color.Blue;

            _createPrivateKeyFileButton.Enabled = _activateSigningCheckBox.Checked;
        }

        /// <summary>
        /// Parses with exceptions enabled, so invalid input is reported through the message service
        /// and nothing is stored. Selecting the new row refills the inputs through the list's
        /// selection handler.
        /// </summary>
        private void OnAddButtonClick(object sender, EventArgs e)
        {
            IProjectInfoObject pio = GetProjectInfoObject(true);
            if (pio != null)
            {
                try
                {
                    string stKey = _keyTextBox.Text.Trim();
                    object value = StringToValue(_valueTextBox.Text, _typeComboBox.SelectedIndex, true);
                    pio.PutValue(stKey, value);
                    string stValue = ValueToString(value);
                    ListViewItem item = _propertiesListView.Items.Add(stKey);
                    item.SubItems.Add(stValue);
                    item.SubItems.Add(GetTypeString(value));
                    item.Selected = true;
                    UpdateControlStates();
                }
                catch (Exception ex)
                {
                    APEnvironment.Engine.MessageService.Error(ex.Message);
                }
            }
        }

        /// <summary>
        /// The stored value is replaced first; the row is then located by an exact match between
        /// its text and the trimmed key, and its value and type columns are updated.
        /// </summary>
        private void OnModifyButtonClick(object sender, EventArgs e)
        {
            IProjectInfoObject pio = GetProjectInfoObject(true);
            if (pio != null)
            {
                try
                {
                    string stKey = _keyTextBox.Text.Trim();
                    object value = StringToValue(_valueTextBox.Text, _typeComboBox.SelectedIndex, true);
                    pio.PutValue(stKey, value);
                    string stValue = ValueToString(value);
                    ListViewItem item = null;
                    foreach (ListViewItem itemIter in _propertiesListView.Items)
                    {
                        if (itemIter.Text == stKey)
                        {
                            item = itemIter;
                            break;
                        }
                    }
                    System.Diagnostics.Debug.Assert(item != null);
                    item.Text = stKey;
                    item.SubItems[1].Text = stValue;
                    item.SubItems[2].Text = GetTypeString(value);
                    item.Selected = true;
                    UpdateControlStates();
                }
                catch (Exception ex)
                {
                    APEnvironment.Engine.MessageService.Error(ex.Message);
                }
            }
        }

        /// <summary>
        /// Deletes the key from the object, then removes the list row whose text equals the trimmed
        /// key.
        /// </summary>
        private void OnRemoveButtonClick(object sender, EventArgs e)
        {
            IProjectInfoObject pio = GetProjectInfoObject(true);
            if (pio != null)
            {
                string stKey = _keyTextBox.Text.Trim();
                pio.RemoveValue(stKey);
                ListViewItem item = null;
                foreach (ListViewItem itemIter in _propertiesListView.Items)
                {
                    if (itemIter.Text == stKey)
                    {
                        item = itemIter;
                        break;
                    }
                }
                System.Diagnostics.Debug.Assert(item != null);
                item.Remove();
                UpdateControlStates();
            }
        }

        /// <summary>
        /// Checks the error provider in a fixed order: title, company, version, firm code, product
        /// code. The first error switches to its tab, shows the message, focuses the field and sets
        /// DialogResult to None, so the OK button does not close the dialog.
        /// </summary>
        private void OnOkButtonClick(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(_errorProvider.GetError(_titleTextBox)))
            {
                _tabControl.SelectedTab = _summaryTabPage;
                APEnvironment.Engine.MessageService.Error(_errorProvider.GetError(_titleTextBox));
                _titleTextBox.Focus();
                DialogResult = DialogResult.None;
            }
            else if (!string.IsNullOrEmpty(_errorProvider.GetError(_companyTextBox)))
            {
                _tabControl.SelectedTab = _summaryTabPage;
                APEnvironment.Engine.MessageService.Error(_errorProvider.GetError(_companyTextBox));
                _companyTextBox.Focus();
                DialogResult = DialogResult.None;
            }
            else if (!string.IsNullOrEmpty(_errorProvider.GetError(_versionTextBox)))
            {
                _tabControl.SelectedTab = _summaryTabPage;
                APEnvironment.Engine.MessageService.Error(_errorProvider.GetError(_versionTextBox));
                _versionTextBox.Focus();
                DialogResult = DialogResult.None;
            }
            else if (!string.IsNullOrEmpty(_errorProvider.GetError(_firmCodeTextBox)))
            {
                _tabControl.SelectedTab = _licensingTabPage;
                APEnvironment.Engine.MessageService.Error(_errorProvider.GetError(_firmCodeTextBox));
                _firmCodeTextBox.Focus();
                DialogResult = DialogResult.None;
            }
            else if (!string.IsNullOrEmpty(_errorProvider.GetError(_productCodeTextBox)))
            {
                _tabControl.SelectedTab = _licensingTabPage;
                APEnvironment.Engine.MessageService.Error(_errorProvider.GetError(_productCodeTextBox));
                _productCodeTextBox.Focus();
                DialogResult = DialogResult.None;
            }
            else if (_metaObject != null && _metaObject.IsToModify)
            {
                IProjectInfoObject3 pio = GetProjectInfoObject(true);
                if (pio != null)
                {
                    try
                    {
                        pio.GenerateLibraryInfoFunctions = _generateLibraryInfoCheckBox.Checked;
                        pio.GenerateProjectInfoFunctions = _generateProjectInfoCheckBox.Checked;
                    }
                    catch (Exception ex)
                    {
                        // A rejected setting keeps the dialog open and moves focus to the
                        // library-info checkbox.
                        APEnvironment.Engine.MessageService.Error(string.Format(Strings.ERROR_ChangeSettingGeneratePropertyAccessPOUs, ex.Message));
                        _generateLibraryInfoCheckBox.Focus();
                        DialogResult = DialogResult.None;
                    }
                }
            }
        }

        /// <summary>
        /// Missing category data is replaced by empty arrays so the dialog always gets valid input.
        /// A modifiable object is requested only after the user confirms, so cancelling leaves the
        /// object unchanged.
        /// </summary>
        private void OnCategoriesButtonClick(object sender, EventArgs e)
        {
            IProjectInfoObject pio = GetProjectInfoObject(false);
            System.Diagnostics.Debug.Assert(pio != null);
            LibraryCategory[] categories = pio.GetValue(WellknownProperties.LIBRARYCATEGORIES) as LibraryCategory[];
            Guid[] selectedCategoryIds = pio.GetValue(WellknownProperties.LIBRARYCATEGORYIDS) as Guid[];

            if (categories == null)
            {
                categories = new LibraryCategory[0];
            }

            if (selectedCategoryIds == null)
            {
                selectedCategoryIds = new Guid[0];
            }

            LibraryCategoriesDialog dialog = new LibraryCategoriesDialog();
            dialog.Initialize(categories, selectedCategoryIds);
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                pio = GetProjectInfoObject(true);
                if (pio != null)
                {
                    pio.PutValue(WellknownProperties.LIBRARYCATEGORIES, dialog.AllCategories);
                    pio.PutValue(WellknownProperties.LIBRARYCATEGORYIDS, dialog.SelectedCategories);
                    _categoriesTextBox.Text = GetLibraryCategoriesString();
                }
            }
        }

        #region IPrintable Members

        /// <summary>
        /// Refills the summary, properties, licensing and signing controls, then builds rows of
        /// [label, value] in four sections: file, summary, properties and statistics. Each section
        /// starts with a row holding the tab caption and null.
        /// </summary>
        public IPrintPainter CreatePrintPainter(long nPosition, int nLength)
        {
            FillSummaryTabPage();
            FillPropertiesTabPage();
            FillLicensingTabPage();
            FillSigningTabPage();

            // Lists the captions of the checked attribute boxes, later joined with ", " into a
            // single row.
            List<string> attributesList = new List<string>();
            if (_readOnlyCheckBox.Checked)
            {
                attributesList.Add(_readOnlyCheckBox.Text);
            }
            if (_hiddenCheckBox.Checked)
            {
                attributesList.Add(_hiddenCheckBox.Text);
            }
            if (_archiveCheckBox.Checked)
            {
                attributesList.Add(_archiveCheckBox.Text);
            }
            if (_systemCheckBox.Checked)
            {
                attributesList.Add(_systemCheckBox.Text);
            }

            List<string[]> fileInformationList = new List<string[]>();
            fileInformationList.Add(new string[] { _nameLabel.Text, _nameTextBox.Text });
            fileInformationList.Add(new string[] { _locationLabel.Text, _locationTextBox.Text });
            fileInformationList.Add(new string[] { _sizeLabel.Text, _sizeTextBox.Text });
            fileInformationList.Add(new string[] { _msdosNameLabel.Text, _msdosNameTextBox.Text });
            fileInformationList.Add(new string[] { _createdLabel.Text, _createdTextBox.Text });
            fileInformationList.Add(new string[] { _changedLabel.Text, _changedTextBox.Text });
            fileInformationList.Add(new string[] { _lastAccessLabel.Text, _lastAccessTextBox.Text });
            fileInformationList.Add(new string[] { _attributesLabel.Text, string.Join(", ", attributesList.ToArray()) });
            fileInformationList.Add(new string[] { _lastSavedWithLabel.Text, _lastSavedWithTextBox.Text });

            List<string[]> summaryList = new List<string[]>();
            summaryList.Add(new string[] { _companyLabel.Text, _companyTextBox.Text });
            summaryList.Add(new string[] { _titleLabel.Text, _titleTextBox.Text });
            // The released checkbox caption is appended in parentheses to the version when it is
            // checked.
            summaryList.Add(new string[] { _versionLabel.Text, _versionTextBox.Text + (_releasedCheckBox.Checked ? " (" + _releasedCheckBox.Text + ")" : string.Empty) });
            summaryList.Add(new string[] { _categoryLabel.Text, _categoriesTextBox.Text });
            summaryList.Add(new string[] { _defaultNamespaceLabel.Text, _defaultNamespaceTextBox.Text });
            summaryList.Add(new string[] { _authorLabel.Text, _authorTextBox.Text });
            summaryList.Add(new string[] { _descriptionLabel.Text, _descriptionTextBox.Text });

            List<string[]> propertiesList = new List<string[]>();
            foreach (ListViewItem item in _propertiesListView.Items)
            {
                // Each property prints as its key and "[type] value".
                propertiesList.Add(new string[] { item.SubItems[0].Text, "[" + item.SubItems[2].Text + "] " + item.SubItems[1].Text });
            }


            List<string[]> objectCountList = new List<string[]>();
            foreach (ListViewItem item in _objectCountListView.Items)
            {
                objectCountList.Add(new string[] { item.SubItems[0].Text, item.SubItems[1].Text });
            }

            PrintPainterDefinition definition = new PrintPainterDefinition();
            definition.Add(new string[] { _fileTabPage.Text, null });
            definition.AddRange(fileInformationList);
            definition.Add(new string[] { _summaryTabPage.Text, null });
            definition.AddRange(summaryList);
            definition.Add(new string[] { _propertiesTabPage.Text, null });
            definition.AddRange(propertiesList);
            definition.Add(new string[] { _statisticsTabPage.Text, null });
            definition.AddRange(objectCountList);

            return new ProjectInfoPrintPainter(definition.ToArray());
        }

        #endregion

        /// <summary>
        /// Obtaining a modifiable copy here is what makes OnOkButtonClick write the checkbox state;
        /// the state itself is stored only there.
        /// </summary>
        private void OnGenerateProjectInfoCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload)
            {
                IProjectInfoObject3 pio = GetProjectInfoObject(true);
            }
        }

        /// <summary>
        /// Same as the project-info checkbox: this acquires the modifiable copy so OK later stores
        /// the library-info flag.
        /// </summary>
        private void OnGenerateLibraryInfoCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload)
            {
                IProjectInfoObject3 pio = GetProjectInfoObject(true);
            }
        }

        /// <summary>
        /// Key under which DialogHelper stores the dialog state when the form closes.
        /// </summary>
        internal static readonly Guid STATE_GUID = new Guid("{652B5039-6522-4E9B-9DA7-956EB2982333}");
        private static readonly Guid GUID_PROJECTINFOOBJECT = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");

        /// <summary>
        /// Stores the dialog state before the base handling, so it is saved whether or not closing
        /// proceeds.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            DialogHelper.StoreState(this, STATE_GUID);
            base.OnClosing(e);
        }

        /// <summary>
        /// Turning dongle licensing on unchecks OEM licensing, whose handler then stores false.
        /// Control states and firm/product code errors are refreshed even during a reload, so error
        /// icons match the loaded state.
        /// </summary>
        private void OnActivateDongleLicensingCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload)
            {
                IProjectInfoObject pio = GetProjectInfoObject(true);
                if (pio != null)
                {
                    pio.PutValue(WellknownProperties.ACTIVATEDONGLELICENSING, _activateDongleLicensingCheckBox.Checked);
                    if (_activateDongleLicensingCheckBox.Checked)
                    {
                        _activateOEMLicensingCheckBox.Checked = false;
                    }
                }
                else
                {
                    Reload();
                }
            }

            UpdateControlStates();
            CheckFirmCodeAndProductCode(out _, out _, out _);
        }

        /// <summary>
        /// Turning OEM licensing on unchecks dongle licensing. That runs the dongle handler, which
        /// stores false and, because the dongle box is now unchecked, clears the code errors.
        /// </summary>
        private void OnActivateOEMLicensingCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload)
            {
                IProjectInfoObject pio = GetProjectInfoObject(true);
                if (pio != null)
                {
                    pio.PutValue(WellknownProperties.ACTIVATEOEMLICENSING, _activateOEMLicensingCheckBox.Checked);
                    if (_activateOEMLicensingCheckBox.Checked)
                    {
                        _activateDongleLicensingCheckBox.Checked = false;
                    }
                }
            }
        }

        private void OnActivateSigningCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload)
            {
                IProjectInfoObject3 pio = GetProjectInfoObject(true);
                if (null != pio)
                {
                    pio.PutValue(WellknownProperties.ACTIVATESIGNING, _activateSigningCheckBox.Checked);
                }
                else
                {
                    Reload();
                }
            }

            UpdateControlStates();
        }

        /// <summary>
        /// With dongle licensing off, returns true with zero codes and no alternatives. Otherwise
        /// it parses the comma-separated firm codes, the first as primary and the rest as
        /// alternatives. For example, "10, 20" gives 10 and [20], since surrounding blanks are
        /// accepted. Text made only of commas passes with firm code 0. A negative entry throws and
        /// sets the error.
        /// </summary>
        private bool CheckFirmCodeAndProductCode(out int firmCode, out int productCode, out IEnumerable<uint> alternativeFirmCodes)
        {
            firmCode = 0;
            productCode = 0;
            alternativeFirmCodes = Enumerable.Empty<uint>();
            _errorProvider.SetError(_firmCodeTextBox, null);
            _errorProvider.SetError(_productCodeTextBox, null);

            List<uint> alternativeFirmCodesList = new List<uint>();

            if (_activateDongleLicensingCheckBox.Checked)
            {
                // FirmCode
                try
                {
                    if (string.IsNullOrEmpty(_firmCodeTextBox.Text))
                    {
                        throw new FormatException(Strings.PleaseEnterFirmCode);
                    }
                    string[] stTexts = _firmCodeTextBox.Text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < stTexts.Length; i++)
                    {
                        if (i == 0)
                        {
                            // Values above int.MaxValue wrap when cast; for example, 4000000000
                            // becomes -294967296.
                            firmCode = (int)uint.Parse(stTexts[i]);
                        }
                        else
                        {
                            alternativeFirmCodesList.Add(uint.Parse(stTexts[i]));
                        }
                    }
                    alternativeFirmCodes = alternativeFirmCodesList;
                }
                catch (Exception ex)
                {
                    _errorProvider.SetError(_firmCodeTextBox, ex.Message);
                    return false;
                }

                // ProductCode
                try
                {
                    productCode = (int)uint.Parse(_productCodeTextBox.Text);
                }
                catch (Exception ex)
                {
                    _errorProvider.SetError(_productCodeTextBox, ex.Message);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Each of the four licensing text boxes runs the same validation and write.
        /// </summary>
        private void OnFirmCodeTextBoxTextChanged(object sender, EventArgs e)
        {
            UpdateLicensingProperties();
        }

        private void OnProductCodeTextBoxTextChanged(object sender, EventArgs e)
        {
            UpdateLicensingProperties();
        }

        private void OnActivationUrlTextBoxTextChanged(object sender, EventArgs e)
        {
            UpdateLicensingProperties();
        }

        private void OnActivationMailTextBoxTextChanged(object sender, EventArgs e)
        {
            UpdateLicensingProperties();
        }

        /// <summary>
        /// Writes all five licensing values together, and only when validation passes, so a partly
        /// typed invalid code never reaches the object. Alternatives are stored joined by commas,
        /// giving an empty string when there are none.
        /// </summary>
        private void UpdateLicensingProperties()
        {
            if (!_bDuringReload && CheckFirmCodeAndProductCode(out int nFirmCode, out int nProductCode, out IEnumerable<uint> alternativeFirmCodes))
            {
                IProjectInfoObject pio = GetProjectInfoObject(true);
                if (pio != null)
                {
                    pio.PutValue(WellknownProperties.FIRMCODE, nFirmCode);
                    pio.PutValue(WellknownProperties.PRODUCTCODE, nProductCode);
                    pio.PutValue(WellknownProperties.ACTIVATIONURL, _activationUrlTextBox.Text);
                    pio.PutValue(WellknownProperties.ACTIVATIONMAIL, _activationMailTextBox.Text);
                    pio.PutValue(WellknownProperties.ALTERNATIVEFIRMCODES, string.Join<uint>(",", alternativeFirmCodes));
                }
                else
                {
                    Reload();
                }
            }
        }

        /// <summary>
        /// The path is stored outside a reload, but the token label is refreshed every time, so it
        /// also updates while the tab is being filled.
        /// </summary>
        private void OnPrivateKeyFileTextBoxTextChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload)
            {
                IProjectInfoObject3 pio = GetProjectInfoObject(true);
                if (null != pio)
                {
                    pio.PutValue(WellknownProperties.PRIVATEKEYFILE, _privateKeyFileTextBox.Text);
                }
                else
                {
                    Reload();
                }
            }

            _publicKeyTokenValueLabel.Text = GetPublicKeyTokenFromPrivateKeyFile(_privateKeyFileTextBox.Text, out bool error);
            _publicKeyTokenValueLabel.ForeColor = error ? Color.Red : Color.Blue;
        }

        /// <summary>
        /// Returns either the public key token or a message for display, with error telling which
        /// one. Blank input, a missing file, an unloadable key and any exception each return a
        /// message. For example, a primary project at D:\p\x.project and the path "keys\a.libpk"
        /// resolve to D:\p\keys\a.libpk.
        /// </summary>
        private string GetPublicKeyTokenFromPrivateKeyFile(string path, out bool error)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(path))
                {
                    error = true;
                    return Strings.NoPrivateKeyFileSpecified;
                }

                if (!Path.IsPathRooted(path))
                {
                    //load the key file from path which is relative to the path of the parent folder of the project folder.
                    //This relativity path handling is done because we want multiple developers to work with the project
                    //and also the signing should be protected with that.
                    path = Path.Combine(Path.GetDirectoryName(APEnvironment.Engine.Projects.PrimaryProject.Path), path);
                }

                if (!AuthFile.Exists(path))
                {
                    error = true;
                    return Strings.PrivateKeyFileNotFound;
                }

                RSA rsa = APEnvironment.ManagedLibraryMgr.LoadStrongNameFile(path);
                if (rsa == null)
                {
                    error = true;
                    return Strings.InvalidPrivateKeyFile;
                }

                error = false;
                return APEnvironment.ManagedLibraryMgr.GetPublicKeyToken(rsa);
            }
            catch //we want to make sure to not show any exceptions or a crash with the error. Because also file legths with more then 260 chars are not supported with this. So because we only want to show the int he UI we check it in this way.
            {
                error = true;
                return Strings.InvalidPrivateKeyFile;
            }
        }

        /// <summary>
        /// Creates a new strong-name key file at the chosen location. Failures are reported through
        /// the message service with the exception, and cancelling does nothing.
        /// </summary>
        private void OnCreatePrivateKeyFileButtonClick(object sender, EventArgs e)
        {
            DialogResult dialogResult = _createPrivateKeyFileDialog.ShowDialog(this);
            if (dialogResult == DialogResult.OK)
            {
                try
                {
                    APEnvironment.ManagedLibraryMgr.CreateStrongNameFile(_createPrivateKeyFileDialog.FileName);
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(ex.Message, "CreatePrivateKeyFile", ex);
                }
            }
        }

        /// <summary>
        /// Stores the pin state outside a reload. Unchecking also resets the two enforced-project
        /// options to null. Any failure, including having no modifiable object, is reported through
        /// the message service.
        /// </summary>
        private void PinnedStorageVersion_CheckedChanged(object sender, EventArgs e)
        {
            if (_bDuringReload)
            {
                return;
            }
            try
            {
                IProjectInfoObject pio = GetProjectInfoObject(true);
                pio.PutValue("IsStorageFormatPinned", _cbkPinStorageVersion.Checked);
                if (!_cbkPinStorageVersion.Checked)
                {
                    // reset
                    OptionHelper.EnforcedProjectDoNotShowAgainMessage = null;
                    OptionHelper.EnforcedProjectUpgrade = null;
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "IsStorageFormatPinned", ex);
            }
        }

        /// <summary>
        /// Win32 SendMessage declaration whose lParam is marshalled as a wide string, as
        /// EM_SETCUEBANNER expects.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, uint msg, uint wParam,
            [MarshalAs(UnmanagedType.LPWStr)] string lParam);



    }
}
