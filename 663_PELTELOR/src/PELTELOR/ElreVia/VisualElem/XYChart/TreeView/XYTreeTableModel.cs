/*
 * Tree table model of the XY chart. It sets up one editable name column with the chart's renderer
 * and editor and a single top node. It also exposes the base class's event raisers as the TTRaise
 * methods the nodes call. Name changes from the nodes end at NodeNameChanged, which hands them to
 * the listener given at construction.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElem.XYChart.Packet;
using PELTELOR.ElreVia.VisualElem.XYChart.TreeView;

namespace PELTELOR.ElreVia.VisualElem.XYChart.TreeView
{
    // Implementiert die TreeTableModellogik für den XY-Chart
    public sealed class XYTreeTableModel : AbstractTreeTableModel, IXYTreeTable
    {
        // Private variables
        private XYLabelTreeTableViewRenderer _labelViewRenderer = null;
        private IXYTreeTableListener _listener;
        
        internal XYTreeTableModel(IXYTreeTableListener listener)
        {
            _listener = listener;            
            // Reset creates new renderer and editor instances before GetInstance is called, so
            // this model's column starts from default settings such as TreatErrAsWar off.
            XYLabelTreeTableViewRenderer.Reset();
            XYTextBoxTreeTableViewEditor.Reset();
            _labelViewRenderer = XYLabelTreeTableViewRenderer.GetInstance();
            UnderlyingModel.AddColumn("Name", HorizontalAlignment.Left, _labelViewRenderer, XYTextBoxTreeTableViewEditor.GetInstance(), true);

            // Root anlegen
            UnderlyingModel.ClearRootNodes();
            // Existing roots are cleared first, so RootNode finds this node as the sentinel's
            // first child; it is created without properties.
            UnderlyingModel.AddRootNode(new RootNodeXY(this));
        }

        internal RootNodeXY RootNode
        {
            get
            {
                // Null when the sentinel has no children or its first child is not a RootNodeXY.
                RootNodeXY rootNode = null;
                if (UnderlyingModel.Sentinel.ChildCount > 0)
                    rootNode = UnderlyingModel.Sentinel.GetChild(0) as RootNodeXY;
                return rootNode;
            }
        }

        // Property für Check
        public bool TreatErrAsWar
        {
            // Write-only; it reaches the renderer, which then draws the warning icon instead of
            // the error icon for nodes in error.
            set { _labelViewRenderer.TreatErrAsWar = value; }
        }

        public void NodeNameChanged(AbstractTreeTableNode node)
        {
            _listener.NodeNameChanged(node);
        }

        public void TTRaiseChanged(TreeTableModelEventArgs e)
        {
            RaiseChanged(e);
        }

        public void TTRaiseColumnsChanged()
        {
            RaiseColumnsChanged();
        }

        public void TTRaiseInserted(TreeTableModelEventArgs e)
        {
            RaiseInserted(e);
        }

        public void TTRaiseRemoved(TreeTableModelEventArgs e)
        {
            RaiseRemoved(e);
        }

        public void TTRaiseStructureChanged(TreeTableModelEventArgs e)
        {
            RaiseStructureChanged(e);
        }
    }
}
