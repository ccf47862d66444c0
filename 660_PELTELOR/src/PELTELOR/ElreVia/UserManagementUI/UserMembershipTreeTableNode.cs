/*
 * Supplies the leaf row shown under a user for each group that user belongs to. The row has no
 * children and cannot be edited, and it shows only the group name, formatted through the
 * "IsMemberOf" resource string, next to a group icon. Its column indexes run from 0 to 2 to line
 * up with the three columns of the user table, and the last two columns stay empty.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.UserManagementUI
{
	/// <summary>
	/// Represents a node in the "Is member of" sub-tree.
	/// </summary>
	class UserMembershipTreeTableNode : ITreeTableNode
	{
		private IGroup _group;
		private ITreeTableNode _parentNode;
		
		/// <summary>
		/// Constructs a new instance of <see cref="UserMembershipTreeTableNode"/>.
		/// </summary>
		public UserMembershipTreeTableNode(ITreeTableNode parentNode, IGroup group)
		{
			// Null is refused because GetValue reads the group's name without a check.
			if( group == null )
			{
				throw new ArgumentNullException( "group" );
			}
			_parentNode = parentNode;
			_group = group;
		}

		#region ITreeTableNode Members

		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		public object GetValue(int nColumnIndex)
		{
			switch( nColumnIndex )
			{
				case COLIDX_NAME:
					return new IconLabelTreeTableViewCellData( IMAGE_GROUP, String.Format( APEnvironment.Engine.ResourceManager.GetString( typeof(Strings), "IsMemberOf" ), _group.Name ) );
				case COLIDX_EMPTY:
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

		/// <summary>
		/// As a leaf, the node has no child to find and returns -1. SwapChildren does nothing and
		/// GetChild throws for any index, in line with a ChildCount of 0.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException( "nIndex" );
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

		public const int COLIDX_NAME = 0;
		/// <summary>
		/// Index 1 is the user table's full-name column, which has no meaning for a group row and
		/// is shown empty.
		/// </summary>
		public const int COLIDX_EMPTY = 1;
		public const int COLIDX_DESCRIPTION = 2;

		private static readonly Image IMAGE_GROUP;

		/// <summary>
		/// The group icon is loaded once per type and converted into a bitmap shared by all
		/// membership rows.
		/// </summary>
		static UserMembershipTreeTableNode()
		{
			Icon iconGroup = APEnvironment.Engine.ResourceManager.GetIcon( typeof(UserTreeTableNode), "PELTELOR.ElreVia.UserManagementUI.Resources.UsersAndGroupsSmall.ico" );
			IMAGE_GROUP = Bitmap.FromHicon( iconGroup.Handle );
		}
	}
}
