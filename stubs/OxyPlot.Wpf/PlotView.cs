// Stand-in for OxyPlot.Wpf.PlotView (the WPF host of an OxyPlot PlotModel), which no registry serves here.
// It holds the model and controller and keeps the view state; it draws nothing (WPF does not run under Mono).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://oxyplot.org/wpf", "OxyPlot.Wpf")]

namespace OxyPlot.Wpf
{
    public class PlotView : Control, IPlotView
    {
        private PlotModel model;

        public PlotModel Model
        {
            get { return this.model; }
            set
            {
                if (this.model != null)
                {
                    ((IPlotModel)this.model).AttachPlotView(null);
                }

                this.model = value;
                if (value != null)
                {
                    ((IPlotModel)value).AttachPlotView(this);
                }
            }
        }

        public IPlotController Controller { get; set; }

        public PlotModel ActualModel => this.Model;

        Model IView.ActualModel => this.Model;

        public IController ActualController => this.Controller ?? (this.Controller = new PlotController());

        public OxyRect ClientArea => new OxyRect(0, 0, this.ActualWidth, this.ActualHeight);

        public OxyRect ZoomRectangle { get; private set; }

        public bool IsZoomRectangleVisible { get; private set; }

        public void InvalidatePlot(bool updateData = true)
        {
            ((IPlotModel)this.model)?.Update(updateData);
        }

        public void ShowZoomRectangle(OxyRect rectangle)
        {
            this.ZoomRectangle = rectangle;
            this.IsZoomRectangleVisible = true;
        }

        public void HideZoomRectangle()
        {
            this.IsZoomRectangleVisible = false;
        }

        /// <summary>
        /// This is empty here, so the cursor never changes. The library's WPF control sets the
        /// matching pan or zoom cursor.
        /// </summary>
        public void SetCursorType(CursorType cursorType)
        {
        }

        public void ShowTracker(TrackerHitResult trackerHitResult)
        {
        }

        public void HideTracker()
        {
        }

        public void SetClipboardText(string text)
        {
            Clipboard.SetText(text);
        }
    }
}
