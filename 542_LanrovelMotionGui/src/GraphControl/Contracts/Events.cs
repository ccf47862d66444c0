/*
 * Event-argument classes that carry data from the graph control to its event subscribers. The data
 * covers curve changes, scale changes and updates, selection rectangles, value ranges, creation
 * state, draw mode and mouse position. Most classes set their values only in the constructor and
 * expose them read-only. RangeChangedEventArgs is an exception: its RangeMin and RangeMax can be
 * set. MousePositionChangeEventArgs is another: XResolution, YResolution and Index are filled in
 * after construction. None of the classes validates its input; each stores what it is given.
 */
using System.Drawing;
using Lanrovel.Motion.Gui.GraphControl.Implementation;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    using System;

    /// <summary>
    /// Carries no data; a handler learns only that the event happened.
    /// </summary>
    public class CurveChangesEventArgs : EventArgs
    {
        public CurveChangesEventArgs()
        {
        }
    }

    public class CurveShapeChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Stored as given; null is accepted and returned unchanged by ChangedArea.
        /// </summary>
        private readonly string changedArea;

        public CurveShapeChangedEventArgs(string changedArea)
        {
            this.changedArea = changedArea;
        }

        public string ChangedArea
        {
            get { return changedArea; }
        }
    }

    /// <summary>
    /// The two flags are independent, so a handler can tell which axis changed; both may be true at
    /// once.
    /// </summary>
    public class ScaleChangedEventArgs : EventArgs
    {
        private readonly bool xScaleChanged;
        private readonly bool yScaleChanged;

        public ScaleChangedEventArgs(bool xScaleChanged, bool yScaleChanged)
        {
            this.xScaleChanged = xScaleChanged;
            this.yScaleChanged = yScaleChanged;
        }

        public bool XScaleChanged
        {
            get { return xScaleChanged; }
        }

        public bool YScaleChanged
        {
            get { return yScaleChanged; }
        }
    }

    /// <summary>
    /// Values are only stored; nothing checks that NoOfTicks is non-negative or that the pixel
    /// values agree with each other.
    /// </summary>
    public class ScaleUpdatedEventArgs : EventArgs
    {
        public ScaleUpdatedEventArgs(ScaleType scaleType, float scaleStepPixels, int noOfTicks, float firstTickOffsetPixels)
        {
            ScaleType = scaleType;
            ScaleStepPixels = scaleStepPixels;
            NoOfTicks = noOfTicks;
            FirstTickOffsetPixels = firstTickOffsetPixels;
        }

        #region Implemetation of ScaleUpdatedEventArgs
        public ScaleType ScaleType { get; private set; }
        public float ScaleStepPixels { get; private set; }
        public int NoOfTicks { get; private set; }
        public float FirstTickOffsetPixels { get; private set; }
        #endregion
    }

    public class SelectionRectangleChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The isLastZoom argument is stored as IsLastZoomOut.
        /// </summary>
        public SelectionRectangleChangedEventArgs(PointF leftTop, PointF bottomRight, bool isLastZoom)
        {
            this.LeftTop = leftTop;
            this.BottomRight = bottomRight;
            this.IsLastZoomOut = isLastZoom;
        }

        public PointF LeftTop { get; private set; }
        public PointF BottomRight { get; private set; }
        public bool IsLastZoomOut { get; private set; }
    }

    public class ActualRangeChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Defaults to the X scale with both the current and previous range set to -1000..1000.
        /// </summary>
        public ActualRangeChangedEventArgs()
        {
            this.ScaleType = ScaleType.X;
            this.ActualMin = -1000.0f;
            this.ActualMax = 1000.0f;
            this.PreviousActualMin = -1000.0f;
            this.PreviousActualMax = 1000.0f;
        }

		/// <summary>
		/// PreviousActualMin and PreviousActualMax are not assigned here and stay at 0, so events
		/// built this way carry no previous range.
		/// </summary>
		public ActualRangeChangedEventArgs(ScaleType scaleType, float actualMin, float actualMax )
        {
            this.ScaleType = scaleType;
            this.ActualMax = actualMax;
            this.ActualMin = actualMin;
        }

        /// <summary>
        /// The initialActualMin and initialActualMax arguments become PreviousActualMin and
        /// PreviousActualMax.
        /// </summary>
        public ActualRangeChangedEventArgs(ScaleType scaleType, float actualMin, float actualMax, float initialActualMin, float initialActualMax)
        {
            this.ScaleType = scaleType;
            this.ActualMax = actualMax;
            this.ActualMin = actualMin;
            this.PreviousActualMin = initialActualMin;
            this.PreviousActualMax = initialActualMax;
        }

        #region Implementation of ActualRangeChangedEventArgs

        public ScaleType ScaleType { get; private set; }
        public float ActualMax { get; private set; }
        public float ActualMin { get; private set; }
        public float PreviousActualMax { get; private set; }
        public float PreviousActualMin { get; private set; }
        #endregion
    }

    public class RangeChangedEventArgs : EventArgs
    {
        public RangeChangedEventArgs(ScaleType scaleType, float rangeMin, float rangeMax)
        {
            this.ScaleType = scaleType;
            this.RangeMax = rangeMax;
            this.RangeMin = rangeMin;
        }

        #region Implementation of RangeChangedEventArgs

        public ScaleType ScaleType { get; private set; }
        /// <summary>
        /// Unlike ScaleType, RangeMax and RangeMin have public setters, so a handler can overwrite
        /// them on the args object it receives.
        /// </summary>
        public float RangeMax { get; set; }
        public float RangeMin { get; set; }
        #endregion
    }

    public class CreationStateUpdatedEventArgs : EventArgs
    {
        public CreationStateUpdatedEventArgs(CreationState creationState, PointF clickedPoint)
        {
            this.creationState = creationState;
            this.clickedPoint = clickedPoint;
        }

        /// <summary>
        /// Both fields are assigned only in the constructor, so the values are fixed after
        /// creation.
        /// </summary>
        private PointF clickedPoint;
        private CreationState creationState;

        public PointF ClickedPoint
        {
            get
            {
                return clickedPoint;
            }
        }

        public CreationState CreationState
        {
            get
            {
                return creationState;
            }
        }
    }

    /// <summary>
    /// Adds a track id to the creation state and clicked point passed to the base constructor.
    /// </summary>
    public class TappetCreationStateUpdatedEventArgs : CreationStateUpdatedEventArgs
    {
        private int trackId;

        public TappetCreationStateUpdatedEventArgs(CreationState creationState, PointF clickedPoint, int trackId)
            : base(creationState, clickedPoint)
        {
            this.trackId = trackId;
        }

        public int TrackId
        {
            get { return trackId; }
        }
    }

    public class GraphDrawModeChangeEventArgs : EventArgs
    {
        public GraphDrawModeChangeEventArgs(GraphDrawMode graphDrawMode)
        {
            this.graphDrawMode = graphDrawMode;
        }

        private GraphDrawMode graphDrawMode;

        public GraphDrawMode GraphDrawMode
        {
            get { return graphDrawMode; }
        }
    }

    public class MousePositionChangeEventArgs : EventArgs
    {
        public MousePositionChangeEventArgs(PointF mousePosition)
        {
            this.mousePosition = mousePosition;
        }

        private PointF mousePosition;
        /// <summary>
        /// XResolution, YResolution and Index are not set by the constructor; they stay 0 until
        /// assigned through their setters.
        /// </summary>
        private int xResolution;
        private int yResolution;
        private int index;

        public PointF MousePosition
        {
            get { return mousePosition; }
        }

        public int XResolution
        {
            get { return xResolution; }
            set { xResolution = value; }
        }

        public int YResolution
        {
            get { return yResolution; }
            set { yResolution = value; }
        }

        public int Index
        {
            get { return index; }
            set { index = value; }
        }
    }
}
