/*
 * Checks a task configuration against the target's task limits and gathers every problem into one
 * error string, with each entry built by LanguageModelContents.GetErrorLine. CheckTaskConfig is
 * the entry point. It runs configuration-wide count checks first, then a fixed series of per-task
 * checks for each non-excluded ITaskObject2, then checks for duplicate priorities and task-group
 * cores. Value rules such as names, intervals, events and priorities are delegated to TaskChecker,
 * while limits are read from the configuration's TargetTaskInfo. Every check appends to one shared
 * StringBuilder, and some checks run only while it is still empty, so the call order decides which
 * errors appear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelModel.LanguageModel;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigObject
{
    /// <summary>
    /// Holds no state of its own beyond the configuration being checked and the checker used for
    /// single values, so one instance can be reused for repeated CheckTaskConfig calls.
    /// </summary>
    internal class LanguageModelErrorChecker
    {
        /// <summary>
        /// Configuration under test; supplies the task list, task groups, target limits and the
        /// object identity used for configuration-level error lines.
        /// </summary>
        private readonly TaskConfigObject _tco;
        /// <summary>
        /// Performs the value-level tests (name, priority, interval, event, watchdog sensitivity,
        /// system tick), while this class decides when to call them and which message to emit.
        /// </summary>
        private readonly TaskChecker _taskChecker;

        internal LanguageModelErrorChecker(TaskConfigObject tco, TaskChecker taskChecker)
        {
            _tco = tco;
            _taskChecker = taskChecker;
        }

        /// <summary>
        /// Prueft ob die Taskconfigurtion konsitent ist
        /// </summary>
        internal bool CheckTaskConfig(out string stErrors)
        {
            // Runs before any check reads _tco.TargetTaskInfo, which every limit check below
            // depends on.
            _tco.SetTargetTaskInfo();
            ITaskObject[] tasksNotExcluded = _tco.TasksNotExcludedFromBuild;

            StringBuilder sbErrors = new StringBuilder();

            // The count checks come first and attach their errors to the configuration object
            // itself rather than to a task.
            CheckAtLeastOneTaskDefined(sbErrors, tasksNotExcluded);
            CheckMaxTasksReached(sbErrors, tasksNotExcluded);
            CheckMaxCyclicTasksReached(sbErrors);
            CheckMaxFreewheelingTasksReached(sbErrors);
            CheckMaxEventTasksReached(sbErrors);
            CheckMaxStatusTasksReached(sbErrors);
            CheckExternalEventTasksReached(sbErrors);

            // Shared across all CheckTask calls so that CheckUniqueTaskNames reports each
            // duplicated name once, not once per task that carries it.
            Hashtable ht = new Hashtable();
            // Only ITaskObject2 tasks get per-task checks, but the full array is still passed in
            // so that name uniqueness is counted over every non-excluded task.
            foreach (ITaskObject2 task in tasksNotExcluded.OfType<ITaskObject2>())
            {
                CheckTask(sbErrors, tasksNotExcluded, ht, task);
            }

            // Runs after the per-task loop, so a duplicate-priority error appears after that
            // task's own errors in the output.
            CheckDuplicatePriorities(sbErrors);
            CheckMulticoreSettings(sbErrors);

            stErrors = sbErrors.ToString();
            // True only when no check appended any text.
            return String.IsNullOrEmpty(stErrors);
        }

        private void CheckMulticoreSettings(StringBuilder sbErrors)
        {
            if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0))
            {
                return;
            }

            ITaskGroup[] taskgroups = _tco.GetTaskGroups();
            if (taskgroups != null && _tco.TargetTaskInfo != null && _tco.TargetTaskInfo.MultiCore)
            {
                // The dictionary serves as a set of allowed core numbers. The ContainsKey guard
                // keeps a core listed twice by the target from throwing on Add.
                Dictionary<int, object> allowedCores = new Dictionary<int, object>();
                foreach (int core in _tco.TargetTaskInfo.MultiCoreCores)
                {
                    if (!allowedCores.ContainsKey(core))
                    {
                        allowedCores.Add(core, null);
                    }
                }

                foreach (ITaskGroup taskgroup in taskgroups)
                {
                    // Each group whose core is not among the target's cores adds one error naming
                    // the group. For example, with cores {0, 1}, a group on core 2 is reported.
                    if (!allowedCores.ContainsKey(taskgroup.Core))
                    {
                        String stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrInvalidCore");
                        stError = string.Format(stError, taskgroup.Groupname);
                        sbErrors.Append(
                            LanguageModelContents.GetErrorLine(_tco.MetaObject.ObjectGuid, _tco.MetaObject.Name, PositionInfo.CoreNumber, stError));
                    }
                }
            }
        }

        private void CheckDuplicatePriorities(StringBuilder sbErrors)
        {
            // Covers every non-excluded task under the device, found by walking its object tree,
            // so tasks in other task configurations or applications compete for the same
            // priorities.
            if (_tco.TargetTaskInfo.ProhibitDuplicatePriorities)
            {
                IDeviceObject devObj = _tco.FindDeviceObject();
                List<ITaskObject> alTasks = new List<ITaskObject>();
                GetAllTasksNotExcluded(devObj.MetaObject, ref alTasks);

                Hashtable ht = new Hashtable();
                foreach (ITaskObject task in alTasks)
                {
                    // Priorities are compared after trimming, so "1" and " 1 " collide. The first
                    // task seen keeps the priority, and each later task with the same value gets
                    // the error on its own priority field.
                    if (!ht.ContainsKey(task.Priority.Trim()))
                    {
                        ht.Add(task.Priority.Trim(), task);
                    }
                    else
                    {
                        String stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrPriorityAlreadyUsed");
                        sbErrors.Append(LanguageModelContents.GetErrorLine(task.MetaObject.ObjectGuid, task, PositionInfo.Priority, stError));
                    }
                }
            }
        }

        /// <summary>
        /// The order matters because CheckTaskGroupDefined, and CheckSystemTick reached through
        /// CheckInterval, run only while the shared builder is still empty. An error from any
        /// earlier check, even for another task, suppresses them.
        /// </summary>
        private void CheckTask(StringBuilder sbErrors, ITaskObject[] tasksNotExcluded, Hashtable ht, ITaskObject2 task)
        {
            string stTaskName = task.MetaObject.Name;
            System.Guid guidTask = task.MetaObject.ObjectGuid;

            CheckInvalidTaskName(sbErrors, task, guidTask);
            CheckPriority(sbErrors, task, guidTask);
            CheckTaskGroupDefined(sbErrors, task, guidTask);
            CheckInterval(sbErrors, task, guidTask);
            CheckTaskEvent(sbErrors, task, guidTask);
            CheckExternalEvent(sbErrors, task, guidTask);
            CheckWatchdog(sbErrors, task, guidTask);
            CheckCalledPOUs(sbErrors, task, stTaskName, guidTask);
            CheckUniqueTaskNames(sbErrors, tasksNotExcluded, ht, task);
        }

        /// <summary>
        /// Counts matches for this task's name in the full non-excluded list. Once a second match
        /// is seen and the name is not yet in ht, it adds one configuration-level error and records
        /// the name. With three tasks named "A", only the first task to be checked reports it.
        /// </summary>
        private void CheckUniqueTaskNames(StringBuilder sbErrors, ITaskObject[] tasksNotExcluded, Hashtable ht, ITaskObject2 task)
        {
            int nrOccurred = 0;
            foreach (ITaskObject actTask in tasksNotExcluded)
            {
                // The == comparison on strings is ordinal and case-sensitive, so "Task" and "task"
                // are not treated as duplicates here.
                if (actTask.Name == task.Name)
                {
                    nrOccurred++;
                }

                if (nrOccurred > 1 && !ht.ContainsKey(task.Name))
                {
                    string stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrTaskNameAlreadyUsed");
                    stError = string.Format(stError, task.Name);
                    sbErrors.Append(
                        LanguageModelContents.GetErrorLine(
                            _tco.MetaObject.ObjectGuid, _tco.MetaObject.Name, PositionInfo.None, stError));

                    ht.Add(task.Name, 0);
                }
            }
        }

        /// <summary>
        /// Each POU called by the task whose name fails the identifier test gets its own error,
        /// positioned by the POU's Id rather than by a PositionInfo field.
        /// </summary>
        private static void CheckCalledPOUs(StringBuilder sbErrors, ITaskObject2 task, string stTaskName, Guid guidTask)
        {
            foreach (IPouObject calledPou in task.POUs)
            {
                if (!LanguageModelHelper.IsIdentifier(calledPou.Name))
                {
                    string stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrIdentifierExpected");
                    stError = string.Format(stError, calledPou.Name);
                    sbErrors.Append(
                        LanguageModelContents.GetErrorLine(guidTask, stTaskName, calledPou.Id, stError));
                }
            }
        }

        private void CheckWatchdog(StringBuilder sbErrors, ITaskObject2 task, Guid guidTask)
        {
            // A disabled watchdog is not validated at all, even if its time or sensitivity values
            // are out of range.
            if (task.Watchdog.Enabled)
            {
                // Upper bound used when no target task info is available; it equals int.MaxValue.
                uint maxTime = 2147483647;
                ITargetTaskInfo7 targetTaskInfo7 = _tco.TargetTaskInfo;
                if (targetTaskInfo7 != null)
                {
                    maxTime = targetTaskInfo7.WatchDogTimeMax;
                }

                // The watchdog time has no lower bound and no step (min 0, step 0). A "µs" unit is
                // rejected on targets without microsecond support even when the value itself is in
                // range.
                if (!_taskChecker.CheckInterval(
                        task.Watchdog.Time, task.Watchdog.TimeUnit, 0, maxTime, 0) ||
                    !_tco.TargetTaskInfo.SupportMicroseconds && task.Watchdog.TimeUnit == "µs")
                {
                    string stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrInvalidWatchdogTime");
                    sbErrors.Append(
                        LanguageModelContents.GetErrorLine(
                            guidTask, task, PositionInfo.WatchdogTime, stError));
                }

                // Tested independently of the time check, so one watchdog can produce both errors.
                if (!_taskChecker.CheckSensitivity(task.Watchdog.Sensitivity))
                {
                    string stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrInvalidWatchdogSensitivity");
                    sbErrors.Append(
                        LanguageModelContents.GetErrorLine(
                            guidTask, task, PositionInfo.WatchdogSensitivity, stError));
                }
            }
        }

        private void CheckExternalEvent(StringBuilder sbErrors, ITaskObject2 task, Guid guidTask)
        {
            // Only external-event tasks are checked here, and they are checked on their
            // ExternalEvent value, not on Event.
            if (task.KindOf == KindOfTask.ExternalEvent &&
                !_taskChecker.CheckEvent(task.ExternalEvent))
            {
                string stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrInvalidTaskEvent");
                sbErrors.Append(
                    LanguageModelContents.GetErrorLine(
                        guidTask, task, PositionInfo.ExternalEvent, stError));
            }
        }

        private void CheckTaskEvent(StringBuilder sbErrors, ITaskObject2 task, Guid guidTask)
        {
            // Event and status tasks share this check of the Event value. External-event tasks are
            // handled separately in CheckExternalEvent.
            if (task.KindOf == KindOfTask.Event || task.KindOf == KindOfTask.Status)
            {
                if (!_taskChecker.CheckEvent(task.Event))
                {
                    string stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrInvalidTaskEvent");
                    sbErrors.Append(
                        LanguageModelContents.GetErrorLine(
                            guidTask, task, PositionInfo.Event, stError));
                }
            }
        }

        private void CheckInterval(StringBuilder sbErrors, ITaskObject2 task, Guid guidTask)
        {
            // Tasks for which Common.HasKnownInterval is false skip the interval checks and the
            // system-tick check.
            if (!Common.HasKnownInterval(_tco, task))
            {
                return;
            }
            
            bool bOk = true;
            String stError = String.Empty;
            // Minimum, maximum and step come from the target and are passed through to
            // TaskChecker, which also returns the interval converted into ulIntervalMicroSeconds.
            uint minMicroSeconds = _tco.TargetTaskInfo.CycleTimeMin;
            uint maxMicroSeconds = _tco.TargetTaskInfo.CycleTimeMax;
            uint stepMicroSeconds = _tco.TargetTaskInfo.CycleTimeModulo;
            ulong ulIntervalMicroSeconds;
            if (!_taskChecker.CheckInterval(
                    task.Interval, task.IntervalUnit, minMicroSeconds, maxMicroSeconds, stepMicroSeconds, out ulIntervalMicroSeconds))
            {
                // A converted value of 0 gets the generic message. Otherwise the more specific
                // message is chosen in this order: above maximum, below minimum, then not a
                // multiple. For example, with min 1000 and a converted value of 500, the message
                // is BelowMinimum.
                if (ulIntervalMicroSeconds != 0)
                {
                    if (ulIntervalMicroSeconds > maxMicroSeconds)
                    {
                        stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrInvalidInterval_MaximumExceeded");
                    }
                    else if (ulIntervalMicroSeconds < minMicroSeconds)
                    {
                        stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrInvalidInterval_BelowMinimum");
                    }
                    else if (stepMicroSeconds > 0 && ulIntervalMicroSeconds % (stepMicroSeconds * (uint)1000) != 0)
                    {
                        stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrInvalidInterval_NotModulo");
                        stError = string.Format(stError, stepMicroSeconds);
                    }
                    else
                    {
                        stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrInvalidTaskInterval");
                    }
                }
                else
                {
                    stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrInvalidTaskInterval");
                }

                sbErrors.Append(
                    LanguageModelContents.GetErrorLine(
                        guidTask, task, PositionInfo.Interval, stError));
                // Keeps the microsecond-unit error below from being added on top of a range error,
                // so each task gets at most one interval error from these two checks.
                bOk = false;
            }

            // An interval that passes the range test is still rejected in "µs" on targets that do
            // not support microseconds.
            if (bOk && !_tco.TargetTaskInfo.SupportMicroseconds && task.IntervalUnit == "µs")
            {
                stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrInvalidTaskInterval");
                sbErrors.Append(
                    LanguageModelContents.GetErrorLine(
                        guidTask, task, PositionInfo.Interval, stError));
            }

            // Called even after an interval error, but CheckSystemTick then does nothing because
            // the builder is no longer empty. Its ref argument overwrites stError, which is not
            // used afterwards.
            CheckSystemTick(sbErrors, task, guidTask, ref stError);
        }

        /// <summary>
        /// Adds an error only when nothing has been reported yet, the target names a system tick,
        /// that tick parses to a non-zero scan duration, and the task's interval fails
        /// TaskChecker.CheckSystemTick against it. The message includes the tick text.
        /// </summary>
        private void CheckSystemTick(StringBuilder sbErrors, ITaskObject2 task, Guid guidTask, ref string stMessage)
        {
            uint scanDurationUS;
            if (sbErrors.Length == 0 &&
                _tco.TargetTaskInfo.SystemTick != String.Empty &&
                _taskChecker.ScanDurationUs(_tco.TargetTaskInfo.SystemTick, out scanDurationUS) &&
                scanDurationUS != 0 &&
                !_taskChecker.CheckSystemTick(task.Interval, task.IntervalUnit, scanDurationUS))
            {
                stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrSystemTick");
                stMessage = string.Format(stMessage, _tco.TargetTaskInfo.SystemTick);
                sbErrors.Append(
                    LanguageModelContents.GetErrorLine(
                        guidTask, task, PositionInfo.Interval, stMessage));
            }
        }

        private void CheckTaskGroupDefined(StringBuilder sbErrors, ITaskObject2 task, Guid guidTask)
        {
            if (_tco.UseTaskGroups && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0) &&
                sbErrors.Length == 0)
            {
                ITaskObject5 task5 = task as ITaskObject5;
                if (task5 != null)
                {
                    // The task refers to its group by name. When no group with that name is found,
                    // the error includes the unknown name.
                    ITaskGroup tg = _tco.GetTaskGroup(task5.TaskGroup);
                    if (tg == null)
                    {
                        String stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrTaskGroupUndefined");
                        stError = string.Format(stError, task5.TaskGroup);
                        sbErrors.Append(LanguageModelContents.GetErrorLine(
                            guidTask, task, PositionInfo.TaskGroup, stError));
                    }
                }
            }
        }

        private void CheckInvalidTaskName(StringBuilder sbErrors, ITaskObject2 task, Guid guidTask)
        {
            String stError;
            if (!_taskChecker.CheckTaskName(task.Name))
            {
                stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrIdentifierExpected");
                sbErrors.Append(LanguageModelContents.GetErrorLine(
                    guidTask, task, PositionInfo.TaskName, stError));
            }
            else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 0) && !_taskChecker.CheckTaskName(task.Name, out stError))
            {
                sbErrors.Append(LanguageModelContents.GetErrorLine(
                    guidTask, task, PositionInfo.TaskName, stError));
            }
        }

        private void CheckPriority(StringBuilder sbErrors, ITaskObject2 task, Guid guidTask)
        {
            bool bCheckPriority;
            // Non-implicit tasks are tested against the target's minimum and maximum task
            // priority.
            if (!task.Implicit)
            {
                bCheckPriority = _taskChecker.CheckPriority(
                    task.Priority, _tco.TargetTaskInfo.MinTaskPriority, _tco.TargetTaskInfo.MaxTaskPriority);
            }
            else
            {
                // If the task is implicit, then the values don't come from _tco.TargetTaskInfo - they are fixed values.
                bCheckPriority = _taskChecker.CheckPriority(
                    task.Priority, -31, 62);
            }

            // An implicit task and an explicit one get the same message on the priority field.
            if (!bCheckPriority)
            {
                string stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrInvalidTaskPriority");
                sbErrors.Append(
                    LanguageModelContents.GetErrorLine(
                        guidTask, task, PositionInfo.Priority, stError));
            }
        }

        private void CheckExternalEventTasksReached(StringBuilder sbErrors)
        {
            // Unlike the other kind limits, this one does not depend on a support flag, and it
            // counts only non-excluded tasks of this configuration.
            int maxExternalTasks = _tco.TargetTaskInfo.MaxExternalEvents;
            int nrOfTypes = NumOfTasksNotExcluded(KindOfTask.ExternalEvent);
            if (nrOfTypes > maxExternalTasks)
            {
                string stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "MaxExternalEventTasksReached");
                sbErrors.Append(
                    LanguageModelContents.GetErrorLine(
                        _tco.MetaObject.ObjectGuid, _tco.MetaObject.Name, PositionInfo.None, stError));
            }
        }

        private void CheckMaxStatusTasksReached(StringBuilder sbErrors)
        {
            // A target that does not support status tasks has a limit of 0, so a single status
            // task is already an error. The event, freewheeling and cyclic checks below follow the
            // same pattern.
            int maxTasks = _tco.TargetTaskInfo.SupportStatus ? _tco.TargetTaskInfo.MaxStatusTasks : 0;
            int nrOfTasks = NumOfTasksNotExcluded(KindOfTask.Status);
            if (nrOfTasks > maxTasks)
            {
                string stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrMaxStatusTasksReached");
                sbErrors.Append(
                    LanguageModelContents.GetErrorLine(
                        _tco.MetaObject.ObjectGuid, _tco.MetaObject.Name, PositionInfo.None, stError));
            }
        }

        private void CheckMaxEventTasksReached(StringBuilder sbErrors)
        {
            int maxTasks = _tco.TargetTaskInfo.SupportEvent ? _tco.TargetTaskInfo.MaxEventTasks : 0;
            int nrOfTasks = NumOfTasksNotExcluded(KindOfTask.Event);
            if (nrOfTasks > maxTasks)
            {
                string stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrMaxEventTasksReached");
                sbErrors.Append(
                    LanguageModelContents.GetErrorLine(
                        _tco.MetaObject.ObjectGuid, _tco.MetaObject.Name, PositionInfo.None, stError));
            }
        }

        private void CheckMaxFreewheelingTasksReached(StringBuilder sbErrors)
        {
            int maxTasks = _tco.TargetTaskInfo.SupportFreewheeling ? _tco.TargetTaskInfo.MaxFreeTasks : 0;
            int nrOfTasks = NumOfTasksNotExcluded(KindOfTask.Freewheeling);
            if (nrOfTasks > maxTasks)
            {
                string stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrMaxFreewheelingTasksReached");
                sbErrors.Append(
                    LanguageModelContents.GetErrorLine(
                        _tco.MetaObject.ObjectGuid, _tco.MetaObject.Name, PositionInfo.None, stError));
            }
        }

        private void CheckMaxCyclicTasksReached(StringBuilder sbErrors)
        {
            int maxTasks = _tco.TargetTaskInfo.SupportInterval ? _tco.TargetTaskInfo.MaxIntervalTasks : 0;
            int nrOfTasks = NumOfTasksNotExcluded(KindOfTask.Cyclic);
            if (nrOfTasks > maxTasks)
            {
                string stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrMaxCyclicTasksReached");
                sbErrors.Append(
                    LanguageModelContents.GetErrorLine(
                        _tco.MetaObject.ObjectGuid, _tco.MetaObject.Name, PositionInfo.None, stError));
            }
        }

        private void CheckMaxTasksReached(StringBuilder sbErrors, ITaskObject[] tasksNotExcluded)
        {
            // Compares the full non-excluded list, including tasks that are not ITaskObject2,
            // against the target's total task limit.
            int maxTasks = _tco.TargetTaskInfo.MaxNumOfTasks;
            if (tasksNotExcluded.Length > maxTasks)
            {
                string stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrMaxTasksReached");
                sbErrors.Append(
                    LanguageModelContents.GetErrorLine(
                        _tco.MetaObject.ObjectGuid, _tco.MetaObject.Name, PositionInfo.None, stError));
            }
        }

        private void CheckAtLeastOneTaskDefined(StringBuilder sbErrors, ITaskObject[] tasksNotExcluded)
        {
            // An empty configuration, or one whose tasks are all excluded from build, is reported
            // once on the configuration object.
            if (tasksNotExcluded.Length == 0)
            {
                string stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrNoTaskDefined");
                sbErrors.Append(
                    LanguageModelContents.GetErrorLine(
                        _tco.MetaObject.ObjectGuid, _tco.MetaObject.Name, PositionInfo.None, stError));
            }
        }

        /// <summary>
        /// Recursively collects tasks under a meta object. A sub-object that is a task
        /// configuration contributes its tasks and is not searched further. Application and PLC
        /// logic objects are searched recursively. All other object types, and stubs that cannot be
        /// found, are skipped.
        /// </summary>
        private void GetAllTasksNotExcluded(IMetaObject mo, ref List<ITaskObject> alTasks)
        {
            if (mo.SubObjectGuids == null || mo.SubObjectGuids.Length == 0)
            {
                return;
            }

            for (int i = 0; i < mo.SubObjectGuids.Length; i++)
            {
                Guid guidSubObject = mo.SubObjectGuids[i];
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, guidSubObject);
                if (mos != null)
                {
                    if (!AddAllTasksOfTaskConfigObject(mo, mos, ref alTasks))
                    {
                        GetAllTasksNotExcludedTraverseChildrem(mo, mos, ref alTasks);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the stub is a task configuration and its object could be read.
        /// Otherwise it returns false, which tells the caller to try descending into the stub
        /// instead.
        /// </summary>
        private bool AddAllTasksOfTaskConfigObject(IMetaObject mo, IMetaObjectStub mos, ref List<ITaskObject> alTasks)
        {
            if (typeof(ITaskConfigObject).IsAssignableFrom(mos.ObjectType))
            {
                ITaskConfigObject tco = APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, mos.ObjectGuid).Object as ITaskConfigObject;
                if (tco == null)
                {
                    return false;
                }

                // Tasks excluded from build are skipped, so disabled tasks do not count toward
                // duplicate priorities.
                foreach (ITaskObject task in tco.Tasks)
                {
                    if (!APEnvironment.LanguageModelMgr.IsExcludedFromBuild(task.MetaObject.ProjectHandle, task.MetaObject.ObjectGuid))
                    {
                        alTasks.Add(task);
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Descends only into application or PLC logic objects. If reading the child object returns
        /// null, that branch is dropped without an error.
        /// </summary>
        private void GetAllTasksNotExcludedTraverseChildrem(IMetaObject mo, IMetaObjectStub mos, ref List<ITaskObject> alTasks)
        {
            if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType) || typeof(IPlcLogicObject).IsAssignableFrom(mos.ObjectType))
            {
                IMetaObject moChild = APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, mos.ObjectGuid);
                if (moChild == null)
                {
                    return;
                }

                GetAllTasksNotExcluded(moChild, ref alTasks);
            }
        }

        /// <summary>
        /// Counts tasks of the given kind in this configuration only, skipping those excluded from
        /// build. It reads _tco.Tasks directly rather than the list passed to CheckTaskConfig.
        /// </summary>
        private int NumOfTasksNotExcluded(KindOfTask type)
        {
            int iRet = 0;
            foreach (ITaskObject task in _tco.Tasks)
            {
                if (!APEnvironment.LanguageModelMgr.IsExcludedFromBuild(task.MetaObject.ProjectHandle, task.MetaObject.ObjectGuid))
                {
                    if (task.KindOf == type)
                    {
                        ++iRet;
                    }
                }
            }

            return iRet;
        }
    }
}
