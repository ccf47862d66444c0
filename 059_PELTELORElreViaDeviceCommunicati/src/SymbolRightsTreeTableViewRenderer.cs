/*
 * Paints the Access column of the rights grid as one centered icon: the grant icon for Granted,
 * the deny icon for every other State, and nothing for values that are not a State. Both icons
 * load once from embedded resources when the class is first used, and one shared instance serves
 * the column.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceCommunicationEditor;

using System;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	class SymbolRightsTreeTableViewRenderer : ITreeTableViewRenderer3
	{
		#region Statics

		/// <summary>
		/// Static fields initialize in textual order, so both icons are loaded before Singleton is
		/// built, and APEnvironment.Engine must be usable at that time.
		/// </summary>
		internal static readonly Image ImageGranted = Bitmap.FromHicon(((PELTELOR.ElreVia.Core.IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(UserManagementPage), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.GrantPermissionSmall.ico").Handle);
		internal static readonly Image ImageDenied = Bitmap.FromHicon(((PELTELOR.ElreVia.Core.IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(UserManagementPage), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.DenyPermissionSmall.ico").Handle);
		public static readonly ITreeTableViewRenderer Singleton = new SymbolRightsTreeTableViewRenderer();
		#endregion Statics

		#region ITreeTableViewRenderer2 Members

		public string RendererType
		{
			get { return "RightsTreeTableViewRenderer"; }
		}
		#endregion

		#region ITreeTableViewRenderer Members
		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			// The preferred width is just the grant icon's width, whatever the node or column.
			return ImageGranted.Width;
		}

		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			return node.GetBounds(nColumnIndex, CellBoundsPortion.Contents);
		}
		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			object cellValue = node.CellValues[nColumnIndex];
			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Contents);

			if (cellValue is State)
			{
				Image img;
				// Implicit, indeterminate, cleared and unknown states all draw the deny icon.
				switch ((State)cellValue)
				{
					case State.Granted:
						img = ImageGranted;
						break;
					default:
						img = ImageDenied;
						break;
				}
				// Centers without scaling; for example, a 40-pixel-wide cell with a 16-pixel icon
				// puts the icon at Left + (40 - 16) / 2 = Left + 12.
				g.DrawImageUnscaled(img, bounds.Left + (bounds.Width - img.Width) / 2, bounds.Top + (bounds.Height - img.Height) / 2, img.Width, img.Height);
			}
		}

		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			// The cell has no text form; its state appears only as an icon.
			return string.Empty;
		}
		public Dictionary<string, string> GetSerializedRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			return new Dictionary<string, string>();
		}
		public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
		{
			// A tooltip is always requested for this column.
			return true;
		}
		#endregion
	}
}
