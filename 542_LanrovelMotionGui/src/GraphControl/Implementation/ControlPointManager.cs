using Lanrovel.Motion.Gui.GraphControl.Contracts;
using Lanrovel.Motion.Gui.PropertyControl;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
	/// <summary>
	/// Handles control points for a shape.
	/// </summary>
	internal sealed partial class ControlPointManager : IControlPointContainer, IOperatable, IControllableObject
	{
		#region Members
		private List<ControlPoint> controlPoints = new List<ControlPoint>();
		private readonly string operationName = string.Empty;
		private bool canVaryControlPoints = true;
		private IControlPointLocation selectedControlPoint;
		private readonly IGraphControlState operatable;
		private readonly NLog.Logger logger;
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
		private readonly IGraphControlEvents fixedControlPointsManager;
        private Dictionary<int, UpdationState> updationState;
        private FlipStates flipStates;

        private FireDelegateUpdating updating;
		private FireDelegateUpdated updated;
		#endregion

		#region ControlPointManager

		/// <summary>
		/// Constructor for ControlPointManager.
		/// </summary>
		/// <param name="operatable">The graph control state.</param>
		/// <param name="fixedControlPointsManager">The graph control events.</param>
		internal ControlPointManager(IGraphControlState operatable, IGraphControlEvents fixedControlPointsManager)
		{
			this.operatable = operatable;
			this.fixedControlPointsManager = fixedControlPointsManager;
			this.logger = LogManager.GetCurrentClassLogger(typeof(NLog.Logger));
            updationState = new Dictionary<int, UpdationState>();
            // The second constructor does not assign this, but None is the enum's default, so both
            // start unflipped.
            flipStates = FlipStates.None; //initial state - no states
        }

		/// <summary>
		/// constructor for ControlPointManager
		/// </summary>
		/// <param name="operatable">receives the last selected control point</param>
		/// <param name="fixedControlPointsManager">The graph control events.</param>
		/// <param name="updatingDelegate">delegate to fire Updating event</param>
		/// <param name="updatedDelegate">delegate to fire Updated event</param>
		internal ControlPointManager(IGraphControlState operatable, IGraphControlEvents fixedControlPointsManager, FireDelegateUpdating updatingDelegate, FireDelegateUpdated updatedDelegate)
		{
			this.operatable = operatable;
			this.fixedControlPointsManager = fixedControlPointsManager;
			this.logger = LogManager.GetCurrentClassLogger(typeof(NLog.Logger));
            updationState = new Dictionary<int, UpdationState>();
            // Either delegate may be null, as with the first constructor; TryVarySelectedControlPoint
            // and TrySelectControlPoint then skip the notification.
            this.updating = updatingDelegate;
			this.updated = updatedDelegate;
        }
		#endregion

		#region IOperatable Members

		/// <summary>
		/// Gets the name of the operation.
		/// </summary>
		/// <value>The name of the operation.</value>
		public string OperationName
		{
			get { return operationName; }
		}
		/// <summary>
		/// Gets or sets a value indicating whether controlling has started.
		/// </summary>
		public bool ControllingStarted { get; set; } = false;

		/// <summary>
		/// Gets the control points.
		/// </summary>
		/// <value>The control points.</value>
		public List<ControlPoint> ControlPoints
		{
			get { return controlPoints; }
		}

		/// <summary>
		/// Gets or sets the selected control point.
		/// </summary>
		/// <value>The selected control point.</value>
		public IControlPointLocation SelectedControlPoint
		{
			get { return selectedControlPoint; }
			private set
			{
				selectedControlPoint = value;
				logger.Debug(selectedControlPoint == null ? "selectedControlPointLocation is null" :
                    string.Format(CultureInfo.CurrentCulture, "Selected control Point index: {0} : location:{1} ", selectedControlPoint.Index, selectedControlPoint.Location));
			}
		}
		/// <summary>
		/// Gest the Controlpoint index which is near to the passed point.
		/// </summary>
		/// <param name="point"></param>
		/// <param name="xScale"></param>
		/// <param name="yScale"></param>
		/// <param name="controlPointPointElementType">specifies the type of the point (start, end, constant) with respect to which the coordinates are to be obtained</param>
		/// <returns>index of the nearest control point</returns>
		public int GetControlPointIndexNear(PointF point, IScale xScale, IScale yScale, ElementType controlPointPointElementType)
		{
			// The first point within the threshold wins, in list order, so overlapping points
			// resolve to the lowest index; -1 means none is near.
			for (var index = 0; index < ControlPoints.Count; index++)
			{
				if (IsControlPointNear(ControlPoints[index], point.X, point.Y, xScale.SelectionDistance, yScale.SelectionDistance, controlPointPointElementType))
				{
					logger.Debug(point.ToString() + " index: " + index.ToString() + " location " + ControlPoints[index].Location.ToString());
					return index;
				}
			}
			return -1;
		}

		/// <summary>
		/// Start points must be within both the x and y thresholds, while End points match on x
		/// alone; any other element type never matches, and nothing matches when points cannot be
		/// varied.
		/// </summary>
		private bool IsControlPointNear(ControlPoint controlPoint, float x, float y, float xMaxComparisionThreshold, float yMaxComparisionThreshold, ElementType controlPointPointElementType)
		{
			if (CanVaryControlPoints)
			{
				if (controlPointPointElementType == ElementType.Start)
				{
					if (Math.Abs(controlPoint.Location.X - x) <= xMaxComparisionThreshold)
					{
						if (Math.Abs(controlPoint.Location.Y - y) <= yMaxComparisionThreshold)
							return true;
					}
				}
				else if(controlPointPointElementType == ElementType.End)
				{
					if (Math.Abs(controlPoint.Location.X - x) <= xMaxComparisionThreshold)
						return true;
				}
				
				return false;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the control points can be varied by the user.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance can vary control points; otherwise, <c>false</c>.
		/// </value>
		public bool CanVaryControlPoints
		{
			get { return canVaryControlPoints; }
			set { canVaryControlPoints = value; }
		}

		/// <summary>
		/// Determines whether the control point can be varied.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>
		/// 	<c>true</c> if control point can be varied; otherwise, <c>false</c>.
		/// </returns>
		public bool CanVaryControlPoint(int index)
		{
			// The index is ignored; every point shares the manager-wide setting.
			return CanVaryControlPoints;
		}

		/// <summary>
		/// Tries the vary the selected control point.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <returns>0 if the selected control point is varied; otherwise -1.</returns>
		public short TryVarySelectedControlPoint(IGraphicalElement graphicalElement, PointF previousPoint, PointF point, UpdationState state)
		{
			if (CanVaryControlPoints)
			{
				// If there is no point selected or the point is already same.
				if (SelectedControlPoint == null)
				{
					return -1;
				}
				var index = SelectedControlPoint.Index;
				if (ControlPoints.Count == 1)
				{
					// A shape with a single control point still reports index 1 or 0 depending on
					// whether the end is flipped, so listeners can tell which end the lone point
					// stands for.
					index = FlipState.HasFlag(FlipStates.End) ? 1 : 0;
				}

                if (state == UpdationState.Updating)
                {
                    // A move event with no actual displacement is dropped here, so listeners never
                    // get an updating notification for a zero-length drag step.
                    if ((previousPoint.X == point.X && previousPoint.Y == point.Y))
                    {
                        return -1;
                    }
                    else if (SelectedControlPoint.Location.X == point.X && SelectedControlPoint.Location.Y == point.Y)
                    {
                        return -1;
                    }
                    GraphicalObjectsUpdatingEventArgs eventArgs = new GraphicalObjectsUpdatingEventArgs(UpdationType.ControlPoints, previousPoint, point, graphicalElement.Id, index);

                    eventArgs.XScaleMinResolution = graphicalElement.XScale.MinResolution;
                    eventArgs.YScaleMinResolution = graphicalElement.YScale.MinResolution;
                    updating?.Invoke(eventArgs);

                    // Remembered per index so IsUpdationInProgress can report a drag in progress;
                    // the index is the remapped one, not necessarily the selected point's own
                    // index.
                    updationState[index] = UpdationState.Updating;
                }
                else
                {
                    // An empty id list is built when no element is given, and the scale reads
                    // below are skipped in that case.
                    GraphicalObjectsUpdatedEventArgs eventArgs = new GraphicalObjectsUpdatedEventArgs(UpdationType.ControlPoints, index, previousPoint, point, new ReadOnlyCollection<UniqueId>( 
                        graphicalElement == null ? new UniqueId[] { } : new [] { graphicalElement.Id }));
                    if (graphicalElement != null)
                    {
                        eventArgs.XScaleMinResolution = graphicalElement.XScale.MinResolution;
                        eventArgs.YScaleMinResolution = graphicalElement.YScale.MinResolution;
                    }
                    updated?.Invoke(eventArgs);

                    // Marks the drag on this index as finished, which turns IsUpdationInProgress
                    // back to false for it.
                    updationState[index] = UpdationState.Updated;
                }

                return 0;
			}
			return -1;
		}

		/// <summary>
		/// event handler that is fired whenever there is a request to select shape
		/// </summary>
		/// <param name="graphicalElement">it is passed to send it with OperationUpdated event</param>
		/// <param name="selection"></param>
		/// <param name="indexOfControlPoint">index of the control point that is selected.</param>
		/// <param name="oldLocation">the old location of the selected control point</param>
		/// <param name="newLocation">the new location of the selected control point</param>
		public void TrySelectControlPoint(IGraphicalElement graphicalElement, Selection selection, int indexOfControlPoint, PointF? oldLocation, PointF? newLocation)
            
		{
			if (CanVaryControlPoints)
			{
				if (selection == Selection.Selected)
				{
					if(indexOfControlPoint == -1)// No point selected. Or trying to select.
					{
						SelectedControlPoint = null; // Making no point as selected.
						return;
					}
					if (SelectedControlPoint == null)
					{
						// Selection is not applied here; it only raises an updated notification so
						// the owner can call back, typically through SetControlPointLocation,
						// which actually changes SelectedControlPoint.
						GraphicalObjectsUpdatedEventArgs e = new GraphicalObjectsUpdatedEventArgs(UpdationType.SelectedControlPoint, graphicalElement.Id, indexOfControlPoint);
						updated?.Invoke(e);
						return;
					}
					// Reselecting the point that is already selected raises nothing.
					if (ControlPoints[indexOfControlPoint].Index != SelectedControlPoint.Index)
					{
						GraphicalObjectsUpdatedEventArgs e = new GraphicalObjectsUpdatedEventArgs(UpdationType.SelectedControlPoint, graphicalElement.Id, indexOfControlPoint);
						updated?.Invoke(e);
						return;
					}
				}
				else if (SelectedControlPoint != null)
				{
                    // sendig the indexes of the shapes as previous controlpoints need to be updated irrespective of who asked it to be changed. 
                    var graphicalElementIds = new ReadOnlyCollection<UniqueId>(
                        graphicalElement == null ? new UniqueId[] { } : new [] { graphicalElement.Id });
                    // The old/new location notification is sent first so listeners can update the
                    // previous point before they learn of the deselection that follows.
                    if (oldLocation.HasValue && newLocation.HasValue)
                    {
                        GraphicalObjectsUpdatedEventArgs location = new GraphicalObjectsUpdatedEventArgs(UpdationType.OldNewSelectedControlPoints, SelectedControlPoint.Index, oldLocation.Value, newLocation.Value, graphicalElementIds);
                        updated?.Invoke(location);
                    }

                    GraphicalObjectsUpdatedEventArgs e = new GraphicalObjectsUpdatedEventArgs(UpdationType.OldNewSelectedControlPoints,
                        graphicalElementIds,
						indexOfControlPoint);
					updated?.Invoke(e);
				}
			}
		}

		/// <summary>
		/// Determines whether the control point with the specified index is fixed. That is, it is the first or last control point.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns></returns>
		public bool IsStartOrEnd(int index)
		{
			// With two or fewer points every point counts as start or end; with more, only index 0
			// and the last index do, and negative indexes also return true.
			if (ControlPoints.Count == 2)
			{
				return true;
			}
			if (ControlPoints.Count > 2)
			{
				if (index > 0)
					return index >= ControlPoints.Count - 1;
				return true;
			}
			return true;
		}

		/// <summary>
		/// Gets the control point that has other end point of the edge to which the control point is related to.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>index of the relative control point</returns>
		public int? GetRelativeControlPoint(int index)
		{
			if (ControlPoints.Count == 0)
			{
				return null;
			}
			// With four points, point 1 pairs with 0 and point 2 with 3; with three, point 1 pairs
			// with 2 when the end is flipped and with 0 otherwise. All other cases yield null.
			if (ControlPoints.Count == 4)
			{
				if (index == 1)
					return 0;
				if (index == 2)
					return 3;
			}
			else if (ControlPoints.Count == 3)
			{
                if (index == 1)
                {
                    if (FlipState.HasFlag(FlipStates.End))
                        return 2;
                    else
                        return 0;
                }
            }
			return null;
		}

		/// <summary>
		/// Determines whether the updation is in progress for the control point with the given index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>
		/// 	<c>true</c> if [is updation in progress] [the specified index]; otherwise, <c>false</c>.
		/// </returns>
		public bool IsUpdationInProgress(int index)
		{
			// Returns false for an index that has never been dragged, because
			// entries are only added by TryVarySelectedControlPoint.
			UpdationState current;
			return updationState.TryGetValue(index, out current) && current == UpdationState.Updating;
		}

		/// <summary>
		/// Sets the selected control point.
		/// </summary>
		/// <param name="graphicalElement">The graphical element.</param>
		/// <param name="selection">The selection.</param>
		/// <param name="indexOfControlPoint">The index of the control point.</param>
		/// <param name="oldLocation">The old location.</param>
		/// <param name="newLocation">The new location.</param>
		public void SetControlPointLocation(IGraphicalElement graphicalElement, Selection selection, int indexOfControlPoint, PointF? oldLocation, PointF? newLocation)
		{
			if (selection == Selection.Selected)
			{
				if (indexOfControlPoint == -1)// No point selected. Or trying to select.
				{
					SelectedControlPoint = null; // Making no point as selected.
					return;
				}
				if (SelectedControlPoint == null)
				{
					// The previous selection, null here, is handed over before replacing it, so
					// the state object always holds the point selected just before the current
					// one.
					operatable.LastSelectedControlPointLocation = SelectedControlPoint;
					SelectedControlPoint = ControlPoints[indexOfControlPoint];
					return;
				}
				else
				{
					operatable.LastSelectedControlPointLocation = SelectedControlPoint;
					SelectedControlPoint = ControlPoints[indexOfControlPoint];
					return;
				}
			}
			else
			{
				if (SelectedControlPoint != null)
				{
					// Deselection records the outgoing point as last selected; deselecting with
					// nothing selected changes nothing.
					operatable.LastSelectedControlPointLocation = SelectedControlPoint;
					SelectedControlPoint = null;
				}
			}

		}

		/// <summary>
		/// Sets the control points.
		/// </summary>
		/// <param name="graphicalElement">The graphical element.</param>
		/// <param name="controlPoints">The control points.</param>
		public void SetControlPoints(IGraphicalElement graphicalElement, PointF[] controlPoints)
		{
			SetControlPoints(graphicalElement, controlPoints, false);
		}

		/// <summary>
		/// Sets the control points; the locations set before are kept as the last ones of the
		/// element, and with reuseVisibility each point keeps the visibility of the point it
		/// replaces.
		/// </summary>
		public void SetControlPoints(IGraphicalElement graphicalElement, PointF[] controlPoints, bool reuseVisibility)
		{
			List<PointF?> last = this.controlPoints.ConvertAll(cp => (PointF?)cp.Location);
			if (operatable.LastControlPointLocations.ContainsKey(graphicalElement.Id))
			{
				operatable.LastControlPointLocations[graphicalElement.Id] = last;
			}
			else
			{
				operatable.LastControlPointLocations.Add(graphicalElement.Id, last);
			}
			List<ControlPoint> old = this.controlPoints;
			this.controlPoints = new List<ControlPoint>();
			updationState.Clear();
			for (int i = 0; i < controlPoints.Length; i++)
			{
				bool visible = !reuseVisibility || i >= old.Count || old[i].Visible;
				this.controlPoints.Add(new ControlPoint() { Index = i, Location = controlPoints[i], Visible = visible });
				updationState.Add(i, UpdationState.End);
			}
		}

		/// <summary>
		/// Sets the control point visibility.
		/// </summary>
		/// <param name="controlPointIndex">Index of the control point.</param>
		/// <param name="visible">if set to <c>true</c> [visible].</param>
		public void SetControlPointVisibility(int controlPointIndex, bool visible)
		{
			// A new ControlPoint replaces the old one instead of mutating it, and its Index is
			// reset to the list position, so any reference held elsewhere, such as
			// SelectedControlPoint, keeps the old visibility.
			ControlPoints[controlPointIndex] = new ControlPoint() 
			{
				Location = ControlPoints[controlPointIndex].Location,
				Index = controlPointIndex,
				Visible = visible					
			};
		}

		/// <summary>
		/// toggles the flip state of the tail related to this control point
		/// </summary>
		/// <param name="flipState"></param>
		public void ToggleFlipState(FlipStates flipState)
		{
			// Start and End are independent bits: requesting one toggles only that bit and
			// preserves the other, e.g. End then Start gives Start|End, and End again gives Start.
			// Any other requested value is ignored.
			if (flipState == FlipStates.End)
			{
                //only end point can toggle among other new flip combinations. 
				if (FlipState.HasFlag(FlipStates.End))
				{
					if (FlipState.HasFlag(FlipStates.Start))
					{
						flipStates = FlipStates.Start;
					}
					else
					{
						flipStates = FlipStates.None;
					}

				}
				else if (flipStates == FlipStates.None)
				{
					flipStates = flipState;
				}
				else
				{
					// start point is flipped and user requests to flip the end. 
					flipStates |= flipState;
				}
			}
			else if (flipState == FlipStates.Start)
			{
				if (FlipState.HasFlag(FlipStates.Start))
				{
					//Reset the state back when the state is being toggled. 
					if (FlipState.HasFlag(FlipStates.End))
					{
						flipStates = FlipStates.End;
					}
					else
					{
						flipStates = FlipStates.None;
					}
				}
				else if (flipStates == FlipStates.None)
				{
					flipStates = flipState;
				}
				else
				{
					// end point is flipped and user requests to flip the start. 
					flipStates |= flipState;
				}
			}
		}

        public FlipStates FlipState { get { return flipStates; } }

        #endregion
    }
}
