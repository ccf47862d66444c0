using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.DeviceFamilyi7xx.Plugin.DoubleAxis
{
    public partial class CommandDoubleAxisHandler
    {
        /// <summary>
        /// The two axes of a double axis sit side by side below the same EtherCAT master, the first
        /// selected one in front.
        /// </summary>
        private bool DeviceOrderCheck(IDeviceObject16 dev0, IDeviceObject16 dev1)
        {
            if(dev0.MetaObject.ParentObjectGuid != dev1.MetaObject.ParentObjectGuid)
                return false;

            Guid[] siblings = APEnvironment.ObjectMgr.GetMetaObjectStub(dev0.MetaObject.ProjectHandle, dev0.MetaObject.ParentObjectGuid).SubObjectGuids;
            return Array.IndexOf(siblings, dev1.MetaObject.ObjectGuid) - Array.IndexOf(siblings, dev0.MetaObject.ObjectGuid) == 1;
        }

        /// <summary>
        /// Pairs the two axes (both get the first axis' participant ID, each its own axis letter after
        /// the ';') or splits them again.
        /// </summary>
        private void WriteGroupingParameter(IDeviceObject16 dev0, IDeviceObject16 dev1, bool pair)
        {
            if(!pair)
            {
                ResetGroupingParameterForSingleDevice(dev0);
                ResetGroupingParameterForSingleDevice(dev1);
                return;
            }

            string participantId = dev0.MetaObject.ObjectGuid.ToString("N");
            SetGroupingParameter(dev0, participantId + ";A");
            SetGroupingParameter(dev1, participantId + ";B");
        }

        private void SetGroupingParameter(IDeviceObject deviceObject, string value)
        {
            bool modified = false;
            IMetaObject iMetaObject = APEnvironment.ObjectMgr.GetObjectToModify(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid);
            try
            {
                IConnector connector = GetLesFieldDeviceFromDeviceObject(deviceObject).GetConnectorWithFirmwareParameter((IDeviceObject)iMetaObject.Object);
                IParameter parameter = connector.HostParameterSet.GetParameter(ParIdGrouping)
                    ?? connector.HostParameterSet.AddParameter(ParIdGrouping, ParNameGrouping, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:STRING");
                parameter.Value = value;
                modified = true;
            }
            finally
            {
                APEnvironment.ObjectMgr.SetObject(iMetaObject, modified, null);
            }
        }
    }
}
