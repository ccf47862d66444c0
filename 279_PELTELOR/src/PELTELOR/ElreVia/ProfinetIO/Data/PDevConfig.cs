/*
 * Describes each PROFINET interface of a device together with its port submodules, and reads and
 * writes their host-side parameters. The private Create groups submodules into one PDevConfig per
 * interface by decoding subslot numbers, and the public Create then fills interface info, RT class
 * 3 properties and MRP instances from the connector's host parameter set. LoadMasterPDev instead
 * builds a single interface and its ports straight from a host parameter set. UpdateModulePorts
 * rebuilds the port lists of the PDevConfig entries a slave already holds. Every struct is located
 * by adding a fixed offset to a submodule's config ID, and SaveMRPInstances writes MRP entries at
 * the same IDs that ReadMRPInstances reads.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Import;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// Neighbour and port settings read from a port's data-check struct by ReadPortConfig or
    /// ReadPortConfig2; PortDisabled, AutoNegDisabled and the two boundary bytes are set only for
    /// struct version 3 or higher and keep their defaults otherwise.
    /// </summary>
    internal class PeerPortConfig
    {
        internal string StationName;
        internal ushort portNr;
        internal ushort peerSlot;
        internal ushort peerPortNameLen;
        /// <summary>
        /// Filled from the struct's LineDelay, which is read as a uint and cast to ushort, so only
        /// its low 16 bits remain (70000 becomes 4464).
        /// </summary>
        internal ushort CableDelay;
        internal ushort MAUType;
        internal bool PortDisabled;
        /// <summary>
        /// True when bit 0 of MAUTypeMode is set: 0x03 gives true, 0x02 gives false.
        /// </summary>
        internal bool AutoNegDisabled;
        internal byte DCP_Boundary;
        internal byte PeerToPeer_Boundary;
    }

    /// <summary>
    /// One media redundancy entry of an interface. ReadMRPInstances sets instanceNr to the entry's
    /// index in the MRP ID range, while SaveMRPInstances places entries by list position and does
    /// not look at instanceNr.
    /// </summary>
    internal class MRP_Instance
    {
        internal ushort interfaceNr;
        internal ushort instanceNr;
        internal Guid MRP_DomainUUID;
        internal MRP_Role role;
        internal ushort Port1;
        internal ushort Port2;

        /// <summary>
        /// Field-by-field equality over all six fields, with the Guid compared by value; other must
        /// not be null, since its fields are read without a check.
        /// </summary>
        internal bool Cmp(MRP_Instance other)
        {
            return (this.interfaceNr == other.interfaceNr &&
                this.instanceNr == other.instanceNr &&
                this.MRP_DomainUUID == other.MRP_DomainUUID &&
                this.role == other.role &&
                this.Port1 == other.Port1 &&
                this.Port2 == other.Port2);
        }
    }

    /// <summary>
    /// One port of an interface. LoadMasterPDev fills portSubmoduleNr, portInfo, peerPort and the
    /// peer name and number copied from it, while UpdateModulePorts sets Slot and portSubmodule for
    /// ports found inside module slots.
    /// </summary>
    internal class PortData
    {
        internal ushort Slot;
        internal ushort PortNr;
        internal Submodule internalSubmodule;
        internal int portSubmoduleNr;
        internal string PeerStationName;
        internal ushort PeerPortNr;
        internal PeerPortConfig peerPort;
        internal PortInfo portInfo;
        internal SubmoduleConfig portSubmodule;
        /// <summary>
        /// Records whether peerPort was read from the struct at offset 33 (ReadPortConfig2) rather
        /// than the one at offset 32.
        /// </summary>
        internal bool backup;
    }

    /// <summary>
    /// Port capabilities from ReadPortInfo. An instance is returned only when the struct exists
    /// with version 1 or higher, so every field is filled whenever the reference is non-null.
    /// </summary>
    internal class PortInfo
    {
        internal uint structVersion;
        internal ushort MaxPortTxDelay;
        internal ushort MaxPortRxDelay;
        internal byte LinkStateDiagnosisCapability;
        internal bool PortDeactivationSupported;
        internal bool PowerBudgetControlSupported;
        internal bool SupportsRingportConfig;
        internal bool IsDefaultRingport;
        internal bool ParameterizationDisallowed;
        internal bool CheckMAUTypeSupported;
        internal bool ShortPreamble100MBitSupported;
    }

    /// <summary>
    /// Interface capabilities from ReadInterfaceInfo, filled in tiers by structVersion: the
    /// booleans from 1, mrpInfo from 2, SupportedRTClasses and SupportedProtocols from 3. Lower
    /// versions leave the defaults, including an empty RT class list and an empty role list.
    /// </summary>
    internal class InterfaceInfo
    {
        internal uint structVersion;
        internal bool DCP_HelloSupported;
        internal bool PTP_BoundarySupported;
        internal bool DCP_BoundarySupported;
        internal bool DelayMeasurementSupported;
        internal bool ParameterizationDisallowed;
        internal byte SupportedProtocols;

        /// <summary>
        /// Stays null unless the struct at offset 52 exists and TimingProperties.Init returns true;
        /// TimingsIRT works the same way with offset 53.
        /// </summary>
        internal TimingProperties Timings { get; set; }
        internal RT_Class3TimingProperties TimingsIRT { get; set; }

        internal List<RT_Class> SupportedRTClasses = new List<RT_Class>();

        internal MediaRedundancyInfo mrpInfo = new MediaRedundancyInfo();
    }

    /// <summary>
    /// Hersteller- und GSD-Informationen zur Medienredundanz
    /// </summary>
    internal class MediaRedundancyInfo
    {
        /// <summary>
        /// Read from the outer interface struct, not from the nested MediaRedundancy struct, and
        /// only for version 2 or higher.
        /// </summary>
        internal byte MaxMRP_Instances;
        /// <summary>
        /// Built from the SupportedRole bit mask: 0x01 Client, 0x02 Manager, 0x04 Manager_Auto, so
        /// 0x05 yields Client and Manager_Auto.
        /// </summary>
        internal List<MRP_Role> supportedRoles = new List<MRP_Role>();
    }

    /// <summary>
    /// Returned by ReadRTC3Properties only when its struct exists with version 1 or higher.
    /// </summary>
    internal class RT_Class3Properties
    {
        internal uint structVersion;
        internal bool StartupModeAdvanced_supp;
        internal bool StartupModeLegacy_supp;
        internal bool ForwardingModeAbsolute_supp;
        internal bool ForwardingModeRelative_supp;
        internal ushort MaxBridgeDelay;        
    }

    /// <summary>
    /// One interface of a device: the interface submodule, its ports ordered by PortNr, and the
    /// host-side data read for it.
    /// </summary>
    internal class PDevConfig
    {
        /// <summary>
        /// Bits 8 to 11 of the interface submodule's subslot number, so 0x8100 gives 1;
        /// LoadMasterPDev leaves it at 0.
        /// </summary>
        internal ushort interfaceNr;
        internal Submodule interfaceSubmodule;
        /// <summary>
        /// Base for all interface parameter IDs, which are computed from
        /// ParamIDFactory.CreateSubmoduleConfigID of this number plus a fixed offset.
        /// </summary>
        internal int interfaceSubmoduleNr;        
        internal List<PortData> ports = new List<PortData>();
        internal InterfaceInfo interfaceInfo;
        internal RT_Class3Properties RTC3Properties;
        internal List<MRP_Instance> mrpInstances = new List<MRP_Instance>();
        /// <summary>
        /// Number of MRP entry slots, at IDs 64 to 71 above the interface's config ID.
        /// ReadMRPInstances reads at most this many, and SaveMRPInstances clears unused slots up to
        /// this bound.
        /// </summary>
        public const int MaxMRPInstances = 8;

        /// <summary>
        /// Interface- und Port-Submodule aus den Sonderslots extrahieren, das Interface- und die Port-Submodule sind nur im Slaveconfig vorhanden.
        /// Interface- und portSubmodule werden über die Kanal Parameter heruasgefunden
        /// </summary>
        private static List<PDevConfig> Create(SlaveConfig slaveDevice)
        {
            // Keyed by interface number so ports can find their interface by number and the
            // returned list comes out in ascending interface order.
            SortedDictionary<ushort, PDevConfig> pdevs = new SortedDictionary<ushort, PDevConfig>();
            //Für die Interfaces von der Slave-PDev-Liste einen Eintrag mit dem Interface-Submodul anlegen und auf das Direktmodul verweisen (SM.pdev)
            foreach (Submodule submodul in slaveDevice.internalSubmodules)
            {
                // Subslot layout: top nibble is the kind, bits 8 to 11 the interface number, low
                // byte the submodule within it. 0x8102 gives kind 0x8000, interface 1, submodule
                // 2.
                ushort wSubmoduleType = (ushort) (submodul.subslotNumber & 0xf000);
                ushort wModulNr =  (ushort) ((submodul.subslotNumber & 0x0F00) >> 8);
                ushort wSubmodulNr = (ushort) (submodul.subslotNumber & 0x00ff);
                // Only subslots of kind 0x8000 or 0x9000 take part; all other submodules are
                // skipped.
                if ((wSubmoduleType == 0x8000) || (wSubmoduleType == 0x9000))
                {
                    // Submodule 0 is the interface itself. A second interface submodule with the
                    // same number replaces the earlier dictionary entry, while the earlier
                    // submodule keeps its pdev link.
                    if ((wModulNr >= 0) && (wSubmodulNr == 0))
                    {
                        PDevConfig pdev = new PDevConfig();
                        pdev.interfaceNr = wModulNr;
                        pdev.interfaceSubmodule = submodul;
                        pdev.interfaceSubmoduleNr = submodul.submoduleNr;
                        pdevs[wModulNr] = pdev;
                        // Back-link from the interface submodule to the PDevConfig created for it.
                        submodul.pdev = pdev;
                    }
                    else if ((wModulNr >= 0) && (wSubmodulNr > 0))
                    {
                        PDevConfig pdev;
                        // A port is attached only if its interface was met earlier in
                        // internalSubmodules, so an interface submodule listed after its own ports
                        // leaves those ports out.
                        if (pdevs.TryGetValue(wModulNr, out pdev))
                        {
                            //Port-Submodule unterstützen
                            if (submodul.port != null)
                            {
                                pdev.ports.Add(submodul.port);
                            }
                        }
                    }
                }
            }

            //Port-Submodule hinzufügen, die in der Hostübergabe einen Benutzerparameter PnDevPortDataAdjust unterstützen 
            foreach (SubmoduleConfig submod in slaveDevice.submoduleDevices)
            {
                // submoduleDevices can only add ports; they join interfaces already found in
                // internalSubmodules by the first loop and never create new ones.
                Submodule submodul = submod.submodule;
                ushort wSubmoduleType = (ushort)(submodul.subslotNumber & 0xf000);
                ushort wModulNr = (ushort)((submodul.subslotNumber & 0x0F00) >> 8);
                ushort wSubmodulNr = (ushort)(submodul.subslotNumber & 0x00ff);
                if ((wSubmoduleType == 0x8000) || (wSubmoduleType == 0x9000))
                {
                    if ((wModulNr >= 0) && (wSubmodulNr > 0))
                    {
                        PDevConfig pdev;
                        if (pdevs.TryGetValue(wModulNr, out pdev))
                        {
                            //Port-Submodule unterstützen
                            if (submod.submodule.port != null)
                            {
                                pdev.ports.Add(submod.submodule.port);
                            }
                        }
                    }
                }
            }

            //Ports nach Nummer sortieren (tw. gehen Nummer 2 bei Kopie zweimal vor Nummer 1)
            foreach (KeyValuePair<ushort, PDevConfig> kv in pdevs)
            {
                // List.Sort is not stable, so ports with equal PortNr may end up in either order.
                kv.Value.ports.Sort(delegate(PortData p1, PortData p2) { return p1.PortNr.CompareTo(p2.PortNr); });
            }

            // SortedDictionary.Values enumerates in key order, so the list is ordered by interface
            // number.
            return new List<PDevConfig>(pdevs.Values);
        }

        /// <summary>
        /// Rebuilds the port list of each PDevConfig already stored in slaveDevice.pdevs, matching
        /// ports to it by interface number; no new interface entries are created, and interface
        /// info and MRP data are left untouched.
        /// </summary>
        internal static void UpdateModulePorts(SlaveConfig slaveDevice)
        {
            //Für die Interfaces von der Slave-PDev-Liste einen Eintrag mit dem Interface-Submodul anlegen und auf das Direktmodul verweisen (SM.pdev)
            List<PDevConfig> pdevs = slaveDevice.pdevs;
            foreach (PDevConfig pdev in pdevs)
            {
                // Clearing first makes repeated calls give the same result; without it each call
                // would append the same ports again.
                pdev.ports.Clear();

                foreach (Submodule submodul in slaveDevice.internalSubmodules)
                {
                    ushort wSubmoduleType = (ushort)(submodul.subslotNumber & 0xf000);
                    ushort wModulNr = (ushort)((submodul.subslotNumber & 0x0F00) >> 8);
                    ushort wSubmodulNr = (ushort)(submodul.subslotNumber & 0x00ff);
                    if ((wSubmoduleType == 0x8000) || (wSubmoduleType == 0x9000))
                    {
                        // Same subslot decoding as Create, but ports are matched directly against
                        // pdev.interfaceNr rather than looked up through a dictionary.
                        if ((wModulNr >= 0) && (wSubmodulNr > 0) && (pdev.interfaceNr == wModulNr))
                        {
                            //Port-Submodule unterstützen
                            if (submodul.port != null)
                            {
                                pdev.ports.Add(submodul.port);
                            }
                        }
                    }
                }

                foreach (SubmoduleConfig submod in slaveDevice.submoduleDevices)
                {
                    Submodule submodul = submod.submodule;
                    ushort wSubmoduleType = (ushort)(submodul.subslotNumber & 0xf000);
                    ushort wModulNr = (ushort)((submodul.subslotNumber & 0x0F00) >> 8);
                    ushort wSubmodulNr = (ushort)(submodul.subslotNumber & 0x00ff);
                    if ((wSubmoduleType == 0x8000) || (wSubmoduleType == 0x9000))
                    {
                        if ((wModulNr >= 0) && (wSubmodulNr > 0) && (pdev.interfaceNr == wModulNr))
                        {
                            //Port-Submodule unterstützen
                            if (submod.submodule.port != null)
                            {
                                pdev.ports.Add(submod.submodule.port);
                            }
                        }
                    }
                }

                //Ports nach Nummer sortieren (tw. gehen Nummer 2 bei Kopie zweimal vor Nummer 1)
                pdev.ports.Sort(delegate(PortData p1, PortData p2) { return p1.PortNr.CompareTo(p2.PortNr); });

                //Port-Submodule hinzufügen, die einen Direkteintrag eines Portsubmoduls im Modul haben.
                foreach (ModuleConfig module in slaveDevice.moduleDevices)
                {
                    // Ports from module slots are appended after the sort, so they follow the
                    // sorted ports in module and submodule enumeration order; slot 0 is skipped.
                    if (module.module.slotNumber != 0)
                    {
                        foreach (Submodule submodul in module.internalSubmodules)
                        {
                            ushort wSubmoduleType = (ushort)(submodul.subslotNumber & 0xf000);
                            ushort wModulNr = (ushort)((submodul.subslotNumber & 0x0F00) >> 8);
                            ushort wSubmodulNr = (ushort)(submodul.subslotNumber & 0x00ff);
                            if ((wSubmoduleType == 0x8000) || (wSubmoduleType == 0x9000))
                            {
                                if ((wModulNr >= 0) && (wSubmodulNr > 0) && (pdev.interfaceNr == wModulNr))
                                {
                                    if (submodul.port != null) //PortSubmodul?
                                    {
                                        // Each call overwrites Slot and replaces portSubmodule
                                        // with a new SubmoduleConfig that wraps this submodule and
                                        // carries the module's guid.
                                        submodul.port.Slot = module.module.slotNumber;
                                        SubmoduleConfig sc = new SubmoduleConfig();
                                        sc.submodule = submodul;
                                        sc.deviceName = "dummy";
                                        sc.guid = module.guid;
                                        submodul.port.portSubmodule = sc;
                                        pdev.ports.Add(submodul.port);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Interface- und Port-Submodule aus den Sonderslots extrahieren, das Interface- und die Port-Submodule sind nur im Slaveconfig und im Host vorhanden.
        /// Interface- und portSubmodule werden über die Kanal Parameter heruasgefunden
        /// </summary>
        internal static List<PDevConfig> Create(SlaveConfig slaveDevice, IConnector con)
        {
            // Builds the interface and port structure first; the host reads below depend on the
            // interfaceSubmoduleNr it sets.
            List<PDevConfig> pdevs = Create(slaveDevice);
            // The cast yields null if the host parameter set does not implement IParameterSet2;
            // the result is passed to the adapter as is.
            IParameterSet2 params2 = con.HostParameterSet as IParameterSet2;

            ParameterSetAdapter adapter = new ParameterSetAdapter(params2);
            foreach (PDevConfig pdev in pdevs)
            {
                // These reads may return null, or an empty list for MRP, when the matching struct
                // is absent, and replace whatever the fields held before.
                pdev.interfaceInfo = ReadInterfaceInfo(pdev.interfaceSubmoduleNr, adapter);
                pdev.RTC3Properties = ReadRTC3Properties(pdev.interfaceSubmoduleNr, adapter);
                pdev.mrpInstances = ReadMRPInstances(pdev.interfaceSubmoduleNr, pdev.interfaceNr, adapter);
            }

            return pdevs;
        }

        /// <summary>
        /// Interface- und Port-Submodule aus dem Host extrahieren, das Interface- und die Port-Submodule sind nur im Slaveconfig und im Host vorhanden. Im Slave sind als normale Submodule angezeigt.
        /// Für den Import aus dem Host 
        /// </summary>
        internal static List<PDevConfig> LoadMasterPDev(IConnector masterCon, bool backup)
        {
            // Returns an empty list when the host has no interface info struct, and otherwise
            // exactly one PDevConfig with interfaceNr left at 0.
            List<PDevConfig> pdevs = new List<PDevConfig>();
            PDevConfig pdev = new PDevConfig();
            pdev.interfaceSubmoduleNr = 1; //1 Host ist fix
            IParameterSet2 params2 = masterCon.HostParameterSet as IParameterSet2;

            ParameterSetAdapter adapter = new ParameterSetAdapter(params2);
            // Offset 49 is the same ID ReadInterfaceInfo reads, so this existence check decides
            // whether any interface is built at all.
            int nextId = ParamIDFactory.CreateSubmoduleConfigID(pdev.interfaceSubmoduleNr) + 49;
            StructParameter sp1 = adapter.ReadStruct(nextId);
            if (sp1.Exists)
            {
                pdevs.Add(pdev);
                pdev.interfaceInfo = ReadInterfaceInfo(pdev.interfaceSubmoduleNr, adapter);
                pdev.RTC3Properties = ReadRTC3Properties(pdev.interfaceSubmoduleNr, adapter);
                pdev.mrpInstances = ReadMRPInstances(pdev.interfaceSubmoduleNr, pdev.interfaceNr, adapter);

                // Ports are probed from submodule 2 upward with port numbers starting at 1. The
                // first submodule without a valid PortInfo ends the scan, so PortInfo on
                // submodules 2 and 3 but not 4 gives ports 1 and 2.
                int portSubmoduleNr = 2;
                ushort portNr = 1;
                bool isValidPort = true;
                while (isValidPort)
                {
                    PortData port = new PortData();
                    port.portSubmoduleNr = portSubmoduleNr;
                    port.portInfo = ReadPortInfo(port.portSubmoduleNr, adapter);
                    // ReadPortInfo returns null both for a missing struct and for structVersion 0,
                    // and either case ends the loop.
                    isValidPort = port.portInfo != null;
                    if (isValidPort)
                    {
                        port.backup = backup;
                        // backup selects the struct at offset 33 instead of the one at offset 32
                        // for the peer data.
                        if (!backup)
                        {
                            port.peerPort = ReadPortConfig(port.portSubmoduleNr, adapter);
                        }
                        else
                        {
                            port.peerPort = ReadPortConfig2(port.portSubmoduleNr, adapter);
                        }
                        // Because the scan stops at the first gap, PortNr here equals
                        // portSubmoduleNr minus 1.
                        port.PortNr = portNr++;
                        // peerPort is null when the data-check struct is missing, has another type
                        // or has version 0; the peer name and number then stay unset.
                        if (port.peerPort != null)
                        {
                            port.PeerStationName = port.peerPort.StationName;
                            port.PeerPortNr = port.peerPort.portNr;
                        }
                        pdev.ports.Add(port);
                    }
                    portSubmoduleNr++;
                }
            }
            return pdevs;
        }

        #region Read

        /// <summary>
        /// Das PortInfo Struct ist ein Benutzerparameter des Ports
        /// </summary>
        internal static PortInfo ReadPortInfo(int portSubmoduleNr, ParameterSetAdapter ps)
        {
            // Offset 50 from the port submodule's config ID holds the PortInfo struct.
            int idPortInfo = ParamIDFactory.CreateSubmoduleConfigID(portSubmoduleNr) + 50;
            StructParameter portInfoStruct = ps.ReadStruct(idPortInfo);

            if (portInfoStruct.Exists)
            {
                PortInfo portInfo = new PortInfo();
                portInfo.structVersion = portInfoStruct.ReadNumber<uint>("structVersion");

                // Version 0 is handled like a missing struct and gives null, unlike
                // ReadInterfaceInfo, which still returns an object.
                if (portInfo.structVersion >= 1)
                {
                    portInfo.MaxPortTxDelay = portInfoStruct.ReadNumber<ushort>("MaxPortTxDelay");
                    portInfo.MaxPortRxDelay = portInfoStruct.ReadNumber<ushort>("MaxPortRxDelay");
                    portInfo.LinkStateDiagnosisCapability = portInfoStruct.ReadNumber<byte>("LinkStateDiagnosisCapability");
                    portInfo.PortDeactivationSupported = portInfoStruct.ReadBool("PortDeactivationSupported");
                    portInfo.PowerBudgetControlSupported = portInfoStruct.ReadBool("PowerBudgetControlSupported");
                    portInfo.SupportsRingportConfig = portInfoStruct.ReadBool("SupportsRingportConfig");
                    portInfo.IsDefaultRingport = portInfoStruct.ReadBool("IsDefaultRingport");
                    portInfo.ParameterizationDisallowed = portInfoStruct.ReadBool("ParameterizationDisallowed");
                    portInfo.CheckMAUTypeSupported = portInfoStruct.ReadBool("CheckMAUTypeSupported");
                    portInfo.ShortPreamble100MBitSupported = portInfoStruct.ReadBool("ShortPreamble100MBitSupported");

                    return portInfo;
                }
            }

            return null;
        }

        /// <summary>
        /// Das PortConfig Struct ist ein Benutzerparameter des Ports
        /// </summary>
        internal static PeerPortConfig ReadPortConfig(int portSubmoduleNr, ParameterSetAdapter ps)
        {
            // Offset 32 holds the port's data-check struct; ReadPortConfig2 reads offset 33 with
            // otherwise identical parsing.
            int idPortSocket = ParamIDFactory.CreateSubmoduleConfigID(portSubmoduleNr) + 32;
            //Benutzerparameter: TPortDataCheck_V1 DNC, Device_GSDML
            string portdatacheck_v1 = "local:" + Types.TPDPortDataCheck_V1;
            string portdatacheck_v3 = "local:" + Types.TPDPortDataCheck_V3;
            StructParameter ps2 = ps.ReadStruct(idPortSocket);
            if (ps2.Exists)
            {
                IParameter10 param = ps2.Parameter as IParameter10;
                if (param != null)
                {
                    // Only the V1 and V3 data-check types are accepted, compared by full type name
                    // including the local prefix; a parameter of any other type yields null.
                    if (param.ParamType == portdatacheck_v1 || param.ParamType == portdatacheck_v3)
                    {
                        uint structVersion = ps2.ReadNumber<uint>("structVersion");
                        if(structVersion >= 1)
                        {
                            PeerPortConfig peerPort = new PeerPortConfig();
                            peerPort.CableDelay = (ushort) ps2.ReadNumber<uint>("LineDelay");
                            peerPort.MAUType = ps2.ReadNumber<ushort>("MAUType");
                            peerPort.portNr = ps2.ReadNumber<ushort>("PeerPortNr");
                            peerPort.peerSlot = ps2.ReadNumber<ushort>("PeerSlot");
                            peerPort.peerPortNameLen = ps2.ReadNumber<ushort>("LengthPeerPortName");
                            peerPort.StationName =  ps2.ReadString("PeerStationName");

                            // Fields added in version 3; for versions 1 and 2 they keep their
                            // defaults of false and 0.
                            if(structVersion >= 3)
                            {
                                peerPort.PortDisabled = ps2.ReadBool("PortDisabled");
                                byte MAUTypeMode = ps2.ReadNumber<byte>("MAUTypeMode");
                                peerPort.AutoNegDisabled = ((MAUTypeMode & 0x01) > 0);
                                peerPort.DCP_Boundary = ps2.ReadNumber<byte>("DCP_Boundary");
                                peerPort.PeerToPeer_Boundary = ps2.ReadNumber<byte>("PeerToPeer_Boundary");
                            }
                            return peerPort;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Das PortConfig Struct ist ein Benutzerparameter des Ports (Backup)
        /// </summary>
        internal static PeerPortConfig ReadPortConfig2(int portSubmoduleNr, ParameterSetAdapter ps)
        {
            // zusätzliche Benutzerparameter mit typ "TPortDataCheck_V1" suchen
            int idPortSocket = ParamIDFactory.CreateSubmoduleConfigID(portSubmoduleNr) + 33;
            // Parsing matches ReadPortConfig line for line, so a change to one needs the same
            // change in the other to keep both peer sources consistent.
            string portdatacheck_v1 = "local:" + Types.TPDPortDataCheck_V1;
            string portdatacheck_v3 = "local:" + Types.TPDPortDataCheck_V3;
            StructParameter ps2 = ps.ReadStruct(idPortSocket);
            if (ps2.Exists)
            {
                IParameter10 param = ps2.Parameter as IParameter10;
                if (param != null)
                {
                    if (param.ParamType == portdatacheck_v1 || param.ParamType == portdatacheck_v3)
                    {
                        uint structVersion = ps2.ReadNumber<uint>("structVersion");
                        if (structVersion >= 1)
                        {
                            PeerPortConfig peerPort = new PeerPortConfig();
                            peerPort.CableDelay = (ushort)ps2.ReadNumber<uint>("LineDelay");
                            peerPort.MAUType = ps2.ReadNumber<ushort>("MAUType");
                            peerPort.portNr = ps2.ReadNumber<ushort>("PeerPortNr");
                            peerPort.peerSlot = ps2.ReadNumber<ushort>("PeerSlot");
                            peerPort.peerPortNameLen = ps2.ReadNumber<ushort>("LengthPeerPortName");
                            peerPort.StationName = ps2.ReadString("PeerStationName");

                            if (structVersion >= 3)
                            {
                                peerPort.PortDisabled = ps2.ReadBool("PortDisabled");
                                byte MAUTypeMode = ps2.ReadNumber<byte>("MAUTypeMode");
                                peerPort.AutoNegDisabled = ((MAUTypeMode & 0x01) > 0);
                                peerPort.DCP_Boundary = ps2.ReadNumber<byte>("DCP_Boundary");
                                peerPort.PeerToPeer_Boundary = ps2.ReadNumber<byte>("PeerToPeer_Boundary");
                            }
                            return peerPort;
                        }
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Das InterfaceInfo Struct ist ein Benutzerparameter des Interfaces
        /// </summary>
        private static InterfaceInfo ReadInterfaceInfo(int interfaceSubmoduleNr, ParameterSetAdapter ps)
        {
            // Offset 49 from the interface submodule's config ID; LoadMasterPDev probes the same
            // ID to decide whether an interface exists.
            int idInterfaceInfo = ParamIDFactory.CreateSubmoduleConfigID(interfaceSubmoduleNr) + 49;
            //Struct TPDInterfaceDataCheck_V2
            StructParameter interfaceInfoStruct = ps.ReadStruct(idInterfaceInfo);
            if (interfaceInfoStruct.Exists)
            {
                InterfaceInfo interfaceInfo = new InterfaceInfo();
                interfaceInfo.structVersion = interfaceInfoStruct.ReadNumber<uint>("structVersion");
                // Each higher version adds fields on top of those of the lower versions.
                if (interfaceInfo.structVersion >= 1)
                {
                    interfaceInfo.DCP_HelloSupported = interfaceInfoStruct.ReadBool("DCP_HelloSupported");
                    interfaceInfo.PTP_BoundarySupported = interfaceInfoStruct.ReadBool("PTP_BoundarySupported");
                    interfaceInfo.DCP_BoundarySupported = interfaceInfoStruct.ReadBool("DCP_BoundarySupported");
                    interfaceInfo.DelayMeasurementSupported = interfaceInfoStruct.ReadBool("DelayMeasurementSupported");
                    interfaceInfo.ParameterizationDisallowed = interfaceInfoStruct.ReadBool("ParameterizationDisallowed");

                    if (interfaceInfo.structVersion >= 2)
                    {
                        // From version 2 the struct carries a nested MediaRedundancy struct with
                        // the supported roles; MaxMRP_Instances comes from the outer struct.
                        StructParameter mediaRedun = interfaceInfoStruct.ReadStruct("MediaRedundancy");

                        byte suppRoles = mediaRedun.ReadNumber<byte>("SupportedRole");

                        List<MRP_Role> supportedRoles = new List<MRP_Role>();
                        // Bits outside 0x07 are ignored when building the role list.
                        if ((suppRoles & 0x01) > 0)                        
                        {
                            supportedRoles.Add(MRP_Role.Client);
                        }
                        if ((suppRoles & 0x02) > 0)
                        {
                            supportedRoles.Add(MRP_Role.Manager);
                        }
                        if ((suppRoles & 0x04) > 0)
                        {
                            supportedRoles.Add(MRP_Role.Manager_Auto);
                        }
                        interfaceInfo.mrpInfo.supportedRoles = supportedRoles;
                        interfaceInfo.mrpInfo.MaxMRP_Instances = interfaceInfoStruct.ReadNumber<byte>("MaxMRP_Instances");

                    }

                }

                // Checked outside the version 1 block, which gives the same result because version
                // 3 implies version 1.
                if (interfaceInfo.structVersion >= 3)
                {
                    List<RT_Class> supportedRTClasses = new List<RT_Class>();
                    // Bit mask: 0x01 class 1, 0x02 class 2, 0x04 class 3, 0x08 UDP, 0x10 class 2
                    // with fragmentation; 0x05 yields classes 1 and 3, and higher bits are
                    // ignored.
                    byte supportedRTClassesByte = interfaceInfoStruct.ReadNumber<byte>("SupportedRT_Classes");
                    if ((supportedRTClassesByte & 0x01) > 0)
                    {
                        supportedRTClasses.Add(RT_Class.RT_Class_1);
                    }
                    if ((supportedRTClassesByte & 0x02) > 0)
                    {
                        supportedRTClasses.Add(RT_Class.RT_Class_2);
                    }
                    if ((supportedRTClassesByte & 0x04) > 0)
                    {
                        supportedRTClasses.Add(RT_Class.RT_Class_3);
                    }
                    if ((supportedRTClassesByte & 0x08) > 0)
                    {
                        supportedRTClasses.Add(RT_Class.RT_Class_UDP);
                    }
                    if ((supportedRTClassesByte & 0x10) > 0)
                    {
                        supportedRTClasses.Add(RT_Class.RT_Class_2_Fragmentation);
                    }
                    interfaceInfo.SupportedRTClasses = supportedRTClasses;
                    interfaceInfo.SupportedProtocols = interfaceInfoStruct.ReadNumber<byte>("SupportedProtocols");

                }

                // The timing structs are read regardless of the info struct's version, as long as
                // that struct exists.
                int idInterfaceInfoTimings = ParamIDFactory.CreateSubmoduleConfigID(interfaceSubmoduleNr) + 52;
                StructParameter interfaceInfoTimingsStruct = ps.ReadStruct(idInterfaceInfoTimings);
                if (interfaceInfoTimingsStruct.Exists)
                {
                    TimingProperties timings = new TimingProperties();
                    // A timing struct that exists but fails Init leaves the property null.
                    if (timings.Init(interfaceInfoTimingsStruct))
                    {
                        interfaceInfo.Timings = timings;
                    }
                }

                int idInterfaceInfoIRTTimings = ParamIDFactory.CreateSubmoduleConfigID(interfaceSubmoduleNr) + 53;
                StructParameter interfaceInfoIRTTimingsStruct = ps.ReadStruct(idInterfaceInfoIRTTimings);
                if (interfaceInfoIRTTimingsStruct.Exists)
                {
                    RT_Class3TimingProperties timings = new RT_Class3TimingProperties();
                    if (timings.Init(interfaceInfoIRTTimingsStruct))
                    {
                        interfaceInfo.TimingsIRT = timings;
                    }
                }

                return interfaceInfo;
            }

            // Null only when the info struct is missing; version 0 still gives an object filled
            // with defaults.
            return null;
        }

        /// <summary>
        /// Das RT_Class3Properties Struct ist ein Benutzerparameter des Interfaces
        /// </summary>
        private static RT_Class3Properties ReadRTC3Properties(int interfaceSubmoduleNr, ParameterSetAdapter ps)
        {
            // Offset 51 holds the RT class 3 struct; a missing struct or version 0 gives null.
            int idInterfaceInfo = ParamIDFactory.CreateSubmoduleConfigID(interfaceSubmoduleNr) + 51;
            StructParameter RT_ClassInfoStruct = ps.ReadStruct(idInterfaceInfo);
            if (RT_ClassInfoStruct.Exists)
            {
                RT_Class3Properties rtci = new RT_Class3Properties();
                rtci.structVersion = RT_ClassInfoStruct.ReadNumber<uint>("structVersion");
                if (rtci.structVersion >= 1)
                {
                    rtci.MaxBridgeDelay = RT_ClassInfoStruct.ReadNumber<ushort>("MaxBridgeDelay");
                    rtci.StartupModeAdvanced_supp = RT_ClassInfoStruct.ReadBool("StartupModeAdvanced_supp");
                    rtci.StartupModeLegacy_supp = RT_ClassInfoStruct.ReadBool("StartupModeLegacy_supp");
                    rtci.ForwardingModeAbsolute_supp = RT_ClassInfoStruct.ReadBool("ForwardingModeAbsolute_supp");
                    rtci.ForwardingModeRelative_supp = RT_ClassInfoStruct.ReadBool("StartupModeRelative_supp");

                    return rtci;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns an empty list, not null, when no entry exists.
        /// </summary>
        private static List<MRP_Instance> ReadMRPInstances(int interfaceSubmoduleNr, ushort interfaceNr, ParameterSetAdapter ps)
        {
            List<MRP_Instance> mrps = new List<MRP_Instance>();
            // Entries sit at consecutive IDs 64 to 71 above the config ID; the first missing one
            // ends the scan, so entries after a gap are never read.
            for (byte mrpInstanceI = 0; mrpInstanceI < MaxMRPInstances; mrpInstanceI++)
            {
                int idMRPData = ParamIDFactory.CreateSubmoduleConfigID(interfaceSubmoduleNr) + 64 + mrpInstanceI;
                //Struct MediaRedundancyData
                StructParameter MRPDataStruct = ps.ReadStruct(idMRPData);
                if (!MRPDataStruct.Exists)
                {
                    break;
                }

                MRP_Instance mrpI = new MRP_Instance();
                // instanceNr is the entry's position within that ID range.
                mrpI.instanceNr = mrpInstanceI;
                mrpI.interfaceNr = interfaceNr;
                byte[] mrpDomainUUID = MRPDataStruct.ReadArray<byte>("MRP_DomainUUID", 16);
                // The 16 bytes go through the Guid(byte[]) constructor, whose byte order matches
                // Guid.ToByteArray, which SaveMRPInstances uses when writing.
                mrpI.MRP_DomainUUID = new Guid(mrpDomainUUID);
                byte mrpRole = MRPDataStruct.ReadNumber<byte>("MRP_Role");
                // Values 0 to 3 map to roles; any other value leaves role at the default value of
                // MRP_Role.
                switch (mrpRole)
                {
                    case 0:
                        mrpI.role = MRP_Role.Off;
                        break;
                    case 1:
                        mrpI.role = MRP_Role.Client;
                        break;
                    case 2:
                        mrpI.role = MRP_Role.Manager;
                        break;
                    case 3:
                        mrpI.role = MRP_Role.Manager_Auto;
                        break;
                }
                // Port numbers are stored as single bytes and widened to ushort.
                mrpI.Port1 = MRPDataStruct.ReadNumber<byte>("Port1");
                mrpI.Port2 = MRPDataStruct.ReadNumber<byte>("Port2");

                mrps.Add(mrpI);
            }

            return mrps;
        }
        
        #endregion

        #region Write
        /// <summary>
        /// Das MRP_Data Struct ist ein Benutzerparameter des Interfaces
        /// </summary>
        internal static void SaveMRPInstances(IConnector con, int interfaceSubmoduleNr, List<MRP_Instance> mrpInstances)
        {
            // Writes each instance at the ID of its list position, replacing parameters of the
            // wrong type, then removes leftover entries above the new count. This way the reader's
            // stop-at-first-gap scan sees exactly these instances.
            IParameterSet2 ps2 = con.HostParameterSet as IParameterSet2;
            int idOfChildrenContainer = ParamIDFactory.CreateSubmoduleConfigID(interfaceSubmoduleNr);
            IParameter childrenParent = ps2.GetParameter(idOfChildrenContainer); //übergeordnete Children-Section
            // mrpDataI is the list position, not mrpI.instanceNr, so entries are packed from
            // offset 64 without gaps.
            byte mrpDataI = 0;
            foreach (MRP_Instance mrpI in mrpInstances)
            {
                
                int idMRPData = ParamIDFactory.CreateSubmoduleConfigID(interfaceSubmoduleNr) + 64 + mrpDataI;
                IParameter10 childMRP = ps2.GetParameter(idMRPData) as IParameter10;
                string mrpDataType = "local:" + Types.MRP_Data;
                // An existing parameter of another type is removed so that it can be recreated
                // below with the MRP_Data type.
                if (childMRP != null && childMRP.ParamType != mrpDataType)
                {
                    //Param-Typ nicht passend ersetzen
                    con.HostParameterSet.RemoveParameter(idMRPData);
                    childMRP = null;
                }

                if (childMRP == null)
                {
                    //neu erstellen
                    CreateMRPDataType(con.GetDeviceObject() as IDeviceObject14);
                    // If the container parameter has a section, the new parameter goes into it
                    // with a string-table name and description; otherwise it is added with a plain
                    // name and no section.
                    IParameterSection childrenSection = (childrenParent != null ? childrenParent.Section : null);
                    if (childrenSection != null)
                    {
                        //Parameter Submodul-Innereien: Variablen-Typ und anpassbare Zugriffsrechte setzen

                        IDeviceObject14 devObj = con.GetDeviceObject() as IDeviceObject14;
                        IStringRef MRPDataStringStructRef = devObj.StringTable3.CreateStringRef("local", "MRP_Data_Name", "MRP_Data");
                        IStringRef MRPDataStructDescStringRef = devObj.StringTable3.CreateStringRef("local", "MRP_Data_Desc", "");

                        ps2.AddParameter(idMRPData, MRPDataStringStructRef, MRPDataStructDescStringRef,
                            AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, mrpDataType, childrenSection);
                    }
                    else
                    {
                        ps2.AddParameter(idMRPData, "MRP_Data", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, mrpDataType);
                    }
                }
                // The struct is read through a new adapter after any removal or creation, so the
                // writes target the parameter as it now stands.
                ParameterSetAdapter psa = new ParameterSetAdapter(ps2);
                StructParameter MRPDataParam = psa.ReadStruct(idMRPData);
                if (MRPDataParam.Exists)
                {
                    uint ver = MRPDataParam.ReadNumber<uint>("structVersion");
                    // Writes happen only when the struct reports version 1 or higher;
                    // CreateMRPDataType gives structVersion a default of "1".
                    if (ver >= 1)
                    {
                        // structVersion is written back as 1 whatever version was read.
                        MRPDataParam.Write("structVersion", 1);
                        // The UUID bytes from Guid.ToByteArray are formatted by
                        // FormatUtil.CreateIECArrayHex for the 16-byte array component.
                        MRPDataParam.Write("MRP_DomainUUID", FormatUtil.CreateIECArrayHex(mrpI.MRP_DomainUUID.ToByteArray()));
                        MRPDataParam.Write("MRP_Role", (byte)mrpI.role);
                        MRPDataParam.Write("Port1", mrpI.Port1);
                        MRPDataParam.Write("Port2", mrpI.Port2);
                    }
                }

                mrpDataI++;
            }
            //bisher verwendete alle Einträge löschen
            for (byte mrpDataEntry = mrpDataI; mrpDataEntry < MaxMRPInstances; mrpDataEntry++)
            {
                // Example: with 3 entries stored before and 1 now, index 0 is written, indexes 1
                // and 2 are removed, and the loop stops at 3, the first ID not present.
                int idMRPData = ParamIDFactory.CreateSubmoduleConfigID(interfaceSubmoduleNr) + 64 + mrpDataEntry;
                if (!con.HostParameterSet.Contains(idMRPData))
                {
                    break;
                }
                con.HostParameterSet.RemoveParameter(idMRPData);
            }            
        }

        /// <summary>
        /// Registers the MRP_Data structure type once per device, with five components whose names
        /// are the ones ReadMRPInstances and SaveMRPInstances access. Does nothing for a null
        /// device, a null type list or a type that is already present.
        /// </summary>
        private static void CreateMRPDataType(IDeviceObject14 device)
        {
            //Protokolltyp für Submodul-Innereien generieren
            if (device != null && device.TypeDefinitions != null)
            {
                ITypeList typeList = device.TypeDefinitions;
                ITypeStructureUnion iMRPDataStruct = null;
                if (!typeList.Types.ContainsKey(Types.MRP_Data))
                {
                    iMRPDataStruct = typeList.AddStructureType("local", Types.MRP_Data);
                    iMRPDataStruct.AddComponent("structVersion", "std:UDINT", device.StringTable3.CreateStringRef("local", "structVersion", "structVersion"), "1");
                    iMRPDataStruct.AddComponent("MRP_DomainUUID", "std:ARRAY[0..15] OF BYTE", device.StringTable3.CreateStringRef("local", "MRP_DomainUUID", "MRP_DomainUUID"), "0");
                    iMRPDataStruct.AddComponent("MRP_Role", "std:BYTE", device.StringTable3.CreateStringRef("local", "MRP_Role", "MRP_Role"), "0");
                    iMRPDataStruct.AddComponent("Port1", "std:BYTE", device.StringTable3.CreateStringRef("local", "Port1", "Port1"), "0");
                    iMRPDataStruct.AddComponent("Port2", "std:BYTE", device.StringTable3.CreateStringRef("local", "Port2", "Port2"), "0");
                }
            }
        }

        #endregion
    }
}
