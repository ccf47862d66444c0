/*
 * Shifts the velocity, acceleration or jerk boundary conditions of a chosen run of motion
 * components by one delta, then applies the result and rolls it back when synchronization fails.
 * Each public slide method sorts the ids by segment. It then builds FunctionCall requests for the
 * left neighbour's end condition, for the start and end conditions of every fully adjustable
 * component in the run, and for the right neighbour's start condition, and hands them to
 * TryApplyFunctionCalls. While the calls are built and applied, each touched component has
 * IsModelUpdateActive switched off and recorded in a dictionary, and a finally block switches them
 * back on whatever the outcome. TryApplyFunctionCalls synchronizes the first and last calls before
 * the inner ones.
 */
using System;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.Motion.Implementations.Model
{
  public partial class ModelFactory : IModelFactory
  {
		#region IModelFactory Members
		/// <summary>
		/// Returns false when the first component has no left segment or the last has no right
		/// segment. An empty componentIds array throws at the first index access, and the finally
		/// block still runs.
		/// </summary>
		public bool TrySlideVelocityComponents(int[] componentIds, INumber deltaDistance, INumberSet numberFactory, SlideDirection slideDirection)
		{
			// Keyed by ComponentId, so each component is switched off and later restored once,
			// even if it is reached twice.
			var updActiveList = new Dictionary<int, FunctionComponent>();
			try
			{
				var functionCalls = new List<FunctionCall>();
				// Maps each id to its segment, orders by FetchSegmentIndex and maps back, so
				// componentIds[0] and the last entry are the ends whose left and right segments
				// give the neighbours.
				componentIds = componentIds.Select(FetchSegmentIdForComponent).OrderBy(FetchSegmentIndex).Select(FetchComponentIdForSegment).ToArray();
				FunctionComponent predecessor = null;
				FunctionComponent successor = null;
				FunctionCall conditionMask = null;
				var firstModell = GetComponent<FunctionComponent>(componentIds[0]);
				var firstConnSegment = GetSegmentByComponentId(firstModell.ComponentId);
				var firstAdjustAble = firstModell as IEndCondition;
				// Only the left neighbour's adjustability counts here: the cast of firstModell is
				// replaced, and with no left segment the method returns false before any component
				// is switched off.
				if (firstConnSegment.LeftSegment != null)
				{
					predecessor = GetComponentBySegementId(firstConnSegment.LeftSegment.SegmentId) as FunctionComponent;
					firstAdjustAble = predecessor as IEndCondition;
				}
				else return false;
				// A neighbour that is not a FunctionComponent, lacks IEndCondition or reports a
				// fixed velocity end condition gets no call, and the slide goes on without it.
				if (predecessor != null && firstAdjustAble != null && firstAdjustAble.IsVelocityEndConditionAdjustable)
				{
					if (!updActiveList.ContainsKey(predecessor.ComponentId))
					{
						// Switched off before its call is built and recorded, so the finally block
						// turns it back on.
						predecessor.IsModelUpdateActive = false;
						updActiveList.Add(predecessor.ComponentId, predecessor);
					}
					// SingleCondition with only Operand2 set: the neighbour's end value at its
					// EndPosition.X is moved by deltaDistance through Add. For example, an end
					// velocity of 2 with a delta of 0.5 becomes 2.5, while the neighbour's start
					// stays as it is.
					conditionMask = new FunctionCall()
					{
						Function = predecessor,
						Owner = FunctionOwner.SingleCondition,
						Operand2 = new ExtremumPoint2(predecessor.EndPosition.X, firstAdjustAble.VelocityEndCondition.Add(deltaDistance))
					};
					// List.Contains keeps the same call from being queued twice; what counts as
					// equal is decided by FunctionCall.
					if (!functionCalls.Contains(conditionMask))
					{
						functionCalls.Add(conditionMask);
					}
				}
				foreach (var componentId in componentIds)
				{
					var component = GetComponent<FunctionComponent>(componentId);
					var startAdjustable = component as IAccelerationConditions;
					var endAdjustable = component as IEndCondition;
					// A component with only one adjustable side is skipped entirely rather than
					// half-moved.
					if (startAdjustable != null && endAdjustable != null && startAdjustable.IsVelocityStartConditionAdjustable && endAdjustable.IsVelocityEndConditionAdjustable)
					{
						if (!updActiveList.ContainsKey(component.ComponentId))
						{
							component.IsModelUpdateActive = false;
							updActiveList.Add(component.ComponentId, component);
						}
						// BothConditions shifts the start value at Position.X and the end value at
						// EndPosition.X by the same deltaDistance.
						conditionMask = new FunctionCall()
						{
							Function = component,
							Owner = FunctionOwner.BothConditions,
							Operand1 = new ExtremumPoint2(component.Position.X, startAdjustable.VelocityStartCondition.Add(deltaDistance)),
							Operand2 = new ExtremumPoint2(component.EndPosition.X, endAdjustable.VelocityEndCondition.Add(deltaDistance))
						};
						if (!functionCalls.Contains(conditionMask))
						{
							functionCalls.Add(conditionMask);
						}
					}
				}
				var lastModell = GetComponent<FunctionComponent>(componentIds[componentIds.Length - 1]);
				var lastConnSegment = GetSegmentByComponentId(lastModell.ComponentId);
				var lastAdjustAble = lastModell as IAccelerationConditions;
				// Mirrors the left side: with no right segment the method returns false, even
				// though earlier steps may already have switched components off; the finally block
				// restores them.
				if (lastConnSegment.RightSegment != null)
				{
					successor = GetComponentBySegementId(lastConnSegment.RightSegment.SegmentId) as FunctionComponent;
					lastAdjustAble = successor as IAccelerationConditions;
				}
				else return false;
				if (successor != null && lastAdjustAble != null && lastAdjustAble.IsVelocityStartConditionAdjustable)
				{
					if (!updActiveList.ContainsKey(successor.ComponentId))
					{
						successor.IsModelUpdateActive = false;
						updActiveList.Add(successor.ComponentId, successor);
					}
					// Only Operand1 is set: the right neighbour's start value at Position.X moves
					// by deltaDistance and its end is left alone.
					conditionMask = new FunctionCall()
					{
						Function = successor,
						Owner = FunctionOwner.SingleCondition,
						Operand1 = new ExtremumPoint2(successor.Position.X, lastAdjustAble.VelocityStartCondition.Add(deltaDistance))
					};
					if (!functionCalls.Contains(conditionMask))
					{
						functionCalls.Add(conditionMask);
					}
				}
				// The velocity slide passes condition type 1, the jerk slide passes 2 and the
				// acceleration slide passes 3.
				return TryApplyFunctionCalls(functionCalls.ToArray(), numberFactory, 1);
			}
			finally
			{
				// Runs on success, on the early false returns and on exceptions, so no recorded
				// component is left with model updates disabled.
				foreach (var function in updActiveList.Values)
				{
					function.IsModelUpdateActive = true;
				}
			}
		}
		/// <summary>
		/// Follows the same flow as the velocity slide but reads acceleration conditions. The start
		/// side is tested through the AccelerationStartConditionFunction type and the end side
		/// through IAccelerationConditions2.
		/// </summary>
		public bool TrySlideAccelerationComponents(int[] componentIds, INumber deltaDistance, INumberSet numberFactory, SlideDirection slideDirection)
		{
			var updActiveList = new Dictionary<int, FunctionComponent>();
			try
			{
				var functionCalls = new List<FunctionCall>();
				// Reorders through the Query helpers in the same way as the velocity slide.
				componentIds = componentIds.Select(QuerySegmentIdForComponent).OrderBy(QuerySegmentIndex).Select(QueryComponentIdForSegment).ToArray();
				FunctionComponent predecessor = null;
				FunctionComponent successor = null;
				FunctionCall conditionMask = null;
				var firstModell = GetComponent<FunctionComponent>(componentIds[0]);
				var firstConnSegment = GetSegmentByComponentId(firstModell.ComponentId);
				var firstAdjustAble = firstModell as IAccelerationConditions2;
				if (firstConnSegment.LeftSegment != null)
				{
					predecessor = GetComponentBySegementId(firstConnSegment.LeftSegment.SegmentId) as FunctionComponent;
					firstAdjustAble = predecessor as IAccelerationConditions2;
				}
				else return false;
				if (predecessor != null && firstAdjustAble != null && firstAdjustAble.IsAccelerationEndConditionAdjustable)
				{
					if (!updActiveList.ContainsKey(predecessor.ComponentId))
					{
						predecessor.IsModelUpdateActive = false;
						updActiveList.Add(predecessor.ComponentId, predecessor);
					}
					conditionMask = new FunctionCall()
					{
						Function = predecessor,
						Owner = FunctionOwner.SingleCondition,
						Operand2 = new ExtremumPoint2(predecessor.EndPosition.X, firstAdjustAble.AccelerationEndCondition.Add(deltaDistance))
					};
					if (!functionCalls.Contains(conditionMask))
					{
						functionCalls.Add(conditionMask);
					}
				}
				foreach (var componentId in componentIds)
				{
					var component = GetComponent<FunctionComponent>(componentId);
					var startAdjustable = component as AccelerationStartConditionFunction;
					var endAdjustable = component as IAccelerationConditions2;
					if (startAdjustable != null && endAdjustable != null && startAdjustable.IsAccelerationStartConditionAdjustable && endAdjustable.IsAccelerationEndConditionAdjustable)
					{
						if (!updActiveList.ContainsKey(component.ComponentId))
						{
							component.IsModelUpdateActive = false;
							updActiveList.Add(component.ComponentId, component);
						}
						conditionMask = new FunctionCall()
						{
							Function = component,
							Owner = FunctionOwner.BothConditions,
							Operand1 = new ExtremumPoint2(component.Position.X, startAdjustable.AccelerationStartCondition.Add(deltaDistance)),
							Operand2 = new ExtremumPoint2(component.EndPosition.X, endAdjustable.AccelerationEndCondition.Add(deltaDistance))
						};
						if (!functionCalls.Contains(conditionMask))
						{
							functionCalls.Add(conditionMask);
						}
					}
				}
				var lastModell = GetComponent<FunctionComponent>(componentIds[componentIds.Length - 1]);
				var lastConnSegment = GetSegmentByComponentId(lastModell.ComponentId);
				var lastAdjustAble = lastModell as AccelerationStartConditionFunction;
				if (lastConnSegment.RightSegment != null)
				{
					successor = GetComponentBySegementId(lastConnSegment.RightSegment.SegmentId) as FunctionComponent;
					lastAdjustAble = successor as AccelerationStartConditionFunction;
				}
				else return false;
				// The right neighbour is moved only if it is an AccelerationStartConditionFunction
				// whose acceleration start condition is adjustable.
				if (successor != null && lastAdjustAble != null && lastAdjustAble.IsAccelerationStartConditionAdjustable)
				{
					if (!updActiveList.ContainsKey(successor.ComponentId))
					{
						successor.IsModelUpdateActive = false;
						updActiveList.Add(successor.ComponentId, successor);
					}
					conditionMask = new FunctionCall()
					{
						Function = successor,
						Owner = FunctionOwner.SingleCondition,
						Operand1 = new ExtremumPoint2(successor.Position.X, lastAdjustAble.AccelerationStartCondition.Add(deltaDistance))
					};
					if (!functionCalls.Contains(conditionMask))
					{
						functionCalls.Add(conditionMask);
					}
				}
				return TryApplyFunctionCalls(functionCalls.ToArray(), numberFactory, 3);
			}
			finally
			{
				foreach (var function in updActiveList.Values)
				{
					function.IsModelUpdateActive = true;
				}
			}
		}
		/// <summary>
		/// Follows the same flow for jerk conditions: IConditionAdjustability supplies the end side
		/// and IDegreeBounds the start side, for neighbours and inner components alike.
		/// </summary>
		public bool TrySlideJerkComponents(int[] componentIds, INumber deltaDistance, INumberSet numberFactory, SlideDirection slideDirection)
		{
			var updActiveList = new Dictionary<int, FunctionComponent>();
			try
			{
				var functionCalls = new List<FunctionCall>();
				// Reorders through the Check helpers in the same way as the other slides.
				componentIds = componentIds.Select(CheckSegmentIdForComponent).OrderBy(CheckSegmentIndex).Select(CheckComponentIdForSegment).ToArray();
				FunctionComponent predecessor = null;
				FunctionComponent successor = null;
				FunctionCall conditionMask = null;
				var firstModell = GetComponent<FunctionComponent>(componentIds[0]);
				var firstConnSegment = GetSegmentByComponentId(firstModell.ComponentId);
				var firstAdjustAble = firstModell as IConditionAdjustability;
				if (firstConnSegment.LeftSegment != null)
				{
					predecessor = GetComponentBySegementId(firstConnSegment.LeftSegment.SegmentId) as FunctionComponent;
					firstAdjustAble = predecessor as IConditionAdjustability;
				}
				else return false;
				if (predecessor != null && firstAdjustAble != null && firstAdjustAble.IsJerkEndConditionAdjustable)
				{
					if (!updActiveList.ContainsKey(predecessor.ComponentId))
					{
						predecessor.IsModelUpdateActive = false;
						updActiveList.Add(predecessor.ComponentId, predecessor);
					}
					conditionMask = new FunctionCall()
					{
						Function = predecessor,
						Owner = FunctionOwner.SingleCondition,
						Operand2 = new ExtremumPoint2(predecessor.EndPosition.X, firstAdjustAble.JerkEndCondition.Add(deltaDistance))
					};
					if (!functionCalls.Contains(conditionMask))
					{
						functionCalls.Add(conditionMask);
					}
				}
				foreach (var componentId in componentIds)
				{
					var component = GetComponent<FunctionComponent>(componentId);
					var startAdjustable = component as IDegreeBounds;
					var endAdjustable = component as IConditionAdjustability;
					if (startAdjustable != null && endAdjustable != null && startAdjustable.IsJerkStartConditionAdjustable && endAdjustable.IsJerkEndConditionAdjustable)
					{
						if (!updActiveList.ContainsKey(component.ComponentId))
						{
							component.IsModelUpdateActive = false;
							updActiveList.Add(component.ComponentId, component);
						}
						conditionMask = new FunctionCall()
						{
							Function = component,
							Owner = FunctionOwner.BothConditions,
							Operand1 = new ExtremumPoint2(component.Position.X, startAdjustable.JerkStartCondition.Add(deltaDistance)),
							Operand2 = new ExtremumPoint2(component.EndPosition.X, endAdjustable.JerkEndCondition.Add(deltaDistance))
						};
						if (!functionCalls.Contains(conditionMask))
						{
							functionCalls.Add(conditionMask);
						}
					}
				}
				var lastModell = GetComponent<FunctionComponent>(componentIds[componentIds.Length - 1]);
				var lastConnSegment = GetSegmentByComponentId(lastModell.ComponentId);
				var lastAdjustAble = lastModell as IDegreeBounds;
				if (lastConnSegment.RightSegment != null)
				{
					successor = GetComponentBySegementId(lastConnSegment.RightSegment.SegmentId) as FunctionComponent;
					lastAdjustAble = successor as IDegreeBounds;
				}
				else return false;
				if (successor != null && lastAdjustAble != null && lastAdjustAble.IsJerkStartConditionAdjustable)
				{
					if (!updActiveList.ContainsKey(successor.ComponentId))
					{
						successor.IsModelUpdateActive = false;
						updActiveList.Add(successor.ComponentId, successor);
					}
					conditionMask = new FunctionCall()
					{
						Function = successor,
						Owner = FunctionOwner.SingleCondition,
						Operand1 = new ExtremumPoint2(successor.Position.X, lastAdjustAble.JerkStartCondition.Add(deltaDistance))
					};
					if (!functionCalls.Contains(conditionMask))
					{
						functionCalls.Add(conditionMask);
					}
				}
				return TryApplyFunctionCalls(functionCalls.ToArray(), numberFactory, 2);
			}
			finally
			{
				foreach (var function in updActiveList.Values)
				{
					function.IsModelUpdateActive = true;
				}
			}
		}
		#endregion IModelFactory Members
		#region private methods
		/// <summary>
		/// Applies the calls in two phases and reports whether all of them synchronized. It reads
		/// functionCalls[0], so an empty array throws; that happens when neither neighbour nor any
		/// inner component was adjustable.
		/// </summary>
		private bool TryApplyFunctionCalls(FunctionCall[] functionCalls, INumberSet numberSet, byte conditionType)
		{
			var failed = false;
			var innerCalls = new List<FunctionCall>();
			var boundaryCalls = new List<FunctionCall>();
			// The first and last calls form the boundary pair. They are the neighbour calls only
			// when those neighbours were adjustable; otherwise an inner component's call takes
			// that place. With a single call, the same call appears twice and is synchronized
			// twice.
			boundaryCalls.Add(functionCalls[0]);
			boundaryCalls.Add(functionCalls[functionCalls.Length - 1]);
			// For example, calls [P, A, B, S] give boundaries [P, S] and inner [A, B]; Contains
			// filters the boundary calls out of the inner list.
			foreach (var call in functionCalls)
			{
				if (!boundaryCalls.Contains(call))
				{
					innerCalls.Add(call);
				}
			}
			foreach (var boundaryCall in boundaryCalls)
			{
				// Stops at the first failing boundary, so failed is true exactly when one of the
				// two failed.
				failed = CheckSegmentSynchronization(boundaryCall, numberSet, conditionType) == false;
				if (failed == true)
				{
					break;
				}
			}
			// When a boundary fails, no inner call has been synchronized yet, so only the boundary
			// pair is undone.
			if (failed)
			{
				foreach (var boundaryCall in boundaryCalls)
				{
					// Only calls marked IsValid are reverted. Operand1 is reset from Operand3 and
					// Operand2 from Operand4, then the synchronization runs again, and the result
					// of that rerun is ignored.
					if (boundaryCall.IsValid)
					{
						boundaryCall.Operand1 = boundaryCall.Operand3;
						boundaryCall.Operand2 = boundaryCall.Operand4;
						CheckSegmentSynchronization(boundaryCall, numberSet, conditionType);
					}
				}
			}
			else
			{
				// Inner calls run only after both boundary calls succeeded, and stop at the first
				// failure.
				foreach (var innerCall in innerCalls)
				{
					failed = CheckSegmentSynchronization(innerCall, numberSet, conditionType) == false;
					if (failed == true)
					{
						break;
					}
				}
				if (failed == true)
				{
					// An inner failure undoes every call marked IsValid in the whole array,
					// including boundary calls that already succeeded. It uses the same Operand3
					// and Operand4 reset as above and ignores the rerun results.
					foreach (var call in functionCalls)
					{
						if (call.IsValid)
						{
							call.Operand1 = call.Operand3;
							call.Operand2 = call.Operand4;
							CheckSegmentSynchronization(call, numberSet, conditionType);
						}
					}
				}
			}
			// True only if no boundary or inner synchronization failed; a rollback never turns the
			// result back to true.
			return failed == false;
		}
		#endregion
	}
}
