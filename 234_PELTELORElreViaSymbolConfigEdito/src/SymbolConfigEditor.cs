/*
 * Shows a symbol configuration in a tree table and writes the user's selections back into the
 * configuration object that the object manager holds. Two models drive the view: a POU model bound
 * to the tree view and a type model. A standalone editor creates both models in
 * InitializeIfNecessary and subscribes to idle, option and compiler-version events. A nested
 * editor receives its models through Initialize and sends every read, modify and save to its
 * parent. The cached _metaObject is the shared state: GetObjectToRead and GetObjectToModify fill
 * it, and Save writes the models into a modifiable object, commits it and drops the cache. Option
 * menu changes and symbol set buttons each modify the object and then call Save.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
    /// <summary>
    /// The TypeGuid value is the same GUID that STATE_GUID holds below, so the editor type and its
    /// remembered file-dialog state share one key.
    /// </summary>
    [TypeGuid("{51C1A7B8-ABB5-4EF6-815A-11F97496307F}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_symbolconfiguration.htm")]
    [AssociatedOnlineHelpTopic("ELREVIA.chm::/core_symbolconfigeditor_editor_home.htm")]
    public class SymbolConfigEditor : UserControl, IEditor, IEditorView, IView
    {
        /// <summary>
        /// Key under which FileDialogHelper restores and stores the state of the XSD save dialog,
        /// so the dialog reopens with its previous settings after a successful save.
        /// </summary>
        private static readonly Guid STATE_GUID = new Guid("{51C1A7B8-ABB5-4EF6-815A-11F97496307F}");

        /// <summary>
        /// GUID of a command looked up in the command manager. Whether it exists decides if the
        /// sync-with-IEC-tasks menu item is visible. When that item is clicked, the command is
        /// executed as a batch with the project handle, the device GUID and the editor name below.
        /// </summary>
        private static readonly Guid PROPERTIES_COMMAND_GUID = new Guid("{748E63E2-68E6-4364-B7DC-8C09A4891A15}");
        /// <summary>
        /// Third batch argument for the properties command, naming the editor page that the command
        /// should open on the device.
        /// </summary>
        private static readonly String PROPERTIES_DEVICE_EDITOR_NAME = "DevicePropertiesEditor";

        /// <summary>
        /// The project handle and the object GUID together identify the edited object. SetObject or
        /// Initialize sets them, and Caption, Description, Equals and GetHashCode read them.
        /// </summary>
        private int _nProjectHandle;
        private Guid _objectGuid;
        /// <summary>
        /// Cached meta object. When it is null, the next GetObjectToRead or GetObjectToModify
        /// fetches it again; IsToModify tells whether the cached copy is writable. Save, SetObject
        /// and Reload reset it to null.
        /// </summary>
        private IMetaObject _metaObject;
        /// <summary>
        /// Typed as the base model so that both the POU tree model created here and the type editor
        /// model passed to Initialize can be used.
        /// </summary>
        private SymbolConfigEditorBaseModel _pouModel;
        private SymbolConfigTypeTreeModel _typeModel;
        /// <summary>
        /// Guards InitializeIfNecessary. Initialize sets it first, so a nested editor never creates
        /// its own models or registers the full set of event handlers.
        /// </summary>
        private bool _bInitialized = false;
        /// <summary>
        /// False only while SetIncludeCallInformationInXML changes the menu check state. During
        /// that time the CheckedChanged handler records no undo operation for the change.
        /// </summary>
        private Boolean _bTriggeredByUserInteraction = true;
        /// <summary>
        /// Dirty flag set by model events, by ModelUpToDateChanged and after the
        /// disappeared-signatures action. It is consumed on the next Application.Idle, so the
        /// costly count of outdated and vanished nodes runs at most once per idle period.
        /// </summary>
        private bool _bUpdatePouModelMessages = false;
        /// <summary>
        /// When this is non-null, OnLoad turns the editor into a plain selection view: it hides the
        /// tool strip and hints, shows everything, and does not subscribe to the shared
        /// OptionsHelper events.
        /// </summary>
        internal SymbolConfigVariableTreeTableNode ParentVariableNode = null;
        /// <summary>
        /// Non-null for a nested editor. Reads, modifies and saves then go to the parent, which
        /// owns the meta object.
        /// </summary>
        private SymbolConfigEditor _parentEditor = null;
        /// <summary>
        /// Set in OnLoad and cleared after the first symbol set selection change. This stops the
        /// initial combo box selection from writing the still-empty model state into the current
        /// set.
        /// </summary>
        private bool _isFirstLoad;
        private System.ComponentModel.IContainer components;

        public SymbolConfigEditor()
        {
            // The controls must exist before the renderer is assigned to the tool strip they
            // create.
            this.InitializeComponent();

            _topToolStrip.Renderer = new ProfessionalToolStripRenderer();
        }

        private void OptionsHelper_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // OptionsHelper is shared. A toggle in any editor instance reaches this handler, and
            // only the three show flags re-filter the POU model. The arguments are passed in the
            // order libraries, all, attribute-exported.
            if (e.PropertyName.Equals("ShowAll")
                || e.PropertyName.Equals("ShowLibraries")
                || e.PropertyName.Equals("ShowAttributeExported"))
            {
                _pouModel.SetShowFlags(OptionsHelper.ShowLibraries, OptionsHelper.ShowAll,
                    OptionsHelper.ShowAttributeExported);

                // Keeps the view menu check marks in line with the shared options after another
                // editor changed them.
                this.RefreshViewButtons();
            }
        }

        private void SymbolConfigEditor_Disposed(object sender, System.EventArgs e)
        {
            // Registered only by InitializeIfNecessary, so the models disposed here are the ones
            // this editor created. Every subscription made there is removed too.
            _pouModel.Dispose();
            _typeModel.Dispose();
            if (ParentVariableNode == null)
            {
                // Matches the condition under which InitializeIfNecessary subscribed, so an editor
                // in dialog mode never unsubscribes a handler it did not add.
                OptionsHelper.PropertyChanged -= OptionsHelper_PropertyChanged;
            }
            Application.Idle -= this.UpdatePouModelMessagesIfNeeded;
            APEnvironment.CompilerVersionMgr.CompilerVersionChanged -= CompilerVersionMgrCompilerVersionChanged;
        }

        // to be registered for not yet initialized editors (e.g. iec code system views)
        private void SymbolConfigEditor_Disposed_Light(object sender, System.EventArgs e)
        {
            // Cleanup for editors set up through Initialize. It removes only the subscriptions
            // made there and in OnLoad. The models passed in from outside are not disposed here.
            APEnvironment.CompilerVersionMgr.CompilerVersionChanged -= CompilerVersionMgrCompilerVersionChanged;
            _pouModel.UpToDateChanged -= ModelUpToDateChanged;
            _pouModel.CompileContextErrorMessageChanged -= ModelCompileContextErrorMessageChanged;
        }

        private void CompilerVersionMgrCompilerVersionChanged(object sender, CompilerVersionChangedEventArgs args)
        {
            // Several menu items depend on compiler version checks, so every option state is
            // computed again when the version changes.
            this.UpdateOptionValues();
        }

        private void ModelUpToDateChanged(bool bUpToDate)
        {
            // The refresh hint panel shows while the language model is out of date. The details
            // button appears only when an object is loaded, because the details come from the
            // loaded configuration.
            if (bUpToDate)
            {
                _lblRefreshHint.Hide();
            }
            else
            {
                _lblRefreshHint.Show();
                _lblRefreshHintDetailsButton.Visible = _metaObject != null;
            }
            // The message counts are refreshed later on the next idle cycle.
            _bUpdatePouModelMessages = true; // postpone an update (that would be way to time consuming to do it here)
            PerformLayout();
        }

        private void ModelCompileContextErrorMessageChanged(string stErrorMessage)
        {
            // A null message is treated like an empty one. The label and its tooltip are cleared
            // and the label is hidden.
            _compileContextErrorMessageLabel.Text = stErrorMessage ?? "";
            _toolTipProvider.SetToolTip(
                _compileContextErrorMessageLabel,
                stErrorMessage ?? "");
            if (String.IsNullOrEmpty(stErrorMessage))
            {
                _compileContextErrorMessageLabel.Hide();
            }
            else
            {
                _compileContextErrorMessageLabel.Show();
            }
            PerformLayout();
        }

        internal void Initialize(
            SymbolConfigTypeEditorModel model,
            SymbolConfigTypeTreeModel typeTreeModel,
            SymbolConfigEditor parentEditor)
        {
            // Only the light cleanup is registered. The full handler would dispose models that
            // this editor did not create.
            Disposed += SymbolConfigEditor_Disposed_Light;

            // Die Initialisierung im SetObject-Aufruf erfolgt zu zeitig.
            _bInitialized = true;
            _parentEditor = parentEditor;
            _pouModel = model;
            _treeTableView.Model = _pouModel;
            _typeModel = typeTreeModel;

            _pouModel.UpToDateChanged += ModelUpToDateChanged;
            _pouModel.CompileContextErrorMessageChanged += ModelCompileContextErrorMessageChanged;
            // The identity comes from the type tree model's meta object. GetObjectToRead then
            // fetches it through the parent editor.
            _nProjectHandle = typeTreeModel.MetaObject.ProjectHandle;
            _objectGuid = typeTreeModel.MetaObject.ObjectGuid;
            // Fills _metaObject from the parent and updates the visibility of the toolbar and the
            // warnings.
            GetObjectToRead();
        }


        /// <summary>
        /// Set first symbolset if possible
        /// and initialize editor.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // OnLoad runs once the control is first shown, after SetObject or Initialize have set
            // the identity.
            base.OnLoad(e);
            _isFirstLoad = true;
            // Set names whose value is null or empty are skipped. Selecting index 0 raises
            // SelectedIndexChanged while _isFirstLoad is true, so the editor switches to the first
            // set without saving the current model state into it.
            var symbolConfigObject = GetSymbolConfigObject(false) as ISymbolConfigObject14;
            if (symbolConfigObject != null)
            {
                var names = symbolConfigObject.SymbolSetNames;
                if (names.Any())
                {
                    foreach (var item in names)
                    {
                        if (!String.IsNullOrEmpty(item))
                            _symbolsComboBox.Items.Add(item);
                    }
                    if (_symbolsComboBox.Items.Count > 0)
                        _symbolsComboBox.SelectedIndex = 0;
                }
            }

            // At design time no object or environment services exist, so setup stops after the
            // combo box step.
            if (DesignMode)
            {
                return; // Die Initialisierung im SetObject-Aufruf erfolgt zu zeitig.
            }

            // Subscribed here rather than in InitializeIfNecessary, so nested editors also react
            // to compiler changes. Both Disposed handlers unsubscribe it.
            APEnvironment.CompilerVersionMgr.CompilerVersionChanged += CompilerVersionMgrCompilerVersionChanged;
            InitializeIfNecessary();
            SuspendLayout();
            // Top-level editor: filter flags come from the shared options. Otherwise the editor
            // serves as a selection dialog for a structured type and shows everything without a
            // tool strip.
            if (ParentVariableNode == null)
            {
                _treeTableView.BeginUpdate();
                // set values from global options        
                _pouModel.SetShowFlags(OptionsHelper.ShowLibraries, OptionsHelper.ShowAll,
                    OptionsHelper.ShowAttributeExported);
                _typeModel.SetShowFlags(true, true, true); // always show complete type tree
                RefreshViewButtons();

                // setup hint for out of date
                _lblRefreshHint.Visible = !(_pouModel.LanguageModelUpToDate);
                _treeTableView.EndUpdate();
            }
            else
            {
                // Der Editor wird als Dialog für einen Strukturtyp verwendet.
                // Die Filter-Option des TreeViews des Variablen-Auswahldialogs wird entsprechend angepasst.
                _pouModel.SetShowFlags(true, true, true);
                _typeModel.SetShowFlags(true, true, true);
                _viewToolStripButton.Visible = false; // no ShowViewToolStripItem                
                _compileContextErrorMessageLabel.Visible = false;
                _toolTipProvider.SetToolTip(
                    _compileContextErrorMessageLabel,
                    "");
                _lblDownloadHint.Visible = false;
                _settingsToolStripDropDownButton1.Visible = false; // No PLC Settings
                _downloadToolStripButton.Visible = false; // No Download Symbol Configuration Button
                _lblRefreshHint.Visible = false; // No refresh hint - would be sufficient to have on SymbolConfigurationObject.
                _topToolStrip.Visible = false; // No ToolStrip in SymbolConfiguration
            }
            // These warnings start hidden. A failed GetObjectToModify shows the first one, and the
            // idle handler shows the other two.
            _lblSymbolConfigObjectNotWriteable.Visible = false;
            _lblUpdatedLibrariesMessage.Visible = false;
            _lblDisappearedSignaturesMessage.Visible = false;
            // The layout calculator items are description objects. DisplayMember "Name" makes the
            // combo box show each description's Name property.
            System.Windows.Forms.ComboBox box = _layoutCalculatorComboBox.ComboBox;
            if (box != null)
            {
                box.DisplayMember = "Name";
                ComboBoxHelper.SetDropdownWithAutoAdjustment(box, true);
            }
            _toolTipProvider.SetToolTip(_addSymbolSetButton, Strings.AddCheckedText);
            _toolTipProvider.SetToolTip(_duplicateSymbolSetButton, Strings.DuplicateCheckedText);
            _toolTipProvider.SetToolTip(_renameSymbolSetButton, Strings.RenameCheckedText);
            _toolTipProvider.SetToolTip(_deleteSymbolSetButton, Strings.RemoveCheckedText);
            ResumeLayout();
        }


        internal void UpdateOptionValues()
        {
            // Each cast starts from the previous variable, not from the object. If an earlier
            // interface is missing, every later variable is null even when the object implements
            // the later interface.
            ISymbolConfigObject5 symbolConfigObject = GetSymbolConfigObject(false) as ISymbolConfigObject5;
            ISymbolConfigObject6 symbolConfigObject2 = symbolConfigObject as ISymbolConfigObject6;
            ISymbolConfigObject8 symbolConfigObject4 = symbolConfigObject2 as ISymbolConfigObject8;
            ISymbolConfigObject9 symbolConfigObject5 = symbolConfigObject4 as ISymbolConfigObject9;
            ISymbolConfigObject10 symbolConfigObject6 = symbolConfigObject5 as ISymbolConfigObject10;
            ISymbolConfigObject13 symbolConfigObject8 = symbolConfigObject6 as ISymbolConfigObject13;
            ISymbolConfigObject14 symbolConfigObject9 = symbolConfigObject8 as ISymbolConfigObject14;
            // Defaults used when the object lacks ISymbolConfigObject13. With v5variant
            // DoNotSupport, the call execution item ends up hidden.
            SymbolConfigOpcUaTargetSetting targetSetting = SymbolConfigOpcUaTargetSetting.Unknown;
            SymbolConfigOpcUaTargetSetting v5variant = SymbolConfigOpcUaTargetSetting.DoNotSupport;
            if (symbolConfigObject8 != null)
                symbolConfigObject8.GetOpcUaTargetSettings(out targetSetting, out v5variant, null);

            //settings about exporting comments in XML or not
            _includeCommentsDuringExportToolStripMenuItem.Visible = symbolConfigObject != null;
            if (symbolConfigObject != null)
                _includeCommentsDuringExportToolStripMenuItem.Checked = symbolConfigObject.ExportCommentsInXML;

            //settings about supporting opc ua or not
            if (symbolConfigObject2 != null && targetSetting != SymbolConfigOpcUaTargetSetting.DoNotSupport)
            {
                _supportOPCUAMenuItem.Visible = true;
                _supportOPCUAMenuItem.Checked = symbolConfigObject2.SupportOPCUA || targetSetting == SymbolConfigOpcUaTargetSetting.MustSupport;
                _supportOPCUAMenuItem.Enabled = !(targetSetting == SymbolConfigOpcUaTargetSetting.MustSupport);
            }
            else
            {
                _supportOPCUAMenuItem.Visible = false;
                _supportOPCUAMenuItem.Checked = false;
                _supportOPCUAMenuItem.Enabled = false;
            }


            // settings for client side layout calculators
            _layoutCalculatorComboBox.Visible = symbolConfigObject4 != null;
            // Only calculators whose CheckAvailability returns null are listed. SelectCalculator
            // adds the stored calculator back if it was filtered out. With a single entry the
            // combo box is disabled, because there is nothing to choose.
            if (symbolConfigObject4 != null)
            {
                IEnumerable<IClientSideLayoutCalculatorDescription> knownCalculators = symbolConfigObject4.KnownClientSideLayoutCalculators;
                _layoutCalculatorComboBox.BeginUpdate();
                try
                {
                    _layoutCalculatorComboBox.Items.Clear();
                    foreach (IClientSideLayoutCalculatorDescription description in knownCalculators)
                    {
                        if (description.CheckAvailability(symbolConfigObject4, _metaObject) == null)
                        {
                            _layoutCalculatorComboBox.Items.Add(description);
                        }
                    }
                    SelectCalculator(symbolConfigObject4.ClientSideLayoutCalculator);
                    _layoutCalculatorComboBox.Enabled = _layoutCalculatorComboBox.Items.Count > 1;
                }
                finally
                {
                    _layoutCalculatorComboBox.EndUpdate();
                }
            }

            //settings about enabling direct io access 
            var targetSettings = FindTargetSettings();
            _enableDirectIOAccessToolStripMenuItem.Visible = Common.IsDirectIOAccessSupported(symbolConfigObject5, targetSettings);
            if (symbolConfigObject5 != null)
            {
                // Note that the local variables are named 'obstacles' and 'actual...',
                // expressing the WORK'n'INTENTION of the code.
                // Intentionally NOT open coding the _enableDirectIOAccessMenuItem.Checked or .Enabled arguments,
                // since the value names would be misleading.
                DirectIoAccessObstacles obstacles = symbolConfigObject5.CheckEffectiveDirectIoAccess();
                // The item stays enabled while the setting is on, even when obstacles exist, so
                // the user can still switch it off.
                _enableDirectIOAccessToolStripMenuItem.Enabled = obstacles == DirectIoAccessObstacles.None || symbolConfigObject5.EnableDirectIoAccessSetting;
                _enableDirectIOAccessToolStripMenuItem.Checked = symbolConfigObject5.EnableDirectIoAccessSetting;
            }

            // settings about exporting data in XML format
            bool callablesSupported = symbolConfigObject8 != null
                && !symbolConfigObject8.GenerateAsSeparateApplication
                && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0);

            if (symbolConfigObject9 != null)
            {
                // Once at least one symbol set exists, the item is checked and locked. Symbol sets
                // cannot be switched off while any set exists.
                if (symbolConfigObject9.SymbolSetNames.Count < 1)
                {
                    _enableSymbolSetsMenuItem.Checked = false;
                    _enableSymbolSetsMenuItem.Enabled = true;
                }
                else
                {
                    _enableSymbolSetsMenuItem.Checked = true;
                    _enableSymbolSetsMenuItem.Enabled = false;
                }
            }

            if (symbolConfigObject6 != null)
            {
                SymbolConfigContentFeatureFlags settings = symbolConfigObject6.EffectiveContentFeatureFlags;
                // Node flags can be toggled only with a new enough compiler. The check mark always
                // reflects the effective flags.
                _includeNodeFlagsInXMLToolStripMenuItem.Enabled = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 30);
                _includeNodeFlagsInXMLToolStripMenuItem.Checked = settings.HasFlag(SymbolConfigContentFeatureFlags.DumpNodeFlags);
                // The call execution item has three cases: forced on when callables are supported
                // and the target must support them, hidden when the target does not support them,
                // and otherwise following the DumpExecutable flag. In the last case it stays
                // enabled only if it is already on, or if callables are supported and OPC UA is
                // checked.
                if (callablesSupported && v5variant == SymbolConfigOpcUaTargetSetting.MustSupport)
                {
                    _supportCallExecutionToolStripMenuItem.Checked = true;
                    _supportCallExecutionToolStripMenuItem.Enabled = false;
                    _supportCallExecutionToolStripMenuItem.Visible = true;
                }
                else if (v5variant == SymbolConfigOpcUaTargetSetting.DoNotSupport)
                {
                    _supportCallExecutionToolStripMenuItem.Checked = false;
                    _supportCallExecutionToolStripMenuItem.Enabled = false;
                    _supportCallExecutionToolStripMenuItem.Visible = false;
                }
                else
                {
                    _supportCallExecutionToolStripMenuItem.Checked = settings.HasFlag(SymbolConfigContentFeatureFlags.DumpExecutable);
                    _supportCallExecutionToolStripMenuItem.Enabled = _supportCallExecutionToolStripMenuItem.Checked || (callablesSupported && _supportOPCUAMenuItem.Checked);
                    _supportCallExecutionToolStripMenuItem.Visible = true;
                }
                // Goes through the helper so the change of check state is not treated as a user
                // action.
                SetIncludeCallInformationInXML(settings.HasFlag(SymbolConfigContentFeatureFlags.DumpExecutableParams));
                // Call information can be included only while it is already on, or while callables
                // are supported and call execution is checked.
                _includeCallInformationInXMLToolStripMenuItem.Enabled = _includeCallInformationInXMLToolStripMenuItem.Checked || (callablesSupported && _supportCallExecutionToolStripMenuItem.Checked);
                // This overrides the Visible values set above. For example, with v5variant Unknown
                // and callablesSupported false, the last branch showed the item, and this line
                // hides it again.
                _supportCallExecutionToolStripMenuItem.Visible = callablesSupported && !(v5variant == SymbolConfigOpcUaTargetSetting.DoNotSupport);
                _includeCallInformationInXMLToolStripMenuItem.Visible = true;
                _useEmptyNamespacesByDefaultMenuItem.Checked = settings.HasFlag(SymbolConfigContentFeatureFlags.EmptyNamespaceIsDefault);
            }
            else
            {
                // Without ISymbolConfigObject10, the settings that rely on content feature flags
                // are hidden completely.
                _includeNodeFlagsInXMLToolStripMenuItem.Visible = false;
                _supportCallExecutionToolStripMenuItem.Visible = false;
                _includeCallInformationInXMLToolStripMenuItem.Visible = false;
                _useEmptyNamespacesByDefaultMenuItem.Visible = false;
            }

            _configureCommentsAndAttributesToolStripMenuItem.Enabled = symbolConfigObject6 != null;

            // Add and duplicate share one rule. They are disabled when the object has no symbol
            // set support, or when the set limit in CanAddSymbolSet is reached.
            if (CanAddSymbolSet(symbolConfigObject9))
            {
                _addSymbolSetButton.Enabled = true;
                _duplicateSymbolSetButton.Enabled = true;
            }
            else
            {
                _addSymbolSetButton.Enabled = false;
                _duplicateSymbolSetButton.Enabled = false;
            }
        }

        private IDeviceObject FindContainingDeviceObject()
        {
            // Walks up the parent GUIDs through meta object stubs until it reaches a stub whose
            // type is a device object, or the root, where the parent GUID is empty. Only the
            // device found is loaded as a full object. Without a loaded meta object the result is
            // null.
            IDeviceObject deviceObject = null;
            if (_metaObject != null)
            {
                int nHandle = _metaObject.ProjectHandle;
                Guid guid = _metaObject.ParentObjectGuid;
                while (Guid.Empty != guid)
                {
                    IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nHandle, guid);
                    if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                    {
                        deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object as IDeviceObject;
                        break;
                    }
                    guid = stub.ParentObjectGuid;
                }
            }
            return deviceObject;
        }

        private ITargetSettings FindTargetSettings()
        {
            // The target settings are looked up by the containing device's identification. Without
            // a device ancestor, null is returned, and the direct IO check must handle that.
            IDeviceObject device = FindContainingDeviceObject();
            if (device != null)
            {
                IDeviceIdentification id = device.DeviceIdentification;
                return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(id);
            }
            else
                return null;
        }

        /// <summary>
        /// Initialisiert den Editor, falls dies nicht schon geschehen ist
        /// </summary>
        private void InitializeIfNecessary()
        {
            if (!_bInitialized)
            {
                // The type model is created first because the POU model reuses its namespace
                // helper cache. The two models then resolve namespaces through the same cache.
                _typeModel = new SymbolConfigTypeTreeModel(this);
                _pouModel = new SymbolConfigPouTreeModel(this, _treeTableView);
                _pouModel.NsHelperCache = _typeModel.NsHelperCache;
                // Changes, removals and structure changes only mark the message counts as dirty.
                // The recount runs later on Application.Idle.
                _pouModel.Changed += _pouModel_Changed;
                _pouModel.Removed += _pouModel_Changed;
                _pouModel.StructureChanged += _pouModel_Changed;
                _treeTableView.Model = _pouModel;
                Disposed += SymbolConfigEditor_Disposed;
                _pouModel.UpToDateChanged += ModelUpToDateChanged;
                _pouModel.CompileContextErrorMessageChanged += ModelCompileContextErrorMessageChanged;

                if (ParentVariableNode == null)
                {
                    OptionsHelper.PropertyChanged += OptionsHelper_PropertyChanged;
                }
                // Removed again by the Disposed handler, or by the idle handler itself if it runs
                // on a disposed control.
                Application.Idle += this.UpdatePouModelMessagesIfNeeded;
                // Die Initialisierung im SetObject-Aufruf erfolgt zu zeitig.
                _bInitialized = true;
            }
        }

        private void _pouModel_Changed(object sender, TreeTableModelEventArgs e)
        {
            // Model events can arrive in bursts, so only the dirty flag is set here.
            _bUpdatePouModelMessages = true; // just let the Application.Idle event do the real update
        }

        private void UpdatePouModelMessagesIfNeeded(object sender, System.EventArgs e)
        {
            // Resource dispose might happen on another thread (via _threadExecStarter.InvokeRequired)
            //  while Application.Idle registered event occurs
            if (IsDisposed || Disposing)
            {
                // Idle events can still arrive while the control is being torn down, so the
                // handler removes itself instead of touching disposed models.
                Application.Idle -= UpdatePouModelMessagesIfNeeded;
                return;
            }
            // Without a window handle nothing is drawn. The dirty flag stays set until the handle
            // exists.
            if (!IsHandleCreated)
            {
                return;
            }
            if (_bUpdatePouModelMessages)
            {
                Boolean langModelUpToDate = _pouModel.LanguageModelUpToDate;
                // Counts vanished nodes from both models. For example, 2 POU nodes and 1 type node
                // give 3, which is formatted into the message. The message is shown only when the
                // language model is current and the editor is not nested.
                Int32 signaturesDisappearedCount = _pouModel.NodesNotPresentInCompileContext.Count
                                                   + _typeModel.NodesNotPresentInCompileContext.Count;
                if (langModelUpToDate && _parentEditor == null && signaturesDisappearedCount > 0)
                {
                    _lblDisappearedSignaturesMessage.Visible = true;
                    _lblDisappearedSignaturesText.Text =
                        String.Format(
                            Strings.SignaturesNotPresentInCompileContextMessageX0,
                            signaturesDisappearedCount);
                }
                else
                {
                    _lblDisappearedSignaturesMessage.Visible = false;
                }
                // Counted the same way as the vanished signatures. Under the same conditions, the
                // count of nodes whose library path changed produces a separate message.
                Int32 libraryVersionOutdatedCount = _pouModel.NodesWithChangedLibraryPath.Count
                                                    + _typeModel.NodesWithChangedLibraryPath.Count;
                if (langModelUpToDate
                    && _parentEditor == null
                    && libraryVersionOutdatedCount > 0)
                {
                    _lblUpdatedLibrariesMessage.Visible = true;
                    _lblUpdatedLibrariesText.Text =
                        String.Format(
                            Strings.SignaturesWithOutdatedLibraryVersionsMessageX0,
                            libraryVersionOutdatedCount);
                }
                else
                {
                    _lblUpdatedLibrariesMessage.Visible = false;
                }
                // Cleared only after both messages are refreshed. Any model event raised during
                // this work sets it again.
                _bUpdatePouModelMessages = false;
            }
        }

        #region IMarking Members

        public IEditor Editor => this;

        /// <summary>
        /// Position marking and text selection have no meaning in this tree editor. These members
        /// do nothing, GetSelection reports position 0 and length 0, and ComparePositions treats
        /// every pair of positions as equal.
        /// </summary>
        public void Mark(long nPosition, int nLength, object tag)
        {
        }
        public void UnmarkAll(object tag)
        {
        }
        public void Select(long nPosition, int nLength)
        {
        }

        public void GetSelection(out long nPosition, out int nLength)
        {
            nPosition = 0;
            nLength = 0;
        }

        public int ComparePositions(long nPosition1, long nPosition2)
        {
            return 0;
        }

        #endregion

        #region IView Members

        /// <summary>
        /// The editor is its own view control and has no extra panes.
        /// </summary>
        public Control Control => this;

        public Control[] Panes => null;

        public string Caption
        {
            get
            {
                // At design time a fixed caption is returned, because no environment services are
                // available.
                if (DesignMode)
                {
                    return "SymbolConfigEditor";
                }
                else if (_objectGuid != Guid.Empty)
                {
                    // May load the object through GetObjectToRead. If the object has no localized
                    // display name, the caption falls back to the name of the object's stub.
                    IHasLocalizedDisplayName ohlo = GetObjectToRead().Object as IHasLocalizedDisplayName;
                    if (ohlo != null)
                    {
                        return ohlo.LocalizedDisplayName;
                    }

                }
                return APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name;
            }
        }

        public string Description
        {
            get
            {
                if (DesignMode)
                {
                    return "SymbolConfigEditor";
                }
                else
                {
                    // Describes the view by the object's full name from the object manager.
                    return APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid);
                }
            }
        }

        public Icon SmallIcon => CommonIcons.SmallSymbolConfigIcon;

        public Icon LargeIcon => CommonIcons.LargeSymbolConfigIcon;

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Only undo and redo are supported. Both go to the POU model's undo manager, which
            // also holds the option and symbol set operations recorded by this editor.
            if (commandGuid.Equals(Common.GUID_EDITUNDO))
            {
                return _pouModel.UndoManager.CanUndo;
            }
            if (commandGuid.Equals(Common.GUID_EDITREDO))
            {
                return _pouModel.UndoManager.CanRedo;
            }

            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // Two separate checks rather than else-if; a GUID can match only one of them.
            if (commandGuid.Equals(Common.GUID_EDITUNDO))
            {
                _pouModel.UndoManager.Undo();
            }
            if (commandGuid.Equals(Common.GUID_EDITREDO))
            {
                _pouModel.UndoManager.Redo();
            }
        }

        /// <summary>
        /// The editor docks only as a document.
        /// </summary>
        public DockingPosition DefaultDockingPosition => DockingPosition.Document;

        public DockingPosition PossibleDockingPositions => DockingPosition.Document;

        #endregion

        #region IEditor Members

        public int ProjectHandle => _nProjectHandle;

        public Guid ObjectGuid => _objectGuid;

        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // Creates the models if needed, then clears the cache and both models before the new
            // identity is set, so nothing from a previous object remains.
            InitializeIfNecessary();
            _metaObject = null;
            _pouModel.Clear();
            _typeModel.Clear();
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            // With the cache cleared, this always fetches the new object and updates visibility.
            this.GetObjectToRead();
            UpdateVisibility();
        }

        public void Reload()
        {
            // Clears the cache so the reload sees the current stored object. SimpleReload keeps
            // it.
            _metaObject = null;
            try
            {
                _treeTableView.BeginUpdate();
                // A nested editor reloads only its own POU model. The type model is reloaded only
                // by a top-level editor.
                if (_parentEditor == null)
                {
                    _typeModel.Reload();
                }
                _pouModel.Reload();
                this.UpdateOptionValues();
            }
            finally
            {
                _treeTableView.EndUpdate();
            }
        }

        public void SimpleReload()
        {
            // Same as Reload, but the cached meta object is kept. A modifiable object fetched by a
            // symbol set action stays in use across the reload.
            try
            {
                _treeTableView.BeginUpdate();
                if (_parentEditor == null)
                {
                    _typeModel.Reload();
                }
                _pouModel.Reload();
                this.UpdateOptionValues();
            }
            finally
            {
                _treeTableView.EndUpdate();
            }
        }

        public void Save(bool bCommit)
        {
            // Im Falle von "ParentVariableNode != null" wird der Dialog für einen Strukturtyp verwendet.
            if (_parentEditor != null)
            {
                this._parentEditor.Save(bCommit);
                this._metaObject = null;
                return;
            }
            // Only a cached modifiable object is written. If the cache is empty or read-only, Save
            // does nothing.
            if (_metaObject != null && _metaObject.IsToModify)
            {
                if (bCommit)
                {
                    // The selections are cleared first and then written from the models. For a
                    // newly added set they stay empty, and the current set name is removed from
                    // set storage instead.
                    ISymbolConfigObject symbols = (ISymbolConfigObject)_metaObject.Object;
                    ISymbolConfigObject14 symbolConfigObject9 = symbols as ISymbolConfigObject14;
                    symbols.SelectedSignatures.Clear();
                    symbols.SelectedTypes.Clear();
                    if (_isNewSymbolSet && symbolConfigObject9 != null)
                    {
                        symbols.SelectedSignatures.Clear();
                        symbols.SelectedTypes.Clear();
                        symbolConfigObject9.RemoveSymbolSet(symbolConfigObject9.SymbolSetName);
                    }
                    else
                    {
                        _pouModel.WriteTo(symbols.SelectedSignatures, symbols);
                        _typeModel.WriteTo(symbols.SelectedTypes, symbols);
                    }
                }
                // The object goes back to the object manager with the commit flag. With bCommit
                // false, the model state is not written into it. Either way the cache is dropped.
                APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, this);
                _metaObject = null;
            }
        }

        public void UpdateSymbolSets(string symbolSetName = null, bool newSet = false)
        {
            // Each guard returns early: no loaded object, no symbol set interface, no current name
            // when none was passed, or a name that is not among the set names.
            if (_metaObject == null)
                return;

            string selectedName = symbolSetName;
            var symbolConfig = (ISymbolConfigObject)_metaObject.Object;
            var symbolSet = symbolConfig as ISymbolConfigObject14;
            if (symbolSet == null)
                return;

            if (symbolSetName == null)
            {
                selectedName = symbolSet.SymbolSetName;
                if (String.IsNullOrEmpty(selectedName))
                    return;
            }

            if (!symbolSet.SymbolSetNames.Contains(selectedName))
                return;

            // The object's selections are cleared before the set is refilled. For a new set the
            // method stops here, so the new set starts with no selections.
            symbolConfig.SelectedSignatures.Clear();
            symbolConfig.SelectedTypes.Clear();
            if (newSet && !String.IsNullOrEmpty(selectedName))
                return;
            
            // The stored entry for this name is removed, then filled again below from what the
            // models currently show.
            symbolSet.RemoveSymbolSet(selectedName);

            // add types and pous afterwards
            _pouModel.WriteTo(symbolConfig.SelectedSignatures, symbolConfig);
            _typeModel.WriteTo(symbolConfig.SelectedTypes, symbolConfig);

            // set symbolsetname for signatures and types and add them to the symbolsetcontent collections
            foreach (ISymbolConfigSignature signature in _pouModel.Symbols.SelectedSignatures)
            {
                var signature3 = signature as ISymbolConfigSignature3;
                if (signature3 != null)
                {
                    signature3.SetSymbolSetName(selectedName);
                }
                symbolSet.SymbolSetSelectedSignatures.Add(signature3);
            }

            foreach (ISymbolConfigSignature signature in _typeModel.Symbols.SelectedTypes)
            {
                var signature3 = signature as ISymbolConfigSignature3;
                if (signature3 != null)
                {
                    signature3.SetSymbolSetName(selectedName);
                }
                symbolSet.SymbolSetSelectedTypes.Add(signature3);
            }
        }

        public IMetaObject GetObjectToRead()
        {
            // Fetches only when nothing is cached. A nested editor uses the parent's object, so
            // both editors work on the same meta object.
            if (_metaObject == null)
            {
                if (_parentEditor != null)
                {
                    _metaObject = _parentEditor.GetObjectToRead();
                }
                else
                {
                    _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
                }

                System.Diagnostics.Debug.Assert(_metaObject != null);
                // The toolbar and warnings depend on the object's interfaces, so they are
                // refreshed on every fresh fetch.
                UpdateVisibility();
            }
            return _metaObject;
        }

        /// <summary>
        /// Last exception raised by GetObjectToModify. The not-writeable panel's details button
        /// shows it.
        /// </summary>
        private Exception _objectModifyException;
        /// <summary>
        /// True only inside AddNewSymbolSet when a set is added rather than duplicated. It makes
        /// UpdateSymbolSets stop after clearing, and makes Save drop the model selections.
        /// </summary>
        private bool _isNewSymbolSet;

        public IMetaObject GetObjectToModify()
        {
            try
            {
                // A new fetch is needed when nothing is cached, or when the cached copy was
                // fetched for reading only.
                if (_metaObject == null || (!_metaObject.IsToModify))
                {
                    if (_parentEditor != null)
                    {
                        _metaObject = _parentEditor.GetObjectToModify();
                    }
                    else
                    {
                        _metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
                    }

                    System.Diagnostics.Debug.Assert(_metaObject != null);
                    UpdateVisibility();
                    // A successful fetch hides any earlier not-writeable warning.
                    _lblSymbolConfigObjectNotWriteable.Visible = false;
                }
                return _metaObject;
            }
            catch (Exception ex)
            {
                // On failure the exception is kept and shown in the warning panel, and null is
                // returned. Every caller checks for null before modifying anything.
                _objectModifyException = ex;
                _lblSymbolConfigObjectNotWriteableText.Text = string.Format(Strings.SymbolConfigObjectNotWriteableX0, ex.Message);
                _lblSymbolConfigObjectNotWriteable.Visible = true;
            }

            return null;
        }
        public override bool Equals(object obj)
        {
            // Two editors are equal when they show the same object in the same project. This lets
            // the framework find an open editor for an object. GetHashCode uses the same two
            // values so that equal editors hash equally.
            SymbolConfigEditor other = obj as SymbolConfigEditor;
            return (other != null)
                && (_nProjectHandle == other._nProjectHandle)
                && (_objectGuid == other._objectGuid);
        }

        public override int GetHashCode()
        {
            return _nProjectHandle.GetHashCode()
                ^ _objectGuid.GetHashCode();
        }
        #endregion

        private void UpdateVisibility()
        {
            if (_metaObject != null)
            {
                // The download button appears only for objects that are not inside an application.
                // The download hint replaces it while the tool strip is visible.
                ISymbolConfigObject3 obj = _metaObject.Object as ISymbolConfigObject3;
                _downloadToolStripButton.Visible = (obj != null) && !(obj.SymbolConfigWithinApplication);
                _lblDownloadHint.Visible = _topToolStrip.Visible && !_downloadToolStripButton.Visible;
                IClientSideLayoutCalculatorDescription selection = _layoutCalculatorComboBox.SelectedItem as IClientSideLayoutCalculatorDescription;
                ISymbolConfigObject8 symbolConfig = obj as ISymbolConfigObject8;
                if (symbolConfig != null && selection != null)
                {
                    // CheckAvailability returns an exception when the selected calculator cannot
                    // be used. Its message becomes the warning text and tooltip, and the warning
                    // is cleared when the result is null.
                    Exception e = selection.CheckAvailability(symbolConfig, _metaObject);
                    _unknownLayoutCalculatorLabel.Visible = e != null;
                    if (e != null)
                    {
                        _unknownLayoutCalculatorLabel.Text = e.Message;
                        _toolTipProvider.SetToolTip(_unknownLayoutCalculatorLabel, e.Message);
                    }
                    else
                    {
                        _toolTipProvider.SetToolTip(_unknownLayoutCalculatorLabel, "");
                    }
                }
                else
                {
                    _unknownLayoutCalculatorLabel.Visible = false;
                }

                // display the correct warning labels
                ISymbolConfigObject9 directIo = symbolConfig as ISymbolConfigObject9;
                _directIoAccessIsEnabledInfoLabel.Visible = directIo != null && directIo.EnableDirectIoAccessSetting;
                ISymbolConfigObject12 dll = directIo as ISymbolConfigObject12;
                _libraryInDeviceAppToolStripMenuItem.Visible = dll != null && dll.IsBelowDeviceApplication;
            }
            else
            {
                // With no object loaded, only the download hint remains visible.
                _lblDownloadHint.Visible = true;
                _downloadToolStripButton.Visible = false;
                _unknownLayoutCalculatorLabel.Visible = false;
                _directIoAccessIsEnabledInfoLabel.Visible = false;
                _libraryInDeviceAppToolStripMenuItem.Visible = false;
            }
            // The sync item is shown only if the properties command is registered.
            _configureSyncWithIecTasksToolStripItem.Visible = APEnvironment.Engine.CommandManager.GetCommand(PROPERTIES_COMMAND_GUID) != null;
            PerformLayout();
        }

        internal ISymbolConfigObject GetSymbolConfigObject(bool bToModify)
        {
            IMetaObject obj;
            // A failed modify fetch returns null, which callers treat as not writeable. A loaded
            // object that is not an ISymbolConfigObject makes the cast below throw.
            if (bToModify)
            {
                obj = GetObjectToModify();
            }
            else
            {
                obj = GetObjectToRead();
            }
            if (obj == null)
            {
                return null;
            }
            return (ISymbolConfigObject)obj.Object;
        }

        private void _bDownloadConfig_Click(object sender, System.EventArgs e)
        {
            try
            {
                // A cast failure or any service error lands in the catch block below and shows a
                // generic error prompt.
                IOnlineApplicationObject2 objectToDownload = (IOnlineApplicationObject2)GetObjectToRead().Object;
                IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(objectToDownload.ParentApplicationGuid);
                // The parent application must be logged in and compiled before the symbol
                // configuration can be downloaded.
                if (app == null || !app.IsLoggedIn)
                {
                    APEnvironment.Engine.MessageService.Prompt(Strings.ErrText_AppNotOnline, PromptChoice.OK, PromptResult.OK);
                    return;
                }
                if (!APEnvironment.LanguageModelMgr.IsUpToDate(objectToDownload.ParentApplicationGuid))
                {
                    APEnvironment.Engine.MessageService.Prompt(Strings.ErrText_AppNotUpToDate, PromptChoice.OK, PromptResult.OK);
                    return;
                }
                // Download symbol configuration only if it has been modified since last download (language model is user!)
                if (!APEnvironment.LanguageModelMgr.IsUpToDate(this._objectGuid))
                {
                    // language model touch required (C211587)
                    GetSymbolConfigObject(false);
                    IOnlineApplication symbolConfigApp = APEnvironment.OnlineMgr.GetApplication(_objectGuid);
                    if (symbolConfigApp != null)
                    {
                        // Logs in only if needed and logs out only if this method logged in, so an
                        // existing session stays as it was.
                        bool bLoggedIn = false;
                        if (!symbolConfigApp.IsLoggedIn)
                        {
                            symbolConfigApp.Login(false);
                            bLoggedIn = true;
                        }
                        symbolConfigApp.Download(false);
                        if (bLoggedIn)
                        {
                            symbolConfigApp.Logout();
                        }
                    }
                }
                else
                {
                    APEnvironment.Engine.MessageService.Prompt(Strings.ErrText_SymbolConfigNoChange, PromptChoice.OK, PromptResult.OK);
                }
            }
            catch (Exception)
            {
                APEnvironment.Engine.MessageService.Prompt(Strings.ErrText_Exception, PromptChoice.OK, PromptResult.OK);
            }
        }

        // Performs the do operation for all undo-redo-operations that concern includesExportCommentsInXMLprimary at the SymbolConfigEditor
        private void _cbEnableCommentsInXML_CheckedChanged(object sender, System.EventArgs e)
        {
            // If the menu state equals the stored value, the change came from code, such as
            // UpdateOptionValues setting Checked, or from undo, and nothing is recorded. Otherwise
            // the operation is applied, recorded for undo and committed.
            bool bExportCommentsInXMLPrimary = false;
            ISymbolConfigObject5 symbolConfig = GetSymbolConfigObject(false) as ISymbolConfigObject5;
            if (symbolConfig != null)
            {
                // Get exporting value
                bExportCommentsInXMLPrimary = symbolConfig.ExportCommentsInXML;
            }
            bool bIncludeCommentsDuringExportChecked = _includeCommentsDuringExportToolStripMenuItem.Checked;
            if (bIncludeCommentsDuringExportChecked == bExportCommentsInXMLPrimary)
            {
                return;
            }
            PerformSetExportXmlCommentsOperation operation = new PerformSetExportXmlCommentsOperation(this, bIncludeCommentsDuringExportChecked,
                                                                                                  bExportCommentsInXMLPrimary);
            try
            {
                operation.Redo();
                _pouModel.UndoManager.AddAction(operation);
                Save(true);
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        // Performs the do operation for all undo-redo-operations that concern IsHideEmptyNamespaces- attribute at the SymbolConfigEditor
        private void useEmptyNamespacesByEfaultV2CompatibilityToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            // Compares against the stored ContentFeatureFlags, not the effective flags, so only a
            // real change to the stored flag is recorded.
            bool bEmptyNamespaceDefaultPrimary = false;

            ISymbolConfigObject10 symbolConfig2 = GetSymbolConfigObject(false) as ISymbolConfigObject10;

            if (symbolConfig2 != null)
            {
                // Hide Empty Namespace flag
                bEmptyNamespaceDefaultPrimary = symbolConfig2.ContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.EmptyNamespaceIsDefault);
            }
            bool checkboxChecked = _useEmptyNamespacesByDefaultMenuItem.Checked;
            if (checkboxChecked == bEmptyNamespaceDefaultPrimary)
            {
                return;
            }

            // The do..() call with the undo operation
            PerformSetEmptyNamespaceAsDefaultOperation operation = new PerformSetEmptyNamespaceAsDefaultOperation(this, checkboxChecked,
                                                                                                  bEmptyNamespaceDefaultPrimary);
            try { 
                operation.Redo();
                _pouModel.UndoManager.AddAction(operation);
                Save(true);
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
            
        }

        private void _useEmptyNamespacesByDefaultMenuItem_CheckStateChanged(object sender, System.EventArgs e)
        {
            // These menu items show checkbox images instead of native check marks, so the image is
            // swapped whenever the check state changes.
            if (_useEmptyNamespacesByDefaultMenuItem.Checked)
            {
                _useEmptyNamespacesByDefaultMenuItem.Image = (Image)Strings.Checkbox_Checked;
            }
            else
            {
                _useEmptyNamespacesByDefaultMenuItem.Image = (Image)Strings.Checkbox_Unchecked;
            }
        }

        private void RefreshViewButtons()
        {
            // Setting Checked here raises the items' CheckedChanged handlers, which write the same
            // values back into OptionsHelper.
            _showUnconfiguredFromProjectToolStripButton.Checked = _pouModel.ShowUnusedFromProject;
            _showWithLibsToolStripMenuItem.Checked = _pouModel.ShowUnusedFromLibs;
            _symbolsExportedViaAttributeToolStripMenuItem.Checked = _pouModel.ShowAttributeExported;
        }

        private void OnTreeTableViewMouseDown(object sender, MouseEventArgs e)
        {
            // Only left clicks count, and only while the language model is current. Checking nodes
            // against a stale model is blocked.
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            if (!_pouModel.LanguageModelUpToDate)
            {
                return;
            }

            // Before the click changes anything, the current model state is saved into the
            // selected symbol set.
            if (_symbolsComboBox.SelectedItem != null)
            {
                this.UpdateSymbolSets(_symbolsComboBox.SelectedItem.ToString());
            }

            TreeTableViewNode node = _treeTableView.GetNodeAt(e.X, e.Y);
            AbstractSymbolConfigTreeTableNode modelNode = _treeTableView.GetModelNode(node) as AbstractSymbolConfigTreeTableNode;
            if (modelNode == null)
            {
                return;
            }

            // check if clicked on a checkbox
            if (modelNode.CheckBoxEnabled)
            {
                // The checkbox is the first 20 pixels of the text area in column 0. For example,
                // with text bounds starting at X=40, clicks at X 40 to 59 hit the checkbox.
                Rectangle parentCellRect = node.GetBounds(0, CellBoundsPortion.Text);
                Rectangle checkRect = new Rectangle(
                    parentCellRect.X,
                    parentCellRect.Y,
                    20,
                    parentCellRect.Height);
                if (checkRect.Contains(e.X, e.Y))
                {
                    // checkbox clicked
                    try
                    {
                        _treeTableView.BeginUpdate();
                        Cursor = Cursors.WaitCursor;
                        // Fetching the modifiable object first means that a configuration that
                        // cannot be written leaves all check states unchanged. The finally block
                        // still restores the cursor and ends the update.
                        IMetaObject metaObject = GetObjectToModify();
                        if (metaObject == null)
                        {
                            return;
                        }
                        // The new state comes from the clicked node. It is applied to every
                        // selected node when the clicked node is part of the selection, otherwise
                        // only to the clicked node.
                        CheckState newState = modelNode.HandleCheckBoxClick();
                        LList<AbstractSymbolConfigTreeTableNode> relevantNodes = new LList<AbstractSymbolConfigTreeTableNode>();
                        if (node.Selected)
                        {
                            foreach (TreeTableViewNode item in _treeTableView.SelectedNodes)
                            {
                                AbstractSymbolConfigTreeTableNode selectedNode = _treeTableView.GetModelNode(item) as AbstractSymbolConfigTreeTableNode;
                                if (selectedNode != null)
                                {
                                    relevantNodes.Add(selectedNode);
                                }
                            }
                        }
                        else
                        {
                            relevantNodes.Add(modelNode);
                        }
                        _pouModel.SetCheckStateAction(relevantNodes, newState);
                        if (_parentEditor == null) // Save if it is not used to set an attribute!
                        {
                            // The change goes into the current symbol set first and is then
                            // committed.
                            this.UpdateSymbolSets(null);
                            this.Save(true);
                        }
                    }
                    catch (Exception ex)
                    {
                        APEnvironment.MessageService.Error(ex.Message, "SymbolConfigEditorExceptionDuringTTVMouseDown", ex);
                    }
                    finally
                    {
                        Cursor = Cursors.Default;
                        _treeTableView.EndUpdate();
                    }
                }
            }

            if (modelNode is SymbolConfigVariableTreeTableNode)
            {
                SymbolConfigVariableTreeTableNode varNode = modelNode as SymbolConfigVariableTreeTableNode;

                // check if it is actually clicked on the type information
                if (varNode.TypeHasDetails)
                {
                    // A click inside the type-info column of a variable whose type has details
                    // opens the modal type editor. Only OK writes its result into the type tree
                    // model.
                    if (node.GetBounds(SymbolConfigEditorBaseModel.TypeInfoColumnIndex, CellBoundsPortion.Text).Contains(e.X, e.Y))
                    {
                        using (SymbolConfigTypeEditor tte = new SymbolConfigTypeEditor(varNode, this.TypeModel, this))
                        {
                            if (tte.ShowDialog(this) == DialogResult.OK)
                            {
                                tte.SaveResultToTypeTreeModel();
                            }
                        }
                    }
                }
            }
        }

        private void _BuildToolStripButton_Click(object sender, System.EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                // GetObjectToRead fills _metaObject, so the parent GUID below comes from a loaded
                // object. The compile targets the configuration's parent. Both build buttons use
                // this handler.
                if (GetObjectToRead() != null)
                {
                    APEnvironment.LanguageModelMgr.Compile(_metaObject.ParentObjectGuid);
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "SymbolConfigEditorExceptionDuringBuild", ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Internal accessors for the dialogs and undo operations that work on this editor's models
        /// and view.
        /// </summary>
        internal SymbolConfigEditorBaseModel PouModel => _pouModel;

        internal SymbolConfigTypeTreeModel TypeModel => _typeModel;

        internal TreeTableView TreeTableView => _treeTableView;

        private void _showUnconfiguredFromProjectToolStripButton_CheckedChanged(object sender, EventArgs e)
        {
            // The shared option is written first, so other open editors get PropertyChanged and
            // filter the same way. Then the change is applied here.
            OptionsHelper.ShowAll = _showUnconfiguredFromProjectToolStripButton.Checked;

            _pouModel.SetShowFlags(OptionsHelper.ShowLibraries, OptionsHelper.ShowAll,
                OptionsHelper.ShowAttributeExported);
        }

        private void _showWithLibsToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            OptionsHelper.ShowLibraries = _showWithLibsToolStripMenuItem.Checked;

            _pouModel.SetShowFlags(OptionsHelper.ShowLibraries, OptionsHelper.ShowAll,
                OptionsHelper.ShowAttributeExported);
        }

        private void _symbolsExportedViaAttributeToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            OptionsHelper.ShowAttributeExported = _symbolsExportedViaAttributeToolStripMenuItem.Checked;

            _pouModel.SetShowFlags(OptionsHelper.ShowLibraries, OptionsHelper.ShowAll,
                OptionsHelper.ShowAttributeExported);
        }

        internal void ExpandAll()
        {
            _treeTableView.ExpandAll();
        }

        private void _cbSupportOPCUAMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            // Same pattern as the other option handlers: if the value equals the stored one,
            // nothing happens. Otherwise the operation is applied, recorded for undo and
            // committed.
            bool bOPCUAPrimary = false;
            ISymbolConfigObject6 symbolConfig = GetSymbolConfigObject(false) as ISymbolConfigObject6;
            if (symbolConfig != null)
            {
                // Get OPC-UA-info values
                bOPCUAPrimary = symbolConfig.SupportOPCUA;
            }
            bool bSupportOpcUaMenuItemActive = _supportOPCUAMenuItem.Checked;
            if (bSupportOpcUaMenuItemActive == bOPCUAPrimary)
            {
                return;
            }
            PerformSetSupportOPCUAOperation operation = new PerformSetSupportOPCUAOperation(this, bSupportOpcUaMenuItemActive, bOPCUAPrimary);
            try
            {
                operation.Redo();
                _pouModel.UndoManager.AddAction(operation);
                Save(true);
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        private void _cbSupportOPCUAMenuItem_CheckedStateChanged(object sender, System.EventArgs e)
        {
            // Swaps the checkbox image to match the OPC UA item's check state.
            if (_supportOPCUAMenuItem.Checked)
            {
                _supportOPCUAMenuItem.Image = (Image)Strings.Checkbox_Checked;
            }
            else
            {
                _supportOPCUAMenuItem.Image = (Image)Strings.Checkbox_Unchecked;
            }
        }

        internal void SelectCalculator(Guid calculator)
        {
            // Returns early if the wanted calculator is already selected, so UpdateOptionValues
            // can call this on every refresh without side effects.
            IClientSideLayoutCalculatorDescription desc = _layoutCalculatorComboBox.SelectedItem as IClientSideLayoutCalculatorDescription;
            if (desc != null && desc.TypeGuid == calculator)
            {
                return;
            }

            try
            {
                _layoutCalculatorComboBox.BeginUpdate();
                ISymbolConfigObject8 symbolConfig4 = GetSymbolConfigObject(false) as ISymbolConfigObject8;
                // Looks in three places: the listed items, then every known calculator (including
                // ones filtered out as unavailable), and finally an UnknownDescription placeholder
                // for the GUID. For example, a stored GUID missing from the known list adds a
                // placeholder, giving two items and an enabled combo box.
                foreach (IClientSideLayoutCalculatorDescription description in _layoutCalculatorComboBox.Items.OfType<IClientSideLayoutCalculatorDescription>().ToList())
                {
                    if (description.TypeGuid == calculator)
                    {
                        // Setting SelectedItem raises LayoutComboBoxSelectedIndexChanged. Since
                        // the GUID equals the stored calculator, that handler records nothing.
                        _layoutCalculatorComboBox.SelectedItem = description;
                        return;
                    }
                }
                foreach (IClientSideLayoutCalculatorDescription description in symbolConfig4.KnownClientSideLayoutCalculators)
                {
                    if (description.TypeGuid == calculator)
                    {
                        _layoutCalculatorComboBox.Items.Add(description);
                        _layoutCalculatorComboBox.SelectedItem = description;
                        return;
                    }
                }
                UnknownDescription unknown = new UnknownDescription(calculator);
                _layoutCalculatorComboBox.Items.Add(unknown);
                _layoutCalculatorComboBox.SelectedItem = unknown;
            }
            finally
            {
                // Runs on every exit path. An unavailable calculator selected here shows the
                // warning label through UpdateVisibility.
                _layoutCalculatorComboBox.Enabled = _layoutCalculatorComboBox.Items.Count > 1;
                this.UpdateVisibility();
                _layoutCalculatorComboBox.EndUpdate();
            }
        }

        private void LayoutComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            Guid oldCalculator = Guid.Empty;
            ISymbolConfigObject8 symbolConfig = GetSymbolConfigObject(false) as ISymbolConfigObject8;
            if (symbolConfig != null)
            {
                oldCalculator = symbolConfig.ClientSideLayoutCalculator;
            }
            IClientSideLayoutCalculatorDescription desc = _layoutCalculatorComboBox.SelectedItem as IClientSideLayoutCalculatorDescription;
            if (desc == null)
            {
                return;
            }
            // The tooltip follows the selection even when the calculator itself has not changed.
            _layoutCalculatorComboBox.ToolTipText = desc.Description;
            Guid guid = desc.TypeGuid;
            if (guid == oldCalculator)
            {
                return;
            }
            PerformSetLayoutCalculatorAction operation = new PerformSetLayoutCalculatorAction(this, guid, oldCalculator);
            try
            {
                operation.Redo();
                _pouModel.UndoManager.AddAction(operation);
                Save(true);
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        private void enableDirectIOAccessToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            // If the menu state equals the stored direct IO setting, nothing happens. Otherwise a
            // direct IO operation is applied, recorded and committed.
            bool bEnableDirectIOAccessPrimary = false;
            ISymbolConfigObject9 symbolConfig = GetSymbolConfigObject(false) as ISymbolConfigObject9;
            if (symbolConfig != null)
            {
                bEnableDirectIOAccessPrimary = symbolConfig.EnableDirectIoAccessSetting;
            }
            bool bEnableDirectIOAccessToolStripMenuItemChecked = _enableDirectIOAccessToolStripMenuItem.Checked;
            if (bEnableDirectIOAccessToolStripMenuItemChecked == bEnableDirectIOAccessPrimary)
            {
                return;
            }

            PerformSetDirectIoAccessOperation operation = new PerformSetDirectIoAccessOperation(this, bEnableDirectIOAccessToolStripMenuItemChecked, bEnableDirectIOAccessPrimary);

            try
            {
                operation.Redo();
                _pouModel.UndoManager.AddAction(operation);
                Save(true);
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        private void _enableDirectIOAccessToolStripMenuItem_CheckStateChanged(object sender, System.EventArgs e)
        {
            // Swaps the checkbox image to match the direct IO item's check state.
            if (_enableDirectIOAccessToolStripMenuItem.Checked)
            {
                _enableDirectIOAccessToolStripMenuItem.Image = (Image)Strings.Checkbox_Checked;
            }
            else
            {
                _enableDirectIOAccessToolStripMenuItem.Image = (Image)Strings.Checkbox_Unchecked;
            }
        }

        private void _lblRefreshHintDetailsButton_Click(object sender, EventArgs e)
        {
            try
            {
                String stText;
                ICompileContext17 currentContext;
                // The message depends on the state: not compiled when no compile context exists,
                // no signatures when the compiler delivered none, otherwise a list of the objects
                // that changed since the last compile.
                IEnumerable<ISymbolConfigSignature> signatures = _pouModel.GetSignatures(SignatureType.FromCompiler, false, out currentContext);
                if (currentContext == null)
                {
                    stText = Strings.RefreshHintNotCompiled;
                }
                else if (signatures == null || !signatures.Any())
                {
                    stText = Strings.RefreshHintNoSignaturesFound;
                }
                else
                {
                    IList<String> changedObjectGuids = currentContext.FindChangedObjects();
                    if (changedObjectGuids == null || changedObjectGuids.Count == 0)
                    {
                        // can only happen with null-Systdevice, else there normally is no checkin available
                        stText = "Internal error - no changes found - please file a bug report.";
                    }
                    else
                    {
                        StringBuilder stTextBuilder = new StringBuilder();
                        stTextBuilder.AppendLine(
                            String.Format(
                                Strings.RefreshHintCompileContextNotUpToDate,
                                changedObjectGuids.Count));
                        // At most ten changed objects are listed. For example, with 14 changed
                        // objects the header shows 14, then ten entries, then a "[...]" line.
                        for (int nIndex = 0; nIndex < Math.Min(10, changedObjectGuids.Count); nIndex++)
                        {
                            stTextBuilder.AppendLine(changedObjectGuids[nIndex]);
                        }
                        if (changedObjectGuids.Count >= 10)
                        {
                            stTextBuilder.AppendLine("[...]");
                        }
                        stText = stTextBuilder.ToString();
                    }
                }
                APEnvironment.MessageService.Information(
                    stText,
                    "SymbolConfigEditor.RefreshHintDetailsButtonClick",
                    this, sender, e);
            }
            catch (Exception ex)
            {
                // The error dialog offers a details action that shows the full exception text.
                APEnvironment.MessageService.ErrorWithDetails(
                    ex.Message,
                    (eSender, eE) =>
                    {
                        APEnvironment.MessageService.Information(
                            ex.ToString(),
                            "SymbolConfigEditor.ShowExceptionDetails",
                            this, ex);
                    },
                    EventArgs.Empty,
                    "SymbolConfigEditor.RefreshHintDetailsButtonClick",
                    this, ex, sender, e);
            }
        }

        private void _lblUpdatedLibariesUpdateButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Type nodes come first, then POU nodes. The prompt's selection array is parallel
                // to this array, so index n in the selection refers to node n.
                SymbolConfigPouTreeTableNode[] outDatedLibNodes =
                    TypeModel.NodesWithChangedLibraryPath
                        .Concat(PouModel.NodesWithChangedLibraryPath)
                        .ToArray();
                if (outDatedLibNodes.Length == 0)
                {
                    return;
                }
                String question =
                    String.Format(
                        Strings.SignaturesWithOutdatedLibraryVersionsMessageX0,
                        outDatedLibNodes.Length);
                PromptResult promptResult = APEnvironment.MessageService.Prompt(
                    question,
                    outDatedLibNodes,
                    PromptChoice.OKCancel,
                    PromptResult.OK,
                    out bool[] selection,
                    "SymbolConfigEditor.UpdatedLibraries",
                    this, outDatedLibNodes);
                // For example, with three nodes and selection {true, false, true}, nodes 0 and 2
                // get new library IDs in one undoable action, which is then committed.
                if (promptResult == PromptResult.OK && selection.Any(IsTrue))
                {
                    List<SymbolConfigPouTreeTableNode> selectedNodes
                        = new List<SymbolConfigPouTreeTableNode>(outDatedLibNodes.Length);
                    for (int nPosition = 0; nPosition < selection.Length; nPosition++)
                    {
                        if (selection[nPosition])
                        {
                            selectedNodes.Add(outDatedLibNodes[nPosition]);
                        }
                    }
                    UpdateLibraryIdsAction operation =
                        new UpdateLibraryIdsAction(this, selectedNodes);
                    operation.Redo();
                    _pouModel.UndoManager.AddAction(operation);
                    Save(true);
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.ErrorWithDetails(
                    ex.Message,
                    (eSender, eE) =>
                    {
                        APEnvironment.MessageService.Information(
                            ex.ToString(),
                            "SymbolConfigEditor.ShowExceptionDetails",
                            this, ex);
                    },
                    EventArgs.Empty,
                    "SymbolConfigEditor.UpdatedLibrariesException",
                    this, ex, sender, e);
            }
        }

        /// <summary>
        /// Identity predicate, so that Any can ask whether at least one entry was ticked.
        /// </summary>
        private static bool IsTrue(bool boolean)
        {
            return boolean;
        }

        private void _lblDisappearedSignaturesButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Same prompt and index mapping as the library update, but the chosen nodes are
                // unchecked through one recorded access-state operation.
                SymbolConfigPouTreeTableNode[] outDatedLibNodes =
                    TypeModel.NodesNotPresentInCompileContext
                        .Concat(PouModel.NodesNotPresentInCompileContext)
                        .ToArray();
                if (outDatedLibNodes.Length == 0)
                {
                    return;
                }
                String question =
                    String.Format(
                        Strings.SignaturesNotPresentInCompileContextMessageX0,
                        outDatedLibNodes.Length);
                PromptResult promptResult = APEnvironment.MessageService.Prompt(
                    question,
                    outDatedLibNodes,
                    PromptChoice.OKCancel,
                    PromptResult.OK,
                    out bool[] selection,
                    "SymbolConfigEditor.DisappearedSignatures",
                    this, outDatedLibNodes);
                if (promptResult == PromptResult.OK && selection.Any(IsTrue))
                {
                    List<SymbolConfigPouTreeTableNode> selectedNodes
                        = new List<SymbolConfigPouTreeTableNode>(outDatedLibNodes.Length);
                    for (int nPosition = 0; nPosition < selection.Length; nPosition++)
                    {
                        if (selection[nPosition])
                        {
                            selectedNodes.Add(outDatedLibNodes[nPosition]);
                        }
                    }
                    PerformSetAccessStateOperation operation = new PerformSetAccessStateOperation(this);
                    operation.PerformAndRecord(
                        CheckState.Unchecked,
                        selectedNodes);
                    operation.Redo();
                    _pouModel.UndoManager.AddAction(operation);
                    Save(true);
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.ErrorWithDetails(
                    ex.Message,
                    (eSender, eE) =>
                    {
                        APEnvironment.MessageService.Information(
                            ex.ToString(),
                            "SymbolConfigEditor.ShowExceptionDetails",
                            this, ex);
                    },
                    EventArgs.Empty,
                    "SymbolConfigEditor.DisappearedSignaturesException",
                    this, ex, sender, e);
            }
            // Set on every path, even after cancel or an error, so the next idle cycle recounts
            // the messages.
            _bUpdatePouModelMessages = true;
        }

        private void _lblSymbolConfigObjectNotWriteableButton_Click(object sender, EventArgs e)
        {
            // Shows the exception that made the object read-only, with full details. Nothing
            // happens if no exception was stored.
            if (_objectModifyException != null)
            {
                APEnvironment.MessageService.Information(
                    _objectModifyException.ToString(),
                    "SymbolConfigEditor.ShowExceptionDetails",
                    this, _objectModifyException);
            }
        }


        private static bool CollectionContainsVariable(IDataElementCollection collection, long positionId)
        {
            // Depth-first search through nested data elements for one with the given language
            // model position ID. A null collection counts as not found.
            if (collection == null)
            {
                return false;
            }

            foreach (IDataElement dataElement in collection)
            {
                IDataElement2 de2 = dataElement as IDataElement2;
                if (de2 != null && de2.LanguageModelPositionId == positionId)
                {
                    return true;
                }
                if (dataElement.HasSubElements && CollectionContainsVariable(dataElement.SubElements, positionId))
                {
                    return true;
                }
            }

            return false;
        }

        private void GetXMLSchemaFileToolStripMenuItemClick(object sender, EventArgs e)
        {
            // The dialog suggests a default file name in the project's folder. Its state is
            // restored from STATE_GUID and stored back only after a successful save.
            using (SaveFileDialog xsdDialog = new SaveFileDialog {
                DefaultExt = "xsd",
                Filter = Strings.XsdFileNameFilter,
                FileName = "Symbolconfiguration.xsd",
                InitialDirectory = Path.GetDirectoryName(
                    APEnvironment.Engine.Projects.PrimaryProject.Path),
                Title = Strings.XsdFileDialogTitle})
            {
                FileDialogHelper.RestoreState(xsdDialog, STATE_GUID);
                try
                {
                    if (xsdDialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                    {
                        // The direct cast throws if the object lacks ISymbolConfigObject11. The
                        // catch below reports that like any write error.
                        ISymbolConfigObject11 symbol = (ISymbolConfigObject11) GetSymbolConfigObject(false);
                        AuthFile.WriteAllBytes(xsdDialog.FileName, symbol.GetSymbolconfigurationXsd());
                        FileDialogHelper.StoreState(xsdDialog, STATE_GUID);
                    }
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(
                        ex.Message,
                        "SymbolConfigEditorGetXMLSchemaFile",
                        ex);
                }
            }
        }

        private void IncludeNodeFlagsInXMLToolStripMenuItemCheckedChanged(object sender, EventArgs e)
        {
            // Compares with the effective flags, the same values UpdateOptionValues shows, so a
            // refresh does not look like a user change.
            bool bIncludeNodeFlagsPrimary = false;
            ISymbolConfigObject10 symbolConfig = GetSymbolConfigObject(false) as ISymbolConfigObject10;
            if (symbolConfig != null)
            {
                // Get exporting value
                bIncludeNodeFlagsPrimary = symbolConfig.EffectiveContentFeatureFlags.HasFlag
                    (SymbolConfigContentFeatureFlags.DumpNodeFlags);
            }
            bool bIncludeNodeFlagsDuringExportChecked = _includeNodeFlagsInXMLToolStripMenuItem.Checked;
            if (bIncludeNodeFlagsDuringExportChecked == bIncludeNodeFlagsPrimary)
            {
                return;
            }
            PerformSetNodeFlagsInXmlOperation operation = new PerformSetNodeFlagsInXmlOperation(this,
                bIncludeNodeFlagsDuringExportChecked, bIncludeNodeFlagsPrimary);
            try
            {
                operation.Redo();
                _pouModel.UndoManager.AddAction(operation);
                Save(true);
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        private void IncludeNodeFlagsInXMLToolStripMenuItemCheckStateChanged(object sender, System.EventArgs e)
        {
            if (_includeNodeFlagsInXMLToolStripMenuItem.Checked)
            {
                _includeNodeFlagsInXMLToolStripMenuItem.Image = (Image)Strings.Checkbox_Checked;
            }
            else
            {
                _includeNodeFlagsInXMLToolStripMenuItem.Image = (Image)Strings.Checkbox_Unchecked;
            }
        }

        private void ConfigureCommentsAndAttributesToolStripMenuItemClick(object sender, EventArgs e)
        {
            try
            {
                // The dialog only collects the settings. Only OK turns them into an undoable
                // operation, which is then committed.
                using (CommentAttributeConfigDialog dialog = new CommentAttributeConfigDialog(this))
                {
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        SetCommentAttributeConfigUndoOperation operation = new SetCommentAttributeConfigUndoOperation(
                            this, dialog);
                        // Failures of the operation are shown plainly. The outer catch covers
                        // failures while creating or showing the dialog.
                        try
                        {
                            operation.Redo();
                            _pouModel.UndoManager.AddAction(operation);
                            Save(true);
                        }
                        catch (Exception ex)
                        {
                            APEnvironment.Engine.MessageService.Error(ex.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(
                    ex.Message, "SymbolConfigEditorConfigureComments", ex);
            }
        }

        private void _includeCallInformationInXMLToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            // Check changes made through SetIncludeCallInformationInXML are ignored here.
            if (_bTriggeredByUserInteraction)
            {
                bool bSupportCallsActive = false;
                ISymbolConfigObject10 symbol = GetSymbolConfigObject(false) as ISymbolConfigObject10;
                if (symbol != null)
                {
                    bSupportCallsActive = symbol.EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.DumpExecutableParams);
                }
                // A disabled item counts as off even when it is checked, so disabling it through
                // the call execution item can record the flag as cleared.
                bool bIncludeCallInformationInXML = _includeCallInformationInXMLToolStripMenuItem.Enabled && _includeCallInformationInXMLToolStripMenuItem.Checked;
                if (bIncludeCallInformationInXML == bSupportCallsActive)
                {
                    return;
                }
                PerformSetIncludeCallablesInXmlAction operation = new PerformSetIncludeCallablesInXmlAction(this, bIncludeCallInformationInXML, bSupportCallsActive);
                try
                {
                    operation.Redo();
                    _pouModel.UndoManager.AddAction(operation);
                    Save(true);
                }
                catch (Exception ex)
                {
                    APEnvironment.Engine.MessageService.Error(ex.Message);
                }
            }
        }

        private void _includeCallInformationInXMLToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
        {
            if (_includeCallInformationInXMLToolStripMenuItem.Checked)
            {
                _includeCallInformationInXMLToolStripMenuItem.Image = (Image)Strings.Checkbox_Checked;
            }
            else
            {
                _includeCallInformationInXMLToolStripMenuItem.Image = (Image)Strings.Checkbox_Unchecked;
            }
        }

        private void _supportCallsToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            // Compares with the effective DumpExecutable flag. If they differ, the call execution
            // operation is applied, recorded and committed.
            bool bOpcUaSupportsCallsActive = false;
            ISymbolConfigObject10 symbol = GetSymbolConfigObject(false) as ISymbolConfigObject10;
            if (symbol != null)
            {
                bOpcUaSupportsCallsActive = symbol.EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.DumpExecutable);
            }
            bool bSupportExecutablesActive = _supportCallExecutionToolStripMenuItem.Checked;
            if (bSupportExecutablesActive == bOpcUaSupportsCallsActive)
            {
                return;
            }
            PerformSetIncludeCallablesAction operation = new PerformSetIncludeCallablesAction(this, bSupportExecutablesActive, bOpcUaSupportsCallsActive);
            try
            {
                operation.Redo();
                _pouModel.UndoManager.AddAction(operation);
                Save(true);
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        private void _supportCallsToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
        {
            if (_supportCallExecutionToolStripMenuItem.Checked)
            {
                _supportCallExecutionToolStripMenuItem.Image = (Image)Strings.Checkbox_Checked;
            }
            else
            {
                _supportCallExecutionToolStripMenuItem.Image = (Image)Strings.Checkbox_Unchecked;
            }

            // Call information in XML depends on call execution. It is enabled only while call
            // execution is enabled and checked, and turning call execution on also checks it
            // without recording a separate operation.
            _includeCallInformationInXMLToolStripMenuItem.Enabled = _supportCallExecutionToolStripMenuItem.Enabled && _supportCallExecutionToolStripMenuItem.Checked;
            if (_supportCallExecutionToolStripMenuItem.Enabled && _supportCallExecutionToolStripMenuItem.Checked)
            {
                SetIncludeCallInformationInXML(true);
            }
        }

        private void configureVariableAccesInSyncWithIECTasksToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ICommand command = APEnvironment.Engine.CommandManager.GetCommand(PROPERTIES_COMMAND_GUID);
            // The action runs only when the properties command exists. UpdateVisibility hides the
            // item otherwise.
            if (command != null)
            {
                Boolean s_commandExecuted = false;
                try
                {
                    IMetaObject metaObject = GetObjectToRead();
                    if (metaObject != null)
                    {
                        IOnlineApplicationObject resource = metaObject.Object as IOnlineApplicationObject;
                        if (resource != null && resource.DeviceGuid != Guid.Empty)
                        {
                            // Set before the command runs. An exception raised after this point
                            // shows only the error, not the extra "not executed" information.
                            s_commandExecuted = true;
                            command.ExecuteBatch(new String[] { _nProjectHandle.ToString(), resource.DeviceGuid.ToString(), PROPERTIES_DEVICE_EDITOR_NAME });
                        }
                    }
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(ex.Message, "SymbolConfigEditorConfigureSyncAccess", ex);
                }
                // The information message appears when there is no object, when the object is not
                // an online application object, or when its device GUID is empty.
                if (!s_commandExecuted)
                {
                    APEnvironment.MessageService.Information(Strings.Err_FailedToExecute_SyncVariableAccess, "SymbolConfigEditorConfigureSyncAccess_NotExecuted");
                }
            }
        }

        private void LibraryInDeviceAppToolStripMenuItemClick(object sender, EventArgs e)
        {
            // The library refresh is not attempted below this compiler version.
            if(!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
            {
                return;
            }

            ISymbolConfigObject12 obj = GetSymbolConfigObject(false) as ISymbolConfigObject12;
            // Does nothing if the object lacks ISymbolConfigObject12.
            obj?.TryToRefreshIecVaraccessLibrary(true);
        }

        private bool CanAddSymbolSet(ISymbolConfigObject14 symbolConfigObject)
        {
            // A null object means no symbol set support and returns false. For example, 31
            // existing sets allow one more, and 32 do not.
            if (symbolConfigObject != null)
            {
                //Maximum number of symbolsets is random number since API dosent have a property for this
                if (symbolConfigObject.SymbolSetNames.Count >= 32)
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        private void _enableSymbolsCheckedChanged(object sender, EventArgs e)
        {
            // Set the visibility of the Symbol Dropdown and Buttons
            if (_enableSymbolSetsMenuItem.Checked)
            {
                _enableSymbolSetsMenuItem.Image = (Image)Strings.Checkbox_Checked;
                _symbolsLayoutPanel.Visible = true;
                if(_symbolsComboBox.Items.Count==0)
                {
                    var symbolConfig = GetSymbolConfigObject(false) as ISymbolConfigObject14;
                    if (symbolConfig != null)
                        AddNewSymbolSet(symbolConfig, "default", true);
                }
            }
            else
            {
                _enableSymbolSetsMenuItem.Image = (Image)Strings.Checkbox_Unchecked;
                _symbolsLayoutPanel.Visible = false;
            }
        }

        private void _addNewSymbolSetButton_Click(object sender, EventArgs e)
        {
            // Fetches the modifiable object, so every exit below must call Save, with false to
            // release or true to commit.
            ISymbolConfigObject14 symbolConfig = GetSymbolConfigObject(true) as ISymbolConfigObject14;

            if (symbolConfig == null)
                return;

            // The current model state is saved into the current set before a new set replaces it
            // in the view.
            this.UpdateSymbolSets(symbolConfig.SymbolSetName);

            if (!CanAddSymbolSet(symbolConfig))
            {
                APEnvironment.MessageService.Error(Strings.MaxNumberSymbolSetsError, "MaxNumberSymbolSetsError");
                Save(false);
                return;
            }
            using(SymbolSetManager setDlg = new SymbolSetManager(Strings.SymbolDialogMessage, Strings.AddCheckedText, symbolConfig, Strings.AddString, true, false))
            {
                setDlg.Cancellable = true;
                setDlg.InputString = Strings.New;
                if (setDlg.ShowDialog() == DialogResult.OK)
                {
                    string stText = setDlg.InputString;
                    // Adding as a new set, not a duplicate, makes the set start with no
                    // selections. Then the models are written into it and committed.
                    this.AddNewSymbolSet(symbolConfig, stText);
                    UpdateSymbolSets(null);
                    Save(true);
                }
                else
                {
                    Save(false);
                }
            }
        }

        private void _duplicateSymbolSetButton_Click(object sender, EventArgs e)
        {
            ISymbolConfigObject14 symbolConfig = GetSymbolConfigObject(true) as ISymbolConfigObject14;
            
            if (symbolConfig == null)
                return;

            this.UpdateSymbolSets(symbolConfig.SymbolSetName);

            if (!CanAddSymbolSet(symbolConfig))
            {
                APEnvironment.MessageService.Error(Strings.MaxNumberSymbolSetsError, "MaxNumberSymbolSetsError");
                Save(false);
                return;
            }
            using (SymbolSetManager setDlg = new SymbolSetManager(Strings.SymbolDialogMessage, Strings.DuplicateCheckedText, symbolConfig, Strings.Duplicate, true, false))
            {
                setDlg.Cancellable = true;
                // The suggested name is the current set name, an underscore and a suffix. For
                // example, set "A" suggests "A_" followed by the localized duplicate text.
                setDlg.InputString = symbolConfig.SymbolSetName + "_" + Strings.DuplicateText;
                if (setDlg.ShowDialog() == DialogResult.OK)
                {
                    string stText = setDlg.InputString;
                    // Added as a duplicate, so _isNewSymbolSet stays unchanged and the current
                    // selection is copied into the new set.
                    this.AddNewSymbolSet(symbolConfig, stText, true);
                    UpdateSymbolSets(null);
                    Save(true);
                }
                else
                {
                    Save(false);
                }
            }
        }

        private void _renameSymbolSetButton_Click(object sender, EventArgs e)
        {
            ISymbolConfigObject14 symbolConfig = GetSymbolConfigObject(true) as ISymbolConfigObject14;

            if (symbolConfig == null)
                return;

            using (SymbolSetManager setDlg = new SymbolSetManager(Strings.SymbolDialogMessage, Strings.RenameCheckedText, symbolConfig, Strings.Rename, false, false))
            {
                setDlg.Cancellable = true;
                setDlg.InputString = string.Empty;
                if (setDlg.ShowDialog() == DialogResult.OK)
                {
                    string stText = setDlg.InputString;
                    // RenameSymbolSet commits on its own, so only cancel calls Save here.
                    this.RenameSymbolSet(symbolConfig, stText);
                    UpdateSymbolSets(null);
                }
                else
                {
                    Save(false);
                }
            }
        }

        private void _deleteSymbolSetButton_Click(object sender, EventArgs e)
        {
            ISymbolConfigObject14 symbolConfig = GetSymbolConfigObject(true) as ISymbolConfigObject14;
            if (symbolConfig == null)
                return;

            // The prompt defaults to No. Any answer other than Yes releases the object without
            // changes.
            if (PromptResult.Yes != APEnvironment.MessageService.Prompt(Strings.AreYouSure,
                PromptChoice.YesNo, PromptResult.No,
                "AreYouSure_Message"))
            {
                Save(false);
                return;
            }
            RemoveSymbolSet(symbolConfig);
            Save(true);
        }

        /// <summary>
        /// Function called to rename a symbolset from combobox.
        /// </summary>
        /// <param name="symbolConfig"></param>
        /// <param name="newSymbolSetName">name</param>
        private void RenameSymbolSet(ISymbolConfigObject14 symbolConfig, string newSymbolSetName)
        {
            if (symbolConfig != null)
            {
                // Renames the current set in the object and reselects it under the new name. The
                // combo box entry at the selected index is then replaced.
                if(!String.IsNullOrEmpty(_symbolsComboBox.SelectedItem.ToString()))
                {
                    symbolConfig.RenameSymbolSetName(newSymbolSetName);
                    symbolConfig.SetSymbolSet(newSymbolSetName);
                }
                UpdateSymbolSets(newSymbolSetName);
                _symbolsComboBox.Items[_symbolsComboBox.SelectedIndex] = newSymbolSetName;
            }
            // Refreshes the options and models for the renamed set, then commits.
            UpdateOptionValues();
            SimpleReload();
            Save(true);
        }

        /// <summary>
        /// Function called to add a new symbolset into combobox.
        /// </summary>
        /// <param name="symbolConfig"></param>
        /// <param name="symbolSetName"></param>
        /// <param name="duplicate">if true the function leaves the _isNewSymbolSet flag unchanged.</param>
        private void AddNewSymbolSet(ISymbolConfigObject14 symbolConfig, string symbolSetName, bool duplicate = false)
        {
            if (symbolConfig == null)
                return;
            // For a new set, the flag stays set while the set is created, so UpdateSymbolSets and
            // Save leave it empty.
            if (!duplicate)
            {
                _isNewSymbolSet = true;
            }
            // The outgoing set's selection is stored before the switch, and only if a set is
            // currently active.
            if (!String.IsNullOrEmpty(symbolConfig.SymbolSetName))
            {
                UpdateSymbolSets(symbolConfig.SymbolSetName, _isNewSymbolSet);
            }
            if (symbolConfig.SymbolSetNames.Contains(symbolSetName))
            {
                return;
            }
            // Example: adding "B" while "A" is current stores A, switches the object to B, reloads
            // the models, and appends B to the combo box as the selected last entry.
            symbolConfig.SetSymbolSet(symbolSetName);
            UpdateSymbolSets(symbolSetName, _isNewSymbolSet);
            SimpleReload();
            _symbolsComboBox.Items.Add(symbolSetName);
            // Selecting the new entry raises the combo box selection handler, which switches the
            // object to that set again.
            _symbolsComboBox.SelectedIndex = _symbolsComboBox.Items.Count - 1;
            UpdateOptionValues();
            if (!duplicate)
            {
                _isNewSymbolSet = false;
            }
        }

        /// <summary>
        /// Function called to remove a symbolset from combobox.
        /// </summary>
        /// <param name="symbolConfig"></param>
        private void RemoveSymbolSet(ISymbolConfigObject14 symbolConfig)
        {
            // Removes the selected set both from set storage and from the name list. The flag
            // below keeps the selection handler from storing the model state into a set.
            if ((symbolConfig != null) && (!String.IsNullOrEmpty(_symbolsComboBox.SelectedItem.ToString())))
            {
                symbolConfig.RemoveSymbolSet(_symbolsComboBox.SelectedItem.ToString());
                symbolConfig.SymbolSetNames.Remove(_symbolsComboBox.SelectedItem.ToString());
                _updateSymbolSets = false;
                _symbolsComboBox.Items.Remove(_symbolsComboBox.SelectedItem);
                // Selects the last remaining set. For example, deleting B from [A, B, C] leaves
                // [A, C], selects C and makes it current. With no sets left the index becomes -1
                // and no set is activated.
                _symbolsComboBox.SelectedIndex = _symbolsComboBox.Items.Count - 1;
                if (_symbolsComboBox.Items.Count > 0)
                {
                    symbolConfig.SetSymbolSet(_symbolsComboBox.SelectedItem.ToString());
                }
            }
            UpdateOptionValues();
        }

        /// <summary>
        /// Function that will be called when user changes symbolset selection from combobox.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">eventargs</param>
        private void _symbolsSetComboboxSelectionChanged(object sender, EventArgs e)
        {
            // The combo box is taken from sender, so this handler only acts for the ComboBox that
            // raised the event.
            System.Windows.Forms.ComboBox comboBox = sender as System.Windows.Forms.ComboBox;
            ISymbolConfigObject14 symbolConfig = GetSymbolConfigObject(false) as ISymbolConfigObject14;
            if (symbolConfig == null)
                return;

            if (comboBox == null || comboBox.SelectedItem == null)
                return;
            // Before switching, the models are stored into the outgoing set. This is skipped when
            // the flag is off, when that set is no longer known, or on the first load.
            if (_updateSymbolSets)
            {
                _updateSymbolSets = true;
                if (symbolConfig.SymbolSetNames.Contains(symbolConfig.SymbolSetName) && !_isFirstLoad)
                {
                    UpdateSymbolSets(symbolConfig.SymbolSetName);
                }
            }

            // Switches the object to the chosen set, then reloads options and models to show its
            // content.
            symbolConfig.SetSymbolSet(comboBox.SelectedItem.ToString());
            UpdateOptionValues();
            SimpleReload();
            _isFirstLoad = false;
        }

        /// <summary>
        /// When false, a symbol set switch does not first store the current model state.
        /// RemoveSymbolSet clears it.
        /// </summary>
        private bool _updateSymbolSets = true;

        private void _setSymbolSetsRightsClick(object sender, EventArgs e)
        {
            // Finds the default editor view factory for device objects, then walks the stubs up to
            // the top object of the tree, the one whose parent GUID is empty.
            var guid = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(typeof(IDeviceObject), null);

            var metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid);
            if (metaObj == null) return;
            
            while (metaObj.ParentObjectGuid != Guid.Empty)
                metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, metaObj.ParentObjectGuid);

            var view = APEnvironment.Engine.Frame.OpenEditorView(metaObj, guid, null);

            if (view == null)
                return;

            // The device editor's controls are found by name. If the tab control or the rights
            // page is missing, the method stops without an error.
            var tabCntl = GetControlByName(view.Control, "_tabControl") as TabControl;

            if (tabCntl == null)
                return;

            foreach (TabPage tabPage in tabCntl.TabPages)
            {
                var control = GetControlByName(tabPage, "symbolRightsPage");
                
                if (control != null)
                {
                    tabCntl.SelectTab(tabPage.TabIndex);
                    break;
                }
            }
        }

        private Control GetControlByName(Control parentCntl, string nameToSearch)
        {
            // Depth-first, pre-order search that returns the first control with a matching Name,
            // including the start control itself, or null if none matches.
            if (parentCntl.Name == nameToSearch)
                return parentCntl;

            foreach (Control cntl in parentCntl.Controls)
            {
                var found = GetControlByName(cntl, nameToSearch);

                if (found != null)
                    return found;
            }

            return null;
        }

        internal void SetIncludeCallInformationInXML(Boolean bIncludeCallInformationInXML)
        {
            try
            {
                // The finally block turns the user-interaction flag back on even if a handler
                // throws, so later user clicks are recorded again.
                _bTriggeredByUserInteraction = false;
                _includeCallInformationInXMLToolStripMenuItem.Checked = bIncludeCallInformationInXML;
            }
            finally
            {
                _bTriggeredByUserInteraction = true;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container holds the tooltip provider. base.Dispose raises the
            // Disposed event that the model and subscription cleanup handlers listen to.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SymbolConfigEditor));
            this._lblRefreshHintText = new System.Windows.Forms.Button();
            this._topToolStrip = new System.Windows.Forms.ToolStrip();
            this._viewToolStripButton = new System.Windows.Forms.ToolStripDropDownButton();
            this._showUnconfiguredFromProjectToolStripButton = new System.Windows.Forms.ToolStripMenuItem();
            this._showWithLibsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._symbolsExportedViaAttributeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._BuildToolStripButton = new System.Windows.Forms.ToolStripButton();
            this._downloadToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this._settingsToolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
            this._supportOPCUAMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._includeCommentsDuringExportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._includeNodeFlagsInXMLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this._configureCommentsAndAttributesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._configureSyncWithIecTasksToolStripItem = new System.Windows.Forms.ToolStripMenuItem();
            this._layoutCalculatorComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this._useEmptyNamespacesByDefaultMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._enableDirectIOAccessToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._supportCallExecutionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._includeCallInformationInXMLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._enableSymbolSetsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._toolsToolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
            this.getXMLSchemaFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._libraryInDeviceAppToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._compileContextErrorMessageLabel = new System.Windows.Forms.Button();
            this._toolTipProvider = new System.Windows.Forms.ToolTip(this.components);
            this._unknownLayoutCalculatorLabel = new System.Windows.Forms.Button();
            this._directIoAccessIsEnabledInfoLabel = new System.Windows.Forms.Button();
            this._lblUpdatedLibrariesText = new System.Windows.Forms.Button();
            this._lblDisappearedSignaturesText = new System.Windows.Forms.Button();
            this._lblUpdatedLibariesUpdateButton = new System.Windows.Forms.Button();
            this._lblDisappearedSignaturesButton = new System.Windows.Forms.Button();
            this._lblDownloadHint = new System.Windows.Forms.Label();
            this._lblSymbolConfigObjectNotWriteableText = new System.Windows.Forms.Button();
            this._lblRefreshHint = new System.Windows.Forms.TableLayoutPanel();
            this._lblRefreshHintBuildButton = new System.Windows.Forms.Button();
            this._lblRefreshHintDetailsButton = new System.Windows.Forms.Button();
            this._lblUpdatedLibrariesMessage = new System.Windows.Forms.TableLayoutPanel();
            this._lblDisappearedSignaturesMessage = new System.Windows.Forms.TableLayoutPanel();
            this._lblSymbolConfigObjectNotWriteable = new System.Windows.Forms.TableLayoutPanel();
            this._lblSymbolConfigObjectNotWriteableButton = new System.Windows.Forms.Button();
            this._symbolsComboBox = new System.Windows.Forms.ComboBox();
            this._symbolsLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._duplicateSymbolSetButton = new System.Windows.Forms.Button();
            this._addSymbolSetButton = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this._deleteSymbolSetButton = new System.Windows.Forms.Button();
            this._renameSymbolSetButton = new System.Windows.Forms.Button();
            this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._topToolStrip.SuspendLayout();
            this._lblRefreshHint.SuspendLayout();
            this._lblUpdatedLibrariesMessage.SuspendLayout();
            this._lblDisappearedSignaturesMessage.SuspendLayout();
            this._lblSymbolConfigObjectNotWriteable.SuspendLayout();
            this._symbolsLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _lblRefreshHintText
            // 
            resources.ApplyResources(this._lblRefreshHintText, "_lblRefreshHintText");
            this._lblRefreshHintText.BackColor = System.Drawing.SystemColors.Control;
            this._lblRefreshHintText.FlatAppearance.BorderSize = 0;
            this._lblRefreshHintText.Image = Strings.Warning;
            this._lblRefreshHintText.Name = "_lblRefreshHintText";
            this._toolTipProvider.SetToolTip(this._lblRefreshHintText, resources.GetString("_lblRefreshHintText.ToolTip"));
            this._lblRefreshHintText.UseVisualStyleBackColor = false;
            // 
            // _topToolStrip
            // 
            resources.ApplyResources(this._topToolStrip, "_topToolStrip");
            this._topToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._viewToolStripButton,
            this.toolStripSeparator1,
            this._BuildToolStripButton,
            this._downloadToolStripButton,
            this.toolStripSeparator2,
            this._settingsToolStripDropDownButton1,
            this._toolsToolStripDropDownButton1});
            this._topToolStrip.Name = "_topToolStrip";
            // 
            // _viewToolStripButton
            // 
            this._viewToolStripButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._showUnconfiguredFromProjectToolStripButton,
            this._showWithLibsToolStripMenuItem,
            this._symbolsExportedViaAttributeToolStripMenuItem});
            this._viewToolStripButton.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.ShowAll;
            resources.ApplyResources(this._viewToolStripButton, "_viewToolStripButton");
            this._viewToolStripButton.Name = "_viewToolStripButton";
            // 
            // _showUnconfiguredFromProjectToolStripButton
            // 
            this._showUnconfiguredFromProjectToolStripButton.CheckOnClick = true;
            this._showUnconfiguredFromProjectToolStripButton.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.Checkbox_Indeterminate;
            this._showUnconfiguredFromProjectToolStripButton.Name = "_showUnconfiguredFromProjectToolStripButton";
            resources.ApplyResources(this._showUnconfiguredFromProjectToolStripButton, "_showUnconfiguredFromProjectToolStripButton");
            this._showUnconfiguredFromProjectToolStripButton.CheckedChanged += new System.EventHandler(this._showUnconfiguredFromProjectToolStripButton_CheckedChanged);
            // 
            // _showWithLibsToolStripMenuItem
            // 
            this._showWithLibsToolStripMenuItem.CheckOnClick = true;
            this._showWithLibsToolStripMenuItem.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.LibManEditorSmall;
            this._showWithLibsToolStripMenuItem.Name = "_showWithLibsToolStripMenuItem";
            resources.ApplyResources(this._showWithLibsToolStripMenuItem, "_showWithLibsToolStripMenuItem");
            this._showWithLibsToolStripMenuItem.CheckedChanged += new System.EventHandler(this._showWithLibsToolStripMenuItem_CheckedChanged);
            // 
            // _symbolsExportedViaAttributeToolStripMenuItem
            // 
            this._symbolsExportedViaAttributeToolStripMenuItem.CheckOnClick = true;
            this._symbolsExportedViaAttributeToolStripMenuItem.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.Attribute;
            this._symbolsExportedViaAttributeToolStripMenuItem.Name = "_symbolsExportedViaAttributeToolStripMenuItem";
            resources.ApplyResources(this._symbolsExportedViaAttributeToolStripMenuItem, "_symbolsExportedViaAttributeToolStripMenuItem");
            this._symbolsExportedViaAttributeToolStripMenuItem.CheckedChanged += new System.EventHandler(this._symbolsExportedViaAttributeToolStripMenuItem_CheckedChanged);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // _BuildToolStripButton
            // 
            this._BuildToolStripButton.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.Build;
            resources.ApplyResources(this._BuildToolStripButton, "_BuildToolStripButton");
            this._BuildToolStripButton.Name = "_BuildToolStripButton";
            this._BuildToolStripButton.Click += new System.EventHandler(this._BuildToolStripButton_Click);
            // 
            // _downloadToolStripButton
            // 
            this._downloadToolStripButton.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.Download;
            resources.ApplyResources(this._downloadToolStripButton, "_downloadToolStripButton");
            this._downloadToolStripButton.Name = "_downloadToolStripButton";
            this._downloadToolStripButton.Click += new System.EventHandler(this._bDownloadConfig_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // _settingsToolStripDropDownButton1
            // 
            this._settingsToolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._supportOPCUAMenuItem,
            this._includeCommentsDuringExportToolStripMenuItem,
            this._includeNodeFlagsInXMLToolStripMenuItem,
            this.toolStripSeparator3,
            this._configureCommentsAndAttributesToolStripMenuItem,
            this._configureSyncWithIecTasksToolStripItem,
            this._layoutCalculatorComboBox,
            this.toolStripSeparator4,
            this._useEmptyNamespacesByDefaultMenuItem,
            this._enableDirectIOAccessToolStripMenuItem,
            this._supportCallExecutionToolStripMenuItem,
            this._includeCallInformationInXMLToolStripMenuItem,
            this._enableSymbolSetsMenuItem});
            this._settingsToolStripDropDownButton1.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.PropertiesSmall;
            resources.ApplyResources(this._settingsToolStripDropDownButton1, "_settingsToolStripDropDownButton1");
            this._settingsToolStripDropDownButton1.Name = "_settingsToolStripDropDownButton1";
            // 
            // _supportOPCUAMenuItem
            // 
            this._supportOPCUAMenuItem.AutoToolTip = true;
            this._supportOPCUAMenuItem.CheckOnClick = true;
            this._supportOPCUAMenuItem.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.Checkbox_Unchecked;
            this._supportOPCUAMenuItem.Name = "_supportOPCUAMenuItem";
            resources.ApplyResources(this._supportOPCUAMenuItem, "_supportOPCUAMenuItem");
            this._supportOPCUAMenuItem.CheckedChanged += new System.EventHandler(this._cbSupportOPCUAMenuItem_CheckedChanged);
            this._supportOPCUAMenuItem.CheckStateChanged += new System.EventHandler(this._cbSupportOPCUAMenuItem_CheckedStateChanged);
            // 
            // _includeCommentsDuringExportToolStripMenuItem
            // 
            this._includeCommentsDuringExportToolStripMenuItem.AutoToolTip = true;
            this._includeCommentsDuringExportToolStripMenuItem.CheckOnClick = true;
            this._includeCommentsDuringExportToolStripMenuItem.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.XmlComment;
            this._includeCommentsDuringExportToolStripMenuItem.Name = "_includeCommentsDuringExportToolStripMenuItem";
            resources.ApplyResources(this._includeCommentsDuringExportToolStripMenuItem, "_includeCommentsDuringExportToolStripMenuItem");
            this._includeCommentsDuringExportToolStripMenuItem.CheckedChanged += new System.EventHandler(this._cbEnableCommentsInXML_CheckedChanged);
            // 
            // _includeNodeFlagsInXMLToolStripMenuItem
            // 
            this._includeNodeFlagsInXMLToolStripMenuItem.CheckOnClick = true;
            this._includeNodeFlagsInXMLToolStripMenuItem.DoubleClickEnabled = true;
            this._includeNodeFlagsInXMLToolStripMenuItem.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.Checkbox_Unchecked;
            this._includeNodeFlagsInXMLToolStripMenuItem.Name = "_includeNodeFlagsInXMLToolStripMenuItem";
            resources.ApplyResources(this._includeNodeFlagsInXMLToolStripMenuItem, "_includeNodeFlagsInXMLToolStripMenuItem");
            this._includeNodeFlagsInXMLToolStripMenuItem.CheckedChanged += new System.EventHandler(this.IncludeNodeFlagsInXMLToolStripMenuItemCheckedChanged);
            this._includeNodeFlagsInXMLToolStripMenuItem.CheckStateChanged += new System.EventHandler(this.IncludeNodeFlagsInXMLToolStripMenuItemCheckStateChanged);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // _configureCommentsAndAttributesToolStripMenuItem
            // 
            this._configureCommentsAndAttributesToolStripMenuItem.Name = "_configureCommentsAndAttributesToolStripMenuItem";
            resources.ApplyResources(this._configureCommentsAndAttributesToolStripMenuItem, "_configureCommentsAndAttributesToolStripMenuItem");
            this._configureCommentsAndAttributesToolStripMenuItem.Click += new System.EventHandler(this.ConfigureCommentsAndAttributesToolStripMenuItemClick);
            // 
            // _configureSyncWithIecTasksToolStripItem
            // 
            this._configureSyncWithIecTasksToolStripItem.Name = "_configureSyncWithIecTasksToolStripItem";
            resources.ApplyResources(this._configureSyncWithIecTasksToolStripItem, "_configureSyncWithIecTasksToolStripItem");
            this._configureSyncWithIecTasksToolStripItem.Click += new System.EventHandler(this.configureVariableAccesInSyncWithIECTasksToolStripMenuItem_Click);
            // 
            // _layoutCalculatorComboBox
            // 
            this._layoutCalculatorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._layoutCalculatorComboBox.Name = "_layoutCalculatorComboBox";
            resources.ApplyResources(this._layoutCalculatorComboBox, "_layoutCalculatorComboBox");
            this._layoutCalculatorComboBox.SelectedIndexChanged += new System.EventHandler(this.LayoutComboBoxSelectedIndexChanged);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // _useEmptyNamespacesByDefaultMenuItem
            // 
            this._useEmptyNamespacesByDefaultMenuItem.CheckOnClick = true;
            this._useEmptyNamespacesByDefaultMenuItem.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.Checkbox_Unchecked;
            this._useEmptyNamespacesByDefaultMenuItem.Name = "_useEmptyNamespacesByDefaultMenuItem";
            resources.ApplyResources(this._useEmptyNamespacesByDefaultMenuItem, "_useEmptyNamespacesByDefaultMenuItem");
            this._useEmptyNamespacesByDefaultMenuItem.CheckedChanged += new System.EventHandler(this.useEmptyNamespacesByEfaultV2CompatibilityToolStripMenuItem_CheckedChanged);
            this._useEmptyNamespacesByDefaultMenuItem.CheckStateChanged += new System.EventHandler(this._useEmptyNamespacesByDefaultMenuItem_CheckStateChanged);
            // 
            // _enableDirectIOAccessToolStripMenuItem
            // 
            this._enableDirectIOAccessToolStripMenuItem.AutoToolTip = true;
            this._enableDirectIOAccessToolStripMenuItem.CheckOnClick = true;
            this._enableDirectIOAccessToolStripMenuItem.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.Checkbox_Unchecked;
            this._enableDirectIOAccessToolStripMenuItem.Name = "_enableDirectIOAccessToolStripMenuItem";
            resources.ApplyResources(this._enableDirectIOAccessToolStripMenuItem, "_enableDirectIOAccessToolStripMenuItem");
            this._enableDirectIOAccessToolStripMenuItem.CheckedChanged += new System.EventHandler(this.enableDirectIOAccessToolStripMenuItem_CheckedChanged);
            this._enableDirectIOAccessToolStripMenuItem.CheckStateChanged += new System.EventHandler(this._enableDirectIOAccessToolStripMenuItem_CheckStateChanged);
            // 
            // _supportCallExecutionToolStripMenuItem
            // 
            this._supportCallExecutionToolStripMenuItem.CheckOnClick = true;
            this._supportCallExecutionToolStripMenuItem.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.Checkbox_Unchecked;
            this._supportCallExecutionToolStripMenuItem.Name = "_supportCallExecutionToolStripMenuItem";
            resources.ApplyResources(this._supportCallExecutionToolStripMenuItem, "_supportCallExecutionToolStripMenuItem");
            this._supportCallExecutionToolStripMenuItem.CheckedChanged += new System.EventHandler(this._supportCallsToolStripMenuItem_CheckedChanged);
            this._supportCallExecutionToolStripMenuItem.CheckStateChanged += new System.EventHandler(this._supportCallsToolStripMenuItem_CheckStateChanged);
            // 
            // _includeCallInformationInXMLToolStripMenuItem
            // 
            this._includeCallInformationInXMLToolStripMenuItem.CheckOnClick = true;
            this._includeCallInformationInXMLToolStripMenuItem.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.Checkbox_Unchecked;
            this._includeCallInformationInXMLToolStripMenuItem.Name = "_includeCallInformationInXMLToolStripMenuItem";
            resources.ApplyResources(this._includeCallInformationInXMLToolStripMenuItem, "_includeCallInformationInXMLToolStripMenuItem");
            this._includeCallInformationInXMLToolStripMenuItem.CheckedChanged += new System.EventHandler(this._includeCallInformationInXMLToolStripMenuItem_CheckedChanged);
            this._includeCallInformationInXMLToolStripMenuItem.CheckStateChanged += new System.EventHandler(this._includeCallInformationInXMLToolStripMenuItem_CheckStateChanged);
            // 
            // _enableSymbolSetsMenuItem
            // 
            this._enableSymbolSetsMenuItem.CheckOnClick = true;
            this._enableSymbolSetsMenuItem.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.Checkbox_Unchecked;
            this._enableSymbolSetsMenuItem.Name = "_enableSymbolSetsMenuItem";
            resources.ApplyResources(this._enableSymbolSetsMenuItem, "_enableSymbolSetsMenuItem");
            this._enableSymbolSetsMenuItem.CheckedChanged += new System.EventHandler(this._enableSymbolsCheckedChanged);
            // 
            // _toolsToolStripDropDownButton1
            // 
            this._toolsToolStripDropDownButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._toolsToolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.getXMLSchemaFileToolStripMenuItem,
            this._libraryInDeviceAppToolStripMenuItem});
            resources.ApplyResources(this._toolsToolStripDropDownButton1, "_toolsToolStripDropDownButton1");
            this._toolsToolStripDropDownButton1.Name = "_toolsToolStripDropDownButton1";
            // 
            // getXMLSchemaFileToolStripMenuItem
            // 
            this.getXMLSchemaFileToolStripMenuItem.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.XmlComment;
            this.getXMLSchemaFileToolStripMenuItem.Name = "getXMLSchemaFileToolStripMenuItem";
            resources.ApplyResources(this.getXMLSchemaFileToolStripMenuItem, "getXMLSchemaFileToolStripMenuItem");
            this.getXMLSchemaFileToolStripMenuItem.Click += new System.EventHandler(this.GetXMLSchemaFileToolStripMenuItemClick);
            // 
            // _libraryInDeviceAppToolStripMenuItem
            // 
            this._libraryInDeviceAppToolStripMenuItem.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.LibManEditorSmall;
            this._libraryInDeviceAppToolStripMenuItem.Name = "_libraryInDeviceAppToolStripMenuItem";
            resources.ApplyResources(this._libraryInDeviceAppToolStripMenuItem, "_libraryInDeviceAppToolStripMenuItem");
            this._libraryInDeviceAppToolStripMenuItem.Click += new System.EventHandler(this.LibraryInDeviceAppToolStripMenuItemClick);
            // 
            // _compileContextErrorMessageLabel
            // 
            resources.ApplyResources(this._compileContextErrorMessageLabel, "_compileContextErrorMessageLabel");
            this._compileContextErrorMessageLabel.BackColor = System.Drawing.SystemColors.Control;
            this._compileContextErrorMessageLabel.FlatAppearance.BorderSize = 0;
            this._compileContextErrorMessageLabel.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.Warning;
            this._compileContextErrorMessageLabel.Name = "_compileContextErrorMessageLabel";
            this._compileContextErrorMessageLabel.UseVisualStyleBackColor = false;
            // 
            // _unknownLayoutCalculatorLabel
            // 
            resources.ApplyResources(this._unknownLayoutCalculatorLabel, "_unknownLayoutCalculatorLabel");
            this._unknownLayoutCalculatorLabel.BackColor = System.Drawing.SystemColors.Control;
            this._unknownLayoutCalculatorLabel.FlatAppearance.BorderSize = 0;
            this._unknownLayoutCalculatorLabel.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.Warning;
            this._unknownLayoutCalculatorLabel.Name = "_unknownLayoutCalculatorLabel";
            this._toolTipProvider.SetToolTip(this._unknownLayoutCalculatorLabel, resources.GetString("_unknownLayoutCalculatorLabel.ToolTip"));
            this._unknownLayoutCalculatorLabel.UseVisualStyleBackColor = false;
            // 
            // _directIoAccessIsEnabledInfoLabel
            // 
            resources.ApplyResources(this._directIoAccessIsEnabledInfoLabel, "_directIoAccessIsEnabledInfoLabel");
            this._directIoAccessIsEnabledInfoLabel.BackColor = System.Drawing.SystemColors.Control;
            this._directIoAccessIsEnabledInfoLabel.FlatAppearance.BorderSize = 0;
            this._directIoAccessIsEnabledInfoLabel.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.Warning;
            this._directIoAccessIsEnabledInfoLabel.Name = "_directIoAccessIsEnabledInfoLabel";
            this._toolTipProvider.SetToolTip(this._directIoAccessIsEnabledInfoLabel, resources.GetString("_directIoAccessIsEnabledInfoLabel.ToolTip"));
            this._directIoAccessIsEnabledInfoLabel.UseVisualStyleBackColor = false;
            // 
            // _lblUpdatedLibrariesText
            // 
            resources.ApplyResources(this._lblUpdatedLibrariesText, "_lblUpdatedLibrariesText");
            this._lblUpdatedLibrariesText.BackColor = System.Drawing.SystemColors.Control;
            this._lblUpdatedLibrariesText.FlatAppearance.BorderSize = 0;
            this._lblUpdatedLibrariesText.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.Warning;
            this._lblUpdatedLibrariesText.Name = "_lblUpdatedLibrariesText";
            this._toolTipProvider.SetToolTip(this._lblUpdatedLibrariesText, resources.GetString("_lblUpdatedLibrariesText.ToolTip"));
            this._lblUpdatedLibrariesText.UseVisualStyleBackColor = false;
            // 
            // _lblDisappearedSignaturesText
            // 
            resources.ApplyResources(this._lblDisappearedSignaturesText, "_lblDisappearedSignaturesText");
            this._lblDisappearedSignaturesText.BackColor = System.Drawing.SystemColors.Control;
            this._lblDisappearedSignaturesText.FlatAppearance.BorderSize = 0;
            this._lblDisappearedSignaturesText.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.Warning;
            this._lblDisappearedSignaturesText.Name = "_lblDisappearedSignaturesText";
            this._toolTipProvider.SetToolTip(this._lblDisappearedSignaturesText, resources.GetString("_lblDisappearedSignaturesText.ToolTip"));
            this._lblDisappearedSignaturesText.UseVisualStyleBackColor = false;
            // 
            // _lblUpdatedLibariesUpdateButton
            // 
            resources.ApplyResources(this._lblUpdatedLibariesUpdateButton, "_lblUpdatedLibariesUpdateButton");
            this._lblUpdatedLibariesUpdateButton.Name = "_lblUpdatedLibariesUpdateButton";
            this._toolTipProvider.SetToolTip(this._lblUpdatedLibariesUpdateButton, resources.GetString("_lblUpdatedLibariesUpdateButton.ToolTip"));
            this._lblUpdatedLibariesUpdateButton.UseVisualStyleBackColor = true;
            this._lblUpdatedLibariesUpdateButton.Click += new System.EventHandler(this._lblUpdatedLibariesUpdateButton_Click);
            // 
            // _lblDisappearedSignaturesButton
            // 
            resources.ApplyResources(this._lblDisappearedSignaturesButton, "_lblDisappearedSignaturesButton");
            this._lblDisappearedSignaturesButton.Name = "_lblDisappearedSignaturesButton";
            this._toolTipProvider.SetToolTip(this._lblDisappearedSignaturesButton, resources.GetString("_lblDisappearedSignaturesButton.ToolTip"));
            this._lblDisappearedSignaturesButton.UseVisualStyleBackColor = true;
            this._lblDisappearedSignaturesButton.Click += new System.EventHandler(this._lblDisappearedSignaturesButton_Click);
            // 
            // _lblDownloadHint
            // 
            resources.ApplyResources(this._lblDownloadHint, "_lblDownloadHint");
            this._lblDownloadHint.Name = "_lblDownloadHint";
            this._toolTipProvider.SetToolTip(this._lblDownloadHint, resources.GetString("_lblDownloadHint.ToolTip"));
            // 
            // _lblSymbolConfigObjectNotWriteableText
            // 
            resources.ApplyResources(this._lblSymbolConfigObjectNotWriteableText, "_lblSymbolConfigObjectNotWriteableText");
            this._lblSymbolConfigObjectNotWriteableText.BackColor = System.Drawing.SystemColors.Control;
            this._lblSymbolConfigObjectNotWriteableText.FlatAppearance.BorderSize = 0;
            this._lblSymbolConfigObjectNotWriteableText.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.Warning;
            this._lblSymbolConfigObjectNotWriteableText.Name = "_lblSymbolConfigObjectNotWriteableText";
            this._lblSymbolConfigObjectNotWriteableText.UseVisualStyleBackColor = false;
            // 
            // _lblRefreshHint
            // 
            resources.ApplyResources(this._lblRefreshHint, "_lblRefreshHint");
            this._lblRefreshHint.Controls.Add(this._lblRefreshHintBuildButton, 0, 0);
            this._lblRefreshHint.Controls.Add(this._lblRefreshHintText, 0, 0);
            this._lblRefreshHint.Controls.Add(this._lblRefreshHintDetailsButton, 2, 0);
            this._lblRefreshHint.Name = "_lblRefreshHint";
            // 
            // _lblRefreshHintBuildButton
            // 
            resources.ApplyResources(this._lblRefreshHintBuildButton, "_lblRefreshHintBuildButton");
            this._lblRefreshHintBuildButton.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.Build;
            this._lblRefreshHintBuildButton.Name = "_lblRefreshHintBuildButton";
            this._lblRefreshHintBuildButton.UseVisualStyleBackColor = true;
            this._lblRefreshHintBuildButton.Click += new System.EventHandler(this._BuildToolStripButton_Click);
            // 
            // _lblRefreshHintDetailsButton
            // 
            resources.ApplyResources(this._lblRefreshHintDetailsButton, "_lblRefreshHintDetailsButton");
            this._lblRefreshHintDetailsButton.Name = "_lblRefreshHintDetailsButton";
            this._lblRefreshHintDetailsButton.UseVisualStyleBackColor = true;
            this._lblRefreshHintDetailsButton.Click += new System.EventHandler(this._lblRefreshHintDetailsButton_Click);
            // 
            // _lblUpdatedLibrariesMessage
            // 
            resources.ApplyResources(this._lblUpdatedLibrariesMessage, "_lblUpdatedLibrariesMessage");
            this._lblUpdatedLibrariesMessage.Controls.Add(this._lblUpdatedLibariesUpdateButton, 0, 0);
            this._lblUpdatedLibrariesMessage.Controls.Add(this._lblUpdatedLibrariesText, 0, 0);
            this._lblUpdatedLibrariesMessage.Name = "_lblUpdatedLibrariesMessage";
            // 
            // _lblDisappearedSignaturesMessage
            // 
            resources.ApplyResources(this._lblDisappearedSignaturesMessage, "_lblDisappearedSignaturesMessage");
            this._lblDisappearedSignaturesMessage.Controls.Add(this._lblDisappearedSignaturesButton, 0, 0);
            this._lblDisappearedSignaturesMessage.Controls.Add(this._lblDisappearedSignaturesText, 0, 0);
            this._lblDisappearedSignaturesMessage.Name = "_lblDisappearedSignaturesMessage";
            // 
            // _lblSymbolConfigObjectNotWriteable
            // 
            resources.ApplyResources(this._lblSymbolConfigObjectNotWriteable, "_lblSymbolConfigObjectNotWriteable");
            this._lblSymbolConfigObjectNotWriteable.Controls.Add(this._lblSymbolConfigObjectNotWriteableButton, 1, 0);
            this._lblSymbolConfigObjectNotWriteable.Controls.Add(this._lblSymbolConfigObjectNotWriteableText, 0, 0);
            this._lblSymbolConfigObjectNotWriteable.Name = "_lblSymbolConfigObjectNotWriteable";
            // 
            // _lblSymbolConfigObjectNotWriteableButton
            // 
            resources.ApplyResources(this._lblSymbolConfigObjectNotWriteableButton, "_lblSymbolConfigObjectNotWriteableButton");
            this._lblSymbolConfigObjectNotWriteableButton.Name = "_lblSymbolConfigObjectNotWriteableButton";
            this._lblSymbolConfigObjectNotWriteableButton.UseVisualStyleBackColor = true;
            this._lblSymbolConfigObjectNotWriteableButton.Click += new System.EventHandler(this._lblSymbolConfigObjectNotWriteableButton_Click);
            // 
            // _symbolsComboBox
            // 
            this._symbolsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._symbolsComboBox, "_symbolsComboBox");
            this._symbolsComboBox.FormattingEnabled = true;
            this._symbolsComboBox.Name = "_symbolsComboBox";
            this._symbolsComboBox.SelectedIndexChanged += new System.EventHandler(this._symbolsSetComboboxSelectionChanged);
            // 
            // _symbolsLayoutPanel
            // 
            resources.ApplyResources(this._symbolsLayoutPanel, "_symbolsLayoutPanel");
            this._symbolsLayoutPanel.Controls.Add(this._duplicateSymbolSetButton, 0, 0);
            this._symbolsLayoutPanel.Controls.Add(this._addSymbolSetButton, 0, 0);
            this._symbolsLayoutPanel.Controls.Add(this.button1, 5, 0);
            this._symbolsLayoutPanel.Controls.Add(this._deleteSymbolSetButton, 2, 0);
            this._symbolsLayoutPanel.Controls.Add(this._renameSymbolSetButton, 1, 0);
            this._symbolsLayoutPanel.Controls.Add(this._symbolsComboBox, 0, 0);
            this._symbolsLayoutPanel.Name = "_symbolsLayoutPanel";
            // 
            // _duplicateSymbolSetButton
            // 
            resources.ApplyResources(this._duplicateSymbolSetButton, "_duplicateSymbolSetButton");
            this._duplicateSymbolSetButton.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.Copy_16x;
            this._duplicateSymbolSetButton.Name = "_duplicateSymbolSetButton";
            this._duplicateSymbolSetButton.UseVisualStyleBackColor = true;
            this._duplicateSymbolSetButton.Click += new System.EventHandler(this._duplicateSymbolSetButton_Click);
            // 
            // _addSymbolSetButton
            // 
            resources.ApplyResources(this._addSymbolSetButton, "_addSymbolSetButton");
            this._addSymbolSetButton.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.Add;
            this._addSymbolSetButton.Name = "_addSymbolSetButton";
            this._addSymbolSetButton.UseVisualStyleBackColor = true;
            this._addSymbolSetButton.Click += new System.EventHandler(this._addNewSymbolSetButton_Click);
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this._setSymbolSetsRightsClick);
            // 
            // _deleteSymbolSetButton
            // 
            resources.ApplyResources(this._deleteSymbolSetButton, "_deleteSymbolSetButton");
            this._deleteSymbolSetButton.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.delete_1;
            this._deleteSymbolSetButton.Name = "_deleteSymbolSetButton";
            this._deleteSymbolSetButton.UseVisualStyleBackColor = true;
            this._deleteSymbolSetButton.Click += new System.EventHandler(this._deleteSymbolSetButton_Click);
            // 
            // _renameSymbolSetButton
            // 
            resources.ApplyResources(this._renameSymbolSetButton, "_renameSymbolSetButton");
            this._renameSymbolSetButton.Image = global::PELTELOR.ElreVia.SymbolConfigEditor.Strings.Edit;
            this._renameSymbolSetButton.Name = "_renameSymbolSetButton";
            this._renameSymbolSetButton.UseVisualStyleBackColor = true;
            this._renameSymbolSetButton.Click += new System.EventHandler(this._renameSymbolSetButton_Click);
            // 
            // _treeTableView
            // 
            this._treeTableView.AllowColumnReorder = false;
            this._treeTableView.AutoRestoreSelection = false;
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.ForceFocusOnClick = true;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._treeTableView.HideSelection = false;
            this._treeTableView.ImmediateEdit = true;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = true;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.NoSearchStrings = false;
            this._treeTableView.OnlyWhenFocused = false;
            this._treeTableView.OpenEditOnDblClk = false;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = true;
            this._treeTableView.ShowPlusMinus = true;
            this._treeTableView.ShowRootLines = true;
            this._treeTableView.ToggleOnDblClk = false;
            this._treeTableView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnTreeTableViewMouseDown);
            // 
            // SymbolConfigEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._treeTableView);
            this.Controls.Add(this._lblDownloadHint);
            this.Controls.Add(this._symbolsLayoutPanel);
            this.Controls.Add(this._lblSymbolConfigObjectNotWriteable);
            this.Controls.Add(this._lblDisappearedSignaturesMessage);
            this.Controls.Add(this._lblUpdatedLibrariesMessage);
            this.Controls.Add(this._directIoAccessIsEnabledInfoLabel);
            this.Controls.Add(this._unknownLayoutCalculatorLabel);
            this.Controls.Add(this._lblRefreshHint);
            this.Controls.Add(this._compileContextErrorMessageLabel);
            this.Controls.Add(this._topToolStrip);
            this.Name = "SymbolConfigEditor";
            this._topToolStrip.ResumeLayout(false);
            this._topToolStrip.PerformLayout();
            this._lblRefreshHint.ResumeLayout(false);
            this._lblRefreshHint.PerformLayout();
            this._lblUpdatedLibrariesMessage.ResumeLayout(false);
            this._lblUpdatedLibrariesMessage.PerformLayout();
            this._lblDisappearedSignaturesMessage.ResumeLayout(false);
            this._lblDisappearedSignaturesMessage.PerformLayout();
            this._lblSymbolConfigObjectNotWriteable.ResumeLayout(false);
            this._lblSymbolConfigObjectNotWriteable.PerformLayout();
            this._symbolsLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Several of the label-like fields are flat buttons without borders that show a warning
        /// image and text.
        /// </summary>
        private Button _lblRefreshHintText;
        private ToolStrip _topToolStrip;
        private ToolStripButton _downloadToolStripButton;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripDropDownButton _viewToolStripButton;
        private ToolStripMenuItem _showWithLibsToolStripMenuItem;
        private ToolStripMenuItem _showUnconfiguredFromProjectToolStripButton;
        private ToolStripDropDownButton _settingsToolStripDropDownButton1;
        /// <summary>
        /// Internal so that other types in the assembly, such as the undo operations, can reach
        /// these menu items and labels.
        /// </summary>
        internal ToolStripMenuItem _includeCommentsDuringExportToolStripMenuItem;
        internal Button _compileContextErrorMessageLabel;
        private ToolStripButton _BuildToolStripButton;
        private ToolStripMenuItem _symbolsExportedViaAttributeToolStripMenuItem;
        internal ToolStripMenuItem _supportOPCUAMenuItem;
        private System.Windows.Forms.ToolTip _toolTipProvider;
        /// <summary>
        /// Drop-down list whose items are calculator descriptions or UnknownDescription
        /// placeholders. SelectedIndexChanged records the choice as an undoable action.
        /// </summary>
        private ToolStripComboBox _layoutCalculatorComboBox;
        private Button _unknownLayoutCalculatorLabel;
        internal Button _directIoAccessIsEnabledInfoLabel;
        internal ToolStripMenuItem _enableDirectIOAccessToolStripMenuItem;
        /// <summary>
        /// Panel holding the refresh hint text and the build and details buttons. It is shown and
        /// hidden as a whole.
        /// </summary>
        private TableLayoutPanel _lblRefreshHint;
        private Button _lblRefreshHintDetailsButton;
        private TableLayoutPanel _lblUpdatedLibrariesMessage;
        private Button _lblUpdatedLibariesUpdateButton;
        private Button _lblUpdatedLibrariesText;
        private TableLayoutPanel _lblDisappearedSignaturesMessage;
        private Button _lblDisappearedSignaturesButton;
        private Button _lblDisappearedSignaturesText;
        private TableLayoutPanel _lblSymbolConfigObjectNotWriteable;
        private Button _lblSymbolConfigObjectNotWriteableButton;
        private Button _lblSymbolConfigObjectNotWriteableText;
        private Button _lblRefreshHintBuildButton;
        private ToolStripDropDownButton _toolsToolStripDropDownButton1;
        private ToolStripMenuItem getXMLSchemaFileToolStripMenuItem;
        internal ToolStripMenuItem _includeNodeFlagsInXMLToolStripMenuItem;
        private ToolStripMenuItem _configureCommentsAndAttributesToolStripMenuItem;
        private ToolStripMenuItem _includeCallInformationInXMLToolStripMenuItem;
        internal ToolStripMenuItem _supportCallExecutionToolStripMenuItem;
        private ToolStripMenuItem _configureSyncWithIecTasksToolStripItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem _libraryInDeviceAppToolStripMenuItem;
        private Label _lblDownloadHint;
        /// <summary>
        /// Holds the symbol set names. Its SelectedIndexChanged switches the configuration to the
        /// chosen set.
        /// </summary>
        private System.Windows.Forms.ComboBox _symbolsComboBox;
        private TableLayoutPanel _symbolsLayoutPanel;
        private Button _renameSymbolSetButton;
        /// <summary>
        /// Internal check item. Once any set exists, UpdateOptionValues checks and locks it.
        /// </summary>
        internal ToolStripMenuItem _enableSymbolSetsMenuItem;
        private Button _deleteSymbolSetButton;
        private Button _duplicateSymbolSetButton;
        private Button _addSymbolSetButton;
        /// <summary>
        /// Opens the top-level device editor and selects its symbol rights tab.
        /// </summary>
        private Button button1;
        /// <summary>
        /// Multi-select tree table. Its MouseDown handler toggles checkboxes and opens the type
        /// editor for variables.
        /// </summary>
        private TreeTableView _treeTableView;
        internal ToolStripMenuItem _useEmptyNamespacesByDefaultMenuItem;
    }
}
