/*
 * Keeps the users and groups of a device's user management in memory, loads and saves them as XML,
 * and enforces the permission flags that limit each change. Each list holds its items twice: in an
 * ordered list that fixes enumeration and save order, and in a name-keyed dictionary for lookup
 * and duplicate checks. Every change has to keep both in step. Groups refer to users and to other
 * groups only by name, so user and group removals and renames are passed through the owning
 * management object to the group list, which rewrites each group's member lists. Public members
 * check flags before they change anything, while the internal NoCheck variants skip those checks
 * for loading and internal bookkeeping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// Ordered collection of device users with name lookup; removals and renames are forwarded to
    /// the group list so that memberships follow them.
    /// </summary>
    class DeviceUserList : IDeviceUserList
    {
        /// <summary>
        /// Owning management object, used to reach the group list and handed to each new user; the
        /// constructor rejects null.
        /// </summary>
        DeviceUserManagement _userMgmt;

        /// <summary>
        /// List-level permissions: CanAdd here decides whether Add is allowed, while delete rights
        /// are read from each user's own flags.
        /// </summary>
        DeviceUserManagementFlags _flags = DeviceUserManagementFlags.Undefined;

        /// <summary>
        /// The list and the dictionary hold the same user objects; the list keeps insertion order
        /// for indexing, enumeration and Save.
        /// </summary>
        LList<IDeviceUser> _list = new LList<IDeviceUser>();
        LDictionary<string, IDeviceUser> _dictionary = new LDictionary<string, IDeviceUser>();

        internal DeviceUserList(DeviceUserManagement userMgmt)
        {
            if (userMgmt == null)
            {
                throw new ArgumentNullException("userMgmt");
            }

            _userMgmt = userMgmt;
        }

        #region IDeviceUserList Members

        public DeviceUserManagementFlags Flags
        {
            get { return _flags; }
            internal set { _flags = value; }
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public IDeviceUser this[int index]
        {
            get { return _list[index]; }
        }

        /// <summary>
        /// Returns null for an unknown name instead of throwing, and the Add, Remove and Rename
        /// duplicate checks depend on that.
        /// </summary>
        public IDeviceUser this[string stName]
        {
            get
            {
                IDeviceUser user;
                _dictionary.TryGetValue(stName, out user);
                return user;
            }
        }

        /// <summary>
        /// Checks run in this order: null, duplicate, then the list's CanAdd flag, so a duplicate
        /// name is reported as ArgumentException even when adding is not allowed.
        /// </summary>
        public IDeviceUser Add(string stName)
        {
            if (stName == null)
                throw new ArgumentNullException("stName");

            // Names must be unique, because the dictionary is keyed by name and every group refers
            // to users only by name.
            if (this[stName] != null)
                throw new ArgumentException(
                    "A user with the specified name already exists.", "stName");

            if ((_flags & DeviceUserManagementFlags.CanAdd) != DeviceUserManagementFlags.CanAdd)
                throw new NotSupportedException();

            DeviceUser user = new DeviceUser(_userMgmt,
                // The new user can be edited, renamed and deleted.
                DeviceUserManagementFlags.CanEdit | DeviceUserManagementFlags.CanRename | DeviceUserManagementFlags.CanDelete,
                stName);

            // Both stores are updated together; leaving out either one would make Count, indexing
            // and lookup by name disagree.
            _list.Add(user);
            _dictionary.Add(stName, user);

            return user;
        }

        /// <summary>
        /// Adds a user built elsewhere, mainly during Load, without checking CanAdd, and silently
        /// ignores a name that is already present, so the first user with a given name wins.
        /// </summary>
        internal void AddNoCheck(DeviceUser user)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            if (this[user.Name] != null)
            {
                return;
            }

            _list.Add(user);
            _dictionary.Add(user.Name, user);
        }

        /// <summary>
        /// Returns false when no user has that name; otherwise it throws NotSupportedException
        /// unless the user has CanDelete and no group that holds the user as a member forbids
        /// member removal.
        /// </summary>
        public bool Remove(string stName)
        {
            if (stName == null)
                throw new ArgumentNullException("stName");

            IDeviceUser user = this[stName];
            if (user != null)
            {
                if ((user.Flags & DeviceUserManagementFlags.CanDelete) != DeviceUserManagementFlags.CanDelete)
                    throw new NotSupportedException();

                // Asks the group list first, so the user is never dropped while a group without
                // CanRemoveMember still lists them.
                if (!_userMgmt.GroupListImpl.CheckRemoveUser(stName))
                    throw new NotSupportedException();

                _list.Remove(user);
                _dictionary.Remove(stName);

                // Runs only after the user is gone from both stores; it strips the name from every
                // group so that no membership is left pointing at a missing user.
                _userMgmt.GroupListImpl.RemoveUserMemberships(stName);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Same removal as Remove, but without flag or group checks, for internal use.
        /// </summary>
        internal bool RemoveNoCheck(string stName)
        {
            if (stName == null)
                throw new ArgumentNullException("stName");

            IDeviceUser user = this[stName];
            if (user != null)
            {
                _list.Remove(user);
                _dictionary.Remove(stName);

                _userMgmt.GroupListImpl.RemoveUserMemberships(stName);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Works in two passes: every user is validated before any is removed, so one protected
        /// user makes the whole call throw with nothing changed.
        /// </summary>
        public void Clear()
        {
            // Names are copied first because the dictionary is changed while the second loop runs.
            LList<string> list = new LList<string>(_dictionary.Keys);
            foreach (string stName in list)
            {
                if ((this[stName].Flags & DeviceUserManagementFlags.CanDelete) !=
                    DeviceUserManagementFlags.CanDelete)
                    throw new NotSupportedException();

                if (!_userMgmt.GroupListImpl.CheckRemoveUser(stName))
                    throw new NotSupportedException();
            }

            foreach (string stName in list)
            {
                IDeviceUser user = this[stName];
                _list.Remove(user);
                _dictionary.Remove(stName);

                _userMgmt.GroupListImpl.RemoveUserMemberships(stName);
            }
        }

        /// <summary>
        /// Removes every user and their group memberships without checks. Load calls it, so loading
        /// users after groups strips any memberships that name users present before the load.
        /// </summary>
        internal void ClearNoCheck()
        {
            LList<string> list = new LList<string>(_dictionary.Keys);
            foreach (string stName in list)
            {
                IDeviceUser user = this[stName];
                _list.Remove(user);
                _dictionary.Remove(stName);

                _userMgmt.GroupListImpl.RemoveUserMemberships(stName);
            }
        }

        #endregion

        #region IEnumerable<IDeviceUser> Members

        public IEnumerator<IDeviceUser> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Changes only the dictionary key and the group memberships; the user object's own name is
        /// set by its caller (DeviceUser.Name or SetNameNoCheck). Flag checks are also left to the
        /// caller.
        /// </summary>
        internal void Rename(string stOldName, string stNewName)
        {
            if (stOldName == null)
                throw new ArgumentNullException("stOldName");

            if (stNewName == null)
                throw new ArgumentNullException("stNewName");

            // Renaming to the same name is a no-op and does not throw, even though that name is
            // already in use.
            if (stOldName == stNewName)
            {
                return;
            }

            if (this[stNewName] != null)
                throw new ArgumentException("A user with the specified name already exists.", "stNewName");

            IDeviceUser user = this[stOldName];
            if (user == null)
                throw new ArgumentException("A user with the specified name does not exist.", "stOldName");

            // The list entry needs no change, because it holds the same object the dictionary now
            // files under the new key.
            _dictionary.Remove(stOldName);
            _dictionary.Add(stNewName, user);

            // Updates group member lists so that references follow the new name; without it groups
            // would keep the old name.
            _userMgmt.GroupListImpl.RenameUser(stOldName, stNewName);
        }

        /// <summary>
        /// Replaces the contents with the users read from the element; child elements with other
        /// names and non-element nodes are skipped.
        /// </summary>
        internal void Load(XmlElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            // Clearing comes before reading flags, and it goes through the NoCheck path so that
            // existing permissions cannot block a reload.
            ClearNoCheck();
            _flags = XmlHelper.ReadFlagsAttribute(element);

            foreach (XmlNode node in element.ChildNodes)
            {
                XmlElement elemUser = node as XmlElement;
                if (elemUser != null && node.Name == "User")
                {
                    AddNoCheck(new DeviceUser(_userMgmt, elemUser));
                }
            }
        }

        /// <summary>
        /// Writes a UserList element with the list flags and one User child per user, in list
        /// order, which is the layout Load reads back.
        /// </summary>
        internal void Save(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            writer.WriteStartElement("UserList");
            XmlHelper.WriteFlagsAttribute(_flags, writer);
            foreach (DeviceUser user in _list)
            {
                user.Save(writer);
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// One device user: name, stored password hash and per-user permission flags. Changes to the
    /// name go through the user list so that lookup and memberships stay consistent.
    /// </summary>
    public class DeviceUser : IDeviceUser2
    {
        DeviceUserManagement _userMgmt;

        DeviceUserManagementFlags _flags;
        string _stName;
        /// <summary>
        /// A new user starts with the hash of the empty string; the XML constructor replaces it
        /// with the stored value.
        /// </summary>
        string _stPasswordHash = CalculateMD5(String.Empty);

        internal DeviceUser(DeviceUserManagement userMgmt, DeviceUserManagementFlags flags, string stName)
        {
            if (userMgmt == null)
            {
                throw new ArgumentNullException("userMgmt");
            }
            if (stName == null)
            {
                throw new ArgumentNullException("stName");
            }

            _userMgmt = userMgmt;
            _flags = flags;
            _stName = stName;
        }

        /// <summary>
        /// Reads flags, name and hash from a User element. A missing attribute gives an empty
        /// string, and no further checks are made here.
        /// </summary>
        internal DeviceUser(DeviceUserManagement userMgmt, XmlElement element)
        {
            if (userMgmt == null)
            {
                throw new ArgumentNullException("userMgmt");
            }
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            _userMgmt = userMgmt;

            _flags = XmlHelper.ReadFlagsAttribute(element);
            _stName = element.GetAttribute("Name");
            _stPasswordHash = element.GetAttribute("PasswordHash");
        }

        #region IDeviceUser Members

        public DeviceUserManagementFlags Flags
        {
            get { return _flags; }
        }

        /// <summary>
        /// The setter needs both CanEdit and CanRename. It calls Rename on the user list before
        /// storing the new name, so a duplicate or unknown name throws and leaves this name
        /// unchanged.
        /// </summary>
        public string Name
        {
            get { return _stName; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                if ((_flags & DeviceUserManagementFlags.CanEdit) != DeviceUserManagementFlags.CanEdit)
                {
                    throw new NotSupportedException();
                }
                if ((_flags & DeviceUserManagementFlags.CanRename) != DeviceUserManagementFlags.CanRename)
                {
                    throw new NotSupportedException();
                }

                _userMgmt.UserListImpl.Rename(_stName, value);
                _stName = value;
            }
        }

        /// <summary>
        /// Renames through the user list without flag checks; duplicate and missing-name errors
        /// from Rename still apply.
        /// </summary>
        internal void SetNameNoCheck(string stName)
        {
            if (stName == null)
            {
                throw new ArgumentNullException("stName");
            }

            _userMgmt.UserListImpl.Rename(_stName, stName);
            _stName = stName;
        }

        /// <summary>
        /// Hashes the plain password and stores it through the PasswordHash setter, so this too
        /// throws NotSupportedException without CanEdit.
        /// </summary>
        public void SetPassword(string stPassword)
        {
            if (stPassword == null)
                throw new ArgumentNullException("stPassword");

            PasswordHash = CalculateMD5(stPassword);
        }

        /// <summary>
        /// The setter stores the given string as is, with no format check, so a caller can set a
        /// precomputed hash directly.
        /// </summary>
        public string PasswordHash
        {
            get { return _stPasswordHash; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                if ((_flags & DeviceUserManagementFlags.CanEdit) != DeviceUserManagementFlags.CanEdit)
                {
                    throw new NotSupportedException();
                }

                _stPasswordHash = value;
            }
        }

        /// <summary>
        /// Sets the hash without the CanEdit check, for internal use.
        /// </summary>
        internal void SetPasswordHashNoCheck(string stPasswordHash)
        {
            if (stPasswordHash == null)
            {
                throw new ArgumentNullException("stPasswordHash");
            }

            _stPasswordHash = stPasswordHash;
        }

        /// <summary>
        /// Returns the MD5 digest as 32 uppercase hex characters, two per byte from the {0:X2}
        /// format.
        /// </summary>
        private static string CalculateMD5(string st)
        {
            // ASCII encoding is used, so each character outside ASCII is turned into '?' before
            // hashing.
            byte[] data = System.Text.Encoding.ASCII.GetBytes(st);

            byte[] hash = System.Security.Cryptography.MD5.Create().ComputeHash(data);

            LStringBuilder sb = new LStringBuilder();

            foreach (byte x in hash)
            {
                sb.AppendFormat("{0:X2}", x);
            }

            return sb.ToString();
        }

        #endregion

        /// <summary>
        /// Writes one User element with Name, PasswordHash and flags attributes, matching what the
        /// XML constructor reads.
        /// </summary>
        internal void Save(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            writer.WriteStartElement("User");
            writer.WriteAttributeString("Name", _stName);
            writer.WriteAttributeString("PasswordHash", _stPasswordHash);
            XmlHelper.WriteFlagsAttribute(_flags, writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Replaces all flags without any check, which also changes what Name and PasswordHash
        /// allow from then on.
        /// </summary>
        public void SetFlags(DeviceUserManagementFlags flags)
        {
            _flags = flags;
        }
    }

    /// <summary>
    /// Ordered collection of groups with name lookup. It also holds the cross-group rules: every
    /// user or group removal or rename is checked against, and applied to, the member lists of all
    /// groups.
    /// </summary>
    internal class DeviceGroupList : IDeviceGroupList
    {
        DeviceUserManagement _userMgmt;

        DeviceUserManagementFlags _flags = DeviceUserManagementFlags.Undefined;

        LList<IDeviceGroup> _list = new LList<IDeviceGroup>();
        LDictionary<string, IDeviceGroup> _dictionary = new LDictionary<string, IDeviceGroup>();

        internal DeviceGroupList(DeviceUserManagement userMgmt)
        {
            if (userMgmt == null)
            {
                throw new ArgumentNullException("userMgmt");
            }

            _userMgmt = userMgmt;
        }

        #region IDeviceGroupList Members

        public DeviceUserManagementFlags Flags
        {
            get { return _flags; }
            internal set { _flags = value; }
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public IDeviceGroup this[int index]
        {
            get { return _list[index]; }
        }

        public IDeviceGroup this[string stName]
        {
            get
            {
                IDeviceGroup group;
                _dictionary.TryGetValue(stName, out group);
                return group;
            }
        }

        /// <summary>
        /// Mirrors the user list's Add; a new group also gets CanAddMember and CanRemoveMember, so
        /// its member lists can be edited.
        /// </summary>
        public IDeviceGroup Add(string stName)
        {
            if (stName == null)
                throw new ArgumentNullException("stName");

            if (this[stName] != null)
                throw new ArgumentException(
                    "A group with the specified name already exists.", "stName");

            if ((_flags & DeviceUserManagementFlags.CanAdd) != DeviceUserManagementFlags.CanAdd)
                throw new NotSupportedException();

            DeviceGroup group = new DeviceGroup(_userMgmt,
                // The new group can be edited, renamed and deleted, and members can be added and removed.
                DeviceUserManagementFlags.CanEdit | DeviceUserManagementFlags.CanRename | DeviceUserManagementFlags.CanDelete |
                DeviceUserManagementFlags.CanAddMember | DeviceUserManagementFlags.CanRemoveMember,
                stName);

            _list.Add(group);
            _dictionary.Add(stName, group);

            return group;
        }

        /// <summary>
        /// Adds a ready-made group without checking CanAdd; a name that is already present is
        /// silently ignored.
        /// </summary>
        internal void AddNoCheck(DeviceGroup group)
        {
            if (group == null)
            {
                throw new ArgumentNullException("group");
            }

            if (this[group.Name] != null)
            {
                return;
            }

            _list.Add(group);
            _dictionary.Add(group.Name, group);
        }

        /// <summary>
        /// Returns false for an unknown name; otherwise it throws unless the group has CanDelete
        /// and no group that lacks CanRemoveMember lists it as a member.
        /// </summary>
        public bool Remove(string stName)
        {
            if (stName == null)
                throw new ArgumentNullException("stName");

            IDeviceGroup group = this[stName];
            if (group != null)
            {
                if ((group.Flags & DeviceUserManagementFlags.CanDelete) != DeviceUserManagementFlags.CanDelete)
                    throw new NotSupportedException();

                // Must run before removal, because once the group is removed its memberships are
                // stripped unconditionally.
                if (!CheckRemoveGroup(stName))
                    throw new NotSupportedException();

                _list.Remove(group);
                _dictionary.Remove(stName);

                // Removes the name from every remaining group's member list so that no membership
                // refers to the deleted group.
                RemoveGroupMemberships(stName);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Removal without flag or membership checks, for internal use.
        /// </summary>
        internal bool RemoveNoCheck(string stName)
        {
            if (stName == null)
                throw new ArgumentNullException("stName");

            IDeviceGroup group = this[stName];
            if (group != null)
            {
                _list.Remove(group);
                _dictionary.Remove(stName);

                RemoveGroupMemberships(stName);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Validates every group first and only then removes them, so a single protected group
        /// makes the call throw with nothing removed.
        /// </summary>
        public void Clear()
        {
            LList<string> list = new LList<string>(_dictionary.Keys);

            foreach (string stName in list)
            {
                if ((this[stName].Flags & DeviceUserManagementFlags.CanDelete)
                    != DeviceUserManagementFlags.CanDelete)
                    throw new NotSupportedException();

                if (!CheckRemoveGroup(stName))
                    throw new NotSupportedException();
            }

            foreach (string stName in list)
            {
                IDeviceGroup group = this[stName];
                _list.Remove(group);
                _dictionary.Remove(stName);

                RemoveGroupMemberships(stName);
            }
        }

        /// <summary>
        /// Unchecked clear used by Load; membership stripping runs over the list as it shrinks.
        /// </summary>
        internal void ClearNoCheck()
        {
            LList<string> list = new LList<string>(_dictionary.Keys);

            foreach (string stName in list)
            {
                IDeviceGroup group = this[stName];
                _list.Remove(group);
                _dictionary.Remove(stName);

                RemoveGroupMemberships(stName);
            }
        }

        #endregion

        #region IEnumerable<IDeviceGroup> Members

        public IEnumerator<IDeviceGroup> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Called by the user list after a user rename; each group's user member list replaces the
        /// old name in place, and groups without that member are left alone.
        /// </summary>
        internal void RenameUser(string stOldName, string stNewName)
        {
            if (stOldName == null)
                throw new ArgumentNullException("stOldName");

            if (stNewName == null)
                throw new ArgumentNullException("stNewName");

            // The cast assumes every entry is a DeviceGroup, which holds because Add and
            // AddNoCheck only ever store DeviceGroup instances.
            foreach (IDeviceGroup group in _list)
            {
                ((DeviceGroup)group).UserMembersImpl.RenameNoCheck(stOldName, stNewName);
            }
        }

        /// <summary>
        /// Re-keys the dictionary and then updates every group member list. The group object's own
        /// name is stored afterwards by its caller.
        /// </summary>
        internal void RenameGroup(string stOldName, string stNewName)
        {
            if (stOldName == null)
                throw new ArgumentNullException("stOldName");

            if (stNewName == null)
                throw new ArgumentNullException("stNewName");

            if (stOldName == stNewName)
            {
                return;
            }

            if (this[stNewName] != null)
                throw new ArgumentException("A group with the specified name already exists.", "stNewName");

            IDeviceGroup group = this[stOldName];
            if (group == null)
                throw new ArgumentException("A group with the specified name does not exist.", "stOldName");

            // The list needs no change, because the same object is filed under the new key.
            _dictionary.Remove(stOldName);
            _dictionary.Add(stNewName, group);

            foreach (IDeviceGroup group2 in _list)
            {
                ((DeviceGroup)group2).GroupMembersImpl.RenameNoCheck(stOldName, stNewName);
            }
        }

        /// <summary>
        /// Returns false if any group that contains the user lacks CanRemoveMember. The user list
        /// calls it before removing a user.
        /// </summary>
        internal bool CheckRemoveUser(string stName)
        {
            if (stName == null)
            {
                throw new ArgumentNullException("stName");
            }

            // Don't remove a user if they are a member of a group that doesn't allow removing members.
            foreach (IDeviceGroup group in _list)
            {
                if (group.UserMembers.Contains(stName) &&
                    (group.Flags & DeviceUserManagementFlags.CanRemoveMember) != DeviceUserManagementFlags.CanRemoveMember)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Removes the user name from every group, skipping that group's flag and hook checks.
        /// </summary>
        internal void RemoveUserMemberships(string stName)
        {
            if (stName == null)
            {
                throw new ArgumentNullException("stName");
            }

            foreach (IDeviceGroup group in _list)
            {
                ((DeviceGroup)group).UserMembersImpl.RemoveNoCheck(stName);
            }
        }

        /// <summary>
        /// Private counterpart of CheckRemoveUser for group members, used by Remove and Clear.
        /// </summary>
        bool CheckRemoveGroup(string stName)
        {
            if (stName == null)
            {
                throw new ArgumentNullException("stName");
            }

            // Don't remove a group if another group that doesn't allow removing members has it as a member.
            foreach (IDeviceGroup group in _list)
            {
                if ((group.Flags & DeviceUserManagementFlags.CanRemoveMember) !=
                        DeviceUserManagementFlags.CanRemoveMember &&
                    group.GroupMembers.Contains(stName))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Strips the group name from every group's group member list, including the list of a
        /// group that names itself.
        /// </summary>
        void RemoveGroupMemberships(string stName)
        {
            if (stName == null)
            {
                throw new ArgumentNullException("stName");
            }

            foreach (IDeviceGroup group in _list)
            {
                ((DeviceGroup)group).GroupMembersImpl.RemoveNoCheck(stName);
            }
        }

        /// <summary>
        /// Replaces all groups with those read from Group child elements, after an unchecked clear.
        /// </summary>
        internal void Load(XmlElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            ClearNoCheck();
            _flags = XmlHelper.ReadFlagsAttribute(element);

            foreach (XmlNode node in element.ChildNodes)
            {
                XmlElement elemGroup = node as XmlElement;
                if (elemGroup != null && node.Name == "Group")
                {
                    AddNoCheck(new DeviceGroup(_userMgmt, elemGroup));
                }
            }
        }

        /// <summary>
        /// Writes a GroupList element with the list flags and each group in list order.
        /// </summary>
        internal void Save(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            writer.WriteStartElement("GroupList");
            XmlHelper.WriteFlagsAttribute(_flags, writer);
            foreach (DeviceGroup group in _list)
            {
                group.Save(writer);
            }

            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// One group: name, flags and two member lists, one of user names and one of group names. Each
    /// member list checks against this group's flags.
    /// </summary>
    internal class DeviceGroup : IDeviceGroup
    {
        DeviceUserManagement _userMgmt;

        DeviceUserManagementFlags _flags;
        string _stName;

        /// <summary>
        /// Built in every constructor; holds user names, and adding a name is validated against the
        /// user list.
        /// </summary>
        MemberList _userMembers;
        MemberList _groupMembers;

        /// <summary>
        /// Name list that keeps insertion order in a list and uniqueness in a dictionary used only
        /// as a set, with null values. Public edits check this group's member flags and then call a
        /// subclass hook; the NoCheck variants skip both but still reject null and duplicates.
        /// </summary>
        internal abstract class MemberList : IList<string>
        {
            protected DeviceGroup _group;

            /// <summary>
            /// Each hook runs after the flag checks and before the change, so by throwing it can
            /// veto the edit and leave the list unchanged.
            /// </summary>
            protected abstract void InsertCheck(string item);
            protected abstract void RemovalCheck(string item);
            protected abstract void EditCheck(string item);
            protected abstract void ClearCheck();

            LList<string> _list = new LList<string>();
            LDictionary<string, object> _dictionary = new LDictionary<string, object>();

            internal MemberList(DeviceGroup group)
            {
                if (group == null)
                {
                    throw new ArgumentNullException("group");
                }

                _group = group;
            }

            public int IndexOf(string item)
            {
                return _list.IndexOf(item);
            }

            /// <summary>
            /// Rejects null and duplicates, then needs CanAddMember, then the subclass check; only
            /// after all of them are the list and set updated.
            /// </summary>
            public void Insert(int index, string item)
            {
                if (item == null)
                    throw new ArgumentNullException("item");

                if (_dictionary.ContainsKey(item))
                    throw new ArgumentException("The specified user is already member of this group.", "item");

                if ((_group.Flags & DeviceUserManagementFlags.CanAddMember) != DeviceUserManagementFlags.CanAddMember)
                    throw new NotSupportedException();

                InsertCheck(item);

                _list.Insert(index, item);
                _dictionary.Add(item, null);
            }

            /// <summary>
            /// Used while loading and constructing; unlike the public path, a name that is unknown
            /// to the user or group list is accepted.
            /// </summary>
            internal void InsertNoCheck(int index, string item)
            {
                if (item == null)
                    throw new ArgumentNullException("item");

                if (_dictionary.ContainsKey(item))
                    throw new ArgumentException("The specified user is already member of this group.", "item");

                _list.Insert(index, item);
                _dictionary.Add(item, null);
            }

            /// <summary>
            /// Needs CanRemoveMember and RemovalCheck; an index out of range throws when the list
            /// is read, before anything changes.
            /// </summary>
            public void RemoveAt(int index)
            {
                if ((_group.Flags & DeviceUserManagementFlags.CanRemoveMember) != DeviceUserManagementFlags.CanRemoveMember)
                    throw new NotSupportedException();

                string item = _list[index];
                RemovalCheck(item);

                _list.RemoveAt(index);
                _dictionary.Remove(item);
            }

            /// <summary>
            /// Removes without flags or hooks; the list and set are still updated together.
            /// </summary>
            internal void RemoveAtNoCheck(int index)
            {
                string item = _list[index];

                _list.RemoveAt(index);
                _dictionary.Remove(item);
            }

            /// <summary>
            /// Setting replaces an entry in place. Setting the same value is a no-op, and both
            /// member flags are needed because the change runs as a remove followed by an insert.
            /// </summary>
            public string this[int index]
            {
                get { return _list[index]; }
                set
                {
                    if (value == null)
                        throw new ArgumentNullException();

                    if (_list[index] == value)
                        return;

                    if (_dictionary.ContainsKey(value))
                        throw new ArgumentException("The specified user is already member of this group.", "index");

                    if ((_group.Flags & DeviceUserManagementFlags.CanAddMember) != DeviceUserManagementFlags.CanAddMember)
                        throw new NotSupportedException();

                    if ((_group.Flags & DeviceUserManagementFlags.CanRemoveMember) != DeviceUserManagementFlags.CanRemoveMember)
                        throw new NotSupportedException();

                    // Runs the insert-side validation before RemoveAt, so an unknown name fails
                    // while the old entry is still present.
                    EditCheck(value);

                    // RemoveAt and Insert repeat their own checks. For user members, replacing the
                    // only member throws in RemovalCheck unless the group has
                    // CanRemoveAllUserMembers.
                    RemoveAt(index);
                    Insert(index, value);
                }
            }

            /// <summary>
            /// Unchecked replacement at the same position; a duplicate name still throws.
            /// </summary>
            internal void SetItemNoCheck(int index, string item)
            {
                if (item == null)
                    throw new ArgumentNullException("item");

                if (_list[index] == item)
                    return;

                if (_dictionary.ContainsKey(item))
                    throw new ArgumentException("The specified user is already member of this group.", "item");

                RemoveAtNoCheck(index);
                InsertNoCheck(index, item);
            }

            /// <summary>
            /// Appends by inserting at Count, so it passes through all of Insert's checks.
            /// </summary>
            public void Add(string item)
            {
                Insert(Count, item);
            }

            internal void AddNoCheck(string item)
            {
                InsertNoCheck(Count, item);
            }

            /// <summary>
            /// Needs CanRemoveMember and ClearCheck; for user members ClearCheck throws without
            /// CanRemoveAllUserMembers, even when the list is empty.
            /// </summary>
            public void Clear()
            {
                if ((_group.Flags & DeviceUserManagementFlags.CanRemoveMember) != DeviceUserManagementFlags.CanRemoveMember)
                    throw new NotSupportedException();

                ClearCheck();

                _list.Clear();
                _dictionary.Clear();
            }

            internal void ClearNoCheck()
            {
                _list.Clear();
                _dictionary.Clear();
            }

            /// <summary>
            /// Looks the name up in the set rather than scanning the list.
            /// </summary>
            public bool Contains(string item)
            {
                return _dictionary.ContainsKey(item);
            }

            /// <summary>
            /// Copies from the name set rather than the ordered list.
            /// </summary>
            public void CopyTo(string[] array, int arrayIndex)
            {
                _dictionary.Keys.CopyTo(array, arrayIndex);
            }

            public int Count
            {
                get { return _list.Count; }
            }

            /// <summary>
            /// Always false, although flags can still make each edit throw NotSupportedException.
            /// </summary>
            public bool IsReadOnly
            {
                get { return false; }
            }

            /// <summary>
            /// Returns false when the name is absent; otherwise it follows RemoveAt with its flag
            /// and hook checks.
            /// </summary>
            public bool Remove(string item)
            {
                int index = IndexOf(item);
                if (index >= 0)
                {
                    RemoveAt(index);
                    return true;
                }

                return false;
            }

            internal bool RemoveNoCheck(string item)
            {
                int index = IndexOf(item);
                if (index >= 0)
                {
                    RemoveAtNoCheck(index);
                    return true;
                }

                return false;
            }

            public IEnumerator<string> GetEnumerator()
            {
                return _list.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return _list.GetEnumerator();
            }

            /// <summary>
            /// Keeps the member at its position under the new name; it returns silently when the
            /// old name is not a member, so it can be applied to every group.
            /// </summary>
            internal void RenameNoCheck(string stOldName, string stNewName)
            {
                if (stOldName == null)
                    throw new ArgumentNullException("stOldName");

                if (stNewName == null)
                    throw new ArgumentNullException("stNewName");

                int index = _list.IndexOf(stOldName);
                if (index < 0)
                {
                    return;
                }

                _list[index] = stNewName;
                _dictionary.Remove(stOldName);
                _dictionary.Add(stNewName, null);
            }
        }

        /// <summary>
        /// Group member list: a new or replacement member must name a group that already exists,
        /// and removal has no extra rule.
        /// </summary>
        internal class GroupMemberList : MemberList
        {
            public GroupMemberList(DeviceGroup deviceGroup)
                : base(deviceGroup)
            {
            }

            protected override void InsertCheck(string item)
            {
                // Lookup goes through the management object's public group list, which returns
                // null for an unknown name.
                if (_group._userMgmt.GroupList[item] == null)
                    throw new InvalidOperationException();
            }

            protected override void RemovalCheck(string item)
            {
            }

            protected override void EditCheck(string item)
            {
                InsertCheck(item);
            }

            protected override void ClearCheck()
            {
            }
        }

        /// <summary>
        /// User member list: a new or replacement member must name an existing user, and the group
        /// may be emptied only with CanRemoveAllUserMembers.
        /// </summary>
        internal class UserMemberList : MemberList
        {
            public UserMemberList(DeviceGroup deviceGroup)
                : base(deviceGroup)
            {
            }

            protected override void InsertCheck(string item)
            {
                if (_group._userMgmt.UserList[item] == null)
                    throw new InvalidOperationException();
            }

            protected override void RemovalCheck(string item)
            {
                // Count is taken before removal, so Count 1 means this removal would leave the
                // group without user members.
                if (Count == 1 && !_group.Flags.HasFlag(DeviceUserManagementFlags.CanRemoveAllUserMembers))
                    throw new InvalidOperationException();
            }

            protected override void EditCheck(string item)
            {
                InsertCheck(item);
            }

            protected override void ClearCheck()
            {
                if (!_group.Flags.HasFlag(DeviceUserManagementFlags.CanRemoveAllUserMembers))
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Creates an empty group; both member lists are built here because they keep a reference
        /// back to this group for flag checks.
        /// </summary>
        internal DeviceGroup(DeviceUserManagement userMgmt, DeviceUserManagementFlags flags, string stName)
        {
            if (userMgmt == null)
            {
                throw new ArgumentNullException("userMgmt");
            }
            if (stName == null)
            {
                throw new ArgumentNullException("stName");
            }

            _userMgmt = userMgmt;
            _flags = flags;

            _stName = stName;
            _userMembers = new UserMemberList(this);
            _groupMembers = new GroupMemberList(this);
        }

        /// <summary>
        /// Reads flags and name from attributes and members from UserMember and GroupMember
        /// children, using their inner text as names.
        /// </summary>
        internal DeviceGroup(DeviceUserManagement userMgmt, XmlElement element)
        {
            if (userMgmt == null)
            {
                throw new ArgumentNullException("userMgmt");
            }
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            _userMgmt = userMgmt;

            _flags = XmlHelper.ReadFlagsAttribute(element);
            _stName = element.GetAttribute("Name");

            _userMembers = new UserMemberList(this);
            _groupMembers = new GroupMemberList(this);

            foreach (XmlNode node in element.ChildNodes)
            {
                if (node is XmlElement && node.Name == "UserMember")
                {
                    // Unchecked add: the name need not exist yet, but a duplicate UserMember entry
                    // throws and stops the load.
                    _userMembers.AddNoCheck(node.InnerText);
                }
                else if (node is XmlElement && node.Name == "GroupMember")
                {
                    _groupMembers.AddNoCheck(node.InnerText);
                }
            }
        }

        /// <summary>
        /// Creates a group with its initial members, added without flag or existence checks; null
        /// sequences are rejected and duplicate names throw.
        /// </summary>
        internal DeviceGroup(DeviceUserManagement userMgmt,
                DeviceUserManagementFlags flags, string stName,
                IEnumerable<string> userMembers, IEnumerable<string> groupMembers)
            : this(userMgmt, flags, stName)
        {
            if (userMembers == null)
            {
                throw new ArgumentNullException("userMembers");
            }
            if (groupMembers == null)
            {
                throw new ArgumentNullException("groupMembers");
            }

            foreach (string stUserMember in userMembers)
            {
                _userMembers.AddNoCheck(stUserMember);
            }
            foreach (string stGroupMember in groupMembers)
            {
                _groupMembers.AddNoCheck(stGroupMember);
            }
        }

        #region IDeviceGroup Members

        public DeviceUserManagementFlags Flags
        {
            get { return _flags; }
        }

        /// <summary>
        /// The setter needs CanEdit and CanRename. RenameGroup runs before the field is set, so a
        /// duplicate or unknown name throws and leaves this name unchanged.
        /// </summary>
        public string Name
        {
            get
            {
                return _stName;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                if ((_flags & DeviceUserManagementFlags.CanEdit) != DeviceUserManagementFlags.CanEdit)
                {
                    throw new NotSupportedException();
                }
                if ((_flags & DeviceUserManagementFlags.CanRename) != DeviceUserManagementFlags.CanRename)
                {
                    throw new NotSupportedException();
                }

                _userMgmt.GroupListImpl.RenameGroup(_stName, value);
                _stName = value;
            }
        }

        /// <summary>
        /// Renames through the group list without flag checks.
        /// </summary>
        internal void SetNameNoCheck(string stName)
        {
            if (stName == null)
            {
                throw new ArgumentNullException("stName");
            }

            _userMgmt.GroupListImpl.RenameGroup(_stName, stName);
            _stName = stName;
        }

        /// <summary>
        /// Exposes the member list itself, so edits made through it are checked against this
        /// group's flags.
        /// </summary>
        public IList<string> UserMembers
        {
            get { return UserMembersImpl; }
        }

        internal MemberList UserMembersImpl
        {
            get { return _userMembers; }
        }

        public IList<string> GroupMembers
        {
            get { return GroupMembersImpl; }
        }

        internal MemberList GroupMembersImpl
        {
            get { return _groupMembers; }
        }

        #endregion

        /// <summary>
        /// Writes a Group element with all UserMember children before all GroupMember children, in
        /// list order.
        /// </summary>
        internal void Save(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            writer.WriteStartElement("Group");
            writer.WriteAttributeString("Name", _stName);
            XmlHelper.WriteFlagsAttribute(_flags, writer);
            foreach (string s in _userMembers)
            {
                writer.WriteElementString("UserMember", s);
            }
            foreach (string s in _groupMembers)
            {
                writer.WriteElementString("GroupMember", s);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Check if the group would have a reference to itself after adding the specified group as a group member.
        /// </summary>
        public bool CheckCyclicMembership(string stNewGroupMember)
        {
            if (stNewGroupMember == null)
            {
                throw new ArgumentNullException("stNewGroupMember");
            }

            // Breadth-first walk over group member names, starting from the candidate.
            LQueue<string> queue = new LQueue<string>();
            HashSet<string> visited = new HashSet<string>();
            queue.Enqueue(stNewGroupMember);

            while (queue.Count > 0)
            {
                string stGroupMember = queue.Dequeue();

                // The check comes before the visited test, so a candidate equal to this group's
                // own name returns true at once. Example: this is A, the candidate B has member C,
                // and C has member A; the walk visits B, then C, and then reaches A, so the result
                // is true.
                if (stGroupMember == _stName)
                {
                    return true;
                }

                // Visited names are skipped, so cycles already present among other groups cannot
                // loop forever.
                if (!visited.Add(stGroupMember))
                {
                    continue;
                }

                // Names with no matching group are skipped rather than treated as an error.
                IDeviceGroup group = _userMgmt.GroupList[stGroupMember];
                if (group == null)
                {
                    continue;
                }

                foreach (string stGroupMembersGroupMember in group.GroupMembers)
                {
                    queue.Enqueue(stGroupMembersGroupMember);
                }
            }

            return false;
        }
    }
}
