using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
  /// <summary>
  /// Helper class for comparing tree structures.
  /// </summary>
  internal class PropertyTreeStructureComparer
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="PropertyTreeStructureComparer"/> class.
    /// </summary>
    /// <param name="node">Reference property tree structure.</param>
    internal PropertyTreeStructureComparer(IPropertyNode node)
    {
      System.Diagnostics.Debug.Assert(node != null, "node != null");
      System.Diagnostics.Debug.Assert(node is Controls.PropertyNode, "node is PropertyNode");
      // The concrete PropertyNode type is required, because the comparison reads its children and
      // property items.
      _rootNode = (Controls.PropertyNode)node;
    }


    /// <summary>
    /// Compares a tree to be compared with the reference tree structure of the 
    /// PropertyTreeStructureComparer instance.
    /// </summary>
    /// <param name="node">Tree to be compared with reference tree.</param>
    /// <returns>
    /// The result of the comparison. The result also tells which tree nodes
    /// have been removed (exist in reference tree, not in tree to be compared) 
    /// or inserted (exist in tree to be compared, not in reference tree).
    /// </returns>
    internal PropertyTreeStructureComparisonResult
     Compare(IPropertyNode node)
    {
      System.Diagnostics.Debug.Assert(node != null, "node != null");
      System.Diagnostics.Debug.Assert(node is Controls.PropertyNode, "node is PropertyNode");

      PropertyTreeStructureComparisonResult res = new PropertyTreeStructureComparisonResult();
      Controls.PropertyNode newNode = (Controls.PropertyNode)node;
      // Only descendants are compared. The two roots are assumed to correspond and are never
      // reported.
      DoCompare(_rootNode, newNode, res);
      return res;
    }


    /// <summary>
    /// Internal helper method for actually performing the comparison job.
    /// Does the recursion, too.
    /// </summary>
    /// <param name="oldNode">Node of reference tree.</param>
    /// <param name="newNode">Corresponding node in tree to be compared.</param>
    /// <param name="result">comparison result. Descendants of <paramref name="oldNode"/> without a 
    /// counterpart below <paramref name="newNode"/> are added in <see cref="PropertyTreeStructureComparisonResult.RemovedNodes"/>, 
    /// descendants of <paramref name="newNode"/> without a counterpart below <paramref name="oldNode"/> are added in 
    /// <see cref="PropertyTreeStructureComparisonResult.InsertedNodes"/>.</param>
    private void DoCompare(Controls.PropertyNode oldNode, Controls.PropertyNode newNode,
                           PropertyTreeStructureComparisonResult result)
    {
      System.Diagnostics.Debug.Assert(oldNode != null, "oldNode != null");
      System.Diagnostics.Debug.Assert(newNode != null, "newNode != null");
      System.Diagnostics.Debug.Assert(result != null, "result != null");

      // Children are matched by property name, not by position, so reordering alone reports no
      // change.
      LDictionary<string, PropertyNode> oldChildren =
         FillChildrenByNameDictionary(oldNode);
      LDictionary<string, PropertyNode> newChildren =
         FillChildrenByNameDictionary(newNode);
      // First look for deleted nodes and recursively compare children
      foreach (System.Collections.Generic.KeyValuePair<string, PropertyNode> de in
                                                                          oldChildren)
      {
        PropertyNode newChild;
        // Children that match are compared recursively, so changes are found at any depth below
        // matching names.
        if (newChildren.TryGetValue(de.Key, out newChild))
          DoCompare(de.Value, newChild, result);
        else
          result.AddRemoved(de.Value);
      }
      // Now look for inserted nodes
      foreach (System.Collections.Generic.KeyValuePair<string, PropertyNode> de in
                                                                 newChildren)
      {
        PropertyNode oldChild;
        // Only the presence of each name is checked here, because matching children were already
        // compared in the first loop.
        if (!oldChildren.TryGetValue(de.Key, out oldChild))
          result.AddInserted(de.Value);
      }
    }


    /// <summary>
    /// Compose a dictionary that maps the children's property names
    /// (<see cref="IPropertyItem.Name"/>) to children.
    /// </summary>
    /// <param name="node">Parent node.</param>
    /// <returns>Dictionary that maps child name to <see cref="PropertyNode"/>.</returns>
    private LDictionary<string, PropertyNode>
       FillChildrenByNameDictionary(Controls.PropertyNode node)
    {
      LDictionary<string, PropertyNode> children =
             new LDictionary<string, PropertyNode>(node.ChildCount);
      for (int i = 0; i < node.ChildCount; ++i)
      {
        Controls.PropertyNode child = (Controls.PropertyNode)node.GetChild(i);
        // The indexer overwrites on a repeated name, so among siblings with the same name only the
        // last one takes part in the comparison.
        children[child.PropertyItem.Name] = child;
      }
      return children;
    }


    private Controls.PropertyNode _rootNode;
  }


  /// <summary>
  /// Result of tree structure comparison.
  /// </summary>
  internal class PropertyTreeStructureComparisonResult
  {
    /// <summary>
    /// Get an enumeration that contains descendants which 
    /// exist in reference tree but not in the tree to be compared.
    /// </summary>
    public System.Collections.Generic.IEnumerable<PropertyNode> RemovedNodes
    {
      get
      {
        // Nodes appear in the order they were found during the recursive comparison.
        return _removedNodes;
      }
    }


    /// <summary>
    /// Get an enumeration that contains descendants exist in 
    /// tree to be compared but not in reference tree.
    /// </summary>
    public System.Collections.Generic.IEnumerable<PropertyNode> InsertedNodes
    {
      get
      {
        return _insertedNodes;
      }
    }


    /// <summary>
    /// Helper method for adding node to its list.
    /// </summary>
    /// <param name="node">Node to be added.</param>
    internal void AddInserted(PropertyNode node)
    {
      System.Diagnostics.Debug.Assert(node != null, "node != null");
      _insertedNodes.Add(node);
    }

    /// <summary>
    /// Helper method for adding node to its list.
    /// </summary>
    /// <param name="node">Node to be added.</param>
    internal void AddRemoved(PropertyNode node)
    {
      System.Diagnostics.Debug.Assert(node != null, "node != null");
      _removedNodes.Add(node);
    }


    /// <summary>
    /// Both lists start empty, so identical trees produce empty enumerations rather than null.
    /// </summary>
    private LList<PropertyNode> _insertedNodes = new LList<PropertyNode>();
    private LList<PropertyNode> _removedNodes = new LList<PropertyNode>();
  }
}
