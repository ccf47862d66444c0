/*
 * Undoable edits to a device's users and groups, plus a helper that reads the logged-on user name
 * from an online device. Each action holds the references it needs: the IDeviceUserManagement
 * lists, the group and user list models, and sometimes a rights page. Redo applies or reapplies
 * the change to the device lists and Undo reverts it. Both then refresh the models so the views
 * match the device data. Several actions capture their revert data only inside Redo, so Redo must
 * run before Undo. On later runs, the load actions replay an XML snapshot taken on the first Redo
 * instead of repeating the original operation.
 */
namespace PELTELOR.ElreVia.DeviceCommunicationEditor {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commanding;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Utilities;

    #region user management model classes

    #region actions
    /// <summary>
    /// Redo copies the group's user and group member names and then removes the group; Undo
    /// re-creates a group of the same name and re-adds those members. Undo reads the arrays that
    /// only Redo fills, so the action must be redone before it can be undone.
    /// </summary>
    internal class DeleteGroupAction : IUndoableAction2
    {
        private GroupListModel _groupListModel;
        private UserListModel _userListModel;
        /// <summary>
        /// Optional; when null, the rights page is not told that the set of groups changed.
        /// </summary>
        private RightsManagementPage _rightsMgmtPage;
        private IDeviceUserManagement _userMgmt;
        private string _stGroupName;
        /// <summary>
        /// Direct user members of the removed group, captured by Redo.
        /// </summary>
        private string[] _astUserMembers;
        /// <summary>
        /// Nested group members of the removed group, captured by Redo.
        /// </summary>
        private string[] _astGroupMembers;

        public DeleteGroupAction(GroupListModel groupListModel, UserListModel userListModel, 
            RightsManagementPage rightsMgmtPage, IDeviceUserManagement userMgmt, string stGroupName)
        {
            _groupListModel = groupListModel;
            _userListModel = userListModel;
            _rightsMgmtPage = rightsMgmtPage;
            _userMgmt = userMgmt;
            _stGroupName = stGroupName;
        }

        #region IUndoableAction Members

        public bool CheckUndo()
        {
            // Always allow Undo
            return true;
        }

        public bool CheckRedo()
        {
            // Always allow Redo
            return true;
        }

        public string Description
        {
            get
            {
                return PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.RemoveGroupActionDescription;
            }
        }

        public object Undo()
        {
            // The group is rebuilt in the device list first, so its members are in place before
            // its node is added to the group model.
            IDeviceGroup group = _userMgmt.GroupList.Add(_stGroupName);
            foreach(string u in _astUserMembers)
                group.UserMembers.Add(u);
            foreach(string g in _astGroupMembers)
                group.GroupMembers.Add(g);
            _groupListModel.AddNode(group);
            // Each restored user's node is refreshed so the user list shows the membership again;
            // users that are no longer in the user model (GetNode returns null) are skipped.
            foreach(string u in _astUserMembers)
            {
                UserNode usr = _userListModel.GetNode(u);
                if (usr != null)
                    _userListModel.ModifyNode(usr, true);
            }
            if (_rightsMgmtPage != null)
                _rightsMgmtPage.InvalidateGroups();
            return _stGroupName;
        }

