using System;

namespace PELTELOR.ElreVia.TaskConfigUtilities
{
   /// <summary>Adds calls of a POU to the task configuration of the application that owns an object.</summary>
   public interface ITaskConfigUtilities
   {
      void Initialize(int nProjectHandle, Guid gdObjectAppChild);

      void AddTask(string stPouToCall, string stTaskIfAdded, string stTaskKey, int iDefaultInterval, bool bCreateAlways);

      void AddTask(string stPouToCall, string stTaskIfAdded, string stTaskKey, int iDefaultInterval, bool bCreateAlways, bool bCreateTaskConfigIfNotFound);
   }

   public interface ITaskConfigUtilities2 : ITaskConfigUtilities
   {
      /// <summary>Initializes with the application itself.</summary>
      void Initialize2(int nProjectHandle, Guid gdObjectApp);
   }

   public interface ITaskConfigUtilities3 : ITaskConfigUtilities2
   {
      bool RemovePou(string stPouToRemove, bool bRemoveTaskIfEmpty);
   }
}
