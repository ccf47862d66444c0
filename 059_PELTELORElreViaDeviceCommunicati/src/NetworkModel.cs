/*
 * Keeps a tree model of communication gateways and the devices reachable through them, and tracks
 * which device is the active communication target. Gateways come from the online manager and
 * become root nodes. Each gateway's cached target descriptions become device nodes, nested under
 * the node whose address is their parent or closest ancestor. SetActiveDevice and its helpers move
 * the active flag between nodes and raise veto-able before-change and after-change events. They
 * can also push a derived address to a single child PLC in the project. A separate root node
 * collects extended network scan results, and results whose host names match known devices are
 * hidden.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectsLib;
using PELTELOR.ElreVia.Core.Online.GwClient;
using System.Net;


namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    #region NetworkModel

    public class NetworkModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Type name that marks a target description as a placeholder rather than a scanned device;
        /// AddDeviceNode stamps it on parents it has to invent, and the filters let descriptions
        /// carrying it through.
        /// </summary>
        private const string DummyManagerType = "89A6DC71-DA43-43e6-BD3C-DAEC43D49856";

        private readonly ImageList _networkImageList;
        /// <summary>
        /// Target ID and type passed to every DeviceNetworkNode created here and to the custom
        /// gateway selector; -1 is the constructor default.
        /// </summary>
        private readonly long _lTargetID = -1;
        private readonly long _lTargetType = -1;
        /// <summary>
        /// Set while AutoSetActivePathForChildPlc writes a child device object, so a nested call
        /// made during that write returns at once.
        /// </summary>
        private bool _bInReload;
        /// <summary>
        /// Node currently marked Active; read through ActiveDeviceNode and replaced only inside
        /// SetActiveDevice, except for one direct assignment in ClearGatewayCache.
        /// </summary>
        private DeviceNetworkNode _activeDevice;
        /// <summary>
        /// Online device taken from the communication page at each SetActiveDevice call; when it is
        /// connected, activation is refused unless the call comes from a rebuild.
        /// </summary>
        private IOnlineDevice _onldev;
        /// <summary>
        /// Names added during a scan; Rebuild clears this list, but it does not clear
        /// _foundDevices.
        /// </summary>
        private List<string> _flatNodeNameList = new List<string>();
        /// <summary>
        /// Every distinct device name seen through a scan or AddDevice, never cleared here;
        /// FilterExtendedScanResult uses it to hide extended scan hits for devices that are already
        /// known.
        /// </summary>
        private List<string> _foundDevices = new List<string>();

        /// <summary>
        /// Event raised when Active Path is about to change. May be aborted by setting an exception on the event arguments.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
        public event BeforeActivePathChangedHandler BeforeActivePathChanged;

        /// <summary>
        /// Event raised when Active Path has changed.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
        public event ActivePathChangedHandler ActivePathChanged;

        #region Internal

        /// <summary>
        /// The model has one untitled, left-aligned column drawn by NetworkNodeRenderer with the
        /// shared image list and edited through a text box.
        /// </summary>
        internal NetworkModel(ImageList networkImageList, long lTargetID = -1, long lTargetType = -1)
        {
            this._lTargetID = lTargetID;
            this._lTargetType = lTargetType;
            this._networkImageList = networkImageList;

            UnderlyingModel.AddColumn("", HorizontalAlignment.Left, new NetworkNodeRenderer(_networkImageList), TextBoxTreeTableViewEditor.TextBox, false);
        }

        /// <summary>
        /// Drops every root node, then rebuilds one gateway node per visible gateway and fills each
        /// one from that gateway's device cache, without starting a new scan.
        /// </summary>
        public void Rebuild()
        {
            UnderlyingModel.ClearRootNodes();
            _flatNodeNameList.Clear();

            IGateway[] gateways = GetGatewaysToUse();

            // The list comes from GetGatewaysToUse, so a custom selector can narrow or replace the
            // gateways that are shown.
            foreach (IGateway gw in gateways)
            {
                //do not show internal gateways
                if ((gw.Flags & GatewayFlags.Internal) == GatewayFlags.Internal)
                    continue;

                GatewayNetworkNode gwNode = AddGateway(gw);
                RebuildFromGateway(gwNode);
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so callers see later additions and the
        /// clearing done by Rebuild.
        /// </summary>
        internal IList<string> FlatNodeNamesInScan()
        {
            return _flatNodeNameList;
        }

        /// <summary>
        /// A name is added to the flat list every time, even if it repeats, but it goes into
        /// _foundDevices only once.
        /// </summary>
        internal void AddScanNodeNameToList(string nodeName)
        {
            _flatNodeNameList.Add(nodeName);
            if (!_foundDevices.Contains(nodeName))
            {
                _foundDevices.Add(nodeName);
            }
        }

        /// <summary>
        /// Starts from all gateways known to the online manager; if a custom selector exists and
        /// returns a non-null array, that array is used instead. A selector that throws or returns
        /// null leaves the full list in place.
        /// </summary>
        private IGateway[] GetGatewaysToUse()
        {
            IGateway[] gateways = APEnvironment.OnlineMgr.GetGateways();

            ICustomGatewaySelector customGatewaySelector = APEnvironment.TryCreateFirstCustomGatewaySelector();
            if (customGatewaySelector != null)
            {
                try
                {
                    // The selector gets the full list plus this model's target ID and type, so it
                    // can choose gateways for the current target.
                    IGateway[] customGateways = customGatewaySelector.GetCustomGateways(gateways, _lTargetID, _lTargetType);
                    if (customGateways != null)
                        return customGateways;
                }
                catch {}
            }

            return gateways;
        }

        /// <summary>
        /// Rebuilds every gateway node from its cache, keeping only descriptions that pass the
        /// filter, and tries to keep the previously active device selected. The active node is
        /// matched by name, address string and gateway GUID. If no cached entry matches, the old
        /// node object is put back as a dummy on its own gateway. If anything throws in the
        /// filtered branch, the whole model is rebuilt unfiltered instead.
        /// </summary>
        internal void RebuildWithFilter(CommSettingFilterEnum filter, DeviceNetworkNode activeNode, IDeviceIdentification identToMatch)
        {
            string stNodeName = "";
            string stNodeAddress = "";
            GatewayNetworkNode nodeGatewayNode = null;
            // Stays false; it is passed in the bRaiseBeforeEvent slot, so re-selecting the old
            // device here never raises BeforeActivePathChanged, while the literal true that
            // follows skips the connected-device check.
            bool bIsCalledImplicitlyAfterNetworkScan = false;
            bool bIsDeviceSet = false;
            // Without an address the old active node cannot be matched, so the empty name and
            // address below match nothing and no dummy is restored.
            if (activeNode != null && activeNode.DeviceAddress != null)
            {
                //save name and address of device active before filtration
                stNodeName = activeNode.Name;
                stNodeAddress = activeNode.DeviceAddress.ToString();
                nodeGatewayNode = NetworkModelHelper.GetGatewayNode(activeNode);
            }

            if (filter == CommSettingFilterEnum.NoFilter)
            {
                #region Default no filter

                for (int i = 0; i < Sentinel.ChildCount ; i++ )
                {
                    // get GW Nodes in model (there can be several GW Nodes in the model if driver is switched)
                    GatewayNetworkNode tmpGwNode = Sentinel.GetChild(i) as GatewayNetworkNode;
                    if (tmpGwNode == null) 
                        continue;

                    #region Update GW Node
                    // The gateway node is emptied and a structure change is raised before the
                    // refill, so views drop their old rows first.
                    tmpGwNode.ClearChildren();
                    RaiseStructureChanged(new TreeTableModelEventArgs(tmpGwNode, 0, null));
                    foreach (ITargetDescription devDesc in tmpGwNode.Gateway.GetCachedDevices())
                    {
                        DeviceNetworkNode node = AddDeviceToModel(tmpGwNode, devDesc);
                        if (node != null)
                        {
                            // A match needs equal name, equal address text and the same gateway
                            // GUID. A device with the same address and a new name, for example, is
                            // not treated as the old active device.
                            if (node.Name == stNodeName && node.DeviceAddress != null && (node.DeviceAddress.ToString() == stNodeAddress) && nodeGatewayNode != null && (tmpGwNode.Gateway.GatewayGuid == nodeGatewayNode.Gateway.GatewayGuid))
                            {
                                SetActiveDevice(node, bIsCalledImplicitlyAfterNetworkScan, true);
                                bIsDeviceSet = true;
                            }
                        }
                    }
                    // The old active node is re-added only on its own gateway and only once,
                    // because bIsDeviceSet stays true for the remaining gateways. The node is
                    // flagged as a dummy because no cached entry backs it.
                    if (!bIsDeviceSet && nodeGatewayNode != null && (tmpGwNode.Gateway.GatewayGuid == nodeGatewayNode.Gateway.GatewayGuid))
                    {
                        AddDeviceNode(nodeGatewayNode, activeNode);
                        this.SetActiveDevice(activeNode, bIsCalledImplicitlyAfterNetworkScan, true);
                        activeNode.IsDummy = true;
                        bIsDeviceSet = true;
                    }

                    #endregion
                }

                #endregion
            }
            else
            {
                try
                {
                    // With no previous active device there is nothing to restore, so marking it as
                    // set stops the final call that would clear the active path.
                    if (activeNode == null)
                        bIsDeviceSet = true;

                    for (int i = 0; i < Sentinel.ChildCount; i++)
                    {
                        // get GW Nodes in model (there can be several GW Nodes in the model if driver is switched)
                        GatewayNetworkNode tmpGwNode = Sentinel.GetChild(i) as GatewayNetworkNode;
                        if (tmpGwNode == null)
                            continue;

                        #region Update GW Node
                        tmpGwNode.ClearChildren();
                        RaiseStructureChanged(new TreeTableModelEventArgs(tmpGwNode, 0, null));
                        // For any filter other than MatchingDeviceId, no cached devices are added
                        // at all; each gateway keeps at most the restored active dummy.
                        if (filter == CommSettingFilterEnum.MatchingDeviceId)
                        {
                            foreach (ITargetDescription devDesc in tmpGwNode.Gateway.GetCachedDevices())
                            {
                                bool bFilterPassed = false;
                                // Placeholder descriptions always pass, so a new object shown as
                                // "(new)" stays visible under any identification.
                                if (devDesc.TypeName == DummyManagerType)
                                {
                                    //Show new ItfPlcProg-Object "(new)"
                                    bFilterPassed = true;
                                }
                                else if (devDesc.Ident != null && identToMatch != null)
                                {
                                    // Show all devices wich could communicate with each other.
                                    DeviceIdentification tmpDevIdent = new DeviceIdentification(devDesc.Ident.Type, devDesc.Ident.Id, devDesc.Ident.Version);
                                    if (APEnvironment.CustomDeviceIdentificationFilterOrNull != null)
                                    {
                                        string dummy = String.Empty;
                                        // When a custom filter is installed, it alone decides
                                        // whether the device matches; its message output is
                                        // ignored here.
                                        bFilterPassed = APEnvironment.CustomDeviceIdentificationFilterOrNull.IsFilterPassed(identToMatch, tmpDevIdent, false, out dummy);
                                    }
                                    else
                                    {
                                        // Default rule: the type and ID must both be equal and the
                                        // version is ignored. For example, type 4096, ID "0000
                                        // 0001" passes for any firmware version of that device.
                                        bFilterPassed = (tmpDevIdent.Id == identToMatch.Id &&
                                        tmpDevIdent.Type == identToMatch.Type);
                                    }

                                }

                                if (bFilterPassed)
                                {
                                    DeviceNetworkNode node = AddDeviceToModel(tmpGwNode, devDesc);
                                    if (node != null)
                                    {
                                        if (node.Name == stNodeName && node.DeviceAddress != null && (node.DeviceAddress.ToString() == stNodeAddress) && nodeGatewayNode != null && (tmpGwNode.Gateway.GatewayGuid == nodeGatewayNode.Gateway.GatewayGuid))
                                        {
                                            SetActiveDevice(node, bIsCalledImplicitlyAfterNetworkScan, true);
                                            bIsDeviceSet = true;
                                        }
                                    }
                                }
                            }
                        }
                        if (!bIsDeviceSet && nodeGatewayNode != null && (tmpGwNode.Gateway.GatewayGuid == nodeGatewayNode.Gateway.GatewayGuid))
                        {
                            AddDeviceNode(nodeGatewayNode, activeNode);
                            SetActiveDevice(activeNode, bIsCalledImplicitlyAfterNetworkScan, true);
                            activeNode.IsDummy = true;
                            bIsDeviceSet = true;
                        }

                        #endregion
                    }

                    // Reached when the old active device was neither found nor restored, for
                    // example because its gateway node is gone; the active path is then set to
                    // null.
                    if (!bIsDeviceSet)
                        this.SetActiveDevice(null, bIsCalledImplicitlyAfterNetworkScan);
                }
                catch
                {
                    // Any failure while filtering falls back to a full unfiltered rebuild; the
                    // active device is not restored in that case.
                    this.Rebuild();
                }
            }
        }

        /// <summary>
        /// Clears the gateway's children, raises a structure change, then adds one node per cached
        /// description; descriptions that AddDeviceToModel rejects are skipped silently.
        /// </summary>
        internal void RebuildFromGateway(GatewayNetworkNode gwNode)
        {
            gwNode.ClearChildren();
            RaiseStructureChanged(new TreeTableModelEventArgs(gwNode, 0, null));
            foreach (ITargetDescription devDesc in gwNode.Gateway.GetCachedDevices())
                AddDeviceToModel(gwNode, devDesc);

        }
        /// <summary>
        /// Registers the gateway with the online manager first, so the returned node wraps the
        /// gateway object the manager created.
        /// </summary>
        public GatewayNetworkNode AddGateway(string stName, Guid guidDriver, IGatewayParams paramsDriver)
        {
            IGateway gw = APEnvironment.OnlineMgr.AddGateway(stName, guidDriver, paramsDriver);
            return AddGateway(gw);
        }


        /// <summary>
        /// Renames the gateway and switches its driver in place. If the active device sits behind
        /// this gateway, BeforeActivePathChanged must pass first; a veto returns the node
        /// unchanged. After the change, the same node is activated again without a second
        /// before-event, so the path is rebuilt over the new driver.
        /// </summary>
        public GatewayNetworkNode ChangeGateway(GatewayNetworkNode gwNode, string stName, Guid guidDriver, IGatewayParams paramsDriver)
        {
            bool bReactivatePath = false;
            //disable the current active path, so that the driver may close all connections
            if (ActiveDeviceNode != null && NetworkModelHelper.GetGatewayNode(ActiveDeviceNode) == gwNode)
            {
                // set active path to null
                if (!RaiseBeforeActivePathChanged())
                    return gwNode;

                bReactivatePath = true;
            }

            gwNode.Gateway.Name = stName;
            gwNode.Gateway.DriverGuid = guidDriver;
            gwNode.Gateway.DriverParameters = paramsDriver;

            if (bReactivatePath)
                SetActiveDevice(ActiveDeviceNode, false);

            return gwNode;
        }

        /// <summary>
        /// Clears the gateway's device cache and rebuilds its subtree. If the active device was
        /// behind this gateway, a dummy copy of its description is kept first. Afterwards the real
        /// node is re-selected if the rebuild found its address again; otherwise the dummy is put
        /// back as the active node.
        /// </summary>
        public void ClearGatewayCache(GatewayNetworkNode gwNode)
        {
            DeviceNetworkNode activeDummy = null;
            if (ActiveDeviceNode != null && NetworkModelHelper.GetGatewayNode(ActiveDeviceNode) == gwNode)
            {
                // A new node is built from the old description because RebuildFromGateway discards
                // the old node together with all of its siblings.
                activeDummy = new DeviceNetworkNode(ActiveDeviceNode.DeviceDescription, _lTargetID, _lTargetType, null);
                activeDummy.IsDummy = true;
            }

            gwNode.Gateway.ClearDeviceCache();
            RebuildFromGateway(gwNode);

            if (activeDummy != null)
            {
                DeviceNetworkNode activeNode = gwNode.FindDevice(activeDummy.DeviceAddress);
                if (activeNode == null)
                {
                    //Scan failed -> Route not available anymore -> restore dummy active node
                    AddDeviceNode(gwNode, activeDummy);
                    // The restored dummy is activated with the connected-device check left on,
                    // unlike the found node below.
                    SetActiveDevice(activeDummy, false, false);
                }
                else
                {
                    // Passing true as the last argument skips the refusal that SetActiveDevice
                    // applies while the online device is connected.
                    SetActiveDevice(activeNode, false, true); //Keep online connection if we're rescanning
                    // Also assigned directly, so the field points at the rebuilt node even when
                    // SetActiveDevice returned early through one of its abort checks.
                    _activeDevice = activeNode;
                }
            }
        }

        /// <summary>
        /// The active device behind this gateway is removed first, which clears the active state,
        /// before the gateway leaves the online manager and the tree.
        /// </summary>
        public void RemoveGateway(GatewayNetworkNode gwNode)
        {
            if (ActiveDeviceNode != null && NetworkModelHelper.GetGatewayNode(ActiveDeviceNode) == gwNode)
                this.RemoveDevice(ActiveDeviceNode);

            APEnvironment.OnlineMgr.RemoveGateway(gwNode.Gateway.GatewayGuid);
            gwNode.Parent = null;
            UnderlyingModel.RemoveRootNode(gwNode);
        }

        /// <summary>
        /// Linear search of the root nodes; the extended scan root and other non-gateway roots are
        /// skipped, and the first GUID match wins.
        /// </summary>
        public GatewayNetworkNode FindGateway(Guid guidGateway)
        {
            for (int i = 0; i < Sentinel.ChildCount ; i++)
            {
                GatewayNetworkNode n = Sentinel.GetChild(i) as GatewayNetworkNode;
                if (n != null)
                {
                    if (n.Gateway.GatewayGuid.Equals(guidGateway))
                        return n;
                }
            }

            return null;
        }

        /// <summary>
        /// Name comparison is exact and case-sensitive; with duplicate names the first gateway in
        /// root order is returned.
        /// </summary>
        public GatewayNetworkNode FindGatewayByName(string stGateway)
        {
            for (int i = 0; i < Sentinel.ChildCount ; i++)
            {
                GatewayNetworkNode n = Sentinel.GetChild(i) as GatewayNetworkNode;
                if (n != null)
                {
                    if (n.Name.Equals(stGateway))
                        return n;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the device address from text through the gateway's driver, and uses an empty
        /// block address, before delegating to the description overload.
        /// </summary>
        public DeviceNetworkNode AddDevice(GatewayNetworkNode gwNode, string stAddress, string stName)
        {
            IDeviceAddress devAddr = gwNode.Gateway.Driver.CreateDeviceAddress(stAddress);
            IDeviceAddress blockAddr = gwNode.Gateway.Driver.CreateDeviceAddress("");
            ITargetDescription devDesc = APEnvironment.OnlineMgr.CreateTargetDescription(devAddr, blockAddr, stName);

            return AddDevice(gwNode, devDesc);
        }

        /// <summary>
        /// The description must implement ITargetDescription2, or the cast throws. The name is
        /// recorded in _foundDevices even when no node is added. The cache gets the description
        /// only when a node was created or a dummy was replaced.
        /// </summary>
        public DeviceNetworkNode AddDevice(GatewayNetworkNode gwNode, ITargetDescription devDesc)
        {
            DeviceNetworkNode node = AddDeviceToModel(gwNode, (ITargetDescription2)devDesc);
            if (!_foundDevices.Contains(devDesc.Name))
            {
                _foundDevices.Add(devDesc.Name);
            }
            if (node != null)
                gwNode.Gateway.AddDeviceToCache(devDesc);

            return node;
        }

        internal DeviceNetworkNode AddDeviceWithBlockDriverAddress(GatewayNetworkNode gwNode, ITargetDescription3 devDesc, NodeResolverInfo nodeResolverInfo)
        {
            DeviceNetworkNode node = AddDeviceToModelWithBlockDriverAddress(gwNode, devDesc, nodeResolverInfo);
            if (node != null)
            {
                devDesc.BlockDriver = nodeResolverInfo.BlockDriver;
                devDesc.BlockDriverAddress = nodeResolverInfo.IP.ToString() + ":" + nodeResolverInfo.Port.ToString();
                devDesc.LockToCache = true;

                gwNode.Gateway.AddDeviceToCache(devDesc);
            }

            return node;
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object")]
        internal void AddDeviceToGatewayCache(GatewayNetworkNode gwNode, ITargetDescription devDesc)
        {
            gwNode.Gateway.AddDeviceToCache(devDesc);
        }

        /// <summary>
        /// Turns one target description into a tree node, or returns null when nothing new was
        /// added. Plain descriptions without a block driver are matched by address. A real existing
        /// node is kept as it is, while an existing dummy takes on the new description.
        /// Descriptions with a block driver go through the block-driver path. Input that is not an
        /// ITargetDescription3, or that has no gateway node, yields null.
        /// </summary>
        private DeviceNetworkNode AddDeviceToModel(GatewayNetworkNode gwNode, ITargetDescription devDesc)
        {
            DeviceNetworkNode node = null;
            ITargetDescription3 targetDesc3 = devDesc as ITargetDescription3;

            if (targetDesc3 != null && gwNode != null)
            {
                if (targetDesc3.BlockDriver == BlockDriverType.None)
                {
                    node = gwNode.FindDevice(targetDesc3.Address);
                    // The unresolved-address marker is excluded from matching, so every unresolved
                    // description gets its own new dummy node instead of merging into an existing
                    // one.
                    if (node != null && !targetDesc3.Address.ToString().Equals(AddressMode.UNRESOLVED_ADDRESS))
                    {
                        if (!node.IsDummy)
                            //don't overwrite a real device with filter data
                            return null;
                        else
                        {
                            // Replace the dummy description with filtered description
                            node.DeviceDescription = targetDesc3;
                            node.Name = targetDesc3.Name;
                            // A replacement description can itself be a placeholder, so the dummy
                            // flag follows the new type name instead of being cleared
                            // unconditionally.
                            if (targetDesc3.TypeName == DummyManagerType)
                                node.IsDummy = true;
                            else node.IsDummy = false;
                            RaiseChanged(new TreeTableModelEventArgs(node.Parent, node.Parent.GetIndex(node), node));
                        }
                    }
                    else
                    {
                        node = new DeviceNetworkNode(targetDesc3, _lTargetID, _lTargetType, null);
                        // Nodes with an unresolved address are always flagged as dummies.
                        if (targetDesc3.Address.ToString().Equals(AddressMode.UNRESOLVED_ADDRESS))
                            node.IsDummy = true;
                        AddDeviceNode(gwNode, node);
                    }

                    //taking over name
                    DeviceNetworkNode nodeParent = node.Parent as DeviceNetworkNode;
                    if (nodeParent != null)
                    {
                        DeviceNetworkNode parentDevNode = node.Parent as DeviceNetworkNode;
                        if (parentDevNode.Name == string.Empty && parentDevNode.DeviceAddress != null)
                        {
                            string strAdress = nodeParent.DeviceAddress.ToString();
                            foreach (ITargetDescription tar in gwNode.Gateway.GetCachedDevices())
                            {
                                if (tar.Name != null && tar.Address != null && tar.Address.ToString() == strAdress)
                                {
                                    parentDevNode.Name = tar.Name;

                                    if (parentDevNode.Parent == null)
                                        break;

                                    //update node in twoface-list (tree/graphical)
                                    this.RaiseChanged(new TreeTableModelEventArgs(parentDevNode.Parent, parentDevNode.Parent.GetIndex(parentDevNode), parentDevNode));
                                    break;
                                }
                            }
                        }

                    }
                }
                else
                {
                    // Descriptions that use a block driver never merge with existing nodes; they
                    // are parsed and added through the resolver path.
                    node = AddDeviceToModelWithBlockDriverAddress(gwNode, targetDesc3);
                }

            }
            return node;
        }

        private DeviceNetworkNode AddDeviceToModelWithBlockDriverAddress(GatewayNetworkNode gwNode, ITargetDescription3 devDesc)
        {
            if (devDesc.BlockDriver == BlockDriverType.UDP || devDesc.BlockDriver == BlockDriverType.TCP)
            {
                string IPString = String.Empty;
                string PortString = String.Empty;
                if (devDesc.BlockDriverAddress.Contains(":"))
                {
                    try
                    {
                        // Splits at the first colon; the text before it is the IP and everything
                        // after it is the port.
                        IPString = devDesc.BlockDriverAddress.Substring(0, devDesc.BlockDriverAddress.IndexOf(":"));
                        PortString = devDesc.BlockDriverAddress.Substring(devDesc.BlockDriverAddress.IndexOf(":") + 1);
                    }
                    catch {}
                }

                IPAddress ip;
                ushort port;
                if (!IPAddress.TryParse(IPString, out ip) || !UInt16.TryParse(PortString, out port))
                {
                    return null;
                }

                NodeResolverInfo nodeResolverInfo = null;
                // The UDP and TCP cases differ only in the driver type passed; both request
                // resolution of the block driver address for the PLC.
                switch (devDesc.BlockDriver)
                {
                    case BlockDriverType.UDP:
                        nodeResolverInfo = new NodeResolverInfo(ip, port, BlockDriverType.UDP, BlockDriverFlags.ResolveBlkDrvAddressForPlc, string.Empty, null, false);
                        break;
                    case BlockDriverType.TCP:
                        nodeResolverInfo = new NodeResolverInfo(ip, port, BlockDriverType.TCP, BlockDriverFlags.ResolveBlkDrvAddressForPlc, string.Empty, null, false);
                        break;
                }
                if (nodeResolverInfo != null)
                    return AddDeviceToModelWithBlockDriverAddress(gwNode, devDesc, nodeResolverInfo);
            }

            return null;
        }

        private DeviceNetworkNode AddDeviceToModelWithBlockDriverAddress(GatewayNetworkNode gwNode, ITargetDescription3 devDesc, NodeResolverInfo nodeResolverInfo)
        {
            // Any existing node at the same address wins, so a block-driver entry never replaces a
            // device found another way.
            DeviceNetworkNode node = gwNode.FindDevice(devDesc.Address);
            if (node != null)
            {
                //don't overwrite an actual device with BlockDriver-address
                return null;
            }

            node = new DeviceNetworkNode(devDesc, _lTargetID, _lTargetType, nodeResolverInfo);
            AddDeviceNode(gwNode, node);
            return node;
        }

        /// <summary>
        /// Detaches a device from its parent, raising Removed with the index it had before removal.
        /// Its children are re-added through AddDeviceNode so they find their closest remaining
        /// ancestor. Its description is removed from the gateway cache. A device that cannot be
        /// traced to a gateway is left untouched.
        /// </summary>
        public void RemoveDevice(DeviceNetworkNode device)
        {
            GatewayNetworkNode gwNode = NetworkModelHelper.GetGatewayNode(device);
            NetworkNode parent = (NetworkNode)device.Parent;
            int nIndex = parent.GetIndex(device);


            if (gwNode != null)
            {
                // The active device is cleared first, without a before-event, so the active path
                // never refers to a detached node.
                if (_activeDevice == device)
                    SetActiveDevice(null, false);

                parent.RemoveChild(device);
                
                RaiseRemoved(new TreeTableModelEventArgs(parent, nIndex, device));

                if (device.HasChildren)
                {
                    // promote child nodes to the upper level
                    while (device.HasChildren)
                    {
                        // Children are taken from index 0 until none remain, because each removal
                        // shifts the rest down.
                        DeviceNetworkNode child = (DeviceNetworkNode)device.Children[0];
                        device.RemoveChild(child);
                        AddDeviceNode(gwNode, child);
                    }
                }

                gwNode.Gateway.RemoveDeviceFromCache(device.DeviceDescription);
            }
        }

        /// <summary>
        /// Parses the address text with the gateway's own driver; an unknown gateway GUID gives
        /// null.
        /// </summary>
        public DeviceNetworkNode FindDevice(Guid guidGateway, string stAddress)
        {
            GatewayNetworkNode node = FindGateway(guidGateway);
            return node == null ? null : node.FindDevice(node.Gateway.Driver.CreateDeviceAddress(stAddress));
        }

        public DeviceNetworkNode FindDevice(Guid guidGateway, IDeviceAddress address)
        {
            GatewayNetworkNode node = FindGateway(guidGateway);
            return node == null ? null : node.FindDevice(address);
        }

        /// <summary>
        /// Assigning this property raises BeforeActivePathChanged, which can veto the change, and
        /// it is subject to every other check in SetActiveDevice.
        /// </summary>
        public DeviceNetworkNode ActiveDeviceNode
        {
            get { return _activeDevice; }
            set { SetActiveDevice(value, true); }
        }

        /// <summary>
        /// Paths have the form "gateway name:device address", and a gateway alone is just its name.
        /// For example, a device 0301.1000 behind gateway GW1 gives "GW1:0301.1000". FindNode
        /// reverses this format.
        /// </summary>
        public string GetNetworkPath(NetworkNode node)
        {
            if (node is GatewayNetworkNode)
            {
                return node.Name;
            }
            else if (node is DeviceNetworkNode)
            {
                GatewayNetworkNode gwNode = NetworkModelHelper.GetGatewayNode(node);
                if (gwNode == null)
                    return null;

                string stAddress = node.GetNodeAddress();
                return gwNode.Name + ":" + stAddress;
            }

            return null;
        }

        public NetworkNode FindNode(string stNetworkPath)
        {
            // Splitting on every colon means a gateway name or address that contains a colon
            // produces more than two parts, which throws ArgumentException.
            string[] st = stNetworkPath.Split(new char[] { ':' });
            switch (st.Length)
            {
                case 0:
                    return null;
                case 1:
                    return FindGatewayByName(st[0]);
                case 2:
                    GatewayNetworkNode gwNode = FindGatewayByName(st[0]);
                    if (gwNode != null)
                        return FindDevice(gwNode.Gateway.GatewayGuid, st[1]);
                    break;
                default:
                    throw new ArgumentException("Invalid network path");
            }

            return null;
        }

        /// <summary>
        /// Starts an asynchronous online-state query on each gateway node, with the node itself as
        /// the async state. Results that the returned handle marks as synchronously completed are
        /// processed here directly.
        /// </summary>
        public void UpdateOnlineState()
        {
            for (int i = 0; i < Sentinel.ChildCount; i++)
            {
                GatewayNetworkNode gateway = Sentinel.GetChild(i) as GatewayNetworkNode;
                if (gateway != null)
                {
                    IAsyncResult result = gateway.BeginUpdateOnlineState(new AsyncCallback(UpdateOnlineStateCallback), gateway);
                    if (result != null && result.CompletedSynchronously)
                        UpdateOnlineStateCallback(result);
                }
            }
        }

        /// <summary>
        /// Finishes one online-state query. The node is checked first because it may have been
        /// removed from the tree while the query ran. A Changed event is raised only when the new
        /// state differs from the stored one. Exceptions are reported through the message service
        /// with the stack trace.
        /// </summary>
        public void UpdateOnlineStateCallback(IAsyncResult asyncRes)
        {
            NetworkNode node = asyncRes.AsyncState as NetworkNode;
            if (node != null && NodeIsValid(node))
            {
                OnlineState oldState = node.OnlineState;
                try
                {
                    if (oldState != node.EndUpdateOnlineState(asyncRes))
                        this.RaiseChanged(new TreeTableModelEventArgs(node.Parent, node.Parent.GetIndex(node), node));
                }
                catch(Exception e)
                {
                    APEnvironment.MessageService.Error("Unexpected Exception:\n" +
                                                   e.StackTrace, "Error_OnlineStateCallback");
                }
            }
        }

        /// <summary>
        /// Indexes at or beyond the image count fall back to the first image. For example, index 7
        /// with 5 images returns image 0.
        /// </summary>
        public Image GetNetworkImage(int nImageIndex)
        {
            if (nImageIndex < _networkImageList.Images.Count)
                return _networkImageList.Images[nImageIndex];

            return _networkImageList.Images[0];
        }

        #endregion

        #region Protected

        /// <summary>
        /// Returns true when there are no subscribers. A subscriber vetoes by setting Exception on
        /// the shared event arguments, and any non-null exception makes this return false.
        /// </summary>
        protected bool RaiseBeforeActivePathChanged()
        {
            CancelEventArgsEx e = new CancelEventArgsEx();
            if (BeforeActivePathChanged != null)
            {
                BeforeActivePathChanged(this, e);
                if (e.Exception != null)
                    return false;
            }
            return true;
        }

        protected void RaiseActivePathChanged()
        {
            if (ActivePathChanged != null)
                ActivePathChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Walks up from the node to its gateway, checking at each step that the parent still lists
        /// the child. The gateway itself must still be a root of the model. A null link or a
        /// missing index at any level returns false.
        /// </summary>
        protected bool NodeIsValid(NetworkNode node)
        {
            NetworkNode current = node;
            while (!(current is GatewayNetworkNode))
            {
                if (current == null || current.Parent == null)
                    return false;
                if (current.Parent.GetIndex(current) < 0)
                    return false;
                current = current.Parent as NetworkNode;
            }
            if (Sentinel.GetIndex(current) < 0)
                return false;

            return true;
        }

        #endregion

        #region Private
       
        /// <summary>
        /// The gateway node's parent is set to the sentinel before it is added, as the root-level
        /// searches expect.
        /// </summary>
        internal GatewayNetworkNode AddGateway(IGateway gateway)
        {
            GatewayNetworkNode node = new GatewayNetworkNode(gateway);
            node.Parent = this.Sentinel;
            UnderlyingModel.AddRootNode(node);
            return node;
        }

        /// <summary>
        /// Inserts a device node under the right parent and raises Inserted. An explicit parent
        /// address is looked up first, and a dummy parent is created if none exists. Otherwise the
        /// closest ancestor by address is used, with the gateway as fallback. Afterwards, existing
        /// siblings whose addresses descend from the new node are moved beneath it, so the tree
        /// mirrors the address hierarchy whatever order devices arrive in.
        /// </summary>
        private void AddDeviceNode(GatewayNetworkNode gatewayNode, DeviceNetworkNode devNode)
        {
            NetworkNode parent;

            ITargetDescription targetDesc = devNode.DeviceDescription;

            if ((targetDesc.ParentAddress != null) && (targetDesc.ParentAddress.Length > 0))
            {
                parent = gatewayNode.FindDevice(targetDesc.ParentAddress);
                try
                {
                    if (parent == null)
                    {
                        #region add parent node if not found. should not happen!

                        string stDevName = string.Empty;
                        DeviceNetworkNode tmpParent;
                        bool bSetNameFromRemote = false;
                        // While the communication page is reloading, no online query or cache
                        // lookup is made and the invented parent stays unnamed.
                        if (!CommunicationPage.IsReloading)
                        {
                            try
                            {
                                // Tries to read the parent's name from the device itself. A shared
                                // connection is opened with a private token, and the same token is
                                // used to disconnect. The connection is closed only when it
                                // reported being connected.
                                IOnlineDevice11 od = APEnvironment.OnlineMgr.CreateOnlineDevice(gatewayNode.Name, targetDesc.ParentAddress) as IOnlineDevice11;
                                if (od != null && DeviceAddressHandler.CheckIfValidAddressForConnection(targetDesc.ParentAddress))
                                {
                                    object setNameConnection = new object();
                                    ((IOnlineDevice3)od).SharedConnect(setNameConnection);
                                    if (od.IsConnected)
                                    {
                                        string typeId, devId;
                                        od.GetTargetIdent(out typeId, out devId, out stDevName);
                                        if (stDevName != null && stDevName != string.Empty)
                                            bSetNameFromRemote = true;
                                        ((IOnlineDevice3)od).SharedDisconnect(setNameConnection);
                                    }

                                }
                            }
                            catch
                            {
                                //Name couldn't be retrieved from online device, try to get name from cache
                            }

                            // Without a name from the device, the first cached description at the
                            // parent address supplies it.
                            if (!bSetNameFromRemote && targetDesc.ParentAddress != null)
                            {
                                ITargetDescription[] cachedTargetDescriptions = gatewayNode.Gateway.GetCachedDevices();
                                string targetDescParentAddress = targetDesc.ParentAddress.ToString();
                                foreach (ITargetDescription desc in cachedTargetDescriptions)
                                {
                                    if (desc.Address != null && desc.Address.ToString() == targetDescParentAddress)
                                    {
                                        stDevName = desc.Name;
                                        break;
                                    }
                                }
                            }
                        }

                        IDeviceAddress blockAddr = gatewayNode.Gateway.Driver.CreateDeviceAddress();
                        // The invented parent gets the placeholder type name, so later filters and
                        // AddDeviceToModel treat it as a dummy.
                        ITargetDescription parentTargetDesc = APEnvironment.OnlineMgr.CreateTargetDescription(targetDesc.ParentAddress, blockAddr, stDevName, DummyManagerType);

                        tmpParent = new DeviceNetworkNode(parentTargetDesc, _lTargetID, _lTargetType, null);
                        tmpParent.Name = stDevName;
                        tmpParent.IsDummy = true;

                        // The parent is searched again because the online query above can take a
                        // while and may throw, and the parent may have been added in the meantime.
                        parent = gatewayNode.FindDevice(targetDesc.ParentAddress);

                        if (parent == null)
                        {
                            //add it to gateway without adding to device cache
                            AddDeviceNode(gatewayNode, tmpParent);
                            // Only a name confirmed by the device itself is worth caching;
                            // otherwise the dummy exists only in the tree.
                            if (bSetNameFromRemote)
                                gatewayNode.Gateway.AddDeviceToCache(parentTargetDesc);

                            parent = tmpParent;
                            #endregion
                        }
                    }
                }
                catch
                {
                    // Any failure while finding or inventing the parent attaches the device
                    // directly under the gateway.
                    parent = gatewayNode; //no parent with given targetdesc.ParentAddress -> add to gateway node
                }
            }
            else
            {
                // With no explicit parent, the deepest existing node whose address is an ancestor
                // is used. For example, 0301.1000.2 goes under 0301.1000 if that node exists, and
                // under the gateway otherwise.
                parent = gatewayNode.FindClosestAncestor(targetDesc.Address);

                if (parent == null)
                    parent = gatewayNode;
            }

            int nNewIndex = parent.AddChild(devNode);
            RaiseInserted(new TreeTableModelEventArgs(parent, nNewIndex, devNode));

            // Check if there are any nodes in the tree that have this one as a parent.
            // If this is the case, move those nodes to the one we have just added.
            for (int i = parent.ChildCount - 1; i >= 0 ; i--)
            {
                DeviceNetworkNode childNode = (DeviceNetworkNode) parent.GetChild(i);
                if (childNode.DeviceAddress != null && devNode.DeviceAddress != null && devNode.DeviceAddress.IsAncestorOf(childNode.DeviceAddress))
                {
                    parent.RemoveChild(childNode);
                    RaiseRemoved(new TreeTableModelEventArgs(parent, i, childNode));
                    // Each moved child is reported as Removed from the old parent and Inserted
                    // under the new node, so views can follow the move.
                    int nChildIndex = devNode.AddChild(childNode);
                    RaiseInserted(new TreeTableModelEventArgs(devNode, nChildIndex, childNode));
                }
            }
        }

        /// <summary>
        /// Overload that leaves the connected-device check active.
        /// </summary>
        internal void SetActiveDevice(DeviceNetworkNode devNode, bool bRaiseBeforeEvent)
        {
            SetActiveDevice(devNode, bRaiseBeforeEvent, false);
        }

        /// <summary>
        /// Makes devNode the active device. In order, it checks the name, reads the communication
        /// page state, refuses while the online device is connected (unless called after a scan),
        /// applies the custom filter and the before-event, and then moves the Active flag and
        /// raises events. With a null devNode, the old node is only marked inactive and
        /// _activeDevice itself is left as it was.
        /// </summary>
        internal void SetActiveDevice(DeviceNetworkNode devNode, bool bRaiseBeforeEvent, bool bIsCalledImplicitlyAfterNetworkScan)
        {
            bool bIsSameDeviceAddress = false;
            string stOldName = String.Empty;
            string stDevNodeName;

            // A name that fails the UTF-16 identifier check aborts with an error before any state
            // changes.
            if (!DeviceCommunicationHelper.IsValidUnicodeIdentifier(devNode?.Name, out stDevNodeName))
            {
                APEnvironment.MessageService.Error(Strings.ErrorInvalidDeviceInformation, "Error_ActivePathCannotBeChanged_InvalidUtf16");
                return;
            }

            CommunicationPage compage = CommPageHelper.GetComPage();
            IDeviceObject device = null;

            // This call fills _onldev, the device object and the old communication name; its
            // result stays false, so it never ends the method here.
            if (SetActivePath_AbortUpdatingComPage(ref stOldName, compage, ref device)) return;

            // An open connection blocks switching without any message; rebuild paths pass true to
            // keep the active node in step with a rebuilt tree.
            if (!bIsCalledImplicitlyAfterNetworkScan && _onldev != null && _onldev.IsConnected)
                return;

            if (SetActiveDevice_AbortDueToCustomFilter(devNode, bRaiseBeforeEvent, device)) return;

            // check to see if this path was same as before
            bIsSameDeviceAddress = SetActiveDevice_IsSameAddress(devNode, bIsSameDeviceAddress);

            if (_activeDevice != null)
            {
                _activeDevice.Active = false;
                //update node in twoface-list (tree/graphical)
                if (_activeDevice.Parent != null)
                    this.RaiseChanged(new TreeTableModelEventArgs(_activeDevice.Parent, _activeDevice.Parent.GetIndex(_activeDevice), _activeDevice));
            }

            if (devNode != null)
            {
                _activeDevice = devNode;
                _activeDevice.Active = true;
                SetActiveDevice_RaisePathChangedEvents(bIsSameDeviceAddress, stOldName);
            }

        }

        /// <summary>
        /// Returns true only when both nodes have addresses with the same text and both trace to
        /// gateways with the same GUID; otherwise the passed-in value comes back unchanged.
        /// </summary>
        private bool SetActiveDevice_IsSameAddress(DeviceNetworkNode devNode, bool bIsSameDeviceAddress)
        {
            if ((_activeDevice != null) && (devNode != null) && (devNode.DeviceAddress != null) &&
                (_activeDevice.DeviceAddress != null) &&
                (_activeDevice.DeviceAddress.ToString() == devNode.DeviceAddress.ToString()))
            {
                var gwNode = NetworkModelHelper.GetGatewayNode(_activeDevice);
                var newGwNode = NetworkModelHelper.GetGatewayNode(devNode);

                if (gwNode != null && newGwNode != null && gwNode.Gateway != null  && newGwNode.Gateway != null && gwNode.Gateway.GatewayGuid == newGwNode.Gateway.GatewayGuid)
                    bIsSameDeviceAddress = true;
            }

            return bIsSameDeviceAddress;
        }

        /// <summary>
        /// Refreshes the new active node's row, then decides which events to raise. A real device
        /// at a new address resets the logged-on user, raises ActivePathChanged and tries to set
        /// the child PLC path. For the same address, the event fires only when the name differs
        /// from a non-empty old name. For example, renaming PLC_A to PLC_B at an unchanged address
        /// raises the event, but the child path is not set again. A dummy at a new address raises
        /// nothing.
        /// </summary>
        private void SetActiveDevice_RaisePathChangedEvents(bool bIsSameDeviceAddress, string stOldName)
        {
            //update node in twoface-list (tree/graphical)
            this.RaiseChanged(new TreeTableModelEventArgs(_activeDevice.Parent, _activeDevice.Parent.GetIndex(_activeDevice), _activeDevice));

            //send events about ActivePath changed
            IOnlineDevice19 dev19 = _onldev as IOnlineDevice19;

            if (!_activeDevice.IsDummy && !bIsSameDeviceAddress)
            {
                // Reset logged on user
                if (dev19 != null)
                {
                    dev19.ResetLoggedOnUser();
                }

                RaiseActivePathChanged();
                AutoSetActivePathForChildPlc();
            }
            else   //only the name changed
            {
                if (stOldName != string.Empty)
                {
                    if (bIsSameDeviceAddress && _activeDevice.Name != stOldName)
                    {                        
                        if (dev19 != null)
                        {
                            dev19.ResetLoggedOnUser();
                        }
                        
                        RaiseActivePathChanged();
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns true when the custom identification filter rejects the device for the edited
        /// device object, showing the filter's message or a generic wrong-target error. When asked
        /// to, it also raises BeforeActivePathChanged even if the filter already rejected the
        /// device, and a veto there aborts as well.
        /// </summary>
        private bool SetActiveDevice_AbortDueToCustomFilter(DeviceNetworkNode devNode, bool bRaiseBeforeEvent, IDeviceObject device)
        {
            bool bAbort = false;

            if (APEnvironment.CustomDeviceIdentificationFilterOrNull != null && device != null &&
                device.DeviceIdentification != null && devNode != null && devNode.DeviceDescription != null &&
                devNode.DeviceDescription.Ident != null)
            {
                DeviceIdentification ident = new DeviceIdentification(devNode.DeviceDescription.Ident.Type, devNode.DeviceDescription.Ident.Id, devNode.DeviceDescription.Ident.Version);
                string filterErrorMessage;
                if (!APEnvironment.CustomDeviceIdentificationFilterOrNull.IsFilterPassed(device.DeviceIdentification, ident, true, out filterErrorMessage))
                {
                    if (!string.IsNullOrEmpty(filterErrorMessage))
                    {
                        APEnvironment.MessageService.Error(filterErrorMessage, "ActivePathAborted_CustomDeviceFilter");
                    }
                    else
                    {
                        APEnvironment.MessageService.Error(Strings.ErrorWrongTargetID,"ActivePathAborted_CustomDeviceFilter");
                    }
                    bAbort = true;
                }
            }

            if ( bRaiseBeforeEvent )
            {
                // set active path to null
                if (!RaiseBeforeActivePathChanged())
                    bAbort = true;
            }

            return bAbort;
        }

        /// <summary>
        /// Reads the online device, the edited device object and its current communication name
        /// from the communication page; with no page, all three keep their incoming values.
        /// </summary>
        private bool SetActivePath_AbortUpdatingComPage(ref string stOldName, CommunicationPage compage, ref IDeviceObject device)
        {
            bool bAbort = false;

            if (compage != null)
            {
                _onldev = compage.GetOnlineDevice();

                if (compage.DeviceEditorFrame != null)
                {
                    device = compage.DeviceEditorFrame.GetDeviceObject(false);
                    if (device != null)
                    {
                        ICommunicationSettings5 commExtended = device.CommunicationSettings as ICommunicationSettings5;
                        if (commExtended != null)
                        {
                            stOldName = commExtended.Name;
                        }
                    }
                }
            }

            return bAbort;
        }

        /// <summary>
        /// After a real path change on a top-level device, writes a derived address into the single
        /// child device that allows direct communication. The address is the parent's address, a
        /// dot, and the target setting's suffix; for example, 0301.1000 with suffix 2 gives
        /// 0301.1000.2. The gateway is copied as well. It does nothing during a reload, for a
        /// nested device, for a device without an address, or for an empty suffix.
        /// </summary>
        private void AutoSetActivePathForChildPlc()
        {
            CommunicationPage compage = CommPageHelper.GetComPage();
            if (compage != null)
            {
                if (_bInReload || CommunicationPage.IsReloading)
                {
                    return;
                }

                IDeviceObject device = compage.DeviceEditorFrame.GetDeviceObject(false);
                if (device != null)
                {
                    // Only a device at the project root with an address can pass its path down.
                    if (device.MetaObject.ParentObjectGuid != Guid.Empty || device.CommunicationSettings.Address == null)
                    {
                        return;
                    }

                    ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
                    if (targetSettings != null)
                    {
                        try
                        {
                            string stActivePathChild = LocalTargetSettings.SetActivePathForChild.GetStringValue(targetSettings);
                            if (stActivePathChild != string.Empty)
                            {
                                #region Check if there's exactly one child device in the project that allows direct communication

                                int nChildDeviceCounter = 0;
                                // Scans every object in the project; each other device object that
                                // allows direct communication is traced to its top-most ancestor
                                // and counted when that ancestor is this device.
                                Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(compage.DeviceEditorFrame.Editor.ProjectHandle);
                                    
                                IDeviceObject objConnectionSettingChildPlcDev = null;
                                foreach (Guid guid in guids)
                                {
                                    if (guid != device.MetaObject.ObjectGuid)
                                    {
                                        IMetaObjectStub metaobj = APEnvironment.ObjectMgr.GetMetaObjectStub(compage.DeviceEditorFrame.Editor.ProjectHandle, guid);
                                        if (metaobj != null && typeof(IDeviceObject).IsAssignableFrom(metaobj.ObjectType))
                                        {
                                            IDeviceObject objConnectionSettingDev = APEnvironment.ObjectMgr.GetObjectToRead(metaobj.ProjectHandle, metaobj.ObjectGuid).Object as IDeviceObject;
                                            if (objConnectionSettingDev != null && objConnectionSettingDev.AllowsDirectCommunication)
                                            {
                                                if (metaobj.ParentObjectGuid != System.Guid.Empty)
                                                {
                                                    IMetaObjectStub metaParentObject = APEnvironment.ObjectMgr.GetMetaObjectStub(metaobj.ProjectHandle, metaobj.ParentObjectGuid);
                                                    // Follows parent links until an object with an empty
                                                    // parent GUID is reached; that object is the root
                                                    // ancestor.
                                                    while (metaParentObject.ParentObjectGuid != System.Guid.Empty)
                                                    {
                                                        metaParentObject = APEnvironment.ObjectMgr.GetMetaObjectStub(metaParentObject.ProjectHandle, metaParentObject.ParentObjectGuid); // get upper parent 
                                                    }
                                                    if (metaParentObject.ObjectGuid == device.MetaObject.ObjectGuid)
                                                    {
                                                        objConnectionSettingChildPlcDev = objConnectionSettingDev;
                                                        nChildDeviceCounter++;
                                                    }
                                                }

                                            }
                                        }
                                    }

                                }
                                // Exactly one qualifying child is required; with none, nothing
                                // happens and no message is shown, and with several an error is
                                // shown.
                                if (nChildDeviceCounter == 1 && objConnectionSettingChildPlcDev != null)
                                {
                                    string stWhyActivePathFailed = string.Format(Strings.Error_FailedToSetActivePathChild_Specific, objConnectionSettingChildPlcDev.MetaObject.Name);
                                    // The parent's address is cloned so the suffixed address can
                                    // be built without changing the parent's own settings.
                                    IDeviceAddress devAddressAtty = (device.CommunicationSettings.Address.Clone() as IDeviceAddress);

                                    devAddressAtty.SetAddress(device.CommunicationSettings.Address.ToString()
                                                            + "." + stActivePathChild);

                                    // if the setting is the same as before, it is not needed to change the setting again
                                    if ((objConnectionSettingChildPlcDev.CommunicationSettings.Address != null)
                                        && (devAddressAtty.ToString() == objConnectionSettingChildPlcDev.CommunicationSettings.Address.ToString())
                                        && (objConnectionSettingChildPlcDev.CommunicationSettings.Gateway == device.CommunicationSettings.Gateway))
                                    {
                                        return;
                                    }
                                    try
                                    {
                                        try
                                        {
                                            // Set before fetching the object for change, so any
                                            // nested SetActiveDevice during SetObject returns here
                                            // before doing anything.
                                            _bInReload = true;
                                            // The object is fetched for modification first, so the
                                            // gateway and address set below are on the object that
                                            // SetObject stores.
                                            objConnectionSettingChildPlcDev = (APEnvironment.ObjectMgr.GetObjectToModify(
                                                                                                    device.MetaObject.ProjectHandle,
                                                                                                    objConnectionSettingChildPlcDev.MetaObject.ObjectGuid).
                                                                                                        Object as IDeviceObject);

                                            //Inherit gateway from parent PLC
                                            objConnectionSettingChildPlcDev.CommunicationSettings.Gateway = device.CommunicationSettings.Gateway;
                                            objConnectionSettingChildPlcDev.CommunicationSettings.Address = devAddressAtty;
                                            Cursor.Current = Cursors.WaitCursor;

                                            APEnvironment.ObjectMgr.SetObject(objConnectionSettingChildPlcDev.MetaObject, true, compage.DeviceEditorFrame.Editor);
                                        }
                                        catch (System.Exception ex)
                                        {
                                            // If the child is still held for modification after a
                                            // failure, SetObject is called with false before the
                                            // error is shown.
                                            if (objConnectionSettingChildPlcDev != null)
                                            {
                                                if (objConnectionSettingChildPlcDev.MetaObject.IsToModify)
                                                {
                                                    APEnvironment.ObjectMgr.SetObject(
                                                        objConnectionSettingChildPlcDev.MetaObject, false, compage.DeviceEditorFrame.Editor);
                                                }
                                            }

                                            APEnvironment.MessageService.Error(stWhyActivePathFailed + " " + ex.Message,
                                                                                "Error_AutoSetActivePathForChildFailed");
                                        }
                                    }
                                    finally
                                    {
                                        // Runs on every exit from the write, so the reentry flag
                                        // and the wait cursor never stay set.
                                        _bInReload = false;
                                        Cursor.Current = Cursors.Arrow;
                                    }
                                }
                                else
                                {
                                    if (nChildDeviceCounter > 1)
                                    {
                                        APEnvironment.MessageService.Error(Strings.Error_FailedToSetActivePathChild_Generic + " " + Strings.Error_MultipleDevicesFound,
                                                                            "Error_FailedToSetActivePathChild_Generic");
                                    }
                                }

                                #endregion
                            }
                        }
                        catch (System.Exception e)
                        {
                            APEnvironment.MessageService.Error(Strings.Error_FailedToSetActivePathChild_Generic + " " + e.Message,
                                                                "Error_FailedToSetActivePathChild_Generic");
                        }
                    }
                }
            }

        }

        #endregion
        /// <summary>
        /// Creates the extended scan root once and attaches it under the sentinel; each later call
        /// reuses it and clears its earlier results.
        /// </summary>
        public ExtendedNetworkScanParentNode AddExtendedNetworkScanRootNode()
        {
            if (ExtendedScanParent == null)
            {
                ExtendedScanParent = new ExtendedNetworkScanParentNode();
                ExtendedScanParent.Parent = Sentinel;
                UnderlyingModel.AddRootNode(ExtendedScanParent);
            }
            ExtendedScanParent.ClearChildren();
            return ExtendedScanParent;
        }

        /// <summary>
        /// Adds one extended scan hit under the extended scan root and raises Inserted. It returns
        /// null when there is no root, when the hit belongs to a known device, or when the insert
        /// notification throws; in that last case the node stays in the tree.
        /// </summary>
        public ExtendedNetworkScanResultNode AddExtendedNetworkScanResult(ExtendedNetworkScanResult result)
        {
            if (ExtendedScanParent == null)
                return null;

            var node = new ExtendedNetworkScanResultNode(result.IpAddress, result.Port);
            if (string.IsNullOrEmpty(result.DisplayName))
            {
                node.Name = result.IpAddress.ToString();
            }
            else
            {
                node.Name = string.Format("{0} ({1})", result.DisplayName, result.IpAddress);
                node.HostName = result.DisplayName;
            }

            // Because only named results get a HostName, results without a display name are never
            // filtered out.
            if (FilterExtendedScanResult(node))
            {
                return null;
            }
           
            int newIndex = ExtendedScanParent.AddChild(node);
            try
            {
                RaiseInserted(new TreeTableModelEventArgs(ExtendedScanParent, newIndex, node));
                return node;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// A result is hidden when its host name starts with a known device name, ignoring case. An
        /// empty device name in the list is skipped.
        /// </summary>
        private bool FilterExtendedScanResult(ExtendedNetworkScanResultNode n)
        {
            foreach (string sDevice in _foundDevices)
            {
                // The prefix test ignores case. For example, a known device "PLC01" hides host
                // name "plc01.local", but does not hide "myplc01".
                if(!string.IsNullOrEmpty(sDevice) && !string.IsNullOrEmpty(n.HostName) && n.HostName.StartsWith(sDevice, true, null))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Null until AddExtendedNetworkScanRootNode runs; Rebuild's ClearRootNodes does not reset
        /// it.
        /// </summary>
        internal ExtendedNetworkScanParentNode ExtendedScanParent { get; private set; }
    }

    #endregion
}
