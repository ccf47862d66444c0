/*
 * Keeps the RequiredAddOnsWorker in step with the primary project and records which archive a
 * project was last extracted from. OnAllSystemInstancesAvailable must run first: it creates the
 * worker and subscribes the handlers, which all use it. On a project switch the listener drops its
 * old structure subscription, resets the worker, seeds it with the project's first object,
 * subscribes to the new project's transactions and collects missing types. Each later transaction
 * forwards adds, changes and removals to the worker, and saving the primary project also writes
 * auxiliary data through Serializer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ELREVIA.InstallerIntegration.Data;
using ELREVIA.InstallerIntegration.RequiredAddOns;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectArchive;

namespace ELREVIA.InstallerIntegration
{
    /// <summary>
    /// This class listens to projects switching and project archive restore events.
    /// </summary> 
    [TypeGuid("{03B6BFFD-03DC-47B5-A895-22E336EA5A42}")]
    [SystemInterface("ELREVIA.InstallerIntegration.EventListener")]
    public class EventListener : ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Created in OnAllSystemInstancesAvailable; null until then.
        /// </summary>
        private RequiredAddOnsWorker _requiredAddOnsWorker;
        /// <summary>
        /// Structure of the current primary project whose TransactionCompleted event is subscribed,
        /// or null.
        /// </summary>
        private IProjectStructure2 _currentProjectStructure;

        #region ICompObjectCreate / ISystemInstanceRequiresInitialization Members

        public void OnAllSystemInstancesAvailable()
        {
            _requiredAddOnsWorker = new RequiredAddOnsWorker();
            APEnvironment.ProjectArchiveEventProvider.ProjectArchiveExtracted += OnProjectArchiveExtracted;
            ((PELTELOR.ElreVia.Core.IEngine) APEnvironment.Engine).Projects.PrimaryProjectSwitched += Projects_PrimaryProjectSwitched;
            ((PELTELOR.ElreVia.Core.Objects.IObjectManager) APEnvironment.ObjectMgr).ProjectSaving += ObjectMgrOnProjectSaving;
        }

        private void ObjectMgrOnProjectSaving(object sender, ProjectSavingEventArgs e)
        {
            // Only a save of the current primary project is serialized; the null check comes
            // first, so no primary project means no work.
            if (((PELTELOR.ElreVia.Core.IEngine) APEnvironment.Engine).Projects.PrimaryProject != null && ((PELTELOR.ElreVia.Core.IEngine) APEnvironment.Engine).Projects.PrimaryProject.Handle == e.ProjectHandle)
            {
                var serializer = new Serializer();
                serializer.SerializeToAuxiliary(e.ProjectHandle);
            }
        }

        #endregion
        internal IDictionary<string, string> ProjectToArchive => _projectToArchive;

        internal RequiredAddOnsWorker RequiredAddOnsWorker => _requiredAddOnsWorker;
        
        private void OnProjectArchiveExtracted(object sender, ProjectArchiveExtractedEventArgs e)
        {
            // Cleared on every extraction, so the dictionary holds at most one entry, and none
            // when the event has no project file.
            _projectToArchive.Clear();
            if (!string.IsNullOrEmpty(e.ProjectFile))
            {
                _projectToArchive[e.ProjectFile] = e.ArchiveFile;
            }
        }
        private void Projects_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // Unsubscribe before anything else so transactions of the previous project no longer
            // reach the worker.
            if (_currentProjectStructure != null)
            {
                _currentProjectStructure.TransactionCompleted -= CurrentProjectStructureOnTransactionCompleted;
                _currentProjectStructure = null;
            }

            // Rebuilds when there was no previous project or the handle changed; switching from a
            // project to none skips this and leaves the worker's contents as they were.
            if (oldProject == null || (newProject != null && oldProject.Handle != newProject.Handle))
            {
                _requiredAddOnsWorker.Clear();
                // FirstOrDefault on Guid yields Guid.Empty for a project with no objects, which
                // the next check skips.
                var rootObject = APEnvironment.ObjectMgr.GetAllObjects(newProject.Handle).FirstOrDefault();
                if (rootObject != Guid.Empty)
                {
                    _requiredAddOnsWorker.AddObject(newProject.Handle, rootObject);
                }

                _currentProjectStructure = APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle) as IProjectStructure2;
                if (_currentProjectStructure != null)
                {
                    _currentProjectStructure.TransactionCompleted += CurrentProjectStructureOnTransactionCompleted;
                }

                _requiredAddOnsWorker.CollectMissingTypes(newProject.Handle);
            }
        }

        private void CurrentProjectStructureOnTransactionCompleted(object sender, PSChangedEventArgs e)
        {
            foreach (var change in e.Changes)
            {
                switch (change.Action)
                {
                    case PSChangeAction.Change:
                        _requiredAddOnsWorker.ModifyObject(change.AffectedNode.ProjectHandle, change.AffectedNode.ObjectGuid);
                        break;
                    case PSChangeAction.Add:
                        _requiredAddOnsWorker.AddObject(change.AffectedNode.ProjectHandle, change.AffectedNode.ObjectGuid);
                        break;
                    case PSChangeAction.Remove:
                        _requiredAddOnsWorker.RemoveObject(change.AffectedNode.ProjectHandle, change.AffectedNode.ObjectGuid);
                        break;
                }
            }
        }

        private readonly IDictionary<string, string> _projectToArchive = new Dictionary<string, string>();
    }
}
