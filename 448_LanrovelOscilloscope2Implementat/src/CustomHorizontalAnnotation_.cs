/*
 * Draws a horizontal line annotation. For the dashed style, it first paints a solid line in the
 * plot background color across the full plot-area width at the annotation's Y, then lets the base
 * annotation draw the dashes over it. Any exception during rendering is discarded.
 */
using OxyPlot;
using OxyPlot.Annotations;
using System;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.View
{
  public class CustomHorizontalAnnotation_ : LineAnnotation
  {
    //https://github.com/oxyplot/oxyplot/issues/193
    public override void Render(IRenderContext rc)
    {
      try
      {
        if (this.LineStyle == LineStyle.Dash)
        {
          var target = new List<ScreenPoint>();
          var p1 = Transform(ActualMinimumX, Y);
          var plotArea = PlotModel.PlotArea;
          target.Add(new ScreenPoint(plotArea.Left, p1.Y));
          target.Add(new ScreenPoint(plotArea.Right, p1.Y));
          rc.DrawLine(target, PlotModel.Background, StrokeThickness);
        }
        base.Render(rc);
      }
      catch (Exception)
      {
      }
    }
  }
}
