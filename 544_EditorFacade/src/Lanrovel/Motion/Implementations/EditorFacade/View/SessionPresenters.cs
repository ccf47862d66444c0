using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.EditorFacade.Logging;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using DataModel = Lanrovel.Motion.Contracts.View.DataModel;
using PointDistribution = Lanrovel.Motion.Contracts.View.PointDistribution;
using TrackType = Lanrovel.Motion.Contracts.View.TrackType;

namespace Lanrovel.Motion.Implementations.EditorFacade.View
{
    /// <summary>
    /// A command of the session's presenters: runs its handler on the session's model and reports
    /// how it ended. A handler that throws (a parameter missing or of another type) ends as Failed,
    /// with the reason as the result's message.
    /// </summary>
    internal sealed class SessionCommand : IUndoableCommand
    {
        private readonly Func<IView, Dictionary<ParameterName, object>, bool> handler;
        private readonly IPresenterSession session;

        internal SessionCommand(string name, Func<IView, Dictionary<ParameterName, object>, bool> handler, IPresenterSession session)
        {
            Name = name;
            this.handler = handler;
            this.session = session;
        }

        public string Name { get; }

        public CommandType CommandType => CommandType.Specific;

        /// <summary>
        /// The session's commands carry no precondition.
        /// </summary>
        public bool CanExecute => true;

        public bool IsUndoRedoCompliant { get; set; }

        public event EventHandler CanExecuteChanged;

        public event EventHandler<ExecutionCommencementEventArgs> ExecutionStarted;

        public event EventHandler<ExecutionCompletionEventArgs> ExecutionCompleted;

        public ICommandResult Execute(IView view, Dictionary<ParameterName, object> parameters, bool isReexecution)
        {
            var handlerType = isReexecution ? CommandHandlerType.ReexecutionHandler : CommandHandlerType.ExecuteHandler;
            ExecutionStarted?.Invoke(this, new ExecutionCommencementEventArgs { Command = this, HandlerType = handlerType });
            var result = new CommandResult();
            try
            {
                result.ExecutionState = handler(view, parameters) ? ExecutionStatus.Succeeded : ExecutionStatus.Failed;
            }
            catch (Exception exception) when (exception is KeyNotFoundException || exception is InvalidCastException || exception is NullReferenceException)
            {
                result.ExecutionState = ExecutionStatus.Failed;
                result.Message = Name + ": " + exception.Message;
                session.Logger?.LogException(LogLevel.Error, Name + " failed.", exception);
            }

            ExecutionCompleted?.Invoke(this, new ExecutionCompletionEventArgs { Command = this, HandlerType = handlerType, CommandResult = result });
            return result;
        }
    }

    /// <summary>
    /// The result of one command run.
    /// </summary>
    internal sealed class CommandResult : ICommandResult
    {
        public string Message { get; set; } = string.Empty;

        public ExecutionStatus ExecutionState { get; set; }

        public PatternKind ExecutionPattern => PatternKind.Synchronous;

        public bool IsOutOfLimits => false;

        public Dictionary<ParameterName, object> ResultParameters { get; } = new Dictionary<ParameterName, object>();
    }

    /// <summary>
    /// What the session's presenters share: each view that initializes a presenter's commands gets
    /// its own command of each name, found again by the command's and the view's name.
    /// </summary>
    internal abstract class SessionPresenterBase : IPresenter
    {
        private readonly Dictionary<string, Dictionary<string, SessionCommand>> commandsByView = new Dictionary<string, Dictionary<string, SessionCommand>>();
        private readonly Dictionary<IPresenterCommand, IView> viewsByCommand = new Dictionary<IPresenterCommand, IView>();

        protected SessionPresenterBase(CamTrackModel model)
        {
            Model = model;
        }

        protected CamTrackModel Model { get; }

        protected IPresenterSession Session { get; private set; }

        public event EventHandler<CommandCollectionChangedEventArgs> CommandAdded;

        /// <summary>
        /// The presenter's command handlers by command name.
        /// </summary>
        protected abstract IEnumerable<KeyValuePair<string, Func<IView, Dictionary<ParameterName, object>, bool>>> Handlers { get; }

        public void Initialize(IPresenterSession presenterSession)
        {
            Session = presenterSession;
        }

        /// <summary>
        /// Registers the presenter's commands for the view; a view that registers again gets new
        /// commands in place of its old ones.
        /// </summary>
        public void InitializeCommands(IView view)
        {
            var commands = new Dictionary<string, SessionCommand>();
            foreach (var handler in Handlers)
            {
                var command = new SessionCommand(handler.Key, handler.Value, Session);
                commands[handler.Key] = command;
                viewsByCommand[command] = view;
            }

            Dictionary<string, SessionCommand> previous;
            if (commandsByView.TryGetValue(view.ViewName, out previous))
            {
                foreach (var command in previous.Values)
                {
                    viewsByCommand.Remove(command);
                }
            }

            commandsByView[view.ViewName] = commands;
            foreach (var command in commands.Values)
            {
                CommandAdded?.Invoke(this, new CommandCollectionChangedEventArgs { Command = command });
            }
        }

