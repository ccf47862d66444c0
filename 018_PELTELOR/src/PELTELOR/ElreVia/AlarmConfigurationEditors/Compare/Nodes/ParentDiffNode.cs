/*
 * Base for diff nodes that own children; subclasses supply the text, the icon and the flat
 * comparison.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
  abstract class ParentDiffNode : AttributedDiffNode, IDiffGenericNode
  {
    private LList<IDiffGenericNode> _children;

    public abstract bool EqualsFlat(IDiffGenericNode other);
    public abstract Icon Icon { get; }
    public abstract string GetString();

    internal ParentDiffNode()
    {
      _children = new LList<IDiffGenericNode>();
    }

    /// <summary>
    /// Returns the internal list itself rather than a copy, so children added later through
    /// AddChild are seen by any caller already holding it.
    /// </summary>
    public IList<IDiffGenericNode> ChildNodes
    {
      get { return _children; }
    }

    internal void AddChild(IDiffGenericNode node)
    {
      _children.Add(node);
    }
  }
}
