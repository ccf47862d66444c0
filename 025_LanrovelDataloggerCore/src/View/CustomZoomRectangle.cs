/*
 * Mouse manipulator that turns drags on an OxyPlot view into axis zooming and panning, with the
 * mode chosen from which of the base class's XAxis and YAxis are set. Started saves the X range,
 * relaxes the X range limits and, in rectangle mode, shows an empty rubber band. Delta then runs
 * on each move: it shifts one end of an axis range, pans both ends, or redraws the rectangle.
 * Completed zooms to the rectangle and, in that case, puts the saved X limits back.
 * HideZoomRectangle cancels a drag through a flag that Delta and Completed check. The X range
 * before each applied rectangle zoom goes into a history list.
 */
using OxyPlot;
using OxyPlot.Axes;
using System;
using System.Linq;
using System.Windows.Input;
using System.Collections.Generic;

namespace Lanrovel.Datalogger.Core.View
{
    public class CustomZoomRectangle : MouseManipulator
    {
        /// <summary>
        /// Derived by GetZoomType from which axes are assigned for the current drag.
        /// </summary>
        private enum ZoomType
        {
            OnXAxis,
            OnYAxis,
            XYZoom,
            None
        }
        /// <summary>
        /// Rubber band in screen coordinates, rebuilt on each Delta in XY mode and read by
        /// Completed.
        /// </summary>
        private OxyRect zoomRectangle;
        private bool _isZoomActive;
        private PlotModel plotModel;
        /// <summary>
        /// Set by HideZoomRectangle to cancel the current drag; cleared again by Started and by
        /// Completed's early exit.
        /// </summary>
        private bool _isEscapedPress = false;
        TrendControl trend;
        /// <summary>
        /// XMinRange and XMaxRange hold the X axis MinimumRange and MaximumRange saved by Started
        /// while those limits are lifted for the drag.
        /// </summary>
        private double XMinRange;
        private double XMaxRange;
        /// <summary>
        /// X actual range at the start of a rectangle drag, as (min, max); it goes into history
        /// only if the zoom is applied.
        /// </summary>
        private OxyPlot.ScreenPoint rectZoomBackup_temp;

        /// <summary>
        /// Position from the previous Delta or from Started, used to compute drag offsets.
        /// </summary>
        private ScreenPoint PreviousPosition { get; set; }
        /// <summary>
        /// Pre-zoom X ranges stored as ScreenPoint with X = minimum and Y = maximum, oldest first.
        /// </summary>
        List<ScreenPoint> zoomXList = new List<ScreenPoint>();
        public CustomZoomRectangle(IPlotView plotView, PlotModel plotModel, TrendControl trend) : base(plotView)
        {
            this.plotModel = plotModel;
            this.trend = trend;
        }

        /// <summary>
        /// Computed in Started; when false, Delta does nothing and Completed only restores the
        /// cursor.
        /// </summary>
        private bool IsZoomEnabled { get; set; }

        public bool IsZoomActive
        {
            get
            {
                return this._isZoomActive;
            }

            set
            {
                this._isZoomActive = value;
            }
        }

        /// <summary>
        /// These ScreenPoint properties hold X data ranges as (minimum, maximum), not screen
        /// coordinates.
        /// </summary>
        public ScreenPoint OriginalXScaleBeforeZoom { get; set; }

        public ScreenPoint XScale_Before_RectZoom { get; set; }

        public ScreenPoint XScale_After_RectZoom { get; set; }

        /// <summary>
        /// X range at drag start; single-button X drags keep the opposite end fixed at this value.
        /// </summary>
        public ScreenPoint XScaleBackup { get; set; }

