/*
 * Reacts to project-tree changes of EtherCAT modular devices and safety modules. For each changed
 * object it climbs the object tree to the enclosing add-on module that has a PLC logic child, then
 * passes that module's GUID to SetEndCompound as a LogicalDeviceChange. The field _guidLastRequest
 * carries a GUID remembered in a call with bRequest true over to a later call with bRequest false.
 * That later call needs it because a mapping may already read Guid.Empty by then. Static helpers
 * walk up parent links: GetMosEL6900 finds the module, GetHostStub the topmost ancestor and
 * GetMaster the nearest Master_Device. CheckAliasFSoEAddress scans the devices in _EtcSlaveBuffer
 * for duplicate station aliases, FSoE addresses and EoE IP addresses, and for optional devices,
 * and reports them through AddMessage; CheckMasterRemoving sets a RemoveTaskCall when a master is
 * changed outside undo or redo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
    #region Stuff for EtherCAT
    public partial class ETCNotification : PELTELOR.ElreVia.DeviceEditorEthercat.IETCNotification4
    {
        private static Guid TypeGuid = new Guid("{F23B563B-A52C-4a43-96AC-16A42CD97D58}");
        private int _iProjectHandle = -1;
        private Dictionary<Guid, Dictionary<EndCompoundType, object>> _dictObjects = new Dictionary<Guid, Dictionary<EndCompoundType, object>>();
        internal static LList<Guid> _liUpdated = new LList<Guid>();
        /// <summary>
        /// Set only when bRequest is true (in the GVL branch and the physical-root branch) and read
        /// by a later call with bRequest false. It is reset to Guid.Empty only after the
        /// physical-root branch has used it, so a stale value can survive into a later unrelated
        /// call.
        /// </summary>
        private Guid _guidLastRequest = Guid.Empty;
        private static bool _bSkipModifiedEvent = false;

        /// <summary>
        /// Runs three independent passes over the changed object. The first follows the root
        /// logical device's mapped devices to modules under its own master; the second handles
        /// logical GVL devices and, in its else branch, every other object; the third handles
        /// module, coupler and safety controller devices. Nothing removes duplicates across passes,
        /// so one module can reach SetEndCompound more than once per call.
        /// </summary>
        private void CheckSafetyChange(int nProjectHandle, Guid ObjectGuid, bool bRequest)
        {
            // An object that no longer exists is ignored, so a call after the object was deleted
            // does nothing.
            if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);
                // Logical Devices (and fieldBus devices)
                if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                {
                    // Both flags start true and are passed by reference; the branch is entered
                    // when either is still true after its property check.
                    bool man_moddef = true;
                    bool safety_ctrler = true;
                    ETCHelper.CheckDeviceProperties(stub, ref man_moddef, ETCConstants.mod_AddOn_Device);
                    ETCHelper.CheckDeviceProperties(stub, ref safety_ctrler, ETCConstants.SafetyController);

                    if (man_moddef || safety_ctrler)
                    {
                        // root device
                        ILogicalDevice rootDevice = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, ObjectGuid)?.Object as ILogicalDevice;

                        // master
                        IIoProvider connMaster = ETCHelper.GetConnectorMaster(ObjectGuid, nProjectHandle) as IIoProvider;

                        // The first pass needs both a connector master that is an IIoProvider and
                        // an object readable as ILogicalDevice; otherwise it does nothing.
                        if ((connMaster != null) && (rootDevice != null))
                        {
                            // guidMaster is the marker searched for in the ancestor walk below, so
                            // only modules inside this root's own master are collected.
                            Guid guidMaster = connMaster.GetMetaObject().ObjectGuid;
                            // Keyed by module GUID so each module is handed to SetEndCompound
                            // once, even when several mapped devices of the root lead to the same
                            // module.
                            Dictionary<Guid, Guid> dictChecklist = new Dictionary<Guid, Guid>();
                            
                            // go through mapped devices of root
                            foreach (IMappedDevice mdDevice in rootDevice.MappedDevices)
                            {
                                // go through mapped devices
                                Guid guidMappedDevice = mdDevice.GetMappedDevice; // guard for the logical device until here
                                if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidMappedDevice))
                                {
                                    // Climbs from the mapped device to the nearest add-on module
                                    // that holds a PLC logic object; null means the mapped device
                                    // is not inside such a module.
                                    IMetaObjectStub stubEL6900 = GetMosEL6900(nProjectHandle, guidMappedDevice);

                                    if (stubEL6900 != null)
                                    {
                                        // find slave module of modular master -> we are looking only for changes of module depending of this slave module
                                        // if it was request then it can be that found module is not yet removed because it is the same module as request
                                        if (stubEL6900.ObjectGuid != ObjectGuid || !bRequest)
                                        {
                                            // go through all siblings till the master is reached to find a logical device within a same module
                                            for (IMetaObjectStub mosLogicalDevice = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, stubEL6900.ParentObjectGuid);
                                                mosLogicalDevice.ParentObjectGuid != Guid.Empty;
                                                mosLogicalDevice = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mosLogicalDevice.ParentObjectGuid))
                                            {
                                                if (mosLogicalDevice.ObjectGuid == guidMaster)
                                                {
                                                    // mosMain is the mapped device's stub; its parent
                                                    // GUID is stored as the dictionary value.
                                                    IMetaObjectStub mosMain = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidMappedDevice);
                                                    // add stub which has to be checked after scan in EndCompoundType.LogicalDeviceChange

                                                    if (!dictChecklist.ContainsKey(stubEL6900.ObjectGuid))
                                                    {
                                                        dictChecklist.Add(stubEL6900.ObjectGuid, mosMain.ParentObjectGuid);    // mosMain is EL69XX
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // go through list of found EL6900 to check for changes
                            foreach (KeyValuePair<Guid, Guid> pair in dictChecklist)
                            {
                                // One LogicalDeviceChange per distinct module, with bRequest
                                // passed through as received.
                                SetEndCompound(nProjectHandle, pair.Key, EndCompoundType.LogicalDeviceChange, bRequest);
                            }
                        }
                    }
                }

                // for modular devices manager gets new M:N connection and "OnChanged" will be occur on module EL6900 but somewhere from the middle of
                // the tree - at the parent there is not a direct information about changing of mapped M:N -> need special handling

                // modular mapping changed M:N  or safety controller project created new
                if (typeof(ILogicalGVLObject).IsAssignableFrom(stub.ObjectType) && typeof(ILogicalDevice).IsAssignableFrom(stub.ObjectType))
                {
                    // root device
                    ILogicalDevice rootDevice = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, ObjectGuid).Object as ILogicalDevice;
                    // Only the first mapped entry is used here; a root without mapped devices is
                    // skipped.
                    if (rootDevice != null && rootDevice.MappedDevices.Count > 0)
                    {
                        // root device logical
                        Guid guidEL69xx = rootDevice.MappedDevices[0].GetMappedDevice; // guard for the logical device until here

                        // With bRequest true the mapped GUID is only remembered. On the later call
                        // with bRequest false, an emptied mapping falls back to it. Example: the
                        // request sees device D mapped and stores D; when the change arrives the
                        // mapping reads Guid.Empty, so D is used and GetMosEL6900(D) finds its
                        // module.
                        if (!bRequest)
                        {
                            if (Guid.Empty == guidEL69xx)
                            {
                                guidEL69xx = _guidLastRequest;
                            }

                            IMetaObjectStub mosEL6900 = GetMosEL6900(nProjectHandle, guidEL69xx);
                            if (mosEL6900 != null)
                            {
                                // This branch runs only when bRequest is false, so false is passed
                                // literally.
                                SetEndCompound(nProjectHandle, mosEL6900.ObjectGuid, EndCompoundType.LogicalDeviceChange, false);
                            }
                        }
                        else
                        {
                            // remember GUID of EL690x
                            _guidLastRequest = guidEL69xx;
                        }
                    }
                }
                // standard modular change of EL6900s
                else
                {
                    // For any other object the climb starts at the object itself, so a child
                    // anywhere inside a module resolves to that module.
                    IMetaObjectStub mosEL6900 = GetMosEL6900(nProjectHandle, ObjectGuid);

                    if (mosEL6900 != null)
                    {
                        // find slave module of modular master -> we are lookin only for changes of module depending of this slave module
                        // if it was request then it can be that found module is not yet removed because it is the same module as request
                        if (mosEL6900.ObjectGuid != ObjectGuid || !bRequest)
                        {
                            SetEndCompound(nProjectHandle, mosEL6900.ObjectGuid, EndCompoundType.LogicalDeviceChange, false);
                        }
                    }
                }

                // Third pass, only for the add-on module, coupler and safety controller device
                // types.
                if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                {
                    // Starts true; each later property check runs only while the flag is still
                    // false after the earlier one, so the chain ends at the first check that
                    // leaves it true.
                    bool man_moddef = true;
                    ETCHelper.CheckDeviceProperties(stub, ref man_moddef, ETCConstants.mod_AddOn_Device);
                    if (!man_moddef)
                    {
                        ETCHelper.CheckDeviceProperties(stub, ref man_moddef, ETCConstants.hs_mod_Coupler_Device);
                    }
                    if (!man_moddef)
                    {
                        ETCHelper.CheckDeviceProperties(stub, ref man_moddef, ETCConstants.mod_Coupler_Device);
                    }

                    if (!man_moddef)
                    {
                        ETCHelper.CheckDeviceProperties(stub, ref man_moddef, ETCConstants.mod_Coupler_V2_Device);
                    }

                    if (!man_moddef)
                    {
                        ETCHelper.CheckDeviceProperties(stub, ref man_moddef, ETCConstants.SafetyController);
                    }

                    if (man_moddef)
                    {
                        // Reads the full object so DeviceIdentification.Type can be compared
                        // directly against the same five types.
                        IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, ObjectGuid);
                        if (mo != null && typeof(IDeviceObject).IsAssignableFrom(mo.Object.GetType()))
                        {
                            IDeviceObject dev = (IDeviceObject)mo.Object;
                            if (dev.DeviceIdentification.Type == ETCConstants.mod_AddOn_Device || dev.DeviceIdentification.Type == ETCConstants.SafetyController ||
                                dev.DeviceIdentification.Type == ETCConstants.mod_Coupler_Device || dev.DeviceIdentification.Type == ETCConstants.hs_mod_Coupler_Device ||
                                dev.DeviceIdentification.Type == ETCConstants.mod_Coupler_V2_Device)
                            {
                                ILogicalDevice ld = dev as ILogicalDevice;
                                if (ld != null)
                                {
                                    // A physical root with mappings. With bRequest true each
                                    // module found is stored in _guidLastRequest, so with several
                                    // mapped entries only the last one found survives. With
                                    // bRequest false each module is passed on.
                                    if (ld.MappedDevices.Count > 0 && ld.IsPhysical)
                                    {
                                        // root device physical
                                        bool bHasEL6900 = false; // + safety controller

                                        foreach (IMappedDevice imd in ld.MappedDevices)
                                        {
                                            if (imd.IsMapped)
                                            {
                                                // Set for any mapped entry, even when GetMosEL6900
                                                // finds no module for it.
                                                bHasEL6900 = true;
                                                IMetaObjectStub mosEL6900 = GetMosEL6900(nProjectHandle, imd.GetMappedDevice);
                                                if (mosEL6900 != null)
                                                {
                                                    if (bRequest)
                                                    {
                                                        // remember GUID of EL690x
                                                        _guidLastRequest = mosEL6900.ObjectGuid;
                                                    }
                                                    else
                                                    {
                                                        SetEndCompound(nProjectHandle, mosEL6900.ObjectGuid, EndCompoundType.LogicalDeviceChange, bRequest);
                                                    }
                                                }
                                            }
                                        }

                                        // When no entry is mapped any more, the remembered module
                                        // is reported once and then cleared so it is not reported
                                        // again. Here bRequest is passed as received and may be
                                        // true.
                                        if (!bHasEL6900 && _guidLastRequest != Guid.Empty)
                                        {
                                            // supposed that it can happen that on removing guid of physical device was already set to Guid.Empty
                                            // (root device is logical and physical device during removing is not any more first item in mapped list)

                                            SetEndCompound(nProjectHandle, _guidLastRequest, EndCompoundType.LogicalDeviceChange, bRequest);
                                            _guidLastRequest = Guid.Empty;
                                        }
                                    }

                                    // needed for updating of %I*/%Q* after down if logical connector was missing
                                    if (ld.IsLogical && !bRequest)
                                    {
                                        // For a logical device, and only when bRequest is false,
                                        // the climb starts at the device itself.
                                        IMetaObjectStub mosEL6900 = GetMosEL6900(nProjectHandle, ObjectGuid);

                                        if (mosEL6900 != null)
                                        {
                                            SetEndCompound(nProjectHandle, mosEL6900.ObjectGuid, EndCompoundType.LogicalDeviceChange, bRequest);
                                        }
                                    }
                                }
                            }
                        }
                    }
                } // if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
            }
        }

        /// <summary>
        /// Gets the meta object stub of the module for the specified object guid, if existing.
        /// </summary>
        /// <param name="nProjectHandle">The n project handle.</param>
        /// <param name="objectGuid">The object GUID.</param>
        /// <returns>
        /// meta object stub or null if not found
        /// </returns>
        internal static IMetaObjectStub GetMosEL6900(int nProjectHandle, Guid objectGuid)
        {
            // A missing object gives null at once without walking.
            if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
            {
                IMetaObjectStub moStart = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                // The walk checks the start object first and then each ancestor up to and
                // including the top-level object.
                while (moStart != null)
                {
                    if (typeof(IDeviceObject).IsAssignableFrom(moStart.ObjectType))
                    {
                        IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, moStart.ObjectGuid);
                        if (mo != null)
                        {
                            IDeviceObject5 dev = mo.Object as IDeviceObject5;
                            // Compares the DeviceIdentificationNoSimulation type against
                            // mod_AddOn_Device; an object that is not an IDeviceObject5 is passed
                            // over.
                            if (dev != null && dev.DeviceIdentificationNoSimulation.Type == ETCConstants.mod_AddOn_Device)
                            {
                                // check for different master types - submodule is child of master
                                foreach (Guid guidSubObject in moStart.SubObjectGuids)
                                {
                                    IMetaObjectStub moSub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidSubObject);
                                    if (typeof(PlcLogicObject.IPlcLogicObject).IsAssignableFrom(moSub.ObjectType))
                                    {
                                        return moStart;
                                    }
                                }
                            }
                        }
                    }
                    // Stops after the top-level object, where ParentObjectGuid is Guid.Empty.
                    if (moStart.ParentObjectGuid != Guid.Empty)
                    {
                        moStart = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, moStart.ParentObjectGuid);
                    }
                    else
                    {
                        moStart = null;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the topmost ancestor, or the object itself when it has no parent; Guid.Empty or
        /// a missing object gives null.
        /// </summary>
        internal static IMetaObjectStub GetHostStub(int nProjectHandle, Guid ObjectGuid)
        {
            if (ObjectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);
                while (stub.ParentObjectGuid != Guid.Empty)
                {
                    stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, stub.ParentObjectGuid);
                }
                return stub;
            }
            return null;
        }

        /// <summary>
        /// Returns the first Master_Device on the path from the object itself upward, or null.
        /// Example: for a module under a slave under a master, the walk reads module, then slave,
        /// then master and returns the master's meta object. The do-while checks each object before
        /// moving, so the top-level object is checked too.
        /// </summary>
        internal static IMetaObject GetMaster(int nProjectHandle, Guid ObjectGuid)
        {
            if (ObjectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
            {
                Guid m_ParentGuid = ObjectGuid;
                do
                {
                    IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, m_ParentGuid);
                    if (typeof(IDeviceObject).IsAssignableFrom(mo.Object.GetType()))
                    {
                        IDeviceObject dev = (IDeviceObject)mo.Object;
                        if (dev.DeviceIdentification.Type == ETCConstants.Master_Device)
                        {
                            return mo;
                        }
                    }
                    m_ParentGuid = mo.ParentObjectGuid;
                } while (m_ParentGuid != Guid.Empty);
            }
            return null;
        }
        #region EtherCAT Alias Address
        /// <summary>
        /// Scans every device GUID in the slave buffer; a non-empty hostGuid limits the scan to
        /// devices under that master. Each duplicated station alias, FSoE address or EoE IP address
        /// gives one warning, and each optional device gives an error when bAutoConfig is false.
        /// Messages go to AddMessage under hostGuid.
        /// </summary>
        internal static void CheckAliasFSoEAddress(int nProjectHandle, Guid hostGuid, bool bAutoConfig)
        {
            // Without the slave buffer nothing is checked and no message is produced.
            if (_EtcSlaveBuffer == null)
            {
                return;
            }
            ICollection<Guid> coll = _EtcSlaveBuffer.DeviceGuids;

            // Each kind uses three tables: the first maps a value to the first device name,
            // _double maps it to the comma-joined names, _double_guids maps it to the GUID of the
            // second device. alias and fsoe are keyed by boxed ushort and their _double tables by
            // boxed uint. A boxed ushort and a boxed uint of equal value are different Hashtable
            // keys, so each table must always be used with its own type.
            Hashtable alias = new Hashtable();
            Hashtable alias_double = new Hashtable();
            Hashtable alias_double_guids = new Hashtable();

            Hashtable fsoe = new Hashtable();
            Hashtable fsoe_double = new Hashtable();
            Hashtable fsoe_double_guids = new Hashtable();

            Hashtable eoe = new Hashtable();
            Hashtable eoe_double = new Hashtable();
            Hashtable eoe_double_guids = new Hashtable();
            foreach (Guid guid in coll)
            {
                // With hostGuid set, devices whose nearest master is not that host are skipped;
                // Guid.Empty checks every device.
                if (hostGuid != Guid.Empty)
                {
                    // messages were called for one device 
                    IMetaObject master = GetMaster(nProjectHandle, guid);
                    if (master == null || master.ObjectGuid != hostGuid)
                        continue;
                }
                IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid);
                if (obj != null && obj.Object is IDeviceObject)
                {
                    // Declared per device and never reset per connector, so once one connector
                    // marks the device as complex, its later connectors are treated as complex
                    // too.
                    bool bComplex = false;
                    foreach (IConnector conn in (obj.Object as IDeviceObject).Connectors)
                    {
                        byte mode;
                        if (conn.HostParameterSet.Contains(ETCConstants.ETC_DEVICEIDENTMODE))
                        { // check only for complex
                            // A present identification-mode value that is not a byte, or that is
                            // 0, marks the device as complex; a missing parameter leaves the flag
                            // unchanged.
                            if (!byte.TryParse(conn.HostParameterSet.GetParameter(ETCConstants.ETC_DEVICEIDENTMODE)?.Value, out mode) || mode == 0)
                            {
                                bComplex = true;
                            }
                        }
                        if (bComplex && conn.HostParameterSet.Contains(ETCConstants.ETC_STATIONALIAS))
                        {
                            IParameter4 alias_para = conn.HostParameterSet.GetParameter(ETCConstants.ETC_STATIONALIAS) as IParameter4;
                            ushort actValue;
                            // Counts only downloaded, non-empty aliases that parse to 1..65535; 0
                            // means no alias is set.
                            if (alias_para != null && alias_para.Download && !string.IsNullOrEmpty(alias_para.Value) && // only if something selected
                                ushort.TryParse(alias_para.Value, out actValue) && actValue > 0)
                            {
                                // Example: devices A, B and C all with alias 5. A fills
                                // alias{5:A}. B creates alias_double{5:A} and guids{5:B}, then
                                // appends to give "A, B". C appends to give "A, B, C". The warning
                                // points at B.
                                if (!alias.Contains(actValue))
                                {
                                    alias.Add(actValue, obj.Name);
                                }
                                else
                                {
                                    if (!alias_double.ContainsKey((uint)actValue))
                                    {
                                        alias_double.Add((uint)actValue, alias[actValue]);
                                        alias_double_guids.Add((uint)actValue, obj.ObjectGuid);
                                    }
                                    alias_double[(uint)actValue] = alias_double[(uint)actValue]?.ToString() + ", " + obj.Name;
                                }
                            }
                        }

                        // The FSoE address is checked on every connector whether or not the device
                        // is complex, with the same duplicate scheme as the alias.
                        if (conn.HostParameterSet.Contains(ETCConstants.ETC_FSOE_ADDRESS))
                        {
                            IParameter4 fsoe_para = conn.HostParameterSet.GetParameter(ETCConstants.ETC_FSOE_ADDRESS) as IParameter4;
                            ushort actValue;
                            if (fsoe_para != null && fsoe_para.Download &&
                                !string.IsNullOrEmpty(fsoe_para.Value) && // only if something selected
                                ushort.TryParse(fsoe_para.Value, out actValue) && actValue > 0)
                            {
                                if (!fsoe.Contains(actValue))
                                {
                                    fsoe.Add(actValue, obj.Name);
                                }
                                else
                                {
                                    if (!fsoe_double.ContainsKey((uint)actValue))
                                    {
                                        fsoe_double.Add((uint)actValue, fsoe[actValue]);
                                        fsoe_double_guids.Add((uint)actValue, obj.ObjectGuid);
                                    }
                                    fsoe_double[(uint)actValue] = fsoe_double[(uint)actValue]?.ToString() + ", " + obj.Name;
                                }
                            }
                        }

                        // Check Ip address of EoE. A hex number is the coding for an ip address. The number must be unique for all devices of project.
                        if (conn.HostParameterSet.Contains(ETCConstants.ETC_EOE_ENABLED))
                        {
                            IParameter eoe_para = conn.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_ENABLED);
                            bool eoe_enabled;
                            // The non-short-circuit & still gives false when parsing fails,
                            // because TryParse then sets eoe_enabled to false.
                            if (!string.IsNullOrEmpty(eoe_para.Value) && bool.TryParse(eoe_para.Value, out eoe_enabled) & eoe_enabled)
                            {
                                // now eoe is enabled so check ip port support
                                if (conn.HostParameterSet.Contains(ETCConstants.ETC_EOE_IPPORTENABLED))
                                {
                                    eoe_para = conn.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_IPPORTENABLED);
                                    bool ipportsupport;
                                    if (!string.IsNullOrEmpty(eoe_para.Value) && bool.TryParse(eoe_para.Value, out ipportsupport) & ipportsupport)
                                    {
                                        if (conn.HostParameterSet.Contains(ETCConstants.ETC_EOE_IPADDRESS))
                                        {
                                            eoe_para = conn.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_IPADDRESS);
                                            if (!string.IsNullOrEmpty(eoe_para.Value))
                                            {
                                                // The text is converted to four bytes and read as a
                                                // UInt32 in machine byte order. Distinct byte
                                                // patterns give distinct keys, so duplicates are
                                                // found exactly.
                                                UInt32 actIpValue = BitConverter.ToUInt32(PrmDataUtil.ConvertStringToArray(eoe_para.Value, 4), 0);

                                                if (!eoe.Contains(actIpValue))
                                                {
                                                    eoe.Add(actIpValue, obj.Name);
                                                }
                                                else
                                                {
                                                    if (!eoe_double.ContainsKey((UInt32)actIpValue))
                                                    {
                                                        eoe_double.Add((UInt32)actIpValue, eoe[actIpValue]);
                                                        eoe_double_guids.Add((UInt32)actIpValue, obj.ObjectGuid);
                                                    }
                                                    eoe_double[(UInt32)actIpValue] = eoe_double[(UInt32)actIpValue]?.ToString() + ", " + obj.Name;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }


                        // Skipped when bAutoConfig is true. A value that does not parse leaves
                        // bValue false, so only an explicit true yields an error, once per
                        // connector that carries it.
                        if (!bAutoConfig && conn.HostParameterSet.Contains(ETCConstants.ETC_OPTIONAL))
                        {
                            IParameter4 optPara = conn.HostParameterSet.GetParameter(ETCConstants.ETC_OPTIONAL) as IParameter4;
                            if (optPara != null && optPara.Download && !string.IsNullOrEmpty(optPara.Value))
                            {
                                bool bValue;
                                bool.TryParse(optPara.Value, out bValue);

                                if (bValue)
                                {
                                    EtherCATMessage msg = new EtherCATMessage(
                                        string.Format(Strings.ErrorOptionalDevice, obj.Name),
                                        Severity.Error,
                                        obj.ObjectGuid);
                                    AddMessage(hostGuid, msg);
                                }
                            }
                        }

                        // check FSoE address of 6900 and safety-pdos
                        if (obj.Object is ILogicalDevice)
                        {
                            ILogicalDevice dev = obj.Object as ILogicalDevice;
                            if (dev.MappedDevices != null)
                            {
                                foreach (IMappedDevice map in dev.MappedDevices)
                                {
                                    Guid guidMap = map.GetMappedDevice;
                                    if (Guid.Empty != guidMap)
                                    {
                                        IMetaObject moMap = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidMap);
                                        if (moMap != null && moMap.Object is IDeviceObject)
                                        {
                                            foreach (IConnector connMap in (moMap.Object as IDeviceObject).Connectors)
                                            {
                                                if (connMap.HostParameterSet.Contains(ETCConstants.ETC_FSOE_ADDRESS))
                                                {
                                                    IParameter4 fsoe_para = connMap.HostParameterSet.GetParameter(ETCConstants.ETC_FSOE_ADDRESS) as IParameter4;
                                                    ushort actValue;
                                                    if (fsoe_para != null && fsoe_para.Download &&
                                                        !string.IsNullOrEmpty(fsoe_para.Value) && // only if something selected
                                                        ushort.TryParse(fsoe_para.Value, out actValue) && actValue > 0)
                                                    {
                                                        if (!fsoe.Contains(actValue))
                                                        {
                                                            fsoe.Add(actValue, obj.Name);
                                                        }
                                                        else
                                                        {
                                                            if (!fsoe_double.ContainsKey((uint)actValue))
                                                            {
                                                                fsoe_double.Add((uint)actValue, fsoe[actValue]);
                                                                fsoe_double_guids.Add((uint)actValue, obj.ObjectGuid);
                                                            }
                                                            fsoe_double[(uint)actValue] = fsoe_double[(uint)actValue]?.ToString() + ", " + obj.Name;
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
            }
            // One warning per duplicated value, attached to the second device's GUID. The key is
            // cast back to uint to match the boxed uint key; an exception while building a message
            // is swallowed and skips only that entry.
            if (alias_double.Count > 0)
            {
                foreach (DictionaryEntry entry in alias_double)
                {
                    try
                    {
                        EtherCATMessage msg = new EtherCATMessage(
                            string.Format(Strings.ErrorAliasAddressDouble, ((uint)entry.Key)) + " : " + entry.Value?.ToString(),
                            Severity.Warning,
                            (Guid)alias_double_guids[((uint)entry.Key)]);
                        AddMessage(hostGuid, msg);
                    }
                    catch { }
                }
            }
            // FSoE duplicate warnings also carry SAFETYPOSITIONID.
            if (fsoe_double.Count > 0)
            {
                foreach (DictionaryEntry entry in fsoe_double)
                {
                    try
                    {
                        EtherCATMessage msg = new EtherCATMessage(
                            string.Format(Strings.ErrorFSoEAddressDouble, ((uint)entry.Key)) + " : " + entry.Value?.ToString(),
                            Severity.Warning,
                            (Guid)fsoe_double_guids[((uint)entry.Key)],
                            ETCConstants.SAFETYPOSITIONID);
                        AddMessage(hostGuid, msg);
                    }
                    catch { }
                }
            }
            if (eoe_double.Count > 0)
            {
                foreach (DictionaryEntry entry in eoe_double)
                {
                    try
                    {
                        Byte[] ipBytes = BitConverter.GetBytes((UInt32)entry.Key);
                        String strip = ((Byte)ipBytes[0]).ToString() + "." + ((Byte)ipBytes[1]).ToString() + "." + ((Byte)ipBytes[2]).ToString() + "." + ((Byte)ipBytes[3]).ToString();
                        EtherCATMessage msg = new EtherCATMessage(
                            string.Format(Strings.ErrorIPAddressDouble, strip) + " : " + entry.Value?.ToString(),
                            Severity.Warning,
                            (Guid)eoe_double_guids[((UInt32)entry.Key)],
                            ETCConstants.SAFETYPOSITIONID);
                        AddMessage(hostGuid, msg);
                    }
                    catch { }
                }
            }
        }
        #endregion

        /// <summary>
        /// When a master device changes outside undo or redo, its task configuration is found and a
        /// RemoveTaskCall is set with the master's stub passed along.
        /// </summary>
        private void CheckMasterRemoving(int nProjectHandle, Guid ObjectGuid)
        {
            // for undo/redo special handling is needed it is processed in IUndoManager2

            if (_undoMgr == null)
            {
                // Fetched once and cached in the field; later calls reuse it whatever project
                // handle they pass.
                _undoMgr = APEnvironment.ObjectMgr.GetUndoManager(nProjectHandle) as IUndoManager2;
            }
            if (_undoMgr != null)
            {
                // During undo or redo nothing is done here.
                if (_undoMgr.InRedo || _undoMgr.InUndo)
                    return;
            }

            if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);
                // call removing from master not from module
                if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                {
                    bool man_master = true;
                    // Starts true; the removal path runs only if the flag is still true after the
                    // Master_Device check.
                    ETCHelper.CheckDeviceProperties(stub, ref man_master, ETCConstants.Master_Device);
                    if (man_master)
                    {
                        // remove Call PLC tasks for the modular components
                        IMetaObject volatileConfig;
                        Guid guidCompound;
                        // Only a master that has a task configuration gets a RemoveTaskCall; the
                        // stub read before removal is handed over with it.
                        if (null != (volatileConfig = ETCGlobalVariable.GetTaskConfig(ObjectGuid, out guidCompound))) // only task for master -> guidCompound is not needed
                        {
                            SetEndCompound(nProjectHandle, volatileConfig.ObjectGuid, EndCompoundType.RemoveTaskCall, false, stub);
                        }
                    }
                } // if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
            }
        }
    }
    #endregion
}
