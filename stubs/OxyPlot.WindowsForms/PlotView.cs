// Stand-in for OxyPlot.WindowsForms.PlotView (the Windows Forms host of an OxyPlot PlotModel), which no registry serves here.
// It holds the model and controller, hands the mouse and keys to the controller and keeps the zoom rectangle and cursor;
// it draws nothing (no renderer is rebuilt).
using System.Windows.Forms;

namespace OxyPlot.WindowsForms
{
    public class PlotView : Control, IPlotView
    {
        private PlotModel model;

        private IPlotController controller;

        public PlotModel Model
        {
            get { return this.model; }
            set
            {
                if (this.model == value)
                {
                    return;
                }

                if (this.model != null)
                {
                    ((IPlotModel)this.model).AttachPlotView(null);
                }

                this.model = value;
                if (value != null)
                {
                    ((IPlotModel)value).AttachPlotView(this);
                }

                this.InvalidatePlot();
            }
        }

        public IPlotController Controller
        {
            get { return this.controller; }
            set { this.controller = value; }
        }

        /// <summary>
        /// These four cursors start as null here, so SetCursorType falls back to Cursors.Default.
        /// The library's control starts them as a hand cursor and sizing cursors.
        /// </summary>
        public Cursor PanCursor { get; set; }

        public Cursor ZoomHorizontalCursor { get; set; }

        public Cursor ZoomRectangleCursor { get; set; }

        public Cursor ZoomVerticalCursor { get; set; }

        public PlotModel ActualModel => this.model;

        Model IView.ActualModel => this.model;

        /// <summary>
        /// The default controller is stored in the controller field, so Controller returns it
        /// afterwards. The library keeps its default apart, and Controller stays null there.
        /// </summary>
        public IController ActualController => this.controller ?? (this.controller = new PlotController());

        public OxyRect ClientArea => new OxyRect(0, 0, this.ClientSize.Width, this.ClientSize.Height);

        public OxyRect ZoomRectangle { get; private set; }

        public bool IsZoomRectangleVisible { get; private set; }

        public void InvalidatePlot(bool updateData = true)
        {
            ((IPlotModel)this.model)?.Update(updateData);
            this.Invalidate();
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

        public void SetCursorType(CursorType cursorType)
        {
            switch (cursorType)
            {
                case CursorType.Pan:
                    this.Cursor = this.PanCursor ?? Cursors.Default;
                    break;
                case CursorType.ZoomRectangle:
                    this.Cursor = this.ZoomRectangleCursor ?? Cursors.Default;
                    break;
                case CursorType.ZoomHorizontal:
                    this.Cursor = this.ZoomHorizontalCursor ?? Cursors.Default;
                    break;
                case CursorType.ZoomVertical:
                    this.Cursor = this.ZoomVerticalCursor ?? Cursors.Default;
                    break;
                default:
                    this.Cursor = Cursors.Arrow;
                    break;
            }
        }

        /// <summary>
        /// This is empty here. The library's control shows the tracker text at the hit point and
        /// removes it in HideTracker.
        /// </summary>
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

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            this.Focus();
            this.ActualController.HandleMouseDown(this, new OxyMouseDownEventArgs
            {
                ChangedButton = ToButton(e.Button),
                ClickCount = e.Clicks,
                Position = new ScreenPoint(e.X, e.Y),
                ModifierKeys = ModifierKeysNow()
            });
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            this.ActualController.HandleMouseMove(this, new OxyMouseEventArgs { Position = new ScreenPoint(e.X, e.Y), ModifierKeys = ModifierKeysNow() });
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            this.ActualController.HandleMouseUp(this, new OxyMouseEventArgs { Position = new ScreenPoint(e.X, e.Y), ModifierKeys = ModifierKeysNow() });
        }

        private static OxyMouseButton ToButton(MouseButtons button)
        {
            switch (button)
            {
                case MouseButtons.Left:
                    return OxyMouseButton.Left;
                case MouseButtons.Right:
                    return OxyMouseButton.Right;
                case MouseButtons.Middle:
                    return OxyMouseButton.Middle;
                default:
                    return OxyMouseButton.None;
            }
        }

        private static OxyModifierKeys ModifierKeysNow()
        {
            var keys = OxyModifierKeys.None;
            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                keys |= OxyModifierKeys.Shift;
            }

            if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                keys |= OxyModifierKeys.Control;
            }

            if ((Control.ModifierKeys & Keys.Alt) == Keys.Alt)
            {
                keys |= OxyModifierKeys.Alt;
            }

            return keys;
        }
    }
}
