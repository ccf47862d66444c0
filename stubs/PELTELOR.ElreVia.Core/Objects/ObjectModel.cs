// Stand-in for the IDE platform's object model types that the platform's object parts name (the
// host that loads the plug-in parts is not rebuilt). Shells: members come as their callers need them.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
   [ReleasedInterface]
   public partial interface IObject
   {
   }

   /// <summary>
   /// An object of a project as the object manager hands it out: the object with its place.
   /// </summary>
   [ReleasedInterface]
   public partial interface IMetaObject
   {
      Guid ParentObjectGuid { get; }
   }

   /// <summary>
   /// What the object manager tells of an object without loading it for modification.
   /// </summary>
   [ReleasedInterface]
   public partial interface IMetaObjectStub
   {
      int ProjectHandle { get; }

      Guid ObjectGuid { get; }

      Guid ParentObjectGuid { get; }

      string Name { get; }

      Type ObjectType { get; }

      IObjectProperty[] Properties { get; }
   }

   /// <summary>
   /// Hands out ids that are unique within what it generates for.
   /// </summary>
   [ReleasedInterface]
   public interface IUniqueIdGenerator
   {
      long GetNext(bool withRecord);

      void Use(long nId);

      void Reset();

      bool IsUsed(long nId);

      void RestoreFromString(string st);

      string StoreToString();
   }

   /// <summary>
   /// A folder of the project tree.
   /// </summary>
   [ReleasedInterface]
   public partial interface IFolderObject : IObject
   {
   }

   /// <summary>
   /// The property of a folder that tells, per structured view, the object the folder belongs to.
   /// </summary>
   [ReleasedInterface]
   public interface ISVFoldersProperty : IObjectProperty
   {
      Guid[] StructuredViews { get; }

      Guid GetParentObject(Guid structuredView);
   }

   [ReleasedInterface]
   public interface IObjectProperty
   {
   }

   [ReleasedInterface]
   public interface IObjectMerger
   {
      /// <summary>Merges the source object into the project's object.</summary>
      void Merge(IObject sourceObject, int nTargetProjectHandle, Guid targetObjectGuid);
   }

   [ReleasedInterface]
   public interface IOrderedSubObjects
   {
      /// <summary>The index of the sub-object among the ordered ones; -1 where it is not one of them.</summary>
      int GetChildIndex(Guid subObjectGuid);
   }

   [ReleasedInterface]
   public interface IProjectConverter
   {
   }

   [ReleasedInterface]
   public partial interface IProjectConverterFactoryManager
   {
   }

   [ReleasedInterface]
   public interface IProjectInspectionReporter
   {
   }

   [ReleasedInterface]
   public partial interface IProjectSource
   {
   }

   [ReleasedInterface]
   public partial interface IProjectStructure
   {
   }

   [ReleasedInterface]
   public interface ISharedDataStorage
   {
   }

   [ReleasedInterface]
   public interface IArchiveReporter
   {
   }

   [ReleasedInterface]
   public interface IDongleEncryption
   {
   }

   [ReleasedInterface]
   public partial interface IStructuredView
   {
   }

   [ReleasedInterface]
   public partial interface IEditor
   {
   }

   public partial class ProjectLoadingEventArgs : EventArgs
   {
   }

   [ReleasedDelegate]
   public delegate void ProjectLoadingEventHandler(object sender, ProjectLoadingEventArgs e);

   public partial class ProjectLoadedEventArgs : EventArgs
   {
   }

   [ReleasedDelegate]
   public delegate void ProjectLoadedEventHandler(object sender, ProjectLoadedEventArgs e);

   public partial class ProjectSavingEventArgs : EventArgs
   {
   }

   [ReleasedDelegate]
   public delegate void ProjectSavingEventHandler(object sender, ProjectSavingEventArgs e);

   public partial class ProjectSavedEventArgs : EventArgs
   {
   }

   [ReleasedDelegate]
   public delegate void ProjectSavedEventHandler(object sender, ProjectSavedEventArgs e);

   public partial class ProjectCreatingEventArgs : EventArgs
   {
   }

   [ReleasedDelegate]
   public delegate void ProjectCreatingEventHandler(object sender, ProjectCreatingEventArgs e);

   public partial class ProjectCreatedEventArgs : EventArgs
   {
   }

   [ReleasedDelegate]
   public delegate void ProjectCreatedEventHandler(object sender, ProjectCreatedEventArgs e);

   public partial class ProjectClosingEventArgs : EventArgs
   {
      /// <summary>The error that made closing fail already; null while closing goes ahead.</summary>
      public Exception Exception { get; set; }
   }

   [ReleasedDelegate]
   public delegate void ProjectClosingEventHandler(object sender, ProjectClosingEventArgs e);

   public partial class ProjectClosedEventArgs : EventArgs
   {
      /// <summary>The project that was closed (read by the online manager, 481).</summary>
      public int ProjectHandle { get; set; }
   }

   [ReleasedDelegate]
   public delegate void ProjectClosedEventHandler(object sender, ProjectClosedEventArgs e);

   public partial class ProjectDirtyChangedEventArgs : EventArgs
   {
   }

   [ReleasedDelegate]
   public delegate void ProjectDirtyChangedEventHandler(object sender, ProjectDirtyChangedEventArgs e);

   public partial class ProjectLoadFinishedEventArgs : EventArgs
   {
   }

   [ReleasedDelegate]
   public delegate void ProjectLoadFinishedEventHandler(object sender, ProjectLoadFinishedEventArgs e);

   public partial class ObjectEventArgs : EventArgs
   {
   }

   [ReleasedDelegate]
   public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);

   public partial class ObjectCancelEventArgs : EventArgs
   {
   }

   [ReleasedDelegate]
   public delegate void ObjectCancelEventHandler(object sender, ObjectCancelEventArgs e);

   public partial class ObjectAddingEventArgs : EventArgs
   {
   }

   [ReleasedDelegate]
   public delegate void ObjectAddingEventHandler(object sender, ObjectAddingEventArgs e);

   public partial class ObjectRemovingEventArgs : EventArgs
   {
   }

   [ReleasedDelegate]
   public delegate void ObjectRemovingEventHandler(object sender, ObjectRemovingEventArgs e);

   public partial class ObjectRemovedEventArgs : EventArgs
   {
   }

   [ReleasedDelegate]
   public delegate void ObjectRemovedEventHandler(object sender, ObjectRemovedEventArgs e);

   public partial class ObjectModifiedEventArgs : EventArgs
   {
   }

   [ReleasedDelegate]
   public delegate void ObjectModifiedEventHandler(object sender, ObjectModifiedEventArgs e);

   public partial class ObjectRenamingEventArgs : EventArgs
   {
   }

   [ReleasedDelegate]
   public delegate void ObjectRenamingEventHandler(object sender, ObjectRenamingEventArgs e);

   public partial class ObjectRenamedEventArgs : EventArgs
   {
   }

   [ReleasedDelegate]
   public delegate void ObjectRenamedEventHandler(object sender, ObjectRenamedEventArgs e);

   public partial class ObjectMovingEventArgs : EventArgs
   {
   }

   [ReleasedDelegate]
   public delegate void ObjectMovingEventHandler(object sender, ObjectMovingEventArgs e);

   public partial class ObjectMovedEventArgs : EventArgs
   {
   }

   [ReleasedDelegate]
   public delegate void ObjectMovedEventHandler(object sender, ObjectMovedEventArgs e);

   public partial class ObjectPropertyModifyingEventArgs : EventArgs
   {
   }

   [ReleasedDelegate]
   public delegate void ObjectPropertyModifyingEventHandler(object sender, ObjectPropertyModifyingEventArgs e);

   public partial class ObjectPropertyModifiedEventArgs : EventArgs
   {
   }

   [ReleasedDelegate]
   public delegate void ObjectPropertyModifiedEventHandler(object sender, ObjectPropertyModifiedEventArgs e);

   public partial class ObjectSetEventArgs : EventArgs
   {
   }

   [ReleasedDelegate]
   public delegate void ObjectSetEventHandler(object sender, ObjectSetEventArgs e);

   public partial class PromptEncryptionPasswordEventArgs : EventArgs
   {
   }

   [ReleasedDelegate]
   public delegate void PromptEncryptionPasswordEventHandler(object sender, PromptEncryptionPasswordEventArgs e);

   public partial class LossOfDataWarningEventArgs : EventArgs
   {
   }

   public partial class UnserializableDataErrorEventArgs : EventArgs
   {
   }

   public partial class UnknownDataWarningEventArgs : EventArgs
   {
   }

   public partial class SVNodesRemovingEventArgs : EventArgs
   {
   }

   public class SVNodesPastingEventArgs : EventArgs
   {
      public SVNodesPastingEventArgs(System.Collections.IList objectsToPaste, int nProjectHandle, Guid selectedNodeGuid)
      {
         ObjectsToPaste = objectsToPaste;
         ProjectHandle = nProjectHandle;
         SelectedNodeGuid = selectedNodeGuid;
      }

      public int ProjectHandle { get; private set; }

      public Guid SelectedNodeGuid { get; private set; }

      /// <summary>The objects to paste; a handler that clears it cancels the paste.</summary>
      public System.Collections.IList ObjectsToPaste { get; private set; }
   }

   public partial class SVNodesCopyingEventArgs : EventArgs
   {
   }

   [ReleasedDelegate]
   public delegate void SVNodesRemovingInterceptionHandler(object sender, SVNodesRemovingEventArgs e);

   [ReleasedDelegate]
   public delegate void SVNodesPastingInterceptionHandler(object sender, SVNodesPastingEventArgs e);

   [ReleasedDelegate]
   public delegate bool UndoSetObjectNotificationHandler(int nProjectHandle, Guid objectGuid);
}