        public override void Completed(OxyMouseEventArgs e)
        {
            base.Completed(e);
            PlotViewExtension.SetCursorTypeEx(this.PlotView, CursorType.Hand);
            // When zoom is disabled or the drag was cancelled, the flag is cleared so the next
            // drag starts fresh, and the axes are left untouched.
            if (!this.IsZoomEnabled || this._isEscapedPress)
            {
                this._isEscapedPress = false;
                e.Handled = true;
                return;
            }

            this.PlotView.HideZoomRectangle();

            // Only rectangle mode zooms here; X-only and Y-only drags have already changed their
            // axes in Delta.
            if (this.IsZoomActive && this.GetZoomType() == ZoomType.XYZoom)
            {
                // A click without a drag gives zero width or height and changes nothing.
                if (zoomRectangle.Width > 0 && zoomRectangle.Height > 0)
                {
                    Axis xaxis = this.plotModel.Axes.FirstOrDefault(x => x.IsHorizontal());
                    foreach (var axis in this.plotModel.Axes)
                    {
                        // Corners are mapped through the horizontal axis paired with each axis in
                        // turn, so p0.Y and p1.Y are in that axis's units.
                        var p0 = xaxis.InverseTransform(this.zoomRectangle.Left, this.zoomRectangle.Top, axis);
                        var p1 = xaxis.InverseTransform(this.zoomRectangle.Right, this.zoomRectangle.Bottom, axis);
                        if (axis.IsHorizontal())
                        {
                            // The X axis is zoomed only for a non-negligible X span; the range
                            // before the zoom is then recorded as the last and original range and
                            // pushed to history.
                            if (Math.Abs(p0.X - p1.X) > 0.00001)
                            {
                                XScale_Before_RectZoom = rectZoomBackup_temp;
                                OriginalXScaleBeforeZoom = rectZoomBackup_temp;
                                zoomXList.Add(rectZoomBackup_temp);
                                axis.Zoom(p0.X, p1.X);
                                XScale_After_RectZoom = new ScreenPoint(axis.ActualMinimum, axis.ActualMaximum);
                            }
                        }
                        else
                        {
                            // A vertical axis is zoomed only when the rectangle overlaps its
                            // screen band, so axes drawn in other bands keep their range.
                            if (zoomRectangle.Bottom > axis.ScreenMin.Y && zoomRectangle.Top < axis.ScreenMax.Y)
                            {
                                if (axis.IsVertical())
                                {
                                    double y0 = p0.Y;
                                    double y1 = p1.Y;

                                    // Edges beyond the axis band are clamped to its ScreenMin or
                                    // ScreenMax before conversion, so the zoom stays within that
                                    // axis's visible part.
                                    if (zoomRectangle.Top < axis.ScreenMin.Y) y0 = xaxis.InverseTransform(this.zoomRectangle.Right, axis.ScreenMin.Y, axis).Y;
                                    if (zoomRectangle.Bottom > axis.ScreenMax.Y) y1 = xaxis.InverseTransform(this.zoomRectangle.Right, axis.ScreenMax.Y, axis).Y;
                                    if (Math.Abs(p0.X - p1.X) > 0.00001)
                                    {
                                        // Called once for each vertical axis, before its range
                                        // changes.
                                        this.trend.GetYAxisRangeBackup_OnRightClick();
                                        axis.Zoom(y0, y1);
                                    }
                                }
                            }
                        }
                    }

                    // The X limits are restored after zooming, so the zoom itself was not
                    // constrained by them.
                    if (this.XAxis != null)
                    {
                        this.XAxis.MinimumRange = XMinRange;
                        this.XAxis.MaximumRange = XMaxRange;
                    }

                    // One redraw after all axes have changed.
                    this.PlotView.InvalidatePlot();
                }
            }

            e.Handled = true;
        }
       

