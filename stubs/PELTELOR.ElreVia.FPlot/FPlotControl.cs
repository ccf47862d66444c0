// Stand-in for the plot control of the plot control library (PELTELOR.ElreVia.FPlot), which no part holds; only the
// members the trace appearance dialog's preview (663) uses. It keeps the diagram and axis configurations, lets the
// scaler set the axis ranges, and paints plainly: background, plot area, axis lines, grid, tick labels and descriptions.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.FPlot
{
    /// <summary>Sets the ranges of the plot's axes.</summary>
    public interface IAxisScaler
    {
        /// <summary>Rearranges the axes and sets their ranges (PlotAxis.SetRange).</summary>
        void SetAxisRanges(IList<PlotAxis> axes, IList<PlotDiagram> diags);
    }

    /// <summary>An axis of the plot: its configuration and the range the scaler gave it.</summary>
    public sealed class PlotAxis
    {
        private const int MaxTickSteps = 200;

        public PlotAxis(PlotAxisConfig config)
        {
            Config = config;
            Range = Interval.Identity();
        }

        internal PlotAxisConfig Config { get; }

        public Interval Range { get; private set; }

        public bool UseTickMarkFixedDistance { get; private set; }

        public PlotAxisConfig.EType Type
        {
            get { return Config.Type; }
        }

        public void SetRange(Interval range)
        {
            Range = range;
        }

        public void SetUseTickMarkFixedDistance(bool bUse)
        {
            UseTickMarkFixedDistance = bUse;
        }

        /// <summary>The distance of the major tick marks: the fixed one, or the base distance grown or shrunk by the
        /// configured factors until the range holds 2 to 10 ticks.</summary>
        internal double TickDistance()
        {
            double dSpan = Range.Max - Range.Min;
            if (!(dSpan > 0) || double.IsInfinity(dSpan))
                return 0;
            if (UseTickMarkFixedDistance && Config.dTickMarkFixedDistance > 0)
                return Config.dTickMarkFixedDistance;
            double dDist = Config.dTickMarkBaseDistance > 0 ? Config.dTickMarkBaseDistance : 1;
            int iSteps = 0;
            if (Config.eTickMarkGrowFactors != null)
            {
                using (IEnumerator<uint> grow = Config.eTickMarkGrowFactors.GetEnumerator())
                {
                    while (dSpan / dDist > 10 && iSteps++ < MaxTickSteps && grow.MoveNext())
                        dDist *= Math.Max(1u, grow.Current);
                }
            }
            if (Config.eTickMarkShrinkDivisors != null)
            {
                using (IEnumerator<uint> shrink = Config.eTickMarkShrinkDivisors.GetEnumerator())
                {
                    while (dSpan / dDist < 2 && iSteps++ < MaxTickSteps && shrink.MoveNext())
                        dDist /= Math.Max(1u, shrink.Current);
                }
            }
            return dDist;
        }

        internal string Label(double dValue, double dTickDistance)
        {
            return Config.tValueToStr != null ? Config.tValueToStr(dValue, dTickDistance) : dValue.ToString();
        }
    }

    /// <summary>A diagram of the plot.</summary>
    public sealed class PlotDiagram
    {
        internal PlotDiagram(PlotDiagramConfig config)
        {
            Config = config;
        }

        internal PlotDiagramConfig Config { get; }
    }

    public class FPlotControl : Control
    {
        private IAxisScaler _scaler;
        private int _iUpdateLevel;
        private PlotDiagram _diagram;
        private PlotAxis _xAxis;
        private PlotAxis _yAxis;

        public FPlotControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public bool MixedChannel { get; set; }

        public bool MultiChannel { get; set; }

        public void ChangeScaler(IAxisScaler scaler)
        {
            _scaler = scaler;
            Rescale();
        }

        public void BeginUpdate()
        {
            _iUpdateLevel++;
        }

        public void EndUpdate()
        {
            if (_iUpdateLevel > 0)
                _iUpdateLevel--;
            Rescale();
        }

        public void SetCommonDiagramConfig(PlotDiagramConfig config)
        {
            _diagram = new PlotDiagram(config);
            Rescale();
        }

        public void SetCommonXAxisConfig(PlotAxisConfig config)
        {
            _xAxis = new PlotAxis(config);
            Rescale();
        }

        public void SetCommonYAxisConfig(PlotAxisConfig config)
        {
            _yAxis = new PlotAxis(config);
            Rescale();
        }

        private void Rescale()
        {
            if (_iUpdateLevel > 0)
                return;
            List<PlotAxis> axes = new List<PlotAxis>();
            if (_xAxis != null)
                axes.Add(_xAxis);
            if (_yAxis != null)
                axes.Add(_yAxis);
            List<PlotDiagram> diagrams = new List<PlotDiagram>();
            if (_diagram != null)
                diagrams.Add(_diagram);
            if (_scaler != null && axes.Count > 0)
                _scaler.SetAxisRanges(axes, diagrams);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(_diagram != null ? _diagram.Config.ColBackground : BackColor);
            Rectangle area = new Rectangle(50, 10, Math.Max(1, Width - 60), Math.Max(1, Height - 40));
            if (_diagram != null)
            {
                using (Brush brush = new SolidBrush(_diagram.Config.ColPlotArea))
                    g.FillRectangle(brush, area);
            }
            if (_xAxis != null)
                PaintAxis(g, _xAxis, area, true);
            if (_yAxis != null)
                PaintAxis(g, _yAxis, area, false);
        }

        private void PaintAxis(Graphics g, PlotAxis axis, Rectangle area, bool bHorizontal)
        {
            PlotAxisConfig config = axis.Config;
            Color axisColor = config.sclMajor != null && config.sclMajor.pen != null ? config.sclMajor.pen.Color : ForeColor;
            Font font = Font;
            bool bOwnFont = false;
            if (config.fntLabel != null && !string.IsNullOrEmpty(config.fntLabel.Name) && config.fntLabel.Size > 0)
            {
                font = new Font(config.fntLabel.Name, config.fntLabel.Size, ToFontStyle(config.fntLabel.Flags));
                bOwnFont = true;
            }
            try
            {
                using (Pen axisPen = new Pen(axisColor))
                using (Brush labelBrush = new SolidBrush(config.colLabel.IsEmpty ? ForeColor : config.colLabel))
                {
                    if (bHorizontal)
                        g.DrawLine(axisPen, area.Left, area.Bottom, area.Right, area.Bottom);
                    else
                        g.DrawLine(axisPen, area.Left, area.Top, area.Left, area.Bottom);

                    double dDist = axis.TickDistance();
                    Interval range = axis.Range;
                    if (dDist > 0)
                    {
                        double dSpan = range.Max - range.Min;
                        Pen gridPen = null;
                        if (config.sclMajor != null && config.sclMajor.bGrid && config.sclMajor.penGrid != null)
                        {
                            gridPen = new Pen(config.sclMajor.penGrid.Color);
                            if (config.sclMajor.penGrid.Dashing == EDashing.Small)
                                gridPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                        }
                        float fTick = config.sclMajor != null ? (float)config.sclMajor.dTickMarkLength : 8f;
                        for (double v = Math.Ceiling(range.Min / dDist) * dDist; v <= range.Max + dDist * 1e-9; v += dDist)
                        {
                            float f = (float)((v - range.Min) / dSpan);
                            string stLabel = config.bLabelMajorTickMarks ? axis.Label(v, dDist) : null;
                            if (bHorizontal)
                            {
                                float x = area.Left + f * area.Width;
                                if (gridPen != null)
                                    g.DrawLine(gridPen, x, area.Top, x, area.Bottom);
                                g.DrawLine(axisPen, x, area.Bottom, x, area.Bottom + fTick);
                                if (stLabel != null)
                                    g.DrawString(stLabel, font, labelBrush, x, area.Bottom + fTick);
                            }
                            else
                            {
                                float y = area.Bottom - f * area.Height;
                                if (gridPen != null)
                                    g.DrawLine(gridPen, area.Left, y, area.Right, y);
                                g.DrawLine(axisPen, area.Left - fTick, y, area.Left, y);
                                if (stLabel != null)
                                    g.DrawString(stLabel, font, labelBrush, 0, y);
                            }
                        }
                        if (gridPen != null)
                            gridPen.Dispose();
                    }
                    if (config.bDrawDescription && !string.IsNullOrEmpty(config.stDescription))
                    {
                        if (bHorizontal)
                            g.DrawString(config.stDescription, font, labelBrush, area.Right - 60, area.Bottom + 14);
                        else
                            g.DrawString(config.stDescription, font, labelBrush, area.Left + 4, area.Top);
                    }
                }
            }
            finally
            {
                if (bOwnFont)
                    font.Dispose();
            }
        }

        private static FontStyle ToFontStyle(FontStyleFlags flags)
        {
            FontStyle style = FontStyle.Regular;
            if ((flags & FontStyleFlags.Italic) != 0)
                style |= FontStyle.Italic;
            if ((flags & FontStyleFlags.Bold) != 0)
                style |= FontStyle.Bold;
            if ((flags & FontStyleFlags.Underline) != 0)
                style |= FontStyle.Underline;
            if ((flags & FontStyleFlags.Strikeout) != 0)
                style |= FontStyle.Strikeout;
            return style;
        }
    }
}
