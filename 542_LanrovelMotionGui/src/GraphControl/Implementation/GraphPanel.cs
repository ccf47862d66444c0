// Written from its callers in this part: the motion GUI's drawing surface, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Windows.Forms;
    using Contracts;

    /// <summary>
    /// The state of the drawing surface: it draws only while running or suspending.
    /// </summary>
    internal enum NativeMode
    {
        Stopped,
        Running,
        Suspending,
    }

    /// <summary>
    /// The panel the graph control draws its graphical objects on. It maps the paper
    /// coordinates of the scales to its pixels, draws the objects, the reference line and the
    /// tool tip.
    /// </summary>
    internal class GraphPanel : Panel
    {
        private readonly NativeTransform referenceNativeTransform = new NativeTransform(true);
        private GraphControlView owner;
        private ToolTipGraphic toolTip;
        private ToolTipPriority toolTipPriority = ToolTipPriority.Low;
        private bool isToolTipFixed;

        internal GraphPanel()
        {
            DoubleBuffered = true;
            BackColor = Color.Transparent;
            Mode = NativeMode.Stopped;
            Resize += (sender, e) => OnActualRangeChanged(sender, e);
        }

        public NativeMode Mode { get; private set; }

        public bool ZoomEnabled { get; set; }

        public string GraphName { get; set; }

        public Color SelectionColor { get; set; }

        public Color SelectionBorderColor { get; set; }

        public Color ReferenceLineColor { get; set; }

        /// <summary>
        /// The transform from the scales' paper coordinates to this panel's pixels.
        /// </summary>
        public NativeTransform NativeTransform
        {
            get { return referenceNativeTransform; }
        }

        /// <summary>
        /// The transform the tracks and segments share: the same instance, so they follow the
        /// panel's size and the scales' ranges.
        /// </summary>
        public NativeTransform ReferenceNativeTransform
        {
            get { return referenceNativeTransform; }
        }

        /// <summary>
        /// Joins the panel to the graph control it draws for; from then on it draws.
        /// </summary>
        internal void fqlnvrtdpylgxmpct(GraphControlView graphControl, IGraphControlState state)
        {
            owner = graphControl;
            Mode = NativeMode.Running;
            UpdateNativeTransform(ClientRectangle.Width, ClientRectangle.Height);
        }

        /// <summary>
        /// Maps the scales' visible ranges onto the given size, the paper's Y axis pointing up.
        /// </summary>
        public void UpdateNativeTransform(int width, int height)
        {
            if (owner != null)
                Fit(referenceNativeTransform, owner.XScale, owner.YScale, width, height);
        }

        /// <summary>
        /// Maps an object's scales onto the given size in the object's own transform.
        /// </summary>
        public void UpdateNativeTransform(IGraphicalObject graphicalObject, int width, int height)
        {
            var element = graphicalObject as GraphicalObject;
            if (element != null)
                Fit(element.NativeTransform, element.HorizontalAxis, element.VerticalAxis, width, height);
        }

        private static void Fit(NativeTransform transform, IScale horizontal, IScale vertical, int width, int height)
        {
            transform.Reset();
            if (horizontal == null || vertical == null || width <= 0 || height <= 0)
                return;
            float xRange = horizontal.ActualRangeMax - horizontal.ActualRangeMin;
            float yRange = vertical.ActualRangeMax - vertical.ActualRangeMin;
            if (xRange == 0 || yRange == 0)
                return;
            transform.ApplyTranslation(-horizontal.ActualRangeMin, -vertical.ActualRangeMax, MatrixOrder.Append);
            transform.ApplyScale(width / xRange, -height / yRange, MatrixOrder.Append);
        }

        public void OnRangeChanged(object sender, EventArgs e)
        {
            OnActualRangeChanged(sender, e);
        }

        /// <summary>
        /// A new visible range maps the panel and every object anew.
        /// </summary>
        public void OnActualRangeChanged(object sender, EventArgs e)
        {
            if (owner == null)
                return;
            UpdateNativeTransform(ClientRectangle.Width, ClientRectangle.Height);
            foreach (IGraphicalObject graphicalObject in owner.GraphicalObjects.Values)
                UpdateNativeTransform(graphicalObject, ClientRectangle.Width, ClientRectangle.Height);
            InvalidateGraphPanel(true);
        }

        public void InvalidateGraphPanel(bool forceUpdate)
        {
            if (Mode != NativeMode.Running && !forceUpdate)
                return;
            Invalidate();
        }

        /// <summary>
        /// Shows the tool tip at a paper position. A fixed tool tip stays until it is cleared,
        /// and one of lower priority does not replace it.
        /// </summary>
        public void UpdateToolTip(PointF position, ToolTipPriority priority, ToolTipData[] tooltips, bool isFixed)
        {
            if (owner == null || tooltips == null || tooltips.Length == 0)
                return;
            if (toolTip != null && isToolTipFixed && priority < toolTipPriority)
                return;
            if (toolTip == null)
                toolTip = new ToolTipGraphic(new UniqueId(-1, 0), owner.XScale, owner.YScale);
            UpdateNativeTransform(toolTip, ClientRectangle.Width, ClientRectangle.Height);
            using (Graphics graphics = CreateGraphics())
            {
                toolTip.UpdateLayout(graphics, position, tooltips, owner.YScale);
            }
            toolTipPriority = priority;
            isToolTipFixed = isFixed;
            Invalidate();
        }

        public void ClearTooltip()
        {
            if (toolTip != null)
            {
                toolTip.Dispose();
                toolTip = null;
                isToolTipFixed = false;
                Invalidate();
            }
        }

        /// <summary>
        /// Leaves a creation the user began: the pointer is back to the plain one.
        /// </summary>
        public void ResetCreationState()
        {
            Cursor = Cursors.Default;
            Invalidate();
        }

        /// <summary>
        /// Draws the graphical objects; with segment inputs only those whose sub-id is listed.
        /// </summary>
        public void DrawObjects(Graphics graphics, byte[] segmentInputs, bool isReport)
        {
            if (owner == null)
                return;
            foreach (IGraphicalObject graphicalObject in owner.GraphicalObjects.Values.ToList())
            {
                if (segmentInputs != null && !segmentInputs.Contains(graphicalObject.Id.SubId))
                    continue;
                var drawable = graphicalObject as GraphicalObject;
                if (drawable != null)
                    drawable.Draw(graphics, owner.ScalingStrategy, false, !isReport && owner.IsMouseOnControl, isReport);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (owner == null || Mode == NativeMode.Stopped || owner.IsUpdationSuspended)
                return;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            DrawObjects(e.Graphics, null, false);
            if (toolTip != null)
                toolTip.Draw(e.Graphics, owner.ScalingStrategy, false, false, false);
        }
    }
}
