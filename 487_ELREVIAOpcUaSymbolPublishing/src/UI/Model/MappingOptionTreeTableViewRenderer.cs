/*
 * Draws the mapping option cell as an icon: false gives the create-new-variable icon and true the
 * map-to-existing icon. A non-bool value gives no image but still counts as valid.
 */
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using ELREVIA.OpcUaSymbolPublishing.Resources;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Model
{
	public class MappingOptionTreeTableViewRenderer : SmallImageBasedTreeTableViewRenderer
	{
		public override int GetPreferredWidth( TreeTableViewNode node, int nColumnIndex, Graphics g )
		{
			return Icons.MapToExistingVariable.Width;
		}

		protected override Image GetImageByValue( object value )
		{
			if( value is bool )
			{
				return ( ( (bool)value ) == false ) ? Icons.CreateNewVariable.ToBitmap() : Icons.MapToExistingVariable.ToBitmap();
			}
			return null;
		}

		protected override bool IsValidValue( object value )
		{
			return true;
		}
	}
}
