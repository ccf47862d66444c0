/*
 * Writes the modular configuration of an EtherCAT coupler back into its device objects, and runs
 * the data check on compile. SaveModularData finds the coupler's child connector with module type
 * 65 and compares the new PDO and SDO lists with the stored ones. For an MDP configuration it
 * pushes per-module PDO copies into the module devices and stores per-module input and output
 * offset arrays on that connector; otherwise it removes those offset parameters. It then rewrites
 * the PDOs and SDOs if anything changed, all between BeginUpdate and EndUpdate on the connector's
 * parameter set. OnCompile runs a one-shot check of buffered masters and registers the
 * global-variable language model.
 */
using PELTELOR.ElreVia;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using System.Collections;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.Utilities;
using System.Linq;
using PELTELOR.ElreVia.UtilitiesContrib;

namespace PELTELOR.ElreVia.Ethercat
{
    public partial class ETCNotification : IETCNotification4, IETCNotification3, IETCNotification2, IETCNotification, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Returns true only when the logical device that decides has at least one mapped device
        /// and every one of them is mapped. The module itself decides when it is a logical device
        /// with mappings. With an MDP configuration and no such module mapping the result is false.
        /// Otherwise the coupler decides, and a coupler that is not a logical device or has no
        /// mappings also gives false.
        /// </summary>
        static bool CheckLogicalDevices(IDeviceObject couplerdevice, bool bNewMDPConfig, IDeviceObject moduleDevice)
        {
            // The type test runs before the cast, and the Count check matters because
            // CheckMappedDevice returns true for an empty list.
            if (moduleDevice is ILogicalDevice && ((ILogicalDevice)moduleDevice).MappedDevices.Count > 0)
            {
                return CheckMappedDevice((ILogicalDevice)moduleDevice);
            }
            else if (bNewMDPConfig) // Bei MDP hat das Mastermodul keine eigenen Kanäle, deshalb muss nur die Kopplerkarte geprüft werden
            {
                return false;
            }
            else
            {
                ILogicalDevice logicalDevice = couplerdevice as ILogicalDevice;
                // Short-circuit evaluation means CheckMappedDevice is only reached for a non-null
                // coupler with at least one mapping.
                return logicalDevice != null && logicalDevice.MappedDevices.Count > 0 && CheckMappedDevice(logicalDevice);
            }
        }

