/*
 * Keeps one direction of the undo history as a stack of actions. The undo and redo subclasses
 * differ only in the transaction context they set, the check they run and whether they call Undo
 * or Redo on an action. Do pops the top action, pushes it onto the opposite stack passed in, and
 * runs it between a before-event and a done-event or failed-event, so repeated calls move actions
 * back and forth between the pair. The In flags of both stacks block a nested run while either
 * stack is busy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
    internal abstract class ActionStack
    {
        /// <summary>
        /// Enumerating a Stack yields the top first, so FirstOrDefault, GetActions and the memory
        /// optimizer all start at the newest action.
        /// </summary>
        protected readonly Stack<IUndoableAction> Actions = new Stack<IUndoableAction>();

        private readonly Action<TransactionContext> _setTransactionContext;
        private readonly Action<UndoEventArgs> _onBeforeAction;
        private readonly Action<UndoEventArgs> _onAction;
        private readonly Action<UndoEventArgs2> _onActionFailed;

        protected ActionStack(Action<TransactionContext> setTransactionContext, Action<UndoEventArgs> onBeforeAction, Action<UndoEventArgs> onAction, Action<UndoEventArgs2> onActionFailed)
        {
            this._setTransactionContext = setTransactionContext;
            this._onBeforeAction = onBeforeAction;
            this._onAction = onAction;
            this._onActionFailed = onActionFailed;
        }

        protected abstract TransactionContext TransactionContext { get; }

        public bool In { get; protected set; }

        public void ResetIn()
        {
            this.In = false;
        }

        public bool Can => Actions.Any();

        /// <summary>
        /// Uses FirstOrDefault instead of Peek, so an empty stack gives null instead of throwing.
        /// </summary>
        public string NextAction => Actions.FirstOrDefault()?.Description;

        public string[] GetActions() => Actions.Select(action => action.Description).ToArray();

        public void Push(IUndoableAction action)
        {
            this.Actions.Push(action);
        }

        public void Clear()
        {
            // Actions that implement IDisposable are disposed before the stack is emptied; other
            // actions are just dropped.
            foreach (IDisposable d2 in this.Actions.OfType<IDisposable>()) d2.Dispose();
            this.Actions.Clear();
        }

        protected abstract string OperationName { get; }

        protected abstract bool Check(IUndoableAction2 action);

        protected abstract object Do(IUndoableAction action);

        /// <summary>
        /// reverseActions is the opposite stack, and resetInUndo is called when the action throws.
        /// </summary>
        public object Do(ActionStack reverseActions, Action resetInUndo)
        {
            using (SaveCritical.Xaction())
            {
                // A call made while either stack is already running, for example from an event
                // handler, is ignored and returns null.
                if (In || reverseActions.In)
                    return null;

                try
                {
                    In = true;
                    // The context stays Undo or Redo for the whole run and is set back to None in
                    // the finally block, also on an early return or an exception.
                    this._setTransactionContext(this.TransactionContext);
                    if (!Actions.Any())
                        throw new InvalidOperationException("No action available for " + OperationName + ".");
                    // When the check refuses, null is returned and the action stays on this stack.
                    if (this.Actions.Peek() is IUndoableAction2 u2 && !Check(u2))
                        return null;
                    IUndoableAction action = Actions.Pop();
                    // The action is already on the opposite stack before it runs, and it stays
                    // there if it throws.
                    reverseActions.Push(action);
                    _onBeforeAction(new UndoEventArgs(action, null));
                    object result = null;
                    try
                    {
                        result = Do(action);
                        // Cleared before the completion event, so its handlers see this stack as
                        // idle.
                        In = false;
                        _onAction(new UndoEventArgs(action, result));
                        return result;
                    }
                    catch (Exception e)
                    {
                        // result is still null here because the assignment above did not complete;
                        // the exception is rethrown after the failed-event.
                        resetInUndo.Invoke();
                        _onActionFailed(new UndoEventArgs2(action, result, e));
                        throw;
                    }
                }
                finally
                {
                    _setTransactionContext(TransactionContext.None);
                    In = false;
                }
            }
        }

        /// <summary>
        /// Runs one optimization step on the newest action that is not yet optimized and returns
        /// false when there is none.
        /// </summary>
        public bool OptimizeMemoryOneStep()
        {
            IMemoryOptimizableUndoableAction moua = Actions.OfType<IMemoryOptimizableUndoableAction>().FirstOrDefault(m => !m.IsMemoryOptimized);
            moua?.OptimizeMemoryOneStep();
            return moua != null;
        }
    }

    internal class UndoActionStack : ActionStack
    {
        public UndoActionStack(Action<TransactionContext> setTransactionContext, Action<UndoEventArgs> onBeforeAction,
            Action<UndoEventArgs> onAction, Action<UndoEventArgs2> onActionFailed) : base(setTransactionContext, onBeforeAction, onAction, onActionFailed)
        { }

        protected override TransactionContext TransactionContext => TransactionContext.Undo;

        public IUndoableAction LastAction => Actions.FirstOrDefault();

        protected override string OperationName => "undo";

        protected override bool Check(IUndoableAction2 action)
        {
            return action.CheckUndo();
        }

        protected override object Do(IUndoableAction action)
        {
            return action.Undo();
        }

        /// <summary>
        /// Unlike Do, the popped action is disposed instead of being moved to the redo stack.
        /// </summary>
        public void RemoveLastAction()
        {
            if (Actions.Count == 0)
                throw new InvalidOperationException("No action available for removal.");
            (Actions.Pop() as IDisposable)?.Dispose();
        }
    }

    internal class RedoActionStack : ActionStack
    {
        public RedoActionStack(Action<TransactionContext> setTransactionContext, Action<UndoEventArgs> onBeforeAction,
            Action<UndoEventArgs> onAction, Action<UndoEventArgs2> onActionFailed) : base(setTransactionContext, onBeforeAction, onAction, onActionFailed)
        { }

        protected override TransactionContext TransactionContext => TransactionContext.Redo;

        protected override string OperationName => "redo";

        protected override bool Check(IUndoableAction2 action)
        {
            return action.CheckRedo();
        }

        protected override object Do(IUndoableAction action)
        {
            return action.Redo();
        }
    }
}
