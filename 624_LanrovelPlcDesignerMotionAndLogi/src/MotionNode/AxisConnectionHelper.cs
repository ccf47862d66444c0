/*
 * Keeps a per-controller cache of motion drive axes, encoder axes and the slave sub-devices they
 * can be wired to, and edits the drive parameters that record those wirings. A single lazily
 * created instance holds the cache in a hashtable keyed by controller object guid. Refresh,
 * ProjectLoaded and ValidateMotionAxisSelection rebuild it by scanning every matching controller
 * in the primary project. Slaves are collected before drives, because drive collection can check
 * each drive's stored slave against those lists and clear entries that no longer exist.
 * ChangeSlaveConnection rewrites a drive's connector parameters, updates the cache through
 * ChangeConnection and fires the connection-changed event, while the query methods compare slaves
 * only by their display strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Core.MessageService;
using PELTELOR.ElreVia.UndoManager;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PELTELOR.ElreVia.DeviceEditor;
using System.IO;
using Microsoft.CSharp;
using System.CodeDom.Compiler;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.MotionNode
{
    class AxisConnectionHelper
    {

        /// <summary>
        /// One drive axis as read from the project: its object name and guid, plus the slave it is
        /// currently wired to, decoded from its connector parameters.
        /// </summary>
        public class MotionEntry
        {
            public System.Guid AxisObjectGuid { get; private set; }
            
            /// <summary>
            /// Stays empty unless the device has a child connector on the motion interface.
            /// ToString returns it, so it is the text shown for the axis and the name
            /// ChangeConnection matches on.
            /// </summary>
            public String DevBaseName;
            /// <summary>
            /// Stays null when no matching connector with a connected-slave parameter is found.
            /// Otherwise it is built from the stored name and slot, and ChangeConnection replaces
            /// it in place.
            /// </summary>
            public AxisConnectionHelper.SlaveEntry Connection;

            public MotionEntry(IDeviceObject devObj)
            {
                DevBaseName = "";
                if (devObj != null)
	            {
                    foreach (IConnector con in devObj.Connectors) 
                    {
                        // The interface is compared case-insensitively. A matching child connector
                        // sets the name and guid, but the scan only stops at the first such
                        // connector that also has the connected-slave parameter.
                        if (   con.Interface.ToLower() == "Lanrovel.LanrovelMotion.General".ToLower()
                            && con.ConnectorRole == ConnectorRole.Child)
                        {
                            DevBaseName = devObj.MetaObject.Name;
                            AxisObjectGuid = devObj.MetaObject.ObjectGuid;

                            IParameter param = con.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE);
                            if (param != null)
                            {
                                // The parameter holds the name as a quoted literal, so the quotes
                                // are stripped: a stored 'Slave1' becomes Slave1, and the
                                // placeholder --- is treated as no connection.
                                String ConnectedDevName = param.Value.Replace("'", "");
                                if (ConnectedDevName == "---")
                                {
                                    ConnectedDevName = "";
                                }
                                int Nbr = 0;
                                param = con.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_SLOT);
                                if (param != null)
                                {
                                    // Convert.ToInt16 throws on a non-numeric value. A missing
                                    // slot parameter leaves the slot at 0, which ToString shows as
                                    // the bare slave name.
                                    Nbr = Convert.ToInt16(param.Value);
                                }
                                Connection = new SlaveEntry(ConnectedDevName, Nbr);
                                break;
                            }
                        }
                    }
	            }
            }
            public override String ToString()
            {
                return DevBaseName;
            }
        }

        /// <summary>
        /// A selectable slave target: the slave device name, a sub-device number, and the guids of
        /// the slave and of the connection sub-device when the entry was built from project
        /// objects.
        /// </summary>
        public class SlaveEntry
        {
            public System.Guid EtcSlaveObjectGuid { get; private set; }
            public System.Guid ConnectionObjectGuid { get; private set; }

            /// <summary>
            /// 0 means the slave has a single connection sub-device. Values from 1 up pick one of
            /// several and make ToString append a letter suffix.
            /// </summary>
            public int SubDeviceNbr;
            public String DevBaseName;

            /// <summary>
            /// Used by CollectSlaves. Either device may be null, which leaves the name empty or the
            /// matching guid unset.
            /// </summary>
            public SlaveEntry(IDeviceObject devObjSlave, IDeviceObject devObjConnection, int Nbr)
            {
                SubDeviceNbr = Nbr;
                DevBaseName = "";
                if (devObjSlave != null)
                {
                    DevBaseName = devObjSlave.MetaObject.Name;
                    EtcSlaveObjectGuid = devObjSlave.MetaObject.ObjectGuid;
                }
                if (devObjConnection != null)
                {
                    ConnectionObjectGuid = devObjConnection.MetaObject.ObjectGuid;
                }
            }
            /// <summary>
            /// Used for entries read back from stored parameters and for the empty entry ("", 0)
            /// that stands for no connection; both guids stay unset.
            /// </summary>
            public SlaveEntry(String baseName, int Nbr)
            {
                SubDeviceNbr = Nbr;
                DevBaseName = baseName;
            }
            /// <summary>
            /// This string is the identity used when slaves are compared with each other and with
            /// stored connections: ("Slave1", 2) gives "Slave1(B)" and ("Slave1", 0) gives
            /// "Slave1".
            /// </summary>
            public override String ToString()
            {
                if (SubDeviceNbr != 0)
                {
                    return AxisConnectionHelper.GenerateShownDeviceName(DevBaseName, SubDeviceNbr);
                }
                else
                {
                    return DevBaseName;
                }
            }
        }

        /// <summary>
        /// Cached lists for one controller: the drive axes of the two universal types, and the
        /// slave entries each kind may connect to.
        /// </summary>
        public class HalDevices
        {
            public List<MotionEntry> MotionAxis = new List<MotionEntry>();
            public List<MotionEntry> EncoderAxis = new List<MotionEntry>();
            public List<SlaveEntry> MotionSlaves = new List<SlaveEntry>();
            public List<SlaveEntry> EncoderSlaves = new List<SlaveEntry>();
        }

        /// <summary>
        /// Shared instance. Instance, Refresh and ValidateMotionAxisSelection each create it on
        /// first use.
        /// </summary>
        private static AxisConnectionHelper instance = null;
        /// <summary>
        /// Only ProjectLoaded sets this flag; nothing in this class clears it.
        /// </summary>
        private static bool xProjectLoaded = false;
        /// <summary>
        /// Marks the project as loaded, then rebuilds the cache and notifies listeners through
        /// Refresh.
        /// </summary>
        public static void ProjectLoaded()
        {
            xProjectLoaded = true;
            Refresh();
        }
        public static bool IsProjectLoaded()
        {
            return xProjectLoaded;
        }

        /// <summary>
        /// Rebuilds the cache in read-only mode, so no stored connection is cleared.
        /// </summary>
        private void Init()
        {
            CollectAvailableMotionAxis(false);
        }
        /// <summary>
        /// Lists the universal drives under a controller's motion-interface connectors whose device
        /// type is in DevType and that carry the universal connection connector. With validate set,
        /// each drive is opened for modification. A stored slave whose display string is not in
        /// availableSlaves has its name, address and interface-name parameters reset, and every
        /// opened drive is handed back through SetObject with the dirty flag. Without validate,
        /// objects are only read and availableSlaves is not consulted.
        /// </summary>
        internal static List<MotionEntry> CollectUniversalDrives(IDeviceObject plc, List<int> DevType, bool validate, List<SlaveEntry> availableSlaves)
        {
            List<MotionEntry> Res = new List<MotionEntry>();
            if (plc != null)
            {
                int nprojHandle = plc.MetaObject.ProjectHandle;
                foreach (Guid obj in plc.MetaObject.SubObjectGuids)
                {
                    IMetaObject sett = SystemInstances.ObjectMgr.GetObjectToRead(nprojHandle, obj);
                    // Only sub-objects that are connectors on the motion interface, compared
                    // case-insensitively, are searched for drives; other sub-objects are skipped.
                    if (   sett.Object is IConnector
                        && (sett.Object as IConnector).Interface.ToLower() == "Lanrovel.LanrovelMotion.General".ToLower())
                    {
                        foreach (Guid dev in sett.SubObjectGuids)
                        {

                            bool dirty = false;
                            IMetaObject mob;
                            // The drive is opened for modification only when parameters may be
                            // rewritten; the read path leaves the project untouched.
                            if (validate)
                            {
                                mob = SystemInstances.ObjectMgr.GetObjectToModify(nprojHandle, dev);
                            }
                            else
                            {
                                mob = SystemInstances.ObjectMgr.GetObjectToRead(nprojHandle, dev);
                            }
                            if (   mob.Object is IDeviceObject
                                && DevType.Contains((mob.Object as IDeviceObject).DeviceIdentification.Type))
                            {
                                foreach (IConnector module in (mob.Object as IDeviceObject).Connectors)
                                {
                                    // A drive adds one MotionEntry for each connector of the
                                    // universal connection type. The entry is built from the whole
                                    // device, not from this connector.
                                    if (module.ModuleType == Common.CONNECTOR_TYPE_LENZEMOTIONDRIVE_UNIVERSAL_CONNECTION)
                                    {
                                        if (validate)
                                        {
                                            String devConnected = "";
                                            int nbrConnected = 0;
                                            IParameter param = module.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE);
                                            if (param != null)
                                            {
                                                devConnected = param.Value.Replace("'", "");
                                            }
                                            // Drives with no stored slave are left as they are and
                                            // do not set the dirty flag.
                                            if (devConnected != "")
                                            {
                                                param = module.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_SLOT);
                                                if (param != null)
                                                {
                                                    nbrConnected = Convert.ToInt16(param.Value);
                                                }
                                                // The stored name and slot are rebuilt into an entry
                                                // so its display string can be compared with the
                                                // available slaves. For example, name Slave1 with
                                                // slot 1 matches an available entry shown as
                                                // "Slave1(A)".
                                                SlaveEntry SeletedSlave = new SlaveEntry(devConnected, nbrConnected);
                                                bool FoundSlave = false;
                                                foreach (SlaveEntry se in availableSlaves)
	                                            {
                                                    if (SeletedSlave.ToString() == se.ToString())
                                                    {
                                                        FoundSlave = true;
                                                        break;
                                                    }
	                                            }
                                                // A slave that is not in the collected list gets its
                                                // name, address and interface-name parameters reset,
                                                // and the drive is marked dirty so that SetObject
                                                // stores the change.
                                                if (!FoundSlave)
                                                {
                                                    param = module.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE);
                                                    param.Value = "''";
                                                    param = module.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_ADRESS);
                                                    if (param != null)
                                                    {
                                                        param.Value = "0";
                                                    }
                                                    param = module.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_NAME);
                                                    if (param != null)
                                                    {
                                                        param.Value = "''";
                                                    }
                                                    dirty = true;
                                                }
                                            }
                                        }
                                        Res.Add(new MotionEntry(mob.Object as IDeviceObject));
                                    }
                                }
                            }

                            // In validate mode, the object obtained for modification is always
                            // returned through SetObject, with dirty telling whether anything
                            // changed.
                            if (validate)
                            {
                                SystemInstances.ObjectMgr.SetObject(mob, dirty, null);
                            }
                        }
                    }
                }
            }
            return Res;
        }
        /// <summary>
        /// Returns the guids of all device objects in the project whose device identification has
        /// the type and id prefix tested below. If a stub has several device properties, the last
        /// one supplies the identification. A handle of -1 or an empty object list yields an empty
        /// list.
        /// </summary>
        private List<Guid> CollectAllPlcs(int nProjectHandle)
        {
            List<Guid> PlcDevs = new List<Guid>();
            if (nProjectHandle != -1)
            {
                Guid[] objGuids = SystemInstances.ObjectMgr.GetAllObjects(nProjectHandle);
                if (objGuids != null)
                {
                    if (objGuids.Length > 0)
                    {
                        foreach (Guid id in objGuids)
                        {
                            IMetaObjectStub sett = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, id);
                            if (sett != null && typeof(IDeviceObject).IsAssignableFrom(sett.ObjectType))
                            {
                                IDeviceIdentification ident = null;
                                foreach (IObjectProperty pr in sett.Properties)
                                {
                                    if (pr is IDeviceProperty)
                                    {
                                        ident = (pr as IDeviceProperty).DeviceIdentification;
                                    }
                                }
                                if (   ident != null
                                    && ident.Type == 4096
                                    && ident.Id.StartsWith("1028 "))
                                {
                                    PlcDevs.Add(id);
                                }
                            }
                        }
                    }
                }
            }
            return PlcDevs;
        }
        /// <summary>
        /// Rebuilds the cache for every matching controller in the primary project. Keys already in
        /// the cache are copied first and struck off as their controllers are found again, so the
        /// leftovers, controllers no longer present, are removed at the end.
        /// </summary>
        private void CollectAvailableMotionAxis(bool validate)
        {
            int nprojHandle = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;
            List<Guid> AllPLCs = new List<Guid>();
            foreach (Guid PlcGuid in AllHalDevices.Keys)
            {
                AllPLCs.Add(PlcGuid);
            }
            if (nprojHandle != -1)
            {
                List<Guid> PlcDevs = CollectAllPlcs(nprojHandle);
                foreach (Guid plcGuid in PlcDevs)
                {
                    IMetaObject sett = SystemInstances.ObjectMgr.GetObjectToRead(nprojHandle, plcGuid);
                    IDeviceObject plc = sett.Object as IDeviceObject;
                    if (plc != null)
                    {
                        if (AllPLCs.Contains(plcGuid))
                        {
                            AllPLCs.Remove(plcGuid);
                        }
                        // A newly seen controller gets an empty HalDevices before its lists are
                        // filled.
                        if (!AllHalDevices.ContainsKey(plcGuid))
                        {
                            AllHalDevices.Add(plcGuid, new HalDevices());
                        }
                        HalDevices hd = (AxisConnectionHelper.HalDevices)AllHalDevices[plcGuid];
                        // Slave lists are filled before drive lists because CollectUniversalDrives
                        // checks drives against them. Encoder slaves also include the gateway pass
                        // inside CollectSlaves (IsEncoder true); motion slaves come only from
                        // slave connectors.
                        hd.EncoderSlaves = CollectSlaves(plc, Common.DEVICE_TYPE_AXISENC_CONN, new List<int>(new int[] {Common.CONNECTOR_ID_MOTION_ETC_ENC_NEW,Common.CONNECTOR_ID_MOTION_ETC_ENC_OLD}), true);
                        hd.MotionSlaves = CollectSlaves(plc, Common.DEVICE_TYPE_AXIS_CONN, new List<int>(new int[] { Common.CONNECTOR_ID_MOTION_ETC_SLAVE_NEW, Common.CONNECTOR_ID_MOTION_ETC_SLAVE_OLD }), false);

                        // The fresh slave lists are passed in, so validation compares stored
                        // connections with the current project rather than an older cache.
                        hd.MotionAxis = CollectUniversalDrives(plc, new List<int>(new int[] { Common.DEVICE_TYPE_AXIS_UNI }), validate, hd.MotionSlaves);
                        hd.EncoderAxis = CollectUniversalDrives(plc, new List<int>(new int[] { Common.DEVICE_TYPE_AXISENC_UNI }), validate, hd.EncoderSlaves);
                    }
                }
            }
            // Any key left here belongs to a controller not found in this pass. When the handle is
            // -1, nothing is struck off and the whole cache is emptied.
            foreach (Guid key in AllPLCs)
            {
                if (AllHalDevices.ContainsKey(key))
                {
                    AllHalDevices.Remove(key);
                }
            }
        }

        /// <summary>
        /// Collects the connection sub-devices reachable under the controller's master connector.
        /// For each slave of the given kind, the first parent connector whose module type is in
        /// ModuleType is examined, and each sub-device of DevType that carries the drive connection
        /// connector becomes one entry. With IsEncoder, a second pass does the same for gateway
        /// devices using the encoder slice connector.
        /// </summary>
        private static List<SlaveEntry> CollectSlaves(IDeviceObject plc, int DevType, List<int> ModuleType, bool IsEncoder)
        {
            List<SlaveEntry> Res = new List<SlaveEntry>();
            int nProjectHandle = plc.MetaObject.ProjectHandle;
            List<IConnector5> ett = APEnvironment.LanrovelUtilities.DeviceObjects.FindConnector(plc, Common.CONNECTOR_ID_ETC_MASTER);
            if (ett != null)
            {
                // No master connector, or more than one, gives an empty result.
                if (ett.Count == 1)
                {
                    foreach (IDeviceListEntry slave in APEnvironment.LanrovelUtilities.DeviceObjects.GetDevicesAsFlatList(ett[0].GetDeviceObject(), Common.DEVICE_TYPE_ETHERCATSLAVE))
                    {
                        if (slave.DeviceObject != null)
                        {
                            ArrayList TmpRes = new ArrayList();
                            // Counts the qualifying sub-devices of this slave; the count decides
                            // whether the entries are numbered.
                            int SubDevNbr = 0;
                            foreach (IConnector13 con in slave.DeviceObject.Connectors)
                            {
                                if (   con.ConnectorRole == ConnectorRole.Parent
                                    && ModuleType.Contains(con.ModuleType))
                                {
                                    foreach (Guid obj in slave.DeviceObject.MetaObject.SubObjectGuids)
                                    {
                                        IMetaObject sett = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, obj);
                                        if (   sett.Object is IDeviceObject
                                            && (sett.Object as IDeviceObject).DeviceIdentification.Type == DevType)
                                        {
                                            IDeviceObject conSlave = sett.Object as IDeviceObject;
                                            if (conSlave.Connectors.Count >= 1)
                                            {
                                                foreach(IConnector13 con2 in conSlave.Connectors)
                                                {
                                                    if (   con2.ModuleType == Common.CONNECTOR_TYPE_LENZEMOTIONDRIVE_CONNECTION )
                                                    {
                                                        TmpRes.Add(new SlaveEntry(slave.DeviceObject, sett.Object as IDeviceObject, SubDevNbr));
                                                        SubDevNbr++;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // One sub-device keeps number 0 and is shown by the bare slave
                                    // name. Two or more are shifted up by one so they show with
                                    // letters: numbers 0, 1, 2 become 1, 2, 3 and display as
                                    // Slave(A), Slave(B), Slave(C). With none, nothing is added.
                                    if (SubDevNbr == 1)
                                    {
                                        if (TmpRes.Count != 1) break;
                                        Res.Add(TmpRes[0] as SlaveEntry);
                                        break;
                                    }
                                    if (SubDevNbr <= 1) break;
                                    foreach (SlaveEntry slEntry in TmpRes)
                                    {
                                        slEntry.SubDeviceNbr = slEntry.SubDeviceNbr + 1;
                                        Res.Add(slEntry);
                                    }
                                    // Only the first qualifying parent connector of a slave is
                                    // examined; the break leaves the connector loop in every case.
                                    break;
                                }
                            }
                        }
                    }
	                // Encoder connections can also sit below gateway devices. This pass overwrites
	                // the ModuleType and DevType parameters and follows the same numbering rules
	                // as the slave pass above.
	                if (IsEncoder)
	                {
                        ModuleType = new List<int>(new int[] { Common.CONNECTOR_ID_MOTION_SLICE_ENC });
                        DevType = Common.DEVICE_TYPE_AXISENC_CONN;
                        foreach (IDeviceListEntry encGate in APEnvironment.LanrovelUtilities.DeviceObjects.GetDevicesAsFlatList(ett[0].GetDeviceObject(), 68))
                        {
                            if (encGate.DeviceObject != null)
                            {
                                ArrayList TmpRes = new ArrayList();
                                int SubDevNbr = 0;
                                foreach (IConnector13 con in encGate.DeviceObject.Connectors)
                                {
                                    if (   con.ConnectorRole == ConnectorRole.Parent
                                        && ModuleType.Contains(con.ModuleType))
                                    {
                                        foreach (Guid obj in encGate.DeviceObject.MetaObject.SubObjectGuids)
                                        {
                                            IMetaObject sett = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, obj);
                                            if (   sett.Object is IDeviceObject
                                                && (sett.Object as IDeviceObject).DeviceIdentification.Type == DevType)
                                            {
                                                IDeviceObject conSlave = sett.Object as IDeviceObject;
                                                if (conSlave.Connectors.Count >= 1)
                                                {
                                                    foreach(IConnector13 con2 in conSlave.Connectors)
                                                    {
                                                        if (   con2.ModuleType == Common.CONNECTOR_TYPE_LENZEMOTIONDRIVE_CONNECTION)
                                                        {
                                                            TmpRes.Add(new SlaveEntry(encGate.DeviceObject ,sett.Object as IDeviceObject, SubDevNbr));
                                                            SubDevNbr++;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        if (SubDevNbr == 1)
                                        {
                                            if (TmpRes.Count != 1) break;
                                            Res.Add(TmpRes[0] as SlaveEntry);
                                            break;
                                        }
                                        if (SubDevNbr <= 1) break;
                                        foreach (SlaveEntry slEntry in TmpRes)
                                        {
                                            slEntry.SubDeviceNbr = slEntry.SubDeviceNbr + 1;
                                            Res.Add(slEntry);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
		            }
                }
            }
            return Res;
        }


        /// <summary>
        /// Makes sure the instance exists and rebuilds its cache read-only. It then fires the
        /// connection-changed event with no sender, an empty guid, an empty name and an empty slave
        /// entry.
        /// </summary>
        public static void Refresh()
        {
            if (instance == null)
            {
                instance = new AxisConnectionHelper();
            }
            instance.Init();
            MotionNodeUtilities.FireConnectionChangedEvent(null, System.Guid.Empty, "", new AxisConnectionHelper.SlaveEntry("", 0));
        }
        /// <summary>
        /// Rebuilds the cache with validation on, which may reset and store drive parameters that
        /// point at slaves no longer collected.
        /// </summary>
        public static void ValidateMotionAxisSelection()
        {
            if (instance == null)
            {
                instance = new AxisConnectionHelper();
            }
            instance.CollectAvailableMotionAxis(true);
        }
        /// <summary>
        /// Clears the stored slave connection of each drive whose guid is in AddedDevices. It looks
        /// only under the motion-interface connectors of the device that owns the active
        /// application. It does nothing when there is no active application or when the application
        /// or its device cannot be read.
        /// </summary>
        public static void CleanMotionAxis(List<Guid> AddedDevices)
        {
            System.Guid appGuid = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication;
            if (appGuid != System.Guid.Empty)
            {
                int nProjectHandle = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;
                IMetaObject mob = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, appGuid);
                if (mob == null)
                    return;
                IApplicationObject4 app = mob.Object as IApplicationObject4;
                if (app == null)
                    return;
                IMetaObject mob2 = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, app.DeviceGuid);
                if (mob2 == null)
                    return;
                IDeviceObject plc = mob2.Object as IDeviceObject;

                int nprojHandle = plc.MetaObject.ProjectHandle;
                foreach (Guid obj in plc.MetaObject.SubObjectGuids)
                {
                    IMetaObject sett = SystemInstances.ObjectMgr.GetObjectToRead(nprojHandle, obj);
                    if (   sett.Object is IConnector
                        && (sett.Object as IConnector).Interface.ToLower() == "Lanrovel.LanrovelMotion.General".ToLower())
                    {
                        foreach (Guid dev in sett.SubObjectGuids)
                        {
                            // Only drives listed in AddedDevices are opened for modification. Each
                            // one is stored back through SetObject, marked dirty only if it had a
                            // universal connection connector.
                            if (AddedDevices.Contains(dev))
                            {
                                bool dirty = false;
                                IMetaObject mob3 = SystemInstances.ObjectMgr.GetObjectToModify(nprojHandle, dev);
                                if (mob3.Object is IDeviceObject)
                                {
                                    foreach (IConnector module in (mob3.Object as IDeviceObject).Connectors)
                                    {
                                        if (module.ModuleType == Common.CONNECTOR_TYPE_LENZEMOTIONDRIVE_UNIVERSAL_CONNECTION)
                                        {
                                            IParameter param = module.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE);
                                            if (param != null)
                                            {
                                                param.Value = "''";
                                            }
                                            param = module.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_SLOT);
                                            if (param != null)
                                            {
                                                param.Value = "0";
                                            }
                                            param = module.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_NAME);
                                            if (param != null)
                                            {
                                                param.Value = "''";
                                            }
                                            param = module.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_ADRESS);
                                            if (param != null)
                                            {
                                                param.Value = "0";
                                            }
                                            dirty = true;
                                        }
                                    }
                                }
                                SystemInstances.ObjectMgr.SetObject(mob3, dirty, null);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Rewires the drive named MotionAxis under controller DevPlcObjectGuid to newConnection in
        /// two stored steps. First the old connection parameters are cleared, stored, mirrored into
        /// the cache and announced. Then the target sub-device and its interface name are looked
        /// up, and the new values are written, stored, cached and announced. If the target cannot
        /// be found, the method returns after the first step and the drive stays unconnected.
        /// </summary>
        public void ChangeSlaveConnection(object sender, Guid DevPlcObjectGuid, string MotionAxis, SlaveEntry newConnection)
        {
            bool dirty = false;
            if (DevPlcObjectGuid != System.Guid.Empty)
            {
                int nProjectHandle = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;
                IMetaObject mob = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, DevPlcObjectGuid);
                if (mob == null) return;
                IDeviceObject dev = mob.Object as IDeviceObject;
                int nprojHandle = dev.MetaObject.ProjectHandle;
                // The drive is found by name through the controller's first connector.
                IDeviceObject Driver = MotionNodeUtilities.FindUniversalDriveByName((IConnector3)dev.Connectors[0], MotionAxis, 0);
                if (Driver == null) return;

                bool IsEncoder = false;
                int findCon = Common.DEVICE_TYPE_AXIS_CONN;
                // The drive's own type decides whether the encoder or motion cache lists are
                // updated, and which connection sub-device type is searched for on the target
                // slave.
                if (Driver.DeviceIdentification.Type == Common.DEVICE_TYPE_AXISENC_UNI)
                {
                    IsEncoder = true;
                    findCon = Common.DEVICE_TYPE_AXISENC_CONN;
                }

                // Delete old Connection
                dirty = false;
                IMetaObject mob2 = SystemInstances.ObjectMgr.GetObjectToModify(nprojHandle, Driver.MetaObject.ObjectGuid);
                if (mob2.Object is IDeviceObject)
                {
                    foreach (IConnector module in (mob2.Object as IDeviceObject).Connectors)
                    {
                        if (module.ModuleType == Common.CONNECTOR_TYPE_LENZEMOTIONDRIVE_UNIVERSAL_CONNECTION)
                        {
                            IParameter param = module.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE);
                            if (param != null)
                            {
                                param.Value = "''";
                            }
                            param = module.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_SLOT);
                            if (param != null)
                            {
                                param.Value = "0";
                            }
                            param = module.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_NAME);
                            if (param != null)
                            {
                                param.Value = "''";
                            }
                            param = module.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_ADRESS);
                            if (param != null)
                            {
                                param.Value = "0";
                            }
                            dirty = true;
                            // Keeps the cache in step with the cleared parameters, so later
                            // queries no longer treat the old slave as taken.
                            ChangeConnection(DevPlcObjectGuid, MotionAxis, new AxisConnectionHelper.SlaveEntry("", 0), IsEncoder);
                            MotionNodeUtilities.FireConnectionChangedEvent(sender, Driver.MetaObject.ObjectGuid, Driver.MetaObject.Name, new AxisConnectionHelper.SlaveEntry("", 0));
                        }
                    }
                }
                SystemInstances.ObjectMgr.SetObject(mob2, dirty, null);

                //Add new Connection
                string targIf = "";
                IConnector targetCon = (IConnector)null;
                // The target slave is found by base name. Its sub-devices of the chosen type are
                // searched for one whose slave-slot parameter equals the requested number; for
                // example, entry Slave1(B) carries number 2 and needs a sub-device with slot 2.
                IDeviceObject targetSlave = MotionNodeUtilities.FindECatDeviceByName(dev.Connectors[0], newConnection.DevBaseName);
                if (targetSlave != null)
                {
                    foreach(IDeviceObject subdev in APEnvironment.LanrovelUtilities.DeviceObjects.FindDevices(targetSlave, (int)findCon))
                    {
                        IDeviceObject subdevRead = SystemInstances.ObjectMgr.GetObjectToRead(subdev.MetaObject.ProjectHandle, subdev.MetaObject.ObjectGuid).Object as IDeviceObject;
                        foreach (IConnector con in subdevRead.Connectors)
                        {
		                    if (con.ModuleType == Common.CONNECTOR_TYPE_LENZEMOTIONDRIVE_CONNECTION)
		                    {
			                    IParameter param1 = con.HostParameterSet.GetParameter(Common.PAR_ID_SLAVE_SLOT);
			                    if (param1 != null)
			                    {
                                    if (Convert.ToInt16(param1.Value) == newConnection.SubDeviceNbr)
                                    {
					                    targetCon = con;
					                    break;
                                    }
			                    }
                        	}
                        }
                        // Stops at the first sub-device that has a matching connector.
                        if (targetCon != null) break;
	                }
                }
		        if (targetCon == null)
		        {
			        return;
		        }
		        // The interface name comes from the XML in the MotionAdapter custom item: the name
		        // attribute of ExtModuleConnector elements, lowercased. A later element overwrites
		        // an earlier one, and reading stops at the closing MotionAdapter tag. If none is
		        // found, targIf stays empty.
		        foreach(ICustomItem customItem in ((IConnector13)targetCon).CustomItems)
		        {
			        if (customItem.Name == "MotionAdapter")
			        {
                        System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(new System.IO.StringReader(customItem.Data));
                        // With no resolver, the reader does not fetch external DTDs or entities
                        // referenced in the stored XML.
                        reader.XmlResolver = null;
			            bool bExit = false;
			            while (!bExit && reader.Read())
			            {
				            switch (reader.NodeType)
				            {
					            case System.Xml.XmlNodeType.Element :
						            if (reader.Name == "ExtModuleConnector")
						            {
							            string tmpString = reader.GetAttribute("name");
							            if (tmpString != null)
							            {
								            targIf = tmpString.ToLower();
							            }
						            }
						            break;
					            case System.Xml.XmlNodeType.EndElement :
						            if (reader.Name == "MotionAdapter")
						            {
							            bExit = true;
						            }
						            break;
				            }
			            }
			            reader.Close();
			        }
		        }

                dirty = false;
                // The drive is opened for modification a second time because the first copy was
                // already handed back through SetObject.
                IMetaObject mob3 = SystemInstances.ObjectMgr.GetObjectToModify(nprojHandle, Driver.MetaObject.ObjectGuid);

                if (mob3.Object is IDeviceObject)
                {
                    foreach (IConnector module in (mob3.Object as IDeviceObject).Connectors)
                    {
                        if (module.ModuleType == Common.CONNECTOR_TYPE_LENZEMOTIONDRIVE_UNIVERSAL_CONNECTION)
                        {
                            IParameter param = module.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE);
                            if (param != null)
                            {
                                // Values are written as literal text. For slave Slave1, sub-device
                                // 2 and interface axisif, the parameters become 'Slave1', 2,
                                // 'Slave1.axisif' and ADR(Slave1.axisif).
                                param.Value = "'" + newConnection.DevBaseName + "'";
                            }
                            param = module.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_SLOT);
                            if (param != null)
                            {
                                param.Value = newConnection.SubDeviceNbr.ToString();
                            }
                            param = module.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_NAME);
                            if (param != null)
                            {
                                param.Value = "'" + newConnection.DevBaseName + "." + targIf + "'";
                            }
                            param = module.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_ADRESS);
                            if (param != null)
                            {
                                // When no interface name was found, the address is written as an
                                // empty string.
                                String Val = "";
                                if (targIf != "")
                                {
                                    Val = "ADR(" + newConnection.DevBaseName + "." + targIf + ")";
                                }
                                param.Value = Val;
                            }
                            dirty = true;
                            // Here the cache is updated using the drive's object name rather than
                            // MotionAxis.
                            ChangeConnection(DevPlcObjectGuid, Driver.MetaObject.Name, newConnection, IsEncoder);
                            MotionNodeUtilities.FireConnectionChangedEvent(sender, Driver.MetaObject.ObjectGuid, Driver.MetaObject.Name, newConnection);
                        }
                    }
                }
                SystemInstances.ObjectMgr.SetObject(mob3, dirty, null);
            }
        }
        /// <summary>
        /// Per-controller cache: keys are controller object guids and values are HalDevices.
        /// CollectAvailableMotionAxis rebuilds it, ChangeConnection edits entries in place, and the
        /// query methods read it.
        /// </summary>
        private Hashtable AllHalDevices = new Hashtable();

        /// <summary>
        /// Creates the instance and fills its cache on first access; later accesses return the
        /// existing cache without refreshing it.
        /// </summary>
        public static AxisConnectionHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AxisConnectionHelper();
                    instance.Init();
                }
                return instance;
            }
        }

        /// <summary>
        /// Builds the display string for a slave connection. An empty name, the placeholder --- or
        /// slot 0 returns the name unchanged. Slots 1 to 12 append the letters A to L in
        /// parentheses, so ("Slave1", 3) gives "Slave1(C)", and any other slot appends empty
        /// parentheses, giving "Slave1()".
        /// </summary>
        public static String GenerateShownDeviceName(String ConnectedDevice, int Slot)
        {
            if (ConnectedDevice == "" || ConnectedDevice == "---")
	        {
		        return ConnectedDevice;
	        }
	        if (Slot == 0)
	        {
		        return ConnectedDevice;
	        }
	        String WindowName="";
            switch (Slot)
	        {
	        case 1:
		        WindowName="A";
		        break;
	        case 2:
		        WindowName="B";
		        break;
	        case 3:
		        WindowName="C";
		        break;
	        case 4:
		        WindowName="D";
		        break;
	        case 5:
		        WindowName="E";
		        break;
	        case 6:
		        WindowName="F";
		        break;
	        case 7:
		        WindowName="G";
		        break;
	        case 8:
		        WindowName="H";
		        break;
	        case 9:
		        WindowName="I";
		        break;
	        case 10:
		        WindowName="J";
		        break;
	        case 11:
		        WindowName="K";
		        break;
	        case 12:
		        WindowName="L";
		        break;
	        }
	        return ConnectedDevice + "(" + WindowName + ")";
        }
        /// <summary>
        /// Returns the slaves of the requested kind on this controller that no axis occupies,
        /// except that ConnectedDevice, the caller's current slave, is never treated as occupied.
        /// For example, with slaves S1, S2 and S3, axis A on S1 and axis B on S2, asking with
        /// ConnectedDevice S2 gives S2 and S3. An unknown controller gives an empty list.
        /// </summary>
        public List<SlaveEntry> GetUnconnectedSlaves(Guid DevPLCGuid, SlaveEntry ConnectedDevice, bool IsEncoder)
        {
            List<SlaveEntry>Res = new List<SlaveEntry>();
            if (AllHalDevices.Count > 0)
	        {
                if (AllHalDevices.ContainsKey(DevPLCGuid))
                {
                    HalDevices sett = AllHalDevices[DevPLCGuid] as HalDevices;
                    if (IsEncoder)
                    {
                        List<String> ConnectedSlaves = new List<String>();
                        foreach (MotionEntry dev in sett.EncoderAxis)
                        {
                            // Axes with an empty slave name are unconnected and reserve nothing.
                            if (dev.Connection.DevBaseName != "" && dev.Connection.ToString() != ConnectedDevice.ToString())
                            {
                                ConnectedSlaves.Add(dev.Connection.ToString());
                            }
                        }
                        foreach (SlaveEntry dev in sett.EncoderSlaves)
                        {
                            if (!ConnectedSlaves.Contains(dev.ToString()))
                            {
                               Res.Add(dev);
                            }
                        }
                    }
                    else
                    {
                        List<String> ConnectedSlaves = new List<String>();
                        foreach (MotionEntry dev in sett.MotionAxis)
                        {
                            if (dev.Connection.DevBaseName != "" && dev.Connection.ToString() != ConnectedDevice.ToString())
                            {
                                ConnectedSlaves.Add(dev.Connection.ToString());
                            }
                        }
                        foreach (SlaveEntry dev in sett.MotionSlaves)
                        {
                            if (!ConnectedSlaves.Contains(dev.ToString()))
                            {
                               Res.Add(dev);
                            }
                        }
                    }
                }
            }
            return Res;
        }
        /// <summary>
        /// Finds the cached slave whose display string equals ConnectedDevice, such as "Slave1(A)".
        /// With no match or an unknown controller, it returns a new empty entry rather than null.
        /// </summary>
        public SlaveEntry GetSlaveEntry(Guid DevPLCGuid, String ConnectedDevice, bool IsEncoder)
        {
            if (AllHalDevices.Count > 0)
	        {
                if (AllHalDevices.ContainsKey(DevPLCGuid))
                {
                    HalDevices sett = AllHalDevices[DevPLCGuid] as HalDevices;
                    if (IsEncoder)
                    {
                        foreach (SlaveEntry dev in sett.EncoderSlaves)
                        {
                            if (dev.ToString() == ConnectedDevice)
                            {
                                return dev;
                            }
                        }
                    }
                    else
                    {
                        foreach (SlaveEntry dev in sett.MotionSlaves)
                        {
                            if (dev.ToString() == ConnectedDevice)
                            {
                                return dev;
                            }
                        }
                    }
                }
            }
            return new SlaveEntry("", 0);
        }
        /// <summary>
        /// Returns the axes of the requested kind that are unconnected or already wired to
        /// ConnectedDevice. For example, axis A unconnected, B on S1 and C on S2, asked with "S1",
        /// gives A and B. An unknown controller gives an empty list.
        /// </summary>
        public List<MotionEntry> GetUnconnectedMotionAxis(Guid DevPLCGuid, String ConnectedDevice, bool IsEncoder)
        {
            List<MotionEntry>Res = new List<MotionEntry>();
            if (AllHalDevices.Count > 0)
	        {
                if (AllHalDevices.ContainsKey(DevPLCGuid))
                {
                    HalDevices sett = AllHalDevices[DevPLCGuid] as HalDevices;
                    if (IsEncoder)
                    {
                        foreach (MotionEntry dev in sett.EncoderAxis)
                        {
                            if (dev.Connection.DevBaseName == "" || dev.Connection.ToString() == ConnectedDevice.ToString())
                            {
                                Res.Add(dev);
                            }
                        }
                    }
                    else
                    {
                        foreach (MotionEntry dev in sett.MotionAxis)
                        {
                            if (dev.Connection.DevBaseName == "" || dev.Connection.ToString() == ConnectedDevice.ToString())
                            {
                                Res.Add(dev);
                            }
                        }
                    }
                }
            }
            return Res;
        }

        /// <summary>
        /// Updates only the cache, not the project: the first axis of the requested kind whose name
        /// equals AxisName gets newConnection. ChangeSlaveConnection calls this after writing
        /// parameters so that queries match the stored state. An unknown controller or name changes
        /// nothing.
        /// </summary>
        public void ChangeConnection(Guid DevPLCGuid, String AxisName, SlaveEntry newConnection, bool IsEncoder)
        {
            if (AllHalDevices.Count > 0)
	        {
                if (AllHalDevices.ContainsKey(DevPLCGuid))
                {
                    HalDevices sett = AllHalDevices[DevPLCGuid] as HalDevices;
                    if (IsEncoder)
                    {
                        foreach (MotionEntry dev in sett.EncoderAxis)
                        {
                            if (dev.DevBaseName == AxisName)
                            {
                                dev.Connection = newConnection;
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (MotionEntry dev in sett.MotionAxis)
                        {
                            if (dev.DevBaseName == AxisName)
                            {
                                dev.Connection = newConnection;
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the object's sub-object guids arranged by the child index that
        /// IOrderedSubObjects reports, so SortedGuids[i] is the child at position i. When the
        /// object does not implement that interface, the array is returned with no slots filled.
        /// </summary>
        public static Guid[] GetOrderedSubGuids(PELTELOR.ElreVia.Core.Objects.IMetaObject mob)
        {
            Guid[] SubGuids = mob.SubObjectGuids;
            Guid[] SortedGuids = new Guid[SubGuids.Length];
            PELTELOR.ElreVia.Core.Objects.IOrderedSubObjects orderedSubs = mob.Object as PELTELOR.ElreVia.Core.Objects.IOrderedSubObjects;
            if (orderedSubs != null)
            {
                foreach (Guid subGuid in SubGuids)
                {
                    int nChildIndex = orderedSubs.GetChildIndex(subGuid);
                    SortedGuids[nChildIndex] = subGuid;
                }
            }
            return SortedGuids;
        }
    }
}
