/*
 * Draws an access-right cell as one icon centred in the cell's value area. The cell's
 * BrowseAccessRightsData chooses the icon: Access picks read-write, read-only or write-only, and
 * Readonly picks the disabled variant. The editable area is the whole value area, and the
 * preferred width is a fixed 20.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using System.Drawing;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
	public class AccessRightTreeTableViewRenderer : ITreeTableViewRenderer
	{
		internal readonly static AccessRightTreeTableViewRenderer Singleton = new AccessRightTreeTableViewRenderer();

		#region ITreeTableViewRenderer Members

		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			BrowseAccessRightsData data = node.CellValues[nColumnIndex] as BrowseAccessRightsData;
			if (data != null)
			{
				Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Value);
				System.Drawing.Icon ico = null;
				// Any other Access value, such as None, leaves ico null, so nothing is drawn.
				switch (data.Access)
				{
					case BrowseAccess.ReadWrite:	
						if (data.Readonly)
						{
							ico = CommonIcons.SmallReadWriteDisabledIcon;
						}
						else
						{
							ico = CommonIcons.SmallReadWriteIcon;		
						}
						break;
					case BrowseAccess.Read:	
						if (data.Readonly)
						{
							ico = CommonIcons.SmallReadOnlyDisabledIcon;
						}
						else
						{
							ico = CommonIcons.SmallReadOnlyIcon;		
						}
						break;
					case BrowseAccess.Write:	
						if (data.Readonly)
						{
							ico = CommonIcons.SmallWriteOnlyDisabledIcon;
						}
						else
						{
							ico = CommonIcons.SmallWriteOnlyIcon;		
						}
						break;
				}

				if (ico != null)
				{
					// Centring example: for a 40×20 value area at (100, 50) and a 16×16 icon, the
					// icon is drawn at (112, 52).
					Rectangle ct = new Rectangle(bounds.Left + (bounds.Width - ico.Width) / 2,
						bounds.Top + (bounds.Height - ico.Height) / 2,
						ico.Width, ico.Height);
					g.DrawIcon(ico, ct);					
				}
			}
		}

		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			Rectangle rc = node.GetBounds(nColumnIndex, CellBoundsPortion.Value);
			return rc;
		}

		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			return 20;
		}

		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			// Only a boxed BrowseAccess produces text. Any other cell content, including
			// BrowseAccessRightsData, makes the as-cast null, and an empty string is returned.
			Nullable<BrowseAccess> value = node.CellValues[nColumnIndex] as Nullable<BrowseAccess>;
			if (value.HasValue)
				return value.ToString();
			else
				return "";
		}

		#endregion
	}
}
