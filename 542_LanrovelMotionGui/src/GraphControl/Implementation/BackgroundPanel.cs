/*
 * Draws a light grid behind a graph panel. Scale updates for one axis reach ApplyScale, either
 * directly or through OnScaleUpdated, which holds a lock and adds the current client size.
 * ApplyScale keeps the previous spacing and offset, stores the new ones, and redraws the grid into
 * a bitmap held as a TextureBrush when a spacing or offset differs. It then asks for a repaint
 * unless the parent graph state reports updates suspended. OnPaintBackground fills the client area
 * with that brush. Ticks on the horizontal scale give vertical grid lines, and ticks on the
 * vertical scale give horizontal ones.
 */
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    public abstract class BackgroundPanel : Panel
    {
        #region Fields
        private bool _showBackground;
        /// <summary>
        /// Re-entrancy flag, so a nested OnPaintBackground call returns at once instead of painting
        /// again.
        /// </summary>
        private bool _backgroundIsPainting;
        private Brush _gridBrush;
        private float _horizontalLineSpace;
        private float _verticalLineSpace;
        private float _firstTickVerticalOffset;
        private float _firstTickHorizontalOffset;
        /// <summary>
        /// The four _new* fields hold the values from before the latest ApplyScale for their axis,
        /// not the incoming ones.
        /// </summary>
        private float _newHorizontalLineSpace;
        private float _newVerticalLineSpace;
        private float _newFirstTickVerticalOffset;
        private float _newFirstTickHorizontalOffset;
        /// <summary>
        /// Filled from the vertical scale's tick count, while _noOfVerticalLines comes from the
        /// horizontal scale.
        /// </summary>
        private int _noOfHorizontalLines;
        private int _noOfVerticalLines;
        /// <summary>
        /// Serializes the scale updates that arrive through OnScaleUpdated.
        /// </summary>
        private object _locker;
        private IGraphControlState _parentGraph;
        private string _graphName;
        private bool _refreshRequired;
        #endregion

        #region Properties
        internal bool TraceEnabled
        {
            get
            {
                // Reading this property writes a trace line, while setting it does not.
                WriteDebugLine(@"ShowBackground :" + _showBackground);
                return _showBackground;
            }
            set => _showBackground = value;
        }

        public Brush GridBrush
        {
            get => _gridBrush;
            protected set => _gridBrush = value;
        }
        protected float HorizontalLineSpace => _horizontalLineSpace;
        protected float VerticalLineSpace => _verticalLineSpace;
        protected float FirstTickVerticalOffset => _firstTickVerticalOffset;
        protected float FirstTickHorizontalOffset => _firstTickHorizontalOffset;
        protected int NoOfHorizontalLines => _noOfHorizontalLines;
        protected int NoOfVerticalLines => _noOfVerticalLines;

        public string GraphName { get => _graphName; set => _graphName = value; }

        /// <summary>
        /// Set when the settings change: the grid is drawn anew on the next paint.
        /// </summary>
        public bool RefreshRequired
        {
            get => _refreshRequired;
            // Only a true value triggers a repaint; setting false just clears the flag.
            set
            {
                _refreshRequired = value;
                if (value)
                    Invalidate();
            }
        }
        #endregion

        #region Constructor
        internal BackgroundPanel(IGraphControlState parentGraph)
        {
            // Both spacings start at 12 pixels and both tick counts at zero, so no grid lines are
            // drawn until a scale update arrives. DoubleBuffered reduces flicker when the panel
            // repaints.
            _showBackground = true;
            _horizontalLineSpace = 12;
            _verticalLineSpace = 12;

            _locker = new object();
            BackColor = Color.White;
            DoubleBuffered = true;
            _parentGraph = parentGraph;
        }
        #endregion

        #region Event Call backs
        internal void OnScaleUpdated(object o, ScaleUpdatedEventArgs a)
        {
            lock (_locker)
            {
                // The client size is read inside the lock so that the bitmap matches the panel at
                // the time of the update.
                ApplyScale(
                    a.ScaleType,
                    a.ScaleStepPixels,
                    a.NoOfTicks,
                    a.FirstTickOffsetPixels,
                    ClientRectangle.Width,
                    ClientRectangle.Height);
            }
        }
        #endregion

        private void WriteDebugLine(string message)
        {
            Trace.WriteLine(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                @"BackgroundPanel : {0} :: {1}", GraphName, message));
        }

        #region Others

        internal void ApplyScale(ScaleType type,
            float scaleStepPixels, int noOfTicks, float firstTickOffsetPixels,
            int clientWidth, int clientHeight)
        {
            if (type == ScaleType.Horizontal)
            {
                // For example, if the horizontal step moves from 12 to 20, _newHorizontalLineSpace
                // becomes 12 and _horizontalLineSpace becomes 20. They differ, so the brush is
                // rebuilt.
                _newHorizontalLineSpace = _horizontalLineSpace;
                _newFirstTickHorizontalOffset = _firstTickHorizontalOffset;

                _horizontalLineSpace = scaleStepPixels;
                _firstTickHorizontalOffset = firstTickOffsetPixels;

                _noOfVerticalLines = noOfTicks;
            }
            else //type == ScaleType.Vertical
            {
                _newVerticalLineSpace = _verticalLineSpace;
                _newFirstTickVerticalOffset = _firstTickVerticalOffset;

                _verticalLineSpace = scaleStepPixels;
                _firstTickVerticalOffset = firstTickOffsetPixels;

                _noOfHorizontalLines = noOfTicks;
            }

            // Both axes' pairs are compared, so a difference left by the last call for the other
            // axis also causes a rebuild.
            if (_newVerticalLineSpace != _verticalLineSpace
                || _horizontalLineSpace != _newHorizontalLineSpace
                || _firstTickHorizontalOffset != _newFirstTickHorizontalOffset
                || _firstTickVerticalOffset != _newFirstTickVerticalOffset)
            {
                CreateGridBrush(clientWidth, clientHeight, _noOfVerticalLines, _noOfHorizontalLines,
                    _horizontalLineSpace, _verticalLineSpace, _firstTickVerticalOffset, _firstTickHorizontalOffset);
            }

            // A repaint is requested even when the brush was kept.
            InvalidateGraph();
        }

        public virtual void CreateGridBrush(int clientWidth, int clientHeight,
            int noOfVerticalLines, int noOfHorizontalLines,
            float horizontalLineSpace, float verticalLineSpace,
            float firstTickVerticalOffset, float firstTickHorizontalOffset)
        {
            // The grid is drawn once into a bitmap of the client size: a vertical line at each
            // horizontal tick and a horizontal line at each vertical tick.
            if (clientWidth <= 0 || clientHeight <= 0)
                return;
            // When the size is zero or negative the method returns early, so the earlier brush
            // stays; if it is null, OnPaintBackground draws no grid. With an offset of 5, a
            // spacing of 12 and 3 lines, vertical lines fall at x = 5, 17 and 29. Lines beyond the
            // bitmap are clipped.
            Bitmap grid = new Bitmap(clientWidth, clientHeight);
            using (Graphics graphics = Graphics.FromImage(grid))
            using (Pen pen = new Pen(Color.LightGray))
            {
                // The bitmap is cleared to BackColor so that the gaps between lines match the
                // panel's background.
                graphics.Clear(BackColor);
                for (int i = 0; i < noOfVerticalLines; i++)
                {
                    float x = firstTickHorizontalOffset + i * horizontalLineSpace;
                    graphics.DrawLine(pen, x, 0, x, clientHeight);
                }
                for (int i = 0; i < noOfHorizontalLines; i++)
                {
                    float y = firstTickVerticalOffset + i * verticalLineSpace;
                    graphics.DrawLine(pen, 0, y, clientWidth, y);
                }
            }
            // A TextureBrush tiles by default, so on a client area larger than the bitmap the
            // pattern repeats.
            GridBrush = new TextureBrush(grid);
        }
        #endregion

        #region Overrides
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (_backgroundIsPainting)
                return;
            try
            {
                _backgroundIsPainting = true;

                // The base fill comes first and the grid is drawn over it.
                base.OnPaintBackground(e);

                TraceEnabled = false;

                Graphics gfx = e.Graphics;

                if (_gridBrush != null)
                    gfx.FillRectangle(_gridBrush, new RectangleF(new PointF(0, 0), new SizeF(ClientRectangle.Width, ClientRectangle.Height)));
            }
            finally
            {
                // The finally block resets the flag even if painting throws, so later paints are
                // not blocked.
                _backgroundIsPainting = false;
            }
        }
        #endregion

        #region Deferred core updates

        private void UpdateLayout()
        {
            this.SuspendLayout();
            // Passing false resumes layout without forcing an immediate layout pass.
            this.ResumeLayout(false);
        }

        private void InvalidateGraph()
        {
            // While the parent reports updates suspended, this call is dropped rather than queued,
            // so later invalidation must come from elsewhere.
            if (!_parentGraph.IsUpdationSuspended)
            {
                // Invalidate must run on the control's own thread, so a call from another thread
                // is re-posted through BeginInvoke, which does not wait for it to finish.
                if (InvokeRequired)
                {
                    InvalidateCallback myinvalidate = new InvalidateCallback(InvalidateGraph);
                    BeginInvoke(myinvalidate);
                }
                else
                {
                    Invalidate();
                }
            }
        }
        #endregion

        /// <summary>
        /// Gives other members access to the shared graph state passed in at construction.
        /// </summary>
        internal IGraphControlState Context => _parentGraph;
    };

    public partial class BackgroundTappetPanel : BackgroundPanel
    {
        /// <summary>
        /// Concrete type for the abstract base; it only forwards the parent graph state.
        /// </summary>
        internal BackgroundTappetPanel(IGraphControlState parentGraph)
            : base(parentGraph)
        {
        }
    }
}
