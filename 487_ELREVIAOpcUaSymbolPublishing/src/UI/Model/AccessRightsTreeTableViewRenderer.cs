/*
 * Cell renderer that draws the same read/write icon for every value, treats every value as valid
 * and sizes the column to the icon's width.
 */
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using ELREVIA.OpcUaSymbolPublishing.Resources;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Model
{
	public class AccessRightsTreeTableViewRenderer : SmallImageBasedTreeTableViewRenderer
	{
		public override int GetPreferredWidth( TreeTableViewNode node, int nColumnIndex, Graphics g )
		{
			return Icons.ReadWriteSmall.Width;
		}

		protected override Image GetImageByValue( object value )
		{
			return Icons.ReadWriteSmall.ToBitmap();
		}

		protected override bool IsValidValue( object value )
		{
			return true;
		}
	}
}
