/*
 * Handles the tappet and track commands of a motion editor graph. Each command is usually served
 * by a method that performs it, an undo method and a CanPerformAction predicate, tied together by
 * CommandAttribute names and handler types. Handlers read their inputs from a ParameterName
 * dictionary, change the model through the IModelFactory and the selection through the graph
 * adapter, both fetched from AppStateManager on each call. They return a CommandResult whose
 * ResultParameters are shaped to be fed back as the parameters of the opposite step, so perform
 * output drives undo and undo output drives re-execution. Several handlers branch on whether the
 * sender is CommandContext.State, where stored objects are replayed, or the view, where new
 * objects are built from user input.
 */
namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    using Lanrovel.Motion.Common;
    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.Motion.Contracts.Math;
    using Lanrovel.Motion.Contracts.Model;
    using Lanrovel.Motion.Contracts.Model.Functions;
    using Lanrovel.Motion.Contracts.Model.Functions.Tappets;
    using Lanrovel.Motion.Contracts.Presenter;
    using Lanrovel.Motion.Contracts.Presenter.Adapters;
    using Lanrovel.Motion.Contracts.Presenter.Presenters;
    using Lanrovel.Motion.Contracts.View;
    using Lanrovel.Motion.Implementations.Presenter.Adapters;
    using Lanrovel.Motion.Implementations.Presenter.Controllables;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Presenter for tappets and tracks; it keeps no instance state of its own besides the
    /// LinearTappetModelTypeKey constant, so every handler works only on the model, adapters and
    /// session services it looks up when it runs.
    /// </summary>
    class TappetPresenter : CorePresenter, ITappetPresenter, IPresenter
    {
        /// <summary>
        /// Model type key of a linear tappet
        /// </summary>
        private const int LinearTappetModelTypeKey = 61;

        /// <summary>
        /// Used for command handler CreateTappet
        /// </summary>
        /// <param name="view">IView</param>
        /// <param name="parameters">Dictionary of ParameterName and parameter values</param>
        /// <param name="sender">Context of execution</param>
        /// <returns>CommandResult</returns>
        [CommandAttribute("CreateTappet", CommandHandlerType.PerformAction, CommandType.State)]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult CreateTappet(IView view, Dictionary<ParameterName, object> parameters, CommandContext sender)
        {
            // Two paths share this handler. With a State sender a ready ITappet from the
            // parameters is reattached, which is the object CreateTappetUndo hands back under
            // ParameterName.Tappet. From the view a new linear tappet is built at the hovered
            // position. On either path, when no tappet is available the result is returned without
            // being marked Started and with no result parameters.
            CommandResult commandResult = new CommandResult();
            GraphAdapter graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();
            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
            INumberSet numberSet = (INumberSet)PresenterSession.NumberSet;
            // TrackId is converted with the invariant culture, so it may arrive as an int or as
            // any convertible value such as a numeric string; a missing key throws
            // KeyNotFoundException.
            int trackId = Convert.ToInt32(parameters[ParameterName.TrackId], CultureInfo.InvariantCulture);
            if (sender == CommandContext.State)
            {
                // The as cast turns a missing-type or wrong-type value into null, and then the
                // State path does nothing.
                ITappet tappet = parameters[ParameterName.Tappet] as ITappet;
                if (tappet != null)
                {
                    // The tappet is attached to its track before it is added as a component; every
                    // place in this class that puts a tappet back into the model uses this same
                    // attach-then-add order.
                    modelFactory.AttachedTappetToTrack(trackId, tappet);
                    modelFactory.AddComponent(tappet);
                    // The adapter is looked up after AddComponent. If the lookup or the cast to
                    // TappetConnectionAdapter yields null, the tappet is still created and only
                    // the selection step is skipped.
                    TappetConnectionAdapter controlPointAdapter = graphAdapter.GetGraphicalObjectAdapter<ITappetAdapter>(tappet.ComponentId) as TappetConnectionAdapter;
                    if (controlPointAdapter != null)
                    {
                        controlPointAdapter.IsSelected = SelectionState.True;
                        // A control point index of -1 clears the control point choice; elsewhere
                        // in this class index 0 is the start point and index 1 the end point.
                        controlPointAdapter.SelectedControlPointIndex = -1;
                    }

                    // NodeId and TrackId are exactly the keys CreateTappetUndo reads, so the undo
                    // can find and remove this tappet again. Unlike the view path, no
                    // AffectedTrackIds entry is added here.
                    commandResult.ExecutionState = ExecutionState.Started;
                    commandResult.ResultParameters.Add(ParameterName.NodeId, tappet.ComponentId);
                    commandResult.ResultParameters.Add(ParameterName.TrackId, trackId);
                }
            }
            else
            {
                // The hovered position is cast straight to INumber and becomes the start X of the
                // new tappet.
                INumber hoveredPosition = (INumber)parameters[ParameterName.HoveredPosition];
                // The width comes from the optional ToleranceOffsetValue parameter, parsed from
                // its string form with the current culture, or else from the number set's own
                // ToleranceOffsetValue. The end X is start plus this width: hovered 10 with an
                // offset of 2 gives a tappet spanning 10 to 12.
                INumber toleranceOffsetValue = parameters.ContainsKey(ParameterName.ToleranceOffsetValue) ? numberSet.CreateNumber(parameters[ParameterName.ToleranceOffsetValue].ToString(), CultureInfo.CurrentCulture) : numberSet.ToleranceOffsetValue;
                // Every component adapter is deselected and loses its control point choice, so the
                // new tappet ends up as the only selected object.
                foreach (ComponentAdapter adapter in graphAdapter.GetGraphicalObjectAdapters<IComponentAdapter>())
                {
                    adapter.IsSelected = SelectionState.False;
                    adapter.SelectedControlPointIndex = -1;
                }

                // Only the first selected track adapter is found, and it is cleared only when it
                // is a TappetAdapter; other track adapters keep their state.
                TappetAdapter trackAdapter = graphAdapter.AllTrackAdapters.FirstOrDefault((track) => track.IsSelected) as TappetAdapter;
                if (trackAdapter != null)
                {
                    trackAdapter.IsSelected = false;
                }

                // The view path always creates a tappet with LinearTappetModelTypeKey, whatever
                // the graph's current ModelTypeKey is.
                ITappet tappet = modelFactory.CreateTappet(LinearTappetModelTypeKey, trackId, hoveredPosition, hoveredPosition.Add(toleranceOffsetValue), numberSet);
                if (tappet != null)
                {
                    modelFactory.AttachedTappetToTrack(trackId, tappet);
                    modelFactory.AddComponent(tappet);
                    TappetConnectionAdapter controlPointAdapter = graphAdapter.GetGraphicalObjectAdapter<ITappetAdapter>(tappet.ComponentId) as TappetConnectionAdapter;
                    if (controlPointAdapter != null)
                    {
                        controlPointAdapter.IsSelected = SelectionState.True;
                        // Unlike the State path, the new tappet keeps control point 1, its end
                        // point, selected.
                        controlPointAdapter.SelectedControlPointIndex = 1;
                    }

                    // The graph's ModelTypeKey is reset to 0 after a successful creation.
                    // CanCreateTappetAction uses a comparison of this key with
                    // LinearTappetModelTypeKey as its last fallback, so after the reset that
                    // fallback yields false until the key is set again.
                    graphAdapter.ModelTypeKey = 0;
                    commandResult.ExecutionState = ExecutionState.Started;
                    // AffectedTrackIds is a one-element array, the form most handlers in this
                    // class report under this key.
                    commandResult.ResultParameters.Add(ParameterName.AffectedTrackIds, new int[] { trackId });
                    commandResult.ResultParameters.Add(ParameterName.NodeId, tappet.ComponentId);
                    commandResult.ResultParameters.Add(ParameterName.TrackId, trackId);
                }
            }

            return commandResult;
        }

        /// <summary>
        /// Used for undoing command handler CreateTappet
        /// </summary>
        /// <param name="view">IView</param>
        /// <param name="parameters">Dictionary of ParameterName and parameter values</param>
        /// <param name="sender">Context of execution</param>
        /// <returns>CommandResult</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [CommandAttribute("CreateTappet", CommandHandlerType.Undo, CommandType.State)]
        private ICommandResult CreateTappetUndo(IView view, Dictionary<ParameterName, object> parameters, CommandContext sender)
        {
            // Reverses CreateTappet using the NodeId and TrackId it returned. The result carries
            // the removed tappet object under Tappet so that CreateTappet's State path can
            // reattach the very same instance on re-execution.
            CommandResult commandResult = new CommandResult();
            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
            int trackId = Convert.ToInt32(parameters[ParameterName.TrackId], CultureInfo.InvariantCulture);
            int tappetId = Convert.ToInt32(parameters[ParameterName.NodeId], CultureInfo.InvariantCulture);
            IComponent tappet = modelFactory.GetComponent<IComponent>(tappetId);
            // The && short-circuits, so RemoveTappet runs only when the component is found, and
            // the result is marked Started only when the model reports that the removal succeeded.
            if (tappet != null && modelFactory.RemoveTappet(tappetId))
            {
                commandResult.ExecutionState = ExecutionState.Started;
                commandResult.ResultParameters.Add(ParameterName.Tappet, tappet);
                commandResult.ResultParameters.Add(ParameterName.TrackId, trackId);
                commandResult.ResultParameters.Add(ParameterName.AffectedTrackIds, new int[] { trackId });
            }

            return commandResult;
        }

        /// <summary>
        /// Used for command handler CreateTappet
        /// </summary>
        /// <param name="context">Command context</param>
        /// <returns>Whether command can execute or not</returns>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [CommandAttribute("CreateTappet", CommandHandlerType.CanPerformAction, CommandType.State)]
        private bool CanCreateTappetAction(CommandContext2 context)
        {
            // The graph adapter is fetched through the inherited GetAdapter, not through
            // AppStateManager as in the other handlers.
            IGraphAdapter graphAdapter = this.GetAdapter<IGraphAdapter>();
            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
            bool result = false;
            // Track ids run from 1 to NoOfTracks while MaxAllowedTappets is zero-based, hence
            // trackId - 1. The result ends true only if every track holds exactly its maximum; the
            // first track below it sets false and breaks. Example: counts {4, 4, 2} against maxima
            // {4, 4, 4} stop at track 3 with false. With no tracks the loop never runs and the
            // result stays false.
            for (int trackId = 1; trackId <= graphAdapter.NoOfTracks; trackId++)
            {
                if (modelFactory.GetTappetCount(trackId) == graphAdapter.MaxAllowedTappets[trackId - 1])
                {
                    result = true;
                }
                else
                {
                    result = false;
                    break;
                }
            }

            // Tappet creation is not possible if all the tracks have reached maximum tappets
            if (result)
            {
                return false;
            }

            // Without an active view, or in any view other than the linear and rotary workspace
            // views, creation is allowed by the final return true.
            if (graphAdapter != null)
            {
                IView activeView = graphAdapter.ActiveView;
                if (activeView != null)
                {
                    if (activeView.ViewName.Equals(Constant.LinearWorkspaceView) || activeView.ViewName.Equals(Constant.RotaryWorkspaceView))
                    {
                        // isSelectedMultipleTracks starts true and only turns false when the
                        // selected tappets lie on more than one distinct track.
                        bool isSelectedMultipleTracks = true;
                        int[] selectedTappetIds = graphAdapter.GetSelectedGraphicalObjectAdapterIds<ITappetAdapter>(SelectionState.True);
                        // With exactly one selected track, only that track's capacity matters: if
                        // it is full, creation is refused.
                        if (graphAdapter.AllTrackAdapters.Count((track) => track.IsSelected) == 1)
                        {
                            int trackId = graphAdapter.AllTrackAdapters.Where((track) => track.IsSelected).Select((track) => track.Id).FirstOrDefault();
                            int noOfTappetsInTrack = modelFactory.GetTappetCount(trackId);
                            int maxTappets = graphAdapter.MaxAllowedTappets[trackId - 1];
                            if (noOfTappetsInTrack == maxTappets)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // Without a single selected track, each selected tappet's own track is
                            // checked, and any full track refuses the command. With no selected
                            // tappets this block is skipped and the flag stays true.
                            if (selectedTappetIds.Length > 0)
                            {
                                for (int i = 0; i <= selectedTappetIds.Length - 1; i++)
                                {
                                    int trackId = modelFactory.GetTrackIdOfTappet(selectedTappetIds[i]);
                                    int noOfTappetsInTrack = modelFactory.GetTappetCount(trackId);
                                    int maxTappets = graphAdapter.MaxAllowedTappets[trackId - 1];
                                    if (noOfTappetsInTrack == maxTappets)
                                    {
                                        return false;
                                    }
                                }

                                // With two or more selected tappets, their track ids are
                                // projected, made distinct and counted; more than one distinct
                                // track clears the flag.
                                if (selectedTappetIds.Length > 1)
                                {
                                    if (selectedTappetIds.Select(modelFactory.GetTrackIdOfTappet).Distinct().Count() > 1)
                                    {
                                        isSelectedMultipleTracks = false;
                                    }
                                }
                            }
                        }

                        // The command is allowed when exactly one track is selected or the flag is
                        // still true; otherwise it falls back to whether the graph's ModelTypeKey
                        // equals LinearTappetModelTypeKey. Example: tappets on tracks 1 and 2
                        // selected and no track selected clears the flag, so the answer depends on
                        // the model type key. The non-short-circuit | evaluates both sides, and
                        // neither side changes state.
                        return (graphAdapter.AllTrackAdapters.Count((track) => track.IsSelected) == 1 | isSelectedMultipleTracks) ? true : graphAdapter.ModelTypeKey == LinearTappetModelTypeKey;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Used for command handler SetDefaultWidth
        /// </summary>
        /// <param name="view">IView</param>
        /// <param name="parameters">Dictionary of ParameterName and parameter values</param>
        /// <param name="sender">Context of execution</param>
        /// <returns>CommandResult</returns>
        [CommandAttribute("SetDefaultWidth", CommandHandlerType.PerformAction, CommandType.State)]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult SetTappetWidthToDefault(IView view, Dictionary<ParameterName, object> parameters, CommandContext sender)
        {
            // Gives the first selected tappet the default width. The start is kept and the end
            // moved to start plus width. If that end passes the right neighbour's start, or the
            // horizontal range maximum when there is no right neighbour, the end is clamped there,
            // the start is moved back by the width and then clamped against the left neighbour's
            // end or the range minimum.
            CommandResult commandResult = new CommandResult();
            GraphAdapter graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();
            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
            // DefaultTappetWidth must already be an INumber; it is cast, not parsed.
            INumber toleranceOffsetValue = (INumber)parameters[ParameterName.DefaultTappetWidth];
            // AffectedTrackIds is read here as a single boxed int and is reported back wrapped in
            // a one-element array.
            int trackId = (int)parameters[ParameterName.AffectedTrackIds];
            // Only the first selected tappet adapter is used; if it is not a
            // TappetConnectionAdapter, or nothing is selected, the result is returned without
            // being marked Started.
            TappetConnectionAdapter adapter = graphAdapter.GetSelectedGraphicalObjectAdapters<ITappetAdapter>().FirstOrDefault() as TappetConnectionAdapter;
            if (adapter != null)
            {
                // Call actual model method to resize tappet
                ITappet tappet = modelFactory.GetComponent<ITappet>(adapter.ComponentId);
                if (tappet != null)
                {
                    // Only the X of this point is used further on; it is the start plus the width,
                    // paired with the current end Y.
                    Point2D modifiedPosition = new Point2D(tappet.Position.X.Add(toleranceOffsetValue), tappet.EndPosition.Y);
                    bool setToleranceFromRightTappet = true;
                    INumber modifiedStartPositionX = tappet.Position.X;
                    INumber modifiedEndPositionX = modifiedPosition.X;
                    // The right neighbour takes precedence: the measure range maximum is only
                    // checked when the tappet has no right neighbour.
                    if (tappet.RightTappet != null)
                    {
                        if (modifiedEndPositionX.IsGreaterThan(tappet.RightTappet.Position.X))
                        {
                            setToleranceFromRightTappet = false;
                            modifiedEndPositionX = tappet.RightTappet.Position.X;
                        }
                    }
                    else if (((IMeasureRange)tappet.HorizontalDisplacementMeasureSystem).RangeMax.IsLessThan(modifiedEndPositionX))
                    {
                        setToleranceFromRightTappet = false;
                        modifiedEndPositionX = ((IMeasureRange)tappet.HorizontalDisplacementMeasureSystem).RangeMax;
                    }

                    // When the end was clamped, the start is recomputed from it. Example: start
                    // 10, width 5 and a right neighbour starting at 13 give end 13 and start 8; a
                    // left neighbour ending at 9 then raises the start to 9, so the tappet spans 9
                    // to 13 and ends up narrower than the default.
                    if (!setToleranceFromRightTappet)
                    {
                        modifiedStartPositionX = modifiedEndPositionX.Sub(toleranceOffsetValue);
                        if (tappet.LeftTappet != null)
                        {
                            if (modifiedStartPositionX.IsLessThan(tappet.LeftTappet.EndPosition.X))
                            {
                                modifiedStartPositionX = tappet.LeftTappet.EndPosition.X;
                            }
                        }
                        else if (((IMeasureRange)tappet.HorizontalDisplacementMeasureSystem).RangeMin.IsGreaterThan(modifiedStartPositionX))
                        {
                            modifiedStartPositionX = ((IMeasureRange)tappet.HorizontalDisplacementMeasureSystem).RangeMin;
                        }
                    }

                    // New Point2D values replace both points; only X changes, and each point keeps
                    // its own Y.
                    tappet.Position = new Point2D(modifiedStartPositionX, tappet.Position.Y);
                    tappet.EndPosition = new Point2D(modifiedEndPositionX, tappet.EndPosition.Y);
                    // The tappet stays selected and its control point choice is cleared.
                    adapter.IsSelected = SelectionState.True;
                    adapter.SelectedControlPointIndex = -1;
                    // The result carries only AffectedTrackIds besides its Started state.
                    commandResult.ResultParameters.Add(ParameterName.AffectedTrackIds, new int[] { trackId });
                    commandResult.ExecutionState = ExecutionState.Started;
                }
            }

            return commandResult;
        }

        /// <summary>
        /// Used for command handler SetDefaultWidth
        /// </summary>
        /// <param name="context">Command context</param>
        /// <returns>Whether command can execute or not</returns>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [CommandAttribute("SetDefaultWidth", CommandHandlerType.CanPerformAction, CommandType.State)]
        private bool CanSetTappetWidthToDefault(CommandContext2 context)
        {
            // Always enabled; the handler itself does nothing when no tappet connection adapter is
            // selected.
            return true;
        }

        /// <summary>
        /// Used for command handler RemoveGraphicalObject
        /// </summary>
        /// <param name="view">IView</param>
        /// <param name="parameters">Dictionary of ParameterName and parameter values</param>
        /// <param name="sender">Context of execution</param>
        /// <returns>CommandResult</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [CommandAttribute("RemoveGraphicalObject", CommandHandlerType.PerformAction, CommandType.Action)]
        private ICommandResult RemoveTappet(IView view, Dictionary<ParameterName, object> parameters, CommandContext sender)
        {
            // Removes every tappet listed in NodeIds. Ids that have no component are skipped
            // silently, and the result is marked Started even when nothing was removed.
            CommandResult commandResult = new CommandResult();
            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
            // Each removed tappet object maps to the track it was on, which is what
            // RemoveTappetUndo needs to reattach it. The indexer assignment means a duplicate id
            // in NodeIds overwrites one entry instead of throwing.
            Dictionary<ITappet, int> removedTappets = new Dictionary<ITappet, int>();
            int[] tappetIds = (int[])parameters[ParameterName.NodeIds];
            for (int i = 0; i < tappetIds.Length; i++)
            {
                int tappetId = tappetIds[i];
                // The track id is read before RemoveTappet is called, while the tappet is still in
                // the model.
                int trackId = modelFactory.GetTrackIdOfTappet(tappetId);
                ITappet tappet = modelFactory.GetComponent<ITappet>(tappetId);
                if (tappet != null)
                {
                    // The return value of RemoveTappet is not checked; a tappet is recorded
                    // whenever GetComponent found it.
                    modelFactory.RemoveTappet(tappetId);
                    removedTappets[tappet] = trackId;
                }
            }

            commandResult.ExecutionState = ExecutionState.Started;
            // AffectedTrackIds holds one entry per removed tappet, so repeats are possible: two
            // tappets removed from track 2 give {2, 2}.
            commandResult.ResultParameters.Add(ParameterName.AffectedTrackIds, removedTappets.Values.ToArray());
            // The whole dictionary, with the tappet objects themselves, is handed to the undo
            // under RemovedGraphicalObjects.
            commandResult.ResultParameters.Add(ParameterName.RemovedGraphicalObjects, removedTappets);
            return commandResult;
        }

        /// <summary>
        /// Used for undoing command handler RemoveGraphicalObject
        /// </summary>
        /// <param name="view">IView</param>
        /// <param name="parameters">Dictionary of ParameterName and parameter values</param>
        /// <param name="sender">Context of execution</param>
        /// <returns>CommandResult</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [CommandAttribute("RemoveGraphicalObject", CommandHandlerType.Undo, CommandType.Action)]
        private ICommandResult RemoveTappetUndo(IView view, Dictionary<ParameterName, object> parameters, CommandContext sender)
        {
            // Reattaches each tappet recorded by RemoveTappet to its recorded track, using the
            // attach-then-add order.
            CommandResult commandResult = new CommandResult();
            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
            List<int> affectedTrackIds = new List<int>();
            Dictionary<ITappet, int> removedTappets = (Dictionary<ITappet, int>)parameters[ParameterName.RemovedGraphicalObjects];
            foreach (ITappet tappet in removedTappets.Keys)
            {
                if (tappet != null)
                {
                    int trackId = removedTappets[tappet];
                    modelFactory.AttachedTappetToTrack(trackId, tappet);
                    modelFactory.AddComponent(tappet);
                    // The list named affectedTrackIds collects tappet component ids, and it is
                    // returned under NodeIds; the track ids come from the dictionary values
                    // further down.
                    affectedTrackIds.Add(tappet.ComponentId);
                }
            }

            commandResult.ExecutionState = ExecutionState.Started;
            commandResult.ResultParameters.Add(ParameterName.NodeIds, affectedTrackIds.ToArray());
            // As in RemoveTappet, AffectedTrackIds holds one track id per tappet, including
            // repeats.
            commandResult.ResultParameters.Add(ParameterName.AffectedTrackIds, removedTappets.Values.ToArray());
            return commandResult;
        }

        /// <summary>
        /// Used for command handler RemoveGraphicalObject
        /// </summary>
        /// <param name="context">Command context</param>
        /// <returns>Whether command can execute or not</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [CommandAttribute("RemoveGraphicalObject", CommandHandlerType.CanPerformAction, CommandType.Action)]
        private bool CanRemoveTappetAction(CommandContext2 context)
        {
            // Enabled when at least one tappet adapter is selected with SelectionState.True.
            return AppStateManager.GetAdapter<IGraphAdapter>().GetSelectedGraphicalObjectAdapterCount<ITappetAdapter>(SelectionState.True) > 0;
        }

        /// <summary>
        /// Used for command handler IsTappetSelected
        /// </summary>
        /// <param name="view">IView</param>
        /// <param name="parameters">Dictionary of ParameterName and parameter values</param>
        /// <param name="sender">Context of execution</param>
        /// <returns>CommandResult</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult IsTappetSelected(IView view, Dictionary<ParameterName, object> parameters, CommandContext sender)
        {
            // Clears selection on every component, then sets the given track's own selection to
            // the ExtendSelection flag. With the flag true, all other track adapters are
            // deselected first, so this track ends up the only selected one. With the flag false,
            // only this track is set unselected and the other tracks keep their state. The result
            // is Started only when the track adapter exists.
            CommandResult commandResult = new CommandResult();
            IGraphAdapter graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();
            int trackId = Convert.ToInt32(parameters[ParameterName.TrackId], CultureInfo.InvariantCulture);
            // Here ExtendSelection is read as a bool through Convert.ToBoolean; a boxed bool
            // converts directly, and a string must be "True" or "False".
            bool toogleSelectAllTappetsInTrack = Convert.ToBoolean(parameters[ParameterName.ExtendSelection], CultureInfo.CurrentCulture);
            ITrackAdapter trackAdapter = null;

            // Deselect all the graphical objects
            foreach (ComponentAdapter adapter in graphAdapter.GetGraphicalObjectAdapters<IComponentAdapter>())
            {
                // This loop runs before the track lookup, so component selection is cleared even
                // when the track id is unknown.
                adapter.IsSelected = SelectionState.False;
            }

            trackAdapter = graphAdapter.GetTrackAdapter(trackId);
            if (trackAdapter != null)
            {
                if (toogleSelectAllTappetsInTrack)
                {
                    // Deselect the track selection
                    foreach (ITrackAdapter track in graphAdapter.AllTrackAdapters)
                    {
                        // Only TappetAdapter instances are touched; other track adapter types keep
                        // their selection.
                        TappetAdapter parentTrackAdapter = track as TappetAdapter;
                        if (parentTrackAdapter != null)
                        {
                            parentTrackAdapter.IsSelected = false;
                        }
                    }
                }

                TappetAdapter adapter = trackAdapter as TappetAdapter;
                if (adapter != null)
                {
                    adapter.IsSelected = toogleSelectAllTappetsInTrack;
                }

                commandResult.ExecutionState = ExecutionState.Started;
            }

            return commandResult;
        }

        /// <summary>
        /// Used for command handler IsTappetSelected
        /// </summary>
        /// <param name="context">Command context</param>
        /// <returns>Whether command can execute or not</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private bool CanIsTappetSelected(CommandContext2 context)
        {
            // Always enabled.
            return true;
        }

        /// <summary>
        /// Used for command handler SelectTappets
        /// </summary>
        /// <param name="view">IView</param>
        /// <param name="parameters">Dictionary of ParameterName and parameter values</param>
        /// <param name="sender">Context of execution</param>
        /// <returns>CommandResult</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult SelectTappets(IView view, Dictionary<ParameterName, object> parameters, CommandContext sender)
        {
            // Makes the tappets in NodeIds the selection, optionally widened to the full range
            // between them. The first selected track and every non-tappet component adapter end up
            // deselected.
            CommandResult commandResult = new CommandResult();
            IGraphAdapter graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();
            int[] tappetIds = (int[])parameters[ParameterName.NodeIds];
            // Unlike IsTappetSelected, ExtendSelection here must be a boxed SelectionState; the
            // unboxing cast throws InvalidCastException for any other type, such as a bool.
            SelectionState selectionState = (SelectionState)parameters[ParameterName.ExtendSelection];
            // Without a ChangeScope parameter the ids are used as given.
            ChangeScope changeScope = ChangeScope.Single;
            if (parameters.ContainsKey(ParameterName.ChangeScope))
            {
                changeScope = (ChangeScope)parameters[ParameterName.ChangeScope];
            }

            // Extends the selection to all tappets lying between the first and the last selected tappet
            if (changeScope == ChangeScope.Range && tappetIds.Length > 1)
            {
                // The adapters are ordered by track id, highest first, so the first element sits
                // on the highest track id and the last on the lowest. OrderByDescending is stable,
                // so tappets on the same track keep their order from NodeIds.
                ITappetAdapter[] selectedAdapters = tappetIds.Select((id) => graphAdapter.GetTappetAdapter(id)).OrderByDescending((adapter) => graphAdapter.GetTrackIdOfTappet(adapter.ComponentId)).ToArray();
                int firstTappetId = selectedAdapters[0].ComponentId;
                int lastTappetId = selectedAdapters[tappetIds.Length - 1].ComponentId;
                int firstTrackId = graphAdapter.GetTrackIdOfTappet(firstTappetId);
                int lastTrackId = graphAdapter.GetTrackIdOfTappet(lastTappetId);
                List<int> rangeTappetIds = new List<int>();
                // When both ends lie on one track, the adapters are re-sorted by start X with
                // NumberComparer. The range is every tappet on that track starting at or after the
                // leftmost start and ending at or before the end of the tappet with the largest
                // start. Example: selected 10..12 and 30..35 take in 15..20 but not 8..11 or
                // 33..40.
                if (firstTrackId == lastTrackId)
                {
                    selectedAdapters = tappetIds.Select((id) => graphAdapter.GetTappetAdapter(id)).OrderBy((adapter) => adapter.Position.X, new NumberComparer()).ToArray();
                    rangeTappetIds.AddRange(graphAdapter.GetTappetAdaptersByTrackId(firstTrackId).Where((adapter) => adapter.Position.X.IsGreaterOrEqualThan(selectedAdapters[0].Position.X) && adapter.EndPosition.X.IsLessOrEqualThan(selectedAdapters[selectedAdapters.Length - 1].EndPosition.X)).Select((adapter) => adapter.ComponentId));
                }
                else
                {
                    // Track ids are listed from the first, higher one down to the last, inclusive:
                    // first 4 and last 2 give {4, 3, 2}.
                    List<int> trackIds = new List<int>();
                    for (int trackId = firstTrackId; trackId >= lastTrackId; trackId--)
                    {
                        trackIds.Add(trackId);
                    }

                    // On the first track the range takes tappets starting at or after the first
                    // adapter's start; on the last track it takes tappets ending at or before the
                    // last adapter's end.
                    rangeTappetIds.AddRange(graphAdapter.GetTappetAdaptersByTrackId(trackIds[0]).Where((adapter) => adapter.Position.X.IsGreaterOrEqualThan(selectedAdapters[0].Position.X)).Select((adapter) => adapter.ComponentId));
                    rangeTappetIds.AddRange(graphAdapter.GetTappetAdaptersByTrackId(trackIds[trackIds.Count - 1]).Where((adapter) => adapter.EndPosition.X.IsLessOrEqualThan(selectedAdapters[selectedAdapters.Length - 1].EndPosition.X)).Select((adapter) => adapter.ComponentId));
                    // Dropping the first and last ids leaves only the tracks in between, whose
                    // tappets are all taken: {4, 3, 2} leaves {3}.
                    trackIds.RemoveAt(0);
                    if (trackIds.Count > 0)
                    {
                        trackIds.RemoveAt(trackIds.Count - 1);
                    }

                    rangeTappetIds.AddRange(trackIds.SelectMany((trackId) => graphAdapter.GetTappetAdaptersByTrackId(trackId).Select((adapter) => adapter.ComponentId)));
                }

                // The computed range replaces the ids from the parameters for the selection pass
                // below.
                tappetIds = rangeTappetIds.ToArray();
            }

            // Only the first selected track is cleared, by casting it to TappetAdapter.
            ITrackAdapter selectedTrackAdapter = graphAdapter.AllTrackAdapters.FirstOrDefault((track) => track.IsSelected);
            if (selectedTrackAdapter != null)
            {
                (selectedTrackAdapter as TappetAdapter).IsSelected = false;
            }

            // Tappets in the list get True unless the requested state is False, so any other
            // requested state is turned into a full selection. Tappets outside the list and
            // non-tappet adapters get False.
            foreach (ComponentAdapter adapter in graphAdapter.GetGraphicalObjectAdapters<IComponentAdapter>())
            {
                if (adapter is ITappetAdapter)
                {
                    if (tappetIds.Contains(adapter.ComponentId))
                    {
                        adapter.IsSelected = selectionState == SelectionState.False ? SelectionState.False : SelectionState.True;
                    }
                    else
                    {
                        adapter.IsSelected = SelectionState.False;
                    }
                }
                else
                {
                    adapter.IsSelected = SelectionState.False;
                }
            }

            commandResult.ExecutionState = ExecutionState.Started;
            return commandResult;
        }

        /// <summary>
        /// Used for command handler SelectTappets
        /// </summary>
        /// <param name="context">Command context</param>
        /// <returns>Whether command can execute or not</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private bool CanSelectTappets(CommandContext2 context)
        {
            // Enabled whenever at least one tappet adapter exists, selected or not.
            return AppStateManager.GetAdapter<IGraphAdapter>().GetGraphicalObjectAdapterCount<ITappetAdapter>() > 0;
        }

        /// <summary>
        /// Used for command handler ChangeTrackWorkingDirection and its undo
        /// </summary>
        /// <param name="view">IView</param>
        /// <param name="parameters">Dictionary of ParameterName and parameter values</param>
        /// <param name="sender">Context of execution</param>
        /// <returns>CommandResult</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [CommandAttribute("ChangeTrackWorkingDirection", CommandHandlerType.PerformAction, CommandType.State)]
        [CommandAttribute("ChangeTrackWorkingDirection", CommandHandlerType.Undo, CommandType.State)]
        private ICommandResult ChangeTrackWorkingDirection(IView view, Dictionary<ParameterName, object> parameters, CommandContext sender)
        {
            // Serves both perform and undo. The track's current direction is put into the result
            // before the new one is assigned, so feeding the result back in as parameters swaps
            // the direction back. Reversing these two steps would make the undo reapply the new
            // value.
            CommandResult commandResult = new CommandResult();
            WorkingDirection2 direction = (WorkingDirection2)parameters[ParameterName.WorkingDirection];
            int trackId = Convert.ToInt32(parameters[ParameterName.TrackId], CultureInfo.InvariantCulture);
            // An unknown track id leaves the result without being marked Started and with no
            // parameters.
            ITrack track = AppStateManager.GetModel<IModelFactory>().GetTrack(trackId);
            if (track != null)
            {
                commandResult.ResultParameters.Add(ParameterName.WorkingDirection, track.WorkingDirection);
                commandResult.ResultParameters.Add(ParameterName.TrackId, track.Id);
                commandResult.ResultParameters.Add(ParameterName.AffectedTrackIds, new int[] { track.Id });
                track.WorkingDirection = direction;
                commandResult.ExecutionState = ExecutionState.Started;
            }

            return commandResult;
        }

        /// <summary>
        /// Used for command handler ChangeTrackWorkingDirection
        /// </summary>
        /// <param name="context">Command context</param>
        /// <returns>Whether command can execute or not</returns>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [CommandAttribute("ChangeTrackWorkingDirection", CommandHandlerType.CanPerformAction, CommandType.State)]
        private bool CanChangeTrackWorkingDirectionAction(CommandContext2 context)
        {
            // Always enabled.
            return true;
        }

        /// <summary>
        /// Used for command handler SelectTappetControlPoint
        /// </summary>
        /// <param name="view">IView</param>
        /// <param name="parameters">Dictionary of ParameterName and parameter values</param>
        /// <param name="sender">Context of execution</param>
        /// <returns>CommandResult</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult SelectTappetControlPoint(IView view, Dictionary<ParameterName, object> parameters, CommandContext sender)
        {
            // Sets which control point of a tappet is active, only if that tappet's adapter is
            // selected in any state other than False. The index is stored as given, without a
            // range check.
            CommandResult commandResult = new CommandResult();
            IGraphAdapter graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();
            int tappetId = Convert.ToInt32(parameters[ParameterName.NodeId], CultureInfo.InvariantCulture);
            int tappetControlPointIndex = Convert.ToInt32(parameters[ParameterName.TappetControlPointIndex], CultureInfo.InvariantCulture);
            TappetConnectionAdapter adapter = graphAdapter.GetGraphicalObjectAdapter<ITappetAdapter>(tappetId) as TappetConnectionAdapter;
            if (adapter != null && SelectionStateHelper.IsNot(adapter.IsSelected, SelectionState.False))
            {
                adapter.SelectedControlPointIndex = tappetControlPointIndex;
                commandResult.ExecutionState = ExecutionState.Started;
            }

            return commandResult;
        }

        /// <summary>
        /// Used for command handler SelectTappetControlPoint
        /// </summary>
        /// <param name="context">Command context</param>
        /// <returns>Whether command can execute or not</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private bool CanSelectTappetControlPoint(CommandContext2 context)
        {
            // Enabled only when exactly one tappet adapter is selected with SelectionState.True
            // and that adapter reports IsControllable.
            bool result = false;
            int[] tappetIds = AppStateManager.GetAdapter<IGraphAdapter>().GetSelectedGraphicalObjectAdapterIds<ITappetAdapter>(SelectionState.True);
            if (tappetIds.Length == 1)
            {
                ITappetAdapter tappetAdapter = AppStateManager.GetAdapter<IGraphAdapter>().GetGraphicalObjectAdapter<ITappetAdapter>(tappetIds[0]);
                if (tappetAdapter != null)
                {
                    result = tappetAdapter.IsControllable;
                }
            }

            return result;
        }

        /// <summary>
        /// Used for command handler MoveTappetControlpoint and its undo
        /// </summary>
        /// <param name="view">IView</param>
        /// <param name="parameters">Dictionary of ParameterName and parameter values</param>
        /// <param name="sender">Context of execution</param>
        /// <returns>CommandResult</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [CommandAttribute("MoveTappetControlpoint", CommandHandlerType.PerformAction, CommandType.State)]
        [CommandAttribute("MoveTappetControlpoint", CommandHandlerType.Undo, CommandType.State)]
        private ICommandResult MoveTappetControlpoint(IView view, Dictionary<ParameterName, object> parameters, CommandContext sender)
        {
            // Serves both perform and undo and moves one control point: index 0 moves the start X,
            // index 1 the end X. A move that would cross the other end or overlap a neighbour is
            // turned into a no-op by setting the target back to the current point. The result
            // swaps old and new positions so that replaying it moves the point back.
            CommandResult commandResult = new CommandResult();
            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
            IGraphAdapter graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();
            int tappetId = Convert.ToInt32(parameters[ParameterName.NodeId], CultureInfo.InvariantCulture);
            IPoint currentPosition = (IPoint)parameters[ParameterName.PreviousPosition];
            IPoint modifiedPosition = (IPoint)parameters[ParameterName.Position];
            int tappetControlPointIndex = Convert.ToInt32(parameters[ParameterName.TappetControlPointIndex], CultureInfo.InvariantCulture);
            ControlPointAction executionPattern = (ControlPointAction)parameters[ParameterName.CommandExecutionPattern];
            // Intermediate drag events ask for immediate execution.
            if (executionPattern == ControlPointAction.ReEvaluationRequired)
            {
                commandResult.ExecutionPattern = ExecutionPattern.Immediate;
            }

            ITappet tappet = modelFactory.GetComponent<ITappet>(tappetId);
            TappetConnectionAdapter adapter = graphAdapter.GetGraphicalObjectAdapter<ITappetAdapter>(tappetId) as TappetConnectionAdapter;
            int trackId = modelFactory.GetTrackIdOfTappet(tappetId);
            // The measure range check applies only to the final event; intermediate events are
            // limited only by CanRelocateControlPointTo and the neighbour rules below. A point
            // outside the range makes the handler return right away, without Started and without
            // parameters.
            if (executionPattern == ControlPointAction.FinalEventRaised)
            {
                // Prevent relocating the tappet control points if they were going out of the measure system.
                if (adapter != null && tappet != null)
                {
                    // Index 0 is tested against the range minimum; any other index is tested
                    // against the range maximum.
                    if (tappetControlPointIndex == 0)
                    {
                        if (modifiedPosition.X.IsLessThan(((IMeasureRange)tappet.HorizontalDisplacementMeasureSystem).RangeMin))
                        {
                            return commandResult;
                        }
                    }
                    else
                    {
                        if (modifiedPosition.X.IsGreaterThan(((IMeasureRange)tappet.HorizontalDisplacementMeasureSystem).RangeMax))
                        {
                            return commandResult;
                        }
                    }
                }
            }

            // Indices other than 0 and 1 pass this test but match no case, so nothing moves.
            if (adapter != null && tappet != null && adapter.CanRelocateControlPointTo(tappetControlPointIndex, modifiedPosition))
            {
                switch (tappetControlPointIndex)
                {
                    case 0:
                        {
                            // The start must stay strictly left of the end and not left of the
                            // left neighbour's end; touching is allowed. Example: end 20 with a
                            // left neighbour ending at 8; a start of 9 is accepted, a start of 6
                            // is not.
                            if (modifiedPosition.X.IsLessThan(tappet.EndPosition.X))
                            {
                                if (tappet.LeftTappet == null || tappet.LeftTappet.EndPosition.X.IsLessOrEqualThan(modifiedPosition.X))
                                {
                                    // Only X changes; the start keeps its Y. The break leaves the
                                    // switch at once after a successful move.
                                    tappet.Position = new Point2D(modifiedPosition.X, tappet.Position.Y);
                                    commandResult.ExecutionState = ExecutionState.Started;
                                    break;
                                }
                                else
                                {
                                    // A refused move still counts as Started, but modifiedPosition
                                    // becomes the tappet's current start point, so the result
                                    // reports where the point really is.
                                    modifiedPosition = new Point2D(tappet.Position.X, tappet.Position.Y);
                                    commandResult.ExecutionState = ExecutionState.Started;
                                }
                            }
                            else
                            {
                                modifiedPosition = new Point2D(tappet.Position.X, tappet.Position.Y);
                                commandResult.ExecutionState = ExecutionState.Started;
                            }

                            break;
                        }

                    // Mirror of case 0: the end must stay strictly right of the start and not past
                    // the right neighbour's start.
                    case 1:
                        {
                            if (modifiedPosition.X.IsGreaterThan(tappet.Position.X))
                            {
                                if (tappet.RightTappet == null || tappet.RightTappet.Position.X.IsGreaterOrEqualThan(modifiedPosition.X))
                                {
                                    tappet.EndPosition = new Point2D(modifiedPosition.X, tappet.EndPosition.Y);
                                    commandResult.ExecutionState = ExecutionState.Started;
                                    break;
                                }
                                else
                                {
                                    // As in case 0, a refused move reports the current end point
                                    // as the new position.
                                    modifiedPosition = new Point2D(tappet.EndPosition.X, tappet.EndPosition.Y);
                                    commandResult.ExecutionState = ExecutionState.Started;
                                }
                            }
                            else
                            {
                                modifiedPosition = new Point2D(tappet.EndPosition.X, tappet.EndPosition.Y);
                                commandResult.ExecutionState = ExecutionState.Started;
                            }

                            break;
                        }
                }
            }

            // When the point the caller started from equals the resulting point, nothing changed
            // and the command is marked Unsuccessful, which also suppresses the result parameters
            // below.
            if (currentPosition.Equals(modifiedPosition))
            {
                commandResult.ExecutionState = ExecutionState.Unsuccessful;
            }

            // Position and PreviousPosition are swapped, and the pattern is forced to
            // FinalEventRaised. Example: a start moved from 10 to 12 returns Position 10 and
            // PreviousPosition 12, so the undo, which runs this same method, moves 12 back to 10
            // and goes through the range check.
            if (commandResult.ExecutionState == ExecutionState.Started)
            {
                commandResult.ResultParameters.Add(ParameterName.NodeId, tappetId);
                commandResult.ResultParameters.Add(ParameterName.AffectedTrackIds, new int[] { trackId });
                commandResult.ResultParameters.Add(ParameterName.TappetControlPointIndex, tappetControlPointIndex);
                commandResult.ResultParameters.Add(ParameterName.Position, currentPosition);
                commandResult.ResultParameters.Add(ParameterName.PreviousPosition, modifiedPosition);
                commandResult.ResultParameters.Add(ParameterName.CommandExecutionPattern, ControlPointAction.FinalEventRaised);
            }

            return commandResult;
        }

        /// <summary>
        /// Used for command handler MoveTappetControlpoint
        /// </summary>
        /// <param name="context">Command context</param>
        /// <returns>Whether command can execute or not</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [CommandAttribute("MoveTappetControlpoint", CommandHandlerType.CanPerformAction, CommandType.State)]
        private bool CanMoveTappetControlpoint(CommandContext2 context)
        {
            // Same rule as CanSelectTappetControlPoint: exactly one fully selected tappet whose
            // adapter is controllable.
            bool result = false;
            IGraphAdapter graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();
            int[] tappetIds = graphAdapter.GetSelectedGraphicalObjectAdapterIds<ITappetAdapter>(SelectionState.True);
            if (tappetIds.Length == 1)
            {
                ITappetAdapter tappetAdapter = graphAdapter.GetGraphicalObjectAdapter<ITappetAdapter>(tappetIds[0]);
                if (tappetAdapter != null)
                {
                    result = tappetAdapter.IsControllable;
                }
            }

            return result;
        }

        /// <summary>
        /// Used for command handler MergeTappets
        /// </summary>
        /// <param name="view">IView</param>
        /// <param name="parameters">Dictionary of ParameterName and parameter values</param>
        /// <param name="sender">Context of execution</param>
        /// <returns>CommandResult</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [CommandAttribute("MergeTappets", CommandHandlerType.PerformAction, CommandType.State)]
        private ICommandResult MergeTappets(IView view, Dictionary<ParameterName, object> parameters, CommandContext sender)
        {
            // TappetControlPointIndex is reused here as the merge side: 0 absorbs the left
            // neighbour and 1 the right neighbour. The neighbour is removed from the model and the
            // active tappet is stretched over its span. Example: a left neighbour 2..5 and an
            // active tappet 5..9 give 2..9.
            CommandResult commandResult = new CommandResult();
            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
            IGraphAdapter graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();
            int tappetId = Convert.ToInt32(parameters[ParameterName.NodeId], CultureInfo.InvariantCulture);
            int tappetMode = Convert.ToInt32(parameters[ParameterName.TappetControlPointIndex], CultureInfo.InvariantCulture);
            int trackId = modelFactory.GetTrackIdOfTappet(tappetId);
            ITappet activeTappet = modelFactory.GetComponent<ITappet>(tappetId);
            TappetConnectionAdapter tappetAdapter = graphAdapter.GetGraphicalObjectAdapter<ITappetAdapter>(tappetId) as TappetConnectionAdapter;
            // A missing tappet or adapter leaves the result without being marked Started; only
            // AffectedTrackIds is added at the end.
            if (activeTappet != null && tappetAdapter != null)
            {
                switch (tappetMode)
                {
                    case 0:
                        // The neighbour must exist and the adapter must report the side as
                        // mergeable.
                        if (activeTappet.LeftTappet != null && tappetAdapter.IsLeftMergable)
                        {
                            // The neighbour's start is read before the neighbour is removed from
                            // the model.
                            IPoint position = activeTappet.LeftTappet.Position;
                            commandResult.ResultParameters.Add(ParameterName.NodeId, tappetId);
                            // The absorbed neighbour object itself is returned under Tappet, so
                            // MergeTappetsUndo can reattach the same instance.
                            commandResult.ResultParameters.Add(ParameterName.Tappet, activeTappet.LeftTappet);
                            commandResult.ResultParameters.Add(ParameterName.TrackId, trackId);
                            modelFactory.RemoveTappet(activeTappet.LeftTappet.ComponentId);
                            activeTappet.Position = position;
                            commandResult.ExecutionState = ExecutionState.Started;
                        }

                        break;

                    case 1:
                        if (activeTappet.RightTappet != null && tappetAdapter.IsRightMergable)
                        {
                            // Right merge: the neighbour's end point is read before removal and
                            // becomes the active tappet's end.
                            IPoint position = activeTappet.RightTappet.EndPosition;
                            commandResult.ResultParameters.Add(ParameterName.NodeId, tappetId);
                            commandResult.ResultParameters.Add(ParameterName.Tappet, activeTappet.RightTappet);
                            commandResult.ResultParameters.Add(ParameterName.TrackId, trackId);
                            modelFactory.RemoveTappet(activeTappet.RightTappet.ComponentId);
                            activeTappet.EndPosition = position;
                            commandResult.ExecutionState = ExecutionState.Started;
                        }

                        break;
                }
            }

            // AffectedTrackIds is added on every path, even when no merge happened.
            commandResult.ResultParameters.Add(ParameterName.AffectedTrackIds, new int[] { trackId });
            return commandResult;
        }

        /// <summary>
        /// Used for undoing command handler MergeTappets
        /// </summary>
        /// <param name="view">IView</param>
        /// <param name="parameters">Dictionary of ParameterName and parameter values</param>
        /// <param name="sender">Context of execution</param>
        /// <returns>CommandResult</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [CommandAttribute("MergeTappets", CommandHandlerType.Undo, CommandType.State)]
        private ICommandResult MergeTappetsUndo(IView view, Dictionary<ParameterName, object> parameters, CommandContext sender)
        {
            // Splits a merge apart again. Which side was merged is decided by geometry: a start
            // shared with the absorbed tappet means a left merge, a shared end means a right
            // merge. If neither matches, nothing is changed and the result is not marked Started.
            CommandResult commandResult = new CommandResult();
            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
            bool isSplit = false;
            int tappetId = Convert.ToInt32(parameters[ParameterName.NodeId], CultureInfo.InvariantCulture);
            int trackId = Convert.ToInt32(parameters[ParameterName.TrackId], CultureInfo.InvariantCulture);
            ITappet mergedTappet = (ITappet)parameters[ParameterName.Tappet];
            ITappet activeTappet = modelFactory.GetComponent<ITappet>(tappetId);
            if (activeTappet != null && mergedTappet != null)
            {
                // Left merge: the active tappet now starts where the absorbed tappet ends.
                // Example: active 2..9 and absorbed 2..5 give an active tappet of 5..9.
                if (activeTappet.Position.X.IsEqualTo(mergedTappet.Position.X))
                {
                    // The whole point is assigned, so the start also takes the Y of the absorbed
                    // tappet's end.
                    activeTappet.Position = mergedTappet.EndPosition;
                    // TappetControlPointIndex 0 with NodeId lets a re-executed MergeTappets absorb
                    // the left neighbour again; index 1 does the same for the right.
                    commandResult.ResultParameters.Add(ParameterName.TappetControlPointIndex, 0);
                    isSplit = true;
                }
                else if (activeTappet.EndPosition.X.IsEqualTo(mergedTappet.EndPosition.X))
                {
                    // Right merge: the active tappet now ends where the absorbed tappet starts.
                    activeTappet.EndPosition = mergedTappet.Position;
                    commandResult.ResultParameters.Add(ParameterName.TappetControlPointIndex, 1);
                    isSplit = true;
                }

                if (isSplit)
                {
                    // The absorbed tappet is reattached with the same attach-then-add order used
                    // elsewhere in this class.
                    modelFactory.AttachedTappetToTrack(trackId, mergedTappet);
                    modelFactory.AddComponent(mergedTappet);
                    commandResult.ExecutionState = ExecutionState.Started;
                    commandResult.ResultParameters.Add(ParameterName.NodeId, tappetId);
                    commandResult.ResultParameters.Add(ParameterName.TrackId, trackId);
                    commandResult.ResultParameters.Add(ParameterName.AffectedTrackIds, new int[] { trackId });
                }
            }

            return commandResult;
        }

        /// <summary>
        /// Used for command handler MergeTappets
        /// </summary>
        /// <param name="context">Command context</param>
        /// <returns>Whether command can execute or not</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [CommandAttribute("MergeTappets", CommandHandlerType.CanPerformAction, CommandType.State)]
        private bool CanMergeTappets(CommandContext2 context)
        {
            // Enabled only for exactly one fully selected tappet whose adapter is mergeable on at
            // least one side.
            bool result = false;
            IGraphAdapter graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();
            int[] tappetIds = graphAdapter.GetSelectedGraphicalObjectAdapterIds<ITappetAdapter>(SelectionState.True);
            if (tappetIds.Length == 1)
            {
                ITappetAdapter tappetAdapter = graphAdapter.GetGraphicalObjectAdapter<ITappetAdapter>(tappetIds[0]);
                if (tappetAdapter != null)
                {
                    if (tappetAdapter.IsLeftMergable || tappetAdapter.IsRightMergable)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Used for command handler SlideTappet and its undo
        /// </summary>
        /// <param name="view">IView</param>
        /// <param name="parameters">Dictionary of ParameterName and parameter values</param>
        /// <param name="sender">Context of execution</param>
        /// <returns>CommandResult</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [CommandAttribute("SlideTappet", CommandHandlerType.PerformAction, CommandType.State)]
        [CommandAttribute("SlideTappet", CommandHandlerType.Undo, CommandType.State)]
        private ICommandResult SlideTappet(IView view, Dictionary<ParameterName, object> parameters, CommandContext sender)
        {
            // Serves both perform and undo and shifts a group of tappets along X by Position.X
            // minus LastPosition.X. First it picks a leading tappet in the direction of travel,
            // then checks every tappet, and it moves nothing unless all of them pass. During a
            // view drag the leading tappet snaps against a neighbour it would hit instead of
            // sliding past it, and MergeLocation and PreviousPosition on each tappet carry drag
            // state from intermediate events to the final one.
            CommandResult commandResult = new CommandResult();
            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
            IGraphAdapter graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();
            List<ITappet> compressibleTappets = new List<ITappet>();
            int[] tappetIds = (int[])parameters[ParameterName.NodeIds];
            IPoint previousPosition = (IPoint)parameters[ParameterName.PreviousPosition];
            IPoint hoveredPosition = (IPoint)parameters[ParameterName.LastPosition];
            IPoint modifiedPosition = (IPoint)parameters[ParameterName.Position];
            ControlPointAction executionPattern = (ControlPointAction)parameters[ParameterName.CommandExecutionPattern];
            // Intermediate drag events ask for immediate execution.
            if (executionPattern == ControlPointAction.ReEvaluationRequired)
            {
                commandResult.ExecutionPattern = ExecutionPattern.Immediate;
            }

            // Example: LastPosition.X 40 and Position.X 43 give a shift of +3, to the right.
            INumber differenceBetweenPositions = modifiedPosition.X.Sub(hoveredPosition.X);
            // An intermediate event with no movement returns at once; a final event with zero
            // shift still goes on.
            if (executionPattern == ControlPointAction.ReEvaluationRequired && differenceBetweenPositions.IsEqualTo(0))
            {
                return commandResult;
            }

            List<int> affectedTrackIds = new List<int>();
            // The vertical range maximum is used only as the Y of the test points given to
            // CanRelocateControlPointTo; tappets keep their own Y.
            INumber tappetToleranceWidth = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.Vertical).RangeMax;
            // The leading tappet starts as the first id. It ends up as the one with the smallest
            // start when moving left and the largest start when moving right; with <= and >=,
            // later ties win. With zero shift it stays the first id.
            ITappet tallestAdapter = modelFactory.GetComponent<ITappet>(tappetIds[0]);
            for (int i = 1; i < tappetIds.Count(); i++)
            {
                ITappet tappet = modelFactory.GetComponent<ITappet>(tappetIds[i]);
                TappetConnectionAdapter adapter = graphAdapter.GetGraphicalObjectAdapter<ITappetAdapter>(tappet.ComponentId) as TappetConnectionAdapter;
                // Moving left aborts when a tappet's left neighbour is marked mergeable and is not
                // itself part of the slide. The first id is not checked by this loop.
                if (differenceBetweenPositions.IsLessThan(0))
                {
                    if (tappet.LeftTappet != null && adapter != null && adapter.IsLeftMergable && !tappetIds.Contains(tappet.LeftTappet.ComponentId))
                    {
                        return commandResult;
                    }
                    else if (tappet.Position.X.IsLessOrEqualThan(tallestAdapter.Position.X))
                    {
                        tallestAdapter = modelFactory.GetComponent<ITappet>(tappetIds[i]);
                    }
                }
                else if (differenceBetweenPositions.IsGreaterThan(0))
                {
                    // Mirror for moving right, using the right neighbour and IsRightMergable.
                    if (tappet.RightTappet != null && adapter != null && adapter.IsRightMergable && !tappetIds.Contains(tappet.RightTappet.ComponentId))
                    {
                        return commandResult;
                    }
                    else if (tappet.Position.X.IsGreaterOrEqualThan(tallestAdapter.Position.X))
                    {
                        tallestAdapter = modelFactory.GetComponent<ITappet>(tappetIds[i]);
                    }
                }
            }

            TappetConnectionAdapter tallestTappetAdapter = graphAdapter.GetGraphicalObjectAdapter<ITappetAdapter>(tallestAdapter.ComponentId) as TappetConnectionAdapter;
            // A leading tappet that is mergeable on both sides aborts the slide unless a drag is
            // already in progress, which PreviousPosition being set shows.
            if (tallestTappetAdapter.IsLeftMergable && tallestTappetAdapter.IsRightMergable && tallestAdapter.PreviousPosition == null)
            {
                return commandResult;
            }

            // Checks each tappet before anything moves. Every return up to the loop below leaves
            // the model unchanged, because these loops only read values and fill
            // compressibleTappets and affectedTrackIds.
            foreach (int tappetId in tappetIds)
            {
                ITappet tappet = modelFactory.GetComponent<ITappet>(tappetId);
                TappetConnectionAdapter adapter = graphAdapter.GetGraphicalObjectAdapter<ITappetAdapter>(tappetId) as TappetConnectionAdapter;
                int trackId = modelFactory.GetTrackIdOfTappet(tappetId);
                if (differenceBetweenPositions.IsGreaterThan(0))
                {
                    // Moving right requires the end to be within the range maximum, an adapter,
                    // and a leading tappet that is not right-mergable.
                    if (tappet.EndPosition.X.IsLessOrEqualThan(((IMeasureRange)tappet.HorizontalDisplacementMeasureSystem).RangeMax) && adapter != null && !tallestTappetAdapter.IsRightMergable)
                    {
                        // The right neighbour cannot block when only one tappet slides, when there
                        // is no neighbour, or when the neighbour is also in the slide; otherwise
                        // the shifted end must not pass the neighbour's start. Example: end 20,
                        // shift +3 and a neighbour starting at 22 give 23, which aborts.
                        if (tappetIds.Count() == 1 || tappet.RightTappet == null || tappetIds.Contains(tappet.RightTappet.ComponentId) || tappet.EndPosition.X.Add(differenceBetweenPositions).IsLessOrEqualThan(tappet.RightTappet.Position.X))
                        {
                            Point2D startPosition = new Point2D(tappet.Position.X.Add(differenceBetweenPositions), tappetToleranceWidth);
                            Point2D endPosition = new Point2D(tappet.EndPosition.X.Add(differenceBetweenPositions), tappetToleranceWidth);
                            // Both shifted end points must pass the adapter's own relocation
                            // check, or the whole slide aborts.
                            if (adapter.CanRelocateControlPointTo(adapter.StartPointIndex, startPosition) && adapter.CanRelocateControlPointTo(adapter.EndPointIndex, endPosition))
                            {
                                compressibleTappets.Add(tappet);
                            }
                            else
                            {
                                return commandResult;
                            }
                        }
                        else
                        {
                            return commandResult;
                        }
                    }
                    else
                    {
                        return commandResult;
                    }
                }
                else if (differenceBetweenPositions.IsEqualTo(0) || tappet.Position.X.IsGreaterOrEqualThan(((IMeasureRange)tappet.HorizontalDisplacementMeasureSystem).RangeMin))
                {
                    // The zero and leftward case, entered when the shift is zero or the start is
                    // at or above the range minimum. A leftward slide needs a leading tappet that
                    // is not left-mergable, and the left neighbour rule mirrors the right one: the
                    // shifted start must not go below the neighbour's end unless the neighbour
                    // also slides.
                    if (adapter != null && (!differenceBetweenPositions.IsLessThan(0) || !tallestTappetAdapter.IsLeftMergable) && (tappetIds.Count() == 1 || tappet.LeftTappet == null || tappetIds.Contains(tappet.LeftTappet.ComponentId) || tappet.Position.X.Add(differenceBetweenPositions).IsGreaterOrEqualThan(tappet.LeftTappet.EndPosition.X)))
                    {
                        Point2D startPosition = new Point2D(tappet.Position.X.Add(differenceBetweenPositions), tappetToleranceWidth);
                        Point2D endPosition = new Point2D(tappet.EndPosition.X.Add(differenceBetweenPositions), tappetToleranceWidth);
                        // The same two relocation checks as in the rightward case, with the same
                        // abort on failure.
                        if (adapter.CanRelocateControlPointTo(adapter.StartPointIndex, startPosition) && adapter.CanRelocateControlPointTo(adapter.EndPointIndex, endPosition))
                        {
                            compressibleTappets.Add(tappet);
                        }
                        else
                        {
                            return commandResult;
                        }
                    }
                    else
                    {
                        return commandResult;
                    }
                }
                else
                {
                    return commandResult;
                }

                // Each track id is recorded once, in the order its first tappet passes the checks.
                if (!affectedTrackIds.Contains(trackId))
                {
                    affectedTrackIds.Add(trackId);
                }
            }

            INumber leftCompressionValue = null;
            foreach (ITappet tappet in compressibleTappets)
            {
                graphAdapter.GetGraphicalObjectAdapter<ITappetAdapter>(tappet.ComponentId);
                // The width of the tappet being processed, recomputed on each pass: 10..14 gives
                // 4.
                leftCompressionValue = MathHelper.Abs(tappet.Position.X.Sub(tappet.EndPosition.X));
                // Only the leading tappet, moving left, from the view, with a left neighbour, can
                // snap. It does so when it already overlaps the neighbour or when the shift would
                // reach or pass the neighbour's end.
                if (tappet == tallestAdapter && differenceBetweenPositions.IsLessThan(0) && sender == CommandContext.View && tallestAdapter.LeftTappet != null)
                {
                    if (tallestAdapter.Position.X.IsLessThan(tallestAdapter.LeftTappet.EndPosition.X) || tallestAdapter.Position.X.Add(differenceBetweenPositions).IsLessOrEqualThan(tallestAdapter.LeftTappet.EndPosition.X))
                    {
                        // The snap is abandoned when the pointer has not moved, or when the
                        // leading tappet is left-mergable and either the pointer start lies within
                        // one width of the neighbour's end or the event is intermediate.
                        if (modifiedPosition.Equals(previousPosition) || (tallestTappetAdapter != null && tallestTappetAdapter.IsLeftMergable && (previousPosition.X.IsLessThan(tallestAdapter.LeftTappet.EndPosition.X.Add(leftCompressionValue)) || executionPattern == ControlPointAction.ReEvaluationRequired)))
                        {
                            return commandResult;
                        }

                        // Intermediate event: the pointer position is kept as MergeLocation,
                        // PreviousPosition is set only once per drag through ??, and the tappet is
                        // placed flush against the neighbour with its width kept. Example: a
                        // neighbour ending at 8 and a tappet 10..14 give 8..12.
                        if (executionPattern == ControlPointAction.ReEvaluationRequired)
                        {
                            tappet.MergeLocation = modifiedPosition;
                            tappet.PreviousPosition = tappet.PreviousPosition ?? tappet.Position;
                            tappet.Position = new Point2D(tappet.LeftTappet.EndPosition.X, tappet.Position.Y);
                            tappet.EndPosition = new Point2D(tappet.Position.X.Add(leftCompressionValue), tappet.Position.Y);
                        }
                        else if (executionPattern == ControlPointAction.FinalEventRaised && tappet.MergeLocation != null)
                        {
                            // Final event: the reported position becomes the stored merge location
                            // and the drag state is cleared.
                            modifiedPosition = tappet.MergeLocation;
                            tappet.PreviousPosition = null;
                            tappet.MergeLocation = null;
                        }

                        // A snapped tappet skips the plain shift at the end of the loop.
                        continue;
                    }
                }

                // Mirror for a rightward snap against the right neighbour's start.
                if (tappet == tallestAdapter && differenceBetweenPositions.IsGreaterThan(0) && sender == CommandContext.View && tallestAdapter.RightTappet != null)
                {
                    if (tallestAdapter.EndPosition.X.IsGreaterThan(tallestAdapter.RightTappet.Position.X) || tallestAdapter.EndPosition.X.Add(differenceBetweenPositions).IsGreaterOrEqualThan(tallestAdapter.RightTappet.Position.X))
                    {
                        // Mirror of the leftward abandon rule, measured one width short of the
                        // right neighbour's start.
                        if (modifiedPosition.Equals(previousPosition) || (tallestTappetAdapter != null && tallestTappetAdapter.IsRightMergable && (previousPosition.X.IsGreaterThan(tallestAdapter.RightTappet.Position.X.Sub(leftCompressionValue)) || executionPattern == ControlPointAction.ReEvaluationRequired)))
                        {
                            return commandResult;
                        }

                        if (executionPattern == ControlPointAction.ReEvaluationRequired)
                        {
                            // The tappet is placed flush against the right neighbour with its
                            // width kept. Example: a neighbour starting at 30 and a tappet 20..24
                            // give 26..30.
                            tappet.MergeLocation = modifiedPosition;
                            tappet.PreviousPosition = tappet.PreviousPosition ?? tappet.Position;
                            tappet.EndPosition = new Point2D(tallestAdapter.RightTappet.Position.X, tappet.Position.Y);
                            tappet.Position = new Point2D(tappet.EndPosition.X.Sub(leftCompressionValue), tappet.Position.Y);
                        }
                        else if (executionPattern == ControlPointAction.FinalEventRaised && tappet.MergeLocation != null)
                        {
                            modifiedPosition = tappet.MergeLocation;
                            tappet.PreviousPosition = null;
                            tappet.MergeLocation = null;
                        }

                        continue;
                    }
                }

                // For a plain shift during a view drag, the first intermediate event records where
                // the tappet started; later events keep that value through ??.
                if (executionPattern == ControlPointAction.ReEvaluationRequired && sender == CommandContext.View)
                {
                    tappet.MergeLocation = modifiedPosition;
                    tappet.PreviousPosition = tappet.PreviousPosition ?? tappet.Position;
                }
                else if (executionPattern == ControlPointAction.FinalEventRaised && sender == CommandContext.View)
                {
                    // A final view event without an earlier intermediate event has no
                    // MergeLocation and aborts.
                    if (tappet.MergeLocation == null)
                    {
                        return commandResult;
                    }

                    // The reported position is the drag's start pointer plus how far the tappet
                    // has moved since the drag began. Example: pointer start 40, tappet once at 10
                    // and now at 16 give 46.
                    modifiedPosition = new Point2D(previousPosition.X.Add(tappet.Position.X.Sub(tappet.PreviousPosition.X)), tappet.Position.Y);
                    tappet.PreviousPosition = null;
                    tappet.MergeLocation = null;
                }

                // The plain shift applies to every sender; snap and drag bookkeeping above run
                // only for a View sender, so a replay from another sender shifts by the difference
                // alone.
                tappet.Position = new Point2D(tappet.Position.X.Add(differenceBetweenPositions), tappet.Position.Y);
                tappet.EndPosition = new Point2D(tappet.EndPosition.X.Add(differenceBetweenPositions), tappet.EndPosition.Y);
            }

            // Position carries the old pointer and both LastPosition and PreviousPosition the new
            // one, so a replay computes the opposite shift: 40 and 46 give -6 on undo. The pattern
            // is forced to FinalEventRaised.
            commandResult.ExecutionState = ExecutionState.Started;
            commandResult.ResultParameters.Add(ParameterName.NodeIds, tappetIds);
            commandResult.ResultParameters.Add(ParameterName.AffectedTrackIds, affectedTrackIds.ToArray());
            commandResult.ResultParameters.Add(ParameterName.Position, previousPosition);
            commandResult.ResultParameters.Add(ParameterName.LastPosition, modifiedPosition);
            commandResult.ResultParameters.Add(ParameterName.PreviousPosition, modifiedPosition);
            commandResult.ResultParameters.Add(ParameterName.CommandExecutionPattern, ControlPointAction.FinalEventRaised);
            return commandResult;
        }

        /// <summary>
        /// Used for command handler SlideTappet
        /// </summary>
        /// <param name="context">Command context</param>
        /// <returns>Whether command can execute or not</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [CommandAttribute("SlideTappet", CommandHandlerType.CanPerformAction, CommandType.State)]
        private bool CanSlideTappet(CommandContext2 context)
        {
            // Enabled when any tappet adapter returned by GetSelectedGraphicalObjectAdapters is
            // slidable.
            return ((GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>()).GetSelectedGraphicalObjectAdapters<ITappetAdapter>().Any((adapter) => adapter.IsSlidable);
        }

        /// <summary>
        /// Used for command handler ToggleTappetControlPoints
        /// </summary>
        /// <param name="view">IView</param>
        /// <param name="parameters">Dictionary of ParameterName and parameter values</param>
        /// <param name="sender">Context of execution</param>
        /// <returns>CommandResult</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult ToogleTappetControlPoints(IView view, Dictionary<ParameterName, object> parameters, CommandContext sender)
        {
            // With the flag true, every tappet adapter is selected and all other components are
            // deselected; with it false, everything is deselected. The selected track is cleared
            // first in both cases.
            CommandResult commandResult = new CommandResult();
            IGraphAdapter graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();
            // The flag comes from ToggleTappetControlPoints and is converted with the invariant
            // culture.
            bool toogleSelectAllTappetsInTrack = Convert.ToBoolean(parameters[ParameterName.ToggleTappetControlPoints], CultureInfo.InvariantCulture);

            // Deselect the selected track
            ITrackAdapter selectedTrackAdapter = graphAdapter.AllTrackAdapters.FirstOrDefault((track) => track.IsSelected);
            if (selectedTrackAdapter != null)
            {
                (selectedTrackAdapter as TappetAdapter).IsSelected = false;
            }

            foreach (ComponentAdapter adapter in graphAdapter.GetGraphicalObjectAdapters<IComponentAdapter>())
            {
                if (adapter is ITappetAdapter && toogleSelectAllTappetsInTrack)
                {
                    adapter.IsSelected = SelectionState.True;
                }
                else
                {
                    adapter.IsSelected = SelectionState.False;
                }
            }

            commandResult.ExecutionState = ExecutionState.Started;
            return commandResult;
        }

        /// <summary>
        /// Used for command handler ToggleTappetControlPoints
        /// </summary>
        /// <param name="context">Command context</param>
        /// <returns>Whether command can execute or not</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private bool CanToogleTappetControlPoints(CommandContext2 context)
        {
            // Enabled when at least one track has one or more tappet adapters.
            IGraphAdapter graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();
            return graphAdapter.AllTrackAdapters.Any((track) => graphAdapter.GetTappetAdaptersByTrackId(track.Id).Count > 0);
        }

        /// <summary>
        /// Used for command handler TrackVisible and its undo
        /// </summary>
        /// <param name="view">IView</param>
        /// <param name="parameters">Dictionary of ParameterName and parameter values</param>
        /// <param name="sender">Context of execution</param>
        /// <returns>CommandResult</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [CommandAttribute("TrackVisible", CommandHandlerType.PerformAction, CommandType.State)]
        [CommandAttribute("TrackVisible", CommandHandlerType.Undo, CommandType.State)]
        private ICommandResult ToggleTrackVisibility(IView view, Dictionary<ParameterName, object> parameters, CommandContext sender)
        {
            // Serves both perform and undo: the current visibility is read before the new one is
            // set and is returned under TrackVisibility, so feeding the result back in restores
            // it.
            CommandResult commandResult = new CommandResult();
            bool newVisibity = Convert.ToBoolean(parameters[ParameterName.TrackVisibility], CultureInfo.InvariantCulture);
            int trackId = Convert.ToInt32(parameters[ParameterName.TrackId], CultureInfo.InvariantCulture);
            ITrackAdapter trackAdapter = AppStateManager.GetAdapter<IGraphAdapter>().GetTrackAdapter(trackId);
            if (trackAdapter != null)
            {
                // The read must come before the assignment, or the undo would receive the new
                // value.
                bool currentVisibility = trackAdapter.IsVisible;
                ((TappetAdapter)trackAdapter).IsVisible = newVisibity;
                commandResult.ResultParameters.Add(ParameterName.TrackVisibility, currentVisibility);
                commandResult.ResultParameters.Add(ParameterName.TrackId, trackId);
                commandResult.ResultParameters.Add(ParameterName.AffectedTrackIds, new int[] { trackId });
                commandResult.ExecutionState = ExecutionState.Started;
            }

            return commandResult;
        }

        /// <summary>
        /// Command handler for TrackVisible
        /// </summary>
        /// <param name="context">Command context</param>
        /// <returns>Whether command can execute or not</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [CommandAttribute("TrackVisible", CommandHandlerType.CanPerformAction, CommandType.State)]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private bool CanToggleTrackVisibilityAction(CommandContext2 context)
        {
            // Always enabled.
            return true;
        }

        /// <summary>
        /// Command handler for cut
        /// </summary>
        /// <param name="view">Reference to the current view</param>
        /// <param name="parameters">Dictionary of ParameterName and parameter values</param>
        /// <param name="sender">Context of execution</param>
        /// <returns>Result of execution</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [CommandAttribute("CutGraphicalObject", CommandHandlerType.PerformAction, CommandType.Action)]
        private ICommandResult CutGraphicalObject(IView view, Dictionary<ParameterName, object> parameters, CommandContext sender)
        {
            // Cuts a whole track: clears the clipboard, writes the track settings, every tappet
            // and the horizontal measure system to it as invariant strings, and removes the
            // tappets from the model. With a State sender the track comes from the parameters;
            // otherwise it is the first selected track, and First throws if none is selected.
            CommandResult commandResult = new CommandResult();
            IGraphAdapter graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();
            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();

            // Clears the clipboard data
            List<TappetClipboardObject> tappets = new List<TappetClipboardObject>();
            PresenterSession.GetService<IViewService>().ClearClipboardData();
            IList<ITappet> removedTappets = new List<ITappet>();

            // Gets the Track Id
            int trackId = sender == CommandContext.State ? Convert.ToInt32(parameters[ParameterName.TrackId], CultureInfo.InvariantCulture) : graphAdapter.AllTrackAdapters.First((track) => track.IsSelected).Id;
            // The tappets of the track are fetched before any selection change or removal.
            ReadOnlyCollection<ITappet> tappetsOfTrack = modelFactory.GetTappets(trackId);

            // Gets the track adapter to retrieve the track properties
            ITrackAdapter selectedTrackAdapter = graphAdapter.GetTrackAdapter(trackId);

            // Get all the graphical object adapters and change their selection to no
            foreach (ComponentAdapter adapter in graphAdapter.GetGraphicalObjectAdapters<IComponentAdapter>())
            {
                // All component adapters lose their selection and control point choice before the
                // tappets are removed.
                adapter.IsSelected = SelectionState.False;
                adapter.SelectedControlPointIndex = -1;
            }

            // Working direction and track mode come from the track adapter and are stored as
            // strings for PasteGraphicalObject to convert back.
            TrackClipboardObject trackObject = new TrackClipboardObject()
            {
                WorkingDirection = WorkingDirectionConverter.ToString(selectedTrackAdapter.WorkingDirection),
                TrackMode = TrackModeConverter.ToString(selectedTrackAdapter.TrackMode)
            };

            // Writes the clipboard object of every tappet and removes the tappet
            foreach (ITappet tappet in tappetsOfTrack)
            {
                if (tappet != null)
                {
                    // The model type key is stored as TappetMode; paste parses it back into the
                    // key for CreateTappet and for the curve version check. Start and end X use
                    // the invariant culture so paste can parse them the same way.
                    TappetClipboardObject data = new TappetClipboardObject()
                    {
                        TappetId = tappet.ComponentId.ToString(CultureInfo.InvariantCulture),
                        TappetMode = tappet.ModelTypeKey.ToString(CultureInfo.InvariantCulture),
                        XStartPosition = tappet.Position.X.ToString(CultureInfo.InvariantCulture),
                        XEndPosition = tappet.EndPosition.X.ToString(CultureInfo.InvariantCulture),
                        CurveVersion = graphAdapter.GetClassVersion(tappet.ModelTypeKey)
                    };

                    tappets.Add(data);
                    removedTappets.Add(tappet);
                    // Each tappet is recorded in removedTappets before it is removed, so the undo
                    // gets the same objects back.
                    modelFactory.RemoveTappet(tappet.ComponentId);
                }
            }

            // Get measurement system data
            IMeasureSystemAdapter measurementSystemAdapter = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.Horizontal);
            // Range and unit are stored so a paste can refuse a track whose horizontal axis
            // differs.
            MeasurementSystemClipboardObject clipboardObject = new MeasurementSystemClipboardObject()
            {
                RangeMin = measurementSystemAdapter.RangeMin.ToString(CultureInfo.InvariantCulture),
                RangeMax = measurementSystemAdapter.RangeMax.ToString(CultureInfo.InvariantCulture),
                Unit = measurementSystemAdapter.Unit
            };

            // Write Information to clipboard
            PresenterSession.GetService<IViewService>().AddTrackClipboardObject(ClipboardAction.Cut, trackObject, tappets, clipboardObject, null);
            // An ITappet array is stored here; CutGraphicalObjectUndo casts it to IList<ITappet>,
            // which arrays implement.
            commandResult.ResultParameters.Add(ParameterName.RemovedGraphicalObjects, removedTappets.ToArray());
            commandResult.ResultParameters.Add(ParameterName.TrackId, trackId);
            commandResult.ResultParameters.Add(ParameterName.AffectedTrackIds, new int[] { trackId });
            commandResult.ExecutionState = ExecutionState.Started;
            return commandResult;
        }

        /// <summary>
        /// Command handler for undoing cut
        /// </summary>
        /// <param name="view">Current Reference value of IView</param>
        /// <param name="parameters">Input Parameter dictionary</param>
        /// <param name="sender">Sender of execution</param>
        /// <returns>Command Result</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [CommandAttribute("CutGraphicalObject", CommandHandlerType.Undo, CommandType.Action)]
        private ICommandResult CutGraphicalObjectUndo(IView view, Dictionary<ParameterName, object> parameters, CommandContext sender)
        {
            // Reattaches the cut tappets to the recorded track in their stored order, with attach
            // before add. The clipboard contents are left as the cut wrote them.
            CommandResult commandResult = new CommandResult();
            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
            IList<ITappet> removedTappets = (IList<ITappet>)parameters[ParameterName.RemovedGraphicalObjects];
            int trackId = Convert.ToInt32(parameters[ParameterName.TrackId], CultureInfo.InvariantCulture);

            // Reverts the removed tappets back to the model
            foreach (ITappet removedTappet in removedTappets)
            {
                if (removedTappet != null)
                {
                    modelFactory.AttachedTappetToTrack(trackId, removedTappet);
                    modelFactory.AddComponent(removedTappet);
                }
            }

            commandResult.ExecutionState = ExecutionState.Started;
            commandResult.ResultParameters.Add(ParameterName.TrackId, trackId);
            commandResult.ResultParameters.Add(ParameterName.AffectedTrackIds, new int[] { trackId });
            return commandResult;
        }

        /// <summary>
        /// Command handler for IsTappetAvailableForCut
        /// </summary>
        /// <param name="context">Command context</param>
        /// <returns>Whether the specified command to execute or not</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [CommandAttribute("CutGraphicalObject", CommandHandlerType.CanPerformAction, CommandType.Action)]
        private bool IsTappetAvailableForCut(CommandContext2 context)
        {
            // Enabled only when exactly one track is selected and that track holds at least one
            // tappet. The -1 start value makes zero or several selected tracks return false.
            IGraphAdapter graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();
            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();

            // Check whether single track selection is there, if not, transaction should not get started, there is no support in model to handle multiple track cut.
            int selectedTrackAdapterCount = graphAdapter.AllTrackAdapters.Count((track) => track.IsSelected);
            int selectedTrackNumberOfTappetCount = -1;
            if (selectedTrackAdapterCount == 1)
            {
                int selectedTrackId = graphAdapter.AllTrackAdapters.Where((track) => track.IsSelected).Select((track) => track.Id).FirstOrDefault();
                selectedTrackNumberOfTappetCount = modelFactory.GetTappets(selectedTrackId).Count;
            }

            return selectedTrackNumberOfTappetCount > 0;
        }

        /// <summary>
        /// Command handler for copy
        /// </summary>
        /// <param name="view">Current Reference value of IView</param>
        /// <param name="parameters">Input Parameter dictionary</param>
        /// <param name="sender">Sender of execution</param>
        /// <returns>Command Result</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult CopyGraphicalObject(IView view, Dictionary<ParameterName, object> parameters, CommandContext sender)
        {
            // Writes the selected track's settings, tappets and horizontal measure system to the
            // clipboard like CutGraphicalObject, but removes nothing from the model. Track
            // settings are read here from the model ITrack through the converters with the 2
            // suffix.
            CommandResult commandResult = new CommandResult();
            IGraphAdapter graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();
            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();

            // Clears the clipboard data
            PresenterSession.GetService<IViewService>().ClearClipboardData();
            List<TappetClipboardObject> tappets = new List<TappetClipboardObject>();

            // Gets the track id
            int trackId = graphAdapter.AllTrackAdapters.First((track) => track.IsSelected).Id;

            // Gets all the tappets
            ReadOnlyCollection<ITappet> itappets = modelFactory.GetTappets(trackId);

            // Gets the track information
            ITrack trackAdapter = modelFactory.GetTrack(trackId);

            // Get all the graphical object adapters and set the unselected
            foreach (ComponentAdapter adapter in graphAdapter.GetGraphicalObjectAdapters<IComponentAdapter>())
            {
                // Selection is cleared on every component even though the model is not changed.
                adapter.IsSelected = SelectionState.False;
                adapter.SelectedControlPointIndex = -1;
            }

            TrackClipboardObject trackObject = new TrackClipboardObject()
            {
                WorkingDirection = WorkingDirectionConverter2.ToString(trackAdapter.WorkingDirection),
                TrackMode = TrackModeConverter2.ToString(trackAdapter.TrackMode)
            };

            // Writes every tappet in to the clipboard
            foreach (ITappet tappet in itappets)
            {
                if (tappet != null)
                {
                    TappetClipboardObject data = new TappetClipboardObject()
                    {
                        TappetId = tappet.ComponentId.ToString(CultureInfo.InvariantCulture),
                        TappetMode = tappet.ModelTypeKey.ToString(CultureInfo.InvariantCulture),
                        XStartPosition = tappet.Position.X.ToString(CultureInfo.InvariantCulture),
                        XEndPosition = tappet.EndPosition.X.ToString(CultureInfo.InvariantCulture),
                        CurveVersion = graphAdapter.GetClassVersion(tappet.ModelTypeKey)
                    };

                    tappets.Add(data);
                }
            }

            // Gets the measurement system instance
            IMeasureSystemAdapter measurementSystemAdapter = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.Horizontal);
            MeasurementSystemClipboardObject clipboardObject = new MeasurementSystemClipboardObject()
            {
                RangeMin = measurementSystemAdapter.RangeMin.ToString(CultureInfo.InvariantCulture),
                RangeMax = measurementSystemAdapter.RangeMax.ToString(CultureInfo.InvariantCulture),
                Unit = measurementSystemAdapter.Unit
            };

            // Writes the clipboard object
            PresenterSession.GetService<IViewService>().AddTrackClipboardObject(ClipboardAction.Copy, trackObject, tappets, clipboardObject, null);
            // Only AffectedTrackIds is reported; there is nothing to undo.
            commandResult.ResultParameters.Add(ParameterName.AffectedTrackIds, new int[] { trackId });
            commandResult.ExecutionState = ExecutionState.Started;
            return commandResult;
        }

        /// <summary>
        /// Command handler for IsTappetAvailableForCopy
        /// </summary>
        /// <param name="context">Command context</param>
        /// <returns>Whether the specified command to execute or not</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private bool IsTappetAvailableForCopy(CommandContext2 context)
        {
            // Same rule as IsTappetAvailableForCut: exactly one selected track that holds at least
            // one tappet.
            IGraphAdapter graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();
            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
            int selectedTappetAdapterCount = graphAdapter.AllTrackAdapters.Count((track) => track.IsSelected);
            int selectedTrackNumberOfTappetCount = -1;
            if (selectedTappetAdapterCount == 1)
            {
                int selectedTrackId = graphAdapter.AllTrackAdapters.Where((track) => track.IsSelected).Select((track) => track.Id).FirstOrDefault();
                selectedTrackNumberOfTappetCount = modelFactory.GetTappets(selectedTrackId).Count;
            }

            return selectedTrackNumberOfTappetCount > 0;
        }

        /// <summary>
        /// Command handler for paste
        /// </summary>
        /// <param name="view">Current Reference value of IView</param>
        /// <param name="parameters">Input Parameter dictionary</param>
        /// <param name="sender">Sender of execution</param>
        /// <returns>Command Result</returns>
        [CommandAttribute("PasteGraphicalObject", CommandHandlerType.PerformAction, CommandType.Action)]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult PasteGraphicalObject(IView view, Dictionary<ParameterName, object> parameters, CommandContext sender)
        {
            // Replaces every tappet of the target track with the clipboard's tappets and applies
            // the clipboard's working direction and track mode. The track's prior direction, mode
            // and removed tappets go into the result for PasteGraphicalObjectUndo. With a State
            // sender, the tappets and settings that the undo reported are put back instead of
            // reading the clipboard.
            CommandResult commandResult = new CommandResult();
            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
            IGraphAdapter graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();
            INumberSet numberSet = (INumberSet)PresenterSession.NumberSet;
            List<ITappet> pastedTappets = new List<ITappet>();
            // With a State sender the track comes from the parameters; otherwise it is the first
            // selected track, and First throws if none is selected.
            int trackId = sender == CommandContext.State ? Convert.ToInt32(parameters[ParameterName.TrackId], CultureInfo.InvariantCulture) : graphAdapter.AllTrackAdapters.First((track) => track.IsSelected).Id;

            // Deselects all the tappets
            foreach (ComponentAdapter adapter in graphAdapter.GetGraphicalObjectAdapters<IComponentAdapter>())
            {
                adapter.IsSelected = SelectionState.False;
                adapter.SelectedControlPointIndex = -1;
            }

            // Gets the current track properties
            ITrack trackObject = modelFactory.GetTrack(trackId);
            // Direction and mode are captured before either branch changes the track, so they
            // describe the state before this paste.
            WorkingDirection2 direction = trackObject.WorkingDirection;
            TrackMode mode = trackObject.TrackMode;

            // On re-execution the stored tappets are restored, otherwise the clipboard data is pasted
            if (sender == CommandContext.State)
            {
                ReadOnlyCollection<ITappet> tappets = modelFactory.GetTappets(trackId);

                // Removes the tappets that are already present
                pastedTappets.AddRange(tappets.Where((tappet) => modelFactory.RemoveTappet(tappet.ComponentId)));
                // RemovedGraphicalObjects must be a List<ITappet>, which is the type
                // PasteGraphicalObjectUndo returns under that key.
                foreach (ITappet tappet in (List<ITappet>)parameters[ParameterName.RemovedGraphicalObjects])
                {
                    if (tappet != null)
                    {
                        modelFactory.AttachedTappetToTrack(trackId, tappet);
                        modelFactory.AddComponent(tappet);
                    }
                }

                // Direction and mode under these keys are the pasted ones that the undo returned,
                // so they are reapplied here.
                WorkingDirection2 workingDirection = (WorkingDirection2)parameters[ParameterName.WorkingDirection];
                TrackMode trackMode = (TrackMode)parameters[ParameterName.TrackMode];
                trackObject.WorkingDirection = workingDirection;
                trackObject.TrackMode = trackMode;
                commandResult.ExecutionState = ExecutionState.Started;
            }
            else
            {
                // Validates the clipboard data, checks whether we have the minimum required information to proceed.
                ClipboardData clipboardData = (ClipboardData)PresenterSession.GetService<IViewService>().ClipboardObject;
                // With no clipboard data or no tappet collection, nothing happens and the result
                // is not marked Started.
                if (clipboardData != null && clipboardData.TappetObjectCollection != null)
                {
                    // Validates the tappet count in clipboard, whether it meets the criteria.
                    if (clipboardData.TappetObjectCollection.Count > modelFactory.MaxAllowedTappets[trackId - 1])
                    {
                        // More clipboard tappets than the track allows stops the paste with an
                        // error message before the model is touched. This check uses the model
                        // factory's MaxAllowedTappets, indexed by trackId - 1.
                        commandResult.ExecutionState = ExecutionState.Unsuccessful;
                        PresenterSession.GetService<IDialogService>().ShowMessage(new OverridePaintHandler(graphAdapter.OverrideControlSuspendUpdate), view, Resource.ResourceString21, MessageType.Error);
                        return commandResult;
                    }

                    // Validates whether the measurement system matches the clipboard data
                    IMeasureSystemAdapter measurementSystemAdapter = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.Horizontal);
                    // The comparison is textual: both sides are invariant strings, so the
                    // clipboard's range and unit must match the current horizontal axis exactly as
                    // formatted.
                    if (clipboardData.XMeasurementSystem.RangeMax != measurementSystemAdapter.RangeMax.ToString(CultureInfo.InvariantCulture) || clipboardData.XMeasurementSystem.RangeMin != measurementSystemAdapter.RangeMin.ToString(CultureInfo.InvariantCulture) || clipboardData.XMeasurementSystem.Unit != measurementSystemAdapter.Unit)
                    {
                        commandResult.ExecutionState = ExecutionState.Unsuccessful;
                        PresenterSession.GetService<IDialogService>().ShowMessage(new OverridePaintHandler(graphAdapter.OverrideControlSuspendUpdate), view, Resource.ResourceString45, MessageType.Error);
                        return commandResult;
                    }

                    // Validates the curve version of the clipboard data.
                    bool invalidCurveVersion = false;
                    // The loop does not stop at the first unsupported curve version; any one of
                    // them marks the whole paste invalid. int.Parse throws FormatException if a
                    // stored mode is not numeric.
                    foreach (TappetClipboardObject tappetObject in clipboardData.TappetObjectCollection)
                    {
                        if ((tappetObject != null) && (!graphAdapter.IsCurveVersionSupported(int.Parse(tappetObject.TappetMode, CultureInfo.InvariantCulture), tappetObject.CurveVersion)))
                        {
                            invalidCurveVersion = true;
                        }
                    }

                    // Returns with error, if the clipboard data is not meeting the requirements.
                    if (invalidCurveVersion)
                    {
                        commandResult.ExecutionState = ExecutionState.Unsuccessful;
                        PresenterSession.GetService<IDialogService>().ShowMessage(new OverridePaintHandler(graphAdapter.OverrideControlSuspendUpdate), view, Resource.ResourceString34, MessageType.Error);
                        return commandResult;
                    }

                    // Get all the tappets and remove it
                    ReadOnlyCollection<ITappet> tappets = modelFactory.GetTappets(trackId);
                    // The existing tappets are removed only after every check has passed, so a
                    // refused paste leaves the track as it was.
                    pastedTappets.AddRange(tappets.Where((tappet) => modelFactory.RemoveTappet(tappet.ComponentId)));

                    // Do the tappet creation and its attachment to track
                    foreach (TappetClipboardObject tappetObject in clipboardData.TappetObjectCollection)
                    {
                        // Gets the tappet mode
                        int controlPointMode = Convert.ToInt32(tappetObject.TappetMode, CultureInfo.InvariantCulture);
                        // Positions are parsed with the invariant culture, matching how Cut and
                        // Copy wrote them. The stored TappetId is not read.
                        INumber xStartPosition = numberSet.CreateNumber(tappetObject.XStartPosition, CultureInfo.InvariantCulture);
                        INumber xEndPosition = numberSet.CreateNumber(tappetObject.XEndPosition, CultureInfo.InvariantCulture);
                        // A clipboard entry that CreateTappet cannot build is skipped without an
                        // error.
                        ITappet tappetElement = modelFactory.CreateTappet(controlPointMode, trackId, xStartPosition, xEndPosition, numberSet);
                        if (tappetElement != null)
                        {
                            modelFactory.AttachedTappetToTrack(trackId, tappetElement);
                            modelFactory.AddComponent(tappetElement);
                        }
                    }

                    // Sets the track properties
                    trackObject.WorkingDirection = WorkingDirectionConverter2.ToWorkingDirection(clipboardData.TrackClipboardObject.WorkingDirection);
                    // Track mode, like the working direction on the line before, is converted back
                    // from the clipboard string.
                    trackObject.TrackMode = TrackModeConverter2.ToTrackMode(clipboardData.TrackClipboardObject.TrackMode);
                    commandResult.ExecutionState = ExecutionState.Started;
                }
            }

            // Parameters are added only on success: the removed original tappets and the prior
            // direction and mode are what PasteGraphicalObjectUndo restores.
            if (commandResult.ExecutionState == ExecutionState.Started)
            {
                commandResult.ResultParameters.Add(ParameterName.TrackId, trackId);
                commandResult.ResultParameters.Add(ParameterName.AffectedTrackIds, new int[] { trackId });
                commandResult.ResultParameters.Add(ParameterName.RemovedGraphicalObjects, pastedTappets);
                commandResult.ResultParameters.Add(ParameterName.WorkingDirection, direction);
                commandResult.ResultParameters.Add(ParameterName.TrackMode, mode);
            }

            return commandResult;
        }

        /// <summary>
        /// Command handler for undoing paste
        /// </summary>
        /// <param name="view">Current Reference value of IView</param>
        /// <param name="parameters">Input Parameter dictionary</param>
        /// <param name="sender">Sender of execution</param>
        /// <returns>Command Result</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [CommandAttribute("PasteGraphicalObject", CommandHandlerType.Undo, CommandType.Action)]
        private ICommandResult PasteGraphicalObjectUndo(IView view, Dictionary<ParameterName, object> parameters, CommandContext sender)
        {
            // Reverses a paste: removes whatever tappets the track holds now and keeps them,
            // reattaches the tappets the paste removed, and restores the prior direction and mode.
            // Its result carries the pasted tappets and settings in the same keys, so a State
            // re-execution of PasteGraphicalObject brings the paste back.
            CommandResult commandResult = new CommandResult();
            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
            List<ITappet> pastedTappets = new List<ITappet>();
            List<ITappet> removedTappets = (List<ITappet>)parameters[ParameterName.RemovedGraphicalObjects];
            int trackId = Convert.ToInt32(parameters[ParameterName.TrackId], CultureInfo.InvariantCulture);
            WorkingDirection2 direction = (WorkingDirection2)parameters[ParameterName.WorkingDirection];
            TrackMode mode = (TrackMode)parameters[ParameterName.TrackMode];

            // Gets the tappets of the track
            ReadOnlyCollection<ITappet> tappets = modelFactory.GetTappets(trackId);

            // Removes the tappets that are currently present
            pastedTappets.AddRange(tappets.Where((tappet) => modelFactory.RemoveTappet(tappet.ComponentId)));

            // Re-adds the previously removed tappets
            foreach (ITappet tappet in removedTappets)
            {
                if (tappet != null)
                {
                    modelFactory.AttachedTappetToTrack(trackId, tappet);
                    modelFactory.AddComponent(tappet);
                }
            }

            // Gets the track and restores its working direction and mode
            ITrack trackObject = modelFactory.GetTrack(trackId);
            // The current, pasted settings are read before they are overwritten, so they can be
            // returned for re-execution.
            WorkingDirection2 workingDirection = trackObject.WorkingDirection;
            TrackMode trackMode = trackObject.TrackMode;
            trackObject.WorkingDirection = direction;
            trackObject.TrackMode = mode;
            commandResult.ExecutionState = ExecutionState.Started;
            commandResult.ResultParameters.Add(ParameterName.TrackId, trackId);
            commandResult.ResultParameters.Add(ParameterName.AffectedTrackIds, new int[] { trackId });
            commandResult.ResultParameters.Add(ParameterName.RemovedGraphicalObjects, pastedTappets);
            commandResult.ResultParameters.Add(ParameterName.WorkingDirection, workingDirection);
            commandResult.ResultParameters.Add(ParameterName.TrackMode, trackMode);
            return commandResult;
        }

        /// <summary>
        /// Command handler for IsTappetAvailableForPaste
        /// </summary>
        /// <param name="context">Command context</param>
        /// <returns>Whether the specified command to execute or not</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [CommandAttribute("PasteGraphicalObject", CommandHandlerType.CanPerformAction, CommandType.Action)]
        private bool IsTappetAvailableForPaste(CommandContext2 context)
        {
            // Enabled only when the clipboard holds tappet data and exactly one track is selected.
            IGraphAdapter graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();
            if (PresenterSession.GetService<IViewService>().IsClipboardContainsData(typeof(TappetClipboardObject)))
            {
                return graphAdapter.AllTrackAdapters.Count((track) => track.IsSelected) == 1;
            }

            return false;
        }

        /// <summary>
        /// Command handler for ClearXAxisZoom
        /// </summary>
        /// <param name="view">IView</param>
        /// <param name="parameters">Dictionary of ParameterName and parameter values</param>
        /// <param name="sender">Context of execution</param>
        /// <returns>CommandResult</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult ClearXAxisZoom(IView view, Dictionary<ParameterName, object> parameters, CommandContext sender)
        {
            // Sets the horizontal visible range to the given minimum and maximum, rounded to a
            // computed precision. The range actually in effect before the change is returned under
            // the same keys, so replaying the result restores it. No range change happens when the
            // precision is negative or the rounded bounds coincide, but the zoom flags are written
            // in every case.
            CommandResult commandResult = new CommandResult();
            // The as casts give null when a bound is not an INumber.
            INumber minValueBeforeClearingZoom = parameters[ParameterName.MinValueBeforeClearingZoom] as INumber;
            INumber maxValueBeforeClearingZoom = parameters[ParameterName.MaxValueBeforeClearingZoom] as INumber;
            // IsLastZoomOut must be a boxed bool for this unboxing cast.
            bool isLastZoomOut = (bool)parameters[ParameterName.IsLastZoomOut];
            GraphAdapter graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>() as GraphAdapter;
            // Only the first two of the four elements are filled; the last two stay null.
            INumber[] nonFormattedValues = new INumber[4];
            nonFormattedValues[0] = minValueBeforeClearingZoom;
            nonFormattedValues[1] = maxValueBeforeClearingZoom;
            // The precision is the computed value minus 4 and must be at least 0: a computed 6
            // rounds both bounds at precision 2.
            int precision = Utility.GetCalculatedPrecision(nonFormattedValues) - 4;
            if (precision >= 0)
            {
                minValueBeforeClearingZoom = MathHelper.RoundOfAbsoluteValue(minValueBeforeClearingZoom, precision);
                maxValueBeforeClearingZoom = MathHelper.RoundOfAbsoluteValue(maxValueBeforeClearingZoom, precision);
                // A range whose rounded bounds are equal is not applied.
                if (!minValueBeforeClearingZoom.IsEqualTo(maxValueBeforeClearingZoom))
                {
                    // The horizontal measure system is fetched through AppStateManager rather than
                    // through the graph adapter.
                    MeasureSystemObjectAdapter measurementSystem = AppStateManager.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.Horizontal) as MeasureSystemObjectAdapter;
                    // The actual range in effect is read before SetActualRange replaces it, so the
                    // result holds the values to return to.
                    commandResult.ResultParameters.Add(ParameterName.MinValueBeforeClearingZoom, measurementSystem.ActualRangeMin);
                    commandResult.ResultParameters.Add(ParameterName.MaxValueBeforeClearingZoom, measurementSystem.ActualRangeMax);
                    measurementSystem.SetActualRange(minValueBeforeClearingZoom, maxValueBeforeClearingZoom);
                    graphAdapter.IsZoomed = true;
                    commandResult.ExecutionState = ExecutionState.Started;
                }
            }

            // Zoom is disabled and the last-zoom-out flag is stored whether or not the range was
            // changed.
            graphAdapter.IsZoomEnabled = false;
            graphAdapter.IsLastZoomOut = isLastZoomOut;
            // ExtendSelection true and the IsLastZoomOut value are returned on every path.
            commandResult.ResultParameters.Add(ParameterName.ExtendSelection, true);
            commandResult.ResultParameters.Add(ParameterName.IsLastZoomOut, isLastZoomOut);
            return commandResult;
        }

        /// <summary>
        /// Command handler for ClearXAxisZoomCanExecute
        /// </summary>
        /// <param name="context">Command context</param>
        /// <returns>Whether command can execute or not</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private bool CanClearXAxisZoom(CommandContext2 context)
        {
            // Always enabled.
            return true;
        }

        /// <summary>
        /// Used for command handler ChangeTrackMode and its undo
        /// </summary>
        /// <param name="view">IView</param>
        /// <param name="parameters">Dictionary of ParameterName and parameter values</param>
        /// <param name="sender">Context of execution</param>
        /// <returns>CommandResult</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [CommandAttribute("ChangeTrackMode", CommandHandlerType.PerformAction, CommandType.State)]
        [CommandAttribute("ChangeTrackMode", CommandHandlerType.Undo, CommandType.State)]
        private ICommandResult ChangeTrackMode(IView view, Dictionary<ParameterName, object> parameters, CommandContext sender)
        {
            // Serves both perform and undo like ChangeTrackWorkingDirection: the current mode is
            // returned before the new one is set, so feeding the result back restores it. An
            // unknown track leaves the result without being marked Started.
            CommandResult commandResult = new CommandResult();
            TrackMode mode = (TrackMode)parameters[ParameterName.TrackMode];
            int trackId = Convert.ToInt32(parameters[ParameterName.TrackId], CultureInfo.InvariantCulture);
            ITrack track = AppStateManager.GetModel<IModelFactory>().GetTrack(trackId);
            if (track != null)
            {
                commandResult.ResultParameters.Add(ParameterName.TrackMode, track.TrackMode);
                commandResult.ResultParameters.Add(ParameterName.TrackId, track.Id);
                commandResult.ResultParameters.Add(ParameterName.AffectedTrackIds, new int[] { track.Id });
                track.TrackMode = mode;
                commandResult.ExecutionState = ExecutionState.Started;
            }

            return commandResult;
        }

        /// <summary>
        /// Used for command handler ChangeTrackMode
        /// </summary>
        /// <param name="context">Command context</param>
        /// <returns>Whether command can execute or not</returns>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [CommandAttribute("ChangeTrackMode", CommandHandlerType.CanPerformAction, CommandType.State)]
        private bool CanChangeTrackModeAction(CommandContext2 context)
        {
            // Always enabled.
            return true;
        }
    }
}
