/*
 * Holds an editable copy of a gateway's online driver and router configuration and writes it back.
 * GetOnlineGateway turns a gateway into an online device by matching its configured IP against the
 * addresses of local network interfaces. Load connects, reads the router, the router instances and
 * each driver kind into its own list, subscribes router references to DriverEvent, announces every
 * driver and disconnects. The edit methods create and delete drivers, router instances and driver
 * references, raising Create, Delete and Update through DriverEvent so that references stay in
 * step. Save reconnects, rewrites drivers and routers by list position and deletes slots beyond
 * the new counts. Load must run before Save, the finders, the checks and the create and delete
 * methods, because all of them read the lists that Load fills.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.Core.Communication;
using PELTELOR.ElreVia.Compiler;

using PELTELOR.ElreVia.DeviceCommunicationEditor.IpAddress;

using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using PELTELOR.ElreVia.Utilities.HelperFunctions;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    /// <summary>
    /// Acts as the DriverManager of every driver it registers: AddDriver and RemoveDriver set that
    /// back-reference before raising events.
    /// </summary>
    public class GatewayController
    {
        /// <summary>
        /// Class to handle changes to gateway settings
        /// </summary>
        private ConfigHandler _configHandler;
        /// <summary>
        /// Online gateway
        /// </summary>
        private IOnlineDevice5 _gwOnline;
        /// <summary>
        /// Page that controls the drivers entered on the network settings property page
        /// </summary>
        private BlockDriverPage _driverPage;
        /// <summary>
        /// Page that controls the router instances entered on the network settings property page
        /// </summary>
        private RouterPage _routerPage;
        /// <summary>
        /// Provides methods for populating the Router, Serial Channel, UDP, and Shared Memory pages
        /// with currrent data from a gateway's online configuration properties
        /// </summary>
        private GatewayData _gatewayData;
        /// <summary>
        /// Represents the router with configuration data coming from the online gateway
        /// </summary>
        private CmpRouter _cmpRouter;
        /// <summary>
        /// List of router instances coming from the online gateway
        /// </summary>
        private List<CmpRouterInstance> _routers;
        /// <summary>
        /// List of serial port drivers coming from the online gateway
        /// </summary>
        private List<ComPortDrv> _comPorts;
        /// <summary>
        /// List of udp drivers coming from the online gateway
        /// </summary>
        private List<UdpDrv> _udpDrivers;
        /// <summary>
        /// List of tcp drivers coming from the online gateway
        /// </summary>
        private List<TcpDrv> _tcpDrivers;
        /// <summary>
        /// List of shared memory drivers coming from the online gateway
        /// </summary>
        private List<ShmDrv> _shmDrivers;
        /// <summary>
        /// List of usb drivers coming from the online gateway
        /// </summary>
        private List<UsbDrv> _usbDrivers;
        /// <summary>
        /// List of canclient drivers coming from the online gateway
        /// </summary>
        private List<CanClientDrv> _canclientDrivers;
        /// <summary>
        /// List of plc components coming from the online gateway
        /// </summary>
        private List<string> _components = new List<string>();
        /// <summary>
        /// Number of serial port drivers coming from the online gateway
        /// </summary>
        private int _numComPorts;
        /// <summary>
        /// Number of udp drivers coming from the online gateway
        /// </summary>
        private int _numUdpDrivers;
        /// <summary>
        /// Number of shared memory drivers coming from the online gateway
        /// </summary>
        private int _numShmDrivers;
        /// <summary>
        /// Number of tcp drivers coming from the online gateway
        /// </summary>
        private int _numTcpDrivers;
        /// <summary>
        /// Number of usb drivers coming from the online gateway
        /// </summary>
        private int _numUsbDrivers;
        /// <summary>
        /// Number of canclient drivers coming from the online gateway
        /// </summary>
        private int _numCanClientDrivers;
        /// <summary>
        /// Flag to say that everything succeeded
        /// on initialization and no error was thrown
        /// </summary>
        private bool _bIsInitialized;
        /// <summary>
        /// Complete list of drivers that are created in the DCE
        /// </summary>
        private List<ICmpBlkDrv> drivers = new List<ICmpBlkDrv>();

        /// <summary>
        /// Handlers receive the affected driver and whether it was created, deleted or updated.
        /// </summary>
        public delegate void DriverEventHandler(Object sender, DriverEventArgs args);
        /// <summary>
        /// Subscribers are the DriverChanged methods of block driver references: router main nets
        /// and subnets wired in Load, and references made by CreateDriverRef. AddDriver raises
        /// Create, RemoveDriver raises Delete and NotifyUpdate raises Update.
        /// </summary>
        public event DriverEventHandler DriverEvent;

        public GatewayController()
        {
        }

        /// <summary>
        /// Initialize gateway controller based off current properties of device
        /// </summary>
        public bool Initialize(GatewayNetworkNode gatewayNetworkNode)
        {
            return true;
        }
        public bool IsInitialized
        {
            get { return _bIsInitialized; }
        }

        /// <summary>
        /// Determine appropriate IDeviceAddress depending on IP
        /// settings of target
        /// </summary>
        /// <param name="gateway"></param>
        /// <param name="ipaddress"></param>
        /// <param name="usConfigurationPort"></param>
        /// <returns></returns>
        internal static IOnlineDevice5 GetOnlineGateway(IGateway gateway, IPAddress ipaddress, ushort usConfigurationPort)
        {
            // Any exception in the resolution below lands in the outer catch, so the caller sees
            // only a null result and never the cause.
            try
            {
                // A port of zero means the default configuration port below is used.
                if (usConfigurationPort == 0)
                    usConfigurationPort = 11743;

                // Starts from an empty address object made by the gateway's driver; a successful
                // match replaces it with the scan or handler result.
                IDeviceAddress deviceAddress = gateway.Driver.CreateDeviceAddress();
                IPAddress gatewayIpAddress = null;
                // The first driver parameter is read as the gateway's host. "localhost" maps to
                // the loopback address. Anything that fails to parse, including a missing or
                // non-string parameter, leaves gatewayIpAddress null, and a null address then
                // matches every interface address below.
                try
                {
                    string sIP = gateway.DriverParameters[0] as string;
                    if (sIP != "localhost")
                        gatewayIpAddress = IPAddress.Parse(sIP);
                    else
                        gatewayIpAddress = IPAddress.Loopback;
                }
                catch { }
                // Overwritten with the mask of each candidate address; the initial zero bytes are
                // never read.
                byte[] netMask = new byte[4];
                string sMyGuid = "0001";

                // Only interfaces that are up are searched, so a gateway whose IP belongs to a
                // down adapter resolves to null.
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nic.OperationalStatus == OperationalStatus.Up)
                    {
                        // Applies only to a loopback interface when the gateway host is the
                        // loopback address; later matching addresses on the same interface can
                        // still replace this address.
                        if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback && Object.Equals(gatewayIpAddress, IPAddress.Loopback))
                        {
                            deviceAddress.SetAddress(sMyGuid.ToUpperInvariant());
                        }

                        // Every unicast address of the interface is a candidate, IPv4 or not.
                        UnicastIPAddressInformationCollection icoll = nic.GetIPProperties().UnicastAddresses;

                        if (icoll.Count > 0)
                        {
                            foreach (UnicastIPAddressInformation ipaddr in icoll)
                            {
                                if (gatewayIpAddress == null || gatewayIpAddress.Equals(ipaddr.Address))
                                {
                                    // An all-zero IPv4 mask makes the address unusable here, so
                                    // the loop moves on to the next candidate address.
                                    if (ipaddr.IPv4Mask != null)
                                    {
                                        netMask = ipaddr.IPv4Mask.GetAddressBytes();
                                        if (netMask[0] == 0 && netMask[1] == 0 && netMask[2] == 0 && netMask[3] == 0)
                                            continue;
                                    }

                                    // Two resolution paths exist. If a communication page is
                                    // available, the gateway is found by a synchronous scan
                                    // through it. Otherwise a DeviceAddressHandler resolves the
                                    // address directly. Both use TCP with the gateway-resolution
                                    // flag.
                                    CommunicationPage commPage = CommPageHelper.GetComPage();
                                    if (commPage != null)
                                    {
                                        // only do the expensive enumeration if no other scan is running currently!
                                        if (commPage.IsScanInProgress(null)) continue;

                                        // The local interface address, not the gateway host, goes
                                        // into the resolver, together with the configuration port.
                                        NodeResolverInfo nodeResolverInfo = new NodeResolverInfo(
                                                                      ipaddr.Address,
                                                                      usConfigurationPort,
                                                                      GwClient.BlockDriverType.TCP,
                                                                      BlockDriverFlags.ResolveBlkDrvAddressForGateway);
                                        // Returns on the first matching address. The 'as' cast
                                        // yields null when the created device does not implement
                                        // IOnlineDevice5.
                                        deviceAddress = commPage.ScanForGatewayByIpAddressSyncronously(nodeResolverInfo);
                                        return APEnvironment.OnlineMgr.CreateOnlineDevice(gateway.Name, deviceAddress) as IOnlineDevice5;
                                    }
                                    else
                                    {
                                        // Fallback when no communication page exists; it also
                                        // receives the gateway object itself.
                                        DeviceAddressHandler dh = new DeviceAddressHandler();
                                        deviceAddress = dh.GetDeviceAddressForIPAddress(
                                                                                ipaddr.Address,
                                                                                usConfigurationPort,
                                                                                gateway,
                                                                                GwClient.BlockDriverType.TCP,
                                                                                BlockDriverFlags.ResolveBlkDrvAddressForGateway);
                                        return APEnvironment.OnlineMgr.CreateOnlineDevice(gateway.Name, deviceAddress) as IOnlineDevice5;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch { }

            // Reached when no up interface had a usable matching address, when a scan was already
            // running for every candidate, or after a swallowed exception.
            return null;
        }

        /// <summary>
        /// Convert IP address to a number
        /// </summary>
        /// <param name="byIP"></param>
        /// <returns></returns>
        private static uint ConvertIPtoUINT(byte[] byIP)
        {
            uint valueIP = 0;
            for (int i = 0; i < 4; i++)
            {
                valueIP += (uint)byIP[3 - i] << i * 8;
            }
            return valueIP;
        }

        /// <summary>
        /// Load configuration data from online gateway.
        /// </summary>
        /// <param name="gwOnline"></param>
        public bool Load(IOnlineDevice5 gwOnline)
        {
            // Load either returns true or throws: a failed connection and any read error leave
            // through the exception, with the finally block still disconnecting.
            bool bLoaded = false;
            _gwOnline = gwOnline;
            // The config handler and the gateway data both wrap the same online device; Save and
            // RemoveConfigNode later depend on these two objects.
            _configHandler = new ConfigHandler(gwOnline);

            _gatewayData = new GatewayData(gwOnline);
            try
            {
                // The connection is opened for the whole read and closed in the finally block, so
                // later calls must connect again.
                _gwOnline.Connect();

                if (_gwOnline.IsConnected)
                {
                    // When NumRouters is negative, a fixed count of 15 router instances is read
                    // instead of the reported count.
                    _cmpRouter = _gatewayData.LoadRouter();
                    if (_cmpRouter.NumRouters > -1)
                        _routers = _gatewayData.LoadRouterInstances(_cmpRouter.NumRouters);
                    else
                        _routers = _gatewayData.LoadRouterInstances(15);
                    //add routers first, so that the pages are already available!
                    //Add events to router, for each router

                    _comPorts = _gatewayData.LoadSimpleComPorts();
                    // Each driver count is remembered as loaded. The Save methods delete the slots
                    // between the new list length and this number, so the counts must reflect what
                    // is stored on the gateway.
                    _numComPorts = _comPorts.Count;
                    _udpDrivers = _gatewayData.LoadUdpDrivers();
                    _numUdpDrivers = _udpDrivers.Count;
                    _tcpDrivers = _gatewayData.LoadTcpDrivers();
                    _numTcpDrivers = _tcpDrivers.Count;

                    // The shared-memory count may be replaced below, so Save also clears subnet
                    // slots when no shared-memory drivers were listed.
                    _shmDrivers = _gatewayData.LoadShmDrivers();
                    _numShmDrivers = _shmDrivers.Count;
                    if (_numShmDrivers == 0)
                    {
                        //save the shm drivers visible at this point to be able to output
                        //a *_shmsubnetnumber patch value after saving (only when there are shm drivers found below the router instances !)
                        _numShmDrivers = _gatewayData.NumShmSubnets;
                    }

                    _usbDrivers = _gatewayData.LoadUsbDrivers();
                    _numUsbDrivers = _usbDrivers.Count;

                    _canclientDrivers = _gatewayData.LoadCanClientDrivers();
                    _numCanClientDrivers = _canclientDrivers.Count;

                    // Replaces the empty list set at construction with the component names read
                    // from the gateway.
                    _components = _gatewayData.LoadComponents();

                    // Tracks whether the list already holds a driver named
                    // DefaultDrivers.SharedMemory, so that at most one such driver is synthesized
                    // below.
                    bool bHasPredefinedShmDrv = false;

                    // Checks every listed shared-memory driver against the default name.
                    foreach (var drv in _shmDrivers)
                    {
                        if (drv.Name == DefaultDrivers.SharedMemory)
                            bHasPredefinedShmDrv = true;
                    }

                    //Shared memory drivers may not have be registered, but still 
                    //assigned to a router. In that case, it is "predefined"
                    foreach (var r in _routers)
                    {
                        // Routers without a main net are skipped both here and in the event wiring
                        // below.
                        if (r.MainNet != null)
                        {
                            foreach (IBlockDriverReference dref in r.SubnetInterfaces)
                            {
                                if (dref.Name == DefaultDrivers.SharedMemory && !bHasPredefinedShmDrv)
                                {
                                    ShmDrv shm = new ShmDrv();
                                    shm.Name = DefaultDrivers.SharedMemory;
                                    // Inserted at index 0, so the synthesized driver takes
                                    // shared-memory slot 0 on Save and shifts the indices of the
                                    // loaded drivers by one.
                                    _shmDrivers.Insert(0, shm);
                                    bHasPredefinedShmDrv = true;
                                }
                            }
                        }
                    }

                    // Subscriptions must exist before the AddDriver calls below. Otherwise the
                    // Create events for the loaded drivers would reach no router reference.
                    foreach (var r in _routers)
                    {
                        if (r.MainNet != null)
                        {
                            // Each main net and each subnet reference of a router with a main net
                            // gets its own handler, so one event reaches all of them.
                            DriverEvent += new DriverEventHandler(r.MainNet.DriverChanged);
                            foreach (IBlockDriverReference rs in r.SubnetInterfaces)
                            {
                                DriverEvent += new DriverEventHandler(rs.DriverChanged);
                            }
                        }
                    }

                    // AddDriver sets the driver's manager and raises a Create event for each
                    // driver, kind by kind: serial, UDP, TCP, shared memory, USB, CAN client.
                    foreach (ICmpBlkDrv d in _comPorts)
                    {
                        AddDriver(d);
                    }
                    foreach (ICmpBlkDrv d in _udpDrivers)
                    {
                        AddDriver(d);
                    }
                    foreach (ICmpBlkDrv d in _tcpDrivers)
                    {
                        AddDriver(d);
                    }
                    foreach (ICmpBlkDrv d in _shmDrivers)
                    {
                        AddDriver(d);
                    }
                    foreach (ICmpBlkDrv d in _usbDrivers)
                    {
                        AddDriver(d);
                    }
                    foreach (ICmpBlkDrv d in _canclientDrivers)
                    {
                        AddDriver(d);
                    }
                    bLoaded = true;
                }
                else
                {
                    // Thrown inside the try, so the finally block still runs; the caller receives
                    // this exception rather than a false result.
                    throw new Exception("Connecting to Gateway failed !");
                }
            }
            finally
            {
                try
                {
                    // Disconnect errors are swallowed so that they cannot mask the result or an
                    // exception from the body.
                    if (_gwOnline != null && _gwOnline.IsConnected)
                    {
                        _gwOnline.Disconnect();
                    }
                }
                catch
                {
                }
            }

            return bLoaded;
        }

        internal CmpRouter OnlineRouter
        {
            get { return _cmpRouter; }
        }

        /// <summary>
        /// Return the router instance with a specific instance guid from the list of router instances
        /// </summary>
        /// <param name="routerInstanceGuid"></param>
        /// <returns></returns>
        internal CmpRouterInstance FindRouterInstance(Guid routerInstanceGuid)
        {
            // Linear search: the first router whose main-net driver carries the given associated
            // GUID wins. Routers without a main net or without a driver are skipped.
            foreach (CmpRouterInstance r in _routers)
            {
                if (r.MainNet != null && r.MainNet.Driver != null &&
                    ((IGatewayConfigInterface)r.MainNet.Driver).AssociatedDriverGuid == routerInstanceGuid)
                    return r;
            }
            return null;
        }

        internal List<CmpRouterInstance> OnlineRouterInstances
        {
            get { return _routers; }
        }

        internal IGatewayConfigInterface FindConfigInterface(GatewayConfigInterfaceType type, Guid guidAssociatedDriver)
        {
            // Searches only the list of the requested kind by associated driver GUID and returns
            // null when none matches.
            switch (type)
            {
                // NONE never searches.
                case GatewayConfigInterfaceType.NONE:
                    return null;
                case GatewayConfigInterfaceType.SERIAL_PORT:
                    {
                        foreach (ComPortDrv cp in _comPorts)
                        {
                            if (cp.AssociatedDriverGuid == guidAssociatedDriver)
                                return cp;
                        }
                        return null;
                    }
                case GatewayConfigInterfaceType.UDP:
                    {
                        foreach (UdpDrv udp in _udpDrivers)
                        {
                            if (udp.AssociatedDriverGuid == guidAssociatedDriver)
                                return udp;
                        }
                        return null;
                    }
                case GatewayConfigInterfaceType.SHARED_MEMORY:
                    {
                        foreach (ShmDrv shm in _shmDrivers)
                        {
                            if (shm.AssociatedDriverGuid == guidAssociatedDriver)
                                return shm;
                        }
                        return null;
                    }
                case GatewayConfigInterfaceType.CAN_CLIENT:
                    {
                        foreach (CanClientDrv canClient in _canclientDrivers)
                        {
                            if (canClient.AssociatedDriverGuid == guidAssociatedDriver)
                                return canClient;
                        }
                        return null;
                    }
                case GatewayConfigInterfaceType.TCP:
                    {
                        foreach (TcpDrv tcp in _tcpDrivers)
                        {
                            if (tcp.AssociatedDriverGuid == guidAssociatedDriver)
                                return tcp;
                        }
                        return null;
                    }
                case GatewayConfigInterfaceType.USB:
                    {
                        foreach (UsbDrv usb in _usbDrivers)
                        {
                            if (usb.AssociatedDriverGuid == guidAssociatedDriver)
                                return usb;
                        }
                        return null;
                    }
                // The router is a single object, so the GUID is ignored for this kind.
                case GatewayConfigInterfaceType.ROUTER:
                    return _cmpRouter;
                // Router instances, CAN server, direct call and any other kind are not searched
                // and yield null.
                case GatewayConfigInterfaceType.ROUTER_INSTANCE:
                default:
                    return null;
            }
        }

        internal GatewayData OnlineGatewayData
        {
            get { return _gatewayData; }
        }

        public BlockDriverPage DriverPage
        {
            get { return _driverPage; }
            set { _driverPage = value; }
        }

        public RouterPage RouterPage
        {
            get { return _routerPage; }
            set { _routerPage = value; }
        }

        /// <summary>
        /// Settable so that callers can change how many shared-memory slots SaveShmDrivers clears
        /// beyond the current list.
        /// </summary>
        public int OnlineNumShmDrivers
        {
            get { return _numShmDrivers; }
            set { _numShmDrivers = value; }
        }

        /// <summary>
        /// Create and register a new serial channel driver.
        /// </summary>
        /// <returns></returns>
        internal ComPortDrv CreateComPort()
        {
            // New serial channels are named from the list size. Example: with two ports loaded,
            // the new one is "Com<3>".
            ComPortDrv driver = new ComPortDrv();
            driver.Name = String.Format("Com<{0}>", _comPorts.Count+1);
            // InstanceNr -1 marks a port that is not yet on the gateway; SaveComPorts reacts to it
            // by deleting the legacy serial entry.
            driver.InstanceNr = -1;
            // The Create event is raised before the driver joins _comPorts, so handlers run while
            // the list does not yet contain it.
            AddDriver(driver);
            _comPorts.Add(driver);
            return driver;
        }

        /// <summary>
        /// Unregister and delete a serial channel driver.
        /// </summary>
        /// <param name="comPort"></param>
        /// <returns></returns>
        public bool DeleteComPort(ComPortDrv comPort)
        {
            // The Delete event is raised only when the port was actually in the list; an unknown
            // port returns false and leaves everything unchanged.
            if (_comPorts.Remove(comPort))
            {
                RemoveDriver(comPort);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Create and register a new usb driver.
        /// </summary>
        /// <returns></returns>
        internal UsbDrv CreateUsbDriver()
        {
            UsbDrv driver = new UsbDrv();
            // The index starts at zero: the first USB driver is "UsbLibDev0", the second
            // "UsbLibDev1". Uniqueness is not checked here; CheckDriverName checks it.
            driver.Name = String.Format("UsbLibDev{0}", _usbDrivers.Count);
            AddDriver(driver);            
            _usbDrivers.Add(driver);                        
            return driver;
        }

        /// <summary>
        /// Create and register a new udp driver.
        /// </summary>
        /// <returns></returns>
        internal UdpDrv CreateUdpDriver()
        {
            UdpDrv driver = new UdpDrv();
            // Numbered from one: the first new UDP driver is "ether 1" when the list is empty.
            driver.Name = String.Format("ether {0}", _udpDrivers.Count + 1);
            AddDriver(driver);
            _udpDrivers.Add(driver);
            return driver;
        }

        /// <summary>
        /// Create and register a new tcp driver.
        /// </summary>
        /// <returns></returns>
        internal TcpDrv CreateTcpDriver()
        {
            TcpDrv driver = new TcpDrv();
            driver.Name = String.Format("BlkDrvTcp", _tcpDrivers.Count + 1);
            AddDriver(driver);
            _tcpDrivers.Add(driver);
            return driver;
        }

        /// <summary>
        /// Create and register a new canclient driver.
        /// </summary>
        /// <returns></returns>
        internal CanClientDrv CreateCanClientDriver()
        {
            // The first CAN client driver gets the bare name. Later ones carry the current count,
            // for example "BlkDrvCanClient1" for the second.
            CanClientDrv driver = new CanClientDrv();
            if (_canclientDrivers.Count == 0)
                driver.Name = String.Format("BlkDrvCanClient");
            else
                driver.Name = String.Format("BlkDrvCanClient{0}", _canclientDrivers.Count);
            AddDriver(driver);
            _canclientDrivers.Add(driver);
            return driver;
        }


        /// <summary>
        /// Unregister and delete an existing udp driver.
        /// </summary>
        /// <param name="udpDriver"></param>
        /// <returns></returns>
        internal bool DeleteUdpDriver(UdpDrv udpDriver)
        {
            // No Delete event is raised when the driver was not in the list.
            if (_udpDrivers.Remove(udpDriver))
            {
                RemoveDriver(udpDriver);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unregister and delete an existing tcp driver.
        /// </summary>
        /// <param name="tcpDriver"></param>
        /// <returns></returns>
        internal bool DeleteTcpDriver(TcpDrv tcpDriver)
        {
            // No Delete event is raised when the driver was not in the list.
            if (_tcpDrivers.Remove(tcpDriver))
            {
                RemoveDriver(tcpDriver);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unregister and delete an existing shared memory driver.
        /// </summary>
        /// <param name="shmDriver"></param>
        /// <returns></returns>
        public bool DeleteShmDriver(ShmDrv shmDriver)
        {
            // No Delete event is raised when the driver was not in the list.
            if (_shmDrivers.Remove(shmDriver))
            {
                RemoveDriver(shmDriver);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unregister and delete an existing usb driver.
        /// </summary>
        /// <param name="usbDriver"></param>
        /// <returns></returns>
        public bool DeleteUsbDriver(UsbDrv usbDriver)
        {
            // No Delete event is raised when the driver was not in the list.
            if (_usbDrivers.Remove(usbDriver))
            {
                RemoveDriver(usbDriver);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unregister and delete an existing canclient driver.
        /// </summary>
        /// <param name="driver"></param>
        /// <returns></returns>
        public bool DeleteCanClientDriver(CanClientDrv driver)
        {
            // No Delete event is raised when the driver was not in the list.
            if (_canclientDrivers.Remove(driver))
            {
                RemoveDriver(driver);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Create and register a new shared memory driver.
        /// </summary>
        /// <returns></returns>
        internal ShmDrv CreateShmDriver()
        {
            // Every new shared-memory driver gets the same fixed name, so CheckDriverName reports
            // a duplicate when one already exists.
            ShmDrv driver = new ShmDrv();
            driver.Name = String.Format("BlkDrvShm");
            AddDriver(driver);
            _shmDrivers.Add(driver);
            return driver;
        }

        /// <summary>
        /// Create a new, unassigned driver (e.g. via the driver page)
        /// </summary>
        /// <param name="drivertype"></param>
        /// <returns></returns>
        internal ICmpBlkDrv CreateDriver(GatewayConfigInterfaceType drivertype)
        {
            // Dispatches to the kind-specific create method, which names, registers and lists the
            // driver. Kinds without a create method yield null.
            switch (drivertype)
            {
                case GatewayConfigInterfaceType.NONE:
                    return null;
                case GatewayConfigInterfaceType.SERIAL_PORT:
                    return CreateComPort();
                case GatewayConfigInterfaceType.UDP:
                    return CreateUdpDriver();
                case GatewayConfigInterfaceType.SHARED_MEMORY:
                    return CreateShmDriver();
                case GatewayConfigInterfaceType.CAN_CLIENT:
                    return CreateCanClientDriver();
                case GatewayConfigInterfaceType.CAN_SERVER:
                    return null;
                case GatewayConfigInterfaceType.DIRECT_CALL:
                    return null;
                case GatewayConfigInterfaceType.TCP:
                    return CreateTcpDriver();
                case GatewayConfigInterfaceType.USB:
                    return CreateUsbDriver();

                case GatewayConfigInterfaceType.ROUTER:
                    return null;
                case GatewayConfigInterfaceType.ROUTER_INSTANCE:
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Adds the subnet defined by dref to the given router instance.
        /// </summary>
        /// <param name="cmpRouterInstance"></param>
        /// <param name="dref"></param>
        public void AddSubnet(CmpRouterInstance cmpRouterInstance, IBlockDriverReference dref)
        {
            // The reference is added as given; unlike CreateDriverRef, this does not subscribe it
            // to DriverEvent.
            cmpRouterInstance.SubnetInterfaces.Add(dref);
        }

        /// <summary>
        /// Removes the given subnet from the router instance.
        /// </summary>
        /// <param name="cmpRouterInstance"></param>
        /// <param name="dref"></param>
        public bool RemoveSubnet(CmpRouterInstance cmpRouterInstance, IBlockDriverReference dref)
        {
            // Unsubscribes first. The unsubscription happens even when the reference turns out not
            // to belong to this router, and the return value reflects only the list removal.
            RemoveDriverRef(dref);
            return cmpRouterInstance.SubnetInterfaces.Remove(dref);                    
        }

        /// <summary>
        /// Opens the driver selection form and lets the user select an 
        /// existing driver instance, that will be assigned to this subnet.
        /// </summary>
        /// <param name="cmpRouterInstance"></param>
        /// <returns></returns>
        public IBlockDriverReference AssignSubnetDriver(CmpRouterInstance cmpRouterInstance)
        {
            // The form receives this controller as its driver manager and the serial, UDP and
            // shared-memory lists to choose from.
            SelectDriverForm selDriverForm = new SelectDriverForm();
            selDriverForm.DriverManager = this;
            //display all drivers NOT assigned to the router
            selDriverForm.DisplayDrivers(_comPorts, _udpDrivers, _shmDrivers);
            
            // The router page owns the dialog. Cancel or an empty selection leaves the router
            // unchanged and returns null.
            if (selDriverForm.ShowDialog(_routerPage) == DialogResult.OK)
            {
                ICmpBlkDrv driver = selDriverForm.SelectedDriver;
                if (driver != null)
                {
                    // Created through CreateDriverRef, so the new subnet reference is subscribed
                    // to driver events.
                    IBlockDriverReference dref = CreateDriverRef(driver);
                    cmpRouterInstance.SubnetInterfaces.Add(dref);
                    return dref;
                }
            }
            return null;
        }

        /// <summary>
        /// Opens the driver selection form and lets the user select another driver as the main net driver.
        /// </summary>
        /// <param name="cmpRouterInstance"></param>
        /// <returns></returns>
        public IBlockDriverReference ChangeMainNetDriver(CmpRouterInstance cmpRouterInstance)
        {
            SelectDriverForm selDriverForm = new SelectDriverForm();
            selDriverForm.DriverManager = this;
            //display all drivers NOT assigned to the router
            selDriverForm.DisplayDrivers(_comPorts, _udpDrivers, _shmDrivers);

            if (selDriverForm.ShowDialog(_routerPage) == DialogResult.OK)
            {
                ICmpBlkDrv driver = selDriverForm.SelectedDriver;
                if (driver != null)
                {
                    // The previous main-net reference is replaced but not unsubscribed here;
                    // RemoveMainNetDriverRef does that.
                    cmpRouterInstance.MainNet = CreateDriverRef(driver);
                    return cmpRouterInstance.MainNet;
                }
            }
            return null;
        }

        /// <summary>
        /// Deletes an assigned communication driver.
        /// </summary>
        /// <param name="driver"></param>
        /// <returns></returns>
        public void DeleteDriver(ICmpBlkDrv driver)
        {
            // Checks the kinds in a fixed order and deletes through the first matching
            // kind-specific method. A driver of any other type is ignored, and a null driver
            // throws when GetType is called.
            if (typeof(ComPortDrv).IsAssignableFrom(driver.GetType()))
            { 
                DeleteComPort((ComPortDrv)driver);
                return;
            }
            else if (typeof(UdpDrv).IsAssignableFrom(driver.GetType()))
            {
                DeleteUdpDriver((UdpDrv)driver);
                return;
            }
            else if (typeof(TcpDrv).IsAssignableFrom(driver.GetType()))
            {
                DeleteTcpDriver((TcpDrv)driver);
                return;
            }
            else if (typeof(ShmDrv).IsAssignableFrom(driver.GetType()))
            {
                DeleteShmDriver((ShmDrv)driver);
                return;
            }
            else if (typeof(UsbDrv).IsAssignableFrom(driver.GetType()))
            {
                DeleteUsbDriver((UsbDrv)driver);
                return;
            }
            else if (typeof(CanClientDrv).IsAssignableFrom(driver.GetType()))
            {
                DeleteCanClientDriver((CanClientDrv)driver);
                return;
            }
        }

        /// <summary>
        /// If the configuration of the main net driver is modified, the corresponding 
        /// driver ref. must be removed from the router configuration.
        /// </summary>
        /// <param name="cmpRouterInstance"></param>
        public void RemoveMainNetDriverRef(CmpRouterInstance cmpRouterInstance)
        {
            if (cmpRouterInstance.MainNet != null)
            {
                // Unsubscribes before clearing. A null MainNet then makes SaveRouters skip this
                // router and give its slot to the next one.
                RemoveDriverRef(cmpRouterInstance.MainNet);
                cmpRouterInstance.MainNet = null;
            }
        }

        /// <summary>
        /// Make sure driver name is unique
        /// </summary>
        /// <param name="driver"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool CheckDriverName(ICmpBlkDrv driver, out string message)
        {
            // The ASCII check runs first and its message is returned unchanged on failure.
            if (!Validator.CheckASCII(driver.Name, out message))
                return false;

            string newName = driver.Name;
            bool duplicateFound = false;

            // Every list is scanned in full, skipping the driver itself by reference, so renaming
            // a driver to its own current name is not a duplicate.
            foreach (ComPortDrv drv in _comPorts)
            {
                if (drv.Name == newName && (object)drv != driver)
                {
                    duplicateFound = true;
                }
            }

            foreach (UdpDrv drv in _udpDrivers)
            {
                if (drv.Name == newName && (object)drv != driver)
                {
                    duplicateFound = true;
                }
            }

            foreach (TcpDrv drv in _tcpDrivers)
            {
                if (drv.Name == newName && (object)drv != driver)
                {
                    duplicateFound = true;
                }
            }

            foreach (ShmDrv drv in _shmDrivers)
            {
                if (drv.Name == newName && (object)drv != driver)
                {
                    duplicateFound = true;
                }
            }
            foreach (UsbDrv drv in _usbDrivers)
            {
                if (drv.Name == newName && (object)drv != driver)
                {
                    duplicateFound = true;
                }
            }
            foreach (CanClientDrv drv in _canclientDrivers)
            {
                if (drv.Name == newName && (object)drv != driver)
                {
                    duplicateFound = true;
                }
            }
            // The EtherX name is reserved for DefaultDrivers.EtherXDriver. This check wins over a
            // duplicate: another driver named EtherX gets the reserved-name message even when it
            // also clashes.
            if (((object)driver != DefaultDrivers.EtherXDriver) && 
                (DefaultDrivers.EtherX.CompareTo(newName) == 0))
            {
                message = Res.ErrorReservedName;
                return false;
            }

            // Example: renaming a UDP driver to "Com<1>" while a serial port has that name gives
            // false with the duplicate message; a unique ASCII name gives true with an empty
            // message.
            message = duplicateFound ? Res.ErrorDuplicateName : String.Empty;

            return !duplicateFound;
        }
        /// <summary>
        /// Test for errors in driver configurations
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool CheckErrors(out string errorMessage)
        {
            /* these calls are short-circuited. If there is an error in the com ports for example,
             * the udp drivers will not be checked. 
             */
            if (CheckErrors(_comPorts, out errorMessage) ||
                CheckErrors(_udpDrivers, out errorMessage)||
                CheckErrors(_tcpDrivers, out errorMessage)||
                CheckErrors(_shmDrivers, out errorMessage) ||
                CheckErrors(_usbDrivers, out errorMessage) ||
                CheckErrors(_canclientDrivers, out errorMessage))
            {
                // True means an error was found, the opposite sense of CheckDriverName. The
                // message comes from the first failing driver in kind order.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stops at the first checker that reports an error and returns its message. An empty list
        /// or no errors gives false and an empty message.
        /// </summary>
        public bool CheckErrors<T>(List<T> errorCheckers, out string errorMessage) where T : ICheckError
        {
            foreach (T checker in errorCheckers)
            {
                if (checker.CheckError(out errorMessage))
                    return true;
            }
            errorMessage = String.Empty;
            return false;
        }

        /// <summary>
        /// Based on a given driver, returns the first router instance that contains it
        /// </summary>
        /// <param name="driver"></param>
        /// <returns></returns>
        public CmpRouterInstance FindDriverAssignedToRouter(ICmpBlkDrv driver)
        {
            // Matches by reference. Each router's main net is checked before its subnets, and
            // subnets are checked even when the router has no main net.
            foreach (CmpRouterInstance r in _routers)
            {
                if (r.MainNet != null && r.MainNet.Driver == driver)
                {
                    return r;
                }
                foreach (var srv in r.SubnetInterfaces)
                {
                    if (srv.Driver == driver)
                        return r;
                }
            }
            return null;
        }

        public bool DeleteRouterInstance(CmpRouterInstance router)
        {
            // Only removes the router from the list; on Save its slot falls beyond the new router
            // count and is deleted then.
            return _routers.Remove(router);
        }

        public CmpRouterInstance CreateRouterInstance()
        {
            CmpRouterInstance r = new CmpRouterInstance();
            // Named from the list size, so the first new router after two existing ones is "Router
            // 3". InstanceNr -1 marks it as new.
            r.Name = String.Format("Router {0}", _routers.Count + 1);
            r.InstanceNr = -1;
            _routers.Add(r);
            return r;
        }

        /// <summary>
        /// Returns false only when Load never set an online device. Otherwise it returns true or
        /// throws, and it always disconnects afterwards, even when the connection was open before
        /// the call.
        /// </summary>
        public bool Save()
        {
            if (_gwOnline == null)
                return false;
            bool bSaved = false;
            try
            {
                if (!_gwOnline.IsConnected)
                {
                    _gwOnline.Connect();
                }

                if (_gwOnline.IsConnected)
                {
                    // Drivers are written kind by kind, with routers written after the
                    // shared-memory drivers and before USB and CAN client drivers.
                    SaveComPorts();
                    SaveUdpDrivers();
                    SaveTcpDrivers();
                    SaveShmDrivers();
                    SaveRouters();
                    SaveUsbDrivers();
                    SaveCanClientDrivers();
                    bSaved = true;
                }
                else
                {
                    throw new Exception("Connecting to Gateway failed !");
                }
            }
            finally
            {
                try
                {
                    if (_gwOnline != null && _gwOnline.IsConnected)
                    {
                        _gwOnline.Disconnect();
                    }
                }
                catch
                {
                }
            }

            return bSaved;
        }

        private void SaveComPorts()
        {
            // Slots are written densely from zero in list order, so a deleted port shifts the
            // ports after it down by one index.
            int serialChannelInstance = 0;

            foreach (ComPortDrv cp in _comPorts)
            {
                _gatewayData.UpdateComPortInstance(serialChannelInstance, cp);
                serialChannelInstance++;

                // Ports made by CreateComPort carry InstanceNr -1, so each one found here triggers
                // a legacy-entry deletion.
                if (cp.InstanceNr == -1)
                    _gatewayData.DeleteLegacyComPortInstance();

            }

            // Clears slots left over from the loaded count. Example: three ports loaded and one
            // deleted writes slots 0 and 1, then deletes slot 2.
            for (int i = serialChannelInstance; i < _numComPorts; i++)
            {
                _gatewayData.DeleteComPortInstance(i);
            }
        }

        private void SaveUdpDrivers()
        {
            int udpDriverInstance = 0;

            foreach (UdpDrv udp in _udpDrivers)
            {
                // The default EtherX driver is never written and takes no slot. Example: [EtherX,
                // ether 1] writes "ether 1" to slot 0.
                if (udp != DefaultDrivers.EtherXDriver)
                {
                    _gatewayData.UpdateUdpDriverInstance(udpDriverInstance, udp);
                    udpDriverInstance++;
                }
            }

            // Trailing slots up to the loaded UDP count are deleted.
            for (int i = udpDriverInstance; i < _numUdpDrivers; i++)
            {
                _gatewayData.DeleteUdpDriverInstance(i);
            }
        }

        private void SaveTcpDrivers()
        {
            int tcpDriverInstance = 0;

            // TCP drivers are written densely by list position.
            foreach (TcpDrv tcp in _tcpDrivers)
            {
                _gatewayData.UpdateTcpDriverInstance(tcpDriverInstance, tcp);
                tcpDriverInstance++;
            }

            // Trailing slots up to the loaded TCP count are deleted.
            for (int i = tcpDriverInstance; i < _numTcpDrivers; i++)
            {
                _gatewayData.DeleteTcpDriverInstance(i);
            }
        }

        private void SaveShmDrivers()
        {
            int shmDriverInstance = 0;

            // Shared-memory drivers are written densely, including the synthesized default driver
            // at index 0.
            foreach (ShmDrv shm in _shmDrivers)
            {
                _gatewayData.UpdateShmDriverInstance(shmDriverInstance, shm);
                shmDriverInstance++;
            }

            // _numShmDrivers may come from the subnet count set in Load or from
            // OnlineNumShmDrivers, so extra slots can be cleared here too.
            for (int i = shmDriverInstance; i < _numShmDrivers; i++)
            {
                _gatewayData.DeleteShmDriverInstance(i);
            }
        }

        private void SaveUsbDrivers()
        {
            int usbDriverInstance = 0;

            // USB drivers are written densely by list position.
            foreach (UsbDrv usb in _usbDrivers)
            {
                _gatewayData.UpdateUsbDriverInstance(usbDriverInstance, usb);
                usbDriverInstance++;
            }

            // Trailing slots up to the loaded USB count are deleted.
            for (int i = usbDriverInstance; i < _numUsbDrivers; i++)
            {
                _gatewayData.DeleteUsbDriverInstance(i);
            }
        }

        private void SaveCanClientDrivers()
        {
            int canClientDriverInstance = 0;

            // CAN client drivers are written densely by list position.
            foreach (CanClientDrv canClient in _canclientDrivers)
            {
                _gatewayData.UpdateCanClientDriverInstance(canClientDriverInstance, canClient);
                canClientDriverInstance++;
            }

            // Trailing slots up to the loaded CAN client count are deleted.
            for (int i = canClientDriverInstance; i < _numCanClientDrivers; i++)
            {
                _gatewayData.DeleteCanClientDriverInstance(i);
            }
        }

        private void SaveRouters()
        {
            /* Input of the user in the RouterPage are applied to the data  
             * structure. This method writes complete data to the gateway, 
             * provided no blocking errors are present (must be checked account).
             **/
            int routerInstance = 0;

            // Sorting fixes the order in which routers are given slots below, and it reorders the
            // shared list itself.
            _routers.Sort(RouterInstanceNumberComparer.SINGLETON);

            int numRouters = _cmpRouter.NumRouters;

            ConfigComponent configComponent = new ConfigComponent(_configHandler, Helper.GetComponentName(GatewayConfigInterfaceType.ROUTER));
            // With the default maximum in use the MaxRouters entry is deleted from the router
            // component; otherwise the explicit value is stored.
            if (_cmpRouter.UseDefaultMaxRouters)
                configComponent["MaxRouters"].Delete();
            else
                configComponent["MaxRouters"].Save(_cmpRouter.MaxRouters);

            // routerInstance counts only routers with a main net, so routers without one are
            // dropped and the rest are compacted.
            for (int ix = 0; ix < _routers.Count; ix++)
            {
                int subnetInstance = 0;

                //main net driver will be null of router instance is to be deleted
                if (_routers[ix].MainNet != null)
                {
                    // Writes the router at its compacted slot, then numbers its subnets from zero.
                    _gatewayData.UpdateRouterInstance(routerInstance, _routers[ix]);

                    foreach (IBlockDriverReference dref in _routers[ix].SubnetInterfaces)
                    {
                        _gatewayData.AddSubnetToRouter(routerInstance, subnetInstance, dref.Name);
                        subnetInstance++;
                    }
                }

                // Subnet slots from the written count up to 16 are removed. For a router without a
                // main net this clears all 16 subnets of the slot that the next router will take.
                for (int j = subnetInstance; j < 16; j++)
                {
                    _gatewayData.RemoveSubnetFromRouter(routerInstance, j);
                }

                // A positive count is only possible for a router with a main net; otherwise the
                // counter entry is removed.
                if (subnetInstance > 0)
                {
                    _gatewayData.UpdateSubnetCounter(routerInstance, _routers[ix].SubnetInterfaces.Count);
                }
                else
                {
                    _gatewayData.RemoveSubnetCounter(routerInstance);
                }

                // Example: routers A, B (no main net), C write A to slot 0 and C to slot 1. Slots
                // 2 to 15 are then deleted and the stored count becomes 2.
                if (_routers[ix].MainNet != null)
                    routerInstance++;
            }

            // Every router slot from the new count up to 16 is deleted, whatever the loaded count
            // was.
            for (int i = routerInstance; i < 16; i++)
            {
                _gatewayData.DeleteRouterInstance(i);
            }

            // The counter and router record are updated only when the router reported a count on
            // load; for a negative count they are left as they are.
            if (_cmpRouter.NumRouters > -1)
            {
                _cmpRouter.NumRouters = routerInstance;
                _gatewayData.UpdateRouterCounter(routerInstance);
                _gatewayData.UpdateRouter(_cmpRouter);
            }            
        }


        /// <summary>
        /// Create a new driver reference for a given driver and register for any changes.
        /// Call RemoveDriverRef when driver reference is obsolete.
        /// </summary>
        /// <param name="driver"></param>
        /// <returns></returns>
        public IBlockDriverReference CreateDriverRef(ICmpBlkDrv driver)
        {
            BlockDriverReference dref;
            // The reference name is copied from the driver now; later renames reach it only
            // through DriverChanged.
            dref = new BlockDriverReference(driver.Name);
            dref.Driver = driver;
            // The subscription keeps the reference alive via the event until RemoveDriverRef is
            // called.
            DriverEvent += new DriverEventHandler(dref.DriverChanged);

            return dref;
        }

        /// <summary>
        /// Remove event receiver that reacts to driver changes.
        /// </summary>
        /// <param name="dref"></param>
        public void RemoveDriverRef(IBlockDriverReference dref)
        {
            // Works with a new delegate because delegates for the same method on the same target
            // compare equal, so the matching subscription is removed.
            DriverEvent -= new DriverEventHandler(dref.DriverChanged);
        }

        private void AddDriver(ICmpBlkDrv driver)
        {
            // Sets the back-reference before the Create event, so handlers see the driver already
            // linked to this controller.
            driver.DriverManager = this;
            // Without subscribers no event is raised; during Load, router references are
            // subscribed before the first call.
            if (DriverEvent != null)
            {
                DriverEvent(this, new DriverEventArgs(driver, DriverEventType.Create));
            }
        }

        private void RemoveDriver(ICmpBlkDrv driver)
        {
            // The back-reference is set again before the Delete event, so handlers can still reach
            // this controller through the driver.
            driver.DriverManager = this;
            if (DriverEvent != null)
            {
                DriverEvent(this, new DriverEventArgs(driver, DriverEventType.Delete));
            }
        }

        /// <summary>
        /// Returns the configitem to modify based on the confignode
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private ConfigItem GetConfigItemForConfigNode(ConfigNode node )
        {
            // Stays null for non-setting nodes, when no online device exists, for router nodes,
            // for drivers not in their list, and after a swallowed exception.
            ConfigItem ci = null;

            if (node != null && node.ConfigType == ConfigNodeType.Setting && _gwOnline != null)
            {
                try
                {
                    // The component name comes only from the node's interface type; the driver's
                    // list position then selects the entry inside that component.
                    string sCompName = Helper.GetComponentName(node.InterfaceType);
                    IGatewayConfigInterface iFace = FindConfigInterface(node.InterfaceType, node.AssociatedDriverGuid);
                    ICmpBlkDrv driver = iFace as ICmpBlkDrv;

                    // Driver settings are handled only for nodes with a parent. A router interface
                    // is handled in the else branch, and any other result yields nothing.
                    if (driver != null && node.Parent != null)
                    {
                        switch (node.InterfaceType)
                        {
                            case GatewayConfigInterfaceType.NONE:
                                {
                                    break;
                                }
                            case GatewayConfigInterfaceType.SERIAL_PORT:
                                {
                                    // The position i in _comPorts selects the same index under
                                    // "Com". Besides finding the item, the driver's own setting is
                                    // updated from the node's config string.
                                    for (int i = 0; i < _comPorts.Count; i++)
                                    {
                                        if (_comPorts[i] == (ComPortDrv)driver)
                                        {
                                            ConfigComponent cc = new ConfigComponent(_configHandler, sCompName);
                                            ci = cc["Com"][i];
                                            ConfigNodeData dat = new ConfigNodeData(GatewayConfigInterfaceType.SERIAL_PORT, ConfigNodeType.Setting, GatewayConfigNodeEditorType.EditorNone, null, node.ConfigString, String.Empty, null);
                                            ((ComPortDrv)driver).UpdateSetting(dat);
                                            break;
                                        }
                                    }
                                    break;
                                }
                            case GatewayConfigInterfaceType.UDP:
                                {
                                    // Same as serial ports, but the index goes under "itf" in the
                                    // UDP component.
                                    for (int i = 0; i < _udpDrivers.Count; i++)
                                    {

                                        if (_udpDrivers[i] == (UdpDrv)driver)
                                        {
                                            ConfigComponent cc = new ConfigComponent(_configHandler, sCompName);
                                            ci = cc["itf"][i];
                                            ConfigNodeData dat = new ConfigNodeData(GatewayConfigInterfaceType.UDP, ConfigNodeType.Setting, GatewayConfigNodeEditorType.EditorNone, null, node.ConfigString, String.Empty, null);
                                            ((UdpDrv)driver).UpdateSetting(dat);
                                            break;
                                        }
                                    }
                                    break;
                                }
                            case GatewayConfigInterfaceType.SHARED_MEMORY:
                                {
                                    for (int i = 0; i < _shmDrivers.Count; i++)
                                    {

                                        if (_shmDrivers[i] == (ShmDrv)driver)
                                        {
                                            ConfigComponent cc = new ConfigComponent(_configHandler, sCompName);
                                            // Shared-memory and USB entries are indexed directly
                                            // on the component by list position.
                                            ci = cc[i];
                                            ConfigNodeData dat = new ConfigNodeData(GatewayConfigInterfaceType.SHARED_MEMORY, ConfigNodeType.Setting, GatewayConfigNodeEditorType.EditorNone, null, node.ConfigString, String.Empty, null);
                                            ((ShmDrv)driver).UpdateSetting(dat);
                                            break;
                                        }
                                    }
                                    break;
                                }
                            case GatewayConfigInterfaceType.CAN_CLIENT:
                                {
                                    for (int i = 0; i < _canclientDrivers.Count; i++)
                                    {

                                        if (_canclientDrivers[i] == (CanClientDrv)driver)
                                        {
                                            ConfigComponent cc = new ConfigComponent(_configHandler, sCompName);
                                            // For CAN client and TCP the whole component is the
                                            // item, so the node's config string is looked up at
                                            // the top level.
                                            ci = cc;
                                            ConfigNodeData dat = new ConfigNodeData(GatewayConfigInterfaceType.CAN_CLIENT, ConfigNodeType.Setting, GatewayConfigNodeEditorType.EditorNone, null, node.ConfigString, String.Empty, null);
                                            ((CanClientDrv)driver).UpdateSetting(dat);
                                            break;
                                        }
                                    }
                                    break;
                                }
                            case GatewayConfigInterfaceType.TCP:
                                {
                                    for (int i = 0; i < _tcpDrivers.Count; i++)
                                    {

                                        if (_tcpDrivers[i] == (TcpDrv)driver)
                                        {
                                            ConfigComponent cc = new ConfigComponent(_configHandler, sCompName);
                                            ci = cc;
                                            ConfigNodeData dat = new ConfigNodeData(GatewayConfigInterfaceType.TCP, ConfigNodeType.Setting, GatewayConfigNodeEditorType.EditorNone, null, node.ConfigString, String.Empty, null);
                                            ((TcpDrv)driver).UpdateSetting(dat);
                                            break;
                                        }
                                    }
                                    break;
                                }
                            case GatewayConfigInterfaceType.USB:
                                {
                                    for (int i = 0; i < _usbDrivers.Count; i++)
                                    {
                                        if (_usbDrivers[i] == (UsbDrv)driver)
                                        {
                                            ConfigComponent cc = new ConfigComponent(_configHandler, sCompName);
                                            // Shared-memory and USB entries are indexed directly
                                            // on the component by list position.
                                            ci = cc[i];
                                            ConfigNodeData dat = new ConfigNodeData(GatewayConfigInterfaceType.USB, ConfigNodeType.Setting, GatewayConfigNodeEditorType.EditorNone, null, node.ConfigString, String.Empty, null);
                                            ((UsbDrv)driver).UpdateSetting(dat);
                                            break;
                                        }
                                    }
                                    break;
                                }
                        }
                    }
                    else if (iFace != null && iFace.InterfaceType == GatewayConfigInterfaceType.ROUTER)
                    {
                        // Router settings update only the in-memory router; ci stays null, so
                        // RemoveConfigNode deletes nothing online for a router node.
                        ConfigComponent cc = new ConfigComponent(_configHandler, sCompName);
                        ConfigNodeData dat = new ConfigNodeData(GatewayConfigInterfaceType.ROUTER, ConfigNodeType.Setting, GatewayConfigNodeEditorType.EditorNone, null, node.ConfigString, String.Empty, null);
                        _cmpRouter.UpdateSetting(dat);
                    }
                }
                catch { }
            }

            return ci;
        }
 
        /// <summary>
        /// Remove online config node from collection and online gateway.
        /// </summary>
        /// <param name="node"></param>
        public void RemoveConfigNode(ConfigNode node)
        {
            try
            {
                // Exceptions inside the lookup are swallowed there, so a failed lookup shows up
                // here only as a null item.
                ConfigItem nodeConfigItem = GetConfigItemForConfigNode(node);
                if (nodeConfigItem != null)
                {
                    // Connects only when there is something to delete; an error from the delete
                    // itself propagates after the finally block runs.
                    if (!_gwOnline.IsConnected)
                        _gwOnline.Connect();

                    // Deletes the entry named by the node's config string beneath the item found
                    // for its driver.
                    nodeConfigItem[node.ConfigString].Delete();
                }
            }
            finally
            {
                try
                {
                    // Disconnects even if the connection was open before the call, and writes
                    // disconnect errors to debug output instead of throwing.
                    if (_gwOnline != null && _gwOnline.IsConnected)
                        _gwOnline.Disconnect();                   
                }
                catch (Exception e)
                {
                    System.Diagnostics.Debug.WriteLine(e.Message);
                }
            }
        }

        /// <summary>
        /// Notify, that a driver was changed.
        /// </summary>
        /// <param name="driver"></param>
        public void NotifyUpdate(ICmpBlkDrv driver)
        {
            // Every subscribed driver reference receives the Update event, whichever driver
            // changed.
            if (DriverEvent != null)
            {
                DriverEvent(this, new DriverEventArgs(driver, DriverEventType.Update));
            }
        }
       
    }
}
