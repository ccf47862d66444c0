/*
 * Turns one EtherCAT module taken from a slave XML description into a device description and
 * writes it to the given stream. CreateModuleDevice fills a single builder step by step:
 * identification and display strings, icon, a child connector with its interface names, then
 * parameter sections for general data, RxPDOs, TxPDOs and optional SDO init commands. Safety
 * modules also get a dependent logical device, and the source XML and any profile file are
 * attached as file references. Nothing reaches the stream until the final BuildDeviceDescription
 * call, so every builder call before it only adds to the builder's state.
 */
using System;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;
using System.IO;
using System.Reflection;
using System.Drawing.Drawing2D;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Ethercat
{
	public partial class EthercatDeviceDescriptionConverter : IAdditionalEtherCATDevDescConverter, IDeviceDescriptionConverter, IDeviceDescriptionConverter4, IDeviceDescriptionConverter3, IDeviceDescriptionConverter2, IDeviceDescriptionConverterMessages
	{
        internal void CreateModuleDevice(Stream stream, ETCModule module)
        {
            // Each step below adds to this one builder, and the finished description is written
            // from it only at the end of the method.
            IBuilder3 builder = APEnvironment.CreateDeviceDescriptionBuilder();
            // The namespaces are set before any string, type or file reference is added, so that
            // every reference created later uses them.
            builder.SetStringsNamespace(PREFIX_LOCAL);
            builder.SetTypesNamespace(PREFIX_LOCAL_TYPES);
            builder.SetFilesNamespace(PREFIX_LOCAL);

            // The import plugin version is recorded only when the builder also implements
            // IBuilder5; older builders skip it.
            if (builder is IBuilder5)
            {
                (builder as IBuilder5).SetImportPluginVersion(EthercatImportVersion); 
            }

            //DeviceIdentification
            IBuilderDeviceIdentification builderId = builder.CreateDeviceIdentification(68, module.GetDeviceIdString(), "0");

            //ModuleName
            //if there is no module name defined, take it from module type
            string sModuleName = module.Module.Type.Value + ", ";
            // If any localized module name already starts with "Type, ", the prefix is cleared.
            // For example, with type "AB12" and a name "AB12, Analog in", CreateNameType gets an
            // empty string instead of "AB12, ".
            foreach (EtherCATModuleClass.NameType mName in module.Module.Name)//search for prefix "ModuleType, "
            {
                if (mName.Value.StartsWith(sModuleName))
                    sModuleName = string.Empty;
            }
            IBuilderStringRef nameRef = CreateNameType(builder, "devicename", sModuleName, module.Module.Name);
            // A null name reference ends the method early, and nothing is written to the stream.
            if (nameRef == null)
                return;
            IBuilderStringRef instanceName = null;
            if (module != null)
            {
                if (module.Module?.Type?.Value != null)
                {
                    // The instance name is the module type text and is added only when that type
                    // value is present; otherwise the device info gets a null instance name.
                    instanceName = builder.AddStringRef(ETCConstants.LANG_E, "instancename", module.Module.Type.Value);
                }
            }         
            //description for type
            string sDescrType = ("EtherCAT Module imported from Slave XML: ");
            // Only the file name part of the source path goes into the type description, not the
            // directory.
            sDescrType += Path.GetFileName(module.sFileName);
            sDescrType += " Device: ";
            IBuilderStringRef descName = CreateNameType(builder, "typedevicedescription", sDescrType, module.Module.Name);
            // The string id for the vendor is taken from the first vendor name with its spaces
            // removed; the display text further down keeps the unchanged name.
            string sVendorId = module.Vendor.Name[0].Value.Replace(" ", "");
            //icon
            IBuilderFileRef builderFileIcon = null;
            // An explicit module icon takes precedence over the safety icon fallback below.
            if (!string.IsNullOrEmpty(module.IconFile))
            {
                builderFileIcon = BuildDeviceIcon(builder, module.IconFile, false, false);
            }
            // icon from FSoEMapping element
            if (module.Module.SafetyParaMapping != null && builderFileIcon == null)
            {
                try
                {
                    // The embedded safety icon is used only when no icon was built from the
                    // module's own file. Any failure while loading or building it is only traced,
                    // and the device is then described without an icon.
                    string file = CreateDeviceIconFile(APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.Ethercat.Safety.Safety.ico"), "Safety.ico");
                    builderFileIcon = BuildDeviceIcon(builder, file, false, true);
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.TraceError(e.Message);
                }
            }

            // Every character that is not an ASCII letter or digit becomes 'a', so "Foo-Bar Ltd"
            // first loses its space and then becomes "FooaBarLtd" as a string id.
            sVendorId = System.Text.RegularExpressions.Regex.Replace(sVendorId, "[^a-zA-Z0-9]", "a");
            IBuilderStringRef vendorName = builder.AddStringRef(ETCConstants.LANG_E, sVendorId, module.Vendor.Name[0].Value);
            IBuilderDeviceInfo deviceInfo = builder.CreateDeviceInfo(nameRef, descName, vendorName,
                module.Module.Type.Value, null, builderFileIcon, instanceName);

            // The bHide flag of the module is passed on, so hidden modules are still described but
            // marked as hidden.
            IBuilderDevice2 device = builder.CreateDevice2(module.bHide, builderId, deviceInfo);

            IBuilderSlotAdapter adapter;
            adapter = device.CreateSlotAdapter(1, false);

            IBuilderConnector2 slotConnector = null;
            string sInterfaceName = INTERFACE_ETHC;
            //e.g. Ethercat_1A_Module_AD04040ACCE0101
            int iVendorId = 0;
            // The vendor id is written in hex without leading zeros, while the module ident
            // further down is written in decimal. A vendor id of 0x1A and a module ident of 0x100
            // give the suffix "_1A_Module_256".
            XMLFileHelper.GetHexValue(module.Vendor.Id, out iVendorId);
            sInterfaceName += "_" + iVendorId.ToString("X") + "_Module_";
            string sSpecialRead = string.Empty;
            if (!string.IsNullOrEmpty(module.Module.Type.ModuleClass))
            {
                // This alternate name uses the module class in place of the numeric ident, for
                // example "..._1A_Module_" followed by the class text, and it is built only when a
                // class is given.
                sSpecialRead = sInterfaceName + module.Module.Type.ModuleClass;
            }
            uint iModuleIdent = 0;
            XMLFileHelper.GetHexValue(module.Module.Type.ModuleIdent, out iModuleIdent);
            // The module ident is parsed into a uint before it is appended, so it appears here as
            // a plain decimal number.
            sInterfaceName += iModuleIdent.ToString();

            //add common identification to connector if module is h7 module
            sInterfaceName += module.CommonIdentification;

            // The connector's interface name is the primary name that matching slots use; the
            // names built from the module class are added further down as additional interfaces.
            slotConnector = (IBuilderConnector2)(object)device.AddConnector(68, sInterfaceName, adapter);
            // The connector is a child with host path -1 and connector id 1, and
            // SetExplicit(false) is passed to it.
            slotConnector.SetConnectorRole(ConnectorRole.Child);
            slotConnector.SetExplicit(false);
            slotConnector.SetHostPath(-1);
            slotConnector.SetConnectorId(1);
            //Sample description for connector/ (symbolic) name
            IBuilderStringRef conName = builder.AddStringRef(ETCConstants.LANG_E, "EtherCATModule", "Module");
            slotConnector.SetInterfaceName(conName);
            //CreateCatalogInterfaceCompatibilities
            if (!string.IsNullOrEmpty(sSpecialRead))
            {
                // Each alternate name is added only when it differs from the primary name,
                // compared without regard to case, so the primary name is never listed twice.
                if (string.Compare(sSpecialRead, sInterfaceName, StringComparison.InvariantCultureIgnoreCase) != 0)
                {
                    (slotConnector as IBuilderConnector4).AddAdditionalInterface(sSpecialRead);
                }
                if (!string.IsNullOrEmpty(module.CommonIdentification))
                {
                    // This second alternate name is the class name with the common identification
                    // appended, which mirrors how the primary name got that identification.
                    sSpecialRead += module.CommonIdentification;
                    if (string.Compare(sSpecialRead, sInterfaceName, StringComparison.InvariantCultureIgnoreCase) != 0)
                    {
                        (slotConnector as IBuilderConnector4).AddAdditionalInterface(sSpecialRead);
                    }
                }
            }

            IBuilderStringRef GeneralName = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_GENERAL, ETCConstants.ETC_PARAMETERSECTION_GENERAL);
            IBuilderParameterSection parameterSectionGerneral = (slotConnector as IBuilderAddParameter).AddParameterSection(GeneralName);
            IBuilderParameter parameter;
            IBuilderValueType propertyType;

            //module ident
            IBuilderStringRef parameterNameModuleIdent = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MODULEIDENT, ETCConstants.ETC_NAME_MODULEIDENT);
            propertyType = builder.CreateValueType(PREFIX_STD_DWORD);
            // The ident from the XML goes through ConvertToIEC so that the DWORD default is in IEC
            // form. It is downloaded to the device, while the module class below is not.
            propertyType.SetDefaultValue(System.Convert.ToString(ConvertToIEC(module.Module.Type.ModuleIdent)));
            parameter = (parameterSectionGerneral as IBuilderAddParameter).AddParameter((int)ETCConstants.ETC_MODULE_MODULEIDENT, PREFIX_STD_DWORD, parameterNameModuleIdent, propertyType);
            parameter.SetAttributeOfflineAccess(AccessRight.ReadWrite);
            parameter.SetAttributeDownload(true);

            //module class
            parameterNameModuleIdent = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MODULECLASS, ETCConstants.ETC_NAME_MODULECLASS);
            propertyType = builder.CreateValueType(PREFIX_STD_STRING);
            // The class is wrapped in single quotes to form an IEC string literal, so the class
            // "AI" becomes the default value 'AI'.
            propertyType.SetDefaultValue("'" + module.Module.Type.ModuleClass + "'");
            parameter = (parameterSectionGerneral as IBuilderAddParameter).AddParameter((int)ETCConstants.ETC_MODULE_MODULECLASS, PREFIX_STD_STRING, parameterNameModuleIdent, propertyType);
            parameter.SetAttributeOfflineAccess(AccessRight.ReadWrite);
            parameter.SetAttributeDownload(false);

            //module pdo group
            if (module.Module.Type.ModulePdoGroupSpecified)
            {
                parameterNameModuleIdent = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MODULEPDOGROUP, ETCConstants.ETC_NAME_MODULEPDOGROUP);
                propertyType = builder.CreateValueType(PREFIX_STD_DINT);
                propertyType.SetDefaultValue(System.Convert.ToString(module.Module.Type.ModulePdoGroup));
                parameter = (parameterSectionGerneral as IBuilderAddParameter).AddParameter((int)ETCConstants.ETC_MODULE_MODULEPDOGROUP, PREFIX_STD_DINT, parameterNameModuleIdent, propertyType);
                parameter.SetAttributeOfflineAccess(AccessRight.ReadWrite);
                parameter.SetAttributeDownload(true);
            }

            //create pdo structures
            CreatePdoStructs(builder);
            //rx pdos
            int parameterId = (int)ETCConstants.ETC_RXPDO_ENTRIES;
            int parameterInfoId = (int)ETCConstants.ETC_RXPDO_INFOENTRIES;
            IBuilderStringRef pdoRX = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_RX, ETCConstants.ETC_PARAMETERSECTION_RX);            
            IBuilderParameterSection pdoRXSection = (slotConnector as IBuilderAddParameter).AddParameterSection(pdoRX);
            IBuilderStringRef parameterNameNoRxpdo = builder.AddStringRef(ETCConstants.LANG_E, "Parameter_NumberOfRx", "Number of RxPDOs of the Slave");
            propertyType = builder.CreateValueType(PREFIX_STD_DWORD);
            // The number of RxPDOs defaults to the length of the Rx array, or to "0" when the
            // module has no RxPdo element.
            if (module.Module.RxPdo != null)
            { 
                propertyType.SetDefaultValue(System.Convert.ToString(module.Module.RxPdo.Length));
            }
            else
            {
                propertyType.SetDefaultValue("0");
            }          
            parameter = (pdoRXSection as IBuilderAddParameter).AddParameter((int)ETCConstants.ETC_NORXPDO, PREFIX_STD_DWORD, parameterNameNoRxpdo, propertyType);
            parameter.SetAttributeDownload(true);
            parameter.SetDescription(parameterNameNoRxpdo);
            if (module.Module.RxPdo != null)
            {   
                //fill with data
                FillPdoStructs(builder, pdoRXSection, module.Module.RxPdo, parameterId, parameterInfoId, false);
            }

            //tx pdos
            parameterId = (int)ETCConstants.ETC_TXPDO_ENTRIES;
            parameterInfoId = (int)ETCConstants.ETC_TXPDO_INFOENTRIES;
            IBuilderStringRef pdoTX = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_TX, ETCConstants.ETC_PARAMETERSECTION_TX);
            IBuilderParameterSection pdoTXSection = (slotConnector as IBuilderAddParameter).AddParameterSection(pdoTX);
            IBuilderStringRef parameterNameNoTxpdo = builder.AddStringRef(ETCConstants.LANG_E, "Parameter_NumberOfTx", "Number of TxPDOs of the Slave");
            propertyType = builder.CreateValueType(PREFIX_STD_DWORD);
            // The Tx count follows the same rule as the Rx count: it is the length of the TxPdo
            // array, or "0" when that array is null.
            if (module.Module.TxPdo != null)
            {
                propertyType.SetDefaultValue(System.Convert.ToString(module.Module.TxPdo.Length));
            }
            else
            {
                propertyType.SetDefaultValue("0");
            }
            parameter = (pdoTXSection as IBuilderAddParameter).AddParameter((int)ETCConstants.ETC_NOTXPDO, PREFIX_STD_DWORD, parameterNameNoTxpdo, propertyType);
            parameter.SetAttributeDownload(true);
            parameter.SetDescription(parameterNameNoTxpdo);
            if (module.Module.TxPdo != null)
            {
                //fill with data
                FillPdoStructs(builder, pdoTXSection, module.Module.TxPdo, parameterId, parameterInfoId, true);
            }

            //SDO configuration commands
            if (module.Module.Mailbox != null && module.Module.Mailbox.CoE != null && module.Module.Mailbox.CoE.InitCmd != null && module.Module.Mailbox.CoE.InitCmd.Length > 0)
            {
                // The converter is set to hexadecimal display, so the index and subindex are
                // written in IEC integer form through GetInteger, while value and size below are
                // plain decimal strings.
                IConverterToIEC converter = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
                CreateSdoStructs(builder, true);
                IBuilderStringRef SdoName = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_SDO, ETCConstants.ETC_PARAMETERSECTION_SDO);
                IBuilderParameterSection parameterSectionSDO = (slotConnector as IBuilderAddParameter).AddParameterSection(SdoName);

                IBuilderStringRef parameterNameNoSdopdo = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SDO_CONFIG, ETCConstants.ETC_NAME_NUMBER_OF_SDO_CONFIGS);
                string sNbSDOs = System.Convert.ToString(module.Module.Mailbox.CoE.InitCmd.Length);
                propertyType = builder.CreateValueType(PREFIX_STD_UINT);
                propertyType.SetDefaultValue(sNbSDOs);
                parameter = (parameterSectionSDO as IBuilderAddParameter).AddParameter((int)ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS, PREFIX_STD_UINT, parameterNameNoSdopdo, propertyType);
                parameter.SetAttributeDownload(true);
                parameter.SetDescription(parameterNameNoSdopdo);

                // This counter gives each command its parameter id offset and its unique string
                // ids "NameN" and "CommentN". The extended parameter of the same command uses the
                // same offset.
                int iSDOConfigs = 0;
                //add commands
                foreach (EtherCATModuleClass.ModuleTypeMailboxCoEInitCmd cmd in module.Module.Mailbox.CoE.InitCmd)
                {
                    uint index = 0;
                    ushort subIndex = 0;
                    uint data = 0;
                    ushort size = 0;
                    bool bCompleteAccess = false;


                    XMLFileHelper.GetHexValue(cmd.Index.Value, out index);
                    int iSubIndex;
                    XMLFileHelper.GetHexValue(cmd.SubIndex, out iSubIndex);
                    // The subindex is parsed as an int and then cut down to ushort.
                    subIndex = (ushort)iSubIndex;

                    // The size is counted in bits, so two data bytes give a size of 16.
                    size = (ushort)(cmd.Data.Value.Length * 8);

                    // Complete access is used only when the XML both specifies the flag and sets
                    // it to true.
                    if (cmd.CompleteAccessSpecified && cmd.CompleteAccess)
                    {
                        bCompleteAccess = true;
                    }
                    // With complete access the numeric value stays 0, and the bytes are carried
                    // only by the extended array parameter further down.
                    if (!bCompleteAccess)
                    {
                        //calculate value
                        for (int i = 0; i < cmd.Data.Value.Length; i++)
                        {
                            uint iHelper = 0;
                            try
                            {
                                //convert sByte[]=> uint  --> 1, 2, 3, 4 => 0x04030201, overange is not handled here
                                iHelper = ((uint)cmd.Data.Value[i]) << i * 8;
                            }
                            catch (Exception e)
                            {
                                System.Diagnostics.Trace.TraceError(e.Message);
                            }
                            data |= iHelper;
                        }
                    }
                    IBuilderValueType SlotType = builder.CreateValueType(ETCConstants.CAN_STRUCT_SDO);
                    SlotType.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_INDEX, converter.GetInteger(index, TypeClass.UInt));
                    SlotType.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_SUBINDEX, converter.GetInteger(subIndex, TypeClass.USInt));
                    // The packed value and the bit size are written as decimal strings, while
                    // abort-on-error, jump-to-line and line are fixed at FALSE, FALSE and 0.
                    SlotType.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_VALUE, System.Convert.ToString(data));
                    SlotType.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_SIZE, System.Convert.ToString(size));
                    SlotType.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_ABORTIFERROR, "FALSE");
                    SlotType.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_JUMPTOLINE, "FALSE");
                    SlotType.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_LINE, "0");
                    // The slot dependency elements are added only when the XML marks them as
                    // specified.
                    if (cmd.Index.DependOnSlotSpecified)
                    {
                        SlotType.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT, System.Convert.ToString(cmd.Index.DependOnSlot));
                    }
                    if (cmd.Index.DependOnSlotGroupSpecified)
                    {
                        SlotType.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP, System.Convert.ToString(cmd.Index.DependOnSlotGroup));
                    }
                    // Convert.ToString of a bool gives "True" or "False".
                    SlotType.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_COMPLETE, System.Convert.ToString(bCompleteAccess));
                    byte helper = 0;
                    // Only the first listed transition is mapped to a number: PS gives 0, SO 1, SP
                    // 2, OP 3 and OS 4. An unknown transition or an empty list leaves 0, which is
                    // the same as PS.
                    if (cmd.Transition.Length > 0)
                    {
                        switch (cmd.Transition[0])
                        {
                            case EtherCATModuleClass.ModuleTypeMailboxCoEInitCmdTransition.PS:
                                helper = 0;
                                break;
                            case EtherCATModuleClass.ModuleTypeMailboxCoEInitCmdTransition.SO:
                                helper = 1;
                                break;
                            case EtherCATModuleClass.ModuleTypeMailboxCoEInitCmdTransition.SP:
                                helper = 2;
                                break;
                            case EtherCATModuleClass.ModuleTypeMailboxCoEInitCmdTransition.OP:
                                helper = 3;
                                break;
                            case EtherCATModuleClass.ModuleTypeMailboxCoEInitCmdTransition.OS:
                                helper = 4;
                                break;
                            default:
                                break;
                        }
                    }
                    SlotType.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_TRANSITION, System.Convert.ToString(helper));

                    string commentHelp = cmd.Comment;
                    if (string.IsNullOrEmpty(commentHelp))
                    {
                        // A command without a comment is named after its position, so the first
                        // unnamed command becomes "Command_0".
                        commentHelp = string.Format("Command_{0}", iSDOConfigs);
                    }
                    IBuilderStringRef parameterNameSdo = builder.AddStringRef(ETCConstants.LANG_E, "Name" + iSDOConfigs.ToString(), commentHelp);
                    // The parameter id is the SDO start address plus the counter, so command 3
                    // gets ETC_SDO_START_ADDRESS + 3.
                    IBuilderParameter parameterSdo = (parameterSectionSDO as IBuilderAddParameter).AddParameter((int)ETCConstants.ETC_SDO_START_ADDRESS + iSDOConfigs, ETCConstants.CAN_STRUCT_SDO, parameterNameSdo, SlotType);

                    if (!string.IsNullOrEmpty(commentHelp))
                    {
                        IBuilderStringRef parameterDescSdo = builder.AddStringRef(ETCConstants.LANG_E, "Comment" + iSDOConfigs.ToString(), commentHelp);
                        parameterSdo.SetDescription(parameterDescSdo);
                    }
                    parameterSdo.SetAttributeDownload(true);
                    //add another parameter with the data extended if the complete access is true or size is to big for uint
                    if (bCompleteAccess || size > 32)
                    {
                        StringBuilder sb = new StringBuilder();
                        for (int i = 0; i < cmd.Data.Value.Length; i++)
                        {
                            if (sb.Length > 0)
                            {
                                sb.Append(",");
                            }
                            // Bytes are written in hex without padding, so the bytes 0x0A, 0xFF,
                            // 0x01 become the literal [16#A,16#FF,16#1].
                            sb.Append("16#" + cmd.Data.Value[i].ToString("X"));
                        }
                        string sHelperV = "[" + sb.ToString() + "]";
                        // The array bounds follow the data length, so six bytes give the type
                        // std:ARRAY[0..5] OF BYTE.
                        string sTypeIec = string.Format("std:ARRAY[0..{0}] OF BYTE", cmd.Data.Value.Length - 1);
                        propertyType = builder.CreateValueType(sTypeIec);
                        propertyType.SetDefaultValue(sHelperV);
                        // The extended parameter uses its own base id with the same counter
                        // offset, and it reuses the name string of the command it belongs to.
                        parameterSdo = (parameterSectionSDO as IBuilderAddParameter).AddParameter((int)ETCConstants.ETC_SDO_START_ADDRESS_EXTENDED + iSDOConfigs, sTypeIec, parameterNameSdo, propertyType);
                        parameterSdo.SetAttributeDownload(true);
                    }
                    iSDOConfigs++;
                }
            }

            //safety
            if (module.bIsSafetyModule && module.Module.SafetyParaMapping != null)
            {
                //add logical device
                IBuilderAddLogicalDevice deviceLog = device as IBuilderAddLogicalDevice;
                // The logical device is added only when the device builder supports
                // IBuilderAddLogicalDevice; otherwise the safety part is left out without any
                // error.
                if (deviceLog != null)
                {
                    IBuilderLogicalDevice logicalDevice = deviceLog.AddLogicalDevice();
                    logicalDevice.SetInsertAutoIndex(0);
                    // For example, a device name "X" with CRC "1234ABCD" gives "X FSoE 1234ABCD";
                    // without a CRC the name ends at "FSoE".
                    string funcdName = module.stDeviceName + " FSoE";
                    if (!string.IsNullOrEmpty(module.Crc32))
                    {
                        funcdName += " " + module.Crc32;
                    }
                    string funcDescr = "Revision=16#" + module.stRevision;
                    // The same name and revision description, under type 151, identify both the
                    // matching logical device and the dependent device below, so the two always
                    // refer to the same device.
                    logicalDevice.AddMatchingLogicalDevice(151, funcdName, funcDescr);
                    if (device is IBuilderDependentDevice)
                    {
                        IBuilderDeviceIdentification builderIdLogicDevice = builder.CreateDeviceIdentification(151, funcdName, funcDescr);
                        (device as IBuilderDependentDevice).AddDependentDevice(builderIdLogicDevice);
                    }
                }
            }

            //add file reference
            IBuilderFileRef builderFile = builder.AddFileRef(null, PREFIX_LOCAL, "XMLFile", module.sFileName);
            // The source slave XML is always attached under the common XML key.
            deviceInfo.AddFileRef(ETCConstants.FILEKEY_COMMON_XML, builderFile);

            // add profile file reference if present
            if (module?.Module?.Profile?.Item is string)
            {
                builderFile = builder.AddFileRef(null, PREFIX_LOCAL, "XMLDictFile", module.Module.Profile.Item as string);
                deviceInfo.AddFileRef(ETCConstants.FILEKEY_COMMON_XML_DICT, builderFile);
            }

            //webinterface
            if (slotConnector is IBuilderConnector4)
            {
                (slotConnector as IBuilderConnector4).AddShowEditor("EthercatSDOEditorPage");
                (slotConnector as IBuilderConnector4).AddShowEditor("IoMappingEditor");
                (slotConnector as IBuilderConnector4).AddShowEditor("DeviceInformation");
            }           

            // The full description is serialized to the stream here, as the last step after every
            // element above has been added to the builder.
            builder.BuildDeviceDescription(stream);
        }
	}
}
