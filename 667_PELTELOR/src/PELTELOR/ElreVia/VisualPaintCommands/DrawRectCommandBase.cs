/*
 * Holds the drawing logic shared by rectangle commands whose coordinates are stored either as
 * integers or as floats. Execute applies the optional rotation matrix and asks the subclass for
 * the rectangle in renderer coordinates. It then chooses a fill brush and dispatches on m_Type to
 * abstract draw methods, which each coordinate type implements. RectangleWrapperBase lets the int
 * and float subclasses pass their own rectangle type through this code. Shape lazily builds a
 * hit-test shape from the same type.
 */
using System;
using System.Security.Cryptography;
using System.Drawing;
using System.Drawing.Drawing2D;

using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualPaintCommands.Shapes;
using PELTELOR.ElreVia.VisualPaintCommands.Storage;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	public abstract class DrawRectCommandBase : RectangleCommandBase, IVisualPaintCommand2
	{
		#region Init
		protected DrawRectCommandBase()
		{
		}

		#endregion
		#region Rendering

		public override void Execute(System.Drawing.Graphics g, IVisualEditorRenderer rend)
		{
			using (Transform(g, _optTransform, rend))
			{
				// Fetched inside the using block so the rectangle is drawn under the transform set
				// by Transform.
				RectangleWrapperBase t = TransformedRectangleWrapper(rend);
				Brush brush = rend.VisuState.FillState;
				IVisuState3 state3 = rend.VisuState as IVisuState3;
				// A gradient replaces the plain fill only when the state implements IVisuState3,
				// holds a gradient and has it switched on. The gradient's rectangle is one unit
				// larger on every side, e.g. (10,10,20,20) becomes (9,9,22,22).
				if (state3 != null && state3.CurrentGradient != null && state3.bUseGradient)
				{
					RectangleWrapperBase rectIncreased = t.IncreasedCopy(1, 1);
					brush = CreateGradientBrush(state3.CurrentGradient, rectIncreased);
				}

				switch (this.m_Type)
				{
					case RectangleType.NormalRectangle:
						DrawRect(g, brush, rend.VisuState.LineState, t);
						break;

					case RectangleType.RoundRectangle:
						// When the state has no radius support, -1 tells CreateRoundRectPath to
						// choose its own radius.
						IVisuState6 state6 = rend.VisuState as IVisuState6;
						if (state6 != null)
							DrawRoundRect(g, brush, rend.VisuState.LineState, t, state6.RadiusStateX, state6.RadiusStateY);
						else
							DrawRoundRect(g, brush, rend.VisuState.LineState, t, -1, -1);
						break;

					case RectangleType.Ellipse:
						// An OverflowException from the ellipse call is swallowed, so that figure
						// is not drawn and the steps after the switch still run.
						try
						{
								DrawEllipse(g, brush, rend.VisuState.LineState, t);
						}
						catch (OverflowException)
						{
						}
						break;

					case RectangleType.LineFromBottomLeft:
						DrawLineFromBottomLeft(g, rend.VisuState.LineState, t);
						break;

					case RectangleType.LineFromTopLeft:
						DrawLineFromTopLeft(g, rend.VisuState.LineState, t);
						break;
				}
				// The gradient flag is cleared after each draw, so a following command fills with
				// the plain brush unless the flag is set again.
				if (state3 != null && state3.bUseGradient)
					state3.bUseGradient = false;
			}
		}

		#region Abstract rendering methods

		protected abstract GraphicsPath CreateRoundRectPath(RectangleWrapperBase rect, float penWidth, int xRadius, int yRadius);

		protected abstract void DrawRect(System.Drawing.Graphics g, System.Drawing.Brush b, System.Drawing.Pen p, RectangleWrapperBase rect);
		protected abstract void DrawEllipse(System.Drawing.Graphics g, System.Drawing.Brush b, System.Drawing.Pen p, RectangleWrapperBase rect);
		protected abstract void DrawLineFromBottomLeft(System.Drawing.Graphics g, System.Drawing.Pen p, RectangleWrapperBase rect);
		protected abstract void DrawLineFromTopLeft(System.Drawing.Graphics g, System.Drawing.Pen p, RectangleWrapperBase rect);
		#endregion

		protected abstract RectangleWrapperBase TransformedRectangleWrapper(IVisualEditorRenderer rend);

		protected abstract Brush CreateGradientBrush(IGradientInfo gradient, RectangleWrapperBase rect);
		#endregion

		/// <summary>
		/// Built on first access and kept in _shape. Rounded rectangles share the plain rectangle
		/// shape. Line types and unknown values give null, which is recomputed on every access.
		/// </summary>
		public IShape Shape
		{
			get
			{
				if (this._shape == null)
				{
					switch (m_Type)
					{
					case RectangleType.NormalRectangle:
					case RectangleType.RoundRectangle:
						this._shape = CreateRectShape();
						break;
					case RectangleType.Ellipse:
						this._shape = CreateEllipseShape();
						break;
					default:
						break;
					}
				}
				return this._shape;
			}
		}
		
		protected abstract IShape CreateRectShape();
		
		protected abstract IShape CreateEllipseShape();

		#region Variables
		/// <summary>
		/// Stored as ushort; values are cast straight from the file word and from the Type
		/// property.
		/// </summary>
		protected enum RectangleType : ushort // internal representation
		{
			NormalRectangle = 0,
			RoundRectangle,
			Ellipse,
			LineFromBottomLeft,
			LineFromTopLeft
		}
		
		protected RectangleType m_Type;
		protected float m_fAngleRad;
		protected Matrix _optTransform;
		protected IShape _shape;

		#endregion
		#region Storage
		[DefaultSerialization("DrawRectCommandType")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		protected ushort Type
		{
			get { return (ushort)this.m_Type; }
			set { this.m_Type = (RectangleType)value; }
		}

		[DefaultSerialization("DrawRectCommandAngle")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		protected float Angle
		{
			get { return this.m_fAngleRad; }
			// A NaN angle is replaced by 0 so that later rotation code never receives NaN.
			set
			{
				if (float.IsNaN(value))
				{
					value = 0;
				}
				this.m_fAngleRad = value;
			}
		}
		#endregion
		#region Helper

		#region Drawing helper

		/// <summary>
		/// The path is disposed after use; filling first keeps the outline on top.
		/// </summary>
		private void DrawRoundRect(System.Drawing.Graphics g, System.Drawing.Brush brush, System.Drawing.Pen pen, RectangleWrapperBase rect, int radiusX, int radiusY)
		{
			using (GraphicsPath path = CreateRoundRectPath(rect, pen.Width, radiusX, radiusY))
			{
				g.FillPath(brush, path);
				g.DrawPath(pen, path);
			}
		}
		#endregion

		#region To avoid generic code
		/// <summary>
		/// Both subclasses here return a new wrapper from IncreasedCopy and leave the original
		/// unchanged.
		/// </summary>
		protected abstract class RectangleWrapperBase
		{
			internal abstract RectangleWrapperBase IncreasedCopy(int x, int y);
		}
		#endregion
		
		#endregion
	}
}
