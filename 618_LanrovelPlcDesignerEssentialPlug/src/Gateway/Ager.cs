/*
 * Reads and writes a gateway's configuration through an online device's service channel, and keeps
 * the gateway's COM port and router entries in step with cached lists. ConfigItem objects build a
 * dotted key path under a ConfigComponent root. Their Load, Save, Delete and CheckExists calls go
 * through the root's ConfigHandler, which sends tagged request services carrying the component and
 * item keys and reads the result code from the answer. GatewayController finds a local network
 * address that matches the gateway and uses DeviceAddressHandler to resolve a device address,
 * pumping the UI message loop while an asynchronous resolve runs, then creates the online device.
 * GatewayConfig connects through that device, loads the COM ports and routers, and writes each
 * add, change or delete to the gateway and to its lists.
 */
using PELTELOR.ElreVia.Core.Online;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.Essential.Plugin.Gateway
{
    internal class BlockDriverReference
    {
        public BlockDriverReference(string name)
        {
            Name = name;
        }
        public string Name { get; }
    }

    /// <summary>
    /// Plain data for one router entry; the numeric fields start at -1, and AddComPort fills only
    /// MainNet.
    /// </summary>
    internal class CmpRouterInstance
    {
        public int InstanceNr { get; set; } = -1;
        public string Name { get; set; }
        public int NumSubnets { get; set; } = -1;
        public List<BlockDriverReference> SubnetInterfaces { get; set; } = new List<BlockDriverReference>();
        public string MainNet { get; set; }
        public string InactivityTimeout { get; set; }
        public string AddressUpdateInterval { get; set; }
    }

    /// <summary>
    /// Root of a ConfigItem path: it supplies the component key and handler that every child
    /// reaches through its parent chain. Its empty ItemKey makes a first-level child's key just
    /// that child's name, with no leading dot.
    /// </summary>
    internal class ConfigComponent : ConfigItem
    {
        public override string ComponentKey { get; }
        public override string ItemKey { get { return string.Empty; } }
        protected override ConfigHandler ConfigHandler { get; }

        public ConfigComponent(ConfigHandler configHandler, string componentName)
        {
            ConfigHandler = configHandler;
            ComponentKey = componentName;
            // stName stays empty on the root because only the base ItemKey reads it, and this
            // class overrides ItemKey.
            stName = string.Empty;
        }
    }

    /// <summary>
    /// Sends configuration services to one online device. The instance methods take the keys from a
    /// ConfigItem and call the static methods, which can also be used with any device directly.
    /// </summary>
    internal class ConfigHandler
    {
        #region Constants
        // Service command group numbers
        private const long CommandGroupRequest = 0x6;
        private const long CommandGroupResult = 0x86;
        // Service command numbers
        private const int CommandReadConfigInt = 1;
        private const int CommandReadConfigString = 3;
        private const int CommandWriteConfigString = 4;
        private const int CommandRemoveConfigString = 5;
        // Response Tags
        const int TagConfigData = 129;
        const int TagConfigComponent = 16;
        const int TagConfigItem = 17;
        const int TagConfigResponse = 1;
        const int TagConfigResponseOk = 0;
        // Error code returned when the service was not done
        private const ushort ErrServiceNotDone = 65407;
        #endregion

        private readonly IOnlineDevice5 device;

        public ConfigHandler(IOnlineDevice5 device)
        {
            this.device = device;
        }

        public string ReadValue(ConfigItem configItem)
        {
            return ReadConfigString(device, configItem.ComponentKey, configItem.ItemKey);
        }

        public int ReadIntValue(ConfigItem configItem)
        {
            return ReadConfigInt(device, configItem.ComponentKey, configItem.ItemKey);
        }
        /// <summary>
        /// A null value removes the item instead of writing it, so Save(null) on a ConfigItem
        /// deletes the entry; the result codes of both write and remove are discarded here.
        /// </summary>
        public void WriteValue(ConfigItem configItem, string value)
        {
            if (value != null)
            {
                WriteConfigString(device, configItem.ComponentKey, configItem.ItemKey, value);
            }
            else RemoveConfigString(device, configItem.ComponentKey, configItem.ItemKey);
        }

        public void Delete(ConfigItem configItem)
        {
            RemoveConfigString(device, configItem.ComponentKey, configItem.ItemKey);
        }


        /// <summary>
        /// Builds one request: a complex tag holding the component and item names as ASCII data
        /// tags, each padded with zero fill bytes to the requested alignment. The answer counts
        /// only if its header has the result group and the same command. The first response tag
        /// with an OK code yields the string; anything else gives null, which LoadIndexList uses as
        /// its end marker.
        /// </summary>
        public static string ReadConfigString(IOnlineDevice5 onlinedevice, string stComponent, string stItem)
        {
            ITaggedServiceWriter reqService = ((IOnlineDevice)onlinedevice).CreateService(CommandGroupRequest, CommandReadConfigString);
            IComplexNodeWriter reqComplexTag = reqService.AddComplexTag(TagConfigData);
            IDataNodeWriter reqTagTechName = reqComplexTag.AddDataTag(TagConfigComponent, ContentAlignment.Align42);
            reqTagTechName.Write(stComponent, System.Text.Encoding.ASCII);
            reqTagTechName.AlignWithFillByte(0);
            IDataNodeWriter reqTagPath = reqComplexTag.AddDataTag(TagConfigItem, ContentAlignment.Align42);
            reqTagPath.Write(stItem, System.Text.Encoding.ASCII);
            reqTagPath.AlignWithFillByte(0);
            IServiceReader answer = ((IOnlineDevice)onlinedevice).ExecuteService(reqService);
            if (answer.Header.CommandGroup == CommandGroupResult && answer.Header.Command == CommandReadConfigString)
            {
                foreach (IServiceTagReader node in answer)
                {

                    if (node.TagId == TagConfigResponse)
                    {
                        ushort ret = node.ReadUShort();//Read out error code
                        if (ret == TagConfigResponseOk)
                        {
                            return node.ReadString(System.Text.Encoding.ASCII);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Sends the same request as ReadConfigString but with the int read command. It returns -1
        /// when the header does not match or when no response tag reports OK.
        /// </summary>
        public static int ReadConfigInt(IOnlineDevice5 onlinedevice, string stComponent, string stItem)
        {
            ITaggedServiceWriter reqService = ((IOnlineDevice)onlinedevice).CreateService(CommandGroupRequest, CommandReadConfigInt);
            IComplexNodeWriter reqComplexTag = reqService.AddComplexTag(TagConfigData);
            IDataNodeWriter reqTagTechName = reqComplexTag.AddDataTag(TagConfigComponent, ContentAlignment.Align42);
            reqTagTechName.Write(stComponent, System.Text.Encoding.ASCII);
            reqTagTechName.AlignWithFillByte(0);
            IDataNodeWriter reqTagPath = reqComplexTag.AddDataTag(TagConfigItem, ContentAlignment.Align42);
            reqTagPath.Write(stItem, System.Text.Encoding.ASCII);
            reqTagPath.AlignWithFillByte(0);
            IServiceReader answer = ((IOnlineDevice)onlinedevice).ExecuteService(reqService);
            if (answer.Header.CommandGroup != CommandGroupResult || answer.Header.Command != CommandReadConfigInt)
            {
                return -1;
            }

            // Tags that are not responses are skipped, and a response with a non-OK code does not
            // end the loop, so a later response tag can still succeed.
            foreach (IServiceTagReader node in answer)
            {

                if (node.TagId != TagConfigResponse)
                {
                    continue;
                }

                ushort ret = node.ReadUShort();
                if (ret == TagConfigResponseOk)
                {
                    return node.ReadInt();
                }
            }

            return -1;
        }

        public bool CheckExists(ConfigItem configItem)
        {
            return CheckExists(device, configItem.ComponentKey, configItem.ItemKey);
        }

        /// <summary>
        /// Existence is tested by sending the int read command and checking only for an OK response
        /// code; the value itself is never read.
        /// </summary>
        public static bool CheckExists(IOnlineDevice5 onlinedevice, string stComponent, string stItem)
        {
            ITaggedServiceWriter reqService = ((IOnlineDevice)onlinedevice).CreateService(CommandGroupRequest, CommandReadConfigInt);
            IComplexNodeWriter reqComplexTag = reqService.AddComplexTag(TagConfigData);
            IDataNodeWriter reqTagTechName = reqComplexTag.AddDataTag(TagConfigComponent, ContentAlignment.Align42);
            reqTagTechName.Write(stComponent, System.Text.Encoding.ASCII);
            reqTagTechName.AlignWithFillByte(0);
            IDataNodeWriter reqTagPath = reqComplexTag.AddDataTag(TagConfigItem, ContentAlignment.Align42);
            reqTagPath.Write(stItem, System.Text.Encoding.ASCII);
            reqTagPath.AlignWithFillByte(0);
            IServiceReader answer = ((IOnlineDevice)onlinedevice).ExecuteService(reqService);
            if (answer.Header.CommandGroup == CommandGroupResult && answer.Header.Command == CommandReadConfigInt)
            {
                foreach (IServiceTagReader node in answer)
                {

                    if (node.TagId != TagConfigResponse)
                    {
                        continue;
                    }

                    ushort ret = node.ReadUShort();	// Read out error code
                    if (ret == TagConfigResponseOk)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The value goes in a third data tag whose id is two above the item tag. Unlike the
        /// readers, this returns the first response tag's code whatever it is, so the caller sees
        /// device errors. ErrServiceNotDone comes back only when the header does not match or no
        /// response tag is present.
        /// </summary>
        public static ushort WriteConfigString(IOnlineDevice5 onlinedevice, string stComponent, string stItem, string stValue)
        {
            ITaggedServiceWriter reqService = ((IOnlineDevice)onlinedevice).CreateService(CommandGroupRequest, CommandWriteConfigString);
            IComplexNodeWriter reqComplexTag = reqService.AddComplexTag(TagConfigData);
            IDataNodeWriter reqTagTechName = reqComplexTag.AddDataTag(TagConfigComponent, ContentAlignment.Align42);
            reqTagTechName.Write(stComponent, System.Text.Encoding.ASCII);
            reqTagTechName.AlignWithFillByte(0);
            IDataNodeWriter reqTagPath = reqComplexTag.AddDataTag(TagConfigItem, ContentAlignment.Align42);
            reqTagPath.Write(stItem, System.Text.Encoding.ASCII);
            reqTagPath.AlignWithFillByte(0);
            IDataNodeWriter reqTagValue = reqComplexTag.AddDataTag(TagConfigItem + 2, ContentAlignment.Align42);
            reqTagValue.Write(stValue, System.Text.Encoding.ASCII);
            reqTagValue.AlignWithFillByte(0);
            IServiceReader answer = ((IOnlineDevice)onlinedevice).ExecuteService(reqService);
            if (answer.Header.CommandGroup == CommandGroupResult && answer.Header.Command == CommandWriteConfigString)
            {
                foreach (IServiceTagReader node in answer)
                {

                    if (node.TagId == TagConfigResponse)
                    {
                        return node.ReadUShort();  // Read out error code
                    }
                }
            }

            return ErrServiceNotDone;
        }

        /// <summary>
        /// Sends the remove command with the same component and item tags as the readers, then
        /// reads the response codes from the answer.
        /// </summary>
        public static ushort RemoveConfigString(IOnlineDevice5 onlineDevice, string stComponent, string stItem)
        {
            ITaggedServiceWriter reqService =
                ((IOnlineDevice)onlineDevice).CreateService(CommandGroupRequest, CommandRemoveConfigString);
            IComplexNodeWriter reqComplexTag = reqService.AddComplexTag(TagConfigData);
            IDataNodeWriter reqTagTechName = reqComplexTag.AddDataTag(TagConfigComponent, ContentAlignment.Align42);
            reqTagTechName.Write(stComponent, System.Text.Encoding.ASCII);
            reqTagTechName.AlignWithFillByte(0);
            IDataNodeWriter reqTagPath = reqComplexTag.AddDataTag(TagConfigItem, ContentAlignment.Align42);
            reqTagPath.Write(stItem, System.Text.Encoding.ASCII);
            reqTagPath.AlignWithFillByte(0);
            IServiceReader answer = ((IOnlineDevice)onlineDevice).ExecuteService(reqService);
            if (answer.Header.CommandGroup != CommandGroupResult || answer.Header.Command != CommandRemoveConfigString)
            {
                return ErrServiceNotDone;
            }

            foreach (IServiceTagReader node in answer)
            {
                if (node.TagId != TagConfigResponse)
                {
                    return ErrServiceNotDone;
                }

                ushort ret = node.ReadUShort();
                if (ret != TagConfigComponent && ret != TagConfigResponseOk)
                {
                    return ret;  // Read out error code
                }
            }

            return ErrServiceNotDone;
        }
    }

    /// <summary>
    /// One node in a dotted key path. Building children needs no device access; the device is used
    /// only by Load, Save, Delete and CheckExists.
    /// </summary>
    internal class ConfigItem
    {
        protected string stName;
        private ConfigItem parent;

        /// <summary>
        /// Each access creates a new child that is not cached, so config["a"]["b"] costs nothing on
        /// the device, and two accesses give distinct objects with equal keys.
        /// </summary>
        internal ConfigItem this[string name]
        {
            get
            {
                return new ConfigItem { stName = name, parent = this };
            }
        }

        /// <summary>
        /// A numeric index becomes a path segment, so item[3] adds the segment "3".
        /// </summary>
        public ConfigItem this[int index]
        {
            get { return this[index.ToString()]; }
        }

        /// <summary>
        /// The handler and the component key come from the root through the parent chain. A plain
        /// ConfigItem with no parent would throw here, so a path must start at a ConfigComponent.
        /// </summary>
        protected virtual ConfigHandler ConfigHandler
        {
            get { return parent.ConfigHandler; }
        }

        public virtual string ComponentKey
        {
            get { return parent.ComponentKey; }
        }

        /// <summary>
        /// Joins the parent's key and this name with a dot. Example: under a root whose ItemKey is
        /// empty, root["Router"] gives "Router" and root["Router"][0] gives "Router.0".
        /// </summary>
        public virtual string ItemKey
        {
            get
            {
                string ret = parent.ItemKey;
                if (ret != string.Empty) ret += ".";
                return ret + stName;
            }
        }

        public string Load()
        {
            return ConfigHandler.ReadValue(this);
        }

        /// <summary>
        /// Reads this[startIndex], this[startIndex+1] and so on until a read returns null. Example:
        /// with startIndex 1, where children 1 and 2 exist and 3 does not, it makes three reads and
        /// returns two strings.
        /// </summary>
        public List<string> LoadIndexList(int startIndex)
        {
            List<string> items = new List<string>();
            int index = startIndex;
            string item;
            while ((item = ConfigHandler.ReadValue(this[index++])) != null)
            {
                items.Add(item);
            }
            return items;
        }

        public int LoadInt()
        {
            return ConfigHandler.ReadIntValue(this);
        }

        /// <summary>
        /// WriteValue drops the write result code, and a null string removes the item instead of
        /// writing it.
        /// </summary>
        internal void Save(string value)
        {
            ConfigHandler.WriteValue(this, value);
        }

        /// <summary>
        /// The int is stored as its string form, so it goes through the string write command rather
        /// than an int one.
        /// </summary>
        internal void Save(int value)
        {
            ConfigHandler.WriteValue(this, value.ToString());
        }

        internal void Delete()
        {
            ConfigHandler.Delete(this);
        }

        internal bool CheckExists()
        {
            return ConfigHandler.CheckExists(this);
        }
    }

    /// <summary>
    /// Resolves an IP address and port to a device address with one asynchronous resolve per call.
    /// The fields carry state between the calling method and the two callbacks, so each new call
    /// overwrites them.
    /// </summary>
    internal class DeviceAddressHandler
    {
        #region Private Member
        private bool _bScanInProgress;
        private IDeviceAddress _address;
        private NodeResolverInfo _nodeInfo;
        private IAsyncResult _asyncResForEnumDevices;
        private IGateway _gw;
        #endregion

        /// <summary>
        /// Connects the gateway if needed and starts the resolve. If the resolve did not complete
        /// synchronously, it pumps Windows messages with Application.DoEvents so the callbacks can
        /// run, until the completion callback clears _bScanInProgress or 15 seconds pass. The
        /// finally block disconnects the gateway whether or not this method connected it. The
        /// result is whatever DeviceCallback stored, which stays null on a fresh instance when
        /// nothing arrived or the gateway is not an IGateway2.
        /// </summary>
        internal IDeviceAddress GetDeviceAddressForIPAddress(System.Net.IPAddress ip, UInt16 usPort, IGateway gateway, PELTELOR.ElreVia.Core.Online.GwClient.BlockDriverType type, BlockDriverFlags flags)
        {
            IGateway2 gw = gateway as IGateway2;

            if (gw != null)
            {
                try
                {
                    if (!gateway.IsConnected)
                        gateway.Connect();

                    if (gateway.IsConnected)
                    {
                        _nodeInfo = new NodeResolverInfo(ip, usPort, type, flags, string.Empty, null, false);
                        _gw = gateway;
                        _bScanInProgress = true;
                        DateTime st = DateTime.Now;
                        TimeSpan ts = new TimeSpan(0, 0, 0, 15);

                        // The address and port are packed by GetIPAddressAndPortBytes. The gateway
                        // object is passed as async state so the callbacks can recognise their own
                        // request.
                        _asyncResForEnumDevices = gw.BeginResolveBlockDriverAddress(type, (byte)flags, 0x30, GetIPAddressAndPortBytes(ip, usPort), new EnumDevicesCallback(DeviceCallback), ResolveBlkDrvAddrComplete, gateway);

                        if (!_asyncResForEnumDevices.CompletedSynchronously)
                            while (_bScanInProgress)
                            {
                                Application.DoEvents();
                                // The timeout only ends the wait; the resolve is not cancelled
                                // here.
                                if (DateTime.Now - st > ts)
                                    break;
                            }
                    }
                    else
                        throw new GWNotConnectedException("Gateway not existing");
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    _bScanInProgress = false;

                    if (gateway != null && gateway.IsConnected)
                        gateway.Disconnect();
                }
            }
            return _address;
        }

        /// <summary>
        /// Stores the address from a reported target only when the callback belongs to the current
        /// resolve. TCP, serial, and the empty driver with direct resolution all store the same
        /// Address, so a later matching report overwrites an earlier one.
        /// </summary>
        private void DeviceCallback(ITargetDescription devDesc, IAsyncResult asyncRes)
        {
            if (asyncRes.AsyncState == _gw && asyncRes == _asyncResForEnumDevices)
            {
                ITargetDescription3 desc = devDesc as ITargetDescription3;

                if (desc != null)
                {
                    if (_nodeInfo.BlockDriver == PELTELOR.ElreVia.Core.Online.GwClient.BlockDriverType.BlkDrvTCP)
                    {
                        _address = (IDeviceAddress)desc.Address;
                    }
                    if (_nodeInfo.BlockDriver == PELTELOR.ElreVia.Core.Online.GwClient.BlockDriverType.BlkDrvSerial)
                    {
                        _address = (IDeviceAddress)desc.Address;
                        return;
                    }
                    if (_nodeInfo.BlockDriver == PELTELOR.ElreVia.Core.Online.GwClient.BlockDriverType.BlkDrvEmpty && _nodeInfo.BlockDriverFlags == BlockDriverFlags.ResolveBlkDrvAddressDirectly)
                    {
                        _address = (IDeviceAddress)desc.Address;
                    }

                }
            }
        }

        /// <summary>
        /// Ends the asynchronous resolve and disconnects the gateway. Clearing _bScanInProgress in
        /// finally is what releases the wait loop, even if ending the resolve throws.
        /// </summary>
        private void ResolveBlkDrvAddrComplete(IAsyncResult asyncRes)
        {
            IGateway2 gw = null;
            _nodeInfo = null;
            try
            {
                // cast async state my encapsulating object to gateway object
                gw = asyncRes.AsyncState as IGateway2;
                if (gw != null)
                {
                    // finish async operation
                    if (_asyncResForEnumDevices != null)
                        gw.EndResolveBlockDriverAddress(_asyncResForEnumDevices);

                    // disconnect gateway
                    if (gw.IsConnected)
                        gw.Disconnect();
                }
            }
            catch (Exception)
            {
                // disconnect gateway
                if (gw.IsConnected)
                    gw.Disconnect();

                // rethrow exception
                throw;

            }
            finally
            {
                _bScanInProgress = false;
            }
        }
        internal static byte[] GetIPAddressAndPortBytes(System.Net.IPAddress ipaddress, UInt16 usPort)
        {
            byte[] ret = new byte[6];
            try
            {
                byte[] ipbytes = ipaddress.GetAddressBytes();
                ret[0] = (byte)(usPort >> 8);
                ret[1] = (byte)usPort;
                for (int i = 2; i < 6; i++)
                {
                    ret[i] = ipbytes[i - 2];
                }
                return ret;
            }
            catch
            {
                return ret;
            }
        }
    }

    /// <summary>
    /// Keeps in-memory lists of COM ports and routers, loaded on Connect, that mirror the gateway.
    /// Each change is written through GatewayData and then applied to the lists, so the port
    /// methods need Connect to have succeeded first.
    /// </summary>
    internal class GatewayConfig : Contracts.Gateway.ILocalGatewayConfig
    {
        private List<Contracts.Gateway.ComPort> comPorts = new List<Contracts.Gateway.ComPort>();
        private List<CmpRouterInstance> routers = new List<CmpRouterInstance>();
        private GatewayData gatewayData;
        private IOnlineDevice5 onlineDeviceGateway;
        /// <summary>
        /// Set only when Connect opened the link itself, so Disconnect leaves a connection that was
        /// already open as it was.
        /// </summary>
        private bool connectByMe;

        public bool CheckLocalGateway(out System.Net.IPAddress ipaddress, out ushort usPort, IGateway gateway)
        {
            return GatewayController.CheckLocalGateway(out ipaddress, out usPort, gateway);
        }

        /// <summary>
        /// Any failure, including one while loading ports or routers, becomes a call to Disconnect
        /// and a return of false.
        /// </summary>
        public bool Connect(IGateway gateway, System.Net.IPAddress ipaddress, ushort usConfigurationPort)
        {
            try
            {
                onlineDeviceGateway = GatewayController.GetOnlineGateway(gateway, ipaddress, usConfigurationPort);
                if (onlineDeviceGateway == null)
                {
                    return false;
                }

                if (!onlineDeviceGateway.IsConnected)
                {
                    onlineDeviceGateway.Connect();
                    connectByMe = true;
                }
                gatewayData = new GatewayData(onlineDeviceGateway);
                comPorts = gatewayData.LoadComPorts();
                routers = gatewayData.LoadRouters();
            }
            catch
            {
                Disconnect();
                return false;
            }
            return true;
        }

        /// <summary>
        /// gatewayData is cleared first, so the port methods cannot be used afterwards. The device
        /// is disconnected only when this class connected it.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                gatewayData = null;
                if (onlineDeviceGateway == null)
                {
                    return;
                }

                if (connectByMe && onlineDeviceGateway.IsConnected)
                {
                    onlineDeviceGateway.Disconnect();
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                throw;
            }
        }


        public Contracts.Gateway.ComPort[] GetAllComPorts()
        {
            return comPorts.ToArray();
        }

        public Contracts.Gateway.ComPort ReadComPort(int port)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Adds a router, whose main net is the new port's name, at the end of the router list,
        /// then adds the COM port instance at index comPorts.Count and returns that index. Example:
        /// with two ports and five routers, the router goes into slot 5 and the port gets instance
        /// 2. A failure in the second gateway call leaves the router already added both on the
        /// gateway and in the list.
        /// </summary>
        public int AddComPort(int port, int baudrate)
        {
            try
            {
                // This name ties the port to its router: DeleteAllComPorts finds the router by
                // matching MainNet against it.
                string name = $"ComLanrovelUsbDevice<{port}>";
                int routerIndex = comPorts.Count;
                gatewayData.InsertRouterInstance(routers.Count, new CmpRouterInstance { MainNet = name });
                routers.Add(new CmpRouterInstance { MainNet = name });

                gatewayData.InsertComPortInstance(routerIndex, name, port, baudrate);
                // comPorts.Count is read before Add, so InstanceNr equals routerIndex.
                comPorts.Add(new Contracts.Gateway.ComPort { Baudrate = baudrate, InstanceNr = comPorts.Count, LocalAddress = $"{port}", Name = name, Port = port });

                return routerIndex;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                throw;
            }
        }

        /// <summary>
        /// Only the first port with this number is changed, and only when its baud rate differs; an
        /// unknown port or an unchanged rate does nothing. The instance is rewritten through
        /// InsertComPortInstance with the same instance number and name.
        /// </summary>
        public void ChangeComPort(int port, int baudrate)
        {
            foreach (Contracts.Gateway.ComPort comPort in comPorts)
            {
                if (comPort.Port != port || comPort.Baudrate == baudrate) continue;
                gatewayData.InsertComPortInstance(comPort.InstanceNr, comPort.Name, comPort.Port, baudrate);
                comPort.Baudrate = baudrate;
                return;
            }
        }

        /// <summary>
        /// Deletes each port's instance and removes the router whose MainNet equals that port's
        /// name. It then rebuilds the router table from the lowest removed slot: it deletes every
        /// slot from there up to the old count and reinserts the remaining routers at their new
        /// positions. Example: routers A, P1, B, P2 with ports P1 and P2 end as A, B; slots 1 to 3
        /// are deleted and B is reinserted at slot 1. Returns the deleted port numbers.
        /// </summary>
        public Int32[] DeleteAllComPorts()
        {
            List<int> ports = new List<int>();
            try
            {
                int usedRouterIndex = -1;
                // The old count is kept because routers shrinks during the loop, and every old
                // slot from the lowest removed index must be deleted.
                int count = routers.Count;

                foreach (Contracts.Gateway.ComPort comPort in comPorts)
                {
                    gatewayData.DeleteComPortInstance(comPort.InstanceNr);
                    ports.Add(comPort.Port);

                    for (int j = 0; j < routers.Count; j++)
                    {
                        if (routers[j].MainNet != comPort.Name) continue;
                        routers.RemoveAt(j);
                        // The lowest removed index is kept, so when several ports are deleted the
                        // renumbering below starts from the first router slot that changed.
                        usedRouterIndex = usedRouterIndex == -1 ? j : Math.Min(usedRouterIndex, j);
                        break;
                    }
                }
                comPorts.Clear();
                if (usedRouterIndex > -1)
                {
                    for (int k = usedRouterIndex; k < count; k++)
                    {
                        gatewayData.DeleteRouterInstance(k);
                    }

                    for (int l = usedRouterIndex; l < routers.Count; l++)
                    {
                        gatewayData.InsertRouterInstance(l, routers[l]);
                    }
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                throw;
            }
            return ports.ToArray();
        }

        public void DeleteComPort(int port)
        {
            throw new NotSupportedException();
        }
    }

    internal class GatewayController
    {
        private const ushort GatewayConfigurationPort = 11743;

        /// <summary>
        /// A port of 0 selects the default configuration port. The gateway's first driver parameter
        /// is taken as its IP, with "localhost" meaning loopback. If the parameter is missing or
        /// cannot be parsed, the address stays null and the first usable address of any interface
        /// that is up is used. The first match resolves a device address and returns a new online
        /// device, or null if that device is not an IOnlineDevice5. No match or any exception also
        /// returns null.
        /// </summary>
        internal static IOnlineDevice5 GetOnlineGateway(IGateway gateway, System.Net.IPAddress ipaddress, UInt16 usConfigurationPort)
        {
            try
            {
                if (usConfigurationPort == 0)
                {
                    usConfigurationPort = GatewayConfigurationPort;
                }
                IDeviceAddress deviceAddress = gateway.Driver.CreateDeviceAddress();

                System.Net.IPAddress gatewayAddress = null;
                try
                {
                    string gatewayIp = gateway.DriverParameters[0] as string;
                    gatewayAddress = (gatewayIp == "localhost") ? System.Net.IPAddress.Loopback : System.Net.IPAddress.Parse(gatewayIp);
                }
                catch { }


                byte[] _IPv4Mask = new byte[4];
                // On the loopback interface with a loopback gateway, the fresh device address gets
                // this path; it is replaced when a matching unicast address is resolved
                // afterwards.
                string szPath = "0001";
                foreach (System.Net.NetworkInformation.NetworkInterface networkinterface in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (networkinterface.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
                    {
                        if (networkinterface.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Loopback)
                        {
                            if (Equals(gatewayAddress, System.Net.IPAddress.Loopback))
                            {
                                deviceAddress.SetAddress(szPath.ToUpperInvariant());
                            }
                        }
                        System.Net.NetworkInformation.UnicastIPAddressInformationCollection addressInformationCollection = networkinterface.GetIPProperties().UnicastAddresses;
                        if (addressInformationCollection.Count > 0)
                        {
                            foreach (System.Net.NetworkInformation.UnicastIPAddressInformation addressInformation in addressInformationCollection)
                            {
                                if (gatewayAddress == null || gatewayAddress.Equals(addressInformation.Address))
                                {
                                    if (addressInformation.IPv4Mask != null)
                                    {
                                        _IPv4Mask = addressInformation.IPv4Mask.GetAddressBytes();
                                        // An address with an all-zero mask is skipped, and the
                                        // search goes on with the next address.
                                        if (_IPv4Mask[0] == 0 && _IPv4Mask[1] == 0 && _IPv4Mask[2] == 0 && _IPv4Mask[3] == 0)
                                        {
                                            continue;
                                        }
                                    }
                                    deviceAddress = new DeviceAddressHandler().GetDeviceAddressForIPAddress(
                                           addressInformation.Address,
                                           usConfigurationPort,
                                           gateway,
                                           PELTELOR.ElreVia.Core.Online.GwClient.BlockDriverType.BlkDrvEmpty,
                                           BlockDriverFlags.ResolveBlkDrvAddressDirectly);
                                    IOnlineDevice device = ((IOnlineManager3)APEnvironment.OnlineMgr).CreateOnlineDevice(gateway.Name, deviceAddress);
                                    return device as IOnlineDevice5;
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            return null;
        }

        public static bool CheckLocalGateway(out System.Net.IPAddress ipaddress, out ushort usPort, IGateway gateway)
        {
            ipaddress = null;
            usPort = GatewayConfigurationPort;
            try
            {
                if (gateway != null)
                {
                    IGatewayParams gatewayParams = gateway.DriverParameters;
                    LocalIPCheck localip = new LocalIPCheck();
                    if (gatewayParams.Ids.Length != 0)
                    {
                        string ip = gatewayParams[0].ToString();
                        if (ip == "localhost") ip = "127.0.0.1";
                        if (localip.CheckLocalIP(ip))
                        {
                            ipaddress = System.Net.IPAddress.Parse(ip);
                            if (gatewayParams.Ids.Length > 2)
                            {
                                usPort = ushort.Parse(gatewayParams[2].ToString());
                            }
                            return true;
                        }
                    }
                }
            }
            catch
            {
                ipaddress = null;
                usPort = GatewayConfigurationPort;
                gateway = null;
            }
            return false;
        }
    }
}
