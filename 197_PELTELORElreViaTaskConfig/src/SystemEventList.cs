using System;
using System.Collections;

#region ElreVia specific namespace
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
#endregion

namespace PELTELOR.ElreVia.TaskConfig
{
	#region Description of ISystemEvent
    /// <summary>
    /// This class represents a system event.
    /// </summary>
	[Obsolete("DO NOT USE. Use ISysEvent iterface")]
	[ReleasedInterface]
    public interface ISystemEvent : IGenericObject, IArchivable, ICloneable, IComparable
    {
        string Name
        {
            get;
            set;
        }

        long Id
        {
            get;
            set;
        }

        /// <summary>
        /// Name of the POU that the event calls.
        /// </summary>
        string POU
        {
            get;
            set;
        }

        string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Only enabled events take part in the configuration.
        /// </summary>
        bool Enabled
        {
            get;
            set;
        }
    }
    #endregion

	#region Description of ISystemEventInfo
    /// <summary>
    /// This interface provides system event information from the target configuration.
    /// </summary>
    /// <remarks>
    /// This interface shouldn't be implemented client side. The implementation is provided 
    /// by the target settings editor.
    /// </remarks>
    [ReleasedInterface]
    [Obsolete("Use ISysEvent instead.")]
    public interface ISystemEventInfo
    {
        #region Properties
        /// <summary>
        /// Gets the name of the system event.
        /// </summary>
        /// <value>name</value>
        string Name
        {
            get;
        }
        /// <summary>
        /// Gets the description of the system event.
        /// </summary>
        /// <value>description</value>
        string Description
        {
            get;
        }
        /// <summary>
        /// Gets the interface of the system event.
        /// </summary>
        /// <value>interface</value>
        string Interface
        {
            get;
        }
        /// <summary>
        /// Gets a unique identifier for the system event.
        /// </summary>
        /// <value>id</value>
        int Id
        {
            get;
        }
	    #endregion
		#region Functions
        /// <summary>
        /// Retrieves matching on id and interface.
        /// </summary>
        /// <param name="sysEvent">system event</param>
        /// <returns><c>true</c> if it matches</returns>
        bool Matches(ISystemEvent sysEvent);
		#endregion
    }
    #endregion

    /// <summary>
    /// This class represents a system event.
    /// </summary>
    [ReleasedInterface]
    public interface ISysEvent : IGenericObject, IArchivable, ICloneable, IComparable
    {
        /// <summary>
        /// Gets or sets the name of the event
        /// </summary>
        string Eventname
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the description of the event
        /// </summary>
        string Description
        {
            get;
            set;
        }

		/// <summary>
		/// Gets the component id of the event
		/// </summary>
		string ComponentId
		{
			get;
		}

		/// <summary>
		/// Gets the event id of the event
		/// </summary>
		string EventId
		{
		    get;
		}

        /// <summary>
        /// Gets the parameter id of the event
        /// </summary>
        string ParameterId
		{
		    get;
		}

		/// <summary>
		/// Gets the parameter version of the event
		/// </summary>
		string ParameterVersion
		{
		    get;
		}

		/// <summary>
		/// Gets or sets the parameter struct of the event
		/// </summary>
		string ParameterStruct
		{
		    get;
			set;
		}

		/// <summary>
		/// Gets or sets the library of the event
		/// </summary>
		string Library
		{
		    get;
			set;
		}

		/// <summary>
		/// If the flag is true, the system event belongs to the objects system event list
		/// </summary>
		bool Active
		{
			// Marks membership in the object's system event list; FunctionToCallName counts only
			// when this is true.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the name of the function or function block which is used in codegenerationt to call the notifications. Without active flag true, this value has no meaning
		/// </summary>
		 string FunctionToCallName
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the position of the event in the event list.
		/// </summary>
		short Position
		{
            // Sets the order of the event within the event list.
            get;
            set;
		}

		/// <summary>
		/// Compares the ComponentId, EventId, ParameterId, ParameterVersion, ParameterStruct and Library with the values of the passed event.
		/// </summary>
		/// <param name="sysevent">Event that should be compared</param>
		/// <returns>True if all compared values match otherwise false is returned.</returns>
		bool IsEqualEvent(ISysEvent sysevent);

		/// <summary>
		/// Builds a string of this event which can be used as variable which holds the handle for this event
		/// </summary>
		/// <returns>A variablename for the handle</returns>
		string GetEventHandleVariable();

		/// <summary>
		/// Builds a string of this event which can be used as variable which holds the interface for this event
		/// </summary>
		/// <returns>A variablename for the interface</returns>
		string GetEventInterfaceVariable();

		/// <summary>
		/// Builds a string of this event which can be used as variable which holds the result for this event
		/// </summary>
		/// <returns>A variablename for the result</returns>
		string GetEventResultVariable();

		/// <summary>
		/// Builds a string of this event which can be used as variable which holds the event call counter
		/// </summary>
		/// <returns>A variablename for the event call counter</returns>
		string GetCallCounterVariable();
    }
	#region Description of ISystemEventList
    /// <summary>
    /// This class represents a list of I-SystemEvents.
    /// </summary>
	[Obsolete("DO NOT USE. Use ISysEvent iterface")]
    [ReleasedInterface]
    public interface ISystemEventList : IList
    {
		#region Overloaded functions
        /// <summary>
        /// Adds a system event to the list
        /// </summary>
        /// <param name="sysEvent">system event</param>
        /// <returns>index of the inserted item</returns>
        int Add(ISystemEvent sysEvent);

        /// <summary>
        /// Adds all system events of another list
        /// </summary>
        /// <param name="list">list of system events</param>
        void AddRange(ISystemEventList list);

        /// <summary>
        /// Inserts a system event
        /// </summary>
        /// <param name="nIndex">position</param>
        /// <param name="sysEvent">system event</param>
        void Insert(int nIndex, ISystemEvent sysEvent);

        /// <summary>
        /// Removes a system event
        /// </summary>
        /// <param name="sysEvent">system event</param>
        void Remove(ISystemEvent sysEvent);
		#endregion
		#region Functions
        /// <summary>
        /// Finds a system event
        /// </summary>
        /// <param name="stName">Name</param>
        /// <returns>system event</returns>
        ISystemEvent FindEvent(string stName);
		#endregion
		#region Properties
		/// <summary>
		/// Gets or sets a system event
		/// </summary>
        /// <param name="nIndex">The index</param>
        /// <returns>The system event at position <paramref name="nIndex"/></returns>
        ISystemEvent this[int nIndex]
        {
            get;
            set;
        }
		#endregion
		#region Methods
        /// <summary>
        /// Duplicates the list. i.e. the return value contains the
        /// same list entries, but it is a new list.
        /// </summary>
        /// <returns>shallow copy of the list</returns>
        ISystemEventList ShallowCopy();

		#endregion
    }
	#endregion
}
