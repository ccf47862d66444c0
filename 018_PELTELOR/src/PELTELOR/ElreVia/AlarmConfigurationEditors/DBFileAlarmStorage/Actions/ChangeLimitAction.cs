using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Actions
{
    /// <summary>
    /// An undoable switch between limit types. The new limit is created once in the constructor, so
    /// every Redo reapplies that same instance and its values.
    /// </summary>
    internal sealed class ChangeLimitAction : AbstractAction, IUndoableAction
    {
        /// <summary>
        /// Internal map that maps the IFileLimit encumeration type to an instance creator function
        /// </summary>
        private static readonly Dictionary<FileLimit, Func<IFileLimit>> s_MapFileLimitToCreatorFunc;
        /// <summary>
        /// Internal variables.
        /// </summary>
        private IFileLimit           _oldFileLimit;
        /// <summary>
        /// Internal variables.
        /// </summary>
        private IFileLimit           _newFileLimit;

        /// <summary>
        /// Static constructor.
        /// </summary>
        static ChangeLimitAction()
        {
            s_MapFileLimitToCreatorFunc = new Dictionary<FileLimit, Func<IFileLimit>>();
            // Only these three limit types can be created. Any other value gives a null new limit.
            s_MapFileLimitToCreatorFunc.Add(FileLimit.FileLimit_None, APEnvironment.CreateNoLimit);
            s_MapFileLimitToCreatorFunc.Add(FileLimit.FileLimit_CountRecords, APEnvironment.CreateCountRecordsLimit);
            s_MapFileLimitToCreatorFunc.Add(FileLimit.FileLimit_StorageSize, APEnvironment.CreateStorageSizeLimit);
        }

        /// <summary>
        /// Initializes the internal variables
        /// </summary>
        /// <param name="oldFileLimit">Old limit instance</param>
        /// <param name="newFileLimit">New limit type encumeration</param>
        /// <see cref="IDatabaseFileAlarmStorageObjectModel"/>
        /// <see cref="IDatabaseFileAlarmStorageObjectEditorModelListener"/>
        internal ChangeLimitAction(IFileLimit oldFileLimit, FileLimit newFileLimit, IDatabaseFileAlarmStorageObjectModel databaseFileAlarmStorageObjectModel, IDatabaseFileAlarmStorageObjectEditorModelListener databaseFileAlarmStorageObjectEditorModelListener) :
            base(databaseFileAlarmStorageObjectModel, databaseFileAlarmStorageObjectEditorModelListener)
        {
            _oldFileLimit = oldFileLimit;
            // If the FileLimit value is not in the map, this is null, and Redo would then fail
            // when it reads limit.Type.
            _newFileLimit = CreateInstance(newFileLimit);
        }

        #region IUndoableAction impl

        public string Description
        {
            get { return string.Format(Strings.ChangeFileLimitAction_Description, _oldFileLimit, _newFileLimit); }
        }

        public object Undo()
        {
            return SetFileLimit(_oldFileLimit);
        }

        public object Redo()
        {
            return SetFileLimit(_newFileLimit);
        }
        #endregion

        /// <summary>
        /// Creates a new instance for specified limit encumeration type
        /// </summary>
        /// <param name="type">Encumeration type</param>
        /// <returns>New instance of specified limit encumeration type</returns>
        private IFileLimit CreateInstance(FileLimit type)
        {
            IFileLimit limit = null;

            Func<IFileLimit> createLimitFunc = null;
            if (s_MapFileLimitToCreatorFunc.TryGetValue(type, out createLimitFunc))
            {
                limit = createLimitFunc();
            }
            return limit;
        }

        /// <summary>
        /// Set the type of a file limit
        /// </summary>
        /// <param name="limit">File limit to set</param>
        /// <returns>The editor position to set the cursor to</returns>
        private EditorPosition SetFileLimit(IFileLimit limit)
        {
            // The model is set first, then the editor's enabled state is updated, and then the
            // fields are refreshed. Values from the inactive limit type are shown as 0 or Byte.
            _databaseFileAlarmStorageObjectModel.DatabaseFileAlarmStorageObjectToModify.FileLimit = limit;

            _databaseFileAlarmStorageObjectEditorModelListener.LimitChanged(limit.Type);
            EnableComponents(limit.Type, _databaseFileAlarmStorageObjectEditorModelListener);

            ulong ulCountRecords = 0;
            ulong ulSize = 0;
            StorageSizeUnit unit = StorageSizeUnit.Bytes;

            switch (limit.Type)
            {
                case FileLimit.FileLimit_CountRecords:
                    ICountRecordsLimit countRecordsLimit = limit as ICountRecordsLimit;
                    if (null != countRecordsLimit)
                    {
                        ulCountRecords = countRecordsLimit.CountRecords;
                    }
                    break;

                case FileLimit.FileLimit_StorageSize:
                    IStorageSizeLimit storageSizeLimit = limit as IStorageSizeLimit;
                    if (null != storageSizeLimit)
                    {
                        ulSize = storageSizeLimit.Size;
                        unit = storageSizeLimit.Unit;
                    }
                    break;

                case FileLimit.FileLimit_None:
                    break;

                default:
                    break;
            }

            _databaseFileAlarmStorageObjectEditorModelListener.CountRecordsChanged(ulCountRecords);
            _databaseFileAlarmStorageObjectEditorModelListener.StorageSizeChanged(ulSize);
            _databaseFileAlarmStorageObjectEditorModelListener.StorageSizeUnitChanged(unit);
            return GetEditorPosition(limit.Type);
        }

        /// <summary>
        /// Gets the cursor position for the specified file limit
        /// </summary>
        /// <param name="limit">File limit</param>
        /// <returns>Cursor position</returns>
        private EditorPosition GetEditorPosition(FileLimit limit)
        {
            // A limit type outside the three known ones keeps the cursor at Undefined.
            EditorPosition position = EditorPosition.Undefined;

            switch (limit)
            {
                case FileLimit.FileLimit_None:
                    position = EditorPosition.NoLimit;
                    break;
                case FileLimit.FileLimit_CountRecords:
                    position = EditorPosition.CountRecords;
                    break;
                case FileLimit.FileLimit_StorageSize:
                    position = EditorPosition.MaximumStorage;
                    break;
            }

            return position;
        }

        /// <summary>
        /// Enables associated components depending on the limit 
        /// </summary>
        /// <param name="limit">File limit type</param>
        /// <param name="databaseFileAlarmStorageObjectEditorModelListener">Interface for the database file alarm storage object editor</param>
        /// <see cref="IDatabaseFileAlarmStorageObjectEditorModelListener"/>
        internal static void EnableComponents(FileLimit limit, IDatabaseFileAlarmStorageObjectEditorModelListener databaseFileAlarmStorageObjectEditorModelListener)
        {
            // Size and unit are editable only for a storage-size limit, and the record count only
            // for a record-count limit. Every type except "none" also turns on the circular
            // buffer.
            databaseFileAlarmStorageObjectEditorModelListener.SetEnabled(EditorPosition.MaximumStorageValue, FileLimit.FileLimit_StorageSize == limit);
            databaseFileAlarmStorageObjectEditorModelListener.SetEnabled(EditorPosition.MaximumStorageUnit, FileLimit.FileLimit_StorageSize == limit);
            databaseFileAlarmStorageObjectEditorModelListener.SetEnabled(EditorPosition.CountRecordsValue, FileLimit.FileLimit_CountRecords == limit);
            databaseFileAlarmStorageObjectEditorModelListener.CircularBufferChanged(FileLimit.FileLimit_None != limit);
        }
    }
}
