/*
 * Parses polygon, polyline and Bézier commands from a command stream, in integer or floating-point
 * form, and draws them with the renderer's current pen and brush. DrawPolygonCommandBase.Execute
 * picks the drawing mode from the stored type word, asks the subclass for transformed points
 * wrapped in a PointsWrapperBase, and hands that wrapper back to the subclass's drawing overrides,
 * which cast it to their own nested wrapper. PolygonCommandUtils holds the shared stream reading,
 * bounding-box, scaling, offsetting and renderer-transform helpers. Both stream constructors pad
 * fewer than two points up to two, so stream-read commands always pass Execute's two-point
 * minimum.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Drawing.Drawing2D;
using System.Text;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualPaintCommands.Shapes;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>
	/// Stateless helpers shared with the pixel command; Scale and Offset change the passed array in
	/// place rather than returning a new one.
	/// </summary>
	static class PolygonCommandUtils
	{
		internal static Point[] ReadPointArray(ReadHelper rh)
		{
			Debug.Assert(rh != null, "rh != null");

			// A 16-bit count precedes the coordinates, so at most 65535 points are read; a count
			// of zero yields an empty array.
			ushort numPoints = rh.ReadWord();

			Point[] points = new Point[numPoints];
			for(int i = 0; i < numPoints; i++)
			{
				// Coordinates are read in X, Y order for each point.
				points[i].X = rh.ReadShort();
				points[i].Y = rh.ReadShort();
			}

			return points;
		}

		internal static PointF[] ReadPointFArray(ReadHelper rh)
		{
			Debug.Assert(rh != null, "rh != null");

			// Same count prefix as ReadPointArray, but each coordinate comes from ReadReal.
			ushort numPoints = rh.ReadWord();

			var points = new PointF[numPoints];
			for(int i = 0; i < numPoints; i++)
			{
				 points[i] = ReadPointF(rh);
			}

			return points;
		}

		private static PointF ReadPointF(ReadHelper rh)
		{
			// Object-initializer assignments run in the order written, so X is read from the
			// stream before Y.
			return new PointF() { X = rh.ReadReal(), Y = rh.ReadReal() };
		}

		internal static Rectangle SurroundingRect(Point[] points)
		{
			Debug.Assert(points != null, "points != null");

			// An empty array yields Rectangle.FromLTRB(0, 0, 0, 0); otherwise the first point
			// seeds both minimum and maximum.
			int minX = points.Length > 0 ? points[0].X : 0, maxX = minX;
			int minY = points.Length > 0 ? points[0].Y : 0, maxY = minY;

			foreach(var p in points)
			{
				// The else-if is enough because min never exceeds max, so a value below the
				// minimum cannot also be above the maximum.
				if(p.X < minX)
					minX = p.X;
				else if(p.X > maxX)
					maxX = p.X;

				if(p.Y < minY)
					minY = p.Y;
				else if(p.Y > maxY)
					maxY = p.Y;
			}

			// Right and bottom are the maxima themselves; for example (2, 3) and (6, 9) give X 2,
			// Y 3, width 4, height 6.
			return Rectangle.FromLTRB(minX, minY, maxX, maxY);
		}

		internal static void Scale(Point ptRef, double x, double y, Point[] pointsToScale)
		{
			Debug.Assert(pointsToScale != null, "pointsToScale != null");

			for(int i = 0; i < pointsToScale.Length; i++)
			{
				int difX = pointsToScale[i].X - ptRef.X;
				int difY = pointsToScale[i].Y - ptRef.Y;

				// Each point moves by its distance from ptRef times (factor − 1), rounded, which
				// lands it near ptRef + distance × factor; for example ref (10, 10), point (14,
				// 10), x = 1.5 gives difX 4, offset Math.Round(6 − 4) = 2, new X 16. Offset is
				// called on the array element itself, so the struct in the array is changed.
				pointsToScale[i].Offset((int)Math.Round(difX * x - difX, 0), (int)Math.Round(difY * y - difY, 0));
			}
		}

		internal static void Offset(int x, int y, Point[] pointsToShift)
		{
			Debug.Assert(pointsToShift != null, "pointsToShift != null");

			for(int i = 0; i < pointsToShift.Length; i++)
			{
				// Point is a struct, but calling Offset directly on the array element updates the
				// stored value, not a copy.
				pointsToShift[i].Offset(x, y);
			}
		}

		internal static Point[] TransformedPoints(IVisualEditorRenderer renderer, Point[] points)
		{
			Debug.Assert(renderer != null, "renderer != null");
			Debug.Assert(points != null, "points != null");

			var transformer = renderer as ITransformingRenderer;
			// Without ITransformingRenderer the same array instance is returned, untransformed.
			return transformer != null ? transformer.TransformPoints(points) : points;
		}

		internal static PointF[] TransformedPoints(IVisualEditorRenderer renderer, PointF[] points)
		{
			Debug.Assert(renderer != null, "renderer != null");
			Debug.Assert(points != null, "points != null");

			// The float-capable ITransformingRenderer2 is tried first; the integer transformer
			// needs points rounded with Point.Round and converted back, so sub-pixel precision is
			// lost on that path; with neither, the input array comes back as is.
			var transformer2 = renderer as ITransformingRenderer2;
			if(transformer2 != null)
			{
				return transformer2.TransformPoints(points);
			}

			var transformer = renderer as ITransformingRenderer;
			if(transformer != null)
			{
				return transformer.TransformPoints(points.Select(p => Point.Round(p)).ToArray())
					.Select(p => new PointF(p.X, p.Y)).ToArray();
			}

			return points;
		}
	};

	/// <summary>
	/// Owns the type word, the Bézier path buffer and the cached shape; subclasses supply the point
	/// storage and every drawing primitive.
	/// </summary>
	public abstract class DrawPolygonCommandBase : CommandBase, IVisualPaintCommand2
	{
		/// <summary>
		/// Compared against PolygonTypes in Execute; any value other than polygon, polyline or
		/// Bézier line draws nothing.
		/// </summary>
		protected ushort m_usType;
		/// <summary>
		/// Created on first Bézier draw and then reused, reset before filling and again after
		/// drawing.
		/// </summary>
		private GraphicsPath _PathForBeziers;
		/// <summary>
		/// Built lazily by the Shape getter on first access and kept from then on.
		/// </summary>
		private IShape _shape;

		protected abstract IShape CreateShape();

		public DrawPolygonCommandBase()
			: base()
		{}

		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			// Fewer than two points draws nothing; the renderer transform is requested only after
			// this check.
			if(NumOfPoints < 2)
			{
				return;
			}

			PointsWrapperBase pointsWrapper;
			pointsWrapper = TransformedPoints(rend);

			if(m_usType == (ushort)PolygonTypes._0_POLYGON)
			{
				Brush b = rend.VisuState.FillState;

				PELTELOR.ElreVia.VisualEditor.IVisuState3 iExt = rend.VisuState as PELTELOR.ElreVia.VisualEditor.IVisuState3;
				// A gradient replaces the plain fill brush only when the state implements
				// IVisuState3, has a current gradient and has the gradient flag set.
				if(iExt != null &&
					iExt.CurrentGradient != null &&
					iExt.bUseGradient == true)
				{
					b = CreateGradientBrush(iExt.CurrentGradient, pointsWrapper);
				}

				DrawPolygon(g, b, rend.VisuState.LineState, pointsWrapper);

				// The flag is cleared after the fill, so a gradient applies to one polygon only;
				// later polygons use the plain fill brush unless something sets the flag again.
				if(iExt != null && iExt.bUseGradient == true)
				{
					iExt.bUseGradient = false;
				}
			}
			else if(m_usType == (ushort)PolygonTypes._1_POLYLINE)
			{
				DrawLines(g, rend.VisuState.LineState, pointsWrapper);
			}
			else if(m_usType == (ushort)PolygonTypes._2_BEZIERLINE)
			{
				DrawBezierLines(g, rend.VisuState.LineState, pointsWrapper);
			}
		}

		/// <summary>
		/// Hides the inherited Shape member with a lazily created, subclass-specific shape.
		/// </summary>
		public new IShape Shape
		{
			get
			{
				if(_shape == null)
				{
					_shape = CreateShape();
				}
				return _shape;
			}
		}
		[DefaultSerialization("DrawPolygonCommandType")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.CopyValue)]
		protected ushort Type
		{
			get { return m_usType; }
			set { m_usType = value; }
		}

		private void DrawBezierLines(Graphics g, Pen p, PointsWrapperBase points)
		{
			// Starting from an empty path matters because FillBeziersPath only appends figures.
			if(_PathForBeziers == null)
			{
				_PathForBeziers = new GraphicsPath();
			}
			else
			{
				_PathForBeziers.Reset();
			}

			FillBeziersPath(_PathForBeziers, points);

			g.DrawPath(p, _PathForBeziers);
			_PathForBeziers.Reset();
		}

		protected abstract void DrawLines(Graphics g, Pen p, PointsWrapperBase points);
		protected abstract void FillBeziersPath(GraphicsPath path, PointsWrapperBase points);
		protected abstract void DrawPolygon(Graphics g, Brush b, Pen p, PointsWrapperBase points);
		protected abstract Brush CreateGradientBrush(IGradientInfo gradientInfo, PointsWrapperBase points);
		protected abstract PointsWrapperBase TransformedPoints(IVisualEditorRenderer rend);

		protected abstract int NumOfPoints { get; }

		/// <summary>
		/// Empty carrier type that lets Execute pass integer or float point arrays around without
		/// knowing which; each concrete command casts it back to its own nested wrapper.
		/// </summary>
		protected abstract class PointsWrapperBase
		{
			protected PointsWrapperBase() { }
		}
	};


	[TypeGuid("{8300782E-1AC1-4054-A307-61E6A89EAA03}")]
	[StorageVersion("3.3.0.0")]
	public class DrawPolygonCommand : DrawPolygonCommandBase
	{
		#region Private/Protected Fields

		[DefaultDuplication(DuplicationMethod.CopyValue)]
		private Point[] m_Points;

		#endregion Private/Protected Fields


		#region Constructors

		public DrawPolygonCommand()
			: base()
		{ }

		public DrawPolygonCommand(ReadHelper rh)
			: base()
		{
			// Stream layout: the type word, then the counted point array.
			m_usType = rh.ReadWord();

			m_Points = PolygonCommandUtils.ReadPointArray(rh);

			// One point is duplicated and an empty array becomes two (0, 0) points, so NumOfPoints
			// is at least two; for example a single point (4, 5) becomes (4, 5), (4, 5).
			if(m_Points.Length < 2)
			{
				Point[] tmp = new Point[2];
				if(m_Points.Length == 1)
				{
					tmp[0].X = m_Points[0].X;
					tmp[0].Y = m_Points[0].Y;

					tmp[1].X = m_Points[0].X;
					tmp[1].Y = m_Points[0].Y;
				}

				m_Points = tmp;
			}
		}

		#endregion Constructors


		#region Protected Overrides

		protected override void FillBeziersPath(GraphicsPath path, DrawPolygonCommandBase.PointsWrapperBase points)
		{
			var ptsI = points as PointsWrapperInt;
			Debug.Assert(ptsI != null, "pWrapper != null");

			int count = ptsI.Points.Length;
			int iCountPtr = 0;
			// Takes cubic segments of four points that share end points, advancing by three; for
			// example 7 points give curves 0–3 and 3–6, leaving iCountPtr at 6 with nothing left
			// over.
			for(int i = 0; i < count - 3; i += 3)
			{
				Point[] pTmp = new Point[4];

				for(int j = 0; j < 4; j++)
					pTmp[j] = ptsI.Points[iCountPtr + j];

				path.AddBeziers(pTmp);

				iCountPtr += 3;
			}

			if(iCountPtr < count - 1)
			{
				int nPointsLeft = count - iCountPtr;
				Point[] pTmp = new Point[nPointsLeft];

				for(int j = 0; j < nPointsLeft; j++)
					pTmp[j] = ptsI.Points[iCountPtr + j];

				path.AddLines(pTmp);
			}
		}

		protected override void DrawLines(Graphics g, Pen p, DrawPolygonCommandBase.PointsWrapperBase points)
		{
			var ptsI = points as PointsWrapperInt;
			Debug.Assert(ptsI != null, "pWrapper != null");

			g.DrawLines(p, ptsI.Points);
		}

		protected override Brush CreateGradientBrush(IGradientInfo gradientInfo, DrawPolygonCommandBase.PointsWrapperBase points)
		{
			var ptsI = points as PointsWrapperInt;
			Debug.Assert(ptsI != null, "pWrapper != null");

			return gradientInfo.CreateGradientBrush(ptsI.Points);
		}

		protected override void DrawPolygon(Graphics g, Brush b, Pen p, DrawPolygonCommandBase.PointsWrapperBase points)
		{
			var ptsI = points as PointsWrapperInt;
			Debug.Assert(ptsI != null, "pWrapper != null");

			// The fill comes first so the outline is drawn on top of it.
			g.FillPolygon(b, ptsI.Points);
			g.DrawPolygon(p, ptsI.Points);
		}

		protected override int NumOfPoints
		{
			get
			{
				return m_Points.Length;
			}
		}
		#endregion Protected Overrides


		#region Public Overrides

		protected override IShape CreateShape()
		{
			return new Shapes.PolygonShape(m_Points);
		}

		#endregion Public Overrides

		#region Properties for Storage (DefaultSerialization)

		/// <summary>
		/// Converts to and from SerializablePoint for storage; the setter builds a new array of the
		/// same length and does not pad to two points as the stream constructor does.
		/// </summary>
		[DefaultSerialization("DrawPolygonCommandPoints")]
		[StorageVersion("3.3.0.0")]
		protected SerializablePoint[] SafeablePoints
		{
			get
			{
				SerializablePoint[] spts = new SerializablePoint[m_Points.Length];

				for(int i = 0; i < m_Points.Length; i++)
				{
					spts[i] = new SerializablePoint(m_Points[i]);
				}

				return spts;
			}
			set
			{
				m_Points = new Point[value.Length];

				for(int i = 0; i < m_Points.Length; i++)
				{
					m_Points[i] = value[i].LoadedPoint;
				}
			}
		}

		protected Point[] Points
		{
			get { return m_Points; }
			set { m_Points = value; }
		}
		#endregion Properties for Storage (DefaultSerialization)

		public override string ToString()
		{
			StringBuilder _result = new StringBuilder();

			_result.AppendFormat("DrawPolygonCommand:\r\n\tType: {0}, Pointcount: {1}\r\n", m_usType, m_Points.Length);
			if(m_Points.Length != 0)
			{
				_result.Append("\t");

				foreach(Point pt in m_Points)

					_result.AppendFormat("{0}, ", pt);
			}
			return _result.ToString();
		}

		protected override PointsWrapperBase TransformedPoints(IVisualEditorRenderer renderer)
		{
			// Wraps whatever TransformedPoints returns, which may be m_Points itself when the
			// renderer does not transform.
			return new PointsWrapperInt(PolygonCommandUtils.TransformedPoints(renderer, m_Points));
		}

		private class PointsWrapperInt : PointsWrapperBase
		{
			internal readonly Point[] Points;
			internal PointsWrapperInt(Point[] points) : base()
			{
				this.Points = points;
			}
		}
	};


	[TypeGuid("{4EFE1299-331A-4EED-B289-FEB5F1B4C8FE}")]
	[StorageVersion("3.5.9.0")]
	public class DrawPolygonFCommand : DrawPolygonCommandBase
	{
		#region Private/Protected Fields

		/// <summary>
		/// Float counterpart of DrawPolygonCommand's point array, kept unrounded so a float-capable
		/// renderer transform keeps sub-pixel precision.
		/// </summary>
		private PointF[] _points;

		#endregion Private/Protected Fields


		#region Constructors

		public DrawPolygonFCommand()
			: base()
		{ }

		public DrawPolygonFCommand(ReadHelper rh)
			: base()
		{
			// Same layout as the integer command, but the coordinates are read with ReadReal.
			m_usType = rh.ReadWord();

			_points = PolygonCommandUtils.ReadPointFArray(rh);

			// Same padding rule as the integer command: one point is doubled and none becomes two
			// zero points.
			if(_points.Length < 2)
			{
				var tmp = new PointF[2];
				if(_points.Length == 1)
				{
					tmp[0] = _points[0];
					tmp[1] = _points[0];
				}

				_points = tmp;
			}
		}

		#endregion Constructors


		#region Protected Overrides

		protected override int NumOfPoints
		{
			get
			{
				return _points.Length;
			}
		}

		protected override Brush CreateGradientBrush(IGradientInfo gradientInfo, DrawPolygonCommandBase.PointsWrapperBase points)
		{
			var pts = points as PointsWrapperFloat;
			Debug.Assert(pts != null, "pWrapper != null");

			// The gradient brush is built from integer points, so coordinates are rounded first.
			return gradientInfo.CreateGradientBrush(pts.Rounded());
		}

		protected override IShape CreateShape()
		{
			// The shape is built from rounded copies of the untransformed points.
			return new Shapes.PolygonShape(new PointsWrapperFloat(_points).Rounded());
		}

		protected override void FillBeziersPath(GraphicsPath path, DrawPolygonCommandBase.PointsWrapperBase points)
		{
			var ptsI = points as PointsWrapperFloat;
			Debug.Assert(ptsI != null, "pWrapper != null");

			int count = ptsI.Points.Length;
			int iCountPtr = 0;
			// Same curve and leftover-line scheme as the integer FillBeziersPath, using PointF.
			for(int i = 0; i < count - 3; i += 3)
			{
				var pTmp = new PointF[4];

				for(int j = 0; j < 4; j++)
					pTmp[j] = ptsI.Points[iCountPtr + j];

				path.AddBeziers(pTmp);

				iCountPtr += 3;
			}

			if(iCountPtr < count - 1)
			{
				int nPointsLeft = count - iCountPtr;
				PointF[] pTmp = new PointF[nPointsLeft];

				for(int j = 0; j < nPointsLeft; j++)
					pTmp[j] = ptsI.Points[iCountPtr + j];

				path.AddLines(pTmp);
			}
		}

		protected override void DrawLines(Graphics g, Pen p, DrawPolygonCommandBase.PointsWrapperBase points)
		{
			var ptsI = points as PointsWrapperFloat;
			Debug.Assert(ptsI != null, "pWrapper != null");

			g.DrawLines(p, ptsI.Points);
		}

		protected override void DrawPolygon(Graphics g, Brush b, Pen p, DrawPolygonCommandBase.PointsWrapperBase points)
		{
			var ptsI = points as PointsWrapperFloat;
			Debug.Assert(ptsI != null, "pWrapper != null");

			g.FillPolygon(b, ptsI.Points);
			g.DrawPolygon(p, ptsI.Points);
		}

		protected override DrawPolygonCommandBase.PointsWrapperBase TransformedPoints(IVisualEditorRenderer rend)
		{
			// Goes through the PointF overload, which tries ITransformingRenderer2 before the
			// integer transformer.
			return new PointsWrapperFloat(PolygonCommandUtils.TransformedPoints(rend, _points));
		}
		#endregion Protected Overrides

		public override string ToString()
		{
			StringBuilder result = new StringBuilder();

			result.AppendFormat("DrawPolygonFCommand:\r\n\tType: {0}, Pointcount: {1}\r\n", m_usType, _points.Length);
			if(_points.Length != 0)
			{
				result.Append("\t");

				foreach(PointF pt in _points)
				{
					result.AppendFormat("{0}, ", pt);
				}
			}
			return result.ToString();
		}

		private class PointsWrapperFloat : PointsWrapperBase
		{
			internal readonly PointF[] Points;

			internal PointsWrapperFloat(PointF[] points)
				: base()
			{
				this.Points = points;
			}

			/// <summary>
			/// Returns a new array with each coordinate rounded by Point.Round; Points itself is
			/// left unchanged.
			/// </summary>
			internal Point[] Rounded()
			{
				return Points.Select(p => Point.Round(p)).ToArray();
			}
		}
	}
};
