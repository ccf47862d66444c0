using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq.Expressions;
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using Lanrovel.Motion.Gui.GraphControl.Implementation.CurveState;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
	/// <summary>
	/// Base class for all graphical objects inside the control
	/// </summary>
	public abstract class GraphicalObject : IGraphicalObject, IDisposable, IGraphicalElement, ITransformHolder, IStateContainer
	{
		private UniqueId objectId;
		private bool isClipPart;
		private RectangleF? oldBound;
		private RectangleF bound;
		private Region region;
		private Region oldRegion;
		/// <summary>
		/// Set from numeric constant 13 in the constructor. The property setter can override it
		/// later.
		/// </summary>
		private float boundaryInflationFactor;
		private Color foreColor;
		private ICollection<IOperatable> operations;
		private NativeTransform nativeTransform;
		private bool disposed;
		private Font commentFont;
		private Color clockColor;
		private Color startControlPointColor;
		private Color endControlPointColor;
		private Color displacementCurveIntermediateControlPointsColor;
		private ClipAreaType clipAreaType;
		#region Contracts Implementation
		public event EventHandler StateChanged;

		/// <summary>
		/// Returns the unique ID of the <see cref="IGraphicalObject"/>
		/// </summary>
		public UniqueId Id
		{
			get { return objectId; }
		}

		/// <summary>
		/// Get/Set the horizontal <see cref="IScale"/>
		/// </summary>
		public IScale HorizontalAxis { get; set; }

		/// <summary>
		/// Get/Set the vertical <see cref="IScale"/>
		/// </summary>
		public IScale VerticalAxis { get; set; }


		/// <summary>
		/// Indicates whether the <see cref="IGraphicalObject"/> is disposed of
		/// </summary>
		protected bool Disposed
		{
			get { return disposed; }
			set { disposed = value; }
		}

		#endregion

		#region Constructors/Destructors
		/// <summary>
		/// Constructs a base object of type <see cref="IGraphicalObject" />
		/// </summary>
		/// <param name="objectId">A unique ID for the object</param>
		/// <param name="horizontalScale">The horizontal <see cref="IScale"/> of the object</param>
		/// <param name="verticalScale">The vertical <see cref="IScale"/> of the object</param>
		protected GraphicalObject(UniqueId objectId, IScale horizontalScale, IScale verticalScale)
		{
			operations = new Collection<IOperatable>();
			nativeTransform = new NativeTransform(true);
			this.objectId = objectId;
			this.isClipPart = false;
			this.oldBound = null;
			this.oldRegion = null;
			// ClipAreaType starts as Region, so BuildClipRegion uses the region path until a
			// caller switches to Bound.
			this.boundaryInflationFactor = NumericConstants.GetFloat(13);
			this.foreColor = Color.Black;
			this.ClipAreaType = ClipAreaType.Region;
			this.CurveState = Lanrovel.Motion.Gui.GraphControl.Implementation.CurveState.CurveState.CreatingInstance;
			this.HorizontalAxis = horizontalScale;
			this.VerticalAxis = verticalScale;
		}

		/// <summary>
		/// Initializes the object; the base class has nothing to initialize
		/// </summary>
		public void Initialize()
		{
		}

		#endregion

		#region Protected Area

		/// <summary>
		/// Returns the area to repaint: the old and new extents together, so pixels at the previous
		/// position get cleared too. Returns null if the clip type matches neither case, or, in
		/// Region mode, when no region has been calculated yet.
		/// </summary>
		internal Region BuildClipRegion()
		{
                Region clippingArea = null;
				switch (ClipAreaType)
				{
					case ClipAreaType.Bound:
						{
							if (this.oldBound.HasValue)
							{
								// The union of the old and new bounds covers both the spot the
								// object is leaving and the spot it is moving to.
								clippingArea = new Region(RectangleF.Union(oldBound.Value, bound));
							}
							else
							{
								clippingArea = new Region(bound);
							}
                            // The Bound branch converts the region with the native transform. The
                            // Region branch does not, so its region is returned as stored.
                            this.NativeTransform.TransformRegion(clippingArea);
							break;
						}
					case ClipAreaType.Region:
						{
							if (null == oldRegion)
							{
                                // Returns the object's own Region instance rather than a copy, so
                                // a caller that changes or disposes it affects this object.
                                clippingArea = this.region;
							}
							else
							{
								// Clones the old region first, so the union does not change the
								// region still held in oldRegion.
								Region temp = this.oldRegion.Clone();
                                temp.Union(this.region);
                                clippingArea = temp;
							}
							break;
						}
				}
                return clippingArea;
		}

        protected void UpdateClippingArea()
		{
		    // The current extents must be saved before CalculateArea replaces them, or the
		    // previous position would drop out of the next clip region.
		    oldBound = bound;
		    oldRegion = this.region;
            CalculateArea();
		}
		#endregion

		#region ovrrides to be done by the inherited class

		/// <summary>
		/// Sets the internal points of the object.
		/// </summary>
		/// <param name="points">The points to set</param>
		public abstract void SetInternalPoints(PointF[] points);

		/// <summary>
		/// Calculates the bounds of the segment.
		/// </summary>
		protected abstract void CalculateArea();
		/// <summary>
		/// Specific implementation of drawing the object
		/// </summary>
		/// <param name="graphics">The <see cref="Graphics"/> object on which the object should be drawn</param>
		/// <param name="scalingStrategy">Specified the strategy while scaling</param>
		/// <param name="useDiscreteNativeTransform">Specified whether to use discrete native transformation</param>
		/// <param name="isMouseOnControl">Specifies whether the mouse is on the control</param>
		/// <param name="isReport">Specifies whether the object is drawn for a report</param>
		public virtual void Draw(Graphics graphics, ICoordinateEncoder scalingStrategy, bool useDiscreteNativeTransform, bool isMouseOnControl, bool isReport)
		{
            // A completed draw clears the saved previous extents, so the next clip region covers
            // only the current position.
            this.oldRegion = null;
			this.oldBound = null;
			isClipPart = false;
		}

		/// <summary>
		/// Specific implementation to highlight the control points of objects
		/// </summary>
		/// <param name="graphics">The <see cref="Graphics"/> object on which the object should be drawn</param>
		/// <param name="scalingStrategy">Specified the strategy while scaling</param>
		/// <param name="useDiscreteNativeTransform">Specified whether to use discrete native transformation</param>
		public virtual void HighlightControlPoints(Graphics graphics, ICoordinateEncoder scalingStrategy,
			bool useDiscreteNativeTransform)
		{
		}

		/// <summary>
		/// Specific implementation to highlight the function points of objects
		/// </summary>
		/// <param name="graphics">The <see cref="Graphics"/> object on which the object should be drawn</param>
		/// <param name="useDiscreteNativeTransform">Specified whether to use discrete native transformation</param>
		public virtual void HighlightFunctionPoints(Graphics graphics, bool useDiscreteNativeTransform)
		{
		}

		/// <summary>
		/// Returns the operation module of type T if it is present
		/// </summary>
		/// <typeparam name="T">Operation module type that is derived from <see cref="IOperatable"/></typeparam>
		/// <returns>The object of the operation module of type T else returns null</returns>
		public T GetCapabilityModule<T>() where T : IOperatable
		{
			// Returns the first module whose type is assignable to T. When several match, the
			// order of the collection decides which one wins.
			foreach (IOperatable operation in this.operations)
			{
				if (operation is T)
				{
					return (T)operation;
				}
			}
			// For an interface or class T the result is null when nothing matches; callers must
			// check for it.
			return default(T);
		}

		/// <summary>
		/// Search for a graphical component on the paper
		/// </summary>
		/// <param name="searchArea">The areas on which the search has to done, control point, function point or object parts</param>
		/// <param name="paperPoint">The point to be searched on the paper coordinate system</param>
		/// <param name="screenPoint">The point to be searched on the screen coordinate system</param>
		/// <param name="graphics">The <see cref="Graphics"/> object on which the object should be drawn</param>
		/// <param name="scalingStrategy">Specified the strategy while scaling</param>
		/// <returns>True if the specified point is found in this object</returns>
		public virtual bool Search(SearchAreas searchArea, PointF paperPoint, PointF screenPoint, Graphics graphics, ICoordinateEncoder scalingStrategy)
		{
			return false;
		}

		/// <summary>
		/// Invalidate the complete object and let calculate again all data and paths
		/// </summary>
		public void Refresh()
		{
			// Marks the object for repaint and recalculates its area. The previous extents are
			// kept, so both old and new areas get invalidated.
			isClipPart = true;
			UpdateClippingArea();
		}

		/// <summary>
		/// Get the paper value based on actual paper coordinate axes scalings.
		/// </summary>
		/// <param name="x">Actual scaled x coordinate value</param>
		/// <param name="y">Actual scaled y coordinate value</param>
		public PointF GetApproximateCoordinateValue(float x, float y)
		{
			// Passes 0 as the first argument on both axes.
			return new PointF(XScale.GetApproximateCoordinateValue(0, x), YScale.GetApproximateCoordinateValue(0, y));
		}

		/// <summary>
		/// Get the paper value based on actual paper coordinate axes scalings.
		/// </summary>
		/// <param name="point">Actual scaled point values.</param>
		public PointF GetApproximateCoordinateValue(PointF point)
		{
			return new PointF(XScale.GetApproximateCoordinateValue(0, point.X), YScale.GetApproximateCoordinateValue(0, point.Y));
		}

        /// <summary>
        /// This method can be used to get estimate of the object dimension in device coordinates
        /// </summary>
        /// <param name="graphics">The <see cref="Graphics"/> object used for measuring</param>
        /// <param name="scalingStrategy">Specified the strategy while scaling</param>
        /// <returns>The estimated bound; empty in the base class</returns>
        public virtual RectangleF GetScaleBound(Graphics graphics, ICoordinateEncoder scalingStrategy)
        {
            return RectangleF.Empty;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose Method for proper object disposal
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running a second disposal pass after an explicit Dispose.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Protected method for diposal free up unmanaged resources
        /// </summary>
        /// <param name="disposing">indicates whether to dispose off managed or unmanaged resources</param>
        protected virtual void Dispose(bool disposing)
        {
            // The font is created only when CommentFont is set, so it may still be null here.
            if(commentFont != null)
			{
				commentFont.Dispose();
			}
            // The finalizer also reaches this line with disposing false, so the transform is
            // released from the finalizer thread too. The disposing flag is not checked.
            nativeTransform.Dispose();
        }

        /// <summary>
        /// Class destructor
        /// </summary>
        ~GraphicalObject()
        {
            Dispose(false);
        }

        #endregion IDisposable Members

        #region Properties
        /// <summary>
        /// Indicates whether the object is part of the clipping area.
        /// </summary>
        public bool IsClipPart
        {
            get { return this.isClipPart; }
            protected set { this.isClipPart = value; }
        }

        /// <summary>
        /// The bounding rectangle of the object. Initialized only when the object is drawn once.
        /// </summary>
        public RectangleF Bound
        {
            get { return this.bound; }
            // Any new bound marks the object as part of the clip area.
            protected set
            {
                this.bound = value;
                this.IsClipPart = true;
            }
        }

        /// <summary>
        /// The region representing actual displayable area of the object. Initialized only when the object is drawn once.
        /// </summary>
        public Region Region
        {
            get { return this.region; }
            protected set
            {
                this.region = value;
                this.IsClipPart = true;
            }
        }

        /// <summary>
        /// Exposes the region saved before the last area update. Draw sets it to null again.
        /// </summary>
        internal Region ClipRegionCache
        {
            get { return this.oldRegion; }
        }

        /// <summary>
        /// exact bounding rectangle of the graphical object which is also mapped to default.
        /// </summary>
        public abstract RectangleF ExactBound
        {
            get;
        }

        public float BoundaryInflationFactor
        {
            get { return boundaryInflationFactor; }
            set { boundaryInflationFactor = value; }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; }
        }

        public Color ClockColor
		{
			get { return clockColor; }
			set { clockColor = value; }
		}

		public Color StartControlPointColor
		{
			get { return startControlPointColor; }
			set { startControlPointColor = value; }
		}

		public Color EndControlPointColor
		{
			get { return endControlPointColor; }
			set { endControlPointColor = value; }
		}

		public Color DisplacementCurveIntermediateControlPointsColor
		{
			get { return displacementCurveIntermediateControlPointsColor; }
			set { displacementCurveIntermediateControlPointsColor = value; }
		}

		public ClipAreaType ClipAreaType
        {
            get { return clipAreaType; }
            set { clipAreaType = value; }
        }

		public ICollection<IOperatable> Operations
		{
			get { return operations; }
		}

		public IScale XScale
		{
			get { return HorizontalAxis; }
		}

		public IScale YScale
		{
			get { return VerticalAxis; }
		}

		public Capabilities Capabilities
		{
			get { return Capabilities.None; }
		}

		public CurveState.CurveState CurveState { get; set; }

		public NativeTransform NativeTransform
		{
			get { return nativeTransform; }
		}

		public bool ShowFunctionPoints { get; set; }

		public string Comment { get; set; }

		public string CurveType { get; set; }

		protected internal Font CommentFont
		{
			get { return commentFont; }
			set
			{
				// Stores a bold copy of the given font rather than the font itself. The caller
				// keeps ownership of the font it passed in. A null value throws here.
				commentFont = new Font(value.FontFamily, value.Size, FontStyle.Bold);
				// The bold variant is 1 point larger, for example 8 pt gives 9 pt. Disposal
				// releases the comment font but not this one.
				CommentFontBold = new Font(value.FontFamily, value.Size + NumericConstants.GetFloat(1), FontStyle.Bold);
			}
		}

		/// <summary>
		/// Only the CommentFont setter assigns this, so it stays null until a comment font has been
		/// set.
		/// </summary>
		protected Font CommentFontBold { get; private set; }

		#endregion
	}
}
