/*
 * Discovers devices on the local IPv4 networks and sets their IP settings by UDP broadcast,
 * sending from local port 3678 to port 3677 and listening for replies on 3678. Configure must run
 * first, because it stores the settings that every public operation reads and passes them on to
 * the UDP transport. Each public operation starts a receive task before it broadcasts, awaits both
 * tasks, and throws if no interface could send. Discovery replies are then parsed, filtered by
 * device type and host address, and returned as address strings or as full network settings. A
 * set-IP request is answered by a single reply, which is checked for acceptance and for matching
 * values.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp
{
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    public class EsdcpScan : Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp.Contracts.IEsdcpScan, System.IDisposable
    {
        private const int LocalPort = 3678;
        private const int RemotePort = 3677;

        private readonly System.Net.IPEndPoint endpointAnyLocal;
        private readonly Lanrovel.Logging.Contracts.ILog log;
        private readonly Lanrovel.Communication.Ld2.Service.Driver.Transport.UdpIp.Contracts.IUdpTransport udp;

        /// <summary>
        /// Null until Configure is called; each public operation checks it and throws
        /// InvalidOperationException while it is still unset.
        /// </summary>
        private Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp.Contracts.IEsdcpConfiguration config;

        public EsdcpScan(Lanrovel.Communication.Ld2.Service.Driver.Transport.UdpIp.Contracts.IUdpTransport udp, Lanrovel.Logging.Contracts.ILog log)
        {
            this.endpointAnyLocal = new System.Net.IPEndPoint(System.Net.IPAddress.Any, EsdcpScan.LocalPort);

            this.udp = udp;
            this.log = log;
            log.Create(".ctor").Level(Lanrovel.Logging.Contracts.LogLevel.Information).Text(this.ToString).Text(Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp.Resources.TextData.EsdcpScanInstanceCreated).Write();
        }

        public void Configure(Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp.Contracts.IEsdcpConfiguration configuration)
        {
            // Stored before the transport is configured so the scan and set paths can read the
            // timeouts, the interface option and the device types.
            this.config = configuration;
            this.udp.Configure(configuration);
            configuration.LogSettings(this.log);
        }

        public void Dispose()
        {
            // The injected transport is disposed here, so the instance must not be used after
            // Dispose.
            this.udp.Dispose();
            this.log.Create(nameof(this.Dispose)).Level(Lanrovel.Logging.Contracts.LogLevel.Information).Text(this.ToString).Text(Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp.Resources.TextData.EsdcpScanDisposed).Write();
        }

        [SuppressMessage("ApiDesign", "RS0030:Do not use banned APIs", Justification = "Required logging")]
        public async System.Threading.Tasks.Task<string[]> FindAllIpAddressesAsync()
        {
            if (this.config == null)
            {
                throw new System.InvalidOperationException(Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp.Resources.TextData.ErrorMissingConfig);
            }

            Lanrovel.Logging.Contracts.ILogExpression row = this.log.Create(nameof(this.FindAllIpAddressesAsync)).Level(Lanrovel.Logging.Contracts.LogLevel.Debug).Text(this.ToString).Text(Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp.Resources.TextData.EsdcpScanFindAllIpAddressesStart).StartSpan();

            // The receive task is started before the broadcast so that replies arriving right
            // after the send are not missed.
            System.Threading.Tasks.Task<EsdcpAnswer[]> responseTask = this.ReceiveScanResponseAsync();

            System.Threading.Tasks.Task<bool> isSendOk = this.DoBroadcastAsync(Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp.SendHelper.BuildDiscoverFrame(), row);
            // The receive task runs for the full scan timeout even when the send fails, so a
            // failed send is reported only after that wait.
            await System.Threading.Tasks.Task.WhenAll(responseTask, isSendOk).ConfigureAwait(false);

            // False means no interface address was found or every send from one failed.
            if (!isSendOk.Result)
            {
                throw new Lanrovel.Communication.Ld2.Service.Driver.Contracts.SoltanoException(Lanrovel.Communication.Ld2.Service.Driver.Contracts.SoltanoError.IpNoValidInterface);
            }

            // The parsed answers are filtered down to known device types and usable host addresses
            // before they are joined into the log line.
            string[] result = [.. this.GetIpAddresses(responseTask.Result)];
            row.Text(Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp.Resources.TextData.EsdcpScanFindAllIpAddressesEnd, result.Length).Text(string.Join(", ", result)).Write();
            return result;
        }

        [SuppressMessage("ApiDesign", "RS0030:Do not use banned APIs", Justification = "Required logging")]
        public async System.Threading.Tasks.Task<Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results.DeviceScanResultExtended> FindAllNetworkSettingsAsync()
        {
            if (this.config == null)
            {
                throw new System.InvalidOperationException(Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp.Resources.TextData.ErrorMissingConfig);
            }

            Lanrovel.Logging.Contracts.ILogExpression row = this.log.Create(nameof(this.FindAllNetworkSettingsAsync)).Level(Lanrovel.Logging.Contracts.LogLevel.Debug).Text(this.ToString).Text(Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp.Resources.TextData.EsdcpScanFindAllSettingsStart).StartSpan();

            System.Threading.Tasks.Task<EsdcpAnswer[]> responseTask = this.ReceiveScanResponseAsync();

            System.Threading.Tasks.Task<bool> isSendOk = this.DoBroadcastAsync(Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp.SendHelper.BuildDiscoverFrame(), row);
            await System.Threading.Tasks.Task.WhenAll(responseTask, isSendOk).ConfigureAwait(false);

            if (!isSendOk.Result)
            {
                throw new Lanrovel.Communication.Ld2.Service.Driver.Contracts.SoltanoException(Lanrovel.Communication.Ld2.Service.Driver.Contracts.SoltanoError.IpNoValidInterface);
            }

            // Applies the same filters as the address-only scan but keeps the gateway, name, MAC
            // and mask of each device.
            System.Collections.Generic.List<Lanrovel.Communication.Ld2.Shared.Contracts.IEthernetScanResult> result = this.GetScanResults(responseTask.Result);
            row.Text(Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp.Resources.TextData.EsdcpScanFindAllSettingsEnd, result.Count).Text(string.Join(", ", result.Select(r => r.ToLogString()))).Write();
            return new Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results.DeviceScanResultExtended(result);
        }

        [SuppressMessage("ApiDesign", "RS0030:Do not use banned APIs", Justification = "Required logging")]
        public async System.Threading.Tasks.Task SetIpAddressAsync(Lanrovel.Communication.Ld2.Shared.Contracts.ISetIpDeviceConfiguration configData)
        {
            if (this.config == null)
            {
                throw new System.InvalidOperationException(Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp.Resources.TextData.ErrorMissingConfig);
            }

            // The span logs the target MAC together with the requested address, mask and gateway.
            Lanrovel.Logging.Contracts.ILogExpression row = this.log.Create(nameof(this.SetIpAddressAsync)).Level(Lanrovel.Logging.Contracts.LogLevel.Debug).Text(this.ToString).Text(Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp.Resources.TextData.EsdcpScanSetIpAddress, configData.KeyMacAddress.ToHexString(), configData.ValueIpAddress.ToIpAddressString(), configData.ValueSubnetMask.ToIpAddressString(), configData.ValueGateway.ToIpAddressString()).StartSpan();

            // Waits for a single configuration reply rather than collecting replies for a fixed
            // time as discovery does.
            System.Threading.Tasks.Task<byte[]> responseTask = this.ReceiveConfigureResponseAsync();

            System.Threading.Tasks.Task<bool> isSendOk = this.DoBroadcastAsync(Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp.SendHelper.BuildConfigSetFrame(configData), row);
            await System.Threading.Tasks.Task.WhenAll(responseTask, isSendOk).ConfigureAwait(false);

            // Written before the checks below so that a send failure or a rejected reply still
            // leaves the span in the log. If either task faults, the await rethrows first and this
            // line is skipped.
            row.Write();

            if (!isSendOk.Result)
            {
                throw new Lanrovel.Communication.Ld2.Service.Driver.Contracts.SoltanoException(Lanrovel.Communication.Ld2.Service.Driver.Contracts.SoltanoError.IpNoValidInterface);
            }

            // Reached only after at least one send succeeded and a non-empty reply arrived.
            EsdcpScan.CheckSetIpResponseForError(responseTask.Result, configData);
        }

        public override string ToString() => Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp.Resources.TextData.ToStringEsdcpScan;

        private static void CheckSetIpResponseForError(byte[] result, Lanrovel.Communication.Ld2.Shared.Contracts.ISetIpDeviceConfiguration configData)
        {
            // The reply is parsed as a configuration response. Any command other than acknowledged
            // or rejected counts as an invalid response.
            EsdcpAnswer answer = new EsdcpAnswer(result, 65535, EsdcpCommand.ConfigResp);
            switch (answer.Command)
            {
                case EsdcpCommand.ConfigAcknowledged:
                    break;
                case EsdcpCommand.ConfigRejected:
                    throw new Lanrovel.Communication.Ld2.Service.Driver.Contracts.SoltanoException(Lanrovel.Communication.Ld2.Service.Driver.Contracts.SoltanoError.EsdcpConfigRefused);
                default:
                    throw new Lanrovel.Communication.Ld2.Service.Driver.Contracts.SoltanoException(Lanrovel.Communication.Ld2.Service.Driver.Contracts.SoltanoError.EsdcpInvalidResponse);
            }

            // The echoed settings are compared only when the reply is longer than 54; a shorter
            // acknowledged reply is accepted as it is.
            if (answer.Length > 54)
            {
                // IsSame is called with a count of 4, so the four IPv4 bytes echoed by the device
                // are checked against the requested address. The mask and gateway checks below
                // work the same way.
                if (!answer.IpAddress.IsSame(configData.ValueIpAddress, 4))
                {
                    throw new Lanrovel.Communication.Ld2.Service.Driver.Contracts.SoltanoException(Lanrovel.Communication.Ld2.Service.Driver.Contracts.SoltanoError.EsdcpConfigDontMatch);
                }

                if (!answer.SubnetMask.IsSame(configData.ValueSubnetMask, 4))
                {
                    throw new Lanrovel.Communication.Ld2.Service.Driver.Contracts.SoltanoException(Lanrovel.Communication.Ld2.Service.Driver.Contracts.SoltanoError.EsdcpConfigDontMatch);
                }

                if (!answer.DefaultGateway.IsSame(configData.ValueGateway, 4))
                {
                    throw new Lanrovel.Communication.Ld2.Service.Driver.Contracts.SoltanoException(Lanrovel.Communication.Ld2.Service.Driver.Contracts.SoltanoError.EsdcpConfigDontMatch);
                }
            }
        }

        /// <summary>
        /// A null or empty device name never matches. An entry of "__*" matches any name, and any
        /// other non-empty entry matches as a case-insensitive prefix, so the entry "ab" accepts
        /// the name "AB-200".
        /// </summary>
        private static bool IsKnownType(string deviceType, System.Collections.Generic.IEnumerable<string> types)
        {
            if (string.IsNullOrEmpty(deviceType))
            {
                return false;
            }

            return types.FirstOrDefault(s => !string.IsNullOrEmpty(s) && (s == "__*" || deviceType.StartsWith(s, System.StringComparison.OrdinalIgnoreCase))) != null;
        }

        private static bool IsValidHostAddress(System.Net.IPAddress ip)
        {
            if (System.Net.IPAddress.IsLoopback(ip))
            {
                return false;
            }

            byte[] bytes = ip.GetAddressBytes();
            if (bytes[0] == 0 || bytes[0] == 127 || bytes[0] == 255)
            {
                return false;
            }

            return bytes[3] != 0 && bytes[3] != 255;
        }

        [SuppressMessage("ApiDesign", "RS0030:Do not use banned APIs", Justification = "Required logging")]
        private async System.Threading.Tasks.Task<bool> DoBroadcastAsync(byte[] data, Lanrovel.Logging.Contracts.ILogExpression row)
        {
            // A null, empty or "all" option uses every suitable interface. Any other value must
            // equal an interface name exactly.
            string networkOption = this.config.EsdcpScanOption;
            System.Net.IPEndPoint target = new System.Net.IPEndPoint(System.Net.IPAddress.Broadcast, EsdcpScan.RemotePort);

            bool allNetworks = string.IsNullOrEmpty(networkOption) || networkOption == "all";

            // Gathers the IPv4 unicast addresses of the interfaces that pass
            // IsInterfaceValidForEsdcp, so an interface with two IPv4 addresses yields two sends.
            System.Net.NetworkInformation.UnicastIPAddressInformation[] ipList = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces().Where(x => (allNetworks || networkOption == x.Name) && this.IsInterfaceValidForEsdcp(x)).SelectMany(x => x.GetIPProperties().UnicastAddresses).Where(i => i.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork).ToArray();
            if (ipList.Length == 0)
            {
                // No usable address makes the caller throw IpNoValidInterface.
                return false;
            }

            int cnt = 0;
            foreach (System.Net.NetworkInformation.UnicastIPAddressInformation ip in ipList)
            {
                try
                {
                    Lanrovel.Communication.Ld2.Service.Driver.Transport.UdpIp.Contracts.IUdpLocalEndpoint ep = this.udp.GetEndpoint(new System.Net.IPEndPoint(ip.Address, EsdcpScan.LocalPort));
                    await ep.SendAsync(target, data).ConfigureAwait(false);
                    cnt++;
                }
                catch (System.Exception e)
                {
                    // A failure on one address is logged on the span, and the loop goes on to the
                    // next address instead of ending the broadcast.
                    row.Error(e);
                }
            }

            // A single successful send is enough for the operation to go ahead.
            return cnt > 0;
        }

        private System.Collections.Generic.IEnumerable<string> GetIpAddresses(System.Collections.Generic.IEnumerable<EsdcpAnswer> answers)
        {
            string[] scanTypes = [.. this.GetScanTypes()];
            // Answers must be valid and of a known type. The address bytes are then turned into an
            // IPAddress, checked by IsValidHostAddress and returned as strings.
            return answers.Where(a => a.IsValid && IsKnownType(a.DeviceName, scanTypes)).Select(a => new System.Net.IPAddress(a.IpAddress)).Where(IsValidHostAddress).Select(a => a.ToString()).ToList();
        }

        private System.Collections.Generic.List<Lanrovel.Communication.Ld2.Shared.Contracts.IEthernetScanResult> GetScanResults(System.Collections.Generic.IEnumerable<EsdcpAnswer> answers)
        {
            string[] scanTypes = [.. this.GetScanTypes()];
            // OfType only widens each EthernetScanResult to the interface type so the list matches
            // the return type.
            return answers.Where(a => a.IsValid && IsKnownType(a.DeviceName, scanTypes) && IsValidHostAddress(new System.Net.IPAddress(a.IpAddress))).Select(a => new Lanrovel.Communication.Ld2.Shared.EthernetScanResult { DefaultGateway = a.DefaultGateway.ToIpAddressString(), DeviceName = a.DeviceName, IpAddress = a.IpAddress.ToIpAddressString(), MacAddress = a.MacAddress, SubnetMask = a.SubnetMask.ToIpAddressString() }).OfType<Lanrovel.Communication.Ld2.Shared.Contracts.IEthernetScanResult>().ToList();
        }

        /// <summary>
        /// Configured types come first. For "  X1, ,X2" the list becomes X1 and X2, with the
        /// built-in defaults appended and exact duplicates removed by the case-sensitive Distinct.
        /// </summary>
        private System.Collections.Generic.IEnumerable<string> GetScanTypes() => this.config.EsdcpDetectableTypes.Split(',').Select(s => s.Trim()).Where(s => !string.IsNullOrWhiteSpace(s)).Concat(Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp.Constants.ScanTypesDefault).Distinct();

        /// <summary>
        /// An interface qualifies only if it is up, supports multicast, has IPv4 properties and is
        /// not the loopback interface.
        /// </summary>
        private bool IsInterfaceValidForEsdcp(System.Net.NetworkInformation.NetworkInterface networkInterface)
        {
            if (networkInterface.OperationalStatus != System.Net.NetworkInformation.OperationalStatus.Up)
            {
                return false;
            }

            if (!networkInterface.SupportsMulticast)
            {
                return false;
            }

            // Returning here avoids reading Index from IPv4 properties that are missing.
            if (networkInterface.GetIPProperties().GetIPv4Properties() == null)
            {
                return false;
            }

            int idx = networkInterface.GetIPProperties().GetIPv4Properties().Index;
            return System.Net.NetworkInformation.NetworkInterface.LoopbackInterfaceIndex != idx;
        }

        private async System.Threading.Tasks.Task<byte[]> ReceiveConfigureResponseAsync()
        {
            // Uses the configure timeout, which is separate from the scan timeout, with both read
            // as milliseconds.
            System.TimeSpan timeout = System.TimeSpan.FromMilliseconds(this.config.EsdcpConfigureTimeout);

            Lanrovel.Communication.Ld2.Service.Driver.Transport.UdpIp.Contracts.IUdpLocalEndpoint e = this.udp.GetEndpoint(this.endpointAnyLocal);
            // Accepts a reply from any address as long as it comes from remote port 3677.
            Lanrovel.Communication.Ld2.Service.Driver.Transport.UdpIp.Contracts.DataReceivedArguments res = await e.ReceiveAsync(timeout, new System.Net.IPEndPoint(System.Net.IPAddress.Any, EsdcpScan.RemotePort)).ConfigureAwait(false);

            // Empty data is treated as the timeout signal and turned into UdpRxTimeout.
            if (res.Data.Length == 0)
            {
                throw new Lanrovel.Communication.Ld2.Service.Driver.Contracts.SoltanoException(Lanrovel.Communication.Ld2.Service.Driver.Contracts.SoltanoError.UdpRxTimeout);
            }

            return res.Data;
        }

        private async System.Threading.Tasks.Task<EsdcpAnswer[]> ReceiveScanResponseAsync()
        {
            System.TimeSpan scanTimeout = System.TimeSpan.FromMilliseconds(this.config.EsdcpScanTimeout);

            Lanrovel.Communication.Ld2.Service.Driver.Transport.UdpIp.Contracts.IUdpLocalEndpoint e = this.udp.GetEndpoint(this.endpointAnyLocal);
            // Collects every datagram that arrives within the scan timeout, so discovery always
            // lasts the full timeout however many devices answer.
            Lanrovel.Communication.Ld2.Service.Driver.Transport.UdpIp.Contracts.DataReceivedArguments[] res = await e.CollectFixedTime(scanTimeout).ConfigureAwait(false);
            // Datagrams not sent from port 3677 are dropped. The rest are parsed as identity
            // answers, and their validity is checked later by the callers.
            EsdcpAnswer[] answers = [.. res.Where(a => a.Endpoint.Port == EsdcpScan.RemotePort).Select(a => new EsdcpAnswer(a.Data, 54, EsdcpCommand.Identity))];
            return answers;
        }
    }
}
