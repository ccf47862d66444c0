/*
 * Lets the user pick a neighbour port for a row in the topology tree through an in-place popup.
 * BeginEdit builds a TopologyPopupControl for the port row and places it next to the clicked cell,
 * inside the view. AcceptEdit reads the chosen port back from that same popup and returns it as
 * the edit value. TopologyConfigPortNode.SetValue expects that value to be a
 * TopologyConfigPortNode.
 */
using PELTELOR.ElreVia.Controls.API;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Connector;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.ProfinetIO.Topology;
using PELTELOR.ElreVia.ProfinetIO.Util;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    internal class PeerStationPortEditor : ITreeTableViewEditor
    {
        #region ITreeTableViewEditor Members

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            // The node can be detached from its view by the time editing starts, so no popup is
            // built then.
            if (node.View == null)
            {
                return null;    // Editor was lost 
            }
            var data = node.View.GetModelNode(node) as TopologyConfigPortNode;
            if (data != null)
            {
                // inUpdate stays true while the controller writes peer data into the
                // configuration. Opening a popup in that window would show a half-updated state,
                // so null is returned instead.
                if (!data.TopoController.inUpdate)
                {
                    TopologyPopupControl content = new TopologyPopupControl();
                    content.Init(data);
                    UserControl popup = content;
                    TreeTableView view = node.View;
                    Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.WholeCell);
                    bounds.Size = popup.Size;
                    // The popup takes its own size and starts 3 pixels left of and 14 pixels above
                    // the cell's top-left corner.
                    Rectangle newBounds = new Rectangle(bounds.X - 3, bounds.Y - 14, bounds.Width, bounds.Height);

                    popup.Bounds = newBounds;
                    popup.Font = view.Font;
                    popup.ForeColor = view.ForeColor;

                    // check that we're not below or at the bottom/right of the control. If so adjust it. 
                    Point result = popup.Location;
                    if (view.Size.Height < result.Y + popup.Size.Height)
                    {
                        result.Y = view.Size.Height - popup.Size.Height;
                    }
                    if (result.Y < 0)
                    {
                        result.Y = 0;
                    }
                    // Leaves 5 pixels plus a vertical scrollbar width free on the right. With a
                    // view 400 wide, a popup 200 wide and a 17 pixel scrollbar, X is capped at
                    // 400-200-5-17 = 178.
                    if (view.Size.Width < result.X + popup.Size.Width + 5 + SystemInformation.VerticalScrollBarWidth)
                    {
                        result.X = view.Size.Width - popup.Size.Width - 5 - SystemInformation.VerticalScrollBarWidth;
                    }
                    if (result.X < 0)
                    {
                        result.X = 0;
                    }
                    popup.Location = result;
                    return popup;
                }
            }
            return null;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            TopologyConfigPortNode selectedPeerNode = null;
            var data = node.View.GetModelNode(node) as TopologyConfigPortNode;
            if (data != null)
            {
                // Any other control type, or a row that is not a port row, yields null as the edit
                // value.
                if (control is TopologyPopupControl)
                {
                    TopologyPopupControl popup = control as TopologyPopupControl;
                    selectedPeerNode = popup.SelectedPeerNode;
                    return selectedPeerNode;
                }
            }
            return null;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // Returns false for every cell and column.
            return false;
        }

        #endregion
    }
}
