using System.Collections.Generic;

using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Presenter;

namespace Lanrovel.Motion.Implementations.Presenter
{
    /// <summary>
    /// UndoRedo Manager provides the functionality to execute and track
    /// the commands which are invoked by the individual views using 
    /// the PushUndoCommand and PushRedoCommand. 
    /// 
    /// The Undo() and Redo() methods are used to revert past commands on the 
    /// underlying view.
    /// 
    /// Maintains a LIFO stack (C# System.Collections.Generic.List<T>) to track
    /// the executed commands. The commands are stored on LIFO basis.
    /// 
    /// Inserts the current command at the elemtn 0 (index) at the List.
    /// When invoking the Undo/Redo method removes the elemnet from 0 position.
    /// 
    /// Inserting the elemnet at the biginging of the list enuese the popping 
    /// up the last inserted element during the Undo/Redo operation.
    /// </summary>
    public class UndoRedoManager : IUndoRedoManager, IManager
    {
        /// <summary>
        /// Private member holds the undo/redo stack's for the current view.
        /// </summary>
        private readonly UndoRedoStacks m_TransactionStack = new UndoRedoStacks();

        /// <summary>
        /// Nothing to set up: both stacks are created with the instance, and the session is not
        /// kept.
        /// </summary>
        public void Initialize(IPresenterSession session)
        {
        }

        /// <summary>
        /// Pushes an undo command onto the stack
        /// </summary>
        /// <param name="view">IView which contains sender model</param>
        /// <param name="command">Command which was executed and needs to be undone</param>
        /// <param name="parametersToRevert">ParameterName/Value pairs that should be reverted when invoking this command.</param>
        public void PushUndoCommand(IView view, ICommand command, Dictionary<ParameterName, object> parametersToRevert)
        {
            // Index 0 is the top of the stack, so the newest entry is undone first. Insert(0)
            // shifts every existing entry, so each push costs time in proportion to the stack
            // depth.
            m_TransactionStack.UndoStack.Insert(0, new UndoRedoEntry(view, command, parametersToRevert));
        }

        /// <summary>
        /// Pushes an redo command into the redo list.
        /// </summary>
        /// <param name="view">IView which contains sender model</param>
        /// <param name="command">Command to be pushed as redo command</param>
        /// <param name="parametersToRevert">ParameterName/Value pairs that should be reverted when invoking this command.</param>
        public void PushRedoCommand(IView view, ICommand command, Dictionary<ParameterName, object> parametersToRevert)
        {
            // The redo stack is filled only by callers. Undo() and Redo() here never move an entry
            // from one stack to the other.
            m_TransactionStack.RedoStack.Insert(0, new UndoRedoEntry(view, command, parametersToRevert));
        }

        /// <summary>
        /// Clears the Redo Stack
        /// </summary>
        public void ClearRedoStack()
        {
            m_TransactionStack.RedoStack.Clear();
        }

        /// <summary>
        /// Clears the Redo and Undo Command Stacks
        /// </summary>
        public void Clear()
        {
            // Only this method empties the undo stack. ClearRedoStack() leaves it as it is.
            m_TransactionStack.RedoStack.Clear();
            m_TransactionStack.UndoStack.Clear();
        }

        /// <summary>
        /// Undoes the last command from the LIFO stack
        /// </summary>
        public ICommandResult Undo()
        {
            // Stays null when the stack is empty or the entry's command is not a Command, so
            // callers must accept a null result.
            ICommandResult commandExecutionResult = null;

            if (m_TransactionStack.UndoStack.Count > 0)
            {
                // Removing the first element form the list since the elements are inserted based on LIFO
                UndoRedoEntry commandAndparams = m_TransactionStack.UndoStack[0];     

                // The entry is removed before the revert runs, so it is gone even if the revert
                // throws or the command is not a Command.
                m_TransactionStack.UndoStack.RemoveAt(0);

                // Only the concrete Command type exposes RunRevert. Any other ICommand
                // implementation is popped and then dropped without running.
                Command senderCommand = commandAndparams.Command as Command;
                if (senderCommand != null)
                    commandExecutionResult = senderCommand.RunRevert(commandAndparams.View, commandAndparams.ParametersToRevert, CommandContext.Undo);
            }

            return commandExecutionResult;
        }

