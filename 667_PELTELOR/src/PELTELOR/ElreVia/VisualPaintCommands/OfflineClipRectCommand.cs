/*
 * Makes a clip-rectangle command read from a paint byte stream positionable: its Rectangle is
 * reported as the surrounding rectangle, Scale passes it to OfflineRectCommandHelper around a
 * reference point, and Offset shifts it.
 */
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	[TypeGuid("{59CD2D1D-C92A-42D7-A95E-C8EF04D3E001}")]
	[StorageVersion("3.3.0.0")]
	public class OfflineClipRectCommand : ClipRectCommand, IOfflinePositionablePaintCommand
	{
		public OfflineClipRectCommand()
		{
		}
		
		
		public OfflineClipRectCommand( ReadHelper rh ) : base( rh )
		{
		}
	
		#region IOfflinePositionablePaintCommand Members

		public Rectangle SurroundingRectangle
		{
			get
			{
				return Rectangle;
			}
		}

		public void Scale( Point ptRef, double x, double y )
		{
			Rectangle = OfflineRectCommandHelper.Scale( Rectangle, ptRef, x, y );
		}

		public void Offset( int x, int y )
		{
			// Rectangle is a value type, so it is copied, shifted and assigned back; calling
			// Offset on the property's return value would only change a temporary copy.
			Rectangle r = Rectangle;
			r.Offset( x, y );
			Rectangle = r;
		}

		#endregion

		public override string ToString()
		{
			return string.Format( "OfflineClipRectCommand:\n\t{0}", base.ToString() );
		}
	}
}
