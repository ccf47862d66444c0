/*
 * Builds the list of device connections a user can pick from, one Connection per channel and
 * target-device combination, and wraps the per-connection detail control that creates and saves
 * the actual communication settings. CreateConnectionList reads the available channels from the
 * adapter pool. Each GetXxxConnections helper then looks for one matching channel and yields zero
 * or more connections. The result is filtered by customization and by an optional ID list, and
 * finally the PC-side IDs are normalized. A Connection forwards its detail control's
 * insertion-state events until Dispose detaches the handler.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddOns;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Gui.DeviceInsertion.Common;
using Lanrovel.Gui.DeviceInsertion.Common.ChannelDetailControls;
using Lanrovel.Gui.DeviceInsertionControls.Online.ChannelDetailControls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.Gui.DeviceInsertionControls.Online
{
    internal class Connection : IDisposable
    {
        /// <summary>
        /// Passed unchanged to every TCP/IP-style detail control built here, as a default host plus
        /// an address base and a last-node range, all kept as strings.
        /// </summary>
        private const string LocalHost = "127.0.0.1";
        private const string LocalHostIpBase = "127.0.0";
        private const string LocalHostIpAddressLastNodeMin = "1";
        private const string LocalHostIpAddressLastNodeMax = "255";

        /// <summary>
        /// Raised with this Connection as sender whenever the wrapped detail control reports an
        /// insertion-state change.
        /// </summary>
        public event EventHandler<DialogStateChangedEventsArgs> InsertionStateChanged;

        #region DeviceInsertion & ConnectionEditor Parameters
        /// <summary>
        /// Settable because CleanUpEthernetWlanPcConnections rewrites it after the list is built.
        /// </summary>
        public ConnectionId PcConnectionId { get; set; }
        public ConnectionId DeviceConnectionId { get; set; }

        public IChannel Channel { get; }
        public ChannelDetailControl ChannelDetailControl { get; }
        /// <summary>
        /// Key used for the customization lookups and for the possibleConnectionList filter. All
        /// factories except the development one pass a fixed string that also serves as the initial
        /// Text.
        /// </summary>
        public string Id { get; }
        /// <summary>
        /// Starts equal to the Id (or the channel name for the development connection) and is
        /// replaced only by a non-empty customized text.
        /// </summary>
        public string Text { get; private set; }
        public bool HasAdapter { get; }
        #endregion

        #region DeviceInsertion & ConnectionEditor
        /// <summary>
        /// The detail control must not be null, since the constructor subscribes to its event at
        /// once. Every factory creates a fresh control per connection, even when several
        /// connections share one channel.
        /// </summary>
        private Connection(ConnectionId pcConnectionId,
            ConnectionId deviceConnectionId,
            IChannel channel,
            ChannelDetailControl detailsControl,
            string id,
            string text,
            bool hasAdapter)
        {
            this.PcConnectionId = pcConnectionId;
            this.DeviceConnectionId = deviceConnectionId;
            this.Channel = channel;
            this.ChannelDetailControl = detailsControl;
            this.Id = id;
            this.Text = text;
            this.HasAdapter = hasAdapter;
            // Paired with the unsubscribe in Dispose; without that call, the control keeps a
            // reference to this Connection.
            this.ChannelDetailControl.InsertionStateChanged += this.ChannelDetailControl_OnInsertionStateChangedEvent;
        }

        /// <summary>
        /// Re-raises the event with this Connection as sender, so listeners can tell which list
        /// entry changed.
        /// </summary>
        private void ChannelDetailControl_OnInsertionStateChangedEvent(object sender, DialogStateChangedEventsArgs e)
        {
            this.InsertionStateChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Checks whether every permitted communication channel is present in the connection list
        /// </summary>
        public static bool CheckConnectionList(List<Connection> connections, bool onlyTcpIpAllowed)
        {
            // Starts true and is only ever set to false, so an empty set of required names yields
            // true.
            var result = true;
            IList<string> positiveCombis;

            // In TCP/IP-only mode just one channel name is required; otherwise every channel name
            // listed in the customization must be covered.
            if (onlyTcpIpAllowed)
            {
                positiveCombis = new List<string>
                {
                    "EASY TCP/IP"
                };
            }
            else
            {
                positiveCombis = SystemManager.GetService<ICustomization>().EasyStarter.Communication.ChannelInfos.Select(channelInfo => channelInfo.Name).ToList();
            }

            foreach (var positiveConnection in positiveCombis)
            {
                // A required name counts as present if any connection's channel name contains it.
                // This is a case-sensitive substring test, not the case-insensitive prefix test
                // the factories use. Several connections sharing one channel all satisfy the same
                // name.
                var found = connections.Any(connectionToCheck => connectionToCheck.Channel.Name.Contains(positiveConnection));

                // The loop does not stop at the first miss; the outcome is the same either way.
                if (!found)
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the connections in a fixed order, and that order is the order of the returned
        /// list. restrictSingleConnection is handed to the detail controls that accept it.
        /// possibleConnectionList, when given, limits the result to those IDs.
        /// </summary>
        public static List<Connection> CreateConnectionList(bool restrictSingleConnection, List<string> possibleConnectionList = null)
        {
            var connections = new List<Connection>();
            // Materialized once, because every factory enumerates it again with FirstOrDefault.
            var availableChannels = SystemManager.GetService<ICommunicationAdapterPool>().GetAvailableChannels().ToList();
            // Defaults to false when the configuration has no value, which leaves out the four
            // extra CAN connections.
            var allowDiscontinuedConnections = SystemManager.GetService<IConfiguration>().GetValue("AllowDiscontinuedConnections", false);

            // The credentials variants of the USB and Ethernet detail controls are always
            // requested here, since both flags are passed as true.
            connections.AddRange(GetDiagnosisConnections(availableChannels));
            connections.AddRange(GetEasyUsbConnections(availableChannels, true));
            connections.AddRange(GetCanConnections(availableChannels, restrictSingleConnection, allowDiscontinuedConnections));
            connections.AddRange(GetEthernetConnections(availableChannels, restrictSingleConnection, true));
            connections.AddRange(GetOpcUaConnections(availableChannels));
            connections.AddRange(GetIpcTunnelConnections(availableChannels, restrictSingleConnection));
            connections.AddRange(GetAdsEthercatConnections(availableChannels, restrictSingleConnection));
            connections.AddRange(GetLd2AdsEthercatConnections(availableChannels, restrictSingleConnection));
            connections.AddRange(GetSimulationConnections(availableChannels));
            connections.AddRange(GetSoltanoDevelopmentConnections(availableChannels));

            // Runs before the ID filter, so a connection hidden by customization cannot be
            // restored through possibleConnectionList.
            connections = ApplyCustomization(connections);

            if (possibleConnectionList != null)
            {
                // Keeps only connections whose Id appears in the list. A null list keeps
                // everything; an empty list removes every connection. For example, with
                // ["CT_Wlan"] only the Wlan connection survives, if it exists and is visible.
                var toRemove = connections.Where(connection => possibleConnectionList.All(possibleConnectionId => possibleConnectionId != connection.Id)).ToList();

                foreach (var wrongConnection in toRemove)
                {
                    connections.Remove(wrongConnection);
                }
            }

            // Must come last, so that the Wlan check sees only the connections that actually
            // survived customization and filtering.
            CleanUpEthernetWlanPcConnections(connections);

            return connections;
        }

        /// <summary>
        /// Mutates the Connection objects in place instead of copying them.
        /// </summary>
        private static void CleanUpEthernetWlanPcConnections(IList<Connection> connections)
        {
            // The combined Ethernet/WLAN PC ID is kept only while at least one remaining
            // connection targets a Wlan device.
            var ethernetWlanConnectionNeeded = connections.Any(c => c.DeviceConnectionId == ConnectionId.Wlan);

            if (!ethernetWlanConnectionNeeded)
            {
                foreach (var connection in connections)
                {
                    if (connection.PcConnectionId == ConnectionId.EthernetWlanPc)
                    {
                        // Without any Wlan target, for example after the Wlan entry was hidden,
                        // each EthernetWlanPc connection is shown as plain Ethernet on the PC
                        // side.
                        connection.PcConnectionId = ConnectionId.Ethernet;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new list in the original order. Connections the customization marks invisible
        /// are dropped, and visible ones may get their Text replaced for the current UI language.
        /// </summary>
        private static List<Connection> ApplyCustomization(IList<Connection> connections)
        {
            var result = new List<Connection>();
            var customization = SystemManager.GetService<ICustomization>();

            foreach (var connection in connections)
            {
                if (customization.EasyStarter.Communication.IsConnectionVisible(connection.Id))
                {
                    var text = customization.EasyStarter.Communication.GetConnectionText(connection.Id, CultureSettings.Language);

                    // A null or empty customized text leaves the default Text in place.
                    if (!string.IsNullOrEmpty(text))
                    {
                        connection.Text = text;
                    }

                    result.Add(connection);
                }
            }

            return result;
        }

        private static IEnumerable<Connection> GetDiagnosisConnections(IEnumerable<IChannel> channels)
        {
            // Takes the first channel whose non-empty name starts with the prefix, ignoring case;
            // null entries and nameless channels are skipped.
            var channel = channels.FirstOrDefault(c => !String.IsNullOrEmpty(c?.Name) && c.Name.StartsWith("Lanrovel OPC Diagnostics Server", StringComparison.OrdinalIgnoreCase));
            var connections = new List<Connection>();

            if (channel != null)
            {
                // Two connections share the one channel but each gets its own detail control. Only
                // the first is marked as having an adapter.
                connections.Add(new Connection(ConnectionId.UsbPc, ConnectionId.Diagnosis, channel, new DiagnosisChannelDetailControl("CT_Usb_Diag"), "CT_Usb_Diag", "CT_Usb_Diag", true));
                connections.Add(new Connection(ConnectionId.UsbPc, ConnectionId.Usb, channel, new DiagnosisChannelDetailControl("CT_Usb_Usb"), "CT_Usb_Usb", "CT_Usb_Usb", false));
            }

            return connections;
        }

        /// <summary>
        /// Yields at most one connection.
        /// </summary>
        private static IEnumerable<Connection> GetEasyUsbConnections(IEnumerable<IChannel> channels, bool useChannelDetailControlsWithCredentials)
        {
            var channel = channels.FirstOrDefault(c => !string.IsNullOrEmpty(c?.Name) && c.Name.StartsWith("EASY USB", StringComparison.OrdinalIgnoreCase));

            var connections = new List<Connection>();

            if (channel == null)
            {
                return connections;
            }

            ChannelDetailControl channelDetailControl;

            // CreateConnectionList always passes true, so there the credentials variant is chosen.
            if (useChannelDetailControlsWithCredentials)
            {
                channelDetailControl = new UsbWithCredentialsChannelDetailControl("CT_Easy_Usb");
            }
            else
            {
                channelDetailControl = new DiagnosisChannelDetailControl("CT_Easy_Usb");
            }

            connections.Add(new Connection(ConnectionId.UsbPc, ConnectionId.Usb, channel, channelDetailControl, "CT_Easy_Usb", "CT_Easy_Usb", false));

            return connections;
        }

        /// <summary>
        /// Yields two connections when the channel exists, plus four more on the CanPc side when
        /// discontinued connections are allowed, so either zero, two or six.
        /// </summary>
        private static IEnumerable<Connection> GetCanConnections(IEnumerable<IChannel> channels, bool restrictSingleConnection, bool allowDiscontinuedConnections)
        {
            var channel = channels.FirstOrDefault(c => !String.IsNullOrEmpty(c?.Name) && c.Name.StartsWith("Lanrovel OPC Systembus Server", StringComparison.OrdinalIgnoreCase));

            var connections = new List<Connection>();

            if (channel != null)
            {
                connections.Add(new Connection(ConnectionId.UsbPc, ConnectionId.Can, channel, new CanChannelDetailControl("CT_Usb_Can", restrictSingleConnection), "CT_Usb_Can", "CT_Usb_Can", true));
                connections.Add(new Connection(ConnectionId.EthernetWlanPc, ConnectionId.Can, channel, new CanChannelDetailControl("CT_2180_Can", restrictSingleConnection), "CT_2180_Can", "CT_2180_Can", true));

                // None of these four is marked as having an adapter.
                if (allowDiscontinuedConnections)
                {
                    connections.Add(new Connection(ConnectionId.CanPc, ConnectionId.Can, channel, new CanChannelDetailControl("CT_MCCAN_Can", restrictSingleConnection), "CT_MCCAN_Can", "CT_MCCAN_Can", false));
                    connections.Add(new Connection(ConnectionId.CanPc, ConnectionId.Can, channel, new CanChannelDetailControl("CT_ISA_Can", restrictSingleConnection), "CT_ISA_Can", "CT_ISA_Can", false));
                    connections.Add(new Connection(ConnectionId.CanPc, ConnectionId.Can, channel, new CanChannelDetailControl("CT_PCI_Can", restrictSingleConnection), "CT_PCI_Can", "CT_PCI_Can", false));
                    connections.Add(new Connection(ConnectionId.CanPc, ConnectionId.Can, channel, new CanChannelDetailControl("CT_FCCAN_Can", restrictSingleConnection), "CT_FCCAN_Can", "CT_FCCAN_Can", false));
                }
            }

            return connections;
        }

        /// <summary>
        /// Yields six connections when a channel with the TCP/IP prefix exists, all with the
        /// combined Ethernet/WLAN PC ID.
        /// </summary>
        private static IEnumerable<Connection> GetEthernetConnections(IEnumerable<IChannel> channels, bool restrictSingleConnection, bool useChannelDetailControlsWithCredentials)
        {
            var channel = channels.FirstOrDefault(c => !string.IsNullOrEmpty(c?.Name) && c.Name.StartsWith("EASY TCP/IP", StringComparison.OrdinalIgnoreCase));

            var connections = new List<Connection>();

            if (channel == null)
            {
                return connections;
            }

            // The first four device types take their control from GetEthernetChannelDetailControl
            // and therefore follow the credentials flag.
            connections.Add(new Connection(ConnectionId.EthernetWlanPc, ConnectionId.Ethernet, channel, GetEthernetChannelDetailControl("CT_Ethernet", restrictSingleConnection, useChannelDetailControlsWithCredentials), "CT_Ethernet", "CT_Ethernet", false));
            connections.Add(new Connection(ConnectionId.EthernetWlanPc, ConnectionId.Profinet, channel, GetEthernetChannelDetailControl("CT_Profinet", restrictSingleConnection, useChannelDetailControlsWithCredentials), "CT_Profinet", "CT_Profinet", false));
            connections.Add(new Connection(ConnectionId.EthernetWlanPc, ConnectionId.EthernetIp, channel, GetEthernetChannelDetailControl("CT_EthernetIp", restrictSingleConnection, useChannelDetailControlsWithCredentials), "CT_EthernetIp", "CT_EthernetIp", false));
            connections.Add(new Connection(ConnectionId.EthernetWlanPc, ConnectionId.ModbusTcp, channel, GetEthernetChannelDetailControl("CT_ModbusTcp", restrictSingleConnection, useChannelDetailControlsWithCredentials), "CT_ModbusTcp", "CT_ModbusTcp", false));
            // The EtherCAT and Wlan entries always use the plain Ethernet control, whatever the
            // credentials flag says. Only the EtherCAT entry is marked as having an adapter.
            connections.Add(new Connection(ConnectionId.EthernetWlanPc, ConnectionId.EtherCat, channel, new OpcEthernetChannelDetailControl("CT_Ethernet_PrivalixSwitch_ECAT", restrictSingleConnection, LocalHost, LocalHostIpBase, LocalHostIpAddressLastNodeMin, LocalHostIpAddressLastNodeMax), "CT_Ethernet_PrivalixSwitch_ECAT", "CT_Ethernet_PrivalixSwitch_ECAT", true));
            connections.Add(new Connection(ConnectionId.EthernetWlanPc, ConnectionId.Wlan, channel, new OpcEthernetChannelDetailControl("CT_Wlan", restrictSingleConnection, LocalHost, LocalHostIpBase, LocalHostIpAddressLastNodeMin, LocalHostIpAddressLastNodeMax), "CT_Wlan", "CT_Wlan", false));

            return connections;
        }

        /// <summary>
        /// Picks the control type from the credentials flag. Both variants receive the same ID,
        /// restriction flag and local-host address parameters.
        /// </summary>
        private static ChannelDetailControl GetEthernetChannelDetailControl(string id, bool restrictSingleConnection, bool useChannelDetailControlsWithCredentials)
        {
            ChannelDetailControl channelDetailControl;

            if (useChannelDetailControlsWithCredentials)
            {
                channelDetailControl = new TcpIpWithCredentialsChannelDetailControl(id, restrictSingleConnection, LocalHost, LocalHostIpBase, LocalHostIpAddressLastNodeMin, LocalHostIpAddressLastNodeMax);
            }
            else
            {
                channelDetailControl = new OpcEthernetChannelDetailControl(id, restrictSingleConnection, LocalHost, LocalHostIpBase, LocalHostIpAddressLastNodeMin, LocalHostIpAddressLastNodeMax);
            }

            return channelDetailControl;
        }

        private static IEnumerable<Connection> GetIpcTunnelConnections(IEnumerable<IChannel> channels, bool restrictSingleConnection)
        {
            var channel = channels.FirstOrDefault(c => !String.IsNullOrEmpty(c?.Name) && c.Name.StartsWith("Lanrovel Digitec OPC Tunnel", StringComparison.OrdinalIgnoreCase));

            var connections = new List<Connection>();

            if (channel != null)
            {
                // The initializer sets the control's DeviceConnection to the same ID as the
                // connection's DeviceConnectionId, so the two stay in step.
                connections.Add(new Connection(ConnectionId.EthernetWlanPc, ConnectionId.Ethernet, channel, new GatewayIpcChannelDetailControl("CT_Ethernet_IPC", restrictSingleConnection) { DeviceConnection = ConnectionId.Ethernet }, "CT_Ethernet_IPC", "CT_Ethernet_IPC", false));
                connections.Add(new Connection(ConnectionId.EthernetWlanPc, ConnectionId.Can, channel, new GatewayIpcChannelDetailControl("CT_Ethernet_IPC_CAN", restrictSingleConnection) { DeviceConnection = ConnectionId.Can }, "CT_Ethernet_IPC_CAN", "CT_Ethernet_IPC_CAN", true));
                connections.Add(new Connection(ConnectionId.EthernetWlanPc, ConnectionId.EtherCat, channel, new GatewayIpcChannelDetailControl("CT_Ethernet_IPC_ECAT", restrictSingleConnection) { DeviceConnection = ConnectionId.EtherCat }, "CT_Ethernet_IPC_ECAT", "CT_Ethernet_IPC_ECAT", true));
            }

            return connections;
        }

        /// <summary>
        /// Yields at most one EtherCAT connection.
        /// </summary>
        private static IEnumerable<Connection> GetAdsEthercatConnections(IEnumerable<IChannel> channels, bool restrictSingleConnection)
        {
            var channel = channels.FirstOrDefault(c => !String.IsNullOrEmpty(c?.Name) && c.Name.StartsWith("Lanrovel OPC ADS Ethercat Server", StringComparison.OrdinalIgnoreCase));

            var connections = new List<Connection>();

            if (channel != null)
            {
                connections.Add(new Connection(ConnectionId.EthernetWlanPc, ConnectionId.EtherCat, channel, new AdsEthercatChannelDetailControl("CT_ADS_Ethercat", restrictSingleConnection), "CT_ADS_Ethercat", "CT_ADS_Ethercat", true));
            }

            return connections;
        }

        /// <summary>
        /// Yields at most one connection, found by a different name prefix than
        /// GetAdsEthercatConnections, so both may appear side by side.
        /// </summary>
        private static IEnumerable<Connection> GetLd2AdsEthercatConnections(IEnumerable<IChannel> channels, bool restrictSingleConnection)
        {
            var channel = channels.FirstOrDefault(c => !String.IsNullOrEmpty(c?.Name) && c.Name.StartsWith("EASY ADS EtherCAT", StringComparison.OrdinalIgnoreCase));

            var connections = new List<Connection>();

            if (channel != null)
            {
                connections.Add(new Connection(ConnectionId.EthernetWlanPc, ConnectionId.EtherCat, channel, new Ld2AdsEthercatChannelDetailControl("CT_LD2_ADS_Ethercat", restrictSingleConnection), "CT_LD2_ADS_Ethercat", "CT_LD2_ADS_Ethercat", true));
            }

            return connections;
        }

        /// <summary>
        /// The only connection with ConnectionId.All on both sides.
        /// </summary>
        private static IEnumerable<Connection> GetSimulationConnections(IEnumerable<IChannel> channels)
        {
            var channel = channels.FirstOrDefault(c => !String.IsNullOrEmpty(c?.Name) && c.Name.StartsWith("Simulation", StringComparison.OrdinalIgnoreCase));

            var connections = new List<Connection>();

            if (channel != null)
            {
                connections.Add(new Connection(
                    ConnectionId.All,
                    ConnectionId.All,
                    channel,
                    new SimulationChannelDetailControl("Simulation"),
                    "Simulation",
                    "Simulation",
                    false
                ));
            }

            return connections;
        }

        /// <summary>
        /// Unlike the other factories, this one takes the connection's Id and Text from the matched
        /// channel itself, so customization is looked up by the channel's Id.
        /// </summary>
        private static IEnumerable<Connection> GetSoltanoDevelopmentConnections(IEnumerable<IChannel> channels)
        {
            var isDevelopmentAddOnInstalled = AddOnManager.IsInstalled(AddOns.LanrovelDevelopment);
            // Every condition must hold. The exact match on "SOLTANO.Simulation" already rules out
            // "EASY USB", and if the add-on is not installed nothing is found. Here
            // CommunicationAdapter is dereferenced without a null check.
            var channel = channels.FirstOrDefault(c => !String.IsNullOrEmpty(c?.Name)
                                                       && c.CommunicationAdapter.GetType().Name.Contains("Soltano")
                                                       && !c.Name.Equals("EASY USB")
                                                       && c.Name.Equals("SOLTANO.Simulation")
                                                       && isDevelopmentAddOnInstalled);

            var connections = new List<Connection>();

            if (channel != null)
            {
                connections.Add(new Connection(
                    ConnectionId.All,
                    ConnectionId.All,
                    channel,
                    new CommonChannelDetailControl(channel.Id),
                    channel.Id,
                    channel.Name,
                    false
                ));
            }

            return connections;
        }

        private static IEnumerable<Connection> GetOpcUaConnections(IEnumerable<IChannel> channels)
        {
            // Matches on the runtime type name of the channel object, not on the channel name.
            var channel = channels.FirstOrDefault(c => c.GetType().Name.Contains("OpcUaChannel"));

            var connections = new List<Connection>();

            if (channel != null)
            {
                // Both controls are keyed by the channel's Id, while the two connections carry
                // fixed IDs of their own.
                var ethernetDetailsControl = new SingleEthernetConnectionControl(channel.Id);
                var ethercatDetailsControl = new EthercatSlaveConnectionControl(channel.Id);

                connections.Add(new Connection(ConnectionId.EthernetWlanPc, ConnectionId.Ethernet, channel, ethernetDetailsControl, "CT_Ethernet_IPC_c5xx_i950", "CT_Ethernet_IPC_c5xx_i950", false));
                connections.Add(new Connection(ConnectionId.EthernetWlanPc, ConnectionId.EtherCat, channel, ethercatDetailsControl, "CT_Ethernet_IPC_c5xx_ECAT", "CT_Ethernet_IPC_c5xx_ECAT", true));
            }

            return connections;
        }
        
        /// <summary>
        /// Delegates to the detail control, passing this connection's channel.
        /// </summary>
        public ReadOnlyCollection<IConnection> CreateConnections()
        {
            return this.ChannelDetailControl.CreateConnections(this.Channel);
        }

        /// <summary>
        /// Delegates to the detail control with this connection's channel.
        /// </summary>
        public Engineering.ConnectionManager.Contracts.Model.ConnectionInformation GetConnectionInformation()
        {
            return this.ChannelDetailControl.GetConnectionInformation(this.Channel);
        }

        /// <summary>
        /// Lets the detail control write its values into the configuration service.
        /// </summary>
        public void SaveSettings()
        {
            this.ChannelDetailControl.SaveSettings(SystemManager.GetService<IConfiguration>());
        }

        #endregion

        /// <summary>
        /// Only detaches the event relay; the detail control itself is not disposed here.
        /// </summary>
        public void Dispose()
        {
            this.ChannelDetailControl.InsertionStateChanged -= this.ChannelDetailControl_OnInsertionStateChangedEvent;
        }
    }
}
