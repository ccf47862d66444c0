/*
 * Backs a tree-table editor of hierarchical properties. The constructor picks the column set from
 * the editor mode and then fills the tree from the given properties. Editor nodes sit as roots
 * under Sentinel, with their children below them, and are located by Id through FindNodeById,
 * which AddNode, InsertNodeBelow and RefreshTTVNode depend on. Nodes report edits back through the
 * Raise methods, which turn them into the NodeModified, NodeAdded, NodeRemoved and NodeAddedBelow
 * events. Real column indexes become logical columns through a calculator built from the same
 * mode, so CreateColumns and that calculator must agree on column order.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualObject;
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
  public class HierachicalPropertiesEditorModel : AbstractTreeTableModel
  {
    /// <summary>
    /// Object being edited. It may be null or invalid, in which case BaseEditorAvailable returns
    /// false, ProjectHandle returns -1 and ObjectGuid returns Guid.Empty.
    /// </summary>
    private readonly ObjectEntry _baseEditorObject;
    private readonly IHierarchicalPropertiesEditorHost _editorHost;
    private readonly HierarchicalPropertiesEditorMode _editorMode;
    /// <summary>
    /// Built from the same mode as the columns, so its index mapping matches the columns that
    /// CreateColumns adds.
    /// </summary>
    private readonly HierarchicalPropertiesColumnCalculator _columnCalculator;

    public event EventHandler<NodeModifiedEventArgs> NodeModified;
    public event EventHandler<NodeAddedEventArgs> NodeAdded;
    public event EventHandler<NodeRemovedEventArgs> NodeRemoved;
    public event EventHandler<NodeAddedBelowEventArgs> NodeAddedBelow;

    public HierachicalPropertiesEditorModel(IHierarchicalProperties hierarchicalProperties,
                                            ObjectEntry objectEntry, 
                                            IHierarchicalPropertiesEditorHost editorHost,
                                            HierarchicalPropertiesEditorMode editorMode,
                                            ErrorProvider errorProvider)
    {
      this._baseEditorObject = objectEntry;
      this._editorHost = editorHost;
      this._editorMode = editorMode;
      this._columnCalculator = new HierarchicalPropertiesColumnCalculator(editorMode);

      CreateColumns(errorProvider);
      
      // Hands this model and its UnderlyingModel to the utilities, which build the editor nodes
      // from the properties.
      Refill(hierarchicalProperties);
    }

    public ObjectEntry BaseEditorObject
    {
      get { return _baseEditorObject; }
    }

    public HierarchicalPropertiesEditorMode EditorMode
    {
      get { return _editorMode; }
    }

    internal HierarchicalPropertiesColumnCalculator ColumnCalculator
    {
      get { return _columnCalculator; }
    }

    /// <summary>
    /// Creates the editor columns based on the HierarchicalPropertiesEditorMode.
    /// </summary>
    /// <param name="errorProvider"></param>
    private void CreateColumns(ErrorProvider errorProvider)
    {
      // Columns are added in a fixed order that HierarchicalPropertiesColumnCalculator mirrors,
      // giving seven columns in either mode. For example, Full mode gives Property, Value,
      // VariableType, TextID, DescriptionID, EditorType and Variable. Each column gets its own
      // renderer and editor, and all of them share one ErrorProvider.
      UnderlyingModel.AddColumn(Strings.HierarchicalPropertiesColumn_Property, HorizontalAlignment.Left, new GenericRenderer(this), new GenericEditor(BaseEditorObject, this._editorHost, this, new ErrorProviderPositionConfiguration(errorProvider, ErrorIconAlignment.MiddleRight, 0)), true);
      UnderlyingModel.AddColumn(Strings.HierarchicalPropertiesColumn_Value, HorizontalAlignment.Left, new GenericRenderer(this), new GenericEditor(BaseEditorObject, this._editorHost, this, new ErrorProviderPositionConfiguration(errorProvider, ErrorIconAlignment.MiddleRight, 0)), true);
      // The PropertyType column exists only outside Full mode, where it becomes real index 2.
      if (EditorMode != HierarchicalPropertiesEditorMode.Full)
      {
        UnderlyingModel.AddColumn(Strings.HierarchicalPropertiesColumn_PropertyType, HorizontalAlignment.Left, new GenericRenderer(this), new GenericEditor(BaseEditorObject, this._editorHost, this, new ErrorProviderPositionConfiguration(errorProvider, ErrorIconAlignment.MiddleRight, 0)), true);
      }
      // This column and the Variable column offset their error icon by -20 rather than 0.
      UnderlyingModel.AddColumn(Strings.HierarchicalPropertiesColumn_VariableType, HorizontalAlignment.Left, new GenericRenderer(this), new GenericEditor(BaseEditorObject, this._editorHost, this, new ErrorProviderPositionConfiguration(errorProvider, ErrorIconAlignment.MiddleRight, -20)), true);
      // TextID exists only in Full mode, so real index 3 is TextID in Full mode and VariableType
      // in any other mode.
      if (EditorMode == HierarchicalPropertiesEditorMode.Full)
      {
        UnderlyingModel.AddColumn(Strings.HierarchicalPropertiesColumn_TextID, HorizontalAlignment.Left, new GenericRenderer(this), new GenericEditor(BaseEditorObject, this._editorHost, this, new ErrorProviderPositionConfiguration(errorProvider, ErrorIconAlignment.MiddleRight, 0)), true);
      }
      UnderlyingModel.AddColumn(Strings.HierarchicalPropertiesColumn_DescriptionID, HorizontalAlignment.Left, new GenericRenderer(this), new GenericEditor(BaseEditorObject, this._editorHost, this, new ErrorProviderPositionConfiguration(errorProvider, ErrorIconAlignment.MiddleRight, 0)), true);
      UnderlyingModel.AddColumn(Strings.HierarchicalPropertiesColumn_EditorType, HorizontalAlignment.Left, new GenericRenderer(this), new GenericEditor(BaseEditorObject, this._editorHost, this, new ErrorProviderPositionConfiguration(errorProvider, ErrorIconAlignment.MiddleRight, 0)), true);
      // The last real column (index 6) is Variable in Full mode and CallMethod in every other
      // mode.
      if (EditorMode == HierarchicalPropertiesEditorMode.Full)
      {
        UnderlyingModel.AddColumn(Strings.HierarchicalPropertiesColumn_Variable, HorizontalAlignment.Left, new GenericRenderer(this), new GenericEditor(BaseEditorObject, this._editorHost, this, new ErrorProviderPositionConfiguration(errorProvider, ErrorIconAlignment.MiddleRight, -20)), true);
      }
      else
      {
        UnderlyingModel.AddColumn(Strings.HierarchicalPropertiesColumn_CallMethod, HorizontalAlignment.Left, new GenericRenderer(this), new GenericEditor(BaseEditorObject, this._editorHost, this, new ErrorProviderPositionConfiguration(errorProvider, ErrorIconAlignment.MiddleRight, 0)), true);
      }
    }

    internal bool ReadOnly { get; set; }

    public bool BaseEditorAvailable
    {
      get 
      { 
        if (BaseEditorObject == null || BaseEditorObject.Invalid)
        {
          return false;
        }
        return true;
      }
    }

    public int ProjectHandle
    {
      get 
      {
        if (BaseEditorObject == null || BaseEditorObject.Invalid)
        {
          return -1;
        }
        return BaseEditorObject.ProjectHandle;
      }
    }

    public Guid ObjectGuid
    {
      get 
      {
        if (BaseEditorObject == null || BaseEditorObject.Invalid)
        {
          return Guid.Empty;
        }
        return BaseEditorObject.ObjectGuid; 
      }
    }

    /// <summary>
    /// Delegates to the calculator; for example, in Full mode real index 2 maps to logical value 3.
    /// </summary>
    internal EditorColumns GetLogicalColumn(int nColumnIndex)
    {
      return ColumnCalculator.GetLogicalColumn(nColumnIndex);
    }

    internal void RaiseNodeAdded(NodeType nodeType, long selectedNodeId)
    { 
      NodeAdded?.Invoke(this, new NodeAddedEventArgs(nodeType, selectedNodeId));
    }

    internal void RaiseValueChanged(HierarchicalEditorNodeBase node, IHierarchicalPropertiesDataEntry oldDataEntry)
    {
      // A root node has no Parent, so its index is looked up in Sentinel and the event carries a
      // null parent.
      var eventArgs = new TreeTableModelEventArgs(node.Parent, node.Parent == null ? Sentinel.GetIndex(node) : node.Parent.GetIndex(node), node);
      NodeModifiedEventArgs modifiedTreeTableArgs = new NodeModifiedEventArgs(eventArgs, node, oldDataEntry);
      // NodeModified carries the entry as it was before the edit, and its handlers run before the
      // generic RaiseChanged notification.
      NodeModified?.Invoke(this, modifiedTreeTableArgs);
      RaiseChanged(eventArgs);
    }

    internal void RaiseNodeRemoved(HierarchicalEditorNodeBase node)
    {
      NodeRemoved?.Invoke(this, new NodeRemovedEventArgs(node));
    }

    internal void RaiseNodeAddedBelow(NodeType nodeType, long selectedId)
    { 
      NodeAddedBelow?.Invoke(this, new NodeAddedBelowEventArgs(nodeType, selectedId));
    }

    internal void RefreshTTVNode(IHierarchicalPropertiesNodeBase updatedNode)
    {
      Debug.Assert(updatedNode != null);
      // Looks the node up by Id and lets it copy the new data; the Debug.Assert checks run only in
      // debug builds.
      HierarchicalEditorNodeBase node = FindNodeById(updatedNode.Id);

      Debug.Assert(node != null);

      node.Update(updatedNode);
    }

    /// <summary>
    /// Searches one root at a time: first the root's own Id, then its subtree via FindChildById.
    /// Returns the first match, or null when no node has the id.
    /// </summary>
    internal HierarchicalEditorNodeBase FindNodeById(long lsearchId)
    {
      for (int i = 0; i < Sentinel.ChildCount; i++)
      {
        HierarchicalEditorNodeBase baseNode = Sentinel.GetChild(i) as HierarchicalEditorNodeBase;
        if (baseNode.Id == lsearchId)
        {
          return baseNode;
        }
        HierarchicalEditorNodeBase node = baseNode.FindChildById(lsearchId);
        if (node != null)
        {
          return node;
        }
      }
      return null;
    }

    private void Refill(IHierarchicalProperties hierarchicalProperties)
    {
      HierarchicalPropertiesEditorModelUtilitites.FillModelWithHierarchicalProperties(this, UnderlyingModel, hierarchicalProperties);
    }

    public void AddNode(IHierarchicalPropertiesNodeBase insertedNode, long lInsertId = -1L)
    {
      HierarchicalEditorNodeBase node = HierarchicalPropertiesEditorModelUtilitites.CreateHierarchicalEditorNode(this, insertedNode);
      
      if (node == null)
      {
        return;
      }

      // Description nodes always go to the top of the root list, whatever lInsertId is.
      if (insertedNode is IHierarchicalDescriptionNode)
      {
        UnderlyingModel.InsertRootNode(0, node);
        return;
      }

      // The default -1 means the node is appended after the last root.
      if (lInsertId == -1L)
      {
        UnderlyingModel.AddRootNode(node);
        return;
      }

      // The new node becomes a sibling of the node with lInsertId. It is appended at the end of
      // that node's parent's children, not placed next to it.
      HierarchicalEditorNodeBase parentNode = FindNodeById(lInsertId)?.Parent as HierarchicalEditorNodeBase;
      // Either no node has that id or its parent is not an editor node (a root's Parent is null),
      // so the node is appended as a root.
      if (parentNode == null)
      {
        UnderlyingModel.AddRootNode(node);
        return;
      }

      parentNode.AddChild(node);
    }

    internal void InsertNode(IHierarchicalPropertiesNodeBase insertedNode, int iInsertIndex)
    {
      // A negative index falls back to AddNode without an insert id, which appends the node as a
      // root or puts a description node first.
      if (iInsertIndex < 0)
      {
        AddNode(insertedNode);
        return;
      }
      
      HierarchicalEditorNodeBase node = HierarchicalPropertiesEditorModelUtilitites.CreateHierarchicalEditorNode(this, insertedNode);
      if (node != null)
      {
        // Non-negative indexes are positions among the roots; description nodes get no special
        // placement here.
        UnderlyingModel.InsertRootNode(iInsertIndex, node);
      }
    }

    public void InsertNodeBelow(IHierarchicalPropertiesNodeBase insertedNode, long lParentId, int iInsertIndex = -1)
    {
      HierarchicalEditorNodeBase node = HierarchicalPropertiesEditorModelUtilitites.CreateHierarchicalEditorNode(this, insertedNode);
      if (node == null)
      {
        return;
      }

      // A negative parent id sends the node to root level through AddNode or InsertNode, which
      // build their own editor node from insertedNode.
      if (lParentId < 0)
      {
        if (iInsertIndex == -1)
        {
          AddNode(insertedNode);
        }
        else
        {
          InsertNode(insertedNode, iInsertIndex);
        }
      }

      // The parent must be a CategoryRootNode. If the id is not found or belongs to another node
      // type, node2 is null and nothing is added.
      CategoryRootNode node2 = FindNodeById(lParentId) as CategoryRootNode;
      // -1 appends after the category's last child; any other index inserts at that position.
      if (iInsertIndex == -1)
      {
        node2?.AddChild(node);
      }
      else
      {
        node2?.InsertChild(iInsertIndex, node);
      }
    }

    /// <summary>
    /// Scans the roots and removes from UnderlyingModel any root whose Id matches. The scan stops
    /// as soon as a root's RemoveChild reports that it removed a descendant with that id.
    /// </summary>
    internal void Remove(long lId)
    {
      for (int i = 0; i < Sentinel.ChildCount; i++)
      {
        HierarchicalEditorNodeBase node = Sentinel.GetChild(i) as HierarchicalEditorNodeBase;
        if (node.Id == lId)
        {
          UnderlyingModel.RemoveRootNode(node);
        }
        if (node.RemoveChild(lId))
        {
          return;
        }
      }
    }
  }
}
