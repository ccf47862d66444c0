// Test helper: the project model a caller hands to the navigator (INavigatorControl5.ProjectModelProvider):
// the objects of a project of the object manager stand-in, each node also standing for its structured-view node.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _3S.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace NavigatorControl.Tests
{
   /// <summary>
   /// Ignores the control and the structured view GUID and builds a new model from the project on
   /// each call.
   /// </summary>
   public class TestProjectModelProvider : IProjectModelProvider
   {
      public IProjectModel CreateProjectModel(INavigatorControl control, int projectHandle, Guid structuredViewGuid) => new TestProjectModel(projectHandle);
   }

   /// <summary>
   /// Takes a snapshot of the project's objects when built; its node events drop handlers, so later
   /// changes in the object manager are not reflected.
   /// </summary>
   public class TestProjectModel : IProjectModel
   {
      /// <summary>
      /// A flat list; the hierarchy is derived on demand from each stub's ParentObjectGuid.
      /// </summary>
      private readonly List<TestNode> _nodes = new List<TestNode>();

      public TestProjectModel(int nProjectHandle)
      {
         IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         foreach (Guid objectGuid in objectManager.GetAllObjects(nProjectHandle))
            _nodes.Add(new TestNode(this, objectManager.GetMetaObjectStub(nProjectHandle, objectGuid)));
      }

      /// <summary>
      /// Linear search; gives null when no node has the GUID.
      /// </summary>
      internal TestNode Find(Guid objectGuid) => _nodes.FirstOrDefault(n => n.ObjectGuid == objectGuid);
      /// <summary>
      /// Top-level objects are those whose parent is Guid.Empty, as the test projects write them.
      /// </summary>
      internal IEnumerable<TestNode> ChildrenOf(Guid objectGuid) => _nodes.Where(n => n.Stub.ParentObjectGuid == objectGuid);

      public IProjectModelNode GetNode(Guid objectGuid) => Find(objectGuid);
      /// <summary>
      /// Only the top-level nodes; deeper nodes are reached through GetChildNodes.
      /// </summary>
      public IEnumerable<IProjectModelNode> GetNodes() => ChildrenOf(Guid.Empty);
      public void CopyToStream(IProjectModelNode[] nodes, Stream stream, bool drag, bool recursive) => throw new NotSupportedException();
      public void PasteFromStream(IProjectModelNode destinationNode, Stream stream, bool drop, out bool objectsWereSkipped) => throw new NotSupportedException();
      public void Remove(IProjectModelNode[] nodes) => throw new NotSupportedException();
      public void Dispose() { }
      public event EventHandler<ProjectModelNodeEventArgs> NodeAdded { add { } remove { } }
      public event EventHandler<ProjectModelNodeEventArgs> NodeRemoved { add { } remove { } }
      public event EventHandler<ProjectModelNodeEventArgs> NodeLoaded { add { } remove { } }
      public event EventHandler<ProjectModelNodeEventArgs> NodeModified { add { } remove { } }
      public event EventHandler<ProjectModelNodeEventArgs> NodeMoved { add { } remove { } }
      public event EventHandler<ProjectModelNodeEventArgs> NodeRenamed { add { } remove { } }
   }

   /// <summary>
   /// Each node also serves as its own structured-view node, so SVNode returns this and both parent
   /// and child members use the same model lookups.
   /// </summary>
   public class TestNode : IProjectModelNode, ISVNode
   {
      private readonly TestProjectModel _model;

      public TestNode(TestProjectModel model, IMetaObjectStub stub) { _model = model; Stub = stub; }
      public void AddObject(Guid objectGuid, IObject obj, string stName, int nIndex) => throw new NotSupportedException();

      internal IMetaObjectStub Stub { get; }
      public ISVNode SVNode => this;
      public int ProjectHandle => Stub.ProjectHandle;
      public Guid ObjectGuid => Stub.ObjectGuid;
      public string Name => Stub.Name;
      public Type ObjectType => Stub.ObjectType;
      /// <summary>
      /// Null when no node has the parent GUID, as for top-level objects whose parent is
      /// Guid.Empty.
      /// </summary>
      public IProjectModelNode ParentNode => _model.Find(Stub.ParentObjectGuid);
      public IEnumerable<IProjectModelNode> GetChildNodes() => _model.ChildrenOf(ObjectGuid);
      public ISVNode Parent => _model.Find(Stub.ParentObjectGuid);
      /// <summary>
      /// Recomputed on each access; ChildCount builds this array just to count it.
      /// </summary>
      public ISVNode[] Children => _model.ChildrenOf(ObjectGuid).ToArray();
      public int ChildCount => Children.Length;
      public bool OrderedSubObjects => false;
      /// <summary>
      /// No node reports being a folder, including objects created with the folder type GUID.
      /// </summary>
      public bool IsFolder => false;
      public IMetaObjectStub GetMetaObjectStub() => Stub;
      /// <summary>
      /// Fetches the object from the object manager on each call; nothing is kept on the node.
      /// </summary>
      public IMetaObject GetObjectToRead() => ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetObjectToRead(ProjectHandle, ObjectGuid);
      public PELTELOR.ElreVia.Core.StructuredView.IStructuredView StructuredView => null;
      public void Rename(string name) => throw new NotSupportedException();
   }
}
