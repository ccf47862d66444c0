/*
 * Wraps a forward execution delegate and an optional revert delegate as a command run through a
 * presenter session, telling subscribers before and after each run and recording successful runs
 * with the undo/redo manager. Execute always goes through RunExecution in the Execute context,
 * which runs only when the canExecute flag is set, while the Redo context bypasses that flag.
 * RunRevert runs the revert delegate and, on success, hands the command to the redo stack. Both
 * paths call ForceValidation on the application state manager after a successful run. The
 * constructor needs a session that supplies an IApplicationStateManager, because Initialize
 * subscribes to its ValidationForced event and throws otherwise. Subscriber lists for the three
 * events are private fields updated lock-free by compare-and-swap in the public event accessors.
 */
namespace Lanrovel.Motion.Implementations.Presenter
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Text;
    using System.Threading;

    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.Motion.Contracts.Presenter;
    using Lanrovel.Motion.Contracts.View;

    using NLog;

    /// <summary>
    /// Command implementation.
    /// </summary>
    public partial class Command : ICommand, CommandContext2
    {
        /// <summary>
        /// Basic type of logger.
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger(typeof(Logger));

        /// <summary>
        /// Can execute validation handler.
        /// </summary>
        private readonly CanExecuteValidationHandler canExecuteValidationHandler;

        /// <summary>
        /// Command access handler.
        /// </summary>
        private readonly CommandAccessHandler commandAccessHandler;

        /// <summary>
        /// Command category.
        /// </summary>
        private readonly CommandCategory category;

        /// <summary>
        /// Command type.
        /// </summary>
        private readonly CommandType commandType;

        /// <summary>
        /// Execution handler.
        /// </summary>
        private readonly ExecutionHandler executionHandler;

        /// <summary>
        /// The command name.
        /// </summary>
        private readonly string name = string.Empty;

        /// <summary>
        /// Presenter instance.
        /// </summary>
        private readonly IPresenterSession presenterSession;

        /// <summary>
        /// Reverse execution handler.
        /// </summary>
        private readonly ExecutionHandler revertExecutionHandler;

        /// <summary>
        /// Command can execute.
        /// </summary>
        private bool canExecute;

        /// <summary>
        /// Command is undo/redo compliant.
        /// </summary>
        private bool isUndoRedoCompliant;

        /// <summary>
        /// Event handler for can execute.
        /// </summary>
        private event EventHandler canExecuteChanged;

        /// <summary>
        /// Event handler when execution starts.
        /// </summary>
        private event EventHandler<ExecutionCommencementEventArgs> executionStarted;

        /// <summary>
        /// Event handler when execution is complete.
        /// </summary>
        private event EventHandler<ExecutionCompletionEventArgs> executionCompleted;

        /// <summary>
        /// Initializes a new instance of the Command class.
        /// </summary>
        /// <param name="presenterSession">PresenterSession instance.</param>
        /// <param name="name">Command name.</param>
        /// <param name="commandType">Command type.</param>
        /// <param name="executionHandler">Execution handler instance.</param>
        /// <param name="revertExecutionHandler">Reverse execution handler instance.</param>
        /// <param name="canExecuteValidationHandler">Can execute handler instance.</param>
        /// <param name="commandAccessHandler">Command user access handler instance.</param>
        /// <param name="isUndoRedoCompliant"><see langword="true"/> if undo/redo action; <see langword="false"/> otherwise.</param>
        /// <param name="category">The workspace in which the command executed.</param>
        public Command(IPresenterSession presenterSession, string name, CommandType commandType, ExecutionHandler executionHandler, ExecutionHandler revertExecutionHandler, CanExecuteValidationHandler canExecuteValidationHandler, CommandAccessHandler commandAccessHandler, bool isUndoRedoCompliant, CommandCategory category)
        {
            this.presenterSession = presenterSession;
            this.name = name;
            this.commandType = commandType;
            this.executionHandler = executionHandler;
            this.revertExecutionHandler = revertExecutionHandler;
            this.canExecuteValidationHandler = canExecuteValidationHandler;
            this.commandAccessHandler = commandAccessHandler;
            this.category = category;
            // Assigned through the property, whose setter only stores the flag, so the result is
            // the same as writing the field directly.
            this.IsUndoRedoCompliant = isUndoRedoCompliant;
            // Initialize must run last because it reads presenterSession and name; a null session
            // or a session without an application state manager throws here, so no half-built
            // command is returned.
            this.Initialize();
        }

        /// <summary>
        /// Gets command name.
        /// </summary>
        public string Name => this.name;

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="view">View instance.</param>
        /// <param name="parameters">Parameters dictionary.</param>
        /// <param name="storeInStack"><see langword="true"/> if the result later needs to be saved in a stack; <see langword="false"/> otherwise.</param>
        /// <returns>The command result.</returns>
        public ICommandResult Execute(IView view, Dictionary<ParameterName, object> parameters, bool storeInStack)
        {
            // The public entry point always uses the Execute context, so nothing runs and null is
            // returned while canExecute is false; replays use RunExecution directly with
            // CommandContext.Redo to skip that check.
            return this.RunExecution(view, parameters, CommandContext.Execute, storeInStack);
        }

        /// <summary>
        /// Gets command type.
        /// </summary>
        public CommandType CommandType => this.commandType;

        /// <summary>
        /// Gets or sets a value indicating whether gets if the command is undo/redo compliant.
        /// </summary>
        public bool IsUndoRedoCompliant
        {
            get
            {
                return this.isUndoRedoCompliant;
            }

            set
            {
                this.isUndoRedoCompliant = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether gets can execute.
        /// </summary>
        public bool CanExecute => this.canExecute;

        /// <summary>
        /// Event handler for can execute.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Lock-free add: take a snapshot of the current list, build a combined delegate,
                // and swap it in only if the field still holds the snapshot. If another thread
                // changed the field in between, CompareExchange returns that newer list, which
                // differs from the snapshot, so the loop combines onto it and retries; for
                // example, two threads adding A and B at once both end up in the list.
                EventHandler handler = this.canExecuteChanged;
                EventHandler thisHandler;
                do
                {
                    thisHandler = handler;
                    var newHandler = (EventHandler)Delegate.Combine(thisHandler, value);
                    handler = Interlocked.CompareExchange(ref this.canExecuteChanged, newHandler, thisHandler);
                }
                while (handler != thisHandler);
            }

            remove
            {
                // Same compare-and-swap loop for removal; Delegate.Remove returns the list
                // unchanged when the handler is absent and returns null when the last handler is
                // removed, which leaves the field null so the raise sites skip notification.
                EventHandler handler = this.canExecuteChanged;
                EventHandler thisHandler;
                do
                {
                    thisHandler = handler;
                    var newHandler = (EventHandler)Delegate.Remove(thisHandler, value);
                    handler = Interlocked.CompareExchange(ref this.canExecuteChanged, newHandler, thisHandler);
                }
                while (handler != thisHandler);
            }
        }

        /// <summary>
        /// Event handler when execution starts.
        /// </summary>
        public event EventHandler<ExecutionCommencementEventArgs> ExecutionStarted
        {
            add
            {
                // Same retrying compare-and-swap as CanExecuteChanged, so concurrent subscriptions
                // to ExecutionStarted are not lost.
                EventHandler<ExecutionCommencementEventArgs> handler = this.executionStarted;
                EventHandler<ExecutionCommencementEventArgs> thisHandler;
                do
                {
                    thisHandler = handler;
                    var newHandler = (EventHandler<ExecutionCommencementEventArgs>)Delegate.Combine(thisHandler, value);
                    handler = Interlocked.CompareExchange(ref this.executionStarted, newHandler, thisHandler);
                }
                while (handler != thisHandler);
            }

            remove
            {
                // Retrying compare-and-swap removal; removing the only subscriber sets the field
                // to null.
                EventHandler<ExecutionCommencementEventArgs> handler = this.executionStarted;
                EventHandler<ExecutionCommencementEventArgs> thisHandler;
                do
                {
                    thisHandler = handler;
                    var newHandler = (EventHandler<ExecutionCommencementEventArgs>)Delegate.Remove(thisHandler, value);
                    handler = Interlocked.CompareExchange(ref this.executionStarted, newHandler, thisHandler);
                }
                while (handler != thisHandler);
            }
        }

        /// <summary>
        /// Event handler when execution is complete.
        /// </summary>
        public event EventHandler<ExecutionCompletionEventArgs> ExecutionCompleted
        {
            add
            {
                // Same retrying compare-and-swap for ExecutionCompleted subscriptions.
                EventHandler<ExecutionCompletionEventArgs> handler = this.executionCompleted;
                EventHandler<ExecutionCompletionEventArgs> thisHandler;
                do
                {
                    thisHandler = handler;
                    var newHandler = (EventHandler<ExecutionCompletionEventArgs>)Delegate.Combine(thisHandler, value);
                    handler = Interlocked.CompareExchange(ref this.executionCompleted, newHandler, thisHandler);
                }
                while (handler != thisHandler);
            }

            remove
            {
                // Retrying compare-and-swap removal; removing the only subscriber sets the field
                // to null.
                EventHandler<ExecutionCompletionEventArgs> handler = this.executionCompleted;
                EventHandler<ExecutionCompletionEventArgs> thisHandler;
                do
                {
                    thisHandler = handler;
                    var newHandler = (EventHandler<ExecutionCompletionEventArgs>)Delegate.Remove(thisHandler, value);
                    handler = Interlocked.CompareExchange(ref this.executionCompleted, newHandler, thisHandler);
                }
                while (handler != thisHandler);
            }
        }

        /// <summary>
        /// Command execute.
        /// </summary>
        /// <param name="view">View instance.</param>
        /// <param name="parameters">Parameter dictionary.</param>
        /// <param name="type">Handler type.</param>
        /// <param name="storeInStack"><see langword="true"/> if the result later needs to be saved in a stack; <see langword="false"/> otherwise.</param>
        /// <returns>value of the command.</returns>
        internal ICommandResult RunExecution(IView view, Dictionary<ParameterName, object> parameters, CommandContext type, bool storeInStack)
        {
            // Stays null when the gate below rejects the call, that is for Execute with canExecute
            // false or any context other than Execute and Redo, and also when the handler throws.
            ICommandResult result = null;

            // Redo skips the canExecute check, so a command already recorded for redo replays even
            // if it is currently disabled.
            if (type == CommandContext.Redo || (type == CommandContext.Execute && this.canExecute))
            {
                if (this.executionStarted != null)
                {
                    // Each subscriber is invoked on its own so that one that throws is logged and
                    // reported but does not stop later subscribers or the execution handler.
                    // DynamicInvoke wraps a subscriber's exception in a TargetInvocationException,
                    // which the catch below also handles.
                    Delegate[] invocationList = this.executionStarted.GetInvocationList();
                    for (var i = 0; i < invocationList.Length; i++)
                    {
                        Delegate invocation = invocationList[i];
                        try
                        {
                            logger.Trace($"{invocation.Method.Name}(...).");
                            // Given the gate above, the only non-Execute context that reaches this
                            // point is Redo, so subscribers see HandlerType Redo for replays and
                            // Execute otherwise.
                            invocation.DynamicInvoke(
                                new object[]
                                    {
                                        this,
                                        type != CommandContext.Execute
                                            ? new ExecutionCommencementEventArgs() {Command = this, HandlerType = CommandHandlerType.Redo}
                                            : new ExecutionCommencementEventArgs() {Command = this, HandlerType = CommandHandlerType.Execute}
                                    });
                            logger.Trace($"{invocation.Method.Name}(...).");
                        }
                        catch (Exception ex)
                        {
                            logger.Fatal($"Method call execution of {invocation.Target} failed.", ex);
                            // A failing start subscriber only raises a warning through the
                            // session's notification service; execution continues.
                            this.presenterSession.GetService<IWarningNotificationService>()
                                .AddWarningMessage(StringTable.GetString(10048), Resource.ResourceString13, true);
                        }
                    }
                }

                {
                    try
                    {
                        logger.Trace($"{this.executionHandler.Method.Name}(...).");
                        // The handler receives the context so it can tell a first execution from a
                        // redo.
                        result = this.executionHandler(view, parameters, type);
                        logger.Trace($"{this.executionHandler.Method.Name}(...).");
                    }
                    catch (Exception ex)
                    {
                        if (result is CommandResult commandResult)
                        {
                            commandResult.ExecutionState = ExecutionState.Failed;
                            commandResult.Message = string.Format(CultureInfo.InvariantCulture, StringTable.GetString(10081), this.Name, ex.Message);
                        }

                        // The exception is swallowed and not rethrown, so result stays null, the
                        // success block below is skipped, and completion subscribers receive a
                        // null CommandResult.
                        logger.Error(string.Format(CultureInfo.InvariantCulture, "Method call execution of {0} failed.", this.Name), ex);
                        this.presenterSession.GetService<IWarningNotificationService>()
                            .AddWarningMessage(
                                StringTable.GetString(10048),
                                Resource.ResourceString13,
                                true);
                    }

                    // Only a non-null result in the Succeeded state is recorded and triggers
                    // validation; failed or null results leave both undo/redo stacks unchanged.
                    if (result != null && result.ExecutionState == ExecutionState.Succeeded)
                    {
                        if (this.IsUndoRedoCompliant)
                        {
                            // Recording needs both the caller's storeInStack request and a revert
                            // handler, since without a revert handler the command could never be
                            // undone.
                            if (storeInStack && this.revertExecutionHandler != null)
                            {
                                // A fresh Execute invalidates any pending redo history, so the
                                // redo stack is cleared first; a Redo keeps the remaining redo
                                // entries.
                                if (type == CommandContext.Execute)
                                {
                                    this.presenterSession.GetManager<IUndoRedoManager>().ClearRedoStack();
                                }

                                // The handler's ResultParameters are stored with the view and
                                // command. The cast runs outside the try block, so a result whose
                                // parameters are of another type throws an InvalidCastException to
                                // the caller.
                                this.presenterSession.GetManager<IUndoRedoManager>()
                                    .PushUndoCommand(view, this, (Dictionary<ParameterName, object>)result.ResultParameters);
                            }
                        }

                        // Validation is forced after every successful run, whether or not the
                        // command was recorded for undo.
                        this.presenterSession.GetManager<IApplicationStateManager>().ForceValidation();
                    }
                }

                // Completion subscribers are told after every run that passed the gate, whether it
                // succeeded, failed or threw. HandlerType is always Execute here, even for redo,
                // and Category carries the workspace given to the constructor.
                if (this.executionCompleted != null)
                {
                    Delegate[] invocationList = this.executionCompleted.GetInvocationList();
                    for (var i = 0; i < invocationList.Length; i++)
                    {
                        Delegate invocation = invocationList[i];
                        try
                        {
                            logger.Trace($"{invocation.Method.Name}(...).");
                            invocation.DynamicInvoke(
                                new object[]
                                    {
                                        this,
                                        new ExecutionCompletionEventArgs()
                                            {
                                                Command = this,
                                                HandlerType = CommandHandlerType.Execute,
                                                CommandResult = result,
                                                Category = this.category
                                            }
                                    });
                            logger.Trace($"{invocation.Method.Name}(...).");
                        }
                        catch (Exception ex)
                        {
                            // As with start subscribers, one failing completion subscriber is
                            // reported but does not stop the others.
                            logger.Error($"Method call execution of {invocation.Target} failed.", ex);
                            this.presenterSession.GetService<IWarningNotificationService>()
                                .AddWarningMessage(
                                    StringTable.GetString(10048),
                                    Resource.ResourceString13,
                                    true);
                        }
                    }
                }
            }

            // Null when the gate rejected the call or the handler threw; otherwise the handler's
            // own result, which may be in any state.
            return result;
        }

        /// <summary>
        /// This function is in charge to Dump Dictionary to Trace
        /// </summary>
        /// <param name="parameters">dictionary</param>
        /// <param name="logPrefixMessage">message that comes before dictionary to log</param>
        private static void DumpParameters(Dictionary<ParameterName, object> parameters, string logPrefixMessage)
        {
            // A null dictionary writes nothing at all, not even the prefix line.
            if (parameters != null)
            {
                var traceMessage = new StringBuilder();
                traceMessage.AppendLine(logPrefixMessage);
                foreach (KeyValuePair<ParameterName, object> item in parameters)
                {
                    // Each entry becomes a tab-indented line formatted with the invariant culture;
                    // for example, a key X holding 5 is written as a tab followed by X=5.
                    traceMessage.AppendLine(string.Format(CultureInfo.InvariantCulture, "\t{0}={1}", item.Key, item.Value));
                }
                // Writes through System.Diagnostics.Trace, so the dump reaches trace listeners and
                // not the NLog logger used elsewhere.
                Trace.WriteLine(traceMessage.ToString());
            }
        }

        /// <summary>
        /// Command revert execute method.
        /// </summary>
        /// <param name="view">View instance.</param>
        /// <param name="parameters">Parameter dictionary.</param>
        /// <param name="type">Handler type.</param>
        /// <returns>The command result.</returns>
        internal ICommandResult RunRevert(IView view, Dictionary<ParameterName, object> parameters, CommandContext type)
        {
            // Stays null when there is no revert handler or when the revert handler throws.
            ICommandResult result = null;

            // Without a revert handler, nothing happens at all: no events are raised and null is
            // returned. The canExecute flag is not consulted on this path.
            if (this.revertExecutionHandler != null)
            {
                if (this.executionStarted != null)
                {
                    Delegate[] invocationList = this.executionStarted.GetInvocationList();
                    for (var i = 0; i < invocationList.Length; i++)
                    {
                        Delegate invocation = invocationList[i];
                        try
                        {
                            logger.Trace($"{invocation.Target.ToString()}(...).");
                            invocation.DynamicInvoke(
                                new object[]
                                    {
                                        this,
                                        new ExecutionCommencementEventArgs()
                                        {
                                            Command = this,
                                            HandlerType = CommandHandlerType.Revert
                                        }
                                    });
                            logger.Trace($"{invocation.Target.ToString()}(...) end.");
                        }
                        catch (Exception ex)
                        {
                            logger.Error($"Method call execution of {invocation.Target} failed.", ex);
                            // Revert failures report with string 13772's sibling message 13782,
                            // not the 10048 message used on the execute path.
                            this.presenterSession.GetService<IWarningNotificationService>()
                                .AddWarningMessage(
                                    StringTable.GetString(13782),
                                    Resource.ResourceString13,
                                    true);
                        }
                    }
                }

                {
                    try
                    {
                        logger.Trace($"{this.revertExecutionHandler.Method.Name}(...).");
                        // The caller's context is passed straight through to the revert handler.
                        result = this.revertExecutionHandler(view, parameters, type);
                        logger.Trace($"{this.revertExecutionHandler.Method.Name}(...) end.");
                    }
                    catch (Exception ex)
                    {
                        // On a throw, result still holds its value from before the call, so the
                        // failure state and message are written only if a CommandResult was
                        // already assigned.
                        if (result is CommandResult commandResult)
                        {
                            commandResult.ExecutionState = ExecutionState.Failed;
                            commandResult.Message = string.Format(CultureInfo.InvariantCulture, StringTable.GetString(13772), this.Name, ex.Message);
                        }

                        // The exception is swallowed, so the caller only sees a null result and a
                        // warning notification.
                        logger.Error($"Method call execution of {this.Name} failed.", ex);
                        this.presenterSession.GetService<IWarningNotificationService>()
                            .AddWarningMessage(
                                StringTable.GetString(13782),
                                Resource.ResourceString13,
                                true);
                    }

                    // Unlike RunExecution, everything below, including completion notification,
                    // runs only on success; a failed or thrown revert notifies no completion
                    // subscribers.
                    if (result != null && result.ExecutionState == ExecutionState.Succeeded)
                    {
                        // The command is pushed for redo only if it is undo/redo compliant and has
                        // a forward handler to run again. No storeInStack flag applies, and the
                        // undo stack is not touched here.
                        if (this.IsUndoRedoCompliant && this.executionHandler != null)
                        {
                            // The revert handler's ResultParameters become the parameters stored
                            // for the redo entry; the cast throws an InvalidCastException to the
                            // caller if they are of another type.
                            this.presenterSession.GetManager<IUndoRedoManager>()
                                .PushRedoCommand(view, this, (Dictionary<ParameterName, object>)result.ResultParameters);
                            // The stored redo parameters are dumped to the trace output as a
                            // framed block with a start and an end line.
                            Command.DumpParameters((Dictionary<ParameterName, object>)result.ResultParameters, "---Controller::Command::RunRevert results:");
                            Trace.WriteLine("--- end Controller::Command::RunRevert results.");
                        }

                        // Validation is forced on every successful revert, even when the command
                        // was not pushed for redo.
                        this.presenterSession.GetManager<IApplicationStateManager>().ForceValidation();
                        if (this.executionCompleted != null)
                        {
                            // Completion subscribers get HandlerType Revert, and Category is left
                            // at its default because it is not set on this path.
                            Delegate[] invocationList = this.executionCompleted.GetInvocationList();
                            for (var i = 0; i < invocationList.Length; i++)
                            {
                                Delegate invocation = invocationList[i];
                                try
                                {
                                    logger.Trace($"{invocation.Method.Name}(...).");
                                    invocation.DynamicInvoke(
                                        new object[]
                                        {
                                            this,
                                            new ExecutionCompletionEventArgs()
                                            {
                                                Command = this,
                                                HandlerType = CommandHandlerType.Revert,
                                                CommandResult = result
                                            }
                                        });
                                    logger.Trace($"{invocation.Method.Name}(...) end.");
                                }
                                catch (Exception ex)
                                {
                                    logger.Error($"Method call execution of {invocation.Target} failed.", ex);
                                    this.presenterSession.GetService<IWarningNotificationService>()
                                        .AddWarningMessage(
                                            StringTable.GetString(13782),
                                            Resource.ResourceString13,
                                            true);
                                }
                            }
                        }
                    }
                }
            }

            // Null when there is no revert handler or the handler threw; otherwise the revert
            // handler's result, which is always Succeeded at this point for completion
            // subscribers.
            return result;
        }

        /// <summary>
        /// Initialize command.
        /// </summary>
        private void Initialize()
        {
            // A null name only affects the log text; the command keeps its null Name.
            string commandName = this.name ?? "Full command";

            logger.Info($"{commandName} initialization started.");

            // The session is required because every run path resolves managers and services from
            // it.
            if (this.presenterSession == null)
            {
                logger.Error("PresenterSession instance reference.");
                throw new NullReferenceException(StringTable.GetString(12869));
            }

            IApplicationStateManager applicationStateManager = this.presenterSession.GetManager<IApplicationStateManager>();
            // The application state manager must be available at construction time, not just at
            // execution time, because the subscription below needs it.
            if (applicationStateManager == null)
            {
                logger.Error("PresenterSession ApplicationStateManager instance missing.");
                throw new NullReferenceException(StringTable.GetString(13043));
            }

            // Subscribing gives the application state manager a reference to this command, so the
            // command stays reachable for as long as that subscription lasts.
            applicationStateManager.ValidationForced += this.OnValidationForced;

            // Logged only after the subscription succeeded, so a missing completion line in the
            // logs points to one of the throws above.
            logger.Info($"{commandName} initialization completed.");
        }
    }
}
