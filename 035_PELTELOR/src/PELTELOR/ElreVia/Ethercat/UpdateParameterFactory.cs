/*
 * Decides, while a device's connector parameters are being updated, which parameters of slave node
 * and mail gateway connectors may be merged, added or removed, and carries PDO and SDO settings
 * from the project across the update. StartUpdateParameters runs first. It reads the object stored
 * under the same project handle and object GUID and compares identifications. It then either wipes
 * the connector's host parameters or saves the project's PDO and SDO/IDN lists into fields and
 * strips them from the connector. The per-parameter callbacks consult the shared _bKeepSettings
 * flag through IsPdoParameter. EndUpdateParameters then reloads the new configuration, merges the
 * saved lists into it through MergePDOs and MergeMapping, and writes back only on change, so it
 * must follow StartUpdateParameters on the same instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using ModuleType = PELTELOR.ElreVia.Ethercat.ModulePluginInfo.ModuleType;

namespace PELTELOR.ElreVia.Ethercat
{
    [TypeGuid("{EBA7F20C-EDE3-464e-A642-346E73B1E79E}")]
    public class UpdateParameterFactory :
        IUpdateDeviceParametersFactory2
    {
        public static readonly Guid GUID_DEVICEOBJECTFACTORY = new Guid("{84d12aa5-3225-473b-9df6-18af40889bdf}");

        /// <summary>
        /// SDO or IDN items read from the gateway connector in StartUpdateParameters, replayed onto
        /// the new configuration in EndUpdateParameters and cleared there.
        /// </summary>
        ArrayList _sdoList;
        /// <summary>
        /// PDO items saved from the project connector before the update. It stays null or empty
        /// when PDOs are held in child modules or the identity differs, and then
        /// EndUpdateParameters skips the PDO merge.
        /// </summary>
        ArrayList _pdoList;
        /// <summary>
        /// Identification of the project device before the update. MergePDOs uses it to build a
        /// fresh instance of the old description for comparison.
        /// </summary>
        IDeviceIdentification _oldDevID;
        /// <summary>
        /// Created in StartUpdateParameters for the new device object and reused by every PDO
        /// reader in EndUpdateParameters and MergePDOs.
        /// </summary>
        XMLFileHelper _helper;
        /// <summary>
        /// While true, the parameter callbacks refuse PDO-range parameters. It starts true and is
        /// set false on an identity change or when PDOs are rebuilt here. It is set true again only
        /// on the path where PDOs are held in child modules, and it persists across calls on the
        /// same instance.
        /// </summary>
        bool _bKeepSettings = true;
        /// <summary>
        /// Chooses IDN instead of SDO handling in EndUpdateParameters. It is set only on the
        /// gateway path where identities match.
        /// </summary>
        bool _bHasSercos;

        #region IUpdateDeviceParametersFactory Members

        /// <summary>
        /// The device object is not consulted; only the connector's module type decides, so this
        /// factory claims exactly mail gateway and slave node connectors.
        /// </summary>
        public bool GetMatch(IDeviceObject deviceObject, IConnector con)
        {

            if (con.ModuleType == (int)ModuleType.eMailGateway || con.ModuleType == (int)ModuleType.eSlaveNode)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false for the FSoE address whatever the flag. It also returns false for
        /// PDO-range parameters, judged on the old parameter, while _bKeepSettings is true; every
        /// other parameter returns true.
        /// </summary>
        public bool MergeParameter(IParameterSet paramset, IParameter oldparam, IParameter newparam)
        {
            // don't update the FSoE address
            if (newparam.Id == (long)ETCConstants.ETC_FSOE_ADDRESS)
            {
                return false;
            }

            if (_bKeepSettings)
            {
                if (IsPdoParameter(oldparam))
                {
                    return false;
                }
            }


            return true;
        }

        /// <summary>
        /// Same rule as MergeParameter but judged on the incoming parameter. The FSoE address is
        /// not special-cased here.
        /// </summary>
        public bool AddParameter(IParameterSet paramset, IParameter newparam)
        {
            if (_bKeepSettings)
            {
                if (IsPdoParameter(newparam))
                {
                    return false;
                }
            }
            return true;

        }

        /// <summary>
        /// The check applies to the parameter passed in, so a PDO parameter stays in the set while
        /// _bKeepSettings holds.
        /// </summary>
        public bool RemoveParameter(IParameterSet paramset, IParameter newparam)
        {
            // settings should not be removed if they shouldn't be updated
            if (_bKeepSettings)
            {
                if (IsPdoParameter(newparam))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Prepares the connector before the framework applies new parameters. The slave node and
        /// gateway branches are exclusive, and only the gateway branch fills the fields used later
        /// by EndUpdateParameters.
        /// </summary>
        public void StartUpdateParameters(IDeviceObject deviceObject, IConnector connector)
        {
            // For a slave node, any change of type or of Id, compared ignoring case, discards
            // every host parameter instead of merging.
            if (connector.ModuleType == (int)ModuleType.eSlaveNode)
            {
               IMetaObject parentDevice = APEnvironment.ObjectMgr.GetObjectToRead(deviceObject.MetaObject.ProjectHandle,
                    deviceObject.MetaObject.ObjectGuid);

                if (parentDevice != null)
                {
                    IDeviceObject parentDeviceObject = null;
                    // The stored object may be a plain device or a slot device that wraps one. If
                    // both checks succeed, the device obtained from the slot wins.
                    if (parentDevice.Object is IDeviceObject)
                    {
                        parentDeviceObject = parentDevice.Object as IDeviceObject;
                    }
                    if (parentDevice.Object is ISlotDeviceObject)
                    {
                        parentDeviceObject = (parentDevice.Object as ISlotDeviceObject).GetDeviceObject();
                    }

                    if (parentDeviceObject != null)
                    {
                        string newId = deviceObject.DeviceIdentification.Id;
                        if (parentDeviceObject.DeviceIdentification.Type != deviceObject.DeviceIdentification.Type ||
                            !newId.Equals(parentDeviceObject.DeviceIdentification.Id, System.StringComparison.OrdinalIgnoreCase))
                        {
                            // i never advances, so index 0 is always removed. The loop ends only
                            // because each RemoveParameter shrinks Count until the set is empty.
                            for (int i = 0; i < connector.HostParameterSet.Count;)
                            {
                                IParameter param = connector.HostParameterSet[i] as IParameter;
                                connector.HostParameterSet.RemoveParameter(param.Id);
                            }
                            _bKeepSettings = false;
                            // The updated module is recorded under the stored object's GUID.
                            ETCNotification.AddUpdatedModule(parentDevice.ObjectGuid);
                        }
                    }
                }          
            } 
            else if (connector.ConnectorRole == ConnectorRole.eChild &&
              connector.ModuleType == (int)ModuleType.eMailGateway)
            {
                // Lists from an earlier update on this instance are emptied, so a mismatch below
                // cannot leave stale items for EndUpdateParameters.
                if (_pdoList != null)
                {
                    _pdoList.Clear();
                }
                if (_sdoList != null)
                {
                    _sdoList.Clear();
                }

                // Any exception in the comparison or the saving of settings is caught by the empty
                // catch. Fields already set before the throw keep their values.
                try
                {
                    IMetaObject parentDevice = APEnvironment.ObjectMgr.GetObjectToRead(deviceObject.MetaObject.ProjectHandle,
                        deviceObject.MetaObject.ObjectGuid);
                    if (parentDevice != null && parentDevice.Object is IDeviceObject)
                    {
                        IDeviceObject parentDeviceObject = parentDevice.Object as IDeviceObject;

                        // don't update across vendors, don't update across slave revision, last 8 digits needs to match
                        // transceivers slave version needs to match as well
                        string newId = deviceObject.DeviceIdentification.Id;
                        // The last 8 characters of each Id are dropped and the rest compared
                        // ignoring case. For example, "AB12_00000001" and "ab12_00000002" both
                        // reduce to "AB12_" and count as matching. An Id shorter than 8 characters
                        // makes Substring throw into the catch.
                        newId = newId.Substring(0, newId.Length - 8);
                        string oldId = parentDeviceObject.DeviceIdentification.Id;
                        // _oldDevID is stored before the old Id is cut, so it is set even if that
                        // Substring throws.
                        _oldDevID = parentDeviceObject.DeviceIdentification;
                        oldId = oldId.Substring(0, oldId.Length - 8);
                        if (parentDeviceObject.DeviceIdentification.Type == deviceObject.DeviceIdentification.Type &&
                            newId.Equals(oldId, System.StringComparison.OrdinalIgnoreCase))
                        {
                            // check if since version 3.5 pdos are stored in childmodule
                            // in this case save pdos and don't update the module
                            bool pdosInChild = false;
                            // PDOs count as held in child modules if a child-role connector
                            // carries the modular-device parameter parsing to true, or if a head
                            // module connector has any children.
                            foreach (IConnector childCon in parentDeviceObject.Connectors)
                            {
                                if (childCon.ConnectorRole == ConnectorRole.eChild)
                                {
                                    if (childCon.HostParameterSet.Contains((long)ETCConstants.ETC_MODULARDEVICE))
                                    {
                                        IParameter param = childCon.HostParameterSet.GetParameter((long)ETCConstants.ETC_MODULARDEVICE);
                                        bool bactive;
                                        // bool.TryParse accepts "true" in any letter case; empty,
                                        // unparsable or false values leave the flag unchanged.
                                        if (param != null && !string.IsNullOrEmpty(param.Value) 
                                            && bool.TryParse(param.Value, out bactive) && bactive)
                                        {
                                            pdosInChild = true;
                                        }
                                    }
                                }
                                else if (childCon.ModuleType == (int)ModuleType.eHead)
                                {
                                   // if modular device contains children 
                                    if ((childCon as IIoProvider).Children.Length > 0)
                                    {
                                        // This cast assumes every head module connector implements
                                        // IIoProvider.
                                        pdosInChild = true;
                                    }
                                }
                            }

                            // merge pdos
                            _helper = new XMLFileHelper(deviceObject);
                            // The description is read once here because HasSercos and the SDO/IDN
                            // loaders below depend on it.
                            _helper.ReadDescription();
                            // PDOs held in this connector are saved and removed, so the new
                            // description's PDOs can be written and later merged with the saved
                            // copy.
                            if (!pdosInChild)
                            {
                                _pdoList = new ArrayList();
                                LoadSavePDOData reader = new LoadSavePDOData(_helper);
                                // The snapshot must be read before the removal loop below deletes
                                // the parameters it comes from.
                                reader.LoadDataFromConfig(_pdoList, connector);

                                // Set false so that the callbacks accept the PDO parameters of the
                                // new description.
                                _bKeepSettings = false;

                                // and delete existing pdos
                                for (int i = 0; i < connector.HostParameterSet.Count;)
                                {
                                    // i advances only past kept parameters; after a removal, the
                                    // next parameter moves into slot i.
                                    IParameter param = connector.HostParameterSet[i] as IParameter;
                                    if (IsPdoParameter(param))
                                    {
                                        connector.HostParameterSet.RemoveParameter(param.Id);
                                    }
                                    else
                                    {
                                        i++;
                                    }
                                }
                            }
                            else
                            {
                                // With PDOs in child modules, this connector's PDO parameters are
                                // kept unchanged and no PDO merge happens at the end.
                                _bKeepSettings = true;
                            }

                            // On every matching-identity update, the slave revision parameter is
                            // removed whichever PDO path was taken.
                            if (connector.HostParameterSet.Contains((long)ETCConstants.ETC_REVNUMBEROFSLAVE))
                            {
                               connector.HostParameterSet.RemoveParameter((long)ETCConstants.ETC_REVNUMBEROFSLAVE);
                            }

                            // keep sdo settings, reset device specific sdos
                            if (_helper.HasSercos())
                            {
                                // The IDN or SDO list is loaded from the connector, kept in
                                // _sdoList, and the connector's configuration is then deleted, so
                                // EndUpdateParameters can replay the saved values onto the new
                                // defaults.
                                _bHasSercos = true;
                                _helper.LoadIDNFromConfig(connector);
                                _sdoList = _helper.GetIDNList;
                                _helper.DeleteIDNConfig(connector, true);
                            }
                            else
                            {
                                _bHasSercos = false;
                                _helper.LoadSDOFromConfig(connector);
                                _sdoList = _helper.GetSDOList;
                                _helper.DeleteSDOConfig(connector, true);
                            }
                            
                        }
                        else
                        {   
                            // A different vendor part or type carries nothing over. All parameters
                            // go and both lists stay empty, so EndUpdateParameters does nothing.
                            _bKeepSettings = false;
                            // delete old parameter
                            for (int i = 0; i < connector.HostParameterSet.Count;)
                            {
                                IParameter param = connector.HostParameterSet[i] as IParameter;
                                connector.HostParameterSet.RemoveParameter(param.Id);
                            }
                        }
                    }
                }
                catch { }
                
                
            }
        }

        /// <summary>
        /// Runs after the parameter update, only for gateway child connectors, in two independent
        /// phases: the PDO merge, then the SDO/IDN replay.
        /// </summary>
        public void EndUpdateParameters(IDeviceObject deviceObject, IConnector connector)
        {
            if (connector.ConnectorRole == ConnectorRole.eChild &&
                connector.ModuleType == (int)ModuleType.eMailGateway)
            {
                // Runs only if StartUpdateParameters saved project PDOs.
                if (_pdoList != null && _pdoList.Count > 0)
                {
                    bool bBoxModified = false;
                    // get new pdo config
                    ArrayList newDevList = new ArrayList();
                    LoadSavePDOData reader = new LoadSavePDOData(_helper);

                    // Reads the PDO configuration now present, which comes from the new
                    // description.
                    reader.LoadDataFromConfig(newDevList, connector);
                    ArrayList mergedPdoList = new ArrayList();
                    // Only the list is copied; the PDO items are shared, so MergePDOs may change
                    // items also held in newDevList. The |= on a false start is a plain
                    // assignment.
                    bBoxModified |= MergePDOs(deviceObject.MetaObject.ProjectHandle, (ArrayList)newDevList.Clone(), mergedPdoList);
                    if (bBoxModified)
                    {
                        // Nothing is rewritten unless the merge reports a change. Otherwise the
                        // new description's PDOs are deleted and each merged item is added back,
                        // with the whole merged list passed alongside.
                        reader.DeleteAllPdos(connector, newDevList);
                        // write merged config to parameter
                        foreach (PDOITEM item in mergedPdoList)
                        {
                            reader.AddPDOItem(mergedPdoList, item , connector);
                        }
                    }
                    // Emptying the snapshot stops a later call on this instance from merging it
                    // again.
                    _pdoList.Clear();
                }

                if (_sdoList != null && _sdoList.Count > 0)
                {
                    ArrayList sdoList;
                    // A fresh helper reads the SDO/IDN configuration as it stands after the
                    // update.
                    XMLFileHelper helper = new XMLFileHelper(deviceObject);
                    if (_bHasSercos)
                    {
                        helper.LoadIDNFromConfig(connector);
                        sdoList = helper.GetIDNList;
                    }
                    else
                    {
                        helper.LoadSDOFromConfig(connector);
                        sdoList = helper.GetSDOList;
                    }
                    
                    bool bModified = false;
                    // A saved entry matches on index and subindex. Its value is copied only if the
                    // default is unchanged or the saved default is empty. For example, a saved
                    // entry with default "0" and value "5" against a new default of "0" yields
                    // "5", but against a new default of "1" the new value stays.
                    foreach (SDOITEM sSdo in _sdoList)
                    {
                        bool bFound = false;
                        foreach (SDOITEM dSdo in sdoList)
                        {
                            if (dSdo.uiIndex == sSdo.uiIndex &&
                                dSdo.usSubIndex == sSdo.usSubIndex)
                            {
                                if (dSdo.sDefaultValue == sSdo.sDefaultValue || string.IsNullOrEmpty(sSdo.sDefaultValue))
                                {
                                    if (dSdo.sValue != sSdo.sValue)
                                    {
                                        dSdo.sValue = sSdo.sValue;
                                        bModified = true;
                                    }
                                }

                                bFound = true;
                                break;
                            }
                        }
                        // Saved entries that have no counterpart in the new configuration are
                        // appended as they are.
                        if (!bFound)
                        {
                            sdoList.Add(sSdo);
                            bModified = true;
                        }

                    }
                    // The configuration is written back only when a value was copied or an entry
                    // was appended.
                    if (bModified)
                    {
                        if (_bHasSercos)
                        {
                            helper.SaveIDNToConfig(connector);
                        }
                        else{
                            helper.SaveSDOToConfig(connector);
                        }
                        
                    }
                    _sdoList.Clear();
                }
            }
        }



        /// <summary>
        /// Builds mergedPdoList from the new description's PDOs (newDevList), the saved project
        /// PDOs (_pdoList) and, when available, the old description's defaults. It returns whether
        /// the result should be written. On true, the list follows newDevList order, any remaining
        /// merged items are appended, and iConfigIndex is renumbered.
        /// </summary>
        private bool MergePDOs(int nProjectHandle, ArrayList newDevList, ArrayList mergedPdoList)
        {
            // Keyed by uiIndex alone, so one merged item is kept per index regardless of input or
            // output type.
            LDictionary<uint, PDOITEM> mergedEthercatPdos = new LDictionary<uint, PDOITEM>();
            bool bBoxModified = false;
            // compare new PDO list to _pdoList
            if (_oldDevID != null && APEnvironment.DeviceRepository.GetDevice(_oldDevID) != null)
            {
                IObjectFactory factory = APEnvironment.CreateDeviceObjectFactory();
                Guid oGuidType = System.Guid.Empty;
                IDeviceObject deviceNew;
                // Module identifications pass their module id and "1"; plain devices pass "" and
                // "0".
                if (_oldDevID is IModuleIdentification)
                {
                    string moduleId = (_oldDevID as IModuleIdentification).ModuleId;
                    deviceNew = (IDeviceObject)factory.Create(_oldDevID.Type.ToString(), _oldDevID.Id,
                        _oldDevID.Version, moduleId, "1", nProjectHandle.ToString(), oGuidType.ToString());
                }
                else
                {
                    deviceNew = (IDeviceObject)factory.Create(_oldDevID.Type.ToString(), _oldDevID.Id,
                        _oldDevID.Version, "", "0", nProjectHandle.ToString(), oGuidType.ToString());
                }
                ArrayList oldDevList = new ArrayList();
                
                      
                // Collects the default PDOs of every child-role connector of the freshly created
                // old device.
                foreach (IConnector con in deviceNew.Connectors)
                {
                    if (con.ConnectorRole == ConnectorRole.eChild)
                    {
                        LoadSavePDOData reader = new LoadSavePDOData(_helper);
                        reader.LoadDataFromConfig(oldDevList, con);
                    }
                }

                // The originals are iterated while these clones shrink, which avoids changing a
                // list during its own foreach.
                ArrayList projectDevList = (ArrayList)_pdoList.Clone();
                ArrayList oldDevListClone = (ArrayList)oldDevList.Clone();
                ArrayList newDevListClone = (ArrayList)newDevList.Clone();
                ArrayList sameOldDevList = new ArrayList();
                ArrayList sameIndexOldDevList = new ArrayList();

                // remove all PDOS that don't need an update
                foreach (PDOITEM newItem in newDevList)
                {
                    // Each same-type pair of new and old description PDOs is sorted as fully equal
                    // or as same index. Both members leave the clones, so the clones end up
                    // holding PDOs present in only one description.
                    foreach (PDOITEM oldItem in oldDevList)
                    {
                        // comparison only makes sense if both are either inputs or outputs
                        if (newItem.Type == oldItem.Type)
                        {

                            // check for total equalness
                            if (oldItem.IsEqual(newItem, true, true, true, false))
                            {
                                // remove from lists that shouldn't be update
                                sameOldDevList.Add(newItem);
                                oldDevListClone.Remove(oldItem);
                                newDevListClone.Remove(newItem);

                            }
                            // if pdos have same index they need merging of manual/mapping settings
                            else if (newItem.uiIndex == oldItem.uiIndex)
                            {
                                // remove from lists that shouldn't have mergers 
                                sameIndexOldDevList.Add(newItem);
                                oldDevListClone.Remove(oldItem);
                                newDevListClone.Remove(newItem);
                            }
                        }       
                    }
                }
                // remove the old PDOS whose equals of index were found
                foreach (PDOITEM oldItem in oldDevListClone)
                {
                    // A project PDO whose old-description counterpart vanished from the new
                    // description is dropped, matched on type and index.
                    foreach (PDOITEM updateItem in projectDevList)
                    {
                        if (oldItem.Type == updateItem.Type &&
                            oldItem.uiIndex == updateItem.uiIndex)
                        {
                            projectDevList.Remove(updateItem);
                            break;
                        }
                    }
                }
                // remove old pdo items and use the one in the project
                // since no change is detected - updating is optional
                foreach (PDOITEM equalItem in sameOldDevList)
                {
                    // PDOs unchanged between the descriptions keep the project's copy, so settings
                    // made in the project survive.
                    foreach (PDOITEM updateItem in projectDevList)
                    {
                        if (equalItem.Type == updateItem.Type &&
                            equalItem.uiIndex == updateItem.uiIndex)
                        {
                            PDOITEM updatedItem = new PDOITEM();
                            updatedItem.Clone(updateItem);
                            mergedEthercatPdos.Add(updatedItem.uiIndex, updatedItem);
                            projectDevList.Remove(updateItem);
                            break;
                        }
                    }
                }

                // merge mapping information
                foreach (PDOITEM mergeItem in sameIndexOldDevList)
                {
                    // For a PDO changed at the same index, the project copy is kept if it already
                    // equals the new item. Otherwise the new item is copied and the project's
                    // manual addresses, variables and comments are grafted onto it.
                    foreach (PDOITEM updateItem in projectDevList)
                    {
                        if (mergeItem.Type == updateItem.Type)
                        {
                            // if the project and the updated device are equal
                            if (updateItem.IsEqual(mergeItem, true, true, true, false))
                            {
                                // we can simply keep the project PDO
                                PDOITEM newUpdateItem = new PDOITEM();
                                newUpdateItem.Clone(updateItem);
                                mergedEthercatPdos.Add(newUpdateItem.uiIndex, newUpdateItem);
                                projectDevList.Remove(updateItem);
                                break;
                            }

                            // check for equalness of index
                            else if (updateItem.uiIndex == mergeItem.uiIndex)
                            {
                                // merge mapping information in to the same structure
                                PDOITEM newUpdateItem = new PDOITEM();
                                newUpdateItem.Clone(mergeItem);
                                MergeMapping(newUpdateItem, updateItem);
                                
                                mergedEthercatPdos.Add(newUpdateItem.uiIndex, newUpdateItem);

                                // remove old item from current working list
                                projectDevList.Remove(updateItem);
                                break;
                            }
                        }

                    }
                }

                // all items left are new items 
                foreach (PDOITEM newDevItem in newDevListClone)
                {
                    // A new-only PDO that equals a project item of the same type is not added
                    // here; that project item remains and is added with the leftovers.
                    bool bfound = false;
                    foreach (PDOITEM updateItem in projectDevList)
                    {
                        if (newDevItem.Type == updateItem.Type && newDevItem.IsEqual(updateItem))
                        {
                            bfound = true;
                            break;
                        }
                    }
                    if (!bfound)
                    {
                        // Otherwise a project item of the same type and index is replaced by a
                        // copy of the new one.
                        foreach (PDOITEM updateItem in projectDevList)
                        {
                            if (newDevItem.Type == updateItem.Type &&
                                newDevItem.uiIndex == updateItem.uiIndex)
                            {
                                projectDevList.Remove(updateItem);
                                break;
                            }
                        }
                        PDOITEM updatedItem = new PDOITEM();
                        updatedItem.Clone(newDevItem);
                        mergedEthercatPdos.Add(updatedItem.uiIndex, updatedItem);
                    }
                }
            
                // add all left over old PDOS
                foreach (PDOITEM updateItem in projectDevList)
                {
                    // Project PDOs not consumed by the steps above are kept as they are.
                    PDOITEM newUpdateItem = new PDOITEM();
                    newUpdateItem.Clone(updateItem);
                    mergedEthercatPdos.Add(newUpdateItem.uiIndex, newUpdateItem);
                }

                // set bool if PDOs of box are changed
                bBoxModified = false;
                foreach (PDOITEM item in mergedEthercatPdos.Values)
                {
                    bool bfound = false;
                    foreach (PDOITEM oldItem in _pdoList)
                    {
                        if (oldItem.IsEqual(item, true, true, true, false))
                        {
                            bBoxModified = true;
                            // The old item's entries are indexed by the merged item's count, which
                            // relies on equal items having at least as many entries.
                            for (int i = 0; i < item.Entry.Count; i++)
                            {
                                item.Entry[i].bAlwaysMapping = oldItem.Entry[i].bAlwaysMapping;
                                item.Entry[i].mappingMode = oldItem.Entry[i].mappingMode;
                            }
                            bfound = true;
                            break;
                        }
                        else if (oldItem.uiIndex == item.uiIndex)
                        {
                            bBoxModified |= MergeMapping(item, oldItem);
                        }

                    }
                    if(!bfound)
                    {
                        bBoxModified = true;
                    }
                }

            }
            else
            {
                // old device not in repository, rebuild list with project pdos and new pdos
                // source new pdo list, add old ones that are equal
                foreach (PDOITEM sItem in newDevList)
                {
                    // In this two-way merge the new description is the source. A project item
                    // equal to a new one replaces it, with mapping flags taken from the new item.
                    // A same-index project item only contributes mapping data through
                    // MergeMapping.
                    bool bIgnored = false;
                    foreach (PDOITEM dItem in _pdoList)
                    {
                        // comparison only makes sense if both are either inputs or outputs
                        if (sItem.Type == dItem.Type)
                        {
                            if (dItem.IsEqual(sItem, true, true, true, false))
                            {
                                PDOITEM updatedItem = new PDOITEM();
                                updatedItem.Clone(dItem);
                                mergedEthercatPdos.Add(updatedItem.uiIndex, updatedItem);
                                bIgnored = true;
                                bBoxModified = true;
                               
                                for (int i = 0; i < sItem.Entry.Count; i++)
                                {
                                    updatedItem.Entry[i].bAlwaysMapping = sItem.Entry[i].bAlwaysMapping;
                                    updatedItem.Entry[i].mappingMode = sItem.Entry[i].mappingMode;
                                }
                                break;
                            }
                            else if (dItem.uiIndex == sItem.uiIndex)
                            {
                                // The new item itself is changed here, and it is shared with the
                                // caller's newDevList.
                                bBoxModified |= MergeMapping(sItem, dItem);
                            }
                        }
                    }
                    if (!bIgnored)
                    {
                        // A new item with no equal project item is stored as is, not copied.
                        mergedEthercatPdos.Add(sItem.uiIndex, sItem);
                    }

                }
                
            }

            // The merged result is ordered and numbered only when it will be written.
            if (bBoxModified)
            {
                foreach (PDOITEM item in newDevList)
                {
                    PDOITEM tmpItem;
                    if (mergedEthercatPdos.TryGetValue(item.uiIndex,out tmpItem))
                    {
                        mergedPdoList.Add(tmpItem);
                        mergedEthercatPdos.Remove(item.uiIndex);
                    }
                }
                if (mergedEthercatPdos.Count > 0)
                {
                    mergedPdoList.AddRange(mergedEthercatPdos.Values);
                }

                // set iconfigindex
                int iCounter = 0;
                int oCounter = 0;
                foreach (PDOITEM dttem in mergedPdoList)
                {
                    if (dttem.Type == PDOTYPE.PDO_TYPE_INPUT)
                    {
                        dttem.iConfigIndex = iCounter++;
                    }
                    else
                    {
                        dttem.iConfigIndex = oCounter++;
                    }
                }
            }
            return bBoxModified;
        }

        /// <summary>
        /// Entries match by name, or by index and subindex. Every key of the old entry's manual
        /// address, mapping variable and comment dictionaries overwrites the new entry's value. The
        /// result is true if any matched old dictionary had any key, even when the values were
        /// already equal.
        /// </summary>
        bool MergeMapping(PDOITEM newItem, PDOITEM oldItem)
        {
            bool bModified = false;
            foreach (PDOITEMENTRY newEntry in newItem.Entry)
            {
                foreach(PDOITEMENTRY oldEntry in oldItem.Entry)
                {
                    if (newEntry.sName == oldEntry.sName ||
                        (newEntry.uiIndex == oldEntry.uiIndex && newEntry.usSubIndex == oldEntry.usSubIndex))
                    {
                        foreach (KeyValuePair<string, string> pair in oldEntry._dictManualIecAddress)
                        {
                            bModified = true;
                            newEntry._dictManualIecAddress[pair.Key] = pair.Value;
                        }
                        foreach (KeyValuePair<string, string> pair in oldEntry._dictMappingVariable)
                        {
                            bModified = true;
                            newEntry._dictMappingVariable[pair.Key] = pair.Value;
                        }
                        foreach (KeyValuePair<string, string> pair in oldEntry._dictComments)
                        {
                            bModified = true;
                            newEntry._dictComments[pair.Key] = pair.Value;
                        }
                    }
                }
            }
            return bModified;
       }

       /// <summary>
       /// Treats as PDO-related five id groups: the mapping range (start inclusive, end exclusive),
       /// the RxPDO entries range, the two no-PDO flags, the two mapping-info counts, and the sync
       /// manager range with its end inclusive. A null parameter throws.
       /// </summary>
       bool IsPdoParameter(IParameter param)
       {
           if (param.Id >= (long)ETCConstants.ETC_MAPNUMBEROFOUTPUTS &&
                param.Id < (long)(ETCConstants.ETC_MAPNUMBEROFINPUTS + 0x1000000))
           {
                return true;
           }
           if (param.Id >= (long)ETCConstants.ETC_RXPDO_ENTRIES &&
               param.Id < (long)(ETCConstants.ETC_RXPDO_ENTRIES + 0x200000))
           {
               return true;
           }
           if ( (param.Id == (long)ETCConstants.ETC_NOTXPDO) || 
                (param.Id == (long)ETCConstants.ETC_NORXPDO))
           {
               return true;
           }
           if (param.Id == (long)ETCConstants.ETC_MAPNUMBEROFOUTPUTINFOS ||
               param.Id == (long)ETCConstants.ETC_MAPNUMBEROFINPUTSINFOS )
           {
                return true;
           }
           if (param.Id >= (long)ETCConstants.ETC_SYNCMANPARAADR &&
               param.Id <= (long)(ETCConstants.ETC_SYNCMANPARAADR + 0x50))
           {
                return true;
           }
           return false;
       }
        #endregion
    }
}
