// The safety application object's current pin, its logical I/O code manager (ISafetyLogicalIOCodeManager) and parent rule, written
// from their callers: the mapping and communication parameter objects of a safety device below the application are
// rebuilt from the code and device description that the device object keeps as custom items.
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Safety.LogicalIO;
using _3S.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyEditor.PinUtil;

namespace PELTELOR.ElreVia.Safety.Application
{
    public partial class SafetyApplicationObject
    {
        /// <summary>A safety application stands below the safety logic node of its controller.</summary>
        internal static bool AcceptableAsParent(IObject objPotParent)
        {
            return objPotParent is ISafetyPlcLogicObject;
        }

        /// <summary>The mapping object of the device, or null where the device keeps no mapping.</summary>
        public ISafetyMappingObject GetSafetyMappingObject(Guid guidDevObject)
        {
            IDeviceObject devObj = IOHelpers.GetDeviceObjectReference(guidDevObject, MetaObject.ProjectHandle, false);
            return GetSafetyMappingObject(devObj);
        }

        /// <summary>The mapping object of the device that the meta object names, or null.</summary>
        public static ISafetyMappingObject GetSafetyMappingObject(IMetaObject metaObject)
        {
            if (metaObject == null)
                return null;
            IDeviceObject devObj = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ObjectGuid).Object as IDeviceObject;
            return GetSafetyMappingObject(devObj);
        }

        private static ISafetyMappingObject GetSafetyMappingObject(IDeviceObject devObj)
        {
            if (devObj == null)
                return null;
            byte[] abSddFile = IOHelpers.GetCustomItemFromDeviceObject(devObj, typeof(byte[]), IOHelpers.TAGNAME_MAPP_SDDFILE, IOHelpers.FORMATTER_TAGNAME_BINARY) as byte[];
            if (abSddFile == null)
                return null;
            SafetyMappingAuxObject mappingObj = new SafetyMappingAuxObject(devObj, abSddFile);
            mappingObj.ReadFromDeviceObject();
            return mappingObj;
        }

        /// <summary>The communication (F-) parameter object of the device, or null where it has none.</summary>
        public ISafetyCommunicationParametersObject GetSafetyCommParameterObject(Guid guidDevObject)
        {
            IDeviceObject devObj = IOHelpers.GetDeviceObjectReference(guidDevObject, MetaObject.ProjectHandle, false);
            if (devObj == null)
                return null;
            byte[] abSddFile = IOHelpers.GetCustomItemFromDeviceObject(devObj, typeof(byte[]), IOHelpers.TAGNAME_FPAR_SDDFILE, IOHelpers.FORMATTER_TAGNAME_BINARY) as byte[];
            if (abSddFile == null)
                return null;
            SafetyProtParamAuxObject paramObj = new SafetyProtParamAuxObject(devObj, abSddFile);
            paramObj.ReadFromDeviceObject();
            return paramObj;
        }

        /// <summary>The name, revision, CRC and time of the application's last pin; false where it was never pinned.</summary>
        public bool GetCurrentPinInfo(out string stName, out uint uRevision, out uint uCrc, out DateTime dtTimestamp)
        {
            stName = null;
            uRevision = 0;
            uCrc = 0;
            dtTimestamp = DateTime.MinValue;
            if (_pinCode == null || _pinCode.Length == 0)
                return false;
            uint uDownloadCrc;
            EditorPinUtil.GetPinInfoContent(_pinCode, out stName, out uRevision, out dtTimestamp, out uCrc, out uDownloadCrc);
            return true;
        }
    }
}
