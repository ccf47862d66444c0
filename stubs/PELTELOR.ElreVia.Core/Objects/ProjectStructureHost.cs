// Stand-in for the IDE platform's project structure (the host's object storage is not rebuilt): the objects of
// an open project of the object manager stand-in as a tree of nodes, each node the object of that guid. The
// exchange plug-ins (370, 507) walk it and add objects through it; so are its structured views. Copy and paste
// through streams are not hosted.
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>The top of a project's tree.</summary>
   public sealed partial class HostProjectStructure : IProjectStructure
   {
      private readonly ObjectManager _objectManager;

      internal HostProjectStructure(ObjectManager objectManager, int nProjectHandle)
      {
         _objectManager = objectManager;
         ProjectHandle = nProjectHandle;
      }

      public int ProjectHandle { get; }

      public event PSChangedEventHandler Changed { add { } remove { } }

      public IPSNode[] GetNodes() => HostPSNode.Children(_objectManager, ProjectHandle, Guid.Empty);

      public IPSNode[] GetAllNodes() => _objectManager.GetAllObjects(ProjectHandle).Select(g => new HostPSNode(_objectManager, ProjectHandle, g)).ToArray<IPSNode>();

      public IPSNode FindNode(Guid objectGuid, bool bRecursive)
      {
         if (!_objectManager.ExistsObject(ProjectHandle, objectGuid))
            return null;
         if (!bRecursive && _objectManager.GetMetaObjectStub(ProjectHandle, objectGuid).ParentObjectGuid != Guid.Empty)
            return null;
         return new HostPSNode(_objectManager, ProjectHandle, objectGuid);
      }

      public IPSNode AddNode(Guid objectGuid, IObject obj, string stName)
      {
         return new HostPSNode(_objectManager, ProjectHandle, _objectManager.AddObject(ProjectHandle, Guid.Empty, objectGuid, obj, stName, -1));
      }

      public void RemoveNodes(IPSNode[] nodes)
      {
         foreach (IPSNode node in nodes)
            _objectManager.RemoveObject(ProjectHandle, node.ObjectGuid);
      }

      public void CopyToStream(IPSNode[] nodes, Stream stream, bool bRecursive) => throw new NotSupportedException("The project structure stand-in does not copy objects to streams.");

      public void PasteFromStream(Stream stream, Guid archiveReaderGuid, object progressCallback, object userData, EventHandler objectSkipped) => throw new NotSupportedException("The project structure stand-in does not paste objects from streams.");
   }

   /// <summary>A node of a project's tree: the object of the guid, with the objects below it as its nodes.</summary>
   public sealed partial class HostPSNode : IPSNode
   {
      private readonly ObjectManager _objectManager;

      internal HostPSNode(ObjectManager objectManager, int nProjectHandle, Guid objectGuid)
      {
         _objectManager = objectManager;
         ProjectHandle = nProjectHandle;
         ObjectGuid = objectGuid;
      }

      internal static IPSNode[] Children(ObjectManager objectManager, int nProjectHandle, Guid parentObjectGuid)
      {
         return objectManager.GetSubObjectGuids(nProjectHandle, parentObjectGuid).Select(g => new HostPSNode(objectManager, nProjectHandle, g)).ToArray<IPSNode>();
      }

      public int ProjectHandle { get; }

      public Guid ObjectGuid { get; }

      public Type ObjectType => _objectManager.GetMetaObjectStub(ProjectHandle, ObjectGuid).ObjectType;

      public bool IsFolder => typeof(IFolderObject).IsAssignableFrom(ObjectType);

      public IPSNode ParentNode
      {
         get
         {
            Guid parentObjectGuid = _objectManager.GetMetaObjectStub(ProjectHandle, ObjectGuid).ParentObjectGuid;
            return parentObjectGuid == Guid.Empty ? null : new HostPSNode(_objectManager, ProjectHandle, parentObjectGuid);
         }
      }

      public IPSNode[] GetNodes() => Children(_objectManager, ProjectHandle, ObjectGuid);

      public IPSNode AddNode(Guid objectGuid, IObject obj, string stName, int nIndex)
      {
         return new HostPSNode(_objectManager, ProjectHandle, _objectManager.AddObject(ProjectHandle, ObjectGuid, objectGuid, obj, stName, nIndex));
      }

      public string GetName(bool bWithExtension) => _objectManager.GetMetaObjectStub(ProjectHandle, ObjectGuid).Name;

      public IObject GetObject(bool bLoad) => _objectManager.GetObjectToRead(ProjectHandle, ObjectGuid).Object;

      public void Rename(string stNewName) => _objectManager.RenameObject(ProjectHandle, ObjectGuid, stNewName);
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>
   /// A structured view of a project: the stand-in keeps one tree of objects, which each view shows (its folders are
   /// the folder objects in the tree). Copy and paste through streams are not hosted.
   /// </summary>
   public sealed partial class HostStructuredView : IStructuredView
   {
      private readonly ObjectManager _objectManager;
      private readonly int _nProjectHandle;

      internal HostStructuredView(ObjectManager objectManager, int nProjectHandle, Guid structuredViewGuid)
      {
         _objectManager = objectManager;
         _nProjectHandle = nProjectHandle;
         StructuredViewGuid = structuredViewGuid;
      }

      public int ProjectHandle => _nProjectHandle;

      public ISVNode[] Children => HostSVNode.ChildrenOf(_objectManager, _nProjectHandle, Guid.Empty, StructuredViewGuid);

      public ISVNode GetNode(Guid objectGuid) => _objectManager.ExistsObject(_nProjectHandle, objectGuid) ? _objectManager.GetHostSVNode(_nProjectHandle, objectGuid, StructuredViewGuid) : null;

      public void AddObject(Guid objectGuid, IObject obj, string stName) => _objectManager.AddObject(_nProjectHandle, Guid.Empty, objectGuid, obj, stName, -1);

      public void CopyToStream(ISVNode[] nodes, Stream stream, bool bRecursive) => throw new NotSupportedException("The structured view stand-in does not copy objects to streams.");

      public void PasteFromStream(ISVNode destination, Stream stream, object progressCallback, object userData) => throw new NotSupportedException("The structured view stand-in does not paste objects from streams.");

      public event EventHandler<SVNodeEventArgs> NodeAdded { add { } remove { } }
      public event EventHandler<SVNodeEventArgs> NodeRemoved { add { } remove { } }
      public event EventHandler<SVNodeEventArgs> NodeLoaded { add { } remove { } }
      public event EventHandler<SVNodeModifiedEventArgs> NodeModified { add { } remove { } }
      public event EventHandler<SVNodeMovedEventArgs> NodeMoved { add { } remove { } }
      public event EventHandler<SVNodeRenamedEventArgs> NodeRenamed { add { } remove { } }
   }

   /// <summary>A node of a structured view: the object of the guid, with the objects below it as its children.</summary>
   public sealed class HostSVNode : ISVNode
   {
      private readonly ObjectManager _objectManager;

      private readonly Guid _structuredViewGuid;

      internal HostSVNode(ObjectManager objectManager, int nProjectHandle, Guid objectGuid, Guid structuredViewGuid = default(Guid))
      {
         _objectManager = objectManager;
         ProjectHandle = nProjectHandle;
         ObjectGuid = objectGuid;
         _structuredViewGuid = structuredViewGuid;
      }

      internal static ISVNode[] ChildrenOf(ObjectManager objectManager, int nProjectHandle, Guid parentObjectGuid, Guid structuredViewGuid = default(Guid))
      {
         return objectManager.GetSubObjectGuids(nProjectHandle, parentObjectGuid).Select(g => objectManager.GetHostSVNode(nProjectHandle, g, structuredViewGuid)).ToArray<ISVNode>();
      }

      public int ProjectHandle { get; }

      public Guid ObjectGuid { get; }

      public IMetaObjectStub GetMetaObjectStub() => _objectManager.GetMetaObjectStub(ProjectHandle, ObjectGuid);

      public IMetaObject GetObjectToRead() => _objectManager.GetObjectToRead(ProjectHandle, ObjectGuid);

      public string Name => GetMetaObjectStub().Name;

      public Type ObjectType => GetMetaObjectStub().ObjectType;

      public bool IsFolder => typeof(IFolderObject).IsAssignableFrom(ObjectType);

      public bool OrderedSubObjects => false;

      public ISVNode Parent
      {
         get
         {
            Guid parentObjectGuid = GetMetaObjectStub().ParentObjectGuid;
            return parentObjectGuid == Guid.Empty ? null : _objectManager.GetHostSVNode(ProjectHandle, parentObjectGuid, _structuredViewGuid);
         }
      }

      public ISVNode[] Children => ChildrenOf(_objectManager, ProjectHandle, ObjectGuid, _structuredViewGuid);

      public int ChildCount => Children.Length;

      public PELTELOR.ElreVia.Core.StructuredView.IStructuredView StructuredView => _objectManager.GetHostStructuredView(ProjectHandle, _structuredViewGuid);

      public void AddObject(Guid objectGuid, IObject obj, string stName, int nIndex) => _objectManager.AddObject(ProjectHandle, ObjectGuid, objectGuid, obj, stName, nIndex);

      public void Rename(string stNewName) => _objectManager.RenameObject(ProjectHandle, ObjectGuid, stNewName);
   }
}
