using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	/// <summary>
	/// provides additional information for the undo events
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedClass()]
	public class UndoEventArgs : EventArgs
	{
		private IUndoableAction _action;
		/// <summary>
		/// Holds the object returned by the action's Undo or Redo; each action decides its type,
		/// this class does not.
		/// </summary>
		private object _result;

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="action">new current action</param>
		public UndoEventArgs(IUndoableAction action, object result)
		{
			// Fields are assigned only here, so every listener sees the same values.
			_action = action;
			_result = result;
		}

		/// <summary>
		/// returns the new current undo action
		/// </summary>
		public IUndoableAction Action
		{
			get { return _action; }
		}

		/// <summary>
		/// Result of Undo/Redo
		/// </summary>
		public object Result
		{
			get { return _result; }
		}
	}

    /// <summary>
    /// provides additional information for the undo events
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedClass()]
    public class UndoEventArgs2 : UndoEventArgs
    {
        /// <summary>
        /// Handlers receive this only as UndoEventArgs through UndoEventHandler, so they must cast
        /// to reach the exception.
        /// </summary>
        private Exception _exception;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="action">new current action</param>
        public UndoEventArgs2(IUndoableAction action, object result, Exception exception)
            : base(action, result)
        {
            _exception = exception;
        }

        /// <summary>
        /// returns the exception of the undo or redo operation
        /// </summary>
        public Exception Exception
        {
            get { return _exception; }
        }
    }

	/// <summary>
	/// signature of undo event handlers
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedDelegate()]
	public delegate void UndoEventHandler(object sender, UndoEventArgs e);
}
