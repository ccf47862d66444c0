/*
 * Tree model for the rights view. It has one root row per device group, a name column and four
 * permission columns, shown for the objects currently selected in the objects view. Refill
 * rebuilds the group rows from the user management and resets the prompt flags.
 * SetSelectedObjectNodes passes the selection to every group row and then raises a change for
 * each. Grant, Deny and Clear route through ChangeDevicePermissions. For each selected object, it
 * reads the group's granted and denied sets, applies the chosen bit operation and writes them
 * back, optionally recursing into child objects after asking the user, and then raises
 * PermissionsChangedEvent.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Generic;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceCommunicationEditor.Resources;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	internal class RightsTreeTableModel : AbstractTreeTableModel
	{
		#region Private Methods
		private TreeTableView _rightsView;
		private TreeTableView _objectsView;

		private IDeviceUserManagement _userMgmt;
		private IDeviceRightsManagement _rightsMgmt;

		private bool _bChangingChildrenPermission; //When child nodes' permissions are set, PermissionsChangedEvent is raised; this might result in recursive calls, hence this flag
		/// <summary>
		/// Holds the last answer to the children prompt; it supplies the answer whenever no prompt
		/// is shown, that is during recursion into children or after the user ticked
		/// don't-ask-again.
		/// </summary>
		private bool _bAlwaysUpdateChildren = false;
		/// <summary>
		/// Taken from the check box of the children prompt; while it is set, no further prompt
		/// appears until Refill resets it.
		/// </summary>
		private bool _bDontAskAgain = false;
		#endregion
		#region Internal Methods
		/// <summary>Creates a rights tree based on _userMgmt</summary>
		internal RightsTreeTableModel(TreeTableView objectsView, TreeTableView rightsView, IDeviceUserManagement userMgmt, IDeviceRightsManagement rightsMgmt)
		{
			if(objectsView == null)
			{
				throw new ArgumentNullException("objectsView");
			}
			if(rightsView == null)
			{
				throw new ArgumentNullException("rightsView");
			}
			if(userMgmt == null)
			{
				throw new ArgumentNullException("userMgmt");
			}
			if(rightsMgmt == null)
			{
				throw new ArgumentNullException("rightsMgmt");
			}

			_objectsView = objectsView;
			_rightsView = rightsView;
			_userMgmt = userMgmt;
			_rightsMgmt = rightsMgmt;

			LList<IconComboBoxItem> items = new LList<IconComboBoxItem>();
            items.Add(new IconComboBoxItem("Grant", ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(UserNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.GrantPermissionSmall.ico"), null));
            items.Add(new IconComboBoxItem("Deny", ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(UserNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.DenyPermissionSmall.ico"), null));
            items.Add(new IconComboBoxItem("Clear", ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(UserNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.ClearPermissionSmall.ico"), null));
			IconComboBoxTreeTableViewEditor tmpEditor = new IconComboBoxTreeTableViewEditor(items);

			// Column 0 holds the read-only group label; columns 1 to 4 are editable permission
			// cells that share the rights renderer and editor singletons.
			UnderlyingModel.AddColumn(String.Empty, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.RightsTreeTableModelColumnAddRemoveChildren, HorizontalAlignment.Center, RightsTreeTableViewRenderer.Singleton, RightsTreeTableViewEditor.Singleton, true); 
			UnderlyingModel.AddColumn(Strings.RightsTreeTableModelColumnModify, HorizontalAlignment.Center, RightsTreeTableViewRenderer.Singleton, RightsTreeTableViewEditor.Singleton, true); 
			UnderlyingModel.AddColumn(Strings.RightsTreeTableModelColumnView, HorizontalAlignment.Center, RightsTreeTableViewRenderer.Singleton, RightsTreeTableViewEditor.Singleton, true); 
			UnderlyingModel.AddColumn(Strings.RightsTreeTableModelColumnExecute, HorizontalAlignment.Center, RightsTreeTableViewRenderer.Singleton, RightsTreeTableViewEditor.Singleton, true); 
		}

		internal void Refill()
		{
			// Resets the prompt state so that answers given for a previous fill do not carry over.
			_bAlwaysUpdateChildren = false;
			_bChangingChildrenPermission = false;
			_bDontAskAgain = false;

			try
			{
				_rightsView.BeginUpdate();
				UnderlyingModel.ClearRootNodes();
				foreach(IDeviceGroup group in _userMgmt.GroupList)
				{
					GroupPermissionsNode groupNode = new GroupPermissionsNode(group.Name, group.Flags, this);
					UnderlyingModel.AddRootNode(groupNode);
				}
				UnderlyingModel.Sort(null, true, NodeLabelComparer.SINGLETON);
			}
			finally
			{
				_rightsView.EndUpdate();
			}
		}

		internal void Clear()
		{
			if(Sentinel.ChildCount > 0)
			{
				UnderlyingModel.ClearRootNodes();
			}
		}

		/// <summary>
		/// Each root node is cast to GroupPermissionsNode, which holds because Refill adds only
		/// such nodes.
		/// </summary>
		internal void SetSelectedObjectNodes(IEnumerable<ObjectTreeTableNode> nodes)
		{
			for(int i=0; i<Sentinel.ChildCount; i++)
			{
				((GroupPermissionsNode) Sentinel.GetChild(i)).SetSelectedObjectNodes(nodes);
			}
			// The view is notified only after every group has received the new selection.
			Refresh();
		}

		private void Refresh()
		{
			try
			{
				_rightsView.BeginUpdate();
                // Raises one change notification per root row, passing its index and node, so the
                // view repaints every group row.
                for (int i = 0; i < base.Sentinel.ChildCount; i++)
                {
                    base.RaiseChanged(new TreeTableModelEventArgs(null, i, base.Sentinel.GetChild(i)));
                }
			}
			finally
			{
				_rightsView.EndUpdate();
			}
		}
		#endregion

		#region PermissionsChangedEvent
		internal delegate void PermissionsChangedEventHandler(object sender, EventArgs e);

		/// <summary>
		/// Will be triggered when a permissions node is changed (e.g. if a group is granted new permissions through the tree).
		/// Note: This event is not raised if the permissions of a group are changed in the underlying model, e.g. when the user
		/// replaces the list of all groups and users; in this case the nodes are simply regenerated and rebuilt in the tree model
		/// (PermissionsChangedEvent can definitely not be used to respond to this, because each of these nodes would have to be marked as changed).
		/// </summary>
		internal event PermissionsChangedEventHandler PermissionsChangedEvent;
		#endregion

		#region Permissions manipulation
		/// <summary>
		/// Grant, Deny and Clear differ only in the static bit operation they hand on; each
		/// delegate binds to the static overload with the matching ref signature.
		/// </summary>
		internal void Grant(IEnumerable<ObjectTreeTableNode> objectNodes, GroupPermissionsNode groupNode, DevicePermissions permission)
		{
			ChangeDevicePermissions(objectNodes, groupNode, new ChangeDevicePermissionsDelegate(Grant), permission);
		}

		internal void Deny(IEnumerable<ObjectTreeTableNode> objectNodes, GroupPermissionsNode groupNode, DevicePermissions permission)
		{
			ChangeDevicePermissions(objectNodes, groupNode, new ChangeDevicePermissionsDelegate(Deny), permission);
		}

		internal void Clear(IEnumerable<ObjectTreeTableNode> objectNodes, GroupPermissionsNode groupNode, DevicePermissions permission)
		{
			ChangeDevicePermissions(objectNodes, groupNode, new ChangeDevicePermissionsDelegate(Clear), permission);
		}

		/// <summary>
		/// Starts a fresh list of groups already reported as lacking the assign-permissions flag.
		/// The list is shared by ref through all recursive calls, so the error shows at most once
		/// per group for the whole operation.
		/// </summary>
		private void ChangeDevicePermissions(IEnumerable<ObjectTreeTableNode> objectNodes, GroupPermissionsNode groupNode, ChangeDevicePermissionsDelegate dlgt, DevicePermissions permission)
		{
			List<GroupPermissionsNode> errorDisplayedFor = new List<GroupPermissionsNode>();
			ChangeDevicePermissions(objectNodes, groupNode, dlgt, permission, ref errorDisplayedFor);
		}

		private void ChangeDevicePermissions(IEnumerable<ObjectTreeTableNode> objectNodes, GroupPermissionsNode groupNode, ChangeDevicePermissionsDelegate dlgt, DevicePermissions permission, ref List<GroupPermissionsNode> errorDisplayedFor)
		{
			if(objectNodes == null)
			{
				throw new ArgumentNullException("objectNodes");
			}
			if(groupNode == null)
			{
				throw new ArgumentNullException("groupNode");
			}
			if(dlgt == null)
			{
				throw new ArgumentNullException("dlgt");
			}
			bool bPermissionsChanged = false;
			try
			{
				foreach(ObjectTreeTableNode treeNode in objectNodes)
				{
					// The group must carry the AssignPermissions flag; otherwise the object and
					// its children are skipped, so such a group changes nothing anywhere in the
					// tree.
					if(((int) groupNode.Flags & (int) GroupFlags.AssignPermissions) != (int) GroupFlags.AssignPermissions)
					{
						//only display error message once
						if (!errorDisplayedFor.Contains(groupNode))
						{
							errorDisplayedFor.Add(groupNode);
							((IMessageServiceWithKeys)APEnvironment.MessageService).Error(String.Format(Strings.CanNotChangePermission, groupNode.Name), "Error_CanNotChangePermission");
						}
						continue;
					}

					// Read-modify-write: only the bits in permission change, and all other bits of
					// both sets are kept as they were.
					DevicePermissions granted, denied;
					treeNode.Object.GetPermissions(groupNode.Name, out granted, out denied);
					dlgt(ref granted, ref denied, permission);
					treeNode.Object.SetPermissions(groupNode.Name, granted, denied);
					// Only the outermost call records a change, because nested calls run with the
					// changing-children flag set; the event therefore fires once, not once per
					// recursion level.
					if(!_bChangingChildrenPermission)
					{
						bPermissionsChanged = true;
					}

                    if (treeNode.ChildCount > 0)
					{
						// The answer defaults to No and is replaced by the stored Yes when one
						// exists.
						PromptResult result = PromptResult.No;
						if (_bAlwaysUpdateChildren)
						{
							result = PromptResult.Yes;
						}
						// A prompt appears only outside a children update and before
						// don't-ask-again is ticked. Once a Yes answer has started a recursion,
						// the flag stays set until the outermost call finishes, so later selected
						// objects in the same call reuse the stored answer without a prompt.
						if(!_bChangingChildrenPermission && !_bDontAskAgain)
						{
							string message = Strings.PromptModifyAllChilds;
							if(APEnvironment.MessageService != null)
							{
								DontAskAgainProvider provider = new DontAskAgainProvider();
								// The prompt defaults to Yes; its answer and the check box state
								// are stored for the rest of this fill.
								result = APEnvironment.MessageService.PromptWithCustomControls(message, provider, PromptChoice.YesNo, PromptResult.Yes, null, null, "CustomPromptModifyAllChilds");
								Debug.Assert((provider.ControlToSelect is CheckBox), "Unexpected new control in DontAskAgainProvider!");
								_bDontAskAgain = ((CheckBox)provider.ControlToSelect).Checked;
								_bAlwaysUpdateChildren = (result == PromptResult.Yes);
							} else if (APEnvironment.MessageService is IMessageServiceWithKeys)
							{
								result = ((IMessageServiceWithKeys)APEnvironment.MessageService).Prompt(message, PromptChoice.YesNo, PromptResult.No, "PromptModifyAllChilds");
							}
						}
						
						if(result == PromptResult.Yes)
						{
							// Set before recursing so that nested calls neither prompt again nor
							// report a change; it is cleared in the outermost call's finally
							// block.
							_bChangingChildrenPermission = true;
							List<ObjectTreeTableNode> childNodes = new List<ObjectTreeTableNode>();
							for (int i = 0; i < treeNode.ChildCount; i++)
							{
								// Only ObjectTreeTableNode children are collected; any other node
								// type is skipped.
								ObjectTreeTableNode objectNode = treeNode.GetChild(i) as ObjectTreeTableNode;
								if (null != objectNode)
									childNodes.Add(objectNode);
							}

							ChangeDevicePermissions(childNodes, groupNode, dlgt, permission, ref errorDisplayedFor);
						}
					}
				}
				// Every call, nested ones included, repaints the group rows after its loop.
				Refresh();
			}
			finally
			{
				// Runs even when a step throws, so the flag is reset and listeners hear about
				// changes that were already written before the failure.
				if(bPermissionsChanged)
				{
					_bChangingChildrenPermission = false;
					if(PermissionsChangedEvent != null)
					{
						PermissionsChangedEvent(this, new EventArgs());
					}
				}
			}
		}

		/// <summary>
		/// Example with bits: granted 0101, denied 0010 and permission 0011 give granted 0111 and
		/// denied 0000, so the chosen bits end up only in granted.
		/// </summary>
		private static void Grant(ref DevicePermissions grantedPermissions, ref DevicePermissions deniedPermissions, DevicePermissions permission)
		{
			grantedPermissions |= permission;
			deniedPermissions &=~ permission;
		}

		/// <summary>
		/// Mirror of Grant: the chosen bits end up only in denied, and all other bits are
		/// untouched.
		/// </summary>
		private static void Deny(ref DevicePermissions grantedPermissions, ref DevicePermissions deniedPermissions, DevicePermissions permission)
		{
			grantedPermissions &=~ permission;
			deniedPermissions |= permission;
		}

		/// <summary>
		/// Removes the chosen bits from both sets, leaving them neither granted nor denied.
		/// </summary>
		private static void Clear(ref DevicePermissions grantedPermissions, ref DevicePermissions deniedPermissions, DevicePermissions permission)
		{
			grantedPermissions &=~ permission;
			deniedPermissions &=~ permission;
		}
		#endregion

		/// <summary>
		/// Lazily yields the model nodes behind the objects view's current selection, skipping rows
		/// that are not object nodes, such as the two folders; each enumeration reads the selection
		/// afresh.
		/// </summary>
		internal IEnumerable<ObjectTreeTableNode> GetSelectedObjectNodes()
		{
			foreach (TreeTableViewNode ttvNode in _objectsView.SelectedNodes)
			{
				ObjectTreeTableNode ttobjectNode = _objectsView.GetModelNode(ttvNode) as ObjectTreeTableNode;
				if (null != ttobjectNode)
					yield return ttobjectNode;
			}
		}

		#region Delegates
		/// <summary>
		/// Shared signature of Grant, Deny and Clear; both sets are passed by ref so the operation
		/// updates them in place.
		/// </summary>
		private delegate void ChangeDevicePermissionsDelegate(ref DevicePermissions grantedPermissions, ref DevicePermissions deniedPermissions, DevicePermissions permission);
		#endregion
	}
}
