/*
 * When a PLC device logs in, this code finds the EtherCAT slaves below the PLC's first EtherCAT
 * master that have selectable parameter sets configured. For each such slave it creates a watch on
 * the parameter that holds the current parameter set, and stores the watch by PLC guid and slave
 * guid. When a watched value changes, the set number reported by the PLC is matched against the
 * configured sets, and the position of the match is pushed to the LES device as its online active
 * set. On logout, the watches for that PLC are detached and released, and each LES device's active
 * set is set back to its configured one. The nested dictionary is the state shared by login,
 * change handling and logout, and the Tag on each watch carries the slave guid from one step to
 * the next.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.Parameter.Contracts;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SelectedParameterSets
{
    /// <summary>
    /// Handles events for receiving the parameter data of the selectable parameter sets,
    /// to determine which parameter set is currently active in the device.
    /// </summary>
    internal class SelectableParSetOnline
    {
        /// <summary>
        /// The outer key is the PLC device guid taken from the login and logout events, and the
        /// inner key is the slave's object guid. An outer entry is created only once a watch for
        /// that PLC has actually been created.
        /// </summary>
        private readonly Dictionary<Guid, Dictionary<Guid, IOnlineVarRef>> onlineVarRefs =
            new Dictionary<Guid, Dictionary<Guid, IOnlineVarRef>>();

        public SelectableParSetOnline()
        {
            // These handlers tie every device login and logout to connecting and disconnecting the
            // watches for that PLC.
            APEnvironment.OnlineMgr.AfterDeviceLogin += OnlineMgr_AfterDeviceLogin;
            APEnvironment.OnlineMgr.AfterDeviceLogout += OnlineMgr_AfterDeviceLogout;
        }

        private void OnlineMgr_AfterDeviceLogin(object sender, OnlineEventArgs e)
        {
            LoggedIn(e.GuidObject);
        }

        private void OnlineMgr_AfterDeviceLogout(object sender, OnlineEventArgs e)
        {
            DisconnectFromOnlineParameters(e.GuidObject);
        }

        public void LoggedIn(Guid guidPlcDeviceObject)
        {
            // An empty list comes back when the PLC object, its EtherCAT master or any slave with
            // configured sets is missing, so nothing is connected.
            List<IDeviceObject> devicesWithSelParSets = FindAllDevicesWithSelParSets(guidPlcDeviceObject);
            if (devicesWithSelParSets.Count == 0)
            {
                return;
            }

            foreach (IDeviceObject deviceWithSelParSets in devicesWithSelParSets)
            {
                LoggedIn(guidPlcDeviceObject, deviceWithSelParSets);
            }
        }

        public void LoggedIn(Guid guidPlcDeviceObject, IDeviceObject deviceWithSelParSets)
        {
            IParameter currentSelParPsParameter;
            // A null out value means this slave has no current-parameter-set parameter, so there
            // is nothing to watch.
            SelectedParSetsHelper.GetConnectorAndParameterCurrentOnlinePs(deviceWithSelParSets, out currentSelParPsParameter);
            if (currentSelParPsParameter == null)
            {
                return;
            }

            // Only an empty list stops the method here; a null result from the loader passes this
            // check.
            List<SelectableParSetData> selectableParSets =
                SelectedParSetsHelper.LoadSelParSetData(
                    SelectedParSetsHelper.GetSelParSetConfigurationParameterValue(deviceWithSelParSets));

            // Are there any selectable parameter sets?
            if (selectableParSets != null && selectableParSets.Count < 1)
            {
                return;
            }

            // The result is null when the parameter cannot be watched or creating the watch
            // throws, and in that case nothing is registered.
            IOnlineVarRef onlineRef = CreateOnlineRef(currentSelParPsParameter);
            if (onlineRef != null)
            {
                ((IOnlineVarRef2)onlineRef).Tag = deviceWithSelParSets.MetaObject.ObjectGuid;
                // The Tag set just above holds the slave guid, which OnlineRef_Changed and
                // DisconnectFromOnlineParameters read back to find the LES device.
                onlineRef.Changed += OnlineRef_Changed;

                Dictionary<Guid, IOnlineVarRef> onlineVarRefList;
                if (!this.onlineVarRefs.TryGetValue(guidPlcDeviceObject, out onlineVarRefList))
                {
                    onlineVarRefList = new Dictionary<Guid, IOnlineVarRef>();
                    this.onlineVarRefs.Add(guidPlcDeviceObject, onlineVarRefList);
                }

                // A repeated login for the same slave overwrites the stored watch with the new
                // one.
                if (!onlineVarRefList.ContainsKey(deviceWithSelParSets.MetaObject.ObjectGuid))
                {
                    onlineVarRefList.Add(deviceWithSelParSets.MetaObject.ObjectGuid, onlineRef);
                }
                else
                {
                    onlineVarRefList[deviceWithSelParSets.MetaObject.ObjectGuid] = onlineRef;
                }

                // Monitoring starts only after the handler is attached and the watch is stored, so
                // the first value already has a registered watch.
                onlineRef.ResumeMonitoring();
            }
        }

        public bool AreOnlineParameterConnected()
        {
            // This is true as soon as any PLC has a registered watch, and is not checked per PLC.
            return onlineVarRefs.Count > 0;
        }

        public void DisconnectFromOnlineParameters(Guid guidPlcDeviceObject)
        {
            // A PLC for which no watch was ever created returns here without touching any LES
            // device.
            if (!this.onlineVarRefs.TryGetValue(guidPlcDeviceObject, out Dictionary<Guid, IOnlineVarRef> onlineVarRefList))
            {
                return;
            }

            foreach (IOnlineVarRef onlineRef in onlineVarRefList.Values)
            {
                // The handler is detached before the release, so no change event reaches
                // OnlineRef_Changed for a released watch.
                onlineRef.Changed -= OnlineRef_Changed;
                onlineRef.Release();

                Lanrovel.PlcDesigner.LESAdapter.Contracts.ILesDevice lesDevice =
                    APEnvironment.LanrovelLesAdapter.GetLesDevice((Guid)((IOnlineVarRef2)onlineRef).Tag);

                // Set the active parameter set back to the configured one
                if (lesDevice != null)
                {
                    // When no online set is known (-1) or it already equals the configured set,
                    // the configured value is passed to Modify; otherwise it is passed to Change.
                    // Example: configured 0 and online 2 take the Change branch with 0.
                    if (lesDevice.ActiveSelectableParameterSetOnline == -1 ||
                        lesDevice.ActiveSelectableParameterSetOnline == lesDevice.ActiveSelectableParameterSet) 
                    {
                        APEnvironment.LanrovelLesAdapter.ModifyActiveSelectableParameterSet(lesDevice, lesDevice.ActiveSelectableParameterSet, null);
                    }
                    else 
                    {
                        APEnvironment.LanrovelLesAdapter.ChangeActiveSelectableParameterSet(lesDevice, lesDevice.ActiveSelectableParameterSet, null);
                    }
                }
            }

            // Removing the entry afterwards lets a later login build the watches from scratch.
            onlineVarRefs.Remove(guidPlcDeviceObject);
        }

        private void OnlineRef_Changed(IOnlineVarRef onlineRef)
        {
            // Updates that arrive while the watch is not in the Ok state are ignored, so no
            // unreliable value is converted.
            if (onlineRef.State != VarRefState.Ok)
            {
                return;
            }

            Lanrovel.PlcDesigner.LESAdapter.Contracts.ILesDevice lesDevice =
                APEnvironment.LanrovelLesAdapter.GetLesDevice((Guid)((IOnlineVarRef2)onlineRef).Tag);

            if (lesDevice == null)
            {
                return;
            }

            // Get the active parameter set from the PLC
            int currentParSetNumber = Convert.ToInt32(onlineRef.Value);

            // Get all configured parameter sets
            SelectableParSetData[] selectableParSets = APEnvironment.LanrovelParameter.GetSelectableParameterSets(lesDevice.DeviceObjectGuid);
            if (selectableParSets == null || selectableParSets.Length == 0)
            {
                return;
            }

            // Find the index of the matching parameter set
            for (int i = 0; i < selectableParSets.Length; i++)
            {
                // The match is made on Number, but the list position is what gets sent. Example:
                // sets numbered 0, 5 and 7 with the PLC reporting 5 send index 1. A number with no
                // match changes nothing.
                if (selectableParSets[i].Number == currentParSetNumber)
                {
                    APEnvironment.LanrovelLesAdapter.ChangeActiveSelectableParameterSetOnline(
                        lesDevice, i, null);
                    return;
                }
            }
        }

        private List<IDeviceObject> FindAllDevicesWithSelParSets(Guid guidDeviceObjectPlc)
        {
            List<IDeviceObject> selectableDevices = new List<IDeviceObject>();

            // The PLC object is read from the primary project, and a missing object gives an empty
            // list.
            IDeviceObject plcDeviceObject = APEnvironment.ObjectMgr.GetObjectToRead(
                APEnvironment.Engine.Projects.PrimaryProject.Handle, guidDeviceObjectPlc)?.Object as IDeviceObject;

            if (plcDeviceObject == null)
            {
                return selectableDevices;
            }

            // Only the first EtherCAT master that is found is searched for slaves.
            List<IConnector5> etherCatMasters =
                APEnvironment.LanrovelUtilities.DeviceObjects.FindConnector(plcDeviceObject,
                    APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatMaster);
            if (etherCatMasters == null || etherCatMasters.Count == 0)
            {
                return selectableDevices;
            }

            // Find all EtherCAT-Slaves
            IList<PlcDesigner.Utilities.Contracts.IDeviceListEntry> etherCatSlavesDeviceList =
                APEnvironment.LanrovelUtilities.DeviceObjects.GetDevicesAsFlatList(
                    etherCatMasters[0].GetDeviceObject(),
                    APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave);

            // A slave is kept only if its stored configuration parses to at least one parameter
            // set.
            foreach (PlcDesigner.Utilities.Contracts.IDeviceListEntry etherCatSlave in etherCatSlavesDeviceList)
            {
                List<SelectableParSetData> selectableParSets = SelectedParSetsHelper.LoadSelParSetData(
                    SelectedParSetsHelper.GetSelParSetConfigurationParameterValue(etherCatSlave.DeviceObject));
                if (selectableParSets != null && selectableParSets.Count > 0)
                {
                    selectableDevices.Add(etherCatSlave.DeviceObject);
                }
            }

            return selectableDevices;
        }

        private IOnlineVarRef CreateOnlineRef(IParameter param)
        {
            // The parameter must be an IDataElement2 that reports CanWatch; otherwise there is no
            // watch.
            if (!(param is IDataElement2 dataElem) || !dataElem.CanWatch)
            {
                return null;
            }

            try
            {
                return dataElem.CreateWatch();
            }
            catch
            {
                // Any exception while creating the watch is turned into null, so LoggedIn skips
                // that slave.
                return null;
            }
        }
    }
}
