/*
 * Handles editor commands for a motion profile graph. Each command has an Execute handler that
 * takes a parameter dictionary and returns a CommandResult, paired with an IsExecutable check, and
 * three of them are registered for both Execute and Undo. Handlers fetch the shared model factory
 * and graph adapter from AppStateManager. They change model values (range limits, derivative
 * support flags, velocity, acceleration and jerk conditions, segment positions) or adapter
 * selection and zoom state, and report an ExecutionState. The control point, slide and segment
 * move handlers switch IsModelUpdateActive off on every component while they work and back on in a
 * finally block. Handlers meant for undo put previous or swapped values into ResultParameters
 * under the keys they read, so passing those parameters back in reverses the change.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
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

namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    /// <summary>
    /// Provides methods to query and change the state of the concrete graph it is connected to.
    /// </summary>
    public class DerivedGraphPresenter : CorePresenter, IDerivedGraphPresenter, IPresenter
    {
        /// <summary>
        /// Reads the new range limits as floats and turns them into INumber through the session
        /// number set; the dictionary values must be boxed float, since they are unboxed directly.
        /// Only the ProfilePosition quantity is handled. For any other kind, or when no applied
        /// measure system is found, the result comes back without ExecutionState set to Success.
        /// The view and command source are not read.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "Presenter.view", Justification = "view is needed for undo stack")]
        [Command("UpdateRangeChange", CommandHandlerType.Execute, CommandType.Absolute)]
        private ICommandResult UpdateRangeChangeExecute(IView view, Dictionary<ParameterName, object> parameters, CommandContext commandSource)
        {
            var result = new CommandResult();

            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
            // The limits are created by the session number set, the same one passed to the slide
            // operations further down.
            INumberSet numberSet = (INumberSet)PresenterSession.NumberSet;
            INumber newRangeMin = numberSet.CreateNumber((float)parameters[ParameterName.NewRangeMin]);
            INumber newRangeMax = numberSet.CreateNumber((float)parameters[ParameterName.NewRangeMax]);
            MeasureSystemKind physicalQuantity = (MeasureSystemKind)parameters[ParameterName.PhysicalQuantity];
            if (physicalQuantity == MeasureSystemKind.ProfilePosition)
            {
                IMeasureSystem measureSystem = modelFactory.GetAppliedMeasureSystem(physicalQuantity);
                if (measureSystem != null)
                {
                    // RangeMax is written before RangeMin. The previous limits are not put into
                    // the result, so this handler returns no values for reversing the change.
                    measureSystem.RangeMax = newRangeMax;
                    measureSystem.RangeMin = newRangeMin;
                    result.ExecutionState = ExecutionState.Success;
                }
            }
            return result;
        }

        /// <summary>
        /// Always reports the range update as executable; the context argument is not examined.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "Presenter.view", Justification = "view is needed for undo stack")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Not necessary to be a global method")]
        [Command("UpdateRangeChange", CommandHandlerType.IsExecutable, CommandType.Absolute)]
        private bool UpdateRangeChangeIsExecutable(CommandContext2 view)
        {
            return true;
        }

        /// <summary>
        /// Registered as the Undo handler of UpdateProfile. For each of the three derivative flags
        /// present in the parameters, it first stores the adapter's current support flag in the
        /// result under the same key, then applies the requested value. The result therefore holds
        /// exactly the values needed to restore the earlier state. Flags absent from the parameters
        /// are left alone and not reported. If no graph adapter is available, nothing changes and
        /// Success is not set.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "Presenter.view", Justification = "view is needed for undo stack")]
        [Command("UpdateProfile", CommandHandlerType.Undo, CommandType.Absolute)]
        private ICommandResult UpdateProfile_MasterExecute(IView view, Dictionary<ParameterName, object> parameters, CommandContext commandSource)
        {
            CommandResult result = new CommandResult();
            GraphAdapter graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();

            if (graphAdapter != null)
            {
                // The read must come before the write, or the result would record the new value
                // instead of the old one. Example: support is currently true and the parameter is
                // false, so the result gets true and the adapter becomes false.
                if (parameters.ContainsKey(ParameterName.IsProfilePositionSupported))
                {
                    result.ResultParameters.Add(ParameterName.IsProfilePositionSupported, graphAdapter.CheckDerivativeSupported((int)MeasureSystemKind.ProfilePosition));
                    graphAdapter.SetDerivativeSupported((int)MeasureSystemKind.ProfilePosition, (bool)parameters[ParameterName.IsProfilePositionSupported]);
                }

                if (parameters.ContainsKey(ParameterName.IsProfileVelocitySupported))
                {
                    result.ResultParameters.Add(ParameterName.IsProfileVelocitySupported, graphAdapter.CheckDerivativeSupported((int)MeasureSystemKind.ProfileVelocity));
                    graphAdapter.SetDerivativeSupported((int)MeasureSystemKind.ProfileVelocity, (bool)parameters[ParameterName.IsProfileVelocitySupported]);
                }

                if (parameters.ContainsKey(ParameterName.IsProfileAccelerationSupported))
                {
                    result.ResultParameters.Add(ParameterName.IsProfileAccelerationSupported, graphAdapter.CheckDerivativeSupported((int)MeasureSystemKind.ProfileAcceleration));
                    graphAdapter.SetDerivativeSupported((int)MeasureSystemKind.ProfileAcceleration, (bool)parameters[ParameterName.IsProfileAccelerationSupported]);
                }
                // Success is set even when none of the three keys was present, in which case the
                // result carries no parameters.
                result.ExecutionState = ExecutionState.Success;
            }

            return result;
        }

        /// <summary>
        /// Always reports the profile update as executable.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "Presenter.view", Justification = "view is needed for undo stack")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Not necessary to be a global method")]
        [Command("UpdateProfile", CommandHandlerType.IsExecutable, CommandType.Absolute)]
        private bool UpdateProfile_MasterIsExecutable(CommandContext2 view)
        {
            return true;
        }

        /// <summary>
        /// Rebuilds the selection of component adapters from the ids in the parameters. An optional
        /// GradientTypes entry changes how the id list is read. With a horizontal gradient, a
        /// non-contiguous pick drops the components that are already selected. With a vertical
        /// gradient, the pick widens to every segment between the lowest and highest index.
        /// Afterwards the selected track and all segments are deselected, each component gets its
        /// new state, and its selected control point index is cleared.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "Presenter.view", Justification = "view is needed for undo stack")]
        private ICommandResult GraphicalObjectsSelectedChangedExecute(IView view, Dictionary<ParameterName, object> parameters, CommandContext commandSource)
        {
            CommandResult result = new CommandResult();
            GraphAdapter graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();

            int[] selectedComponentIds = (int[])parameters[ParameterName.ComponentIds];
            SelectionState isSelected = (SelectionState)parameters[ParameterName.IsSelected];
            // Without a GradientTypes entry the scope stays None and the id list is used as given.
            ChangeScope gradientTypes = ChangeScope.None;

            if (parameters.ContainsKey(ParameterName.GradientTypes))
            {
                gradientTypes = (ChangeScope)parameters[ParameterName.GradientTypes];
            }

            if (gradientTypes == ChangeScope.HorizontalGradient)
            {
                // Maps each component to its segment and then to the segment's index, sorted
                // ascending, so that gaps in the picked range can be found by comparing
                // neighbours.
                int[] oldSelectedComponentIds = selectedComponentIds.Select(x => graphAdapter.GetSegmentIdByComponentId(x)).Select(x => graphAdapter.GetSegmentAdapter(x).Index).OrderBy(x => x).ToArray();
                int[] selectedIds = graphAdapter.GetSelectedGraphicalObjectAdapterIds<IComponentAdapter>();

                // Example: indices 2, 3 and 5. The step from 3 to 5 is not 1, so every id the
                // adapter already reports as selected is removed from the list, and the loop stops
                // at that first gap. Indices 2, 3 and 4 leave the list unchanged, and a single id
                // never enters the loop.
                for (int i = 1; i < oldSelectedComponentIds.Length; i++)
                {
                    if ((oldSelectedComponentIds[i] - oldSelectedComponentIds[i - 1]) != 1)
                    {
                        selectedComponentIds = selectedComponentIds.Where(x => selectedIds.Contains(x) == false).ToArray();
                        break;
                    }
                }
            }

            if (gradientTypes == ChangeScope.VerticalGradient)
            {
                // Uses the same index mapping as the horizontal case. The loop then reads the
                // first and last entries, so this branch relies on at least one id being passed.
                int[] oldSelectedComponentIds = selectedComponentIds.Select(x => graphAdapter.GetSegmentIdByComponentId(x)).Select(x => graphAdapter.GetSegmentAdapter(x).Index).OrderBy(x => x).ToArray();

                List<int> newSelectedComponents = new List<int>();
                // Example: picked indices 2 and 5. The list is replaced by the components of
                // segments 2, 3, 4 and 5, filling the gap. Each one is looked up index, then
                // segment id, then component id.
                for (int k = oldSelectedComponentIds[0]; k <= oldSelectedComponentIds[oldSelectedComponentIds.Length - 1]; k++)
                {
                    newSelectedComponents.Add(graphAdapter.GetComponentAdapterBySegmentId(graphAdapter.GetSegmentAdapterByIndex(k).SegmentId).ComponentId);
                }

                selectedComponentIds = newSelectedComponents.ToArray();
            }

            // Only the first selected track found is cleared, and the cast expects it to be a
            // TappetAdapter.
            ITrackAdapter selectedTrack = graphAdapter.AllTrackAdapters.FirstOrDefault(track => track.IsSelected);
            if (selectedTrack != null)
            {
                ((selectedTrack as TappetAdapter)).IsSelected = false;
            }

            // All segment selections are cleared before components are processed, so the segment
            // checks in the loop below read the values left by this reset.
            foreach (ISegmentAdapter segment in graphAdapter.AllSegmentAdapters)
            {
                ((segment as SegmentAdapter)).IsSelected = false;
            }

            foreach (ComponentAdapter c in graphAdapter.GetGraphicalObjectAdapters<IComponentAdapter>())
            {
                // Value axis components are always deselected, even when their id is in the list.
                if (c is IValueAxisAdapter)
                {
                    c.IsSelected = SelectionState.NotSelected;
                }
                else if (selectedComponentIds.Contains(c.ComponentId))
                {
                    // On a deselect request, a component is left as it is when its own segment or
                    // its left neighbour segment is selected. The continue also skips the
                    // SelectedControlPointIndex reset at the end of the loop, so such a component
                    // keeps its control point choice.
                    if (isSelected == SelectionState.NotSelected)
                    {
                        int segmentId = graphAdapter.GetSegmentIdByComponentId(c.ComponentId);
                        ISegmentAdapter segmentAdapter = graphAdapter.GetSegmentAdapter(segmentId);
                        if (segmentAdapter.IsSelected || (segmentAdapter.LeftSegmentAdapter != null && segmentAdapter.LeftSegmentAdapter.IsSelected))
                        {
                            continue;
                        }
                        c.IsSelected = SelectionState.NotSelected;
                    }
                    else
                    {
                        c.IsSelected = isSelected;
                    }
                }
                else
                {
                    // Components not named in the list lose their selection, so the list replaces
                    // the previous selection rather than adding to it.
                    c.IsSelected = SelectionState.NotSelected;
                }
                // -1 stands for no selected control point.
                c.SelectedControlPointIndex = -1;
            }
            result.ExecutionState = ExecutionState.Success;

            return result;
        }

        /// <summary>
        /// Executable only when the graph holds at least one CurveAdapter.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "Presenter.data", Justification = "data is needed for canexecute")]
        private bool GraphicalObjectsSelectedChangedIsExecutable(CommandContext2 data)
        {
            GraphAdapter graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();
            return graphAdapter.GetGraphicalObjectAdapterCount<CurveAdapter>() > 0;
        }

        /// <summary>
        /// Sets which control point of a component is selected. The component id goes through
        /// Convert.ToInt32, so any convertible value is accepted, while the control point index
        /// must be a boxed int. The change is applied only when the adapter exists and
        /// SelectionStateHelper.IsChange reports that its state differs from NotSelected. Otherwise
        /// the result comes back without Success.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "Presenter.view", Justification = "view is needed for undo stack")]
        private ICommandResult ControlPointSelectedChangedExecute(IView view, Dictionary<ParameterName, object> parameters, CommandContext commandSource)
        {
            CommandResult result = new CommandResult();
            GraphAdapter graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();
            int componentId = Convert.ToInt32(parameters[ParameterName.ComponentId], CultureInfo.InvariantCulture);
            int controlPointIndex = (int)parameters[ParameterName.ControlPointIndex];
            ComponentAdapter gObject = graphAdapter.GetGraphicalObjectAdapter<IComponentAdapter>(componentId) as ComponentAdapter;
            if (gObject != null && SelectionStateHelper.IsChange(gObject.IsSelected, SelectionState.NotSelected))
            {
                gObject.SelectedControlPointIndex = controlPointIndex;
                result.ExecutionState = ExecutionState.Success;
            }

            return result;
        }

        /// <summary>
        /// Executable exactly when one graphical object adapter is selected; zero or several
        /// selected objects give false.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "Presenter.data", Justification = "data is needed for canexecute")]
        private bool ControlPointSelectedChangedIsExecutable(CommandContext2 data)
        {
            bool result = false;

            if (AppStateManager.GetAdapter<IGraphAdapter>().GetSelectedGraphicalObjectAdapterCount<GraphicalObjectAdapter2>() != 1)
            {
                result = false;
            }
            else
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Handles MoveControlPoint and is registered for both Execute and Undo. It finds the model
        /// component, its segment and the segment adapter, then uses the adapter's selection state
        /// to decide which condition to change. HorizontalGradient handles velocity,
        /// VerticalGradient acceleration and Parabola jerk. Control point 0 means the start
        /// condition and 1 the end condition. The command source and MoveCondition decide between
        /// writing the model now and only recording result parameters.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "Presenter.view", Justification = "view is needed for undo stack")]
        [Command("MoveControlPoint", CommandHandlerType.Execute, CommandType.Absolute)]
        [Command("MoveControlPoint", CommandHandlerType.Undo, CommandType.Absolute)]
        private ICommandResult MoveControlPointExecute(IView view, Dictionary<ParameterName, object> parameters, CommandContext commandSource)
        {
            CommandResult result = new CommandResult();

            int componentId = Convert.ToInt32(parameters[ParameterName.ComponentId], CultureInfo.InvariantCulture);
            int controlPointIndex = Convert.ToInt32(parameters[ParameterName.ControlPointIndex], CultureInfo.InvariantCulture);
            // Position is the value to apply; Offset is not used for the model and is only written
            // back into the result.
            INumber position = (INumber)parameters[ParameterName.Position];
            INumber offset = (INumber)parameters[ParameterName.Offset];
            SelectionState isSelected = (SelectionState)parameters[ParameterName.IsSelected];
            ControlPointAction controlCondition = (ControlPointAction)parameters[ParameterName.MoveCondition];

            if (controlCondition == ControlPointAction.Restricted)
            {
                result.ExecutionPattern = ExecutionPattern.NoFeedback;
            }

            // The model component and the graph adapter are looked up by the same id, and the
            // adapter is expected to be a DiscreteObjectAdapter.
            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
            GraphAdapter graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();

            IComponent component = modelFactory.GetComponent<IComponent>(componentId);

            DiscreteObjectAdapter gObject = graphAdapter.GetGraphicalObjectAdapter<GraphicalObjectAdapter2>(componentId) as DiscreteObjectAdapter;

            // The try begins after the lookups. The finally block restores IsModelUpdateActive on
            // every component, and it also runs on the early returns below.
            try
            {
                foreach (IComponent fun in modelFactory.GetComponents<IComponent>())
                {
                    fun.IsModelUpdateActive = false;
                }

                ISegment segment = modelFactory.GetSegmentByComponentId(component.ComponentId);

                // Returning here or at the next check leaves ExecutionState unset, because Success
                // is only assigned after the finally block.
                if (segment == null)
                {
                    return result;
                }

                ISegmentAdapter segmentAdapter = graphAdapter.GetSegmentAdapter(segment.SegmentId);
                if (segmentAdapter == null)
                {
                    return result;
                }

                // The incoming selection state is applied first, so the branches below test the
                // requested state rather than the previous one.
                if (SelectionStateHelper.IsChange(gObject.IsSelected, isSelected))
                {
                    gObject.IsSelected = isSelected;
                }

                // The three state checks are separate if statements, not else-if. A state for
                // which HasState matches more than one kind runs each matching block in turn.
                if (SelectionStateHelper.HasState(gObject.IsSelected, SelectionState.HorizontalGradient))
                {
                    INumber oldValue = null;
                    if (controlPointIndex == 0)
                    {
                        IVelocityStartFunction velocityStartConditionSource = component as IVelocityStartFunction;
                        if (velocityStartConditionSource != null && velocityStartConditionSource.IsVelocityStartConditionAdjustable)
                        {
                            // Calls from the user interface split into Restricted and Unrestricted
                            // moves. Other sources write the value whatever MoveCondition holds.
                            if (commandSource == CommandContext.UserInterface)
                            {
                                if (controlCondition == ControlPointAction.Restricted)
                                {
                                    // A restricted move from the user interface writes the model
                                    // directly, unless the segment adapter marks the beginning
                                    // velocity margin as read-only.
                                    if (segmentAdapter.IsMarginValueSettingReadOnly(ConditionKind.Beginning, (byte)MarginControlPointItem.Velocity) == false)
                                    {
                                        // The previous value is kept so the write can be undone if
                                        // the component does not end up holding the requested
                                        // value. Example: requested 5, and the component reports 4
                                        // after the assignment, so IsEqualTo fails and the old
                                        // value is put back.
                                        oldValue = velocityStartConditionSource.VelocityStartCondition;
                                        velocityStartConditionSource.VelocityStartCondition = position;
                                        if (!(velocityStartConditionSource.VelocityStartCondition.IsEqualTo(position)))
                                        {
                                            velocityStartConditionSource.VelocityStartCondition = oldValue;
                                        }
                                    }
                                }
                                else
                                {
                                    // An unrestricted move from the user interface changes no
                                    // model value here; it only fills the result and refreshes the
                                    // control points. Position and Offset are stored swapped, so
                                    // feeding these parameters back into this handler applies the
                                    // value that was passed as Offset.
                                    result.ResultParameters.Add(ParameterName.ComponentId, componentId);
                                    result.ResultParameters.Add(ParameterName.ControlPointIndex, controlPointIndex);
                                    result.ResultParameters.Add(ParameterName.SelectionKind, SelectionState.HorizontalGradient);
                                    result.ResultParameters.Add(ParameterName.Position, offset);
                                    result.ResultParameters.Add(ParameterName.Offset, position);
                                    result.ResultParameters.Add(ParameterName.IsSelected, gObject.IsSelected);
                                    result.ResultParameters.Add(ParameterName.MoveCondition, controlCondition);

                                    gObject.UpdateControlPoints(GraphAdapter.ControlPointItemKey.VelocityStartCondition);
                                }
                            }
                            else
                            {
                                // Any other command source writes the value directly, unless the
                                // margin is read-only, and also records the swapped parameters.
                                // Repeated replays therefore alternate between the two values.
                                if (segmentAdapter.IsMarginValueSettingReadOnly(ConditionKind.Beginning, (byte)MarginControlPointItem.Velocity) == false)
                                {
                                    velocityStartConditionSource.VelocityStartCondition = position;
                                }

                                result.ResultParameters.Add(ParameterName.ComponentId, componentId);
                                result.ResultParameters.Add(ParameterName.ControlPointIndex, controlPointIndex);
                                result.ResultParameters.Add(ParameterName.SelectionKind, SelectionState.HorizontalGradient);
                                result.ResultParameters.Add(ParameterName.Position, offset);
                                result.ResultParameters.Add(ParameterName.Offset, position);
                                result.ResultParameters.Add(ParameterName.IsSelected, gObject.IsSelected);
                                result.ResultParameters.Add(ParameterName.MoveCondition, controlCondition);

                                gObject.UpdateControlPoints(GraphAdapter.ControlPointItemKey.VelocityStartCondition);
                            }

                            // Neighbour sync runs only when a left segment exists, the beginning
                            // velocity margin is synchronized and this component now holds the
                            // requested value. In the unrestricted user-interface case, that last
                            // test compares against the unchanged model value.
                            if (segment.LeftSegment != null && (segment.IsMarginValueSettingSynchronized(MarginKind.Beginning, (byte)MarginControlPointItem.Velocity) && velocityStartConditionSource.VelocityStartCondition.IsEqualTo(position)))
                            {
                                IVelocityEndFunction leftVelocityEndConditionSource = modelFactory.GetComponentBySegementId(segment.LeftSegment.SegmentId) as IVelocityEndFunction;
                                // oldValue is replaced with the left neighbour's current end
                                // value, which is also the value both sides fall back to below.
                                oldValue = leftVelocityEndConditionSource != null ? leftVelocityEndConditionSource.VelocityEndCondition : oldValue;

                                if (leftVelocityEndConditionSource != null && leftVelocityEndConditionSource.IsVelocityEndConditionAdjustable)
                                {
                                    leftVelocityEndConditionSource.VelocityEndCondition = position;
                                }

                                // If the neighbour did not take the value, because it is not
                                // adjustable or stored something else, both the neighbour's end
                                // and this component's start are set to the neighbour's previous
                                // end value. Example: the neighbour ends at 3 and refuses a
                                // request of 5, so both become 3.
                                if (leftVelocityEndConditionSource != null && !(leftVelocityEndConditionSource.VelocityEndCondition.IsEqualTo(position)))
                                {
                                    leftVelocityEndConditionSource.VelocityEndCondition = oldValue;
                                    velocityStartConditionSource.VelocityStartCondition = oldValue;
                                }
                            }
                        }
                    }

                    // Control point 1 mirrors the start case for the end velocity, checked against
                    // the end margin.
                    if (controlPointIndex == 1)
                    {
                        IVelocityEndFunction velocityEndConditionSource = component as IVelocityEndFunction;

                        if (velocityEndConditionSource != null && velocityEndConditionSource.IsVelocityEndConditionAdjustable)
                        {
                            if (commandSource == CommandContext.UserInterface)
                            {
                                if (controlCondition == ControlPointAction.Restricted)
                                {
                                    if (segmentAdapter.IsMarginValueSettingReadOnly(ConditionKind.End, (byte)MarginControlPointItem.Velocity) == false)
                                    {
                                        oldValue = velocityEndConditionSource.VelocityEndCondition;
                                        velocityEndConditionSource.VelocityEndCondition = position;
                                        if (!(velocityEndConditionSource.VelocityEndCondition.IsEqualTo(position)))
                                        {
                                            velocityEndConditionSource.VelocityEndCondition = oldValue;
                                        }
                                    }
                                }
                                else
                                {
                                    result.ResultParameters.Add(ParameterName.ComponentId, componentId);
                                    result.ResultParameters.Add(ParameterName.ControlPointIndex, controlPointIndex);
                                    result.ResultParameters.Add(ParameterName.SelectionKind, SelectionState.HorizontalGradient);
                                    result.ResultParameters.Add(ParameterName.Position, offset);
                                    result.ResultParameters.Add(ParameterName.Offset, position);
                                    result.ResultParameters.Add(ParameterName.IsSelected, gObject.IsSelected);
                                    result.ResultParameters.Add(ParameterName.MoveCondition, controlCondition);

                                    gObject.UpdateControlPoints(GraphAdapter.ControlPointItemKey.VelocityStartCondition);
                                }
                            }
                            else
                            {
                                if (segmentAdapter.IsMarginValueSettingReadOnly(ConditionKind.End, (byte)MarginControlPointItem.Velocity) == false)
                                {
                                    velocityEndConditionSource.VelocityEndCondition = position;
                                }
                                result.ResultParameters.Add(ParameterName.ComponentId, componentId);
                                result.ResultParameters.Add(ParameterName.ControlPointIndex, controlPointIndex);
                                result.ResultParameters.Add(ParameterName.SelectionKind, SelectionState.HorizontalGradient);
                                result.ResultParameters.Add(ParameterName.Position, offset);
                                result.ResultParameters.Add(ParameterName.Offset, position);
                                result.ResultParameters.Add(ParameterName.IsSelected, gObject.IsSelected);
                                result.ResultParameters.Add(ParameterName.MoveCondition, controlCondition);

                                gObject.UpdateControlPoints(GraphAdapter.ControlPointItemKey.VelocityStartCondition);
                            }

                            // The right neighbour sync mirrors the left one: the right segment's
                            // start velocity follows this end velocity. On a mismatch, both fall
                            // back to the right neighbour's previous start value.
                            if (segment.RightSegment != null && (segment.IsMarginValueSettingSynchronized(MarginKind.End, (byte)MarginControlPointItem.Velocity) && velocityEndConditionSource.VelocityEndCondition.IsEqualTo(position)))
                            {
                                IVelocityStartFunction rightVelocityStartConditionSource = modelFactory.GetComponentBySegementId(segment.RightSegment.SegmentId) as IVelocityStartFunction;
                                oldValue = rightVelocityStartConditionSource != null ? rightVelocityStartConditionSource.VelocityStartCondition : oldValue;

                                if (rightVelocityStartConditionSource != null && rightVelocityStartConditionSource.IsVelocityStartConditionAdjustable)
                                {
                                    rightVelocityStartConditionSource.VelocityStartCondition = position;
                                }

                                if (rightVelocityStartConditionSource != null && !(rightVelocityStartConditionSource.VelocityStartCondition.IsEqualTo(position)))
                                {
                                    rightVelocityStartConditionSource.VelocityStartCondition = oldValue;
                                    velocityEndConditionSource.VelocityEndCondition = oldValue;
                                }
                            }
                        }
                    }
                }

                // Acceleration follows the same structure as velocity, except that the restricted
                // user-interface write has no read-back rollback.
                if (SelectionStateHelper.HasState(gObject.IsSelected, SelectionState.VerticalGradient))
                {
                    if (controlPointIndex == 0)
                    {
                        IAccelerationStartAdjustable accelerationStartConditionSource = component as IAccelerationStartAdjustable;

                        if (accelerationStartConditionSource != null && accelerationStartConditionSource.IsAccelerationStartConditionAdjustable)
                        {
                            if (commandSource == CommandContext.UserInterface)
                            {
                                if (controlCondition == ControlPointAction.Restricted)
                                {
                                    if (segmentAdapter.IsMarginValueSettingReadOnly(ConditionKind.Beginning, (byte)MarginControlPointItem.Acceleration) == false)
                                    {
                                        accelerationStartConditionSource.AccelerationStartCondition = position;
                                    }
                                }
                                else
                                {
                                    result.ResultParameters.Add(ParameterName.ComponentId, componentId);
                                    result.ResultParameters.Add(ParameterName.ControlPointIndex, controlPointIndex);
                                    result.ResultParameters.Add(ParameterName.SelectionKind, SelectionState.VerticalGradient);
                                    result.ResultParameters.Add(ParameterName.Position, offset);
                                    result.ResultParameters.Add(ParameterName.Offset, position);
                                    result.ResultParameters.Add(ParameterName.IsSelected, gObject.IsSelected);
                                    result.ResultParameters.Add(ParameterName.MoveCondition, controlCondition);

                                    gObject.UpdateControlPoints(GraphAdapter.ControlPointItemKey.VelocityStartCondition);
                                }
                            }
                            else
                            {
                                if (segmentAdapter.IsMarginValueSettingReadOnly(ConditionKind.Beginning, (byte)MarginControlPointItem.Acceleration) == false)
                                {
                                    accelerationStartConditionSource.AccelerationStartCondition = position;
                                }

                                result.ResultParameters.Add(ParameterName.ComponentId, componentId);
                                result.ResultParameters.Add(ParameterName.ControlPointIndex, controlPointIndex);
                                result.ResultParameters.Add(ParameterName.SelectionKind, SelectionState.VerticalGradient);
                                result.ResultParameters.Add(ParameterName.Position, offset);
                                result.ResultParameters.Add(ParameterName.Offset, position);
                                result.ResultParameters.Add(ParameterName.IsSelected, gObject.IsSelected);
                                result.ResultParameters.Add(ParameterName.MoveCondition, controlCondition);

                                gObject.UpdateControlPoints(GraphAdapter.ControlPointItemKey.VelocityStartCondition);
                            }

                            // Synchronization with the left neighbour's end acceleration uses the
                            // same three conditions as the velocity case.
                            if (segment.LeftSegment != null && (segment.IsMarginValueSettingSynchronized(MarginKind.Beginning, (byte)MarginControlPointItem.Acceleration) && accelerationStartConditionSource.AccelerationStartCondition.IsEqualTo(position)))
                            {
                                IAccelerationEndAdjustable leftAccelerationEndConditionSource = modelFactory.GetComponentBySegementId(segment.LeftSegment.SegmentId) as IAccelerationEndAdjustable;

                                if (leftAccelerationEndConditionSource != null && leftAccelerationEndConditionSource.IsAccelerationEndConditionAdjustable)
                                {
                                    leftAccelerationEndConditionSource.AccelerationEndCondition = position;
                                }

                                // Unlike velocity, a refused neighbour write is resolved by
                                // copying the neighbour's actual end acceleration into this start
                                // condition. The shared boundary ends up with the neighbour's
                                // value, and the neighbour itself is not reset.
                                if (leftAccelerationEndConditionSource != null && !(leftAccelerationEndConditionSource.AccelerationEndCondition.IsEqualTo(position)))
                                {
                                    accelerationStartConditionSource.AccelerationStartCondition = leftAccelerationEndConditionSource.AccelerationEndCondition;
                                }
                            }
                        }
                    }

                    // End acceleration, checked against the end margin; the right neighbour's
                    // start acceleration is its partner.
                    if (controlPointIndex == 1)
                    {
                        IAccelerationEndAdjustable accelerationEndConditionSource = component as IAccelerationEndAdjustable;

                        if (accelerationEndConditionSource != null && accelerationEndConditionSource.IsAccelerationEndConditionAdjustable)
                        {
                            if (commandSource == CommandContext.UserInterface)
                            {
                                if (controlCondition == ControlPointAction.Restricted)
                                {
                                    if (segmentAdapter.IsMarginValueSettingReadOnly(ConditionKind.End, (byte)MarginControlPointItem.Acceleration) == false)
                                    {
                                        accelerationEndConditionSource.AccelerationEndCondition = position;
                                    }
                                }
                                else
                                {
                                    result.ResultParameters.Add(ParameterName.ComponentId, componentId);
                                    result.ResultParameters.Add(ParameterName.ControlPointIndex, controlPointIndex);
                                    result.ResultParameters.Add(ParameterName.SelectionKind, SelectionState.VerticalGradient);
                                    result.ResultParameters.Add(ParameterName.Position, offset);
                                    result.ResultParameters.Add(ParameterName.Offset, position);
                                    result.ResultParameters.Add(ParameterName.IsSelected, gObject.IsSelected);
                                    result.ResultParameters.Add(ParameterName.MoveCondition, controlCondition);

                                    gObject.UpdateControlPoints(GraphAdapter.ControlPointItemKey.VelocityStartCondition);
                                }
                            }
                            else
                            {
                                if (segmentAdapter.IsMarginValueSettingReadOnly(ConditionKind.End, (byte)MarginControlPointItem.Acceleration) == false)
                                {
                                    accelerationEndConditionSource.AccelerationEndCondition = position;
                                }

                                result.ResultParameters.Add(ParameterName.ComponentId, componentId);
                                result.ResultParameters.Add(ParameterName.ControlPointIndex, controlPointIndex);
                                result.ResultParameters.Add(ParameterName.SelectionKind, SelectionState.VerticalGradient);
                                result.ResultParameters.Add(ParameterName.Position, offset);
                                result.ResultParameters.Add(ParameterName.Offset, position);
                                result.ResultParameters.Add(ParameterName.IsSelected, gObject.IsSelected);
                                result.ResultParameters.Add(ParameterName.MoveCondition, controlCondition);

                                gObject.UpdateControlPoints(GraphAdapter.ControlPointItemKey.VelocityStartCondition);
                            }

                            if (segment.RightSegment != null && (segment.IsMarginValueSettingSynchronized(MarginKind.End, (byte)MarginControlPointItem.Acceleration) && accelerationEndConditionSource.AccelerationEndCondition.IsEqualTo(position)))
                            {
                                IAccelerationStartAdjustable rightAccelerationStartConditionSource = modelFactory.GetComponentBySegementId(segment.RightSegment.SegmentId) as IAccelerationStartAdjustable;

                                if (rightAccelerationStartConditionSource != null && rightAccelerationStartConditionSource.IsAccelerationStartConditionAdjustable)
                                {
                                    rightAccelerationStartConditionSource.AccelerationStartCondition = position;
                                }

                                // Resolved the same way to the right: this end acceleration takes
                                // the right neighbour's actual start value.
                                if (rightAccelerationStartConditionSource != null && !(rightAccelerationStartConditionSource.AccelerationStartCondition.IsEqualTo(position)))
                                {
                                    accelerationEndConditionSource.AccelerationEndCondition = rightAccelerationStartConditionSource.AccelerationStartCondition;
                                }
                            }
                        }
                    }
                }

                // Jerk conditions are written or recorded like acceleration, but no neighbour
                // segment is synchronized afterwards.
                if (SelectionStateHelper.HasState(gObject.IsSelected, SelectionState.Parabola))
                {
                    if (controlPointIndex == 0)
                    {
                        IJerkStartAdjustable jerkStartConditionSource = component as IJerkStartAdjustable;

                        if (jerkStartConditionSource != null && jerkStartConditionSource.IsJerkStartConditionAdjustable)
                        {
                            if (commandSource == CommandContext.UserInterface)
                            {
                                if (controlCondition == ControlPointAction.Restricted)
                                {
                                    if (segmentAdapter.IsMarginValueSettingReadOnly(ConditionKind.Beginning, (byte)MarginControlPointItem.Jerk) == false)
                                    {
                                        jerkStartConditionSource.JerkStartCondition = position;
                                    }
                                }
                                else
                                {
                                    result.ResultParameters.Add(ParameterName.ComponentId, componentId);
                                    result.ResultParameters.Add(ParameterName.ControlPointIndex, controlPointIndex);
                                    result.ResultParameters.Add(ParameterName.SelectionKind, SelectionState.Parabola);
                                    result.ResultParameters.Add(ParameterName.Position, offset);
                                    result.ResultParameters.Add(ParameterName.Offset, position);
                                    result.ResultParameters.Add(ParameterName.IsSelected, gObject.IsSelected);
                                    result.ResultParameters.Add(ParameterName.MoveCondition, controlCondition);

                                    gObject.UpdateControlPoints(GraphAdapter.ControlPointItemKey.VelocityStartCondition);
                                }
                            }
                            else
                            {
                                if (segmentAdapter.IsMarginValueSettingReadOnly(ConditionKind.Beginning, (byte)MarginControlPointItem.Jerk) == false)
                                {
                                    jerkStartConditionSource.JerkStartCondition = position;
                                }
                                result.ResultParameters.Add(ParameterName.ComponentId, componentId);
                                result.ResultParameters.Add(ParameterName.ControlPointIndex, controlPointIndex);
                                result.ResultParameters.Add(ParameterName.SelectionKind, SelectionState.Parabola);
                                result.ResultParameters.Add(ParameterName.Position, offset);
                                result.ResultParameters.Add(ParameterName.Offset, position);
                                result.ResultParameters.Add(ParameterName.IsSelected, gObject.IsSelected);
                                result.ResultParameters.Add(ParameterName.MoveCondition, controlCondition);

                                gObject.UpdateControlPoints(GraphAdapter.ControlPointItemKey.VelocityStartCondition);
                            }
                        }
                    }

                    // End jerk, checked against the end margin.
                    if (controlPointIndex == 1)
                    {
                        IJerkEndAdjustable jerkEndConditionSource = component as IJerkEndAdjustable;

                        if (jerkEndConditionSource != null && jerkEndConditionSource.IsJerkEndConditionAdjustable)
                        {
                            if (commandSource == CommandContext.UserInterface)
                            {
                                if (controlCondition == ControlPointAction.Restricted)
                                {
                                    if (segmentAdapter.IsMarginValueSettingReadOnly(ConditionKind.End, (byte)MarginControlPointItem.Jerk) == false)
                                    {
                                        jerkEndConditionSource.JerkEndCondition = position;
                                    }
                                }
                                else
                                {
                                    result.ResultParameters.Add(ParameterName.ComponentId, componentId);
                                    result.ResultParameters.Add(ParameterName.ControlPointIndex, controlPointIndex);
                                    result.ResultParameters.Add(ParameterName.SelectionKind, SelectionState.Parabola);
                                    result.ResultParameters.Add(ParameterName.Position, offset);
                                    result.ResultParameters.Add(ParameterName.Offset, position);
                                    result.ResultParameters.Add(ParameterName.IsSelected, gObject.IsSelected);
                                    result.ResultParameters.Add(ParameterName.MoveCondition, controlCondition);

                                    gObject.UpdateControlPoints(GraphAdapter.ControlPointItemKey.VelocityStartCondition);
                                }
                            }
                            else
                            {
                                if (segmentAdapter.IsMarginValueSettingReadOnly(ConditionKind.End, (byte)MarginControlPointItem.Jerk) == false)
                                {
                                    jerkEndConditionSource.JerkEndCondition = position;
                                }

                                result.ResultParameters.Add(ParameterName.ComponentId, componentId);
                                result.ResultParameters.Add(ParameterName.ControlPointIndex, controlPointIndex);
                                result.ResultParameters.Add(ParameterName.SelectionKind, SelectionState.Parabola);
                                result.ResultParameters.Add(ParameterName.Position, offset);
                                result.ResultParameters.Add(ParameterName.Offset, position);
                                result.ResultParameters.Add(ParameterName.IsSelected, gObject.IsSelected);
                                result.ResultParameters.Add(ParameterName.MoveCondition, controlCondition);

                                gObject.UpdateControlPoints(GraphAdapter.ControlPointItemKey.VelocityStartCondition);
                            }
                        }
                    }
                }
            }
            finally
            {
                // Updates are resumed on every component, even when the work above threw or
                // returned early.
                foreach (IComponent fun in modelFactory.GetComponents<IComponent>())
                {
                    fun.IsModelUpdateActive = true;
                }
            }

            // Success is set whenever the try block completes, including when no branch matched
            // the state or the control point index.
            result.ExecutionState = ExecutionState.Success;

            return result;
        }

        /// <summary>
        /// Uses the same single-selection rule as the control point selection command.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "Presenter.data", Justification = "data is needed for canexecute")]
        [Command("MoveControlPoint", CommandHandlerType.IsExecutable, CommandType.Absolute)]
        private bool MoveControlPointIsExecutable(CommandContext2 data)
        {
            bool result = false;

            if (AppStateManager.GetAdapter<IGraphAdapter>().GetSelectedGraphicalObjectAdapterCount<GraphicalObjectAdapter2>() != 1)
            {
                result = false;
            }
            else
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Applies a zoom to the Work measure system. The requested X range is rounded to a
        /// precision derived from both limits minus 4. The range is applied only when that
        /// precision is positive and the rounded limits still differ; in that case the previous
        /// actual range goes into the result and the graph is marked as zoomed. In every case zoom
        /// mode is switched off and IsLastZoomOut takes the IsForceZoom flag.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "Presenter.view", Justification = "view is needed for undo stack")]
        private ICommandResult ChangeZoomStateExecute(IView view, Dictionary<ParameterName, object> parameters, CommandContext commandSource)
        {
            CommandResult result = new CommandResult();
            MeasureSystemObjectAdapter measureSystemAdapter = null;
            // The as cast gives null when the entry holds a value of another type.
            INumber xRangeMin = parameters[ParameterName.XRangeMin] as INumber;
            INumber xRangeMax = parameters[ParameterName.XRangeMax] as INumber;
            bool forceZoom = (bool)parameters[ParameterName.IsForceZoom];
            // Only the first two of the four slots are filled; the other two are passed on as
            // null.
            INumber[] difference = new INumber[4];
            difference[0] = xRangeMin;
            difference[1] = xRangeMax;

            // The precision is reduced by 4 before use. If the adjusted value is 0 or below, no
            // rounding and no range change happen, and ExecutionState stays unset.
            int curretPrecision = Utility.GetCalculatedPrecision(difference) - 4;
            if (curretPrecision > 0)
            {
                xRangeMin = MathHelper.RoundToPrecision(xRangeMin, curretPrecision);
                xRangeMax = MathHelper.RoundToPrecision(xRangeMax, curretPrecision);
                // Limits that round to the same value are not applied, which keeps the actual
                // range from getting zero width.
                if (!(xRangeMin.IsEqualTo(xRangeMax)))
                {
                    measureSystemAdapter = AppStateManager.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.Work) as MeasureSystemObjectAdapter;
                    // The current actual range is captured before SetActualRange, so the result
                    // holds the range to restore.
                    result.ResultParameters.Add(ParameterName.XRangeMin, measureSystemAdapter.ActualRangeMin);
                    result.ResultParameters.Add(ParameterName.XRangeMax, measureSystemAdapter.ActualRangeMax);
                    measureSystemAdapter.SetActualRange(xRangeMin, xRangeMax);
                    ((GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>()).IsZoomed = true;
                    result.ExecutionState = ExecutionState.Success;
                }
            }

            // These entries and flags are set even when the zoom was not applied.
            result.ResultParameters.Add(ParameterName.IsSelected, true);
            ((GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>()).IsZoomEnabled = false;
            ((GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>()).IsLastZoomOut = forceZoom;
            result.ResultParameters.Add(ParameterName.IsForceZoom, forceZoom);
            return result;
        }

        /// <summary>
        /// Always reports the zoom change as executable.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "Presenter.data", Justification = "data is needed for canexecute")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Not necessary to be a global method")]
        private bool ChangeZoomStateIsExecutable(CommandContext2 data)
        {
            return true;
        }

        /// <summary>
        /// Slides components vertically by Position.Y minus OldControlPosition.Y. The kind of slide
        /// (velocity, acceleration or jerk) comes from the selection state of the first component
        /// in the id list. The matching model factory operation then moves all listed components by
        /// that offset. The result records the parameters with positions swapped, so running the
        /// handler again reverses the slide.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "Presenter.view", Justification = "view is needed for undo stack")]
        [Command("SlideGraphicalObject", CommandHandlerType.Execute, CommandType.Absolute)]
        [Command("SlideGraphicalObject", CommandHandlerType.Undo, CommandType.Absolute)]
        private ICommandResult SlideGraphicalObjectExecute(IView view, Dictionary<ParameterName, object> parameters, CommandContext commandSource)
        {
            CommandResult result = new CommandResult();
            int[] componentIds = (int[])parameters[ParameterName.ComponentIds];
            // The Offset entry holds the new control position, which is only echoed back. Position
            // is the point the offset is measured to.
            IPoint newControlPosition = (IPoint)parameters[ParameterName.Offset];
            IPoint oldControlPosition = (IPoint)parameters[ParameterName.OldControlPosition];
            IPoint offset = (IPoint)parameters[ParameterName.Position];
            SelectionState isSelected = (SelectionState)parameters[ParameterName.IsSelected];
            // Example: OldControlPosition.Y of 10 and Position.Y of 14 give an offset of 4.
            INumber valueOffset = offset.Y.Sub(oldControlPosition.Y);

            ControlPointAction controlCondition = (ControlPointAction)parameters[ParameterName.MoveCondition];
            if (controlCondition == ControlPointAction.Restricted)
            {
                result.ExecutionPattern = ExecutionPattern.NoFeedback;
            }

            // A restricted move with zero offset returns at once, with no result parameters and no
            // Success.
            if (controlCondition == ControlPointAction.Restricted && valueOffset.IsEqualTo(0))
            {
                return result;
            }

            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
            IGraphAdapter graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();
            Direction convertionToKinematics;
            // A zero offset, possible only for unrestricted moves, counts as Negative.
            if (valueOffset.IsGreaterThan(0))
            {
                convertionToKinematics = Direction.Positive;
            }
            else
            {
                convertionToKinematics = Direction.Negative;
            }

            // Updates are paused before the try block here; the finally block resumes them.
            foreach (IComponent fun in modelFactory.GetComponents<IComponent>())
            {
                fun.IsModelUpdateActive = false;
            }

            try
            {
                // Only the first id decides the component type and selection state, so the id
                // array must hold at least one entry.
                IComponent component = modelFactory.GetComponent<IComponent>(componentIds[0]);
                DiscreteObjectAdapter componentAdapter = graphAdapter.GetGraphicalObjectAdapter<GraphicalObjectAdapter2>(componentIds[0]) as DiscreteObjectAdapter;

                if (SelectionStateHelper.IsChange(componentAdapter.IsSelected, isSelected))
                {
                    componentAdapter.IsSelected = isSelected;
                }

                if (SelectionStateHelper.HasState(componentAdapter.IsSelected, SelectionState.HorizontalGradient))
                {
                    IVelocityStartFunction velocityStartCondition = component as IVelocityStartFunction;
                    IVelocityEndFunction velocityEndCondition = component as IVelocityEndFunction;

                    if (velocityStartCondition != null && velocityEndCondition != null)
                    {
                        // Both start and end conditions must be adjustable; otherwise this kind is
                        // skipped and the state is left as it was.
                        if (velocityStartCondition.IsVelocityStartConditionAdjustable && velocityEndCondition.IsVelocityEndConditionAdjustable)
                        {
                            // A failed slide sets Error, which survives the final state check.
                            result.ExecutionState = modelFactory.TrySlideVelocityComponents(componentIds, valueOffset, (INumberSet)PresenterSession.NumberSet, convertionToKinematics) ? ExecutionState.Success : ExecutionState.Error;
                        }
                    }
                }

                if (SelectionStateHelper.HasState(componentAdapter.IsSelected, SelectionState.VerticalGradient))
                {
                    IAccelerationStartAdjustable accelerationStartCondition = component as IAccelerationStartAdjustable;
                    IAccelerationEndAdjustable accelerationEndCondition = component as IAccelerationEndAdjustable;

                    if (accelerationStartCondition != null && accelerationEndCondition != null)
                    {
                        if (accelerationStartCondition.IsAccelerationStartConditionAdjustable && accelerationEndCondition.IsAccelerationEndConditionAdjustable)
                        {
                            // Acceleration uses the same rule: both conditions adjustable, and
                            // Error when the factory refuses.
                            result.ExecutionState = modelFactory.TrySlideAccelerationComponents(componentIds, valueOffset, (INumberSet)PresenterSession.NumberSet, convertionToKinematics) ? ExecutionState.Success : ExecutionState.Error;
                        }
                    }
                }

                if (SelectionStateHelper.HasState(componentAdapter.IsSelected, SelectionState.Parabola))
                {
                    IJerkStartAdjustable jerkStartCondition = component as IJerkStartAdjustable;
                    IJerkEndAdjustable jerkEndCondition = component as IJerkEndAdjustable;
                    if (jerkStartCondition != null && jerkEndCondition != null)
                    {
                        if (jerkStartCondition.IsJerkStartConditionAdjustable && jerkEndCondition.IsJerkEndConditionAdjustable)
                        {
                            // Jerk follows the same rule as well.
                            result.ExecutionState = modelFactory.TrySlideJerkComponents(componentIds, valueOffset, (INumberSet)PresenterSession.NumberSet, convertionToKinematics) ? ExecutionState.Success : ExecutionState.Error;
                        }
                    }
                }
            }
            finally
            {
                foreach (IComponent fun in modelFactory.GetComponents<IComponent>())
                {
                    fun.IsModelUpdateActive = true;
                }
            }

            // Stored for reversal: OldControlPosition gets the Position used this time, and
            // Position gets the old control position. Example: with 10 and 14 from above, the
            // replay computes 10 minus 14, which is -4, and slides in the Negative direction.
            // Parameters are recorded even when the slide failed.
            result.ResultParameters.Add(ParameterName.ComponentIds, componentIds);
            result.ResultParameters.Add(ParameterName.SelectionKind, isSelected);
            result.ResultParameters.Add(ParameterName.Offset, newControlPosition);
            result.ResultParameters.Add(ParameterName.OldControlPosition, offset);
            result.ResultParameters.Add(ParameterName.Position, oldControlPosition);
            result.ResultParameters.Add(ParameterName.IsSelected, isSelected);
            result.ResultParameters.Add(ParameterName.MoveCondition, controlCondition);

            // Anything other than Error becomes Success, including the case where no slide kind
            // applied.
            if (result.ExecutionState != ExecutionState.Error)
            {
                result.ExecutionState = ExecutionState.Success;
            }
            return result;
        }

        /// <summary>
        /// Executable when at least one visible, slidable component is selected with a horizontal
        /// gradient, vertical gradient or parabola state.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "Presenter.data", Justification = "Presenter.data is needed for canexecute")]
        [Command("SlideGraphicalObject", CommandHandlerType.IsExecutable, CommandType.Absolute)]
        private bool SlideGraphicalObjectIsExecutable(CommandContext2 data)
        {
            foreach (IComponentAdapter sComponent in ((GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>()).GetAllVisibleGraphicalObjectAdapters<IComponentAdapter>().Where(x => x.IsSlidable).ToList())
            {
                if (SelectionStateHelper.HasState(sComponent.IsSelected, SelectionState.HorizontalGradient) || SelectionStateHelper.HasState(sComponent.IsSelected, SelectionState.VerticalGradient) || SelectionStateHelper.HasState(sComponent.IsSelected, SelectionState.Parabola))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Moves a group of selected segments along the X axis by Position.X minus
        /// OldControlPosition.X. The segment just left of the group widens by the offset, and the
        /// segment just right of it narrows by the same amount. Neighbouring interpolation
        /// functions in Adapt resize mode are pulled into the moving group. The move is refused if
        /// it would push the group past the Work range limits. The result holds swapped positions
        /// and an Unrestricted condition for reversal.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "Presenter.view", Justification = "view is needed for undo stack")]
        [Command("MoveSegments", CommandHandlerType.Execute, CommandType.Absolute)]
        [Command("MoveSegments", CommandHandlerType.Undo, CommandType.Absolute)]
        private ICommandResult MoveSegments_MasterExecute(IView view, Dictionary<ParameterName, object> parameters, CommandContext commandSource)
        {
            CommandResult result = new CommandResult();

            int[] componentIds = (int[])parameters[ParameterName.ComponentIds];
            IPoint oldSegmentPosition = (IPoint)parameters[ParameterName.OldControlPosition];
            IPoint offset = (IPoint)parameters[ParameterName.Position];
            INumber xOffset = offset.X.Sub(oldSegmentPosition.X);
            ControlPointAction moveCondition = (ControlPointAction)parameters[ParameterName.MoveCondition];

            if (moveCondition == ControlPointAction.Restricted)
            {
                result.ExecutionPattern = ExecutionPattern.NoFeedback;
            }

            // A restricted move with no X change returns right away, with no parameters.
            if (moveCondition == ControlPointAction.Restricted && xOffset.IsEqualTo(0))
            {
                return result;
            }

            // As in the vertical slide, zero counts as Negative.
            Direction turnConvertionToKinematicsOff = xOffset.IsGreaterThan(0) ? Direction.Positive : Direction.Negative;

            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
            GraphAdapter graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();

            // left collects the lowest index of a selected segment and right the highest index of
            // a right neighbour; -1 means not yet set.
            int right = -1;
            int left = -1;
            bool isBoundary = false;
            foreach (int componentId in componentIds)
            {
                int segmentId = graphAdapter.GetSegmentIdByComponentId(componentId);

                // If any selected segment is the first or the last one, nothing moves and the
                // result comes back without parameters or Success.
                if (graphAdapter.IsLastSegment(segmentId) || graphAdapter.IsFirstSegment(segmentId))
                {
                    isBoundary = true;
                }

                ISegmentAdapter segmentAdapter = graphAdapter.GetSegmentAdapter(segmentId);
                ISegmentAdapter rightSegmentAdapter = segmentAdapter.RightSegmentAdapter;
                if (left == -1 || left > segmentAdapter.Index)
                {
                    left = segmentAdapter.Index;
                }

                // Example: selected segments at indices 3 and 4 give left = 3. Their right
                // neighbours have indices 4 and 5, so right = 5.
                if (rightSegmentAdapter != null && right < rightSegmentAdapter.Index)
                {
                    right = rightSegmentAdapter.Index;
                }
            }

            if (isBoundary)
            {
                return result;
            }

            // The fixed boundaries are the segment at left - 1 and the one at right: in the
            // example, indices 2 and 5.
            ISegmentAdapter leftAdapter = graphAdapter.GetSegmentAdapterByIndex(left - 1);
            ISegmentAdapter rightAdapter = graphAdapter.GetSegmentAdapterByIndex(right);
            if (leftAdapter == null || rightAdapter == null)
            {
                return result;
            }

            ISegment leftSegment = modelFactory.GetSegment(leftAdapter.SegmentId);
            ISegment rightSegment = modelFactory.GetSegment(rightAdapter.SegmentId);
            if (leftSegment != null && rightSegment != null)
            {
                try
                {
                    modelFactory.GetComponents<IComponent>().ToList().ForEach(c => c.IsModelUpdateActive = false);

                    // First check: the left neighbour keeps its position and must accept its width
                    // plus xOffset, and the right neighbour must accept its width minus xOffset.
                    // Example: widths 20 and 30 with xOffset 5 are tested as 25 and 25.
                    if (leftSegment.CanMoveBoundaryTo(leftAdapter.Position, leftAdapter.Width.Add(xOffset)) && rightSegment.CanMoveBoundaryTo(rightAdapter.Position, rightAdapter.Width.Sub(xOffset)))
                    {
                        bool slideAllowed = true;

                        IFunctionComponent rightSegmentComponent = modelFactory.GetComponentBySegementId(rightSegment.SegmentId) as IFunctionComponent;
                        IInterpolationFunction rightIpoFunc = rightSegmentComponent as IInterpolationFunction;
                        List<int> ids = componentIds.ToList();
                        // Interpolation functions in Adapt mode to the right are added to the
                        // moving group one by one, stepping to the next segment each time. Running
                        // out of segments refuses the slide.
                        while (rightIpoFunc != null && rightIpoFunc.ResizeMode == ResizeMode.Adapt)
                        {
                            ids.Add(((IComponent)rightIpoFunc).ComponentId);
                            rightAdapter = graphAdapter.GetSegmentAdapterByIndex(modelFactory.GetSegmentByComponentId(((IComponent)rightIpoFunc).ComponentId).Index + 1);
                            if (rightAdapter == null)
                            {
                                slideAllowed = false;
                                break;
                            }

                            rightSegmentComponent = modelFactory.GetComponentBySegementId(rightAdapter.SegmentId) as IFunctionComponent;
                            rightIpoFunc = rightSegmentComponent as IInterpolationFunction;
                        }

                        // rightSegment now refers to the first non-Adapt segment to the right.
                        // Unlike the first check, it is tested at its position shifted by xOffset
                        // with its width reduced by xOffset.
                        rightSegment = modelFactory.GetSegmentByComponentId(rightSegmentComponent.ComponentId);
                        if (slideAllowed && rightSegment.CanMoveBoundaryTo(rightSegment.Position.Add(xOffset), rightSegment.Width.Sub(xOffset)) == false)
                        {
                            slideAllowed = false;
                        }

                        IComponent leftSegmentComponent = modelFactory.GetComponentBySegementId(leftAdapter.SegmentId);
                        IInterpolationFunction leftIpoFunc = leftSegmentComponent as IInterpolationFunction;

                        // The same absorption runs to the left, stepping to lower indices, and
                        // only while the slide is still allowed.
                        while (slideAllowed && (leftIpoFunc != null && leftIpoFunc.ResizeMode == ResizeMode.Adapt))
                        {
                            ids.Add(((IComponent)leftIpoFunc).ComponentId);
                            leftAdapter = graphAdapter.GetSegmentAdapterByIndex(modelFactory.GetSegmentByComponentId(((IComponent)leftIpoFunc).ComponentId).Index - 1);
                            if (leftAdapter == null)
                            {
                                slideAllowed = false;
                                break;
                            }

                            leftSegmentComponent = modelFactory.GetComponentBySegementId(leftAdapter.SegmentId) as IFunctionComponent;
                            leftIpoFunc = leftSegmentComponent as IInterpolationFunction;
                        }

                        // leftSegment is the first non-Adapt segment to the left; it keeps its
                        // position and must accept its width plus xOffset.
                        leftSegment = modelFactory.GetSegmentByComponentId(leftSegmentComponent.ComponentId);
                        if (slideAllowed && leftSegment.CanMoveBoundaryTo(leftSegment.Position, leftSegment.Width.Add(xOffset)) == false)
                        {
                            slideAllowed = false;
                        }

                        // From here on, componentIds includes the absorbed Adapt components, and
                        // this expanded list is what the result reports.
                        componentIds = ids.ToArray();

                        IMeasureSystem measureSystem = modelFactory.GetAppliedMeasureSystem(MeasureSystemType.Work);
                        // These are the last and first moved components, the ones bordering the
                        // fixed segments from inside. Their outer edges, shifted by xOffset, are
                        // checked against the Work measure system range.
                        rightSegmentComponent = modelFactory.GetComponentBySegementId(rightSegment.LeftSegment.SegmentId) as IFunctionComponent;
                        leftSegmentComponent = modelFactory.GetComponentBySegementId(leftSegment.RightSegment.SegmentId) as IFunctionComponent;
                        // Example: RangeMax is 100, the last moved component ends at 95 and
                        // xOffset is 6. That gives 101, which exceeds the limit, so
                        // TrySlideModelComponents is not called and ExecutionState stays unset.
                        if (slideAllowed && leftSegmentComponent != null && rightSegmentComponent != null && (rightSegmentComponent.EndPosition.X.Add(xOffset)).IsLessOrEqualThan(measureSystem.RangeMax) && leftSegmentComponent.Position.X.Add(xOffset).IsGreaterOrEqualThan(measureSystem.RangeMin))
                        {
                            result.ExecutionState = modelFactory.TrySlideModelComponents(componentIds, xOffset, SlideMode.Work, (INumberSet)PresenterSession.NumberSet, turnConvertionToKinematicsOff) ? ExecutionState.Success : ExecutionState.Error;
                        }

                        // Segment boundaries move only after a successful slide. The fixed left
                        // segment, every moved segment and the fixed right segment are passed to
                        // MoveSegmentGroup in that order.
                        if (result.ExecutionState == ExecutionState.Success)
                        {
                            List<int> newSegmentPositionIds = new List<int>() { leftSegment.SegmentId };
                            newSegmentPositionIds.AddRange(componentIds.Select(x => modelFactory.GetSegment(graphAdapter.GetSegmentIdByComponentId(x))).Select(x => x.SegmentId));
                            newSegmentPositionIds.Add(rightSegment.SegmentId);
                            modelFactory.MoveSegmentGroup(newSegmentPositionIds.ToArray(), xOffset);
                        }
                    }
                }
                finally
                {
                    // Updates are paused only when both fixed segments were found, and they are
                    // resumed here even if a step above throws.
                    modelFactory.GetComponents<IComponent>().ToList().ForEach(c => c.IsModelUpdateActive = true);
                }
            }

            // Reached on every path that passed the boundary checks. OldControlPosition gets the
            // Position used now and Position gets the old segment position, so a replay computes
            // the negated offset. Unrestricted keeps a replay from being dropped by the
            // zero-offset check. Example: old X of 40 and Position X of 45 give an xOffset of 5,
            // and the replay gives 40 minus 45, which is -5.
            result.ResultParameters.Add(ParameterName.ComponentIds, componentIds);
            result.ResultParameters.Add(ParameterName.Offset, offset);
            result.ResultParameters.Add(ParameterName.OldControlPosition, offset);
            result.ResultParameters.Add(ParameterName.Position, oldSegmentPosition);
            result.ResultParameters.Add(ParameterName.MoveCondition, ControlPointAction.Unrestricted);

            return result;
        }

        /// <summary>
        /// Uses the same selection test as the vertical slide: any visible, slidable component with
        /// a gradient or parabola state. It is registered with CommandType.Relative, while the
        /// MoveSegments handlers use Absolute.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "Presenter.data", Justification = "data is needed for canexecute")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "The method is used in command")]
        [Command("MoveSegments", CommandHandlerType.IsExecutable, CommandType.Relative)]
        private bool MoveSegments_SlaveIsExecutable(CommandContext2 data)
        {
            foreach (IComponentAdapter sComponent in ((GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>()).GetAllVisibleGraphicalObjectAdapters<IComponentAdapter>().Where(x => x.IsSlidable).ToList())
            {
                if (SelectionStateHelper.HasState(sComponent.IsSelected, SelectionState.HorizontalGradient) || SelectionStateHelper.HasState(sComponent.IsSelected, SelectionState.VerticalGradient) || SelectionStateHelper.HasState(sComponent.IsSelected, SelectionState.Parabola))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
