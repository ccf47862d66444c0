using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Parameter.Contracts;
using Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter;

namespace Lanrovel.PlcDesigner.Parameter.Plugin
{
    // wrapperclass for implementation of ICalledFromEvents interface
    internal class InterfaceImplCalledFromEvents : ICalledFromEvents
    {
        #region "Implementation of ICalledFromEvents"

        public void ObjectRemoving(IDeviceObject deviceObject)
        {
        }

        public void ObjectRemoved(Guid objectGuid)
        {
            SoftPlcParamHelper.DeleteSoftPlcParameterDeviceNode(objectGuid);
        }

        public void ObjectModified(IDeviceObject deviceObject)
        {
            SoftPlcParamHelper.AddSoftPlcParameterDeviceIfMissing(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid);
        }

        public void ObjectAdded(IDeviceObject deviceObject)
        {
            SoftPlcParamHelper.AddSoftPlcParameterDeviceIfMissing(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid);
        }

        public void Pasting(IDeviceObject deviceObject, IPastedObject pastedObject)
        {
        }

        public void DevicePlugged(int projectHandle, Guid objectGuid)
        {
            SoftPlcParamHelper.AddSoftPlcParameterDeviceIfMissing(projectHandle, objectGuid);
        }

        public void DeviceUpdating(IDeviceObject deviceObject, IDeviceIdentification deviceIdentification)
        {
        }

        /// <summary>
        /// A soft plc parameter device whose description changed is registered anew, with the
        /// device type and default base index of the new description; the caller has nothing
        /// left to do for it.
        /// </summary>
        public void DeviceUpdated(int projectHandle, Guid objectGuid, IDeviceIdentification deviceIdentificationOld, out bool leaveFunction)
        {
            leaveFunction = false;
            if (SoftPlcParamHelper.ExistSoftPlcParameterDevice(projectHandle, objectGuid) == SoftPlcParamHelper.SoftPlcParaDeviceExistStatus.NoSoftMotionNode)
                return;
            SoftPlcParamHelper.DeleteSoftPlcParameterDeviceNode(objectGuid);
            SoftPlcParamHelper.AddSoftPlcParameterDeviceIfMissing(projectHandle, objectGuid);
            leaveFunction = true;
        }

        /// <summary>
        /// The copied devices keep their values; they are written again with the next transfer.
        /// </summary>
        public void CopyEvent(List<ISoftPlcParameterDevice> softPlcParameterDeviceList)
        {
            foreach (ISoftPlcParameterDevice softPlcParameterDevice in softPlcParameterDeviceList)
            {
                softPlcParameterDevice.SetDirtyLesParameter();
            }
        }

        #endregion
    }
}
