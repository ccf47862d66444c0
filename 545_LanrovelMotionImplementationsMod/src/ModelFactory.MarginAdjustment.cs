/*
 * Keeps neighbouring motion segments consistent when a function component or a segment reports a
 * property change. Boundary-condition changes walk margin indices from a start value up to 2,
 * copying start-side values of the changed function onto its left neighbour, while position
 * changes go to other propagation methods. AdjustLeftMargin and AdjustRightMargin move a
 * neighbour's touching point so the Y values meet; while margin synchronization is active they
 * zero the neighbour's adjustable boundary conditions and disable its bounds checking around the
 * move, then restore both. SegmentSelection is shared state: synchronizing writes sit between
 * Assign/TrySetIndex and Reset, and the code skips work when Matches or HasIndex reports a marked
 * component.
 */
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
using System;
using System.Linq;

namespace Lanrovel.Motion.Implementations.Model
{
    using System.ComponentModel;

    using Lanrovel.Motion.Contracts;

    /// <summary>
    /// Implementation of <see cref="IModelFactory"/>.
    /// </summary>
    public partial class ModelFactory : IModelFactory
    {
        /// <summary>
        /// Handles PropertyChanged from function components and dispatches on the property name;
        /// senders that are not FunctionComponent are ignored.
        /// </summary>
        private void OnFunctionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var scaledFunctionsHeightScale = sender as FunctionComponent;
            if (scaledFunctionsHeightScale == null)
            {
                return;
            }

            // With exactly one IModelFunction component in the model and a sender that is
            // IPolynomial2Function, the change is not propagated at all.
            if (GetComponents<IModelFunction>().Count() == 1 && scaledFunctionsHeightScale is IPolynomial2Function)
            {
                return;
            }

            // When the sender and property name are the pair marked by SegmentSelection.Assign
            // during a synchronizing write in SynchronizeMarginState, the handler returns here, so
            // that write is not synchronized a second time.
            if (SegmentSelection.Instance.Matches(scaledFunctionsHeightScale, e.PropertyName))
            {
                return;
            }

            // All returns true for an empty sequence, so with no IModelFunction components the
            // flag is true; otherwise every component must pass IsPolynomial2.
            var isGlobalPermissionAllowed = GetComponents<IModelFunction>().ToArray().All(DelegateCache.Instance.IsPolynomial2);
            // Sets the first margin index the loops below start from. The loops always stop at 2.
            // A property name not listed here keeps 0.
            byte firstMarginValue = 0;
            // Worked values: VelocityStartCondition gives 0 and the loop visits indices 0, 1, 2;
            // VelocityEndCondition gives 1 and visits 1, 2; any acceleration or plain jerk
            // condition gives 2 and visits only 2.
            if (e.PropertyName == ConstantNames.PropertyNameOfVelocityStartCondition || e.PropertyName == ConstantNames.PropertyNameOfVelocityStartCondition1)
            {
                firstMarginValue = 0;
            }
            else if (e.PropertyName == ConstantNames.PropertyNameOfVelocityEndCondition || e.PropertyName == ConstantNames.PropertyNameOfVelocityEndCondition1)
            {
                firstMarginValue = 1;
            }
            else if (e.PropertyName == ConstantNames.PropertyNameOfAccelerationStartCondition || e.PropertyName == ConstantNames.PropertyNameOfJerkStartCondition)
            {
                firstMarginValue = 2;
            }
            else if (e.PropertyName == ConstantNames.PropertyNameOfAccelerationEndCondition || e.PropertyName == ConstantNames.PropertyNameOfJerkEndCondition)
            {
                firstMarginValue = 2;
            }

