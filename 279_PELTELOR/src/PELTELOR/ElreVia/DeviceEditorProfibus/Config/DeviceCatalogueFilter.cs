/*
 * Decides whether a catalogue device may be offered when a submodule is added or replaced under an
 * explicit connector of module type 84, or when a child is added to such a connector. For a new
 * target stub, the context-aware Match finds that parent connector. It reads the target's subslot
 * from the device's SlaveConfig. It then builds an interface prefix from the vendor and device
 * IDs, plus ModuleRef entries parsed from the parent connector's additional interfaces. These
 * results are cached in fields tied to the target stub, so later calls for the same stub only test
 * the description's connectors against them.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorProfibus.Config;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Import;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Config
{
    /// <summary>
    /// Holds per-target state across calls; the lookup of parent connector, subslot and references
    /// runs again only when a different stub reference is passed in.
    /// </summary>
    [TypeGuid("{F57A5198-30FA-4252-BC78-89F15312CD10}")]
    internal class DeviceCatalogueFilter : IDeviceCatalogueFactory2
    {
        /// <summary>
        /// Module type tested on the parent connector and on each connector of a candidate device
        /// description.
        /// </summary>
        private const int ProfinetModuleType = 84;

        /// <summary>
        /// Stub for which the cached fields below were last computed; compared by reference in the
        /// context-aware Match.
        /// </summary>
        private IMetaObjectStub targetMos = null;
        /// <summary>
        /// True when the target sits under a connector of module type 84 and filtering applies;
        /// while false, the remaining cached fields are not read.
        /// </summary>
        private bool isDAPConnector = false;
        /// <summary>
        /// Subslot number taken from SlaveConfig.subslots for the target's position; stays 0 when
        /// no config or no in-range entry is found.
        /// </summary>
        private ushort subslot = 0;
        /// <summary>
        /// Submodule references parsed from the parent connector's additional interfaces; each
        /// candidate connector's submodule ID is looked up here.
        /// </summary>
        private List<ModuleRef> submoduleRefs = new List<ModuleRef>();
        /// <summary>
        /// Prefix that a candidate connector's Interface must start with; the rest of the string is
        /// the submodule ID.
        /// </summary>
        private string interfacePrefix = string.Empty;

        public DeviceCatalogueFilter()
        {
        }

        /// <summary>
        /// Context-free overload: it never filters, always leaves the device visible and returns
        /// false to report that no decision was made.
        /// </summary>
        public bool Match(IMetaObjectStub mos, PELTELOR.ElreVia.DeviceObject.IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice)
        {
            bDoNotShowDevice = false;
            return false;
        }

        /// <summary>
        /// Returns true when a filtering decision was made, with bDoNotShowDevice saying whether to
        /// hide the device. Returns false with bDoNotShowDevice false when mos or devdesc is null,
        /// DeviceGuids is empty, or isDAPConnector ends up false.
        /// </summary>
        public bool Match(IMetaObjectStub mos, PELTELOR.ElreVia.DeviceObject.IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice, PELTELOR.ElreVia.DeviceObject.AddDeviceContext context)
        {
            // When ConfigController.MasterGuids.DeviceGuids is empty, all filtering is skipped and
            // the device stays visible.
            if (mos != null && devdesc != null && APEnvironment.ConfigController.MasterGuids.DeviceGuids.Count > 0)
            {
                // Renew module list when mos is not targetMos
                if (targetMos == null || targetMos != mos)
                {
                    // Flag and subslot are reset for the new target. interfacePrefix and
                    // submoduleRefs are not reset; they are overwritten below only when an item ID
                    // is obtained.
                    targetMos = mos;
                    isDAPConnector = false;
                    subslot = 0;
                    GsdmlItemID deviceItemID = null;
                    IExplicitConnector parentConnector = null;
                    IDeviceObject parentDevice = null;

                    // Add Submodule to DAP
                    if (mos != null && typeof(PELTELOR.ElreVia.DeviceObject.ISlotDeviceObject).IsAssignableFrom(mos.ObjectType))
                    {
                        // For a slot object, only the replace contexts read a subslot; a plain
                        // submodule add leaves isDAPConnector false, so no filtering applies.
                        switch (context)
                        {
                            case AddDeviceContext.ADC_SUBMODULE_ADD:
                                break;

                            case AddDeviceContext.ADC_SUBMODULE_REPLACE:
                            case AddDeviceContext.ADC_MODULE_REPLACE:
                                // The replaced object's parent must be an explicit connector of
                                // module type 84 for filtering to apply.
                                PELTELOR.ElreVia.Core.Objects.IMetaObjectStub parentMos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
                                if (parentMos != null && typeof(IExplicitConnector).IsAssignableFrom(parentMos.ObjectType))
                                {
                                    IDeviceManagerInfo parentInfo = APEnvironment.DeviceMgr.CreateInfo(mos.ProjectHandle, mos.ParentObjectGuid);
                                    if (parentInfo.IsExplicitConnector)
                                    {
                                        parentConnector = parentInfo.Object as IExplicitConnector;
                                        if (parentConnector.ModuleType == ProfinetModuleType)
                                        {
                                            // Set before the config lookup, so filtering applies
                                            // even when no SlaveConfig or in-range subslot entry
                                            // exists; subslot then stays 0.
                                            isDAPConnector = true;
                                            
                                            parentDevice = parentConnector.GetDeviceObject();

                                            // The target's position among the connector's children
                                            // selects its subslot entry; for example, deviceIndex
                                            // 2 reads config.subslots[2].
                                            int deviceIndex = ConfigManager.GetDeviceIndex(parentInfo, mos.ObjectGuid);
                                            PELTELOR.ElreVia.ProfinetIO.SlaveConfig config = APEnvironment.ConfigController.FindPNDevice(parentDevice.MetaObject.ObjectGuid) as PELTELOR.ElreVia.ProfinetIO.SlaveConfig;
                                            if (config != null && deviceIndex < config.subslots.Length)
                                            {
                                                subslot = config.subslots[deviceIndex];
                                            }
                                            deviceItemID = PELTELOR.ElreVia.ProfinetIO.GSDML_Schema.GsdmlUtil.GetItemID(parentDevice.DeviceIdentification.Id);
                                        }
                                    }
                                }
                                break;

                            default:
                                break;
                        }
                    }

                    // Add child to Submodule
                    else if (mos != null && typeof(IExplicitConnector).IsAssignableFrom(mos.ObjectType))
                    {
                        // Here mos is itself a connector, so childInfo describes its parent, found
                        // through ParentObjectGuid.
                        IDeviceManagerInfo childInfo = APEnvironment.DeviceMgr.CreateInfo(mos.ProjectHandle, mos.ParentObjectGuid);
                        if (childInfo.IsExplicitConnector)
                        {
                            parentConnector = childInfo.Object as IExplicitConnector;
                            if (parentConnector.ModuleType == ProfinetModuleType)
                            {
                                parentDevice = parentConnector.GetDeviceObject();
                                
                                int childIndex = ConfigManager.GetDeviceIndex(childInfo, mos.ObjectGuid);
                                int searchIndex = -1;
                                // Adding a submodule after the child at index i uses subslot entry
                                // i+1, while a replace or a connector add uses index i. For
                                // example, childIndex 0 with ADC_SUBMODULE_ADD gives searchIndex
                                // 1, but the same index with a replace gives 0, which the check
                                // below skips.
                                switch (context)
                                {
                                    case AddDeviceContext.ADC_SUBMODULE_ADD:
                                        searchIndex = childIndex + 1;
                                        break;

                                    case AddDeviceContext.ADC_SUBMODULE_REPLACE:
                                    case AddDeviceContext.ADC_CONNECTOR_ADD:
                                        searchIndex = childIndex;
                                        break;

                                    case AddDeviceContext.ADC_MODULE_REPLACE:
                                    default:
                                        break;
                                }

                                // Index 0 and the -1 default, used for a module replace and for
                                // any other context, leave filtering off for this target.
                                if (searchIndex > 0)
                                {
                                    PELTELOR.ElreVia.ProfinetIO.SlaveConfig config = APEnvironment.ConfigController.FindPNDevice(parentDevice.MetaObject.ObjectGuid) as PELTELOR.ElreVia.ProfinetIO.SlaveConfig;
                                    if (config != null && searchIndex < config.subslots.Length)
                                    {
                                        subslot = config.subslots[searchIndex];
                                        // Unlike the slot branch, filtering applies here only when
                                        // a subslot entry was actually found.
                                        isDAPConnector = true;

                                        deviceItemID = PELTELOR.ElreVia.ProfinetIO.GSDML_Schema.GsdmlUtil.GetItemID(parentDevice.DeviceIdentification.Id);
                                    }
                                }
                            }
                        }
                    }

                    if (isDAPConnector)
                    {
                        if (deviceItemID != null)
                        {
                            // Example: VendorID 0x1234 and DeviceID 0x0005 give
                            // "PNIO2-Submodule.0x1234_0x0005_"; X4 pads each value to at least
                            // four uppercase hex digits.
                            interfacePrefix = "PNIO2-Submodule" 
                                + string.Format(".0x{0:X4}_0x{1:X4}_", deviceItemID.VendorID, deviceItemID.DeviceID);

                            // Same IDs behind a different text and ending in a space, e.g.
                            // "Profinet-SubmodulRef.0x1234_0x0005 "; only additional interfaces
                            // that start with it are parsed into ModuleRefs.
                            string submoduleRefPrefix = "Profinet-SubmodulRef."
                                + string.Format("0x{0:X4}_0x{1:X4} ", deviceItemID.VendorID, deviceItemID.DeviceID);

                            List<string> pnRefs = GetPNRefs(parentConnector, parentDevice, submoduleRefPrefix);
                            submoduleRefs = CreateSubmoduleRefs(pnRefs);
                        }

                    }
                }


                // Check interfaces in devdesc
                if (isDAPConnector)
                {
                    // Hidden by default; the device is shown only if one of its connectors names a
                    // referenced submodule that accepts the cached subslot.
                    bDoNotShowDevice = true;

                    foreach (PELTELOR.ElreVia.DeviceObject.IConnector con in devdesc.Connectors)
                    {
                        if (con.ModuleType != ProfinetModuleType || !con.Interface.StartsWith(interfacePrefix))
                        {
                            continue;
                        }
                            
                        // For example, Interface "PNIO2-Submodule.0x1234_0x0005_ABC" yields "ABC",
                        // which must equal moduleItemTarget exactly; only the first ModuleRef with
                        // that ID is checked.
                        string submoduleID = con.Interface.Substring(interfacePrefix.Length);
                        ModuleRef newModuleRef = submoduleRefs.Find(m => m.moduleItemTarget == submoduleID);
                        if (newModuleRef != null)
                        {
                            if (newModuleRef.MatchSlot(subslot))
                            {
                                bDoNotShowDevice = false;
                                break;
                            }
                        }
                    }
                    // True even when every connector was skipped, so a description with no
                    // matching connector stays hidden.
                    return true;
                }

            }
            bDoNotShowDevice = false;
            return false;
        }

        /// <summary>
        /// Returns the text after refPrefix for each additional interface on the device connector
        /// whose ConnectorId equals exCon's. Only the first such connector is examined. The list is
        /// empty when no connector matches or it has no additional interfaces.
        /// </summary>
        private static List<string> GetPNRefs(IExplicitConnector exCon, IDeviceObject device, string refPrefix)
        {
            List<string> refList = new List<string>();
            foreach (IConnector con in device.Connectors)
            {
                if (con.ConnectorId != exCon.ConnectorId)
                {
                    continue;
                }
                IConnector7 parentCon = con as IConnector7;
                if (parentCon.AdditionalInterfaces == null)
                {
                    break;
                }

                foreach (string pnInterface in parentCon.AdditionalInterfaces)
                {
                    if (pnInterface.StartsWith(refPrefix))
                    {
                        refList.Add(pnInterface.Substring(refPrefix.Length));
                    }
                }
                break;
            }

            return refList;
        }

        /// <summary>
        /// Parses each reference string into allowed, used, fixed and submoduleID values; unknown
        /// keys are ignored, and entries without a submodule ID are dropped.
        /// </summary>
        private List<ModuleRef> CreateSubmoduleRefs(List<string> pnRefs)
        {
            List<ModuleRef> refList = new List<ModuleRef>();
            foreach (string refString in pnRefs)
            {
                string allowed = string.Empty;
                string used = string.Empty;
                string fixedSlots = string.Empty;
                string itemTarget = string.Empty;

                // cut info
                string[] info = refString.Split(new string[] { "' " }, StringSplitOptions.None);

                foreach (string str in info)
                {
                    if (str.StartsWith("allowed='"))
                    {
                        allowed = str.Substring("allowed='".Length);
                    }
                    else if (str.StartsWith("used='"))
                    {
                        used = str.Substring("used='".Length);
                    }
                    else if (str.StartsWith("fixed='"))
                    {
                        fixedSlots = str.Substring("fixed='".Length);
                    }
                    else if (str.StartsWith("submoduleID='"))
                    {
                        itemTarget = str.Substring("submoduleID='".Length);
                        // Drops the final character, which is the closing quote left when
                        // submoduleID is the last token; the example above leaves "X1".
                        itemTarget = itemTarget.Substring(0, itemTarget.Length - 1);
                    }
                }

                if (!string.IsNullOrEmpty(itemTarget))
                {
                    ModuleRef newModuleRef = new ModuleRef(itemTarget, allowed, used, fixedSlots);
                    refList.Add(newModuleRef);
                }
            }
            return refList;
        }
    }
}
