/*
 * Connects to a device over TCP/IP at an Ethernet address and runs the GCI layer of the base class
 * on top of that link. The constructor parses the connection string into address, port and id, may
 * read the device's MAC address, and loads the ping and connect timeouts from the configuration.
 * Each Connect overload first opens the bus through ConnectBus and then starts GCI. On any failure
 * it resets EthernetNrtProperties to an empty instance. Frames then pass through TransmitRqstFrame
 * and ReceiveRespFrame, which share _tcpIp and the last transmit time. Disconnect and Dispose stop
 * GCI before DisconnectBus closes the TCP object and drops it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Soltano.Driver.Common;
using Soltano.Driver.Common.Gci;
using Soltano.Driver.Contracts;
using Soltano.ErrorCodes;
using Soltano.Logger.Contracts;
using Soltano.Protocol.Gci;
using Soltano.Protocol.Ip;
using Soltano.Protocol.TcpIp;

namespace Soltano.Driver.EthernetNrt
{
    public class LinkEthernetNrt : LinkUsingGci, ILinkEthernetNrt

    {
        // Normal Real Time Ethernet port
        private const int CPortNrtEthernet = 9410;

        private readonly IPAddress _ipAddress;
        private readonly int _port;
        /// <summary>
        /// Created anew by every ConnectBus call that reaches the TCP step and set to null by
        /// DisconnectBus, so it is null before the first connect and after a disconnect.
        /// </summary>
        private ProtocolTcpIp _tcpIp;

        public PhysicalAddress MacAddr { get; }
        public EthernetNrtProperties EthernetNrtProperties;

        /// <summary>
        /// Set after each transmit so ReceiveRespFrame can log how long a response took, measured
        /// from the last request.
        /// </summary>
        private DateTime _txTime;

        // ==========
        // ConnectBus

        private const int UsePingDefault = 1;
        /// <summary>
        /// Read from "UsePing" in the constructor. ConnectBus clears it when the first ping fails
        /// but the TCP connect still succeeds.
        /// </summary>
        private bool _usePing;
        private const int PingTimeoutDefault = 4000;
        /// <summary>
        /// Keeps the configured ping timeout unchanged for logging, while _pingTimeout may be
        /// recalibrated.
        /// </summary>
        private readonly int _pingTimeoutConfig;
        private const int PingTimeoutFactor = 5;
        /// <summary>
        /// After the first successful ping this becomes five times the measured round trip, with a
        /// floor of 50 ms. For example, 8 ms gives 40, raised to 50, and 20 ms gives 100.
        /// </summary>
        private int _pingTimeout;
        /// <summary>
        /// True until the first ConnectBus call that completes a TCP connect. Only that call
        /// calibrates the timeouts and may disable ping.
        /// </summary>
        private bool _initialConnect = true;
        private const int ConnectTimeoutDefault = 2000;
        private const int ConnectTimeoutFactor = 2;
        /// <summary>
        /// After the initial connect this becomes twice the measured connect duration; a 300 ms
        /// connect gives 600 ms.
        /// </summary>
        private int _connectTimeout;

        // Connect NRT Ethernet
        // ====================

        public bool ArpFailed = true;

        public LinkEthernetNrt(
            DriverCommon driverParent,
            string connection,
            Dictionary<string, string> configData,
            bool readMac,
            ISoltanoLog log,
            out DriverResult res
        ) : base(driverParent,
            configData, log,
            LogCat.CommonEthernetParam)
        {
            Log.RNeop?.Neop("create", connection,
                LogMask);

            // Assigned before parsing because the parser reads and may overwrite the port through
            // its ref argument.
            _port = CPortNrtEthernet;

            string id;
            res = IpHelper.GetIpAndPortAndSetId(connection,
                out _ipAddress, ref _port, out id,
                Log, LogMask);
            Id = id;

            // read Mac Addr without Arp the first time Lanrovel_i500 Ethernet2serial
            if ((((DriverEthernetNrt) DriverParent)
                                       .VerifyGciPropertiesByMac ==
                 1) & readMac) // i500_2_Serial_V1_8
            {
                // Reached only when the parent driver's VerifyGciPropertiesByMac setting is 1 and
                // readMac is true. ArpFailed then records whether the read returned a real
                // address.
                MacAddr =
                    IpHelper.ReadMacAddr(_ipAddress,
                        Log, LogMask);
                ArpFailed =
                    Equals(MacAddr,
                        IpHelper.InvalidMacAddressFromArp);
            }
            else
            {
                // Without a read, the sentinel is stored and ArpFailed keeps its initial true.
                MacAddr =
                    IpHelper.InvalidMacAddressFromArp;
            }

            // Any configured value other than 1 disables the ping. A missing key uses the default
            // 1, which enables it.
            _usePing = (int) DriverHelper.GetConfigValue(
                           configData,
                           "UsePing", UsePingDefault,
                           typeof(int), Log, LogMask) == 1;

            _pingTimeoutConfig = (int) DriverHelper.GetConfigValue(
                                     configData,
                                     "PingTimeout",
                                     PingTimeoutDefault,
                                     typeof(int), Log, LogMask);
            _pingTimeout = _pingTimeoutConfig;

            // Missing values fall back to 2000 ms for the connect timeout and 4000 ms for the ping
            // timeout.
            _connectTimeout = (int) DriverHelper.GetConfigValue(
                                  ConfigData,
                                  "ConnectTimeout",
                                  ConnectTimeoutDefault,
                                  typeof(int),
                                  Log, LogMask);

            Log.RNeop?.Neop("leave", ArpFailed,
                LogMask);
        }

        // Disconnect CPC On Ethernet
        // ==========================

        public override DriverResult Disconnect()
        {
            Log.RNeop?.Neop("enter", Id,
                LogMask);

            // Returns an empty result when not connected, so a second call only logs.
            if (!Connected)
            {
                Log.RNeop?.Neop("leave, nothing to do", Id,
                    Connected, LogMask);

                return new DriverResult();
            }

            DisconnectPending =
                true; // all pending Tx-/Rx-Jobs should be terminated "fast" to stop any further delay
            DisconnectGci(); // stop GCI-Tasks, before disconnecting the bus avoid exceptions

            // The bus is closed only after the GCI tasks have stopped. Connected is cleared even
            // if DisconnectBus reports an error, and that error is returned.
            DriverResult res = DisconnectBus();
            Connected = false;

            Log.RNeop?.Neop("leave", Id,
                res.ErrorCode,
                LogMask);

            return res;
        }

        // Connect CPC On Ethernet (SN Configuration)
        // ==========================================

        public override DriverResult Connect(
            bool extendSetup
        )
        {
            Log.RNeop?.Neop("enter", Id,
                LogMask);

            // Cleared so jobs started after an earlier Disconnect are not cut short.
            DisconnectPending = false;

            DriverResult res = ConnectBus(extendSetup);

            if (res.Failed)
            {
                // A failed bus connect leaves Connected unchanged and resets the properties to an
                // empty instance.
                EthernetNrtProperties =
                    new EthernetNrtProperties();

                Log.ROn?.Abort("bus connect failed",
                    Id,
                    res.ErrorCode, LogMask);

                return res;
            }

            // Marked connected before GCI starts. If GCI then fails, Connected stays true and the
            // TCP link stays open.
            Connected = true;

            res = ConnectGci();
            if (res.Failed)
            {
                EthernetNrtProperties =
                    new EthernetNrtProperties();

                Log.ROn?.Abort("GCI connect failed",
                    Id,
                    res.ErrorCode, LogMask);

                return res;
            }

            // The device type is read over the now-running GCI link. DeviceInfo then selects the
            // GCI properties for the NRT connection type, and both are combined with the MAC
            // address.
            GetDeviceType();

            SetGciPropertiesByDeviceInfo(DeviceInfo
                , ConnectionType.CmUsingNrt);

            EthernetNrtProperties =
                new EthernetNrtProperties(MacAddr,
                    GciProperties, DeviceInfo);

            Log.RNeop?.Neop("leave", Id,
                DeviceInfo.DeviceType,
                DeviceInfo.Version,
                res.ErrorCode, LogMask);

            return res;
        }

        public override RxFrameRes
            ReceiveRespFrame(
                uint bufferSize,
                int timeout
            )
        {
            Log.RNeop?.Neop("enter", Id,
                timeout,
                LogMask);

            RxFrameRes res;
            // The receive result is also stored as PendingError, so a failed receive stays
            // recorded after this method returns.
            PendingError = res =
                _tcpIp.ReceiveFrame(bufferSize, timeout);

            // Elapsed time since the last transmit, logged with group separators and no decimals;
            // 1234.6 ms logs as "1,235".
            TimeSpan span =
                DateTime.UtcNow - _txTime;

            Log.RStd?.Std("leave", Id,
                span.TotalMilliseconds.ToString("N0",
                    CultureInfo.InvariantCulture),
                res,
                LogMask, LogCat.GciRawData);


            return res;
        }

        public override TxFrameRes
            TransmitRqstFrame(
                byte[] data,
                int timeout
            )
        {
            Log.RNeop?.Neop("enter", Id,
                data.Length, timeout, LogMask);

            TxFrameRes res = _tcpIp.TransmitFrame(data,
                timeout);

            // The time is recorded even when the transmit failed.
            _txTime = DateTime.UtcNow;
            if (res.Success && UseGciKeepAlive)
            {
                // Wakeup the KeepAlive Task for resetting the KeepAliveTimeout
                Log.RSync?.Sync(SyncSteps.GciKeepAlive,
                    "_txEvent",
                    TxEvent.GetHashCode());

                // Only a successful transmit wakes the keep-alive task.
                TxEvent.Set();
            }

            Log.RStd?.Std("leave TX", Id,
                res.ErrorCode,
                LogMask, LogCat.GciRawData);

            return res;
        }

        // Connect CPC On Ethernet (Normal Configuration)
        // ==============================================
        public DriverResult Connect(
            ref EthernetNrtProperties nrtProperties,
            bool extendSetup
        )
        {
            Log.RStd?.Std("enter", Id,
                nrtProperties.Mac,
                nrtProperties.SegmSize,
                nrtProperties.SuppSvc.ToString(),
                LogMask);

            DisconnectPending = false;

            DriverResult res = ConnectBus(extendSetup);
            if (res.Failed)
            {
                EthernetNrtProperties =
                    new EthernetNrtProperties();

                Log.ROn?.Abort("bus connect failed",
                    Id,
                    res.ErrorCode,
                    LogMask);

                return res;
            }

            // Unlike the other overload, GCI is set up with the caller's segment size and
            // supported services, and the device info comes from nrtProperties instead of being
            // queried from the device.
            res = ConnectGci(nrtProperties.SegmSize,
                nrtProperties.SuppSvc);
            if (res.Failed)
            {
                EthernetNrtProperties =
                    new EthernetNrtProperties();

                Log.ROn?.Abort("GCI connect failed",
                    Id,
                    res.ErrorCode,
                    LogMask);

                return res;
            }

            // When no MAC address was read, EthernetNrtProperties keeps whatever value it had
            // before this call.
            if (!ArpFailed)
            {
                EthernetNrtProperties =
                    new EthernetNrtProperties(MacAddr,
                        GciProperties,
                        nrtProperties.DeviceInfo);
            }

            DeviceInfo = nrtProperties.DeviceInfo;
            // Clears any error left by an earlier receive.
            PendingError = new DriverResult();

            Log.RNeop?.Neop("leave", Id,
                DeviceInfo.DeviceType,
                DeviceInfo.Version,
                res.ErrorCode,
                LogMask);

            return res;
        }

        // dispose
        // =======

        public override void Dispose()
        {
            // Runs the disposing path, which disposes GCI before closing the bus, then skips
            // finalization.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(
            bool disposing
        )
        {
            if (disposing)
            {
                DisposeGci();
                DisconnectBus();
            }
        }

        private static async Task<long> CallPingAsync(
            IPAddress ip,
            int timeout
        )
        {
            Ping ping = new Ping();

            PingReply reply = await ping
                .SendPingAsync(ip, timeout);

            // long.MaxValue marks any non-success status, so the caller can tell a failure from a
            // real round-trip time.
            return reply.Status == IPStatus.Success
                ? reply.RoundtripTime
                : long.MaxValue;
        }

        protected override DriverResult ConnectBus(
            bool extendSetup
        )
        {
            Log.RNeop?.Neop("enter", Id,
                _initialConnect, _usePing,
                _pingTimeout, _connectTimeout,
                LogMask);

            DriverResult drvRes =
                new DriverResult();

            if (_usePing)
            {
                try
                {
                    // Blocks the calling thread on the async ping until it completes or its
                    // timeout expires.
                    Task<long> task =
                        CallPingAsync(_ipAddress,
                            _pingTimeout);
                    Task.WaitAll(task);

                    if (task.Result != long.MaxValue)
                    {
                        if (_initialConnect)
                        {
                            // Calibrates only on the initial connect. Later calls keep the
                            // calibrated value, so a round trip of 12 ms sets 60 ms for every
                            // later ping.
                            _pingTimeout = Math.Max(
                                Convert.ToInt32(
                                    task.Result *
                                    PingTimeoutFactor),
                                50);

                            Log.RNeop?.Neop(
                                "Ping initial success",
                                Id,
                                task.Result,
                                _pingTimeout,
                                _pingTimeoutConfig,
                                LogMask, LogCat.GciRawData);
                        }
                        else
                        {
                            Log.RNeop?.Neop(
                                "Ping success",
                                Id,
                                task.Result,
                                _pingTimeout,
                                LogMask, LogCat.GciRawData);
                        }
                    }
                    else
                    {
                        // On the initial connect TCP is still attempted after this failure. On
                        // later connects this result is returned without touching TCP.
                        drvRes = new DriverResult(3722516258u);

                        Log.ROn?.Abort("Ping failed",
                            Id,
                            _pingTimeout,
                            drvRes.ErrorCode,
                            LogMask, LogCat.GciRawData);
                    }
                }
                catch (Exception e)
                {
                    Log.ROn?.Catch(
                        "ERROR: ping", Id,
                        _pingTimeout,
                        e.ToString(), e.HResult,
                        LogMask);

                    // An exception during the ping becomes a failed result carrying the
                    // exception's HResult, and it then takes the same path as a failed ping.
                    drvRes =
                        new DriverResult(e.HResult,
                            LanrovelExtErrorClass
                                .DriverLocalError);
                }
            }

            // Goes on to TCP when the ping succeeded or was disabled, since drvRes is then still a
            // success. On the initial connect it goes on whatever the ping result.
            if (drvRes.Success || _initialConnect)
            {
                _tcpIp = new ProtocolTcpIp(_ipAddress,
                    _port,
                    this, ConfigData, Log,
                    LogMask);

                DateTime start = DateTime.Now;

                DriverResult tcpRes =
                    _tcpIp.Connect(_connectTimeout);
                if (tcpRes.Failed)
                {
                    // After a first TCP failure, the target address is checked and the local
                    // address setup may be extended when extendSetup is set. A second connect is
                    // tried only if that check succeeds.
                    DriverResult extOrErrorRes =
                        IpHelper
                            .CheckTargetAddressAndExtendLocalAddress(
                                _ipAddress,
                                extendSetup,
                                ConfigData,
                                Log, LogMask);

                    if (extOrErrorRes.Failed)
                    {
                        Log.ROn?.Abort("not accessible",
                            Id,
                            extOrErrorRes.ErrorCode,
                            LogMask);
                        return extOrErrorRes;
                    }
                    else
                    {
                        // The timer restarts so that period measures only the second attempt.
                        start = DateTime.Now;

                        tcpRes =
                            _tcpIp.Connect(
                                _connectTimeout);
                    }
                }

                if (tcpRes.Failed)
                {
                    Log.ROn?.Abort("not accessible",
                        Id,
                        tcpRes.ErrorCode,
                        LogMask);

                    return tcpRes;
                }

                // Connect duration in milliseconds, used below to calibrate the connect timeout.
                int period =
                    Convert.ToInt32(
                        (DateTime.Now - start).TotalMilliseconds);

                if (_initialConnect)
                {
                    _connectTimeout = period *
                                      ConnectTimeoutFactor;

                    // If the initial ping failed but TCP works, ping is disabled for all later
                    // connects.
                    if (drvRes.Failed)
                    {
                        Log.RStd?.Std("disable Ping",
                            Id,
                            drvRes.ErrorCode,
                            LogMask);

                        _usePing = false;
                    }
                }

                // Cleared after the first successful TCP connect, so calibration happens once.
                _initialConnect = false;

                Log.RStd?.Std("leave", Id, _usePing,
                    _pingTimeout, period,
                    _connectTimeout,
                    _initialConnect,
                    LogMask, LogCat.GciRawData);

                // Returns the TCP result, so a ping failure on the initial connect is not reported
                // to the caller.
                return tcpRes;
            }

            return drvRes;
        }

        protected override DriverResult
            DisconnectBus()
        {
            Log.RNeop?.Neop("enter", Id,
                LogMask);

            DriverResult res = new DriverResult();
            // The null check makes repeated calls, and calls before any connect, return an empty
            // result.
            if (_tcpIp != null)
            {
                res = _tcpIp.Disconnect();

                _tcpIp = null;
            }

            Log.RNeop?.Neop("leave", Id,
                res.ErrorCode,
                LogMask, LogCat.GciRawData);

            return res;
        }

        public override bool
            IsConnectionError(
                uint errCode
            )
        {
            // Returns true only for these five codes and false for any other code.
            return errCode == 0xDDE01722 ||
                   errCode == 0xDDE01901 ||
                   errCode == 0xDDE01721 ||
                   errCode == 0xDDE0100B ||
                   errCode == 0x00019031;
        }
    }
}
