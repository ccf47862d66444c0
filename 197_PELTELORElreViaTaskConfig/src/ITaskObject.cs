/*
 * Describes a configured task, with a kind from KindOfTask, a watchdog, scheduling settings held
 * as strings, its assigned POUs, and parameter lists for each kind of task. ITaskObject2 through
 * ITaskObject6 each extend the previous interface. They add the implicit and time-slicing flags, a
 * core number, a parent synchronous task name, a task GUID with a group name, and an allow-empty
 * flag.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.TaskConfig
{
   [TypeGuid("{38CB1F21-E463-4240-9171-F74FB561A060}")]
   public enum KindOfTask
   {
      [ReleasedEnumMember]
      Cyclic = 1,
      [ReleasedEnumMember]
      Freewheeling = 2,
      [ReleasedEnumMember]
      Event = 3,
      [ReleasedEnumMember]
      ExternalEvent = 4,
      [ReleasedEnumMember]
      Status = 5,
      /// <summary>
      /// Tasks of this kind name their parent through ITaskObject4.ParentSynchronTask. The aliases
      /// that follow share values with Cyclic and ExternalEvent, so ToString on such a value may
      /// give either name; compare values, not strings.
      /// </summary>
      [ReleasedEnumMember]
      ParentSynchron = 6,
      // The names the online manager (481) reads.
      Cycle = Cyclic,
      // The EtherCAT editor's (035) name of an externally triggered task.
      External = ExternalEvent,
      // The kind of a motion task, which the motion-and-logic plug-in (624) reads.
      Motion = 5300
   }

   [ReleasedInterface]
   public interface IWatchdog : IGenericObject
   {
      bool Enabled { get; set; }

      /// <summary>
      /// Time, unit and sensitivity are strings rather than numbers, so readers must parse them
      /// themselves.
      /// </summary>
      string Time { get; set; }

      string TimeUnit { get; set; }

      string Sensitivity { get; set; }
   }

   [ReleasedInterface]
   public interface ITaskObject : IObject
   {
      string Name { get; }

      KindOfTask KindOf { get; set; }

      Guid EventPOUGuid { get; }

      string Priority { get; set; }

      string Interval { get; set; }

      string IntervalUnit {get; set; }

      IWatchdog Watchdog { get; }

      string Event { get; set; }

      string ExternalEvent { get; set; }

      IPouObjectList POUs { get; }

      IPouObject CreatePOU(string stPOUName);

      /// <summary>
      /// Besides these custom parameters, a separate list is kept for the event, interval,
      /// external-event and freewheeling kinds.
      /// </summary>
      IParamInstanceList CustomParameters { get; }

      IParamInstanceList EventParameters { get; }

      IParamInstanceList IntervalParameters { get; }

      IParamInstanceList ExternalEventParameters { get; }

      IParamInstanceList FreewheelingParameters { get; }
   }

   [ReleasedInterface]
   public interface ITaskObject2 : ITaskObject
   {
      bool Implicit { get; set; }

      bool WithinSPSTimeSlicing { get; set; }
   }

   [ReleasedInterface]
   public interface ITaskObject3 : ITaskObject2
   {
      int Core { get; set; }
   }

   [ReleasedInterface]
   public interface ITaskObject4 : ITaskObject3
   {
      string ParentSynchronTask { get; set; }
   }

   [ReleasedInterface]
   public interface ITaskObject5 : ITaskObject4
   {
      Guid TaskGuid { get; }

      string TaskGroup { get; set; }
   }

   [ReleasedInterface]
   public interface ITaskObject6 : ITaskObject5
   {
      bool AllowEmpty { get; set; }
   }
}
