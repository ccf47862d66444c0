/*
 * Reads and writes the byte content of a track file object held by the platform's object manager,
 * identified by project handle and GUID. Construction calls Load at once, so a missing or wrongly
 * typed object makes the constructor throw. Load and both Save overloads record the checksum and
 * time code of the content last loaded or written, and callers read these back through
 * LastWrittenChecksum and LastWrittenTimeCode. Flush writes no data; it only checks the object and
 * asks the platform to reload its editors.
 */
namespace Lanrovel.PlcDesigner.CamEditor.Plugin.CamEditor
{
    using System;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;

    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.PlcDesigner.CamEditor.Contracts;

    internal class DataStorageHandler : IDataStorageHandlerWithGuid
    {
        private readonly int _projectHandle;
        /// <summary>
        /// Passed as the sender when a save is committed, while the handler itself is the sender
        /// when an unfinished modification is handed back.
        /// </summary>
        private readonly object _editor;
        private readonly Guid _storageObjectId;
        private int _lastWrittenCheckSum;
        private int _lastWrittenTimeCode;

        internal int ProjectHandle
        {
            get { return this._projectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return this._storageObjectId; }
        }

        /// <summary>
        /// Leaves EditorDataObject null.
        /// </summary>
        internal DataStorageHandler(int projectHandle, Guid storageObjectId, object editor) : this(projectHandle, storageObjectId, editor, null)
        {
        }

        internal DataStorageHandler(int projectHandle, Guid storageObjectId, object editor, IEditorDataObject editorDataObject)
        {
            this._projectHandle = projectHandle;
            this._editor = editor;
            this._storageObjectId = storageObjectId;
            this.EditorDataObject = editorDataObject;

            // Load's return value is discarded here; the call only verifies the object and fills
            // the last-written checksum and time code.
            this.Load();
        }

        public void Save(byte[] data, int timeCode)
        {
            // Without modify permission the save returns silently: nothing is written and the
            // last-written values keep their previous state.
            if (!Common.HasPermission(this._projectHandle, this._storageObjectId, ObjectPermissionKind.Modify))
            {
                return;
            }

            IMetaObject metaObject = Common.ObjectManager.GetObjectToModify(this._projectHandle, this._storageObjectId);

            if (metaObject == null)
            {
                throw new DataHandlerException("Data container object not available.");
            }

            try
            {
                ITrackFile trackFile = metaObject.Object as ITrackFile;
                if (trackFile == null)
                {
                    throw new DataHandlerException("Data container object is not of correct type.");
                }

                trackFile.FileContent = data;
                trackFile.TimeCode = timeCode;
                // Read after the new content and time code are assigned, so it is the checksum the
                // track file reports for the data just written.
                this._lastWrittenCheckSum = trackFile.Checksum;
                this._lastWrittenTimeCode = timeCode;

                // Commits the change with the editor as sender; the finally block below handles
                // the case where the object is still open for modification, such as when the type
                // check throws.
                Common.ObjectManager.SetObject(metaObject, true, this._editor);
            }
            finally
            {
                if (metaObject.IsToModify)
                {
                    Common.ObjectManager.SetObject(metaObject, false, this);
                }
            }
        }

        /// <summary>
        /// Same as the two-argument Save, but also stores the required point count when the object
        /// implements ICamTrack2; for any other track file that argument is ignored without error.
        /// </summary>
        public void Save(byte[] data, int timeCode, int requiredAmountOfPoints)
        {
            if (!Common.HasPermission(this._projectHandle, this._storageObjectId, ObjectPermissionKind.Modify))
            {
                return;
            }

            IMetaObject metaObject = Common.ObjectManager.GetObjectToModify(this._projectHandle, this._storageObjectId);

            if (metaObject == null)
            {
                throw new DataHandlerException("Data container object not available.");
            }

            try
            {
                ITrackFile trackFile = metaObject.Object as ITrackFile;
                if (trackFile == null)
                {
                    throw new DataHandlerException("Data container object is not of correct type.");
                }

                trackFile.FileContent = data;
                trackFile.TimeCode = timeCode;
                this._lastWrittenCheckSum = trackFile.Checksum;
                this._lastWrittenTimeCode = timeCode;

                ICamTrack2 camTrack2 = metaObject.Object as ICamTrack2;
                if (camTrack2 != null)
                {
                    camTrack2.RequiredAmountOfPoints = requiredAmountOfPoints;
                }

                Common.ObjectManager.SetObject(metaObject, true, this._editor);
            }
            finally
            {
                if (metaObject.IsToModify)
                {
                    Common.ObjectManager.SetObject(metaObject, false, this);
                }
            }
        }

        public byte[] Load()
        {
            IMetaObject metaObject = Common.ObjectManager.GetObjectToRead(this._projectHandle, this._storageObjectId);

            if (metaObject == null)
            {
                throw new DataHandlerException("Data container object not available.");
            }

            ITrackFile trackFile = metaObject.Object as ITrackFile;
            if (trackFile == null)
            {
                throw new DataHandlerException("Data container object is not of correct type.");
            }

            // Reset from the stored object, so after a load the values reflect what is stored
            // rather than what this handler last saved.
            this._lastWrittenCheckSum = trackFile.Checksum;
            this._lastWrittenTimeCode = trackFile.TimeCode;

            return trackFile.FileContent;
        }

        /// <exception cref="DataHandlerException" />
        public void Flush()
        {
            // dirty: force editor reload to deactivate the broken data management of the faulty design time environment
            IMetaObject metaObject = Common.ObjectManager.GetObjectToRead(this._projectHandle, this._storageObjectId);
            if (metaObject == null)
            {
                throw new DataHandlerException("Data container object not available.");
            }

            // Only validates the type; the object is not otherwise used before the reload.
            var check = metaObject.Object as ITrackFile;
            if (check == null)
            {
                throw new DataHandlerException("Data container object is not of correct type.");
            }

            Common.ReloadEditorsOnce(metaObject);
        }

        public int LastWrittenChecksum
        {
            get { return this._lastWrittenCheckSum; }
        }

        public int LastWrittenTimeCode
        {
            get { return this._lastWrittenTimeCode; }
        }

        public bool IsDataSavingAllowed
        {
            get
            {
                // Constant; permission is checked separately inside each Save.
                return true;
            }
        }

        public IEditorDataObject EditorDataObject { get; private set; }
    }
}
