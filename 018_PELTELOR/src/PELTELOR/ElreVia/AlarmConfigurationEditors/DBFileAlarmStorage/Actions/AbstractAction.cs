using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Actions
{
    /// <summary>
    /// Base class for all undoable actions in the runtime configuration editor
    /// </summary><remarks>Remark: not sure whether or not this is really necessary, since functions 'Merge' and 'Description' are only used by the IDE itself</remarks>
    /// <see cref="PELTELOR.ElreVia.Core.Objects.IUndoableAction"/>
    internal abstract class AbstractAction
    {
        /// <summary>
        /// Internal object for the runtime storage object to modify.
        /// </summary>
        /// <see cref="IDatabaseFileAlarmStorageObjectModel"/>
        protected IDatabaseFileAlarmStorageObjectModel _databaseFileAlarmStorageObjectModel;
        
        /// <summary>
        /// Internal object for the database file alarm storage object editor.
        /// </summary>
        /// <see cref="IDatabaseFileAlarmStorageObjectEditorModelListener"/>
        protected IDatabaseFileAlarmStorageObjectEditorModelListener _databaseFileAlarmStorageObjectEditorModelListener;

        /// <summary>
        /// Initializes the internal variables
        /// </summary>
        /// <param name="databaseFileAlarmStorageObjectModel">Interface for the database file alarm storage object to modify</param>
        /// <param name="databaseFileAlarmStorageObjectEditorModelListener">Interface for the database file alarm storage object editor</param>
        protected AbstractAction(IDatabaseFileAlarmStorageObjectModel databaseFileAlarmStorageObjectModel, IDatabaseFileAlarmStorageObjectEditorModelListener databaseFileAlarmStorageObjectEditorModelListener)
        {
            // Both references are stored as given and are not checked for null. Every subclass
            // dereferences them in Undo and Redo.
            _databaseFileAlarmStorageObjectModel = databaseFileAlarmStorageObjectModel;
            _databaseFileAlarmStorageObjectEditorModelListener = databaseFileAlarmStorageObjectEditorModelListener;
        }
        #region IUndoableAction impl

        // <doc>
        // <summary>Not used.</summary>
        // </doc>
        public bool Merge(IUndoableAction action)
        {
            // Always returns false, so consecutive actions are never merged. Each edit stays a
            // separate undo step.
            return false;
        }
        #endregion
    }
}
