/*
 * Defines the persistent objects of a task configuration: Task holds its kind, name, priority,
 * interval, events, watchdog, five parameter lists and a PouList. Pou holds only a name. PouList,
 * TaskList and ParamInstanceList are typed wrappers over CollectionBase. Each stored field carries
 * attributes giving its serialization key, storage version and shallow or deep duplication.
 * Properties pass straight through to fields without validation. Every new Task gets fresh GUIDs
 * for TaskGuid and EventPOUGuid from its field initializers.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TaskObject;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TaskConfigObject
{
	#region Task
	/// <summary>
	/// A task used in a task configuration
	/// </summary>
	[TypeGuid("{C624A47D-8796-4f8f-825F-2E66A12523F6}")]
	[StorageVersion("3.3.0.0")]
	public class Task : GenericObject2
	{
		/// <summary>
		/// Leaves all defaults to the field initializers: Cyclic kind, empty name and events,
		/// priority "0", new empty lists, a new watchdog and interval, and new GUIDs.
		/// </summary>
		public Task()
		{
		}

		/// <summary>
		/// Returns the type GUID from TypeGuidAttribute, not the per-instance TaskGuid. It reads
		/// the attribute by reflection on every call, and indexing [0] throws if the attribute is
		/// absent.
		/// </summary>
		public static Guid Guid
		{
			get
			{
				TypeGuidAttribute guidAttr = (TypeGuidAttribute)typeof(Task).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0];
				return guidAttr.Guid;
			}
		}

		#region implicit fields

		[DefaultDuplication(DuplicationMethod.Shallow)]
		[DefaultSerialization("Kindoftask")]
		[StorageVersion("3.3.0.0")]
		private KindOfTask _kindOfTask = KindOfTask.Cyclic;

		[DefaultDuplication(DuplicationMethod.Shallow)]
		[DefaultSerialization("Name")]
		[StorageVersion("3.3.0.0")]
		private string _name = "";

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
		/// Priority is kept as text and never parsed here, so any string is accepted.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[DefaultSerialization("Priority")]
		[StorageVersion("3.3.0.0")]
		private string _priority = "0";

		/// <summary>
		/// Deep duplication gives each copy its own watchdog object.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("Watchdog")]
		[StorageVersion("3.3.0.0")]
		private Watchdog _watchdog = new Watchdog();

		/// <summary>
		/// Interval and IntervalUnit read and write this object's Time and Unit.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("Interval")]
		[StorageVersion("3.3.0.0")]
		private IECTime _interval = new IECTime();

		[DefaultDuplication(DuplicationMethod.Shallow)]
		[DefaultSerialization("Event")]
		[StorageVersion("3.3.0.0")]
		private string _event = "";

		[DefaultDuplication(DuplicationMethod.Shallow)]
		[DefaultSerialization("ExternalEvent")]
		[StorageVersion("3.3.0.0")]
		private string _externalEvent = "";

		/// <summary>
		/// Both GUIDs have only getters, so they keep their initializer or stored values.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[DefaultSerialization("TaskGuid")]
		[StorageVersion("3.3.0.0")]
		private Guid _taskGuid = Guid.NewGuid();

		[DefaultDuplication(DuplicationMethod.Shallow)]
		[DefaultSerialization("EventPOUGuid")]
		[StorageVersion("3.3.0.0")]
		private Guid _eventPOUGuid = Guid.NewGuid();

		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("PouList")]
		[StorageVersion("3.3.0.0")]
		private PouList _pouList = new PouList();
		#endregion implicit fields

		#region public properties
		public Guid TaskGuid
		{
			get { return _taskGuid; }
		}

		public Guid EventPOUGuid
		{
			get { return _eventPOUGuid; }
		}

		public KindOfTask KindOf
		{
			get { return _kindOfTask; }
			set { _kindOfTask = value; }
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// The parameter lists have no setters, so callers change their contents but cannot swap
		/// the list object.
		/// </summary>
		public IParamInstanceList CustomParameters
		{
			get { return _customParameters; }
		}

		public IParamInstanceList IntervalParameters
		{
			get { return _intervalParameters; }
		}

		public IParamInstanceList EventParameters
		{
			get { return _eventParameters; }
		}

		public IParamInstanceList ExternalEventParameters
		{
			get { return _externalEventParameters; }
		}

		public IParamInstanceList FreewheelingParameters
		{
			get { return _freewheelingParameters; }
		}

		public string Priority
		{
			get { return _priority; }
			set { _priority = value; }
		}

		public IWatchdog Watchdog
		{
			get { return _watchdog; }
		}

		public string Interval
		{
			get { return _interval.Time; }
			set { _interval.Time = value; }
		}

		public string IntervalUnit
		{
			get { return _interval.Unit; }
			set { _interval.Unit = value; }
		}

		public string Event
		{
			get { return _event; }
			set { _event = value; }
		}

		public string ExternalEvent
		{
			get { return _externalEvent; }
			set { _externalEvent = value; }
		}

		/// <summary>
		/// Unlike the parameter lists, POUs can be replaced, and null is not rejected.
		/// </summary>
		public PouList POUs
		{
			get { return _pouList; }
			set { _pouList = value; }
		}
		#endregion public properties
	}
	#endregion Task

	#region Pou
	/// <summary>
	/// A Pou used in a task
	/// </summary>
	[TypeGuid("{242BCF95-B609-48b6-A806-F75B74819C04}")]
	[StorageVersion("3.3.0.0")]
	public class Pou : GenericObject2
	{
		#region implicit fields

		[DefaultDuplication(DuplicationMethod.Shallow)]
		[DefaultSerialization("Name")]
		[StorageVersion("3.3.0.0")]
		private string _stName;

		#endregion implicit field

		#region constructors

		/// <summary>
		/// Sets Name to an empty string so a new Pou never starts with a null name.
		/// </summary>
		public Pou()
		{
			_stName = string.Empty;
		}
		#endregion constructors

		#region public properties

		public string Name
		{
			get { return _stName; }
			set { _stName = value; }
		}
		#endregion public properties
	}
	#endregion Pou

	#region PouList
	/// <summary>
	/// A list of programs used for implicit global variables of a task
	/// </summary>
	[TypeGuid("{6E1DFAFF-2236-41d6-8BD7-68A7A9E04028}")]
	[StorageVersion("3.3.0.0")]
	public class PouList : System.Collections.CollectionBase
	{
		/// <summary>
		/// Add returns the new index. CollectionBase rejects null items with ArgumentNullException,
		/// and Remove throws ArgumentException when the item is not present.
		/// </summary>
		public int Add(Pou pou)
		{
			return List.Add(pou);
		}

		public void Insert(int nIndex, Pou pou)
		{
			List.Insert(nIndex, pou);
		}

		public Pou this[int nIndex]
		{
			get
			{
				return (Pou)List[nIndex];
			}
			set
			{
				List[nIndex] = value;
			}
		}

		public void Remove(Pou pou)
		{
			List.Remove(pou);
		}
	}
	#endregion PouList

	#region TaskList
	/// <summary>
	/// A list of tasks
	/// </summary>
	[TypeGuid("{75FC8BB3-C744-4e99-B6EB-BB2796E19500}")]
	[StorageVersion("3.3.0.0")]
	public class TaskList : System.Collections.CollectionBase, System.Collections.IList
	{
		public int Add(Task task)
		{
			return List.Add(task);
		}

		public void Insert(int nIndex, Task task)
		{
			List.Insert(nIndex, task);
		}

		public void Remove(Task task)
		{
			List.Remove(task);
		}

		/// <summary>
		/// Does the same as the indexer getter.
		/// </summary>
		public Task Task(int nIndex)
		{
			return (Task)List[nIndex];
		}

		public Task this[int nIndex]
		{
			get { return (Task)List[nIndex]; }
			set { List[nIndex] = value; }
		}

		/// <summary>
		/// Re-implements IList.IndexOf so lookups through IList compare by reference, not Equals.
		/// Scans linearly and returns -1 when absent.
		/// </summary>
		int System.Collections.IList.IndexOf(object task)
		{
			for (int i = 0; i < List.Count; i++)
			{
				if (task == List[i])
					return i;
			}
			return -1;
		}
	}
	#endregion TaskList

	#region ParamInstance
	/// <summary>
	/// An instance of a parameter
	/// </summary>
	[TypeGuid("{191A9B16-EA1A-47c7-BC3D-609C48CDD1BB}")]
	[StorageVersion("3.3.0.0")]
	public class ParamInstance : GenericObject2, IParamInstance
	{
		#region IParameterBase Member			
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}
		public int XMLId
		{
			get { return _XMLid; }
			set { _XMLid = value; }
		}
		#endregion
		
		#region IParamInstance Member
		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}
		public long Id
		{
			get { return _lId; }
			set { _lId = value; }
		}		
		#endregion

		#region implicit fields		

		[DefaultDuplication(DuplicationMethod.Shallow)]
		[DefaultSerialization("Value")]
		[StorageVersion("3.3.0.0")]
		protected string _value = "";

		[DefaultDuplication(DuplicationMethod.Shallow)]
		[DefaultSerialization("Name")]
		[StorageVersion("3.3.0.0")]
		protected string _name = "";

		[DefaultDuplication(DuplicationMethod.Shallow)]
		[DefaultSerialization("Description")]
		[StorageVersion("3.3.0.0")]
		protected string _description = "";

		/// <summary>
		/// -1 marks an unset XML id, and _lId below also starts at -1.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[DefaultSerialization("XML_ID")]
		[StorageVersion("3.3.0.0")]
		protected int _XMLid = -1;

		/// <summary>
		/// Unlike the other fields, this one has no DefaultSerialization attribute.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Shallow)]
		protected long _lId = -1;

		#endregion implicit fields

		public ParamInstance()
		{
		}
	}
	#endregion ParamInstance

	#region ParamInstanceList
	/// <summary>
	/// A list of parameter instances
	/// </summary>
	[TypeGuid("{17DBBBBD-BC57-4133-AB94-D048F857AC51}")]
	[StorageVersion("3.3.0.0")]
	public class ParamInstanceList : System.Collections.CollectionBase, IParamInstanceList
	{
		#region IParamList	
		public int Add(IParamInstance parameter)
		{
			return List.Add(parameter);
		}

		/// <summary>
		/// Creates a ParamInstance with empty strings and ids of -1, appends it and returns that
		/// same object for the caller to fill in.
		/// </summary>
		public IParamInstance AddNewParameter()
		{
			IParamInstance Param = new ParamInstance();
			List.Add(Param);
			return Param;
		}

		public void Insert(int nIndex, IParamInstance parameter)
		{
			List.Insert(nIndex, parameter);
		}

		public void Remove(IParamInstance parameter)
		{
			List.Remove(parameter);
		}

		public IParamInstance this[int nIndex]
		{
			get
			{
				return (IParamInstance)List[nIndex];
			}
			set
			{
				List[nIndex] = value;
			}
		}

		/// <summary>
		/// Returns the first item whose Name matches with case-sensitive ordinal comparison, so
		/// "Foo" does not find "foo". Returns null when nothing matches, and an item with a null
		/// Name throws NullReferenceException.
		/// </summary>
		public IParameterBase FindParameter(string name)
		{
			foreach (IParameterBase param in List)
			{
				if (param.Name.Equals(name))
				{
					return param;
				}
			}
			return null;
		}
		#endregion IparamList		

		/// <summary>
		/// Copies the item references straight into InnerList, skipping CollectionBase's validation
		/// hooks. Adding to or removing from the copy leaves this list alone, but changing a
		/// parameter's Value shows in both lists.
		/// </summary>
		public IParamInstanceList ShallowCopy()
		{
			ParamInstanceList list = new ParamInstanceList();
			list.InnerList.AddRange((System.Collections.ICollection)this.List);
			return list;
		}
	}
	#endregion ParamInstanceList
}