        /// <summary>
        /// The session holds no graph adapters: its model is shown by no graph here.
        /// </summary>
        public T GetAdapter<T>() where T : IAdapterBase
        {
            return default(T);
        }

        public IView GetRelatedView(IPresenterCommand command)
        {
            IView view;
            return command != null && viewsByCommand.TryGetValue(command, out view) ? view : null;
        }

        public IUndoableCommand GetCommand(string commandName, string viewName)
        {
            Dictionary<string, SessionCommand> commands;
            SessionCommand command;
            return viewName != null && commandsByView.TryGetValue(viewName, out commands) && commands.TryGetValue(commandName, out command) ? command : null;
        }

        public IPresenterCommand GetIndirectCommand(string commandName, string viewName)
        {
            return GetCommand(commandName, viewName);
        }

        public IEnumerable<IPresenterCommand> GetGenericCommands(string commandName)
        {
            return commandsByView.Values.Where(c => c.ContainsKey(commandName)).Select(c => (IPresenterCommand)c[commandName]).ToList();
        }

        /// <summary>
        /// Runs the command for the view it was registered with. The session keeps no undo stack,
        /// so storeInStack changes nothing.
        /// </summary>
        public ICommandResult ExecuteIndirectCommand(IPresenterCommand command, Dictionary<ParameterName, object> parameters, bool storeInStack)
        {
            return ((IUndoableCommand)command).Execute(GetRelatedView(command), parameters, false);
        }

        public ICommandResult ExecuteIndirectCommand(string commandName, string viewName, Dictionary<ParameterName, object> parameters, bool storeInStack)
        {
            return ExecuteIndirectCommand(GetCommand(commandName, viewName), parameters, storeInStack);
        }

        /// <summary>
        /// The session's commands can always run, so no command's state changes.
        /// </summary>
        public void ValidateCommands()
        {
        }

        protected INumberSet NumberSet => (INumberSet)Session.NumberSet;
    }

    /// <summary>
    /// The container presenter: the editor's measure systems and its segment, track and tappet
    /// limits.
    /// </summary>
    internal sealed class ContainerPresenter : SessionPresenterBase, IContainerPresenter
    {
        internal ContainerPresenter(CamTrackModel model) : base(model)
        {
        }

        protected override IEnumerable<KeyValuePair<string, Func<IView, Dictionary<ParameterName, object>, bool>>> Handlers
        {
            get
            {
                yield return Handler("CreateMeasureSystem", OnCreateMeasureSystem);
                yield return Handler("SetMaxAllowedSegments", OnSetMaxAllowedSegments);
                yield return Handler("UpdateMaxTappetLimit", OnUpdateMaxTappetLimit);
                yield return Handler("SetNoOfTracksAndTappets", OnSetNoOfTracksAndTappets);
            }
        }

        internal static KeyValuePair<string, Func<IView, Dictionary<ParameterName, object>, bool>> Handler(string name, Func<IView, Dictionary<ParameterName, object>, bool> handler)
        {
            return new KeyValuePair<string, Func<IView, Dictionary<ParameterName, object>, bool>>(name, handler);
        }

        /// <summary>
        /// The master's axis is the model's Primary measure system, the slave's the Secondary one;
        /// an axis of another name is refused. A to-and-fro traverse runs both ways, any other
        /// forward.
        /// </summary>
        private bool OnCreateMeasureSystem(IView view, Dictionary<ParameterName, object> parameters)
        {
            MeasureSystemKind kind;
            switch ((string)parameters[ParameterName.XMeasurementType])
            {
                case "Master":
                    kind = MeasureSystemKind.Primary;
                    break;
                case "Slave":
                    kind = MeasureSystemKind.Secondary;
                    break;
                default:
                    return false;
            }

            var traverse = (TraverseMode)parameters[ParameterName.XTraverseType];
            Model.CreateMeasureSystem(kind, (string)parameters[ParameterName.XMeasurementType],
                traverse == TraverseMode.LeftRight || traverse == TraverseMode.UpDown ? TraverseDirection.Bidirectional : TraverseDirection.Forward,
                (string)parameters[ParameterName.XUnit], (INumber)parameters[ParameterName.XRangeMin], (INumber)parameters[ParameterName.XRangeMax],
                (INumber)parameters[ParameterName.XReferenceVelocity]);
            return true;
        }

        private bool OnSetMaxAllowedSegments(IView view, Dictionary<ParameterName, object> parameters)
        {
            Model.MaxAllowedSegments = (int)parameters[ParameterName.MaximumAllowedSegment];
            object segmentBased;
            if (parameters.TryGetValue(ParameterName.IsSegmentBased, out segmentBased))
            {
                Model.IsSegmentBased = (bool)segmentBased;
            }

            return true;
        }

