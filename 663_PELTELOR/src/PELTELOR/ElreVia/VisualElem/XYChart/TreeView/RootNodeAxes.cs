/*
 * Grouping node labelled with the axes resource text. It has no data of its own, so its error
 * state comes from its axis children. Name changes reported by those children are passed on to its
 * parent.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualElem.XYChart.TreeView
{
    [TypeGuid("{51509162-46ED-4D65-9DE7-A2B85F41C645}")]
    [StorageVersion("3.5.12.0")] // Root-Nodes geändert
    internal sealed class RootNodeAxes : AbstractTreeTableNode
    {
        private RootNodeAxes()
        {
        }

        internal RootNodeAxes(IXYTreeTable model)
            : base(model)
        {
        }

        public override bool IsErrorPresent()
        {
            // In error only if at least one direct axis child reports an error.
            return ChildrenInError();
        }

        public override object GetValue(int nColumnIndex)
        {
            // Daten für TreeList holen
            XYLabelTreeTableData xyLabelData = new XYLabelTreeTableData(Resources.XYChartAxes_Name, IsErrorPresent());

            return xyLabelData;
        }

        public override void ChildNameChanged(AbstractTreeTableNode child)
        {
            // Forwards the original child rather than itself, so the top node learns which axis
            // was renamed.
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
