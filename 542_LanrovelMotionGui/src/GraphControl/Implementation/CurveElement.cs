using System;
using System.Collections.ObjectModel;
using System.Threading;
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using System.Drawing;
using Lanrovel.Motion.Gui.GraphControl.Implementation.CurveState;
using Lanrovel.Motion.Gui.PropertyControl;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    /// <summary>
    /// Represents an abstract curve
    /// </summary>
    internal class CurveElement : ITrack, IGraphicalElement, ITransformHolder, IStateContainer, IDisposable
    {
        #region Constants

        private const float DefaultOffset = 5f;

        #endregion Constants

        #region fields

        private readonly Collection<IOperatable> _modules = new Collection<IOperatable>();
        private UniqueId _id;
        private String _name;
        private IScale _xScale;
        private IScale _yScale;
        private WorkingDirection _workingDirection;
        private TrackMode _trackMode;
        private Boolean _isSelected;
        private float _yPositionActual;
        private CurveState.CurveState _curveState;
        private Boolean _visible;
        private SolidBrush _labelBrush;
        private SolidBrush _selectionBrush;
        private Boolean _hasLayout;
        private RectangleF _bounds;
        private Region _cachedRegion;
        private Region _shapeRegion;
        private NativeTransform _nativeTransform;
        private Boolean _disposed;
        private float _yPositionCurrent;
        private RectangleF _hitBounds;
        private Region _hitRegion;
        private EventHandler _stateChanged;

        #endregion

        /// <summary>
        /// Instances a new object of <see cref="CurveElement"/>.
        /// </summary>
        /// <param name="id">The id of the curve.</param>
        /// <param name="name">The name of the curve.</param>
        /// <param name="workingDirection">The axis' working direction.</param>
        /// <param name="yPos">The axis' position on the graph's paper.</param>
        /// <param name="transform">A nativeTransform that represents this graph to screen transformations.</param>
        /// <param name="xScale">The graph's horizontal (x-)axis.</param>
        /// <param name="yScale">The graph's vertical (y-)axis.</param>
        /// <param name="lineColor">The curves line color</param>
        public CurveElement(UniqueId id, String name, WorkingDirection workingDirection, int yPos, NativeTransform transform, IScale xScale, IScale yScale, Color lineColor)
        {
            _id = id;
            _name = name;
            _workingDirection = workingDirection;
            _yPositionActual = yPos;
            _nativeTransform = transform;
            _xScale = xScale;
            _yScale = yScale;
            _labelBrush = new SolidBrush(Color.Black);
            _selectionBrush = new SolidBrush(lineColor);

        }

        #region public properties

        public UniqueId Id
        {
            get { return _id; }
        }

        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public Boolean Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
            }
        }

        public WorkingDirection WorkingDirection
        {
            get { return _workingDirection; }
            set { _workingDirection = value; }
        }

        public TrackMode TrackMode
        {
            get { return _trackMode; }
            set { _trackMode = value; }
        }

        public Boolean IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; }
        }

        #endregion public properties

        #region fields, that hide Interface-Element

        /// <summary>
        /// Gets the x-Scale.
        /// </summary>
        public IScale XScale
        {
            get { return _xScale; }
        }

        public IScale YScale
        {
            get { return _yScale; }
        }
        #endregion

        #region Properties, that fullfill the connection to the Interface-Element

        /// <summary>
        /// Gets the x-Scale.
        /// </summary>
        public IScale ScaleX
        {
            get { return _xScale; }
        }

        public IScale ScaleY
        {
            get { return _yScale; }
        }

        #endregion

        /// <summary>
        /// Gets the y-position of the curve.
        /// Paper position of the curve on the y-axis of the coordinate system
        /// </summary>
        public float YPositionActual
        {
            get { return _yPositionActual; }
        }

        public float YPositionCurrent
        {
            get { return _yPositionCurrent; }
            internal set { _yPositionCurrent = value; }
        }

        /// <summary>
        /// <see langword="true" /> if outer paths are dirty; otherwise, <see langword="false" />.
        /// </summary>
        public bool HasLayout
        {
            get { return _hasLayout; }
            protected set { _hasLayout = value; }
        }

        /// <summary>
        /// Gets the outter bounds of the curve.
        /// </summary>
        public RectangleF Bounds
        {
            get { return _bounds; }
            protected set
            {
                _bounds = value;
                // Setting the bounds marks the layout as present.
                HasLayout = EmbeddedAssemblyLoader.GetInt(2) != 0;
            }
        }

        public Region ShapeRegion
        {
            get { return _shapeRegion; }
            protected set
            {
                _shapeRegion = value;
                // Setting the shape region marks the layout as present, just as setting the bounds
                // does.
                HasLayout = EmbeddedAssemblyLoader.GetInt(2) != 0;
            }
        }

        internal Region CachedRegion
        {
            get { return _cachedRegion; }
        }

        /// <summary>
        /// Gets the curve's height in paper units.
        /// </summary>
        public float Height
        {
            // The height is fixed and the same for every curve; it is used for the selection bar,
            // the bounds and hit-testing.
            get { return EmbeddedAssemblyLoader.GetFloat(1); }
        }

        /// <summary>
        /// The number of the track: the id it was added with.
        /// </summary>
        public int TrackID
        {
            get { return _id.Id; }
        }

        /// <summary>
        /// The tracks are listed in the order they were added, which their ids keep.
        /// </summary>
        public int Order
        {
            get { return _id.Id; }
        }

        /// <summary>
        /// The vertical centre of the track's bar.
        /// </summary>
        public float YCentre
        {
            get { return YPositionCurrent + Height / 2f; }
        }

        /// <summary>
        /// True when the screen point lies at the height of the track's bar.
        /// </summary>
        public bool IsTrackNearPoint(Point point)
        {
            PointF real = NativeTransform.ConvertScreenToReal(new PointF(point.X, point.Y));
            return real.Y >= YPositionCurrent && real.Y <= YPositionCurrent + Height;
        }

        internal RectangleF HitBounds
        {
            get
            {
                return _hitBounds;
            }
            set
            {
                _hitBounds = value;
            }
        }

        internal Region HitRegion
        {
            get
            {
                return _hitRegion;
            }
            set
            {
                _hitRegion = value;
            }
        }

        #region events

        /// <summary>
        /// Occurs, when the curve's state changes.
        /// </summary>
        public event EventHandler StateChanged
        {
            // Lock-free add: retries the compare-exchange until no other thread has replaced the
            // handler list in between.
            add
            {
                EventHandler previous;
                EventHandler current = _stateChanged;
                do
                {
                    previous = current;
                    EventHandler combined = (EventHandler) Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref _stateChanged, combined, previous);
                }
                while (current != previous);
            }
            // Lock-free remove, using the same retry pattern as add.
            remove
            {
                EventHandler previous;
                EventHandler current = _stateChanged;
                do
                {
                    previous = current;
                    EventHandler reduced = (EventHandler) Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref _stateChanged, reduced, previous);
                }
                while (current != previous);
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Draws the curve's name as string and, if selected, the selection bar.
        /// </summary>
        /// <param name="graphics">Graphics</param>
        /// <param name="applyTransform">Whether the native transform is applied before transforming the points.</param>
        /// <param name="font">The font whose name is used for the label.</param>
        /// <param name="isPrinting">Whether the label is drawn in black without selection.</param>
        public void DrawSelectableLabel(Graphics graphics, Boolean applyTransform, Font font, Boolean isPrinting)
        {
            // A new font is made on every call and is not disposed here.
            Font labelFont = new Font(font.Name, EmbeddedAssemblyLoader.GetFloat(9), (FontStyle)EmbeddedAssemblyLoader.GetInt(1));
            _labelBrush.Color = isPrinting ? Color.Black : Color.FromArgb(EmbeddedAssemblyLoader.GetInt(68));
            PointF[] corners = new PointF[EmbeddedAssemblyLoader.GetInt(0)];
            corners[EmbeddedAssemblyLoader.GetInt(1)] = new PointF(ScaleX.ActualRangeMin, YPositionCurrent);
            corners[EmbeddedAssemblyLoader.GetInt(2)] = new PointF(ScaleX.ActualRangeMin, YPositionCurrent);
            PointF[] points = corners;

            if (applyTransform)
            {
                // The native transform is applied only for the point conversion and is reset in
                // the finally block, so the caller's graphics is left untransformed.
                NativeTransform.ApplyToGraphics(graphics);
            }
            try
            {
                graphics.TransformPoints((System.Drawing.Drawing2D.CoordinateSpace)EmbeddedAssemblyLoader.GetInt(2), (System.Drawing.Drawing2D.CoordinateSpace)EmbeddedAssemblyLoader.GetInt(1), points);
            }
            finally
            {
                if (applyTransform)
                {
                    graphics.ResetTransform();
                }
            }
            // The label sits a little right of the left range edge, raised by part of the font
            // height plus the band height in pixels.
            PointF location = new PointF(points[EmbeddedAssemblyLoader.GetInt(1)].X + EmbeddedAssemblyLoader.GetFloat(13), points[EmbeddedAssemblyLoader.GetInt(1)].Y - ((labelFont.Height + (Height * NativeTransform.VerticalPaperToScreenFactor)) / EmbeddedAssemblyLoader.GetFloat(7)));
            SizeF size = graphics.MeasureString(Name, labelFont);
            // The hit bounds are recorded from the measured text, so clicks on the label can be
            // matched after each draw.
            HitBounds = new RectangleF(location, size);
            graphics.DrawString(Name, labelFont, _labelBrush, location);
            // The selection bar spans the whole visible x range; it is never drawn while printing.
            if (!isPrinting && IsSelected)
            {
                float width = ((ScaleX.ActualRangeMax - ScaleX.ActualRangeMin) * NativeTransform.HorizontalPaperToScreenFactor);
                float height = (Height * NativeTransform.VerticalPaperToScreenFactor);
                graphics.FillRectangle(_selectionBrush, points[EmbeddedAssemblyLoader.GetInt(2)].X, points[EmbeddedAssemblyLoader.GetInt(2)].Y - (height + EmbeddedAssemblyLoader.GetFloat(1)), width, height);
            }
            // The hit region is replaced on every draw; DrawClippedLabel clips to this region.
            HitRegion = new Region(HitBounds);
        }

        /// <summary>
        /// Draws the curve's name as string, clipped to the hit region.
        /// </summary>
        /// <param name="graphics">Graphics</param>
        /// <param name="applyTransform">Whether the native transform is applied before transforming the points.</param>
        /// <param name="font">The font whose name is used for the label.</param>
        /// <param name="isPrinting">Whether the label is drawn in black without clipping.</param>
        public void DrawClippedLabel(Graphics graphics, Boolean applyTransform, Font font, Boolean isPrinting)
        {
            Font labelFont = new Font(font.Name, EmbeddedAssemblyLoader.GetFloat(9), (FontStyle)EmbeddedAssemblyLoader.GetInt(1));
            _labelBrush.Color = isPrinting ? Color.Black : Color.White;
            PointF[] corners = new PointF[EmbeddedAssemblyLoader.GetInt(0)];
            corners[EmbeddedAssemblyLoader.GetInt(1)] = new PointF(ScaleX.ActualRangeMin, YPositionCurrent);
            corners[EmbeddedAssemblyLoader.GetInt(2)] = new PointF(ScaleX.ActualRangeMin, YPositionCurrent);
            PointF[] points = corners;
            if (applyTransform)
            {
                NativeTransform.ApplyToGraphics(graphics);
            }
            try
            {
                graphics.TransformPoints((System.Drawing.Drawing2D.CoordinateSpace)EmbeddedAssemblyLoader.GetInt(2), (System.Drawing.Drawing2D.CoordinateSpace)EmbeddedAssemblyLoader.GetInt(1), points);
            }
            finally
            {
                if (applyTransform)
                {
                    graphics.ResetTransform();
                }
            }
            PointF location = new PointF(points[EmbeddedAssemblyLoader.GetInt(1)].X + EmbeddedAssemblyLoader.GetFloat(13), points[EmbeddedAssemblyLoader.GetInt(1)].Y - ((labelFont.Height + (Height * NativeTransform.VerticalPaperToScreenFactor)) / EmbeddedAssemblyLoader.GetFloat(7)));

            try
            {
                // While printing, no clip is set, so the label is drawn in full.
                if (!isPrinting)
                {
                    graphics.Clip = this.HitRegion;
                }
                graphics.DrawString(Name, labelFont, _labelBrush, location);
            }
            finally
            {
                // ResetClip runs even if drawing throws, so the clip never stays on the shared
                // graphics.
                graphics.ResetClip();
            }
        }

        /// <summary>
        /// Gets the approximate real value for the given device point.
        /// </summary>
        /// <param name="x">The curve's absolute screen x value.</param>
        /// <param name="y">The curve's absolute screen y value.</param>
        public PointF GetApproximateCoordinateValue(float x, float y)
        {
            return new PointF(
                XScale.GetApproximateCoordinateValue((byte)EmbeddedAssemblyLoader.GetInt(1), x),
                YScale.GetApproximateCoordinateValue((byte)EmbeddedAssemblyLoader.GetInt(1), y));
        }

        /// <summary>
        /// Gets the approximate real value for the given device point.
        /// </summary>
        /// <param name="v">The point to get the value for.</param>
        public PointF GetApproximateCoordinateValue(PointF v)
        {
            return new PointF(
                XScale.GetApproximateCoordinateValue((byte)EmbeddedAssemblyLoader.GetInt(1), v.X),
                YScale.GetApproximateCoordinateValue((byte)EmbeddedAssemblyLoader.GetInt(1), v.Y));
        }

        public virtual Boolean Search(SearchAreas searchAreas, PointF location, PointF secondLocation, Graphics graphics, ICoordinateEncoder encoder)
        {
            Boolean found = EmbeddedAssemblyLoader.GetInt(1) != 0;
            if (((int)searchAreas & EmbeddedAssemblyLoader.GetInt(4)) == EmbeddedAssemblyLoader.GetInt(4))
            {
                location = encoder.DecodePoint(location);
                // A hit needs the decoded y to lie in the half-open band from YPositionCurrent to
                // YPositionCurrent plus the fixed height; outside it, the fallback value is
                // returned.
                found = (location.Y >= YPositionCurrent ? (location.Y < YPositionCurrent + EmbeddedAssemblyLoader.GetFloat(1) ? 1 : 0) : EmbeddedAssemblyLoader.GetInt(1)) != 0;
            }
            return found;
        }

        public void Refresh()
        {
            // Refresh marks the layout as present and then copies the shape region into the cached
            // region.
            _hasLayout = EmbeddedAssemblyLoader.GetInt(2) != 0;
            UpdateCachedRegion();
        }

        #endregion

        #region protected methods
        
        /// <summary>
        /// Called by <see cref="Refresh"/> to take over the shape region and update the bounds.
        /// </summary>
        protected void UpdateCachedRegion()
        {
            _cachedRegion = _shapeRegion;
            UpdateBounds();
        }

        /// <summary>
        /// Refreshes the bounds of the curve.
        /// </summary>
        protected void UpdateBounds()
        {
            float width = (ScaleX.ActualRangeMax - ScaleX.ActualRangeMin) * NativeTransform.HorizontalPaperToScreenFactor;
            float height = Height * NativeTransform.VerticalPaperToScreenFactor;
            // The bounds always start at the same fixed x and take their width from the visible x
            // range in pixels.
            _bounds = new RectangleF(new PointF(EmbeddedAssemblyLoader.GetFloat(5), YPositionCurrent), new SizeF(width, height));
        }

        #endregion

        public NativeTransform NativeTransform
        {
            get { return _nativeTransform; }
        }

        public Capabilities Capabilities
        {
            get { return (Capabilities)EmbeddedAssemblyLoader.GetInt(1); }
        }

        /// <summary>
        /// Returns the first module of type T, or the default value when there is none.
        /// </summary>
        public T GetCapabilityModule<T>() where T : IOperatable
        {
            foreach (IOperatable operatable in _modules)
            {
                if (operatable is T)
                    return (T)operatable;
            }
            return default(T);
        }

        /// <summary>
        /// Gets or sets the curve's state.
        /// </summary>
        public CurveState.CurveState CurveState
        {
            get { return _curveState; }
            set
            {
                // The event fires only on a real change, so setting the same state twice does not
                // notify twice.
                if (_curveState != value)
                {
                    _curveState = value;
                    OnStateChanged();
                }
            }
        }

        /// <summary>
        /// Notifies the curve about its state change.
        /// This causes the curve to fire the <see cref="StateChanged"/> event.
        /// </summary>
        private void OnStateChanged()
        {
            // A handler removed on another thread between the null check and the call can still be
            // invoked.
            if (_stateChanged != null)
                _stateChanged(this, new EventArgs());
        }

        #region IDisposable metods

        public void Dispose()
        {
            Dispose(EmbeddedAssemblyLoader.GetInt(2) != 0);
        }

        protected virtual void Dispose(Boolean disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_labelBrush != null)
                        _labelBrush.Dispose();

                    if (_selectionBrush != null)
                        _selectionBrush.Dispose();
                }
            }
            // The flag is set after the first call, so later calls do not dispose the brushes
            // again.
            _disposed = EmbeddedAssemblyLoader.GetInt(2) != 0;
        }

        #endregion IDisposable metods
    }
}
