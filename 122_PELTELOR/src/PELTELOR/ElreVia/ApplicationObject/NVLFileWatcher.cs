/*
 * Keeps one FileSystemWatcher per NVL object in the primary project whose linked path names an
 * existing directory, and asks that object to refresh its file link when the directory's contents
 * change. Setup subscribes to project-switch events and to object add, remove and modify events. A
 * switch first tears down every watcher, then rescans the new primary project. Watchers sit in a
 * dictionary keyed by watcher with the object GUID as value, guarded by locking that dictionary,
 * since file-system events arrive on other threads. Change notifications are handed to the primary
 * thread before the object is read and updated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.NVLObject;

namespace PELTELOR.ElreVia.ApplicationObject
{
    [TypeGuid("{93E24667-02BF-49DE-AD92-00D23D49C290}")]
    [SystemInterface("PELTELOR.ElreVia.ApplicationObject.GVLFileWatcher")]
    public class NVLFileWatcher : ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Maps each active watcher to the GUID of the NVL object it serves. AddWatcher allows at
        /// most one watcher per GUID, so lookups by GUID scan the entries one by one.
        /// </summary>
        private readonly Dictionary<FileSystemWatcher, Guid> _watchers = new Dictionary<FileSystemWatcher, Guid>();

        public NVLFileWatcher()
        {
        }
        
        #region ISystemInstanceRequiresInitialization Members

        /// <summary>
        /// Only subscribes to events and creates no watchers, so nothing is watched until a project
        /// switch or an object add or modify event arrives.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched += BeforePrimaryProjectSwitched;
            APEnvironment.Engine.Projects.AfterPrimaryProjectSwitched += AfterPrimaryProjectSwitched;

            APEnvironment.ObjectMgr.ObjectAdded += ObjectAdded;
            APEnvironment.ObjectMgr.ObjectRemoved += OjectRemoved;
            APEnvironment.ObjectMgr.ObjectModified += ObjectModified;
        }

        #endregion

        /// <summary>
        /// Clears every watcher before the switch, so no file event is resolved against the new
        /// primary project with a GUID from the old one.
        /// </summary>
        private void BeforePrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            DetachPrimaryProject();
        }

        private void AfterPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            AttachPrimaryProject();
        }
        
        /// <summary>
        /// Only objects of the primary project can have watchers, so removals elsewhere are
        /// ignored. Removing a GUID that has no watcher does nothing.
        /// </summary>
        private void OjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            if (e.MetaObject.ProjectHandle != PrimaryProjectHandle)
                return;
            RemoveWatcher(e.MetaObject.ObjectGuid);
        }

        private void RemoveWatcher(Guid guid)
        {
            lock (_watchers)
            {
                // The loop breaks out before Remove is called, so the key collection is not
                // changed while it is being enumerated.
                FileSystemWatcher watcher = null;
                foreach (FileSystemWatcher fsw in _watchers.Keys)
                    if (_watchers[fsw] == guid)
                    {
                        watcher = fsw;
                        break;
                    }
                if (watcher != null)
                {
                    Detach(watcher);
                    _watchers.Remove(watcher);
                }
            }
        }

        private void Detach(FileSystemWatcher watcher)
        {
            // Event raising is switched off before the handlers are unhooked, so no new callback
            // starts for this watcher.
            watcher.EnableRaisingEvents = false;
            watcher.Changed -= OnChanged;
            watcher.Created -= OnChanged;
            watcher.Deleted -= OnChanged;
            watcher.Renamed -= OnChanged;
        }

        private void ObjectAdded(object sender, ObjectEventArgs e)
        {
            if (e.ProjectHandle != PrimaryProjectHandle)
                return;
            // The event is dropped if the object can no longer be found, before its stub is read.
            if (!APEnvironment.ObjectMgr.ExistsObject(e.ProjectHandle, e.ObjectGuid))
                return;
            IMetaObjectStub addedObject = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

            // Unlike ObjectModified, an added object is watched whenever LinkedPath is non-empty,
            // without checking the import-from-file flag.
            if (typeof(INVLObject4).IsAssignableFrom(addedObject.ObjectType))
            {   // data type NVL
                INVLObject4 nvlObject = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid).Object as INVLObject4;
                if (!string.IsNullOrEmpty(nvlObject.LinkedPath))
                    AddWatcher(e.ObjectGuid, nvlObject.LinkedPath);
            }
        }

        private void AddWatcher(Guid guid, string stPath)
        {
            // A path that is not an existing directory, for example a path to a file, is skipped
            // silently and gets no watcher.
            if (Directory.Exists(stPath))
            {
                lock (_watchers)
                {
                    // If the GUID already has a watcher, that watcher is kept as it is, whatever
                    // stPath is now.
                    foreach (FileSystemWatcher watcher in _watchers.Keys)
                    {
                        if (_watchers[watcher] == guid)
                            return;
                    }
                    FileSystemWatcher theWatcher = new FileSystemWatcher();
                    // Only the directory itself is watched. File-name, directory-name and
                    // last-write changes, including renames, all go to OnChanged.
                    theWatcher.IncludeSubdirectories = false;
                    theWatcher.Path = stPath;
                    theWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite;
                    theWatcher.Changed += new FileSystemEventHandler(OnChanged);
                    theWatcher.Created += new FileSystemEventHandler(OnChanged);
                    theWatcher.Deleted += new FileSystemEventHandler(OnChanged);
                    theWatcher.Renamed += new RenamedEventHandler(OnChanged);
                    // The entry is stored before raising is enabled, so an early event already
                    // finds its GUID in OnChanged.
                    _watchers[theWatcher] = guid;
                    theWatcher.EnableRaisingEvents = true;
                }
            }
        }

        private void ObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            if (e.ProjectHandle != PrimaryProjectHandle)
                return;
            if (!APEnvironment.ObjectMgr.ExistsObject(e.ProjectHandle, e.ObjectGuid))
                return;
            IMetaObjectStub modifiedObject = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(INVLObject4).IsAssignableFrom(modifiedObject.ObjectType))
            {   // data type NVL
                INVLObject4 nvlObject = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid).Object as INVLObject4;
                bool bLinked;
                // A modify can add or drop a watcher. The watcher stays only while the
                // import-from-file flag is set and a linked path exists. Otherwise any existing
                // watcher for the GUID is removed.
                nvlObject.GetImportFromFile(out bLinked);
                if (bLinked && !string.IsNullOrEmpty(nvlObject.LinkedPath))
                    AddWatcher(e.ObjectGuid, nvlObject.LinkedPath);
                else
                    RemoveWatcher(e.ObjectGuid);
            }
        }
        #region Project switched
        
        /// <summary>
        /// Detaches the current primary project
        /// </summary>
        private void DetachPrimaryProject()
        {
			lock (_watchers)
			{
                // Detach only unhooks handlers and leaves the dictionary unchanged, so the keys
                // can be enumerated while detaching, before the single Clear.
                foreach (FileSystemWatcher watcher in _watchers.Keys)
                    Detach(watcher);
                _watchers.Clear();
            }
        }
        
        private int PrimaryProjectHandle
        {
            // Returns -1 when there is no primary project. AttachPrimaryProject treats any
            // negative handle as having no project.
            get { return (APEnvironment.Engine.Projects.PrimaryProject != null) ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1; }
        }
        /// <summary>
        /// Attaches the new primary project
        /// </summary>
        private void AttachPrimaryProject()
        {
            int nPrimary = PrimaryProjectHandle;
            if (nPrimary < 0)
                return;
            Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(PrimaryProjectHandle);
            if (guids == null || guids.Length == 0) return; // project is empty
            foreach (var guid in guids)
            {
                // Empty GUIDs are skipped before any stub lookup.
                if (guid == Guid.Empty)
                    continue;
                IMetaObjectStub metaParent = APEnvironment.ObjectMgr.GetMetaObjectStub(PrimaryProjectHandle, guid);
                if (typeof(INVLObject4).IsAssignableFrom(metaParent.ObjectType))
                {   // data type NVL
                    IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(PrimaryProjectHandle, guid);
                    // An object that cannot be read is skipped, and the scan goes on with the
                    // rest.
                    if (metaObject == null)
                        continue;
                    INVLObject4 nvlObject = metaObject.Object as INVLObject4;
                    bool bLinked;
                    nvlObject.GetImportFromFile(out bLinked);
                    if (bLinked && !string.IsNullOrEmpty(nvlObject.LinkedPath))
                        AddWatcher(metaObject.ObjectGuid, nvlObject.LinkedPath);
                }
            }
        }
        #endregion Project switched

        private delegate void UpdateFileLinkDelegate(Guid guidNVLObject);
        
        /// <summary>
        /// Runs on a file-system thread. The GUID is copied out under the lock, and the lock is
        /// released before the existence check and the cross-thread call. A watcher no longer in
        /// the dictionary, for example one detached while its event was in flight, is ignored.
        /// </summary>
        private void OnChanged(object source, FileSystemEventArgs e)
        {
            Guid nvlObject = Guid.Empty;
            lock (_watchers)
            {
                if (!_watchers.ContainsKey(source as FileSystemWatcher))
                    return;
                nvlObject = _watchers[source as FileSystemWatcher];
            }
            if (!APEnvironment.ObjectMgr.ExistsObject(PrimaryProjectHandle, nvlObject))
                return;
            // Queues UpdateFileLink for the primary thread, with the object GUID as its only
            // argument.
            APEnvironment.Engine.InvokeInPrimaryThread(new UpdateFileLinkDelegate(UpdateFileLink), new object[] { nvlObject }, true);
        }

        private void UpdateFileLink(Guid guidNVLObject)
        {
            // Existence is checked again, since the object may have been removed between the file
            // event and this call running on the primary thread.
            if (!APEnvironment.ObjectMgr.ExistsObject(PrimaryProjectHandle, guidNVLObject))
                return;
            INVLObject4 nvlObject = APEnvironment.ObjectMgr.GetObjectToRead(PrimaryProjectHandle, guidNVLObject).Object as INVLObject4;
            // A null result from the cast is skipped, so no update happens when the object is not
            // an INVLObject4.
            if (nvlObject != null)
                nvlObject.UpdateFileLink();
        }
    }
}
