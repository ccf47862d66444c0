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
      ChildrenAdded,
      Loaded,
      EventsCalled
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
      string[] Path { get; }
   }

   /// <summary>An object stream of the project structure that makes its own entries.</summary>
   [ReleasedInterface]
   public interface IPSObjectStream3 : IPSObjectStream2
   {
      IPSObjectStreamEntry CreateEntry(bool bIsRoot, IMetaObject metaObject, Guid parentPSNodeGuid, string[] path);
   }

   /// <summary>A structured view that removes nodes with their objects.</summary>
   [ReleasedInterface]
   public interface IStructuredView8 : IStructuredView7
   {
      void Remove(ISVNode[] nodes);
   }

   // Later versions that the object manager implements; no caller calls members of their own.
   [ReleasedInterface] public interface IStructuredView3 : IStructuredView2 { }
   [ReleasedInterface] public interface IStructuredView5 : IStructuredView4 { }
   [ReleasedInterface] public interface IStructuredView6 : IStructuredView5 { }
   [ReleasedInterface] public interface IProjectStructure3 : IProjectStructure2 { }
   [ReleasedInterface] public interface IProjectStructure5 : IProjectStructure4 { }
   [ReleasedInterface] public interface IProjectStructure7 : IProjectStructure6 { }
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

   // The constructors and members of the host's event arguments in the forms the object manager (596) raises them.
   public partial class ProjectLoadingEventArgs
   {
      public ProjectLoadingEventArgs(Stream stream, string stStreamName, string stWorkingFolder)
      {
         Stream = stream;
         StreamName = stStreamName;
         WorkingFolder = stWorkingFolder;
      }

      public Stream Stream { get; }
      public string StreamName { get; }
      public string WorkingFolder { get; }
      public Exception Exception { get; private set; }
      public void Cancel(Exception reason) => Exception = reason;
   }

   public partial class ProjectLoadedEventArgs
   {
      public ProjectLoadedEventArgs(int nProjectHandle, Stream stream, string stStreamName, string stWorkingFolder)
      {
         ProjectHandle = nProjectHandle;
         Stream = stream;
         StreamName = stStreamName;
         WorkingFolder = stWorkingFolder;
      }

      public Stream Stream { get; }
      public string StreamName { get; }
      public string WorkingFolder { get; }
   }

   public partial class ProjectCreatingEventArgs
   {
      public ProjectCreatingEventArgs(string stWorkingFolder)
      {
         WorkingFolder = stWorkingFolder;
      }

      public string WorkingFolder { get; }
      public Exception Exception { get; private set; }
      public void Cancel(Exception reason) => Exception = reason;
   }

   public partial class ProjectCreatedEventArgs
   {
      public ProjectCreatedEventArgs(int nProjectHandle, string stWorkingFolder)
      {
         ProjectHandle = nProjectHandle;
         WorkingFolder = stWorkingFolder;
      }

      public string WorkingFolder { get; }
   }

   public partial class ProjectClosedEventArgs
   {
      public ProjectClosedEventArgs() { }

      public ProjectClosedEventArgs(int nProjectHandle)
      {
         ProjectHandle = nProjectHandle;
      }
   }

   public partial class ProjectDirtyChangedEventArgs
   {
      public ProjectDirtyChangedEventArgs(int nProjectHandle)
      {
         ProjectHandle = nProjectHandle;
      }

      public int ProjectHandle { get; }
   }

   public partial class ProjectLoadFinishedEventArgs
   {
      public ProjectLoadFinishedEventArgs(int nProjectHandle)
      {
         ProjectHandle = nProjectHandle;
      }
   }

   public partial class ProjectSavedEventArgs
   {
      public ProjectSavedEventArgs() { }

      public ProjectSavedEventArgs(int nProjectHandle)
      {
         ProjectHandle = nProjectHandle;
      }

      public int ProjectHandle { get; }
   }

   /// <summary>A project is being saved to a stream under a profile.</summary>
   public class ProjectSavingEventArgs2 : ProjectSavingEventArgs
   {
      public ProjectSavingEventArgs2(int nProjectHandle, Stream stream, string stStreamName, string stWorkingFolder, Profile profile, string stProfileName)
         : base(nProjectHandle)
      {
         Stream = stream;
         StreamName = stStreamName;
         WorkingFolder = stWorkingFolder;
         Profile = profile;
         ProfileName = stProfileName;
      }

      public Stream Stream { get; }
      public string StreamName { get; }
      public string WorkingFolder { get; }
      public Profile Profile { get; }
      public string ProfileName { get; }
   }

   /// <summary>A project was saved to a stream under a profile.</summary>
   public class ProjectSavedEventArgs2 : ProjectSavedEventArgs
   {
      public ProjectSavedEventArgs2(int nProjectHandle, Stream stream, string stStreamName, string stWorkingFolder, Profile profile, string stProfileName)
         : base(nProjectHandle)
      {
         Stream = stream;
         StreamName = stStreamName;
         WorkingFolder = stWorkingFolder;
         Profile = profile;
         ProfileName = stProfileName;
      }

      public Stream Stream { get; }
      public string StreamName { get; }
      public string WorkingFolder { get; }
      public Profile Profile { get; }
      public string ProfileName { get; }
   }

   public partial class ObjectMovingEventArgs
   {
      public ObjectMovingEventArgs(int nProjectHandle, Guid objectGuid, Guid oldParentObjectGuid, Guid newParentObjectGuid, int nOldIndex, int nNewIndex)
         : this(nProjectHandle, objectGuid)
      {
         OldParentObjectGuid = oldParentObjectGuid;
         NewParentObjectGuid = newParentObjectGuid;
         OldIndex = nOldIndex;
         NewIndex = nNewIndex;
      }

      public Guid OldParentObjectGuid { get; }
      public Guid NewParentObjectGuid { get; }
      public int OldIndex { get; }
      public int NewIndex { get; }
      public Exception Exception => CancelReason;
   }

   public partial class ObjectMovedEventArgs
   {
      public ObjectMovedEventArgs(int nProjectHandle, Guid objectGuid, Guid oldParentObjectGuid, Guid newParentObjectGuid, int nOldIndex, int nNewIndex)
         : this(nProjectHandle, objectGuid)
      {
         OldParentObjectGuid = oldParentObjectGuid;
         NewParentObjectGuid = newParentObjectGuid;
         OldIndex = nOldIndex;
         NewIndex = nNewIndex;
      }

      public Guid OldParentObjectGuid { get; }
      public Guid NewParentObjectGuid { get; }
      public int OldIndex { get; }
      public int NewIndex { get; }
   }

   public partial class ObjectRemovingEventArgs
   {
      public ObjectRemovingEventArgs(int nRootProjectHandle, Guid rootObjectGuid, int nProjectHandle, Guid objectGuid)
      {
         RootProjectHandle = nRootProjectHandle;
         RootObjectGuid = rootObjectGuid;
         ProjectHandle = nProjectHandle;
         ObjectGuid = objectGuid;
      }

      public int RootProjectHandle { get; }
      public Guid RootObjectGuid { get; }
      public int ProjectHandle { get; }
      public Guid ObjectGuid { get; }
      public Exception Exception { get; private set; }
      public void Cancel(Exception reason) => Exception = reason;
   }

   public partial class ObjectRenamingEventArgs
   {
      public ObjectRenamingEventArgs() { }

      public ObjectRenamingEventArgs(int nProjectHandle, Guid objectGuid, string stOldName, string stNewName)
      {
         ProjectHandle = nProjectHandle;
         ObjectGuid = objectGuid;
         OldName = stOldName;
         NewName = stNewName;
      }

      public string OldName { get; }
      public Exception Exception => CancelReason;
   }

   public partial class ObjectRenamedEventArgs
   {
      public ObjectRenamedEventArgs() { }

      public ObjectRenamedEventArgs(int nProjectHandle, Guid objectGuid, string stOldName, string stNewName)
      {
         ProjectHandle = nProjectHandle;
         ObjectGuid = objectGuid;
         OldName = stOldName;
         NewName = stNewName;
      }
   }

   public partial class ObjectModifiedEventArgs
   {
      public ObjectModifiedEventArgs() { }

      public ObjectModifiedEventArgs(int nProjectHandle, Guid objectGuid, object editor)
      {
         ProjectHandle = nProjectHandle;
         ObjectGuid = objectGuid;
         Editor = editor;
      }
   }

   public partial class ObjectSetEventArgs
   {
      public ObjectSetEventArgs(IMetaObject metaObject, bool bCommit, long nNewTimestamp, bool bTargetIsNowDirty, object editor)
         : this(metaObject, bCommit)
      {
         NewTimestamp = nNewTimestamp;
         TargetIsNowDirty = bTargetIsNowDirty;
         Editor = editor;
      }

      public long NewTimestamp { get; }
      public bool TargetIsNowDirty { get; }
      public object Editor { get; }
   }

   public partial class PromptEncryptionPasswordEventArgs
   {
      public PromptEncryptionPasswordEventArgs() { }

      public PromptEncryptionPasswordEventArgs(Stream stream, string stStreamName, string stWorkingFolder)
      {
         Stream = stream;
         StreamName = stStreamName;
         WorkingFolder = stWorkingFolder;
      }

      public Stream Stream { get; }
      public string WorkingFolder { get; }
   }

   public partial class UnknownDataWarningEventArgs
   {
      public UnknownDataWarningEventArgs() { }

      public UnknownDataWarningEventArgs(int nProjectHandle, Guid objectGuid)
      {
         ProjectHandle = nProjectHandle;
         ObjectGuid = objectGuid;
      }

      public Guid ObjectGuid { get; }
   }

   public partial class PSAbortEventArgs
   {
      public PSAbortEventArgs(int nProjectHandle, bool bRollback) : this(nProjectHandle)
      {
         Rollback = bRollback;
      }

      /// <summary>Whether a handler asked for the changes to be rolled back.</summary>
      public bool Rollback { get; }
   }

   public partial class SVNodesCopyingEventArgs
   {
      public SVNodesCopyingEventArgs() { }

      public SVNodesCopyingEventArgs(int nProjectHandle, IList<Guid> objectGuids)
      {
         ProjectHandle = nProjectHandle;
         ObjectGuids = objectGuids;
      }

      public int ProjectHandle { get; }
      public IList<Guid> ObjectGuids { get; }
   }

   public partial class SVNodesRemovingEventArgs
   {
      public SVNodesRemovingEventArgs() { }

      public SVNodesRemovingEventArgs(System.Collections.IList nodesToRemove)
      {
         SVNodesToDelete = nodesToRemove;
      }

      public System.Collections.IList SVNodesToDelete { get; }
   }

   public partial class SVNodeEventArgs
   {
      public SVNodeEventArgs(ISVNode node, int nIndex) : this(node)
      {
         Index = nIndex;
      }

      /// <summary>The node's place among its siblings; -1 where not known.</summary>
      public int Index { get; } = -1;
   }

   public partial class SVNodeModifiedEventArgs
   {
      public SVNodeModifiedEventArgs(ISVNode node, object editor) : this(node)
      {
         Editor = editor;
      }

      public object Editor { get; }
   }

   public partial class SVNodeMovedEventArgs
   {
      public SVNodeMovedEventArgs(ISVNode node, ISVNode oldParent, ISVNode newParent, int nOldIndex, int nNewIndex) : this(node)
      {
         OldParent = oldParent;
         NewParent = newParent;
         OldIndex = nOldIndex;
         NewIndex = nNewIndex;
      }

      public ISVNode OldParent { get; }
      public ISVNode NewParent { get; }
      public int OldIndex { get; }
      public int NewIndex { get; }
   }

   public partial class SVNodeRenamedEventArgs
   {
      public SVNodeRenamedEventArgs(ISVNode node, string stOldName, string stNewName) : this(node)
      {
         OldName = stOldName;
         NewName = stNewName;
      }

      public string OldName { get; }
      public string NewName { get; }
   }

   public partial class ObjectAddingEventArgs
   {
      public string Name { get; protected set; }
      public int Index { get; protected set; } = -1;
      public Exception Exception => CancelReason;
   }

   /// <summary>An object is about to be added under a name, at a place, with the guid it is to get.</summary>
   public class ObjectAddingEventArgs4 : ObjectAddingEventArgs2
   {
      public ObjectAddingEventArgs4(int nProjectHandle, Guid parentObjectGuid, IObject obj, string stName, int nIndex, IPastedObject pastedObject, Guid newObjectGuid)
         : base(nProjectHandle, parentObjectGuid, obj, pastedObject)
      {
         Name = stName;
         Index = nIndex;
         NewObjectGuid = newObjectGuid;
      }

      public Guid NewObjectGuid { get; }

      /// <summary>Whether the refusal cancels the whole action rather than this object alone.</summary>
      public bool ForcedCancellation { get; private set; }

      public void Cancel(Exception reason, bool bForced)
      {
         ForcedCancellation = bForced;
         Cancel(reason);
      }
   }

   public partial class InvalidObjectGuidException
   {
      public InvalidObjectGuidException(int nProjectHandle, Guid objectGuid) : this(objectGuid)
      {
         ProjectHandle = nProjectHandle;
      }

      public int ProjectHandle { get; }
   }

   public partial class ObjectNameInvalidException
   {
      private readonly string _stMessage;

      public ObjectNameInvalidException(int nProjectHandle, Guid objectGuid, string stName, string stMessage)
         : this(nProjectHandle, objectGuid, stName)
      {
         _stMessage = stMessage;
      }

      public override string Message => _stMessage ?? base.Message;
   }

   public partial class ObjectAlreadyInUseException
   {
      public ObjectAlreadyInUseException(int nProjectHandle, Guid objectGuid, string stFullName)
         : this("The object " + stFullName + " is in use.")
      {
      }
   }

   public partial class ProjectConversionFailedException
   {
      public ProjectConversionFailedException(Exception innerException)
         : base("The project could not be converted: " + innerException.Message, innerException)
      {
      }

      public ProjectConversionFailedException(bool bPartially)
         : this(bPartially ? "The project was converted only in part." : "The project could not be converted.", bPartially)
      {
      }
   }

   /// <summary>How a conversion of a foreign project ended.</summary>
   public enum ProjectConversionResult
   {
      Successful,
      Failed,
      Unknown
   }

   /// <summary>A converter that imports a foreign project into a project of the object manager.</summary>
   [ReleasedInterface]
   public interface IProjectConverter2 : IProjectConverter
   {
      ProjectConversionResult Import(int nProjectHandle, Stream stream, string stStreamName);
   }

   public partial class PasteConflict
   {
      public Guid NewParentSVNodeGuid => NewParentObjectGuid;

      /// <summary>Points the conflict at the object's new guid where a paste gave the object another one.</summary>
      public void Redirect(Guid originalObjectGuid, Guid newObjectGuid)
      {
         if (NewObjectGuid == originalObjectGuid)
            NewObjectGuid = newObjectGuid;
         if (NewParentObjectGuid == originalObjectGuid)
            NewParentObjectGuid = newObjectGuid;
      }
   }

   public partial class PSPasteConflict
   {
      /// <summary>Whether the existing object is to be overwritten.</summary>
      public bool Overwrite { get; set; }
   }

   public partial class PSQueryRollbackEventArgs
   {
      public bool Rollback => RollbackRequested;
   }

   public partial class StructuredViewPasteNodeEventArgs
   {
      public Guid ParentSVNodeGuid => ParentObjectGuid;
   }

   public partial class PromptEncryptionPasswordEventArgs
   {
      public Exception Exception => CancelReason;
   }

   /// <summary>A project source that gives its objects to a project one by one.</summary>
   [ReleasedInterface]
   public interface IProjectSource2 : IProjectSource, IDisposable
   {
      ProjectSourceFlags Flags { get; }
      IProjectSourceNode this[Guid objectGuid] { get; }
      bool HasUntakenObjects { get; }
      bool PushOneUntakenObject();
      event EventHandler<ObjectTakeOverRequiredEventArgs> ObjectTakeOverRequired;
   }

   [ReleasedInterface]
   public interface IProjectSourceNode2 : IProjectSourceNode
   {
      bool Accessed { get; }
      void MarkAsTaken();
   }

   [ReleasedInterface]
   public interface IPSNode3 : IPSNode2
   {
      int Index { get; }
      bool OrderedSubObjects { get; }
      int GetLevel();
      void PasteFromStream(Stream stream, Guid archiveReaderGuid, EventHandler<PSPasteEventArgs> pasteHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler, EventHandler<PSPasteSkipEventArgs> skipHandler);
   }

   [ReleasedInterface]
   public interface ISVNode2 : ISVNode
   {
      int Index { get; }
      void MoveObject(ISVNode newParent, int nIndex);
      void Remove();
      string GetFullName();
   }

   [ReleasedInterface]
   public interface IParentInfo2 : IParentInfo
   {
      Guid ObjectGuid { get; }
      Guid GetFolderObjectGuid(Guid structuredViewGuid);
   }

   [ReleasedInterface]
   public interface IVirtualPSNode2 : IVirtualPSNode
   {
      IObject GetObject();
      IObjectProperty[] GetProperties();
   }

   /// <summary>A folder that can be moved into another structured view.</summary>
   [ReleasedInterface]
   public interface IFolderObject2 : IFolderObject
   {
      new Guid StructuredViewGuid { get; set; }
   }

   [ReleasedInterface]
   public interface ISVFoldersProperty2 : ISVFoldersProperty
   {
      bool SetParentObject(Guid structuredView, Guid parentObject);
   }

   [ReleasedInterface]
   public interface IPSMove2 : IPSMove
   {
      int OldIndex { get; }
      int NewIndex { get; }
   }

   /// <summary>An object whose sub-objects keep the order they were added in.</summary>
   [ReleasedInterface]
   public interface IOrderedSubObjects2 : IOrderedSubObjects
   {
      void ClearChildren();
      void AddChild(Guid childGuid, int nIndex);
      void RemoveChild(IMetaObject childMetaObject);
      bool AcceptsChildObject(Type childObjectType, int nIndex);
   }

   [ReleasedInterface]
   public interface IObjectRelationshipCheckProvider2 : IObjectRelationshipCheckProvider
   {
      void CheckParentObjectAcceptance(int nProjectHandle, Type objectType, Type[] embeddedObjectTypes, IObject parentObject, int nIndex, out bool bHandled, out bool bAccepted);
      void CheckParentObjectAcceptance(int nProjectHandle, IObject obj, IObject parentObject, out bool bHandled, out bool bAccepted);
      void CheckRelationships(IObject obj, IObject parentObject, IObject[] childObjects, out bool bHandled, out int nResult);
   }

   [ReleasedInterface]
   public interface IArchivable7 : IArchivable6
   {
      bool IsSerializableForVersion(IArchiveVersionInfo info);
   }

   [ReleasedInterface]
   public interface IArchiveReporter3 : IArchiveReporter
   {
      void Warn(string stMessage);
   }

   [ReleasedInterface]
   public interface IArchiveReader3 : IArchiveReader2
   {
      bool ThrowIfTypeIsMissing { get; set; }
      ISharedDataStorage CreateSharedDataStorage();
   }

   [ReleasedInterface]
   public interface IProjectInspectionReporter2 : IProjectInspectionReporter
   {
      /// <summary>Tells the user of the types the project needs that are not installed; true where the project is to be loaded all the same.</summary>
      bool ReportMissingTypes(IEnumerable<MissingTypeInformation2> missingTypes, string stProjectPath, string stProfileName);
   }

   /// <summary>The members of the host's contracts in the forms the object manager (596) calls them: each hands on
   /// to the later version of the contract that the object implements.</summary>
   public static class OmHostMembers
   {
      extension(IProjectSource source)
      {
         public ProjectSourceFlags Flags => (source as IProjectSource2)?.Flags ?? ProjectSourceFlags.None;
      }

      extension(IProjectSourceNode node)
      {
         public bool Accessed => ((IProjectSourceNode2)node).Accessed;
         public void MarkAsTaken() => ((IProjectSourceNode2)node).MarkAsTaken();
      }

      extension(IPSNode node)
      {
         public int Index => ((IPSNode3)node).Index;
         public bool OrderedSubObjects => ((IPSNode3)node).OrderedSubObjects;
         public int GetLevel() => ((IPSNode3)node).GetLevel();
         public void PasteFromStream(Stream stream, Guid archiveReaderGuid, EventHandler<PSPasteEventArgs> pasteHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler, EventHandler<PSPasteSkipEventArgs> skipHandler)
            => ((IPSNode3)node).PasteFromStream(stream, archiveReaderGuid, pasteHandler, conflictHandler, skipHandler);
      }

      extension(ISVNode node)
      {
         public int Index => ((ISVNode2)node).Index;
         public void MoveObject(ISVNode newParent, int nIndex) => ((ISVNode2)node).MoveObject(newParent, nIndex);
         public void Remove() => ((ISVNode2)node).Remove();
         public string GetFullName() => ((ISVNode2)node).GetFullName();
      }

      extension(IPastedObject pastedObject)
      {
         public string Name => ((IPastedObject2)pastedObject).Name;
      }

      extension(IStructuredView structuredView)
      {
         public void Remove(ISVNode[] nodes) => ((IStructuredView8)structuredView).Remove(nodes);
      }

      extension(IParentInfo parentInfo)
      {
         public Guid ObjectGuid => ((IParentInfo2)parentInfo).ObjectGuid;
         public Guid GetFolderObjectGuid(Guid structuredViewGuid) => ((IParentInfo2)parentInfo).GetFolderObjectGuid(structuredViewGuid);
      }

      extension(ISVObjectStreamEntry entry)
      {
         public bool IsRoot => ((IPSObjectStreamEntry)entry).IsRoot;
         public Guid ParentSVNodeGuid => ((IPSObjectStreamEntry)entry).ParentSVNodeGuid;
         public IObject Object => ((IPSObjectStreamEntry)entry).Object;
         public string[] Path => ((ISVObjectStreamEntry2)entry).Path;
      }

      extension(IVirtualPSNode node)
      {
         public IObjectProperty[] GetProperties() => ((IVirtualPSNode2)node).GetProperties();
      }

      extension(ISVFoldersProperty property)
      {
         public bool SetParentObject(Guid structuredView, Guid parentObject) => ((ISVFoldersProperty2)property).SetParentObject(structuredView, parentObject);
      }

      extension(IPSMove move)
      {
         public int OldIndex => ((IPSMove2)move).OldIndex;
         public int NewIndex => ((IPSMove2)move).NewIndex;
      }

      extension(IOrderedSubObjects obj)
      {
         public void AddChild(Guid childGuid, int nIndex) => ((IOrderedSubObjects2)obj).AddChild(childGuid, nIndex);
         public void RemoveChild(IMetaObject childMetaObject) => ((IOrderedSubObjects2)obj).RemoveChild(childMetaObject);
         /// <summary>An object of the first version takes every child at every place.</summary>
         public bool AcceptsChildObject(Type childObjectType, int nIndex) => (obj as IOrderedSubObjects2)?.AcceptsChildObject(childObjectType, nIndex) ?? true;
      }

      extension(IObject obj)
      {
         /// <summary>Whether the object takes a child of that type: an object that declares AcceptsChildObject(Type) is asked, any other takes every child.</summary>
         public bool AcceptsChildObject(Type childObjectType)
         {
            var method = obj.GetType().GetMethod("AcceptsChildObject", new[] { typeof(Type) });
            return method == null || (bool)method.Invoke(obj, new object[] { childObjectType });
         }

         /// <summary>The object's own check of its parent and children: an object that declares CheckRelationships(IObject, IObject[]) is asked, any other reports no problem (0).</summary>
         public int CheckRelationships(IObject parentObject, IObject[] childObjects)
         {
            var method = obj.GetType().GetMethod("CheckRelationships", new[] { typeof(IObject), typeof(IObject[]) });
            return method == null ? 0 : (int)method.Invoke(obj, new object[] { parentObject, childObjects });
         }
      }

      extension(IObject2 obj)
      {
         /// <summary>Whether the object may stand at the top of a project: one that declares AcceptsTopLevel(int) is asked, any other may.</summary>
         public bool AcceptsTopLevel(int nProjectHandle)
         {
            var method = obj.GetType().GetMethod("AcceptsTopLevel", new[] { typeof(int) });
            return method == null || (bool)method.Invoke(obj, new object[] { nProjectHandle });
         }
      }

      extension(IObjectRelationshipCheckProvider provider)
      {
         public void CheckParentObjectAcceptance(int nProjectHandle, Type objectType, Type[] embeddedObjectTypes, IObject parentObject, int nIndex, out bool bHandled, out bool bAccepted)
         {
            bHandled = false;
            bAccepted = true;
            (provider as IObjectRelationshipCheckProvider2)?.CheckParentObjectAcceptance(nProjectHandle, objectType, embeddedObjectTypes, parentObject, nIndex, out bHandled, out bAccepted);
         }

         public void CheckParentObjectAcceptance(int nProjectHandle, IObject obj, IObject parentObject, out bool bHandled, out bool bAccepted)
         {
            bHandled = false;
            bAccepted = true;
            (provider as IObjectRelationshipCheckProvider2)?.CheckParentObjectAcceptance(nProjectHandle, obj, parentObject, out bHandled, out bAccepted);
         }

         public void CheckRelationships(IObject obj, IObject parentObject, IObject[] childObjects, out bool bHandled, out int nResult)
         {
            bHandled = false;
            nResult = 0;
            (provider as IObjectRelationshipCheckProvider2)?.CheckRelationships(obj, parentObject, childObjects, out bHandled, out nResult);
         }
      }

      extension(IArchivable6 archivable)
      {
         /// <summary>An archivable that does not say otherwise is written for every version.</summary>
         public bool IsSerializableForVersion(IArchiveVersionInfo info) => (archivable as IArchivable7)?.IsSerializableForVersion(info) ?? true;
      }

      extension(IArchiveReporter reporter)
      {
         public void Warn(string stMessage) => (reporter as IArchiveReporter3)?.Warn(stMessage);
      }

      extension(IArchiveReader reader)
      {
         /// <summary>Whether the reader fails on a type that is not installed; a reader of the first versions keeps such objects as unknown ones.</summary>
         public bool ThrowIfTypeIsMissing
         {
            get => (reader as IArchiveReader3)?.ThrowIfTypeIsMissing ?? false;
            set { if (reader is IArchiveReader3 reader3) reader3.ThrowIfTypeIsMissing = value; }
         }
      }

      extension(IArchiveReader2 reader)
      {
         public ISharedDataStorage CreateSharedDataStorage() => (reader as IArchiveReader3)?.CreateSharedDataStorage();
      }

      extension(PELTELOR.ElreVia.Core.ComponentModel.ISpecificTypeInformation typeInformation)
      {
         public Guid TypeGuid => TypeGuidAttribute.FromType(typeInformation.Type).Guid;
      }

      extension(IProjectInspectionReporter reporter)
      {
         /// <summary>A reporter of the first version asks nothing: the project is loaded.</summary>
         public bool ReportMissingTypes(IEnumerable<MissingTypeInformation2> missingTypes, string stProjectPath, string stProfileName)
            => (reporter as IProjectInspectionReporter2)?.ReportMissingTypes(missingTypes, stProjectPath, stProfileName) ?? true;
      }

      extension(IProjectConverter converter)
      {
         public ProjectConversionResult Import(int nProjectHandle, Stream stream, string stStreamName)
         {
            IProjectConverter2 converter2 = converter as IProjectConverter2;
            if (converter2 == null)
               throw new NotSupportedException("The converter " + converter.GetType().Name + " does not import projects.");
            return converter2.Import(nProjectHandle, stream, stStreamName);
         }
      }
   }

   /// <summary>The object cannot be changed: it is read only (or not taken for modification).</summary>
   [Serializable]
   public class ObjectReadOnlyException : Exception
   {
      public ObjectReadOnlyException(int nProjectHandle, Guid objectGuid, string stFullName)
         : base("The object " + stFullName + " is read only.")
      {
         ProjectHandle = nProjectHandle;
         ObjectGuid = objectGuid;
      }

      public int ProjectHandle { get; }
      public Guid ObjectGuid { get; }
   }

   /// <summary>The object could not be stored.</summary>
   [Serializable]
   public class ObjectSaveException : Exception
   {
      public ObjectSaveException(int nProjectHandle, Guid objectGuid, string stReason, string stFullName)
         : base("The object " + stFullName + " could not be saved: " + stReason)
      {
         ProjectHandle = nProjectHandle;
         ObjectGuid = objectGuid;
      }

      public int ProjectHandle { get; }
      public Guid ObjectGuid { get; }
   }

   /// <summary>The name is taken by another object (whose guid it names) below the same parent.</summary>
   [Serializable]
   public class ObjectNameNotUniqueException2 : ObjectNameNotUniqueException
   {
      public ObjectNameNotUniqueException2(int nProjectHandle, Guid objectGuid, Guid conflictingObjectGuid, string stName)
         : base(nProjectHandle, objectGuid, stName)
      {
         ConflictingObjectGuid = conflictingObjectGuid;
      }

      public Guid ConflictingObjectGuid { get; }
   }

   /// <summary>The parent does not take an object of that kind.</summary>
   [Serializable]
   public class AddObjectConstraintException : Exception
   {
      public AddObjectConstraintException(int nProjectHandle, string stName, Guid parentObjectGuid, string stParentFullName)
         : base("The object " + stName + " cannot be added below " + stParentFullName + ".")
      {
         ParentObjectGuid = parentObjectGuid;
      }

      public Guid ParentObjectGuid { get; }
   }

   /// <summary>The object cannot be removed: its parent needs it.</summary>
   [Serializable]
   public class DeleteObjectConstraintException : Exception
   {
      public DeleteObjectConstraintException(int nProjectHandle, Guid objectGuid, string stName, string stParentFullName)
         : base("The object " + stName + " cannot be removed from " + stParentFullName + ".")
      {
         ObjectGuid = objectGuid;
      }

      public Guid ObjectGuid { get; }
   }

   /// <summary>The object cannot be moved from its old parent to the new one.</summary>
   [Serializable]
   public class MoveObjectConstraintException : Exception
   {
      public MoveObjectConstraintException(int nProjectHandle, Guid objectGuid, Guid oldParentObjectGuid, Guid newParentObjectGuid, string stFullName, string stOldParentFullName, string stNewParentFullName)
         : base("The object " + stFullName + " cannot be moved from " + stOldParentFullName + " to " + stNewParentFullName + ".")
      {
         ObjectGuid = objectGuid;
      }

      public Guid ObjectGuid { get; }
   }

   /// <summary>The object would be moved below one of its own children.</summary>
   [Serializable]
   public class ChildObjectIsAncestorException : Exception
   {
      public ChildObjectIsAncestorException(int nProjectHandle, Guid objectGuid, string stFullName)
         : base("The object " + stFullName + " cannot be moved below itself.")
      {
         ObjectGuid = objectGuid;
      }

      public Guid ObjectGuid { get; }
   }

   [ReleasedInterface]
   public interface IObjectNameConflictChecker2 : IObjectNameConflictChecker
   {
      bool CheckNameConflict(int nProjectHandle, Guid parentObjectGuid, Guid namespaceGuid, IObject obj, string stName, out string stErrorMessage, out Guid conflictingObjectGuid);
   }

   /// <summary>An access property that takes over the user groups of the project it is pasted into.</summary>
   [ReleasedInterface]
   public interface IObjectAccessProperty2 : IObjectAccessProperty
   {
      void MergeGroups(int nProjectHandle, Guid objectGuid);
   }

   public static class OmArchiveWriterMembers
   {
      extension(IArchiveWriter2 writer)
      {
         /// <summary>The stand-in's writers close nothing they did not open: the stream stays open either way.</summary>
         public void Initialize(Stream stream, System.Text.Encoding encoding, bool bLeaveOpen) => writer.Initialize(stream, encoding);

         /// <summary>The stand-in's writers write one version: the object is saved as it is, for every profile.</summary>
         public void Save(IArchivable obj, Profile profile, IArchiveReporter reporter) => writer.Save(obj);
      }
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

namespace PELTELOR.ElreVia.Core.Components
{
   /// <summary>A binary formatter that reads back only the types of the host's profiles (a stored profile is no way
   /// to create other objects).</summary>
   public abstract class SecureBinaryFormatterBase
   {
      private sealed class AllowedTypesBinder : System.Runtime.Serialization.SerializationBinder
      {
         private readonly SecureBinaryFormatterBase _formatter;

         public AllowedTypesBinder(SecureBinaryFormatterBase formatter)
         {
            _formatter = formatter;
         }

         public override Type BindToType(string assemblyName, string typeName)
         {
            Type type = Type.GetType(typeName + ", " + assemblyName, false) ?? typeof(Profile).Assembly.GetType(typeName, false);
            if (type == null || !_formatter.IsAllowed(type))
               throw new System.Runtime.Serialization.SerializationException("The type " + typeName + " may not be read here.");
            return type;
         }
      }

      protected abstract bool IsAllowed(Type type);

      public object Deserialize(Stream stream)
      {
         var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = new AllowedTypesBinder(this) };
         return formatter.Deserialize(stream);
      }
   }

   /// <summary>Reads back a profile written with a binary formatter.</summary>
   public class BinaryProfileFormatter : SecureBinaryFormatterBase
   {
      protected override bool IsAllowed(Type type)
      {
         return type.Assembly == typeof(Profile).Assembly || type.Assembly == typeof(object).Assembly;
      }
   }
}
