/*
 * Bottom date-time axis for trend plots. It thins its tick labels to fit the width, then draws a
 * bracket under the axis, a centred title and start and end date captions below the labels.
 * SetFormatXScale picks the major and minor steps and three format strings from the visible span.
 * It reads ActualMinimum and ActualMaximum, so it only gives sensible results after the axis has
 * been ranged. Render recomputes the label step before base rendering, so LabelFormat (the
 * installed LabelFormatter) sees the tick list and step for the current frame. GetToolTip
 * hit-tests a screen point against the bracket band and the label band and returns summary text or
 * the time under the pointer.
 */
namespace Lanrovel.Datalogger.Core.View
{
    using OxyPlot;
    using OxyPlot.Axes;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Time Axis with TimeSpan Label, DateTime Label And Option for Additional Information
    /// </summary>
    public class TrendXAxis : DateTimeAxis
    {
        /// <summary>
        /// Height in pixels of the rectangle drawn under the axis. It is also the padding added to
        /// each label when counting how many labels fit, and the height of the band that GetToolTip
        /// treats as the rectangle.
        /// </summary>
        private const int RectangleSize = 5;


        /// <summary>
        /// Major tick values from the last render, in OLE Automation days. It is null when the axis
        /// minimum sat at screen position zero, and LabelFormat then returns empty labels.
        /// </summary>
        private List<double> majorLabels;

        /// <summary>
        /// Data minimum shown in the tooltip
        /// </summary>
        public double DataMin { get; set; }

        /// <summary>
        /// Data maximum shown in the tooltip
        /// </summary>
        public double DataMax { get; set; }

        /// <summary>
        /// Drawn by Render itself, centred below the tick labels, rather than through the base
        /// class title.
        /// </summary>
        private string _axisTitle;
        /// <summary>
        /// Axis Title
        /// </summary>
        public string AxisTitle
        {
            get
            {
                return _axisTitle;
            }

            set
            {
                _axisTitle = value;
            }
        }

