/*
 * A call-tree node that passes data source updates straight to its base. For replacement paths, it
 * hands the base the path it builds itself with CreatePath instead of the caller's visu path.
 */
namespace PELTELOR.ElreVia.VisualObject.DataSourcesSupport
{
  using PELTELOR.ElreVia.DataSourcesObject;
  using System.Collections.Generic;

  class VisuVisualCallTreeNode : BasicVisualCallTreeNode
  {
    public VisuVisualCallTreeNode(string stName) : base(stName)
    { }

    public override void Update(IEnumerable<IDataSourceObject> dataSourceObjects)
    {
        base.Update(dataSourceObjects);
    }

    public override void UpdateReplacementPath(ref string stVisu, ref string stName, ref string stReplacement)
    {
      string stVisuPath = CreatePath();
      // The base receives only the local stVisuPath, so anything it writes to that argument stays
      // here and never reaches the caller's stVisu.
      base.UpdateReplacementPath(ref stVisuPath, ref stName, ref stReplacement);
    }
  }
}
