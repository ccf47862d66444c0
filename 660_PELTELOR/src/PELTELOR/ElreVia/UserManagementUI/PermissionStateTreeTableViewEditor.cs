/*
 * Edits a permission cell through a drop-down list with Grant, Deny and Clear. The item order maps
 * onto the codes SetPermission in ObjectAccessTreeTableModel expects: 0 grant, 1 deny, 2 clear.
 * AcceptEdit returns the selected index, which ObjectAccessTreeTableNode.SetValue passes on as the
 * new permission.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.UserManagementUI
{
	internal class PermissionStateTreeTableViewEditor : ITreeTableViewEditor
	{
		private static readonly string STRING_GRANT = APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), "Grant");
		private static readonly string STRING_DENY = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Deny");
		private static readonly string STRING_CLEAR = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Clear");

		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			TreeTableView view = node.View;
			if (view == null)
				throw new ArgumentException("The node is not associated with a view.");

			// The cell holds the model's 0 to 3 code. Code 3 (inherited deny) becomes 2, so both
			// inherited states preselect Clear. For example, a cell showing 3 opens with "Clear"
			// selected.
			object m_object = node.CellValues[nColumnIndex];
			if ((int)m_object == 3)
				m_object = 2;

			// Edit box
			return new ComboBox()
			{
				BackColor = view.BackColor,
				Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Edit),
				DropDownStyle = ComboBoxStyle.DropDownList,
				Font = view.Font,
				ForeColor = view.ForeColor,
				IntegralHeight = true,
				Sorted = false,

				Items = { STRING_GRANT, STRING_DENY, STRING_CLEAR },

				SelectedIndex = (int)m_object
			};
		}

		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			return ((ComboBox)control).SelectedIndex;
		}

		/// <summary>
		/// Editing is never started by a single click.
		/// </summary>
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}
	}
}
