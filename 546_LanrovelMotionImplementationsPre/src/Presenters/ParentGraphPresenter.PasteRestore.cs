/*
 * Part of the graph presenter that restores curves removed from their segments, copies them to the
 * clipboard, and checks whether a curve can be moved vertically. PasteGraphicalObjects walks the
 * selected ids in selection order. For each id it finds, it swaps the component for the stored
 * replacement in the same segment and restores its saved position and boundary conditions. It then
 * serializes a clone of the removed component into a clipboard object. The two applied measure
 * systems go to the clipboard with the curves. CanMoveWithinNeighbours relies on
 * IsWithinMeasureRange to test every reachable neighbour on both sides against the amplified-unit
 * measure range.
 */
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Implementations.Presenter;
using Lanrovel.Motion.Implementations.Presenter.Adapters;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Security;
using NLog;
using Lanrovel.Motion.Contracts.View;
using System.Xml.Linq;

namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    public partial class ParentGraphPresenter : CorePresenter, IParentGraphPresenter
    {
        #region Private methods

        /// <summary>
        /// Determines whether the moving of the curve to the given position keeps the neighbouring curves
        /// within the range of the measure system.
        /// </summary>
        /// <param name="verticalAxis">The new y start position of the curve.</param>
        /// <param name="horizontalAxis">The new y end position of the curve.</param>
        /// <param name="movableGraphicalObject">The curve to be moved.</param>
        /// <returns>
        ///  <c>true</c> if no neighbouring curve leaves the range of the measure system; otherwise, <c>false</c>.
        /// </returns>
        private bool CanMoveWithinNeighbours(INumber verticalAxis, INumber horizontalAxis, CurveAdapter movableGraphicalObject)
        {
            // The model factory resolves the segment, and the graph adapter maps each neighbouring
            // segment back to its graphical adapter.
            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
            GraphAdapter graphAdapter = (GraphAdapter) AppStateManager.GetAdapter<IGraphAdapter>();
            // The segment chain starting here decides which neighbours are checked: each segment
            // links to its left and right neighbours.
            ISegment segmentToStart = modelFactory.GetSegmentByComponentId(movableGraphicalObject.ComponentId);

            INumber leftVerticalAxis = verticalAxis;
            INumber rightVerticalAxis = horizontalAxis;

            // The left offset applies to every segment on the left and the right offset to every
            // segment on the right. For example, a curve starting at Y 10 that is asked to start
            // at 15 gives a left offset of 5.
            INumber newAccumulatedYPositionLeft = leftVerticalAxis.Sub(movableGraphicalObject.Position.Y);
            INumber newAccumulatedYPositionRight = rightVerticalAxis.Sub(movableGraphicalObject.EndPosition.Y);

            // The first-level components to check are the ones left and right of the movable one.
            // On the right side we check the components Right.Right.Right...
            if (segmentToStart.RightSegment != null)
            {
                // The walk continues only while indices keep rising, so a chain that links back to
                // a lower index ends the right-hand walk instead of looping.
                for (ISegment componentSegmentToMove = segmentToStart.RightSegment; (
                    componentSegmentToMove != null) && (componentSegmentToMove.Index > segmentToStart.Index);
                    componentSegmentToMove = componentSegmentToMove.RightSegment)
                {
                    GraphicalObjectAdapter componentToMove = graphAdapter.GetComponentAdapterBySegmentId(componentSegmentToMove.SegmentId) as GraphicalObjectAdapter;
                    // A segment without a graphical adapter ends the walk on this side, and
                    // segments beyond it are not checked.
                    if (componentToMove == null) break;
                    // The first neighbour that would leave the range rejects the move, and any
                    // remaining neighbours are not examined.
                    if (!IsWithinMeasureRange(componentToMove, newAccumulatedYPositionRight)) return false;
                }
            }

            // On the left side we check the components left.left.left.left...
            if (segmentToStart.LeftSegment != null)
            {
                // This mirrors the right-hand walk: indices must keep falling, and the left offset
                // is applied.
                for (ISegment componentSegmentToMove = segmentToStart.LeftSegment; (componentSegmentToMove != null) &&
                    (componentSegmentToMove.Index < segmentToStart.Index); componentSegmentToMove = componentSegmentToMove.LeftSegment)
                {
                    GraphicalObjectAdapter componentToMove = graphAdapter.GetComponentAdapterBySegmentId(componentSegmentToMove.SegmentId) as GraphicalObjectAdapter;
                    if (componentToMove == null) break;
                    // The left-side neighbours are shifted by the start-point offset rather than
                    // the end-point offset.
                    if (!IsWithinMeasureRange(componentToMove, newAccumulatedYPositionLeft)) return false;
                }
            }
            // This is reached when no checked neighbour leaves the range, including when the curve
            // has no neighbours at all.
            return true;
        }

        /// <summary>
        /// Checks if the moved point of the given graphical object is within the provided limits.
        /// </summary>
        /// <param name="movedComponentAdapter">The moved component adapter.</param>
        /// <param name="adjustment">The y position adjustment.</param>
        /// <returns>
        ///   <c>true</c> if the provided movement is within limits; otherwise, <c>false</c>.
        /// </returns>
        private bool IsWithinMeasureRange(GraphicalObjectAdapter movedComponentAdapter, INumber adjustment)
        {
            // The range always comes from the measure system with the amplified unit, whichever
            // neighbour is being tested.
            IMeasureSystemAdapter unitAdapter = AppStateManager.GetAdapter<IGraphAdapter>().GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.WithAmplifiedUnit);
            // A positive shift tests only the upper bound against RangeMax, and any other shift
            // tests only the lower bound against RangeMin. For example, an upper bound of 90
            // shifted by 15 with RangeMax 100 gives 105 and fails. A zero shift fails only if the
            // lower bound is already below RangeMin.
            return adjustment.IsGreaterThan(0) ? !movedComponentAdapter.UpperBound.Add(adjustment).IsGreaterThan(unitAdapter.RangeMax) :
                !movedComponentAdapter.LowerBound.Add(adjustment).IsLessThan(unitAdapter.RangeMin);
        }

        /// <summary>
        /// Restores the removed curves and puts copies of them together with the measure systems to the clipboard.
        /// </summary>
        /// <param name="view">The view calling the command.</param>
        /// <param name="parameters">The parameters collection sent with the command.</param>
        /// <param name="sender">The sender which initialized the command.</param>
        /// <returns>
        /// The result of command's execution.
        /// </returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [Command("PasteGraphicalObject", CommandHandlerType.Execute,
        CommandType.Simple)]
        private ICommandResult PasteGraphicalObjects(IView view,
          Dictionary<ParameterName, object> parameters, CommandContext sender)
        {
            CommandResult result = new CommandResult();
            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
            GraphAdapter graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();
            // Both parameters must be present with these exact types, or the lookup or cast throws
            // before anything is changed.
            int[] selectedIntGraphicalObjectIds = (int[])parameters[ParameterName.SelectedIds];
            List<RemovedElementsInfo> removedElementsInfoList =
                  (List<RemovedElementsInfo>)parameters[ParameterName.RemovedElementsInfoList];

            List<IFunctionComponent> selectedModelComponents = new List<IFunctionComponent>();
            // index counts only the ids that resolved to a component, so removedElementsInfoList
            // must hold one entry per found component, in the same order.
            int index = 0;
            IFunctionComponent component = null;
            IFunctionComponent movedComponent = null;
            // This list gets one entry per restored component, and it becomes the clipboard
            // payload after the loop.
            List<CurveClipboardObject> curveClipboardObjectList = new List<CurveClipboardObject>();
            // For curve clipboard object we need the same order of selection, so not using the selectedGraphicalObjectAdapters
            foreach (int selectedIntGraphicalObjectId in selectedIntGraphicalObjectIds)
            {
                // Ids that do not resolve to a function component are skipped without consuming an
                // entry of removedElementsInfoList.
                component = modelFactory.GetComponent<IFunctionComponent>(selectedIntGraphicalObjectId);
                if (null != component)
                {
                    // The segment is read before removal, so the replacement component can be
                    // attached to the same segment afterwards.
                    ISegment segment = modelFactory.GetSegmentByComponentId(component.ComponentId);
                    modelFactory.RemoveComponent(component.ComponentId);
                    selectedModelComponents.Add(component);

                    // The List indexer throws if fewer info entries exist than found components.
                    RemovedElementsInfo removedElementInfo = removedElementsInfoList[index];
                    movedComponent = removedElementInfo.MathematicalObject;

                    // The stored mathematical object takes the removed component's place in the
                    // model before its adapter is looked up and its comment is restored.
                    modelFactory.AddComponent(movedComponent);
                    DiscreteObjectAdapter discreteObjectAdapter = graphAdapter.GetGraphicalObjectAdapter<GraphicalObjectAdapter2>(movedComponent.ComponentId)
                        as DiscreteObjectAdapter;
                    if (discreteObjectAdapter != null)
                    {
                        discreteObjectAdapter.Comment = removedElementInfo.Comment;
                    }

                    // The replacement goes into the segment captured before removal.
                    AppStateManager.GetModel<IModelFactory>().AttachComponentToSegment(movedComponent.ComponentId, segment.SegmentId);

                    // The position is restored before model updates are switched off, so this
                    // change still triggers model updates.
                    movedComponent.SetPosition(removedElementInfo.ComponentState.LeftPosition,
                        removedElementInfo.ComponentState.RightPosition);

                    // The finally block turns model updates back on even if the clone or the
                    // condition restore throws.
                    try
                    {
                        // The clone is taken from the removed component, not from the replacement,
                        // so the clipboard holds the removed curve's values. The cast throws if
                        // the component does not implement ICloneable.
                        IFunctionComponent pastedComponent = (IFunctionComponent)((ICloneable)component).Clone();
                        // curve copy
                        if (null != pastedComponent)
                        {
                            BoundedCurveFunction pcurve = pastedComponent as BoundedCurveFunction;
                            IVelocityStartFunction pvs = pastedComponent as IVelocityStartFunction;
                            IVelocityEndFunction pve = pastedComponent as IVelocityEndFunction;
                            IAccelerationStartAdjustable plas = pastedComponent as IAccelerationStartAdjustable;
                            IAccelerationEndAdjustable plae = pastedComponent as IAccelerationEndAdjustable;
                            IJerkStartAdjustable pljs = pastedComponent as IJerkStartAdjustable;
                            IJerkEndAdjustable pljes = pastedComponent as IJerkEndAdjustable;

                            // All values are written with the invariant culture. A value becomes
                            // an empty string when the clone lacks the matching end-position or
                            // condition interface, and also when a jerk condition is null.
                            CurveClipboardObject cco = new CurveClipboardObject
                            {
                                CurveId = pastedComponent.ComponentId.ToString(CultureInfo.InvariantCulture),
                                CurveMode = pastedComponent.ModelTypeKey.ToString(CultureInfo.InvariantCulture),
                                XStartPosition = pastedComponent.Position.X.ToString(CultureInfo.InvariantCulture),
                                YStartPosition = pastedComponent.Position.Y.ToString(CultureInfo.InvariantCulture),
                                XEndPosition = pcurve != null ? pcurve.EndPosition.X.ToString(CultureInfo.InvariantCulture) : string.Empty,
                                YEndPosition = pcurve != null ? pcurve.EndPosition.Y.ToString(CultureInfo.InvariantCulture) : string.Empty,
                                VelocityStartCondition = pvs != null ? pvs.VelocityStartCondition.ToString(CultureInfo.InvariantCulture) : string.Empty,
                                VelocityEndCondition = pve != null ? pve.VelocityEndCondition.ToString(CultureInfo.InvariantCulture) : string.Empty,
                                AccelerationStartCondition = plas != null ? plas.AccelerationStartCondition.ToString(CultureInfo.InvariantCulture) : string.Empty,
                                AccelerationEndCondition = plae != null ? plae.AccelerationEndCondition.ToString(CultureInfo.InvariantCulture) : string.Empty,
                                JerkStartCondition = (pljs != null) ? pljs.JerkStartCondition != null ? pljs.JerkStartCondition.ToString(CultureInfo.InvariantCulture) : string.Empty : string.Empty,
                                JerkEndCondition = (pljes != null) ? pljes.JerkEndCondition != null ? pljes.JerkEndCondition.ToString(CultureInfo.InvariantCulture) : string.Empty : string.Empty,
                                CurveVersion = graphAdapter.GetClassVersion(pastedComponent.ModelTypeKey),
                                Comment = discreteObjectAdapter != null ? discreteObjectAdapter.Comment : removedElementInfo.Comment
                            };
                            curveClipboardObjectList.Add(cco);
                        }


                        // Model updates stay off while the saved conditions are written back one
                        // by one.
                        movedComponent.IsModelUpdateActive = false;
                        IVelocityStartFunction startSpeed = movedComponent as IVelocityStartFunction;
                        // A condition is written back only where the component reports it as
                        // adjustable, and non-adjustable conditions keep their current values.
                        if (startSpeed != null && startSpeed.IsVelocityStartConditionAdjustable)
                        {
                            startSpeed.VelocityStartCondition = removedElementInfo.ComponentState.LeftVelocity;
                        }

                        IVelocityEndFunction endSpeed = movedComponent as IVelocityEndFunction;
                        if (endSpeed != null && endSpeed.IsVelocityEndConditionAdjustable)
                        {
                            endSpeed.VelocityEndCondition = removedElementInfo.ComponentState.RightVelocity;
                        }

                        IAccelerationStartAdjustable startAcc = movedComponent as IAccelerationStartAdjustable;
                        if (startAcc != null && startAcc.IsAccelerationStartConditionAdjustable)
                        {
                            startAcc.AccelerationStartCondition = removedElementInfo.ComponentState.LeftAcceleration;
                        }

                        IAccelerationEndAdjustable endAcc = movedComponent as IAccelerationEndAdjustable;
                        if (endAcc != null && endAcc.IsAccelerationEndConditionAdjustable)
                        {
                            endAcc.AccelerationEndCondition = removedElementInfo.ComponentState.RightAcceleration;
                        }

                        IJerkStartAdjustable startJerk = movedComponent as IJerkStartAdjustable;
                        if (startJerk != null && startJerk.IsJerkStartConditionAdjustable)
                        {
                            startJerk.JerkStartCondition = removedElementInfo.ComponentState.LeftJerk;
                        }

                        IJerkEndAdjustable endJerk = movedComponent as IJerkEndAdjustable;
                        if (endJerk != null && endJerk.IsJerkEndConditionAdjustable)
                        {
                            endJerk.JerkEndCondition = removedElementInfo.ComponentState.RightJerk;
                        }

                        // The cast assumes every restored component has a ComponentAdapter, and a
                        // different adapter type throws here.
                        ComponentAdapter movedComponentAdapter = (ComponentAdapter)graphAdapter.GetGraphicalObjectAdapter<IComponentAdapter>
                            (movedComponent.ComponentId);
                        // Focused is cleared first, and the next assignment then leaves the curve
                        // only in the plain Selected state.
                        if (SelectionStateHelper.HasState(movedComponentAdapter.IsSelected, SelectionState.Focused))
                        {
                            movedComponentAdapter.IsSelected = SelectionStateHelper.DisableState(movedComponentAdapter.IsSelected, SelectionState.Focused);
                        }
                        movedComponentAdapter.IsSelected = SelectionState.Selected;
                        // -1 leaves no control point of the curve selected.
                        movedComponentAdapter.SelectedControlPointIndex = -1;
                    }
                    finally
                    {
                        // Model updates are re-enabled here whether or not the restore succeeded.
                        movedComponent.IsModelUpdateActive = true;
                    }
                    // The index advances only after a found component has been fully handled,
                    // which keeps it aligned with removedElementsInfoList.
                    index++;
                }
            }
            // The command reports completion regardless of how many ids resolved.
            result.ExecutionState = ExecutionState.Completed;

            // The base-unit measure system is stored as the Y system for the clipboard.
            IMeasureSystemAdapter unitAdapterY = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(
              MeasureSystemKind.WithBaseUnit);
            MeasurementSystemClipboardObject measurementSystemClipboardObjectY = new MeasurementSystemClipboardObject
            {
                RangeMin = unitAdapterY.RangeMin.ToString(CultureInfo.InvariantCulture),
                RangeMax = unitAdapterY.RangeMax.ToString(CultureInfo.InvariantCulture),
                Unit = unitAdapterY.Unit
            };

            // The amplified-unit measure system is stored as the X system. CanMoveWithinNeighbours
            // checks against this same system.
            IMeasureSystemAdapter unitAdapterX = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(
              MeasureSystemKind.WithAmplifiedUnit);
            MeasurementSystemClipboardObject measurementSystemClipboardObjectX = new MeasurementSystemClipboardObject
            {
                RangeMin = unitAdapterX.RangeMin.ToString(CultureInfo.InvariantCulture),
                RangeMax = unitAdapterX.RangeMax.ToString(CultureInfo.InvariantCulture),
                Unit = unitAdapterX.Unit
            };

            // add the clipboard object
            IViewService viewService = PresenterSession.GetService<IViewService>();
            // The clipboard gets the curves in selection order, even when the list is empty
            // because no id resolved.
            viewService.AddCurveClipboardObject(ClipboardAction.Copy, curveClipboardObjectList.ToArray(),
               measurementSystemClipboardObjectY, measurementSystemClipboardObjectX);
            // for creating graphical object updates
            result.ResultParameters.Add(ParameterName.SelectedIds, selectedIntGraphicalObjectIds.ToArray());
            // The result carries a fresh copy of the selected ids, including any that did not
            // resolve to a component.
            return result;
        }

        /// <summary>
        /// Pastes the graphical object command can execute.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <returns>
        ///   <c>true</c> if the clipboard contains curve data and exactly one curve is selected; otherwise <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [Command("PasteGraphicalObject", CommandHandlerType.CanExecute,
         CommandType.Simple)]
        private bool CanPasteGraphicalObjects(CommandContext2 sender)
        {
            IViewService viewService = PresenterSession.GetService<IViewService>();
            // Without curve data on the clipboard, the selection is not examined.
            if (viewService.IsClipboardContainsData(typeof(CurveClipboardObject)))
            {
                // Pasting is allowed only when exactly one curve adapter is in the Selected state,
                // so zero or several selected curves disable it.
                return AppStateManager.GetAdapter<IGraphAdapter>().GetSelectedGraphicalObjectAdapterCount<CurveAdapter>(SelectionState.Selected) == 1;
            }
            // This is returned whenever the clipboard holds no curve data.
            return false;
        }



        #endregion

    }
}
