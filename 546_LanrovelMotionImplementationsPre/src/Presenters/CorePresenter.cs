/*
 * Handles four editor commands on a segmented motion graph: dragging the boundary between two
 * neighbouring segments, selecting a segment, placing a reference line with a ruler readout, and
 * changing the actual range of a measure system. Each executable handler reads typed values from
 * the parameter dictionary and works on the model factory and graph adapter taken from the
 * application state. It returns a CommandResult whose ExecutionState is set to ExecutedCorrectly
 * only on its success path. The boundary move switches off model updates on every component for
 * its whole run and switches them back on in a finally block.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Motion.Common.Base.Global;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Implementations.Presenter.Adapters;


namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{


	/// <summary>
	/// Command handlers come in pairs: a CanExecute overload taking CommandContext2 and an
	/// executable overload taking the view, the parameter dictionary and the execution mode.
	/// </summary>
	public class CorePresenter : PresenterBase
	{
		/// <summary>
		/// Pair of numbers used by the boundary move. In the dictionary of new segment geometry,
		/// EndX holds a width passed to MoveBoundary. In the dictionary of original function
		/// positions, EndX holds an end x coordinate.
		/// </summary>
		public struct StartXEndX
		{
			public INumber StartX;
			public INumber EndX;
			public StartXEndX(INumber startX, INumber endX)
			{
				this.StartX = startX;
				this.EndX = endX;
			}
		}

		#region Command handlers
		#region Command:   MoveSegmentBoundary
		#region <<DEPENDSON>> CanExecute MoveSegmentBoundary command

		/// <summary>
		/// Method performs validation for command MoveSegmentBoundary and returns true if command can be executed
		/// </summary>
		/// <param name="command">contains command object having type CommandContext2</param>
		/// <returns>returns true if command can be executed</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		[Command("MoveSegmentBoundary", CommandHandlerType.CanExecuteCommand, CommandType.GeneralCommand)]
		protected bool OnMoveSegmentBoundaryCommandHandler(CommandContext2 command)
		{
			// Allows the drag only while the graph adapter reports no segment lock; the hard cast
			// throws InvalidCastException if the adapter is not a GraphAdapter.
			return ((GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>()).IsSegmentLocked == false;
		}

		#endregion

		/// <summary> Handles the command. </summary>
		/// <param name="view"> The view. </param>
		/// <param name="parameters"> The parameters. </param>
		/// <param name="executionMode"> The execution mode. </param>
		/// <returns> executed command</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
		[Command("MoveSegmentBoundary", CommandHandlerType.ExecutableCommand, CommandType.GraphControlCommand)]
		[Command("MoveSegmentBoundary", CommandHandlerType.ExecutableCommandBeginAction, CommandType.GraphControlCommand)]
		protected ICommandResult OnMoveSegmentBoundaryCommandHandler(Lanrovel.Motion.Contracts.EditorFacade.IView view, Dictionary<ParameterName, object> parameters, CommandContext executionMode)
		{
			// The result keeps its default ExecutionState unless every check below passes.
			CommandResult result = new CommandResult();

			IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
			IGraphAdapter graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();
			INumberSet numberSet = PresenterSession.NumberSet;

			// Direct unboxing casts: the boxed values must be exactly int and float, and a missing
			// key throws KeyNotFoundException.
			int segmentId = (int)parameters[ParameterName.SegmentId];
			float targetX = (float)parameters[ParameterName.TargetX];
			float startX = (float)parameters[ParameterName.StartX];
			float minWidth = (float)parameters[ParameterName.MinSegmentWidth];


			// The first step of a drag marks the result for per-step updating; later steps leave
			// the default pattern.
			if ((ControlPointAction)parameters[ParameterName.Operation] == ControlPointAction.StartBoundMove)
			{
				result.ExecutionPattern = ExecutionPattern.UpdatePerStep;
			}

			// The dragged boundary is the right edge of segmentId's segment, so the right-hand
			// neighbour is found by adapter index plus one.
			ISegmentAdapter previousAdapter = graphAdapter.GetSegmentAdapter(segmentId);
			ISegmentAdapter nextAdapter = graphAdapter.GetSegmentAdapterByIndex(previousAdapter.Index + 1);
			ISegment previousSegment = modelFactory.GetSegment(previousAdapter.SegmentId);
			ISegment nextSegment = modelFactory.GetSegment(nextAdapter.SegmentId);

			if (previousSegment != null && nextSegment != null)
			{
				// Clamps the target so each side keeps at least minWidth. For example, with the
				// left start at 0, the right end at 10 and minWidth 1, a target of 0.4 becomes 1
				// and a target of 9.8 becomes 9. If the pair is narrower than twice minWidth, the
				// second clamp wins.
				INumber x = numberSet.CreateNumber(targetX);
				if (x.Sub(previousSegment.Position).IsLessThan(minWidth))
				{
					x = previousSegment.Position.Add(minWidth);
				}

				if (nextSegment.EndPosition.Sub(x).IsLessThan(minWidth))
				{
					x = nextSegment.EndPosition.Sub(minWidth);
				}

				// Proposed geometry for the two segments; the non-scaled branch may replace these
				// with the values the functions actually accepted.
				INumber leftStartX = previousSegment.Position;
				INumber leftWidth = x.Sub(previousSegment.Position);

				INumber rightStartX = x;
				INumber rightWidth = nextSegment.EndPosition.Sub(x);

				// Both segments must accept their new start and width, otherwise nothing is
				// changed and the result is not marked executed.
				if (previousSegment.CanMoveBoundaryTo(leftStartX, leftWidth) == true && nextSegment.CanMoveBoundaryTo(rightStartX, rightWidth) == true)
				{
					try
					{
						//Turn off Update event of model
						foreach (IComponent mathematicalFunction in modelFactory.GetComponents<IComponent>())
						{
							mathematicalFunction.IsModelUpdateActive = false;
						}

						// canMove governs the scaled path and canExecute the plain path. Both
						// start true, so if either neighbour is not an IFunctionComponent, neither
						// branch runs and the command still reports success without moving
						// anything.
						Boolean canMove = true;
						Boolean canExecute = true;

						IFunctionComponent previousMathematicalFunction = modelFactory.GetComponentBySegementId(previousSegment.SegmentId) as IFunctionComponent;
						IFunctionComponent nextMathematicalFunction = modelFactory.GetComponentBySegementId(nextSegment.SegmentId) as IFunctionComponent;
						if (previousMathematicalFunction != null && nextMathematicalFunction != null)
						{
							IInterpolationFunction previousInterpolationFunction = previousMathematicalFunction as IInterpolationFunction;
							IInterpolationFunction nextInterpolationFunction = nextMathematicalFunction as IInterpolationFunction;
							// Uses the scaled path when either neighbour is an interpolation
							// function in Scale mode.
							if ((previousInterpolationFunction != null && previousInterpolationFunction.ResizeMode == ResizeMode.Scale) || (nextInterpolationFunction != null && nextInterpolationFunction.ResizeMode == ResizeMode.Scale))
							{
								// Shift of the boundary measured from the left function's current
								// end. For example, an end at 5 and x at 6 give mousediff 1, and
								// every scaled function is shifted by +1.
								INumber mousediff = x.Sub(previousMathematicalFunction.EndPosition.X);
								// A zero shift changes nothing but still falls through to a
								// successful result.
								if (!mousediff.IsEqualTo(0))
								{
									IFunctionComponent tempMathematicalFunction = previousMathematicalFunction;

									// The first dictionary, keyed by component id, keeps original
									// start and end x for rollback. The second, keyed by segment
									// id, keeps the new start and width to commit.
									Dictionary<Int32, StartXEndX> scalableSegmentsPosition = new Dictionary<Int32, StartXEndX>();
									Dictionary<Int32, StartXEndX> scalableFunctionSegmentsPosition = new Dictionary<Int32, StartXEndX>();

									IPoint leftStartPosition = null;
									IPoint leftEndPosition = null;

									// Walks left while functions are in Scale mode, translating
									// each one whole by mousediff with its width kept. On the
									// first pass this is the dragged segment's own function, so it
									// is moved rather than resized.
									while (previousInterpolationFunction != null && previousInterpolationFunction.ResizeMode == ResizeMode.Scale)
									{
										ISegment scalableFunctionLeftSegment = modelFactory.GetSegmentByComponentId(previousInterpolationFunction.ComponentId) as ISegment;
										// Validates the segment before touching its function; a
										// refusal stops the walk with nothing changed for this
										// function.
										if (scalableFunctionLeftSegment.CanMoveBoundaryTo(scalableFunctionLeftSegment.Position.Add(mousediff), scalableFunctionLeftSegment.Width) == false)
										{
											canMove = false;
											break;
										}
										else
										{
											scalableFunctionSegmentsPosition.Add(scalableFunctionLeftSegment.SegmentId, new StartXEndX(scalableFunctionLeftSegment.Position.Add(mousediff), scalableFunctionLeftSegment.Width));
										}

										leftStartPosition = previousInterpolationFunction.Position;
										leftEndPosition = previousInterpolationFunction.EndPosition;
										previousInterpolationFunction.SetPosition(new Point2D(previousInterpolationFunction.Position.X.Add(mousediff), previousInterpolationFunction.Position.Y), new Point2D(previousInterpolationFunction.EndPosition.X.Add(mousediff), previousInterpolationFunction.EndPosition.Y));

										// An x coordinate left unchanged after SetPosition is
										// taken as the function refusing the move. The rollback
										// entry is added only after this check passes.
										if (previousInterpolationFunction.Position.X.IsEqualTo(leftStartPosition.X) == true || previousInterpolationFunction.EndPosition.X.IsEqualTo(leftEndPosition.X) == true)
										{
											canMove = false;
											break;
										}

										scalableSegmentsPosition.Add(previousInterpolationFunction.ComponentId, new StartXEndX(leftStartPosition.X, leftEndPosition.X));

										// Running out of segments on the left means no non-scaling
										// function is there to absorb the shift, so the move
										// fails.
										ISegmentAdapter scalableFunctionPreviousSegment = graphAdapter.GetSegmentAdapterByIndex(scalableFunctionLeftSegment.Index - 1);
										if (scalableFunctionPreviousSegment == null)
										{
											canMove = false;
											break;
										}

										// The loop ends at the first function that is not a scaled
										// interpolation function; that function is resized below.
										tempMathematicalFunction = modelFactory.GetComponentBySegementId(scalableFunctionPreviousSegment.SegmentId) as IFunctionComponent;
										previousInterpolationFunction = tempMathematicalFunction as IInterpolationFunction;
									}

									// The first non-scaling function on the left keeps its start,
									// and its width grows by mousediff, for example from 4 to 5.
									// If the loop never ran, this is the dragged segment's own
									// function.
									if (canMove == true && tempMathematicalFunction != null)
									{
										ISegment scalableStaticFunctionLeftSegment = modelFactory.GetSegmentByComponentId(tempMathematicalFunction.ComponentId) as ISegment;
										if (scalableStaticFunctionLeftSegment.CanMoveBoundaryTo(scalableStaticFunctionLeftSegment.Position, scalableStaticFunctionLeftSegment.Width.Add(mousediff)) == false)
										{
											canMove = false;
										}
										else
										{
											scalableFunctionSegmentsPosition.Add(scalableStaticFunctionLeftSegment.SegmentId, new CorePresenter.StartXEndX(scalableStaticFunctionLeftSegment.Position, scalableStaticFunctionLeftSegment.Width.Add(mousediff)));
											leftEndPosition = tempMathematicalFunction.EndPosition;
											tempMathematicalFunction.SetPosition(tempMathematicalFunction.Position, new Point2D(tempMathematicalFunction.EndPosition.X.Add(mousediff), tempMathematicalFunction.EndPosition.Y));

											// An unchanged end marks a refusal, but unlike in the
											// loop the rollback entry is still recorded below.
											if (tempMathematicalFunction.EndPosition.X.IsEqualTo(leftEndPosition.X) == true)
											{
												canMove = false;
											}

											scalableSegmentsPosition.Add(tempMathematicalFunction.ComponentId, new StartXEndX(tempMathematicalFunction.Position.X, leftEndPosition.X));
										}
									}

									// The right side mirrors the left. The loop tests
									// nextInterpolationFunction but moves
									// tempMathematicalFunction; on the first pass both refer to
									// the right neighbour.
									tempMathematicalFunction = nextMathematicalFunction;
									while (canMove == true && (nextInterpolationFunction != null && nextInterpolationFunction.ResizeMode == ResizeMode.Scale))
									{
										ISegment scalableFunctionRightSegment = modelFactory.GetSegmentByComponentId(tempMathematicalFunction.ComponentId) as ISegment;
										if (scalableFunctionRightSegment.CanMoveBoundaryTo(scalableFunctionRightSegment.Position.Add(mousediff), scalableFunctionRightSegment.Width) == false)
										{
											canMove = false;
											break;
										}
										else
										{
											scalableFunctionSegmentsPosition.Add(scalableFunctionRightSegment.SegmentId, new StartXEndX(scalableFunctionRightSegment.Position.Add(mousediff), scalableFunctionRightSegment.Width));
										}

										leftStartPosition = tempMathematicalFunction.Position;
										leftEndPosition = tempMathematicalFunction.EndPosition;

										tempMathematicalFunction.SetPosition(new Point2D((tempMathematicalFunction.Position.X.Add(mousediff)), tempMathematicalFunction.Position.Y), new Point2D(tempMathematicalFunction.EndPosition.X.Add(mousediff), tempMathematicalFunction.EndPosition.Y));

										if (tempMathematicalFunction.Position.X.IsEqualTo(leftStartPosition.X) == true || tempMathematicalFunction.EndPosition.X.IsEqualTo(leftEndPosition.X) == true)
										{
											canMove = false;
											break;
										}

										scalableSegmentsPosition.Add(tempMathematicalFunction.ComponentId, new StartXEndX(leftStartPosition.X, leftEndPosition.X));

										// No segment further right means nothing can absorb the
										// shift, so the move fails.
										ISegmentAdapter fucntionNextSegment = graphAdapter.GetSegmentAdapterByIndex(scalableFunctionRightSegment.Index + 1);
										if (fucntionNextSegment == null)
										{
											canMove = false;
											break;
										}

										// The next function on the right becomes the loop's
										// candidate; the loop stops once it is not in Scale mode.
										tempMathematicalFunction = modelFactory.GetComponentBySegementId(fucntionNextSegment.SegmentId) as IFunctionComponent;
										nextInterpolationFunction = tempMathematicalFunction as IInterpolationFunction;
									}

									if (canMove == true && tempMathematicalFunction != null)
									{
										ISegment scalableStaticFunctionSegment = modelFactory.GetSegmentByComponentId(tempMathematicalFunction.ComponentId) as ISegment;
										// The first non-scaling function on the right keeps its
										// end, and its start moves by mousediff. For example,
										// start 6 and width 4 with mousediff 1 give start 7 and
										// width 3, so the end stays at 10.
										if (scalableStaticFunctionSegment.CanMoveBoundaryTo(scalableStaticFunctionSegment.Position.Add(mousediff), scalableStaticFunctionSegment.Width.Sub(mousediff)) == false)
										{
											canMove = false;
										}
										else
										{
											scalableFunctionSegmentsPosition.Add(scalableStaticFunctionSegment.SegmentId, new StartXEndX(scalableStaticFunctionSegment.Position.Add(mousediff), scalableStaticFunctionSegment.Width.Sub(mousediff)));

											leftStartPosition = tempMathematicalFunction.Position;

											tempMathematicalFunction.SetPosition(new Point2D((tempMathematicalFunction.Position.X.Add(mousediff)), tempMathematicalFunction.Position.Y), tempMathematicalFunction.EndPosition);

											if (tempMathematicalFunction.Position.X.IsEqualTo(leftStartPosition.X) == true)
											{
												canMove = false;
											}

											scalableSegmentsPosition.Add(tempMathematicalFunction.ComponentId, new StartXEndX(leftStartPosition.X, tempMathematicalFunction.EndPosition.X));
										}
									}

									// Function positions were already changed during the walks.
									// Segment boundaries are committed only when every check
									// passed.
									if (canMove == true)
									{
										foreach (Int32 segmentIndex in scalableFunctionSegmentsPosition.Keys)
										{
											StartXEndX positions = scalableFunctionSegmentsPosition[segmentIndex];
											ISegment seg = modelFactory.GetSegment(segmentIndex);
											seg.MoveBoundary(positions.StartX, positions.EndX);
										}
									}
									else
									{
										// On failure, restores each recorded function to its
										// original start and end x, keeping its current y values.
										foreach (KeyValuePair<Int32, StartXEndX> item in scalableSegmentsPosition)
										{
											IFunctionComponent fnc = modelFactory.GetComponent<IFunctionComponent>(item.Key);
											fnc.SetPosition(new Point2D(item.Value.StartX, fnc.Position.Y), new Point2D(item.Value.EndX, fnc.EndPosition.Y));
										}
									}
								}
							}
							else
							{
								// Plain path: only the left function's end and the right
								// function's start move, and both follow the clamped x.
								IFunctionComponent nonScaledFunction = previousMathematicalFunction;
								IPoint nonScaledFunctionEndPosition = new Point2D(x, nonScaledFunction.EndPosition.Y);
								// If x falls outside the span from the left function's start to
								// the right function's end, the functions are left alone. The
								// segments are still moved below using the clamped values.
								if (nonScaledFunctionEndPosition.X.IsGreaterOrEqualThan(previousMathematicalFunction.Position.X) == true && nonScaledFunctionEndPosition.X.IsLessOrEqualThan(nextMathematicalFunction.EndPosition.X) == true)
								{
									IPoint originalEndPosition = nonScaledFunction.EndPosition;
									IPoint originalStartPosition = nonScaledFunction.Position;
									IPoint newEndPosition = nonScaledFunctionEndPosition;

									// originalStartPosition was read from the function just above,
									// so the start comparisons hold. The block runs whenever the
									// new end point differs from the current one.
									if (!(nonScaledFunction.Position.X.IsEqualTo(originalStartPosition.X) && nonScaledFunction.Position.Y.IsEqualTo(originalStartPosition.Y) && nonScaledFunction.EndPosition.X.IsEqualTo(newEndPosition.X) && nonScaledFunction.EndPosition.Y.IsEqualTo(newEndPosition.Y)))
									{
										//Try to Move boundary of current function ; check for validations on current function
										nonScaledFunction.SetPosition(originalStartPosition, newEndPosition);
										// An end point left unchanged after SetPosition means the
										// function refused the new end, so neither segment is
										// moved.
										if (originalEndPosition.Equals(nonScaledFunction.EndPosition))
										{
											canExecute = false;
										}
										else
										{
											// Recomputes the left width from the end the function
											// accepted.
											leftStartX = originalStartPosition.X;
											leftWidth = newEndPosition.X.Sub(leftStartX);
										}

										// The right function is adjusted only when the dragged
										// segment is not the last one by index.
										if (canExecute == true && previousAdapter.Index < modelFactory.GetSegmentCount() - 1)
										{
											IPoint nextLeftEndPosition = nextMathematicalFunction.Position;
											// Starts the right function exactly where the left one
											// now ends, so the two stay contiguous.
											nextMathematicalFunction.SetPosition(nonScaledFunction.EndPosition, nextMathematicalFunction.EndPosition);
											// If the right function refuses its new start, the
											// left function is put back to its original points.
											if (nextLeftEndPosition != null && nextLeftEndPosition.Equals(nextMathematicalFunction.Position))
											{
												canExecute = false;
												nonScaledFunction.SetPosition(originalStartPosition, originalEndPosition);
											}
											else
											{
												// The right segment's geometry is taken from the
												// points the functions accepted.
												rightStartX = nonScaledFunction.EndPosition.X;
												rightWidth = nextMathematicalFunction.EndPosition.X.Sub(rightStartX);
											}
										}
									}
								}

								if (canExecute == true)
								{
									previousSegment.MoveBoundary(leftStartX, leftWidth);
									nextSegment.MoveBoundary(rightStartX, rightWidth);
								}
							}
						}

						// The non-short-circuit & evaluates both flags, but the outcome equals &&.
						if (canExecute == true & canMove == true)
						{
							// TargetX is filled from startX and StartX from targetX, swapped
							// against the input, with Operation set to EndBoundMove.
							result.ResultParameters.Add(ParameterName.SegmentId, previousSegment.SegmentId);
							result.ResultParameters.Add(ParameterName.TargetX, startX);
							result.ResultParameters.Add(ParameterName.StartX, targetX);
							result.ResultParameters.Add(ParameterName.Operation, ControlPointAction.EndBoundMove);
							result.ResultParameters.Add(ParameterName.MinSegmentWidth, minWidth);
							result.ExecutionState = ExecutionState.ExecutedCorrectly;
						}
					}
					finally
					{
						// Turn on Update event of model
						foreach (IComponent mathematicalFunction in modelFactory.GetComponents<IComponent>())
						{
							// Re-enables updates on every component, whatever its flag was before,
							// even if an exception escapes.
							mathematicalFunction.IsModelUpdateActive = true;
						}
					}
				}
			}

			return result;
		}


		#endregion

		#region Command:   SelectSegment
		#region <<DEPENDSON>> CanExecute SelectSegment command

		/// <summary>
		/// Method performs validation for command SelectSegment and returns true if command can be executed
		/// </summary>
		/// <param name="command">contains command object having type CommandContext2</param>
		/// <returns>returns true if command can be executed</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		protected bool OnSelectSegmentCommandHandler(CommandContext2 command)
		{
			// Selection is always allowed.
			return true;
		}

		#endregion

		/// <summary> Handles the command. </summary>
		/// <param name="view"> The view. </param>
		/// <param name="parameters"> The parameters. </param>
		/// <param name="executionMode"> The execution mode. </param>
		/// <returns> executed command</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
		protected ICommandResult OnSelectSegmentCommandHandler(Lanrovel.Motion.Contracts.EditorFacade.IView view, Dictionary<ParameterName, object> parameters, CommandContext executionMode)
		{
			CommandResult result = new CommandResult();
			IGraphAdapter graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();
			// Convert accepts any boxed value convertible to int or bool, unlike the direct casts
			// used by the boundary move.
			int segmentId = Convert.ToInt32(parameters[ParameterName.SegmentId], System.Globalization.CultureInfo.InvariantCulture);
			bool selectionState = Convert.ToBoolean(parameters[ParameterName.State], System.Globalization.CultureInfo.InvariantCulture);
			// The as-cast gives null when no adapter exists or it is another implementation; then
			// nothing changes and the result is not marked executed.
			SegmentAdapter segmentAdapter = graphAdapter.GetSegmentAdapter(segmentId) as SegmentAdapter;
			if (segmentAdapter != null)
			{
				// Only a new selection may clear other selections; deselecting just clears this
				// segment's flag.
				if (selectionState == true) //newly selected so unselect remaining objects
				{
					bool canUnSelect = true;
					// In a parent graph presenter, a partially selected component on either side
					// of this segment's right boundary keeps other selections intact.
					if (this is IParentGraphPresenter)
					{
						if (graphAdapter.GetComponentAdapterBySegmentId(segmentAdapter.SegmentId).IsSelected == SelectionState.PartiallySelected)
						{
							canUnSelect = false;
						}

						if (segmentAdapter.RightSegmentAdapter != null && graphAdapter.GetComponentAdapterBySegmentId(segmentAdapter.RightSegmentAdapter.SegmentId).IsSelected == SelectionState.PartiallySelected)
						{
							canUnSelect = false;
						}
					}

					// In a derived graph presenter, any state other than Unselected or
					// PartiallySelected on either side keeps other selections intact.
					if (this is IDerivedGraphPresenter)
					{
						IComponentAdapter leftcomponent = graphAdapter.GetComponentAdapterBySegmentId(segmentAdapter.SegmentId);
						if ((leftcomponent.IsSelected != SelectionState.Unselected) && (leftcomponent.IsSelected != SelectionState.PartiallySelected))
						{
							canUnSelect = false;
						}

						if (segmentAdapter.RightSegmentAdapter != null)
						{
							leftcomponent = graphAdapter.GetComponentAdapterBySegmentId(segmentAdapter.RightSegmentAdapter.SegmentId);
							if ((leftcomponent.IsSelected != SelectionState.Unselected) && (leftcomponent.IsSelected != SelectionState.PartiallySelected))
							{
								canUnSelect = false;
							}
						}
					}

					if (canUnSelect == true)
					{
						// Clears every selected component adapter, not just those beside this
						// segment.
						foreach (int segmentAdapterId in graphAdapter.GetSelectedGraphicalObjectAdapterIds<IComponentAdapter>())
						{
							(graphAdapter.GetGraphicalObjectAdapter<IComponentAdapter>(segmentAdapterId) as ComponentAdapter).IsSelected = SelectionState.Unselected;
						}
					}
				}

				// The segment's own flag is set in both the select and the deselect case.
				segmentAdapter.IsSelected = selectionState;
				result.ExecutionState = ExecutionState.ExecutedCorrectly;
			}

			return result;
		}

		#endregion

		#region Command: SetReferenceLinePosition
		#region <<DEPENDSON>> CanExecute SetReferenceLinePosition command

		/// <summary>
		/// Method performs validation for command SetReferenceLinePosition and returns true if command can be executed
		/// </summary>
		/// <param name="command">contains command object having type CommandContext2</param>
		/// <returns>returns true if command can be executed</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		protected bool OnSetReferenceLinePositionCanExecuteHandler(CommandContext2 command)
		{
			return true;
		}
		#endregion

		/// <summary> Handles the command. </summary>
		/// <param name="view"> The view. </param>
		/// <param name="parameters"> The parameters. </param>
		/// <param name="executionMode"> The execution mode. </param>
		/// <returns> executed command </returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
		protected ICommandResult OnSetReferenceLinePositionCommandHandler(Lanrovel.Motion.Contracts.EditorFacade.IView view, Dictionary<ParameterName, object> parameters, CommandContext executionMode)
		{
			CommandResult result = new CommandResult();
			// The adapter comes from the base class here rather than from AppStateManager; the
			// as-cast gives null if it is not a GraphAdapter, and then nothing is done.
			GraphAdapter graphAdapter = GetAdapter<IGraphAdapter>() as GraphAdapter;
			IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
			if (graphAdapter != null)
			{
				// The reference point arrives under the Vector parameter.
				IPoint referncePosition = (IPoint)parameters[ParameterName.Vector];
				// Only a BoundedCurveFunction at the given segment yields a readout. It is
				// evaluated at the reference x for derivative orders 0 to 3, giving displacement,
				// velocity, acceleration and jerk, and the cast requires it to implement
				// IScaledFunction for the units.
				BoundedCurveFunction dataSourceFunction = modelFactory.GetComponentBySegementId((int)parameters[ParameterName.SegmentId]) as BoundedCurveFunction;
				if (dataSourceFunction != null)
				{
					RulerValue rulerValue = new RulerValue()
					{
						HorizontalDisplacement = referncePosition.X,
						HorizontalDisplacementUnit = ((IScaledFunction)dataSourceFunction).GetHorizontalScaleUnit(),
						VerticalDisplacement = dataSourceFunction.Evaluate(0, referncePosition.X),
						VerticalDisplacementUnit = ((IScaledFunction)dataSourceFunction).GetVerticalScaleUnit(0),
						Velocity = dataSourceFunction.Evaluate(1, referncePosition.X),
						VelocityUnit = ((IScaledFunction)dataSourceFunction).GetVerticalScaleUnit(1),
						Acceleration = dataSourceFunction.Evaluate(2, referncePosition.X),
						AccelerationUnit = ((IScaledFunction)dataSourceFunction).GetVerticalScaleUnit(2),
						Jerk = dataSourceFunction.Evaluate(3, referncePosition.X),
						JerkUnit = ((IScaledFunction)dataSourceFunction).GetVerticalScaleUnit(3)
					};
					graphAdapter.RulerValue = rulerValue;
					graphAdapter.ReferenceLinePosition = referncePosition;
				}
				else
				{
					// Without such a function, only the line position is updated and the previous
					// ruler value is kept.
					graphAdapter.ReferenceLinePosition = referncePosition;
				}

				// The phase graph overrides any readout set above with the horizontal value alone.
				if (view.ViewName.Equals(ViewName.PhaseGraph))
				{
					INumberSet numberSet = PresenterSession.NumberSet;
					MeasureSystemObjectAdapter measureSystemObjectAdapter = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemObjectAdapter>(MeasureSystemKind.Horizontal) as MeasureSystemObjectAdapter;
					// The unit stays empty when no horizontal measure system is applied.
					string unit = string.Empty;
					if (measureSystemObjectAdapter != null)
					{
						unit = measureSystemObjectAdapter.Unit;
					}

					RulerValue rulerValue = new RulerValue()
					{
						HorizontalDisplacement = referncePosition.X,
						HorizontalDisplacementUnit = unit
					};

					// A y in the range (0, 1] is snapped to 1. For example, 0.3 becomes 1, while 0
					// or 1.2 is left as is.
					if (referncePosition.Y.IsGreaterThan(0) && referncePosition.Y.IsLessOrEqualThan(1))
					{
						referncePosition = new Point2D(referncePosition.X, numberSet.CreateNumber(1));
					}

					graphAdapter.RulerValue = rulerValue;
					graphAdapter.ReferenceLinePosition = referncePosition;
				}

				// Succeeds whenever the adapter is a GraphAdapter, whether or not a readout was
				// produced.
				result.ExecutionState = ExecutionState.ExecutedCorrectly;
			}

			return result;
		}
		#endregion


		#region Command: UpdateActualRangeChange
		#region <<DEPENDSON>> CanExecute UpdateActualRangeChange command

		/// <summary>
		/// Method performs validation for command UpdateActualRangeChange and returns true if command can be executed
		/// </summary>
		/// <param name="command">contains command object having type CommandContext2</param>
		/// <returns>returns true if command can be executed</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		protected bool OnUpdateActualRangeChangeCommandValidationHandler(CommandContext2 command)
		{
			// Range changes are always allowed.
			return true;
		}
		#endregion

		/// <summary> Handles the command. </summary>
		/// <param name="view"> The view. </param>
		/// <param name="parameters"> The parameters. </param>
		/// <param name="executionMode"> The execution mode. </param>
		/// <returns> executed command </returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
		protected ICommandResult OnUpdateActualRangeChangeCommandHandler(Lanrovel.Motion.Contracts.EditorFacade.IView view, Dictionary<ParameterName, object> parameters, CommandContext executionMode)
		{
			CommandResult result = new CommandResult();
			// The model factory is taken through the session's application state manager.
			IModelFactory modelFactory = PresenterSession.GetManager<IApplicationStateManager>().GetModel<IModelFactory>();

			INumberSet numberSet = PresenterSession.NumberSet;

			// Only MinX and MaxY are applied; both must be boxed floats.
			INumber x = numberSet.CreateNumber((float)parameters[ParameterName.MinX]);
			INumber y = numberSet.CreateNumber((float)parameters[ParameterName.MaxY]);
			MeasureSystemKind category = (MeasureSystemKind)parameters[ParameterName.Category];

			// The category selects which applied measure system changes. If none is applied,
			// nothing changes and the result is not marked executed.
			MeasureSystemObjectAdapter measureSystemObjectAdapter = AppStateManager.GetAppliedMeasureSystemAdapter<IMeasureSystemObjectAdapter>(category) as MeasureSystemObjectAdapter;
			if (measureSystemObjectAdapter != null)
			{
				// The result swaps old and new values: MinX and MaxY receive the old ones, and
				// OldMinX and OldMaxY receive the new ones.
				result.ResultParameters.Add(ParameterName.Category, category);
				result.ResultParameters.Add(ParameterName.MinX, parameters[ParameterName.OldMinX]);
				result.ResultParameters.Add(ParameterName.MaxY, parameters[ParameterName.OldMaxY]);
				result.ResultParameters.Add(ParameterName.OldMinX, parameters[ParameterName.MinX]);
				result.ResultParameters.Add(ParameterName.OldMaxY, parameters[ParameterName.MaxY]);

				// Sets the range first, then calls Update on every component.
				measureSystemObjectAdapter.SetActualRange(x, y);
				foreach (IComponent mathematicalFunction in modelFactory.GetComponents<IComponent>())
				{
					mathematicalFunction.Update();
				}

				result.ExecutionState = ExecutionState.ExecutedCorrectly;
			}

			return result;
		}
		#endregion
		#endregion
	}
}
