using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Actions
{
    /// <summary>
    /// An undoable change to the unit of the storage-size limit. The numeric size itself stays the
    /// same.
    /// </summary>
    internal sealed class ChangeStorageSizeUnitAction : AbstractAction, IUndoableAction
    {
        /// <summary>
        /// Internal variables.
        /// </summary>
        private StorageSizeUnit _oldUnit;
        /// <summary>
        /// Internal variables.
        /// </summary>
        private StorageSizeUnit _newUnit;

        /// <summary>
        /// Initializes the internal variables
        /// </summary>
        /// <param name="oldUnit">Old storage size unit</param>
        /// <param name="newUnit">New storage size unit</param>
        /// <see cref="IDatabaseFileAlarmStorageObjectModel"/>
        /// <see cref="IDatabaseFileAlarmStorageObjectEditorModelListener"/>
        internal ChangeStorageSizeUnitAction(StorageSizeUnit oldUnit, StorageSizeUnit newUnit, IDatabaseFileAlarmStorageObjectModel databaseFileAlarmStorageObjectModel, IDatabaseFileAlarmStorageObjectEditorModelListener databaseFileAlarmStorageObjectEditorModelListener) :
            base(databaseFileAlarmStorageObjectModel, databaseFileAlarmStorageObjectEditorModelListener)
        {
            _oldUnit = oldUnit;
            _newUnit = newUnit;
        }

        #region IUndoableAction impl

        public string Description
        {
            get { return string.Format(Strings.ChangeStorageSizeUnitAction_Description, _oldUnit, _newUnit); }
        }

        public object Undo()
        {
            // Requires the current file limit to be a storage-size limit. With any other limit
            // type, the 'as' cast gives null and the write throws.
            return SetUnit(_oldUnit);
        }

        public object Redo()
        {
            return SetUnit(_newUnit);
        }
        #endregion

        /// <summary>
        /// Sets the unit for the maximum storage size
        /// </summary>
        /// <param name="unit">New unit of the maximum storage size</param>
        /// <returns>The editor position to set the cursor to</returns>
        private EditorPosition SetUnit(StorageSizeUnit unit)
        {
            (_databaseFileAlarmStorageObjectModel.DatabaseFileAlarmStorageObjectToModify.FileLimit as IStorageSizeLimit).Unit = unit;
            _databaseFileAlarmStorageObjectEditorModelListener.StorageSizeUnitChanged(unit);

            return EditorPosition.MaximumStorageUnit;
        }
    }
}
