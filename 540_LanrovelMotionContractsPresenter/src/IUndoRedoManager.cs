/*
 * Contract for stacks of undo and redo commands, each pushed with its view and the parameters to
 * revert. Undo and Redo return a command result, and GetStackCount picks a stack by flag.
 */
using System.Collections.Generic;
using Lanrovel.Motion.Contracts.EditorFacade;

namespace Lanrovel.Motion.Contracts.Presenter
{
    public interface IUndoRedoManager : IManager
    {
        void Clear();

        void ClearRedoStack();

        int GetStackCount(bool isUndoStack);

        void PushRedoCommand(IView view, IUndoableCommand command, Dictionary<ParameterName, object> parametersToRevert);

        void PushUndoCommand(IView view, IUndoableCommand command, Dictionary<ParameterName, object> parametersToRevert);

        ICommandResult Redo();

        ICommandResult Undo();
    }
}