        public override void Delta(OxyMouseEventArgs e)
        {
            if (!this.IsZoomEnabled)
            {
                return;
            }

            var area = this.PlotView.ActualModel.PlotArea;

            // Zoom on X axis
            if (this.GetZoomType() == ZoomType.OnXAxis && this.XAxis != null)
            {
                // Moves outside the X axis screen span are ignored.
                if (this.XAxis.ScreenMin.X > e.Position.X || this.XAxis.ScreenMax.X < e.Position.X)
                {
                    return;
                }

                // Drag zooming is suspended while the first vertical axis reports IsDataPlotingON.
                var trenAxis = this.plotModel?.Axes.FirstOrDefault(x => x.IsVertical()) as TrendYAxis;
                if (trenAxis != null && trenAxis.IsDataPlotingON)
                {
                    return;
                }

                // Offset in data units since the previous move; for example, on an axis showing 0
                // to 100 over 500 pixels, a 5 pixel move to the right gives +1.
                double offsetX = this.XAxis.InverseTransform(e.Position.X) - this.XAxis.InverseTransform(this.PreviousPosition.X);

                if (Mouse.LeftButton == MouseButtonState.Pressed && Mouse.RightButton == MouseButtonState.Pressed)
                {
                    // Pan with left + right button
                    this.XAxis.Pan(this.PreviousPosition, e.Position);
                }
                else if (Mouse.LeftButton == MouseButtonState.Pressed)
                {
                    // The minimum moves opposite to the mouse and is clamped to the axis Minimum.
                    // For example, with a minimum of 10 and an offset of 2, newmin is 8.
                    double newmin = this.XAxis.ActualMinimum - offsetX;

                    if (newmin < this.XAxis.Minimum)
                        newmin = this.XAxis.Minimum;

                    // At or below this visible span, moves that would narrow the range further (a
                    // negative offset raises the minimum) are dropped.
                    if (this.XAxis.ActualMaximum - this.XAxis.ActualMinimum <= 0.000001900554242543880)
                    {
                        if (offsetX < 0)
                        {
                            return;
                        }
                    }

                    // The maximum is pinned to the drag-start value, not the current one.
                    this.XAxis.Zoom(newmin, XScaleBackup.Y);
                    this.PlotView.InvalidatePlot(false);



                }
                else if (Mouse.RightButton == MouseButtonState.Pressed)
                {
                    // Mirror of the left-button case: the maximum moves and is clamped to the axis
                    // Maximum, and a positive offset would narrow the span.
                    double newmax = this.XAxis.ActualMaximum - offsetX;
                    if (newmax > XAxis.Maximum)
                        newmax = XAxis.Maximum;

                    if (this.XAxis.ActualMaximum - this.XAxis.ActualMinimum <= 0.000001900554242543880)
                    {
                        if (offsetX > 0)
                        {
                            return;
                        }
                    }

                    this.XAxis.Zoom(this.XScaleBackup.X, newmax);
                    this.PlotView.InvalidatePlot(false);


                }

            }

            // Zoom on Y axis
            else if (this.GetZoomType() == ZoomType.OnYAxis && this.YAxis != null)
            {

                // Same suspension as in X mode, but checked on the assigned Y axis itself.
                var trenAxis = this.YAxis as TrendYAxis;
                if (trenAxis != null && trenAxis.IsDataPlotingON)
                {
                    return;
                }

                if (this.YAxis.ScreenMin.Y > e.Position.Y || this.YAxis.ScreenMax.Y < e.Position.Y)
                {
                    return;
                }

                double offset = this.YAxis.InverseTransform(e.Position.Y) - this.YAxis.InverseTransform(this.PreviousPosition.Y);

                if (Mouse.LeftButton == MouseButtonState.Pressed && Mouse.RightButton == MouseButtonState.Pressed)
                {
                    // Pan with left + right button
                    this.YAxis.Pan(this.PreviousPosition, e.Position);
                }
                else if (Mouse.LeftButton == MouseButtonState.Pressed)
                {
                    // Zoom with left button
                    double newmin = this.YAxis.ActualMinimum - offset;
                    // Unlike X mode, the other end is taken from the current actual range, and
                    // there is no minimum-span guard.
                    if (newmin < this.YAxis.Minimum)
                        newmin = this.YAxis.Minimum;

                    this.YAxis.Zoom(newmin, this.YAxis.ActualMaximum);
                    this.PlotView.InvalidatePlot(false);
                }
                else if (Mouse.RightButton == MouseButtonState.Pressed)
                {
                    // Zoom with right button
                    double newmax = this.YAxis.ActualMaximum - offset;
                    if (newmax > this.YAxis.Maximum)
                        newmax = this.YAxis.Maximum;

                    this.YAxis.Zoom(this.YAxis.ActualMinimum, newmax);
                    this.PlotView.InvalidatePlot(false);
                }
            }

            // Zoom Rectangle mode
            else if (this.GetZoomType() == ZoomType.XYZoom && this.IsZoomActive)
            {
                // After a cancel, the rectangle stays hidden until the next drag starts.
                if (_isEscapedPress)
                {
                    return;
                }

                // The top-left corner is the smaller of the start and current points, clamped to
                // the plot area; the size is measured from the start to the clamped current point.
                // For example, a start of (100, 50) and a mouse at (60, 80) give x0 = 60, y0 = 50,
                // w = 40 and h = 30.
                double x0 = Math.Min(this.StartPosition.X, e.Position.X);
                double y0 = Math.Min(this.StartPosition.Y, e.Position.Y);

                if (x0 < area.Left)
                {
                    x0 = area.Left;
                }

                if (y0 < area.Top)
                {
                    y0 = area.Top;
                }

                double x1 = e.Position.X;
                double y1 = e.Position.Y;

                if (x1 < area.Left)
                {
                    x1 = area.Left;
                }
                else if (x1 > area.Right)
                {
                    x1 = area.Right;
                }

                if (y1 < area.Top)
                {
                    y1 = area.Top;
                }
                else if (y1 > area.Bottom)
                {
                    y1 = area.Bottom;
                }

                double w = Math.Abs(StartPosition.X - x1);
                double h = Math.Abs(StartPosition.Y - y1);

                this.zoomRectangle = new OxyRect(x0, y0, w, h);
                this.PlotView.ShowZoomRectangle(this.zoomRectangle);
            }

            // The early returns above skip this, so the next offset is then measured from the last
            // handled position.
            this.PreviousPosition = e.Position;
            e.Handled = true;
        }
       
