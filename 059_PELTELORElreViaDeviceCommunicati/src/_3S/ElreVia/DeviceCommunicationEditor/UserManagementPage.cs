using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Collections;
using System.Drawing;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.DeviceCommunicationEditor.PasswordPolicy;

using System.Diagnostics.CodeAnalysis;


namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_edt_device_users_and_groups.htm")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/Users_and_Groups.htm")]
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "The violation of the class coupling metric will be followed up with FENVAVEL-78353")]
    public partial class UserManagementPage : UserControl, IEditorPage3, IEditorPageAppearance2, IPrintable, IDeviceUserManagementConfigurator
    {
        /// <summary>
        /// Command Guids matched in CanExecuteStandardCommand and ExecuteStandardCommand; any other
        /// command Guid is reported as not executable and is ignored.
        /// </summary>
        private static readonly Guid GUID_EDITUNDOCOMMAND = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
        private static readonly Guid GUID_EDITREDOCOMMAND = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");

        private static readonly Version RTS_VERSION_35160 = new Version(3, 5, 16, 0);
        /// <summary>
        /// Compared by exact, case-sensitive string equality. It moves this group to the front of
        /// the add-user group choices, seeds the GetAdminGroups walk, and identifies the lone
        /// default user in the legacy connect path.
        /// </summary>
        private static readonly String ADMIN = "Administrator";

        /// <summary>"Add user to online device" command</summary>
        private static readonly Guid GUID_ADDONLINEUSERCOMMAND = new Guid("{0DE2BE1F-B649-4B00-A3E9-AA1AC6209806}");

        /// <summary>
        /// Owning editor, set by Initialize. It supplies the device object and editor frame for the
        /// online lookup, and the project handle that filters ProjectClosing. It must be set before
        /// _initTimer ticks, because InitializeUserManagement dereferences it.
        /// </summary>
        private DeviceCommunicationEditor _comEditor;
        private RightsManagementPage _rightsMgmtPage;
        /// <summary>
        /// Resolved in InitializeUserManagement and looked up again whenever SharedConnect throws
        /// ObjectDisposedException. Each new instance gets a fresh AfterDeviceLogout subscription.
        /// </summary>
        private IOnlineDevice6 _onlineDevice;
        /// <summary>
        /// Created by the online device. The page is enabled only after this is set, which keeps
        /// the button handlers, most of which use it without a null check, unreachable before
        /// initialization.
        /// </summary>
        private IDeviceUserManagement _userMgmt;
        /// <summary>
        /// Models bound to the two views. Reload replaces them with new instances and Clear empties
        /// them; before the first Reload they are null, which the enabling logic and Clear check
        /// for.
        /// </summary>
        private UserListModel _userListModel;
        private GroupListModel _groupListModel;
        /// <summary>
        /// Undo history for the legacy path. ExecuteAction records every action here; direct-path
        /// edits never pass through it.
        /// </summary>
        private IUndoManager _undoMgr;
        /// <summary>
        /// True while this page holds its own shared connection. It decides whether edits are
        /// downloaded at once, which enabling rules apply, whether external change events re-read
        /// the lists, and whether closing warns about unsaved changes.
        /// </summary>
        private bool _bConnectionEstablished;
        /// <summary>
        /// Marks offline edits that were neither downloaded nor saved. ExecuteAction sets it when
        /// disconnected; a successful connect, load from disk, Clear, or an accepted closing
        /// warning resets it.
        /// </summary>
        private bool _bChanged;
        /// <summary>
        /// Set once during initialization when the direct path applies. It makes CanUndo and
        /// CanRedo report false, since direct edits are never recorded in _undoMgr.
        /// </summary>
        private bool _diableUndoRedo;
        /// <summary>
        /// Once a "don't ask again" box is ticked, every later delete of that kind in this page
        /// instance reuses the stored answer without prompting. For example, answering No with the
        /// box ticked makes all later user deletes do nothing.
        /// </summary>
        private bool _bDontAskAgainForDeleteUser;
        private bool _bDontAskAgainForDeleteGroup;
        /// <summary>
        /// Initial Ignore is not Yes, so a stored answer never deletes anything until a prompt has
        /// actually returned Yes.
        /// </summary>
        private PromptResult _lastDeleteUserResult = PromptResult.Ignore;
        private PromptResult _lastDeleteGroupResult = PromptResult.Ignore;
        /// <summary>
        /// True while the page itself is changing users or groups on the device, so
        /// OnUserListChangedExternally does not re-read both lists in reaction to the page's own
        /// change.
        /// </summary>
        private bool _withinChangeOperation;

        /// <summary>
        /// Builds the designer controls, then replaces the load and save toolbar images with
        /// bitmaps from icons. The page does nothing useful until Initialize is called.
        /// </summary>
        public UserManagementPage()
        {
            InitializeComponent();
            _loadFromDiskButton.Image = Strings.IconLoadFromDisk.ToBitmap();
            _saveToDiskButton.Image = Strings.IconSaveToDisk.ToBitmap();
            _toolStrip.Renderer = new ProfessionalToolStripRenderer();
        }

        /// <summary>
        /// Must be called before the page shows data. It disables the page and starts _initTimer,
        /// whose ticks retry InitializeUserManagement until the editor frame exists. A null editor
        /// is rejected.
        /// </summary>
        internal void Initialize(DeviceCommunicationEditor comEditor)
        {
            if (comEditor == null) throw new ArgumentNullException("comEditor");

            _comEditor = comEditor;
            Enabled = false;
            _initTimer.Enabled = true;
            // Each page gets its own undo manager, so undo and redo only cover actions executed on
            // this page.
            _undoMgr = APEnvironment.CreateUndoMgr();
            _labelMode.Text = Strings.ModeGetStarted;
        }

        /// <summary>
        /// Optional partner page. Each direct InvalidateGroups call on it checks for null; it is
        /// also passed to the action classes as is.
        /// </summary>
        internal void SetRightsManagementPage(RightsManagementPage rightsMgmtPage)
        {
            _rightsMgmtPage = rightsMgmtPage;
        }

        #region IDeviceUserManagementConfigurator
        /// <summary>
        /// Null until InitializeUserManagement has created the object.
        /// </summary>
        public IDeviceUserManagement UserManagement
        {
            get { return _userMgmt; }
        }
        #endregion

        #region IEditorPage Members

        /// <summary>
        /// Fixed page metadata: localized name, no icon, the control itself, a constant identifier,
        /// and a report that the page has an online mode.
        /// </summary>
        public string PageName
        {
            get { return Strings.UserManagementPageName; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }

        public string PageIdentifier
        {
            get { return "UserManagementPage"; }
        }

        public bool HasOnlineMode
        {
            get { return true; }
        }
        #endregion

        /// <summary>
        /// Runs before any models exist, so the version check fails and the legacy rules apply with
        /// null models. That disables the table panel and save button and shows the get-started
        /// text.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            UpdateControlStates();
        }

        /// <summary>
        /// Each tick retries initialization. The timer stays running until InitializeUserManagement
        /// reaches the point where the editor frame exists.
        /// </summary>
        private void _initTimer_Tick(object sender, EventArgs e)
        {
            InitializeUserManagement();
        }

        /// <summary>
        /// Does nothing once _userMgmt exists, so repeated calls from the timer, OnHandleCreated
        /// and CreatePrintPainter are harmless. If the frame is missing, it returns with the timer
        /// still running. After that, the timer is stopped for good, even if the later lookup
        /// fails. A missing online device, a null user management object, or any exception leaves
        /// the page disabled.
        /// </summary>
        private void InitializeUserManagement()
        {
            if (_userMgmt != null) return;
            if (_comEditor.DeviceEditorFrame == null) return;

            _initTimer.Enabled = false;
            try
            {
                IDeviceObject deviceObject6 = _comEditor.GetDeviceObject(false);
                Debug.Assert(deviceObject6 != null);
                // The device is found by the device object's Guid. If the result does not
                // implement IOnlineDevice6, the cast gives null and the page stays disabled.
                _onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(deviceObject6.MetaObject.ObjectGuid) as IOnlineDevice6;
                if (_onlineDevice == null)
                {
                    Enabled = false;
                    return;
                }
                // Lets a logout from elsewhere drop this page's connection state and empty the
                // lists.
                _onlineDevice.AfterDeviceLogout += _onlineDevice_AfterDeviceLogout;

                _userMgmt = _onlineDevice.CreateUserManagement();
                if (_userMgmt == null)
                {
                    Enabled = false;
                    return;
                }

                // The path is fixed once here for undo and redo. Every other branch re-evaluates
                // the version check on each call.
                if (AreRuntimeAndUserMgmtAtLeastSP16())
                {
                    _diableUndoRedo = true;
                }

                // Models are built before enabling, so the first UpdateControlStates already sees
                // real, though still empty, models.
                Reload();
                Enabled = true;
                UpdateControlStates();
            }
            catch
            {
                Enabled = false;
            }
        }

        /// <summary>
        /// Subscribed only on the direct path while connected. It re-reads both lists from the
        /// device with UploadAction, but only when the device reports a change this page did not
        /// start itself.
        /// </summary>
        private void OnUserListChangedExternally(object sender, OnlineEventArgs e)
        {
            if (_bConnectionEstablished && !_withinChangeOperation)
            {
                var uploadAction = new UploadAction(_groupListModel, _userListModel, _rightsMgmtPage, _userMgmt);
                uploadAction.Redo();
            }
        }

        /// <summary>
        /// Chooses the enabling rules by path on each call, so the rules follow the current online
        /// device and user management object.
        /// </summary>
        private void UpdateControlStates()
        {
            if (AreRuntimeAndUserMgmtAtLeastSP16())
            {
                UpdateControlStatesOnlineConfigMode();
                return;
            }
            UpdateControlStatesLegacyMode();
        }

        /// <summary>
        /// On the direct path, refresh and load from disk stay enabled, because restoring a backup
        /// opens its own connection. Saving a backup needs a connection. When connected and both
        /// lists are non-empty, edit and delete need exactly one selected top-level node. When
        /// connected with an empty list, the table is disabled. When disconnected, every edit
        /// button is disabled but the table panel keeps its previous Enabled state.
        /// </summary>
        private void UpdateControlStatesOnlineConfigMode()
        {
            _refreshButton.Enabled = true;
            _loadFromDiskButton.Enabled = true;
            _saveToDiskButton.Enabled = _bConnectionEstablished;

            if (_bConnectionEstablished)
            {
                _labelMode.Text = String.Format("{0} {1}", Strings.ModeSynchronized, Strings.ModeSynchronizedAdditional);

                if (_groupListModel != null && _groupListModel.Sentinel.ChildCount > 0 && _userListModel != null && _userListModel.Sentinel.ChildCount > 0)
                {
                    _tableLayoutPanel.Enabled = true;
                    int nSelCount = SelectedUserNodeCount;
                    
                    _addUserButton.Enabled = true;
                    _importUsersButton.Enabled = true;
                    _editUserButton.Enabled = (nSelCount == 1);
                    _deleteUserButton.Enabled = (nSelCount == 1);

                    int nSelCountGroup = SelectedGroupNodeCount;
                    _addGroupButton.Enabled = true;
                    // Group import is offered only while the users view shows at least one node.
                    _importGroupsButton.Enabled = _usersView.Nodes != null && _usersView.Nodes.Count > 0;
                    _editGroupButton.Enabled = (nSelCountGroup == 1);
                    _deleteGroupButton.Enabled = (nSelCountGroup == 1);

                }
                else
                {
                    _saveToDiskButton.Enabled = false;
                    _tableLayoutPanel.Enabled = false;
                    _labelMode.Text = Strings.ModeGetStarted;
                }
            }
            else
            {
                _labelMode.Text = Strings.ModeOfflineNotSupported;
                _addUserButton.Enabled = false;
                _importUsersButton.Enabled = false;
                _editUserButton.Enabled = false;
                _deleteUserButton.Enabled = false;
                _addGroupButton.Enabled = false;
                _importGroupsButton.Enabled = false;
                _editGroupButton.Enabled = false;
                _deleteGroupButton.Enabled = false;
            }
        }

        /// <summary>
        /// Loading a file is offered only while disconnected. Once both lists have entries, the
        /// label shows synchronized or offline according to the connection, and saving and editing
        /// are possible in either state. Otherwise the table is disabled and the get-started text
        /// is shown.
        /// </summary>
        private void UpdateControlStatesLegacyMode()
        {
            _loadFromDiskButton.Enabled = !_bConnectionEstablished;
            if (_groupListModel != null && _groupListModel.Sentinel.ChildCount > 0 && _userListModel != null && _userListModel.Sentinel.ChildCount > 0)
            {
                if (_bConnectionEstablished)
                    _labelMode.Text = Strings.ModeSynchronized;
                else
                    _labelMode.Text = Strings.ModeOffline;
                _saveToDiskButton.Enabled = true;
                _tableLayoutPanel.Enabled = true;
                int nSelCount = SelectedUserNodeCount;
                
                _addUserButton.Enabled = true;
                _importUsersButton.Enabled = true;
                _editUserButton.Enabled = (nSelCount == 1);
                _deleteUserButton.Enabled = (nSelCount == 1);

                int nSelCountGroup = SelectedGroupNodeCount;
                _addGroupButton.Enabled = true;
                _importGroupsButton.Enabled = _usersView.Nodes != null && _usersView.Nodes.Count > 0;
                _editGroupButton.Enabled = (nSelCountGroup == 1);
                _deleteGroupButton.Enabled = (nSelCountGroup == 1);
            }
            else
            {
                _saveToDiskButton.Enabled = false;
                _tableLayoutPanel.Enabled = false;
                _labelMode.Text = Strings.ModeGetStarted;
            }
        }

        /// <summary>
        /// Counts only selected nodes whose Parent is null, that is, rows at the top level. A
        /// selected child row gives 0, which disables edit and delete.
        /// </summary>
        private int SelectedUserNodeCount
        {
            get
            {
                int nCount = 0;
                foreach (TreeTableViewNode node in _usersView.SelectedNodes)
                {
                    if (node.Parent == null)
                        nCount++;
                }
                
                return nCount;
            }
        }

        /// <summary>
        /// Same top-level rule as the user count, applied to the groups view.
        /// </summary>
        private int SelectedGroupNodeCount
        {
            get
            {
                int nCount = 0;
                foreach (TreeTableViewNode node in _groupsView.SelectedNodes)
                {
                    if (node.Parent == null)
                        nCount++;
                }

                return nCount;
            }
        }
        /// <summary>
        /// Acts as a toggle. When connected, it disconnects, clears both lists and returns. When
        /// disconnected, it connects and fills the lists from the device, or on the legacy path may
        /// overwrite the device instead. The wait cursor and disabled toolbar are always restored
        /// in the finally block.
        /// </summary>
        private void _refreshButton_Click(object sender, EventArgs e)
        {
            bool bOverwriteConfig = false;

            // Disconnect
            if (_bConnectionEstablished)
            {
                // Clearing the flag first turns AfterDeviceLogout, raised during disconnect, into
                // a no-op, so the cleanup below runs only once.
                _bConnectionEstablished = false;

                if (_onlineDevice is ISupportsOnlineUserManagementItemsRefresh)
                {
                    ((ISupportsOnlineUserManagementItemsRefresh) _onlineDevice).OnlineUserManagementItemsChanged -= OnUserListChangedExternally;
                    _withinChangeOperation = false;
                }

                // Disconnect errors are swallowed so the local state below is reset in any case.
                try
                {
                    if (_onlineDevice != null && _onlineDevice.IsConnected)
                        _onlineDevice.SharedDisconnect(this);
                }
                catch
                {
                    // Handle silently
                }

                _refreshButton.CheckState = CheckState.Unchecked;
                Clear();
                UpdateControlStates();
                return;
            }

            // Connect
            if (!AreRuntimeAndUserMgmtAtLeastSP16() && _groupListModel != null && _groupListModel.Sentinel.ChildCount > 0 && _userListModel != null && _userListModel.Sentinel.ChildCount > 0)
            {
                // Asked only on the legacy path and only when both local lists already have
                // entries. -1 cancels before connecting. Choice 1 downloads the local lists to the
                // device after connecting, instead of reading the device's lists.
                int nChoice = APEnvironment.MessageService.MultipleChoicePrompt(Strings.PromptSwitchToSyncMode,
                                                                                new string[] { Strings.PromptSwitchToSyncMode_Option0, Strings.PromptSwitchToSyncMode_Option1 },
                                                                                0, true, "Prompt_OverwriteConfiguration");
                if (nChoice == -1) return;

                bOverwriteConfig = (nChoice == 1);
            }

            try
            {
                Cursor = Cursors.WaitCursor;
                _toolStrip.Enabled = false;
                try
                {
                    // If the cached device was disposed, it is looked up again by the editor's
                    // object Guid, resubscribed and connected once more. A second failure falls
                    // into the outer catch.
                    _onlineDevice.SharedConnect(this);
                }
                catch (ObjectDisposedException)
                {
                    _onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_comEditor.DeviceEditorFrame.Editor.ObjectGuid) as IOnlineDevice6;
                    _onlineDevice.AfterDeviceLogout += _onlineDevice_AfterDeviceLogout;
                    _onlineDevice.SharedConnect(this);
                }
                // Set before the reads below, because ExecuteAction-style logic and the enabling
                // rules depend on it.
                _bConnectionEstablished = true;
                _refreshButton.CheckState = CheckState.Checked;

                if (bOverwriteConfig)
                {
                    Download();
                }
                else
                {
                    // Default case: copies the device's users and groups into the models.
                    UploadAction uploadAction = new UploadAction(_groupListModel, _userListModel, _rightsMgmtPage, _userMgmt);
                    uploadAction.Redo();

                    try
                    {
                        if (AreRuntimeAndUserMgmtAtLeastSP16())
                        {
                            if (_onlineDevice is ISupportsOnlineUserManagementItemsRefresh)
                            {
                                // First remove handler to prevent multiple subscription, then add it
                                ((ISupportsOnlineUserManagementItemsRefresh) _onlineDevice).OnlineUserManagementItemsChanged -= OnUserListChangedExternally;
                                ((ISupportsOnlineUserManagementItemsRefresh) _onlineDevice).OnlineUserManagementItemsChanged += OnUserListChangedExternally;
                            }

                            // An empty device on the direct path triggers the activation command,
                            // with the device Guid as a batch argument, and then a second read. If
                            // both lists are still empty, the page disconnects and clears, so it
                            // remains in the get-started state.
                            if (_userMgmt.UserList.Count == 0 && _userMgmt.GroupList.Count == 0)
                            {
                                APEnvironment.Engine.CommandManager.GetCommand(GUID_ADDONLINEUSERCOMMAND).ExecuteBatch(new string[] { "ActivateUserMgmtForDevice", _comEditor.DeviceEditorFrame.Editor.ObjectGuid.ToString() });
                                uploadAction = new UploadAction(_groupListModel, _userListModel, _rightsMgmtPage, _userMgmt);
                                uploadAction.Redo();
                                if (_userMgmt.UserList.Count == 0 && _userMgmt.GroupList.Count == 0)
                                {
                                    _bConnectionEstablished = false;

                                    try
                                    {
                                        if (_onlineDevice != null && _onlineDevice.IsConnected)
                                            _onlineDevice.SharedDisconnect(this);
                                    }
                                    catch
                                    {
                                        // Handle silently
                                    }

                                    _refreshButton.CheckState = CheckState.Unchecked;
                                    Clear();
                                }
                            }
                        }
                        else if (_userListModel.Sentinel.ChildCount == 1)
                        {
                            // Legacy case with exactly one user named Administrator who is not the
                            // logged-on user. Yes downloads the local configuration and, on
                            // IOnlineDevice11, forces a disconnect. IOnlineDevice19 then resets
                            // the logged-on user, reconnects and reads again; other devices just
                            // clear. No disconnects and clears.
                            string stLoginUserName = UserManagementHelper.GetOnlineUserName(_onlineDevice);
                            string stName = (_userListModel.Sentinel.GetChild(0) as UserNode).User.Name;
                            if (stLoginUserName != stName && stName == ADMIN)
                            {
                                if (PromptResult.Yes ==
                                    APEnvironment.MessageService.Prompt(Strings.Prompt_ActivateUserManagement, PromptChoice.YesNo,
                                                                        PromptResult.Yes,
                                                                        "Prompt_ActivateUserManagement"))
                                {
                                    Download();

                                    // After the download the session is forced closed; the flag is
                                    // cleared first so the logout handler does nothing.
                                    if (_onlineDevice is IOnlineDevice11)
                                    {
                                        _bConnectionEstablished = false;
                                        ((IOnlineDevice11) _onlineDevice).ForceDisconnect();
                                        if (_onlineDevice is IOnlineDevice19)
                                        {
                                            ((IOnlineDevice19) _onlineDevice).ResetLoggedOnUser();
                                            _onlineDevice.SharedConnect(this);

                                            uploadAction = new UploadAction(_groupListModel, _userListModel, _rightsMgmtPage, _userMgmt);
                                            uploadAction.Redo();

                                            _bConnectionEstablished = true;
                                        }
                                        else
                                        {
                                            _refreshButton.CheckState = CheckState.Unchecked;
                                            Clear();
                                        }
                                    }
                                }
                                else
                                {
                                    _bConnectionEstablished = false;

                                    try
                                    {
                                        if (_onlineDevice != null && _onlineDevice.IsConnected)
                                            _onlineDevice.SharedDisconnect(this);
                                    }
                                    catch
                                    {
                                        // Handle silently
                                    }

                                    _refreshButton.CheckState = CheckState.Unchecked;
                                    Clear();
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Hide exception
                    }
                }

                // Reached after the post-connect stage, whose errors are swallowed. So the
                // connection flag keeps whatever value that stage left, and the enabling rules
                // follow that value.
                _bChanged = false;
                UpdateControlStates();


            }
            catch (Exception ex)
            {
                // Any connect failure forces a disconnect on IOnlineDevice11 devices, with errors
                // ignored. Only on the direct path are the flag, the check state and the lists
                // also reset.
                try
                {
                    if (_onlineDevice != null && _onlineDevice.IsConnected)
                    {
                        if (_onlineDevice is IOnlineDevice11)
                        {
                            ((IOnlineDevice11) _onlineDevice).ForceDisconnect();
                        }
                    }
                }
                catch
                {
                    // Handle silently
                }

                if (!(ex is OperationCanceledException) && !(ex is CancelledByUserException))
                {
                    // A failed interactive login is reported unless the exception asks to be
                    // handled silently. Cancellations of either kind are never reported.
                    if ((!(ex is InteractiveLoginFailedException)) || (!((InteractiveLoginFailedException)ex).ShouldBeHandledSilently))
                    {
                        APEnvironment.MessageService.Error(ex.Message, "Error_UploadingUserMgrFailed");
                    }
                }

                if (AreRuntimeAndUserMgmtAtLeastSP16())
                {
                    _bConnectionEstablished = false;
                    _refreshButton.CheckState = CheckState.Unchecked;

                    UpdateControlStates();
                    Clear();
                }
            }
            finally
            {
                Cursor = Cursors.Default;
                _toolStrip.Enabled = true;
            }
        }

        /// <summary>
        /// Writes the local configuration to the device. Errors other than
        /// OperationCanceledException are reported, subject to the silent-login rule, and are not
        /// rethrown, so callers such as ExecuteAction continue as if it had succeeded.
        /// </summary>
        private void Download()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                _toolStrip.Enabled = false;
                _userMgmt.Download();
            }
            catch (Exception ex)
            {
                if (!(ex is OperationCanceledException))
                {
                    if ((!(ex is InteractiveLoginFailedException)) || (!((InteractiveLoginFailedException) ex).ShouldBeHandledSilently))
                    {
                        APEnvironment.MessageService.Error(ex.Message, "Error_DownloadingUserMgrFailed");
                    }
                }
            }
            finally
            {
                Cursor = Cursors.Default;
                _toolStrip.Enabled = true;
            }
        }

        /// <summary>
        /// The policy service reads settings from the device only when it implements
        /// IOnlineDeviceSecurity. Otherwise ReadPasswordPolicySettings runs on an uninitialized
        /// service.
        /// </summary>
        private void InitializePasswordPolicyFromOnlineDeviceIfItsAnOnlineDeviceSecurity(IRuntimePasswordPolicyService policyService)
        {
            IOnlineDeviceSecurity onlineDeviceSecurity = _onlineDevice as IOnlineDeviceSecurity;
            if (onlineDeviceSecurity != null)
                policyService.Initialize(onlineDeviceSecurity);
        }

        #region User
        private void _addUserButton_Click(object sender, EventArgs e)
        {
            // The whole user list must carry the Create flag. Without it the add is refused before
            // any dialog is shown.
            if ((_userMgmt.UserList.Flags & DeviceUserManagementFlags.Create) != DeviceUserManagementFlags.Create)
            {
                APEnvironment.MessageService.Error(Strings.AddingUsersNotSupported, "Error_AddingUsersNotSupported");
                return;
            }

            string stPassword;
            string stgroup;
            bool bUserCanChangePassword = true;
            bool bUserMustChangePassword = false;

            string[] groups = null;

            // Builds the group choices with Administrator moved to the front and the rest kept in
            // order. For example, [Operator, Administrator, Service] becomes [Administrator,
            // Operator, Service]. With no groups, the dialog gets null.
            if (_userMgmt != null && _userMgmt.GroupList != null && _userMgmt.GroupList.Count>0)
            {
                List<string> glist = new List<string>(_userMgmt.GroupList.Count);
                for (int i = 0; i < _userMgmt.GroupList.Count; i++)
                {
                    if (_userMgmt.GroupList[i].Name == ADMIN)
                    {
                        glist.Insert(0, _userMgmt.GroupList[i].Name);
                    }
                    else
                    {
                        glist.Add(_userMgmt.GroupList[i].Name);
                    }
                }

                groups = glist.ToArray();
            }

            var runtimePasswordPolicyService = new RuntimePasswordPolicyService();
            InitializePasswordPolicyFromOnlineDeviceIfItsAnOnlineDeviceSecurity(runtimePasswordPolicyService);
            var runtimePasswordPolicy = runtimePasswordPolicyService.ReadPasswordPolicySettings();

            var uSParams = new X509UiServiceUserConfigurationDialogParameters
                               {
                                   ExistingUsername = null,
                                   Groups = groups,
                                   Caption = Strings.AddUser,
                                   IsAddingNewUser = true,
                                   UserCanChangeFlags = true,
                                   UserCanChangePassword = bUserCanChangePassword,
                                   UserMustChangePassword = bUserMustChangePassword,
                                   RuntimePasswordPolicy = runtimePasswordPolicy
                               };

            // The dialog writes password, group and option results back into uSParams by
            // reference. An empty or null user name means the user cancelled.
            string stUsername = APEnvironment.X509UIService5.ServeUserConfigurationDialog(ref uSParams);

            stPassword = uSParams.NewPassword;
            stgroup = uSParams.SelectedGroup;
            bUserCanChangePassword = uSParams.UserCanChangePassword;
            bUserMustChangePassword = uSParams.UserMustChangePassword;

            if (string.IsNullOrEmpty(stUsername))
            {
                return;
            }

            try
            {
                // Every new user starts with these four flags. Turning off "can change password"
                // removes PasswordEditable, leaving InternalUser, AlwaysRequestRightsForUser and
                // AlwaysRequestRightsForMethod.
                DeviceUserManagementFlags flags =
                    (DeviceUserManagementFlags.InternalUser
                   | DeviceUserManagementFlags.AlwaysRequestRightsForUser
                   | DeviceUserManagementFlags.AlwaysRequestRightsForMethod
                   | DeviceUserManagementFlags.PasswordEditable
                   );

                if (!bUserCanChangePassword)
                    flags &= ~DeviceUserManagementFlags.PasswordEditable;
                if (bUserMustChangePassword)
                    flags &= ~DeviceUserManagementFlags.PasswordUpToDate;

                // Direct path order: create the user on the device, mirror it into the local list,
                // then add it to the chosen group on the device and mirror that group. The group
                // lookup uses the name returned by the dialog. Any failure lands in the catch,
                // which resets the guard flag and reports an error.
                if (AreRuntimeAndUserMgmtAtLeastSP16())
                {
                    _withinChangeOperation = true;

                    IDeviceUserManagement3 um = (IDeviceUserManagement4)this._userMgmt;
                    um.AddOnlineUser(stUsername, stPassword, flags);

                    AddUserWithUpdateModel(stUsername, flags);
                    
                    IDeviceGroup group = _userMgmt.GroupList[stgroup];
                    group.UserMembers.Add(stUsername);
                    ((IDeviceUserManagement4)this._userMgmt).SetGroupConfig(stgroup, group.GroupMembers, group.UserMembers);
                    
                    EditGroupWithUpdateModel(stgroup, group.GroupMembers, group.UserMembers);
                    
                    _withinChangeOperation = false;
                }
                else
                {
                    // Legacy path: the action changes the models, is recorded for undo and is
                    // downloaded if connected.
                    ExecuteAction(new AddUserAction(_groupListModel, _userListModel, _userMgmt, stUsername, stPassword, stgroup, flags), true);
                }

            }
            catch
            {
                _withinChangeOperation = false;
                APEnvironment.MessageService.Error(Strings.CannotAddUser, "Error_CannotAddUser");
            }
        }

        private void _importUsersButton_Click(object sender, EventArgs e)
        {
            // Same Create-flag requirement as adding a single user, reported under its own prompt
            // key.
            if ((_userMgmt.UserList.Flags & DeviceUserManagementFlags.Create) != DeviceUserManagementFlags.Create)
            {
                APEnvironment.MessageService.Error(Strings.AddingUsersNotSupported, "Error_ImportingUsersNotSupported");
                return;
            }

            ImportUsersDialog dlg = new ImportUsersDialog();
            if (dlg.ShowDialog(this) != DialogResult.OK) return;

            Guid[] userIDs;
            string[] usernames;
            string[][] memberships;
            // The three arrays are parallel: index i of userIDs and usernames describes the same
            // project user.
            dlg.GetSelection(out userIDs, out usernames, out memberships);

            if (AreRuntimeAndUserMgmtAtLeastSP16())
            {
                try
                {
                    // Batches view updates for the loop. EndUpdate in the finally block keeps the
                    // view usable even if an import throws.
                    _usersView.BeginUpdate(); // performance

                    for (int i = 0; i < usernames.Length; i++)
                    {
                        Guid userID = userIDs[i];
                        string stUser = usernames[i];
                        // On the direct path, users that already exist on the device are skipped.
                        // Each remaining user is imported one at a time with its own password
                        // prompt.
                        if (_userMgmt.UserList[stUser] == null)
                        {
                            ImportUserFromProject(userID, stUser);
                        }
                    } // for
                }
                finally
                {
                    _usersView.EndUpdate();
                }
            }
            else
            {
                _withinChangeOperation = false;
                ExecuteAction(new ImportUsersAction(this, _usersView, _groupListModel, _userListModel, _userMgmt, userIDs, usernames, memberships), true);
            }
        }

        /// <summary>
        /// Asks for a password for one project user and creates it on the device with the default
        /// flag set. Cancelling the prompt skips this user without a message. Errors are reported
        /// but not rethrown, so import loops go on with the next user.
        /// </summary>
        private void ImportUserFromProject(Guid userId, string stUserName)
        {
            try
            {
                EnterPasswordDialog pdlg = new EnterPasswordDialog();
                pdlg.Initialize(userId, stUserName);
                if (pdlg.ShowDialog(this) == DialogResult.OK)
                {
                    _withinChangeOperation = true;
                    IDeviceUserManagement3 um = (IDeviceUserManagement4)_userMgmt;
                    um.AddOnlineUser(stUserName, pdlg.Password, DeviceUserManagementFlags.InternalUser | DeviceUserManagementFlags.AlwaysRequestRightsForUser
                                                                | DeviceUserManagementFlags.AlwaysRequestRightsForMethod | DeviceUserManagementFlags.PasswordEditable);

                    AddUserWithUpdateModel(stUserName, DeviceUserManagementFlags.InternalUser | DeviceUserManagementFlags.AlwaysRequestRightsForUser
                                                                                   | DeviceUserManagementFlags.AlwaysRequestRightsForMethod | DeviceUserManagementFlags.PasswordEditable);
                    _withinChangeOperation = false;
                }
            }
            catch
            {
                APEnvironment.MessageService.Error(Strings.CannotAddUser, "Error_CannotAddUserDuringImport");
            }
        }

        /// <summary>Get all groups where "Administrator" is allowed.</summary>
        private IList<IDeviceGroup> GetAdminGroups(IDeviceGroupList grps)
        {
            // Starts empty, so a list without an Administrator group produces an empty result and
            // the walk below never runs.
            IList<IDeviceGroup> groups = new List<IDeviceGroup>();
            IList<string> allowedGroups = new List<string>();

            // Search "Administrator" group
            foreach (IDeviceGroup group in grps)
            {
                if (group.Name == ADMIN)
                {
                    groups.Add(group);
                    allowedGroups = group.GroupMembers;
                    break;
                }
            } // foreach

            // Now range over all child groups
            while ((allowedGroups != null) && (allowedGroups.Count > 0))
            {
                // Breadth-first walk: each round collects groups named by the previous round that
                // are not yet collected, and gathers their GroupMembers for the next round.
                // Example: Administrator lists Service, Service lists Maintenance, which gives
                // [Administrator, Service, Maintenance]. A round that adds nothing yields an empty
                // list and ends the loop.
                IList<string> childGroupMemebers = new List<string>();
                foreach (IDeviceGroup group in grps)
                {
                    if ((allowedGroups.Contains(group.Name)) && (!groups.Contains(group)))
                    {
                        groups.Add(group);
                        childGroupMemebers.AddRange(group.GroupMembers);
                    }
                } // foreach
                allowedGroups = childGroupMemebers;
            } // while

            return groups;
        }

        /// <summary>
        /// Tests all bits of searchFlag only when it is one of the listed single flags. Any other
        /// value, including combinations, returns false. Example: flags
        /// InternalUser|PasswordEditable with search PasswordEditable gives true; searching for
        /// InternalUser|PasswordEditable gives false.
        /// </summary>
        private bool ContainsDeviceUserManagementFlag(DeviceUserManagementFlags flags, DeviceUserManagementFlags searchFlag)
        {
            if ((searchFlag == DeviceUserManagementFlags.InternalUser) || (searchFlag == DeviceUserManagementFlags.DisallowLoginForUser)
                || (searchFlag == DeviceUserManagementFlags.AlwaysRequestRightsForUser) || (searchFlag == DeviceUserManagementFlags.AlwaysRequestRightsForMethod)
                || (searchFlag == DeviceUserManagementFlags.PasswordUpToDate) || (searchFlag == DeviceUserManagementFlags.PasswordEditable)
                || (searchFlag == DeviceUserManagementFlags.AlwaysAllowMethodsForUser) || (searchFlag == DeviceUserManagementFlags.AlwaysDisallowMethodsForUser)
                || (searchFlag == DeviceUserManagementFlags.AlwaysEncrypt)
                || (searchFlag == DeviceUserManagementFlags.DisallowRuleAdministrationForUser) || (searchFlag == DeviceUserManagementFlags.DisallowLoginForUser))

            {
                return ((flags & searchFlag) == searchFlag);
            }
            return false;
        }

        /// <summary>
        /// Edit permission means the logged-on user's own entry has InternalUser. Admin means that
        /// name is a user member of any group reached by GetAdminGroups. Both stay false when the
        /// name is not found. Names are matched exactly.
        /// </summary>
        private void GetUserPermissionAndCheckAdminState(out bool meHasEditPermission, out bool meIsLoggedOnAdmin)
        {
            meHasEditPermission = false;
            meIsLoggedOnAdmin = false;

            // First check flags for permission to modify user
            foreach (IDeviceUser aUser in _userMgmt.UserList)
            {
                if (aUser.Name == _onlineDevice.LoggedOnUsername)
                {
                    meHasEditPermission =
                        ContainsDeviceUserManagementFlag(aUser.Flags, DeviceUserManagementFlags.InternalUser);
                    break;
                }
            }

            // Now check whether logged user is administrator
            foreach (IDeviceGroup @group in GetAdminGroups(_userMgmt.GroupList))
            {
                if (@group.UserMembers.Contains(_onlineDevice.LoggedOnUsername))
                {
                    meIsLoggedOnAdmin = true;
                    break;
                }
            } // foreach
        }

        /// <summary>
        /// Only one selected node can be edited, and it must map to a user; other selections return
        /// without a message.
        /// </summary>
        private void _editUserButton_Click(object sender, EventArgs e)
        {
            //Check selected nodes
            if (_usersView.SelectedNodes.Count != 1)
                return;

            var modelNode = _usersView.GetModelNode(_usersView.SelectedNodes[0]) as UserNode;

            if (modelNode == null)
                return;

            //Check runtime support
            bool meHasEditPermission;
            bool meIsLoggedOnAdmin;
            // Editing is allowed for an admin, or for the logged-on user on their own account with
            // edit permission. Example: logged on as op without admin membership, op may edit op
            // if it has InternalUser, but editing any other user shows an error.
            GetUserPermissionAndCheckAdminState(out meHasEditPermission, out meIsLoggedOnAdmin);

            //If currently logon user and no permission to edit, abort
            if (!((modelNode.User.Name == _onlineDevice.LoggedOnUsername && meHasEditPermission) || meIsLoggedOnAdmin))
            {
                APEnvironment.MessageService.Error(Strings.EditingUserNotSupported, "Error_EditingUserNotSupported");
                return;
            }

            string stPassword;
            bool keepPassword;
            // Dialog defaults come from the current flags: "can change" from PasswordEditable, and
            // "must change" when PasswordUpToDate is absent.
            bool bUserCanChangePassword = ContainsDeviceUserManagementFlag(modelNode.User.Flags, DeviceUserManagementFlags.PasswordEditable);
            bool bUserMustChangePassword = !ContainsDeviceUserManagementFlag(modelNode.User.Flags, DeviceUserManagementFlags.PasswordUpToDate);

            IRuntimePasswordPolicyService passwordSettingsService = new RuntimePasswordPolicyService();
            var deviceSecurity = _onlineDevice as IOnlineDeviceSecurity;
            if (deviceSecurity != null)
                passwordSettingsService.Initialize(deviceSecurity);
            IRuntimePasswordPolicy runtimePasswordPolicy = passwordSettingsService.ReadPasswordPolicySettings();

            // A password is required only on the legacy path. On the direct path the dialog may
            // report KeepPassword, and the credentials are then left untouched.
            var userConfigParameters = new X509UiServiceUserConfigurationDialogParameters
                                           {
                                               ExistingUsername = modelNode.User.Name,
                                               Groups = null,
                                               Caption = String.Format(Strings.EditUser, modelNode.User.Name),
                                               IsAddingNewUser = false,
                                               UserCanChangeFlags = true,
                                               UserMustEnterPassword = !(AreRuntimeAndUserMgmtAtLeastSP16()),
                                               UserCanChangePassword = bUserCanChangePassword,
                                               UserMustChangePassword = bUserMustChangePassword,
                                               RuntimePasswordPolicy = runtimePasswordPolicy
                                           };

            string stUsername = APEnvironment.X509UIService5.ServeUserConfigurationDialog(ref userConfigParameters);
            stPassword = userConfigParameters.NewPassword;
            keepPassword = userConfigParameters.KeepPassword;
            bUserCanChangePassword = userConfigParameters.UserCanChangePassword;
            bUserMustChangePassword = userConfigParameters.UserMustChangePassword;


            if (String.IsNullOrEmpty(stUsername))
                return;

            try
            {
                DeviceUserManagementFlags flags = DeviceUserManagementFlags.InternalUser
                   | DeviceUserManagementFlags.AlwaysRequestRightsForUser
                   | DeviceUserManagementFlags.AlwaysRequestRightsForMethod
                   | DeviceUserManagementFlags.PasswordEditable
                   ;

                if (!bUserCanChangePassword)
                    flags &= ~DeviceUserManagementFlags.PasswordEditable;
                if (bUserMustChangePassword)
                    flags &= ~DeviceUserManagementFlags.PasswordUpToDate; 

                
                // Legacy path: the action edits the models and downloads if connected, then
                // returns before any direct device calls.
                if (!(AreRuntimeAndUserMgmtAtLeastSP16()))
                {
                    ExecuteAction(new EditUserAction(modelNode, _groupListModel, _userListModel, stUsername, stPassword, 
                                                     flags), true);
                    return;
                }


                // Direct path: credentials are sent only for a new password, flags are always
                // sent, and the local node is updated last.
                if(!keepPassword)
                    ((IDeviceUserManagement4)(this._userMgmt)).SetCredentialsUser(stUsername, stPassword);
                
                ((IDeviceUserManagement4)(this._userMgmt)).SetPropertyUser(stUsername, flags);

                EditUserWithUpdateModel(stUsername, flags);
            }
            catch
            {
                APEnvironment.MessageService.Error(Strings.CannotEditUser, "Error_CannotEditUserButtonClick");
            }
        }

        private void _deleteUserButton_Click(object sender, EventArgs e)
        {
            if (_usersView.SelectedNodes.Count != 1)
                return;

            var modelNode = _usersView.GetModelNode(_usersView.SelectedNodes[0]) as UserNode;

            if (modelNode == null)
                return;

            // Check if user is in owner group and if this group has delete permissions
            IDeviceGroup deviceGroupOwner = _userMgmt.GroupList["Owner"];
            // If the user is in an Owner group whose flags lack the tested bit, deletion is
            // refused only when that user is the group's sole member. Otherwise it goes straight
            // to deletion, skipping the Delete-flag and current-user checks below.
            if (deviceGroupOwner != null && deviceGroupOwner.UserMembers.Contains(modelNode.User.Name) && ((deviceGroupOwner.Flags & (DeviceUserManagementFlags)0x20) != (DeviceUserManagementFlags)0x20))
            {
                if (deviceGroupOwner.UserMembers.Count == 1)
                {
                    APEnvironment.MessageService.Error(Strings.DeletingUserNotSupported, "Error_DeletingUserNotSupportedButtonClickOnlyOneGroupLeft");
                    return;
                }
            }
            else if ((modelNode.User.Flags & DeviceUserManagementFlags.Delete) != DeviceUserManagementFlags.Delete)
            {
                APEnvironment.MessageService.Error(Strings.DeletingUserNotSupported, "Error_DeletingUserNotSupportedButtonClick");
                return;
            }
            else if (modelNode.User.Name == _labelOnlineUser.Text)
            {
                // The current online user name is the toolbar label text last set by _updateTimer.
                // Deleting that user needs an explicit OK.
                string stMsg = string.Format(Strings.PromptDeletingCurrentOnlineUser, modelNode.User.Name);
                if (APEnvironment.MessageService.Prompt(stMsg, PromptChoice.OKCancel, PromptResult.Cancel, "Prompt_DeletingCurrentOnlineUser") != PromptResult.OK)
                    return;
            }

            try
            {
                if (AreRuntimeAndUserMgmtAtLeastSP16())
                {
                    PromptResult result;
                    // The prompt appears until its checkbox is ticked. From then on, the answer
                    // given at that moment is reused for every later user delete.
                    if (!_bDontAskAgainForDeleteUser)
                    {
                        string data = Strings.PromptDeleteUserPermanently;
                        var dontAskProvider = new DontAskAgainProvider();
                        result = APEnvironment.MessageService.PromptWithCustomControls(data, dontAskProvider, PromptChoice.YesNo, PromptResult.Yes, null, null, "CustomPromptDeleteUsers");
                        Debug.Assert(dontAskProvider.ControlToSelect is CheckBox, "Unexpected new control in DontAskAgainProvider!");
                        _bDontAskAgainForDeleteUser = ((CheckBox)dontAskProvider.ControlToSelect).Checked;
                        _lastDeleteUserResult = result;
                    }
                    else
                    {
                        result = _lastDeleteUserResult;
                    }
                    if (result == PromptResult.Yes)
                    {
                        _withinChangeOperation = true;

                        var um = (IDeviceUserManagement2)(IDeviceUserManagement4)this._userMgmt;
                        um.RemoveOnlineUser(modelNode.User.Name, "");

                        // The group list is refilled because group nodes show user members that
                        // this deletion may change.
                        DeleteUserWithUpdateModel(modelNode.User.Name);
                        
                        _withinChangeOperation = false;
                    }
                }
                else
                {
                    ExecuteAction(new DeleteUserAction(_groupListModel, _userListModel, _userMgmt, modelNode.User.Name), true);
                }
            }
            catch
            {
                _withinChangeOperation = false;
                APEnvironment.MessageService.Error(Strings.CannotDeleteUser, "Error_DeletingUserFailed");
            }
        }


        private void _usersView_SelectionChanged(object sender, EventArgs e)
        {
            // Selection drives the one-selected-node rule for the edit and delete buttons.
            UpdateControlStates();
        }

        private void _usersView_DoubleClick(object sender, EventArgs e)
        {
            // Double-click goes through the same checks as the edit button.
            _editUserButton_Click(sender, e);
        }
        #endregion

        #region Group
        private void _addGroupButton_Click(object sender, EventArgs e)
        {
            // The group list must carry the Create flag before any dialog opens.
            if ((_userMgmt.GroupList.Flags & DeviceUserManagementFlags.Create) != DeviceUserManagementFlags.Create)
            {
                APEnvironment.MessageService.Error(Strings.AddingGroupsNotSupported, "Error_AddingGroupsNotSupportedButtonClick");
                return;
            }

            // The dialog gets the same path flag, so it can adapt to direct or legacy editing.
            bool bAreRuntimeAndUserMgmtAtLeastSP16 = AreRuntimeAndUserMgmtAtLeastSP16() && this._userMgmt is IDeviceUserManagement4;
            AddEditGroupDialog dlg = new AddEditGroupDialog();
            dlg.Initialize(Strings.AddGroup, String.Empty, true, _userMgmt, bAreRuntimeAndUserMgmtAtLeastSP16);
            if (dlg.ShowDialog(this) != DialogResult.OK)
                return;

            try
            {
                if (bAreRuntimeAndUserMgmtAtLeastSP16)
                {
                    this._withinChangeOperation = true;
                    ((IDeviceUserManagement4)this._userMgmt).AddGroup(dlg.GroupName, (IList<string>)dlg.GroupMembers, (IList<string>)dlg.UserMembers);

                  
                    AddGroupWithUpdateModel(dlg.GroupName, dlg.GroupMembers, dlg.UserMembers);


                    this._withinChangeOperation = false;
                }
                else
                {
                    // Legacy path: the member arrays go to the action with users before groups.
                    ExecuteAction(new AddGroupAction(_groupListModel, _userListModel, _rightsMgmtPage, _userMgmt, dlg.GroupName, dlg.UserMembers.ToArray(), dlg.GroupMembers.ToArray()), true);
                }
            }
            catch
            {
                this._withinChangeOperation = false;
                APEnvironment.MessageService.Error(Strings.CannotAddGroup, "Error_CannotAddGroupButtonClick");
            }
        }
        #endregion

        private void _importGroupsButton_Click(object sender, EventArgs e)
        {
            if ((_userMgmt.GroupList.Flags & DeviceUserManagementFlags.Create) != DeviceUserManagementFlags.Create)
            {
                APEnvironment.MessageService.Error(Strings.AddingGroupsNotSupported, "Error_ImportingGroupsNotSupportedButtonClick");
                return;
            }

            // The import dialog gets the path flag; on the direct path it also returns a user name
            // to project ID map for creating missing members.
            bool bAreRuntimeAndUserMgmtAtLeastSP16 = AreRuntimeAndUserMgmtAtLeastSP16();
            ImportGroupsDialog dlg = new ImportGroupsDialog(bAreRuntimeAndUserMgmtAtLeastSP16);
            if (dlg.ShowDialog(this) != DialogResult.OK)
                return;

            String[] stGroupNames;
            String[][] stUserMemberships;
            Dictionary<string, Guid> usernameToID;
            // Group names and membership arrays are parallel by index.
            dlg.GetSelection(out stGroupNames, out stUserMemberships, out usernameToID);

            try
            {
                if (bAreRuntimeAndUserMgmtAtLeastSP16)
                {
                    HandleGroupImportFromProject(stGroupNames, stUserMemberships, usernameToID);
                }
                else
                {
                    this._withinChangeOperation = false;
                    ExecuteAction(new ImportGroupsAction(_groupsView, _groupListModel, _userListModel, _rightsMgmtPage, _userMgmt, stGroupNames, stUserMemberships), true);
                }
            }
            catch
            {
                APEnvironment.MessageService.Error(Strings.CannotAddGroup, "Error_CannotAddGroupRedo");
            }
        }

        private void HandleGroupImportFromProject(string[] groupNames, string[][] groupMemberships, Dictionary<string, Guid> usernameToID)
        {
            try
            {
                // Batches group view updates; EndUpdate in the finally block runs even if creating
                // a group throws.
                _groupsView.BeginUpdate(); // performance
                _withinChangeOperation = true;
                // before creating groups, we must create users that are included in these groups
                for (int groupIndex = 0; groupIndex < groupNames.Length; groupIndex++)
                {
                    string stGroupName = groupNames[groupIndex];
                    string[] users = groupMemberships[groupIndex];
                    // Groups that already exist on the device are skipped entirely, including
                    // their members.
                    if (_userMgmt.GroupList[stGroupName] == null)
                    {
                        foreach (String s in users)
                        {
                            Guid userID;
                            // A member user is created first only when it is missing on the device
                            // and known in the project map. Names that are neither are still
                            // listed as members of the new group.
                            if (_userMgmt.UserList[s] == null
                                && usernameToID.TryGetValue(s, out userID))
                            {
                                ImportUserFromProject(userID, s);
                            }
                        }

                        ((IDeviceUserManagement4)this._userMgmt).AddGroup(stGroupName, new List<string>(), users);
                        // Imported groups get no subgroups; only user members are taken over.
                        AddGroupWithUpdateModel(stGroupName, new List<string>(), users);
                    }
                }

                this._withinChangeOperation = false;

                // The rights page is told about the new groups once, after the whole batch.
                if(_rightsMgmtPage!=null)
                    _rightsMgmtPage.InvalidateGroups();
            }
            finally
            {
                _groupsView.EndUpdate();
            }
        }

        /// <summary>
        /// Requires exactly one selected group node and the Edit flag on that group.
        /// </summary>
        private void _editGroupButton_Click(object sender, EventArgs e)
        {
            //Check selected nodes
            if (_groupsView.SelectedNodes.Count != 1)
                return;

            var modelNode = _groupsView.GetModelNode(_groupsView.SelectedNodes[0]) as GroupNode;

            if (modelNode == null)
                return;

            //Check runtime support
            if ((modelNode.Group.Flags & DeviceUserManagementFlags.Edit) != DeviceUserManagementFlags.Edit)
            {
                APEnvironment.MessageService.Error(Strings.EditingGroupNotSupported, "Error_EditingGroupNotSupportedButtonCLick");
                return;
            }

            bool bAreRuntimeAndUserMgmtAtLeastSP16 = AreRuntimeAndUserMgmtAtLeastSP16() && this._userMgmt is IDeviceUserManagement4;
            bool bUserHasPermissionToRemoveFromOwnerGroup = false;

            AddEditGroupDialog dlg = new AddEditGroupDialog();
            // The third argument is fixed to false here, where adding passes true.
            dlg.Initialize(String.Format(Strings.EditGroup, modelNode.Group.Name), modelNode.Group.Name, bUserHasPermissionToRemoveFromOwnerGroup, _userMgmt, bAreRuntimeAndUserMgmtAtLeastSP16);
            if (dlg.ShowDialog(this) != DialogResult.OK)
                return;
            
            try
            {
                if (bAreRuntimeAndUserMgmtAtLeastSP16)
                {
                    ((IDeviceUserManagement4) this._userMgmt).SetGroupConfig(dlg.GroupName, (IList<string>) dlg.GroupMembers,
                                                                             (IList<string>) dlg.UserMembers); 
                    // The device gets the new configuration first, then the local group's
                    // membership lists are synchronized to it.
                    EditGroupWithUpdateModel(dlg.GroupName, dlg.GroupMembers, dlg.UserMembers);
                }
                else
                {
                    ExecuteAction(new EditGroupAction(modelNode, _groupListModel, _userListModel, _rightsMgmtPage, dlg.GroupName, dlg.UserMembers.ToArray(), dlg.GroupMembers.ToArray()), true);
                }
            }
            catch
            {
                APEnvironment.MessageService.Error(Strings.CannotEditGroup, "Error_EditingGroupFailed");
            }
        }

        private void _deleteGroupButton_Click(object sender, EventArgs e)
        {
            if (_groupsView.SelectedNodes.Count != 1)
                return;

            var modelNode = _groupsView.GetModelNode(_groupsView.SelectedNodes[0]) as GroupNode;

            if (modelNode == null)
                return;

            if ((modelNode.Group.Flags & DeviceUserManagementFlags.Delete) != DeviceUserManagementFlags.Delete)
            {
                APEnvironment.MessageService.Error(Strings.DeletingGroupNotSupported, "Error_DeletingGroupNotSupported");
                return;
            }

            try
            {
                // Direct path: same don't-ask-again rule as user deletion, with its own remembered
                // answer. Legacy path: a confirmation naming the group every time.
                if (AreRuntimeAndUserMgmtAtLeastSP16())
                {
                    PromptResult result;
                    if (!_bDontAskAgainForDeleteGroup)
                    {
                        var data = Strings.PromptDeleteGroupPermanently;
                        var dontAskProvider = new DontAskAgainProvider();
                        result = APEnvironment.MessageService.PromptWithCustomControls(data, dontAskProvider, PromptChoice.YesNo, PromptResult.Yes, null, null, "CustomPromptDeleteGroup");
                        Debug.Assert(dontAskProvider.ControlToSelect is CheckBox, "Unexpected new control in DontAskAgainProvider!");
                        _bDontAskAgainForDeleteGroup = ((CheckBox)dontAskProvider.ControlToSelect).Checked;
                        _lastDeleteGroupResult = result;
                    }
                    else
                    {
                        result = _lastDeleteGroupResult;
                    }
                    if (result == PromptResult.Yes)
                    {
                        _withinChangeOperation = true;
                   
                        ((IDeviceUserManagement4)this._userMgmt).RemoveGroup(modelNode.Group.Name);
               
                        DeleteGroupWithUpdateModel(modelNode.Group.Name);
                  
                        _withinChangeOperation = false;
                    }
                }
                else
                {
                    if (APEnvironment.MessageService.Prompt(String.Format(Strings.DeleteGroup, modelNode.Group.Name), PromptChoice.YesNo,
                                                            PromptResult.Yes, "Prompt_DeleteGroup") == PromptResult.Yes)
                    {
                        // The action removes the group from the models, is recorded for undo and
                        // is downloaded if connected.
                        ExecuteAction(new DeleteGroupAction(_groupListModel, _userListModel, _rightsMgmtPage, _userMgmt, modelNode.Group.Name), true);
                    }
                }
            }
            catch
            {
                _withinChangeOperation = false;
                APEnvironment.MessageService.Error(Strings.CannotDeleteGroup, "Error_DeletingGroupFailed");
            }
        }

        private void _groupsView_SelectionChanged(object sender, EventArgs e)
        {
            // Keeps the group edit and delete buttons in step with the selection.
            UpdateControlStates();
        }

        private void _groupsView_DoubleClick(object sender, EventArgs e)
        {
            _editGroupButton_Click(sender, e);
        }

        private void _saveToDiskButton_Click(object sender, EventArgs e)
        {
            // The direct path saves an encrypted runtime backup; the legacy path saves the local
            // configuration as XML.
            if (AreRuntimeAndUserMgmtAtLeastSP16())
            {
                SaveRuntimeBackupToDisk();
                return;
            }
            SaveToDisk();
        }

        /// <summary>
        /// Returns false when the dialog is cancelled or writing fails; failures are reported, not
        /// thrown.
        /// </summary>
        private bool SaveToDisk()
        {
            if (_saveToDiskDialog.ShowDialog(this) != DialogResult.OK) return false;

            try
            {
                Cursor = Cursors.WaitCursor;

                // The user management object writes its own content between the document start and
                // end; the file is created through AuthFile.
                using (XmlTextWriter writer = new XmlTextWriter(AuthFile.Create(_saveToDiskDialog.FileName), null))
                {
                    writer.Formatting = Formatting.Indented;
                    writer.WriteStartDocument();
                    _userMgmt.Save(writer);
                    writer.WriteEndDocument();
                }

                return true;
            }
            catch (Exception e)
            {
                APEnvironment.MessageService.Error(e.Message, "Error_SavingToDiskFailed");
                return false;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private bool SaveRuntimeBackupToDisk()
        {
            try
            {
                string stPropmt = Strings.UserManagement_CreateBackup;
                var pdlg = new EnterBackupPasswordDialog();
                pdlg.Initialize(stPropmt);

                string stFilePath = "";
                string stBackupFileName = "";
                // The device writes the backup to a file it chooses and returns that path and a
                // suggested name. Cancelling the password prompt exports nothing.
                if (pdlg.ShowDialog(this)==DialogResult.OK)
                {
                    ((IDeviceUserManagement4)this._userMgmt).ExportUserManagement(pdlg.Password, out stFilePath, out stBackupFileName);
                }
                else
                {
                    return false;
                }

                // File dialog state is restored under a fixed key so the last folder is offered
                // again.
                Guid guidBackupFileState = new Guid("{22967B1E-13AC-4A78-918F-BA1B5BFF931D}");
                FileDialogHelper.RestoreState(this._saveBackupToDiskDialog, guidBackupFileState);

                _saveBackupToDiskDialog.FileName = Path.GetFileName(stBackupFileName);
                // Cancelling the save dialog deletes the already exported file, so nothing is left
                // behind.
                if (_saveBackupToDiskDialog.ShowDialog(this) != DialogResult.OK)
                {
                    if (AuthFile.Exists(stFilePath))
                        AuthFile.Delete(stFilePath);

                    return false;
                }

                Cursor = Cursors.WaitCursor;

                // The export is copied to the chosen path, overwriting an existing file, then the
                // exported file is deleted.
                if (AuthFile.Exists(stFilePath))
                {
                    AuthFile.Copy(stFilePath, _saveBackupToDiskDialog.FileName, true);
                    AuthFile.Delete(stFilePath);
                }

                return true;
            }
            catch (Exception exc)
            {
                APEnvironment.MessageService.Error(exc.Message, "Error_SavingBackupToDiskFailed");
                return false;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void _loadFromDisk_Click(object sender, EventArgs e)
        {
            if (AreRuntimeAndUserMgmtAtLeastSP16())
            {
                RestoreDeviceUserManagementFromDisk();
                return;
            }
            // On the legacy path an existing local configuration is replaced only after a Yes; the
            // prompt's default is No.
            if (_groupListModel != null && _groupListModel.Sentinel.ChildCount > 0 && _userListModel != null && _userListModel.Sentinel.ChildCount > 0)
            {
                if (APEnvironment.MessageService.Prompt(Strings.PromptOverwriteConfiguration, PromptChoice.YesNo,
                                                        PromptResult.No, "Prompt_OverwriteConfiguration") != PromptResult.Yes) return;
            }
            LoadUsersFromDisk();
        }

        private void RestoreDeviceUserManagementFromDisk()
        {
            // A separate consumer object holds this temporary connection, so the finally block
            // releases only it and never the page's own connection held under this.
            var consumer = new Object();
            bool loginPerformed = false;
            try
            {
                // Connects only when the page is not connected already. loginPerformed records
                // whether cleanup in the finally block must disconnect and restore the buttons.
                if (!_bConnectionEstablished)
                {
                    loginPerformed = true;
                    _refreshButton.Enabled = false;
                    _loadFromDiskButton.Checked = true;
                    Cursor = Cursors.WaitCursor;
                    try
                    {
                        _onlineDevice.SharedConnect(consumer);
                    }
                    catch (ObjectDisposedException)
                    {
                        _onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_comEditor.DeviceEditorFrame.Editor.ObjectGuid) as IOnlineDevice6;
                        _onlineDevice.AfterDeviceLogout += _onlineDevice_AfterDeviceLogout;
                        _onlineDevice.SharedConnect(consumer);
                    }
                    Cursor = Cursors.Default;
                }

                Guid guidFileState = new Guid("{7373FE37-9C30-4D36-8648-92058D165FC4}");
                FileDialogHelper.RestoreState(this._loadBackupFromDiskDialog, guidFileState);

                // Cancelling still passes through the finally block, which disconnects the
                // temporary connection.
                if (_loadBackupFromDiskDialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                FileDialogHelper.StoreState(this._loadBackupFromDiskDialog, guidFileState);

                string stPropmt = Strings.UserManagement_RestoreBackup;
                var pdlg = new EnterBackupPasswordDialog();
                pdlg.Initialize(stPropmt);

                if (pdlg.ShowDialog(this) == DialogResult.OK)
                {
                    Cursor = Cursors.WaitCursor;
                    ((IDeviceUserManagement4)this._userMgmt).ImportUserManagement(pdlg.Password, _loadBackupFromDiskDialog.FileName);
                    // The lists are re-read only when the page itself is connected; after a
                    // temporary connection they stay as they were.
                    if (_bConnectionEstablished == true)
                    {
                        UploadAction uploadAction = new UploadAction(_groupListModel, _userListModel, _rightsMgmtPage, _userMgmt);
                        uploadAction.Redo();
                    }

                }

            }
            catch (Exception exc)
            {
                // Any failure other than a user cancel is reported; in all failure cases the lists
                // are emptied.
                if (!(exc is CancelledByUserException))
                {
                    APEnvironment.MessageService.Error(exc.Message, "Error_LoadingBackupFromDiskFailed");
                }
                Clear();
                UpdateControlStates();
            }
            finally
            {
                try
                {
                    // Disconnect errors are ignored so the button and cursor state are still
                    // restored.
                    if (loginPerformed && _onlineDevice != null && _onlineDevice.IsConnected)
                        _onlineDevice.SharedDisconnect(consumer);
                }
                catch
                {
                    // Hide exception
                }
                if (loginPerformed)
                {
                    _loadFromDiskButton.Checked = false;
                    UpdateControlStates();
                }
                Cursor = Cursors.Default;
            }
        }


        public void LoadUsersFromDisk()
        {
            // Dialog state is restored and, after OK, stored under a fixed key, keeping the last
            // location between uses.
            Guid guidFileState = new Guid("{64141B3B-E5BC-475d-8A20-7E47F768AB71}");
            FileDialogHelper.RestoreState(this._loadFromDiskDialog, guidFileState);

            if (_loadFromDiskDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            FileDialogHelper.StoreState(this._loadFromDiskDialog, guidFileState);

            try
            {
                Cursor = Cursors.WaitCursor;
                // Runs the load action directly, so it is not recorded in the undo history, and
                // clears the unsaved-changes flag.
                LoadFromDiscAction loadFromDiscAction = new LoadFromDiscAction(_groupListModel, _userListModel, _rightsMgmtPage, _userMgmt, _loadFromDiskDialog.FileName);
                loadFromDiscAction.Redo();

                _bChanged = false;
                UpdateControlStates();
            }
            catch (Exception exc)
            {
                APEnvironment.MessageService.Error(exc.Message,
                                                   "Error_LoadingFromDiskFailed");
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Does nothing before initialization. Otherwise it builds fresh models and binds them,
        /// discarding the previous ones and any selection.
        /// </summary>
        internal void Reload()
        {
            if (_userMgmt == null)
            {
                return;
            }

            _userListModel = new UserListModel(_usersView, _userMgmt);
            _usersView.Model = _userListModel;

            _groupListModel = new GroupListModel(_groupsView, _userMgmt);
            _groupsView.Model = _groupListModel;

            UpdateControlStates();
        }

        #region IEditorPage2 Members

        /// <summary>
        /// Nothing is persisted on commit; data lives on the device or in files.
        /// </summary>
        internal void Save(bool bCommit)
        {

        }
        #endregion

        #region IPrintable Members
        public IPrintPainter CreatePrintPainter(long nPosition, int nLength)
        {
            // Tries initialization first; if the frame is not ready, the painter receives a null
            // user management object.
            InitializeUserManagement();

            return new UserManagementPrintPainter(_userMgmt);
        }
        #endregion

        private void _updateTimer_Tick(object sender, EventArgs e)
        {
            // Runs every 500 ms. A null name hides the online-user label, the name and the
            // separator before them; the shown text is also what user deletion compares against.
            string stName = UserManagementHelper.GetOnlineUserName(_onlineDevice);
            if (stName == null)
            {
                _label1.Visible = false;
                _labelOnlineUser.Visible = false;
                _separator1.Visible = false;
                return;
            }
            _label1.Visible = true;
            _labelOnlineUser.Visible = true;
            _separator1.Visible = true;

            _labelOnlineUser.Text = stName;
        }
        #region IHighLighter Members

        /// <summary>
        /// Highlighting and selection are not supported on this page, so these calls do nothing.
        /// </summary>
        public void Mark(long nPosition, int nLength, object tag)
        {
            // Do nothing
        }

        public void UnmarkAll(object tag)
        {
            // Do nothing
        }

        public void Select(long nPosition, int nLength)
        {
            // Do nothing
        }
        #endregion

        #region IMarkableEditorPage Members

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Only undo and redo are supported, and only while the undo manager allows them.
            if (commandGuid == GUID_EDITUNDOCOMMAND)
                return CanUndo;

            if (commandGuid == GUID_EDITREDOCOMMAND)
                return CanRedo;
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // Unknown command Guids are ignored.
            if (commandGuid == GUID_EDITUNDOCOMMAND)
                Undo();

            if (commandGuid == GUID_EDITREDOCOMMAND)
                Redo();
        }

        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            // Reports an empty selection at position zero.
            lPosition = 0;
            sOffset = 0;
            nLength = 0;
        }
        #endregion

        #region IMarkableEditor Undo/Redo related code
        bool CanUndo
        {
            get
            {
                // False on the direct path whatever the undo manager holds.
                if (_diableUndoRedo)
                    return false;
                return _undoMgr.CanUndo;
            }
        }

        bool CanRedo
        {
            get
            {
                if (_diableUndoRedo)
                    return false;
                return _undoMgr.CanRedo;
            }
        }

        void ExecuteAction(IUndoableAction action, bool bPerform)
        {
            // Performs the action, records it, then downloads it at once when connected, or marks
            // unsaved changes when not.
            Debug.Assert(action != null);

            action.Redo();
            _undoMgr.AddAction(action);

            if (_bConnectionEstablished)
                Download();
            else
                _bChanged = true;

            UpdateControlStates();
        }

        void Undo()
        {
            // Reverses the last action and pushes the result to the device when connected.
            _undoMgr.Undo();
            if (_bConnectionEstablished)
                Download();
            UpdateControlStates();
        }

        void Redo()
        {
            // Reapplies the last undone action and downloads when connected.
            _undoMgr.Redo();
            if (_bConnectionEstablished)
                Download();
            UpdateControlStates();
        }
        #endregion

        void Clear()
        {
            // Null models are skipped; the unsaved flag is reset in every case.
            if (_groupListModel != null)
                _groupListModel.Clear();
            if (_userListModel != null)
                _userListModel.Clear();
            _bChanged = false;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // Close events are subscribed here and removed in OnHandleDestroyed, matching the
            // handle's lifetime.
            if (APEnvironment.Engine.Frame is IFrame4)
                ((IFrame4)APEnvironment.Engine.Frame).ViewClosing += UserManagementPage_ViewClosing;
            APEnvironment.ObjectMgr.ProjectClosing += ObjectMgr_ProjectClosing;

            if (_comEditor != null)
            {
                // Runs only when the device object carries stored user management XML.
                IDeviceObject6 dev = _comEditor.GetDeviceObject(false) as IDeviceObject6;
                if (dev != null && !String.IsNullOrEmpty(dev.UserManagement))
                {
                    try
                    {
                        string stData = dev.UserManagement;
                        XmlDocument umDoc = new XmlDocument();
                        umDoc.LoadXml(stData);

                        // If initialization cannot finish, _userMgmt stays null; Load then throws
                        // and the outer catch reports it.
                        if (_userMgmt == null)
                            InitializeUserManagement();
                        _userMgmt.Load(umDoc.DocumentElement);

                        // Nothing is asked when the stored data has no users. -1 returns with the
                        // data loaded into _userMgmt but the views not refilled.
                        if (_userMgmt.UserList != null && _userMgmt.UserList.Count > 0)
                        {
                            int nChoice = APEnvironment.MessageService.MultipleChoicePrompt(Strings.Prompt_ExistingOldUserDataFound,
                                                                                            new string[] { Strings.Prompt_ExistingOldUserDataFound_Option0, Strings.Prompt_ExistingOldUserDataFound_Option1 },
                                                                                            0, true, "Prompt_LoadOldUserManagement");
                            if (nChoice == -1)
                                return;

                            try
                            {
                                _userListModel.Refill();
                                _groupListModel.Refill();

                                if(_rightsMgmtPage!=null)
                                    _rightsMgmtPage.InvalidateGroups();
                               
                                _bChanged = true;
                                UpdateControlStates();
                                
                                // Option 0 also erases the stored data from the device object
                                // after refilling the views.
                                if (nChoice == 0)
                                {
                                    dev = _comEditor.GetDeviceObject(true) as IDeviceObject6;
                                    dev.UserManagement = String.Empty;
                                }
                            }
                            catch (Exception exc)
                            {
                                APEnvironment.MessageService.Error(exc.Message, "Error_RemovingOldProjectData");
                            }
                            finally
                            {
                                Cursor = Cursors.Default;
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        APEnvironment.MessageService.Error(exc.Message, "Error_ReloadingOrParsingUserMgrFailed");
                    }
                }
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            try
            {
                if (_onlineDevice != null)
                {
                    _onlineDevice.AfterDeviceLogout -= _onlineDevice_AfterDeviceLogout;

                    // Removes both device subscriptions and releases the connection only if this
                    // page holds it; errors are swallowed.
                    if (_onlineDevice is ISupportsOnlineUserManagementItemsRefresh)
                        ((ISupportsOnlineUserManagementItemsRefresh) _onlineDevice).OnlineUserManagementItemsChanged -= OnUserListChangedExternally;

                    if (_bConnectionEstablished && _onlineDevice.IsConnected)
                        _onlineDevice.SharedDisconnect(this);
                }
            }
            catch
            {
                // Hide exception
            }

            // Frame and project subscriptions are removed outside the try block, so they are
            // released even when device cleanup fails.
            if (APEnvironment.Engine.Frame is IFrame4)
                ((IFrame4)APEnvironment.Engine.Frame).ViewClosing -= UserManagementPage_ViewClosing;
            APEnvironment.ObjectMgr.ProjectClosing -= ObjectMgr_ProjectClosing;

            base.OnHandleDestroyed(e);
        }

        void _onlineDevice_AfterDeviceLogout(object sender, OnlineEventArgs e)
        {
            // Acts only while the page believes it is connected, so a disconnect started by the
            // page itself causes no second reset.
            if (_bConnectionEstablished)
            {
                _bConnectionEstablished = false;
                _refreshButton.CheckState = CheckState.Unchecked;
                Clear();

                UpdateControlStates();
            }
        }

        void UserManagementPage_ViewClosing(object sender, ViewCancelEventArgs e)
        {
            // Warns only about unsaved offline changes, and only if no other handler has cancelled
            // already. Cancel stops the close; OK resets the flag so the project-closing warning
            // does not repeat.
            if (_bChanged && !_bConnectionEstablished && !e.Cancel)
            {
                if (APEnvironment.MessageService.Prompt(Strings.WarningProjectClosing, PromptChoice.OKCancel, PromptResult.OK, "WarningProjectClosing") != PromptResult.OK)
                {
                    e.Cancel = true;
                    return;
                }

                _bChanged = false;
            }
        }

        private void ObjectMgr_ProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            // Ignores projects other than the one owning this editor.
            if (_comEditor == null || _comEditor.DeviceEditorFrame == null || _comEditor.DeviceEditorFrame.Editor == null || _comEditor.DeviceEditorFrame.Editor.ProjectHandle != e.ProjectHandle)
                return;

            // Skipped when closing has already failed. Cancel aborts the close with a
            // CancelledByUserException.
            if (_bChanged && !_bConnectionEstablished && e.Exception == null)
            {
                if (APEnvironment.MessageService.Prompt(Strings.WarningProjectClosing, PromptChoice.OKCancel, PromptResult.OK, "WarningProjectClosing") != PromptResult.OK)
                {
                    e.Cancel(new CancelledByUserException());
                    return;
                }

                _bChanged = false;
            }
        }

        private bool AreRuntimeAndUserMgmtAtLeastSP16()
        {
            // Requires IOnlineDevice17 for the version and IDeviceUserManagement4 for the direct
            // calls. It is evaluated fresh on each call, so it follows a replaced online device.
            IOnlineDevice17 opDev = _onlineDevice as IOnlineDevice17;
            if (opDev != null && this._userMgmt is IDeviceUserManagement4)
            {
                if (opDev.RuntimeSystemVersion >= RTS_VERSION_35160)
                    return true;

                return false;
            }
            return false;
        }

        private void AddUserWithUpdateModel(String userName, DeviceUserManagementFlags flags)
        {
            // Mirrors a user already created on the device into the local list. Flags are applied
            // only when the entry supports IDeviceUser2.
            IDeviceUser deviceUser = _userMgmt.UserList.Add(userName);
            if (deviceUser is IDeviceUser2)
            {
                (deviceUser as IDeviceUser2).SetFlags(flags);
            }

            _userListModel.AddNode(deviceUser);
        }

        private void DeleteUserWithUpdateModel(String userName)
        {
            // The node is fetched before the user is removed so the model can drop the existing
            // node; groups are refilled because memberships may change.
            UserNode node = _userListModel.GetNode(userName);

            _userMgmt.UserList.Remove(userName);

            _userListModel.RemoveNode(node);
            _groupListModel.Refill();
        }

        private void EditUserWithUpdateModel(String userName, DeviceUserManagementFlags flags)
        {
            // Updates flags on the existing node, then refreshes the group list.
            UserNode node = _userListModel.GetNode(userName);
            if (node.User is IDeviceUser2)
            {
                (node.User as IDeviceUser2).SetFlags(flags);
            }
            _userListModel.ModifyNode(node, false);
            _groupListModel.Refill();
        }

        private void AddGroupWithUpdateModel(string groupName, IList<string> groupMembers, IList<string> userMembers)
        {
            // Copies memberships into the new local group. Each member user's node is then
            // modified so its shown groups include the new one.
            IDeviceGroup group = _userMgmt.GroupList.Add(groupName);
            foreach (String stUser in userMembers)
            {
                group.UserMembers.Add(stUser);
            }
            foreach (String stGroup in groupMembers)
            {
                group.GroupMembers.Add(stGroup);
            }

            _groupListModel.AddNode(group);
            
            foreach (var gen in userMembers)
            {
                UserNode node = _userListModel.GetNode(gen);
                _userListModel.ModifyNode(node, true);
            }
            
            if (_rightsMgmtPage != null)
                this._rightsMgmtPage.InvalidateGroups();
        }

        private void DeleteGroupWithUpdateModel(string groupName)
        {
            // Both lists are refilled, because group nodes and user nodes both show memberships
            // that depend on the removed group.
            _userMgmt.GroupList.Remove(groupName);

            _groupListModel.Refill();
            _userListModel.Refill();
            
            if (_rightsMgmtPage != null)
                _rightsMgmtPage.InvalidateGroups();
        }

        private void EditGroupWithUpdateModel(string groupName, IList<string> groupMembers, IList<string> userMembers)
        {
            GroupNode node = _groupListModel.GetNode(groupName);
            List<String> stFinalList = new List<String>();
            stFinalList.AddRange(userMembers);
            // Synchronizes in place. Entries missing from the target are removed, walking backward
            // so RemoveAt does not skip items, then missing names are added. Example: current [a,
            // b, c], target [b, d]: c and a are removed, giving [b], then d is added, giving [b,
            // d].
            for (int i = node.Group.UserMembers.Count - 1; i >= 0; i--)
            {
                if (!stFinalList.Contains(node.Group.UserMembers[i]))
                    node.Group.UserMembers.RemoveAt(i);
            }
            foreach (String stUser in stFinalList)
            {
                if (!node.Group.UserMembers.Contains(stUser))
                    node.Group.UserMembers.Add(stUser);
            }

            // The same in-place synchronization applied to subgroup members.
            List<String> stGroupList = new List<string>();
            stGroupList.AddRange(groupMembers);
            for (int i = node.Group.GroupMembers.Count - 1; i >= 0; i--)
            {
                if (!stGroupList.Contains(node.Group.GroupMembers[i]))
                    node.Group.GroupMembers.RemoveAt(i);
            }
            foreach (String stGroup in stGroupList)
            {
                if (!node.Group.GroupMembers.Contains(stGroup))
                    node.Group.GroupMembers.Add(stGroup);
            }

            // Refreshes the group node, then the users whose memberships may have changed, then
            // the rights page.
            _groupListModel.ModifyNode(node, true);

            _userListModel.Refill();
            
            if (_rightsMgmtPage != null)
                this._rightsMgmtPage.InvalidateGroups();
        }
    }

}
