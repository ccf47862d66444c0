/*
 * Imports a batch of groups as one undoable step, each group name paired by index with a list of
 * user names. Redo creates only the names that the device user management does not already hold,
 * adds a row for each to the group list model and records the names it created. Undo removes only
 * those recorded names, from the device and from the model. Both wrap their work in BeginUpdate
 * and EndUpdate on the groups view and invalidate the rights page when one is set. Redo must run
 * before Undo, because the recorded list is created in Redo.
 */
using System.Collections.Generic;


using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    internal class ImportGroupsAction : IUndoableAction2
    {
        #region Fields

        private TreeTableView _groupsView;
        private GroupListModel _groupListModel;
        private UserListModel _userListModel;
        private RightsManagementPage _rightsMgmtPage;

        private IDeviceUserManagement _userMgmt;

        private string[] _astGroupNames;
        /// <summary>
        /// Parallel to _astGroupNames: entry i holds the user names for group i, so it needs at
        /// least as many entries as there are names.
        /// </summary>
        private string[][] _astGroupMemberships;
        /// <summary>
        /// Holds the names Redo actually created. Groups that Redo skipped because they already
        /// existed are not in it, so Undo leaves them in place.
        /// </summary>
        private List<string> _lstGroupNamesAdded;
        
        #endregion

        public ImportGroupsAction(TreeTableView groupsView, GroupListModel groupListModel, UserListModel userListModel, RightsManagementPage rightsMgmtPage, 
                                  IDeviceUserManagement userMgmt,
                                  string[] astGroupNames, string[][] astGroupMemberships)
        {
            _groupsView = groupsView;
            _groupListModel = groupListModel;
            _userListModel = userListModel;
            _userMgmt = userMgmt;
            _rightsMgmtPage = rightsMgmtPage;

            _astGroupNames = astGroupNames;
            _astGroupMemberships = astGroupMemberships;
        }

        #region IUndoableAction2 Members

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
                return Strings.ImportGroupsActionDescription;
            }
        }

        public object Undo()
        {
            try
            {
                // because of users are also visible in group, group members must be updated also
                _groupsView.BeginUpdate();

                foreach (string stGroupName in _lstGroupNamesAdded)
                {
                    _userMgmt.GroupList.Remove(stGroupName);

                    GroupNode groupNode = _groupListModel.GetNode(stGroupName);
                    if (groupNode != null)
                        _groupListModel.RemoveNode(groupNode);
                }

                if (_rightsMgmtPage != null)
                    _rightsMgmtPage.InvalidateGroups();
            }
            finally
            {
                // because of users are also visible in group, group members must be updated also
                _groupsView.EndUpdate();
            }

            // Returns only the names that were removed, whereas Redo returns every requested name.
            return _lstGroupNamesAdded.ToArray();
        }

        public object Redo()
        {
            try
            {
                // A fresh list on each Redo, so a Redo after an Undo records its own set of names.
                _lstGroupNamesAdded = new List<string>();


                // because of users are also visible in group, group members must be updated also
                _groupsView.BeginUpdate();

                for (int i = 0; i < _astGroupNames.Length; i++)
                {
                    string stGroupName = _astGroupNames[i];
                    // Only user members are imported; the group members of the new groups stay
                    // empty.
                    string[] astUsernames = _astGroupMemberships[i];

                    // A name that is already present is skipped: no members are added to it and it
                    // is not recorded. For example, names {A, B} with B existing creates only A
                    // and records [A].
                    if (_userMgmt.GroupList[stGroupName] == null)
                    {
                        try
                        {
                            IDeviceGroup deviceGroup = _userMgmt.GroupList.Add(stGroupName);
                            foreach (string stUsername in astUsernames)
                            {
                                deviceGroup.UserMembers.Add(stUsername);
                            }

                            // The row is added after the user members are set, because the model
                            // builds the row's children from them.
                            _groupListModel.AddNode(deviceGroup);

                            _lstGroupNamesAdded.Add(stGroupName);
                        }
                        catch
                        {
                            // On failure the current group and the groups added earlier in this
                            // loop are removed again, and the added-names list is cleared.
                            _userMgmt.GroupList.Remove(stGroupName);

                            foreach (string stAddedName in _lstGroupNamesAdded)
                            {
                                _userMgmt.GroupList.Remove(stAddedName);

                                GroupNode addedNode = _groupListModel.GetNode(stAddedName);
                                if (addedNode != null)
                                    _groupListModel.RemoveNode(addedNode);
                            }

                            _lstGroupNamesAdded.Clear();

                            // Rethrowing lets the finally block still close the view update, while
                            // InvalidateGroups below is skipped.
                            throw;
                        }
                    }
                }

                if (_rightsMgmtPage != null)
                    _rightsMgmtPage.InvalidateGroups();
            }
            finally
            {
                // because of users are also visible in group, group members must be updated 
                _groupsView.EndUpdate();
            }

            // Returns the whole requested name array, including names skipped because they were
            // already present.
            return _astGroupNames;
        }

        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        #endregion
    }
}