        public object Redo()
        {
            // The member collections are copied into new arrays before the group is removed,
            // because they cannot be read once the group is gone.
            GroupNode groupNode = _groupListModel.GetNode(_stGroupName);
            _astGroupMembers = new string[groupNode.Group.GroupMembers.Count];
            groupNode.Group.GroupMembers.CopyTo(_astGroupMembers, 0);
            _astUserMembers = new string[groupNode.Group.UserMembers.Count];
            groupNode.Group.UserMembers.CopyTo(_astUserMembers, 0);
            _userMgmt.GroupList.Remove(_stGroupName);
            // Both models are refilled from the device lists, since removing a group changes what
            // the group list and the user entries show.
            _groupListModel.Refill();
            _userListModel.Refill();
            if (_rightsMgmtPage != null)
                _rightsMgmtPage.InvalidateGroups();
            return _stGroupName;
        }

        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        #endregion
    }
    /// <summary>
    /// The constructor captures the group's current name and member lists as the old state, and
    /// takes the new state from the caller. Undo and Redo share the same sync algorithm. Each finds
    /// the node by the name it has right now (the new name on Undo, the old one on Redo), renames
    /// it if needed, removes members missing from the target list and appends target members that
    /// are absent.
    /// </summary>
    internal class EditGroupAction : IUndoableAction2
    {
        private GroupListModel _groupListModel;
        private UserListModel _userListModel;
        private RightsManagementPage _rightsMgmtPage;
        private string _stGroupNameNew;
        private string[] _astUserMembersNew;
        private string[] _astGroupMembersNew;
        private string _stGroupNameOld;
        private string[] _astUserMembersOld;
        private string[] _astGroupMembersOld;
        
        public EditGroupAction(GroupNode groupNode, GroupListModel groupListModel, UserListModel userListModel, 
               RightsManagementPage rightsMgmtPage, string stGroupName, string[] astUserMembers, string[] astGroupMembers)
        {
            _groupListModel = groupListModel;
            _userListModel = userListModel;
            _rightsMgmtPage = rightsMgmtPage;
            // Old values are read from the live group at construction time, so the action must be
            // built before the edit is applied.
            _stGroupNameOld = groupNode.Group.Name;
            _astGroupMembersOld = new string[groupNode.Group.GroupMembers.Count];
            groupNode.Group.GroupMembers.CopyTo(_astGroupMembersOld, 0);
            _astUserMembersOld = new string[groupNode.Group.UserMembers.Count];
            groupNode.Group.UserMembers.CopyTo(_astUserMembersOld, 0);
            _stGroupNameNew = stGroupName;
            _astGroupMembersNew = astGroupMembers;
            _astUserMembersNew = astUserMembers;
        }

        #region IUndoableAction Members

        public bool CheckUndo()
        {
            // Always allow Undo
            return true;
        }

        public bool CheckRedo()
        {
            // Always allow Redo
            return true;
        }

        public string Description
        {
            get
            {
                return PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.EditGroupActionDescription;
            }
        }

        public object Undo()
        {
            // Looked up by the new name because Redo has already renamed the group.
            GroupNode groupNode = _groupListModel.GetNode(_stGroupNameNew);
            if (groupNode.Group.Name != _stGroupNameOld)
                groupNode.Group.Name = _stGroupNameOld;
            List<string> ltsChangedUsers = new List<string>();
            ltsChangedUsers.AddRange(_astUserMembersOld);
            // The list is walked backwards so RemoveAt does not shift entries that have not been
            // checked yet. Example: members [a,b,c] with target [b]: i=2 removes c, i=1 keeps b,
            // i=0 removes a, leaving [b].
            for (int i = groupNode.Group.UserMembers.Count - 1; i >= 0; i--)
            {
                if (!ltsChangedUsers.Contains(groupNode.Group.UserMembers[i]))
                    groupNode.Group.UserMembers.RemoveAt(i);
            }
            // Target names still missing are then appended; kept members keep their positions.
            // Example: with target [b,d] and current [b] after removal, d is added, giving [b,d].
            foreach (string user in ltsChangedUsers)
            {
                if (!groupNode.Group.UserMembers.Contains(user))
                    groupNode.Group.UserMembers.Add(user);
            }
            List<string> ltsChangedGroups = new List<string>();
            ltsChangedGroups.AddRange(_astGroupMembersOld);
            // Nested group members are synchronised in the same two steps as the user members
            // above.
            for (int i = groupNode.Group.GroupMembers.Count - 1; i >= 0; i--)
            {
                if (!ltsChangedGroups.Contains(groupNode.Group.GroupMembers[i]))
                    groupNode.Group.GroupMembers.RemoveAt(i);
            }
            foreach (string grp in ltsChangedGroups)
            {
                if (!groupNode.Group.GroupMembers.Contains(grp))
                    groupNode.Group.GroupMembers.Add(grp);
            }
            _groupListModel.ModifyNode(groupNode, true);
            // The user list is refilled because membership changes affect how users are shown.
            _userListModel.Refill();
            if (_rightsMgmtPage != null)
                _rightsMgmtPage.InvalidateGroups();
            return _stGroupNameOld;
        }

