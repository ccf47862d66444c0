/*
 * Runs the cut command of the parent graph presenter: each selected function curve is removed from
 * the model along with its segment, a neighbouring curve is reshaped to close the gap, and
 * clipboard records of the removed curves go to the view service. Guards refuse a cut that would
 * leave no curve, or would leave a single curve that cannot take over the freed width. For each
 * curve, the segment chain is walked on both sides, freely resizable interpolation functions are
 * pinned, and the curve's state is stored in a RemovedElementsInfo before it is removed. The gap
 * is closed from the right when a right neighbour was found, otherwise from the left, and that
 * neighbour inherits the removed curve's boundary conditions. The snapshots are returned as
 * CutSegmentInformation, and the clipboard receives the curve data plus the applied X and Y
 * measure systems.
 */
namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.Motion.Contracts.Math;
    using Lanrovel.Motion.Contracts.Model;
    using Lanrovel.Motion.Contracts.Model.Functions;
    using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
    using Lanrovel.Motion.Contracts.Presenter;
    using Lanrovel.Motion.Contracts.Presenter.Adapters;
    using Lanrovel.Motion.Contracts.Presenter.Presenters;
    using Lanrovel.Motion.Contracts.View;
    using Lanrovel.Motion.Implementations.Presenter.Adapters;

    /// <summary>
    /// Class implements the presenter for the parent graph
    /// </summary>
    public partial class ParentGraphPresenter : CorePresenter, IParentGraphPresenter
    {
        /// <summary>
        /// Remove a graphical object and the mathematical component
        /// </summary>
        /// <param name="view">Ui object of IView type</param>
        /// <param name="parameters">List of parameters</param>
        /// <param name="parentParameters">Command context</param>
        /// <returns>Command respond, which tell what to do.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily"), SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [Command("CutGraphicalObject", CommandHandlerType.Undoable, CommandType.Write)]
        private ICommandResult CutGraphicalObject(IView view, Dictionary<ParameterName, object> parameters, CommandContext parentParameters)
        {
            // The early returns for a full selection or for a curve that cannot take over the
            // freed width leave ExecutionState at its default. Every other exit sets it
            // explicitly.
            CommandResult respondCommand = new CommandResult();
            var modelFactory = AppStateManager.GetModel<IModelFactory>();
            var graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();
            // These are the ids of all curves selected for cutting. The dictionary indexer throws
            // if the WriteParameter entry is missing, and the cast requires an int array.
            var objectIds = (int[])parameters[ParameterName.WriteParameter];

            var dialog = PresenterSession.GetService<IDialogService>();
            var movedBoundaries = new List<RemovedElementsInfo>();

            // The clipboard is cleared before any guard runs, so a canceled cut also leaves it
            // empty.
            PresenterSession.GetService<IViewService>().ClearClipboardData();
            var clipboardObjects = new List<CurveClipboardObject>();

            // A graph with one GraphicalObjectAdapter2 cannot give it up, so the command is
            // canceled before any curve is touched.
            if (graphAdapter.GetGraphicalObjectAdapterCount<GraphicalObjectAdapter2>() == 1)
            {
                dialog.ShowMessage(graphAdapter.OverrideControlSuspendUpdate, view, Resource.ResourceString12, MessageType.Info);
                respondCommand.ExecutionState = ExecutionState.Canceled;
                return respondCommand;
            }

            // Curves are removed one at a time. Counts and neighbours are read again on every pass
            // because earlier removals change them. Ids that do not resolve to an
            // IFunctionComponent are skipped and produce neither a snapshot nor a clipboard entry.
            foreach (var objectId in objectIds)
            {
                var curve = modelFactory.GetComponent<IFunctionComponent>(objectId);
                if (curve is not null)
                {
                    string comment = null;

                    // The first count covers GraphicalObjectAdapter2 instances. The second counts
                    // GraphicalObjectAdapter instances whose model id lies anywhere in the
                    // selection, not only among the ids still to come. Example: 4 curves with 2
                    // selected give 4 and 2, so none of the guards below fires.
                    var numberOfControlPoints = graphAdapter.GetGraphicalObjectAdapterCount<GraphicalObjectAdapter2>();
                    var selectedControlPoints = graphAdapter.GetGraphicalObjectAdapters<GraphicalObjectAdapter>().Count(x => objectIds.Contains(x.ModelObjectId));

                    // Cutting every curve would leave no profile. The early return keeps the
                    // default execution state and sends nothing to the clipboard, unless
                    // segments were removed in earlier passes; those are then completed below.
                    if (numberOfControlPoints == selectedControlPoints)
                    {
                        dialog.ShowMessage(graphAdapter.OverrideControlSuspendUpdate, view, Resource.ResourceString01, MessageType.Failure);
                        if (movedBoundaries.Count > 0)
                        {
                            break;
                        }

                        return respondCommand;
                    }

                    // When all curves but one are selected, the cut is allowed only if the curve
                    // now being cut is an interpolation function with both boundaries movable.
                    // Example: with 3 curves and 2 selected, cutting any other kind of curve is
                    // refused.
                    if (selectedControlPoints != 0 && selectedControlPoints == numberOfControlPoints - 1)
                    {
                        if ((curve is not IInterpolationFunction) || ((IInterpolationFunction)curve).ResizeMode != ResizeMode.BothBoundariesMovable)
                        {
                            dialog.ShowMessage(graphAdapter.OverrideControlSuspendUpdate, view, Resource.ResourceString02, MessageType.Failure);
                            // As in the guard above, earlier removals are kept. The break jumps to
                            // the clipboard write, which reports success with the snapshots
                            // gathered so far.
                            if (movedBoundaries.Count > 0)
                            {
                                break;
                            }

                            return respondCommand;
                        }
                    }

                    // A single curve was already rejected before the loop, so this case arises
                    // only after earlier passes removed curves. The curves cut so far are
                    // reported, but unlike a break this return writes nothing to the clipboard.
                    if (numberOfControlPoints == 1)
                    {
                        dialog.ShowMessage(graphAdapter.OverrideControlSuspendUpdate, view, graphAdapter.RegisteredViewsOverridePaint, Resource.ResourceString12, MessageType.Info);

                        if (movedBoundaries.Count > 0)
                        {
                            respondCommand.ExecutionState = ExecutionState.Successful;
                            respondCommand.ResultParameters.Add(ParameterName.CutSegmentInformation, movedBoundaries);
                        }
                        else
                        {
                            respondCommand.ExecutionState = ExecutionState.Canceled;
                        }

                        return respondCommand;
                    }

                    ISegment segment = null;
                    IComponent leftComponent = null;

                    IComponent rightComponent = null;
                    IComponent leftNeighbour = null;
                    IFunctionComponent nextMathElement = null;
                    IFunctionComponent prevMathElement = null;
                    // This list holds the neighbours whose bounds checking is switched off. The
                    // catch block switches it back on for each of them when the removal throws;
                    // otherwise it is switched back on once the gap has been closed.
                    var interpolationFiles = new List<IComponent>();
                    // The changed lists hold the pinned interpolation functions of each side in
                    // walk order, nearest first. The old-position lists hold each one's rise (end
                    // Y minus start Y), keyed by component id.
                    var changedLeftModes = new List<IComponent>();
                    var changedRightModes = new List<IComponent>();
                    var oldLeftPositions = new List<Tuple<int, INumber>>();
                    var oldRightPositions = new List<Tuple<int, INumber>>();
                    // Steps taken here must be rolled back in the catch block if any of them
                    // fails. Only the bounds-checking flags are restored there; the resize modes
                    // are handled after the block.
                    try
                    {
                        segment = modelFactory.GetSegmentByComponentId(curve.ComponentId);
                        var segmentAdapter = graphAdapter.GetSegmentAdapter(segment.SegmentId);

                        // leftComponent is the component attached to the cut segment itself, not a
                        // neighbour. Below it supplies the start and end points that the gap is
                        // closed against.
                        leftComponent = modelFactory.GetComponentBySegementId(segment.SegmentId);
                        // The walk goes rightwards over segments with a higher index. Each
                        // interpolation function with both boundaries movable is pinned to one
                        // movable boundary, and its rise is recorded so it can later be shifted
                        // without being stretched. The first curve of any other kind becomes
                        // rightComponent and ends the walk. If the chain ends or the index stops
                        // rising, rightComponent stays null.
                        if (segment.RightSegment is not null)
                        {
                            var tmpSegment = segment.RightSegment;
                            while (tmpSegment is not null && tmpSegment.Index > segment.Index)
                            {
                                var baseMathElement = modelFactory.GetComponentBySegementId(tmpSegment.SegmentId);
                                if (baseMathElement is IInterpolationFunction function && function.ResizeMode == ResizeMode.BothBoundariesMovable)
                                {
                                    var tmpCurve = baseMathElement as IFunctionComponent;
                                    // Example: a curve from Y=2 to Y=5 records a rise of 3. The
                                    // rise is applied again from the curve's new start height when
                                    // the gap is closed.
                                    INumber deltaY = tmpCurve.EndPosition.Y.Sub(tmpCurve.Position.Y);
                                    oldRightPositions.Add(new Tuple<int, INumber>(function.ComponentId, deltaY));
                                    changedRightModes.Add(function);

                                    function.ResizeMode = ResizeMode.OnlyOneBoundaryMovable;

                                    tmpSegment = tmpSegment.RightSegment;
                                }
                                else
                                {
                                    rightComponent = baseMathElement;
                                    baseMathElement.IsBoundsCheckingActive = false;
                                    interpolationFiles.Add(baseMathElement);

                                    break;
                                }
                            }
                        }

                        // The same walk runs leftwards over lower indices. It fills
                        // changedLeftModes and oldLeftPositions and stops at the first other
                        // curve, which becomes leftNeighbour.
                        if (segment.LeftSegment is not null)
                        {
                            var next = segment.LeftSegment;
                            while (next is not null && next.Index < segment.Index)
                            {
                                var baseMathElement = modelFactory.GetComponentBySegementId(next.SegmentId);

                                if (baseMathElement is IInterpolationFunction function && function.ResizeMode == ResizeMode.BothBoundariesMovable)
                                {
                                    var tmpCurve = baseMathElement as IFunctionComponent;
                                    INumber deltaY = tmpCurve.EndPosition.Y.Sub(tmpCurve.Position.Y);
                                    oldLeftPositions.Add(new Tuple<int, INumber>(function.ComponentId, deltaY));
                                    changedLeftModes.Add(function);
                                    function.ResizeMode = ResizeMode.OnlyOneBoundaryMovable;
                                    next = next.LeftSegment;
                                }
                                else
                                {
                                    leftNeighbour = baseMathElement;
                                    baseMathElement.IsBoundsCheckingActive = false;
                                    interpolationFiles.Add(baseMathElement);

                                    break;
                                }
                            }
                        }

                        // Bounds checking is switched off on the cut curve and on its direct
                        // neighbours while positions are temporarily inconsistent. Of these, only
                        // entries in interpolationFiles are switched back on, once the gap has
                        // been closed.
                        new List<IComponent> { rightComponent, curve, leftComponent }.ForEach(item =>
                       {
                           if (item is not null)
                           {
                               item.IsBoundsCheckingActive = false;
                           }
                       });

                        // The comment from the graphical adapter, if one exists, travels with both
                        // the snapshot and the clipboard record.
                        var adapter = graphAdapter.GetGraphicalObjectAdapter<GraphicalObjectAdapter2>(curve.ComponentId);
                        if (adapter is not null)
                        {
                            comment = adapter.Comment;
                        }

                        // The snapshot put into the command result holds the segment, its adapter
                        // index, the removed curve object, its end points and its boundary
                        // conditions. Conditions for interfaces the curve does not implement are
                        // stored as null.
                        movedBoundaries.Add(new RemovedElementsInfo
                        {
                            Segment = segment,
                            SegmentIndex = segmentAdapter.Index,
                            MathematicalObject = curve,
                            Comment = comment,
                            ComponentState = new ComponentState
                            {
                                ComponentId = curve.ComponentId,
                                LeftPosition = curve.Position,
                                RightPosition = curve.EndPosition,
                                LeftVelocity = curve is IVelocityStartFunction ?
                                                   (curve as IVelocityStartFunction).VelocityStartCondition : null,
                                RightVelocity = curve is IVelocityEndFunction ?
                                                    (curve as IVelocityEndFunction).VelocityEndCondition : null,
                                LeftAcceleration = curve is IAccelerationStartAdjustable ?
                                                       (curve as IAccelerationStartAdjustable).AccelerationStartCondition : null,
                                RightAcceleration = curve is IAccelerationEndAdjustable ?
                                                        (curve as IAccelerationEndAdjustable).AccelerationEndCondition : null,
                                LeftJerk = curve is IJerkStartAdjustable ? (curve as IJerkStartAdjustable).JerkStartCondition : null,
                                RightJerk = curve is IJerkEndAdjustable ? (curve as IJerkEndAdjustable).JerkEndCondition : null,
                            },
                        });

                        // The curve is detached from its segment first, then the component is
                        // removed, then the segment. The segment object is still held locally, so
                        // its width and neighbours can be read after removal.
                        modelFactory.DetachComponentToSegment(objectId, segment.SegmentId);
                        modelFactory.RemoveComponent(objectId);
                        modelFactory.RemoveSegment(segment.SegmentId, false);
                    }
                    catch
                    {
                        foreach (var interpolationFunction in interpolationFiles)
                        {
                            ((IComponent)interpolationFunction).IsBoundsCheckingActive = true;
                        }

                        // Once the flags are restored, the exception leaves the command and no
                        // result is returned.
                        throw;
                    }
                    finally
                    {

                        if (nextMathElement is not null)
                        {
                            ((IComponent)nextMathElement).IsBoundsCheckingActive = true;
                        }

                        if (prevMathElement is not null)
                        {
                            ((IComponent)prevMathElement).IsBoundsCheckingActive = true;
                        }
                    }

                    // pair stays true unless the gap is closed from the right. It keeps the
                    // left-side branch from running in the same pass, so at most one side is
                    // reshaped.
                    bool pair = true;

                    // Closing from the right: the pinned curves to the right are shifted left and
                    // chained in height, starting from the start height of the cut segment's
                    // component. rightComponent is then attached to the last of them.
                    if (segment.RightSegment is not null && rightComponent is not null)
                    {
                        var pevious = leftComponent as IFunctionComponent;
                        INumber widgthOffset = segment.Width;
                        // This is a zero of the same number type, so the first pinned curve keeps
                        // its start X.
                        INumber widgthOffsetPrev = widgthOffset.Sub(widgthOffset);
                        INumber heightOffset = pevious.Position.Y;
                        List<Tuple<ISegment, INumber, INumber>> newSegmentPositions = new List<Tuple<ISegment, INumber, INumber>>();

                        foreach (var item in changedRightModes)
                        {
                            var mathElementNext = item as IInterpolationFunction;
                            // The rise defaults to zero and is replaced by the value recorded for
                            // this id during the walk.
                            INumber deltaY = item.Position.Y.Sub(item.Position.Y);
                            foreach (var listItem in oldRightPositions)
                            {
                                if (listItem.Item1 == item.ComponentId)
                                {
                                    deltaY = listItem.Item2;
                                }
                            }

                            // Example with width 2 and a start height of 1: a first pinned curve
                            // spanning X 10..14 with rise 3 becomes X 10..12, Y 1..4. A second one
                            // spanning X 14..18 with rise -1 becomes X 12..16, Y 4..3.
                            INumber x1 = mathElementNext.Position.X.Sub(widgthOffsetPrev);
                            INumber x2 = mathElementNext.EndPosition.X.Sub(widgthOffset);
                            mathElementNext.SetPosition(new Point2D(x1, heightOffset), new Point2D(x2, heightOffset.Add(deltaY)));
                            // Each entry holds the segment, its new start and its new width (x2
                            // minus x1). The entries are applied only after every curve has been
                            // repositioned.
                            newSegmentPositions.Add(new Tuple<ISegment, INumber, INumber>(
                                modelFactory.GetSegmentByComponentId(item.ComponentId),
                                x1,
                                x2.Sub(x1)));

                            // The next pinned curve starts at this curve's end height, which keeps
                            // the shifted chain continuous.
                            heightOffset = mathElementNext.EndPosition.Y;
                            widgthOffsetPrev = widgthOffset;
                            // Pinning is lifted here, so the restore loop after both branches
                            // finds nothing left to do on this side.
                            mathElementNext.ResizeMode = ResizeMode.BothBoundariesMovable;
                            pevious = mathElementNext;
                        }

                        // rightComponent keeps its end point. When curves were shifted, its start
                        // is pulled to the end of the last of them and its segment is resized to
                        // match.
                        var minimalNext = rightComponent as IFunctionComponent;
                        if (changedRightModes.Count > 0)
                        {
                            INumber x1 = pevious.EndPosition.X;
                            INumber x2 = minimalNext.EndPosition.X;
                            minimalNext.SetPosition(new Point2D(x1, pevious.EndPosition.Y), minimalNext.EndPosition);
                            newSegmentPositions.Add(new Tuple<ISegment, INumber, INumber>(
                                modelFactory.GetSegmentByComponentId(rightComponent.ComponentId),
                                x1,
                                x2.Sub(x1)));
                        }
                        else
                        {
                            // With nothing pinned, rightComponent's start takes the start point of
                            // the cut segment's component, and no segment boundary is recorded for
                            // it.
                            minimalNext.SetPosition(pevious.Position, minimalNext.EndPosition);
                        }

                        // Segment boundaries move only after all curve positions are set, in the
                        // order they were recorded.
                        foreach (var item in newSegmentPositions)
                        {
                            item.Item1.MoveBoundary(item.Item2, item.Item3);
                        }

                        pair = false;

                        // rightComponent inherits the removed curve's start velocity, acceleration
                        // and jerk conditions. Each is copied only where the neighbour allows
                        // adjusting it and the removed curve has that condition.
                        prevMathElement = rightComponent as IFunctionComponent;
                        var tmpMath = curve as IVelocityStartFunction;
                        var tmpPrev = prevMathElement as IVelocityStartFunction;

                        if (tmpPrev is not null && tmpPrev.IsVelocityStartConditionAdjustable && tmpMath is not null)
                        {
                            tmpPrev.VelocityStartCondition = tmpMath.VelocityStartCondition;
                        }

                        var tmp4Math = curve as IAccelerationStartAdjustable;
                        var tmp4Prev = prevMathElement as IAccelerationStartAdjustable;

                        if (tmp4Prev is not null && tmp4Prev.IsAccelerationStartConditionAdjustable && tmp4Math is not null)
                        {
                            tmp4Prev.AccelerationStartCondition = tmp4Math.AccelerationStartCondition;
                        }

                        var tmp6Math = curve as IJerkStartAdjustable;
                        var tmp6Prev = prevMathElement as IJerkStartAdjustable;

                        if (tmp6Prev is not null && tmp6Prev.IsJerkStartConditionAdjustable && tmp6Math is not null)
                        {
                            tmp6Prev.JerkStartCondition = tmp6Math.JerkStartCondition;
                        }
                    }

                    // Closing from the left runs only when the right side did not. The pinned
                    // curves are shifted right by the cut width and chained backwards from the end
                    // height of the cut segment's component.
                    if (segment.LeftSegment is not null && leftNeighbour is not null && pair)
                    {
                        var prevois = leftComponent as IFunctionComponent;
                        INumber widgthOffset = segment.Width;
                        INumber heightOffset = prevois.EndPosition.Y;
                        List<Tuple<ISegment, INumber, INumber>> leftNewSegmentPositions = new List<Tuple<ISegment, INumber, INumber>>();

                        foreach (var item in changedLeftModes)
                        {
                            var mathElementNext = item as IInterpolationFunction;
                            INumber deltaY = item.Position.Y.Sub(item.Position.Y);
                            foreach (var listItem in oldLeftPositions)
                            {
                                if (listItem.Item1 == item.ComponentId)
                                {
                                    deltaY = listItem.Item2;
                                }
                            }

                            // Each pinned curve moves right by the width, but a curve whose end
                            // already lies at the previous curve's end X keeps that end. Example
                            // with width 2 and end height 6: a curve spanning X 4..8 with rise 2
                            // becomes X 6..10, Y 4..6, and the next curve to the left then ends at
                            // Y 4.
                            INumber x1 = mathElementNext.Position.X.Add(widgthOffset);
                            INumber x2 = mathElementNext.EndPosition.X.Add(widgthOffset);

                            if (mathElementNext.EndPosition.X.IsEqualTo(prevois.EndPosition.X))
                            {
                                x2 = mathElementNext.EndPosition.X;
                            }

                            mathElementNext.SetPosition(new Point2D(x1, heightOffset.Sub(deltaY)), new Point2D(x2, heightOffset));
                            leftNewSegmentPositions.Add(new Tuple<ISegment, INumber, INumber>(
                                modelFactory.GetSegmentByComponentId(item.ComponentId),
                                x1,
                                x2.Sub(x1)));

                            // The chain continues leftwards, so the next curve ends at this
                            // curve's start height.
                            heightOffset = mathElementNext.Position.Y;

                            mathElementNext.ResizeMode = ResizeMode.BothBoundariesMovable;
                            prevois = mathElementNext;
                        }

                        // leftNeighbour keeps its start point. Its end moves to the start of the
                        // last shifted curve or, when nothing was pinned, to the end of the cut
                        // segment's component. Its segment is resized in both cases.
                        var minimalNext = leftNeighbour as IFunctionComponent;
                        if (changedLeftModes.Count > 0)
                        {
                            INumber x1 = minimalNext.Position.X;
                            INumber x2 = prevois.Position.X;
                            minimalNext.SetPosition(
                                minimalNext.Position,
                                new Point2D(x2, prevois.Position.Y));

                            leftNewSegmentPositions.Add(new Tuple<ISegment, INumber, INumber>(
                                modelFactory.GetSegmentByComponentId(leftNeighbour.ComponentId),
                                x1,
                                x2.Sub(x1)));
                        }
                        else
                        {
                            minimalNext.SetPosition(minimalNext.Position, prevois.EndPosition);
                            INumber x = prevois.EndPosition.X.Sub(minimalNext.Position.X);
                            leftNewSegmentPositions.Add(new Tuple<ISegment, INumber, INumber>(
                                modelFactory.GetSegmentByComponentId(leftNeighbour.ComponentId),
                                minimalNext.Position.X,
                                x));
                        }

                        // If a right segment with an equal or higher index exists, its curve's
                        // start moves right by the width, while its end and the end of its segment
                        // stay put. Example: a start of 10, width 2 and end of 15 give a boundary
                        // starting at 12 with width 3.
                        if (segment.RightSegment is not null && segment.RightSegment.Index >= segment.Index)
                        {
                            var next = modelFactory.GetComponentBySegementId(segment.RightSegment.SegmentId) as IFunctionComponent;
                            leftNewSegmentPositions.Add(new Tuple<ISegment, INumber, INumber>(
                                                            segment.RightSegment,
                                                            next.Position.X.Add(segment.Width),
                                                            next.EndPosition.X.Sub(next.Position.X.Add(segment.Width))));

                            // The curve on the cut segment's left segment supplies the height that
                            // the moved start takes.
                            var left = modelFactory.GetComponentBySegementId(segment.LeftSegment.SegmentId) as IFunctionComponent;

                            next.SetPosition(
                                new Point2D(next.Position.X.Add(segment.Width), left.EndPosition.Y),
                                next.EndPosition);
                        }

                        foreach (var item in leftNewSegmentPositions)
                        {
                            item.Item1.MoveBoundary(item.Item2, item.Item3);
                        }

                        // leftNeighbour inherits the removed curve's end velocity, acceleration
                        // and jerk conditions, under the same rules as on the right side.
                        nextMathElement = leftNeighbour as IFunctionComponent;
                        var tmpMath = curve as IVelocityEndFunction;
                        var tmpPrev = nextMathElement as IVelocityEndFunction;

                        if (tmpPrev is not null && tmpPrev.IsVelocityEndConditionAdjustable && tmpMath is not null)
                        {
                            tmpPrev.VelocityEndCondition = tmpMath.VelocityEndCondition;
                        }

                        var tmp4Math = curve as IAccelerationEndAdjustable;
                        var tmp4Prev = nextMathElement as IAccelerationEndAdjustable;

                        if (tmp4Prev is not null && tmp4Prev.IsAccelerationEndConditionAdjustable
                                                   && tmp4Math is not null)
                        {
                            tmp4Prev.AccelerationEndCondition = tmp4Math.AccelerationEndCondition;
                        }

                        var tmp6Math = curve as IJerkEndAdjustable;
                        var tmp6Prev = nextMathElement as IJerkEndAdjustable;

                        if (tmp6Prev is not null && tmp6Prev.IsJerkEndConditionAdjustable && tmp6Math is not null)
                        {
                            tmp6Prev.JerkEndCondition = tmp6Math.JerkEndCondition;
                        }
                    }

                    // Bounds checking comes back on for the neighbours of both sides, whichever
                    // branch ran.
                    foreach (var interpolationFunction in interpolationFiles)
                    {
                        ((IComponent)interpolationFunction).IsBoundsCheckingActive = true;
                    }

                    // Curves pinned on the side that was not reshaped are still
                    // OnlyOneBoundaryMovable and get BothBoundariesMovable back here.
                    if (changedRightModes is not null && changedRightModes.Count > 0)
                    {
                        foreach (var item in changedRightModes)
                        {
                            var locallyScalable = item as IInterpolationFunction;
                            if (locallyScalable is not null && locallyScalable.ResizeMode == ResizeMode.OnlyOneBoundaryMovable)
                            {
                                locallyScalable.ResizeMode = ResizeMode.BothBoundariesMovable;
                            }
                        }
                    }

                    if (changedLeftModes is not null && changedLeftModes.Count > 0)
                    {
                        foreach (var item in changedLeftModes)
                        {
                            var locallyScalable = item as IInterpolationFunction;
                            if (locallyScalable is not null && locallyScalable.ResizeMode == ResizeMode.OnlyOneBoundaryMovable)
                            {
                                locallyScalable.ResizeMode = ResizeMode.BothBoundariesMovable;
                            }
                        }
                    }

                    // Clipboard data is taken from a clone of the removed curve, and the cast
                    // throws if the curve is not ICloneable. Every field is written with the
                    // invariant culture. Fields for a type the clone does not have become empty
                    // strings.
                    var functionMath = (IFunctionComponent)((ICloneable)curve).Clone();
                    var fMath4 = functionMath as BoundedCurveFunction;
                    var fMath6 = functionMath as VelocityConditioned;
                    var fMath8 = functionMath as AccelerationConditioned;
                    var fMath10 = functionMath as JerkConditioned;

                    if (functionMath is not null)
                    {
                        // Jerk conditions are also checked for null before formatting, so a
                        // missing jerk gives an empty string like a missing type.
                        var dataString = new CurveClipboardObject
                        {
                            CurveId = functionMath.ComponentId.ToString(CultureInfo.InvariantCulture),
                            CurveMode = functionMath.ModelTypeKey.ToString(CultureInfo.InvariantCulture),
                            XStartPosition = functionMath.Position.X.ToString(CultureInfo.InvariantCulture),
                            YStartPosition = functionMath.Position.Y.ToString(CultureInfo.InvariantCulture),
                            XEndPosition = fMath4 is not null ? fMath4.EndPosition.X.ToString(CultureInfo.InvariantCulture) : string.Empty,
                            YEndPosition = fMath4 is not null ? fMath4.EndPosition.Y.ToString(CultureInfo.InvariantCulture) : string.Empty,
                            VelocityStartCondition = fMath6 is not null ? fMath6.VelocityStartCondition.ToString(CultureInfo.InvariantCulture) : string.Empty,
                            VelocityEndCondition = fMath6 is not null ? fMath6.VelocityEndCondition.ToString(CultureInfo.InvariantCulture) : string.Empty,
                            AccelerationStartCondition = fMath8 is not null ? fMath8.AccelerationStartCondition.ToString(CultureInfo.InvariantCulture) : string.Empty,
                            AccelerationEndCondition = fMath8 is not null ? fMath8.AccelerationEndCondition.ToString(CultureInfo.InvariantCulture) : string.Empty,
                            JerkStartCondition = fMath10 is not null ? fMath10.JerkStartCondition is not null ? fMath10.JerkStartCondition.ToString(CultureInfo.InvariantCulture) : string.Empty : string.Empty,
                            JerkEndCondition = fMath10 is not null ? fMath10.JerkEndCondition is not null ? fMath10.JerkEndCondition.ToString(CultureInfo.InvariantCulture) : string.Empty : string.Empty,
                            CurveVersion = graphAdapter.GetClassVersion(functionMath.ModelTypeKey),
                            Comment = comment,
                        };

                        clipboardObjects.Add(dataString);
                    }
                }
            }

            // The applied Y and X measure systems go along with the curves, so their ranges and
            // units travel with the cut data.
            var adapterY = graphAdapter.GetAppliedMeasureSystemAdapter<MeasureSystemAdapter>(MeasureSystemKind.YMeasureSystem);
            var measurmentY = new MeasurementSystemClipboardObject
            {
                RangeMin = adapterY.RangeMin.ToString(CultureInfo.InvariantCulture),
                RangeMax = adapterY.RangeMax.ToString(CultureInfo.InvariantCulture),
                Unit = adapterY.Unit,
            };

            var adapterX = graphAdapter.GetAppliedMeasureSystemAdapter<MeasureSystemAdapter>(MeasureSystemKind.XMeasureSystem);
            var measurmentX = new MeasurementSystemClipboardObject
            {
                RangeMin = adapterX.RangeMin.ToString(CultureInfo.InvariantCulture),
                RangeMax = adapterX.RangeMax.ToString(CultureInfo.InvariantCulture),
                Unit = adapterX.Unit,
            };

            // Reached after all ids are processed or after a break from a guard. Both paths store
            // the gathered curves on the clipboard as a cut and report success with the snapshots.
            PresenterSession.GetService<IViewService>().AddCurveClipboardObject(ClipboardAction.Cut, clipboardObjects.ToArray(), measurmentY, measurmentX);
            respondCommand.ExecutionState = ExecutionState.Successful;
            respondCommand.ResultParameters.Add(ParameterName.CutSegmentInformation, movedBoundaries);
            return respondCommand;
        }
    }
}
