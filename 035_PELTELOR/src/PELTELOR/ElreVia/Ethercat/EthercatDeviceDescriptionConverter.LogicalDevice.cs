/*
 * Turns parsed EtherCAT entries into device descriptions written to a stream. The logical safety
 * (FSoE) device is built here, and slave and module entries go to CreateSlaveDevice and
 * CreateModuleDevice. GetDeviceDescription picks the builder method from the runtime type of the
 * indexed entry. CreateLogicalDevice fills one builder in a fixed order: identification and info
 * strings, a parent connector with the FSoEMaster library, product-code and revision parameters,
 * then a generated safety description and an FSoE parameter section for each external converter.
 * Only after that does it attach the source XML and write the stream, and a converter failure
 * reports an error and returns before writing. The CreateNameType helpers reduce a localized name
 * list to one string reference, preferring German, then English.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Compatibility;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Properties;
using PELTELOR.ElreVia.DeviceEditorEthercat.ExternalConverter;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DevDescr;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.Ethercat.EtherCATGateway;


using System.Diagnostics;

namespace PELTELOR.ElreVia.Ethercat
{
    public partial class EthercatDeviceDescriptionConverter
    {
        internal void CreateLogicalDevice(Stream stream, ETCDevice dev)
        {
            // All string, type and file references below are added to this one builder, and
            // nothing reaches the stream until BuildDeviceDescription at the end. The namespaces
            // are set before any reference is added.
            IBuilder2 builder = APEnvironment.CreateDeviceDescriptionBuilder();
            builder.SetStringsNamespace(PREFIX_LOCAL);
            builder.SetTypesNamespace(PREFIX_LOCAL_TYPES);
            builder.SetFilesNamespace(PREFIX_LOCAL);
            (builder as IBuilder5)?.SetImportPluginVersion(EthercatImportVersion);

            string stInstanceName = dev.sInstanceName;
            // Only ETCLogicalDevice entries are accepted here; any other ETCDevice throws before a
            // string or file reference is added to the builder.
            ETCLogicalDevice logicalDevice = dev as ETCLogicalDevice;
            if (logicalDevice == null)
            {
                throw new ArgumentException("Safety Module not found");
            }

            // Example: instance name "Term1" with Crc32 "1A2B" gives "Term1 FSoE 1A2B"; with no
            // Crc32 it stays "Term1 FSoE".
            string stDeviceId = stInstanceName + " FSoE";
            if (!string.IsNullOrEmpty(logicalDevice.Crc32))
            {
                stDeviceId = stDeviceId + " " + logicalDevice.Crc32;
            }

            // The raw revision string is appended unchanged, so "00100000" gives
            // "Revision=16#00100000".
            string stVersion = "Revision=16#";
            stVersion += dev.sProductRevisionNo;

            IBuilderFileRef builderFileRefIcon = null;
            // A missing or unreadable icon is only traced: builderFileRefIcon stays null and the
            // device info is created without an icon.
            try
            {
                string stIconFile = CreateDeviceIconFile(APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Ethercat.Safety.Safety.ico"), "Safety.ico");
                builderFileRefIcon = BuildDeviceIcon(builder, stIconFile, false, true);
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }

            // CreateNameType returns null when the name list is null or yields no usable entry, so
            // the plain dev.sName is registered as the device name instead.
            IBuilderStringRef deviceNameRef = CreateNameType(builder as IBuilder3, "devicename", string.Empty, logicalDevice.Name);
            if (deviceNameRef == null)
            {
                deviceNameRef = builder.AddStringRef(ETCConstants.LANG_E, "devicename", dev.sName);
            }

            string stDescription = "EtherCAT Slave imported from Slave XML: ";
            stDescription += Path.GetFileName(dev.sFileName);
            stDescription += " Device: ";
            stDescription += dev.sName;

            IBuilderStringRef descriptionRef;
            // The localized description is the fixed text plus the localized name, because
            // stDescription is passed as the prefix. For file "C:\x\Foo.xml" and device "Bar" the
            // prefix is "EtherCAT Slave imported from Slave XML: Foo.xml Device: Bar". The
            // fallback branch uses only dev.sName, without that text.
            if (dev.descriptionDevice?.Name != null)
            {
                descriptionRef = CreateNameType(builder as IBuilder3, "typedevicedescription", stDescription, dev.descriptionDevice.Name);
            }
            else
            {
                descriptionRef = builder.AddStringRef(ETCConstants.LANG_E, "typedevicedescription", dev.sName);
            }

            // The vendor string identifier keeps only letters and digits: spaces are removed and
            // every other character becomes 'a'. Example: "Foo-Bar Ltd." becomes "FooBarLtd." and
            // then "FooaBarLtda"; the display text keeps the original name.
            string stVendorId = dev.sVendorName.Replace(" ", "");
            stVendorId = Regex.Replace(stVendorId, "[^a-zA-Z0-9]", "a");
            IBuilderStringRef vendorRef = builder.AddStringRef(ETCConstants.LANG_E, stVendorId, dev.sVendorName);

            IBuilderDeviceIdentification deviceIdentification = builder.CreateDeviceIdentification(151, stDeviceId, stVersion);

            IBuilderDeviceInfo builderDeviceInfo;
            if (dev.descriptionDevice?.Type?.Value != null)
            {
                builderDeviceInfo = builder.CreateDeviceInfo(deviceNameRef, descriptionRef, vendorRef, dev.descriptionDevice.Type.Value, null, builderFileRefIcon);
            }
            else
            {
                builderDeviceInfo = builder.CreateDeviceInfo(deviceNameRef, descriptionRef, vendorRef, "", null, builderFileRefIcon);
            }
            builderDeviceInfo.AddCategory(65);

            // bHide is applied twice: as the flag passed to CreateDevice2 and again through
            // SetHideVersion.
            IBuilderDevice2 builderDevice = builder.CreateDevice2(dev.bHide, deviceIdentification, builderDeviceInfo);
            SetHideVersion(builderDevice, dev.bHide);

            // One parent connector is built. Its id 1 is the value that SafetyConfig.ConnectorID
            // repeats further down.
            IBuilderSlotAdapter slotAdapter = builderDevice.CreateSlotAdapter(1, false);
            IBuilderConnector builderConnector = builderDevice.AddConnector(151, "Common.LogicalIO", slotAdapter);
            builderConnector.SetConnectorRole(ConnectorRole.Parent);
            builderConnector.SetConnectorId(1);
            builderConnector.SetHostPath(-1);

            IBuilderStringRef interfaceNameRef = builder.AddStringRef(ETCConstants.LANG_E, "EtherCAT", "EtherCAT");
            builderConnector.SetInterfaceName(interfaceNameRef);

            // The driver info requires the SafetyFSoEMaster library and declares an FSoEMaster
            // instance named with the "$(DeviceName)" placeholder as given.
            IBuilderExtendedDriverInfo3 driverInfo = (builderConnector as IBuilderConnector2).SetExtendedDriverInfo(false) as IBuilderExtendedDriverInfo3;
            IBuilderLib builderLib = driverInfo.AddRequiredLib("SafetyFSoEMaster", "System", "*", "SafetyFSoEMaster", "SafetyFSoEMaster");
            builderLib.AddFBInstance("FSoEMaster", "$(DeviceName)");
            (builderLib as IBuilderLib3)?.LoadAsSystemLibrary(false);

            IBuilderStringRef sectionGeneralRef = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_GENERAL, ETCConstants.ETC_PARAMETERSECTION_GENERAL);
            IBuilderParameterSection sectionGeneral = builderConnector.AddParameterSection(sectionGeneralRef);

            ulong ulProductCode;
            // HexNumber parsing accepts plain hex digits only, so "1A" gives 26 and the default
            // becomes "26". A failed parse leaves 0.
            ulong.TryParse(dev.sProductCode, NumberStyles.HexNumber, null, out ulProductCode);
            IBuilderValueType builderDataType = builder.CreateValueType(PREFIX_STD_DWORD);
            builderDataType.SetDefaultValue(Convert.ToString(ulProductCode));
            // A null product code gets the explicit default "0", the same value a failed parse
            // produces.
            if (dev.sProductCode == null)
            {
                builderDataType.SetDefaultValue("0");
            }

            IBuilderStringRef productCodeRef = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PRODUCTCODESLAVE, ETCConstants.ETC_NAME_PRODUCTCODESLAVE);
            IBuilderParameter paramProductCode = sectionGeneral.AddParameter((int)ETCConstants.ETC_PRODUCTCODESLAVE, PREFIX_STD_DWORD, productCodeRef, builderDataType);
            paramProductCode.SetAttributeDownload(true);
            paramProductCode.SetDescription(productCodeRef);

            IBuilderStringRef revisionRef = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_REVNUMBEROFSLAVE, ETCConstants.ETC_NAME_REVNUMBEROFSLAVE);
            builderDataType = builder.CreateValueType(PREFIX_STD_DWORD);
            uint uiRevision;
            // The revision parameter holds the decimal form of the hex string, for example
            // "00100000" gives 1048576, while stVersion above keeps the raw text.
            uint.TryParse(dev.sProductRevisionNo, NumberStyles.HexNumber, null, out uiRevision);
            builderDataType.SetDefaultValue(Convert.ToString(uiRevision));
            IBuilderParameter paramRevision = sectionGeneral.AddParameter((int)ETCConstants.ETC_REVNUMBEROFSLAVE, PREFIX_STD_DWORD, revisionRef, builderDataType);
            paramRevision.SetAttributeDownload(true);
            paramRevision.SetDescription(revisionRef);

            // With no external converters the builder is flagged and the loop below does nothing.
            // The description is then built without any safety file or FSoE section, only with the
            // source XML reference.
            IEnumerable<IExternalConverter> lExternalConverter = APEnvironment.CreateExternalConverters();

            if (!lExternalConverter.Any())
            {
                (builder as IBuilder6)?.SetExternalConverterMissing();
            }

            byte[] prmData = null;

            // Every non-null converter repeats the steps below with the same temp file paths. The
            // first exception ends the whole method.
            foreach (IExternalConverter ExternalConverter in lExternalConverter)
            {
                try
                {
                    if (ExternalConverter == null)
                    {
                        continue;
                    }

                    (builder as IBuilder6)?.SetExternalConverterPluginVersion(EthercatExternalImportVersion);

                    // GetTempPath is called for its effect on _stTempPath, which is read
                    // immediately afterwards to build both paths.
                    GetTempPath();
                    String stFilePath = Path.Combine(_stTempPath, Path.GetFileNameWithoutExtension(dev.sFileName) + ".sdd.xml");
                    String stFilePathCrc = Path.Combine(_stTempPath, Path.GetFileNameWithoutExtension(dev.sFileName) + ".sdd.xml.crc");
                    // The converter receives the source XML, the device name, the target .sdd.xml
                    // path and the module identity, and hands back the safety parameter bytes in
                    // prmData. The .crc path is only referenced, not passed.
                    ExternalConverter.GenerateDevice(dev.sFileName, dev.sName, stFilePath, logicalDevice.ModuleIdent, out prmData);

                    IBuilderFileRef builderFileRefDescription = builder.AddFileRef(null, PREFIX_LOCAL, "SafetyDescription", stFilePath);
                    IBuilderFileRef builderFileRefDescriptionCrc = builder.AddFileRef(null, PREFIX_LOCAL, "SafetyDescriptionCRC", stFilePathCrc);

                    builderDeviceInfo.AddFileRef("Common.File.SafetyDescription", builderFileRefDescription);
                    builderDeviceInfo.AddFileRef("Common.File.SafetyDescriptionCRC", builderFileRefDescriptionCrc);

                    // The same two file references are registered a second time under the mapping
                    // keys, so description and mapping point to one file pair.
                    builderDeviceInfo.AddFileRef("Common.File.SafetyMapping", builderFileRefDescription);
                    builderDeviceInfo.AddFileRef("Common.File.SafetyMappingCRC", builderFileRefDescriptionCrc);

                    // ConnectorID 1 ties this safety configuration to the connector created above
                    // with SetConnectorId(1).
                    SafetyConfig safetyConfig = new SafetyConfig();
                    safetyConfig.MappingParameter = new MappingParameter();
                    safetyConfig.MappingParameter.Inputs.StartID = 33554435L;
                    safetyConfig.MappingParameter.Inputs.EndID = 33554632L;
                    safetyConfig.MappingParameter.Outputs.StartID = 16777219L;
                    safetyConfig.MappingParameter.Outputs.EndID = 16777416L;
                    safetyConfig.ConnectorID = 1;

                    SafetyConfigParameter safetyParameter = new SafetyConfigParameter();
                    // The same ETC_FSOE_SAFETYPARAM id is used for the byte-array parameter added
                    // below, which links the protocol parameter to it.
                    safetyParameter.ParamID = (int)ETCConstants.ETC_FSOE_SAFETYPARAM;
                    Component component = new Component();
                    component.Path = "-";
                    // One section covers the whole prmData block from offset 0, with Length
                    // counted in bits: 12 bytes give 96.
                    Section section = new Section();
                    // prmData is only assigned by GenerateDevice through out; if the converter
                    // leaves it null, this throws and the catch below reports it and returns
                    // without writing the description.
                    section.Length = (uint)(prmData.Length * 8);
                    section.Offset = 0u;
                    component.Sections.Add(section);
                    safetyParameter.Components.Add(component);
                    safetyConfig.AddProtocolParameter(safetyParameter);

                    // The configuration object is wrapped in an ObjectNode and stored in the
                    // device info as a custom type.
                    ObjectNode objectNode = new ObjectNode(safetyConfig);
                    builderDeviceInfo.AddCustomType(objectNode);

                    // place device protocol specific parameters
                    IBuilderStringRef refsectionFSOE = builder.AddStringRef(ETCConstants.LANG_E, "FSoE", "FSoE");
                    IBuilderParameterSection paramSection = builderConnector.AddParameterSection(refsectionFSOE);

                    IBuilderStringRef parameterNameRef = builder.AddStringRef(ETCConstants.LANG_E, "FSoeSafetyParameters", "FSoeSafetyParameters");
                    // The array bounds follow prmData: 12 bytes give "std:ARRAY[0..11] OF BYTE".
                    string dataType = string.Format("std:ARRAY[0..{0}] OF BYTE", prmData.Length - 1);

                    builderDataType = builder.CreateValueType(dataType);
                    // The default value lists the converter's bytes in decimal, so the parameter
                    // starts out with exactly the generated block.
                    string defaultValues = PrmDataUtil.ConvertArrayToString(prmData, DisplayMode.Decimal);

                    builderDataType.SetDefaultValue(defaultValues);

                    IBuilderParameter builderParam = paramSection.AddParameter((int)ETCConstants.ETC_FSOE_SAFETYPARAM, dataType, parameterNameRef, builderDataType);

                    // The parameter block is downloaded and can be edited offline, but is
                    // read-only online.
                    builderParam.SetAttributeDownload(true);
                    builderParam.SetAttributeChannel(ChannelType.None);
                    builderParam.SetAttributeOnlineAccess(AccessRight.ReadOnly);
                    builderParam.SetAttributeOfflineAccess(AccessRight.ReadWrite);

                    IBuilderStringRef descriptionRefParameter = builder.AddStringRef(ETCConstants.LANG_E, "FSoeSafetyParametersDescr", "FSoe safety parameters");
                    builderParam.SetDescription(descriptionRefParameter);

                    // Devices that support safe CRC get an extra BOOL parameter with default
                    // FALSE. It is not downloaded and is read-only both online and offline.
                    if (dev.bSupportsSafeCRC)
                    {
                        dataType = PREFIX_STD_BOOL;

                        builderDataType = builder.CreateValueType(dataType);

                        builderDataType.SetDefaultValue("FALSE");

                        IBuilderStringRef refParamBoolFSoeSafeCRC = builder.AddStringRef(ETCConstants.LANG_E, "FSoeSafeCRC", "FSoeSafeCRC");

                        IBuilderParameter param = paramSection.AddParameter((int)ETCConstants.ETC_FSOE_SAVECRCVALUE, dataType, refParamBoolFSoeSafeCRC, builderDataType);

                        param.SetAttributeDownload(false);
                        param.SetAttributeChannel(ChannelType.None);
                        param.SetAttributeOnlineAccess(AccessRight.ReadOnly);
                        param.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                    }
                }
                catch (Exception ex)
                {
                    // The error is stored with the source file name as prefix and also shown.
                    // Returning here skips the XML file reference and BuildDeviceDescription, so
                    // nothing is written to the stream.
                    EtherCATMessage message = new EtherCATMessage($"{dev.sFileName}: {ex.Message}", Severity.Error, Guid.Empty, 0L);
                    APEnvironment.MessageStorage.AddMessage(ESIMessageCategory.Instance, message);
                    ShowError(ex.Message);
                    return;
                }
            }

            // The source XML is attached last, after any safety files, and then the whole builder
            // is serialized into the caller's stream.
            IBuilderFileRef builderFileRef = builder.AddFileRef(null, PREFIX_LOCAL, "XMLFile", dev.sFileName);
            builderDeviceInfo.AddFileRef(ETCConstants.FILEKEY_COMMON_XML, builderFileRef);

            // build the description
            builder.BuildDeviceDescription(stream);
        }

        #region IDeviceDescriptionConverter implementation
        /// <summary>
        /// Counts the stored entries; valid indexes for GetDeviceDescription run from 0 to this
        /// value minus one.
        /// </summary>
        public int DeviceDescriptionCount
        {
            get { return _devdescbuilders.Count; }
        }

        public string GetDeviceDescription(int nIndex, Stream stream)
        {
            // Indexes outside the list throw before any builder work starts.
            if (nIndex < 0 || nIndex >= _devdescbuilders.Count)
                throw new ArgumentOutOfRangeException("nIndex", nIndex, "Index out of range");

            // ETCLogicalDevice is checked first because it is also an ETCDevice; the logical
            // branch returns at once so the slave builder never sees it.
            ETCLogicalDevice logicalDevice = _devdescbuilders[nIndex] as ETCLogicalDevice;
            if (logicalDevice != null)
            {
                CreateLogicalDevice(stream, logicalDevice);
                return string.Empty;
            }

            ETCDevice ethercatDevice = _devdescbuilders[nIndex] as ETCDevice;
            if (ethercatDevice != null)
                CreateSlaveDevice(stream, ethercatDevice);

            ETCModule moduleDevice = _devdescbuilders[nIndex] as ETCModule;
            if (moduleDevice != null)
                CreateModuleDevice(stream, moduleDevice);

            // An empty string is returned on every path; the description itself goes into the
            // stream.
            return "";
        }

        #endregion


        #region Utilities

        /// <summary>
        /// Overload with no prefix that forwards to the module-name version below.
        /// </summary>
        private IBuilderStringRef CreateNameType(DeviceObject.DeviceDescriptionBuilder.IBuilder3 builder, string stIdentifier, EtherCATModuleClass.NameType[] names)
        {
            return CreateNameType(builder, stIdentifier, string.Empty, names);
        }

        private IBuilderStringRef CreateNameType(IBuilder3 builder, string stIdentifier, string stPrefix, EtherCATModuleClass.NameType[] names)
        {
            // A null list yields null, which callers treat as no localized name.
            if (names == null) return null;
            IBuilderStringRef builderStringRef_De = null;
            IBuilderStringRef builderStringRef_En = null;
            IBuilderStringRef builderStringRef_N = null;

            foreach (var item in names)
            {
                // LcId "0", "1033" and "1031" each keep only their first entry; later duplicates
                // are ignored. The German value goes under LANG_DE and the other two under LANG_E,
                // all with the same identifier.
                if (item.LcId == "0" && builderStringRef_N == null)
                {
                    builderStringRef_N = builder.AddStringRef(ETCConstants.LANG_E, stIdentifier, stPrefix + item.Value);
                }
                if (item.LcId == "1033" && builderStringRef_En == null)
                {
                    builderStringRef_En = builder.AddStringRef(ETCConstants.LANG_E, stIdentifier, stPrefix + item.Value);
                }
                if (item.LcId == "1031" && builderStringRef_De == null)
                {
                    builderStringRef_De = builder.AddStringRef(ETCConstants.LANG_DE, stIdentifier, stPrefix + item.Value);
                }
            }
            // The result prefers German, then English, then neutral. Example: entries for "1033"
            // and "0" only return the English reference, while both strings stay registered in the
            // builder.
            if (builderStringRef_De == null) builderStringRef_De = builderStringRef_En;
            if (builderStringRef_De == null) builderStringRef_De = builderStringRef_N;
            return builderStringRef_De;
        }

        /// <summary>
        /// Variant for the info-class name type: entries with empty values are skipped and there is
        /// no neutral "0" fallback.
        /// </summary>
        private IBuilderStringRef CreateNameType(IBuilder3 builder, string stIdentifier, string stPrefix, EtherCATInfoClass.NameType[] names)
        {

            IBuilderStringRef builderStringRef_De = null;
            IBuilderStringRef builderStringRef_En = null;
            if (names != null)
            {
                foreach (var item in names)
                {
                    if (string.IsNullOrEmpty(item.Value))
                    {
                        continue;
                    }

                    if (item.LcId == "1033" && builderStringRef_En == null)
                    {
                        builderStringRef_En = builder.AddStringRef(ETCConstants.LANG_E, stIdentifier, stPrefix + item.Value);
                    }
                    if (item.LcId == "1031" && builderStringRef_De == null)
                    {
                        builderStringRef_De = builder.AddStringRef(ETCConstants.LANG_DE, stIdentifier, stPrefix + item.Value);
                    }
                }
            }
            // Without a German entry the English reference is returned, and null when neither
            // exists or the list is null.
            if (builderStringRef_De == null)
                builderStringRef_De = builderStringRef_En;
            return builderStringRef_De;
        }

        #endregion
    }
}