        public object Redo()
        {
            // Looked up by the old name, which the group carries when the action is first done and
            // again after an Undo.
            GroupNode groupNode = _groupListModel.GetNode(_stGroupNameOld);
            if (groupNode.Group.Name != _stGroupNameNew)
                groupNode.Group.Name = _stGroupNameNew;
            List<string> ltsChangedUsers = new List<string>();
            ltsChangedUsers.AddRange(_astUserMembersNew);
            for (int i = groupNode.Group.UserMembers.Count - 1; i >= 0; i--)
            {
                if (!ltsChangedUsers.Contains(groupNode.Group.UserMembers[i]))
                    groupNode.Group.UserMembers.RemoveAt(i);
            }
            // not found: add to the list
            foreach (string usr in ltsChangedUsers)
            {
                if (!groupNode.Group.UserMembers.Contains(usr))
                    groupNode.Group.UserMembers.Add(usr);
            }
            List<string> ltsChangedGroups = new List<string>();
            ltsChangedGroups.AddRange(_astGroupMembersNew);
            for (int i = groupNode.Group.GroupMembers.Count - 1; i >= 0; i--)
            {
                if (!ltsChangedGroups.Contains(groupNode.Group.GroupMembers[i]))
                    groupNode.Group.GroupMembers.RemoveAt(i);
            }
            // not found: add to the list
            foreach (string grp in ltsChangedGroups)
            {
                if (!groupNode.Group.GroupMembers.Contains(grp))
                    groupNode.Group.GroupMembers.Add(grp);
            }
            _groupListModel.ModifyNode(groupNode, true);
            _userListModel.Refill();
            if (_rightsMgmtPage != null)
                _rightsMgmtPage.InvalidateGroups();
            return _stGroupNameNew;
        }

        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        #endregion
    }

    /// <summary>
    /// Redo creates the user with its password, sets flags only when the user object supports
    /// IDeviceUser2, and adds the user to a group. Undo removes the user from the device list and
    /// from the user model.
    /// </summary>
    internal class AddUserAction : IUndoableAction2
    {
        private GroupListModel _groupListModel;
        private UserListModel _userListModel;
        private IDeviceUserManagement _userMgmt;
        private string _stUserName;
        /// <summary>
        /// Kept so each Redo can set the same password again; null is applied as an empty password.
        /// </summary>
        private string _stPassword;
        private string _stSelectedGroup;
        private DeviceUserManagementFlags _flags;
        public AddUserAction(GroupListModel groupListModel, UserListModel userListModel, IDeviceUserManagement userMgmt,
                             string stUserName, string stPassword, string stSelectedGroup, DeviceUserManagementFlags flags)
        {
            _groupListModel = groupListModel;
            _userListModel = userListModel;
            _userMgmt = userMgmt;
            _stUserName = stUserName;
            _stPassword = stPassword;
            _stSelectedGroup = stSelectedGroup;
            _flags = flags;
        }

        #region IUndoableAction Members

        public bool CheckUndo()
        {
            // Always allow Undo
            return true;
        }

        public bool CheckRedo()
        {
            // Always allow Redo
            return true;
        }

        public string Description
        {
            get
            {
                return PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.AddUserActionDescription;
            }
        }