        /// <summary>
        /// Date Time Format to Show In Tooltip with respect to time interval
        /// </summary>
        public string ToolTipFormat
        {
            get
            {
                // Changed only by SetFormatXScale. Until that runs it holds the field's initial
                // format.
                return toolTipFormat;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TrendXAxis" /> class.
        /// </summary>
        public TrendXAxis()
        {
            // AxisDistance (7) also sets how far below the plot area Render draws the rectangle
            // and GetToolTip tests for it.
            this.Position = AxisPosition.Bottom;
            this.AxisTitleDistance = 1;
            this.MinorTickSize = 4;
            this.MinorTicklineColor = OxyColors.Black;
            this.AxisDistance = 7;
            this.MajorGridlineColor = OxyColors.LightGray;
            this.MajorGridlineStyle = LineStyle.Dash;
            this.MajorGridlineThickness = 1;
            this.MinorGridlineStyle = LineStyle.None;
            // Routing all tick text through LabelFormat lets Render thin the labels without
            // changing the tick spacing; tick marks still draw at every step.
            this.LabelFormatter = LabelFormat;
            DataMin = 0.0;
            DataMax = 0.0;
        }

        /// <summary>
        /// Labels a tick only when its position in majorLabels is a multiple of labelStep. With
        /// labelStep 3, ticks 0, 3, 6 and so on get text and the rest stay blank.
        /// </summary>
        private string LabelFormat(double xValue)
        {
            // labelStep 0 with a null list is the state CalulateLabelSize leaves when the axis
            // minimum maps to screen position zero, so no label is drawn then.
            if (labelStep == 0 || majorLabels == null)
            {
                return string.Empty;
            }

            // The lookup uses exact double equality against the values from CreateTickValues. A
            // value that is not found gives index -1, and -1 % labelStep is 0 only when labelStep
            // is 1.
            if (majorLabels.FindIndex(x => x == xValue) % labelStep == 0)            
            {
                return DateTime.FromOADate(xValue).ToString(StringFormat);
            }
            // With zero or one tick there is nothing to thin, so the value is always labelled.
            if ( majorLabels.Count == 0 || majorLabels.Count == 1  )
            {
                return DateTime.FromOADate(xValue).ToString(StringFormat);
            }
            return string.Empty;
        }


        /// <summary>
        /// Renders the Axis On render context.
        /// </summary>
        /// <param name="rc">The rc.</param>
        /// <param name="pass">The pass.</param>
        public override void Render(IRenderContext rc, int pass)
        {
            // Screen x of the two range ends; Transform maps data values to pixels.
            var maximumValue = this.Transform(this.ActualMaximum);
            var minimumValue = this.Transform(this.ActualMinimum);

            //Calculate Label Step For Range
            CalulateLabelSize(rc, minimumValue, maximumValue);

            //Render Base ticks and labels
            base.Render(rc, pass);
            // CalulateLabelSize uses the same zero test, so the tick labels are blank in this case
            // as well.
            if (minimumValue == 0)
            {
                //If Min is zero than no need to render additional information as there no data 
                return;
            }

            double max, min;
            max = maximumValue;
            min = minimumValue;

            // Row just below the plot area, offset by AxisDistance. The rectangle rises
            // RectangleSize pixels from here, and GetToolTip tests that band.
            double axisMinPosition = PlotModel.PlotArea.Bottom + this.AxisDistance;
            //Add Start and End dates Labels
            List<ScreenPoint> points = new List<ScreenPoint>();
            // A 5 px tall rectangle outline from 2 px right of the range start to the range end.
            // With min 60, max 660 and row 407, its corners are (62,402), (62,407), (660,407) and
            // (660,402). It is unfilled and stroked at 0.5 px in the tick colour.
            points.Add(new ScreenPoint(min + 2, axisMinPosition - RectangleSize));
            points.Add(new ScreenPoint(min + 2, axisMinPosition));
            points.Add(new ScreenPoint(max, axisMinPosition));
            points.Add(new ScreenPoint(max, axisMinPosition - RectangleSize));


            rc.DrawPolygon(
                points,
                OxyColors.Transparent,
                TicklineColor,
                0.5,
                null,
                LineJoin.Miter,
                true);
            // The measured size of the whole axis decides how far below the plot the title and
            // date captions go.
            OxySize desireSize = this.Measure(rc);

            // Shared baseline for the title and both captions: the plot bottom plus the measured
            // axis height, minus the tier distance, plus the major tick length and 12 px. Text is
            // bottom-aligned to it.
            double posY = PlotModel.PlotArea.Bottom + desireSize.Height - this.PlotModel.AxisTierDistance + this.MajorTickSize + 12;
            OxySize sizeAxisTitle = rc.MeasureText(_axisTitle,
                                                 ActualFont,
                                                 ActualTitleFontSize,
                                                 ActualTitleFontWeight);
            // The title is drawn only when the axis is wider in pixels than the title text.
            if ((maximumValue - minimumValue) > sizeAxisTitle.Width)
            {

                rc.DrawText(
                    new ScreenPoint((min + max) / 2, posY),
                        _axisTitle,
                        ActualTitleColor,
                        ActualFont,
                        ActualTitleFontSize,
                        ActualTitleFontWeight,
                        0,
                        HorizontalAlignment.Center,
                        VerticalAlignment.Bottom,
                        null);

            }

            string str1 = string.Empty;
            string str2 = string.Empty;

            // The captions use legendFormat, which SetFormatXScale reduces to the year alone for
            // spans over 365 days. Only the start caption is measured, and its width stands in for
            // both.
            str1 = DateTime.FromOADate(ActualMinimum).ToString(this.legendFormat);
            OxySize legend1Size = rc.MeasureText(str1, ActualFont, ActualTitleFontSize, ActualTitleFontWeight);

            str2 = DateTime.FromOADate(ActualMaximum).ToString(this.legendFormat);



            // Both dates need room beside the centred title. For example, a 600 px axis with 60 px
            // dates and a 120 px title needs more than 240 px, so both draw. Otherwise both are
            // dropped, even when the title was drawn.
            if ((maximumValue - minimumValue) > ((2 * legend1Size.Width) + sizeAxisTitle.Width))
            {

                // The start date is left-aligned at the range start and the end date right-aligned
                // at the range end, so both stay inside the axis span.
                rc.DrawText(new ScreenPoint(min, posY),
                                str1,
                                ActualTitleColor,
                                ActualFont,
                                ActualTitleFontSize,
                                ActualTitleFontWeight,
                                0,
                                HorizontalAlignment.Left,
                                VerticalAlignment.Bottom,
                                null);


                rc.DrawText(new ScreenPoint(max, posY),
                                str2,
                                ActualTitleColor,
                                ActualFont,
                                ActualTitleFontSize,
                                ActualTitleFontWeight,
                                0,
                                HorizontalAlignment.Right,
                                VerticalAlignment.Bottom,
                                null);
            }
        }

        /// <summary>
        /// Works out how many ticks to skip between labels from the pixel span (min and max are
        /// screen x) and the width of one label. Example: a 600 px span with 55 px labels fits
        /// (int)(600 / 60) = 10 labels, and 25 ticks give labelStep = ceil(25 / 10) = 3.
        /// </summary>
        private void CalulateLabelSize(IRenderContext rc, double min, double max)
        {
            if (min == 0)
            {
                labelStep = 0;
                majorLabels = null;
                return;
            }
            // The same ticks the base axis draws for ActualMajorStep, capped at 1000. LabelFormat
            // matches against this list by position.
            majorLabels = (from x in CreateTickValues(ActualMinimum, ActualMaximum, ActualMajorStep, 1000)
                           select x).ToList();

            // The label for the maximum stands in for the width of every label. It is measured
            // with the title font, not the tick label font.
            OxySize labelSize = rc.MeasureText(DateTime.FromOADate(this.ActualMaximum).ToString(StringFormat), ActualTitleFont, ActualTitleFontSize, ActualTitleFontWeight);

            int noOfLabelVisible = (int)((max - min) / (labelSize.Width + RectangleSize));

            // If there is room for more labels than ticks, every tick is labelled.
            if (noOfLabelVisible > majorLabels.Count)
            {
                labelStep = 1;
                return;
            }

            labelStep = (int)Math.Ceiling((double)majorLabels.Count / (double)noOfLabelVisible);
        }

        /// <summary>
        /// Gets the tool tip.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns></returns>
        public System.Text.StringBuilder GetToolTip(double x, double y)
        {
            // Uses the same screen geometry as Render, so results match what was last drawn.
            var maximumValue = this.Transform(this.ActualMaximum);
            var minimumValue = this.Transform(this.ActualMinimum);


            double max, min;
            max = maximumValue;
            min = minimumValue;

            // Points outside the range ends in x, or above the rectangle's top in y, get null.
            if (x > min && x < max)
            {
                double axisMinPosition = PlotModel.PlotArea.Bottom + this.AxisDistance;

                // The two inner branches split qualifying points into the rectangle band and the
                // label band below it.
                if (y > axisMinPosition - RectangleSize)
                {
                    // Lower limit of the label band: the plot bottom plus the DesiredSize height
                    // from the last measure.
                    double axisMaxPosition = PlotModel.PlotArea.Bottom + DesiredSize.Height;

                    // Inside the RectangleSize band of the rectangle: a four-line summary of
                    // DataMin, DataMax and the range limits, each written with toolTipFormat.
                    if (y < axisMinPosition)
                    {

                        System.Text.StringBuilder tooltipString = new System.Text.StringBuilder();

                        // DataMin and DataMax are OLE Automation dates set by the caller; the
                        // constructor starts both at 0.0.
                        tooltipString.Append("Data min \t:" + DateTime.FromOADate(DataMin).ToString(toolTipFormat));
                        tooltipString.AppendLine();
                        tooltipString.Append("Data max \t:" + DateTime.FromOADate(DataMax).ToString(toolTipFormat));
                        tooltipString.AppendLine();
                        // Minimum and Maximum are the configured range; ActualMinimum/ActualMaximum
                        // stand in when the axis is auto-ranged.
                        tooltipString.Append("Range min\t:" + DateTime.FromOADate(double.IsNaN(this.Minimum) ? this.ActualMinimum : this.Minimum).ToString(toolTipFormat));
                        tooltipString.AppendLine();
                        tooltipString.Append("Range max\t:" + DateTime.FromOADate(double.IsNaN(this.Maximum) ? this.ActualMaximum : this.Maximum).ToString(toolTipFormat));
                        return tooltipString;
                    }
                    else if (y < axisMaxPosition)
                    {
                        // Below the rectangle and within the axis height: the time under the
                        // pointer, mapped back from screen x by InverseTransform.
                        System.Text.StringBuilder tooltipString = new System.Text.StringBuilder();
                        tooltipString.Append(DateTime.FromOADate(InverseTransform(x)).ToString(toolTipFormat));
                        return tooltipString;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Tick label format, copied into StringFormat by SetFormatXScale; these initial values
        /// apply until it is called.
        /// </summary>
        private string formatXScale = "HH:mm:ss";
        private string toolTipFormat = "dd.MM.yy HH:mm:ss";
        /// <summary>
        /// Format of the start and end date captions drawn by Render.
        /// </summary>
        private string legendFormat = "dd.MM.yy";
        /// <summary>
        /// Number of ticks to advance per printed label: 1 labels every tick and 0 suppresses all
        /// labels. Render rewrites it on each pass.
        /// </summary>
        private int labelStep = 1;
        /// <summary>
        /// Set Format TimeSpan String in case of for DateTime String On Time Duration
        /// </summary>
        public void SetFormatXScale()
        {

            // Span of the visible range. ActualMinimum and ActualMaximum are OLE Automation days,
            // so call this after the axis has been updated.
            TimeSpan t = DateTime.FromOADate(ActualMaximum).Subtract(DateTime.FromOADate(ActualMinimum));
            // Major step in days, because DateTimeAxis values are OLE Automation dates; each band
            // converts its TimeSpan with TotalDays.
            double entiregap = 0;
            // The bands join end to end, from more than 1440 days down to 1 ms or less, so exactly
            // one branch runs. A zero or negative span falls through to the last branch.
            if (t.TotalDays > 1440)// 4 years
            {
                //Show Only Year
                entiregap = TimeSpan.FromDays(3650).TotalDays;
                formatXScale = "yyyy";
                legendFormat = "yyyy";
                toolTipFormat = "dd.MM.yyyy";
            }
            else if (t.TotalDays <= 1440 && t.TotalDays > 730)// 4 to 2 years
            {
                //Show Only Year
                entiregap = TimeSpan.FromDays(365).TotalDays;
                formatXScale = "yyyy";
                legendFormat = "yyyy";
                toolTipFormat = "dd.MM.yyyy";
            }
            else if (t.TotalDays <= 730 && t.TotalDays > 365)//2-1 year
            {
                //"day/month"
                entiregap = TimeSpan.FromDays(60).TotalDays;
                // From here down to 124 days, ticks show day, month and year while the captions
                // still show only the year.
                formatXScale = "dd.MM.yy";
                legendFormat = "yyyy";
                toolTipFormat = "dd.MM.yyyy";

            }
            else if (t.TotalDays <= 365 && t.TotalDays > 123)//365-124 days
            {
                //"day/month"
                entiregap = TimeSpan.FromDays(30).TotalDays;
                formatXScale = "dd.MM.yy";
                legendFormat = "yyyy";
                toolTipFormat = "dd.MM.yyyy";
            }
            else if (t.TotalDays <= 123 && t.TotalDays > 30)//123-31 days
            {
                //"day/month"
                entiregap = TimeSpan.FromDays(30).TotalDays;
                formatXScale = "dd.MM.yy";
                legendFormat = "dd.MM.yy";
                toolTipFormat = "dd.MM.yyyy";
            }
            else if (t.TotalDays <= 30 && t.TotalDays > 14)//30-15 days
            {
                //"Day"
                entiregap = TimeSpan.FromDays(7).TotalDays;
                formatXScale = "dd.MM.yy";
                legendFormat = "dd.MM.yy";
                toolTipFormat = "dd.MM.yyyy HH:mm";

            }
            else if (t.TotalDays <= 14 && t.TotalDays > 2)//14-3 days
            {
                //"Day"
                entiregap = TimeSpan.FromDays(2).TotalDays;
                formatXScale = "dd.MM.yy";
                legendFormat = "dd.MM.yy";
                toolTipFormat = "dd.MM.yyyy HH:mm";
            }
            else if (t.TotalDays <= 2 && t.TotalDays > 1)//2-1 days
            {
                //"Day"
                entiregap = TimeSpan.FromDays(1).TotalDays;
                formatXScale = "dd.MM.yy";
                legendFormat = "dd.MM.yy";
                toolTipFormat = "dd.MM.yyyy HH:mm";
            }
            else if (t.TotalDays <= 1 && t.TotalHours > 6)//day-6 hours
            {
                //"Hour"
                entiregap = TimeSpan.FromHours(6).TotalDays;
                formatXScale = "HH:mm";
                legendFormat = "dd.MM.yy";
                toolTipFormat = "dd.MM.yyyy HH:mm:ss";
            }
            else if (t.TotalHours <= 6 && t.TotalHours > 2)//6-2 hours
            {
                //"Hour"
                entiregap = TimeSpan.FromHours(1).TotalDays;
                formatXScale = "HH:mm";
                legendFormat = "dd.MM.yy";
                toolTipFormat = "dd.MM.yyyy HH:mm:ss";
            }
            else if (t.TotalHours <= 2 && t.TotalHours > 1)//2-1 hrs
            {
                //"Hour"
                entiregap = TimeSpan.FromMinutes(30).TotalDays;
                formatXScale = "HH:mm";
                legendFormat = "dd.MM.yy";
                toolTipFormat = "dd.MM.yyyy HH:mm:ss";
            }
            else if (t.TotalHours <= 1 && t.TotalMinutes > 30)//1-30 mins
            {
                //"Mins"
                entiregap = TimeSpan.FromMinutes(15).TotalDays;
                formatXScale = "HH:mm";
                legendFormat = "dd.MM.yy";
                toolTipFormat = "dd.MM.yyyy HH:mm:ss";
            }
            else if (t.TotalMinutes <= 30 && t.TotalMinutes > 20)//30-20 mins
            {
                //"Mins"
                entiregap = TimeSpan.FromMinutes(10).TotalDays;
                formatXScale = "HH:mm";
                legendFormat = "dd.MM.yy";
                toolTipFormat = "dd.MM.yyyy HH:mm:ss";
            }
            else if (t.TotalMinutes <= 20 && t.TotalMinutes > 10)//20-10 mins
            {
                //"Mins"
                entiregap = TimeSpan.FromMinutes(5).TotalDays;
                formatXScale = "HH:mm";
                legendFormat = "dd.MM.yy";
                toolTipFormat = "dd.MM.yyyy HH:mm:ss";
            }
            else if (t.TotalMinutes <= 10 && t.TotalMinutes > 5)//10-5 mins
            {
                //"Mins"
                entiregap = TimeSpan.FromMinutes(2).TotalDays;
                formatXScale = "HH:mm";
                legendFormat = "dd.MM.yy";
                toolTipFormat = "dd.MM.yyyy HH:mm:ss";
            }
            else if (t.TotalMinutes <= 5 && t.TotalMinutes > 2)//5-3 mins
            {
                //"Mins"
                entiregap = TimeSpan.FromMinutes(1).TotalDays;
                formatXScale = "HH:mm";
                legendFormat = "dd.MM.yy";
                toolTipFormat = "dd.MM.yyyy HH:mm:ss";
            }
            else if (t.TotalMinutes <= 2 && t.TotalSeconds > 30)//2 mins-30 sec
            {
                //"Seconds"
                entiregap = TimeSpan.FromSeconds(30).TotalDays;
                formatXScale = "HH:mm:ss";
                legendFormat = "dd.MM.yy";
                toolTipFormat = "dd.MM.yyyy HH:mm:ss";
            }
            else if (t.TotalSeconds <= 30 && t.TotalSeconds > 20)//30-20 sec
            {
                //"Seconds"
                entiregap = TimeSpan.FromSeconds(10).TotalDays;
                formatXScale = "HH:mm:ss";
                legendFormat = "dd.MM.yy";
                toolTipFormat = "dd.MM.yyyy HH:mm:ss";
            }
            else if (t.TotalSeconds <= 20 && t.TotalSeconds > 10)//20-10 sec
            {
                //"Seconds"
                entiregap = TimeSpan.FromSeconds(2).TotalDays;
                formatXScale = "HH:mm:ss";
                legendFormat = "dd.MM.yy";
                toolTipFormat = "dd.MM.yyyy HH:mm:ss";
            }
            else if (t.TotalSeconds <= 10 && t.TotalSeconds > 5)//10-5 sec
            {
                //"Seconds"
                entiregap = TimeSpan.FromSeconds(2).TotalDays;
                formatXScale = "HH:mm:ss";
                legendFormat = "dd.MM.yy";
                // From a 10-second span downward, tooltips add milliseconds.
                toolTipFormat = "dd.MM.yyyy HH:mm:ss.fff";
            }
            else if (t.TotalSeconds <= 5 && t.TotalSeconds > 2)//5-2 sec
            {
                //"Seconds"
                entiregap = TimeSpan.FromSeconds(2).TotalDays;
                formatXScale = "HH:mm:ss";
                legendFormat = "dd.MM.yy";
                toolTipFormat = "dd.MM.yyyy HH:mm:ss.fff";
            }
            else if (t.TotalSeconds <= 2 && t.TotalMilliseconds > 500)//2-0.5 sec
            {
                //"Milli Seconds"
                entiregap = TimeSpan.FromMilliseconds(500).TotalDays;
                // Below 2 seconds, ticks drop hours and minutes and show seconds with
                // milliseconds.
                formatXScale = "ss.fff";
                legendFormat = "dd.MM.yy";
                toolTipFormat = "dd.MM.yyyy HH:mm:ss.fff";
            }
            else if (t.TotalMilliseconds <= 500 && t.TotalMilliseconds > 100)//500-100 mlsec
            {
                //"Milli Seconds"
                entiregap = TimeSpan.FromMilliseconds(100).TotalDays;
                formatXScale = "ss.fff";
                legendFormat = "dd.MM.yy";
                toolTipFormat = "dd.MM.yyyy HH:mm:ss.fff";
            }
            else if (t.TotalMilliseconds <= 100 && t.TotalMilliseconds > 50)//100-50 mlsec
            {
                //"Milli Seconds"
                entiregap = TimeSpan.FromMilliseconds(50).TotalDays;
                formatXScale = "ss.fff";
                legendFormat = "dd.MM.yy";
                toolTipFormat = "dd.MM.yyyy HH:mm:ss.fff";
            }
            else if (t.TotalMilliseconds <= 50 && t.TotalMilliseconds > 10)//50-10 mlsec
            {
                //"Milli Seconds"
                entiregap = TimeSpan.FromMilliseconds(10).TotalDays;
                formatXScale = "ss.fff";
                legendFormat = "dd.MM.yy";
                toolTipFormat = "dd.MM.yyyy HH:mm:ss.fff";
            }
            else if (t.TotalMilliseconds <= 10 && t.TotalMilliseconds > 1)//10-1 mlsec
            {
                //"Milli Seconds"
                entiregap = TimeSpan.FromMilliseconds(5).TotalDays;
                formatXScale = "ss.fff";
                legendFormat = "dd.MM.yy";
                toolTipFormat = "dd.MM.yyyy HH:mm:ss.fff";
            }
            else if (t.TotalMilliseconds <= 1)//1mlsec
            {
                //"Milli Seconds"
                entiregap = TimeSpan.FromMilliseconds(1).TotalDays / 2;
                formatXScale = "ss.fff";
                legendFormat = "dd.MM.yy";
                toolTipFormat = "dd.MM.yyyy HH:mm:ss.fff";
            }

            // The base axis formats ticks with StringFormat, which LabelFormat and the label-width
            // measurement also use. MinorStep splits each major step into four.
            StringFormat = formatXScale;
            MajorStep = entiregap;
            MinorStep = entiregap / 4;
        }


    }
}