        public override void Started(OxyMouseEventArgs e)
        {
            base.Started(e);
            this._isEscapedPress = false;
            this.PreviousPosition = e.Position;
            // Zooming is allowed if either assigned axis has zoom enabled.
            this.IsZoomEnabled = (this.XAxis != null && this.XAxis.IsZoomEnabled) || (this.YAxis != null && this.YAxis.IsZoomEnabled);

            if (this.XAxis != null)
            {
                XScaleBackup = new OxyPlot.ScreenPoint(XAxis.ActualMinimum, XAxis.ActualMaximum);

                this.XMinRange = this.XAxis.MinimumRange;
                this.XMaxRange = this.XAxis.MaximumRange;
                // Lifting the range limits lets Zoom and Pan go past them during the drag.
                this.XAxis.MinimumRange = 0;
                this.XAxis.MaximumRange = double.PositiveInfinity;
            }

            // The rectangle needs IsZoomActive and the left button; it starts with zero size at
            // the start point.
            if (this.IsZoomEnabled && this.IsZoomActive && Mouse.LeftButton == MouseButtonState.Pressed)
            {
                if (this.GetZoomType() == ZoomType.XYZoom)
                {
                    this.zoomRectangle = new OxyRect(this.StartPosition.X, this.StartPosition.Y, 0, 0);
                    this.PlotView.ShowZoomRectangle(this.zoomRectangle);
                    // XAxis is non-null here because XYZoom requires both axes.
                    rectZoomBackup_temp = new OxyPlot.ScreenPoint(XAxis.ActualMinimum, XAxis.ActualMaximum);
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// X only gives OnXAxis, Y only gives OnYAxis, both give XYZoom, and neither gives None.
        /// </summary>
        private ZoomType GetZoomType()
        {
            ZoomType type = ZoomType.None;
            if (this.XAxis != null && this.YAxis == null)
            {
                type = ZoomType.OnXAxis;
            }

            if (this.YAxis != null && this.XAxis == null)
            {
                type = ZoomType.OnYAxis;
            }

            if (this.XAxis != null && this.YAxis != null)
            {
                type = ZoomType.XYZoom;
            }

            return type;
        }

        /// <summary>
        /// Cancels a rectangle drag in progress: the flag stops Delta from redrawing it and makes
        /// Completed skip the zoom.
        /// </summary>
        public void HideZoomRectangle()
        {
            this._isEscapedPress = true;
            this.zoomRectangle = new OxyRect(0, 0, 0, 0);
            this.PlotView.HideZoomRectangle();
            this.PlotView.InvalidatePlot(true);
        }

        public void ClearZoomHistory()
        {
            zoomXList.Clear();
        }

        /// <summary>
        /// Oldest recorded pre-zoom X range, or (NaN, NaN) when the history is empty, which callers
        /// can test with double.IsNaN.
        /// </summary>
        public OxyPlot.ScreenPoint GetFirstZoom()
        {
            if (zoomXList.Count != 0)
                return zoomXList.First();
            else
                return new ScreenPoint(Double.NaN, Double.NaN);
        }
    }
}
