using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.WorkspaceObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore
{
    /// <summary>
    /// Collection of helper methods for multicore tasks.
    /// </summary>
    internal class MultiCoreTaskUtilities
    {
        private const string MOTION_PROP_IS_SYNC_TASK = "IsSyncTask";
        /// <summary>
        /// Device type numbers that count as drive functions, compared as strings against the
        /// device identification type.
        /// </summary>
        internal static readonly List<string> DeviceIdsToDisplay = new List<string>()
        { 
            "1024",
            "1027",
            "1152",
            "33600",
            "33602",
            "33601",
            "33603",
            "33121",
            "33609",
        };

        /// <summary>
        /// Retrieves the multicore capable task objects.
        /// </summary>
        /// <param name="appO">The application object.</param>
        /// <param name="onlySyncTasks">True if only multicore tasks which are sync tasks are returned, false otherwise</param>
        /// <returns>Enumerable of multicore task objects.</returns>
        internal static List<ITaskObject> GetMultiCoreTasks(IApplicationObject appO, bool onlySyncTasks)
        {
            List<ITaskObject> multicore = new List<ITaskObject>();

            // With no primary project open an empty list is returned, so callers see no tasks
            // rather than an exception.
            if (SystemInstances.Engine.Projects.PrimaryProject == null)
            {
                return multicore;
            }

            int projectID = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            foreach (Guid subGuid in appO.MetaObject.SubObjectGuids)
            {
                ITaskConfigObject taskConfigObject = SystemInstances.ObjectMgr.GetObjectToRead(projectID, subGuid).Object as ITaskConfigObject;
                if (taskConfigObject != null)
                {
                    foreach (ITaskObject taskObject in taskConfigObject.Tasks)
                    {
                        if (!onlySyncTasks || IsSyncTask(taskObject))
                        {
                            multicore.Add(taskObject);
                        }
                    }
                    // Only the first task configuration below the application is read.
                    break; // Application must have one only task config object
                }
            }

            return multicore;
        }

        /// <summary>
        /// Converts the given task name to the Guid of the meta-object of the task.
        /// </summary>
        /// <param name="appO">The application object.</param>
        /// <param name="taskName">The name of the task whose guid is needed.</param>
        /// <returns>Guid of the meta-object if found in the application, otherwise Guid.Empty.</returns>
        internal static Guid GetTaskGuidFromName(IApplicationObject appO, string taskName)
        {
            List<ITaskObject> taskObject = GetMultiCoreTasks(appO, false);

            foreach (ITaskObject taskObj in taskObject)
            {
                if (taskObj.Name != taskName)
                {
                    continue;
                }
                // The first task with a matching name wins; names are compared ordinally and
                // case-sensitively.
                return ((ITaskObject5)taskObj).MetaObject.ObjectGuid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Adds property (IsSyncTask) to a task object.
        /// </summary>
        /// <param name="taskObject">The task object whose properties need to be updated.</param>
        internal static void AddMotionProperty(ITaskObject taskObject)
        {           
            if (taskObject == null)
            {
                return;
            }
            MulticoreTaskObjectProperties multicoreProperty = new MulticoreTaskObjectProperties();
            IMetaObjectStub plcMetaObSt = APEnvironment.DeviceMgr.GetPlcDevice(APEnvironment.Engine.Projects.PrimaryProject.Handle, taskObject.MetaObject.ObjectGuid);
            IDeviceObject plcDeviceObject = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(plcMetaObSt.ProjectHandle, plcMetaObSt.ObjectGuid).Object;

            // Check if the task is the bus cycle task. If it is then IsSyncTask = true always
            multicoreProperty.IsSyncTask = false;
            // The bus cycle task is found via the PLC's first connector and compared by reference;
            // only that task starts as a sync task.
            if (APEnvironment.LanrovelUtilities.Tasks.GetBusCycleTask((IConnector9)plcDeviceObject.Connectors[0]) == taskObject)
            {
                multicoreProperty.IsSyncTask = true;
            }
            APEnvironment.LanrovelUtilities.Properties.AddProperty(taskObject.MetaObject, multicoreProperty);
        }

        /// <summary>
        /// Determines if a task object has the motion property.
        /// </summary>
        /// <param name="taskObject">The task object.</param>
        /// <returns></returns>
        internal static bool HasMotionProperty(ITaskObject taskObject)
        {
            return APEnvironment.LanrovelUtilities.Properties.HasProperty(taskObject.MetaObject, typeof(MulticoreTaskObjectProperties));
        }

        /// <summary>
        /// Gets the motion property of a task.
        /// </summary>
        /// <param name="taskMetaObject">The task meta-object.</param>
        /// <returns></returns>
        internal static IObjectProperty GetMotionProperty(IMetaObject taskMetaObject)
        {
            return APEnvironment.LanrovelUtilities.Properties.GetProperty(taskMetaObject, typeof(MulticoreTaskObjectProperties));
        }

        /// <summary>
        /// Updates the properties of the task objects.
        /// </summary>
        /// <param name="projectHandle">Project.</param>
        /// <param name="guid">Guid of the task object.</param>
        internal static void UpdateTaskObjects(int projectHandle, Guid guid)
        {
            // Does nothing when the guid belongs to no application.
            List<PELTELOR.ElreVia.ApplicationObject.IApplicationObject> applications = APEnvironment.LanrovelUtilities.Application.GetApplications(guid);
            if (applications.Count == 0)
            {
                return;
            }
            foreach (PELTELOR.ElreVia.ApplicationObject.IApplicationObject appObject in applications)
            {
                List<ITaskObject> multiCoreTasksApp = MultiCoreTaskUtilities.GetMultiCoreTasks(appObject, false);
                foreach (ITaskObject taskObject in multiCoreTasksApp)
                {
                    // Adds the property only where it is missing, so existing sync flags are never
                    // reset to their defaults.
                    if (!MultiCoreTaskUtilities.HasMotionProperty(taskObject))
                    {
                        MultiCoreTaskUtilities.AddMotionProperty(taskObject);
                    }
                }
            }
        }

       /// <summary>
       /// Sets the property  value.
       /// </summary>
       /// <param name="applicationGuid">Guid of the application.</param>
       /// <param name="taskName">Name of the task.</param>
       /// <param name="newValue">Value to be set.</param>
        internal static void SetMotionTaskPropertySyncTask(Guid applicationGuid, string taskName, object newValue)
        {
            // Returns Guid.Empty if the name is unknown; the reads below then assume that a task
            // object exists.
            Guid taskGuid = GetTaskGuidFromName((IApplicationObject)APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, applicationGuid).Object, taskName);
            IMetaObject taskMetaObjectToRead = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, taskGuid);

            // Needed for projects where tasks are not initialized with proprties
            if (!HasMotionProperty(taskMetaObjectToRead.Object as ITaskObject))
            {
                // The property must exist before the object is taken for modification, or the
                // lookup below returns null and the cast fails.
                MultiCoreTaskUtilities.AddMotionProperty(taskMetaObjectToRead.Object as ITaskObject);
            }       

            IMetaObject taskMetaObject = APEnvironment.ObjectMgr.GetObjectToModify(APEnvironment.Engine.Projects.PrimaryProject.Handle, taskGuid);
            try
            {
                ((IArchivable)GetMotionProperty(taskMetaObject)).SetSerializableValue(MOTION_PROP_IS_SYNC_TASK, (bool)newValue);
            }
            catch (Exception e)
            {
                // A failed write is reported in the message view rather than thrown, so the table
                // still refreshes.
                APEnvironment.Engine.MessageService.Error("Motion and Logic Drive:" + e.Message);
            }
            finally
            {
                // Always saves and then rebuilds the multicore global variable list, so it
                // reflects the new sync flag even after an error.
                APEnvironment.ObjectMgr.SetObject(taskMetaObject, true, null);
                MultiCoreGvlHandler.HandleGvlMulticore(applicationGuid);
            }

        }

        /// <summary>
        /// Determines if the task is a sync task.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <returns>
        ///   <c>true</c> if [is sync task] [the specified task]; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsSyncTask(ITaskObject task)
        {
            if (task == null || !HasMotionProperty(task))
            {
                return false;
            }

            IObjectProperty objectProperty = GetMotionProperty(task.MetaObject);
            if (objectProperty == null)
            {
                return false;
            }

            object objectValue = APEnvironment.LanrovelUtilities.Properties.GetPropertyValueByName(objectProperty, MOTION_PROP_IS_SYNC_TASK);
            // A missing or non-boolean stored value counts as not sync.
            return (objectValue is bool) && ((bool)objectValue);
        }
    }
}
