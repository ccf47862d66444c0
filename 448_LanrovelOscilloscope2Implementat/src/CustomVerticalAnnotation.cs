using OxyPlot;
using OxyPlot.Annotations;
using System;
using System.Collections.Generic;

// based on current oxplot version, not based on a Lanrovel rework

namespace Lanrovel.Oscilloscope2.Implementations.View
{
    /// <summary>
    /// Vertical marker line. It is drawn dashed (3 on, 3 off) unless the style is solid, gets a
    /// filled triangle pointing outward at each end, and can carry a text label placed along the
    /// line.
    /// </summary>
    public class CustomVerticalAnnotation : LineAnnotation
    {
        /// <summary>Array of dash values for dashed stroke.</summary>
        private double[] dashArray = new[] { 3.0, 3.0 };

        /// <summary>List of screen points for line portion of the annotation.</summary>
        private IList<ScreenPoint> screenPoints;

        /// <summary>Size of triangle below x-axis.</summary>
        private int triangleSize = 4;

        public CustomVerticalAnnotation(int size)
        {
            this.triangleSize = size;
            this.ClipByXAxis = true;
            this.ClipByXAxis = true;
            // BelowAxes draws the marker before the axes, so axis lines and labels paint over it.
            this.Layer = AnnotationLayer.BelowAxes;
            this.Aliased = false;
        }

        /// <summary>
        /// Renderer the annotation.
        /// </summary>
        /// <param name="rc">Render context.</param>
        public override void Render(IRenderContext rc)
        {
            // Any exception while rendering is swallowed. A failing marker then draws nothing or
            // only part of itself, and the rest of the plot still renders.
            try
            {
                this.RenderLine(rc);

                // Triangles are drawn only for a two-point line. Each one is 10 px wide and 9 px
                // tall, with its base on the end point. For example, a first point at (100, 20)
                // gives an upward triangle (95,20), (105,20), (100,11).
                var pts = this.GetScreenPoints();

                if (pts.Count == 2)
                {
                    // Upper triangle
                    ScreenPoint pt = pts[0];
                    ScreenPoint[] upperTriangle =
                    {
                        new ScreenPoint(pt.X - 5, pt.Y),
                        new ScreenPoint(pt.X + 5, pt.Y),
                        new ScreenPoint(pt.X, pt.Y - 9)
                    };

                    rc.DrawClippedPolygon(this.GetClippingRect(), upperTriangle, 16, this.Color, this.Color, this.StrokeThickness, LineStyle.Solid, this.LineJoin, false);

                    // Lower triangle
                    pt = pts[1];
                    ScreenPoint[] lowerTriangle =
                    {
                        new ScreenPoint(pt.X - 5, pt.Y),
                        new ScreenPoint(pt.X + 5, pt.Y),
                        new ScreenPoint(pt.X, pt.Y + 9)
                    };

                    rc.DrawClippedPolygon(this.GetClippingRect(), lowerTriangle, 16, this.Color, this.Color, this.StrokeThickness, LineStyle.Solid, this.LineJoin, false);
                }
            }
            catch (Exception)
            {
                // something wrong - might not be started yet
            }
        }

