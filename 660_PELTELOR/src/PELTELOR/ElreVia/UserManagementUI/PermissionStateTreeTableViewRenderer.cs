/*
 * Draws the 0 to 3 permission codes produced by ObjectAccessTreeTableModel as icons. Explicit
 * grant and deny use colored icons. Inherited grant and inherited deny use black-and-white
 * variants. Any other value gets an empty icon. The icons are loaded once per type and shared by
 * every cell.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.UserManagementUI
{
	internal class PermissionStateTreeTableViewRenderer : ITreeTableViewRenderer
	{
		private static readonly Icon ICON_GRANTED = APEnvironment.Engine.ResourceManager.GetIcon(typeof (GroupPermissionTreeTableNode),
			"PELTELOR.ElreVia.UserManagementUI.Resources.GrantPermissionSmall.ico");

		private static readonly Icon ICON_DENIED = APEnvironment.Engine.ResourceManager.GetIcon(typeof(GroupPermissionTreeTableNode),
			"PELTELOR.ElreVia.UserManagementUI.Resources.DenyPermissionSmall.ico");

		private static readonly Icon ICON_CLEAREDGRANTED = APEnvironment.Engine.ResourceManager.GetIcon(typeof(GroupPermissionTreeTableNode),
			"PELTELOR.ElreVia.UserManagementUI.Resources.GrantPermissionBWSmall.ico");

		private static readonly Icon ICON_CLEAREDDENIED = APEnvironment.Engine.ResourceManager.GetIcon(typeof(GroupPermissionTreeTableNode),
			"PELTELOR.ElreVia.UserManagementUI.Resources.DenyPermissionBWSmall.ico");

		private static readonly Icon ICON_NONE = APEnvironment.Engine.ResourceManager.GetIcon(typeof(GroupPermissionTreeTableNode),
			"PELTELOR.ElreVia.UserManagementUI.Resources.EmptySmall.ico");

		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			// The width is four pixels more than the grant icon, whatever the cell holds.
			return (ICON_GRANTED.Width + 4);
		}

		/// <summary>
		/// Only the icon portion of the cell counts as the editable area.
		/// </summary>
		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			return node.GetBounds(nColumnIndex, CellBoundsPortion.Icon);
		}

		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			if (g == null)
				throw new ArgumentNullException("g");

			if (node.View == null)
				throw new ArgumentException("The node is not associated with a view.");

			int permission = (int)node.CellValues[nColumnIndex];
			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Icon);
			Icon icon;

			// Codes 0 and 1 are matched through the PermissionState casts, and 2 and 3 as plain
			// numbers. The model returns 0 for Granted and 1 for Denied, so those casts must keep
			// equalling 0 and 1.
			switch (permission)
			{
				case (int)PermissionState.Granted:
					icon = ICON_GRANTED;
					break;
				case (int)PermissionState.Denied:
					icon = ICON_DENIED;
					break;
				case 2:
					icon = ICON_CLEAREDGRANTED;
					break;
				case 3:
					icon = ICON_CLEAREDDENIED;
					break;
				default:
					icon = ICON_NONE;
					break;
			}

			g.FillRectangle(Brushes.Transparent, bounds);
			// The icon is centered in the icon bounds. For example, 24-pixel-wide bounds at X 100
			// and a 16-pixel icon put the icon at X 104.
			g.DrawIcon(icon, bounds.X + (bounds.Width - icon.Width) / 2,
				bounds.Y + (bounds.Height - icon.Height) / 2);
		}

		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			// Gives the raw code as text, for example "3" for an inherited deny.
			return node.CellValues[nColumnIndex].ToString();
		}
	}
}