namespace PELTELOR.ElreVia.Core.UndoManager
{
   // The platform's undo manager namespace: the parts name it in using lines only.
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>
   /// An archivable object that is stored with a storage version.
   /// </summary>
   [ReleasedInterface]
   public interface IArchivable2 : IArchivable
   {
      string[] GetSerializableValueNames(IArchiveVersionInfo versionInfo, IArchiveReporter reporter);
      object GetSerializableValue(string stValueName, IArchiveVersionInfo versionInfo, IArchiveReporter reporter);
   }

   /// <summary>
   /// Marks a field or property that the archive stores under the value name.
   /// </summary>
   [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
   public sealed class DefaultSerializationAttribute : Attribute
   {
      public DefaultSerializationAttribute(string stValueName)
      {
         ValueName = stValueName;
      }

      public string ValueName { get; }
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   /// <summary>
   /// The storage versions that a class or member is stored in.
   /// </summary>
   [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Field | AttributeTargets.Property)]
   public sealed class StorageVersionAttribute : Attribute
   {
      public StorageVersionAttribute(string stVersionRangeList)
      {
         VersionRangeList = stVersionRangeList;
      }

      public StorageVersionAttribute(string[] versionRanges)
         : this(string.Join(",", versionRanges))
      {
      }

      public string VersionRangeList { get; }

      /// <summary>The storage version of the object's class; null where it has none.</summary>
      public static StorageVersionAttribute FromObject(object obj) => (StorageVersionAttribute)GetCustomAttribute(obj.GetType(), typeof(StorageVersionAttribute));

      /// <summary>
      /// Whether the version lies in one of the list's ranges ("a-b" inclusive, "a" or "a-" from a on).
      /// </summary>
      public bool IsVersionInVersionRangeList(Version version) => VersionRangeList.Split(',', ';').Select(r => r.Split('-')).Any(r => version >= new Version(r[0].Trim()) && (r.Length < 2 || r[1].Trim().Length == 0 || version <= new Version(r[1].Trim())));
   }
}
