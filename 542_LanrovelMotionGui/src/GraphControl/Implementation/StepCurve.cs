/*
 * Defines a graph object that draws a step shape: a vertical leg at the start X and another at the
 * end X, each running from NumericConstants.GetFloat(5) to yPoint, joined by a horizontal segment
 * at yPoint. It can also draw a clock mark and direction arrows. SetInternalPoints keeps only the
 * first and last input points and then calls UpdateClippingArea. CalculateArea rebuilds the shared
 * GraphicsPath from those two points and sets Bound and Region from it. Draw strokes that path and
 * reads its second and third points for the decorations, Search rebuilds the same geometry for hit
 * testing, and Dispose releases the path, both pens and NativeTransform.
 */
namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using Contracts;
    using NLog;

    /// <summary>
    /// Graphic object that draws a step-shaped curve
    /// </summary>
    internal sealed class StepCurve : GraphicalObject, ITimeBasedSettings
    {
        /// <summary>
        /// Start point of the curve.
        /// </summary>
        private PointF startPoint;

        /// <summary>
        /// End point of the curve
        /// </summary>
        private PointF endPoint;

        /// <summary>
        /// Logarithmic curve
        /// </summary>
        private GraphicsPath LogarithmicCurve;

        /// <summary>
        /// Pen for curve
        /// </summary>
        private Pen curvePen;

        /// <summary>
        /// Pen for outline
        /// </summary>
        private Pen outlinePen;

        /// <summary>
        /// Debug logger for debug
        /// </summary>
        private Logger debugLogger;

        /// <summary>
        /// When true, Draw adds the clock mark near the path's second point, provided the path is
        /// not empty.
        /// </summary>
        private bool isTimeBased;
        /// <summary>
        /// Selects which arrows Draw paints: Backward puts one at the path's second point, Forward
        /// one at its third point, and All draws both.
        /// </summary>
        private PropertyControl.WorkingDirection workingDirection;
        /// <summary>
        /// Y of the horizontal segment; CalculateArea and Search both build their geometry with it,
        /// so the two stay aligned.
        /// </summary>
        private readonly float yPoint = NumericConstants.GetFloat(1);

        /// <summary>
        /// Creates the curve
        /// </summary>
        public StepCurve(UniqueId id, IScale xScale, IScale yScale)
            : base(id, xScale, yScale)
        {
            // The path starts empty, and Draw's PointCount checks skip the decorations until
            // CalculateArea fills it.
            LogarithmicCurve = new GraphicsPath();
            // With the boundary clip type, CalculateArea uses the inflated rectangle as the region
            // rather than a widened outline.
            ClipAreaType = ClipAreaType.ClipAreaBoundary;
            // The curve pen takes its color from ForeColor once, here.
            curvePen = new Pen(ForeColor, NumericConstants.GetFloat(15));
            // The outline pen is used only as the hit-test band in Search: its width sets the
            // tolerance, and its transparent color plays no part in the test.
            outlinePen = new Pen(Color.Transparent, NumericConstants.GetFloat(18));
            debugLogger = LogManager.GetCurrentClassLogger(typeof(Logger));
        }

        /// <summary>
        /// Checks whether this curve is time based
        /// </summary>
        public bool IsTimeBased
        {
            get
            {
                return isTimeBased;
            }
            set
            {
                isTimeBased = value;
            }
        }

        /// <summary>
        /// Checks and sets the direction of the arrows on a curve
        /// </summary>
        public PropertyControl.WorkingDirection WorkingDirection
        {
            get
            {
                return workingDirection;
            }
            set
            {
                workingDirection = value;
            }
        }

        #region IStartEndPoints Members

        /// <summary>
        /// Start Point
        /// </summary>
        public PointF StartPoint
        {
            // Only SetInternalPoints assigns this value.
            get
            {
                return startPoint;
            }
        }

        /// <summary>
        /// End-Point
        /// </summary>
        public PointF EndPoint
        {
            get
            {
                return endPoint;
            }
        }

        #endregion

        /// <summary>
        /// External Coordinate
        /// </summary>
        public override RectangleF ExactBound
        {
            get
            {
                // These are the raw path bounds, without the inflation that CalculateArea applies
                // to Bound. When the start and end points coincide, the path has been reset and
                // not refilled, so this is not the small rectangle used as Bound in that case.
                return LogarithmicCurve.GetBounds();
            }
        }

        #region Overloaded Methods

        /// <summary>
        /// Function sets the internal coordinates.
        /// </summary>
        public override void SetInternalPoints(PointF[] points)
        {
            // A null array is ignored and the old points are kept. Otherwise only the first and
            // last elements are read and any middle points are dropped. A one-element array makes
            // start and end equal, which leads to the identical-points case in CalculateArea.
            if (points != null)
            {
                startPoint = points[0];
                endPoint = points[points.Length - 1];
                // This runs only after both points are stored, so whatever it computes sees the
                // new pair.
                UpdateClippingArea();
            }
        }

        /// <summary>
        /// Function generates area for polyline, including external and internal frontier.
        /// </summary>
        protected override void CalculateArea()
        {
            // The path is cleared first. In the identical-points branch it stays empty, so Draw
            // paints nothing and skips the arrows and clock.
            LogarithmicCurve.Reset();
            Region er;
            RectangleF boundaries;

            // Turns BoundaryInflationFactor, given in screen units, into paper units separately
            // for each axis so the margin looks the same on screen in X and Y.
            var indentFactorX = BoundaryInflationFactor * NativeTransform.HorizontalScreenToPaperFactor;
            var indentFactorY = BoundaryInflationFactor * NativeTransform.VerticalScreenToPaperFactor;

            if (hasIdenticalPoints)
            {
                // With no step to draw, a small rectangle anchored just up-left of the start point
                // stands in as the bounds, so the object still has an area.
                boundaries = new RectangleF(startPoint.X - indentFactorX, startPoint.Y - indentFactorY, indentFactorX * NumericConstants.GetFloat(7), indentFactorY * NumericConstants.GetFloat(7));
                debugLogger.Debug("Display the curve; curve will be built incorrectly because points are the same");
            }
            else
            {
                // The segment order matters: Draw reads PathPoints[1] and PathPoints[2] for the
                // clock and the arrows, and Search builds its hit path in the same order.
                LogarithmicCurve.AddLine(startPoint.X, NumericConstants.GetFloat(5), startPoint.X, yPoint);
                LogarithmicCurve.AddLine(startPoint.X, yPoint, endPoint.X, yPoint);
                LogarithmicCurve.AddLine(endPoint.X, NumericConstants.GetFloat(5), endPoint.X, yPoint);

                boundaries = LogarithmicCurve.GetBounds();
                // Example: path bounds of X 10..50 and Y 1..5 with indent factors 2 and 3 become X
                // 8..52 and Y -2..8.
                boundaries.Inflate(indentFactorX, indentFactorY);

                Bound = boundaries;
            }

            // In outline mode the region follows the widened stroke instead of a rectangle, and it
            // is transformed by NativeTransform, which the rectangle branch does not do.
            if (ClipAreaType == ClipAreaType.ClipAreaOutline)
            {
                //We make an outline, inflating the curve
                using (var p = new Pen(Color.Transparent, BoundaryInflationFactor))
                {
                    GraphicsPath path = LogarithmicCurve.Clone() as GraphicsPath;
                    path.Widen(p);
                    er = new Region(path);
                    NativeTransform.TransformRegion(er);
                }
            }
            else
            {
                // This uses the boundaries computed above for the current points.
                er = new Region(boundaries);
            }

            Bound = boundaries;
            Region = er;
        }

        /// <summary>
        /// Resourses free
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The Disposed flag makes repeated calls do nothing.
            if (!Disposed)
            {
                if (disposing)
                {
                    LogarithmicCurve.Dispose();
                    curvePen.Dispose();
                    outlinePen.Dispose();
                    // NativeTransform is disposed along with this object's own resources.
                    NativeTransform.Dispose();
                }
                // After this the path is null, so ExactBound, Draw, Search and CalculateArea must
                // not run on a disposed curve.
                LogarithmicCurve = null;
                Disposed = true;
            }
        }

        /// <summary>
        /// Function draws a curve into a graphic contexts Graphics
        /// </summary>
        public override void Draw(Graphics graphics, ICoordinateEncoder encoder, bool applyTransform, bool drawSelection, bool drawHighlight)
        {
            // The base drawing runs first, so the step is painted on top of whatever it draws.
            base.Draw(graphics, encoder, applyTransform, drawSelection, drawHighlight);
            if (applyTransform)
            {
                NativeTransform.ApplyToGraphics(graphics);
            }
            try
            {
                // DrawPath sits inside try/finally so the transform is reset even if drawing
                // throws. ResetTransform sets the identity transform; it does not restore any
                // earlier transform.
                graphics.DrawPath(curvePen, LogarithmicCurve);
            }
            finally
            {
                if (applyTransform)
                {
                    graphics.ResetTransform();
                }
            }
            // The clock and arrows are drawn after the reset, using points that
            // ConvertRealToScreen has already put into screen space.
            Pen clockPen = new Pen(ClockColor, NumericConstants.GetFloat(15));

            // The clock is placed relative to the path's second point, shifted by
            // NumericConstants.GetFloat(7) along both axes, with the square's top-left corner at
            // that point.
            if (IsTimeBased && LogarithmicCurve.PointCount > 0)
            {
                //Draw clocks
                PointF clockPoint = NativeTransform.ConvertRealToScreen(LogarithmicCurve.PathPoints[1]);
                clockPoint = new PointF(clockPoint.X + NumericConstants.GetFloat(7), clockPoint.Y + NumericConstants.GetFloat(7));
                int st = NumericConstants.GetInt(18);
                const int strokeLength = 3;

                // The circle is inscribed in an st by st square. Because st is an int, st / 2 uses
                // integer division, so for st = 11 the centre offset is 5.
                RectangleF clockRect = new RectangleF(clockPoint, new SizeF(st, st));
                graphics.DrawEllipse(clockPen, clockRect);

                var pointX = clockPoint.X;
                var pointY = clockPoint.Y;

                var p1 = new PointF();
                var p2 = new PointF();

                // Example with clockPoint (100, 50) and st = 20: a tick from (110, 70) up to (110,
                // 67) at the bottom, a tick from (100, 60) to (103, 60) on the left, a hand from
                // (110, 50) down to the centre (110, 60), and a hand from (120, 60) to the centre.
                p1 = new PointF(pointX + st / 2, pointY + st);
                p2 = new PointF(pointX + st / 2, (pointY + st) - strokeLength);
                graphics.DrawLine(clockPen, p1, p2);

                p1 = new PointF(pointX, pointY + st / 2);
                p2 = new PointF(pointX + strokeLength, pointY + st / 2);
                graphics.DrawLine(clockPen, p1, p2);

                p1 = new PointF(pointX + st / 2, pointY);
                p2 = new PointF(pointX + st / 2, pointY + st / 2);
                graphics.DrawLine(clockPen, p1, p2);

                p1 = new PointF(pointX + st, pointY + st / 2);
                p2 = new PointF(pointX + st / 2, pointY + st / 2);
                graphics.DrawLine(clockPen, p1, p2);
            }

            //Draw arrows
            int arrowLength = 4;

            // Each arrow is a caret whose tip sits below the path point by the point's own screen
            // Y divided by NumericConstants.GetFloat(7), so the offset grows with Y. Its wings run
            // from the tip to arrowLength to the left and right and arrowLength lower, which
            // points the caret up because screen Y grows downward.
            if (WorkingDirection == PropertyControl.WorkingDirection.All ||
                WorkingDirection == PropertyControl.WorkingDirection.Backward)
            {
                if (LogarithmicCurve.PointCount > 0)
                {
                    PointF actualLocation2 = NativeTransform.ConvertRealToScreen(LogarithmicCurve.PathPoints[1]);
                    float arrowTopX = actualLocation2.X;
                    float arrowTopY = actualLocation2.Y + actualLocation2.Y / NumericConstants.GetFloat(7);
                    PointF arrowTopPoint = new PointF(arrowTopX, arrowTopY);

                    float arrowLeftX = actualLocation2.X - arrowLength;
                    float arrowLeftY = actualLocation2.Y + actualLocation2.Y / NumericConstants.GetFloat(7) + arrowLength;
                    PointF arrowLeftPoint = new PointF(arrowLeftX, arrowLeftY);

                    graphics.DrawLine(clockPen, arrowTopPoint, arrowLeftPoint);

                    float arrowRightX = actualLocation2.X + arrowLength;
                    float arrowRightY = actualLocation2.Y + actualLocation2.Y / NumericConstants.GetFloat(7) + arrowLength;
                    PointF arrowRightPoint = new PointF(arrowRightX, arrowRightY);

                    graphics.DrawLine(clockPen, arrowTopPoint, arrowRightPoint);
                }
            }
            if (WorkingDirection == PropertyControl.WorkingDirection.All ||
                WorkingDirection == PropertyControl.WorkingDirection.Forward)
            {
                if (LogarithmicCurve.PointCount > 0)
                {
                    PointF actualLocation = NativeTransform.ConvertRealToScreen(LogarithmicCurve.PathPoints[2]);
                    float arrowTopX = actualLocation.X;
                    float arrowTopY = actualLocation.Y + actualLocation.Y / NumericConstants.GetFloat(7);
                    PointF arrowTopPoint = new PointF(arrowTopX, arrowTopY);

                    float arrowLeftX = actualLocation.X - arrowLength;
                    float arrowLeftY = actualLocation.Y + actualLocation.Y / NumericConstants.GetFloat(7) + arrowLength;
                    PointF arrowLeftPoint = new PointF(arrowLeftX, arrowLeftY);

                    graphics.DrawLine(clockPen, arrowTopPoint, arrowLeftPoint);

                    float arrowRightX = actualLocation.X + arrowLength;
                    float arrowRightY = actualLocation.Y + actualLocation.Y / NumericConstants.GetFloat(7) + arrowLength;
                    PointF arrowRightPoint = new PointF(arrowRightX, arrowRightY);

                    graphics.DrawLine(clockPen, arrowTopPoint, arrowRightPoint);
                }
            }
        }

        /// <summary>
        /// Highlighting of control points
        /// </summary>
        public override void HighlightControlPoints(Graphics graphics, ICoordinateEncoder encoder, bool applyTransform)
        {
            // Handles are drawn only when the curve status is neither None nor Loaded.
            if (CurveState.CurveStatus != CurveStatus.None && CurveState.CurveStatus != CurveStatus.Loaded)
            {
                IControlPointContainer curveControlPointsModule = GetCapabilityModule<IControlPointContainer>();
                if (curveControlPointsModule != null)
                {
                    // Hidden control points are filtered out before encoding, so the encoder and
                    // the handle drawer see only visible locations.
                    PointF[] encodedControlPoints =
                        curveControlPointsModule.ControlPoints.Where(point => point.Visible).Select(point => point.Location).ToArray();
                    encodedControlPoints = encoder.EncodeControlPoints(encodedControlPoints).ToArray();

                    // The three colors are for the start handle, the intermediate handles and the
                    // end handle.
                    CurveDrawingHelper.DrawControlPointHandles(graphics, NativeTransform,
                        encodedControlPoints,
                        new[] { StartControlPointColor, DisplacementCurveIntermediateControlPointsColor, EndControlPointColor },
                        XScale, YScale);
                }
            }
        }

        /// <summary>
        /// Function-search function
        /// </summary>
        public override bool Search(SearchAreas areas, PointF location, PointF screenPoint, Graphics graphics, ICoordinateEncoder encoder)
        {
            bool result = false;

            // Only the Border flag is handled, so any other requested area returns false.
            if ((areas & SearchAreas.Border) == SearchAreas.Border)
            {
                //A dashed rectangular of visible part of the curve bounds
                PointF[] points = new[]
                                      {
                    new PointF(startPoint.X, NumericConstants.GetFloat(5)),
                    new PointF(startPoint.X, yPoint),
                    new PointF(endPoint.X, yPoint),
                    new PointF(endPoint.X, NumericConstants.GetFloat(5))
                };

                // The four corner points are mapped from world to page space with NativeTransform
                // applied, so they can be compared with the screen point. The finally block clears
                // the transform again before the hit test.
                NativeTransform.ApplyToGraphics(graphics);
                try
                {
                    graphics.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, points);
                }
                finally
                {
                    graphics.ResetTransform();
                }

                GraphicsPath bounds = new GraphicsPath();
                bounds.AddLine(points[0], points[1]);
                bounds.AddLine(points[1], points[2]);
                // This segment runs from the end leg's bottom up to yPoint, the same direction
                // CalculateArea uses.
                bounds.AddLine(points[3], points[2]);
                // A hit is any point that falls inside the band that outlinePen's width draws
                // around the three segments.
                result = bounds.IsOutlineVisible(screenPoint, outlinePen, graphics);
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Checks whether start and end point coincide
        /// </summary>
        private bool hasIdenticalPoints
        {
            get
            {
                // This is an exact float comparison. Points with the same X but different Y do not
                // count as identical and produce a step of zero width.
                if (startPoint.X == endPoint.X && startPoint.Y == endPoint.Y)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
