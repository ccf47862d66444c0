/*
 * Keeps per-transaction snapshots of objects so that a rolled-back transaction can put them back.
 * Store copies an object's meta stream and object data stream into randomly named files under the
 * project's working folder, once per Guid. RestoreAll rebuilds each snapshot that still has a meta
 * object and raises set and modified events for it, while CommitAll simply discards the snapshots.
 * Both end in DeleteTempFiles, which empties the two Guid-keyed dictionaries so the instance
 * starts clean for the next transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using ELREVIA.ProjectFormat;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager.V3ProjectFormat
{
    internal class V3TransactionObjectData : ITransactionObjectData
    {
        private readonly IProjectFacadeForStorage _project;
        private readonly V3ProjectFormat _projectFormat;
        /// <summary>
        /// Paired maps from object Guid to temp file paths; a Guid enters both together, so
        /// RestoreAll can look up one map using the other's keys.
        /// </summary>
        private readonly LDictionary<Guid, string> _metaDataFiles = new LDictionary<Guid, string>();
        private readonly LDictionary<Guid, string> _objectDataFiles = new LDictionary<Guid, string>();
        private readonly string _baseDirectory;

        internal V3TransactionObjectData(IProjectFacadeForStorage project, V3ProjectFormat projectFormat)
        {
            if (project == null)
            {
                throw new ArgumentNullException(nameof(project));
            }
            _project = project;
            _projectFormat = projectFormat;

            _baseDirectory = Path.Combine(_project.WorkingFolder, "TransObjectData");
            if (!LongPathDirectory.Exists(_baseDirectory))
                LongPathDirectory.CreateDirectory(_baseDirectory, true, false); // prevent uninitialized dir if for example no objects exist
        }

        //called by transactionmanager when an object is changed
        //-> store information from objects that might need undo later
        public void Store(Guid objectGuid)
        {
            // Only the first snapshot per transaction is kept: if an object changes three times,
            // RestoreAll brings back the state from before the first change.
            if (_metaDataFiles.ContainsKey(objectGuid))
            {
                return;   // we have already stored this object during this transaction
            }

            string tempFileMeta;
            string tempFileObject;

            // Without a meta stream nothing is written or recorded, so RestoreAll will not touch
            // this Guid.
            if (_projectFormat.CreateMetaEntryInputStream(objectGuid) is Stream metaData)
            {
                tempFileMeta = Path.Combine(_baseDirectory, Path.GetRandomFileName());
                try
                {
                    using (Stream outMetaData = AuthFile.Create(tempFileMeta))
                    {
                        metaData.CopyTo(outMetaData);
                    }
                }
                finally
                {
                    // Closed in finally so the source stream is released even if creating or
                    // writing the temp file throws.
                    metaData.Close();
                }
            }
            else
            {
                return;
            }

            tempFileObject = Path.Combine(_baseDirectory, Path.GetRandomFileName());
            using (Stream objectData = _projectFormat.CreateObjectEntryInputStream(objectGuid))
            using (Stream outObjectData = AuthFile.Create(tempFileObject))
            {
                objectData.CopyTo(outObjectData);
            }

            // Recorded only after both copies finish, which keeps the two maps in step.
            _metaDataFiles[objectGuid] = tempFileMeta;
            _objectDataFiles[objectGuid] = tempFileObject;
        }

        //called by transactionmanager when rolled back transaction
        public void RestoreAll()
        {
            foreach (Guid objectGuid in _metaDataFiles.Keys)
            {
                // Objects no longer in the project are skipped, but their temp files are still
                // deleted below.
                if (!_project.MetaObjects.Contains(objectGuid))
                {
                    continue;
                }

                string tempFileMeta = _metaDataFiles[objectGuid];
                string tempFileObject = _objectDataFiles[objectGuid];
                using (Stream metaDataStream = AuthFile.OpenRead(tempFileMeta),
                              objectDataStream = AuthFile.OpenRead(tempFileObject))
                {
                    //create object that is restored
                    MetaObject metaObject = _projectFormat.FillMetaObject(objectGuid, metaDataStream, objectDataStream);

                    //we need an event that the object was readded
                    APEnvironment.ObjectMgr.RaiseObjectSet(new ObjectSetEventArgs(metaObject, true, metaObject.TimeStamp, true, this));
                    // The set event is raised before the modified event, and both are raised while
                    // the temp streams are still open.
                    APEnvironment.ObjectMgr.RaiseObjectModified(new ObjectModifiedEventArgs(metaObject.ProjectHandle, metaObject.ObjectGuid, this));
                }
            }

            DeleteTempFiles();
        }      

        //called by transactionmanager when transaction is done
        public void CommitAll()
        {
            DeleteTempFiles();
        }

        private void DeleteTempFiles()
        {
            foreach (string tempFile in _metaDataFiles.Values)
            {
                // Deletion errors are swallowed so that one failing file does not stop the
                // remaining deletions or the clearing of both maps.
                try { AuthFile.Delete(tempFile); }
                catch { }
            }

            foreach (string tempFile in _objectDataFiles.Values)
            {
                try { AuthFile.Delete(tempFile); }
                catch { }
            }

            _metaDataFiles.Clear();
            _objectDataFiles.Clear();
        }
    }
}
