/*
 * Reads a list of integer points from a command stream and paints each one as a single pixel with
 * the renderer's current fill brush, after the renderer has had a chance to transform them. The
 * offline subclass moves, scales and measures the same stored array in place through
 * PolygonCommandUtils, so calls to Offset and Scale change what later Execute calls draw.
 */
using PELTELOR.ElreVia.VisualEditor;
using System.Diagnostics;
using System.Drawing;
using System.Text;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	public class DrawPixelsCommand : CommandBase
	{
		/// <summary>
		/// Shared with OfflineDrawPixelsCommand, which mutates it in place; Execute only reads it.
		/// </summary>
		protected Point[] _points;

		public DrawPixelsCommand(ReadHelper rh) : base()
		{
			Debug.Assert(rh != null, "rh != null");

			_points = PolygonCommandUtils.ReadPointArray(rh);
		}

		#region Public Methods

		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			Point[] points = TransformedPoints(rend);

			// Each transformed point becomes Rectangle.FromLTRB(x, y, x + 1, y + 1), a 1×1
			// rectangle; for example (5, 7) fills left 5, top 7, width 1, height 1.
			for(int i = 0; i < points.Length; i++)
			{
				/* We could draw it with .SetPixel. But if the zoom is set, then
				 * no one would see it. So it has to be drawn as a filled rectangle
				 */
				g.FillRectangle(rend.VisuState.FillState, Rectangle.FromLTRB(points[i].X, points[i].Y, points[i].X + 1, points[i].Y + 1));
			}
		}

		#endregion Public Methods



		#region Overrides

		public override string ToString()
		{
			StringBuilder _result = new StringBuilder();

			_result.AppendFormat("DrawPixelsCommand:\r\n\tPointcount: {0}\r\n", _points.Length);
			// An empty array prints only the count line; otherwise every point is followed by ",
			// ", including the last.
			if(_points.Length != 0)
			{
				_result.Append("\t");

				foreach(Point pt in _points)

					_result.AppendFormat("{0}, ", pt);
			}
			return _result.ToString();
		}

		#endregion Overrides

		private Point[] TransformedPoints(IVisualEditorRenderer renderer)
		{
			return PolygonCommandUtils.TransformedPoints(renderer, _points);
		}
	};

	internal class OfflineDrawPixelsCommand : DrawPixelsCommand, IOfflinePositionablePaintCommand
	{
		internal OfflineDrawPixelsCommand(ReadHelper rh) : base(rh) { }

		#region IOfflinePositionablePaintCommand Members

		public void Offset(int x, int y)
		{
			PolygonCommandUtils.Offset(x, y, _points);
		}

		public void Scale(Point ptRef, double x, double y)
		{
			PolygonCommandUtils.Scale(ptRef, x, y, _points);
		}

		public Rectangle SurroundingRectangle
		{
			// Right and bottom are the extreme coordinates themselves, so a single pixel reports
			// zero width and height.
			get { return PolygonCommandUtils.SurroundingRect(_points); }
		}

		#endregion IOfflinePositionablePaintCommand Members

		public override string ToString()
		{
			return string.Format("OfflineDrawPixelsCommand:\n\t{0}", base.ToString());
		}
	};

}
