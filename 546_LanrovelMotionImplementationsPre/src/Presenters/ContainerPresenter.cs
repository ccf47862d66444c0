/*
 * Handles editor commands by reading typed values from a parameter dictionary keyed by
 * ParameterName and passing them to the model factory, the graph adapter or a session service.
 * Handlers come in pairs: an Execute handler that returns a CommandResult marked Success, and a
 * CanExecute handler that returns true. The class keeps no state of its own. Each handler fetches
 * the model factory or graph adapter from AppStateManager on every call, and PresenterSession
 * supplies the command manager and services. The largest path is printing, which walks graph
 * objects in X order, builds curve and tappet rows, and hands them to the print dialog.
 */
#region Using Directives

using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.View;
using Lanrovel.Motion.Implementations.Presenter.Helpers;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using System.Collections.ObjectModel;

#endregion

namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    /// <summary>
    /// Members come from PresenterBase, for example PresenterSession, AppStateManager and the
    /// ExecuteIndirectCommand overload that takes a command object.
    /// </summary>
    public class ContainerPresenter : PresenterBase, IContainerPresenter, IPresenter
    {


        #region Methods - Commands executed from toolbar and menu Option
        /// <summary>

        /// Get the commands from Command dictionary in Command Manager
        /// </summary>
        /// <param name="commandName">command name</param>
        /// <returns>Generic Command defined in CommandInfo </returns>
        public IEnumerable<CommandContext2> GetGenericCommands(string commandName)
        {
            // Forwards to the command manager held by the session, so the result depends only on
            // what that manager has registered under commandName.
            return PresenterSession.GetManager<ICommandManager>().GetGenericCommands(commandName);
        }


        /// <summary>
        /// Looks up the command by name and view, then passes it to the overload that takes the
        /// command object. The "as" cast yields null when the looked-up object is not an ICommand,
        /// and that null is passed on unchanged.
        /// </summary>
        public ICommandResult ExecuteIndirectCommand(string commandName, string viewName,
                                                    Dictionary<ParameterName, object> parameters, bool storeInStack)
        {
            var command = PresenterSession.GetManager<ICommandManager>().GetCommand(commandName, viewName) as ICommand;
            return ExecuteIndirectCommand(command, parameters, storeInStack);
        }
 
        /// <summary>
        /// Registered for both Execute and RedoExecute, so a redo runs this same creation again
        /// with the same parameter dictionary rather than restoring a saved state.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "view")]
        [Command("CreateMeasureSystem", CommandHandlerType.Execute, CommandType.Direct)]
        [Command("CreateMeasureSystem", CommandHandlerType.RedoExecute, CommandType.Direct)]
        private ICommandResult OnCreateMeasureSystemCommandHandler(IView view, Dictionary<ParameterName, object> parameters, CommandContext executionMode)
        {
            var commandResult = new CommandResult();
            var modelFactory = AppStateManager.GetModel<IModelFactory>();

            // Each key must be present and hold exactly the cast type: a missing key throws
            // KeyNotFoundException and a wrong boxed type throws InvalidCastException before the
            // model is touched.
            var enableCustomMeasureSystem = (MeasureSystemType)parameters[ParameterName.CustomMeasureSystemChosen];
            var xMeasureUnit = (string)parameters[ParameterName.XMeasureUnit];
            var yMeasureUnit = (string)parameters[ParameterName.YMeasureUnit];
            var longRangeMethod = (TraverseType)parameters[ParameterName.LongRangeMethod];
            var origin = (INumber)parameters[ParameterName.Origin];
            var xStartRefValue = (INumber)parameters[ParameterName.XStartRefValue];
            var yStartRefValue = (INumber)parameters[ParameterName.YStartRefValue];
            var xRangeMax = (INumber)parameters[ParameterName.XRangeMax];
            var yRangeMax = (INumber)parameters[ParameterName.YRangeMax];
            var isSignificance = (bool)parameters[ParameterName.IsSignificance];

            // All ten values are passed in one call, so the measure system is created from a
            // complete set of settings. No partial update happens here.
            modelFactory.CreateMeasureSystem(enableCustomMeasureSystem, xMeasureUnit, yMeasureUnit, longRangeMethod, origin,
                xStartRefValue, yStartRefValue, xRangeMax, yRangeMax, isSignificance);

            commandResult.ExecutionState = ExecutionState.Success;
            return commandResult;
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "parameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [Command("CreateMeasureSystem", CommandHandlerType.CanExecute, CommandType.Direct)]
        private bool OnCreateMeasureSystemCanExecuteHandler(CommandContext2 command)
        {
            // Always allows CreateMeasureSystem, regardless of the command context.
            return true;
        }
        
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "executionMode")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "view")]
        private ICommandResult OnSetMaxAllowedSegmentsCommandHandler(IView view, Dictionary<ParameterName, object> parameters,
                                                                        CommandContext executionMode)
        {
            var commandResult = new CommandResult();
            var modelFactory = AppStateManager.GetModel<IModelFactory>();
            var graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();

            var maxAllowedSegments = (int)parameters[ParameterName.MaxAllowedSegments];
            var isSegmentBasedDrawing = (bool)parameters[ParameterName.IsSegmentBasedDrawing];

            // The model limit is set before the adapter switches mode. If either cast above fails,
            // neither value changes.
            modelFactory.MaxAllowedSegments = maxAllowedSegments;
            graphAdapter.SetSegmentBased(isSegmentBasedDrawing);

            commandResult.ExecutionState = ExecutionState.Success;
            return commandResult;

        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "parameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private bool OnSetMaxAllowedSegmentsCanExecuteHandler(CommandContext2 command)
        {
            // Always enabled.
            return true;
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "executionMode")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "view")]
        private ICommandResult SetNoOfTracksAndTappetsCommandHandler(IView view, Dictionary<ParameterName, object> parameters,
                                                                        CommandContext executionMode)
        {
            var commandResult = new CommandResult();
            var modelFactory = AppStateManager.GetModel<IModelFactory>();
           
            var noOfTracks = (int)parameters[ParameterName.NoOfTracks];
            var tappetTrackNames = (List<string>)parameters[ParameterName.TappetTrackNames];
            var maxAllowedTappets = (List<int>)parameters[ParameterName.MaxAllowedTappets];

            // The count, names and per-track tappet limits are all assigned first, and
            // InitializeTracks is called only after all three are in place.
            modelFactory.NoOfTracks = noOfTracks;
            modelFactory.TappetTrackNames = tappetTrackNames;
            modelFactory.MaxAllowedTappets = maxAllowedTappets;
            modelFactory.InitializeTracks();

            commandResult.ExecutionState = ExecutionState.Success;
            return commandResult;
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "parameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private bool SetNoOfTracksAndTappetsCanExecuteHandler(CommandContext2 command)
        {
            // Always enabled.
            return true;
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "parameters")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "executionMode")]
		private ICommandResult OnPrintHandler(IView view, Dictionary<ParameterName, object> parameters,
																	CommandContext executionMode)
		{
            var commandResult = new CommandResult();
            PrintData printData = new PrintData();

            var graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();

            //measurement systems information
            IMeasureSystemAdapter xMeasuringSystemAdapter = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.BottomMeasuringSystem);
            // The bottom measuring system is used as X and the left one as Y.
            IMeasureSystemAdapter yMeasuringSystemAdapter = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.LeftMeasuringSystem);
            printData.XMeasuringSystem = xMeasuringSystemAdapter;
            printData.YMeasuringSystem = yMeasuringSystemAdapter;

            //graphical objects information
            DataSourceKind printScope = (DataSourceKind)parameters[ParameterName.PrintScope];
            printData.CamTrackFileName = (string) parameters[ParameterName.CamTrackName];
            printData.TappetTrackFileNames = (List<string>)parameters[ParameterName.AssignedTappetTrackNames];

            ICamEditorView camView = (ICamEditorView) view;
            printData.GraphBitmaps = camView.GraphBitmaps;

            var tappetDataCollection = new List<TappetDataBase>();
            var curveDataCollection = new List<CurveDataBase>();
            NumberComparer segmentErrorMargin = new NumberComparer();

            // Objects are sorted by their X position using NumberComparer, so curve rows and
            // tappet rows are gathered from left to right.
            List<IComponentAdapter> graphicalObjects = graphAdapter.GetGraphicalObjectAdapters<IComponentAdapter>().OrderBy<IComponentAdapter, INumber>(o => o.Position.X, segmentErrorMargin).ToList();
            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();
            foreach (IComponentAdapter obj in graphicalObjects)
            {
                ITappetAdapter tappet = obj as ITappetAdapter;
                GraphicalObjectAdapter2 segment = obj as GraphicalObjectAdapter2;

                // Curve rows are built only when the scope is not CamTrackOnly. In that scope a
                // segment falls through to the tappet test and is recorded only if it is also an
                // ITappetAdapter.
                if (segment != null && printScope != DataSourceKind.CamTrackOnly)
                {
                    // Each unit is taken from the first segment that supplies a non-empty value.
                    // Later segments cannot overwrite it.
                    if (string.IsNullOrEmpty(printData.VelocityUnit))
                    {
                        printData.VelocityUnit = segment.GetVerticalScaleUnit((byte)(ModelTypeKeys.AxisY.Second));
                    }
                    if (string.IsNullOrEmpty(printData.AccelerationUnit))
                    {
                        printData.AccelerationUnit = segment.GetVerticalScaleUnit((byte)(ModelTypeKeys.AxisY.Acceleration));
                    }
                    if (string.IsNullOrEmpty(printData.JerkUnit))
                    {
                        printData.JerkUnit = segment.GetVerticalScaleUnit((byte)(ModelTypeKeys.AxisY.Jerk));
                    }

                    CurveData curveData = new CurveData();
                    Enum.GetName(typeof(CurveDrawMode), obj.ModelTypeKey);
                    curveData.CurveType = segment.ToString();
                    curveData.X0 = segment.Position.X;
                    curveData.Y0 = segment.Position.Y;
                    curveData.X1 = segment.EndPosition.X;
                    curveData.Y1 = segment.EndPosition.Y;

                    //Starting conditions.
                    ICoefficientAdapter tgtStart = obj as ICoefficientAdapter;
                    if (tgtStart != null)
                    {
                        curveData.V0 = tgtStart.VelocityStartCondition;
                    }
                    IControlPointsAdapter plyTmAdapter = obj as IControlPointsAdapter;
                    if (plyTmAdapter != null)
                    {
                        curveData.V1 = plyTmAdapter.VelocityEndCondition;
                    }
                    AccelerationStartAdapter grphObjInflValAdptr = obj as AccelerationStartAdapter;
                    if (grphObjInflValAdptr != null)
                    {
                        curveData.A0 = grphObjInflValAdptr.AccelerationStartCondition;
                    }
                    AccelerationEndAdapter accelAdpter = obj as AccelerationEndAdapter;
                    if (accelAdpter != null)
                    {
                        curveData.A1 = accelAdpter.AccelerationEndCondition;
                    }
                    IAspectRatioAdapter2 jrkAdapter = obj as IAspectRatioAdapter2;
                    if (jrkAdapter != null)
                    {
                        curveData.J0 = jrkAdapter.JerkStartCondition;
                    }
                    IJerkObjectAdapter jrkAdapter1 = obj as IJerkObjectAdapter;
                    if (jrkAdapter1 != null)
                    {
                        curveData.J1 = jrkAdapter1.JerkEndCondition;
                    }

                    // Reads positions 0, 1, 4 and 5 only, so either list must hold at least six
                    // entries. A null list leaves all four minimum or maximum fields unset.
                    ReadOnlyCollection<INumber> minimumYValues = segment.MinimumYValues;
                    if (minimumYValues != null)
                    {
                        curveData.YMin = minimumYValues[0];
                        curveData.VMin = minimumYValues[1];
                        curveData.AMin = minimumYValues[4];
                        curveData.JMin = minimumYValues[5];
                    }
                    ReadOnlyCollection<INumber> maximumYValues = segment.MaximumYValues;
                    if (maximumYValues != null)
                    {
                        curveData.YMax = maximumYValues[0];
                        curveData.VMax = maximumYValues[1];
                        curveData.AMax = maximumYValues[4];
                        curveData.JMax = maximumYValues[5];
                    }
                    curveDataCollection.Add(curveData);
                }
                else if (tappet != null)
                {
                    TappetData tappetData = new TappetData();
                    // Track details are filled only when a model factory is available. Otherwise
                    // the row carries only the positions and the length.
                    if (modelFactory != null)
                    {
                        // The track id is resolved once and then used for three GetTrack lookups
                        // on the same track.
                        int tappetTrackId = modelFactory.GetTrackIdOfTappet(tappet.ComponentId);
                        tappetData.TrackName = modelFactory.GetTrack(tappetTrackId).Name;
                        tappetData.WorkDirection = modelFactory.GetTrack(tappetTrackId).WorkingDirection;
                        tappetData.TrackMode = modelFactory.GetTrack(tappetTrackId).TrackMode;
                    }
                    tappetData.Left = tappet.Position.X;
                    tappetData.Right = tappet.EndPosition.X;
                    tappetData.Length = tappet.Length;
                    tappetDataCollection.Add(tappetData);
                }
            }
            // LINQ OrderBy is stable, so tappets on the same track keep the left-to-right order
            // from the earlier X sort. For example, tappets at X 10 on track B, X 20 on track A
            // and X 30 on track B give the rows A(20), B(10), B(30).
            printData.TappetDataCollection = new ReadOnlyCollection<TappetDataBase>(tappetDataCollection.OrderBy(o => o.TrackName).ToList());
            // The curve rows stay in the X order of the loop. This wrapper uses
            // curveDataCollection itself and not a copy.
            printData.CurveDataCollection = new ReadOnlyCollection<CurveDataBase>(curveDataCollection);

            // For CamTrackOnly the Y measuring system is removed from the print data after the
            // loop.
            if (printScope == DataSourceKind.CamTrackOnly)
            {
                printData.YMeasuringSystem = null;
            }
            // The dialog receives the graph adapter's OverrideControlSuspendUpdate value, the
            // invoking view and the assembled data.
            PresenterSession.GetService<IDialogService>().ShowPrintDialog(graphAdapter.OverrideControlSuspendUpdate, view, printData);

            // Because the curve wrapper uses curveDataCollection itself, this Clear also empties
            // printData.CurveDataCollection. The tappet wrapper uses the separate sorted list, so
            // clearing tappetDataCollection does not affect it.
            curveDataCollection.Clear();
            tappetDataCollection.Clear();

            commandResult.ExecutionState = ExecutionState.Success;
			return commandResult;
		}

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "parameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private bool OnPrintCanExecuteHandler(CommandContext2 command)
        {
            // Always enabled.
            return true;
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "view")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "parameters")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "executionMode")]
        private ICommandResult OnClearClipboardHandler(IView view, Dictionary<ParameterName, object> parameters,
                                                    CommandContext executionMode)
        {
            var commandResult = new CommandResult();
     
            // Ignores all of its arguments and asks the view service to drop any clipboard data.
            PresenterSession.GetService<IViewService>().ClearClipboardData();

            commandResult.ExecutionState = ExecutionState.Success;
            return commandResult;
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "parameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private bool OnClearClipboardCanExecuteHandler(CommandContext2 command)
        {
            // Always enabled.
            return true;
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "view")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "executionMode")]
        private ICommandResult UpdateMaxTappetLimitCommandHandler(IView view, Dictionary<ParameterName, object> parameters,
                                                        CommandContext executionMode)
        {
            var commandResult = new CommandResult();
            var modelFactory = AppStateManager.GetModel<IModelFactory>();

            var maximumAssignableTappets = (int)parameters[ParameterName.MaximumAssignableTappets];
            var list = new List<int>();
            list.Add(maximumAssignableTappets);
            modelFactory.MaxAllowedTappets = list;
            commandResult.ExecutionState = ExecutionState.Success;
            return commandResult;
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "parameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private bool UpdateMaxTappetLimitCanExecuteHandler(CommandContext2 command)
        {
            // Always enabled.
            return true;
        }

        
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "view")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "executionMode")]
        private ICommandResult UpdateMaxTappetLimitOfSpecifiedIndexCommandHandler(IView view, Dictionary<ParameterName, object> parameters,
                                                        CommandContext executionMode)
        {
            var commandResult = new CommandResult();
            var modelFactory = AppStateManager.GetModel<IModelFactory>();

            var maximumAssignableTappets = (int)parameters[ParameterName.MaximumAssignableTappets];
            var trackId = (int)parameters[ParameterName.TrackId];
            var list = new List<int>();
            // The list returned by the property is edited in place and then assigned back. trackId
            // must be between 0 and Count - 1, or the indexer throws ArgumentOutOfRangeException.
            // For example, [4, 6, 3] with trackId 1 and value 8 becomes [4, 8, 3].
            list = modelFactory.MaxAllowedTappets;
            list[trackId] = maximumAssignableTappets;

            modelFactory.MaxAllowedTappets = list;
            commandResult.ExecutionState = ExecutionState.Success;
            return commandResult;
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "parameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private bool UpdateMaxTappetLimitOfSpecifiedIndexCanExecuteHandler(CommandContext2 command)
        {
            // Always enabled.
            return true;
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "parameters")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "executionMode")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "view")]
        private ICommandResult OnRemoveTrackCommandHandler(IView view, Dictionary<ParameterName, object> parameters,
                                                                        CommandContext executionMode)
        {
            CommandResult commandResult = new CommandResult();

            IModelFactory modelFactory = AppStateManager.GetModel<IModelFactory>();

            int trackId = (int)parameters[ParameterName.RemoveTrackId];
       
            modelFactory.RemoveTracks(trackId);
            commandResult.ExecutionState = ExecutionState.Success;
            return commandResult;
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "parameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private bool OnRemoveTrackCanExecuteHandler(CommandContext2 command)
        {
            // Always enabled.
            return true;
        }
        #endregion
    }
}