        public object Undo()
        {
            // The device entry is removed first; a missing node in the user model is tolerated.
            _userMgmt.UserList.Remove(_stUserName);
            UserNode userNode = _userListModel.GetNode(_stUserName);
            if (userNode != null)
                _userListModel.RemoveNode(userNode);
            _groupListModel.Refill();
            return _stUserName;
        }

        public object Redo()
        {
            IDeviceUser deviceUser = _userMgmt.UserList.Add(_stUserName);
            deviceUser.SetPassword(_stPassword != null ? _stPassword : "");
            if (deviceUser is IDeviceUser2)
                ((IDeviceUser2)deviceUser).SetFlags(_flags);
            // The selected group is used only if it is set and exists on the device, otherwise
            // "Everyone". Example: "Admin" present gives Admin; empty or unknown gives Everyone;
            // if Everyone is also absent, the user joins no group.
            string stGroup = "Everyone";
            if (!string.IsNullOrEmpty(_stSelectedGroup) && _userMgmt.GroupList[_stSelectedGroup] != null)
                stGroup = _stSelectedGroup;
            IDeviceGroup deviceGroup = _userMgmt.GroupList[stGroup];
            if (deviceGroup != null && !deviceGroup.UserMembers.Contains(deviceUser.Name))
            {
                deviceGroup.UserMembers.Add(deviceUser.Name);
                // The group model is refilled only when a membership was actually added.
                _groupListModel.Refill();
            }
            _userListModel.AddNode(deviceUser);
            return _stUserName;
        }

        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        #endregion
    }

    /// <summary>
    /// The first Redo asks for a password for each name not yet on the device and records the users
    /// it creates. Later Redo calls re-create the recorded users from their stored password hashes
    /// without prompting. Undo removes exactly the recorded users.
    /// </summary>
    internal class ImportUsersAction : IUndoableAction2
    {
        private UserManagementPage _userMgmtPage;
        private TreeTableView _usersView;
        private GroupListModel _groupListModel;
        private UserListModel _userListModel;
        private IDeviceUserManagement _userMgmt;
        /// <summary>
        /// Parallel to _astUserNames: entry i belongs to name i, so this array must be at least as
        /// long.
        /// </summary>
        private Guid[] _userIds = null;
        private string[] _astUserNames = null;
        private string[][] _astGroupMemberships = null;
        /// <summary>
        /// Null until the first Redo; that null state selects the interactive import path. Undo
        /// iterates it, so it needs a prior Redo.
        /// </summary>
        private List<IDeviceUser> _lstImportedUsers = null;
        public ImportUsersAction(UserManagementPage userMgmtPage, TreeTableView usersView, GroupListModel groupListModel, UserListModel userListModel, IDeviceUserManagement userMgmt, Guid[] userIds, string[]astUserNames, string[][]astGroupMemberships)
        {
            _userMgmtPage = userMgmtPage;
            _usersView = usersView;
            _groupListModel = groupListModel;
            _userListModel = userListModel;
            _userMgmt = userMgmt;
            _userIds = userIds;
            _astUserNames = astUserNames;
            _astGroupMemberships = astGroupMemberships;
        }

        #region IUndoableAction Members

        public bool CheckUndo()
        {
            // Always allow Undo
            return true;
        }

        public bool CheckRedo()
        {
            // Always allow Redo
            return true;
        }

        public string Description
        {
            get
            {
                return PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.ImportUsersActionDescription;
            }
        }

        public object Undo()
        {
            try
            {
                // BeginUpdate and EndUpdate are paired in try/finally so the view resumes updating
                // even if a step throws.
                _usersView.BeginUpdate();
                foreach (IDeviceUser user in _lstImportedUsers)
                {
                    _userMgmt.UserList.Remove(user.Name);
                    UserNode userNode = _userListModel.GetNode(user.Name);
                    if (userNode != null)
                        _userListModel.RemoveNode(userNode);
                }
            }
            finally
            {
                _usersView.EndUpdate();
            }
            // Returns the removed user objects, whereas Redo returns the requested names.
            return _lstImportedUsers.ToArray();
        }

