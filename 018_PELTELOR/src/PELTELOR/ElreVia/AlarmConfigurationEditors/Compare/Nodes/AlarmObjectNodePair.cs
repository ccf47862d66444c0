/*
 * Pairs a left and a right diff node exactly as passed to the constructor; neither side can be
 * replaced afterwards.
 */
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
  class AlarmObjectNodePair : IDiffGenericNodePair
  {
    private IDiffGenericNode _left;
    private IDiffGenericNode _right;

    internal AlarmObjectNodePair(IDiffGenericNode leftnode, IDiffGenericNode rightnode)
    {
      _left = leftnode;
      _right = rightnode;
    }

    public IDiffGenericNode Left
    {
      get { return _left; }
    }

    public IDiffGenericNode Right
    {
      get { return _right; }
    }
  }
}
