/*
 * Edits the MRP ring-redundancy configuration of a PROFINET controller: it turns the stored domain
 * records and the detected ring topology into a view model, and writes user changes back. Reload
 * reads the controller's host parameter set through LoadDomains, builds a TopologyBuilder from the
 * current PNIOConfig, and passes both to MRPConfigViewModel. That view model pairs stored domains
 * with detected rings and station interfaces. Save works in the other direction: it writes
 * enabled, named domains back into the host parameters, rebuilds each station's MRP instances and
 * stores only the interfaces whose instances changed. MRPConfigViewModel.Validate checks the
 * result against ring-port, naming, manager-role, IRT, instance-count and fast-startup rules.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.UI;
using PELTELOR.ElreVia.ProfinetIO.Util;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// Holds the view model for one MRPConfigControl and links it to the shared configuration. It
    /// reloads when the project configuration is reloaded in the background, and it saves domains
    /// and instances on request from the control.
    /// </summary>
    class MRPConfigController
    {
        /// <summary>
        /// Owning control; it provides the connector editor, the connectors and the view refreshes
        /// used throughout.
        /// </summary>
        private readonly MRPConfigControl control;

        /// <summary>
        /// Replaced as a whole by Reload. Until Reload succeeds it stays null, and Save,
        /// DeleteDomain and the Update methods dereference it.
        /// </summary>
        internal MRPConfigViewModel viewModel;

        /// <summary>
        /// The PNIOConfig refresh counter that was seen at the last Reload; ProjectChanged compares
        /// it to skip reloads when nothing changed.
        /// </summary>
        private uint refreshCount;

        /// <summary>
        /// Set once by DetachEvents so that a second call does not try to unsubscribe again.
        /// </summary>
        private bool _disposed;
        // Up to 16 MRP-Domains per Controller
        public const int MaxMRPDomains = 16;

        // Parameter address of the first MRP-Domain entry
        private const uint DomainParameterOffset = 1280;

        /// <summary>
        /// The PNConfigReloaded subscription made here stays in place until DetachEvents is called.
        /// </summary>
        internal MRPConfigController(MRPConfigControl control)
        {
            // The control must be assigned before the subscription, because ProjectChanged reads
            // PNConfig through it.
            this.control = control;

            APEnvironment.ConfigController.PNConfigReloaded += ProjectChanged;
        }

        /// <summary>
        /// Fetched from the connector editor on every access instead of being cached, so each
        /// caller sees the configuration that is current at that moment.
        /// </summary>
        internal PNIOConfig PNConfig
        {
            get
            {
                // Can return null; ProjectChanged and Reload check for this, but Save uses the
                // result without checking.
                return control.ConnectorEditor.GetPNConfig();
            }
        }


        /// <summary>
        /// Pushes the current view model to the control. Any exception is reported through the
        /// message service instead of being passed to the caller.
        /// </summary>
        internal void DisplayData()
        {
            try
            {
                control.DisplayData(viewModel);
            }
            catch (Exception E)
            {
                APEnvironment.MessageService.Error("Error Displaying Data: " + E.Message, "ErrorDisplayMRPData");
            }
        }
        /// <summary>
        /// Refresh Config Modules View, when Config is changed in the background (eg. connected to different device)
        /// </summary>
        private void ProjectChanged(object sender, EventArgs e)
        {
            // Read once into a local so that the null check and the counter comparison use the
            // same instance.
            PNIOConfig config = PNConfig;
            if (config == null)
            {
                return;
            }
            // A counter equal to the one stored by Reload means this editor already shows that
            // configuration state, so no rebuild is done.
            if (config.refreshCount != refreshCount)
            {
                Reload();
            }
        }
        /// <summary>
        /// Should be called in order to unsubscribe all managed events
        /// </summary>
        public void DetachEvents()
        {
            // Guards against unsubscribing twice; the handler was added exactly once, in the
            // constructor.
            if (!_disposed)
            {
                _disposed = true;

                // Unsubscribe events

                APEnvironment.ConfigController.PNConfigReloaded -= ProjectChanged;
            }
        }

        /// <summary>
        /// Writes the whole view model back. Domain records are finished first, because
        /// GetInstanceEntries reads domainConfig.uuid from each instance's domain. Then the host
        /// domain parameters are replaced, and then each station's instances are compared and
        /// stored. Updates to other stations are grouped into one undo step named "PN MRP Update".
        /// </summary>
        internal void Save()
        {
            PNIOConfig cfg = PNConfig;

            // Save Domain configs
            List<MRP_DomainConfig> existingMRP_Domains = new List<MRP_DomainConfig>();

            // Every domain item gets a domainConfig here, including disabled or unnamed ones, so
            // that later instance building always finds a uuid.
            foreach (MRPDomainItem domainItem in viewModel.DomainItems)
            {
                if (domainItem.domainConfig == null)
                {
                    // A domain that so far came only from a detected ring has no stored record, so
                    // a version-1 record is created for it.
                    MRP_DomainConfig domainConfig = new MRP_DomainConfig();
                    domainConfig.structVersion = 1;
                    domainConfig.name = domainItem.name;
                    domainConfig.enabled = domainItem.enabled;
                    using (MD5 md5 = MD5.Create())
                    {
                        // The uuid is the MD5 hash of the lower-cased name, which fills the 16
                        // Guid bytes. Names that differ only in case therefore get the same uuid.
                        byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(domainConfig.name.ToLower()));
                        domainConfig.uuid = new Guid(hash);
                    }
                    domainItem.domainConfig = domainConfig;
                }
                else
                {
                    // Existing records get the edited name and state, and the uuid is computed
                    // again from that name, so renaming a domain changes its uuid on this save.
                    domainItem.domainConfig.name = domainItem.name;
                    domainItem.domainConfig.enabled = domainItem.enabled;
                    using (MD5 md5 = MD5.Create())
                    {
                        byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(domainItem.domainConfig.name.ToLower()));
                        domainItem.domainConfig.uuid = new Guid(hash);
                    }
                }

                // Only enabled domains with a name are persisted. Disabled or unnamed domains
                // still received a domainConfig above but are left out of the host parameters.
                if (domainItem.enabled && !String.IsNullOrEmpty(domainItem.name))
                {
                    existingMRP_Domains.Add(domainItem.domainConfig);
                }
            }

            // Static host-configs
            IConnector con = control.GetConnector(true);
            // SaveDomains writes the list in order starting at the first domain address and
            // removes every slot after the last one written.
            SaveDomains(con, existingMRP_Domains);

            ConfigManager configManager = APEnvironment.ConfigController.ConfigManager;
            int projectHandle = control._editor.projectHandle;
            IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(projectHandle);
            // Tracks whether BeginCompoundAction was called, so the finally block ends the
            // compound action only if one was opened.
            bool compoundUdo = false;

            try
            {

                // Instances from all domains are collected into one list because
                // GetInstanceEntries filters them by station, not by domain.
                List<MRPInstanceItem> allInstanceItems = new List<MRPInstanceItem>();
                foreach (MRPDomainItem item in viewModel.DomainItems)
                {
                    foreach (MRPInstanceItem item2 in item.instanceItems)
                    {
                        allInstanceItems.Add(item2);
                    }
                }

                foreach (StationNode stationNode in viewModel.StationNodes)
                {
                    // The desired instance list for this station across all of its interfaces; it
                    // is split per interface below.
                    List<MRP_Instance> newInstances = this.GetInstanceEntries(stationNode, allInstanceItems);
                    PNDevice stationConfig_modified = stationNode.slaveConfig;

                    bool hasChanged = false;
                    // The station counts as changed if any interface's stored list differs from
                    // the desired one. CmpInstances compares in order, so a reordered list also
                    // counts as a change.
                    foreach (PDevConfig pdev in stationConfig_modified.pdevs)
                    {
                        List<MRP_Instance> entriesForThisInterface = newInstances.FindAll((MRP_Instance m) =>
                        {
                            return m.interfaceNr == pdev.interfaceNr;
                        });

                        if (CmpInstances(entriesForThisInterface, pdev.mrpInstances) == false)
                        {
                            hasChanged = true;
                        }
                    }


                    if (hasChanged)
                    {
                        // A station whose guid differs from the edited controller's configuration
                        // is updated through the ConfigManager inside the shared undo action.
                        if (stationNode.slaveConfig.guid != cfg.guid)
                        {
                            // The compound action is opened lazily, at the first changed foreign
                            // station, so a save without foreign changes opens no undo group.
                            if (!compoundUdo)
                            {
                                compoundUdo = true;
                                undoManager.BeginCompoundAction("PN MRP Update");

                            }
                            // The full instance list is passed for all interfaces at once.
                            configManager.UpdateMRPInstances(stationConfig_modified, newInstances);
                        }
                        else
                        {

                            // My station
                            foreach (PDevConfig pdev in stationConfig_modified.pdevs)
                            {
                                // The edited controller's own station instead writes each
                                // interface's list directly through the connector. This happens
                                // for every interface, including ones that did not change.
                                List<MRP_Instance> entriesForThisInterface = newInstances.FindAll((MRP_Instance m) =>
                                {
                                    return m.interfaceNr == pdev.interfaceNr;
                                });

                                PDevConfig.SaveMRPInstances(con, pdev.interfaceSubmoduleNr, entriesForThisInterface);



                            }

                        }

                    }
                }
            }
            catch (Exception E)
            {
                // An exception stops the remaining stations from being processed. The domain
                // parameters written before the try block stay written.
                APEnvironment.MessageService.Error("Error Saving MRP Data: " + E.Message, "ErrorSaveMRPData");
            }
            finally
            {
                if (compoundUdo)
                {
                    compoundUdo = false;
                    undoManager.EndCompoundAction();
                }
            }


        }

        /// <summary>
        /// Builds the MRP_Instance list for one station from the instance items whose device is
        /// that station's configuration object, compared by reference. Items whose role is Off, and
        /// items whose domain is no longer in DomainItems, are skipped. Each remaining item either
        /// gets a fresh instance built from its ring link, or keeps its stored instance.
        /// </summary>
        private List<MRP_Instance> GetInstanceEntries(StationNode stationNode, List<MRPInstanceItem> entries)
        {
            PNDevice stationConfig = stationNode.slaveConfig;

            List<MRP_Instance> newInstances = new List<MRP_Instance>();

            List<MRPInstanceItem> items = entries.FindAll((MRPInstanceItem e) =>
            {
                return e.device == stationNode.slaveConfig;
            });
            foreach (MRPInstanceItem item in items)
            {
                bool rolevalid = item.role != MRP_Role.Off;
                // An item whose domain was removed through DeleteDomain still points to that
                // domain object, so this lookup by reference is what drops its instances.
                bool deleted = viewModel.DomainItems.Find((MRPDomainItem d) =>
                {
                    return d == item.domainItem;
                }) == null;
                if (!deleted && rolevalid)
                {
                    // A ring link takes precedence. Interface, instance number and both ring ports
                    // come from the detected topology, and the uuid comes from the domain record
                    // that Save filled in just before.
                    if (item.link != null)
                    {
                        MRP_Instance instance = new MRP_Instance();
                        instance.interfaceNr = item.link.interfaceNr;
                        instance.instanceNr = item.link.instanceNr;
                        instance.MRP_DomainUUID = item.domainItem.domainConfig.uuid;
                        instance.Port1 = item.link.port1.portData.PortNr;
                        instance.Port2 = item.link.port2.portData.PortNr;
                        instance.role = item.role;
                        newInstances.Add(instance);
                    }
                    else if (item.instanceConfig != null)
                    {
                        newInstances.Add(item.instanceConfig);
                    }
                }




            }

            return newInstances;
        }

        /// <summary>
        /// Does nothing without a selection. Otherwise it removes the domain, redisplays, and saves
        /// at once. Because the domain is no longer listed, its host parameter slot and its
        /// instances disappear in that save.
        /// </summary>
        internal void DeleteDomain()
        {
            if (viewModel.SelectedDomainItem != null)
            {
                viewModel.DomainItems.Remove(viewModel.SelectedDomainItem);
                DisplayData();
                Save();
            }
        }

        /// <summary>
        /// Returns true only if both lists have the same length and MRP_Instance.Cmp matches each
        /// pair at the same position. For example, [A, B] against [B, A] gives false even when A
        /// and B match.
        /// </summary>
        private bool CmpInstances(List<MRP_Instance> newInstances, List<MRP_Instance> mrpInstances)
        {
            if (newInstances.Count != mrpInstances.Count)
            {
                return false;
            }

            for (int i = 0; i < newInstances.Count; i++)
            {
                if (!newInstances[i].Cmp(mrpInstances[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads all MaxMRPDomains slots from the domain parameter offset upward. Missing slots are
        /// skipped instead of ending the scan, so the slots need not be contiguous. Records with
        /// structVersion 0 are ignored.
        /// </summary>
        internal static List<MRP_DomainConfig> LoadDomains(IConnector con)
        {
            List<MRP_DomainConfig> domains = new List<MRP_DomainConfig>();

            for (int i = 0; i < MaxMRPDomains; i++)
            {
                uint addr = (uint)(DomainParameterOffset + i);
                // A new adapter is created for each slot over the connector's host parameter set.
                ParameterSetAdapter parAdapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
                StructParameter structPar = (StructParameter)parAdapter.ReadStruct(addr);

                if (structPar.Exists)
                {
                    MRP_DomainConfig domainConfig = new MRP_DomainConfig();
                    domainConfig.structVersion = Convert.ToUInt32(structPar.ReadNumber<UInt32>("structVersion"));

                    if (domainConfig.structVersion >= 1)
                    {
                        // The uuid is read as a 16-byte array, which matches the Guid byte
                        // constructor and the ToByteArray form that SaveDomains writes.
                        byte[] uuid = (byte[])structPar.ReadArray<byte>("MRP_DomainUUID", 16);
                        domainConfig.uuid = new Guid(uuid);

                        domainConfig.enabled = (bool)structPar.ReadBool("Enabled");
                        domainConfig.name = (string)structPar.ReadString("MRP_DomainName");

                        domains.Add(domainConfig);
                    }
                }

            }
            return domains;
        }

        /// <summary>
        /// Writes the given domains into consecutive slots starting at the domain parameter offset.
        /// A slot that does not exist yet is created first. For example, with 3 domains, addresses
        /// 1280 to 1282 are written and 1283 to 1295 are removed. The input list is returned
        /// unchanged.
        /// </summary>
        private List<MRP_DomainConfig> SaveDomains(IConnector con, List<MRP_DomainConfig> domains)
        {
            uint index = 0;
            foreach (MRP_DomainConfig domainConfig in domains)
            {
                uint addr = DomainParameterOffset + index;


                ParameterSetAdapter parAdapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
                StructParameter structPar = (StructParameter)parAdapter.ReadStruct(addr);

                // The parameter is created with the struct type MRP_DomainT so that the fields
                // written below exist.
                if (!structPar.Exists)
                {
                    con.HostParameterSet.AddParameter(addr, "MRP-Domain", AccessRight.Read, AccessRight.Read, ChannelType.None, "local:MRP_DomainT");
                }

                // Read again because the struct obtained before AddParameter does not exist. The
                // fields are written only if creation worked.
                structPar = (StructParameter)parAdapter.ReadStruct(addr);
                if (structPar.Exists)
                {
                    structPar.Write("structVersion", domainConfig.structVersion);
                    // The uuid bytes are written as an IEC hex array string formatted by
                    // FormatUtil, not as raw bytes.
                    structPar.Write("MRP_DomainUUID", FormatUtil.CreateIECArrayHex(domainConfig.uuid.ToByteArray()));
                    structPar.Write("Enabled", domainConfig.enabled);
                    // The name length is stored next to the name itself.
                    structPar.Write("MRP_DomainNameLen", domainConfig.name.Length);
                    structPar.Write("MRP_DomainName", domainConfig.name);
                }
                index++;
            }


            // Delete the remaining domain entries
            for (uint delType = index; delType < MaxMRPDomains; delType++)
            {
                // Slots after the last written domain are removed whether or not they existed, so
                // domains that were deleted or left out do not survive in the parameter set.
                uint deviceAddrBase = DomainParameterOffset + delType;
                con.HostParameterSet.RemoveParameter(deviceAddrBase);
            }//for
            return domains;
        }

        /// <summary>
        /// Rebuilds the view model from the current configuration and redisplays. It stores the
        /// config's refresh counter first, so that ProjectChanged ignores the reload event for this
        /// same state.
        /// </summary>
        internal void Reload()
        {
            try
            {
                PNIOConfig cfg = PNConfig;
                if (cfg != null)
                {
                    this.refreshCount = cfg.refreshCount;
                    // The builder derives station nodes and closed rings from the configuration;
                    // the view model takes these over.
                    TopologyBuilder TopologyBuilder = new TopologyBuilder();
                    TopologyBuilder.Init(cfg);
                    IConnector con = control.GetConnector(false);
                    // Loaded without creating the connector, unlike Save, which requests it with
                    // true.
                    List<MRP_DomainConfig> domains = LoadDomains(con);
                    this.viewModel = new MRPConfigViewModel(TopologyBuilder, domains);
                }
            }
            catch (Exception E)
            {
                APEnvironment.MessageService.Error("Error Loading MRP Data: " + E.Message, "ErrorLoadMRPData");
            }
            // Runs even when loading failed or the config was null, so the control is shown the
            // previous view model, or null.
            DisplayData();
        }

        internal int PrimaryProjectHandle
        {
            get
            {
                return APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
        }

        internal void ChangeIndication()
        {
            IConnector con = control.GetConnector(true);
        }

        /// <summary>
        /// The selection is stored in the view model only; no view refresh happens here.
        /// </summary>
        internal void UpdateSelectedDomainItem(MRPDomainItem domainItem)
        {
            viewModel.SelectedDomainItem = domainItem;
        }

        /// <summary>
        /// Enabling a domain without a name gives it a unique default name. Instance items that
        /// have a ring link but no stored config get a default one. The instance view is refreshed
        /// whether or not the domain is enabled.
        /// </summary>
        internal void UpdateDomainEnabled(MRPDomainItem domainItem)
        {
            if (domainItem.enabled)
            {
                // Create a Name when not set
                if (String.IsNullOrEmpty(domainItem.name))
                {
                    // The names of all domain items, including this one, are collected so the
                    // generated name does not match any of them.
                    List<string> existingDomainNames = new List<string>();
                    foreach (MRPDomainItem item in viewModel.DomainItems)
                    {
                        existingDomainNames.Add(item.name);
                    }
                    string newDomainName = CreateDomainName(existingDomainNames);
                    domainItem.name = newDomainName;
                }

                // Init non existings entries
                foreach (MRPInstanceItem item in domainItem.instanceItems)
                {
                    if (item.instanceConfig == null && item.link != null)
                    {
                        InitInstanceConfig(item);
                    }
                }
            }
            control.RefreshInstancesView();
        }


        /// <summary>
        /// Returns "Default-MRP-Domain" or that name with a counter appended, using the first
        /// candidate no name matches without regard to case. For example, with the names
        /// "Default-MRP-Domain" and "default-mrp-domain1", the first pass matches, so the counter
        /// becomes 1. The second pass matches again, so it becomes 2, and the third pass returns
        /// "Default-MRP-Domain2".
        /// </summary>
        internal static string CreateDomainName(List<string> stationNames)
        {
            string domainName = null;
            int cnt = 0;
            const string baseName = "Default-MRP-Domain";
            domainName = baseName;

            // Each pass either returns or raises the counter by one, so at most Count plus one
            // candidates are tried. If all of them are taken, the last candidate is returned.
            while (cnt <= stationNames.Count)
            {
                bool nameUsed = false;
                foreach (string stationName in stationNames)
                {
                    if (stationName.Equals(domainName, StringComparison.OrdinalIgnoreCase))
                    {
                        cnt++;
                        domainName = baseName + cnt.ToString();
                        nameUsed = true;
                        break;
                    }
                }
                if (!nameUsed)
                {
                    return domainName;
                }
            }
            return domainName;
        }

        /// <summary>
        /// Only called manually when a domain is enabled.
        /// </summary>
        internal static void InitInstanceConfig(MRPInstanceItem item)
        {
            MRP_Instance instanceConfig = new MRP_Instance();
            instanceConfig.interfaceNr = item.link.interfaceNr;
            instanceConfig.instanceNr = item.link.instanceNr;
            // A domain that came only from a detected ring has no record yet, so the uuid stays
            // unset until Save creates the record and rebuilds the instance from the link.
            if (item.domainItem.domainConfig != null)
            {
                instanceConfig.MRP_DomainUUID = item.domainItem.domainConfig.uuid;
            }
            instanceConfig.Port1 = item.link.port1.portData.PortNr;
            instanceConfig.Port2 = item.link.port2.portData.PortNr;
            item.instanceConfig = instanceConfig;

            List<MRP_Role> roles = GetRoles(item.device);

            if (roles.Contains(MRP_Role.Client))
            {
                instanceConfig.role = MRP_Role.Client;
            }

            item.role = instanceConfig.role;
        }

        /// <summary>
        /// Returns the supported roles of the last interface that has interface info. If no
        /// interface has any, it returns an empty list.
        /// </summary>
        internal static List<MRP_Role> GetRoles(PNDevice config)
        {
            List<MRP_Role> roles = new List<MRP_Role>();
            foreach (PDevConfig pdev in config.pdevs)
            {
                if (pdev.interfaceInfo != null)
                {
                    // The list held by the interface info is assigned directly instead of being
                    // copied.
                    roles = pdev.interfaceInfo.mrpInfo.supportedRoles;
                }
            }
            return roles;
        }

        /* 
        * Update all domain names, beacause the element name is used in the instance view */
        internal void UpdateDomainName(MRPDomainItem domainItem)
        {
            // The name itself already sits in the domain item; only the instance view needs
            // redrawing, because it shows the domain name.
            control.RefreshInstancesView();
        }

        internal void UpdateSelectedInstance(MRPInstanceItem instanceItem)
        {
            viewModel.SelectedInstanceItem = instanceItem;
        }

        /// <summary>
        /// Clears the stored config of the selected instance and sets its role to Off. On the next
        /// Save, GetInstanceEntries then skips it.
        /// </summary>
        internal void ResetInstanceNodes()
        {
            MRPInstanceItem instanceItem = viewModel.SelectedInstanceItem;
            if (instanceItem != null)
            {
                instanceItem.ResetMRPInstanceConfig();
                control.RefreshInstancesView();
            }
        }
    }
    /// <summary>
    /// The persisted form of a domain, as read and written in one host parameter slot. The uuid
    /// ties it to the MRP_Instance entries on the station interfaces.
    /// </summary>
    class MRP_DomainConfig
    {
        internal UInt32 structVersion;
        internal bool enabled;
        internal string name;
        internal Guid uuid;
    }

    /// <summary>
    /// One row of the domain list. domainConfig is null for a ring found only by detection and not
    /// saved yet. detectedRing is null when no detected ring matches the stored domain.
    /// </summary>
    class MRPDomainItem
    {
        /// <summary>
        /// One-based position used in validation messages for domains that have no name.
        /// </summary>
        internal int index;
        internal MRP_DomainConfig domainConfig;
        internal TopoRing detectedRing;

        internal string name;
        internal bool enabled;
        internal List<MRPInstanceItem> instanceItems = new List<MRPInstanceItem>();
    }

    /// <summary>
    /// One station's membership in a domain. link is set when the station was found in the domain's
    /// detected ring. instanceConfig holds the stored or initialised instance and may be null.
    /// </summary>
    class MRPInstanceItem
    {
        internal int index;
        internal MRPDomainItem domainItem;
        internal PNDevice device;
        internal MRP_Instance instanceConfig;
        internal RingLink link;
        internal MRP_Role role;

        internal MRPInstanceItem()
        {
        }

        /// <summary>
        /// Leaves link untouched, so a later enable can initialise the config again from the ring.
        /// </summary>
        internal void ResetMRPInstanceConfig()
        {
            instanceConfig = null;
            role = MRP_Role.Off;
        }
    }


    /// <summary>
    /// Derived state for the MRP editor: domain items built from stored domains and detected rings,
    /// station nodes, and the rings that no stored domain claimed.
    /// </summary>
    class MRPConfigViewModel
    {
        internal PNIOConfig pnConfig;

        internal MRPDomainItem SelectedDomainItem
        {
            get;
            set;
        }

        internal MRPInstanceItem SelectedInstanceItem
        {
            get;
            set;
        }

        internal List<MRPDomainItem> DomainItems
        {
            get;
            set;
        } = new List<MRPDomainItem>();

        /// <summary>
        /// Taken over from the topology builder instead of being copied.
        /// </summary>
        internal List<StationNode> StationNodes = new List<StationNode>();

        /// <summary>
        /// Copied from the builder's rings. The constructor removes every ring it matches to a
        /// stored domain, so afterwards this list holds only unclaimed rings.
        /// </summary>
        internal List<TopoRing> DetectedRings = new List<TopoRing>();

        /// <summary>
        /// For each stored domain, it claims the first remaining detected ring that
        /// CheckConfigMember reports for that uuid. It then creates an instance item for every
        /// station interface instance with that uuid, and links each item to the ring node of the
        /// same station when a ring was claimed. Every ring left over becomes an unnamed, unsaved
        /// domain whose items all come from ring links.
        /// </summary>
        internal MRPConfigViewModel(TopologyBuilder topo, List<MRP_DomainConfig> domainConfigs)
        {
            this.pnConfig = topo.pnConfig;
            this.DetectedRings = new List<TopoRing>(topo.rings);
            this.StationNodes = topo.stationNodes;
            List<string> existingMRP_DomainNames = new List<string>();
            foreach (MRP_DomainConfig item in domainConfigs)
            {
                existingMRP_DomainNames.Add(item.name);
            }

            UInt16 uniqueIndex = 0;
            foreach (MRP_DomainConfig domainConfig in domainConfigs)
            {
                MRPDomainItem domainItem = new MRPDomainItem();
                // Incremented before assignment, so stored domains are numbered from 1. For
                // example, two stored domains get indexes 1 and 2.
                uniqueIndex++;
                domainItem.index = uniqueIndex;
                domainItem.domainConfig = domainConfig;
                domainItem.name = domainConfig.name;
                domainItem.enabled = domainConfig.enabled;
                DomainItems.Add(domainItem);

                // Fill all configured nodes for this mrp domain
                TopoRing detRing = DetectedRings.Find((TopoRing d) =>
                {
                    return d.CheckConfigMember(domainConfig.uuid);
                });
                if (detRing != null)
                {
                    // Removal keeps one detected ring from being matched to two stored domains.
                    DetectedRings.Remove(detRing);
                    domainItem.detectedRing = detRing;
                }

                foreach (StationNode item in StationNodes)
                {
                    foreach (PDevConfig pdev in item.slaveConfig.pdevs)
                    {
                        foreach (MRP_Instance mrpInstance in pdev.mrpInstances)
                        {
                            if (mrpInstance.MRP_DomainUUID == domainConfig.uuid)
                            {
                                MRPInstanceItem instanceItem = new MRPInstanceItem();
                                instanceItem.domainItem = domainItem;
                                instanceItem.device = item.slaveConfig;
                                instanceItem.instanceConfig = mrpInstance;
                                instanceItem.role = mrpInstance.role;

                                domainItem.instanceItems.Add(instanceItem);

                                // One-based position within the domain, read after the Add.
                                instanceItem.index = domainItem.instanceItems.Count;

                                if (detRing != null)
                                {
                                    RingLink link = detRing.linkNodes.Find((RingLink l) =>
                                    {
                                        // Matched by station only, so a station with several links
                                        // in the ring gets the first one found.
                                        return l.stationNode.slaveConfig == instanceItem.device;
                                    });
                                    instanceItem.link = link;
                                }
                            }
                        }
                    }
                }



            }

            foreach (TopoRing detRing in DetectedRings)
            {
                MRPDomainItem domainItem = new MRPDomainItem();
                // Post-increment assigns the current counter value and then raises it, continuing
                // from where the stored domains stopped.
                domainItem.index = uniqueIndex++;
                domainItem.domainConfig = null;
                domainItem.detectedRing = detRing;
                // An empty name keeps the domain out of Save's persisted list until a name is set,
                // for example by UpdateDomainEnabled.
                domainItem.name = String.Empty;
                string createdDomainname = MRPConfigController.CreateDomainName(existingMRP_DomainNames);
                DomainItems.Add(domainItem);

                foreach (RingLink link in detRing.linkNodes)
                {
                    MRPInstanceItem instanceItem = new MRPInstanceItem();
                    instanceItem.domainItem = domainItem;
                    instanceItem.device = link.stationNode.slaveConfig;
                    instanceItem.link = link;

                    domainItem.instanceItems.Add(instanceItem);

                    instanceItem.index = domainItem.instanceItems.Count;
                }
            }
        }

        /// <summary>
        /// Appends one ValidationResult for each rule broken and never clears the list. The rules
        /// are checked in this order: ring ports on unclaimed rings, domain names, ring presence
        /// and manager roles, IRT stations, instance counts per interface, and fast startup
        /// combined with MRP.
        /// </summary>
        internal void Validate(List<ValidationResult> validationResults)
        {
            // Validate all ring ports
            foreach (TopoRing ring in this.DetectedRings)
            {
                // Only rings that no stored domain claimed are checked here, since the constructor
                // removed the claimed ones.
                foreach (TopoNode topoNode in ring.nodes)
                {

                    PortNode portNode = topoNode as PortNode;
                    if (portNode != null)
                    {
                        PortData portData = portNode.portData;
                        PortInfo portInfo = portData.portInfo;

                        // Ports with no port info, and ports that are default ring ports, are
                        // accepted without further checks.
                        if (portInfo != null && portInfo.IsDefaultRingport == false)
                        {
                            if (portInfo.SupportsRingportConfig == false)
                            {
                                string reason = String.Format("Port {0}.port-{1:000} is not a Ring-Port!", portNode.StationNode.slaveConfig.StationName, portData.PortNr);
                                ValidationResult validationResult = new ValidationResult(portNode.StationNode.slaveConfig.guid, reason, portData.portSubmoduleNr, ValidationPos.PeerStation);
                                validationResults.Add(validationResult);
                            }
                        }
                    }
                }

            }

            // Names are stored in lower case, so "Ring" and "RING" count as duplicates. The first
            // enabled domain with a name is accepted and later ones are reported.
            List<string> validDomainNames = new List<string>();

            // Validate domain names
            foreach (MRPDomainItem domainItem in this.DomainItems)
            {
                if (domainItem.enabled)
                {
                    // Check Unique names
                    string reason = null;
                    if (String.IsNullOrEmpty(domainItem.name))
                    {
                        reason = string.Format("MRP-Domain at index '{0}': No Domain name!", domainItem.index);
                    }
                    else if (validDomainNames.Contains(domainItem.name.ToLowerInvariant()) == false)
                    {
                        validDomainNames.Add(domainItem.name.ToLowerInvariant());
                    }
                    else
                    {
                        reason = string.Format("MRP-Domain '{0}': Duplicate Name!", domainItem.name);
                    }

                    if (reason != null)
                    {
                        ValidationResult validationResult = new ValidationResult(this.pnConfig.guid, reason, ValidationPos.MRPDomain);
                        validationResults.Add(validationResult);
                    }
                }
            }

            // Validate Ring nodes
            foreach (MRPDomainItem domainItem in this.DomainItems)
            {
                if (domainItem.enabled)
                {
                    // An enabled domain without a claimed ring is reported and its role checks are
                    // skipped.
                    if (domainItem.detectedRing == null)
                    {
                        string reason = string.Format("MRP-Domain '{0}': Ring is interrupted!", domainItem.name);
                        ValidationResult validationResult = new ValidationResult(this.pnConfig.guid, reason, ValidationPos.MRPDomain);
                        validationResults.Add(validationResult);
                    }
                    else
                    {
                        // Validate manager role check count.
                        UInt32 cntManager = 0;
                        UInt32 cntAuto = 0;
                        UInt32 cntOff = 0;

                        foreach (MRPInstanceItem instancenItem in domainItem.instanceItems)
                        {
                            // Roles other than Manager, Manager_Auto and Off, such as Client, are
                            // not counted.
                            switch (instancenItem.role)
                            {
                                case MRP_Role.Manager:
                                    cntManager++;
                                    break;
                                case MRP_Role.Manager_Auto:
                                    cntAuto++;
                                    break;
                                case MRP_Role.Off:
                                    cntOff++;
                                    break;
                            }
                        }
                        string text = null;
                        // The checks are exclusive, so at most one role message is given per
                        // domain. For example, 1 manager, 2 auto and 0 off gives "Manager and
                        // Manager (Auto)". 0 manager, 1 auto and 1 off gives the "some nodes are
                        // disabled" message.
                        if (cntManager > 1)
                        {
                            text = "More than one MRP Manager definded !";
                        }
                        else if (cntManager == 0 && cntAuto == 0)
                        {
                            text = "No MRP Manager definded !";
                        }
                        else if (cntManager == 1 && cntAuto > 0)
                        {
                            text = "MRP Manager and MRP Manager (Auto) is not possible !";
                        }
                        else if (cntOff > 0)
                        {
                            text = "MRP Domain is corrupted, some nodes are disabled";
                        }

                        if (text != null)
                        {
                            string reason = string.Format("MRP-Domain '{0}': {1}", domainItem.name, text);
                            ValidationResult validationResult = new ValidationResult(this.pnConfig.guid, reason, ValidationPos.MRPDomain);
                            validationResults.Add(validationResult);
                        }

                        // Validate IRT-Related stuff

                        foreach (MRPInstanceItem instanceItem in domainItem.instanceItems)
                        {
                            // Each instance on an IRT station is reported against that station's
                            // guid instead of the controller's guid.
                            if (instanceItem.device.IsIRT == true)
                            {
                                string slaveReason = string.Format("Station '{0}' is using RT-Class 3 (IRT)", instanceItem.device.StationName);
                                string reason = string.Format("MRP-Domain '{0}': {1}", domainItem.name, slaveReason);
                                ValidationResult validationResult = new ValidationResult(instanceItem.device.guid, reason, ValidationPos.MRPDomain);
                                validationResults.Add(validationResult);
                            }
                        }
                    }
                }
            }

            // Validate Interface capabilites for too many instances
            foreach (StationNode stationNode in this.StationNodes)
            {
                PNDevice stationConfig = stationNode.slaveConfig;
                foreach (PDevConfig pdev in stationConfig.pdevs)
                {
                    // Counts the instances on this interface whose uuid belongs to an enabled
                    // domain with a stored record. Instances of unsaved or disabled domains are
                    // not counted.
                    int enabledInstances = 0;

                    foreach (MRP_Instance mrp in pdev.mrpInstances)
                    {
                        MRPDomainItem domainItem = this.DomainItems.Find(
                          (MRPDomainItem d) =>
                          {
                              return d.domainConfig != null && d.domainConfig.uuid == mrp.MRP_DomainUUID;
                          });
                        if (domainItem != null && domainItem.enabled == true)
                        {
                            enabledInstances++;
                        }
                    }

                    if (pdev.interfaceInfo != null && pdev.interfaceInfo.mrpInfo != null)
                    {
                        int maxMRPInstances = pdev.interfaceInfo.mrpInfo.MaxMRP_Instances;
                        // A maximum of 0 is read as one instance allowed.
                        if ((maxMRPInstances == 0 && enabledInstances > 1) ||
                                (maxMRPInstances >= 1 && enabledInstances > maxMRPInstances))
                        {
                            string reason = string.Format("Device '{0}': Maximum number of MRP Instances exceeded!", stationNode.Name);
                            ValidationResult validationResult = new ValidationResult(this.pnConfig.guid, reason, ValidationPos.MRPDomain);
                            validationResults.Add(validationResult);
                        }
                    }
                }
            }
            foreach (MRPDomainItem domain in this.DomainItems)
            {
                // If domain state is off no check is required
                if (domain.enabled)
                {
                    // Check all nodes
                    foreach (MRPInstanceItem instance in domain.instanceItems)
                    {
                        // Slave config?
                        SlaveConfig slaveConfig = instance.device as SlaveConfig;
                        if (slaveConfig == null)
                            continue;
                        // Does module support fast startup property?
                        bool supportFSU = slaveConfig.slaveParams.FastStartup;
                        // is FSU and MRP for the device active 
                        if (supportFSU && instance.role != MRP_Role.Off)
                        {
                            string text;
                            text = ValidationRes.ErrorFSUandMRP;
                            // add new warning to validation-stack
                            ValidationResult validationResult =
                                new ValidationResult(instance.device.guid, text, ValidationPos.FastStartup);
                            validationResults.Add(validationResult);
                        }
                    }
                }
            }
        }
    }
}
