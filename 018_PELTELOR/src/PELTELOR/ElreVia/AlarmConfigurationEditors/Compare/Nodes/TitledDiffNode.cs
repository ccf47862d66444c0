/*
 * A grouping node with a title and an optional icon; ParentDiffNode keeps its children. As a list
 * member it has no write logic and a fixed virtual index.
 */
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.ContentProvider;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
  class TitledDiffNode : ParentDiffNode, IDiffGenericNode, IDiffGenericListMemberNode
  {
    private readonly string _stTitle;

    private readonly Icon _icon;

    internal TitledDiffNode(string stTitle, Icon icon)
    {
      _stTitle = stTitle;
      _icon = icon;
    }

    public override bool EqualsFlat(IDiffGenericNode other)
    {
      var diffNode = other as TitledDiffNode;
      // Titles are compared with string equality, so two null titles also match; nodes of any
      // other type never match.
      return null != diffNode && diffNode.GetString() == GetString();
    }

    public override Icon Icon
    {
      get { return _icon; }
    }

    public override string GetString()
    {
      return _stTitle;
    }

    public virtual void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
    {
      // Nothing here. Override if list needs write access.
    }

    public virtual int VirtualIndex
    {
      // Always reports 0, and any assigned value is discarded.
      get { return 0; }
      set { }
    }
  }
}
