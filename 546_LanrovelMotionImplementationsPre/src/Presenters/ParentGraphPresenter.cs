/*
 * Handles the graph editor's restore, curve-type-change and comment-edit commands, plus the
 * filters that decide whether they may run; each handler is bound to its command through the
 * Command attribute. Every handler gets the shared model factory and graph adapter from
 * AppStateManager, reads its inputs from the ParameterName-keyed dictionary, changes the model or
 * adapters, and returns a CommandResult. Handlers registered for both Undo and Action put their
 * own input keys back into ResultParameters with swapped or previous values, so the same handler
 * can reverse its own change. The restore handler turns off margin synchronization and
 * per-component update and bounds checking while it moves a component, one neighbour and their
 * segments, then turns them back on in finally blocks.
 */
namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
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
    using Lanrovel.Motion.Contracts.Presenter;
    using Lanrovel.Motion.Contracts.Presenter.Adapters;
    using Lanrovel.Motion.Contracts.Presenter.Presenters;
    using Lanrovel.Motion.Implementations.Presenter.Adapters;

    /// <summary>
    /// Presenter class used for all graph object related workflows.
    /// </summary>
    public partial class ParentGraphPresenter : CorePresenter, IParentGraphPresenter
    {
        /// <summary>
        /// Maximum number of calculation steps.
        /// </summary>
        private const int MaxCalculationSteps = 480000;

        /// <summary>
        /// Limit used when no bound applies.
        /// </summary>
        private const int UnboundedLimit = int.MaxValue;

        /// <summary>
        /// Command handler for the CreateGraphicalObject command. Replaces a component by an existing one and restores its state.
        /// </summary>
        /// <param name="view">View from which command is send.</param>
        /// <param name="parameters">Input parameter.</param>
        /// <param name="commandContext">Command context.</param>
        /// <returns><c>CommandResult</c> instance.</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [Command("CreateGraphicalObject", CommandHandlerType.Action, CommandType.Operational)]
        private ICommandResult DeleteGraphicalObject(Lanrovel.Motion.Contracts.EditorFacade.IView view, System.Collections.Generic.Dictionary<ParameterName, object> parameters, CommandContext commandContext)
        {
            // The capture carries the segment removed with the replaced component (FirstSegment)
            // and the segment of the restored component (SecondSegment), for the SyncPairMargins
            // calls near the end.
            ParentGraphPresenter.PairSegmentSyncCapture capture = new ParentGraphPresenter.PairSegmentSyncCapture();
            CommandResult result = new CommandResult();
            // The hard cast requires the registered IGraphAdapter to be the concrete GraphAdapter;
            // any other implementation throws InvalidCastException here.
            GraphAdapter graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();
            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
            // The dictionary indexer throws if ComponentId is missing, and the invariant culture
            // keeps the integer conversion independent of the user's locale.
            int componentId = System.Convert.ToInt32(parameters[ParameterName.ComponentId], CultureInfo.InvariantCulture);
            // NewComponentProperties must hold a ComponentState, which supplies the target
            // positions and the boundary conditions applied below.
            ComponentState componentState = (ComponentState)parameters[ParameterName.NewComponentProperties];
            IComponent component = modelFactory.GetComponent<IComponent>(componentId);
            // When the component does not exist, FirstSegment stays null, and the guard below
            // turns the whole handler into a no-op.
            capture.FirstSegment = component != null ? modelFactory.GetSegmentByComponentId(component.ComponentId) : null;
            try
            {
                if (component != null && capture.FirstSegment != null)
                {
                    // Margin synchronization stays off for the whole restore and is switched back
                    // on by the outer finally, even if a later step throws.
                    modelFactory.IsMarginSynchronizationActive = false;
                    // The component is detached from its segment before the segment and then the
                    // component are removed.
                    modelFactory.DetachComponentToSegment(componentId, capture.FirstSegment.SegmentId);
                    modelFactory.RemoveSegment(capture.FirstSegment.SegmentId, false);
                    modelFactory.RemoveComponent(componentId);
                    // The component to restore is looked up by the id in the saved state, and it
                    // must already be in the model as a BoundedCurveFunction with its own segment,
                    // or the next lines fail.
                    BoundedCurveFunction restoredComponent = modelFactory.GetComponent<BoundedCurveFunction>(componentState.ComponentId);
                    capture.SecondSegment = modelFactory.GetSegmentByComponentId(((IComponent)restoredComponent).ComponentId);
                    ISegmentAdapter segmentAdapter = graphAdapter.GetSegmentAdapter(capture.SecondSegment.SegmentId);
                    // An end counts as changed when either its X or its Y differs from the saved
                    // state, using IsEqualTo rather than reference equality on the numbers.
                    bool isLeftChanged = !((IComponent)restoredComponent).Position.X.IsEqualTo(componentState.LeftPosition.X) || ((IComponent)restoredComponent).Position.Y.IsEqualTo(componentState.LeftPosition.Y) == false;
                    bool isRightChanged = !((IFunctionComponent)restoredComponent).EndPosition.X.IsEqualTo(componentState.RightPosition.X) || ((IFunctionComponent)restoredComponent).EndPosition.Y.IsEqualTo(componentState.RightPosition.Y) == false;
                    // If neither end changed, neighbourAdapter stays null and every neighbour
                    // adjustment below is skipped.
                    ISegmentAdapter neighbourAdapter = null;
                    BoundedCurveFunction neighbourComponent = null;
                    if (isLeftChanged)
                    {
                        // The left end borders the segment one index lower.
                        neighbourAdapter = graphAdapter.GetSegmentAdapterByIndex(segmentAdapter.Index - 1);
                    }

                    // If both ends changed, this assignment overwrites the left choice, so only
                    // the following neighbour is adjusted.
                    if (isRightChanged)
                    {
                        neighbourAdapter = graphAdapter.GetSegmentAdapterByIndex(segmentAdapter.Index + 1);
                    }

                    // Everything in this block runs with model updates and bounds checking off,
                    // and the finally below turns them back on for every component.
                    try
                    {
                        IVelocityStartFunction velocityStart;
                        IVelocityEndFunction velocityEnd;
                        IAccelerationStartAdjustable accelerationStart;
                        IAccelerationEndAdjustable accelerationEnd;
                        IJerkStartAdjustable jerkStart;
                        IJerkEndAdjustable jerkEnd;
                        foreach (IComponent item in modelFactory.GetComponents<IComponent>())
                        {
                            // Both flags are cleared on every component so the positions set one
                            // by one below are not updated or bounds-checked in a half-restored
                            // state.
                            item.IsModelUpdateActive = false;
                            item.IsBoundsCheckingActive = false;
                        }

                        ((IFunctionComponent)restoredComponent).SetPosition(componentState.LeftPosition, componentState.RightPosition);
                        if (neighbourAdapter != null)
                        {
                            // The as cast yields null for a neighbour that is not a
                            // BoundedCurveFunction, which skips the position change and the
                            // control-point moves.
                            neighbourComponent = modelFactory.GetComponentBySegementId(neighbourAdapter.SegmentId) as BoundedCurveFunction;

                            // A following neighbour now starts at the restored right X, at the
                            // restored component's current end Y, and keeps its own end point.
                            if (neighbourComponent != null && isRightChanged)
                            {
                                ((IFunctionComponent)neighbourComponent).SetPosition(new Point2D(componentState.RightPosition.X, ((IFunctionComponent)restoredComponent).EndPosition.Y), ((IFunctionComponent)neighbourComponent).EndPosition);
                            }
                            else if (neighbourComponent != null)
                            {
                                ((IFunctionComponent)neighbourComponent).SetPosition(((IComponent)neighbourComponent).Position, new Point2D(componentState.LeftPosition.X, ((IComponent)restoredComponent).Position.Y));
                            }
                        }

                        // The second argument is a width, not an end: for left X 2 and right X 5
                        // the restored segment is moved to start at 2 with width 3.
                        capture.SecondSegment.MoveBoundary(componentState.LeftPosition.X, componentState.RightPosition.X.Sub(componentState.LeftPosition.X));
                        if (neighbourAdapter != null)
                        {
                            // Neighbour segments are moved after the restored one, so they line up
                            // with the boundary just set.
                            ISegment neighbourSegment = modelFactory.GetSegment(neighbourAdapter.SegmentId);

                            // For a following neighbour the new start is the restored right X and
                            // the width runs to its old end: right X 5 and neighbour end 9 give
                            // MoveBoundary(5, 4).
                            if (neighbourSegment != null && isRightChanged)
                            {
                                neighbourSegment.MoveBoundary(componentState.RightPosition.X, neighbourSegment.EndPosition.Sub(componentState.RightPosition.X));
                            }
                            else if (neighbourSegment != null && neighbourComponent != null)
                            {
                                // A preceding neighbour keeps its own start and now ends at the
                                // restored left X.
                                neighbourSegment.MoveBoundary(((IComponent)neighbourComponent).Position.X, componentState.LeftPosition.X.Sub(((IComponent)neighbourComponent).Position.X));
                            }
                        }

                        // Y differences left after the position change are applied as
                        // control-point moves shared with the neighbour instead of direct position
                        // changes.
                        if (isLeftChanged)
                        {
                            // The offset is the saved Y minus the current start Y, so saved 3 and
                            // current 1 give an offset of 2.
                            INumber leftOffset = componentState.LeftPosition.Y.Sub(((IComponent)restoredComponent).Position.Y);
                            // Without a neighbouring BoundedCurveFunction the offset is computed
                            // but no control point is moved.
                            if (neighbourComponent != null)
                            {
                                // Control point index 0 is the restored component's left end, and
                                // the neighbour's id is passed so the move can involve the shared
                                // point.
                                modelFactory.TryMoveControlPoint(((IComponent)restoredComponent).ComponentId, 0, ((IComponent)neighbourComponent).ComponentId, leftOffset, ((IFunctionComponent)restoredComponent).NumberFactory);
                            }
                        }

                        if (isRightChanged)
                        {
                            INumber rightOffset = componentState.RightPosition.Y.Sub(((IFunctionComponent)restoredComponent).EndPosition.Y);
                            if (neighbourComponent != null)
                            {
                                // Index 1 is used for the right end, with the offset from the
                                // saved right Y, computed the same way as the left one.
                                modelFactory.TryMoveControlPoint(((IComponent)restoredComponent).ComponentId, 1, ((IComponent)neighbourComponent).ComponentId, rightOffset, ((IFunctionComponent)restoredComponent).NumberFactory);
                            }
                        }

                        // Each saved velocity, acceleration and jerk condition is written back
                        // only if the restored component implements that interface and reports the
                        // condition as adjustable; otherwise the saved value is ignored.
                        velocityStart = restoredComponent as IVelocityStartFunction;
                        if (velocityStart != null && velocityStart.IsVelocityStartConditionAdjustable)
                        {
                            velocityStart.VelocityStartCondition = componentState.LeftVelocity;
                        }

                        velocityEnd = restoredComponent as IVelocityEndFunction;
                        if (velocityEnd != null && velocityEnd.IsVelocityEndConditionAdjustable)
                        {
                            velocityEnd.VelocityEndCondition = componentState.RightVelocity;
                        }

                        // The acceleration conditions follow the same rule, with the left value
                        // for the start and the right value for the end.
                        accelerationStart = restoredComponent as IAccelerationStartAdjustable;
                        if (accelerationStart != null && accelerationStart.IsAccelerationStartConditionAdjustable)
                        {
                            accelerationStart.AccelerationStartCondition = componentState.LeftAcceleration;
                        }

                        accelerationEnd = restoredComponent as IAccelerationEndAdjustable;
                        if (accelerationEnd != null && accelerationEnd.IsAccelerationEndConditionAdjustable)
                        {
                            accelerationEnd.AccelerationEndCondition = componentState.RightAcceleration;
                        }

                        // The jerk conditions follow the same rule.
                        jerkStart = restoredComponent as IJerkStartAdjustable;
                        if (jerkStart != null && jerkStart.IsJerkStartConditionAdjustable)
                        {
                            jerkStart.JerkStartCondition = componentState.LeftJerk;
                        }

                        jerkEnd = restoredComponent as IJerkEndAdjustable;
                        if (jerkEnd != null && jerkEnd.IsJerkEndConditionAdjustable)
                        {
                            jerkEnd.JerkEndCondition = componentState.RightJerk;
                        }

                        // SyncPairMargins is called once for each of the values 1, 4 and 5, in
                        // that order, while updates are still off and margin synchronization is
                        // still disabled.
                        new System.Collections.Generic.List<byte>() { 1, 4, 5 }.ForEach(new System.Action<byte>(capture.SyncPairMargins));
                        // These two entries are copied from the input unchanged, so they must be
                        // present in parameters or Add's indexer lookup throws.
                        result.ResultParameters.Add(ParameterName.NewComponentTypeSelected, parameters[ParameterName.NewComponentTypeSelected]);
                        result.ResultParameters.Add(ParameterName.ComponentIdToBeReplaced, parameters[ParameterName.ComponentIdToBeReplaced]);
                        // The result carries the segment and component that were removed earlier
                        // in this method.
                        result.ResultParameters.Add(ParameterName.NewSegmentProperties, (object)capture.FirstSegment);
                        result.ResultParameters.Add(ParameterName.ComponentToBeAdded, (object)component);
                    }
                    finally
                    {
                        // This runs whether or not the restore succeeded, and it sets both flags
                        // to true on every component regardless of their earlier values.
                        foreach (IComponent item in modelFactory.GetComponents<IComponent>())
                        {
                            item.IsModelUpdateActive = true;
                            item.IsBoundsCheckingActive = true;
                        }
                    }

                    // Passed is set only when the inner block finished without an exception.
                    result.ExecutionState = ExecutionState.Passed;
                }
            }
            finally
            {
                // Runs on every path, including the one where nothing was found, so
                // synchronization always ends up enabled.
                modelFactory.IsMarginSynchronizationActive = true;
            }

            // If the component or its segment was missing, the result has no parameters and keeps
            // its default execution state.
            return result;
        }

        /// <summary>
        /// Determines whether a graphical object can be created in the active view.
        /// </summary>
        /// <param name="context">Context of the command.</param>
        /// <returns>boolean value telling whether the command returns true or false.</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [Command("CreateGraphicalObject", CommandHandlerType.Filter, CommandType.Operational)]
        private bool CanInsertGraphicalObject(CommandContext2 context)
        {
            GraphAdapter graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();
            // Insertion is refused while the segment is locked; otherwise it is allowed below the
            // segment limit, and at or above it only for graphs that are not segment based. With
            // MaxAllowedSegments 10, a count of 9 passes and a count of 10 depends on
            // IsSegmentBased.
            bool canExecute = graphAdapter.IsSegmentLocked ? false : (graphAdapter.LogicalSegmentLineCount <= graphAdapter.MaxAllowedSegments - 1 ? true : graphAdapter.IsSegmentBased == false);

            Lanrovel.Motion.Contracts.EditorFacade.IView activeView = graphAdapter.ActiveView;
            // With no active view, the result of the segment check above is returned as it is.
            if (canExecute && activeView != null)
            {
                if (activeView.ViewName.Equals(ViewName.LineGraphView)
                     || activeView.ViewName.Equals(ViewName.SpeedGraphView))
                {
                    // In the line and speed graph views, exactly one GraphicalObjectAdapter2 must
                    // be selected: zero or several selections block the command.
                    canExecute = graphAdapter.GetGraphicalObjectAdapters<GraphicalObjectAdapter2>().Count(adapter => adapter.IsSelected == true) == 1;
                }
            }

            return canExecute;
        }

        /// <summary>
        /// Command handler to execute a ChangeCurveType command
        /// </summary>
        /// <param name="view">View from which command is send</param>
        /// <param name="parameters">Input parameter</param>
        /// <param name="commandContext">Command context</param>
        /// <returns><c>CommandResult</c> instance</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [Command("ChangeCurveType", CommandHandlerType.Undo, CommandType.Operational)]
        [Command("ChangeCurveType", CommandHandlerType.Action, CommandType.Operational)]
        private ICommandResult ChangeCurveType(Lanrovel.Motion.Contracts.EditorFacade.IView view, System.Collections.Generic.Dictionary<ParameterName, object> parameters, CommandContext commandContext)
        {
            CommandResult result = new CommandResult();
            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
            GraphAdapter graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();
            ISegment segment = null;
            // oldComponent is returned in the result, and newComponent is either given by the
            // caller or created from the old one's end points.
            IFunctionComponent oldComponent = null, newComponent = null;
            IPoint startPosition, endPosition;
            // Both ids are read whatever the path, so both keys must be present even when
            // ComponentToBeAdded supplies the component.
            int componentType = System.Convert.ToInt32(parameters[ParameterName.NewComponentTypeSelected], CultureInfo.InvariantCulture);
            int segmentId = System.Convert.ToInt32(parameters[ParameterName.SelectedSegmentId], CultureInfo.InvariantCulture);
            string comment = null;

            segment = modelFactory.GetSegment(segmentId);
            // An unknown segment id leaves the model untouched and returns an empty result with
            // the default state.
            if (segment != null)
            {
                // The segment must carry an IFunctionComponent; its start and end points become
                // the bounds of a newly created curve.
                oldComponent = (IFunctionComponent)modelFactory.GetComponentBySegementId(segment.SegmentId);
                startPosition = ((IComponent)oldComponent).Position;
                endPosition = oldComponent.EndPosition;

                // The old adapter's comment is kept so that it can be put back if this change is
                // reversed.
                GraphicalObjectAdapter2 oldAdapter = graphAdapter.GetGraphicalObjectAdapter<GraphicalObjectAdapter2>(((IComponent)oldComponent).ComponentId);
                if (oldAdapter != null)
                {
                    comment = oldAdapter.Comment;
                }

                // The old component is removed before its replacement is added or created.
                modelFactory.RemoveComponent(((IComponent)oldComponent).ComponentId);
                // An existing component is passed in when this handler reverses an earlier change,
                // since that change listed its removed component under this key.
                if (parameters.ContainsKey(ParameterName.ComponentToBeAdded))
                {
                    newComponent = (IFunctionComponent)parameters[ParameterName.ComponentToBeAdded];
                    modelFactory.AddComponent((IComponent)newComponent);

                    if (parameters.ContainsKey(ParameterName.Comment))
                    {
                        // The comment is applied only if the new adapter is a
                        // DiscreteObjectAdapter; otherwise the Comment parameter is ignored.
                        DiscreteObjectAdapter newAdapter = graphAdapter.GetGraphicalObjectAdapter<GraphicalObjectAdapter2>(((IComponent)newComponent).ComponentId) as DiscreteObjectAdapter;
                        if (newAdapter != null)
                        {
                            newAdapter.Comment = (string)parameters[ParameterName.Comment];
                        }
                    }
                }
                else
                {
                    // A fresh curve of the requested type is built between the old component's
                    // start and end, using the session's device strategy and number set.
                    newComponent = (IFunctionComponent)modelFactory.CreateMathematicalObject(componentType, AppStateManager.GetCurrentDeviceStrategyType(base.PresenterSession), (INumberSet)base.PresenterSession.NumberSet, startPosition, endPosition);
                }

                // If creation returned null, nothing is attached and the result stays empty,
                // although the old component has already been removed.
                if (newComponent != null)
                {
                    AppStateManager.GetModel<IModelFactory>().AttachComponentToSegment(((IComponent)newComponent).ComponentId, segment.SegmentId);
                    ComponentAdapter componentAdapter = graphAdapter.GetGraphicalObjectAdapter<IComponentAdapter>(((IComponent)newComponent).ComponentId) as ComponentAdapter;

                    if (componentAdapter != null)
                    {
                        // After undo or redo the whole component is shown as selected.
                        if (commandContext == CommandContext.Undo || commandContext == CommandContext.Redo)
                        {
                            componentAdapter.IsSelected = SelectionState.True;
                        }
                        else
                        {
                            // On a normal action the plain selection flag is swapped for the
                            // control-point flag, and other flags already set are kept.
                            SelectionState selectionState = componentAdapter.IsSelected;

                            if (SelectionStateHelper.HasFlag(selectionState, SelectionState.True))
                            {
                                selectionState = SelectionStateHelper.RemoveFlag(selectionState, SelectionState.True);
                            }

                            selectionState = SelectionStateHelper.AddFlag(selectionState, SelectionState.ControlPoint);
                            componentAdapter.IsSelected = selectionState;
                            // The selected control-point index is reset to -1 along with the new
                            // selection state.
                            componentAdapter.SelectedControlPointIndex = -1;
                        }
                    }

                    ((IComponent)newComponent).Update();

                    result.ExecutionState = ExecutionState.Passed;
                    // The result uses the same keys this method reads: the removed component under
                    // ComponentToBeAdded and the old text under Comment, so passing them back in
                    // restores the old curve with its comment.
                    result.ResultParameters.Add(ParameterName.ComponentToBeAdded, (object)oldComponent);
                    result.ResultParameters.Add(ParameterName.NewComponentTypeSelected, (object)componentType);
                    result.ResultParameters.Add(ParameterName.SelectedSegmentId, (object)segmentId);
                    result.ResultParameters.Add(ParameterName.ComponentId, (object)((IComponent)newComponent).ComponentId);
                    result.ResultParameters.Add(ParameterName.Comment, (object)comment);
                }
            }

            return result;
        }

        /// <summary>
        /// Determines whether a curve type change can  be performed on the given IView.
        /// </summary>
        /// <param name="context">Context of the command</param>
        /// <returns>Boolean value telling whether the command returns true or false</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [Command("ChangeCurveType", CommandHandlerType.Filter, CommandType.Operational)]
        private bool CanChangeCurveType(CommandContext2 context)
        {
            // Curve type changes are never blocked by this filter.
            return true;
        }

        /// <summary>
        /// Command handler to update comments for a graphical object
        /// </summary>
        /// <param name="view">view from which command is send.</param>
        /// <param name="parameters">Input parameter.</param>
        /// <param name="commandContext">Command context.</param>
        /// <returns>CommandResult instance.</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [Command("UpdateComment", CommandHandlerType.Undo, CommandType.Operational)]
        [Command("UpdateComment", CommandHandlerType.Action, CommandType.Operational)]
        private ICommandResult UpdateComment(Lanrovel.Motion.Contracts.EditorFacade.IView view, System.Collections.Generic.Dictionary<ParameterName, object> parameters, CommandContext commandContext)
        {
            CommandResult result = new CommandResult();

            GraphAdapter graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();
            // Both texts go through Convert.ToString, so a null parameter value becomes an empty
            // string rather than null.
            string currentText = Convert.ToString(parameters[ParameterName.CurrentCommentText], CultureInfo.InvariantCulture);
            string newText = Convert.ToString(parameters[ParameterName.NewCommentText], CultureInfo.InvariantCulture);
            int componentId = Convert.ToInt32(parameters[ParameterName.ComponentId], CultureInfo.InvariantCulture);

            // Only DiscreteObjectAdapter instances carry a comment; for any other adapter, or an
            // unknown id, nothing changes and the result stays empty.
            DiscreteObjectAdapter adapter = graphAdapter.GetGraphicalObjectAdapter<GraphicalObjectAdapter2>(componentId) as DiscreteObjectAdapter;
            if (adapter != null)
            {
                result.ExecutionState = ExecutionState.Passed;
                // The two texts are swapped in the result, so running the handler again with these
                // values puts the previous text back.
                result.ResultParameters.Add(ParameterName.CurrentCommentText, (object)newText);
                result.ResultParameters.Add(ParameterName.NewCommentText, (object)currentText);
                result.ResultParameters.Add(ParameterName.ComponentId, (object)adapter.ComponentId);

                // The comment is written only after the reverse values are recorded.
                adapter.Comment = newText;
            }

            return result;
        }

        /// <summary>
        /// Determines whether the comment update can be performed on the given IView.
        /// </summary>
        /// <param name="context">Context of the command.</param>
        /// <returns>boolean value telling whether the command returns true or false.</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [Command("UpdateComment", CommandHandlerType.Filter, CommandType.Operational)]
        private bool CanUpdateComment(CommandContext2 context)
        {
            // Comment updates are never blocked by this filter.
            return true;
        }
    }
}
