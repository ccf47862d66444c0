/*
 * Defines stored task-configuration data objects and a helper that condenses a batch of
 * project-structure changes. PouObject, Watchdog and IECTime are property holders whose attributed
 * fields are serialized and duplicated by the framework. PouObjectList holds PouObject entries and
 * pushes its owning TaskObject into them. TaskPOUCallObject answers the framework's object,
 * naming, text and ID interfaces with fixed values and accepts only a parent implementing
 * ITaskObject. ConsolidatedPSChanges groups IPSChange entries by node type, name and parent GUID,
 * nets their insert, delete and modify counts, and drops groups that cancel out, so callers can
 * ask whether a type saw a given net action.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Applications;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.DeviceRepository;
using PELTELOR.ElreVia.Core.MessageService;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.TextDocument;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Utilities;
namespace PELTELOR.ElreVia.TaskObject
{
	[TypeGuid("{F194D1EF-7376-42ce-A729-4A5485A97A46}"), StorageVersion("3.3.0.0")]
	public class PouObject : GenericObject2, PELTELOR.ElreVia.TaskConfig.IPouObject
	{
		/// <summary>
		/// Each field is stored under the serialization name given in its attribute, not under the
		/// field name.
		/// </summary>
		[StorageVersion("3.3.0.0"), DefaultSerializationAttribute("Name"), DefaultDuplication(DuplicationMethod.Keep)]
		private string _stName;
		[StorageVersion("3.3.0.0"), DefaultSerializationAttribute("Comment"), DefaultDuplication(DuplicationMethod.Keep)]
		private string _stComment;

		/// <summary>
		/// Unlike name and comment, the id carries no serialization name, only a duplication rule;
		/// it starts at -1 until Id is set.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Keep)]
		private long _lId = -1L;

		/// <summary>
		/// Written only through the Task setter, which PouObjectList.Task calls for each entry.
		/// </summary>
		private TaskObject _task;

		/// <summary>
		/// Both strings start empty, so a fresh object returns empty strings rather than null.
		/// </summary>
		public PouObject()
		{
			_stName = System.String.Empty;
			_stComment = System.String.Empty;
		}

		public long Id
		{
			get
			{
				return _lId;
			}
			set
			{
				_lId = value;
			}
		}

		public string Name
		{
			get
			{
				return _stName;
			}
			set
			{
				_stName = value;
			}
		}

		public string Comment
		{
			get
			{
				return _stComment;
			}
			set
			{
				_stComment = value;
			}

		}


		public TaskObject Task
		{
			set
			{
				_task = value;
			}
		}

	}

	/// <summary>
	/// Entries live in CollectionBase's untyped List; the typed members below only cast to and from
	/// IPouObject.
	/// </summary>
	[TypeGuid("{33F568BB-4A2C-48cb-A762-34CCA3066D03}"), StorageVersion("3.3.0.0")]
	public class PouObjectList : System.Collections.CollectionBase, PELTELOR.ElreVia.TaskConfig.IPouObjectList
	{
		private TaskObject _task;
		/// <summary>
		/// Setting Task reassigns it on every entry present at that moment; entries added later
		/// through Add, Insert or the indexer keep whatever Task they already had.
		/// </summary>
		public TaskObject Task
		{
			get
			{
				return _task;
			}
			set
			{
				_task = value;
				foreach ( ICloneable clone in this.List )
					( clone as PouObject ).Task = value;
			}
		}

		/// <summary>
		/// Returns the index at which the entry was placed, as IList.Add does.
		/// </summary>
		public int Add( IPouObject pou )
		{
			return this.List.Add( pou );
		}

		public void Insert( int nIndex, IPouObject pou )
		{
			this.List.Insert( nIndex, pou );
		}

		public IPouObject this[int nIndex]
		{
			get
			{
				return (IPouObject) List[nIndex];
			}
			set
			{
				List[nIndex] = value;
			}
		}

		public void Remove( IPouObject pou )
		{
			this.List.Remove( pou );
		}

		/// <summary>
		/// Each entry is cloned through ICloneable, and Task is assigned last so the setter pushes
		/// it into every clone; assigning it before the loop would leave the clones without it.
		/// </summary>
		public object Clone()
		{
			PouObjectList pol = new PouObjectList();

			foreach ( ICloneable pous in this )
				pol.Add ( (IPouObject) pous.Clone() );

			pol.Task = _task;

			return pol;
		}

	}

	/// <summary>
	/// Time and TimeUnit have no fields of their own; they read and write the embedded IECTime.
	/// </summary>
	[TypeGuid("{97C20FCF-2C50-4dbb-8FAA-06FF4F1E4275}"), StorageVersion("3.3.0.0")]
	public class Watchdog : GenericObject2, PELTELOR.ElreVia.TaskConfig.IWatchdog
	{
		[StorageVersion("3.3.0.0"), DefaultSerializationAttribute("Enabled"), DefaultDuplication(DuplicationMethod.Keep)]
		private bool _bEnabled;

		/// <summary>
		/// Created with the object and stored under "Time", so a new Watchdog reports Time as an
		/// empty string and TimeUnit as "ms".
		/// </summary>
		[StorageVersion("3.3.0.0"), DefaultSerializationAttribute("Time"), DefaultDuplication(DuplicationMethod.Keep)]
		private IECTime _time = new IECTime();

		public bool Enabled
		{
			get
			{
				return _bEnabled;
			}
			set
			{
				_bEnabled = value;
			}
		}

		public string Time
		{
			get
			{
				return _time.Time;
			}
			set
			{
				_time.Time = value;
			}
		}

		public string TimeUnit
		{
			get
			{
				return _time.Unit;
			}
			set
			{
				_time.Unit = value;
			}
		}

		/// <summary>
		/// Declared after the properties but stored like the other attributed fields; starts as an
		/// empty string.
		/// </summary>
		[StorageVersion("3.3.0.0"), DefaultSerializationAttribute("Sensitivity"), DefaultDuplication(DuplicationMethod.Keep)]
		private string _sensitivity = "";

		public string Sensitivity
		{
			get
			{
				return _sensitivity;
			}
			set
			{
				_sensitivity = value;
			}

		}
	}

	/// <summary>
	/// Time is kept as text beside a unit string; nothing here parses or range-checks it, so any
	/// string is accepted.
	/// </summary>
	[TypeGuid("{68E48988-4399-454b-AE43-E500B779C242}"), StorageVersion("3.3.0.0")]
	public class IECTime : GenericObject2
	{
		[StorageVersion("3.3.0.0"), DefaultSerializationAttribute("Time"), DefaultDuplication(DuplicationMethod.Keep)]
		protected string	_time = "";

		[StorageVersion("3.3.0.0"), DefaultSerializationAttribute("Unit"), DefaultDuplication(DuplicationMethod.Keep)]
		protected string	_timeUnit = "ms";

		public string Time
		{
			get
			{
				return _time;
			}
			set
			{
				_time = value;
			}
		}

		public string Unit
		{
			get
			{
				return _timeUnit;
			}
			set
			{
				_timeUnit = value;
			}
		}

	}

	/// <summary>
	/// Call entry that may sit only under an ITaskObject parent; apart from its comment and id it
	/// answers the framework interfaces with fixed results.
	/// </summary>
	[TypeGuid("{413E2A7D-ADB1-4D2C-BE29-6AE6E4FAB820}"), StorageVersion("3.5.3.0")]
	public class TaskPOUCallObject : GenericObject2, ITaskPOUCallObject
	{
		/// <summary>
		/// Stored under the serialization key "Commet" exactly as written, which differs from the
		/// property name Comment.
		/// </summary>
		[StorageVersion("3.5.3.0")]
		[DefaultSerializationAttribute("Commet")]
		[DefaultDuplication(DuplicationMethod.Keep)]
		private string _stComment = System.String.Empty;

		/// <summary>
		/// Starts at -1 until Id is assigned.
		/// </summary>
		[StorageVersion("3.5.3.0")]
		[DefaultSerializationAttribute("Id"), DefaultDuplication(DuplicationMethod.Keep)]
		private long _lId = -1;

		/// <summary>
		/// Not serialized; ObjectsToUpdate reads its ParentObjectGuid, so MetaObject has to be set
		/// before that property is read.
		/// </summary>
		private IMetaObject _metaObject;

		#region public IMetaObject MetaObject
		/// <summary>
		/// Gets or sets the meta object associated with this object.
		/// </summary>
		public IMetaObject MetaObject
		{
			get
			{
				return _metaObject;
			}
			set
			{
				_metaObject = value;
			}
		}
		#endregion

		#region public static System.Guid TypeGuid
		/// <summary>
		/// Gets the guid of this object type.
		/// </summary>
		public static System.Guid TypeGuid
		{
			get
			{
				// Reads this class's own TypeGuid attribute by reflection on each access; index 0
				// is the single TypeGuidAttribute declared on the class.
				System.Object[] _attributes = typeof(TaskPOUCallObject).GetCustomAttributes(typeof(TypeGuidAttribute), false);
				return (((TypeGuidAttribute)(_attributes[0])).Guid);
			}
		}
		#endregion

		#region IObject Members + Misc
		/// <summary>
		/// Gets a list of embedded object.
		/// </summary>
		public IEmbeddedObject[] EmbeddedObjects
		{
			get
			{
				return null; // no embedded objects
			}
		}

		/// <summary>
		/// Determines if the specified type of object can be a child of this object.
		/// </summary>
		public bool AcceptsChildObject(System.Type childObjectType)
		{
			return false;
		}

		/// <summary>
		/// Determines whether this object can have the specified object as its parent object.
		/// </summary>
		public bool AcceptsParentObject(IObject parentObject)
		{
			// A null parent is rejected here, whereas CheckRelationships treats a null parent as
			// acceptable.
			if (parentObject == null)
				return false;

			// The interface is matched by its full name through ReflectionHelper rather than by a
			// type test.
			if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(ITaskObject).FullName))
				return true;
			else
				return false;
		}

		/// <summary>
		/// Checks the relationships with the surrounding objects.
		/// </summary>
		/// <param name="parentObject">The parent object.</param>
		/// <param name="childObjects">List of child objects.</param>
		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			// Returns 0 for a null parent or one implementing ITaskObject and -1 for any other
			// parent; childObjects is not examined.
			if(parentObject != null)
			{
				if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(ITaskObject).FullName))
					return 0;
			}
			else
				return 0;

			return -1;
		}
		#endregion

		#region ICustomNamedObject Members
		/// <summary>
		/// Determines if this object can be renamed.
		/// </summary>
		public bool CanRename
		{
			get
			{
				return true;
			}
		}
		
		/// <summary>
		/// Call this to handle the renaming.
		/// </summary>
		public void HandleRenamed()
		{
		}

		/// <summary>
		/// This function is called to check if this object accepts the specified name.
		/// </summary>
		public bool CheckName(string stName)
		{
			return true;
		}
		#endregion

		#region IUsageHandler Members
		/// <summary>
		/// Gets a list of objects which are concerned when this object changes.
		/// </summary>
		public System.Guid[] ObjectsToUpdate
		{
			get
			{
				// Only the parent object's GUID is reported, so a change here marks the containing
				// object for update.
				return new Guid[] {_metaObject.ParentObjectGuid};
			}
		}
		#endregion

		#region ITextDocument Members

		/// <summary>
		/// Gets a part of the content string; this object has no content.
		/// </summary>
		/// <param name="nPosition">The position of the requested text</param>
		/// <param name="nLength">The requested string length</param>
		/// <param name="bWord">if true, it will find only the words</param>
		/// <returns>An empty string</returns>
		public string GetContentString(ref  long nPosition, ref int nLength, bool bWord)
		{
			// The ref position and length are left unchanged.
			return System.String.Empty;
		}
		#endregion

		#region ITextPosition Members

		/// <summary>
		/// Gets the text position.
		/// </summary>
		/// <param name="nPosition">The position</param>
		/// <returns>Always null</returns>
		public string GetPositionText(long nPosition)
		{
			return null;
		}
		#endregion

		#region IUniqueIdNamespace Members

		/// <summary>
		/// Gets the namespace in which unique IDs delivered by 
		/// child-objects must be unique.
		/// </summary>
		public System.Guid Namespace
		{
			// Guid.Empty, together with the null UniqueIdGenerator below, gives child objects no
			// ID scope, which matches AcceptsChildObject refusing every child.
			get{ return System.Guid.Empty; }
		}
		#endregion

		#region IUniqueIdProvider Members

		/// <summary>
		/// Gets the IUniqueIdGenerator; this object provides none.
		/// </summary>
		public IUniqueIdGenerator UniqueIdGenerator
		{
			get{ return null; }
		}
		#endregion


		#region ITaskPOUCallObject Members


		public string Comment
		{
			set
			{
				_stComment = value;
			}
			get
			{
				return _stComment;
			}
		}


		public long Id
		{
			set
			{
				_lId = value;
			}
			get
			{
				return _lId;
			}
		}
		#endregion

		#region IInitialize Members

		public void Initialize(bool firstCall)
		{
		}

		#endregion
	}
	/// <summary>
	/// Each IUniqueIdGenerator member is implemented explicitly and forwards unchanged to the
	/// same-named member of DefaultUniqueIdGenerator, so calls through the interface behave as
	/// calls on the base class.
	/// </summary>
	class LocalUniqueIdGenerator
	: DefaultUniqueIdGenerator, IUniqueIdGenerator
	{
		#region IUniqueIdGenerator Members
		void IUniqueIdGenerator.Reset()
		{
			base.Reset();
		}

		long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
		{
			return base.GetNext(bMarkAsUsed);
		}

		void IUniqueIdGenerator.Use(long nId)
		{
			base.Use(nId);
		}

		bool IUniqueIdGenerator.IsUsed(long nId)
		{
			return base.IsUsed(nId);
		}

		void IUniqueIdGenerator.RestoreFromString(string st)
		{
			base.RestoreFromString(st);
		}

		string IUniqueIdGenerator.StoreToString()
		{
			return base.StoreToString();
		}
		#endregion


	}



	/// <summary>
	/// A possibly not existant PSChange.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("ConsolidatedPSChange: {GetStringRepresentation()}")]
	sealed class ConsolidatedPSChange
	{
		private System.Type _type;
		private string _stName;
		private System.Guid _gdParentObject;

		/// <summary>
		/// Net insert count: +1 per Insert and -1 per Delete, so an insert followed by a delete of
		/// the same node sums to 0.
		/// </summary>
		private int _iCountAdd;
		/// <summary>
		/// Counts DataModify actions; it only ever grows.
		/// </summary>
		private int _iCountModify;

		/// <summary>
		/// A node without a parent gets Guid.Empty as its parent key; the name comes from
		/// GetName(false).
		/// </summary>
		internal static ConsolidatedPSChange CreateInstance(IPSChange psChange)
		{
			IPSNode changeNode = psChange.AffectedNode;

			System.Guid gdParentObject = System.Guid.Empty;
			IPSNode parentNode = changeNode.ParentNode;
			if (null != parentNode)
				gdParentObject = parentNode.ObjectGuid;

			return new ConsolidatedPSChange(changeNode.ObjectType, changeNode.GetName(false), gdParentObject, psChange.Action);
		}

		private ConsolidatedPSChange(System.Type type, string stName, System.Guid gdParentObject, PSChangeAction eAction)
		{
			_type = type;
			_stName = stName;
			_gdParentObject = gdParentObject;
			// Any action other than these three leaves both counts at 0, so the record is not
			// Existent.
			switch (eAction)
			{
				case PSChangeAction.Insert:
					++_iCountAdd;
					break;
				case PSChangeAction.Delete:
					--_iCountAdd;
					break;
				case PSChangeAction.DataModify:
					++_iCountModify;
					break;
			}
		}


		/// <summary>
		/// Only the counts are summed; type, name and parent stay as they are, and they already
		/// equal other's because merging happens only between equal keys.
		/// </summary>
		internal void Merge(ConsolidatedPSChange other)
		{
			_iCountModify += other._iCountModify;
			_iCountAdd += other._iCountAdd;
		}

		/// <summary>
		/// Becomes false once the counts cancel, e.g. Insert then Delete gives add 0 and modify 0;
		/// ConsolidatedPSChanges then drops the entry.
		/// </summary>
		internal bool Existent
		{
			get
			{
				return 0 != _iCountAdd || 0 != _iCountModify;
			}
		}

		internal PSChangeAction ConsolidatedAction
		{
			get
			{
				// When no count applies, (-1) is returned, which matches none of the named
				// actions.
				PSChangeAction eConsolidatedAction = (PSChangeAction)(-1);
				// Modify takes precedence: Insert then DataModify gives add 1 and modify 1 and
				// reports DataModify; Delete then DataModify likewise reports DataModify.
				if (0 < _iCountModify)
				{
					eConsolidatedAction = PSChangeAction.DataModify;
				}
				else if (0 < _iCountAdd)
				{
					eConsolidatedAction = PSChangeAction.Insert;
				}
				else if (_iCountAdd < 0)
				{
					eConsolidatedAction = PSChangeAction.Delete;
				}
				return eConsolidatedAction;
			}
		}

		internal System.Type Type
		{
			get { return _type; }
		}


		/// <summary>
		/// Hashing/Equals regards type, name and parentguid but no action.
		/// </summary>
		public override bool Equals(object obj)
		{
			ConsolidatedPSChange other = obj as ConsolidatedPSChange;
			if ( null == other )
				return false;

			// Compares the tab-joined text of type, name and parent GUID, so two records for the
			// same node are equal whatever their counts.
			return GetStringRepresentation().Equals(other.GetStringRepresentation());
		}

		public override int GetHashCode()
		{
			// The hash ignores the counts as well, which keeps a stored key's hash stable while
			// Merge changes its counts inside the dictionary.
			return GetStringRepresentation().GetHashCode();
		}

		private string GetStringRepresentation()
		{
			LStringBuilder sbdr = new LStringBuilder();

			sbdr.Append(_type.ToString()).Append("\t");
			sbdr.Append(_stName).Append("\t");
			sbdr.Append(_gdParentObject).Append("\t");

			return sbdr.ToString();
		}

	}


	sealed class ConsolidatedPSChanges
	{
		/// <summary>
		/// Key and value are the same instance, so TryGetValue hands back the stored record that
		/// accumulates the counts.
		/// </summary>
		private System.Collections.Generic.Dictionary<ConsolidatedPSChange, ConsolidatedPSChange> _htChanges;

		/// <summary>
		/// Changes are folded in array order; e.g. Insert, DataModify, Delete on one node leaves
		/// add 0 and modify 1, so the entry stays and reports DataModify.
		/// </summary>
		internal ConsolidatedPSChanges(IPSChange[] changes)
		{
			_htChanges = new System.Collections.Generic.Dictionary<ConsolidatedPSChange, ConsolidatedPSChange>();

			for (int i = 0; i < changes.Length; i++)
			{
				ConsolidatedPSChange pscConsolidatedChange = ConsolidatedPSChange.CreateInstance(changes[i]);

				ConsolidatedPSChange pscMergeTo = null;
				// The stored record is merged into rather than replaced, keeping it as the key;
				// when its counts cancel it is removed, and a later change to the same node starts
				// a fresh record.
				if (_htChanges.TryGetValue(pscConsolidatedChange, out pscMergeTo))
				{
					pscMergeTo.Merge(pscConsolidatedChange);
					if (!pscMergeTo.Existent)
					{
						_htChanges.Remove(pscMergeTo);
					}
				}
				else
				{
					// A first record is stored even when both counts are 0; its ConsolidatedAction
					// is then -1, so HasChange never matches it.
					_htChanges.Add(pscConsolidatedChange, pscConsolidatedChange);
				}
			}
		}

		/// <summary>
		/// Number of distinct nodes that still carry a net change or were stored on first sight.
		/// </summary>
		internal int CountChanges
		{
			get { return _htChanges.Count; }
		}

		internal bool HasChange(System.Type type, PSChangeAction eAction)
		{
			// Every entry of the requested type is consulted until one with the requested
			// action is found.
			foreach (ConsolidatedPSChange pscConsolidatedChange in this._htChanges.Keys)
			{
				if (pscConsolidatedChange.Type == type && eAction == pscConsolidatedChange.ConsolidatedAction)
				{
					return true;
				}
			}
			return false;
		}
	}
}
