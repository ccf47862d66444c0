/*
 * Handles the PasteGraphicalObject command, which swaps a curve function inside a graph segment
 * for curve data held in the clipboard. In the default context it first checks every clipboard
 * curve's mode and version and the X and Y measurement systems against the graph, and cancels with
 * a dialog message on the first mismatch. It then replaces the first selected component for each
 * clipboard curve: it records a RemovedElementsInfo snapshot, removes the old component, and
 * creates a new function spanning the whole segment with the clipboard's Y values, boundary
 * conditions and comment. In the UndoCommand context the same remove-and-create steps run for the
 * component ids passed in PointerSelectionList, and both paths return the snapshots and id list in
 * the result.
 */
namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Contracts.EditorFacade;
    using Contracts.Math;
    using Contracts.Model.Functions;
    using Contracts.Presenter;
    using Contracts.Presenter.Adapters;
    using Contracts.Presenter.Presenters;
    using Contracts.View;
    using Implementations.Presenter.Adapters;
    using Model = Contracts.Model;
    using System.Diagnostics.CodeAnalysis;

    public partial class ParentGraphPresenter : CorePresenter, IParentGraphPresenter, IPresenter
    {
        #region Private Methods
        /// <summary>
        /// This handle method pastes the curve functions held in the clipboard into the selected segment.
        /// </summary>
        /// <param name="view">View instance.</param>
        /// <param name="parameters">Method parameters.</param>
        /// <param name="cmdTyp">Command context.</param>
        /// <returns>Command result.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [Command("PasteGraphicalObject")]
        private ICommandResult PasteGraphicalObject(IView view, Dictionary<ParameterName, object> parameters, CommandContext cmdTyp)
        {
            // The result starts without an execution state; early exits set Cancelled, and
            // reaching the end of the method sets Successful.
            CommandResult result = new CommandResult();

            // The model factory both reads and changes the model here: it looks up segments and
            // components, detaches and removes old components, and creates the replacement
            // functions.
            var modelFactory = AppStateManager.GetModel<Model.IModelFactory>();
            // The cast to the concrete GraphAdapter is needed for members such as SupportedCurves,
            // IsCurveVersionSupported and GetSegmentAdapter; a different IGraphAdapter
            // implementation would throw InvalidCastException here.
            GraphAdapter graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();
            // Every numeric value in this method is created through this session number set, both
            // the segment positions and the strings parsed from the clipboard.
            var numberSet = PresenterSession.NumberSet;

            // In the undo path this is replaced by the id array passed in, and in the paste path
            // it collects the ids of the newly created functions; either way it is returned as
            // PointerSelectionList.
            IList<int> oldComponents = new List<int>();
            // Collects one snapshot per component that is removed, so the caller receives enough
            // state (segment, index, positions, conditions, comment) to rebuild what was replaced.
            List<RemovedElementsInfo> removedElements = new List<RemovedElementsInfo>();

            // Shared by both branches only to read the segment index for the snapshot; it is
            // reassigned for each component that is replaced.
            ISegmentAdapter segmentAdapter = null;

            // Only UndoCommand gets its own path; every other context, including a first
            // execution, falls through to the clipboard validation and paste in the default
            // branch.
            switch (cmdTyp)
            {
                // Replays the replacement on the component ids given by the caller instead of on
                // the current selection, and runs none of the mode, version or measurement checks.
                case CommandContext.UndoCommand:
                    // The parameter must exist and hold an int[] or null; a missing key throws
                    // KeyNotFoundException, and any other value type throws InvalidCastException.
                    oldComponents = (int[])parameters[ParameterName.PointerSelectionList];
                    // With a null id array nothing is done and no result parameters are added, yet
                    // the command still ends as Successful.
                    if (oldComponents != null)
                    {
                        // The clipboard loop is nested inside the id loop, so each listed id is
                        // processed once for every clipboard curve: two ids and three clipboard
                        // curves give six remove-and-create passes.
                        foreach (var oldComponent in oldComponents)
                        {
                            // The clipboard is read again for each id, so all ids use whatever the
                            // view service holds when this command runs.
                            var clipData = (ClipboardData)PresenterSession.GetService<IViewService>().ClipboardObject;
                            if (clipData != null)
                            {
                                foreach (var curveClipboardObject in clipData.CurveObjects)
                                {
                                    // A component that is not attached to a segment is skipped
                                    // entirely for this clipboard curve; no snapshot is taken and
                                    // no curve is created.
                                    var segment = modelFactory.GetSegmentByComponentId(oldComponent);
                                    if (segment != null)
                                    {
                                        // When no function component exists under the id, removal
                                        // is skipped, but a new curve is still created and
                                        // attached to the segment below.
                                        var mathObject = modelFactory.GetComponent<IFunctionComponent>(oldComponent);
                                        if (mathObject != null)
                                        {
                                            // Looked up only to read Index for the snapshot; a
                                            // null adapter here would throw
                                            // NullReferenceException.
                                            segmentAdapter = graphAdapter.GetSegmentAdapter(segment.SegmentId);

                                            // The comment lives on the graphical adapter rather
                                            // than on the model object, so it is captured here
                                            // before the component is removed.
                                            string oldComment = null;
                                            GraphicalObjectAdapter2 mathComponent = graphAdapter.GetGraphicalObjectAdapter<GraphicalObjectAdapter2>(mathObject.ComponentId);
                                            if (mathComponent != null)
                                            {
                                                oldComment = mathComponent.Comment;
                                            }

                                            // The snapshot is built before removal because it
                                            // reads positions and boundary conditions from the
                                            // live object. Each condition is stored only when the
                                            // object implements the matching interface and is null
                                            // otherwise, so a curve with only velocity conditions
                                            // leaves both acceleration and both jerk fields null.
                                            removedElements.Add(new RemovedElementsInfo()
                                            {
                                                Segment = segment,
                                                SegmentIndex = segmentAdapter.Index,
                                                MathematicalObject = mathObject,
                                                Comment = oldComment,
                                                ComponentState = new ComponentState()
                                                {
                                                    ComponentId = mathObject.ComponentId,
                                                    LeftPosition = mathObject.Position,
                                                    RightPosition = mathObject.EndPosition,
                                                    LeftVelocity = (mathObject as IVelocityStartFunction) != null ? (mathObject as IVelocityStartFunction).VelocityStartCondition : null,
                                                    RightVelocity = (mathObject as IVelocityEndFunction) != null ? (mathObject as IVelocityEndFunction).VelocityEndCondition : null,
                                                    LeftAcceleration = (mathObject as IAccelerationStartAdjustable) != null ? (mathObject as IAccelerationStartAdjustable).AccelerationStartCondition : null,
                                                    RightAcceleration = (mathObject as IAccelerationEndAdjustable) != null ? (mathObject as IAccelerationEndAdjustable).AccelerationEndCondition : null,
                                                    LeftJerk = (mathObject as IJerkStartAdjustable) != null ? (mathObject as IJerkStartAdjustable).JerkStartCondition : null,
                                                    RightJerk = (mathObject as IJerkEndAdjustable) != null ? (mathObject as IJerkEndAdjustable).JerkEndCondition : null
                                                }
                                            });
                                            (graphAdapter.GetGraphicalObjectAdapter<IComponentAdapter>(mathObject.ComponentId) as ComponentAdapter).IsSelected = SelectionState.Unselected;
                                            // The old component is unselected, detached from its
                                            // segment and then removed from the model, so the
                                            // segment is free before the replacement is attached.
                                            modelFactory.DetachComponentToSegment(mathObject.ComponentId, segment.SegmentId);
                                            modelFactory.RemoveComponent(mathObject.ComponentId);
                                        }

                                        // CurveMode is stored as text in the clipboard; converting
                                        // it with the invariant culture yields the integer mode
                                        // passed to CreateMathematicalObject.
                                        var curveMode = Convert.ToInt32(curveClipboardObject.CurveMode, CultureInfo.InvariantCulture);
                                        // The device strategy type is read from the application
                                        // state for the current session and passed to the factory
                                        // together with the mode.
                                        var devicestrategyType = AppStateManager.GetCurrentDeviceStrategyType(PresenterSession);
                                        // The X coordinates come from the target segment while the
                                        // Y coordinates come from the clipboard, so the new curve
                                        // always spans the whole segment whatever X range it was
                                        // copied from.
                                        var segmentStart = numberSet.CreateNumber(segment.Position);
                                        var curveObjectYStart = numberSet.CreateNumber(curveClipboardObject.YStartPosition, CultureInfo.InvariantCulture);
                                        var segmentEnd = numberSet.CreateNumber(segment.EndPosition);
                                        var curveObjectYEnd = numberSet.CreateNumber(curveClipboardObject.YEndPosition, CultureInfo.InvariantCulture);
                                        // Example: a segment from 0 to 90 with clipboard Y values
                                        // "10" and "20" gives a start point (0, 10) and an end
                                        // point (90, 20).
                                        var mathStart = new Point2D(segmentStart, curveObjectYStart);
                                        var mathEnd = new Point2D(segmentEnd, curveObjectYEnd);

                                        // The original id is passed as the last argument,
                                        // alongside mode, device strategy type, number set and
                                        // both endpoints, when the new function component is
                                        // created.
                                        var newCurve = (IFunctionComponent)modelFactory.CreateMathematicalObject(curveMode, devicestrategyType, numberSet, mathStart, mathEnd, oldComponent);

                                        // The model is fetched again from the application state
                                        // here rather than reusing modelFactory; the new function
                                        // is attached to the same segment the old one was detached
                                        // from.
                                        AppStateManager.GetModel<Model.IModelFactory>().AttachComponentToSegment(newCurve.ComponentId, segment.SegmentId);

                                        // All boundary conditions and the selection are set while
                                        // this flag is false; the finally block sets it back to
                                        // true even if a parse or setter throws.
                                        newCurve.IsModelUpdateActive = false;
                                        try
                                        {
                                            // Each condition from the clipboard is written only
                                            // when the new curve implements that interface and
                                            // reports the condition as adjustable; otherwise the
                                            // clipboard value is ignored and the curve keeps what
                                            // the factory gave it.
                                            if (newCurve is IVelocityStartFunction v && v.IsVelocityStartConditionAdjustable)
                                            {
                                                v.VelocityStartCondition = numberSet.CreateNumber(curveClipboardObject.VelocityStartCondition, CultureInfo.InvariantCulture);
                                            }
                                            if (newCurve is IVelocityEndFunction a && a.IsVelocityEndConditionAdjustable)
                                            {
                                                a.VelocityEndCondition = numberSet.CreateNumber(curveClipboardObject.VelocityEndCondition, CultureInfo.InvariantCulture);
                                            }
                                            if (newCurve is IAccelerationStartAdjustable j && j.IsAccelerationStartConditionAdjustable)
                                            {
                                                j.AccelerationStartCondition = numberSet.CreateNumber(curveClipboardObject.AccelerationStartCondition, CultureInfo.InvariantCulture);
                                            }
                                            if (newCurve is IAccelerationEndAdjustable f && f.IsAccelerationEndConditionAdjustable)
                                            {
                                                f.AccelerationEndCondition = numberSet.CreateNumber(curveClipboardObject.AccelerationEndCondition, CultureInfo.InvariantCulture);
                                            }
                                            if (newCurve is IJerkStartAdjustable i && i.IsJerkStartConditionAdjustable)
                                            {
                                                i.JerkStartCondition = numberSet.CreateNumber(curveClipboardObject.JerkStartCondition, CultureInfo.InvariantCulture);
                                            }
                                            if (newCurve is IJerkEndAdjustable t && t.IsJerkEndConditionAdjustable)
                                            {
                                                t.JerkEndCondition = numberSet.CreateNumber(curveClipboardObject.JerkEndCondition, CultureInfo.InvariantCulture);
                                            }
                                            // The hard cast assumes the new component's adapter is
                                            // a ComponentAdapter; if it is not, an
                                            // InvalidCastException is thrown inside the try and
                                            // the finally still runs.
                                            ComponentAdapter componentAdapter = (ComponentAdapter)graphAdapter.GetGraphicalObjectAdapter<IComponentAdapter>(newCurve.ComponentId);
                                            // A multi-part selection state is first reduced
                                            // through the helper, and only then overwritten with a
                                            // plain Selected state.
                                            if (SelectionStateHelper.SelectionStateIsMulti(componentAdapter.IsSelected, SelectionState.Unselected))
                                            {
                                                componentAdapter.IsSelected = SelectionStateHelper.SetSelectionState(componentAdapter.IsSelected, SelectionState.Unselected);
                                            }

                                            componentAdapter.IsSelected = SelectionState.Selected;
                                            // Setting -1 leaves no control point marked as
                                            // selected on the new curve.
                                            componentAdapter.SelectedControlPointIndex = -1;

                                            // Only discrete object adapters carry a comment that
                                            // is restored here; other adapter kinds keep no
                                            // comment.
                                            DiscreteObjectAdapter discreteAdapter = graphAdapter.GetGraphicalObjectAdapter<GraphicalObjectAdapter2>(componentAdapter.ComponentId) as DiscreteObjectAdapter;
                                            if (discreteAdapter != null)
                                            {
                                                discreteAdapter.Comment = curveClipboardObject.Comment;
                                            }
                                        }
                                        finally
                                        {
                                            newCurve.IsModelUpdateActive = true;
                                        }
                                    }
                                }
                            }
                        }
                        // Because this is added inside the null check, a null id array yields a
                        // result with no RemovedFunctionElements or PointerSelectionList entries.
                        result.ResultParameters.Add(ParameterName.RemovedFunctionElements, removedElements);

                        // The same ids that were passed in are returned, so the selection list is
                        // unchanged by this path.
                        result.ResultParameters.Add(ParameterName.PointerSelectionList, oldComponents.ToArray());
                    }
                    break;
                // The first execution of the paste: it validates the clipboard against the graph
                // and then replaces the selected components.
                default:
                    // A null clipboard object, or one without a curve list, skips the whole paste
                    // and still ends as Successful with no result parameters.
                    var data = (ClipboardData)PresenterSession.GetService<IViewService>().ClipboardObject;
                    if (data != null && data.CurveObjects != null)
                    {
                        var curveObjects = data.CurveObjects;
                        // This list holds the curve modes that the graph supports, compared below
                        // against each clipboard curve's parsed mode.
                        var supportedLocationSystems = graphAdapter.SupportedCurves.Select(curve => curve.CurveMode).ToList();

                        // Each flag is set to true when at least one clipboard curve fails the
                        // matching check, so a true value means the paste has to be cancelled.
                        bool isCurveModeSupported = false;
                        bool isCurveVersionSupported = false;

                        // All clipboard curves are checked before anything is changed, so one
                        // failing curve cancels the paste of every curve and leaves the model
                        // untouched.
                        foreach (var curveObject in curveObjects)
                        {
                            // Null entries in the clipboard list are skipped by this check and by
                            // the version check below.
                            if (curveObject != null && !supportedLocationSystems.Contains(Convert.ToInt32(curveObject.CurveMode, CultureInfo.InvariantCulture)))
                            {
                                isCurveModeSupported = true;
                            }

                            // The mode is parsed with int.Parse here, so a mode text that is not a
                            // valid integer throws FormatException instead of cancelling the
                            // command.
                            if (curveObject != null && !graphAdapter.IsCurveVersionSupported(int.Parse(curveObject.CurveMode, CultureInfo.InvariantCulture), curveObject.CurveVersion))
                            {
                                isCurveVersionSupported = true;
                            }
                        }

                        // The mode check runs before the version check, so when both fail only the
                        // mode message is shown.
                        if (isCurveModeSupported)
                        {
                            result.ExecutionState = ExecutionState.Cancelled;
                            PresenterSession.GetService<IDialogService>().ShowMessage(graphAdapter.OverrideControlSuspendUpdate, view, Resource.ResourceString28, MessageType.Information);
                            return result;
                        }

                        // The version check also runs only after all curves have been scanned, and
                        // it cancels without showing any further message.
                        if (isCurveVersionSupported)
                        {
                            result.ExecutionState = ExecutionState.Cancelled;
                            PresenterSession.GetService<IDialogService>().ShowMessage(graphAdapter.OverrideControlSuspendUpdate, view, Resource.ResourceString33, MessageType.Information);
                            return result;
                        }

                        // The clipboard stores the measurement systems of the graph the curves
                        // were copied from; they must match the X and Y systems currently applied
                        // to this graph.
                        var xMeasurementAdapter = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasurementSystemAdapter>(MeasureSystemKind.X);
                        var yMeasurementAdapter = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasurementSystemAdapter>(MeasureSystemKind.Y);
                        bool xMeasurementSystemSupported = true, yMeasurementSystemSupported = true;
                        // The comparison is exact text equality of the invariant-culture range
                        // values and the unit, so a clipboard range stored as "360" matches an
                        // adapter maximum of 360, while any difference in range or unit marks the
                        // axis as unsupported.
                        if (data.XMeasurementSystem.RangeMax != xMeasurementAdapter.RangeMax.ToString(CultureInfo.InvariantCulture)
                            || data.XMeasurementSystem.RangeMin != xMeasurementAdapter.RangeMin.ToString(CultureInfo.InvariantCulture)
                            || data.XMeasurementSystem.Unit != xMeasurementAdapter.Unit)
                        {
                            xMeasurementSystemSupported = false;
                        }

                        // Same check for the Y axis, using the same exact text comparison of both
                        // range values and the unit.
                        if (data.YMeasurementSystem.RangeMax != yMeasurementAdapter.RangeMax.ToString(CultureInfo.InvariantCulture)
                            || data.YMeasurementSystem.RangeMin != yMeasurementAdapter.RangeMin.ToString(CultureInfo.InvariantCulture)
                            || data.YMeasurementSystem.Unit != yMeasurementAdapter.Unit)
                        {
                            yMeasurementSystemSupported = false;
                        }

                        // The combined case is tested first so that a mismatch on both axes shows
                        // a single message of its own instead of only the X-axis message.
                        if (!xMeasurementSystemSupported && !yMeasurementSystemSupported)
                        {
                            result.ExecutionState = ExecutionState.Cancelled;
                            PresenterSession.GetService<IDialogService>().ShowMessage(graphAdapter.OverrideControlSuspendUpdate, view, Resource.ResourceString42, MessageType.Information);
                            return result;
                        }

                        // Reached only when Y matched, so this message is shown for an X-axis
                        // mismatch alone.
                        if (!xMeasurementSystemSupported)
                        {
                            result.ExecutionState = ExecutionState.Cancelled;
                            PresenterSession.GetService<IDialogService>().ShowMessage(graphAdapter.OverrideControlSuspendUpdate, view, Resource.ResourceString44, MessageType.Information);
                            return result;
                        }

                        // Reached only when X matched; after this last check the model is changed
                        // for the first time.
                        if (!yMeasurementSystemSupported)
                        {
                            result.ExecutionState = ExecutionState.Cancelled;
                            PresenterSession.GetService<IDialogService>().ShowMessage(graphAdapter.OverrideControlSuspendUpdate, view, Resource.ResourceString46, MessageType.Information);
                            return result;
                        }

                        // Each clipboard curve replaces the first selected component found at that
                        // point; a clipboard curve is skipped when nothing is selected or the
                        // selected component has no segment.
                        foreach (var curveObject in curveObjects)
                        {
                            // The count is checked before searching the adapter collection, so an
                            // empty selection skips the FirstOrDefault search.
                            if (graphAdapter.GetSelectedGraphicalObjectAdapterCount<IComponentAdapter>() > 0)
                            {
                                // FirstOrDefault takes the first selected adapter in the
                                // collection. Nothing is pasted when no such adapter exists.
                                var firstAdapter = graphAdapter.GetGraphicalObjectAdapters<IComponentAdapter>().FirstOrDefault(adapter => adapter is ComponentAdapter selectedAdapter && selectedAdapter.IsSelected != SelectionState.Unselected);

                                if (firstAdapter != null)
                                {
                                    // A selected component that is not in any segment leaves this
                                    // clipboard curve unpasted without cancelling the command.
                                    var segment = modelFactory.GetSegmentByComponentId(firstAdapter.ComponentId);

                                    if (segment != null)
                                    {
                                        // Values are parsed with the invariant culture, so a
                                        // clipboard value such as "1.5" reads the same whatever
                                        // the current UI culture is.
                                        var curveMode = Convert.ToInt32(curveObject.CurveMode, CultureInfo.InvariantCulture);
                                        var segmentStart = numberSet.CreateNumber(segment.Position);
                                        var curveObjectYStart = numberSet.CreateNumber(curveObject.YStartPosition, CultureInfo.InvariantCulture);
                                        var segmentEnd = numberSet.CreateNumber(segment.EndPosition);
                                        var curveObjectYEnd = numberSet.CreateNumber(curveObject.YEndPosition, CultureInfo.InvariantCulture);
                                        var mathStart = new Point2D(segmentStart, curveObjectYStart);
                                        var mathEnd = new Point2D(segmentEnd, curveObjectYEnd);
                                        var devicestrategyType = AppStateManager.GetCurrentDeviceStrategyType(PresenterSession);

                                        // The neighbour check runs before anything is removed, so
                                        // a cancel here leaves the current clipboard curve without
                                        // any model change, but replacements already made for
                                        // earlier clipboard curves in this loop stay in place.
                                        if (!CanMoveWithinNeighbours(curveObjectYStart, curveObjectYEnd, firstAdapter as CurveAdapter))
                                        {
                                            result.ExecutionState = ExecutionState.Cancelled;
                                            PresenterSession.GetService<IDialogService>().ShowMessage(graphAdapter.OverrideControlSuspendUpdate, view, Resource.ResourceString11, MessageType.Information);
                                            return result;
                                        }

                                        // When no function component is found for the selected id,
                                        // only the removal is skipped; a new function is still
                                        // created and attached below.
                                        var curve = modelFactory.GetComponent<IFunctionComponent>(Convert.ToInt32(firstAdapter.ComponentId));
                                        if (curve != null)
                                        {
                                            // Used only for the segment index stored in the
                                            // snapshot.
                                            segmentAdapter = graphAdapter.GetSegmentAdapter(segment.SegmentId);

                                            string oldComment = null;
                                            GraphicalObjectAdapter2 mathComponent = graphAdapter.GetGraphicalObjectAdapter<GraphicalObjectAdapter2>(curve.ComponentId);
                                            if (mathComponent != null)
                                            {
                                                oldComment = mathComponent.Comment;
                                            }

                                            // Same snapshot as in the undo path; it must be taken
                                            // before the detach and remove calls below, because it
                                            // reads positions, conditions and comment from the
                                            // live object.
                                            removedElements.Add(new RemovedElementsInfo()
                                            {
                                                Segment = segment,
                                                SegmentIndex = segmentAdapter.Index,
                                                MathematicalObject = curve,
                                                Comment = oldComment,
                                                ComponentState = new ComponentState()
                                                {
                                                    ComponentId = curve.ComponentId,
                                                    LeftPosition = curve.Position,
                                                    RightPosition = curve.EndPosition,
                                                    LeftVelocity = (curve as IVelocityStartFunction) != null ? (curve as IVelocityStartFunction).VelocityStartCondition : null,
                                                    RightVelocity = (curve as IVelocityEndFunction) != null ? (curve as IVelocityEndFunction).VelocityEndCondition : null,
                                                    LeftAcceleration = (curve as IAccelerationStartAdjustable) != null ? (curve as IAccelerationStartAdjustable).AccelerationStartCondition : null,
                                                    RightAcceleration = (curve as IAccelerationEndAdjustable) != null ? (curve as IAccelerationEndAdjustable).AccelerationEndCondition : null,
                                                    LeftJerk = (curve as IJerkStartAdjustable) != null ? (curve as IJerkStartAdjustable).JerkStartCondition : null,
                                                    RightJerk = (curve as IJerkEndAdjustable) != null ? (curve as IJerkEndAdjustable).JerkEndCondition : null
                                                }
                                            });
                                            (graphAdapter.GetGraphicalObjectAdapter<IComponentAdapter>(curve.ComponentId) as ComponentAdapter).IsSelected = SelectionState.Unselected;
                                            // Detach first, then remove, so the segment no longer
                                            // refers to the component when it leaves the model.
                                            modelFactory.DetachComponentToSegment(curve.ComponentId, segment.SegmentId);
                                            modelFactory.RemoveComponent(curve.ComponentId);
                                        }

                                        // The selected component's id is passed to the factory
                                        // together with the mode, strategy type, number set and
                                        // segment-spanning endpoints.
                                        var function = (IFunctionComponent)modelFactory.CreateMathematicalObject(curveMode, devicestrategyType, numberSet, mathStart, mathEnd, firstAdapter.ComponentId);

                                        // The new function's id is recorded so that the
                                        // UndoCommand path can later replay the replacement on
                                        // exactly these components.
                                        oldComponents.Add(function.ComponentId);

                                        // Attaching to the segment found from the old component
                                        // keeps the new function in the same place.
                                        AppStateManager.GetModel<Model.IModelFactory>().AttachComponentToSegment(function.ComponentId, segment.SegmentId);

                                        // The conditions and selection below are written with the
                                        // update flag off; the finally block sets it back on even
                                        // when an exception occurs.
                                        function.IsModelUpdateActive = false;
                                        try
                                        {
                                            // As in the undo path, a clipboard condition is
                                            // applied only when the new function exposes it and
                                            // reports it as adjustable.
                                            if (function is IVelocityStartFunction v && v.IsVelocityStartConditionAdjustable)
                                            {
                                                v.VelocityStartCondition = numberSet.CreateNumber(curveObject.VelocityStartCondition, CultureInfo.InvariantCulture);
                                            }
                                            if (function is IVelocityEndFunction a && a.IsVelocityEndConditionAdjustable)
                                            {
                                                a.VelocityEndCondition = numberSet.CreateNumber(curveObject.VelocityEndCondition, CultureInfo.InvariantCulture);
                                            }
                                            if (function is IAccelerationStartAdjustable j && j.IsAccelerationStartConditionAdjustable)
                                            {
                                                j.AccelerationStartCondition = numberSet.CreateNumber(curveObject.AccelerationStartCondition, CultureInfo.InvariantCulture);
                                            }
                                            if (function is IAccelerationEndAdjustable f && f.IsAccelerationEndConditionAdjustable)
                                            {
                                                f.AccelerationEndCondition = numberSet.CreateNumber(curveObject.AccelerationEndCondition, CultureInfo.InvariantCulture);
                                            }
                                            if (function is IJerkStartAdjustable i && i.IsJerkStartConditionAdjustable)
                                            {
                                                i.JerkStartCondition = numberSet.CreateNumber(curveObject.JerkStartCondition, CultureInfo.InvariantCulture);
                                            }
                                            if (function is IJerkEndAdjustable t && t.IsJerkEndConditionAdjustable)
                                            {
                                                t.JerkEndCondition = numberSet.CreateNumber(curveObject.JerkEndCondition, CultureInfo.InvariantCulture);
                                            }
                                            // The new function ends up as the selected component
                                            // with no control point chosen, through the same
                                            // selection steps as in the undo path.
                                            ComponentAdapter componentAdapter = (ComponentAdapter)graphAdapter.GetGraphicalObjectAdapter<IComponentAdapter>(function.ComponentId);
                                            if (SelectionStateHelper.SelectionStateIsMulti(componentAdapter.IsSelected, SelectionState.Unselected))
                                            {
                                                componentAdapter.IsSelected = SelectionStateHelper.SetSelectionState(componentAdapter.IsSelected, SelectionState.Unselected);
                                            }

                                            componentAdapter.IsSelected = SelectionState.Selected;
                                            componentAdapter.SelectedControlPointIndex = -1;

                                            // Only a discrete object adapter receives the copied
                                            // comment; other adapters keep none.
                                            DiscreteObjectAdapter discreteAdapter = graphAdapter.GetGraphicalObjectAdapter<GraphicalObjectAdapter2>(componentAdapter.ComponentId) as DiscreteObjectAdapter;
                                            if (discreteAdapter != null)
                                            {
                                                // The comment comes from the clipboard entry, not
                                                // from the removed component whose comment was kept
                                                // in the snapshot.
                                                discreteAdapter.Comment = curveObject.Comment;
                                            }
                                        }
                                        finally
                                        {
                                            // Setting the flag back in finally keeps the function
                                            // from staying in the suspended state after a failed
                                            // parse.
                                            function.IsModelUpdateActive = true;
                                        }
                                    }
                                }
                            }
                        }
                        // Both lists are returned even when they are empty, for example when no
                        // clipboard curve found a selected component.
                        result.ResultParameters.Add(ParameterName.RemovedFunctionElements, removedElements);
                        // These are the ids of the newly created functions, in the order of the
                        // clipboard curves that were pasted.
                        result.ResultParameters.Add(ParameterName.PointerSelectionList, oldComponents.ToArray());
                    }
                    break;
            }
            // Every path that did not return early ends here, including a null clipboard or id
            // list, so Successful does not mean that any curve was pasted.
            result.ExecutionState = ExecutionState.Successful;
            return result;
        }
        #endregion
    }
}
