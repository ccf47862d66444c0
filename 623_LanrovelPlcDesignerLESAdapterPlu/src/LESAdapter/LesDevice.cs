/*
 * Keeps the parameter values of one project device object in step with a device opened in the LES
 * engineering system, which holds the live values. Values can also go into the device object's
 * ELREVIA parameter set under packed ids, or into an XML custom item named LesParameterValues on
 * the connector that has the LES adapter; in both cases they can be read back. A timestamp pair
 * per target tracks whether the auxiliary file or the custom item is out of date. The LES device
 * and its inserted modules are set from outside, and the Device setter also reloads the two safety
 * parameter id lists.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Core = PELTELOR.ElreVia.Core;
using _3S.ElreVia.ProjectCompare;

using DorsaVo.Common;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using Lanrovel.Model.Device;
using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Text;
using System.Xml;

using IElreviaParameter = PELTELOR.ElreVia.DeviceObject.IParameter;
using IParameter = Lanrovel.Engineering.Parameter.Contracts.Model.IParameter;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter
{
    public partial class LesDevice : ILesDevice
    {
        /// <summary>
        /// Name of the element that StoreToConfigAuxillaryFile writes around the Guid and TimeStamp
        /// attributes; public so the code that reads the auxiliary file can find this element
        /// before calling ReadFromConfigAuxillaryFile.
        /// </summary>
        public const string XML_ELEMENT_LES_DEVICE = "LesDevice";

        /// <summary>
        /// Attribute names are shared by the writer and the reader of the auxiliary file; renaming
        /// one without the other makes ReadFromConfigAuxillaryFileReadAttributes get null and
        /// throw.
        /// </summary>
        private const string XML_ATTR_GUID = "Guid";
        private const string XML_ATTR_TIME_STAMP_LES_PARAMETER = "TimeStamp";

        /// <summary>
        /// Written as the SchemaVersion attribute of the LesParameterValues root element;
        /// ReadParameterValuesFromXmlStream does not check it when reading.
        /// </summary>
        private const string CUSTOM_ITEM_PARAMETERVALUES_SCHEMA_VERSION = "1.0.0.0";

        /// <summary>
        /// Exact names of top-level sections in the device object's parameter set, matched by
        /// GetCodeListSection and GetObjectListSection.
        /// </summary>
        private const string SECTION_NAME_CODELIST = "Code list";
        private const string SECTION_NAME_OBJECTLIST = "Object list";
        /// <summary>
        /// Sets above 0 get this prefix with the set number appended, so set 3 is looked up as
        /// "Object list PS3"; set 0 uses "Object list".
        /// </summary>
        private const string SECTION_NAME_OBJECTLIST_MULTI_PS = "Object list PS";

        /// <summary>
        /// Bit masks tested against IParameter.Attributes. With Attributes 18 (16+2) a parameter is
        /// hidden and is rejected; with 2 it passes; with 0 it fails the writeable test.
        /// </summary>
        private const int PARAMETER_ATTRIBUTE_HIDDEN = 16;
        private const int PARAMETER_ATTRIBUTE_WRITEABLE = 2;

        /// <summary>
        /// Shared culture for Double, Single and DateTime text, both when writing custom items and
        /// when parsing them back, so a value such as 1.5 always appears as "1.5" whatever the
        /// user's regional settings.
        /// </summary>
        protected static CultureInfo cultureInfo_EN_US = new CultureInfo("en-US");

        /// <summary>
        /// true, solange SynchronizeLesParameterWithElreviaParameters das Geräteobjekt im Projekt speichert.
        /// </summary>
        public bool DeviceIsJustModifiedBySetObjectParameterChanged { get; set; }

        /// <summary>
        /// Starts at -1 instead of 0; the set numbers handled elsewhere in this class are 0 for the
        /// standard set and above 0 for further sets.
        /// </summary>
        public int ActiveSelectableParameterSetOnline { get; set; } = -1;

        /// <summary>
        /// LES-Device, in dem alle Geräteparameter liegen.
        /// </summary>
        protected IDevice device;

        /// <summary>
        /// Zeitstempel der Parameter beim letzten Lesen bzw. Speichern der Hilfsdatei.
        /// Weicht er von newTimeStampLesParameter ab, ist die Hilfsdatei veraltet.
        /// </summary>
        protected long oldTimeStampAuxillaryFile = 0L;

        /// <summary>
        /// Zeitstempel der Parameter beim letzten Speichern in das CustomItem.
        /// Weicht er von newTimeStampLesParameter ab, ist das CustomItem veraltet.
        /// </summary>
        protected long oldTimeStampCustomItemTransfer = 0L;

        /// <summary>
        /// Current parameter timestamp; restored from the auxiliary file and written back there,
        /// and compared with both old timestamps by the two IsDirty properties.
        /// </summary>
        protected long newTimeStampLesParameter = 0L;

        /// <summary>
        /// Key used to fetch the device object from the primary project; stays Guid.Empty with the
        /// parameterless constructor until ReadFromConfigAuxillaryFileReadAttributes parses it.
        /// </summary>
        protected Guid deviceObjectGuid = Guid.Empty;

        /// <summary>
        /// Item enthält die Informationen der DevDesc.xml, die ausschließlich in LES benötigt werden (z.B. die LXD-Datei).
        /// </summary>
        protected IDevDescCustomItemsLesDevice devDescCustomItems = null;

        /// <summary>
        /// Copy of the device object's Disable flag, taken by ReadSomeDeviceAttributes and exposed
        /// through IsDiabled.
        /// </summary>
        protected bool isDisabled = false;

        /// <summary>
        /// Filled by InitConstructor; DetermineStoreInElreviaParameters asks it which compiler
        /// version the primary project uses.
        /// </summary>
        protected ICompilerVersionManager4 compilerVersionManager;
        /// <summary>
        /// Shared parameter manager for reads and writes of LES values; some methods fetch their
        /// own local one from the same provider instead.
        /// </summary>
        protected IParameterManager parameterManager;

        /// <summary>
        /// Only read and written through LesDeviceDescriptionIsMissing; nothing in this class sets
        /// it on its own.
        /// </summary>
        private bool lesDeviceDescIsMissing = false;

        /// <summary>
        /// Inserted modules keyed by the guid of each module's device object; rebuilt by
        /// CreateNewDeviceModuleList or replaced wholesale by the two-argument SetDevice.
        /// </summary>
        private Dictionary<Guid, InsertedDeviceModule> deviceModules = new Dictionary<Guid, InsertedDeviceModule>();

        /// <summary>
        /// Names of LXD parameter groups; GetContentOfParameterGroup looks them up to fill the two
        /// id dictionaries below.
        /// </summary>
        protected static readonly string NAME_OF_SAFETY_PARAMETER_GROUP = "SafetyObjects";
        protected static readonly string NAME_OF_SAFETY_REALATED_GROUP = "SafetyRelated";


        // Parameter der LXD-Parametergruppe SafetyObjects
        //  __ LxdParameterGroup SafetyObjects
        //  |__ LxdObjectRef Param_1
        //  |__ LxdObjectRef Param_2
        private Dictionary<string, object> safetyParameterIdList = new Dictionary<string, object>();

        // Parameter der LXD-Parametergruppe SafetyRelated
        //  __ LxdParameterGroup SafetyRelated
        //  |__ LxdObjectRef Param_1
        //  |__ LxdObjectRef Param_2
        private Dictionary<string, object> safetyRelatedParameterIdList = new Dictionary<string, object>();

        /// <summary>
        /// Leaves deviceObjectGuid empty; ReadFromConfigAuxillaryFile is the path that later sets
        /// the guid and reads the device data.
        /// </summary>
        public LesDevice()
        {
            InitConstructor();
        }

        /// <summary>
        /// Constructs for an existing device object: the guid is stored first because every lookup
        /// below depends on it.
        /// </summary>
        public LesDevice(Guid deviceObjectGuid)
        {
            InitConstructor();

            this.deviceObjectGuid = deviceObjectGuid;
            // The null-conditional access turns a missing object into null, so the custom items,
            // name, disabled flag and set counts simply keep their defaults.
            IDeviceObject deviceObject = Core.SystemInstances.ObjectMgr.GetObjectToRead(Core.SystemInstances.Engine.Projects.PrimaryProject.Handle, this.deviceObjectGuid)?.Object as IDeviceObject;
            if (deviceObject != null)
            {
                ReadDeviceDescCustomsItems(deviceObject);
                ReadSomeDeviceAttributes(deviceObject);

                // Number of selectable parameter sets the parameter service reports for this
                // device; a null array leaves CountSelectableParameterSets at 0.
                Lanrovel.PlcDesigner.Parameter.Contracts.SelectableParSetData[] selParSets = APEnvironment.LanrovelParameter.GetSelectableParameterSets(this.deviceObjectGuid);
                if (selParSets != null)
                {
                    CountSelectableParameterSets = selParSets.Length;
                }
                // Restores the set last chosen for editing; a negative result means no choice is
                // stored, and ActiveSelectableParameterSet then stays at 0, the standard set.
                int selParSetIdLastEditSelection = OptionHelper.GetEditableParSet(deviceObjectGuid);
                if (selParSetIdLastEditSelection >= 0)
                {
                    ActiveSelectableParameterSet = selParSetIdLastEditSelection;
                }
            }
        }

        /// <summary>
        /// Shared by both constructors. The explicit cast to ICompilerVersionManager4 throws
        /// InvalidCastException if the system instance does not implement that interface.
        /// </summary>
        private void InitConstructor()
        {
            this.DeviceIsJustModifiedBySetObjectParameterChanged = false;
            this.compilerVersionManager = (ICompilerVersionManager4)Core.Components.ComponentManager.Singleton.InstanceFactory.
                GetSystemInstance<ICompilerVersionManager>();
            // Caches the provider's parameter manager in the field used by the filter, read and
            // synchronisation methods.
            this.parameterManager = APEnvironment.EngineeringSystemProvider.ParameterManager;
        }

        #region create, open and delete Device and DeviceModules in LES


        /// <summary>
        /// Deletes the LES device through the device manager; the device field and the module
        /// dictionary keep their values.
        /// </summary>
        public virtual void Release()
        {
            if (this.Device != null)
            {
                APEnvironment.EngineeringSystemProvider.DeviceManager.DeleteDevice(this.Device);
            }
        }

        public Guid DeviceObjectGuid => deviceObjectGuid;

        public IDevDescCustomItemsLesDevice DevDescCustomItems
        {
            get { return this.devDescCustomItems; }
            set { this.devDescCustomItems = value; }
        }

        /// <summary>
        /// Opens the device on first use through the adapter, which is expected to hand the result
        /// back through SetDevice; if opening fails the method still returns null.
        /// </summary>
        public IDevice GetDeviceFromLes()
        {
            if (this.device == null)
            {
                LES_Adapter.Instance.OpenDeviceWithDeviceModules(this.DeviceObjectGuid);
            }

            return device;
        }

        /// <summary>
        /// Lookup by the module's device object guid; an unknown guid gives null instead of
        /// throwing.
        /// </summary>
        public IInsertedDeviceModule GetLesDeviceModule(Guid guidDeviceModule)
        {
            if (this.deviceModules.TryGetValue(guidDeviceModule, out InsertedDeviceModule insertedDeviceModule))
            {
                return insertedDeviceModule;
            }

            return null;
        }
        #endregion

        #region Device Info

        /// <summary>
        /// Reads the LES-only data from the device description via the connector that carries the
        /// LES parameter list. Without a primary project, object or such connector, the previous
        /// devDescCustomItems stays in place.
        /// </summary>
        public void ReadDeviceDescCustomsItems(IDeviceObject devObj)
        {
            if (Core.SystemInstances.Engine.Projects.PrimaryProject == null)
                return;

            if (devObj != null)
            {
                IConnector conLesParameterList = APEnvironment.LanrovelLesAdapter.GetConnectorWithLesParameterList(devObj);
                if (conLesParameterList != null)
                {
                    this.devDescCustomItems = APEnvironment.LanrovelLesAdapter.ReadDevDescCustomItemsLesDevice(conLesParameterList);
                }
            }
        }

        /// <summary>
        /// Copies the disabled flag and the project name of the device object; skipped when there
        /// is no primary project or object.
        /// </summary>
        protected void ReadSomeDeviceAttributes(IDeviceObject devObj)
        {
            if (Core.SystemInstances.Engine.Projects.PrimaryProject == null)
                return;

            if (devObj != null)
            {
                this.isDisabled = devObj.Disable;
                this.DeviceName = devObj.MetaObject.Name;
            }
        }

        /// <summary>
        /// The device is assigned before the group lookups because GetContentOfParameterGroup reads
        /// this.Device; swapping the order would fill the safety lists from the previous device.
        /// </summary>
        public void SetDevice(IDevice device)
        {
            this.device = device;

            // Get Informations of the SafetyObjektGroups available for this Device
            GetContentOfParameterGroup(NAME_OF_SAFETY_PARAMETER_GROUP, this.safetyParameterIdList);
            GetContentOfParameterGroup(NAME_OF_SAFETY_REALATED_GROUP, this.safetyRelatedParameterIdList);
        }

        /// <summary>
        /// A null dictionary keeps the current modules; otherwise the caller's dictionary is held
        /// by reference, not copied.
        /// </summary>
        public void SetDevice(IDevice device, Dictionary<Guid, InsertedDeviceModule> deviceModules)
        {
            this.SetDevice(device);

            if (deviceModules != null)
            {
                this.deviceModules = deviceModules;
            }
        }

        /// <summary>
        /// Same effect as SetDevice; assigning null empties both safety lists because
        /// GetContentOfParameterGroup clears before it checks for a device.
        /// </summary>
        public IDevice Device
        {
            get { return this.device; }
            set 
            {
                this.device = value;

                // Get Informations of the SafetyObjektGroups available for this Device
                GetContentOfParameterGroup(NAME_OF_SAFETY_PARAMETER_GROUP, this.safetyParameterIdList);
                GetContentOfParameterGroup(NAME_OF_SAFETY_REALATED_GROUP, this.safetyRelatedParameterIdList);
            }
        }

        public bool LesDeviceDescriptionIsMissing
        {
            get { return lesDeviceDescIsMissing; }
            set { lesDeviceDescIsMissing = value; }
        }

        public string DeviceName { get; set; }

        #endregion Device Info

        #region DirtyFlags

        /// <summary>
        /// Dirty while the timestamp last saved to the auxiliary file differs from the current one:
        /// old 5 and new 7 gives true, and ClearDirtyAuxillaryFile makes old equal new.
        /// </summary>
        public bool IsDirtyAuxillaryFile => !(this.oldTimeStampAuxillaryFile == this.newTimeStampLesParameter);

        /// <summary>
        /// Same test against the timestamp of the last custom item transfer;
        /// SaveLesParameterIntoCustomItem returns early while this is false.
        /// </summary>
        public bool IsDirtyCustomItemTransfer => !(this.oldTimeStampCustomItemTransfer == this.newTimeStampLesParameter);

        public long TimeStampLesParameter => this.newTimeStampLesParameter;

        #endregion DirtyFlags

        /// <summary>
        /// Mirrors the device object's Disable flag read by ReadSomeDeviceAttributes; can also be
        /// set directly.
        /// </summary>
        public bool IsDiabled
        {
            get { return this.isDisabled; }
            set { this.isDisabled = value; }
        }

        /// <summary>
        /// Ab ELREVIA 2.5.9 werden alle Parameterwerte des Geräts in der ELREVIA-Parameterliste des PLC-Projekts abgelegt.
        /// </summary>
        public bool StoreInElreviaParameters => DetermineStoreInElreviaParameters();

        /// <summary>
        /// A parameter qualifies only when it is not hidden and is writeable. parResult stays null
        /// when the attribute test fails; otherwise it holds the LES value even when the verified
        /// check then returns false. Any exception returns false.
        /// </summary>
        public bool IsParameterForParameterSetFile(IParameter parameter, bool checkVerifiedFlag, out IParameterResult parResult)
        {
            parResult = null;
            try
            {
                if (((int)parameter.Attributes & PARAMETER_ATTRIBUTE_HIDDEN) == PARAMETER_ATTRIBUTE_HIDDEN ||
                    ((int)parameter.Attributes & PARAMETER_ATTRIBUTE_WRITEABLE) != PARAMETER_ATTRIBUTE_WRITEABLE)
                {
                    return false;
                }

                // Reads from the LES device; with checkVerifiedFlag true, a value that LES has not
                // verified excludes the parameter.
                parResult = parameterManager.Read(parameter, ParameterValueDataSource.Device);
                if (checkVerifiedFlag && !parResult.ParameterValue.IsVerified)
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Set-aware variant: the attribute filter is the same, but the value comes from the LES
        /// device or from the ELREVIA parameter section depending on the set number.
        /// </summary>
        public bool IsParameterForParameterSetFile(IDeviceObject deviceObject, IParameter parameter, bool checkVerifiedFlag, int numberParameterSet, out IParameterResult parResult)
        {
            parResult = null;
            try
            {
                if (((int)parameter.Attributes & PARAMETER_ATTRIBUTE_HIDDEN) == PARAMETER_ATTRIBUTE_HIDDEN ||
                    ((int)parameter.Attributes & PARAMETER_ATTRIBUTE_WRITEABLE) != PARAMETER_ATTRIBUTE_WRITEABLE)
                {
                    return false;
                }

                // The active set's values live in the LES device. Other sets are read back from
                // their ELREVIA parameter section.
                if (numberParameterSet == ActiveSelectableParameterSet)
                {
                    parResult = parameterManager.Read(parameter, ParameterValueDataSource.Device);
                }
                else
                {
                    parResult = GetParameterValueFromElreviaParameter(deviceObject, parameter, numberParameterSet);
                }

                if (checkVerifiedFlag && !parResult.ParameterValue.IsVerified)
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a LES value for one set from its stored ELREVIA parameter, looked up by the
        /// packed id from GetElreviaParId.
        /// </summary>
        public IParameterResult GetParameterValueFromElreviaParameter(IDeviceObject deviceObject, IParameter parameter, int numberParameterSet)
        {
            long parId = GetElreviaParId(parameter, numberParameterSet);
            IElreviaParameter elreviaParameter = (deviceObject.DeviceParameterSet as IParameterSet5).GetParameter(parId);
            IParameterResult parameterResult = null;

            if (elreviaParameter != null)
            {
                bool error = false;
                // The ELREVIA value is converted first by its IEC base type. If LES rejects the
                // result, it is printed with en-US and parsed again as the type of the current LES
                // value. This is how, for example, a REAL stored for an LREAL parameter still
                // arrives.
                object value = GetConvertedValueFromElreviaParameter(elreviaParameter.Value, elreviaParameter.BaseType, parameter.ValueDataType, out error);
                // CreateParameterValue validates against the LES parameter; IsValid false means
                // the converted type or range does not fit, which triggers the retry below.
                IParameterValue parameterValue = parameterManager.CreateParameterValue(parameter, value);
                if (!parameterValue.IsValid && value != null)
                {
                    // Floating values are printed with en-US so that GetConvertedValueFromString,
                    // which parses Double and Single with en-US, reads them back; 1.5 stays "1.5"
                    // and does not become "1,5".
                    String newValueStr = value.ToString();
                    if (value is Double)
                    {
                        newValueStr = ((Double)value).ToString(cultureInfo_EN_US);
                    }
                    if (value is Single)
                    {
                        newValueStr = ((Single)value).ToString(cultureInfo_EN_US);
                    }

                    // The current LES value is read only to learn its runtime type, which becomes
                    // the target TypeCode of the second conversion.
                    parameterResult = parameterManager.Read(parameter, ParameterValueDataSource.Device);
                    bool error2;
                    value = GetConvertedValueFromString(newValueStr, Type.GetTypeCode(parameterResult.ParameterValue.Value.GetType()), out error2);
                    // If the second conversion also fails, the first, invalid value is what goes
                    // into the result.
                    if (!error2)
                    {
                        parameterValue = parameterManager.CreateParameterValue(parameter, value);
                    }
                }
                // Wrapped in the local ParameterResult, which reports Device as its source and no
                // error.
                parameterResult = new ParameterResult(parameter, parameterValue);
            }
            else
            {
                // Without a ELREVIA entry for that set, the current LES value is returned as a
                // fallback.
                parameterResult = parameterManager.Read(parameter, ParameterValueDataSource.Device);
            }

            return parameterResult;
        }

        /// <summary>
        /// Parameters listed in the SafetyObjects group are saved whatever their attributes, so a
        /// hidden, read-only safety parameter still counts. Others need writeable and not hidden.
        /// Any exception, such as a null Id, gives false.
        /// </summary>
        public bool IsParameterForSaving(IParameter parameter)
        {
            try
            {
                if (this.safetyParameterIdList == null || !this.safetyParameterIdList.ContainsKey(parameter.Id.IdString))
                {
                    if (((int)parameter.Attributes & PARAMETER_ATTRIBUTE_HIDDEN) == PARAMETER_ATTRIBUTE_HIDDEN ||
                        ((int)parameter.Attributes & PARAMETER_ATTRIBUTE_WRITEABLE) != PARAMETER_ATTRIBUTE_WRITEABLE)
                    {
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Like IsParameterForSaving but hidden parameters pass: only the writeable bit is
        /// required, again with SafetyObjects entries exempt.
        /// </summary>
        public bool IsParameterForCopy(IParameter parameter)
        {
            try
            {
                if (this.safetyParameterIdList == null || !this.safetyParameterIdList.ContainsKey(parameter.Id.IdString))
                {
                    if (((int)parameter.Attributes & PARAMETER_ATTRIBUTE_WRITEABLE) != PARAMETER_ATTRIBUTE_WRITEABLE)
                    {
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        #region Config auxillary file

        /// <summary>
        /// Produces a single empty element such as LesDevice with Guid and TimeStamp attributes;
        /// subclasses can override to add content.
        /// </summary>
        public virtual void StoreToConfigAuxillaryFile(XmlWriter writer)
        {
            writer.WriteStartElement(XML_ELEMENT_LES_DEVICE);
            StoreToConfigAuxillaryFileWriteAttributes(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Attributes are read first because they set deviceObjectGuid, which the object lookup
        /// below needs.
        /// </summary>
        public virtual void ReadFromConfigAuxillaryFile(XmlTextReader reader)
        {
            ReadFromConfigAuxillaryFileReadAttributes(reader);

            IDeviceObject deviceObject = Core.SystemInstances.ObjectMgr.GetObjectToRead(Core.SystemInstances.Engine.Projects.PrimaryProject.Handle, this.deviceObjectGuid)?.Object as IDeviceObject;
            if (deviceObject != null)
            {
                ReadDeviceDescCustomsItems(deviceObject);
                ReadSomeDeviceAttributes(deviceObject);
            }
        }

        protected void StoreToConfigAuxillaryFileWriteAttributes(XmlWriter writer)
        {
            // Guid in its default "D" format and the timestamp as a decimal long; the reader
            // parses both back with new Guid and long.Parse.
            writer.WriteAttributeString(XML_ATTR_GUID, this.DeviceObjectGuid.ToString());
            writer.WriteAttributeString(XML_ATTR_TIME_STAMP_LES_PARAMETER, this.TimeStampLesParameter.ToString());
        }

        protected void ReadFromConfigAuxillaryFileReadAttributes(XmlTextReader reader)
        {
            // Throws if either attribute is missing or malformed, since new Guid and long.Parse do
            // not accept null or bad text.
            this.deviceObjectGuid = new Guid(reader.GetAttribute(XML_ATTR_GUID));
            this.newTimeStampLesParameter = long.Parse(reader.GetAttribute(XML_ATTR_TIME_STAMP_LES_PARAMETER));

            // Both dirty flags are cleared: a timestamp just read from the auxiliary file is
            // treated as already stored in the file and in the custom item.
            ClearDirtyAuxillaryFile();
            ClearDirtyCustomItemTransfer();

            // Restores the last edit selection again, because the guid has only now become known;
            // a negative value keeps the current set.
            int selParSetIdLastEditSelection = OptionHelper.GetEditableParSet(this.deviceObjectGuid);
            if (selParSetIdLastEditSelection >= 0)
            {
                ActiveSelectableParameterSet = selParSetIdLastEditSelection;
            }
        }

        #endregion Config auxillary file

        /// <summary>
        /// true: die Parameter werden nicht in der ELREVIA-Parameterliste abgelegt.
        /// </summary>
        public bool IgnoreDetermineStoreInElreviaParameters { get; set; }

        /// <summary>
        /// Decides by the compiler version of the primary project.
        /// IgnoreDetermineStoreInElreviaParameters overrides to false before any version check.
        /// </summary>
        private bool DetermineStoreInElreviaParameters()
        {
            if (IgnoreDetermineStoreInElreviaParameters)
                return false;

            Version elreviaVersion = null;
            if (Core.SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                elreviaVersion = this.compilerVersionManager.CompilerVersionToUse(Core.SystemInstances.Engine.Projects.PrimaryProject.Handle);
            }

            // With no primary project, or when no compiler version is set, values are not stored
            // in ELREVIA parameters.
            if (elreviaVersion == null)
            {
                return false;
            }
            else
            {
                // Only Minor and Build are compared: Minor 4 gives false, Minor 6 gives true, and
                // with Minor 5, Build 8 gives false while Build 9 gives true.
                if (elreviaVersion.Minor < 5)
                {
                    return false;
                }
                else
                {
                    if (elreviaVersion.Minor > 5)
                    {
                        return true;
                    }
                    else
                    {
                        if (elreviaVersion.Build <= 8)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
        }



        /// <summary>
        /// numberParameterSet=0 Standard, >0 für Multipar.
        /// </summary>
        public virtual void SynchronizeLesParameterWithElreviaParameters(int numberParameterSet)
        {
            // If no LES device is attached, one open attempt is made; if that still leaves none,
            // the method returns without touching the project.
            if (this.Device == null)
            {
                LES_Adapter.Instance.OpenDeviceWithDeviceModules(this.DeviceObjectGuid);
                if (this.Device == null)
                {
                    return;
                }
            }

            // Outer guard: any failure outside the modify block is reported through the message
            // service instead of propagating.
            try
            {
                if (Core.SystemInstances.Engine.Projects.PrimaryProject != null)
                {
                    int projectHandle = Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;

                    // Sorted by a key of index or code in the high 16 bits and subindex in the low
                    // 16, so writes run in ascending order; index 0x2000 subindex 1 gives key
                    // 0x20000001.
                    SortedList<UInt32, IIndexParameter> indexParameters = new SortedList<UInt32, IIndexParameter>();
                    SortedList<UInt32, ICodeParameter> codeParameters = new SortedList<UInt32, ICodeParameter>();

                    foreach (IParameter parameter in parameterManager.GetParameters(this.Device))
                    {
                        // Only parameters that pass IsParameterForSaving and are not excluded by a
                        // subclass through IgnoreParameter are synchronised.
                        if (IsParameterForSaving(parameter) && !IgnoreParameter(parameter))
                        {
                            if (parameter is IIndexParameter)
                            {
                                IIndexParameter indexParameter = parameter as IIndexParameter;
                                UInt32 id = (UInt32)((indexParameter.Index << 16) + indexParameter.SubIndex);
                                try
                                {
                                    // A second parameter with the same key makes Add throw; the
                                    // empty catch keeps the first one and goes on.
                                    indexParameters.Add(id, indexParameter);
                                }
                                catch
                                { };
                            }
                            else
                            {
                                if (parameter is ICodeParameter)
                                {
                                    ICodeParameter codeParameter = parameter as ICodeParameter;
                                    // Code parameters get their own list with the same key layout,
                                    // so a code and an index with equal numbers do not collide.
                                    UInt32 id = (UInt32)((codeParameter.Code << 16) + codeParameter.SubCode);
                                    try
                                    {
                                        codeParameters.Add(id, codeParameter);
                                    }
                                    catch
                                    { };
                                }
                            }
                        }
                    }

                    IMetaObject deviceObjectMetaObject = null;
                    bool transferMessagesToElrevia = false;
                    try
                    {
                        // The device object is checked out for modification; the finally block
                        // below hands it back with SetObject whenever this call succeeded.
                        deviceObjectMetaObject = Core.SystemInstances.ObjectMgr.GetObjectToModify(projectHandle, this.DeviceObjectGuid);
                        IDeviceObject deviceObject = deviceObjectMetaObject.Object as IDeviceObject;

                        IParameterSet5 parameterSet5 = deviceObject.DeviceParameterSet as IParameterSet5;
                        if (parameterSet5 != null)
                        {
                            // Sections are looked up before anything is written; a missing section
                            // is only created when parameters of that kind exist.
                            IParameterSection2 section_CodeList = GetCodeListSection(parameterSet5);
                            IParameterSection2 section_ObjectList = GetObjectListSection(parameterSet5, numberParameterSet);

                            if (section_CodeList == null)
                            {
                                if (codeParameters.Count > 0)
                                {
                                    CreateCodeListSection(deviceObject, parameterSet5);
                                }
                            }

                            if (section_ObjectList == null)
                            {
                                if (indexParameters.Count > 0)
                                {
                                    section_ObjectList = CreateIndexListSection(deviceObject, parameterSet5, numberParameterSet);
                                }
                            }

                            // Alle ELREVIA-Parameter merken; was danach übrig bleibt, hat in LES keinen Wert und wird gelöscht
                            Dictionary<long, IElreviaParameter> elreviaParameters = new Dictionary<long, IElreviaParameter>();
                            // Collects every ELREVIA parameter of this set, both index and code
                            // ids, read from bits 24..27; each one the loops below do not claim is
                            // deleted afterwards.
                            foreach (IElreviaParameter parameter in parameterSet5)
                            {
                                if (GetParameterSetNumberFromElreviaParId(parameter.Id) == numberParameterSet)
                                {
                                    elreviaParameters.Add(parameter.Id, parameter);
                                }
                            }

                            /***
                            * Die Liste aller gültigen IIndexparameter werden durchlaufen
                            **/
                            foreach (IIndexParameter indexParameter in indexParameters.Values)
                            {
                                // Only values that are non-null and verified are written; for an
                                // unverified value the id stays in the map, so its stored ELREVIA
                                // parameter is removed below.
                                IParameterValue parameterValue = parameterManager.Read(indexParameter, ParameterValueDataSource.Device).ParameterValue;

                                if (parameterValue.Value != null && parameterValue.IsVerified)
                                {
                                    long parId = GetElreviaParId(indexParameter, numberParameterSet);

                                    // Ids are removed from the map before writing, so a failed
                                    // write still keeps the ELREVIA parameter from being deleted
                                    // below.
                                    if (elreviaParameters.ContainsKey(parId))
                                    {
                                        elreviaParameters.Remove(parId);
                                        // WriteElreviaParameter returning true marks that the
                                        // change has to be reported when the object is handed
                                        // back.
                                        if (WriteElreviaParameter(deviceObject, parameterSet5, parameterSet5.GetParameter(parId), indexParameter, parameterValue.Value, 0) == true)
                                        {
                                            transferMessagesToElrevia = true;
                                        }
                                    }
                                    else
                                    {
                                        // The -1 is passed through to AddAndWriteElreviaParameter
                                        // unchanged. If no object-list section existed and there
                                        // were no index parameters, section_ObjectList can still
                                        // be null here.
                                        if (AddAndWriteElreviaParameter(deviceObject, parameterSet5, section_ObjectList, indexParameter, -1,
                                            GetElreviaParId(indexParameter, numberParameterSet), parameterValue.Value) != null)
                                        {
                                            transferMessagesToElrevia = true;
                                        }
                                    }
                                }
                            }

                            // Access-/AccessSingle-Parameters
                            foreach (ICodeParameter codeParameter in codeParameters.Values)
                            {
                                // Same pass for code parameters, using the code-list flag in their
                                // packed ids.
                                IParameterValue parameterValue = parameterManager.Read(codeParameter, ParameterValueDataSource.Device).ParameterValue;

                                if (parameterValue.Value != null && parameterValue.IsVerified)
                                {
                                    long parId = GetElreviaParId(codeParameter, numberParameterSet);

                                    if (elreviaParameters.ContainsKey(parId))
                                    {
                                        elreviaParameters.Remove(parId);
                                        if (WriteElreviaParameter(deviceObject, parameterSet5, parameterSet5.GetParameter(parId), codeParameter, parameterValue.Value, 0) == true)
                                        {
                                            transferMessagesToElrevia = true;
                                        }
                                    }
                                    else
                                    {
                                        // New code parameters are passed the object-list section
                                        // as their target section.
                                        if (AddAndWriteElreviaParameter(deviceObject, parameterSet5, section_ObjectList, codeParameter, -1,
                                            GetElreviaParId(codeParameter, numberParameterSet), parameterValue.Value) != null)
                                        {
                                            transferMessagesToElrevia = true;
                                        }
                                    }
                                }
                            }

                            // Each id still in the map has no usable LES value for this set.
                            foreach (long parId in elreviaParameters.Keys)
                            {
                                // Parameter, die nur im Elrevia vorhanden sind, werden gelöscht
                                parameterSet5.RemoveParameter(parId);
                            }

                            // Deletions count as a change even when no write reported one.
                            if (elreviaParameters.Count > 0)
                            {
                                transferMessagesToElrevia = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A CannotModifyWhileComparingException is dropped without a message;
                        // every other exception is shown to the user.
                        if (!(ex is CannotModifyWhileComparingException))
                        {
                            Core.SystemInstances.Engine.MessageService.Error(ex.Message);
                        }
                    }
                    finally
                    {
                        // An editor is passed to SetObject only when exactly one is open on the
                        // object; with none or several, null is passed.
                        if (deviceObjectMetaObject != null)
                        {
                            IEditor[] editors = Core.SystemInstances.Engine.EditorManager.GetEditors(deviceObjectMetaObject);
                            IEditor editor = null;
                            if (editors.Length == 1)
                            {
                                editor = editors[0];
                            }

                            // Raised just for the duration of SetObject so handlers reacting to
                            // the object change can tell it came from this synchronisation; it is
                            // reset right after.
                            this.DeviceIsJustModifiedBySetObjectParameterChanged = true;
                            Core.SystemInstances.ObjectMgr.SetObject(deviceObjectMetaObject, transferMessagesToElrevia, editor);
                            this.DeviceIsJustModifiedBySetObjectParameterChanged = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Core.SystemInstances.Engine.MessageService.Error(ex.Message);
            }
        }

        /// <summary>
        /// Searches top-level sections only and returns the first exact, case-sensitive name match,
        /// or null.
        /// </summary>
        public static IParameterSection2 GetObjectListSection(IParameterSet5 parameterSet, int psNumber)
        {
            String sectionName = psNumber == 0 ? SECTION_NAME_OBJECTLIST : SECTION_NAME_OBJECTLIST_MULTI_PS + psNumber;
            foreach (IParameterSection2 section in parameterSet.GetTopLevelSections())
            {
                if (section.Name == sectionName)
                {
                    return section;
                }
            }
            return null;
        }

        /// <summary>
        /// Same search for the single code-list section shared by all sets.
        /// </summary>
        public static IParameterSection2 GetCodeListSection(IParameterSet5 parameterSet)
        {
            foreach (IParameterSection2 section in parameterSet.GetTopLevelSections())
            {
                if (section.Name == SECTION_NAME_CODELIST)
                {
                    return section;
                }
            }
            return null;
        }

        /// <summary>
        /// Any parameter that is not an IIndexParameter is cast to ICodeParameter; another kind
        /// would throw InvalidCastException.
        /// </summary>
        private long GetElreviaParId(IParameter par, int parameterSetNumber)
        {
            if (par is IIndexParameter)
            {
                return GetElreviaParId((IIndexParameter)par, parameterSetNumber);
            }
            else
            {
                return GetElreviaParId((ICodeParameter)par, parameterSetNumber);
            }
        }

        private long GetElreviaParId(IIndexParameter par, int parameterSetNumber)
        {
            return GetElreviaParId(par.Index, par.SubIndex, parameterSetNumber);
        }

        /// <summary>
        /// Bit 28 (0x10000000) is set in every packed id; bit 29 (0x20000000) is added on top only
        /// for code parameters.
        /// </summary>
        private const long BASE_INDEX_LIST_ID = 1 << 28;
        private const long BASE_CODE_LIST_ID = 1 << 29;

        /// <summary>
        /// Berechnung von Elreviaparameternummern
        /// 
        /// Index bzw. Code ab Bit 8, SubIndex bzw. SubCode in Bit 0..7,
        /// Parametersatznummer ab Bit 24, Bit 28 kennzeichnet die Objektliste, Bit 29 die Codeliste.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="subIndex"></param>
        /// <param name="parameterSetNumber">0 => Standardparametersatz; &gt;0 = Multiple-Parameter-Set</param>
        /// <returns></returns>
        public long GetElreviaParId(int index, int subIndex, int parameterSetNumber)
        {
            // A set number above 15 is cut back to 15. Only bits 24..27 are read back by
            // GetParameterSetNumberFromElreviaParId, so the usable range there is 0..15.
            if (parameterSetNumber > 15)
            {
                parameterSetNumber = 15;
            }

            // Because + binds tighter than |, the sum is formed first and the flag ORed on. Index
            // 0x2000, subindex 1, set 2: 0x200000 + 1 + 0x2000000 = 0x2200001, then OR 0x10000000
            // gives 0x12200001.
            return (((long)index) << 8) + subIndex + (((long)parameterSetNumber) << 24) | BASE_INDEX_LIST_ID;
        }

        private long GetElreviaParId(ICodeParameter par, int parameterSetNumber)
        {
            // ORs bit 29 onto the index-style id, so code ids carry both flags: code 5, subcode 2,
            // set 0 gives 0x500 + 2 = 0x502, then 0x30000502.
            return GetElreviaParId(par.Code, par.SubCode, parameterSetNumber) | BASE_CODE_LIST_ID;
        }

        /// <summary>
        /// Decides solely from bit 29: clear means an index parameter, set means a code parameter.
        /// </summary>
        private bool IsElreviaParIdIndex(long parId, int parameterSetNumber)
        {
            return (parId & BASE_CODE_LIST_ID) == 0;
        }

        public int GetIndexOrCodeFromElreviaParId(long parId)
        {
            // This reverses the packing in GetElreviaParId. For example, 0x12200001 gives index
            // 0x2000.
            return Convert.ToInt32((parId >> 8) & 0xFFFF);
        }

        /// <summary>
        /// Low byte of the id; for 0x12200001 this is 1.
        /// </summary>
        public int GetSubIndexOrSubCodeFromElreviaParId(long parId)
        {
            return Convert.ToInt32((parId & 0xFF));
        }

        /// <summary>
        /// Bits 24..27: for 0x12200001, shifting right by 24 gives 0x12 and masking with 0xF leaves
        /// set 2.
        /// </summary>
        public int GetParameterSetNumberFromElreviaParId(long parId)
        {
            return Convert.ToInt32((parId >> 24) & 0xF);
        }


        /// <summary>
        /// Maps a .NET TypeCode to an IEC type name with a "std:" prefix; byte arrays and other
        /// objects map to STRING, and codes such as Char or Decimal give null.
        /// </summary>
        private static string GetIecDataType(TypeCode typeCode)
        {
            try
            {
                switch (typeCode)
                {
                    case TypeCode.SByte: return "std:SINT";
                    case TypeCode.Int16: return "std:INT";
                    case TypeCode.Int32: return "std:DINT";
                    case TypeCode.Int64: return "std:LINT";
                    case TypeCode.Byte: return "std:BYTE";
                    case TypeCode.Boolean: return "std:BOOL";
                    case TypeCode.UInt16: return "std:WORD";
                    case TypeCode.UInt32: return "std:DWORD";
                    case TypeCode.UInt64: return "std:ULINT";
                    case TypeCode.Double: return "std:LREAL";
                    case TypeCode.Single: return "std:REAL";
                    case TypeCode.String: return "std:STRING";
                    case TypeCode.DateTime: return "std:DATE_AND_TIME";
                    case TypeCode.Object: return "std:STRING";
                    default: return null;
                }
            }
            catch (Exception ex)
            {
                Core.SystemInstances.Engine.MessageService.Error(
                    String.Format("An error occurs in methode LesDevice.GetConvertedValueFromString.\n\nError Message:\n{0}", ex.Message));
            }
            return null;
        }

        /// <summary>
        /// Reads the device object without modifying it and returns the ELREVIA parameters whose
        /// ids have the code-list bit clear.
        /// </summary>
        public IElreviaParameter[] GetAllElreviaParameterFromLesParameter(int parameterSetNumber)
        {
            List<IElreviaParameter> elreviaParameter = new List<IElreviaParameter>();

            int projectHandle = Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;
            IDeviceObject deviceObject = Core.SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, this.DeviceObjectGuid).Object as IDeviceObject;

            IParameterSet5 parameterSet5 = deviceObject.DeviceParameterSet as IParameterSet5;
            foreach (IElreviaParameter parameter in parameterSet5)
            {
                if (IsElreviaParIdIndex(parameter.Id, parameterSetNumber))
                {
                    elreviaParameter.Add(parameter);
                }
            }

            return elreviaParameter.ToArray();
        }

        /// <summary>
        /// Copies stored ELREVIA values of one set back into the LES device. Returns false only
        /// when no LES device is attached; per-parameter problems become messages and the result is
        /// still true.
        /// </summary>
        public virtual bool LoadLesParameterFromElreviaParameter(int parameterSetNumber)
        {
            if (this.Device == null)
            {
                return false;
            }

            int projectHandle = Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;
            IDeviceObject deviceObject = Core.SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, this.DeviceObjectGuid).Object as IDeviceObject;

            IParameterSet5 parameterSet5 = deviceObject.DeviceParameterSet as IParameterSet5;
            IIndexParameterManager indexParameterManager = APEnvironment.EngineeringSystemProvider.IndexParameterManager;
            ICodeParameterManager codeParameterManager = APEnvironment.EngineeringSystemProvider.CodeParameterManager;

            foreach (IElreviaParameter parameter in parameterSet5)
            {
                // Index ids are considered only when their set bits match; an index id with no
                // matching LES parameter is skipped without a message, unlike the code branch
                // below.
                if (IsElreviaParIdIndex(parameter.Id, parameterSetNumber))
                {
                    if (GetParameterSetNumberFromElreviaParId(parameter.Id) == parameterSetNumber)
                    {
                        int index = GetIndexOrCodeFromElreviaParId(parameter.Id);
                        int subIndex = GetSubIndexOrSubCodeFromElreviaParId(parameter.Id);

                        IIndexParameter indexParameter = indexParameterManager.GetIndexParameter(this.Device, index, subIndex);
                        if (indexParameter != null)
                        {
                            IParameterResult parameterResult = indexParameterManager.Read(indexParameter, ParameterValueDataSource.Device);
                            try
                            {
                                IParameterValue lesParameterValue = null;

                                bool error = false;
                                object value = GetConvertedValueFromElreviaParameter(
                                    parameter.Value,
                                    parameter.BaseType,
                                    parameterResult.Parameter.ValueDataType,
                                    out error);
                                // A conversion error is reported with the index in hex, so index
                                // 0x2000 subindex 1 appears as "0x2000:1"; nothing is written for
                                // it.
                                if (error)
                                {
                                    LesMessage mesg = new LesMessage(
                                        String.Format(Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.StoringValueDataTypeErrorPleaseSave,
                                        String.Format("0x{0:X4}:{1}", index, subIndex), parameter.Value, parameter.BaseType
                                        ), Severity.Error, DeviceObjectGuid);
                                    Core.SystemInstances.MessageStorage.AddMessage(LES_Adapter.LesMesgCategory, mesg);
                                }
                                else
                                {
                                    lesParameterValue = indexParameterManager.CreateParameterValue(indexParameter, value);
                                    // Same second attempt as in
                                    // GetParameterValueFromElreviaParameter: print with en-US,
                                    // then parse as the runtime type of the current LES value.
                                    if (!lesParameterValue.IsValid && value != null) // falscher Datatyp
                                    {
                                        String newValueStr = value.ToString();
                                        if (value is Double)
                                        {
                                            newValueStr = ((Double)value).ToString(cultureInfo_EN_US);
                                        }
                                        else
                                        {
                                            if (value is Single)
                                            {
                                                newValueStr = ((Single)value).ToString(cultureInfo_EN_US);
                                            }
                                        }

                                        bool error2 = false;
                                        value = GetConvertedValueFromString(newValueStr, Type.GetTypeCode(parameterResult.ParameterValue.Value.GetType()), out error2);
                                        if (!error2)
                                        {
                                            lesParameterValue = indexParameterManager.CreateParameterValue(indexParameter, value);
                                        }
                                    }

                                    // Writes only when the LES value is unverified or differs, so
                                    // unchanged values cause no write.
                                    if (!parameterResult.ParameterValue.IsVerified ||
                                        parameterResult.ParameterValue.Compare(lesParameterValue) != 0)
                                    {
                                        indexParameterManager.Write(lesParameterValue, ParameterValueDataSource.Device);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                LesMessage mesg = new LesMessage(
                                    String.Format(Resources.StoringParameterCompare, index, subIndex, ex.Message), Severity.Error, DeviceObjectGuid);
                                Core.SystemInstances.MessageStorage.AddMessage(LES_Adapter.LesMesgCategory, mesg);
                            }
                        }
                    }
                }
                else
                {
                    // Access-/AccessSingle-Parameters
                    if (GetParameterSetNumberFromElreviaParId(parameter.Id) == parameterSetNumber)
                    {
                        // Code ids are decoded with the same bit positions as index ids; a missing
                        // code parameter is reported below.
                        int code = GetIndexOrCodeFromElreviaParId(parameter.Id);
                        int subcode = GetSubIndexOrSubCodeFromElreviaParId(parameter.Id);
                        ICodeParameter codeParameter = codeParameterManager.GetCodeParameter(this.Device, code, subcode);
                        if (codeParameter != null)
                        {
                            IParameterResult parameterResult = codeParameterManager.Read(codeParameter, ParameterValueDataSource.Device);
                            try
                            {
                                bool error = false;

                                object value = GetConvertedValueFromElreviaParameter(
                                    parameter.Value,
                                    parameter.BaseType,
                                    parameterResult.Parameter.ValueDataType,
                                    out error);
                                if (error)
                                {
                                    LesMessage mesg = new LesMessage(
                                        String.Format(Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.StoringValueDataTypeErrorPleaseSave,
                                        String.Format("C{0}:{1}", code, subcode), parameter.Value, parameter.BaseType
                                        ), Severity.Error, DeviceObjectGuid);
                                    Core.SystemInstances.MessageStorage.AddMessage(LES_Adapter.LesMesgCategory, mesg);
                                }
                                else
                                {
                                    // Code parameters get no second conversion attempt; an invalid
                                    // value is compared and written as it is.
                                    IParameterValue lesParameterValue = codeParameterManager.CreateParameterValue(codeParameter, value);
                                    if (!parameterResult.ParameterValue.IsVerified ||
                                        parameterResult.ParameterValue.Compare(lesParameterValue) != 0)
                                    {
                                        codeParameterManager.Write(lesParameterValue, ParameterValueDataSource.Device);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                LesMessage mesg = new LesMessage(
                                    String.Format(Resources.StoringParameterCompare, code, subcode, ex.Message), Severity.Error, DeviceObjectGuid);
                                Core.SystemInstances.MessageStorage.AddMessage(LES_Adapter.LesMesgCategory, mesg);
                            }
                        }
                        else
                        {
                            LesMessage mesg = new LesMessage(
                                String.Format(Resources.StoringParameterNotExist, code, subcode), Severity.Error, DeviceObjectGuid);
                            Core.SystemInstances.MessageStorage.AddMessage(LES_Adapter.LesMesgCategory, mesg);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Resets every savable parameter to its default; parameters without a default are left as
        /// they are, and IgnoreParameter is not consulted here.
        /// </summary>
        public virtual void LoadDefaults()
        {
            if (this.Device == null)
            {
                return;
            }

            IParameterManager parameterManager = APEnvironment.EngineeringSystemProvider.ParameterManager;

            foreach (IParameter parameter in parameterManager.GetParameters(this.Device))
            {
                if (IsParameterForSaving(parameter))
                {
                    if (parameter.DefaultValue != null)
                    {
                        parameterManager.Write(
                            parameterManager.CreateParameterValue(parameter, parameter.DefaultValue),
                            ParameterValueDataSource.Device);
                    }
                }
            }
        }


        /// <summary>
        /// Writes one changed LES value into the ELREVIA parameter of the given set, updating the
        /// existing entry or adding one.
        /// </summary>
        public virtual void SetNewParameterValue(IParameter lanrovelParameter, object value, int numberParameterSet)
        {
            // Nur wenn die Parameter im ELREVIA-Projekt abgelegt werden, wird der Wert in die ELREVIA-Parameterliste übernommen.
            if (!StoreInElreviaParameters)
            {
                return;
            }

            if (Core.SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                int projectHandle = Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;

                IMetaObject deviceObjectMetaObject = null;
                bool transferMessagesToElrevia = false;
                bool isObjectToReleaseToModify = false;
                try
                {
                    // Notes whether the object was already checked out; only a checkout made by
                    // this call is released in the finally block, so an outer caller's checkout
                    // stays open.
                    if (!LES_Adapter.Instance.IsObjectToModify(this.DeviceObjectGuid))
                    {
                        isObjectToReleaseToModify = true;
                    }

                    deviceObjectMetaObject = LES_Adapter.Instance.GetObjectToModify(projectHandle, this.DeviceObjectGuid);
                    if (deviceObjectMetaObject == null)
                    {
                        // No object to modify means nothing is written; the finally block then has
                        // nothing to release.
                        return;
                    }

                    IDeviceObject deviceObject = deviceObjectMetaObject.Object as IDeviceObject;
                    IParameterSet5 parameterSet5 = deviceObject.DeviceParameterSet as IParameterSet5;
                    if (parameterSet5 != null)
                    {
                        long parId = GetElreviaParId(lanrovelParameter, numberParameterSet);

                        IElreviaParameter elreviaParameter = parameterSet5.GetParameter(parId);
                        if (elreviaParameter != null)
                        {
                            object valueOld = elreviaParameter.Value;
                            transferMessagesToElrevia = WriteElreviaParameter(deviceObject, parameterSet5, elreviaParameter, lanrovelParameter, value, 0);
                        }
                        else
                        {
                            // A new entry goes into the object-list section of its set, which is
                            // created first if the set has none yet.
                            IParameterSection2 section_ObjectList = GetObjectListSection(parameterSet5, numberParameterSet);
                            if (section_ObjectList == null)
                            {
                                section_ObjectList = CreateIndexListSection(deviceObject, parameterSet5, numberParameterSet);
                            }

                            elreviaParameter = AddAndWriteElreviaParameter(deviceObject, parameterSet5, section_ObjectList,
                                lanrovelParameter, -1, parId, value);
                            transferMessagesToElrevia = true;
                        }
                    }

                    // Returning inside try still runs the finally block, which hands the object
                    // back with the computed transfer flag.
                    return;
                }
                catch (Exception ex)
                {
                    if (!(ex is CannotModifyWhileComparingException))
                    {
                        Core.SystemInstances.Engine.MessageService.Error(ex.Message);
                    }
                }
                finally
                {
                    if (isObjectToReleaseToModify && deviceObjectMetaObject != null)
                    {
                        LES_Adapter.Instance.SetObject(deviceObjectMetaObject.ObjectGuid, transferMessagesToElrevia);
                    }
                }
            }
        }

        /// <summary>
        /// Swaps the LES device behind this object: saves copyable values, deletes the device, then
        /// reopens it, reads the custom items again and writes the values back. Returns null with
        /// error set when no device was attached; otherwise returns this.
        /// </summary>
        public virtual LesDevice ReplaceLesDevice(IConnector conLesNewDevice, out bool error)
        {
            error = false;

            if (this.Device == null)
            {
                error = true;
                return null;
            }

            // Parameterwerte des bisherigen Devices sichern
            LesDevice.CopiedLesDeviceData copiedDevice = this.CopyLesDeviceData_oldParSetModel();

            APEnvironment.EngineeringSystemProvider.DeviceManager.DeleteDevice(this.Device);
            // Assigning null through the property also empties both safety id lists until a new
            // device is set.
            this.Device = null;

            bool declareLdpAsNotLoaded = false;
            LesControllerDevice lesControllerDevice = this as LesControllerDevice;
            // For a controller with a merged LDP the device is not reopened here; the LDP is
            // marked unloaded instead, and a still-missing device is then not an error.
            if (lesControllerDevice != null && lesControllerDevice.DevDescCustomItems.WithMergedLdp)
            {
                APEnvironment.LanrovelParameter.DeleteLdpFileNameForDisplayTabPages(this.DeviceObjectGuid);
                ((LesControllerDevice)this).HashOfLastLoadedLdp = null;
                declareLdpAsNotLoaded = true;
            }
            else
            {
                LES_Adapter.Instance.OpenDeviceWithDeviceModules(this.DeviceObjectGuid);
            }

            LesDevice lesDevice = this;

            IDeviceObject deviceObject = Core.SystemInstances.ObjectMgr.GetObjectToRead(Core.SystemInstances.Engine.Projects.PrimaryProject.Handle, this.deviceObjectGuid)?.Object as IDeviceObject;
            if (deviceObject != null)
            {
                ReadDeviceDescCustomsItems(deviceObject);
            }

            if (lesDevice != null && lesDevice.Device != null)
            {
                // TransferCopiedData returns true when every value was written, so false here sets
                // error.
                if (lesDevice.TransferCopiedData(copiedDevice, TransferCaller.Replace) == false)
                {
                    error = true;
                }

                IDevDescCustomItemsPlc devDescCustItemsPlc = APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(this.DeviceObjectGuid);
                // The custom item is written only where the PLC supports it and values are not
                // already kept in ELREVIA parameters.
                if (devDescCustItemsPlc != null && devDescCustItemsPlc.SupportsSavingParValuesInCustomItems && !StoreInElreviaParameters)
                {
                    SaveLesParameterIntoCustomItem();
                }

                PlugInMain plugInMain = (PlugInMain)APEnvironment.LanrovelLesAdapter;
                // Notifies listeners that the LES device of this object changed; the second guid
                // is passed as empty.
                plugInMain.FireEventLesDeviceChanged(lesDevice.DeviceObjectGuid, Guid.Empty, lesDevice.Device);
            }
            else
            {
                if (!declareLdpAsNotLoaded)
                {
                    error = true;

                    // With the device still missing after reopening, the user gets a message
                    // naming the new connector's device object and the LXD file type and version
                    // from the custom items.
                    LesMessage mesg = null;
                    if (lesDevice != null)
                    {
                        mesg = new LesMessage(
                            String.Format(Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.ParameterSetCouldNotBeUpdatedMissingLxdFile,
                            conLesNewDevice.GetDeviceObject().MetaObject.Name, lesDevice.DevDescCustomItems.LxdFile.LxdFileEncodedType, lesDevice.DevDescCustomItems.LxdFile.LxdFileVersion),
                            Severity.Error, lesDevice.DeviceObjectGuid);
                    }
                    else
                    {
                        mesg = new LesMessage(
                            String.Format(Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.UpdateDeviceTransferGeneralError, conLesNewDevice.GetDeviceObject().MetaObject.Name),
                            Severity.Error, lesDevice.DeviceObjectGuid);
                    }
                    Core.SystemInstances.MessageStorage.AddMessage(LES_Adapter.LesMesgCategory, mesg);
                }
            }

            return lesDevice;
        }

        /// <summary>
        /// The range start int.MaxValue and end int.MinValue exclude nothing: every index is either
        /// below the start or above the end, so all copyable values are kept.
        /// </summary>
        public LesDevice.CopiedLesDeviceData CopyAllParameterValuesForUpdatingDevice()
        {
            LesDevice.CopiedLesDeviceData copiedData = new LesDevice.CopiedLesDeviceData();

            this.CopyLesDeviceData_oldParSetModel(copiedData, int.MaxValue, int.MinValue);
            return copiedData;
        }


        /// <summary>
        /// Virtual entry point; subclasses can override it to pass a real index range to exclude.
        /// </summary>
        public virtual LesDevice.CopiedLesDeviceData CopyLesDeviceData_oldParSetModel()
        {
            LesDevice.CopiedLesDeviceData copiedData = new LesDevice.CopiedLesDeviceData();

            this.CopyLesDeviceData_oldParSetModel(copiedData, int.MaxValue, int.MinValue);
            return copiedData;
        }
        /// <summary>
        /// Opens the device each time, then collects verified values of copyable parameters. Index
        /// parameters inside [ignoreIndexRangeStart, ignoreIndexRangeLast] are skipped, so with
        /// 0x5000..0x5FFF, 0x5100 is dropped and 0x2000 kept; code parameters are never
        /// range-filtered.
        /// </summary>
        protected void CopyLesDeviceData_oldParSetModel(LesDevice.CopiedLesDeviceData copiedData, int ignoreIndexRangeStart, int ignoreIndexRangeLast)
        {
            LES_Adapter.Instance.OpenDeviceWithDeviceModules(this.DeviceObjectGuid);

            if (this.Device != null)
            {
                // CopyParameter
                foreach (IParameter parameter in APEnvironment.EngineeringSystemProvider.ParameterManager.GetParameters(this.Device))
                {
                    if (IsParameterForCopy(parameter))
                    {
                        if (!(parameter is IIndexParameter) ||
                            ((IIndexParameter)parameter).Index < ignoreIndexRangeStart ||
                            ((IIndexParameter)parameter).Index > ignoreIndexRangeLast)
                        {
                            IParameterResult parameterResult = APEnvironment.EngineeringSystemProvider.ParameterManager.Read(parameter, ParameterValueDataSource.Device);
                            if (parameterResult.ParameterValue.IsVerified)
                            {
                                copiedData.BaseParameterValues.Add(parameterResult.ParameterValue);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes saved values into the current LES device, matching them by parameter Id. Returns
        /// true when no write failed, and also when no device could be opened and nothing was
        /// written.
        /// </summary>
        public bool TransferLesParameterValuesToDevice(List<IParameterValue> parameters)
        {
            bool error = false;
            try
            {
                IParameterManager parameterManager = APEnvironment.EngineeringSystemProvider.ParameterManager;
                // Fetched only for the device name shown in the messages below.
                IMetaObjectStub deviceMetaObject = Core.SystemInstances.ObjectMgr.GetMetaObjectStub(Core.SystemInstances.Engine.Projects.PrimaryProject.Handle, this.DeviceObjectGuid);

                LES_Adapter.Instance.OpenDeviceWithDeviceModules(this.DeviceObjectGuid);

                if (this.Device != null)
                {
                    // Set while writing so the adapter can ignore the value-change notifications
                    // these writes cause; the finally block turns it off again.
                    LES_Adapter.Instance.IgnoreParameterValueChanges = true;

                    // Alle Parameterwerte in das Device schreiben
                    foreach (IParameterValue parValue in parameters)
                    {
                        if (IsParameterForCopy(parValue.Parameter))
                        {
                            IParameter destPar = parameterManager.GetParameter(this.Device, parValue.Parameter.Id);
                            if (destPar != null)
                            {
                                try
                                {
                                    parameterManager.Write(parameterManager.CreateParameterValue(destPar, parValue.Value),
                                        ParameterValueDataSource.Device);
                                }
                                catch (Exception)
                                {
                                    // The first failure clears the LES message category so only
                                    // this run's messages remain; later failures just add to it.
                                    if (!error)
                                    {
                                        Core.SystemInstances.MessageStorage.ClearMessages(LES_Adapter.LesMesgCategory);
                                    }
                                    error = true;

                                    LesMessage mesg = null;
                                    mesg = new LesMessage(
                                        String.Format(Resources.DeviceWriteParameterError, parValue.Parameter.ToString(), deviceMetaObject.Name),
                                        Severity.Information, this.DeviceObjectGuid);
                                    Core.SystemInstances.MessageStorage.AddMessage(LES_Adapter.LesMesgCategory, mesg);
                                }
                            }
                            else
                            {
                                if (!error)
                                {
                                    Core.SystemInstances.MessageStorage.ClearMessages(LES_Adapter.LesMesgCategory);
                                }
                                error = true;

                                LesMessage mesg = null;
                                mesg = new LesMessage(
                                    String.Format(Resources.DeviceMissingParameter, parValue.Parameter.ToString(), deviceMetaObject.Name),
                                    Severity.Information, this.DeviceObjectGuid);
                                Core.SystemInstances.MessageStorage.AddMessage(LES_Adapter.LesMesgCategory, mesg);
                            }
                        }
                    }

                    // Marks the LES parameters as changed after the writes.
                    SetDirtyLesParameter();
                }
            }
            finally
            {
                LES_Adapter.Instance.IgnoreParameterValueChanges = false;
            }

            return !error;
        }

        /// <summary>
        /// Transfers the saved values and returns true when every write succeeded; the caller
        /// argument lets overrides act differently for copy and replace.
        /// </summary>
        public virtual bool TransferCopiedData(CopiedLesDeviceData copiedDevice, TransferCaller tranferCaller)
        {
            bool error = this.TransferLesParameterValuesToDevice(copiedDevice.BaseParameterValues);

            SetDirtyLesParameter();

            return error;
        }

        /// <summary>
        /// Refills one safety id dictionary from the named LXD parameter group. Clearing comes
        /// first so ids of a previous device never survive. Keys come from
        /// LesParameterId.CreateIdString, matching parameter.Id.IdString; a duplicate object
        /// reference in a group makes Dictionary.Add throw.
        /// </summary>
        private void GetContentOfParameterGroup(string parameterGroupName, Dictionary<string, object> parameterIdList)
        {
            parameterIdList.Clear();

            if (this.Device == null)
                return;

            LXDDevice lxdDevice = APEnvironment.EngineeringSystemProvider.LxdDescriptionManager.GetLxd(this.Device);
            if (lxdDevice != null && lxdDevice.ParameterGroupList != null)
            {
                LXDParameterGroup lxdPgroup = lxdDevice.ParameterGroupList.GetParameterGroup(parameterGroupName);
                if (lxdPgroup != null && lxdPgroup.Objects != null)
                {
                    foreach (LXDObjectRef lxdObjectRef in lxdPgroup.Objects)
                    {
                        parameterIdList.Add(LesParameterId.CreateIdString(lxdObjectRef.Index, lxdObjectRef.SubIndex), lxdObjectRef);
                    }
                }
            }
        }

        /// <summary>
        /// True only when the parameter's id string is one of the SafetyObjects group entries.
        /// </summary>
        public bool IsSafetyParameter(IParameter parameter)
        {
            if (this.safetyParameterIdList == null || this.safetyParameterIdList.ContainsKey(parameter.Id.IdString) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same test against the SafetyRelated group entries.
        /// </summary>
        public bool IsRelatedSafteyParameter(IParameter parameter)
        {
            if (this.safetyRelatedParameterIdList == null || this.safetyRelatedParameterIdList.ContainsKey(parameter.Id.IdString) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Baugruppen (DeviceModules) am Gerät, mit der Guid des jeweiligen Geräteobjekts als Schlüssel.
        /// </summary>
        public List<InsertedDeviceModule> DeviceModules => new List<InsertedDeviceModule>(deviceModules.Values);

        /// <summary>
        /// Rebuilds the module dictionary from the first connector that has a LES adapter. Each
        /// child connector is paired with the slot at the same position, so there must be at least
        /// as many slots as child connectors or the array access throws.
        /// </summary>
        public void CreateNewDeviceModuleList()
        {
            this.deviceModules.Clear();

            IDeviceObject deviceObject = Core.SystemInstances.ObjectMgr.GetObjectToRead(Core.SystemInstances.Engine.Projects.PrimaryProject.Handle, this.deviceObjectGuid).Object as IDeviceObject;
            if (deviceObject == null)
            {
                return;
            }

            foreach (IConnector con in deviceObject.Connectors)
            {
                if (APEnvironment.LanrovelLesAdapter.HasLesAdapter(con))
                {
                    ISlot[] slots = APEnvironment.EngineeringSystemProvider.DeviceModuleManager.GetSlots(this.Device).ToArray();

                    int indexSlot = 0;
                    foreach (IConnector childConnector in Helper.GetDeviceModuleConnectorsWithLesParameterList(this, con))
                    {
                        Guid guid = childConnector.GetDeviceObject().MetaObject.ObjectGuid;
                        // A module device object appearing twice makes Add throw, because keys
                        // must be unique.
                        this.deviceModules.Add(guid, new InsertedDeviceModule(slots[indexSlot].Id, deviceObjectGuid, guid));

                        indexSlot++;
                    }
                    return;
                }
            }
        }

        #region Type of Save and TransferLesParameters
        /// <summary>
        /// Marks the auxiliary file as current by copying the current timestamp into its old value.
        /// </summary>
        public void ClearDirtyAuxillaryFile()
        {
            this.oldTimeStampAuxillaryFile = this.newTimeStampLesParameter;
        }

        public void ClearDirtyCustomItemTransfer()
        {
            this.oldTimeStampCustomItemTransfer = this.newTimeStampLesParameter;
        }

        /// <summary>
        /// Base class has no such dependency check and answers false; subclasses can override.
        /// </summary>
        public virtual bool CheckOnlineChangeParameterOnCihDependency()
        {
            return false;
        }

        // setting ClearDirtyCustomItemTransfer()
        public virtual void SaveLesParameterIntoCustomItem()
        {
            // Does nothing without a LES device or when the custom item already matches the
            // current timestamp.
            if (this.Device == null)
                return;

            if (! this.IsDirtyCustomItemTransfer)
                return;

            try
            {
                if (Core.SystemInstances.Engine.Projects.PrimaryProject != null)
                {
                    int projectHandle = Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;

                    MemoryStream memStream = new MemoryStream(20000);
                    XmlTextWriter xmlWriter = new XmlTextWriter(memStream, new UTF8Encoding());
                    // Builds a document with a LesParameterValues root holding one P element per
                    // stored value, each with a V child, in an in-memory stream.
                    xmlWriter.WriteStartDocument();

                    xmlWriter.WriteStartElement("LesParameterValues");
                    xmlWriter.WriteAttributeString("SchemaVersion", CUSTOM_ITEM_PARAMETERVALUES_SCHEMA_VERSION);

                    IParameterManager parameterManager = APEnvironment.EngineeringSystemProvider.ParameterManager;
                    foreach (IParameter parameter in parameterManager.GetParameters(Device))
                    {
                        if (IsParameterForSaving(parameter) && !IgnoreParameter(parameter))
                        {
                            IParameterValue parValue = parameterManager.Read(parameter, ParameterValueDataSource.Device).ParameterValue;

                            StoreParameterValueIntoCustomItem(xmlWriter, DeviceObjectGuid, 0, parameter, parValue);
                        }
                    }

                    xmlWriter.WriteEndElement();
                    xmlWriter.Close();

                    // The bytes written through the UTF-8 writer become the string stored as the
                    // custom item's data.
                    string xmlString = new ASCIIEncoding().GetString(memStream.ToArray());

                    IMetaObject deviceObjectMetaObject = null;
                    try
                    {
                        deviceObjectMetaObject = Core.SystemInstances.ObjectMgr.GetObjectToModify(projectHandle, this.DeviceObjectGuid);
                        IDeviceObject deviceObject = (IDeviceObject)deviceObjectMetaObject.Object;
                        ICustomItemList customItems = deviceObject.CustomItems;
                        // Replaces the item on the first connector with a LES adapter: an existing
                        // LesParameterValues item is removed, leaving the loop at once because the
                        // collection has changed, and the new XML is added.
                        foreach (IConnector con in deviceObject.Connectors)
                        {
                            if (APEnvironment.LanrovelLesAdapter.HasLesAdapter(con))
                            {
                                foreach (ICustomItem customItem in con.CustomItems)
                                {
                                    if (customItem.Name == "LesParameterValues")
                                    {
                                        con.CustomItems.Remove(customItem);
                                        break;
                                    }
                                }
                                ((ICustomItemList2)con.CustomItems).Add(xmlString, -1);
                                break;
                            }
                        }
                    }
                    finally
                    {
                        if (deviceObjectMetaObject != null)
                        {
                            IEditor[] editors = Core.SystemInstances.Engine.EditorManager.GetEditors(deviceObjectMetaObject);
                            IEditor editor = null;
                            if (editors.Length == 1)
                            {
                                editor = editors[0];
                            }
                            // Always reports the object as changed when handing it back, since its
                            // custom items were rewritten.
                            Core.SystemInstances.ObjectMgr.SetObject(deviceObjectMetaObject, true, editor);
                        }
                    }

                    memStream.Close();
                    memStream.Dispose();

                    // Cleared only after the item was written; an exception leaves the item dirty
                    // so the next call tries again.
                    ClearDirtyCustomItemTransfer();   // setting
                }
            } catch (Exception ex)
            {
                Core.SystemInstances.Engine.MessageService.Error(ex.Message);
            }
        }

        // setting ClearDirtyCustomItemTransfer()
        public virtual void DeleteLesParameterCustomItem()
        {
            // Removes the LesParameterValues item from the first connector with a LES adapter and
            // marks the custom item as current, even if no such item was found.
            try
            {
                if (Core.SystemInstances.Engine.Projects.PrimaryProject != null)
                {
                    int projectHandle = Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;

                    IMetaObject deviceObjectMetaObject = null;
                    try
                    {
                        deviceObjectMetaObject = Core.SystemInstances.ObjectMgr.GetObjectToModify(projectHandle, this.DeviceObjectGuid);
                        IDeviceObject deviceObject = (IDeviceObject)deviceObjectMetaObject.Object;
                        ICustomItemList customItems = deviceObject.CustomItems;
                        foreach (IConnector con in deviceObject.Connectors)
                        {
                            if (APEnvironment.LanrovelLesAdapter.HasLesAdapter(con))
                            {
                                foreach (ICustomItem customItem in con.CustomItems)
                                {
                                    if (customItem.Name == "LesParameterValues")
                                    {
                                        con.CustomItems.Remove(customItem);
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                    }
                    finally
                    {
                        if (deviceObjectMetaObject != null)
                        {
                            IEditor[] editors = Core.SystemInstances.Engine.EditorManager.GetEditors(deviceObjectMetaObject);
                            IEditor editor = null;
                            if (editors.Length == 1)
                            {
                                editor = editors[0];
                            }
                            Core.SystemInstances.ObjectMgr.SetObject(deviceObjectMetaObject, true, editor);
                        }
                    }

                    ClearDirtyCustomItemTransfer();   // setting
                }
            } catch (Exception ex)
            {
                Core.SystemInstances.Engine.MessageService.Error(ex.Message);
            }
        }

        /// <summary>
        /// Writes one P element. Unverified values are skipped and still count as success; a null
        /// value only produces a message and returns false. Example output: P with I="8192" S="1"
        /// T="14" and V "1.5" for index 0x2000 holding a Double.
        /// </summary>
        public bool StoreParameterValueIntoCustomItem(XmlTextWriter xmlWriter, Guid deviceObjectGuid, int baseIndex, IParameter parameter, IParameterValue parValue)
        {
            if (! parValue.IsVerified)
            {
                return true;
            }
            if (parValue.Value == null)
            {
                LesMessage mesg = null;
                if (parameter is ICodeParameter)
                {
                    mesg = new LesMessage(
                        String.Format(Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.StoringValueIsNull, ((ICodeParameter)parameter).Code, ((ICodeParameter)parameter).SubCode), 
                        Severity.Error,
                        deviceObjectGuid);
                }
                else if (parameter is IIndexParameter)
                {
                    mesg = new LesMessage(
                        String.Format(Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.StoringValueIsNull, ((IIndexParameter)parameter).Index, ((IIndexParameter)parameter).SubIndex),
                        Severity.Error, 
                        deviceObjectGuid);
                }
                Core.SystemInstances.MessageStorage.AddMessage(LES_Adapter.LesMesgCategory, mesg);
                return false;
            }

            xmlWriter.WriteStartElement("P");
            if (parameter is ICodeParameter)
            {
                xmlWriter.WriteAttributeString("C", ((ICodeParameter)parameter).Code.ToString());
                xmlWriter.WriteAttributeString("S", ((ICodeParameter)parameter).SubCode.ToString());
            } else
            {
                if (parameter is IIndexParameter)
                {
                    // The stored index is relative to baseIndex: index 0x2005 with base 0x2000 is
                    // written as 5.
                    xmlWriter.WriteAttributeString("I", (((IIndexParameter)parameter).Index - baseIndex).ToString());
                    xmlWriter.WriteAttributeString("S", ((IIndexParameter)parameter).SubIndex.ToString());
                }
            }
            // T holds the numeric TypeCode of the runtime value, such as 9 for Int32, 14 for
            // Double or 18 for String, which ReadParameterValuesFromXmlStream casts back.
            xmlWriter.WriteAttributeString("T", Convert.ToInt32(Type.GetTypeCode(parValue.Value.GetType())).ToString());
            xmlWriter.WriteStartElement("V");

            try
            {
                TypeCode iecDataType = Type.GetTypeCode(parValue.Value.GetType());
                switch (iecDataType)
                {
                    case TypeCode.Double:
                        xmlWriter.WriteString(((double)parValue.Value).ToString(cultureInfo_EN_US));
                        break;
                    case TypeCode.Single:
                        xmlWriter.WriteString(((float)parValue.Value).ToString(cultureInfo_EN_US));
                        break;
                    case TypeCode.String:
                        {
                            // Steuerzeichen (z.B. 1Bh in Lizenzstrings) sind im XML ungültig
                            // und werden durch Leerzeichen ersetzt
                            ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                            // Control characters are found by scanning ASCII bytes; when none is
                            // found the original string is written unchanged.
                            byte[] byteArray = asciiEncoding.GetBytes((string)parValue.Value);
                            int index = 0;
                            bool replaceBlanks = false;
                            foreach (byte byt in byteArray)
                            {
                                if (byt < 32)
                                {
                                    byteArray[index] = 32;
                                    replaceBlanks = true;
                                }
                                index++;
                            }

                            if (replaceBlanks == false)
                            {
                                // CDATA keeps characters such as < or & unescaped inside V.
                                xmlWriter.WriteCData((string)parValue.Value);
                            }
                            else
                            {
                                xmlWriter.WriteCData(asciiEncoding.GetString(byteArray));
                            }
                        }
                        break;
                    case TypeCode.DateTime:
                        xmlWriter.WriteString(((System.DateTime)parValue.Value).ToString(cultureInfo_EN_US));
                        break;
                    // A byte array is written as uppercase hex pairs with a Length attribute on V,
                    // so {0x0A, 0xFF} becomes "0AFF" with Length 2; other object values leave V
                    // empty.
                    case TypeCode.Object:
                        StringBuilder stB = new StringBuilder();
                        if (parValue.Value is byte[])
                        {
                            xmlWriter.WriteAttributeString("Length", ((byte[])parValue.Value).Length.ToString());
                            List<Byte> byteList = new List<Byte>();
                            byteList.AddRange((byte[])parValue.Value);
                            foreach (Byte byteValue in byteList)
                            {
                                stB.Append(byteValue.ToString("X2"));
                            }
                            xmlWriter.WriteString(stB.ToString());
                        }
                        break;
                    default:
                        // Integers and booleans use ToString, for example True, which the matching
                        // Parse calls on the reading side accept.
                        xmlWriter.WriteString(parValue.Value.ToString());
                        break;
                }
            }
            catch (Exception ex)
            {
                Core.SystemInstances.Engine.MessageService.Error(
                    String.Format("An error occurs in methode LesDevice.StoreParameterValueIntoCustomItem.\n\nError Message:\n{0}", ex.Message));
            }
            // V and P are closed here, after the conversion step, so a conversion error still ends
            // both elements.
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();

            return true;
        }

        /// <summary>
        /// Hook for subclasses to keep a parameter out of synchronisation and the custom item; the
        /// base class keeps all.
        /// </summary>
        protected virtual bool IgnoreParameter(IParameter parameter)
        {
            return false;
        }

        /// <summary>
        /// Consulted only when a stored index has no LES parameter, to suppress the
        /// missing-parameter message.
        /// </summary>
        protected virtual bool IgnoreParameter(int index)
        {
            return false;
        }

        /// <summary>
        /// Loads values from the LesParameterValues item into the LES device. Returns false when
        /// the object or item is missing or reading fails, and true when there is no primary
        /// project at all.
        /// </summary>
        public virtual bool LoadLesParameterFromCustomItem()
        {
            try
            {
                if (Core.SystemInstances.Engine.Projects.PrimaryProject != null)
                {
                    int projectHandle = Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;
                    IDeviceObject deviceObject = Core.SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, this.DeviceObjectGuid).Object as IDeviceObject;
                    if (deviceObject == null)
                    {
                        return false;
                    }

                    ICustomItem customItem = GetCustomItemParameterSetValues(deviceObject);
                    if (customItem == null)
                    {
                        return false;
                    }

                    // Custom item text is turned into ASCII bytes so the XML reader can parse it
                    // as a stream.
                    MemoryStream memStream = new MemoryStream(new ASCIIEncoding().GetBytes(customItem.Data));
                    memStream.Flush();
                    memStream.Position = 0;

                    return ReadParameterValuesFromXmlStream(memStream);
                }
            }
            catch (Exception ex)
            {
                Core.SystemInstances.Engine.MessageService.Error(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Streams through the XML: each P element stores the kind, index or code, subindex and
        /// TypeCode, and the following V uses them. DTD processing is prohibited. Reading stops at
        /// the end of LesParameterValues; malformed numbers throw and give false.
        /// </summary>
        protected bool ReadParameterValuesFromXmlStream(Stream readStream)
        {
            try
            {
                XmlTextReader xmlReader = new XmlTextReader(readStream);
                xmlReader.DtdProcessing = DtdProcessing.Prohibit;
                bool readingFinished = false;
                int index = -1, indexParBase = -1, subIndex = -1;
                bool isIndexParameter = false;
                TypeCode iecDataType = TypeCode.Empty;
                while (!readingFinished && xmlReader.Read())
                {
                    switch (xmlReader.NodeType)
                    {
                        case XmlNodeType.Element:
                            {
                                switch (xmlReader.Name)
                                {
                                    case "P":
                                        {
                                            string strIndex = xmlReader.GetAttribute("I");
                                            if (strIndex != null)
                                            {
                                                isIndexParameter = true;
                                                index = int.Parse(strIndex);
                                                subIndex = int.Parse(xmlReader.GetAttribute("S"));
                                            }
                                            else
                                            {
                                                string strCode = xmlReader.GetAttribute("C");
                                                if (strCode != null)
                                                {
                                                    isIndexParameter = false;
                                                    indexParBase = int.Parse(strCode);
                                                    subIndex = int.Parse(xmlReader.GetAttribute("S"));
                                                }
                                                else
                                                {
                                                    xmlReader.Close();
                                                    Core.SystemInstances.Engine.MessageService.Error("Error, while reading in ReadParameterValuesFromXmlStream(). Please contact Lanrovel");
                                                    return false;
                                                }
                                            }
                                            iecDataType = (TypeCode)int.Parse(xmlReader.GetAttribute("T"));
                                        }
                                        break;
                                    case "V":
                                        {
                                            if (isIndexParameter)
                                            {
                                                bool error = false;
                                                // ReadString returns the text of V, CDATA included,
                                                // which is converted by the TypeCode from the
                                                // preceding P.
                                                string strValue = xmlReader.ReadString();
                                                object value = GetConvertedValueFromString(strValue, iecDataType, out error); 
                                                if (error)
                                                {
                                                    LesMessage mesg = new LesMessage(
                                                        String.Format(Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.StoringValueDataTypeError,
                                                        String.Format("0x{0:X4}:{1}", index, subIndex), strValue, iecDataType.ToString()),
                                                        Severity.Error, 
                                                        this.DeviceObjectGuid);
                                                    Core.SystemInstances.MessageStorage.AddMessage(LES_Adapter.LesMesgCategory, mesg);
                                                }
                                                else
                                                {
                                                    if (value == null)
                                                    {
                                                        LesMessage mesg = new LesMessage(
                                                            String.Format(Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.StoringValueNotRead, index, subIndex),
                                                            Severity.Error, 
                                                            this.DeviceObjectGuid);
                                                        Core.SystemInstances.MessageStorage.AddMessage(LES_Adapter.LesMesgCategory, mesg);
                                                        // Leaves only the switch case; reading carries on
                                                        // with the next node.
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        IIndexParameter indexParameter = APEnvironment.EngineeringSystemProvider.IndexParameterManager.GetIndexParameter(this.Device, index, subIndex);
                                                        if (indexParameter != null)
                                                        {
                                                            IParameterValue lesParameterValue = APEnvironment.EngineeringSystemProvider.IndexParameterManager.CreateParameterValue(indexParameter, value);
                                                            IParameterResult readParameterResult = APEnvironment.EngineeringSystemProvider.IndexParameterManager.Read(indexParameter, ParameterValueDataSource.Device);
                                                            try
                                                            {
                                                                // Index values are written when the current one is
                                                                // unverified or differs; the code branch below
                                                                // writes only on a difference.
                                                                if (!readParameterResult.ParameterValue.IsVerified || readParameterResult.ParameterValue.Compare(lesParameterValue) != 0)
                                                                {
                                                                    APEnvironment.EngineeringSystemProvider.IndexParameterManager.Write(lesParameterValue, ParameterValueDataSource.Device);
                                                                }
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                LesMessage mesg = new LesMessage(
                                                                    String.Format(Resources.StoringParameterCompare,
                                                                    index, subIndex, ex.Message), 
                                                                    Severity.Error, 
                                                                    this.DeviceObjectGuid);
                                                                Core.SystemInstances.MessageStorage.AddMessage(LES_Adapter.LesMesgCategory, mesg);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Lets a subclass silence the missing-parameter
                                                            // message for indices it deliberately does not
                                                            // provide.
                                                            if (!this.IgnoreParameter(index))
                                                            {
                                                                LesMessage mesg = new LesMessage(
                                                                    String.Format(Resources.StoringParameterNotExist,
                                                                    index, subIndex),
                                                                    Severity.Error, 
                                                                    this.DeviceObjectGuid);
                                                                Core.SystemInstances.MessageStorage.AddMessage(LES_Adapter.LesMesgCategory, mesg);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                bool error = false;
                                                string strValue = xmlReader.ReadString();
                                                object value = GetConvertedValueFromString(strValue, iecDataType, out error);
                                                if (error)
                                                {
                                                    LesMessage mesg = new LesMessage(
                                                        String.Format(Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.StoringValueDataTypeError, String.Format("C{0}:{1}", indexParBase, subIndex), strValue, iecDataType.ToString()),
                                                        Severity.Error,
                                                        this.DeviceObjectGuid);
                                                    Core.SystemInstances.MessageStorage.AddMessage(LES_Adapter.LesMesgCategory, mesg);
                                                }
                                                else
                                                {
                                                    if (value == null)
                                                    {
                                                        LesMessage mesg = new LesMessage(
                                                            String.Format(Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.StoringValueNotRead, indexParBase, subIndex),
                                                            Severity.Error, this.DeviceObjectGuid);
                                                        Core.SystemInstances.MessageStorage.AddMessage(LES_Adapter.LesMesgCategory, mesg);
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        ICodeParameter codeParameter = APEnvironment.EngineeringSystemProvider.CodeParameterManager.GetCodeParameter(this.Device, indexParBase, subIndex);
                                                        if (codeParameter != null)
                                                        {
                                                            IParameterValue lesParameterValue = APEnvironment.EngineeringSystemProvider.CodeParameterManager.CreateParameterValue(codeParameter, value);
                                                            IParameterResult readParameterResult = APEnvironment.EngineeringSystemProvider.CodeParameterManager.Read(codeParameter, ParameterValueDataSource.Device);
                                                            try
                                                            {
                                                                if (readParameterResult.ParameterValue.Compare(lesParameterValue) != 0)
                                                                {
                                                                    APEnvironment.EngineeringSystemProvider.CodeParameterManager.Write(lesParameterValue, ParameterValueDataSource.Device);
                                                                }
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                LesMessage mesg = new LesMessage(
                                                                    String.Format(Resources.StoringParameterCompare,
                                                                    indexParBase, subIndex, ex.Message), Severity.Error, this.DeviceObjectGuid);
                                                                Core.SystemInstances.MessageStorage.AddMessage(LES_Adapter.LesMesgCategory, mesg);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            LesMessage mesg = new LesMessage(
                                                                String.Format(Resources.StoringParameterNotExist,
                                                                indexParBase, subIndex),
                                                                Severity.Error, 
                                                                this.DeviceObjectGuid);
                                                            Core.SystemInstances.MessageStorage.AddMessage(LES_Adapter.LesMesgCategory, mesg);
                                                        }
                                                    }

                                                }
                                            }
                                        }
                                        break;
                                }
                            }
                            break;

                        case XmlNodeType.EndElement:
                            {
                                switch (xmlReader.Name)
                                {
                                    case "LesParameterValues":
                                        {
                                            readingFinished = true;
                                        }
                                        break;
                                }
                            }
                            break;
                    }
                }
                xmlReader.Close();
            }
            catch (Exception ex)
            {
                Core.SystemInstances.Engine.MessageService.Error(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Liefert den Connector des Geräteobjekts, der einen LES-Adapter hat.
        /// </summary>
        /// <param name="devObj"></param>
        /// <returns></returns>
        public static IConnector GetConnectorWithCustomItemParameterSetValues(IDeviceObject devObj)
        {
            // First connector that has a LES adapter, or null.
            foreach (IConnector conSrc in devObj.Connectors)
            {
                if (APEnvironment.LanrovelLesAdapter.HasLesAdapter(conSrc))
                {
                    return conSrc;
                }
            }

            return null;
        }

        /// <summary>
        /// First custom item named LesParameterValues on that connector, or null.
        /// </summary>
        public ICustomItem GetCustomItemParameterSetValues(IDeviceObject devObj)
        {
            IConnector conSrc = GetConnectorWithCustomItemParameterSetValues(devObj);
            if (conSrc == null)
            {
                return null;
            }

            foreach (ICustomItem customItem in conSrc.CustomItems)
            {
                if (customItem.Name == "LesParameterValues")
                {
                    return customItem;
                }
            }

            return null;
        }

        #endregion Type of Save and TransferLesParameters

        /// <summary>
        /// Parses text by TypeCode. Integers use the current culture; Double, Single and DateTime
        /// use en-US. Object means hex pairs. Any parse failure sets error and returns null; an
        /// unsupported code such as Char or Decimal returns null with no error.
        /// </summary>
        public object GetConvertedValueFromString(string strValue, TypeCode typeCode, out bool error)
        {
            error = false;
            try
            {
                switch (typeCode)
                {
                    case TypeCode.SByte: return SByte.Parse(strValue);
                    case TypeCode.Int16: return Int16.Parse(strValue);
                    case TypeCode.Int32: return Int32.Parse(strValue);
                    case TypeCode.Int64: return Int64.Parse(strValue);
                    case TypeCode.Byte: return Byte.Parse(strValue);
                    case TypeCode.Boolean: return Boolean.Parse(strValue);
                    case TypeCode.UInt16: return UInt16.Parse(strValue);
                    case TypeCode.UInt32: return UInt32.Parse(strValue);
                    case TypeCode.UInt64: return UInt64.Parse(strValue);
                    case TypeCode.Double: return Double.Parse(strValue, cultureInfo_EN_US);
                    case TypeCode.Single: return Single.Parse(strValue, cultureInfo_EN_US);
                    case TypeCode.String: return strValue;
                    case TypeCode.DateTime: return DateTime.Parse(strValue, cultureInfo_EN_US);
                    case TypeCode.Object:
                        {
                            // Two hex digits per byte: "0AFF" gives {0x0A, 0xFF}; with odd length,
                            // such as "0AF", the last Substring throws and error is set.
                            byte[] byteArray = new byte[strValue.Length / 2];
                            for (int index = 0; index < strValue.Length; index += 2)
                            {
                                byteArray[index / 2] = Byte.Parse(strValue.Substring(index, 2), System.Globalization.NumberStyles.HexNumber);
                            }
                            return byteArray;
                        }
                    default:
                        return null;
                }
            }
            catch
            {
                error = true;
            }
            return null;
        }

        /// <summary>
        /// Converts stored ELREVIA text by its IEC base type name, without the "std:" prefix; an
        /// unknown name falls back to Object and is read as hex. For example "LREAL" with "1.5"
        /// gives the Double 1.5.
        /// </summary>
        public object GetConvertedValueFromElreviaParameter(string strValue, string iecDataType, Type lesParameterValueType, out bool error)
        {
            error = false;
            TypeCode typeCode;

            switch (iecDataType)
            {
                case "SINT": typeCode = TypeCode.SByte; break;
                case "INT": typeCode = TypeCode.Int16; break;
                case "DINT": typeCode = TypeCode.Int32; break;
                case "LINT": typeCode = TypeCode.Int64; break;
                case "BYTE": typeCode = TypeCode.Byte; break;
                case "BOOL": typeCode = TypeCode.Boolean; break;
                case "WORD": typeCode = TypeCode.UInt16; break;
                case "DWORD": typeCode = TypeCode.UInt32; break;
                case "ULINT": typeCode = TypeCode.UInt64; break;
                case "LREAL": typeCode = TypeCode.Double; break;
                case "REAL": typeCode = TypeCode.Single; break;
                case "STRING": typeCode = TypeCode.String; break;
                case "DATE_AND_TIME": typeCode = TypeCode.DateTime; break;
                default: typeCode = TypeCode.Object; break;
            }

            if (typeCode != TypeCode.String)
            {
                return GetConvertedValueFromString(strValue, typeCode, out error);
            }

            // Without a known LES type, a STRING stays a string.
            if (lesParameterValueType == null)
            {
                return GetConvertedValueFromString(strValue, typeCode, out error);
            }


            // A ELREVIA STRING that belongs to a byte[] LES parameter holds hex digits. For
            // example, "0AFF" becomes {0x0A, 0xFF}.
            if (lesParameterValueType == typeof(byte[]))
            {
                // Unlike GetConvertedValueFromString, a bad hex digit here throws out of the
                // method instead of setting error; LoadLesParameterFromElreviaParameter catches
                // that and reports it.
                byte[] byteArray = new byte[strValue.Length / 2];
                for (int index = 0; index < strValue.Length; index += 2)
                {
                    byteArray[index / 2] = Byte.Parse(strValue.Substring(index, 2), System.Globalization.NumberStyles.HexNumber);
                }
                return byteArray;
            }

            return GetConvertedValueFromString(strValue, typeCode, out error);
        }

        /// <summary>
        /// Empty in the base class; subclasses can override it.
        /// </summary>
        public virtual void Dump()
        {
        }

        #region Dialog-Helper
        /// <summary>
        /// Project name of the device object for dialogs, or "unknown" when there is no primary
        /// project or the object is not found.
        /// </summary>
        public string GetDeviceName()
        {
            if (Core.SystemInstances.Engine.Projects.PrimaryProject == null)
            {
                return "unknown";
            }

            IMetaObjectStub stub = Core.SystemInstances.ObjectMgr.GetMetaObjectStub(Core.SystemInstances.Engine.Projects.PrimaryProject.Handle, this.deviceObjectGuid);
            if (stub != null)
            {
                return stub.Name;
            }

            return "unknown";
        }
        #endregion Dialog-Helper

        /// <summary>
        /// Set that is live in the LES device; the set-aware IsParameterForParameterSetFile reads
        /// this set from LES and every other set from the ELREVIA sections.
        /// </summary>
        public int ActiveSelectableParameterSet { get; set; }


        /// <summary>
        /// Number of selectable parameter sets reported by the parameter service in the
        /// constructor.
        /// </summary>
        public int CountSelectableParameterSets { get; set; }

        /// <summary>
        /// Switches the LES device to another set: resets every index parameter with a verified
        /// default, then loads the stored values of that set. Set 0 is always loaded; another set
        /// only when its object-list section exists, otherwise the defaults remain.
        /// </summary>
        internal void ChangeActiveSelectableParameterSet(int paramSetNumber)
        {
            // Saved before any early return so the finally block restores the caller's setting.
            bool originalIgnoreParameterValueChanges = LES_Adapter.Instance.IgnoreParameterValueChanges;

            if (paramSetNumber < 0)
            {
                return;
            }

            if (GetDeviceFromLes() == null)
            {
                return;
            }
            IIndexParameterManager indexParameterManager = APEnvironment.EngineeringSystemProvider.IndexParameterManager;

            try
            {
                if (Core.SystemInstances.Engine.Projects.PrimaryProject != null)
                {
                    IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, this.DeviceObjectGuid)?.Object as IDeviceObject;
                    if (deviceObject == null)
                    {
                        return;
                    }

                    IParameterSet5 parameterSet5 = deviceObject.DeviceParameterSet as IParameterSet5;
                    if (parameterSet5 == null)
                    {
                        return;
                    }

                    LES_Adapter.Instance.IgnoreParameterValueChanges = true;

                    // Defaultvalues holen und setzen
                    foreach (IParameter parameter in indexParameterManager.GetParameters(this.Device))
                    {
                        // Only index parameters are reset; code parameters keep their current
                        // values across a set change.
                        if (parameter.DefaultValue.IsVerified)
                        {
                            this.parameterManager.Write(parameter.DefaultValue, ParameterValueDataSource.Device);
                        }
                    }

                    if (paramSetNumber == 0 || GetObjectListSection(parameterSet5, paramSetNumber) != null)
                    {
                        LoadLesParameterFromElreviaParameter(paramSetNumber);
                    }

                    LES_Adapter.Instance.IgnoreParameterValueChanges = originalIgnoreParameterValueChanges;
                }
            }
            catch (Exception ex)
            {
                Core.SystemInstances.Engine.MessageService.Error(ex.Message);
            }
            finally
            {
                LES_Adapter.Instance.IgnoreParameterValueChanges = originalIgnoreParameterValueChanges;
            }
        }

        /// <summary>
        /// Passed to TransferCopiedData to tell copying from replacing; ReplaceLesDevice passes
        /// Replace.
        /// </summary>
        public enum TransferCaller
        {
            Copy,
            Replace
        }

        /// <summary>
        /// Holds the verified LES values collected by CopyLesDeviceData_oldParSetModel until
        /// TransferCopiedData writes them back.
        /// </summary>
        public class CopiedLesDeviceData
        {
            public List<IParameterValue> BaseParameterValues = new List<IParameterValue>();
        }

        /// <summary>
        /// Pairs the source and target device object guids of a paste with a flag per pasted
        /// module, keyed by guid.
        /// </summary>
        public class PasteData
        {
            public Guid GuidSource = Guid.Empty;
            public Guid GuidTarget = Guid.Empty;

            public Dictionary<Guid, PastedDeviceModule> DeviceModules = new Dictionary<Guid, PastedDeviceModule>();

            public PasteData(Guid guidSource, Guid guidTarget)
            {
                this.GuidSource = guidSource;
                this.GuidTarget = guidTarget;
            }

            public class PastedDeviceModule
            {
                /// <summary>
                /// Whether this module was already in place when the paste happened.
                /// </summary>
                public bool AlreadyInserted;

                public PastedDeviceModule(bool alreadyInserted)
                {
                    this.AlreadyInserted = alreadyInserted;
                }
            }
        }

        /// <summary>
        /// This is a stand-alone result with no error, used to return values converted from ELREVIA
        /// parameters of a non-active set.
        /// </summary>
        private class ParameterResult : IParameterResult
        {
            /// <summary>
            /// Returned by GetParameterValueFromElreviaParameter when a set's value was converted
            /// from its ELREVIA parameter.
            /// </summary>
            private IParameter parameter;
            private IParameterValue parameterValue;

            public ParameterResult(IParameter parameter, IParameterValue parameterValue)
            {
                this.parameter = parameter;
                this.parameterValue = parameterValue;
            }

            /// <summary>
            /// Always reports the device as the source and no error, even though the value was
            /// taken from the ELREVIA parameters.
            /// </summary>
            public ParameterValueDataSource DataSource => ParameterValueDataSource.Device;

            public object Error => null;

            public bool HasError => false;

            public IParameter Parameter => parameter;

            public IParameterValue ParameterValue => parameterValue;
        }
    }
}
