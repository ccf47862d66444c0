// Stand-in for the IDE platform's external file references and their manager, and the feature
// settings that the external file object (part 237) reads (the host that loads the plug-in parts is
// not rebuilt). Called members only.
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;

namespace PELTELOR.ElreVia.Core.External
{
   /// <summary>
   /// What happens to an embedded file when the file on disk changes.
   /// </summary>
   public enum AutoUpdateMode
   {
      Nothing,
      Auto,
      Prompt,
      // Read by the data sources object (299).
      AutoUpdateOn = Auto,
      // Named by the visual element repository (665).
      Never = Nothing,
      // The visual object's (666) style image pool adds its images so: the file is always written to disk. No file gives
      // its number: the next free value.
      AlwaysWriteToDisk = 3,
   }

   public partial interface IFileReference
   {
      bool Embedded { get; set; }

      bool Frozen { get; }

      void Freeze();

      AutoUpdateMode AutoUpdateMode { get; set; }

      DateTime LastModification { get; }

      /// <summary>The path the file is edited under (for an embedded file, its copy on disk).</summary>
      string GetEditPath();

      byte[] GetPhysicalData();

      bool NeedUpdate();

      void Update();
   }

   /// <summary>
   /// A file reference with its id in the project, released per object.
   /// </summary>
   [ReleasedInterface]
   public interface IFileReference4 : IFileReference
   {
      string FileId { get; }

      void ReleaseAll(Guid objectGuid);
   }

   /// <summary>
   /// Creates the file references of a project's objects, by path or by the id of a stored file.
   /// </summary>
   [ReleasedInterface]
   public interface IFileReferenceManager
   {
      IFileReference CreateExternalFile(Guid fileGuid, string stPath, int nProjectHandle, Guid objectGuid, bool bReadOnly, Guid ownerGuid, string stCategory);

      IFileReference CreateExternalFile(string stFileId, int nProjectHandle, Guid objectGuid, bool bReadOnly, Guid ownerGuid, string stCategory);
   }

   [ReleasedInterface]
   public interface IFileReferenceManager2 : IFileReferenceManager
   {
      IFileReference TryCreateExternalFile(Guid fileGuid, string stPath, int nProjectHandle, Guid objectGuid, bool bReadOnly, Guid ownerGuid, string stCategory, out Exception ex);

      IFileReference TryCreateExternalFile(string stFileId, int nProjectHandle, Guid objectGuid, bool bReadOnly, Guid ownerGuid, string stCategory, out Exception ex);
   }

   [ReleasedInterface]
   public interface IFileReferenceManager3 : IFileReferenceManager2
   {
      IFileReference CreateEmbeddedExternalFile(Guid fileGuid, string stPath, int nProjectHandle, Guid objectGuid, Stream data);
   }
}

namespace PELTELOR.ElreVia.Core
{
   public static class EngineFileReferences
   {
      extension(IEngine engine)
      {
         /// <summary>
         /// The file reference manager of the engine: the system instance of IFileReferenceManager.
         /// </summary>
         public IFileReferenceManager FileReferenceManager => ComponentManager.Singleton.GetSystemInstance<IFileReferenceManager>();
      }
   }
}

namespace PELTELOR.ElreVia.Core.ShellInteraction
{
   // A namespace only exists in an assembly through a public type, so it holds this one note class.
   /// <summary>The platform's shell interaction namespace.</summary>
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Options
{
   /// <summary>Who may change a feature setting.</summary>
   public enum FeatureSettingAccess
   {
      User,
      System,
      ReadWrite,
      // The NVL object's (336) feature setting.
      Default,
      // The visual styles' (668) repository and style settings.
      Writable = 3800
   }

   /// <summary>
   /// A switch of the feature settings, by id, in the group of its group provider.
   /// </summary>
   [ReleasedInterface]
   public interface IFeatureSettingProvider
   {
      string Id { get; }

      Guid GroupProvider { get; }

      string Name { get; }

      string Description { get; }

      bool DefaultValue { get; }

      FeatureSettingAccess Access { get; }

      bool HookBeforeSet(bool bValue);

      void HookAfterSet(bool bValue);

      bool HookGet(bool bValue);
   }
}

namespace PELTELOR.ElreVia.Core.Options
{
   public partial interface IFeatureSettingsManager
   {
      /// <summary>The value of the feature setting of the given id in the group, or the default where none is set.</summary>
      bool GetFeatureSettingValue(string stGroup, string stId, bool bDefault);
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   public partial interface IPSNode
   {
      /// <summary>The object of the node, loaded where bLoad is set (else null where it is not loaded).</summary>
      IObject GetObject(bool bLoad);
   }
}

namespace PELTELOR.ElreVia.Core
{
   public static class EngineObjectAccess
   {
      extension(IEngine engine)
      {
         /// <summary>
         /// Checks whether the current user may access the object in the given way: the error to
         /// show, or null. This host has no user management of its own, so every access is allowed.
         /// </summary>
         public Exception CheckObjectAccess(int nProjectHandle, Guid objectGuid, ObjectPermissionKind kind) => null;
      }
   }
}

namespace PELTELOR.ElreVia.Core.IO
{
   // A namespace only exists in an assembly through a public type, so it holds this one note class.
   /// <summary>The platform's file and stream namespace.</summary>
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Util
{
   /// <summary>The platform's utility namespace.</summary>
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.DeviceObject.Identification
{
   /// <summary>The device identification namespace of the device object.</summary>
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>
   /// An object about to be added below its parent; a handler sets Cancel to keep it out.
   /// </summary>
   public partial class ObjectAddingEventArgs
   {
      public ObjectAddingEventArgs()
      {
      }

      public ObjectAddingEventArgs(int nProjectHandle, Guid parentObjectGuid, IObject obj)
      {
         ProjectHandle = nProjectHandle;
         ParentObjectGuid = parentObjectGuid;
         Object = obj;
      }

      public int ProjectHandle { get; }

      public Guid ParentObjectGuid { get; }

      public IObject Object { get; }

      /// <summary>The reason the adding was cancelled, or null while it goes ahead.</summary>
      public Exception CancelReason { get; private set; }

      /// <summary>Keeps the object out; the reason is what the host reports.</summary>
      public void Cancel(Exception reason)
      {
         CancelReason = reason;
      }
   }
}

namespace PELTELOR.ElreVia.Core.Online
{
   public static class OnlineManagerGateways
   {
      extension(IOnlineManager onlineManager)
      {
         /// <summary>
         /// The gateway of the given guid from the host's gateway configuration, as the online manager
         /// (IOnlineManager3) gives it; null where the manager is not one that keeps gateways.
         /// </summary>
         public IGateway GetGateway(Guid gatewayGuid) => (onlineManager as IOnlineManager3)?.GetGateway(gatewayGuid);
      }
   }
}
