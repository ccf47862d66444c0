/*
 * Wraps a draw-text command so it can be moved and scaled offline: Scale rescales the text
 * rectangle around a reference point through OfflineRectCommandHelper, Offset shifts it, and
 * SurroundingRectangle returns it unchanged.
 */
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	[TypeGuid("{82202A5F-C2D4-41A0-BD15-E22583C320BC}")]
	[StorageVersion("3.3.0.0")]
	public class OfflineDrawTextCommand : DrawTextCommand, IOfflinePositionablePaintCommand
	{
		public OfflineDrawTextCommand()
		{
		}
		
		
		/// <summary>
		/// Both flags go straight to the base reader; the factory creates this class for the ANSI
		/// and wide text tags and always passes false as the two-point flag.
		/// </summary>
		public OfflineDrawTextCommand( ReadHelper rh, bool bWstring, bool b2PointRectangle ) : base( rh, bWstring, b2PointRectangle )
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
			Rectangle r = Rectangle;
			r.Offset( x, y );
			Rectangle = r;
		}

		#endregion

		public override string ToString()
		{
			return string.Format( "OfflineDrawTextCommand:\n\t{0}", base.ToString() );
		}
	}
}
