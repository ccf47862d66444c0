/*
 * Represents one group as a single, childless row of the object-access table. Every cell read asks
 * ObjectAccessTreeTableModel for the current permission code. Every cell write sends the editor's
 * chosen index back through the model. It then raises a Changed event for this row so the view
 * redraws it. The column constants must stay aligned with the column order the model builds in its
 * constructor.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.UserManagementUI
{
	internal class ObjectAccessTreeTableNode : ITreeTableNode
	{
		private ObjectAccessTreeTableModel _model;
		private IGroup _group;

		/// <summary>
		/// Loaded once per type and shared by all rows as the icon in the group-name cell.
		/// </summary>
		private static readonly Image IMAGE_GROUP =
			Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(UserTreeTableNode),
				"PELTELOR.ElreVia.UserManagementUI.Resources.UsersAndGroupsSmall.ico").Handle);

		private const int COLIDX_GROUP = 0;
		private const int COLIDX_VIEW = 1;
		private const int COLIDX_MODIFY = 2;
		private const int COLIDX_REMOVE = 3;
		private const int COLIDX_ADDREMOVECHILDREN = 4;

		public ObjectAccessTreeTableNode(ObjectAccessTreeTableModel model, IGroup group)
		{
			if (model == null)
				throw new ArgumentNullException("model");
			if (group == null)
				throw new ArgumentNullException("group");

			_model = model;
			_group = group;
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public int ChildCount
		{
			get { return 0; }
		}

		/// <summary>
		/// Values are computed on each call rather than cached, so the row shows the object's state
		/// at the time of the read. An unknown column index throws.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_GROUP:
					return new IconLabelTreeTableViewCellData(IMAGE_GROUP, _group.Name);
				case COLIDX_VIEW:
					return _model.GetViewPermission(_group);
				case COLIDX_MODIFY:
					return _model.GetModifyPermission(_group);
				case COLIDX_REMOVE:
					return _model.GetRemovePermission(_group);
				case COLIDX_ADDREMOVECHILDREN:
					return _model.GetAddRemoveChildrenPermission(_group);
			}

			throw new ArgumentOutOfRangeException("nColumnIndex");
		}

		/// <summary>
		/// value is cast straight to int. This matches
		/// PermissionStateTreeTableViewEditor.AcceptEdit, which returns the combo's SelectedIndex.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			switch (nColumnIndex)
			{
				case COLIDX_GROUP:
					throw new InvalidOperationException("This cell is not editable.");
				case COLIDX_VIEW:
					_model.SetViewPermission(_group, (int) value);
					// The row index comes from the model's root sentinel, because every row is a
					// root node with a null parent.
					_model.RaiseChanged(new TreeTableModelEventArgs(null, _model.Sentinel.GetIndex(this), this));
					break;
				case COLIDX_MODIFY:
					_model.SetModifyPermission(_group, (int) value);
					_model.RaiseChanged(new TreeTableModelEventArgs(null, _model.Sentinel.GetIndex(this), this));
					break;
				case COLIDX_REMOVE:
					_model.SetRemovePermission(_group, (int) value);
					_model.RaiseChanged(new TreeTableModelEventArgs(null, _model.Sentinel.GetIndex(this), this));
					break;
				case COLIDX_ADDREMOVECHILDREN:
					_model.SetAddRemoveChildrenPermission(_group, (int) value);
					_model.RaiseChanged(new TreeTableModelEventArgs(null, _model.Sentinel.GetIndex(this), this));
					break;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		/// <summary>
		/// The group-name column is left out here, which keeps the view from ever reaching the
		/// throw in SetValue.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			return
				nColumnIndex == COLIDX_VIEW ||
					nColumnIndex == COLIDX_MODIFY ||
						nColumnIndex == COLIDX_REMOVE ||
							nColumnIndex == COLIDX_ADDREMOVECHILDREN;
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}
	}
}
