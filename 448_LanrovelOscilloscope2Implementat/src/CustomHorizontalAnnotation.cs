/*
 * Line annotation for OxyPlot that draws its own line and label instead of using the base
 * rendering. A dashed line is first underlaid with a solid stroke in the plot background color, so
 * its gaps show background rather than content behind the line. The pieces of the line that
 * survive clipping are collected and used to place the label at a relative distance along them.
 * The screen points computed during rendering are kept, so hit testing works only after the first
 * render.
 */
using System;
using System.Collections.Generic;
using OxyPlot;
using OxyPlot.Annotations;

namespace Lanrovel.Oscilloscope2.Implementations.View
{
  public class CustomHorizontalAnnotation : LineAnnotation
  {
    /// <summary>
    /// Set on every render and read by HitTestOverride, so hit tests use the geometry of the last
    /// render.
    /// </summary>
    private IList<ScreenPoint> screenPoints;        
    /// <summary>
    /// Dash pattern of 3 pixels on and 3 off, used for every non-solid style.
    /// </summary>
    private double[] dashArray = new double[] { 3, 3 };

    // Здесь у нас особая жизнь. Рисуем линию.    
    public override void Render(IRenderContext rc)
    {
      RenderLine(rc);
    }

    private void RenderLine(IRenderContext rc)
    {
      this.CalculateActualMinimumsMaximums();
      this.screenPoints = this.GetScreenPoints();
      // Clips to the axis range on each axis where clipping is enabled, and to the plot area
      // otherwise.
      OxyRect clipRect = OxyRect.Create(
          this.ClipByXAxis ? this.XAxis.ScreenMin.X : this.PlotModel.PlotArea.Left,
          this.ClipByYAxis ? this.YAxis.ScreenMin.Y : this.PlotModel.PlotArea.Top,
          this.ClipByXAxis ? this.XAxis.ScreenMax.X : this.PlotModel.PlotArea.Right,
          this.ClipByYAxis ? this.YAxis.ScreenMax.Y : this.PlotModel.PlotArea.Bottom);
      // Filled by the callback of the final DrawClippedLine with the visible segment points; the
      // label is positioned on these.
      var cliped = new List<ScreenPoint>();

      var actualDashArray = dashArray;
      if (LineStyle == LineStyle.Solid)
      {
        actualDashArray = null;
      }

      if (StrokeThickness > 0 && LineStyle != LineStyle.None)
      {
        // The solid background-colored underlay must be drawn before the dashed line, or it would
        // cover the dashes.
        if (LineStyle == LineStyle.Dash)
        {
          rc.DrawClippedLine(
              clipRect,
              screenPoints,
              16,
              this.GetSelectableColor(PlotModel.Background),
              StrokeThickness,
              null,
              this.LineJoin,
              this.Aliased,
              null,
              null);
        }

        rc.DrawClippedLine(
            clipRect,
            screenPoints,
            16,
            this.GetSelectableColor(Color),
            StrokeThickness,
            actualDashArray,
            this.LineJoin,
            this.Aliased,
            null,
            cliped.AddRange);
      }

      // Теперь текст.
      var margin = TextMargin;
      // Centered text needs no margin; otherwise the margin points inward, positive near the start
      // (position < 0.5) and negative near the end.
      if (TextHorizontalAlignment == HorizontalAlignment.Center)
      {
        margin = 0;
      }
      else
      {
        margin *= TextLinePosition < 0.5 ? 1 : -1;
      }

      ScreenPoint pt;
      double angle;
      // With no visible line segments there is nowhere to place the label, so nothing more is
      // drawn.
      if (!GetPointAtRelativeDistance(cliped, TextLinePosition, margin, out pt, out angle))
      {
        return;
      }

      // Folds the angle into [-90, 90]; for example, 170 degrees becomes -10.
      while (angle < -90)
      {
        // ensure the text is not upside-down
        angle += 180;
      }

      while (angle > 90)
      {
        // ensure the text is not upside-down
        angle -= 180;
      }

      // Fixed orientations override the line's own angle.
      switch (TextOrientation)
      {
        case AnnotationTextOrientation.Horizontal:
          angle = 0;
          break;
        case AnnotationTextOrientation.Vertical:
          angle = -90;
          break;
      }

      var theta = angle / 180 * Math.PI;
      // add some margin for text
      var hDirection = 1;
      if (TextHorizontalAlignment == HorizontalAlignment.Right)
      {
        hDirection = -1;
      }

      if (TextHorizontalAlignment == HorizontalAlignment.Center)
      {
        hDirection = 0;
      }

      // Pushes the anchor by TextPadding along the line: forward for left alignment, backward for
      // right, not at all for centered text.
      pt += new ScreenVector(
          hDirection * TextPadding * Math.Cos(theta),
          hDirection * TextPadding * Math.Sin(theta));

      if (string.IsNullOrEmpty(this.Text))
      {
        return;
      }

      var position = this.GetActualTextPosition(() => pt);
      // An explicit TextPosition also replaces the computed angle with TextRotation.
      if (TextPosition.IsDefined())
      {
        angle = TextRotation;
      }

      if (ClipText)
      {
        // With ClipText, the label is drawn only when its anchor point lies inside the clip
        // rectangle.
        if (new CohenSutherlandClipping(clipRect).IsInside(pt))
        {
          rc.DrawClippedText(
              clipRect,
              position,
              this.Text,
              this.ActualTextColor,
              this.ActualFont,
              this.ActualFontSize,
              this.ActualFontWeight,
              angle,
              this.TextHorizontalAlignment,
              this.TextVerticalAlignment);
        }
      }
      else
      {
        rc.DrawText(
            position,
            this.Text,
            this.ActualTextColor,
            this.ActualFont,
            this.ActualFontSize,
            this.ActualFontWeight,
            angle,
            this.TextHorizontalAlignment,
            this.TextVerticalAlignment);
      }
    }

