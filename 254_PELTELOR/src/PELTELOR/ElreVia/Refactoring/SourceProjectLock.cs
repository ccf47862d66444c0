/*
 * Watches one project for object changes while a refactoring runs and warns the first time one
 * happens. The constructor hooks five object manager events and Dispose unhooks them, so an
 * instance keeps watching until it is disposed. The warning does not cancel the change. Every
 * handler forwards the project handle and the event data to one shared check.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using Diag = System.Diagnostics;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// This class checks, that the specified project is not modified during this is open.
    /// Because object GUIDs in this project migh be changed to invalid value then, so no gurantee can be taken then
    /// and it is better to stop executing this object.
    /// </summary>
    internal class SourceProjectLock : IDisposable
    {
        private readonly int _sourceProject;
        /// <summary>
        /// Set after the first warning, so later changes seen by the same lock produce no further
        /// message.
        /// </summary>
        bool _bDisarmed;

        public SourceProjectLock(int nSourceProject)
        {
            _sourceProject = nSourceProject;
            // Overload resolution picks the CheckForConcurrentModification overload that matches
            // each event's argument type, so four overloads serve five events.
            APEnvironment.ObjectMgr.ObjectAdding += CheckForConcurrentModification;
            APEnvironment.ObjectMgr.ObjectModificationRequested += CheckForConcurrentModification;
            APEnvironment.ObjectMgr.ObjectPropertyModifying += CheckForConcurrentModification;
            APEnvironment.ObjectMgr.ObjectRemoving += CheckForConcurrentModification;
            APEnvironment.ObjectMgr.ObjectRenaming += CheckForConcurrentModification;
        }

        public void Dispose()
        {
            APEnvironment.ObjectMgr.ObjectAdding -= CheckForConcurrentModification;
            APEnvironment.ObjectMgr.ObjectModificationRequested -= CheckForConcurrentModification;
            APEnvironment.ObjectMgr.ObjectPropertyModifying -= CheckForConcurrentModification;
            APEnvironment.ObjectMgr.ObjectRemoving -= CheckForConcurrentModification;
            APEnvironment.ObjectMgr.ObjectRenaming -= CheckForConcurrentModification;
        }

        private void CheckForConcurrentModificationInternal(int nProjectHandle, EventArgs e) 
        {
            // Changes in other projects are ignored.
            if (nProjectHandle != _sourceProject)
                return;

            // Breaks into an attached debugger on every matching change, even after the warning
            // has already been given.
            if (Diag.Debugger.IsAttached)
                Diag.Debugger.Break();
            // only warn on the first detected concurrent modification
            if (_bDisarmed)
                return;
            _bDisarmed = true;
            // StackTrace(1, true) skips this method's own frame and includes file and line
            // information, so the warning shows which calls led to the change.
            var message = Properties.Resources.ErrorConcurrentModificationDuringRefactoring + Environment.NewLine + new Diag.StackTrace(1, true);
            APEnvironment.MessageService.Warning(message,
                                                 "ErrorConcurrentModificationDuringRefactoring", e);
        }

        private void CheckForConcurrentModification(object sender, ObjectRenamingEventArgs e)
        {
            CheckForConcurrentModificationInternal(e.ProjectHandle, e);
        }

        private void CheckForConcurrentModification(object sender, ObjectCancelEventArgs e)
        {
            CheckForConcurrentModificationInternal(e.ProjectHandle, e);
        }

        private void CheckForConcurrentModification(object sender, ObjectPropertyModifyingEventArgs e)
        {
            CheckForConcurrentModificationInternal(e.ProjectHandle, e);
        }

        private void CheckForConcurrentModification(object sender, ObjectAddingEventArgs e)
        {
            CheckForConcurrentModificationInternal(e.ProjectHandle, e);
        }
    }
}
