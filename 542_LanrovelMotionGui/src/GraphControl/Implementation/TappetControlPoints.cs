namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using Contracts;
	using Lanrovel.Motion.Gui.PropertyControl;
	using NLog;

	/// <summary>
	/// This class represents a helper class for the <see cref="Tappet" /> graphical object.
	/// </summary>
	internal sealed class TappetControlPoints : IControlPointContainer, IOperatable, IControllableObject
	{
		/// <summary>
		/// A list of control points of the Tappet.
		/// </summary>
		private List<ControlPoint> controlPoints = new List<ControlPoint>();

		/// <summary>
		/// Name of the operation for logging purpose.
		/// </summary>
		private readonly string operationName = string.Empty;

		/// <summary>
		/// A boolean value to indicate whether the control can vary control points.
		/// </summary>
		private bool canVaryControlPoints = true;

		/// <summary>
		/// A control data object to store locations of control points.
		/// </summary>
		private IGraphControlState controlData;

		/// <summary>
		/// A helper object to store control points of a graphical element.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
		private readonly IGraphControlEvents controlPointsData;

		/// <summary>
		/// A control point acts as target for the operations such as locating the element.
		/// </summary>
		private IControlPointLocation selectedControlPoint;

		/// <summary>
		/// The logger.
		/// </summary>
		private readonly Logger log = LogManager.GetCurrentClassLogger(typeof(Logger));

        /// <summary>
        /// Delegate to fire when object(s) are in updating state.
        /// </summary>
        private FireDelegateUpdating updating;

        /// <summary>
        /// Delegate to fire when object(s) updation completed.
        /// </summary>
        private FireDelegateUpdated updated;

        /// <summary>
        /// Delegate to fire when control points are merged in to another control point.
        /// </summary>
        private FireDelegateMerge merge;

        /// <summary>
        /// Store the updation related state data.
        /// </summary>
        private Dictionary<int, UpdationState> updationStateData = new Dictionary<int, UpdationState>();

        /// <summary>
        /// Keep track of control point dragging.
        /// </summary>
        private bool controllingStarted;

        /// <summary>
        /// Initializes a new instance of the <see cref="TappetControlPoints" /> class.
        /// </summary>
        /// <param name="controlData">An instance of the IGraphControlState.</param>
        /// <param name="controlPointsData">The control points data.</param>
        internal TappetControlPoints(IGraphControlState controlData, IGraphControlEvents controlPointsData)
        {
			this.controlData = controlData;
			this.controlPointsData = controlPointsData;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TappetControlPoints" /> class.
		/// </summary>
		/// <param name="controlData">An instance of the IGraphControlState.</param>
		/// <param name="controlPointsData">The control points data.</param>
		/// <param name="updating">Updating delegate.</param>
		/// <param name="updated">Updated delegate.</param>
		/// <param name="merge">Merge delegate</param>
		internal TappetControlPoints(IGraphControlState controlData, IGraphControlEvents controlPointsData, FireDelegateUpdating updating, FireDelegateUpdated updated, FireDelegateMerge merge)
		{
			this.controlData = controlData;
			this.controlPointsData = controlPointsData;

			this.updating = updating;
			this.updated = updated;
			this.merge = merge;
		}

		#region Properties

		/// <summary>
		/// Gets the operation name.
		/// </summary>
		/// <value>The operation name.</value>
		public string OperationName
		{
			get { return this.operationName; }
		}

		/// <summary>
		/// Gets or sets the gets or set of Controlling Started.
		/// </summary>
		public bool ControllingStarted
		{
			get
			{
				return controllingStarted;
			}

			set
			{
				controllingStarted = value;
			}
		}

		/// <summary>
		/// Gets the list of control points.
		/// </summary>
		public List<ControlPoint> ControlPoints
		{
			get { return this.controlPoints; }
		}

		/// <summary>
		/// Gets the currently selected control point.
		/// </summary>
		public IControlPointLocation SelectedControlPoint
		{
			get
			{
				return this.selectedControlPoint;
			}

			private set
			{
				this.selectedControlPoint = value;
			}
		}

		/// <summary>
		/// Gets or sets a boolean value indicating whether control points can be varied.
		/// </summary>
		public bool CanVaryControlPoints
		{
			get
			{
				return this.canVaryControlPoints;
			}

			set
			{
				this.canVaryControlPoints = value;
			}
		}

		/// <summary>
		/// Gets a value specifying whether a particular control point can be selected.
		/// </summary>
		/// <param name="index">The 0-based index of the control point under consideration.</param>
		/// <returns>true if the control point can be selected; false otherwise.</returns>
		public bool CanVaryControlPoint(int index)
		{
            // The index is not consulted; every point follows the object-wide flag.
            return this.CanVaryControlPoints;
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Gets an index of control point that is near to a given point. Returns -1 if no such point is found.
        /// </summary>
        /// <param name="selectedPoint">The test point to be under.</param>
        /// <param name="xScale">The x scale used for graphical object calculations.</param>
        /// <param name="yScale">The y scale used for graphical object calculations.</param>
        /// <param name="elementtype">The type of control point</param>
        /// <returns>An integer.
        /// When value is -1, a control point near to the given point was not found.
        /// Otherwise index of the control point upon success.
        /// </returns>
        public int GetControlPointIndexNear(PointF selectedPoint, IScale xScale, IScale yScale, ElementType elementtype)
		{
			// The scan returns the first match in list order, so when the selection boxes of two
			// points overlap, the lower index wins.
			for (int i = 0; i < this.controlPoints.Count; i++)
			{
				// The selection distances come from the scales and are in the same units as the
				// point coordinates. A distance of 0 matches only an exact coordinate.
				if (IsNear(this.controlPoints[i], selectedPoint.X, selectedPoint.Y, xScale.SelectionDistance, yScale.SelectionDistance, elementtype))
				{
					this.log.Debug("Found control point under " + selectedPoint.ToString() + " with index " + i.ToString() + " is at location " + this.controlPoints[i].Location.ToString());
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Determine whether a control point near to a given point.
		/// </summary>
		/// <param name="controlPoint">Control point to check.</param>
		/// <param name="x">X axis location of test point.</param>
		/// <param name="y">Y axis location of test point.</param>
		/// <param name="xSelectDist">Selection distance along X axis.</param>
		/// <param name="ySelectDist">Selection distance along Y axis.</param>
		/// <param name="elementtype">The type of control point</param>
		/// <returns>true if the control point is at or near to given point; false otherwise.</returns>
		private bool IsNear(ControlPoint controlPoint, float x, float y, float xSelectDist, float ySelectDist, ElementType elementtype)
		{
			if (this.CanVaryControlPoints == true)
			{
				// Reference points must be within the selection distance on both axes. UpperLimit
				// points are tested on X alone, so any Y in the column matches. Every other
				// element type is never near.
				if (elementtype == ElementType.Reference)
				{
					if (Math.Abs(controlPoint.Location.X - x) <= xSelectDist)
					{
						if (Math.Abs(controlPoint.Location.Y - y) <= ySelectDist)
						{
							return true;
						}
					}
				}
				else if (elementtype == ElementType.UpperLimit)
				{
					if (Math.Abs(controlPoint.Location.X - x) <= xSelectDist)
					{
						return true;
					}
				}
				else
				{
					return false;
				}
			}

			return false;
		}

		/// <summary>
		/// A try operation to vary the location of selected control point.
		/// </summary>
		/// <param name="graphicalObject">The graphical object being operated on.</param>
		/// <param name="point1">First point.</param>
		/// <param name="point2">Second point.</param>
		/// <param name="state">The state in which updation happens.</param>
		/// <returns>A short (-1 if the control point could not be varied, 0 otherwise)</returns>
		public short TryVarySelectedControlPoint(IGraphicalElement graphicalObject, PointF point1, PointF point2, UpdationState state)
		{
            if (graphicalObject is Tappet && this.CanVaryControlPoints == true)
			{
				// A null selection means no point was picked when the drag began, so no event is
				// raised.
				if (this.SelectedControlPoint == null)
				{
					// This may be a situation that the dragging operation started outside the element and still continue to move upon this element.
					return -1;
				}
				else
				{
					int selectedControlPointIndex = this.SelectedControlPoint.Index;
					// Any state other than InDrag is treated as the end of the operation. It
					// raises the updated callback and marks the index End, so IsUpdationInProgress
					// for that index becomes false.
					if (state == UpdationState.InDrag)
					{
						GraphicalObjectsUpdatingEventArgs args = new GraphicalObjectsUpdatingEventArgs(UpdationType.ControlPoint, point1, point2, graphicalObject.Id, this.SelectedControlPoint.Index);
						args.XScaleMinResolution = graphicalObject.XScale.MinResolution;
						args.YScaleMinResolution = graphicalObject.YScale.MinResolution;
						// With the two-argument constructor the callbacks are null and are skipped.
						this.updating?.Invoke(args);

						// Save to object for use
						this.updationStateData[selectedControlPointIndex] = UpdationState.InDrag;
                    }
					else
					{
						GraphicalObjectsUpdatedEventArgs args
							= new GraphicalObjectsUpdatedEventArgs(
								UpdationType.ControlPoint,
								this.SelectedControlPoint.Index,
								point1,
								point2,
								new System.Collections.ObjectModel.ReadOnlyCollection<UniqueId>(
                                    graphicalObject == null ? new UniqueId[] { } : new[] { graphicalObject.Id })
							);

						args.XScaleMinResolution = graphicalObject.XScale.MinResolution;
						args.YScaleMinResolution = graphicalObject.YScale.MinResolution;
						this.updated?.Invoke(args);

						// Save to object for use.
						this.updationStateData[selectedControlPointIndex] = UpdationState.End;
                    }

                    return 0;
                }
            }

        	return -1;
		}

		/// <summary>
		/// To change selection state of control point.
		/// </summary>
		/// <param name="graphicalObject">The graphical object being operated on.</param>
		/// <param name="selection">Indicates the selection type.</param>
		/// <param name="index">Control point index.</param>
        /// <param name="point1">First component.</param>
        /// <param name="point2">Second component.</param>
		public void TrySelectControlPoint(IGraphicalElement graphicalObject, Selection selection, int index, PointF? point1, PointF? point2)
		{
			if (graphicalObject is Tappet && this.CanVaryControlPoints == true)
			{
				if (selection == Selection.Selected)
				{
					// An index of -1 clears the selection first, so the "just selected" branch
					// below fires with index -1.
					if (index == -1)
					{
						this.SelectedControlPoint = null;
					}

					if (this.SelectedControlPoint == null)
					{
						// Just selected a control point (normal selectioN
						GraphicalObjectsUpdatedEventArgs args
							= new GraphicalObjectsUpdatedEventArgs(
								UpdationType.ControlPoint,
								graphicalObject.Id,
								index);
						this.updated?.Invoke(args);
					}
					else
					{
						// The comparison uses the Index stored in the point, not its list
						// position. SetControlPoints keeps these two equal.
						if (this.controlPoints[index].Index != this.SelectedControlPoint.Index)
						{
							// Selected different control point.
							GraphicalObjectsUpdatedEventArgs args
								= new GraphicalObjectsUpdatedEventArgs(
									UpdationType.ControlPoint,
									graphicalObject.Id,
									index);
							this.updated?.Invoke(args);
                        }
					}
				}
				else
				{
					// Deselection raises events only when a point is currently selected, so
					// deselecting twice in a row is silent.
					if (this.SelectedControlPoint != null)
					{
                        ReadOnlyCollection<UniqueId> paramter
                            = new ReadOnlyCollection<UniqueId>(
                                graphicalObject == null ?
                                    new UniqueId[] { } :
                                    new[] { graphicalObject.Id }
                            );

                        // The move event is raised only when both points are given. The
                        // deselection event is raised whatever the case.
                        if (point1 != null && point2 != null)
                        {
                            GraphicalObjectsUpdatedEventArgs args
                                = new GraphicalObjectsUpdatedEventArgs(
                                    UpdationType.ControlPoint,
                                    this.SelectedControlPoint.Index,
                                    (PointF)point1,
                                    (PointF)point2,
                                    paramter
                                );
                            this.updated?.Invoke(args);
                        }

                        GraphicalObjectsUpdatedEventArgs updatedEventArgs
                            = new GraphicalObjectsUpdatedEventArgs(
                                UpdationType.ControlPoint,
                                paramter,
                                index
                            );
                        this.updated?.Invoke(updatedEventArgs);
                    }
				}
			}
		}

		/// <summary>
		/// Determines whether the control points is either a start point or an end point of a PropertyScript instance.
		/// </summary>
		/// <param name="index">Control point index.</param>
		/// <returns>true if the control point is at start or end; false otherwise.</returns>
		public bool IsStartOrEnd(int index)
		{
			// An empty list counts as start or end, so callers treat every index as an end point
			// when there are no points.
			if (this.controlPoints.Count == 0)
			{
				return true;
			}
			else if (this.controlPoints.Count > 0
				&& index > 0
				&& index < this.controlPoints.Count - 1)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Gets a (nullable) index of control point that is near to a given point.
		/// If no control point is not near, then returns null.
		/// </summary>
		/// <param name="index">Index of the control point.</param>
		/// <returns>An nullable integer. Null when no control point at near.</returns>
		public int? GetRelativeControlPoint(int index)
		{
			if (this.controlPoints.Count == 0)
			{
				return null;
			}
			else if (this.controlPoints.Count == 2)
			{
				if (index == 1)
				{
					return 0;
				}
				else if (index == 0)
				{
					return 1;
				}
			}
			else if (this.controlPoints.Count == 1 && index == 1)
			{
				return 0;
			}

			return null;
		}

		/// <summary>
		/// Determine whether updation has been done to respective object.
		/// </summary>
		/// <param name="index">Index of the control point.</param>
		/// <returns>True if inside, false otherweight.</returns>
		public bool IsUpdationInProgress(int index)
		{
			// The dictionary indexer throws KeyNotFoundException for an index that
			// SetControlPoints has not registered. Callers must pass an index of an existing
			// point.
			return this.updationStateData[index] == UpdationState.InDrag;
		}

		/// <summary>
		/// Set location of selected control point.
		/// </summary>
		/// <param name="graphicalObject">The graphical object being operated on.</param>
		/// <param name="selection">The type of selection to perform.</param>
		/// <param name="index">Control point index.</param>
        /// <param name="point1">First component.</param>
        /// <param name="point2">Second component.</param>
		public void SetControlPointLocation(IGraphicalElement graphicalObject, Selection selection, int index, PointF? point1, PointF? point2)
		{
			if (selection == Selection.Selected)
			{
				if (index == -1)
				{
					this.SelectedControlPoint = null;
				}
				else
				{
					// Both branches do the same thing. The previous selection, possibly null, is
					// stored as the last selected location before the new point replaces it.
					if (this.SelectedControlPoint == null)
					{
						this.controlData.LastSelectedControlPointLocation = this.SelectedControlPoint;
						this.SelectedControlPoint = this.controlPoints[index];
					}
					else
					{
						this.controlData.LastSelectedControlPointLocation = this.SelectedControlPoint;
						this.SelectedControlPoint = this.controlPoints[index];
					}
				}
			}
			else
				{
				// When a point is deselected, it is kept as the last selected location, so the
				// prior selection can still be looked up afterwards.
				if (this.SelectedControlPoint != null)
				{
					this.controlData.LastSelectedControlPointLocation = this.SelectedControlPoint;
					this.SelectedControlPoint = null;
				}
			}
		}

		/// <summary>
		/// Sets the control points.
		/// </summary>
		/// <param name="graphicalObject">The graphical object being operated on.</param>
		/// <param name="points">Array of control points to set (from control data).</param>
		public void SetControlPoints(IGraphicalElement graphicalObject, PointF[] points)
		{
			this.SetControlPoints(graphicalObject, points, false);
		}

		/// <summary>
		/// Sets the control points.
		/// </summary>
		///<param name="graphicalObject">The graphical object being operated on.</param>
		/// <param name="points">Array of control points to set (from control data).</param>
		/// <param name="force">Whether to force or not.</param>
		public void SetControlPoints(IGraphicalElement graphicalObject, PointF[] points, bool force)
		{
			Tappet tappet = (graphicalObject as Tappet);
			if (tappet != null)
			{
				// remember the locations of the already set control points.
				if (this.controlData.LastControlPointLocations.ContainsKey(graphicalObject.Id))
				{
					this.controlData.LastControlPointLocations[graphicalObject.Id].Clear();
					this.controlData.LastControlPointLocations[graphicalObject.Id].AddRange(this.controlPoints.ConvertAll(cp => (PointF?)cp.Location));
				}
				else
				{
					this.controlData.LastControlPointLocations.Add(graphicalObject.Id, new List<PointF?>(this.controlPoints.ConvertAll(cp => (PointF?)cp.Location)));
				}

				this.controlPoints.Clear();
				// The update-state map is rebuilt in step with the points, so every index from 0
				// to points.Length - 1 starts at End. An index outside that range is not in the
				// map.
				this.updationStateData.Clear();
				for (int i = 0; i < points.Length; i += 1)
				{
					// Every new point's Y is pinned to the vertical centre of the tappet
					// (BaselineOffset plus half the Height), so only the X of each incoming point
					// is kept. For example, a baseline of 10 and a height of 4 place every point
					// at Y = 12.
					this.controlPoints.Add(new ControlPoint() { Index = i, Location = new PointF(points[i].X, tappet.BaselineOffset + tappet.Height / 2f), Visible = true });
					this.updationStateData.Add(i, UpdationState.End);
				}

				this.controlData.CheckAndShowPositionControlPoints();
			}
		}

		/// <summary>
		/// A tappet has no tails to flip: it is never flipped.
		/// </summary>
		public FlipStates FlipState
		{
			get { return FlipStates.None; }
		}

		/// <summary>
		/// A tappet has no tails to flip, so the flip state stays None.
		/// </summary>
		public void ToggleFlipState(FlipStates flipState)
		{
		}

		/// <summary>
		/// Sets the visibility of the control point at the given index.
		/// </summary>
		/// <param name="index">Index of the control point.</param>
		/// <param name="isVisible">Whether the control point is visible.</param>
		public void SetControlPointVisibility(int index, bool isVisible)
		{
			// The point is replaced with a new instance that keeps its Location, and its Index is
			// reset to the list position.
			this.ControlPoints[index] = new ControlPoint() { Location = this.ControlPoints[index].Location, Index = index, Visible = isVisible };
		}

		/// <summary>
		/// Merge a selected control point to another control point.
		/// </summary>
		/// <param name="graphicalObject">The graphical object being operated on.</param>
		/// <param name="index">Control point index to merge to.</param>
		public void MergeControlPoint(IGraphicalElement graphicalObject, int index)
		{
			if(this.CanVaryControlPoints == true)
			{
				// Indices outside the list are ignored, as is a merge made while nothing is
				// selected. A null merge callback is skipped.
				if (index != -1 && index < this.controlPoints.Count)
				{
					if (this.SelectedControlPoint != null)
					{
						MergeEventArgs args = new MergeEventArgs(graphicalObject.Id, index);
						this.merge?.Invoke(args);
					}
				}
			}
		}
		#endregion Methods
	}
}
