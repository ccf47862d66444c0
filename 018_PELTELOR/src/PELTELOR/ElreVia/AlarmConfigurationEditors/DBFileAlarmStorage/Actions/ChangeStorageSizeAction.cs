using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Actions
{
    /// <summary>
    /// An undoable change to the maximum storage size. It assumes the current file limit is a
    /// storage-size limit.
    /// </summary>
    internal sealed class ChangeStorageSizeAction : AbstractAction, IUndoableAction
    {
        /// <summary>
        /// Internal variables.
        /// </summary>
        private ulong _ulOldSize;
        /// <summary>
        /// Internal variables.
        /// </summary>
        private ulong _ulNewSize;

        /// <summary>
        /// Initializes the internal variables
        /// </summary>
        /// <param name="ulOldSize">Old size</param>
        /// <param name="ulNewSize">New size</param>
        /// <see cref="IDatabaseFileAlarmStorageObjectModel"/>
        /// <see cref="IDatabaseFileAlarmStorageObjectEditorModelListener"/>
        internal ChangeStorageSizeAction(ulong ulOldSize, ulong ulNewSize, IDatabaseFileAlarmStorageObjectModel databaseFileAlarmStorageObjectModel, IDatabaseFileAlarmStorageObjectEditorModelListener databaseFileAlarmStorageObjectEditorModelListener) :
            base(databaseFileAlarmStorageObjectModel, databaseFileAlarmStorageObjectEditorModelListener)
        {
            _ulOldSize = ulOldSize;
            _ulNewSize = ulNewSize;
        }

        #region IUndoableAction impl

        public string Description
        {
            get { return string.Format(Strings.ChangeStorageSizeAction_Description, _ulOldSize, _ulNewSize); }
        }

        public object Undo()
        {
            // The limit is cast with 'as' and written to directly. Any other limit type makes the
            // cast null, and the write then throws.
            return SetSize(_ulOldSize);
        }

        public object Redo()
        {
            return SetSize(_ulNewSize);
        }
        #endregion

        /// <summary>
        /// Set the maximum storage size using the specified value
        /// </summary>
        /// <param name="ulSize">Maximum storage size</param>
        /// <returns>The editor position to set the cursor to</returns>
        private EditorPosition SetSize(ulong ulSize)
        {
            (_databaseFileAlarmStorageObjectModel.DatabaseFileAlarmStorageObjectToModify.FileLimit as IStorageSizeLimit).Size = ulSize;
            _databaseFileAlarmStorageObjectEditorModelListener.StorageSizeChanged(ulSize);

            return EditorPosition.MaximumStorageValue;
        }
    }
}
