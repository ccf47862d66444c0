/*
 * Holds a PLC task configuration: its stored settings (task groups, system events, external
 * events, parent-task registrations, stack-size options and a set of identifiers for generated
 * code objects) and the queries the rest of the tool makes on it. Task lists are not stored here
 * but rebuilt on every read from the child objects under the meta object, sorted by name. Target
 * capabilities come from SetTargetTaskInfo, which walks up to the owning device and caches a
 * NewTargetTaskInfo in _targetTaskInfo; several members read that cache without refreshing it, so
 * a prior call is needed. Static handlers, registered once for the type, react to object removal,
 * pasting and device updates by fixing task groups, task cores and system-event details. System
 * event function names take part in find-and-replace through encoded position ids.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.ProjectCompare;
using _3S.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.TaskConfigObject
{
    /// <summary>
    /// PLC (IEC) Task Configuration
    /// </summary>
    [TypeGuidAttribute("{AE1DE277-A207-4a28-9EFB-456C06BD52F3}")]
    [StorageVersion("3.3.0.0")]
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)",
	Justification="Class cannot be divided into subclasses because of released interfaces")]

    public class TaskConfigObject : GenericObject2, ITaskConfigObject8, IGenericObject, IArchivable, ICloneable, IComparable, ILanguageModelProvider, IHasLocalizedDisplayName, IMergeableObject, IFindReplace
    {
        #region Methods for Writing Versioned Collections

        public GenericCollectionSerializationMode? GetGenericCollectionSerializationMode
            (string valueName, IArchiveVersionInfo info, bool forceLegacy, IArchiveReporter reporter)
        {
            if (IsCompatibilitySerializationMember(valueName))
            {
                if (forceLegacy || IsCompatibilitySerializationVersion(info))
                    return GenericCollectionSerializationMode.Legacy;
            }

            return base.GetGenericCollectionSerializationMode(valueName, info, forceLegacy, reporter);
        }

        private bool IsCompatibilitySerializationMember(string valueName)
        {
            return
                valueName == "ExternalEventList";
        }

        /// <summary>
        /// A null info counts as not old, so without forceLegacy the base class decides for it.
        /// </summary>
        private bool IsCompatibilitySerializationVersion(IArchiveVersionInfo info)
        {
            return info != null &&
                info.GetTargetVersion(this) < new Version(3, 5, 1, 0);
        }

        #endregion

        /// <summary>
        /// Serialized under TaskConfigurationList; the Tasks properties do not read it, they
        /// enumerate child objects of the meta object instead.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("TaskConfigurationList")]
        [StorageVersion("3.3.0.0")]
        private TaskList _tasks;

        /// <summary>
        /// Kept for storage and exposed only through the obsolete SystemEvents property; current
        /// events are held in _alSysEventList.
        /// </summary>
        [Obsolete("DO NOT USE. Use ISysEvent instead.")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("SystemEventList")]
        [StorageVersion("3.3.0.0")]
        private SystemEventList _systemEvents;

        /// <summary>
        /// External event names, stored trimmed and upper-cased when added through
        /// AddExternalEvent; null until the first add or an assignment through ExternalEvents, and
        /// written in legacy collection mode for older targets.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("ExternalEventList")]
        [StorageVersion("3.3.1.0")]
        [StorageIgnorable]
        private List<string> _externalEvents;

        /// <summary>
        /// Current system events; null when none were ever set, which the SystemEventList getter
        /// turns into an empty list.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue(null)]
        [DefaultSerialization("alSysEventList")]
        [StorageVersion("3.5.1.0")]
        private List<ISysEvent> _alSysEventList;

        /// <summary>
        /// Task groups; null marks a configuration whose groups were never initialized, which the
        /// MetaObject setter uses to fill them once from the target.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue(null)]
        [DefaultSerialization("alTaskGroups")]
        [StorageVersion("3.5.12.0")]
        private List<ITaskGroup> _alTaskGroups;

        /// <summary>
        /// Assigned through the MetaObject property; the task enumerations, the device lookup and
        /// the system event setter all dereference it, so it must be set before they are used.
        /// </summary>
        private IMetaObject _metaObject;
        /// <summary>
        /// Created once in the constructor and handed to the error checker, so both work on the
        /// same checker instance.
        /// </summary>
        private readonly TaskChecker _taskChecker;
        private readonly LanguageModelProvider _languageModelProvider;
        private readonly LanguageModelErrorChecker _languageModelErrorChecker;
        /// <summary>
        /// Capabilities of the target device, null until SetTargetTaskInfo runs; each call replaces
        /// it with a fresh instance.
        /// </summary>
        private NewTargetTaskInfo _targetTaskInfo;
        /// <summary>
        /// Shared by all instances: once ProfilingSupported finds the profiling type absent this
        /// stays true and later calls return false at once.
        /// </summary>
        private static bool s_bProfilingPlugInMissing;

        /// <summary>
        /// Identifies the error POU; CreateErrorGuidIfNotSerialized fills it when still empty, and
        /// pasting a configuration gives the copy a new random value.
        /// </summary>
        private Guid _errorGuid = Guid.Empty;
        /// <summary>Error guid</summary>
        public Guid ErrorGuid
        {
            get { return _errorGuid; }
            set { _errorGuid = value; }
        }

        /// <summary>
        /// Raw access to the stored list, without the copy the public getter makes and without the
        /// identifier generation of the public setter.
        /// </summary>
        internal List<ISysEvent> SysEventList
        {
            get { return _alSysEventList; }
            set { _alSysEventList = value; }
        }

        internal NewTargetTaskInfo TargetTaskInfo
        {
            get { return _targetTaskInfo; }
        }

        /// <summary>
        /// Serialized identifier compared at size level; like the other upper-case identifier
        /// fields it starts as Guid.Empty, and only the SYSEVENTS_ ones are assigned by code in
        /// this class.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("enum_guid")]
        [StorageVersion("3.3.0.0")]
        [DefaultComparison("enum_guid", ComparisonRelevance.SizeLevel)]
        public Guid KIND_OF_TASK_ENUM_GUID = Guid.Empty;

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("jitter_distribution_guid")]
        [StorageVersion("3.3.0.0")]
        [DefaultComparison("jitter_distribution_guid", ComparisonRelevance.SizeLevel)]
        public Guid JITTER_DISTRIBUTION_STRUCT_GUID = Guid.Empty;

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("task_struct_guid")]
        [StorageVersion("3.3.0.0")]
        [DefaultComparison("task_struct_guid", ComparisonRelevance.SizeLevel)]
        public Guid TASK_STRUCT_GUID = Guid.Empty;

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("task_config_info_guid")]
        [StorageVersion("3.3.0.0")]
        [DefaultComparison("task_config_info_guid", ComparisonRelevance.SizeLevel)]
        public Guid TASK_CONFIG_INFO_STRUCT_GUID = Guid.Empty;

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("task_global_vars_guid")]
        [StorageVersion("3.3.0.0")]
        [DefaultComparison("task_global_vars_guid", ComparisonRelevance.SizeLevel)]
        public Guid TASK_GLOBAL_VARS_GUID = Guid.Empty;

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("setup_call_pou_guid")]
        [StorageVersion("3.3.0.0")]
        [DefaultComparison("setup_call_pou_guid", ComparisonRelevance.SizeLevel)]
        public Guid SETUP_CALL_POU_GUID = Guid.Empty;

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("sys_setup_pou_guid")]
        [StorageVersion("3.3.0.0")]
        [DefaultComparison("sys_setup_pou_guid", ComparisonRelevance.SizeLevel)]
        public Guid SYS_SETUP_POU_GUID = Guid.Empty;

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("profiler_global_vars_guid")]
        [StorageVersion("3.3.0.0")]
        [DefaultComparison("profiler_global_vars_guid", ComparisonRelevance.SizeLevel)]
        public Guid PROFILER_GLOBAL_VARS_GUID = Guid.Empty;

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("profiler_init_code_guid")]
        [StorageVersion("3.3.0.0")]
        [DefaultComparison("profiler_init_code_guid", ComparisonRelevance.SizeLevel)]
        public Guid PROFILER_INIT_CODE_GUID = Guid.Empty;

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("profiler_cycle_code_guid")]
        [StorageVersion("3.3.0.0")]
        [DefaultComparison("profiler_cycle_code_guid", ComparisonRelevance.SizeLevel)]
        public Guid PROFILER_CYCLE_CODE_GUID = Guid.Empty;

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("profiler_fb_guid")]
        [StorageVersion("3.3.0.0")]
        [DefaultComparison("profiler_fb_guid", ComparisonRelevance.SizeLevel)]
        public Guid PROFILER_FB_GUID = Guid.Empty;

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("profiler_method_reset_guid")]
        [StorageVersion("3.3.0.0")]
        [DefaultComparison("profiler_method_reset_guid", ComparisonRelevance.SizeLevel)]
        public Guid PROFILER_METHOD_RESET_GUID = Guid.Empty;

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("profiler_method_starttiming_guid")]
        [StorageVersion("3.3.0.0")]
        [DefaultComparison("profiler_method_starttiming_guid", ComparisonRelevance.SizeLevel)]
        public Guid PROFILER_METHOD_STARTTIMING_GUID = Guid.Empty;

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("profiler_method_stoptiming_guid")]
        [StorageVersion("3.3.0.0")]
        [DefaultComparison("profiler_method_stoptiming_guid", ComparisonRelevance.SizeLevel)]
        public Guid PROFILER_METHOD_STOPTIMING_GUID = Guid.Empty;

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("profiler_iectaskgetprofiling_guid")]
        [StorageVersion("3.3.0.0")]
        [DefaultComparison("profiler_iectaskgetprofiling_guid", ComparisonRelevance.SizeLevel)]
        public Guid PROFILER_IECTASKGETPROFILING_GUID = Guid.Empty;

        /// <summary>
        /// These identifiers are ignorable in storage, so archives without them load as Guid.Empty;
        /// the SystemEventList setter then creates each one that is still empty.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageIgnorable]
        [DefaultSerialization("sysevents_global_vars_guid")]
        [StorageVersion("3.5.1.0")]
        [DefaultComparison("sysevents_global_vars_guid", ComparisonRelevance.SizeLevel)]
        public Guid SYSEVENTS_GLOBAL_VARS_GUID = Guid.Empty;

        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageIgnorable]
        [DefaultSerialization("sysevents_functionsblock_guid")]
        [StorageVersion("3.5.1.0")]
        [DefaultComparison("sysevents_functionsblock_guid", ComparisonRelevance.SizeLevel)]
        public Guid SYSEVENTS_FUNCTIONBLOCK_GUID = Guid.Empty;

        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageIgnorable]
        [DefaultSerialization("sysevents_fbinit_method_guid")]
        [StorageVersion("3.5.1.0")]
        [DefaultComparison("sysevents_fbinit_method_guid", ComparisonRelevance.SizeLevel)]
        public Guid SYSEVENTS_FB_INIT_METHOD_GUID = Guid.Empty;

        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageIgnorable]
        [DefaultSerialization("sysevents_fbexit_method_guid")]
        [StorageVersion("3.5.1.0")]
        [DefaultComparison("sysevents_fbexit_method_guid", ComparisonRelevance.SizeLevel)]
        public Guid SYSEVENTS_FB_EXIT_METHOD_GUID = Guid.Empty;

        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageIgnorable]
        [DefaultSerialization("sysevents_eventcallback_method_guid")]
        [StorageVersion("3.5.1.0")]
        [DefaultComparison("sysevents_eventcallback_method_guid", ComparisonRelevance.SizeLevel)]
        public Guid SYSEVENTS_EVENTCALLBACK_METHOD_GUID = Guid.Empty;

        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageIgnorable]
        [DefaultSerialization("sysevents_resetget_property_guid")]
        [StorageVersion("3.5.1.0")]
        [DefaultComparison("sysevents_resetget_property_guid", ComparisonRelevance.SizeLevel)]
        public Guid SYSEVENTS_EVENTRESETGET_PROPERTY_GUID = Guid.Empty;

        /// <summary>
        /// Replaced by the caller's array in RegisterParentTasks and reset to an empty array in
        /// UnregisterParentTasks, so these methods never leave it null.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageIgnorable]
        [DefaultSerialization("parent_tasks")]
        [StorageVersion("3.5.10.0")]
        private Guid[] _parentTasks = new Guid[0];

        /// <summary>
        /// Application guid passed together with the parent tasks; Guid.Empty after unregistering.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageIgnorable]
        [DefaultSerialization("device_app")]
        [StorageVersion("3.5.10.0")]
        private Guid _DeviceApplicationGuid = Guid.Empty;

        /// <summary>
        /// Shallow duplication is enough here because both stack settings are plain value types.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [StorageVersion("3.5.21.0")]
        [DefaultSerialization("StackSize")]
        [StorageIgnorable]
        public uint StackSize { get; set; }

        [DefaultDuplication(DuplicationMethod.Shallow)]
        [StorageVersion("3.5.21.0")]
        [DefaultSerialization("UseConfigurableStackSize")]
        [StorageIgnorable]
        public bool UseConfigurableStackSize { get; set; }

        /// <summary>
        /// Creates empty legacy lists and the helper objects; _targetTaskInfo stays null, so
        /// members that read it directly need a later SetTargetTaskInfo call.
        /// </summary>
        public TaskConfigObject()
        {
            _tasks = new TaskList();
            _systemEvents = new SystemEventList();
            _targetTaskInfo = null;

            // One contents instance is created per object and given only to the language model
            // provider.
            LanguageModelContents lmContents = new LanguageModelContents();
            // The task checker must exist before the error checker is built, since the error
            // checker receives the readonly field and would otherwise get null.
            _taskChecker = new TaskChecker(this);
            _languageModelProvider = new LanguageModelProvider(this, lmContents);
            _languageModelErrorChecker = new LanguageModelErrorChecker(this, _taskChecker);
        }

        /// <summary>
        /// Runs once for the type, so each handler is attached a single time for the whole process
        /// no matter how many instances exist; the device handler is attached only if a device
        /// manager is available at that moment.
        /// </summary>
        static TaskConfigObject()
        {
            APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);

            APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(OnObjectAdded);

            if (APEnvironment.DeviceMgrOrNull != null)
            {
                APEnvironment.DeviceMgrOrNull.DeviceUpdated += new DeviceEventHandler(OnDeviceUpdated);
            }
        }

        /// <summary>Returns the tasks of this configuration, sorted by name.</summary>
        public ITaskObject[] Tasks
        {
            get
            {
                //Task which localize code should come first.
                // Therefore we have to search task name in list alphabetically sorted.
                // Otherwise localize code would point to wrong task if there are
                // task names like [TASK, TASK_2] or a substitute device is used

                SortedList<string, ITaskObject> sorted
                    = new SortedList<string, ITaskObject>()
                    ;

                // Loads each child for reading and keeps only tasks; because the name is the
                // SortedList key, two tasks with the same name make Add throw ArgumentException.
                foreach (Guid guidChild in _metaObject.SubObjectGuids)
                {
                    IMetaObject child = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, guidChild);
                    if (child.Object is ITaskObject)
                    {
                        ITaskObject task = child.Object as ITaskObject;
                        sorted.Add(task.Name, task);
                    }
                }

                // SortedList values are already ordered by the default string comparer, so the
                // array comes out sorted by task name.
                ITaskObject[] result = new ITaskObject[sorted.Count];
                sorted.Values.CopyTo(result, 0);
                return result;
            }
        }

        /// <summary>
        /// Same enumeration as Tasks, but drops children that the language model manager reports as
        /// excluded from build.
        /// </summary>
        public ITaskObject[] TasksNotExcludedFromBuild
        {
            get
            {
                SortedList<string, ITaskObject> sorted
                    = new SortedList<string, ITaskObject>()
                    ;

                foreach (Guid guidChild in _metaObject.SubObjectGuids)
                {
                    IMetaObject child = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, guidChild);
                    if (child.Object is ITaskObject
                        && !APEnvironment.LanguageModelMgr.IsExcludedFromBuild(child.ProjectHandle, child.ObjectGuid))
                    {
                        ITaskObject task = child.Object as ITaskObject;
                        sorted.Add(task.Name, task);
                    }
                }

                ITaskObject[] result = new ITaskObject[sorted.Count];
                sorted.Values.CopyTo(result, 0);
                return result;
            }
        }

        /// <summary>
        /// Returns all task objects with ParentSynchronTask TaskClass.
        /// </summary>
        public ITaskObject[] ParentSynchronTasks
        {
            get
            {
                // Keeps only tasks whose KindOf is ParentSynchron, sorted by name like the other
                // task lists.
                var sorted = new SortedList<string, ITaskObject>();

                foreach (Guid guidChild in _metaObject.SubObjectGuids)
                {
                    var child = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, guidChild);
                    if (child.Object is ITaskObject)
                    {
                        ITaskObject task = child.Object as ITaskObject;
                        if (task.KindOf == KindOfTask.ParentSynchron)
                        {
                            sorted.Add(task.Name, task);
                        }
                    }
                }

                var result = new ITaskObject[sorted.Count];
                sorted.Values.CopyTo(result, 0);
                return result;
            }
        }

        /// <summary>Gets the checker for this task configuration.</summary>
        public ITaskChecker Checker
        {
            get { return _taskChecker; }
        }

        /// <summary>Entries for the system event table.</summary>
        [Obsolete("DO NOT USE. Use SystemEventList instead.")]
        public ISystemEventList SystemEvents
        {
            get { return _systemEvents; }
        }

        /// <summary>Creates a new system event.</summary>
        /// <remarks>
        /// This method is only provided for interface compatibility.
        /// It returns always null, because there is no concrete implementation for ISystemEvent.
        /// </remarks>
        /// <returns></returns>
        [Obsolete("DO NOT USE. Use ISysEvent instead.")]
        public ISystemEvent CreateSystemEvent()
        {
            return null;
        }


        /// <summary>Entries for the system event table.</summary>
        public List<ISysEvent> SystemEventList
        {
            // Returns a new list each time, so adding or removing entries on the result does not
            // change the stored events; the entries themselves are the stored objects, so changes
            // made to them do persist.
            get
            {
                List<ISysEvent> events = new List<ISysEvent>();
                if (_alSysEventList != null)
                {
                    events.AddRange(_alSysEventList);
                }
                return events;
            }
            set
            {
                // Only when a non-null list is assigned on a modifiable object are the identifiers
                // for the generated system event code created, and only those still empty, so
                // existing values stay stable across repeated sets.
                if (value != null && this._metaObject.IsToModify)
                {
                    if (SYSEVENTS_FUNCTIONBLOCK_GUID == Guid.Empty)
                    {
                        SYSEVENTS_FUNCTIONBLOCK_GUID = Guid.NewGuid();
                    }
                    if (SYSEVENTS_FB_INIT_METHOD_GUID == Guid.Empty)
                    {
                        SYSEVENTS_FB_INIT_METHOD_GUID = Guid.NewGuid();
                    }
                    if (SYSEVENTS_FB_EXIT_METHOD_GUID == Guid.Empty)
                    {
                        SYSEVENTS_FB_EXIT_METHOD_GUID = Guid.NewGuid();
                    }
                    if (SYSEVENTS_EVENTCALLBACK_METHOD_GUID == Guid.Empty)
                    {
                        SYSEVENTS_EVENTCALLBACK_METHOD_GUID = Guid.NewGuid();
                    }
                    if (SYSEVENTS_EVENTRESETGET_PROPERTY_GUID == Guid.Empty)
                    {
                        SYSEVENTS_EVENTRESETGET_PROPERTY_GUID = Guid.NewGuid();
                    }
                    if (SYSEVENTS_GLOBAL_VARS_GUID == Guid.Empty)
                    {
                        SYSEVENTS_GLOBAL_VARS_GUID = Guid.NewGuid();
                    }
                }
                // The stored list is always rebuilt from the given entries rather than keeping the
                // caller's list object.
                _alSysEventList = new List<ISysEvent>();
                _alSysEventList.AddRange(value);
            }
        }

        /// <summary>
        /// Amount of cores in configuration
        /// </summary>
        public int MaxCores
        {
            // Zero when the target has no multicore support; UseTaskGroups also refreshes
            // _targetTaskInfo before its MultiCoreCores are read.
            get
            {
                if (!UseTaskGroups)
                    return 0;
                // The count is the highest core number plus one, e.g. cores {0, 1, 3} give 4;
                // Math.Max with -1 keeps a highest core of -1 from going lower, which then yields
                // 0.
                return Math.Max(this._targetTaskInfo.MultiCoreCores.Max(), -1) + 1;
            }
        }

        /// <summary>
        /// Zero without multicore support; otherwise derived from MaxCores.
        /// </summary>
        public int CoreBitsArrayBound
        {
            get
            {
                if (!UseTaskGroups)
                    return 0;

                // Integer division by 32, e.g. 4 cores give 0 and 33 cores give 1, usable as the
                // upper bound of an array of 32-bit core words.
                return MaxCores / 32;
            }
        }

        /// <summary>
        /// Refreshes the target information on every read, so the answer follows the current
        /// device.
        /// </summary>
        public bool SupportNewParentSyncTaskType
        {
            get
            {
                SetTargetTaskInfo();
                return _targetTaskInfo.SupportNewParentSyncTaskType;
            }
        }

        /// <summary>
        /// Task groups are used exactly when the freshly read target reports multicore support.
        /// </summary>
        public bool UseTaskGroups
        {
            get
            {
                SetTargetTaskInfo();
                return _targetTaskInfo.SupportMulticore;
            }
        }

        /// <summary>
        /// Gets all task groups of this task configurations.
        /// </summary>
        /// <returns></returns>
        public ITaskGroup[] GetTaskGroups()
        {
            // Returns a copy as an array; a configuration whose groups were never initialized
            // yields an empty array instead of null.
            if (_alTaskGroups == null)
                return new ITaskGroup[] { };
            else
                return _alTaskGroups.ToArray();
        }

        /// <summary>
        /// Sets all task groups of this task configurations.
        /// </summary>
        public void SetTaskGroups(ITaskGroup[] taskGroups)
        {
            // Always replaces the stored list; a null argument leaves an empty list, not null.
            _alTaskGroups = new List<ITaskGroup>();
            if (taskGroups != null)
                _alTaskGroups.AddRange(taskGroups);
        }

        /// <summary>
        /// Gets the task group that references the given group name.
        /// </summary>
        /// <param name="stGroupname">group name to look for</param>
        /// <returns></returns>
        public ITaskGroup GetTaskGroup(string stGroupname)
        {
            foreach (ITaskGroup group in GetTaskGroups())
            {
                // Comparison ignores case through ToUpperInvariant, so "iec-tasks" finds
                // "IEC-Tasks"; the first match wins and no match returns null.
                if (group.Groupname.ToUpperInvariant() == stGroupname.ToUpperInvariant())
                    return group;
            }
            return null;
        }

        /// <summary>
        /// The new group is not added to this configuration; callers pass it to SetTaskGroups
        /// themselves.
        /// </summary>
        public ITaskGroup CreateTaskGroup()
        {
            return new TaskGroup();
        }

        /// <summary>Object's meta object. Must not be null to modify the object.</summary>
        public IMetaObject MetaObject
        {
            get
            {
                return _metaObject;
            }
            // Besides storing the meta object, fills the task groups once for a configuration that
            // has a parent and no groups yet.
            set
            {
                _metaObject = value;
                if (_alTaskGroups == null && value != null && Guid.Empty != value.ParentObjectGuid)
                {
                    // It's new created device, it does not have a meta object
                    // before here

                    _alTaskGroups = new List<ITaskGroup>();
                    // Groups come from the target settings of the owning device; without a device
                    // the default NewTargetTaskInfo is used.
                    NewTargetTaskInfo newTargetTaskInfo = SetTargetTaskInfo();

                    if (newTargetTaskInfo != null)
                    {
                        // If the target defines no groups, a single default group named IEC-Tasks
                        // with core -1 is added, so an initialized configuration always has at
                        // least one group.
                        _alTaskGroups.AddRange(newTargetTaskInfo.TaskGroups);
                    }

                    // Add Default Group if no target specific groups were found
                    if (_alTaskGroups.Count == 0)
                        _alTaskGroups.Add(new TaskGroup("IEC-Tasks", -1, true, true));
                }
            }
        }

        /// <summary>The array of embedded objects of this object. No embedded objects are used here so returns always null.</summary>
        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }

        /// <summary>Unique guid of this type</summary>
        public static Guid Guid
        {
            get
            {
                // Reads the type's own TypeGuidAttribute by reflection on every call and returns
                // its guid.
                return ((TypeGuidAttribute)typeof(TaskConfigObject).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }

        /// <summary>Unique guid of the namespace of the file where this object is located.</summary>
        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        /// <summary>Localized text (name) to display in GUI.</summary>
        public string LocalizedDisplayName
        {
            get
            {
                // The display name is looked up in the resources under the key
                // TaskConfigObjectName.
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "TaskConfigObjectName");
            }
        }

        internal bool CheckTaskConfig(out string stErrors)
        {
            // Delegates to the error checker, which reports the collected error text through
            // stErrors.
            return _languageModelErrorChecker.CheckTaskConfig(out stErrors);
        }

        /// <summary>Return the name of the error POU out from the name of the task configuration object</summary>
        public static String GetErrorPOUName(String stObjectName)
        {
            // Appends the suffix and turns spaces into underscores, e.g. "Task Configuration"
            // becomes "Task_Configuration__ERROR".
            return (stObjectName + "__ERROR").Replace(' ', '_');
        }

        /// <summary>Returns the language model of this TaskConfigObject.
        /// This implementation should be used with the most task configuration object
        /// and the derived object has to call this method if it implements its own IProvideLanguageModel.
        /// </summary>
        public virtual string GetLanguageModel()
        {
            // Virtual so that derived configurations can extend the model; the text itself is
            // produced by the shared provider.
            return _languageModelProvider.GetLanguageModel();
        }

        /// <summary>
        /// Needs MetaObject set; an existing guid, whether loaded or pasted, is left untouched.
        /// </summary>
        internal void CreateErrorGuidIfNotSerialized()
        {
            if (_errorGuid == Guid.Empty)
            {
                string stErrorName = GetErrorPOUName(MetaObject.Name);
                // A version 5 name-based guid from the listener type guid, the object guid and the
                // error POU name, so the same object and name always give the same guid.
                _errorGuid = GuidHelper.CreateNameBasedGuid(AddTaskConfigListener.TYPEGUID, MetaObject.ObjectGuid, stErrorName, GuidHelper.UUIDVersion.Version5);
            }
        }

        #region /// IHasLocalizedDisplayName ///

        public bool CanRename
        {// dummy implementation
            get { return false; }
        }

        public void HandleRenamed()
        {
            //not needed because object has no element which uses its name
        }

        #endregion /// IHasLocalizedDisplayName ///


        #region /// IFindReplace ///

        /// <summary>
        /// Decodes the position into a system event slot; if it is not a system event position, or
        /// no stored event has that Position, the object name is shown instead of the event text.
        /// </summary>
        public string GetPositionText(long nPosition)
        {
            short shPos;
            if (SysEvent.DetermineSysEventPosition(nPosition, out shPos))
            {
                ISysEvent seSysEvent = this.SystemEventList.Find(sysEvent => sysEvent.Position == shPos);
                if (seSysEvent == null)
                {
                    return this.MetaObject.Name;
                }
                else
                {
                    return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "SystemEventPositionText"), seSysEvent.Eventname);
                }
            }
            else
            {
                return this.MetaObject.Name;
            }
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            short shPos; ;
            // Here the decoded value is used as an index into the event list, and it must fall
            // within 0 to Count - 1; anything else returns null.
            if (  SysEvent.DetermineSysEventPosition(nPosition, out shPos) && 0 <= shPos && shPos < this.SystemEventList.Count)
            {
                return this.SystemEventList[shPos].FunctionToCallName;
            }
            return null;
        }

        /// <summary>
        /// Every name is accepted for this object.
        /// </summary>
        public bool CheckName(string stName)
        {
            return true;
        }

        /// <summary>
        /// Parent and child rules are shared with other objects through Common.
        /// </summary>
        public bool AcceptsChildObject(Type childObjectType)
        {
            return Common.AcceptsChildObject(childObjectType);
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            return Common.AcceptsParentObject(parentObject);
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return Common.CheckRelationships(parentObject, childObjects);
        }

        /// <summary>
        /// Refreshes the cached target information before returning it, so the result always
        /// reflects the current device.
        /// </summary>
        public ITargetTaskInfo GetITargetTaskInfo()
        {
            SetTargetTaskInfo();
            return _targetTaskInfo;
        }

        /// <summary>
        /// Gives direct access to the stored list; it can be null and assigning it bypasses the
        /// normalization of AddExternalEvent.
        /// </summary>
        public List<String> ExternalEvents
        {
            get
            {
                return _externalEvents;
            }
            set
            {
                _externalEvents = value;
            }
        }

        /// <summary>
        /// Adds external event to the list of external events, only if it doesn't exist already.
        /// </summary>
        /// <param name="stExternalEventName">External event name to add</param>
        /// <returns>True if the addition was successful, false otherwise</returns>
        public bool AddExternalEvent(string stExternalEventName)
        {
            // Null, empty or whitespace-only names are rejected with false.
            if (stExternalEventName == null) return false;
            string stExternalEventNameTrim = stExternalEventName.Trim();
            if (stExternalEventNameTrim == string.Empty) return false;
            if (_externalEvents == null) _externalEvents = new List<string>();
            // Names are normalized to trimmed upper case, e.g. " evt1 " is stored as "EVT1", so
            // names differing only in case or surrounding spaces count as one.
            stExternalEventNameTrim = stExternalEventNameTrim.ToUpperInvariant();
            // An already present name also returns true, without adding a duplicate.
            if (_externalEvents.Contains(stExternalEventNameTrim))
                return true;
            _externalEvents.Add(stExternalEventNameTrim);
            return true;
        }

        /// <summary>
        /// Removes an existing external event from the list of external events
        /// </summary>
        /// <param name="stExternalEventName">External event to remove</param>
        /// <returns>True if the removal was successful, false otherwise</returns>
        public bool RemoveExternalEvent(string stExternalEventName)
        {
            // Returns false when there is nothing to remove or the name is null or blank;
            // otherwise the normalized name is removed if present and the result is true either
            // way.
            if (_externalEvents == null || _externalEvents.Count == 0) return false;
            if (stExternalEventName == null) return false;
            string stExternalEventNameTrim = stExternalEventName.Trim();
            if (stExternalEventNameTrim == string.Empty) return false;
            stExternalEventNameTrim = stExternalEventNameTrim.ToUpperInvariant();
            if (_externalEvents.Contains(stExternalEventNameTrim))
                _externalEvents.Remove(stExternalEventNameTrim);
            return true;
        }

        [Obsolete("DO NOT USE")]
        public TargetTaskInfo GetTargetTaskInfo()
        {
            // Still refreshes the cached target information as a side effect, but always returns
            // null.
            SetTargetTaskInfo();
            return null;
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            // No unique id generator is provided by this object.
            get { return null; }
        }

        /// <summary>
        /// Search the device object to which this task configuration belongs.
        /// </summary>
        /// <returns></returns>
        internal IDeviceObject FindDeviceObject()
        {
            // search device object
            int nProjectHandle = _metaObject.ProjectHandle;
            // Walks up the parent chain using stubs, which only describe type and parent, and
            // loads the full object only for the first ancestor whose type is a device; reaching
            // Guid.Empty means no device, giving null.
            Guid guidParent = _metaObject.ParentObjectGuid;
            while (guidParent != Guid.Empty)
            {
                IMetaObjectStub most = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidParent);
                if (typeof(IDeviceObject).IsAssignableFrom(most.ObjectType))
                {
                    IMetaObject child = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidParent);
                    if (child == null)
                        return null;

                    // Returns null if the device object cannot be loaded for reading.
                    return child.Object as IDeviceObject;
                }
                guidParent = most.ParentObjectGuid;
            }

            return null;
        }

        /// <summary>
        /// Finds the device of the task configuration and retrieves the target
        /// settings (XML file) by device id (device identification).
        /// </summary>
        /// <remarks>Vortex MANTIS 1473</remarks>
        public NewTargetTaskInfo SetTargetTaskInfo()
        {
            // search device object
            IDeviceObject deviceObject = FindDeviceObject();
            // Without a device the cache becomes a default NewTargetTaskInfo, so callers never
            // receive null from this method.
            if (deviceObject == null)
            {
                _targetTaskInfo = new NewTargetTaskInfo();
                return _targetTaskInfo;
            }

            // gets device id (as xml)
            IDeviceIdentification devIdent;
            // Devices that offer it use the identification without simulation, so target settings
            // are looked up for the real device type.
            if (deviceObject is IDeviceObject5)
                devIdent = (deviceObject as IDeviceObject5).DeviceIdentificationNoSimulation;
            else
                devIdent = deviceObject.DeviceIdentification;


            // If no settings are registered for this identification, default task information is
            // cached instead.
            ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devIdent);
            if (ts == null)
            {
                // Default settings
                _targetTaskInfo = new NewTargetTaskInfo();
                return _targetTaskInfo;
            }
            else
            {
                _targetTaskInfo = new NewTargetTaskInfo(ts);
                return _targetTaskInfo;
            }
        }

        /// <summary>
        /// Returns false early when the profiling type is absent, when no device is found, or when
        /// the device has no target settings; otherwise the SupportProfiling setting decides.
        /// </summary>
        public bool ProfilingSupported()
        {
            if (s_bProfilingPlugInMissing)
            {
                return false;
            }
            if (APEnvironment.ExistsEnableProfilingType == false)
            {
                s_bProfilingPlugInMissing = true;
                return false;
            }
            IDeviceObject deviceObject = FindDeviceObject();
            if (deviceObject == null)
            {
                return false;
            }

            // Unlike SetTargetTaskInfo, this uses the plain DeviceIdentification.
            IDeviceIdentification devIdent = deviceObject.DeviceIdentification;

            ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devIdent);
            if (ts == null)
            {
                return false;
            }
            else
            {
                return LocalTargetSettings.SupportProfiling.GetBoolValue(ts);
            }

        }

        private static void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            // Only removed tasks are handled; other object types are ignored.
            if (e.MetaObject.Object is ITaskObject)
            {
                //Remove the language model of the task because this task belongs to the task configuration
                ITaskObject task = (e.MetaObject.Object as ITaskObject);
                // Drops the language model of the task and of its event POU, then rebuilds the
                // parent configuration model so it no longer refers to the removed task.
                APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject
                    (e.MetaObject.ProjectHandle, e.MetaObject.ObjectGuid);
                APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject
                    (e.MetaObject.ProjectHandle, task.EventPOUGuid);
                //Update also the language model of the task configuration after removing the task
                APEnvironment.Engine.UpdateLanguageModel(e.MetaObject.ProjectHandle, e.MetaObject.ParentObjectGuid);            
            }
        }

        /// <summary>
        /// Handles only paste events that carry a pasted object. A pasted configuration gets a new
        /// error guid and recomputed task groups; a pasted task is fitted to the groups and cores
        /// of the configuration it landed in.
        /// </summary>
        private static void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            if (e is ObjectAddedEventArgs2)
            {
                ObjectAddedEventArgs2 args = (e as ObjectAddedEventArgs2);
                if (null != args.PastedObject && null != args.PastedObject.Object)
                {
                    if (args.PastedObject.Object is ITaskConfigObject7)
                    {
                        TaskConfigObject taskConfig
                            = APEnvironment.ObjectMgr.GetObjectToModify(args.ProjectHandle, args.ObjectGuid).Object
                            as TaskConfigObject
                            ;
                        // The copy gets a random error guid so it does not share the one of the
                        // source configuration.
                        taskConfig.ErrorGuid = Guid.NewGuid();
                        APEnvironment.ObjectMgr.SetObject(taskConfig.MetaObject, true);

                        UpdateTaskGroups(args.ProjectHandle, args.ObjectGuid);
                    }
                    else
                    {
                        if (args.PastedObject.Object is ITaskObject5)
                        {
                            // Loads the pasted task, its parent configuration and the target
                            // information, stopping quietly if any of them is missing.
                            IMetaObject metaObject
                                = APEnvironment.ObjectMgr.GetObjectToRead(args.ProjectHandle, args.ObjectGuid);
                            if (null == metaObject)
                                return;

                            ITaskObject5 task = metaObject.Object as ITaskObject5;
                            if (null == task)
                                return;

                            IMetaObject metaObjectOfConfig
                                = APEnvironment.ObjectMgr.GetObjectToRead(args.ProjectHandle, metaObject.ParentObjectGuid);
                            if (null == metaObjectOfConfig)
                                return;

                            ITaskConfigObject7 config = metaObjectOfConfig.Object as ITaskConfigObject7;
                            if (null == config)
                                return;

                            ITaskGroup group = config.GetTaskGroup(task.TaskGroup);
                            ITargetTaskInfo10 targetTaskInfo = ((ITaskConfigObject2)config).GetITargetTaskInfo() as ITargetTaskInfo10;
                            
                            if (null == targetTaskInfo)
                                return;

                            ITaskGroup[] existingGroups = config.GetTaskGroups();
                            IList<int> _MultiCoreCores = targetTaskInfo.MultiCoreCores;

                            // check if it's a moving of a task or a copy and paste:
                            // if the task group not exists one the target, it's a copy and paste
                            if (null == group || !_MultiCoreCores.Contains(group.Core))
                            {
                                if (existingGroups.Length > 0)
                                {
                                    // copy and paste of a task
                                    ITaskObject5 taskToChange = APEnvironment.ObjectMgr.GetObjectToModify(args.ProjectHandle, args.ObjectGuid).Object as ITaskObject5;
                                    taskToChange.TaskGroup = existingGroups[0].Groupname;
                                    ((ITaskObject3)taskToChange).Core = existingGroups[0].Core;
                                    APEnvironment.ObjectMgr.SetObject(((IObject)taskToChange).MetaObject, true);
                                    return; // dont't change the core of task, cause it's already matching to group
                                }
                            }

                            // Otherwise the group exists, and the task's core is aligned to the
                            // group core if the two differ, e.g. a task on core 2 in a group on
                            // core 0 is set to core 0.
                            if (group.Core != ((ITaskObject3)task).Core)
                            {
                                // check if target core is different from group core (cause user was changing target)
                                // in this case set task core to group core (MANTIS VORTEX #2358)
                                ITaskObject5 taskToChange = APEnvironment.ObjectMgr.GetObjectToModify(args.ProjectHandle, args.ObjectGuid).Object as ITaskObject5;
                                ((ITaskObject3)taskToChange).Core = group.Core;
                                APEnvironment.ObjectMgr.SetObject(((IObject)taskToChange).MetaObject, true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the task groups of one configuration from the target's groups. It runs only
        /// when the configuration has no groups, or in the single special case checked below; in
        /// all other cases the stored groups stay as they are.
        /// </summary>
        private static void UpdateTaskGroups(int nProjectHandle, Guid guidTaskConfigObject)
        {
            if (guidTaskConfigObject == Guid.Empty) 
                return;

            IMetaObject metaObjectConfig = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidTaskConfigObject);
            if (metaObjectConfig == null)
                return;
            ITaskConfigObject7 config = metaObjectConfig.Object as ITaskConfigObject7;
            if (null == config)
                return;

            // The result starts with the target groups; existingGroups indexes them by name so
            // that configuration groups with the same name are not added twice.
            Dictionary<string, Object> existingGroups = new Dictionary<string,object>();
            List<ITaskGroup> allTaskGroups = new List<ITaskGroup>();
            List<int> _MultiCoreCores = new List<int>();
            ITargetTaskInfo10 targetTaskInfo = ((ITaskConfigObject2)config).GetITargetTaskInfo() as ITargetTaskInfo10;
            if (null != targetTaskInfo)
            {
                allTaskGroups.AddRange(targetTaskInfo.TaskGroups);
                _MultiCoreCores.AddRange(targetTaskInfo.MultiCoreCores);

                foreach (ITaskGroup taskgroup in targetTaskInfo.TaskGroups)
                    existingGroups[taskgroup.Groupname] = taskgroup;
            }
            bool bSupportAsyncCores = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0);
            ITaskGroup[] configGroupsArray = config.GetTaskGroups();
            ICollection<ITaskGroup> configGroups = configGroupsArray;
            // An empty group list always goes on to the rebuild; a filled one only passes when the
            // check below matches.
            if (null != configGroups && 0 < configGroups.Count)
            {
                bool bConfigIs344 = false;
                // Matches a configuration with exactly one default group on a non-multicore target
                // that itself defines exactly one default group with core -2; only then is the
                // list rebuilt.
                if (!targetTaskInfo.MultiCore && null != configGroups && 1 == configGroups.Count && 1 == allTaskGroups.Count
                    && new List<ITaskGroup>(configGroups)[0].DefaultGroup && allTaskGroups[0].DefaultGroup
                    && -2 == allTaskGroups[0].Core)   // we found the task configuration wrong in 3.4.4.4: fix it here - it's a hack, but with this hack in 3.4.4.4 task config wrong... "-2 == allTaskGroups[0].Core" only in HF 2 (MANTIS 2306)
                {
                    bConfigIs344 = true;
                }
                if (!bConfigIs344)
                    return;
            }
            // For editable targets, each non-default configuration group is kept if its core is
            // offered or newer compilers are used; otherwise it is dropped with a warning.
            if (targetTaskInfo.TaskGroupsEditable)
            {
                short shIndex = -1;
                foreach (ITaskGroup group in configGroups)
                {
                    // shIndex counts every configuration group, default ones included, so the
                    // message position refers to the group's place in the configuration list.
                    shIndex++;
                    if (!group.DefaultGroup)
                    {
                        if (_MultiCoreCores.Contains(group.Core) ||
                            bSupportAsyncCores) // V3.5.13.0 or above
                        {
                            if (!existingGroups.ContainsKey(group.Groupname))
                                allTaskGroups.Add(group);
                        }
                        else
                        {
                            string stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "WrnTaskGroupRemoved");

                            // The group index goes into the upper bits above the base value 20,
                            // e.g. index 2 gives 20 | 131072 = 131092.
                            long nMessagePositionId = 20 | (shIndex << 16);
                            IMessage message
                                = new TaskConfigMessage(config
                                , string.Format(stMessage, group.Groupname, group.Core)
                                , Severity.Warning
                                , nMessagePositionId
                                , 0
                                );

                            APEnvironment.MessageStorage.AddMessage(TaskConfigMessageCategory.Instance, message);
                        }
                    }
                }
            }
            else
            {
                // On non-editable, non-multicore targets, non-default groups are kept only with
                // newer compilers; otherwise a single warning says all groups were ignored.
                if (!targetTaskInfo.MultiCore)
                {
                    if (bSupportAsyncCores) // V3.5.13.0 or above
                    {
                        foreach (var group in configGroups)
                        {
                            if (!group.DefaultGroup)
                            {
                                if (!existingGroups.ContainsKey(group.Groupname))
                                    allTaskGroups.Add(group);
                            }
                        }
                    }
                    else
                    {
                        string stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "WrnAllTaskGroupsIgnored");

                        long nMessagePositionId = 20;
                        IMessage message
                            = new TaskConfigMessage(config
                            , stMessage
                            , Severity.Warning
                            , nMessagePositionId
                            , 0
                            );

                        APEnvironment.MessageStorage.AddMessage(TaskConfigMessageCategory.Instance, message);
                    }
                }
            }

            // The result is written back through a modifiable copy and stored with SetObject.
            ITaskConfigObject7 taskToChange = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidTaskConfigObject).Object as ITaskConfigObject7;
            taskToChange.SetTaskGroups(allTaskGroups.ToArray());
            APEnvironment.ObjectMgr.SetObject(((IObject)taskToChange).MetaObject, true);
        }

        /// <summary>
        /// Reacts only to updates of device objects; every task configuration found below the
        /// device gets its groups recomputed and its system events refreshed.
        /// </summary>
        private static void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            IMetaObjectStub most = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (most == null || !typeof(IDeviceObject).IsAssignableFrom(most.ObjectType))
                return;

            List<Guid> guids = new List<Guid>();
            // Collects configuration guids first and changes the objects afterwards.
            CollectTaskConfigurationGuids(most, guids);

            foreach (Guid guid in guids)
            {
                UpdateTaskGroups(e.ProjectHandle, guid);

                // Reloads the configuration after UpdateTaskGroups, since that call may have
                // stored a new version.
                var tco = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, guid).Object as ITaskConfigObject7;

                // Update Systemevents
                if (tco != null && tco.SystemEventList.Count > 0)
                {
                    var targetTaskInfo = tco.GetITargetTaskInfo() as ITargetTaskInfo6;
                    if (targetTaskInfo != null)
                    {
                        ICollection<ISysEvent> knownSystemEvents = targetTaskInfo.SystemEventList;
                        if (knownSystemEvents != null && knownSystemEvents.Count > 0)
                        {
                            // The modifiable copy's SystemEventList getter returns a new list
                            // whose entries are the stored events, so changing the entries below
                            // changes the configuration.
                            var tcoToChange = APEnvironment.ObjectMgr.GetObjectToModify(e.ProjectHandle, guid).Object as ITaskConfigObject4;

                            foreach (ISysEvent knownSystemEvent in knownSystemEvents)
                            {
                                foreach (ISysEvent se in tcoToChange.SystemEventList)
                                {
                                    // For each stored event matching a target-known event,
                                    // description, name, parameter structure and library are taken
                                    // from the target; other stored fields stay as they were.
                                    if (se.IsEqualEvent(knownSystemEvent))
                                    {
                                        se.Description = knownSystemEvent.Description;
                                        se.Eventname = knownSystemEvent.Eventname;
                                        se.ParameterStruct = knownSystemEvent.ParameterStruct;
                                        se.Library = knownSystemEvent.Library;
                                    }
                                }
                            }
                            // Saved once per configuration after all events were compared, even
                            // when nothing matched.
                            APEnvironment.ObjectMgr.SetObject(((IObject)tcoToChange).MetaObject, true);
                        }
                    }
                }
            }


        }


        /// <summary>
        /// Depth-first search that adds each task configuration child, and descends only into
        /// application and PLC logic children, so configurations under other object types are not
        /// found.
        /// </summary>
        private static void CollectTaskConfigurationGuids(IMetaObjectStub most, List<Guid> guids)
        {
            foreach (Guid guid in most.SubObjectGuids)
            {
                IMetaObjectStub child = APEnvironment.ObjectMgr.GetMetaObjectStub(most.ProjectHandle, guid);
                if (typeof(ITaskConfigObject4).IsAssignableFrom(child.ObjectType))
                    guids.Add(guid);

                if (typeof(IApplicationObject).IsAssignableFrom(child.ObjectType)
                    || typeof(IPlcLogicObject).IsAssignableFrom(child.ObjectType))
                {
                    CollectTaskConfigurationGuids(child, guids);
                }
            }
        }

        /// <summary>
        ///  Creates a merger when the object passed is a task configuration object
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public IObjectMerger CreateMerger(IObject obj)
        {
            // Returns a merger only for task configurations and null for any other object.
            if (null != obj as ITaskConfigObject)
            {
                return new TaskConfigObjectMerger();
            }
            return null;
        }

        /// <summary>
        /// Reads the cache without refreshing it, so it relies on an earlier SetTargetTaskInfo
        /// call; the constructor leaves the cache null.
        /// </summary>
        public bool MultiCore
        {
            get { return _targetTaskInfo.MultiCore; }
        }

        /// <summary>
        /// Like MultiCore, this reads the cached target information without refreshing it.
        /// </summary>
        internal bool SupportsConfigurableStackSize
        {
            get { return _targetTaskInfo.ConfigurableStackSize; }
        }

        /// <summary>
        /// Stores the given array and application guid as they are and always reports success.
        /// </summary>
        public bool RegisterParentTasks(Guid[] parentTaskGuids, Guid guidDeviceApplication)
        {
            _parentTasks = parentTaskGuids;
            _DeviceApplicationGuid = guidDeviceApplication;
            return true;
        }

        /// <summary>
        /// Clears the registration and always returns false.
        /// </summary>
        public bool UnregisterParentTasks()
        {
            _parentTasks = new Guid[0];
            _DeviceApplicationGuid = Guid.Empty;
            return false;
        }

        public IList<Guid> ParentTasks
        {
            // A new LList is built on every read.
            get { return new LList<Guid>(_parentTasks); }
        }

        public ITargetSettings TargetSettings
        {
            get
            {
                // Unlike MultiCore, this handles a cache that was never filled by returning null.
                if (_targetTaskInfo == null)
                {
                    return null;
                }
                return _targetTaskInfo.TargetSettings;
            }
        }

        /// <summary>
        /// Gets a list that contains <see cref="SearchableTextBlock"/>-objects.
        /// </summary>
        /// <returns></returns>
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            // One block per system event with a function name; each block holds one position id
            // built from the event's Position and starts at offset 0.
            List<SearchableTextBlock> lsrchblock = new List<SearchableTextBlock>();

            foreach (ISysEvent maybeevent in SystemEventList)
            {
                if (!string.IsNullOrEmpty(maybeevent.FunctionToCallName))
                {
                    SearchableTextBlock srchblock = new SearchableTextBlock();
                    srchblock.Text = maybeevent.FunctionToCallName;
                    srchblock.PositionIds = new long[1]
                    {
                        SysEvent.GetSysEventPosition(maybeevent.Position)
                    };
                    srchblock.PositionOffsets = new int[1] { 0 };

                    lsrchblock.Add(srchblock);
                }
            }

            return lsrchblock.ToArray();
        }

        /// <summary>
        /// Replaces a span in the function name of one system event.
        /// </summary>
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            long lSysEvent;
            short shOffset;
            // The position packs the system event position and the character offset inside its
            // function name; both are split out first.
            PositionHelper.SplitPosition(nPosition, out lSysEvent, out shOffset);

            short shPos;
            if (!SysEvent.DetermineSysEventPosition(lSysEvent, out shPos))
            {
                return;
            }
            // Invalid or out-of-range positions are ignored without changes.
            if (shPos < 0 || this.SystemEventList.Count <= shPos)
            {
                return;
            }

            StringBuilder sbText = new StringBuilder(this.SystemEventList[shPos].FunctionToCallName);
            // Removes nLength characters at the offset and inserts the replacement there, e.g.
            // "DoIt" with offset 2, length 2 and "Run" becomes "DoRun"; the stored event is
            // changed because the list entries are the stored objects.
            sbText.Remove(shOffset, nLength);
            sbText.Insert(shOffset, stReplacement);

            this.SystemEventList[shPos].FunctionToCallName = sbText.ToString();
        }

        #endregion /// IFindReplace ///
    }
}