        public object Redo()
        {
            try
            {
                _usersView.BeginUpdate();
                if (_lstImportedUsers == null)
                {
                    _lstImportedUsers = new List<IDeviceUser>();
                    for (int i = 0; i < _astUserNames.Length; i++)
                    {
                        Guid userId = _userIds[i];
                        string stUserName = _astUserNames[i];
                        // Names already on the device are skipped and not recorded, so Undo never
                        // removes users that existed before the import.
                        if (_userMgmt.UserList[stUserName] == null)
                        {
                            try
                            {
                                EnterPasswordDialog enterPasswordDialog = new EnterPasswordDialog();
                                enterPasswordDialog.Initialize(userId, stUserName);
                                // If the dialog is cancelled, the user is not created and not
                                // recorded.
                                if (enterPasswordDialog.ShowDialog(_userMgmtPage) == System.Windows.Forms.DialogResult.OK)
                                {
                                    IDeviceUser deviceUser = _userMgmt.UserList.Add(stUserName);
                                    deviceUser.SetPassword(enterPasswordDialog.Password);
                                    _userListModel.AddNode(deviceUser);
                                    // Only users that were actually created are recorded.
                                    _lstImportedUsers.Add(deviceUser);
                                }
                            }
                            catch
                            {
                                ((IMessageServiceWithKeys)APEnvironment.MessageService).Error(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.CannotAddUser, "Error_CannotAddUserRedo");
                            }
                        }
                    }
                }
                else
                {
                    // Fresh user objects are created because Undo removed the earlier ones; the
                    // hash is copied from the recorded objects, so no password has to be typed
                    // again.
                    foreach (IDeviceUser user in _lstImportedUsers)
                    {
                        IDeviceUser newUser = _userMgmt.UserList.Add(user.Name);
                        newUser.PasswordHash = user.PasswordHash;
                        _userListModel.AddNode(newUser);
                    }
                }
            }
            finally
            {
                _usersView.EndUpdate();
            }
            // Returns every requested name, including those skipped or cancelled.
            return _astUserNames;
        }

        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        #endregion
    }
    /// <summary>
    /// Redo remembers the user's password hash and removes the user. Undo re-creates the user with
    /// that hash and adds it to the "Everyone" group only, if that group exists. Redo must run
    /// first for a hash to be available.
    /// </summary>
    internal class DeleteUserAction : IUndoableAction2
    {
        private GroupListModel _groupListModel;
        private UserListModel _userListModel;
        private IDeviceUserManagement _userMgmt;
        private string _stUserName;
        private string _stPasswordHash;

        public DeleteUserAction(GroupListModel groupListModel, UserListModel userListModel,
               IDeviceUserManagement userMgmt, string stUserName)
        {
            _groupListModel = groupListModel;
            _userListModel = userListModel;
            _userMgmt = userMgmt;
            _stUserName = stUserName;
        }

        #region IUndoableAction Members

        public bool CheckUndo()
        {
            // Always allow Undo
            return true;
        }

        public bool CheckRedo()
        {
            // Always allow Redo
            return true;
        }

        public string Description
        {
            get
            {
                return PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.RemoveUserActionDescription;
            }
        }

        public object Undo()
        {
            IDeviceUser deviceUser = _userMgmt.UserList.Add(_stUserName);
            // A null hash (no Redo yet) is stored as an empty string.
            deviceUser.PasswordHash = _stPasswordHash != null ? _stPasswordHash : "";
            IDeviceGroup defaultGroup = _userMgmt.GroupList["Everyone"];
            // The group model is refilled only when a membership was actually added.
            if (defaultGroup != null && !defaultGroup.UserMembers.Contains(deviceUser.Name))
            {
                defaultGroup.UserMembers.Add(deviceUser.Name);
                _groupListModel.Refill();
            }
            _userListModel.AddNode(deviceUser);
            return _stUserName;
        }

