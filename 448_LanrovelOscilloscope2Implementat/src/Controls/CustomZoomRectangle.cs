/*
 * Tracks one mouse drag from Started through Delta to Completed. Started decides whether the drag
 * is a zoom, Delta redraws a rectangle held inside the plot area, and Completed zooms every axis
 * to the data range under that rectangle. isActive is the shared gate; once HideZoomRectangle
 * clears it, the rest of the drag does nothing.
 */
using System;
using OxyPlot;
using OxyPlot.Axes;

namespace Lanrovel.Oscilloscope2.Implementations.View
{
    /// <summary>
    /// Zooms the graph's axes to the rectangle drawn with the left mouse button; the right button (zoom out) is
    /// handled by the graph itself. Escape hides the rectangle and drops the zoom.
    /// </summary>
    internal class CustomZoomRectangle : MouseManipulator
    {
        private readonly PlotModel plotModel;

        private ScreenPoint startPosition;

        private OxyRect zoomRectangle;

        private bool isActive;

        public CustomZoomRectangle(IPlotView plotView, PlotModel plotModel)
            : base(plotView)
        {
            this.plotModel = plotModel;
        }

        public override void Started(OxyMouseEventArgs e)
        {
            base.Started(e);
            var down = e as OxyMouseDownEventArgs;
            // Events that are not mouse-downs count as active; a mouse-down counts only for the
            // left button.
            this.isActive = down == null || down.ChangedButton == OxyMouseButton.Left;
            this.startPosition = e.Position;
            this.zoomRectangle = new OxyRect(e.Position.X, e.Position.Y, 0, 0);
        }

        public override void Delta(OxyMouseEventArgs e)
        {
            base.Delta(e);
            if (!this.isActive)
            {
                return;
            }

            var area = this.plotModel.PlotArea;
            double x = Clamp(e.Position.X, area.Left, area.Right);
            double y = Clamp(e.Position.Y, area.Top, area.Bottom);
            double x0 = Clamp(this.startPosition.X, area.Left, area.Right);
            double y0 = Clamp(this.startPosition.Y, area.Top, area.Bottom);
            // Both corners are clamped to the plot area and ordered. For example, a start at (300,
            // 50) and a current point at (100, 400), in an area from 50 to 250 across and 20 to
            // 380 down, give a rectangle at (100, 50) that is 150 wide and 330 high.
            this.zoomRectangle = new OxyRect(Math.Min(x, x0), Math.Min(y, y0), Math.Abs(x - x0), Math.Abs(y - y0));
            this.PlotView.ShowZoomRectangle(this.zoomRectangle);
            e.Handled = true;
        }

        public override void Completed(OxyMouseEventArgs e)
        {
            base.Completed(e);
            if (!this.isActive)
            {
                return;
            }

            this.HideZoomRectangle();
            // A click without movement leaves a zero-sized rectangle and changes no axis.
            if (this.zoomRectangle.Width > 0 && this.zoomRectangle.Height > 0)
            {
                foreach (Axis axis in this.plotModel.Axes)
                {
                    // Screen y grows downward, so for a vertical axis the bottom edge gives the
                    // lower value. Min and Max below still order the pair for reversed axes.
                    double first = axis.IsHorizontal() ? axis.InverseTransform(this.zoomRectangle.Left) : axis.InverseTransform(this.zoomRectangle.Bottom);
                    double second = axis.IsHorizontal() ? axis.InverseTransform(this.zoomRectangle.Right) : axis.InverseTransform(this.zoomRectangle.Top);
                    axis.Zoom(Math.Min(first, second), Math.Max(first, second));
                }

                this.plotModel.InvalidatePlot(false);
            }

            e.Handled = true;
        }

        public void HideZoomRectangle()
        {
            this.isActive = false;
            this.PlotView.HideZoomRectangle();
        }

        private static double Clamp(double value, double min, double max)
        {
            return Math.Max(min, Math.Min(max, value));
        }
    }
}
