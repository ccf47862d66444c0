/*
 * Draws a clickable-looking cell for a tree table: a flat button frame inset by one pixel with the
 * icon centred on it. The cell has no editable area and no text, and its preferred width follows
 * the icon.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.UserManagementUI
{
	internal class ButtonRenderer : ITreeTableViewRenderer
	{
		private Icon Icon { get; set; }

		public ButtonRenderer(Icon icon)
		{
			// Rejecting null here keeps DrawCell and GetPreferredWidth from ever reading a null
			// Icon.
			if (icon == null)
				throw new ArgumentNullException("icon");

			Icon = icon;
		}

		#region ITreeTableViewRenderer Members

		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			try
			{
				var rect = node.GetBounds(nColumnIndex, CellBoundsPortion.Editable);
				// Shrinks the cell by one pixel on each side, e.g. a 20x16 cell at (0,0) becomes
				// 18x14 at (1,1).
				rect.X++;
				rect.Y++;
				rect.Width -= 2;
				rect.Height -= 2;
				
				ControlPaint.DrawButton(g, rect, ButtonState.Flat);
				// Centres the icon: with rect X=1, Width=18 and a 16-pixel icon, x = 1 + 9 - 8 =
				// 2.
				g.DrawIcon(Icon, rect.X + rect.Width / 2 - Icon.Width / 2, rect.Y + rect.Height / 2 - Icon.Height / 2);
			}
			catch
			{
				// Rendering of UI should work in any case! Never propagate an exception.
			}
		}

		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			return Rectangle.Empty;
		}

		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			// The extra 2 pixels cover the one-pixel inset DrawCell applies on each side.
			return Icon.Width + 2;
		}

		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			return string.Empty;
		}

		#endregion
	}
}
