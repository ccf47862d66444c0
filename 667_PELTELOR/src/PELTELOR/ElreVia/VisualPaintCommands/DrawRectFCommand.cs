/*
 * Float-coordinate counterpart of DrawRectCommand: the same figures are parsed and drawn, but the
 * corners are read as reals. The rectangle lives in the private RectangleF _rect instead of the
 * base class's integer Rectangle. Rendering maps _rect through the renderer with
 * TransformedRectangleF and hands it to the base Execute in a RectangleWrapperFloat. Hit-test
 * shapes and gradient brushes take integer rectangles, so for them _rect is rounded up or to the
 * nearest value.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualPaintCommands.Storage;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualPaintCommands.Shapes;


namespace PELTELOR.ElreVia.VisualPaintCommands
{
    [TypeGuid("{DCCB0B37-EC28-4266-9F66-C08022E822CA}")]
    [StorageVersion("3.5.9.0")]
    public class DrawRectFCommand : DrawRectCommandBase
    {
        #region Init
        /// <summary> Creates a DrawRectFCommand. </summary>
        public DrawRectFCommand()
        {
        }

        /// <summary> Parsing constructor. </summary>
        public DrawRectFCommand(ReadHelper rh, bool b2PointRectangle)
        {
            // Unchecked cast, as in the integer command; unknown values draw nothing.
            this.m_Type = (RectangleType)rh.ReadWord();
            PointF[] points = null;
            // Two opposite corners mean an axis-aligned rectangle with angle 0; four corners carry
            // a rotation derived from them.
            if (b2PointRectangle)
            {
                points = Read2PointFRectangle(rh);
                this.m_fAngleRad = 0;
            }
            else
            {
                points = Read4PointFRectangle(rh);
                this.m_fAngleRad = GeometricUtils.CalculateAngleByPoints(points);
            }

            // Line types turn the transform off so the line follows the diagonal of the box
            // spanned by corners 0 and 2. _rect is readonly, and this is the only place the code
            // assigns it.
            _rect = RectangleCommandBase.GetRotatableRectangleAndTransform(points, m_fAngleRad, this.m_Type == RectangleType.LineFromBottomLeft || this.m_Type == RectangleType.LineFromTopLeft, out _optTransform);
        }
        #endregion
        #region Intersection
        /// <summary>
        /// Rectangle.Ceiling rounds each of X, Y, width and height up: (1.2, 2.5, 3.1, 4.0) gives
        /// (2, 3, 4, 4).
        /// </summary>
        protected override IShape CreateEllipseShape()
        {
            return new EllipseShape(Rectangle.Ceiling(_rect));
        }
        #endregion

        #region Drawing

        private readonly RectangleF _rect;

        protected override Brush CreateGradientBrush(IGradientInfo gradient, DrawRectCommandBase.RectangleWrapperBase rect)
        {
            RectangleWrapperFloat r = rect as RectangleWrapperFloat;
            Debug.Assert(r != null, "r != null");

            // The gradient call takes an integer rectangle, so the enlarged float rectangle is
            // rounded to the nearest integers.
            return gradient.CreateGradientBrush(Rectangle.Round(r.Rect));
        }

        protected override IShape CreateRectShape()
        {
            return new RectangleShape(Rectangle.Ceiling(_rect));
        }

        /// <summary>
        /// Without radii from the visual state, the radius is an eighth of the shorter side and at
        /// least 1: 20 by 12 gives 1.5, and 4 by 6 gives 0.5 and so 1. Otherwise iRadiusX is the
        /// radius and iRadiusY is only checked.
        /// </summary>
        protected override GraphicsPath CreateRoundRectPath(DrawRectCommandBase.RectangleWrapperBase rect, float penWidth, int iRadiusX, int iRadiusY)
        {
	        RectangleWrapperFloat r = rect as RectangleWrapperFloat;
	        Debug.Assert(r != null, "r != null");

			float cur = 0;
			float min = Math.Min(r.Rect.Width, r.Rect.Height);
			if (iRadiusX <= -1 || iRadiusY <= -1) //no value passed from visu
				cur = Math.Max(1, min / 8);
			else
				cur = iRadiusX;

			return RoundedRectangle.Create(r.Rect, cur, penWidth);
        }

        protected override void DrawEllipse(Graphics g, Brush b, Pen p, DrawRectCommandBase.RectangleWrapperBase rect)
        {
            RectangleWrapperFloat r = rect as RectangleWrapperFloat;
            Debug.Assert(r != null, "r != null");
            g.FillEllipse(b, r.Rect);
            g.DrawEllipse(p, r.Rect);
        }

        protected override void DrawLineFromBottomLeft(Graphics g, Pen p, DrawRectCommandBase.RectangleWrapperBase rect)
        {
            RectangleWrapperFloat r = rect as RectangleWrapperFloat;
            Debug.Assert(r != null, "r != null");
            g.DrawLine(p, new PointF(r.Rect.Left, r.Rect.Bottom), new PointF(r.Rect.Right, r.Rect.Top));
        }

        protected override void DrawLineFromTopLeft(Graphics g, Pen p, DrawRectCommandBase.RectangleWrapperBase rect)
        {
            RectangleWrapperFloat r = rect as RectangleWrapperFloat;
            Debug.Assert(r != null, "r != null");
            g.DrawLine(p, new PointF(r.Rect.Left, r.Rect.Top), new PointF(r.Rect.Right, r.Rect.Bottom));
        }

        /// <summary>
        /// The outline uses the DrawRectangle overload with separate float values; the fill comes
        /// first so the pen stays on top.
        /// </summary>
        protected override void DrawRect(Graphics g, Brush b, Pen p, DrawRectCommandBase.RectangleWrapperBase rect)
        {
            RectangleWrapperFloat r = rect as RectangleWrapperFloat;
            Debug.Assert(r != null, "r != null");
            g.FillRectangle(b, r.Rect);
            g.DrawRectangle(p, r.Rect.X, r.Rect.Y, r.Rect.Width, r.Rect.Height);
        }

        /// <summary>
        /// Uses _rect, not the base Rectangle, which this class does not set.
        /// </summary>
        protected override RectangleWrapperBase TransformedRectangleWrapper(IVisualEditorRenderer rend)
        {
            return new RectangleWrapperFloat(TransformedRectangleF(rend, _rect));
        }
        #endregion
        #region To avoid generic code
        private class RectangleWrapperFloat : RectangleWrapperBase
        {
            internal readonly RectangleF Rect;

            internal RectangleWrapperFloat(RectangleF r)
            {
                this.Rect = r;
            }

            /// <summary>
            /// Same growth as the integer wrapper, kept in floats: (9.5, 9.5, 20, 20) grown by 1,1
            /// becomes (8.5, 8.5, 22, 22).
            /// </summary>
            internal override DrawRectCommandBase.RectangleWrapperBase IncreasedCopy(int x, int y)
            {
                return new RectangleWrapperFloat(new RectangleF(Rect.X - x, Rect.Y - y, Rect.Width + 2 * x, Rect.Height + 2 * y) );
            }
        }
        #endregion

        /// <summary>
        /// Prints _rect itself instead of the base text, since this class keeps its rectangle in
        /// _rect.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("DrawRectFCommand:\r\n\tType: {0}, Angle: {1}\r\n\t{2}", m_Type, m_fAngleRad, _rect.ToString());
            return sb.ToString();
        }
    }
}
