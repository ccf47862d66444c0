/*
 * Draws one rectangle-based figure (plain rectangle, rounded rectangle, ellipse or diagonal line)
 * using integer coordinates. The parsing constructor reads a type word and then either four
 * corners or two opposite corners. The base class turns these into an axis-aligned Rectangle plus
 * an optional rotation matrix. The inherited Execute picks the figure from the type and calls the
 * overrides here, each of which unwraps the integer rectangle carried in RectangleWrapperInt.
 * Hit-test shapes are built from the same stored Rectangle.
 */
using System;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualPaintCommands.Shapes;
using PELTELOR.ElreVia.VisualPaintCommands.Storage;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
    [TypeGuid("{6409A2E3-BAC0-4E18-AB3D-49AEAAD4B5E2}")]
    [StorageVersion("3.3.0.0")]
    public class DrawRectCommand : DrawRectCommandBase
    {
        #region Init
        /// <summary> Creates a DrawRectCommand. </summary>
        public DrawRectCommand()
        {
        }

        /// <summary> Parsing constructor. </summary>
        public DrawRectCommand(ReadHelper rh, bool b2PointRectangle)
        {
            // The type word is cast without a range check; a value outside the enum draws nothing
            // in Execute and yields no shape.
            this.m_Type = (RectangleType)rh.ReadWord();
            Point[] points = null;
            // Four-point data may describe a rotated rectangle, so the angle is derived from the
            // corners; two-point data is axis-aligned, so the angle is zero.
            if (!b2PointRectangle)
            {
                points = Read4PointRectangle(rh);
                this.m_fAngleRad = GeometricUtils.CalculateAngleByPoints(points);
            }
            else
            {
                points = Read2PointRectangle(rh);
                this.m_fAngleRad = 0;
            }

            // Line types force the transform off. The rectangle is then the box spanned by corners
            // 0 and 2, and _optTransform is null, so the line runs along that box's diagonal
            // whatever the stored angle.
            this.Rectangle = RectangleCommandBase.GetRotatableRectangleAndTransform(points, m_fAngleRad, this.m_Type == RectangleType.LineFromBottomLeft || this.m_Type == RectangleType.LineFromTopLeft, out _optTransform);
        }
        #endregion
        #region Shape

        protected override IShape CreateRectShape()
        {
            return new RectangleShape(Rectangle);
        }

        protected override IShape CreateEllipseShape()
        {
            return new EllipseShape(Rectangle);
        }

        #endregion
        #region Drawing

        /// <summary>
        /// Without radii from the visual state (either value -1 or lower), the radius is an eighth
        /// of the shorter side and at least 1: a 40x100 rectangle gives 5, and a 6x20 one gives 0
        /// and so 1. Otherwise iRadiusX is the radius; iRadiusY matters only for that test.
        /// </summary>
        protected override GraphicsPath CreateRoundRectPath(DrawRectCommandBase.RectangleWrapperBase rect, float penWidth, int iRadiusX, int iRadiusY)
        {
            RectangleWrapperInt r = rect as RectangleWrapperInt;
            Debug.Assert(r != null, "r != null");

            int cur = 0;
            int min = Math.Min(r.Rect.Width, r.Rect.Height);
            if (iRadiusX <= -1 || iRadiusY <= -1) //no value passed from visu
                cur = Math.Max(1, min / 8);
            else
                cur = iRadiusX;

            return RoundedRectangle.Create(r.Rect, cur, penWidth);
        }

        protected override DrawRectCommandBase.RectangleWrapperBase TransformedRectangleWrapper(IVisualEditorRenderer rend)
        {
            return new RectangleWrapperInt(TransformedRectangle(rend));
        }

        protected override Brush CreateGradientBrush(IGradientInfo gradient, DrawRectCommandBase.RectangleWrapperBase rect)
        {
            RectangleWrapperInt r = rect as RectangleWrapperInt;
            Debug.Assert(r != null, "r != null");

            return gradient.CreateGradientBrush(r.Rect);
        }

        /// <summary>
        /// The fill comes before the outline so the pen is drawn over the brush.
        /// </summary>
        protected override void DrawRect(Graphics g, Brush b, Pen p, DrawRectCommandBase.RectangleWrapperBase rect)
        {
            RectangleWrapperInt r = rect as RectangleWrapperInt;
            Debug.Assert(r != null, "r != null");
            g.FillRectangle(b, r.Rect);
            g.DrawRectangle(p, r.Rect);
        }

        protected override void DrawEllipse(Graphics g, Brush b, Pen p, DrawRectCommandBase.RectangleWrapperBase rect)
        {
            RectangleWrapperInt r = rect as RectangleWrapperInt;
            Debug.Assert(r != null, "r != null");
            g.FillEllipse(b, r.Rect);
            g.DrawEllipse(p, r.Rect);
        }

        /// <summary>
        /// Runs from the top-left to the bottom-right corner; DrawLineFromBottomLeft below uses the
        /// other diagonal.
        /// </summary>
        protected override void DrawLineFromTopLeft(Graphics g, Pen p, DrawRectCommandBase.RectangleWrapperBase rect)
        {
            RectangleWrapperInt r = rect as RectangleWrapperInt;
            Debug.Assert(r != null, "r != null");
            g.DrawLine(p, new Point(r.Rect.Left, r.Rect.Top), new Point(r.Rect.Right, r.Rect.Bottom));
        }

        protected override void DrawLineFromBottomLeft(Graphics g, Pen p, DrawRectCommandBase.RectangleWrapperBase rect)
        {
            RectangleWrapperInt r = rect as RectangleWrapperInt;
            Debug.Assert(r != null, "r != null");
            g.DrawLine(p, new Point(r.Rect.Left, r.Rect.Bottom), new Point(r.Rect.Right, r.Rect.Top));
        }
        #endregion
        #region To avoid generic code
        /// <summary>
        /// Carries the integer rectangle through the base class, which handles only
        /// RectangleWrapperBase.
        /// </summary>
        private class RectangleWrapperInt : RectangleWrapperBase
        {
            internal readonly Rectangle Rect;

            internal RectangleWrapperInt(Rectangle r)
            {
                this.Rect = r;
            }

            /// <summary>
            /// Grows the rectangle by x on the left and right and by y on the top and bottom:
            /// (10,10,20,20) grown by 1,1 becomes (9,9,22,22).
            /// </summary>
            internal override DrawRectCommandBase.RectangleWrapperBase IncreasedCopy(int x, int y)
            {
                return new RectangleWrapperInt(new Rectangle(Rect.X - x, Rect.Y - y, Rect.Width + 2 * x, Rect.Height + 2 * y));
            }
        }
        #endregion
        #region ToString
        /// <summary>
        /// Lists the type, the angle in radians and the base rectangle text.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("DrawRectCommand:\r\n\tType: {0}, Angle: {1}\r\n\t{2}", m_Type, m_fAngleRad, base.ToString());
            return sb.ToString();
        }
        #endregion
    }

}
