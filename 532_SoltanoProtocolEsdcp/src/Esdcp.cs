/*
 * Implements ESDCP over UDP to find devices on local IPv4 networks and to set their IP
 * configuration. Every public call builds a frame, then Exchange broadcasts it on each chosen
 * local address and collects the parsed answers until the timeout. Discovery keeps Identity
 * answers whose device name matches a requested type, and reports either bare IPs or MAC, IP,
 * mask, gateway and name per device. Configuration sends ConfigSet addressed to one MAC and checks
 * the matching acknowledgement against the values sent. Frames use big-endian fields in a fixed
 * header followed by a list of options.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using Soltano.Driver.Contracts;
using Soltano.ErrorCodes;
using Soltano.Logger.Contracts;
using Soltano.Protocol.UdpIp;

namespace Soltano.Protocol.Esdcp
{
    /// <summary>
    /// Device discovery and IP configuration by ESDCP: a broadcast from the local port to the
    /// device port, answered by every device with its identity.
    /// </summary>
    public class Esdcp
    {
        /// <summary>
        /// Answers are accepted only from RemotePort, and each local address gets its own socket
        /// bound to LocalPort.
        /// </summary>
        private const int LocalPort = 3678;
        private const int RemotePort = 3677;
        private const uint FrameHeader = 0xaffebaffu;
        private const ushort Version = 0x0200;
        /// <summary>
        /// The fixed header length before the options. BuildFrame writes the magic at offset 0, the
        /// version at 4, the MAC at 6, the command at 18 and the option byte count at 20; the
        /// remaining header bytes stay zero.
        /// </summary>
        private const int HeaderSize = 54;

        private readonly ISoltanoLog _log;
        private readonly LogCat _logMask;

        public Esdcp(ISoltanoLog log, LogCat logMask)
        {
            _log = log;
            // LCDEsdcp is added to the caller's mask so every line written here is also marked
            // with the ESDCP protocol category.
            _logMask = logMask | LogCat.LCDEsdcp;
        }

        /// <summary>
        /// Returns the IP addresses of the devices whose name starts with one of the types.
        /// configData names the network: empty or "all" for every adapter, else an adapter name or
        /// local address.
        /// </summary>
        public EsdcpScanResult HandleDiscoverProtocol(int timeout, IEnumerable<string> scannableTypes, string configData)
        {
            var answers = Discover(timeout, scannableTypes, configData, out var res);
            if (res.Failed)
                return new EsdcpScanResult(res.ErrorCode);
            // Distinct merges devices that report the same address. A device without a 4-byte
            // address option contributes "" instead.
            return new EsdcpScanResult(answers.Select(a => GetIp(a, EsdcpOpt.Ipaddr)).Distinct().ToList());
        }

        public DrvScanResultExtended HandleDiscoverProtocolExtended(int timeout, IEnumerable<string> scannableTypes, string configData)
        {
            var answers = Discover(timeout, scannableTypes, configData, out var res);
            if (res.Failed)
                return new DrvScanResultExtended(res);
            return new DrvScanResultExtended(answers.Select(a =>
            {
                var device = new DrvScanResultPerDevice();
                // Renders the MAC as six uppercase hex pairs joined by dashes, for example
                // 00-1B-2C-3D-4E-5F. ParseMac accepts this same form when configuring.
                device.Items[EsdcpConfigKeys.Get("MAC")] = string.Join("-", a.Mac.Select(b => b.ToString("X2", CultureInfo.InvariantCulture)));
                device.Items[EsdcpConfigKeys.Get("IP")] = GetIp(a, EsdcpOpt.Ipaddr);
                device.Items[EsdcpConfigKeys.Get("Mask")] = GetIp(a, EsdcpOpt.Netmask);
                device.Items[EsdcpConfigKeys.Get("GTW")] = GetIp(a, EsdcpOpt.Gwaddr);
                device.Items[EsdcpConfigKeys.Get("Name")] = a.Name;
                return device;
            }).ToList());
        }

        /// <summary>
        /// Sets address, mask, gateway (and name, where given) of the device with the given MAC
        /// and checks that the device acknowledges the values.
        /// </summary>
        public DriverResult HandleConfigureProtocol(int timeout, IDictionary<string, object> configData)
        {
            _log.RNeop?.Neop("enter", timeout, configData.Count, _logMask);
            byte[] mac;
            var options = new List<EsdcpOption>();
            try
            {
                // A missing key throws KeyNotFoundException, and a malformed MAC or address throws
                // FormatException. Both end in the catch below as InvalidParameters, before
                // anything is sent.
                mac = ParseMac(configData[EsdcpConfigKeys.Get("MAC")].ToString());
                options.Add(IpOption(EsdcpOpt.Ipaddr, configData[EsdcpConfigKeys.Get("IP")]));
                options.Add(IpOption(EsdcpOpt.Netmask, configData[EsdcpConfigKeys.Get("Mask")]));
                options.Add(IpOption(EsdcpOpt.Gwaddr, configData[EsdcpConfigKeys.Get("GTW")]));
                // The name is optional and is sent as a UTF-8 string option only when present and
                // non-null.
                if (configData.TryGetValue(EsdcpConfigKeys.Get("Name"), out var name) && name != null)
                    options.Add(new EsdcpOption { Code = (byte)EsdcpOpt.Devicename, Type = (byte)EsdcpType.String, Data = Encoding.UTF8.GetBytes(name.ToString()) });
            }
            catch (Exception e) when (!(e is SoltanoDriverImplementationException))
            {
                _log.ROn?.Catch("ABORT: invalid config", e.ToString(), SoltanoErrDrv.InvalidParameters, _logMask);
                return new DriverResult(SoltanoErrDrv.InvalidParameters);
            }

            // ConfigSet carries the target MAC in its header and goes out on every working
            // adapter, because the network argument is empty.
            var answers = Exchange(BuildFrame(EsdcpCmd.ConfigSet, mac, options), timeout, "", out var res);
            if (res.Failed)
                return res;
            // Answers from other devices and other commands in the same collection window are
            // ignored.
            var answer = answers.FirstOrDefault(a => a.Mac.SequenceEqual(mac)
                && (a.Cmd == EsdcpCmd.ConfigAck || a.Cmd == EsdcpCmd.ConfigNack));
            if (answer == null)
            {
                _log.ROn?.Abort("no answer", SoltanoErrDrv.EsdcpInvalidResponse, _logMask);
                return new DriverResult(SoltanoErrDrv.EsdcpInvalidResponse);
            }
            if (answer.Cmd == EsdcpCmd.ConfigNack)
            {
                _log.ROn?.Abort("refused", SoltanoErrDrv.EsdcpConfigRefused, _logMask);
                return new DriverResult(SoltanoErrDrv.EsdcpConfigRefused);
            }
            // Only the IPv4 options are compared, so the name is not checked. An option that the
            // acknowledgement omits is accepted; only a differing value fails.
            foreach (var option in options.Where(o => o.Type == (byte)EsdcpType.Ipv4))
            {
                var given = answer.Options.FirstOrDefault(o => o.Code == option.Code);
                if (given != null && !given.Data.SequenceEqual(option.Data))
                {
                    _log.ROn?.Abort("values differ", option.Code, SoltanoErrDrv.EsdcpConfigDontMatch, _logMask);
                    return new DriverResult(SoltanoErrDrv.EsdcpConfigDontMatch);
                }
            }
            _log.RNeop?.Neop("leave", _logMask);
            return new DriverResult();
        }

        #region Frames

        /// <summary>
        /// One parsed reply. Name is filled from the first non-empty device name option and stays
        /// "" without one.
        /// </summary>
        private class EsdcpAnswer
        {
            public byte[] Mac;
            public EsdcpCmd Cmd;
            public string Name = "";
            public List<EsdcpOption> Options = new List<EsdcpOption>();
        }

        private List<EsdcpAnswer> Discover(int timeout, IEnumerable<string> scannableTypes, string configData, out DriverResult res)
        {
            // Empty type strings are dropped; if none remain, no answer matches and the list is
            // empty. "__*" matches every device name, while other types match case-insensitively
            // as name prefixes.
            var types = scannableTypes.Where(t => !string.IsNullOrEmpty(t)).ToList();
            // Discovery carries no options and leaves all six MAC bytes zero.
            var answers = Exchange(BuildFrame(EsdcpCmd.Discover, new byte[6], new EsdcpOption[0]), timeout, configData, out res);
            return answers.Where(a => a.Cmd == EsdcpCmd.Identity
                && types.Any(t => t == "__*" || a.Name.StartsWith(t, StringComparison.OrdinalIgnoreCase))).ToList();
        }

        private static byte[] BuildFrame(EsdcpCmd cmd, byte[] mac, IEnumerable<EsdcpOption> options)
        {
            // Each option becomes Code, OptionX, data length and Type, followed by the data. For
            // example, an IPv4 option takes 4+4=8 bytes, so three address options give 24 bytes, a
            // 78-byte frame, and 24 in the length field.
            var optionBytes = options.SelectMany(o => new byte[] { o.Code, o.OptionX, (byte)o.Data.Length, o.Type }.Concat(o.Data)).ToArray();
            var frame = new byte[HeaderSize + optionBytes.Length];
            PutNetOrder(frame, 0, FrameHeader, 4);
            PutNetOrder(frame, 4, Version, 2);
            Buffer.BlockCopy(mac, 0, frame, 6, 6);
            PutNetOrder(frame, 18, (uint)cmd, 2);
            PutNetOrder(frame, 20, (uint)optionBytes.Length, 2);
            Buffer.BlockCopy(optionBytes, 0, frame, HeaderSize, optionBytes.Length);
            return frame;
        }

        private EsdcpAnswer ParseAnswer(byte[] data)
        {
            // Anything shorter than a header or without the frame magic is logged and dropped;
            // Exchange then skips it.
            if (data.Length < HeaderSize || GetNetOrder(data, 0, 4) != FrameHeader)
            {
                _log.ROn?.Error("corrupt telegram", data, SoltanoErrDrv.EsdcpCorruptTelegram, _logMask);
                return null;
            }
            var answer = new EsdcpAnswer { Mac = data.Skip(6).Take(6).ToArray(), Cmd = (EsdcpCmd)GetNetOrder(data, 18, 2) };
            // The declared option length is capped by the bytes actually received. For example, a
            // length of 24 in a 70-byte datagram gives end=min(70,78)=70, so parsing never reads
            // past the buffer.
            var end = Math.Min(data.Length, HeaderSize + (int)GetNetOrder(data, 20, 2));
            var pos = HeaderSize;
            while (pos < end)
            {
                // A Nop option is a single byte with no length or type and is skipped on its own.
                if (data[pos] == (byte)EsdcpOpt.Nop)
                {
                    pos++;
                    continue;
                }
                // An option whose 4-byte head or data would cross end stops parsing; the options
                // read so far are kept.
                if (pos + 4 > end || pos + 4 + data[pos + 2] > end)
                    break;
                var option = new EsdcpOption { Code = data[pos], OptionX = data[pos + 1], Len = data[pos + 2], Type = data[pos + 3] };
                option.Data = data.Skip(pos + 4).Take(option.Len).ToArray();
                answer.Options.Add(option);
                pos += 4 + option.Len;
            }
            var name = answer.Options.FirstOrDefault(o => o.Code == (byte)EsdcpOpt.Devicename && o.Data.Length > 0);
            if (name != null)
                answer.Name = Encoding.UTF8.GetString(name.Data).TrimEnd('\0');
            return answer;
        }

        private static string GetIp(EsdcpAnswer answer, EsdcpOpt code)
        {
            // Only an option with exactly 4 data bytes counts as an address; otherwise "" is
            // returned.
            var option = answer.Options.FirstOrDefault(o => o.Code == (byte)code && o.Data.Length == 4);
            return option == null ? "" : new IPAddress(option.Data).ToString();
        }

        private static EsdcpOption IpOption(EsdcpOpt code, object value)
        {
            return new EsdcpOption { Code = (byte)code, Type = (byte)EsdcpType.Ipv4, Data = IPAddress.Parse(value.ToString()).GetAddressBytes() };
        }

        private static byte[] ParseMac(string mac)
        {
            // Every non-hex character is dropped first, so 00-1B-2C-3D-4E-5F, 00:1b:2c:3d:4e:5f
            // and 001B2C3D4E5F all give the same six bytes. Anything other than exactly 12 hex
            // digits throws.
            var hex = new string(mac.Where(Uri.IsHexDigit).ToArray());
            if (hex.Length != 12)
                throw new FormatException("MAC " + mac);
            return Enumerable.Range(0, 6).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }

        private static void PutNetOrder(byte[] data, int offset, uint value, int size)
        {
            // Writes the low size bytes most significant first. For example, 0x0200 with size 2
            // gives 0x02, 0x00.
            for (var i = 0; i < size; i++)
                data[offset + i] = (byte)(value >> (8 * (size - 1 - i)));
        }

        private static uint GetNetOrder(byte[] data, int offset, int size)
        {
            uint value = 0;
            // Reads big-endian. For example, bytes 0x02, 0x00 with size 2 give 0x0200; this is the
            // inverse of PutNetOrder.
            for (var i = 0; i < size; i++)
                value = (value << 8) | data[offset + i];
            return value;
        }

        #endregion

        #region Network

        /// <summary>
        /// Broadcasts the frame on each chosen local address and collects the answers from the
        /// device port until the timeout has passed.
        /// </summary>
        private List<EsdcpAnswer> Exchange(byte[] frame, int timeout, string network, out DriverResult res)
        {
            var answers = new List<EsdcpAnswer>();
            var locals = GetLocalAddresses(network);
            if (locals.Count == 0)
            {
                _log.ROn?.Abort("no interface", network, SoltanoErrDrv.IpNoValidInterface, _logMask);
                res = new DriverResult(SoltanoErrDrv.IpNoValidInterface);
                return answers;
            }

            var clients = new List<UdpClient>();
            try
            {
                // A local address that fails to bind or send is logged and skipped, so the other
                // adapters still take part.
                foreach (var local in locals)
                {
                    try
                    {
                        var client = ProtocolUdpIp.PrepareClient(new IPEndPoint(local.Address, LocalPort), timeout);
                        client.Send(frame, frame.Length, new IPEndPoint(GetBroadcast(local), RemotePort));
                        clients.Add(client);
                        _log.RStd?.Std("TX", local.Address, frame, _logMask);
                    }
                    catch (Exception e)
                    {
                        _log.ROn?.Catch("send failed", local.Address, e.ToString(), _logMask);
                    }
                }
                if (clients.Count == 0)
                {
                    res = new DriverResult(SoltanoErrDrv.UdpSendFailed);
                    return answers;
                }

                // One deadline covers the whole collection, so the call returns after about
                // timeout milliseconds however many devices answer.
                var end = DateTime.UtcNow.AddMilliseconds(timeout);
                var seen = new HashSet<string>();
                while (DateTime.UtcNow < end)
                {
                    var readable = clients.Select(c => c.Client).ToList();
                    // Select trims readable down to the sockets with data waiting and takes its
                    // timeout in microseconds. The remaining milliseconds are floored at 1 and
                    // multiplied by 1000.
                    Socket.Select(readable, null, null, (int)Math.Max(1, (end - DateTime.UtcNow).TotalMilliseconds) * 1000);
                    foreach (var socket in readable)
                    {
                        var client = clients.First(c => c.Client == socket);
                        var from = new IPEndPoint(IPAddress.Any, 0);
                        var data = client.Receive(ref from);
                        // Datagrams from any port other than the device port are read off the
                        // socket and then discarded.
                        if (from.Port != RemotePort)
                            continue;
                        _log.RStd?.Std("RX", from, data, _logMask);
                        var answer = ParseAnswer(data);
                        // The key is the MAC plus the command, so a device heard through two
                        // adapters is kept once per command.
                        if (answer != null && seen.Add(BitConverter.ToString(answer.Mac) + answer.Cmd))
                            answers.Add(answer);
                    }
                }
            }
            catch (Exception e)
            {
                // A receive error ends collection. The answers gathered so far are returned with
                // UdpReceiveFailed, and the public callers discard them because the result is
                // failed.
                _log.ROn?.Catch("ABORT", e.ToString(), SoltanoErrDrv.UdpReceiveFailed, _logMask);
                res = new DriverResult(SoltanoErrDrv.UdpReceiveFailed);
                return answers;
            }
            finally
            {
                // Runs on every exit path after the sockets were created, including the early
                // UdpSendFailed return.
                clients.ForEach(ProtocolUdpIp.CloseClient);
            }
            res = new DriverResult();
            return answers;
        }

        /// <summary>
        /// The broadcast address of the address's own net, so the frame leaves by that adapter.
        /// </summary>
        private static IPAddress GetBroadcast(UnicastIPAddressInformation local)
        {
            var address = local.Address.GetAddressBytes();
            var mask = local.IPv4Mask?.GetAddressBytes();
            if (mask == null || mask.Length != 4 || mask.All(b => b == 0))
                return IPAddress.Broadcast;
            return new IPAddress(address.Select((b, i) => (byte)(b | ~mask[i])).ToArray());
        }

        private static List<UnicastIPAddressInformation> GetLocalAddresses(string network)
        {
            var all = string.IsNullOrEmpty(network) || network == "all";
            // Every adapter means every working adapter but loopback; a named adapter or address
            // is taken as it is.
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => !all || (n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback))
                .SelectMany(n => n.GetIPProperties().UnicastAddresses
                    .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork && (all || n.Name == network || a.Address.ToString() == network)))
                .ToList();
        }

        #endregion
    }
}
