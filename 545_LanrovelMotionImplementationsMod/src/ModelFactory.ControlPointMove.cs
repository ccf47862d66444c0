/*
 * Moves one control point of a chain of function components up or down by a delta and turns that
 * move into a batch of endpoint shift requests that are applied together. TryMoveControlPoint
 * builds the first requests for the moved component and its neighbour. It then calls
 * PropagateChanges, which follows linked interpolation segments to the right or left and adds a
 * request for each endpoint that must move with them. The whole batch goes to ApplyAllSlides,
 * while every touched component has IsModelUpdateActive switched off until the move finishes.
 * CheckSegmentSynchronization is a separate helper that copies start/end boundary conditions onto
 * a function and reports whether they changed beyond the component's tolerance.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Common;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
using Lanrovel.Motion.Contracts.Model.Terms;
using Lanrovel.Motion.Implementations.Model.Common;
using Lanrovel.Motion.Implementations.Model.Functions.Base;
using Lanrovel.Motion.Implementations.Model.Functions.ScaledFunctions;
using Lanrovel.Motion.Implementations.Model.Terms;
using NLog;

namespace Lanrovel.Motion.Implementations.Model {
    public partial class ModelFactory : IModelFactory {
 
        /// <summary>
        /// Helper method that calculates if a synchronization of the margin values is required.
        /// </summary>
        private Boolean CheckSegmentSynchronization(FunctionCall queryResult, INumberSet numberFactory, Byte execenceType) {
            // Stays false for any execenceType other than 1, 2 or 3 and for any Owner other than
            // StartAndEnd or StartOrEnd, since no branch handles those.
            var result = false;
            // Tolerance of zero is used when the function is not a NormalizedFunctionBase;
            // otherwise it is replaced by the component's PositionTolerance.
            var margin = numberFactory.CreateNumber(0);
            var currentComponent = queryResult.Function as NormalizedFunctionBase;
            // The segment is only used by the StartOrEnd branches, to ask whether the start or end
            // margin of this segment is synchronized for the given execenceType.
            ISegment currentSegment = currentComponent != null ? GetSegmentByComponentId(currentComponent.ComponentId) : null;
            if (currentComponent != null) {
                margin = currentComponent.PositionTolerance;
            }
            // Each execenceType works on one pair of condition properties: 1 on the
            // VelocityStart/EndCondition pair, 3 on the AccelerationStart/EndCondition pair and 2
            // on the JerkStart/EndCondition pair.
            if (execenceType == 1) {
                switch (queryResult.Owner) {
                    case FunctionOwner.StartAndEnd: {
                            // Both `as` casts must succeed, because StartAndEnd writes both sides
                            // at once; if either interface is missing the case does nothing and
                            // the result stays false.
                            IAccelerationConditions velocityStartFunction = queryResult.Function as IAccelerationConditions;
                            IEndCondition velocityEndFunction = queryResult.Function as IEndCondition;
                            if ((velocityStartFunction != null) && (velocityEndFunction != null)) {
                                // The old values are saved in Operand3/Operand4, paired with the
                                // component's start and end X, before they are overwritten.
                                // Swapping this order would save the new values and the comparison
                                // below could never find a change.
                                queryResult.Operand3 = new ExtremumPoint2(currentComponent.Position.X, velocityStartFunction.VelocityStartCondition);
                                queryResult.Operand4 = new ExtremumPoint2(currentComponent.EndPosition.X, velocityEndFunction.VelocityEndCondition);
                                // New conditions come from the Y of Operand1 and Operand2, which
                                // the casts require to be ExtremumPoint instances.
                                velocityStartFunction.VelocityStartCondition = ((ExtremumPoint)queryResult.Operand1).Y;
                                velocityEndFunction.VelocityEndCondition = ((ExtremumPoint)queryResult.Operand2).Y;

                                // Example: margin 0.01, old start 1.00, new start 1.005 gives no
                                // change on that side; a new start of 1.2 differs by more than the
                                // margin, so IsValid and the result become true. One changed side
                                // is enough.
                                if ((!velocityStartFunction.VelocityStartCondition.IsEqualTo(((ExtremumPoint)queryResult.Operand3).Y, margin))
                                  || (!velocityEndFunction.VelocityEndCondition.IsEqualTo(((ExtremumPoint)queryResult.Operand4).Y, margin))) {
                                    queryResult.IsValid = true;
                                    result = true;
                                }
                            }
                            break;
                        }
                    case FunctionOwner.StartOrEnd: {
                            // In StartOrEnd each side is handled on its own, end first, then
                            // start. A side is skipped when its operand is null or the function
                            // lacks that side's interface.
                            if ((queryResult.Operand2 != null) &&(queryResult.Function is IEndCondition)) {
 
                                IEndCondition velocityEndFunction = (IEndCondition)queryResult.Function;
                                // When this side is synchronized, the old value is saved, the new
                                // one written and compared. When it is not synchronized, nothing
                                // is written and IsValid is left alone, yet the result still
                                // becomes true.
                                if (currentSegment.IsMarginValueSettingSynchronized(MarginSetting.End, execenceType) == true) {
                                    queryResult.Operand4 = new ExtremumPoint2(currentComponent.EndPosition.X, velocityEndFunction.VelocityEndCondition);
                                    velocityEndFunction.VelocityEndCondition = ((ExtremumPoint)queryResult.Operand2).Y;
                                    
                                    if (!velocityEndFunction.VelocityEndCondition.IsEqualTo(((ExtremumPoint)queryResult.Operand4).Y, margin)) {
                                        queryResult.IsValid = true;
                                        result = true;
                                }               
                                } else {
                                    result = true;
                                }
                            }
                            // The start side runs even if the end side already set the result; the
                            // result only ever moves from false to true.
                            if ((queryResult.Operand1 != null)
                                     && (queryResult.Function is IAccelerationConditions)) {
                                IAccelerationConditions velocityStartFunction = (IAccelerationConditions)queryResult.Function;
                            if (currentSegment.IsMarginValueSettingSynchronized(MarginSetting.Start, execenceType) == true)
                            {
                                queryResult.Operand3 = new ExtremumPoint2(currentComponent.Position.X, velocityStartFunction.VelocityStartCondition);
                                    velocityStartFunction.VelocityStartCondition = ((ExtremumPoint)queryResult.Operand1).Y;
                                if (!velocityStartFunction.VelocityStartCondition.IsEqualTo(((ExtremumPoint)queryResult.Operand3).Y, margin)) {
                                        queryResult.IsValid = true;
                                        result = true;
                                }
                            }
                                else
                                {
                                    result = true;
                                }
                            }
                            break;
                        }
                }
            } else if (execenceType == 3) {
                switch (queryResult.Owner) {
                    case FunctionOwner.StartAndEnd: {
                            // For acceleration the start side requires the concrete
                            // AccelerationStartConditionFunction class (or a subclass), while the
                            // end side only needs the IAccelerationConditions2 interface.
                            AccelerationStartConditionFunction accelerationStartFunction = queryResult.Function as AccelerationStartConditionFunction;
                            IAccelerationConditions2 accelerationEndFunction = queryResult.Function as IAccelerationConditions2;
                            if ((accelerationStartFunction != null) && (accelerationEndFunction != null)) {
                                queryResult.Operand3 = new ExtremumPoint2(currentComponent.Position.X, accelerationStartFunction.AccelerationStartCondition);
                                queryResult.Operand4 = new ExtremumPoint2(currentComponent.EndPosition.X, accelerationEndFunction.AccelerationEndCondition);
                                accelerationStartFunction.AccelerationStartCondition = ((ExtremumPoint)queryResult.Operand1).Y;
                                accelerationEndFunction.AccelerationEndCondition = ((ExtremumPoint)queryResult.Operand2).Y;
                                
                                if ((!accelerationStartFunction.AccelerationStartCondition.IsEqualTo(((ExtremumPoint)queryResult.Operand3).Y, margin))
                                    || (!accelerationEndFunction.AccelerationEndCondition.IsEqualTo(((ExtremumPoint)queryResult.Operand4).Y, margin))) {
                                    queryResult.IsValid = true;
                                    result = true;
                                }
                            }
                            break;
                        }
                    case FunctionOwner.StartOrEnd: {
                            // Same end-side handling as the velocity case, applied to
                            // AccelerationEndCondition.
                            if ((queryResult.Operand2 != null) && (queryResult.Function is IAccelerationConditions2)) {

                                IAccelerationConditions2 accelerationEndFunction = (IAccelerationConditions2)queryResult.Function;
                                if (currentSegment.IsMarginValueSettingSynchronized(MarginSetting.End, execenceType) == true) {
                                    queryResult.Operand4 = new ExtremumPoint2(currentComponent.EndPosition.X, accelerationEndFunction.AccelerationEndCondition);
                                    accelerationEndFunction.AccelerationEndCondition = ((ExtremumPoint)queryResult.Operand2).Y;
                                    if (!accelerationEndFunction.AccelerationEndCondition.IsEqualTo(((ExtremumPoint)queryResult.Operand4).Y, margin)) {
                                        queryResult.IsValid = true;
                                        result = true;
                                    }
                                }
                                else
                                {
                                    result = true;
                                }
                            }

 
                            // Start-side acceleration check, again limited to
                            // AccelerationStartConditionFunction.
                            if ((queryResult.Operand1 != null)
                                     && (queryResult.Function is AccelerationStartConditionFunction)) {
                                AccelerationStartConditionFunction accelerationStartFunction = (AccelerationStartConditionFunction)queryResult.Function;
                                if (currentSegment.IsMarginValueSettingSynchronized(MarginSetting.Start, execenceType) == true) {
                                    queryResult.Operand3 = new ExtremumPoint2(currentComponent.Position.X, accelerationStartFunction.AccelerationStartCondition);
                                    accelerationStartFunction.AccelerationStartCondition = ((ExtremumPoint)queryResult.Operand1).Y;
                                    if (!accelerationStartFunction.AccelerationStartCondition.IsEqualTo(((ExtremumPoint)queryResult.Operand3).Y, margin)) {
                                        queryResult.IsValid = true;
                                        result = true;
                                    }
                                }
                                else
                                {
                                    result = true;
                                }
                            }
                            break;
                        }
                }
            } else if (execenceType == 2) {
                switch (queryResult.Owner) {
                    case FunctionOwner.StartAndEnd: {
                            // For jerk the start condition is read through IDegreeBounds and the
                            // end condition through IConditionAdjustability; the function must
                            // implement both for this case.
                            IDegreeBounds jerkStartFunction = queryResult.Function as IDegreeBounds;
                            IConditionAdjustability jerkEndFunction = queryResult.Function as IConditionAdjustability;

                            if ((jerkStartFunction != null) && (jerkEndFunction != null)) {
                                queryResult.Operand3 = new ExtremumPoint2(currentComponent.Position.X, jerkStartFunction.JerkStartCondition);
                                queryResult.Operand4 = new ExtremumPoint2(currentComponent.EndPosition.X, jerkEndFunction.JerkEndCondition);
                                jerkStartFunction.JerkStartCondition = ((ExtremumPoint)queryResult.Operand1).Y;
                                jerkEndFunction.JerkEndCondition = ((ExtremumPoint)queryResult.Operand2).Y;
                                if ((!jerkStartFunction.JerkStartCondition.IsEqualTo(((ExtremumPoint)queryResult.Operand3).Y, margin))
                                || (!jerkEndFunction.JerkEndCondition.IsEqualTo(((ExtremumPoint)queryResult.Operand4).Y, margin))) {
                                    queryResult.IsValid = true;
                                    result = true;
                                }
                            }
                            break;
                        }
                    case FunctionOwner.StartOrEnd: {

                            // End-side jerk handling, same pattern as velocity and acceleration.
                            if ((queryResult.Operand2 != null) && (queryResult.Function is IConditionAdjustability)) {

                                IConditionAdjustability jerkEndFunction = (IConditionAdjustability)queryResult.Function;
                                if (currentSegment.IsMarginValueSettingSynchronized(MarginSetting.End, execenceType) == true) {
                                    queryResult.Operand4 = new ExtremumPoint2(currentComponent.EndPosition.X, jerkEndFunction.JerkEndCondition);
                                    jerkEndFunction.JerkEndCondition = ((ExtremumPoint)queryResult.Operand2).Y;
                                    if (!jerkEndFunction.JerkEndCondition.IsEqualTo(((ExtremumPoint)queryResult.Operand4).Y, margin)) {
                                        queryResult.IsValid = true;
                                        result = true;
                                    }
                                } else {
                                    result = true;
                                }
                            }

                            // Start-side jerk handling, evaluated after and independently of the
                            // end side.
                            if ((queryResult.Operand1 != null) && (queryResult.Function is IDegreeBounds)) {
                                IDegreeBounds jerkStartFunction = (IDegreeBounds)queryResult.Function;
                                if (currentSegment.IsMarginValueSettingSynchronized(MarginSetting.Start, execenceType) == true) {
                                    queryResult.Operand3 = new ExtremumPoint2(currentComponent.Position.X, jerkStartFunction.JerkStartCondition);
                                    jerkStartFunction.JerkStartCondition = ((ExtremumPoint)queryResult.Operand1).Y;
                                    if (!jerkStartFunction.JerkStartCondition.IsEqualTo(((ExtremumPoint)queryResult.Operand3).Y, margin)) {
                                        queryResult.IsValid = true;
                                        result = true;
                                    }
                                } else {
                                    result = true;
                                }
                            }
                            break;
                        }
                }
            }
            // True means a synchronized side changed beyond the margin, or a StartOrEnd side was
            // found unsynchronized.
            return result;
        }



        /// <summary>
        /// Try to move the control point, if margin is sychronized, update of margin is required.
        /// </summary>
        /// <param name="componentId">The componentId of the updated control point.</param>
        /// <param name="position">The side of the component at which the control point is moved.</param>
        /// <param name="affectedComponentId">The componentId of the adjacent component.</param>
        /// <param name="deltaDistance">The delta distance by which the control point is moved.</param>
        /// <param name="numberFactory">The numberFactory.</param>
        /// <returns>True if control point can be moved</returns>
        public bool TryMoveControlPoint(int componentId, int position, int affectedComponentId, INumber deltaDistance, INumberSet numberFactory) {

            // Holds every component whose IsModelUpdateActive was switched off, keyed by id, so
            // the finally block can switch each one back on even when an exception escapes.
            Dictionary<int, FunctionComponent> lockedComponents = new Dictionary<int, FunctionComponent>();
            try
            {

            List<FunctionCall> modelQueryResults = new List<FunctionCall>();
            // The neighbour may be null and is checked before use; the moved component itself is
            // used without a null check.
            FunctionComponent currentComponent = GetComponent<FunctionComponent>(componentId);
            FunctionComponent affectedComponent = GetComponent<FunctionComponent>(affectedComponentId);
     
            // The dictionary is new, so this is always true for the first component; the same
            // guard matters for the neighbour below.
            if (!lockedComponents.ContainsKey(currentComponent.ComponentId))
            {
                // The flag stays false while requests are collected and ApplyAllSlides runs; only
                // the finally block sets it back.
                currentComponent.IsModelUpdateActive =false;
                lockedComponents.Add(currentComponent.ComponentId, currentComponent);
            }
      

            // Position 0 moves the start (left) point of the component; any other value moves its
            // end (right) point.
            if (position == 0) { // Update occurs on the left side of the coomponent (start).
                // Only Y is shifted; X stays put. Example: Position (4, 10) with deltaDistance 2
                // gives Argument1 (4, 12).
                FunctionCall modelQueryResult = new FunctionCall() {
                    Function = currentComponent,
                    Owner = FunctionOwner.Start,
                    Argument1 = new ExtremumPoint2(currentComponent.Position.X, currentComponent.Position.Y.Add(deltaDistance))
                };
            
                // The Contains check keeps an equal request from being listed twice, since
                // PropagateChanges later adds to the same list.
                if (!modelQueryResults.Contains(modelQueryResult)) {
                    modelQueryResults.Add(modelQueryResult);
                };

                // The neighbour's end is shifted only when a neighbour exists and its end X is not
                // equal to RangeMax of its horizontal measure system.
                if (affectedComponent != null && !affectedComponent.EndPosition.X.IsEqualTo(affectedComponent.HorizontalDisplacementMeasureSystem.RangeMax)) {
     
                    // If affectedComponentId equals componentId, the component is already locked,
                    // and calling Add again would throw for the duplicate key.
                    if (!lockedComponents.ContainsKey(affectedComponent.ComponentId))
                    {
                        affectedComponent.IsModelUpdateActive = false;
                        lockedComponents.Add(affectedComponent.ComponentId, affectedComponent);
                    }
                    
                    // The neighbour's end is shifted by the same delta as this component's start,
                    // so both sides of the shared point move together.
                    modelQueryResult = new FunctionCall() {
                        Function = affectedComponent,
                        Owner = FunctionOwner.End,
                        Argument1 = new ExtremumPoint2(affectedComponent.EndPosition.X, affectedComponent.EndPosition.Y.Add(deltaDistance))
                    };
 
                    if (!modelQueryResults.Contains(modelQueryResult)) {
                        modelQueryResults.Add(modelQueryResult);
                    };
                };
                // The moved component spreads changes to the right (Left flag) and the neighbour
                // to the left (Right flag). The neighbour is passed even when it is null or was
                // skipped by the range check; PropagateChanges does nothing for null.
                PropagateChanges(currentComponent, modelQueryResults, deltaDistance, ComponentSide.Left);
                PropagateChanges(affectedComponent, modelQueryResults, deltaDistance, ComponentSide.Right);
            } else {
                // Mirror of the start case: this component's end point is shifted by the delta at
                // an unchanged X.
                FunctionCall modelQueryResult = new FunctionCall() {
                    Function = currentComponent,
                    Owner = FunctionOwner.End,
                    Argument1 = new ExtremumPoint2(currentComponent.EndPosition.X, currentComponent.EndPosition.Y.Add(deltaDistance))
                };
 
                if (!modelQueryResults.Contains(modelQueryResult)) {
                    modelQueryResults.Add(modelQueryResult);
                };

                // Here the neighbour lies to the left, so its start is shifted only when its start
                // X is not equal to RangeMin.
                if (affectedComponent != null && !affectedComponent.Position.X.IsEqualTo(affectedComponent.HorizontalDisplacementMeasureSystem.RangeMin)) {
     
                    if (!lockedComponents.ContainsKey(affectedComponent.ComponentId))
                    {
                        affectedComponent.IsModelUpdateActive = false;
                        lockedComponents.Add(affectedComponent.ComponentId, affectedComponent);
                    }
                    
                    modelQueryResult = new FunctionCall() {
                        Function = affectedComponent,
                        Owner = FunctionOwner.Start,
                        Argument1 = new ExtremumPoint2(affectedComponent.Position.X, affectedComponent.Position.Y.Add(deltaDistance))
                    };
 
                    if (!modelQueryResults.Contains(modelQueryResult)) {
                        modelQueryResults.Add(modelQueryResult);
                    };
                };


                // Mirror of the start case: the moved component spreads to the left and the
                // neighbour to the right.
                PropagateChanges(currentComponent, modelQueryResults, deltaDistance, ComponentSide.Right);
                PropagateChanges(affectedComponent, modelQueryResults, deltaDistance, ComponentSide.Left);
            }
            // All collected requests are applied in one ApplyAllSlides call, whose result is
            // returned. The finally block runs only after this, so the components stay locked
            // while the requests are applied.
            return ApplyAllSlides(modelQueryResults.ToArray(), numberFactory);
            }
            finally
            {
            // Restores IsModelUpdateActive on every component locked above, whether the move
            // succeeded, failed or threw.
            foreach (FunctionComponent func in lockedComponents.Values)
            {
                func.IsModelUpdateActive = true;
            }
            }
        }

 
        /// <summary>
        /// Adds shift requests for an interpolation component and, one at a time, its linked
        /// neighbours, using recursion. The Left flag moves a component's end and the start of the
        /// next segment to the right. The Right flag moves its start and the end of the previous
        /// segment to the left. Every request uses the same deltaDistance.
        /// </summary>
        private void PropagateChanges(FunctionComponent segmentFunction, List<FunctionCall> modelQueryResults, INumber deltaDistance, ComponentSide synchExecenceType) {
            //thats a list of conditions that need to be propagateed upwards and downwards after an click
            
            if (synchExecenceType.HasFlag(ComponentSide.Left)) {
                // Only components of the InterpolationFunction class start a propagation; null or
                // any other function adds nothing.
                if ((segmentFunction != null) && (segmentFunction is InterpolationFunction)) {
                    // Its start was already moved by the caller, so its end is shifted by the same
                    // delta and the whole segment moves up or down together.
                    FunctionCall modelQueryResult = new FunctionCall() {
                        Function = segmentFunction,
                        Owner = FunctionOwner.End,
                        Argument1 = new ExtremumPoint2(segmentFunction.EndPosition.X, segmentFunction.EndPosition.Y.Add(deltaDistance))
                    };
                    if (!modelQueryResults.Contains(modelQueryResult)) {
                        modelQueryResults.Add(modelQueryResult);
                    }
                    ISegment currentSegment = GetSegmentByComponentId(segmentFunction.ComponentId);
 
 
                    // The walk only continues to a right neighbour with a strictly higher Index,
                    // so it ends at the last segment and cannot cycle through links that point
                    // back.
                    if ((currentSegment.RightSegment != null) && (currentSegment.RightSegment.Index > currentSegment.Index)) {

                        // The next segment's start is shifted so it stays joined to the end just
                        // moved.
                        FunctionComponent nextSegment = GetComponentBySegementId(currentSegment.RightSegment.SegmentId) as FunctionComponent;
                        modelQueryResult = new FunctionCall() {
                            Function = nextSegment,
                            Owner = FunctionOwner.Start,
                            Argument1 = new ExtremumPoint2(nextSegment.Position.X, nextSegment.Position.Y.Add(deltaDistance))
                        };
                        if (!modelQueryResults.Contains(modelQueryResult)) {
                            modelQueryResults.Add(modelQueryResult);
                        }
                        
                        // Recursion goes on only while neighbours are IInterpolationFunction.
                        // Example: segments 1, 2 and 3 are interpolations in increasing order, and
                        // the start of 1 moves. The requests are then End 1, Start 2, End 2, Start
                        // 3, End 3, plus Start 4 if a segment 4 exists.
                        if (nextSegment is IInterpolationFunction) {
                            PropagateChanges(nextSegment, modelQueryResults, deltaDistance, ComponentSide.Left);
                        }
                    }
                }
            }
            // The Right block is checked separately, so a value with both flags set would run both
            // walks.
            if (synchExecenceType.HasFlag(ComponentSide.Right)) {
                if ((segmentFunction != null) && (segmentFunction is InterpolationFunction)) {
                    // The end was already moved by the caller, so the start of the same segment is
                    // shifted by the same delta.
                    FunctionCall modelQueryResult = new FunctionCall() {
                        Function = segmentFunction,
                        Owner = FunctionOwner.Start,
                        Argument1 = new ExtremumPoint2(segmentFunction.Position.X, segmentFunction.Position.Y.Add(deltaDistance))
                    };
                    if (!modelQueryResults.Contains(modelQueryResult)) {
                        modelQueryResults.Add(modelQueryResult);
                    }
                    ISegment currentSegment = GetSegmentByComponentId(segmentFunction.ComponentId);
                    // The leftward walk only accepts a left neighbour with a strictly lower Index,
                    // which bounds the recursion the same way as the rightward walk.
                    if (currentSegment.LeftSegment != null && currentSegment.LeftSegment.Index < currentSegment.Index) {

                        // The previous segment's end is shifted so it stays joined to the start
                        // just moved.
                        FunctionComponent nextSegment = GetComponentBySegementId(currentSegment.LeftSegment.SegmentId) as FunctionComponent;
                        modelQueryResult = new FunctionCall() {
                            Function = nextSegment,
                            Owner = FunctionOwner.End,
                            Argument1 = new ExtremumPoint2(nextSegment.EndPosition.X, nextSegment.EndPosition.Y.Add(deltaDistance))
                        };
                        if (!modelQueryResults.Contains(modelQueryResult)) {
                            modelQueryResults.Add(modelQueryResult);
                        }

                        // Continues leftward while neighbours are IInterpolationFunction, keeping
                        // the Right flag.
                        if (nextSegment is IInterpolationFunction) {
                            PropagateChanges(nextSegment, modelQueryResults, deltaDistance, ComponentSide.Right);
                        }
                    }
                }
            }
        }
 

        /// <summary>
        /// Reads and writes the isModelReady field directly, so setting this property changes that
        /// field.
        /// </summary>
        public bool IsMarginSynchronizationActive { 
            get {
                return isModelReady;
            }
            set {
                isModelReady = value;
            }
        }

    }
}
