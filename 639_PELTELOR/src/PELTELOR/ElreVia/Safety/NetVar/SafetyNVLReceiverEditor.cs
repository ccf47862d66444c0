/*
 * Implements the WinForms editor view for a safety network-variable-list receiver. It shows a
 * safety tab with sender address, sender object version, connection ID and watchdog time above a
 * declaration table, a second tab hosting a SafetyNVLMainPLCConfigurator, and a combobox that
 * links the receiver to a sender object elsewhere in the project. User edits become undoable
 * actions whose Redo calls back into the flag-less InsertEntry, RemoveEntry, ReplaceEntry and
 * ChangeTextBoxContent methods; these change the object from GetObjectToModify and commit it
 * against a cloned snapshot, either at once or once per StartTransaction/EndTransaction pair. Undo
 * and redo arrive through the receiver's change event in OnInterfaceObjectChanged, which diffs the
 * table and resyncs the text boxes. In online view, base-typed entries are registered with the
 * parent safety application's monitoring manager and refreshed on every completed cycle.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyEditor.MonUtil;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.Application;
using PELTELOR.ElreVia.Safety.NetVar;
using PELTELOR.ElreVia.Safety.Test;

namespace PELTELOR.ElreVia.Safety.NetVar
{
    #region SafetyNVLReceiverEditor class

    public class SafetyNVLReceiverEditor : AbstractSafetyOnlineEditor, IHasAssociatedOnlineHelpTopic, ISafetyNVLDeclarationEditor, IEditorBasedFindReplace, IPrintableEx, IHasCustomizedAutoDeclareService, ISafetyGVLEditor, ISafetyPOUEditorExtension
    {
        /// <summary>
        /// Table control supplied by Initialize. Every table operation goes through it, and Reload,
        /// Save and Select throw an internal-error exception while it is still null, so Initialize
        /// must run before any of them.
        /// </summary>
        private TreeTableView _declarationTableView;
 
        /// <summary>
        /// Table model created once by CreateTableModelOnDemand on the first Reload;
        /// OnInterfaceObjectChanged later refills it from a diff rather than creating a new model.
        /// </summary>
        private SafetyNVLEditorTableModel _model = null;
        /// <summary>
        /// Declaration part of the receiver, taken from the read object's Interface on each Reload.
        /// OnHandleCreated reads the selected lines and focused cell stored in it to restore the
        /// table selection.
        /// </summary>
        private ISafetyNVLReceiverDeclObject _varNVLReceiverDeclObject;
        /// <summary>
        /// Clone of the receiver taken by StartTransaction. EndTransaction commits against this
        /// snapshot, so all mutations made inside one transaction end up in a single commit.
        /// </summary>
        private SafetyNVLReceiverObject _receiverObjectAtStartOfTransaction;
        /// <summary>
        /// Monitoring manager of the parent safety application while the online view is monitoring.
        /// StopMonitoring resets it to null, and OnMonitoringCycleCompleted then writes internal
        /// error code 1 into every row.
        /// </summary>
        private SafetyMonitoringManager _monitoringMgr = null;
        /// <summary>
        /// Maps each watched online variable reference to the Id of the table entry it monitors.
        /// The forcing, writing and force-status handlers iterate this map, and StopMonitoring
        /// releases every key in it.
        /// </summary>
        private Dictionary<IOnlineVarRef6, long> _onlineVarRefToEntryId = new Dictionary<IOnlineVarRef6, long>();
        /// <summary>
        /// Reverse of the previous map, keyed by entry Id, so the cycle handler finds a row's
        /// variable reference by direct lookup instead of scanning all references.
        /// </summary>
        private Dictionary<long, IOnlineVarRef6> _onlineVarRefToEntryIdReverseLookup = new Dictionary<long, IOnlineVarRef6>();
        /// <summary>
        /// Maps each online variable reference to the monitoring id returned by RegisterVarRef;
        /// GetMonitoringValue needs this id to fetch the variable's value for a given cycle.
        /// </summary>
        private Dictionary<IOnlineVarRef6, long> _onlineVarRefToUiId = new Dictionary<IOnlineVarRef6, long>();
        /// <summary>
        /// Control on the standard-configuration tab. It was created with _undoMgrPLCPage, and
        /// ChangeTextBoxContent hands it any text box that is not one of this editor's four boxes.
        /// </summary>
        private SafetyNVLMainPLCConfigurator _networkConfiguration;

        private const int LINE_CELL_WIDTH = 67;
        private const int MARGIN = 4;

        /// <summary>
        /// Set by DisableEditorOperations when the parent is online but this editor is not in
        /// online view. While set, both header buttons stay disabled and all columns and editable
        /// boxes are read-only.
        /// </summary>
        private bool _isEditorInDisabledMode = false;
        /// <summary>
        /// PIN text shown in the label and passed to the print painter; UpdatePinInfo sets it to
        /// null when the parent application returns no PIN.
        /// </summary>
        private string _pinInfoPrint = null;
        /// <summary>
        /// True between StartTransaction and EndTransaction. While set, mutations skip their own
        /// consistency check and commit, and only raise _bChangeInTransaction.
        /// </summary>
        private bool _bInTransaction = false;
        /// <summary>
        /// Records that at least one mutation happened in the current transaction, so
        /// EndTransaction commits only when there is a change to commit.
        /// </summary>
        private bool _bChangeInTransaction = false;

        // boundings for sender address
        private const uint TB_NVL_ADDR_OF_SENDER_MIN = 0;
        /// <summary>
        /// Covers the full UInt16 range 0 to 65535; the sender address box itself is read-only and
        /// changed only through undoable actions.
        /// </summary>
        private const uint TB_NVL_ADDR_OF_SENDER_MAX = 65535;

        // boundings for receiver connection ID
        private const uint TB_RECEIVER_CONNID_MIN = 1;
        /// <summary>
        /// Connection IDs must lie in 1 to 65535, so OnConnectIDEdited rejects 0 even though it
        /// parses as a UInt16; entering 0 reports an invalid value and restores the stored ID.
        /// </summary>
        private const uint TB_RECEIVER_CONNID_MAX = 65535;

        // boundings for watchdog time
        private const uint TB_WATCHDOG_TIME_MIN = 1;
        /// <summary>
        /// Watchdog times must lie in 1 to 65534, so OnWatchdogTimeEdited rejects both 0 and 65535,
        /// the only two UInt16 values outside this range.
        /// </summary>
        private const uint TB_WATCHDOG_TIME_MAX = 65534;

        /// <summary>
        /// Handler for the receiver object's change event. GetObjectToModify re-creates and
        /// re-attaches it on every call; a committing Save and OnHandleDestroyed detach it.
        /// </summary>
        private System.EventHandler<SafetyNVLReceiverChangedEventArgs> _ifceh;
        /// <summary>
        /// Logout handler that closes this view; DisableEditorOperations registers it and it
        /// removes itself when it fires.
        /// </summary>
        private AfterApplicationLogoutEventHandler _logoutEvent;
        /// <summary>
        /// Logout handler that only refreshes the buttons; the OnlineState setter registers it in
        /// online view and it removes itself when it fires.
        /// </summary>
        private AfterApplicationLogoutEventHandler _logoutEvent2;

        /// <summary>
        /// Value-column text when monitoring cannot give a value: code 0 is the per-row default and
        /// what remains after a swallowed exception, code 1 means there is no monitoring manager,
        /// code 2 means a named, active entry without a registered reference.
        /// </summary>
        private const String _internalMonitoringError = "Internal error {0}";

        /// <summary>
        /// Wraps the table; its header shows the instance path in online view and is hidden
        /// otherwise.
        /// </summary>
        private InfoBarControl _basePanel = new InfoBarControl();

        /// <summary>
        /// Undo stack of the safety-configuration tab, holding table entry, text box and sender
        /// association actions recorded through PerformAction.
        /// </summary>
        private IUndoManager _undoMgr = APEnvironment.CreateUndoMgrObject();
        /// <summary>
        /// Separate undo stack of the standard-configuration tab, handed to the configurator;
        /// CanExecuteStandardCommand and ExecuteStandardCommand choose between the two stacks by
        /// which tab is active.
        /// </summary>
        private IUndoManager _undoMgrPLCPage = APEnvironment.CreateUndoMgrObject();

        /// <summary>
        /// These three flags are set only by a left press on a row that is already selected and are
        /// checked on release, so a second click on a selected row, not the click that selects it,
        /// opens the scope or type menu or toggles a prepared value. They are always set and
        /// cleared together.
        /// </summary>
        private bool _bLookingForwardForScopeContextMenu = false;
        private bool _bLookingForwardForTypeContextMenu = false;
        private bool _bLookingForwardForInitContextMenu = false;

        /// <summary>
        /// Position of the last find hit, -1 when there is none. GetSelection returns it,
        /// UndoableReplace uses it to rebase offsets, and any tab change resets it.
        /// </summary>
        private long _nFindPos = -1;
        /// <summary>
        /// Length of the last find hit, reset to 0 together with _nFindPos.
        /// </summary>
        private int _nFindLength = 0;

        /// <summary>
        /// Designer component container; Dispose releases it when disposing.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Constructor
        /// </summary>
		public SafetyNVLReceiverEditor()
		{
            // Builds only the designer controls; the table view and the configurator are attached
            // later by Initialize, which has to run before Reload.
            InitializeComponent();
		}

        /// <summary>
        /// Initialize the editor
        /// </summary>
        public void Initialize(TreeTableView declarationTableView)
        {
            // The address and object version boxes are read-only; their values change only through
            // undoable actions such as those recorded by UpdateNVLsByEditor. Only connection ID
            // and watchdog time are typed by the user, and both parse as UInt16.
            _maskedTextBoxSafetyAddrOfSender.ValidatingType = typeof(UInt16);
            _maskedTextBoxSafetyAddrOfSender.ReadOnly = true;
            _maskedTextBoxObjectVersionOfSender.ReadOnly = true;
            _maskedTextBoxReceiverConnectID.ValidatingType = typeof(UInt16);
            _maskedTextBoxWatchdogTime.ValidatingType = typeof(UInt16);
            _maskedTextBoxReceiverConnectID.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            _maskedTextBoxWatchdogTime.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;

            // The same table control is placed in the variables panel and then set as content of
            // the InfoBarControl, which is also added to that panel.
            _declarationTableView = declarationTableView;

            _panelVariables.Controls.Add(_declarationTableView);
            _declarationTableView.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            _declarationTableView.Dock = DockStyle.Fill;
            _declarationTableView.ShowRootLines = false;
            _declarationTableView.OpenEditOnDblClk = true;

            _basePanel.ContentControl = _declarationTableView;
            _basePanel.HeaderVisible = false;
            _basePanel.Dock = DockStyle.Fill;
            _panelVariables.Controls.Add(_basePanel);
            _labelPinInfo.Text = StringsSafety.InWork;
            EditorsCommon.AdaptPinInfoColor(_labelPinInfo);

            // The configurator receives the PLC-page undo manager, so its changes go on a stack
            // separate from the safety tab's.
            _networkConfiguration = new SafetyNVLMainPLCConfigurator(this, _undoMgrPLCPage);
            _tabStdConfiguration.Controls.Add(_networkConfiguration);
            _networkConfiguration.Dock = DockStyle.Fill;
            _networkConfiguration.BackColor = System.Drawing.SystemColors.Control;

            _isEditorInDisabledMode = false;

            // buttons
            _buttonGoto.Image = APEnvironment.SafetyColors.Icons.SafetyIconNetVarReceiver.ToBitmap();
            _buttonGoto.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
        }

        /// <summary>
        /// Commits nvlObj against nvlObjOld, the clone taken before the change. A failure is shown
        /// as an error made of the exception message followed by a text asking for a manual check,
        /// and is not rethrown, so callers carry on normally.
        /// </summary>
        public static void DoCommitObjectChange( ISafetyNVLReceiverObject nvlObj, ISafetyNVLReceiverObject nvlObjOld)
        {
            try
            {
                nvlObj.CommitObjectChange( nvlObjOld);
            }
            catch (Exception e)
            {
                IMessageService msgSrvice = APEnvironment.Engine.MessageService;
                msgSrvice.Error(e.Message + StringsSafety.ObjOtherCheckManually);                 
            }
        }

        /// <summary>
        /// Changed-handling on interface object (undo/redo)
        /// </summary>
        private void OnInterfaceObjectChanged(Object sender, SafetyNVLReceiverChangedEventArgs e)
        {
            // refresh embedded object!
            Save(!e.ErrorOccured);
            // Save above committed only when the event reports no error; the cached meta object is
            // then dropped, and the next GetObjectToModify call starts from a new base result and
            // attaches the change handler again.
            _metaObjectCache = null;

            // False is passed through to ShowInternalErrorAndCloseEditor if the parent application
            // returns no PIN.
            UpdatePinInfo(false);

            // Widths are saved here and restored after Refill and Compare, so the user's column
            // widths survive the refresh.
            _model.SaveColumnWidths();
            
            // reset model
            List<ISafetyNVLReceiverTableEntry> varDeclOldList = this.GetVarDeclToRead().TableEntries;
            // The current entries of the read object are diffed against those of the event's old
            // embedded object with SafetyNVLDeclEntryComparer, and only the resulting diff items
            // are pushed into the model; if either list is null the model is left as it is.
            List<ISafetyNVLReceiverTableEntry> varDeclNewList = ((ISafetyNVLReceiverDeclObject)e.OldEmbeddedObject).TableEntries;

            if( varDeclOldList != null && varDeclNewList != null)
            {
                var arrayOld = varDeclOldList.ToArray();
                var arrayNew = varDeclNewList.ToArray();
                IDiffItem[] diff = EditorsCommon.DetermineDiff(arrayOld, arrayNew, new SafetyNVLDeclEntryComparer());
                _model.Refill(diff);
            }

            // Runs the tree-table comparison against the old embedded object; the bool result is
            // not used here.
            Compare(e.OldEmbeddedObject);
            _model.RestoreColumnWidths();
            
            // ask for possible update of parent app status
            EditorsCommon.TriggerParentApplicationProjectTreeUpdate(this.GetObjectToRead().Object);

            // restore sender address and object version from undo operation after comboxbox selection
            SafetyNVLReceiverObject senderObjNew = (SafetyNVLReceiverObject)GetObjectToRead().Object;
            // Each of the four boxes is compared field by field between the event's old receiver
            // and the current one. A changed field rewrites the box text and marks it changed; an
            // unchanged one is unmarked and its Modified flag cleared, so the next Leave handler
            // does not take it as a user edit.
            SafetyNVLReceiverObject senderObjOld = (SafetyNVLReceiverObject)e.OldReceiverObject;

            if (senderObjOld.FSoEAddress != senderObjNew.FSoEAddress)
            {
                _maskedTextBoxSafetyAddrOfSender.Text = senderObjNew.FSoEAddress.ToString();
                SafetyNVLHelper.MarkTexteditChanged( ref _maskedTextBoxSafetyAddrOfSender);
            }
            else
            {
                SafetyNVLHelper.MarkTexteditUnchanged( ref _maskedTextBoxSafetyAddrOfSender);
                _maskedTextBoxSafetyAddrOfSender.Modified = false;
            }

            if (senderObjOld.SenderObjectVersion != senderObjNew.SenderObjectVersion)
            {
                _maskedTextBoxObjectVersionOfSender.Text = senderObjNew.SenderObjectVersion;
                SafetyNVLHelper.MarkTexteditChanged( ref _maskedTextBoxObjectVersionOfSender);
            }
            else
            {
                SafetyNVLHelper.MarkTexteditUnchanged( ref _maskedTextBoxObjectVersionOfSender);
                _maskedTextBoxObjectVersionOfSender.Modified = false;
            }

            if (senderObjOld.ConnectionID != senderObjNew.ConnectionID)
            {
                _maskedTextBoxReceiverConnectID.Text = senderObjNew.ConnectionID.ToString();
                SafetyNVLHelper.MarkTexteditChanged( ref _maskedTextBoxReceiverConnectID);
            }
            else
            {
                SafetyNVLHelper.MarkTexteditUnchanged( ref _maskedTextBoxReceiverConnectID);
                _maskedTextBoxReceiverConnectID.Modified = false;
            }

            if (senderObjOld.WatchdogTime != senderObjNew.WatchdogTime)
            {
                _maskedTextBoxWatchdogTime.Text = senderObjNew.WatchdogTime.ToString();
                SafetyNVLHelper.MarkTexteditChanged( ref _maskedTextBoxWatchdogTime);
            }
            else
            {
                SafetyNVLHelper.MarkTexteditUnchanged( ref _maskedTextBoxWatchdogTime);
                _maskedTextBoxWatchdogTime.Modified = false;
            }

            // Re-evaluates the goto and refresh buttons from the current command states.
            EnableDisableButtons();
        }

        #region Overriding methods

        // events
        // ======
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            this.SizeChanged += OnSizeChanged;

            // Fits the columns once the control exists; the OnlineState setter repeats this only
            // when the handle has been created.
            AdjustColumns();

            // textboxes
            _maskedTextBoxSafetyAddrOfSender.Click += OnTextBoxClicked;
            _maskedTextBoxObjectVersionOfSender.Click += OnTextBoxClicked;
            _maskedTextBoxReceiverConnectID.Click += OnTextBoxClicked;
            _maskedTextBoxWatchdogTime.Click += OnTextBoxClicked;

            // Connection ID and watchdog time are committed when focus leaves the box and, through
            // OnTextboxKeyUp, when Enter is released in it.
            _maskedTextBoxReceiverConnectID.Leave += OnConnectIDEdited;
            _maskedTextBoxWatchdogTime.Leave += OnWatchdogTimeEdited;

            _maskedTextBoxReceiverConnectID.KeyUp += OnTextboxKeyUp;
            _maskedTextBoxWatchdogTime.KeyUp += OnTextboxKeyUp;

            // combobox
            _comboBoxSenderList.GotFocus += OnComboboxGotFocus;
            _comboBoxSenderList.SelectionChangeCommitted += OnComboboxSelectionChangeCommitted;

            // buttons
            _buttonGoto.Click += OnButtonGotoClicked;
            _buttonRefresh.Click += OnButtonRefreshClicked;

            // token
            _declarationTableView.MouseUp += OnControlMouseUp;

            // tabs
            _tabControl.SelectedIndexChanged += OnTabIndexChanged;

            // documentation
            _labelPinInfo.TextChanged += OnLabelPinInfoTextChanged;

            // editor
            _declarationTableView.KeyPress += OnDeclarationTableViewKeyPress;
            // The table's MouseUp also carries OnControlMouseUp from above; both handlers run, the
            // first acting on right clicks and OnDeclarationTableViewMouseUp on left clicks.
            _declarationTableView.KeyUp += OnDeclarationTableViewKeyUp;
            _declarationTableView.MouseDown += OnDeclarationTableViewMouseDown;
            _declarationTableView.MouseUp += OnDeclarationTableViewMouseUp;

            // focus/select editor toggles
            foreach (int lineNumber in (_varNVLReceiverDeclObject as SafetyNVLReceiverDeclObject).SelectedLines)
            {
                // Restores the selection saved by OnHandleDestroyed. Line numbers past the current
                // row count are ignored, and the focused cell is restored only for columns 1 to 6.
                if (lineNumber < _declarationTableView.Nodes.Count)
                {
                    _declarationTableView.Nodes[lineNumber].Selected = true;

                    if (lineNumber == (_varNVLReceiverDeclObject as SafetyNVLReceiverDeclObject).FocusedLine)
                    {
                        int column = (_varNVLReceiverDeclObject as SafetyNVLReceiverDeclObject).FocusedColumn;
                        if (0 < column && 7 > column) // without column numbers
                            _declarationTableView.Nodes[lineNumber].Focus(column);
                    }
                }
            }
        }

        /// <summary>
        /// Buttons are re-evaluated on every paint, so they follow the commands' enabled states
        /// without a separate notification.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            EnableDisableButtons();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Once the project handle is invalid, the remaining teardown steps are skipped and
            // InvalidProjectHandleException is swallowed; any other exception propagates.
            try
            {
                base.OnHandleDestroyed(e);

                this.SizeChanged -= OnSizeChanged;

                // Unhooks the change handler so the destroyed view no longer receives the
                // receiver's change notifications.
                SafetyNVLReceiverObject senderObj = (SafetyNVLReceiverObject)GetObjectToRead().Object;
                senderObj.SafetyNVLReceiverChanged -= _ifceh;

                // remove event handlers
                _maskedTextBoxReceiverConnectID.Leave -= OnConnectIDEdited;
                _maskedTextBoxWatchdogTime.Leave -= OnWatchdogTimeEdited;
                _maskedTextBoxSafetyAddrOfSender.Click -= OnTextBoxClicked;
                _maskedTextBoxObjectVersionOfSender.Click -= OnTextBoxClicked;
                _maskedTextBoxReceiverConnectID.Click -= OnTextBoxClicked;
                _maskedTextBoxWatchdogTime.Click -= OnTextBoxClicked;
                _maskedTextBoxReceiverConnectID.KeyUp -= OnTextboxKeyUp;
                _maskedTextBoxWatchdogTime.KeyUp -= OnTextboxKeyUp;

                _comboBoxSenderList.GotFocus -= OnComboboxGotFocus;
                _comboBoxSenderList.SelectionChangeCommitted -= OnComboboxSelectionChangeCommitted;

                _buttonGoto.Click -= OnButtonGotoClicked;
                _buttonRefresh.Click -= OnButtonRefreshClicked;

                _declarationTableView.MouseUp -= OnControlMouseUp;

                _tabControl.SelectedIndexChanged -= OnTabIndexChanged;

                _labelPinInfo.TextChanged -= OnLabelPinInfoTextChanged;

                _declarationTableView.KeyPress -= OnDeclarationTableViewKeyPress;
                _declarationTableView.KeyUp -= OnDeclarationTableViewKeyUp;
                _declarationTableView.MouseDown -= OnDeclarationTableViewMouseDown;
                _declarationTableView.MouseUp -= OnDeclarationTableViewMouseUp;

                // Suspends and releases every watched variable, unhooks the cycle handler and
                // empties the three maps.
                StopMonitoring();

                // save delta
                ISafetyNVLReceiverDeclObject varDeclToMove = GetVarDeclToRead();
                // Stores the selected row indexes and the focused cell in the declaration object
                // so that OnHandleCreated can restore them when the view is created again.
                if (null != varDeclToMove)
                {
                    int[] arrLines = new int[_declarationTableView.SelectedNodes.Count];
                    for (int i = 0; i < arrLines.Length; i++)
                    {
                        arrLines[i] = _declarationTableView.SelectedNodes[i].Index;
                    }
                    (varDeclToMove as SafetyNVLReceiverDeclObject).SelectedLines = arrLines;

                    int nColumnIndex = 0;
                    TreeTableViewNode focusedNode = _declarationTableView.GetFocusedNode(out nColumnIndex);
                    if (null != focusedNode)
                    {
                        (varDeclToMove as SafetyNVLReceiverDeclObject).FocusedLine = focusedNode.Index;
                        (varDeclToMove as SafetyNVLReceiverDeclObject).FocusedColumn = nColumnIndex;
                    }
                }
            }
            catch (InvalidProjectHandleException) { }
        }

        #region Event handler

        private void OnLabelPinInfoTextChanged(Object sender, EventArgs e)
        {
            EditorsCommon.AdaptPinInfoColor(_labelPinInfo);
        }

        /// <summary>
        /// A right release on the table shows the frame's context menu at the click position with
        /// an empty Guid; left clicks are handled by OnDeclarationTableViewMouseUp.
        /// </summary>
        private void OnControlMouseUp(object sender, MouseEventArgs e)
        {
            switch (e.Button)
            {
                case MouseButtons.Right:
                    APEnvironment.Engine.Frame.DisplayContextMenu(new Guid(), null, null, _declarationTableView, new System.Drawing.Point(e.X, e.Y));
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Event: multiple textboxes clicked
        /// </summary>
        private void OnTextBoxClicked(Object obj, EventArgs e)
        {
            // Ends any running cell edit and clears the table selection before focusing the
            // clicked box. A focused box makes EditorSafetyTabActive true, so undo and redo then
            // work on _undoMgr.
            if (null != _declarationTableView.FocusedNode)
            {
                _declarationTableView.FocusedNode.EndEdit(_declarationTableView.FocusedNode.Index, false);
                _declarationTableView.DeselectAll();
            }

            if (obj.Equals(_maskedTextBoxSafetyAddrOfSender))
            {
                _maskedTextBoxSafetyAddrOfSender.Focus();
            }
            else if (obj.Equals(_maskedTextBoxObjectVersionOfSender))
            {
                _maskedTextBoxObjectVersionOfSender.Focus();
            }

            else if (obj.Equals(_maskedTextBoxReceiverConnectID))
            {
                _maskedTextBoxReceiverConnectID.Focus();
            }

            else if (obj.Equals(_maskedTextBoxWatchdogTime))
            {
                _maskedTextBoxWatchdogTime.Focus();
            }
        }

        /// <summary>
        /// Wraps the address change in an undoable text box action whose Redo runs at once; isFirst
        /// and isLast are handed to the action unchanged.
        /// </summary>
        private void PerformUpdateSafetyAddressSender(UInt16 nOldAddress, UInt16 nNewAddress, bool isFirst, bool isLast)
        {
            PerformAction(new ReplaceNVLTextBoxEntryAction(this, _maskedTextBoxSafetyAddrOfSender, nOldAddress.ToString(), nNewAddress.ToString(), isFirst, isLast));
        }

        /// <summary>
        /// Same pattern for the sender object version; the values are strings and are passed
        /// without parsing.
        /// </summary>
        private void PerformUpdateObjectVersionOfSender(string sOldObjectVersion, string sNewObjectVersion, bool isFirst, bool isLast)
        {
            PerformAction(new ReplaceNVLTextBoxEntryAction(this, _maskedTextBoxObjectVersionOfSender, sOldObjectVersion, sNewObjectVersion, isFirst, isLast));
        }

        /// <summary>
        /// The association change goes through NVLReceiverSenderChangeAction, recorded and executed
        /// by PerformAction.
        /// </summary>
        private void PerformUpdateAssSender(Guid guidOldSender, Guid newSender, bool isFirst, bool isLast)
        {
            PerformAction(new NVLReceiverSenderChangeAction(this, guidOldSender, newSender, isFirst, isLast));
        }

        /// <summary>
        /// Event: textbox connectID changed
        /// </summary>
        private void OnConnectIDEdited(Object obj, EventArgs e)
        {
            // Acts only when the box reports a user modification, so a Leave without typing does
            // nothing.
            if (_maskedTextBoxReceiverConnectID.Modified)
            {
                SafetyNVLHelper.MarkTexteditUnchanged( ref _maskedTextBoxReceiverConnectID);

                SafetyNVLReceiverObject senderObj = (SafetyNVLReceiverObject)GetObjectToModify().Object;
                string stOldValue = senderObj.ConnectionID.ToString();

                // When the object cannot be modified, the box is reset to the stored ID and
                // Save(false) runs instead of recording any action.
                if (null == _metaObjectCache || !_metaObjectCache.IsToModify)
                {
                    _maskedTextBoxReceiverConnectID.Text = stOldValue;
                    Save(false);
                    return;
                }

                // check value range
                if (null != _maskedTextBoxSafetyAddrOfSender.ValidateText())
                {
                    // Only text that parses as a UInt16 between 1 and 65535 becomes an undoable
                    // replace action; every other outcome falls through to reporting an invalid
                    // value with the label text, restoring the stored ID and saving without
                    // commit. Both "0" and an empty box end that way.
                    UInt16 nActualValue;
                    if (UInt16.TryParse(_maskedTextBoxReceiverConnectID.Text, out nActualValue)
                        && (nActualValue >= TB_RECEIVER_CONNID_MIN
                        && nActualValue <= TB_RECEIVER_CONNID_MAX))
                    {
                        // The action carries old and new value as strings; ChangeTextBoxContent is
                        // the undo/redo entry point that applies such values to the object.
                        PerformAction(new ReplaceNVLTextBoxEntryAction(this, _maskedTextBoxReceiverConnectID, stOldValue, nActualValue.ToString(), false, false));
                        return;
                    }
                }
                SafetyNVLHelper.ReportInvalidValueError(_maskedTextBoxReceiverConnectID.Text, _labelReceiverConnectID.Text);
                _maskedTextBoxReceiverConnectID.Text = stOldValue;
                Save(false);
            }
        }


        /// <summary>
        /// Event: textbox watchdogtime changed
        /// </summary>
        private void OnWatchdogTimeEdited(Object obj, EventArgs e)
        {
            // Acts only when the box reports a user modification, so a Leave without typing does
            // nothing.
            if (_maskedTextBoxWatchdogTime.Modified)
            {
                SafetyNVLHelper.MarkTexteditUnchanged( ref _maskedTextBoxWatchdogTime);

                SafetyNVLReceiverObject senderObj = (SafetyNVLReceiverObject)GetObjectToModify().Object;
                string stOldValue = senderObj.WatchdogTime.ToString();

                // When the object cannot be modified, the box is reset to the stored watchdog time
                // and Save(false) runs instead of recording any action.
                if (null == _metaObjectCache || !_metaObjectCache.IsToModify)
                {
                    _maskedTextBoxWatchdogTime.Text = stOldValue;
                    Save(false);
                    return;
                }

                // check value range
                if (null != _maskedTextBoxWatchdogTime.ValidateText())
                {
                    // Only text that parses as a UInt16 between 1 and 65534 becomes an undoable
                    // action. For example, "65535" parses but exceeds the maximum and is rejected;
                    // the invalid value is reported, the stored time is restored and the object
                    // saved without commit.
                    UInt16 nActualValue;
                    if (UInt16.TryParse(_maskedTextBoxWatchdogTime.Text, out nActualValue)
                        && nActualValue >= TB_WATCHDOG_TIME_MIN
                        && nActualValue <= TB_WATCHDOG_TIME_MAX)
                    {
                        PerformAction(new ReplaceNVLTextBoxEntryAction(this, _maskedTextBoxWatchdogTime, stOldValue, nActualValue.ToString(), false, false));
                        return;
                    }
                }
                SafetyNVLHelper.ReportInvalidValueError(_maskedTextBoxWatchdogTime.Text, _labelWatchdogTime.Text);
                _maskedTextBoxWatchdogTime.Text = stOldValue;
                Save(false);
            }
        }

        /// <summary>
        /// Event: comboxbox focus
        /// </summary>
        private void OnComboboxGotFocus(Object obj, EventArgs e)
        {
            // update sender list
            UpdateComboboxContent();
        }

        /// <summary>
        /// Update the association in the model
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        private void OnComboboxSelectionChangeCommitted(Object obj, EventArgs e)
        {
            // Acts on a committed choice only. The BindingSource over the dictionary yields
            // KeyValuePair items, so the chosen Guid is the pair's Value; the blank entry and the
            // warning entry both carry Guid.Empty and take the removal branch below.
            if (-1 != _comboBoxSenderList.SelectedIndex
                && _comboBoxSenderList.Items.Count > 0)
            {
                Guid guidAssSender = ((KeyValuePair<string, Guid>)_comboBoxSenderList.SelectedItem).Value;

                if (guidAssSender != Guid.Empty)
                {
                    // A non-empty choice is applied only while the helper still reports the sender
                    // as valid; in either case the combobox is rebuilt afterwards, which reselects
                    // the actual association.
                    bool bIsSenderValid = SafetyNVLHelper.IsAssociatedSenderValid(guidAssSender);

                    if(true == bIsSenderValid)
                    {
                        // update assigned sender
                        SafetyNVLReceiverObject senderObj = (SafetyNVLReceiverObject)GetObjectToModify().Object;

                        if (null == _metaObjectCache || !_metaObjectCache.IsToModify)
                        {
                            Save(false);
                            UpdateComboboxContent();
                            return;
                        }

                        SafetyNVLReceiverObject senderObjSave = (SafetyNVLReceiverObject)senderObj.Clone();
                        SafetyNVLHelper.UpdateSenderNavControl(senderObj.AssociatedSender);

                        try
                        {
                            // The association action and the refresh command run inside one
                            // compound undo action. Command failures are swallowed, and the
                            // finally block ends the compound action only if it is still open.
                            _undoMgr.BeginCompoundAction(String.Empty);

                            PerformUpdateAssSender(senderObj.AssociatedSender, guidAssSender, true, false);

                            try
                            {
                                // update sender and signal information
                                (APEnvironment.Engine.CommandManager as ICommandManager2).ExecuteStandardCommand(SafetyNVLHelper.GUID_REFRESHSNVLSENDERINFORMATION, false);
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                        finally
                        {
                            if (_undoMgr.InCompoundAction)
                            {
                                _undoMgr.EndCompoundAction();
                            }
                        }
                    }

                    UpdateComboboxContent();
                }
                else
                {
                    // update assigned sender
                    SafetyNVLReceiverObject senderObj = (SafetyNVLReceiverObject)GetObjectToModify().Object;

                    if (null == _metaObjectCache || !_metaObjectCache.IsToModify)
                    {
                        Save(false);
                        UpdateComboboxContent();
                        return;
                    }
                    SafetyNVLReceiverObject senderObjSave = (SafetyNVLReceiverObject)senderObj.Clone();

                    // Removing the association invalidates the net variable list identifiers and
                    // assigns the same object back through the setter, then records the change to
                    // Guid.Empty and saves with commit.
                    SafetyNVLHelper.UpdateSenderNavControl(senderObj.AssociatedSender);

                    senderObj.NetVarListIdentifiers.Invalidate();
                    senderObj.NetVarListIdentifiers = senderObj.NetVarListIdentifiers;

                    PerformUpdateAssSender(senderObj.AssociatedSender, Guid.Empty, false, false);
                    Save(true);
                }

                EnableDisableButtons();
            }
        }

        /// <summary>
        /// Choosing the standard tab clears the table selection; every tab change resets the find
        /// position so GetSelection and UndoableReplace do not use a hit from the other tab.
        /// </summary>
        private void OnTabIndexChanged(Object obj, EventArgs e)
        {
            if (_tabControl.SelectedTab == _tabStdConfiguration)
            {
                _declarationTableView.DeselectAll();
            }

            _nFindPos = -1;
            _nFindLength = 0;
        }

        /// <summary>
        /// Both buttons only forward to standard commands; any exception from the command is
        /// swallowed inside the click handler.
        /// </summary>
        private void OnButtonGotoClicked(Object obj, EventArgs e)
        {
            try
            {
                (APEnvironment.Engine.CommandManager as ICommandManager2).ExecuteStandardCommand(SafetyNVLHelper.GUID_GOTOSNVLSENDER, false);
            }
            catch (System.Exception)
            {
            }
        }

        private void OnButtonRefreshClicked(Object obj, EventArgs e)
        {
            try
            {
                (APEnvironment.Engine.CommandManager as ICommandManager2).ExecuteStandardCommand(SafetyNVLHelper.GUID_REFRESHSNVLSENDERINFORMATION, false);
            }
            catch (System.Exception)
            {
            }
        }

        #endregion

        /// <summary>
        /// Change textbox content (undo/redo)
        /// </summary>
        /// <param name="inputTextbox"> target textbox </param>
        /// <param name="inputValue"> forward value </param>
        internal void ChangeTextBoxContent(MaskedTextBox inputTextbox, string inputValue, string errorFallbackValue)
        {
            // Applies a value coming from an undoable text box action. Outside a transaction it
            // checks consistency first and commits each change against a clone taken just before
            // it; inside one it only flags the change. Numeric boxes ignore text that does not
            // parse as UInt16, so "70000" leaves the object untouched. Other boxes go to the
            // network configurator. Any exception is shown and the box reset to
            // errorFallbackValue.
            try
            {
                if(!_bInTransaction)
                    DoConsistencyCheck();

                if (inputTextbox == _maskedTextBoxSafetyAddrOfSender)
                {
                    SafetyNVLReceiverObject senderObj = (SafetyNVLReceiverObject)GetObjectToModify().Object;
                    UInt16 safetyAddr = 0;

                    if (UInt16.TryParse(inputValue, out safetyAddr))
                    {
                        SafetyNVLReceiverObject senderObjOld = (SafetyNVLReceiverObject)senderObj.Clone();
                        senderObj.FSoEAddress = safetyAddr;

                        if (_bInTransaction)
                            _bChangeInTransaction = true;
                        else
                        {
                            DoCommitObjectChange(senderObj, senderObjOld);
                        }
                    }
                }
                else if (inputTextbox == _maskedTextBoxObjectVersionOfSender)
                {
                    SafetyNVLReceiverObject senderObj = (SafetyNVLReceiverObject)GetObjectToModify().Object;
                    SafetyNVLReceiverObject senderObjOld = (SafetyNVLReceiverObject)senderObj.Clone();
                    senderObj.SenderObjectVersion = inputValue;

                    if (_bInTransaction)
                        _bChangeInTransaction = true;
                    else
                    {
                        DoCommitObjectChange(senderObj, senderObjOld);
                    }
                }
                else if (inputTextbox == _maskedTextBoxReceiverConnectID)
                {
                    SafetyNVLReceiverObject senderObj = (SafetyNVLReceiverObject)GetObjectToModify().Object;
                    UInt16 connID = 0;

                    if (UInt16.TryParse(inputValue, out connID))
                    {
                        SafetyNVLReceiverObject senderObjOld = (SafetyNVLReceiverObject)senderObj.Clone();
                        senderObj.ConnectionID = connID;

                        if (_bInTransaction)
                            _bChangeInTransaction = true;
                        else 
                        {
                            DoCommitObjectChange(senderObj, senderObjOld);
                            // Modified is cleared only for the two user-editable boxes and only
                            // after a direct commit, so their next Leave handler finds no pending
                            // edit.
                            _maskedTextBoxReceiverConnectID.Modified = false;
                        }
                    }
                }
                else if (inputTextbox == _maskedTextBoxWatchdogTime)
                {
                    SafetyNVLReceiverObject senderObj = (SafetyNVLReceiverObject)GetObjectToModify().Object;
                    UInt16 watchdogTime = 0;

                    if (UInt16.TryParse(inputValue, out watchdogTime))
                    {
                        SafetyNVLReceiverObject senderObjOld = (SafetyNVLReceiverObject)senderObj.Clone();
                        senderObj.WatchdogTime = watchdogTime;

                        if (_bInTransaction)
                            _bChangeInTransaction = true;
                        else
                        {
                            DoCommitObjectChange(senderObj, senderObjOld);
                            _maskedTextBoxWatchdogTime.Modified = false;
                        }
                    }
                }
                else if (true == _networkConfiguration.ChangeTextBoxContent( inputTextbox, inputValue))
                {
                    return;
                }
            }
            catch (Exception exc)
            {
                IMessageService msgService = APEnvironment.Engine.MessageService;
                msgService.Error(exc.Message);
                inputTextbox.Text = errorFallbackValue;
            }
        }

        #region from NVLReceiverEditorNetworkConfiguration
        /// <summary>
        /// Entry point for network configuration table values; it only forwards to the
        /// configurator.
        /// </summary>
        public void ChangeNetworkConfigTable(int nRow, int nCol, string inputValue)
        {
            _networkConfiguration.ChangeNetworkConfigTable( nRow, nCol, inputValue);
        }
        #endregion

        /// <summary>
        /// Update use-state by editor
        /// </summary>
        /// <param name="guidAssSender"></param>
        internal void UpdateAssSenderByEditor(Guid guidAssSender)
        {
            // Sets the association directly on the modify object, without an undo record or a
            // commit here, then refreshes combobox and buttons.
            SafetyNVLReceiverObject senderObj = (SafetyNVLReceiverObject)GetObjectToModify().Object;
            senderObj.AssociatedSender = guidAssSender;

            UpdateComboboxContent();
            EnableDisableButtons();
        }

        /// <summary>
        /// Update the ComboBox content
        /// </summary>
        private void UpdateComboboxContent()
        {
            // Does nothing without a primary project.
            if (null != APEnvironment.Engine.Projects.PrimaryProject)
            {
                // Builds a name-to-Guid map with a blank entry mapped to Guid.Empty and one entry
                // per sender object in the project whose parent differs from this receiver's
                // parent, keyed by its full name.
                string stWarning = StringsSafety.SafetyNVLSenderReferenceInvalid;
                Dictionary<string, Guid> dict = new Dictionary<string, Guid>();
                dict.Add("", Guid.Empty);

                SafetyNVLReceiverObject senderObj = (SafetyNVLReceiverObject)GetObjectToRead().Object;

                int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                Guid[] arrGuids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
                for (int i = 0; i < arrGuids.Length; i++)
                {
                    IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, arrGuids[i]);
                    if (null != metaObjectStub && typeof(ISafetyNVLSenderObject).IsAssignableFrom(metaObjectStub.ObjectType))
                    {
                        if (metaObjectStub.ParentObjectGuid != senderObj.MetaObject.ParentObjectGuid)
                        {
                            dict.Add(APEnvironment.ObjectMgr.GetFullName(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid), metaObjectStub.ObjectGuid);
                        }   
                    }
                }

                Guid guidAssSender = senderObj.AssociatedSender;
                string stAssSenderObjName = String.Empty;

                // The current association's name is looked up only when the Guid is set and still
                // valid; otherwise the name stays empty.
                if ((guidAssSender != Guid.Empty)
                    && (SafetyNVLHelper.IsAssociatedSenderValid(guidAssSender)))
                {
                    IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, senderObj.AssociatedSender);
                    stAssSenderObjName = APEnvironment.ObjectMgr.GetFullName(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid);
                }

                // Selection rule: the association is selected when its name is in the map with the
                // same Guid; a missing name or a different Guid adds the warning entry with
                // Guid.Empty instead. No association gives ('', Empty), which matches the blank
                // entry; a Guid that no longer validates gives name '' with a non-empty Guid, so
                // the warning appears.
                KeyValuePair<string, Guid> actKeyValue = new KeyValuePair<string, Guid>(stAssSenderObjName, guidAssSender);

                if (dict.Count > 0)
                {
                    // update the namespace and configuration container association table
                    _comboBoxSenderList.DataSource = new BindingSource(dict, null);
                    _comboBoxSenderList.DisplayMember = "Key";
                    _comboBoxSenderList.ValueMember = "Value";

                    if (dict.ContainsKey(actKeyValue.Key))
                    {
                        Guid guidListEntryValue;
                        if (dict.TryGetValue(actKeyValue.Key, out guidListEntryValue))
                        {
                            // IndexOf finds the bound item because KeyValuePair is a struct and
                            // compares equal by key and value.
                            if (guidListEntryValue == actKeyValue.Value)
                                _comboBoxSenderList.SelectedIndex = _comboBoxSenderList.Items.IndexOf(actKeyValue);
                            else
                            {
                                _comboBoxSenderList.SelectedIndex = -1;
                                dict.Add(stWarning, Guid.Empty);
                            }
                        }
                    }
                    else
                    {
                        _comboBoxSenderList.SelectedIndex = -1;
                        dict.Add(stWarning, Guid.Empty);
                    }
                }

                // Rebinding is needed because the warning entry was added to the dictionary after
                // the first binding; it is then selected by value.
                if (-1 == _comboBoxSenderList.SelectedIndex)
                {
                    Dictionary<string, Guid> dictDeleteAssSender = new Dictionary<string, Guid>();
                    KeyValuePair<string, Guid> kvpDeleteAssSender = new KeyValuePair<string, Guid>(stWarning, Guid.Empty);

                    // update the namespace and configuration container association table
                    _comboBoxSenderList.DataSource = new BindingSource(dict, null);
                    _comboBoxSenderList.DisplayMember = "Key";
                    _comboBoxSenderList.ValueMember = "Value";
                    _comboBoxSenderList.SelectedIndex = _comboBoxSenderList.Items.IndexOf(kvpDeleteAssSender);

                    EnableDisableButtons();
                }
            }
        }

        /// <summary>
        /// Textbox KeyUp events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTextboxKeyUp(object sender, KeyEventArgs e)
        {
            // Releasing Enter commits the same way as leaving the box, by calling the Leave
            // handlers directly with empty event args.
            if (e.KeyCode != Keys.Enter)
                return;

            if (sender.Equals(_maskedTextBoxReceiverConnectID))
            {
                OnConnectIDEdited(sender, EventArgs.Empty);
            }
            else if (sender.Equals(_maskedTextBoxWatchdogTime))
            {
                OnWatchdogTimeEdited(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Editor control KeyPress handling
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDeclarationTableViewKeyPress(object sender, KeyPressEventArgs e)
        {
            // Typing an underscore, letter or digit in an editable cell starts an edit seeded with
            // that character. Nothing happens in online view, on rows that are not entry nodes, or
            // in columns the declaration object does not allow editing.
            int columnIndex;
            TreeTableViewNode viewNode = _declarationTableView.GetFocusedNode(out columnIndex);
            ISafetyNVLEditorTableNode treeTableNode = _declarationTableView.GetModelNode(viewNode) as ISafetyNVLEditorTableNode;

            if (null == treeTableNode || ShowOnlineView)
                return;

            if (false == (GetVarDeclToRead() as SafetyNVLReceiverDeclObject).IsEditAllowed((ReceiverColumn)columnIndex))
                return;

            if (('_' == e.KeyChar || Char.IsLetterOrDigit(e.KeyChar)))
            {
                viewNode.BeginEdit(columnIndex, e.KeyChar);
            }
        }

        /// <summary>
        /// Editor control KeyUp handling (cursor movement handling changed for Databinding ( navigation in blocking behavior))
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDeclarationTableViewKeyUp(object sender, KeyEventArgs e)
        {
            // Arrow keys only repair focus that sits on a column outside the visible set; focus on
            // a visible column is left to the control. Offline with column 6 focused, Right gives
            // Next(6) = 5 because 6 is past Last, and Left gives Previous(6) = 4. With no focused
            // row, Right goes to the first row's first visible column and Left to the last row's
            // last.
            if (e.KeyCode != Keys.Left && e.KeyCode != Keys.Right)
            {
                return;
            }

            if (e.KeyCode == Keys.Right)
            {
                int nColumnIndex;
                TreeTableViewNode focusedViewNode=_declarationTableView.GetFocusedNode(out nColumnIndex);

                VisibleColumns vc = new VisibleColumns(ShowOnlineView);

                if (vc.IsVisibleColumn(nColumnIndex))
                    return;

                if (focusedViewNode == null)
                {
                    if (_declarationTableView.Nodes.Count > 0)
                    {
                        FocusSelectAndMakeVisibleKeepingSelection(_declarationTableView.Nodes[0], vc.First);
                    }
                }
                else
                {
                    FocusSelectAndMakeVisibleKeepingSelection(focusedViewNode, vc.Next(nColumnIndex));
                }
            }
            else if (e.KeyCode == Keys.Left)
            {
                int nColumnIndex;
                TreeTableViewNode focusedViewNode = _declarationTableView.GetFocusedNode(out nColumnIndex);

                VisibleColumns vc = new VisibleColumns(ShowOnlineView);

                if (vc.IsVisibleColumn(nColumnIndex))
                    return;

                if (focusedViewNode == null)
                {
                    if (_declarationTableView.Nodes.Count > 0)
                    {
                        FocusSelectAndMakeVisibleKeepingSelection(_declarationTableView.Nodes[_declarationTableView.Nodes.Count - 1], vc.Last);
                    }
                }
                else
                {
                    FocusSelectAndMakeVisibleKeepingSelection(focusedViewNode, vc.Previous( nColumnIndex));
                }
            }
        }

        /// <summary>
        /// Adds the node to the selection without deselecting others, then focuses it and scrolls
        /// the given column into view.
        /// </summary>
        public void FocusSelectAndMakeVisibleKeepingSelection(TreeTableViewNode node, int nColumnIndex)
        {
            node.Selected = true;
            node.Focus(nColumnIndex);
            node.EnsureVisible(nColumnIndex);
        }

        internal bool HasSelectedTableNodes()
        {
            return _declarationTableView.SelectedNodes.Count != 0;
        }

        /// <summary>
        /// Runs the action's Redo immediately and records it only afterwards, so an action whose
        /// Redo throws never reaches the safety tab's undo stack.
        /// </summary>
        private void PerformAction(IUndoableAction action)
        {
            action.Redo();
            _undoMgr.AddAction(action);
        }

        /// <summary>
        /// Ordered list of navigable table columns: 0 to 5 offline and 0 to 7 online, matching the
        /// columns AdjustColumns leaves visible.
        /// </summary>
        private class VisibleColumns
        {
            private List<int> _visibleCols = new List<int>();

            public VisibleColumns(bool bIsOnline)
            {
                _visibleCols.Add(0);
                _visibleCols.Add(1);
                _visibleCols.Add(2);
                _visibleCols.Add(3);
                _visibleCols.Add(4);
                _visibleCols.Add(5);
                if (bIsOnline)
                {
                    _visibleCols.Add(6);
                    _visibleCols.Add(7);
                }
            }

            /// <summary>
            /// Returns the visible column after nCurrentColumn, clamped to Last. The loop finds the
            /// column's own slot or, for an index between entries, the slot before the next larger
            /// one. Offline, Next(3) = 4 and Next(5) = 5; Next(-1) leaves slot 0 and gives 1.
            /// </summary>
            [SuppressMessage("AP.Naming", "AvoidReservedWords")]
            public int Next(int nCurrentColumn)
            {
                int index;
                if (nCurrentColumn >= Last)
                {
                    return Last;
                }
                index = 0;
                for (int i = 0; i < _visibleCols.Count; i++)
                {
                    if (nCurrentColumn == _visibleCols[i])
                    {
                        index = i;
                        break;
                    }

                    if (nCurrentColumn < _visibleCols[i] && nCurrentColumn >= 0)
                    {
                        index = i - 1;
                        break;
                    }
                }

                return _visibleCols[index + 1];
            }

            /// <summary>
            /// Returns the visible column before nCurrentColumn, clamped to First. The slot is the
            /// first entry not smaller than the argument, or the last slot when none is. Offline,
            /// Previous(3) = 2, Previous(0) = 0 and Previous(6) = 4, since no entry reaches 6 and
            /// the last slot 5 is used.
            /// </summary>
            public int Previous(int nCurrentColumn)
            {
                if (nCurrentColumn <= First)
                {
                    return First;
                }

                int index = _visibleCols.Count - 1;
                for (int i = 0; i < _visibleCols.Count; i++)
                {
                    if (nCurrentColumn <= _visibleCols[i])
                    {
                        index = i;
                        break;
                    }
                }

                return _visibleCols[index - 1];
            }

            public int First
            {
                get
                {
                    return _visibleCols[0];
                }
            }

            public int Last
            {
                get
                {
                    return _visibleCols[_visibleCols.Count - 1];
                }
            }

            /// <summary>
            /// Linear membership test against the list built in the constructor.
            /// </summary>
            public bool IsVisibleColumn(int nColumnIndex)
            {
                for (int i = 0; i < _visibleCols.Count; i++)
                {
                    if ( nColumnIndex == _visibleCols[i])
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        #endregion

        #region ISafetyEditor interface

        #region Other methods

        /// <summary>
        /// returns the editor's pane
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public override Control[] Panes
        {
            get { return new Control[] { _declarationTableView }; }
        }


        /// <summary>
        /// Small icon: icon to be used in dock views etc.
        /// </summary>
        public override Icon SmallIcon
        {
            get { return APEnvironment.SafetyColors.Icons.SafetyIconNetVarReceiver; }
        }

        /// <summary>
        /// Large icon
        /// </summary>
        public override Icon LargeIcon
        {
            get { return APEnvironment.SafetyColors.Icons.SafetyIconNetVarReceiver; }
        }

        /// <summary>
        /// In online view only copy and select-all may go on. On the safety tab undo and redo
        /// follow _undoMgr, select-all is always available and copy needs a focused row; on the PLC
        /// tab only undo and redo are offered, from _undoMgrPLCPage. Everything else returns false.
        /// </summary>
        public override bool CanExecuteStandardCommand(Guid commandGuid)
        {
            if (ShowOnlineView && commandGuid != EditorsCommon.GUID_EDITCOPY && commandGuid != EditorsCommon.GUID_EDITSELECTALL)
                return false;

            if (null != _declarationTableView && EditorSafetyTabActive)
            {
                if (commandGuid == EditorsCommon.GUID_EDITUNDO)
                {
                    return _undoMgr.CanUndo;
                }
                else if (commandGuid == EditorsCommon.GUID_EDITREDO)
                {
                    return _undoMgr.CanRedo;
                }
                else if (commandGuid == EditorsCommon.GUID_EDITSELECTALL)
                {
                    return true;
                }
                else if (commandGuid == EditorsCommon.GUID_EDITCOPY)
                {
                    if (null != _declarationTableView.FocusedNode)
                    {
                        return true;
                    }
                }
            }
            else if (EditorPLCTabActive)
            {
                if (commandGuid == EditorsCommon.GUID_EDITUNDO)
                {
                    return _undoMgrPLCPage.CanUndo;
                }
                else if (commandGuid == EditorsCommon.GUID_EDITREDO)
                {
                    return _undoMgrPLCPage.CanRedo;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the same tab tests as CanExecuteStandardCommand; undo and redo re-check
        /// availability before acting.
        /// </summary>
        public override void ExecuteStandardCommand(Guid commandGuid)
        {
            if (null != _declarationTableView && EditorSafetyTabActive)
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
                else if (commandGuid == EditorsCommon.GUID_EDITSELECTALL)
                {
                    // Select-all selects every top-level row and moves focus to a cell of the last
                    // row.
                    foreach (TreeTableViewNode nodeP in _declarationTableView.Nodes)
                    {
                        nodeP.Selected = true;
                    }

                    int focusedColumn = ShowOnlineView ? 7 : 5; // actual or preparedValue
                    if (_declarationTableView.Nodes.Count > 0)
                    {
                        TreeTableViewNode ttvn = _declarationTableView.GetNodeAtRow(_declarationTableView.Nodes.Count - 1);
                        ttvn.Focus(focusedColumn);
                    }
                }
                else if (commandGuid == EditorsCommon.GUID_EDITCOPY)
                {  // copy selected entries to clipboard
                    // Builds a declaration object holding only the selected entries and puts it on
                    // the clipboard as an archive under the format name SafetyNVLReceiverObj and
                    // as tab-separated text. A selected row that is not an entry node aborts the
                    // copy with an internal error.
                    List<ISafetyNVLReceiverTableEntry> entries = new List<ISafetyNVLReceiverTableEntry>();
                    for (int i = 0; i < _declarationTableView.SelectedNodes.Count; i++)
                    {
                        ITreeTableNode treeTableNode = _declarationTableView.GetModelNode(_declarationTableView.SelectedNodes[i]);
                        if (!(treeTableNode is ISafetyNVLEditorTableNode))
                        {
                            throw new SafetyException(StringsSafety.InternalErrorOccured);
                        }
                        ISafetyNVLReceiverTableEntry entry = (treeTableNode as ISafetyNVLEditorTableNode).DeclarationEntry;
                        entries.Add(entry);
                    }
                    SafetyNVLReceiverDeclObject varDeclObjToCopy = new SafetyNVLReceiverDeclObject(GetObjectToRead().Object);
                    varDeclObjToCopy.TableEntries = entries;
                    PutObjectAndTextToClipboard(varDeclObjToCopy, "SafetyNVLReceiverObj", ConvertDeclarationsIntoTextFormat(entries));
                }
            }
            else if (EditorPLCTabActive)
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
        /// Copy both the object and a text to the clipboard
        /// </summary>
        /// <param name="obj"> object to be copied</param>
        /// <param name="stFormat"> objects format (name)</param>
        /// <param name="stText"> text</param>
        private static void PutObjectAndTextToClipboard(object obj, string stFormat, string stText)
        {
            // The object is serialized by the archive writer into a memory stream with Unicode
            // encoding; MemoryStream.GetBuffer still returns the underlying array after Close.
            IArchiveWriter writer = APEnvironment.CreateArchiveWriterObject();
            Debug.Assert(null != writer);

            MemoryStream memStrm = new MemoryStream();
            writer.Initialize(memStrm, System.Text.Encoding.Unicode);

            IArchivable archivableObj = obj as IArchivable;
            Debug.Assert(null != archivableObj);
            writer.Save(archivableObj);
            memStrm.Close();
            byte[] memory = memStrm.GetBuffer();

            // set the clipboard data
            DataObject dataObj = new DataObject();
            // One DataObject carries both the binary archive under stFormat and the plain text;
            // passing true to SetDataObject keeps the data on the clipboard after the application
            // exits.
            dataObj.SetData(stFormat, memory);
            dataObj.SetData(stText);

            // copy the object to the clipboard
            Clipboard.SetDataObject(dataObj, true);
        }


        /// <summary>
        /// Convert the declaration list into the text format.
        /// </summary>
        /// <param name="decl">Declaration list.</param>
        /// <returns>Text in Excel table compatible format.</returns>
        private static string ConvertDeclarationsIntoTextFormat(List<ISafetyNVLReceiverTableEntry> decl)
        {
            // Writes one line per entry with Scope, Name, RemoteName, Type and Comment, each
            // followed by a tab, and joins lines with CR LF without a trailing one. Two entries
            // give "VAR\tx\trx\tBOOL\tc\t\r\nVAR\ty\try\tINT\t\t"; the initial value is not
            // written.
            string stRet = string.Empty;
            for (int i = 0; i < decl.Count; ++i)
            {
                stRet += FormatStringForExcel(decl[i].Scope);
                stRet += FormatStringForExcel(decl[i].Name);
                stRet += FormatStringForExcel(decl[i].RemoteName);
                stRet += FormatStringForExcel(decl[i].Type);
                stRet += FormatStringForExcel(decl[i].Comment);

                if (i != decl.Count - 1)
                {
                    stRet += "\r\n";
                }
            }
            return stRet;
        }

        /// <summary>
        /// Convert the text into the declaration objects.
        /// </summary>
        /// <param name="stText">Text, read from clipboard.</param>
        /// <returns>Entries read from the text.</returns>
        private ISafetyDeclarationTableEntry[] ConvertTextIntoDeclarations(string stText)
        {
            // Parses clipboard text: the trimmed text is split into CR LF lines and each line into
            // tab fields, skipping lines with fewer than three. Fields 0, 1 and 2 fill the first
            // three constructor arguments, field 3 sets the initial value and field 4 the comment.
            // "VAR\tx\tINT\t5" yields an entry with initial value "5" and no comment.
            List<ISafetyDeclarationTableEntry> readEntries = new List<ISafetyDeclarationTableEntry>();
            stText = stText.Trim();
            string[] allEntries = stText.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            foreach (String stEntry in allEntries)
            {
                string[] partsEntry = stEntry.Split(new string[] { "\t" }, StringSplitOptions.None);
                if (partsEntry.Length < 3)
                {
                    continue;
                }
                for (int i = 0; i < partsEntry.Length; ++i)
                {
                    if (partsEntry[i].Contains("\n"))
                    {
                        // Quotes are stripped only from fields containing a line feed, one at each
                        // end, matching FormatStringForExcel, which quotes only such fields.
                        if (partsEntry[i].StartsWith("\"") && partsEntry[i].Length > 1)
                        {
                            partsEntry[i] = partsEntry[i].Substring(1);
                        }
                        if (partsEntry[i].EndsWith("\""))
                        {
                            partsEntry[i] = partsEntry[i].Substring(0, partsEntry[i].Length - 1);
                        }
                    }
                }

                ISafetyDeclarationTableEntry readEntry = new Safety.VarDecl.SafetyDeclarationTableEntry(partsEntry[0], partsEntry[1], partsEntry[2], string.Empty, string.Empty, false);
                if (partsEntry.Length > 3)
                {
                    readEntry.InitialValue = partsEntry[3];
                }
                if (partsEntry.Length > 4)
                {
                    readEntry.Comment = partsEntry[4];
                }

                readEntries.Add(readEntry);
            }
            return readEntries.ToArray();
        }

        /// <summary>
        /// Add the quotes to the content, change the sign of tab.
        /// </summary>
        /// <param name="stText">Text to be formatted.</param>
        /// <returns>Foramtted text.</returns>
        private static string FormatStringForExcel(string stText)
        {
            // Wraps the text in double quotes only when it contains a line feed and always appends
            // a tab: "a\nb" becomes "\"a\nb\"\t" and "abc" becomes "abc\t".
            string stRet = string.Empty;
            if (stText.Contains("\n"))
            {
                stRet += "\"";
            }
            stRet += stText;
            if (stText.Contains("\n"))
            {
                stRet += "\"";
            }
            stRet += "\t";
            return stRet;
        }

        /// <summary>
        /// Is Safety tab active in current editor
        /// </summary>
        public bool EditorSafetyTabActive
        {
            // True when the front view is a SafetyNVLReceiverEditor with the safety tab selected,
            // or when one of the four safety boxes has focus; a focused box therefore routes undo
            // and redo to _undoMgr even when the tab test alone would fail.
            get
            { 
                IEditorView ed = APEnvironment.Engine.Frame.EditorViewInFront;
                if ( (ed is PELTELOR.ElreVia.Safety.NetVar.SafetyNVLReceiverEditor && _tabControl.SelectedTab == _tabSafetyConfiguration) ||
                    _maskedTextBoxSafetyAddrOfSender.Focused || _maskedTextBoxObjectVersionOfSender.Focused || _maskedTextBoxReceiverConnectID.Focused || 
                    _maskedTextBoxWatchdogTime.Focused ) // focused control is in this editor!
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Is PLC tab active in current editor
        /// </summary>
        public bool EditorPLCTabActive
        {
            // True only when the front view is a SafetyNVLReceiverEditor showing the
            // standard-configuration tab.
            get
            {
                IEditorView ed = APEnvironment.Engine.Frame.EditorViewInFront;
                if ((ed is PELTELOR.ElreVia.Safety.NetVar.SafetyNVLReceiverEditor && _tabControl.SelectedTab == _tabStdConfiguration))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Override GetObjectToModify.
        /// </summary>
        /// <returns></returns>
        public override IMetaObject GetObjectToModify()
        {
            // create a copy and add a changed event handler
            IMetaObject metaObj = base.GetObjectToModify();
            // Each call builds a new delegate for OnInterfaceObjectChanged, removes it and adds it
            // again. Delegates compare equal by target and method, so the removal drops the
            // handler from an earlier call and this editor stays subscribed at most once. The
            // method returns _metaObjectCache, not the local result of the base call.
            if (null != _metaObjectCache)
            {
                IObject obj = _metaObjectCache.Object;
                _ifceh = new System.EventHandler<SafetyNVLReceiverChangedEventArgs>(OnInterfaceObjectChanged);
                ((ISafetyNVLReceiverObject)obj).SafetyNVLReceiverChanged -= _ifceh;
                ((ISafetyNVLReceiverObject)obj).SafetyNVLReceiverChanged += _ifceh;
            }

            return _metaObjectCache;
        }

        // create internal model
        // =====================
        private void CreateTableModelOnDemand()
        {
            // The model is created and bound only once; Refill(null) fills it without diff items,
            // whereas OnInterfaceObjectChanged passes a diff.
            if (null == _model)
            {
                // fill table
                _model = new SafetyNVLEditorTableModel(this);
                _declarationTableView.Model = _model;
                _model.Refill(null);
            }
        }

        /// <summary>
        /// Overriding reload method
        /// </summary>
        public override void Reload()
        {
            // Requires Initialize to have run. Clears the cached meta object, builds the model on
            // first use, sets the online mode and editable states before filling combobox and
            // boxes from the read object, asks for the PIN with the throw flag set, and reloads
            // the configurator last with the disabled-mode flag.
            if (null == _declarationTableView)
                throw new SafetyException(StringsSafety.InternalErrorOccured);

            _metaObjectCache = null;

            // setup table control
            // ---------------------
            CreateTableModelOnDemand();

            SafetyNVLReceiverObject senderObj = (SafetyNVLReceiverObject)GetObjectToRead().Object;

            // --- variables ----
            _varNVLReceiverDeclObject = senderObj.Interface;

            _declarationTableView.Dock = DockStyle.Fill;
            _declarationTableView.ShowRootLines = false;

            string message;
            // An object whose name fails the pre-open check stops the reload with a
            // SafetyException carrying the check's message.
            if (!AbstractSafetyCodeObject.CheckObjNamePreOpenEditor(senderObj, out message))
                throw new SafetyException(message);
                
            // online mode
            AdaptOnlineMode();

            SetColumnsAndControlsEditable();

            UpdateComboboxContent();

            _maskedTextBoxSafetyAddrOfSender.Text = senderObj.FSoEAddress.ToString();
            _maskedTextBoxObjectVersionOfSender.Text = senderObj.SenderObjectVersion;
            _maskedTextBoxReceiverConnectID.Text = senderObj.ConnectionID.ToString();
            _maskedTextBoxWatchdogTime.Text = senderObj.WatchdogTime.ToString();

            UpdatePinInfo(true);
            EditorsCommon.AdaptPinInfoColor(_labelPinInfo);

            _networkConfiguration.Reload( _isEditorInDisabledMode);
        }

        private void OnSizeChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Auto-fits columns 0 to 5. Columns 6 and 7, the monitored and prepared values, are fitted
        /// in online view and otherwise collapsed to width 0, which is why keyboard navigation
        /// skips them offline.
        /// </summary>
        internal void AdjustColumns()
        {
            _declarationTableView.AdjustColumnWidth(0, true);
            _declarationTableView.AdjustColumnWidth(1, true);
            _declarationTableView.AdjustColumnWidth(4, true);
            _declarationTableView.AdjustColumnWidth(3, true);
            _declarationTableView.AdjustColumnWidth(2, true);
            _declarationTableView.AdjustColumnWidth(5, true);
            if (ShowOnlineView)
            {
                _declarationTableView.AdjustColumnWidth(6, true);
                _declarationTableView.AdjustColumnWidth(7, true);
            }
            else
            {
                // hide online columns
                _declarationTableView.Columns[6].Width = 0;
                _declarationTableView.Columns[7].Width = 0;
            }
        }

        /// <summary>
        /// Set visibility, editability and read-only states of various controls
        /// </summary>
        private void SetColumnsAndControlsEditable()
        {
            // Editing is possible only offline and outside disabled mode. In that state each
            // column the declaration object allows is made editable; otherwise all eight columns,
            // the combobox and the two user-editable boxes are locked. The configurator receives
            // only the disabled flag, not the online state.
            bool bEditState = !ShowOnlineView && !_isEditorInDisabledMode;

            if ( null != _model)
            {
                for (int i = 0; i <= 7; i++)
                {
                    if (bEditState)
                    {
                        if ((GetVarDeclToRead() as SafetyNVLReceiverDeclObject).IsEditAllowed((ReceiverColumn)i))
                            _declarationTableView.SetColumnEditable(i, true);
                    }
                    else
                    {
                        _declarationTableView.SetColumnEditable(i, false);
                    }
                }
            }
            
            if (bEditState)
            {
                _comboBoxSenderList.Enabled = true;
                _maskedTextBoxReceiverConnectID.ReadOnly = false;
                _maskedTextBoxWatchdogTime.ReadOnly = false;
            }
            else
            {
                _comboBoxSenderList.Enabled = false;
                _maskedTextBoxReceiverConnectID.ReadOnly = true;
                _maskedTextBoxWatchdogTime.ReadOnly = true;
            }

            _networkConfiguration.AdaptOnlineMode( _isEditorInDisabledMode);
            EnableDisableButtons();
        }

        /// <summary>
        /// buttons state on/off
        /// </summary>
        private void EnableDisableButtons()
        {
            // Disabled mode turns both buttons off. Otherwise refresh is off in online view and
            // follows its command's Enabled state offline, while goto always follows its command.
            if (_isEditorInDisabledMode)
            {
                _buttonRefresh.Enabled = false;
                _buttonGoto.Enabled = false;
            }
            else
            {
                if (ShowOnlineView)
                {
                    _buttonRefresh.Enabled = false;
                }
                else
                {
                    _buttonRefresh.Enabled = APEnvironment.Engine.CommandManager.GetCommand(SafetyNVLHelper.GUID_REFRESHSNVLSENDERINFORMATION).Enabled;
                }
                _buttonGoto.Enabled = APEnvironment.Engine.CommandManager.GetCommand(SafetyNVLHelper.GUID_GOTOSNVLSENDER).Enabled;
            }
        }

        /// <summary>
        /// Disable the editor operations because the editor is in offline mode
        /// </summary> 
        private void DisableEditorOperations()
        {
            // Locks the whole editor. When this object's parent is a safety application with an
            // online application, its logout event is hooked so the view closes after logout; the
            // handler is removed before it is added, so repeated calls keep one subscription.
            _isEditorInDisabledMode = true;
            _groupBoxEditorHead.Enabled = false;
            _groupBoxSafetyConnection.Enabled = false;

            // variables
            _declarationTableView.Enabled = false;
            _declarationTableView.ReadOnly = true;
            _networkConfiguration.Enabled = false;

            if (null != APEnvironment.Engine.Projects.PrimaryProject)
            {
                // close the editor when the parent application logs out
                IMetaObject thisMetaObject = this.GetObjectToRead();
                int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                IMetaObject appMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, thisMetaObject.ParentObjectGuid);

                ISafetyApplicationObject appObj = appMetaObject.Object as ISafetyApplicationObject;
                if (null != appObj)
                {
                    IOnlineApplication onlineApp = APEnvironment.OnlineMgr.GetApplication(thisMetaObject.ParentObjectGuid);
                    if (null != onlineApp)
                    {
                        _logoutEvent = new AfterApplicationLogoutEventHandler(CloseEditOfflineEditor);
                        onlineApp.AfterApplicationLogout -= _logoutEvent;
                        onlineApp.AfterApplicationLogout += _logoutEvent;
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribes itself before closing the view, so the online application no longer holds a
        /// reference to this editor through the event.
        /// </summary>
        private void CloseEditOfflineEditor(object sender, OnlineEventArgs e)
        {
            IOnlineApplication onlineApp = sender as IOnlineApplication;

            if (null != onlineApp)
            {
                onlineApp.AfterApplicationLogout -= _logoutEvent;
            }

            APEnvironment.Engine.Frame.CloseView(this);
        }

        /// <summary>
        /// Online-view counterpart: unsubscribes itself on logout and re-evaluates the buttons
        /// instead of closing the view.
        /// </summary>
        private void RefreshButtonsAtferGoingOffline(object sender, OnlineEventArgs e)
        {
            IOnlineApplication onlineApp = sender as IOnlineApplication;

            if (null != onlineApp)
            {
                onlineApp.AfterApplicationLogout -= _logoutEvent2;
            }

            EnableDisableButtons();
        }

        /// <summary>
        /// Updates PIN information
        /// </summary>
        public override void UpdatePinInfo(bool bThrowException)
        {
            // Name, version and content CRC are read only from an AbstractSafetyCodeObject;
            // otherwise empty strings and 0 are passed. The parent safety application turns them
            // into the PIN; a null PIN clears the print text and goes to
            // ShowInternalErrorAndCloseEditor with the throw flag, a valid one updates label and
            // print text.
            IObject safetyNVLObj = GetObjectToRead().Object;
            string objectName = String.Empty;
            string objectVersion = String.Empty;
            uint objectCrc = 0;

            if (safetyNVLObj is AbstractSafetyCodeObject)
            {
                objectName = ((AbstractSafetyCodeObject)safetyNVLObj).ObjectName;
                objectVersion = ((AbstractSafetyCodeObject)safetyNVLObj).ObjectVersion;
                objectCrc = ((AbstractSafetyCodeObject)safetyNVLObj).ContentCRC;
            }

            SafetyApplicationObject safetyApp = ObjectsCommon.FindParentSafetyAppObject(safetyNVLObj);
            string stPIN = safetyApp.GetObjectPinString(objectName, objectVersion, objectCrc);

            if (stPIN == null)
            {
                PinInfoPrint = null;
                EditorsCommon.ShowInternalErrorAndCloseEditor(objectName, bThrowException);
            }
            else
            {
                PinInfoPrint = stPIN;
                _labelPinInfo.Text = stPIN;
            }
        }

        /// <summary>
        /// Saves all changes
        /// </summary>
		public override void Save(bool bCommit)
        {
            // now save it
            if (null == _declarationTableView)
                throw new SafetyException(StringsSafety.InternalErrorOccured);

            // save base class
            base.Save(bCommit);

            // After a committing save the change handler is detached from the cached object;
            // GetObjectToModify attaches it again on the next modification.
            if (bCommit && _metaObjectCache != null)
                ((ISafetyNVLReceiverObject)_metaObjectCache.Object).SafetyNVLReceiverChanged -= _ifceh;
        }

        #endregion

        #endregion

        #region Misceleanous methods

        /// <summary>
        /// Returns the declaration part only when the modify object exists, holds a receiver object
        /// and the object manager reports it as modifiable; otherwise null, on which the flag-less
        /// InsertEntry, RemoveEntry and ReplaceEntry change nothing.
        /// </summary>
        public ISafetyNVLReceiverDeclObject GetVarDeclToModify()
        {
            IMetaObject metaObj = this.GetObjectToModify();
            if (metaObj == null || !(typeof(ISafetyNVLReceiverObject).IsAssignableFrom(metaObj.Object.GetType())) || (!APEnvironment.ObjectMgr.IsObjectToModify(metaObj)))
                return null;

            return ((ISafetyNVLReceiverObject)metaObj.Object).Interface;
        }

        /// <summary>
        /// Same type check on the read object, without the modifiability test.
        /// </summary>
        public ISafetyNVLReceiverDeclObject GetVarDeclToRead()
        {
            IMetaObject metaObj = this.GetObjectToRead();
            if (metaObj == null || !(typeof(ISafetyNVLReceiverObject).IsAssignableFrom(metaObj.Object.GetType())))
                return null;

            return ((ISafetyNVLReceiverObject)metaObj.Object).Interface;
        }

        public override OnlineUI.OnlineState OnlineState
        {
            get
            {
                return _onlineState;
            }
            set
            {
                // Stores the state in the base class, then re-runs AdaptOnlineMode and
                // AdjustColumns only if the handle exists. With an instance path in online view
                // the header shows the path and a logout hook refreshes the buttons; otherwise the
                // header is hidden and, if the parent is online, the editor switches to disabled
                // mode. Editable states are updated last in both cases.
                base.OnlineState = value;
                if (IsHandleCreated)
                {
                    AdaptOnlineMode();
                    AdjustColumns();
                }

                if (value.InstancePath != null && ShowOnlineView)
                {
                    _basePanel.HeaderText = value.InstancePath;
                    _basePanel.HeaderVisible = true;

                    // refresh the buttons when the parent application logs out
                    if (null != APEnvironment.Engine.Projects.PrimaryProject)
                    {
                        IMetaObject thisMetaObject = this.GetObjectToRead();
                        int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                        IMetaObject appMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, thisMetaObject.ParentObjectGuid);

                        ISafetyApplicationObject appObj = appMetaObject.Object as ISafetyApplicationObject;
                        if (null != appObj)
                        {
                            IOnlineApplication onlineApp = APEnvironment.OnlineMgr.GetApplication(thisMetaObject.ParentObjectGuid);
                            if (null != onlineApp)
                            {
                                _logoutEvent2 = new AfterApplicationLogoutEventHandler(RefreshButtonsAtferGoingOffline);
                                onlineApp.AfterApplicationLogout -= _logoutEvent2;
                                onlineApp.AfterApplicationLogout += _logoutEvent2;
                            }
                        }
                    }
                }
                else
                {
                    _basePanel.HeaderVisible = false;

                    if (SafetyNVLHelper.IsParentOnline(ObjectGuid))
                    {
                        DisableEditorOperations();
                    }
                }

                SetColumnsAndControlsEditable();
            }
        }

        private void AdaptOnlineMode()
        {
            ISafetyNVLReceiverDeclObject varDeclObj = GetVarDeclToRead();
            Debug.Assert(null != varDeclObj);
            List<ISafetyNVLEditorTableNode> nodes = GetTableNodes();
            Debug.Assert(null != nodes);

            // Offline, monitoring is stopped and every row's prepared value is cleared.
            if (!ShowOnlineView)
            {
                StopMonitoring();

                // reset all prepared values
                for (int i = 0; i < nodes.Count; ++i)
                {
                    nodes[i].PreparedValue = string.Empty;
                }
            }
            else
            {
                // Online monitoring needs a parent safety application with a monitoring manager;
                // without one no variable is registered.
                IObject objectToRead = this.GetObjectToRead().Object;
                SafetyApplicationObject safetyApp = ObjectsCommon.FindParentSafetyAppObject(objectToRead);
                if (null != safetyApp && safetyApp.MonitoringManager != null)
                {
                    // Registrations left from an earlier online pass are suspended, released and
                    // forgotten before new ones are made.
                    if (_onlineVarRefToEntryId.Count > 0 || _onlineVarRefToEntryIdReverseLookup.Count > 0 || _onlineVarRefToUiId.Count > 0)
                    {
                        ClearOldMonitoringVariables();
                        ClearOldMonitoringDicts();
                    }

                    _monitoringMgr = safetyApp.MonitoringManager;

                    // The cycle handler is removed first and added back only when there are rows,
                    // so repeated calls keep at most one subscription and an empty table gets
                    // none; delegate equality lets the new instance remove the old one.
                    safetyApp.CycleCompleted -= new MonitoringCycleCompletedEventHandler(OnMonitoringCycleCompleted);
                    if (nodes.Count > 0)
                    {
                        safetyApp.CycleCompleted += new MonitoringCycleCompletedEventHandler(OnMonitoringCycleCompleted);
                    }

                    for (int i = 0; i < nodes.Count; ++i)
                    {
                        // Only base-typed entries that are not commented out and have a name are
                        // watched.
                        if (SafetyTypes.IsBaseType(nodes[i].DeclarationEntry.Type))
                        {
                            if (_onlineState.InstancePath != null)
                            {
                                if (!nodes[i].DeclarationEntry.OutCommented && !String.IsNullOrEmpty(nodes[i].DeclarationEntry.Name))
                                {
                                    IMetaObject senderMetaObject = GetObjectToRead();
                                    // The variable path is the instance path with the object's
                                    // name cut from its end and the entry name appended: instance
                                    // path "App.RecvList", object name "RecvList" and entry "xIn"
                                    // give "App.xIn".
                                    string stInstancePath = _onlineState.InstancePath.Substring(0, _onlineState.InstancePath.Length - senderMetaObject.Name.Length) + nodes[i].DeclarationEntry.Name;

                                    IVarRef vr = APEnvironment.LanguageModelMgr.GetVarReference(stInstancePath);
                                    if (null != vr)
                                    {
                                        long monitoringId = -1;
                                        // A row is mapped only when registration returned an id
                                        // other than -1 and a watch could be created; otherwise it
                                        // stays unmapped and the cycle handler shows internal
                                        // error code 2 for it.
                                        _monitoringMgr.RegisterVarRef(vr.AddressInfo, out monitoringId);

                                        IOnlineVarRef6 onlineVarRef = APEnvironment.OnlineMgr.CreateWatch(vr) as IOnlineVarRef6;
                                        if (null != onlineVarRef && monitoringId != -1)
                                        {
                                            // resume monitoring for online varible reference
                                            onlineVarRef.ResumeMonitoring();

                                            _onlineVarRefToEntryId[onlineVarRef] = nodes[i].Entry.Id;
                                            _onlineVarRefToEntryIdReverseLookup[nodes[i].Entry.Id] = onlineVarRef;
                                            _onlineVarRefToUiId[onlineVarRef] = monitoringId;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Forcing and writing events of the online application clear prepared values; each
                // handler is removed before it is added, so repeated calls subscribe once.
                IOnlineApplication6 onlApp = APEnvironment.OnlineMgr.GetApplication(_onlineState.OnlineApplication) as IOnlineApplication6;
                if (null != onlApp)
                {
                    onlApp.OnForcingVariables -= OnForcingClearPreparedValue;
                    onlApp.OnForcingVariables += OnForcingClearPreparedValue;
                    onlApp.OnWritingVariables -= OnWritingClearPreparedValue;
                    onlApp.OnWritingVariables += OnWritingClearPreparedValue;
                }
            }
        }

        /// <summary>
        /// Stops monitoring
        /// </summary>
        private void StopMonitoring()
        {
            // Suspends and releases all watches, unhooks the cycle handler from the parent safety
            // application when there is one, then empties the three maps and drops the manager.
            ClearOldMonitoringVariables();

            IMetaObject metaObj = GetObjectToRead();
            if (null != metaObj)
            {
                SafetyApplicationObject safetyApp = ObjectsCommon.FindParentSafetyAppObject(metaObj.Object);
                if (null != safetyApp)
                {
                    safetyApp.CycleCompleted -= new MonitoringCycleCompletedEventHandler(OnMonitoringCycleCompleted);
                }
            }

            ClearOldMonitoringDicts();
            _monitoringMgr = null;
        }

        /// <summary>
        /// Suspends every reference found in any of the three maps and releases those keyed in
        /// _onlineVarRefToEntryId; the maps are emptied separately by ClearOldMonitoringDicts,
        /// which callers run afterwards.
        /// </summary>
        private void ClearOldMonitoringVariables()
        {
            // stop monitoring
            foreach (IOnlineVarRef6 onlineVarRef in _onlineVarRefToUiId.Keys)
            {
                ((IOnlineVarRef)onlineVarRef).SuspendMonitoring();
            }
            foreach (IOnlineVarRef6 onlineVarRef in _onlineVarRefToEntryIdReverseLookup.Values)
            {
                ((IOnlineVarRef)onlineVarRef).SuspendMonitoring();
            }

            // release online var refs
            foreach (IOnlineVarRef6 onlineVarRef in _onlineVarRefToEntryId.Keys)
            {
                ((IOnlineVarRef)onlineVarRef).SuspendMonitoring();
                ((IOnlineVarRef)onlineVarRef).Release();
            }
        }

        private void ClearOldMonitoringDicts()
        {
            _onlineVarRefToEntryId.Clear();
            _onlineVarRefToEntryIdReverseLookup.Clear();
            _onlineVarRefToUiId.Clear();
        }

        /// <summary>
        /// Shared converter that renders monitored values as IEC literal text in decimal display
        /// mode; it is created once for all editor instances.
        /// </summary>
        private static IConverterToIEC s_converter = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);

        private void OnMonitoringCycleCompleted(object sender, MonitoringCycleCompletedEventArgs e)
        {
            // this is set by the TestManipulationManager
            bool bManipulate = false;

            // A test manipulation manager can switch the whole cycle into manipulation mode, in
            // which every row shows "#####"; it receives false and returns the flag as a bool.
            if (TestHelper.DataManipulationManager != null)
            {
                Object oRet = false;
                oRet = TestHelper.DataManipulationManager.ManipulateIncomingObject(oRet, "VarDeclMonValue");
                bool bTmpRet = (bool)oRet;
                if (bTmpRet)
                {
                    bManipulate = true;
                }
            }

            List<ISafetyNVLEditorTableNode> nodes = GetTableNodes();
            Object objValue = null;
            for (int i = 0; i < nodes.Count; i++)
            {
                ISafetyNVLEditorTableNode node = nodes[i];
                try
                {
                    // Each row starts with error code 0; every later assignment is the last step
                    // of its branch, so an exception swallowed below leaves exactly that text in
                    // column 6.
                    objValue = string.Format(_internalMonitoringError, 0);
                    if (!bManipulate)
                    {
                        if (null != _monitoringMgr)
                        {
                            ISafetyNVLReceiverTableEntry tableEntry = node.DeclarationEntry;

                            IOnlineVarRef6 onlineVarRef = null;
                            // Rows without a registered reference show nothing when commented out
                            // or unnamed, and error code 2 otherwise.
                            if (_onlineVarRefToEntryIdReverseLookup.ContainsKey(tableEntry.Id))
                            {
                                onlineVarRef = _onlineVarRefToEntryIdReverseLookup[tableEntry.Id];
                            }

                            if (null != onlineVarRef)
                            {
                                IMonitoringExpression3 monExpr3 = onlineVarRef.GetMonitoringExpression();
                                ISafetyMonitoringTag monTagErrorCode = monExpr3.GetMonitoringExpressionTag(AppCommon.MONITORINGVALUETAG) as ISafetyMonitoringTag;

                                // With a value tag the manager returns this cycle's value for the
                                // row's monitoring id; the placeholder text is passed through
                                // unchanged, anything else is converted with the expression's type
                                // class. Without a tag the placeholder is shown.
                                if (null != monTagErrorCode)
                                {
                                    long monitoringId = _onlineVarRefToUiId[onlineVarRef];
                                    Object monitoringErrorCode = _monitoringMgr.GetMonitoringValue(monitoringId, e.CurrentCycle, monTagErrorCode, monExpr3.VarRef.AddressInfo);

                                    if (MonitoringUtil.PlaceHolder == monitoringErrorCode.ToString())
                                    {
                                        objValue = MonitoringUtil.PlaceHolder;
                                    }
                                    else
                                    {
                                        objValue = s_converter.GetLiteralText(monitoringErrorCode, onlineVarRef.Expression.Type.Class);
                                    }
                                }
                                else
                                {
                                    objValue = MonitoringUtil.PlaceHolder;
                                }
                            }
                            else
                            {
                                if (tableEntry.OutCommented || String.IsNullOrEmpty(tableEntry.Name))
                                    objValue = string.Empty;
                                else
                                    objValue = string.Format(_internalMonitoringError, 2);
                            }
                        }
                        else
                        {
                            objValue = string.Format(_internalMonitoringError, 1);
                        }
                    }
                    else
                    {
                        objValue = "#####";
                    }
                }
                catch (Exception)
                {
                }
                node.SetValue(6, objValue);
            }

            CheckForceStatus();
        }


        #region MonitoringValue/Force/Write Settings

        /// <summary>
        /// Gets the node for a given entry id
        /// </summary>
        /// <param name="nEntryId"></param>
        /// <returns></returns>
        private ISafetyNVLEditorTableNode DeclNodeFromEntryId(long nEntryId)
        {
            // Linear scan of the top-level rows; returns null when no row carries the Id.
            for (int indexNodes = 0; indexNodes < _declarationTableView.Nodes.Count; ++indexNodes)
            {
                ISafetyNVLEditorTableNode treeTableNode = (ISafetyNVLEditorTableNode)_declarationTableView.GetModelNode(_declarationTableView.Nodes[indexNodes]);

                if (treeTableNode.Entry.Id == nEntryId)
                {
                    return treeTableNode;
                }
            }

            return null;
        }

        /// <summary>
        /// After forcing, column 7 is cleared for every watched row that is now forced or has no
        /// prepared value; rows whose prepared value remains keep their text.
        /// </summary>
        private void OnForcingClearPreparedValue(object sender, OnlineEventArgs e)
        {
            foreach (KeyValuePair<IOnlineVarRef6, long> kvp in _onlineVarRefToEntryId)
            {
                if (kvp.Key.Forced)
                {
                    ISafetyNVLEditorTableNode node = DeclNodeFromEntryId(kvp.Value);
                    if (node != null)
                    {
                        node.SetValue(7, string.Empty);
                    }
                }
                else if (null == kvp.Key.PreparedValue)
                {
                    ISafetyNVLEditorTableNode node = DeclNodeFromEntryId(kvp.Value);
                    if (node != null)
                    {
                        node.SetValue(7, string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// After writing, column 7 is cleared for every watched row whose prepared value is now
        /// null.
        /// </summary>
        private void OnWritingClearPreparedValue(object sender, OnlineEventArgs e)
        {
            foreach (KeyValuePair<IOnlineVarRef6, long> kvp in _onlineVarRefToEntryId)
            {
                if (null == kvp.Key.PreparedValue)
                {
                    ISafetyNVLEditorTableNode node = DeclNodeFromEntryId(kvp.Value);
                    if (node != null)
                    {
                        node.SetValue(7, string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Copies each reference's Forced flag to its row; for the Unforce and UnforceAndRestore
        /// prepared values, the matching localized text in angle brackets is written into column 7.
        /// Other prepared values leave column 7 as it is.
        /// </summary>
        private void CheckForceStatus()
        {
            foreach (KeyValuePair<IOnlineVarRef6, long> kvp in _onlineVarRefToEntryId)
            {
                ISafetyNVLEditorTableNode node = GetTableNode(kvp.Value);
                if (null != node)
                {
                    node.Forced = kvp.Key.Forced;
                }

                string stForced = string.Empty;
                if (kvp.Key.PreparedValue == PreparedValues.Unforce)
                {
                    stForced = "<" + StringsSafety.Unforce + ">";
                }
                else if (kvp.Key.PreparedValue == PreparedValues.UnforceAndRestore)
                {
                    stForced = "<" + StringsSafety.UnforceAndRestore + ">";
                }

                if (string.Empty != stForced)
                {
                    long nEntryId = _onlineVarRefToEntryId[kvp.Key];
                    ISafetyNVLEditorTableNode varDecl = DeclNodeFromEntryId(nEntryId);
                    if (null != varDecl)
                    {
                        varDecl.SetValue(7, stForced);
                    }
                }
            }
        }

        /// <summary>
        /// Is called when the prepared value should be set
        /// </summary>
        private void PreparedValueColumnClicked(TreeTableViewNode viewNode)
        {
            // Online only. The row's reference is found by scanning the map for its entry Id; rows
            // without one are ignored, and references not in state Ok get an information message.
            if (false == ShowOnlineView)
            {
                return;
            }

            ISafetyNVLEditorTableNode node = (ISafetyNVLEditorTableNode)_declarationTableView.GetModelNode(viewNode);

            IOnlineVarRef varRef = null;
            foreach (KeyValuePair<IOnlineVarRef6, long> kvp in _onlineVarRefToEntryId)
            {
                if (kvp.Value == node.DeclarationEntry.Id)
                {
                    varRef = kvp.Key;
                }
            }

            if (null == varRef)
            {
                return;
            }

            if (varRef.State != VarRefState.Ok)
            {
                APEnvironment.Engine.MessageService.Information(StringsSafety.NWLErrCouldNotForceInvalid);
                return;
            }

            string stType = node.DeclarationEntry.Type;
            // Unforced BOOL and SAFEBOOL rows cycle their prepared value on each click: none,
            // TRUE, FALSE, none again, with column 7 showing TRUE, FALSE or nothing. Forced
            // booleans and all other types open the force value dialog instead.
            if (SafetyTypes.stBOOL == stType || SafetyTypes.stSAFEBOOL == stType)
            {
                if (varRef.Forced)
                {
                    InvokeForceDialog(varRef, stType, node);
                    return;
                }
                else
                {
                    if (null == varRef.PreparedValue)
                    {
                        varRef.PreparedValue = true;
                        node.SetValue(7, "TRUE");
                    }
                    else if (varRef.PreparedValue is bool && ((bool)varRef.PreparedValue))
                    {
                        varRef.PreparedValue = false;
                        node.SetValue(7, "FALSE");
                    }
                    else
                    {
                        varRef.PreparedValue = null;
                        node.SetValue(7, string.Empty);
                    }
                    return;
                }
            }

            InvokeForceDialog(varRef, stType, node);
        }

        /// <summary>
        /// Shows the force dialog with the expression, type, current column 6 text and the prepared
        /// value, which the dialog may replace by ref. On confirmation the new value is stored;
        /// column 7 shows it only if its text parses as an int, so "42" is displayed while "1.5"
        /// leaves the cell empty.
        /// </summary>
        private void InvokeForceDialog(IOnlineVarRef varRef, string stType, ISafetyNVLEditorTableNode declNode)
        {
            IChangeForceValueService forceDialog = APEnvironment.CreateChangeForceValueService();
            Debug.Assert(null != forceDialog);

            object preparedValue = varRef.PreparedValue;
            if (forceDialog.Invoke(varRef.Expression.ToString(), stType, declNode.GetValue(6).ToString(), ref preparedValue, varRef.Forced))
            {
                varRef.PreparedValue = preparedValue;
                string stValue = string.Empty;
                int nValue;
                if (null != preparedValue && int.TryParse(preparedValue.ToString(), out nValue))
                {
                    stValue = preparedValue.ToString();
                    declNode.SetValue(7, stValue);
                }
                else
                {
                    declNode.SetValue(7, string.Empty);
                }
            }
        }

        #endregion

        #region menu stuff


        /// <summary>
        /// Resets the flags on every press; they become true only for a left press on a row that is
        /// already selected.
        /// </summary>
        private void OnDeclarationTableViewMouseDown(object sender, MouseEventArgs e)
        {
            _bLookingForwardForScopeContextMenu = false;
            _bLookingForwardForTypeContextMenu = false;
            _bLookingForwardForInitContextMenu = false;

            if (e.Button != MouseButtons.Left)
                return;

            int columnIndex;
            TreeTableViewNode viewNode = _declarationTableView.GetNodeAt(e.X, e.Y, out columnIndex);
            if (null == viewNode)
                return;
           
            _bLookingForwardForScopeContextMenu = viewNode.Selected;
            _bLookingForwardForTypeContextMenu = viewNode.Selected;
            _bLookingForwardForInitContextMenu = viewNode.Selected;
        }

        /// <summary>
        /// A left release acts only after such a press and only over a selected row. Column 7
        /// toggles the prepared value; Scope and Type columns open the value menu offline.
        /// </summary>
        private void OnDeclarationTableViewMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            if (!_bLookingForwardForScopeContextMenu && !_bLookingForwardForTypeContextMenu && !_bLookingForwardForInitContextMenu)
                return;

            _bLookingForwardForScopeContextMenu = false;
            _bLookingForwardForTypeContextMenu = false;
            _bLookingForwardForInitContextMenu = false;

            int columnIndex;
            TreeTableViewNode viewNode = _declarationTableView.GetNodeAt(e.X, e.Y, out columnIndex);

            if (null == viewNode || !viewNode.Selected)
                return;

            // Column 7 holds the prepared value; PreparedValueColumnClicked itself returns at once
            // when the view is offline.
            if (columnIndex == 7)
            {
                PreparedValueColumnClicked(viewNode);
            }

            if (columnIndex != (int)ReceiverColumn.Scope && columnIndex != (int)ReceiverColumn.Type)
                return;

            if (ShowOnlineView)
                return;

            DisplayContextMenu(viewNode, columnIndex);
        }

        /// <summary>
        /// Builds a drop-down under the cell: a disabled bold, underlined heading followed by the
        /// object's allowed scopes or types, the type list ending with a "..." item. Each item
        /// keeps the model node in Tag for the click handlers. Nothing is shown for other columns
        /// or when the object is not an AbstractSafetyUserCodeObject.
        /// </summary>
        private void DisplayContextMenu(TreeTableViewNode viewNode, int nColumnIndex)
        {
            ISafetyNVLEditorTableNode treeTableNode = _declarationTableView.GetModelNode(viewNode) as ISafetyNVLEditorTableNode;
            if (null == treeTableNode)
                return;

            IObject objToRead = this.GetObjectToRead().Object;
            // Heading fonts are cloned because the bold font is disposed when the using block
            // ends, while the menu items keep their fonts.
            using (Font boldfont = new Font(this.Font, FontStyle.Bold | FontStyle.Underline))
            {
                ContextMenuStrip cmsCtxtMenu = new ContextMenuStrip();
                switch ((ReceiverColumn)nColumnIndex)
                {
                    case ReceiverColumn.Scope:
                        ToolStripMenuItem tsmiScope = new ToolStripMenuItem();
                        tsmiScope.Text = StringsSafety.ScopeColon;
                        tsmiScope.Enabled = false;
                        tsmiScope.Font = (Font)boldfont.Clone();
                        cmsCtxtMenu.Items.Add(tsmiScope);
                        if (!(objToRead is AbstractSafetyUserCodeObject)) { return; }
                        foreach (string allowedScope in (objToRead as AbstractSafetyUserCodeObject).AllowedScopes)
                        {
                            ToolStripMenuItem tsmi = new ToolStripMenuItem();
                            tsmi.Tag = treeTableNode;
                            tsmi.Text = allowedScope;
                            tsmi.Click += OnScopeMenuItemClick;
                            cmsCtxtMenu.Items.Add(tsmi);
                        }
                        break;
                    case ReceiverColumn.Type:
                        {
                            ToolStripMenuItem tsmiType = new ToolStripMenuItem();
                            tsmiType.Text = StringsSafety.TypeColon;
                            tsmiType.Enabled = false;
                            tsmiType.Font = (Font)boldfont.Clone();
                            cmsCtxtMenu.Items.Add(tsmiType);
                            if (!(objToRead is AbstractSafetyUserCodeObject)) { return; }
                            foreach (string allowedType in (objToRead as AbstractSafetyUserCodeObject).AllowedTypes)
                            {
                                ToolStripMenuItem tsmi = new ToolStripMenuItem();
                                tsmi.Tag = treeTableNode;
                                tsmi.Text = allowedType;
                                tsmi.Click += OnTypeMenuItemClick;
                                cmsCtxtMenu.Items.Add(tsmi);
                            }
                            ToolStripMenuItem tsmiMore = new ToolStripMenuItem();
                            tsmiMore.Tag = treeTableNode;
                            tsmiMore.Text = "...";
                            tsmiMore.Click += OnTypeMenuItemClick;
                            cmsCtxtMenu.Items.Add(tsmiMore);
                            break;
                        }
                    default:
                        return;
                }

                // The menu opens one pixel below the cell's text, icon and button area.
                Rectangle rctBounds = viewNode.GetBounds(nColumnIndex, CellBoundsPortion.TextIconAndButton);
                cmsCtxtMenu.Renderer = new ToolStripProfessionalRenderer(new SandBarColorTable());
                cmsCtxtMenu.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
                cmsCtxtMenu.Show(_declarationTableView, new Point(rctBounds.Left, rctBounds.Bottom + 1));
            }
        }

        /// <summary>
        /// Writes the chosen scope text straight into the node's scope column.
        /// </summary>
        private void OnScopeMenuItemClick(Object sender, EventArgs e)
        {
            ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
            if (null == tsmi)
                return;

            ISafetyNVLEditorTableNode node = tsmi.Tag as ISafetyNVLEditorTableNode;
            if (null == node)
                return;

            node.SetValue((int)ReceiverColumn.Scope, tsmi.Text);
        }

        /// <summary>
        /// Ends any running edit on the type cell before writing the item's text into it; the "..."
        /// item writes "...".
        /// </summary>
        private void OnTypeMenuItemClick(Object sender, EventArgs e)
        {
            ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
            if (null == tsmi)
                return;

            ISafetyNVLEditorTableNode node = tsmi.Tag as ISafetyNVLEditorTableNode;
            if (null == node)
                return;

            TreeTableViewNode viewNode = _declarationTableView.GetViewNode(node);
            viewNode.EndEdit((int)ReceiverColumn.Type, true);
            node.SetValue((int)ReceiverColumn.Type, tsmi.Text);
        }

        #endregion

        #endregion

        /// <summary>
        /// Selects text
        /// </summary>
        /// <param name="nPosition">Position, 0 based (equals absolute character index!)</param>
        /// <param name="nLength">Length of the selection, number of characters.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "AvoidReservedWords")]
        public override void Select(long nPosition, int nLength)
        {
            // Navigates to a find hit. The declaration object first maps the position to an entry
            // Id: -2 reports a hit in implicit code, values below -2 an internal error, and any
            // other value except -1 selects that row on the safety tab. -1 means the position is
            // not an entry Id and is split instead.
            if (null == _declarationTableView)
                throw new ApplicationException(StringsSafety.InternalErrorOccured);

            int nEntryId = (int)GetVarDeclToRead().GetEntryIdFromPositionId(nPosition);

            if (-1 != nEntryId)
            {
                if (nEntryId < -2)
                {
                    IMessageService msgService = APEnvironment.Engine.MessageService;
                    msgService.Error(StringsSafety.InternalErrorOccured);
                }
                else if (-2 == nEntryId)
                {
                    IMessageService msgService = APEnvironment.Engine.MessageService;
                    msgService.Error(StringsSafety.PointsToImplicitCode);
                }
                else
                {
                    // search entry in list and mark line
                    List<ISafetyNVLEditorTableNode> nodes = GetTableNodes();

                    _tabControl.SelectedTab = _tabSafetyConfiguration;
                    _declarationTableView.Focus();
                    for (int i = 0; i < nodes.Count; ++i)
                    {
                        if (nodes[i].Entry.Id == nEntryId)
                        {
                            _declarationTableView.DeselectAll();
                            _declarationTableView.Nodes[i].Selected = true;
                            _declarationTableView.Focus();
                            SelectAndMakeVisible(i);
                            break;
                        }
                    }
                }
            }
            else // get starting position of the searched string entry
            {
                // The split gives an object position id and a character offset. The table is tried
                // first by row number; if that fails, by row and column, which also stores the
                // hit, and then the receiver object reports whether the id belongs to a safety box
                // or to the network configuration grid.
                long nObjPosId = 0;
                short nObjCharId = 0;
                PositionHelper.SplitPosition(nPosition, out nObjPosId, out nObjCharId);

                int nIndex = (GetVarDeclToRead() as SafetyNVLReceiverDeclObject).UniqueIdToLineNumber(nObjPosId);
                if (nIndex > -1 && !(_declarationTableView.Nodes.Count - 1 < nIndex))
                {
                    _tabControl.SelectedTab = _tabSafetyConfiguration;
                    _declarationTableView.Focus();
                    _declarationTableView.DeselectAll();
                    _declarationTableView.Nodes[nIndex].Selected = true;
                    _declarationTableView.Focus();
                    SelectAndMakeVisible(nIndex);
                }
                else
                {
                    int nLineIndex, nColumnIndex;
                    (GetVarDeclToRead() as SafetyNVLReceiverDeclObject).UniqueIdToLineAndColumn(nObjPosId, out nLineIndex, out nColumnIndex);

                    // Column indexes above 7 do not exist in the table and are ignored.
                    if (nLineIndex > -1 && nColumnIndex > -1 && _declarationTableView.Nodes.Count - 1 >= nLineIndex && !(nColumnIndex > 7))
                    {
                        _tabControl.SelectedTab = _tabSafetyConfiguration;
                        _declarationTableView.Focus();
                        _declarationTableView.DeselectAll();
                        _declarationTableView.Nodes[nLineIndex].Selected = true;
                        _declarationTableView.Nodes[nLineIndex].Focus(nColumnIndex);
                        _declarationTableView.Nodes[nLineIndex].EnsureVisible(nColumnIndex);

                        _nFindPos = nPosition;
                        _nFindLength = nLength ;
                    }

                    SafetyNVLReceiverObject senderObj = GetObjectToRead().Object as SafetyNVLReceiverObject;

                    int nSearchedTextboxID;
                    senderObj.UniqueIdToEditorLocation(nObjPosId, out nSearchedTextboxID, out nLineIndex, out nColumnIndex);

                    if (nSearchedTextboxID != -1)
                    {
                        _tabControl.SelectedTab = _tabSafetyConfiguration;

                        // Box ids are cast to NVLReceiverSearchTextbox; the box's selection starts
                        // at the character offset split from the position.
                        NVLReceiverSearchTextbox nSearchTextbox = (NVLReceiverSearchTextbox)nSearchedTextboxID;
                        switch (nSearchTextbox)
                        {
                            case NVLReceiverSearchTextbox.SafetyAddress:
                                _maskedTextBoxSafetyAddrOfSender.Focus();
                                _maskedTextBoxSafetyAddrOfSender.Select(nObjCharId, nLength);
                                break;
                            case NVLReceiverSearchTextbox.ConnectionID:
                                _maskedTextBoxReceiverConnectID.Focus();
                                _maskedTextBoxReceiverConnectID.Select(nObjCharId, nLength);
                                break;
                            case NVLReceiverSearchTextbox.WatchDogTime:
                                _maskedTextBoxWatchdogTime.Focus();
                                _maskedTextBoxWatchdogTime.Select(nObjCharId, nLength);
                                break;
                            case NVLReceiverSearchTextbox.SenderObjVersion:
                                _maskedTextBoxObjectVersionOfSender.Focus();
                                _maskedTextBoxObjectVersionOfSender.Select(nObjCharId, nLength);
                                break;
                        }
                        _nFindPos = nPosition;
                        _nFindLength = nLength;
                    }
                    else if (nLineIndex != -1 && nColumnIndex != -1) // search in table grid!
                    {
                        _tabControl.SelectedTab = _tabStdConfiguration;
                        _networkConfiguration.SelectNetworkConfigTable( nLineIndex, nColumnIndex);
                        _nFindPos = nPosition;
                        _nFindLength = nLength;

                    }
                }

                Debug.Assert(_declarationTableView != null);
            }
        }

        /// <summary>
        /// Gets the actual selection
        /// </summary>
        /// <param name="nPosition">Out: Absolute character index in the text, 0 based</param>
        /// <param name="nLength">Out: Length of the selection</param>
        public override void GetSelection(out long nPosition, out int nLength)
        {
            // Returns the stored hit, or -1 and 0 when there is none or after a tab change.
            nPosition = _nFindPos;
            nLength = _nFindLength;
        }

        /// <summary>
        /// Replace the actual selected string with a new one
        /// </summary>
        /// <param name="nPosition">selected text indicator mapping position from findAndReplaceStructure list</param>
        /// <param name="nLength">selected text length</param>
        /// <param name="stReplacement">replacement string</param>
        /// <returns></returns>
        public bool UndoableReplace(long nPosition, int nLength, String stReplacement)
        {
            // Replaces text of a find hit in the Name or Comment column through an undoable
            // ReplaceEntry. Online it always throws. Offline it returns false when the object is
            // not modifiable, the position has no row or the column is neither Name nor Comment,
            // and throws when the column is not editable.
            if (!ShowOnlineView)
            {
                long nObjPosId = 0;
                short nObjCharId = 0;
                PositionHelper.SplitPosition(nPosition, out nObjPosId, out nObjCharId);

                // When the requested hit lies in the same object as the stored hit but at another
                // position, its offset is made relative to the stored one: stored offset 4 and
                // requested offset 10 give 6.
                if (_nFindPos != -1 && nPosition != _nFindPos)
                {
                    long findPosObjId;
                    short findCharId;
                    PositionHelper.SplitPosition(_nFindPos, out findPosObjId, out findCharId);

                    if (nObjPosId == findPosObjId)
                    {
                        nObjCharId -= findCharId;
                    }
                }

                // Re-selects the stored hit so the view shows the text being replaced.
                Select(_nFindPos, nLength);

                SafetyNVLReceiverDeclObject SNVLDeclObj = (SafetyNVLReceiverDeclObject)GetVarDeclToRead();

                int nLineArrayIndex;
                int nColumnIndex;
                SNVLDeclObj.UniqueIdToLineAndColumn(nObjPosId, out nLineArrayIndex, out nColumnIndex);

                SNVLDeclObj = (SafetyNVLReceiverDeclObject)GetVarDeclToModify();
                if (null == _metaObjectCache || null == SNVLDeclObj || !_metaObjectCache.IsToModify)
                {
                    return false;
                }

                if (nLineArrayIndex > -1 && nColumnIndex > -1 && !(SNVLDeclObj.TableEntries.Count - 1 < nLineArrayIndex))
                {
                    // A clone is edited, so the table entry itself changes only through the
                    // replace action.
                    ISafetyNVLReceiverTableEntry entry = (ISafetyNVLReceiverTableEntry)((SafetyNVLReceiverTableEntry)SNVLDeclObj.TableEntries[nLineArrayIndex]).Clone();

                    if (!_declarationTableView.IsColumnEditable(nColumnIndex))
                    {
                        throw new SafetyException(StringsSafety.SafetyNVLValueNotReplacable);
                    }

                    switch ((ReceiverColumn)nColumnIndex)
                    {
                        case ReceiverColumn.Name:
                            {
                                string stText = entry.Name;
                                // Remove then Insert at the offset: Name "MyVar" with offset 2,
                                // length 3 and replacement "Sig" becomes "MySig". An offset or
                                // length past the end of the text makes String.Remove throw.
                                stText = stText.Remove((int)nObjCharId, nLength);
                                stText = stText.Insert((int)nObjCharId, stReplacement);
                                entry.Name = stText;
                            }
                            break;
                        case ReceiverColumn.Comment:
                            {
                                string stText = entry.Comment;
                                stText = stText.Remove((int)nObjCharId, nLength);
                                stText = stText.Insert((int)nObjCharId, stReplacement);
                                entry.Comment = stText;
                            }
                            break;
                        default:
                            return false;
                    }
                    ReplaceEntry(nLineArrayIndex, entry, false, false);
                    return true;
                }
            }
            else
            {
                throw new SafetyException(StringsSafety.SafetyNVLValueNotReplacable);
            }

            return false;
        }


        #region IHasCustomizedAutoDeclareService Members

        /// <summary>
        /// A new service instance is returned on every call.
        /// </summary>
        public IAutoDeclareService GetCustomizedAutoDeclareService()
        {
            // SafetyAutoDeclareService implementiert das Interface IAutoDeclareService 
            // und gibt über die Methode Declare den Deklarationstext zurück.              
            IAutoDeclareService AutoDeclareService = new SafetyAutoDeclareService();
            return AutoDeclareService;
        }

        #endregion

        #region IPrintableEx Members

        private string PinInfoPrint
        {
            get { return _pinInfoPrint; }
            set { _pinInfoPrint = value; }
        }

        /// <summary>
        /// Runs the printing consistency checks first, then builds one painter from label texts
        /// paired with current values and the configurator's printing data.
        /// </summary>
        public IPrintPainterEx CreatePrintPainter(long nPosition, int nLength)
        {
            AbstractSafetyCodeObject.CheckObjectConsistencyForPrinting((ISafetyCodeObject)GetObjectToRead().Object);

            CheckPresentationBaseBeforePrinting();

            ISafetyNVLReceiverDeclObject interfaceObj = GetVarDeclToRead();
            ISafetyCodeObject codeObj = (ISafetyCodeObject)GetObjectToRead().Object;
            SafetyNVLReceiverObject receiverObj = ((SafetyNVLReceiverObject)GetObjectToRead().Object);

            // get flat address of the sender object
            string stSenderObjName = String.Empty;
            // Sender name for the printout: the full name of a valid sender, an empty string when
            // no sender is associated, and the invalid-reference warning when a Guid is set but no
            // longer valid.
            if (SafetyNVLHelper.IsAssociatedSenderValid(receiverObj.AssociatedSender))
            {
                stSenderObjName = APEnvironment.ObjectMgr.GetFullName (receiverObj.MetaObject.ProjectHandle, receiverObj.AssociatedSender);
            }
            else
            {
                if (receiverObj.AssociatedSender == Guid.Empty)
                {
                    stSenderObjName = String.Empty;
                }
                else
                {
                    stSenderObjName = StringsSafety.SafetyNVLSenderReferenceInvalid;
                }
            }

            List<List<string>> list = null;
            list = _networkConfiguration.ListForPrinting;

            IPrintPainterEx printPainter = new SafetyNVLReceiverPrintPainter(_tabSafetyConfiguration.Text, codeObj.PropertiesForPrinting, interfaceObj.DeclarationsForPrinting, null, _pinInfoPrint, _labelNVLNameOfSender.Text + " " + stSenderObjName, _labelSafetyAddrOfSender.Text + " " + receiverObj.FSoEAddress.ToString(), _labelObjectVersionOfSender.Text + " " + receiverObj.SenderObjectVersion, _labelReceiverConnectID.Text + " " + receiverObj.ConnectionID.ToString(), _labelWatchdogTime.Text + " " + receiverObj.WatchdogTime.ToString() + " " + _labelWatchdogTimeUnit.Text, _tabStdConfiguration.Text, _networkConfiguration.UseDefaultsStateForPrinting, list, _networkConfiguration.TableTitleForPrinting, this.Font);
            return printPainter;
        }


        #endregion

        #region IHasOnlineHelpTopic Members

        /// <summary>
        /// No keyword is provided; help is located through the topic returned by GetOnlineHelpUrl.
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            string onlineHelpLink = null;
            return onlineHelpLink;
        }

        public string GetOnlineHelpUrl()
        {
            string onlineHelpLink = OnlineHelpTopics.CTRL_SNVL_REC_EDITOR;
            return onlineHelpLink;
        }

        #endregion

        #region ISafetyGVLEditor Members

        public void InsertEntry(int nAtIndex, ISafetyNVLReceiverTableEntry entry, bool bIsFirst, bool bIsLast)
        {
            // Index -1 means the focused row's index, or Int32.MaxValue when no row is focused;
            // the index is passed on as given. Entries with a null Scope, Name, Type, InitialValue
            // or Comment are dropped without notice.
            int columnIndex = nAtIndex;
            if (-1 == columnIndex)
            {
                columnIndex = (null == _declarationTableView.FocusedNode) ? Int32.MaxValue : _declarationTableView.FocusedNode.Index;
            }

            if (null != entry)
            {
                if (null != entry.Scope && null != entry.Name && null != entry.Type
                    && null != entry.InitialValue && null != entry.Comment)
                {
                    PerformAction(new InsertEntryAction(this, columnIndex, entry.Scope, entry.Name, entry.Type, entry.InitialValue, entry.Comment, entry.RemoteName, entry.OutCommented, bIsFirst, bIsLast));
                }
            }
        }

        public void InsertEntry(int nAtIndex, ISafetyNVLReceiverTableEntry entry)
        {
            // Applied from the insert action. Outside a transaction it checks consistency and
            // commits against a clone taken before the insert; inside one it only flags the
            // change. When the declaration part is not modifiable, nothing is inserted or
            // committed.
            if (!_bInTransaction)
                DoConsistencyCheck();

            SafetyNVLReceiverObject senderObj = (SafetyNVLReceiverObject)GetObjectToModify().Object;
            SafetyNVLReceiverObject senderObjOld = (SafetyNVLReceiverObject)senderObj.Clone();

            ISafetyNVLReceiverDeclObject varDecl = GetVarDeclToModify();
            if (null != varDecl)
            {
                varDecl.InsertEntry(nAtIndex, entry);

                if (_bInTransaction)
                    _bChangeInTransaction = true;
                else
                    DoCommitObjectChange(senderObj, senderObjOld);
            }
        }

        /// <summary>
        /// Records a removal action and executes it at once.
        /// </summary>
        public void RemoveEntry(int nAtIndex, bool bIsFirst, bool bIsLast)
        {
            PerformAction(new RemoveEntryAction(this, nAtIndex, bIsFirst, bIsLast));
        }

        /// <summary>
        /// Same pattern as the flag-less InsertEntry: clone, remove, then commit or flag the
        /// transaction.
        /// </summary>
        public void RemoveEntry(int nAtIndex)
        {
            // this is called by an undoable action.
            // should not put something onto the stack.
            if (!_bInTransaction)
                DoConsistencyCheck();

            SafetyNVLReceiverObject senderObj = (SafetyNVLReceiverObject)GetObjectToModify().Object;
            SafetyNVLReceiverObject senderObjOld = (SafetyNVLReceiverObject)senderObj.Clone();

            ISafetyNVLReceiverDeclObject varDecl = GetVarDeclToModify();
            if (null != varDecl)
            {
                varDecl.RemoveEntry(nAtIndex);

                if (_bInTransaction)
                    _bChangeInTransaction = true;
                else
                    DoCommitObjectChange(senderObj, senderObjOld);
            }
        }

        /// <summary>
        /// All six text fields including RemoteName must be non-null; otherwise nothing is
        /// recorded.
        /// </summary>
        public void ReplaceEntry(int nAtIndex, ISafetyNVLReceiverTableEntry entry, bool bIsFirst, bool bIsLast)
        {
            if (null != entry && null != entry.Scope && null != entry.Name && null != entry.Type
                && null != entry.RemoteName && null != entry.Comment && null != entry.InitialValue)
            {
                PerformAction(new ReplaceNVLEntryAction(this, nAtIndex, entry.Scope, entry.Name, entry.Type, entry.InitialValue, entry.Comment, entry.RemoteName, entry.OutCommented, bIsFirst, bIsLast));
            }
        }

        /// <summary>
        /// Same pattern as the flag-less InsertEntry: clone, replace, then commit or flag the
        /// transaction.
        /// </summary>
        public void ReplaceEntry(int nAtIndex, ISafetyNVLReceiverTableEntry entry)
        {
            // this is called by an undoable action.
            // should not put something onto the stack.
            if (!_bInTransaction)
                DoConsistencyCheck();

            SafetyNVLReceiverObject senderObj = (SafetyNVLReceiverObject)GetObjectToModify().Object;
            SafetyNVLReceiverObject senderObjOld = (SafetyNVLReceiverObject)senderObj.Clone();

            ISafetyNVLReceiverDeclObject varDecl = GetVarDeclToModify();
            if (null != varDecl)
            {
                varDecl.ReplaceEntry(nAtIndex, entry);

                if (_bInTransaction)
                    _bChangeInTransaction = true;
                else
                    DoCommitObjectChange(senderObj, senderObjOld);
            }
        }

        public TreeTableView TableView
        {
            get { return _declarationTableView; }
        }

        #endregion

        /// <summary>
        /// Throws before any mutation when the read object is not a safety code object or its
        /// presentation base is inconsistent; the message names the object.
        /// </summary>
        private void DoConsistencyCheck()
        {
            ISafetyCodeObject codeObj = GetObjectToRead().Object as ISafetyCodeObject;
            if (null == codeObj)
                throw new SafetyException(StringsSafety.InternalErrorOccured);
            if (!codeObj.CheckPresentationBaseConsistency())
                throw new SafetyException(string.Format(StringsSafety.ObjectDataCorruptedNoDisplay, codeObj.ObjectName));
        }

        /// <summary>
        /// Transactions cannot nest: a second start throws. The consistency check runs once here
        /// instead of per mutation, and the clone taken now is the snapshot EndTransaction commits
        /// against; StartTransaction, three RemoveEntry calls and EndTransaction yield a single
        /// commit.
        /// </summary>
        public void StartTransaction()
        {
            if (_bInTransaction)
                throw new SafetyException(StringsSafety.InternalErrorOccured);

            DoConsistencyCheck();
            SafetyNVLReceiverObject senderObj = (SafetyNVLReceiverObject)GetObjectToModify().Object;
            _receiverObjectAtStartOfTransaction = (SafetyNVLReceiverObject)senderObj.Clone();
            _bInTransaction = true;
            _bChangeInTransaction = false;
        }

        /// <summary>
        /// Commits only if a mutation happened; both flags are reset afterwards, and a commit
        /// failure is handled inside DoCommitObjectChange.
        /// </summary>
        public void EndTransaction()
        {
            // if change was done within the transaction
            // commit change and add delete to undo-manager
            if (_bChangeInTransaction)
            {
                SafetyNVLReceiverObject senderObj = (SafetyNVLReceiverObject)GetObjectToModify().Object;
                ISafetyNVLReceiverDeclObject varDecl = GetVarDeclToRead();

                DoCommitObjectChange(senderObj, _receiverObjectAtStartOfTransaction);
             }

            _bInTransaction = false;
            _bChangeInTransaction = false;
        }

        public System.Collections.IList SelectedNodes
        {
            get
            {
                return _declarationTableView.SelectedNodes;
            }
        }

        /// <summary>
        /// Gets the actual code class
        /// </summary>
        public CodeClass CodeClass
        {
            get 
            {
                IObject o = GetObjectToRead().Object;
                if (o is AbstractSafetyUserCodeObject)
                    return (o as AbstractSafetyUserCodeObject).CodeClass;

                return CodeClass.None;   
            }        
        }

        #region private helper methods

        /// <summary>
        /// Casts every top-level view row to its model node; a row whose model node is of another
        /// type throws InvalidCastException.
        /// </summary>
        private List<ISafetyNVLEditorTableNode> GetTableNodes()
        {
            List<ISafetyNVLEditorTableNode> nodes = new List<ISafetyNVLEditorTableNode>();

            // find node
            foreach (TreeTableViewNode node in _declarationTableView.Nodes)
            {
                nodes.Add((ISafetyNVLEditorTableNode)_declarationTableView.GetModelNode(node));
            }

            return nodes;
        }

        /// <summary>
        /// Linear search by entry Id, returning null when no row matches.
        /// </summary>
        private ISafetyNVLEditorTableNode GetTableNode(long lId)
        {
            // find node
            foreach (TreeTableViewNode node in _declarationTableView.Nodes)
            {
                ISafetyNVLEditorTableNode stableNode = (ISafetyNVLEditorTableNode)_declarationTableView.GetModelNode(node);
                if (stableNode.Entry.Id == lId)
                {
                    return stableNode;
                }
            }

            return null;
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Space, Tab and Shift+Tab are handled here only while EditorSafetyTabActive; other
            // keys then return false, and outside the safety tab everything goes to the base
            // handling.
            if (EditorSafetyTabActive)
            {
                switch (keyData)
                {
                    case Keys.Space:
                        {
                            // Space in columns 0 or 6 is ignored. Offline it opens the scope or
                            // type menu for the focused cell, except in columns 2 and 5 or on
                            // non-entry rows, which go to the base handling; online it toggles the
                            // prepared value in column 7 and is ignored elsewhere.
                            int nFocusedColumn;
                            TreeTableViewNode focusedNode = _declarationTableView.GetFocusedNode(out nFocusedColumn);
                            if (nFocusedColumn == 0 || nFocusedColumn == 6)
                            {
                                return false;
                            }

                            if (!ShowOnlineView)
                            {
                                ISafetyNVLEditorTableNode treeTableNode = _declarationTableView.GetModelNode(focusedNode) as ISafetyNVLEditorTableNode;
                                if (null == treeTableNode || nFocusedColumn == 2 || nFocusedColumn == 5)
                                    return base.ProcessDialogKey(keyData);

                                DisplayContextMenu(focusedNode, nFocusedColumn);
                                return true;
                            }
                            else
                            {
                                if (nFocusedColumn != 7)
                                {
                                    return false;
                                }

                                PreparedValueColumnClicked(focusedNode);
                                return true;
                            }
                        }
                    // Tab with no focused row starts at the first row unless a header or safety
                    // control has focus. It moves to the next selectable column; past column 7 it
                    // wraps to column 0 of the next row, or of the first row from the last one.
                    // Offline from column 5 the step gives 8, so focus moves down a row. The key
                    // is always consumed.
                    case Keys.Tab:
                        {
                            int nFocusedColumn;
                            TreeTableViewNode focusedNode = _declarationTableView.GetFocusedNode(out nFocusedColumn);

                            if (null == focusedNode)
                            {
                                if (!_maskedTextBoxSafetyAddrOfSender.Focused && !_maskedTextBoxReceiverConnectID.Focused && !_maskedTextBoxWatchdogTime.Focused
                                    && !_maskedTextBoxObjectVersionOfSender.Focused && !_buttonGoto.Focused && !_buttonRefresh.Focused && !_tabSafetyConfiguration.Focused && !_tabControl.Focused && !_comboBoxSenderList.Focused && _declarationTableView.Nodes.Count > 0)
                                {
                                    focusedNode = _declarationTableView.Nodes[0];
                                    focusedNode.Selected = true;
                                    focusedNode.Focus(0);
                                    focusedNode.EnsureVisible(0);
                                    // Set to -1 so the step below lands on column 0.
                                    nFocusedColumn = -1;
                                }
                            }

                            if (null != focusedNode)
                            {
                                nFocusedColumn = GetNextSelectableColumn(nFocusedColumn, true);
                                if (nFocusedColumn > 7)
                                {
                                    TreeTableViewNode nextNode = focusedNode.NextNode;
                                    if (null != nextNode)
                                    {
                                        _declarationTableView.DeselectAll();
                                        nFocusedColumn = 0;

                                        nextNode.Selected = true;
                                        nextNode.Focus(nFocusedColumn);
                                        nextNode.EnsureVisible(nFocusedColumn);
                                    }
                                    else
                                    {
                                        if (_declarationTableView.Nodes.Count > 0)
                                        {
                                            _declarationTableView.DeselectAll();
                                            nFocusedColumn = 0;

                                            nextNode = _declarationTableView.Nodes[0];
                                            nextNode.Selected = true;
                                            nextNode.Focus(nFocusedColumn);
                                            nextNode.EnsureVisible(nFocusedColumn);
                                        }
                                        else
                                        {
                                            _declarationTableView.DeselectAll();
                                            base.ProcessDialogKey(keyData);
                                        }
                                    }
                                }
                                else
                                {
                                    focusedNode.Focus(nFocusedColumn);
                                    focusedNode.EnsureVisible(nFocusedColumn);
                                }
                            }
                            else
                            {
                                base.ProcessDialogKey(keyData);
                            }
                            return true;
                        }
                    // Mirror image of Tab: without a focused row it starts on the last row at
                    // column 7, from which the step back gives 5. Below column 0 it moves to the
                    // previous row at GetNextSelectableColumn(8, false) = 5; on the first row
                    // focus leaves the table through the base handling.
                    case Keys.Tab | Keys.Shift:
                        {
                            int nFocusedColumn;
                            TreeTableViewNode focusedNode = _declarationTableView.GetFocusedNode(out nFocusedColumn);

                            if (null == focusedNode)
                            {
                                if (!_maskedTextBoxSafetyAddrOfSender.Focused && !_maskedTextBoxReceiverConnectID.Focused && !_maskedTextBoxWatchdogTime.Focused
                                    && !_maskedTextBoxObjectVersionOfSender.Focused && !_buttonGoto.Focused && !_buttonRefresh.Focused && !_tabSafetyConfiguration.Focused && !_tabControl.Focused && !_comboBoxSenderList.Focused && _declarationTableView.Nodes.Count > 0)
                                {
                                    focusedNode = _declarationTableView.Nodes[(_declarationTableView.Nodes.Count - 1)];
                                    focusedNode.Selected = true;
                                    focusedNode.Focus(7);
                                    focusedNode.EnsureVisible(7);
                                    nFocusedColumn = 7;
                                }
                            }

                            if (null != focusedNode)
                            {
                                nFocusedColumn = GetNextSelectableColumn(nFocusedColumn, false);
                                if (nFocusedColumn < 0)
                                {
                                    TreeTableViewNode previousNode = focusedNode.PrevNode;
                                    if (null != previousNode)
                                    {
                                        _declarationTableView.DeselectAll();
                                        nFocusedColumn = GetNextSelectableColumn(8, false);

                                        previousNode.Selected = true;
                                        previousNode.Focus(nFocusedColumn);
                                        previousNode.EnsureVisible(nFocusedColumn);
                                    }
                                    else
                                    {
                                        _declarationTableView.DeselectAll();
                                        base.ProcessDialogKey(keyData);
                                    }
                                }
                                else
                                {
                                    focusedNode.Focus(nFocusedColumn);
                                    focusedNode.EnsureVisible(nFocusedColumn);
                                }
                            }
                            else
                            {
                                base.ProcessDialogKey(keyData);
                            }
                            return true;
                        }
                    default:
                        return false;
                }
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Steps one column and skips 6 and 7 in both directions; the second check covers landing
        /// on the other of the two. Forward: 5 gives 8, 4 gives 5, -1 gives 0. Backward: 8 gives 5,
        /// 0 gives -1. Results outside 0 to 7 tell the caller to change rows.
        /// </summary>
        private int GetNextSelectableColumn(int currentColumn, bool goForward)
        {
            int nextCol = currentColumn;
            if (goForward)
            {
                ++nextCol;
                if (nextCol == 6
                    || nextCol == 7)
                {
                    ++nextCol;
                }
                if (nextCol == 7
                    || nextCol == 6)
                {
                    ++nextCol;
                }
            }
            else
            {
                --nextCol;
                if (nextCol == 6
                    || nextCol == 7)
                {
                    --nextCol;
                }
                if (nextCol == 7
                    || nextCol == 6)
                {
                    --nextCol;
                }
            }

            return nextCol;
        }

        /// <summary>
        /// Selects only the given row; an out-of-range number selects the last row instead, and an
        /// empty table just ends deselected. Both cases scroll column 2 into view.
        /// </summary>
        public void SelectAndMakeVisible(Int32 nLineNumber)
        {
            _declarationTableView.DeselectAll();
            if (-1 < nLineNumber && nLineNumber < _declarationTableView.GetNodeCount(false))
            {
                TreeTableViewNode node = _declarationTableView.GetNodeAtRow(nLineNumber);
                node.Selected = true;
                node.EnsureVisible(2);
            }
            else if (_declarationTableView.Nodes.Count > 0)
            {
                TreeTableViewNode node = _declarationTableView.GetNodeAtRow(_declarationTableView.GetNodeCount(false) - 1);
                node.Selected = true;
                node.EnsureVisible(2);
            }
        }

        /// <summary>
        /// Flips the comment state of all selected rows in one compound undo step: each row is
        /// replaced by a copy with OutCommented inverted, at the model's LineNumber minus one, with
        /// the first flag on the first row and the last flag on the final one. Three selected rows
        /// give the flag pairs (true, false), (false, false), (false, true).
        /// </summary>
        internal void ToggleTableEntriesCommentState()
        {
            bool SetFirst = false;
            bool SetLast = false;
            int nReplaceElem = 0;

            try
            {
                _undoMgr.BeginCompoundAction(String.Empty);

                foreach (TreeTableViewNode node in _declarationTableView.SelectedNodes)
                {

                    SetFirst = (nReplaceElem == 0);
                    SetLast = (_declarationTableView.SelectedNodes.Count - 1 == nReplaceElem);

                    ISafetyNVLEditorTableNode ttNode = (ISafetyNVLEditorTableNode)_declarationTableView.GetModelNode(node);
                    ISafetyNVLReceiverTableEntry entry = ttNode.DeclarationEntry;

                    ISafetyNVLReceiverTableEntry newEntry = new SafetyNVLReceiverTableEntry(entry.Scope, entry.Name, entry.Type, entry.InitialValue, entry.Comment, entry.RemoteName, !entry.OutCommented);
                    ReplaceEntry(ttNode.LineNumber - 1, newEntry, SetFirst, SetLast);

                    ++nReplaceElem;
                }
            }
            finally
            {
                _undoMgr.EndCompoundAction();
            }
        }

        /// <summary>
        /// Replaces sender address, sender object version and the whole entry list in one compound
        /// undo step, opened here unless one is already open. Entries are removed from the last
        /// index down so remaining indexes stay valid, then the new list is inserted in order:
        /// three old and two new entries remove 2, 1, 0 and insert at 0 and 1, with the last flag
        /// only on index 1.
        /// </summary>
        internal void UpdateNVLsByEditor(UInt16 oldAdress, UInt16 newAdress, String oldSndObjVersion, string newSndObjVersion, List<ISafetyNVLReceiverTableEntry> updatedList)
        {
            bool bCompAct = false;

            try
            {
                // incase a compound action wasn't started at before:
                // --- begin compound action and do change address
                if (!_undoMgr.InCompoundAction)
                {
                    bCompAct = true;
                    _undoMgr.BeginCompoundAction(String.Empty);
                }

                ISafetyNVLReceiverDeclObject varDeclList = GetVarDeclToModify();
                if (null != varDeclList)
                {
                    PerformUpdateSafetyAddressSender(oldAdress, newAdress, bCompAct, false);
                    // The version action is the last one only when there is nothing to remove and
                    // nothing to insert.
                    PerformUpdateObjectVersionOfSender(oldSndObjVersion, newSndObjVersion, false, (updatedList.Count == 0) && (0 == varDeclList.TableEntries.Count));

                    // undo list, loop backwards
                    bool SetLast;
                    SetLast = (updatedList.Count == 0);

                    for (int index = varDeclList.TableEntries.Count - 1; index >= 0; index--)
                    {
                        RemoveEntry(index, false, (SetLast && (0 == index)));
                    }

                    // NewList
                    for (int nIdx = 0; nIdx < updatedList.Count; nIdx++)
                    {
                        bool SetFirst = nIdx == 0;

                        SetLast = nIdx == updatedList.Count - 1;

                        InsertEntry(nIdx, updatedList[nIdx], false, SetLast);
                    }
                }
            }
            finally
            {
                _undoMgr.EndCompoundAction();
            }

            // set flag to update the config.netvars.xml on corresponding sender
            IMetaObject metaObj = GetObjectToModify();
            SafetyNVLReceiverObject senderObj = metaObj.Object as SafetyNVLReceiverObject;
            // Afterwards the net variable list identifiers are updated with true, but only on a
            // modifiable receiver object.
            if ((senderObj != null) && (metaObj.IsToModify))
            {
                senderObj.UpdateNetVarListIdentifiers(true);
            }
        }

        /// <summary>
        /// Returns false for anything other than a receiver declaration object; otherwise compares
        /// its rows with the current model nodes through SafetyNVLReceiverTreeTableComparer and
        /// returns that result.
        /// </summary>
        public bool Compare(IEmbeddedObject oldVarDeclObject)
        {
            if (!(oldVarDeclObject is ISafetyNVLReceiverDeclObject))
            {
                return false;
            }

            List<ISafetyNVLReceiverTableEntry> oldVarDeclObjectArray = new List<ISafetyNVLReceiverTableEntry>();
            foreach (ISafetyNVLReceiverTableEntry row in (oldVarDeclObject as ISafetyNVLReceiverDeclObject).TableEntries)
            {
                oldVarDeclObjectArray.Add(row);
            }

            List<ISafetyNVLEditorTableNode> nodes = GetTableNodes();
            List<ISafetyNVLEditorTableNode> newVarDeclNodes = new List<ISafetyNVLEditorTableNode>();
            foreach (ISafetyNVLEditorTableNode row in nodes)
            {
                newVarDeclNodes.Add(row);
            }

            SafetyNVLReceiverTreeTableComparer comparer = new SafetyNVLReceiverTreeTableComparer(oldVarDeclObjectArray, newVarDeclNodes);

            // perform comparison
            return comparer.Compare();
        }

        public IEditorView InterfaceEditorView
        {
            get { return this; }
        }

        #endregion

        /// <summary>
        /// Releases the designer components when disposing, then lets the base class dispose.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SafetyNVLReceiverEditor));
			this._PanelEditorPage = new System.Windows.Forms.Panel();
			this._tabControl = new System.Windows.Forms.TabControl();
			this._tabSafetyConfiguration = new System.Windows.Forms.TabPage();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this._panelConfiguration = new System.Windows.Forms.Panel();
			this._groupBoxSafetyConnection = new System.Windows.Forms.GroupBox();
			this._flowLayoutPanelSafetyParams = new System.Windows.Forms.FlowLayoutPanel();
			this._labelSafetyAddrOfSender = new System.Windows.Forms.Label();
			this._panelPlaceholderSmall1 = new System.Windows.Forms.Panel();
			this._panelSafetyAddrOfSender = new System.Windows.Forms.Panel();
			this._maskedTextBoxSafetyAddrOfSender = new PELTELOR.ElreVia.Safety.NetVar.SafetyUndoableMaskedTextBox();
			this._panelPlaceholderBig1 = new System.Windows.Forms.Panel();
			this._labelObjectVersionOfSender = new System.Windows.Forms.Label();
			this._panelPlaceholderSmall2 = new System.Windows.Forms.Panel();
			this._panelObjectVersionOfSender = new System.Windows.Forms.Panel();
			this._maskedTextBoxObjectVersionOfSender = new PELTELOR.ElreVia.Safety.NetVar.SafetyUndoableMaskedTextBox();
			this._panelPlaceholderBig2 = new System.Windows.Forms.Panel();
			this._labelReceiverConnectID = new System.Windows.Forms.Label();
			this._panelPlaceholderSmall3 = new System.Windows.Forms.Panel();
			this._panelReceiverConnectID = new System.Windows.Forms.Panel();
			this._maskedTextBoxReceiverConnectID = new PELTELOR.ElreVia.Safety.NetVar.SafetyUndoableMaskedTextBox();
			this._panelPlaceholderBig3 = new System.Windows.Forms.Panel();
			this._labelWatchdogTime = new System.Windows.Forms.Label();
			this._panelPlaceholderSmall4 = new System.Windows.Forms.Panel();
			this._panelWatchdogTime = new System.Windows.Forms.Panel();
			this._maskedTextBoxWatchdogTime = new PELTELOR.ElreVia.Safety.NetVar.SafetyUndoableMaskedTextBox();
			this._labelWatchdogTimeUnit = new System.Windows.Forms.Label();
			this._panelVariables = new System.Windows.Forms.Panel();
			this._labelPinInfo = new System.Windows.Forms.Label();
			this._tabStdConfiguration = new System.Windows.Forms.TabPage();
			this._groupBoxEditorHead = new System.Windows.Forms.GroupBox();
			this._buttonRefresh = new System.Windows.Forms.Button();
			this._labelNVLNameOfSender = new System.Windows.Forms.Label();
			this._comboBoxSenderList = new System.Windows.Forms.ComboBox();
			this._buttonGoto = new System.Windows.Forms.Button();
			this._PanelEditorPage.SuspendLayout();
			this._tabControl.SuspendLayout();
			this._tabSafetyConfiguration.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this._panelConfiguration.SuspendLayout();
			this._groupBoxSafetyConnection.SuspendLayout();
			this._flowLayoutPanelSafetyParams.SuspendLayout();
			this._panelSafetyAddrOfSender.SuspendLayout();
			this._panelObjectVersionOfSender.SuspendLayout();
			this._panelReceiverConnectID.SuspendLayout();
			this._panelWatchdogTime.SuspendLayout();
			this._groupBoxEditorHead.SuspendLayout();
			this.SuspendLayout();
			// 
			// _PanelEditorPage
			// 
			this._PanelEditorPage.Controls.Add(this._tabControl);
			this._PanelEditorPage.Controls.Add(this._groupBoxEditorHead);
			resources.ApplyResources(this._PanelEditorPage, "_PanelEditorPage");
			this._PanelEditorPage.Name = "_PanelEditorPage";
			// 
			// _tabControl
			// 
			this._tabControl.Controls.Add(this._tabSafetyConfiguration);
			this._tabControl.Controls.Add(this._tabStdConfiguration);
			resources.ApplyResources(this._tabControl, "_tabControl");
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			// 
			// _tabSafetyConfiguration
			// 
			this._tabSafetyConfiguration.Controls.Add(this.tableLayoutPanel1);
			resources.ApplyResources(this._tabSafetyConfiguration, "_tabSafetyConfiguration");
			this._tabSafetyConfiguration.Name = "_tabSafetyConfiguration";
			this._tabSafetyConfiguration.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this._panelConfiguration, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this._panelVariables, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this._labelPinInfo, 0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// _panelConfiguration
			// 
			this._panelConfiguration.BackColor = System.Drawing.SystemColors.Control;
			this._panelConfiguration.Controls.Add(this._groupBoxSafetyConnection);
			resources.ApplyResources(this._panelConfiguration, "_panelConfiguration");
			this._panelConfiguration.Name = "_panelConfiguration";
			// 
			// _groupBoxSafetyConnection
			// 
			this._groupBoxSafetyConnection.Controls.Add(this._flowLayoutPanelSafetyParams);
			resources.ApplyResources(this._groupBoxSafetyConnection, "_groupBoxSafetyConnection");
			this._groupBoxSafetyConnection.Name = "_groupBoxSafetyConnection";
			this._groupBoxSafetyConnection.TabStop = false;
			// 
			// _flowLayoutPanelSafetyParams
			// 
			this._flowLayoutPanelSafetyParams.Controls.Add(this._labelSafetyAddrOfSender);
			this._flowLayoutPanelSafetyParams.Controls.Add(this._panelPlaceholderSmall1);
			this._flowLayoutPanelSafetyParams.Controls.Add(this._panelSafetyAddrOfSender);
			this._flowLayoutPanelSafetyParams.Controls.Add(this._panelPlaceholderBig1);
			this._flowLayoutPanelSafetyParams.Controls.Add(this._labelObjectVersionOfSender);
			this._flowLayoutPanelSafetyParams.Controls.Add(this._panelPlaceholderSmall2);
			this._flowLayoutPanelSafetyParams.Controls.Add(this._panelObjectVersionOfSender);
			this._flowLayoutPanelSafetyParams.Controls.Add(this._panelPlaceholderBig2);
			this._flowLayoutPanelSafetyParams.Controls.Add(this._labelReceiverConnectID);
			this._flowLayoutPanelSafetyParams.Controls.Add(this._panelPlaceholderSmall3);
			this._flowLayoutPanelSafetyParams.Controls.Add(this._panelReceiverConnectID);
			this._flowLayoutPanelSafetyParams.Controls.Add(this._panelPlaceholderBig3);
			this._flowLayoutPanelSafetyParams.Controls.Add(this._labelWatchdogTime);
			this._flowLayoutPanelSafetyParams.Controls.Add(this._panelPlaceholderSmall4);
			this._flowLayoutPanelSafetyParams.Controls.Add(this._panelWatchdogTime);
			this._flowLayoutPanelSafetyParams.Controls.Add(this._labelWatchdogTimeUnit);
			resources.ApplyResources(this._flowLayoutPanelSafetyParams, "_flowLayoutPanelSafetyParams");
			this._flowLayoutPanelSafetyParams.Name = "_flowLayoutPanelSafetyParams";
			// 
			// _labelSafetyAddrOfSender
			// 
			resources.ApplyResources(this._labelSafetyAddrOfSender, "_labelSafetyAddrOfSender");
			this._labelSafetyAddrOfSender.Name = "_labelSafetyAddrOfSender";
			// 
			// _panelPlaceholderSmall1
			// 
			resources.ApplyResources(this._panelPlaceholderSmall1, "_panelPlaceholderSmall1");
			this._panelPlaceholderSmall1.Name = "_panelPlaceholderSmall1";
			// 
			// _panelSafetyAddrOfSender
			// 
			resources.ApplyResources(this._panelSafetyAddrOfSender, "_panelSafetyAddrOfSender");
			this._panelSafetyAddrOfSender.Controls.Add(this._maskedTextBoxSafetyAddrOfSender);
			this._panelSafetyAddrOfSender.Name = "_panelSafetyAddrOfSender";
			// 
			// _maskedTextBoxSafetyAddrOfSender
			// 
			resources.ApplyResources(this._maskedTextBoxSafetyAddrOfSender, "_maskedTextBoxSafetyAddrOfSender");
			this._maskedTextBoxSafetyAddrOfSender.Name = "_maskedTextBoxSafetyAddrOfSender";
			// 
			// _panelPlaceholderBig1
			// 
			resources.ApplyResources(this._panelPlaceholderBig1, "_panelPlaceholderBig1");
			this._panelPlaceholderBig1.Name = "_panelPlaceholderBig1";
			// 
			// _labelObjectVersionOfSender
			// 
			resources.ApplyResources(this._labelObjectVersionOfSender, "_labelObjectVersionOfSender");
			this._labelObjectVersionOfSender.Name = "_labelObjectVersionOfSender";
			// 
			// _panelPlaceholderSmall2
			// 
			resources.ApplyResources(this._panelPlaceholderSmall2, "_panelPlaceholderSmall2");
			this._panelPlaceholderSmall2.Name = "_panelPlaceholderSmall2";
			// 
			// _panelObjectVersionOfSender
			// 
			resources.ApplyResources(this._panelObjectVersionOfSender, "_panelObjectVersionOfSender");
			this._panelObjectVersionOfSender.Controls.Add(this._maskedTextBoxObjectVersionOfSender);
			this._panelObjectVersionOfSender.Name = "_panelObjectVersionOfSender";
			// 
			// _maskedTextBoxObjectVersionOfSender
			// 
			resources.ApplyResources(this._maskedTextBoxObjectVersionOfSender, "_maskedTextBoxObjectVersionOfSender");
			this._maskedTextBoxObjectVersionOfSender.Name = "_maskedTextBoxObjectVersionOfSender";
			// 
			// _panelPlaceholderBig2
			// 
			resources.ApplyResources(this._panelPlaceholderBig2, "_panelPlaceholderBig2");
			this._panelPlaceholderBig2.Name = "_panelPlaceholderBig2";
			// 
			// _labelReceiverConnectID
			// 
			resources.ApplyResources(this._labelReceiverConnectID, "_labelReceiverConnectID");
			this._labelReceiverConnectID.Name = "_labelReceiverConnectID";
			// 
			// _panelPlaceholderSmall3
			// 
			resources.ApplyResources(this._panelPlaceholderSmall3, "_panelPlaceholderSmall3");
			this._panelPlaceholderSmall3.Name = "_panelPlaceholderSmall3";
			// 
			// _panelReceiverConnectID
			// 
			resources.ApplyResources(this._panelReceiverConnectID, "_panelReceiverConnectID");
			this._panelReceiverConnectID.Controls.Add(this._maskedTextBoxReceiverConnectID);
			this._panelReceiverConnectID.Name = "_panelReceiverConnectID";
			// 
			// _maskedTextBoxReceiverConnectID
			// 
			resources.ApplyResources(this._maskedTextBoxReceiverConnectID, "_maskedTextBoxReceiverConnectID");
			this._maskedTextBoxReceiverConnectID.Name = "_maskedTextBoxReceiverConnectID";
			// 
			// _panelPlaceholderBig3
			// 
			resources.ApplyResources(this._panelPlaceholderBig3, "_panelPlaceholderBig3");
			this._panelPlaceholderBig3.Name = "_panelPlaceholderBig3";
			// 
			// _labelWatchdogTime
			// 
			resources.ApplyResources(this._labelWatchdogTime, "_labelWatchdogTime");
			this._labelWatchdogTime.Name = "_labelWatchdogTime";
			// 
			// _panelPlaceholderSmall4
			// 
			resources.ApplyResources(this._panelPlaceholderSmall4, "_panelPlaceholderSmall4");
			this._panelPlaceholderSmall4.Name = "_panelPlaceholderSmall4";
			// 
			// _panelWatchdogTime
			// 
			resources.ApplyResources(this._panelWatchdogTime, "_panelWatchdogTime");
			this._panelWatchdogTime.Controls.Add(this._maskedTextBoxWatchdogTime);
			this._panelWatchdogTime.Name = "_panelWatchdogTime";
			// 
			// _maskedTextBoxWatchdogTime
			// 
			resources.ApplyResources(this._maskedTextBoxWatchdogTime, "_maskedTextBoxWatchdogTime");
			this._maskedTextBoxWatchdogTime.Name = "_maskedTextBoxWatchdogTime";
			// 
			// _labelWatchdogTimeUnit
			// 
			resources.ApplyResources(this._labelWatchdogTimeUnit, "_labelWatchdogTimeUnit");
			this._labelWatchdogTimeUnit.Name = "_labelWatchdogTimeUnit";
			// 
			// _panelVariables
			// 
			resources.ApplyResources(this._panelVariables, "_panelVariables");
			this._panelVariables.Name = "_panelVariables";
			// 
			// _labelPinInfo
			// 
			this._labelPinInfo.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this._labelPinInfo, "_labelPinInfo");
			this._labelPinInfo.Name = "_labelPinInfo";
			// 
			// _tabStdConfiguration
			// 
			resources.ApplyResources(this._tabStdConfiguration, "_tabStdConfiguration");
			this._tabStdConfiguration.Name = "_tabStdConfiguration";
			this._tabStdConfiguration.UseVisualStyleBackColor = true;
			// 
			// _groupBoxEditorHead
			// 
			this._groupBoxEditorHead.Controls.Add(this._buttonRefresh);
			this._groupBoxEditorHead.Controls.Add(this._labelNVLNameOfSender);
			this._groupBoxEditorHead.Controls.Add(this._comboBoxSenderList);
			this._groupBoxEditorHead.Controls.Add(this._buttonGoto);
			resources.ApplyResources(this._groupBoxEditorHead, "_groupBoxEditorHead");
			this._groupBoxEditorHead.Name = "_groupBoxEditorHead";
			this._groupBoxEditorHead.TabStop = false;
			// 
			// _buttonRefresh
			// 
			resources.ApplyResources(this._buttonRefresh, "_buttonRefresh");
			this._buttonRefresh.Name = "_buttonRefresh";
			this._buttonRefresh.UseVisualStyleBackColor = true;
			// 
			// _labelNVLNameOfSender
			// 
			resources.ApplyResources(this._labelNVLNameOfSender, "_labelNVLNameOfSender");
			this._labelNVLNameOfSender.Name = "_labelNVLNameOfSender";
			// 
			// _comboBoxSenderList
			// 
			this._comboBoxSenderList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._comboBoxSenderList.FormattingEnabled = true;
			resources.ApplyResources(this._comboBoxSenderList, "_comboBoxSenderList");
			this._comboBoxSenderList.Name = "_comboBoxSenderList";
			// 
			// _buttonGoto
			// 
			resources.ApplyResources(this._buttonGoto, "_buttonGoto");
			this._buttonGoto.Name = "_buttonGoto";
			this._buttonGoto.UseVisualStyleBackColor = true;
			// 
			// SafetyNVLReceiverEditor
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._PanelEditorPage);
			this.Name = "SafetyNVLReceiverEditor";
			this._PanelEditorPage.ResumeLayout(false);
			this._tabControl.ResumeLayout(false);
			this._tabSafetyConfiguration.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this._panelConfiguration.ResumeLayout(false);
			this._groupBoxSafetyConnection.ResumeLayout(false);
			this._flowLayoutPanelSafetyParams.ResumeLayout(false);
			this._flowLayoutPanelSafetyParams.PerformLayout();
			this._panelSafetyAddrOfSender.ResumeLayout(false);
			this._panelSafetyAddrOfSender.PerformLayout();
			this._panelObjectVersionOfSender.ResumeLayout(false);
			this._panelObjectVersionOfSender.PerformLayout();
			this._panelReceiverConnectID.ResumeLayout(false);
			this._panelReceiverConnectID.PerformLayout();
			this._panelWatchdogTime.ResumeLayout(false);
			this._panelWatchdogTime.PerformLayout();
			this._groupBoxEditorHead.ResumeLayout(false);
			this._groupBoxEditorHead.PerformLayout();
			this.ResumeLayout(false);

        }

        #region class member variables

        // Declarations.
        private System.Windows.Forms.Panel _PanelEditorPage;
        /// <summary>
        /// Header group with the sender combobox and the goto and refresh buttons;
        /// DisableEditorOperations disables it as a whole.
        /// </summary>
        private System.Windows.Forms.GroupBox _groupBoxEditorHead;
        private System.Windows.Forms.Button _buttonRefresh;
        private System.Windows.Forms.Label _labelNVLNameOfSender;
        private System.Windows.Forms.ComboBox _comboBoxSenderList;
        private System.Windows.Forms.Button _buttonGoto;
        /// <summary>
        /// Two pages: the safety configuration with boxes, PIN and table, and the standard
        /// configuration hosting the configurator; EditorSafetyTabActive and EditorPLCTabActive
        /// test which page is selected.
        /// </summary>
        private System.Windows.Forms.TabControl _tabControl;
        private System.Windows.Forms.TabPage _tabSafetyConfiguration;
        /// <summary>
        /// Lays out the PIN label, the parameter panel and the variables panel in three rows of one
        /// column.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel _panelConfiguration;
        /// <summary>
        /// Group holding the four safety parameter boxes; disabled as a whole in disabled mode.
        /// </summary>
        private System.Windows.Forms.GroupBox _groupBoxSafetyConnection;
        private System.Windows.Forms.Panel _panelWatchdogTime;
        /// <summary>
        /// The watchdog and connection ID boxes are the two the user edits; the address and version
        /// boxes below are read-only.
        /// </summary>
        private SafetyUndoableMaskedTextBox _maskedTextBoxWatchdogTime;
        private System.Windows.Forms.Label _labelWatchdogTime;
        private System.Windows.Forms.Label _labelWatchdogTimeUnit;
        private System.Windows.Forms.Label _labelReceiverConnectID;
        private System.Windows.Forms.Panel _panelReceiverConnectID;
        private SafetyUndoableMaskedTextBox _maskedTextBoxReceiverConnectID;
        private System.Windows.Forms.Panel _panelSafetyAddrOfSender;
        private SafetyUndoableMaskedTextBox _maskedTextBoxSafetyAddrOfSender;
        private System.Windows.Forms.Label _labelSafetyAddrOfSender;
        /// <summary>
        /// Host panel for the table and its InfoBarControl wrapper.
        /// </summary>
        private System.Windows.Forms.Panel _panelVariables;

        // pin information
        private System.Windows.Forms.Label _labelPinInfo;

        // 2nd configuration
        private System.Windows.Forms.TabPage _tabStdConfiguration;

        // new textboxes with anchor border
        private System.Windows.Forms.Label _labelObjectVersionOfSender;
        private System.Windows.Forms.Panel _panelObjectVersionOfSender;
        private SafetyUndoableMaskedTextBox _maskedTextBoxObjectVersionOfSender;
        
        // flow layout and placeholder
        private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanelSafetyParams;
        /// <summary>
        /// Spacer panels placed between labels and boxes in the flow layout.
        /// </summary>
        private System.Windows.Forms.Panel _panelPlaceholderBig1;
        private System.Windows.Forms.Panel _panelPlaceholderBig2;
        private System.Windows.Forms.Panel _panelPlaceholderBig3;
        private System.Windows.Forms.Panel _panelPlaceholderSmall1;
        private System.Windows.Forms.Panel _panelPlaceholderSmall2;
        private System.Windows.Forms.Panel _panelPlaceholderSmall3;
        private System.Windows.Forms.Panel _panelPlaceholderSmall4;

        #endregion private members declarations
    }


    #endregion
}
