/*
 * Records the undo history of one project. Single actions are pushed onto an undo stack, or
 * gathered into one compound action while BeginCompoundAction/EndCompoundAction calls are open.
 * Undo and Redo move actions between the undo and redo stacks. Each change notifies the project
 * first and then the subscribed handlers. Recording calls are ignored while an undo or redo runs.
 * A save point, stored as a reference to the newest action, gives the Dirty flag. A second class
 * bundles actions into one compound entry that undoes them in reverse order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using UndoActionStack = PELTELOR.ElreVia.ObjectManager.UndoActionStack;
using RedoActionStack = PELTELOR.ElreVia.ObjectManager.RedoActionStack;

namespace PELTELOR.ElreVia.ObjectManager
{
    internal sealed class UndoManager : IUndoManager6
    {
        private readonly UndoActionStack _undoActionStack;
        private readonly RedoActionStack _redoActionStack;

        /// <summary>
        /// Both stacks write the project's transaction context through the same lambda but report
        /// to separate undo and redo handlers.
        /// </summary>
        internal UndoManager(Project project)
        {
            if (project == null) throw new ArgumentNullException(nameof(project));
            this._project = project;
            this._undoActionStack = new UndoActionStack(
                tc => _project.TransactionContext = tc,
                OnBeforeActionUndo,
                OnActionUndone,
                OnActionUndoFailed);
            this._redoActionStack = new RedoActionStack(
                tc => _project.TransactionContext = tc,
                OnBeforeActionRedo,
                OnActionRedone,
                OnActionRedoFailed);
        }

        /// <summary>
        /// Always true, so the !Recording checks below never cause an early return.
        /// </summary>
        public bool Recording => true;

        public void Clear()
        {
            // Both stacks and the open compound action are reset inside one save-critical scope,
            // so a save cannot see the history half cleared. An open compound action starts again
            // empty, so its EndCompoundAction still closes it.
            using (SaveCritical.Xaction())
            {
                this._undoActionStack.Clear();
                this._redoActionStack.Clear();
                this._savePoint = null;
                this._compoundAction = this._nOpenCompoundActions > 0 ? new CompoundUndoableAction(this._compoundAction.Description) : null;
            }
        }

        public bool CanUndo => _undoActionStack.Can;
        public bool CanRedo => _redoActionStack.Can;

        public string NextUndoAction => _undoActionStack.NextAction;
        public string NextRedoAction => _redoActionStack.NextAction;

        public string[] UndoActions => _undoActionStack.GetActions();
        public string[] RedoActions => _redoActionStack.GetActions();

        public bool InUndo => _undoActionStack.In;
        public bool InRedo => _redoActionStack.In;

        public object Undo()
        {
            this.CheckBalanced();
            // The undo stack hands the action it pops to the redo stack; passing its own ResetIn
            // clears its busy flag if the action throws.
            return _undoActionStack.Do(_redoActionStack, _undoActionStack.ResetIn);
        }

        public object Redo()
        {
            this.CheckBalanced();
            return _redoActionStack.Do(_undoActionStack, _redoActionStack.ResetIn);
        }

        /// <summary>
        /// Undo and Redo call this first, so they throw while a compound action is being gathered.
        /// </summary>
        private void CheckBalanced()
        {
            if (this._compoundAction != null)
            {
                throw new InvalidOperationException("Unbalanced BeginCompoundAction()/EndCompoundAction().");
            }
        }

        #region Compound Action Support

        public void BeginCompoundAction(string stDescription)
        {
            // Ignored during undo or redo so that replaying actions records nothing; in that case
            // Enter is skipped, and the matching EndCompoundAction skips Leave.
            if (this.InUndo || this.InRedo || !this.Recording)
                return;

            // Entered on every call, nested or not, and left once per EndCompoundAction call.
            SaveCritical.Enter();
            // Only the outermost call creates the compound action and raises
            // BeforeBeginCompoundAction; descriptions passed to nested calls are ignored.
            if (this._nOpenCompoundActions == 0)
            {
                Debug.Assert(this._compoundAction == null);
                this._compoundAction = new CompoundUndoableAction(stDescription);
                this.OnBeforeBeginCompoundAction(EventArgs.Empty);
            }
            this._nOpenCompoundActions += 1;
        }

        public void EndCompoundAction()
        {
            if (this.InUndo || this.InRedo || !this.Recording)
                return;

            try
            {
                Debug.Assert(this._nOpenCompoundActions >= 0);
                if (this._nOpenCompoundActions == 0)
                {
                    throw new InvalidOperationException("Unbalanced BeginCompoundAction()/EndCompoundAction().");
                }
                Debug.Assert(this._compoundAction != null);
                // Closing the outermost level pushes the compound action onto the undo stack, even
                // when nothing was added to it, and empties the redo stack.
                if (this._nOpenCompoundActions == 1)
                {
                    try
                    {
                        CompoundUndoableAction cua = this._compoundAction;
                        this.InternalAddAction(cua);
                        this.OnAfterEndCompoundAction(EventArgs.Empty);
                    }
                    finally
                    {
                        // The compound state is reset even if pushing or a handler throws, so the
                        // next Begin starts from zero, and AfterEndCompoundAction2 is still
                        // raised.
                        this._compoundAction = null;
                        this._nOpenCompoundActions = 0;
                        this.OnAfterEndCompoundAction2(EventArgs.Empty);
                    }
                }
                else
                {
                    // Inner levels only decrement the count; their actions are already in the
                    // shared compound action.
                    this._nOpenCompoundActions--;
                }
            }
            finally
            {
                SaveCritical.Leave();
            }
        }

        /// <summary>
        /// Reports false while AfterEndCompoundAction handlers of the outermost level run, when the
        /// count is still 1 but the compound action is already on the undo stack. Example: a count
        /// of 2 gives true, and a count of 1 with the flag set gives false.
        /// </summary>
        public bool InCompoundAction => _nOpenCompoundActions != 0 && !(_nOpenCompoundActions == 1 && _bInOnAfterEndCompoundAction);

        public void AddAction(IUndoableAction action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            if (this.InUndo || this.InRedo || !this.Recording)
                return;

            // Inside a compound action no merge is tried, and the redo stack is left alone until
            // EndCompoundAction.
            if (this._compoundAction != null)
            {
                this._compoundAction.AddAction(action);
            }
            else
            {
                // No compound action is open here, so LastAction is the top of the undo stack;
                // when Merge returns true, nothing is pushed and no ActionPerformed event is
                // raised.
                IUndoableAction lastAction = this.LastAction;
                if (lastAction == null || !lastAction.Merge(action))
                {
                    this.InternalAddAction(action);
                }
            }
        }

        public void RemoveLastAction()
        {
            if (this.InUndo || this.InRedo || !this.Recording)
                return;

            // Removes from the open compound action if there is one, otherwise pops and disposes
            // the top of the undo stack; both throw when empty.
            if (this._compoundAction != null)
                this._compoundAction.RemoveLastAction();
            else
                this._undoActionStack.RemoveLastAction();
        }

        #endregion

        private IUndoableAction _savePoint;

        public void SetSavePoint()
        {
            if (this.InUndo || this.InRedo || !this.Recording)
                return;
            // The save point is the newest undo entry by reference, or null when the undo stack is
            // empty.
            this._savePoint = this._undoActionStack.LastAction;
        }

        /// <summary>
        /// Compares references. With A on top at SetSavePoint, adding B makes the project dirty,
        /// undoing B makes it clean again, and then undoing A makes it dirty. After Clear both
        /// sides are null, so an empty history counts as clean.
        /// </summary>
        public bool Dirty => this._savePoint != this._undoActionStack.LastAction;


        private void InternalAddAction(IUndoableAction action)
        {
            Debug.Assert(action != null);
            // A new entry empties the redo stack and disposes its actions, so earlier undone
            // actions can no longer be redone.
            this._redoActionStack.Clear();
            this._undoActionStack.Push(action);
            this.OnActionPerformed(new UndoEventArgs(action, null));
        }

        /// <summary>
        /// Prefers the open compound action; AddAction reads this only when none is open.
        /// </summary>
        private IUndoableAction LastAction
        {
            get
            {
                IUndoableAction action = this._compoundAction;
                return (action != null) ? action : this._undoActionStack.LastAction;
            }
        }

        private int _nOpenCompoundActions;
        private CompoundUndoableAction _compoundAction;
        /// <summary>
        /// Set only while AfterEndCompoundAction runs, and read only by InCompoundAction.
        /// </summary>
        private bool _bInOnAfterEndCompoundAction;

        private readonly Project _project;

        private WeakMulticastDelegate _ehActionPerformed;
        private WeakMulticastDelegate _ehActionUndone;
        private WeakMulticastDelegate _ehActionRedone;
        private WeakMulticastDelegate _ehBeforeBeginCompoundAction;
        private WeakMulticastDelegate _ehAfterEndCompoundAction;
        private WeakMulticastDelegate _ehAfterEndCompoundAction2;
        private WeakMulticastDelegate _ehBeforeActionUndo;
        private WeakMulticastDelegate _ehBeforeActionRedo;
        private WeakMulticastDelegate _ehActionUndoFailed;
        private WeakMulticastDelegate _ehActionRedoFailed;

        /// <summary>
        /// Like the other simple On* methods, this notifies the project before the subscribers; if
        /// the project handler throws, the subscribers are not called.
        /// </summary>
        private void OnActionPerformed(UndoEventArgs e)
        {
            this._project.HandleUndoMgrActionPerformed(e);
            _ehActionPerformed?.Invoke(this, e);
        }

        private void OnActionUndone(UndoEventArgs e)
        {
            this._project.HandleUndoMgrActionUndone(e);
            _ehActionUndone?.Invoke(this, e);
        }

        private void OnActionRedone(UndoEventArgs e)
        {
            this._project.HandleUndoMgrActionRedone(e);
            _ehActionRedone?.Invoke(this, e);
        }

        private void OnBeforeActionUndo(UndoEventArgs e)
        {
            this._project.HandleUndoMgrBeforeActionUndo(e);
            _ehBeforeActionUndo?.Invoke(this, e);
        }

        private void OnBeforeActionRedo(UndoEventArgs e)
        {
            this._project.HandleUndoMgrBeforeActionRedo(e);
            _ehBeforeActionRedo?.Invoke(this, e);
        }

        private void OnBeforeBeginCompoundAction(EventArgs e)
        {
            this._project.HandleUndoMgrBeforeBeginCompoundAction(e);
            _ehBeforeBeginCompoundAction?.Invoke(this, e);
        }

        private void OnAfterEndCompoundAction(EventArgs e)
        {
            // The previous value is saved and restored instead of being set to false, so a nested
            // call leaves the flag as it found it.
            bool bInOnAfterEndCompoundAction = this._bInOnAfterEndCompoundAction;
            try
            {
                this._bInOnAfterEndCompoundAction = true;
                this._project.HandleUndoMgrAfterEndCompoundAction(e);
            }
            finally
            {
                // Subscribers still run if the project handler throws, and the flag is restored
                // even if a subscriber throws.
                try
                {
                    _ehAfterEndCompoundAction?.Invoke(this, e);
                }
                finally
                {
                    this._bInOnAfterEndCompoundAction = bInOnAfterEndCompoundAction;
                }
            }
        }

        private void OnAfterEndCompoundAction2(EventArgs e)
        {
            try
            {
                this._project.HandleUndoMgrAfterEndCompoundAction2(e);
            }
            finally
            {
                // Subscribers run even when the project handler throws.
                _ehAfterEndCompoundAction2?.Invoke(this, e);
            }
        }
     
        private void OnActionUndoFailed(UndoEventArgs2 e)
        {
            this._project.HandleUndoMgrActionUndoFailed(e);
            _ehActionUndoFailed?.Invoke(this, e);
        }

        
        private void OnActionRedoFailed(UndoEventArgs2 e)
        {
            this._project.HandleUndoMgrActionRedoFailed(e);
            _ehActionRedoFailed?.Invoke(this, e);
        }

        public event UndoEventHandler ActionPerformed { add => _ehActionPerformed = WeakMulticastDelegate.CombineUnique(_ehActionPerformed, value); remove => _ehActionPerformed = WeakMulticastDelegate.Remove(_ehActionPerformed, value); }
        public event UndoEventHandler ActionUndone { add => _ehActionUndone = WeakMulticastDelegate.CombineUnique(_ehActionUndone, value); remove => _ehActionUndone = WeakMulticastDelegate.Remove(_ehActionUndone, value); }
        public event UndoEventHandler ActionRedone { add => _ehActionRedone = WeakMulticastDelegate.CombineUnique(_ehActionRedone, value); remove => _ehActionRedone = WeakMulticastDelegate.Remove(_ehActionRedone, value); }
        public event UndoEventHandler BeforeActionUndo { add => _ehBeforeActionUndo = WeakMulticastDelegate.CombineUnique(_ehBeforeActionUndo, value); remove => _ehBeforeActionUndo = WeakMulticastDelegate.Remove(_ehBeforeActionUndo, value); }
        public event UndoEventHandler BeforeActionRedo { add => _ehBeforeActionRedo = WeakMulticastDelegate.CombineUnique(_ehBeforeActionRedo, value); remove => _ehBeforeActionRedo = WeakMulticastDelegate.Remove(_ehBeforeActionRedo, value); }

        public event EventHandler BeforeBeginCompoundAction { add => _ehBeforeBeginCompoundAction = WeakMulticastDelegate.CombineUnique(_ehBeforeBeginCompoundAction, value); remove => _ehBeforeBeginCompoundAction = WeakMulticastDelegate.Remove(_ehBeforeBeginCompoundAction, value); }
        public event EventHandler AfterEndCompoundAction { add => _ehAfterEndCompoundAction = WeakMulticastDelegate.CombineUnique(_ehAfterEndCompoundAction, value); remove => _ehAfterEndCompoundAction = WeakMulticastDelegate.Remove(_ehAfterEndCompoundAction, value); }
        public event EventHandler AfterEndCompoundAction2 { add => _ehAfterEndCompoundAction2 = WeakMulticastDelegate.CombineUnique(_ehAfterEndCompoundAction2, value); remove => _ehAfterEndCompoundAction2 = WeakMulticastDelegate.Remove(_ehAfterEndCompoundAction2, value); }

        public event UndoEventHandler ActionUndoFailed { add => _ehActionUndoFailed = WeakMulticastDelegate.CombineUnique(_ehActionUndoFailed, value); remove => _ehActionUndoFailed = WeakMulticastDelegate.Remove(_ehActionUndoFailed, value); }

        public event UndoEventHandler ActionRedoFailed { add => _ehActionRedoFailed = WeakMulticastDelegate.CombineUnique(_ehActionRedoFailed, value); remove => _ehActionRedoFailed = WeakMulticastDelegate.Remove(_ehActionRedoFailed, value); }

        internal void OptimizeMemoryOneStep()
        {
            // Skipped while history is being gathered or replayed. Otherwise one step is done on
            // the undo stack, newest first, and the redo stack is used only when the undo stack
            // has nothing left to optimize.
            if (InCompoundAction || InUndo || InRedo) return;
            if (_undoActionStack.OptimizeMemoryOneStep()) return;
            _redoActionStack.OptimizeMemoryOneStep();
        }
    }

    /// <summary>
    /// Holds the actions recorded between the outermost Begin and End as one history entry.
    /// </summary>
    internal sealed class CompoundUndoableAction : IMemoryOptimizableUndoableAction, IUndoableAction, IDisposable
    {
        private readonly LList<IUndoableAction> _undoableActionList = new LList<IUndoableAction>();

        internal CompoundUndoableAction(string stDescription)
        {
            Description = stDescription;
        }

        public string Description { get; }

        /// <summary>
        /// Undoes in reverse adding order and returns the result of the last undo, which belongs to
        /// the first action added; an empty compound returns null.
        /// </summary>
        public object Undo()
        {
            object result = null;
            foreach (IUndoableAction action in Enumerable.Reverse(_undoableActionList))
            {
                result = action.Undo();
            }
            return result;
        }

        /// <summary>
        /// Redoes in adding order and returns the result of the last action added.
        /// </summary>
        public object Redo()
        {
            object result = null;
            foreach (IUndoableAction action in _undoableActionList)
            {
                result = action.Redo();
            }
            return result;
        }

        public bool Merge(IUndoableAction action)
        {
            // Never merges, so a finished compound stays a separate entry and the next action is
            // pushed on its own.
            return false;
        }

        internal void AddAction(IUndoableAction action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            this._undoableActionList.Add(action);
        }

        internal void RemoveLastAction()
        {
            if (this._undoableActionList.Count == 0)
                throw new InvalidOperationException("No action available for removal.");
            (this._undoableActionList[this._undoableActionList.Count - 1] as IDisposable)?.Dispose();
            this._undoableActionList.RemoveAt(this._undoableActionList.Count - 1);
        }

        #region IDisposable Members

        public void Dispose()
        {
            foreach (IDisposable d in _undoableActionList.OfType<IDisposable>())
            {
                d.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// All is true for an empty sequence, so a compound with no optimizable children counts as
        /// optimized, and the stack optimizer passes over it.
        /// </summary>
        public bool IsMemoryOptimized => this._undoableActionList.OfType<IMemoryOptimizableUndoableAction>().All(moua => moua.IsMemoryOptimized);

        public void OptimizeMemoryOneStep()
        {
            // Does one step on the first child that is not yet optimized, in adding order; it does
            // nothing when all are optimized.
            this._undoableActionList.OfType<IMemoryOptimizableUndoableAction>().FirstOrDefault(moua => !moua.IsMemoryOptimized)?.OptimizeMemoryOneStep();
        }
    }
}
