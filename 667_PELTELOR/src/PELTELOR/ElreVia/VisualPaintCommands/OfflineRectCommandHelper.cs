/*
 * Scales a rectangle about a reference point, mirrors it when a factor is negative, and keeps any
 * non-empty side at least 1 pixel long. For example, with X=110, Width=20, ptRef.X=100 and
 * xFact=-2, X reflects to 90, scales to 80, the width becomes 40, and X-=40 gives 40.
 */
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	internal abstract class OfflineRectCommandHelper
	{
		public static Rectangle Scale( Rectangle rOld, Point ptRef, double xFact, double yFact )
		{
			double x = rOld.X;
			double y = rOld.Y;

			if( xFact < 0 )
				x = ptRef.X - (x - ptRef.X); // point reflected at ptRef.X

			if( yFact < 0 )
				y = ptRef.Y - (y - ptRef.Y); // point reflected at ptRef.Y

			x = ((x - ptRef.X) * Math.Abs( xFact )) + ptRef.X;
			y = ((y - ptRef.Y) * Math.Abs( yFact )) + ptRef.Y;

			double newWidth = Math.Abs( rOld.Width * xFact );
			if( rOld.Width > 0 )
				newWidth = Math.Max( 1, newWidth );

			double newHeight = Math.Abs( rOld.Height * yFact );
			if( rOld.Height > 0 )
				newHeight = Math.Max( 1, newHeight );

			if( xFact < 0 )
				x -= newWidth;

			if( yFact < 0 )
				y -= newHeight;

			return new Rectangle((int)(x + 0.5), (int)(y + 0.5), (int)(newWidth + 0.5), (int)(newHeight + 0.5));
		}
	}
}
