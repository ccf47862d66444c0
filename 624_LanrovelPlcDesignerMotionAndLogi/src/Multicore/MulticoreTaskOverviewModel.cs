/*
 * Keeps a seven-column tree table of one application's cyclic multicore tasks in step with the
 * project and, while logged in, with live values from the controller. The constructor builds the
 * columns, adds one row per cyclic task and marks rows that fail the multicore checks, then hooks
 * project transactions and the login, logout and download events. Offline, each completed project
 * transaction patches, adds, removes or renames rows and reruns the checks. Online, project edits
 * are ignored and monitored variable references write remaining time and CPU load into columns 4
 * and 6 instead. Rows are matched throughout by the task name held in column 0.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Properties;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore
{
    /// <summary>
    /// Rows are MulticoreTaskOverviewNode instances kept as root nodes of UnderlyingModel, each
    /// holding seven values indexed by column: a CellVariableData for every column except index 1,
    /// which holds a plain bool for the sync checkbox.
    /// </summary>
    internal class MulticoreTaskOverviewModel : AbstractTreeTableModel
    {
        /// <summary>The columns of the task overview, in the order they are added.</summary>
        internal enum COLUMN
        {
            Task,
            SyncTask,
            TaskPriority,
            CoreTime,
            CoreResources,
            /// <summary>
            /// Member values match the column indices that the rest of the class writes as
            /// literals, e.g. CoreNumber is 5 and CpuLoad is 6.
            /// </summary>
            CoreNumber,
            CpuLoad
        }

        /// <summary>
        /// Application whose tasks are listed; login, logout and download events for any other
        /// application are ignored, and the configuration check reads this object.
        /// </summary>
        private Guid ApplicationGuid;

        /// <summary>
        /// Task configuration object passed to the priority check and the real-time task count
        /// check.
        /// </summary>
        private Guid TaskConfigGuid;

        /// <summary>
        /// True from a login or download of this application until its logout; while set, project
        /// transactions and RaiseValueChanged leave the rows untouched so live values stay in
        /// place.
        /// </summary>
        public bool IsOnline;

        /// <summary>
        /// Default foreground and background for new cells; RewriteNode uses red instead of this
        /// foreground for rows with any error flag.
        /// </summary>
        private Color UiForeColorTaskOverview = Color.Black;

        private Color UiBackColorTaskOverview = Color.White;

        /// <summary>
        /// Initializes a new instance of the <see cref="MulticoreTaskOverviewModel"/> class.
        /// </summary>
        /// <param name="applicationGuid">Guid of the application.</param>
        /// <param name="taskConfigGuid">Guid of the taskConfig.</param>
        public MulticoreTaskOverviewModel(Guid applicationGuid, Guid taskConfigGuid) : base()
        {
            ApplicationGuid = applicationGuid;
            TaskConfigGuid = taskConfigGuid;

            // // Handle Login and LogoutEvents
            APEnvironment.OnlineMgr.AfterApplicationLogin += this.MulticoreSettings_AfterApplicationLogin;
            // Logout clears the live values; the download event on the next line reuses the login
            // handler, so a download also re-establishes monitoring.
            APEnvironment.OnlineMgr.AfterApplicationLogout += this.MulticoreSettings_AfterApplicationLogout;

            // Handle Download
            ((IOnlineManager9)APEnvironment.OnlineMgr).AfterApplicationDownload2 += this.MulticoreSettings_AfterApplicationLogin;

            // Project transactions are tracked only when the primary project's structure is an
            // IProjectStructure9; otherwise the table is filled once and not updated from edits.
            IProjectStructure9 ps = APEnvironment.ObjectMgr.GetProjectStructure(APEnvironment.Engine.Projects.PrimaryProject.Handle) as IProjectStructure9;
            if (ps != null)
            {
                ps.TransactionCompleted += this.MulticoreTaskOverviewModel_Changed;
            }

            // Columns must exist before FillTable adds seven-value rows, and
            // CheckForInvalidConfiguration works on rows that already exist, so this order is
            // required.
            this.SetUpTable();

            this.FillTable();

            this.CheckForInvalidConfiguration();
        }

        /// <summary>
        /// Applies one completed project transaction to the rows while offline, then reruns the
        /// configuration check so the error colouring follows the edit.
        /// </summary>
        private void MulticoreTaskOverviewModel_Changed(object sender, PSChangedEventArgs e)
        {
            if (IsOnline)
            {
                return;
            }

            foreach (IPSChange c in e.Changes)
            {
                if (typeof(ITaskConfigObject).IsAssignableFrom(c.AffectedNode.ObjectType))
                {
                    // A task configuration change refreshes the core column of every row whose
                    // name matches one of its tasks, using the core of that task's group.
                    ITaskConfigObject5 tasks = (ITaskConfigObject5)c.AffectedNode.GetObject(false);
                    foreach (ITaskObject6 task in tasks.Tasks)
                    {
                        ITaskGroup taskGroup = ((ITaskConfigObject7)tasks).GetTaskGroup(task.TaskGroup);
                        if (taskGroup == null)
                        {
                            // A task without a resolvable group ends the whole handler, so the
                            // remaining changes and the final configuration check are skipped for
                            // this transaction.
                            return;
                        }

                        int core = taskGroup.Core;

                        for (int i = 0; i < Sentinel.ChildCount; i++)
                        {
                            ITreeTableNode child = Sentinel.GetChild(i);

                            if (((CellVariableData)child.GetValue(0)).Name == task.Name)
                            {
                                // Column 5 is the core column.
                                child.SetValue(5, new CellVariableData(null, core.ToString(), UiForeColorTaskOverview, UiBackColorTaskOverview, false));
                            }
                        }
                    }
                }
                else if (typeof(IDeviceObject).IsAssignableFrom(c.AffectedNode.ObjectType) && c.Action == PSChangeAction.ItemChanged)
                {
                    IDeviceObject device = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, c.AffectedNode.ObjectGuid).Object;

                    // For a changed device with identification type 4096, the bus cycle task of
                    // its first connector gets its sync flag set through MultiCoreTaskUtilities.
                    if (device.DeviceIdentification.Type == 4096)
                    {
                        ITaskObject2 task = APEnvironment.LanrovelUtilities.Tasks.GetBusCycleTask((IConnector9)device.Connectors[0]);

                        if (task != null)
                        {
                            MultiCoreTaskUtilities.SetMotionTaskPropertySyncTask(ApplicationGuid, task.Name, true);
                        }
                    }
                }

                // New Task, rename Task, change task parameter
                if (typeof(ITaskObject5).IsAssignableFrom(c.AffectedNode.ObjectType))
                {
                    MulticoreTaskOverviewNode newNode = null;
                    switch (c.Action)
                    {
                        case PSChangeAction.ItemAdded:
                        case PSChangeAction.ItemChanged:
                            // Added and changed tasks are re-read and rebuilt as a fresh row, so
                            // every column reflects the current task.
                            ITaskObject5 currentTask = (ITaskObject5)APEnvironment.ObjectMgr.GetObjectToRead(c.AffectedNode.ProjectHandle, c.AffectedNode.ObjectGuid).Object;

                            IApplicationObject currentApp = null;
                            // The owning application is the last application of the task's PLC
                            // device for which IsApplicationParent holds; it stays null if none
                            // does.
                            foreach (IApplicationObject app in APEnvironment.LanrovelUtilities.Application.GetApplications(APEnvironment.DeviceMgr.GetPlcDevice(c.AffectedNode.ProjectHandle, c.AffectedNode.ObjectGuid).ObjectGuid))
                            {
                                if (APEnvironment.LanrovelUtilities.Application.IsApplicationParent(app.ApplicationGuid, currentTask.MetaObject))
                                {
                                    currentApp = app;
                                }
                            }

                            // Index of the existing row for this task, found by the task's current
                            // name; -1 means no row yet, and with duplicate names the last match
                            // wins.
                            int index = -1;

                            for (int i = 0; i < Sentinel.ChildCount; i++)
                            {
                                if (((CellVariableData)Sentinel.GetChild(i).GetValue(0)).Name == c.AffectedNode.GetObject(false).MetaObject.Name)
                                {
                                    index = i;
                                }
                            }

                            newNode = GetValuesToFillTreeNodes(currentApp, currentTask);

                            // Without a task group no row can be built, so the table is left as it
                            // is.
                            if (newNode == null)
                            {
                                break;
                            }

                            // Only cyclic tasks are shown: a task that stopped being cyclic loses
                            // its row, a cyclic one is replaced in place to keep its position, a
                            // new cyclic one is appended, and a non-cyclic task without a row is
                            // ignored.
                            if (currentTask.KindOf != KindOfTask.Cyclic && index != -1)
                            {
                                this.UnderlyingModel.RemoveRootNode(index);
                            }
                            else if (currentTask.KindOf == KindOfTask.Cyclic && index != -1)
                            {
                                this.UnderlyingModel.RemoveRootNode(index);
                                this.UnderlyingModel.InsertRootNode(index, newNode);
                            }
                            else if (currentTask.KindOf == KindOfTask.Cyclic && index == -1)
                            {
                                this.UnderlyingModel.AddRootNode(newNode);
                            }

                            break;

                        // Removes the rows whose name equals the removed task's name.
                        case PSChangeAction.ItemRemoved:
                            for (int i = 0; i < Sentinel.ChildCount; i++)
                            {
                                if (((CellVariableData)Sentinel.GetChild(i).GetValue(0)).Name == c.AffectedNode.GetObject(false).MetaObject.Name)
                                {
                                    UnderlyingModel.RemoveRootNode(i);
                                }
                            }

                            break;

                        case PSChangeAction.Rename:
                            // A rename changes only the label in column 0; the other values of the
                            // row are kept.
                            IPSRename cc = (IPSRename)c;

                            for (int i = 0; i < Sentinel.ChildCount; i++)
                            {
                                ITreeTableNode child = Sentinel.GetChild(i);

                                if (((CellVariableData)child.GetValue(0)).Name == cc.OldName)
                                {
                                    child.SetValue(0, new CellVariableData(null, cc.NewName, UiForeColorTaskOverview, UiBackColorTaskOverview, false));
                                }
                            }

                            break;
                    }
                }
            }

            CheckForInvalidConfiguration();
        }

        /// <summary>
        /// Recomputes the four error flags for every multicore task and rebuilds a row only when
        /// one of its flags differs from what the row already carries, so unchanged rows are not
        /// replaced.
        /// </summary>
        private void CheckForInvalidConfiguration()
        {
            IApplicationObject application = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, ApplicationGuid).Object as IApplicationObject;

            // If the application can no longer be read, the rows keep their current flags.
            if (application == null)
            {
                return;
            }

            ITaskConfigObject7 taskConfig = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, TaskConfigGuid).Object as ITaskConfigObject7;
            // tasks, from the call with false, feeds the count, time and per-row checks;
            // syncTasks, from the call with true, feeds the bus cycle and priority checks.
            List<ITaskObject> tasks = MultiCoreTaskUtilities.GetMultiCoreTasks(application, false);
            List<ITaskObject> syncTasks = MultiCoreTaskUtilities.GetMultiCoreTasks(application, true);

            // The bus cycle result is a single value for the whole application, so it is applied
            // to every row.
            bool errorBusCycleTask = !MultiCoreCompileChecker.CheckForPermissibleBusCycleTask(syncTasks, application.DeviceGuid);

            List<string> errorTaskTimes = new List<string>();
            // Collects the names of tasks that fail the identical sync task time check; a row is
            // flagged when its name is in this list.
            MultiCoreCompileChecker.CheckForIdenticalSyncTaskTime(tasks, ref errorTaskTimes);

            foreach (ITaskObject task in tasks)
            {
                bool errorPriority = !MultiCoreCompileChecker.CheckPriorityOfSyncTasks(application, (ITaskObject6)task, taskConfig, syncTasks);
                bool errorNumberOfSyncTasks = !MultiCoreCompileChecker.CheckNumberOfRealTimeTaskForCore(application, (ITaskObject6)task, taskConfig, tasks);

                MulticoreTaskOverviewNode currentNode = null;

                // Rows are matched by name, so a task with no row, such as a non-cyclic one, gets
                // no flags.
                for (int i = 0; i < Sentinel.ChildCount; i++)
                {
                    currentNode = (MulticoreTaskOverviewNode)Sentinel.GetChild(i);
                    string name = ((CellVariableData)currentNode.Values[0]).Name;

                    if (name == task.Name)
                    {
                        if (currentNode.ErrorNumberOfSyncTasks != errorNumberOfSyncTasks ||
                                currentNode.ErrorPriority != errorPriority ||
                                currentNode.ErrorTaskTime != errorTaskTimes.Contains(name) ||
                                errorBusCycleTask != currentNode.ErrorBusCycleTask)
                        {
                            // The flags are passed when a node is constructed, so the row is
                            // replaced by a rewritten node at the same index i, keeping the table
                            // order.
                            MulticoreTaskOverviewNode newNode = RewriteNode(currentNode, errorNumberOfSyncTasks, errorPriority, errorTaskTimes.Contains(name), errorBusCycleTask);
                            this.UnderlyingModel.RemoveRootNode(i);
                            this.UnderlyingModel.InsertRootNode(i, newNode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies an existing row's seven values into a new node carrying the given error flags,
        /// drawing every text cell red if any flag is set and black otherwise.
        /// </summary>
        private MulticoreTaskOverviewNode RewriteNode(MulticoreTaskOverviewNode oldNode, bool errorNumberOfSyncTasks, bool errorPriority, bool errorInterval, bool errorBusCycleTask)
        {
            Color currentColorForeColor = Color.Black;

            if (errorNumberOfSyncTasks || errorPriority || errorInterval || errorBusCycleTask)
            {
                currentColorForeColor = Color.Red;
            }

            // Each value is read from and written back to the same index (3 to 3, 4 to 4, 5 to 5,
            // 6 to 6), so only the colours and flags of the row change.
            string taskName = ((CellVariableData)oldNode.Values[0]).Name;
            string core = ((CellVariableData)oldNode.Values[3]).Name;
            string priority = ((CellVariableData)oldNode.Values[2]).Name;
            // Index 1 holds a bool rather than a CellVariableData, so it is cast directly and
            // carried over without colour.
            bool isMotionTask = (bool)oldNode.Values[1];
            string remainingCores = ((CellVariableData)oldNode.Values[5]).Name;
            string cpuLoad = ((CellVariableData)oldNode.Values[4]).Name;
            string cycleTime = ((CellVariableData)oldNode.Values[6]).Name;

            return new MulticoreTaskOverviewNode(this, new List<object>()
            {
                new CellVariableData(null, taskName, currentColorForeColor, UiBackColorTaskOverview, false),
                isMotionTask,
                new CellVariableData(null, priority, currentColorForeColor, UiBackColorTaskOverview, false),
                new CellVariableData(null, core, currentColorForeColor, UiBackColorTaskOverview, false),
                new CellVariableData(null, cpuLoad, currentColorForeColor, UiBackColorTaskOverview, false),
                new CellVariableData(null, remainingCores, currentColorForeColor, UiBackColorTaskOverview, false),
                new CellVariableData(null, cycleTime, currentColorForeColor, UiBackColorTaskOverview, false)
            }, ApplicationGuid, errorNumberOfSyncTasks, errorPriority, errorInterval, errorBusCycleTask);
        }

        /// <summary>
        /// Adds the seven columns in index order; only the sync column uses checkbox rendering and
        /// editing and passes true as its last argument, unlike the six text columns.
        /// </summary>
        private void SetUpTable()
        {
            this.UnderlyingModel.AddColumn(Resources.MulticoreTaskTableHeaderTask, HorizontalAlignment.Left, LabelTreeTableViewTextColorRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(Resources.MulticoreTaskTableHeaderSyncRealtimeTask, HorizontalAlignment.Center, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
            this.UnderlyingModel.AddColumn(Resources.MulticoreTaskTableHeaderPriority, HorizontalAlignment.Left, LabelTreeTableViewTextColorRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(Resources.MulticoreTaskTableHeaderInterval, HorizontalAlignment.Left, LabelTreeTableViewTextColorRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(Resources.MulticoreTaskTableHeaderAvailableMotionTime, HorizontalAlignment.Left, LabelTreeTableViewTextColorRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(Resources.MulticoreTaskTableHeaderCore, HorizontalAlignment.Left, LabelTreeTableViewTextColorRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(Resources.MulticoreCpuLoad, HorizontalAlignment.Left, LabelTreeTableViewTextColorRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        /// <summary>
        /// Builds a fresh row for a task with all error flags false; returns null if the task's
        /// group cannot be found in its parent task configuration, which callers treat as a reason
        /// to stop or skip.
        /// </summary>
        private MulticoreTaskOverviewNode GetValuesToFillTreeNodes(IApplicationObject application, ITaskObject task)
        {
            ITaskObject6 currentTask = (ITaskObject6)task;
            // The task's parent object is read here and cast to ITaskConfigObject7 below to look
            // up the task group.
            IObject device = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, currentTask.MetaObject.ParentObjectGuid).Object;
            bool isMotionTask = false;
            bool hasError = false;
            bool errrorCore = false;
            bool errorPrio = false;
            bool errorInterval = false;

            if (MultiCoreTaskUtilities.HasMotionProperty(currentTask))
            {
                // The sync flag is read from the first property of the task's meta object under
                // the key IsSyncTask, the key MulticoreTaskObjectProperties serializes its flag
                // with; tasks without that property show an unchecked box.
                isMotionTask = (bool)((IArchivable)currentTask.MetaObject.Properties[0]).GetSerializableValue("IsSyncTask");
            }

            MulticoreTaskOverviewNode newNode;

            long taskTime;
            int core;
            APEnvironment.LanrovelUtilities.Tasks.GetCycleTaskProperties(task, out taskTime, out core);

            ITaskGroup taskGroup = ((ITaskConfigObject7)device).GetTaskGroup(currentTask.TaskGroup);

            if (taskGroup == null)
            {
                return null;
            }

            // The interval column shows taskTime divided by 1000 with integer division, e.g. 4000
            // shows as "4ms" and 1500 as "1ms"; the core column takes the task group's core, and
            // columns 4 and 6 start as "-".
            newNode = new MulticoreTaskOverviewNode(this, new List<object>()
            {
                            new CellVariableData(null, task.Name, UiForeColorTaskOverview, UiBackColorTaskOverview, false),
                            isMotionTask,
                            new CellVariableData(null, task.Priority, UiForeColorTaskOverview, UiBackColorTaskOverview, false),
                            new CellVariableData(null, (taskTime / 1000).ToString() + "ms", UiForeColorTaskOverview, UiBackColorTaskOverview, false),
                            new CellVariableData(null, "-", UiForeColorTaskOverview, UiBackColorTaskOverview, false),
                            new CellVariableData(null, taskGroup.Core.ToString(), UiForeColorTaskOverview, UiBackColorTaskOverview, false),
                            new CellVariableData(null, "-", UiForeColorTaskOverview, UiBackColorTaskOverview, false)
            }, application.ApplicationGuid, errrorCore, errorPrio, errorInterval, hasError);

            UiForeColorTaskOverview = Color.Black;
            return newNode;
        }

        /// <summary>
        /// Adds a row for each cyclic task of the application, in the order GetMultiCoreTasks
        /// returns them.
        /// </summary>
        private void FillTable()
        {
            IApplicationObject application = (IApplicationObject)APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, ApplicationGuid).Object;

            List<ITaskObject> tasks = MultiCoreTaskUtilities.GetMultiCoreTasks(application, false);
            foreach (ITaskObject task in tasks)
            {
                if (task.KindOf == KindOfTask.Cyclic)
                {
                    MulticoreTaskOverviewNode newNode = GetValuesToFillTreeNodes(application, task);
                    if (newNode == null)
                    {
                        // The first task whose row cannot be built stops filling, so later tasks
                        // are not listed until the next rebuild.
                        return;
                    }

                    this.UnderlyingModel.AddRootNode(newNode);
                }
            }
        }

        /// <summary>
        /// Handles logout of this model's application by stopping monitoring and resetting the live
        /// columns.
        /// </summary>
        internal void MulticoreSettings_AfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            if (e.GuidObject != ApplicationGuid)
            {
                return;
            }

            IsOnline = false;

            // Handlers are detached first, using the manager's registered references, before its
            // monitoring is unregistered.
            UnsubscribeEntryChangedEvents();
            MultiCoreOnlineValueManager.UnregisterTaskTimeMonitoring();

            // delete remaining time and cpuload for tasks to represent offline mode
            for (int i = 0; i < Sentinel.ChildCount; i++)
            {
                ITreeTableNode currentNode = Sentinel.GetChild(i);
                // Columns 4 (remaining time) and 6 (CPU load) go back to "-", the value rows have
                // while offline.
                currentNode.SetValue(4, new CellVariableData(null, "-", UiForeColorTaskOverview, UiBackColorTaskOverview, false));
                currentNode.SetValue(6, new CellVariableData(null, "-", UiForeColorTaskOverview, UiBackColorTaskOverview, false));
            }
        }

        /// <summary>
        /// Shared by login and download of this model's application; starts live value monitoring.
        /// </summary>
        internal void MulticoreSettings_AfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            if (e.GuidObject != ApplicationGuid)
            {
                return;
            }

            // // fix for multi download all
            if (IsOnline)
            {
                // A download while already online would otherwise leave the earlier subscriptions
                // attached, so Entry_Changed is detached before resubscribing.
                UnsubscribeEntryChangedEvents();
            }

            IsOnline = true;
            // Only logins to this model's application reach this point, so monitoring follows
            // that application.
            SetupOnlineVarEvents(e.GuidObject);
        }

        /// <summary>
        /// Detaches Entry_Changed from every reference in both of MultiCoreOnlineValueManager's
        /// registered lists, CPU load and remaining time.
        /// </summary>
        internal void UnsubscribeEntryChangedEvents()
        {
            foreach (IOnlineVarRef reg in MultiCoreOnlineValueManager.registeredMonitoredCpuLoad)
            {
                reg.Changed -= this.Entry_Changed;
            }

            foreach (IOnlineVarRef reg in MultiCoreOnlineValueManager.registeredMonitoredRemainingTime)
            {
                reg.Changed -= this.Entry_Changed;
            }
        }

        /// <summary>
        /// Registers task time monitoring for the given application and subscribes Entry_Changed to
        /// every registered CPU load and remaining time reference.
        /// </summary>
        internal void SetupOnlineVarEvents(Guid applicationGuid)
        {
            try
            {
                // Unsubscribe all Events of all from GVL Monitored VarRef objects
                this.UnsubscribeEntryChangedEvents();

                // Get the Application which we Login / Downloaded
                IObject callingApp = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, applicationGuid).Object;

                // Get the MulticoreGvl of the Application
                IObject multicoreGvl = APEnvironment.LanrovelUtilities.Objects.GetObjectOfApplicationByName((IApplicationObject)callingApp, MultiCoreGvlHandler.NAME_MULTICORE_GVL);

                // Without the multicore GVL nothing is registered or subscribed, yet IsOnline
                // stays true, so the rows keep their offline values and project edits are still
                // ignored.
                if (multicoreGvl == null)
                {
                    return;
                }

                // Register all tasks in the Multicore online value manager
                MultiCoreOnlineValueManager.RegisterTaskTimeMonitoring((IApplicationObject)callingApp);

                // Subscribe Entry_Changed function to all from GVL Monitored VarRef objects
                foreach (IOnlineVarRef reg in MultiCoreOnlineValueManager.registeredMonitoredCpuLoad)
                {
                    reg.Changed += this.Entry_Changed;
                }

                foreach (IOnlineVarRef reg in MultiCoreOnlineValueManager.registeredMonitoredRemainingTime)
                {
                    reg.Changed += this.Entry_Changed;
                }
            }
            catch
            {
                // Any failure falls back to offline behaviour, so project transactions update the
                // table again.
                IsOnline = false;
            }
        }

        /// <summary>
        /// Routes a changed online value to the rows: remaining time goes to column 4 of the row
        /// named in the expression, CPU load to column 6 of sync rows on the matching core.
        /// </summary>
        internal void Entry_Changed(IOnlineVarRef varRef)
        {
            // Null references and values not in the Valid state are ignored, leaving the last
            // shown value.
            if (varRef == null || varRef.State != VarRefState.Valid)
            {
                return;
            }

            // The expression is split on dots; for remaining time the task name is the
            // second-to-last segment, e.g. a path ending in Task1.dwRemainingTime updates the row
            // named Task1.
            string[] expressionSegments = varRef.Expression.ToString().Split('.');
            if (expressionSegments.Contains("dwRemainingTime"))
            {
                // remaining time
                string taskName = expressionSegments[expressionSegments.Length - 2];
                string fieldName = expressionSegments[expressionSegments.Length - 1];
                for (int i = 0; i < Sentinel.ChildCount; i++)
                {
                    MulticoreTaskOverviewNode currentNode = (MulticoreTaskOverviewNode)Sentinel.GetChild(i);
                    // The field check requires dwRemainingTime to be the last segment, not just
                    // present anywhere in the path.
                    if (((CellVariableData)currentNode.GetValue(0)).Name == taskName && fieldName == "dwRemainingTime")
                    {
                        currentNode.SetValue(4, new CellVariableData(null, varRef.Value.ToString(), UiForeColorTaskOverview, UiBackColorTaskOverview, false));
                    }
                }

                return;
            }

            // Any expression that is not remaining time is taken as CPU load; the core comes from
            // an ascCpuCoreInfo[1] to ascCpuCoreInfo[3] segment and stays 0 when none is present.
            int coreAffiliation = 0;
            if (expressionSegments.Contains("ascCpuCoreInfo[1]"))
            {
                coreAffiliation = 1;
            }
            else if (expressionSegments.Contains("ascCpuCoreInfo[2]"))
            {
                coreAffiliation = 2;
            }
            else if (expressionSegments.Contains("ascCpuCoreInfo[3]"))
            {
                coreAffiliation = 3;
            }

            for (int i = 0; i < Sentinel.ChildCount; i++)
            {
                MulticoreTaskOverviewNode currentNode = (MulticoreTaskOverviewNode)Sentinel.GetChild(i);
                // Only rows with the sync box checked whose core column text equals the core
                // number get the value, e.g. ascCpuCoreInfo[2] fills column 6 of every sync row on
                // core "2".
                if (((CellVariableData)currentNode.GetValue(5)).Name == coreAffiliation.ToString() && (bool)currentNode.Values[1])
                {
                    currentNode.SetValue(6, new CellVariableData(null, varRef.Value.ToString(), UiForeColorTaskOverview, UiBackColorTaskOverview, false));
                }
            }
        }

        /// <summary>
        /// Creates a row bound to this model and its application with the given flags, inserts it
        /// at index among the root nodes and returns it.
        /// </summary>
        public MulticoreTaskOverviewNode Insert(int index, List<object> data, bool errorNumberOfSyncTasks, bool errorPriority, bool errorInterval, bool errorBusCycleTask)
        {
            MulticoreTaskOverviewNode node = new MulticoreTaskOverviewNode(this, data, this.ApplicationGuid, errorNumberOfSyncTasks, errorPriority, errorInterval, errorBusCycleTask);
            this.UnderlyingModel.InsertRootNode(index, node);

            return node;
        }

        /// <summary>
        /// Forwards the change notification, then, while offline, rebuilds every row from the
        /// project and rechecks the configuration; online, the rows are left as they are so live
        /// values are not lost.
        /// </summary>
        public void RaiseValueChanged(TreeTableModelEventArgs e)
        {
            this.RaiseChanged(e);

            // not in online mode
            if (IsOnline)
            {
                return;
            }

            this.UnderlyingModel.ClearRootNodes();
            this.FillTable();
            this.CheckForInvalidConfiguration();
        }
    }
}
