using System.Drawing;
using System.Drawing.Drawing2D;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>
	/// Helper class for generating round rects.
	/// </summary>
	public abstract class RoundedRectangle
	{
		/// <summary>
		/// Creates a GraphicsPath for the outline rectangle of a specified size.
		/// </summary>
		public static GraphicsPath Create (int x, int y, int width, int height, int radius, float fPenWidth)
		{
			// The fPenWidth parameter is not used in any of these overloads.
			int xw = x + width;
			int yh = y + height;
			int xwm = xw - radius;
			int yhm = yh - radius;
			int xm = x + radius;
			int ym = y + radius;
			int r2 = radius*2;
			// The radius is not clamped. A diameter larger than the width or height produces
			// overlapping arcs.
			int xwm1 = xw - r2;
			int yhm1 = yh - r2;
			
			GraphicsPath gp = new GraphicsPath ();
			gp.StartFigure ();
			// With a radius of 0 the arcs are skipped and the lines meet at the corners, which
			// gives a plain rectangle.
			if (r2 > 0)
				gp.AddArc (x, y, r2, r2, 180, 90);
			gp.AddLine (xm, y, xwm, y);
			if (r2 > 0)
				gp.AddArc (xwm1, y, r2, r2, 270, 90);
			gp.AddLine (xw, ym, xw, yhm);
			if (r2 > 0)
				gp.AddArc (xwm1, yhm1, r2, r2, 0, 90);
			gp.AddLine (xwm, yh, xm, yh);
			if (r2 > 0)
				gp.AddArc (x, yhm1, r2, r2, 90, 90);
			gp.AddLine (x, yhm, x, ym);
			gp.CloseFigure ();

			return gp;
		}

		/// <summary>
		/// Creates a GraphicsPath for the outline rectangle of a specified size.
		/// </summary>
		public static GraphicsPath Create (Rectangle rect, int radius, float fPenWidth)
		{
			return Create (rect.X, rect.Y, rect.Width, rect.Height, radius, fPenWidth);
		}

		/// <summary>
		/// Creates a GraphicsPath for the outline rectangle of a specified size.
		/// </summary>
		public static GraphicsPath Create (float x, float y, float width, float height, float radius, float fPenWidth)
		{
			// This float overload builds the same path as the int overload above, with fractional
			// coordinates.
			float xw = x + width;
			float yh = y + height;
			float xwm = xw - radius;
			float yhm = yh - radius;
			float xm = x + radius;
			float ym = y + radius;
			float r2 = radius*2;
			float xwm1 = xw - r2;
			float yhm1 = yh - r2;
			
			GraphicsPath gp = new GraphicsPath ();
			gp.StartFigure ();
			if (r2 > 0)
				gp.AddArc (x, y, r2, r2, 180, 90);
			gp.AddLine (xm, y, xwm, y);
			if (r2 > 0)
				gp.AddArc (xwm1, y, r2, r2, 270, 90);
			gp.AddLine (xw, ym, xw, yhm);
			if (r2 > 0)
				gp.AddArc (xwm1, yhm1, r2, r2, 0, 90);
			gp.AddLine (xwm, yh, xm, yh);
			if (r2 > 0)
				gp.AddArc (x, yhm1, r2, r2, 90, 90);
			gp.AddLine (x, yhm, x, ym);
			gp.CloseFigure ();

			return gp;
		}

		/// <summary>
		/// Creates a GraphicsPath for the outline rectangle of a specified size.
		/// </summary>
		public static GraphicsPath Create (RectangleF rect, float radius, float fPenWidth)
		{
			return Create (rect.X, rect.Y, rect.Width, rect.Height, radius, fPenWidth);
		}

		protected RoundedRectangle ()
		{
		}
	}
}
