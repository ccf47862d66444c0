/*
 * Extends the task-configuration object contract in numbered steps, each interface inheriting the
 * one before, so an implementer of ITaskConfigObject8 must supply every member from
 * ITaskConfigObject3 onward. The steps add a system event list, adding and removing named external
 * events, registering parent tasks for a device application, task groups, and a configurable stack
 * size.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.TaskConfig
{
   [ReleasedInterface]
   public interface ITaskConfigObject4 : ITaskConfigObject3
   {
      List<ISysEvent> SystemEventList { get; set;}
   }

   [ReleasedInterface]
   public interface ITaskConfigObject5 : ITaskConfigObject4
   {
      bool AddExternalEvent (string stExternalEventName);
      bool RemoveExternalEvent (string stExternalEventName);
   }

   [ReleasedInterface]
   public interface ITaskConfigObject6 : ITaskConfigObject5
   {
      bool RegisterParentTasks(Guid[] parentTaskGuids, Guid guidDeviceApplication);

      bool UnregisterParentTasks();

      IList<Guid> ParentTasks { get; }

   }

   [ReleasedInterface]
   public interface ITaskConfigObject7 : ITaskConfigObject6
   {
      ITaskGroup[] GetTaskGroups();

      void SetTaskGroups(ITaskGroup[] taskGroups);

      ITaskGroup CreateTaskGroup();

      /// <summary>
      /// Only a getter is declared, so callers cannot turn grouping on or off through this
      /// contract.
      /// </summary>
      bool UseTaskGroups { get; }

      ITaskGroup GetTaskGroup(string stGroupname);
   }

   [ReleasedInterface]
   public interface ITaskConfigObject8 : ITaskConfigObject7
   {
      uint StackSize {
         get;
         set;
      }

      bool UseConfigurableStackSize {
         get;
         set;
      }
   }
}
