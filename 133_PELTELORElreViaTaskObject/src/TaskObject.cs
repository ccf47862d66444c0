/*
 * Holds one task's settings (kind, priority, interval, watchdog, events, core, task group,
 * parameter lists) and its ordered list of called POUs, and exposes them to the object manager,
 * find/replace and refactoring. Its parent must implement ITaskConfigObject. Its children are
 * TaskPOUCallObject nodes, matched to entries of the POU list by a shared Id that comes from the
 * local id generator. Find and replace go through GetSearchableTextBlocks, which joins the visible
 * fields into one text with position ids. GetContentString and Replace decode those same ids.
 * Static handlers intercept drag-drop and paste in the project tree so that task calls stay
 * consistent and tasks are not edited while their application is logged in.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using System.IO;
using System.Reflection;
using System.Xml.Serialization;


using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.NavigatorControl;
using _3S.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.EngineWin;
using PELTELOR.ElreVia.OnlineWin;
using PELTELOR.ElreVia.Utilities;

#pragma warning disable S1200

namespace PELTELOR.ElreVia.TaskObject
{
	/// <summary>
	/// Stored type with two kinds of field: version-tagged fields that are serialized and
	/// duplicated by attribute, and runtime-only helpers such as the meta object and the id
	/// generator.
	/// </summary>
	[TypeGuid("{98A2708A-9B18-4f31-82ED-A1465B24FA2D}")]
	// Release 3.3: changed task call from Guid to Long (=Id) -> increased version
	// Release 3.3: Added S&V ID, 
	[StorageVersion("3.3.0.0")]
	[SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes", Justification = "Class cannot be divided into subclasses because of released interfaces")]
	public class TaskObject : GenericObject2, ITaskObject6	, ILanguageModelProviderWithDependencies, IFindReplace, IGenerateableObject
    , IOrderedSubObjects, IKnowMyOrderedSubObjectsInAdvance, IRefactoringCommandContext, ILanguageModelBuildPropertiesControl
	{
		#region Cstor / Dstor

		public TaskObject()
		{
            // Calls Use(32768) on the id generator before any id is handed out. AfterDeserialize
            // and CreatePOU then draw their ids from it.
            _idGen.Use(32768);
		}
		public TaskObject(ITaskConfigObject tco)
		{
		}

		/// <summary>
		/// Runs once for the type. It subscribes the static paste and drag-drop handlers, so they
		/// act for every task in every project. If the object manager lacks the interception
		/// interface, no interception happens.
		/// </summary>
		static TaskObject()
		{
			ISVInterceptionProvider3 interceptionProvider = APEnvironment.ObjectMgr as ISVInterceptionProvider3;
			if (interceptionProvider != null)
			{
				interceptionProvider.SVNodesPastingInterception += new SVNodesPastingInterceptionHandler(OnSVNodesPastingInterception);
				interceptionProvider.SVNodesDragDropInterception += new SVNodesDragDropInterceptionHandler(OnSVNodesDragDropInterception);
			}
		}

		#endregion

		#region Implementation of ITaskObject

		public System.Guid TaskGuid => _taskGuid;

		/// <summary>
		/// Kept as a serialized field rather than derived, so the kind survives storage and
		/// copying. It starts as Cyclic.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Copy)]
		[DefaultSerialization("Kindoftask")]
		[StorageVersion("3.3.0.0")]
		private KindOfTask _kindOfTask = KindOfTask.Cyclic;			// It's a member variable for serialization because of CanRename property
		/// <summary>
		/// The five parameter lists are deep-duplicated, so a copied task gets its own lists.
		/// AfterDeserialize re-issues each element's Id.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("CustomParameters")]
		[StorageVersion("3.3.0.0")]
		private IParamInstanceList _customParameters = new ParamInstanceList();
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("IntervalParameters")]
		[StorageVersion("3.3.0.0")]
		private IParamInstanceList _intervalParameters = new ParamInstanceList();
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("EventParameters")]
		[StorageVersion("3.3.0.0")]
		private IParamInstanceList _eventParameters = new ParamInstanceList();
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("ExternalEventParameters")]
		[StorageVersion("3.3.0.0")]
		private IParamInstanceList _externalEventParameters = new ParamInstanceList();
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("FreewheelingParameters")]
		[StorageVersion("3.3.0.0")]
		private IParamInstanceList _freewheelingParameters = new ParamInstanceList();
		/// <summary>
		/// Free text, not a number. The setter maps null to "", and Replace edits it character by
		/// character.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Copy)]
		[DefaultSerialization("Priority")]
		[StorageVersion("3.3.0.0")]
		private string _priority = "0";
		[DefaultDuplication(DuplicationMethod.Copy)]
		[DefaultSerialization("Watchdog")]
		[StorageVersion("3.3.0.0")]
		private Watchdog _watchdog = new Watchdog();
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("Interval")]
		[StorageVersion("3.3.0.0")]
		private IECTime _interval = new IECTime();
		[DefaultDuplication(DuplicationMethod.Copy)]
		[DefaultSerialization("Event")]
		[StorageVersion("3.3.0.0")]
		private string _event = "";
		[DefaultDuplication(DuplicationMethod.Copy)]
		[DefaultSerialization("ExternalEvent")]
		[StorageVersion("3.3.0.0")]
		private string _externalEvent = "";
		[DefaultDuplication(DuplicationMethod.Copy)]
		[DefaultSerialization("TaskGuid")]
		[StorageVersion("3.3.0.0")]
		private System.Guid _taskGuid = System.Guid.NewGuid();
		[DefaultDuplication(DuplicationMethod.Copy)]
		[DefaultSerialization("EventPOUGuid")]
		[StorageVersion("3.3.0.0")]
		private System.Guid _eventPOUGuid = System.Guid.NewGuid();
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("PouList")]
		[StorageVersion("3.3.0.0")]
		private IPouObjectList _pouObjectList = new PouObjectList();
		[DefaultDuplication(DuplicationMethod.Copy)]
		[DefaultSerialization("WithinSPSTimeSlicing")]
		[StorageVersion("3.3.0.0")]
		private bool _bWithinSPSTimeSlicing = true;
		/// <summary>
		/// Written only under the "Core" id for a range of older storage versions. BeforeSerialize
		/// forces it to -1 each time, so the live core value is always the one stored in _nCore
		/// under "Core2".
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Copy)]
        [DefaultSerialization("Core")]
		[StorageVersion("3.5.9.0-3.5.11.255")]
        [StorageDefaultValue(-1)]
		private int _nCoreIgnored = -1;
        [DefaultDuplication(DuplicationMethod.Copy)]
        [DefaultSerialization("Core2")]
        [StorageVersion("3.5.12.0")]
        [StorageDefaultValue(-1)]
        private int _nCore = -1;
        /// <summary>
        /// TaskGroup setter copies the matching group's core into _nCore when the parent knows the
        /// group.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Copy)]
        [DefaultSerialization("TaskGroup")]
        [StorageVersion("3.5.12.0")]
        [StorageDefaultValue("IEC-Tasks")]
        private string _stTaskGroup = "IEC-Tasks";
		/// <summary>
		/// Read by find/replace only when KindOf is ParentSynchron. The setter maps null to an
		/// empty string.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Copy)]
		[DefaultSerialization("SynchTask")]
        [StorageIgnorable]
		[StorageVersion("3.5.10.0")]
		private string _stParentSynchronTask = string.Empty;
        /// <summary>
        /// Source of unique ids for POU list entries and parameter instances. It is
        /// deep-duplicated, so copies continue numbering independently.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        private LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();
		[DefaultDuplication(DuplicationMethod.Copy)]
		[DefaultSerialization("Implicit")]
		[StorageVersion("3.3.0.0")]
        private bool _bImplicit;
		/// <summary>
		/// Only stored and copied here. Its default of false is also the storage default.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Copy)]
        [StorageVersion("3.5.13.0")]
        [StorageDefaultValue(false)]
        [DefaultSerialization("AllowEmpty")]
        public bool AllowEmpty { get; set; }

        public System.Guid EventPOUGuid {
            get { return _eventPOUGuid; }
            set { _eventPOUGuid = value; }
        }

        /// <summary>
        /// Resets the older core field to -1 just before writing, so only the default is ever saved
        /// under "Core".
        /// </summary>
        public override void BeforeSerialize()
		{
            _nCoreIgnored = -1;
		}

		/// <summary>
		/// After the base restores the fields, every POU entry and every parameter instance gets a
		/// fresh id from _idGen. Ids are therefore unique within this task after each load,
		/// whatever ids were stored. The base call must come first so the lists are populated.
		/// </summary>
		public override void AfterDeserialize()
		{
			base.AfterDeserialize ();
			foreach (IPouObject item in POUs)
				item.Id = _idGen.GetNext(true);
			foreach (ParamInstance item in CustomParameters)
				item.Id = _idGen.GetNext(true);
			foreach (ParamInstance item in EventParameters)
				item.Id = _idGen.GetNext(true);
			foreach (ParamInstance item in ExternalEventParameters)
				item.Id = _idGen.GetNext(true);
			foreach (ParamInstance item in FreewheelingParameters)
				item.Id = _idGen.GetNext(true);
			foreach (ParamInstance item in IntervalParameters)
				item.Id = _idGen.GetNext(true);
		}



		// ITaskObject.Name
		/// <summary>
		/// Returns the object name of the associated task object of the task
		/// </summary>
		public string Name => _metaObject.Name;
        #endregion

		#region IObject Members

        /// <summary>
        /// Reads the Guid from the class's TypeGuid attribute through reflection on every access.
        /// </summary>
        public static System.Guid TypeGuid
        {
            get { return ((TypeGuidAttribute)Attribute.GetCustomAttribute(typeof(TaskObject), typeof(TypeGuidAttribute))).Guid; }
        }

		#endregion

		#region Implementation of ITaskObject2

		public KindOfTask KindOf
		{
			get{ return _kindOfTask;}
            set { _kindOfTask = value;}
		}
		public IParamInstanceList CustomParameters
		{
			get { return _customParameters;}
		}
		public IParamInstanceList IntervalParameters
		{
			get { return _intervalParameters;}
		}
		public IParamInstanceList EventParameters
		{
			get{ return _eventParameters; }
		}
		public IParamInstanceList ExternalEventParameters
		{
			get{ return _externalEventParameters; }
		}
		public IParamInstanceList FreewheelingParameters
		{
			get{ return _freewheelingParameters; }
		}
		/// <summary>
		/// Priority, Interval, IntervalUnit, Event and ExternalEvent all turn null into "" on set,
		/// so find/replace can call Remove and Insert on them without a null check.
		/// </summary>
		public string Priority
		{
			get { return _priority;}
			set { _priority = (value != null) ? value : "";}
		}
		public IWatchdog Watchdog
		{
			get{ return _watchdog; }
		}
		/// <summary>
		/// Interval and IntervalUnit are views onto the IECTime field, so setting one leaves the
		/// other unchanged.
		/// </summary>
		public string Interval
		{
			get { return _interval.Time;}
			set { _interval.Time = (value != null) ? value : "";}
		}
		public string IntervalUnit
		{
			get { return _interval.Unit; }
			set { _interval.Unit = (value != null) ? value : "";}
		}
		public string Event
		{
			get { return _event;}
			set { _event = (value != null) ? value : "";}
		}
		public string ExternalEvent
		{
			get { return _externalEvent;}
			set { _externalEvent = (value != null) ? value : "";}
		}
		/// <summary>
		/// Every access re-links the list's Task back-reference to this instance before returning
		/// it.
		/// </summary>
		public IPouObjectList POUs
		{
			get	
			{
				// Fix for bug #7793
				// Release information only: The bug occured only with the configuration caching enabled.
				// The problem was that the task object was still assigned to an older version of the
				// configuration object, which has been started for editing. By setting the lost assignment,
				// the refactoring will work. This is just an in-time fix, since it does not fix the
				// assignment during the whole editing process. But at compile time this does
				// not matter any more.
				if (((PouObjectList)_pouObjectList).Task != this)
					((PouObjectList)_pouObjectList).Task = this;
				return _pouObjectList;
			}
		}
        public bool Implicit
        {
            get { return _bImplicit; }
			set { _bImplicit = value; }
        }

        // ITaskObject.WithinSPSTimeSlicing
        public bool WithinSPSTimeSlicing
        {
            get { return _bWithinSPSTimeSlicing; }
			set {  _bWithinSPSTimeSlicing = value; }
        }

        // Class TaskObject
        /// <summary>
        /// Moved here in Version 3.5.12.0, from 3.5.9.0 to 3.5.11.255. Changed the range
        /// and the serialization id.
        /// </summary>
        public int Core
		{
			// Set directly here or indirectly through the TaskGroup setter. -1 is the default.
			set { _nCore = value; }
			get { return _nCore; }
		}

        // ITaskObject.TaskGroup
        public string TaskGroup
        {
            get { return _stTaskGroup; }
            // Stores the name first, then asks the parent configuration for that group. The core
            // is overwritten only if a group is found, so an unknown group name keeps the previous
            // core. The parent is cast to ITaskConfigObject7 without a check.
            set
            {
                _stTaskGroup = value;
                ITaskGroup tg = ((ITaskConfigObject7) TaskConfigObject).GetTaskGroup(_stTaskGroup);
                if (tg != null)
                    _nCore = tg.Core;
            }
        }

        /// <summary>
        /// Builds a detached entry with this task as owner and a fresh id from _idGen. It does not
        /// add the entry to POUs itself.
        /// </summary>
        public IPouObject CreatePOU(string stPOUName)
		{
			PouObject poui = new PouObject();
			poui.Task = this;
			poui.Name = stPOUName;
			poui.Id = _idGen.GetNext(true);
			return poui;
		}

        /// <summary>
        /// Reads the parent object through the object manager on each access and casts it to
        /// ITaskConfigObject.
        /// </summary>
        internal ITaskConfigObject TaskConfigObject
        { 
            get
            {
				return (ITaskConfigObject)(APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid).Object);
            }
        }

        /// <summary>
        /// Null becomes string.Empty, matching the other string setters so Replace can edit it.
        /// </summary>
        public string ParentSynchronTask
        {
            get { return _stParentSynchronTask; }
            set { _stParentSynchronTask = (value == null) ? string.Empty : value; }
        }

        #endregion


		#region Implementation of IOrderedSubObjects

		/// <summary>
		/// Loads the child call object, takes its Id and returns the index of the POU list entry
		/// with the same Id, or -1. The cast fails if the child is not a TaskPOUCallObject.
		/// </summary>
		public int GetChildIndex(Guid subObjectGuid)
		{
			// ITaskObject is the parent of TaskPOUCallObject
			long id = ((TaskPOUCallObject)APEnvironment.ObjectMgr.GetObjectToRead(this.MetaObject.ProjectHandle, subObjectGuid).Object).Id;
			for (int i = 0; i < _pouObjectList.Count; ++i)
				if (_pouObjectList[i].Id == id)
					return i;
			return -1;
		}

		// IOrderedSubObjects.AcceptsChildObject
		public bool AcceptsChildObject(Type childObjectType, int nIndex)
		{
			// Both overloads accept only TaskPOUCallObject children, whatever index is requested.
			if (childObjectType == typeof(TaskPOUCallObject))
				return true;
			return false;
		}

		// IOrderedSubObjects.AddChild
		public void AddChild(System.Guid subObjectGuid, int nIndex)
		{
		}

		// IOrderedSubObjects.RemoveChild
		public void RemoveChild(IMetaObject moRemoved)
		{
		}

		#endregion

		#region IKnowMyOrderedSubObjectsInAdvance Members

		/// <summary>
		/// Same Id lookup as GetChildIndex, but a soft cast: an object that is not a task call
		/// yields -1 instead of an exception. The list is read through POUs, so the Task
		/// back-reference is refreshed.
		/// </summary>
		public int GetEnvisionedIndexOf(int nProjectHandle, Guid objectGuid)
		{
			TaskPOUCallObject TaskPOUCallObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object as TaskPOUCallObject;
			if (TaskPOUCallObject != null)	// Object has not yet been added to the list of ordered sub objects
							// Return the index the POU in the list.
			{
				for (int i = 0; i < this.POUs.Count; ++i)
					if (this.POUs[i].Id == TaskPOUCallObject.Id)
						return i;
			}
			return -1;
		}

		#endregion

		#region ## Protected Instance Fields ## --------------------------------

		private IMetaObject _metaObject;
		#endregion ## Protected Instance Fields ## ---------------------------------

		#region ## Properties ## -----------------------------------------

		public IMetaObject MetaObject
		{
			get { return _metaObject; }
			set { _metaObject = value; }
		}

		/// <summary>
		/// Always null: the task has no embedded objects.
		/// </summary>
		public IEmbeddedObject[] EmbeddedObjects
		{
			get { return null; }
		}


        // IOrderedSubObjects.AcceptsChildObject
        public bool AcceptsChildObject(System.Type childObjectType)
        {
            if (childObjectType == typeof(TaskPOUCallObject))
                return true;
            return false;
        }
		// IOrderedSubObjects.AcceptsParentObject
		public bool AcceptsParentObject(IObject parentObject)
		{
			// A null parent is rejected here, although CheckRelationships accepts a null parent.
			if (parentObject == null)
			{
				// No Parent allowed
				return false;
			}
			// Only accept if the parent implements the ITaskConfigObject interface.
			return PELTELOR.ElreVia.Utilities.ReflectionHelper.CheckImplementsInterface(parentObject, typeof(ITaskConfigObject).FullName);
		}

		// IOrderedSubObjects.CheckRelationships
		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			// Returns Ok when there is no parent or when the parent implements ITaskConfigObject.
			// Any other parent gives ErrorUnknown. The child objects are not examined.
			if (parentObject != null)
			{
				// Bug 3132
				// IOrderedSubObjects.CheckRelationships
				if (PELTELOR.ElreVia.Utilities.ReflectionHelper.CheckImplementsInterface(parentObject, typeof(ITaskConfigObject).FullName))
					return (int) GenericReturnCode.Ok;
			}
			else
				return (int) GenericReturnCode.Ok;
			return (int) GenericReturnCode.ErrorUnknown;
		}

        // IRenameableObject.CanRename
		public bool CanRename
		{
			get
			{
				return true;
			}
		}

		// IRenameableObject.HandleRenamed
		public void HandleRenamed()
		{
		}

		// IRenameableObject.CheckName
		public bool CheckName(string stName)
		{
            int MAX_TASK_NAME_LEN = MAX_TASK_NAME_LEN_NEW;
            try
            {
                if(GetDeviceVersion() < s_version_351000)
                    MAX_TASK_NAME_LEN = MAX_TASK_NAME_LEN_OLD;
            }
            catch { }

            if (stName.Length > MAX_TASK_NAME_LEN)
				return false;

			// After the length check, the name must scan as an identifier token. A positive match
			// count means valid.
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stName, true, true, true, true);
			Debug.Assert(scanner != null);

			IToken token;
			return scanner.Match(TokenType.Ident, true, out token) > 0;
		}
		// Bug 2572
		// We need the parent device of the task object because it includes
		// the complete information about the target.
		protected IDeviceObject FindDeviceObject()
		{
			if (_metaObject == null)
				return null;
			int projectHandle = _metaObject.ProjectHandle;
			System.Guid parent = _metaObject.ParentObjectGuid;
			while (parent != System.Guid.Empty)
			{
				IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, parent);
				if (typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
				{
					IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead (projectHandle, parent);
					if (metaObject == null)	
						return null;
					else
						return (IDeviceObject) metaObject.Object;
				}
				else
					parent = metaObjectStub.ParentObjectGuid;
			}
			return null;
		}

        private Version GetDeviceVersion( )
        {
            IDeviceObject device = FindDeviceObject();
            if (device == null)
                return new Version(255, 255, 255, 255);

            try 
            {
                IDeviceIdentification id = device.DeviceIdentification;
                ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(id);
                return new Version(LocalTargetSettings.RuntimeVersion.GetStringValue(ts));
            }
            catch
            {
            }

            return new Version(1, 0, 0, 0);
        }

        #endregion ## Properties ## -------------------------------------------

		#region Implementation of IRefactoringBaseCommand

		/// <summary>
		/// Names only the parent object (the task configuration) for updating after a refactoring.
		/// </summary>
		public System.Guid[] ObjectsToUpdate
		{
			get { return new System.Guid[]{_metaObject.ParentObjectGuid}; }
		}

        #endregion

		#region IRefactoringCommandContext Members

		/// <summary>
		/// With a meta object, the task's own Guid and name are reported as a context that provides
		/// a language model. Without one, the out values are empty and the type is None.
		/// </summary>
		public RefactoringContextType GetRefactoringContext(out Guid signatureGuid, out string stDescription)
		{
			if (MetaObject != null)
			{
				signatureGuid = MetaObject.ObjectGuid;
				stDescription = MetaObject.Name;
				return RefactoringContextType.ObjectProvidingLanguageModel;
			}
			signatureGuid = Guid.Empty;
			stDescription = string.Empty;
			return RefactoringContextType.None;
		}

		#endregion

		#region Implementation of IFindReplace3

		/// <summary>
		/// The position is split into an id and an offset. The id is first compared against POU
		/// entry ids, which return the POU name. Otherwise it is read as a PositionInfo field id.
		/// The whole field string is returned, and offset, length and bWord are not used. Fields
		/// that depend on KindOf return an empty string when the current kind does not show them.
		/// This mirrors which blocks GetSearchableTextBlocks emits.
		/// </summary>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			long lId; short nPos;

			PositionHelper.SplitPosition(nPosition, out lId, out nPos);
			foreach (IPouObject o in POUs)
				if (o.Id == lId)
					return o.Name;
			// The long id is narrowed to short before the enum cast, so only its low 16 bits
			// select the field.
			switch ((PositionInfo) (short) lId)
			{
				case PositionInfo.Priority:
					return Priority;
				case PositionInfo.KindOf:
					return KindOf.ToString();
                case PositionInfo.Interval:
                    if (KindOf == KindOfTask.Cyclic)
					    return Interval;
                    break;
                case PositionInfo.WatchdogTime:
                    return this.Watchdog.Time;
                case PositionInfo.WatchdogSensitivity:
                    return this.Watchdog.Sensitivity;
                case PositionInfo.Event:
                    if (KindOf == KindOfTask.Event || KindOf == KindOfTask.Status)
					    return _event;
                    break;
                case PositionInfo.ExternalEvent:
                    if (KindOf == KindOfTask.ExternalEvent)
					    return _externalEvent;
                    break;
                case PositionInfo.ParentSynchronTask:
                    if (KindOf == KindOfTask.ParentSynchron)
                        return ParentSynchronTask;
                    break;
            }
			return String.Empty;
		}

		/// <summary>
		/// Always null: no position text is provided.
		/// </summary>
		public string GetPositionText(long nPosition)
		{
			return null;
		}

		#endregion

		#region ILanguageModelProvider Members

		public Guid Namespace => GUID_NAMESPACE;

		private static readonly Guid GUID_NAMESPACE = new Guid("{75385B7C-A270-4b54-9E3F-C7FB8FCE1761}");

		/// <summary>
		/// The same generator that numbers POU entries and parameters is exposed to the language
		/// model.
		/// </summary>
		public IUniqueIdGenerator UniqueIdGenerator => _idGen;

		#endregion

        #region ISearchableContent Members

		/// <summary>
		/// Concatenates POU names and field values into one text with no separators, recording for
		/// each piece its id and its start offset. Example: POUs "Main" and "Sub", priority "1",
		/// kind Cyclic: "Main" at 0, "Sub" at 4, "1" at 7, "Cyclic" at 8, then the interval at 14.
		/// Interval, event, external event and parent task are added only for the kinds that use
		/// them, so ids and offsets stay aligned with GetContentString and Replace.
		/// </summary>
		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			ArrayList ids = new ArrayList();
			ArrayList positions = new ArrayList();
			SearchableTextBlock startup;
			startup = new SearchableTextBlock();
			// Start offset of the next piece. It is updated after each append to the current text
			// length.
			int iStart = 0;
			foreach (IPouObject o in POUs)
			{
				startup.Text += o.Name;
				ids.Add(o.Id);
				positions.Add(iStart);
				iStart = startup.Text.Length;
			}

			startup.Text += Priority;
			ids.Add((long) PositionInfo.Priority);
			positions.Add(iStart);
			iStart = startup.Text.Length;

			startup.Text += KindOf.ToString();
			ids.Add((long) PositionInfo.KindOf);
			positions.Add(iStart);
			iStart = startup.Text.Length;

            if (KindOf == KindOfTask.Cyclic)
            {
                startup.Text += Interval;
                ids.Add((long)PositionInfo.Interval);
                positions.Add(iStart);
                iStart = startup.Text.Length;
            }


            startup.Text += this.Watchdog.Time;
            ids.Add((long)PositionInfo.WatchdogTime);
            positions.Add(iStart);
            iStart = startup.Text.Length;

            startup.Text += this.Watchdog.Sensitivity;
            ids.Add((long)PositionInfo.WatchdogSensitivity);
            positions.Add(iStart);
            iStart = startup.Text.Length;

            if(KindOf == KindOfTask.Event || KindOf == KindOfTask.Status) 
            {
				startup.Text += _event;
				ids.Add((long) PositionInfo.Event);
				positions.Add(iStart);
				iStart = startup.Text.Length;
			}

            if(KindOf == KindOfTask.ExternalEvent) 
            {
				startup.Text += _externalEvent;
				ids.Add((long) PositionInfo.ExternalEvent);
				positions.Add(iStart);
				iStart = startup.Text.Length;
			}

            if (KindOf == KindOfTask.ParentSynchron)
            {
                startup.Text += ParentSynchronTask;
                ids.Add((long)PositionInfo.ParentSynchronTask);
                positions.Add(iStart);
                iStart = startup.Text.Length;
            }

			// The ArrayLists are copied into typed arrays of equal length, so PositionIds[i]
			// belongs with PositionOffsets[i].
			startup.PositionIds = new long[ids.Count];
			ids.CopyTo(startup.PositionIds);

			startup.PositionOffsets = new int[positions.Count];
			positions.CopyTo(startup.PositionOffsets);

			return new SearchableTextBlock []  { startup };
		}

		#endregion

		#region IReplaceableContent Members

		/// <summary>
		/// Splits the position the same way GetContentString does. It then removes nLength
		/// characters at the offset inside the addressed field and inserts the replacement.
		/// Example: Priority "10", offset 0, length 1, replacement "2" gives "20". POU ids are
		/// tried before field ids. Fields that are hidden for the current KindOf are left
		/// unchanged.
		/// </summary>
		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			long lId; short nPos;
			PositionHelper.SplitPosition(nPosition, out lId, out nPos);
			foreach (IPouObject o in POUs)
				if (o.Id == lId)
				{
					string name = o.Name;
					// The POU name is written back through the Name setter, so renaming happens on
					// the list entry.
					name = name.Remove(nPos, nLength);
					name = name.Insert(nPos, stReplacement);
					o.Name = name;
					return;
				}
			switch ((PositionInfo) (short) lId)
			{
				case PositionInfo.Priority:
					{
						string tp = Priority;
						tp = tp.Remove(nPos, nLength);
						tp = tp.Insert(nPos, stReplacement);
						Priority = tp;
						return;
					}
				// Requests on the kind field are ignored.
				case PositionInfo.KindOf:
					// the related identifier field is read only!
					return;
                case PositionInfo.Interval:
                    if (KindOf == KindOfTask.Cyclic)
                    {
                        string ti = Interval;
                        ti = ti.Remove(nPos, nLength);
                        ti = ti.Insert(nPos, stReplacement);
                        Interval = ti;
                    }
                    return;
                case PositionInfo.WatchdogTime:
                    string wdt = this.Watchdog.Time;
                    wdt = wdt.Remove(nPos, nLength);
                    wdt = wdt.Insert(nPos, stReplacement);
                    this.Watchdog.Time = wdt;
                    return;
                case PositionInfo.WatchdogSensitivity:
                    string wds = this.Watchdog.Sensitivity;
                    wds = wds.Remove(nPos, nLength);
                    wds = wds.Insert(nPos, stReplacement);
                    this.Watchdog.Sensitivity = wds;
                    return;

                case PositionInfo.Event:
                    if (KindOf == KindOfTask.Event || KindOf == KindOfTask.Status)
                    {
                        string te = _event;
                        te = te.Remove(nPos, nLength);
                        te = te.Insert(nPos, stReplacement);
                        _event = te;
                    }
                    return;
                case PositionInfo.ExternalEvent:
                    if (KindOf == KindOfTask.ExternalEvent)
                    {
                        string tee = _externalEvent;
                        tee = tee.Remove(nPos, nLength);
                        tee = tee.Insert(nPos, stReplacement);
                        _externalEvent = tee;
                    }
                    return;
                case PositionInfo.ParentSynchronTask:
                    if (KindOf == KindOfTask.ParentSynchron)
                    {
                        string tee = ParentSynchronTask;
                        tee = tee.Remove(nPos, nLength);
                        tee = tee.Insert(nPos, stReplacement);
                        ParentSynchronTask = tee;
                    }
                    return;
            }
			return;
		}

		#endregion

        #region IGenerateableObject Members
        // IGenerateableObject.ShowPropertiesDialog
        public bool ShowPropertiesDialog
        {
            get { return true; }
        }
        #endregion

        #region ILanguageModelBuildPropertiesControl Members

        /// <summary>
        /// Only exclude-from-build is offered in build properties. The other four switches are
        /// always disabled.
        /// </summary>
        public bool ExcludeFromBuildEnabled
        {
            get { return true; }
        }

        public bool ExternalEnabled
        {
            get { return false; }
        }

        public bool EnableSystemCallEnabled
        {
            get { return false; }
        }

        public bool LinkAlwaysEnabled
        {
            get { return false; }
        }

        public bool CompilerDefinesEnabled
        {
            get { return false; }
        }

        #endregion

		#region Private members

		/// <summary>
		/// Name length limits used by CheckName: the old limit applies to runtimes before
		/// s_version_351000, the new one otherwise.
		/// </summary>
		internal static readonly int MAX_TASK_NAME_LEN_OLD = 19;
        internal static readonly int MAX_TASK_NAME_LEN_NEW = 49;

        public static Version s_version_351000 = new Version(3, 5, 10, 0);


        /// <summary>
        /// Handles drag-drop onto a task or task call. Nothing happens without a destination, a
        /// destination stub or readable drag data. While the owning application is logged in, it
        /// shows an error and sets no effect. If every dragged object is a task call, or if a
        /// dragged object has no stub, it returns without changing the effect. Otherwise the effect
        /// becomes Copy.
        /// </summary>
        private static void OnSVNodesDragDropInterception(object sender, SVNodesDragDropEventArgs e)
        {
            if (e.DestinationGuid == Guid.Empty)
                return;

            IMetaObjectStub mosApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(
                                            e.ProjectHandle,
                                            e.DestinationGuid);
            if (mosApplication == null)
                return;

            INavigatorDragData dragData = null;
            IDataObject dataObject = e.DataObject;
            // Reads the drag data only when it is present in the "NavigatorDragData" format, as a
            // byte array.
            if (dataObject != null && dataObject.GetDataPresent("NavigatorDragData"))
                // NOTE: info
                // the DragDropHandler puts the data in the right format
                // do not to break the managed-unmanaged data exchange
                // check object type in the data format
                dragData = LoadNavigatorDragData((byte[])dataObject.GetData("NavigatorDragData"));

            if (dragData == null)
                return;

            if (typeof(TaskObject).IsAssignableFrom(mosApplication.ObjectType) || typeof(TaskPOUCallObject).IsAssignableFrom(mosApplication.ObjectType))
            {
                if (IsLoggedIn(e.ProjectHandle, mosApplication))
                {
                    string errorMsg = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "MsgTaskNotEditableInOnlineMode");
                    APEnvironment.MessageService.Error(errorMsg, "TaskErrors", new string[] { });
                    e.Effects = DragDropEffects.None;
                    return;
                }

                // An empty drag list leaves this true, so the handler returns without changing the
                // effect.
                bool onlyTaskObjects = true;
                foreach (Guid objGuid in dragData.ObjectGuids)
                {
                    IMetaObjectStub mosApplication1 = APEnvironment.ObjectMgr.GetMetaObjectStub(
                                e.ProjectHandle,
                                objGuid);
                    if (mosApplication1 == null)
                        return;
                    if (!typeof(TaskPOUCallObject).IsAssignableFrom(mosApplication1.ObjectType))
                        onlyTaskObjects = false;
                }
                if (onlyTaskObjects)
                    return;

                e.Effects = DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// Deserializes the byte payload with a binary archive reader. It yields null when the
        /// loaded object is not INavigatorDragData.
        /// </summary>
        private static INavigatorDragData LoadNavigatorDragData(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream(data))
            {
                IArchiveReader readerSV = APEnvironment.CreateBinaryArchiveReader();
                Debug.Assert(readerSV != null);
                readerSV.Initialize(ms);
                return readerSV.Load() as INavigatorDragData;
            }
        }


        /// <summary>
        /// Climbs parent stubs to the nearest IApplicationObject and returns true only if the
        /// online manager reports that application as logged in. A missing stub, no application
        /// ancestor, or no online application all give false.
        /// </summary>
        private static bool IsLoggedIn(int nProjectHandle, IMetaObjectStub mos)
        {
            Guid appGuid = System.Guid.Empty;
            while (mos.ParentObjectGuid != System.Guid.Empty)
            {
                IMetaObjectStub parentMos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mos.ParentObjectGuid);
                if (parentMos != null)
                {
                    if (typeof(IApplicationObject).IsAssignableFrom(parentMos.ObjectType))
                    {
                        appGuid = parentMos.ObjectGuid;
                        break;
                    }
                    else
                        mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mos.ParentObjectGuid);
                }
                else
                    return false;
            }
            if (appGuid != Guid.Empty)
            {
                IOnlineApplication oa = APEnvironment.OnlineMgr.GetApplication(appGuid);
                if (oa != null && oa.IsLoggedIn)
                    return true;
            }
            return false;
        }


        /// <summary>
		/// Intercepts the depsoited node before it is attached to the tree.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private static void OnSVNodesPastingInterception(object sender, SVNodesPastingEventArgs e)
		{
			// Runs in stages. First, pasted tasks get a new event POU Guid and pasted task calls
			// get Id -1. If any task is among the pasted objects, task calls are dropped and the
			// rest pastes normally. Otherwise, when the target is a task or task call, each pasted
			// task call or program POU becomes a new TaskPOUCallObject in that task, and the paste
			// list is emptied. An exception also empties the list.
			if (e.SelectedNodeGuid == Guid.Empty || e.ObjectsToPaste == null)
				return;
			try
			{
				// check if we got a POU of a task. If this is the case, we may not allow it. Tasks can only be built upon 'standard' POUs.
	
				bool bTaskPouWithinSelect = false;
				foreach (IPastedObject2 pasted in e.ObjectsToPaste)
				{
					if (typeof(TaskObject).IsAssignableFrom(pasted.Object.GetType()))
					{
						((TaskObject) pasted.Object).EventPOUGuid = System.Guid.NewGuid();
 
						bTaskPouWithinSelect = true;
					}
					else
						if (typeof(TaskPOUCallObject).IsAssignableFrom(pasted.Object.GetType()))
					{
						((TaskPOUCallObject) pasted.Object).Id = -1; // Invalid task ID --> Task call will allocated new ID
					}

				}
				if (bTaskPouWithinSelect)
				{
					// Iterates backwards so that RemoveAt does not shift the entries still to be
					// visited.
					for (int i = e.ObjectsToPaste.Count - 1; i >=0; i--)
					{
						IPastedObject2 pasted = e.ObjectsToPaste [i] as IPastedObject2;
						if (typeof(TaskPOUCallObject).IsAssignableFrom(pasted.Object.GetType()))
						{
							e.ObjectsToPaste.RemoveAt(i);						
						}
					}
					return;
				}
				IMetaObjectStub mosSelected = APEnvironment.ObjectMgr.GetMetaObjectStub(
						e.ProjectHandle,
						e.SelectedNodeGuid);
				if (mosSelected == null)
					return;

                // Targets other than tasks and task calls fall through and leave the paste list as
                // it is.
                if(typeof(TaskObject).IsAssignableFrom(mosSelected.ObjectType) || typeof(TaskPOUCallObject).IsAssignableFrom(mosSelected.ObjectType)) 
                {
                    if (IsLoggedIn(e.ProjectHandle, mosSelected))
                    {
                        string errorMsg = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "MsgTaskNotEditableInOnlineMode");
                        APEnvironment.MessageService.Error(errorMsg, "TaskErrors", new string[] { });
                        e.ObjectsToPaste.Clear();
                        return;
                    }
 
					// former retrieval
					foreach (IPastedObject2 pasted in e.ObjectsToPaste)
					{
						// A pasted task call and a pasted program are handled the same way. A task
						// target appends a new call at the end (index -1). A task call target
						// inserts it at that call's index within its parent task.
						if (typeof(TaskPOUCallObject).IsAssignableFrom(pasted.Object.GetType()))
						{
							if (typeof(TaskObject).IsAssignableFrom(mosSelected.ObjectType))
							{
								// Parent is a task object - Add objects to the list of POUs
								IMetaObject moTaskObject = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.SelectedNodeGuid);
								TaskPOUCallObject tp = new TaskPOUCallObject();
								APEnvironment.ObjectMgr.AddObject(moTaskObject.ProjectHandle, moTaskObject.ObjectGuid, Guid.NewGuid(), tp, pasted.Name, -1);
								// The pasted entry is pointed back at its source parent node and
								// child index.
								pasted.ParentSVNodeGuid = pasted.SrcParentSVNodeGuid;
								pasted.PastePosition = pasted.SrcChildIndex;
							}
							else
							{
								if (typeof(TaskPOUCallObject).IsAssignableFrom(mosSelected.ObjectType))
								{
									// Parent is another task call object (!)
									IMetaObject moTaskObject = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, mosSelected.ParentObjectGuid);
									IOrderedSubObjects suborderlist = moTaskObject.Object as IOrderedSubObjects;
									if (suborderlist != null)
									{
										int index = suborderlist.GetChildIndex(mosSelected.ObjectGuid);
										TaskPOUCallObject tp = new TaskPOUCallObject();

										APEnvironment.ObjectMgr.AddObject(moTaskObject.ProjectHandle, moTaskObject.ObjectGuid, Guid.NewGuid(), tp, pasted.Name, index);
										pasted.ParentSVNodeGuid = pasted.SrcParentSVNodeGuid;
										pasted.PastePosition = pasted.SrcChildIndex;
									}
								}
							}
						}
						else
						{
							// Only POUs whose declaration starts as a program qualify. Other POUs
							// produce no call and are discarded by the Clear below.
							if (typeof(IPOUObject).IsAssignableFrom(pasted.Object.GetType()) && TaskObject.IsProgram(pasted.Object as IPOUObject))
							{
								// A 'standard' program object which may be used in a task.
								if (typeof(TaskObject).IsAssignableFrom(mosSelected.ObjectType))
								{
									// Parent is a task object - Add objects to the list of POUs
									IMetaObject moTaskObject = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.SelectedNodeGuid);
									TaskPOUCallObject tp = new TaskPOUCallObject();
									APEnvironment.ObjectMgr.AddObject(moTaskObject.ProjectHandle, moTaskObject.ObjectGuid, Guid.NewGuid(), tp, pasted.Name, -1);
									pasted.ParentSVNodeGuid = pasted.SrcParentSVNodeGuid;
									pasted.PastePosition = pasted.SrcChildIndex;
								}
								else
								{
									if (typeof(TaskPOUCallObject).IsAssignableFrom(mosSelected.ObjectType))
									{
										// Parent is another task call object (!)
										IMetaObject moTaskObject = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, mosSelected.ParentObjectGuid);
										IOrderedSubObjects suborderlist = moTaskObject.Object as IOrderedSubObjects;
										if (suborderlist != null)
										{
											int index = suborderlist.GetChildIndex(mosSelected.ObjectGuid);
											TaskPOUCallObject tp = new TaskPOUCallObject();
											APEnvironment.ObjectMgr.AddObject(moTaskObject.ProjectHandle, moTaskObject.ObjectGuid, Guid.NewGuid(), tp, pasted.Name, index);
											pasted.ParentSVNodeGuid = pasted.SrcParentSVNodeGuid;
											pasted.PastePosition = pasted.SrcChildIndex;
										}
									}
								}
							}
						}
					}
					// Emptied so that the original objects are not pasted: the only effect of the
					// paste is the new call objects added above.
					e.ObjectsToPaste.Clear();
                    return;
				}
			}
			catch
			{
				e.ObjectsToPaste.Clear();
			}

		}
		/// <summary>
		/// Scans the POU's declaration text and returns true only if its first operator token is
		/// Program. A null declaration gives false.
		/// </summary>
		private static bool IsProgram(IPOUObject pou)
		{
			string stDecl = pou.Interface.GetDeclarationSnippet();
			if (stDecl != null)
			{
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDecl, false, false, false, false);
				Debug.Assert (scanner != null);
				IToken token;
				// Higher languages compiler features can not be trusted.
				// Thus: Use the scanner;
				Operator op = new Operator();
				// Stops at the first operator token, so later keywords in the declaration do not
				// affect the result.
				while (scanner.GetNext(out token) != TokenType.EndOfFile)
				{
					if (token.Type == TokenType.Operator)
					{
						op = scanner.GetOperator(token);
						break;;
					}
				}
				if (op == Operator.Program)
					return true;
			}
			return false;
		}
		#endregion
	}
}
