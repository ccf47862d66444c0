/*
 * Shows time-based channel curves in an OxyPlot chart inside a WPF user control, with one
 * date-time X axis, Y axes created per channel or shared by channels with the same user unit, an
 * optional manual 0–100 Y axis, two draggable vertical rulers and optional marker overlays. The
 * constructor only attaches an empty PlotModel, and IntializeChartControl must run next because
 * most other methods use the X axis, zoom manipulator, controller and rulers it creates without
 * null checks. Callers add axes and series with AddYaxis or AddManualYAxis, push samples through
 * UpdateChartData, and rescale with UpdateYRange or SetStackedYAxis. Zoom state lives in
 * remembered X bounds, two Y range stores keyed by axis key, and the before/after points held by
 * CustomZoomRectangle, which several methods swap between. Every sample set is also copied into
 * dataBackup by series tag so RestoreData can refill series after the chart is rebuilt.
 */
using Lanrovel.Datalogger.Core.HelperClasses;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Lanrovel.Datalogger.Core.View
{
    /// <summary>
    /// Interaction logic for TrendControl.xaml
    /// </summary>
    public partial class TrendControl : UserControl
    {
        /// <summary>
        /// Key of the single date-time X axis; every series binds to it by this key, and the Y-axis
        /// loops skip any axis that carries it.
        /// </summary>
        private const string XAxisKey = "xAxis";
        /// <summary>
        /// Key of the manual Y axis; YAxisCount, UpdateManualYRange and AddManualLineSeries find
        /// that axis by this value.
        /// </summary>
        private const string ManualYAxisKey = "yAxis";
        /// <summary>
        /// Stacked mode flag, set by SetStackedYAxis and read by UpdateYLabel to choose axis
        /// spacing and left padding.
        /// </summary>
        private bool isStackedY = false;
        /// <summary>
        /// Reference plot width in pixels for SetMarkerVisible; the current width divided by it
        /// scales the marker stride, so at 733 the factor is exactly 1.
        /// </summary>
        private double intialPlotWidth = 733;
        /// <summary>
        /// While true, HorizontalAxis_AxisChanged stops refreshing the remembered X bounds, so the
        /// range from before zoom mode was entered is kept.
        /// </summary>
        private bool IsZoomingActive = false;
        private PlotModel plotModel;
        private TrendXAxis horizontalAxis;
        private PlotController plotController;
        private CustomZoomRectangle customZoom;
        /// <summary>
        /// True only during SetXZoom, so that HorizontalAxis_AxisChanged can ignore changes made by
        /// code and react only to user-driven ones.
        /// </summary>
        private bool xAxisManualZoom = false;
        /// <summary>
        /// One entry per channel-owned Y axis, newest at index 0; channels merged by unit share one
        /// entry.
        /// </summary>
        private List<CustomYScale> listYScale = new List<CustomYScale>();
        /// <summary>
        /// Y ranges saved by GetYAxisRangeBackup and reapplied by RestoreYAxisRange, keyed by axis
        /// key.
        /// </summary>
        private Dictionary<string, Tuple<double, double>> yScaleRangeBackup = new Dictionary<string, Tuple<double, double>>();
        /// <summary>
        /// Separate Y range store for the right-click toggle; RestoreYAxisRange_OnRightClick swaps
        /// it with the live ranges on each call.
        /// </summary>
        private Dictionary<string, Tuple<double, double>> yScaleRangeBackup_OnRightClick = new Dictionary<string, Tuple<double, double>>();
        /// <summary>
        /// Last sample set per series tag (the channel number as text), written by UpdateChartData
        /// and replayed by RestoreData.
        /// </summary>
        private Dictionary<string, List<DataPoint>> dataBackup = new Dictionary<string, List<DataPoint>>();
        /// <summary>
        /// Remembered X bounds; NaN means nothing is remembered, and RestoreXRange and RestoreXZoom
        /// do nothing until both hold numbers.
        /// </summary>
        private double rangeMinRemember = double.NaN;
        private double rangeMaxRemember = double.NaN;
        /// <summary>
        /// Last value passed to SetMarkerVisible, reused on resize and after a right-click undo to
        /// rebuild the markers.
        /// </summary>
        private bool isMarkerVisible = false;

        /// <summary>
        /// The two vertical rulers; whichever has LineStyle.Solid counts as the active ruler for
        /// GetRulerTimeValue and SetLineValue, and the dashed one as the other line.
        /// </summary>
        private LineAnnotation lineAnnotation1;
        private LineAnnotation lineAnnotation2;
        /// <summary>
        /// Set between a ruler's left mouse-down and mouse-up; Plot_MouseMove returns early while
        /// either one is true.
        /// </summary>
        private bool IsDraggingRuler1;
        private bool IsDraggingRuler2;

        public delegate void RulerPositionChange(double xValue);
        public delegate void ActiveRulerChange();
        public delegate void HorizontalAxisChange(double xMin, double xMax);

        public TrendControl()
        {
            this.InitializeComponent();
            this.plotModel = new PlotModel()
            {
                PlotType = OxyPlot.PlotType.XY,
                PlotAreaBackground = OxyColors.White,
                Background = OxyColor.FromRgb(242, 242, 242),
            };
            // The model is attached here but stays empty; axes, controller and rulers are only
            // created by IntializeChartControl.
            this.plot.Model = this.plotModel;
            this.plotModel.InvalidatePlot(false);
        }

        /// <summary>
        /// Must run once after construction: it creates the X axis, rulers, controller and zoom
        /// manipulator that later methods use without null checks.
        /// </summary>
        public void IntializeChartControl()
        {
            this.AddXAxis();
            this.InitializeLineAnnaotations();
            this.plotController = new PlotController();

            // Unbind all current event controllers
            this.plotController.UnbindAll();
            // With every default binding removed, wheel zoom and panning are gone, and only the
            // two bindings added in EnableZoom apply.
            this.plot.Controller = this.plotController;

            // EnableZoom binds the mouse buttons to this instance, so the manipulator has to exist
            // before that call.
            this.customZoom = new CustomZoomRectangle(this.plot, this.plotModel, this);
            this.EnableZoom();

            this.plotModel.PlotAreaBorderColor = OxyColors.LightGray;
            this.plotModel.PlotAreaBorderThickness = new OxyThickness(1, 1, 1, 1);
            // A top padding of 32 leaves room above the plot area; ResetChart restores this same
            // padding.
            this.plotModel.Padding = new OxyThickness(0, 32, 20, 15);

            // Handles the right-click undo of a rectangle zoom.
            plotModel.MouseDown += PlotModel_MouseDown;
        }

        /// <summary>
        /// A right-click inside the plot area first raises OnMouseRightButtonClick. When a
        /// rectangle zoom has been recorded and X bounds are remembered, it then returns X to the
        /// before-zoom range and swaps the before and after points. Each ScreenPoint holds an X
        /// range, with X as the minimum and Y as the maximum, as the SetXZoom call shows.
        /// </summary>
        private void PlotModel_MouseDown(object sender, OxyMouseDownEventArgs e)
        {
            if (e.ChangedButton == OxyMouseButton.Right)
            {
                var mousePoint = new ScreenPoint(e.Position.X, e.Position.Y);
                // Clicks on the axes or margins fall outside PlotArea and are ignored.
                if (this.plotModel.PlotArea.Contains(mousePoint))
                {
                    this.OnMouseRightButtonClick?.Invoke(this, EventArgs.Empty);
                    //check if need to undo the zoom after turned on the chart
                    if (!double.IsNaN(customZoom.XScale_After_RectZoom.X) && !double.IsNaN(rangeMinRemember))
                    {
                        if (!double.IsNaN(customZoom.XScale_Before_RectZoom.X))
                        {
                            RestoreXRange();
                            var temp = customZoom.XScale_Before_RectZoom;
                            SetXZoom(customZoom.XScale_Before_RectZoom.X, customZoom.XScale_Before_RectZoom.Y);
                            // Swapping before and after makes right-clicks toggle: the first goes
                            // back to the pre-zoom range, the next to the zoomed range, and so on.
                            customZoom.XScale_Before_RectZoom = customZoom.XScale_After_RectZoom;
                            customZoom.XScale_After_RectZoom = temp;
                            // The Y ranges toggle the same way, because this call swaps its store
                            // with the live ranges.
                            RestoreYAxisRange_OnRightClick();
                            // Markers are rebuilt because their spacing depends on the visible X
                            // span.
                            SetMarkerVisible(isMarkerVisible);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Jumps back to the point returned by customZoom.GetFirstZoom, using X as the minimum and
        /// Y as the maximum, and skips the X and Y change when that point's X is NaN. The zoom
        /// history is cleared in every case.
        /// </summary>
        public void UndoZoomByRightClick()
        {
            var temp = customZoom.GetFirstZoom();
            if (!double.IsNaN(temp.X))
            {
                SetXZoom(temp.X, temp.Y);
                RestoreYAxisRange_OnRightClick();
            }

            customZoom.ClearZoomHistory();
        }

        public void ClearZoomHistory()
        {
            customZoom.ClearZoomHistory();
        }

        /// <summary>
        /// Both buttons start the same CustomZoomRectangle manipulator, and a right-click also
        /// reaches PlotModel_MouseDown.
        /// </summary>
        private void EnableZoom()
        {
            this.plotController.BindMouseDown(OxyMouseButton.Left, new DelegatePlotCommand<OxyMouseDownEventArgs>(
                (view, controller, args) => controller.AddMouseManipulator(view, this.customZoom, args)));

            this.plotController.BindMouseDown(OxyMouseButton.Right, new DelegatePlotCommand<OxyMouseDownEventArgs>(
                (view, controller, args) => controller.AddMouseManipulator(view, this.customZoom, args)));
        }

        /// <summary>
        /// Visible X bounds in OLE Automation date units, the same units DateTime.FromOADate reads
        /// elsewhere in this class.
        /// </summary>
        public double XActualMin
        {
            get { return this.horizontalAxis.ActualMinimum; }
        }

        public double XActualMax
        {
            get { return this.horizontalAxis.ActualMaximum; }
        }

        /// <summary>
        /// True as soon as any channel scale reports curve points; false for an empty list.
        /// </summary>
        public bool HasVisibleCurveData
        {
            get
            {
                bool hasData = false;
                foreach (var item in listYScale)
                {
                    if (item.HasCurvePoints)
                    {
                        hasData = true;
                        break;
                    }
                }

                return hasData;
            }
        }

        public event RulerPositionChange OnRulerPositionChange;
        public event ActiveRulerChange OnActiveRulerChange;

        /// <summary>
        /// Closes the tooltip on every move and reopens it only when the pointer is over the X axis
        /// band, a Y axis band or a ruler. During a ruler drag it returns at once, so the drag
        /// handlers keep control.
        /// </summary>
        private void Plot_MouseMove(object sender, MouseEventArgs e)
        {
            this.toolTipControl.IsOpen = false;
            if (this.IsDraggingRuler1 || this.IsDraggingRuler2)
            {
                return;
            }

            System.Windows.Point temp = e.GetPosition(this.plot);
            ScreenPoint actualPoint = new ScreenPoint(temp.X, temp.Y);
            // PlotAndAxisArea includes the axis bands, so the hand cursor shows over the axes as
            // well as over the plot.
            bool isMouseInPlotArea = this.plotModel.PlotAndAxisArea.Contains(actualPoint);
            this.plot.SetCursorTypeEx(isMouseInPlotArea ? CursorType.Hand : CursorType.Default);
            // A hit tolerance of 2 pixels around the pointer, used by the ruler tests below.
            HitTestArguments args = new HitTestArguments(actualPoint, 2);
            // Below the plot area is the X axis band; left of it are the Y axis bands.
            if (temp.Y > this.plotModel.PlotArea.Bottom)
            {
                StringBuilder tt = this.horizontalAxis.GetToolTip(temp.X, temp.Y);
                if (tt != null)
                {
                    this.toolTipText.Text = tt.ToString();

                    this.toolTipControl.IsOpen = true;
                }
            }
            else if (temp.X < this.plotModel.PlotArea.Left)
            {
                // Each vertical axis is asked in turn and the first one that returns a tooltip
                // wins. Every vertical axis is cast to TrendYAxis here, and AddManualYAxis creates
                // the manual axis as one too.
                foreach (var axis in this.plotModel.Axes.Where(item => item.IsHorizontal() == false))
                {
                    StringBuilder tt = ((TrendYAxis)axis).GetToolTip(temp.X, temp.Y);
                    if (tt != null)
                    {
                        this.toolTipText.Text = tt.ToString();

                        this.toolTipControl.IsOpen = true;
                        break;
                    }
                }
            }

            // The rulers exist only after IntializeChartControl.
            if (this.lineAnnotation1 is null || this.lineAnnotation2 is null)
            {
                return;
            }

            // Hovering a ruler makes it the active, solid one and dashes the other, which changes
            // what GetRulerTimeValue and SetLineValue act on.
            if (this.lineAnnotation1.HitTest(args) != null)
            {
                this.lineAnnotation1.LineStyle = LineStyle.Solid;
                this.lineAnnotation2.LineStyle = LineStyle.Dash;
                this.OnActiveRulerChange?.Invoke();
                this.Refresh();

                //tooltip of the ruler
                this.toolTipText.Text = DateTime.FromOADate(this.lineAnnotation1.X).ToString(this.horizontalAxis.ToolTipFormat);
                this.toolTipControl.IsOpen = true;
                this.plot.SetCursorTypeEx(CursorType.HandLeftRight);

                return;
            }

            if (this.lineAnnotation2.HitTest(args) != null)
            {
                this.lineAnnotation2.LineStyle = LineStyle.Solid;
                this.lineAnnotation1.LineStyle = LineStyle.Dash;
                this.OnActiveRulerChange?.Invoke();
                this.Refresh();

                //tooltip of the ruler
                this.toolTipText.Text = DateTime.FromOADate(this.lineAnnotation2.X).ToString(this.horizontalAxis.ToolTipFormat);
                this.toolTipControl.IsOpen = true;
                this.plot.SetCursorTypeEx(CursorType.HandLeftRight);

                return;
            }

            // No ruler is under the pointer.
            this.plot.SetCursorTypeEx(CursorType.Hand);
        }

        /// <summary>
        /// Marker spacing scales with the plot width, so the markers are rebuilt on resize.
        /// </summary>
        private void Plot_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.SetMarkerVisible(this.isMarkerVisible);
        }

        /// <summary>
        /// Escape cancels a rectangle zoom in progress, but only while zoom mode is on.
        /// </summary>
        private void Plot_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape && this.customZoom != null && this.customZoom.IsZoomActive)
            {
                this.customZoom.HideZoomRectangle();
            }
        }

        /// <summary>
        /// Clears the text element's own ToolTip property and closes the popup; toolTipText.Text is
        /// left as it is.
        /// </summary>
        public void ResetToolTip()
        {
            this.toolTipText.ToolTip = string.Empty;
            this.toolTipControl.IsOpen = false;
        }

        /// <summary>
        /// Records the actual range of every axis except X, the manual axis included. The store is
        /// cleared first and stays empty when no channel scales exist.
        /// </summary>
        public void GetYAxisRangeBackup()
        {
            this.yScaleRangeBackup.Clear();
            if (this.listYScale.Count <= 0)
            {
                return;
            }

            foreach (var item in this.plotModel.Axes)
            {
                if (item.Key == XAxisKey)
                {
                    continue;
                }

                this.yScaleRangeBackup.Add(item.Key, new Tuple<double, double>(item.ActualMinimum, item.ActualMaximum));
            }
        }

        /// <summary>
        /// Same capture as GetYAxisRangeBackup, but into the store used by
        /// RestoreYAxisRange_OnRightClick.
        /// </summary>
        public void GetYAxisRangeBackup_OnRightClick()
        {
            this.yScaleRangeBackup_OnRightClick.Clear();
            if (this.listYScale.Count <= 0)
            {
                return;
            }

            foreach (var item in this.plotModel.Axes)
            {
                if (item.Key == XAxisKey)
                {
                    continue;
                }

                this.yScaleRangeBackup_OnRightClick.Add(item.Key, new Tuple<double, double>(item.ActualMinimum, item.ActualMaximum));
            }
        }

        /// <summary>
        /// Re-zooms each Y axis that has a saved range and leaves axes added after the backup as
        /// they are. The store is not cleared, so it can be applied again.
        /// </summary>
        public void RestoreYAxisRange()
        {
            foreach (var item in this.plotModel.Axes)
            {
                if (item.Key == XAxisKey || !this.yScaleRangeBackup.ContainsKey(item.Key))
                {
                    continue;
                }

                item.Zoom(yScaleRangeBackup[item.Key].Item1, yScaleRangeBackup[item.Key].Item2);
            }
        }

        /// <summary>
        /// Swaps the live and saved Y ranges: it snapshots the current ranges, applies the saved
        /// ones, then keeps the snapshot as the new store. For example, an axis showing 0..50 with
        /// 0..100 saved moves to 0..100, and the store then holds 0..50, so a second call goes
        /// back.
        /// </summary>
        public void RestoreYAxisRange_OnRightClick()
        {
            var B4ZoomYScaleRange = new Dictionary<string, Tuple<double, double>>();
            if (this.listYScale.Count > 0)
            {
                foreach (var item in this.plotModel.Axes)
                {
                    if (item.Key == XAxisKey)
                    {
                        continue;
                    }

                    B4ZoomYScaleRange.Add(item.Key, new Tuple<double, double>(item.ActualMinimum, item.ActualMaximum));
                }
            }

            foreach (var item in this.plotModel.Axes)
            {
                if (item.Key == XAxisKey || !this.yScaleRangeBackup_OnRightClick.ContainsKey(item.Key))
                {
                    continue;
                }

                item.Zoom(yScaleRangeBackup_OnRightClick[item.Key].Item1, yScaleRangeBackup_OnRightClick[item.Key].Item2);
            }

            // Replacing the store keeps the toggle going; with no channel scales the snapshot is
            // empty, so the next call restores nothing.
            this.yScaleRangeBackup_OnRightClick = B4ZoomYScaleRange;
        }

        public double RangeMinRemember
        {
            get
            {
                return rangeMinRemember;
            }

            set
            {
                rangeMinRemember = value;
            }
        }

        public double RangeMaxRemember
        {
            get
            {
                return rangeMaxRemember;
            }

            set
            {
                rangeMaxRemember = value;
            }
        }

        /// <summary>
        /// HorizontalAxis_AxisChanged calls this whenever zoom mode is off, so the remembered
        /// bounds follow every user pan or zoom outside zoom mode.
        /// </summary>
        public void GetBackupXAxisRange()
        {
            this.rangeMinRemember = this.horizontalAxis.ActualMinimum;
            this.rangeMaxRemember = this.horizontalAxis.ActualMaximum;
        }

        /// <summary>
        /// Also sets the zoom's before-point to NaN, which keeps PlotModel_MouseDown from undoing
        /// until a new point is recorded.
        /// </summary>
        public void ResetBackupXAxisRange()
        {
            rangeMaxRemember = rangeMinRemember = double.NaN;
            this.customZoom.XScale_Before_RectZoom = new ScreenPoint(double.NaN, double.NaN);
        }

        /// <summary>
        /// Applies the remembered X bounds only when both are numbers.
        /// </summary>
        public void RestoreXRange()
        {
            if (!double.IsNaN(this.rangeMinRemember) && !double.IsNaN(this.rangeMaxRemember))
            {
                var min= this.rangeMinRemember;
                var max= this.rangeMaxRemember;
                SetXZoom(min, max);
            }
        }

        /// <summary>
        /// Applies the remembered bounds under the same NaN check as RestoreXRange.
        /// </summary>
        public void RestoreXZoom()
        {
            if (!double.IsNaN(this.rangeMinRemember) && !double.IsNaN(this.rangeMaxRemember))
            {
                SetXZoom(this.rangeMinRemember, this.rangeMaxRemember);
            }
        }

        /// <summary>
        /// Keeps this control's flag and the manipulator's flag in step; the local flag stops X
        /// range remembering while zooming.
        /// </summary>
        public void ActivateZoom(bool isZoom)
        {
            this.IsZoomingActive = isZoom;
            this.customZoom.IsZoomActive = isZoom;
            this.Refresh();
        }

        /// <summary>
        /// Binary scales always get false, whatever is passed; the other scales take the argument.
        /// </summary>
        public void SetDataPlotingOn(bool isDataPloting)
        {
            foreach (var item in this.listYScale)
            {
                if (item.IsBinaryScale)
                {
                    item.YAxis.IsDataPlotingON = false;
                }
                else
                {
                    item.YAxis.IsDataPlotingON = isDataPloting;
                }
            }
        }

        /// <summary>
        /// Clears scales, series, rulers and Y axes but keeps the existing X axis object, so
        /// horizontalAxis and its AxisChanged handler stay valid; a new X axis is made only when
        /// none is found. dataBackup is not touched, so RestoreData can still refill series that
        /// come back with the same tags.
        /// </summary>
        public void ResetChart()
        {
            this.customZoom.ClearZoomHistory();
            this.listYScale.Clear();
            this.plotModel.Series.Clear();
            // Clearing annotations also removes both rulers; SetRuler1Visibility and
            // SetRuler2Visibility add them back.
            this.plotModel.Annotations.Clear();

            var xAxis = this.plotModel.Axes.FirstOrDefault(item => item.Key.Equals(XAxisKey));
            // Padding returns to the value from IntializeChartControl, dropping the wider left
            // padding of the manual axis.
            this.plotModel.Padding = new OxyThickness(0, 32, 20, 15);
            this.plotModel.Axes.Clear();
            if (xAxis != null)
            {
                this.plotModel.Axes.Add(xAxis);
            }
            else
            {
                this.AddXAxis();
            }

            this.Refresh();
        }

        private void AddXAxis()
        {
            this.horizontalAxis = new TrendXAxis
            {
                Maximum = DateTimeAxis.ToDouble(DateTime.Now),
                Minimum = DateTimeAxis.ToDouble(DateTime.Now.AddSeconds(-20)),
                Key = XAxisKey,
                StringFormat = "HH:mm:ss",
                AxisTitle = "Time",
                FormatAsFractions = true,
                DataMax = 14.0,
                DataMin = 14.0
            };

            // Every X range change, from the user or from code, goes through
            // HorizontalAxis_AxisChanged, and xAxisManualZoom filters out the ones made by code.
            this.horizontalAxis.AxisChanged += this.HorizontalAxis_AxisChanged;

            this.plotModel.Axes.Add(this.horizontalAxis);
        }

        /// <summary>
        /// Method to add Y axis based on certain conditions 
        /// 1. If Channel is not a binary channel, we try to search in all the axis to check if the channel's usr unit is matching. 
        ///  a) If matched we combine this channel to the axis
        ///  b) If NOT matched, we create a new axis against this channel
        /// 2. If channel is binary, we create new axis against this channel
        /// </summary>
        /// <param name="channel">Channel for which Y scale need to be added</param>
        /// <param name="viewYScaleLabel">To bind th ychannel axis</param>
        /// <returns></returns>
        public bool AddYaxis(IChannel channel, bool viewYScaleLabel)
        {
            // Hidden channels get no axis and no series.
            if (!channel.Visible)
            {
                return false;
            }

            // Binary channels never share an axis; they always go on to create a new one.
            if (!Utility.IsBinaryChannel(channel))
            {
                foreach (var item in this.listYScale)
                {

                    if (!item.IsBinaryScale)
                    {
                        foreach (var associatedChannel in item.AssociatedChannels)
                        {
                            // A match needs both units non-empty, the existing unit different from
                            // Strings.DefaultUnit in any casing, and the trimmed units equal under
                            // a case-sensitive ordinal comparison; for example " mV" matches "mV",
                            // but "MV" does not.
                            if (!string.IsNullOrEmpty(channel.Variable.UserUnit) && !string.IsNullOrEmpty(associatedChannel.Variable.UserUnit) && !associatedChannel.Variable.UserUnit.Equals(Strings.DefaultUnit, StringComparison.OrdinalIgnoreCase) && channel.Variable.UserUnit.Trim().Equals(associatedChannel.Variable.UserUnit.Trim()))
                            {
                                //we have found the existing Y axis with same user unit
                                item.AddAssociatedChannel(channel);
                                if (viewYScaleLabel)
                                {
                                    // The channel number is appended after a comma, so a title
                                    // ending in "3" ends in "3,5" once channel 5 joins.
                                    item.YAxis.Title = $"{item.YAxis.Title},{Convert.ToString(channel.ChannelNumber, CultureInfo.InvariantCulture)}";
                                }

                                // A shared axis no longer belongs to one curve's colour, so its
                                // text, title and tick lines turn black.
                                item.YAxis.TextColor = OxyColors.Black;
                                item.YAxis.TitleColor = item.YAxis.TextColor;
                                item.YAxis.TicklineColor = item.YAxis.TextColor;
                                this.AddLineSeries(channel.CurveColor, item.YAxis.Key, channel.ChannelNumber.ToString());
                                // False means no new axis was created, although the series was
                                // still added on the shared axis.
                                return false;
                            }
                        }
                    }
                }
            }

            // The new axis is keyed by the channel number, which is also the series tag, so the
            // axis and its series share the same string.
            TrendYAxis verticalAxis = new TrendYAxis()
            {
                Position = AxisPosition.Left,
                Key = $"{channel.ChannelNumber}",
                TextColor = OxyColor.FromArgb(channel.CurveColor.A, channel.CurveColor.R, channel.CurveColor.G, channel.CurveColor.B),
            };

            verticalAxis.TitleColor = verticalAxis.TextColor;
            verticalAxis.TicklineColor = verticalAxis.TextColor;
            // Starts with the same fixed bounds, view and 0..1 data range that CalculateYRange
            // gives a binary scale; UpdateYRange replaces them for non-binary scales.
            verticalAxis.Maximum = -0.2;
            verticalAxis.Minimum = 1.2;
            verticalAxis.Zoom(-0.19, 1.9);
            verticalAxis.DataMax = 1;
            verticalAxis.DataMin = 0;

            verticalAxis.AxisChanged += this.VerticalAxis_AxisChanged;
            // The tier equals the number of scales already present, so each new axis sits one tier
            // further out.
            verticalAxis.PositionTier = this.listYScale.Count;
            this.AddLineSeries(channel.CurveColor, verticalAxis.Key, channel.ChannelNumber.ToString());

            // An axis with this key is not inserted twice, but the series above and the scale
            // entry below are still added.
            if (this.plotModel.Axes.FirstOrDefault(item => item.Key == verticalAxis.Key) is null)
            {
                this.plotModel.Axes.Insert(0, verticalAxis);
            }

            // Only the first axis draws major grid lines.
            if (this.listYScale.Count == 0)
            {
                verticalAxis.IsMajorGridLine = true;
            }

            if (viewYScaleLabel)
            {
                verticalAxis.Title = Strings.Channel + "  " +
                                                  Convert.ToString(channel.ChannelNumber, CultureInfo.InvariantCulture);
            }
            else
            {
                verticalAxis.Title = string.Empty;
            }

            // Index 0 keeps listYScale in the same newest-first order as the inserted axes.
            this.listYScale.Insert(0, new CustomYScale(channel, verticalAxis));

            return true;
        }

        /// <summary>
        /// Adds a shared black Y axis with a 0..100 view, bounds of -1..101 and an absolute floor
        /// of -5, and widens the left padding to 60 to make room for it. Its series come from
        /// AddManualLineSeries. RestoreData calls this when only the X axis is left.
        /// </summary>
        public void AddManualYAxis()
        {
            TrendYAxis verticalAxis = new TrendYAxis()
            {
                Key = ManualYAxisKey,
                TextColor = OxyColors.Black,
                Title = string.Empty,
                Maximum = 101,
                Minimum = -1,
                DataMax = 0,
                DataMin = 0,
                IsMajorGridLine = true,
                AbsoluteMinimum = -5,
            };

            verticalAxis.Zoom(0, 100);
            verticalAxis.SetFormatYScale(false);
            this.plotModel.Padding = new OxyThickness(60, 15, 20, 15);
            this.plotModel.Axes.Add(verticalAxis);
        }

        /// <summary>
        /// Binds the channel's series to the manual axis and skips hidden channels.
        /// </summary>
        public void AddManualLineSeries(IChannel channel)
        {
            if (!channel.Visible)
            {
                return;
            }

            this.AddLineSeries(channel.CurveColor, ManualYAxisKey, channel.ChannelNumber.ToString());
        }

        /// <summary>
        /// Series are found later by Tag, which callers pass as the channel number text;
        /// UpdateChartData, RestoreData and DeleteData rely on that same text.
        /// </summary>
        private void AddLineSeries(Color clr, string yKey, string tag)
        {
            LineSeries lineSeries = new LineSeries
            {
                Color = OxyColor.FromArgb(clr.A, clr.R, clr.G, clr.B),
                XAxisKey = XAxisKey,
                YAxisKey = yKey,
                Tag = tag,
                IsVisible = true,
                LineStyle = LineStyle.Solid,
                StrokeThickness = 1.0,
            };

            this.plotModel.Series.Add(lineSeries);
        }

        /// <summary>
        /// Copies the arrays into dataBackup first, even when no series has this tag yet, then
        /// replaces the series' points and slides the X window so its right edge is the last sample
        /// while its width stays the same. yValue must be at least as long as xValue; error is not
        /// read. An empty xValue changes nothing.
        /// </summary>
        public void UpdateChartData(string tag, double[] xValue, double[] yValue, int[] error, bool needRefresh = true)
        {
            if (xValue.Length == 0)
            {
                return;
            }

            //data backup
            var points = new List<DataPoint>();
            for (int i = 0; i < xValue.Length; i++)
            {
                points.Add(new DataPoint(xValue[i], yValue[i]));
            }

            if (dataBackup.ContainsKey(tag))
            {
                dataBackup[tag] = points;
            }
            else
            {
                dataBackup.Add(tag, points);
            }

            ////data plot
            var serie = this.plotModel.Series.FirstOrDefault(item => item.Tag.ToString() == tag);
            if (serie == null)
            {
                return;
            }

            var lineSerie = this.plotModel.Series.FirstOrDefault(item => item.Tag.ToString() == tag) as LineSeries;
            lineSerie.Points.Clear();
            lineSerie.Points.AddRange(points);
            // The last x is taken as the newest sample, so xValue is expected in ascending order.
            double xMax = xValue[(xValue.Length - 1)];

            //on auto scroll of xto show last data
            double xMin = horizontalAxis.ActualMinimum + (xMax - horizontalAxis.ActualMaximum);
            // For example, a visible range of 100..120 with a newest x of 125 gives xMin 105, so
            // the window becomes 105..125 and keeps its 20-unit width.
            SetXZoom(xMin, xMax);

            // DataMin and DataMax drive the marker density in SetMarkerVisible and reflect only
            // the latest call.
            this.horizontalAxis.DataMin = xValue[0];
            this.horizontalAxis.DataMax = xValue[xValue.Length - 1];

            if (needRefresh)
            {
                this.Refresh();
            }
        }

        /// <summary>
        /// When at least one Y axis is present, appends each backed-up point list to the series
        /// with the same tag and scrolls X so the right edge sits at the last restored sample,
        /// keeping the window width as UpdateChartData does. When only the X axis is left, it adds
        /// the manual axis instead and restores no data. Any exception is written to the console
        /// and swallowed.
        /// </summary>
        public void RestoreData()
        {
            try
            {
                if (plotModel.Axes.Count > 1)
                {
                    double xMax = 0;
                    foreach (var data in dataBackup)
                    {
                        var lineSerie = this.plotModel.Series.FirstOrDefault(item => item.Tag.ToString() == data.Key) as LineSeries;
                        if (lineSerie != null)
                        {
                            lineSerie.Points.AddRange(data.Value);
                            // xMax and the data bounds end up taken from the last dictionary entry
                            // that had a matching series.
                            xMax = data.Value[data.Value.Count - 1].X;

                            //on auto scroll of xto show last data
                            horizontalAxis.DataMin = data.Value[0].X;
                            horizontalAxis.DataMax = data.Value[data.Value.Count - 1].X;
                        }
                    }

                    // Zero stands for nothing restored, so no scroll happens when no tag matched.
                    if (xMax != 0)
                    {
                        double xMin = horizontalAxis.ActualMinimum + (xMax - horizontalAxis.ActualMaximum);
                        SetXZoom(xMin, xMax);
                    }
                }
                else
                {
                    this.AddManualYAxis();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Only the backup is removed; the series and its points stay on the chart.
        /// </summary>
        public void DeleteData(int curveNumber)
        {
            this.dataBackup.Remove(curveNumber.ToString());
        }

        /// <summary>
        /// InvalidatePlot(false) redraws without reprocessing the series data, so axis and style
        /// changes show while the points stay as loaded.
        /// </summary>
        public void Refresh()
        {
            this.plotModel.InvalidatePlot(false);
        }

        /// <summary>
        /// In stacked mode, each vertical axis gets an equal band of the height, all on tier 0.
        /// Otherwise every axis spans the full height on its own tier, with tiers following the
        /// order of Axes.
        /// </summary>
        public void SetStackedYAxis(bool isStack)
        {
            this.isStackedY = isStack;
            if (isStack)
            {
                this.plotModel.Padding = new OxyThickness(20, 15, 20, 15);
                var index = 1;
                // For example, three vertical axes give bands of 0..0.333, 0.333..0.667 and
                // 0.667..1.0; the last band is forced to end at exactly 1.0 so rounding leaves no
                // gap.
                var tierCount = this.plotModel.Axes.Where(item => item.IsVertical()).ToList().Count;
                var percentage = 1.0 / tierCount;
                double prevposition = 0;

                foreach (var axis in this.plotModel.Axes.Where(item => item.IsVertical()))
                {
                    // Every vertical axis is cast to TrendYAxis, the manual one included.
                    var verticalaxis = (TrendYAxis)axis;
                    verticalaxis.IsStack = isStack;
                    verticalaxis.PositionTier = 0;
                    verticalaxis.AxisDistance = 8;
                    axis.StartPosition = prevposition;
                    axis.EndPosition = prevposition = prevposition + percentage;
                    if (index == tierCount)
                    {
                        axis.EndPosition = 1.0;
                    }

                    index++;
                }
            }
            else
            {
                var index = 0;
                foreach (var axis in this.plotModel.Axes.Where(item => item.IsVertical()))
                {
                    var verticalaxis = (TrendYAxis)axis;
                    if (verticalaxis.Key.Equals(XAxisKey))
                    {
                        continue;
                    }

                    verticalaxis.IsStack = isStack;
                    verticalaxis.AxisDistance = 8;
                    // The first axis sits 8 from the plot; later ones sit 2 away when titled and
                    // 30 away when untitled.
                    if (index != 0)
                    {
                        verticalaxis.AxisDistance = 2;
                    }

                    if (index != 0 && string.IsNullOrEmpty(verticalaxis.Title))
                    {
                        verticalaxis.AxisDistance = 30;
                    }

                    verticalaxis.PositionTier = index;
                    verticalaxis.StartPosition = 0;
                    verticalaxis.EndPosition = 1;
                    index++;
                }
            }
			
			this.Refresh();
        }

        /// <summary>
        /// Counts Y axes as all axes minus the X axis, except that the manual axis alone with X
        /// counts as 0.
        /// </summary>
        public int YAxisCount()
        {
            if (this.plotModel.Axes.Count == 2)
            {
                var manualAxis = this.plotModel.Axes.FirstOrDefault(item => item.Key.Equals(ManualYAxisKey));
                var xAxis = this.plotModel.Axes.FirstOrDefault(item => item.Key.Equals(XAxisKey));

                if (manualAxis != null && xAxis != null)
                {
                    return 0;
                }
            }

            return this.plotModel.Axes.Count - 1;
        }

        /// <summary>
        /// Sets the bounds, data range and visible range of the manual axis to the same min..max,
        /// and does nothing when no manual axis exists. The arguments come max first, then min.
        /// </summary>
        public void UpdateManualYRange(double max, double min, bool needRefresh = true)
        {
            TrendYAxis verticalAxis = this.plotModel.Axes.FirstOrDefault(item => item.Key.Equals(ManualYAxisKey)) as TrendYAxis;
            if (verticalAxis == null)
            {
                return;
            }

            verticalAxis.Maximum = max;
            verticalAxis.Minimum = min;
            verticalAxis.DataMax = max;
            verticalAxis.DataMin = min;
            verticalAxis.Zoom(min, max);
            verticalAxis.SetFormatYScale(false);

            if (needRefresh)
            {
                this.Refresh();
            }
        }

        /// <summary>
        /// originalHeight is used only while the plot has no laid-out height.
        /// </summary>
        public void UpdateYRange(int originalHeight)
        {
            foreach (var item in this.listYScale)
            {
                this.CalculateYRange(item, originalHeight);
            }
        }

        /// <summary>
        /// Rebuilds every channel axis title as Strings.Channel, two spaces, then the channel
        /// numbers joined by commas, or clears it when labels are hidden. It then sets spacing and
        /// left padding for the current stacked state. index counts only the axes actually found in
        /// the model.
        /// </summary>
        public void UpdateYLabel(bool isVisible)
        {
            int index = 0, i = 0;
            for (int j = 0; j < this.listYScale.Count; j++)
            {
                CustomYScale customYScale = this.listYScale[j];
                i = 0;
                var axis = this.plotModel.Axes.FirstOrDefault(item => item.Key.Equals(customYScale.YAxis.Key));
                if (axis != null)
                {
                    if (isVisible)
                    {
                        foreach (var channel in customYScale.AssociatedChannels)
                        {
                            if (i == 0)
                            {
                                axis.Title = Strings.Channel + "  " +
                                                                  Convert.ToString(channel.ChannelNumber, CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                axis.Title = axis.Title + "," +
                                             Convert.ToString(channel.ChannelNumber, CultureInfo.InvariantCulture);
                            }

                            i++;
                        }
                    }
                    else
                    {
                        axis.Title = string.Empty;
                    }

                    // When not stacked, untitled axes after the first need the wider 30 gap,
                    // matching SetStackedYAxis.
                    if (index != 0 && isVisible == false && this.isStackedY == false)
                    {
                        axis.AxisDistance = 30;
                    }
                    else
                    {
                        axis.AxisDistance = 8;
                    }

                    index++;
                }
            }

            // Stacked axes with hidden labels get 30 of left padding; every other case gets 20.
            if (this.isStackedY && !isVisible)
            {
                this.plotModel.Padding = new OxyThickness(30, this.plotModel.Padding.Top, 20, 15);
            }
            else
            {
                this.plotModel.Padding = new OxyThickness(20, this.plotModel.Padding.Top, 20, 15);
            }

            this.plotModel.InvalidatePlot(false);
        }

        /// <summary>
        /// Binary scales get fixed bounds and a 0..1 data range. Other scales take the scale's data
        /// range, or its configured range when the data range is flat, and pad it by 10 pixels'
        /// worth of data units to get the visible window. That window is then combined with the
        /// configured and data ranges through Utility.GetMaxOrMinValueArray and padded by 2 more
        /// pixels for the outer bounds.
        /// </summary>
        private void CalculateYRange(CustomYScale yScale, int originalHeight)
        {
            double rangeMax = 0;
            double rangeMin = 0;
            double dataRangeMax = 0;
            double dataRangeMin = 0;
            double range = 0;
            double backupRange = 0;

            if (yScale.IsBinaryScale)
            {
                yScale.YAxis.Maximum = -0.2;
                yScale.YAxis.Minimum = 1.2;
                yScale.YAxis.Zoom(-0.19, 1.9);

                yScale.YAxis.DataMax = 1;
                yScale.YAxis.DataMin = 0;
                return;
            }

            rangeMax = yScale.RangeMax;
            rangeMin = yScale.RangeMin;
            dataRangeMax = yScale.DataRangeMax;
            dataRangeMin = yScale.DataRangeMin;

            // A flat data range has no span to show, so the configured range is used instead.
            if (dataRangeMax == dataRangeMin)
            {
                range = rangeMax;
                backupRange = rangeMin;
            }
            else
            {
                range = dataRangeMax;
                backupRange = dataRangeMin;
            }

            double sizeInPercent = Math.Abs(yScale.YAxis.StartPosition - yScale.YAxis.EndPosition);
            //initially we are making the curve big 
            double marginvalue = this.GetRangeByPixel(10, range, backupRange, originalHeight, sizeInPercent);

            // For example, a range of 100, a backupRange of 0 and 400 usable pixels on a
            // full-height axis give a margin of 100/400*10 = 2.5, so the window becomes
            // -2.5..102.5.
            var tempRangeMax = range;
            var tempRangeMin = backupRange;
            // Padding is skipped when it would overflow to infinity, for example for values near
            // double.MaxValue.
            if (!double.IsInfinity(range + marginvalue) && !double.IsInfinity(backupRange - marginvalue))
            {
                range += marginvalue;
                backupRange -= marginvalue;
            }

            rangeMax = Utility.GetMaxOrMinValueArray<double>(true, rangeMax, range, dataRangeMax);
            rangeMin = Utility.GetMaxOrMinValueArray<double>(false, rangeMin, backupRange, dataRangeMin);

            // The second, smaller pad of 2 pixels is measured on the combined bounds, so the outer
            // bounds sit just outside the window.
            marginvalue = this.GetRangeByPixel(2, rangeMax, rangeMin, originalHeight, sizeInPercent);

            if (!double.IsInfinity(rangeMax + marginvalue) && !double.IsInfinity(rangeMin - marginvalue))
            {
                rangeMax += marginvalue;
                rangeMin -= marginvalue;
            }

            // If the span of the padded window overflows, the unpadded values saved above are
            // used.
            range = !double.IsInfinity(range - backupRange) ? range : tempRangeMax;
            backupRange = !double.IsInfinity(range - backupRange) ? backupRange : tempRangeMin;

            yScale.YAxis.Maximum = rangeMax;
            yScale.YAxis.Minimum = rangeMin;
            yScale.YAxis.DataMin = dataRangeMin;
            yScale.YAxis.DataMax = dataRangeMax;
            // A MinimumRange of 1% of the window stops zooming in past one hundredth of the
            // initial span.
            yScale.YAxis.MinimumRange = Math.Abs(range - backupRange) / 100;
            // Maximum and Minimum hold the outer bounds, while Zoom shows the inner padded window.
            yScale.YAxis.Zoom(backupRange, range);
        }

        /// <summary>
        /// Converts a pixel count into data units for one axis. The usable height is the laid-out
        /// PlotAndAxisArea height, or originalheight minus 60 before layout, then minus 20, scaled
        /// by the axis's share of the height. For example, a height of 0 with originalheight 500
        /// gives 440, then 420; a half-height axis gets 210 pixels; a span of 42 over 210 pixels is
        /// 0.2 per pixel, so 10 pixels are 2.0.
        /// </summary>
        private double GetRangeByPixel(double pixel, double rangeMax, double rangeMin, int originalheight, double sizeInPercent)
        {
            double value = this.plotModel.PlotAndAxisArea.Height;

            if (value == 0)
            {
                value = originalheight - 60;
            }

            value = value - 20;
            double result = (value * sizeInPercent) / 1.0;
            return Math.Abs(rangeMax - rangeMin) / result * pixel;
        }

        /// <summary>
        /// Runs on every change of a channel Y axis. It refreshes the label format, copies the
        /// visible range to every channel sharing the axis and, when the scale has curve points,
        /// shows an up or down arrow if data lies above or below the visible range. Axes without a
        /// scale entry are skipped.
        /// </summary>
        private void VerticalAxis_AxisChanged(object sender, AxisChangedEventArgs e)
        {
            TrendYAxis verticalAxis = sender as TrendYAxis;

            if (this.listYScale.Count > 0)
            {
                var index = this.listYScale.Find(item => item.YAxis.Key.Equals(verticalAxis.Key));
                if (index == null)
                {
                    return;
                }

                verticalAxis.SetFormatYScale(index.IsBinaryScale);
                foreach (var item in index.AssociatedChannels)
                {
                    item.ActualRangeMin = verticalAxis.ActualMinimum;
                    item.ActualRangeMax = verticalAxis.ActualMaximum;
                }

                if (index.HasCurvePoints == false)
                {
                    return;
                }

                verticalAxis.IsUpArrowVisible = index.DataRangeMax > verticalAxis.ActualMaximum;
                verticalAxis.IsDownArrowVisible = index.DataRangeMin < verticalAxis.ActualMinimum;
            }
        }

        /// <summary>
        /// For example, a visible range of 100..120 returns 110.
        /// </summary>
        public double GetMidOfX()
        {
            double returnValue = (this.horizontalAxis.ActualMaximum + this.horizontalAxis.ActualMinimum) / 2;
            return returnValue;
        }

        public void SetXaxisTitle(string value)
        {
            this.horizontalAxis.AxisTitle = value;
        }

        /// <summary>
        /// Widens the hard X bounds to the whole DateTime range in OLE Automation dates; the
        /// visible range is not changed here.
        /// </summary>
        public void SetDefaultXRange()
        {
            this.horizontalAxis.Minimum = DateTime.MinValue.ToOADate();
            this.horizontalAxis.Maximum = DateTime.MaxValue.ToOADate();
        }

        /// <summary>
        /// Method to zoom the x axis
        /// </summary>
        /// <param name="min">MIN xAxis value</param>
        /// <param name="max">MAX xAxis value</param>
        public void SetXZoom(double min, double max)
        {
            // The flag makes HorizontalAxis_AxisChanged ignore this change, so the call raises no
            // OnHorizontalAxisChange and leaves the remembered bounds alone.
            this.xAxisManualZoom = true;
            // An empty or reversed range only refreshes the label format. For example, 100..200
            // zooms there and limits later zooming to spans between 1 and 100, so the user cannot
            // zoom out past the range set here.
            if (min < max)
            {
                this.horizontalAxis.Zoom(min, max);
                this.horizontalAxis.MinimumRange = Math.Abs(max - min) / 100;
                this.horizontalAxis.MaximumRange = Math.Abs(max - min);
            }

            this.xAxisManualZoom = false;
            this.horizontalAxis.SetFormatXScale();
        }

        public event HorizontalAxisChange OnHorizontalAxisChange;
        public event EventHandler OnMouseRightButtonClick;

        /// <summary>
        /// For user-driven changes, refreshes the label format, reports the new visible range
        /// through OnHorizontalAxisChange and, outside zoom mode, remembers it for RestoreXRange.
        /// </summary>
        private void HorizontalAxis_AxisChanged(object sender, AxisChangedEventArgs e)
        {
            //horizontal zooming is done from coding don't raise event
            if (xAxisManualZoom)
            {
                return;
            }

            horizontalAxis.SetFormatXScale();

            this.OnHorizontalAxisChange?.Invoke(this.horizontalAxis.ActualMinimum, this.horizontalAxis.ActualMaximum);

            if (!IsZoomingActive)
            {
                GetBackupXAxisRange();
            }
        }

        /// <summary>
        /// Series tags "1" to "4" get distinct marker shapes; every other tag gets a star.
        /// </summary>
        private MarkerType getMarker(string channel)
        {
            switch (channel)
            {
                case "1":
                    return MarkerType.Square;
                case "2":
                    return MarkerType.Diamond;
                case "3":
                    return MarkerType.Circle;
                case "4":
                    return MarkerType.Plus;
                default:
                    return MarkerType.Star;
            }
        }

        /// <summary>
        /// To show markers, builds a scatter series for each line series with points, tagged
        /// "Marker" plus the line's tag, that samples every few points. Hiding removes every
        /// scatter series. The choice is stored so that resize and right-click can rebuild the
        /// markers.
        /// </summary>
        public void SetMarkerVisible(bool isVisible)
        {
            isMarkerVisible = isVisible;
            if (isVisible)
            {
                foreach (var item in this.plotModel.Series.Where(s => s is LineSeries).ToList())
                {
                    LineSeries s = item as LineSeries;
                    int total = s.Points.Count;
                    if (total <= 0)
                    {
                        continue;
                    }
                    // Points per second across the full data span from DataMin and DataMax, times
                    // the visible seconds divided by 20, times the width factor, gives the stride.
                    // For example, 1000 points over 100 s is 10, a 40 s view gives 2, and a width
                    // of 733 gives a factor of 1, so markerCount is 20.
                    double totalSeconds = DateTime.FromOADate(horizontalAxis.DataMax).Subtract(DateTime.FromOADate(horizontalAxis.DataMin)).TotalSeconds;
                    double dataperPixel = total / totalSeconds;
                    double xaxisPixel = DateTime.FromOADate(horizontalAxis.ActualMaximum).Subtract(DateTime.FromOADate(horizontalAxis.ActualMinimum)).TotalSeconds / 20;
                    double widthPercentage = this.plotModel.Width / intialPlotWidth;

                    double markerCount = dataperPixel * xaxisPixel * widthPercentage;

                    // Non-positive or huge results, such as an infinite value, fall back to a
                    // stride of 1.
                    if (markerCount <= 0 || markerCount > int.MaxValue)
                    {
                        markerCount = 1;
                    }
                    else
                    {
                        markerCount = Math.Ceiling(markerCount);
                    }

                    var scatterSeries = new ScatterSeries
                    {
                        MarkerType = getMarker(s.Tag.ToString()),
                        MarkerStroke = s.Color,
                        MarkerStrokeThickness = 1.0,
                        YAxisKey = s.YAxisKey,
                        XAxisKey = XAxisKey,
                        MarkerFill = OxyColors.Transparent,
                        Tag = $"Marker{s.Tag?.ToString()}",
                        MarkerSize = 4.0
                    };

                    // The body adds markerCount and the for-loop then adds 1, so markers fall
                    // every markerCount + 1 points: with 20 they land at indices 0, 21, 42 and so
                    // on, and with the fallback of 1 at every second point.
                    for (int i = 0; i < total; i++)
                    {
                        scatterSeries.Points.Add(new ScatterPoint(s.Points[i].X, s.Points[i].Y, double.NaN, double.NaN, null));
                        i += (int)markerCount;
                        if (i >= total)
                        {
                            break;
                        }
                    }

                    // Any older marker series for the same line is removed first, so repeated
                    // calls do not stack markers.
                    var oldScatterSeries = this.plotModel.Series.FirstOrDefault(item => item.Tag.ToString().Equals(scatterSeries.Tag));
                    if (oldScatterSeries != null)
                    {
                        this.plotModel.Series.Remove(oldScatterSeries);
                    }

                    this.plotModel.Series.Add(scatterSeries);
                }
            }
            else
            {
                // ToList copies the matches first because Series is modified inside the loop.
                foreach (var item in this.plotModel.Series.Where(s => s is ScatterSeries).ToList())
                {
                    this.plotModel.Series.Remove(item);
                }
            }

            this.Refresh();
        }

        /// <summary>
        /// Both rulers are red, 2.1 thick and vertical, drawn above the series and past the Y-axis
        /// clip; ruler 1 starts solid (active) and ruler 2 dashed. They are not added to the model
        /// here, which SetRuler1Visibility and SetRuler2Visibility do.
        /// </summary>
        private void InitializeLineAnnaotations()
        {
            this.lineAnnotation1 = new LineAnnotation();
            this.lineAnnotation1.StrokeThickness = 2.1;
            this.lineAnnotation1.Type = LineAnnotationType.Vertical;

            //subscribe the events for mouse move and mouse down
            this.AddEventHandlerForLineAnnotation1();

            this.lineAnnotation1.Color = OxyColors.Red;
            this.lineAnnotation1.Layer = AnnotationLayer.AboveSeries;
            this.lineAnnotation1.ClipByYAxis = false;
            this.lineAnnotation1.LineStyle = LineStyle.Solid;

            this.lineAnnotation2 = new LineAnnotation();
            this.lineAnnotation2.StrokeThickness = 2.1;
            this.lineAnnotation2.Type = LineAnnotationType.Vertical;

            //subscribe the events for mouse move and mouse down
            this.AddEventHandlerForLineAnnotation2();

            this.lineAnnotation2.Color = OxyColors.Red;
            this.lineAnnotation2.Layer = AnnotationLayer.AboveSeries;
            this.lineAnnotation2.ClipByYAxis = false;
            this.lineAnnotation2.LineStyle = LineStyle.Dash;
        }

        /// <summary>
        /// Removes ruler 1, marks it active (solid), and adds it back at value only when value lies
        /// strictly inside the visible X range, so a value on or beyond an edge leaves it hidden.
        /// Ruler 2's style is not changed.
        /// </summary>
        public void SetRuler1Visibility(double value)
        {
            //remove the line from annotation list, so that if the value is outside the bound, it will be removed and not drawn
            if (plotModel.Annotations.Contains(lineAnnotation1))
            {
                plotModel.Annotations.Remove(lineAnnotation1);
            }

            this.lineAnnotation1.LineStyle = LineStyle.Solid;
            if (value > this.horizontalAxis.ActualMinimum && value < this.horizontalAxis.ActualMaximum)
            {
                this.lineAnnotation1.X = value;
                this.plotModel.Annotations.Add(this.lineAnnotation1);
            }
        }

        /// <summary>
        /// Same as SetRuler1Visibility but for ruler 2, which is always set to dashed here.
        /// </summary>
        public void SetRuler2Visibility(double value)
        {
            //remove the line from annotation list, so that if the value is outside the bound, it will be removed and not drawn
            if (plotModel.Annotations.Contains(lineAnnotation2))
            {
                plotModel.Annotations.Remove(lineAnnotation2);
            }

            this.lineAnnotation2.LineStyle = LineStyle.Dash;
            if (value > this.horizontalAxis.ActualMinimum && value < this.horizontalAxis.ActualMaximum)
            {
                this.lineAnnotation2.X = value;

                //only add if the value is in the bound
                this.plotModel.Annotations.Add(this.lineAnnotation2);
            }
        }

        /// <summary>
        /// A left mouse-down on ruler 1 makes it active and starts a drag; setting e.Handled makes
        /// OxyPlot send the following move and up events to this annotation.
        /// </summary>
        private void AddEventHandlerForLineAnnotation1()
        {
            this.lineAnnotation1.MouseDown += (s, e) =>
            {
                if (e.ChangedButton != OxyMouseButton.Left)
                {
                    return;
                }

                this.lineAnnotation1.LineStyle = LineStyle.Solid;
                this.lineAnnotation2.LineStyle = LineStyle.Dash;

                this.IsDraggingRuler1 = true;
                this.plotModel.InvalidatePlot(false);
                e.Handled = true;
            };

            this.lineAnnotation1.MouseMove += (s, e) =>
            {
                // The pointer's X is clamped to the visible range and reported through
                // OnRulerPositionChange; this handler does not set the annotation's X itself.
                var xValue = this.lineAnnotation1.InverseTransform(e.Position).X;
                if (xValue > this.horizontalAxis.ActualMaximum)
                {
                    xValue = this.horizontalAxis.ActualMaximum;
                }
                else if (xValue < this.horizontalAxis.ActualMinimum)
                {
                    xValue = this.horizontalAxis.ActualMinimum;
                }

                //udpate the text of the ruler
                this.OnRulerPositionChange?.Invoke(xValue);

                // tooltip changed to string format y axis For labels report.
                // so the difference between two values will also be perfect.
                this.SetRulerDifference();
                this.plotModel.InvalidatePlot(false);
                e.Handled = true;
            };

            // Mouse-up ends the drag, which lets Plot_MouseMove handle hovering again.
            this.lineAnnotation1.MouseUp += (s, e) =>
            {
                this.IsDraggingRuler1 = false;
                this.plotModel.InvalidatePlot(false);
                e.Handled = true;
            };
        }

        /// <summary>
        /// Mirrors ruler 1's handlers with the two rulers' roles swapped.
        /// </summary>
        private void AddEventHandlerForLineAnnotation2()
        {
            this.lineAnnotation2.MouseDown += (s, e) =>
            {
                if (e.ChangedButton != OxyMouseButton.Left)
                {
                    return;
                }

                this.lineAnnotation2.LineStyle = LineStyle.Solid;
                this.lineAnnotation1.LineStyle = LineStyle.Dash;

                this.IsDraggingRuler2 = true;
                this.plotModel.InvalidatePlot(false);
                e.Handled = true;
            };

            this.lineAnnotation2.MouseMove += (s, e) =>
            {
                var xValue = this.lineAnnotation2.InverseTransform(e.Position).X;
                if (xValue > this.horizontalAxis.ActualMaximum)
                {
                    xValue = this.horizontalAxis.ActualMaximum;
                }
                else if (xValue < this.horizontalAxis.ActualMinimum)
                {
                    xValue = this.horizontalAxis.ActualMinimum;
                }

                //udpate the text of the ruler
                if (OnRulerPositionChange != null)
                {
                    OnRulerPositionChange(xValue);
                }

                // tooltip changed to string format y axis For labels report.
                // so the difference between two values will also be perfect.
                this.SetRulerDifference();
                this.plotModel.InvalidatePlot(false);
                e.Handled = true;
            };

            this.lineAnnotation2.MouseUp += (s, e) =>
            {
                this.IsDraggingRuler2 = false;
                this.plotModel.InvalidatePlot(false);
                e.Handled = true;
            };
        }

        /// <summary>
        /// Writes the absolute gap between the rulers into the X axis title through
        /// Strings.XScaleTextDifference, passing days, hours, minutes, seconds and hundredths. The
        /// hundredths come from integer division of the millisecond part; for example, 456 ms gives
        /// 45.
        /// </summary>
        private void SetRulerDifference()
        {
            DateTime date1 = DateTime.FromOADate(this.lineAnnotation1.X);
            DateTime date2 = DateTime.FromOADate(this.lineAnnotation2.X);
            TimeSpan ts = date1.Subtract(date2).Duration();

            double msec = Math.Round((double)(ts.Milliseconds / 10));

            this.SetXaxisTitle(string.Format(CultureInfo.InvariantCulture, Strings.XScaleTextDifference, ts.Days, ts.Hours, ts.Minutes, ts.Seconds, msec));
        }

        /// <summary>
        /// Returns ruler 1's X when it is solid, otherwise ruler 2's.
        /// </summary>
        public double GetRulerTimeValue()
        {
            if (this.lineAnnotation1.LineStyle == LineStyle.Solid)
            {
                return this.lineAnnotation1.X;
            }

            return this.lineAnnotation2.X;
        }

        /// <summary>
        /// Returns ruler 1's X when it is dashed, otherwise ruler 2's, which is always the ruler
        /// that GetRulerTimeValue does not return.
        /// </summary>
        public double GetLineTimeValue()
        {
            if (this.lineAnnotation1.LineStyle == LineStyle.Dash)
            {
                return this.lineAnnotation1.X;
            }

            return this.lineAnnotation2.X;
        }

        /// <summary>
        /// Assigns rulerTimeValue to the solid ruler and lineTimeValue to the other one, using the
        /// same style test as GetRulerTimeValue; it neither adds rulers back nor redraws.
        /// </summary>
        public void SetLineValue(double rulerTimeValue, double lineTimeValue)
        {
            if (this.lineAnnotation1.LineStyle == LineStyle.Solid)
            {
                this.lineAnnotation1.X = rulerTimeValue;
                this.lineAnnotation2.X = lineTimeValue;
                return;
            }

            this.lineAnnotation2.X = rulerTimeValue;
            this.lineAnnotation1.X = lineTimeValue;
        }
    }
}
