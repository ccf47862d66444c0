using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.TaskConfig
{
   /// <summary>
   /// Get the Position of Information
   /// </summary>
   [TypeGuid("{6D981D42-371B-40f9-BC04-FDA6E8A1F80F}")]
   public enum PositionInfo : short
   {
      /// <summary>
      /// No Position
      /// </summary>
      [ReleasedEnumMember]
      None = 0,

      /// <summary>
      /// Position KindOf from ITaskObject
      /// </summary>
      [ReleasedEnumMember]
      KindOf,

      /// <summary>
      /// Position Name from ITaskObject
      /// </summary>
      [ReleasedEnumMember]
      TaskName,

      /// <summary>
      /// Position Priority from ITaskObject
      /// </summary>
      [ReleasedEnumMember]
      Priority,

      /// <summary>
      /// Position to write Interval
      /// </summary>
      [ReleasedEnumMember]
      Interval,

      /// <summary>
      /// Position IntervalUnit from ITaskObject
      /// </summary>
      [ReleasedEnumMember]
      IntervalUnit,

      /// <summary>
      /// Enable/Disable Watchdog
      /// </summary>
      [ReleasedEnumMember]
      Watchdog,

      /// <summary>
      /// Write the Event
      /// </summary>
      [ReleasedEnumMember]
      Event,

      /// <summary>
      /// Select and write the External Events
      /// </summary>
      [ReleasedEnumMember]
      ExternalEvent,

      /// <summary>
      /// Add or Remove PLC-POUs
      /// </summary>
      [ReleasedEnumMember]
      TaskPOUs,

      /// <summary>
      /// Task Window
      /// </summary>
      [ReleasedEnumMember]
      TaskWindow,

      /// <summary>
      /// Custom Parameters TaskWindow
      /// </summary>
      [ReleasedEnumMember]
      CustomParametersWindow,

      /// <summary>
      /// Profiler
      /// </summary>
      [ReleasedEnumMember]
      Profiler,

      /// <summary>
      /// Position Watchdog Time
      /// </summary>
      [ReleasedEnumMember]
      WatchdogTime,

      /// <summary>
      /// Position Watchdog Sensitivity
      /// </summary>
      [ReleasedEnumMember]
      WatchdogSensitivity,

      /// <summary>
      /// Position Watchdog IntervalUnit
      /// </summary>
      [ReleasedEnumMember]
      WatchdogIntervalUnit,

      /// <summary>
      /// Core Number
      /// </summary>
      [ReleasedEnumMember]
      CoreNumber,

      /// <summary>
      /// Parent synchron task
      /// </summary>
      [ReleasedEnumMember]
      ParentSynchronTask,

      /// <summary>
      /// Task group 
      /// </summary>
      [ReleasedEnumMember]
      TaskGroup,

      /// <summary>
      /// Present the system event list
      /// </summary>
      [ReleasedEnumMember]
      SystemEvents,

      /// <summary>
      /// Present the task groups
      /// </summary>
      [ReleasedEnumMember]
      TaskGroups,

      /// <summary>
      /// Configure task stack size
      /// </summary>
      [ReleasedEnumMember]
      StackSize,

      /// <summary>
      /// Show task stack usage
      /// </summary>
      [ReleasedEnumMember]
      StackUsage,

      /// <summary>
      /// Show Variable Usage
      /// </summary>
      [ReleasedEnumMember]
      VariableUsage,

      /// <summary>
      /// All Positions 
      /// </summary>
      [ReleasedEnumMember]
      AllSetBitmask = -1

   }
}
