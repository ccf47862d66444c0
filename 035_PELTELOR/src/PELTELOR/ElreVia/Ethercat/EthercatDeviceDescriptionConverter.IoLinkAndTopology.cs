/*
 * Decides whether an EtherCAT device entry is an IO-Link gateway, builds the gateway connector
 * with its plugin, modular-device parameters and driver function block, and builds one EtherCAT
 * connector per port for star topology. CheckIoLinkSpecial reads the device ID, profile numbers,
 * additional info and version; CreateIoLinkSpecial acts on that flag and reports through
 * bSpecialDriver whether an ID-specific plugin value and driver were set. For ports,
 * DoStarTopology first calls FilterPorts, which uses the physics string, FindOutPort and, through
 * CheckSubDeviceForOutport and FindSubDevice, the converter's _devdescbuilders list. The port list
 * is changed in place, so the caller sees the filtered list afterwards.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Collections;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

using PELTELOR.ElreVia.DeviceEditorEthercat;



namespace PELTELOR.ElreVia.Ethercat
{

    //------------------------------------------------------------

    public partial class EthercatDeviceDescriptionConverter : IAdditionalEtherCATDevDescConverter
    {

        #region [methods]

        // **************************************************************
        //  methods of class EthercatDeviceDescriptionConverter 
        // **************************************************************

        // check if IO-Link Master
        private static bool CheckIoLinkSpecial(ETCDevice dev)
        {
            // check if IO-Link Special
            bool bIsIoLink = false;
            // IDs not listed in this switch leave the result false.
            switch (dev.sID)
            {
                case "2":
                case "54B":
                case "622":
                    // For "622" a non-empty slot list ends the check with false; for "2" and "54B"
                    // the slot list is not looked at.
                    if ((dev.sID == "622") && (dev.liSlotInfo.Count != 0))
                    {
                        break;
                    }
                    // check if profile is the modular device profile
                    foreach (UInt32 iProfile in dev.liProfileNumber)
                    {
                        // Only a profile entry equal to 5001 leads to a scan of the additional
                        // info, and any entry equal to 6220 there sets the flag; the |= keeps it
                        // true once set, so order does not matter and empty lists give false.
                        if (iProfile == 5001)
                        {
                            // check if ExtendedProfile is IO-Link Master
                            foreach (UInt32 AdditionalInfo in dev.liAddInfo)
                            {
                                // Several matching entries simply keep the flag true.
                                bIsIoLink |= AdditionalInfo == 6220;
                            }
                        }
                    }
                    break;
                case "1000056":
                case "4F":
                case "24":
                    // For these three IDs the profile is not checked; any non-empty version string
                    // is enough.
                    bIsIoLink = !string.IsNullOrEmpty(dev.stVersion);
                    break;
            }
            return bIsIoLink;
        }

        // create IO-Link Special
        private static void CreateIoLinkSpecial(ETCDevice dev, IBuilder3 builder, IBuilderDevice2 device, IBuilderConnector2 connector, bool bIsIoLinkGateway, out bool bSpecialDriver)
        {
            // Assigned first so the out parameter is set on every path, including when nothing is
            // built.
            bSpecialDriver = false;
            // Runs when the caller flagged a gateway or the instance name matches the fixed name
            // in any letter case; otherwise nothing is added and bSpecialDriver stays false.
            if (bIsIoLinkGateway || (dev.sInstanceName.ToUpperInvariant() == "EL6224"))
            {
                // Four channels are used unless the device gives a positive count; zero or a
                // negative count keeps 4, while 8 gives an eight-slot adapter.
                int iNbrChannel = 4;
                // if existing use IO-Link Port count
                if (dev.iNbrChannels > 0)
                {
                    iNbrChannel = dev.iNbrChannels;
                }

                IBuilderSlotAdapter slot = device.CreateSlotAdapter(iNbrChannel, true);
                // The gateway connector hangs on the slot adapter, so its child slots come from
                // the channel count above.
                IBuilderConnector2 ioLinkConnector = (IBuilderConnector2)device.AddConnector(160, "Common.IoLink", (IBuilderAdapter)slot);
                ioLinkConnector.SetConnectorRole(ConnectorRole.mastership);
                ioLinkConnector.SetExplicit(false);
                ioLinkConnector.SetConnectorId(2);
                ioLinkConnector.SetHostPath(1);
                IBuilderStringRef strRef = builder.AddStringRef(ETCConstants.LANG_E, "Io-LinkGateway", "Io-Link Gateway");
                ioLinkConnector.SetInterfaceName(strRef);
                (ioLinkConnector as IBuilderConnector5)?.SetInitialStatusFlag(241u);

                // add special parameter for IO-Link Gateway plugin
                IBuilderStringRef ioLinkGatewayPlugIn = builder.AddStringRef(ETCConstants.LANG_E, "PluginGUID", "Plugin GUID");
                IBuilderValueType ioLinkGatewayType = builder.CreateValueType(PREFIX_STD_STRING);
                // Picks the plugin value by device ID; an ID not listed here, for example one
                // reached only through the instance name, gets no default from this switch and
                // leaves bSpecialDriver false, yet the parameter below is still added.
                switch (dev.sID)
                {
                    case "622":
                        ioLinkGatewayType.SetDefaultValue("{9A37CD76-6464-47BF-9D53-370074EF10B8}");
                        bSpecialDriver = true;
                        break;
                    case "54B":
                    case "2":
                        ioLinkGatewayType.SetDefaultValue("{C8D66277-913C-4fb3-BF6F-C5B6516ED982}");
                        bSpecialDriver = true;
                        break;
                    case "1000056":
                        ioLinkGatewayType.SetDefaultValue("{eaf2760e-2dfd-48eb-a20f-332b7dcdb840}");
                        bSpecialDriver = true;
                        break;
                    case "4F":
                        ioLinkGatewayType.SetDefaultValue("{B8061AE7-5984-427F-AAD2-A9DE0FCCFA53}");
                        bSpecialDriver = true;
                        break;
                    case "24":
                        ioLinkGatewayType.SetDefaultValue("{7A2F0269-123C-4600-B37B-F60CD4C851B3}");
                        bSpecialDriver = true;
                        break;
                }

                // Added to the connector passed in, not to the new gateway connector; it is hidden
                // online and offline and excluded from download.
                IBuilderParameter paramIOLinkGateway = connector.AddParameter((int)ETCConstants.ETC_MODULARDEVICEPROFILE, PREFIX_STD_STRING, ioLinkGatewayPlugIn, ioLinkGatewayType);
                paramIOLinkGateway.SetAttributeOnlineAccess(AccessRight.NoAccess);
                paramIOLinkGateway.SetAttributeOfflineAccess(AccessRight.NoAccess);
                paramIOLinkGateway.SetAttributeDownload(false);
                paramIOLinkGateway.SetDescription(ioLinkGatewayPlugIn);

                // add modular device
                IBuilderStringRef modularDevice = builder.AddStringRef(ETCConstants.LANG_E, "ModularDevice", "Modular Device");
                // Reuses the variable for a new bool type; the plugin parameter keeps the string
                // type created earlier.
                ioLinkGatewayType = builder.CreateValueType(PREFIX_STD_BOOL);
                ioLinkGatewayType.SetDefaultValue("TRUE");
                IBuilderParameter paramModularDevice = connector.AddParameter((int)ETCConstants.ETC_MODULARDEVICE, PREFIX_STD_BOOL, modularDevice, ioLinkGatewayType);
                // Unlike the plugin parameter, the modular-device flag is downloaded.
                paramModularDevice.SetAttributeDownload(true);
                paramModularDevice.SetAttributeOnlineAccess(AccessRight.NoAccess);
                paramModularDevice.SetAttributeOfflineAccess(AccessRight.NoAccess);
                paramModularDevice.SetDescription(modularDevice);


                // Same ID set as above; each case adds a required library and one function block
                // instance named from the device name plus "_Gateway" to the gateway connector's
                // driver info, differing only in library and block names. Unlisted IDs get no
                // driver.
                switch (dev.sID)
                {
                    case "622":
                    {
                        IBuilderFB fbInstanceIoLink = ((IBuilderExtendedDriverInfo3)ioLinkConnector.SetExtendedDriverInfo(false)).AddRequiredLib("IoDrvAL1030", "ELREVIA", "*", "IoDrvAL1030", "IoDrvAL1030")
                            .AddFBInstance("IoDrvAL1030", "$(DeviceName)_Gateway");

                        fbInstanceIoLink.SetInitialize("Initialize");
                        // The block's BeforeReadInputs method is registered to run in the bus
                        // cycle task before inputs are read.
                        fbInstanceIoLink.AddCyclicCall("BeforeReadInputs", CallSpec.BeforeReadInputs, TaskSpec.BusCycleTask);
                        break;
                    }
                    case "54B":
                    case "2":
                    {
                        IBuilderFB fbInstanceIoLink = ((IBuilderExtendedDriverInfo3)ioLinkConnector.SetExtendedDriverInfo(false)).AddRequiredLib("IoDrvEL6224", "ELREVIA", "*", "IoDrvEL6224", "IoDrvEL6224")
                            .AddFBInstance("IoDrvEL6224", "$(DeviceName)_Gateway");

                        fbInstanceIoLink.SetInitialize("Initialize");
                        fbInstanceIoLink.AddCyclicCall("BeforeReadInputs", CallSpec.BeforeReadInputs, TaskSpec.BusCycleTask);
                        break;
                    }
                    case "1000056":
                    {
                        IBuilderFB fbInstanceIoLink = ((IBuilderExtendedDriverInfo3)ioLinkConnector.SetExtendedDriverInfo(false)).AddRequiredLib("IoDrvSig300", "ELREVIA", "*", "IoDrvSig300xLib", "IoDrvSig300")
                            .AddFBInstance("IoDrvSig300", "$(DeviceName)_Gateway");

                        fbInstanceIoLink.SetInitialize("Initialize");
                        fbInstanceIoLink.AddCyclicCall("BeforeReadInputs", CallSpec.BeforeReadInputs, TaskSpec.BusCycleTask);
                        break;
                    }
                    case "4F":
                    {
                        IBuilderFB fbInstanceIoLink = ((IBuilderExtendedDriverInfo3)ioLinkConnector.SetExtendedDriverInfo(false)).AddRequiredLib("IoDrvMurrIoLink", "ELREVIA", "*", "IoDrvMurrIoLinkLib", "IoDrvMurrIoLink")
                            .AddFBInstance("IoDrvMurrIoLink", "$(DeviceName)_Gateway");

                        fbInstanceIoLink.SetInitialize("Initialize");
                        fbInstanceIoLink.AddCyclicCall("BeforeReadInputs", CallSpec.BeforeReadInputs, TaskSpec.BusCycleTask);
                        break;
                    }
                    case "24":
                    {
                        IBuilderFB fbInstanceIoLink = ((IBuilderExtendedDriverInfo3)ioLinkConnector.SetExtendedDriverInfo(false)).AddRequiredLib("IoDrvXI510004", "ELREVIA", "*", "IoDrvXI510004Lib", "IoDrvXI510004")
                            .AddFBInstance("IoDrvXI510004", "$(DeviceName)_Gateway");

                        fbInstanceIoLink.SetInitialize("Initialize");
                        fbInstanceIoLink.AddCyclicCall("BeforeReadInputs", CallSpec.BeforeReadInputs, TaskSpec.BusCycleTask);
                        break;
                    }
                }
            }
        }

        // find EtherCAT device on subdevice list
        internal ETCDevice FindSubDevice(PELTELOR.ElreVia.Ethercat.EtherCATInfoClass.DeviceTypeSubDevice subDevice)
        {
            // A null subdevice, or one without both product code and revision, yields null.
            if (subDevice == null) return null;
            if (!string.IsNullOrEmpty(subDevice.ProductCode) && !string.IsNullOrEmpty(subDevice.RevisionNo))
            {
                string productCode = GetStringValueHex(subDevice.ProductCode);
                // The revision is left-padded to eight characters before comparison, e.g. "1A"
                // becomes "0000001A"; the product code is compared unpadded.
                string productRevision = GetStringValueHex(subDevice.RevisionNo).PadLeft(8, '0');
                // Entries that are not ETCDevice are skipped, and the first device matching both
                // values is returned.
                foreach (object dev in _devdescbuilders)
                {
                    ETCDevice device = dev as ETCDevice;
                    if (device != null)
                    {
                        if (productCode == device.sProductCode && productRevision == device.sProductRevisionNo)
                        {
                            return dev as ETCDevice;
                        }
                    }
                }
            }
            return null;
        }

        // check if a subdevice has an outport in its port list
        internal bool CheckSubDeviceForOutport(EtherCATInfoClass.DeviceTypeSubDevice[] subDevices)
        {
            // A null array means no outport.
            if (subDevices != null)
            {
                foreach (EtherCATInfoClass.DeviceTypeSubDevice subDevice in subDevices)
                {
                    // Entries with a null code or revision are skipped; an empty but non-null one
                    // passes here, FindSubDevice returns null for it, and it then counts as a
                    // special device below.
                    if (subDevice.ProductCode != null && subDevice.RevisionNo != null)
                    {
                        ETCDevice subDev = FindSubDevice(subDevice);
                        if (subDev != null) // normal device inside project
                        {
                            // A subdevice known to the converter has its own ports checked for an
                            // outport label.
                            SortedList<int, PortData> liPorts = FillPortList(subDev);
                            if (FindOutPort(liPorts) != -1)
                            {
                                return true;
                            }
                        }
                        else // special device not inside project
                        {
                            // A subdevice not found among the converter's devices is treated as
                            // having an outport, and the search stops at once.
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        // find outport inside port list
        internal int FindOutPort(SortedList<int, PortData> liPorts)
        {
            // SortedList keys ascend, so Reverse walks from the highest key down and the
            // highest-numbered port with an outport label wins; labels {0:"IN", 1:"OUT", 3:"Out
            // B"} return 3.
            foreach (var kvp in liPorts.Reverse())
            {
                PortData port = kvp.Value;
                if (port.PortLabel != null)
                {
                    // The label is lower-cased and "out" must be a whole word: "Port Out" and
                    // "out-2" match, "output" and "outport" do not.
                    if (new Regex(@"\bout\b").Match(port.PortLabel.ToLowerInvariant()).Success)
                    {
                        return kvp.Key;
                    }
                }
            }
            // An empty list or no matching label gives -1.
            return -1;
        }

        // remove port 2 for star topology or else the outport from the port list
        internal void FilterPorts(ETCDevice dev, SortedList<int, PortData> liPorts)
        {
            // Each character of the physics string describes one port; DoStarTopology reads the
            // character at PortNumber - 1.
            char[] phyPort = dev.sdevicePhys.ToUpperInvariant().ToCharArray();
            if (phyPort.Any())
            {
                // A first character of Y or H with a port keyed 2 takes the port-2 path, and the
                // outport search below is skipped.
                if (phyPort[0] == 'Y' || phyPort[0] == 'H')
                {
                    if (liPorts.ContainsKey(2))
                    {
                        // With fewer than three ports and a subdevice reporting an outport, the
                        // list is left unchanged; otherwise port 2 is dropped.
                        if (liPorts.Count < 3)
                        {
                            if(CheckSubDeviceForOutport(dev.descriptionDevice?.SubDevice))
                            {
                                return;
                            }
                        }
                        liPorts.Remove(2);
                        return;
                    }
                }
            }
            // Reached when the physics string is empty, starts with another character, or has no
            // port 2: the highest outport, if any, is removed.
            int iOutPort = FindOutPort(liPorts);
            if (iOutPort != -1)
            {
                liPorts.Remove(iOutPort);
            }
        }

        // Do Star topology 
        internal void DoStarTopology(IBuilder3 builder, IBuilderDevice2 device,
            ETCDevice dev, SortedList<int, PortData> liPorts)
        {
            // Counts created connectors from 0 and gives connector IDs 10, 11, ... and interface
            // name suffixes, independent of PortNumber.
            int iPort = 0;
            // Must run before the loop because it removes entries from liPorts.
            FilterPorts(dev, liPorts);
            char[] phyPort = dev.sdevicePhys.ToUpperInvariant().ToCharArray();
            foreach (PortData port in liPorts.Values)
            {

                IBuilderVarAdapter varAdapter = device.CreateVarAdapter();
                bool isHotConnect = false;
                // Ports numbered outside 1..length of the physics string stay non-hot-connect;
                // with "YH" port 2 reads 'H' and gets the fast interface.
                if (port.PortNumber > 0 && port.PortNumber <= phyPort.Length)
                {
                    isHotConnect = phyPort[port.PortNumber - 1] == 'H';
                }
                {
                    IBuilderConnector ethercatConnector;
                    if (!isHotConnect)
                    {
                        // Both branches use connector type 67 and differ only in the interface
                        // name.
                        ethercatConnector = (IBuilderConnector)device.AddConnector(67, EthercatDeviceDescriptionConverter.INTERFACE_COMMON_ETHC, varAdapter);
                    }
                    else
                    {
                        ethercatConnector = (IBuilderConnector)device.AddConnector(67, EthercatDeviceDescriptionConverter.INTERFACE_COMMON_ETHCFAST, varAdapter);
                    }

                    ethercatConnector.SetConnectorRole(ConnectorRole.mastership);
                    ethercatConnector.SetExplicit(true);
                    ethercatConnector.SetHostPath(1);
                    // IDs follow creation order, so a removed port leaves no gap: the third kept
                    // port gets 12.
                    ethercatConnector.SetConnectorId(iPort + 10);
                    (ethercatConnector as IBuilderConnector4)?.SetHideInStatusPage(true);

                    // set interface names
                    string strInterfaceName = ETCConstants.ETC_PARAMETER_PORTINTERFACE1 + "_" + iPort.ToString();
                    // The port label becomes the visible interface text under a per-connector key.
                    IBuilderStringRef strInterfaceNameRef = builder.AddStringRef(ETCConstants.LANG_E, strInterfaceName, port.PortLabel);
                    ethercatConnector.SetInterfaceName(strInterfaceNameRef);

                    // define parameter
                    // PortNumber
                    IBuilderValueType paramPortNumberType = builder.CreateValueType(EthercatDeviceDescriptionConverter.PREFIX_STD_WORD);
                    // The port number is stored as its decimal string as the default.
                    paramPortNumberType.SetDefaultValue(Convert.ToString(port.PortNumber));
                    IBuilderStringRef strBuilderRes_PortNumber = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PORTNUMBER, ETCConstants.ETC_NAME_PORTNUMBER);
                    IBuilderParameter paramPortNumber = ethercatConnector.AddParameter((int)ETCConstants.ETC_PORTNUMBER, EthercatDeviceDescriptionConverter.PREFIX_STD_WORD, strBuilderRes_PortNumber, paramPortNumberType);
                    paramPortNumber.SetAttributeOfflineAccess(AccessRight.NoAccess);
                    paramPortNumber.SetAttributeOnlineAccess(AccessRight.NoAccess);

                    // PortName
                    paramPortNumberType = builder.CreateValueType(EthercatDeviceDescriptionConverter.PREFIX_STD_STRING);
                    string portname = port.PortLabel;
                    // The label is wrapped in single quotes, so Port A becomes 'Port A'; a null
                    // label yields ''.
                    paramPortNumberType.SetDefaultValue('\'' + portname + '\'');
                    strBuilderRes_PortNumber = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PORTNAME, ETCConstants.ETC_NAME_PORTNAME);
                    paramPortNumber = ethercatConnector.AddParameter((int)ETCConstants.ETC_PORTNAME, EthercatDeviceDescriptionConverter.PREFIX_STD_STRING, strBuilderRes_PortNumber, paramPortNumberType);
                    paramPortNumber.SetAttributeOfflineAccess(AccessRight.NoAccess);
                    paramPortNumber.SetAttributeOnlineAccess(AccessRight.NoAccess);
                    // The name is excluded from download; the port number's download attribute is
                    // not set here.
                    paramPortNumber.SetAttributeDownload(false);
                    // Advanced only after a connector is fully built, keeping IDs and name
                    // suffixes in step.
                    iPort++;
                }
            }
        }

        #endregion
    }
}
