/*
 * Records the creation of one device group, with its user and group members, as an undoable step.
 * Redo creates the group in the device user management, fills both member lists, adds its row to
 * the group list model and then rebuilds the row of each member user. Undo deletes the group and
 * its row and rebuilds the same user rows. Both invalidate the rights page when one is set, and
 * both return the group name.
 */
using System.Collections.Generic;


using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    internal class AddGroupAction : IUndoableAction2
    {
        #region Fields

        private GroupListModel _groupListModel;
        private UserListModel _userListModel;
        private RightsManagementPage _rightsMgmtPage;

        private IDeviceUserManagement _userMgmt;

        private string _stGroupName;
        /// <summary>
        /// These user names are also read by Undo to refresh those users' rows, so they must be the
        /// same names that Redo added.
        /// </summary>
        private string[] _astUserMembers;
        private string[] _astGroupMembers;
              
        #endregion

        public AddGroupAction(GroupListModel groupListModel, UserListModel userListModel, RightsManagementPage rightsMgmtPage, 
                              IDeviceUserManagement userMgmt,
                              string stGroupName, string[] astUserMembers, string[] astGroupMembers)
        {
            _groupListModel = groupListModel;
            _userListModel = userListModel;
            _rightsMgmtPage = rightsMgmtPage;

            _userMgmt = userMgmt;

            _stGroupName = stGroupName;
            _astUserMembers = astUserMembers;
            _astGroupMembers = astGroupMembers;
        }

        #region IUndoableAction2 Members

        /// <summary>
        /// Both checks return true unconditionally.
        /// </summary>
        public bool CheckUndo()
        {
            return true;
        }

        public bool CheckRedo()
        {
            return true;
        }

        public string Description
        {
            get 
            {
                return Strings.AddGroupActionDescription; 
            }
        }

        public object Undo()
        {
            // The group is removed from the device list first, so the user rows rebuilt below no
            // longer list it as a group child.
            _userMgmt.GroupList.Remove(_stGroupName);

            GroupNode groupNode = _groupListModel.GetNode(_stGroupName);
            if (groupNode != null)
                _groupListModel.RemoveNode(groupNode);

            foreach (string stUserMember in _astUserMembers)
            {
                UserNode userNode = _userListModel.GetNode(stUserMember);
                // GetNode may return null for a name not shown as a root user; such names
                // are skipped.
                if (userNode != null)
                    _userListModel.ModifyNode(userNode, true);
            }

            if (_rightsMgmtPage != null)
                _rightsMgmtPage.InvalidateGroups();

            return _stGroupName;
        }

        public object Redo()
        {
            IDeviceGroup group = _userMgmt.GroupList.Add(_stGroupName);

            foreach (string stUserMember in _astUserMembers)
            {
                group.UserMembers.Add(stUserMember);
            }

            foreach (string stGroupMember in _astGroupMembers)
            {
                group.GroupMembers.Add(stGroupMember);
            }

            // The row is added only after both member lists are filled, because the group model
            // builds the row's children from those lists when it adds the node.
            _groupListModel.AddNode(group);

            // Each member user's row is rebuilt so that its group children include the new group;
            // this must follow the GroupList add, since the user model reads memberships from
            // GroupList.
            foreach (string stUserMember in _astUserMembers)
            {
                UserNode userNode = _userListModel.GetNode(stUserMember);
                if (userNode != null)
                    _userListModel.ModifyNode(userNode, true);
            }

            if (_rightsMgmtPage != null)
                _rightsMgmtPage.InvalidateGroups();

            return _stGroupName;
        }

        /// <summary>
        /// Never merges with another action.
        /// </summary>
        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        #endregion
    }
}
