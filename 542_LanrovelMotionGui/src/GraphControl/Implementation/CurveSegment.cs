using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using Lanrovel.Motion.Gui.GraphControl.Implementation.CurveState;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    internal class CurveSegment : ISegment, ITransformHolder, IGraphicalElement, IStateContainer, IDisposable
    {
        private bool isDisposed = false;
        private RectangleF? isInvalidatedRect = null;
        private RectangleF segmentArea;
        private bool hasRegion = false;

        private Region isInvalidatedRefregion = null;
        private Region segementAreaRegion;

        private float penCurveWidth;
        private NativeTransform internalTransform;

        private Pen penBrush;
        private Pen pointerPen;
        private Pen highlightPenBrush;
        private GraphicsPath segmentPath;
        private GraphicsPath segmentBoundaryPath;
        private ICollection<IOperatable> operations;
        private UniqueId id;

        private float width;
        private float startPosition;
        private IGraphControlState graphHost;

        private static SolidBrush primaryBrush;
        private static SolidBrush secondaryBrush;

        private CurveState.CurveState curveState;

        CheckSegment checkLastSegment;

        /// <summary>
        /// Gets NativeTransform
        /// </summary>
        public NativeTransform NativeTransform
        {
            get { return internalTransform; }
        }

        /// <summary>
        /// Gets or sets the clipping type of the instance.
        /// </summary>
        public ClipAreaType ClipArea
        {
            get
            {
                return this.clipArea;
            }

            set
            {
                this.clipArea = value;
            }
        }
        private ClipAreaType clipArea;

        /// <summary>
        /// Gets the collection <see cref="IOperatable"/> for the instance.
        /// </summary>
        public ICollection<IOperatable> Operations
        {
            get
            {
                return this.operations;
            }
        }

        /// <summary>
        /// Gets or sets with of the segment.
        /// </summary>
        public float Width
        {
            get
            {
                return this.width;
            }

            set
            {
                this.width = value;
            }
        }

        /// <summary>
        /// Gets or sets the starting position of the segment.
        /// </summary>
        public float StartPosition
        {
            get
            {
                return this.startPosition;
            }

            set
            {
                this.startPosition = value;
            }
        }

        /// <summary>
        /// Gets or sets the segment area
        /// </summary>
        public RectangleF Bounds
        {
            get { return this.segmentArea; }
            protected set
            {
                this.segmentArea = value;
                this.HasRegion = true;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the area of the segment has been set
        /// </summary>
        public bool HasRegion
        {
            get { return this.hasRegion; }
            protected set { this.hasRegion = value; }
        }

        /// <summary>
        /// Gets or sets the width of the pen enclosing the curve.
        /// </summary>
        public float OutlineWidth
        {
            get { return this.penCurveWidth; }
            set { this.penCurveWidth = value; }
        }

        /// <summary>
        /// Gets or sets the region occupied by the segment
        /// </summary>
        public Region ClipRegion
        {
            get { return this.segementAreaRegion; }
            protected set
            {
                this.segementAreaRegion = value;
                this.HasRegion = true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the segment has no width
        /// </summary>
        public bool IsZeroWidth
        {
            get { return this.width == 0f; }
        }

        /// <summary>
        /// Gets the region invalidated last time
        /// united with the current area of the segment
        /// </summary>
        /// <returns>Return the Last Invalidated region</returns>
        internal Region GetClipRegion()
        {
            Region returncalc = null;
            switch (this.ClipArea)
            {
                case ClipAreaType.LastInvalidatedArea:
                    if (this.isInvalidatedRect.HasValue)
                    {
                        // The union covers both the old and the new position, so one repaint
                        // clears the previous drawing and paints the current one; the result is
                        // then moved by the native transform.
                        returncalc = new Region(RectangleF.Union(this.isInvalidatedRect.Value, this.segmentArea));
                    }
                    else
                    {
                        returncalc = new Region(this.segmentArea);
                    }

                    this.NativeTransform.TransformRegion(returncalc);
                    break;
                case ClipAreaType.CurveLineArea:
                    if (this.isInvalidatedRefregion == null)
                    {
                        // With no earlier region this returns the cached region object itself, not
                        // a copy, so a caller disposing it also disposes the segment's ClipRegion.
                        returncalc = this.segementAreaRegion;
                    }
                    else
                    {
                        // The stored region is cloned before the union so the remembered
                        // invalidated region is not changed in place.
                        Region cage = this.isInvalidatedRefregion.Clone();
                        cage.Union(this.segementAreaRegion);
                        returncalc = cage;
                    }

                    break;
            }

            return returncalc;
        }

        /// <summary>
        /// To save the invalidated regions
        /// </summary>
        protected virtual void UpdateClippingArea()
        {
            // The current area and region are saved before CalculateArea replaces them, so
            // GetClipRegion can union the old area with the new one.
            this.isInvalidatedRect = new Nullable<RectangleF>(this.segmentArea);

            // This keeps a reference, not a copy; CalculateArea assigns a new Region to
            // ClipRegion, so this reference still holds the previous one.
            this.isInvalidatedRefregion = this.segementAreaRegion;

            CalculateArea();
        }

        /// <summary>
        /// Calulate the area occupied by the segment in the graphic space
        /// </summary>
        protected virtual void CalculateArea()
        {
            Region bufferregion;
            RectangleF bufferrect = new RectangleF();

            if (this.IsZeroWidth)
            {
                // A zero-width segment has a degenerate path, so a band SegmentLineWidth to either
                // side of the start line over the full Y range is used instead; with start 10,
                // line width 4 and range 0 to 100 this gives x 6 to 14, y 0 to 100.
                bufferrect = new RectangleF(this.startPosition - this.SegmentLineWidth, this.YScale.ActualRangeMin, this.SegmentLineWidth * 2, this.YScale.ActualRangeMax - this.YScale.ActualRangeMin);
            }
            else
            {
                // The path bounds are grown by SegmentLineWidth on every side so the drawn line
                // width stays inside the area.
                bufferrect = this.segmentPath.GetBounds();
                bufferrect.Inflate(this.SegmentLineWidth, this.SegmentLineWidth);
            }

            if (this.ClipArea == ClipAreaType.CurveLineArea)
            {
                /* Pen with width to enclose the curve */
                using (Pen penviewport = new Pen(Color.Transparent, this.OutlineWidth))
                {
                    // The pen gets the segment transform first, so the widening below is done with
                    // the outline width as it appears in device space.
                    this.NativeTransform.SetPenTransform(penviewport, false);
                    GraphicsPath calulatepath = this.segmentPath.Clone() as GraphicsPath;
                    calulatepath.Widen(penviewport);
                    bufferregion = new Region(calulatepath);
                }
            }
            else
            {
                // The area computed above, as Bounds is only reassigned below.
                bufferregion = new Region(bufferrect);
            }

            // Setting Bounds and ClipRegion through their setters also marks HasRegion as true.
            this.Bounds = bufferrect;
            this.NativeTransform.TransformRegion(bufferregion);
            this.ClipRegion = bufferregion;
        }

        /// <summary>
        /// Get a Capability Module
        /// </summary>
        /// <typeparam name="T">should be type IOperatable</typeparam>
        /// <returns>Returns the object</returns>
        public T GetCapabilityModule<T>() where T : IOperatable
        {
            // The first operation assignable to T wins; when none matches the result is the
            // default of T, which is null for reference types.
            foreach (IOperatable op in this.operations)
            {
                if (op is T)
                    return (T)op;
            }

            return default(T);
        }

        /// <summary>
        /// capability flags for segment
        /// </summary>
        public Capabilities Capabilities
        {
            get { return Capabilities.Slidable; }
        }
        /// <summary>
        /// This method refreshes the cache of the segments immediately
        /// </summary>
        public void Refresh()
        {
            // This sets the field directly, skipping the HasRegion setter.
            this.hasRegion = true;
            this.UpdateClippingArea();
        }

        /// <summary>
        /// check last segment of the axis..
        /// </summary>
        public CheckSegment CheckLastSegment
        {
            get
            {
                return this.checkLastSegment;
            }
            set
            {
                this.checkLastSegment = value;
            }
        }

        /// <summary>
        /// True when the paper point lies within the segment: between its start and end and
        /// within the vertical scale's visible range.
        /// </summary>
        public bool IsHit(float x, float y, Graphics graphics, NativeTransform transform)
        {
            return x >= this.startPosition && x <= this.startPosition + this.width
                && y >= this.YScale.ActualRangeMin && y <= this.YScale.ActualRangeMax;
        }

        /// <summary>
        /// To check wheather the location is within the Segment's area space of existence
        /// </summary>
        /// <param name="targetArea">Enumeration to describe the area to be searched.</param>
        /// <param name="point">Location of in Logical Space</param>
        /// <param name="offset">Offset</param>
        /// <param name="gr">Graphics</param>
        /// <param name="generate">Encoder generating the search path</param>
        /// <returns> true, if it is in the area
        /// false, if it is outside the area </returns>
        public bool Search(SearchAreas targetArea, PointF point, PointF offset, Graphics gr, ICoordinateEncoder generate)
        {
            bool retvalue = false;

            if ((targetArea & SearchAreas.PointerPath) == SearchAreas.PointerPath)
            {
                // The pointer path is the vertical line at the end of the segment, start plus
                // width, over the full Y range, which is the boundary the user drags.
                PointF logicalSegmentStart = new PointF(this.startPosition + this.width, this.YScale.ActualRangeMax);
                PointF logicalSegmentEnd = new PointF(this.startPosition + this.width, this.YScale.ActualRangeMin);
                PointF[] searchPoints = new PointF[] { logicalSegmentStart, logicalSegmentEnd };

                // The transform is on the graphics only while the search path is built; it is
                // reset even if building fails.
                this.NativeTransform.ApplyToGraphics(gr);
                GraphicsPath tmpPath = new GraphicsPath();
                try
                {
                    tmpPath = generate.GetSearchPath(searchPoints);
                }
                finally
                {
                    gr.ResetTransform();
                }

                // Hit test the area in question.
                retvalue = tmpPath.IsOutlineVisible(offset, this.pointerPen, gr);
            }
            else if ((targetArea & SearchAreas.SlidableArea) == SearchAreas.SlidableArea)
            {
                RectangleF segment = new RectangleF(new PointF(this.startPosition, this.YScale.ActualRangeMin), new SizeF(this.width, this.YScale.ActualRangeMax - this.YScale.ActualRangeMin));
                retvalue = segment.Contains(point);
            }

            return retvalue;
        }

        /// <summary>
        /// Approximates the value
        /// </summary>
        /// <param name="x">CoOrdinates in the X axis in Logical space(of the X Scale.)</param>
        /// <param name="y">CoOrdinates in the Y axis in Logical space(of the X Scale.)</param>
        /// <returns>Approximation of the given valus in caleed space.</returns>
        public PointF GetApproximateCoordinateValue(float x, float y)
        {
            // Each coordinate is rounded by its own axis scale, using 0 as the first argument.
            return new PointF(this.XScale.GetApproximateCoordinateValue(0, x), this.YScale.GetApproximateCoordinateValue(0, y));
        }

        /// <summary>
        /// Approximates the value for the coordinate
        /// </summary>
        /// <param name="coordinate">Co-Ordinates value in Logical Space(of the segment.).</param>
        /// <returns>Approximation of the given valus in caleed space.</returns>
        public PointF GetApproximateCoordinateValue(PointF coordinate)
        {
            return new PointF(this.XScale.GetApproximateCoordinateValue(0, coordinate.X), this.YScale.GetApproximateCoordinateValue(0, coordinate.Y));
        }

        /// <summary>
        /// Sets the segment boundry after the render has been done.
        /// </summary>
        /// <param name="start">Starting point of the segment.</param>
        /// <param name="width">The width of the segment.</param>
        public void SetSegmentBoundry(float start, float width)
        {
            this.startPosition = start;
            this.width = width;

            // Both paths are rebuilt from scratch: one line at the start and one at the end of the
            // segment, each over the full Y range.
            this.segmentPath.Reset();
            this.segmentBoundaryPath.Reset();

            this.segmentPath.AddLine(new PointF(this.startPosition, this.YScale.ActualRangeMin), new PointF(this.startPosition, this.YScale.ActualRangeMax));
            this.segmentBoundaryPath.AddLine(new PointF(this.startPosition + width, this.YScale.ActualRangeMin), new PointF(this.startPosition + width, this.YScale.ActualRangeMax));

            // The clipping area is recomputed last so the saved previous area is the one before
            // this move.
            this.UpdateClippingArea();
        }

        #region PropertiesToBeAbstracted

        /// <summary>
        /// Gets the Drawing scale of the X axis.
        /// </summary>
        public IScale XScale
        {
            get { return this.xScale; }
        }

        private IScale xScale;

        /// <summary>
        /// Gets the Drawing scale of the Y axis.
        /// </summary>
        public IScale YScale
        {
            get { return this.yScale; }
        }

        private IScale yScale;

        /// <summary>
        /// Id of the object.
        /// </summary>
        public UniqueId Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        /// <summary>
        /// Curve State
        /// </summary>
        public CurveState.CurveState CurveState
        {
            get { return this.curveState; }
            set { this.curveState = value; }
        }
        #endregion

        #region Extra Implementation
        /// <summary>
        /// Occures when there is state change done on the segment.eg. New data is uploaded from the drive.
        /// </summary>
        public event EventHandler StateChanged;

        public int SegmentLineWidth => 4;

        /// <summary>
        /// Callback method to invoke the StateChanged Handler
        /// </summary>
        private void OnStateChanged()
        {
            if (this.StateChanged != null)
            {
                this.StateChanged(this, new EventArgs());
            }
        }
        #endregion
        /// <summary>
        /// overloaded Constructor 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="graphHost"></param>
        /// <param name="start"></param>
        /// <param name="width"></param>
        private CurveSegment(UniqueId id, IGraphControlState graphHost, float start, float width)
        {
            this.internalTransform = new NativeTransform(true);
            this.segmentPath = new GraphicsPath();
            this.segmentBoundaryPath = new GraphicsPath();
            this.operations = new System.Collections.ObjectModel.Collection<IOperatable>();
            this.id = id;
            this.startPosition = start;
            this.width = width;
            this.CurveState = Lanrovel.Motion.Gui.GraphControl.Implementation.CurveState.CurveState.CreatingInstance;
            this.graphHost = graphHost;
        }

        public CurveSegment(UniqueId id, IGraphControlState graphHost, float start, float width, NativeTransform transform, IScale xscale, IScale yscale, Color primarycolor, Color secondarycolor)
            : this(id, graphHost, start, width)
        {
            // The brushes are static, so every new segment replaces the colors used by all
            // segments created earlier.
            primaryBrush = new SolidBrush(primarycolor);
            secondaryBrush = new SolidBrush(secondarycolor);
            this.internalTransform = transform;
            this.xScale = xscale;
            this.yScale = yscale;
            //Initial Invalidation region is segment area
            this.ClipArea = ClipAreaType.LastInvalidatedArea;
            this.penBrush = new Pen(primaryBrush, 3);
            this.highlightPenBrush = new Pen(primaryBrush, 3);
            this.pointerPen = new Pen(Color.Transparent, 10);
            // CalculateArea runs before the boundary paths hold any line; SetSegmentBoundry then
            // computes the area again from the real paths and records the first one as the
            // previous area.
            this.CalculateArea();
            this.SetSegmentBoundry(start, width);
        }

        /// <summary>
        /// Dispose method
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// set the segment color to secondary("blue")
        /// </summary>
        /// <param name="status">true: set to second color
        /// false : set to primary color</param>
        public void ChangeSegmentColor(bool status)
        {
            // Each call makes a new pen, replacing the previous one without disposing it.
            if (status == true)
                this.highlightPenBrush = new Pen(secondaryBrush, 3);
            else
                this.highlightPenBrush = new Pen(primaryBrush, 3);
        }

        /// <summary>
        /// Disposer
        /// </summary>
        /// <param name="disposing">True to dispose the managed objects as well</param>
        private void Dispose(bool disposing)
        {
            if (this.isDisposed == false)
            {
                if (disposing == true)
                {
                    this.internalTransform.Dispose();
                    this.segmentPath.Dispose();
                    this.segmentBoundaryPath.Dispose();
                    this.highlightPenBrush.Dispose();
                    this.pointerPen.Dispose();
                    this.penBrush.Dispose();
                }
            }

            // The flag is set after the check, so a second Dispose call does nothing.
            this.isDisposed = true;
        }

        /// <summary>
        /// Gets the state of the graph control hosting the segment
        /// </summary>
        internal IGraphControlState GraphHost
        {
            get { return this.graphHost; }
        }
    }
}
