/*
 * Supplies navigator icons that mark hot connect groups among EtherCAT slaves. GetIcons only
 * handles device objects that are already loaded and are EtherCAT slaves. A head gets the red
 * icon, a slave with a head at or before its position in its master's list gets the gray icon, and
 * the rest get null or an empty array. GetDeviceList finds the slave's master list and position,
 * and IsHotConnectMember scans backward from that position for a set optional hot connect
 * parameter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Lanrovel.PlcDesigner.EtherCAT.Plugin.Properties;
using Lanrovel.PlcDesigner.Essential.Contracts;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.HotConnect
{
    class IconForNavigatorControl : IIconForNavigatorControl
    {
        /// <summary>
        /// Null means this provider does not decorate the object; an empty array is returned for
        /// slaves that are listed but not in a group.
        /// </summary>
        public Icon[] GetIcons(IMetaObjectStub metaObject)
        {
            // only if type of current meta object is a SlaveObject
            if (!typeof(IDeviceObject).IsAssignableFrom(metaObject.ObjectType))
                return null;

            // no load here, only objects that have already been loaded are handled
            if (!((IObjectManager2)APEnvironment.ObjectMgr).IsObjectLoaded(metaObject.ProjectHandle, metaObject.ObjectGuid))
                return null;

            IDeviceObject deviceObject = (APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ObjectGuid)?.Object as IDeviceObject);
            if (deviceObject == null)
                return null;
            if (deviceObject.DeviceIdentification.Type != APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave)
                return null;

            if(HotConnectFunctions.IsHcHead(deviceObject))
                return new Icon[] { Resources.HCred };

            // Show Icon below Head-icon to indicate hotconnect status
            int index = 0;
            // Slaves that are not found under any master, or that sit under a master with fewer
            // than two slaves, get null rather than an icon.
            List<IDeviceObject> slaves = GetDeviceList(deviceObject, out index);
            if (slaves == null || slaves.Count < 2 || index < 0)
                return null;

            if (IsHotConnectMember(slaves, index))
                return new Icon[] { Resources.HCgray };
                        
            return Array.Empty<Icon>();
        }

        private List<IDeviceObject> GetDeviceList(PELTELOR.ElreVia.DeviceObject.IDeviceObject dev, out int index)
        {
            // Searches the active application for EtherCAT master connectors and returns the flat
            // slave list of the first master that contains dev, with dev's position in index. If
            // no master contains it, index is -1 and null is returned.
            Guid projectGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
            foreach (IConnector5 masterConn in APEnvironment.LanrovelUtilities.DeviceObjects.FindConnector(projectGuid, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatMaster))
            {
                IDeviceObject devMaster = masterConn.GetDeviceObject();

                List<Utilities.Contracts.IDeviceListEntry> deviceSlaveList = APEnvironment.LanrovelUtilities.DeviceObjects.GetDevicesAsFlatList(devMaster, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave);

                List<IDeviceObject> slaves = new List<IDeviceObject>(deviceSlaveList.Count);
                slaves.AddRange(deviceSlaveList.Select(subModule => subModule.DeviceObject));

                // Position finden
                for (int i = 0; i < deviceSlaveList.Count; i++)
                {
                    if (dev.MetaObject.ObjectGuid == deviceSlaveList[i].DeviceObject.MetaObject.ObjectGuid)
                    {
                        index = i;
                        return slaves;
                    }
                }
            }

            index = -1;
            return null;
        }

        private bool IsHotConnectMember(List<IDeviceObject> slaves, int index)
        {
            // Scans from index back to 0, including the slave itself, and checks every connector
            // of each device rather than only the slave child connector as IsHcHead does. For
            // example, with slaves at positions 0 to 3 and a head at 1, position 3 checks 3, then
            // 2, then 1, and stops there with true.
            for (int i = index; i >= 0; i--)
            {
                IDeviceObject deviceObject = slaves[i];
                bool foundHead = false;
                foreach (IConnector connector in deviceObject?.Connectors)
                {
                    IParameter param = connector.HostParameterSet.GetParameter((int)HotConnectFunctions.FENVAVEL_PAR_HC_OPTIONAL);
                    if (param != null && param.Value != "0")
                        foundHead = true;
                }

                if (foundHead)
                    return true;
            }
            return false;
        }
    }
}
