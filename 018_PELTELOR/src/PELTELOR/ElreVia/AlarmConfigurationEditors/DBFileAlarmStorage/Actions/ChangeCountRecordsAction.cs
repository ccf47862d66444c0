using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Actions
{
    /// <summary>
    /// An undoable change to the record-count limit. It assumes the current file limit is a
    /// record-count limit.
    /// </summary>
    internal sealed class ChangeCountRecordsAction : AbstractAction, IUndoableAction
    {
        /// <summary>
        /// Internal variables.
        /// </summary>
        private ulong _ulOldCountRecords;
        /// <summary>
        /// Internal variables.
        /// </summary>
        private ulong _ulNewCountRecords;

        /// <summary>
        /// Initializes the internal variables
        /// </summary>
        /// <param name="ulOldCountRecords">Old count of records</param>
        /// <param name="ulNewCountRecords">New count of records</param>
        /// <see cref="IDatabaseFileAlarmStorageObjectModel"/>
        /// <see cref="IDatabaseFileAlarmStorageObjectEditorModelListener"/>
        internal ChangeCountRecordsAction(ulong ulOldCountRecords, ulong ulNewCountRecords, IDatabaseFileAlarmStorageObjectModel databaseFileAlarmStorageObjectModel, IDatabaseFileAlarmStorageObjectEditorModelListener databaseFileAlarmStorageObjectEditorModelListener) :
          base(databaseFileAlarmStorageObjectModel, databaseFileAlarmStorageObjectEditorModelListener)
        {
            _ulOldCountRecords = ulOldCountRecords;
            _ulNewCountRecords = ulNewCountRecords;
        }

        #region IUndoableAction impl

        public string Description
        {
            get { return string.Format(Strings.ChangeCountRecordsAction_Description, _ulOldCountRecords, _ulNewCountRecords); }
        }

        public object Undo()
        {
            // Undo and Redo both update the model first and then notify the editor. They return
            // the cursor position for the editor.
            return SetCountRecords(_ulOldCountRecords);
        }

        public object Redo()
        {
            return SetCountRecords(_ulNewCountRecords);
        }
        #endregion

        /// <summary>
        /// Sets the maximum count of records
        /// </summary>
        /// <param name="ulCountRecords">Number of records</param>
        /// <returns>The editor position to set the cursor to</returns>
        private EditorPosition SetCountRecords(ulong ulCountRecords)
        {
            (_databaseFileAlarmStorageObjectModel.DatabaseFileAlarmStorageObjectToModify.FileLimit as ICountRecordsLimit).CountRecords = ulCountRecords;
            _databaseFileAlarmStorageObjectEditorModelListener.CountRecordsChanged(ulCountRecords);

            return EditorPosition.CountRecordsValue;
        }
    }
}
