/*
 * Wraps one EtherCAT slave device in the project tree for hot-connect group editing. The
 * constructor records the device's object GUID, fixed address and level, then Reload caches the
 * hot-connect parameters from the device's EtherCAT slave child connector. A device counts as a
 * group head when its optional parameter is set; CreateHead adds the six parameters to turn a
 * device into a head, and Move removes them before relocating the device in the tree. Every
 * project access goes through the primary project's handle, so all instances assume that project
 * is open.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCATTabPages.HotConnect
{
    internal class HotConnectSlave
    {
        public string Name
        {
            get
            {
                // The name is looked up again on each read from the object stub, so a rename in
                // the project tree shows at once; an unknown GUID gives an empty string.
                int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projHandle, DevObjGuid);
                return mos != null ? mos.Name : "";
            }
        }

        /// <summary>
        /// Parameter IDs under which the hot-connect settings are stored on the slave's host
        /// parameter set; Reload, Move and CreateHead all use this same set.
        /// </summary>
        public const uint FENVAVEL_PAR_HC_INDENT_VALUE = 0x40110002;
        public const uint FENVAVEL_PAR_HC_OPTIONAL = 0x40110003;
        public const uint FENVAVEL_PAR_HC_INDENT_ADO = 0x40110005;
        public const uint FENVAVEL_PAR_HC_INDENT_MODE = 0x40110006;
        public const uint FENVAVEL_PAR_HC_NAME = 0x80009000;
        public const uint FENVAVEL_PAR_HC_AUTOOPERATIONAL = 0x80009004;

        /// <summary>
        /// Allowed values for the identification mode parameter; CreateHead always starts with the
        /// first.
        /// </summary>
        public const uint FENVAVEL_PAR_HC_INDENT_MODE_SSA = 1;
        public const uint FENVAVEL_PAR_HC_INDENT_MODE_EDI = 2;
        public const uint FENVAVEL_PAR_HC_INDENT_MODE_DW = 3;


        /// <summary>
        /// Zero marks the master (see IsMaster), and IsHeadPossible rejects both 0 and 1001.
        /// </summary>
        public ushort FixedAddress;

        /// <summary>
        /// Cached parameters, null when the device has none; Move clears them and CreateHead sets
        /// them to the newly added parameters.
        /// </summary>
        public IParameter ParOpt;
        public IParameter ParMode;
        public IParameter ParAdo;
        public IParameter ParValue;
        public IParameter ParName;
        public IParameter ParAutoop;

        public Guid DevObjGuid;
        public IConnector Connector;
        public int Level;

        public TreeNode TnGroup;

        /// <summary>
        /// Group links used by the allowed-action checks: a device flagged as head or member may be
        /// detached, and only a device flagged as neither may start a new group.
        /// </summary>
        public List<HotConnectSlave> HcGroupMembers = new List<HotConnectSlave>();
        public bool HcGroupHead;
        public bool HcGroupMember;

        public int AppendIndex;
        public int Count;

        /// <summary>
        /// The GUID is taken from the connector's device object, so the connector must already
        /// belong to a device in the project.
        /// </summary>
        public HotConnectSlave(IConnector con, ushort fixedAddress, int level)
        {
            Connector = con;
            DevObjGuid = con.GetDeviceObject().MetaObject.ObjectGuid;
            FixedAddress = fixedAddress;
            Level = level;

            Reload();
        }

        /// <summary>
        /// Reads from a read-only copy of the object; if the device has no EtherCAT slave child
        /// connector, the cached parameters keep their previous values.
        /// </summary>
        public void Reload()
        {
            IConnector conn = GetConnector();

            if (conn == null)
                return;

            ParOpt = conn.HostParameterSet.GetParameter(FENVAVEL_PAR_HC_OPTIONAL);
            ParMode = conn.HostParameterSet.GetParameter(FENVAVEL_PAR_HC_INDENT_MODE);
            ParAdo = conn.HostParameterSet.GetParameter(FENVAVEL_PAR_HC_INDENT_ADO);
            ParValue = conn.HostParameterSet.GetParameter(FENVAVEL_PAR_HC_INDENT_VALUE);
            ParName = conn.HostParameterSet.GetParameter(FENVAVEL_PAR_HC_NAME);
            ParAutoop = conn.HostParameterSet.GetParameter(FENVAVEL_PAR_HC_AUTOOPERATIONAL);
        }

        public bool IsMaster()
        {
            return FixedAddress == 0;
        }

        public bool IsHead()
        {
            // Compares case-insensitively against TRUE and exactly against 1: "true" or "1" give
            // true, "0" or a missing parameter give false.
            return ParOpt != null && (ParOpt.Value.ToUpper() == "TRUE" || ParOpt.Value == "1");
        }

        /// <summary>
        /// Only EtherCAT slave connectors on the "Common.Ethercat" interface can head a group, and
        /// fixed addresses 0 and 1001 are excluded.
        /// </summary>
        public bool IsHeadPossible()
        {
            if (Connector.ModuleType != APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave)
                return false;

            if (FixedAddress == 0)
                return false;

            if (FixedAddress == 1001)
                return false;

            return Connector.Interface == "Common.Ethercat";
        }

        /// <summary>
        /// Allowed only on a child connector on the EtherCAT interface that is already a group head
        /// or member.
        /// </summary>
        public bool DetachAllowed()
        {
            if (Connector.ConnectorRole != ConnectorRole.Child)
                return false;

            if (Connector.Interface != "Common.Ethercat")
                return false;

            return HcGroupHead || HcGroupMember;
        }

        public bool NewGroupAllowed()
        {
            if (Connector.ConnectorRole != ConnectorRole.Child)
                return false;

            if (Connector.Interface != "Common.Ethercat")
                return false;

            return (!HcGroupHead && !HcGroupMember && IsHeadPossible());
        }

        /// <summary>
        /// Removes every hot-connect parameter and commits that change before moving, so the moved
        /// device no longer acts as a group head.
        /// </summary>
        public void Move(IConnectorEditor editor, Guid newParentGuid, int index)
        {
            int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(projHandle, DevObjGuid);
            IConnector conn = this.GetConnector(mo);

            // Each removal is guarded by Contains, so a device with only some or none of the
            // parameters is handled the same way.
            if (conn.HostParameterSet.Contains(FENVAVEL_PAR_HC_OPTIONAL))
                conn.HostParameterSet.RemoveParameter(FENVAVEL_PAR_HC_OPTIONAL);

            if (conn.HostParameterSet.Contains(FENVAVEL_PAR_HC_INDENT_MODE))
                conn.HostParameterSet.RemoveParameter(FENVAVEL_PAR_HC_INDENT_MODE);

            if (conn.HostParameterSet.Contains(FENVAVEL_PAR_HC_INDENT_ADO))
                conn.HostParameterSet.RemoveParameter(FENVAVEL_PAR_HC_INDENT_ADO);

            if (conn.HostParameterSet.Contains(FENVAVEL_PAR_HC_INDENT_VALUE))
                conn.HostParameterSet.RemoveParameter(FENVAVEL_PAR_HC_INDENT_VALUE);

            if (conn.HostParameterSet.Contains(FENVAVEL_PAR_HC_NAME))
                conn.HostParameterSet.RemoveParameter(FENVAVEL_PAR_HC_NAME);

            if (conn.HostParameterSet.Contains(FENVAVEL_PAR_HC_AUTOOPERATIONAL))
                conn.HostParameterSet.RemoveParameter(FENVAVEL_PAR_HC_AUTOOPERATIONAL);

            APEnvironment.ObjectMgr.SetObject(mo, true, editor);

            // The cache is cleared to match the stored object, so IsHead returns false after the
            // move.
            ParOpt = ParMode = ParAdo = ParValue = ParName = ParAutoop = null;

            // When the device stays under the same parent and the target index is past its current
            // slot, the index drops by one for the slot it leaves: current index 2 and target 5
            // gives 4, while target 1 stays 1.
            if (GetConnectedParentDev(DevObjGuid).MetaObject.ObjectGuid == newParentGuid)
            {
                if (index > APEnvironment.ObjectMgr.GetMetaObjectStub(projHandle, DevObjGuid).Index)
                {
                    index--;
                }
            }

            APEnvironment.ObjectMgr.MoveObject(projHandle, DevObjGuid, newParentGuid, index);
        }

        /// <summary>
        /// Adds all six hot-connect parameters to a writable copy of the device and commits them in
        /// a single SetObject call, making the device a group head.
        /// </summary>
        public void CreateHead(IConnectorEditor editor, string name)
        {
            int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(projHandle, DevObjGuid);
            IConnector conn = this.GetConnector(mo);

            ParOpt = conn.HostParameterSet.AddParameter(FENVAVEL_PAR_HC_OPTIONAL, "Optional", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:BOOL");
            ParMode = conn.HostParameterSet.AddParameter(FENVAVEL_PAR_HC_INDENT_MODE, "DeviceIdenticationMode", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:USINT");         
            ParAdo = conn.HostParameterSet.AddParameter(FENVAVEL_PAR_HC_INDENT_ADO, "DeviceIdenticationADO", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:UINT");
            ParValue = conn.HostParameterSet.AddParameter(FENVAVEL_PAR_HC_INDENT_VALUE, "StationAlias", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:WORD");
            ParName = conn.HostParameterSet.AddParameter(FENVAVEL_PAR_HC_NAME, "GroupName", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:STRING");
            ParAutoop = conn.HostParameterSet.AddParameter(FENVAVEL_PAR_HC_AUTOOPERATIONAL, "AutoOperational", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:BOOL");

            // TRUE makes IsHead return true, and the mode starts at the first listed
            // identification mode.
            ParOpt.Value = "TRUE";
            ParMode.Value = FENVAVEL_PAR_HC_INDENT_MODE_SSA.ToString();
            ParAdo.Value = "18";
            ParValue.Value = "0";
            // The name is stored wrapped in single quotes, so "Group1" is saved as 'Group1'.
            ParName.Value = "'" + name + "'";
            ParAutoop.Value = "TRUE";

            APEnvironment.ObjectMgr.SetObject(mo, true, editor);
        }

        /// <summary>
        /// Finds the parent device by walking one level up the I/O module tree from the device's
        /// first connector; returns null when the object is not a device or that connector is not
        /// an IConnector5.
        /// </summary>
        public static IDeviceObject GetConnectedParentDev(Guid deviceObjectGuid)
        {
            int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(projHandle, deviceObjectGuid);

            IDeviceObject devObj = mo?.Object as IDeviceObject;

            if (devObj == null)
                return null;

            IConnector5 ioc = devObj.Connectors[0] as IConnector5;

            if (ioc == null)
                return null;

            //move pointer to parent
            IIoModuleIterator imi = ioc.CreateModuleIterator();
            imi.MoveToParent();

            //retrieve parent
            IIoModule imr = imi.Current;
            IConnector con = null;
            // The editor helper is disposed once the parent's connector is read, and only that
            // connector is kept.
            using (IIoModuleEditorHelper imeh = imr.CreateEditorHelper())
            {
                con = imeh.GetConnector(false);
            }

            return con.GetDeviceObject();
        }

        private IConnector GetConnector()
        {
            int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(projHandle, DevObjGuid);

            return GetConnector(mo);
        }

        /// <summary>
        /// Returns the first connector that is both an EtherCAT slave module and a child; null when
        /// the device has none.
        /// </summary>
        private IConnector GetConnector(IMetaObject mo)
        {
            IDeviceObject devObj = (IDeviceObject)mo.Object;

            foreach (IConnector conn in devObj.Connectors)
            {
                if (conn.ModuleType == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave && conn.ConnectorRole == ConnectorRole.Child)
                {
                    return conn;
                }
            }

            return null;
        }
    }
}