        public ICommandResult Redo()
        {
            ICommandResult commandExecutionResult = null;

            // An empty redo stack is not an error. The method just returns null.
            if (m_TransactionStack.RedoStack.Count > 0)
            {              
                UndoRedoEntry commandAndparams = m_TransactionStack.RedoStack[0];
                m_TransactionStack.RedoStack.RemoveAt(0);

                // This is the same rule as in Undo: an entry whose command is not a Command is
                // discarded silently.
                Command senderCommand = commandAndparams.Command as Command;
                // Redo runs the normal execution path, not the revert path, with the parameters
                // stored at push time.
                if (senderCommand != null)
                    commandExecutionResult = senderCommand.RunExecution(commandAndparams.View, commandAndparams.ParametersToRevert, CommandContext.Redo, true);
            }

            return commandExecutionResult;
        }

        /// <summary>
        /// True reads the undo stack and false reads the redo stack, for example to enable the
        /// toolbar buttons.
        /// </summary>
        public int GetStackCount(bool isUndoStack)
        {
            if (isUndoStack)
            {
                return m_TransactionStack.UndoStack.Count;
            }

            return m_TransactionStack.RedoStack.Count;
        }

        #region Inner Classes

        /// <summary>
        /// Private class to hold Views, Commands and associated parameters (if provided).
        /// </summary>
        private class UndoRedoEntry
        {
            /// <summary>
            /// The view which invoked the command.
            /// </summary>
            public IView View { get; set; }

            /// <summary>
            /// Gets or sets command information
            /// </summary>
            public ICommand Command { get; set; }

            /// <summary>
            /// Gets the parameters related to the command to be reverted on Undo/Redo.
            /// </summary>
            public Dictionary<ParameterName, object> ParametersToRevert { get { return _ParametersToRevert; } }

            /// <summary>
            /// List of parameters rleated to the command to be reverted on Undo/Redo.
            /// </summary>
            private readonly Dictionary<ParameterName, object> _ParametersToRevert;

            /// <summary>
            /// Initializes the undo/redo information.
            /// </summary>
            /// <param name="view">The view which invokes the command.</param>
            /// <param name="command">The command being invoked by the view.</param>
            /// <param name="parametersToRevert">The configuration parameters name/values pairs related to the invoked command.</param>
            public UndoRedoEntry(IView view, ICommand command, Dictionary<ParameterName, object> parametersToRevert)
            {
                // The dictionary is stored by reference, so later changes the caller makes to it
                // show up when this entry is undone or redone.
                this.Command = command;
                this._ParametersToRevert = parametersToRevert;
                View = view;
            }
        }

        /// <summary>
        /// Holds the undo/redo stack related to the current view.
        /// </summary>
        private class UndoRedoStacks
        {
            /// <summary>
            /// List Collection of unod commands associated to a particular view.
            /// </summary>
            public List<UndoRedoEntry> UndoStack { get { return _undoStack; } }

            /// <summary>
            /// List Collection of redo commands associated to a particular view.
            /// </summary>
            public List<UndoRedoEntry> RedoStack { get { return _redoStack; } }

            /// <summary>
            /// Private member holding the undo commands.
            /// </summary>
            private readonly List<UndoRedoEntry> _undoStack = new List<UndoRedoEntry>();

            /// <summary>
            /// Private member holding the redo commands.
            /// </summary>
            private readonly List<UndoRedoEntry> _redoStack = new List<UndoRedoEntry>();
        }
        #endregion

    }
}
