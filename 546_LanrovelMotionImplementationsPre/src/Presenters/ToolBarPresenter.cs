/*
 * Toolbar command handlers for a graph presenter cover zoom on/off, zoom reset and its revert,
 * undo and redo, changing the traverse type, and forcing validation, along with the can-execute
 * checks that gate them. Each execution handler receives the view, a parameter dictionary keyed by
 * ParameterName and an execution mode, and returns a CommandResult whose ResultParameters record
 * the state it is about to overwrite. Reset zoom and revert reset zoom share ten range keys plus
 * IsZoomedIn, so the revert handler expects exactly the dictionary the reset produced. The zoom
 * handlers work on the GraphAdapter and on its applied position and velocity measure-system
 * adapters. The traverse-type handler works on the model factory and on the last segment's
 * function component.
 */
namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using global::Lanrovel.Motion.Contracts.EditorFacade;
    using global::Lanrovel.Motion.Contracts.Math;
    using global::Lanrovel.Motion.Contracts.Model;
    using global::Lanrovel.Motion.Contracts.Model.Functions;
    using global::Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
    using global::Lanrovel.Motion.Contracts.Presenter;
    using global::Lanrovel.Motion.Contracts.Presenter.Presenters;
    using global::Lanrovel.Motion.Implementations.Presenter.Adapters;
    using System.Diagnostics.CodeAnalysis;
    using Lanrovel.Motion.Contracts.Presenter.Adapters;

    /// <summary>
    /// This File Contains all the Application Level Toolbar Commands.
    /// </summary>
    public partial class ToolBarPresenter : PresenterBase, IToolBarPresenter
    {
        #region Command Handlers

        /// <summary>Enables or Disables Zoom based on the view-port size.</summary>
        /// <param name="view">view</param>
        /// <param name="parameters">parameters</param>
        /// <param name="executionMode">executionMode</param>
        /// <returns>CommandResult</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult OnEnableZoomCommandHandler(IView view, Dictionary<ParameterName, object> parameters, CommandContext executionMode)
        {
            // Starts with an empty result; ExecutionState is set to Success only once every step
            // below has run.
            CommandResult result = new CommandResult();
            // The cast result is used without a null check, so this handler and the other zoom
            // handlers need the registered IGraphAdapter to be a GraphAdapter.
            GraphAdapter graphObjectAdapter = this.GetAdapter<IGraphAdapter>() as GraphAdapter;
            // The dictionary indexer throws KeyNotFoundException when IsZoomedIn is absent.
            // Convert.ToBoolean with the invariant culture accepts a boxed bool or a
            // "True"/"False" string.
            bool isZoomEnabled = Convert.ToBoolean(parameters[ParameterName.IsZoomedIn], CultureInfo.InvariantCulture);

            bool isUndoEableZoomEnabled = graphObjectAdapter.IsZoomEnabled;

            // Any positive ModelTypeKey is cleared to 0, while zero or negative keys are left
            // alone. The cleared value is not stored in the result, so it is not restored with the
            // zoom flag.
            if (graphObjectAdapter.ModelTypeKey > 0)
            {
                graphObjectAdapter.ModelTypeKey = 0;
            }

            graphObjectAdapter.IsZoomEnabled = isZoomEnabled;
            result.ResultParameters.Add(ParameterName.IsZoomedIn, isUndoEableZoomEnabled);
            result.ExecutionState = ExecutionState.Success;
            return result;
        }

        /// <summary>Command validation</summary>
        /// <param name="command">command</param>
        /// <returns>result</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private bool OnEnableZoomCommandValidationHandler(CommandContext2 command)
        {
            // Zoom is unavailable only while one of the two named views is active; with no active
            // view the command stays enabled.
            GraphAdapter viewModel = this.GetAdapter<IGraphAdapter>() as GraphAdapter;
            IView currentView = viewModel.ActiveView;

            if (currentView != null)
            {
                // string.Equals here is an ordinal, case-sensitive comparison, so a view name must
                // match these literals exactly.
                if (currentView.ViewName.Equals("EventSetupDispVLRAng_View") ||
                    currentView.ViewName.Equals("EventSetupCamPos_View"))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>Resets the zoom to the full range.</summary>
        /// <param name="view">view</param>
        /// <param name="parameters">parameters</param>
        /// <param name="executionMode">executionMode</param>
        /// <returns>CommandResult</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult OnResetZoomCommandHandler(IView view, Dictionary<ParameterName, object> parameters, CommandContext executionMode)
        {
            CommandResult result = new CommandResult();
            GraphAdapter graphObjectAdapter = this.GetAdapter<IGraphAdapter>() as GraphAdapter;
            bool isZoomEnabled = graphObjectAdapter.IsZoomEnabled;

            MeasureSystemObjectAdapter measureAdapter = graphObjectAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.Position) as MeasureSystemObjectAdapter;
            // The position axis's current actual range is saved under the Undo keys that the
            // revert handler reads back into the position adapter.
            result.ResultParameters.Add(ParameterName.UndoZoomRangeMin, measureAdapter.ActualRangeMin);
            result.ResultParameters.Add(ParameterName.UndoZoomRangeMax, measureAdapter.ActualRangeMax);
            measureAdapter.ResetActualRange();

            // The velocity adapter is fetched again before each pair of reads. Each reset follows
            // the read that saved its values, so a read is never affected by its own reset.
            measureAdapter = graphObjectAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.Velocity) as MeasureSystemObjectAdapter;
            result.ResultParameters.Add(ParameterName.UndoVelocityZoomRangeMin, measureAdapter.ActualRangeMin);
            result.ResultParameters.Add(ParameterName.UndoVelocityZoomRangeMax, measureAdapter.ActualRangeMax);

            measureAdapter.ResetActualRange();

            measureAdapter = graphObjectAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.Velocity) as MeasureSystemObjectAdapter;
            // The Temp, plain and Offset velocity pairs read RangeMin and RangeMax rather than the
            // actual range, and each pair has a matching SetActualRange call in the revert
            // handler.
            result.ResultParameters.Add(ParameterName.TempVelocityZoomRangeMin, measureAdapter.RangeMin);
            result.ResultParameters.Add(ParameterName.TempVelocityZoomRangeMax, measureAdapter.RangeMax);
            measureAdapter.ResetActualRange();

            measureAdapter = graphObjectAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.Velocity) as MeasureSystemObjectAdapter;
            result.ResultParameters.Add(ParameterName.VelocityZoomRangeMin, measureAdapter.RangeMin);
            result.ResultParameters.Add(ParameterName.VelocityZoomRangeMax, measureAdapter.RangeMax);
            measureAdapter.ResetActualRange();

            measureAdapter = graphObjectAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.Velocity) as MeasureSystemObjectAdapter;
            result.ResultParameters.Add(ParameterName.OffsetVelocityZoomRangeMin, measureAdapter.RangeMin);
            result.ResultParameters.Add(ParameterName.OffsetVelocityZoomRangeMax, measureAdapter.RangeMax);
            measureAdapter.ResetActualRange();

            // All three zoom flags are cleared, but only IsZoomEnabled's previous value goes into
            // the result; IsZoomed and IsLastZoomOut are not recorded.
            graphObjectAdapter.IsZoomEnabled = false;
            graphObjectAdapter.IsZoomed = false;
            graphObjectAdapter.IsLastZoomOut = false;
            result.ExecutionState = ExecutionState.Success;
            result.ResultParameters.Add(ParameterName.IsZoomedIn, isZoomEnabled);

            return result;
        }

        /// <summary>Reverts the zoom reset and restores the previous ranges.</summary>
        /// <param name="view">view</param>
        /// <param name="parameters">parameters</param>
        /// <param name="executionMode">executionMode</param>
        /// <returns>CommandResult</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult OnRevertResetZoomCommandHandler(IView view, Dictionary<ParameterName, object> parameters, CommandContext executionMode)
        {
            // Consumes the parameters that the reset handler wrote into its result. Every one of
            // the eleven keys must be present, or the indexer throws KeyNotFoundException.
            CommandResult result = new CommandResult();
            GraphAdapter graphObjectAdapter = this.GetAdapter<IGraphAdapter>() as GraphAdapter;

            // A direct unboxing cast, unlike the Convert.ToBoolean in the enable handler, so
            // IsZoomedIn must hold a boxed bool here; a string would throw InvalidCastException.
            bool isZoomEnabled = (bool)parameters[ParameterName.IsZoomedIn];
            graphObjectAdapter.IsZoomEnabled = isZoomEnabled;

            // The "as" casts turn any stored value that is not an INumber into null rather than
            // throwing, and that null is passed to SetActualRange.
            INumber xRefUndoMin = parameters[ParameterName.UndoZoomRangeMin] as INumber;
            INumber xRefUndoMax = parameters[ParameterName.UndoZoomRangeMax] as INumber;

            INumber vLLeftUndoMin = parameters[ParameterName.UndoVelocityZoomRangeMin] as INumber;
            INumber vLLeftUndoMax = parameters[ParameterName.UndoVelocityZoomRangeMax] as INumber;
            INumber vLLeftTempMin = parameters[ParameterName.TempVelocityZoomRangeMin] as INumber;
            INumber vLLeftTempMax = parameters[ParameterName.TempVelocityZoomRangeMax] as INumber;
            INumber vLRightMin = parameters[ParameterName.VelocityZoomRangeMin] as INumber;
            INumber vLRightMax = parameters[ParameterName.VelocityZoomRangeMax] as INumber;
            INumber offsetMin = parameters[ParameterName.OffsetVelocityZoomRangeMin] as INumber;
            INumber offsetMax = parameters[ParameterName.OffsetVelocityZoomRangeMax] as INumber;

            // Ranges are restored in the order they were recorded: position first, then the four
            // velocity pairs, each applied to the adapter returned for Velocity at that call.
            MeasureSystemObjectAdapter measureAdapter = graphObjectAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.Position) as MeasureSystemObjectAdapter;

            measureAdapter.SetActualRange(xRefUndoMin, xRefUndoMax);

            measureAdapter = graphObjectAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.Velocity) as MeasureSystemObjectAdapter;

            measureAdapter.SetActualRange(vLLeftUndoMin, vLLeftUndoMax);

            measureAdapter = graphObjectAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.Velocity) as MeasureSystemObjectAdapter;

            measureAdapter.SetActualRange(vLLeftTempMin, vLLeftTempMax);

            measureAdapter = graphObjectAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.Velocity) as MeasureSystemObjectAdapter;
            measureAdapter.SetActualRange(vLRightMin, vLRightMax);

            measureAdapter = graphObjectAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.Velocity) as MeasureSystemObjectAdapter;
            measureAdapter.SetActualRange(offsetMin, offsetMax);

            // IsZoomed is set to true on every revert, whatever its value was before the reset.
            graphObjectAdapter.IsZoomed = true;
            result.ExecutionState = ExecutionState.Success;
            result.ResultParameters.Add(ParameterName.IsZoomedIn, isZoomEnabled);
            return result;
        }

        /// <summary>Reset Zoom validation</summary>
        /// <param name="command">command</param>
        /// <returns>result</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private bool OnResetZoomCommandValidationHandler(CommandContext2 command)
        {
            // Reset zoom is disabled for a different pair of views than enable zoom, and a null
            // active view leaves it enabled.
            GraphAdapter viewModel = this.GetAdapter<IGraphAdapter>() as GraphAdapter;
            IView currentView = viewModel.ActiveView;

            if (currentView != null)
            {
                if (currentView.ViewName.Equals("EventSetupVelocity_View") ||
                    currentView.ViewName.Equals("EventSetupPL_View"))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>OnUndo command handler.</summary>
        /// <param name="view">The view.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="executionMode">The execution mode.</param>
        /// <returns>CommandResult</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [Command("Undo", commandHandlerType: CommandHandlerType.Execution, isUndoable: false, isRedoable: false)]
        private ICommandResult OnUndoCommandHandler(IView view, Dictionary<ParameterName, object> parameters, CommandContext executionMode)
        {
            // Delegates entirely to the session's undo/redo manager and returns its result
            // unchanged. The attribute declares the command itself neither undoable nor redoable.
            return PresenterSession.GetManager<IUndoRedoManager>().Undo();
        }

        /// <summary>OnUndo command validation handler.</summary>
        /// <param name="command">The command.</param>
        /// <returns>result</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [Command("Undo", handlerType: CommandHandlerType.CanExecute)]
        private bool OnUndoCommandValidationHandler(CommandContext2 command)
        {
            // The boolean selects which stack is counted: true here for Undo, false in the Redo
            // check, so each command is enabled only while its stack is non-empty.
            return PresenterSession.GetManager<IUndoRedoManager>().GetStackCount(true) > 0;
        }

        /// <summary>OnRedo command handler.</summary>
        /// <param name="view">The view.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="executionMode">The execution mode.</param>
        /// <returns>CommandResult</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [Command("Redo", commandHandlerType: CommandHandlerType.Execution, isUndoable: false, isRedoable: false)]
        private ICommandResult OnRevertSelectModelTypeKeyCommandHandler(IView view, Dictionary<ParameterName, object> parameters, CommandContext executionMode)
        {
            // Despite its name, this method is bound to the Redo command by its attribute and
            // returns the manager's Redo result.
            return PresenterSession.GetManager<IUndoRedoManager>().Redo();
        }

        /// <summary>OnRedo command validation handler.</summary>
        /// <param name="command">The command.</param>
        /// <returns>result</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [Command("Redo", handlerType: CommandHandlerType.CanExecute)]
        private bool OnRedoCommandValidationHandler(CommandContext2 command)
        {
            return PresenterSession.GetManager<IUndoRedoManager>().GetStackCount(false) > 0;
        }

        /// <summary>
        /// Handles the Modify traverse type command
        /// </summary>
        /// <param name="view">The view</param>
        /// <param name="parameters">The parameters</param>
        /// <param name="executionMode">The execution mode</param>
        /// <returns>The command result</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult OnModifyTraverseTypeHandler(
            IView view,
            Dictionary<ParameterName, object> parameters,
            CommandContext executionMode)
        {
            // Records the old traverse type and the last segment's end state before applying the
            // new type. In Main mode with a non-FixedIp type, it also writes incoming end values
            // back onto that segment.
            CommandResult commandResult = new CommandResult();
            var modelFactory = AppStateManager.GetModel<IModelFactory>();
            var graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();

            // The parameter is converted with ToString and parsed, so it may arrive as any value
            // whose text TraverseTypeParser accepts.
            var traverseType = TraverseTypeParser.Parse(parameters[ParameterName.TraverseType].ToString());

            // The current traverse type is recorded first, so even an early return below yields a
            // result holding the old type. The IMeasureRange cast throws if the applied position
            // measure system does not implement it.
            commandResult.ResultParameters.Add(ParameterName.TraverseType, ((IMeasureRange)modelFactory.GetAppliedMeasureSystem(MeasureSystemType.Position)).TraverseType);

            // Store the end position for undo
            ISegmentAdapter segmentAdapter = graphAdapter.GetSegmentAdapterByIndex(modelFactory.GetSegmentCount() - 1);
            // The last segment's index is GetSegmentCount() - 1. When no adapter is found, the
            // handler returns without applying the new traverse type and without setting
            // ExecutionState.
            if (segmentAdapter == null)
            {
                return commandResult;
            }

            // If the segment's component is not an IFunctionComponent, the handler returns in the
            // same way, with only the old traverse type recorded.
            var functionSegment =
                modelFactory.GetComponentBySegementId(segmentAdapter.SegmentId) as IFunctionComponent;
            if (functionSegment == null)
            {
                return commandResult;
            }

            // The end position is always recorded at this point. Each end condition below is added
            // only when the function implements that condition's interface and reports it as
            // adjustable.
            commandResult.ResultParameters.Add(ParameterName.EndPosition, functionSegment.EndPosition);

            if (functionSegment is IVelocityEndFunction)
            {
                var segment = functionSegment as IVelocityEndFunction;
                if (segment.IsVelocityEndConditionAdjustable)
                {
                    commandResult.ResultParameters.Add(ParameterName.VelocityEndCondition, segment.VelocityEndCondition);
                }
            }

            if (functionSegment is IAccelerationEndAdjustable)
            {
                var segment = functionSegment as IAccelerationEndAdjustable;
                if (segment.IsAccelerationEndConditionAdjustable)
                {
                    commandResult.ResultParameters.Add(ParameterName.AccelerationEndCondition, segment.AccelerationEndCondition);
                }
            }

            if (functionSegment is IJerkEndAdjustable)
            {
                var segment = functionSegment as IJerkEndAdjustable;
                if (segment.IsJerkEndConditionAdjustable)
                {
                    commandResult.ResultParameters.Add(ParameterName.JerkEndCondition, segment.JerkEndCondition);
                }
            }

            // Apply the traverseType
            ((IMeasureRange)modelFactory.GetAppliedMeasureSystem(MeasureSystemType.Position)).TraverseType = traverseType;
            // The new type is stored on the measure range first and then applied through the model
            // factory.
            modelFactory.AppyTraverseType(traverseType);

            // Reset the end position and boundary conditions if exiting the fixedip validation
            //// End position, if the traversetype is not fixed IP, we need to revert end position and Boundary conditions.If the traversetype is fixed IP, we just retain the changes made in fixed IP.
            if (executionMode == CommandContext.Main && traverseType != TraverseType.FixedIp)
            {
                // These keys are the ones this handler itself adds to its result, so feeding that
                // result back in restores the recorded end position and conditions. For FixedIp,
                // or in any mode other than Main, the values are ignored and whatever the FixedIp
                // edits produced is kept.
                if (parameters.ContainsKey(ParameterName.EndPosition))
                {
                    // Only the end point changes; the segment's start Position is passed through
                    // unchanged. The stored value must be an IPoint.
                    functionSegment.SetPosition(((IComponent)functionSegment).Position, (IPoint)parameters[ParameterName.EndPosition]);
                }

                if (parameters.ContainsKey(ParameterName.VelocityEndCondition))
                {
                    // The "as" result is not null-checked, which relies on the key existing only
                    // when the recorded segment implemented IVelocityEndFunction. The same applies
                    // to the acceleration and jerk blocks below.
                    var segment = functionSegment as IVelocityEndFunction;
                    segment.VelocityEndCondition = (INumber)parameters[ParameterName.VelocityEndCondition];
                }

                if (parameters.ContainsKey(ParameterName.AccelerationEndCondition))
                {
                    var segment = functionSegment as IAccelerationEndAdjustable;
                    segment.AccelerationEndCondition = (INumber)parameters[ParameterName.AccelerationEndCondition];
                }

                if (parameters.ContainsKey(ParameterName.JerkEndCondition))
                {
                    var segment = functionSegment as IJerkEndAdjustable;
                    segment.JerkEndCondition = (INumber)parameters[ParameterName.JerkEndCondition];
                }
            }

            commandResult.ExecutionState = ExecutionState.Success;
            return commandResult;
        }

        /// <summary>
        /// Checks, whether the traverse type can be changed
        /// </summary>
        /// <param name="command">The command</param>
        /// <returns>True, if the command can be executed</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private bool OnModifyTraverseTypeCanExecuteHandler(CommandContext2 command)
        {
            // Changing the traverse type is always allowed; no view or model state is checked.
            return true;
        }

        /// <summary>
        /// To Check Ip And Point Segment
        /// </summary>
        /// <param name="view">view</param>
        /// <param name="modelFactory">modelFactory</param>
        /// <param name="xRangeNumber">xRangeNumber</param>
        /// <param name="graphAdapter">graphAdapter</param>
        /// <returns>boolean</returns>
        private bool FixedIpCurveIntersect(IView view, IModelFactory modelFactory, INumber xRangeNumber, IGraphAdapter graphAdapter)
        {
            // Returns true only when the x value lies strictly inside a segment whose function is
            // an IInterpolationFunction in Resize mode. For a segment from 10 to 20, x = 15 gives
            // true, while x = 10 or x = 20 gives false.
            var segment = modelFactory.GetSegment(xRangeNumber);
            // A null segment, or an x equal to the segment's start, ends at the final false.
            if (segment != null && !xRangeNumber.IsEqualTo(segment.Position))
            {
                var function = modelFactory.GetComponentBySegementId(segment.SegmentId) as IInterpolationFunction;
                if (function != null)
                {
                    if (function.ResizeMode == ResizeMode.Resize)
                    {
                        // Both bounds are strict, so an x lying exactly on EndPosition does not
                        // count as an intersection either.
                        if (xRangeNumber.IsGreaterThan(segment.Position) && xRangeNumber.IsLessThan(segment.EndPosition))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Modify Segment setting can execute
        /// </summary>
        /// <param name="command">command</param>
        /// <returns>true</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private bool OnModifySettingsCanExecuteHandler(CommandContext2 command)
        {
            // Modifying segment settings is never blocked by this check.
            return true;
        }

        /// <summary>
        /// Change V_ref can execute
        /// </summary>
        /// <param name="command">command</param>
        /// <returns>true</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private bool OnChangeVRefCanExecuteHandler(CommandContext2 command)
        {
            // Changing V_ref is never blocked by this check.
            return true;
        }

        /// <summary>
        /// Handles force validation command
        /// </summary>
        /// <param name="view">View</param>
        /// <param name="parameters">Parameters</param>
        /// <param name="executionMode">Exexution mode</param>
        /// <returns>command result</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult OnForceValidationCommandHandler(
            IView view,
            Dictionary<ParameterName, object> parameters,
            CommandContext executionMode)
        {
            // Performs no undo bookkeeping; it only triggers validation and reports success.
            CommandResult commandResult = new CommandResult();

            // Validation is run on AppStateManager, the same object the traverse-type handler uses
            // for the model factory and the graph adapter.
            AppStateManager.ForceValidation();

            commandResult.ExecutionState = ExecutionState.Success;

            return commandResult;
        }

        /// <summary>
        /// Handles force validation command
        /// </summary>
        /// <param name="command">Validation command</param>
        /// <returns>true, if the command can be executed</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private bool OnForceValidationCanExecuteHandler(CommandContext2 command)
        {
            // Forced validation can run at any time; this check always returns true.
            return true;
        }
        #endregion
    }
}
