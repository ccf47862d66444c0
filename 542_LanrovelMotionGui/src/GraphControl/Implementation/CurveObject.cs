/*
 * Draws, hit-tests and bounds a curve drawn through a set of internal points, with vertical text
 * labels above its start and handles for its control points. SetInternalPoints stores the points,
 * rebuilds a GraphicsPath curve through them and calls UpdateClippingArea; CalculateArea then
 * works out Bound and Region, grown to include the label column. Draw, Search, GetScaleBound and
 * HighlightFunctionPoints all read the stored point array, which only SetInternalPoints assigns.
 * Draw, Search and GetScaleBound pass that array through an ICoordinateEncoder first.
 * CurveDrawingHelper holds shared static pens and the routines for handles, dotted control lines
 * and the scale-range test that decides which handles get painted.
 */
namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using Contracts;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Keeps the curve in two forms: the raw point array, which drawing and hit-testing encode on
    /// each call, and a GraphicsPath built from it, which the bound and clipping calculations use.
    /// </summary>
    internal class CurveObject : GraphicalObject, ILinearGraphicalObject
    {
        /// <summary>
        /// Cached copies of the first and last internal points; the label anchor and the
        /// coincident-ends check read them.
        /// </summary>
        private PointF startPoint;
        private PointF endPoint;
        /// <summary>
        /// Holds the caller's array by reference, so later changes to that array reach Draw and
        /// Search but not the path until SetInternalPoints runs again.
        /// </summary>
        private PointF[] points;
        private GraphicsPath path;
        private Pen curvePen;
        /// <summary>
        /// The pen is transparent because only its width matters: Search uses it as the hit
        /// tolerance for IsOutlineVisible.
        /// </summary>
        private Pen searchPen;
        private StringFormat verticalFormat;

        public CurveObject(UniqueId id, IScale xScale, IScale yScale)
            : base(id, xScale, yScale)
        {
            this.path = new GraphicsPath();

            // With FromPoints, CalculateArea uses the Bound rectangle as the region; only
            // OnlyEndPoints switches it to the widened curve outline.
            this.ClipAreaType = ClipAreaType.FromPoints;

            // The width set here is only a starting value; Draw sets the pen's colour and width
            // again on every call.
            this.curvePen = new Pen(this.ForeColor, 15);
            this.searchPen = new Pen(Color.Transparent, GscConstants.ObseteteProfileWidth);

            this.verticalFormat = new StringFormat();
            this.verticalFormat.FormatFlags = StringFormatFlags.DirectionVertical;
        }

        public PointF StartPoint
        {
            get { return this.startPoint; }
        }

        public PointF EndPoint
        {
            get { return this.endPoint; }
        }

        /// <summary>
        /// Unlike Bound, this is the path's raw bounds, with no inflation and no label area.
        /// </summary>
        public override RectangleF ExactBound
        {
            get { return this.path.GetBounds(); }
        }

        /// <summary>
        /// Arrays that are null or have fewer than two points are ignored, and the previous curve
        /// stays unchanged. The path is reset before AddCurve so the old curve is not appended to.
        /// </summary>
        public override void SetInternalPoints(PointF[] points)
        {
            if ((points != null) && (points.Length >= 2))
            {
                startPoint = points[0];
                endPoint = points[points.Length - 1];
                this.points = points;
                this.path.Reset();
                this.path.AddCurve(points);

                this.UpdateClippingArea();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The Disposed flag makes repeat calls do nothing. Managed GDI+ objects, including
            // NativeTransform, are disposed only on the disposing path.
            if (!Disposed)
            {
                if (disposing)
                {
                    this.path.Dispose();
                    this.curvePen.Dispose();
                    this.searchPen.Dispose();
                    this.verticalFormat.Dispose();
                    this.NativeTransform.Dispose();
                }

                this.path = null;

                Disposed = true;
            }
        }

        /// <summary>
        /// Inflation is given in screen units and converted to paper units with the NativeTransform
        /// factors. For example, a factor of 10 and a horizontal factor of 0.5 give inflateX = 5.
        /// </summary>
        protected override void CalculateArea()
        {
            RectangleF bound;
            float inflateX = this.BoundaryInflationFactor * this.NativeTransform.HorizontalScreenToPaperFactor;
            float inflateY = this.BoundaryInflationFactor * this.NativeTransform.VerticalScreenToPaperFactor;
            if (this.PointIsValidLine)
            {
                // When start and end coincide, the bound is a box of twice the inflation around
                // the start point rather than the path bounds. Bound is set here because the
                // Region built below is made from Bound.
                bound = new RectangleF(this.startPoint.X - inflateX, this.startPoint.Y - inflateY, inflateX * 2f, inflateY * 2f);
                this.Bound = bound;
            }
            else
            {
                // Inflate grows each side, so the total size grows by twice the inflation. For
                // example, a path 100 wide with inflateX 5 becomes 110 wide.
                bound = this.path.GetBounds();
                bound.Inflate(inflateX, inflateY);
                this.Bound = bound;
            }

            Region region;

            if (this.ClipAreaType == ClipAreaType.OnlyEndPoints)
            {
                // The pen width sets how thick the clickable band around the curve is when the
                // region follows the outline.
                using (Pen clipPen = new Pen(Color.Transparent, this.BoundaryInflationFactor))
                {
                    // Widen runs on a clone so that this.path, used by ExactBound and the later
                    // bound calculations, keeps the bare curve.
                    GraphicsPath clone = this.path.Clone() as GraphicsPath;

                    clone.Widen(clipPen);

                    region = new Region(clone);

                    // The widened outline is in curve coordinates, so it is moved through the
                    // native transform to match the rest of the graph.
                    this.NativeTransform.TransformRegion(region);
                }
            }
            else
            {
                region = new Region(this.Bound);
            }

            // The label area is estimated, not measured. For example, a CurveType of 8 characters
            // at font size 10 gives an 80-unit-tall strip that ends at y = 0 above StartPoint.X.
            // The strip is two font heights wide when a Comment is also shown and one height wide
            // otherwise.
            if (!string.IsNullOrEmpty(CurveType))
            {
                var commentWidth = CurveType.Length * CommentFont.Size;
                var start = new PointF(StartPoint.X, 0f);
                RectangleF commentBound = !string.IsNullOrEmpty(Comment)
                    ? new RectangleF(start.X, start.Y - commentWidth, CommentFont.Height * 2, commentWidth)
                    : new RectangleF(start.X, start.Y - commentWidth, CommentFont.Height, commentWidth);
                region.Union(commentBound);
                bound = RectangleF.Union(bound, commentBound);
            }

            // Bound is assigned again so that it includes the label strip added above.
            this.Bound = bound;
            this.Region = region;
        }

        /// <summary>
        /// Order matters here. The base draws first, then the native transform is applied, and the
        /// points are encoded and converted to page coordinates. The transform is then reset so
        /// that labels and lines are drawn in plain page space.
        /// </summary>
        public override void Draw(
            Graphics graphics,
            ICoordinateEncoder screenConverter,
            bool apllyNativeTransform,
            bool highlightControlPoints,
            bool highlightFunctionPoints)
        {
            base.Draw(graphics, screenConverter, apllyNativeTransform, highlightControlPoints, highlightFunctionPoints);

            if (apllyNativeTransform)
            {
                this.NativeTransform.ApplyToGraphics(graphics);
            }

            this.curvePen.Color = this.ForeColor;

            PointF[] screenPoints = null;

            PointF[] callPoint = new[] { default(PointF) };
            // The label anchor sits at the curve's start X and the bottom of the Y scale. It is
            // converted along with the curve points further down so that both share the same
            // transform.
            callPoint[0] = new PointF(StartPoint.X, YScale.ActualRangeMin);

            var points = new List<PointF[]>();

            ManagedList<PointF> encodeInternalPoints = screenConverter.EncodeInternalPoints(this.points);
            // When the encoder marks a current index, the points are split there into two
            // polylines. For example, 10 points with index 4 give a first part of indices 0 to 3
            // and a second part of 4 to 9.
            if (encodeInternalPoints.HasCurrentIndex)
            {
                var hithlightIndex = encodeInternalPoints.CurrentIndex;
                ReadOnlyCollection<PointF> hightlightPart1 = encodeInternalPoints.GetReadOnlyRange(0, hithlightIndex);
                ReadOnlyCollection<PointF> hightlightPart2 = encodeInternalPoints.GetReadOnlyRange(hithlightIndex, encodeInternalPoints.Count - hithlightIndex);
                // Each part is drawn only when it has at least two points, because DrawLines needs
                // two.
                if (hightlightPart1.Count > 1)
                {
                    screenPoints = hightlightPart1.ToArray();

                    // Converts world coordinates to page coordinates using the transform now in
                    // force, so the drawing below no longer needs it.
                    graphics.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, screenPoints);

                    points.Add(screenPoints);
                }

                if (hightlightPart2.Count > 1)
                {
                    screenPoints = hightlightPart2.ToArray();

                    graphics.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, screenPoints);

                    points.Add(screenPoints);
                }
            }
            else
            {
                screenPoints = encodeInternalPoints.ToArray();

                graphics.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, screenPoints);

                points.Add(screenPoints);
            }

            graphics.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, callPoint);

            if (apllyNativeTransform)
            {
                graphics.ResetTransform();
            }

            // The span uses screenPoints as last assigned: the second part if it was drawn,
            // otherwise the first part. For example, X running from 40 to 240 gives 200.
            var wheelTypeWidth = screenPoints == null ? 0f : Math.Abs(screenPoints[screenPoints.Length - 1].X - screenPoints[0].X);

            SizeF measureString = graphics.MeasureString(CurveType, CommentFontBold);
            SolidBrush wheelTypeBrush = new SolidBrush(Color.FromArgb(123, 104, 238));
            SolidBrush curveCommentBrush = new SolidBrush(Color.FromArgb(70, 130, 180));

            // The 1.2 factor adds spacing around the line height. The label is drawn only if that
            // height fits within the span: a measured 20 becomes 24, which fits under 200.
            measureString.Height *= 1.2f;

            if (measureString.Height < wheelTypeWidth)
            {
                // The origin moves to the anchor, shifted right by one padded line height, and
                // rotates 90 degrees before the text is drawn with the vertical format.
                graphics.TranslateTransform(callPoint[0].X + measureString.Height, callPoint[0].Y);
                graphics.RotateTransform(90);
                graphics.DrawString(this.CurveType, CommentFontBold, wheelTypeBrush, new PointF(0f, 0f), this.verticalFormat);
                graphics.ResetTransform();

                if (!string.IsNullOrEmpty(Comment))
                {
                    // The comment column sits beside the type column. Its padded height plus the
                    // type column's height must still fit within the span, or the comment is not
                    // drawn.
                    SizeF curveCommentSize = graphics.MeasureString(this.Comment, CommentFont);
                    curveCommentSize.Height *= 1.23f;
                    curveCommentSize.Height += measureString.Height;

                    if (curveCommentSize.Height < wheelTypeWidth)
                    {
                        graphics.TranslateTransform(callPoint[0].X + curveCommentSize.Height, callPoint[0].Y);
                        graphics.RotateTransform(90);
                        graphics.DrawString(this.Comment, CommentFont, curveCommentBrush, new PointF(0f, 0f), this.verticalFormat);
                        graphics.ResetTransform();
                    }
                }
            }

            // The thin 2-unit pen is used only when the curve is the selected instance and
            // function points are not highlighted. Every other case draws 15 units wide.
            if (this.CurveState == Lanrovel.Motion.Gui.GraphControl.Implementation.CurveState.CurveState.SelectedInstance)
            {
                if (highlightFunctionPoints)
                {
                    this.curvePen.Width = 15f;
                }
                else
                {
                    this.curvePen.Width = 2f;
                }
            }
            else
            {
                this.curvePen.Width = 15f;
            }

            foreach (PointF[] item in points)
            {
                graphics.DrawLines(this.curvePen, item);
            }

            // A dotted guide line is drawn for the selected control point. For TwoWheelCurve it
            // runs horizontally at the selected point's Y, from the first control point's X to the
            // last. Otherwise it joins the selected point to the point returned by
            // GetRelativeControlPoint.
            if (highlightControlPoints)
            {
                IControlPointContainer selector = this.GetCapabilityModule<IControlPointContainer>();
                if (selector != null && selector.SelectedControlPoint != null && selector.SelectedControlPoint.Visible)
                {
                    var selectedIndex = selector.GetRelativeControlPoint(selector.SelectedControlPoint.Index);

                    if (selectedIndex.HasValue && selector.SelectedControlPoint != null)
                    {
                        if (this.CurveType == GscConstants.TwoWheelCurve)
                        {
                            CurveDrawingHelper.DrawControlLine(graphics, this, new PointF(selector.ControlPoints[0].Location.X, selector.SelectedControlPoint.Location.Y), new PointF(selector.ControlPoints[selector.ControlPoints.Count - 1].Location.X, selector.SelectedControlPoint.Location.Y), screenConverter);
                            return;
                        }

                        CurveDrawingHelper.DrawControlLine(graphics, this, selector.ControlPoints[selector.SelectedControlPoint.Index].Location, selector.ControlPoints[selectedIndex.Value].Location, screenConverter);
                    }
                }
            }
        }

        /// <summary>
        /// Handles are not drawn while the status is Curve or KneeIsLocked.
        /// </summary>
        public override void HighlightControlPoints(Graphics graphics, ICoordinateEncoder screenConverter, bool invalidRegionVisible)
        {
            var curveStatus = this.CurveState.CurveStatus;

            if (curveStatus != CurveStatus.Curve && curveStatus != CurveStatus.KneeIsLocked)
            {
                IControlPointContainer controler = this.GetCapabilityModule<IControlPointContainer>();

                if (controler != null)
                {
                    // Only visible control points get handles, and their locations are encoded the
                    // same way the curve points are.
                    PointF[] controlPoints = Enumerable.Select(Enumerable.Where(controler.ControlPoints, cp => cp.Visible), cp => cp.Location).ToArray();
                    controlPoints = screenConverter.EncodeControlPoints(controlPoints).ToArray();

                    // The guide lines index ControlPoints directly, including hidden points, so
                    // this branch needs at least three control points. It draws horizontal lines
                    // at the Y of points 1 and 2, from the first X to the last.
                    if (this.CurveType == GscConstants.TwoWheelCurve)
                    {
                        CurveDrawingHelper.DrawControlLine(graphics, this, new PointF(controler.ControlPoints[0].Location.X, controler.ControlPoints[1].Location.Y), new PointF(controler.ControlPoints[controler.ControlPoints.Count - 1].Location.X, controler.ControlPoints[1].Location.Y), screenConverter);
                        CurveDrawingHelper.DrawControlLine(graphics, this, new PointF(controler.ControlPoints[0].Location.X, controler.ControlPoints[2].Location.Y), new PointF(controler.ControlPoints[controler.ControlPoints.Count - 1].Location.X, controler.ControlPoints[2].Location.Y), screenConverter);
                    }

                   // The colour array is read as first, intermediates and last. TwoWheelCurve
                   // gives its intermediate handles the start colour.
                   CurveDrawingHelper.DrawControlPointHandles(graphics, this.NativeTransform, controlPoints, this.CurveType == GscConstants.TwoWheelCurve ? new[] {this.StartControlPointColor, this.StartControlPointColor, this.EndControlPointColor} : new[] {this.StartControlPointColor, this.DisplacementCurveIntermediateControlPointsColor, this.EndControlPointColor}, this.XScale, this.YScale);
                }
            }
        }

        /// <summary>
        /// Marks every 56th internal point, starting at index 0, so 120 points mark indices 0, 56
        /// and 112. Each mark is a circle centred on the converted point, drawn with curvePen at
        /// whatever width Draw last set.
        /// </summary>
        public override void HighlightFunctionPoints(Graphics graphics, bool transform)
        {
            if (this.ShowFunctionPoints)
            {
                int calcSize = GscConstants.ControlPointHighlightSize.Width;

                for (int i = 0; i < this.points.Length; i += 56)
                {
                    PointF center = this.NativeTransform.ConvertRealToScreen(this.points[i]);

                    center = new PointF(
                        center.X - (calcSize / 2f),
                        center.Y - (calcSize / 2f));

                    RectangleF rect = new RectangleF(center, new SizeF(calcSize, calcSize));
                    graphics.DrawEllipse(this.curvePen, rect);
                }
            }
        }

        public override bool Search(SearchAreas searchArea, PointF physicalPoint, PointF screenPoint, Graphics graphics, ICoordinateEncoder screenConverter)
        {
            bool result = false;

            // Only the Object flag triggers a hit test; any other combination of areas returns
            // false.
            if ((searchArea & SearchAreas.Object) == SearchAreas.Object)
            {
                this.NativeTransform.ApplyToGraphics(graphics);
                try
                {
                    GraphicsPath path = screenConverter.GetSearchPath(this.points);
                    // A hit means the screen point lies within searchPen's width of the encoded
                    // path's outline, tested under the native transform.
                    result = path.IsOutlineVisible(screenPoint, this.searchPen, graphics);
                }
                finally
                {
                    // The reset runs even if the test throws. It clears the whole transform and
                    // does not restore any transform that was set before.
                    graphics.ResetTransform();
                }
            }

            return result;
        }

        /// <summary>
        /// True exactly when start and end are equal under exact float comparison; CalculateArea
        /// then uses a fixed box instead of the path bounds.
        /// </summary>
        private bool PointIsValidLine
        {
            get
            {
                bool isSamePoint = this.startPoint.X == this.endPoint.X && this.startPoint.Y == this.endPoint.Y;
                return isSamePoint;
            }
        }

        /// <summary>
        /// Returns the encoded path's bounds with no inflation or label area, unlike Bound.
        /// </summary>
        public override RectangleF GetScaleBound(Graphics graphics, ICoordinateEncoder screenConverter)
        {
            GraphicsPath path = screenConverter.GetSearchPath(this.points);
            return path.GetBounds();
        }
    }

    /// <summary>
    /// Pens are static and shared across calls. The three brushes are created again on each
    /// DrawControlPointHandles call from the colours passed in.
    /// </summary>
    internal static class CurveDrawingHelper
    {

        private static SolidBrush startBrush = null;
        private static SolidBrush endBrush = null;
        private static Pen handlePen = new Pen(Color.Black, 15);
        private static Pen dottedLinePen = new Pen(Color.Black, 4) { DashStyle = DashStyle.Dot };
        private static SolidBrush intermediateBrush = null;

        public const int SmallHandleSize = 6;
        public const int LargeHandleSize = 9;
        /// <summary>
        /// The brushes array needs at least three colours. Each handle is drawn only if its point
        /// lies inside the scales with no margin, and it is centred by moving back half its size.
        /// For example, a 10 by 10 handle at screen point (100, 50) starts at (95, 45).
        /// </summary>
        public static void DrawControlPointHandles(Graphics graphics, NativeTransform nativeTransform, PointF[] controlPoints, Color[] brushes, IScale xScale, IScale yScale)
        {
            startBrush = new SolidBrush(brushes[0]);
            intermediateBrush = new SolidBrush(brushes[1]);
            endBrush = new SolidBrush(brushes[2]);

            if (controlPoints.Length > 0)
            {
                if (IsPointInScaleRange(xScale, yScale, controlPoints[0], SearchPointVarients.RealResolution))
                {
                    PointF center = nativeTransform.ConvertRealToScreen(controlPoints[0]);

                    center = new PointF(
                        center.X - (GscConstants.ControlPointHighlightSize.Width / 2f),
                        center.Y - (GscConstants.ControlPointHighlightSize.Height / 2f));

                    DrawRectangleHandle(graphics, handlePen, startBrush, center, GscConstants.ControlPointHighlightSize.Width, GscConstants.ControlPointHighlightSize.Height);
                }

                // Intermediates are indices 1 through Length minus 2, so two points produce none.
                // With a single point, the start and end handles both land on it, and the end
                // brush is painted last.
                if (controlPoints.Length > 2)
                {
                    for (int i = 1; i <= controlPoints.Length - 2; i += 1)
                    {
                        if (IsPointInScaleRange(xScale, yScale, controlPoints[i], SearchPointVarients.RealResolution))
                        {
                            PointF center = nativeTransform.ConvertRealToScreen(controlPoints[i]);

                            center = new PointF(
                                center.X - (GscConstants.ControlPointHighlightSize.Width / 2f),
                                center.Y - (GscConstants.ControlPointHighlightSize.Height / 2f));

                            DrawRectangleHandle(graphics, handlePen, intermediateBrush, center, GscConstants.ControlPointHighlightSize.Width, GscConstants.ControlPointHighlightSize.Height);
                        }
                    }
                }

                //draw ending point
                if (IsPointInScaleRange(xScale, yScale, controlPoints[controlPoints.Length - 1], SearchPointVarients.RealResolution))
                {
                    PointF center = nativeTransform.ConvertRealToScreen(controlPoints[controlPoints.Length - 1]);

                    center = new PointF(
                        center.X - (GscConstants.ControlPointHighlightSize.Width / 2f),
                        center.Y - (GscConstants.ControlPointHighlightSize.Height / 2f));

                    DrawRectangleHandle(graphics, handlePen, endBrush, center, GscConstants.ControlPointHighlightSize.Width, GscConstants.ControlPointHighlightSize.Height);
                }
            }
        }

        /// <summary>
        /// The outline is drawn before the fill, so the fill covers the inner part of the pen
        /// stroke.
        /// </summary>
        public static void DrawEllipseHandle(Graphics graphics, Pen pen, Brush brush, PointF location, float width, float height)
        {
            graphics.DrawEllipse(pen, location.X, location.Y, width, height);
            graphics.FillEllipse(brush, location.X, location.Y, width, height);
        }

        public static void DrawRectangleHandle(Graphics graphics, Pen pen, Brush brush, PointF location, float width, float height)
        {
            graphics.DrawRectangle(pen, location.X, location.Y, width, height);
            graphics.FillRectangle(brush, location.X, location.Y, width, height);
        }

        /// <summary>
        /// Rectangle.Ceiling rounds X, Y, width and height up, so (1.2, 3.5, 10.1, 4) becomes (2,
        /// 4, 11, 4). The border is drawn over the fill.
        /// </summary>
        public static void DrawFilledRectangle(Graphics graphics, RectangleF boundingRect, Color fillColor, Color borderColor)
        {
            Pen pen = new Pen(borderColor, 3);
            SolidBrush brush = new SolidBrush(fillColor);

            Rectangle ceilBoundRect = Rectangle.Ceiling(boundingRect);
            graphics.FillRectangle(brush, ceilBoundRect);
            graphics.DrawRectangle(pen, ceilBoundRect);
        }

        [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
        public static void DrawControlLine(Graphics graphics, IGraphicalObject selector, PointF startPoint, PointF endPoint, ICoordinateEncoder screenConverter)
        {
            startPoint = screenConverter.EncodePoint(startPoint);
            endPoint = screenConverter.EncodePoint(endPoint);

            startPoint = selector.NativeTransform.ConvertRealToScreen(startPoint);
            endPoint = selector.NativeTransform.ConvertRealToScreen(endPoint);

            graphics.DrawLine(dottedLinePen, startPoint, endPoint);
        }

        /// <summary>
        /// An inclusive range check, with a margin that depends on the variant. RealResolution, and
        /// any value not listed, uses no margin. MinEdge and MaxEdge widen each range by the
        /// scale's resolution, so a range of 0 to 100 with resolution 2 accepts -2 to 102.
        /// </summary>
        public static bool IsPointInScaleRange(IScale xScale, IScale yScale, PointF p, SearchPointVarients searchVarients)
        {
            const float emptyConst = 0;

            float xedge = emptyConst;
            float yedge = emptyConst;

            // The as-casts give null for scales that are not GraphScale, and the MinEdge and
            // MaxEdge cases then throw when they read the resolution; only RealResolution works
            // with any IScale.
            GraphScale xGraphScale = xScale as GraphScale;
            GraphScale yGraphScale = yScale as GraphScale;

            switch (searchVarients)
            {
                case SearchPointVarients.RealResolution:
                    xedge = emptyConst;
                    yedge = emptyConst;
                    break;
                case SearchPointVarients.MinEdge:
                    xedge = xGraphScale.MinResolution;
                    yedge = yGraphScale.MinResolution;
                    break;
                case SearchPointVarients.MaxEdge:
                    xedge = xGraphScale.MaxResolution;
                    yedge = yGraphScale.MaxResolution;
                    break;
            }

            float minXEdge = xScale.ActualRangeMin - xedge;
            float maxXEdge = xScale.ActualRangeMax + xedge;

            float minYEdge = yScale.ActualRangeMin - yedge;
            float maxYEdge = yScale.ActualRangeMax + yedge;

            return ((p.X >= minXEdge && p.X <= maxXEdge) && (p.Y >= minYEdge && p.Y <= maxYEdge));
        }
    }
}