        /// <summary>
        /// Try to create the actual screen points of the line using the specified transformation.
        /// </summary>
        /// <param name="rc"></param>
        private void RenderLine(IRenderContext rc)
        {
            // Actual minimums and maximums must be current before GetScreenPoints, because the
            // screen points are derived from them.
            this.CalculateActualMinimumsMaximums();

            // Kept in a field so HitTestOverride tests against the line from the last render.
            this.screenPoints = this.GetScreenPoints();

            OxyRect clippingRect = OxyRect.Create(
                this.ClipByXAxis ? this.XAxis.ScreenMin.X : this.PlotModel.PlotArea.Left,
                this.ClipByYAxis ? this.YAxis.ScreenMin.Y : this.PlotModel.PlotArea.Top,
                this.ClipByXAxis ? this.XAxis.ScreenMax.X : this.PlotModel.PlotArea.Right,
                this.ClipByYAxis ? this.YAxis.ScreenMax.Y : this.PlotModel.PlotArea.Bottom);

            var lineSegments = new List<ScreenPoint>();

            // Draw the polyline
            var dashArrayCopy = this.dashArray;
            // A null dash array draws a solid line. Every other style uses the fixed 3/3 pattern,
            // not the style's own dashes.
            if (this.LineStyle == LineStyle.Solid)
            {
                dashArrayCopy = null;
            }

            // The line and the label below are both clipped to the whole plot area.
            clippingRect = this.PlotModel.PlotArea;

            if (this.StrokeThickness > 0 && this.LineStyle != LineStyle.None)
            {
                // The last argument collects the visible pieces into lineSegments. The label is
                // then placed along the clipped part of the line only.
                rc.DrawClippedLine(
                    clippingRect,
                    this.screenPoints,
                    16,
                    this.GetSelectableColor(this.Color),
                    this.StrokeThickness,
                    dashArrayCopy,
                    this.LineJoin,
                    this.Aliased,
                    null, lineSegments.AddRange);
            }

            ScreenPoint textPosition;
            double angle;
            // temporarily do not allow negative text margins
            double textMargin = this.TextMargin;
            // Centered text sits on the line. Otherwise the margin points inward: positive when
            // the label is near the start (TextLinePosition < 0.5), negative near the end. For
            // example, margin 5 at position 0.9 becomes -5.
            if (this.TextHorizontalAlignment == HorizontalAlignment.Center)
            {
                textMargin = 0;
            }
            else
            {
                textMargin *= this.TextLinePosition < 0.5 ? 1 : -1;
            }
            if (GetPointAtRelativeDistance(lineSegments, this.TextLinePosition, textMargin, out textPosition, out angle))
            {
                // Fold the angle into -90..90 so the text is never upside down. For example, 120
                // becomes -60 and -135 becomes 45.
                if (angle < -90)
                {
                    angle += 180;
                }

                if (angle > 90)
                {
                    angle -= 180;
                }

                // sets always horizontal or vertical, depending upon textOrientation specified
                switch (this.TextOrientation)
                {
                    case AnnotationTextOrientation.Horizontal:
                        angle = 0;
                        break;
                    case AnnotationTextOrientation.Vertical:
                        angle = -90;
                        break;
                }
                double radians = angle / 180 * Math.PI;

                // need to apply textPadding factor calculated for left or right position
                int paddingFactor = 1;
                // Padding shifts the text along the line direction: forward for left alignment,
                // backward for right, and not at all for center.
                if (this.TextHorizontalAlignment == HorizontalAlignment.Right)
                {
                    paddingFactor = -1;
                }
                if (this.TextHorizontalAlignment == HorizontalAlignment.Center)
                {
                    paddingFactor = 0;
                }
                textPosition += new ScreenVector(paddingFactor * this.TextPadding * Math.Cos(radians), paddingFactor * this.TextPadding * Math.Sin(radians));

                if (!string.IsNullOrEmpty(this.Text))
                {
                    var position = this.GetActualTextPosition(() => textPosition);

                    // An explicit TextPosition replaces the computed angle with TextRotation.
                    if (this.TextPosition.IsDefined())
                    {
                        angle = this.TextRotation;
                    }

                    if (this.ClipText)
                    {
                        // Clipped text is drawn only when its anchor lies inside the plot area. If
                        // the anchor is outside, nothing is drawn.
                        if (new CohenSutherlandClipping(clippingRect).IsInside(textPosition))
                        {
                            rc.DrawClippedText(clippingRect, position, this.Text, this.ActualTextColor, this.ActualFont, this.ActualFontSize, this.ActualFontWeight, angle, this.TextHorizontalAlignment, this.TextVerticalAlignment);
                        }
                    }
                    else
                    {
                        rc.DrawText(position, this.Text, this.ActualTextColor, this.ActualFont, this.ActualFontSize, this.ActualFontWeight, angle, this.TextHorizontalAlignment, this.TextVerticalAlignment);
                    }
                }
            }
        }

        /// <summary>
        /// Gets a point at the specified relative distance along a series of screen points.
        /// </summary>
        /// <param name="pts">A sequence of points.</param>
        /// <param name="p">The relative distance (relative to the total length of the line).</param>
        /// <param name="margin">The margin.</param>
        /// <param name="position">The point.</param>
        /// <param name="angle">The angle.</param>
        /// <returns>true if the operation was successful.</returns>
        private static bool GetPointAtRelativeDistance(IList<ScreenPoint> pts, double p, double margin, out ScreenPoint position, out double angle)
        {
            // A null or empty list gives false with a default position and angle 0.
            if (pts == null || pts.Count == 0)
            {
                position = default(ScreenPoint);
                angle = 0;
                return false;
            }

            // Calculate the total length of the line
            double total = 0;
            for (int i = 1; i < pts.Count; i++)
            {
                total += (pts[i] - pts[i - 1]).Length;
            }

            // Get the relative position (distance from origo + relative distance)
            var d = (total * p) + margin;
            // The tolerance lets a distance that lands exactly on a segment end still match
            // despite rounding.
            var eps = 1e-8;

            total = 0;
            for (int i = 1; i < pts.Count; i++)
            {
                double segmentLength = (pts[i] - pts[i - 1]).Length;
                if (d >= total - eps && d <= total + segmentLength + eps)
                {
                    // Fraction of the line segment to interpolate
                    double f = (d - total) / segmentLength;

                    // Linear interpolation within the segment. For example, f = 0.25 between (0,0)
                    // and (0,100) gives (0,25). Because screen Y grows downward, that segment's
                    // angle is 90.
                    double x = (pts[i].X * f) + (pts[i - 1].X * (1 - f));
                    double y = (pts[i].Y * f) + (pts[i - 1].Y * (1 - f));
                    position = new ScreenPoint(x, y);
                    double dx = pts[i].X - pts[i - 1].X;
                    double dy = pts[i].Y - pts[i - 1].Y;
                    angle = Math.Atan2(dy, dx) / Math.PI * 180;
                    return true;
                }

                total += segmentLength;
            }

            // A distance before the start or past the end of the line falls back to the first
            // point and returns false, so no label is drawn.
            position = pts[0];
            angle = 0;
            return false;
        }

        /// <summary>
        /// Test if the plot element is hit with the specified point.
        /// </summary>
        /// <param name="args">The hit test arguments.</param>
        /// <returns>A hit test result.</returns>
        protected override HitTestResult HitTestOverride(HitTestArguments args)
        {
            // No hit before the first render has stored screen points.
            if (this.screenPoints == null)
            {
                return null;
            }

            // Find the nearest point on the line
            ScreenPoint nearest = ScreenPointHelper.FindNearestPointOnPolyline(args.Point, this.screenPoints);

            // Check if the distance is smaller than the tolerance
            if ((args.Point - nearest).Length < args.Tolerance)
            {
                return new HitTestResult(this, nearest);
            }

            return null;
        }
    }
}
