/*
 * Reads and writes the gateway configuration of an online device through one ConfigHandler,
 * addressing keys by component name: the component list, router, serial, TCP, UDP, shared memory,
 * USB and CAN client. Each Load method builds model objects and records every value it finds with
 * AddGatewayOnlineConfigSetting. Each Update method writes the model back and deletes a key when
 * its value is unset or out of range. Each Delete method removes the keys that the matching Update
 * writes. State is shared in three ways: the router load creates the default UDP driver that
 * LoadUdpDriver later reuses, the shared-memory subnet counter grows across router loads, and
 * static fields on UdpDrv, UsbDrv and CanClientDrv are reset by their Load method and read back by
 * their Update method.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    //this class implements access to the gateway-configuration, which is made available online
    //transparently by the online device
    internal class GatewayData
    {
        /// <summary>
        /// Used only for Connect, Disconnect and IsConnected. All configuration access goes through
        /// _configHandler, which is built from this same device.
        /// </summary>
        private IOnlineDevice5 _onlineDevice = null;
        /// <summary>
        /// Every method builds a fresh ConfigComponent on this handler for the component it needs,
        /// so no component object is kept between calls.
        /// </summary>
        private ConfigHandler _configHandler = null;

        /// <summary>
        /// Stays null until LoadRouterInstance meets a router whose main net is "ether x" or "ether
        /// localhost". Each such router replaces it, so the last one loaded wins. LoadUdpDriver
        /// hands this same object out for an "ether x" interface, which makes the router's main net
        /// and the UDP driver list share one instance.
        /// </summary>
        private UdpDrv _defaultUdpDrv = null;

        /// <summary>
        /// Incremented by LoadRouterInstance for every subnet whose interface name is BlkDrvShm,
        /// summed over all router instances. Nothing in this class resets it, so a second
        /// LoadRouterInstances call on the same object adds to the earlier count.
        /// </summary>
        private int _nNumShmSubnets = 0;

        /// <summary>
        /// The handler is created once here and shared by every later configuration read and write.
        /// </summary>
        public GatewayData(IOnlineDevice5 onlineDevice)
        {
            _onlineDevice = onlineDevice;
            _configHandler = new ConfigHandler(onlineDevice);
        }

        /// <summary>
        /// Returns whatever LoadIndexList yields for the Component entries of ComponentManager.
        /// UpdateComponent and DeleteComponent address those same entries by instance number.
        /// </summary>
        internal List<string> LoadComponents()
        {
            ConfigComponent componentMgr = new ConfigComponent(_configHandler, "ComponentManager");
            //Load all available driver components
            return componentMgr["Component"].LoadIndexList(1);
        }

        /// <summary>
        /// Overwrites the name stored at Component[instanceNr] and creates the entry if the index
        /// is new.
        /// </summary>
        internal void UpdateComponent(int instanceNr, string componetName)
        {
            ConfigComponent componentMgr = new ConfigComponent(_configHandler, "ComponentManager");
            componentMgr["Component"][instanceNr].Save(componetName);
        }

        internal void DeleteComponent(int instanceNr)
        {
            ConfigComponent componentMgr = new ConfigComponent(_configHandler, "ComponentManager");
            componentMgr["Component"][instanceNr].Delete();
        }

        /// <summary>
        /// Builds a CmpRouter from three keys and records only the values it accepted. MaxRouters
        /// is taken only when it parses to 1..15: "8" sets 8, while "0", "16" or a missing key
        /// leave the CmpRouter default and record nothing. A NumRouters value that does not parse,
        /// including a missing one, becomes -1, which UpdateRouter treats as "do not write".
        /// </summary>
        internal CmpRouter LoadRouter()
        {
            CmpRouter ret = new CmpRouter();
            ConfigComponent routerConfig = new ConfigComponent(_configHandler, "CmpRouter");

            string maxRouters = routerConfig["MaxRouters"].Load();
            int value = 0;
            // int.TryParse returns false for a null string, so a missing key takes the same path
            // as unparsable text.
            if (int.TryParse(maxRouters, out value))
            {
                if (value > 0 && value < 16)
                {
                    ret.MaxRouters = value;
                    // The raw string as read is recorded, not the parsed number.
                    ret.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.ROUTER, "MaxRouters", maxRouters);
                }
            }
          
            // value is reused as the out target. Its earlier MaxRouters result is simply
            // overwritten.
            string numRouters = routerConfig["NumRouters"].Load();
            if (int.TryParse(numRouters, out value))
            {
                ret.NumRouters = value;
                ret.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.ROUTER, "NumRouters", ret.NumRouters.ToString());
            }
            else
            {
                // -1 is the marker for "no router count online". LoadRouterInstances with -1
                // yields an empty list.
                ret.NumRouters = -1;
            }

            string enableParallelRouting = routerConfig["EnableParallelRouting"].Load();

            if (enableParallelRouting != null)
            {
                if (int.TryParse(enableParallelRouting, out value))
                {
                    // Only 0 and 1 are recognised. Any other number leaves EnableParallelRouting
                    // at its default and records no setting, so UpdateRouter will not write the
                    // key back.
                    if (value == 0)
                    {
                        ret.EnableParallelRouting = false;
                        ret.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.ROUTER, "EnableParallelRouting", Strings.FALSE);
                    }

                    if (value == 1)
                    {
                        ret.EnableParallelRouting = true;
                        ret.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.ROUTER, "EnableParallelRouting", Strings.TRUE);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Writes a key back only if it was recorded as present when loaded
        /// (FindGatewayOnlineConfigSetting returns non-null), so loading and saving unchanged does
        /// not add new keys. MaxRouters is the exception and is decided from
        /// Helper.GatewayController.OnlineRouter rather than from config.
        /// </summary>
        internal void UpdateRouter(CmpRouter config)
        {
            ConfigComponent routerConfig = new ConfigComponent(_configHandler, "CmpRouter");

            // Both conditions are needed. A count of -1 from a failed parse is never written, and
            // neither is a count that was not present online.
            if (config.NumRouters > -1 && config.FindGatewayOnlineConfigSetting(GatewayConfigInterfaceType.ROUTER, "NumRouters") != null)
            {
                routerConfig["NumRouters"].Save(config.NumRouters);
            }

            // When the online router uses the default maximum or holds -1, the key is removed so
            // the device falls back to its own default. Otherwise config.MaxRouters is saved.
            if (Helper.GatewayController.OnlineRouter.UseDefaultMaxRouters || Helper.GatewayController.OnlineRouter.MaxRouters == -1)
            {
                routerConfig["MaxRouters"].Delete();
            }
            else
            {
                routerConfig["MaxRouters"].Save(config.MaxRouters);
            }

            // The flag is stored as 1 or 0, the same numbers LoadRouter accepts.
            if (config.FindGatewayOnlineConfigSetting(GatewayConfigInterfaceType.ROUTER, "EnableParallelRouting") != null)
            {
                ConfigItem enableParallelRoutingItem = routerConfig["EnableParallelRouting"];

                if (config.EnableParallelRouting)
                {
                    enableParallelRoutingItem.Save(1);
                }
                else
                {
                    enableParallelRoutingItem.Save(0);
                }
            }
        }

        internal int NumShmSubnets
        {
            get {return _nNumShmSubnets; }
        }

        /// <summary>
        /// Loads instances 0..numRouters-1 in order. A numRouters of 0 or -1 returns an empty list
        /// without touching the device. Each call also feeds _nNumShmSubnets and may replace
        /// _defaultUdpDrv.
        /// </summary>
        internal List<CmpRouterInstance> LoadRouterInstances(int numRouters)
        {
            List<CmpRouterInstance> ret = new List<CmpRouterInstance>();
            for (int i = 0; i < numRouters; i++)
            {
                CmpRouterInstance routerInst = LoadRouterInstance(i);
                ret.Add(routerInst);
            }
            return ret;
        }

        /// <summary>
        /// Reads the scalar keys of one router instance, then one subnet interface per counted
        /// subnet. Name and MainNet are recorded only when present, while InactivityTimeout and
        /// AddressUpdateInterval are recorded even when Load returns null.
        /// </summary>
        private CmpRouterInstance LoadRouterInstance(int instanceNr)
        {
            ConfigComponent routerConfig = new ConfigComponent(_configHandler, "CmpRouter");
            CmpRouterInstance ret = new CmpRouterInstance();

            // Indexing the component with a number selects that router instance's subtree. All
            // keys below are read relative to it.
            ConfigItem routerInst = routerConfig[instanceNr];

            ret.InstanceNr = instanceNr;
            ret.Name = routerInst["Name"].Load();
            int value = -1;

            if (ret.Name != null)
            {
                ret.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.ROUTER_INSTANCE, "Name", ret.Name);
            }

            string mainNet = routerInst["MainNet"].Load();

            if (mainNet != null)
            {
                ret.MainNet = new BlockDriverReference(mainNet);
                ret.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.ROUTER_INSTANCE, "MainNet", mainNet);

                // Both default main-net spellings are modelled as one UdpDrv named
                // Strings.DefaultUdpInterface. UpdateRouterInstance maps that name back to "ether
                // x", so a router read as "ether localhost" is written back as "ether x".
                if (mainNet == "ether x" || mainNet == "ether localhost")
                {
                    _defaultUdpDrv = new UdpDrv();
                    _defaultUdpDrv.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.UDP, "Name", Strings.DefaultUdpInterface);
                    ret.MainNet.Driver = _defaultUdpDrv;
                }
            }

            // Only non-negative results are taken. Otherwise NumSubnets keeps the
            // CmpRouterInstance default, which also bounds the subnet loop below.
            value = routerInst["NumSubnets"].LoadInt();
            if (value > -1)
            {
                ret.NumSubnets = value;
                ret.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.ROUTER_INSTANCE, "NumSubnets", ret.NumSubnets.ToString());
            }
            ret.InactivityTimeout = routerInst["InactivityTimeout"].Load();
            ret.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.ROUTER_INSTANCE, "InactivityTimeout", ret.InactivityTimeout);
    
            ret.AddressUpdateInterval = routerInst["AddressUpdateInterval"].Load();
            ret.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.ROUTER_INSTANCE, "AddressUpdateInterval", ret.AddressUpdateInterval);

            // Reads SubNet[0..NumSubnets-1] of this instance. For example, NumSubnets 2 reads
            // SubNet.0 and SubNet.1 and ignores any SubNet.2 left behind, so callers must keep the
            // counter in step with AddSubnetToRouter and RemoveSubnetFromRouter.
            for (int j = 0; j < ret.NumSubnets; j++)
            {
                BlockDriverReference subnetInterface = new BlockDriverReference(routerInst["SubNet"][j]["Interface"].Load());

                // Each shared-memory subnet adds one to the class-wide counter exposed through
                // NumShmSubnets.
                if (subnetInterface.Name == "BlkDrvShm")
                {
                    _nNumShmSubnets++;
                }

                ret.SubnetInterfaces.Add(subnetInterface);
            }

            return ret;
        }

        /// <summary>
        /// Reads indexed Com entries in order and stops at the first index with no Port. With Com.0
        /// and Com.2 present but no Com.1, only Com.0 is returned. The legacy single-port layout is
        /// tried only when no indexed entry exists, so the two layouts never both appear in the
        /// result.
        /// </summary>
        internal List<ComPortDrv> LoadSimpleComPorts()
        {
            List<ComPortDrv> comPorts = new List<ComPortDrv>();

            ConfigComponent comDrvConfig = new ConfigComponent(_configHandler, "CmpBlkDrvCom");
            ConfigItem comInstances = comDrvConfig["Com"];

            int nInst = 0;
            // The presence of Port alone decides whether an instance exists. An entry with other
            // keys but no Port ends the scan.
            while (comInstances[nInst]["Port"].Load() != null)
            {
                ComPortDrv comPort = LoadComPort(nInst);
                comPorts.Add(comPort);

                nInst++;
            }

            if (nInst == 0)
            {
                // The legacy reader returns null when the component has no ComPort key, and in
                // that case the list stays empty.
                ComPortDrv drvLegacy = LoadLegacyComPort(nInst);
                if (drvLegacy != null)
                {
                    comPorts.Add(drvLegacy);
                }
            }
            return comPorts;
        }

        /// <summary>
        /// Maps each serial key onto a ComPortDrv. A recognised value sets the property and records
        /// a display string, while an unrecognised or missing value leaves the ComPortDrv default
        /// and records nothing. The numeric codes read here are the same ones UpdateComPortInstance
        /// writes.
        /// </summary>
        private ComPortDrv LoadComPort(int instanceNr)
        {
            string sValue;
            int    nValue = 0;
            ConfigComponent comDrvConfig = new ConfigComponent(_configHandler, "CmpBlkDrvCom");
            ConfigItem comInstances = comDrvConfig["Com"];
       
            ComPortDrv comPort = new ComPortDrv();

            comPort.Name = comInstances[instanceNr]["Name"].Load();
            // Name is recorded even when Load returned null.
            comPort.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, "Name", comPort.Name);

            comPort.InstanceNr = instanceNr;

            nValue = comInstances[instanceNr]["Baudrate"].LoadInt();
            if (nValue > -1)
            {
                comPort.Baudrate = nValue;
                comPort.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, "Baudrate", comPort.Baudrate.ToString());
            }
            nValue = comInstances[instanceNr]["Port"].LoadInt();
            if (nValue > -1)
            {
                comPort.ComPort = nValue;
                comPort.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, "Port", comPort.ComPort.ToString());
            }

            comPort.LocalAddress = comInstances[instanceNr]["LocalAddress"].Load();
            // An empty local address is treated like a missing one and is not recorded.
            if (comPort.LocalAddress != null && comPort.LocalAddress != string.Empty)
            {
                comPort.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, "LocalAddress", comPort.LocalAddress);
            }

            // Only 0 and 1 are mapped. UpdateComPortInstance deletes the key for Indeterminate, so
            // a stored 1 is written back only after the state is set to Checked.
            string autoAddress = comInstances[instanceNr]["EnableAutoAddressing"].Load();
            if (autoAddress != null)
            {
                if (int.TryParse(autoAddress, out nValue))
                {
                    if (nValue == 0)
                    {
                        comPort.EnableAutoAddressing = CheckState.Unchecked;
                        comPort.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, "EnableAutoAddressing", Strings.FALSE);
                    }

                    if (nValue == 1)
                    {
                        comPort.EnableAutoAddressing = CheckState.Indeterminate; // set in indeterminate to avoid that on a plc without auto addressing it is unchecked
                        comPort.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, "EnableAutoAddressing", Strings.TRUE);
                    }
                }    
            }

            // This is a plain string comparison, so text such as " 1" or "true" leaves HalfDuplex
            // at its default.
            sValue = comInstances[instanceNr]["HalfDuplexAutoNegotiate"].Load();
            if (sValue == "0")
            {
                comPort.HalfDuplex = CheckState.Unchecked;
                comPort.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, "HalfDuplexAutoNegotiate", Strings.FALSE);
            }
            else if (sValue == "1")
            {
                comPort.HalfDuplex = CheckState.Checked;
                comPort.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, "HalfDuplexAutoNegotiate", Strings.TRUE);
            }

            // Codes 0, 1 and 2 map to none, odd and even parity. Other values, including a missing
            // key, record no parity.
            sValue = comInstances[instanceNr]["Parity"].Load();
            if (sValue == "0")
            {
                comPort.Parity = ComParity.NoParity;
                comPort.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, "Parity", "NONE");
            }
            else if (sValue == "1")
            {
                comPort.Parity = ComParity.OddParity;
                comPort.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, "Parity", "ODD");
            }
            else if (sValue == "2")
            {
                comPort.Parity = ComParity.EvenParity;
                comPort.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, "Parity", "EVEN");
            }

            // PhysicalMode holds the int value of the PhysicalMode enum, and UpdateComPortInstance
            // compares against those same enum values when writing.
            sValue = comInstances[instanceNr]["PhysicalMode"].Load();
            if (sValue == "0")
            {
                comPort.PhysicalMode = (int)PhysicalMode.BLK_DRV_PHYSICAL_MODE_RS232;
                comPort.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, "PhysicalMode", "RS232");
            }  
            else if (sValue == "1")
            {
                comPort.PhysicalMode = (int)PhysicalMode.BLK_DRV_PHYSICAL_MODE_RS485;
                comPort.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, "PhysicalMode", "RS485");
            }

            sValue = comInstances[instanceNr]["EnableRtsToggleHandshake"].Load();
            if (sValue == "0")
            {
                comPort.EnableRtsToggleHandshake = CheckState.Unchecked;
                comPort.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, "EnableRtsToggleHandshake", Strings.FALSE);
            }
            else if (sValue == "1")
            {
                comPort.EnableRtsToggleHandshake = CheckState.Checked;
                comPort.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, "EnableRtsToggleHandshake", Strings.TRUE);
            }

            sValue = comInstances[instanceNr]["PortTimeout"].Load();
            // Accepts 0..1000 inclusive. UpdateComPortInstance saves only 1..1000, so a timeout of
            // "0" read here is turned into a deleted key on the next update.
            if (int.TryParse(sValue, out nValue) && nValue > -1 && nValue < 1001)
            {
                comPort.PortTimeout = nValue;
                comPort.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, "PortTimeout", nValue.ToString());
            }

            // The stored code and the displayed text differ: code 2 shows as "1.5" and code 3
            // shows as "2". StopBit keeps the code, and that code is what UpdateComPortInstance
            // writes back.
            sValue = comInstances[instanceNr]["Stopbit"].Load();
            if (sValue == "1")
            {
                comPort.StopBit = 1;
                comPort.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, "Stopbit", "1");
            }
            else if (sValue == "2")
            {
                comPort.StopBit = 2;
                comPort.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, "Stopbit", "1.5");
            }
            else if (sValue == "3")
            {
                comPort.StopBit = 3;
                comPort.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, "Stopbit", "2");
            }

            return comPort;
        }

        /// <summary>
        /// Reads the legacy layout, where one port's keys sit directly on CmpBlkDrvCom and the port
        /// number is under ComPort instead of Port. InstanceNr -1 marks the result as legacy. No
        /// online settings are recorded, and a stored 1 for auto addressing becomes Checked rather
        /// than Indeterminate.
        /// </summary>
        private ComPortDrv LoadLegacyComPort(int instanceNr)
        {
            ConfigComponent comDrvConfig = new ConfigComponent(_configHandler, "CmpBlkDrvCom");
            int    nValue = -1;

            // ComPort alone decides whether a legacy port exists. Without it the method returns
            // null and none of the other keys are read.
            if (comDrvConfig["ComPort"].CheckExists())
            {
                ComPortDrv comPort = new ComPortDrv();

                comPort.InstanceNr = -1;
                nValue = comDrvConfig["Baudrate"].LoadInt();
                if (nValue > -1)
                {
                    comPort.Baudrate = nValue;
                }
                nValue = comDrvConfig["ComPort"].LoadInt();
                if (nValue > -1)
                {
                    comPort.ComPort = nValue;
                }

                comPort.LocalAddress = comDrvConfig["LocalAddress"].Load();

                comPort.Name = comDrvConfig["Name"].Load();

                string autoAddress = comDrvConfig["EnableAutoAddressing"].Load();
                if (autoAddress != null)
                {
                    if (int.TryParse(autoAddress, out nValue))
                    {
                        if (nValue == 1)
                        {
                            comPort.EnableAutoAddressing = CheckState.Checked;
                        }
                        else if (nValue == 0)
                        {
                            comPort.EnableAutoAddressing = CheckState.Unchecked;
                        }
                    }
                }

                return comPort;
            }

            return null;         
        }

        /// <summary>
        /// Connect, IsConnected and Disconnect pass straight through to the online device.
        /// Configuration calls made through _configHandler depend on that device's connection
        /// state.
        /// </summary>
        internal void Connect()
        {
            _onlineDevice.Connect();
        }

        internal bool IsConnected
        {
            get {return _onlineDevice.IsConnected; }
        }

        internal void Disconnect()
        {
            _onlineDevice.Disconnect();
        }

        /// <summary>
        /// Writes NumRouters as given, without the -1 and presence checks that UpdateRouter
        /// applies.
        /// </summary>
        internal void UpdateRouterCounter(int numRouters)
        {
            ConfigComponent routerConfig = new ConfigComponent(_configHandler, "CmpRouter");
            routerConfig["NumRouters"].Save(numRouters);
        }

        /// <summary>
        /// Writes the five scalar keys of one router instance. Subnet entries are written
        /// separately through AddSubnetToRouter and UpdateSubnetCounter. A MainNet carrying the
        /// default UDP interface name is saved as "ether x", which is the text LoadRouterInstance
        /// recognises.
        /// </summary>
        internal void UpdateRouterInstance(int instanceNr, CmpRouterInstance instance)
        {
            ConfigComponent routerConfig = new ConfigComponent(_configHandler, "CmpRouter");
            ConfigItem routerInst = routerConfig[instanceNr];

            routerInst["Name"].Save(instance.Name);
            string mainNet = null;
            if (instance.MainNet != null)
            {
                if (instance.MainNet.Name == Strings.DefaultUdpInterface)
                {
                    mainNet = "ether x";
                }
                else
                {
                    mainNet = instance.MainNet.Name;
                }
            }

            routerInst["MainNet"].Save(mainNet);
            routerInst["NumSubnets"].Save(instance.NumSubnets);
            routerInst["InactivityTimeout"].Save(instance.InactivityTimeout);
            routerInst["AddressUpdateInterval"].Save(instance.AddressUpdateInterval);
        }

        /// <summary>
        /// Removes the same five scalar keys that UpdateRouterInstance writes. SubNet entries under
        /// the instance are left in place and need RemoveSubnetFromRouter.
        /// </summary>
        internal void DeleteRouterInstance(int instanceNr)
        {
            ConfigComponent routerConfig = new ConfigComponent(_configHandler, "CmpRouter");
            ConfigItem routerInst = routerConfig[instanceNr];
            routerInst["Name"].Delete();
            routerInst["MainNet"].Delete();
            routerInst["NumSubnets"].Delete();
            routerInst["InactivityTimeout"].Delete();
            routerInst["AddressUpdateInterval"].Delete();     
        }

        /// <summary>
        /// Stores the interface name of one subnet slot. The slot is read back only if subnetNr is
        /// below the instance's NumSubnets.
        /// </summary>
        internal void AddSubnetToRouter(int routerInstNr, int subnetNr, string subnetName)
        {
            ConfigComponent routerConfig = new ConfigComponent(_configHandler, "CmpRouter");

            routerConfig[routerInstNr]["SubNet"][subnetNr]["Interface"].Save(subnetName);
        }

        internal void RemoveSubnetFromRouter(int routerInstNr, int subnetNr)
        {
            ConfigComponent routerConfig = new ConfigComponent(_configHandler, "CmpRouter");
            routerConfig[routerInstNr]["SubNet"][subnetNr]["Interface"].Delete();
        }

        /// <summary>
        /// Sets the count that LoadRouterInstance uses to decide how many SubNet slots to read.
        /// </summary>
        internal void UpdateSubnetCounter(int routerInstNr, int numSubnets)
        {
            ConfigComponent routerConfig = new ConfigComponent(_configHandler, "CmpRouter");
            routerConfig[routerInstNr]["NumSubnets"].Save(numSubnets);
        }

        internal void RemoveSubnetCounter(int routerInstNr)
        {
            ConfigComponent routerConfig = new ConfigComponent(_configHandler, "CmpRouter");
            routerConfig[routerInstNr]["NumSubnets"].Delete();
        }

        /// <summary>
        /// Writes every serial key of one indexed port. Tri-state options follow one rule: Checked
        /// saves 1, Unchecked saves 0, and Indeterminate deletes the key so the device default
        /// applies. Baudrate, Port and Name are saved unconditionally, and the key set matches what
        /// DeleteComPortInstance removes.
        /// </summary>
        internal void UpdateComPortInstance(int instanceNr, ComPortDrv comPort)
        {
            ConfigComponent comDrvConfig = new ConfigComponent(_configHandler, "CmpBlkDrvCom");
            ConfigItem comInstances = comDrvConfig["Com"];

            int nInst = instanceNr;
            comInstances[nInst]["Baudrate"].Save(comPort.Baudrate);
            comInstances[nInst]["Port"    ].Save(comPort.ComPort);

            // Only the exact empty string deletes LocalAddress. Any other value, including one
            // that was never set, is passed to Save.
            if (comPort.LocalAddress != string.Empty)
            {
                comInstances[nInst]["LocalAddress"].Save(comPort.LocalAddress);
            }
            else
            {
                comInstances[nInst]["LocalAddress"].Delete();
            }

            comInstances[nInst]["Name"    ].Save(comPort.Name);

            ConfigItem autoAddressing = comInstances[nInst]["EnableAutoAddressing"];
            if (comPort.EnableAutoAddressing == CheckState.Checked)
            {
                autoAddressing.Save(1);
            }
            else if (comPort.EnableAutoAddressing == CheckState.Unchecked)
            {
                autoAddressing.Save(0);
            }
            else
            {
                autoAddressing.Delete();
            }

            ConfigItem parity = comInstances[nInst]["Parity"];
            if (comPort.Parity == ComParity.NoParity)
            {
                parity.Save(0);
            }
            else if (comPort.Parity == ComParity.OddParity)
            {
                parity.Save(1);
            }
            else if (comPort.Parity == ComParity.EvenParity)
            {
                parity.Save(2);
            }
            else
            {
                // A parity outside the three known values removes the key instead of writing an
                // unknown code.
                parity.Delete();
            }

            // Codes 1, 2 and 3 are written as-is, which are the codes LoadComPort maps to the
            // displayed 1, 1.5 and 2. Any other StopBit removes the key.
            ConfigItem stopBit = comInstances[nInst]["Stopbit"];
            if (comPort.StopBit == 1)
            {
                stopBit.Save(1);
            }
            else if (comPort.StopBit == 2)
            {
                stopBit.Save(2);
            }
            else if (comPort.StopBit == 3)
            {
                stopBit.Save(3);
            }
            else
            {
                stopBit.Delete();
            }

            ConfigItem halfDuplex = comInstances[nInst]["HalfDuplexAutoNegotiate"];
            if (comPort.HalfDuplex == CheckState.Checked)
            {
                halfDuplex.Save(1);
            }
            else if (comPort.HalfDuplex == CheckState.Unchecked)
            {
                halfDuplex.Save(0);
            }
            else
            {
                halfDuplex.Delete();
            }

            ConfigItem rtsToggleHandshake = comInstances[nInst]["EnableRtsToggleHandshake"];
            if (comPort.EnableRtsToggleHandshake == CheckState.Checked)
            {
                rtsToggleHandshake.Save(1);
            }
            else if (comPort.EnableRtsToggleHandshake == CheckState.Unchecked)
            {
                rtsToggleHandshake.Save(0);
            }
            else
            {
                rtsToggleHandshake.Delete();
            }

            ConfigItem portTimeout = comInstances[nInst]["PortTimeout"];
            // Only 1..1000 is stored. Zero, negative or larger values delete the key, so 0 cannot
            // be written through this path.
            if (comPort.PortTimeout > 0 && comPort.PortTimeout < 1001)
            {
                portTimeout.Save(comPort.PortTimeout);
            }
            else
            {
                portTimeout.Delete();
            }

            ConfigItem physicalMode = comInstances[nInst]["PhysicalMode"];
            if (comPort.PhysicalMode == (int)PhysicalMode.BLK_DRV_PHYSICAL_MODE_RS232)
            {
                physicalMode.Save((int)PhysicalMode.BLK_DRV_PHYSICAL_MODE_RS232);
            }
            else if (comPort.PhysicalMode == (int)PhysicalMode.BLK_DRV_PHYSICAL_MODE_RS485)
            {
                physicalMode.Save((int)PhysicalMode.BLK_DRV_PHYSICAL_MODE_RS485);
            }
            else 
            {
                physicalMode.Delete();
            }
        }

        /// <summary>
        /// Removes the eleven keys that UpdateComPortInstance writes for this index. Later indexed
        /// ports are not renumbered, so LoadSimpleComPorts stops scanning at this gap.
        /// </summary>
        internal void DeleteComPortInstance(int comPortInstNr)
        {
            ConfigComponent comDrvConfig = new ConfigComponent(_configHandler, "CmpBlkDrvCom");
            ConfigItem comInstances = comDrvConfig["Com"];
            int nInst = comPortInstNr;
            comInstances[nInst]["Baudrate"                ].Delete();
            comInstances[nInst]["Port"                    ].Delete();
            comInstances[nInst]["EnableAutoAddressing"    ].Delete();
            comInstances[nInst]["LocalAddress"            ].Delete();
            comInstances[nInst]["Name"                    ].Delete();
            comInstances[nInst]["Parity"                  ].Delete();
            comInstances[nInst]["Stopbit"                 ].Delete();
            comInstances[nInst]["HalfDuplexAutoNegotiate" ].Delete();
            comInstances[nInst]["EnableRtsToggleHandshake"].Delete(); 
            comInstances[nInst]["PortTimeout"             ].Delete();
            comInstances[nInst]["PhysicalMode"            ].Delete();
        }

        /// <summary>
        /// Removes the five component-level keys that LoadLegacyComPort reads. Once ComPort is
        /// gone, the legacy port no longer loads.
        /// </summary>
        internal void DeleteLegacyComPortInstance()
        {
            ConfigComponent comDrvConfig = new ConfigComponent(_configHandler, "CmpBlkDrvCom");

            comDrvConfig["Baudrate"            ].Delete();
            comDrvConfig["ComPort"             ].Delete();
            comDrvConfig["EnableAutoAddressing"].Delete();
            comDrvConfig["LocalAddress"        ].Delete();
            comDrvConfig["Name"                ].Delete();
        }


        /// <summary>
        /// TCP settings live directly on CmpBlkDrvTcp, matching LoadTcpDrivers, which loads at most
        /// one TCP driver. Name is always removed, so a reload shows the fallback name BlkDrvTcp.
        /// Each value is saved when set and deleted otherwise, so the nine keys match
        /// DeleteTcpDriverInstance.
        /// </summary>
        internal void UpdateTcpDriverInstance(int instanceNr, TcpDrv tcpDriver)
        {
            ConfigComponent configTcp = new ConfigComponent(_configHandler, "CmpBlkDrvTcp");
            IPAddress defaultAddress = new IPAddress(new byte[] { 0x0, 0x0, 0x0, 0x0 });
            configTcp["Name"].Delete();

            // A port of 0 or below counts as unset and removes the key. Because LoadTcpDrivers
            // requires ListenPort, the driver then no longer loads at all.
            if (tcpDriver.ListenPort > 0)
            {
                configTcp["ListenPort"].Save(tcpDriver.ListenPort);
            }
            else
            {
                configTcp["ListenPort"].Delete();
            }

            // A byte array that is null or not four bytes long gives null here, and is then
            // handled like 0.0.0.0.
            IPAddress address = createIpAddress(tcpDriver.IpAddress);
            if (address != null && !defaultAddress.Equals(address))
            {
                configTcp["ipaddress"].Save(address.ToString());
            }
            else
            {
                configTcp["ipaddress"].Delete();
            }

            //timeout
            if (!string.IsNullOrEmpty(tcpDriver.InactivityTimeout))
            {
                configTcp["InactivityTimeout"].Save(tcpDriver.InactivityTimeout);
            }
            else
            {
                configTcp["InactivityTimeout"].Delete();
            }
            
            //client
            if (tcpDriver.EnableClient == CheckState.Checked)
            {
                configTcp["EnableClient"].Save(1);
            }
            else if (tcpDriver.EnableClient == CheckState.Unchecked)
            {
                configTcp["EnableClient"].Save(0);
            }
            else
            {
                configTcp["EnableClient"].Delete();
            }
            
            //server
            if (tcpDriver.EnableServer == CheckState.Checked)
            {
                configTcp["EnableServer"].Save(1);
            }
            else if (tcpDriver.EnableServer == CheckState.Unchecked)
            {
                configTcp["EnableServer"].Save(0);
            }
            else
            {
                configTcp["EnableServer"].Delete();
            }

            //local access
            if (tcpDriver.LocalAccessOnly == CheckState.Checked)
            {
                configTcp["LocalAccessOnly"].Save(1);
            }
            else if (tcpDriver.LocalAccessOnly == CheckState.Unchecked)
            {
                configTcp["LocalAccessOnly"].Save(0);
            }
            else
            {
                configTcp["LocalAccessOnly"].Delete();
            }

            //localaddress
            address = createIpAddress(tcpDriver.LocalAddress);
            if (address != null && !defaultAddress.Equals(address))
            {
                configTcp["LocalAddress"].Save(address.ToString());
            }
            else
            {
                configTcp["LocalAddress"].Delete();
            }

            //peer address
            address = createIpAddress(tcpDriver.PeerAddress);
            if (address != null && !defaultAddress.Equals(address))
            {
                configTcp["PeerAddress"].Save(address.ToString());
            }
            else
            {
                configTcp["PeerAddress"].Delete();
            }
        }

        internal void UpdateUdpDriverInstance(int instanceNr, UdpDrv udpDriver)
        {
            ConfigComponent configUdp = new ConfigComponent(_configHandler, "CmpBlkDrvUdp");
            ConfigItem configUdpItf = configUdp["itf"][instanceNr];

            IPAddress defaultAddress = new IPAddress(new byte[] { 0x0, 0x0, 0x0, 0x0 });

            if (UdpDrv.MaxInterfaces > -1)
            {
                configUdpItf["MaxInterfaces"].Save(UdpDrv.MaxInterfaces, true);
            }
            else
            {
                configUdpItf["MaxInterfaces"].Delete(true);
            }

            if (UdpDrv.SendGlobalBroadcasts == CheckState.Checked)
            {
                configUdpItf["SendGlobalBroadcast"].Save(1, true);
            }
            else if (UdpDrv.SendGlobalBroadcasts == CheckState.Unchecked)
            {
                configUdpItf["SendGlobalBroadcast"].Save(0, true);
            }
            else
            {
                configUdpItf["SendGlobalBroadcast"].Delete(true);
            }

            // Only 0..2 are stored for BindOptions and SortOptions. Outside that range, including
            // the -1 that LoadUdpDrivers sets as its reset value, the key is deleted.
            if (UdpDrv.BindOptions > -1 && UdpDrv.BindOptions < 3)
            {
                configUdpItf["BindOption"].Save(UdpDrv.BindOptions, true);
            }
            else
            {
                configUdpItf["BindOption"].Delete(true);
            }

            if (UdpDrv.SortOptions > -1 && UdpDrv.SortOptions < 3)
            {
                configUdpItf["SortOption"].Save(UdpDrv.SortOptions, true);
            }
            else
            {
                configUdpItf["SortOption"].Delete(true);
            }

            // The default interface name is stored as "ether x", so the router code and
            // LoadUdpDriver can recognise it again. An empty name deletes the key.
            if (udpDriver.Name == Strings.DefaultUdpInterface)
            {
                configUdpItf["name"].Save("ether x");
            }
            else if (udpDriver.Name != string.Empty)
            {
                configUdpItf["name"].Save(udpDriver.Name);
            }
            else
            {
                configUdpItf["name"].Delete();
            }

            if (udpDriver.PortIndex > -1)
            {
                configUdpItf["portindex"].Save(udpDriver.PortIndex);
            }
            else
            {
                configUdpItf["portindex"].Delete();
            }

            if (UdpDrv.DefaultPortIndex > -1)
            {
                configUdpItf["DefaultPortIndex"].Save(UdpDrv.DefaultPortIndex, true);
            }
            else
            {
                configUdpItf["DefaultPortIndex"].Delete(true);
            }

            if (UdpDrv.SortAdapters == CheckState.Checked)
            {
                configUdpItf["SortAdaptersAtStartup"].Save(1, true);
            }
            else if (UdpDrv.SortAdapters == CheckState.Unchecked)
            {
                configUdpItf["SortAdaptersAtStartup"].Save(0, true);
            }
            else
            {
                configUdpItf["SortAdaptersAtStartup"].Delete(true);
            }

            IPAddress address = createIpAddress(udpDriver.IpAddress);
            if (address != null && !defaultAddress.Equals(address))
            {
                configUdpItf["ipaddress"].Save(address.ToString());
            }
            else
            {
                configUdpItf["ipaddress"].Delete();
            }
         
            address = createIpAddress(udpDriver.NetworkMask);
            if (address != null && !defaultAddress.Equals(address))
            {
                configUdpItf["networkmask"].Save(address.ToString());
            }
            else
            {
                configUdpItf["networkmask"].Delete();
            }
            
            address = createIpAddress(udpDriver.PppRemoteAddress);
            if (address != null && !defaultAddress.Equals(address))
            {
                configUdpItf["PPPRemoteAddress"].Save(address.ToString());
            }
            else
            {
                configUdpItf["PPPRemoteAddress"].Delete();
            }

            // Zero is a valid cycle time. Only negative values, such as a value never loaded,
            // delete the key.
            if (udpDriver.UdpCycleTime > -1)
            {
                configUdpItf["UdpSysSocketUpdateCycleTime"].Save(udpDriver.UdpCycleTime);
            }
            else
            {
                configUdpItf["UdpSysSocketUpdateCycleTime"].Delete();
            }
        }

        private IPAddress createIpAddress(byte[] ipBytes)
        {
            if (ipBytes != null && ipBytes.Length == 4)
            {
                return new IPAddress(ipBytes);
            }
            return null;
        }

        /// <summary>
        /// Always removes the per-interface keys. The keys backed by static UdpDrv fields are
        /// removed only when instance 0 is deleted, using the same true argument they were saved
        /// with.
        /// </summary>
        internal void DeleteUdpDriverInstance(int instanceNr)
        {
            ConfigComponent configUdp = new ConfigComponent(_configHandler, "CmpBlkDrvUdp");
            ConfigItem configUdpItf = configUdp["itf"][instanceNr];

            configUdpItf["name"                       ].Delete();
            configUdpItf["portindex"                  ].Delete();
            configUdpItf["ipaddress"                  ].Delete();
            configUdpItf["networkmask"                ].Delete();
            configUdpItf["PPPRemoteAddress"           ].Delete();
            configUdpItf["UdpSysSocketUpdateCycleTime"].Delete();

            if (instanceNr == 0)
            {
                configUdpItf["MaxInterfaces"        ].Delete(true);
                configUdpItf["SendGlobalBroadcast"  ].Delete(true);
                configUdpItf["BindOption"           ].Delete(true);
                configUdpItf["SortOption"           ].Delete(true);
                configUdpItf["DefaultPortIndex"     ].Delete(true);
                configUdpItf["SortAdaptersAtStartup"].Delete(true);
            }
        }

        /// <summary>
        /// Resets the static UdpDrv fields to -1 or Indeterminate, both of which mean "unset" to
        /// UpdateUdpDriverInstance. It then loads itf entries in order until one has no Name, so a
        /// gap in the numbering ends the list. The reset must come first because LoadUdpDriver only
        /// overwrites a static when its key parses.
        /// </summary>
        internal List<UdpDrv> LoadUdpDrivers()
        {
            int index = 0;
            UdpDrv.SortOptions             = -1;
            UdpDrv.BindOptions             = -1;
            UdpDrv.MaxInterfaces           = -1;
            UdpDrv.SendGlobalBroadcasts    = CheckState.Indeterminate;
            UdpDrv.DefaultPortIndex        = -1;
            UdpDrv.SortAdapters            = CheckState.Indeterminate;

            List<UdpDrv> udpDrivers = new List<UdpDrv>();


            ConfigComponent configUdp = new ConfigComponent(_configHandler, "CmpBlkDrvUdp");
            while (configUdp["itf"][index]["Name"].Load() != null)
            {
                UdpDrv udpDriver = LoadUdpDriver(index);
                udpDrivers.Add(udpDriver);

                index++;
            }

            return udpDrivers;
        }

        /// <summary>
        /// Returns an empty list or a single driver. ListenPort is the only key that decides
        /// whether the TCP driver exists.
        /// </summary>
        internal List<TcpDrv> LoadTcpDrivers()
        {
            List<TcpDrv> drivers = new List<TcpDrv>();

            ConfigComponent configTcp = new ConfigComponent(_configHandler, "CmpBlkDrvTcp");
            if (configTcp["ListenPort"].Load() != null)
            {
                TcpDrv drv = LoadTcpDriver();
                drivers.Add(drv);
            }

            return drivers;
        }

        /// <summary>
        /// Builds the single TCP driver from component-level keys. A missing Name falls back to
        /// "BlkDrvTcp" without recording a setting. Addresses that are missing or do not parse
        /// become four zero bytes, which UpdateTcpDriverInstance treats as unset. Tri-state flags
        /// stay at their defaults unless the stored text parses to 0 or 1.
        /// </summary>
        private TcpDrv LoadTcpDriver()
        {
            ConfigComponent configUdp = new ConfigComponent(_configHandler, "CmpBlkDrvTcp");
            IPAddress address = null;
            string sValue;
            int nValue;
            TcpDrv tcpDriver = new TcpDrv();

            tcpDriver.Name = configUdp["Name"].Load();
            if (!string.IsNullOrEmpty(tcpDriver.Name))
            {
                tcpDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.TCP, "Name", tcpDriver.Name);
            }
            else
            {
                tcpDriver.Name = "BlkDrvTcp";
            }

            nValue = configUdp["ListenPort"].LoadInt();
            if (nValue > -1)
            {
                tcpDriver.ListenPort = nValue;
                tcpDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.TCP, "ListenPort", tcpDriver.ListenPort.ToString());
            }

            sValue = configUdp["ipaddress"].Load();
            if (sValue != null && IPAddress.TryParse(sValue, out address))
            {
                tcpDriver.IpAddress = address.GetAddressBytes();
                tcpDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.TCP, "ipaddress", sValue);
            }
            else
            {
                tcpDriver.IpAddress = new byte[4];
            }

            sValue = configUdp["InactivityTimeout"].Load();
            if (!string.IsNullOrEmpty(sValue))
            {
                tcpDriver.InactivityTimeout = sValue;
                tcpDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.TCP, "InactivityTimeout", tcpDriver.InactivityTimeout);
            }

            sValue = configUdp["EnableClient"].Load();
            if (int.TryParse(sValue, out nValue))
            {
                if (nValue == 0)
                {
                    tcpDriver.EnableClient = CheckState.Unchecked;
                    tcpDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.TCP, "EnableClient", Strings.FALSE);
                }

                if (nValue == 1)
                {
                    tcpDriver.EnableClient = CheckState.Checked;
                    tcpDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.TCP, "EnableClient", Strings.TRUE);
                }
            }

            sValue = configUdp["EnableServer"].Load();
            if (int.TryParse(sValue, out nValue))
            {
                if (nValue == 0)
                {
                    tcpDriver.EnableServer = CheckState.Unchecked;
                    tcpDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.TCP, "EnableServer", Strings.FALSE);
                }

                if (nValue == 1)
                {
                    tcpDriver.EnableServer = CheckState.Checked;
                    tcpDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.TCP, "EnableServer", Strings.TRUE);
                }
            }

            sValue = configUdp["LocalAccessOnly"].Load();
            if (int.TryParse(sValue, out nValue))
            {
                if (nValue == 0)
                {
                    tcpDriver.LocalAccessOnly = CheckState.Unchecked;
                    tcpDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.TCP, "LocalAccessOnly", Strings.FALSE);
                }

                if (nValue == 1)
                {
                    tcpDriver.LocalAccessOnly = CheckState.Checked;
                    tcpDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.TCP, "LocalAccessOnly", Strings.TRUE);
                }
            }

            sValue = configUdp["LocalAddress"].Load();
            if (IPAddress.TryParse(sValue, out address))
            {
                tcpDriver.LocalAddress = address.GetAddressBytes();
                tcpDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.TCP, "LocalAddress", sValue);
            }
            else
            {
                tcpDriver.LocalAddress = new byte[4];
            }

            sValue = configUdp["PeerAddress"].Load();
            if (IPAddress.TryParse(sValue, out address))
            {
                tcpDriver.PeerAddress = address.GetAddressBytes();
                tcpDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.TCP, "PeerAddress", sValue);
            }
            else
            {
                tcpDriver.PeerAddress = new byte[4];
            }

            return tcpDriver;
        }

        internal void DeleteTcpDriverInstance(int instanceNr)
        {      
            ConfigComponent configTcp = new ConfigComponent(_configHandler, "CmpBlkDrvTcp");

            configTcp["Name"             ].Delete();
            configTcp["ListenPort"       ].Delete();
            configTcp["ipaddress"        ].Delete();
            configTcp["InactivityTimeout"].Delete();
            configTcp["EnableClient"     ].Delete();
            configTcp["EnableServer"     ].Delete();
            configTcp["LocalAccessOnly"  ].Delete();
            configTcp["LocalAddress"     ].Delete();
            configTcp["PeerAddress"      ].Delete();
        }

        /// <summary>
        /// Loads one itf entry. Static UdpDrv fields are overwritten only by values that parse, and
        /// their settings are recorded on whichever driver this call returns. When the shared
        /// default driver is reused, its Name is left as the default interface name, so
        /// UpdateUdpDriverInstance writes "ether x" back.
        /// </summary>
        private UdpDrv LoadUdpDriver(int instanceNr)
        {
            ConfigComponent configUdp = new ConfigComponent(_configHandler, "CmpBlkDrvUdp");
            ConfigItem configUdpItf = configUdp["itf"][instanceNr];
            IPAddress address = null;
            UdpDrv udpDriver = null;

            // avoid multiple interface entries for simple "ether x" device
            bool useDefaultDrv = configUdpItf["name"].Load() == "ether x" && _defaultUdpDrv != null;

            udpDriver = useDefaultDrv ? _defaultUdpDrv : new UdpDrv();

            string sValue = configUdpItf["MaxInterfaces"].Load(true);
            int nValue = -1;
            if (int.TryParse(sValue, out nValue))
            {
                UdpDrv.MaxInterfaces = nValue;
                udpDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.UDP, "MaxInterfaces", sValue);
            }

            sValue = configUdpItf["BindOption"].Load(true);
            if (int.TryParse(sValue, out nValue))
            {
                UdpDrv.BindOptions = nValue;
                // Enum.GetName gives the member name for the stored number. A number with no
                // defined member records a null value, while the static field still takes the
                // number.
                udpDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.UDP, "BindOption", System.Enum.GetName(typeof(UdpBindOption), nValue));
            }

            sValue = configUdpItf["SortOption"].Load(true);
            if (int.TryParse(sValue, out nValue))
            {
                UdpDrv.SortOptions = nValue;
                udpDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.UDP, "SortOption", System.Enum.GetName(typeof(UdpSortOption), nValue));
            }

            sValue = configUdpItf["SendGlobalBroadcast"].Load(true);
            if (int.TryParse(sValue, out nValue))
            {
                if (nValue == 0)
                {
                    UdpDrv.SendGlobalBroadcasts = CheckState.Unchecked;
                    udpDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.UDP, "SendGlobalBroadcast", Strings.FALSE);
                }

                if (nValue == 1)
                {
                    UdpDrv.SendGlobalBroadcasts = CheckState.Checked;
                    udpDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.UDP, "SendGlobalBroadcast", Strings.TRUE);
                }
            }

            if (!useDefaultDrv) udpDriver.Name = configUdpItf["name"].Load();
            if (!useDefaultDrv && !string.IsNullOrEmpty(udpDriver.Name))
            {
                udpDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.UDP, "Name", udpDriver.Name);
            }
            
            nValue = configUdpItf["portindex"].LoadInt();
            if (nValue > -1)
            {
                udpDriver.PortIndex = nValue;
                udpDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.UDP, "portindex", udpDriver.PortIndex.ToString());
            }

            // DefaultPortIndex is read through the same true-flag overload used for the other
            // static fields and is kept apart from this interface's own portindex.
            sValue = configUdpItf["DefaultPortIndex"].Load(true);
            if (int.TryParse(sValue, out nValue))
            {
                UdpDrv.DefaultPortIndex = nValue;
                udpDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.UDP, "DefaultPortIndex", UdpDrv.DefaultPortIndex.ToString());
            }

            sValue = configUdpItf["SortAdaptersAtStartup"].Load(true);
            if (int.TryParse(sValue, out nValue))
            {
                if (nValue == 0)
                {
                    UdpDrv.SortAdapters = CheckState.Unchecked;
                    udpDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.UDP, "SortAdaptersAtStartup", Strings.FALSE);
                }

                if (nValue == 1)
                {
                    UdpDrv.SortAdapters = CheckState.Checked;
                    udpDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.UDP, "SortAdaptersAtStartup", Strings.TRUE);
                }
            }

            // Each address is kept as bytes. Unparsable or missing text yields four zero bytes, so
            // the update path deletes the key rather than saving 0.0.0.0.
            sValue = configUdpItf["ipaddress"].Load();
            if (sValue != null && IPAddress.TryParse(sValue, out address))
            {
                udpDriver.IpAddress = address.GetAddressBytes();
                udpDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.UDP, "ipaddress", sValue);
            }
            else
            {
                udpDriver.IpAddress = new byte[4];
            }

            sValue = configUdpItf["networkmask"].Load();
            if (sValue != null && IPAddress.TryParse(sValue, out address))
            {
                udpDriver.NetworkMask = address.GetAddressBytes();
                udpDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.UDP, "networkmask", sValue);
            }
            else
            {
                udpDriver.NetworkMask = new byte[4];
            }

            sValue = configUdpItf["PPPRemoteAddress"].Load();
            if (sValue != null && IPAddress.TryParse(sValue, out address))
            {
                udpDriver.PppRemoteAddress = address.GetAddressBytes();
                udpDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.UDP, "PPPRemoteAddress", sValue);
            }
            else
            {
                udpDriver.PppRemoteAddress = new byte[4];
            }

            sValue = configUdpItf["UdpSysSocketUpdateCycleTime"].Load();
            if (int.TryParse(sValue, out nValue))
            {
                udpDriver.UdpCycleTime = nValue;
                udpDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.UDP, "UdpSysSocketUpdateCycleTime", sValue);
            }

            return udpDriver;
        }

        /// <summary>
        /// Reads only instance 0 through the dotted key "0.ForcedAddress" and returns at most one
        /// driver. A value of "4096" is accepted and kept as text, while "-1" or "abc" fails the
        /// unsigned parse and gives an empty list.
        /// </summary>
        internal List<ShmDrv> LoadShmDrivers()
        {
            List<ShmDrv> shmDrivers = new List<ShmDrv>();

            ConfigComponent configShm = new ConfigComponent(_configHandler, "CmpBlkDrvShm");
            string value = configShm["0.ForcedAddress"].Load();

            uint forcedAddress;
            if (value != null && uint.TryParse(value, out forcedAddress))
            {
                ShmDrv shmDriver = new ShmDrv();
                shmDriver.ForcedAddress = value;
                shmDriver.Name = "BlkDrvShm";
                shmDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.SHARED_MEMORY, "ForcedAddress", shmDriver.ForcedAddress);
                shmDrivers.Add(shmDriver);
            }

            return shmDrivers;
        }

        /// <summary>
        /// BaseName is written only for a name other than BlkDrvShm and is never deleted here.
        /// LoadShmDrivers does not read it back and always names the driver BlkDrvShm.
        /// </summary>
        internal void UpdateShmDriverInstance(int instanceNr, ShmDrv shmDriver)
        {
            ConfigComponent shmConfig = new ConfigComponent(_configHandler, "CmpBlkDrvShm");
            ConfigItem shmConfigInst = shmConfig[instanceNr];

            if (shmDriver.Name != null && shmDriver.Name != "BlkDrvShm")
            {
                shmConfigInst["BaseName"].Save(shmDriver.Name);
            }            

            // An empty forced address deletes the key. Because LoadShmDrivers needs this key, the
            // shared-memory driver then no longer loads.
            if (string.IsNullOrEmpty(shmDriver.ForcedAddress))
            {
                shmConfigInst["ForcedAddress"].Delete();
            }
            else
            {
                shmConfigInst["ForcedAddress"].Save(shmDriver.ForcedAddress);
            }
        }

        internal void DeleteShmDriverInstance(int instanceNr)
        {
            ConfigComponent shmConfig = new ConfigComponent(_configHandler, "CmpBlkDrvShm");
            ConfigItem shmConfigInst = shmConfig[instanceNr];

            shmConfigInst["BaseName"].Delete();
            shmConfigInst["ForcedAddress"].Delete();
        }

        /// <summary>
        /// The miniport driver name is a static UsbDrv value kept under "0.Name" and is written
        /// with the true argument on every port update. Per-port keys sit under "0.Dev" at the port
        /// index. Each string is saved when non-empty and deleted otherwise, and tri-states follow
        /// the 1, 0 or delete rule.
        /// </summary>
        internal void UpdateUsbDriverInstance(int usbPortInstNr, UsbDrv usbDriver)
        {
            ConfigComponent configUsb = new ConfigComponent(_configHandler, Helper.GetComponentName(GatewayConfigInterfaceType.USB));

            if (string.IsNullOrEmpty(UsbDrv.MiniportDriverName))
            {
                configUsb["0.Name"].Delete(true);
            }
            else
            {
                configUsb["0.Name"].Save(UsbDrv.MiniportDriverName, true);
            }

            ConfigItem configUsbPort = configUsb["0.Dev"][usbPortInstNr];

            if (configUsbPort != null)
            {
                if (string.IsNullOrEmpty(usbDriver.Name)) 
                {
                    configUsbPort["Name"].Delete();
                }
                else
                {
                    configUsbPort["Name"].Save(usbDriver.Name);
                }

                if (string.IsNullOrEmpty(usbDriver.VendorId))
                {
                    configUsbPort["VendorId"].Delete();
                }
                else
                {
                    configUsbPort["VendorId"].Save(usbDriver.VendorId);
                }

                if (string.IsNullOrEmpty(usbDriver.DeviceId))
                {
                    configUsbPort["DeviceId"].Delete();
                }
                else
                {
                    configUsbPort["DeviceId"].Save(usbDriver.DeviceId);
                }

                if (string.IsNullOrEmpty(usbDriver.Interface)) 
                {
                    configUsbPort["Interface"].Delete();
                }
                else
                {
                    configUsbPort["Interface"].Save(usbDriver.Interface);
                }

                if (string.IsNullOrEmpty(usbDriver.Config))
                {
                    configUsbPort["Config"].Delete();
                }
                else
                {
                    configUsbPort["Config"].Save(usbDriver.Config);
                }

                if (string.IsNullOrEmpty(usbDriver.EndpointIn))
                {
                    configUsbPort["EndpointIn"].Delete();
                }
                else
                {
                    configUsbPort["EndpointIn"].Save(usbDriver.EndpointIn);
                }

                if (string.IsNullOrEmpty(usbDriver.EndpointOut))
                {
                    configUsbPort["EndpointOut"].Delete();
                }
                else
                {
                    configUsbPort["EndpointOut"].Save(usbDriver.EndpointOut);
                }

                if (string.IsNullOrEmpty(usbDriver.LocalAddress))
                {
                    configUsbPort["LocalAddress"].Delete();
                }
                else
                {
                    configUsbPort["LocalAddress"].Save(usbDriver.LocalAddress);
                }

                if (usbDriver.AutoHalfDuplexNegotiate == CheckState.Checked)
                {
                    configUsbPort["HalfDuplexAutoNegotiate"].Save(1);
                }
                else if (usbDriver.AutoHalfDuplexNegotiate == CheckState.Unchecked)
                {
                    configUsbPort["HalfDuplexAutoNegotiate"].Save(0);
                }
                else
                {
                    configUsbPort["HalfDuplexAutoNegotiate"].Delete();
                }

                if (usbDriver.AutoAddressing == CheckState.Checked)
                {
                    configUsbPort["EnableAutoAddressing"].Save(1);
                }
                else if (usbDriver.AutoAddressing == CheckState.Unchecked)
                {
                    configUsbPort["EnableAutoAddressing"].Save(0);
                }
                else
                {
                    configUsbPort["EnableAutoAddressing"].Delete();
                }
            }
        }

        /// <summary>
        /// The shared miniport name is removed only together with port 0. The ten per-port keys
        /// match those written by UpdateUsbDriverInstance.
        /// </summary>
        internal void DeleteUsbDriverInstance(int usbPortInstNr)
        {
            ConfigComponent configUsb = new ConfigComponent(_configHandler, Helper.GetComponentName(GatewayConfigInterfaceType.USB));
            ConfigItem configItem = configUsb["0.Name"];

            if (usbPortInstNr == 0)
            {
                configItem.Delete(true);
            }

            ConfigItem configUsbPort = configUsb["0.Dev"][usbPortInstNr];
            configUsbPort["Name"                   ].Delete();
            configUsbPort["VendorId"               ].Delete();
            configUsbPort["DeviceId"               ].Delete();
            configUsbPort["Interface"              ].Delete();
            configUsbPort["Config"                 ].Delete();
            configUsbPort["EndpointIn"             ].Delete();
            configUsbPort["EndpointOut"            ].Delete();
            configUsbPort["LocalAddress"           ].Delete();
            configUsbPort["HalfDuplexAutoNegotiate"].Delete();
            configUsbPort["EnableAutoAddressing"   ].Delete();
        }

        /// <summary>
        /// Resets MiniportDriverName first so that a device without "0.Name" shows no stale value.
        /// It then reads "0.Dev" ports in order until one has no Name. The miniport name is
        /// recorded on every loaded driver, while LocalAddress is loaded but not recorded.
        /// </summary>
        internal List<UsbDrv> LoadUsbDrivers()
        {
            UsbDrv.MiniportDriverName = string.Empty;
            List<UsbDrv> usbDrivers = new List<UsbDrv>();
            ConfigComponent configUsb = new ConfigComponent(_configHandler, Helper.GetComponentName(GatewayConfigInterfaceType.USB));
            int index = 0;
            String sValue = null;
            string actDeviceName = configUsb["0.Name"].Load(true);
            // The assignment in the loop condition keeps the port's Name in sValue for use below,
            // before sValue is reused for the other keys.
            while ((sValue = configUsb["0.Dev"][index]["Name"].Load()) != null)
            {
                ConfigItem configUsbPort = configUsb["0.Dev"][index];

                if (configUsbPort != null)
                {
                    UsbDrv usbDriver = new UsbDrv();

                    if (!string.IsNullOrEmpty(actDeviceName))
                    {
                        UsbDrv.MiniportDriverName = actDeviceName;
                        usbDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.USB, "MiniportDriverName", actDeviceName);
                    }

                    usbDriver.Name = sValue;
                    usbDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.USB, "Name", sValue);

                    sValue = configUsbPort["VendorId"].Load();
                    if (!string.IsNullOrEmpty(sValue))
                    {
                        usbDriver.VendorId = sValue;
                        usbDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.USB, "VendorId", sValue);
                    }      

                    sValue = configUsbPort["DeviceId"].Load();
                    if (!string.IsNullOrEmpty(sValue))
                    {
                        usbDriver.DeviceId = sValue;
                        usbDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.USB, "DeviceId", sValue);
                    }

                    sValue = configUsbPort["Interface"].Load();
                    if (!string.IsNullOrEmpty(sValue))
                    {
                        usbDriver.Interface = sValue;
                        usbDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.USB, "Interface", sValue);
                    }

                    sValue = configUsbPort["Config"].Load();
                    if (!string.IsNullOrEmpty(sValue))
                    {
                        usbDriver.Config = sValue;
                        usbDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.USB, "Config", sValue);
                    }

                    sValue = configUsbPort["EndpointIn"].Load();
                    if (!string.IsNullOrEmpty(sValue))
                    {
                        usbDriver.EndpointIn = sValue;
                        usbDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.USB, "EndpointIn", sValue);
                    }

                    sValue = configUsbPort["EndpointOut"].Load();
                    if (!string.IsNullOrEmpty(sValue))
                    {
                        usbDriver.EndpointOut = sValue;
                        usbDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.USB, "EndpointOut", sValue);
                    }

                    sValue = configUsbPort["LocalAddress"].Load();
                    if (!string.IsNullOrEmpty(sValue))
                    {
                        usbDriver.LocalAddress = sValue;
                    }

                    sValue = configUsbPort["HalfDuplexAutoNegotiate"].Load();
                    if (sValue == "0")
                    {
                        usbDriver.AutoHalfDuplexNegotiate = CheckState.Unchecked;
                        usbDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.USB, "HalfDuplexAutoNegotiate", Strings.FALSE);
                    }
                    else if (sValue == "1")
                    {
                        usbDriver.AutoHalfDuplexNegotiate = CheckState.Checked;
                        usbDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.USB, "HalfDuplexAutoNegotiate", Strings.TRUE);
                    }
                    else
                    {
                        // A missing or unrecognised value becomes Indeterminate, which
                        // UpdateUsbDriverInstance turns into a deleted key.
                        usbDriver.AutoHalfDuplexNegotiate = CheckState.Indeterminate;
                    }

                    sValue = configUsbPort["EnableAutoAddressing"].Load();
                    if (sValue == "0")
                    {
                        usbDriver.AutoAddressing = CheckState.Unchecked;
                        usbDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.USB, "EnableAutoAddressing", Strings.FALSE);
                    }
                    else if (sValue == "1")
                    {
                        usbDriver.AutoAddressing = CheckState.Checked;
                        usbDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.USB, "EnableAutoAddressing", Strings.TRUE);
                    }
                    else
                    {
                        usbDriver.AutoAddressing = CheckState.Indeterminate;
                    }

                    usbDrivers.Add(usbDriver);
                    index++;
                }
            }
            return usbDrivers;
        }
        /// <summary>
        /// Resets the static CAN client fields to -1, then loads instances in order until one has
        /// no Name. TaskPrio, CycleTimeMs and NumChannels are read from each instance with the true
        /// argument, and the last one that parses wins. With two instances, a NumChannels of 2 on
        /// instance 1 overrides the value from instance 0.
        /// </summary>
        internal List<CanClientDrv> LoadCanClientDrivers()
        {
            int nNumber;
            int index = 0;
            string sValue = null;
            CanClientDrv.CycleTime   = -1;
            CanClientDrv.MaxChannels = -1;
            CanClientDrv.TaskPrio    = -1;

            List<CanClientDrv> canClientDrivers = new List<CanClientDrv>();
            ConfigComponent configCanClient = new ConfigComponent(_configHandler, Helper.GetComponentName(GatewayConfigInterfaceType.CAN_CLIENT));
            while ((sValue = configCanClient[index]["Name"].Load())!= null)
            {
                CanClientDrv canClientDriver = new CanClientDrv();
                canClientDriver.Name = sValue;

                sValue = configCanClient[index]["TaskPrio"].Load(true);
                if (int.TryParse(sValue, out nNumber))
                {
                    CanClientDrv.TaskPrio = nNumber;
                }
                sValue = configCanClient[index]["CycleTimeMs"].Load(true);
                if (int.TryParse(sValue, out nNumber))
                {
                    CanClientDrv.CycleTime = nNumber;
                }
                sValue = configCanClient[index]["NumChannels"].Load(true);
                if (int.TryParse(sValue, out nNumber))
                {
                    CanClientDrv.MaxChannels = nNumber;
                }

                if (!string.IsNullOrEmpty(canClientDriver.Name))
                {
                    canClientDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.CAN_CLIENT, "Name", canClientDriver.Name);
                }

                sValue = configCanClient[index]["NetId"].Load();
                if (int.TryParse(sValue, out nNumber))
                {
                    canClientDriver.NetId = nNumber;
                    canClientDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.CAN_CLIENT, "NetId", sValue);
                }
                sValue = configCanClient[index]["NodeId"].Load();
                if (int.TryParse(sValue, out nNumber))
                {
                    canClientDriver.NodeId = nNumber;
                    canClientDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.CAN_CLIENT, "NodeId", sValue);
                }
                sValue = configCanClient[index]["ServerId"].Load();
                if (int.TryParse(sValue, out nNumber))
                {
                    canClientDriver.ServerId = nNumber;
                    canClientDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.CAN_CLIENT, "ServerId", sValue);
                }
                sValue = configCanClient[index]["BlockTransfer"].Load();
                if (sValue == "1")
                {
                    canClientDriver.BlockTransfer = CheckState.Checked;
                    canClientDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.CAN_CLIENT, "BlockTransfer", Strings.TRUE);
                }
                else if (sValue == "0")
                {
                    canClientDriver.BlockTransfer = CheckState.Unchecked;
                    canClientDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.CAN_CLIENT, "BlockTransfer", Strings.FALSE);
                }
                sValue = configCanClient[index]["Baudrate"].Load();
                if (int.TryParse(sValue, out nNumber))
                {
                    canClientDriver.Baudrate = nNumber;
                    canClientDriver.AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType.CAN_CLIENT, "Baudrate",  sValue);
                }

                canClientDrivers.Add(canClientDriver);
                index++;
            }

            // When no instance exists, the shared values are read from the component level
            // instead, so an empty list can still carry task, cycle and channel settings.
            if (canClientDrivers.Count == 0)
            {
                sValue = configCanClient["TaskPrio"].Load(true);
                if (int.TryParse(sValue, out nNumber))
                {
                    CanClientDrv.TaskPrio = nNumber;
                }
                sValue = configCanClient["CycleTimeMs"].Load(true);
                if (int.TryParse(sValue, out nNumber))
                {
                    CanClientDrv.CycleTime = nNumber;
                }
                sValue = configCanClient["NumChannels"].Load(true);
                if (int.TryParse(sValue, out nNumber))
                {
                    CanClientDrv.MaxChannels = nNumber;
                }
            }
            return canClientDrivers;
        }

        /// <summary>
        /// Removes the six per-instance keys. NumChannels is removed only with instance 0, and
        /// TaskPrio and CycleTimeMs are left as they are.
        /// </summary>
        internal void DeleteCanClientDriverInstance(int nInstNr)
        {
            ConfigComponent configCanClient  = new ConfigComponent(_configHandler, Helper.GetComponentName(GatewayConfigInterfaceType.CAN_CLIENT));
            ConfigItem      configItem       = configCanClient[nInstNr];
            configItem["Name"         ].Delete();
            configItem["NetId"        ].Delete();
            configItem["NodeId"       ].Delete();
            configItem["ServerId"     ].Delete();
            configItem["Baudrate"     ].Delete();
            configItem["BlockTransfer"].Delete();
            if (nInstNr == 0)
            {
                configItem["NumChannels"].Delete(true);
            }
        }

        /// <summary>
        /// Writes the static task and cycle values and the per-instance keys, deleting any that are
        /// -1 or empty. A named instance sets MaxChannels to nInstNr+1, so updating instances 0, 1
        /// and 2 in order leaves NumChannels at 3. An unnamed instance keeps whatever count the
        /// previous call left.
        /// </summary>
        internal void UpdateCanClientDriverInstance(int nInstNr, CanClientDrv driver)
        {
            ConfigComponent configCanClient = new ConfigComponent(_configHandler, Helper.GetComponentName(GatewayConfigInterfaceType.CAN_CLIENT));
            ConfigItem      configItem      = configCanClient[nInstNr];
            if (CanClientDrv.TaskPrio > -1)
            {
                configItem["TaskPrio"].Save(CanClientDrv.TaskPrio, true);
            }
            else
            {
                configItem["TaskPrio"].Delete(true);
            }

            if (CanClientDrv.CycleTime > -1)
            {
                configItem["CycleTimeMs"].Save(CanClientDrv.CycleTime, true);
            }
            else
            {
                configItem["CycleTimeMs"].Delete(true);
            }

            if (string.IsNullOrEmpty(driver.Name))
            {
                configItem["Name"].Delete();
            }
            else
            {
                configItem["Name"].Save(driver.Name);
                CanClientDrv.MaxChannels = nInstNr+1;
            }

            if (CanClientDrv.MaxChannels > -1)
            {
                configItem["NumChannels"].Save(CanClientDrv.MaxChannels, true);
            }
            else
            {
                configItem["NumChannels"].Delete(true);
            }

            if (driver.NetId > -1)
            {
                configItem["NetId"].Save(driver.NetId);
            }
            else
            {
                configItem["NetId"].Delete();
            }

            if (driver.NodeId > -1)
            {
                configItem["NodeId"].Save(driver.NodeId);
            }
            else
            {
                configItem["NodeId"].Delete();
            }

            if (driver.ServerId > -1)
            {
                configItem["ServerId"].Save(driver.ServerId);
            }
            else
            {
                configItem["ServerId"].Delete();
            }

            if (driver.Baudrate > -1)
            {
                configItem["Baudrate"].Save(driver.Baudrate);
            }
            else
            {
                configItem["Baudrate"].Delete();
            }

            if (driver.BlockTransfer == CheckState.Checked)
            {
                // BlockTransfer is stored as the text "1" or "0", which matches the string
                // comparison in LoadCanClientDrivers.
                configItem["BlockTransfer"].Save("1");
            }
            else if (driver.BlockTransfer == CheckState.Unchecked)
            {
                configItem["BlockTransfer"].Save("0");
            }
            else
            {
                configItem["BlockTransfer"].Delete();
            }
        }
    }
}
