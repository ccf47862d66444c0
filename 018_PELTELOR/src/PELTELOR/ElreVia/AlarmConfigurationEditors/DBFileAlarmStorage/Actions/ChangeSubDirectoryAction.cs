/*
 * Records one change of the alarm storage subdirectory as an undoable step that keeps both the
 * previous and the new string. Undo and Redo each write the matching string into the storage
 * object being modified and tell the editor listener so the view follows. Both return the
 * subdirectory position for the cursor.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Actions
{
    internal sealed class ChangeSubDirectoryAction : AbstractAction, IUndoableAction
    {
        /// <summary>
        /// Internal variables.
        /// </summary>
        private string _stOldSubDirectory;
        /// <summary>
        /// Internal variables.
        /// </summary>
        private string _stNewSubDirectory;

        /// <summary>
        /// Initializes the internal variables
        /// </summary>
        /// <param name="stOldSubDirectory">Old subdirectory</param>
        /// <param name="stNewSubDirectory">New subdirectory</param>
        /// <see cref="IDatabaseFileAlarmStorageObjectModel"/>
        /// <see cref="IDatabaseFileAlarmStorageObjectEditorModelListener"/>
        internal ChangeSubDirectoryAction(string stOldSubDirectory, string stNewSubDirectory, IDatabaseFileAlarmStorageObjectModel databaseFileAlarmStorageObjectModel, IDatabaseFileAlarmStorageObjectEditorModelListener databaseFileAlarmStorageObjectEditorModelListener) :
            base(databaseFileAlarmStorageObjectModel, databaseFileAlarmStorageObjectEditorModelListener)
        {
            _stOldSubDirectory = stOldSubDirectory;
            _stNewSubDirectory = stNewSubDirectory;
        }

        #region IUndoableAction impl

        /// <summary>
        /// Both strings fill placeholders 0 and 1 of the resource text, so a null subdirectory
        /// appears as empty text.
        /// </summary>
        public string Description
        {
            get { return string.Format(Strings.ChangeSubdirectoryAction_Description, _stOldSubDirectory, _stNewSubDirectory); }
        }

        public object Undo()
        {
            // The model is written before the listener is notified, so the editor reacts to a
            // value that is already stored; Redo keeps the same order.
            _databaseFileAlarmStorageObjectModel.DatabaseFileAlarmStorageObjectToModify.SubDirectory = _stOldSubDirectory;
            _databaseFileAlarmStorageObjectEditorModelListener.SubDirectoryChanged(_stOldSubDirectory);
            return EditorPosition.SubDirectory;
        }

        public object Redo()
        {
            _databaseFileAlarmStorageObjectModel.DatabaseFileAlarmStorageObjectToModify.SubDirectory = _stNewSubDirectory;
            _databaseFileAlarmStorageObjectEditorModelListener.SubDirectoryChanged(_stNewSubDirectory);
            return EditorPosition.SubDirectory;
        }
        #endregion
    }
}