        /// <summary>
        /// One limit for the tappets of every track.
        /// </summary>
        private bool OnUpdateMaxTappetLimit(IView view, Dictionary<ParameterName, object> parameters)
        {
            Model.MaxAllowedTappets = Enumerable.Repeat((int)parameters[ParameterName.MaxTappets], System.Math.Max(Model.NoOfTracks, 1)).ToList();
            return true;
        }

        private bool OnSetNoOfTracksAndTappets(IView view, Dictionary<ParameterName, object> parameters)
        {
            Model.NoOfTracks = (int)parameters[ParameterName.SetNoOftracksAndTappets];
            Model.TappetTrackNames = (List<string>)parameters[ParameterName.TrackNames];
            Model.MaxAllowedTappets = (List<int>)parameters[ParameterName.MaxTappets];
            return true;
        }
    }

    /// <summary>
    /// The toolbar presenter: loading the track from the PLC's data, the editor's settings and
    /// saving the track file.
    /// </summary>
    internal sealed class ToolBarPresenter : SessionPresenterBase, IToolBarPresenter
    {
        internal ToolBarPresenter(CamTrackModel model) : base(model)
        {
        }

        protected override IEnumerable<KeyValuePair<string, Func<IView, Dictionary<ParameterName, object>, bool>>> Handlers
        {
            get
            {
                yield return ContainerPresenter.Handler("LoadPLCData", OnLoadPlcData);
                yield return ContainerPresenter.Handler("ModifySettings", OnModifySettings);
                yield return ContainerPresenter.Handler("SaveCurveTrackFile", OnSaveCurveTrackFile);
            }
        }

        /// <summary>
        /// A curve track loads from its storage; a tappet track from each of its storages in turn,
        /// stopping at the first whose file is refused.
        /// </summary>
        private bool OnLoadPlcData(IView view, Dictionary<ParameterName, object> parameters)
        {
            if ((TrackType)parameters[ParameterName.TrackType] == TrackType.TappetTrack)
            {
                return ((List<IDataStorageHandler>)parameters[ParameterName.DataStorageHandlerList]).All(storage => Model.Load(storage.Load()));
            }

            return Model.Load(((IDataStorageHandler)parameters[ParameterName.DataStorageCollectionHandler]).Load());
        }

        /// <summary>
        /// Applies the settings given: the master's range and unit to the Primary measure system, the
        /// slave's to the Secondary one (an axis not yet created takes none), the reference velocity,
        /// data model, point distribution, amount of points and the track names.
        /// </summary>
        private bool OnModifySettings(IView view, Dictionary<ParameterName, object> parameters)
        {
            var settings = (Dictionary<SettingsIdentifier, object>)parameters[ParameterName.SettingsParameter];
            var master = Model.GetAppliedMeasureSystem(MeasureSystemKind.Primary);
            var slave = Model.GetAppliedMeasureSystem(MeasureSystemKind.Secondary);
            foreach (var setting in settings)
            {
                switch (setting.Key)
                {
                    case SettingsIdentifier.XRangeMin:
                        if (master != null) master.RangeMin = NumberSet.CreateNumber(Convert.ToDouble(setting.Value));
                        break;
                    case SettingsIdentifier.XRangeMax:
                        if (master != null) master.RangeMax = NumberSet.CreateNumber(Convert.ToDouble(setting.Value));
                        break;
                    case SettingsIdentifier.YRangeMin:
                        if (slave != null) slave.RangeMin = NumberSet.CreateNumber(Convert.ToDouble(setting.Value));
                        break;
                    case SettingsIdentifier.YRageMax:
                        if (slave != null) slave.RangeMax = NumberSet.CreateNumber(Convert.ToDouble(setting.Value));
                        break;
                    case SettingsIdentifier.XUnit:
                        if (master != null) master.Unit = (string)setting.Value;
                        break;
                    case SettingsIdentifier.YUnit:
                        if (slave != null) slave.Unit = (string)setting.Value;
                        break;
                    case SettingsIdentifier.DefaultVelocity:
                        Model.ReferenceVelocity = Convert.ToDouble(setting.Value);
                        break;
                    case SettingsIdentifier.DataModel:
                        Model.DataModel = (DataModel)setting.Value;
                        break;
                    case SettingsIdentifier.PointDistribution:
                        Model.PointDistribution = (int)(PointDistribution)setting.Value;
                        break;
                    case SettingsIdentifier.MinSegmentsRequierd:
                    case SettingsIdentifier.AmountOfPoints:
                        Model.AmountOfPoints = (int)setting.Value;
                        break;
                    case SettingsIdentifier.NoOfTracks:
                    case SettingsIdentifier.TappetTrackNames:
                        Model.TappetTrackNames = (List<string>)setting.Value;
                        break;
                    case SettingsIdentifier.CamTrackName:
                        Model.CamTrackName = (string)setting.Value;
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the track file to the storage with its time code.
        /// </summary>
        private bool OnSaveCurveTrackFile(IView view, Dictionary<ParameterName, object> parameters)
        {
            var content = Model.ToTrackFile();
            ((IDataStorageHandler)parameters[ParameterName.DataStorageHandler]).Save(content, (int)Model.TimeCode);
            return true;
        }
    }
}
