/*
 * Left linear value axis for trend plots. Besides the base ticks and labels, it draws a rectangle
 * spanning its range and optional up and down arrows at its ends. It can also draw a ten-line
 * dashed grid and, in stack mode, a separator line at the top of any pane whose EndPosition is not
 * 1. Render finds the axis's horizontal slot: its own measured width in stack mode, otherwise its
 * place among the plot's left axes via GetPositionofAxis. Render also stores the rectangle's x and
 * the major tick values that GetToolTip hit-tests against, so tooltips reflect the last render.
 * SetFormatYScale sets a rounded major step and the label and tooltip formats from the current
 * range.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.Datalogger.Core.View
{
    using OxyPlot;
    using OxyPlot.Axes;

    internal class TrendYAxis : LinearAxis
    {
        #region Define Constants

        public const int MaxYAxisDistance = 30;
        /// <summary>
        /// The AxisDistance set by the constructor; Render adds it to the axis offset when placing
        /// the rectangle.
        /// </summary>
        public const int MinYAxisDistance = 8;
        /// <summary>
        /// Pixel width of the range rectangle, and the x tolerance GetToolTip allows to the right
        /// of it.
        /// </summary>
        private const int RectangleSize = 5;
        /// <summary>
        /// Major steps above this value get an exponent format instead of plain digits.
        /// </summary>
        private const double MaxNonExponentialYValue = 500000;



        #endregion

        #region Define Variables

        /// <summary>
        /// Flag to Specifiy Axis Is Stack Mode Or Independent Mode
        /// </summary>
        private bool isStack;
        /// <summary>
        /// Flag to Specify is up arrow visible
        /// </summary>
        private bool isUpArrowVisible;

        /// <summary>
        /// Flag to Specify is down arrow visible
        /// </summary>
        private bool isDownArrowVisible;

        /// <summary>
        /// Flag to Specify is Major GridLine Visible
        /// </summary>
        private bool isMajorGridLine;

        /// <summary>
        /// Screen x positions set by Render; GetToolTip reads axisMinPosition. Both are 0 until the
        /// first render.
        /// </summary>
        private double axisMinPosition;
        private double axisMaxposition;

        private bool _isDataPlotingON;

        private double _dataMin;
        private double _dataMax;

        #endregion

        #region Define Public members

        /// <summary>
        /// Major tick values from the last Render, which GetToolTip scans to snap to a labelled
        /// value. Null before the first render.
        /// </summary>
        List<double> majorTickValues;

        /// <summary>
        /// Gets or sets a value indicating whether the axis is in Stack Mode 
        /// </summary>
        /// <value>
        ///   <c>true</c> if the axis is in stack mode; otherwise, <c>false</c>.
        /// </value>
        public bool IsStack
        {
            get
            {
                return isStack;
            }

            set
            {
                isStack = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether [is up arrow visible].
        /// </summary>
        public bool IsUpArrowVisible
        {
            get
            {
                return isUpArrowVisible;
            }

            set
            {
                isUpArrowVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is down arrow visible].
        /// </summary>
        public bool IsDownArrowVisible
        {
            get
            {
                return isDownArrowVisible;
            }

            set
            {
                isDownArrowVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is major grid line visible].
        /// </summary>
        public bool IsMajorGridLine
        {
            get
            {
                return isMajorGridLine;
            }

            set
            {
                isMajorGridLine = value;
            }
        }

        /// <summary>
        /// Data minimum shown in the tooltip
        /// </summary>
        public double DataMin
        {
            get
            {
                return _dataMin;
            }

            set
            {
                _dataMin = value;
            }
        }

        /// <summary>
        /// Data maximum shown in the tooltip
        /// </summary>
        public double DataMax
        {
            get
            {
                return _dataMax;
            }

            set
            {
                _dataMax = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether data plotting is on.
        /// </summary>
        public bool IsDataPlotingON
        {
            get
            {
                return _isDataPlotingON;
            }

            set
            {
                _isDataPlotingON = value;
            }
        }


        #endregion
        /// <summary>
        /// Number format for tooltips, set by SetFormatYScale. In the decimal cases it has one more
        /// decimal than the label format. It is empty until SetFormatYScale is called.
        /// </summary>
        private string toolTipFormat = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="TrendYAxis" /> class.
        /// </summary>
        public TrendYAxis()
        {
            this.Position = AxisPosition.Left;
            this.MinorTickSize = 0;
            this.IsPanEnabled = true;
            // Base grid lines are off; Render draws its own dashed grid when IsMajorGridLine is
            // set.
            this.MajorGridlineStyle = LineStyle.None;
            this.AxisDistance = TrendYAxis.MinYAxisDistance;
            this.AxisTitleDistance = 20;
        }


        /// <summary>
        /// Renders the Axis On render context.
        /// </summary>
        /// <param name="rc">The rc.</param>
        /// <param name="pass">The pass.</param>
        public override void Render(IRenderContext rc, int pass)
        {
            //Render Normal Tick And Lable
            base.Render(rc, pass);

            double minPosition, maxPosition;


            #region Draw Arrow

            double max, min;

            // Kept for GetToolTip. CreateTickValues yields the major ticks the base axis labels,
            // capped at 1000.
            majorTickValues = (from x in CreateTickValues(ActualMinimum, ActualMaximum, ActualMajorStep, 1000)
                               select x).ToList();

            if (isMajorGridLine)
            {

                OxyPen gridPen = OxyPen.Create(OxyColors.LightGray, 1, LineStyle.Dash);

                //Add Major Grid line
                List<ScreenPoint> grid = new List<ScreenPoint>();
                // Ten evenly spaced dashed lines from the top of the plot area, independent of the
                // tick values. With a 300 px tall area they sit at top, top+30 and so on up to
                // top+270, so there is no line at the bottom edge.
                OxyRect bounds = PlotModel.PlotArea;
                double stepSize = bounds.Height / 10;
                double currentPosY = bounds.Top;
                for (int i = 0; i < 10; i++)
                {
                    grid.Add(new ScreenPoint(bounds.Left, currentPosY));
                    grid.Add(new ScreenPoint(bounds.Right, currentPosY));

                    currentPosY += stepSize;
                }
                // Each consecutive pair of points forms one segment.
                rc.DrawLineSegments(grid, gridPen,true);
            }


            // Screen y of the range ends; on this vertical axis the maximum has the smaller y.
            max = Transform(ActualMaximum);
            min = Transform(ActualMinimum);

            //Calculate Position of Axis
            if (isStack)
            {
                // A stacked axis takes a slot starting at the plot's left edge, as wide as this
                // axis measures.
                minPosition = 0;
                //Get Axis Size
                maxPosition = Measure(rc).Width;
            }
            else
            {
                // Independent mode: the offsets of this axis's slot, measured leftward from the
                // plot area across all left axes.
                GetPositionofAxis(rc, out minPosition, out maxPosition);
            }

            // A non-zero offset is reduced by the tier distance and then AxisDistance is added.
            // With offset 50, tier distance 10 and AxisDistance 8, the rectangle's left edge sits
            // 48 px left of the plot area.
            minPosition = minPosition != 0 ? minPosition - PlotModel.AxisTierDistance : minPosition;
            minPosition += AxisDistance;

            axisMinPosition = PlotModel.PlotArea.Left - minPosition;
            axisMaxposition = maxPosition;

            List<ScreenPoint> points = new List<ScreenPoint>();

            // Rectangle outline RectangleSize wide, with its left edge at axisMinPosition, running
            // from the minimum's y to the maximum's y.
            points.Add(
                new ScreenPoint(axisMinPosition + RectangleSize, min));
            points.Add(
                new ScreenPoint(axisMinPosition, min));


            points.Add(
                new ScreenPoint(axisMinPosition, max));

            points.Add(
                new ScreenPoint(axisMinPosition + RectangleSize, max));

            rc.DrawPolygon(
                points,
                OxyColors.Transparent,
                TicklineColor,
                0.5,
                null,
                LineJoin.Miter,
                true);
            // Stack mode: a solid line across the plot at this axis's top end separates its pane
            // from the one above. It is skipped for the axis whose EndPosition is 1.
            if (isStack && this.EndPosition != 1)
            {
                //Add Major Grid line
                OxyPen gridPen2 = OxyPen.Create(OxyColors.LightGray, 1, LineStyle.Solid);
                List<ScreenPoint> grid2 = new List<ScreenPoint>();
                OxyRect bounds2 = PlotModel.PlotArea;
                grid2.Add(new ScreenPoint(bounds2.Left, max));
                grid2.Add(new ScreenPoint(bounds2.Right, max));
                rc.DrawLineSegments(grid2, gridPen2, true);
            }
            double calculatedX;
            // Stack mode puts the arrows at x = 4 and 10 px beyond the range ends. Independent
            // mode centres them in the axis slot, 5 px inside the ends.
            if (isStack)
            {
                calculatedX = 4;
                min -= (RectangleSize * 2);
                max += (RectangleSize * 2);

            }
            else
            {
                calculatedX = PlotModel.PlotArea.Left - ((maxPosition + minPosition) / 2);
                min += RectangleSize;
                max -= RectangleSize;
            }

            if (isUpArrowVisible)
            {
                // Arrow filled in the tick colour: a 4 px wide shaft 8 px long rising from max, a
                // head spanning x-2 to x+6, and a tip 12 px above the base.
                List<ScreenPoint> pointsUp = new List<ScreenPoint>();
                //Up Arrow

                pointsUp.Add(new ScreenPoint(calculatedX, max));
                pointsUp.Add(new ScreenPoint(calculatedX, max - 8));
                pointsUp.Add(new ScreenPoint(calculatedX - 2, max - 8));
                pointsUp.Add(new ScreenPoint(calculatedX + 2, max - 12));
                pointsUp.Add(new ScreenPoint(calculatedX + 6, max - 8));
                pointsUp.Add(new ScreenPoint(calculatedX + 4, max - 8));
                pointsUp.Add(new ScreenPoint(calculatedX + 4, max));

                rc.DrawPolygon(
                 pointsUp,
                 TicklineColor,
                 OxyColors.Undefined, 1, null,
                 LineJoin.Miter, false);


            }
            if (isDownArrowVisible)
            {
                // Mirror image of the up arrow, pointing down from min.
                List<ScreenPoint> pointsDown = new List<ScreenPoint>();
                //Down Arrow
                pointsDown.Add(new ScreenPoint(calculatedX, min));
                pointsDown.Add(new ScreenPoint(calculatedX, min + 8));

                pointsDown.Add(new ScreenPoint(calculatedX - 2, min + 8));
                pointsDown.Add(new ScreenPoint(calculatedX + 2, min + 12));
                pointsDown.Add(new ScreenPoint(calculatedX + 6, min + 8));
                pointsDown.Add(new ScreenPoint(calculatedX + 4, min + 8));
                pointsDown.Add(new ScreenPoint(calculatedX + 4, min));


                rc.DrawPolygon(
                 pointsDown,
                TicklineColor,
                OxyColors.Undefined, 1, null,
                LineJoin.Miter, false);

            }

            #endregion





        }

        /// <summary>
        /// Walks the plot's left axes in collection order and stops at the one with this axis's
        /// Key. Each measured width is added, with a tier gap before any non-zero width.
        /// minPosition is the running offset before that axis and maxPosition the offset after it.
        /// With two left axes 40 and 50 px wide and tier distance 10, the second axis gets 50 and
        /// 110.
        /// </summary>
        private void GetPositionofAxis(IRenderContext rc, out double minPosition, out double maxPosition)
        {
            minPosition = 0;
            maxPosition = 0;
            double width = 0;
            foreach (LinearAxis item in PlotModel.Axes)
            {
                if (item.Position == AxisPosition.Left)
                {
                    width = item.Measure(rc).Width;
                    minPosition = maxPosition;
                    // Zero-width axes add no tier gap.
                    if (Math.Abs(width) > 0.00001)
                    {
                        maxPosition += PlotModel.AxisTierDistance;
                    }
                    maxPosition += width;

                    // If no Key matches, the offsets cover all left axes.
                    if (Key.Equals(item.Key))
                    {
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Set Format To Division String
        /// </summary>
        public void SetFormatYScale(bool isBinaryScale)
        {

            double entiregap = 0;
            string formatString = string.Empty;
            string toolTipFormatString = string.Empty;
            double diffrence = ActualMaximum - ActualMinimum;
            // Binary scale: integer labels and integer tooltips.
            if (isBinaryScale)
            {
                entiregap = 1;
                formatString = "0";
                toolTipFormatString = "0";

            }
            else
            {

                int num = 0;
                // Scales the span into (1.01, 10.10] and counts powers of ten in num. For a span
                // of 340, two divisions give 3.4 and num = 2. A span of zero or less never reaches
                // that interval, so it keeps the current step and format.
                if (diffrence <= 0)
                {
                    return;
                }
                while (true)
                {
                    if(diffrence > 10.10)
                    {
                        diffrence = diffrence / 10;
                        num++;
                    }
                    else if(diffrence <= 1.01)
                    {
                        diffrence =diffrence * 10;
                        num--;
                    }
                    else
                    {
                        break;
                    }

                }
                //Calclulating gap
                if (diffrence > 5.05)
                {
                    entiregap = 2;
                }
                else if (diffrence > 2.02)
                {
                    entiregap = 1;
                }
                else
                {
                    entiregap = .5;
                }
                entiregap = entiregap * Math.Pow(10, num);

                // Set only for non-binary scales.
                MajorStep = entiregap;
                // Steps above 500000 use a two-digit mantissa with an exponent.
                if (entiregap > MaxNonExponentialYValue)
                {
                    formatString = "00e+0";
                    toolTipFormatString = "00e+0";
                }
                else if (entiregap > .5)
                {
                    formatString = "0";
                    toolTipFormatString = "0.0";
                }
                else
                {
                    // Steps of 0.5 or less get one decimal, plus one more for each factor of ten
                    // needed to lift the step above 0.1. A span of 0.15 gives step 0.05 and one
                    // extra digit, so labels use "0.00" and tooltips "0.000".
                    num = 0;
                    formatString = "0.0";
                    toolTipFormatString = "0.00";
                    while (entiregap <= .1)
                    {
                        entiregap *= 10;
                        num++;
                    }
                    for (int i = 0; i < num; i++)
                    {
                        formatString += "0";
                        toolTipFormatString += "0";
                    }

                }
            }


            // StringFormat drives the base tick labels; toolTipFormat is used only by GetToolTip.
            StringFormat = formatString;
            toolTipFormat = toolTipFormatString;
        }

        /// <summary>
        /// Gets the tool tip.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns></returns>
        public System.Text.StringBuilder GetToolTip(double x, double y)
        {
            var maximumValue = this.Transform(this.ActualMaximum);
            var minimumValue = this.Transform(this.ActualMinimum);

            // Hit-tests against geometry from the last Render. y must lie between the range ends,
            // where the minimum has the larger screen y. x must be no further right than the
            // rectangle's right edge.
            if (y <= minimumValue && y >= maximumValue && x <= (axisMinPosition + RectangleSize))
            {
                // Left edge of the label area: the measured axis width back from the rectangle,
                // moved right by AxisDistance.
                double minPos = axisMinPosition - this.DesiredSize.Width + AxisDistance;
                // On the rectangle itself: a summary of data and range limits in toolTipFormat.
                if (x >= axisMinPosition)
                {

                    System.Text.StringBuilder tooltipString = new System.Text.StringBuilder();
                    tooltipString.Append("Data min \t:" + DataMin.ToString(toolTipFormat));
                    tooltipString.AppendLine();
                    tooltipString.Append("Data max \t:" + DataMax.ToString(toolTipFormat));
                    tooltipString.AppendLine();
                    tooltipString.Append("Range min\t:" + Minimum.ToString(toolTipFormat));
                    tooltipString.AppendLine();
                    tooltipString.Append("Range max\t:" + Maximum.ToString(toolTipFormat));
                    return tooltipString;
                }
                else if (x >= minPos)
                {

                    // Over the labels: snaps to the first major tick within half a pixel of y, so
                    // the tooltip shows the tick's exact value. max comes from y - 0.5 because
                    // screen y grows downward.
                    double? value = null;
                    double max = this.InverseTransform(y - 0.5);
                    double min = this.InverseTransform(y + 0.5);
                    foreach (var item in majorTickValues)
                    {
                        if ( item >= min  && item < max)
                        {
                            value = item;
                            break;
                        }

                    }

                    // If no tick is that close, the value at the pointer is used instead.
                    if (value == null)
                    {
                        value = InverseTransform(y);
                    }
                    System.Text.StringBuilder tooltipString = new System.Text.StringBuilder();
                    tooltipString.Append(((double)value).ToString(toolTipFormat));
                    return tooltipString;
                }
            }
            return null;
        }
    }
}
