/*
 * Inserts the segments and functions described by a list of RemovedElementsInfo into the motion
 * model and resizes the neighbouring segment so each inserted one fits, then returns the ids of
 * the inserted functions. The partial ParentGraphPresenter exposes this as the CutGraphicalObject
 * command; it reads the element list from the command arguments and gets the model factory and
 * graph adapter from AppStateManager. Model updates are switched off on every component for the
 * whole pass and switched back on in a finally block. For each element, the segment adapter at the
 * stored index locates a neighbour. That neighbour is either resized directly or, when it is an
 * interpolation function in Normal resize mode, handled with a chain of adjacent Normal
 * interpolation functions that are shifted by the inserted width before a bounding function
 * absorbs the change. The new segment and function are then added, linked and given start and end
 * motion conditions from the stored component state.
 */
namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.Motion.Contracts.Math;
    using Lanrovel.Motion.Contracts.Model;
    using Lanrovel.Motion.Contracts.Model.Functions;
    using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
    using Lanrovel.Motion.Contracts.Presenter;
    using Lanrovel.Motion.Contracts.Presenter.Adapters;
    using Lanrovel.Motion.Contracts.Presenter.Presenters;
    using Lanrovel.Motion.Implementations.Presenter.Adapters;

    /// <summary>
    /// This unit provides command implementations for <see cref="ParentGraphPresenter"/>.
    /// </summary>
    /// <remarks>
    /// Note: Each method has the CommandAttribute attached. This enables the framework to find the 
    ///       commands and their parameterization. Manual calls of the Method is always possible.
    /// </remarks>
    public partial class ParentGraphPresenter : CorePresenter, IParentGraphPresenter, IPresenter
    {
        /// <summary>
        /// Handles the CutGraphicalObject command.
        /// </summary>
        /// <param name="view">The view on which to operate.</param>
        /// <param name="commandArguments">The core parameters of the command.</param>
        /// <param name="parameters">The additional parameters for the command.</param>
        /// <returns>Returns the result of the command, indicating whether it was executed successfully.</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [Command("CutGraphicalObject", CommandHandlerType.Presenter, CommandType.Default)]
        private ICommandResult CutGraphicalObject2(IView view, Dictionary<ParameterName, object> commandArguments, CommandContext parameters)
        {
            // Result object returned at the end; it is marked Success only after the try/finally
            // completes, so an exception thrown inside the loop reaches the caller after model
            // updates have been restored.
            var resultParameters = new CommandResult();
            var modelFactory = AppStateManager.GetModel<IModelFactory>();
            // The direct cast throws InvalidCastException if the registered IGraphAdapter is not a
            // GraphAdapter.
            var graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();
            // Collects the component id of each processed element's MathematicalObject, in
            // processing order, for the ModelElementIDs result.
            var cutIds = new List<int>();

            // The command must carry a List<RemovedElementsInfo> under PathSelectionResult; a
            // missing key throws KeyNotFoundException and any other type throws
            // InvalidCastException, both before any model change.
            var elements = (List<RemovedElementsInfo>)commandArguments[ParameterName.PathSelectionResult];

            // The finally block guarantees that the IsModelUpdateActive flags cleared below are
            // set back to true even if an element fails midway.
            try
            {
                // Disable model changes during cut
                foreach (var component in modelFactory.GetComponents<IComponent>())
                {
                    component.IsModelUpdateActive = false;
                }

                // List.Reverse works in place, so the list held in commandArguments is itself
                // reversed and the elements are handled last to first.
                elements.Reverse();

                foreach (var element in elements)
                {
                    // Capture object whose Segment is set to the newly added segment before
                    // SyncRightMargin is applied to it.
                    var cmd = new RightSegmentSyncCapture();
                    // The adapter at the stored index is tried first, and the one at index minus
                    // one is used only if none exists there; if both are null, nothing is inserted
                    // for this element and only its id is recorded.
                    var leftAdapter = graphAdapter.GetSegmentAdapterByIndex(element.SegmentIndex);
                    if (leftAdapter == null)
                    {
                        leftAdapter = graphAdapter.GetSegmentAdapterByIndex(element.SegmentIndex - 1);
                    }

                    cmd.Segment = null;
                    IFunctionComponent leftFunction;
                    IFunctionComponent function = null;

                    if (leftAdapter != null)
                    {
                        // function on the left side
                        var leftSegment = modelFactory.GetSegment(leftAdapter.SegmentId);
                        // leftSegment2 is the neighbour that will be resized. It starts as the
                        // adapter's segment, but when the inserted segment ends exactly where that
                        // segment begins, the segment to its left is used instead.
                        var leftSegment2 = leftSegment;
                        if (element.Segment.EndPosition.IsEqualTo(leftSegment.Position))
                        {
                            leftSegment2 = leftSegment.LeftSegment;
                        }

                        // leftFunction is the function on that neighbour; it later receives start
                        // conditions and may join a scaling chain at order 0.
                        leftFunction = modelFactory.GetComponentBySegementId(leftSegment2.SegmentId) as IFunctionComponent;
                        var scaleLeft = leftFunction as IInterpolationFunction;

                        var leftScaleList = new List<Tuple<IComponent, int>>();
                        var rightScaleList = new List<Tuple<IComponent, int>>();

                        IComponent tmpLeft = null;
                        IComponent tmpRight = null;

                        var heightDifList = new List<Tuple<int, INumber>>();
                        var heightDifList2 = new List<Tuple<int, INumber>>();

                        // Only a neighbour that is an interpolation function in Normal resize mode
                        // takes the chain path; every other case goes to the direct resize in the
                        // else branch.
                        if (scaleLeft != null && scaleLeft.ResizeMode == ResizeMode.Normal)
                        {
                            // The neighbour is set to Preserve here and goes back to Normal only
                            // when it is added to a chain list and repositioned in one of the two
                            // branches below.
                            scaleLeft.ResizeMode = ResizeMode.Preserve;

                            // check neighbours on left side
                            if (leftSegment2.RightSegment != null)
                            {
                                // Walks RightSegment links. Every Normal interpolation function
                                // met is recorded with its height (end Y minus start Y) and an
                                // order of 1, 2, 3 and so on, and is set to Preserve. The first
                                // component that does not qualify becomes tmpLeft and ends the
                                // walk.
                                var searchSegment = leftSegment2.RightSegment;
                                var zPosition = 1;
                                // The Index check stops the walk when a link leads to a segment at
                                // or before the neighbour, and a null link ends it with tmpLeft
                                // still null.
                                while (searchSegment != null && searchSegment.Index > leftSegment2.Index)
                                {
                                    var mathObject = modelFactory.GetComponentBySegementId(searchSegment.SegmentId);
                                    var scaleFunction = mathObject as IInterpolationFunction;
                                    if (scaleFunction != null && scaleFunction.ResizeMode == ResizeMode.Normal)
                                    {
                                        var scaledFunction = mathObject as IFunctionComponent;
                                        var heightDif = scaledFunction.EndPosition.Y.Sub(scaledFunction.Position.Y);
                                        heightDifList.Add(new Tuple<int, INumber>(mathObject.ComponentId, heightDif));

                                        // store each function with its order
                                        leftScaleList.Add(new Tuple<IComponent, int>(mathObject, zPosition));

                                        // set for each function to Preserve
                                        scaleFunction.ResizeMode = ResizeMode.Preserve;
                                        searchSegment = searchSegment.RightSegment;
                                        zPosition++;
                                    }
                                    else
                                    {
                                        tmpLeft = mathObject;
                                        break;
                                    }
                                }
                            }

                            // check neighbours on right side
                            if (tmpLeft == null && leftSegment2.LeftSegment != null)
                            {
                                // Mirror walk over LeftSegment links, run only when the rightward
                                // walk found no bounding function; orders are -1, -2 and so on,
                                // and the first component that does not qualify becomes tmpRight.
                                var searchSegment = leftSegment2.LeftSegment;
                                var zPosition = -1;
                                while (searchSegment != null && searchSegment.Index < leftSegment2.Index)
                                {
                                    var mathObject = modelFactory.GetComponentBySegementId(searchSegment.SegmentId);
                                    var scaleFunction = mathObject as IInterpolationFunction;
                                    if (scaleFunction != null && scaleFunction.ResizeMode == ResizeMode.Normal)
                                    {
                                        var scaledFunction = mathObject as IFunctionComponent;
                                        var heightDif = scaledFunction.EndPosition.Y.Sub(scaledFunction.Position.Y);
                                        heightDifList2.Add(new Tuple<int, INumber>(mathObject.ComponentId, heightDif));

                                        // store each function with its order
                                        rightScaleList.Add(new Tuple<IComponent, int>(mathObject, zPosition));

                                        // set for each function to Preserve
                                        scaleFunction.ResizeMode = ResizeMode.Preserve;
                                        searchSegment = searchSegment.LeftSegment;
                                        zPosition--;
                                    }
                                    else
                                    {
                                        tmpRight = mathObject;
                                        break;
                                    }
                                }
                            }

                            // check if the scalefunction is also the current left or right neighbor
                            // left
                            var isChanged = false;
                            var isChangedRight = false;
                            // When the inserted segment covers exactly the neighbour's span, the
                            // neighbour itself joins the chain at order 0 on the side where a
                            // bounding function was found, with tmpLeft taking priority; the flags
                            // stop the branches below from adding it a second time.
                            if (element.Segment.Position.IsEqualTo(leftSegment2.Position) && element.Segment.EndPosition.IsEqualTo(leftSegment2.EndPosition))
                            {
                                if (scaleLeft != null && tmpLeft != null)
                                {
                                    heightDifList.Add(new Tuple<int, INumber>(
                                        leftFunction.ComponentId,
                                        leftFunction.EndPosition.Y.Sub(leftFunction.Position.Y)));
                                    leftScaleList.Add(new Tuple<IComponent, int>(leftFunction, 0));
                                    isChanged = true;
                                }
                                else if (scaleLeft != null && tmpRight != null)
                                {
                                    heightDifList2.Add(new Tuple<int, INumber>(
                                        leftFunction.ComponentId,
                                        leftFunction.EndPosition.Y.Sub(leftFunction.Position.Y)));
                                    rightScaleList.Add(new Tuple<IComponent, int>(leftFunction, 0));
                                    isChangedRight = true;
                                }
                            }

                            // if cutting element is current left neighbor and we haven't identified the current left neighbor yet
                            if (element.Segment.Position.IsEqualTo(leftSegment2.Position) && tmpLeft != null)
                            {
                                // if we haven't identified the current left neighbor yet
                                if (!isChanged)
                                {
                                    heightDifList.Add(new Tuple<int, INumber>(
                                        leftFunction.ComponentId,
                                        leftFunction.EndPosition.Y.Sub(leftFunction.Position.Y)));
                                    leftScaleList.Add(new Tuple<IComponent, int>(leftFunction, 0));
                                }

                                var tmpFunction = element.MathematicalObject;
                                // Y anchor for the chain: the first function starts at the
                                // inserted function's end height, and each later one starts where
                                // the previous one ended.
                                var oldPosY = element.MathematicalObject.EndPosition.Y;
                                // Pending segment moves stored as segment, new start and new
                                // width; they are applied together only after every function has
                                // been repositioned.
                                var tmpList = new List<Tuple<ISegment, INumber, INumber>>();
                                // tmpBorder is the inserted segment's width, the distance every
                                // chain function is moved along X.
                                var tmpBorder = element.Segment.EndPosition.Sub(element.Segment.Position);
                                // Ascending order puts the neighbour at order 0 first, then the
                                // functions in the order the rightward walk found them.
                                leftScaleList = leftScaleList.OrderBy(x => x.Item2).ToList();
                                foreach (var entry in leftScaleList)
                                {
                                    // get interpolation function
                                    var scaleTmp = entry.Item1 as IInterpolationFunction;

                                    // Subtracting a value from itself gives a zero INumber, used
                                    // as the height when a function has no entry in heightDifList.
                                    var heightTmp = entry.Item1.Position.Y.Sub(entry.Item1.Position.Y);

                                    foreach (var heightDif in heightDifList)
                                    {
                                        if (heightDif.Item1 == entry.Item1.ComponentId)
                                        {
                                            heightTmp = heightDif.Item2;
                                            break;
                                        }
                                    }

                                    // set new boundaries
                                    var newPos = scaleTmp.Position.X.Add(tmpBorder);
                                    var newEndPos = scaleTmp.EndPosition.X.Add(tmpBorder);
                                    // Example: with tmpBorder 2, oldPosY 5 and a recorded height
                                    // of 3, a function spanning X 4 to 6 moves to X 6 to 8 with Y
                                    // running from 5 to 8, so its width and height are kept.
                                    scaleTmp.SetPosition(new Point2D(newPos, oldPosY), new Point2D(newEndPos, oldPosY.Add(heightTmp)));

                                    // save old segment
                                    tmpList.Add(new Tuple<ISegment, INumber, INumber>(
                                        modelFactory.GetSegmentByComponentId(entry.Item1.ComponentId),
                                        newPos,
                                        newEndPos.Sub(newPos)));
                                    oldPosY = scaleTmp.EndPosition.Y;

                                    // Each chain function returns to Normal resize mode once it is
                                    // placed, and tmpFunction ends as the last one placed.
                                    scaleTmp.ResizeMode = ResizeMode.Normal;
                                    tmpFunction = entry.Item1 as IFunctionComponent;
                                }

                                // The bounding function keeps its end point, and its start is
                                // pulled to the end point of the last placed chain function.
                                // Example: the chain ends at X 8 and the bounding function spans 6
                                // to 12, so it becomes 8 to 12 and its segment is queued with
                                // start 8 and width 4.
                                var leftFunction2 = tmpLeft as IFunctionComponent;
                                {
                                    var oldX = tmpFunction.EndPosition.X;
                                    var newX = leftFunction2.EndPosition.X;
                                    leftFunction2.SetPosition(new Point2D(oldX, tmpFunction.EndPosition.Y), leftFunction2.EndPosition);
                                    tmpList.Add(new Tuple<ISegment, INumber, INumber>(
                                        modelFactory.GetSegmentByComponentId(tmpLeft.ComponentId),
                                        oldX,
                                        newX.Sub(oldX)));

                                    // rehinge movement
                                    tmpList = tmpList.OrderBy(x => x.Item1.Index).ToList();
                                    // Boundaries are moved in ascending segment Index, after all
                                    // functions have their final positions.
                                    foreach (var item in tmpList)
                                    {
                                        {
                                            item.Item1.MoveBoundary(item.Item2, item.Item3);
                                        }
                                    }
                                }

                                // if cutting element is current right neighbor and we haven't identified the current left neighbor yet
                            }
                            else if (element.Segment.EndPosition.IsEqualTo(leftSegment2.EndPosition) && tmpRight != null)
                            {
                                // if we haven't identified the current left neighbor yet
                                if (!isChangedRight)
                                {
                                    heightDifList2.Add(new Tuple<int, INumber>(
                                        leftFunction.ComponentId,
                                        leftFunction.EndPosition.Y.Sub(leftFunction.Position.Y)));
                                    rightScaleList.Add(new Tuple<IComponent, int>(leftFunction, 0));
                                }

                                var tmpFunction = element.MathematicalObject;
                                // Mirror anchor: the chain is placed leftwards, each function
                                // ending at oldPosY, which starts at the inserted function's start
                                // height and then becomes each placed function's new start height.
                                var oldPosY = element.MathematicalObject.Position.Y;
                                var tmpList = new List<Tuple<ISegment, INumber, INumber>>();
                                var tmpBorder = element.Segment.EndPosition.Sub(element.Segment.Position);
                                // Descending order puts the neighbour at order 0 first, then -1,
                                // -2 and so on, moving away from it.
                                rightScaleList = rightScaleList.OrderByDescending(x => x.Item2).ToList();
                                foreach (var entry in rightScaleList)
                                {
                                    // get interpolation function
                                    var scaleTmp = entry.Item1 as IInterpolationFunction;
                                    var heightTmp = entry.Item1.Position.Y.Sub(entry.Item1.Position.Y);

                                    foreach (var heightDif in heightDifList2)
                                    {
                                        if (heightDif.Item1 == entry.Item1.ComponentId)
                                        {
                                            heightTmp = heightDif.Item2;
                                            break;
                                        }
                                    }

                                    // set new boundaries
                                    var newPos = scaleTmp.Position.X.Sub(tmpBorder);
                                    var newEndPos = scaleTmp.EndPosition.X.Sub(tmpBorder);
                                    // Example: with tmpBorder 2, oldPosY 5 and a height of 3, a
                                    // function spanning X 6 to 8 moves to X 4 to 6 with Y running
                                    // from 2 to 5.
                                    scaleTmp.SetPosition(new Point2D(newPos, oldPosY.Sub(heightTmp)), new Point2D(newEndPos, oldPosY));

                                    // save old segment
                                    tmpList.Add(new Tuple<ISegment, INumber, INumber>(
                                        modelFactory.GetSegmentByComponentId(entry.Item1.ComponentId),
                                        newPos,
                                        newEndPos.Sub(newPos)));
                                    oldPosY = scaleTmp.Position.Y;

                                    scaleTmp.ResizeMode = ResizeMode.Normal;
                                    tmpFunction = entry.Item1 as IFunctionComponent;
                                }

                                var rightFunction2 = tmpRight as IFunctionComponent;
                                {
                                    var oldX = rightFunction2.Position.X;
                                    var newX = tmpFunction.Position.X;
                                    // The bounding function keeps its start, and its end is moved
                                    // to the start point of the last placed chain function. Its
                                    // segment is queued with its own start X and a width of the
                                    // new end minus that start; for example, a start of 0 and a
                                    // chain now starting at 4 give a width of 4.
                                    rightFunction2.SetPosition(rightFunction2.Position, new Point2D(newX, tmpFunction.Position.Y));
                                    tmpList.Add(new Tuple<ISegment, INumber, INumber>(
                                        modelFactory.GetSegmentByComponentId(tmpRight.ComponentId),
                                        oldX,
                                        newX.Sub(oldX)));

                                    // rehinge movement
                                    tmpList = tmpList.OrderBy(x => x.Item1.Index).ToList();
                                    // Same ordered boundary move as on the other side, applied
                                    // once all chain functions and the bounding function are
                                    // placed.
                                    foreach (var item in tmpList)
                                    {
                                        item.Item1.MoveBoundary(item.Item2, item.Item3);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Direct resize of the neighbour. Only two layouts are handled: the
                            // inserted segment shares the neighbour's start, or it shares the
                            // neighbour's end; in any other layout the neighbour is left
                            // unchanged.
                            var func = modelFactory.GetComponentBySegementId(leftSegment2.SegmentId) as IFunctionComponent;
                            var element2 = element.MathematicalObject;

                            if (element.Segment.Position.IsEqualTo(leftSegment2.Position))
                            {
                                var newPos = element.Segment.EndPosition;
                                var newW = leftSegment2.EndPosition.Sub(newPos);
                                func.SetPosition(new Point2D(newPos, element2.EndPosition.Y), func.EndPosition);
                                // Example: the neighbour spans 0 to 10 and the inserted segment
                                // spans 0 to 4, so the function now starts at X 4 at the inserted
                                // function's end height, and the segment moves to start 4 with
                                // width 6.
                                leftSegment2.MoveBoundary(leftSegment2.Position.Add(element.Segment.Width), newW);
                            }
                            else if (element.Segment.EndPosition.IsEqualTo(leftSegment2.EndPosition))
                            {
                                var newPos = element.Segment.Position;
                                var newW = newPos.Sub(leftSegment2.Position);
                                func.SetPosition(func.Position, new Point2D(newPos, element2.Position.Y));
                                // Example: the neighbour spans 0 to 10 and the inserted segment
                                // spans 6 to 10, so the function now ends at X 6 at the inserted
                                // function's start height, and the segment keeps start 0 with
                                // width 6.
                                leftSegment2.MoveBoundary(leftSegment2.Position, newW);
                            }
                        }

                        // Reached whenever a neighbour adapter was found, whichever resize path
                        // ran; the inserted segment is assigned to the capture and added to the
                        // model.
                        cmd.Segment = element.Segment;
                        modelFactory.AddSegment(cmd.Segment);

                        // Each of the listed byte values is passed in turn to SyncRightMargin on
                        // the capture.
                        new List<byte>()
                        {
                            1,
                            4,
                            5
                        }.ForEach(cmd.SyncRightMargin);

                        // copy segment function into model
                        function = element.MathematicalObject;
                        // The stored function object itself is added to the model and is attached
                        // to the new segment below.
                        modelFactory.AddComponent(function);
                        // The comment is copied only when the adapter found for the function is a
                        // DiscreteObjectAdapter; any other adapter type gives null and nothing is
                        // copied.
                        var adapter = graphAdapter.GetGraphicalObjectAdapter<GraphicalObjectAdapter2>(function.ComponentId) as DiscreteObjectAdapter;

                        // copy comment
                        if (adapter != null)
                        {
                            adapter.Comment = element.Comment;
                        }

                        // Set to false again after AddComponent; the finally block sets the flag
                        // to true on every component that GetComponents returns at that point.
                        function.IsModelUpdateActive = false;

                        // attach the function to the new segment
                        var segmentInserter = AppStateManager.GetModel<IModelFactory>();
                        // Links the new function to the new segment by their ids, using a second
                        // IModelFactory lookup from AppStateManager.
                        segmentInserter.AttachComponentToSegment(function.ComponentId, cmd.Segment.SegmentId);

                        // set appropiate start and ending properties for velocitys, acceleration and so on

                        // for the leftSegment

                        var velocityModeLeft = leftFunction as IVelocityStartFunction;
                        // The neighbour's start conditions for velocity, acceleration and jerk
                        // take the Right values of the element's stored component state, each only
                        // if leftFunction implements that interface and reports the condition as
                        // adjustable.
                        if (velocityModeLeft != null && velocityModeLeft.IsVelocityStartConditionAdjustable)
                        {
                            velocityModeLeft.VelocityStartCondition = element.ComponentState.RightVelocity;
                        }

                        var accModeLeft = leftFunction as IAccelerationStartAdjustable;
                        if (accModeLeft != null && accModeLeft.IsAccelerationStartConditionAdjustable)
                        {
                            accModeLeft.AccelerationStartCondition = element.ComponentState.RightAcceleration;
                        }

                        var jerkModeLeft = leftFunction as IJerkStartAdjustable;
                        if (jerkModeLeft != null && jerkModeLeft.IsJerkStartConditionAdjustable)
                        {
                            jerkModeLeft.JerkStartCondition = element.ComponentState.RightJerk;
                        }

                        // for the item cut from the segment
                        var velocityModeMiddle = function as IVelocityStartFunction;
                        // The inserted function takes its start conditions from the Left values
                        // and its end conditions from the Right values, again only where the
                        // interface is implemented and the condition is adjustable.
                        if (velocityModeMiddle != null && velocityModeMiddle.IsVelocityStartConditionAdjustable)
                        {
                            velocityModeMiddle.VelocityStartCondition = element.ComponentState.LeftVelocity;
                        }

                        var velocityEndModeMiddle = function as IVelocityEndFunction;
                        if (velocityEndModeMiddle != null && velocityEndModeMiddle.IsVelocityEndConditionAdjustable)
                        {
                            velocityEndModeMiddle.VelocityEndCondition = element.ComponentState.RightVelocity;
                        }

                        var accStartModeMiddle = function as IAccelerationStartAdjustable;
                        if (accStartModeMiddle != null && accStartModeMiddle.IsAccelerationStartConditionAdjustable)
                        {
                            accStartModeMiddle.AccelerationStartCondition = element.ComponentState.LeftAcceleration;
                        }

                        var accEndModeMiddle = function as IAccelerationEndAdjustable;
                        if (accEndModeMiddle != null && accEndModeMiddle.IsAccelerationEndConditionAdjustable)
                        {
                            accEndModeMiddle.AccelerationEndCondition = element.ComponentState.RightAcceleration;
                        }

                        var jerkStartModeMiddle = function as IJerkStartAdjustable;
                        if (jerkStartModeMiddle != null && jerkStartModeMiddle.IsJerkStartConditionAdjustable)
                        {
                            jerkStartModeMiddle.JerkStartCondition = element.ComponentState.LeftJerk;
                        }

                        var jerkEndModeMiddle = function as IJerkEndAdjustable;
                        if (jerkEndModeMiddle != null && jerkEndModeMiddle.IsJerkEndConditionAdjustable)
                        {
                            jerkEndModeMiddle.JerkEndCondition = element.ComponentState.RightJerk;
                        }
                    }

                    // Recorded for every element, including those for which no adapter was found
                    // and nothing was inserted.
                    cutIds.Add(element.MathematicalObject.ComponentId);
                }
            }
            finally
            {
                // Enable model changes
                foreach (var component in modelFactory.GetComponents<IComponent>())
                {
                    // Runs on success and on exception, setting the flag to true on every
                    // component that the model factory returns at this point.
                    component.IsModelUpdateActive = true;
                }
            }

            // Success is reported unconditionally once the loop finishes; failures surface only as
            // exceptions.
            resultParameters.ExecutionState = ExecutionState.Success;
            // The id array follows processing order, which is the reversed element order.
            resultParameters.ResultParameters.Add(ParameterName.ModelElementIDs, cutIds.ToArray());
            return resultParameters;
        }
    }
}
