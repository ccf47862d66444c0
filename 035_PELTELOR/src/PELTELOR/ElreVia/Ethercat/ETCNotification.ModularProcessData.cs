/*
 * Builds the process-data and startup-parameter configuration of a modular coupler device from the
 * modules plugged under it. A single static method first reads flags from the master and from the
 * coupler's own connectors. It then walks every module of every parent connector in order,
 * shifting slot-dependent SDO, PDO and PDO-entry indices by slot and slot-group increments and
 * collecting one ident per module. From those idents it adds slot configuration SDOs for object
 * 0xF030. Finally it sorts the module PDOs by PDO group and module number and merges them with the
 * currently assigned PDOs into dictNewPDOItems, carrying over IEC addresses, mapping variables and
 * comments.
 */
#pragma warning disable 1591

using System;

using System.Collections;
using System.Collections.Generic;

using System.Linq;
using System.Text;
using System.Windows.Forms;


using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.DeviceObject;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using System.Diagnostics;
using PELTELOR.ElreVia.EthercatModularDevice;
using System.Security.Cryptography;

namespace PELTELOR.ElreVia.Ethercat
{
    public partial class ETCNotification : IETCNotification4, IETCNotification3, IETCNotification2, IETCNotification, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Writes into dictNewPDOItems, liSdoItems, dictHasChannels and dictChangeChannels and sets
        /// bNewMDPConfig; none of the collections is cleared here. arCurrentPDOItems is passed to
        /// LoadDataFromConfig for the coupler's master-side connector and afterwards read as the
        /// current assignment that module PDOs are merged against. bUpdateModules lets a changed
        /// module keep its current entry layout, and bSaveExpertData copies PDO and entry names
        /// from the current items onto the new ones.
        /// </summary>
        internal static void CalcModularProcessData(IDeviceObject couplerdevice, LDictionary<uint, PDOITEM> dictNewPDOItems,
            System.Collections.ArrayList arCurrentPDOItems, LList<SDOITEM> liSdoItems, LDictionary<Guid, bool> dictHasChannels,
            LDictionary<Guid, bool> dictChangeChannels, ref bool bNewMDPConfig, bool bUpdateModules, bool bSaveExpertData)
        {
            // Reset first so the result depends only on the master found below; any one master
            // connector meeting the threshold sets it true, and nothing later sets it back to
            // false.
            bNewMDPConfig = false;
            IConnector connectorMaster = null;
            PELTELOR.ElreVia.Core.Objects.IMetaObject lMaster;

            // The master is looked up through the coupler's project handle and object guid; when
            // none is found, or it is not a device object, bNewMDPConfig stays false and module
            // PDOs are treated with the older naming rules below.
            lMaster = GetMaster(couplerdevice.MetaObject.ProjectHandle, couplerdevice.MetaObject.ObjectGuid);
            if ((lMaster != null) && (lMaster.Object is IDeviceObject))
            {
                // Every connector of the master is checked, not just the first, so a single
                // qualifying connector is enough.
                foreach (IConnector conn in (lMaster.Object as IDeviceObject).Connectors)
                {
                    IParameter pConfigVersion = conn.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_CONFIGVERSION);
                    UInt32 ui;

                    // The config version must exist, be non-empty, parse with UInt32.TryParse and
                    // reach the constant threshold; a value TryParse rejects counts as below it.
                    if (pConfigVersion != null
                        && !String.IsNullOrEmpty(pConfigVersion.Value)
                        && UInt32.TryParse(pConfigVersion.Value, out ui)
                        && ui >= 0x03050B00u)
                    {
                        bNewMDPConfig = true;
                    }
                }

            }
            // Helper over the coupler's device description; it supplies the default and per-slot
            // increments, slot groups, module PDO groups, the object directory and the ChangeSGSL
            // renaming used throughout this method.
            XMLFileHelper lxmlhelperDevice = new XMLFileHelper(couplerdevice);
            LoadSavePDOData lloadsavepdodata;
            List<ModulePdoGroup> liPdoGroup = null;
            // liPdoGroup stays null when the description defines no module PDO groups, which turns
            // every DoGroupAligment call below into a no-op branch.
            if (lxmlhelperDevice.HasModulePdoGroup())
                liPdoGroup = lxmlhelperDevice.ModulePdoGroup;
            
            lloadsavepdodata = new LoadSavePDOData(lxmlhelperDevice);
            // Module PDO lists keyed by (PDO group << 16) + module number, so SortedList orders
            // them first by PDO group and then by module position.
            SortedList<int, System.Collections.ArrayList> lsortlistNewPDOItems = new SortedList<int, ArrayList>();
            // uiCnt numbers counted modules from 1 across all parent connectors; uiModuleCounter
            // indexes SlotData and advances once per parent connector.
            uint uiCnt = 0;
            uint uiModuleCounter = 0;
            // Device-wide increments are only defaults; each parent connector replaces them with
            // its own SlotData entry when one exists, otherwise the previous connector's values
            // stay in force.
            uint uiPdoIncrement = lxmlhelperDevice.SlotsData.uiSlotPdoIncrement;
            uint uiPdoGroupIncrement = lxmlhelperDevice.SlotsData.uiSlotGroupPdoIncrement;
            uint uiIndexIncrement = lxmlhelperDevice.SlotsData.uiSlotIndexIncrement;
            uint uiIndexGroupIncrement = lxmlhelperDevice.SlotsData.uiSlotGroupIndexIncrement;
            uint uiCurSlotGroup = 0;
            uint uiMaxSlotGroup = 0;
            
