/*
 * Builds the two tree-table models that show device users and groups, together with their node
 * types and their sort order. UserListModel shows each user as a root row, whose children are the
 * groups that list that user as a user member. GroupListModel shows each group as a root row,
 * whose children are its user members followed by its group members, expanded recursively. Both
 * read the same IDeviceUserManagement, so after the device lists change a caller must use AddNode,
 * ModifyNode, RemoveNode or Refill to rebuild the affected rows. Adding, modifying and refilling
 * sort the root rows with UserGroupNodeComparer, and the view may be null, in which case only the
 * model changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	#region UserListModel

	/// <summary>
	/// Model for a treetableview, which contains users and groups.
	/// </summary>
	internal class UserListModel : AbstractTreeTableModel
	{
		#region Fields

		/// <summary>
		/// May be null; the model is then filled and changed without any selection or focus
		/// changes.
		/// </summary>
		private TreeTableView _view;

		/// <summary>
		/// Source of both the user list and the group list; the constructor rejects null.
		/// </summary>
		private IDeviceUserManagement _userMgmt;

		#endregion

		internal UserListModel(TreeTableView view, IDeviceUserManagement userMgmt)
		{
			if (userMgmt == null)
				throw new ArgumentNullException("userMgmt");
            _view = view;
			_userMgmt = userMgmt;

			// The model has a single unnamed column, which is why both node types answer GetValue
			// only for column 0.
			this.UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

		#region Internals

		/// <summary>
		/// Scans the root rows only, so nested nodes are never matched. Returns the first row whose
		/// user name equals the argument exactly (string ==, case-sensitive), or null.
		/// </summary>
		internal UserNode GetNode(string stUserMember)
		{
			for (int i = 0; i < this.UnderlyingModel.Sentinel.ChildCount; i++)
			{
				ITreeTableNode node = this.UnderlyingModel.Sentinel.GetChild(i);
				if (node is UserNode && ((UserNode)node).User.Name == stUserMember)
					return (UserNode)node;
			}
			return null;
		}

		internal void AddNode(IDeviceUser user)
		{
			if (user == null)
				throw new ArgumentNullException("user");

			try
			{
				if (_view != null)
					_view.BeginUpdate();

				// add row node to underlying treetable view
                UserNode node = new UserNode(null, user);

				// Children are computed from GroupList at this moment, so a group must already be
				// in the device lists to appear under the user.
				ITreeTableNode[] achildren = this.GetIsMemberOfGroupNodes(node);
				node.SetChildNodes(achildren);

				this.UnderlyingModel.AddRootNode(node);
				// The whole root set is re-sorted after each add, so the new row's place follows
				// the comparer, not the insertion order.
				this.UnderlyingModel.Sort(null, true, UserGroupNodeComparer.SINGLETON);

				if (_view != null)
				{
					TreeTableViewNode viewNode = _view.GetViewNode(node);

					if (viewNode != null)
					{
						// Clears any earlier selection, so that only the new row, found at its
						// sorted place, ends up selected.
						_view.DeselectAll();

						viewNode.Selected = true;
						viewNode.Focus(0);
					}
				}
			}
			finally
			{
				// EndUpdate runs even if building or sorting throws, which keeps BeginUpdate and
				// EndUpdate paired.
				if(_view != null)
				{
					_view.EndUpdate();
					_view.Focus();
				}
			}
        }

        internal void ModifyNode(UserNode userNode, bool bAdaptChildNodes)
        {
            if (userNode == null)
                throw new ArgumentNullException("userNode");

            try
            {
                if (_view != null)
                    _view.BeginUpdate();

                // True rebuilds the group children from the current memberships and reports a
                // structure change. False only reports that the row's content changed and keeps
                // its existing children.
                if (bAdaptChildNodes)
                {
                    ITreeTableNode[] achildren = this.GetIsMemberOfGroupNodes(userNode);
                    userNode.SetChildNodes(achildren);

                    // The index is taken before the sort below, so it is the row's position before
                    // re-sorting.
                    this.RaiseStructureChanged(new TreeTableModelEventArgs(null, this.UnderlyingModel.Sentinel.GetIndex(userNode), userNode));
                }
                else
                    this.RaiseChanged(new TreeTableModelEventArgs(null, this.UnderlyingModel.Sentinel.GetIndex(userNode), userNode));

                this.UnderlyingModel.Sort(null, true, UserGroupNodeComparer.SINGLETON);
            }
            finally
            {
				if (_view != null)
				{
					_view.EndUpdate();
					_view.Focus();
				}
            }
        }

		internal void RemoveNode(UserNode userNode)
		{
            if (userNode == null)
                throw new ArgumentNullException("userNode");

			// GetIndex gives -1 for a node that is not a root row, and the method then does
			// nothing.
			int nIndex = this.UnderlyingModel.Sentinel.GetIndex(userNode);
			if (nIndex < 0)
				return;

			this.UnderlyingModel.RemoveRootNode(nIndex);

			if (_view != null)
			{
				// The row now at the same index is selected, or the last row if the removed one
				// was last. With 3 rows, removing index 2 leaves 2 rows, so index 1 is selected;
				// removing the only row gives -1, and nothing is selected.
				if (nIndex >= this.UnderlyingModel.Sentinel.ChildCount)
					nIndex = this.UnderlyingModel.Sentinel.ChildCount - 1;

				if (nIndex >= 0)
				{
					_view.Nodes[nIndex].Selected = true;
					_view.Nodes[nIndex].Focus(0);
				}

				_view.Focus();
			}
		}

		internal void Clear()
		{
			// Clears only when there is at least one root row.
			if (this.Sentinel.ChildCount > 0)
				this.UnderlyingModel.ClearRootNodes();
		}

		internal void Refill()
		{
			try
			{
				if (_view != null)
					_view.BeginUpdate();

				// Rebuilds from scratch: all rows go away, and no selection is restored
				// afterwards.
				this.UnderlyingModel.ClearRootNodes();

				foreach (IDeviceUser user in _userMgmt.UserList)
				{
					// add row node to underlying treetable view
                    UserNode node = new UserNode(null, user);

					ITreeTableNode[] achildren = this.GetIsMemberOfGroupNodes(node);
					node.SetChildNodes(achildren);

					this.UnderlyingModel.AddRootNode(node);
				}

                // Sorts once after all the adds, instead of after each one as AddNode does.
                this.UnderlyingModel.Sort(null, true, UserGroupNodeComparer.SINGLETON);
			}
			finally
			{
				if (_view != null)
					_view.EndUpdate();
			}
		}
			
		#endregion

		#region Private

		/// <summary>
		/// Only direct user memberships count: a group that contains the user only through a member
		/// group is not listed. Nodes are created in GroupList order, and the group nodes get no
		/// children of their own, so they show as leaves.
		/// </summary>
		private ITreeTableNode[] GetIsMemberOfGroupNodes(UserNode parentUserNode)
		{
            System.Diagnostics.Debug.Assert(parentUserNode != null);

            List<ITreeTableNode> lstGroupNodes = new List<ITreeTableNode>();

            foreach (IDeviceGroup deviceGroup in _userMgmt.GroupList)
            {
                // Membership is matched on the user name string held in UserMembers.
                if (deviceGroup.UserMembers.Contains(parentUserNode.User.Name))
                {
                    GroupNode childNode = new GroupNode(parentUserNode, deviceGroup);
                    lstGroupNodes.Add(childNode);
                }
            }

            return lstGroupNodes.ToArray();
        }

		#endregion
	}

	#endregion

	#region GroupListModel

    /// <summary>
    /// Model for a treetableview, which contains users and groups.
    /// </summary>
    internal class GroupListModel : AbstractTreeTableModel
	{
        #region Fields

        /// <summary>
        /// May be null; AddNode, RemoveNode and Refill then update only the model.
        /// </summary>
        private TreeTableView _view;

		private IDeviceUserManagement _userMgmt;

		#endregion
		
		internal GroupListModel(TreeTableView view, IDeviceUserManagement userMgmt)
		{
			if (userMgmt == null)
				throw new ArgumentNullException("userMgmt");

            _view = view;

			_userMgmt = userMgmt;

			this.UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

		#region Internals

		internal void AddNode(IDeviceGroup group)
		{
			if (group == null)
				throw new ArgumentNullException("group");
			try
			{
				if (_view != null)
					_view.BeginUpdate();
				
				// add row node to underlying treetable view
                GroupNode node = new GroupNode(null, group);

				// Children come from the group's member lists, and member groups are expanded
				// recursively.
				ITreeTableNode[] achildren = this.GetHasMemberNodes(node);
				node.SetChildNodes(achildren);

				this.UnderlyingModel.AddRootNode(node);
				this.UnderlyingModel.Sort(null, true, UserGroupNodeComparer.SINGLETON);

				if (_view != null)
				{
					TreeTableViewNode viewNode = _view.GetViewNode(node);

					if (viewNode != null)
					{
						_view.DeselectAll();

						viewNode.Selected = true;
						viewNode.Focus(0);
					}
				} 
			}
			finally
			{
				if (_view != null)
				{
					_view.EndUpdate();
					_view.Focus();
				}
			}
        }

        internal void ModifyNode(GroupNode groupNode, bool bAdaptChildNodes)
        {
            if (groupNode == null)
                throw new ArgumentNullException("groupNode");

			try
			{
				if (_view != null)
					_view.BeginUpdate();

				// True rebuilds the whole member subtree through GetHasMemberNodes; false only
				// signals that the row changed.
				if (bAdaptChildNodes)
				{
                    ITreeTableNode[] achildren = this.GetHasMemberNodes(groupNode);
					groupNode.SetChildNodes(achildren);

					this.RaiseStructureChanged(new TreeTableModelEventArgs(null, this.UnderlyingModel.Sentinel.GetIndex(groupNode), groupNode));
				}
				else
					this.RaiseChanged(new TreeTableModelEventArgs(null, this.UnderlyingModel.Sentinel.GetIndex(groupNode), groupNode));

                this.UnderlyingModel.Sort(null, true, UserGroupNodeComparer.SINGLETON);

                // After sorting, the row is selected and focused again; unlike AddNode, other
                // selected rows are not deselected first.
                TreeTableViewNode viewNode = _view.GetViewNode(groupNode);

                if (viewNode != null)
                {
                    viewNode.Selected = true;
                    viewNode.Focus(0);
                }
			}
			finally
			{
				if (_view != null)
				{
					_view.EndUpdate();
					_view.Focus();
				}
			}
        }

		internal void RemoveNode(GroupNode groupNode)
		{
            if (groupNode == null)
                throw new ArgumentNullException("groupNode");

			// Same removal and reselection rule as UserListModel.RemoveNode.
			int nIndex = this.UnderlyingModel.Sentinel.GetIndex(groupNode);
			if (nIndex < 0)
				return;

			this.UnderlyingModel.RemoveRootNode(nIndex);

			if (_view != null)
			{
				if (nIndex >= this.UnderlyingModel.Sentinel.ChildCount)
					nIndex = this.UnderlyingModel.Sentinel.ChildCount - 1;

				if (nIndex >= 0)
				{
					_view.Nodes[nIndex].Selected = true;
					_view.Nodes[nIndex].Focus(0);
				}

				_view.Focus();
			}
		}

		/// <summary>
		/// Searches root rows only, with an exact name match, and returns the first hit or null.
		/// </summary>
		internal GroupNode GetNode(string stGroupName)
		{
			for (int i = 0; i < this.UnderlyingModel.Sentinel.ChildCount; i++)
			{
				ITreeTableNode node = this.UnderlyingModel.Sentinel.GetChild(i);
				if (node is GroupNode && ((GroupNode)node).Group.Name == stGroupName)
					return (GroupNode)node;
			}
			return null;
		}

		internal void Clear()
		{
			if (this.Sentinel.ChildCount > 0)
				this.UnderlyingModel.ClearRootNodes();
		}

		internal void Refill()
		{
			try
			{
                if(_view != null)
                    _view.BeginUpdate();

				this.UnderlyingModel.ClearRootNodes();

				foreach (IDeviceGroup group in _userMgmt.GroupList)
				{
					// add row node to underlying treetable view
					GroupNode node = new GroupNode(null, group);

                    ITreeTableNode[] achildren = this.GetHasMemberNodes(node);
					node.SetChildNodes(achildren);
											
					this.UnderlyingModel.AddRootNode(node);
				}

                this.UnderlyingModel.Sort(null, true, UserGroupNodeComparer.SINGLETON);
			}
			finally
			{
				if (_view != null)
					_view.EndUpdate();
			}
        }
        #endregion

        #region Private

        /// <summary>
        /// Returns the user members first, then the group members, each in the order of the group's
        /// lists. Each member group gets its own subtree by recursion, so the depth of the tree
        /// follows the nesting of the groups.
        /// </summary>
        private ITreeTableNode[] GetHasMemberNodes(GroupNode parentGroupNode)
        {
            System.Diagnostics.Debug.Assert(parentGroupNode != null);

            // The array is sized to hold both lists. For example, 2 user members and 1 group
            // member give length 3: the users at 0 and 1, the group at 2.
            ITreeTableNode[] achildren = new ITreeTableNode[parentGroupNode.Group.UserMembers.Count + parentGroupNode.Group.GroupMembers.Count];

            int i = 0;
            for (i = 0; i < parentGroupNode.Group.UserMembers.Count; i++)
            {
                // The user is looked up by name in UserList; if that lookup yields null, the
                // UserNode constructor throws ArgumentNullException.
                IDeviceUser deviceUser = _userMgmt.UserList[parentGroupNode.Group.UserMembers[i]];
                UserNode childNode = new UserNode(parentGroupNode, deviceUser);
                achildren[i] = childNode;
            }

            // i carries on from the user loop, so i minus the user count indexes GroupMembers; in
            // the example above, i = 2 reads GroupMembers[0].
            for (; i < parentGroupNode.Group.UserMembers.Count + parentGroupNode.Group.GroupMembers.Count; i++)
            {
                // A null group lookup here likewise makes the GroupNode constructor throw.
                IDeviceGroup deviceGroup = _userMgmt.GroupList[parentGroupNode.Group.GroupMembers[i - parentGroupNode.Group.UserMembers.Count]];

                GroupNode childNode = new GroupNode(parentGroupNode, deviceGroup);

                ITreeTableNode[] schildren = this.GetHasMemberNodes(childNode);
                childNode.SetChildNodes(schildren);
                achildren[i] = childNode;
            }

            return achildren;
        }
        #endregion
    }

    #endregion

	#region UserNode

    /// <summary>
    /// Model node holding a device user.
    /// </summary>
    internal class UserNode : ITreeTableNode
    {
        #region Fields

        /// <summary>
        /// Loaded once from an embedded icon resource and shared by all user nodes.
        /// </summary>
        private static readonly System.Drawing.Image IMAGE_USER = System.Drawing.Bitmap.FromHicon(((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(UserNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.UserSmall.ico").Handle);

        /// <summary>
        /// Null for a root row; set for a user listed under a group, which changes the label.
        /// </summary>
        private ITreeTableNode _parent;
        private IDeviceUser _user;
        /// <summary>
        /// Null until SetChildNodes is called; null and an empty array both mean no children.
        /// </summary>
        private ITreeTableNode[] _childNodes;

        #endregion

        #region CTOR

        internal UserNode(ITreeTableNode parent, IDeviceUser user)
        {
            if (user == null)
                throw new ArgumentNullException("user");

            _parent = parent;
            _user = user;
        }

        /// <summary>
        /// Stores the given array itself, without a copy, so later changes to that array show in
        /// the node.
        /// </summary>
        internal void SetChildNodes(ITreeTableNode[] childNodes)
        {
            _childNodes = childNodes;
        }

        #endregion

        #region internals

        internal IDeviceUser User
        {
            get { return _user; }
        }

        #endregion

        #region ITreeTableNode Members

        public int ChildCount
        {
            get
            {
                if (_childNodes == null)
                    return 0;

                return _childNodes.Length;
            }
        }

        /// <summary>
        /// With no children, any index throws ArgumentOutOfRangeException; with children, an index
        /// past the end throws from the array access.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            if (_childNodes != null)
                return _childNodes[nIndex];

            throw new ArgumentOutOfRangeException("nIndex");
        }

        /// <summary>
        /// Returns -1 when there are no children or when the node is not one of them.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            if (_childNodes == null)
                return -1;

            return Array.IndexOf(_childNodes, node);
        }

        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                string label = null;

                // A child row shows the name inside the HasUserMember format; a root row shows the
                // bare name.
                if (_parent != null)
                    label = string.Format(Strings.HasUserMember, _user.Name);
                else
                    label = _user.Name;

                return new IconLabelTreeTableViewCellData(IMAGE_USER, label);
            }

            throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        public bool HasChildren
        {
            get
            {
                if (_childNodes == null || _childNodes.Length == 0)
                    return false;
                else
                    return true;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// Read-only: IsEditable is false for every column, and any write throws.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is read-only.");
        }

        /// <summary>
        /// Exchanges two children in place; with no children it throws.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            if (_childNodes == null)
                throw new ArgumentOutOfRangeException("nIndex1");

            ITreeTableNode node = _childNodes[nIndex1];
            _childNodes[nIndex1] = _childNodes[nIndex2];
            _childNodes[nIndex2] = node;
        }

        #endregion
    }

    #endregion

    #region GroupNode

    /// <summary>
	/// Model node holding a device group.
	/// </summary>
	internal class GroupNode : ITreeTableNode
	{
		#region Fields

		/// <summary>
		/// Loaded once from an embedded icon resource and shared by all group nodes.
		/// </summary>
		private static readonly System.Drawing.Image IMAGE_GROUP = System.Drawing.Bitmap.FromHicon(((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(GroupNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.GroupSmall.ico").Handle);

		/// <summary>
		/// Null for a root row; a UserNode parent and a GroupNode parent select different labels in
		/// GetValue.
		/// </summary>
		private ITreeTableNode _parent;
        private IDeviceGroup _group;
		private ITreeTableNode[] _childNodes;

		#endregion

		#region CTOR

        internal GroupNode(ITreeTableNode parent, IDeviceGroup group)
		{
			if (group == null)
				throw new ArgumentNullException("group");
			
			_parent = parent;
			_group = group;
		}

		internal void SetChildNodes(ITreeTableNode[] childNodes)
		{
			_childNodes = childNodes;
		}

		#endregion

		#region internals

        internal IDeviceGroup Group
		{
            get { return _group; }
		}

		#endregion
		
		#region ITreeTableNode Members

		public int ChildCount
		{
			get 
			{ 
				if (_childNodes == null)
					return 0;

				return _childNodes.Length; 
			}
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			if (_childNodes != null)
				return _childNodes[nIndex];

			throw new ArgumentOutOfRangeException("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			if (_childNodes == null)
				return -1;

            return Array.IndexOf(_childNodes, node);
		}

		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == 0)
			{
				string stLabel = null;
				
				// There are three labels: a root row shows the name, a row under a user uses the
				// IsMemberOfGroup format, and a row under a group uses the DerivedFrom format.
				if (_parent != null)
				{
					if (_parent is UserNode)
						stLabel = string.Format(Strings.IsMemberOfGroup, _group.Name);
					else
						stLabel = string.Format(Strings.DerivedFrom, _group.Name);
				}
				else
					stLabel = _group.Name;

				return new IconLabelTreeTableViewCellData(IMAGE_GROUP, stLabel);
			}

			throw new ArgumentOutOfRangeException("nColumnIndex");
		}
			
		public bool HasChildren
		{
			get 
			{
				if (_childNodes == null || _childNodes.Length == 0)
					return false;
				else 
					return true;
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return _parent; }
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		/// <summary>
		/// Exchanges two children in place; with no children it throws.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			if (_childNodes == null)
				throw new ArgumentOutOfRangeException("nIndex1");

			ITreeTableNode node = _childNodes[nIndex1];
			_childNodes[nIndex1] = _childNodes[nIndex2];
			_childNodes[nIndex2] = node;
		}

		#endregion
	}

    #endregion

    /// <summary>
    /// Orders nodes by type name first and then by name, both ordinal and case-insensitive.
    /// </summary>
    internal class UserGroupNodeComparer : IComparer
    {
        /// <summary>
        /// A single shared instance, passed to every Sort call in both models.
        /// </summary>
        internal static readonly IComparer SINGLETON = new UserGroupNodeComparer();

        #region IComparer Members

        public int Compare(object x, object y)
        {
            string stNodeTypeName1 = x.GetType().Name;
            string stNodeTypeName2 = y.GetType().Name;

            // Because "GroupNode" sorts before "UserNode", any group node comes before any user
            // node whatever their names: GroupNode "z" precedes UserNode "a".
            int nValue = string.Compare(stNodeTypeName1, stNodeTypeName2, StringComparison.OrdinalIgnoreCase); 

            if (nValue != 0)
                return nValue;
            
            // Nodes of any other type get an empty name, so among themselves they sort by type
            // name alone.
            string stNodeName1 = x is UserNode ? ((UserNode)x).User.Name : 
                          x is GroupNode ? ((GroupNode)x).Group.Name : string.Empty;

            string stNodeName2 = y is UserNode ? ((UserNode)y).User.Name : 
                          y is GroupNode ? ((GroupNode)y).Group.Name : string.Empty;

            // The comparison ignores case, so "admin" and "Admin" compare equal and the sort
            // decides their relative order.
            return string.Compare(stNodeName1, stNodeName2, StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}
