/*
 * Reacts to project events for EtherCAT devices: structure changes, the end of a primary project
 * load, completed undo compound actions, undo/redo and renames. OnProjectStructureChanged walks
 * each change. It links tasks for newly inserted application objects, rebuilds PDOs on inserted
 * slave devices that carry a connector of module type 67, registers master changes and calls
 * CheckData for inserted or modified devices, and gives flagged slaves their own sync unit through
 * CheckSeparateSyncUnit. Work kept in _dictObjects is drained later by EndActions, which handles
 * entries without MasterChange first. The flags _inProjectStructureChanged and _bSkipModifiedEvent
 * make structure events caused by this code's own edits return at once.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Ethercat
{
    public partial class ETCNotification : IETCNotification4, ISystemInstanceRequiresInitialization
    {
        #region Check Events & Methods

        /// <summary>
        /// Handles every structure change notification, returning early while a change from this
        /// class is in progress and for changes made inside open/save or copy transactions.
        /// </summary>
        private void OnProjectStructureChanged(object sender, PSChangedEventArgs e)
        {
            //do not check changes caused by ETC Editor
            if (_inProjectStructureChanged || _bSkipModifiedEvent)
                return;

            // Only the PSChangedEventArgs3 form carries a TransactionContext, so plain event args
            // are never filtered by transaction.
            if (e is PSChangedEventArgs3)
            {
                if ((e as PSChangedEventArgs3).TransactionContext == TransactionContext.OpenSave
                    || (e as PSChangedEventArgs3).TransactionContext == TransactionContext.Copy)
                    return;
            }

            try
            {
                // Set before any object is modified, so structure events raised by the edits below
                // return at the first check. The finally block clears it even when a step throws.
                _inProjectStructureChanged = true;

                //Speedstartup before fastsearch
                foreach (IPSChange change in e.Changes)
                {
                    // Check if Global Variables are inserted or changed
                    if (change.Action == PSChangeAction.Insert
                        && typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(change.AffectedNode.ObjectType))
                    {
                        // check if a TASK has to be linked with Global Variables
                        ETCGlobalVariable GB = new ETCGlobalVariable();
                        // Runs for every inserted object assignable to IApplicationObject, passing
                        // true and the new object's guid.
                        GB.CheckTaskconfig(true, change.AffectedNode.ObjectGuid);
                    }

                    // check if a newly inserted module matches the current modular device
                    if (
                           (change.Action == PSChangeAction.Insert)
                        && typeof(IDeviceObject).IsAssignableFrom(change.AffectedNode.ObjectType)
                        )
                    {
                        int projectHandle = change.AffectedNode.ProjectHandle;
                        Guid objectGuid = change.AffectedNode.ObjectGuid;

                        // The stub is what CheckDeviceProperties inspects. It may clear
                        // bCheckProperties, and the full object is read only while the flag stays
                        // true.
                        IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);

                        bool bCheckProperties = true;

                        // The slave bus type is checked here; the later insert/modify block checks
                        // the same node against the master type.
                        ETCHelper.CheckDeviceProperties(metaObjectStub, ref bCheckProperties, (uint)ETCBusType.Slave);

                        if (bCheckProperties)
                        {
                            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);

                            IDeviceObject deviceObject = metaObject?.Object as IDeviceObject;

                            // A rebuild is needed when any connector has ModuleType 67. The loop
                            // does not stop at the first match, but the result is the same.
                            bool bRebuildPdos = false;
                            if (deviceObject != null)
                            {
                                foreach (IConnector connector in deviceObject.Connectors)
                                {
                                    if (connector.ModuleType == 67)
                                        bRebuildPdos = true;
                                }
                                // Runs for every readable device that passed the property check,
                                // whether or not a PDO rebuild follows.
                                EditorPages.EtherCATSyncUnit.CheckSyncUnit(deviceObject);
                            }

                            if (bRebuildPdos)
                            {
                                // The clone is changed instead of the read object, so deviceObject
                                // keeps the old state for CompareParameters below.
                                IMetaObject clonedObject = metaObject?.Clone() as IMetaObject;

                                if (clonedObject !=null && clonedObject.Object is IDeviceObject)
                                {
                                    IDeviceObject clonedDevice = clonedObject.Object as IDeviceObject;

                                    foreach (IConnector connector in clonedDevice.Connectors)
                                    {
                                        // Only the clone's slave connectors get their PDOs
                                        // rebuilt. Other connectors are left as cloned.
                                        if (connector.ModuleType == ETCBusType.Slave)
                                        {
                                            // The finally block pairs EndUpdate with BeginUpdate
                                            // even if loading, deleting or adding PDOs throws, and
                                            // even on the continue below.
                                            try
                                            {
                                                (connector.HostParameterSet as IParameterSet5).BeginUpdate();
                                                //set PDOList Data
                                                ArrayList alPDOs = new ArrayList();
                                                // Order matters: the current PDOs are first loaded
                                                // into alPDOs, then removed from the connector, and
                                                // then re-added one by one from that list. Deleting
                                                // first would leave nothing to rebuild from.
                                                LoadSavePDOData loadPDO = new LoadSavePDOData();
                                                loadPDO.LoadDataFromConfig(alPDOs, connector);
                                                //delete all old PDOs
                                                loadPDO.DeleteAllPdos(connector, alPDOs);
                                                //rebuild PDOItems with the new datatype
                                                foreach (PDOITEM pdoitem in alPDOs)
                                                {
                                                    // Each item is added back with the full list passed
                                                    // alongside it.
                                                    loadPDO.AddPDOItem(alPDOs, pdoitem, connector);
                                                }
                                                // Moves to the next connector. The finally block
                                                // still runs EndUpdate first.
                                                continue;
                                            }
                                            finally
                                            {
                                                (connector.HostParameterSet as IParameterSet5).EndUpdate();
                                            }
                                        }
                                    }

                                    //Compare device parameters with the inserted device
                                    if (ETCHelper.CompareParameters(deviceObject, clonedDevice))
                                    {
                                        // The stored object is replaced only when
                                        // CompareParameters accepts the original and rebuilt
                                        // devices.
                                        IMetaObject metaObjectToModify = null;

                                        // Exceptions from fetching or replacing are swallowed. The
                                        // finally block commits with true whenever an object was
                                        // opened for modification, including when ReplaceObject
                                        // threw or the object was not an IMetaObject2.
                                        try
                                        {
                                            metaObjectToModify = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, objectGuid);
                                            //replace deviceObject with clonedDevice
                                            if (metaObjectToModify is IMetaObject2)
                                                (metaObjectToModify as IMetaObject2).ReplaceObject(clonedDevice);
                                        }
                                        catch
                                        {
                                        }
                                        finally
                                        {
                                            if (metaObjectToModify != null && metaObjectToModify.IsToModify)
                                                APEnvironment.ObjectMgr.SetObject(metaObjectToModify, true);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // fastsearch after speedstartup
                    // check if a new device is inserted and configuration data have to be calculated
                    if (change.Action == PSChangeAction.Insert ||
                        change.Action == PSChangeAction.Modify)
                    {
                        // An insert handled above also passes through here, so a newly inserted
                        // device can be processed by both blocks.
                        if (typeof(IDeviceObject).IsAssignableFrom(change.AffectedNode.ObjectType))
                        {
                            int projectHandle = change.AffectedNode.ProjectHandle;
                            Guid objectGuid = change.AffectedNode.ObjectGuid;

                            IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);

                            bool bCheckProperties = true;
                            ETCHelper.CheckDeviceProperties(metaObjectStub, ref bCheckProperties, (uint)ETCBusType.Master);

                            // When EtherCATAdaption.SkipFMMUCalculation is set, no master change
                            // is registered, but CheckData still runs below.
                            if (bCheckProperties && EtherCATAdaption.SkipFMMUCalculation == false)
                            {
                                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);

                                // The master check is repeated on the loaded object, so a device
                                // whose identification type is not Master registers nothing.
                                if (metaObject != null && typeof(IDeviceObject).IsAssignableFrom(metaObject.Object.GetType())
                                    && (metaObject.Object as IDeviceObject).DeviceIdentification.Type == ETCBusType.Master)
                                {
                                    SetEndCompound(projectHandle, objectGuid, EndCompoundType.MasterChange, false);
                                }
                            }
                            // Called for every inserted or modified device, whatever the property
                            // check returned.
                            this.CheckData(projectHandle, objectGuid);
                        }
                    }

                    // fastsearch after speedstartup
                    if (change.Action == PSChangeAction.Insert
                        || change.Action == PSChangeAction.Modify)
                    {
                        // check if a new slave device needs a separate sync unit of its master
                        if (typeof(IDeviceObject).IsAssignableFrom(change.AffectedNode.ObjectType))
                        {
                            Guid objectGuid = change.AffectedNode.ObjectGuid;
                            // Only devices listed in SlaveBuffer are checked. Starting from the
                            // parent, the loop climbs until it finds an ancestor listed in
                            // MasterBuffer. The break keeps only the nearest one, and if no
                            // ancestor matches, nothing is done.
                            if (SlaveBuffer.DeviceGuids.Contains(objectGuid))
                            {
                                IPSNode parentNode = change.AffectedNode.ParentNode;
                                while (parentNode != null)
                                {
                                    if (MasterBuffer.DeviceGuids.Contains(parentNode.ObjectGuid))
                                    {
                                        ETCNotification.CheckSeparateSyncUnit(change.AffectedNode.ProjectHandle,
                                            objectGuid,
                                            parentNode.ObjectGuid);
                                        break;
                                    }
                                    parentNode = parentNode.ParentNode;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                _inProjectStructureChanged = false;
            }
        }

        /// <summary>
        /// Reads the master's enable flag and sync unit list. If the flag is on, each slave
        /// connector flagged for a separate sync unit but lacking a usable index gets the next
        /// number, and the list gets a new name. When anything was assigned, the master's list
        /// parameter is then rewritten.
        /// </summary>
        static void CheckSeparateSyncUnit(int nProjecHandle, Guid slaveGuid, Guid masterGuid)
        {
            LList<string> syncUnitList = new LList<string>();
            // Stays false when the master has no enable parameter or its value does not parse,
            // because bool.TryParse writes false on failure. In that case no slave is touched.
            bool bEnablesyncUnits = false;
            bool bChanged = false;

            IMetaObject masterMeta = APEnvironment.ObjectMgr.GetObjectToRead(nProjecHandle, masterGuid);
            IDeviceObject masterDevice = masterMeta?.Object as IDeviceObject;

            if (masterDevice != null)
            {
                foreach (IConnector connector in masterDevice.Connectors)
                {
                    if (connector.ModuleType == ETCBusType.Master)
                    {
                        // If the master has several master-type connectors, each one overwrites
                        // the enable flag and appends its own entries to the list.
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_ENABLESYNCUNITS))
                        {
                            bool.TryParse(connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_ENABLESYNCUNITS).Value, out bEnablesyncUnits);
                        }

                        string strSyncUnitList = connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SYNCUNITLIST)?.Value;

                        if (!string.IsNullOrEmpty(strSyncUnitList))
                        {
                            // The brackets and quotes are stripped before splitting, so "['A','B']" yields
                            // the entries A and B.
                            string[] arSyncUnitList = strSyncUnitList.Replace("[", "").Replace("]", "").Replace("'", "").Split(',');
                            // The literal "[]" reduces to an empty string, and splitting it still
                            // yields one empty entry, so the count becomes 1.
                            syncUnitList.AddRange(arSyncUnitList);
                        }
                    }
                }
            }

            if (bEnablesyncUnits)
            {
                IMetaObject slaveMeta = APEnvironment.ObjectMgr.GetObjectToRead(nProjecHandle, slaveGuid);
                IDeviceObject slaveDevice = slaveMeta?.Object as IDeviceObject;

                if (slaveDevice != null)
                {
                    foreach (IConnector connector in slaveDevice.Connectors)
                    {
                        bool bSeparateSu;
                        if (connector.ModuleType == ETCBusType.Slave
                            && connector.HostParameterSet.Contains(ETCConstants.ETC_SEPARATESU)
                            && bool.TryParse(connector.HostParameterSet.GetParameter(ETCConstants.ETC_SEPARATESU).Value, out bSeparateSu)
                            && bSeparateSu)
                        {

                            // -1 marks "no index". If the stored text fails to parse, int.TryParse
                            // sets the value to 0, and 0 is not reassigned by the test below.
                            int nSynUnit = -1;
                            if (connector.HostParameterSet.Contains(ETCConstants.ETC_SYNCUNIT))
                            {
                                string strSyncUnit = connector.HostParameterSet.GetParameter(ETCConstants.ETC_SYNCUNIT)?.Value;
                                if (!string.IsNullOrEmpty(strSyncUnit))
                                {
                                    int.TryParse(strSyncUnit, out nSynUnit);
                                }
                            }

                            // Indexes are treated as 1-based: with 2 list entries, a stored 2 is
                            // kept, while a stored 3 or a missing value is replaced by 3.
                            if (nSynUnit == -1 || nSynUnit > syncUnitList.Count)
                            {
                                try
                                {
                                    // The read copy is swapped for a modifiable one. Its
                                    // connectors are different instances, so the matching
                                    // connector is found by ConnectorId.
                                    slaveMeta = APEnvironment.ObjectMgr.GetObjectToModify(nProjecHandle, slaveGuid);
                                    slaveDevice = slaveMeta?.Object as IDeviceObject;
                                    //iterate All Connectors to get connectorid
                                    foreach (IConnector connectorModify in slaveDevice.Connectors)
                                    {
                                        if (connectorModify.ConnectorId == connector.ConnectorId)
                                        {
                                            //Create syncunit Parameter
                                            //look for Parameter
                                            IParameter paramSyncUnit = connectorModify.HostParameterSet.GetParameter(ETCConstants.ETC_SYNCUNIT);

                                            // A missing parameter is created as a read-only
                                            // "std:UINT" in the "General" section before it gets a
                                            // value.
                                            if (paramSyncUnit == null)
                                            {
                                                //Does not exist create a new Parameter
                                                //get Parameterset and stringtable
                                            IParameterSection2 paraSection = null;
                                                IParameterSet2 paraset = null;
                                                IStringTable stringtable = null;
                                            try
                                                {
                                                    paraset = (IParameterSet2)connectorModify.HostParameterSet;
                                                    stringtable = paraset.StringTable;
                                                }
                                                catch
                                                {
                                                }


                                                //Get or Create a new Section to it          	
                                                paraSection = SectionHelper.GetOrCreateSection(paraset, null, "General");
                                                if (paraSection != null)
                                                {
                                                    //Create Stringreferences
                                                    IStringRef referenceName = stringtable.CreateStringRef("", "", "");
                                                    IStringRef referenceDesc = stringtable.CreateStringRef("", "", ETCConstants.ETC_DESCR_SYNCUNIT);

                                                    paramSyncUnit = paraset.AddParameter(
                                                        ETCConstants.ETC_SYNCUNIT, // Identification
                                                        referenceDesc,
                                                        referenceName, //Name
                                                        AccessRight.ReadOnly, // access for the target system
                                                        AccessRight.ReadOnly, // access for the editor
                                                        ChannelType.LocalData,   // channel type
                                                        "std:UINT",
                                                        paraSection);          //Section parameter should be placed in
                                                }
                                            }

                                            if (paramSyncUnit != null)
                                            {
                                                // Example: with 2 names in the list, the slave gets
                                                // "3" and "Syncunit_3" is appended. The count is
                                                // then 3, so a later slave in the same call would
                                                // get 4.
                                                paramSyncUnit.Value = (syncUnitList.Count + 1).ToString();
                                                string strSyncUnit = string.Format("Syncunit_{0}", syncUnitList.Count + 1);
                                                syncUnitList.Add(strSyncUnit);
                                                bChanged = true;
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                }
                                finally
                                {
                                    // slaveMeta points to a modifiable object only if the try
                                    // reached GetObjectToModify. The IsToModify test keeps the
                                    // read copy from being committed. bChanged decides whether the
                                    // edit is kept.
                                    if (slaveMeta != null && slaveMeta.IsToModify)
                                        APEnvironment.ObjectMgr.SetObject(slaveMeta, bChanged);
                                }
                            }
                        }
                    }
                }
                // The master is rewritten only if at least one slave received a new index in this
                // call.
                if (bChanged)
                {
                    bool bMasterChanged = false;
                    try
                    {
                        masterMeta = APEnvironment.ObjectMgr.GetObjectToModify(nProjecHandle, masterGuid);
                        masterDevice = masterMeta?.Object as IDeviceObject;

                        if (masterDevice != null)
                        {
                            foreach (IConnector connector in masterDevice.Connectors)
                            {
                                if (connector.ModuleType == ETCBusType.Master)
                                {
                                    IParameter10 param = null;
                                    // The array bound follows the list size. Three names give
                                    // "std:ARRAY[0..2] OF STRING".
                                    string strDataType = string.Format("std:ARRAY[0..{0}] OF STRING", syncUnitList.Count - 1);

                                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SYNCUNITLIST))
                                    {
                                        param = connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SYNCUNITLIST) as IParameter10;
                                        // An existing parameter whose type does not match the new
                                        // size is removed and recreated, because its array type is
                                        // fixed.
                                        if (param.ParamType != strDataType)
                                        {
                                            connector.HostParameterSet.RemoveParameter(ETCConstants.ETC_MASTER_SYNCUNITLIST);
                                            param = null;
                                        }
                                    }

                                    if (param == null)
                                    {
                                        param = connector.HostParameterSet.AddParameter(ETCConstants.ETC_MASTER_SYNCUNITLIST, "SyncUnitList", AccessRight.None, AccessRight.None, ChannelType.LocalData, strDataType) as IParameter10;
                                        // The recreated list parameter is marked as not
                                        // downloaded.
                                        param.SetDownload(false);
                                    }

                                    if (param != null)
                                    {
                                        // Writes the same format that is parsed above. The names
                                        // Syncunit_1 and Syncunit_2 become
                                        // "['Syncunit_1','Syncunit_2']", so a later call reads
                                        // them back as two entries.
                                        string strValue = string.Empty;
                                        for (int i = 0; i < syncUnitList.Count; i++)
                                        {
                                            if (strValue.Length > 0)
                                                strValue += ",";

                                            strValue += "'" + syncUnitList[i] + "'";
                                        }
                                        strValue = "[" + strValue + "]";
                                        param.Value = strValue;
                                        bMasterChanged = true;
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {

                    }
                    finally
                    {
                        // Commits only an object opened for modification, keeping the changes only
                        // if a list value was written.
                        if (masterMeta != null && masterMeta.IsToModify)
                            APEnvironment.ObjectMgr.SetObject(masterMeta, bMasterChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Ignores loads of any project other than the primary one, including the case where no
        /// primary project is set.
        /// </summary>
        private void ETCNotification_ProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
        {
            if ((APEnvironment.Engine.Projects.PrimaryProject == null) ||
                (e.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle))
                return;

            CheckData();
        }

        #endregion

        #region Undo

        /// <summary>
        /// The end of a compound action drains the pending work with bRequest false.
        /// </summary>
        void _undoMgr_AfterEndCompoundAction(object sender, EventArgs e)
        {
            EndActions(false);
        }

        void _undoMgr_ActionUndone(object sender, UndoEventArgs e)
        {
            // Clearing _undoMgr first turns the conditional _undoMgr calls in EndActions and
            // CalcModuleParams into no-ops, so no new compound action is opened while an undo is
            // handled.
            _undoMgr = null;
            EndActions(false);
        }

        void _undoMgr_ActionRedone(object sender, UndoEventArgs e)
        {
            _undoMgr = null;
            EndActions(false);
        }

        /// <summary>
        /// Processes the pending entries in _dictObjects, keyed by object guid and then by
        /// EndCompoundType. The outer loop repeats because handling one entry can queue others. Any
        /// exception stops the draining silently. Afterwards the project handle is reset if
        /// _bUndoActive is set, and the undo handlers are detached.
        /// </summary>
        private void EndActions(bool bRequest)
        {
            try
            {
                while (_iProjectHandle != -1 && _dictObjects.Count > 0)
                {
                    Dictionary<Guid, Dictionary<EndCompoundType, Object>> updateOrder = new Dictionary<Guid, Dictionary<EndCompoundType, Object>>();

                    // Entries without a MasterChange are placed first and entries with one last,
                    // so the master recalculation sees the other updates already applied.
                    updateOrder.AddRange(_dictObjects.Where(item => { return !item.Value.ContainsKey(EndCompoundType.MasterChange); }));

                    updateOrder.AddRange(_dictObjects.Where(item => { return item.Value.ContainsKey(EndCompoundType.MasterChange); }));

                    foreach (KeyValuePair<Guid, Dictionary<EndCompoundType, Object>> mainKeyPair in updateOrder)
                    {
                        Guid ObjectGuid = (Guid)mainKeyPair.Key;
                        // An object deleted in the meantime is dropped without being handled.
                        if (!APEnvironment.ObjectMgr.ExistsObject(_iProjectHandle, ObjectGuid))
                        {
                            _dictObjects.Remove(mainKeyPair.Key);
                            continue;
                        }

                        // Only do anything if object still exists
                        IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_iProjectHandle, ObjectGuid);
                        // Objects that are neither devices nor task configurations are not
                        // handled, but they are still removed from _dictObjects at the end of the
                        // loop.
                        if ((metaObject != null)
                            && (typeof(IDeviceObject).IsAssignableFrom(metaObject.Object.GetType())
                            || typeof(ITaskConfigObject).IsAssignableFrom(metaObject.Object.GetType())
                            ))
                        {
                            foreach (KeyValuePair<EndCompoundType, Object> keyPair in mainKeyPair.Value.ToArray())
                            {
                                // ToArray needed as _dictObjects could be changed 
                                // if new operation was added during an already running
                                EndCompoundType type = (EndCompoundType)keyPair.Key;
                                switch (type)
                                {
                                    case EndCompoundType.MasterChange:
                                        IDeviceObject device = (IDeviceObject)metaObject.Object;
                                        // Skips this entry for devices whose identification type
                                        // is not Master and moves to the next queued type.
                                        if (device.DeviceIdentification.Type != ETCBusType.Master)
                                            continue;

                                        ETCGlobalVariable GB = new ETCGlobalVariable();
                                        GB.CheckTaskconfig(true, metaObject.ObjectGuid);

                                        foreach (IConnector connector in device.Connectors)
                                        {
                                            IParameter waitMode = connector.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOCONFIG);

                                            if (waitMode != null)
                                            {
                                                int nWaitMode;
                                                bool success = int.TryParse(waitMode.Value, out nWaitMode);
                                                // Tests bit 0 of the auto-config value. "1" skips
                                                // the manual calculation, while "2" or an unparsable
                                                // value (read as 0) runs it. The calculation runs
                                                // once per connector that has the parameter.
                                                if ((nWaitMode & 1) == 0) // don't calc automatic Maxin pdo Size on Automatic configuration
                                                    ETCHelper.CalcManualConfig(device.MetaObject, true);
                                            }
                                        }
                                        break;

                                    case EndCompoundType.LogicalDeviceChange:
                                        CalcSafetyNode(_iProjectHandle, ObjectGuid);
                                        break;

                                    case EndCompoundType.ModuleChange:
                                        CalcModuleParams(_iProjectHandle, ObjectGuid, bRequest);
                                        break;

                                    case EndCompoundType.ModularChange:
                                        {
                                            IMetaObject metaObj = null;
                                            bool success = true;
                                            // With bRequest set and the undo manager outside a
                                            // compound action, this entry is skipped, yet it is
                                            // still removed after the loop.
                                            if (bRequest && _undoMgr != null && !_undoMgr.InCompoundAction)
                                                continue;
                                            try
                                            {                                                
                                                // Opens a compound action named
                                                // "UpdateModularDeviceData" when an undo manager is
                                                // present and closes it in the finally block.
                                                _undoMgr?.BeginCompoundAction("UpdateModularDeviceData");

                                                metaObj = APEnvironment.ObjectMgr.GetObjectToModify(_iProjectHandle, ObjectGuid);
                                                if(metaObj != null)
                                                    UpdateModularDeviceData(metaObj.Object as IDeviceObject, bRequest, true);
                                            }
                                            catch
                                            {
                                                success = false;
                                            }
                                            finally
                                            {                                                
                                                // An exception makes success false, so the modified
                                                // object is committed without keeping its changes.
                                                if (metaObj != null && metaObj.IsToModify)
                                                    APEnvironment.ObjectMgr.SetObject(metaObj, success);
                                                _undoMgr?.EndCompoundAction();
                                            }
                                        }
                                        break;

                                    case EndCompoundType.RemoveTaskCall:
                                        ETCGlobalVariable Task = new ETCGlobalVariable();
                                        // For this type, the value stored with the entry is the
                                        // stub of the affected object, passed on as an
                                        // IMetaObjectStub.
                                        Task.RemoveTaskCalls(_iProjectHandle, ObjectGuid, keyPair.Value as IMetaObjectStub);
                                        break;
                                }
                            }
                        }

                        _dictObjects.Remove(mainKeyPair.Key);
                    }
                }
            }
            catch
            {
            }

            // Setting the handle to -1 makes the while condition above false on later calls until
            // a new handle is assigned.
            if (_bUndoActive)
            {
                this._iProjectHandle = -1;
                _bUndoActive = false;
            }
            // unregister events
            if (_undoMgr != null)
            {
                // Detaches all three undo handlers. After an undo or redo _undoMgr is already
                // null, so this block is skipped then.
                _undoMgr.AfterEndCompoundAction -= _undoMgr_AfterEndCompoundAction;
                _undoMgr.ActionUndone -= _undoMgr_ActionUndone;
                _undoMgr.ActionRedone -= _undoMgr_ActionRedone;
            }
        }

        #endregion

        private void ObjectMgr_ObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            // Passes the renamed object's project handle and guid, with false, to the
            // three-argument CheckModuleChange.
            CheckModuleChange(e.ProjectHandle, e.ObjectGuid, false);
        }

        /// <summary>
        /// Updates the module data of a device whose module connector defines SDO addresses
        /// </summary>
        /// <param name="nProjectHandle">project handle of device in device repository</param>
        /// <param name="ObjectGuid">id of device in device repository</param>
        private void CalcModuleParams(int nProjectHandle, Guid ObjectGuid, bool bRequest)
        {
            // The device is first read and tested with CheckModuleChange, and only opened for
            // modification if the test passes. The lookups use _iProjectHandle.
            IMetaObject metaObject = null;
            bool success = true;
            //undomgr in compoundAction ?
            if (bRequest && _undoMgr != null && !_undoMgr.InCompoundAction)
                return;

            metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_iProjectHandle, ObjectGuid);

            if (!CheckModuleChange(metaObject?.Object as IDeviceObject)) return;

            // The previous _bSkipModifiedEvent value is saved and restored in finally, so
            // structure events raised by UpdateModuleData are ignored without losing a setting
            // made by a caller.
            bool bSkipModifiedEvent = _bSkipModifiedEvent;

            try
            {
                _bSkipModifiedEvent = true;
                _undoMgr?.BeginCompoundAction("UpdateModuleData");

                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_iProjectHandle, ObjectGuid);

                if (metaObject != null)
                    success = UpdateModuleData(metaObject.Object as IDeviceObject);
            }
            catch
            {
                success = false;
            }
            finally
            {
                if (metaObject != null && metaObject.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(metaObject, success);
                _undoMgr?.EndCompoundAction();
                _bSkipModifiedEvent = bSkipModifiedEvent;
            }
        }
        /// <summary>
        /// Returns true when the first module connector with a non-empty default for the SDO
        /// address count parses to a value above 0. "4" gives true, while "0" or unparsable text
        /// gives false. Later connectors are not checked once such a connector is found.
        /// </summary>
        private bool CheckModuleChange(IDeviceObject device)
        {
            if (device == null) return false;

            foreach (IConnector connector in device.Connectors)
            {
                if (connector.ModuleType == ETCBusType.Module)
                {
                    //Get EtherCAT GatewayModule Identifier
                    var nosdo = (connector.HostParameterSet.GetParameter(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS) as IDataElement)?.DefaultValue;

                    if (!string.IsNullOrEmpty(nosdo))
                    {
                        int nNoSdo;
                        int.TryParse(nosdo, out nNoSdo);
                        return (nNoSdo > 0);
                    }
                }
            }


            return false;
        }
        /// <summary>
        /// Repeats the module check on the modifiable object. The object directory is built from
        /// XML before the SDOs are loaded from the configuration and saved back. Returns false,
        /// changing nothing, when the check fails.
        /// </summary>
        private bool UpdateModuleData(IDeviceObject device)
        {
            if (CheckModuleChange(device))
            {
                XMLFileHelper helper = new XMLFileHelper(device);

                helper.CreateObjectDirectoryFromXML();
                helper.LoadSDOFromConfig();
                helper.SaveSDOToConfig();
                return true;
            }
            return false;
        }
    };
}
