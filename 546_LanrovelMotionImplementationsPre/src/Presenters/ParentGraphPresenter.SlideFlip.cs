/*
 * Handles the parent graph's commands for moving control points, sliding and flipping graphical
 * objects, changing the step measure range and applying a zoom range. Each can-execute check reads
 * selection state from the graph adapter held by AppStateManager. Each execute method reads its
 * inputs from the ParameterName dictionary, changes the model through IModelFactory or a measure
 * system adapter, and returns a CommandResult. Slide and flip are registered as both redo and undo
 * handlers, and they write into ResultParameters the values the opposite run reads back under the
 * same keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Contracts.View;
using Lanrovel.Motion.Implementations.Presenter.Adapters;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;


namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    /// <summary>
    ///   The parent graph presenter - this presenter is loaded into the application parent graph view
    /// </summary>
    public partial class ParentGraphPresenter : CorePresenter, IParentGraphPresenter, IPresenter
    {

        #region Commands working on the parent graph level

        #region Move Control Point Command

        /// <summary>
        /// Returns true only when at least one component is selected and every selected id resolves
        /// to a non-null, controllable adapter. The loop stops at the first missing or
        /// non-controllable adapter, so a single such object disables the command for the whole
        /// selection. An empty selection leaves ret false.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "v")]
        [Command("MoveControlPoint", CommandHandlerType.CanExecutableHandler)]
        private bool CanMoveControlPoint(CommandContext2 v)
        {
            bool ret = false;
            var graphObjectIds = AppStateManager.GetAdapter<IGraphAdapter>().GetSelectedGraphicalObjectAdapterIds<IComponentAdapter>();
            if (graphObjectIds.Length > 0)
            {
                IComponentAdapter graphObject = null;
                for (int index = 0; index < graphObjectIds.Length; index++)
                {
                    graphObject = AppStateManager.GetAdapter<IGraphAdapter>().GetGraphicalObjectAdapter<IComponentAdapter>(graphObjectIds[index]);
                    if (graphObject != null && graphObject.IsControllable)
                    {
                        ret = true;
                    }
                    else
                    {
                        ret = false;
                        break;
                    }
                }
            }
            return ret;
        }

        #endregion

        #region Slide graphical object Command

        /// <summary>
        /// Serves as both redo and undo for a slide. The moved distance is the Y difference between
        /// the final and initial physical positions, and the model factory slides all given
        /// components by it in one call. Example: an initial Y of 2 and a final Y of 5 give a moved
        /// distance of 3, which is positive, so the undo direction passed is Left.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "v")]
        [Command("SlideGraphicalObject", CommandHandlerType.RedoHandler)]
        [Command("SlideGraphicalObject", CommandHandlerType.UndoHandler)]
        private ICommandResult ExecuteSlideGraphicalObject(IView v, Dictionary<ParameterName, object> p, CommandContext e)
        {
            CommandResult commandResult = new CommandResult();
            IModelFactory factory = AppStateManager.GetModel<IModelFactory>();
            int[] graphicalObjectIds = (int[])p[ParameterName.GraphicalObjectIds];
            IPoint moveValue = (IPoint)p[ParameterName.PhysicalDistance];
            IPoint initialPhysicalPosition = (IPoint)p[ParameterName.InitialPhysicalDistance];
            IPoint finalPhysicalPosition = (IPoint)p[ParameterName.FinalPhysicalDistance];
            // Only the Y components of the two positions count; their X values play no part in the
            // slide.
            INumber movedDistance = finalPhysicalPosition.Y.Sub(initialPhysicalPosition.Y);
            ControlPointAction executionPattern = (ControlPointAction)p[ParameterName.ExecutionPattern];
            // A DoOnlyOnce request reports DoMultipleTimes on its result. The ExecutionPattern
            // parameter stored for the next run still keeps the original DoOnlyOnce value.
            if (executionPattern == ControlPointAction.DoOnlyOnce)
            {
                commandResult.ExecutionPattern = ExecutionPattern.DoMultipleTimes;
            }
            //Not moving object back to original place
            if (executionPattern == ControlPointAction.DoOnlyOnce && movedDistance.IsEqualTo(0.0f))
            {
                return commandResult;
            }
            Direction undoDirection;
            // A zero distance reaches here only when the pattern is not DoOnlyOnce, and it falls
            // to Right.
            if (movedDistance.IsGreaterThan(0.0f))
            {
                undoDirection = Direction.Left;
            }
            else
            {
                undoDirection = Direction.Right;
            }
            // The state is Completed or Failed according to TrySlideModelComponents. The view
            // refresh and the result parameters below happen in both cases.
            commandResult.ExecutionState = factory.TrySlideModelComponents(graphicalObjectIds, movedDistance, SlideMode.GraphicalObject, PresenterSession.NumberSet, undoDirection) ? ExecutionState.Completed : ExecutionState.Failed;
            // Control points are refreshed only when the view is an IParentGraphView; any other
            // view is left as it is.
            IParentGraphView parentGraphView = v as IParentGraphView;
            if (parentGraphView != null)
            {
                parentGraphView.RefreshControlPoints();
            }
            // These parameters become the inputs of the opposite run. PhysicalDistance is stored
            // as the next final position, and this run's final position becomes the next initial
            // position. So the next moved distance is PhysicalDistance.Y minus this final Y: with
            // a PhysicalDistance Y of 2 and a final Y of 5, the next run slides by -3.
            commandResult.ResultParameters.Add(ParameterName.GraphicalObjectIds, graphicalObjectIds);
            commandResult.ResultParameters.Add(ParameterName.FinalPhysicalDistance, moveValue);
            commandResult.ResultParameters.Add(ParameterName.InitialPhysicalDistance, finalPhysicalPosition);
            commandResult.ResultParameters.Add(ParameterName.PhysicalDistance, finalPhysicalPosition);
            commandResult.ResultParameters.Add(ParameterName.ExecutionPattern, executionPattern);
            return commandResult;
        }

        #endregion

        #region CanSlideGraphical object Command

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "v")]
        [Command("SlideGraphicalObject", CommandHandlerType.CanExecutableHandler)]
        private bool CanSlideGraphicalObject(CommandContext2 v)
        {
            // Returns true as soon as any slidable unique component adapter is in the Selected
            // state. Non-slidable adapters are filtered out before the selection test, so
            // selecting only those disables the command.
            foreach (IComponentAdapter imcSelectionAdapter in ((GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>()).GetUniqueGraphicalObjectAdapter<IComponentAdapter>().Where(DelegateCache.Instance.IsSlidable).ToList())
            {
                if (SelectionStateHelper.UIEquals(imcSelectionAdapter.IsSelected, SelectionState.Selected))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Flip command

        #region Flip Graphical Object

        /// <summary>
        /// Flips each component whose id resolves to both a BoundedCurveFunction and a
        /// DiscreteObjectAdapter, then re-joins its left and right neighbours to its new endpoints.
        /// Ids that fail either lookup are skipped without touching ExecutionState. The same ids
        /// and flip type are returned, so the undo run performs the same flip again.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "v")]
        [Command("FlipGraphicalObject", CommandHandlerType.RedoHandler)]
        [Command("FlipGraphicalObject", CommandHandlerType.UndoHandler)]
        private ICommandResult ExecuteFlipGraphicalObject(IView v, Dictionary<ParameterName, object> p, CommandContext e)
        {
            CommandResult commandResult = new CommandResult();
            IModelFactory factory = AppStateManager.GetModel<IModelFactory>();
            GraphAdapter graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();
            int[] graphicalObjectIds = (int[])p[ParameterName.GraphicalObjectIds];
            FlipAxis type = (FlipAxis)p[ParameterName.FlipType];
            foreach (int id in graphicalObjectIds)
            {
                BoundedCurveFunction component = factory.GetComponent<BoundedCurveFunction>(id);
                DiscreteObjectAdapter discreteObjectAdapter = graphAdapter.GetGraphicalObjectAdapter<GraphicalObjectAdapter2>(id) as DiscreteObjectAdapter;

                if (component != null && discreteObjectAdapter != null)
                {
                    // Model updates are paused while the flip and the neighbour edits are made.
                    // The finally block turns them back on even when the neighbour check returns
                    // early or a call throws.
                    component.IsModelUpdateActive = false;
                    IFunctionComponent functionComponent = factory.GetComponent<IFunctionComponent>(id);
                    // The original start and end Y values are captured before the flip, so the
                    // neighbour check sees the positions as they were.
                    INumber originalEndPosition = functionComponent.EndPosition.Y;
                    INumber originalPosition = functionComponent.Position.Y;
                    // The neighbour check uses the first unique component adapter, which need not
                    // be the one for this id. When there is none, the check is skipped and the
                    // flip goes ahead.
                    IComponentAdapter selectedGraphObject = graphAdapter.GetUniqueGraphicalObjectAdapter<IComponentAdapter>().FirstOrDefault();
                    try
                    {
                        if (type == FlipAxis.Vertical)
                        {
                            //Flip vertically
                            FlippableFunction stepComponent = component as FlippableFunction;
                            if (stepComponent != null)
                            {
                                // A failed neighbour check stops the whole command. Later ids are
                                // not processed, a message is shown to the user, and the result
                                // carries no parameters.
                                if (selectedGraphObject!=null && !CanMoveWithinNeighbours(originalEndPosition, originalPosition, selectedGraphObject as CurveAdapter))
                                {
                                    commandResult.ExecutionState = ExecutionState.Failed;
                                    PresenterSession.GetService<IDialogService>().ShowMessage(graphAdapter.OverrideControlSuspendUpdate, v, Resource.ResourceString11, MessageType.OkOption);
                                    return commandResult;
                                }
                                stepComponent.FlipVertically();
                            }
                        }
                        else if (type == FlipAxis.Horizontal)
                        {
                            //Flip Horizontally
                            HorizontallyFlippableFunction stepComponent = component as HorizontallyFlippableFunction;
                            if (stepComponent != null)
                            {
                                if ( selectedGraphObject != null && !CanMoveWithinNeighbours(originalEndPosition, originalPosition, selectedGraphObject as CurveAdapter))
                                {
                                    commandResult.ExecutionState = ExecutionState.Failed;
                                    PresenterSession.GetService<IDialogService>().ShowMessage(graphAdapter.OverrideControlSuspendUpdate, v,Resource.ResourceString11, MessageType.OkOption);
                                    return commandResult;
                                }
                                stepComponent.FlipHorizontally();
                            }
                        }
                        //Apply Child After applying side effects
                        int componentId = graphAdapter.GetSegmentIdByComponentId(id);
                        ISegment segment = factory.GetSegment(componentId);
                        ISegment leftSegment = segment.LeftSegment;
                        ISegment rightSegment = segment.RightSegment;
                        if (leftSegment != null && !component.Position.X.IsEqualTo(component.HorizontalDisplacementMeasureSystem.RangeMin))
                        {
                            BoundedCurveFunction childFunc = factory.GetComponentBySegementId(leftSegment.SegmentId) as BoundedCurveFunction;
                            if (childFunc != null)
                            {
                                childFunc.EndPosition = component.Position;
                            }
                        }
                        if (rightSegment != null && !((IFunctionComponent)component).EndPosition.X.IsEqualTo(component.HorizontalDisplacementMeasureSystem.RangeMax))
                        {
                            BoundedCurveFunction childFunc = factory.GetComponentBySegementId(rightSegment.SegmentId) as BoundedCurveFunction;
                            if (childFunc != null)
                            {
                                childFunc.Position = ((IFunctionComponent)component).EndPosition;
                            }
                        }

                        // Completed is set once per processed component; only the early return
                        // above sets Failed.
                        commandResult.ExecutionState = ExecutionState.Completed;
                    }
                    finally
                    {
                        component.IsModelUpdateActive = true;
                    }
                }
            }

            // Parameters are added only when every processed id passed the neighbour check.
            commandResult.ResultParameters.Add(ParameterName.GraphicalObjectIds, graphicalObjectIds);
            commandResult.ResultParameters.Add(ParameterName.FlipType, type);
            return commandResult;
        }

        #endregion

        #region CanFlipGraphicalObject Command(applicable for multi selection)

        /// <summary>
        /// Enabled only when exactly one handle-selected adapter is flippable. Zero, two or more
        /// flippable selections disable it, even though the execute method loops over several ids.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "v")]
        [Command("FlipGraphicalObject", CommandHandlerType.CanExecutableHandler)]
        private bool CanFlipGraphicalObject(CommandContext2 v)
        {
            return ((GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>()).GetUniqueGraphicalObjectAdapter<GraphicalObjectAdapter2>().Where(DelegateCache.Instance.IsHandleSelected2).Count(DelegateCache.Instance.IsFlippable) == 1;
        }

        #endregion

        #endregion

        #region UpdateRangeChange Command

        /// <summary>
        /// Sets the step measure system's range from the single-precision values in the parameters,
        /// converted through the session's NumberSet. Any other MeasureSystemKind, or no applied
        /// system, returns without changes and leaves ExecutionState at its initial value. It is
        /// registered only as a redo handler and returns no result parameters.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "v")]
        [Command("UpdateRangeChange", CommandHandlerType.RedoHandler)]
        private ICommandResult ExecuteUpdateRangeChange(IView v, Dictionary<ParameterName, object> p, CommandContext e)
        {
            CommandResult commandResult = new CommandResult();
            IModelFactory factory = AppStateManager.GetModel<IModelFactory>();
            INumberSet numberSet = PresenterSession.NumberSet;
            INumber rangeMax = numberSet.CreateNumber((Single)p[ParameterName.ActualRangeMax]);
            INumber rangeMin = numberSet.CreateNumber((Single)p[ParameterName.ActualRangeMin]);
            MeasureSystemKind measuirngOperation = (MeasureSystemKind)p[ParameterName.MeasureSystemObjectType];
            if (measuirngOperation == MeasureSystemKind.StepMeasureOperation)
            {
                IMeasureSystem iystem = factory.GetAppliedMeasureSystem(measuirngOperation);
                if (iystem != null)
                {
                    // RangeMax is assigned before RangeMin on the applied measure system.
                    iystem.RangeMax = rangeMax;
                    iystem.RangeMin = rangeMin;

                    commandResult.ExecutionState = ExecutionState.Completed;
                }
            }
            return commandResult;
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "v")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Consistency is maintained")]
        [Command("UpdateRangeChange", CommandHandlerType.CanExecutableHandler)]
        private bool CanUpdateRangeChange(CommandContext2 v)
        {
            // Always enabled; the execute method itself decides whether anything changes.
            return true;
        }

        #endregion

        #region ZoomIn Command

        /// <summary>
        /// Applies a zoom by setting the actual range on the step measure adapter from the adjusted
        /// min and max, and on the continuous measure adapter from Adjx and Adjy. Each axis is
        /// handled on its own, so one can change while the other stays as it was.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "v")]
        private ICommandResult ExecuteApplyRangeZoom(IView v, Dictionary<ParameterName, object> p, CommandContext e)
        {
            CommandResult commandResult = new CommandResult();
            MeasureSystemObjectAdapter graphAdapter;
            INumber adjustedRangeMin = (INumber)p[ParameterName.GraphAdjustedRangeMin];
            INumber adjustedRangeMax = (INumber)p[ParameterName.GraphAdjustedRangeMax];
            INumber adjX = (INumber)p[ParameterName.Adjx];
            INumber adjY = (INumber)p[ParameterName.Adjy];
            bool previousZoomMode = (bool)p[ParameterName.PreviousZoomMode];
            INumber[] numbers = new INumber[] { adjustedRangeMin, adjustedRangeMax };
            // Precision is the calculated precision of the pair minus 4. For example, a calculated
            // precision of 6 gives 2, and both values then pass through MathHelper.PasteBoard with
            // 2. A calculated precision of 4 or less skips this axis entirely.
            int actualPrecision = Utility.GetCalculatedPrecision(numbers) - 4;
            if (actualPrecision > 0)
            {
                adjustedRangeMin = MathHelper.PasteBoard(adjustedRangeMin, actualPrecision);
                adjustedRangeMax = MathHelper.PasteBoard(adjustedRangeMax, actualPrecision);
                // A pair that is equal after that step leaves this axis unchanged and
                // ExecutionState untouched.
                if (!adjustedRangeMin.IsEqualTo(adjustedRangeMax))
                {
                    graphAdapter = AppStateManager.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.StepMeasureOperation) as MeasureSystemObjectAdapter;

                    // The current actual range is written to the result under the same keys before
                    // it is replaced. The result therefore holds the range as it was before the
                    // zoom.
                    commandResult.ResultParameters.Add(ParameterName.GraphAdjustedRangeMin, graphAdapter.ActualRangeMin);
                    commandResult.ResultParameters.Add(ParameterName.GraphAdjustedRangeMax, graphAdapter.ActualRangeMax);
                    graphAdapter.SetActualRange(adjustedRangeMin, adjustedRangeMax);
                    ((AppStateManager.GetAdapter<IGraphAdapter>() as GraphAdapter)).IsZoomed = true;

                    commandResult.ExecutionState = ExecutionState.Completed;
                }
            }

            // Adjx and Adjy act as the minimum and maximum of the continuous axis, and they go
            // through the same precision step.
            INumber[] numbers1 = new INumber[] { adjX, adjY };
            actualPrecision = Utility.GetCalculatedPrecision(numbers1) - 4;
            if (actualPrecision > 0)
            {
                adjX = MathHelper.PasteBoard(adjX, actualPrecision);
                adjY = MathHelper.PasteBoard(adjY, actualPrecision);
                if (!adjX.IsEqualTo(adjY))
                {
                    graphAdapter = AppStateManager.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.ContinuousMeasureOperation) as MeasureSystemObjectAdapter;

                    commandResult.ResultParameters.Add(ParameterName.Adjx, graphAdapter.ActualRangeMin);
                    commandResult.ResultParameters.Add(ParameterName.Adjy, graphAdapter.ActualRangeMax);
                    graphAdapter.SetActualRange(adjX, adjY);
                    ((AppStateManager.GetAdapter<IGraphAdapter>() as GraphAdapter)).IsZoomed = true;

                    commandResult.ExecutionState = ExecutionState.Completed;
                }
            }

            ((AppStateManager.GetAdapter<IGraphAdapter>() as GraphAdapter)).IsZoomEnabled = false;
            ((AppStateManager.GetAdapter<IGraphAdapter>() as GraphAdapter)).IsLastZoomOut = previousZoomMode;
            // Whether or not either axis changed, IsZoomEnabled has just been cleared and
            // IsLastZoomOut set from PreviousZoomMode. The result always reports IsZoomMode as
            // true and carries PreviousZoomMode back.
            commandResult.ResultParameters.Add(ParameterName.IsZoomMode, true);
            commandResult.ResultParameters.Add(ParameterName.PreviousZoomMode, previousZoomMode);
            return commandResult;
        }

        /// <summary>
        /// Always enabled; ExecuteApplyRangeZoom itself skips any axis whose values fail the
        /// precision or equality checks.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "v")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Consistency is maintained")]
        private bool CanApplyRangeZoom(CommandContext2 v)
        {
            return true;
        }
        #endregion
        #endregion
    }

}
