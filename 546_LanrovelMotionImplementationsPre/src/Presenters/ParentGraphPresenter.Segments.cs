/*
 * Command handlers and precondition checks on the graph presenter for moving selected segments,
 * toggling function-point visibility and locking segments. MoveSegments reads the drag offsets
 * from the request and finds the segments bordering the selection. It then widens the moved group
 * across neighbouring interpolation functions whose resize mode lets them follow, and checks
 * boundary and angle-range limits before it slides the components and moves the segment group.
 * While it works, model updates on every component are switched off, and a finally block switches
 * them back on. LockSegment returns the lock state it replaced, and MoveSegments returns its
 * offsets swapped so that the target becomes the starting point.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Contracts.View;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Implementations.Presenter.Adapters;

namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    public partial class ParentGraphPresenter : CorePresenter, IParentGraphPresenter
    {
        /// <summary>
        /// Registered for MoveSegments as both the before and the after handler of a graph action
        /// command, so the same body serves both phases.
        /// </summary>
        [CommandAttribute("MoveSegments", CommandHandlerType.BeforeHandler, CommandType.GraphActionCommand)]
        [CommandAttribute("MoveSegments", CommandHandlerType.AfterHandler, CommandType.GraphActionCommand)]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult MoveSegments(IView view,
                                            Dictionary<ParameterName, Object> requestParameters,
                                            CommandContext context)
        {
            var commandResult = new CommandResult();
            var componentIds = (int[])requestParameters[ParameterName.ComponentIds];
            var offsetLeft = (IPoint)requestParameters[ParameterName.OffsetLeft];
            var offsetRight = (IPoint)requestParameters[ParameterName.OffsetRight];
            var targetOffset = (IPoint)requestParameters[ParameterName.TargetOffset];

            // The move distance is the horizontal gap between the target and the right offset; for
            // example, a target X of 40 and a right offset X of 30 give 10, a move to the right.
            var requestDiff = targetOffset.X.Sub(offsetRight.X);
            var originOferation = (ControlPointAction)requestParameters[ParameterName.OriginOfOepration];
            // Only drag-and-drop requests get the Execute pattern. A drag that ends where it
            // started (diff 0) returns right here, with no execution state and no result
            // parameters.
            if (originOferation == ControlPointAction.DragAndDrop)
            commandResult.ExecutionPattern = ExecutionPattern.Execute;
            if (originOferation == ControlPointAction.DragAndDrop && requestDiff.IsEqualTo(0))
                return commandResult;
             Direction relativeDirection;
            // Zero and negative diffs both count as Left, so a non-drag request with diff 0 goes
            // on and is treated as a leftward move.
            if (requestDiff.IsGreaterThan(0))
            {
                relativeDirection = Direction.Right;
            }
            else
            {
                relativeDirection = Direction.Left;
            }

            var model = AppStateManager.GetModel<IModelFactory>();
            var adapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();
            // j ends as the highest index among the selected segments' right neighbours, and r
            // ends as the lowest selected index; -1 means not yet set.
            var j = -1;
            var r = -1;
            var canApply = false;


            // For selected segments at indexes 2 and 3, r becomes 2 and j becomes 4, so the
            // bordering segments are looked up at index 1 (r - 1) and index 4.
            foreach (var id in componentIds)
            {
                var segIndex = adapter.GetSegmentIdByComponentId(id);

                // A segment's length cannot be changed, if the segment has no left or right neighbour
                if (adapter.IsLastSegment(segIndex) || adapter.IsFirstSegment(segIndex))
                {
                    // The loop keeps running after the flag is set; the early return comes once
                    // the loop has finished.
                    canApply = true;
                }

                //Calculate the total left and right offset where the constraints are valid
                var curSegment = adapter.GetSegmentAdapter(segIndex);
                var curRightSegment = curSegment.RightSegmentAdapter;
                if (r == -1 || r>curSegment.Index)
                {
                    r = curSegment.Index;
                }

                if (curRightSegment != null && j < curRightSegment.Index)
                {
                    j = curRightSegment.Index;

                }
            }


            // A selection that touches either end of the graph is not moved, and the result is
            // returned without any result parameters.
            if (canApply) return commandResult;

            // L is the segment just left of the selection and R the one just right of it; if
            // either is missing, the command ends with no result parameters.
            var L = adapter.GetSegmentAdapterByIndex(r - 1);
            var R = adapter.GetSegmentAdapterByIndex(j);

            if (L == null || R == null)
            {
                return commandResult;
            }

            var l = model.GetSegment(L.SegmentId);
            var rs = model.GetSegment(R.SegmentId);

            if (l != null && rs != null)
            {
            // Model updates are paused on every component during the move and turned back on in
            // finally, even when an exception leaves the block.
            try
            {
                foreach (var comp in model.GetComponents<IComponent>())
                {
                    comp.IsModelUpdateActive = false;
                }

                // The left border keeps its position and grows by the diff, while the right border
                // starts later by the diff and shrinks by the same amount. With diff 5, widths 10
                // and 30 become 15 and 25, and the right border's start moves from 20 to 25.
                if (l.CanMoveBoundaryTo(L.Position, L.Width.Add(requestDiff))
                    && rs.CanMoveBoundaryTo(R.Position.Add(requestDiff), R.Width.Sub(requestDiff)))
                {
                    var lDoUpdate = true;

                    var rightNeighbour = model.GetComponentBySegementId(rs.SegmentId) as IFunctionComponent;
                    var leftResizeFpF = rightNeighbour as IInterpolationFunction;

                    var tempComponentIds = componentIds.ToList();
                    // Right neighbours that are interpolation functions in RightResizable mode
                    // join the moved group. The walk steps one segment right each time and stops
                    // at the first neighbour that is not such a function; running past the last
                    // segment cancels the update.
                    while (leftResizeFpF != null && (leftResizeFpF.ResizeMode == ResizeMode.RightResizable))
                    {

                        tempComponentIds.Add(leftResizeFpF.ComponentId);
                        R = adapter.GetSegmentAdapterByIndex(model.GetSegmentByComponentId(leftResizeFpF.ComponentId).Index + 1);
                        if (R == null)
                        {
                            lDoUpdate = false;
                            break;
                        }
                        rightNeighbour = model.GetComponentBySegementId(R.SegmentId) as IFunctionComponent;
                        leftResizeFpF = rightNeighbour as IInterpolationFunction;

                    }
                    // rs now names the first right neighbour that will actually shrink. Its
                    // boundary is checked again because it may differ from the segment tested
                    // above.
                    rs = model.GetSegmentByComponentId(rightNeighbour.ComponentId);


                    if (!lDoUpdate || !rs.CanMoveBoundaryTo(rs.Position.Add(requestDiff), rs.Width.Sub(requestDiff)))
                    {
                        lDoUpdate = false;
                    }

                    var leftNeighbour = model.GetComponentBySegementId(L.SegmentId);
                    var rightResizeFpF = leftNeighbour as IInterpolationFunction;

                    // The mirror walk to the left pulls in LeftResizable interpolation functions;
                    // it is skipped once the right side has already ruled out the update.
                    while (lDoUpdate && (rightResizeFpF != null && (rightResizeFpF.ResizeMode == ResizeMode.LeftResizable)))
                    {
                        tempComponentIds.Add(rightResizeFpF.ComponentId);
                        L = adapter.GetSegmentAdapterByIndex(model.GetSegmentByComponentId(rightResizeFpF.ComponentId).Index - 1);
                        if (L == null)
                        {
                            lDoUpdate = false;
                            break;
                        }
                        leftNeighbour = model.GetComponentBySegementId(L.SegmentId) as IFunctionComponent;
                        rightResizeFpF = leftNeighbour as IInterpolationFunction;
                    }
                    // As on the right side, l is reset to the final left border and its growth is
                    // checked again.
                    l = model.GetSegmentByComponentId(leftNeighbour.ComponentId);
                    if (!lDoUpdate || !l.CanMoveBoundaryTo(l.Position, l.Width.Add(requestDiff)))
                    {
                        lDoUpdate = false;
                    }

                    // From here on, componentIds holds the widened group, so the result reports
                    // every component that was included, not only the requested ones.
                    componentIds = tempComponentIds.ToArray();
                    var measureSystem = model.GetAppliedMeasureSystem(MeasureSystemType.Angle);
                    // left is the component just inside the right border and right is the one just
                    // inside the left border. The group's end plus the diff must stay at or below
                    // the angle range's maximum, and its start plus the diff at or above the
                    // minimum.
                    var left = model.GetComponentBySegementId(rs.LeftSegment.SegmentId) as IFunctionComponent;
                    var right = model.GetComponentBySegementId(l.RightSegment.SegmentId) as IFunctionComponent;
                    if (lDoUpdate
                        && right != null
                        && left != null
                        && left.EndPosition.X.Add(requestDiff).IsLessOrEqualThan(((IMeasureRange)measureSystem).RangeMax)
                        && right.Position.X.Add(requestDiff).IsGreaterOrEqualThan(((IMeasureRange)measureSystem).RangeMin))
                    {

                        // Only a successful slide leads to the segment move below; a failed
                        // boundary or range check leaves the execution state unassigned here.
                        commandResult.ExecutionState =
                            model.TrySlideModelComponents(tempComponentIds.ToArray(), requestDiff, SlideMode.Default, PresenterSession.NumberSet, relativeDirection)
                                ? ExecutionState.Successful
                                : ExecutionState.Failed;
                    }

                    if (commandResult.ExecutionState == ExecutionState.Successful)
                    {
                        // The group passed on is the left border, then each moved component's
                        // segment in order, then the right border, all shifted by the same diff.
                        List<int> segmentIds = new List<int> { l.SegmentId };
                        segmentIds.AddRange(componentIds.Select(component => model.GetSegmentByComponentId(component)).Select(segment => segment.SegmentId));
                        segmentIds.Add(rs.SegmentId);
                        model.MoveSegmentGroup(segmentIds.ToArray(), requestDiff);
                    }
                }
            }
            finally
            {
                foreach (var comp in model.GetComponents<IComponent>())
                {
                    comp.IsModelUpdateActive = true;
                }
            }
            }

            // Fed back as a request, these parameters give a diff of offsetLeft.X minus
            // targetOffset.X with origin Command. With that origin the execution pattern is not
            // set and a zero diff does not return early.
            commandResult.ResultParameters.Add(ParameterName.ComponentIds, componentIds);
            commandResult.ResultParameters.Add(ParameterName.OffsetLeft, targetOffset);
            commandResult.ResultParameters.Add(ParameterName.OffsetRight, targetOffset);
            commandResult.ResultParameters.Add(ParameterName.TargetOffset, offsetLeft);
            commandResult.ResultParameters.Add(ParameterName.OriginOfOepration, ControlPointAction.Command);
            return commandResult;
        }

        /// <summary>
        /// Registered as the precondition of MoveSegments under the application action command
        /// type, while the handler itself uses the graph action type.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [CommandAttribute("MoveSegments", CommandHandlerType.PreConditionHandler, CommandType.ApplicationActionCommand)]
        private bool CanMoveSegments(CommandContext2 context)
        {
            // Moving is refused while segments are locked; otherwise a single selected segment
            // adapter among the component adapters is enough to allow it.
            var graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();
            if (graphAdapter.IsSegmentLocked)
            {
                return false;
            }

            var viewObjects = graphAdapter.GetAllGraphicalObjectAdapters<IComponentAdapter>()
                .Where(graphicalObjectAdapter => graphicalObjectAdapter is ISegmentAdapter).ToList();
            foreach (var segments in viewObjects)
            {
                if (SelectionStateHelper.HasState(segments.IsSelected, SelectionState.Selected))
                {
                    return true;
                }
            }

            return false;
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult SetFunctionPointVisible(IView view,
                                                       Dictionary<ParameterName, Object> requestParameters,
                                                       CommandContext context)
        {
            var resultParameters = new CommandResult();
            // The IsItemSelected value is converted with the invariant culture, so both a boolean
            // and a string such as "True" are accepted. The flag is set as given and the state is
            // always Successful.
            var isSelected = Convert.ToBoolean(requestParameters[ParameterName.IsItemSelected], CultureInfo.InvariantCulture);
            (AppStateManager.GetAdapter<IGraphAdapter>() as GraphAdapter).IsFunctionPointVisible = isSelected;
            resultParameters.ExecutionState = ExecutionState.Successful;
            return resultParameters;
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private bool CanSetFunctionPointVisible(CommandContext2 context)
        {
            // Returns true only in the angular profiles view with at least one selected component
            // adapter. Any other active view clears the function-point flag as a side effect,
            // while a missing active view returns false and leaves the flag untouched.
            var graphAdapter = GetAdapter<IGraphAdapter>() as GraphAdapter;
            if (graphAdapter.ActiveView != null)
            {
                if (graphAdapter.ActiveView.ViewName == AnimationViewNames.AngularProfilesViewName)
                {
                    if (graphAdapter.GetSelectedGraphicalObjectAdapterCount<IComponentAdapter>() > 0)
                    {
                        return true;
                    }

                    (AppStateManager.GetAdapter<IGraphAdapter>() as GraphAdapter).IsFunctionPointVisible = false;
                }
                else
                {
                    (AppStateManager.GetAdapter<IGraphAdapter>() as GraphAdapter).IsFunctionPointVisible = false;
                }
            }

            return false;
        }


        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [CommandAttribute("LockSegment", CommandHandlerType.BeforeHandler, CommandType.GraphActionCommand)]
        [CommandAttribute("LockSegment", CommandHandlerType.AfterHandler, CommandType.GraphActionCommand)]
        private ICommandResult LockSegment(IView view,
                                           Dictionary<ParameterName, Object> requestParameters,
                                           CommandContext context)
        {
            var resultParameters = new CommandResult();
            var graphAdapter = GetAdapter<IGraphAdapter>() as GraphAdapter;

            // The result carries the lock state from before this call, which is read before the
            // new value is written.
            var isLocked = Convert.ToBoolean(requestParameters[ParameterName.IsSegmentLocked], CultureInfo.InvariantCulture);
            resultParameters.ResultParameters.Add(ParameterName.IsSegmentLocked, graphAdapter.IsSegmentLocked);
            graphAdapter.IsSegmentLocked = isLocked;
            // ModelTypeKey is reset to 0 on every lock and every unlock.
            graphAdapter.ModelTypeKey = 0;
            resultParameters.ExecutionState = ExecutionState.Successful;
            return resultParameters;
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [CommandAttribute("LockSegment", CommandHandlerType.PreConditionHandler, CommandType.GraphActionCommand)]
        private bool CanLockSegment(CommandContext2 context)
        {
            // Locking and unlocking are always allowed; nothing here looks at the current lock
            // state.
            return true;
        }

        /// <summary>
        /// The pre condition handler for new profile operation
        /// </summary>
        /// <param name="context">context of the action command</param>
        /// <returns>the boolean value</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [CommandAttribute("NewProfile", CommandHandlerType.PreConditionHandler, CommandType.GraphActionCommand)]
        private bool CanNewProfile(CommandContext2 context)
        {
            return true;
        }
    }
}
