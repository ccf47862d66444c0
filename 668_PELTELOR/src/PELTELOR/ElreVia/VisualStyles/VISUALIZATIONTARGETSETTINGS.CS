using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;


namespace PELTELOR.ElreVia.VisualStyles
{
    //-------------------------------------------------------------------------------
    class VisualizationTargetsettings
    {
        //-------------------------------------------------------------------------------
        #region constants
        private const string PATH_BASE = "visualization";
        private const string PATH_TARGETSUPPORT = "targetsupport";
        private const string PATH_TARGETCONSTRAINTS = "TargetConstraints";
        #endregion
        //-------------------------------------------------------------------------------
        #region private methods
        private static IDeviceObject GetParentDevice(IObject parent)
        {
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(parent.MetaObject.ProjectHandle, parent.MetaObject.ParentObjectGuid);
            while (!typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
            {
                // try next possible parent: device or device object
                if (stub.ParentObjectGuid == Guid.Empty)
                    return null; // cannot find more parents
                stub = APEnvironment.ObjectMgr.GetMetaObjectStub(stub.ProjectHandle, stub.ParentObjectGuid);
            }
            // we have a device object in hand, but we want the corresponding device
            return (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object;
        }
        #endregion
        //-------------------------------------------------------------------------------
        #region constructor
        public VisualizationTargetsettings(IMetaObject metaObject)
        {
            if (metaObject == null)
                throw new ArgumentNullException("metaObject");
            IDeviceObject device = GetParentDevice(
                metaObject.Object
                );
            if (device != null)
            {
                IDeviceObject5 d5 = device as IDeviceObject5;
                if (d5 != null)
                    _ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(d5.DeviceIdentificationNoSimulation);
                else
                    _ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
            }
        }

        public VisualizationTargetsettings(IDeviceIdentification deviceId)
        {
            if (deviceId != null)
                _ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);
        }
        #endregion
        //-------------------------------------------------------------------------------
        #region properties
        public bool SupportGradientFillTargetSetting
        {
            get
            {
                return LocalTargetSettings.SupportGradientFillTargetSetting.GetBoolValue(_ts);
            }
        }
        #endregion
        //-------------------------------------------------------------------------------
        #region members
        ITargetSettings _ts;
        #endregion
        //-------------------------------------------------------------------------------
    }
    //-------------------------------------------------------------------------------

}
