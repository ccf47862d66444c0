/*
 * Supplies the top-level row for one user in the user table. It shows the login name with an
 * active or inactive icon, the full name and the description, and expands into one membership leaf
 * per group the user belongs to. The groups are queried lazily on the first child access and then
 * cached. UsersTreeTableModel calls RefillChildren when the user or any group changes, so the
 * leaves follow the current memberships.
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
	/// Represents a node in a user tree-table.
	/// </summary>
	class UserTreeTableNode : ITreeTableNode
	{
		/// <summary>
		/// Kept because the group-membership query is made per project.
		/// </summary>
		private int _nProjectHandle;
		private IUser _user;
		private ITreeTableNode [] _childNodes;
		
		/// <summary>
		/// Constructs a new instance of <see cref="UserTreeTableNode"/>.
		/// </summary>
		public UserTreeTableNode(int nProjectHandle, IUser user)
		{
			if( user == null )
			{
				throw new ArgumentNullException( "user" );
			}
			_nProjectHandle = nProjectHandle;
			_user = user;
		}

		public IUser User
		{
			get
			{
				return _user;
			}
		}

		#region ITreeTableNode Members

		/// <summary>
		/// Returns true without querying the groups, so a user in no group still shows as
		/// expandable and then reports a ChildCount of 0.
		/// </summary>
		public bool HasChildren
		{
			get
			{
				// User node has always at least one child.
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
				case COLIDX_LOGIN_NAME:
					// The icon depends on Active at the time of the call, so a changed state
					// appears once the view reads the cell again.
					return new IconLabelTreeTableViewCellData( _user.Active ? IMAGE_ACTIVE_USER : IMAGE_INACTIVE_USER, _user.Name );
				case COLIDX_FULL_NAME:
					return _user.FullName;
				case COLIDX_DESCRIPTION:
					return _user.Description;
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
			
			// Array.IndexOf compares by reference, so a leaf from before the last refill is not
			// found and -1 is returned.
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
				// User node has no tree-table parent.
				return null;
			}
		}

		#endregion
		
		/// <summary>
		/// Refills the child nodes.
		/// </summary>
		public void RefillChildren()
		{
			// Clearing the cache first forces a new GetGroupsOfUser query, which the model relies
			// on after user or group changes.
			_childNodes = null;
			FillChildren();
		}
		
		private void FillChildren()
		{
			if( _childNodes == null )
			{
				// The children of a user node are the "is member of" nodes.
				IGroup [] groups = APEnvironment.UserManagement.GetGroupsOfUser( _nProjectHandle, _user.Id );
				Debug.Assert( groups != null );
				
				// Example: a user in 3 groups gets leaves at indexes 0 to 2, in the order
				// GetGroupsOfUser returns them. A user in no group gets an empty array.
				_childNodes = new UserMembershipTreeTableNode[groups.Length];
				for( int i = 0; i < groups.Length; ++i )
				{
					_childNodes[i] = new UserMembershipTreeTableNode( this, groups[i] );
				}
			}
		}
		
		public const int COLIDX_LOGIN_NAME = 0;
		public const int COLIDX_FULL_NAME = 1;
		public const int COLIDX_DESCRIPTION = 2;
		
		private static readonly Image IMAGE_ACTIVE_USER;
		private static readonly Image IMAGE_INACTIVE_USER;

		/// <summary>
		/// Both icons are loaded once per type and converted into bitmaps shared by every user
		/// node.
		/// </summary>
		static UserTreeTableNode()
		{
			Icon iconActiveUser = APEnvironment.Engine.ResourceManager.GetIcon( typeof(UserTreeTableNode), "PELTELOR.ElreVia.UserManagementUI.Resources.UserSmall.ico" );
			Icon iconInactiveUser = APEnvironment.Engine.ResourceManager.GetIcon( typeof(UserTreeTableNode), "PELTELOR.ElreVia.UserManagementUI.Resources.UserInactiveSmall.ico" );
			IMAGE_ACTIVE_USER = Bitmap.FromHicon( iconActiveUser.Handle );
			IMAGE_INACTIVE_USER = Bitmap.FromHicon( iconInactiveUser.Handle );
		}
	}
}
