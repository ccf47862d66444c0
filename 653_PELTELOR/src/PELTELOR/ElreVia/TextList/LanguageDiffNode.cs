/*
 * A diff-tree node for one language entry, shown by its language name and usually holding a single
 * value child. Two such nodes match flatly when their language strings are equal, so the
 * comparison pairs them by name and then descends into the children for the texts. The node also
 * keeps a virtual index that a list parent reads and writes when it applies insertions and
 * deletions. A flag records whether the node was built under an item node.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using System.Diagnostics;

namespace PELTELOR.ElreVia.TextList
{
	#region LanguageDiffNode
	sealed internal class LanguageDiffNode : IconStringDiffNode, IDiffGenericListMemberNode, IDiffGenericNodeWithSimpleValue
	{
    readonly IDiffGenericModificationsTable _modificationsTable;
    string _stLanguage;
    bool _bChildOfItemNode = false;

    /// <summary>
    /// Position of this node in the parent list; -1 until it is set through VirtualIndex.
    /// </summary>
    int _virtualIndex = -1; // _iIndex will be different when sorting
    internal LanguageDiffNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, string stLanguage, bool bChildOfItemNode)
      : base(provider, stLanguage, null)
    {
      Debug.Assert(modificationsTable != null, "modificationsTable != null");
      Debug.Assert(!string.IsNullOrEmpty(stLanguage), "!string.IsNullOrEmpty(stLanguage)");
      _modificationsTable = modificationsTable;
      _stLanguage = stLanguage; // constant string instance, need not copy
      _bChildOfItemNode = bChildOfItemNode;
    }

    /// <summary>
    /// Same as the other constructor, but it attaches node as the only child when node is not null.
    /// LanguagesDiffNode and TextListItemInformationDiff read ChildNodes[0] as the value node, so
    /// callers pass the value node here.
    /// </summary>
    internal LanguageDiffNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, string stLanguage, IDiffGenericNode node, bool bChildOfItemNode)
      : base(provider, stLanguage, null)
    {
      Debug.Assert(modificationsTable != null, "modificationsTable != null");
      Debug.Assert(!string.IsNullOrEmpty(stLanguage), "!string.IsNullOrEmpty(stLanguage)");
      _modificationsTable = modificationsTable;
      _stLanguage = stLanguage; // constant string instance, need not copy

      if (node != null)
        AddChild(node);

      _bChildOfItemNode = bChildOfItemNode;
    }

    public int VirtualIndex
    {
      get { return _virtualIndex; }
      set { _virtualIndex = value; }
    }

    public void AssignValue(IObject modifiableObject, object value)
    {
    }

    internal bool ChildOfItemNode
    {
      get { return _bChildOfItemNode; }
    }

    /// <summary>
    /// A node of any other type never matches, and two language nodes with different texts still
    /// pair up.
    /// </summary>
    public override bool EqualsFlat(IDiffGenericNode other_)
    {
      // enough to consider short text,
      // identification is title,
      // detailed info is contained in child nodes
      LanguageDiffNode languageDiffNode = other_ as LanguageDiffNode;
      if (languageDiffNode == null)
        return false;

      return _stLanguage == languageDiffNode._stLanguage;
    }

    public override string GetString()
    {
      return _stLanguage;
    }

    public string Language
    {
      get { return _stLanguage; }
    }

    public object Value
    {
      get { return _stLanguage; }
    }
  }
	#endregion LanguageDiffNode
}
