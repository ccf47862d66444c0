using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
  /// <summary>
  /// Modification storage for use in the generic diff framework; it stores
  /// <list type="number">
  /// <item><description>value modifications<description> which is a Map <see cref="IDiffGenericNodeWithSimpleValue"/> 
  /// -> arbitrary object containing the replacing value</item>
  /// <item><description>Insertions and deletions of a list member node into/from a list<description> which is a 
  /// Map <see cref="IDiffGenericListMemberNode"/> -> <see cref="IDiffGenericListNode"/></item>
  /// <item><description>node replacements taking place in the list node's child container<description> which is
  /// a Map <see cref="IDiffGenericNodeWithReplacableChildren"/> -> a list of <see cref="ChildReplacement"/> where 
  /// the key must be convertible to <see cref="IDiffGenericListNode"/></item>
  /// </list>
  /// </summary>
  /// <seealso cref="IDiffGenericModificationsTable"/>
  /// <seealso cref="IDiffGenericModificationsTable2"/>
  [TypeGuid("{4F50D56B-3093-4C7B-840B-5A0F4C5AC66E}")]
  public class DiffModificationsTable : IDiffGenericModificationsTable2
  {
    /// <returns><c>true</c> if modfications are done and can be assigned to an object</returns>
    public bool IsDirty()
    {
      // Each table is kept free of emptied entries by the toggle logic, so a non-zero count always
      // means a pending change.
      return _dictValueModifications.Count > 0 ||
             _insertions.Count > 0 ||
             _deletions.Count > 0 ||
             _replacements.Count > 0;
    }

    /// <summary>
    /// Registers a value modification when either accepting a node value or accepting the equivalent
    /// of a node value when a list containing common nodes should be applied. This method is invoked
    /// indirectly when calling <see cref="IDiffGenericViewer.AcceptReplacementForSelection"/>.
    /// </summary>
    /// <param name="nodes">Nodes to use for registering the modification; <paramref name="nodes"/>.<see cref="IDiffGenericNodePair.Left"/>
    /// is the node which should hold some value instead of the value implied by <paramref name="nodes"/>.<see cref="IDiffGenericNodePair.Right"/>.
    /// </param>
    public void AcceptValueModification(IDiffGenericNodePair nodes)
    {
      if (nodes == null)
        throw new ArgumentNullException("nodes");
      if (nodes.Left == null)
        throw new ArgumentNullException("nodes.Left");
      if (nodes.Right == null)
        throw new ArgumentNullException("nodes.Right");
      IDiffGenericNodeWithSimpleValue leftNode = nodes.Left as IDiffGenericNodeWithSimpleValue;
      if (leftNode == null)
        throw new ArgumentException("Node does not implement expected interface IDiffGenericNodeWithSimpleValue", "nodes.Left");
      IDiffGenericNodeWithSimpleValue rightNode = nodes.Right as IDiffGenericNodeWithSimpleValue;
      if (rightNode == null)
        throw new ArgumentException("Node does not implement expected interface IDiffGenericNodeWithSimpleValue", "nodes.Right");

      // Accepting the same node twice toggles the change off; the second call removes it rather
      // than updating the value, even if the right value changed in between.
      if (_dictValueModifications.ContainsKey(leftNode))
        _dictValueModifications.Remove(leftNode);
      else
        _dictValueModifications.Add(leftNode, rightNode.Value);
    }

    /// <summary>
    /// Applies all modifications registered in this instance to the projects' object data.
    /// </summary>
    /// <param name="modifiableObject">Object whose content needs modification</param>
    public void AssignModifications(IObject modifiableObject)
    {
      // Value edits run first, then list insertions and deletions, then child replacements; a list
      // rewrite after value edits can replace members edited earlier.
      if (modifiableObject == null)
        throw new ArgumentNullException("modifiableObject");

      foreach (var kvpValueMod in _dictValueModifications)
        kvpValueMod.Key.AssignValue(modifiableObject, kvpValueMod.Value);

      // Insertions and deletions for the same list are merged so each list node gets exactly one
      // InsertAndDeleteFromList call.
      foreach (var entryListModification in ConsolidateInsertionsAndDeletions())
        entryListModification.ListNode.InsertAndDeleteFromList(
          modifiableObject, entryListModification.Insertions, entryListModification.Deletions);

      foreach (var kvpChildReplacements in _replacements)
        kvpChildReplacements.Key.AssignChildReplacements(modifiableObject, kvpChildReplacements.Value);
    }

    /// <summary>
    /// If there is a regsitered modification for the specified node, its (modified) value
    /// is written to <paramref name="value"/>.
    /// </summary>
    /// <param name="node">Node whose modfied value should be retrieved</param>
    /// <param name="value">Modified value to retrieve, meaningless if the method returns false</param>
    /// <returns>true if the node knows the supplied node and if it has a modified value</returns>
    public bool TryGetAcceptValue(IDiffGenericNode node, out object value)
    {
      IDiffGenericNodeWithSimpleValue nodeWithSimpleValue = node as IDiffGenericNodeWithSimpleValue;
      // A node that does not carry a simple value is reported as unmodified rather than rejected.
      if (nodeWithSimpleValue != null && _dictValueModifications.TryGetValue(nodeWithSimpleValue, out value))
        return true;
      value = null;
      return false;
    }

    /// <summary>
    /// Registers a deletion of a list member from a list. This method is invoked
    /// indirectly when calling <see cref="IDiffGenericViewer.AcceptInsertionDeletionForSelection"/>.
    /// </summary>
    /// <param name="listNode">List node holding the value deleted by <paramref name="deletedLeftNode"/></param>
    /// <param name="deletedLeftNode">Instance of the same type of members of the list from which the member
    /// was deleted</param>
    public void AcceptDeletionFromList(IDiffGenericListNode listNode, IDiffGenericListMemberNode deletedLeftNode)
    {
      if (listNode == null)
        throw new ArgumentNullException("listNode");
      if (deletedLeftNode == null)
        throw new ArgumentNullException("deletedLeftNode");
      // Like value edits, a repeated deletion of the same member cancels the first; it is keyed by
      // member, so one member can only be registered for one list.
      if (_deletions.ContainsKey(deletedLeftNode))
        _deletions.Remove(deletedLeftNode);
      else
        _deletions.Add(deletedLeftNode, listNode);
    }

    /// <summary>
    /// Registers an insertion of a list member into a list. This method is invoked
    /// indirectly when calling <see cref="IDiffGenericViewer.AcceptInsertionDeletionForSelection"/>.
    /// </summary>
    /// <param name="listNode">List node holding the value inserted by <paramref name="insertedNode"/></param>
    /// <param name="insertedNode">Instance of the same type of members of the list to which the member
    /// should be added</param>
    public void AcceptInsertionToList(IDiffGenericListNode listNode, IDiffGenericListMemberNode insertedNode)
    {
      if (listNode == null)
        throw new ArgumentNullException("listNode");
      if (insertedNode == null)
        throw new ArgumentNullException("insertedNode");
      // Toggles exactly like deletions; a member in both tables is inserted and deleted in the
      // same list call.
      if (_insertions.ContainsKey(insertedNode))
        _insertions.Remove(insertedNode);
      else
        _insertions.Add(insertedNode, listNode);
    }

    /// <summary>
    /// Registers the replacement of a child node from one <see cref="IDiffGenericNodeWithReplacableChildren"/>
    /// instance with another instance. This method is invoked indirectly when calling
    /// <see cref="IDiffGenericViewer.AcceptReplacementForSelection"/>.
    /// </summary>
    /// <param name="nodeParent">Instance of <see cref="IDiffGenericNodeWithReplacableChildren"/> parent
    /// containing the child node <paramref name="replacementChild"/></param>
    /// <param name="childIndex">Index of child to replace</param>
    /// <param name="replacementChild">Child to use as replacement instead of the child inside of the list node</param>
    public void AcceptChildReplacements(IDiffGenericNodeWithReplacableChildren nodeParent, int childIndex, IDiffGenericNode replacementChild)
    {
      if (nodeParent == null)
        throw new ArgumentNullException("nodeParent");
      // Only negative indices are rejected; an index past the end is stored and left to
      // AssignChildReplacements to handle.
      if (childIndex < 0)
        throw new ArgumentException("childIndex");

      List<ChildReplacement> listReplacements;
      if (_replacements.TryGetValue(nodeParent, out listReplacements))
      {
        // A second accept for the same index cancels the first regardless of replacementChild, so
        // a different replacement cannot overwrite one in place.
        int indexModification = listReplacements.FindIndex((rep => { return rep.ChildIndex == childIndex; }));
        if (indexModification != -1)
        {
          // modification found, remove it
          listReplacements.RemoveAt(indexModification);
          // Empty lists are removed so IsDirty and TryGetChildReplacements never see a parent
          // without replacements.
          if (listReplacements.Count == 0)
            _replacements.Remove(nodeParent);
          return; // done
        }
      }

      // was not already mapped
      if (listReplacements == null)
      {
        listReplacements = new List<ChildReplacement>();
        _replacements.Add(nodeParent, listReplacements);
      }
      // replacementChild is not checked, so a null replacement is stored as given.
      listReplacements.Add(new ChildReplacement(childIndex, replacementChild));
    }

    /// <summary>
    /// Returns a list of <see cref="IDiffGenericListMemberNode"/> instances which should be
    /// deleted in the modified state of <paramref name="listNode"/> instances
    /// </summary>
    /// <param name="listNode">List containing deleted children</param>
    /// <param name="deletedNodes">deleted children in the modified state of <paramref name="listNode"/></param>
    /// <returns><c>false</c> if <paramref name="listNode"/> has no deleted children</returns>
    public bool TryGetDeletions(IDiffGenericListNode listNode, out IEnumerable<IDiffGenericListMemberNode> deletedNodes)
    {
      if (listNode == null)
        throw new ArgumentNullException("listNode");
      return TryGetEntriesFromDict(_deletions, listNode, out deletedNodes);
    }

    /// <summary>
    /// Returns a list of <see cref="IDiffGenericListMemberNode"/> instances which should be
    /// inserted in the modified state of <paramref name="listNode"/> instances
    /// </summary>
    /// <param name="listNode">List containing deleted children</param>
    /// <param name="insertedNodes">inserted children in the modified state of <paramref name="listNode"/></param>
    /// <returns><c>false</c> if <paramref name="listNode"/> has no inserted children</returns>
    public bool TryGetInsertions(IDiffGenericListNode listNode, out IEnumerable<IDiffGenericListMemberNode> insertedNodes)
    {
      if (listNode == null)
        throw new ArgumentNullException("listNode");
      return TryGetEntriesFromDict(_insertions, listNode, out insertedNodes);
    }

    /// <summary>
    /// Returns a list of <see cref="IDiffGenericChildReplacement"/> instances which intend to
    /// replace some children with other children in <paramref name="parent"/>
    /// </summary>
    /// <param name="parent">Parent containing replaceable children</param>
    /// <param name="replacements">substitutions, first one replaces second child, second one first child</param>
    /// <returns><c>false</c> if <paramref name="parent"/> has no children replacements</returns>
    public bool TryGetChildReplacements(IDiffGenericNodeWithReplacableChildren parent, out IEnumerable<IDiffGenericChildReplacement> replacements)
    {
      if (parent == null)
        throw new ArgumentNullException("parent");

      List<ChildReplacement> listReplacements;
      if (!_replacements.TryGetValue(parent, out listReplacements))
      {
        replacements = null;
        return false;
      }
      // The internal list is handed out directly; a caller casting it back could change the
      // pending replacements.
      replacements = listReplacements;
      return true;
    }

    /// <summary>
    /// Resets (throws away) all modifications held in memory
    /// </summary>
    public void Reset()
    {
      // New dictionaries replace the old ones, so enumerables handed out earlier by the TryGet
      // methods keep their previous contents.
      _dictValueModifications = new Dictionary<IDiffGenericNodeWithSimpleValue, object>();
      _insertions = new Dictionary<IDiffGenericListMemberNode, IDiffGenericListNode>();
      _deletions = new Dictionary<IDiffGenericListMemberNode, IDiffGenericListNode>();
      _replacements = new Dictionary<IDiffGenericNodeWithReplacableChildren, List<ChildReplacement>>();
    }

    /// <summary>
    /// Helper method for retrieving inserted/deleted nodes from either <see cref="_insertions"/> or from <see cref="_deletions"/>;
    /// the issue here is to return all nodes (list members) inserted (or deleted) into the specified listNode.
    /// </summary>
    /// <param name="dict">Dictionary to read; either <see cref="_insertions"/> or <see cref="_deletions"/></param>
    /// <param name="listNode">List node owning the list members as specified by the key in <paramref name="dict"/></param>
    /// <param name="resultingNodes">The mapping for listNode inversed; all values found in <paramref name="dict"/>
    /// for keys having listNode as a value</param>
    /// <returns><c>true</c> when some rows were found.</returns>
    private bool TryGetEntriesFromDict(Dictionary<IDiffGenericListMemberNode, IDiffGenericListNode> dict, IDiffGenericListNode listNode, out IEnumerable<IDiffGenericListMemberNode> resultingNodes)
    {
      Debug.Assert(dict != null, "dict != null");
      Debug.Assert(listNode != null, "listNode != null");

      var listResult = new List<IDiffGenericListMemberNode>();
      // This is a linear scan of all members, since the dictionary is keyed by member and not by
      // list.
      foreach (var kvpInsertion in dict)
      {
        // Reference equality on the interface; two node objects for the same list are treated as
        // different lists.
        if (kvpInsertion.Value == listNode)
          listResult.Add(kvpInsertion.Key);
      }
      resultingNodes = listResult;
      return listResult.Count > 0;
    }

    /// <summary>
    /// Computes the key-value pairs passed to <see cref="IDiffGenericListNode.InsertAndDeleteFromList"/>
    /// as Map <see cref="IDiffGenericListNode"/> -> <see cref="List2InsertDelete"/>
    /// </summary>
    private IEnumerable<List2InsertDelete> ConsolidateInsertionsAndDeletions()
    {
      Dictionary<IDiffGenericListNode, List2InsertDelete> dictList2Delta = new Dictionary<IDiffGenericListNode, List2InsertDelete>();
      ConsolidateIntoDictionary(_insertions, dictList2Delta, false);
      // Insertions are gathered before deletions, but each list gets both sets in one entry, so
      // the order here only affects which key creates the entry.
      ConsolidateIntoDictionary(_deletions, dictList2Delta, true);
      return dictList2Delta.Values;
    }

    /// <summary>
    /// Helper method for consolidating the entries of <see cref="_insertions"/> and of <see cref="_deletions"/>
    /// </summary>
    /// <param name="src">Source, either <see cref="_insertions"/> or <see cref="_deletions"/></param>
    /// <param name="list2info">List in destination dictionary mapping where to find the per-list split-up of the values found in
    /// <paramref name="src"/>.Key</param>
    /// <param name="deletion">Whether the keys in <paramref name="src"/> result in keys being deleted from their list
    /// or inserted</param>
    private void ConsolidateIntoDictionary(Dictionary<IDiffGenericListMemberNode, IDiffGenericListNode> src,
      Dictionary<IDiffGenericListNode, List2InsertDelete> list2info, bool deletion)
    {
      Debug.Assert(src != null, "src != null");
      Debug.Assert(list2info != null, "list2info != null");
      foreach (var kvp in src)
      {
        List2InsertDelete listNodeInfo;
        // The first member seen for a list creates its entry; later members of the same list, from
        // either table, append to it.
        if (!list2info.TryGetValue(kvp.Value, out listNodeInfo))
        {
          listNodeInfo = new List2InsertDelete(kvp.Value);
          list2info.Add(kvp.Value, listNodeInfo);
        }

        Debug.Assert(listNodeInfo != null, "listNodeInfo != null");
        if (deletion)
          listNodeInfo.AddDeletion(kvp.Key);
        else
          listNodeInfo.AddInsertion(kvp.Key);
      }
    }

    private Dictionary<IDiffGenericNodeWithSimpleValue, object> _dictValueModifications = new Dictionary<IDiffGenericNodeWithSimpleValue, object>();
    private Dictionary<IDiffGenericListMemberNode, IDiffGenericListNode> _insertions = new Dictionary<IDiffGenericListMemberNode, IDiffGenericListNode>();
    private Dictionary<IDiffGenericListMemberNode, IDiffGenericListNode> _deletions = new Dictionary<IDiffGenericListMemberNode, IDiffGenericListNode>();
    private Dictionary<IDiffGenericNodeWithReplacableChildren, List<ChildReplacement>> _replacements = new Dictionary<IDiffGenericNodeWithReplacableChildren, List<ChildReplacement>>();

    /// <summary>
    /// Helper class which permits removing nested children (in tree terms) from an <see cref="IDiffGenericNodeWithReplacableChildren"/> instance
    /// </summary>
    class ChildReplacement : IDiffGenericChildReplacement
    {
      private readonly int _index;
      private readonly IDiffGenericNode _replacement;

      /// <summary>
      /// Helper constructor retaining the two values needed
      /// </summary>
      /// <param name="index">Index of child to replace</param>
      /// <param name="replacement">Replacement for child to replace</param>
      internal ChildReplacement(int index, IDiffGenericNode replacement)
      {
        _index = index;
        _replacement = replacement;
      }

      /// <summary>
      /// Exposes <see cref="_index"/>
      /// </summary>
      public int ChildIndex
      {
        get { return _index; }
      }

      /// <summary>
      /// Exposes <see cref="_replacement"/>
      /// </summary>
      public IDiffGenericNode Replacement
      {
        get { return _replacement; }
      }
    }

    /// <summary>
    /// Helper class which retains the specified <see cref="IDiffGenericListNode"/>, the inserted list
    /// members (to copy from the right to the left object) and the deleted list members (to copy
    /// from the left to the right object) for this one list.
    /// </summary>
    /// <seealso cref="IDiffGenericListNode.InsertAndDeleteFromList"/>
    class List2InsertDelete
    {
      private readonly IDiffGenericListNode _listNode;
      // Things to insert from right -> left project
      private readonly List<IDiffGenericListMemberNode> _insertions = new List<IDiffGenericListMemberNode>();
      // Things to remove to create copy of right project
      private readonly List<IDiffGenericListMemberNode> _deletions = new List<IDiffGenericListMemberNode>();

      /// <summary>
      /// Retains <paramref name="list"/>
      /// </summary>
      internal List2InsertDelete(IDiffGenericListNode list)
      {
        Debug.Assert(list != null, "list != null");
        _listNode = list;
      }

      /// <summary>
      /// Exposes <see cref="_listNode"/>
      /// </summary>
      internal IDiffGenericListNode ListNode
      {
        get { return _listNode; }
      }

      /// <summary>
      /// Adds an inserted list member to <see cref="_insertions"/>.
      /// </summary>
      internal void AddInsertion(IDiffGenericListMemberNode node)
      {
        _insertions.Add(node);
      }

      /// <summary>
      /// Adds a deleted list member to <see cref="_deletions"/>.
      /// </summary>
      internal void AddDeletion(IDiffGenericListMemberNode node)
      {
        _deletions.Add(node);
      }

      /// <summary>
      /// Exposes <see cref="_insertions"/>
      /// </summary>
      internal IEnumerable<IDiffGenericListMemberNode> Insertions
      {
        get { return _insertions; }
      }

      /// <summary>
      /// Exposes <see cref="_deletions"/>
      /// </summary>
      internal IEnumerable<IDiffGenericListMemberNode> Deletions
      {
        get { return _deletions; }
      }
    }
  }

  /// <summary>
  /// Helper class which performs list modifications for the ElreVia generic diff framework.
  /// </summary>
  /// <remarks>
  /// Generally, the left compare pane (<see cref="IDiffGenericViewer.LeftProvider"/>) is the target
  /// pane which shows the objects projects whose objects can be modified. The right pane is
  /// used to provide insertions which should take place into the object project in the left pane.
  /// 
  /// This algorithm will first build a <see cref="SortedList{TKey,TValue}"/> from the content of
  /// <see cref="IDiffGenericListModificationAdapter.OriginalList"/>: The keys to use for the
  /// SortedList is <see cref="IDiffGenericListMemberNode.VirtualIndex"/> and the values to use are
  /// <see cref="IDiffGenericListModificationAdapter.MapOriginalListMemberToContent"/>(key).
  /// 
  /// Then, a SortedList for keys and values (containing insertions, deletions and values similarly) is initialized
  /// with content of the original list. All insertions are added to it (index taken from
  /// <see cref="IDiffGenericListMemberNode.VirtualIndex"/> and value taken from
  /// <see cref="IDiffGenricListModificationAdapter.MapInsertionToListMember"/>), then all deletions are
  /// removed from it (index used is simply <see cref="IDiffGenericListMemberNode.VirtualIndex"/>).
  /// 
  /// Finally, the resulting SortedList is passed to <see cref="IDiffGenericListModificationAdapter.AssignListContent"/>.
  /// </remarks>
  [TypeGuid("{86434326-E182-4ACA-9153-BE6473404A00}")]
  public class DiffGenericListModification : IDiffGenericListModificationAlgorithm
  {
    /// <summary>
    /// Keys are virtual indices shared by both sides, so the result's order follows the key order,
    /// not the order of the input sequences.
    /// </summary>
    public void ExecuteListModifications(IDiffGenericListModificationAdapter adapter, IDiffGenericListNode list, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
    {
      if (adapter == null)
        throw new ArgumentNullException("adapter");
      if (list == null)
        throw new ArgumentNullException("list");
      if (insertions == null)
        throw new ArgumentNullException("insertions");
      if (deletions == null)
        throw new ArgumentNullException("deletions");

      var virtIndex2Entry = CreateListSortedByVirtualIndex(adapter, list);
      foreach (var insertion in insertions)
      {
        // In release builds a duplicate virtual index makes SortedList.Add throw ArgumentException
        // instead of the assertion.
        Debug.Assert(!virtIndex2Entry.ContainsKey(insertion.VirtualIndex), "!virtIndex2Entry.ContainsKey(insertion.VirtualIndex)");
        // Inserted members carry the right-hand node itself; the adapter resolves it when the
        // content is assigned.
        virtIndex2Entry.Add(insertion.VirtualIndex, new ListMemberAssignment(insertion));
      }
      // Deletions run after insertions, so a member inserted and deleted under the same virtual
      // index ends up absent.
      foreach (var deletion in deletions)
      {
        Debug.Assert(virtIndex2Entry.ContainsKey(deletion.VirtualIndex), "virtIndex2Entry.ContainsKey(deletion.VirtualIndex)");
        // Removing a missing key is a no-op for SortedList, so in release an unknown deletion is
        // silently ignored.
        virtIndex2Entry.Remove(deletion.VirtualIndex);
      }

      // Values come out in ascending virtual index; e.g. originals at 0 and 2 plus an insertion at
      // 1 give the order 0, 1, 2.
      adapter.AssignListContent(virtIndex2Entry.Values);
    }

    /// <summary>
    /// Helper method for building a sorted list from <paramref name="list"/> for modification
    /// </summary>
    /// <param name="adapter">Content provider as supplied by a viewer; used to map the list
    /// members contained in <paramref name="list"/> to their corresponding content</param>
    /// <param name="list">Node containing the list members to modify</param>
    /// <returns>Sorted list mapping sorted by the index in list (virtual index) to a list
    /// content entry suitable to be assigned to the object data.</returns>
    private SortedList<int, IDiffGenericListModificationAssignmentBase> CreateListSortedByVirtualIndex(IDiffGenericListModificationAdapter adapter, IDiffGenericListNode list)
    {
      Debug.Assert(adapter != null, "adapter != null");
      Debug.Assert(list != null, "list != null");

      var result = new SortedList<int, IDiffGenericListModificationAssignmentBase>();
      foreach (IDiffGenericNode node in list.ChildNodes)
      {
        IDiffGenericListMemberNode memberNode = node as IDiffGenericListMemberNode;
        // Every child must be a list member; one foreign child aborts the whole modification
        // before anything is assigned.
        if (memberNode == null)
          throw new ArgumentException("Required interface IDiffGenericListMemberNode not implemented by child nodes", "list");

        Debug.Assert(!result.ContainsKey(memberNode.VirtualIndex), "!result.ContainsKey(memberNode.VirtualIndex)");

        var contentOfListMember = adapter.MapOriginalListMemberToContent(memberNode);
        // Existing members are stored as content values, while insertions are stored as node
        // references, so the adapter receives both kinds mixed.
        result.Add(memberNode.VirtualIndex, new ValueAssignment(contentOfListMember));
      }
      return result;
    }

    private class ListMemberAssignment : IDiffGenericListModificationAssignmentListMember
    {
      private readonly IDiffGenericListMemberNode _listMember;
      internal ListMemberAssignment(IDiffGenericListMemberNode listMember)
      {
        Debug.Assert(listMember != null, "listMember != null");
        _listMember = listMember;
      }

      public IDiffGenericListMemberNode ListMember
      {
        get { return _listMember; }
      }
    }

    private class ValueAssignment : IDiffGenericListModificationAssignmentValue
    {
      private readonly object _value;
      internal ValueAssignment(object value)
      {
        // Only checked in debug builds; a null content value is otherwise kept and passed on to
        // AssignListContent.
        Debug.Assert(value != null, "listMember != null");
        _value = value;
      }

      public object Value
      {
        get { return _value; }
      }
    }
  }
}
