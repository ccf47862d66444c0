namespace Lanrovel.ParameterDialogs.Devicei900.Basic.MotorFeedback
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// Motor angle control class.
    /// </summary>
    public partial class MotorAngleControl : UserControl
    {
        /// <summary>
        /// Width of the circle pen.
        /// </summary>
        private const int ArcPenSize = 2;

        /// <summary>
        /// Vertical Distance.
        /// </summary>
        private const int VerticalOffset = 3;

        /// <summary>
        /// Horizontal Distance.
        /// </summary>
        private const int HorizontalOffset = 1;

        /// <summary>
        /// Decleration of a pen.
        /// </summary>
        private Pen arcPen = new Pen(Color.Black, ArcPenSize);

        /// <summary>
        /// Stores the angle.
        /// </summary>
        private int angle;

        /// <summary>
        /// Value if the lines are to be drawn.
        /// </summary>
        private bool showAngleLine = true;

        /// <summary>
        /// Line.
        /// </summary>
        private Pen linePen = new Pen(Color.Blue, VerticalOffset);

        /// <summary>
        /// Stores the middle Point.
        /// </summary>
        private PointF middlePoint;

        /// <summary>
        /// Stores the work space minimal.
        /// </summary>
        private int workspaceMin;

        /// <summary>
        /// Initializes a new instance of the <see cref="MotorAngleControl"/> class.
        /// </summary>
        public MotorAngleControl()
        {
            // InitializeComponent applies the resource sizes that the control and label sizes
            // below are read from.
            this.InitializeComponent();

            this.middlePoint = new Point(this.Width / 2, this.Height / 2);
            this.linePen.EndCap = LineCap.Round;

            // This is the initial diameter from the designer size. It omits the pen and offset
            // margins that SizeChanged later subtracts.
            var minHeight = this.Size.Height - this.labelTop.Size.Height - this.labelBottom.Size.Height;
            var minWidth = this.Size.Width - this.labelLeft.Size.Width - this.labelRight.Size.Width;

            this.workspaceMin = minHeight < minWidth ? minHeight : minWidth;
        }

        /// <summary>
        /// Gets or sets the angle.
        /// </summary>
        public int Angle
        {
            get
            {
                return this.angle;
            }

            set
            {
                // There is no range check, so 450 draws like 90. Invalidate makes Paint redraw
                // with the new value.
                this.angle = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets if lines are to be drawn.
        /// </summary>
        public bool ShowAngle
        {
            get
            {
                return this.showAngleLine;
            }

            set
            {
                this.showAngleLine = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets the point angle line.
        /// </summary>
        /// <param name="centreOfRectangle">The center of the rectangle.</param>
        /// <returns>Angle Point.</returns>
        private PointF GetLinePoint(Point centreOfRectangle)
        {
            // Set circle radius: so the long angle line may not be out of circle
            double radius = this.workspaceMin / 2 - ArcPenSize - 1;

            // Subtracting 90 puts 0° at the top. Since screen y grows downward, positive angles
            // turn clockwise. With workspaceMin 100 the radius is 100 / 2 - 2 - 1 = 47. Angle 90
            // then gives phi 0, an end point 47 px right of the centre.
            double phi = ((Convert.ToDouble(this.angle - 90) * 2 * Math.PI) / 360.0);

            // Rounding puts the line end on whole pixels. Math.Round rounds halves to the even
            // neighbour.
            double x = Math.Round(radius * Math.Cos(phi));
            double y = Math.Round(radius * Math.Sin(phi));
            return new PointF(centreOfRectangle.X + Convert.ToSingle(x), centreOfRectangle.Y + Convert.ToSingle(y));
        }

        /// <summary>
        /// Handles the Paint event of the MotorAngleControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
        private void MotorAngleControl_Paint(object sender, PaintEventArgs e)
        {
            // Negative angles are labelled counter-clockwise. For example, -90 gives phi -180°,
            // pointing left, where the label reads "-90°".
            if (this.angle >= 0)
            {
                this.labelTop.Text = "0°";
                this.labelRight.Text = "90°";
                this.labelBottom.Text = "180°";
                this.labelLeft.Text = "270°";
            }
            else
            {
                this.labelTop.Text = "0°";
                this.labelRight.Text = "-270°";
                this.labelBottom.Text = "-180°";
                this.labelLeft.Text = "-90°";
            }

            // Negative labels such as "-180°" are wider, so the bottom label moves further left.
            // This placement replaces the one set in SizeChanged.
            var offset = this.angle < 0 ? 15 : 12;
            this.labelBottom.Location = new Point((this.labelLeft.Size.Width + HorizontalOffset) + ((this.workspaceMin / 2) - offset), this.labelTop.Size.Height + (VerticalOffset * 2) + this.workspaceMin + HorizontalOffset);

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            var xPosition = this.labelLeft.Size.Width + HorizontalOffset;
            var yPosition = this.labelTop.Size.Height + VerticalOffset;
            // A square of side workspaceMin, placed to the right of the left label and below the
            // top label.
            var rectangle = new Rectangle(xPosition, yPosition, this.workspaceMin, this.workspaceMin);

            if (this.arcPen != null)
            {
                e.Graphics.DrawEllipse(this.arcPen, rectangle);
            }

            if (this.showAngleLine && this.linePen != null)
            {
                // Uses integer division, so with an odd width of 101 the centre lands at 50
                // instead of 50.5.
                var center = new Point(rectangle.Left + (rectangle.Width / 2), rectangle.Top + (rectangle.Height / 2));
                e.Graphics.DrawLine(this.linePen, center, this.GetLinePoint(center));
            }
        }

        /// <summary>
        /// Handles the SizeChanged event of the MotorAngleControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void MotorAngleControl_SizeChanged(object sender, EventArgs e)
        {
            // Recomputes the dial diameter as the smaller free extent, so the circle stays round.
            // It leaves room for the pen width and two vertical offsets.
            var minWidth = this.Size.Width - this.labelLeft.Size.Width - this.labelRight.Size.Width - ArcPenSize;
            var minHeight = this.Size.Height - this.labelTop.Size.Height - this.labelBottom.Size.Height - (VerticalOffset * 2);

            this.workspaceMin = minHeight < minWidth ? minHeight : minWidth;

            // The 6 px shift (ArcPenSize * 3) roughly centres each label on the circle's axis.
            this.labelLeft.Location = new Point(this.labelLeft.Location.X, this.labelTop.Size.Height + VerticalOffset + (this.workspaceMin / 2) - (ArcPenSize * 3));
            this.labelRight.Location = new Point((this.labelLeft.Size.Width + ArcPenSize) + this.workspaceMin + HorizontalOffset, this.labelTop.Size.Height + VerticalOffset + (this.workspaceMin / 2) - (ArcPenSize * 3));
            this.labelTop.Location = new Point((this.labelLeft.Size.Width + HorizontalOffset) + (this.workspaceMin / 2) - (ArcPenSize * 3), this.labelTop.Location.Y);
            this.labelBottom.Location = new Point((this.labelLeft.Size.Width + HorizontalOffset) + ((this.workspaceMin / 2) - (ArcPenSize * 2 * 3)), this.labelTop.Size.Height + (VerticalOffset * 2) + this.workspaceMin + HorizontalOffset);
            this.middlePoint = new Point((this.labelLeft.Size.Width + HorizontalOffset) + (this.workspaceMin / 2), this.labelTop.Size.Height + VerticalOffset + (this.workspaceMin / 2));
            this.Invalidate();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            this.arcPen.Dispose();
            this.linePen.Dispose();

            base.Dispose(disposing);
        }
    }
}