        public object Redo()
        {
            UserNode userNode = _userListModel.GetNode(_stUserName);
            // The hash is read from the node before removal, since the user object is not
            // reachable afterwards.
            _stPasswordHash = userNode.User.PasswordHash;
            _userMgmt.UserList.Remove(_stUserName);
            _userListModel.RemoveNode(userNode);
            _groupListModel.Refill();
            return _stUserName;
        }

        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        #endregion
    }
    /// <summary>
    /// The constructor captures the user's current name, password hash and flags. Redo applies the
    /// new name, sets the password only when one was given and sets the new flags. Undo writes the
    /// old name and hash back directly, because only the hash of the old password is known.
    /// </summary>
    internal class EditUserAction : IUndoableAction2
    {
        private GroupListModel _groupListModel;
        private UserListModel _userListModel;
        private string _stUserNameNew;
        /// <summary>
        /// Null means the password stays unchanged on Redo.
        /// </summary>
        private string _stPasswordNew;
        private string _stUserNameOld;
        private string _stPasswordHashOld;
        private DeviceUserManagementFlags _flags;
        private DeviceUserManagementFlags _flagsOld;

        public EditUserAction(UserNode userNode, GroupListModel groupListModel, UserListModel userListModel, 
               string stUserName, string stPassword, DeviceUserManagementFlags flags)
        {
            _groupListModel = groupListModel;
            _userListModel = userListModel;
            _stUserNameOld = userNode.User.Name;
            // The old state is taken from the live user, so the action must be built before the
            // edit is applied.
            _stPasswordHashOld = userNode.User.PasswordHash;
            _stUserNameNew = stUserName;
            _stPasswordNew = stPassword;
            _flagsOld = userNode.User.Flags;
            _flags = flags;
        }

        #region IUndoableAction Members

        public bool CheckUndo()
        {
            // Always allow Undo
            return true;
        }

        public bool CheckRedo()
        {
            // Always allow Redo
            return true;
        }

        public string Description
        {
            get
            {
                return PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.EditUserActionDescription;
            }
        }

        public object Undo()
        {
            // Looked up by the new name because Redo has already renamed the user.
            UserNode userNode = _userListModel.GetNode(_stUserNameNew);
            if (userNode.User.Name != _stUserNameOld)
                userNode.User.Name = _stUserNameOld;
            if (_stPasswordHashOld != null)
                userNode.User.PasswordHash = _stPasswordHashOld;
            // Flags are restored only on users that implement IDeviceUser2; other users keep
            // whatever flags they have.
            if (userNode.User is IDeviceUser2)
                ((IDeviceUser2)userNode.User).SetFlags(_flagsOld);
            _userListModel.ModifyNode(userNode, false);
            // The group model is refilled because group views show member user names, which a
            // rename changes.
            _groupListModel.Refill();
            return _stUserNameOld;
        }

        public object Redo()
        {
            // Looked up by the old name, which the user carries on the first run and after an
            // Undo.
            UserNode userNode = _userListModel.GetNode(_stUserNameOld);
            if (userNode.User.Name != _stUserNameNew)
                userNode.User.Name = _stUserNameNew;
            if (_stPasswordNew != null)
                userNode.User.SetPassword(_stPasswordNew);
            if (userNode.User is IDeviceUser2)
                ((IDeviceUser2)userNode.User).SetFlags(_flags);
            _userListModel.ModifyNode(userNode, false);
            _groupListModel.Refill();
            return _stUserNameNew;
        }

        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        #endregion
    }
    /// <summary>
    /// The first Redo calls Upload on the user management and serialises the resulting users and
    /// groups to an XML string. Later Redo calls reload that string instead of uploading again.
    /// Each Redo also serialises the state just before it into _stUsersAndGroupsOld. Undo always
    /// throws.
    /// </summary>
    internal class UploadAction : IUndoableAction2
    {
        private GroupListModel _groupListModel;
        private UserListModel _userListModel;
        private RightsManagementPage _rightsMgmtPage;
        private IDeviceUserManagement _userMgmt;
        private string _stUsersAndGroupsOld;
        private string _stUsersAndGroupsNew;

