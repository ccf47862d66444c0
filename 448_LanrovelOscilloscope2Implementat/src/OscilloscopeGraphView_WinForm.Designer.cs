namespace Lanrovel.Oscilloscope2.Implementations.View
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Windows.Forms;
    using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
    using Lanrovel.Oscilloscope2.Implementations.View.Views;
    using OxyPlot;
    using OxyPlot.Annotations;
    using OxyPlot.Axes;
    using OxyPlot.Series;
    using OxyPlot.WindowsForms;

    public class OscilloscopeGraphView_WinForm : UserControl
    {
        public bool IsZoomManual;

        private bool isZoomActive;

        private PlotModel plotModel;

        private CustomZoomRectangle customZoom;

        private CustomYAxis verticalAxis;

        private CustomXAxis horizontalAxis;

        private CustomVerticalAnnotation vLineAnnotation1;

        private CustomVerticalAnnotation vLineAnnotation2;

        private CustomVerticalAnnotation triggerVerticalAnnotation;

        private LineAnnotation hLineAnnotation1;

        private LineAnnotation hLineAnnotation2;

        private int _activeRuler = 1;

        private IContainer components;

        private PlotView plot;

        public double XMin
        {
            get
            {
                return horizontalAxis.ActualMinimum;
            }

            set
            {
                horizontalAxis.SetActualMinimum(value);
            }
        }

        public double XMax
        {
            get
            {
                return horizontalAxis.ActualMaximum;
            }

            set
            {
                horizontalAxis.SetActualMaximum(value);
            }
        }

        public double XDataMin => horizontalAxis.DataMinimum;

        public double XDataMax => horizontalAxis.DataMaximum;

        public double YMin
        {
            get
            {
                return verticalAxis.ActualMinimum;
            }

            set
            {
                verticalAxis.SetActualMinimum(value);
            }
        }

        public double YMax
        {
            get
            {
                return verticalAxis.ActualMaximum;
            }

            set
            {
                verticalAxis.SetActualMaximum(value);
            }
        }

        public bool CursorDragging => isDraggingCursor1 || isDraggingCursor2;

        public int ActiveRuler => _activeRuler;

        private PlotController plotController;

        private bool isDraggingCursor1;

        private bool isDraggingCursor2;

        private ScreenPoint lastMouseDownPositionOnVerticalLine;

        private Point lastMouseMovePoint;

        public OscilloscopeGraphView_WinForm()
        {
            this.InitializeComponent();
            this.InitializeOXYPlot();
            this.CreateVerticalRuler();
            this.CreateHorizontalRuler();
            this.plot.MouseMove += this.Plot_MouseMove;
            this.plot.KeyDown += this.Plot_OnKeyDown;
            this.plot.MouseDoubleClick += this.plot_MouseDoubleClick;
        }

        public delegate void RulerPositionChange(double xValue);

        public event RulerPositionChange OnRulerPositionChange;

        public delegate void AxisZoom();

        public event AxisZoom OnVerticalZoom;

        public event AxisZoom OnHorizontalZoom;

        private void Plot_MouseMove(object sender, MouseEventArgs e)
        {
            var mousePoint = this.plot.PointToClient(Cursor.Position);

            if (mousePoint == this.lastMouseMovePoint)
            {
                return;
            }

            this.lastMouseMovePoint = mousePoint;

            if (this.isDraggingCursor1 || this.isDraggingCursor2)
            {
                return;
            }

            var mouseScreenPoint = new ScreenPoint(mousePoint.X, mousePoint.Y);

            var isVLine1Added = this.plotModel.Annotations.Contains(this.vLineAnnotation1);
            if (isVLine1Added)
            {
                var xLeft = this.horizontalAxis.Transform(this.XMin, 0.0, this.horizontalAxis).X;
                var xRight = this.horizontalAxis.Transform(this.XMax, 0.0, this.horizontalAxis).X;
                var hitTestThresholdPixel = 7.0;
                if ((mouseScreenPoint.X >= xLeft && mouseScreenPoint.X <= xLeft + hitTestThresholdPixel) || (mouseScreenPoint.X >= xRight - hitTestThresholdPixel && mouseScreenPoint.X <= xRight))
                {
                    if (this.plot.GetLastUsedCursor() != CursorType.HandLeftRight)
                    {
                        this.plot.SetCursorTypeEx(CursorType.HandLeftRight);
                    }

                    return;
                }
            }

            var hitTestArguments = new HitTestArguments(mouseScreenPoint, 6);
            var isVLine2Added = this.plotModel.Annotations.Contains(this.vLineAnnotation2);
            if (isVLine1Added && this.vLineAnnotation1.HitTest(hitTestArguments) != null)
            {
                this.vLineAnnotation1.LineStyle = LineStyle.Solid;
                this.vLineAnnotation2.LineStyle = LineStyle.Dash;
                this.hLineAnnotation1.LineStyle = LineStyle.Solid;
                this.hLineAnnotation2.LineStyle = LineStyle.Dash;
                this.plot.SetCursorTypeEx(CursorType.HandLeftRight);
                this._activeRuler = 1;
            }
            else if (isVLine2Added && this.vLineAnnotation2.HitTest(hitTestArguments) != null)
            {
                this.vLineAnnotation2.LineStyle = LineStyle.Solid;
                this.vLineAnnotation1.LineStyle = LineStyle.Dash;
                this.hLineAnnotation2.LineStyle = LineStyle.Solid;
                this.hLineAnnotation1.LineStyle = LineStyle.Dash;
                this.plot.SetCursorTypeEx(CursorType.HandLeftRight);
                this._activeRuler = 2;
            }
            else if (this.isZoomActive)
            {
                if (!this.plotModel.PlotArea.Contains(mouseScreenPoint))
                {
                    if (Control.MouseButtons != MouseButtons.Left && Control.MouseButtons != MouseButtons.Right && Control.MouseButtons != (MouseButtons.Left | MouseButtons.Right))
                    {
                        this.plot.SetCursorTypeEx(CursorType.HandWithCross);
                    }
                }
                else
                {
                    var lastCursor = this.plot.GetLastUsedCursor();

                    if (lastCursor != CursorType.Hand && Control.MouseButtons != MouseButtons.Left && Control.MouseButtons != MouseButtons.Right && Control.MouseButtons != (MouseButtons.Left | MouseButtons.Right))
                    {
                        this.plot.SetCursorTypeEx(CursorType.Hand);
                    }
                }
            }
            else
            {
                var lastCursor = this.plot.GetLastUsedCursor();
                if (lastCursor != CursorType.Arrow)
                {
                    this.plot.SetCursorTypeEx(CursorType.Arrow);
                }
            }

            this.plotModel.InvalidatePlot(false);
        }

        private void Plot_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                if (this.customZoom != null)
                {
                    this.customZoom.HideZoomRectangle();
                }
            }
        }

        public void SetChannelDetails(IChannelCollection oscillogramChannels)
        {
            this.horizontalAxis?.SetChannelDetails(oscillogramChannels);
        }

        private void InitializeOXYPlot()
        {
            this.plotModel = new PlotModel
            {
                PlotType = PlotType.XY,
                PlotAreaBackground = OxyColors.White,
                Background = OxyColor.FromRgb(242, 242, 242),
                Padding = new OxyThickness(14, 6, 10, 14)
            };

            this.plot.Model = this.plotModel;
            this.AddAxes();
            this.plotController = new PlotController();
            this.plot.Controller = this.plotController;
            this.plotController.UnbindAll();
            this.plotModel.InvalidatePlot(false);
            this.customZoom = new CustomZoomRectangle(this.plot, this.plotModel);
            this.plot.MouseDown += this.Plot_MouseDown;
            this.plot.MouseUp += this.Plot_MouseUp;
        }

        private void Plot_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.plot.GetLastUsedCursor() == CursorType.HandReturnOrigin)
            {
                this.plot.SetCursorTypeEx(CursorType.Hand);
            }
        }

        private void Plot_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                var plotArea = this.plot.Model.PlotArea;
                if (plotArea.Contains(e.Location.X, e.Location.Y))
                {
                    var lastUsedCursor = this.plot.GetLastUsedCursor();
                    if (lastUsedCursor == CursorType.Hand)
                    {
                        if (this.isZoomActive)
                        {
                            this.plot.SetCursorTypeEx(CursorType.HandReturnOrigin);
                            this.plotModel.ZoomAllAxes(0.5);
                            var xAxis = this.plotModel.DefaultXAxis;
                            var xMaximum = Math.Max(xAxis.DataMaximum, xAxis.MaximumRange);
                            if (xAxis.ActualMaximum > xMaximum)
                            {
                                xAxis.Zoom(xAxis.ActualMinimum, xMaximum);
                            }
                        }
                    }
                }
            }
        }

        private void AddAxes()
        {
            this.horizontalAxis = new CustomXAxis();
            this.horizontalAxis.AxisChanged += this.HorizontalAxis_AxisChanged;
            this.horizontalAxis.Position = AxisPosition.Bottom;
            this.horizontalAxis.Minimum = 0;
            this.horizontalAxis.Maximum = 10;
            this.horizontalAxis.Key = "xAxis";
            this.horizontalAxis.MajorGridlineStyle = LineStyle.None;
            this.horizontalAxis.MajorStep = 1.0;
            this.horizontalAxis.MinorStep = 0.1;
            this.horizontalAxis.StringFormat = "0";
            this.horizontalAxis.FontSize = 9;
            this.horizontalAxis.AxislineThickness = 2;
            this.horizontalAxis.AxislineColor = OxyColors.Black;
            this.horizontalAxis.AxislineStyle = LineStyle.Solid;
            this.horizontalAxis.MaximumRange = 10;
            this.horizontalAxis.AbsoluteMinimum = 0;

            this.verticalAxis = new CustomYAxis();
            this.verticalAxis.AxisChanged += this.VerticalAxis_AxisChanged;
            this.verticalAxis.Position = AxisPosition.Left;
            this.verticalAxis.Key = "yAxis";
            this.verticalAxis.MajorGridlineStyle = LineStyle.None;
            this.verticalAxis.StringFormat = "0";
            this.verticalAxis.Maximum = 5;
            this.verticalAxis.Minimum = -5;
            this.verticalAxis.MajorStep = 1.0;
            this.verticalAxis.MinimumMinorStep = 0.1;
            this.verticalAxis.MinorStep = 0.1;
            this.verticalAxis.FontSize = 9;
            this.verticalAxis.AxislineThickness = 2;
            this.verticalAxis.AxislineColor = OxyColors.Black;
            this.verticalAxis.AxislineStyle = LineStyle.Solid;
            this.verticalAxis.MaximumRange = 10;
            this.verticalAxis.AbsoluteMinimum = -5;
            this.verticalAxis.AbsoluteMaximum = 5;

            this.plotModel.Axes.Add(this.horizontalAxis);
            this.plotModel.Axes.Add(this.verticalAxis);
        }

        public void RemoveSeries(uint curveNumber)
        {
            var series = this.plotModel.Series.FirstOrDefault(item => item.Tag.ToString().Equals(curveNumber.ToString()));

            if (series != null)
            {
                this.plotModel.Series.Remove(series);
            }
        }

        public void CreateSeries(uint curveNumber, double[] xValue, double[] yValues, int colorValue, bool isVisible, bool isSteppedCurve)
        {
            LineSeries series;
            if (isSteppedCurve)
            {
                series = new StairStepSeries();
            }
            else
            {
                series = new LineSeries();
            }

            series.Tag = curveNumber.ToString();
            series.YAxisKey = this.verticalAxis.Key;
            series.XAxisKey = this.horizontalAxis.Key;
            this.plotModel.Series.Add(series);
            series.LineStyle = LineStyle.Solid;
            series.StrokeThickness = 0.8;
            series.IsVisible = isVisible;
            series.Color = OxyColor.FromUInt32((uint)colorValue);

            for (var index = 0; index < xValue.Length; index++)
            {
                series.Points.Add(new DataPoint(xValue[index], yValues[index]));
            }

            ((IPlotModel)this.plotModel).Update(true);
        }

        public void ResetChart()
        {
            this.plotModel.Series.Clear();
            this.plotModel.Annotations.Clear();
        }

        public void Refresh()
        {
            this.plotModel.InvalidatePlot(false);
        }

        private void CreateVerticalRuler()
        {
            this.vLineAnnotation1 = new CustomVerticalAnnotation(VerticalPosition.Top)
            {
                Type = LineAnnotationType.Vertical,
                StrokeThickness = 1,
                Color = OxyColors.Red,
                Layer = AnnotationLayer.AboveSeries,
                ClipByYAxis = false,
                LineStyle = LineStyle.Solid,
                Text = "  |",
                TextOrientation = AnnotationTextOrientation.Horizontal,
                TextHorizontalAlignment = OxyPlot.HorizontalAlignment.Left,
                TextColor = OxyColors.Red,
                XAxisKey = this.horizontalAxis.Key,
                YAxisKey = this.verticalAxis.Key
            };

            this.vLineAnnotation2 = new CustomVerticalAnnotation(VerticalPosition.Top)
            {
                Type = LineAnnotationType.Vertical,
                StrokeThickness = 1,
                Color = OxyColors.Red,
                Layer = AnnotationLayer.AboveSeries,
                ClipByYAxis = false,
                LineStyle = LineStyle.Dash,
                Text = "  ||",
                TextOrientation = AnnotationTextOrientation.Horizontal,
                TextHorizontalAlignment = OxyPlot.HorizontalAlignment.Left,
                TextColor = OxyColors.Red,
                XAxisKey = this.horizontalAxis.Key,
                YAxisKey = this.verticalAxis.Key
            };

            this.triggerVerticalAnnotation = new CustomVerticalAnnotation(VerticalPosition.Top)
            {
                Type = LineAnnotationType.Vertical,
                StrokeThickness = 1,
                Color = OxyColors.Black,
                Layer = AnnotationLayer.AboveSeries,
                ClipByYAxis = false,
                LineStyle = LineStyle.None,
                XAxisKey = this.horizontalAxis.Key,
                YAxisKey = this.verticalAxis.Key
            };
            this.AddEventHandlerForLineAnnotation();
        }

        private void CreateHorizontalRuler()
        {
            this.hLineAnnotation1 = new CustomHorizontalAnnotation
            {
                Type = LineAnnotationType.Horizontal,
                StrokeThickness = 1,
                Color = OxyColors.Red,
                Layer = AnnotationLayer.AboveSeries,
                ClipByYAxis = false,
                LineStyle = LineStyle.Solid,
                TextColor = OxyColors.Red,
                XAxisKey = this.horizontalAxis.Key,
                YAxisKey = this.verticalAxis.Key,
                LineJoin = OxyPlot.LineJoin.Bevel
            };

            this.hLineAnnotation2 = new CustomHorizontalAnnotation
            {
                Type = LineAnnotationType.Horizontal,
                StrokeThickness = 1,
                Color = OxyColors.Red,
                Layer = AnnotationLayer.AboveSeries,
                ClipByYAxis = false,
                LineStyle = LineStyle.Dash,
                TextColor = OxyColors.Red,
                XAxisKey = this.horizontalAxis.Key,
                YAxisKey = this.verticalAxis.Key,
                LineJoin = OxyPlot.LineJoin.Bevel
            };
        }

        private void AddEventHandlerForLineAnnotation()
        {
            this.vLineAnnotation1.MouseDown += (s, e) =>
            {
                if (e.ChangedButton != OxyMouseButton.Left)
                {
                    return;
                }

                this.lastMouseDownPositionOnVerticalLine = e.Position;
                this.isDraggingCursor1 = true;
                this.plotModel.InvalidatePlot(false);
                e.Handled = true;
            };

            this.vLineAnnotation1.MouseMove += (s, e) =>
            {
                if (this.plotModel.Annotations.Contains(this.vLineAnnotation1))
                {
                    if (!e.Position.Equals(this.lastMouseDownPositionOnVerticalLine))
                    {
                        var xValue = this.vLineAnnotation1.InverseTransform(e.Position).X;
                        this.OnRulerPositionChange?.Invoke(xValue);
                        e.Handled = true;
                    }
                }
            };

            this.vLineAnnotation1.MouseUp += (s, e) =>
            {
                this.isDraggingCursor1 = false;
                this.plotModel.InvalidatePlot(false);
                e.Handled = true;
            };

            this.vLineAnnotation2.MouseDown += (s, e) =>
            {
                if (e.ChangedButton != OxyMouseButton.Left)
                {
                    return;
                }

                this.lastMouseDownPositionOnVerticalLine = e.Position;
                this.isDraggingCursor2 = true;
                this.plotModel.InvalidatePlot(false);
                e.Handled = true;
            };

            this.vLineAnnotation2.MouseMove += (s, e) =>
            {
                if (!e.Position.Equals(this.lastMouseDownPositionOnVerticalLine))
                {
                    var xValue = this.vLineAnnotation2.InverseTransform(e.Position).X;
                    this.OnRulerPositionChange?.Invoke(xValue);
                    e.Handled = true;
                }
            };

            this.vLineAnnotation2.MouseUp += (s, e) =>
            {
                this.isDraggingCursor2 = false;
                this.plotModel.InvalidatePlot(false);
                e.Handled = true;
            };
        }

        private void plot_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (this.plot.GetLastUsedCursor() == CursorType.HandLeftRight)
            {
                var mousePoint = this.plot.PointToClient(Cursor.Position);

                var mouseScreenPoint = new ScreenPoint(mousePoint.X, mousePoint.Y);
                var hitTestArguments = new HitTestArguments(mouseScreenPoint, 2);
                var isVLine1Added = this.vLineAnnotation1.HitTest(hitTestArguments) != null;
                var isVLine2Added = this.vLineAnnotation2.HitTest(hitTestArguments) != null;

                if (!isVLine1Added && !isVLine2Added)
                {
                    var xValue = this.vLineAnnotation1.InverseTransform(new ScreenPoint(mousePoint.X, mousePoint.Y)).X;

                    this.OnRulerPositionChange?.Invoke(xValue);
                }
            }
        }

        public void HideAllCursor()
        {
            this.plotModel.Annotations.Clear();
            this.plotModel.InvalidatePlot(false);
        }

        public void SetCursor1(double xValue)
        {
            this.vLineAnnotation1.X = xValue;

            if (this._activeRuler == 1)
            {
                this.vLineAnnotation1.LineStyle = LineStyle.Solid;
            }
            else
            {
                this.vLineAnnotation1.LineStyle = LineStyle.Dash;
            }

            // Do not add it to oxyplot controller if it has been added before
            if (!this.plotModel.Annotations.Contains(this.vLineAnnotation1))
            {
                this.plotModel.Annotations.Add(this.vLineAnnotation1);
            }
        }

        public void SetCursor2(double xValue)
        {
            this.vLineAnnotation2.X = xValue;
            if (this._activeRuler == 2)
            {
                this.vLineAnnotation2.LineStyle = LineStyle.Solid;
            }
            else
            {
                this.vLineAnnotation2.LineStyle = LineStyle.Dash;
            }

            // Do not add it to oxyplot controller if it has been added before
            if (!this.plotModel.Annotations.Contains(this.vLineAnnotation2))
            {
                this.plotModel.Annotations.Add(this.vLineAnnotation2);
            }
        }

        public void SetTrigerAnnotation(double xValue)
        {
            this.triggerVerticalAnnotation.X = xValue;

            // Do not add it to oxyplot controller if it has been added before
            if (!this.plotModel.Annotations.Contains(this.triggerVerticalAnnotation))
            {
                this.plotModel.Annotations.Add(this.triggerVerticalAnnotation);
            }
        }

        public void SetVerticalCusrorValue(double xPosition)
        {
            if (this._activeRuler == 1)
            {
                this.vLineAnnotation1.X = xPosition;
                return;
            }

            this.vLineAnnotation2.X = xPosition;
        }

        public void SetHorizontalLine1(double yValue)
        {
            this.hLineAnnotation1.Y = yValue;

            if (this._activeRuler == 1)
            {
                this.hLineAnnotation1.LineStyle = LineStyle.Solid;
            }
            else
            {
                this.hLineAnnotation1.LineStyle = LineStyle.Dash;
            }

            // Do not add it to oxyplot controller if it has been added before
            if (!this.plotModel.Annotations.Contains(this.hLineAnnotation1))
            {
                this.plotModel.Annotations.Add(this.hLineAnnotation1);
            }
        }

        public void SetHorizontalLine2(double yValue)
        {
            if (this.hLineAnnotation1.Y == yValue && this.plotModel.Annotations.Contains(this.hLineAnnotation1))
            {
                this.plotModel.Annotations.Remove(this.hLineAnnotation1);
            }

            this.hLineAnnotation2.Y = yValue;

            if (this._activeRuler == 2)
            {
                this.hLineAnnotation2.LineStyle = LineStyle.Solid;
            }
            else
            {
                this.hLineAnnotation2.LineStyle = LineStyle.Dash;
            }

            // Do not add it to oxyplot controller if it has been added before
            if (!this.plotModel.Annotations.Contains(this.hLineAnnotation2))
            {
                this.plotModel.Annotations.Add(this.hLineAnnotation2);
            }
        }

        private void EnableZoom(bool flag)
        {
            if (this.isZoomActive == flag)
            {
                return;
            }

            this.isZoomActive = flag;
            if (flag)
            {
                this.plotController.BindMouseDown(OxyMouseButton.Left, new DelegatePlotCommand<OxyMouseDownEventArgs>((view, controller, args) => controller.AddMouseManipulator(view, this.customZoom, args)));

                this.plotController.BindMouseDown(OxyMouseButton.Right, new DelegatePlotCommand<OxyMouseDownEventArgs>((view, controller, args) => controller.AddMouseManipulator(view, this.customZoom, args)));
            }
            else
            {
                this.plotController.UnbindMouseDown(OxyMouseButton.Left);
                this.plotController.UnbindMouseDown(OxyMouseButton.Right);
            }

            this.plotModel.ResetAllAxes();
            this.plotModel.InvalidatePlot(false);
        }

        public void EnableZoomAndUpdateUi(bool flag)
        {
            this.EnableZoom(flag);
            this.HorizontalAxisZoom(this.XMin, this.XMax);
            this.VericalAxisZoom(this.YMin, this.YMax);
        }

        private void VerticalAxis_AxisChanged(object sender, AxisChangedEventArgs e)
        {
            this.AxisSetting(this.verticalAxis);
            this.Refresh();

            if (this.IsZoomManual)
            {
                return;
            }

            this.OnVerticalZoom?.Invoke();
        }

        private void HorizontalAxis_AxisChanged(object sender, AxisChangedEventArgs e)
        {
            this.AxisSetting(this.horizontalAxis);
            this.Refresh();

            if (this.IsZoomManual)
            {
                return;
            }

            this.OnHorizontalZoom?.Invoke();
        }

        public void VericalAxisZoom(double min, double max)
        {
            this.IsZoomManual = true;
            this.verticalAxis.Zoom(min, max);
            this.Refresh();
            this.IsZoomManual = false;
        }

        public void HorizontalAxisZoom(double min, double max)
        {
            this.IsZoomManual = true;
            this.horizontalAxis.Zoom(min, max);
            this.Refresh();
            this.IsZoomManual = false;
        }

        private void AxisSetting(LinearAxis axis)
        {
            var delta = axis.ActualMaximum - axis.ActualMinimum;
            var step = 1.0;
            string formatString = "0";

            if (delta > 3.5)
            {
                step = 1;
            }
            else if (delta <= 3.5 && delta > 1.5)
            {
                step = 0.5;
                formatString = "0.0";
            }
            else if (delta <= 1.5 && delta > 1.0)
            {
                step = 0.2;
                formatString = "0.0";
            }
            else if (delta <= 1.0 && delta > 0.35)
            {
                step = 0.1;
                formatString = "0.0";
            }
            else if (delta <= 0.35 && delta > 0.15)
            {
                step = 0.05;
                formatString = "0.00";
            }
            else if (delta <= 0.15 && delta > 0.1)
            {
                step = 0.02;
                formatString = "0.00";
            }
            else if (delta <= 0.1 && delta > 0.035)
            {
                step = 0.01;
                formatString = "0.00";
            }
            else if (delta <= 0.035 && delta > 0.015)
            {
                step = 0.005;
                formatString = "0.000";
            }
            else if (delta <= 0.015 && delta > 0.01)
            {
                step = 0.002;
                formatString = "0.000";
            }
            else if (delta <= 0.01 && delta > 0.0035)
            {
                step = 0.001;
                formatString = "0.000";
            }
            else if (delta <= 0.0035 && delta > 0.0015)
            {
                step = 0.0005;
                formatString = "0.0000";
            }
            else if (delta <= 0.0015 && delta > 0.001)
            {
                step = 0.0002;
                formatString = "0.0000";
            }
            else if (delta <= 0.001 && delta > 0.00035)
            {
                step = 0.0001;
                formatString = "0.0000";
            }
            else
            {
                step = 0.00005;
                formatString = "0.00000";
            }

            axis.MajorStep = step;
            axis.MinorStep = 0.1;
            axis.StringFormat = formatString;
        }

        public void Print(IntPtr dc, int x, int y, int width, int height)
        {
            var xfontsize = this.horizontalAxis.FontSize;
            var yfontsize = this.verticalAxis.FontSize;

            this.horizontalAxis.FontSize = 12;
            this.verticalAxis.FontSize = 12;
            var exporter = new PngExporter
            {
                Background = OxyColors.White,
                Width = (int)this.plotModel.PlotView.ClientArea.Width,
                Height = (int)this.plotModel.PlotView.ClientArea.Height
            };

            var printPlot = exporter.ExportToBitmap(this.plotModel);

            using (var graphics = Graphics.FromHdc(dc))
            {
                graphics.SmoothingMode = SmoothingMode.None;
                graphics.CompositingQuality = CompositingQuality.AssumeLinear;
                graphics.DrawImage(printPlot, x, y, width, height);
            }

            this.horizontalAxis.FontSize = xfontsize;
            this.verticalAxis.FontSize = yfontsize;
            this.horizontalAxis.FontWeight = 400;
            this.verticalAxis.FontWeight = 400;
        }

        public object Picture()
        {
            var exporter = new PngExporter
            {
                Width = (int)this.plotModel.PlotView.ClientArea.Width,
                Height = (int)this.plotModel.PlotView.ClientArea.Height
            };

            var printPlot = exporter.ExportToBitmap(this.plotModel);
            return printPlot;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.plot = new OxyPlot.WindowsForms.PlotView();
            this.SuspendLayout();

            // plot
            this.plot.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plot.Location = new System.Drawing.Point(0, 0);
            this.plot.Name = "plot";
            this.plot.PanCursor = System.Windows.Forms.Cursors.Hand;
            this.plot.Size = new System.Drawing.Size(150, 150);
            this.plot.TabIndex = 0;
            this.plot.Text = "plotView1";
            this.plot.ZoomHorizontalCursor = System.Windows.Forms.Cursors.SizeWE;
            this.plot.ZoomRectangleCursor = System.Windows.Forms.Cursors.SizeNWSE;
            this.plot.ZoomVerticalCursor = System.Windows.Forms.Cursors.SizeNS;

            // OscilloscopeGraphView_WinForm
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.plot);
            this.Name = "OscilloscopeGraphView_WinForm";
            this.ResumeLayout(false);
        }
    }
}