            // The first two groups differ only in the call order inside the loop;
            // JerkEndCondition1 and JerkStartCondition1 skip the margin loop entirely.
            switch (e.PropertyName)
            {
                case ConstantNames.PropertyNameOfVelocityEndCondition:
                case ConstantNames.PropertyNameOfVelocityStartCondition:
                case ConstantNames.PropertyNameOfAccelerationEndCondition:
                case ConstantNames.PropertyNameOfAccelerationStartCondition:
                    // The byte counter never exceeds 3, so it cannot wrap; each index is handled
                    // fully before the next one starts.
                    for (var marginValueIndex = firstMarginValue; marginValueIndex <= 2; marginValueIndex++)
                    {
                        SynchronizeMarginState(scaledFunctionsHeightScale, marginValueIndex);
                        SynchronizeMarginToNeighbour(scaledFunctionsHeightScale, marginValueIndex);
                    }

                    // The sender's ComponentId is marked in SegmentSelection only after the loop,
                    // and only when every function passed IsPolynomial2.
                    if (isGlobalPermissionAllowed)
                    {
                        SegmentSelection.Instance.TrySetIndex(scaledFunctionsHeightScale.ComponentId);
                    }
                    break;
                case ConstantNames.PropertyNameOfVelocityEndCondition1:
                case ConstantNames.PropertyNameOfVelocityStartCondition1:
                case ConstantNames.PropertyNameOfJerkEndCondition:
                case ConstantNames.PropertyNameOfJerkStartCondition:
                    // Same index range as the group above, but the neighbour call runs before
                    // SynchronizeMarginState for each index; keep this order separate from the
                    // other group when editing.
                    for (var marginValueIndex = firstMarginValue; marginValueIndex <= 2; marginValueIndex++)
                    {
                        SynchronizeMarginToNeighbour(scaledFunctionsHeightScale, marginValueIndex);
                        SynchronizeMarginState(scaledFunctionsHeightScale, marginValueIndex);
                    }

                    if (isGlobalPermissionAllowed)
                    {
                        SegmentSelection.Instance.TrySetIndex(scaledFunctionsHeightScale.ComponentId);
                    }
                    break;
                case ConstantNames.PropertyNameOfJerkEndCondition1:
                case ConstantNames.PropertyNameOfJerkStartCondition1:
                    // firstMarginValue is not used on this path; these two properties only trigger
                    // range-limit propagation.
                    this.PropagateRangeLimits(scaledFunctionsHeightScale);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handles PropertyChanged from segments: start-position changes update segment positions,
        /// end-position changes propagate margin synchronization, and position or on-axis changes
        /// propagate only for a Cam traverse.
        /// </summary>
        private void OnSegmentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var segmentDefinitionPoint = sender as ISegment;
            if (segmentDefinitionPoint == null)
            {
                return;
            }

            // The component lookup runs before the switch, so even the StartPosition case, which
            // only uses the segment, is skipped when no FunctionComponent belongs to the segment.
            var segmentComponentFunction = GetComponentBySegementId(segmentDefinitionPoint.SegmentId) as FunctionComponent;
            if (segmentComponentFunction == null)
            {
                return;
            }
            switch (e.PropertyName)
            {
                case ConstantNames.PropertyNameOfStartPosition:
                    this.UpdateSegmentPositions(segmentDefinitionPoint);
                    break;
                case ConstantNames.PropertyNameOfEndPosition:
                    this.PropagateMarginSynchronization(segmentComponentFunction);
                    break;
                case ConstantNames.PropertyNameOfPosition:
                case ConstantNames.PropertyNameOfSegmentPositionOnAxis:
                    // Position and SegmentPositionOnAxis changes are propagated only when the
                    // Width measure system's traverse type is Cam; in every other traverse type
                    // they are ignored.
                    if ((GetAppliedMeasureSystem(AppliedMeasureSystemKind.Width) as MeasureSystem).TraverseType == TraverseType.Cam)
                    {
                        this.PropagateMarginSynchronization(segmentComponentFunction);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Moves the left neighbour's end point so its Y matches this function's start Y; nothing
        /// happens without a segment, a left segment or a FunctionComponent for it.
        /// </summary>
        private void AdjustLeftMargin(FunctionComponent functionScale)
        {
            var functionScaleSegment = GetSegmentByComponentId(functionScale.ComponentId);
            if (functionScaleSegment == null) return;

            if (functionScaleSegment.LeftSegment == null) return;

            var leftSegment = GetComponentBySegementId(functionScaleSegment.LeftSegment.SegmentId) as FunctionComponent;

            if (leftSegment == null) return;

            // These locals hold the left neighbour's saved end conditions, whatever their names
            // say: velocity in functionScaleMarginValueMax, acceleration in
            // rightSegmentMarginValueMax, jerk in rightSegmentMarginValueMin. They stay null
            // unless synchronization is active and the value is adjustable, and are written back
            // under the same two conditions.
            INumber rightSegmentMarginValueMin = null;
            INumber functionScaleMarginValueMax = null;
            INumber rightSegmentMarginValueMax = null;
            IAccelerationConditions2 functionScaleAccelerationParabolicCommandable = leftSegment as IAccelerationConditions2;
            IEndCondition functionScaleVelocityParabolicCommandable = leftSegment as IEndCondition;
            IConditionAdjustability functionScaleJerkParabolicCommandable = leftSegment as IConditionAdjustability;
            // Each adjustable end condition is saved first and then set to zero with bounds
            // checking off, so the position change below runs against zeroed end conditions.
            if (this.IsMarginSynchronizationActive)
            {
                if (functionScaleVelocityParabolicCommandable != null && functionScaleVelocityParabolicCommandable.IsVelocityEndConditionAdjustable)
                {
                    functionScaleMarginValueMax = functionScaleVelocityParabolicCommandable.VelocityEndCondition;
                }

                if (functionScaleAccelerationParabolicCommandable != null && functionScaleAccelerationParabolicCommandable.IsAccelerationEndConditionAdjustable)
                {
                    rightSegmentMarginValueMax = functionScaleAccelerationParabolicCommandable.AccelerationEndCondition;
                }

                if (functionScaleJerkParabolicCommandable != null && functionScaleJerkParabolicCommandable.IsJerkEndConditionAdjustable)
                {
                    rightSegmentMarginValueMin = functionScaleJerkParabolicCommandable.JerkEndCondition;
                }
                ((IModelFunction)leftSegment).IsBoundsCheckingActive = false;

                // One zero INumber from the neighbour's own NumberFactory is assigned to all three
                // adjustable end conditions.
                var num = leftSegment.NumberFactory.CreateNumber(0);

                if (functionScaleVelocityParabolicCommandable != null && functionScaleVelocityParabolicCommandable.IsVelocityEndConditionAdjustable)
                {
                    functionScaleVelocityParabolicCommandable.VelocityEndCondition = num;
                }

                if (functionScaleAccelerationParabolicCommandable != null && functionScaleAccelerationParabolicCommandable.IsAccelerationEndConditionAdjustable)
                {
                    functionScaleAccelerationParabolicCommandable.AccelerationEndCondition = num;
                }

                if (functionScaleJerkParabolicCommandable != null && functionScaleJerkParabolicCommandable.IsJerkEndConditionAdjustable)
                {
                    functionScaleJerkParabolicCommandable.JerkEndCondition = num;
                }
            }
            // Both Y values are rounded before comparing, so differences lost in rounding cause no
            // move; the move also requires this segment's index to be greater than the left
            // segment's index.
            var num2 = MathHelper.Round(leftSegment.EndPosition.Y);
            var value = MathHelper.Round(((IModelFunction)functionScale).Position.Y);
            if (!num2.IsEqualTo(value) && functionScaleSegment.Index > functionScaleSegment.LeftSegment.Index)
            {
                // A plain neighbour keeps its start point and only its end Y moves; an
                // interpolation neighbour is shifted as a whole. Example: start Y 2, end Y 5, this
                // start Y 7 gives a delta of 2, so the start becomes 4 and the end 7.
                if (!(leftSegment is IInterpolationFunction))
                {
                    leftSegment.SetPosition(((IModelFunction)leftSegment).Position, new ExtremumPoint2(leftSegment.EndPosition.X, ((IModelFunction)functionScale).Position.Y));
                }
                else
                {
                    var value3 = ((IModelFunction)functionScale).Position.Y.Sub(leftSegment.EndPosition.Y);
                    leftSegment.SetPosition(new ExtremumPoint2(((IModelFunction)leftSegment).Position.X, ((IModelFunction)leftSegment).Position.Y.Add(value3)), new ExtremumPoint2(leftSegment.EndPosition.X, ((IModelFunction)functionScale).Position.Y));
                }
            }

            // Bounds checking is turned back on before the saved end conditions are written back.
            if (this.IsMarginSynchronizationActive)
            {
                ((IModelFunction)leftSegment).IsBoundsCheckingActive = true;
                if (functionScaleVelocityParabolicCommandable != null && functionScaleVelocityParabolicCommandable.IsVelocityEndConditionAdjustable)
                {
                    functionScaleVelocityParabolicCommandable.VelocityEndCondition = functionScaleMarginValueMax;
                }

                if (functionScaleAccelerationParabolicCommandable != null && functionScaleAccelerationParabolicCommandable.IsAccelerationEndConditionAdjustable)
                {
                    functionScaleAccelerationParabolicCommandable.AccelerationEndCondition = rightSegmentMarginValueMax;
                }

                if (functionScaleJerkParabolicCommandable != null && functionScaleJerkParabolicCommandable.IsJerkEndConditionAdjustable)
                {
                    functionScaleJerkParabolicCommandable.JerkEndCondition = rightSegmentMarginValueMin;
                }
            }
        }

        /// <summary>
        /// Mirror of AdjustLeftMargin for the right neighbour: moves its start point so its Y
        /// matches this function's end Y.
        /// </summary>
        private void AdjustRightMargin(FunctionComponent functionScale)
        {
            var functionScaleSegment = GetSegmentByComponentId(functionScale.ComponentId);
            if (functionScaleSegment == null) return;

            if (functionScaleSegment.RightSegment == null) return;

            // A right neighbour whose Index is 0 is left unchanged.
            if (functionScaleSegment.RightSegment.Index == 0) return;

            var rightSegment = GetComponentBySegementId(functionScaleSegment.RightSegment.SegmentId) as FunctionComponent;

            if (rightSegment == null) return;

            INumber functionScaleMarginValueMin = null;
            INumber rightSegmentMarginValueMax = null;
            INumber rightSegmentMarginValueMin = null;
            // Acceleration is read through the concrete AccelerationStartConditionFunction class,
            // velocity and jerk through interfaces; velocity is saved in
            // functionScaleMarginValueMin, acceleration in rightSegmentMarginValueMax, jerk in
            // rightSegmentMarginValueMin.
            AccelerationStartConditionFunction rightSegmentAccelerationParabolicCommandable = rightSegment as AccelerationStartConditionFunction;
            IAccelerationConditions rightSegmentVelocityParabolicCommandable = rightSegment as IAccelerationConditions;
            IDegreeBounds rightSegmentJerkParabolicCommandable = rightSegment as IDegreeBounds;
            // Each adjustable start condition is saved, then zeroed with bounds checking off, for
            // the duration of the move.
            if (this.IsMarginSynchronizationActive)
            {
                if (rightSegmentVelocityParabolicCommandable != null && rightSegmentVelocityParabolicCommandable.IsVelocityStartConditionAdjustable)
                {
                    functionScaleMarginValueMin = rightSegmentVelocityParabolicCommandable.VelocityStartCondition;
                }

                if (rightSegmentAccelerationParabolicCommandable != null && rightSegmentAccelerationParabolicCommandable.IsAccelerationStartConditionAdjustable)
                {
                    rightSegmentMarginValueMax = rightSegmentAccelerationParabolicCommandable.AccelerationStartCondition;
                }

                if (rightSegmentJerkParabolicCommandable != null && rightSegmentJerkParabolicCommandable.IsJerkStartConditionAdjustable)
                {
                    rightSegmentMarginValueMin = rightSegmentJerkParabolicCommandable.JerkStartCondition;
                }
                ((IModelFunction)rightSegment).IsBoundsCheckingActive = false;

                var num = rightSegment.NumberFactory.CreateNumber(0);

                if (rightSegmentVelocityParabolicCommandable != null && rightSegmentVelocityParabolicCommandable.IsVelocityStartConditionAdjustable)
                {
                    rightSegmentVelocityParabolicCommandable.VelocityStartCondition = num;
                }

                if (rightSegmentAccelerationParabolicCommandable != null && rightSegmentAccelerationParabolicCommandable.IsAccelerationStartConditionAdjustable)
                {
                    rightSegmentAccelerationParabolicCommandable.AccelerationStartCondition = num;
                }

                if (rightSegmentJerkParabolicCommandable != null && rightSegmentJerkParabolicCommandable.IsJerkStartConditionAdjustable)
                {
                    rightSegmentJerkParabolicCommandable.JerkStartCondition = num;
                }
            }

            // Rounded Y values are compared, and the move also requires the right segment's index
            // to be greater than this segment's index.
            var num2 = MathHelper.Round(((IModelFunction)rightSegment).Position.Y);
            var value = MathHelper.Round(functionScale.EndPosition.Y);
            if (!num2.IsEqualTo(value) && functionScaleSegment.RightSegment.Index > functionScaleSegment.Index)
            {
                // A plain neighbour keeps its end point; an interpolation neighbour is shifted as
                // a whole. Example: this end Y 10, neighbour start Y 6 and end Y 8 gives a delta
                // of 4, so the start becomes 10 and the end 12.
                if (!(rightSegment is IInterpolationFunction))
                {
                    rightSegment.SetPosition(new ExtremumPoint2(((IModelFunction)rightSegment).Position.X, functionScale.EndPosition.Y), rightSegment.EndPosition);
                }
                else
                {
                    var value3 = functionScale.EndPosition.Y.Sub(((IModelFunction)rightSegment).Position.Y);
                    rightSegment.SetPosition(new ExtremumPoint2(((IModelFunction)rightSegment).Position.X, functionScale.EndPosition.Y), new ExtremumPoint2(rightSegment.EndPosition.X, rightSegment.EndPosition.Y.Add(value3)));
                }
            }

            // Re-enables bounds checking and writes the saved start conditions back, in the same
            // order they were zeroed.
            if (this.IsMarginSynchronizationActive)
            {
                ((IModelFunction)rightSegment).IsBoundsCheckingActive = true;

                if (rightSegmentVelocityParabolicCommandable != null && rightSegmentVelocityParabolicCommandable.IsVelocityStartConditionAdjustable)
                {
                    rightSegmentVelocityParabolicCommandable.VelocityStartCondition = functionScaleMarginValueMin;
                }

                if (rightSegmentAccelerationParabolicCommandable != null && rightSegmentAccelerationParabolicCommandable.IsAccelerationStartConditionAdjustable)
                {
                    rightSegmentAccelerationParabolicCommandable.AccelerationStartCondition = rightSegmentMarginValueMax;
                }

                if (rightSegmentJerkParabolicCommandable != null && rightSegmentJerkParabolicCommandable.IsJerkStartConditionAdjustable)
                {
                    rightSegmentJerkParabolicCommandable.JerkStartCondition = rightSegmentMarginValueMin;
                }
            }
        }

        /// <summary>
        /// Copies one start-side value of functionScale onto the left neighbour's end side, chosen
        /// by marginValueIndex: 0 position Y, 1 velocity, 2 acceleration, 3 jerk. Other indices do
        /// nothing.
        /// </summary>
        private void SynchronizeMarginState(FunctionComponent functionScale, byte marginValueIndex)
        {
            if (!this.IsMarginSynchronizationActive)
            {
                return;
            }

            // A component already marked in SegmentSelection is skipped, so one synchronizing from
            // another is not re-entered for the same component.
            if (SegmentSelection.Instance.HasIndex(functionScale.ComponentId))
            {
                return;
            }

            var functionScaleSegment = GetSegmentByComponentId(functionScale.ComponentId);
            if (functionScaleSegment == null) return;

            // The segment keeps a per-index flag for its Start margin; unflagged indices are left
            // alone.
            if (!functionScaleSegment.IsMarginValueSettingSynchronized(MarginSetting.Start, marginValueIndex))
            {
                return;
            }

            if (functionScaleSegment.LeftSegment == null) return;

            var leftSegment = GetComponentBySegementId(functionScaleSegment.LeftSegment.SegmentId) as FunctionComponent;

            if (leftSegment == null) return;

            switch (marginValueIndex)
            {
                case 0:
                    var leftSegmentEndYPosition = MathHelper.Round(leftSegment.EndPosition.Y);
                    var functionScaleYPosition = MathHelper.Round(((IModelFunction)functionScale).Position.Y);
                    // The left end is moved only when the rounded Y values differ and the left end
                    // X is not at the RangeMax of its horizontal displacement measure system.
                    if (!leftSegmentEndYPosition.IsEqualTo(functionScaleYPosition) && !leftSegment.EndPosition.X.IsEqualTo(((MeasureSystem)leftSegment.HorizontalDisplacementMeasureSystem).RangeMax))
                    {
                        leftSegment.SetPosition(((IModelFunction)leftSegment).Position, new ExtremumPoint2(leftSegment.EndPosition.X, ((IModelFunction)functionScale).Position.Y));
                    }
                    break;
                case 1:
                    var functionScaleVelocityCommand = functionScale as IAccelerationConditions;
                    if (functionScaleVelocityCommand != null)
                    {
                        var rightSegmentAccelerationCommand = leftSegment as IEndCondition;
                        if (rightSegmentAccelerationCommand != null)
                        {
                            var rightSegmentVelocityEndPosition = MathHelper.Round(rightSegmentAccelerationCommand.VelocityEndCondition);
                            var functionScaleVelocityStartPosition = MathHelper.Round(functionScaleVelocityCommand.VelocityStartCondition);
                            // The write is made only when the rounded values differ and the
                            // neighbour's velocity end condition is adjustable.
                            if (!rightSegmentVelocityEndPosition.IsEqualTo(functionScaleVelocityStartPosition) && rightSegmentAccelerationCommand.IsVelocityEndConditionAdjustable)
                            {

                                // The write is bracketed by marking the neighbour's property and
                                // this component in SegmentSelection, which the Matches and
                                // HasIndex checks in this file use to stop the change being
                                // synchronized back.
                                SegmentSelection.Instance.Assign(leftSegment, ConstantNames.PropertyNameOfVelocityEndCondition);

                                SegmentSelection.Instance.TrySetIndex(functionScale.ComponentId);

                                try
                                {
                                    rightSegmentAccelerationCommand.VelocityEndCondition = functionScaleVelocityCommand.VelocityStartCondition;
                                }
                                finally
                                {
                                    // Reset sits in finally so the marks are cleared even if the
                                    // setter throws.
                                    SegmentSelection.Instance.Reset();
                                }
                            }

                            // Values are re-read after any write, so the outcome, not the attempt,
                            // decides which event is raised; this also covers a non-adjustable
                            // neighbour.
                            rightSegmentVelocityEndPosition = MathHelper.Round(rightSegmentAccelerationCommand.VelocityEndCondition);
                            functionScaleVelocityStartPosition = MathHelper.Round(functionScaleVelocityCommand.VelocityStartCondition);

                            // A remaining mismatch raises a single event for this component's
                            // Start margin with isSettingToSourceFunction false; with no
                            // subscriber, no event is raised.
                            if (!rightSegmentVelocityEndPosition.IsEqualTo(functionScaleVelocityStartPosition))
                            {
                                if (this.componentChanged != null)
                                {
                                    this.componentChanged(this, new ComponentChangedEventArgs(isSettingToSourceFunction: false)
                                    {
                                        ComponentId = functionScale.ComponentId,
                                        MarginSetting = MarginSetting.Start
                                    });

                                    return;
                                }
                            }
                            else if (this.componentChanged != null)
                            {
                                // A match raises two events with isSettingToSourceFunction true:
                                // one for this component's Start margin and one for the left
                                // component's End margin.
                                this.componentChanged(this, new ComponentChangedEventArgs(isSettingToSourceFunction: true)
                                {
                                    ComponentId = functionScale.ComponentId,
                                    MarginSetting = MarginSetting.Start
                                });

                                this.componentChanged(this, new ComponentChangedEventArgs(isSettingToSourceFunction: true)
                                {
                                    ComponentId = leftSegment.ComponentId,
                                    MarginSetting = MarginSetting.End
                                });
                            }
                        }
                    }
                    break;
                case 2:
                    // Acceleration is synchronized only when functionScale is the concrete
                    // AccelerationStartConditionFunction class, and, unlike velocity, no
                    // componentChanged events are raised.
                    var functionScaleAccelerationStart = functionScale as AccelerationStartConditionFunction;
                    if (functionScaleAccelerationStart != null)
                    {
                        var rightSegmentAccelerationCommand = leftSegment as IAccelerationConditions2;
                        if (rightSegmentAccelerationCommand != null)
                        {
                            if (rightSegmentAccelerationCommand.IsAccelerationEndConditionAdjustable)
                            {
                                var rightSegmentAccelerationEndPosition = MathHelper.Round(rightSegmentAccelerationCommand.AccelerationEndCondition);
                                var functionScaleAccelerationStartPosition = MathHelper.Round(functionScaleAccelerationStart.AccelerationStartCondition);

                                if (!rightSegmentAccelerationEndPosition.IsEqualTo(functionScaleAccelerationStartPosition))
                                {
                                    SegmentSelection.Instance.Assign(leftSegment, ConstantNames.PropertyNameOfAccelerationEndCondition);

                                    SegmentSelection.Instance.TrySetIndex(functionScale.ComponentId);

                                    try
                                    {
                                        rightSegmentAccelerationCommand.AccelerationEndCondition = functionScaleAccelerationStart.AccelerationStartCondition;
                                    }
                                    finally
                                    {
                                        SegmentSelection.Instance.Reset();
                                    }
                                }
                            }

                        }
                    }
                    break;
                case 3:
                    // Jerk follows the acceleration pattern: a rounded comparison, a write only
                    // when the neighbour's end condition is adjustable, the same SegmentSelection
                    // bracket, and no events.
                    var functionScaleJerkStart = functionScale as IDegreeBounds;
                    if (functionScaleJerkStart != null)
                    {
                        var rightSegmentJerkCommand = leftSegment as IConditionAdjustability;
                        if (rightSegmentJerkCommand != null)
                        {
                            if (rightSegmentJerkCommand.IsJerkEndConditionAdjustable)
                            {
                                var rightSegmentJerkEndPosition = MathHelper.Round(rightSegmentJerkCommand.JerkEndCondition);
                                var functionScaleJerkStartPosition = MathHelper.Round(functionScaleJerkStart.JerkStartCondition);

                                if (!rightSegmentJerkEndPosition.IsEqualTo(functionScaleJerkStartPosition))
                                {
                                    SegmentSelection.Instance.Assign(leftSegment, ConstantNames.PropertyNameOfJerkEndCondition);

                                    SegmentSelection.Instance.TrySetIndex(functionScale.ComponentId);

                                    try
                                    {
                                        rightSegmentJerkCommand.JerkEndCondition = functionScaleJerkStart.JerkStartCondition;
                                    }
                                    finally
                                    {
                                        SegmentSelection.Instance.Reset();
                                    }
                                }
                            }
                        }
                    }
                    break;
                default:
                    break;
            }

        }
    }
}
