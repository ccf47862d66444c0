/*
 * Creates task objects under a task configuration and gives each new task its defaults.
 * AcceptsParentObject records the parent configuration in _tco, which WizardPage and Create then
 * use, so it has to run before them. Given the handle and guid of a created task, ObjectCreated
 * opens the task for modification. It picks a kind from the supported types that still have room,
 * applies target and application-defined defaults for priority, interval, watchdog and group, and
 * commits the task. NumOfTasks and MaxTasksReached count existing tasks against the target's
 * limits.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskObject
{
	/// <exclude/>
	[TypeGuid("{EBBE0F73-C9FF-42e3-9DF9-113EF094F267}")]
	public class TaskObjectFactory : PELTELOR.ElreVia.Core.Objects.IObjectFactory
	{		
		#region Constants
		private readonly static Guid GUID_NAMESPACE = new Guid("{75385B7C-A270-4b54-9E3F-C7FB8FCE1761}");
		#endregion
		
		#region Members
		/// <summary>
		/// A single page instance is reused; WizardPage refreshes its limit flag and configuration
		/// each time it is fetched.
		/// </summary>
		private TaskObjectWizardPage _wizard = new TaskObjectWizardPage();
		/// <summary>
		/// Set by AcceptsParentObject; null when the last parent checked was not a task
		/// configuration.
		/// </summary>
		ITaskConfigObject6 _tco; 
		#endregion

		#region IObjectFactory Members
        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.Namespace"/>.
        /// </summary>
		public System.Guid Namespace
		{
			get { return GUID_NAMESPACE; }
		}
        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.Name"/>.
        /// </summary>
		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "TaskObjectDefaultName"); }
		}
        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.Description"/>.
        /// </summary>
		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "TaskObjectDescription"); }
		}
        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.SmallIcon"/>.
        /// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), @"PELTELOR.ElreVia.TaskObject.Resources.TaskObjectSmallIcon.ico"); }
		}
        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.LargeIcon"/>.
        /// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), @"PELTELOR.ElreVia.TaskObject.Resources.TaskObjectLargeIcon.ico"); }
		}

        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.WizardPage"/>.
        /// </summary>
		public System.Windows.Forms.Control WizardPage
		{
			get 
			{
				// Recomputed on every access, so the page reflects the parent's current child
				// count.
				_wizard.MaxTasksReached = MaxTasksReached();
				_wizard.TaskConfigObject = _tco; 
				return _wizard;
			}
		}

		public System.Windows.Forms.Control ObjectNameControl
		{
			get { return _wizard.NameControl; }
		}

		public string ObjectBaseName
		{
			get { return "Task"; }
		}

		public IObject Create()
		{
			// Passes whatever configuration the last AcceptsParentObject call recorded, which may
			// be null.
			return new TaskObject(_tco);
		}
		public IObject Create(String[] stBatchArguments)
		{
			return Create();
		}
		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
			// Each lookup below returns early on a missing object or interface, leaving the task
			// unchanged and uncommitted.
			IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidObject);
			if (metaObject == null)
				return;
			IMetaObject metaObjectParent = 
				APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, metaObject.ParentObjectGuid);
			if (metaObjectParent == null)
				return;
            // The direct cast throws if the parent object lacks ITaskConfigObject7, so the check
            // that follows catches only a null object.
            ITaskConfigObject7 tco = (ITaskConfigObject7)metaObjectParent.Object;
			if (tco == null)
				return;
            
			ITargetTaskInfo10 target = tco.GetITargetTaskInfo() as ITargetTaskInfo10;
			if (target == null)
				return;
			// The kinds are tried in a fixed order: cyclic, free-wheeling, event, status, then
			// external event. The first kind the target supports whose count of other tasks is
			// below its limit is used, and if none qualifies the task is cyclic. Example: with
			// MaxIntervalTasks 1 and one cyclic task already present, a target that supports
			// free-wheeling yields Freewheeling.
			ITaskObject5 task = (ITaskObject5)metaObject.Object;
			if (task == null)
				return;

			// Initialize interval task.
			if (target.SupportInterval &&
				NumOfTasks(tco, guidObject, KindOfTask.Cyclic) < target.MaxIntervalTasks)
				task.KindOf = KindOfTask.Cyclic;


            // Initialize free wheeling task.
            else if (target.SupportFreewheeling &&
                    NumOfTasks(tco, guidObject, KindOfTask.Freewheeling) < target.MaxFreeTasks)
				task.KindOf = KindOfTask.Freewheeling;
			
			// Initialize event task.
			else if (target.SupportEvent &&
				NumOfTasks(tco, guidObject, KindOfTask.Event) < target.MaxEventTasks)
				task.KindOf = KindOfTask.Event;
			
			// Initialize status task.
			else if (target.SupportStatus &&
				NumOfTasks(tco, guidObject, KindOfTask.Status) < target.MaxStatusTasks)
				task.KindOf = KindOfTask.Status;
			
			// Initialize external task.
			else if (target.SupportExternal &&
				NumOfTasks(tco, guidObject, KindOfTask.ExternalEvent) < target.MaxExternalEvents)
			{
				// An external-event task is bound to the first event the target lists, if the
				// target lists any.
				task.KindOf = KindOfTask.ExternalEvent;
				if (target.ExternalEvents != null &&
					target.ExternalEvents.Length > 0)
					task.ExternalEvent = target.ExternalEvents[0].Name;
			}
			
			// Initialize interval task.
			else
				task.KindOf = KindOfTask.Cyclic;

			// Initialize remaining properties.
			task.Priority = target.DefaultTaskPriority.ToString();
			// The unit is set to ms whatever the target's default cycle time is.
			task.Interval = target.CycleTimeDefault;
			task.IntervalUnit = "ms";
            
            
			// Modify values with application defined task parameters.
            IApplicationDefinedTask2 appDefinedTask = target.GetApplicationDefinedTask(String.Empty) as IApplicationDefinedTask2;
			// An application-defined task, when the target has one, replaces the kind and priority
			// without checking the kind limits above. It replaces the interval and event name only
			// when its values are non-empty.
			if (appDefinedTask != null)
			{
				// New values.
				task.KindOf = appDefinedTask.DefaultKindOfTask;
				task.Priority = appDefinedTask.DefaultTaskPriority.ToString();
				if (!string.IsNullOrEmpty(appDefinedTask.CycleTimeDefault))
                    task.Interval = appDefinedTask.CycleTimeDefault;
                if (!string.IsNullOrEmpty(appDefinedTask.DefaultEventName))
                    task.ExternalEvent = appDefinedTask.DefaultEventName;
			}

			// Add Watchdog.
			task.Watchdog.Sensitivity = "1";
			// Sensitivity was preset to 1 so that targets without ITargetTaskInfo5 still get a
			// value. Targets with it supply sensitivity, enabled flag and time, falling back to
			// the local target settings defaults.
			ITargetTaskInfo5 targetTask5 = target as ITargetTaskInfo5;
			if (targetTask5 != null)
			{
                task.Watchdog.Sensitivity = targetTask5.GetStringValue(TaskConfigConstants.TCC_DEFAULTWATCHDOGSENSITIVITY, (string)LocalTargetSettings.DefaultWatchdogSensitivity.DefaultValue);
                task.Watchdog.Enabled = targetTask5.GetBoolValue(TaskConfigConstants.TCC_WATCHDOGENABLED, (bool)LocalTargetSettings.WatchdogEnabled.DefaultValue);
                task.Watchdog.Time = targetTask5.GetStringValue(TaskConfigConstants.TCC_DEFAULTWATCHDOGTIME, (string)LocalTargetSettings.DefaultWatchdogTime.DefaultValue);
			}

            // Initialize group.
            if (!tco.UseTaskGroups)
                task.Core = -2;
            else
            {
                // Default groupname.
                task.TaskGroup = target.DefaultTaskGroup.Groupname;
            }

            // If the current group is not configured, fall back to the first configured group.
            ITaskGroup[] taskGroups = tco.GetTaskGroups();
            // Whichever group was set, a name not found among the configured groups falls back to
            // the first one. Example: a default group G with configured groups B and C becomes B.
            // A null or empty group list skips the check.
            if (taskGroups != null &&
                taskGroups.Length > 0)
            {
                bool taskFound = false;
                // Stops at the first group whose name matches exactly.
                for (int i = 0; !taskFound && i < taskGroups.Length; i++)
                {
                    taskFound = taskGroups[i].Groupname == task.TaskGroup;
                }
                if (!taskFound)
                    task.TaskGroup = taskGroups[0].Groupname;
            }
            
			// Commit.
			APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
		}

		public bool AcceptsParentObject(IObject parentObject)
		{
            // Cleared first, so a rejected parent never leaves a previous configuration behind.
            _tco = null;
            if (parentObject != null)
            {
                // The check goes by interface name through reflection. An accepted parent is then
                // cast to ITaskConfigObject6, which throws if it implements ITaskConfigObject but
                // not that interface.
                if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(ITaskConfigObject).FullName))
                    _tco = (ITaskConfigObject6)parentObject;
                return ReflectionHelper.CheckImplementsInterface(parentObject, typeof(ITaskConfigObject).FullName);
            }
            return false;
		}

		public Type ObjectType
		{
            get { return typeof(TaskObject); }
		}

        public Type[] EmbeddedObjectTypes
        {
            get { return null; }
        }

		#endregion

		#region Methods
		/// <summary>
		/// Skips the task with guidToIgnore, so a task being initialized does not count against its
		/// own kind's limit.
		/// </summary>
		private int NumOfTasks(ITaskConfigObject tco, Guid guidToIgnore, KindOfTask type)
		{
			int counter = 0;
			foreach (ITaskObject task in tco.Tasks)
			{
				if (task.MetaObject.ObjectGuid == guidToIgnore)
					continue;
				
				if (task.KindOf == type)
					++counter;
			}
			return counter;
		}

		private bool MaxTasksReached()
		{
			if (_tco == null)
				return false;
            // Compares the limit with the configuration's sub-object count, not with its Tasks
            // list. Example: a limit of 4 with 4 sub-objects returns true.
            ITargetTaskInfo target = _tco.GetITargetTaskInfo();
            if (target != null && 
                target.MaxNumOfTasks <= _tco.MetaObject.SubObjectGuids.Length)
				return true;

			return false;
		}
		#endregion
	}
}
