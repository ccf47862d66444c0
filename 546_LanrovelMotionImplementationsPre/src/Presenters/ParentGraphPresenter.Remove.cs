/*
 * Removes the selected motion components and their segments from the graph as an undoable model
 * command, then closes each gap by stretching an adjacent non-freeform neighbour. Before changing
 * anything it snapshots the boundary conditions of every function component for undo and rejects
 * requests that would leave only freeform interpolation components. Each id is then processed in
 * ascending order: freeform neighbours between the removed segment and the nearest non-freeform
 * one are switched to condition-based, the neighbour's bounds checking is turned off, and the
 * component, its extension points and its segment are removed. Positions are then re-laid,
 * boundaries moved, start or end conditions carried over, and bounds checking and freeform modes
 * restored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Extensions;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Contracts.View;
using Lanrovel.Motion.Implementations.Presenter.Adapters;
using System.Diagnostics.CodeAnalysis;

namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    /// <summary>
    /// The parent graph presenter.
    /// </summary>
    public partial class ParentGraphPresenter : CorePresenter, IParentGraphPresenter
    {
        /// <summary>
        /// Removes graphical objects.
        /// </summary>
        /// <param name="view">The concerning view.</param>
        /// <param name="parameters">The command parameters.</param>
        /// <param name="context">The command context.</param>
        /// <returns>The command result.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [Command("RemoveGraphicalObject", CommandHandlerType.Undoable, CommandType.Model)]
        private ICommandResult RemoveGraphicalObject(IView view, Dictionary<ParameterName, object> parameters, CommandContext context)
        {
            // The same result object is returned on every path; early exits return it with the
            // pre-run snapshot but without RemovedSegmentsInfo.
            CommandResult result = new CommandResult();
            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
            // Cast to the concrete adapter because its segment and graphical-object lookups and
            // its dialog override members are used below; any other IGraphAdapter implementation
            // makes this cast throw.
            GraphAdapter graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();
            // The caller must supply the ids under RemoveIds as an int array; a missing key throws
            // KeyNotFoundException and another type throws InvalidCastException.
            int[] componentsToRemove = (int[])parameters[ParameterName.RemoveIds];

            IDialogService dialogService = PresenterSession.GetService<IDialogService>();

            List<RemovedElementsInfo> removedElementsInfo = new List<RemovedElementsInfo>();

            // Ascending order fixes the sequence of removals, and the pre-check below reads the
            // last entry as the highest id.
            var selectedGraphicalObjectsSorted = componentsToRemove.OrderBy(x => x).ToList();
            // Despite its name, this holds the ids of every component adapter in the graph, not
            // only the selected ones, so it is the set the selection is compared against.
            var componentsToRemoveSet = graphAdapter.GetGraphicalObjectAdapters<IComponentAdapter>().Select(x => x.Id).ToList();

            // We save a copy of a section for undo command.
            Dictionary<int, ComponentState> componentState = new Dictionary<int, ComponentState>();

            // Snapshot every function component, not just the removed ones, because closing a gap
            // rewrites the start or end conditions of neighbours; only the six boundary conditions
            // are captured, not positions.
            foreach (IComponent mathematicalObject in modelFactory.GetComponents<IComponent>())
            {
                int id = mathematicalObject.ComponentId;
                // Components that are not function components come back null and are left out of
                // the snapshot.
                IFunctionComponent component = modelFactory.GetComponent<IFunctionComponent>(id);
                if (component != null)
                {
                    componentState.Add(id, new ComponentState()
                    {
                        ComponentId = component.ComponentId,
                        LeftVelocity = component is IVelocityStartFunction ? (component as IVelocityStartFunction).VelocityStartCondition : null,
                        RightVelocity = component is IVelocityEndFunction ? (component as IVelocityEndFunction).VelocityEndCondition : null,
                        LeftAcceleration = component is IAccelerationStartAdjustable ? (component as IAccelerationStartAdjustable).AccelerationStartCondition : null,
                        RightAcceleration = component is IAccelerationEndAdjustable ? (component as IAccelerationEndAdjustable).AccelerationEndCondition : null,
                        LeftJerk = component is IJerkStartAdjustable ? (component as IJerkStartAdjustable).JerkStartCondition : null,
                        RightJerk = component is IJerkEndAdjustable ? (component as IJerkEndAdjustable).JerkEndCondition : null,
                    });
                }
            }

            // Stored before any validation, so even rejected requests carry the pre-run state
            // under CommandHandlerPreRunState.
            result.ResultParameters.Add(ParameterName.CommandHandlerPreRunState, componentState);

            IFunctionComponent projection;

            // Equal counts mean the selection covers every component adapter. In that case only
            // the highest selected id is checked, and the request is refused when that component
            // is a freeform interpolation.
            if (selectedGraphicalObjectsSorted.Count == componentsToRemoveSet.Count)
            {
                // When the selection is empty and the graph has no component adapters,
                // LastOrDefault yields 0 and that id is looked up.
                var projectionId = selectedGraphicalObjectsSorted.LastOrDefault();
                IFunctionComponent projectionComponent = modelFactory.GetComponent<IFunctionComponent>(projectionId);
                if (projectionComponent is IInterpolationFunction && (projectionComponent as IInterpolationFunction).ResizeMode == ResizeMode.Freeform)
                {
                    dialogService.ShowMessage(graphAdapter.OverrideControlSuspendUpdate, view, Resource.ResourceString07, MessageType.Error);
                    return result;
                }
            }
            else
            {
                // Otherwise the request is refused when every component that would survive is
                // freeform. If Except leaves nothing, for example when duplicate ids make the
                // counts differ, 0 equals 0 and the request is refused too.
                var remainingComponentIds = componentsToRemoveSet
                    .Except(selectedGraphicalObjectsSorted).ToList();

                // count of freeform
                var freeFormCount = 0;
                foreach (var componentId in remainingComponentIds)
                {
                    IFunctionComponent remainingComponent = modelFactory.GetComponent<IFunctionComponent>(componentId);
                    if (remainingComponent is IInterpolationFunction && (remainingComponent as IInterpolationFunction).ResizeMode == ResizeMode.Freeform)
                    {
                        freeFormCount++;
                    }
                }

                // Example: five components, two selected, and all three survivors are freeform, so
                // freeFormCount = 3 equals the remaining count 3 and an error is shown.
                if (freeFormCount == remainingComponentIds.Count)
                {
                    dialogService.ShowMessage(graphAdapter.OverrideControlSuspendUpdate, view, Resource.ResourceString07, MessageType.Error);
                    return result;
                }
            }

            // Remove selected graphical objects  
            foreach (int id in selectedGraphicalObjectsSorted)
            {
                // Ids that do not resolve to a function component are skipped silently and add
                // nothing to the removal info.
                projection = modelFactory.GetComponent<IFunctionComponent>(id);

                if (projection != null)
                {
                    // Both counts are re-read on every pass rather than computed once, so the
                    // checks below are made against the graph as it stands at that point of the
                    // loop.
                    int countOfGraphicalObjectAdapters = graphAdapter.GetGraphicalObjectAdapterCount<GraphicalObjectAdapter2>();

                    int countOfFreeformGraphicalObjectAdapters = graphAdapter.GetGraphicalObjectAdapters<GraphicalObjectAdapter>()
                        .Count(x => x.ResizeMode == ResizeMode.Freeform);

                    // All remaining graphical objects are freeform. An error is shown and the
                    // command stops, and anything removed on earlier passes is not reported in
                    // RemovedSegmentsInfo.
                    if (countOfGraphicalObjectAdapters == countOfFreeformGraphicalObjectAdapters)
                    {
                        dialogService.ShowMessage(graphAdapter.OverrideControlSuspendUpdate, view, Resource.ResourceString01, MessageType.Error);
                        return result;
                    }

                    // Exactly one non-freeform object remains, so removing a non-freeform
                    // projection would leave only freeform ones. Example: three objects, two
                    // freeform, projection non-freeform: 2 == 3 - 1, so the removal is refused.
                    if (countOfFreeformGraphicalObjectAdapters != 0 && countOfFreeformGraphicalObjectAdapters == countOfGraphicalObjectAdapters - 1)
                    {
                        IInterpolationFunction interpolationFunction = projection as IInterpolationFunction;
                        if (interpolationFunction == null || interpolationFunction.ResizeMode != ResizeMode.Freeform)
                        {
                            dialogService.ShowMessage(graphAdapter.OverrideControlSuspendUpdate, view, Resource.ResourceString02, MessageType.Error);
                            return result;
                        }
                    }

                    // This handles the case where there is just one component left.
                    if (countOfGraphicalObjectAdapters == 1)
                    {
                        // The last graphical object is never removed; this check comes after the
                        // freeform checks, so a lone freeform object triggers the error above
                        // instead of this warning.
                        dialogService.ShowMessage(
                            graphAdapter.OverrideControlSuspendUpdate,
                            view,
                            graphAdapter.RegisteredViewsOverridePaint,
                            Resource.ResourceString12,
                            MessageType.Warning);

                        // The command counts as successful only when an earlier pass actually
                        // removed something; otherwise it is reported as cancelled.
                        if (removedElementsInfo.Count > 0)
                        {
                            result.ExecutionState = ExecutionState.Successful;
                            result.ResultParameters.Add(ParameterName.RemovedSegmentsInfo, removedElementsInfo);
                        }
                        else
                        {
                            result.ExecutionState = ExecutionState.Cancelled;
                        }

                        return result;
                    }

                    // Declared outside the try so the catch block and the gap-closing code after
                    // it can reach the neighbours found inside it.
                    ISegment segment = null;
                    IComponent componentBySegementId = null;
                    List<IComponent> adjustableSegments = new List<IComponent>();
                    // These two lists hold the freeform neighbours found to the right and to the
                    // left. They are temporarily condition-based and must be switched back to
                    // freeform afterwards.
                    List<IComponent> nfThatNeedsToBeReset = new List<IComponent>();
                    List<IComponent> ffThatNeedsToBeReset = new List<IComponent>();
                    IComponent rightAdjustableSegment = null;
                    IComponent leftAdjustableSegment = null;
                    IFunctionComponent adjustableSegmentLeft = null;
                    IFunctionComponent adjustableSegmentRight = null;
                    // Each entry pairs a freeform neighbour's component id with its vertical rise,
                    // so the neighbour keeps its shape when it is re-laid.
                    List<Tuple<int, INumber>> rightNeighbourSegmentYCorrection = new List<Tuple<int, INumber>>();
                    List<Tuple<int, INumber>> leftNeighbourSegmentYCorrection = new List<Tuple<int, INumber>>();

                    // The catch block turns bounds checking back on when a model call below
                    // throws. Otherwise it is turned back on once the anchors have been repositioned.
                    try
                    {
                        // Everything is looked up before removal because the segment's width,
                        // neighbours and index are still needed after the segment is removed.
                        segment = modelFactory.GetSegmentByComponentId(projection.ComponentId);
                        ISegmentAdapter adapter = graphAdapter.GetSegmentAdapter(segment.SegmentId);
                        componentBySegementId = modelFactory.GetComponentBySegementId(segment.SegmentId);

                        if (segment.RightSegment != null)
                        {
                            ISegment rightSegment = segment.RightSegment;
                            // The index check keeps the walk to segments lying to the right of the
                            // removed one. The walk passes over freeform segments and stops at the
                            // first other one, or at the end of the chain.
                            while (rightSegment != null && rightSegment.Index > segment.Index)
                            {
                                IComponent rightComponent = modelFactory.GetComponentBySegementId(rightSegment.SegmentId);
                                IInterpolationFunction interpolationFunction = rightComponent as IInterpolationFunction;
                                if (interpolationFunction != null && interpolationFunction.ResizeMode == ResizeMode.Freeform)
                                {
                                    var mathFunction =
                                        (interpolationFunction as IFunctionComponent);
                                    // Rise is end Y minus start Y, for example a neighbour from
                                    // Y=2 to Y=7 gets 5; it is applied again later when the
                                    // neighbour is re-anchored.
                                    var offset = mathFunction.EndPosition.Y.Sub(mathFunction.Position.Y);
                                    rightNeighbourSegmentYCorrection.Add(new Tuple<int, INumber>(
                            (interpolationFunction as IComponent).ComponentId,
                            offset));
                                    nfThatNeedsToBeReset.Add(interpolationFunction as IComponent);

                                    // Switched to condition-based so the neighbour can be
                                    // repositioned below; the mode is restored after the gap is
                                    // closed.
                                    interpolationFunction.ResizeMode = ResizeMode.ConditionBased;

                                    rightSegment = rightSegment.RightSegment;
                                }
                                else
                                {
                                    // The first non-freeform neighbour is the one stretched to
                                    // fill the gap; its bounds checking is off until repositioning
                                    // is done so intermediate positions are not rejected.
                                    rightAdjustableSegment = rightComponent;
                                    rightComponent.IsBoundsCheckingActive = false;
                                    adjustableSegments.Add(rightComponent);

                                    break;
                                }
                            }
                        }

                        if (segment.LeftSegment != null)
                        {
                            ISegment leftSegment = segment.LeftSegment;
                            // Mirror of the right-hand walk: only segments with a smaller index
                            // are visited, and freeform ones are collected in
                            // ffThatNeedsToBeReset.
                            while (leftSegment != null && leftSegment.Index < segment.Index)
                            {
                                IComponent leftComponent = modelFactory.GetComponentBySegementId(leftSegment.SegmentId);
                                IInterpolationFunction interpolationFunction = leftComponent as IInterpolationFunction;
                                // Left freeform neighbours get the same rise recording and
                                // temporary condition-based mode as the right ones.
                                if (interpolationFunction != null && interpolationFunction.ResizeMode == ResizeMode.Freeform)
                                {
                                    IFunctionComponent mo =
                                        (interpolationFunction as IFunctionComponent);
                                    var offset = mo.EndPosition.Y.Sub(mo.Position.Y);
                                    leftNeighbourSegmentYCorrection.Add(
                                        new Tuple<int, INumber>((interpolationFunction as IComponent).ComponentId, offset));
                                    ffThatNeedsToBeReset.Add(interpolationFunction as IComponent);
                                    interpolationFunction.ResizeMode = ResizeMode.ConditionBased;
                                    leftSegment = leftSegment.LeftSegment;
                                }
                                else
                                {
                                    leftAdjustableSegment = leftComponent;
                                    leftComponent.IsBoundsCheckingActive = false;
                                    adjustableSegments.Add(leftComponent);

                                    break;
                                }
                            }
                        }

                        // Extension points of three model types are detached from the segment and
                        // removed before the segment itself goes away.
                        foreach (var item in new List<byte>() { (byte)ModelType.Segment, (byte)ModelType.EquidistantPoint, (byte)ModelType.SingularPoint })
                        {
                            // We have to detach all attached segments...
                            while (modelFactory.GetComponentBySegementId<SegmentExtensionPoint>(segment.SegmentId, item) != null)
                            {
                                // The lookup is repeated on each pass because every removal
                                // changes what is attached; the loop ends only when none of this
                                // type is left.
                                SegmentExtensionPoint ep = modelFactory.GetComponentBySegementId<SegmentExtensionPoint>(segment.SegmentId, item);
                                modelFactory.DetachSegmentExtensionPointFromSegment(ep.ComponentId, segment.SegmentId);
                                modelFactory.RemoveComponent(ep.ComponentId);
                            }
                        }

                        string comment = null;

                        // Save removed graphical objects
                        GraphicalObjectAdapter2 mathGraphicalObject = graphAdapter.GetGraphicalObjectAdapter<GraphicalObjectAdapter2>(projection.ComponentId);
                        // The comment from the graphical object is kept so it can be stored with
                        // the removal info. The removal info records segment, index, component,
                        // comment, both positions and all six boundary conditions before the
                        // component, its segment link and the segment are removed.
                        if (mathGraphicalObject != null)
                        {
                            comment = mathGraphicalObject.Comment;
                        }

                        // Save state
                        removedElementsInfo.Add(new RemovedElementsInfo()
                        {
                            Segment = segment,
                            SegmentIndex = adapter.Index,
                            MathematicalObject = projection,
                            Comment = comment,
                            ComponentState = new ComponentState()
                            {
                                ComponentId = projection.ComponentId,
                                LeftPosition = projection.Position,
                                RightPosition = projection.EndPosition,
                                LeftVelocity = projection is IVelocityStartFunction ? (projection as IVelocityStartFunction).VelocityStartCondition : null,
                                RightVelocity = projection is IVelocityEndFunction ? (projection as IVelocityEndFunction).VelocityEndCondition : null,
                                LeftAcceleration = projection is IAccelerationStartAdjustable ? (projection as IAccelerationStartAdjustable).AccelerationStartCondition : null,
                                RightAcceleration = projection is IAccelerationEndAdjustable ? (projection as IAccelerationEndAdjustable).AccelerationEndCondition : null,
                                LeftJerk = projection is IJerkStartAdjustable ? (projection as IJerkStartAdjustable).JerkStartCondition : null,
                                RightJerk = projection is IJerkEndAdjustable ? (projection as IJerkEndAdjustable).JerkEndCondition : null,
                            }
                        });

                        // Removes object from segment
                        modelFactory.DetachComponentToSegment(id, segment.SegmentId);

                        // Removes graphical object
                        modelFactory.RemoveComponent(id);

                        // Removes segment
                        modelFactory.RemoveSegment(segment.SegmentId, false);
                    }
                    catch
                    {
                        // Any failure inside the try re-enables bounds checking on the neighbours
                        // switched off so far, then rethrows so the command fails with the
                        // original exception.
                        foreach (var mathematicalObject in adjustableSegments)
                        {
                            (mathematicalObject as IFunctionComponent).IsBoundsCheckingActive = true;
                        }

                        throw;
                    }
                    finally
                    {

                        if (adjustableSegmentLeft != null)
                        {
                            (adjustableSegmentLeft as IComponent).IsBoundsCheckingActive = true;
                        }

                        if (adjustableSegmentRight != null)
                        {
                            (adjustableSegmentRight as IComponent).IsBoundsCheckingActive = true;
                        }
                    }

                    // Right-side handling clears this flag, so the gap is closed from only one
                    // side: the right neighbour if one was found, otherwise the left.
                    var PerformLocalResizeHandling = true;
                    // Shift segments accordingly
                    if (segment.RightSegment != null && rightAdjustableSegment != null)
                    {
                        // The removed component's object is still used for its positions and
                        // serves as the running "previous section" while laying out the freeform
                        // chain.
                        IFunctionComponent thisSectionModelObject = componentBySegementId as IFunctionComponent;
                        INumber globalSectionWidthShift = segment.Width;
                        // Width minus itself yields a zero of the same number type. The first
                        // freeform neighbour's start X is therefore not shifted, and every later
                        // one is shifted by the full width.
                        INumber leftNeighbourLocalSectionWidthShift = segment.Width.Sub(segment.Width);
                        // The chain is re-anchored at the removed component's start Y; each
                        // freeform neighbour starts where the previous one ended.
                        INumber previousSegmentYPosition = thisSectionModelObject.Position.Y;

                        List<Tuple<ISegment, INumber, INumber>> segmentsToMove = new List<Tuple<ISegment, INumber, INumber>>();

                        foreach (IComponent adjustableSegment in nfThatNeedsToBeReset)
                        {
                            IInterpolationFunction resizedIplFunc = adjustableSegment as IInterpolationFunction;
                            // Defaults to zero, then replaced by the rise recorded during the walk
                            // for this component id.
                            INumber yOffset = adjustableSegment.Position.Y.Sub(adjustableSegment.Position.Y);
                            foreach (var yCorr in rightNeighbourSegmentYCorrection)
                            {
                                if (yCorr.Item1 == adjustableSegment.ComponentId)
                                {
                                    yOffset = yCorr.Item2;
                                }
                            }

                            // Start X moves left by the local shift (zero at first) and end X by
                            // the full removed width; Y runs from the previous end Y up by the
                            // recorded rise, for example 5 to 8 for a rise of 3.
                            INumber newPosX = (resizedIplFunc as IComponent).Position.X.Sub(leftNeighbourLocalSectionWidthShift);
                            INumber newEndPosX = (resizedIplFunc as IFunctionComponent).EndPosition.X.Sub(globalSectionWidthShift);
                            (resizedIplFunc as IFunctionComponent).SetPosition(
                                new Point2D(newPosX, previousSegmentYPosition),
                                new Point2D(newEndPosX, previousSegmentYPosition.Add(yOffset)));
                            // Segment boundaries are only queued here and moved after all
                            // positions are set, with width taken as end X minus start X.
                            segmentsToMove.Add(new Tuple<ISegment, INumber, INumber>(modelFactory.GetSegmentByComponentId(adjustableSegment.ComponentId), newPosX, newEndPosX.Sub(newPosX)));

                            // Update local section width
                            previousSegmentYPosition = (resizedIplFunc as IFunctionComponent).EndPosition.Y;
                            // After the first neighbour, every following one shifts its start X by
                            // the full removed width too.
                            leftNeighbourLocalSectionWidthShift = globalSectionWidthShift;
                            // Freeform mode is restored as soon as this neighbour has been placed.
                            resizedIplFunc.ResizeMode = ResizeMode.Freeform;

                            thisSectionModelObject = adjustableSegment as IFunctionComponent;
                        }

                        // Shift right section
                        IFunctionComponent rightSectionModelObject = rightAdjustableSegment as IFunctionComponent;
                        // With freeform neighbours in between, the adjustable neighbour starts at
                        // the last one's end point and keeps its own end. Its boundary is queued
                        // with width = end X minus that start.
                        if (nfThatNeedsToBeReset.Count > 0)
                        {
                            INumber rightSectionStartX = thisSectionModelObject.EndPosition.X;
                            INumber rightSectionEndX = rightSectionModelObject.EndPosition.X;
                            rightSectionModelObject.SetPosition(new Point2D(rightSectionStartX, thisSectionModelObject.EndPosition.Y), rightSectionModelObject.EndPosition);
                            segmentsToMove.Add(new Tuple<ISegment, INumber, INumber>(modelFactory.GetSegmentByComponentId(rightAdjustableSegment.ComponentId), rightSectionStartX, rightSectionEndX.Sub(rightSectionStartX)));
                        }
                        else
                        {
                            // With no freeform neighbours, the right neighbour simply takes over
                            // the removed component's start point. For example, removed [10,15]
                            // and right [15,25] gives right [10,25] with the removed start Y. No
                            // boundary move is queued in this case.
                            rightSectionModelObject.SetPosition(thisSectionModelObject.Position, rightSectionModelObject.EndPosition);
                        }

                        // Boundaries are moved in the order queued, after every component position
                        // on this side has been set.
                        foreach (Tuple<ISegment, INumber, INumber> item in segmentsToMove)
                        {
                            item.Item1.MoveBoundary(item.Item2, item.Item3);
                        }

                        // Recorded so the remaining steps of this pass know which neighbour was
                        // resized.
                        PerformLocalResizeHandling = false;
                        adjustableSegmentRight = rightAdjustableSegment as IFunctionComponent;

                        // Update affected segment states
                        IVelocityStartFunction leftVelocity = projection as IVelocityStartFunction;
                        // Each start condition of the removed component (velocity, acceleration,
                        // jerk) is copied to the right neighbour only when the neighbour allows
                        // adjusting it and the removed component has it, so the motion still
                        // begins with the removed segment's conditions.
                        if (adjustableSegmentRight is IVelocityStartFunction rightVelocity)
                        {
                            if (rightVelocity.IsVelocityStartConditionAdjustable && leftVelocity != null)
                            {
                                rightVelocity.VelocityStartCondition = leftVelocity.VelocityStartCondition;
                            }
                        }

                        IAccelerationStartAdjustable leftAcceleration = projection as IAccelerationStartAdjustable;
                        if (adjustableSegmentRight is IAccelerationStartAdjustable rightAcceleration)
                        {
                            if (rightAcceleration.IsAccelerationStartConditionAdjustable && leftAcceleration != null)
                            {
                                rightAcceleration.AccelerationStartCondition = leftAcceleration.AccelerationStartCondition;
                            }
                        }

                        IJerkStartAdjustable leftJerk = projection as IJerkStartAdjustable;
                        if (adjustableSegmentRight is IJerkStartAdjustable rightJerk)
                        {
                            if (rightJerk.IsJerkStartConditionAdjustable && leftJerk != null)
                            {
                                rightJerk.JerkStartCondition = leftJerk.JerkStartCondition;
                            }
                        }
                    }

                    // Runs only when no right-side closing happened: the left neighbour is
                    // stretched instead, re-anchored at the removed component's end.
                    if (segment.LeftSegment != null && leftAdjustableSegment != null && PerformLocalResizeHandling)
                    {
                        IFunctionComponent thisSectionModelObject = componentBySegementId as IFunctionComponent;
                        INumber globalSectionWidthShift = segment.Width;
                        // The left chain is built backwards from the removed component's end Y;
                        // each freeform neighbour ends where the next one to its right starts.
                        INumber previousSegmentYPosition = thisSectionModelObject.EndPosition.Y;

                        List<Tuple<ISegment, INumber, INumber>> segmentsToMove = new List<Tuple<ISegment, INumber, INumber>>();

                        foreach (IComponent adjustableSegment in ffThatNeedsToBeReset)
                        {
                            IInterpolationFunction resizedIplFunc = adjustableSegment as IInterpolationFunction;
                            // Zero by default, replaced by the recorded rise; the start Y is then
                            // end Y minus rise, keeping the neighbour's rise unchanged.
                            INumber yOffset = adjustableSegment.Position.Y.Sub(adjustableSegment.Position.Y);
                            foreach (var yCorr in leftNeighbourSegmentYCorrection)
                            {
                                if (yCorr.Item1 == adjustableSegment.ComponentId)
                                {
                                    yOffset = yCorr.Item2;
                                }
                            }

                            // Both ends move right by the removed width, except that an end X
                            // already equal to the current section's end X is left as it is.
                            INumber newPosX = (resizedIplFunc as IComponent).Position.X.Add(globalSectionWidthShift);
                            INumber newEndPosX = (resizedIplFunc as IFunctionComponent).EndPosition.X.Add(globalSectionWidthShift);
                            if ((resizedIplFunc as IFunctionComponent).EndPosition.X.IsEqualTo(thisSectionModelObject.EndPosition.X))
                            {
                                newEndPosX = (resizedIplFunc as IFunctionComponent).EndPosition.X; // Dont resize if already good
                            }

                            (resizedIplFunc as IFunctionComponent).SetPosition(
                                new Point2D(newPosX, previousSegmentYPosition.Sub(yOffset)),
                                new Point2D(newEndPosX, previousSegmentYPosition));
                            segmentsToMove.Add(new Tuple<ISegment, INumber, INumber>(modelFactory.GetSegmentByComponentId(adjustableSegment.ComponentId), newPosX, newEndPosX.Sub(newPosX)));

                            // The next neighbour to the left must end at this neighbour's new
                            // start Y.
                            previousSegmentYPosition = (resizedIplFunc as IComponent).Position.Y;
                            resizedIplFunc.ResizeMode = ResizeMode.Freeform;

                            thisSectionModelObject = adjustableSegment as IFunctionComponent;
                        }

                        // Shift left section
                        IFunctionComponent leftSectionModelObject = leftAdjustableSegment as IFunctionComponent;
                        // With freeform neighbours in between, the adjustable left neighbour's end
                        // is moved to the start point of the last one placed, and its boundary
                        // runs from its own start X to there.
                        if (ffThatNeedsToBeReset.Count > 0)
                        {
                            var previousSegmentX = leftSectionModelObject.Position.X;
                            var sectionEndX = thisSectionModelObject.Position.X;
                            leftSectionModelObject.SetPosition(leftSectionModelObject.Position, new Point2D(sectionEndX, thisSectionModelObject.Position.Y));
                            segmentsToMove.Add(new Tuple<ISegment, INumber, INumber>(modelFactory.GetSegmentByComponentId(leftAdjustableSegment.ComponentId), previousSegmentX, sectionEndX.Sub(previousSegmentX)));
                        }
                        else
                        {
                            // With no freeform neighbours, the left neighbour takes over the
                            // removed component's end point. For example, left [0,10] and removed
                            // [10,15] gives left [0,15], and its boundary is queued as start 0,
                            // width 15.
                            leftSectionModelObject.SetPosition(leftSectionModelObject.Position, thisSectionModelObject.EndPosition);

                            INumber difference = thisSectionModelObject.EndPosition.X.Sub(leftSectionModelObject.Position.X);
                            segmentsToMove.Add(new Tuple<ISegment, INumber, INumber>(modelFactory.GetSegmentByComponentId(leftAdjustableSegment.ComponentId), leftSectionModelObject.Position.X, difference));
                        }

                        // Shift right section if it exists
                        if (segment.RightSegment != null && segment.RightSegment.Index >= segment.Index)
                        {
                            // When a segment still lies to the right, its start X moves right by
                            // the removed width and its start Y is aligned to the end Y of the
                            // left segment's component, keeping its end point. Its boundary is
                            // queued with the matching width.
                            IFunctionComponent selectedRight = modelFactory.GetComponentBySegementId(segment.RightSegment.SegmentId) as IFunctionComponent;
                            segmentsToMove.Add(new Tuple<ISegment, INumber, INumber>(segment.RightSegment, selectedRight.Position.X.Add(segment.Width), selectedRight.EndPosition.X.Sub(selectedRight.Position.X.Add(segment.Width))));
                            IFunctionComponent segementBySegementId = modelFactory.GetComponentBySegementId(segment.LeftSegment.SegmentId) as IFunctionComponent;
                            selectedRight.SetPosition(new Point2D(selectedRight.Position.X.Add(segment.Width), segementBySegementId.EndPosition.Y), selectedRight.EndPosition);
                        }

                        // Queued boundaries move only after all positions on the left side are
                        // set.
                        foreach (Tuple<ISegment, INumber, INumber> item in segmentsToMove)
                        {
                            item.Item1.MoveBoundary(item.Item2, item.Item3);
                        }

                        // Update affected segment states
                        adjustableSegmentLeft = leftAdjustableSegment as IFunctionComponent;
                        // Mirror of the right side: the removed component's end velocity,
                        // acceleration and jerk conditions are copied to the left neighbour where
                        // that neighbour allows adjusting them.
                        IVelocityEndFunction leftVelocity = projection as IVelocityEndFunction;
                        if (adjustableSegmentLeft is IVelocityEndFunction rightVelocity)
                        {
                            if (rightVelocity.IsVelocityEndConditionAdjustable && leftVelocity != null)
                            {
                                rightVelocity.VelocityEndCondition = leftVelocity.VelocityEndCondition;
                            }
                        }

                        IAccelerationEndAdjustable leftAcceleration = projection as IAccelerationEndAdjustable;
                        if (adjustableSegmentLeft is IAccelerationEndAdjustable rightAcceleration)
                        {
                            if (rightAcceleration.IsAccelerationEndConditionAdjustable && leftAcceleration != null)
                            {
                                rightAcceleration.AccelerationEndCondition = leftAcceleration.AccelerationEndCondition;
                            }
                        }

                        IJerkEndAdjustable leftJerk = projection as IJerkEndAdjustable;
                        if (adjustableSegmentLeft is IJerkEndAdjustable rightJerk)
                        {
                            if (rightJerk.IsJerkEndConditionAdjustable && leftJerk != null)
                            {
                                rightJerk.JerkEndCondition = leftJerk.JerkEndCondition;
                            }
                        }
                    }

                    // Normal path: bounds checking is re-enabled on the neighbours switched off
                    // during the walks, once all repositioning is done.
                    foreach (var mathematicalObject in adjustableSegments)
                    {
                        (mathematicalObject as IFunctionComponent).IsBoundsCheckingActive = true;
                    }

                    // Restores freeform mode on right-hand neighbours that are still
                    // condition-based, which covers those not re-laid because their side was not
                    // processed.
                    if (nfThatNeedsToBeReset != null && nfThatNeedsToBeReset.Count > 0)
                    {
                        foreach (IComponent mathematicalObject in nfThatNeedsToBeReset)
                        {
                            IInterpolationFunction nfThatShouldBeReset = mathematicalObject as IInterpolationFunction;
                            if (nfThatShouldBeReset != null && nfThatShouldBeReset.ResizeMode == ResizeMode.ConditionBased)
                            {
                                nfThatShouldBeReset.ResizeMode = ResizeMode.Freeform;
                            }
                        }
                    }

                    // Same restore for the left-hand freeform neighbours, for example when the gap
                    // was closed from the right and the left chain was never re-laid.
                    if (ffThatNeedsToBeReset != null && ffThatNeedsToBeReset.Count > 0)
                    {
                        foreach (IComponent mathematicalObject in ffThatNeedsToBeReset)
                        {
                            IInterpolationFunction nfThatShouldBeReset = mathematicalObject as IInterpolationFunction;
                            if (nfThatShouldBeReset != null && nfThatShouldBeReset.ResizeMode == ResizeMode.ConditionBased)
                            {
                                nfThatShouldBeReset.ResizeMode = ResizeMode.Freeform;
                            }
                        }
                    }
                }
            }

            // Reached after all ids are processed; success is reported even if every id was
            // skipped, in which case the removal list is empty.
            result.ExecutionState = ExecutionState.Successful;
            result.ResultParameters.Add(ParameterName.RemovedSegmentsInfo, removedElementsInfo);

            return result;
        }
    }
}
