/*
 * Connects one controller device to the LES engine and owns the soft PLC parameter devices that
 * belong to it, keyed by each one's device object GUID. That dictionary is filled on demand by a
 * one-time, manager-wide restore guarded by
 * LES_Adapter.Instance.RestoreSoftMotionDevicesAfterNewProjectDone, by reading the auxiliary XML
 * file, or by a replace transfer of copied data. Load, save, delete, synchronize and dump
 * operations run the base LesDevice logic first and then repeat the step for each soft PLC
 * parameter device. Parameter values live in ELREVIA parameters, in device description custom
 * items or in the auxiliary file, and ReloadDeviceFromLes chooses how to rebuild the LES device
 * from whichever of these is active. Parameter indexes that the manager reports as soft PLC
 * parameters bypass the base class and go to the soft PLC parameter device manager.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using PELTELOR.ElreVia.Core.Objects;
using System.IO;
using PELTELOR.ElreVia.DeviceObject;
using System.Windows.Forms;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;
using IParameter = Lanrovel.Engineering.Parameter.Contracts.Model.IParameter;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using PELTELOR.ElreVia.Core;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter
{
    /// <summary>
    /// Represents the controller of a LES project.
    /// </summary>
    internal partial class LesControllerDevice : LesDevice, ILesControllerDevice
    {
        #region Attributes
        /// <summary>
        /// Constants of XML definition.
        /// </summary>
        public const string XML_ELEMENT_LES_DEVICE_CONTROLLER = "LesControllerDevice";
        /// <summary>
        /// Element names for the soft PLC parameter device list and its entries.
        /// StoreToConfigAuxillaryFile writes them and ReadFromConfigAuxillaryFile matches the entry
        /// name to create one device per element.
        /// </summary>
        private const string XML_ELEMENT_SOFTPLC_PARAM_DEVICE_LIST = "SoftPlcParamDeviceList";
        private const string XML_ELEMENT_SOFTPLC_PARAM_DEVICE = "SoftPlcParamDevice";
        private const string TARGET_ID_I900 = "1028 80";

        /// <summary>
        /// No time stramp defined for the LDP files / SoftLC descriptions.
        /// </summary>
        public const long NO_SOFTPLC_PARAM_DESC_TIME_STAMP = long.MaxValue;

        /// <summary>
        /// Constants out of the XML defintion for this class.
        /// </summary>
        private const string XML_ATTR_TIME_STAMP_SOFTPLC_PARAM_DESC = "TimeStampSoftPlcParamDescription";
        /// <summary>
        /// Attribute names on the LesControllerDevice element. The reader parses the time stamp and
        /// both next-index attributes with no presence check, so a file missing any of them throws.
        /// The LDP hash is written only when it is non-empty and reads back as null when absent.
        /// </summary>
        private const string XML_ATTR_AXISREF_NEXT_INDEX = "NextAxisRefIndex";
        private const string XML_ATTR_AXISGROUP_NEXT_INDEX = "NextAxisGroupIndex";
        private const string XML_ATTR_HASH_OF_LAST_LOADED_LDP = "HashOfLastLoadedLdp";
        
        /// <summary>
        /// Soft PLC parameter address space.
        /// </summary>
        public const int SOFTPLC_PARAMETER_START_INDEX = 20480;
        /// <summary>
        /// Both bounds are inclusive, so 20480..22527 covers 2048 indexes. The two I900 sub-ranges,
        /// 20490..20495 and 20496..20735, both lie inside that range.
        /// </summary>
        public const int SOFTPLC_PARAMETER_LAST_INDEX = 22527;
        public const int SOFTPLC_PARAMETER_I900_START_INDEX = 20490;
        public const int SOFTPLC_PARAMETER_I900_LAST_INDEX = 20495;
        public const int SOFTPLC_PARAMETER_I900_TA_START_INDEX = 20496;
        public const int SOFTPLC_PARAMETER_I900_TA_LAST_INDEX = 20735;

        /// <summary>
        /// Default parameter set.
        /// </summary>
        private const int DefaultParameterSet = 0;

        /// <summary>
        /// index for FB AXIS_REF
        /// </summary>
        public int NextIndexSoftPlcParameterAxisRef { get; set; } = APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.SoftplcParameterAxisRefStartIndex;
        
        /// <summary>
        /// index for FB AXROUP_REF
        /// </summary>
        public int NextIndexSoftPlcParameterAxisGroup { get; set; } = APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.SoftplcParameterAxisGroupStartIndex;

        /// <summary>
        /// Soft PLC parameter devices of this controller, keyed by DeviceObjectGuid.
        /// AddSoftPlcParameterDevice skips a GUID that is already present. The auxiliary file
        /// reader uses Dictionary.Add, which throws on a repeated GUID.
        /// </summary>
        private readonly Dictionary<Guid, ISoftPlcParameterDevice> softPlcParameterDevices = new Dictionary<Guid, ISoftPlcParameterDevice>();

        private readonly Dictionary<Guid, Guid> changedSoftPlcParameterDeviceDescriptions = new Dictionary<Guid, Guid>();

        /// <summary>
        /// Help provider of the LES adapter.
        /// </summary>
        private IHelpApplicationParameterProvider helpApplicationSoftPlcParameterProvider;

        /// <summary>
        /// Custom items of the device for the PLC.
        /// </summary>
        private IDevDescCustomItemsPlc devDescCustomItemsPlc;

        #endregion


        #region Ctor

        /// <summary>
        /// Initializes new instance of the <see cref="LesControllerDevice"/> class.
        /// </summary>
        public LesControllerDevice()
            : base()
        {
            // Both constructors run Init, so every instance holds a registered help provider until
            // Release unregisters it.
            this.Init();
        }


        /// <summary>
        /// Initializes new instance of the <see cref="LesControllerDevice"/> class.
        /// </summary>
        /// <param name="deviceObjectGuid">GUID of LES device.</param>
        public LesControllerDevice(Guid deviceObjectGuid)
            : base(deviceObjectGuid)
        {
            Init();

            // With no primary project open, SupportsSavingParValuesInCustomItems keeps its default
            // false. ReadFromConfigAuxillaryFile repeats the same check when the controller is
            // loaded from file.
            if (SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                int primaryProjectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                IMetaObject deviceDeviceMetaObject = SystemInstances.ObjectMgr.GetObjectToRead(primaryProjectHandle, DeviceObjectGuid);
                if ((deviceDeviceMetaObject != null) && (deviceDeviceMetaObject.Object != null))
                {
                    IDeviceObject softPlcDeviceObject = deviceDeviceMetaObject.Object as IDeviceObject;
                    // The flag is only ever raised here, never cleared. A device description
                    // without that custom item leaves the current value unchanged.
                    if (APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(softPlcDeviceObject).SupportsSavingParValuesInCustomItems)
                    {
                        this.SupportsSavingParValuesInCustomItems = true;
                    }
                }
            }
        }


        /// <summary>
        /// Releases all class depending external references.
        /// </summary>
        public override void Release()
        {
            // The base release runs first, then the provider created in Init is handed back to the
            // same factory it was registered with.
            base.Release();

            if (null != this.helpApplicationSoftPlcParameterProvider)
            {
                APEnvironment.EngineeringSystemProvider.HelpProviderFactory.UnRegister(this.helpApplicationSoftPlcParameterProvider);
            }
        }

        /// <summary>
        /// Creates and registers the help provider of the soft PLC parameters.
        /// </summary>
        private void Init()
        {
            // soft plc parameter
            helpApplicationSoftPlcParameterProvider = APEnvironment.LanrovelParameter.CreateHelpApplicationParameterProvider(this);
            // The provider is created with this controller as its argument and then registered.
            // Release is the counterpart that unregisters it.
            APEnvironment.EngineeringSystemProvider.HelpProviderFactory.Register(this.helpApplicationSoftPlcParameterProvider);
        }

        #endregion


        #region ILesControllerDevice Members

        /// <summary>
        /// Reading this property may trigger the one-time restore. It returns a new list holding
        /// the current device references, so callers can enumerate it while the dictionary changes.
        /// Adding to the returned list does not register a device; use AddSoftPlcParameterDevice
        /// for that.
        /// </summary>
        public List<ISoftPlcParameterDevice> SoftPlcParameterDevices
        {
            get
            {
                // No anticipatory operation: Get the PLC parameter objects if not already there.
                EnsureSoftPlcParameterDevicesRestored();

                return new List<ISoftPlcParameterDevice>(this.softPlcParameterDevices.Values);
            }
        }

        /// <summary>
        /// True: saving in device description custom items is supported by the controller.
        /// </summary>
        public bool SupportsSavingParValuesInCustomItems
        {
            get;
            set;
        }

        /// <summary>
        /// Has no logic of its own here. It is not written to or read from the auxiliary file by
        /// this class.
        /// </summary>
        public string LdpPackageFilePath
        {
            get;
            set;
        }

        /// <summary>
        /// Persisted as an optional attribute of the LesControllerDevice element and restored from
        /// it. An empty value is not written, so it reads back as null.
        /// </summary>
        public string HashOfLastLoadedLdp
        {
            get;
            set;
        }

        /// <summary>
        /// Time stamp of the soft plc parameter description.
        /// </summary>
        public long TimeStampSoftPlcParamDescription
        {
            // Assigned only from the auxiliary file, and defaults to 0 until then. It forms part
            // of the configuration and LDP file names that the dirty checks look for, so a new
            // time stamp points those checks at different files.
            get;
            private set;
        }

        /// <summary>
        /// Is the LES soft plc description file is dirty?
        /// </summary>
        public bool IsDirtySoftPlcParamDescription
        {
            get
            {
                // Is the file including the current time stamp existing?
                FileInfo lesSoftPlcParamDescFileInfo = new FileInfo(APEnvironment.LanrovelParameter.GetPlcProjectSoftPlcParameterConfigurationFileName(this.deviceObjectGuid, this.TimeStampSoftPlcParamDescription));
                // Dirty means no configuration file exists for the current device GUID and time
                // stamp. For example, after the time stamp changes, this returns true until a file
                // with the new name is written.
                return (!lesSoftPlcParamDescFileInfo.Exists);
            }
        }

        /// <summary>
        /// Is something to display in the GUI? If not the LDP file could be removed.
        /// </summary>
        public bool IsDirtySoftPlcParamDescriptionForDisplayTabPages
        {
            // Checks run in order. No soft PLC parameter support returns false, because there is
            // nothing to show. An existing merged LDP file also returns false. Otherwise the
            // result is true unless the vendor LDP file exists.
            get
            {
                // Is something to display in the GUI?
                if (!GetDevDescCustomItemsForPLC().SupportsSoftPlcParameters)
                {
                    return false;
                }

                // Use the merged LDP file to display something, if available.
                string mergedLdpFileNameForDisplayTabPages = APEnvironment.LanrovelParameter.GetMergedLdpFileNameForDisplayTabPages(this.deviceObjectGuid, this.TimeStampSoftPlcParamDescription);
                if (!string.IsNullOrEmpty(mergedLdpFileNameForDisplayTabPages) &&
                    File.Exists(mergedLdpFileNameForDisplayTabPages))
                {
                    return false;
                }

                // Is the configuration file from the device vendor available and will to be used to display something?
                string ldpFileNameForDisplayTabPages = APEnvironment.LanrovelParameter.GetLdpFileNameForDisplayTabPages(this.deviceObjectGuid, this.TimeStampSoftPlcParamDescription);
                // For example, if the vendor LDP name is empty, or it names a missing file, this
                // returns true, meaning the tab pages have no source to display from.
                return string.IsNullOrEmpty(ldpFileNameForDisplayTabPages) || (!File.Exists(ldpFileNameForDisplayTabPages));
            }
        }

        /// <summary>
        /// The soft PLC parameter description was changed so all concenring objects must change.
        /// </summary>
        public static event SoftPlcParameterDescriptiomStateIsUnvalidEventHandler SoftPlcParameterDescriptiomIsUnvalid;

        /// <summary>
        /// Static, so subscribers receive notifications from every controller instance and must use
        /// the sender or event args to tell them apart.
        /// </summary>
        public delegate void SoftPlcParameterDescriptiomStateIsUnvalidEventHandler(object sender, LesControllerDevice.EventArgsPlcParameterDescriptiomStateIsUnvalid e);

        /// <summary>
        /// Carries the controller whose soft PLC parameter description became invalid and the GUIDs
        /// of the affected devices. The list is stored as passed, not copied.
        /// </summary>
        internal class EventArgsPlcParameterDescriptiomStateIsUnvalid : EventArgs
        {
            private LesControllerDevice lesControllerDevice;
            public LesControllerDevice SoftPlcParameterDevice
            {
                get
                {
                    return this.lesControllerDevice;
                }
            }

            private List<Guid> deviceGuids;
            public List<Guid> DeviceGuids
            {
                get
                {
                    return this.deviceGuids;
                }
            }

            public EventArgsPlcParameterDescriptiomStateIsUnvalid(LesControllerDevice lesControllerDevice, List<Guid> deviceGuids)
            {
                this.lesControllerDevice = lesControllerDevice;
                this.deviceGuids = deviceGuids;
            }
        }

        /// <summary>
        /// Copied data of a LES controller device.
        /// </summary>
        public class CopiedLesControllerDeviceData : LesDevice.CopiedLesDeviceData
        {
            /// <summary>
            /// On a replace transfer these counters overwrite the target's own values, so index
            /// allocation for AXIS_REF and axis group entries continues from the copied state.
            /// </summary>
            public int NextIndexSoftPlcParameterAxisRef;
            public int NextIndexSoftPlcParameterAxisGroup;
            /// <summary>
            /// Filled by CopyLesDeviceData_oldParSetModel with the same device references the
            /// source controller holds.
            /// </summary>
            public Dictionary<Guid, ISoftPlcParameterDevice> SoftPlcParameterDevices = new Dictionary<Guid, ISoftPlcParameterDevice>();
            /// <summary>
            /// Each value is rebuilt through CreateNewSoftPlcParameter from the source parameter
            /// and value, and later written back by TransferAllSoftPlcParameters.
            /// </summary>
            public List<IParameterValue> SoftPlcParameterValues = new List<IParameterValue>();

            public CopiedLesControllerDeviceData()
            {
            }
        }


        /// <summary>
        /// Reload device description and create an new instance of Device for LES.
        /// </summary>
        public void ReloadDeviceFromLes()
        {
            // Parameters kept in ELREVIA parameters are rebuilt entirely from the reopened device,
            // so no values are copied out beforehand.
            if (this.StoreInElreviaParameters)
            {
                // ELREVIA path: the current LES device is deleted without saving any values,
                // because they are reloaded from the ELREVIA parameters by the synchronize step
                // below.
                if (null != this.Device)
                {
                    APEnvironment.EngineeringSystemProvider.DeviceManager.DeleteDevice(this.Device);
                }

                this.Device = null;

                // The null check after this call covers the case where Device is still null once
                // opening returns. Restore and synchronization are then skipped.
                LES_Adapter.Instance.OpenDeviceWithDeviceModules(this.DeviceObjectGuid);

                if (null != this.Device)
                {
                    // Soft PLC devices are made consistent before synchronizing, so that their
                    // parameters are included in the sync with the default parameter set 0.
                    this.EnsureSoftPlcDevicesConsistent();

                    this.SynchronizeLesParameterWithElreviaParameters(DefaultParameterSet);
                }
            }
            else
            {
                // Custom item path: values are saved into custom items before the device is
                // deleted so the reopened device can load them from there. If no Device is loaded,
                // the device is only opened.
                if (SupportsSavingParValuesInCustomItems)
                {
                    if (null != this.Device)
                    {
                        // 1. Parameter already loaded: Transfer the parameter values into the device description custom items.
                        this.SaveLesParameterIntoCustomItem();

                        // 2. Remove parameter value list from LES and reload from custom items.
                        APEnvironment.EngineeringSystemProvider.DeviceManager.DeleteDevice(this.Device);
                        // Device is cleared right after deletion so nothing refers to the deleted
                        // LES device while it is reopened.
                        this.Device = null;
                    }

                    LES_Adapter.Instance.OpenDeviceWithDeviceModules(this.DeviceObjectGuid);
                }
                else if (null != this.Device)
                {
                    // 1. Keep the parameter values.
                    LesDevice.CopiedLesDeviceData copiedLesDeviceData = this.CopyLesDeviceData_oldParSetModel();

                    // 2. Remove parameter value list from LES and reload.
                    APEnvironment.EngineeringSystemProvider.DeviceManager.DeleteDevice(this.Device);
                    // The values copied in step 1 survive the deletion because the copy holds its
                    // own parameter value objects.
                    this.Device = null;

                    // 3. Write basic parameters from the XML file into the LES instance.
                    this.TransferLesParameterValuesToDevice(copiedLesDeviceData.BaseParameterValues);

                    // 4. Write soft plc parameters from the XML file into the LES instance.
                    if (copiedLesDeviceData is LesControllerDevice.CopiedLesControllerDeviceData)
                    {
                        // CopyLesDeviceData_oldParSetModel in this class returns a
                        // CopiedLesControllerDeviceData, so this check passes for a plain
                        // controller. Reading SoftPlcParameterDevices here may still trigger the
                        // one-time restore.
                        APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.TransferAllSoftPlcParameters(this, this.SoftPlcParameterDevices, ((LesControllerDevice.CopiedLesControllerDeviceData)copiedLesDeviceData).SoftPlcParameterValues);
                    }
                }
            }
        }


        /// <summary>
        /// Looks the GUID up first. On a miss it runs the manager-wide restore once per project,
        /// guarded by the LES_Adapter flag, and then looks again. Unlike
        /// EnsureSoftPlcParameterDevicesRestored, it restores even when the dictionary already has
        /// entries. It returns null if the GUID is still absent.
        /// </summary>
        public ISoftPlcParameterDevice GetSoftPlcParameterDevice(Guid deviceObjectGuid)
        {
            ISoftPlcParameterDevice softPlcParameterDevice = null;
            if (this.softPlcParameterDevices.TryGetValue(deviceObjectGuid, out softPlcParameterDevice))
            {
                return softPlcParameterDevice;
            }

            // No anticipatory operation: Get the PLC parameter objects if not already there.
            if (!LES_Adapter.Instance.RestoreSoftMotionDevicesAfterNewProjectDone)
            {
                // The restore is expected to register devices back into this controller, which is
                // why the second lookup below can succeed.
                APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.RestoreAllSoftPlcParamDevice();

                LES_Adapter.Instance.RestoreSoftMotionDevicesAfterNewProjectDone = true;
            }

            if (this.softPlcParameterDevices.TryGetValue(deviceObjectGuid, out softPlcParameterDevice))
            {
                return softPlcParameterDevice;
            }

            return null;
        }


        /// <summary>
        /// Pure lookup. It returns null on a miss, with no restore and no change to the LES_Adapter
        /// flag.
        /// </summary>
        public ISoftPlcParameterDevice GetSoftPlcParameterDeviceWithoutRestore(Guid deviceObjectGuid)
        {
            ISoftPlcParameterDevice softPlcParameterDevice = null;
            if (this.softPlcParameterDevices.TryGetValue(deviceObjectGuid, out softPlcParameterDevice))
            {
                return softPlcParameterDevice;
            }

            return null;
        }


        /// <summary>
        /// Add a soft PLC parameter object to the list.
        /// </summary>
        /// <param name="softPlcParamDev"></param>
		public void AddSoftPlcParameterDevice(ISoftPlcParameterDevice softPlcParamDev)
        {
            // The first device registered for a GUID wins, and later ones with the same GUID are
            // silently dropped.
            if (false == this.softPlcParameterDevices.ContainsKey(softPlcParamDev.DeviceObjectGuid))
            {
                this.softPlcParameterDevices.Add(softPlcParamDev.DeviceObjectGuid, softPlcParamDev);
            }
        }


        /// <summary>
        /// Removing an unknown GUID is a no-op for the dictionary. The description and LES
        /// parameters are still marked dirty in every case.
        /// </summary>
        public void DeleteSoftPlcParameterDevice(Guid deviceObjectGuid)
        {
            if (this.softPlcParameterDevices.ContainsKey(deviceObjectGuid))
            {
                this.softPlcParameterDevices.Remove(deviceObjectGuid);
            }
            this.SetDirtySoftPlcParamDescription(deviceObjectGuid);
            this.SetDirtyLesParameter();
        }

        public bool HasSoftPlcParameterDevice(Guid deviceObjectGuid)
        {
            return this.softPlcParameterDevices.ContainsKey(deviceObjectGuid);
        }

        /// <summary>
        /// Save to aux. file.
        /// </summary>
        /// <param name="writer">XML file writer.</param>
        public override void StoreToConfigAuxillaryFile(XmlWriter writer)
        {
            // Attributes must be written straight after the start element, before the child list
            // element, as XmlWriter requires.
            writer.WriteStartElement(LesControllerDevice.XML_ELEMENT_LES_DEVICE_CONTROLLER); // 'LesControllerDevice'

            // Base LesDevice attributes come first, and ReadFromConfigAuxillaryFile reads them in
            // the same order.
            this.StoreToConfigAuxillaryFileWriteAttributes(writer);

            // LesControllerDevice
            writer.WriteAttributeString(LesControllerDevice.XML_ATTR_TIME_STAMP_SOFTPLC_PARAM_DESC, this.TimeStampSoftPlcParamDescription.ToString());
            // Integer counters are written with ToString and read back with int.Parse, so they
            // must stay within int range.
            writer.WriteAttributeString(LesControllerDevice.XML_ATTR_AXISREF_NEXT_INDEX, this.NextIndexSoftPlcParameterAxisRef.ToString());
            writer.WriteAttributeString(LesControllerDevice.XML_ATTR_AXISGROUP_NEXT_INDEX, this.NextIndexSoftPlcParameterAxisGroup.ToString());
            if (!string.IsNullOrEmpty(HashOfLastLoadedLdp))
            {
                writer.WriteAttributeString(LesControllerDevice.XML_ATTR_HASH_OF_LAST_LOADED_LDP, HashOfLastLoadedLdp);
            }                

            // soft plc parameter values
            writer.WriteStartElement(LesControllerDevice.XML_ELEMENT_SOFTPLC_PARAM_DEVICE_LIST); // 'SoftPlcParamDeviceList'
            {
                // Iterates the dictionary rather than the SoftPlcParameterDevices property, so
                // saving never triggers a restore. Each device writes its own SoftPlcParamDevice
                // element.
                foreach (ISoftPlcParameterDevice softPlcParamDevice in this.softPlcParameterDevices.Values)
                {
                    softPlcParamDevice.StoreToConfigAuxillaryFile(writer);
                }
            }
            writer.WriteEndElement();

            // Closes LesControllerDevice. ReadFromConfigAuxillaryFile stops reading when it
            // reaches this end tag.
            writer.WriteEndElement();
        }


        /// <summary>
        /// Load from auxillary file.
        /// </summary>
        /// <param name="reader">XML file reader.</param>
        public override void ReadFromConfigAuxillaryFile(XmlTextReader reader)
        {
            // Attributes must be read while the reader still sits on the start element, because
            // the loop below moves it forward.
            this.ReadFromConfigAuxillaryFileReadAttributes(reader);

            // A missing attribute makes GetAttribute return null, and Parse then throws. A
            // non-numeric value throws FormatException.
            this.TimeStampSoftPlcParamDescription = long.Parse(reader.GetAttribute(LesControllerDevice.XML_ATTR_TIME_STAMP_SOFTPLC_PARAM_DESC));
            this.NextIndexSoftPlcParameterAxisRef = int.Parse(reader.GetAttribute(LesControllerDevice.XML_ATTR_AXISREF_NEXT_INDEX));
            this.NextIndexSoftPlcParameterAxisGroup = int.Parse(reader.GetAttribute(LesControllerDevice.XML_ATTR_AXISGROUP_NEXT_INDEX));
            HashOfLastLoadedLdp = reader.GetAttribute(XML_ATTR_HASH_OF_LAST_LOADED_LDP);

            bool foundEndElement = false;
            // Reads forward until the closing LesControllerDevice tag and skips any other nodes.
            // Devices are appended to whatever the dictionary already holds.
            while ((false == foundEndElement) && reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name == LesControllerDevice.XML_ELEMENT_SOFTPLC_PARAM_DEVICE)
                        {
                            ISoftPlcParameterDevice softPlcParamDevice = APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.CreateSoftPlcParameterDevice(this);
                            // Each device reads its own element. Its GUID is known only
                            // afterwards, which is why it is added to the dictionary after
                            // reading.
                            softPlcParamDevice.ReadFromAuxillaryFile(reader);
                            this.softPlcParameterDevices.Add(softPlcParamDevice.DeviceObjectGuid, softPlcParamDevice);
                        }
                        break;

                    case XmlNodeType.EndElement:
                        if (reader.Name == LesControllerDevice.XML_ELEMENT_LES_DEVICE_CONTROLLER)
                        {
                            foundEndElement = true;
                        }
                        break;
                }
            }

            // A primary project must be open: its Handle is dereferenced here and below without a
            // null check. A missing object or a non-device object skips the custom item and
            // attribute reads.
            IDeviceObject deviceObject = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, this.deviceObjectGuid)?.Object as IDeviceObject;
            if (deviceObject != null)
            {
                this.ReadDeviceDescCustomsItems(deviceObject);
                this.ReadSomeDeviceAttributes(deviceObject);

                var selectableParameterSets = APEnvironment.LanrovelParameter.GetSelectableParameterSets(this.deviceObjectGuid);
                if (selectableParameterSets != null)
                {
                    // When no selectable parameter sets are returned, CountSelectableParameterSets
                    // keeps its previous value.
                    this.CountSelectableParameterSets = selectableParameterSets.Length;
                }
            }

            // Same custom item check as the GUID constructor, so a controller restored from file
            // also detects support for saving values in custom items.
            int primaryProjectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            IMetaObject deviceDeviceMetaObject = SystemInstances.ObjectMgr.GetObjectToRead(primaryProjectHandle, DeviceObjectGuid);
            if ((deviceDeviceMetaObject != null) && (deviceDeviceMetaObject.Object != null))
            {
                IDeviceObject softPlcDeviceObject = deviceDeviceMetaObject.Object as IDeviceObject;
                if (APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(softPlcDeviceObject).SupportsSavingParValuesInCustomItems)
                {
                    this.SupportsSavingParValuesInCustomItems = true;
                }
            }
        }

        /// <summary>
        /// The controller reports no online-change dependency for any parameter.
        /// </summary>
        public override bool CheckOnlineChangeParameterOnCihDependency()
        {
            return false;
        }

        /// <summary>
        /// Returns the soft PLC device whose block contains the index, or null when the index is
        /// not a soft PLC parameter or no device owns that block.
        /// </summary>
        public ISoftPlcParameterDevice GetSoftPlcParameterDeviceFromIndex(int index)
        {
            if (!APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.IsSoftPlcParameter(index))
            {
                return null;
            }

            // Indexes outside the AXIS_REF range are treated as axis group entries. The manager's
            // reported block size decides how the index is rounded.
            int indexCountFromOneEntry = -1;
            if (APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.IsAxisRefSoftPlcParameter(index))
            {
                indexCountFromOneEntry = APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.SoftPlcParameterAxisRefIndexCountForOneEntry;
            }
            else
            {
                indexCountFromOneEntry = APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.SoftPlcParameterAxisGroupIndexCountForOneEntry;
            }

            // Guards against a block size of -1 being reported by the manager. A zero size is not
            // guarded and would throw in the division below.
            if (indexCountFromOneEntry == -1)
            {
                return null;
            }            

            // Integer division rounds the index down to the start of its block. For example, with
            // a block size of 32, index 20500 gives 20500 / 32 = 640, and 640 * 32 = 20480.
            int baseIndex = ((index / indexCountFromOneEntry) * indexCountFromOneEntry);

            // Linear scan that returns the first device whose BaseIndex equals the block start.
            foreach(ISoftPlcParameterDevice softPlcParameterDevice in this.softPlcParameterDevices.Values)
            {
                if (softPlcParameterDevice.BaseIndex == baseIndex)
                {
                    return softPlcParameterDevice;
                }
            }

            return null;
        }

        /// <summary>
        /// Re-reads the custom items on every call and overwrites the cached field. Callers always
        /// get the current description, not a stale copy.
        /// </summary>
        public IDevDescCustomItemsPlc GetDevDescCustomItemsForPLC()
        {
            this.devDescCustomItemsPlc = APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(this.DeviceObjectGuid);
            return this.devDescCustomItemsPlc;
        }

        #endregion

        #region LES events
        /// <summary>
        /// Method called after responding (or receiving) ParameterResultEventArgs from the LES. 
        /// Set LES parameter as dirty regardless if it got a response or not, because the transfer can only be tried once.
        /// Also set Soft PLC parameters as dirty which are represented as lanrovel parameter and set this way constantly.
        /// </summary>
        /// <param name="e"></param>
        public void SetDirtyLesParameter(ParameterResultEventArgs e)
        {
            // Marks this controller's own LES parameters dirty first, whatever the result in the
            // event args.
            this.SetDirtyLesParameter();

            // Handle special case: SoftPLC parameters
            if (e.ParameterResult.Parameter is IIndexParameter)
            {
                // Finds the soft PLC device whose half-open range [BaseIndex, BaseIndex +
                // MaxCountParameters) contains the index. For example, BaseIndex 20480 with 32
                // parameters matches 20480..20511 but not 20512.
                int indexValue = ((IIndexParameter)e.ParameterResult.Parameter).Index;
                foreach (ISoftPlcParameterDevice softPlcParameterDevice in this.softPlcParameterDevices.Values)
                {
                    if ((indexValue >= softPlcParameterDevice.BaseIndex) &&
                        (indexValue < (softPlcParameterDevice.BaseIndex + softPlcParameterDevice.MaxCountParameters)))
                    {
                        softPlcParameterDevice.SetDirtyLesParameter();
                        // Only the first matching device is marked dirty, so ranges are assumed
                        // not to overlap.
                        break;
                    }
                }
            }
        }

        #endregion
        #region LesDevice

        /// <summary>
        /// Accepts only controller copies and throws for any other copied data. The base transfer
        /// runs first for every caller.
        /// </summary>
        public override bool TransferCopiedData(LesDevice.CopiedLesDeviceData copiedDevice, LesDevice.TransferCaller tranferCaller)
        {
            LesControllerDevice.CopiedLesControllerDeviceData copiedLesControllerDevice = copiedDevice as LesControllerDevice.CopiedLesControllerDeviceData;
            if (copiedLesControllerDevice == null)
            {
                throw new Exception("Type of copiedDevice is not CopiedLesFieledDeviceData in methode LesFieldDevice.TransferCopiedData");
            }

            bool result = base.TransferCopiedData(copiedDevice, tranferCaller);

            if (tranferCaller == LesDevice.TransferCaller.Replace)
            {
                // Only a Replace transfer takes over the counters and the device set. Other
                // callers keep the target's own soft PLC parameter devices.
                this.NextIndexSoftPlcParameterAxisGroup = copiedLesControllerDevice.NextIndexSoftPlcParameterAxisGroup;
                this.NextIndexSoftPlcParameterAxisRef = copiedLesControllerDevice.NextIndexSoftPlcParameterAxisRef;

                // Clearing first guarantees that Add cannot throw, since the source dictionary's
                // keys are already unique.
                this.softPlcParameterDevices.Clear();
                foreach (ISoftPlcParameterDevice item in copiedLesControllerDevice.SoftPlcParameterDevices.Values)
                {
                    this.softPlcParameterDevices.Add(item.DeviceObjectGuid, item);
                }

                // 1. Transfer soft plc parameter into soft plc param device/list.
                APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.TransferAllSoftPlcParameters(this, this.SoftPlcParameterDevices, copiedLesControllerDevice.SoftPlcParameterValues);
            }

            // The soft PLC parameter description is marked dirty with Guid.Empty for every
            // transfer caller, not just Replace.
            this.SetDirtySoftPlcParamDescription(Guid.Empty);

            return result;
        }


         /// <summary>
         /// Builds the copy that ReloadDeviceFromLes keeps while the LES device is deleted. Base
         /// parameter values are copied only when values are not stored in ELREVIA parameters.
         /// </summary>
         public override LesDevice.CopiedLesDeviceData CopyLesDeviceData_oldParSetModel()
        {
            // 1. Create new instance.
            LesControllerDevice.CopiedLesControllerDeviceData copiedLesControllerDeviceData = new LesControllerDevice.CopiedLesControllerDeviceData();

            // 2. Fill base data.
            if (!this.StoreInElreviaParameters)
            {
                base.CopyLesDeviceData_oldParSetModel(copiedLesControllerDeviceData, APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.SoftplcParameterMotionStartIndex, APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.SoftplcParameterMotionStartIndex);
            }

            // 3. Get all soft plc parameter values and times it in a list.
            ISoftPlcParamDeviceManager softPlcParamDevMgr = APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager;
            // GetAllSoftPlcParameterValues first ensures the devices are consistent, so taking a
            // copy can itself trigger a restore. Each value gets a fresh parameter object from the
            // manager.
            foreach (IParameterValue softPlcParamVal in this.GetAllSoftPlcParameterValues())
            {
                copiedLesControllerDeviceData.SoftPlcParameterValues.Add(softPlcParamDevMgr.CreateNewSoftPlcParameter(softPlcParamVal.Parameter, softPlcParamVal.Value));
            }

            // 4. Get base PLC parameter value.
            copiedLesControllerDeviceData.NextIndexSoftPlcParameterAxisGroup = this.NextIndexSoftPlcParameterAxisGroup;
            copiedLesControllerDeviceData.NextIndexSoftPlcParameterAxisRef = this.NextIndexSoftPlcParameterAxisRef;
            // Device references are shared with the copy, not cloned.
            foreach (ISoftPlcParameterDevice softPlcParameterDevice in this.softPlcParameterDevices.Values)
            {
                copiedLesControllerDeviceData.SoftPlcParameterDevices.Add(softPlcParameterDevice.DeviceObjectGuid, softPlcParameterDevice);
            }

            return copiedLesControllerDeviceData;
        }


         /// <summary>
         /// Base values are always saved. A soft PLC device saves only when its
         /// IsDirtyCustomItemTransfer flag is set.
         /// </summary>
         public override void SaveLesParameterIntoCustomItem()
        {
            base.SaveLesParameterIntoCustomItem();

            foreach (ISoftPlcParameterDevice softPlcParameterDevice in this.softPlcParameterDevices.Values)
            {
                if (softPlcParameterDevice.IsDirtyCustomItemTransfer)
                {
                    softPlcParameterDevice.SaveLesParameterIntoCustomItem();
                }
            }
        }


         /// <summary>
         /// Unlike saving, deletion applies to every soft PLC device, with no dirty check.
         /// </summary>
         public override void DeleteLesParameterCustomItem()
         {
             base.DeleteLesParameterCustomItem();

             foreach (ISoftPlcParameterDevice softPlcParameterDevice in this.softPlcParameterDevices.Values)
             {
                 softPlcParameterDevice.DeleteLesParameterCustomItem();
             }
         }


         /// <summary>
         /// The parameter set number goes only to the base class. Soft PLC devices synchronize
         /// without one.
         /// </summary>
         public override void SynchronizeLesParameterWithElreviaParameters(int numberParameterSet)
        {
            base.SynchronizeLesParameterWithElreviaParameters(numberParameterSet);

            foreach (ISoftPlcParameterDevice softPlcParameterDevice in this.softPlcParameterDevices.Values)
            {
                softPlcParameterDevice.SynchronizeLesParameterWithElreviaParameters();
            }
        }


         /// <summary>
         /// Load Lanrovel parameter values from device description custom items into the LES instance.
         /// </summary>
         /// <returns>True: successfully done.</returns>
         public override bool LoadLesParameterFromCustomItem()
         {
             try
             {
                 // The base result is ignored. Only an exception thrown in this block makes the
                 // method return false.
                 base.LoadLesParameterFromCustomItem();

                 // Restore first covers the first access after a new project. The consistency
                 // check then covers an empty dictionary even when the flag is already set.
                 this.EnsureSoftPlcParameterDevicesRestored();

                 this.EnsureSoftPlcDevicesConsistent();

                 foreach (ISoftPlcParameterDevice softPlcParameterDevice in this.softPlcParameterDevices.Values)
                 {
                     // If one device throws, the devices already handled keep their loaded values
                     // and the rest are skipped.
                     softPlcParameterDevice.LoadLesParameterFromCustomItemIntoLesDevice();
                 }

                 return true;
             }
             catch (Exception exc)
             {
                 // Every exception is reported to the user through the message service and turned
                 // into a false return.
                 SystemInstances.Engine.MessageService.Error(string.Format("An error occurs in methode LesControllerDevice.LoadLesParameterFromCustomItem\n\nError Message:\n{0}", exc.Message));
             }

             return false;
         }


        /// <summary>
        /// Load Lanrovel parameter values from ElreVia parameter into the LES instance.
        /// </summary>
        /// <param name="parameterSetNumber">ElreVia device parameter set number.</param>
        /// <returns>True: successfully done.</returns>
        public override bool LoadLesParameterFromElreviaParameter(int parameterSetNumber)
        {
            try
            {
                // Same sequence as LoadLesParameterFromCustomItem, but the values come from the
                // given ELREVIA parameter set.
                base.LoadLesParameterFromElreviaParameter(parameterSetNumber);

                this.EnsureSoftPlcParameterDevicesRestored();

                this.EnsureSoftPlcDevicesConsistent();

                foreach (ISoftPlcParameterDevice softPlcParameterDevice in this.softPlcParameterDevices.Values)
                {
                    softPlcParameterDevice.LoadLesParameterFromElreviaParameterIntoLesDevice();
                }

                return true;
            }
            catch (Exception exc)
            {
                SystemInstances.Engine.MessageService.Error(string.Format("An error occurs in methode LesControllerDevice.LoadLesParameterFromCustomItem\n\nError Message:\n{0}", exc.Message));
            }

            return false;
        }

        /// <summary>
        /// Only indexed parameters can be soft PLC parameters. All others are never ignored.
        /// </summary>
        protected override bool IgnoreParameter(IParameter parameter)
        {
            if (parameter is IIndexParameter)
            {
                return IgnoreParameter(((IIndexParameter)parameter).Index);
            }

            return false;
        }

        protected override bool IgnoreParameter(int index)
        {
            // The base class skips soft PLC indexes, which are handled by the soft PLC parameter
            // devices instead, as SetNewParameterValue shows.
            return APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.IsSoftPlcParameter(index);
        }

        /// <summary>
        /// The flag lives on the LES_Adapter singleton, so one controller running this marks the
        /// restore as done for all of them. When this dictionary already has entries, only the flag
        /// is set.
        /// </summary>
        private void EnsureSoftPlcParameterDevicesRestored()
        {
            // No anticipatory operation: Get the PLC parameter objects if not already there.
            if (!LES_Adapter.Instance.RestoreSoftMotionDevicesAfterNewProjectDone)
            {
                // If SoftPlcParameterDevices is already filled restoring has been performed before.
                if (this.softPlcParameterDevices.Count == 0)
                {
                    APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.RestoreAllSoftPlcParamDevice();
                }

                LES_Adapter.Instance.RestoreSoftMotionDevicesAfterNewProjectDone = true;
            }
        }

        /// <summary>
        /// Traditional soft axes via params 20480-22527: ensures that the soft PLC parameter devices are filled if the service soft PLC param config device (index -2)  should exist.
        /// </summary>
        public void EnsureSoftPlcDevicesConsistent()
        {
            // Any exception from reading the custom items or restoring is swallowed, so callers
            // continue with the devices already present.
            try
            {
                // Most probably some soft PLC param devices are already restored and sucessfully autoloaded (.ldp file -> check number of entries):
                // context: activation of new parameter set -> .par file does not contain any Lanrovel specific data.
                if (this.softPlcParameterDevices.Count > 0)
                {
                    return;
                }

                // If there might be some - restore them.
                if (!this.GetDevDescCustomItemsForPLC().SupportsSoftPlcParameters)
                {
                    return;
                }

                // Runs the manager-wide restore without setting the LES_Adapter flag, so the
                // one-time restore in other paths can still run later.
                APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.RestoreAllSoftPlcParamDevice();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Get a list of all parameter values.
        /// </summary>
        public List<IParameterValue> GetAllSoftPlcParameterValues()
        {
            // The consistency check runs first. The loop then reads SoftPlcParameterDevices, which
            // may also run the one-time restore.
            this.EnsureSoftPlcDevicesConsistent();

            // Values are concatenated device by device in dictionary order. An empty dictionary
            // gives an empty list.
            List<IParameterValue> softPlcParamVals = new List<IParameterValue>();
            foreach (ISoftPlcParameterDevice softPlcParameterDevice in this.SoftPlcParameterDevices)
            {
                softPlcParamVals.AddRange(softPlcParameterDevice.GetAllSoftPlcParameterValues());
            }

            return softPlcParamVals;
        }

        public override void SetNewParameterValue(IParameter lanrovelParameter, object value, int numberParameterSet)
        {
            // An indexed parameter in the soft PLC range goes to the manager, which receives every
            // soft PLC device of this controller. The parameter set number does not apply to that
            // path.
            if ((lanrovelParameter is IIndexParameter) && APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.IsSoftPlcParameter(((IIndexParameter)lanrovelParameter).Index))
            {
                APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.SetNewParameterValue(this.SoftPlcParameterDevices, lanrovelParameter, value);
            }
            else
            {
                // Every other parameter keeps base handling together with the parameter set
                // number.
                base.SetNewParameterValue(lanrovelParameter, value, numberParameterSet);
            }
        }

        #endregion


        #region Debug

        public override void Dump()
        {
            // The project path up to its last dot is the file name prefix. A path with no dot, or
            // with a dot only at position 0, gives lastIdx < 1 and writes nothing.
            int lastIdx = SystemInstances.Engine.Projects.PrimaryProject.Path.LastIndexOf('.');
            if (lastIdx < 1)
            {
                return;
            }

            // prepare file name
            IMetaObjectStub deviceObjectMetaObject = SystemInstances.ObjectMgr.GetMetaObjectStub(SystemInstances.Engine.Projects.PrimaryProject.Handle, this.deviceObjectGuid);
            if (deviceObjectMetaObject == null)
            {
                return;
            }

            // For example, project path Proj.project and device name PLC give
            // Proj.DumpLesControllerDevice_PLC.txt beside the project.
            string fileName = string.Format("{0}.DumpLesControllerDevice_{1}.txt", SystemInstances.Engine.Projects.PrimaryProject.Path.Substring(0, lastIdx), deviceObjectMetaObject.Name);
            // Any existing dump file with the same name is overwritten.
            StreamWriter streamWriter = new StreamWriter(fileName);
            if (streamWriter != null)
            {
                streamWriter.WriteLine("*********************************************************************");
                streamWriter.WriteLine("LesControllerDevice: " + deviceObjectMetaObject.Name);
                streamWriter.WriteLine("*********************************************************************");
                streamWriter.WriteLine();
            }

            // More than one saving type line can be written: ELREVIA storage and custom item
            // support are checked independently.
            if (this.StoreInElreviaParameters)
            {
                streamWriter.WriteLine("Saving type: StoreInElreviaParameters");
            }

            if (this.SupportsSavingParValuesInCustomItems)
            {
                streamWriter.WriteLine("Saving type: SupportsSavingParValuesInCustomItems");
            }

            // The auxiliary file line is written only when neither of the other two saving types
            // applies.
            if (!this.StoreInElreviaParameters && !this.SupportsSavingParValuesInCustomItems)
            {
                streamWriter.WriteLine("Saving type: Auxillary file");
            }

            streamWriter.WriteLine();

            // Each soft PLC device writes its own section to the same open writer.
            foreach (ISoftPlcParameterDevice softPlcParameterDevice in this.softPlcParameterDevices.Values)
            {
                softPlcParameterDevice.Dump(streamWriter);
            }

            // Closing flushes the buffered text to the file.
            streamWriter.Close();
        }


        #endregion
    }
}
