/*
 * Runs compile-time validation of an application's multicore task setup and posts one compiler
 * error for each rule that fails. CheckMultiCoreSettings reads the application and queries its
 * multicore tasks twice: once with the flag false, and once with it true, whose result serves as
 * the sync-task list. It takes the task configuration from the first task's parent and searches it
 * for a sub-object named FAST_Multicore_Settings. The bus-cycle and identical-cycle-time checks
 * run only when that object exists. The core and priority checks run for every task in the first
 * list, and CreateCompilerErrorMsg turns each failed check into an error.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Properties;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore
{
    internal class MultiCoreCompileChecker
    {
        /// <summary>
        /// Returns without messages for an empty application guid or when the first task query is
        /// empty. Each failing rule adds its own message, so one call can post several errors.
        /// </summary>
        internal static void CheckMultiCoreSettings(Guid appGuid) 
        {
            if (appGuid == Guid.Empty)
                return;

            int primaryProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // The cast requires the object stored under appGuid to be an application object;
            // anything else throws InvalidCastException.
            IApplicationObject applicationObj = (IApplicationObject)APEnvironment.ObjectMgr.GetObjectToRead(primaryProject, appGuid).Object;
            List<ITaskObject> activeMulticoreTasks = MultiCoreTaskUtilities.GetMultiCoreTasks(applicationObj, false);
            if (activeMulticoreTasks.Count == 0)
                return;
            List<ITaskObject> activeMulticoreSyncTasks = MultiCoreTaskUtilities.GetMultiCoreTasks(applicationObj, true);
            // The configuration is the parent of the first task in the list, and the code uses
            // this one object for every task checked below.
            ITaskConfigObject7 taskConfigObject = (ITaskConfigObject7)APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, ((IObject)activeMulticoreTasks[0]).MetaObject.ParentObjectGuid).Object;


            // Reads every sub-object of the task configuration and keeps the first whose name is
            // exactly FAST_Multicore_Settings. The match is by name, not by type, and a null
            // result switches off the two checks below.
            IMetaObject multicoreSettingsMeta = ((IObject)taskConfigObject).MetaObject.SubObjectGuids.Select(guid => APEnvironment.ObjectMgr.GetObjectToRead(primaryProject, guid)).FirstOrDefault(meta => meta != null && meta.Name == "FAST_Multicore_Settings");

            // Filled by CheckForIdenticalSyncTaskTime with the names of sync tasks whose cycle
            // time differs; here only whether it ends up non-empty matters.
            List<string> tasksWithError = new List<string>();

            // busy cycle task validation only for devices with multicore and busy cycle task
            if (multicoreSettingsMeta != null)
            {
                if (CheckForPermissibleBusCycleTask(activeMulticoreSyncTasks, applicationObj.DeviceGuid) == false)
                {
                    // The message is attached to the PLC device guid, so it points at the device
                    // rather than at a task.
                    CreateCompilerErrorMsg(string.Format(Resources.MulticoreCompilerErrorPermissibleBusCycleTask), applicationObj.DeviceGuid);
                }
            }
            

            if (multicoreSettingsMeta != null)
            {
                if (CheckForIdenticalSyncTaskTime(activeMulticoreTasks, ref tasksWithError) == true)
                {
                    // This error is attached to the settings object found by name above.
                    CreateCompilerErrorMsg(string.Format(Resources.MulticoreCompilerErrorIdentCycletime), multicoreSettingsMeta.ObjectGuid);
                }
            }
            

            // The foreach casts each entry to ITaskObject5, and the calls below cast it to
            // ITaskObject6; an entry implementing neither throws InvalidCastException.
            foreach (ITaskObject5 taskObj in activeMulticoreTasks)
            {
                if (CheckNumberOfRealTimeTaskForCore(applicationObj, (ITaskObject6)taskObj, taskConfigObject, activeMulticoreTasks) == false)
                {
                    // The message arguments are the task name and the core of its task group.
                    CreateCompilerErrorMsg(string.Format(Resources.MulticoreCompilerErrorOneRtTask, taskObj.Name, taskConfigObject.GetTaskGroup(taskObj.TaskGroup).Core), taskObj.MetaObject.ObjectGuid);
                }

                if (CheckPriorityOfSyncTasks(applicationObj, (ITaskObject6)taskObj, taskConfigObject, activeMulticoreSyncTasks) == false)
                {
                    CreateCompilerErrorMsg(string.Format(Resources.MulticoreCompilerErrorBuscycleHighestPrio, taskObj.Name), taskObj.MetaObject.ObjectGuid);
                }
            }
            

        }

        /// <summary>
        /// Callers pass device, settings-object or task guids despite the parameter name; the guid
        /// becomes the target of the message, which always has Error severity.
        /// </summary>
        internal static void CreateCompilerErrorMsg(string msg, Guid appGuid) 
        {
            IMessageCategory msgCategory = APEnvironment.LanrovelUtilities.Messages.GetMessageCompilerCategory();
            APEnvironment.MessageStorage.AddMessage(msgCategory, APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(msg, Severity.Error, appGuid));
        }

        // permissibe cycle task only if more than 1 sync task exists - for all  
        internal static bool CheckForPermissibleBusCycleTask(List<ITaskObject> syncTaskList, Guid plcDeviceGuid)
        {
            // With zero or one sync task the check passes without reading the device. With two or
            // more, the device's first connector must yield a bus cycle task, and a null result
            // fails the check.
            if (syncTaskList.Count > 1)
            {
                // Casts the device to IDeviceObject2 and its first connector to IConnector9, so
                // the device needs at least one connector.
                IDeviceObject2 deviceObject = (IDeviceObject2)APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, plcDeviceGuid).Object;
                if (APEnvironment.LanrovelUtilities.Tasks.GetBusCycleTask((IConnector9)deviceObject.Connectors[0]) == null)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Check syncTask cycletimes: differing cycletimes => Error
        /// </summary>
        /// <param name="taskList"> all sync-task-objects</param>
        /// <param name="tasksWithError"> ref parameter: all tasks with error in compiling</param>
        /// <returns> true if any error in task cycletimes </returns>
        internal static bool CheckForIdenticalSyncTaskTime(List<ITaskObject> taskList, ref List<string> tasksWithError)
        {
            // Compares every pair of sync tasks, so each differing pair is visited twice and both
            // names are recorded. Example: sync tasks A=2, B=2, C=4 record A and B (each against
            // C) and C.
            foreach (ITaskObject item in taskList)
            {
                if (MultiCoreTaskUtilities.IsSyncTask(item))
                {
                    foreach (ITaskObject taskObjCompare in taskList)
                    {
                        // Tasks are told apart by name, so two entries sharing a name are never
                        // compared with each other.
                        if (item.Name != taskObjCompare.Name)
                        {
                            if (MultiCoreTaskUtilities.IsSyncTask(taskObjCompare))
                            {
                                long timeItem;
                                int unitTypeItem;
                                APEnvironment.LanrovelUtilities.Tasks.GetCycleTaskProperties(item, out timeItem, out unitTypeItem);

                                long timetaskObjCompare;
                                int unitTypeCompareItem;
                                APEnvironment.LanrovelUtilities.Tasks.GetCycleTaskProperties(taskObjCompare, out timetaskObjCompare, out unitTypeCompareItem);

                                if (timeItem != timetaskObjCompare)
                                {
                                    // The Contains check keeps each name once, even when it
                                    // differs from several other tasks.
                                    if (tasksWithError.Contains(item.Name) == false)
                                    {
                                        tasksWithError.Add(item.Name);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The list comes in by ref and is never cleared, so names already present before the
            // call also make this true.
            return tasksWithError.Any();
        }
        /// <summary>
        /// check per task group/core, only one rt-task is allowed
        /// </summary>
        /// <param name="application"></param>
        /// <param name="taskObj">Task</param>
        /// <param name="taskConfig">project taskconfig </param>
        /// <param name="taskList">active multicore-task</param>
        /// <returns></returns>
        internal static bool CheckNumberOfRealTimeTaskForCore(IApplicationObject application, ITaskObject6 taskObj, ITaskConfigObject7 taskConfig, List<ITaskObject> taskList)
        {
           
            ITaskGroup taskGroup = taskConfig.GetTaskGroup(((ITaskObject5)taskObj).TaskGroup);
            if (taskGroup == null)
            {
                // A task without a task group passes at once.
                return true;
            }

            int groupCore = taskGroup.Core;

            foreach (ITaskObject6 taskObjCompare in taskList)
            {
                if (((ITaskObject)taskObjCompare).Name != ((ITaskObject)taskObj).Name)
                {
                    ITaskGroup taskGroupCompare = taskConfig.GetTaskGroup(((ITaskObject5)taskObjCompare).TaskGroup);
                    if (taskGroupCompare == null)
                    {
                        // The first other task found without a group ends the whole check with
                        // true, and the remaining tasks are not examined.
                        return true;
                    }

                    int groupCoreCompare = taskGroupCompare.Core;
                    // Fails only when both tasks have the motion property, both have IsSyncTask
                    // true in their first meta-object property, and both groups report the same
                    // core. Example: two such tasks on core 1 give false; on cores 1 and 2 the
                    // loop continues. The casts assume the property value is a bool.
                    if (MultiCoreTaskUtilities.HasMotionProperty(taskObjCompare) && MultiCoreTaskUtilities.HasMotionProperty(taskObj) 
                        && (bool)((IArchivable)((IObject)taskObjCompare).MetaObject.Properties[0]).GetSerializableValue("IsSyncTask") 
                        && (bool)((IArchivable)((IObject)taskObj).MetaObject.Properties[0]).GetSerializableValue("IsSyncTask") 
                        && groupCore == groupCoreCompare)
                    {
                        return false;
                    }

                }
            }

            return true;
        }
        /// <summary>
        /// Check for priority of sync tasks - buscycle task must have highest priority - only serious if more than 1 sync task
        /// </summary>
        /// <param name="application"></param>
        /// <param name="taskObj"></param>
        /// <param name="taskConfig"></param>
        /// <param name="syncTaskList"></param>
        /// <returns>true if no error in priority</returns>
        internal static bool CheckPriorityOfSyncTasks(IApplicationObject application, ITaskObject6 taskObj, ITaskConfigObject7 taskConfig, List<ITaskObject> syncTaskList)
        {
            // Non-sync tasks pass, and so do sync tasks whose kind is not Event; only event sync
            // tasks are compared with the others.
            if (MultiCoreTaskUtilities.IsSyncTask(taskObj) == false)
                return true;
            
            //check for priority of bus cycle task: must have higher prio than any other sync task of same core/group
            if ( ((ITaskObject)taskObj).KindOf != KindOfTask.Event)
            {
                return true;
            }

            // Priority is stored as a string; int.Parse below throws FormatException when it is
            // not numeric.
            string priorityBusCycleTask = ((PELTELOR.ElreVia.TaskConfig.ITaskObject)taskObj).Priority;
            ITaskGroup taskGroup = taskConfig.GetTaskGroup(((ITaskObject5)taskObj).TaskGroup);

            //iterate sync tasks - compare only tasks that are not bus cycle tasks and are on same group
            foreach (ITaskObject6 taskObjCompare in syncTaskList)
            {
                if(((ITaskObject)taskObjCompare).Name != ((ITaskObject)taskObj).Name)
                {
                    // This is a reference comparison of the groups; two tasks whose groups are
                    // both null count as being in the same group.
                    if(taskConfig.GetTaskGroup(((ITaskObject5)taskObjCompare).TaskGroup) == taskGroup)
                    {
                        // Fails when another sync task in the same group has a priority number
                        // less than or equal to this task's, so this task must hold the strictly
                        // smallest number. Example: this task 5, other 3 gives false; other 7
                        // continues.
                        if (int.Parse(((ITaskObject)taskObjCompare).Priority) <= int.Parse(priorityBusCycleTask))
                        {
                            return false;
                        }
                    }
                }

            }
            return true;
        }
    }
}
