/*
 * Makes an invalidate-rectangle command positionable: the rectangle it carries is reported as its
 * surrounding rectangle, and it can be scaled around a reference point or shifted, with each
 * change written back through the Rectangle property.
 */
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	[TypeGuid("{39E376ED-D443-47F1-8B4F-56A99CE283A5}")]
	[StorageVersion("3.3.0.0")]
	public class OfflineInvalidateRectCommand : InvalidateRectCommand, IOfflinePositionablePaintCommand
	{
		public OfflineInvalidateRectCommand()
		{
		}
		
		
		public OfflineInvalidateRectCommand( ReadHelper rh ) : base( rh )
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
			// The rectangle is copied, shifted and assigned back because Rectangle is a struct,
			// and a shift applied only to the returned value would be lost.
			Rectangle r = Rectangle;
			r.Offset( x, y );
			Rectangle = r;
		}

		#endregion

		public override string ToString()
		{
			return string.Format( "OfflineInvalidateRectCommand:\n\t{0}", base.ToString() );
		}
	}
}
