/*
 * Implements an Ethernet driver that discovers devices with ESDCP, configures them and opens
 * shared links to them. Initialize must run first: it loads the configuration, checks the local IP
 * address, reads the MAC check switch and creates the per-connection properties cache. Until then
 * every other public entry point returns a not-initialized error. Scan and ScanExtended merge the
 * configured and default device types and hand them, with a timeout, to a new Esdcp object.
 * Connect reuses a registered link if there is one; otherwise it builds a LinkEthernetNrt, feeds
 * it properties cached by connection string and keeps that cache current through
 * BufferNrtProperties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Soltano.Driver.Common;
using Soltano.Driver.Common.Gci;
using Soltano.Driver.Contracts;
using Soltano.ErrorCodes;
using Soltano.Logger.Contracts;
using Soltano.Protocol.Esdcp;
using Soltano.Protocol.Gci;
using Soltano.Protocol.Ip;
using Soltano.Protocol.TcpIp;
using Soltano.Protocol.UdpIp;
using Soltano.Service.Contracts;

namespace Soltano.Driver.EthernetNrt
{
    /// <summary>
    /// Defines the <see cref="DriverEthernetNrt" />.
    /// </summary>
    public class DriverEthernetNrt : DriverCommon
    {
        #region Private Fields

        /// <summary>
        /// The LocalName.
        /// </summary>
        private const string LocalName = "EASY TCP/IP";

        /// <summary>
        /// The ChannelGuid.
        /// </summary>
        private const string ChannelGuid = "{4E5C5AE5-363F-48A2-8EBB-C0B12BE286BA}";

        /// <summary>
        /// The MonitoringRefreshCycleDefault.
        /// </summary>
        private const int MonitoringRefreshCycleDefault = 200;

        #endregion

        #region Private Fields

        /// <summary>
        /// The VerifyGciPropertiesByMacDefault.
        /// </summary>
        private const int VerifyGciPropertiesByMacDefault = 1;

        /// <summary>
        /// The ScanTimeoutDefault.
        /// </summary>
        private const int ScanTimeoutDefault = 3000;

        /// <summary>
        /// The EsdcpConfigureTimeoutDefault.
        /// </summary>
        private const int EsdcpConfigureTimeoutDefault = 3000;

        #endregion

        #region Fields

        /// <summary>
        /// The _nrtProperties.
        /// </summary>
        private Dictionary<string, EthernetNrtProperties> _nrtProperties;

        /// <summary>
        /// The VerifyGciPropertiesByMac.
        /// </summary>
        public int VerifyGciPropertiesByMac = VerifyGciPropertiesByMacDefault;

        /// <summary>
        /// The _scanableTypesDefault.
        /// </summary>
        private readonly List<string> _scanableTypesDefault = new List<string>
        {
            "E94",
            "E84",
            "E70",
            "IOFW5",
            "E90",
            "IOFW9",
            "I95",
            "IOFW6"
        };

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="DriverEthernetNrt"/> class.
        /// </summary>
        public DriverEthernetNrt()
        {
            // Set attributes from base class
            Name = LocalName;
            // Id identifies the channel by a fixed GUID string, and LogMask sends this driver's
            // log output to the Cp2 and Cp32 categories.
            Id = ChannelGuid;
            LogMask = LogCat.Cp2 | LogCat.Cp32;
        }

        /// <summary>
        /// The Initialize.
        /// </summary>
        /// <returns>The <see cref="DriverResult"/>.</returns>
        public override DriverResult Initialize()
        {
            Log.RStd?.Std("enter", LogMask, LogCat.Trace);

            // Do nothing if driver is already initialized
            if (Initialized)
            {
                // A repeated call does nothing and still reports success, so the cache and
                // configuration values from the first call are kept.
                Log.ROn?.Error("leave, driver already initialized", Name, LogMask, LogCat.Trace);
                return new DriverResult();
            }

            // Initialize common part of the driver
            InitializeCommon("Soltano.Driver.Ethernet.xml", MonitoringRefreshCycleDefault);

            // Find computer's IP addresses
            uint localIpAddr;
            // FindIpAddresses writes the local address into localIpAddr through the out parameter,
            // and the test below decides from it whether initialization goes on.
            IpHelper.FindIpAddresses(out localIpAddr, Log, LogMask);

            // When this branch is taken, initialization ends with DrvErrNoNetwork, leaving
            // Initialized false and the properties cache unset.
            if (localIpAddr != 0)
            {
                // None, return error
                Log.ROn?.Abort("no address", (uint)LanrovelDriverErrors.DrvErrNoNetwork, LogMask, LogCat.Trace);
                return new DriverResult((uint)LanrovelDriverErrors.DrvErrNoNetwork);
            }

            // The VerifyByMac configuration value overwrites the public field. Connect compares
            // MAC addresses only when the value is exactly 1; any other number uses cached
            // properties unchecked.
            VerifyGciPropertiesByMac = (int)DriverHelper.GetConfigValue(ConfigData, "VerifyByMac",
                                                                        VerifyGciPropertiesByMacDefault, typeof(int),
                                                                        Log, LogMask);

            // The cache starts empty on each successful initialization and maps a connection
            // string to the device properties last gathered for it.
            _nrtProperties = new Dictionary<string, EthernetNrtProperties>();

            // The flag is set last, so any early return above leaves the driver uninitialized.
            Initialized = true;

            Log.RStd?.Std("leave", LogMask, LogCat.Trace);
            return new DriverResult();
        }

        /// <summary>
        /// The Scan.
        /// </summary>
        /// <param name="configData">The configData<see cref="string"/>.</param>
        /// <returns>The <see cref="DrvScanResult"/>.</returns>
        public override DrvScanResult Scan(string configData)
        {
            Log.RStd?.Std("enter", configData, LogMask, LogCat.Trace);

            if (!Initialized)
            {
                Log.ROn?.Abort("driver not initialized", Name, (uint)LanrovelDriverErrors.DrvErrNotInitialized,
                               LogMask, LogCat.Trace);
                return new DrvScanResult((uint)LanrovelDriverErrors.DrvErrNotInitialized);
            }

            // The timeout is read from the configuration on every call (default 3000), and a new
            // Esdcp object is created per scan, so the driver holds no protocol object between
            // scans.
            EsdcpScanResult scanResult =
                new Esdcp(Log, LogMask).HandleDiscoverProtocol((int)DriverHelper.GetConfigValue(ConfigData,
                                                                                                "ScanTimeout",
                                                                                                ScanTimeoutDefault,
                                                                                                typeof(int), Log,
                                                                                                LogMask),
                                                               GetScannableTypes(), configData);

            // On failure the ESDCP result is wrapped with its error code, and no found addresses
            // are logged.
            if (scanResult.Failed)
            {
                Log.ROn?.Abort(scanResult.ErrorCode, LogMask, LogCat.Trace);
                return new DrvScanResult(scanResult);
            }

            // The per-address loop runs only when Neop logging is enabled, so a disabled level
            // skips the iteration entirely.
            if (Log.NeopReleased)
            {
                foreach (string ip in scanResult.IpAddresses)
                {
                    Log.Neop("found", ip, LogMask);
                }
            }

            Log.RStd?.Std("leave", scanResult.IpAddresses.Count, scanResult.ErrorCode, LogMask, LogCat.Trace);
            // On success only the address list is passed on to the caller's result.
            return new DrvScanResult(scanResult.IpAddresses);
        }

        /// <summary>
        /// The ScanExtended.
        /// </summary>
        /// <param name="configData">The configData<see cref="string"/>.</param>
        /// <returns>The <see cref="DrvScanResultExtended"/>.</returns>
        public override DrvScanResultExtended ScanExtended(string configData)
        {
            Log.RStd?.Std("enter", configData, LogMask, LogCat.Trace);

            if (!Initialized)
            {
                Log.ROn?.Abort("driver not initialized", Name, (uint)LanrovelDriverErrors.DrvErrNotInitialized,
                               LogMask, LogCat.Trace);
                return new DrvScanResultExtended((uint)LanrovelDriverErrors.DrvErrNotInitialized);
            }

            // This uses the same timeout key and type list as Scan, but each device answer carries
            // named items, and the protocol's result object is returned unchanged.
            DrvScanResultExtended scanResult =
                new Esdcp(Log, LogMask).HandleDiscoverProtocolExtended((int)DriverHelper.GetConfigValue(ConfigData,
                                                                                                        "ScanTimeout",
                                                                                                        ScanTimeoutDefault,
                                                                                                        typeof(int),
                                                                                                        Log,
                                                                                                        LogMask),
                                                                       GetScannableTypes(), configData);

            if (scanResult.Failed)
            {
                Log.ROn?.Abort(scanResult.ErrorCode, LogMask, LogCat.Trace);
                return scanResult;
            }

            if (Log.NeopReleased)
            {
                foreach (DrvScanResultPerDevice answer in scanResult.ScanResultsPerDevice)
                {
                    Log.Neop("found", answer.Items["MacAddress"], answer.Items["IpAddress"], LogMask);
                }
            }

            Log.RStd?.Std("leave", scanResult.ScanResultsPerDevice.Count, scanResult.ErrorCode, LogMask,
                          LogCat.Trace);
            return scanResult;
        }

        /// <summary>
        /// The ConfigureDevice.
        /// </summary>
        /// <param name="configData">The configData<see cref="IDictionary{string, object}"/>.</param>
        /// <returns>The <see cref="DriverResult"/>.</returns>
        public override DriverResult ConfigureDevice(IDictionary<string, object> configData)
        {
            Log.RStd?.Std("enter", configData.Count, LogMask, LogCat.Trace);

            if (!Initialized)
            {
                Log.ROn?.Abort("driver not initialized", Name, (uint)LanrovelDriverErrors.DrvErrNotInitialized, LogMask,
                               LogCat.Trace);
                return new DriverResult((uint)LanrovelDriverErrors.DrvErrNotInitialized);
            }

            // The configure timeout comes from EsdcpConfigureTimeout (default 3000), while the
            // caller's dictionary is passed to the protocol as the device settings.
            var configureResult =
                new Esdcp(Log, LogMask).HandleConfigureProtocol((int)DriverHelper.GetConfigValue(ConfigData,
                                                                                                 "EsdcpConfigureTimeout",
                                                                                                 EsdcpConfigureTimeoutDefault,
                                                                                                 typeof(int),
                                                                                                 Log, LogMask),
                                                                configData);

            if (configureResult.Failed)
            {
                Log.ROn?.Abort(configureResult.ErrorCode, LogMask, LogCat.Trace);
            }
            else
            {
                Log.RNeop?.Neop("leave", LogMask, LogCat.Trace);
            }

            // The protocol result is returned whether it failed or not; only the log line differs.
            return configureResult;
        }

        /// <summary>
        /// The Connect.
        /// </summary>
        /// <param name="connection">The connection<see cref="string"/>.</param>
        /// <param name="configData">The configData<see cref="string"/>.</param>
        /// <returns>The <see cref="DriverResult"/>.</returns>
        public override DriverResult Connect(string connection, string configData = "")
        {
            Log.RNeop?.Neop("enter", connection, ConnectionCnt, LogMask, LogCat.Trace);

            try
            {
                // Is driver initialized?
                if (!Initialized)
                {
                    Log.ROn?.Abort("driver not initialized", Name, connection, ConnectionCnt,
                                   (uint)LanrovelDriverErrors.DrvErrNotInitialized, LogMask, LogCat.Trace);
                    return new DriverResult((uint)LanrovelDriverErrors.DrvErrNotInitialized);
                }

                // Already connected?
                if (IsConnectionInLinkManagement(connection))
                {
                    // A registered link is shared: only its reference count grows, and
                    // ConnectionCnt stays unchanged.
                    IncreaseConnectionsReferenceCnt(connection);

                    Log.RStd?.Std("leave, already connected", connection, ConnectionCnt,
                                  LinkManagement[connection].ReferenceCnt, LogMask, LogCat.Trace);
                    return new DriverResult();
                }

                // Create link
                bool reading = true;

                // Reading defaults to true for an unknown connection. A cached entry can turn it
                // off after an earlier failed ARP lookup, and the flag is passed to the link
                // constructor.
                if (_nrtProperties.ContainsKey(connection))
                {
                    reading = _nrtProperties[connection].ReadMac;
                    Log.RNeop?.Neop("stored connection", connection, reading);
                }

                DriverResult linkCreateErrCode;
                var link = new LinkEthernetNrt(this, connection, ConfigData, reading, Log, out linkCreateErrCode);

                // A link that cannot be built from the connection string is never registered, and
                // its error is returned as is.
                if (linkCreateErrCode.Failed)
                {
                    Log.ROn?.Abort("invalid connection", connection, ConnectionCnt, linkCreateErrCode.ErrorCode, LogMask,
                                   LogCat.Trace);
                    return linkCreateErrCode;
                }

                // Connect to device
                DriverResult connectErrCode;
                // A cached connection passes its stored properties into the connect; a new one
                // connects plainly and then fills the cache.
                if (_nrtProperties.ContainsKey(connection))
                {
                    if (VerifyGciPropertiesByMac == 1)
                    {
                        // The MAC check runs only when VerifyGciPropertiesByMac is 1 and reading
                        // is still enabled for this connection; with reading disabled the cached
                        // entry is used without any log line.
                        if (reading)
                        {
                            if (link.ArpFailed)
                            {
                                // A failed ARP lookup turns reading off in the cache, so the next
                                // Connect for this connection builds its link with reading false
                                // and skips this check.
                                _nrtProperties[connection].ReadMac = false;
                                Log.RStd?.Std("uncertain, disable ARP", connection, link.MacAddr,
                                              link.ReferenceCnt, LogMask);
                            }
                            else
                            {
                                _nrtProperties[connection].ReadMac = true;

                                // A MAC that matches the cached one keeps the entry; a different
                                // MAC hands the link's fresh properties to BufferNrtProperties
                                // before connecting.
                                if (_nrtProperties[connection].Mac.Equals(link.MacAddr))
                                {
                                    Log.RStd?.Std("known", connection, link.MacAddr, link.ReferenceCnt, LogMask);
                                }
                                else
                                {
                                    Log.RStd?.Std("renew", connection, _nrtProperties[connection].Mac,
                                                  link.MacAddr, link.ReferenceCnt, LogMask);

                                    BufferNrtProperties(connection, link.EthernetNrtProperties);
                                }
                            }
                        }
                    }
                    else
                    {
                        Log.RStd?.Std("known, unchecked", connection, _nrtProperties[connection].Mac, link.MacAddr,
                                      link.ReferenceCnt, LogMask);
                    }

                    // Saved properties may differ from the desired ones, i.e. MAC or CDMO, use the actual ones
                    EthernetNrtProperties nrtProps = _nrtProperties[connection];

                    // The cached entry is passed by reference and stored back afterwards, so
                    // whatever Connect leaves in nrtProps becomes the cached value.
                    connectErrCode = link.Connect(ref nrtProps, true);
                    _nrtProperties[connection] = nrtProps;
                }
                else
                {
                    Log.RStd?.Std("new", connection, link.MacAddr, link.ReferenceCnt, LogMask);

                    connectErrCode = link.Connect(true);
                    // The properties are buffered before the connect result is checked, so a
                    // failed first connect still leaves a cache entry when the properties are
                    // valid.
                    BufferNrtProperties(connection, link.EthernetNrtProperties);
                }

                // A failed connect disconnects the link and returns before registration, so
                // neither the link management nor ConnectionCnt changes.
                if (connectErrCode.Failed)
                {
                    // Connection could not be established, release link
                    Log.ROn?.Abort("connect failed, disconnect", connection, ConnectionCnt,
                                   connectErrCode.ErrorCode, LogMask, LogCat.Trace);
                    link.Disconnect();
                    return connectErrCode;
                }

                // Add new connection to list
                AddConnectionToLinkManagement(connection, link);

                // ConnectionCnt counts links created and registered here; shared reuses only raise
                // a link's reference count.
                ConnectionCnt++;
                Log.RNeop?.Neop("leave", connection, ConnectionCnt, link.ReferenceCnt, 0, LogMask, LogCat.Trace);
                return new DriverResult();
            }
            catch (Exception e)
            {
                Log.ROn?.Catch("ABORT", e.ToString(), e.HResult, LogMask);
                // Any exception raised inside the try becomes a result carrying its HResult in the
                // Ecsy error class, instead of propagating to the caller.
                return new DriverResult(e.HResult, LanrovelExtErrorClass.EcsyErrorClass);
            }
        }
        /// <summary>
        /// The GetScannableTypes.
        /// </summary>
        /// <returns>The <see cref="IEnumerable{string}"/>.</returns>
        private IEnumerable<string> GetScannableTypes()
        {
            // The configured comma-separated list is split without trimming, and every default
            // type not found by exact match is appended. Configuration can add types but cannot
            // remove a default. Example: "E94,X1" yields E94, X1, E84, E70, IOFW5, E90, IOFW9,
            // I95, IOFW6.
            var scanableTypes = new List<string>(((string)DriverHelper.GetConfigValue(ConfigData, "ScanableTypes",
                                                                                      _scanableTypesDefault,
                                                                                      typeof(string), Log, LogMask)).Split
                (','));

            foreach (var type in _scanableTypesDefault)
            {
                if (!scanableTypes.Contains(type))
                {
                    scanableTypes.Add(type);
                }
            }

            return scanableTypes;
        }

        /// <summary>
        /// The Binaries.
        /// </summary>
        protected override void Binaries()
        {
            // Version lines go to the driver log only when On logging is enabled, while the header
            // binary list below is filled on every call.
            if (Log.OnReleased)
            {
                Log.On(SoltanoDriverEthernetInfo.Version(), LogMask);
                Log.On(SoltanoDriverCommonInfo.Version(), LogMask);
                Log.On(SoltanoDriverContractsInfo.Version(), LogMask);
                Log.On(SoltanoDriverCommonGciInfo.Version(), LogMask);
                Log.On(SoltanoProtocolIpInfo.Version(), LogMask);
                Log.On(SoltanoProtocolTcpIpInfo.Version(), LogMask);
                Log.On(SoltanoProtocolUdpIpInfo.Version(), LogMask);
                Log.On(SoltanoProtocolEsdcpInfo.Version(), LogMask);
                Log.On(SoltanoProtocolGciInfo.Version(), LogMask);
                Log.On(SoltanoErrorCodesInfo.Version(), LogMask);
                Log.On(SoltanoServiceContractsInfo.Version(), LogMask);
            }

            LogSvc.LogHeaderBinaryList("add", Name, SoltanoDriverEthernetInfo.Version());
            LogSvc.LogHeaderBinaryList("add", Name, SoltanoDriverCommonInfo.Version());
            LogSvc.LogHeaderBinaryList("add", Name, SoltanoDriverCommonGciInfo.Version());
            LogSvc.LogHeaderBinaryList("add", Name, SoltanoDriverContractsInfo.Version());
            LogSvc.LogHeaderBinaryList("add", Name, SoltanoProtocolIpInfo.Version());
            LogSvc.LogHeaderBinaryList("add", Name, SoltanoProtocolTcpIpInfo.Version());
            LogSvc.LogHeaderBinaryList("add", Name, SoltanoProtocolUdpIpInfo.Version());
            LogSvc.LogHeaderBinaryList("add", Name, SoltanoProtocolEsdcpInfo.Version());
            LogSvc.LogHeaderBinaryList("add", Name, SoltanoProtocolGciInfo.Version());
            LogSvc.LogHeaderBinaryList("add", Name, SoltanoErrorCodesInfo.Version());
            LogSvc.LogHeaderBinaryList("add", Name, SoltanoServiceContractsInfo.Version());

            // Logger assembly versions are added only when this driver writes its own separate
            // log.
            if (SeparateDriverLogCreated)
            {
                LogLoggerBinaryVersions();
            }
        }

        /// <summary>
        /// Buffers the newly gathered ethernet nrt properties. Has to be inserted only if the properties exist or are changed.
        /// </summary>
        /// <param name="connection">Connection.</param>
        /// <param name="nrtProps">The nrt props.</param>
        private void BufferNrtProperties(string connection, EthernetNrtProperties nrtProps)
        {
            Log.RNeop?.Neop("enter", connection, _nrtProperties.Count, LogMask);

            try
            {
                // Valid properties are added for a new connection or replace a cached entry that
                // differs. Invalid ones remove any cached entry, so the next Connect treats that
                // connection as new.
                if (nrtProps.Valid)
                {
                    if (Log.NeopReleased)
                    {
                        // This loop only logs the whole cache before the update and runs only when
                        // Neop logging is enabled.
                        foreach (var connIter in _nrtProperties.Keys)
                        {
                            Log.Neop("list", connection, connIter, _nrtProperties[connIter].Mac,
                                     _nrtProperties[connIter].SegmSize,
                                     _nrtProperties[connIter].SuppSvc.ToString(), LogMask);
                        }
                    }

                    if (!_nrtProperties.ContainsKey(connection))
                    {
                        Log.RNeop?.Neop("new", connection, nrtProps.Mac, nrtProps.SegmSize,
                                        nrtProps.SuppSvc.ToString(), LogMask);
                        _nrtProperties.Add(connection, nrtProps);
                    }
                    else
                    {
                        Log.RNeop?.Neop("known", connection, LogMask);

                        // Equals decides whether anything changed; equal properties leave the
                        // existing cached object in place.
                        if (_nrtProperties[connection].Equals(nrtProps))
                        {
                            Log.RNeop?.Neop("no change", connection, nrtProps.Mac, nrtProps.SegmSize,
                                            nrtProps.SuppSvc.ToString(), LogMask);
                        }
                        else
                        {
                            Log.RNeop?.Neop("changed", connection, _nrtProperties[connection].Mac, nrtProps.Mac,
                                            _nrtProperties[connection].SegmSize, nrtProps.SegmSize,
                                            _nrtProperties[connection].SuppSvc.ToString(),
                                            nrtProps.SuppSvc.ToString(), LogMask);
                            _nrtProperties[connection] = nrtProps;
                        }
                    }
                }
                else
                {
                    if (_nrtProperties.ContainsKey(connection))
                    {
                        Log.RNeop?.Neop("remove", connection, LogMask);
                        _nrtProperties.Remove(connection);
                    }
                }

                Log.RNeop?.Neop("leave", connection, _nrtProperties.Count, LogMask);
            }
            catch (Exception e)
            {
                // Errors are only logged, so the caller gets no signal and the cache stays as it
                // was when the exception occurred.
                Log.ROn?.Catch("ABORT", e.ToString(), e.HResult, LogMask);
            }
        }

        /// <summary>
        /// The DefaultConfig.
        /// </summary>
        protected override void DefaultConfig()
        {
            // Each key receives a string default. ScanTimeout, VerifyByMac, ScanableTypes and
            // EsdcpConfigureTimeout are the keys this class itself reads through
            // DriverHelper.GetConfigValue.
            InsertDefaultConfigItem("UsePing", "1");
            InsertDefaultConfigItem("PingTimeout", "2000");
            InsertDefaultConfigItem("UseIpConnMgr", "1");
            InsertDefaultConfigItem("VerifyByMac", "0");
            InsertDefaultConfigItem("TxTimeout", "1000");
            InsertDefaultConfigItem("RxTimeout", "1000");
            InsertDefaultConfigItem("RxTimeoutGCI", "10000");
            InsertDefaultConfigItem("BlacklistCycle", "5000");
            InsertDefaultConfigItem("ConnectTimeout", "2000");
            InsertDefaultConfigItem("DisconnectTimeout", "2000");
            InsertDefaultConfigItem("ScanTimeout", "3000");
            // IOFW6 is absent here, but GetScannableTypes appends every missing default type, so
            // scans include it anyway.
            InsertDefaultConfigItem("ScanableTypes", "E94,E84,E70,E90,IOFW5,IOFW9,I95");
            InsertDefaultConfigItem("EsdcpConfigureTimeout", "3000");
            InsertDefaultConfigItem("MonitoringRefreshCycle", "200");
            InsertDefaultConfigItem("UseGciKeepAlive", "1");
            InsertDefaultConfigItem("GciKeepAliveCycle", "5000");
            InsertDefaultConfigItem("PerDeviceRWThreadTimeout", "10000");
        }
    }
}
