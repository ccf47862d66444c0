/*
 * Declares a tree-table contract for raising change, insert, remove, structure and column events,
 * and a listener contract for node renames.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisualElem.XYChart.Axis;
using PELTELOR.ElreVia.VisualElem.XYChart.Background;
using PELTELOR.ElreVia.VisualElem.XYChart.Curve;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem.XYChart.Compare.Nodes;

namespace PELTELOR.ElreVia.VisualElem.XYChart.TreeView
{
    public interface IXYTreeTable
    {
        void TTRaiseChanged(TreeTableModelEventArgs e);
        void TTRaiseColumnsChanged();
        void TTRaiseInserted(TreeTableModelEventArgs e);
        void TTRaiseRemoved(TreeTableModelEventArgs e);
        void TTRaiseStructureChanged(TreeTableModelEventArgs e);
        void NodeNameChanged(AbstractTreeTableNode node);
    }
    public interface IXYTreeTableListener
    {
        /// <summary>
        /// Has the same signature as IXYTreeTable.NodeNameChanged, so a class implementing both
        /// interfaces can serve both with one public method.
        /// </summary>
        void NodeNameChanged(AbstractTreeTableNode node);
    }

}
