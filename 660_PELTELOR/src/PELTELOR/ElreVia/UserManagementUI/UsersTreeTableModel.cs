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
	/// Represents the tree-table model for the the users.
	/// </summary>
	class UsersTreeTableModel : DefaultTreeTableModel
		{
		/// <summary>
		/// Zero until Initialize is called; all lookups and event subscriptions use this handle.
		/// </summary>
		private int _nProjectHandle = 0;
			/// <summary>
			/// Maps user id to its root node; only nodes added through AddUser are in it.
			/// </summary>
			private Hashtable _idToNode = new Hashtable();
			
			/// <summary>
			/// Initializes a new instance of the <see cref="UsersTreeTableModel"/> class.
			/// </summary>
			public UsersTreeTableModel()
			{
				// Add the columns.
				AddColumn( APEnvironment.Engine.ResourceManager.GetString( typeof(Strings), "Name" ),
					HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, 
					TextBoxTreeTableViewEditor.TextBox, false );
				// Column order must match the COLIDX constants of UserTreeTableNode and
				// UserMembershipTreeTableNode (0 name, 1 full name, 2 description).
				AddColumn( APEnvironment.Engine.ResourceManager.GetString( typeof(Strings), "FullName" ),
					HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, 
					TextBoxTreeTableViewEditor.TextBox, false );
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
				// Subscribes before reading the existing users, so a user added meanwhile still
				// raises an event.
				APEnvironment.UserManagement.GetUsers(_nProjectHandle).Added += new UserEventHandler( OnUserAdded );
				APEnvironment.UserManagement.GetUsers(_nProjectHandle).Changed += new UserEventHandler( OnUserChanged );
				APEnvironment.UserManagement.GetUsers(_nProjectHandle).Removed += new UserEventHandler( OnUserRemoved );
				// Group changes can alter any user's memberships, so every user row is refreshed
				// on them.
				APEnvironment.UserManagement.GetGroups(_nProjectHandle).Changed += new GroupEventHandler( OnGroupChanged );
				
				// Add the existing users.
				IUser [] users = APEnvironment.UserManagement.GetUsers(_nProjectHandle).GetAll();
				Debug.Assert( users != null );
				foreach( IUser user in users )
				{
					AddUser( user.Id );
				}
			}
			
			/// <summary>
			/// Shutdowns the tree-table model.
			/// </summary>
			public void Shutdown()
			{
				// Unlisten to user management events.
				APEnvironment.UserManagement.GetUsers(_nProjectHandle).Added -= new UserEventHandler( OnUserAdded );
				// Shutdown must use the same project handle as Initialize, or the handlers stay
				// attached to the old collections.
				APEnvironment.UserManagement.GetUsers(_nProjectHandle).Changed -= new UserEventHandler( OnUserChanged );
				APEnvironment.UserManagement.GetUsers(_nProjectHandle).Removed -= new UserEventHandler( OnUserRemoved );
				APEnvironment.UserManagement.GetGroups(_nProjectHandle).Changed -= new GroupEventHandler( OnGroupChanged );
			}
			
			/// <summary>
			/// Gets the tree-table node representing the specified user.
			/// </summary>
			/// <returns>The tree-table node or null if there is no node.</returns>
			public UserTreeTableNode GetNode( Guid userId )
			{
				return (UserTreeTableNode)_idToNode[userId];
			}
			
			/// <summary>
			/// Adds a user.
			/// </summary>
			private void AddUser( Guid userId )
			{
				IUser user = APEnvironment.UserManagement.GetUsers(_nProjectHandle)[userId];
				// The user may already be gone when the event is handled; then no node is created.
				if( user != null )
				{
					UserTreeTableNode node = new UserTreeTableNode(_nProjectHandle, user);
					// Hashtable.Add throws on a duplicate id, so a user reported twice as added
					// would raise here.
					_idToNode.Add( userId, node );
					
					AddRootNode( node );
				}
			}
			
			/// <summary>
			/// Changes a user.
			/// </summary>
			private void ChangeUser( Guid userId )
			{
				UserTreeTableNode node = GetNode( userId );
				if( node != null )
				{
					// Rebuilds its membership children first, then notifies the view for the root
					// row, so the view reads the current groups.
					int nNodeIndex = Sentinel.GetIndex( node );
					node.RefillChildren();

					RaiseStructureChanged( new TreeTableModelEventArgs( null, nNodeIndex, node ) );
				}
			}
			
			/// <summary>
			/// Removes a user.
			/// </summary>
			private void RemoveUser( Guid userId )
			{
				UserTreeTableNode node = GetNode( userId );
				if( node != null )
				{
					// The map entry is removed before the row so GetNode no longer returns a node
					// being detached.
					_idToNode.Remove( userId );
					
					RemoveRootNode( node );
				}
			}
			
			/// <summary>
			/// Called after a user has been added.
			/// </summary>
			private void OnUserAdded( object sender, UserEventArgs e )
			{
				AddUser( e.UserId );
			}
			
			/// <summary>
			/// Called after a user has been changed.
			/// </summary>
			private void OnUserChanged( object sender, UserEventArgs e )
			{
				ChangeUser( e.UserId );
			}
			
			/// <summary>
			/// Called after a user has been removed.
			/// </summary>
			private void OnUserRemoved( object sender, UserEventArgs e )
			{
				RemoveUser( e.UserId );
			}
			
			/// <summary>
			/// Called after a group has been changed.
			/// </summary>
			private void OnGroupChanged( object sender, GroupEventArgs e )
			{
				// Update all user nodes.
				for( int i = 0; i < Sentinel.ChildCount; ++i )
				{
					UserTreeTableNode node = Sentinel.GetChild(i) as UserTreeTableNode;
					if( node != null )
					{
						ChangeUser( node.User.Id );
					}
				}
			}
		}
}