        /// <summary>
        /// Starts at true and turns false at the first entry whose IsMapped is false, stopping the
        /// loop there. An empty MappedDevices list therefore yields true, which is why both callers
        /// check Count &gt; 0 first.
        /// </summary>
        static bool CheckMappedDevice(ILogicalDevice logicalDevice)
        {
            bool result = true;
            foreach (IMappedDevice mappedDevice in logicalDevice.MappedDevices)
            {
                if (!mappedDevice.IsMapped)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Rebuilds the coupler's modular PDO and SDO data. dictNewPDOItems is the target set and
        /// arCurrentPDOItems the set now stored. dictHasChannels lists module device guids with a
        /// has-channels flag. When bRequest is true, module devices are left untouched. When
        /// bOnlyUpdateMDPOPffsets is true, the offset parameters are still written but the PDO and
        /// SDO rewrite at the end is skipped. The method returns without doing anything when the
        /// coupler has no matching connector.
        /// </summary>
        static internal void SaveModularData(IDeviceObject couplerdevice, LDictionary<uint, PDOITEM> dictNewPDOItems, System.Collections.ArrayList arCurrentPDOItems, LList<SDOITEM> liSdoItems, LDictionary<Guid, bool> dictHasChannels, LDictionary<Guid, bool> dictChangeChannels, bool bRequest, bool bNewMDPConfig, bool bOnlyUpdateMDPOPffsets, bool bSaveExpertData)
        {
            IConnector atemodul = null;
            // The first connector with module type 65 and the ForChilds role is used. Its
            // HostParameterSet holds the PDOs, offsets and flags written below.
            foreach (IConnector item in couplerdevice.Connectors)
            {
                if (item.ModuleType == 65
                    && item.ConnectorRole == ConnectorRole.ForChilds)
                {
                    atemodul = item;
                    break;
                }
            }
            if (atemodul == null)
                return;
            // EndUpdate in the finally block pairs with the BeginUpdate below, so the update
            // bracket is closed even when a step throws.
            try
            {
                (atemodul.HostParameterSet as IParameterSet5).BeginUpdate();
                // The same XMLFileHelper is shared by loadSavePDOData and by the SDO comparison
                // and rewrite further down.
                XMLFileHelper xmlManager = new XMLFileHelper(couplerdevice);
                LoadSavePDOData loadSavePDOData = new LoadSavePDOData(xmlManager);

                bool bPDOChanged = false;
                // A different item count counts as a change at once. With equal counts, both sets
                // are keyed by uiIndex so the comparison does not depend on dictionary or
                // ArrayList order. Items sharing a uiIndex collapse into the last one, which is
                // why the loop is bounded by both counts.
                if (dictNewPDOItems.Count == arCurrentPDOItems.Count)
                {
                    //Sort Items
                    SortedList<uint, PDOITEM> sortListCurrent = new SortedList<uint, PDOITEM>();
                    SortedList<uint, PDOITEM> sortListNew = new SortedList<uint, PDOITEM>();
                    foreach (PDOITEM item in arCurrentPDOItems)
                    {
                        sortListCurrent[item.uiIndex] = item;
                    }
                    foreach (PDOITEM item in dictNewPDOItems.Values)
                    {
                        sortListNew[item.uiIndex] = item;
                    }

                    //Compare PDOItems
                    for (int i = 0; i < sortListCurrent.Count && i < sortListNew.Count && !bPDOChanged; i++)
                    {
                        // Items are compared pairwise at the same sorted position. For example,
                        // the current items 0x1A00 and 0x1A01 are checked against the new 0x1A00
                        // and 0x1A01, and the first IsEqual failure marks the PDOs as changed.
                        if (!sortListCurrent.Values[i].IsEqual(sortListNew.Values[i]))
                        {
                            bPDOChanged = true;
                            break;
                        }
                    }
                }
                else
                    bPDOChanged = true;

                // Vergleiche vorhandene SDOs mit den erwarteten SDOs und speicher falls Änderung
                bool bSdoChanged = false;
                // SDOs are only compared when the PDOs are unchanged. If the PDOs changed,
                // bSdoChanged stays false, but the SDO rewrite below still runs because its block
                // depends on bPDOChanged as well.
                if (!bPDOChanged)
                {
                    xmlManager.LoadSDOFromConfig();
                    ArrayList liReadOnlySDO = new ArrayList();
                    foreach (SDOITEM item in xmlManager.GetSDOList)
                    {
                        // Only read-only SDOs without a default value are compared with
                        // liSdoItems. The others are treated as fixed entries and are kept
                        // separately during the rewrite.
                        if (item.bReadOnly && string.IsNullOrEmpty(item.sDefaultValue))
                        {
                            liReadOnlySDO.Add(item);
                        }
                    }

                    // The comparison goes by position with no sorting, so the same SDOs in a
                    // different order also count as a change.
                    if (liReadOnlySDO.Count == liSdoItems.Count)
                    {
                        //Compare SDOItems
                        for (int i = 0; i < liReadOnlySDO.Count && i < liSdoItems.Count; i++)
                        {
                            SDOITEM sdoCurrent = liReadOnlySDO[i] as SDOITEM;
                            SDOITEM sdoNew = liSdoItems[i];
                            if (!sdoCurrent.IsEqual(sdoNew))
                                bSdoChanged = true;
                        }
                    }
                    else
                        bSdoChanged = true;
                }

                // MDP branch: module devices receive copies of their PDOs, and the connector
                // receives per-module offset arrays plus the ModularDevice flag.
                if (bNewMDPConfig)
                {
                    // First we need to deactivate the modules
                    if (!bRequest)
                    {
                        // Each module guid is handled on its own. A failure inside one module is
                        // caught, so it does not stop the loop over the others.
                        foreach (KeyValuePair<Guid, bool> item in dictHasChannels)
                        {
                            // A module that has channels, is not in dictChangeChannels and is
                            // saved without expert data is skipped, unless fill bits go into the
                            // ENI and the module has alignment. A module whose flag is false, or
                            // which fails any of these conditions, goes straight to the rewrite
                            // below.
                            if (item.Value && !dictChangeChannels.ContainsKey(item.Key) && !bSaveExpertData)
                            {
                                if (!EtherCATAdaption.IncludeFillBitsInENI)
                                    continue;
                                bool alignment = false;
                                // Alignment is looked for first among the module's new PDO items,
                                // then via the ETC_CONTAINSALIGNMENT marker on the device's type
                                // 68 connectors. That marker is set by an earlier run of this
                                // method.
                                foreach (PDOITEM PDOItem in dictNewPDOItems.Values)
                                {
                                    if (PDOItem.moduleGuid == item.Key)
                                    {
                                        if (PDOItem.bIsAlignment)
                                        {
                                            alignment = true;
                                            break;
                                        }
                                    }
                                }

                                if (!alignment)
                                {
                                    // The module device is opened for reading only here. Opening
                                    // it for change happens later and only for modules that are
                                    // rewritten.
                                    IMetaObject moduleMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(couplerdevice.MetaObject.ProjectHandle, item.Key);
                                    IDeviceObject deviceObject = moduleMetaObject.Object as IDeviceObject;
                                    foreach (IConnector childConnector in deviceObject.Connectors)
                                    {
                                        if (childConnector.ModuleType == 68
                                            && childConnector.HostParameterSet.Contains(ETCConstants.ETC_CONTAINSALIGNMENT))
                                        {
                                            alignment = true;
                                            break;
                                        }
                                    }
                                    if (!alignment)
                                        continue;
                                }
                            }
                            // Any rewritten module forces bPDOChanged, so the connector's own PDOs
                            // are rebuilt at the end as well.
                            bPDOChanged = true;
                            ArrayList liPDO = new ArrayList();
                            // The module's items are cloned so the caller's items keep their
                            // flags. iConfigIndex counts TX and RX separately: for items in the
                            // order TX, RX, TX it becomes 0, 0, 1.
                            int iTx = 0;
                            int iRx = 0;
                            foreach (PDOITEM PDOItem in dictNewPDOItems.Values)
                            {
                                if (PDOItem.moduleGuid == item.Key)
                                {
                                    PDOITEM clone = new PDOITEM();
                                    clone.Clone(PDOItem);
                                    clone.bIsMDPModule = false;
                                    if (clone.Type == PDOTYPE.TX)
                                        clone.iConfigIndex = iTx++;
                                    else
                                        clone.iConfigIndex = iRx++;
                                    liPDO.Add(clone);
                                }
                            }

                            IMetaObject metaObject = null;
                            try
                            {
                                // The object is opened for change, and the finally block commits
                                // it through SetObject whenever it was opened this way, even if
                                // the work in between threw.
                                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(couplerdevice.MetaObject.ProjectHandle, item.Key);
                                CheckLogicalMapping(metaObject.Object as ILogicalDevice2);

                                foreach (IConnector childConnector in (metaObject.Object as IDeviceObject).Connectors)
                                {
                                    if (childConnector.ModuleType == 68)
                                    {
                                        // A new LoadSavePDOData without the XML helper is created
                                        // for each type 68 connector. Every clone is added with
                                        // the whole liPDO list as context.
                                        LoadSavePDOData loadSavePDODataLocal = new LoadSavePDOData();
                                        bool hasAlignment = false;
                                        foreach (PDOITEM PDOItem in liPDO)
                                        {
                                            if (PDOItem.bIsAlignment)
                                            {
                                                hasAlignment = true;
                                                // temporary toggle flag for call PDOItem because same call without bIsAlignment
                                                PDOItem.bIsAlignment = false;
                                                loadSavePDODataLocal.AddAndUpdateEntries(liPDO, PDOItem, childConnector, true, true);
                                                // The flag is set back straight after the call, so
                                                // the clone still marks alignment. hasAlignment
                                                // records that at least one such item existed.
                                                PDOItem.bIsAlignment = true;
                                            }
                                            else
                                            {
                                                loadSavePDODataLocal.AddAndUpdateEntries(liPDO, PDOItem, childConnector, true, true);
                                            }
                                        }
                                        // The marker parameter is added only once and is excluded
                                        // from download. It is removed when no alignment is
                                        // present, so it always reflects the latest write and
                                        // feeds the alignment check above on later calls.
                                        if (hasAlignment)
                                        {
                                            if (!childConnector.HostParameterSet.Contains(ETCConstants.ETC_CONTAINSALIGNMENT))
                                            {
                                                (childConnector.HostParameterSet.AddParameter(ETCConstants.ETC_CONTAINSALIGNMENT, "ContainsAlignment",
                                                  AccessRight.None, AccessRight.None, ChannelType.None, "std:BOOL") as IParameter5).SetDownload(false);
                                            }
                                        }
                                        else
                                        {
                                            childConnector.HostParameterSet.RemoveParameter(ETCConstants.ETC_CONTAINSALIGNMENT);
                                        }
                                    }
                                }
                            }
                            catch { }
                            finally
                            {
                                if (metaObject != null && metaObject.IsToModify)
                                    APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
                            }
                        }
                    }

                    // Update offsets
                    IParameterSection paramSection = null;
                    IParameterSet2 paramSet = null;
                    IStringTable stringTable = null;
                    // The parameter set and string table are read inside a try block, and a
                    // failure leaves them null.
                    try
                    {
                        //Get host parameter sets
                        paramSet = atemodul.HostParameterSet as IParameterSet2;
                        stringTable = paramSet.StringTable;
                    }
                    catch { }

                    // The offset parameters are placed in the General section of the connector's
                    // parameter set.
                    paramSection = SectionHelper.GetOrCreateSection(paramSet, null, "General");
                    if (paramSection != null)
                    {
                        //Calc maximum
                        uint max = 0;
                        // The arrays are indexed directly by module number, so they hold max + 1
                        // slots. For module numbers 0 to 3 each array has four entries, and any
                        // module that never appears keeps offset 0.
                        foreach (PDOITEM PDOItem in dictNewPDOItems.Values)
                        {
                            if (PDOItem.uiModuleNumber > max)
                                max = PDOItem.uiModuleNumber;
                        }
                        uint[] ModuleOffsetsInput = new uint[max + 1];
                        uint[] ModuleOffsetsOutput = new uint[max + 1];
                        uint uiLastInputOffset = 0;
                        uint uiLastOutputOffset = 0;

                        #region fix for defect 300673: EtherCAT Configuration: Offsets of modules are wrong
                        // Sorting SortList ascending based upon the known size of syncmanager and the order in PDOItems list
                        // order in PDOItems list is a variable that keeps track of the most recent placement in the PDOItems list
                        // Example: Extracted Syncmanager:16 BYTES->Modular Device:32*1Bit->Digital1_16Input..->Digital7_16Input:16 * 1 bit
                        //                                Syncmanager:17 BYTES->ElmeDigital1_16Input:16 * 1 bit
                        //          Instead of Syncmanager:16 BYTES->Modular Device:32*1Bit->Digital1_16Input..->Digital7_16Input:16 * 1 bit->ElmeDigital1_16Input:16 * 1 bit
                        //                     Syncmanager:17 BYTES
                        LList<uint> liModTx = new LList<uint>();
                        LList<uint> liModRx = new LList<uint>();
                        uint totalTxOfset = 0;
                        uint totalRxOfset = 0;
                        SortedList<uint, PDOITEM> SortList = new SortedList<uint, PDOITEM>();
                        uint i = 0;
                        foreach (PDOITEM PDOItem in dictNewPDOItems.Values)
                        {
                            // The key puts the sync manager in the upper 16 bits and the running
                            // item number in the lower bits. Items therefore sort by sync manager
                            // first and keep their dictionary order within one. For example, iSm 2
                            // with item 5 gives 0x20005, which sorts before iSm 3 with item 0
                            // (0x30000). The counter also keeps the keys unique for Add.
                            SortList.Add((uint)(PDOItem.iSm << 16) | i++, PDOItem);
                        }
                        foreach (PDOITEM PDOItem in SortList.Values)
                        {
                            if (PDOItem.Type == PDOTYPE.TX)
                            {
                                // modules that use LModManager are empty
                                // add terminals to modulesOffsetList by ignoring the empty modules
                                if (!liModTx.Contains(PDOItem.uiModuleNumber))
                                {
                                    liModTx.Add(PDOItem.uiModuleNumber);
                                    ModuleOffsetsInput[PDOItem.uiModuleNumber] = totalTxOfset;
                                }
                            }
                            else
                            {
                                // modules that use LModManager are empty
                                // add terminals to modulesOffsetList by ignoring the empty modules
                                if (!liModRx.Contains(PDOItem.uiModuleNumber))
                                {
                                    liModRx.Add(PDOItem.uiModuleNumber);
                                    ModuleOffsetsOutput[PDOItem.uiModuleNumber] = totalRxOfset;
                                }
                            }
                            foreach (PDOITEMENTRY PDOEntry in PDOItem.Entry)
                            {
                                // refresh the total offset of module
                                if (PDOItem.iSm >= 0)
                                {
                                    if (PDOItem.Type == PDOTYPE.TX)
                                    {
                                        totalTxOfset += PDOEntry.uiSize;
                                    }
                                    else
                                    {
                                        totalRxOfset += PDOEntry.uiSize;
                                    }
                                }
                            }

                        }
                        #endregion

                        // The parameter is removed and recreated so its array bound follows the
                        // current module count. With max 3 the type is ARRAY [0..3] OF UINT
                        // holding four offsets. When max is 0 no offset parameter is left at all.
                        paramSet.RemoveParameter(ETCConstants.ETC_MDPINPUTSOFFSET);
                        if (max > 0)
                        {
                            IStringRef strRefName = stringTable.CreateStringRef("", "", "");
                            IStringRef strRefDesc = stringTable.CreateStringRef("", "", "MDP_InputOffsets");
                            paramSet.AddParameter(ETCConstants.ETC_MDPINPUTSOFFSET, strRefDesc,
                                  strRefName, AccessRight.Read, AccessRight.Read, ChannelType.None, "std:ARRAY [0.." + max + "] OF UINT",
                                  paramSection as IParameterSection).Value =
                                  ConvertHelper.ConvertArrayToString(ModuleOffsetsInput, DisplayMode.Export);
                        }

                        // The output offsets follow the same remove-then-recreate rule as the
                        // input offsets, using the RX totals.
                        paramSet.RemoveParameter(ETCConstants.ETC_MDPOUTPUTSOFFSET);
                        if (max > 0)
                        {
                            IStringRef strRefName = stringTable.CreateStringRef("", "", "");
                            IStringRef strRefDesc = stringTable.CreateStringRef("", "", "MDP_OutputOffsets");
                            paramSet.AddParameter(ETCConstants.ETC_MDPOUTPUTSOFFSET, strRefDesc,
                                  strRefName, AccessRight.Read, AccessRight.Read, ChannelType.None, "std:ARRAY [0.." + max + "] OF UINT",
                                  paramSection as IParameterSection).Value =
                                  ConvertHelper.ConvertArrayToString(ModuleOffsetsOutput, DisplayMode.Export);
                        }
                        // ModularDevice is added once with the value true and is left in place on
                        // later MDP saves. Only the non-MDP branch removes it.
                        if (!atemodul.HostParameterSet.Contains(ETCConstants.ETC_MODULARDEVICE))
                        {
                            IStringRef strRefName = stringTable.CreateStringRef("", "", "");
                            IStringRef strRefDesc = stringTable.CreateStringRef("", "", "ModularDevice");
                            paramSet.AddParameter((UInt32)ETCConstants.ETC_MODULARDEVICE, strRefDesc,
                                  strRefName, AccessRight.Read, AccessRight.Read, ChannelType.None, "std:BOOL",
                                  paramSection as IParameterSection).Value = Boolean.TrueString;
                        }
                    }
                }
                else
                {
                    // First we need to deactivate the modules
                    if (!bRequest)
                    {
                        // Non-MDP branch: every module whose channel flag is true gets its cloned
                        // PDOs written, with the final argument false. The same per-module clone
                        // numbering applies as in the MDP branch.
                        foreach (KeyValuePair<Guid, bool> item in dictHasChannels)
                        {
                            if (item.Value)
                            {
                                bPDOChanged = true;

                                ArrayList liPDO = new ArrayList();
                                int iTx = 0;
                                int iRx = 0;
                                foreach (PDOITEM PDOItem in dictNewPDOItems.Values)
                                {
                                    if (PDOItem.moduleGuid == item.Key)
                                    {
                                        PDOITEM clone = new PDOITEM();
                                        clone.Clone(PDOItem);
                                        clone.bIsMDPModule = false;
                                        if (clone.Type == PDOTYPE.TX)
                                            clone.iConfigIndex = iTx++;
                                        else
                                            clone.iConfigIndex = iRx++;
                                        liPDO.Add(clone);
                                    }
                                }

                                IMetaObject metaObject = null;
                                try
                                {
                                    metaObject = APEnvironment.ObjectMgr.GetObjectToModify(couplerdevice.MetaObject.ProjectHandle, item.Key);
                                    foreach (IConnector childConnector in (metaObject.Object as IDeviceObject).Connectors)
                                    {
                                        if (childConnector.ModuleType == 68)
                                        {
                                            LoadSavePDOData loadSavePDODataLocal = new LoadSavePDOData();
                                            foreach (PDOITEM PDOItem in liPDO)
                                            {
                                                loadSavePDODataLocal.AddAndUpdateEntries(liPDO, PDOItem, childConnector, true, false);
                                            }

                                            // The index advances only when no parameter was
                                            // removed, because a removal shifts the following
                                            // parameters down one place. In the end only
                                            // parameters with ChannelType.None remain on the type
                                            // 68 connector.
                                            for (int iChilds = 0; iChilds < childConnector.HostParameterSet.Count; )
                                            {
                                                IParameter param = childConnector.HostParameterSet[iChilds] as IParameter;
                                                if (param.ChannelType != ChannelType.None)
                                                {
                                                    childConnector.HostParameterSet.RemoveParameter(param.Id);
                                                }
                                                else
                                                    iChilds++;
                                            }
                                        }
                                    }
                                }
                                catch { }
                                finally
                                {
                                    if (metaObject != null && metaObject.IsToModify)
                                        APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
                                }
                            }
                        }
                    }

                    // Update offsets
                    atemodul.HostParameterSet.RemoveParameter(ETCConstants.ETC_MDPINPUTSOFFSET);
                    atemodul.HostParameterSet.RemoveParameter(ETCConstants.ETC_MDPOUTPUTSOFFSET);
                    if (atemodul.HostParameterSet.Contains(ETCConstants.ETC_MODULARDEVICE))
                    {
                        atemodul.HostParameterSet.RemoveParameter(ETCConstants.ETC_MODULARDEVICE);
                    }
                }

                // Was something changed ?
                if ((bPDOChanged || bSdoChanged) && !bOnlyUpdateMDPOPffsets)
                {
                    // Here we have changed things
                    if (bPDOChanged)
                    {
                        // All existing PDOs are deleted from the connector first. Each new item is
                        // then added with the full new list as context.
                        ArrayList arTempPDOItems = new ArrayList();
                        arTempPDOItems.AddRange(dictNewPDOItems.Values);
                        loadSavePDOData.DeleteAllPdos(atemodul, arCurrentPDOItems);
                        foreach (PDOITEM pdoItem in dictNewPDOItems.Values)
                        {
                            // MDP states we got only these CoE objects in modular module. win7 eni editor is able to disable. but visu PDO editor need to know to hide other buttons
                            // Check the vars after update XML

                            if (bNewMDPConfig)
                            {
                                // These assignments change the caller's dictionary items, not
                                // copies. Items already marked MDP get a hidden mapping. All other
                                // items are marked MDP, and their mapping is made visible only if
                                // some entry has a non-zero index or subindex. Items whose entries
                                // are all 0:0, or which have no entries, keep their previous
                                // visibility.
                                if (pdoItem.bIsMDPModule)
                                {
                                    // it's the digital input or output module. must be fixed to map but not to edit somehow
                                    pdoItem.bIsMappingVisable = false;
                                }
                                else
                                {
                                    pdoItem.bIsMDPModule = true;
                                    bool isVariableDummy = true;
                                    // Modular device profile module 
                                    // check the index and subindex
                                    foreach (PDOITEMENTRY entry in pdoItem.Entry)
                                    {
                                        if (entry.uiIndex != 0 || entry.usSubIndex != 0)
                                            isVariableDummy = false;
                                    }
                                    if (!isVariableDummy)
                                    {
                                        pdoItem.bIsMappingVisable = true;
                                    }
                                }
                            }

                            loadSavePDOData.AddPDOItem(arTempPDOItems, pdoItem, atemodul);
                        }
                    }

                    {
                        // The SDOs are reloaded because the helper's list may have changed since
                        // the comparison. Nothing is written when both the new list and the stored
                        // list are empty.
                        xmlManager.LoadSDOFromConfig();
                        if (liSdoItems.Count > 0 || xmlManager.GetSDOList.Count > 0)
                        {
                            ArrayList liTmp = new ArrayList();
                            // Add read only sdos
                            foreach (SDOITEM sdo in xmlManager.GetSDOList)
                            {
                                // The fixed SDOs are kept, meaning writable ones or those with a
                                // default value. The rebuilt list has the configuration SDOs first
                                // and the kept ones after them.
                                if (!sdo.bReadOnly || !string.IsNullOrEmpty(sdo.sDefaultValue))
                                    liTmp.Add(sdo);
                            }
                            // Remove all sdos
                            xmlManager.GetSDOList.Clear();
                            // Add configuration sdo
                            xmlManager.GetSDOList.AddRange(liSdoItems);
                            // Add read only sdo
                            xmlManager.GetSDOList.AddRange(liTmp);
                            xmlManager.SaveSDOToConfig();
                        }
                    }

                    // Runs after the PDO and SDO rewrite on the coupler device that owns the
                    // connector.
                    CheckLogicalMapping(atemodul.GetDeviceObject() as ILogicalDevice2);
                }
            }
            finally
            {
                (atemodul.HostParameterSet as IParameterSet5).EndUpdate();
            }
        }

        /// <summary>
        /// Runs the slave editor page's data check for a device object with identification type 65
        /// or 68. The stub is checked against ETCHelper's property checks first, so the full object
        /// is only loaded when one of those checks leaves its flag true.
        /// </summary>
        private void CheckData(int iProjectHandle, Guid ObjectGuid)
        {
            IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, ObjectGuid);
            if (typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
            {
                bool bCheckKoppler = true;
                bool bCheckBoxModule = true;
                ETCHelper.CheckDeviceProperties(metaObjectStub, ref bCheckKoppler, 65);
                ETCHelper.CheckDeviceProperties(metaObjectStub, ref bCheckBoxModule, 68);
                if (bCheckKoppler || bCheckBoxModule)
                {
                    IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, ObjectGuid);
                    if (metaObject != null && typeof(IDeviceObject).IsAssignableFrom(metaObject.Object.GetType()))
                    {
                        IDeviceObject device = (IDeviceObject)metaObject.Object;
                        if (device.DeviceIdentification.Type == 65
                          || device.DeviceIdentification.Type == 68)
                        {
                            // Check not opened editors
                            bool bNotOpened = false;
                            // bNotOpened becomes true when an open editor shows this object, and
                            // in that case the check is skipped. While _bUpdating is set, the
                            // editors are not examined, so the check runs even for an open object.
                            if (!_bUpdating)
                            {
                                IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors();
                                foreach (IEditor editor in editors)
                                {
                                    if (editor.ObjectGuid == ObjectGuid)
                                        bNotOpened = true;
                                }
                            }

                            if (!bNotOpened)
                            {
                                // The previous value is saved and restored instead of being set
                                // back to false, so an outer caller that already suppressed
                                // modified events keeps that state. Exceptions from the check are
                                // caught and dropped.
                                bool bSkip = _bSkipModifiedEvent;
                                try
                                {
                                    _bSkipModifiedEvent = true;
                                    EthercatSlaveEditorPage.CheckData(ObjectGuid, iProjectHandle);
                                }
                                catch { }
                                finally
                                {
                                    _bSkipModifiedEvent = bSkip;
                                }

                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles a compile of an application. The one-shot data check runs only when _bCheckData
        /// is set, the application has a PLC device and masters are buffered. Each buffered master
        /// is checked only if its PLC device is the same object as the application's PLC device.
        /// </summary>
        void OnCompile(object sender, CompileEventArgs e)
        {
            int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IMetaObjectStub plcDevice = APEnvironment.DeviceMgr.GetPlcDevice(iProjectHandle, e.ApplicationGuid);
            if (_bCheckData)
            {
                if (plcDevice != null)
                {
                    if (_EtcMasterBuffer.DeviceGuids != null && _EtcMasterBuffer.DeviceGuids.Count > 0)
                    {
                        // The flag is cleared before the loop, so later compiles skip the check
                        // until the flag is set again.
                        _bCheckData = false;
                        foreach (Guid etcmaster in _EtcMasterBuffer.DeviceGuids)
                        {
                            IMetaObjectStub etcplcDevice = APEnvironment.DeviceMgr.GetPlcDevice(iProjectHandle, etcmaster);
                            if (etcplcDevice != null && plcDevice.ObjectGuid == etcplcDevice.ObjectGuid)
                            {
                                IMetaObject metaObject = GetMaster(iProjectHandle, etcmaster);
                                if (metaObject != null)
                                {
                                    CheckData(metaObject.Object as IDeviceObject);
                                }
                            }
                        }
                    }
                }
            }

            // Runs on every compile, whether or not the check ran, and registers the EtherCAT
            // global variables for the compiled application.
            APEnvironment.LanguageModelMgr.PutLanguageModel(new ETCGlobalVariable(e.ApplicationGuid), true);
        }

    }
}
