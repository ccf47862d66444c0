/*
 * Shows and edits, for one object open in an editor, the per-group access rights for the verbs
 * View, Modify, Remove and AddRemoveChildren. The constructor builds one name column and four
 * permission columns, then adds one flat row per group. Each cell read goes through GetPermission,
 * which turns the object's access property into a code from 0 to 3. It first looks for a setting
 * made on the object itself, and only then resolves inherited defaults. Each edit goes through
 * SetPermission, which fetches a modifiable copy of the object under a promoted session. It checks
 * the change with user management before writing it to the access property.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.UserManagementUI
{
	internal class ObjectAccessTreeTableModel : DefaultTreeTableModel
	{
		/// <summary>
		/// Supplies the project handle, the object to read or modify, and Reload after a failed
		/// edit.
		/// </summary>
		private IEditor _editor;
		/// <summary>
		/// Created once per model and passed to every CheckSetPermissionState call in
		/// SetPermission.
		/// </summary>
		private IPermissionChecker _permissionChecker;

		public ObjectAccessTreeTableModel(IEditor editor)
		{
			if (editor == null)
				throw new ArgumentNullException("editor");
			_editor = editor;

			_permissionChecker = APEnvironment.CreateObjectPermissionCheckerFactory().Create();

			PermissionStateTreeTableViewRenderer permissionStateRenderer = new PermissionStateTreeTableViewRenderer();
			PermissionStateTreeTableViewEditor permissionStateEditor = new PermissionStateTreeTableViewEditor();

			// Column order must match the COLIDX_* constants in ObjectAccessTreeTableNode: 0
			// group, 1 View, 2 Modify, 3 Remove, 4 AddRemoveChildren.
			AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), "Group"),
				HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox,
				false);
			// One renderer and one editor instance are shared by all four permission columns.
			AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), "View"),
				HorizontalAlignment.Center, permissionStateRenderer, permissionStateEditor, true);
			AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), "Modify"),
				HorizontalAlignment.Center, permissionStateRenderer, permissionStateEditor, true);
			AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), "Remove"),
				HorizontalAlignment.Center, permissionStateRenderer, permissionStateEditor, true);
			AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), "AddRemoveChildren"),
				HorizontalAlignment.Center, permissionStateRenderer, permissionStateEditor, true);

			foreach (IGroup group in APEnvironment.UserManagement.GetGroups(_editor.ProjectHandle))
			{
				// Owner groups get no row, so their rights cannot be edited here.
				if (!group.IsOwnerGroup)
					AddRootNode(new ObjectAccessTreeTableNode(this, group));
			}
		}

		public void Initialize(bool b)
		{
		}

		public int GetViewPermission(IGroup group)
		{
			return GetPermission(group, "View");
		}

		public int GetModifyPermission(IGroup group)
		{
			return GetPermission(group, "Modify");
		}

		public int GetRemovePermission(IGroup group)
		{
			return GetPermission(group, "Remove");
		}

		public int GetAddRemoveChildrenPermission(IGroup group)
		{
			return GetPermission(group, "AddRemoveChildren");
		}

		/// <summary>
		/// Codes returned: 0 means explicitly granted on this object, 1 means explicitly denied, 2
		/// means not set here but resolving to granted, and 3 means not set here but resolving to
		/// denied. The renderer and the editor depend on these exact values. The property lookup
		/// may give null, which CalculatePermissionState treats as "not set".
		/// </summary>
		private int GetPermission(IGroup group, string stVerb)
		{
			IMetaObject metaObject = _editor.GetObjectToRead();
			Debug.Assert(metaObject != null);

			IObjectAccessProperty prop = metaObject.GetProperty(APEnvironment.ObjectAccessPropertyTypeGuid) as
				IObjectAccessProperty;

			switch (CalculatePermissionState(metaObject, prop, group.Id, stVerb, false))
			{
				case PermissionState.Granted:
					return 0;
				case PermissionState.Denied:
					return 1;
				default:
					// Only an unset state reaches this second pass. Example: View is unset on the
					// object and explicitly denied on its parent. The first call gives Default and
					// the resolving call gives Denied, so the result is 3.
					if (CalculatePermissionState(metaObject, prop, group.Id, stVerb, true) == PermissionState.Granted)
						return 2;
					return 3;
			}
		}

		/// <summary>
		/// Without bResolveDefault, it reports only what this object's property says: Granted,
		/// Denied or Default. With it, a Default is resolved in this order. An
		/// IPermissionRestriction object decides through DeniedPerDefault. Any other object
		/// recurses to its parent in the project structure. Having no parent gives Granted.
		/// </summary>
		private PermissionState CalculatePermissionState(IMetaObject metaObject, IObjectAccessProperty prop,
			Guid groupId, string stVerb, bool bResolveDefault)
		{
			Debug.Assert(metaObject != null);

			PermissionState state = PermissionState.Default;

			if (prop != null)
			{
				Guid id = prop.GetPermissionId(stVerb);
				// A verb with no permission id yet still reaches this check, with whatever
				// GetPermissionId returned.
				if (!prop.IsPermissionSpecified(groupId, id))
				{
					state = PermissionState.Default;
				}
				else if (prop.IsPermissionGranted(groupId, id))
				{
					state = PermissionState.Granted;
				}
				else
					state = PermissionState.Denied;
			}

			if (bResolveDefault && state == PermissionState.Default)
			{
				if (metaObject.Object is IPermissionRestriction)
				{
					state = ((IPermissionRestriction) metaObject.Object).DeniedPerDefault
						? PermissionState.Denied
						: PermissionState.Granted;
				}
				else
				{
					IProjectStructure projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(metaObject.ProjectHandle);
					Debug.Assert(projectStructure != null);

					IPSNode node = projectStructure.FindNode(metaObject.ObjectGuid, true);
					Debug.Assert(node != null);

					IPSNode parentNode = node.ParentNode;
					if (parentNode != null)
					{
						metaObject = APEnvironment.ObjectMgr.GetObjectToRead(parentNode.ProjectHandle,parentNode.ObjectGuid);
						Debug.Assert(metaObject != null);

						prop = metaObject.GetProperty(APEnvironment.ObjectAccessPropertyTypeGuid) as
							IObjectAccessProperty;
						// The recursive call also applies the final Granted fallback, so the whole
						// ancestor chain is resolved by the time it returns.
						state = CalculatePermissionState(metaObject, prop, groupId, stVerb, bResolveDefault);
					}
				}
			}

			if (bResolveDefault && state == PermissionState.Default)
			{
				// If there is no parent object take granted by default.
				state = PermissionState.Granted;
			}

			return state;
		}

		public void SetViewPermission(IGroup group, int nPermission)
		{
			SetPermission(group, nPermission, "View");
		}

		public void SetModifyPermission(IGroup group, int nPermission)
		{
			SetPermission(group, nPermission, "Modify");
		}

		public void SetRemovePermission(IGroup group, int nPermission)
		{
			SetPermission(group, nPermission, "Remove");
		}

		public void SetAddRemoveChildrenPermission(IGroup group, int nPermission)
		{
			SetPermission(group, nPermission, "AddRemoveChildren");
		}

		/// <summary>
		/// nPermission uses the editor's combo indexes: 0 grants, 1 denies, and any other value
		/// clears the explicit setting. Nothing changes when the object cannot be fetched for
		/// modification or when CheckSetPermissionState refuses.
		/// </summary>
		private void SetPermission(IGroup group, int nPermission, string stVerb)
		{
			IMetaObject metaObject = null;

			ISession4 session = APEnvironment.UserManagement.GetSession(_editor.ProjectHandle) as ISession4;
			// The session is promoted only around fetching the modifiable object. The finally
			// block demotes it again even if that fetch throws.
			try
			{
				if (session != null)
					session.Promote(null);
				metaObject = _editor.GetObjectToModify();
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "SetPermissionError", ex);
				// After an error, metaObject stays null, so the method returns below without
				// touching any property.
				_editor.Reload();
			}
			finally
			{
				if (session != null)
					session.Demote();
			}

			if (metaObject == null)
				return;

			IObjectAccessProperty prop = metaObject.GetProperty(APEnvironment.ObjectAccessPropertyTypeGuid) as
				IObjectAccessProperty;
			if (prop == null)
				prop = APEnvironment.CreateObjectAccessProperty();
			Debug.Assert(prop != null);

			Guid permissionId = prop.GetPermissionId(stVerb);
			// A verb with no id yet gets a fresh Guid, stored on the property so later reads of
			// the same verb find it.
			if (permissionId == Guid.Empty)
			{
				permissionId = Guid.NewGuid();
				prop.SetPermissionId(stVerb, permissionId);
			}

			// Now, to set the permission confirm it.
			switch (nPermission)
			{
				case 0:
					if (APEnvironment.UserManagement.CheckSetPermissionState(_permissionChecker, group.Id, permissionId, PermissionState.Granted, false))
						prop.GrantPermission(group.Id, permissionId);
					break;
				case 1:
					if (APEnvironment.UserManagement.CheckSetPermissionState(_permissionChecker, group.Id, permissionId, PermissionState.Denied, false))
						prop.DenyPermission(group.Id, permissionId);
					break;
				default:
					if (APEnvironment.UserManagement.CheckSetPermissionState(_permissionChecker, group.Id, permissionId, PermissionState.Default, false))
						prop.ClearPermission(group.Id, permissionId);
					break;
			}

			// Called even when the property already existed, so a newly created property always
			// ends up on the object.
			metaObject.AddProperty(prop);
		}
	}
}
