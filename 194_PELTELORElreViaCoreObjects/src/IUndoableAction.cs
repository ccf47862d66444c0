using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	/// <summary>
	/// provides an undo function to be used with the IUndoManager
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IUndoableAction
	{
		/// <summary>
		/// returns the description of the action
		/// </summary>
		string Description { get; }
		/// <summary>
		/// Undo
		/// </summary>
		object Undo();
		/// <summary>
		/// Redo
		/// </summary>
		object Redo();
		/// <summary>
		/// This function should append the action to be merged with the action  to be moved
		/// to the same IUndoableAction as this action was, not to the original action.
		/// </summary>
		/// <param name="action">it must be an action of the same type as this action, next to this action</param>
		/// <returns>true if merged the other action with this action; false if didn't want to merge</returns>
		bool Merge	(IUndoableAction action);
	}

    /// <summary>
    /// extension for <see cref="IUndoableAction"/>
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    public interface IUndoableAction2 : IUndoableAction
    {
        /// <summary>
        /// Indicates whether Undo operation can be executed without an exception (only to be applied in absolutely save environment!)
        /// </summary>
        /// <returns>true if Undo possible</returns>
        bool CheckUndo();

        /// <summary>
        /// Indicates whether Redo operation can be executed without an exception (only to be applied in absolutely save environment!)
        /// </summary>
        /// <returns>true if Redo possible</returns>
        bool CheckRedo();
    }
	
    /// <summary>
    /// provides an undo function to be used with the IUndoManager
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    public interface IUndoManager
    {
        /// <summary>
        /// returns whether the IUndoManager records an undo event
        /// </summary>		
        bool Recording { get; }

        /// <summary>
        /// Removes all actions from manager
        /// </summary>
        void Clear();
        /// <summary>
        /// returns whether there are some actions in the internal lists to be undone
        /// </summary>
        bool CanUndo { get; }
        /// <summary>
        /// returns whether there are some actions in the internal undo lists to be redone
        /// </summary>
        bool CanRedo { get; }
        /// <summary>
        /// returns the name of the action to be undone next
        /// </summary>
        string NextUndoAction { get; }
        /// <summary>
        /// returns the name of the action to be redone next
        /// </summary>
        string NextRedoAction { get; }
        /// <summary>
        /// returns names of all undo actions
        /// </summary>
        string[] UndoActions { get; }
        /// <summary>
        /// returns names of all redo actions
        /// </summary>
        string[] RedoActions { get; }
        /// <summary>
        /// undoes the actions where the current position is set back, the compund actions are being treaten as one action
        /// all changes produced by actions called after calling this are not recorded!
        /// </summary>
        object Undo();
        /// <summary>
        /// opposite operation for the Undo()
        /// </summary>
        object Redo();
        /// <summary>
        /// compound actions - calling this method an IUndoableAction to be added to the internal list will not be added to the list,
        /// but the action to be added to the current IUndoableAction
        /// for doing nesting too, compound actions have its own nesting management
        /// </summary>
        /// <param name="stDescription"></param>
        void BeginCompoundAction(string stDescription);
        /// <summary>
        /// calling this method an IUndoableAction to be added to the internal list will not be added to the list, but the action to be added to the current IUndoableAction
        /// </summary>
        void EndCompoundAction();
        /// <summary>
        /// returns whether there is an own manager for compount actions
        /// </summary>
        bool InCompoundAction { get; }

        /// <summary>
        /// returns whether the manager is processing the undo operation so that the standard UndoLists are unavailable
        /// </summary>
        bool InUndo { get; }
        /// <summary>
        /// returns whether the manager is processing the redo operation so that the standard UndoLists are unavailable
        /// </summary>		
        bool InRedo { get; }

        /// <summary>
        /// adds an action, calls its Merge function with just added action as the parameter
        /// </summary>
        /// <param name="action"></param>
        void AddAction(IUndoableAction action);
        /// <summary>
        /// sets Dirty to false
        /// </summary>
        void SetSavePoint();
        /// <summary>
        /// returns true if there are changes since the last save point
        /// </summary>
        bool Dirty { get; }

        /// <summary>
        /// occurs when after a new action was added
        /// </summary>
        event UndoEventHandler ActionPerformed;
        /// <summary>
        /// occurs when after undoing an action
        /// </summary>
        event UndoEventHandler ActionUndone;
        /// <summary>
        /// occurs when after redoing an action
        /// </summary>
        event UndoEventHandler ActionRedone;
    }

    /// <summary>
    /// extended IUndoManager interface
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    public interface IUndoManager2 : IUndoManager
    {
        /// <summary>
        /// occurs before a compound action started (only for top-level)
        /// </summary>
        event EventHandler BeforeBeginCompoundAction;

        /// <summary>
        /// occurs when after the current compound action ended (only for top-level)
        /// </summary>
        event EventHandler AfterEndCompoundAction;
    }

    /// <summary>
    /// extended IUndoManager interface
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    public interface IUndoManager3 : IUndoManager2
    {
        /// <summary>
        /// Remove last action
        /// </summary>
        void RemoveLastAction();
    }

    /// <summary>
    /// extended IUndoManager interface
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    public interface IUndoManager4 : IUndoManager3
    {
        /// <summary>
        /// occurs when after the current compound action ended (only for top-level)
        /// </summary>
        event EventHandler AfterEndCompoundAction2;
    }

    /// <summary>
    /// extended IUndoManager interface
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    public interface IUndoManager5 : IUndoManager4
    {
        /// <summary>
        /// occurs when before undoing an action
        /// </summary>
        event UndoEventHandler BeforeActionUndo;

        /// <summary>
        /// occurs when before redoing an action
        /// </summary>
        event UndoEventHandler BeforeActionRedo;
    }

    /// <summary>
    /// extended IUndoManager interface
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    public interface IUndoManager6 : IUndoManager5
    {
        /// <summary>
        /// occurs when after failed undoing an action
        /// </summary>
        event UndoEventHandler ActionUndoFailed;

        /// <summary>
        /// occurs when after failed redoing an action
        /// </summary>
        event UndoEventHandler ActionRedoFailed;
    }
}
