/*
 * Keeps neighbouring motion function components continuous where their segments meet, and moves a
 * component onto its segment's span. SynchronizeMarginToNeighbour copies one boundary value
 * (position Y, velocity, acceleration or jerk) from a component's end to its right neighbour's
 * start. While it copies, it holds the component's id in SegmentSelection so that a
 * change-triggered call back for that component stops early. PropagateMarginSynchronization and
 * PropagateRangeLimits run the velocity/acceleration copy and the margin adjustment around a
 * changed function; both are skipped during bulk removal. UpdateSegmentPositions moves a component
 * and works with its adjustable margin conditions zeroed and bounds checking off. The event
 * accessors forward subscriptions to backing delegates, and ContinuityBroken receives the velocity
 * results.
 */
using System;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using System.ComponentModel;

using Lanrovel.Motion.Contracts.Math;

using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;

using Lanrovel.Motion.Common;

namespace Lanrovel.Motion.Implementations.Model
{
    public partial class ModelFactory : IModelFactory
    {
        /// <summary>
        /// Index selects what is copied from the component's end to the right neighbour's start: 0
        /// position Y, 1 velocity, 2 acceleration, 3 jerk; any other value does nothing. The method
        /// returns early if synchronization is off, if the component's id is already held by
        /// SegmentSelection, if no segment or right neighbour is found, or if the segment does not
        /// mark the End setting for this index as synchronized.
        /// </summary>
        private void SynchronizeMarginToNeighbour(FunctionComponent component, byte index)
        {
            if (IsMarginSynchronizationActive == false)
            {
                return;
            }

            // Re-entrancy guard: the copy steps below set this component's id as the
            // SegmentSelection index. A call caused by that copy for the same component therefore
            // ends here instead of recursing.
            if (SegmentSelection.Instance.HasIndex(((IModelFunction)component).ComponentId))
            {
                return;
            }

            var segment = GetSegmentByComponentId(((IModelFunction)component).ComponentId);
            if (segment == null)
            {
                return;
            }

            // Only the End flag of this segment is checked; the neighbour's Start flag is not
            // consulted.
            if (segment.IsMarginValueSettingSynchronized(MarginSetting.End, index) == false)
            {
                return;
            }

            if (segment.RightSegment == null)
            {
                return;
            }

            var rightNeighbour = GetComponentBySegementId(segment.RightSegment.SegmentId) as FunctionComponent;
            if (rightNeighbour == null)
            {
                return;
            }

            switch (index)
            {
                case 0:
                {
                    // Both Y values are rounded before the comparison, so differences that vanish
                    // in rounding cause no move. A neighbour whose start X lies at the horizontal
                    // range minimum is left alone. Example: own end Y 5 and neighbour start (3, 4)
                    // with 3 above the minimum gives a neighbour start of (3, 5); its end point
                    // stays unchanged.
                    INumber neighbourStart = MathHelper.Round(((IModelFunction)rightNeighbour).Position.Y);
                    INumber ownEnd = MathHelper.Round(component.EndPosition.Y);
                    if (neighbourStart.IsEqualTo(ownEnd) == false
                        && ((IModelFunction)rightNeighbour).Position.X.IsEqualTo(((MeasureSystem)((IModelFunction)rightNeighbour).HorizontalDisplacementMeasureSystem).RangeMin) == false)
                    {
                        rightNeighbour.SetPosition(new ExtremumPoint2(((IModelFunction)rightNeighbour).Position.X, component.EndPosition.Y), rightNeighbour.EndPosition);
                    }
                    break;
                }

                case 1:
                {
                    // The velocity case needs the component to expose a velocity end condition and
                    // the neighbour a velocity start condition. If either cast fails, the case
                    // ends without raising any event.
                    var endCondition = component as IEndCondition;
                    if (endCondition == null)
                    {
                        break;
                    }

                    var startCondition = rightNeighbour as IAccelerationConditions;
                    if (startCondition == null)
                    {
                        break;
                    }

                    // The copy runs only when the rounded values differ and the neighbour allows
                    // its start velocity to change. Before the write, the neighbour and a shared
                    // value go into SegmentSelection and this component's id is set as index, so
                    // code reached through the setter sees that selection. The finally block
                    // resets the selection even if the setter throws.
                    if (MathHelper.Round(startCondition.VelocityStartCondition).IsEqualTo(MathHelper.Round(endCondition.VelocityEndCondition)) == false
                        && startCondition.IsVelocityStartConditionAdjustable)
                    {
                        SegmentSelection.Instance.Assign(rightNeighbour, SharedDataLoader.GetSharedValue(26142));
                        SegmentSelection.Instance.TrySetIndex(((IModelFunction)component).ComponentId);
                        try
                        {
                            startCondition.VelocityStartCondition = endCondition.VelocityEndCondition;
                        }
                        finally
                        {
                            SegmentSelection.Instance.Reset();
                        }
                    }

                    // The delegate is read into a local once, so the null check and the calls
                    // below use the same subscriber list.
                    var handler = componentChanged;
                    if (handler == null)
                    {
                        break;
                    }

                    // The comparison is repeated after the copy attempt. Example: a neighbour that
                    // is not adjustable keeps its old velocity, so one event with false reports
                    // this component's End margin. When the values match, two events with true
                    // report this component's End and the neighbour's Start.
                    if (MathHelper.Round(startCondition.VelocityStartCondition).IsEqualTo(MathHelper.Round(endCondition.VelocityEndCondition)) == false)
                    {
                        handler(this, new ComponentChangedEventArgs(false)
                        {
                            ComponentId = ((IModelFunction)component).ComponentId,
                            MarginSetting = MarginSetting.End
                        });
                    }
                    else
                    {
                        handler(this, new ComponentChangedEventArgs(true)
                        {
                            ComponentId = ((IModelFunction)component).ComponentId,
                            MarginSetting = MarginSetting.End
                        });
                        handler(this, new ComponentChangedEventArgs(true)
                        {
                            ComponentId = ((IModelFunction)rightNeighbour).ComponentId,
                            MarginSetting = MarginSetting.Start
                        });
                    }
                    break;
                }

                case 2:
                {
                    // The acceleration case follows the velocity pattern, but the neighbour must
                    // be the concrete AccelerationStartConditionFunction type. The adjustability
                    // and rounded-difference tests are folded into one condition, and no event is
                    // raised afterwards.
                    var endCondition = component as IAccelerationConditions2;
                    if (endCondition == null)
                    {
                        break;
                    }

                    var startCondition = rightNeighbour as AccelerationStartConditionFunction;
                    if (startCondition != null && startCondition.IsAccelerationStartConditionAdjustable
                        && MathHelper.Round(startCondition.AccelerationStartCondition).IsEqualTo(MathHelper.Round(endCondition.AccelerationEndCondition)) == false)
                    {
                        SegmentSelection.Instance.Assign(rightNeighbour, SharedDataLoader.GetSharedValue(26020));
                        SegmentSelection.Instance.TrySetIndex(((IModelFunction)component).ComponentId);
                        try
                        {
                            startCondition.AccelerationStartCondition = endCondition.AccelerationEndCondition;
                        }
                        finally
                        {
                            SegmentSelection.Instance.Reset();
                        }
                    }
                    break;
                }

                case 3:
                {
                    // The jerk case mirrors the acceleration case, using the jerk properties and
                    // passing its own shared value to SegmentSelection.
                    var endCondition = component as IConditionAdjustability;
                    if (endCondition == null)
                    {
                        break;
                    }

                    var startCondition = rightNeighbour as IDegreeBounds;
                    if (startCondition != null && startCondition.IsJerkStartConditionAdjustable
                        && MathHelper.Round(startCondition.JerkStartCondition).IsEqualTo(MathHelper.Round(endCondition.JerkEndCondition)) == false)
                    {
                        SegmentSelection.Instance.Assign(rightNeighbour, SharedDataLoader.GetSharedValue(26047));
                        SegmentSelection.Instance.TrySetIndex(((IModelFunction)component).ComponentId);
                        try
                        {
                            startCondition.JerkStartCondition = endCondition.JerkEndCondition;
                        }
                        finally
                        {
                            SegmentSelection.Instance.Reset();
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// For velocity (1) and acceleration (2), the left neighbour pushes its end values onto
        /// this function's start through SynchronizeMarginToNeighbour. The right neighbour is
        /// handed to SynchronizeMarginState with the same index. Position (0) and jerk (3) are not
        /// part of this loop.
        /// </summary>
        private void PropagateMarginSynchronization(FunctionComponent function)
        {
            if (IsMarginSynchronizationActive == false)
            {
                return;
            }

            if (isBulkRemoving)
            {
                return;
            }

            var segment = GetSegmentByComponentId(((IModelFunction)function).ComponentId);
            if (segment == null)
            {
                return;
            }

            // For each index, the left side is handled before the right, so both sides get
            // velocity before either gets acceleration.
            for (byte index = 1; index <= 2; index += 1)
            {
                FunctionComponent leftNeighbour;
                if (segment.LeftSegment != null)
                {
                    leftNeighbour = GetComponentBySegementId(segment.LeftSegment.SegmentId) as FunctionComponent;

                    if (leftNeighbour != null)
                    {
                        SynchronizeMarginToNeighbour(leftNeighbour, index);
                    }
                }

                if (segment.RightSegment != null)
                {
                    var rightNeighbour = GetComponentBySegementId(segment.RightSegment.SegmentId) as FunctionComponent;

                    if (rightNeighbour != null)
                    {
                        SynchronizeMarginState(rightNeighbour, index);
                    }
                }
            }
        }

        /// <summary>
        /// Margins are re-applied only on sides that do not touch the horizontal range limits. On
        /// such a side the function itself is adjusted first, and then the walk continues outward
        /// through consecutive interpolation functions.
        /// </summary>
        private void PropagateRangeLimits(FunctionComponent function)
        {
            if (isBulkRemoving)
            {
                return;
            }

            var axisRange = GetAppliedMeasureSystem(AppliedMeasureSystemKind.Horizontal);

            // The function is expected to belong to a segment, because both walks below read
            // tmpSegment without a null check.
            var tmpSegment = GetSegmentByComponentId(((IModelFunction)function).ComponentId);

            // A start that lies exactly on the range minimum has no left side to adjust.
            if (((IModelFunction)function).Position.X.Equals(((MeasureSystem)axisRange).RangeMin) == false)
            {
                AdjustLeftMargin(function);

                // The Index comparison stops the walk if the left links lead to a segment with a
                // higher index. The walk also stops at the first missing or non-interpolation
                // component. Example: from segment 4, with 3 an interpolation function and 2 not,
                // margins are adjusted for 4 and 3 only.
                for (ISegment segment = tmpSegment.LeftSegment; segment != null && segment.Index < tmpSegment.Index; segment = segment.LeftSegment)
                {
                    var leftNeighbour = GetComponentBySegementId(segment.SegmentId) as FunctionComponent;

                    if (leftNeighbour == null || (leftNeighbour is IInterpolationFunction) == false)
                    {
                        break;
                    }

                    AdjustLeftMargin(leftNeighbour);
                }
            }

            if (function.EndPosition.X.Equals(((MeasureSystem)axisRange).RangeMax) == false)
            {
                AdjustRightMargin(function);

                // This is the mirror walk to the right. It stops on a step to a lower index or at
                // the first missing or non-interpolation component.
                for (ISegment segment = tmpSegment.RightSegment; segment != null && segment.Index > tmpSegment.Index; segment = segment.RightSegment)
                {
                    var rightNeighbour = GetComponentBySegementId(segment.SegmentId) as FunctionComponent;

                    if (rightNeighbour == null || (rightNeighbour is IInterpolationFunction) == false)
                    {
                        break;
                    }

                    AdjustRightMargin(rightNeighbour);
                }
            }
        }

        /// <summary>
        /// Before the model is loaded, the new start and end Y values are sampled from the curves
        /// at the segment's new X limits. After loading, the component keeps its current Y values
        /// and only its X span changes.
        /// </summary>
        private void UpdateSegmentPositions(ISegment segment)
        {
            if (segment == null)
            {
                return;
            }

            var f = GetComponentBySegementId(segment.SegmentId) as IFunction;
            if (f == null)
            {
                return;
            }

            // Every Evaluate call below uses evaluation time 0.
            byte evalTime = 0;

            INumber velocityStartMargin = null;
            INumber accelerationStartMargin = null;
            INumber jerkStartMargin = null;
            INumber velocityEndMargin = null;
            INumber accelerationEndMargin = null;
            INumber jerkEndMargin = null;

            INumber yStartAfterPositionUpdate = ((IModelFunction)f).Position.Y;
            INumber yEndAfterPositionUpdate = ((FunctionComponent)f).EndPosition.Y;

            if (isLoaded == false)
            {
                // A new start left of the component's current start is outside its own curve, so
                // the left neighbour is sampled there when it exists and has a lower index.
                // Example: the component starts at X 2 and the segment at 1, so the left
                // neighbour's value at 1 is used; a segment start of 3 uses the component's own
                // value at 3.
                if (segment.Position.IsLessThan(((IModelFunction)f).Position.X))
                {
                    if (segment.LeftSegment != null
                        && segment.LeftSegment.Index < segment.Index)
                    {
                        var left = GetComponentBySegementId(segment.LeftSegment.SegmentId) as IFunction;
                        if (left != null)
                        {
                            yStartAfterPositionUpdate = left.Evaluate(evalTime, segment.Position);
                        }
                    }
                }
                else
                {
                    yStartAfterPositionUpdate = f.Evaluate(evalTime, segment.Position);
                }

                // This is the same rule for the end, sampling the right neighbour when the segment
                // now ends beyond the component.
                if (segment.EndPosition.IsGreaterThan(((FunctionComponent)f).EndPosition.X))
                {
                    if (segment.RightSegment != null
                        && segment.RightSegment.Index > segment.Index)
                    {
                        var right = GetComponentBySegementId(segment.RightSegment.SegmentId) as IFunction;
                        if (right != null)
                        {
                            yEndAfterPositionUpdate = right.Evaluate(evalTime, segment.EndPosition);
                        }
                    }
                }
                else
                {
                    yEndAfterPositionUpdate = f.Evaluate(evalTime, segment.EndPosition);
                }
            }

            // Each flag is true when the new Y differs from the current one; only then is the
            // margin on that side adjusted after the move.
            var calculatedStartValueIsFirstValue = yStartAfterPositionUpdate.IsEqualTo(((IModelFunction)f).Position.Y) == false;

            var calculatedEndValueIsLastValue = yEndAfterPositionUpdate.IsEqualTo(((FunctionComponent)f).EndPosition.Y) == false;

            // These six casts pick the start and end conditions for velocity, acceleration and
            // jerk. Any of them is null when f does not implement that interface.
            var affectingX = f as IAccelerationConditions;

            var affectingXXX = f as AccelerationStartConditionFunction;

            var affectingXXXXX = f as IDegreeBounds;

            var affectedX = f as IEndCondition;

            var affectedXXX = f as IAccelerationConditions2;

            var affectedXXXXX = f as IConditionAdjustability;

            // Each adjustable condition is saved, bounds checking is switched off and the
            // condition is set to zero. SetPosition and the margin adjustments then run with zero
            // boundary conditions. The save, zero and restore blocks use identical conditions,
            // which keeps a condition from being restored to a value that was never saved.
            if (IsMarginSynchronizationActive)
            {
                if (affectingX != null && affectingX.IsVelocityStartConditionAdjustable)
                {
                    velocityStartMargin = affectingX.VelocityStartCondition;
                }

                if (affectingXXX != null && affectingXXX.IsAccelerationStartConditionAdjustable)
                {
                    accelerationStartMargin = affectingXXX.AccelerationStartCondition;
                }

                if (affectingXXXXX != null && affectingXXXXX.IsJerkStartConditionAdjustable)
                {
                    jerkStartMargin = affectingXXXXX.JerkStartCondition;
                }

                if (affectedX != null && affectedX.IsVelocityEndConditionAdjustable)
                {
                    velocityEndMargin = affectedX.VelocityEndCondition;
                }

                if (affectedXXX != null && affectedXXX.IsAccelerationEndConditionAdjustable)
                {
                    accelerationEndMargin = affectedXXX.AccelerationEndCondition;
                }

                if (affectedXXXXX != null && affectedXXXXX.IsJerkEndConditionAdjustable)
                {
                    jerkEndMargin = affectedXXXXX.JerkEndCondition;
                }

                ((IModelFunction)f).IsBoundsCheckingActive = false;

                // The zero comes from the function's own number factory, and one instance is
                // shared by all six setters.
                var n = ((FunctionComponent)f).NumberFactory.CreateNumber(0);

                if (affectingX != null && affectingX.IsVelocityStartConditionAdjustable)
                {
                    affectingX.VelocityStartCondition = n;
                }

                if (affectingXXX != null && affectingXXX.IsAccelerationStartConditionAdjustable)
                {
                    affectingXXX.AccelerationStartCondition = n;
                }

                if (affectingXXXXX != null && affectingXXXXX.IsJerkStartConditionAdjustable)
                {
                    affectingXXXXX.JerkStartCondition = n;
                }

                if (affectedX != null && affectedX.IsVelocityEndConditionAdjustable)
                {
                    affectedX.VelocityEndCondition = n;
                }

                if (affectedXXX != null && affectedXXX.IsAccelerationEndConditionAdjustable)
                {
                    affectedXXX.AccelerationEndCondition = n;
                }

                if (affectedXXXXX != null && affectedXXXXX.IsJerkEndConditionAdjustable)
                {
                    affectedXXXXX.JerkEndCondition = n;
                }
            }

            ((FunctionComponent)f).SetPosition(new ExtremumPoint2(segment.Position, yStartAfterPositionUpdate), new ExtremumPoint2(segment.EndPosition, yEndAfterPositionUpdate));

            // Margin adjustment happens while the conditions are still zero and bounds checking is
            // off, whenever synchronization is active.
            if (calculatedStartValueIsFirstValue)
            {
                AdjustLeftMargin(f);
            }

            if (calculatedEndValueIsLastValue)
            {
                AdjustRightMargin(f);
            }

            // Bounds checking is switched back on before the saved values are written, so those
            // writes happen with checking active.
            if (IsMarginSynchronizationActive)
            {
                ((IModelFunction)f).IsBoundsCheckingActive = true;

                if (affectingX != null && affectingX.IsVelocityStartConditionAdjustable)
                {
                    affectingX.VelocityStartCondition = velocityStartMargin;
                }

                if (affectingXXX != null && affectingXXX.IsAccelerationStartConditionAdjustable)
                {
                    affectingXXX.AccelerationStartCondition = accelerationStartMargin;
                }

                if (affectingXXXXX != null && affectingXXXXX.IsJerkStartConditionAdjustable)
                {
                    affectingXXXXX.JerkStartCondition = jerkStartMargin;
                }

                if (affectedX != null && affectedX.IsVelocityEndConditionAdjustable)
                {
                    affectedX.VelocityEndCondition = velocityEndMargin;
                }

                if (affectedXXX != null && affectedXXX.IsAccelerationEndConditionAdjustable)
                {
                    affectedXXX.AccelerationEndCondition = accelerationEndMargin;
                }

                if (affectedXXXXX != null && affectedXXXXX.IsJerkEndConditionAdjustable)
                {
                    affectedXXXXX.JerkEndCondition = jerkEndMargin;
                }
            }
        }

        /// <summary>
        /// These private accessors add and remove handlers directly on the backing delegates;
        /// InternalCollectionChanged maps to componentsChanged.
        /// </summary>
        private event CollectionChangeEventHandler InternalCollectionChanged
        {
            add { componentsChanged += value; }
            remove { componentsChanged -= value; }
        }

        private event CollectionChangeEventHandler ChildCollectionChanged
        {
            add { childCollectionChanged += value; }
            remove { childCollectionChanged -= value; }
        }

        private event PropertyChangedEventHandler InternalPropertyChanged
        {
            add { internalPropertyChanged += value; }
            remove { internalPropertyChanged -= value; }
        }

        /// <summary>
        /// Subscribers receive the events raised in the velocity case of
        /// SynchronizeMarginToNeighbour: true when velocities match across the border, false when
        /// they still differ.
        /// </summary>
        public event EventHandler<ComponentChangedEventArgs> ContinuityBroken
        {
            add { componentChanged += value; }
            remove { componentChanged -= value; }
        }

        /// <summary>
        /// Subscriptions are forwarded to the collectionChanged delegate.
        /// </summary>
        public event EventHandler<CollectionChangeEventArgs> TrackCollectionChanged
        {
            add { collectionChanged += value; }
            remove { collectionChanged -= value; }
        }
    }
}
