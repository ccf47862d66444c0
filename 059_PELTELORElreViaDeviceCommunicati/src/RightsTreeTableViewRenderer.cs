/*
 * Renderer for the permission cells. It draws one icon, chosen from the cell's State value and
 * centred in the cell's content area, and reports the icon width as the preferred width. It gives
 * no text representation. Instead, every cell asks for a tooltip, whose text comes from the group
 * node behind the row.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceCommunicationEditor.Resources;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	#region Class RightsTreeTableViewRenderer
	/// <summary>
	/// Provides a renderer for the RightsTreeTableModel.
	/// </summary>
	internal class RightsTreeTableViewRenderer : ITreeTableViewRenderer3
	{
		#region Private Data
		/// <summary>
		/// Icons are created once from the engine's resources on first use of the class and shared
		/// across all cells.
		/// </summary>
		internal static readonly Image IMAGE_GRANTED = Bitmap.FromHicon(((IEngine) APEnvironment.Engine).ResourceManager.GetIcon(typeof(UserNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.GrantPermissionSmall.ico").Handle);
		internal static readonly Image IMAGE_DENIED = Bitmap.FromHicon(((IEngine) APEnvironment.Engine).ResourceManager.GetIcon(typeof(UserNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.DenyPermissionSmall.ico").Handle);
		internal static readonly Image IMAGE_CLEARED = Bitmap.FromHicon(((IEngine) APEnvironment.Engine).ResourceManager.GetIcon(typeof(UserNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.ClearPermissionSmall.ico").Handle);
		internal static readonly Image IMAGE_NONE = Bitmap.FromHicon(((IEngine) APEnvironment.Engine).ResourceManager.GetIcon(typeof(UserNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.EmptySmall.ico").Handle);
		internal static readonly Image IMAGE_IMPLICITLY_GRANTED = Bitmap.FromHicon(((IEngine) APEnvironment.Engine).ResourceManager.GetIcon(typeof(UserNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.AddMenuItem.ico").Handle);
		internal static readonly Image IMAGE_IMPLICITLY_DENIED = Bitmap.FromHicon(((IEngine) APEnvironment.Engine).ResourceManager.GetIcon(typeof(UserNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.RemoveMenuItem.ico").Handle);
		public static readonly ITreeTableViewRenderer Singleton = new RightsTreeTableViewRenderer();
		#endregion

		#region ITreeTableViewRenderer2 Implementation
		public string RendererType
		{
			get
			{
				return "RightsTreeTableViewRenderer";
			}
		}
		#endregion

		#region ITreeTableViewRenderer implementation
		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			// Every column reports the width of the granted icon, whatever the node or column.
			return IMAGE_GRANTED.Width;
		}

		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if(node == null)
			{
				throw new ArgumentNullException("node");
			}
			return node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
		}

		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if(node == null)
			{
				throw new ArgumentNullException("node");
			}
			object o = node.CellValues[nColumnIndex];
			Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
			// Values that are not a State draw nothing, leaving the cell empty.
			if(o is State)
			{
				Image image;
				switch((State) o)
				{
					case State.Granted: image = IMAGE_GRANTED; break;
					case State.Denied: image = IMAGE_DENIED; break;
					case State.Cleared: image = IMAGE_CLEARED; break;
					case State.DeniedImplicitly: image = IMAGE_IMPLICITLY_DENIED; break;
					case State.GrantedImplicitly: image = IMAGE_IMPLICITLY_GRANTED; break;
					// Any State value not listed falls back to the empty icon.
					default: image = IMAGE_NONE; break;
				}
				// Centring example: a 40 by 20 content rectangle at (100, 50) with a 16 by 16 icon
				// draws at (112, 52); odd gaps round down.
				g.DrawImageUnscaled(image, rect.Left + ((rect.Width - image.Width) / 2), rect.Top + ((rect.Height - image.Height) / 2), image.Width, image.Height);
			}
		}

		/// <summary>
		/// No text is produced; the cell's meaning is carried by its icon and tooltip.
		/// </summary>
		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			return String.Empty;
		}
		#endregion

		#region ITreeTableViewRenderer3 Members

		public Dictionary<string, string> GetSerializedRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			Dictionary<string, string> serialized = new Dictionary<string, string>();
			// Rows whose model node is not a GroupPermissionsNode get an empty dictionary and so
			// no tooltip text.
			GroupPermissionsNode gpNode = node.View.GetModelNode(node) as GroupPermissionsNode;
			if (null != gpNode)
				serialized["TooltipText"] = gpNode.GetToolTipText(nColumnIndex);
			return serialized;
		}

		/// <summary>
		/// Always true, so every cell requests a tooltip, even one whose serialized text is absent.
		/// </summary>
		public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
		{
			return true;
		}


		#endregion
	}
	#endregion
}
