/*
 * Keeps an EtherNet/IP target's configured connections in its connector's host parameters.
 * ReadAllConnectionsFromConfig rebuilds EthernetIpConnection objects: each starts from the EDS
 * file's connection of the same name, or from a generic connection, and then takes the stored
 * settings, path, heartbeat and configuration data. SaveAllConnectionsToConfig writes a list back,
 * renumbering it and dropping slots beyond the new count. AddConnection and AddFirstEOConnection
 * do a read, an append and a save in that order. CreateConnectionMapping turns a connection list
 * into consecutive input and output channels and removes stale ones after them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditorCIP.Mapping;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    /// <summary>
    /// An EtherNet/IP target device: its EDS file and the connections configured in its connector
    /// (written from its callers). The connections are kept as host parameters in the layout of
    /// CIPConstants: the count at 16#10000000; connection i (from 0) with its settings
    /// (StructEthernetIPConnection) at 16#10000001 + i, its configuration data at 16#10001001 + i,
    /// its path at 16#10002001 + i and its heartbeat multiplier at 16#10003001 + i, each connection in
    /// a section named after it below the "Connections" section.
    /// </summary>
    public class EthernetIPDevice : CIPDeviceBase
    {
        /// <summary>
        /// Bit 8 of the stored connection flags. WriteSettings sets it for a generic connection,
        /// and reading uses it to keep such a connection generic even if the EDS file has a
        /// connection of the same name. Bits 0-2 hold the O-&gt;T real-time format and bits 4-6 the
        /// T-&gt;O format.
        /// </summary>
        private const uint FlagGeneric = 0x100;

        public EthernetIPDevice(IConnector con) : base(con)
        {
            _deviceType = CipEditorType.ETHERNETIP;
        }

        /// <summary>The product name of the EDS file, empty for a generic device.</summary>
        public string GetProductname() => IsGenericDevice ? string.Empty : EDSFile?.Device?.ProductName ?? string.Empty;

        /// <summary>The IP address parameter of the target as the connector holds it, empty without one.</summary>
        public string GetIP() =>
            _con != null && _con.HostParameterSet.Contains(CIPConstants.ETHERNETIP_IPADDRESS)
                ? _con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_IPADDRESS).Value ?? string.Empty
                : string.Empty;

        /// <summary>Writes the IP address parameter of the target; false without one.</summary>
        public bool SetIP(string stIp)
        {
            // The parameter is never created here. Without a connector or without the parameter,
            // nothing is written.
            if (_con == null || !_con.HostParameterSet.Contains(CIPConstants.ETHERNETIP_IPADDRESS))
                return false;
            _con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_IPADDRESS).Value = stIp;
            return true;
        }

        /// <summary>Whether the padding bits of the assembly members get I/O channels of their own (parameter 546).</summary>
        public bool IsIoChannelGenerationForPaddingBitsEnabled() =>
            _con != null && _con.HostParameterSet.Contains(CIPConstants.ETHERNETIP_IO_CHANNEL_GENERATION_FOR_PADDING_BITS)
            && string.Equals(_con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_IO_CHANNEL_GENERATION_FOR_PADDING_BITS).Value, "true", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Works on the connector passed in, not on this device's own connector. It writes
        /// upper-case "TRUE"/"FALSE", which the reading check above accepts because it ignores
        /// case.
        /// </summary>
        public void SetIoChannelGenerationForPaddingBits(IConnector con, bool bEnabled)
        {
            if (con != null && con.HostParameterSet.Contains(CIPConstants.ETHERNETIP_IO_CHANNEL_GENERATION_FOR_PADDING_BITS))
                con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_IO_CHANNEL_GENERATION_FOR_PADDING_BITS).Value = bEnabled ? "TRUE" : "FALSE";
        }

        /// <summary>Adds the EDS file's connection of that name to the configured ones; false when the file has none.</summary>
        public bool AddConnection(string stConnectionName) =>
            AddEdsConnection(connection => connection.ConnectionName == stConnectionName);

        /// <summary>Adds the EDS file's first exclusive owner connection to the configured ones.</summary>
        public bool AddFirstEOConnection() =>
            AddEdsConnection(connection => connection.EdsConnectionApplicationType == ApplicationType.EXCLUSIVEOWNER);

        /// <summary>
        /// A generic device never adds a connection. The list gets a new object filled through
        /// Clone from the first matching EDS entry, not the EDS file's own instance. The whole list
        /// is read and saved again, so the new connection lands last and is numbered count + 1.
        /// </summary>
        private bool AddEdsConnection(Func<EthernetIpConnection, bool> match)
        {
            EthernetIpConnection edsConnection = IsGenericDevice ? null : EDSFile?.ConnectionManager?.Connections.FirstOrDefault(match);
            if (edsConnection == null)
                return false;
            ArrayList connections = ReadAllConnectionsFromConfig(_con);
            var connection = new EthernetIpConnection(null);
            connection.Clone(edsConnection);
            connections.Add(connection);
            SaveAllConnectionsToConfig(_con, connections);
            return true;
        }

        /// <summary>
        /// The connections configured in the connector: each is the EDS file's connection of its
        /// section's name (a generic connection where there is none) with the stored settings, path and
        /// configuration data. Empty without a count parameter; reading stops at the first missing
        /// settings parameter.
        /// </summary>
        public ArrayList ReadAllConnectionsFromConfig(IConnector con)
        {
            ArrayList connections = new ArrayList();
            if (con == null || !con.HostParameterSet.Contains(CIPConstants.CIP_NUMBEROFCONNECTIONS))
                return connections;
            // An unparsable count leaves 0, so the loop does not run and the result is empty.
            uint.TryParse(con.HostParameterSet.GetParameter(CIPConstants.CIP_NUMBEROFCONNECTIONS).Value, out uint uiCount);
            // For a generic device there is no EDS file, so every connection read here becomes a
            // generic one.
            CIPEDSFile eds = IsGenericDevice ? null : EDSFile;
            for (int i = 0; i < uiCount; i++)
            {
                // Reading stops at the first missing slot, so a count larger than the stored slots
                // gives a shorter list, and later slots are not read.
                if (!con.HostParameterSet.Contains(CIPConstants.ETHERNETIP_FIRSTCONNECTION + i))
                    break;
                IParameter settings = con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_FIRSTCONNECTION + i);
                uint uiFlags = Sub(settings, CIPConstants.ETHERNETIP_CONNECTION_CONNECTIONFLAGS);
                // The section name is the connection name; it is the key used to find the matching
                // EDS connection.
                string stName = settings.Section?.Name ?? string.Empty;
                EthernetIpConnection edsConnection = (uiFlags & FlagGeneric) != 0 ? null
                    : eds?.ConnectionManager?.Connections.FirstOrDefault(c => c.ConnectionName == stName);
                var connection = new EthernetIpConnection(eds);
                if (edsConnection != null)
                    connection.Clone(edsConnection);
                else
                {
                    connection.GenericConnection();
                    connection.ConnectionName = stName;
                    connection.HelpString = settings.Section?.Description ?? string.Empty;
                }
                // Connections are numbered by slot from 1, whatever number they were saved with.
                connection.ConnectionNumber = (ushort)(i + 1);
                // WriteSettings stores Rpi multiplied by 1000, and this divides by 1000 again.
                // Integer division drops the remainder, so a stored 10500 reads as 10.
                connection.Rpi = Sub(settings, CIPConstants.ETHERNETIP_CONNECTION_RPI) / 1000;
                connection.TimeoutMultiplier = (byte)Sub(settings, CIPConstants.ETHERNETIP_CONNECTION_TIMEOUTMULTIPLIER);
                connection.ApplicationType = (ApplicationType)Sub(settings, CIPConstants.ETHERNETIP_CONNECTION_APPLICATIONTYPE);
                // The sizes are taken from the large forward open values. WriteSettings also
                // writes the standard forward open values, but they are not read back.
                connection.OtNetworkConnectionParameters = new NetworkConnectionParameters(Sub(settings, CIPConstants.ETHERNETIP_LARGE_CONNECTION_OTCONNECTIONPARAMS));
                connection.ToNetworkConnectionParameters = new NetworkConnectionParameters(Sub(settings, CIPConstants.ETHERNETIP_LARGE_CONNECTION_TOCONNECTIONPARAMS));
                connection.OtSize = connection.OtNetworkConnectionParameters.Size;
                connection.ToSize = connection.ToNetworkConnectionParameters.Size;
                uint uiTransport = Sub(settings, CIPConstants.ETHERNETIP_CONNECTION_TRANSPORTTYPE);
                // In the transport byte, bit 7 is the direction, bits 4-6 are the production
                // trigger and the low nibble is the transport class. For example, 0x91 gives
                // SERVER and trigger 1.
                connection.Direction = (uiTransport & 0x80) != 0 ? ConnectionDirection.SERVER : ConnectionDirection.CLIENT;
                connection.ProductionTriggerType = (TransmissionTriggerType)((uiTransport >> 4) & 0x7);
                // Only generic connections rebuild TriggerAndTransport from the stored byte. For
                // 0x91 that is class 1 and trigger 1, giving (1<<1)|(1<<17) = 0x20002.
                if (connection.IsGenericConnection)
                    connection.TriggerAndTransport = (1u << (int)(uiTransport & 0xF)) | (1u << (16 + (int)connection.ProductionTriggerType));
                connection.TransmissionInhibitScanner = Sub(settings, CIPConstants.ETHERNETIP_CONNECTION_TRANSMISSIONINHIBITSCANNER);
                connection.TransmissionInhibitTarget = Sub(settings, CIPConstants.ETHERNETIP_CONNECTION_TRANSMISSIONINHIBITTARGET);
                // Decodes the same flag layout that WriteSettings builds: bits 0-2 and bits 4-6.
                // The generic bit was already used above.
                connection.OtRealTimeFormat = (RealTimeFormatType)(uiFlags & 0x7);
                connection.ToRealTimeFormat = (RealTimeFormatType)((uiFlags >> 4) & 0x7);

                // The path is optional. When it parses as an ANSI symbol, its text also becomes
                // the connection tag.
                if (con.HostParameterSet.Contains(CIPConstants.ETHERNETIP_FIRSTCONNECTIONPATH + i))
                {
                    connection.ConnectionPath = new EPath();
                    connection.ConnectionPath.SetEPath(con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_FIRSTCONNECTIONPATH + i).Value ?? string.Empty, true);
                    if (connection.ConnectionPath.IsSymbolANSI)
                        connection.ConnectionTag = connection.ConnectionPath.ToString();
                }
                // A missing or unparsable heartbeat parameter leaves the connection's own
                // heartbeat multiplier unchanged.
                if (con.HostParameterSet.Contains(CIPConstants.ETHERNETIP_FIRSTCONNECTIONHEARTBEATMULTIPLIER + i)
                    && uint.TryParse(con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_FIRSTCONNECTIONHEARTBEATMULTIPLIER + i).Value, out uint uiHeartbeat))
                    connection.HeartbeatMultiplier = uiHeartbeat;
                // The stored CONFIG1SIZE says where the proxy configuration bytes end and the
                // target configuration bytes begin.
                if (con.HostParameterSet.Contains(CIPConstants.ETHERNETIP_FIRSTCONNECTIONCONFIGDATA + i))
                    ReadConfigData(connection, con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_FIRSTCONNECTIONCONFIGDATA + i).Value,
                        Sub(settings, CIPConstants.ETHERNETIP_CONNECTION_CONFIG1SIZE));
                connections.Add(connection);
            }
            return connections;
        }

        /// <summary>
        /// Writes the connections into the connector's host parameters, numbering them from 1, and
        /// removes the parameters and sections of connections beyond the new count. Nothing is written
        /// without the parameter set's sections or without a count parameter.
        /// </summary>
        public void SaveAllConnectionsToConfig(IConnector con, ArrayList connections)
        {
            if (con == null || connections == null)
                return;
            // If the host parameter set is not an IParameterSet2, nothing is written. Otherwise
            // the top "Connections" section is fetched, or created when missing.
            IParameterSet2 hostparams = con.HostParameterSet as IParameterSet2;
            IParameterSection2 topsection = hostparams?.GetOrCreateSection(null, CIPConstants.CIP_CONNECTION_SECTION, CIPConstants.CIP_CONNECTION_SECTION_DESCRIPTION);
            if (topsection == null || !con.HostParameterSet.Contains(CIPConstants.CIP_NUMBEROFCONNECTIONS))
                return;
            IParameter count = con.HostParameterSet.GetParameter(CIPConstants.CIP_NUMBEROFCONNECTIONS);
            // The old count is read before it is overwritten, so slots left over from a longer
            // list can be removed. For example, with 5 saved and 3 passed in, slots 3 and 4 are
            // removed.
            int.TryParse(count.Value, out int nSaved);
            count.Value = connections.Count.ToString();
            for (int i = connections.Count; i < nSaved; i++)
                RemoveConnection(con, topsection, i);

            IStringTable table = hostparams.StringTable;
            for (int i = 0; i < connections.Count; i++)
            {
                var connection = (EthernetIpConnection)connections[i];
                // The objects in the caller's list are changed: they are renumbered here, and
                // WriteSettings also sets their network parameter sizes.
                connection.ConnectionNumber = (ushort)(i + 1);
                IParameter settings = con.HostParameterSet.Contains(CIPConstants.ETHERNETIP_FIRSTCONNECTION + i)
                    ? con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_FIRSTCONNECTION + i) : null;
                // A connection whose name or help changed gets its parameters and section anew.
                if (settings != null && (settings.Section?.Name != connection.ConnectionName || settings.Section?.Description != connection.HelpString))
                {
                    RemoveConnection(con, topsection, i);
                    settings = null;
                }
                // A slot that was kept reuses its section. Otherwise a new subsection is named
                // after the connection with its help text as description; reading later matches
                // the EDS connection by this name.
                IParameterSection2 section = settings?.Section as IParameterSection2
                    ?? topsection.AddSubSection(table.CreateStringRef("", "", connection.ConnectionName), table.CreateStringRef("", "", connection.HelpString), -1);

                // The settings parameter has the connection struct type. Because SetSub skips
                // sub-elements the type lacks, WriteSettings only fills members that exist.
                if (settings == null)
                    settings = hostparams.AddParameter(CIPConstants.ETHERNETIP_FIRSTCONNECTION + i, table.CreateStringRef("", "", "Connection Settings"), table.CreateStringRef("", "", ""),
                        AccessRight.Read, AccessRight.Read, ChannelType.None, CIPConstants.LOCAL_TYPES + CIPConstants.STRUCTETHERNETIPCONNECTION, section);
                WriteSettings(settings, connection);

                // The path parameter is replaced on every save so its array type matches the path
                // length. A path of size 0 leaves no parameter, which reading allows.
                string stPath = connection.ConnectionPath.GetIECArray(out uint uiPathSize);
                SetSub(settings, CIPConstants.ETHERNETIP_CONNECTION_CONNECTIONPATHSIZE, uiPathSize);
                ReplaceArray(hostparams, table, section, CIPConstants.ETHERNETIP_FIRSTCONNECTIONPATH + i, CIPConstants.ETHERNETIP_CONNECTION_PATH, stPath, uiPathSize);

                // Proxy bytes come first, then target bytes, and both sizes are stored so
                // ReadConfigData can split them again. For example, proxy {01,02} and target {FF}
                // are stored as "[16#01,16#02,16#FF]" with CONFIG1SIZE 2, CONFIG2SIZE 1 and type
                // ARRAY[0..2] OF BYTE.
                List<byte> config1 = connection.ProxyConfigAssembly?.GetData() ?? new List<byte>();
                List<byte> config2 = connection.TargetConfigAssembly?.GetData() ?? new List<byte>();
                SetSub(settings, CIPConstants.ETHERNETIP_CONNECTION_CONFIG1SIZE, (uint)config1.Count);
                SetSub(settings, CIPConstants.ETHERNETIP_CONNECTION_CONFIG2SIZE, (uint)config2.Count);
                byte[] config = config1.Concat(config2).ToArray();
                ReplaceArray(hostparams, table, section, CIPConstants.ETHERNETIP_FIRSTCONNECTIONCONFIGDATA + i, "Configuration Data",
                    config.Length == 0 ? string.Empty : "[" + string.Join(",", config.Select(b => "16#" + b.ToString("X2"))) + "]", (uint)config.Length);

                // The heartbeat parameter is created only once and kept after that; its value is
                // overwritten on each save.
                long heartbeatId = CIPConstants.ETHERNETIP_FIRSTCONNECTIONHEARTBEATMULTIPLIER + i;
                if (!con.HostParameterSet.Contains(heartbeatId))
                    hostparams.AddParameter(heartbeatId, table.CreateStringRef("", "", "Heartbeat Multiplier"), table.CreateStringRef("", "", ""),
                        AccessRight.Read, AccessRight.Read, ChannelType.None, CIPConstants.STANDARD_TYPES + "UDINT", section);
                con.HostParameterSet.GetParameter(heartbeatId).Value = connection.HeartbeatMultiplier.ToString();
            }
        }

        /// <summary>
        /// Creates the I/O channels of the connections, inputs from 16#10010000 and outputs from
        /// 16#10020000: member by member for a connection whose assemblies list their members, else
        /// as byte and word channels; channels left from a longer configuration are removed.
        /// </summary>
        public void CreateConnectionMapping(IConnector con, ArrayList connections)
        {
            if (con == null || connections == null)
                return;
            // The next free input and output ids are passed by ref through each creator, so each
            // connection's channels follow directly after the previous connection's.
            long lInput = CIPConstants.ETHERNETIP_FIRSTINPUTCHANNEL;
            long lOutput = CIPConstants.ETHERNETIP_FIRSTOUTPUTCHANNEL;
            foreach (EthernetIpConnection connection in connections)
            {
                // Channels are created member by member only when an assembly lists parameters and
                // the connection is not generic. Otherwise byte and word channels cover the sizes.
                bool bMembers = (connection.ProducingAssembly?.AssemblyParameters.Count ?? 0) > 0
                    || (connection.ConsumingAssembly?.AssemblyParameters.Count ?? 0) > 0;
                BaseMappingCreator creator = bMembers && !connection.IsGenericConnection
                    ? new CipParameterMappingCreator(con, true)
                    : (BaseMappingCreator)new SingleTypeMappingCreator(con);
                creator.CreateMapping(connection, ref lInput, ref lOutput);
            }
            // After the last channel used, every following id still present is removed, up to the
            // first gap.
            RemoveChannels(con, lInput);
            RemoveChannels(con, lOutput);
        }

        private static void RemoveChannels(IConnector con, long lChannel)
        {
            // Stops at the first channel id not in the set. With each channel it also removes the
            // online and offline parameters that belong to that channel id.
            for (; con.HostParameterSet.Contains(lChannel); lChannel++)
            {
                con.HostParameterSet.RemoveParameter(lChannel);
                con.HostParameterSet.RemoveParameter(AssemblyParameter.CalculateOnlineParamIdByChannelId(lChannel, false));
                con.HostParameterSet.RemoveParameter(AssemblyParameter.CalculateOfflineParamIdByChannelId(lChannel));
            }
        }

        private void WriteSettings(IParameter settings, EthernetIpConnection connection)
        {
            // Sizes above 65535 are clamped before they go into the connection's own network
            // parameters, which are changed in place.
            connection.OtNetworkConnectionParameters.Size = (ushort)Math.Min(connection.OtSize, ushort.MaxValue);
            connection.ToNetworkConnectionParameters.Size = (ushort)Math.Min(connection.ToSize, ushort.MaxValue);
            SetSub(settings, CIPConstants.ETHERNETIP_CONNECTION_CONNECTIONNUMBER, connection.ConnectionNumber);
            SetSub(settings, CIPConstants.ETHERNETIP_CONNECTION_RPI, connection.Rpi * 1000);
            SetSub(settings, CIPConstants.ETHERNETIP_CONNECTION_TIMEOUTMULTIPLIER, connection.TimeoutMultiplier);
            SetSub(settings, CIPConstants.ETHERNETIP_CONNECTION_APPLICATIONTYPE, (uint)connection.ApplicationType);
            SetSub(settings, CIPConstants.ETHERNETIP_CONNECTION_OTCONNECTIONPARAMS, connection.OtNetworkConnectionParameters.ForwardOpenValue);
            SetSub(settings, CIPConstants.ETHERNETIP_CONNECTION_TOCONNECTIONPARAMS, connection.ToNetworkConnectionParameters.ForwardOpenValue);
            SetSub(settings, CIPConstants.ETHERNETIP_LARGE_CONNECTION_OTCONNECTIONPARAMS, connection.OtNetworkConnectionParameters.LargeForwardOpenValue);
            SetSub(settings, CIPConstants.ETHERNETIP_LARGE_CONNECTION_TOCONNECTIONPARAMS, connection.ToNetworkConnectionParameters.LargeForwardOpenValue);
            // The transport type byte of the forward open: direction, production trigger, transport class.
            uint uiClass = connection.SupportedTransportClasses.Class1 || !connection.SupportedTransportClasses.Class0 ? 1u : 0u;
            // The class is 1 when Class1 is supported or when Class0 is not, and 0 only when
            // Class0 is supported without Class1. For example, SERVER with trigger 2 and class 1
            // gives 0x80|0x20|0x1 = 0xA1.
            uint uiTransport = (connection.Direction == ConnectionDirection.SERVER ? 0x80u : 0u) | ((uint)connection.ProductionTriggerType << 4) | uiClass;
            SetSub(settings, CIPConstants.ETHERNETIP_CONNECTION_TRANSPORTTYPE, uiTransport);
            SetSub(settings, CIPConstants.ETHERNETIP_CONNECTION_TRANSMISSIONINHIBITSCANNER, connection.TransmissionInhibitScanner);
            SetSub(settings, CIPConstants.ETHERNETIP_CONNECTION_TRANSMISSIONINHIBITTARGET, connection.TransmissionInhibitTarget);
            // For example, O->T format 1 and T->O format 3 on a generic connection give
            // 0x1|0x30|0x100 = 0x131.
            uint uiFlags = (uint)connection.OtRealTimeFormat | ((uint)connection.ToRealTimeFormat << 4) | (connection.IsGenericConnection ? FlagGeneric : 0);
            SetSub(settings, CIPConstants.ETHERNETIP_CONNECTION_CONNECTIONFLAGS, uiFlags);
        }

        /// <summary>Splits the stored configuration data into the proxy's and the target's configuration assembly.</summary>
        private static void ReadConfigData(EthernetIpConnection connection, string stValue, uint uiConfig1Size)
        {
            // Data that cannot be converted counts as empty. The proxy part is limited to the
            // bytes present, so a stored size of 4 with 3 bytes gives the proxy all 3 bytes and
            // the target none.
            byte[] data = CIPHelper.ConvertStringToByteArray(stValue ?? string.Empty) ?? new byte[0];
            int nConfig1 = (int)Math.Min(uiConfig1Size, (uint)data.Length);
            if (connection.ProxyConfigAssembly != null && nConfig1 > 0)
            {
                // The data goes into a clone that replaces the connection's assembly reference,
                // not into the assembly instance it held before.
                connection.ProxyConfigAssembly = (CIPAssembly)connection.ProxyConfigAssembly.Clone();
                connection.ProxyConfigAssembly.SetData(data.Take(nConfig1).ToList());
            }
            if (connection.TargetConfigAssembly != null && data.Length > nConfig1)
            {
                connection.TargetConfigAssembly = (CIPAssembly)connection.TargetConfigAssembly.Clone();
                connection.TargetConfigAssembly.SetData(data.Skip(nConfig1).ToList());
            }
        }

        /// <summary>Adds the array parameter anew, so its type fits the current length; an empty value removes it.</summary>
        private static void ReplaceArray(IParameterSet2 hostparams, IStringTable table, IParameterSection2 section, long lId, string stName, string stValue, uint uiLength)
        {
            // The parameter is always removed first, and length 0 leaves none. Otherwise it is
            // added again with an exact type; for example, length 3 gives "ARRAY[0..2] OF BYTE".
            if (hostparams.Contains(lId))
                hostparams.RemoveParameter(lId);
            if (uiLength == 0)
                return;
            IParameter param = hostparams.AddParameter(lId, table.CreateStringRef("", "", stName), table.CreateStringRef("", "", ""),
                AccessRight.Read, AccessRight.Read, ChannelType.None, CIPConstants.STANDARD_TYPES + string.Format("ARRAY[0..{0}] OF BYTE", uiLength - 1), section);
            if (param != null)
                param.Value = stValue;
        }

        private static void RemoveConnection(IConnector con, IParameterSection2 topsection, int i)
        {
            // The section is found through the settings parameter, so it must be fetched before
            // that parameter is removed.
            IParameterSection section = con.HostParameterSet.Contains(CIPConstants.ETHERNETIP_FIRSTCONNECTION + i)
                ? con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_FIRSTCONNECTION + i).Section : null;
            con.HostParameterSet.RemoveParameter(CIPConstants.ETHERNETIP_FIRSTCONNECTION + i);
            con.HostParameterSet.RemoveParameter(CIPConstants.ETHERNETIP_FIRSTCONNECTIONCONFIGDATA + i);
            con.HostParameterSet.RemoveParameter(CIPConstants.ETHERNETIP_FIRSTCONNECTIONPATH + i);
            con.HostParameterSet.RemoveParameter(CIPConstants.ETHERNETIP_FIRSTCONNECTIONHEARTBEATMULTIPLIER + i);
            if (section != null)
                topsection.RemoveSubSection(section);
        }

        /// <summary>
        /// A missing sub-element or an unparsable value reads as 0, so absent settings decode as
        /// zero fields.
        /// </summary>
        private static uint Sub(IParameter settings, string stName) =>
            settings.HasSubElements && settings.SubElements.Contains(stName) && uint.TryParse(settings.SubElements[stName].Value, out uint uiValue) ? uiValue : 0;

        private static void SetSub(IParameter settings, string stName, uint uiValue)
        {
            // Sub-elements that the parameter's type lacks are skipped without error.
            if (settings != null && settings.HasSubElements && settings.SubElements.Contains(stName))
                settings.SubElements[stName].Value = uiValue.ToString();
        }
    }
}
