// Stand-in for the IDE platform's object-manager contracts that the platform's object manager (part 596) implements
// and raises and that no part declares (the host is not rebuilt): the structured-view and project-structure node
// events and their handlers, the paste handlers, the virtual project-structure additions, the later interface
// versions of the project structure, structured view, nodes, meta object and object streams (members only where a
// caller calls them), and the constructors and members of the stand-in's event arguments that 596 creates and reads.
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
   [ReleasedDelegate]
   public delegate void SVNodeEventHandler(object sender, SVNodeEventArgs e);
   [ReleasedDelegate]
   public delegate void SVNodeModifiedEventHandler(object sender, SVNodeModifiedEventArgs e);
   [ReleasedDelegate]
   public delegate void SVNodeRenamedEventHandler(object sender, SVNodeRenamedEventArgs e);
   [ReleasedDelegate]
   public delegate void SVNodeMovedEventHandler(object sender, SVNodeMovedEventArgs e);
   [ReleasedDelegate]
   public delegate void SVNodePropertyModifiedEventHandler(object sender, SVNodePropertyModifiedEventArgs e);

   /// <summary>A property of a node's object was added (old null), removed (new null) or replaced.</summary>
   public class SVNodePropertyModifiedEventArgs : SVNodeEventArgs
   {
      public SVNodePropertyModifiedEventArgs(ISVNode node, IObjectProperty oldProperty, IObjectProperty newProperty) : base(node)
      {
         OldProperty = oldProperty;
         NewProperty = newProperty;
      }

      public IObjectProperty OldProperty { get; }
      public IObjectProperty NewProperty { get; }
   }

   [ReleasedDelegate]
   public delegate void StructuredViewPasteNodeEventHandler(object sender, StructuredViewPasteNodeEventArgs e);
   [ReleasedDelegate]
   public delegate void StructuredViewPasteConflictEventHandler(object sender, StructuredViewPasteConflictEventArgs e);
   [ReleasedDelegate]
   public delegate void StructuredViewPasteSkipEventHandler(object sender, StructuredViewPasteSkipEventArgs e);

   /// <summary>A node that was handled (copied into a stream).</summary>
   public class PSNodeEventArgs : EventArgs
   {
      public PSNodeEventArgs(IPSNode node)
      {
         Node = node;
      }

      public IPSNode Node { get; }
   }

   /// <summary>What happened to a virtual node handed to the project structure for addition.</summary>
   public enum ObjectAdditionProgressType
   {
      Added,
      Merged,
      ChildrenAdded
   }

   /// <summary>Where an addition was started from.</summary>
   public enum ActionContext
   {
      Unspecified,
      InteractiveUserAction
   }

   [ReleasedDelegate]
   public delegate void ObjectAdditionProgressHandler<TVirtualPSNode>(TVirtualPSNode virtualPSNode, Guid parentGuid, Guid newGuid, ObjectAdditionProgressType type);

   [ReleasedDelegate]
   public delegate void ObjectWasAddedHandler<TVirtualPSNode>(TVirtualPSNode virtualPSNode, Guid parentGuid, Guid newGuid);

   /// <summary>A virtual subtree and the real node it is to be added under.</summary>
   public interface IVirtualPSRoot<TVirtualPSNode> where TVirtualPSNode : IVirtualPSNode
   {
      IPSNode Parent { get; }
      TVirtualPSNode Node { get; }
   }

   /// <summary>The outcome of adding one virtual node.</summary>
   public interface IVirtualPSNodeAdditionResult<TVirtualPSNode> where TVirtualPSNode : IVirtualPSNode
   {
      IPSNode RealNode { get; }
      TVirtualPSNode VirtualNode { get; }
      Exception ExceptionDuringAddition { get; }
      ICollection<Exception> ExceptionsDuringEvents { get; }
   }

   public partial class ObjectPropertyModifiedEventArgs
   {
      public ObjectPropertyModifiedEventArgs(int nProjectHandle, Guid objectGuid, IObjectProperty oldProperty, IObjectProperty newProperty)
         : this(nProjectHandle, objectGuid, newProperty)
      {
         OldProperty = oldProperty;
      }

      public IObjectProperty OldProperty { get; }
   }

   public partial class ObjectPropertyModifyingEventArgs
   {
      public ObjectPropertyModifyingEventArgs(int nProjectHandle, Guid objectGuid, IObjectProperty oldProperty, IObjectProperty newProperty)
         : this(nProjectHandle, objectGuid)
      {
         OldProperty = oldProperty;
         NewProperty = newProperty;
      }

      public IObjectProperty OldProperty { get; }
      public IObjectProperty NewProperty { get; }

      /// <summary>The reason a handler gave for refusing the change.</summary>
      public Exception Exception => CancelReason;
   }

   /// <summary>An object was added; PastedObject is set where it came from a paste.</summary>
   public class ObjectAddedEventArgs : ObjectEventArgs
   {
      public ObjectAddedEventArgs(int nProjectHandle, Guid objectGuid, int nIndex, IPastedObject pastedObject)
         : base(nProjectHandle, objectGuid, nIndex)
      {
         PastedObject = pastedObject;
      }

      public IPastedObject PastedObject { get; }
   }

   public partial class ObjectAddedEventArgs2
   {
      public ObjectAddedEventArgs2(int nProjectHandle, Guid objectGuid, int nIndex, IPastedObject pastedObject, bool bCameWithProperties)
         : base(nProjectHandle, objectGuid, nIndex, pastedObject)
      {
         CameWithProperties = bCameWithProperties;
      }

      /// <summary>Whether the object brought its own properties (a paste) rather than getting new ones.</summary>
      public bool CameWithProperties { get; }
   }

   /// <summary>An object is being added below a node of a structured view; a handler may refuse it.</summary>
   public class SVNodeAddingEventArgs : EventArgs
   {
      public SVNodeAddingEventArgs(int nProjectHandle, Guid parentObjectGuid, Guid folderSourceGuid, IParentInfo parentInfo, IObject obj, string stName, int nIndex, Exception exception)
      {
         ProjectHandle = nProjectHandle;
         ParentObjectGuid = parentObjectGuid;
         FolderSourceGuid = folderSourceGuid;
         ParentInfo = parentInfo;
         Object = obj;
         Name = stName;
         Index = nIndex;
         Exception = exception;
      }

      public int ProjectHandle { get; }
      public Guid ParentObjectGuid { get; }
      public Guid FolderSourceGuid { get; }
      public IParentInfo ParentInfo { get; }
      public IObject Object { get; }
      public string Name { get; }
      public int Index { get; }
      public Exception Exception { get; private set; }

      /// <summary>Whether the refusal cancels the whole action rather than this object alone.</summary>
      public bool ForcedCancellation { get; private set; }

      public void Cancel(Exception reason, bool bForced = false)
      {
         Exception = reason;
         ForcedCancellation = bForced;
      }
   }

   public class SVNodeAddingEventArgs2 : SVNodeAddingEventArgs
   {
      public SVNodeAddingEventArgs2(int nProjectHandle, Guid parentObjectGuid, Guid folderSourceGuid, IParentInfo parentInfo, IObject obj, string stName, int nIndex, IPastedObject pastedObject, Exception exception)
         : base(nProjectHandle, parentObjectGuid, folderSourceGuid, parentInfo, obj, stName, nIndex, exception)
      {
         PastedObject = pastedObject;
      }

      public IPastedObject PastedObject { get; }
   }

   /// <summary>A change or transaction of a project structure begins.</summary>
   public class PSStartEventArgs : EventArgs
   {
      public PSStartEventArgs(int nProjectHandle)
      {
         ProjectHandle = nProjectHandle;
      }

      public int ProjectHandle { get; }
   }

   public class PSStartEventArgs2 : PSStartEventArgs
   {
      public PSStartEventArgs2(int nProjectHandle, TransactionContext transactionContext) : base(nProjectHandle)
      {
         TransactionContext = transactionContext;
      }

      public TransactionContext TransactionContext { get; }
   }

   /// <summary>Names the structured view a root object of the given type goes to; null leaves the choice to others.</summary>
   [ReleasedInterface]
   public interface IStructuredViewDeterminationProvider
   {
      Guid? GetStructuredViewForRootObjectType(Type rootObjectType);
   }

   /// <summary>An object stream of a structured view.</summary>
   [ReleasedInterface]
   public interface ISVObjectStream
   {
      int EntryCount { get; }
      ISVObjectStreamEntry GetEntry(int nIndex);
      void AddEntry(ISVObjectStreamEntry entry);
      ISVObjectStreamEntry CreateEntry(bool bIsRoot, IMetaObject metaObject, Guid parentSVNodeGuid, string[] path);
   }

   /// <summary>An entry that knows the place of its object among its siblings.</summary>
   [ReleasedInterface]
   public interface ISVObjectStreamEntry2 : ISVObjectStreamEntry
   {
      int ChildIndex { get; }
   }

   /// <summary>An object stream of the project structure that makes its own entries.</summary>
   [ReleasedInterface]
   public interface IPSObjectStream3 : IPSObjectStream2
   {
      IPSObjectStreamEntry CreateEntry(bool bIsRoot, IMetaObject metaObject, Guid parentPSNodeGuid, string[] path);
   }

   // Later versions that the object manager implements; no caller calls members of their own.
   [ReleasedInterface] public interface IStructuredView3 : IStructuredView2 { }
   [ReleasedInterface] public interface IStructuredView5 : IStructuredView4 { }
   [ReleasedInterface] public interface IStructuredView6 : IStructuredView5 { }
   [ReleasedInterface] public interface IProjectStructure3 : IProjectStructure2 { }
   [ReleasedInterface] public interface IProjectStructure5 : IProjectStructure4 { }
   [ReleasedInterface] public interface IProjectStructure7 : IProjectStructure6 { }
   [ReleasedInterface] public interface IPSNode3 : IPSNode2 { }
   [ReleasedInterface] public interface ISVNode2 : ISVNode { }
   [ReleasedInterface] public interface IMetaObject8 : IMetaObject7 { }
   [ReleasedInterface] public interface IPSModify : IPSChange { }
   [ReleasedInterface] public interface IPSRemove : IPSChange { }
   [ReleasedInterface] public interface IEarlyObjectManagerEvents { }
   [ReleasedInterface] public interface IEarlyStructuredViewEvents { }
   [ReleasedInterface] public interface ICompiledLibraryAmendableMetaObject { }

   /// <summary>A pasted object that tells where the paste came from, and the properties it brings.</summary>
   [ReleasedInterface]
   public interface IPastedObject3 : IPastedObject2
   {
      ActionContext ActionContext { get; }
      Guid OldParentSVNodeGuid { get; }
      IObjectProperty[] Properties { get; }
      void RemoveProperty(Guid propertyGuid);
   }

   /// <summary>A project is about to be converted to the installed release.</summary>
   public class ProjectBeforeImportEventArgs : EventArgs
   {
      public ProjectBeforeImportEventArgs(IProjectConverter converter, int nProjectHandle)
      {
         Converter = converter;
         ProjectHandle = nProjectHandle;
      }

      public IProjectConverter Converter { get; }
      public int ProjectHandle { get; }
   }

   /// <summary>A project was converted; Exception is the problem the conversion met, or null.</summary>
   public class ProjectAfterImportEventArgs : ProjectBeforeImportEventArgs
   {
      public ProjectAfterImportEventArgs(IProjectConverter converter, int nProjectHandle, Exception exception)
         : base(converter, nProjectHandle)
      {
         Exception = exception;
      }

      public Exception Exception { get; }
   }

   [ReleasedDelegate]
   public delegate void ProjectBeforeImportEventHandler(object sender, ProjectBeforeImportEventArgs e);
   [ReleasedDelegate]
   public delegate void ProjectAfterImportEventHandler(object sender, ProjectAfterImportEventArgs e);

   /// <summary>The converter factory manager that tells before and after a project is converted.</summary>
   [ReleasedInterface]
   public interface IProjectConverterFactoryManager2 : IProjectConverterFactoryManager
   {
      event ProjectBeforeImportEventHandler BeforeProjectConversion;
      event ProjectAfterImportEventHandler AfterProjectConversion;
   }
}

