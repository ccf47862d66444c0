namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
 using System;
 using System.Collections.Generic;
 using System.Diagnostics.CodeAnalysis;
 using System.Linq;
 using Lanrovel.Motion.Contracts.EditorFacade;
 using Lanrovel.Motion.Contracts.Model;
 using Lanrovel.Motion.Contracts.Presenter;
 using Lanrovel.Motion.Contracts.Presenter.Adapters;
 using Lanrovel.Motion.Contracts.View;
 using Lanrovel.Motion.Implementations.Presenter.Adapters;
 using Resources;

 public class PresenterBase : IPresenter
 {
  #region Fields
  private ApplicationStateManager appStateManager;

  /// <summary>
  ///  Flag which indicates whether the presenter is already initialized
  /// </summary>
  private bool isInitialized;

  /// <summary>
  /// Presenter session object passed to this presenter which allows for access to other presenter and services
  /// </summary>
  private IPresenterSession presenterSession;

  /// <summary>
  /// Keeps data for the newly added command
  /// </summary>
  private EventHandler<CommandCollectionChangedEventArgs> commandAdded;
  #endregion

  #region Public Properties

  /// <summary>
  /// Gets the Presenter Session object associated with this Presenter
  /// </summary>
  /// <value> The presenter session.</value>
  public IPresenterSession PresenterSession
  {
   get { return this.presenterSession; }
  }

  #endregion

  #region Protected Properties

  /// <summary>
  /// Gets the application state manager
  /// </summary>
  /// <value> The application state manager.</value>
  protected ApplicationStateManager AppStateManager
  {
   get { return this.appStateManager; }
  }

  #endregion

  #region Public Methods
  /// <summary>
  /// Initializes the presenter to allow it to interact with the rest of the framework.
  /// </summary>
  /// <param name="presenterSession"> The presenter session.</param>
  public virtual void Initialize(IPresenterSession presenterSession)
  {
   // A second call does nothing, so the model and command manager handlers are attached only once
   // and events are not raised twice.
   if (this.isInitialized)
   {
    return;
   }

   this.presenterSession = presenterSession;
   // The manager is cast to the concrete type; if the session returns another implementation this
   // gives null and the next line throws.
   this.appStateManager = this.presenterSession.GetManager<IApplicationStateManager>() as ApplicationStateManager;

   IModelFactory modelFactory = this.appStateManager.GetModel<IModelFactory>();
   modelFactory.ContinuityBroken += this.BroadcastDiscontinuity;

   this.presenterSession.GetManager<ICommandManager>().CommandCollectionChanged
                                 += this.BroadcastCommandCollectionChanged;
   this.isInitialized = true;
  }

  /// <summary>
  /// Adds or clears the warning message for a discontinuity reported by the model factory.
  /// </summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e">The <see cref="ContinuityBrokenEventArgs"/> instance containing the event data.</param>
  private void BroadcastDiscontinuity(object sender, ContinuityBrokenEventArgs e)
  {
   // The warning key is built from the segment kind and the segment index, so the clear request
   // below must build the same text to remove the matching warning.
   if (!e.IsCleared)
   {
    this.presenterSession.GetService<IWarningNotificationService>()
             .AddWarningMessage(
              e.DiscontinuityType == DiscontinuityType.DiscontinuityInPositionOfSpline ?
              Constants.DiscontinuityInSplineSegment + e.Index.ToString() :
              Constants.DiscontinuityInPolynomialSegment + e.Index.ToString(),
              Resource.ResourceString10,
              false);
   }
   else
   {
    this.presenterSession.GetService<IWarningNotificationService>()
             .RequestClearMessage(
              e.DiscontinuityType == DiscontinuityType.DiscontinuityInPositionOfSpline ?
              Constants.DiscontinuityInSplineSegment + e.Index.ToString() :
              Constants.DiscontinuityInPolynomialSegment + e.Index.ToString());
   }
  }

  /// <summary>
  /// Initializes the presenter commands. This should be called by the view after the view has been intialized. This allows the views
  /// to get attached to the commands.
  /// </summary>
  /// <param name="view">The view.</param>
  public virtual void InitializeCommands(IView view)
  {
   // The list is built before the loop, so every command is wired to both execution handlers and
   // then registered for the given view; calling this twice would wire the handlers twice.
   foreach (ICommand command in Utility.CreateCommandsFromInstance(this, this.presenterSession).ToList())
   {
    command.ExecutionStarted += this.OnCommandExecutionStarted;
    command.ExecutionCompleted += this.OnCommandExecutionCompleted;
    this.presenterSession.GetManager<ICommandManager>().RegisterCommand(command, view);
   }
  }

  /// <summary>
  /// Gets the adapter from the application state manager
  /// </summary>
  /// <typeparam name="T">The type of adapter interface</typeparam>
  /// <returns>An instance of the requested adapter</returns>
  public T GetAdapter<T>() where T : IAdapter
  {
   ApplicationStateManager manager = this.presenterSession.GetManager<ApplicationStateManager>();
   return manager.GetAdapter<T>();
  }

  /// <summary>
  /// Gets the command with the specified name
  /// </summary>
  /// <param name="commandName">Name of the command</param>
  /// <param name="viewName">View name in case a view specific command is required</param>
  /// <returns>
  /// The model command object
  /// </returns>
  public ICommand GetCommand(string commandName, string viewName)
  {
   return this.presenterSession.GetManager<ICommandManager>().GetCommand(commandName, viewName) as ICommand;
  }

  /// <summary>
  /// Gets the command with the specified name
  /// </summary>
  /// <param name="commandName">Name of the command</param>
  /// <param name="viewName">View name in case a view specific command is required</param>
  /// <returns>
  /// The model command object
  /// </returns>
  public CommandContext2 GetIndirectCommand(string commandName, string viewName)
  {
   return this.presenterSession.GetManager<ICommandManager>().GetCommand(commandName, viewName);
  }

  /// <summary>
  /// Gets the related view.
  /// </summary>
  /// <param name="command">The command.</param>
  public IView GetRelatedView(CommandContext2 command)
  {
   return this.presenterSession.GetManager<CommandManager>().GetRelatedView(command);
  }

  /// <summary>
  /// Executes the specified indirect command
  /// </summary>
  /// <param name="command">The indirect command.</param>
  /// <param name="parameters">The parameters.</param>
  /// <param name="storeInStack">if set to <c>true</c> [store in stack].</param>
  public ICommandResult ExecuteIndirectCommand(CommandContext2 command, Dictionary<ParameterName, object> parameters, bool storeInStack)
  {
   IView view = this.presenterSession.GetManager<CommandManager>().GetRelatedView(command);
   return (command as ICommand).Execute(view, parameters, storeInStack);
  }

  /// <summary>
  /// Validates the commands. Commonly used to inform observers of any state changes
  /// </summary>
  public void ValidateCommands()
  {
   this.presenterSession.GetManager<IApplicationStateManager>().ForceValidation();
  }

  /// <summary>
  /// Occurs when [command added].
  /// </summary>
  public event EventHandler<CommandCollectionChangedEventArgs> CommandAdded
  {
   add
   {
    // Make an interlocked call for thread safety. This allows for multiple observers to subscribe to controllers
    EventHandler<CommandCollectionChangedEventArgs> previousHandler;
    EventHandler<CommandCollectionChangedEventArgs> desiredHandler;
    // Retries the combine until no other thread has replaced the delegate between the read and the
    // swap, so concurrent subscribers are not lost.
    do
    {
     previousHandler = this.commandAdded;
     desiredHandler = (EventHandler<CommandCollectionChangedEventArgs>)Delegate.Combine(previousHandler, value);
    }
    while (!object.ReferenceEquals(System.Threading.Interlocked.CompareExchange(ref this.commandAdded, desiredHandler, previousHandler), previousHandler));
   }

   remove
   {
    // Make an interlocked call for thread safety. This allows for multiple observers to subscribe to controllers
    EventHandler<CommandCollectionChangedEventArgs> previousHandler;
    EventHandler<CommandCollectionChangedEventArgs> desiredHandler;

    // Same compare and swap loop as in add; removing a handler that was never added leaves the
    // delegate unchanged.
    do
    {
     previousHandler = this.commandAdded;
     desiredHandler = (EventHandler<CommandCollectionChangedEventArgs>)Delegate.Remove(previousHandler, value);
    }
    while (!object.ReferenceEquals(System.Threading.Interlocked.CompareExchange(ref this.commandAdded, desiredHandler, previousHandler), previousHandler));
   }
  }

  /// <summary>
  /// Raises when command collection changes.
  /// </summary>
  private void BroadcastCommandCollectionChanged(object sender, CommandCollectionChangedEventArgs e)
  {
   // With no subscriber, collection changes from the command manager are dropped.
   if (this.commandAdded != null)
   {
    this.commandAdded(sender, e);
   }
  }

  /// <summary>
  /// Called when [command execution started].
  /// </summary>
  /// <param name="sender">The sender.</param>
  /// <param name="args">The <see cref="ExecutionCommencementEventArgs"/> instance containing the event data.</param>
  private void OnCommandExecutionStarted(object sender, ExecutionCommencementEventArgs args)
  {
   CommandContext2 command = args.Command;
   CommandHandlerType type = args.HandlerType;
   string lastExecutedCommand = command.Name;

   GraphAdapter adapter = (GraphAdapter)this.appStateManager.GetAdapter<IGraphAdapter>();
   IView view = this.presenterSession.GetManager<CommandManager>().GetRelatedView(command);

   // The started event goes out first, then updates are suspended and the suspension state is
   // reset, so listeners react before the graph stops redrawing.
   adapter.PerformCommandExecutionStartedEvent();
   adapter.SuspendControlUpdate(view, command, false);
   adapter.ResetUpdateControlSuspensionState();
   // Selections are cleared and the last command is recorded only for Execute and Undo runs; other
   // handler types only suspend graph updates.
   if (type == CommandHandlerType.Execute || type == CommandHandlerType.Undo)
   {
    foreach (ComponentAdapter control in adapter.GetGraphicalObjectAdapters<IComponentAdapter>())
    {
     if (control.IsSelected.HasFlagSet(SelectionState.CurvePartArea) || control.IsSelected.HasFlagSet(SelectionState.ControlPoint) || control.IsSelected.HasFlagSet(SelectionState.AreaPoint) || control.IsSelected.HasFlagSet(SelectionState.CurveArea))
     {
      // Clears all four point and area selection flags together, so no control keeps a stale point
      // selection into a command that changes the curve; other flag bits are left as they were.
      control.IsSelected = control.IsSelected.ResetFlag(SelectionState.ControlPoint | SelectionState.CurvePartArea | SelectionState.AreaPoint | SelectionState.CurveArea);
      // -1 marks that no control point is selected; it is set only together with the cleared
      // flags, so the index and flags always agree.
      control.SelectedControlPointIndex = -1;
     }
    }

    // Polynomial segment adapters carry only the control point flag here, so only that flag and
    // its index are reset.
    foreach (TappetConnectionAdapter control in adapter.GetGraphicalObjectAdapters<IPolynomialSegmentComponentAdapter>())
    {
     if (control.IsSelected.HasFlagSet(SelectionState.ControlPoint))
     {
      control.IsSelected = control.IsSelected.ResetFlag(SelectionState.ControlPoint);
      control.SelectedControlPointIndex = -1;
     }
    }

    if (type == CommandHandlerType.Execute)
    {
     lastExecutedCommand += Constants.PerformedCommandSuffix;
    }

    if (type == CommandHandlerType.Undo)
    {
     lastExecutedCommand += Constants.RolledBackCommandSuffix;
    }

    // The recorded name is the command name plus a suffix for a performed or rolled back run, e.g.
    // the name followed by the performed suffix after an Execute.
    adapter.LastExecutedCommand = lastExecutedCommand;
   }
  }

  /// <summary>
  /// Called when [command execution completed].
  /// </summary>
  /// <param name="sender">The sender.</param>
  /// <param name="eventArgs">The <see cref="ExecutionCompletionEventArgs"/> instance containing the event data.</param>
  private void OnCommandExecutionCompleted(object sender, ExecutionCompletionEventArgs eventArgs)
  {
   CommandContext2 command = eventArgs.Command;
   GraphAdapter adapter = (GraphAdapter)this.appStateManager.GetAdapter<IGraphAdapter>();
   IView view = this.presenterSession.GetManager<CommandManager>().GetRelatedView(command);

   // The completed event is raised before updates resume, so the controls suspended during the
   // command are redrawn once, after listeners have seen the result.
   adapter.PerformCommandExecutionCompletedEvent(eventArgs);

   adapter.ResumeControlUpdate(view, command, false);

   // Applies the updates held back since the started handler; without it, changes made during the
   // command would stay hidden until the next redraw.
   adapter.UpdateSuspendedControls();
  }
  #endregion

  #region Protected Methods

  /// <summary>
  /// Called when [set model type key command handler].
  /// </summary>
  /// <param name="view">The view.</param>
  /// <param name="parameters">The parameters.</param>
  /// <param name="executionMode">The execution mode.</param>
  [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "This method does not need a view object to operate on hence it is completely valid without it")]
  protected ICommandResult OnSetModelTypeKeyCommandHandler(IView view, Dictionary<ParameterName, object> parameters, CommandContext executionMode)
  {
   CommandResult result = new CommandResult();
   CurveDrawMode mode = (CurveDrawMode)parameters[ParameterName.ModelTypeKey];
   GraphAdapter adapter = this.GetAdapter<IGraphAdapter>() as GraphAdapter;
   int previousModelTypeKey = adapter.ModelTypeKey;

   // On a forward run zoom is turned off and the fact is returned, so the reverse run can turn it
   // back on from the parameters.
   if (executionMode == CommandContext.Do || executionMode == CommandContext.Execute)
   {
    if (adapter.IsZoomEnabled)
    {
     adapter.IsZoomEnabled = false;
     result.ResultParameters.Add(ParameterName.IsZoomEnabled, true);
    }
   }
   else
   {
    // Zoom is restored only when the forward run switched it off and passed that back.
    if (parameters.ContainsKey(ParameterName.IsZoomEnabled))
    {
     adapter.IsZoomEnabled = (bool)parameters[ParameterName.IsZoomEnabled];
    }
   }

   // The mode is stored as its integer value; on the reverse run the parameter carries that value
   // back.
   adapter.ModelTypeKey = (int)mode;

   // The previous key is returned so the command can be reversed by setting it again.
   result.ResultParameters.Add(ParameterName.ModelTypeKey, previousModelTypeKey);
   result.ExecutionState = ExecutionState.Completed;

   return result;
  }

  /// <summary>
  /// Validation state for the set model type key command
  /// </summary>
  /// <param name="command">Command that needs to be executed</param>
  /// <returns>
  /// The returned result if the command we can execute else false.
  /// </returns>
  [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "This method does not need a view object to operate on hence it is completely valid without it"), SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "The method can never be made static since it it a handler")]
  [Command("SetModelTypeKey", CommandHandlerType.Do, CommandType.Configuration)]
  protected bool OnSetModelTypeKeyCanExecuteHandler(CommandContext2 command)
  {
   return true;
  }

  /// <summary>
  /// Called when [set active view command handler].
  /// </summary>
  /// <param name="view">The view.</param>
  /// <param name="parameters">The parameters.</param>
  /// <param name="executionMode">The execution mode.</param>
  /// <returns>
  /// The command parameter after successful execution
  /// </returns>
  [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "This method does not need a view object to operate on hence it is completely valid without it")]
  protected ICommandResult OnSetActiveViewCommandHandler(IView view, Dictionary<ParameterName, object> parameters, CommandContext executionMode)
  {
   CommandResult result = new CommandResult();
   GraphAdapter adapter = this.GetAdapter<IGraphAdapter>() as GraphAdapter;
   // The parameter must hold an IView under the Source key, or the cast or lookup throws.
   adapter.ActiveView = (IView)parameters[ParameterName.Source];
   result.ExecutionState = ExecutionState.Completed;
   return result;
  }

  /// <summary>
  /// Validation state for the set active view command
  /// </summary>
  /// <param name="command">Command that needs to be executed</param>
  /// <returns>
  /// The returned result if the command we can execute else false.
  /// </returns>
  [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "This method does not use the command object in any way, hence it is perfectly okay for it to not be validated"), SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "The method can never be made static since it it a handler")]
  protected bool OnSetActiveViewCommandValidationHandler(CommandContext2 command)
  {
   return true;
  }
  #endregion
 }
}
