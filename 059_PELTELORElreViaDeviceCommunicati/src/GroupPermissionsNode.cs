/*
 * Represents one user group as a leaf row of the rights tree table, showing whether that group
 * holds the AddRemoveChildren, Modify, View and Execute permissions on the currently selected
 * objects. GetValue recomputes every column on each call. For each selected object it reads the
 * group's explicit grants and denials, falls back to ancestors or to defaults where needed, and
 * merges the per-object results, so a mixed selection shows Indeterminate. Edits come back through
 * SetValue, which forwards Grant, Deny or Clear to the shared RightsTreeTableModel for the model's
 * own selection. The selection shown is set through SetSelectedObjectNodes and starts empty.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Internal class that shows state of access rights on UI
    /// </summary>
    internal class GroupPermissionsNode : ITreeTableNode2
    {
        #region Fields

        /// <summary>
        /// Objects where access rights are shown for
        /// </summary>
        private IEnumerable<ObjectTreeTableNode> _selectedObjectNodes;

        /// <summary>
        /// Receives every edit from SetValue and supplies the object selection those edits apply
        /// to; it is stored as given, without a null check.
        /// </summary>
        private readonly RightsTreeTableModel _model;

        #endregion

        #region Constructors

        /// <summary>
        /// Create a new <see cref="GroupPermissionsNode"/> instance
        /// </summary>
        /// <param name="stName">Name of node -  group</param>
        /// <param name="flags">Group flags</param>
        /// <param name="model">Tree table node</param>
        internal GroupPermissionsNode(string stName, DeviceUserManagementFlags flags, RightsTreeTableModel model)
        {
            // An empty name is rejected too, and both cases are reported as ArgumentNullException.
            if (string.IsNullOrEmpty(stName))
            {
                throw new ArgumentNullException(nameof(stName));
            }

            this.Name = stName;
            this.Flags = flags;
            // Starts empty, so until SetSelectedObjectNodes is called every state column reads
            // Unknown.
            this._selectedObjectNodes = new List<ObjectTreeTableNode>();
            this._model = model;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Returns node name
        /// </summary>
        internal string Name { get; }

        /// <summary>
        /// Element flags
        /// </summary>
        internal DeviceUserManagementFlags Flags { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Set the selected object nodes the node shall show the permissions for
        /// </summary>
        /// <param name="nodes">Collection of selected nodes</param>
        internal void SetSelectedObjectNodes(IEnumerable<ObjectTreeTableNode> nodes)
        {
            if (nodes == null)
            {
                throw new ArgumentNullException(nameof(nodes));
            }
            // The given collection itself is kept, not a copy, and GetValue enumerates it again on
            // every call, so changes to it show up on the next refresh.
            this._selectedObjectNodes = nodes;
        }
        #endregion

        #region ITreeTableNode Members

        /// <exclude />
        public int ChildCount => 0;

        /// <exclude />
        public bool HasChildren => false;

        /// <exclude />
        public ITreeTableNode Parent => null;

        /// <exclude />
        public ITreeTableNode GetChild(int nIndex)
        {
            // The node is always a leaf (ChildCount 0), so every index is out of range.
            throw new ArgumentOutOfRangeException(nameof(nIndex));
        }

        /// <exclude />
        public int GetIndex(ITreeTableNode node)
        {
            // With no children, no node is ever found.
            return -1;
        }

        /// <summary>
        /// Walks up the parent chain for a permission that the child has no explicit entry for. An
        /// explicit grant or denial found on an ancestor becomes GrantedImplicitly or
        /// DeniedImplicitly. The group looked up is this node's Name. Returns Cleared when there is
        /// no parent, or when the nearest ancestor asked reports no entries for the group.
        /// </summary>
        private State GetParentStateRecursively(string stName, IDeviceRightsObject objectChild, DevicePermissions permissionToCheck)
        {
            State state = State.Cleared;
            if (objectChild.ParentObject != null && objectChild.ParentObject.GetPermissions(Name, out DevicePermissions explicitGranted, out DevicePermissions explicitDenied))
            {
                State perm = GetState(explicitGranted, explicitDenied, permissionToCheck);
                if (perm == State.Granted)
                {
                    state = State.GrantedImplicitly;
                }
                else if (perm == State.Denied)
                {
                    state = State.DeniedImplicitly;
                }

                // Only an ancestor that has entries for the group but none for this permission
                // sends the search one level higher; for example, a parent that is Cleared for
                // Modify and a grandparent granting Modify give GrantedImplicitly.
                if (state == State.Cleared && objectChild.ParentObject.ParentObject != null)
                {
                    //ask parent for state
                    state = this.GetParentStateRecursively(stName, objectChild.ParentObject, permissionToCheck);
                }
            }
            return state;
        }

        /// <exclude />
        public object GetValue(int nColumnIndex)
        {
            // View, Modify, Execute and Add/Remove states of all nodes
            State state_view = State.Unknown;  // explicitely granted, explicitly denied, granted, denied, cleared, indeterminate, unknown
            State state_modify = State.Unknown;
            State state_debug = State.Unknown;
            State state_add = State.Unknown;

            foreach (ObjectTreeTableNode n in this._selectedObjectNodes)
            {
                State lState_view = State.Unknown;
                State lState_modify = State.Unknown;
                State lState_debug = State.Unknown;
                State lState_add = State.Unknown;

                // First case: the object has entries for this group, so explicit grants and
                // denials decide first.
                if (n.Object.GetPermissions(Name, out DevicePermissions explicitGranted, out DevicePermissions explicitDenied))
                {
                    // Objects that expose AvailablePermissions evaluate only the permissions they
                    // list, and they consult ancestors when the explicit entry is Cleared;
                    // unlisted permissions stay Unknown and show as not available.
                    if (n.Object is IDeviceRightsObject2)
                    {
                        if (((IDeviceRightsObject2)n.Object).AvailablePermissions.HasFlag(DevicePermissions.AddRemoveChildren))
                        {
                            lState_add = GetState(explicitGranted, explicitDenied, DevicePermissions.AddRemoveChildren);
                            if (lState_add == State.Cleared)
                            {
                                // Only a Cleared explicit result triggers the ancestor search, so
                                // an explicit grant or denial on the object itself always wins
                                // over its parents.
                                lState_add = GetParentStateRecursively(Name, n.Object, DevicePermissions.AddRemoveChildren);
                            }
                        }
                        if (((IDeviceRightsObject2)n.Object).AvailablePermissions.HasFlag(DevicePermissions.Modify))
                        {
                            lState_modify = GetState(explicitGranted, explicitDenied, DevicePermissions.Modify);
                            if (lState_modify == State.Cleared)
                            {
                                lState_modify = GetParentStateRecursively(Name, n.Object, DevicePermissions.Modify);
                            }
                        }
                        if (((IDeviceRightsObject2)n.Object).AvailablePermissions.HasFlag(DevicePermissions.View))
                        {
                            lState_view = GetState(explicitGranted, explicitDenied, DevicePermissions.View);
                            if (lState_view == State.Cleared)
                            {
                                lState_view = GetParentStateRecursively(Name, n.Object, DevicePermissions.View);
                            }
                        }
                        if (((IDeviceRightsObject2)n.Object).AvailablePermissions.HasFlag(DevicePermissions.Execute))
                        {
                            lState_debug = GetState(explicitGranted, explicitDenied, DevicePermissions.Execute);
                            if (lState_debug == State.Cleared)
                            {
                                lState_debug = GetParentStateRecursively(Name, n.Object, DevicePermissions.Execute);
                            }
                        }
                    }
                    else
                    {
                        // Objects without AvailablePermissions use explicit entries only, with no
                        // ancestor lookup, so a missing entry stays Cleared.
                        lState_add = GetState(explicitGranted, explicitDenied, DevicePermissions.AddRemoveChildren);
                        lState_modify = GetState(explicitGranted, explicitDenied, DevicePermissions.Modify);
                        lState_view = GetState(explicitGranted, explicitDenied, DevicePermissions.View);
                        lState_debug = GetState(explicitGranted, explicitDenied, DevicePermissions.Execute);
                    }

                }
                else if (n.Object is IDeviceRightsObject2)
                {
                    // Second case: the object has no entries for this group but does list
                    // AvailablePermissions. A default group gets Granted for each listed
                    // permission, and any other group inherits from ancestors below.
                    if ((this.Flags & DeviceUserManagementFlags.DefaultGroup) == DeviceUserManagementFlags.DefaultGroup)
                    {
                        //initial state - add all rights
                        if (((IDeviceRightsObject2)n.Object).AvailablePermissions.HasFlag(DevicePermissions.AddRemoveChildren))
                        {
                            lState_add = State.Granted;
                        }
                        else
                        {
                            lState_add = State.Unknown;
                        }
                        if (((IDeviceRightsObject2)n.Object).AvailablePermissions.HasFlag(DevicePermissions.Modify))
                        {
                            lState_modify = State.Granted;
                        }
                        else
                        {
                            lState_modify = State.Unknown;
                        }
                        if (((IDeviceRightsObject2)n.Object).AvailablePermissions.HasFlag(DevicePermissions.View))
                        {
                            lState_view = State.Granted;
                        }
                        else
                        {
                            lState_view = State.Unknown;
                        }
                        if (((IDeviceRightsObject2)n.Object).AvailablePermissions.HasFlag(DevicePermissions.Execute))
                        {
                            lState_debug = State.Granted;
                        }
                        else
                        {
                            lState_debug = State.Unknown;
                        }
                    }
                    else
                    {
                        // For a non-default group the state comes from the nearest ancestor with
                        // an explicit entry, or is Cleared if none has one; unlisted permissions
                        // stay Unknown.
                        if (((IDeviceRightsObject2)n.Object).AvailablePermissions.HasFlag(DevicePermissions.AddRemoveChildren))
                        {
                            lState_add = GetParentStateRecursively(Name, n.Object, DevicePermissions.AddRemoveChildren);
                        }
                        else
                        {
                            lState_add = State.Unknown;
                        }
                        if (((IDeviceRightsObject2)n.Object).AvailablePermissions.HasFlag(DevicePermissions.Modify))
                        {

                            lState_modify = GetParentStateRecursively(Name, n.Object, DevicePermissions.Modify);
                        }
                        else
                        {
                            lState_modify = State.Unknown;
                        }
                        if (((IDeviceRightsObject2)n.Object).AvailablePermissions.HasFlag(DevicePermissions.View))
                        {
                            lState_view = GetParentStateRecursively(Name, n.Object, DevicePermissions.View);
                        }
                        else
                        {
                            lState_view = State.Unknown;
                        }
                        if (((IDeviceRightsObject2)n.Object).AvailablePermissions.HasFlag(DevicePermissions.Execute))
                        {
                            lState_debug = GetParentStateRecursively(Name, n.Object, DevicePermissions.Execute);
                        }
                        else
                        {
                            lState_debug = State.Unknown;
                        }
                    }
                }
                else
                {
                    //older devices
                    if ((this.Flags & DeviceUserManagementFlags.DefaultGroup) == DeviceUserManagementFlags.DefaultGroup)
                    {
                        //initial state - add all rights
                        lState_view = State.Granted;
                        lState_modify = State.Granted;
                        lState_debug = State.Granted;
                        lState_add = State.Granted;
                    }
                    else
                    {
                        //no rights for this group, no parent object supporting rights
                        lState_view = State.Cleared;
                        lState_modify = State.Cleared;
                        lState_debug = State.Cleared;
                        lState_add = State.Cleared;
                    }
                }

                //save common state
                if (state_view == State.Unknown)
                {
                    // While the running state is still Unknown the object's value is adopted, and
                    // any later differing value makes it Indeterminate. This slot collects the
                    // AddRemoveChildren states and is shown in column 1, which matches SetValue's
                    // column 1.
                    state_view = lState_add;
                }
                else if (lState_add != state_view)
                {
                    state_view = State.Indeterminate;
                }

                if (state_debug == State.Unknown)
                {
                    // Worked example for every column: objects giving Granted, Granted, Denied
                    // merge to Granted, then Granted, then Indeterminate. Indeterminate then
                    // holds, because no per-object state is ever Indeterminate. An object giving
                    // Unknown after a Granted one also yields Indeterminate, while an Unknown
                    // first value is simply replaced by the next value.
                    state_debug = lState_debug;
                }
                else if (lState_debug != state_debug)
                {
                    state_debug = State.Indeterminate;
                }

                if (state_modify == State.Unknown)
                {
                    state_modify = lState_modify;
                }
                else if (lState_modify != state_modify)
                {
                    state_modify = State.Indeterminate;
                }

                if (state_add == State.Unknown)
                {
                    // This slot collects the View states and is shown in column 3, which matches
                    // SetValue's column 3.
                    state_add = lState_view;
                }
                else if (lState_view != state_add)
                {
                    state_add = State.Indeterminate;
                }
            }
            // Column 0 is the group name cell, and columns 1 to 4 return the AddRemoveChildren,
            // Modify, View and Execute states. An empty selection leaves all four as Unknown.
            switch (nColumnIndex)
            {
                case 0:
                    // The icon is null and the label is the group name, which is what
                    // NodeLabelComparer sorts by.
                    return new IconLabelTreeTableViewCellData(null, this.Name);

                case 1:
                    return state_view;

                case 2:
                    return state_modify;

                case 3:
                    return state_add;

                case 4:
                    return state_debug;

                default:
                    // Any other column index throws, and this also reaches callers of
                    // GetToolTipText.
                    throw new IndexOutOfRangeException(nColumnIndex.ToString());
            }
        }

        /// <summary>
        /// Granted is tested before Denied, so a permission found in both masks reads Granted.
        /// Example: with View|Modify granted and Execute denied, Modify gives Granted, Execute
        /// gives Denied and AddRemoveChildren gives Cleared.
        /// </summary>
        private static State GetState(DevicePermissions explicitelyGrantedPermissions, DevicePermissions explicitelyDeniedPermissions, DevicePermissions permissionToSearchFor)
        {
            if (explicitelyGrantedPermissions.HasFlag(permissionToSearchFor))
            {
                return State.Granted;
            }
            else if (explicitelyDeniedPermissions.HasFlag(permissionToSearchFor))
            {
                return State.Denied;
            }
            else
            {
                return State.Cleared;
            }
        }

        /// <exclude />
        public bool IsEditable(int nColumnIndex)
        {
            // Every column after the name is editable, including indexes past 4.
            return nColumnIndex > 0;
        }

        /// <exclude />
        public void SetValue(int nColumnIndex, object value)
        {
            // A boxed State passes this test; any other value, including null, is ignored.
            if (value is State?)
            {
                DevicePermissions perm = 0;
                // Uses the same column order as GetValue: 1 AddRemoveChildren, 2 Modify, 3 View, 4
                // Execute; for any other column perm stays 0 and is still passed to the model.
                switch (nColumnIndex)
                {
                    case 1:
                        perm = DevicePermissions.AddRemoveChildren;
                        break;
                    case 2:
                        perm = DevicePermissions.Modify;
                        break;
                    case 3:
                        perm = DevicePermissions.View;
                        break;
                    case 4:
                        perm = DevicePermissions.Execute;
                        break;
                }

                // Only Granted, Denied and Cleared are acted on; the implicit states,
                // Indeterminate and Unknown do nothing. The change applies to the model's current
                // selection from GetSelectedObjectNodes, not to the nodes stored in this row.
                switch ((State?)value)
                {
                    case State.Granted:
                        this._model.Grant(this._model.GetSelectedObjectNodes(), this, perm);
                        break;
                    case State.Denied:
                        this._model.Deny(this._model.GetSelectedObjectNodes(), this, perm);
                        break;
                    case State.Cleared:
                        this._model.Clear(this._model.GetSelectedObjectNodes(), this, perm);
                        break;
                }
            }
        }

        /// <exclude />
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region ITreeTableNode2 Members

        /// <exclude />
        public string GetToolTipText(int nColumnIndex)
        {
            // Only state columns produce a tooltip; column 0 returns cell data and yields null.
            // GetValue runs twice here, recomputing all states each time.
            if (this.GetValue(nColumnIndex) is State?)
            {
                return GetToolTipText((State?)this.GetValue(nColumnIndex) ?? State.Unknown);
            }
            return null;
        }

        /// <summary>
        /// Retrieve permissions tooltip text from resources.
        /// </summary>
        /// <param name="state">permissions state</param>
        /// <returns>tooltip text corresponding to state.</returns>
        private string GetToolTipText(State state)
        {
            // Unknown, and any value not listed, map to the not-available text, which is what
            // unlisted permissions on an object show.
            switch (state)
            {
                case State.Granted:
                    return Strings.UserRightGranted;
                case State.GrantedImplicitly:
                    return Strings.UserRightsGrantedByParent;
                case State.Denied:
                    return Strings.UserRightDenied;
                case State.DeniedImplicitly:
                    return Strings.UserRightsDeniedByParent;
                case State.Cleared:
                    return Strings.UserRightCleared;
                case State.Indeterminate:
                    return Strings.UserRightIndeterminate;
                case State.Unknown:
                default:
                    return Strings.UserRightNotAvailable;
            }
        }

        #endregion  // ITreeTableNode2 Members

    }

}
