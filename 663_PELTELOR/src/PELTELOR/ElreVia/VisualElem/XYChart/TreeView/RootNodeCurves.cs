/*
 * Grouping node labelled with the curves resource text. It holds no data, takes its error state
 * from its curve children, and hands their name changes up to its parent.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualElem.XYChart.TreeView
{
    [TypeGuid("{29A96A5E-FE23-4528-A1EC-2707FA0993ED}")]
    [StorageVersion("3.5.12.0")] // Root-Nodes geändert
    internal sealed class RootNodeCurves : AbstractTreeTableNode
    {
        private RootNodeCurves()
        {
        }

        internal RootNodeCurves(IXYTreeTable model)
            : base(model)
        {
        }

        public override bool IsErrorPresent()
        {
            // In error only if at least one direct curve child reports an error.
            return ChildrenInError();
        }

        public override object GetValue(int nColumnIndex)
        {
            // Daten für TreeList holen
            XYLabelTreeTableData xyLabelData = new XYLabelTreeTableData(Resources.XYChartCurves_Name, IsErrorPresent());

            return xyLabelData;
        } // 		public override object GetValue(int nColumnIndex)

        public override void ChildNameChanged(AbstractTreeTableNode child)
        {
            // Passes the renamed curve itself upward, so the node at the end of the chain receives
            // the curve node rather than this group.
            if (Parent != null && Parent is AbstractTreeTableNode)
            {
                AbstractTreeTableNode abstractTreeTableNode = Parent as AbstractTreeTableNode;
                abstractTreeTableNode.ChildNameChanged(child);
            }
        }

        public override object Clone()
        {
            return null;
        }
    }
}