            // The highest slot group is taken over all SlotData entries, skipping UInt32.MaxValue,
            // which marks an entry without a group. Since the current group is only ever taken
            // from these same entries or stays 0, every group a connector can select has a slot in
            // the counter array; with no SlotData the array has one element for group 0.
            foreach (SlotData slotData in lxmlhelperDevice.SlotData)
            {
                if (slotData.uiSlotGroup > uiMaxSlotGroup && slotData.uiSlotGroup != UInt32.MaxValue)
                    uiMaxSlotGroup = slotData.uiSlotGroup;

            }                
            // cuiModuleCounts[g] counts the modules of slot group g seen so far, starting at 1,
            // and is read after the increment, which is why every slot shift below subtracts 1.
            uint[] cuiModuleCounts = new uint[(int)uiMaxSlotGroup + 1];
            Boolean bSlotCfg = false;
            Boolean bSlotCfgTransitionInIp = false;
            Boolean bCompleteAccess = false;
            // A max slot count of 0 means no cap on the number of slot entries downloaded.
            UInt32 uiMaxSlotCount = 0;
            // One ident per counted module in slot order, 0 for modules without a convertible
            // ident; iDownloadSlotCount follows the list length up to the last non-zero ident.
            LList<UInt32> liModuleIdentList = new LList<UInt32>();
            int iDownloadSlotCount = 0;
            foreach (IConnector connector in couplerdevice.Connectors)
            {
                // Connectors of module type 65 that carry host parameters form the coupler's
                // master side: the last such connector becomes connectorMaster, its parameters set
                // the slot configuration options, and its current PDOs are loaded.
                if (connector.HostParameterSet.Count > 0 && connector.ModuleType == 65)
                {
                    connectorMaster = connector;
                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_COMPLETEACCESS))
                    {
                        IParameter paraSlotCfg = connector.HostParameterSet.GetParameter(ETCConstants.ETC_COMPLETEACCESS);
                        // A missing or empty parameter leaves the flag at false or 0; a value that
                        // does not parse also yields false or 0, because TryParse sets its out
                        // argument to the default on failure.
                        if (!String.IsNullOrEmpty(paraSlotCfg.Value))
                        {
                            Boolean.TryParse(paraSlotCfg.Value, out bCompleteAccess);
                        }
                    }
                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_DOWNLOADSLOTCONFIG))
                    {
                        IParameter paraSlotCfg = connector.HostParameterSet.GetParameter(ETCConstants.ETC_DOWNLOADSLOTCONFIG);
                        if (!String.IsNullOrEmpty(paraSlotCfg.Value))
                        {
                            _ = Boolean.TryParse(paraSlotCfg.Value, out bSlotCfg);
                        }
                    }
                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_MAXSLOTCOUNT))
                    {
                        IParameter paraMaxSlotCount = connector.HostParameterSet.GetParameter(ETCConstants.ETC_MAXSLOTCOUNT);
                        if (!String.IsNullOrEmpty(paraMaxSlotCount.Value))
                        {
                            UInt32.TryParse(paraMaxSlotCount.Value, out uiMaxSlotCount);
                        }
                    }
                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_DOWNLOADSLOTCONFIGTRANSITIONINIP))
                    {
                        IParameter paraSlotCfg = connector.HostParameterSet.GetParameter(ETCConstants.ETC_DOWNLOADSLOTCONFIGTRANSITIONINIP);
                        if (!String.IsNullOrEmpty(paraSlotCfg.Value))
                        {
                            _ = Boolean.TryParse(paraSlotCfg.Value, out bSlotCfgTransitionInIp);
                        }
                    }

                    // Loaded before any module is processed, so arCurrentPDOItems already holds
                    // the current assignment when module PDOs are compared against it.
                    lloadsavepdodata.LoadDataFromConfig(arCurrentPDOItems, connector);
                }

                // Each parent connector is one slot position for SlotData, however many modules
                // its adapters hold.
                if ((connector.ConnectorRole == ConnectorRole.Parent))
                {
                    ushort usMyAdvPs;
                    ushort usMyAdvPsg;

                    usMyAdvPs = usMyAdvPsg = 0;
                    // Connectors beyond the SlotData count keep the increments and group of the
                    // previous connector. Only a PDO increment taken from SlotData is raised from
                    // 0 to 1, so slot-dependent PDO indices still differ per module; the index
                    // increments are never adjusted.
                    if (lxmlhelperDevice.SlotData.Count > uiModuleCounter)
                    {
                        uiPdoIncrement = lxmlhelperDevice.SlotData[(int)uiModuleCounter].uiSlotPdoIncrement;
                        uiPdoGroupIncrement = lxmlhelperDevice.SlotData[(int)uiModuleCounter].uiSlotGroupPdoIncrement;
                        uiIndexIncrement = lxmlhelperDevice.SlotData[(int)uiModuleCounter].uiSlotIndexIncrement;
                        uiIndexGroupIncrement = lxmlhelperDevice.SlotData[(int)uiModuleCounter].uiSlotGroupIndexIncrement;
                        // A slot without a group keeps the group of the previous connector, 0 at
                        // the start.
                        if (lxmlhelperDevice.SlotData[(int)uiModuleCounter].uiSlotGroup != UInt32.MaxValue)
                            uiCurSlotGroup = lxmlhelperDevice.SlotData[(int)uiModuleCounter].uiSlotGroup;
                        if (uiPdoIncrement == 0)
                            uiPdoIncrement = 1;
                    }
                    uiModuleCounter++;

                    // Modules are visited adapter by adapter in the order the connector lists
                    // them, which fixes module numbers, slot shifts and ident positions.
                    foreach (IAdapter adapter in connector.Adapters)
                    {
                        foreach (Guid currentModuleGuid in adapter.Modules)
                        {
                            var moduleIdentFound = false;
                            // Only non-empty module guids on connectors of module type 67 are
                            // processed; a guid whose object no longer exists is skipped after a
                            // debug assertion and gets neither a module number nor an ident entry.
                            if (currentModuleGuid != Guid.Empty
                                && connector.ModuleType == 67)
                            {
                                if (!APEnvironment.ObjectMgr.ExistsObject(couplerdevice.MetaObject.ProjectHandle,
                                                                                                            currentModuleGuid))
                                {
                                    Debug.Assert(false, String.Format("Guid {0} in adapter.Modules not valid - object does not exist", currentModuleGuid));
                                    continue;
                                }
                                IMetaObject currentModuleMetaObject;
                                currentModuleMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(
                                                                couplerdevice.MetaObject.ProjectHandle, currentModuleGuid);

                                // Modules excluded from the build take no module number, do not
                                // raise the group counter and add no ident, so the following
                                // modules move up one position.
                                if (!IsExcludedFromBuild(currentModuleMetaObject))
                                {
                                    // Both counters are raised before use, so the first module of
                                    // a group has group count 1 and the first module overall has
                                    // uiCnt 1, giving a zero offset.
                                    uiCnt++;
                                    cuiModuleCounts[(int)uiCurSlotGroup]++;

                                    // A counted object that is not a device object still consumes
                                    // a module number and adds a 0 ident below, but contributes no
                                    // SDOs or PDOs.
                                    if (currentModuleMetaObject != null
                                        && currentModuleMetaObject.Object is IDeviceObject)
                                    {
                                        IDeviceObject currentModuleDevObject = (currentModuleMetaObject.Object as IDeviceObject);
                                        XMLFileHelper xmlhelperModule = new XMLFileHelper(currentModuleDevObject);

                                        // SDOs must be loaded into the module's helper before
                                        // GetSDOList is read.
                                        xmlhelperModule.LoadSDOFromConfig();

                                        // Slot-dependent SDO indices move by the index increments.
                                        // Example: slot group 2 with group increment 0x100, third
                                        // module of that group with index increment 0x10 gives
                                        // index + 0x200 + 0x20; a slot-only SDO of the fourth
                                        // module overall with increment 0x10 gets index + 0x30.
                                        foreach (SDOITEM sdoitem in xmlhelperModule.GetSDOList)
                                        {
                                            if (sdoitem.bDependsOnSlot || sdoitem.bDependsOnSlotGroup)
                                            {
                                                if (sdoitem.bDependsOnSlotGroup)
                                                {
                                                    sdoitem.uiIndex += (uiCurSlotGroup * uiIndexGroupIncrement);

                                                    if (sdoitem.bDependsOnSlot)
                                                    {
                                                        sdoitem.uiIndex += (cuiModuleCounts[(int)uiCurSlotGroup]-1) * uiIndexIncrement;

                                                    }
                                                }
                                                else
                                                {
                                                    sdoitem.uiIndex += (uiCnt-1) * uiIndexIncrement;
                                                }
                                            }
                                            // Every module SDO, shifted or not, is marked
                                            // read-only and appended in module order.
                                            sdoitem.bReadOnly = true;
                                            liSdoItems.Add(sdoitem);
                                        }

                                        bool bLogicalDevice;
                                        // Computed once per module and applied below to each of
                                        // its PDOs as the logical-parameter flag.
                                        bLogicalDevice = CheckLogicalDevices(couplerdevice, bNewMDPConfig, currentModuleDevObject);



                                        foreach (IConnector currentModuleConnector in currentModuleDevObject.Connectors)
                                        {
                                            // PDO group 0, ident 0 and class 0 apply when the
                                            // matching parameter is missing, empty or not
                                            // convertible.
                                            int iMDPGroup = 0;
                                            UInt32 uiModuleIdent = 0;
                                            UInt32 uiModuleClass = 0;

                                            
                                            // Only module connectors of type 68 contribute idents
                                            // and PDO items; a module with several such connectors
                                            // adds several idents.
                                            if (currentModuleConnector.ModuleType == 68)
                                            {
                                                if (currentModuleConnector.HostParameterSet.Contains(ETCConstants.ETC_MODULE_MODULECLASS))
                                                {
                                                    IParameter paraModuleClass = currentModuleConnector.HostParameterSet.GetParameter(ETCConstants.ETC_MODULE_MODULECLASS);
                                                    if (!String.IsNullOrEmpty(paraModuleClass.Value))
                                                    {
                                                        // Single quotes are removed before the IEC
                                                        // conversion; the class is only compared with one
                                                        // constant when deciding whether the PDO list is
                                                        // inserted.
                                                        ConvertHelper.ConvertToUInt32(APEnvironment.LanguageModelMgr.GetConverterFromIEC(), paraModuleClass.Value.Replace("'", ""), out uiModuleClass);
                                                    }
                                                }
                                                if (currentModuleConnector.HostParameterSet.Contains(ETCConstants.ETC_MODULE_MODULEIDENT))
                                                {
                                                    IParameter paraModuleIdent = currentModuleConnector.HostParameterSet.GetParameter(ETCConstants.ETC_MODULE_MODULEIDENT);
                                                    if (!String.IsNullOrEmpty(paraModuleIdent.Value))
                                                    {
                                                        // An ident is recorded only if it converts.
                                                        // iDownloadSlotCount is set to the list length only
                                                        // for non-zero idents, so it ends at the position of
                                                        // the last non-zero ident.
                                                        if (ConvertHelper.ConvertToUInt32(APEnvironment.LanguageModelMgr.GetConverterFromIEC(), paraModuleIdent.Value, out uiModuleIdent))
                                                        {
                                                            liModuleIdentList.Add(uiModuleIdent);
                                                            moduleIdentFound = true;
                                                            if (uiModuleIdent > 0)
                                                                iDownloadSlotCount = liModuleIdentList.Count;
                                                        }
                                                    }
                                                }
                                                if (currentModuleConnector.HostParameterSet.Contains(ETCConstants.ETC_MODULE_MODULEPDOGROUP))
                                                {
                                                    IParameter paraModulePdoGroup = currentModuleConnector.HostParameterSet.GetParameter(ETCConstants.ETC_MODULE_MODULEPDOGROUP);
                                                    if (!String.IsNullOrEmpty(paraModulePdoGroup.Value))
                                                    {
                                                        // The PDO group becomes the high part of the sort
                                                        // key; an unparsable value leaves 0.
                                                        int.TryParse(paraModulePdoGroup.Value, out iMDPGroup);
                                                    }
                                                }

                                                LoadSavePDOData currentModuleLoadSaveData;
                                                ArrayList arPDOItems;

                                                // A fresh loader and list for each connector keep
                                                // this module's PDOs apart from the coupler's
                                                // current assignment.
                                                currentModuleLoadSaveData = new LoadSavePDOData();
                                                arPDOItems = new ArrayList();

                                                currentModuleLoadSaveData.LoadDataFromConfig(arPDOItems, currentModuleConnector);


                                                bool bHasParameterChannels = false;
                                                bool bIsSafetyIO = false;

                                                // The module has parameter channels if any host
                                                // parameter has a channel type; it counts as safety
                                                // I/O if GetSafetyChannel reports a safety channel
                                                // for any parameter or any parameter is a logical
                                                // IParameter9.
                                                foreach (IParameter currentParameter in currentModuleConnector.HostParameterSet)
                                                {

                                                    if (currentParameter.ChannelType != ChannelType.None)
                                                    {
                                                        bHasParameterChannels = true;
                                                    }
                                                    bIsSafetyIO |= LoadSavePDOData.GetSafetyChannel(currentParameter);
                                                    if ((currentParameter is IParameter9) && (currentParameter as IParameter9).LogicalParameter)
                                                    {
                                                        bIsSafetyIO = true;
                                                    }
                                                }
                                                // dictionary gets reset when module is replaced. This seems to happen for some reason even if module didn't change.
                                                if(!currentModuleConnector.HostParameterSet.Contains(1000))
                                                    dictHasChannels[currentModuleGuid] = bHasParameterChannels;

                                                bool bIsSafetyModule = false;
                                                // First pass: tag each PDO with its module guid,
                                                // mark it as MDP under the new config, and note
                                                // whether any PDO is a slave safety PDO; the second
                                                // pass needs that module-wide answer for every PDO.
                                                foreach (PDOITEM currentPdo in arPDOItems)
                                                {
                                                    currentPdo.moduleGuid = currentModuleGuid;
                                                    if (bNewMDPConfig)
                                                        currentPdo.bIsMDPModule = true;
                                                    bIsSafetyModule |= currentPdo.bSafetyPDOTypeSlave;
                                                }

                                                foreach (PDOITEM currentPdo in arPDOItems)
                                                {
                                                    // Second pass: each PDO gets the module number,
                                                    // keeps its unshifted index in uiIndexWithoutSlot
                                                    // and, if slot-dependent, moves by the PDO
                                                    // increments. Example: third module overall, PDO
                                                    // increment 1, slot-only index 0x1A00 becomes
                                                    // 0x1A02.
                                                    currentPdo.uiModuleNumber = uiCnt;
                                                    if (currentPdo.bDependOnSlot || currentPdo.bDependOnSlotGroup)
                                                    {
                                                        currentPdo.uiIndexWithoutSlot = currentPdo.uiIndex;
                                                        if (currentPdo.Type == PDOTYPE.RX) usMyAdvPs++;
                                                        else usMyAdvPsg++;

                                                        if (currentPdo.bDependOnSlotGroup)
                                                        {
                                                            // Group shift first, then the position inside the
                                                            // group; a group-only PDO ignores the module's
                                                            // position.
                                                            currentPdo.uiIndex += (uiCurSlotGroup * uiPdoGroupIncrement);

                                                            if (currentPdo.bDependOnSlot)
                                                            {
                                                                currentPdo.uiIndex += (cuiModuleCounts[(int)uiCurSlotGroup]-1) * uiPdoIncrement;

                                                            }

                                                        }
                                                        else
                                                        {
                                                            currentPdo.uiIndex += (uiCnt-1) * uiPdoIncrement;
                                                        }
                                                    }

                                                    // ChangeSGSL may rewrite the PDO name for the
                                                    // current slot group and module number; any rewrite
                                                    // records the module in dictChangeChannels so the
                                                    // caller sees that its names changed.
                                                    if (lxmlhelperDevice.ChangeSGSL(ref currentPdo.sName, uiCurSlotGroup, uiCnt))
                                                        dictChangeChannels[currentModuleGuid] = true;

                                                    // Entries are rebuilt into a new list of clones plus
                                                    // any filler entries; the list replaces
                                                    // currentPdo.Entry once every entry is handled.
                                                    List<PDOITEMENTRY> liMappedEntry = new List<PDOITEMENTRY>();
                                                    foreach (PDOITEMENTRY currentPdoEntry in currentPdo.Entry)
                                                    {
                                                        PDOITEMENTRY clonedPdoEntry;

                                                        clonedPdoEntry = new PDOITEMENTRY();
                                                        clonedPdoEntry.Clone(currentPdoEntry);
                                                        liMappedEntry.Add(clonedPdoEntry);

                                                        uint uiCurrentSize = clonedPdoEntry.uiSize;
                                                        // Entries larger than 248 are split: the clone keeps
                                                        // 240 and filler entries named '---' of at most 240
                                                        // follow it. Example: size 500 becomes 240, 240 and
                                                        // 20; 249 becomes 240 and 9; 248 stays whole.
                                                        // Fillers carry no index and are not shifted or
                                                        // renamed.
                                                        if (uiCurrentSize > 248)
                                                        {
                                                            clonedPdoEntry.uiSize = 240;
                                                            uiCurrentSize -= clonedPdoEntry.uiSize;
                                                            while (uiCurrentSize > 0)
                                                            {
                                                                uint uiEntrySize = Math.Min(uiCurrentSize, 240u);
                                                                PDOITEMENTRY addedPdoEntry = new PDOITEMENTRY();
                                                                addedPdoEntry.uiSize = uiEntrySize;
                                                                addedPdoEntry.sName = "---";
                                                                liMappedEntry.Add(addedPdoEntry);
                                                                uiCurrentSize -= uiEntrySize;
                                                            }
                                                        }

                                                        // Entries with index 0 are never shifted; the others
                                                        // depending on slot or slot group move by the index
                                                        // increments, not the PDO increments, the same way
                                                        // as the module SDOs.
                                                        if (clonedPdoEntry.uiIndex != 0)
                                                        {
                                                            if (clonedPdoEntry.bDependOnSlot || clonedPdoEntry.bDependOnSlotGroup)
                                                            {
                                                                clonedPdoEntry.uiIndexWithoutSlot = clonedPdoEntry.uiIndex;
                                                                if (clonedPdoEntry.bDependOnSlotGroup)
                                                                {
                                                                    clonedPdoEntry.uiIndex += (uiCurSlotGroup * uiIndexGroupIncrement);

                                                                    if (clonedPdoEntry.bDependOnSlot)
                                                                    {
                                                                        clonedPdoEntry.uiIndex += (cuiModuleCounts[(int)uiCurSlotGroup]-1) * uiIndexIncrement;

                                                                    }

                                                                }
                                                                else
                                                                {
                                                                    clonedPdoEntry.uiIndex += ((uiCnt-1) * uiIndexIncrement);
                                                                }
                                                            }
                                                        }
                                                        // old module config file with structure, add pdo name to entry name when no mdp.
                                                        if (!bNewMDPConfig && clonedPdoEntry.sName != string.Empty)
                                                        {
                                                            // Example: an entry named Input of module object
                                                            // Mod1 becomes Mod1 Input.
                                                            clonedPdoEntry.sName = currentModuleMetaObject.Name + " " + clonedPdoEntry.sName;
                                                        }
                                                        else if (clonedPdoEntry.uiIndex == 0 && clonedPdoEntry.usSubIndex == 0)
                                                        {
                                                            // Under the MDP config, or for an unnamed entry, a
                                                            // gap with index and sub-index 0 is named '---' like
                                                            // the split fillers.
                                                            clonedPdoEntry.sName = "---";
                                                        }

                                                        // Entry names and every comment text pass through
                                                        // the same slot renaming; the comment dictionary is
                                                        // swapped only when at least one text changed, and
                                                        // any change records the module in
                                                        // dictChangeChannels.
                                                        if (lxmlhelperDevice.ChangeSGSL(ref clonedPdoEntry.sName, uiCurSlotGroup, uiCnt))
                                                            dictChangeChannels[currentModuleGuid] = true;
                                                        LDictionary<string, string> newDictComments = new LDictionary<string, string>();
                                                        bool bChanged = false;
                                                        foreach (var oldComment in clonedPdoEntry._dictComments)
                                                        {
                                                            var sComment = oldComment.Value;
                                                            if (lxmlhelperDevice.ChangeSGSL(ref sComment, uiCurSlotGroup, uiCnt))
                                                                bChanged = true;
                                                            newDictComments.Add(oldComment.Key, sComment);
                                                        }
                                                        if (bChanged)
                                                        {
                                                            clonedPdoEntry._dictComments = newDictComments;
                                                            dictChangeChannels[currentModuleGuid] = true;
                                                        }
                                                    }

                                                    // The expanded list, fillers included, replaces the
                                                    // entries, and iPdoEntryCount follows its new
                                                    // length.
                                                    currentPdo.Entry = liMappedEntry;
                                                    currentPdo.iPdoEntryCount = liMappedEntry.Count;
                                                    // A PDO is logical when the module is a logical
                                                    // device; in a safety module only its slave safety
                                                    // PDOs keep that flag. A mismatch with the
                                                    // parameter-level safety finding records the module
                                                    // in dictChangeChannels.
                                                    currentPdo.bIsLogicalParameter = bLogicalDevice;
                                                    if (bIsSafetyModule)
                                                        currentPdo.bIsLogicalParameter = currentPdo.bSafetyPDOTypeSlave & bLogicalDevice;
                                                    if (currentPdo.bIsLogicalParameter != bIsSafetyIO)
                                                        dictChangeChannels[currentModuleGuid] = true;
                                                }


                                                // The PDO list is left out only when all three hold:
                                                // the module class equals the constant, the module's
                                                // version parses as System.Version, and the coupler
                                                // declares functional children types.
                                                if (uiModuleClass != 1960
                                                    || !System.Version.TryParse(currentModuleDevObject.DeviceIdentification.Version, out _)
                                                    || (couplerdevice as IDeviceObject2).FunctionalChildrenTypeGuids.Length == 0)
                                                { // don't insert extension module if it is inside branch elements
                                                    // Example: PDO group 1 and module number 3 give key
                                                    // 65539, which sorts after every group-0 key.
                                                    // SortedList.Add rejects a repeated key, so each
                                                    // group and module number pair can be added only
                                                    // once.
                                                    int iGroup = (iMDPGroup << 16) + (int)uiCnt;
                                                    lsortlistNewPDOItems.Add(iGroup, arPDOItems);
                                                }
                                            }
                                        }
                                    }
                                    // A counted module without a convertible ident still takes one
                                    // place in the ident list with 0, so later idents stay at
                                    // their slot positions.
                                    if (!moduleIdentFound)
                                        liModuleIdentList.Add(0);
                                }
                            }
                        }
                    }
                }
            }

            #region create SDOs

            // Slot configuration SDOs are built only when the download-slot-config flag is set on
            // the master-side connector.
            if (bSlotCfg) 
            {
                // Trailing 0 idents are dropped. Example: 5,0,7,0,0 becomes 5,0,7; the inner 0
                // stays as an empty slot.
                while (liModuleIdentList.Count > 0 && liModuleIdentList[liModuleIdentList.Count-1] == 0) 
                    liModuleIdentList.RemoveAt(liModuleIdentList.Count - 1);
                // With a positive max slot count the download count is the smaller of the trimmed
                // length and that cap; otherwise it keeps the position of the last non-zero ident,
                // which equals the trimmed length.
                if (uiMaxSlotCount > 0) 
                    iDownloadSlotCount = (int)Math.Min(liModuleIdentList.Count, uiMaxSlotCount); 
                // When the connector does not enable complete access, the object directory from
                // the description can still enable it if its 0xF030 sub-index 0 entry allows
                // complete access; a null directory leaves it off.
                if (!bCompleteAccess)
                {
                    LDictionary<uint, LList<SDOITEM>> dictMDPSdoEntries = lxmlhelperDevice.CreateObjectDirectoryFromXML();
                    if (dictMDPSdoEntries != null) 
                    {
                        foreach (var item in dictMDPSdoEntries)
                        {
                            foreach (var entry in item.Value)
                            {
                                if (entry.uiIndex == 0xF030 && entry.usSubIndex == 0)
                                    bCompleteAccess |= entry.bCompleteAccessPossible;
                            }
                        }
                    }
                }
                // Complete access: one SDO on 0xF030 sub-index 0 carries the first
                // iDownloadSlotCount idents as 4-byte values from BitConverter in the machine's
                // byte order, packed by GetCompleteAccessData, which also returns the size. With
                // the transition flag it goes to the front of liSdoItems, ahead of the module
                // SDOs; otherwise it follows them.
                if (bCompleteAccess)
                {
                    SDOITEM sdoitem = new SDOITEM();
                    List<byte> bytes = new List<byte>();

                    sdoitem.uiIndex = 0xF030;
                    sdoitem.usSubIndex = 0;
                    sdoitem.bCompleteAccess = true;
                    sdoitem.bReadOnly = true;
                    for (int i = 0; i < iDownloadSlotCount; i++)
                    {
                        bytes.AddRange(BitConverter.GetBytes(liModuleIdentList[i]));
                    }
                    int iSize;
                    string sValue = ETCHelper.GetCompleteAccessData(bytes, 4, out iSize);
                    sdoitem.sValue = sValue;
                    sdoitem.uiSize = (uint)iSize;
                    sdoitem.sName = "download slot cfg";
                    if (bSlotCfgTransitionInIp)
                    {
                        liSdoItems.Insert(0, sdoitem);
                    }
                    else
                    {
                        liSdoItems.Add(sdoitem);
                    }
                }
                else {
                    {
                        // first write a 0 to 0xf030 to remove old slot configuration
                        SDOITEM sdoitem_clear = new SDOITEM();
                        // Without complete access, sub-index 0 is first written 0, then
                        // sub-indices 1 to n get one ident each, then sub-index 0 gets the count.
                        // With the transition flag the inserts at 0, i+1 and n+1 keep this order
                        // at the head of the list; example n = 3 puts clear, entries 1 to 3 and
                        // the count at positions 0 to 4.
                        sdoitem_clear.uiIndex = 0xF030;
                        sdoitem_clear.usSubIndex = 0;
                        sdoitem_clear.bReadOnly = true;
                        sdoitem_clear.sValue = "0";
                        sdoitem_clear.uiSize = 8;
                        sdoitem_clear.sName = "clear slot cfg 0xf030 entries";
                        if (bSlotCfgTransitionInIp)
                        {
                            liSdoItems.Insert(0, sdoitem_clear);
                        }
                        else
                        {
                            liSdoItems.Add(sdoitem_clear);
                        }
                    }
                    // With no non-zero ident to download only the clear SDO is produced.
                    if (iDownloadSlotCount > 0) {
                        for (int i = 0; i < iDownloadSlotCount; i++)
                        {
                            SDOITEM sdoitem = new SDOITEM();
                            sdoitem.uiIndex = 0xF030;
                            sdoitem.usSubIndex = (UInt16)(i + 1);
                            sdoitem.bReadOnly = true;
                            // Idents are written as decimal strings with size 32, sub-indices
                            // counting from 1.
                            sdoitem.sValue = liModuleIdentList[i].ToString();
                            sdoitem.uiSize = 32;
                            sdoitem.sName = "download slot cfg 0xf030 entry";
                            if (bSlotCfgTransitionInIp)
                            {
                                liSdoItems.Insert(i + 1, sdoitem);
                            }
                            else
                            {
                                liSdoItems.Add(sdoitem);
                            }
                        }
                        {
                            SDOITEM sdoitem = new SDOITEM();
                            sdoitem.uiIndex = 0xF030;
                            sdoitem.usSubIndex = 0;
                            sdoitem.bReadOnly = true;
                            // The count written is the length of the trimmed ident list.
                            sdoitem.sValue = liModuleIdentList.Count.ToString();
                            sdoitem.uiSize = 8;
                            sdoitem.sName = "download slot cfg 0xf030 entry count";
                            if (bSlotCfgTransitionInIp)
                            {
                                liSdoItems.Insert(iDownloadSlotCount + 1, sdoitem);
                            }
                            else
                            {
                                liSdoItems.Add(sdoitem);
                            }
                        }
                    }
                
                }
            }

            #endregion

            // Module PDO lists are now flattened in key order into dictSortedPDOItems, with
            // DoGroupAligment applied for each PDO group passed over.
            LDictionary<uint, PDOITEM> dictSortedPDOItems;
            int iGroupModule;
            dictSortedPDOItems = new LDictionary<uint, PDOITEM>();
            iGroupModule = 0;
            for (uint ui = 0; ui < lsortlistNewPDOItems.Count; ui++)
            {
                // The PDO group is the high 16 bits of the key. When it differs from iGroupModule
                // and the description defines that group, every group from iGroupModule to iGroup
                // - 1 is aligned before the new group's items go in. Example: keys in groups 0, 0,
                // 2 align groups 0 and 1 on reaching the group-2 key.
                int iGroup = lsortlistNewPDOItems.Keys[(int)ui] >> 16;

                if (iGroupModule != (lsortlistNewPDOItems.Keys[(int)ui] >> 16))
                {
                    if (liPdoGroup != null && liPdoGroup.Count > iGroup)
                    {
                        while (iGroup > iGroupModule)
                        {
                            DoGroupAligment(liPdoGroup[iGroupModule], dictSortedPDOItems);
                            iGroupModule++;
                        }
                    }
                }

                // Items are cloned with bNoChannels cleared and stored under their shifted index;
                // a later item with the same index replaces an earlier one.
                foreach (PDOITEM pdoItem in lsortlistNewPDOItems.Values[(int)ui])
                {
                    PDOITEM clonedPdoItem = new PDOITEM();
                    clonedPdoItem.Clone(pdoItem);
                    clonedPdoItem.bNoChannels = false;
                    dictSortedPDOItems[clonedPdoItem.uiIndex] = clonedPdoItem;
                }
            }

            // Groups not yet aligned, up to the last defined group, are aligned after all items
            // are in, so trailing groups and groups without modules are handled too.
            if (liPdoGroup != null && liPdoGroup.Count > iGroupModule)
            {
                while (liPdoGroup.Count > iGroupModule)
                {
                    DoGroupAligment(liPdoGroup[iGroupModule], dictSortedPDOItems);
                    iGroupModule++;
                }
            }

            // The merge with the current assignment runs only when a master-side connector was
            // found; otherwise dictNewPDOItems gets nothing from this method.
            if (connectorMaster != null)
            {
                int iMaxRxPDOItem, iMaxTxPDOItem, iNumberOfRxPDO, iNumberOfTxPDO;

                // An exception ends the merge silently; whatever was already written to
                // dictNewPDOItems or changed in the current PDO items stays as it is.
                try
                {
                    iMaxRxPDOItem = 0;
                    iMaxTxPDOItem = 0;
                    iNumberOfRxPDO = 0;
                    iNumberOfTxPDO = 0;

                    // Limits come from DefaultValue, not Value; a missing or unparsable limit
                    // stays 0, and a limit of 0 drops every current PDO of that direction that is
                    // not module-defined.
                    if (connectorMaster.HostParameterSet.Contains(ETCConstants.ETC_NORXPDO))
                        Int32.TryParse(connectorMaster.HostParameterSet.GetParameter(ETCConstants.ETC_NORXPDO).DefaultValue, out iMaxRxPDOItem);
                    if (connectorMaster.HostParameterSet.Contains(ETCConstants.ETC_NOTXPDO))
                        Int32.TryParse(connectorMaster.HostParameterSet.GetParameter(ETCConstants.ETC_NOTXPDO).DefaultValue, out iMaxTxPDOItem);

                    bool bPDOAssignmentModule;
                    IParameter pAssign = connectorMaster.HostParameterSet.GetParameter(ETCConstants.ETC_PDOASSIGN);

                    // A missing parameter passes null to bool.TryParse, which yields false.
                    bool.TryParse(pAssign?.Value, out bPDOAssignmentModule);

                    //search for first used sm -> this one is for default PDOs that can't be changed
                    int iMinRxSm = int.MaxValue;
                    int iMinTxSm = int.MaxValue;
                    // Only PDOs with a non-negative sync manager count; with none the minimum
                    // stays int.MaxValue and no PDO matches it.
                    foreach (PDOITEM pdoItem in arCurrentPDOItems) //currentlyAssignedPdos
                    {
                        if ((pdoItem.Type == PDOTYPE.TX)
                            && (pdoItem.iSm >= 0))
                        {
                            iMinTxSm = Math.Min(iMinTxSm, pdoItem.iSm);
                        }
                        else if ((pdoItem.Type == PDOTYPE.RX)
                        && (pdoItem.iSm >= 0))
                        {
                            iMinRxSm = Math.Min(iMinRxSm, pdoItem.iSm);
                        }
                    }

                    LDictionary<uint, PDOITEM> dictChangedPDOItems = new LDictionary<uint, PDOITEM>();

                    // Current PDOs are filtered: a module-defined PDO is dropped exactly when it
                    // was overwritten by a module, since module PDOs are rebuilt below. Other PDOs
                    // are dropped when they are in 0x1600-0x16FE or 0x1A00-0x1AFE and have no
                    // entries or an entry in 0x6000-0x7FFF or with index 0, or when their
                    // direction's limit is reached.
                    foreach (PDOITEM currentlyAssignedPdo in arCurrentPDOItems)
                    {
                        bool blockunused = false;
                        if (currentlyAssignedPdo.bOverwrittenByModuleDefined)
                        {
                            blockunused = currentlyAssignedPdo.bOverwrittenByModule;
                        }
                        else
                        {
                            if (((currentlyAssignedPdo.uiIndex >= 0x1600 && currentlyAssignedPdo.uiIndex < 0x16FF) ||
                                    (currentlyAssignedPdo.uiIndex >= 0x1A00 && currentlyAssignedPdo.uiIndex < 0x1AFF)))
                            {
                                if (currentlyAssignedPdo.Entry.Count == 0)
                                {
                                    blockunused = true;
                                }
                                foreach (var entry in currentlyAssignedPdo.Entry)
                                {
                                    if ((entry.uiIndex >= 0x6000 && entry.uiIndex < 0x8000) || entry.uiIndex == 0)
                                    {
                                        blockunused = true;
                                        break;
                                    }
                                }
                            }
                            if (!blockunused)
                            {
                                // The limit counts only PDOs kept so far. Example: with an RX
                                // limit of 2 the third RX PDO that passes the mapping check is
                                // dropped.
                                if ((currentlyAssignedPdo.Type == PDOTYPE.RX) && (iMaxRxPDOItem <= iNumberOfRxPDO))
                                {
                                    blockunused = true;
                                }

                                if ((currentlyAssignedPdo.Type == PDOTYPE.TX) && (iMaxTxPDOItem <= iNumberOfTxPDO))
                                {
                                    blockunused = true;
                                }
                            }
                        }
                        if (!blockunused)
                        {
                            bool moveToChanged = bPDOAssignmentModule
                                            && currentlyAssignedPdo.bOverwrittenByModuleDefined
                                            && currentlyAssignedPdo.bOverwrittenByModule; // masked PDOs in PRE4.5
                            // Kept PDOs get consecutive config indices per direction, from 0 in
                            // arCurrentPDOItems order; module PDOs continue these counters later.
                            if (currentlyAssignedPdo.Type == PDOTYPE.RX)
                            {
                                if (currentlyAssignedPdo.iSm == iMinRxSm)
                                {
                                    moveToChanged = false;
                                }
                                currentlyAssignedPdo.iConfigIndex = (iNumberOfRxPDO++); // counter auch notwendig wenn nicht überschrieben werden soll
                            }
                            else
                            {
                                if (currentlyAssignedPdo.iSm == iMinTxSm)
                                {
                                    moveToChanged = false;
                                }
                                currentlyAssignedPdo.iConfigIndex = (iNumberOfTxPDO++); // counter auch notwendig wenn nicht überschrieben werden soll
                            }
                            if (moveToChanged)
                            {
                                dictChangedPDOItems[currentlyAssignedPdo.uiIndex] = currentlyAssignedPdo;
                            }
                            else
                            {
                                // Kept PDOs are stored by index; a later PDO with the same index
                                // replaces the earlier one.
                                dictNewPDOItems[currentlyAssignedPdo.uiIndex] = currentlyAssignedPdo;
                            }
                        }
                    }

                    // If the master-side connector names a module PDO group defined in the
                    // description, that group is aligned into the kept PDOs, and the group's RX
                    // and TX PDOs get the next config indices.
                    if (connectorMaster.HostParameterSet.Contains(ETCConstants.ETC_MODULE_MODULEPDOGROUP))
                    {
                        IParameter paraModulePdoGroup = connectorMaster.HostParameterSet.GetParameter(ETCConstants.ETC_MODULE_MODULEPDOGROUP);
                        int imoduleplusgroup;

                        if (!String.IsNullOrEmpty(paraModulePdoGroup.Value)
                                    && Int32.TryParse(paraModulePdoGroup.Value, out imoduleplusgroup)
                                    && liPdoGroup != null && liPdoGroup.Count > imoduleplusgroup)
                        {
                            DoGroupAligment(liPdoGroup[imoduleplusgroup], dictNewPDOItems);
                            foreach (PDOITEM pdoItem in dictNewPDOItems.Values)
                            {
                                if (pdoItem.uiIndex == liPdoGroup[imoduleplusgroup].usRxPdo)
                                {
                                    pdoItem.iConfigIndex = (iNumberOfRxPDO++);
                                }
                                if (pdoItem.uiIndex == liPdoGroup[imoduleplusgroup].usTxPdo)
                                {
                                    pdoItem.iConfigIndex = (iNumberOfTxPDO++);
                                }
                            }
                        }
                    }

                    //copy comments, names, overwritten flag etc. from currentlyAssignedPdos -> else they will be lost when replacing modules
                    if (bUpdateModules)
                    {
                        // Under bUpdateModules each new module PDO is compared with every current
                        // PDO of the same type and index; a different sync manager, entry count,
                        // or any entry's index, sub-index, data type, size or name counts as a
                        // change.
                        foreach (PDOITEM newPdo in dictSortedPDOItems.Values)
                        {
                            foreach (PDOITEM pdoItem in arCurrentPDOItems)
                            {
                                if (newPdo.Type == pdoItem.Type && newPdo.uiIndex == pdoItem.uiIndex)
                                {
                                    // check if something is different  
                                    bool bReplaceModule = false;
                                    if (newPdo.iSm != pdoItem.iSm)
                                        bReplaceModule = true;
                                    if (newPdo.Entry.Count != pdoItem.Entry.Count)
                                        bReplaceModule = true;
                                    else
                                    {
                                        for (int iIndex = 0; iIndex < newPdo.Entry.Count; iIndex++)
                                        {
                                            PDOITEMENTRY newPdoEntry = newPdo.Entry[iIndex];
                                            PDOITEMENTRY oldPdoentry = pdoItem.Entry[iIndex];

                                            if ((oldPdoentry.uiIndex != newPdoEntry.uiIndex)
                                                    || (oldPdoentry.usSubIndex != newPdoEntry.usSubIndex)
                                                    || (oldPdoentry.sDataType != newPdoEntry.sDataType)
                                                    || (oldPdoentry.uiSize != newPdoEntry.uiSize)
                                                    || (oldPdoentry.sName != newPdoEntry.sName)
                                                    )
                                                bReplaceModule = true;
                                        }
                                    }

                                    // For a changed module not listed in _liUpdated the current
                                    // layout wins: details are exchanged between new and current
                                    // entries matched by name, then by index and sub-index, and
                                    // the new PDO finally takes the current entries, entry count
                                    // and sync manager. dictHasChannels becomes false under the
                                    // MDP config and true otherwise, only for modules already in
                                    // it.
                                    if (bReplaceModule && !_liUpdated.Contains(newPdo.moduleGuid))
                                    {
                                        if (dictHasChannels.ContainsKey(newPdo.moduleGuid))
                                            dictHasChannels[newPdo.moduleGuid] = !bNewMDPConfig;

                                        // copy 'vlaues' (PDO_Name, iec address, comment) of pdo overwritten by module
                                        //    to 'new version' of same pdo overwritten by module
                                        foreach (PDOITEMENTRY newPdoEntry in newPdo.Entry)
                                        {
                                            foreach (PDOITEMENTRY curPdoEntry in pdoItem.Entry)
                                            {
                                                if ((curPdoEntry != newPdoEntry) && (curPdoEntry.sName == newPdoEntry.sName))
                                                {
                                                    //copy detail value
                                                    curPdoEntry.uiIndexWithoutSlot = newPdoEntry.uiIndexWithoutSlot;

                                                    // Matched by name, the new entry's manual IEC
                                                    // addresses, mapping variables and comments go to
                                                    // the current entry and are then cleared on the new
                                                    // entry, so a second current entry with the same
                                                    // name receives nothing from it.
                                                    foreach (var lentry in newPdoEntry._dictManualIecAddress)
                                                    {
                                                        curPdoEntry._dictManualIecAddress.Add(lentry.Key, lentry.Value);
                                                    }
                                                    foreach (var lentry in newPdoEntry._dictMappingVariable)
                                                    {
                                                        curPdoEntry._dictMappingVariable[lentry.Key] = lentry.Value;
                                                    }
                                                    foreach (var lentry in newPdoEntry._dictComments)
                                                    {
                                                        curPdoEntry._dictComments[lentry.Key] = lentry.Value;
                                                    }

                                                    newPdoEntry._dictMappingVariable.Clear();
                                                    newPdoEntry._dictComments.Clear();
                                                    newPdoEntry._dictManualIecAddress.Clear();
                                                }
                                            }
                                        }

                                        // copy 'vlaues' (PDO_Name, iec address, comment) of pdo overwritten by module
                                        //    to 'new version' of the "Settings" pdos and other overwrite the same indexes by mdp and "old config" modules
                                        foreach (PDOITEMENTRY newPdoEntry in newPdo.Entry)
                                        {
                                            foreach (PDOITEMENTRY curPdoEntry in pdoItem.Entry)
                                            {
                                                if ((curPdoEntry != newPdoEntry) && (newPdoEntry.uiIndex == curPdoEntry.uiIndex) && (newPdoEntry.usSubIndex == curPdoEntry.usSubIndex))
                                                {
                                                    //copy detail value
                                                    curPdoEntry.uiIndexWithoutSlot = newPdoEntry.uiIndexWithoutSlot;

                                                    // Matched by index and sub-index, details are copied
                                                    // without clearing the new entry, so several current
                                                    // entries at one index can each receive them.
                                                    foreach (var lentry in newPdoEntry._dictManualIecAddress)
                                                    {
                                                        curPdoEntry._dictManualIecAddress.Add(lentry.Key, lentry.Value);
                                                    }
                                                    foreach (var lentry in newPdoEntry._dictMappingVariable)
                                                    {
                                                        curPdoEntry._dictMappingVariable[lentry.Key] = lentry.Value;
                                                    }
                                                    foreach (var lentry in newPdoEntry._dictComments)
                                                    {
                                                        curPdoEntry._dictComments[lentry.Key] = lentry.Value;
                                                    }
                                                }
                                            }
                                        }

                                        // replace overwritten Entries by Module Content
                                        newPdo.Entry.Clear();
                                        // The new PDO now holds the current PDO's entry objects
                                        // themselves, which is why the later copy loops skip pairs
                                        // where both sides are the same entry.
                                        newPdo.Entry.AddRange(pdoItem.Entry);
                                        newPdo.iPdoEntryCount = pdoItem.iPdoEntryCount;
                                        newPdo.iSm = pdoItem.iSm;
                                    }
                                }
                            }
                        }
                    }
                    // _liUpdated is emptied whether or not bUpdateModules is set, so its contents
                    // apply to this call only.
                    _liUpdated.Clear();

                    int iNewTxPdoCount;
                    // Number of kept master PDOs of both directions before module PDOs are added;
                    // used below to check that the total PDO count is unchanged.
                    iNewTxPdoCount = dictNewPDOItems.Count;

                    // Every module PDO is marked as overwritten by a module and numbered after the
                    // kept PDOs of its direction; then details of current entries with the same
                    // name move to it and are cleared on the current entry, so each detail moves
                    // once.
                    foreach (PDOITEM newPdo in dictSortedPDOItems.Values)
                    {
                        //copy comments, names, overwritten flag etc. from currentlyAssignedPdos -> else they will be lost when updating modules
                        newPdo.bOverwrittenByModule = true;
                        newPdo.bOverwrittenByModuleDefined = true;
                        if (newPdo.Type == PDOTYPE.TX)
                        {
                            newPdo.iConfigIndex = (iNumberOfTxPDO++);
                        }
                        else
                        {
                            newPdo.iConfigIndex = (iNumberOfRxPDO++);
                        }
                        foreach (PDOITEM pdoItem in arCurrentPDOItems)
                        {
                            if (newPdo.Type == pdoItem.Type && pdoItem.uiIndex == newPdo.uiIndex)
                            {
                                foreach (PDOITEMENTRY newPdoEntry in newPdo.Entry)
                                {
                                    foreach (PDOITEMENTRY curPdoEntry in pdoItem.Entry)
                                    {
                                        if ((curPdoEntry != newPdoEntry) && (curPdoEntry.sName == newPdoEntry.sName))
                                        {
                                            foreach (var lentry in curPdoEntry._dictManualIecAddress)
                                            {
                                                newPdoEntry._dictManualIecAddress.Add(lentry.Key, lentry.Value);
                                            }
                                            foreach (var lentry in curPdoEntry._dictMappingVariable)
                                            {
                                                newPdoEntry._dictMappingVariable[lentry.Key] = lentry.Value;
                                            }
                                            foreach (var lentry in curPdoEntry._dictComments)
                                            {
                                                newPdoEntry._dictComments[lentry.Key] = lentry.Value;
                                            }
                                            curPdoEntry._dictMappingVariable.Clear();
                                            curPdoEntry._dictComments.Clear();
                                            curPdoEntry._dictManualIecAddress.Clear();
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // copy comments, names, overwritten flag etc. from currentlyAssignedPdos -> else they will be lost when updating modules
                    foreach (PDOITEM newPdo in dictSortedPDOItems.Values)
                    {
                        // Second copy by position: iPdoCounter is the ordinal of the current PDO
                        // among those of the same type and iEntryCounter the entry's position
                        // inside it. Details are copied only when index and sub-index match, those
                        // two counters are equal, and module plus kept master PDOs equal the
                        // number of current PDOs.
                        int iPdoCounter = 0;
                        foreach (PDOITEM pdoItem in arCurrentPDOItems)
                        {
                            if (newPdo.Type == pdoItem.Type)
                            {
                                // With expert data saving the PDO takes the current PDO's name
                                // when the indices match.
                                if (bSaveExpertData)
                                {
                                    if (newPdo.uiIndex == pdoItem.uiIndex)
                                    {
                                        newPdo.sName = pdoItem.Name;
                                    }
                                }
                                foreach (PDOITEMENTRY newPdoEntry in newPdo.Entry)
                                {
                                    int iEntryCounter = 0;
                                    foreach (PDOITEMENTRY curPdoEntry in pdoItem.Entry)
                                    {
                                        if (curPdoEntry != newPdoEntry
                                            && dictSortedPDOItems.Count + iNewTxPdoCount == arCurrentPDOItems.Count
                                            && curPdoEntry.uiIndex == newPdoEntry.uiIndex
                                            && curPdoEntry.usSubIndex == newPdoEntry.usSubIndex
                                            && iPdoCounter == iEntryCounter)
                                        {
                                            foreach (var lentry in curPdoEntry._dictManualIecAddress)
                                            {
                                                newPdoEntry._dictManualIecAddress.Add(lentry.Key, lentry.Value);
                                            }
                                            foreach (var lentry in curPdoEntry._dictMappingVariable)
                                            {
                                                newPdoEntry._dictMappingVariable[lentry.Key] = lentry.Value;
                                            }
                                            foreach (var lentry in curPdoEntry._dictComments)
                                            {
                                                newPdoEntry._dictComments[lentry.Key] = lentry.Value;
                                            }
                                            // update expert mode variable name only when enabled and not subindex 0 of pdo
                                            if (bSaveExpertData)
                                            {
                                                if (newPdoEntry.usSubIndex != 0)
                                                {
                                                    newPdoEntry.sName = curPdoEntry.sName;
                                                }
                                            }

                                            curPdoEntry._dictMappingVariable.Clear();
                                            curPdoEntry._dictComments.Clear();
                                            curPdoEntry._dictManualIecAddress.Clear();
                                        }
                                        iEntryCounter++;
                                    }
                                }
                                iPdoCounter++;
                            }
                        }

                        // add new pdos to configured pdos
                        // order changed to put master pdos before module pdos 
                        PDOITEM currentPDOreadytoChange = null;
                        if (dictNewPDOItems.TryGetValue(newPdo.uiIndex, out currentPDOreadytoChange)
                            && !newPdo.bOverwrittenByModule)
                        {
                            continue; // don't replace masterpdo that can be configured  and existed before by module pdos
                        }
                        // A master PDO already kept at the same index hands its details to entries
                        // matched by index and sub-index, overwriting existing keys, before the
                        // module PDO replaces it.
                        if (currentPDOreadytoChange != null)
                        {
                            foreach (PDOITEMENTRY newPdoEntry in newPdo.Entry)
                            {
                                foreach (PDOITEMENTRY curPdoEntry in currentPDOreadytoChange.Entry)
                                {
                                    if (curPdoEntry.uiIndex == newPdoEntry.uiIndex && curPdoEntry.usSubIndex == newPdoEntry.usSubIndex)
                                    {
                                        foreach (var lentry in curPdoEntry._dictManualIecAddress)
                                        {
                                            newPdoEntry._dictManualIecAddress[lentry.Key] = lentry.Value;
                                        }
                                        foreach (var lentry in curPdoEntry._dictMappingVariable)
                                        {
                                            newPdoEntry._dictMappingVariable[lentry.Key] = lentry.Value;
                                        }
                                        foreach (var lentry in curPdoEntry._dictComments)
                                        {
                                            newPdoEntry._dictComments[lentry.Key] = lentry.Value;
                                        }
                                    }
                                }
                            }
                        }
                        // Module PDOs are stored by index into the same dictionary as the kept
                        // master PDOs, so a module PDO overrides any master PDO at its index.
                        dictNewPDOItems[newPdo.uiIndex] = newPdo;
                    }

                    if (dictChangedPDOItems.Count > 0)
                    {
                        dictNewPDOItems.AddRange(dictChangedPDOItems);
                        iNumberOfRxPDO = 0;
                        iNumberOfTxPDO = 0;
                        foreach (PDOITEM newPdo in dictNewPDOItems.Values)
                        {
                            if (newPdo.Type == PDOTYPE.TX)
                            {
                                newPdo.iConfigIndex = (iNumberOfTxPDO++);
                            }
                            else
                            {
                                newPdo.iConfigIndex = (iNumberOfRxPDO++);
                            }
                        }
                    }

                }
                catch
                {
                    // ignore error in detemining mdp configuration
                }
            }
        }

    }
}
