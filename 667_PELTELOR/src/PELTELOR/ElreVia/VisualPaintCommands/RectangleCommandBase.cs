/*
 * Provides geometry for commands drawn in a rectangle. It holds the integer rectangle that is
 * serialized and duplicated, and reads corner points from the stream. It also turns four possibly
 * rotated corners into an axis-aligned rectangle plus an affine matrix that maps that rectangle
 * back onto them. At draw time, Transform composes that matrix with the renderer's mapping, so
 * subclasses draw a plain rectangle in renderer coordinates while the Graphics object rotates it.
 * The float overloads repeat the integer logic for RectangleF and PointF.
 */
using System;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Drawing;
using System.Drawing.Drawing2D;

using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualPaintCommands.Shapes;
using PELTELOR.ElreVia.VisualPaintCommands.Storage;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	[TypeGuid("{621AB9B1-E24E-47CE-A5D2-4DE634E30BB2}")]
	[StorageVersion("3.3.0.0")]
	public abstract class RectangleCommandBase : CommandBase
	{
		#region Init
		public RectangleCommandBase()
		{
		}

		#endregion
		#region Storage
		/// <summary>
		/// Serialized through a SerializableRectangle wrapper; the setter takes its LoadedRect.
		/// </summary>
		[DefaultSerialization("RectangleCommandBaseRect")]
		[StorageVersion("3.3.0.0")]
		protected SerializableRectangle SafeableRectangle
		{
			get { return new SerializableRectangle(this.m_Rect); }
			set { this.m_Rect = value.LoadedRect; }
		}

		#endregion
		#region Variables

		[DefaultDuplication(DuplicationMethod.Copy)]
		private Rectangle m_Rect;

		#endregion
		#region Properties

		protected Rectangle Rectangle
		{
			get { return this.m_Rect; }
			set { this.m_Rect = value; }
		}

		#endregion
		#region Helper

		/// <summary>
		/// Maps the stored rectangle through the renderer when it implements ITransformingRenderer;
		/// otherwise returns it unchanged.
		/// </summary>
		protected Rectangle TransformedRectangle(IVisualEditorRenderer renderer)
		{
			if (renderer is ITransformingRenderer)
				return ((ITransformingRenderer)renderer).TransformRectangle(Rectangle);
			else
				return Rectangle;
		}

		/// <summary>
		/// Prefers the float mapping. A renderer with only the integer mapping gets the rectangle
		/// rounded first, so fractions are lost: (1.4, 2.6, 10.2, 5.7) is sent as (1, 3, 10, 6).
		/// </summary>
		protected static RectangleF TransformedRectangleF(IVisualEditorRenderer renderer, RectangleF rect)
		{
			if (renderer is ITransformingRenderer2)
				return ((ITransformingRenderer2)renderer).TransformRectangle(rect);
			else if (renderer is ITransformingRenderer)
			{
				Rectangle transRect = ((ITransformingRenderer)renderer).TransformRectangle(Rectangle.Round(rect));
				return new RectangleF(transRect.X, transRect.Y, transRect.Width, transRect.Height);
			}
			else
				return rect;
		}
		
		/// <summary>
		/// Normalizes two corners given in any order: (10,20) and (4,5) give top-left (4,5) and
		/// size 6 by 15.
		/// </summary>
		protected static Rectangle GetRectangle(int x1, int y1, int x2, int y2)
		{
			Point leftUp = new Point(Math.Min(x1, x2), Math.Min(y1, y2));
			Size size = new Size(Math.Abs(x1 - x2), Math.Abs(y1 - y2));
			return new Rectangle(leftUp, size);
		}

		protected static RectangleF GetRectangleF(float x1, float y1, float x2, float y2)
		{
			PointF leftUp = new PointF(Math.Min(x1, x2), Math.Min(y1, y2));
			SizeF size = new SizeF(Math.Abs(x1 - x2), Math.Abs(y1 - y2));
			return new RectangleF(leftUp, size);
		}

		/// <summary>
		/// Expects corners in order 0 to 3, with corner 0 to 1 along the width and 0 to 3 along the
		/// height. When rotated, width and height are the lengths of those edges, rounded by adding
		/// 0.5 and truncating, and the rectangle is anchored at corner 0. For example, corners
		/// (0,0), (3,4) and (-4,3) give (0,0,5,5). When not rotated, corners 0 and 2 span the
		/// rectangle.
		/// </summary>
		protected static Rectangle GetRotatableRectangle(System.Drawing.Point[] points, float angleRad)
		{
			Debug.Assert(points != null, "points != null");
			Debug.Assert(points.Length == 4, "points.Length == 4");
			if (Math.Abs(angleRad) > float.Epsilon)
			{
				int cx = (int)(Math.Sqrt((points[1].X - points[0].X) * (points[1].X - points[0].X) + (points[1].Y - points[0].Y) * (points[1].Y - points[0].Y)) + 0.5);
				int cy = (int)(Math.Sqrt((points[3].X - points[0].X) * (points[3].X - points[0].X) + (points[3].Y - points[0].Y) * (points[3].Y - points[0].Y)) + 0.5);
				return RectangleCommandBase.GetRectangle(points[0].X, points[0].Y, points[0].X + cx, points[0].Y + cy);
			}
			return RectangleCommandBase.GetRectangle(points[0].X, points[0].Y, points[2].X, points[2].Y);
		}

		/// <summary>
		/// Same as the integer version, but the edge lengths are kept unrounded.
		/// </summary>
		protected static RectangleF GetRotatableRectangleF(PointF[] points, float angleRad)
		{
			Debug.Assert(points != null, "points != null");
			Debug.Assert(points.Length == 4, "points.Length == 4");
			if (Math.Abs(angleRad) > float.Epsilon)
			{
				float cx = (float)Math.Sqrt((points[1].X - points[0].X) * (points[1].X - points[0].X) + (points[1].Y - points[0].Y) * (points[1].Y - points[0].Y));
				float cy = (float)Math.Sqrt((points[3].X - points[0].X) * (points[3].X - points[0].X) + (points[3].Y - points[0].Y) * (points[3].Y - points[0].Y));
				return RectangleCommandBase.GetRectangleF(points[0].X, points[0].Y, points[0].X + cx, points[0].Y + cy);
			}
			return RectangleCommandBase.GetRectangleF(points[0].X, points[0].Y, points[2].X, points[2].Y);
		}

		/// <summary>
		/// Builds the matrix that takes the unrotated rectangle onto the given corners: (Left,Top)
		/// goes to corner 0, a step of Width along x reaches corner 1, and a step of Height along y
		/// reaches corner 3. With corners (0,0), (3,4), (-4,3) and rectangle (0,0,5,5), the terms
		/// are mxx 0.6, mxy 0.8, myx -0.8 and myy 0.6, with dx and dy 0. So (5,0) maps to (3,4) and
		/// (0,5) maps to (-4,3).
		/// </summary>
		protected static Rectangle GetRotatableRectangleAndTransform(System.Drawing.Point[] points, float angleRad, bool forceDisableTransform, out System.Drawing.Drawing2D.Matrix transform)
		{
			Debug.Assert(points != null, "points != null");
			Debug.Assert(points.Length == 4, "points.Length == 4");
			if (forceDisableTransform)
			{
				transform = null;
				return GetRectangle(points[0].X, points[0].Y, points[2].X, points[2].Y);
			}
			Rectangle res = GetRotatableRectangle(points, angleRad);
			if (Math.Abs(angleRad) > float.Epsilon)
			{
				// A zero side would divide by zero below, so such a rectangle falls back to the
				// untransformed box of corners 0 and 2.
				if (res.Width == 0 || res.Height == 0)
				{
					// Optimization: rectangle is only a vertex
					return GetRotatableRectangleAndTransform(points, angleRad, true, out transform);
				}
				float mxx = (float)(points[1].X - points[0].X) / (float)res.Width;
				float myx = (float)(points[3].X - points[0].X) / (float)res.Height;
				float dx = points[0].X - mxx * (float)res.Left - myx * (float)res.Top;
				float mxy = (float)(points[1].Y - points[0].Y) / (float)res.Width;
				float myy = (float)(points[3].Y - points[0].Y) / (float)res.Height;
				float dy = points[0].Y - mxy * res.Left - myy * res.Top;
				// Matrix takes m11, m12, m21, m22, dx, dy, so x' = mxx*x + myx*y + dx and y' =
				// mxy*x + myy*y + dy.
				transform = new Matrix(mxx, mxy, myx, myy, dx, dy);
			}
			else
				transform = null;

			return res;
		}
		
		/// <summary>
		/// Float version of the same construction; the degenerate and forced cases likewise return
		/// the box of corners 0 and 2 with no matrix.
		/// </summary>
		protected static RectangleF GetRotatableRectangleAndTransform(PointF[] points, float angleRad, bool forceDisableTransform, out System.Drawing.Drawing2D.Matrix transform)
		{
			Debug.Assert(points != null, "points != null");
			Debug.Assert(points.Length == 4, "points.Length == 4");
			if (forceDisableTransform)
			{
				transform = null;
				return GetRectangleF(points[0].X, points[0].Y, points[2].X, points[2].Y);
			}
			RectangleF res = GetRotatableRectangleF(points, angleRad);
			if (Math.Abs(angleRad) > float.Epsilon)
			{
				if (res.Width == 0 || res.Height == 0)
				{
					// Optimization: rectangle is only a vertex
					return GetRotatableRectangleAndTransform(points, angleRad, true, out transform);
				}
				float mxx = (float)(points[1].X - points[0].X) / (float)res.Width;
				float myx = (float)(points[3].X - points[0].X) / (float)res.Height;
				float dx = points[0].X - mxx * res.Left - myx * res.Top;
				float mxy = (float)(points[1].Y - points[0].Y) / (float)res.Width;
				float myy = (float)(points[3].Y - points[0].Y) / (float)res.Height;
				float dy = points[0].Y - mxy * (float)res.Left - myy * (float)res.Top;
				transform = new Matrix(mxx, mxy, myx, myy, dx, dy);
			}
			else
				transform = null;

			return res;
		}

		/// <summary>
		/// Derives the angle from the corners itself before delegating.
		/// </summary>
		protected static Rectangle GetRotatableRectangleAndTransform(System.Drawing.Point[] points, bool forceDisableTransform, out System.Drawing.Drawing2D.Matrix transform)
		{
			float angleRad = GeometricUtils.CalculateAngleByPoints(points);
			return GetRotatableRectangleAndTransform(points, angleRad, forceDisableTransform, out transform);
		}
		
		
		#region Transformation

		/// <summary>
		/// Rotates the Graphics about the stored rectangle's top-left corner, converting radians to
		/// degrees: an angle of pi/2 becomes 90. The saver is told whether the transform changes;
		/// an angle of exactly 0 leaves the Graphics untouched.
		/// </summary>
		protected GraphicsContextStateSaver RotateTransform(System.Drawing.Graphics g, float angleRad)
		{
			GraphicsContextStateSaver result = new GraphicsContextStateSaver(g, angleRad != 0);
			if (angleRad != 0)	// optimization
			{
				Matrix m = g.Transform;
				m.RotateAt((float)(angleRad * 180f / System.Math.PI), new PointF(Rectangle.X, Rectangle.Y));
				g.Transform = m;
			}
			return result;
		}
		
		/// <summary>
		/// Matrix.Multiply prepends by default. The composed transform therefore sends a point
		/// through the inverse renderer mapping back to model space, then the local matrix, then
		/// the renderer mapping, and finally the existing Graphics transform. The rectangle is thus
		/// rotated in model coordinates even though it is drawn in renderer coordinates. A
		/// non-invertible renderer matrix skips the inverse step.
		/// </summary>
		protected GraphicsContextStateSaver Transform(System.Drawing.Graphics g, System.Drawing.Drawing2D.Matrix optRotationLocal, IVisualEditorRenderer rend)
		{
			GraphicsContextStateSaver result = new GraphicsContextStateSaver(g, optRotationLocal != null);
			if (optRotationLocal != null)
			{
				Matrix rendererMatrix;
				rendererMatrix = GetRendererMatrix(rend);
				
				Matrix graphicsMatrix = g.Transform;
				graphicsMatrix.Multiply(rendererMatrix);
				graphicsMatrix.Multiply(optRotationLocal);
				if (rendererMatrix.IsInvertible)
				{
					rendererMatrix.Invert();
					graphicsMatrix.Multiply(rendererMatrix);
				}

				g.Transform = graphicsMatrix;
			}
			return result;

		}

		/// <summary>
		/// Samples the renderer on the unit square at (1,1). Its top-left, top-right and
		/// bottom-left corners are transformed, and Matrix(Rectangle, PointF[]) builds the affine
		/// map that sends the square onto the three results. Renderers without
		/// ITransformingRenderer2 give the identity.
		/// </summary>
		private Matrix GetRendererMatrix(IVisualEditorRenderer rend)
		{
			ITransformingRenderer2 transRend = rend as ITransformingRenderer2;
			if (transRend == null)
			{
				return new Matrix();
			}
			else
			{
				Rectangle origRect = new Rectangle(1, 1, 1, 1);
				PointF[] origPoints = new[]{new PointF(origRect.Left, origRect.Top), new PointF(origRect.Right, origRect.Top), new PointF(origRect.Left, origRect.Bottom)};
				PointF[] newPoints = transRend.TransformPoints(origPoints);
				return new Matrix(origRect, newPoints);
			}
		}
		#endregion
		
		#region Point reader

		/// <summary>
		/// Reads four corners in order, each as an X short followed by a Y short.
		/// </summary>
		protected Point[] Read4PointRectangle(ReadHelper rh)
		{
			Debug.Assert(rh != null, "rh != null");
			Point[] points = new Point[4];
			for (int i = 0; i < 4; i++)
			{
				points[i].X = rh.ReadShort();
				points[i].Y = rh.ReadShort();
			}
			return points;
		}

		/// <summary>
		/// Same order as Read4PointRectangle, but with reals.
		/// </summary>
		protected PointF[] Read4PointFRectangle(ReadHelper rh)
		{
			Debug.Assert(rh != null, "rh != null");
			PointF[] points = new PointF[4];
			for (int i = 0; i < 4; i++)
			{
				points[i].X = rh.ReadReal();
				points[i].Y = rh.ReadReal();
			}
			return points;
		}

		/// <summary>
		/// Reads corners 0 and 2 and fills in 1 and 3 so the array has the four-point layout:
		/// (10,20) and (50,60) give corner 1 (50,20) and corner 3 (10,60).
		/// </summary>
		protected Point[] Read2PointRectangle(ReadHelper rh)
		{
			Debug.Assert(rh != null, "rh != null");
			Point[] points = new Point[4];
			points[0].X = rh.ReadShort();
			points[0].Y = rh.ReadShort();
			points[2].X = rh.ReadShort();
			points[2].Y = rh.ReadShort();
			points[1].X = points[2].X;
			points[1].Y = points[0].Y;
			points[3].X = points[0].X;
			points[3].Y = points[2].Y;
			return points;
		}

		/// <summary>
		/// Float version of Read2PointRectangle, with the same corner layout.
		/// </summary>
		protected PointF[] Read2PointFRectangle(ReadHelper rh)
		{
			Debug.Assert(rh != null, "rh != null");
			PointF[] points = new PointF[4];
			points[0].X = rh.ReadReal();
			points[0].Y = rh.ReadReal();
			points[2].X = rh.ReadReal();
			points[2].Y = rh.ReadReal();
			points[1].X = points[2].X;
			points[1].Y = points[0].Y;
			points[3].X = points[0].X;
			points[3].Y = points[2].Y;
			return points;
		}
		#endregion

		#endregion
		#region ToString
		/// <summary>
		/// Used as the tail of DrawRectCommand.ToString.
		/// </summary>
		public override string ToString()
		{
			return "Rectangle: " + this.m_Rect.ToString();
		}
		#endregion
	}
}
