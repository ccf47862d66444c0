/*
 * Drives the rights grid: there is one root row per user group, and its Access cell shows and
 * edits the View right of whatever symbols are selected in the object tree. Refill rebuilds the
 * group rows from user management. SetSelectedObjectNodes gives the selection to every row and
 * repaints. Grant and Deny rewrite the masks on each selected object and, after a prompt, can also
 * descend into its children. Three flags shared across calls remember the prompt answer and
 * whether a child pass is running, and only Refill resets all three. PermissionsChangedEvent fires
 * after a top-level change.
 */
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	[SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "No refactoring will be done in the old symbol configuration, because it will be replaced by the new IECSymbolPublishingEditor")]
	class SymbolRightsTreeTableModel : AbstractTreeTableModel
	{
		#region Constructor
		internal SymbolRightsTreeTableModel(TreeTableView objectsView, TreeTableView rightsView, IDeviceUserManagement userMgmt, IDeviceRightsManagement rightsMgmt)
		{
			if (objectsView == null)
			{
				throw new ArgumentNullException("objectsView");
			}
			if (rightsView == null)
			{
				throw new ArgumentNullException("rightsView");
			}
			if (userMgmt == null)
			{
				throw new ArgumentNullException("userMgmt");
			}
			if (rightsMgmt == null)
			{
				throw new ArgumentNullException("rightsMgmt");
			}
			_objectsView = objectsView;
			_rightsView = rightsView;
			_userMgmt = userMgmt;

			// Column order matches the indices SymbolGroupPermissionsNode.GetValue answers: 0 is
			// the group name and 1 is the access state.
			UnderlyingModel.AddColumn(Strings.Groups,
				HorizontalAlignment.Left,
				IconLabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				true);
			UnderlyingModel.AddColumn(Strings.Access,
				HorizontalAlignment.Center,
				SymbolRightsTreeTableViewRenderer.Singleton,
				SymbolRightsTreeTableViewEditor.Singleton,
				true);
		}
		#endregion

		#region Methods

		internal void Refill()
		{
			// Clears the remembered prompt answer so the next change asks again.
			_bAlwaysUpdateChildren = false;
			_bChangingChildrenPermission = false;
			_bDontAskAgain = false;
			try
			{
				// EndUpdate sits in finally so the grid resumes painting even if reading the group
				// list throws.
				_rightsView.BeginUpdate();

				UnderlyingModel.ClearRootNodes();

				foreach (IDeviceGroup deviceGroup in _userMgmt.GroupList)
				{
					SymbolGroupPermissionsNode groupNode = new SymbolGroupPermissionsNode(deviceGroup.Name, deviceGroup.Flags, this);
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
			if ( Sentinel.ChildCount > 0 )
			{
				UnderlyingModel.ClearRootNodes();
			}
		}

		internal void SetSelectedObjectNodes(IEnumerable<SymbolTreeTableNode> nodes)
		{
			// Refill adds only group nodes as roots, which the cast relies on.
			for (int i = 0; i < Sentinel.ChildCount; ++i)
			{
				Sentinel.GetChild(i);
				((SymbolGroupPermissionsNode)Sentinel.GetChild(i)).SetSelectedObjectNodes(nodes);
			}
			Refresh();
		}

		void Refresh()
		{
			try
			{
				_rightsView.BeginUpdate();
				for (int i = 0; i < Sentinel.ChildCount; ++i)
				{
					// One change event per row makes the grid query GetValue again and show the
					// recomputed states.
					RaiseChanged(new TreeTableModelEventArgs(null, i, Sentinel.GetChild(i)));
				}
			}
			finally
			{
				_rightsView.EndUpdate();
			}
		}

		internal void Grant(IEnumerable<SymbolTreeTableNode> objectNodes, SymbolGroupPermissionsNode groupNode, DevicePermissions permission)
		{
			// Grant here binds to the static mask helper that fits the delegate signature, not to
			// this method.
			ChangeDevicePermissions(objectNodes, groupNode, Grant, permission);
		}

		internal void Deny(IEnumerable<SymbolTreeTableNode> objectNodes, SymbolGroupPermissionsNode groupNode, DevicePermissions permission)
		{
			ChangeDevicePermissions(objectNodes, groupNode, Deny, permission);
		}

		void ChangeDevicePermissions(IEnumerable<SymbolTreeTableNode> objectNodes, SymbolGroupPermissionsNode groupNode, ChangeDevicePermissionsDelegate dlgt, DevicePermissions permission)
		{
			// A new list is made for each top-level call and passed by reference through all the
			// recursive calls.
			List<SymbolGroupPermissionsNode> errorDisplayedFor = new List<SymbolGroupPermissionsNode>();
			ChangeDevicePermissions(objectNodes, groupNode, dlgt, permission, ref errorDisplayedFor);
		}

		[SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "No refactoring will be done in the old symbol configuration, because it will be replaced by the new IECSymbolPublishingEditor")]
		void ChangeDevicePermissions(IEnumerable<SymbolTreeTableNode> objectNodes, SymbolGroupPermissionsNode groupNode, ChangeDevicePermissionsDelegate dlgt, DevicePermissions permission, ref List<SymbolGroupPermissionsNode> errorDisplayedFor)
		{
			if (objectNodes == null)
			{
				throw new ArgumentNullException("objectNodes");
			}
			if (groupNode == null)
			{
				throw new ArgumentNullException("groupNode");
			}
			if (dlgt == null)
			{
				throw new ArgumentNullException("dlgt");
			}

			bool dataChanged = false;
			try
			{
				foreach (SymbolTreeTableNode objectNode in objectNodes)
				{
					// Skips nulls, including view nodes that are not symbol nodes, since
					// GetSelectedObjectNodes yields null for those.
					if (objectNode?.Object == null)
					{
						continue;
					}

					// The return value is ignored: an object with no entry reads both masks as 0,
					// so granting View gives granted View and denied 0.
					objectNode.Object.GetPermissions(groupNode.Name, out DevicePermissions explicitelyGrantedPermissions, out DevicePermissions explicitelyDeniedPermissions);

					dlgt(ref explicitelyGrantedPermissions, ref explicitelyDeniedPermissions, permission);
					objectNode.Object.SetPermissions(groupNode.Name, explicitelyGrantedPermissions, explicitelyDeniedPermissions);

					// Only the top-level pass marks a change, so the event fires once per user
					// action and not once per child.
					if (!_bChangingChildrenPermission)
					{
						dataChanged = true;
					}

					if (objectNode.ChildCount > 0)
					{
						// Ask once or always
						PromptResult rslt = PromptResult.No;
						// Inside a child pass no prompt is shown, and the remembered answer
						// decides. After the user ticks "don't ask again", later calls also reuse
						// it silently.
						if (_bAlwaysUpdateChildren)
						{
							rslt = PromptResult.Yes;
						}
						if (!_bChangingChildrenPermission && !_bDontAskAgain)
						{
							string question = Strings.PromptModifyAllChilds;
							if (APEnvironment.MessageService != null)
							{
								DontAskAgainProvider dontAskAgainProvider = new DontAskAgainProvider();
								rslt = APEnvironment.MessageService.PromptWithCustomControls(question, dontAskAgainProvider, PromptChoice.YesNo,
									PromptResult.Yes, null, null, "CustomPromptModifyAllChilds");
								System.Diagnostics.Debug.Assert(dontAskAgainProvider.ControlToSelect is CheckBox, "Unexpected new control in DontAskAgainProvider!");
								// Remembering both the checkbox state and a Yes answer lets later
								// parents and nested grandchildren cascade without asking again.
								_bDontAskAgain = ((CheckBox)dontAskAgainProvider.ControlToSelect).Checked;
								_bAlwaysUpdateChildren = (rslt == PromptResult.Yes);
							}
							else if (APEnvironment.MessageService is IMessageServiceWithKeys)
							{
								rslt = ((IMessageServiceWithKeys)APEnvironment.MessageService).Prompt(question, PromptChoice.YesNo, PromptResult.No, "PromptModifyAllChilds");
							}
						}

						// Apply to all childs
						if (rslt == PromptResult.Yes)
						{
							// Marks the child pass so the recursion neither prompts nor counts as
							// a data change. A Yes here implies _bAlwaysUpdateChildren is true, so
							// deeper levels cascade as well.
							_bChangingChildrenPermission = true;
							List<SymbolTreeTableNode> childObjectNodes = new List<SymbolTreeTableNode>();
							for (int j = 0; j < objectNode.ChildCount; ++j)
							{
								SymbolTreeTableNode childNode = objectNode.GetChild(j) as SymbolTreeTableNode;
								if (childNode != null)
								{
									childObjectNodes.Add(childNode);
								}
							}
							ChangeDevicePermissions(childObjectNodes, groupNode, dlgt, permission, ref errorDisplayedFor);
						}
					}
				}
				// Runs at every recursion level, so the grid repaints after each child batch too.
				Refresh();
			}
			finally
			{
				// Only the top-level call sets dataChanged, so the child-pass flag is cleared only
				// once the whole cascade has finished.
				if (dataChanged)
				{
					_bChangingChildrenPermission = false;
					PermissionsChangedEvent?.Invoke(this, new EventArgs());
				}
			}
		}

		/// <summary>
		/// Sets the bit in granted and clears it in denied, so the two masks never both hold it;
		/// for example granted 0 and denied View become granted View and denied 0.
		/// </summary>
		static void Grant(ref DevicePermissions grantedPermissions, ref DevicePermissions deniedPermissions, DevicePermissions permission)
		{
			grantedPermissions |= permission;
			deniedPermissions &= ~permission;
		}
		/// <summary>
		/// Mirror of Grant: granted View and denied 0 become granted 0 and denied View.
		/// </summary>
		static void Deny(ref DevicePermissions grantedPermissions, ref DevicePermissions deniedPermissions, DevicePermissions permission)
		{
			grantedPermissions &= ~permission;
			deniedPermissions |= permission;
		}
		#endregion
		#region SelectedNodes
		/// <summary>
		/// Lazy iterator, so it reflects the selection at the moment it is enumerated. Nodes that
		/// are not symbol nodes yield null.
		/// </summary>
		internal IEnumerable<SymbolTreeTableNode> GetSelectedObjectNodes()
		{
			foreach (TreeTableViewNode viewNode in _objectsView.SelectedNodes)
			{
				_objectsView.GetModelNode(viewNode);
				yield return _objectsView.GetModelNode(viewNode) as SymbolTreeTableNode;
			}
		}

		#endregion
		#region Events

		#region Permission Changed Event
		internal delegate void PermissionsChangedEventHandler(object sender, EventArgs e);
		internal event PermissionsChangedEventHandler PermissionsChangedEvent;
		#endregion
		#endregion
		#region fields
		readonly TreeTableView _objectsView;
		readonly TreeTableView _rightsView;
		readonly IDeviceUserManagement _userMgmt;
		/// <summary>
		/// Set from the prompt answer; the child pass reads it to decide whether to cascade without
		/// asking.
		/// </summary>
		bool _bAlwaysUpdateChildren;
		/// <summary>
		/// True while the recursive child update runs; it suppresses prompting and the data-change
		/// flag.
		/// </summary>
		bool _bChangingChildrenPermission;
		bool _bDontAskAgain;
		delegate void ChangeDevicePermissionsDelegate(ref DevicePermissions grantedPermissions, ref DevicePermissions deniedPermissions, DevicePermissions permission);
		#endregion
	}
}
