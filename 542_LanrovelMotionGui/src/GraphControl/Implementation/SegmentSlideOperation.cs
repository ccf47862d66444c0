#define CODE_ANALYSIS

using System;
using System.Linq;
using System.Drawing;
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using NLog;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    internal class SegmentSlideOperation : ISlidable, IOperatable, ISlidableObject
    {
        private bool canSlide = true;
        private readonly string operationName;

        /// <summary>
        /// The events of the graph control raised while sliding
        /// </summary>
        private readonly IGraphControlEvents curveSetExecuter;

        /// <summary>
        /// Used for tracing the execution flow
        /// </summary>
        private readonly Logger logger;

        /// <summary>
        /// Denotes whether the slidable object is ready to slide
        /// </summary>
        private bool readyToSlide = false;

        /// <summary>
        /// Denotes whether the slidable object is upating or not
        /// </summary>
        private bool isUpdationInProgress = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="SegmentSlideOperation" /> class. 
        /// </summary>
        /// <param name="graphState">The state of the graph control owning this particular slidable object</param>
        /// <param name="curveSet">The graph control events</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        internal SegmentSlideOperation(IGraphControlState graphState, IGraphControlEvents curveSet)
        {
            this.operationName = string.Empty;
            this.logger = LogManager.GetCurrentClassLogger(typeof(Logger));
            this.curveSetExecuter = curveSet;
        }

        #region ISlidableObject & IOperatable

        /// <summary>
        /// Gets or sets a value indicating whether this instance can be slided.
        /// </summary>
        public bool CanSlide
        {
            get
            {
                return this.canSlide;
            }

            set
            {
                this.canSlide = value;
            }
        }

        #region IOperatable Methods
        /// <summary>
        /// Gets a value indicating whether the instance is ready to slide.
        /// </summary>
        /// <returns>
        /// Returns false even if <see cref="SegmentSlideOperation.CanSlide"/> is true but it was not set ready to slide
        /// </returns>
        public bool IsReadyToSlide
        {
            get
            {
                // Both SetReadyToSlide(true) and CanSlide are needed for this to report true.
                if (this.readyToSlide == false)
                    return false;

                return this.canSlide;
            }
        }

        /// <summary>
        /// Gets a value indicating whether an update by sliding is in progress.
        /// </summary>
        public bool IsUpdationInProgress
        {
            get
            {
                return this.isUpdationInProgress;
            }

            private set
            {
                this.isUpdationInProgress = value;
            }
        }
        #endregion

        /// <summary>
        /// Determines whether the point passed on is good enough to traverse in the instance
        /// </summary>
        /// <param name="seg">the instance that is to be slided</param>
        /// <param name="point">Position for the test(Received from the mouse event)</param>
        /// <param name="offset">The Offset</param>
        /// <param name="gr">Graphics</param>
        /// <param name="generate">Encoder generating the search path</param>
        /// <returns>True, if it is else false</returns>
        public bool IsSlidablePoint(IGraphicalElement seg, PointF point, PointF offset, Graphics gr, ICoordinateEncoder generate)
        {
            // Only the pointer path at the segment end is tested here; the point argument is not
            // used by that search.
            if (this.canSlide && seg.Search(SearchAreas.PointerPath, point, offset, gr, generate))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tries to prepare for the sliding function
        /// </summary>
        /// <param name="okToMove">The OK to move.</param>
        /// <param name="changedItemsTobePersisted">The changed items to be persisted.</param>
        /// <returns>0, if the instance can slide and the preparation is done, else
        ///  -1 if prepare was not ok.
        /// </returns>
        public short TryPrepareToSlide(bool okToMove, System.Collections.ObjectModel.ReadOnlyCollection<UniqueId> changedItemsTobePersisted)
        {
            // When sliding is switched off nothing is fired and -1 is returned.
            if (this.canSlide == false)
            {
                return -1;
            }

            this.logger.Trace("Entering ready to slide");
            // Both branches raise the update event, so listeners always hear the outcome; only the
            // update type tells whether anything was moved.
            if (okToMove == true)
            {
                GraphicalObjectsUpdatedEventArgs updatedArgs = new GraphicalObjectsUpdatedEventArgs(UpdationType.FirstUpdate, changedItemsTobePersisted);
                this.curveSetExecuter.FireUpdateObjects(updatedArgs);
            }
            else
            {
                GraphicalObjectsUpdatedEventArgs updatedArgs = new GraphicalObjectsUpdatedEventArgs(UpdationType.NothingChanged, changedItemsTobePersisted);
                this.curveSetExecuter.FireUpdateObjects(updatedArgs);
            }

            return 0;
        }

        /// <summary>
        /// Tries to slide the curves. Actually this does the dirty work of providing the numbers to the graph control events
        /// </summary>
        /// <param name="absoluteLocation">The absolute location where the mouse was clicked inorder to slide for the first time</param>
        /// <param name="previousLocation">The previous location of the mouse</param>
        /// <param name="currentLocation">The current location of the mouse</param>
        /// <param name="updationState">State of the Updation</param>
        /// <param name="curveType">Type of the curve - The direction  of the curve sliding</param>
        /// <param name="changedCurve">The changed curve.</param>
        /// <returns>0, if all the things go well and cool else -1</returns>
        public short TrySlide(PointF absoluteLocation, PointF previousLocation, PointF currentLocation, UpdationState updationState, UpdationType curveType, System.Collections.ObjectModel.ReadOnlyCollection<UniqueId> changedCurve)
        {
            // Sliding needs both the ready flag set through SetReadyToSlide and CanSlide;
            // otherwise no event is raised.
            if (this.readyToSlide == false || this.canSlide == false)
            {
                return -1;
            }

            switch (updationState)
            {
                case UpdationState.StartUpdation:
                    GraphicalObjectsUpdatingEventArgs updateObjArgs = new GraphicalObjectsUpdatingEventArgs(curveType, absoluteLocation, previousLocation, currentLocation, changedCurve);
                    // The updating event fires before the progress flag is set, so handlers still
                    // see IsUpdationInProgress as false on the first step.
                    this.curveSetExecuter.FireUpdatingObjects(updateObjArgs);
                    this.IsUpdationInProgress = true;
                    break;

                case UpdationState.CommitUpdation:

                    GraphicalObjectsUpdatedEventArgs updatedArgs = new GraphicalObjectsUpdatedEventArgs(curveType, absoluteLocation, currentLocation, changedCurve);
                    // The commit event gets the absolute start and current location but not the
                    // previous one, so it reports the full move since the drag began.
                    this.curveSetExecuter.FireUpdateObjects(updatedArgs);

                    this.IsUpdationInProgress = false;
                    break;
            }

            return 0;
        }
        #endregion

        /// <summary>
        /// Gets the name of the operation.
        /// </summary>
        public string OperationName
        {
            get { return this.operationName; }
        }

        /// <summary>
        /// Sets the state to ready to slide
        /// </summary>
        /// <param name="ready">True for ready</param>
        public void SetReadyToSlide(bool ready)
        {
            this.readyToSlide = ready;
        }
    }
}
