/*
 * Resolves the DeviceNet scanner device for an object in a project.
 */
using System;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Shell;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceObject;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet
{
    public static class DeviceNetHelper
    {
        /// <summary>
        /// Looks up the object's stub and, if it has ETHERNET_TYPE, moves to its parent's stub. The
        /// device object is returned only when the resulting stub has DEVICENETSCANNER_TYPE, and
        /// null is returned otherwise. An Ethernet object whose parent is not a scanner therefore
        /// also yields null.
        /// </summary>
        public static IDeviceObject GetScannerDevice(int nProjectHandle, Guid guidDevice)
        {
            IMetaObjectStub metaObjectStub =
                ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(nProjectHandle, guidDevice);

            if (EtherNetIPHelper.IsDeviceTypeOf(metaObjectStub, CIPConstants.ETHERNET_TYPE))
            {
                metaObjectStub = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(metaObjectStub.ProjectHandle,
                    metaObjectStub.ParentObjectGuid);
            }

            if (!EtherNetIPHelper.IsDeviceTypeOf(metaObjectStub, CIPConstants.DEVICENETSCANNER_TYPE))
                return null;

            return CIPHelper.GetDeviceObject(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid);

        }
    }
}
