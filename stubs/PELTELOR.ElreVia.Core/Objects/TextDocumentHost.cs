// Stand-in for the IDE platform's object, project and object-manager event members that the text
// document (312/384) uses (the host that loads the plug-in parts is not rebuilt). Called members only.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
   public partial interface IObject
   {
      /// <summary>The object's place in its project, or null while it is in none; set by the object manager.</summary>
      IMetaObject MetaObject { get; set; }

      /// <summary>Hands out the ids of the object's parts (e.g. the lines of its text documents).</summary>
      IUniqueIdGenerator UniqueIdGenerator { get; }
   }

   public partial interface IMetaObject
   {
      int ProjectHandle { get; }

      Guid ObjectGuid { get; }
   }

   public partial class FolderObject
   {
      public IMetaObject MetaObject { get; set; }

      public IUniqueIdGenerator UniqueIdGenerator => null;
   }

   public partial class UnknownObject
   {
      public IMetaObject MetaObject { get; set; }

      public IUniqueIdGenerator UniqueIdGenerator => null;
   }

   public partial class ObjectCancelEventArgs
   {
      public int ProjectHandle { get; protected set; }

      public Guid ObjectGuid { get; protected set; }

      /// <summary>Set by a handler that cancels the operation.</summary>
      public Exception Exception { get; private set; }

      public void Cancel(Exception exception)
      {
         Exception = exception;
      }
   }

   public partial class LossOfDataWarningEventArgs
   {
      public int ProjectHandle { get; protected set; }

      public Guid ObjectGuid { get; protected set; }

      public bool UpgradeProfile { get; set; }

      public void SetUpgradeProfile() { UpgradeProfile = true; }
   }

   /// <summary>
   /// A loss-of-data warning that carries the user's answer: undo the operation, or upgrade the
   /// project's storage profile.
   /// </summary>
   public class LossOfDataWarningEventArgs2 : LossOfDataWarningEventArgs
   {
      public LossOfDataWarningEventArgs2(int nProjectHandle, Guid objectGuid, Type objectType)
      {
         ProjectHandle = nProjectHandle;
         ObjectGuid = objectGuid;
         ObjectType = objectType;
      }

      public Type ObjectType { get; }

      public bool UndoOperation { get; set; }

      public void SetUndoOperation() { UndoOperation = true; }
   }
}

namespace PELTELOR.ElreVia.Core
{
   public partial interface IProject
   {
      /// <summary>The handle under which the object manager holds the project.</summary>
      int Handle { get; }

      /// <summary>The profile that best matches the project's settings, and its name.</summary>
      bool GetProfile(out Profile profile, out string stProfileName);
   }

   [ReleasedInterface]
   public interface IProject8 : IProject
   {
      /// <summary>The profile the project is being saved in, or null while it is not being saved.</summary>
      Profile CurrentProfileForSaving { get; }
   }

   public partial interface IProjectManager
   {
      IProject GetProjectByHandle(int nProjectHandle);

      event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched;
   }
}
