/*
 * Handles the MoveControlPoint command for a graph segment by turning a dragged control point into
 * model changes. It reads the segment id, control point index, new and previous drag positions and
 * a ControlPointAction mode from the parameter dictionary. End points are clamped to the
 * horizontal measure range and, in OverrideAll mode, checked against the vertical range. They then
 * either swap the segment's ends when they pass the opposite end, or move vertically through the
 * model's TryMoveControlPoint. Inner handles 1 and 4 change an interpolation function's bounds,
 * with neighbours resized to follow, or else recompute entry and exit velocities as slopes. Model
 * auto-updating on every component is switched off for the whole operation and restored in a
 * finally block, and the result carries the reverse move as parameters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Implementations.Presenter.Adapters;

namespace Lanrovel.Motion.Implementations.Presenter.Presenters;

public partial class ParentGraphPresenter : CorePresenter, IParentGraphPresenter, IPresenter
{
    /// <summary>
    /// One handler serves both the model/parent-graph and the transformational-graph dispatch for
    /// the same command name. The body never reads sender or context, which is what the
    /// unused-parameter suppression covers.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
    [Command("MoveControlPoint", CommandHandlerType.ModelAndParentGraph, CommandType.Change)]
    [Command("MoveControlPoint", CommandHandlerType.TransformationalGraph, CommandType.Change)]
    private ICommandResult HandleMoveControlPoint(IView sender, Dictionary<ParameterName, object?> parameters, CommandContext context)
    {
        // Every path that sets no state hands this object back unchanged. This includes the
        // missing-component case, a non-discrete adapter, a refused relocation and inner indices
        // other than 1 and 4, so callers then see whatever state a fresh CommandResult carries.
        CommandResult returnValue = new CommandResult();

        IModelFactory model = AppStateManager.GetModel<IModelFactory>();
        // The adapter is cast to the concrete GraphAdapter. Any other IGraphAdapter implementation
        // makes this cast throw InvalidCastException before the model is touched.
        GraphAdapter graph = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();
        // The ids may arrive as any convertible type. The invariant culture keeps string parsing
        // independent of the user's locale, and a missing key makes the dictionary indexer throw
        // KeyNotFoundException.
        int segmentId = Convert.ToInt32(parameters[ParameterName.SegmentId], System.Globalization.CultureInfo.InvariantCulture);
        int controlPointIndex = Convert.ToInt32(parameters[ParameterName.ControlPointIndex], System.Globalization.CultureInfo.InvariantCulture);
        // The null-forgiving operator only silences the compiler. A null entry casts to a null
        // point and fails at its first use further down.
        IPoint newMovementPosition = (IPoint)parameters[ParameterName.MovementPosition]!;
        IPoint oldMovementPosition = (IPoint)parameters[ParameterName.OldMovementPosition]!;
        // Unboxing needs the stored value to be a ControlPointAction or its underlying integral
        // type, otherwise it throws InvalidCastException.
        ControlPointAction mode = (ControlPointAction)parameters[ParameterName.ControlPointMode]!;

        // Only the CleanUpAfterUserInteraction mode marks the result as undoable. OverrideAll and
        // any other mode leave the execution pattern at its default.
        if (mode == ControlPointAction.CleanUpAfterUserInteraction)
        {
            returnValue.ExecutionPattern = ExecutionPattern.Undoable;
        }

        // Stays true unless an end point's Y lies outside the vertical range in OverrideAll mode.
        // A false value later sets IsOutOfLimits and forces MovementFailed on the vertical
        // end-point path.
        bool isCorrected = true;
        // The same segmentId serves as the model component id here and as the graphical object id
        // below. If no component has that id, the method skips straight to the final return.
        IComponent? component = model.GetComponent<IComponent>(segmentId);
        if (component != null)
        {
            // Only discrete object adapters are handled. Any other adapter kind, or none, returns
            // before the try block, so model updates are never disabled in that case.
            DiscreteObjectAdapter? segment = graph.GetGraphicalObjectAdapter<GraphicalObjectAdapter2>(segmentId) as DiscreteObjectAdapter;
            if (segment == null)
            {
                return returnValue;
            }

            try
            {
                // disable automatic updating of the model as it is the responsibility of the presenter to
                // push updates back to it - updates are enabled again in the finally block

                foreach (IComponent c in model.GetComponents<IComponent>())
                {
                    c.IsModelUpdateActive = false;
                }

                // The horizontal range bounds every end point's X. The vertical range is fetched
                // only later, and only for OverrideAll mode.
                IMeasureSystemAdapter xMeasure = graph.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.Horizontal);
                // Null when the component is not a function component. All model writes below sit
                // behind a non-null check of this variable.
                IFunctionComponent? discreteComponent = component as IFunctionComponent;

                // End points get their X clamped into [RangeMin, RangeMax] and keep their Y. For
                // example, with a range of 0 to 360, a drag to X = -15 becomes X = 0 and a drag to
                // 400 becomes 360.
                if (segment.IsStartOrEnd(controlPointIndex))
                {
                    if (newMovementPosition.X.IsLessThan(xMeasure.RangeMin))
                    {
                        newMovementPosition = new Point2D(xMeasure.RangeMin, newMovementPosition.Y);
                    }

                    if (newMovementPosition.X.IsGreaterThan(xMeasure.RangeMax))
                    {
                        newMovementPosition = new Point2D(xMeasure.RangeMax, newMovementPosition.Y);
                    }

                    // Only OverrideAll checks Y. A Y outside the vertical range is not clamped:
                    // the point is reset to the component's current end or start position, and
                    // isCorrected records the rejection.
                    if (mode == ControlPointAction.OverrideAll)
                    {
                        IMeasureSystemAdapter yMeasure = graph.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.Vertical);

                        if (newMovementPosition.Y.IsLessThan(yMeasure.RangeMin) || newMovementPosition.Y.IsGreaterThan(yMeasure.RangeMax))
                        {
                            isCorrected = false;
                            // The index is compared with the adapter's end index to pick which
                            // stored position the point falls back to.
                            if (controlPointIndex == segment.EndPointIndex)
                            {
                                newMovementPosition = discreteComponent!.EndPosition;
                            }
                            else
                            {
                                newMovementPosition = ((IComponent)discreteComponent!).Position;
                            }
                        }
                    }
                }

                // Inner handles always proceed; an end point proceeds only if the adapter accepts
                // its corrected position. The result parameters are added only inside this branch,
                // so a refused relocation returns a result without them.
                if ((segment != null && !segment.IsStartOrEnd(controlPointIndex)) ||
                        (segment.IsStartOrEnd(controlPointIndex) && segment.CanRelocateControlPointTo(controlPointIndex, newMovementPosition)))
                {
                    if (discreteComponent != null)
                    {
                        // The model segment for this component supplies the start and end X values
                        // used to pin a dragged end point horizontally.
                        ISegment myComponent = model.GetSegmentByComponentId(((IComponent)discreteComponent).ComponentId);

                        if (myComponent != null)
                        {
                            // An end point keeps the segment's own X, so only the Y value comes
                            // from the drag. Index 0 takes the segment's Position and the other
                            // end takes its EndPosition.
                            if (segment.IsStartOrEnd(controlPointIndex))
                            {
                                if (controlPointIndex == 0)
                                {
                                    newMovementPosition = new Point2D(myComponent.Position, newMovementPosition.Y);
                                }
                                else
                                {
                                    newMovementPosition = new Point2D(myComponent.EndPosition, newMovementPosition.Y);
                                }

                                // The opposite end is read from the adapter's current control
                                // points so the code can detect a drag past it.
                                int oppositeIndex = segment.OppositeEnd(controlPointIndex);
                                IPoint oppositePoint = segment.ControlPoints[oppositeIndex];

                                // A crossing means a start point now lies right of the end point,
                                // or an end point now lies left of the start point. Both cases
                                // reverse the segment instead of moving a single point.
                                if ((newMovementPosition.X.IsGreaterThan(oppositePoint.X) && controlPointIndex == 0) ||
                                        (newMovementPosition.X.IsLessThan(oppositePoint.X) && controlPointIndex == segment.EndPositionIndex))
                                {
                                    IPoint startPosition;
                                    IPoint endPosition;

                                    // The ends are swapped. Dragging the start past the end makes
                                    // the old end the new start and the dragged point the new end,
                                    // and dragging the end past the start mirrors this.
                                    if (controlPointIndex == 0)
                                    {
                                        startPosition = discreteComponent.EndPosition;
                                        endPosition = newMovementPosition;
                                    }
                                    else
                                    {
                                        startPosition = newMovementPosition;
                                        endPosition = ((IComponent)discreteComponent).Position;
                                    }

                                    // SetPosition is called only when at least one of the four
                                    // coordinates differs under IsEqualTo. An unchanged result
                                    // therefore causes no model write.
                                    if (!((IComponent)discreteComponent).Position.X.IsEqualTo(startPosition.X) ||
                                            !((IComponent)discreteComponent).Position.Y.IsEqualTo(startPosition.Y) ||
                                            !discreteComponent.EndPosition.X.IsEqualTo(endPosition.X) ||
                                            !discreteComponent.EndPosition.Y.IsEqualTo(endPosition.Y))
                                    {
                                        discreteComponent.SetPosition(startPosition, endPosition);
                                    }

                                    // After the swap the dragged point sits at the opposite index,
                                    // so in clean-up mode the selection follows it there. Every
                                    // other mode clears the selection with -1.
                                    if (mode == ControlPointAction.CleanUpAfterUserInteraction)
                                    {
                                        segment.SelectedControlPointIndex = segment.OppositeEnd(controlPointIndex);
                                    }
                                    else
                                    {
                                        segment.SelectedControlPointIndex = -1;
                                    }

                                    // Reported as success whether or not SetPosition was actually
                                    // needed.
                                    returnValue.ExecutionState = ExecutionState.Succeeded;
                                }
                                else
                                {
                                    // End-point moves that do not cross are purely vertical. The
                                    // delta is the new Y minus the current Y of that end; for
                                    // example, a start Y of 10 dragged to 25 gives a delta of 15.
                                    INumber movementDelta;
                                    int directionComponentId = 0;
                                    // The segment adapter of this component provides the
                                    // neighbours, and their order decides which adjacent
                                    // component, if any, the model moves along with this point.
                                    ISegmentAdapter segmentAdapter = graph.GetSegmentAdapter(graph.GetSegmentIdByComponentId(((IComponent)discreteComponent).ComponentId));

                                    if (controlPointIndex == 0)
                                    {
                                        movementDelta = newMovementPosition.Y.Sub(((IComponent)discreteComponent).Position.Y);

                                        // The left neighbour counts only when its Index is
                                        // smaller, meaning it lies before this segment; otherwise
                                        // directionComponentId stays 0. The ! cast expects the
                                        // neighbour's component to be a function component.
                                        if (segmentAdapter.LeftSegmentAdapter != null && segmentAdapter.LeftSegmentAdapter.Index < segmentAdapter.Index)
                                        {
                                            directionComponentId = ((IComponent)(model.GetComponentBySegementId(segmentAdapter.LeftSegmentAdapter.SegmentId) as IFunctionComponent)!).ComponentId;
                                        }
                                    }
                                    else
                                    {
                                        movementDelta = newMovementPosition.Y.Sub(discreteComponent.EndPosition.Y);

                                        // Mirrors the start-point case: a right neighbour with a
                                        // larger Index supplies the component that shares this end
                                        // point.
                                        if (segmentAdapter.RightSegmentAdapter != null && segmentAdapter.RightSegmentAdapter.Index > segmentAdapter.Index)
                                        {
                                            directionComponentId = ((IComponent)(model.GetComponentBySegementId(segmentAdapter.RightSegmentAdapter.SegmentId) as IFunctionComponent)!).ComponentId;
                                        }
                                    }

                                    // IsOutOfLimits reports that the Y value was outside the
                                    // vertical range, independent of the move result.
                                    returnValue.IsOutOfLimits = isCorrected == false;
                                    // The && short-circuits, so TryMoveControlPoint is never
                                    // called when the Y was out of range. Otherwise the model
                                    // call's boolean result decides between Succeeded and
                                    // MovementFailed.
                                    returnValue.ExecutionState = isCorrected &&
                                            model.TryMoveControlPoint(((IComponent)discreteComponent).ComponentId, controlPointIndex, directionComponentId, movementDelta, PresenterSession.NumberSet) ?
                                            ExecutionState.Succeeded : ExecutionState.MovementFailed;

                                    // OverrideAll clears the selection on this path. Clean-up mode
                                    // leaves the selection as it is.
                                    if (mode == ControlPointAction.OverrideAll)
                                    {
                                        segment!.SelectedControlPointIndex = -1;
                                    }
                                }
                            }
                            else
                            {
                                // middle control point has been displaced
                                IScaledFunction? polynomialComponent = discreteComponent as IScaledFunction;

                                // Index 1 is the handle next to the start, and index 4, handled
                                // below, is the handle next to the end. Other inner indices change
                                // nothing in the model but still receive result parameters.
                                if (controlPointIndex == 1)
                                {
                                    // left control point has been displaced

                                    segment.OverrideWithUserControlPoint = newMovementPosition;

                                    // Interpolation functions are reshaped through their bounds.
                                    // Any other function type falls through to the velocity branch
                                    // further down.
                                    IInterpolationFunction? scaledComponent = discreteComponent as IInterpolationFunction;

                                    if (scaledComponent != null)
                                    {
                                        // In horizontal resize mode the whole component slides
                                        // vertically instead of having its bound rewritten.
                                        if (scaledComponent.ResizeMode == ResizeMode.Horizontal)
                                        {
                                            // The slide distance is the dragged Y minus the upper
                                            // bound. For example, an UpperBound of 50 dragged to
                                            // 30 gives a delta of -20 and Direction.Negative.
                                            INumber delta = newMovementPosition.Y.Sub(scaledComponent.UpperBound);
                                            // A delta of exactly zero also keeps Negative, because
                                            // only a positive delta switches the direction to
                                            // Positive.
                                            Direction modelMoveMode = Direction.Negative;
                                            if (delta.IsGreaterThan(0))
                                            {
                                                modelMoveMode = Direction.Positive;
                                            }

                                            // Only this component's id is passed, together with
                                            // its own number factory and the sign-derived
                                            // direction. The outcome of the slide does not
                                            // influence the ExecutionState set below.
                                            model.TrySlideModelComponents(
                                                new int[1] { ((IComponent)scaledComponent).ComponentId },
                                                delta,
                                                SlideMode.Vertical,
                                                ((IFunctionComponent)scaledComponent).NumberFactory,
                                                modelMoveMode);
                                        }
                                        else
                                        {
                                            bool isRejected = false;
                                            // The previous upper bound is kept so a neighbour's
                                            // refusal can undo the change. The new bound is
                                            // applied before the neighbour checks, which read this
                                            // component's Position and EndPosition.
                                            INumber discardedBound = scaledComponent.UpperBound;
                                            scaledComponent.UpperBound = newMovementPosition.Y;

                                            // This segment adapter is used only to find the
                                            // neighbours of the interpolation component.
                                            ISegmentAdapter segment2 = graph.GetSegmentAdapter(graph.GetSegmentIdByComponentId(((IComponent)scaledComponent).ComponentId));
                                            IFunctionComponent? leftFunction = null;
                                            // These record the left neighbour and its old end so
                                            // that a rejection on the right side can put the left
                                            // neighbour back.
                                            IPoint? leftOldEnd = null;

                                            // check whether moving the bound is OK with respect to resizing of adjacent components
                                            if (segment2.LeftSegmentAdapter != null && segment2.Index > segment2.LeftSegmentAdapter.Index)
                                            {
                                                // Only a left neighbour with a smaller Index whose
                                                // component is a function component is aligned.
                                                if (model.GetComponentBySegementId(segment2.LeftSegmentAdapter.SegmentId) is IFunctionComponent myFunction)
                                                {
                                                    // testY is the gap between this component's start Y
                                                    // and the left neighbour's end Y, and zero means
                                                    // they already meet. For example, a start Y of 40
                                                    // and a neighbour end Y of 35 give 5, so the
                                                    // neighbour's end is moved onto this start.
                                                    INumber testY = ((IComponent)scaledComponent).Position.Y.Sub(myFunction.EndPosition.Y);
                                                    IPoint oldPosition = myFunction.EndPosition;
                                                    leftFunction = myFunction;
                                                    leftOldEnd = oldPosition;

                                                    // An unchanged Y after SetPosition is taken as the
                                                    // neighbour refusing the resize, which is why the
                                                    // old end is captured first.
                                                    if (!testY.IsEqualTo(0))
                                                    {
                                                        myFunction.SetPosition(((IComponent)myFunction).Position, ((IComponent)scaledComponent).Position);

                                                        // check whether the adjacent segment has been resized as desired
                                                        if (myFunction.EndPosition.Y.IsEqualTo(oldPosition.Y))
                                                        {
                                                            // if the adjacent segment could not be resized, then enforce rejection of this operation
                                                            isRejected = true;
                                                        }
                                                    }
                                                }
                                            }

                                            // check whether moving the bound is OK with respect to resizing of adjacent components
                                            if (!isRejected && segment2.RightSegmentAdapter != null && segment2.Index < segment2.RightSegmentAdapter.Index)
                                            {
                                                // The right neighbour is considered only when the
                                                // left side has not already rejected. Its start is
                                                // moved onto this component's end when their Y
                                                // values differ.
                                                if (model.GetComponentBySegementId(segment2.RightSegmentAdapter.SegmentId) is IFunctionComponent myFunction)
                                                {
                                                    INumber testY = ((IFunctionComponent)scaledComponent).EndPosition.Y.Sub(((IComponent)myFunction).Position.Y);
                                                    IPoint oldPosition = ((IComponent)myFunction).Position;

                                                    // With no gap, the right neighbour is left alone and
                                                    // cannot cause a rejection.
                                                    if (!testY.IsEqualTo(0))
                                                    {
                                                        myFunction.SetPosition(((IFunctionComponent)scaledComponent).EndPosition, myFunction.EndPosition);

                                                        // check whether the adjacent segment has been resized as desired
                                                        if (((IComponent)myFunction).Position.Y.IsEqualTo(oldPosition.Y))
                                                        {
                                                            // if the adjacent segment could not be resized, then enforce rejection of this operation
                                                            isRejected = true;
                                                        }
                                                    }
                                                }
                                            }

                                            // A rejection restores the bound and the end position
                                            // of a left neighbour already resized in this pass.
                                            if (isRejected)
                                            {
                                                // recover from rejection
                                                scaledComponent.UpperBound = discardedBound;
                                                // The left end is written back only if it actually
                                                // changed, comparing X and Y with IsEqualTo. A left
                                                // neighbour that was never resized gets no extra
                                                // SetPosition call.
                                                if (leftFunction != null && leftOldEnd != null &&
                                                        (!leftFunction.EndPosition.X.IsEqualTo(leftOldEnd.X) || !leftFunction.EndPosition.Y.IsEqualTo(leftOldEnd.Y)))
                                                {
                                                    leftFunction.SetPosition(((IComponent)leftFunction).Position, leftOldEnd);
                                                }
                                            }
                                        }

                                        // OverrideAll clears the selection and has the adapter
                                        // rebuild its control points, passing the string-table
                                        // text with id 9027.
                                        if (mode == ControlPointAction.OverrideAll)
                                        {
                                            segment!.SelectedControlPointIndex = -1;
                                            segment.UpdateControlPoints(StringTable.GetString(9027));
                                        }

                                        // Succeeded is set for interpolation functions even when
                                        // the bound change was rejected and rolled back.
                                        returnValue.ExecutionState = ExecutionState.Succeeded;
                                    }
                                    else
                                    {
                                        // Non-interpolation functions use the handle direction as
                                        // an entry slope. This applies only when the component
                                        // exposes a velocity start condition that is marked
                                        // adjustable.
                                        IVelocityStartFunction? maybeVelocityEntryCondition = discreteComponent as IVelocityStartFunction;

                                        // check whether the component allows adjustment of its entry condition
                                        if (maybeVelocityEntryCondition != null && maybeVelocityEntryCondition.IsVelocityStartConditionAdjustable)
                                        {
                                            // The run is measured horizontally from the
                                            // component's start to the handle.
                                            INumber deltaPosX = newMovementPosition.X.Sub(((IComponent)discreteComponent).Position.X);
                                            // A run no larger than the tolerance offset is
                                            // skipped, which avoids a division by zero or a
                                            // near-vertical slope and leaves the velocity
                                            // unchanged.
                                            if (MathHelper.Abs(deltaPosX).IsGreaterThan(PresenterSession.NumberSet.ToleranceOffsetValue))
                                            {
                                                // The slope is rise over run from the start to the
                                                // handle. For example, a start of (0, 0) and a
                                                // handle at (2, 4) give 4 / 2 = 2.
                                                INumber entryVelocity = newMovementPosition.Y.Sub(((IComponent)discreteComponent).Position.Y).Div(deltaPosX);
                                                if (polynomialComponent != null)
                                                {
                                                    // For scaled functions, the raw slope is passed
                                                    // through Scale(1, …) before it is stored.
                                                    entryVelocity = polynomialComponent.Scale(1, entryVelocity);
                                                }

                                                // The setter runs only when != reports a difference
                                                // from the current value.
                                                if (maybeVelocityEntryCondition.VelocityStartCondition != entryVelocity)
                                                {
                                                    maybeVelocityEntryCondition.VelocityStartCondition = entryVelocity;
                                                }
                                            }

                                            // Deselecting and rebuilding happen even when the run
                                            // was too small and no velocity was written.
                                            if (mode == ControlPointAction.OverrideAll)
                                            {
                                                segment!.SelectedControlPointIndex = -1;
                                                segment.UpdateControlPoints(StringTable.GetString(9027));
                                            }

                                            returnValue.ExecutionState = ExecutionState.Succeeded;
                                        }

                                        // Second-order polynomials let this same start-side handle
                                        // also set the exit slope, from the handle to the end
                                        // point. For example, a handle at (2, 4) and an end at
                                        // (10, 4) give (4 - 4) / (10 - 2) = 0.
                                        if (discreteComponent is IPolynomial2Function)
                                        {
                                            IVelocityEndFunction? maybeVelocityExitCondition = discreteComponent as IVelocityEndFunction;

                                            // check whether the component has an exit condition which is adjustable
                                            if (maybeVelocityExitCondition != null && maybeVelocityExitCondition.IsVelocityEndConditionAdjustable)
                                            {
                                                // Here the run is the end X minus the handle X, so a
                                                // handle left of the end gives a positive run.
                                                INumber deltaPosX = discreteComponent.EndPosition.X.Sub(newMovementPosition.X);
                                                if (MathHelper.Abs(deltaPosX).IsGreaterThan(PresenterSession.NumberSet.ToleranceOffsetValue))
                                                {
                                                    // Rise over run toward the end point, scaled and
                                                    // compared in the same way as the entry slope.
                                                    INumber exitVelocity = discreteComponent.EndPosition.Y.Sub(newMovementPosition.Y).Div(deltaPosX);
                                                    if (polynomialComponent != null)
                                                    {
                                                        exitVelocity = polynomialComponent.Scale(1, exitVelocity);
                                                    }

                                                    if (maybeVelocityExitCondition.VelocityEndCondition != exitVelocity)
                                                    {
                                                        maybeVelocityExitCondition.VelocityEndCondition = exitVelocity;
                                                    }
                                                }

                                                if (mode == ControlPointAction.OverrideAll)
                                                {
                                                    segment!.SelectedControlPointIndex = -1;
                                                    segment.UpdateControlPoints(StringTable.GetString(9027));
                                                }

                                                returnValue.ExecutionState = ExecutionState.Succeeded;
                                            }
                                        }
                                    }
                                }

                                // This is a separate if rather than an else-if, but indices 1 and
                                // 4 cannot both match. Index 4 mirrors index 1, using LowerBound
                                // and the exit condition.
                                if (controlPointIndex == 4)
                                {
                                    // right control point has been displaced

                                    segment.OverrideWithUserControlPoint = newMovementPosition;

                                    // Interpolation functions again go through their bounds; other
                                    // function types only adjust their exit velocity.
                                    IInterpolationFunction? scaledComponent = discreteComponent as IInterpolationFunction;

                                    if (scaledComponent != null)
                                    {
                                        if (scaledComponent.ResizeMode == ResizeMode.Horizontal)
                                        {
                                            // The slide distance is measured against LowerBound
                                            // here. For example, a LowerBound of 10 dragged to 18
                                            // slides the component by 8 in Direction.Positive.
                                            INumber delta = newMovementPosition.Y.Sub(scaledComponent.LowerBound);
                                            Direction modelMoveMode = Direction.Negative;
                                            if (delta.IsGreaterThan(0))
                                            {
                                                modelMoveMode = Direction.Positive;
                                            }

                                            model.TrySlideModelComponents(
                                                new int[1] { ((IComponent)scaledComponent).ComponentId },
                                                delta,
                                                SlideMode.Vertical,
                                                ((IFunctionComponent)scaledComponent).NumberFactory,
                                                modelMoveMode);
                                        }
                                        else
                                        {
                                            // check whether the adjacent segment should be resized as well

                                            bool isRejected = false;
                                            // The lower bound is saved and replaced before the
                                            // same neighbour alignment checks that index 1
                                            // performs.
                                            INumber discardedBound = scaledComponent.LowerBound;
                                            scaledComponent.LowerBound = newMovementPosition.Y;

                                            ISegmentAdapter segment2 = graph.GetSegmentAdapter(graph.GetSegmentIdByComponentId(((IComponent)scaledComponent).ComponentId));

                                            // check whether moving the bound is OK with respect to resizing of adjacent components
                                            if (segment2.LeftSegmentAdapter != null && segment2.Index > segment2.LeftSegmentAdapter.Index)
                                            {
                                                // Left neighbour: its end is moved onto this
                                                // component's start when their Y values differ, and
                                                // an unchanged Y after SetPosition counts as a
                                                // refusal.
                                                if (model.GetComponentBySegementId(segment2.LeftSegmentAdapter.SegmentId) is IFunctionComponent myFunction)
                                                {
                                                    INumber testY = ((IComponent)scaledComponent).Position.Y.Sub(myFunction.EndPosition.Y);
                                                    IPoint oldPosition = myFunction.EndPosition;

                                                    if (!testY.IsEqualTo(0))
                                                    {
                                                        myFunction.SetPosition(((IComponent)myFunction).Position, ((IComponent)scaledComponent).Position);

                                                        // check whether the adjacent segment has been resized as desired
                                                        if (myFunction.EndPosition.Y.IsEqualTo(oldPosition.Y))
                                                        {
                                                            // if the adjacent segment could not be resized, then enforce rejection of this operation
                                                            isRejected = true;
                                                        }
                                                    }
                                                }
                                            }

                                            // check whether moving the bound is OK with respect to resizing of adjacent components
                                            if (!isRejected && segment2.RightSegmentAdapter != null && segment2.Index < segment2.RightSegmentAdapter.Index)
                                            {
                                                // Right neighbour: its start is moved onto this
                                                // component's end, and it is only reached when the
                                                // left side did not reject.
                                                if (model.GetComponentBySegementId(segment2.RightSegmentAdapter.SegmentId) is IFunctionComponent function)
                                                {
                                                    INumber testY = ((IFunctionComponent)scaledComponent).EndPosition.Y.Sub(((IComponent)function).Position.Y);
                                                    IPoint oldPosition = ((IComponent)function).Position;

                                                    if (!testY.IsEqualTo(0))
                                                    {
                                                        function.SetPosition(((IFunctionComponent)scaledComponent).EndPosition, function.EndPosition);

                                                        // check whether the adjacent segment has been resized as desired
                                                        if (((IComponent)function).Position.Y.IsEqualTo(oldPosition.Y))
                                                        {
                                                            // if the adjacent segment could not be resized, then enforce rejection of this operation
                                                            isRejected = true;
                                                        }
                                                    }
                                                }
                                            }

                                            if (isRejected)
                                            {
                                                // recover from rejection
                                                scaledComponent.LowerBound = discardedBound;
                                            }
                                        }

                                        // As with index 1, OverrideAll deselects and rebuilds the
                                        // control points after the bound handling.
                                        if (mode == ControlPointAction.OverrideAll)
                                        {
                                            segment!.SelectedControlPointIndex = -1;
                                            segment.UpdateControlPoints(StringTable.GetString(9027));
                                        }

                                        // Succeeded is set whether or not the lower bound change
                                        // was kept.
                                        returnValue.ExecutionState = ExecutionState.Succeeded;
                                    }
                                    else
                                    {
                                        // From the end-side handle only the exit condition is
                                        // adjusted; the entry condition is never touched here.
                                        IVelocityEndFunction? maybeVelocityExitCondition = discreteComponent as IVelocityEndFunction;

                                        // check whether the component has an exit condition which is adjustable
                                        if (maybeVelocityExitCondition != null && maybeVelocityExitCondition.IsVelocityEndConditionAdjustable)
                                        {
                                            // The run is the end X minus the handle X. A run
                                            // within tolerance leaves the exit velocity as it was.
                                            INumber deltaPosX = discreteComponent.EndPosition.X.Sub(newMovementPosition.X);
                                            if (MathHelper.Abs(deltaPosX).IsGreaterThan(PresenterSession.NumberSet.ToleranceOffsetValue))
                                            {
                                                // For example, an end at (10, 4) and a handle at (8,
                                                // 0) give (4 - 0) / (10 - 8) = 2, which scaled
                                                // functions then pass through Scale(1, …).
                                                INumber exitVelocity = discreteComponent.EndPosition.Y.Sub(newMovementPosition.Y).Div(deltaPosX);
                                                if (polynomialComponent != null)
                                                {
                                                    exitVelocity = polynomialComponent.Scale(1, exitVelocity);
                                                }

                                                if (maybeVelocityExitCondition.VelocityEndCondition != exitVelocity)
                                                {
                                                    maybeVelocityExitCondition.VelocityEndCondition = exitVelocity;
                                                }
                                            }

                                            // Deselecting and rebuilding happen even if the run
                                            // was too small and no velocity changed.
                                            if (mode == ControlPointAction.OverrideAll)
                                            {
                                                segment!.SelectedControlPointIndex = -1;
                                                segment.UpdateControlPoints(StringTable.GetString(9027));
                                            }

                                            returnValue.ExecutionState = ExecutionState.Succeeded;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // These parameters describe the reverse move. The positions are swapped and
                    // the mode is fixed to OverrideAll, so running them as a new MoveControlPoint
                    // command sends the point back.
                    returnValue.ResultParameters.Add(ParameterName.SegmentId, segmentId);
                    returnValue.ResultParameters.Add(ParameterName.ControlPointIndex, controlPointIndex);
                    returnValue.ResultParameters.Add(ParameterName.MovementPosition, oldMovementPosition);
                    // This stores the corrected value, which may have been clamped, pinned to the
                    // segment's X or reset, and is not necessarily the position the caller sent.
                    returnValue.ResultParameters.Add(ParameterName.OldMovementPosition, newMovementPosition);
                    returnValue.ResultParameters.Add(ParameterName.ControlPointMode, ControlPointAction.OverrideAll);
                }
            }
            finally
            {
                // enable automatic updating of the model for when it is changed from outside the views

                foreach (IComponent c in model.GetComponents<IComponent>())
                {
                    // Updates are re-enabled on every component in the model's current list,
                    // including when the body throws.
                    c.IsModelUpdateActive = true;
                }

                // The user override point set for handles 1 and 4 is cleared here. The segment is
                // non-null at this point because the null case returned before the try block.
                segment!.OverrideWithUserControlPoint = null;
            }
        }

        // Reached after the try block and also when no component matched segmentId; in the latter
        // case the result has no parameters and its default state.
        return returnValue;
    }
}
