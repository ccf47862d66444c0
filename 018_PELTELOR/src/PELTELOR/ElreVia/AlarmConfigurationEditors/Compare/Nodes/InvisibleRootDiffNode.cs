/*
 * An unnamed top node that only carries the children added through ParentDiffNode.AddChild. It has
 * no text and no icon, never matches any node flat, and ignores list insertions and deletions.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.ContentProvider;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
  sealed class InvisibleRootDiffNode : ParentDiffNode, IDiffGenericListNode, IDiffGenericNode
  {
    public override string GetString()
    {
      return null;
    }

    public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
    {
    }

    public override bool EqualsFlat(IDiffGenericNode other)
    {
      return false;
    }

    public override Icon Icon
    {
      get { return null; }
    }
  }
}