    /// <summary>
    /// Gets a point on the sequence at the relative distance (0-1).
    /// </summary>
    /// <param name="pts">The points.</param>
    /// <param name="p">The relative distance (0-1).</param>
    /// <param name="margin">The margin.</param>
    /// <param name="position">The point.</param>
    /// <param name="angle">The tangential angle.</param>
    /// <returns>True if the point was found.</returns>
    private static bool GetPointAtRelativeDistance(IList<ScreenPoint> pts, double p, double margin, out ScreenPoint position, out double angle)
    {
      if (pts == null || pts.Count == 0)
      {
        position = new ScreenPoint();
        angle = 0;
        return false;
      }

      // Example: points (0,0), (100,0), (100,50) give a total of 150; p = 0.5 with no margin gives
      // d = 75.
      var totalDist = 0.0;
      for (var i = 1; i < pts.Count; i++)
      {
        totalDist += (pts[i] - pts[i - 1]).Length;
      }

      var d = (totalDist * p) + margin;

      const double Tolerance = 0.00000001;
      totalDist = 0;
      for (var i = 1; i < pts.Count; i++)
      {
        var lineLength = (pts[i] - pts[i - 1]).Length;
        // The tolerance lets d land on segment joints and endpoints despite rounding. For d = 75,
        // the first segment (0 to 100) matches, f = 0.75, the point is (75,0), and the angle is
        // atan2(0,100) = 0 degrees.
        if (d >= totalDist - Tolerance && d <= totalDist + lineLength + Tolerance)
        {
          var f = (d - totalDist) / lineLength;
          var x = (pts[i].X * f) + (pts[i - 1].X * (1 - f));
          var y = (pts[i].Y * f) + (pts[i - 1].Y * (1 - f));
          position = new ScreenPoint(x, y);
          var dx = pts[i].X - pts[i - 1].X;
          var dy = pts[i].Y - pts[i - 1].Y;
          angle = Math.Atan2(dy, dx) / Math.PI * 180;
          return true;
        }

        totalDist += lineLength;
      }

      // When d falls outside the polyline (a large margin, for example), the first point is
      // returned but the result is false, so the caller draws no text.
      position = pts[0];
      angle = 0;
      return false;
    }

    /// <summary>
    /// Determines whether this series hit by the specified point.
    /// </summary>
    /// <param name="args">The hit test arguments.</param>
    /// <returns>A hit test result.</returns>
    protected override HitTestResult HitTestOverride(HitTestArguments args)
    {
      // No hit is possible before the first render has stored screen points.
      if (this.screenPoints == null)
      {
        return null;
      }

      var result = ScreenPointHelper.FindNearestPointOnPolyline(args.Point, this.screenPoints);

      // Compares the plain distance to the nearest polyline point against the tolerance.
      var distanceSquared = (args.Point - result).Length;
      if (distanceSquared < args.Tolerance)
      {
        return new HitTestResult(
            this,
            result, null);
      }

      return null;
    }

  }

}
