/*
 * Makes an unclip-rectangle command positionable in the same way as the other offline rectangle
 * commands: SurroundingRectangle returns its Rectangle, Scale maps it through
 * OfflineRectCommandHelper.Scale, and Offset moves it by whole pixels.
 */
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	[TypeGuid("{9D6319C8-23C3-4C5D-8BA1-0DCD42102990}")]
	[StorageVersion("3.3.0.0")]
	public class OfflineUnClipRectCommand : UnClipRectCommand, IOfflinePositionablePaintCommand
	{
		public OfflineUnClipRectCommand()
		{
		}
		
		
		public OfflineUnClipRectCommand( ReadHelper rh ) : base( rh )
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

		/// <summary>
		/// Negative factors mirror the rectangle about ptRef, and OfflineRectCommandHelper.Scale
		/// handles the rounding and the one-pixel minimum size.
		/// </summary>
		public void Scale( Point ptRef, double x, double y )
		{
			Rectangle = OfflineRectCommandHelper.Scale( Rectangle, ptRef, x, y );
		}

		public void Offset( int x, int y )
		{
			Rectangle r = Rectangle;
			r.Offset( x, y );
			Rectangle = r;
		}

		#endregion

		public override string ToString()
		{
			return string.Format( "OfflineUnClipRectCommand:\n\t{0}", base.ToString() );
		}
	}
}
