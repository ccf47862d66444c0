/*
 * Edits a safety sender object in two tabs. The first tab holds a hosted variable declaration
 * editor, the pin info label, and two masked text boxes for FSoEAddress and MaxNumberOfReceivers.
 * The second tab holds a SafetyNVLMainPLCConfigurator with its own undo manager. A text box edit
 * is checked when focus leaves or Return is pressed, wrapped in a ReplaceNVLTextBoxEntryAction and
 * run through PerformAction. ChangeTextBoxContent writes parsed values into a clone-then-commit
 * cycle, and the SafetyNVLSenderChanged event it provokes is handled by OnInterfaceObjectChanged,
 * which saves and refreshes the table and text boxes. Initialize must run after construction and
 * before SetObject, Reload, Save or Select, which throw while the declaration editor is missing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyEditor.TargetSettings;
using PELTELOR.ElreVia.SafetyVersion;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Safety.Application;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.VarDecl;
using ContentAlignment = System.Drawing.ContentAlignment;

namespace PELTELOR.ElreVia.Safety.NetVar
{
    /// <summary>
    /// Combines the online editor base with printing, auto-declare, find/replace, help and safety
    /// editor roles. Most of these roles delegate to the hosted SafetyVarDeclEditor or to the
    /// network configuration page.
    /// </summary>
    public class SafetyNVLSenderEditor : AbstractSafetyOnlineEditor, IPrintableEx, IHasCustomizedAutoDeclareService, IEditorBasedFindReplace, IHasAssociatedOnlineHelpTopic, ISafetyGVLEditor, ISafetyPOUEditorExtension
    {
        /// <summary>
        /// Hosted declaration editor, assigned only in Initialize. Undo, find/replace, reload, save
        /// and the Panes property all route through it.
        /// </summary>
        private SafetyVarDeclEditor _varDeclEditor;
        /// <summary>
        /// Second-tab page, created in Initialize with this editor and _undoMgrPLCPage. It receives
        /// forwarded text box and table edits, reloads and the online/disabled state.
        /// </summary>
        private SafetyNVLMainPLCConfigurator _networkConfiguration;
        /// <summary>
        /// Undo history used only when the second tab is active, kept apart from the declaration
        /// editor's history.
        /// </summary>
        private IUndoManager _undoMgrPLCPage = APEnvironment.CreateUndoMgrObject();

        /// <summary>
        /// Taken from the declaration editor in Initialize, so text box changes on the first tab
        /// share one undo history with table edits.
        /// </summary>
        private IUndoManager _undoMgr;
        /// <summary>
        /// Wraps the declaration editor control; its header shows the online instance path while
        /// the online view is active.
        /// </summary>
        private InfoBarControl _basePanel = new InfoBarControl();
        /// <summary>
        /// Set to true only by DisableEditorOperations. Once set, AdaptControlsToOnlineMode keeps
        /// the text boxes read-only and the configurator is told on every reload.
        /// </summary>
        private bool _isEditorInDisabledMode;

        /// <summary>
        /// Inclusive range accepted for MaxNumberOfReceivers in OnMaxNumReceiversEdited; for
        /// example 0 and 21 are rejected, 1 and 20 accepted.
        /// </summary>
        private const uint TB_MAX_NUM_REC_MIN = 1; //min number of receivers is 1
        private const uint TB_MAX_NUM_REC_MAX = 20;
        /// <summary>
        /// Inclusive range accepted for FSoEAddress in OnNGVLAdressEdited.
        /// </summary>
        private const uint TB_SAFETY_ADDR_MIN = 0;
        private const uint TB_SAFETY_ADDR_MAX = 65535;

        /// <summary>
        /// Kept in a field so the same delegate can be removed in Save and OnHandleDestroyed, and
        /// removed before re-adding in GetObjectToModify.
        /// </summary>
        private EventHandler<SafetyNVLSenderChangedEventArgs> _ifceh;
        /// <summary>
        /// Logout handler registered by DisableEditorOperations, kept so CloseEditOfflineEditor can
        /// remove exactly this delegate.
        /// </summary>
        private AfterApplicationLogoutEventHandler _logoutEvent;
        /// <summary>
        /// Last find position and length stored by Select and returned by GetSelection; -1 and 0
        /// mean no selection and are restored on every tab change.
        /// </summary>
        private long _nFindPos = -1;
        private int _nFindLength = 0;

        public SafetyNVLSenderEditor()
        {
            // Only builds the controls; Initialize must follow before the editor is usable.
            InitializeComponent();
        }

        public void Initialize(SafetyVarDeclEditor varDeclEditor)
        {
            // Rejecting null here keeps every later member from running with no declaration
            // editor.
            if (varDeclEditor == null)
            {
                throw new SafetyException(StringsSafety.InternalErrorOccured);
            }

            // ValidatingType makes ValidateText return null when the text does not convert to this
            // type, which the edit handlers use as the first validity test.
            _maskedTextBoxMaxNumReceivers.ValidatingType = typeof(uint);
            _maskedTextBoxSafetyAddr.ValidatingType = typeof(UInt16);

            _maskedTextBoxSafetyAddr.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            _maskedTextBoxMaxNumReceivers.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;

            _varDeclEditor = varDeclEditor;
            // The declaration editor is added to the panel and its control is also handed to
            // _basePanel as content, so the info bar frames the table and can show a header above
            // it.
            _panelVariables.Controls.Add(_varDeclEditor);
            _varDeclEditor.Control.Dock = DockStyle.Fill;
            _basePanel.ContentControl = _varDeclEditor.Control;
            _basePanel.HeaderVisible = false;
            _basePanel.Dock = DockStyle.Fill;
            _panelVariables.Controls.Add(_basePanel);
            _labelPinInfo.Text = StringsSafety.InWork;
            EditorsCommon.AdaptPinInfoColor(_labelPinInfo);
            // Text box actions go into this shared history, so an undo on the first tab can revert
            // a text box change as well as a table edit.
            _undoMgr = _varDeclEditor.UndoManager;

            // Starts enabled; only a later OnlineState change with an online parent turns the flag
            // on.
            _isEditorInDisabledMode = false;

            // The configurator receives this editor and the separate undo manager, so its actions
            // stay out of the first tab's history.
            _networkConfiguration = new SafetyNVLMainPLCConfigurator(this, _undoMgrPLCPage);
            _tabStdConfiguration.Controls.Add(_networkConfiguration);
            _networkConfiguration.Dock = DockStyle.Fill;
            _networkConfiguration.BackColor = SystemColors.Control;

            _buttonShowConsumers.Image = APEnvironment.SafetyColors.Icons.SafetyIconNetVarSender.ToBitmap();
            _buttonShowConsumers.ImageAlign = ContentAlignment.MiddleRight;
        }

        /// <summary>
        /// Executes commit object change by invoking CommitObjectChange.
        /// </summary>
        /// <param name="nvlObj">object</param>
        /// <param name="nvlObjOld">old object</param>
        public static void DoCommitObjectChange(ISafetyNVLSenderObject nvlObj, ISafetyNVLSenderObject nvlObjOld)
        {
            // Any exception from the commit is turned into an error message with a request to
            // check manually and is not rethrown, so callers continue and clear their Modified
            // flag either way.
            try
            {
                nvlObj.CommitObjectChange(nvlObjOld);
            }
            catch (Exception ex)
            {
                IMessageService msg = APEnvironment.Engine.MessageService;
                msg.Error(ex.Message + StringsSafety.ObjOtherCheckManually);
            }
        }

        /// <param name="sender">sender object</param>
        /// <param name="e">event args</param>
        private void OnInterfaceObjectChanged(object sender, SafetyNVLSenderChangedEventArgs e)
        {
            // Commits only when the event reports no error, otherwise saves without commit; the
            // cache is cleared afterwards and pin info is refreshed without throwing.
            Save(!e.ErrorOccured);
            _metaObjectCache = null;
            UpdatePinInfo(false);

            //Palettes are shared between editors (d'oh!!)!
            //Therefore: Store column order -> Refill -> Restore column order.
            //We don't know in which order (reload/compare) the RefreshView methods will be fired..
            var columnWidths = _varDeclEditor.DeclColumnWidth;

            //Interface object must be updated before Refill in order to to call Update() of IUndoableActions!
            List<ISafetyDeclarationTableEntry> tableEntriesNew = _varDeclEditor.GetVarDeclToRead().TableEntries;
            // The old embedded declaration is compared with the current one. When either table
            // list is null, the Refill step is skipped but Compare still runs.
            List<ISafetyDeclarationTableEntry> tableEntriesOld = ((ISafetyVarDeclObject)e.OldEmbeddedObject).TableEntries;
            if (tableEntriesNew != null && tableEntriesOld != null)
            {
                var toCompare = tableEntriesNew.ToArray();
                // Builds a diff between the current and old entries with SafetyDeclEntryComparer;
                // Refill applies only that diff to the table model instead of rebuilding it.
                IDiffItem[] diff = EditorsCommon.DetermineDiff(toCompare, tableEntriesOld.ToArray(), new SafetyDeclEntryComparer());
                _varDeclEditor.Model.Refill(diff);
            }

            // Marks declaration differences against the old embedded object after the model has
            // been refilled.
            _varDeclEditor.Compare(e.OldEmbeddedObject);

            // Restores the widths captured before Refill and Compare, which both run in between.
            _varDeclEditor.DeclColumnWidth = columnWidths;
            
            // Asks the parent application's project tree to update for the changed object.
            EditorsCommon.TriggerParentApplicationProjectTreeUpdate(GetObjectToRead().Object);

            //Refresh of text boxes
            SafetyNVLSenderObject nvlObj = (SafetyNVLSenderObject)GetObjectToRead().Object;
            SafetyNVLSenderObject nvlObjOld = (SafetyNVLSenderObject)e.OldSenderObject;


            // A text box is rewritten and marked as changed only when its value differs from the
            // old sender; otherwise its change marking is cleared.
            if (nvlObjOld.FSoEAddress != nvlObj.FSoEAddress)
            {
                _maskedTextBoxSafetyAddr.Text = nvlObj.FSoEAddress.ToString();
                SafetyNVLHelper.MarkTexteditChanged(ref _maskedTextBoxSafetyAddr);
            }
            else
            {
                SafetyNVLHelper.MarkTexteditUnchanged(ref _maskedTextBoxSafetyAddr);
                _maskedTextBoxSafetyAddr.Modified = false; // Prevent coming back from getting focus to trigger additional OnEdit events, which actually causes an exception
            }

            if (nvlObjOld.MaxNumberOfReceivers != nvlObj.MaxNumberOfReceivers)
            {
                _maskedTextBoxMaxNumReceivers.Text = nvlObj.MaxNumberOfReceivers.ToString();
                SafetyNVLHelper.MarkTexteditChanged(ref _maskedTextBoxMaxNumReceivers);
            }
            else
            {
                SafetyNVLHelper.MarkTexteditUnchanged(ref _maskedTextBoxMaxNumReceivers);
                _maskedTextBoxMaxNumReceivers.Modified = false; // Prevent coming back from getting focus to trigger additional OnEdit events, which actually causes an exception
            }

            // The change is already saved at this point; an oversized declaration only raises a
            // warning and nothing is rolled back.
            if (!CheckVarDeclSizeOK())
            {
                IMessageService msg = APEnvironment.Engine.MessageService;
                msg.Warning(StringsSafety.NVLDeclarationDatasizeExceededLimit);
            }
        }
        

        /// <summary>
        /// Overrides AbstractSafetyOnlineEditor.MarkEverythingAsChanged().
        /// </summary>
        public override void MarkEverythingAsChanged()
        {
            // Change marking applies only to the declaration editor; the text boxes are marked
            // separately in OnInterfaceObjectChanged.
            _varDeclEditor.MarkEverythingAsChanged();
        }

        /// <summary>
        /// Checks whether variable declaration does not exceed max size defined by system
        /// </summary>
        private bool CheckVarDeclSizeOK()
        {
            // The limit stays 0 when no parent device, identification or target settings are
            // found, and any declaration needing at least one byte then fails the check.
            int maxDatabits = 0;
            IDeviceObject device = ObjectsCommon.FindParentDeviceObject(GetObjectToRead().Object);
            if (device != null)
            {
                IDeviceIdentification deviceId;
                // Prefers the identification without simulation when the device supports
                // IDeviceObject5, so the limit is read from the real target's settings.
                if (device is IDeviceObject5)
                {
                    deviceId = ((IDeviceObject5)device).DeviceIdentificationNoSimulation;
                }
                else
                {
                    deviceId = device.DeviceIdentification;
                }
                if (deviceId != null)
                {
                    ITargetSettings target_settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);
                    if (target_settings != null)
                    {
                        maxDatabits = SafetyEditorTargetSettings.SettingSafetyLimitsMaxSize.GetIntValue(target_settings);
                    }
                }
            }

            ISafetyVarDeclObject varDecl = _varDeclEditor.GetVarDeclToRead();
            // Rounds the channel bit size up to whole bytes, e.g. 17 bits gives (17 + 7) / 8 = 3,
            // which is then compared with the target setting.
            int varDeclDatabits = (NVLHelper.CalculateSenderChannelBitSize(varDecl.TableEntries) + 7) / 8;
            if (varDeclDatabits <= maxDatabits)
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Overrides OnHandleCreated().
        /// </summary>
        /// <param name="e">event args</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated (e);
            // Handlers attached here are detached one by one in OnHandleDestroyed; both lists must
            // stay in step or a recreated handle would attach a second copy.
            _buttonShowConsumers.Click += OnButtonShowConsumersClicked;
            // Leaving a text box and pressing Return in it (via OnTextboxKeyUp) both end in the
            // same edit handlers.
            _maskedTextBoxSafetyAddr.Leave += OnNGVLAdressEdited;
            _maskedTextBoxMaxNumReceivers.Leave += OnMaxNumReceiversEdited;
            _maskedTextBoxSafetyAddr.Click += OnTextBoxClicked;
            _maskedTextBoxMaxNumReceivers.Click += OnTextBoxClicked;
            #region Handlers
            _maskedTextBoxSafetyAddr.KeyUp += OnTextboxKeyUp;
            _maskedTextBoxMaxNumReceivers.KeyUp += OnTextboxKeyUp;
            #endregion
            _tabControl.SelectedIndexChanged += OnTabIndexChanged;
            _labelPinInfo.TextChanged += OnLabelPinInfoTextChanged;
        }

        /// <summary>
        /// Overrides OnHandleDestroyed().
        /// </summary>
        /// <param name="e">event args</param>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            try
            {
                // Besides the control handlers, the sender object's change subscription is removed
                // so the destroyed editor gets no further events.
                base.OnHandleDestroyed(e);
                //detach events
                IMetaObject metaObj = GetObjectToRead();
                if (metaObj != null)
                {
                    ISafetyNVLSenderObject nvl = (ISafetyNVLSenderObject)metaObj.Object;
                    nvl.SafetyNVLSenderChanged -= _ifceh;
                }

                _buttonShowConsumers.Click -= OnButtonShowConsumersClicked;
                _maskedTextBoxSafetyAddr.Leave -= OnNGVLAdressEdited;
                _maskedTextBoxMaxNumReceivers.Leave -= OnMaxNumReceiversEdited;
                _maskedTextBoxSafetyAddr.Click -= OnTextBoxClicked;
                _maskedTextBoxMaxNumReceivers.Click -= OnTextBoxClicked;
                _maskedTextBoxSafetyAddr.KeyUp -= OnTextboxKeyUp;
                _maskedTextBoxMaxNumReceivers.KeyUp -= OnTextboxKeyUp;
                _tabControl.SelectedIndexChanged -= OnTabIndexChanged;
                _labelPinInfo.TextChanged -= OnLabelPinInfoTextChanged;
            }
            catch (InvalidProjectHandleException)
            {
                //ignore to be aligned with UnloadObject
            }
        }

        /// <summary>
        /// If declaration page is deselected, deselect the variable declaration table to prevent an edit of the
        /// first row, which we don't want
        /// </summary>
        private void OnTabIndexChanged(object obj, EventArgs e)
        {
            // Leaving the declaration tab clears the table selection so its first row is not put
            // into edit mode.
            if (_tabControl.SelectedTab == _tabStdConfiguration)
            {
                _varDeclEditor.TableView.DeselectAll();
            }
            // Any previous find result is forgotten, so GetSelection reports no selection after a
            // tab switch.
            _nFindPos = -1;
            _nFindLength = 0;
        }

        private void OnLabelPinInfoTextChanged(object sender, EventArgs e)
        {
            EditorsCommon.AdaptPinInfoColor(_labelPinInfo);
        }

        /// <summary>
        /// If the consumers of the given safety nvl are to be shown
        /// </summary>
        private void OnButtonShowConsumersClicked(object obj, EventArgs e)
        {
            // Runs the show-all-receivers command; any exception from it is discarded without a
            // message.
            try
            {
                ((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteStandardCommand(SafetyNVLHelper.GUID_SHOWALLSNVLRECEIVERS, false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// If side info, variable declaration editor or one of the editable textboxes are clicked, this method ensures 
        /// that the previously focused variable declaration table node won't be committed, except the click was on
        /// the variable declaration table
        /// </summary>
        private void OnTextBoxClicked(object obj, EventArgs e)
        {
            // A pending table edit is ended and the selection cleared before the text box takes
            // focus.
            if (_varDeclEditor.TableView.FocusedNode != null)
            {
                //Commit must occur to exit edit mode and ensure clean state
                _varDeclEditor.TableView.FocusedNode.EndEdit(_varDeclEditor.TableView.FocusedNode.Index, false);
                _varDeclEditor.TableView.DeselectAll();
            }

            // Focus goes only to the clicked masked text box; clicks from any other sender only
            // end the table edit.
            if (obj.Equals(_maskedTextBoxSafetyAddr))
                _maskedTextBoxSafetyAddr.Focus();
            else if (obj.Equals(_maskedTextBoxMaxNumReceivers))
                _maskedTextBoxMaxNumReceivers.Focus();
        }

        /// <summary>
        /// If the NGVLAdress textbox lost focus, it is checked.
        /// </summary>
        /// <param name="obj">sender object</param>
        /// <param name="e">event args</param>
        private void OnNGVLAdressEdited(object obj, EventArgs e)
        {
            // Modified is set only by user input, so leaving an untouched box does nothing.
            if (_maskedTextBoxSafetyAddr.Modified)
            {
                // The change marking is cleared first; OnInterfaceObjectChanged sets it again if
                // the committed value differs.
                SafetyNVLHelper.MarkTexteditUnchanged(ref _maskedTextBoxSafetyAddr);
                // Reading through GetObjectToModify also subscribes the change handler and
                // refreshes _metaObjectCache, which the next test depends on.
                SafetyNVLSenderObject nvl = (SafetyNVLSenderObject)GetObjectToModify().Object;
                string stOldText = nvl.FSoEAddress.ToString();
                
                // When no modifiable object is available, the typed text is replaced by the stored
                // value and saved without commit.
                if (_metaObjectCache == null || !_metaObjectCache.IsToModify)
                {
                    _maskedTextBoxSafetyAddr.Text = stOldText;
                    Save(false);
                }
                else
                {
                    // Accepted only if the mask conversion succeeds, the text parses as UInt16 and
                    // the value is within the bounds. For example, "70000" fails the parse and is
                    // reported, and the box reverts to the stored address.
                    bool bIsSafe = _maskedTextBoxSafetyAddr.ValidateText() != null;
                    UInt16 safetyAddress = 0;
                    if (bIsSafe && UInt16.TryParse(_maskedTextBoxSafetyAddr.Text, out safetyAddress) && safetyAddress >= TB_SAFETY_ADDR_MIN && safetyAddress <= TB_SAFETY_ADDR_MAX)
                    {
                        // The old text is kept in the action so an undo can restore it;
                        // PerformAction applies the action at once.
                        PerformAction(new ReplaceNVLTextBoxEntryAction(this, _maskedTextBoxSafetyAddr, stOldText, safetyAddress.ToString(), false, false));
                    }
                    else
                    {
                        SafetyNVLHelper.ReportInvalidValueError(_maskedTextBoxSafetyAddr.Text, _labelSafetyAddr.Text);
                        _maskedTextBoxSafetyAddr.Text = stOldText;
                        Save(false);
                    }
                }
            }
        }

        /// <summary>
        /// If the MaxNumberOfReceivers textbox lost focus, it is checked.
        /// </summary>
        /// <param name="obj">sender object</param>
        /// <param name="e">event args</param>
        private void OnMaxNumReceiversEdited(object obj, EventArgs e)
        {
            if (_maskedTextBoxMaxNumReceivers.Modified)
            {
                // Same flow as the address handler, with uint parsing and the receiver bounds.
                SafetyNVLHelper.MarkTexteditUnchanged(ref _maskedTextBoxMaxNumReceivers);
                SafetyNVLSenderObject nvl = (SafetyNVLSenderObject)GetObjectToModify().Object;
                string stOldText = nvl.MaxNumberOfReceivers.ToString();

                if (_metaObjectCache == null || !_metaObjectCache.IsToModify)
                {
                    _maskedTextBoxMaxNumReceivers.Text = stOldText;
                    Save(false);
                }
                else
                {
                    bool bIsSafe = _maskedTextBoxMaxNumReceivers.ValidateText() != null;
                    uint maxNumberReceivers = 0;
                    // For example "20" is accepted, while "21" or "0" is reported as invalid and
                    // replaced by the stored count.
                    if (bIsSafe && uint.TryParse(_maskedTextBoxMaxNumReceivers.Text, out maxNumberReceivers) && maxNumberReceivers >= TB_MAX_NUM_REC_MIN && maxNumberReceivers <= TB_MAX_NUM_REC_MAX)
                    {
                        PerformAction(new ReplaceNVLTextBoxEntryAction(this, _maskedTextBoxMaxNumReceivers, stOldText, maxNumberReceivers.ToString(), false, false));
                    }
                    else
                    {
                        SafetyNVLHelper.ReportInvalidValueError(_maskedTextBoxMaxNumReceivers.Text, _labelMaxNumReceivers.Text);
                        _maskedTextBoxMaxNumReceivers.Text = stOldText;
                        Save(false);
                    }
                }
            }
        }

        private void PerformAction(IUndoableAction action) 
        {
            // The action is applied before it is recorded, so an action whose Redo throws never
            // reaches the undo history.
            action.Redo();
            _undoMgr.AddAction(action);
        }

        /// <summary>
        /// Handles keys pressed on the textboxes
        /// </summary>
        private void OnTextboxKeyUp(object sender, KeyEventArgs e)
        {
            // Only Return triggers validation here; other keys wait for the Leave event.
            if (e.KeyCode != Keys.Return)
            {
                return;
            }
            
            //Detect the origin textbox
            if (sender.Equals(_maskedTextBoxSafetyAddr))
                OnNGVLAdressEdited(sender, EventArgs.Empty);
            else if (sender.Equals(_maskedTextBoxMaxNumReceivers))
                OnMaxNumReceiversEdited(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Is called if a textbox content was changed
        /// </summary>
        internal void ChangeTextBoxContent(MaskedTextBox inputTextbox, string inputValue, string errorFallbackValue)
        {
            try
            {
                // The consistency check runs before any change; when it throws, the catch below
                // shows the message and puts errorFallbackValue back into the box.
                DoConsistencyCheck();
                if (inputTextbox == _maskedTextBoxSafetyAddr)
                {
                    SafetyNVLSenderObject nvl = (SafetyNVLSenderObject)GetObjectToModify().Object;
                    UInt16 safetyAddress = 0;
                    // Input that does not parse leaves the object and the text box untouched and
                    // shows no message.
                    if (UInt16.TryParse (inputValue, out safetyAddress))
                    {
                        // A clone taken before the property change is passed to the commit as the
                        // old state, which the change event compares against.
                        ISafetyNVLSenderObject oldNvlSender = (SafetyNVLSenderObject)((GenericObject)nvl).Clone();
                        nvl.FSoEAddress = safetyAddress;
                        DoCommitObjectChange(nvl, oldNvlSender);
                        // Clearing Modified keeps a later Leave or Return on this box from
                        // starting the same edit again.
                        inputTextbox.Modified = false;
                    }
                }
                else if (inputTextbox == _maskedTextBoxMaxNumReceivers)
                {
                    SafetyNVLSenderObject nvl = (SafetyNVLSenderObject)GetObjectToModify().Object;
                    uint maxNumberReceivers = 0;
                    if (uint.TryParse (inputValue, out maxNumberReceivers))
                    {
                        ISafetyNVLSenderObject oldNvlSender = (SafetyNVLSenderObject)((GenericObject)nvl).Clone();
                        nvl.MaxNumberOfReceivers = maxNumberReceivers;
                        DoCommitObjectChange(nvl, oldNvlSender);
                        inputTextbox.Modified = false;
                    }
                }
                else
                {
                    // Text boxes that are neither of the two fields here belong to the network
                    // configuration page and are handled there.
                    _networkConfiguration.ChangeTextBoxContent(inputTextbox, inputValue);
                }
            }
            catch (Exception ex)
            {
                IMessageService msg = APEnvironment.Engine.MessageService;
                msg.Error(ex.Message);
                inputTextbox.Text = errorFallbackValue;
            }
        }

        /// <summary>
        /// Do the safety consistency check and throws in that case an exception
        /// </summary>
        private void DoConsistencyCheck()
        {
            // Throws an internal error when the read object is not a safety code object, and a
            // corrupted-data error naming the object when its presentation base is inconsistent.
            ISafetyCodeObject codeObj = GetObjectToRead().Object as ISafetyCodeObject;
            if (codeObj == null)
            {
                throw new SafetyException(StringsSafety.InternalErrorOccured);
            }
            if (!codeObj.CheckPresentationBaseConsistency())
            {
                throw new SafetyException(string.Format(StringsSafety.ObjectDataCorruptedNoDisplay, codeObj.ObjectName));
            }
        }
        /// <summary>
        /// Is called if a network configuration table content was changed
        /// </summary>
        public void ChangeNetworkConfigTable(int nRow, int nCol, string inputValue)
        {
            // Table edits belong entirely to the configurator; this method only forwards them.
            _networkConfiguration.ChangeNetworkConfigTable(nRow, nCol, inputValue); 
        }

        /// <summary>
        /// Disables all editor operations
        /// </summary>
        private void DisableEditorOperations()
        {
            // Disables the table, the parameter group and the network page. The flag keeps the
            // text boxes read-only through later AdaptControlsToOnlineMode calls and reloads.
            _isEditorInDisabledMode = true;
            _varDeclEditor.Enabled = false;
            _varDeclEditor.TableView.ReadOnly = true;
            _groupBoxParams.Enabled = false;
            _networkConfiguration.Enabled = false;
            
            //register for edit offline editor close event
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                IMetaObject nvl = GetObjectToRead();
                int hProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                // The logout handler is registered only when the parent object is a safety
                // application and the online manager knows an application for it.
                ISafetyApplicationObject safeApp = APEnvironment.ObjectMgr.GetObjectToRead(hProject, nvl.ParentObjectGuid).Object as ISafetyApplicationObject;
                if (safeApp != null)
                {
                    IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(nvl.ParentObjectGuid);
                    if (app != null)
                    {
                        _logoutEvent = new AfterApplicationLogoutEventHandler(CloseEditOfflineEditor);
                        // Delegates with the same target and method compare equal, so removing
                        // first leaves exactly one registration however often this runs.
                        app.AfterApplicationLogout -= _logoutEvent; //prevent double assignemnt
                        app.AfterApplicationLogout += _logoutEvent;
                    }
                }
            }
        }

        /// <summary>
        /// Closes this editor
        /// </summary>
        private void CloseEditOfflineEditor(object sender, OnlineEventArgs e)
        {
            // Deregister from event
            IOnlineApplication application = sender as IOnlineApplication;
            // Removes the handler before closing so a later logout cannot reach a closed editor.
            if (application != null)
            {
                application.AfterApplicationLogout -= _logoutEvent;
            }
            // Just perform editor close
            APEnvironment.Engine.EditorManager.CloseEditor(this);
        }

        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public override Control[] Panes
        {
            get
            {
                // Only the declaration editor control is exposed as a pane.
                Control[] res = { _varDeclEditor.Control };
                return res;
            }
        }

        /// <summary>
        /// Overrides AbstractEditor.SmallIcon.
        /// </summary>
        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.SafetyColors.Icons.SafetyIconNetVarSender;
            }
        }

        /// <summary>
        /// Overrides AbstractEditor.LargeIcon.
        /// </summary>
        public override Icon LargeIcon
        {
            get
            {
                return APEnvironment.SafetyColors.Icons.SafetyIconNetVarSender;
            }
        }

        /// <summary>
        /// Overrides IEditor.CanExecuteStandardCommand().
        /// </summary>
        /// <param name="commandGuid">command GUID</param>
        /// <returns>true if command is executable, else false</returns>
        public override bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Order of precedence: a focused declaration editor decides every command, then
            // undo/redo of the first tab's history, then the second tab's history; anything else
            // is not executable.
            if (_varDeclEditor != null && InterfaceActive)
            {
                return _varDeclEditor.CanExecuteStandardCommand(commandGuid);
            }
            if (!ShowOnlineView && TabControlActive)
            {
                if (commandGuid == EditorsCommon.GUID_EDITUNDO)
                    return _undoMgr.CanUndo;
                if (commandGuid == EditorsCommon.GUID_EDITREDO)
                    return _undoMgr.CanRedo;
            }
            else if (!ShowOnlineView && TabPLCActive)
            {
                if (commandGuid == EditorsCommon.GUID_EDITUNDO)
                    return _undoMgrPLCPage.CanUndo;
                if (commandGuid == EditorsCommon.GUID_EDITREDO)
                    return _undoMgrPLCPage.CanRedo;
            }
            return false;
        }

        /// <summary>
        /// Overrides IEditor.ExecuteStandardCommand().
        /// </summary>
        /// <param name="commandGuid">command GUID</param>
        public override void ExecuteStandardCommand(Guid commandGuid)
        {
            // Mirrors CanExecuteStandardCommand's routing, and each undo or redo is still guarded
            // by the matching CanUndo or CanRedo.
            if (_varDeclEditor != null && InterfaceActive)
            {
                _varDeclEditor.ExecuteStandardCommand(commandGuid);
                return;
            }
            if (TabControlActive)
            {
                if (commandGuid == EditorsCommon.GUID_EDITUNDO)
                {
                    if (_undoMgr.CanUndo)
                    {
                        _undoMgr.Undo();
                    }
                }
                else if (commandGuid == EditorsCommon.GUID_EDITREDO)
                {
                    if (_undoMgr.CanRedo)
                    {
                        _undoMgr.Redo();
                    }
                }
            }
            else if(TabPLCActive)
            {
                if (commandGuid == EditorsCommon.GUID_EDITUNDO)
                {
                    if (_undoMgrPLCPage.CanUndo)
                    {
                        _undoMgrPLCPage.Undo();
                    }
                }
                else if (commandGuid == EditorsCommon.GUID_EDITREDO)
                {
                    if (_undoMgrPLCPage.CanRedo)
                    {
                        _undoMgrPLCPage.Redo();
                    }
                }
            }
        }

        /// <summary>
        /// Overrides IMetaObject.GetObjectToModify().
        /// </summary>
        /// <returns>object meta data</returns>
        public override IMetaObject GetObjectToModify()
        {
            // The base call fills _metaObjectCache; its return value is ignored and the cache
            // field is used instead.
            base.GetObjectToModify();
            if (_metaObjectCache != null)
            {
                IObject obj = _metaObjectCache.Object;
                // Removing before adding keeps one subscription across repeated calls; Save(true)
                // removes it again.
                _ifceh = OnInterfaceObjectChanged;
                ((ISafetyNVLSenderObject)obj).SafetyNVLSenderChanged -= _ifceh;
                ((ISafetyNVLSenderObject)obj).SafetyNVLSenderChanged += _ifceh;
            }
            return _metaObjectCache;
        }

        /// <summary>
        /// Overrides Objects.SetObject().
        /// </summary>
        /// <param name="nProjectHandle">project handle</param>
        /// <param name="objectGuid">object GUID</param>
        public override void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // The base sets the object first, so _objectGuid passed below is the GUID just stored.
            base.SetObject(nProjectHandle, objectGuid);

            //deep copy of object is made in called method BaseEditor.GetObjectToRead()
            if (_varDeclEditor == null)
            {
                throw new SafetyException(StringsSafety.InternalErrorOccured);
            }
            _varDeclEditor.SetObject(nProjectHandle, _objectGuid);
        }

        /// <summary>
        /// Overrides IEditor.Reload().
        /// </summary>
        public override void Reload()
        {
            //Note that System variable declaration is never stored as a editor variable.
            if (_varDeclEditor == null)
            {
                throw new SafetyException(StringsSafety.InternalErrorOccured);
            }
            // Clearing the cache makes the next modification fetch the object again.
            _metaObjectCache = null;
            // The declaration editor reloads before the sender is read so both show the same
            // stored state.
            _varDeclEditor.Reload();


            SafetyNVLSenderObject nvlSender = (SafetyNVLSenderObject)GetObjectToRead().Object;
            _maskedTextBoxSafetyAddr.Text = nvlSender.FSoEAddress.ToString();
            _maskedTextBoxMaxNumReceivers.Text = nvlSender.MaxNumberOfReceivers.ToString();

            // Pin info is updated with exceptions allowed, unlike the false passed from
            // OnInterfaceObjectChanged.
            UpdatePinInfo(true);
            EditorsCommon.AdaptPinInfoColor(_labelPinInfo);

            AdaptControlsToOnlineMode();
            // The configurator reloads with the current disabled flag so it keeps its read-only
            // state.
            _networkConfiguration.Reload(_isEditorInDisabledMode);
        }

        /// <param name="bThrowException">throw exception or not</param>
        public override void UpdatePinInfo(bool bThrowException)
        {
            // Name, version and CRC stay empty and 0 when the object is not an
            // AbstractSafetyUserCodeObject, and the pin string is then built from those defaults.
            IObject obj = GetObjectToRead().Object;
            string stName = string.Empty;
            string stVersion = string.Empty;
            uint nCRC = 0;
            if (obj is AbstractSafetyUserCodeObject)
            {
                stName = ((AbstractSafetyUserCodeObject)obj).ObjectName;
                stVersion = ((AbstractSafetyUserCodeObject)obj).ObjectVersion;
                nCRC = ((AbstractSafetyUserCodeObject)obj).ContentCRC;
            }
            SafetyApplicationObject safeAppObj = ObjectsCommon.FindParentSafetyAppObject(obj);
            string stPinInfo = safeAppObj.GetObjectPinString(stName, stVersion, nCRC);
            // A null pin string is handed to ShowInternalErrorAndCloseEditor together with the
            // caller's throw flag; otherwise the label text is replaced.
            if (stPinInfo == null)
            {
                EditorsCommon.ShowInternalErrorAndCloseEditor(stName, bThrowException);
            }
            else
            {
                _labelPinInfo.Text = stPinInfo;
            }
        }

        /// <summary>
        /// Overrides AbstractOnlineEditor.Save().
        /// </summary>
        /// <param name="bCommit">commit or not</param>
        public override void Save(bool bCommit)
        {
            if (_varDeclEditor == null)
            {
                throw new SafetyException(StringsSafety.InternalErrorOccured);
            }
            // The declaration editor saves before the base so its state is stored together with
            // this object.
            _varDeclEditor.Save(bCommit);
            base.Save(bCommit);
            // After a commit the change handler is removed; GetObjectToModify subscribes it again
            // on the next edit.
            if (bCommit && _metaObjectCache != null)
            {
                ((ISafetyNVLSenderObject)_metaObjectCache.Object).SafetyNVLSenderChanged -= _ifceh;
            }
        }

        /// <summary>
        /// Overrides OnlineState's property setter.
        /// </summary>
        public override OnlineState OnlineState
        {
            get
            {
                return _onlineState;
            }
            set
            {
                // The state is passed on to the declaration editor so both parts show the same
                // online context.
                base.OnlineState = value;
                _varDeclEditor.OnlineState = value;

                // The header shows the instance path only when a path exists and the online view
                // is shown. In the other case an online parent switches the editor into disabled
                // mode.
                if (value.InstancePath != null && ShowOnlineView)
                {
                    _basePanel.HeaderText = value.InstancePath;
                    _basePanel.HeaderVisible = true;
                }
                else
                {
                    _basePanel.HeaderVisible = false;

                    //disable editor operations when going online with nvl editor opened
                    if (SafetyNVLHelper.IsParentOnline(this.ObjectGuid))
                    {
                        DisableEditorOperations();
                    }
                }
                AdaptControlsToOnlineMode();
            }
        }

        /// <summary>
        /// Adapts the offline and online site to current view
        /// </summary>
        private void AdaptControlsToOnlineMode()
        {
            // Text boxes are read-only in the online view or in disabled mode, and editable
            // otherwise.
            if (ShowOnlineView || _isEditorInDisabledMode)
            {
                _maskedTextBoxSafetyAddr.ReadOnly = true;
                _maskedTextBoxMaxNumReceivers.ReadOnly = true;
            }
            else
            {
                _maskedTextBoxSafetyAddr.ReadOnly = false;
                _maskedTextBoxMaxNumReceivers.ReadOnly = false;
            }

            _networkConfiguration.AdaptOnlineMode(_isEditorInDisabledMode);
            // The consumers button follows the enabled state of the show-receivers command,
            // re-read on every call, including each paint.
            _buttonShowConsumers.Enabled = APEnvironment.Engine.CommandManager.GetCommand(SafetyNVLHelper.GUID_SHOWALLSNVLRECEIVERS).Enabled;
        }
        /// <summary>
        /// Overrides AbstractEditor.Select().
        /// </summary>
        /// <param name="nPosition">position</param>
        /// <param name="nLength">length</param>
        [SuppressMessage("AP.Naming", "AvoidReservedWords")]
        public override void Select(long nPosition, int nLength)
        {
            // This method throws ApplicationException for a missing declaration editor, where
            // other members throw SafetyException.
            if (_varDeclEditor == null)
            {
                throw new ApplicationException(StringsSafety.InternalErrorOccured);
            }
            Debug.Assert(_varDeclEditor != null);
            Debug.Assert(_varDeclEditor.Control != null);
            _varDeclEditor.Select(nPosition, nLength);
            // A hit inside the declaration table switches to the first tab and focuses the editor.
            if (_varDeclEditor.SelectedNodes.Count > 0)
            {
                _tabControl.SelectedTab = _tabSafeConfiguration;
                _varDeclEditor.Focus();
            }

            // get row and col index and set selection start and length accordingly
            long uniqueIdStart; short columnStart; PositionHelper.SplitPosition(nPosition, out uniqueIdStart, out columnStart); // to get text offset

            SafetyNVLSenderObject nvlSender = GetObjectToRead().Object as SafetyNVLSenderObject;
            int row; int colStart; int colEnd;
            // Maps the id to a text box row or to a table column range; -1 marks the unused part.
            nvlSender.UniqueIdToEditorLocation(uniqueIdStart, out row, out colStart, out colEnd);

            if (row != -1) // single text box
            {
                // Known rows select one of the two masked text boxes on the first tab; any other
                // row is passed to the configurator as one of its text boxes.
                switch ((NVLSenderSearchTextbox)row)
                {
                    case NVLSenderSearchTextbox.SafetyAddress:
                        _tabControl.SelectedTab = _tabSafeConfiguration;
                        _maskedTextBoxSafetyAddr.Focus();
                        _maskedTextBoxSafetyAddr.Select(columnStart, nLength);
                        break;
                    case NVLSenderSearchTextbox.MaxNumReceivers:
                        _tabControl.SelectedTab = _tabSafeConfiguration;
                        _maskedTextBoxMaxNumReceivers.Focus();
                        _maskedTextBoxMaxNumReceivers.Select(columnStart, nLength);
                        break;
                    default:
                        _tabControl.SelectedTab = _tabStdConfiguration;
                        _networkConfiguration.SelectTextBox(row, columnStart, nLength);
                        break;
                }
            }
            else if (colStart != -1 && colEnd != -1)
            {
                _tabControl.SelectedTab = _tabStdConfiguration;
                _networkConfiguration.SelectNetworkConfigTable(colStart, colEnd);
            } // else: search string not found

            // The position is stored even when nothing was found, and GetSelection returns it
            // unchanged.
            _nFindPos = nPosition;
            _nFindLength = nLength;
        }

        public override void GetSelection(out long nPosition, out int nLength)
        {
            nPosition = _nFindPos;
            nLength = _nFindLength;
        }


        /// <summary>
        /// ShowInterface implementation of IInterface VarDecl authority
        /// </summary>
        public bool InterfaceActive
        {
            get
            {
                // True only while the shared focus tracker points at this editor's own declaration
                // editor.
                return CommonVarDecl.FocusedVarDeclEditor == _varDeclEditor;
            }
        }

        /// <summary>
        /// Overrides Control.OnPaint().
        /// </summary>
        /// <param name="e">paint event args</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint (e);
            // Reapplies read-only and button states on every paint, so they follow online and
            // command changes without an explicit update.
            AdaptControlsToOnlineMode();
        }

        /// <summary>
        /// Returns if the tab control or one of the editable textboxes have the focus
        /// </summary>
        public bool TabControlActive
        {
            get
            {
                // Either text box having focus is enough. Otherwise a SafetyNVLSenderEditor must
                // be in front with the first tab selected and the declaration editor not focused.
                return (APEnvironment.Engine.Frame.EditorViewInFront is SafetyNVLSenderEditor &&
                    _tabControl.SelectedTab == _tabSafeConfiguration && !InterfaceActive) ||
                    _maskedTextBoxMaxNumReceivers.Focused || _maskedTextBoxSafetyAddr.Focused;
            }
        }

        public bool TabPLCActive
        {
            get
            {

                // Checks that the front view is a SafetyNVLSenderEditor and that this instance's
                // second tab is selected.
                return (APEnvironment.Engine.Frame.EditorViewInFront is SafetyNVLSenderEditor &&
                    _tabControl.SelectedTab == _tabStdConfiguration);
            }
        }

        /// <summary>
        /// Returns a customized version of the the Standard variable declaration service, supporting SNVLSenders
        /// </summary>
        public IAutoDeclareService GetCustomizedAutoDeclareService()
        {
            // Returns a new SafetyAutoDeclareService on every call.
            IAutoDeclareService autoDeclareService = new SafetyAutoDeclareService();
            return autoDeclareService;
        }

        /// <summary>
        /// Implements IPrintableEx.CreatePrintPainter.
        /// </summary>
        /// <param name="nPosition">position</param>
        /// <param name="nLength">length</param>
        /// <returns>IPrintPainterEx object</returns>
        public IPrintPainterEx CreatePrintPainter(long nPosition, int nLength)
        {
            // Both consistency checks run before any print data is set, so a failing object
            // produces no painter.
            AbstractSafetyCodeObject.CheckObjectConsistencyForPrinting((ISafetyCodeObject)GetObjectToRead().Object);
            CheckPresentationBaseBeforePrinting();

            // The pin text is taken from the label as currently shown, and the POU info is cleared
            // for this object type.
            _varDeclEditor.PinInfoPrint = _labelPinInfo.Text;
            _varDeclEditor.PouInfoPrint = null;
            // read variable declaration items
            ISafetyVarDeclObject varObj = _varDeclEditor.GetVarDeclToRead();
           
            // get properties
            ISafetyCodeObject code = (ISafetyCodeObject)GetObjectToRead().Object;
            // get additional properties
            SafetyNVLSenderObject nvlSender = (SafetyNVLSenderObject)GetObjectToRead().Object;

            List<List<string>> receivers = null;
            string safetyTableHeaderText = null;
            // Receivers are looked up by the sender's object GUID and printed under the receivers
            // heading.
            receivers = SafetyNVLHelper.GetReceiverListForPrinting(nvlSender.MetaObject.ObjectGuid);
            safetyTableHeaderText = StringsSafety.SafetyNVLPrintReceiversHeading;
            
            // collect additional data for printing
            List<List<string>> listForPrinting = null;
            listForPrinting = _networkConfiguration.ListForPrinting;

            // Label and value lines are joined with one space, e.g. ListIdentFrom 10 and
            // ListIdentTo 20 print as the list ident label followed by "10 - 20".
            return new SafetyNVLSenderPrintPainter(
                _tabSafeConfiguration.Text, // header of safeconfig tabpage
                code.PropertiesForPrinting,
                varObj.DeclarationsForPrinting,
                null,
                _varDeclEditor.PinInfoPrint,
                receivers,
                safetyTableHeaderText,
                _labelSafetyAddr.Text + " " + nvlSender.FSoEAddress.ToString(),
                _labelMaxNumReceivers.Text + @" " + nvlSender.MaxNumberOfReceivers.ToString(),
                _tabStdConfiguration.Text, // header of stdconfig tabpage
                _networkConfiguration.UseDefaultsStateForPrinting,
                listForPrinting,
                _networkConfiguration.TableTitleForPrinting,
                _networkConfiguration.LabelGroupOfListidentsForPrinting + " " + nvlSender.SNVLIdentRange.ToString(),
                _networkConfiguration.LabelListIdentForPrinting + " " + nvlSender.ListIdentFrom + " - " + nvlSender.ListIdentTo,
                Font
                );
        }

        /// <summary>
        /// Implements IEditorBasedFindReplace.UndoableReplace
        /// </summary>
        public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
        {
            bool bSuccess;

            // if variable declaration has focus, call the standard UndoableReplace
            if (_varDeclEditor != null)
            {
                // Only declaration text can be replaced; the text box values are never replaced
                // here. In the online view the call throws instead of returning false.
                if (!ShowOnlineView)
                {
                    bSuccess =
                        _varDeclEditor != null &&
                        ((IEditorBasedFindReplace)_varDeclEditor).UndoableReplace(nPosition, nLength, stReplacement);

                    if (bSuccess)
                        return true;
                }
                else
                {
                    // the editor is read only in online view
                    throw new SafetyException(StringsSafety.SafetyNVLValueNotReplacable);
                }
            }

            // Also reached when the declaration editor rejects the replacement.
            return false;
        }

        // Implementation of IHasAssociatedOnlineHelpTopic

        /// <summary>
        /// Gets the help topic for this editor
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            // No keyword is given; help is located through the URL below instead.
            return null;
        }

        /// <summary>
        /// Gets the url for this editor
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            return OnlineHelpTopics.CTRL_SNVL_SND_EDITOR;
        }

        /// <summary>
        /// Implementation of ISafetyGVLEditor
        /// </summary>
        public IEditorView InterfaceEditorView
        {
            get
            {
                // The declaration editor serves as the interface view for ISafetyGVLEditor users.
                return _varDeclEditor;
            }
        }

        /// Clean up any resources being used.
        protected override void Dispose( bool disposing )
        {
            // Only the components container is disposed here; the hosted editors are left to the
            // base class and control tree.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// The first tab stacks the pin label, the parameter group and the variables panel in rows
        /// 0, 1 and 2; sizes and texts come from the resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SafetyNVLSenderEditor));
            _tabControl = new TabControl();
            _tabSafeConfiguration = new TabPage();
            _tableLayoutPanel1 = new TableLayoutPanel();
            _labelPinInfo = new Label();
            _panelVariables = new Panel();
            _panelConfiguration = new Panel();
            _groupBoxParams = new GroupBox();
            _flowLayoutPanelSafetyParams = new FlowLayoutPanel();
            _labelSafetyAddr = new Label();
            _panelPlaceholderSmall1 = new Panel();
            _panelSafetyAddr = new Panel();
            _maskedTextBoxSafetyAddr = new SafetyUndoableMaskedTextBox();
            _panelPlaceholderBig1 = new Panel();
            _labelMaxNumReceivers = new Label();
            _panelPlaceholderSmall2 = new Panel();
            _panelMaxNumReceivers = new Panel();
            _maskedTextBoxMaxNumReceivers = new SafetyUndoableMaskedTextBox();
            _panelPlaceholderBig2 = new Panel();
            _buttonShowConsumers = new Button();
            _tabStdConfiguration = new TabPage();
            _tabControl.SuspendLayout();
            _tabSafeConfiguration.SuspendLayout();
            _tableLayoutPanel1.SuspendLayout();
            _panelConfiguration.SuspendLayout();
            _groupBoxParams.SuspendLayout();
            _flowLayoutPanelSafetyParams.SuspendLayout();
            _panelSafetyAddr.SuspendLayout();
            _panelMaxNumReceivers.SuspendLayout();
            SuspendLayout();
            // 
            // _tabControl
            // 
            _tabControl.Controls.Add(_tabSafeConfiguration);
            _tabControl.Controls.Add(_tabStdConfiguration);
            resources.ApplyResources(_tabControl, "_tabControl");
            _tabControl.Name = "_tabControl";
            _tabControl.SelectedIndex = 0;
            // 
            // _tabSafeConfiguration
            // 
            _tabSafeConfiguration.Controls.Add(_tableLayoutPanel1);
            resources.ApplyResources(_tabSafeConfiguration, "_tabSafeConfiguration");
            _tabSafeConfiguration.Name = "_tabSafeConfiguration";
            _tabSafeConfiguration.UseVisualStyleBackColor = true;
            // 
            // _tableLayoutPanel1
            // 
            resources.ApplyResources(_tableLayoutPanel1, "_tableLayoutPanel1");
            _tableLayoutPanel1.Controls.Add(_labelPinInfo, 0, 0);
            _tableLayoutPanel1.Controls.Add(_panelVariables, 0, 2);
            _tableLayoutPanel1.Controls.Add(_panelConfiguration, 0, 1);
            _tableLayoutPanel1.Name = "_tableLayoutPanel1";
            // 
            // _labelPinInfo
            // 
            _labelPinInfo.BackColor = SystemColors.Control;
            resources.ApplyResources(_labelPinInfo, "_labelPinInfo");
            _labelPinInfo.Name = "_labelPinInfo";
            // 
            // _panelVariables
            // 
            resources.ApplyResources(_panelVariables, "_panelVariables");
            _panelVariables.Name = "_panelVariables";
            // 
            // _panelConfiguration
            // 
            _panelConfiguration.BackColor = SystemColors.Control;
            _panelConfiguration.Controls.Add(_groupBoxParams);
            resources.ApplyResources(_panelConfiguration, "_panelConfiguration");
            _panelConfiguration.Name = "_panelConfiguration";
            // 
            // _groupBoxParams
            // 
            _groupBoxParams.Controls.Add(_flowLayoutPanelSafetyParams);
            resources.ApplyResources(_groupBoxParams, "_groupBoxParams");
            _groupBoxParams.Name = "_groupBoxParams";
            _groupBoxParams.TabStop = false;
            // 
            // _flowLayoutPanelSafetyParams
            // 
            _flowLayoutPanelSafetyParams.Controls.Add(_labelSafetyAddr);
            _flowLayoutPanelSafetyParams.Controls.Add(_panelPlaceholderSmall1);
            _flowLayoutPanelSafetyParams.Controls.Add(_panelSafetyAddr);
            _flowLayoutPanelSafetyParams.Controls.Add(_panelPlaceholderBig1);
            _flowLayoutPanelSafetyParams.Controls.Add(_labelMaxNumReceivers);
            _flowLayoutPanelSafetyParams.Controls.Add(_panelPlaceholderSmall2);
            _flowLayoutPanelSafetyParams.Controls.Add(_panelMaxNumReceivers);
            _flowLayoutPanelSafetyParams.Controls.Add(_panelPlaceholderBig2);
            _flowLayoutPanelSafetyParams.Controls.Add(_buttonShowConsumers);
            resources.ApplyResources(_flowLayoutPanelSafetyParams, "_flowLayoutPanelSafetyParams");
            _flowLayoutPanelSafetyParams.Name = "_flowLayoutPanelSafetyParams";
            // 
            // _labelSafetyAddr
            // 
            resources.ApplyResources(_labelSafetyAddr, "_labelSafetyAddr");
            _labelSafetyAddr.Name = "_labelSafetyAddr";
            // 
            // _panelPlaceholderSmall1
            // 
            resources.ApplyResources(_panelPlaceholderSmall1, "_panelPlaceholderSmall1");
            _panelPlaceholderSmall1.Name = "_panelPlaceholderSmall1";
            // 
            // _panelSafetyAddr
            // 
            resources.ApplyResources(_panelSafetyAddr, "_panelSafetyAddr");
            _panelSafetyAddr.Controls.Add(_maskedTextBoxSafetyAddr);
            _panelSafetyAddr.Name = "_panelSafetyAddr";
            // 
            // _maskedTextBoxSafetyAddr
            // 
            resources.ApplyResources(_maskedTextBoxSafetyAddr, "_maskedTextBoxSafetyAddr");
            _maskedTextBoxSafetyAddr.Name = "_maskedTextBoxSafetyAddr";
            // 
            // _panelPlaceholderBig1
            // 
            resources.ApplyResources(_panelPlaceholderBig1, "_panelPlaceholderBig1");
            _panelPlaceholderBig1.Name = "_panelPlaceholderBig1";
            // 
            // _labelMaxNumReceivers
            // 
            resources.ApplyResources(_labelMaxNumReceivers, "_labelMaxNumReceivers");
            _labelMaxNumReceivers.Name = "_labelMaxNumReceivers";
            // 
            // _panelPlaceholderSmall2
            // 
            resources.ApplyResources(_panelPlaceholderSmall2, "_panelPlaceholderSmall2");
            _panelPlaceholderSmall2.Name = "_panelPlaceholderSmall2";
            // 
            // _panelMaxNumReceivers
            // 
            resources.ApplyResources(_panelMaxNumReceivers, "_panelMaxNumReceivers");
            _panelMaxNumReceivers.Controls.Add(_maskedTextBoxMaxNumReceivers);
            _panelMaxNumReceivers.Name = "_panelMaxNumReceivers";
            // 
            // _maskedTextBoxMaxNumReceivers
            // 
            resources.ApplyResources(_maskedTextBoxMaxNumReceivers, "_maskedTextBoxMaxNumReceivers");
            _maskedTextBoxMaxNumReceivers.Name = "_maskedTextBoxMaxNumReceivers";
            // 
            // _panelPlaceholderBig2
            // 
            resources.ApplyResources(_panelPlaceholderBig2, "_panelPlaceholderBig2");
            _panelPlaceholderBig2.Name = "_panelPlaceholderBig2";
            // 
            // _buttonShowConsumers
            // 
            resources.ApplyResources(_buttonShowConsumers, "_buttonShowConsumers");
            _buttonShowConsumers.Name = "_buttonShowConsumers";
            _buttonShowConsumers.UseVisualStyleBackColor = true;
            // 
            // _tabStdConfiguration
            // 
            resources.ApplyResources(_tabStdConfiguration, "_tabStdConfiguration");
            _tabStdConfiguration.Name = "_tabStdConfiguration";
            _tabStdConfiguration.UseVisualStyleBackColor = true;
            // 
            // SafetyNVLSenderEditor
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_tabControl);
            Name = "SafetyNVLSenderEditor";
            _tabControl.ResumeLayout(false);
            _tabSafeConfiguration.ResumeLayout(false);
            _tableLayoutPanel1.ResumeLayout(false);
            _panelConfiguration.ResumeLayout(false);
            _groupBoxParams.ResumeLayout(false);
            _flowLayoutPanelSafetyParams.ResumeLayout(false);
            _flowLayoutPanelSafetyParams.PerformLayout();
            _panelSafetyAddr.ResumeLayout(false);
            _panelSafetyAddr.PerformLayout();
            _panelMaxNumReceivers.ResumeLayout(false);
            _panelMaxNumReceivers.PerformLayout();
            ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// InitializeComponent does not assign this container, so the disposal branch in Dispose is
        /// skipped while it is null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Pane2: Options
        private TabControl _tabControl;
        private TabPage _tabSafeConfiguration;
        private TabPage _tabStdConfiguration;
        #endregion
        private Label _labelPinInfo;
        private Panel _panelVariables;
        private TableLayoutPanel _tableLayoutPanel1;
        private Panel _panelConfiguration;
        private GroupBox _groupBoxParams;
        private FlowLayoutPanel _flowLayoutPanelSafetyParams;
        private Label _labelSafetyAddr;
        private Panel _panelSafetyAddr;        
        /// <summary>
        /// Holds FSoEAddress; validated as UInt16 and edited through undoable actions.
        /// </summary>
        private SafetyUndoableMaskedTextBox _maskedTextBoxSafetyAddr;
        private Label _labelMaxNumReceivers;
        private Panel _panelMaxNumReceivers;
        /// <summary>
        /// Holds MaxNumberOfReceivers; validated as uint and limited to the receiver bounds.
        /// </summary>
        private SafetyUndoableMaskedTextBox _maskedTextBoxMaxNumReceivers;
        private Button _buttonShowConsumers;
        /// <summary>
        /// These placeholder panels only add spacing between the entries of the flow layout.
        /// </summary>
        private Panel _panelPlaceholderBig1;
        private Panel _panelPlaceholderBig2;
        private Panel _panelPlaceholderSmall1;
        private Panel _panelPlaceholderSmall2;
    }
}
