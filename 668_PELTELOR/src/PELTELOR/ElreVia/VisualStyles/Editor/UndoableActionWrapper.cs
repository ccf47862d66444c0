using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;

namespace PELTELOR.ElreVia.VisualStyles.Editor 
{
    /// <summary>
    /// Wraps a <see cref="IUndoableActionGAC"/> within a <see cref="IUndoableAction"/>
    /// </summary>
    public class UndoableActionWrapper : IUndoableAction
    {
        #region lifecycle

        /// <summary>
        /// Create wrapping undoable action
        /// </summary>
        /// <param name="undoableActionGGAC">the action to wrap</param>
        public UndoableActionWrapper(IUndoableActionGAC undoableActionGGAC)
        {
            if (undoableActionGGAC == null)
            {
                throw new ArgumentNullException("undoableActionGGAC");
            }

            // Every member forwards to this inner action. Wrapping is one-way, so converting an
            // action back and forth nests a new wrapper each time.
            _undoableActionGAC = undoableActionGGAC;
        }

        #endregion

        #region IUndoableAction Members

        /// <summary>
        /// Description of the undoable Action
        /// </summary>
        public string Description
        {
            get
            {
                return _undoableActionGAC.Description;
            }
        }

        /// <summary>
        /// Checks, if another action can be merged with this one.
        /// </summary>
        /// <param name="action"><see cref="IUndoableAction"/> that should be merged with this one.</param>
        /// <returns>True if the action is merged.</returns>
        public bool Merge(IUndoableAction action)
        {
            //overloading IUndoableAction.Merge does not work with shared assemblies.
            //so instead use a class that has a full-qualified name, therefore allowing overloading.
            return _undoableActionGAC.Merge(new UndoableActionWrapperGAC(action));
        }

        /// <summary>
        /// Executes the redo of an action.
        /// </summary>
        /// <returns>Redo result.</returns>
        public object Redo()
        {
            // The result is passed through unchanged.
            return _undoableActionGAC.Redo();
        }

        /// <summary>
        /// Executes the undo of an action.
        /// </summary>
        /// <returns>Undo result.</returns>
        public object Undo()
        {
            return _undoableActionGAC.Undo();
        }

        #endregion

        /// <summary>
        /// Merge hands the inner action a new UndoableActionWrapperGAC around its argument. The
        /// inner action therefore sees the wrapper's type and not the caller's action class, and a
        /// type test on the argument inside the wrapped Merge matches the wrapper.
        /// </summary>
        private readonly IUndoableActionGAC _undoableActionGAC;
    }

    /// <summary>
    /// Wraps a <see cref="IUndoableAction"/> within a <see cref="IUndoableActionGAC"/>
    /// </summary>
    public class UndoableActionWrapperGAC : IUndoableActionGAC
    {
        #region lifecycle

        /// <summary>
        /// Create wrapping undoable action
        /// </summary>
        /// <param name="undoableAction">the action to wrap</param>
        public UndoableActionWrapperGAC(IUndoableAction undoableAction)
        {
            if (undoableAction == null)
            {
                throw new ArgumentNullException("undoableAction");
            }

            _undoableAction = undoableAction;
        }

        #endregion

        #region IUndoableActionGAC Members

        /// <summary>
        /// Description of the undoable Action
        /// </summary>
        public string Description
        {
            get { return _undoableAction.Description; }
        }

        /// <summary>
        /// Checks, if another action can be merged with this one.
        /// </summary>
        /// <param name="action"><see cref="IUndoableActionGAC"/> that should be merged with this one.</param>
        /// <returns>True if the action is merged.</returns>
        public bool Merge(IUndoableActionGAC action)
        {
            //overloading IUndoableAction.Merge does not work with shared assemblies.
            //so instead use a class that has a full-qualified name, therefore allowing overloading.
            return _undoableAction.Merge(new UndoableActionWrapper(action));
        }

        /// <summary>
        /// Executes the redo of an action.
        /// </summary>
        /// <returns>Redo result.</returns>
        public object Redo()
        {
            return _undoableAction.Redo();
        }

        /// <summary>
        /// Executes the undo of an action.
        /// </summary>
        /// <returns>Undo result.</returns>
        public object Undo()
        {
            return _undoableAction.Undo();
        }

        #endregion

        /// <summary>
        /// Merge wraps its argument in a new UndoableActionWrapper, mirroring the other adapter, so
        /// the wrapped action never receives the caller's object directly.
        /// </summary>
        private readonly IUndoableAction _undoableAction;
    }
}
