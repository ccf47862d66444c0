/*
 * Shows one user group as a flat row in the rights grid: the group name in column 0, and in column
 * 1 one View state combined over every symbol node currently selected in the object tree. The
 * model hands the selection in through SetSelectedObjectNodes. GetValue then derives a state for
 * each object from its explicit masks, its available permissions, the group's super-user flag or
 * its parent's entry, and folds them into one value. Edits to column 1 are passed to the model's
 * Grant or Deny and are not applied by the row itself.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	class SymbolGroupPermissionsNode : ITreeTableNode2
	{
		/// <summary>
		/// Empty names are rejected like null because the name is the key for every permission
		/// lookup on the objects.
		/// </summary>
		internal SymbolGroupPermissionsNode(String stName, DeviceUserManagementFlags flags, SymbolRightsTreeTableModel model)
		{
			if (String.IsNullOrEmpty(stName))
				throw new ArgumentNullException("stName");
			Name = stName;
			Flags = flags;
			// Starts empty, so GetValue yields Unknown until the model supplies a selection.
			_selectedObjectNodes = new List<SymbolTreeTableNode>();
			_model = model;
		}

		internal String Name { get; }

		internal DeviceUserManagementFlags Flags { get; }

		public int ChildCount
		{
			get { return 0; }
		}
		public bool HasChildren
		{
			get { return false; }
		}
		public ITreeTableNode Parent
		{
			get { return null; }
		}

		/// <summary>
		/// A group row is always a leaf, so any index is out of range.
		/// </summary>
		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		[SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "No refactoring will be done in the old symbol configuration, because it will be replaced by the new IECSymbolPublishingEditor")]
		public object GetValue(int nColumnIndex)
		{
			// The first node's state seeds the result and any later mismatch turns it into
			// Indeterminate, which then sticks; for example Granted, Granted gives Granted, while
			// Granted, Denied, Granted gives Indeterminate. An empty selection leaves Unknown.
			State state = State.Unknown;
			foreach (SymbolTreeTableNode objectNode in _selectedObjectNodes)
			{
				State nodeState = State.Unknown;
				// When there is an explicit entry, only the granted mask decides and the denied
				// mask is ignored. An object whose available permissions lack View keeps Unknown.
				if (objectNode.Object.GetPermissions(Name, out DevicePermissions explicitelyGrantedPermissions, out DevicePermissions explicitelyDeniedPermissions))
				{
					if (objectNode.Object is IDeviceRightsObject2)
					{
						if (((IDeviceRightsObject2)objectNode.Object).AvailablePermissions.HasFlag(DevicePermissions.View))
						{
							nodeState = GetState(explicitelyGrantedPermissions, DevicePermissions.View);
						}
					}
					else
					{
						nodeState = GetState(explicitelyGrantedPermissions, DevicePermissions.View);
					}
				}
				else if (objectNode.Object is IDeviceRightsObject2)
				{
					if ((Flags & DeviceUserManagementFlags.AllowSuperUserAccess) == DeviceUserManagementFlags.AllowSuperUserAccess)
					{
						nodeState = ((IDeviceRightsObject2)objectNode.Object).AvailablePermissions.HasFlag(DevicePermissions.View) ? State.Granted : State.Denied;
					}
					else
					{
						nodeState = ((IDeviceRightsObject2)objectNode.Object).AvailablePermissions.HasFlag(DevicePermissions.View) ? GetParentStateRecursively(objectNode.Object, DevicePermissions.View) : State.Denied;
					}
				}
				else
				{
					// Objects without available permissions depend only on the group's super-user
					// flag.
					if ((Flags & DeviceUserManagementFlags.AllowSuperUserAccess) == DeviceUserManagementFlags.AllowSuperUserAccess)
					{
						nodeState = State.Granted;
					}
					else
					{
						nodeState = State.Denied;
					}
				}
				if (state == State.Unknown)
				{
					state = nodeState;
				}
				else if (nodeState != state)
				{
					state = State.Indeterminate;
				}
			}

			switch (nColumnIndex)
			{
				case 0:
					return new IconLabelTreeTableViewCellData(null, Name);
				case 1:
					return state;
				default:
					// Only columns 0 and 1 exist, but the state above is computed before the
					// column is checked.
					throw new IndexOutOfRangeException(nColumnIndex.ToString());
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			// Column 0 holds the name and is read-only.
			return nColumnIndex > 0;
		}

		public void SetValue(int nColumnIndex, object value)
		{
			// Values that are not a State are ignored. Only Granted and Denied cause a change,
			// always for View, and the change applies to the model's live selection, not to the
			// stored node list.
			State? state = value as State?;
			DevicePermissions permission = DevicePermissions.View;
			if (state == null)
			{
				return;
			}

			switch (state.Value)
			{
				case State.Granted:
					_model.Grant(_model.GetSelectedObjectNodes(), this, permission);
					break;
				case State.Denied:
					_model.Deny(_model.GetSelectedObjectNodes(), this, permission);
					break;
				case State.Unknown:
				case State.Cleared:
				case State.Indeterminate:
				case State.GrantedImplicitly:
				case State.DeniedImplicitly:
					break;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new NotSupportedException();
		}

		public string GetToolTipText(int nColumnIndex)
		{
			// Column 0 returns cell data rather than a State, so its tooltip is null.
			State? state = GetValue(nColumnIndex) as State?;
			if (state != null)
			{
				return GetToolTipText(state.Value);
			}
			return null;
		}

		internal void SetSelectedObjectNodes(IEnumerable<SymbolTreeTableNode> nodes)
		{
			if (nodes == null)
			{
				throw new ArgumentNullException("nodes");
			}
			_selectedObjectNodes = nodes;
		}

		/// <summary>
		/// Denied when there is no parent or the parent has no explicit entry for this group.
		/// Otherwise the parent's granted mask maps to GrantedImplicitly or DeniedImplicitly.
		/// </summary>
		State GetParentStateRecursively(IDeviceRightsObject objectChild, DevicePermissions permissionToCheck)
		{
			State resultState = State.Denied;
			if (objectChild.ParentObject == null)
			{
				return resultState;
			}
			if (!objectChild.ParentObject.GetPermissions(Name, out DevicePermissions parentExplicitelyGrantedPermissions, out DevicePermissions parentExplicitelyDeniedPermissions))
			{
				return resultState;
			}
			State stateParent = GetState(parentExplicitelyGrantedPermissions, permissionToCheck);
			switch (stateParent)
			{
				case State.Granted:
					resultState = State.GrantedImplicitly;
					break;
				case State.Denied:
					resultState = State.DeniedImplicitly;
					break;
			}
			if (resultState == State.Cleared && objectChild.ParentObject.ParentObject != null)
			{
				resultState = GetParentStateRecursively(objectChild.ParentObject, permissionToCheck);
			}
			return resultState;
		}

		/// <summary>
		/// Only the granted mask is tested: a mask containing View gives Granted, and 0 gives
		/// Denied.
		/// </summary>
		static State GetState(DevicePermissions explicitelyGrantedPermissions, DevicePermissions permissionToSearchFor)
		{
			if (!explicitelyGrantedPermissions.HasFlag(permissionToSearchFor))
			{
				return State.Denied;
			}
			return State.Granted;
		}

		/// <summary>
		/// Unknown and any state not listed fall back to the not-available text.
		/// </summary>
		string GetToolTipText(State state)
		{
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
				default:
					return Strings.UserRightNotAvailable;
			}
		}
		#region Fields
		readonly SymbolRightsTreeTableModel _model;
		/// <summary>
		/// Only the reference is stored, so each GetValue call enumerates the sequence again.
		/// </summary>
		IEnumerable<SymbolTreeTableNode> _selectedObjectNodes;
		#endregion
	}
}
