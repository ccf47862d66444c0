/*
 * Reacts to project object events by deciding which EtherCAT devices need deferred end-of-compound
 * processing, and builds fill entries that pad module PDO data to a group's alignment. Adding and
 * removing objects runs the module check and the master configuration check, each of which tags
 * affected objects through SetEndCompound with a change kind (module, modular or master); removal
 * also runs safety and master-removal checks. Before an object is added, logical module devices
 * get their mapping flag turned on when they already carry mapped devices. UpdateModularDeviceData
 * validates the coupler and consults the optional suppression callback, then passes fresh
 * collections to CalcModularProcessData and the same collections to SaveModularData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.Utilities.Components;
using System.Windows.Forms;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.DeviceInterfaces;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat
{
    public partial class ETCNotification : IETCNotification4, ISystemInstanceRequiresInitialization
    {
        #region Module change methods

        /// <summary>
        /// Tags a changed module and its parent for later processing with the change kinds
        /// ModuleChange and ModularChange; bRequest is passed through unchanged to every
        /// SetEndCompound call. Nothing happens when the object does not exist or its type is not a
        /// device type.
        /// </summary>
        private void CheckModuleChange(int nProjectHandle, Guid ObjectGuid, bool bRequest)
        {
            if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
            {
                IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);
                if (typeof(IDeviceObject).IsAssignableFrom(metaObject.ObjectType))
                {
                    // Slot objects wrap a device; when the wrapped device is a CoE module, the
                    // slot and its parent are tagged here, independently of the relevance checks
                    // below.
                    if (typeof(ISlotDeviceObject).IsAssignableFrom(metaObject.ObjectType))
                    {
                        IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, ObjectGuid);
                        IDeviceObject dev = (metaObj.Object as ISlotDeviceObject).GetDeviceObject();
                        if (dev != null)
                        {
                            if (dev.DeviceIdentification.Type == EtherCATConstants.DeviceType_ModuleCoE)
                            {
                                SetEndCompound(nProjectHandle, metaObj.ObjectGuid, EndCompoundType.ModuleChange, bRequest);
                                SetEndCompound(nProjectHandle, metaObj.ParentObjectGuid, EndCompoundType.ModularChange, bRequest);
                            }
                        }
                    }
                    // The module flag starts true and the modular flag false; the two helpers take
                    // them by ref and may change them, and processing only continues if either
                    // ends up true.
                    bool bModuleRelevant = true;
                    bool bModularRelevant = false;
                    ETCHelper.CheckDeviceProperties(metaObject, ref bModuleRelevant, EtherCATConstants.DeviceType_ModuleCoE);
                    ETCHelper.CheckUserDeviceProperties(metaObject, ref bModularRelevant);
                    if (bModuleRelevant || bModularRelevant)
                    {
                        IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, ObjectGuid);
                        if (metaObj != null && typeof(IDeviceObject).IsAssignableFrom(metaObj.Object.GetType()))
                        {
                            IDeviceObject updatedDevice = (IDeviceObject)metaObj.Object;

                            #region Workaround: If we have different vendor IDs or product codes and user
                            // confirmed his choice, delta devices are copied into the modular device, no one device part lost
                            if (EtherCATAdaption.SuppressCallModularChange != null)
                            {
                                // A true result from the optional customization callback stops all
                                // further tagging for this object; any exception it throws is
                                // swallowed and processing goes on as if it had returned false.
                                try
                                {
                                    if (EtherCATAdaption.SuppressCallModularChange(nProjectHandle, ObjectGuid, updatedDevice.DeviceIdentification))
                                    {
                                        return;
                                    }
                                }
                                catch
                                {
                                }
                            }
                            #endregion
                            // A device that is itself a CoE module is tagged directly, together
                            // with its parent.
                            if (updatedDevice.DeviceIdentification.Type == EtherCATConstants.DeviceType_ModuleCoE)//Module
                            {
                                SetEndCompound(nProjectHandle, metaObj.ObjectGuid, EndCompoundType.ModuleChange, bRequest);
                                SetEndCompound(nProjectHandle, metaObj.ParentObjectGuid, EndCompoundType.ModularChange, bRequest);
                            }
                            else
                            {
                                // Otherwise the device is tagged only when one of its connectors
                                // has the CoE module type and its parent has a host connector of
                                // the modular CoE type.
                                foreach (IConnector con in updatedDevice.Connectors)
                                {
                                    if (con.ModuleType == EtherCATConstants.DeviceType_ModuleCoE)
                                    {
                                        IMetaObject parentobj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, metaObj.ParentObjectGuid);
                                        if (parentobj != null && parentobj.Object is IDeviceObject)
                                        {
                                            foreach (IConnector con2 in (parentobj.Object as IDeviceObject).Connectors)
                                            {
                                                if (con2.ConnectorRole == ConnectorRole.Host && con2.ModuleType == EtherCATConstants.DeviceType_ModularCoE)
                                                {
                                                    SetEndCompound(nProjectHandle, metaObj.ObjectGuid, EndCompoundType.ModuleChange, bRequest);
                                                    SetEndCompound(nProjectHandle, metaObj.ParentObjectGuid, EndCompoundType.ModularChange, bRequest);
                                                    // The break only ends the search over the parent's
                                                    // connectors; the outer loop goes on, so a device
                                                    // with two matching connectors issues the two tag
                                                    // calls twice.
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }                
            }
        }
        #endregion

        #region Master changed Methods
        /// <summary>
        /// Tags the master device with MasterChange when a relevant object changes and the lowest
        /// bit of the master's auto-configuration parameter is clear. The whole check is skipped
        /// while the adaption turns off FMMU calculation.
        /// </summary>
        private void CheckManualConfig(int nProjectHandle, Guid ObjectGuid)
        {
            if ((!EtherCATAdaption.SkipFMMUCalculation) && (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid)))
            {
                IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);
                if (typeof(IDeviceObject).IsAssignableFrom(metaObject.ObjectType))
                {
                    bool bMasterRelevant = true;
                    bool bModularRelevant = true;
                    // Both flags start true and are handed by ref to the same helper with two
                    // different device type values; the master is looked up only if either flag is
                    // still true afterwards.
                    ETCHelper.CheckDeviceProperties(metaObject, ref bMasterRelevant, 65);
                    ETCHelper.CheckDeviceProperties(metaObject, ref bModularRelevant, EtherCATConstants.DeviceType_ModuleCoE);
                    if (bMasterRelevant || bModularRelevant)
                    {
                        // Nothing happens unless the helper finds a connector for this object and
                        // that connector has the master module type.
                        IConnector connector = ETCHelper.GetConnectorMaster(ObjectGuid, nProjectHandle);
                        if (connector != null)
                        {
                            if (connector.ModuleType == EtherCATConstants.DeviceType_Master)
                            {
                                IParameter p = connector.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOCONFIG);
                                if (p != null)
                                {
                                    int iMCD = 0;
                                    // TryParse leaves iMCD at 0 on a malformed value, so "abc"
                                    // counts like an even number; for example "2" (binary 10) tags
                                    // the master, while "3" (binary 11) does not.
                                    int.TryParse(p.Value, out iMCD);
                                    if ((iMCD & 1) == 0)
                                    {
                                        // The tag goes on the device owning the master connector,
                                        // not on the changed object, and always with bRequest
                                        // false.
                                        SetEndCompound(nProjectHandle, connector.GetDeviceObject().MetaObject.ObjectGuid, EndCompoundType.MasterChange, false);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        private void ObjectMgr_ObjectAdding(object sender, ObjectAddingEventArgs e)
        {
            if (e.Object is ILogicalDevice2)
            {
                CheckLogicalMapping(e.Object as ILogicalDevice2);
            }
        }

        /// <summary>
        /// For EtherCAT and CoE module devices that are physical, already have mapped devices and
        /// have mapping switched off, turns mapping on; every other object, including one that is
        /// not an IDeviceObject2, is left unchanged.
        /// </summary>
        private static void CheckLogicalMapping(ILogicalDevice2 logDev)
        {
            IDeviceObject2 dev = logDev as IDeviceObject2;
            if (dev == null)
            {
                return;
            }
            if (dev.DeviceIdentification.Type == EtherCATConstants.DeviceType_ModuleEtherCAT || dev.DeviceIdentification.Type == EtherCATConstants.DeviceType_ModuleCoE)
            {
                if (logDev.IsPhysical && logDev.MappedDevices.Count > 0 && !logDev.MappingPossible)
                {
                    logDev.MappingPossible = true;
                }
            }
        }
        /// <summary>
        /// Both checks run with bRequest false; the module check comes first, then the master
        /// check.
        /// </summary>
        private void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
        {
            CheckModuleChange(e.ProjectHandle, e.ObjectGuid, false);
            CheckManualConfig(e.ProjectHandle, e.ObjectGuid);
        }

        /// <summary>
        /// The four checks run in this fixed order; the existence tests inside CheckModuleChange
        /// and CheckManualConfig make them do nothing if the object is already gone.
        /// </summary>
        private void ObjectMgr_ObjectRemoving(object sender, ObjectCancelEventArgs e)
        {
            CheckModuleChange(e.ProjectHandle, e.ObjectGuid, false);
            CheckManualConfig(e.ProjectHandle, e.ObjectGuid);
            CheckSafetyChange(e.ProjectHandle, e.ObjectGuid, false);
            CheckMasterRemoving(e.ProjectHandle, e.ObjectGuid);
        }

        #region Building Device.Updated.xml

        /// <summary>
        /// Pads the summed entry sizes of one PDO direction in one sync manager up to a multiple of
        /// the group's alignment times 8, by writing a single fill PDO under the group's Rx or Tx
        /// fill index. Example: alignment 2 and entries totalling 20 give 20 % 16 = 4, so a filler
        /// entry of 16 - 4 = 12 brings the sum to 32; a sum of 32, an empty dictionary or an
        /// alignment of 0 adds nothing.
        /// </summary>
        private static void DoAlignmentType(int iSm, PDOTYPE type, LDictionary<UInt32, PDOITEM> dictModulePdoItems, ModulePdoGroup pdoGroup)
        {
            uint sumPdo = 0;
            Guid moduleGuid = Guid.Empty;
            PDOITEM lastPdoIem = null;

            foreach (PDOITEM pdo in dictModulePdoItems.Values)
            {
                // Taken from every item whatever its sync manager, so after the loop it holds the
                // guid of the last item enumerated.
                moduleGuid = pdo.moduleGuid;
                if (pdo.iSm == iSm)//only for same sm
                {
                    if (type == PDOTYPE.RX)
                    {
                        // An existing item under the fill index in this sync manager is reused as
                        // the filler, whatever its type; its own entries are left out of the sum,
                        // so an earlier filler does not count toward the new size.
                        if (pdo.uiIndex == pdoGroup.usRxPdo)
                        {
                            lastPdoIem = pdo;
                        }
                    }
                    else
                    {
                        if (pdo.uiIndex == pdoGroup.usTxPdo)
                        {
                            lastPdoIem = pdo;
                        }
                    }
                    if ((pdo.uiIndex != pdoGroup.usRxPdo && type == PDOTYPE.RX) ||
                        (pdo.uiIndex != pdoGroup.usTxPdo && type == PDOTYPE.TX))
                    {
                        // Only items of the requested direction add their entry sizes.
                        if (pdo.Type == type)
                        {
                            // Within this branch pdo.iSm already equals iSm, so the assignment
                            // leaves it unchanged.
                            iSm = pdo.iSm;//last Sm
                            foreach (PDOITEMENTRY entry in pdo.Entry)
                            {
                                sumPdo += entry.uiSize;
                            }
                        }
                    }
                }
            }
            uint alignment = pdoGroup.uiAlignment;
            if (alignment != 0 && ((sumPdo % (alignment * 8)) != 0))
            {
                if (lastPdoIem == null)
                {
                    lastPdoIem = new PDOITEM();
                }
                else
                {
                    // The old filler is taken out and the remaining items are copied to a
                    // temporary dictionary and back; its entries are then cleared so it carries
                    // only the new fill entry.
                    dictModulePdoItems.Remove(lastPdoIem.uiIndex);
                    LDictionary<UInt32, PDOITEM> dictModulePdoItemsTemp = new LDictionary<UInt32, PDOITEM>();
                    dictModulePdoItemsTemp.AddRange(dictModulePdoItems);
                    dictModulePdoItems.Clear();
                    dictModulePdoItems.AddRange(dictModulePdoItemsTemp);
                    lastPdoIem.Entry.Clear();
                }
                lastPdoIem.Type = type;
                if (type == PDOTYPE.RX)
                {
                    lastPdoIem.uiIndex = pdoGroup.usRxPdo;
                }
                else
                {
                    lastPdoIem.uiIndex = pdoGroup.usTxPdo;
                }

                PDOITEMENTRY pdoItemEntry = new PDOITEMENTRY();
                // The size still missing to the next multiple; it is never zero here because the
                // branch requires a nonzero remainder.
                pdoItemEntry.uiSize = alignment * 8 - sumPdo % (alignment * 8);
                pdoItemEntry.sName = string.Empty;
                pdoItemEntry.sDataType = string.Empty;

                lastPdoIem.Entry.Add(pdoItemEntry);

                lastPdoIem.iSm = iSm;
                lastPdoIem.iExpectedSm = iSm;
                lastPdoIem.sName = string.Empty;
                lastPdoIem.iPdoEntryCount = 1;
                // Only when fill bits go into the ENI is the filler marked as alignment and given
                // a module guid; otherwise those fields keep what they had, defaults for a new
                // item or earlier values for a reused one.
                if (EtherCATAdaption.IncludeFillBitsInENI)
                {
                    lastPdoIem.moduleGuid = moduleGuid;
                    lastPdoIem.bIsAlignment = true;
                }
                // Stores the filler under its fill index, replacing any item already under that
                // key.
                dictModulePdoItems[lastPdoIem.uiIndex] = lastPdoIem;
            }
        }

        /// <summary>
        /// Runs the padding for sync managers 0 to 15, RX before TX for each, on the same
        /// dictionary, so later calls see fillers added by earlier ones.
        /// </summary>
        private static void DoGroupAligment(ModulePdoGroup pdoGroup, LDictionary<UInt32, PDOITEM> dictModulePdoItems)
        {
            for (int iSm = 0; iSm < 16; iSm++)
            {
                DoAlignmentType(iSm, PDOTYPE.RX, dictModulePdoItems, pdoGroup);
                DoAlignmentType(iSm, PDOTYPE.TX, dictModulePdoItems, pdoGroup);
            }
        }

        internal static bool IsExcludedFromBuild(IMetaObject metaObject)
        {
            return APEnvironment.LanguageModelMgr.IsExcludedFromBuild(metaObject.ProjectHandle, metaObject.ObjectGuid);
        }

        #endregion

        /// <summary>
        /// Records the guid in the static _liUpdated collection, which is shared by all instances.
        /// </summary>
        internal static void AddUpdatedModule(Guid objectGuid)
        {
            _liUpdated.Add(objectGuid);
        }

        /// <summary>
        /// Updates all necessary data of the given modular device
        /// </summary>
        /// <param name="couplerdevice">Modular device</param>
        /// <param name="bRequest">The update data will only calculated if request is true</param>
        internal static void UpdateModularDeviceData(IDeviceObject couplerdevice, bool bRequest, bool bCallCustomization = true,
                                                bool bUpdateModules = false, bool bOnlyUpdateMDPOPffsets = false,
                                                bool bSaveExpertData = false)
        {
            // Returns without any change when no coupler is given or the device repository has no
            // description for its identification.
            if (couplerdevice == null || APEnvironment.DeviceRepository.GetDevice(couplerdevice.DeviceIdentification) == null)
            {
                // get a valid device
                return;
            }

            // The customization callback is consulted only when bCallCustomization is true; a true
            // result cancels the whole update, and a thrown exception is ignored so the update
            // proceeds.
            if (bCallCustomization)
            {
                #region Workaround: If we have different vendor IDs or product codes and
                // user confirmed his choice, delta devices are copied into the modular device, no one device part lost
                if (EtherCATAdaption.SuppressCallModularChange != null)
                {
                    try
                    {
                        if (EtherCATAdaption.SuppressCallModularChange(couplerdevice.MetaObject.ProjectHandle, couplerdevice.MetaObject.ObjectGuid, couplerdevice.DeviceIdentification))
                        {
                            return;
                        }
                    }
                    catch
                    {
                    }
                }
                #endregion
            }

            // New collections are made on every call. CalcModularProcessData receives them
            // together with bIsDelta by ref, and SaveModularData then gets the same instances and
            // the resulting bIsDelta, so the two calls must stay in this order.
            LDictionary<Guid, bool> dModuleConfigDataHash = new LDictionary<Guid,bool>();
            LDictionary<Guid, bool> dModuleExpertDataHash = new LDictionary<Guid, bool>();
            LDictionary<uint, PDOITEM> htModulePdoItems = new LDictionary<uint, PDOITEM>();
            ArrayList arModulePdoList = new ArrayList(); // each item is ModulePdoGroup
            LList<SDOITEM> liSDO = new LList<SDOITEM>();
            bool bIsDelta = false;
            CalcModularProcessData(couplerdevice, htModulePdoItems, arModulePdoList, liSDO, dModuleConfigDataHash, dModuleExpertDataHash, ref bIsDelta, bUpdateModules, bSaveExpertData);
            SaveModularData(couplerdevice, htModulePdoItems, arModulePdoList, liSDO, dModuleConfigDataHash, dModuleExpertDataHash, bRequest, bIsDelta, bOnlyUpdateMDPOPffsets, bSaveExpertData);
        }
    }
}
