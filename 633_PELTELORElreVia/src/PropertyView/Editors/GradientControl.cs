/*
 * Paints a preview of a gradient, described by a GradientView, into a rectangle of the control.
 * Initialize or UpdateGradientData store the gradient, and SetSize changes the rectangle, which is
 * 330 by 160 at the origin until then; none of them repaints. Each Paint event calls
 * PaintGradient, which builds a linear, radial or axial brush from the stored gradient, draws the
 * background image and fills the rectangle over it. Wherever a second color is needed, Color_2 is
 * used when UseTwoColors is 0, and Color_Brightness otherwise.
 */
namespace PELTELOR.ElreVia.PropertyView.Editors
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Core.Components;

    [TypeGuidAttribute("{2760E4CB-FB2D-4487-924C-A24B641EE412}")]
    public class GradientControl : UserControl, IGradientControl2
    {
        private IContainer components;
        /// <summary>
        /// Brush built by the latest PaintGradient call; it is replaced on every paint and used for
        /// the final fill.
        /// </summary>
        private Brush gradientBrush;
        /// <summary>
        /// Gradient description read on every paint; Initialize or UpdateGradientData must set it
        /// before the first paint.
        /// </summary>
        private GradientView _gradient;
        /// <summary>
        /// Area that is filled; it is also the base for the radial center point and for the radius
        /// that reaches its farthest corner.
        /// </summary>
        private Rectangle rect;

        /// <summary>
        /// The rectangle starts at the origin with 330 by 160 pixels until SetSize replaces its
        /// size.
        /// </summary>
        public GradientControl()
        {
            InitializeComponent();
            this.rect.Y = 0;
            this.rect.X = 0;
            this.rect.Width = 330;
            this.rect.Height = 160;
        }

        /// <summary>
        /// Only stores the gradient; the preview changes on the next Paint event or PaintGradient
        /// call.
        /// </summary>
        public void Initialize(GradientView gradient)
        {
            this._gradient = gradient;
        }

        /// <summary>
        /// Same effect as Initialize: replaces the stored gradient without repainting.
        /// </summary>
        public void UpdateGradientData(GradientView gradient)
        {
            this._gradient = gradient;
        }

        /// <summary>
        /// Changes only the size; the location stays at the origin set by the constructor.
        /// </summary>
        public void SetSize(Size rectSize)
        {
            this.rect.Size = rectSize;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Methods
        /// <summary>
        /// Besides applying layout resources, this subscribes GradientControl_Paint to Paint, which
        /// is what drives PaintGradient on every repaint.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(GradientControl));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Name = "GradientControl";
            this.Paint += new PaintEventHandler(this.GradientControl_Paint);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The event's own Graphics is not used; PaintGradient draws through a Graphics it creates
        /// itself.
        /// </summary>
        private void GradientControl_Paint(object sender, PaintEventArgs e)
        {
            PaintGradient();
        }

        public void PaintGradient()
        {
            // Design-time rendering stops here, before the stored gradient is read.
            if (this.DesignMode)
                return;

            // One pixel larger on each side, e.g. 330x160 at (0,0) becomes 332x162 at (-1,-1); the
            // linear brushes span this, so their start and end lie just outside the filled area.
            Rectangle rect_inc = new Rectangle(rect.X - 1, rect.Y - 1, rect.Width + 2, rect.Height + 2);

            if (_gradient.GradientType.Equals(GradientLookType.linear))
            {
                // Linear: runs from Color_1 to the second color along Angle.
                if (_gradient.UseTwoColors == 0)
                    gradientBrush = new LinearGradientBrush(rect_inc,
                        Utilities.GetColorOrNamedColor(_gradient.Color_1),
                        Utilities.GetColorOrNamedColor(_gradient.Color_2),
                        _gradient.Angle);
                else
                    gradientBrush = new LinearGradientBrush(rect_inc,
                        Utilities.GetColorOrNamedColor(_gradient.Color_1),
                        Utilities.GetColorOrNamedColor(_gradient.Color_Brightness),
                        _gradient.Angle);

            }
            else if (_gradient.GradientType.Equals(GradientLookType.radial))
            {
                GraphicsPath path = new GraphicsPath();

                // arithmetic center point
                PointF centerPt = new PointF();
                // Center is given in percent of the rectangle: a width of 330 and a Center.X of 50
                // give 0 + 3.3 * 50 = 165.
                centerPt.X = rect.X + (rect.Width / 100f) * _gradient.Center.X;
                centerPt.Y = rect.Y + (rect.Height / 100f) * _gradient.Center.Y;

                // longest distance from the center point to a corner
                float maxDistance = (float) GetLongestDistanceToCorner(rect, centerPt);

                // A circle of that radius around the center reaches every corner, so the path
                // brush covers the whole rectangle; with center (165, 80) in 330x160, each corner
                // is sqrt(165² + 80²) ≈ 183.4 away.
                RectangleF rect_radial = RectangleF.FromLTRB(
                    centerPt.X - maxDistance, centerPt.Y - maxDistance,
                    centerPt.X + maxDistance, centerPt.Y + maxDistance);
                path.AddEllipse(rect_radial);

                PathGradientBrush pthGrBrush = new PathGradientBrush(path);

                pthGrBrush.CenterColor = Utilities.GetColorOrNamedColor(_gradient.Color_1);
                pthGrBrush.CenterPoint = centerPt;

                // For a path brush, blend position 0 is the ellipse edge and 1 is the center, so
                // the second color lies outside and Color_1 in the middle, matching CenterColor.
                ColorBlend colBlend = new ColorBlend(2);
                if (_gradient.UseTwoColors == 0)
                {
                    colBlend.Colors.SetValue(Utilities.GetColorOrNamedColor(_gradient.Color_2), 0);
                    colBlend.Colors.SetValue(Utilities.GetColorOrNamedColor(_gradient.Color_1), 1);
                }
                else
                {
                    colBlend.Colors.SetValue(Utilities.GetColorOrNamedColor(_gradient.Color_Brightness), 0);
                    colBlend.Colors.SetValue(Utilities.GetColorOrNamedColor(_gradient.Color_1), 1);
                }
                colBlend.Positions.SetValue(0, 0);
                colBlend.Positions.SetValue(1F, 1);

                pthGrBrush.InterpolationColors = colBlend;

                gradientBrush = pthGrBrush;
            }
            else if (_gradient.GradientType.Equals(GradientLookType.axial))
            {
                // Axial: four stops, with Color_1 at 0 and 1 and the second color at 0.45 and
                // 0.55, so the color runs Color_1, second color, Color_1 across the angle, with a
                // narrow band of the second color in the middle.
                ColorBlend colBlend = new ColorBlend(4);

                // Setting the colors. This is a bipolar (several color) interpolation
                if (_gradient.UseTwoColors == 0)
                {
                    colBlend.Colors.SetValue(Utilities.GetColorOrNamedColor(_gradient.Color_1), 0);
                    colBlend.Colors.SetValue(Utilities.GetColorOrNamedColor(_gradient.Color_1), 3);
                    colBlend.Colors.SetValue(Utilities.GetColorOrNamedColor(_gradient.Color_2), 1);
                    colBlend.Colors.SetValue(Utilities.GetColorOrNamedColor(_gradient.Color_2), 2);
                }
                else
                {
                    colBlend.Colors.SetValue(Utilities.GetColorOrNamedColor(_gradient.Color_1), 0);
                    colBlend.Colors.SetValue(Utilities.GetColorOrNamedColor(_gradient.Color_1), 3);
                    colBlend.Colors.SetValue(Utilities.GetColorOrNamedColor(_gradient.Color_Brightness), 1);
                    colBlend.Colors.SetValue(Utilities.GetColorOrNamedColor(_gradient.Color_Brightness), 2);
                }
                // Setting Start- und Endscale (between 0 and 1)
                //   start and end are speacial, they are the only point which are double-defined (twice in the interpolation color array as first and last point)
                // the other two points are located
                // inbetween so the scale goes (from 0 to 1):    Start - point1 - point2 - End
                colBlend.Positions.SetValue(0, 0);
                colBlend.Positions.SetValue(0.45F, 1);         // points which are inbetween should only be afected by brightness, so they are located as near as possible to the other color (to avoid transition)
                colBlend.Positions.SetValue(0.55F, 2);
                colBlend.Positions.SetValue(1F, 3);

                // InterpolationColors replaces the two colors given to the constructor, so the
                // blend above decides what is drawn; the two branches differ only in those
                // constructor colors.
                if (_gradient.UseTwoColors == 0)
                {
                    gradientBrush = new LinearGradientBrush(rect_inc, Utilities.GetColorOrNamedColor(_gradient.Color_1), Utilities.GetColorOrNamedColor(_gradient.Color_2), _gradient.Angle);
                    ((LinearGradientBrush) gradientBrush).InterpolationColors = colBlend;
                }
                else
                {
                    gradientBrush = new LinearGradientBrush(rect_inc, Utilities.GetColorOrNamedColor(_gradient.Color_1), Utilities.GetColorOrNamedColor(_gradient.Color_Brightness), _gradient.Angle);
                    ((LinearGradientBrush) gradientBrush).InterpolationColors = colBlend;
                }
            }
            // The background image is drawn first and the gradient filled over it, so colors with
            // alpha below 255 let the image show through.
            using (Graphics g = this.CreateGraphics())
            {
                g.DrawImage(BackgroundImage, rect);
                g.FillRectangle(gradientBrush, rect);
            }
        }

        /// <summary>
        /// Computes the longest distance from a point to a corner of a rectangle.
        /// </summary>
        /// <param name="r">Rectangle.</param>
        /// <param name="center">Point where the distance to its corners are computed.</param>
        private static double GetLongestDistanceToCorner(Rectangle r, PointF center)
        {
            // Squared distances to all four corners; the square root is taken once, of the
            // largest.
            double[] centerSquarePt = new double[4];

            centerSquarePt[0] = DistanceSquare(r.Location, center);
            centerSquarePt[1] = DistanceSquare(new Point(r.Right, r.Top), center);
            centerSquarePt[2] = DistanceSquare(new Point(r.Right, r.Bottom), center);
            centerSquarePt[3] = DistanceSquare(new Point(r.Left, r.Bottom), center);

            return System.Math.Sqrt(System.Math.Max(centerSquarePt[0], System.Math.Max(centerSquarePt[1], System.Math.Max(centerSquarePt[2], centerSquarePt[3]))));
        }

        /// <summary>
        /// Squared Euclidean distance between an integer point and a float point.
        /// </summary>
        private static double DistanceSquare(Point pt1, PointF pt2)
        {
            return (pt1.X - pt2.X) * (pt1.X - pt2.X) + (pt1.Y - pt2.Y) * (pt1.Y - pt2.Y);
        }
        #endregion           
    }
}
