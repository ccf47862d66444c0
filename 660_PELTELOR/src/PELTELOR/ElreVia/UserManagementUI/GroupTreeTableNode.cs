/*
 * Supplies the read-only nodes for the group table: one root node per group, plus a recursive node
 * for each nested group. Each node expands into its member groups, followed by its member users.
 * Children are built lazily on the first ChildCount, GetChild, GetIndex or SwapChildren call and
 * then cached, so later member changes appear only after RefillChildren. GroupsTreeTableModel
 * calls RefillChildren when a group changes. Nested nodes keep the node that created them as
 * Parent, while root nodes report no parent.
 */
using System;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.UserManagementUI
{
	/// <summary>
	/// Represents a node in a group tree-table.
	/// </summary>
	class GroupTreeTableNode : ITreeTableNode
	{
		/// <summary>
		/// The group whose name, description and members the node shows. GroupsTreeTableModel
		/// replaces it through Group when it receives a change event.
		/// </summary>
		private IGroup _group;
		/// <summary>
		/// Null until the first child access and again after RefillChildren clears it. Otherwise it
		/// holds the nested-group nodes first, then the user nodes.
		/// </summary>
		private ITreeTableNode [] _childNodes;
		
		/// <summary>
		/// Constructs a new instance of <see cref="GroupTreeTableNode"/>.
		/// </summary>
		public GroupTreeTableNode(IGroup group)
		{
			// A null group is rejected because GetValue and FillChildren dereference it without
			// checks.
			if( group == null )
			{
				throw new ArgumentNullException( "group" );
			}
			_group = group;
		}

		public IGroup Group
		{
			get
			{
				return _group;
			}
			// The setter swaps the group but leaves the cached children in place, so callers must
			// follow it with RefillChildren, as ChangeGroup does.
			set
			{
				_group = value;
			}
		}
		#region ITreeTableNode Members

		/// <summary>
		/// Returns true without looking at the members, so a group with no members still shows as
		/// expandable and then reports a ChildCount of zero.
		/// </summary>
		public bool HasChildren
		{
			get
			{
				return true;
			}
		}

		public int ChildCount
		{
			get
			{
				FillChildren();
				Debug.Assert( _childNodes != null );

				return _childNodes.Length;
			}
		}

		/// <summary>
		/// Column 0 yields the group icon with the name, and column 1 yields the plain description
		/// string. Any other index throws.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch( nColumnIndex )
			{
				case COLIDX_NAME:
					return new IconLabelTreeTableViewCellData( IMAGE_GROUP, _group.Name );
				case COLIDX_DESCRIPTION:
					return _group.Description;
				default:
					throw new ArgumentOutOfRangeException( "nColumnIndex" );
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException( "This node is read-only." );
		}

		public int GetIndex(ITreeTableNode node)
		{
			FillChildren();
			Debug.Assert( _childNodes != null );
			
			// Array.IndexOf compares by reference and returns -1 when the node is not a current
			// child, for example a node created before the last refill.
			int nIndex = Array.IndexOf( _childNodes, node );
			return nIndex;
		}

		/// <summary>
		/// Only the cached array is reordered, so the next RefillChildren rebuilds it in member
		/// order and drops the swap. An index outside the array throws IndexOutOfRangeException.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			FillChildren();
			Debug.Assert( _childNodes != null );

			ITreeTableNode tmp = _childNodes[nIndex1];
			_childNodes[nIndex1] = _childNodes[nIndex2];
			_childNodes[nIndex2] = tmp;
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			FillChildren();
			Debug.Assert( _childNodes != null );

			return _childNodes[nIndex];
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}
		
		public ITreeTableNode Parent
		{
			get
			{
				// Group node has no tree-table parent.
				return null;
			}
		}
		#endregion
		
		/// <summary>
		/// Refills the child nodes.
		/// </summary>
		public void RefillChildren()
		{
			// Clearing the cache first makes FillChildren fetch the members again instead of
			// returning the cached array.
			_childNodes = null;
			FillChildren();
		}
		
		private void FillChildren()
		{
			if( _childNodes == null )
			{
				// The children of a group node are all nested groups and the users that are member
				// of the group.
				IGroup[] groupMembers = _group.GetAllGroupMembers();
				IUser[] userMembers = _group.GetAllUserMembers(false);
				Debug.Assert( groupMembers != null );
				Debug.Assert( userMembers != null );
				
				// Example: 2 nested groups and 3 users give an array of 5, with the groups at
				// indexes 0 and 1 and the users at indexes 2 to 4.
				_childNodes = new ITreeTableNode[groupMembers.Length+userMembers.Length];
				for( int i = 0; i < groupMembers.Length; ++i )
				{
					_childNodes[i] = new GroupMemberTreeTableNode( this, groupMembers[i] );
				}
				for( int i = 0; i < userMembers.Length; ++i )
				{
					_childNodes[groupMembers.Length+i] = new UserMemberTreeTableNode( this, userMembers[i] );
				}
			}
		}
		
		public const int COLIDX_NAME = 0;
		public const int COLIDX_DESCRIPTION = 1;
		
		private static readonly Image IMAGE_GROUP;

		/// <summary>
		/// The group icon is loaded once per type and converted into a bitmap shared by all nodes
		/// of this type.
		/// </summary>
		static GroupTreeTableNode()
		{
			Icon iconGroup = APEnvironment.Engine.ResourceManager.GetIcon( typeof(UserTreeTableNode), "PELTELOR.ElreVia.UserManagementUI.Resources.UsersAndGroupsSmall.ico" );
			IMAGE_GROUP = Bitmap.FromHicon( iconGroup.Handle );
		}
	}

	/// <summary>
	/// Represents a node in the group-member sub-tree.
	/// </summary>
	class GroupMemberTreeTableNode : ITreeTableNode
	{
		private IGroup _group;
		private ITreeTableNode _parentNode;
		private ITreeTableNode [] _childNodes;
		
		/// <summary>
		/// Constructs a new instance of <see cref="GroupMemberTreeTableNode"/>.
		/// </summary>
		public GroupMemberTreeTableNode(ITreeTableNode parentNode, IGroup group)
		{
			if( group == null )
			{
				throw new ArgumentNullException( "group" );
			}
			// The parent may be a root group node or another nested-group node, and Parent returns
			// it unchanged.
			_parentNode = parentNode;
			_group = group;
		}

		#region ITreeTableNode Members

		public bool HasChildren
		{
			get
			{
				return true;
			}
		}

		public int ChildCount
		{
			get
			{
				FillChildren();
				Debug.Assert( _childNodes != null );

				return _childNodes.Length;
			}
		}

		public object GetValue(int nColumnIndex)
		{
			switch( nColumnIndex )
			{
				case COLIDX_NAME:
					// The name cell shows the "HasGroupMember" resource string formatted with the
					// nested group's name. The description column stays empty.
					return new IconLabelTreeTableViewCellData( IMAGE_GROUP, String.Format( APEnvironment.Engine.ResourceManager.GetString( typeof(Strings), "HasGroupMember" ), _group.Name ) );
				case COLIDX_DESCRIPTION:
					return String.Empty;
				default:
					throw new ArgumentOutOfRangeException( "nColumnIndex" );
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException( "This node is read-only." );
		}

		public int GetIndex(ITreeTableNode node)
		{
			FillChildren();
			Debug.Assert( _childNodes != null );
			
			int nIndex = Array.IndexOf( _childNodes, node );
			return nIndex;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			FillChildren();
			Debug.Assert( _childNodes != null );

			ITreeTableNode tmp = _childNodes[nIndex1];
			_childNodes[nIndex1] = _childNodes[nIndex2];
			_childNodes[nIndex2] = tmp;
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			FillChildren();
			Debug.Assert( _childNodes != null );

			return _childNodes[nIndex];
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}
		
		public ITreeTableNode Parent
		{
			get
			{
				return _parentNode;
			}
		}
		
		#endregion
		
		/// <summary>
		/// Works like the root node's fill, but this class has no RefillChildren. A nested node's
		/// children therefore stay fixed until a root refill replaces the whole sub-tree with new
		/// node objects.
		/// </summary>
		private void FillChildren()
		{
			if( _childNodes == null )
			{
				// The children of a group node are all nested groups and the users that are member
				// of the group.
				IGroup[] groupMembers = _group.GetAllGroupMembers();
				IUser[] userMembers = _group.GetAllUserMembers(false);
				Debug.Assert( groupMembers != null );
				Debug.Assert( userMembers != null );
				
				_childNodes = new ITreeTableNode[groupMembers.Length+userMembers.Length];
				for( int i = 0; i < groupMembers.Length; ++i )
				{
					_childNodes[i] = new GroupMemberTreeTableNode( this, groupMembers[i] );
				}
				for( int i = 0; i < userMembers.Length; ++i )
				{
					_childNodes[groupMembers.Length+i] = new UserMemberTreeTableNode( this, userMembers[i] );
				}
			}
		}
		
		public const int COLIDX_NAME = 0;
		public const int COLIDX_DESCRIPTION = 1;
		
		private static readonly Image IMAGE_GROUP;

		static GroupMemberTreeTableNode()
		{
			Icon iconGroup = APEnvironment.Engine.ResourceManager.GetIcon( typeof(UserTreeTableNode), "PELTELOR.ElreVia.UserManagementUI.Resources.UsersAndGroupsSmall.ico" );
			IMAGE_GROUP = Bitmap.FromHicon( iconGroup.Handle );
		}
	}
}
