/*
 * Draws a linear axis and then adds dashed light-gray horizontal grid lines across the plot area
 * at each whole-number major tick. The two setters let callers set the actual range directly.
 */
using OxyPlot;
using OxyPlot.Axes;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.View
{
    internal class CustomYAxis : LinearAxis
    {
        private OxyPen horizontalGridLinePen = new OxyPen(OxyColors.LightGray, 1, LineStyle.Dash, LineJoin.Miter) { DashArray = new double[] { 3.0, 3.0 } };

        public CustomYAxis()
        {
            // changes
            this.MajorTickSize += 2;
            this.AxisTickToLabelDistance -= 2;
        }

        public override void Render(IRenderContext rc, int pass)
        {
            // render the named axis
            base.Render(rc, pass);

            var majorLabels = this.CreateTickValues(this.ActualMinimum, this.ActualMaximum, this.ActualMajorStep, 1000);

            // create horizontal lines in graph
            if (majorLabels != null)
            {
                foreach (var y in majorLabels)
                {
                    // Only integer tick values get a line: with a step of 0.5 from 0 to 2, lines
                    // appear at 0, 1 and 2 but not at 0.5 or 1.5.
                    if (y % 1 == 0)
                    {
                        OxyRect clippingRect = this.PlotModel.PlotArea;
                        var screenValue = this.Transform(y);
                        // Screen Y grows downward, so a tick on or below the plot's bottom edge
                        // gets no line.
                        if (screenValue < clippingRect.Bottom)
                        {
                            {
                                var lineSegments = new List<ScreenPoint>();
                                lineSegments.Add(new ScreenPoint(clippingRect.Left, screenValue));
                                lineSegments.Add(new ScreenPoint(clippingRect.Right, screenValue));
                                rc.DrawLineSegments(lineSegments, this.horizontalGridLinePen, true);
                            }
                        }
                    }
                }
            }
        }

        public void SetActualMaximum(double value)
        {
            this.ActualMaximum = value;
        }

        public void SetActualMinimum(double value)
        {
            this.ActualMinimum = value;
        }
    }
}
