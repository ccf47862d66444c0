using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.Oscilloscope2.Implementations.View
{
    /// <summary>
    /// Linear X axis. It thins tick labels to fit the width, draws dashed vertical grid lines at
    /// whole-number ticks, and marks each visible channel's position with a short line at the right
    /// plot edge.
    /// </summary>
    internal class CustomXAxis : LinearAxis
    {
        private List<ScreenPoint> screenPoints = new List<ScreenPoint>();
        private OxyPen verticalLinePen = new OxyPen(OxyColors.LightGray, 1, LineStyle.Dash, LineJoin.Miter) { DashArray = new[] { 3.0, 3.0 } };

        private List<double> majorLabels;

        private IChannelCollection oscillogramChannels;
        private int labelStep = 1;

        public CustomXAxis()
        {
            // Labels come from LabelFormat, which blanks every tick except each labelStep-th one.
            this.LabelFormatter = LabelFormat;

            // changes
            this.MajorTickSize += 2;
            this.AxisTickToLabelDistance -= 2;
        }

        public override void Render(IRenderContext rc, int pass)
        {
            // determine labelstep
            this.CalulateLabelSize(rc);

            double minxright;
            double minxleft;

            minxleft = this.PlotModel.PlotArea.Left;
            minxright = this.PlotModel.PlotArea.Right;

            if (this.majorLabels != null)
            {
                foreach (var x in this.majorLabels)
                {
                    var v = this.Transform(x);
                    this.SnapTo(minxleft, ref v, 0);
                    this.SnapTo(minxright, ref v, 0);
                }
            }

            // render the named axis
            base.Render(rc, pass);

            // create vertical lines in graph
            if (this.majorLabels != null)
            {
                this.screenPoints.Clear();
                OxyRect clippingRect = this.PlotModel.PlotArea;

                foreach (var x in this.majorLabels)
                {
                    // Only whole-number ticks strictly right of the plot's left edge get a grid
                    // line. Points are added in pairs, top then bottom, and DrawLineSegments draws
                    // each pair as one segment.
                    if (x % 1 == 0)
                    {
                        var screenValue = this.Transform(x);
                        if (screenValue > clippingRect.Left)
                        {
                            this.screenPoints.Add(new ScreenPoint(screenValue, clippingRect.Top));
                            this.screenPoints.Add(new ScreenPoint(screenValue, clippingRect.Bottom));
                        }
                    }
                }

                // draw vertical lines in graph
                rc.DrawLineSegments(this.screenPoints, this.verticalLinePen, true);
            }

            // display channel legend on the right side
            if (this.oscillogramChannels != null)
            {
                OxyRect clippingRect = this.PlotModel.PlotArea;
                rc.SetClip(clippingRect);

                // display legend @ (right) - 2% of the width
                var positionX = clippingRect.Right - clippingRect.Width * 0.02;

                // display channel.Legend during render as proposed by OxyPlot.Wpf.zip
                // Render line as axis line -> actual implementation (which does not display
                //                                                    the legend pixel as required)

                this.screenPoints.Clear();

                foreach (var channel in this.oscillogramChannels)
                {
                    if (!channel.IsVisible || channel.SignalSource == null || channel.Position == null)
                    {
                        continue;
                    }

                    // A channel is matched to its series by comparing the Tag's string with the
                    // channel number. Channels without a LineSeries get no marker.
                    var correspondingLines = this.PlotModel.Series.FirstOrDefault(item => item.Tag.ToString().Equals(channel.Number.ToString()));
                    if (!(correspondingLines is LineSeries))
                    {
                        continue;
                    }

                    // continue since existing ssg is found
                    var positionY = this.PlotModel.DefaultYAxis.Transform(channel.Position.ToDouble());

                    this.screenPoints.Add(new ScreenPoint(clippingRect.Right, positionY));
                    this.screenPoints.Add(new ScreenPoint(positionX, positionY));
                    try
                    {
                        // The channel colour is taken as a packed ARGB value. A drawing error for
                        // one channel is ignored so the other channels are still marked.
                        rc.DrawLine(this.screenPoints, OxyColor.FromUInt32((uint)channel.Color), 3, null, LineJoin.Round, false);
                    }
                    catch
                    {
                    }

                    // Cleared so each channel draws only its own two-point line.
                    this.screenPoints.Clear();
                }

                rc.ResetClip();
            }
        }

        private string LabelFormat(double xValue)
        {
            // With labelStep 0 or no tick list, every label is empty.
            if (this.labelStep == 0 || this.majorLabels == null)
            {
                return string.Empty;
            }

            // always display pos right extreme
            // display every <labelstep> label on screen
            if (this.majorLabels.FindIndex(x => x == xValue) % this.labelStep == 0)
            {
                return xValue.ToString(this.StringFormat);
            }
            else
            {
                return string.Empty;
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

        /// <summary>
        /// calculate labelStep depending on expected number of labels and expected label size.
        /// </summary>
        // This method calculates the labelstep for LABELING - based upon the regular ticks frequency
        // the basic logic: the regular ticks are calculated - labels use "only" every Xth tick
        // which causes a sensitive reduction and regularty of display
        private void CalulateLabelSize(IRenderContext rc)
        {
            // all calculations based upon implentation x = lb+(val-min)/(max-min)*(ub-lb)
            //
            var p2 = this.Transform(this.ActualMaximum);
            var p1 = this.Transform(this.ActualMinimum);

            // A minimum that transforms to screen position 0 is treated as an axis not yet laid
            // out, and the label state is cleared.
            if (p1 == 0)
            {
                this.labelStep = 0;
                this.majorLabels = null;
                return;
            }

            // determine the screen points for tick positions (casted to ease later logic)
            // For the Logic intrnal "CreateTickValues" is used to allow reproducibility and comparability of onscreen
            // representation vs. physical reality of the screen
            this.majorLabels = this.CreateTickValues(this.ActualMinimum, this.ActualMaximum, this.ActualMajorStep, 1000).ToList();

            // determine the label width
            var labelsize = rc.MeasureText(this.ActualMaximum.ToString(this.StringFormat), this.ActualTitleFont, this.ActualTitleFontSize, this.ActualTitleFontWeight);

            // everything +5 - since there shuold be a margin between two labels
            int maxLabelCnt = (int)((p2 - p1) / (labelsize.Width + 5));

            // if we have enough space - label every tick
            if (maxLabelCnt > majorLabels.Count)
            {
                this.labelStep = 1;
                return;
            }

            // For example, 25 ticks with room for 10 gives step 3, so 9 labels are shown.
            this.labelStep = (int)System.Math.Ceiling((double)this.majorLabels.Count / maxLabelCnt);
        }

        public void SetChannelDetails(IChannelCollection channel)
        {
            // There should be only one Channel-Collection, so it will be set again and again
            this.oscillogramChannels = channel;
        }

        /// <summary>Snaps the specified value to a target value.</summary>
        /// <param name="target">The target value.</param>
        /// <param name="v">The value to snap.</param>
        /// <param name="eps">The snapping tolerance.</param>
        protected void SnapTo(double target, ref double v, double eps = 0.5)
        {
            // v is replaced only when strictly within eps of target. For example, target 100, eps
            // 0.5 and v 100.3 give 100.
            if (v > target - eps && v < target + eps)
            {
                v = target;
            }
        }
    }
}
