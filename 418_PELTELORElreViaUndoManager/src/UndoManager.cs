/*
 * Keeps an undo stack and a redo stack of actions. AddAction pushes a new action and clears the
 * redo stack, unless it merges into the top action or joins an open compound group. Undo and Redo
 * move the top action to the other stack and run it, raising events before and after.
 * BeginCompoundAction and EndCompoundAction nest by counting, and only the outermost End pushes
 * the collected group as one step. While an action is being undone or redone, recording calls are
 * ignored, so the reverse operations do not record themselves.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.UndoManager
{
	[TypeGuid("{80B00ACE-B8B1-454a-83F8-F96F29308EC6}")]
	public class UndoManager : IUndoManager5
	{
		/// <summary>
		/// When false, AddAction, RemoveLastAction, SetSavePoint and the compound calls return
		/// without effect, but Undo and Redo still run.
		/// </summary>
		public bool Recording { get { return _bRecording; } set { _bRecording = value; } }

		public void Clear()
		{
			_undoActionStack.Clear();
			_redoActionStack.Clear();
			// With both stacks empty and no save point, Dirty reads false afterwards.
			_savePoint = null;
			// An open group starts again empty, so its EndCompoundAction still closes it.
			_compoundAction = _nOpenCompoundActions > 0 ? new CompoundUndoableAction(_compoundAction.Description) : null;
		}
		public bool CanUndo { get { return _undoActionStack.Count > 0; } }
		public bool CanRedo { get { return _redoActionStack.Count > 0; } }

		public string NextUndoAction { get { return _undoActionStack.Count > 0 ? _undoActionStack.Peek().Description : null; } }
		public string NextRedoAction { get { return _redoActionStack.Count > 0 ? _redoActionStack.Peek().Description : null; } }

		public string[] UndoActions { get { return Array.ConvertAll(_undoActionStack.ToArray(), action => action.Description); } }
		public string[] RedoActions { get { return Array.ConvertAll(_redoActionStack.ToArray(), action => action.Description); } }

		public object Undo()
		{
			// A call made from inside a running action, or from a BeforeActionUndo handler,
			// returns null instead of nesting.
			if (_bInUndo || _bInRedo)
				return null;
            try
			{
				_bInUndo = true;
				
				// Refused while a group is open, because its collected actions are not on the
				// stack yet.
				if (_compoundAction != null)
					throw new InvalidOperationException("Unbalanced BeginCompoundAction()/EndCompoundAction().");

				if (_undoActionStack.Count == 0)
					throw new InvalidOperationException("No action available for undo.");

				// An action that also implements IUndoableAction2 can refuse; then nothing moves
				// and null is returned.
				IUndoableAction2 a = _undoActionStack.Peek() as IUndoableAction2;
				if (a != null && !a.CheckUndo())
					return null;
				
				// The action moves to the redo stack before it runs, so it stays there even if its
				// Undo throws.
				IUndoableAction action = _undoActionStack.Pop();
				_redoActionStack.Push(action);
				
				OnBeforeActionUndo(new UndoEventArgs(action, null));
				object ret = action.Undo();
				// Cleared before ActionUndone fires, so its handlers may record or undo again; the
				// finally clears it on the throwing paths.
				_bInUndo = false;
				
				OnActionUndone(new UndoEventArgs(action, ret));
				return ret;
			}
			finally
			{
				_bInUndo = false;
			}
		}
		
		public object Redo()
		{
			if (_bInUndo || _bInRedo)
				return null;
			try
			{
				_bInRedo = true;

				// Same rules as Undo, with the stacks swapped.
				if (_compoundAction != null)
					throw new InvalidOperationException("Unbalanced BeginCompoundAction()/EndCompoundAction().");

				if (_redoActionStack.Count == 0)
					throw new InvalidOperationException("No action available for redo.");

				IUndoableAction2 a = _redoActionStack.Peek() as IUndoableAction2;
				if (a != null && !a.CheckRedo())
					return null;

				IUndoableAction action = _redoActionStack.Pop();
				_undoActionStack.Push(action);
				
				OnBeforeActionRedo(new UndoEventArgs(action, null));
				object ret = action.Redo();
				// Cleared before ActionRedone fires, so its handlers may record or redo again.
				_bInRedo = false;
				
				OnActionRedone(new UndoEventArgs(action, ret));
				return ret;
			}
			finally
			{
				_bInRedo = false;
			}
		}

		public void BeginCompoundAction(string stDescription)
		{
			// Ignored during undo and redo and when not recording; EndCompoundAction applies the
			// same test.
			if (_bInUndo || _bInRedo || !_bRecording)
				return;

			// Only the outermost Begin creates the group and raises BeforeBeginCompoundAction;
			// inner Begins just raise the count. For example, Begin("A") then Begin("B") gives a
			// count of 2 and one group described "A".
			if (_nOpenCompoundActions == 0)
			{
				Debug.Assert(_compoundAction == null);
				_compoundAction = new CompoundUndoableAction(stDescription);
				OnBeforeBeginCompoundAction(EventArgs.Empty);
			}
			_nOpenCompoundActions++;
		}

		public void EndCompoundAction()
		{
			if (_bInUndo || _bInRedo || !_bRecording)
				return;
			
			Debug.Assert(_nOpenCompoundActions >= 0);
			if (_nOpenCompoundActions == 0)
				throw new InvalidOperationException("Unbalanced BeginCompoundAction()/EndCompoundAction().");
			Debug.Assert(_compoundAction != null);
			
			// Only the last End closes the group: with a count of 2, the first End lowers it to 1
			// and the second pushes the group.
			if (_nOpenCompoundActions == 1)
			{
				try
				{
					// An empty group is still pushed as an undo step and clears the redo stack.
					CompoundUndoableAction action = _compoundAction;
					InternalAddAction(action);
					OnAfterEndCompoundAction(EventArgs.Empty);
				}
				finally
				{
					// Reset even if pushing or a handler throws, so Undo and Redo are not left
					// refusing because a group is still set.
					_compoundAction = null;
					_nOpenCompoundActions = 0;
					OnAfterEndCompoundAction2(EventArgs.Empty);
				}
			}
			else
			{
				_nOpenCompoundActions--;
			}
		}

		public bool InCompoundAction
		{
			// False inside AfterEndCompoundAction handlers, since the group is already pushed
			// although the count is still 1.
			get { return _nOpenCompoundActions > 0 && !_bInOnAfterEndCompoundAction; }
		}

		public bool InUndo { get { return _bInUndo; } }
		public bool InRedo { get { return _bInRedo; } }

		public void AddAction(IUndoableAction action)
		{
			if (action == null)
				throw new ArgumentNullException("action");

			// Null is rejected even when recording is off, because that check comes first.
			if (_bInUndo || _bInRedo || !_bRecording)
				return;
			
			// Inside a group, actions are only collected and merging is not tried.
			if (_compoundAction != null)
			{
				_compoundAction.AddAction(action);
				return;
			}
			
			// No group is open here, so LastAction is the undo top. If it merges the new action,
			// nothing is pushed, no event fires and the redo stack is kept.
			IUndoableAction lastAction = LastAction;
			if (lastAction == null || !lastAction.Merge(action))
				InternalAddAction(action);
		}
		
		public void RemoveLastAction()
		{
			if (_bInUndo || _bInRedo || !_bRecording)
				return;
			
			// Inside a group it drops the latest collected action; otherwise it pops the undo top
			// without raising an event or touching the redo stack.
			if (_compoundAction != null)
			{
				_compoundAction.RemoveLastAction();
			}
			else
			{
				if (_undoActionStack.Count == 0)
					throw new InvalidOperationException("No action available for removal.");
					
				_undoActionStack.Pop();
			}
		}

		public void SetSavePoint()
		{
			if (_bInUndo || _bInRedo || !_bRecording)
				return;
			
			// With an empty undo stack null is stored, which Dirty treats as clean while the stack
			// stays empty.
			if (_undoActionStack.Count > 0)
				_savePoint = _undoActionStack.Peek();
			else
				_savePoint = null;
		}

		public bool Dirty
		{
			get
			{
				// Compares by reference. For example, save after A and B, then undo B: the top is
				// A, not B, so Dirty is true; redo B and it is false again. A merge into the top
				// keeps the same reference, so it stays false.
				if (_undoActionStack.Count > 0)
					return !ReferenceEquals(_savePoint, _undoActionStack.Peek());
				else
					return _savePoint != null;
			}
		}

		private void InternalAddAction(IUndoableAction action)
		{
			Debug.Assert(action != null);

			// A new step makes the redo history invalid.
			_redoActionStack.Clear();
			_undoActionStack.Push(action);
			
			OnActionPerformed(new UndoEventArgs(action, null));
		}
		
		/// <summary>
		/// The open group if there is one, otherwise the undo top, or null when that stack is
		/// empty.
		/// </summary>
		private IUndoableAction LastAction
		{
			get
			{
				if (_compoundAction != null)
					return _compoundAction;
				
				if (_undoActionStack.Count > 0)
					return _undoActionStack.Peek();
				else
					return null;
			}
		}

		protected virtual void OnActionPerformed(UndoEventArgs e)
		{
			// Handlers are called through Invoke with the sender and event arguments packed in an
			// array.
			if (_ehActionPerformed != null)
				_ehActionPerformed.Invoke(new object[] { this, e });
		}

		protected virtual void OnActionUndone(UndoEventArgs e)
		{
			if (_ehActionUndone != null)
				_ehActionUndone.Invoke(new object[] { this, e });
		}

		protected virtual void OnActionRedone(UndoEventArgs e)
		{
			if (_ehActionRedone != null)
				_ehActionRedone.Invoke(new object[] { this, e });
		}

		protected virtual void OnBeforeActionUndo(UndoEventArgs e)
		{
			if (_ehBeforeActionUndo != null)
				_ehBeforeActionUndo.Invoke(new object[] { this, e });
		}

		protected virtual void OnBeforeActionRedo(UndoEventArgs e)
		{
			if (_ehBeforeActionRedo != null)
				_ehBeforeActionRedo.Invoke(new object[] { this, e });
		}

		protected virtual void OnBeforeBeginCompoundAction(EventArgs e)
		{
		    if (_ehBeforeBeginCompoundAction != null)
		        _ehBeforeBeginCompoundAction.Invoke(new object[] { this, e });
		}

		protected virtual void OnAfterEndCompoundAction(EventArgs e)
		{
			// The previous value is restored afterwards, so a nested raise from a handler does not
			// clear the outer flag early.
			bool bSaved = _bInOnAfterEndCompoundAction;
			try
			{
				_bInOnAfterEndCompoundAction = true;
				
				if (_ehAfterEndCompoundAction != null)
					_ehAfterEndCompoundAction.Invoke(new object[] { this, e });
			}
			finally
			{
				_bInOnAfterEndCompoundAction = bSaved;
			}
		}

		protected virtual void OnAfterEndCompoundAction2(EventArgs e)
		{
		    if (_ehAfterEndCompoundAction2 != null)
		        _ehAfterEndCompoundAction2.Invoke(new object[] { this, e });
		}

		#region --- Events

		public event UndoEventHandler ActionPerformed
		{
			add { _ehActionPerformed = WeakMulticastDelegate.CombineUnique(_ehActionPerformed, value); }
			remove { _ehActionPerformed = WeakMulticastDelegate.Remove(_ehActionPerformed, value); }
		}
		
		public event UndoEventHandler ActionUndone
		{
			add { _ehActionUndone = WeakMulticastDelegate.CombineUnique(_ehActionUndone, value); }
			remove { _ehActionUndone = WeakMulticastDelegate.Remove(_ehActionUndone, value); }
		}
		
		public event UndoEventHandler ActionRedone
		{
			add { _ehActionRedone = WeakMulticastDelegate.CombineUnique(_ehActionRedone, value); }
			remove { _ehActionRedone = WeakMulticastDelegate.Remove(_ehActionRedone, value); }
		}

		public event UndoEventHandler BeforeActionUndo
		{
			add { _ehBeforeActionUndo = WeakMulticastDelegate.CombineUnique(_ehBeforeActionUndo, value); }
			remove { _ehBeforeActionUndo = WeakMulticastDelegate.Remove(_ehBeforeActionUndo, value); }
		}

		public event UndoEventHandler BeforeActionRedo
		{
			add { _ehBeforeActionRedo = WeakMulticastDelegate.CombineUnique(_ehBeforeActionRedo, value); }
			remove { _ehBeforeActionRedo = WeakMulticastDelegate.Remove(_ehBeforeActionRedo, value); }
		}

		public event EventHandler BeforeBeginCompoundAction
		{
		    add { _ehBeforeBeginCompoundAction = WeakMulticastDelegate.CombineUnique(_ehBeforeBeginCompoundAction, value); }
			remove { _ehBeforeBeginCompoundAction = WeakMulticastDelegate.Remove(_ehBeforeBeginCompoundAction, value); }
		}

		public event EventHandler AfterEndCompoundAction
		{
			add { _ehAfterEndCompoundAction = WeakMulticastDelegate.CombineUnique(_ehAfterEndCompoundAction, value); }
			remove { _ehAfterEndCompoundAction = WeakMulticastDelegate.Remove(_ehAfterEndCompoundAction, value); }
		}

		public event EventHandler AfterEndCompoundAction2
		{
		    add { _ehAfterEndCompoundAction2 = WeakMulticastDelegate.CombineUnique(_ehAfterEndCompoundAction2, value); }
			remove { _ehAfterEndCompoundAction2 = WeakMulticastDelegate.Remove(_ehAfterEndCompoundAction2, value); }
		}

		#endregion


		/// <summary>
		/// The top of each stack is the next action to undo or redo.
		/// </summary>
		private LStack<IUndoableAction> _undoActionStack = new LStack<IUndoableAction>();
		private LStack<IUndoableAction> _redoActionStack = new LStack<IUndoableAction>();
		private bool _bRecording = true;
		/// <summary>
		/// The undo top at the last SetSavePoint; null means the save was made with an empty undo
		/// stack.
		/// </summary>
		private IUndoableAction _savePoint;
		/// <summary>
		/// Depth of nested Begin calls; non-zero exactly while _compoundAction is set.
		/// </summary>
		private int _nOpenCompoundActions;
		private CompoundUndoableAction _compoundAction;
		private bool _bInUndo;
		private bool _bInRedo;
		/// <summary>
		/// Set only while AfterEndCompoundAction handlers run, so that InCompoundAction reads false
		/// for them.
		/// </summary>
		private bool _bInOnAfterEndCompoundAction;
		
		private WeakMulticastDelegate _ehActionPerformed;
		private WeakMulticastDelegate _ehActionUndone;
		private WeakMulticastDelegate _ehActionRedone;
		private WeakMulticastDelegate _ehBeforeBeginCompoundAction;
		private WeakMulticastDelegate _ehAfterEndCompoundAction;
		private WeakMulticastDelegate _ehAfterEndCompoundAction2;
		private WeakMulticastDelegate _ehBeforeActionUndo;
		private WeakMulticastDelegate _ehBeforeActionRedo;
	}
}
