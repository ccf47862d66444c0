using System;
using System.Collections.Generic;
using System.ComponentModel;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.GSDML;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// The port page's model (PortConfigControl): one port of a controller or device with its peer (station, port,
    /// slot and port name length), cable and MAU type, and its options (deactivated, auto negotiation off, DCP and
    /// peer-to-peer boundaries), with what the port and its interface support. Written from the port page, the
    /// device options and redundancy pages and the port submodule page. A change raises PropertyChanged while
    /// EnableEvents is on; SaveData writes the port into the connector (the peer through the topology, the options
    /// into the port's check parameter).
    /// </summary>
    internal class PortViewModel : INotifyPropertyChanged
    {
        /// <summary>The cable lengths offered (m); the delay stored is six times the length.</summary>
        private static readonly uint[] CableLengths = { 0, 50, 100, 1000 };

        private PNIOConfig pnConfig;
        private PNDevice device;
        private PDevConfig pdev;
        private PortSubmoduleItemBaseT builtinPort;
        private bool isController;

        private string peerStation = string.Empty;
        private ushort peerPort;
        private uint cableDelay;
        private ushort mauType;
        private bool portDisabled;
        private bool autoNegDisabled;
        private byte dcpBoundary;
        private byte peerToPeerBoundary;

        public event PropertyChangedEventHandler PropertyChanged;

        internal PortViewModel()
        {
            EnableEvents = true;
            Cables = new List<CableLengthAdapter>();
            foreach (uint length in CableLengths)
                Cables.Add(new CableLengthAdapter(length));
            DefaultCable = Cables[0];
            MauTypes = MAUTypeAdapter.CreateList();
            DefaultMAUType = MauTypes[0];
            PeerStations = new List<PeerStationAdapter>();
            PeerPorts = new List<PortAdapter>();
        }

        internal PortData portData { get; private set; }

        internal bool EnableEvents { get; set; }

        internal List<CableLengthAdapter> Cables { get; private set; }
        internal CableLengthAdapter DefaultCable { get; private set; }
        internal List<MAUTypeAdapter> MauTypes { get; private set; }
        internal MAUTypeAdapter DefaultMAUType { get; private set; }
        internal List<PeerStationAdapter> PeerStations { get; private set; }
        internal List<PortAdapter> PeerPorts { get; private set; }

        /// <summary>Takes the port of that device (under that controller) with its current peer and options.</summary>
        internal void Init(PNIOConfig pnConfig, PNDevice device, PDevConfig pdev, PortData port, PortSubmoduleItemBaseT builtinPort, bool isController)
        {
            this.pnConfig = pnConfig;
            this.device = device;
            this.pdev = pdev;
            this.builtinPort = builtinPort;
            this.isController = isController;
            this.portData = port;
            TakePeer(port.peerPort);
            PeerStations = TopologyConfigUtil.GetPeerStations(pnConfig, device);
            PeerPorts = new TopologyConfigUtil().GetPeerPorts(pnConfig, peerStation);
        }

        private void TakePeer(PeerPortConfig peer)
        {
            if (peer == null)
                return;
            peerStation = peer.StationName ?? string.Empty;
            peerPort = peer.portNr;
            PeerPortSlot = peer.peerSlot;
            PeerPortNameLen = peer.peerPortNameLen;
            cableDelay = peer.CableDelay;
            mauType = peer.MAUType;
            portDisabled = peer.PortDisabled;
            autoNegDisabled = peer.AutoNegDisabled;
            dcpBoundary = peer.DCP_Boundary;
            peerToPeerBoundary = peer.PeerToPeer_Boundary;
        }

        /// <summary>Reads the port's peer and options again from the connector (its check parameter).</summary>
        internal void Reload(IConnector con)
        {
            ParameterSetAdapterReader(con);
            PeerPorts = new TopologyConfigUtil().GetPeerPorts(pnConfig, peerStation);
            OnPropertyChanged(string.Empty);
        }

        private void ParameterSetAdapterReader(IConnector con)
        {
            DeviceEditor.Util.ParameterSetAdapter ps = new DeviceEditor.Util.ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            PeerPortConfig peer = portData.backup ? PDevConfig.ReadPortConfig2(portData.portSubmoduleNr, ps) : PDevConfig.ReadPortConfig(portData.portSubmoduleNr, ps);
            if (peer != null)
            {
                portData.peerPort = peer;
                portData.PeerStationName = peer.StationName;
                portData.PeerPortNr = peer.portNr;
                TakePeer(peer);
            }
        }

        /// <summary>Writes the peer (and the peer's side, through the topology) and the port's options into the device.</summary>
        internal void SaveData(IConnector con)
        {
            ushort nameLen = PeerPortNameLen == 0 ? (ushort)8 : PeerPortNameLen;
            new TopologyConfigUtil().UpdatePeerPortConfig(pnConfig, device, portData, peerStation, peerPort, PeerPortSlot, nameLen,
                string.IsNullOrEmpty(peerStation) ? (uint?)null : cableDelay);
            SubModuleData2.UpdatePortConfigOptions(con, portData.portSubmoduleNr, portDisabled, autoNegDisabled, dcpBoundary, peerToPeerBoundary, portData.backup);
        }

        #region peer

        internal string PeerStation
        {
            get { return peerStation; }
            set
            {
                peerStation = value ?? string.Empty;
                PeerPorts = new TopologyConfigUtil().GetPeerPorts(pnConfig, peerStation);
                peerPort = 0;
                OnPropertyChanged("PeerStation");
            }
        }

        internal ushort PeerPort
        {
            get { return peerPort; }
            set { peerPort = value; OnPropertyChanged("PeerPort"); }
        }

        internal ushort PeerPortSlot { get; set; }
        internal ushort PeerPortNameLen { get; set; }

        internal uint CableDelay
        {
            get { return cableDelay; }
            set { cableDelay = value; OnPropertyChanged("CableDelay"); }
        }

        internal ushort MAUType
        {
            get { return mauType; }
            set { mauType = value; OnPropertyChanged("MAUType"); }
        }

        #endregion

        #region options

        internal bool PortDisabled
        {
            get { return portDisabled; }
            set { portDisabled = value; OnPropertyChanged("PortDisabled"); }
        }

        internal bool AutoNegDisabled
        {
            get { return autoNegDisabled; }
            set { autoNegDisabled = value; OnPropertyChanged("AutoNegDisabled"); }
        }

        internal byte DCP_Boundary
        {
            get { return dcpBoundary; }
            set { dcpBoundary = value; OnPropertyChanged("DCP_Boundary"); }
        }

        internal byte PeerToPeer_Boundary
        {
            get { return peerToPeerBoundary; }
            set { peerToPeerBoundary = value; OnPropertyChanged("PeerToPeer_Boundary"); }
        }

        #endregion

        #region what the port supports

        private PortInfo PortInfo { get { return portData != null ? portData.portInfo : null; } }
        private InterfaceInfo InterfaceInfo { get { return pdev != null ? pdev.interfaceInfo : null; } }

        /// <summary>A cable length is given only towards a peer station.</summary>
        internal bool IsCableLengthEnabled { get { return !string.IsNullOrEmpty(peerStation); } }

        internal bool IsCheckMAUTypeEnabled { get { return PortInfo != null && PortInfo.CheckMAUTypeSupported; } }

        internal bool IsPortPortDeactivationSupported { get { return PortInfo != null && PortInfo.PortDeactivationSupported && !isController; } }

        /// <summary>Auto negotiation is switched off only for a checked MAU type other than automatic.</summary>
        internal bool IsAdjustMAUTypeEnabled { get { return IsCheckMAUTypeEnabled && mauType != 0; } }

        internal bool IsDCP_BoundarySupported { get { return InterfaceInfo != null && InterfaceInfo.DCP_BoundarySupported; } }

        internal bool IsPTP_BoundarySupported { get { return InterfaceInfo != null && InterfaceInfo.PTP_BoundarySupported; } }

        /// <summary>The interface's protocols: bit 0 LLDP, bit 1 PTCP.</summary>
        internal bool IsLLDPSupported { get { return InterfaceInfo != null && (InterfaceInfo.SupportedProtocols & 1) != 0; } }

        internal bool IsPTCPSupported { get { return InterfaceInfo != null && (InterfaceInfo.SupportedProtocols & 2) != 0; } }

        #endregion

        protected void OnPropertyChanged(string name)
        {
            if (EnableEvents && PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>A MAU type of the port page's list: its code and the name shown.</summary>
    internal class MAUTypeAdapter
    {
        internal MAUTypeAdapter(ushort mauType, string text)
        {
            MAUType = mauType;
            DisplayText = text;
        }

        internal ushort MAUType { get; private set; }

        public string DisplayText { get; private set; }

        /// <summary>Automatic (negotiated) first, then the fixed MAU types of PROFINET's copper and fibre ports.</summary>
        internal static List<MAUTypeAdapter> CreateList()
        {
            return new List<MAUTypeAdapter>
            {
                new MAUTypeAdapter(0, "Automatic"),
                new MAUTypeAdapter(0x10, "100BASE-TXFD"),
                new MAUTypeAdapter(0x12, "100BASE-FXFD"),
                new MAUTypeAdapter(0x1E, "1000BASE-TFD"),
            };
        }
    }
}
