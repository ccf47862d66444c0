/*
 * Holds the type nodes that describe a visual element's properties and passes them to visitors.
 * The root nodes come from a signature via TypeTreeGenerator, or from hierarchical properties plus
 * standard nodes, ordered by a "SortFlag" attribute. AcceptFrame first tries a filtered view: it
 * finds "m_References", takes the single element of a dynamic array whose frame configuration
 * exists, and visits nodes in that configuration's entry order. If that fails it visits every root
 * node. MergeWithLanguageModel rebuilds the roots from a new signature, while Clone and
 * InsertOverlayTypeNode produce separate trees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElem
{
  [TypeGuid("{4DD6CDBA-BF78-411d-B7DF-AFDA8FF781D3}")]
  [StorageVersion("3.3.0.0")]
  public class TypeNodeTree : GenericObject2, ITypeNodeTree2
  {
		[DefaultSerialization("TypeTreeRootNodes")]
    [StorageVersion("3.3.0.0")]
    [DefaultDuplication(DuplicationMethod.Deep)]
		private TypeNode[] m_RootNodes;
    [DefaultSerialization("TypeTreeName")]
    [StorageVersion("3.3.0.0")]
    [DefaultDuplication(DuplicationMethod.Deep)]
    private string m_stType;

		public TypeNodeTree()
		{
		}

    public TypeNodeTree(ISignature sign)
    {
      TypeTreeGenerator gen = new TypeTreeGenerator(sign);
      m_RootNodes = gen.BuildTree();
      m_stType = sign.Name;
    }

    public TypeNodeTree(ISignature sign, ISignatureProvider signProvider, IElementIdProvider elementIdProvider)
    {
      TypeTreeGenerator gen = new TypeTreeGenerator(sign, signProvider, elementIdProvider);
      m_RootNodes = gen.BuildTree();
      m_stType = sign.Name;
    }
    
    public TypeNodeTree(IHierarchicalProperties hierarchicalProperties, string stTypeName, ITypeNodeTree tntStandardNodes, IElementIdProvider elementIdProvider)
    {
      TypeTreeGeneratorHierarchical gen = new TypeTreeGeneratorHierarchical(hierarchicalProperties, elementIdProvider);
      // Generated hierarchical nodes come first; the standard nodes are appended before sorting.
      List<TypeNode> allNodes = new List<TypeNode>(gen.BuildTree());
      if(tntStandardNodes != null)
      {
        foreach (var node in tntStandardNodes.TypeNodes)
        {
          allNodes.Add(node as TypeNode);
        }
      }
      m_RootNodes = SortTypeNodes(hierarchicalProperties, allNodes);
      m_stType = stTypeName;
    }

    private TypeNode[] SortTypeNodes(IHierarchicalProperties hierarchicalProperties, List<TypeNode> allNodes)
    {
      // Names of the configuration's standard entries, in configuration order, used as the sort
      // key.
      var hierarchicalNodes = hierarchicalProperties.StandardEntries.Select(d => d.DataEntry.Name).ToList();
      // IndexOf returns -1 for names not in the configuration, so those nodes sort first, and the
      // stable OrderBy keeps their relative order. Example: entries [A,B] and nodes [X,B,A] give
      // [X,A,B].
      allNodes = allNodes.OrderBy(n => hierarchicalNodes.IndexOf(n.Name)).ToList();

      // Numbering starts at 21, so in the example X, A and B get SortFlag 21, 22 and 23; nodes
      // without ITypeNodeAttributes4 get no flag and do not consume a number.
      int iSortFlag = 21;
      foreach (var node in allNodes)
      {
        var nodeExt = node.Attributes as ITypeNodeAttributes4;
        if(nodeExt != null)
        {
          nodeExt.AddAttribute("SortFlag", (iSortFlag++).ToString());
        }
      }

      return allNodes.ToArray();
    }

    public string Name
    {
      get { return m_stType; }
    }

		public ITypeNode[] TypeNodes
		{
			get {
        // Returns the stored array itself, so callers see the same node instances.
        ITypeNode[] retval = m_RootNodes;
        return retval; 
      }
		}
		
		public void Accept(ITypeNodeVisitor vis)
		{
			Debug.Assert(m_RootNodes != null);

      // Visits the roots in array order, which is the order fixed at construction or by
      // SortTypeNodes.
      foreach (TypeNode it in m_RootNodes)
      {
        it.Accept(vis);
      }
		}
        
    private bool BuildFilteredPropertyView(ITypeNodeTree tnt, ITypeNodeVisitor vis, int iProjectHandle, Guid guidOwningObject, out int iInputNodeOrder)
    {
      ITypeNode typeNode = Utilities.FindTypeNodeByName(tnt, "m_References");
      // Set before any return so the out value is 0 whenever no frame node is found.
      iInputNodeOrder = 0;
      if (typeNode == null)
      {
        return false;
      }
      
      foreach (ITypeNode node in typeNode)
      {
        // Only a dynamic array holding exactly one element qualifies; that element is the node
        // checked for a frame configuration.
        if (((node is IDynamicArrayNode) && (node.ChildCount == 1)))
        {
          IHierarchicalProperties frameConfiguration;
          var visuNode = node.GetChild(0);
          if (Utilities.CheckFrameInterfaceConfigurationExists(visuNode, iProjectHandle, guidOwningObject, out frameConfiguration))
          {
            // Returns on the first child that has a configuration, so any later candidates are
            // ignored.
            return AddAllNodes(frameConfiguration, tnt, visuNode, typeNode, vis, ref iInputNodeOrder);
          }
        }
      }
      return false;
    }
    
    private bool AddAllNodes(IHierarchicalProperties frameConfiguration, ITypeNodeTree tnt, ITypeNode visuNode, ITypeNode node, ITypeNodeVisitor vis, ref int iInputNodeOrder)
    {
      // The rank advances once per configuration entry, including the input handler entry that is
      // not visited, so ranks stay aligned with entry positions.
      int iRankOrder = 0;
      List<string> UsedVarNodesList = new List<string>();
      foreach (IHierarchicalPropertiesNodeBase hierarchicalNode in frameConfiguration.StandardEntries)
      {
        if (hierarchicalNode is IHierarchicalStandardPropertyNode)
        {
          AddStandardPropertyNode(hierarchicalNode, tnt, vis, iRankOrder, ref iInputNodeOrder);
        }
        else
        {
          AddVariablePropertyNodes(hierarchicalNode, visuNode, node, vis, iRankOrder, ref UsedVarNodesList);
        }
        iRankOrder++;
      }

      // Children of the frame element that no configuration entry claimed are visited after the
      // configured ones. Example: with 3 entries they get SortFlag 53, 54 and so on.
      foreach (ITypeNode varNode in visuNode)
      {
        if (!(UsedVarNodesList.Contains(varNode.Name)))
        {
          // The node is reattached to the parent of the "m_References" node so it appears
          // alongside the other properties.
          varNode.Parent = node.Parent;
          AcceptTypeNode(vis, varNode, iRankOrder + 50, true);
          iRankOrder++;
        }
      }
      // found framenode
      return true;
    }

    private void AddStandardPropertyNode(IHierarchicalPropertiesNodeBase hierarchicalNode, ITypeNodeTree tnt, ITypeNodeVisitor vis, int iRankOrder, ref int iInputNodeOrder)
    {
      //workaround not to open inputhandler property
      if (hierarchicalNode.DataEntry.Name == "m_pInputHandler")
      {
        // The entry is not visited; its SortFlag position (rank + 50) goes back to the caller
        // through iInputNodeOrder.
        iInputNodeOrder = iRankOrder + 50;
        return;
      }      

      var typeNode = Utilities.FindTypeNodeByName(tnt, hierarchicalNode.DataEntry.Name);
      if (typeNode != null)
      {
        // The offset of 50 keeps these ranks in the same numbering as the variable nodes and the
        // input handler order.
        AcceptTypeNode(vis, typeNode, iRankOrder + 50);
      }
    }

    private void AddVariablePropertyNodes(IHierarchicalPropertiesNodeBase hierarchicalNode, ITypeNode visuNode, ITypeNode rootNode, ITypeNodeVisitor vis, int iRankOrder, ref List<string> UsedVarNodesList)
    {
      foreach (ITypeNode varTypeNode in visuNode)
      {
        // The first child whose name matches is taken, and the method returns; its name is
        // recorded so AddAllNodes does not visit it again.
        if (hierarchicalNode.DataEntry.Name.Equals(varTypeNode.Name))
        {
          varTypeNode.Parent = rootNode.Parent;
          // The entry's editor type decides whether the node may be edited with a variable of
          // compatible type.
          AcceptTypeNode(vis, varTypeNode, iRankOrder + 50, false, hierarchicalNode.DataEntry.GenericValue.EditorType == EditorType.EmbeddedValue);
          UsedVarNodesList.Add(varTypeNode.Name);
          return;
        }
      }
    }

    private void AcceptTypeNode(ITypeNodeVisitor vis, ITypeNode typeNode, int iRankOrder, bool bAddCategoryIfMissing = false, bool bUseWithCompatibleTypeToVariableEditor = false)
    {
      var typeNodeExt = typeNode.Attributes as TypeNodeAttributes;
      // The existing flag is removed first so the node carries a single SortFlag, which replaces
      // any value SortTypeNodes set.
      if (typeNode.Attributes.HasAttribute("SortFlag"))
        typeNodeExt.RemoveAttribute("SortFlag");
      typeNodeExt.AddAttribute("SortFlag", iRankOrder.ToString());
      // The marker is added only to basic type nodes that do not already specify an EditorType.
      if (bUseWithCompatibleTypeToVariableEditor && !typeNode.Attributes.HasAttribute("EditorType") && typeNode is BasicTypeNode)
        typeNodeExt.AddAttribute("Editor_TypeMatchVariable");
      if (bAddCategoryIfMissing)
        Utilities.AddSimpleStandardCategoryIfMissing(typeNodeExt);
      typeNode.Accept(vis);
    }

    public void MergeWithLanguageModel(ISignature newRootSign)
    {
      if (newRootSign == null)
        return;

      // Nodes are regenerated from the new signature. Each new node that has an equivalent old
      // node, matched by name and type, merges that old node's data.
      TypeTreeGenerator treegen = new TypeTreeGenerator(newRootSign);
      TypeNode[] newNodes = treegen.BuildTree();
      foreach (TypeNode node in newNodes)
      {
        TypeNode oldNode = Utilities.FindEquivalentTypeNodeByNameAndType(m_RootNodes, node);
        if (oldNode != null)
          node.Merge(oldNode);
      }

      // Old nodes with no equivalent in the new signature are dropped here.
      m_RootNodes = newNodes;
    }

    public override object Clone()
    {
      TypeNodeTree clone = new TypeNodeTree();
      clone.m_stType = this.m_stType;
      clone.m_RootNodes = new TypeNode[this.m_RootNodes.Length];
      for (int n = 0; n < this.m_RootNodes.Length; n++)
      {
        // Each root is copied through CloneHelper, so the clone does not share root node instances
        // with this tree.
        clone.m_RootNodes[n] = CloneHelper.CloneTypeNode(this.m_RootNodes[n]);
      }
      // Called only after both fields are set on the clone.
      clone.AfterClone();

      return clone;
    }

    public ITypeNodeTree InsertOverlayTypeNode(List<ITypeNode> typeNodes)
    {
      if(typeNodes.Count == 0)
      {
        // With nothing to add, the same instance is returned rather than a copy.
        return this;
      }

      TypeNodeTree clone = new TypeNodeTree();
      clone.m_stType = this.m_stType;
      clone.m_RootNodes = new TypeNode[this.m_RootNodes.Length + typeNodes.Count];
      int i = 0;
      for (; i < this.m_RootNodes.Length; i++)
      {
        // Existing roots are copied by reference, so the new tree shares them with this one; only
        // the added overlay nodes are cloned.
        clone.m_RootNodes[i] = this.m_RootNodes[i];
      }
      foreach (var node in typeNodes)
      {
        clone.m_RootNodes[i] = CloneHelper.CloneTypeNode(node as TypeNode);
        var cloneAttributes = clone.m_RootNodes[i].Attributes as TypeNodeAttributes;
        if(cloneAttributes != null)
        {
          // Marks each added node as belonging only to the overlay visualisation.
          cloneAttributes.AddAttribute("AddedForOverlayVisuOnly", String.Empty);
        }
        i++;
      }

      return clone;
    }

    internal void SetOwner(GenericVisualElem owner)
    {
      foreach (TypeNode t in m_RootNodes)
        t.SetOwner(owner);
    }

    public bool AcceptFrame(ITypeNodeVisitor vis, int iProjectHandle, Guid guidOwningObject, out int iInputNodeOrder)
    {
      // Falls back to visiting all roots when no frame configuration was found.
      bool result = BuildFilteredPropertyView(this, vis, iProjectHandle, guidOwningObject, out iInputNodeOrder);
      if (!result)
      {
        Accept(vis);
      }
      return result;
    }
  }
}
