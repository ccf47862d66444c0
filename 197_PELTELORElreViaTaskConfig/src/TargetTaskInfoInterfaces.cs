namespace PELTELOR.ElreVia.TaskConfig
{
#region Using ...
using System;
using System.Xml.XPath;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
#endregion
	#region ITargetTaskInfo
	/// <summary>
	/// This is the interface of the TargetTaskInfo-Object.
	/// </summary>
    /// <remarks>
    /// This interface shouldn't be implemented client side. The implementation is provided 
    /// by the target settings editor.
    /// </remarks>
	[ReleasedInterface]
    public interface ITargetTaskInfo
    {
		#region Properties

        /// <summary>
        /// support special intervals for zero cycle time
        /// </summary>
        bool SupportMicroseconds
        {
            // Lets a cycle time of zero use the special microsecond intervals.
            get;
        }

        /// <summary>
        /// support free running (cyclic) tasks
        /// </summary>
        bool SupportFreewheeling
        {
            get;
        }

        /// <summary>
        /// support interval tasks
        /// </summary>
        bool SupportInterval
        {
            get;
        }

        /// <summary>
        /// support external event tasks
        /// </summary>
        bool SupportExternal
        {
            get;
        }

        /// <summary>
        /// supports internal event tasks
        /// </summary>
        bool SupportEvent
        {
            get;
        }

        /// <summary>
        /// support extended watchdogs (different sensitivities possible)
        /// </summary>
        bool SupportExtendedWatchdog
        {
            get;
        }

        /// <summary>
        /// supports status tasks
        /// </summary>
        bool SupportStatus
        {
            get;
        }

        /// <summary>
        /// maximum number of used tasks possible
        /// </summary>
        int MaxNumOfTasks
        {
            // The overall task limit; the counts per kind below are separate limits.
            get;
        }

        /// <summary>
        /// maximum number of event tasks possible
        /// </summary>
        int MaxEventTasks
        {
            get;
        }

         /// <summary>
        /// maximum number of status tasks possible
        /// </summary>
        int MaxStatusTasks
        {
            get;
        }

        /// <summary>
        /// maximum number of interval tasks possible
        /// </summary>
        int MaxIntervalTasks
        {
            get;
        }
        
        /// <summary>
        /// maximum number of external events possible
        /// </summary>
        int MaxExternalEvents
        {
            get;
        }
        
        /// <summary>
        /// maximum number of free tasks (tasks without parameters) possible
        /// </summary>
        int MaxFreeTasks
        {
            get;
        }
        
        /// <summary>
        /// Default priority of a task
        /// </summary>
        int DefaultTaskPriority
        {
            get;
        }

        /// <summary>
        /// Minimum allowed priority level.
        /// </summary>
        int MinTaskPriority
        {
            get;
        }
        /// <summary>
        /// Maximum allowed priority level.
        /// </summary>
        int MaxTaskPriority
        {
            get;
        }
        
        /// <summary>
        /// Default value for a task's interval
        /// </summary>
        string CycleTimeDefault
        {
            // Duration text such as t#20ms rather than a number.
            get;
        }

        /// <summary>
        /// provides the system event support of the target. Each event info contains 
        /// information about parameters for binding a task to the event. 
        /// </summary>
        [Obsolete("DO NOT USE: Use ISysEvent instead")]
        ISystemEventInfo[] SystemEvents 
        {
            get;
        }

        /// <summary>
        /// provides the external event support of the target. Each event info contains 
        /// information about parameters for binding a task to an external event. 
        /// </summary>
        IExternalEventInfo[] ExternalEvents 
        {
            // Each entry carries the parameters a task needs to bind to that event.
            get;
        }

        /// <summary>
        /// The parameters that the task has to deliver to the runtime.
        /// </summary>
        IParamList CustomParameters
        {
            get;
        }

        /// <summary>
        /// Specifies the parameters of an event task that is bound to an interval.
        /// This can be used to specify additional parameters required by fast interval tasks.
        /// </summary>
        /// <example>
        /// equidistant flag
        /// </example>
        IParamList IntervalParameters
        {
            get;
        }

        /// <summary>
        /// Specifies additional parameters required (by the runtime) to start, control and stop an event task.
        /// You could also use this parameter list to specify parameters that determine the code
        /// generated at the beginning and/or end of the actual task function.
        /// </summary>
        /// <example>
        /// Should the CPU load be limited to x% for the task?
        /// </example>
        IParamList EventParameters
        {
            get;
        }
        /// <summary>
        /// Specifies additional parameters for freewheeling task
        /// </summary>
        IParamList FreewheelingParameters
        {
            get;
        }


        #endregion
	    #region Functions
        /// <summary>
        /// Gest the external event paramter configuration of the specified external event, 
        /// </summary>
        /// <param name="stEvent">name of the external event</param>
        /// <returns>
        /// the parameters of the event.
        /// If the target does not support this events, it returns
        /// an empty list. The list should not contains more than ParamType.textMLength.
        /// since we need space for the implicit parameter iecTask.
        /// </returns>
        IParamList GetExternalEventParameters(string stEvent);

        /// <summary>
        /// Gets the properties of a event external event by name
        /// </summary>
        /// <param name="stEvent">name of the external event</param>
        /// <returns>
        /// the properties of the event.
        /// or <c>null</c> if the target does not support this event.
        /// </returns>
        IExternalEventInfo GetExternalEvent(string stEvent);
		#endregion
    }
    #endregion

	#region ITargetTaskInfo2
    /// <summary>
    /// This is the interface of the TargetTaskInfo-Object.
    /// </summary>
    /// <remarks>
    /// This interface provides additional data for the cycle time interval:
    /// CycleTimeMin, MaxCycleTime and ModuloCycleTime
    /// <br></br>
    /// This interface shouldn't be implemented client side. The implementation is provided 
    /// by the target settings editor.
    /// </remarks>
    [ReleasedInterface]
    public interface ITargetTaskInfo2 : ITargetTaskInfo
    {
		#region Properties
        /// <summary>
        /// Minimum configurable cycle time interval of the target
        /// </summary>
        uint CycleTimeMin
        {
            // Range and step for the cycle time that implementations of ITaskChecker2 are handed
            // as uiMinInterval, uiMaxInterval and uiModuloInterval.
            get;
        }

        /// <summary>
        /// Maximum configurable cycle time interval of the target
        /// </summary>
        uint CycleTimeMax
        {
            get;
        }

        /// <summary>
        /// Increment of the cycle time interval of the target
        /// </summary>
        uint CycleTimeModulo 
        {
            get;
        }
		#endregion
    }
	#endregion

	#region ITargetTaskInfo3
    /// <summary>
    /// This is the interface of the TargetTaskInfo-Object.
    /// </summary>
    /// <remarks>
    /// This interface provides additional access to application defined tasks defined in targetsetting.xml
    /// <br></br>
    /// This interface shouldn't be implemented client side. The implementation is provided 
    /// by the target settings editor.
    /// </remarks>
    [ReleasedInterface]
    public interface ITargetTaskInfo3 : ITargetTaskInfo2
    {
		#region Functions
        /// <summary>
        /// Gets an application defined task panel.
        /// </summary>
        /// <param name="stTaskKey">key or guid of task</param>
        /// <returns>The UserControl for the application defined task</returns>
        IApplicationDefinedTask GetApplicationDefinedTask(string stTaskKey);
		#endregion
    }
	#endregion

	#region ITargetTaskInfo4
    /// <summary>
    /// This is the interface of the TargetTaskInfo-Object.
    /// <br></br>
    /// This interface shouldn't be implemented client side. The implementation is provided 
    /// by the target settings editor.
    /// </summary>
    [ReleasedInterface]
    public interface ITargetTaskInfo4 : ITargetTaskInfo3
    {
		#region Properties
        /// <summary>
        /// This property returns the tick time value in valid SystemTick format e.g. 10ms.
        /// Emty string by default.
        /// </summary>
        string SystemTick
        {
            // Empty when the target sets no tick.
            get;
        }

        /// <summary>
        /// This property returns true if external events can have a cycletime, otherwise false.
        /// Needed for backward compatibility.
        /// </summary>
        bool bExternalEventCycleTime
        {
            // Whether external event tasks may also carry a cycle time.
            get;
        }
		#endregion
    }
	#endregion

	#region ITargetTaskInfo5
    /// <summary>
    /// This is the interface of the TargetTaskInfo-Object.
    /// </summary>
	[ReleasedInterface]
    public interface ITargetTaskInfo5 : ITargetTaskInfo4
    {
	  /// <summary>
	  /// This function returns a boolean value from target settings.
	  /// </summary>
	  /// <param name="stKey">key</param>
	  /// <param name="bDefault">default value</param>
	  /// <returns>boolean value</returns>
	  bool GetBoolValue(string stKey, bool bDefault);
	  /// <summary>
	  /// This function returns a integer value from target settings.
	  /// </summary>
	  /// <param name="stKey">key</param>
	  /// <param name="nDefault">default value</param>
	  /// <returns>integer value</returns>
	  int GetIntValue(string stKey, int nDefault);
	  /// <summary>
	  /// This function returns a string value from target settings.
	  /// </summary>
	  /// <param name="stKey">key</param>
	  /// <param name="stDefault">default value</param>
	  /// <returns>string</returns>
	  string GetStringValue(string stKey, string stDefault);

	}
    #endregion

	#region ITargetTaskInfo6
	[ReleasedInterface]
    public interface ITargetTaskInfo6 : ITargetTaskInfo5
    {
		#region Properties
        /// <summary>
        /// Every system event the target provides, replacing the obsolete SystemEvents array.
        /// </summary>
        ICollection<ISysEvent> SystemEventList
        {
            get;
        }

        /// <summary>
        /// Libraries that provide the system events.
        /// </summary>
        ICollection<string> SystemEventLibraries
        {
            get;
        }
		#endregion
    }
	#endregion

	#region ITargetTaskInfo7
	[ReleasedInterface]
    public interface ITargetTaskInfo7 : ITargetTaskInfo6
    {
		#region Properties
        /// <summary>
        /// Describes the target's priority levels; the keys and values are plain strings.
        /// </summary>
        Dictionary <String, String> PriorityInfo
        {
            get;
        }

        /// <summary>
        /// Maximum watchdog time.
        /// </summary>
        uint WatchDogTimeMax
        {
            get;
        }

        /// <summary>
        /// Maximum watchdog sensitivity.
        /// </summary>
        int MaxWatchDogSensitivity
        {
            // Highest watchdog sensitivity allowed; ITaskChecker.CheckSensitivity rejects values
            // below 1.
            get;
        }
		#endregion
    }
	#endregion

	#region ITargetTaskInfo8
    /// <summary>
	/// This is the interface of the TargetTaskInfo-Object.
    /// </summary>
	[ReleasedInterface]
    public interface ITargetTaskInfo8 : ITargetTaskInfo7
    {
        /// <summary>
        /// List of all cores of the target with affiliation to multi cores
        /// </summary>
        IList<int> MultiCoreCores
        {
            // Core numbers that belong to the multi core setup.
            get;
        }

        /// <summary>
        /// Flags for task binding override by resources in target settings
        /// </summary>
        [Obsolete("This property is obsolete. Do not use anymore")]
	    bool OverrideTaskbindingAllowed
	    {
            get;
	    }
    }
	#endregion

	#region ITargetTaskInfo9
    /// <summary>
	/// This is the interface of the TargetTaskInfo-Object.
    /// </summary>
	[ReleasedInterface]
    public interface ITargetTaskInfo9 : ITargetTaskInfo8
    {
		#region Properties
        bool MultiCore
        {
            // True when the target runs tasks on more than one core.
            get;
        }
		#endregion
    }
	#endregion

	#region ITargetTaskInfo10
    /// <summary>
    /// This is the interface of the TargetTaskInfo-Object.
    /// </summary>
	[ReleasedInterface]
    public interface ITargetTaskInfo10 : ITargetTaskInfo9
    {
		#region Properties
        /// <summary>
        /// The task classes of the target configuration.
        /// </summary>
        ICollection<ITaskGroup> TaskGroups 
        {
            get;
        }

        /// <summary>
        /// The default task class.
        /// </summary>
        ITaskGroup DefaultTaskGroup
        {
            // The task class new tasks receive.
            get;
        }

        /// <summary>
        /// Indicates, wether the task classes are editable from the outside.
        /// </summary>
        bool TaskGroupsEditable
        {
            get;
        }
		#endregion
    }
	#endregion	

	#region ITargetInfo11
	/// <summary>
	/// Interface providing information about a target.
	/// <br></br>
	/// This interface is released and can be implemented or called by the client. It must not change after its release.
	/// </summary>
	[ReleasedInterface]
	public interface ITargetTaskInfo11 : ITargetTaskInfo10
	{
		/// <summary>
		/// This property is true, if it is allowed to altered the task stack size in the current target.
		/// </summary>
		bool ConfigurableStackSize
		{
			// Only when this is true may a task's stack size be changed.
			get;
		}
	}
	#endregion
}
