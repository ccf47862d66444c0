/*
 * Keeps the firmware version, firmware file name and start-up parameter list state of a field
 * device. It also tracks whether the firmware data is dirty by comparing an old and a new
 * timestamp. The firmware version and file come from one of two places.
 * CheckIfFirmwareVersionMustStoredInElreviaParameter picks between in-memory fields and two string
 * parameters on the device's first EtherCAT or CAN slave connector. In both cases the device
 * description values are the fallback. Copy and transfer go through CopiedLesFieldDeviceData: a
 * transferred version is checked with IsFirmwareMatching and reset to the description values when
 * it fails. StoreToConfigAuxillaryFile and ReadFromConfigAuxillaryFile persist the same data as
 * attributes of one XML element.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using Lanrovel.PlcDesigner.Parameter.Contracts;
using System;
using System.Xml;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter
{
    public partial class LesFieldDevice : LesDevice, ILesFieldDevice
    {
        /// <summary>
        /// Sentinel timestamp that ReadFromConfigAuxillaryFile uses when the XML has no firmware
        /// timestamp attribute.
        /// </summary>
        public const long NO_FIRMWARE_TIME_STAMP = Int64.MaxValue;
        /// <summary>
        /// Baseline timestamp; IsDirtyFirmware compares it with newTimeStampFirmware, and
        /// ClearDirtyFirmware copies the new value into it.
        /// </summary>
        private long oldTimeStampFirmware;
        private long newTimeStampFirmware;
        /// <summary>
        /// Used only when the firmware data is not kept in device parameters; an empty value here
        /// or in firmwareFile makes both getters return the device description values.
        /// </summary>
        private string firmwareVersion = "";
        private string firmwareFile = "";
        private HideStartUpParListState hideStartUpParameterList;

        public LesFieldDevice() : base()
        {
        }

        public LesFieldDevice(Guid deviceObjectGuid) : base(deviceObjectGuid)
        {
        }

        /// <summary>
        /// Seeds the auxiliary, custom-item and parameter timestamps from one value and sets both
        /// firmware timestamps equal, so a new instance starts with IsDirtyFirmware false.
        /// </summary>
        public LesFieldDevice(Guid deviceObjectGuid, long timeStampLesParameter, long timeStampFirmware, HideStartUpParListState hideStartUpParameterList) : base()
        {
            //ConfigFile data
            this.deviceObjectGuid = deviceObjectGuid;
            oldTimeStampAuxillaryFile = timeStampLesParameter;
            oldTimeStampCustomItemTransfer = timeStampLesParameter;
            newTimeStampLesParameter = timeStampLesParameter;

            oldTimeStampFirmware = timeStampFirmware;
            newTimeStampFirmware = oldTimeStampFirmware;
            this.hideStartUpParameterList = hideStartUpParameterList;

            //DeviceDescription data
            IMetaObject objectHandle = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, deviceObjectGuid);
            // A missing object or one that is not an IDeviceObject leaves the description data and
            // the selectable parameter set count unread.
            PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject = objectHandle != null ? objectHandle.Object as PELTELOR.ElreVia.DeviceObject.IDeviceObject : null;
            if (deviceObject != null)
            {
                ReadDeviceDescCustomsItems(deviceObject);
                ReadSomeDeviceAttributes(deviceObject);
                SelectableParSetData[] countSelectableParameterSets = APEnvironment.LanrovelParameter.GetSelectableParameterSets(deviceObjectGuid);
                // CountSelectableParameterSets keeps its previous value when the lookup returns
                // null.
                if (countSelectableParameterSets != null)
                    CountSelectableParameterSets = countSelectableParameterSets.Length;
            }
        }

        private const string XML_ATTR_HIDE_STARTUP_PARLIST = "HideStartUpParList";
        private const string XML_ATTR_FIRMWARE_VERSION = "FirmwareVersion";
        private const string XML_ATTR_FIRMWARE_FILE = "FirmwareFile";
        private const string XML_ATTR_TIME_STAMP_FIRMWARE = "TimeStampFirmware";
        /// <summary>
        /// XML stores these as integers through Convert.ToInt32: none is 0, hide is 1, show is 2.
        /// </summary>
        public enum HideStartUpParListState { none, hide, show }
        public HideStartUpParListState HideStartUpParameterList
        {
            get
            {
                return hideStartUpParameterList;
            }
            set
            {
                hideStartUpParameterList = value;
            }
        }

        #region firmware support
        public bool IsDirtyFirmware
        {
            get
            {
                return (oldTimeStampFirmware != newTimeStampFirmware);
            }
        }
        public long TimeStampFirmware
        {
            get
            {
                return newTimeStampFirmware;
            }
        }

        public void SetFirmwareVersion(string firmwareVersion)
        {
            this.firmwareVersion = firmwareVersion;
        }

        private const long PAR_ID_NEW_FIRMWARE_VERSION = 2164260864;
        private const string PAR_NAME_NEW_FIRMWARE_VERSION = "NewFirmwareVersion";

        /// <summary>
        /// In parameter mode it reads the value from the slave connector's host parameter set.
        /// Otherwise it returns the stored field only when both the version and the file are set.
        /// </summary>
        public string GetFirmwareVersion()
        {
            if (CheckIfFirmwareVersionMustStoredInElreviaParameter() == true)
            {
                int handle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                IMetaObject deviceObjectMeta = SystemInstances.ObjectMgr.GetObjectToRead(handle, DeviceObjectGuid);
                // The direct cast and the dereference of deviceObjectMeta assume the object exists
                // in the primary project and is a device object.
                PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject = (IDeviceObject)deviceObjectMeta.Object;

                PELTELOR.ElreVia.DeviceObject.IConnector conWithFirmwareParameter = GetConnectorWithFirmwareParameter(deviceObject);
                if (conWithFirmwareParameter != null)
                {
                    PELTELOR.ElreVia.DeviceObject.IParameter parameterFirmwareVersion = conWithFirmwareParameter.HostParameterSet.GetParameter(PAR_ID_NEW_FIRMWARE_VERSION);
                    if (parameterFirmwareVersion != null)
                        return parameterFirmwareVersion.Value;
                    else
                        return DevDescCustomItems.FirmwareVersion;
                }
                return DevDescCustomItems.FirmwareVersion;
            }
            if (string.IsNullOrEmpty(firmwareFile) || String.IsNullOrEmpty(firmwareVersion))
                return DevDescCustomItems.FirmwareVersion;
            return firmwareVersion;
        }

        public void SetFirmwareFileName(string fileName)
        {
            firmwareFile = fileName;
        }

        private const long PAR_ID_NEW_FIRMWARE_FILENAME = 2164260865;
        private const string PAR_NAME_NEW_FIRMWARE_FILENAME = "NewFirmwareFileName";

        /// <summary>
        /// Mirrors GetFirmwareVersion but uses the file name parameter id and the description
        /// firmware file.
        /// </summary>
        public string GetFirmwareFileName()
        {
            if (CheckIfFirmwareVersionMustStoredInElreviaParameter() == true)
            {
                int handle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                IMetaObject deviceObjectMeta = SystemInstances.ObjectMgr.GetObjectToRead(handle, DeviceObjectGuid);
                PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject = (IDeviceObject)deviceObjectMeta.Object;

                PELTELOR.ElreVia.DeviceObject.IConnector conWithFirmwareParameter = GetConnectorWithFirmwareParameter(deviceObject);
                if (conWithFirmwareParameter != null)
                {
                    PELTELOR.ElreVia.DeviceObject.IParameter parameterFirmwareVersion = conWithFirmwareParameter.HostParameterSet.GetParameter(PAR_ID_NEW_FIRMWARE_FILENAME);
                    if (parameterFirmwareVersion != null)
                        return parameterFirmwareVersion.Value;
                    else
                        return DevDescCustomItems.FirmwareFile;
                }
                return  DevDescCustomItems.FirmwareFile;
            }
            // Same both-fields rule as GetFirmwareVersion, so the version and file pair is only
            // used as a unit.
            if (string.IsNullOrEmpty(firmwareFile) || String.IsNullOrEmpty(firmwareVersion))
                return DevDescCustomItems.FirmwareFile;
            return firmwareFile;
        }
        #endregion

        /// <summary>
        /// Returns the first connector, in Connectors order, whose module type is EtherCAT slave or
        /// CAN slave; returns null for a null device or when none match.
        /// </summary>
        public PELTELOR.ElreVia.DeviceObject.IConnector GetConnectorWithFirmwareParameter(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj)
        {
            if (devObj == null)
                return null;

            foreach (PELTELOR.ElreVia.DeviceObject.IConnector con in devObj.Connectors)
            {
                if (con.ModuleType == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave ||
                    con.ModuleType == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.CanSlave)
                {
                    return con;
                }
            }
            return null;
        }

        /// <summary>
        /// Marks the current firmware timestamp as the saved one, so IsDirtyFirmware reads false
        /// until the new timestamp changes.
        /// </summary>
        public void ClearDirtyFirmware()
        {
            oldTimeStampFirmware = newTimeStampFirmware;
        }

        /// <summary>
        /// A fresh instance carries empty firmware strings and the hide state;
        /// CopyLesDeviceData_oldParSetModel overwrites all three.
        /// </summary>
        public class CopiedLesFieldDeviceData : CopiedLesDeviceData
        {
            public string FirmwareVersion = "";
            public string FirmwareFile = "";
            public HideStartUpParListState HideStartUpParameterList = HideStartUpParListState.hide;
        }

        /// <summary>
        /// Runs the base transfer first and returns its result. A copy of any other type throws
        /// after the base transfer has already run.
        /// </summary>
        public override bool TransferCopiedData(LesDevice.CopiedLesDeviceData copiedDevice, LesDevice.TransferCaller tranferCaller)
        {
            
            bool tranferSuccess = base.TransferCopiedData(copiedDevice, tranferCaller);

            CopiedLesFieldDeviceData copiedFieldDevice = copiedDevice as CopiedLesFieldDeviceData;
            if (copiedFieldDevice == null)
                throw new Exception("Type of copiedDevice is not CopiedLesFieledDeviceData in methode LesFieldDevice.TransferCopiedData");

            // In parameter mode the copied firmware fields and hide state are ignored, but the
            // firmware is still marked dirty at the end.
            if (CheckIfFirmwareVersionMustStoredInElreviaParameter() == false)
            {
                SetFirmwareVersion(copiedFieldDevice.FirmwareVersion);
                SetFirmwareFileName(copiedFieldDevice.FirmwareFile);
                HideStartUpParameterList = copiedFieldDevice.HideStartUpParameterList;

                try
                {
                    //check validity of transferred Firmware
                    if (IsFirmwareMatching(new Version(GetFirmwareVersion())) == false)
                    {
                        //reset versions to previous set
                        SetFirmwareVersion(DevDescCustomItems.FirmwareVersion);
                        SetFirmwareFileName(DevDescCustomItems.FirmwareFile);
                    }
                }
                catch (Exception)
                {
                    //reset versions to previous set
                    SetFirmwareVersion(DevDescCustomItems.FirmwareVersion);
                    SetFirmwareFileName(DevDescCustomItems.FirmwareFile);
                } 
            }
            // Runs in both modes, so every transfer leaves the firmware marked dirty.
            SetDirtyFirmware();
            return tranferSuccess;
        }

        /// <summary>
        /// Check if the (new) firmware version assigned to a block has the same major version as the
        /// device firmware version defined in the (device-description) xml and is the same or higher.
        /// </summary>
        /// <param name="firmwareVersion">firmware version to check</param>
        /// <returns>true->firmware versions are equal or firmware-version is higher within the same major version <br/> 
        /// false->major versions differ or device-firmware-version is higher 
        /// </returns>
        public bool IsFirmwareMatching(Version firmwareVersion)
        {
            Version deviceFirmwareVersion = new Version(DevDescCustomItems.FirmwareVersion);
            if (deviceFirmwareVersion.Major == firmwareVersion.Major && deviceFirmwareVersion.Minor == firmwareVersion.Minor &&
                deviceFirmwareVersion.Build == firmwareVersion.Build && deviceFirmwareVersion.Revision == firmwareVersion.Revision)
            {
                return true;
            }
            if (deviceFirmwareVersion.Major != firmwareVersion.Major)
            {
                return false;
            }
            if (deviceFirmwareVersion.Minor > firmwareVersion.Minor)
            {
                return false;
            }
            if (deviceFirmwareVersion.Minor == firmwareVersion.Minor)
            {
                if (deviceFirmwareVersion.Build > firmwareVersion.Build)
                {
                    return false;
                }
                if (deviceFirmwareVersion.Build == firmwareVersion.Build && deviceFirmwareVersion.Revision > firmwareVersion.Revision)
                {
                    return false;
                }
            }
            return true;
        }

        public override LesDevice.CopiedLesDeviceData CopyLesDeviceData_oldParSetModel()
        {
            CopiedLesFieldDeviceData copiedFieldDevice = new CopiedLesFieldDeviceData();
            // Base copy with Int32.MaxValue and Int32.MinValue as its two bounds. The firmware
            // fields are filled through the getters, so the copy reflects whichever storage mode
            // is active.
            CopyLesDeviceData_oldParSetModel(copiedFieldDevice, Int32.MaxValue, Int32.MinValue);
            copiedFieldDevice.FirmwareVersion = GetFirmwareVersion();
            copiedFieldDevice.FirmwareFile = GetFirmwareFileName();
            copiedFieldDevice.HideStartUpParameterList = HideStartUpParameterList;
            return copiedFieldDevice;
        }

        public override LesDevice ReplaceLesDevice(PELTELOR.ElreVia.DeviceObject.IConnector conLesNewDevice, out bool error)
        {
            LesDevice newLesDevice = base.ReplaceLesDevice(conLesNewDevice, out error);
            LesFieldDevice newLesFieldDevice = newLesDevice as LesFieldDevice;
            // The firmware steps run only when the replacement is a field device whose description
            // declares a firmware download.
            if (newLesFieldDevice != null && newLesFieldDevice.devDescCustomItems != null && newLesFieldDevice.devDescCustomItems.HasFirmwareDownload)
            {
                if (CheckIfFirmwareVersionMustStoredInElreviaParameter() == true)
                    TransferFirmwareInformationsToElreViaParameter(DevDescCustomItems.FirmwareVersion, DevDescCustomItems.FirmwareFile);
                
                newLesFieldDevice.SetDirtyFirmware();
                // Also flags the adapter-wide firmware configuration file as changed, in addition
                // to the new device's dirty flag.
                LES_Adapter.Instance.SetFirmwareConfigFileHasChanged();
            }
            return newLesDevice;
        }

        /// <summary>
        /// Check if the firmware versio  should be set in the device parameter.
        /// </summary>
        public bool CheckIfFirmwareVersionMustStoredInElreviaParameter()
        {
            // Only the minor and build numbers are compared; major and revision are not read. For
            // example, x.5.9 and x.6.0 return true, while x.5.8 and x.4.20 return false.
            Version compilerVersion = ((ICompilerVersionManager4)ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(ICompilerVersionManager).FullName)).CompilerVersionToUse(SystemInstances.Engine.Projects.PrimaryProject.Handle);
            // Without a compiler version the in-memory fields are used.
            if (compilerVersion == null)
                return false;
            if (compilerVersion.Minor < 5)
                return false;
            if (compilerVersion.Minor > 5)
                return true;
            if (compilerVersion.Build < 9)
                return false;
            return true;
        }

        /// <summary>
        ///  This method allows to set the firmware informations for the case, that the custom items in the device cannot be updated.
        /// </summary>
        public void TransferFirmwareInformationsToElreViaParameter()
        {
            // Writes the values last set through SetFirmwareVersion and SetFirmwareFileName.
            TransferFirmwareInformationsToElreViaParameter(firmwareVersion, firmwareFile);
        }

        /// <summary>
        ///  This method allows to set the firmware informations for the case, that the custom items in the device cannot be updated.
        /// </summary>
        /// <param name="firmwareVersion">firmware version to be set</param>
        /// <param name="firmwareFilename">firmware file name to be set</param>
        public void TransferFirmwareInformationsToElreViaParameter(string firmwareVersion, string firmwareFilename)
        {
            int handle = SystemInstances.Engine.Projects.PrimaryProject.Handle;

            IMetaObject deviceObjectMeta = null;
            bool objectChanged = false;
            try
            {
                // The object is opened for modification and always handed back in the finally
                // block with the objectChanged flag. This holds even when an exception or a
                // missing slave connector skips the writes.
                deviceObjectMeta = SystemInstances.ObjectMgr.GetObjectToModify(handle, DeviceObjectGuid);
                PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject = (IDeviceObject)deviceObjectMeta.Object;

                PELTELOR.ElreVia.DeviceObject.IConnector conWithFirmwareParameter = GetConnectorWithFirmwareParameter(deviceObject);
                if (conWithFirmwareParameter != null)
                {
                    PELTELOR.ElreVia.DeviceObject.IParameter parameterFirmwareVersion = conWithFirmwareParameter.HostParameterSet.GetParameter(PAR_ID_NEW_FIRMWARE_VERSION);
                    if (parameterFirmwareVersion == null)
                    {
                        // A missing parameter is created as a string with read access and with
                        // download disabled, so it is kept in the project but not sent to the
                        // device.
                        parameterFirmwareVersion = conWithFirmwareParameter.HostParameterSet.AddParameter(PAR_ID_NEW_FIRMWARE_VERSION, PAR_NAME_NEW_FIRMWARE_VERSION,
                        AccessRight.None, AccessRight.Read, ChannelType.None, "std:STRING");
                        ((PELTELOR.ElreVia.DeviceObject.IParameter4)parameterFirmwareVersion).SetDownload(false);
                    }
                    // && binds tighter than ||, so a value is written when the parameter is empty,
                    // or when a non-null new value differs. For example, an existing "1.2" with a
                    // null new value stays unchanged.
                    if (parameterFirmwareVersion.Value == null || firmwareVersion != null && parameterFirmwareVersion.Value.CompareTo(firmwareVersion) != 0)
                    {
                        parameterFirmwareVersion.Value = firmwareVersion;
                        objectChanged = true;
                    }

                    PELTELOR.ElreVia.DeviceObject.IParameter parameterFirmwareFileName = conWithFirmwareParameter.HostParameterSet.GetParameter(PAR_ID_NEW_FIRMWARE_FILENAME);
                    if (parameterFirmwareFileName == null)
                    {
                        parameterFirmwareFileName = conWithFirmwareParameter.HostParameterSet.AddParameter(PAR_ID_NEW_FIRMWARE_FILENAME, PAR_NAME_NEW_FIRMWARE_FILENAME,
                        AccessRight.None, AccessRight.Read, ChannelType.None, "std:STRING");
                        ((PELTELOR.ElreVia.DeviceObject.IParameter4)parameterFirmwareFileName).SetDownload(false);
                    }
                    // Same write rule as the version parameter, applied to the file name.
                    if (parameterFirmwareFileName.Value == null || firmwareFilename != null && parameterFirmwareFileName.Value.CompareTo(firmwareFilename) != 0)
                    {
                        parameterFirmwareFileName.Value = firmwareFilename;
                        objectChanged = true;
                    }
                }
            }
            finally
            {
                if (deviceObjectMeta != null)
                    SystemInstances.ObjectMgr.SetObject(deviceObjectMeta, objectChanged, null);
            }
        }

        public override void StoreToConfigAuxillaryFile(XmlWriter writer)
        {
            // Writes the base attributes first, then the hide state as an integer, the firmware
            // data through the getters and the current firmware timestamp.
            writer.WriteStartElement(XML_ELEMENT_LES_DEVICE);
            StoreToConfigAuxillaryFileWriteAttributes(writer);
            writer.WriteAttributeString(XML_ATTR_HIDE_STARTUP_PARLIST, Convert.ToInt32(HideStartUpParameterList).ToString());
            writer.WriteAttributeString(XML_ATTR_FIRMWARE_VERSION, GetFirmwareVersion());
            writer.WriteAttributeString(XML_ATTR_FIRMWARE_FILE, GetFirmwareFileName());
            writer.WriteAttributeString(XML_ATTR_TIME_STAMP_FIRMWARE, TimeStampFirmware.ToString());
            writer.WriteEndElement();
        }

        public override void ReadFromConfigAuxillaryFile(XmlTextReader reader)
        {
            ReadFromConfigAuxillaryFileReadAttributes(reader);
            // int.Parse throws when this attribute is absent, so files without it cannot be read.
            hideStartUpParameterList = (HideStartUpParListState)int.Parse(reader.GetAttribute(XML_ATTR_HIDE_STARTUP_PARLIST));
            string getAttribute = reader.GetAttribute(XML_ATTR_TIME_STAMP_FIRMWARE);
            // A missing timestamp attribute yields NO_FIRMWARE_TIME_STAMP.
            long ol_fw = NO_FIRMWARE_TIME_STAMP;
            if (getAttribute != null)
                ol_fw = long.Parse(reader.GetAttribute(XML_ATTR_TIME_STAMP_FIRMWARE));
            oldTimeStampFirmware = ol_fw;
            // Setting both timestamps to the loaded value means a freshly read device is not
            // firmware-dirty.
            newTimeStampFirmware = oldTimeStampFirmware;
            // In parameter mode the firmware fields keep their current values, and the getters
            // read the device parameters instead.
            if (CheckIfFirmwareVersionMustStoredInElreviaParameter() == false)
            {
                firmwareVersion = reader.GetAttribute(XML_ATTR_FIRMWARE_VERSION);
                firmwareFile = reader.GetAttribute(XML_ATTR_FIRMWARE_FILE);
            }
            // Refreshes the description data and selectable parameter set count exactly as the
            // full constructor does.
            IMetaObject objectHandle = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, deviceObjectGuid);
            PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject = objectHandle != null ? objectHandle.Object as PELTELOR.ElreVia.DeviceObject.IDeviceObject : null;
            if (deviceObject != null)
            {
                ReadDeviceDescCustomsItems(deviceObject);
                ReadSomeDeviceAttributes(deviceObject);
                SelectableParSetData[] countSelectableParameterSets = APEnvironment.LanrovelParameter.GetSelectableParameterSets(deviceObjectGuid);
                if (countSelectableParameterSets != null)
                    CountSelectableParameterSets = countSelectableParameterSets.Length;
            }
        }
    }
}
