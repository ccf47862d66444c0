/*
 * Defines the tree model and node types for the topology editor's three columns: port, neighbour
 * and neighbour port. Station nodes show a device row, and their port children show and edit the
 * peer link stored in PortData.peerPort. An edit of a port's neighbour columns goes through
 * PeerStationPortEditor and ends in TopologyConfigController.UpdatePeerPort. Port rows turn red
 * when validation fails and gray when the station's uplink peer points back at them.
 */
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.Topology;
using System;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
	
	internal class TopologyConfigModel : DefaultTreeTableModel 
	{
		internal TopologyConfigModel()
		{
			// Column 0 is the port label, and columns 1 and 2 both use the peer popup editor. The
			// final flag is set only on the neighbour columns.
			AddColumn(TopoRes.ColumnPort, HorizontalAlignment.Left, new IconLabelTreeTableViewRenderer(false), TextBoxTreeTableViewEditor.TextBox, false);
			AddColumn(TopoRes.ColumnNeighbour, HorizontalAlignment.Left, TopoValidationTreeTableViewRenderer.NormalString, new PeerStationPortEditor(), true);
			AddColumn(TopoRes.ColumnNeighbourPort, HorizontalAlignment.Left, TopoValidationTreeTableViewRenderer.NormalString, new PeerStationPortEditor(), true);
		}
	}
	
	internal class TopologyConfigStationNode : AbstractTreeNode, ITreeTableNode2, ITopologyNode
	{
        internal PNDevice SlaveConfig { get; set; }
		
		public TopologyConfigStationNode(PNDevice slaveConfig, ITreeTableModel treeTableModel, ITreeTableNode parent) : base(treeTableModel, parent)
		{
            this.SlaveConfig = slaveConfig;
		}

	    public Icon Icon { get; set; }

	    #region ITopologyNode Members

	    public TopologyNodeKey Key
	    {
	        get
	        {
	            // Stations use port number 0 in their key, which keeps them apart from port nodes
	            // of the same device.
	            return new TopologyNodeKey(SlaveConfig.guid, 0);
	        }

	    }

	    public TopologyConfigPortNode UpLinkPort { get; set; }

		public bool Expanded { get; set; }

        #endregion
        
		#region ITreeTableNode2 Members

        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    string strText = $"{SlaveConfig.deviceName} ({FormatUtil.DecodeStationname(SlaveConfig.StationName)})";
                    // Icon must be assigned before column 0 is drawn, since ToBitmap is called on
                    // it.
                    return new IconLabelTreeTableViewCellData(Icon.ToBitmap(), strText);

            }
            // Station rows show text only in column 0.
            return string.Empty;

        }

		public override void SetValue(int nColumnIndex, object value)
		{
		}

		public override bool IsEditable(int nColumnIndex)
		{
			switch(nColumnIndex)
			{
				case 0:
					return true;
				default:
					return false;
			}
		}
		public string GetToolTipText(int nColumnIndex) {
			return string.Empty;
		}
		#endregion
	}
	
	internal class TopologyConfigPortNode : AbstractTreeNode, ITreeTableNode2, ITopologyNode
	{				
		private static Icon s_icon = Strings.SubmoduleIcon;
		private static Icon s_green = TopoRes.cycle_green;
		private static Icon s_warn = TopoRes.cycle_yellow;
        private static Icon s_grey = TopoRes.cycle_grey;
		internal bool PeerInfo = false;
        internal TopologyConfigController TopoController { get; private set; }
        internal PNDevice SlaveConfig { get; private set; }
        internal PortData PortData { get; private set; }

		private TopologyConfigPortNode()
		{
		}

        public TopologyConfigPortNode(TopologyConfigController controller, PNDevice slaveConfig, PortData portData, ITreeTableModel treeTableModel, TopologyConfigStationNode parent) : base(treeTableModel, parent)
		{	
            TopoController = controller;
            SlaveConfig = slaveConfig;
            PortData = portData;
		}
		
        public TopologyConfigStationNode StationNode
        {
            get
            {
                return this.Parent as TopologyConfigStationNode;
            }
        }
        
		#region ITreeTableNode2 Members

        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    ushort number = PortData.PortNr;
                    
                    Bitmap bitmap = null;
                    // Ports that support ring configuration or are default ring ports get the grey
                    // icon.
                    if(IsRingPort)
                    {
                        bitmap = s_grey.ToBitmap();
                    }
                    else
                    {                    
                        bitmap = s_icon.ToBitmap();
                    }
                    string portName =  $"port-{number:000}";
                    // A name length of 14 adds the slot, so port 1 in slot 2 reads
                    // "port-001-00002". Otherwise it reads "port-001".
                    if(SlaveConfig.portNameLen == 14)
                    {
                        portName = $"port-{number:000}-{PortData.Slot:00000}";
                    }
                    // With PeerInfo set, the peer is appended, for example "port-001
                    // (dev.port-002)". Peer name lengths other than 8 or 14 give "(?)".
                    if (PeerInfo && PortData.peerPort != null && !string.IsNullOrEmpty(PortData.peerPort.StationName))
                    {
                        if (PortData.peerPort.peerPortNameLen == 8)
                        {
                            portName += "   (" + PortData.peerPort.StationName + $".port-{PortData.peerPort.portNr:000})";
                        }
                        else if (PortData.peerPort.peerPortNameLen == 14)
                        {
                            portName += "   (" + PortData.peerPort.StationName + $".port-{PortData.peerPort.portNr:000}-{PortData.peerPort.peerSlot:00000})";
                        }
                        else
                        {
                            portName += "(?)";
                        }
                    }
                    return new IconLabelTreeTableViewCellData(bitmap, portName);
                    
                case 1:
                    if (PortData.peerPort != null)
                    {
                        var stationName = FormatUtil.DecodeStationname(PortData.peerPort.StationName);
                        return (stationName == null) ? string.Empty : stationName;
                    }
                    return string.Empty;
                    
                case 2:
                    if(PortData.peerPort != null)
                    {
                        ushort portNumber = PortData.peerPort.portNr;
                        // Port number 0 means no peer port and shows an empty cell.
                        if (PortData.peerPort != null && portNumber > 0)
                        {
                            if (PortData.peerPort.peerPortNameLen == 8)
                            {
                                return $"port-{portNumber:000}";
                            }
                            else if (PortData.peerPort.peerPortNameLen == 14)
                            {
                                return $"port-{portNumber:000}-{PortData.peerPort.peerSlot:00000}";
                            }

                            return "(?)";
                        }
                    }
                    return string.Empty;
                    
                default:
                    return string.Empty;
            }
        }

		internal ValidationResult Validation { get; private set; }

		internal void ApplyValidation(ValidationResult validationResult)
		{
			Validation = validationResult;
			// Raises a model change for this row so the renderer repaints with the new colour and
			// tooltip.
			_model.RaiseChanged(new TreeTableModelEventArgs(Parent, Parent.GetIndex(this), this));
		}

		public override void SetValue(int nColumnIndex, object value)
		{
			switch(nColumnIndex)
			{
                case 1:
                case 2:
					// The value is the peer node returned by PeerStationPortEditor.AcceptEdit. A
					// null value or another type leaves the configuration untouched.
					TopologyConfigPortNode peerNode = value as TopologyConfigPortNode;
					if (peerNode != null)
					{
						// The peer device's portNameLen becomes the stored peer port name length,
						// which later chooses the short or slotted name format.
						TopoController.UpdatePeerPort(
							this, 
							peerNode.SlaveConfig.StationName,
							peerNode.PortData.PortNr,
							peerNode.PortData.Slot,
							peerNode.SlaveConfig.portNameLen
						);
					}
					break;
			}
		}

		public PeerStationAdapter List
		{
			get;
			set;
		}

		#endregion
		#region ITopologyNode Members

		public TopologyNodeKey Key
		{
			get
			{
				return new TopologyNodeKey(SlaveConfig.guid, PortData.PortNr);
			}
			
		}

		public bool Expanded { get; set; }

        #endregion
		public override bool IsEditable(int nColumnIndex)
		{
			switch(nColumnIndex)
			{
                case 1:
                    return true;
                case 2:
                    return true;
				case 3:
					return true;
				default:
					return false;
			}
		}
		public string GetToolTipText(int nColumnIndex) {
			switch(nColumnIndex)
			{
                case 1:
                case 2:
					// Columns 1 and 2 show the validation message when a validation result is
					// present.
					return (Validation == null) ? string.Empty : Validation.message;
				default:
					return string.Empty;
			}
		}

        internal bool IsRingPort
        {
            get
            {
                return PortData.portInfo != null &&
                    (
                        PortData.portInfo.SupportsRingportConfig ||
                        PortData.portInfo.IsDefaultRingport
                    );
            }
        }
    }

    internal class PeerStationAdapter
    {
        /// <summary>
        /// Keeps the raw station name and a decoded display form worked out once in the
        /// constructor.
        /// </summary>
        internal string stationName;
        internal string visibleStationName;
		
		internal PeerStationAdapter(string stationName)
		{
			this.stationName = stationName;
			visibleStationName = FormatUtil.DecodeStationname(stationName);
		}
		public string StationName
		{
			get
			{
				return stationName;
			}
		}
		public string VisibleStationName
		{
			get
			{
				return visibleStationName;
			}
		}
    }
	
	internal class PortAdapter 
	{
		internal PortAdapter(ushort portNr, ushort portSlot, ushort portNameLen)
		{
			PortNr = portNr;
			PortSlot = portSlot;
			PortNameLength = portNameLen;
		}
		public ushort PortNr
		{
			get; 
			private set;
		}
		public ushort PortSlot
		{
			get; 
			private set;
		}
		public ushort PortNameLength
		{
			get;
			private set;
		}
		public string Port
		{
			get
			{
				if (PortNr > 0)
				{
					// Any length other than 8 gives the slotted form, for example
					// "port-003-00001".
					if (PortNameLength == 8)
					{
						return $"port-{PortNr:000}";
					}
					else
					{
						return $"port-{PortNr:000}-{PortSlot:00000}";
					}
				}
				// Port number 0 gives an empty label.
				return string.Empty;
			}
		}
	}
	
	internal class TopoValidationTreeTableViewRenderer : LabelTreeTableViewRenderer 
	{
        public TopoValidationTreeTableViewRenderer(bool bPathEllipses) : base(bPathEllipses)
		{
		}
        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            var data = node.View.GetModelNode(node) as TopologyConfigPortNode;
            bool bridgedPort = false;
            // A port is bridged when its station's uplink port has a peer whose station name
            // (case-sensitive), port number and slot all equal this port's.
            if(data != null   && 
                data.StationNode != null && 
                data.StationNode.UpLinkPort != null &&
                data.StationNode.UpLinkPort.PortData != null
                )
            {
                var peerPortConfig = data.StationNode.UpLinkPort.PortData.peerPort;
                if(peerPortConfig != null)
                {
                    if(peerPortConfig.StationName == data.SlaveConfig.StationName && 
                        peerPortConfig.portNr == data.PortData.PortNr && 
                        peerPortConfig.peerSlot == data.PortData.Slot)
                    {
                        bridgedPort = true;
                    }
                }
            }
            // A validation result wins over the bridged state, so a failing bridged port is drawn
            // red.
            if (data != null && data.Validation != null)
			{
				return new System.Drawing.SolidBrush(Color.Red);
			}
            else if(bridgedPort)
            {
                return new System.Drawing.SolidBrush(Color.Gray);
            }
            return base.GetForeColorBrush(node, nColumnIndex);
        }
		/// <summary>
		/// One shared instance without path ellipses, used by both neighbour columns.
		/// </summary>
		static ITreeTableViewRenderer s_normalString = new TopoValidationTreeTableViewRenderer(false);

		public static ITreeTableViewRenderer NormalString
		{
			get
			{
				return s_normalString;
			}
		}

	}
	
	/// <summary>
	/// Hosts a UserControl in a drop-down through a ToolStripControlHost with all padding and
	/// margins cleared.
	/// </summary>
	internal class PopupWindow : ToolStripDropDown
    {
        private readonly UserControl content;
        private readonly ToolStripControlHost host;

        public PopupWindow(UserControl content)
        {
            if (content == null)
            {
                throw new ArgumentNullException("content");
            }

            this.content = content;

            AutoSize = true;
            DoubleBuffered = true;
            ResizeRedraw = true;

            host = new ToolStripControlHost(content);
            host.Padding = host.Margin = Padding = Margin = Padding = Padding.Empty;
            // The drop-down takes the content's old minimum size, and the content is then pinned
            // to its current size. The drop-down may grow at most 1 pixel past the content, so
            // 300x200 content allows at most 301x201.
            MinimumSize = content.MinimumSize;
            content.MinimumSize = content.Size;
            MaximumSize = new Size(content.Size.Width + 1, content.Size.Height + 1);
            content.Location = Point.Empty;
            Items.Add(host);
        }
    }
}