namespace ELREVIA.Objects.Project
{
   /// <summary>The files a project recovery folder holds.</summary>
   public enum ProjectRecoveryFiles
   {
      ProjectFileStorage,
      FilterFile,
      RestoreImageDirectory,
      SharedStorageSchema,
      SharedStorageStrings
   }

   /// <summary>What a recovery folder says about the project it saved.</summary>
   public interface IProjectRecoveryInformation
   {
      System.Collections.Generic.IEnumerable<string> Auxiliaries { get; }
   }

   /// <summary>The host's project recovery: where its files lie and what it saved.</summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public interface IProjectRecoveryService
   {
      string GetPath(string stRecoveryDirectory, ProjectRecoveryFiles file);
      IProjectRecoveryInformation ReadRecoveryInformation(string stRecoveryDirectory);
   }
}

namespace ELREVIA.Objects.Attributes
{
   /// <summary>The base of the attributes that give a stored field's value where an archive holds none.</summary>
   [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
   public abstract class StorageDefaultValueBaseAttribute : Attribute
   {
   }

   /// <summary>Marks a stored collection that is written as an array.</summary>
   [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
   public sealed class StorageSaveAsArrayAttribute : Attribute
   {
   }

   /// <summary>Marks a stored generic collection that is written in the form of older releases.</summary>
   [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
   public sealed class StorageSaveAsLegacyGenericCollectionAttribute : Attribute
   {
   }
}