        public UploadAction(GroupListModel groupListModel, UserListModel userListModel, RightsManagementPage rightsMgmtPage, IDeviceUserManagement userMgmt)
        {
            _groupListModel = groupListModel;
            _userListModel = userListModel;
            _rightsMgmtPage = rightsMgmtPage;
            _userMgmt = userMgmt;
        }

        #region IUndoableAction Members

        public bool CheckUndo()
        {
            // Always allow Undo
            return true;
        }

        public bool CheckRedo()
        {
            // Always allow Redo
            return true;
        }

        public string Description
        {
            get
            {
                return PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.UploadActionDescription;
            }
        }

        public object Undo()
        {
            // No revert is performed; calling Undo raises InvalidOperationException.
            throw new InvalidOperationException("Undo is not possible for an UploadAction!");
        }

        public object Redo()
        {
            // The inner writer is disposed before ToString so that everything is written into the
            // StringWriter first.
            using (StringWriter sw = new StringWriter())
            {
                using (System.Xml.XmlWriter w = new XmlTextWriter(sw))
                {
                    _userMgmt.Save(w);
                }
                _stUsersAndGroupsOld = sw.ToString();
            }
            // An empty snapshot marks the first run, which does the real upload; afterwards the
            // stored result is replayed.
            if (string.IsNullOrEmpty(_stUsersAndGroupsNew))
            {
                _userMgmt.Upload();
                using (StringWriter sw = new StringWriter())
                {
                    using (System.Xml.XmlWriter w = new XmlTextWriter(sw))
                    {
                        _userMgmt.Save(w);
                    }
                    _stUsersAndGroupsNew = sw.ToString();
                }
            }
            else
            {
                using (StringReader sr = new StringReader(_stUsersAndGroupsNew))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(sr);
                    // Loading from the root element replaces the management's data with the
                    // snapshot.
                    _userMgmt.Load(xmlDoc.DocumentElement);
                }
            }
            _userListModel.Refill();
            _groupListModel.Refill();
            if (_rightsMgmtPage != null)
                _rightsMgmtPage.InvalidateGroups();
            // Returns an empty string, while LoadFromDiscAction returns its file name.
            return string.Empty;
        }

        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        #endregion
    }
    /// <summary>
    /// The first Redo reads the users and groups from the file through AuthFile, loads them into
    /// the user management and stores the result as an XML snapshot. Later Redo calls load that
    /// snapshot, so the file is read only once. Each Redo first saves the current state, and Undo
    /// loads that saved state back.
    /// </summary>
    internal class LoadFromDiscAction : IUndoableAction2
    {
        private GroupListModel _groupListModel;
        private UserListModel _userListModel;
        private RightsManagementPage _rightsMgmtPage;
        private IDeviceUserManagement _userMgmt;
        private string _stFileName;
        /// <summary>
        /// The state just before the most recent Redo; Undo reads it, so Redo has to run first.
        /// </summary>
        private string _stUsersAndGroupsOld;
        private string _stUsersAndGroupsNew;

        public LoadFromDiscAction(GroupListModel groupListModel, UserListModel userListModel, RightsManagementPage rightsMgmtPage, IDeviceUserManagement userMgmt, string stFileName)
        {
            _groupListModel = groupListModel;
            _userListModel = userListModel;
            _rightsMgmtPage = rightsMgmtPage;
            _userMgmt = userMgmt;
            _stFileName = stFileName;
        }

        #region IUndoableAction Members

        public bool CheckUndo()
        {
            // Always allow Undo
            return true;
        }

        public bool CheckRedo()
        {
            // Always allow Redo
            return true;
        }

        public string Description
        {
            get
            {
                return PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.LoadFromDiscActionDescription;
            }
        }

        public object Undo()
        {
            // The pre-load snapshot is parsed and loaded back, then every view is refreshed.
            using (StringReader sr = new StringReader(_stUsersAndGroupsOld))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(sr);
                _userMgmt.Load(xmlDoc.DocumentElement);
            }
            _userListModel.Refill();
            _groupListModel.Refill();
            if (_rightsMgmtPage != null)
                _rightsMgmtPage.InvalidateGroups();
            return string.Empty;
        }

        public object Redo()
        {
            // Taken on every Redo, so Undo always returns to the state just before the latest
            // Redo.
            using (StringWriter sw = new StringWriter())
            {
                using (System.Xml.XmlWriter w = new XmlTextWriter(sw))
                {
                    _userMgmt.Save(w);
                }
                _stUsersAndGroupsOld = sw.ToString();
            }
            if (string.IsNullOrEmpty(_stUsersAndGroupsNew))
            {
                System.Xml.XmlDocument xmlDoc = new XmlDocument();
                // The file stream is closed once the XML is parsed; the data is loaded into the
                // user management afterwards.
                using (AuthFileStream fileStream = AuthFile.OpenRead(_stFileName))
                {
                    xmlDoc.Load(fileStream);
                }
                _userMgmt.Load(xmlDoc.DocumentElement);
                // The state after loading is stored so later Redo calls give the same result
                // without reading the file again.
                using (StringWriter sw = new StringWriter())
                {
                    using (System.Xml.XmlWriter w = new XmlTextWriter(sw))
                    {
                        _userMgmt.Save(w);
                    }
                    _stUsersAndGroupsNew = sw.ToString();
                }
            }
            else
            {
                using (StringReader sr = new StringReader(_stUsersAndGroupsNew))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(sr);
                    _userMgmt.Load(xmlDoc.DocumentElement);
                }
            }
            _userListModel.Refill();
            _groupListModel.Refill();
            if (_rightsMgmtPage != null)
                _rightsMgmtPage.InvalidateGroups();
            // Returns the file name that was loaded.
            return _stFileName;
        }

        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        #endregion
    }
    #endregion actions

    /// <summary>
    /// Static helper for finding the name of the user logged on to an online device.
    /// </summary>
    internal static class UserManagementHelper
    {
        /// <summary>
        /// Returns null for a null device or for a device with neither interface. An empty name
        /// from either source is returned as the localized anonymous text. IOnlineDevice6 is tried
        /// first; otherwise the generic "GetLoggedOnUsername" extension function is called if the
        /// device reports it as available.
        /// </summary>
        internal static string GetOnlineUserName(IOnlineDevice onlineDevice)
        {
            string name = null;
            if (onlineDevice != null)
            {
                if (onlineDevice is IOnlineDevice6)
                {
                    name = ((IOnlineDevice6)onlineDevice).LoggedOnUsername;
                    if (string.IsNullOrEmpty(name))
                        name = PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.Anonymous;
                }
                else if(onlineDevice is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)onlineDevice).IsFunctionAvailable("GetLoggedOnUsername"))
                {
                    XmlDocument doc = new XmlDocument();
                    // The extension call takes a document with a single empty Input root element;
                    // the name is the inner text of the returned document's root.
                    doc.AppendChild(doc.CreateElement("Input"));
                    name = ((IGenericInterfaceExtensionProvider)onlineDevice).CallFunction("GetLoggedOnUsername", doc).DocumentElement.InnerText;
                    if (string.IsNullOrEmpty(name))
                        name = PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.Anonymous;
                }
            }
            return name;
        }
    }
    #endregion model classes
}
