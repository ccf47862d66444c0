// Stand-in for the IDE platform host (not rebuilt), the parts the bookmarks plug-in (280/356) uses: the
// project manager's primary project switch events, the project and object removal event data, the
// two-argument editor opening, the type guid of an object, and of the tree-table control library the
// node index, node counts, root node insertion and the selected node collection. Called members only.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
   public partial interface IProjectManager
   {
      /// <summary>Raised before the primary project is switched, while the old one is still primary.</summary>
      event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched;

      /// <summary>Raised once the primary project has switched.</summary>
      event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched;
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   public partial class ProjectClosingEventArgs
   {
      public ProjectClosingEventArgs()
      {
      }

      public ProjectClosingEventArgs(int nProjectHandle)
      {
         ProjectHandle = nProjectHandle;
      }

      public int ProjectHandle { get; private set; }
   }

   public partial class ObjectRemovedEventArgs
   {
      public ObjectRemovedEventArgs()
      {
      }

      public ObjectRemovedEventArgs(IMetaObject metaObject)
      {
         MetaObject = metaObject;
      }

      /// <summary>The removed object.</summary>
      public IMetaObject MetaObject { get; private set; }
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   public static class BookmarksHostExtensions
   {
      extension(TypeGuidAttribute)
      {
         /// <summary>The type guid attribute of the object's class, or null where it has none.</summary>
         public static TypeGuidAttribute FromObject(object obj) => (TypeGuidAttribute)Attribute.GetCustomAttribute(obj.GetType(), typeof(TypeGuidAttribute));
      }

      extension(IFrame frame)
      {
         /// <summary>Opens the object in the editor of the given factory, without instance data.</summary>
         public IEditorView OpenEditorView(IMetaObjectStub metaObject, Guid factoryGuid) => frame.OpenEditorView(metaObject, factoryGuid, null);
      }
   }
}

namespace PELTELOR.ElreVia.Controls.Collections
{
   /// <summary>The selected nodes of a tree-table view, as the view hands them to a drag.</summary>
   public class SelectedTreeTableViewNodeCollection : TreeTableViewNodeCollection
   {
      public SelectedTreeTableViewNodeCollection(IList<TreeTableViewNode> nodes) : base(nodes)
      {
      }
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   public partial class DefaultTreeTableModel
   {
      public void InsertRootNode(int nIndex, ITreeTableNode node)
      {
         Sentinel.Children.Insert(nIndex, node);
         _owner.RaiseStructureChanged(new TreeTableModelEventArgs(null, nIndex, node));
      }

      public void RemoveRootNode(int nIndex)
      {
         ITreeTableNode node = Sentinel.Children[nIndex];
         Sentinel.Children.RemoveAt(nIndex);
         _owner.RaiseStructureChanged(new TreeTableModelEventArgs(null, nIndex, node));
      }
   }

   public partial class TreeTableViewNode
   {
      /// <summary>The node's index among its siblings.</summary>
      public int Index
      {
         get { return ModelNode.Parent != null ? ModelNode.Parent.GetIndex(ModelNode) : _view.Nodes.IndexOf(this); }
      }

      /// <summary>The next row shown below this node, or null for the last one.</summary>
      public TreeTableViewNode NextVisibleNode
      {
         get { return NextNode; }
      }
   }

   public partial class TreeTableView
   {
      /// <summary>The number of root nodes, or of all nodes with bIncludeSubTrees.</summary>
      public int GetNodeCount(bool bIncludeSubTrees)
      {
         return bIncludeSubTrees ? AllNodes().Count : _nodes.Count;
      }
   }
}
