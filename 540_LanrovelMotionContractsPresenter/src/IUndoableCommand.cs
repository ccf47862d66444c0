/*
 * Command that executes against a view with named parameters, flagged as a re-execution when run
 * again, and raises start and completion events.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Motion.Contracts.EditorFacade;

namespace Lanrovel.Motion.Contracts.Presenter
{
    public interface IUndoableCommand : IPresenterCommand
    {
        ICommandResult Execute(IView view, Dictionary<ParameterName, object> parameters, bool isReexecution);

        bool IsUndoRedoCompliant { get; set; }

        event EventHandler<ExecutionCommencementEventArgs> ExecutionStarted;

        event EventHandler<ExecutionCompletionEventArgs> ExecutionCompleted;
    }
}
