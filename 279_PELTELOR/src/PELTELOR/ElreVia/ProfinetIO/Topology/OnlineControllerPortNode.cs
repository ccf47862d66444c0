/*
 * A tree-table row for one online controller port that flags when the configured neighbour differs
 * from the neighbour found online, plus a label renderer that highlights such differences. The
 * node's constructor compares the configured peer in PortData with the online peer station and
 * port and stores the result in Different. GetValue then supplies the port, neighbour and
 * neighbour-port cells. The renderer maps each view node back to its model node through
 * View.GetModelNode. It reads Different on PortViewNode and OnlineControllerPortNode to pick
 * orange colours, and italicizes station cells whose edited values differ from the scan info.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Microsoft.Win32;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.ProfinetIO.Topology;
using Logger = PELTELOR.ElreVia.ProfinetIO.Logger;
using PELTELOR.ElreVia.Controls.LabelTreeTableView;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProfinetIO.Topology
{
    /// <summary>
    /// online boundary node which shows the difference of port configuration ->  update port configuration
    /// </summary>
    internal class OnlineControllerPortNode : AbstractTreeNode
    {
        /// <summary>
        /// Shared by all instances; column 0 converts it to a bitmap on each call.
        /// </summary>
        private static System.Drawing.Icon s_icon = Strings.SubmoduleIcon;
        private static System.Drawing.Icon s_green = TopoRes.cycle_green;
        private static System.Drawing.Icon s_warn = TopoRes.cycle_yellow;
        private static System.Drawing.Icon s_grey = TopoRes.cycle_grey;
        /// <summary>
        /// online port data
        /// </summary>
        internal Data.PortData PortData { get; private set; }
        /// <summary>
        /// online neighbour device name
        /// </summary>
        internal string PeerStationReal { get; private set; }
        /// <summary>
        /// online neighbour port number
        /// </summary>
        internal ushort PeerPortReal { get; private set; }
        /// <summary>
        /// port configurations are Different
        /// </summary>
        internal bool Different { get; set; }
        /// <exclude />
        public OnlineControllerPortNode(Data.PortData portData, string peerStationReal, ushort peerPortReal,
            TopologyModel treeTableModel, ITreeTableNode parent)
            : base(treeTableModel, parent)
        {
            PortData = portData;
            PeerStationReal = peerStationReal;
            PeerPortReal = peerPortReal;

            // Different is only computed when the model asks for peer differences; otherwise it
            // stays false unless a caller sets it.
            if (treeTableModel.ShowPeerConfigDifference)
            {
                // A configured empty peer with an online peer port counts as different: peerPort
                // null and PeerPortReal 2 gives true. With a configured peer, port numbers must
                // match and station names are compared ignoring case, so "Dev-A" against "dev-a"
                // on port 1 both sides gives false.
                Different = ((PortData.peerPort == null && PeerPortReal > 0) ||
                    (PortData.peerPort != null &&
                        (PortData.PeerPortNr != PeerPortReal ||
                            !String.Equals(PortData.PeerStationName, PeerStationReal,
                                    StringComparison.InvariantCultureIgnoreCase))));
            }
        }

        /// <exclude />
        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    {
                        ushort portNr = this.PortData.PortNr;
                        // The format pads the port number to three digits, so port 1 shows as
                        // "port-001".
                        return new IconLabelTreeTableViewCellData(s_icon.ToBitmap(), String.Format("port-{0:000}", portNr));
                    }
                case 1:
                    return PeerStationReal;
                case 2:
                    // The neighbour port cell stays empty when no online neighbour name exists,
                    // even if PeerPortReal is nonzero.
                    if (!string.IsNullOrEmpty(PeerStationReal))
                    {
                        return String.Format("port-{0:000}", PeerPortReal);
                    }
                    else
                        return string.Empty;
                default:
                    return String.Empty;
            }
        }

        /// <exclude />
        public override void SetValue(int nColumnIndex, object value) { }

    }

    /// <summary>
    /// renderer of Device Editor nodes label in the tree
    /// </summary>
    internal class DiffLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// One shared renderer instance, built without path ellipses, is exposed through
        /// NormalString.
        /// </summary>
        private static ITreeTableViewRenderer s_normalString = new DiffLabelTreeTableViewRenderer(false);
        /// <summary>
        /// renderer for node
        /// </summary>
        public static ITreeTableViewRenderer NormalString { get { return s_normalString; } }

        /// <exclude />
        public DiffLabelTreeTableViewRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        {
        }
        /// <summary>
        /// set the font color of the node
        /// </summary>
        /// <param name="node">the node</param>
        /// <param name="nColumnIndex">column index of the node</param>
        /// <returns>font color</returns>
        protected override System.Drawing.Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            ITreeTableNode modelNode = node.View.GetModelNode(node);
            PortViewNode portNode = modelNode as PortViewNode;
            // Both kinds of port node get orange text when Different; every other node falls back
            // to the base colour.
            if (portNode != null && portNode.Different)
            {
                return new System.Drawing.SolidBrush(Color.Orange);
            }
            OnlineControllerPortNode cPortNode = modelNode as OnlineControllerPortNode;
            if (cPortNode != null && cPortNode.Different)
            {
                return new System.Drawing.SolidBrush(Color.Orange);
            }

            return base.GetForeColorBrush(node, nColumnIndex);
        }

        /// <summary>
        /// set the back color of the node
        /// </summary>
        /// <param name="node">the node</param>
        /// <param name="nColumnIndex">column index of the node</param>
        /// <returns>back color</returns>
        protected override System.Drawing.Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            ITreeTableNode modelNode = node.View.GetModelNode(node);
            PortViewNode portNode = modelNode as PortViewNode;
            // A differing PortViewNode gets an orange background only when IsEmptyPeer is set;
            // otherwise it uses the base brush and skips the controller-port check in the else
            // branch.
            if (portNode != null && portNode.Different)
            {
                if (portNode.IsEmptyPeer)
                    return new System.Drawing.SolidBrush(Color.Orange);
            }
            else
            {
                OnlineControllerPortNode cPortNode = modelNode as OnlineControllerPortNode;
                // An orange background marks a differing controller port that has no online
                // neighbour name.
                if (cPortNode != null && cPortNode.Different && string.IsNullOrEmpty(cPortNode.PeerStationReal))
                {
                    return new System.Drawing.SolidBrush(Color.Orange);
                }
            }
            return base.GetBackColorBrush(node, nColumnIndex);
        }

        /// <summary>
        /// set the font style of the node
        /// </summary>
        /// <param name="node">the node</param>
        /// <param name="nColumnIndex">column index of the node</param>
        /// <returns>font style</returns>
        protected override System.Drawing.FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            ITreeTableNode modelNode = node.View.GetModelNode(node);
            StationViewNode stationNode = node.View.GetModelNode(node) as StationViewNode;
            if (stationNode != null && CheckDifferent(stationNode, nColumnIndex))
            {
                // Italic is added to the base style rather than replacing it, so bold or other
                // flags from the base renderer are kept.
                FontStyle style = base.GetFontStyle(node, nColumnIndex);
                style |= System.Drawing.FontStyle.Italic;
                return style;
            }

            return base.GetFontStyle(node, nColumnIndex);
        }

        private bool CheckDifferent(StationViewNode stationNode, int nColumnIndex)
        {
            // Each cell compares the edited temporary value with the value from the device scan,
            // so a cell turns italic once the user's entry no longer matches the device.
            PNScanInfo info = stationNode.TopoScanItem.slave.scanInfo;
            switch (nColumnIndex)
            {
                case 0:
                    // Station names match ignoring case, so a change of case alone does not mark
                    // the cell.
                    return !String.Equals(stationNode.StationNameTemp, info.StationName,
                                StringComparison.InvariantCultureIgnoreCase);
                case 1:
                    return !ScanData.IsEqual(stationNode.IPAddressTemp, info.IPAddress);
                case 2:
                    return !ScanData.IsEqual(stationNode.SubnetMaskTemp, info.SubnetMask);
            }
            // Columns other than name, IP address and subnet mask are never marked as different.
            return false;
        }


    }
}
