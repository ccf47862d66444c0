/*
 * Groups several undoable actions into one undo step. AddAction appends them in order, Undo runs
 * them from last to first, and Redo runs them from first to last; each returns the result of the
 * last action it ran.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.UndoManager
{
	class CompoundUndoableAction : IUndoableAction
	{
		internal CompoundUndoableAction(string stDescription)
		{
			_stDescription = stDescription;
		}

		public string Description
		{ 
			get { return _stDescription; }
		}

		public object Undo()
		{
			object ret = null;
			// Runs in reverse so that the latest change is taken back first; an empty group
			// returns null.
			for (int i = _undoableActionList.Count - 1; i >= 0; --i)
				ret = _undoableActionList[i].Undo();
			return ret;
		}

		public object Redo()
		{
			object ret = null;
			for (int i = 0; i < _undoableActionList.Count; ++i)
				ret = _undoableActionList[i].Redo();
			return ret;
		}

		public bool Merge(IUndoableAction action)
		{
			// Never absorbs a following action, so each group stays a separate step.
			return false;
		}
		
		internal void AddAction(IUndoableAction action)
		{
			if (action == null)
				throw new ArgumentNullException("action");

			_undoableActionList.Add(action);
		}
		
		internal void RemoveLastAction()
		{
			if (_undoableActionList.Count == 0)
				throw new InvalidOperationException("No action available for removal.");

			_undoableActionList.RemoveAt(_undoableActionList.Count - 1);
		}
		
		private string _stDescription;
		private LList<IUndoableAction> _undoableActionList = new LList<IUndoableAction>();
	}
}
