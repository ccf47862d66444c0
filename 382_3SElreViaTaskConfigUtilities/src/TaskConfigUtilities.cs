/*
 * Adds calls to named POUs into the task configuration of one application in a project, and
 * removes them again. Initialize or Initialize2 must run first, because they store the project
 * handle and application guid that the task-configuration lookup reads. AddTask finds the
 * application's task configuration, creating it on request, and skips the POU if some task already
 * calls it. Otherwise it picks or creates a task, sets its kind, priority, interval or event from
 * the target's application-defined task data, and appends the POU. RemovePou drops the first
 * matching POU entry, or its whole task. Objects are read with GetObjectToRead and edited with
 * GetObjectToModify followed by SetObject.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TaskConfigUtilities;

namespace _3S.ElreVia.TaskConfigUtilities
{   
    [TypeGuid("{2E14C805-0529-4776-A96F-EC7446113CB4}")]
    public class TaskConfigUtilities : ITaskConfigUtilities3
    {
        private int _nProjectHandle;
        private Guid _gdApplication;
        #region ITaskConfigUtilities Members

        /// <summary>
        /// Accepts any object inside the application: FindOwningObject resolves the enclosing
        /// application object, and Initialize2 stores that object's guid.
        /// </summary>
        public void Initialize(int nProjectHandle, Guid gdObjectAppChild)
        {
            IMetaObjectStub mosApp = APEnvironment.CreateObjectMgrUtilities().FindOwningObject(nProjectHandle, gdObjectAppChild, typeof(IApplicationObject));
            Initialize2(nProjectHandle, mosApp.ObjectGuid);
        }

        /// <summary>
        /// Same as the six-argument overload with bCreateTaskConfigIfNotFound set to true, so a
        /// missing task configuration is created.
        /// </summary>
        public void AddTask(string stPouToCall, string stTaskIfAdded, string stTaskKey, int iDefaultInterval, bool bCreateAlways)
        {
            AddTask(stPouToCall, stTaskIfAdded, stTaskKey, iDefaultInterval, bCreateAlways, true);
        }

        public void AddTask(string stPouToCall, string stTaskIfAdded, string stTaskKey, int iDefaultInterval, bool bCreateAlways, bool bCreateTaskConfigIfNotFound)
        {
            if (stPouToCall == null) { throw new System.ArgumentNullException("stPouToCall"); }
            if (stTaskIfAdded == null) { throw new System.ArgumentNullException("stTaskIfAdded"); }

            try
            {
                // Only the POU name is trimmed; the task name and key pass on unchanged.
                // HasCallToPou compares the trimmed name, and AddCallToPou stores it.
                stPouToCall = stPouToCall.Trim();
                IMetaObjectStub mosTc = FindOrCreateTaskConfig(bCreateTaskConfigIfNotFound);
                // A null stub means no task configuration exists and creation was not requested,
                // so the call does nothing.
                if (mosTc != null)
                {
                    // With bCreateAlways false, the POU is added only if no task under the
                    // configuration calls it yet. For example, an existing call to "PLC_PRG" turns
                    // a request for "plc_prg" into a no-op, since the comparison ignores case.
                    // With bCreateAlways true, a further call is added regardless.
                    if (!HasCallToPou(mosTc, stPouToCall) || bCreateAlways)
                    {
                        AddCallToPou(mosTc, stPouToCall, stTaskIfAdded, stTaskKey, iDefaultInterval);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        #endregion

#region ITaskConfigUtilities2

        /// <summary>
        /// Stores both values without checks. Nothing else in this class sets them, so
        /// FindOrCreateTaskConfig reads default values until this runs.
        /// </summary>
        public void Initialize2(int nProjectHandle, Guid gdObjectApp)
        {
           _nProjectHandle = nProjectHandle;
           _gdApplication = gdObjectApp;
        }
#endregion
#region ITaskConfigUtilities3

        /// <summary>
        /// Returns true if a call to stPouToRemove was found and removed. It never creates a task
        /// configuration; without one it returns false.
        /// </summary>
        public bool RemovePou(string stPouToRemove, bool bRemoveTaskIfEmpty)
        {
            if (string.IsNullOrEmpty(stPouToRemove))
            {
                throw new ArgumentException("stPouToRemove cannot be null or empty");
            }
            
            bool fPouFound = false;
            IMetaObjectStub mosTc = FindOrCreateTaskConfig(false);
            if (mosTc != null)
            {
                IObjectManagerUtilities objectMgrUtilities = APEnvironment.CreateObjectMgrUtilities();
                // Task objects below the task configuration as GetAllObjects returns them; entries
                // that are not tasks fail the as-cast below and are skipped.
                List<IObject> lstTasks = objectMgrUtilities.GetAllObjects(
                    mosTc.ProjectHandle,
                    typeof(ITaskObject),
                    mosTc.ObjectGuid);
                ITaskObject foundTask = null;
                int foundIndex = 0;
                bool foundPouIsOnlyPou = false;
                // Both loops stop at the first match, so only one call is removed even if several
                // tasks call the POU. foundIndex is the position in that task's POU list, and
                // foundPouIsOnlyPou records whether removing it would leave the task empty.
                for (int i = 0; !fPouFound && i < lstTasks.Count; i++)
                {
                    foundTask = lstTasks[i] as ITaskObject;
                    if (foundTask != null)
                    {
                        IPouObjectList pous = foundTask.POUs;
                        for (int j = 0; !fPouFound && j < pous.Count; j++)
                        {
                            fPouFound = stPouToRemove.Equals(pous[j].Name, StringComparison.InvariantCultureIgnoreCase);
                            if (fPouFound)
                            {
                                foundIndex = j;
                                foundPouIsOnlyPou = (1 == pous.Count);
                            }
                        }
                    }
                    // Clears the candidate, so after the loop foundTask is non-null only for the
                    // task that holds the match.
                    if (!fPouFound)
                    {
                        foundTask = null;
                    }
                }
                if (fPouFound)
                {
                    //Task modifizieren
                    IMetaObject moTask = null;
                    try
                    {
                        // Deleting the whole task leaves moTask null, so the finally block writes
                        // nothing back. Otherwise the task is checked out and the entry at
                        // foundIndex is removed from the checked-out copy.
                        if (bRemoveTaskIfEmpty && foundPouIsOnlyPou)
                        {
                            APEnvironment.ObjectMgr.RemoveObject(
                                foundTask.MetaObject.ProjectHandle,
                                foundTask.MetaObject.ObjectGuid);
                        }
                        else
                        {
                            moTask = APEnvironment.ObjectMgr.GetObjectToModify(
                                foundTask.MetaObject.ProjectHandle,
                                foundTask.MetaObject.ObjectGuid);
                            ((ITaskObject)moTask.Object).POUs.RemoveAt(foundIndex);
                        }
                    }
                    finally
                    {
                        // Writes the checked-out task back even when RemoveAt throws, so every
                        // GetObjectToModify here is matched by a SetObject.
                        if (moTask != null)
                        {
                            APEnvironment.ObjectMgr.SetObject(moTask, true);
                        }
                    }
                }
            }
            return fPouFound;
        }
#endregion
        #region private

        /// <summary>
        /// Scans only the direct children of the application and returns the first whose type
        /// implements ITaskConfigObject. If none exists and creation is requested, a new
        /// configuration named "Task configuration" is added under the application with a fresh
        /// guid, and its stub is returned; otherwise the result is null.
        /// </summary>
        private IMetaObjectStub FindOrCreateTaskConfig(bool bCreateTaskConfigIfNotFound)
        {
            foreach (Guid gdChild in APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _gdApplication).SubObjectGuids)
            {
                IMetaObjectStub mosChild = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, gdChild);
                if (typeof(ITaskConfigObject).IsAssignableFrom(mosChild.ObjectType))
                {
                    return mosChild;
                }
            }
            if (bCreateTaskConfigIfNotFound)
            {
                ITaskConfigObject tco = APEnvironment.CreateTaskConfigObject();
                Guid gdChild = APEnvironment.ObjectMgr.AddObject(_nProjectHandle, _gdApplication, Guid.NewGuid(), tco, "Task configuration",-1);
                return APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, gdChild);
            }
            else
            {
                return null;
            }
        }



        /// <summary>
        /// True if any task directly under the task configuration lists a POU with this name,
        /// compared ordinally and ignoring case. Children that are not tasks are skipped, and the
        /// first hit ends the search.
        /// </summary>
        private bool HasCallToPou(IMetaObjectStub mosTc, string stPou)
        {
            IObjectManager objectMgr = APEnvironment.ObjectMgr;
            foreach (Guid gdTask in mosTc.SubObjectGuids)
            {
                IMetaObjectStub mosTask = objectMgr.GetMetaObjectStub(_nProjectHandle, gdTask);
                if (typeof(ITaskObject).IsAssignableFrom(mosTask.ObjectType))
                {
                    foreach (IPouObject pob in ((ITaskObject)objectMgr.GetObjectToRead(mosTask.ProjectHandle, mosTask.ObjectGuid).Object).POUs)
                    {
                        if (String.Compare(pob.Name, stPou, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }



        /// <summary>
        /// Chooses the task that receives the POU and appends a call to it. On a single-tasking
        /// target, the first existing task is reused as it is, without touching its settings.
        /// Otherwise, or when no task exists, a task named stTaskIfAdded is created and configured
        /// from the target's data for stTaskKey.
        /// </summary>
        private void AddCallToPou(IMetaObjectStub mosTc, string stPou,
                                        string stTaskIfAdded, string stTaskKey,
                                        int iDefaultInterval)
        {
            ITaskObject tOb = null;
            IMetaObject mom = null;
            try
            {
                // Single tasking means the target allows exactly one task, so no second one is
                // created; the first child that is a task is checked out for editing.
                if (IsSingleTasking(mosTc))
                {
                    //Query Tasks
                    foreach (Guid gdTask in mosTc.SubObjectGuids)
                    {
                        IMetaObjectStub mosTask = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, gdTask);
                        if (typeof(ITaskObject).IsAssignableFrom(mosTask.ObjectType))
                        {
                            mom = APEnvironment.ObjectMgr.GetObjectToModify(
                                mosTask.ProjectHandle,
                                mosTask.ObjectGuid);
                            tOb = (ITaskObject)mom.Object;
                            break;
                        }
                    }
                }

                if (tOb == null)
                {
                    tOb = APEnvironment.CreateTaskObject();
                    //Task anlegen
                    Guid gdTask = Guid.Empty;
                    try
                    {
                        // The task is added under the name stTaskIfAdded. A name clash raises
                        // ObjectNameNotUniqueException, which is handled below by reusing the task
                        // of that name.
                        gdTask = APEnvironment.ObjectMgr.AddObject(mosTc.ProjectHandle, mosTc.ObjectGuid, Guid.NewGuid(), tOb, stTaskIfAdded, -1);
                    }
                    catch (ObjectNameNotUniqueException)
                    {
                        //Task could exist already at root level
                        //This could happen, if at least one Fb-Task was created first
                        //As this assumption is fairly safe, we could do the following:
                        var autoCreatedTasks = APEnvironment.CreateObjectMgrUtilities().GetAllObjects(mosTc.ProjectHandle, typeof(ITaskObject), mosTc.ObjectGuid);
                        // Takes the guid of the first task under the task configuration whose name
                        // equals stTaskIfAdded, ignoring case.
                        foreach (var t in autoCreatedTasks)
                        {
                            if (stTaskIfAdded.Equals(t.MetaObject.Name, StringComparison.InvariantCultureIgnoreCase))
                            {
                                gdTask = t.MetaObject.ObjectGuid;
                                break;
                            }
                        }
                    }
                    
                    // The task is checked out whether it is new or reused, so the settings below
                    // are applied in both cases.
                    mom = APEnvironment.ObjectMgr.GetObjectToModify(
                        mosTc.ProjectHandle,
                        gdTask);

                    //Taskparameter setzen
                    KindOfTask kind = KindOfTask.Cyclic;
                    // Replaces tOb with the checked-out object, so the edits and the POU call
                    // reach the copy that SetObject writes back.
                    tOb = (ITaskObject)mom.Object;
                    
                    KindOfTask kotsOut;
                    // The kind defaults to Cyclic and is replaced by the application-defined
                    // task's DefaultKindOfTask when the target supplies one for stTaskKey.
                    GetKindOfTask(mosTc, kind, stTaskKey, out kotsOut);
                    string stIntervalOut;
                    int priorityOut;
                    this.GetIntervalAndPriority(mosTc, iDefaultInterval, stTaskKey, out stIntervalOut, out priorityOut);
                    tOb.KindOf = kotsOut;
                    tOb.Priority = priorityOut.ToString();
                    // Only the settings that fit the kind are filled. Cyclic tasks get an
                    // interval, a priority and the unit "ms". Event tasks get an event name, which
                    // stays empty when the target names none. The priority was already set above
                    // for every kind.
                    if (kotsOut == KindOfTask.Cyclic)
                    {
                        this.GetIntervalAndPriority(mosTc, iDefaultInterval, stTaskKey, out stIntervalOut, out priorityOut);
                        tOb.Interval = stIntervalOut;
                        tOb.Priority = priorityOut.ToString();
						tOb.IntervalUnit = "ms";
                    }
                    else if (kotsOut == KindOfTask.ExternalEvent)
                    {
                        string stEventNameOut;
                        GetEventName(mosTc, "", stTaskKey, out stEventNameOut);
                        tOb.ExternalEvent = stEventNameOut;
                    }
                    else if (kotsOut == KindOfTask.Event)
                    {
                        string stEventNameOut;
                        GetEventName(mosTc, "", stTaskKey, out stEventNameOut);
                        tOb.Event = stEventNameOut;
                    }
                }

                // Appends the call at the end of the chosen task's POU list.
                if (tOb != null)
                {
                    // POU hinzufügen
                    tOb.POUs.Add(tOb.CreatePOU(stPou));
                }
            }
            finally
            {
                // Writes back whichever task was checked out, also after an exception, so a partly
                // edited task is still stored.
                if (mom != null)
                {
                    APEnvironment.ObjectMgr.SetObject(mom, true);
                }
            }
        }


        /// <summary>
        /// Reads the task configuration and asks its target info for the application-defined task
        /// registered under stTaskKey. The out value stays kindOfDefault unless the configuration,
        /// the target info and the task all exist and the task also implements
        /// IApplicationDefinedTask2.
        /// </summary>
        private void GetKindOfTask(IMetaObjectStub mosTCO, KindOfTask kindOfDefault, string stTaskKey, out KindOfTask kindOf)
        {
            ITaskConfigObject2 taskConfig = APEnvironment.ObjectMgr.GetObjectToRead(mosTCO.ProjectHandle, mosTCO.ObjectGuid).Object as ITaskConfigObject2;
            ITargetTaskInfo3 targetTaskInfo = ((null == taskConfig) ? null : (taskConfig.GetITargetTaskInfo() as ITargetTaskInfo3));
            IApplicationDefinedTask appTask = ((null == targetTaskInfo) ? null : targetTaskInfo.GetApplicationDefinedTask(stTaskKey));
            kindOf = kindOfDefault;
            if (appTask != null)
            {
                IApplicationDefinedTask2 appTask2 = appTask as IApplicationDefinedTask2;
                if (null != appTask2)
                {
                    kindOf = appTask2.DefaultKindOfTask;
                }
            }
        }



        /// <summary>
        /// Uses the same lookup chain as GetKindOfTask. Callers pass an empty default, so the name
        /// stays empty unless the target provides DefaultEventName.
        /// </summary>
        private void GetEventName(IMetaObjectStub mosTCO, string stEventNameDefault, string stTaskKey, out string stEventName)
        {
            ITaskConfigObject2 taskConfig = APEnvironment.ObjectMgr.GetObjectToRead(mosTCO.ProjectHandle, mosTCO.ObjectGuid).Object as ITaskConfigObject2;
            ITargetTaskInfo3 targetTaskInfo = ((null == taskConfig) ? null : (taskConfig.GetITargetTaskInfo() as ITargetTaskInfo3));
            IApplicationDefinedTask appTask = ((null == targetTaskInfo) ? null : targetTaskInfo.GetApplicationDefinedTask(stTaskKey));
            stEventName = stEventNameDefault;
            if (appTask != null)
            {
                IApplicationDefinedTask2 appTask2 = appTask as IApplicationDefinedTask2;
                if (null != appTask2)
                {
                    stEventName = appTask2.DefaultEventName;
                }
            }
        }



        /// <summary>
        /// The defaults are the target's MaxTaskPriority (0 without target info) and
        /// iDefaultInterval as text. An application-defined task for stTaskKey overrides the
        /// priority and, if its CycleTimeDefault is non-null, the interval. For example,
        /// iDefaultInterval 20 and a task with DefaultTaskPriority 5 and no cycle time give "20"
        /// and 5.
        /// </summary>
        private void GetIntervalAndPriority(IMetaObjectStub mosTCO, int iDefaultInterval, string stTaskKey, out string stInterval, out int iPriority)
        {
            ITaskConfigObject2 taskConfig = APEnvironment.ObjectMgr.GetObjectToRead(mosTCO.ProjectHandle, mosTCO.ObjectGuid).Object as ITaskConfigObject2;
            ITargetTaskInfo3 targetTaskInfo = ((null == taskConfig) ? null : (taskConfig.GetITargetTaskInfo() as ITargetTaskInfo3));
            IApplicationDefinedTask appTask = ((null == targetTaskInfo) ? null : targetTaskInfo.GetApplicationDefinedTask(stTaskKey));
            iPriority = ((null == targetTaskInfo) ? 0 : targetTaskInfo.MaxTaskPriority);
            stInterval = iDefaultInterval.ToString();
            if (appTask != null)
            {
                iPriority = appTask.DefaultTaskPriority;
                if (appTask.CycleTimeDefault != null)
                {
                    stInterval = appTask.CycleTimeDefault;
                }
            }
        }



        /// <summary>
        /// False when the configuration is not an ITaskConfigObject2 or has no target info; true
        /// only when the target reports that exactly one task is allowed.
        /// </summary>
        private bool IsSingleTasking(IMetaObjectStub mosTc)
        {
            ITaskConfigObject2 taskConfig = APEnvironment.ObjectMgr.GetObjectToRead(mosTc.ProjectHandle, mosTc.ObjectGuid).Object as ITaskConfigObject2;
            ITargetTaskInfo targgerTaskInfo = ((null == taskConfig) ? null : taskConfig.GetITargetTaskInfo());
            return (null != targgerTaskInfo) && (targgerTaskInfo.MaxNumOfTasks == 1);
        }



        #endregion

    }
}
