/*
 * Reacts to project and object events so trend recording objects stay consistent with their
 * device. Once all system instances exist, it subscribes to the primary project switch and to the
 * object manager's adding and added events. Each project switch moves a subscription to the new
 * project's structure changes, held in _projectStructure. Adding a trend recording manager or
 * trend recording object is cancelled when the parent's device has trend recording disabled. After
 * a manager is added, the storage access library and a cyclic task are inserted. A trend recording
 * object created by the user gets defaults from the device description, while a pasted one gets
 * fresh language model GUIDs through the structure-change handler.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.TaskConfigUtilities;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    [SystemInterface("PELTELOR.ElreVia.TrendRecordingObjects.EventListener")]
    [TypeGuid("{227C93CA-094C-41F0-8209-7EC54513E44B}")]
    public class EventListener : ISystemInstanceRequiresInitialization
    {
        #region Implementation of ISystemInstanceRequiresInitialization

        /// <summary>
        /// Structure of the current primary project while subscribed to its Changed event. It is
        /// null before the first switch and while no project is primary.
        /// </summary>
        private IProjectStructure _projectStructure;

        /// <summary>
        /// Structure-change handling begins only with the next primary project switch, because
        /// _projectStructure is set there and not here.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnEngine_PrimaryProjectSwitched;
            APEnvironment.ObjectMgr.ObjectAdded += ObjectMgr_ObjectAdded;
            APEnvironment.ObjectMgr.ObjectAdding += ObjectMgr_ObjectAdding;
        }

        #endregion

        /// <summary>
        /// Runs before insertion; calling e.Cancel with an exception stops the object from being
        /// added. A parent that cannot be read lets the add go ahead.
        /// </summary>
        void ObjectMgr_ObjectAdding(object sender, ObjectAddingEventArgs e)
        {
            Type objectType = e.Object.GetType();
            if (typeof(ITrendRecordingManagerObject).IsAssignableFrom(objectType)
                || typeof(ITrendRecordingObject2).IsAssignableFrom(objectType))
            {
                // Check device identification for trendrecording.disabled setting
               
                IMetaObject parent = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ParentObjectGuid);
                if (parent != null)
                {
                    if (Utilities.IsTrendRecordingDisabled(parent.Object))
                        e.Cancel(new Exception(Strings.DeviceDoesNotSupportTrend_Error));
                }
            }
        }

        private void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
        {
            IMetaObjectStub addedObject = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            // Tests the stub's ObjectType, and hands on the manager's parent GUID as the
            // application for the library and the manager's own GUID for the task.
            if (typeof(ITrendRecordingManagerObject).IsAssignableFrom(addedObject.ObjectType))
            {
                // Automatically insert VisuTrendStorageAccess library.
                LibraryUtility.TryToInsertTrendStorageAccessLibrary(e.ProjectHandle, addedObject.ParentObjectGuid);

                // automatically insert task entry when the root node is added on a trend recording device
                ITaskConfigUtilities2 utilities = APEnvironment.CreateTaskConfigUtilities();
                utilities.Initialize(e.ProjectHandle, e.ObjectGuid);
                utilities.AddTask("VisuTrendStorageAccess.GlobalInstances.g_TrendRecordingManager.CyclicCall", 
                    "TrendRecordingTask", 
                    "trendrecording", 
                    100,
                    false, // do not search exist
                    false); // Report failure silently
            }
            else if (typeof(ITrendRecordingObject2).IsAssignableFrom(addedObject.ObjectType))
            {
                // Only ObjectAddedEventArgs2 tells whether the object was pasted. With plain
                // ObjectEventArgs, or with a pasted object, no defaults are applied; pasted
                // objects are handled in ProjectStructure_OnProjectChanged instead.
                ObjectAddedEventArgs2 addArgs = e as ObjectAddedEventArgs2;
                if ( addArgs != null && addArgs.PastedObject == null)
                {
                    // Set default property values from device description if instance was added by user
                    SetDefaultValues(addedObject.ProjectHandle, addedObject.ObjectGuid);
                }
            }
        }

        /// <summary>
        /// Each switch unsubscribes from the previous project's structure and subscribes to the
        /// new project's structure.
        /// </summary>
        private void OnEngine_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (_projectStructure != null)
            {
                _projectStructure.Changed -= ProjectStructure_OnProjectChanged;
                _projectStructure = null;
            }
            if (newProject != null)
            {
                _projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle);
            }

            if (_projectStructure != null)
            {
                _projectStructure.Changed += ProjectStructure_OnProjectChanged;
            }
        }
        
        /// <summary>
        /// Checks the concrete TrendRecordingObject class, not ITrendRecordingObject2 as the add
        /// handlers do, matching the cast in UpdateLanguageModelGuids.
        /// </summary>
        private static bool IsTrendRecordingObject(IPSNode psNode)
        {
            return typeof (TrendRecordingObject).IsAssignableFrom(psNode.ObjectType);
        }

        /// <summary>
        /// Complements ObjectMgr_ObjectAdded: only added nodes that carry a pasted object and are
        /// trend recording objects get new GUIDs. Each add change is cast to IPSAdd.
        /// </summary>
        private void ProjectStructure_OnProjectChanged(object sender, PSChangedEventArgs e)
        {
            // With no primary project, the whole batch of changes is ignored.
            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;

            if (primaryProject != null)
            {
                foreach (IPSChange change in e.Changes)
                {
                    if (change.Action == PSChangeAction.PSChangeActionAdd)
                    {
                        if (((IPSAdd)change).PastedObject == null)
                            continue;
                        
                        if (!IsTrendRecordingObject(change.AffectedNode))
                            continue;

                        UpdateLanguageModelGuids(change.AffectedNode);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the object for modification and always hands it back through SetObject in the
        /// finally block. savable becomes true only after UpdateGuids returns, so a
        /// non-TrendRecordingObject or a throwing UpdateGuids passes false.
        /// </summary>
        private void UpdateLanguageModelGuids(IPSNode psNode)
        {
            IMetaObject tpoMetaObject = APEnvironment.ObjectMgr.GetObjectToModify(psNode.ProjectHandle, psNode.ObjectGuid);
            if (tpoMetaObject != null)
            {
                bool savable = false;
                try
                {
                    TrendRecordingObject trendRecordingObject = tpoMetaObject.Object as TrendRecordingObject;
                    if (trendRecordingObject != null)
                    {
                        trendRecordingObject.UpdateGuids();
                        savable = true;
                    }
                }
                finally
                {
                    APEnvironment.ObjectMgr.SetObject(tpoMetaObject, savable, null);
                }
            }
        }

        /// <summary>
        /// The owning device is looked up before the object is opened. Without a device, the object
        /// is still opened and handed back with savable false, using the same finally pattern as
        /// UpdateLanguageModelGuids.
        /// </summary>
        private void SetDefaultValues(int iProjectHandle, Guid objectGuid)
        {
            IMetaObjectStub deviceStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(iProjectHandle, objectGuid, typeof(IDeviceObject));
            IMetaObject instance = APEnvironment.ObjectMgr.GetObjectToModify(iProjectHandle, objectGuid);
            if (instance != null)
            {
                bool savable = false;
                try
                {
                    TrendRecordingObject trendRecordingObject = instance.Object as TrendRecordingObject;
                    if (trendRecordingObject != null && deviceStub != null)
                    {
                        trendRecordingObject.SetDefaultValuesFromDeviceDesciption(deviceStub);
                        savable = true;
                    }
                }
                finally
                {
                    APEnvironment.ObjectMgr.SetObject(instance, savable, null);
                }
            }
        }
    }
}
