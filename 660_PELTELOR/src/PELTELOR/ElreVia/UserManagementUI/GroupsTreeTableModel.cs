using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.UserManagementUI
{
	/// <summary>
	/// Represents the tree-table model for the groups.
	/// </summary>
	class GroupsTreeTableModel : DefaultTreeTableModel
		{
			/// <summary>
			/// Zero until Initialize is called.
			/// </summary>
			private int _nProjectHandle = 0;
			private Hashtable _idToNode = new Hashtable();
			
			/// <summary>
			/// Initializes a new instance of the <see cref="GroupsTreeTableModel"/> class.
			/// </summary>
			public GroupsTreeTableModel()
			{
				// Add the columns.
				AddColumn( APEnvironment.Engine.ResourceManager.GetString( typeof(Strings), "Name" ),
					HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, 
					TextBoxTreeTableViewEditor.TextBox, false );
				// Column order must match GroupTreeTableNode and GroupMemberTreeTableNode: 0 name,
				// 1 description.
				AddColumn( APEnvironment.Engine.ResourceManager.GetString( typeof(Strings), "Description" ),
					HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, 
					TextBoxTreeTableViewEditor.TextBox, false );
			}
			
			/// <summary>
			/// Initializes the tree-table model.
			/// </summary>
			public void Initialize( int nProjectHandle )
			{
				// Listen to user management events.
				_nProjectHandle = nProjectHandle;
				// Subscribes before loading the existing groups, so additions during loading are
				// not lost.
				APEnvironment.UserManagement.GetGroups(_nProjectHandle).Added += new GroupEventHandler( OnGroupAdded );
				APEnvironment.UserManagement.GetGroups(_nProjectHandle).Changed += new GroupEventHandler( OnGroupChanged );
				APEnvironment.UserManagement.GetGroups(_nProjectHandle).Removed += new GroupEventHandler( OnGroupRemoved );
				
				// Add the existing groups.
				IGroup [] groups = APEnvironment.UserManagement.GetGroups(_nProjectHandle).GetAll();
				Debug.Assert( groups != null );
				foreach( IGroup group in groups )
				{
					AddGroup( group.Id );
				}
			}
			
			/// <summary>
			/// Shutdowns the tree-table model.
			/// </summary>
			public void Shutdown()
			{
				// Unlisten to user management events.
				APEnvironment.UserManagement.GetGroups(_nProjectHandle).Added -= new GroupEventHandler( OnGroupAdded );
				APEnvironment.UserManagement.GetGroups(_nProjectHandle).Changed -= new GroupEventHandler( OnGroupChanged );
				APEnvironment.UserManagement.GetGroups(_nProjectHandle).Removed -= new GroupEventHandler( OnGroupRemoved );
			}
			
			/// <summary>
			/// Gets the tree-table node representing the specified group.
			/// </summary>
			/// <returns>The tree-table node or null if there is no node.</returns>
			public GroupTreeTableNode GetNode( Guid groupId )
			{
				return (GroupTreeTableNode)_idToNode[groupId];
			}
			
			/// <summary>
			/// Adds a group.
			/// </summary>
			private void AddGroup( Guid groupId )
			{
				IGroup group = APEnvironment.UserManagement.GetGroups(_nProjectHandle)[groupId];
				if( group != null )
				{
					GroupTreeTableNode node = new GroupTreeTableNode(group);
					// Hashtable.Add throws if the same group id is added twice.
					_idToNode.Add( groupId, node );
					
					AddRootNode( node );
				}
			}
			
			/// <summary>
			/// Changes a group.
			/// </summary>
			private void ChangeGroup( Guid groupId )
			{
				GroupTreeTableNode node = GetNode( groupId );
				if( node != null )
				{
					// The node's group is replaced with a fresh lookup; the lookup can be null if the
					// group vanished before the event was handled, and then the node is left as it is.
					IGroup group = APEnvironment.UserManagement.GetGroups(_nProjectHandle)[groupId];
					if( group == null )
						return;
					node.Group = group;
					int nNodeIndex = Sentinel.GetIndex( node );
					// The member sub-tree is rebuilt from the group's current members first, then
					// the row is announced changed.
					node.RefillChildren();

					RaiseStructureChanged( new TreeTableModelEventArgs( null, nNodeIndex, node ) );
				}
			}
			
			/// <summary>
			/// Removes a group.
			/// </summary>
			private void RemoveGroup( Guid groupId )
			{
				GroupTreeTableNode node = GetNode( groupId );
				if( node != null )
				{
					// Unmapped first so lookups stop finding the node before it leaves the view.
					_idToNode.Remove( groupId );
					
					RemoveRootNode( node );
				}
			}
			
			/// <summary>
			/// Called after a group has been added.
			/// </summary>
			private void OnGroupAdded( object sender, GroupEventArgs e )
			{
				AddGroup( e.GroupId );
			}
			
			/// <summary>
			/// Called after a group has been changed.
			/// </summary>
			private void OnGroupChanged( object sender, GroupEventArgs e )
			{
				ChangeGroup( e.GroupId );
			}
			
			/// <summary>
			/// Called after a group has been removed.
			/// </summary>
			private void OnGroupRemoved( object sender, GroupEventArgs e )
			{
				RemoveGroup( e.GroupId );
			}
		}
}
