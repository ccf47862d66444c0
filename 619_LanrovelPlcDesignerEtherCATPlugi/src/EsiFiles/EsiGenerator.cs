/*
 * Builds an EtherCAT ESI XML file for a controller device. It loads a template ESI, stamps the
 * product code, revision and device name into it, and then adds one object dictionary entry for
 * each parameter in the device's LXD file. Create loads the template into _doc and drives the run.
 * AddAllDeviceParameterToEsiFile locates the Objects and DataTypes sections, which every later add
 * method writes into, and walks the LXD objects, sending records and simple objects down separate
 * paths that share helpers for types, flags, properties, defaults and value conversion. Parameters
 * marked as overwritten reuse a placeholder object already in the template instead of a newly
 * created one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using PELTELOR.ElreVia.Core;
using Lanrovel.Engineering.Communication.Contracts.Model;
using DorsaVo;
using DorsaVo.Common;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EsiFiles
{
    /// <summary>
    /// Holds per-run state in fields (document, section nodes, base-type cache, enum counter), so
    /// one instance must not run two Create calls at the same time.
    /// </summary>
    internal class EsiGenerator
    {
        #region Member
        /// <summary>
        /// Extension appended by CreatePlcProjectEsiFileName to internal ESI copies.
        /// </summary>
        public const string EsiFileNameExtensionIntern = "intesi";

        /// <summary>
        /// Objects section of the loaded template. It is set by AddAllDeviceParameterToEsiFile and
        /// read by every method that adds a new object, so those methods depend on that one having
        /// run first.
        /// </summary>
        private XmlNode _nodeObjects;
        /// <summary>
        /// DataTypes section of the template; receives record data types, enum data types from
        /// select lists and any missing base types.
        /// </summary>
        private XmlNode _nodeDataTypes;
        /// <summary>
        /// Template document loaded by Create; every element is created from it so it can be
        /// appended into its tree.
        /// </summary>
        private XmlDocument _doc;

        /// <summary>
        /// Used only as a set of ESI base type names already checked in this run; every value is
        /// null.
        /// </summary>
        private readonly IDictionary<string, object> _esiBaseTypeList = new Dictionary<string, object>();
        /// <summary>
        /// Fixed culture for number parsing, so LXD values with '.' decimals parse the same
        /// whatever the machine culture is.
        /// </summary>
        private readonly CultureInfo _cultureInfoEnUs = new CultureInfo("en-US");
        /// <summary>
        /// Supplies the device GUID for the LXD file name and the device object for parameter
        /// lookups.
        /// </summary>
        private readonly ILesControllerDevice _lesControllerDevice;

        /// <summary>
        /// Counts down to name the enum data types built from select lists. Each select list takes
        /// the current value and decrements it, so names stay unique within one run.
        /// </summary>
        private int _enumDecrementCounter = 4095;
        #endregion
        
        #region Constructor
        public EsiGenerator(ILesControllerDevice lesControllerDevice)
        {
            _lesControllerDevice = lesControllerDevice;
        }
        #endregion

        #region Function member
        /// <summary>
        /// Loads the template at sourcePath, patches identity fields, appends all device parameters
        /// and saves the result as "Esi_" plus baseOutputName with the template's extension inside
        /// tempFolderPath. Returns false without writing a file if tempFolderPath is null or the
        /// template lacks Device/Type or its ProductCode attribute. A template without Objects or
        /// DataTypes makes the parameter pass throw instead.
        /// </summary>
        public bool Create(string sourcePath, string name, string description, string taManufacturer, uint productCode, Version firmwareVersion, int taNumber, byte taVersion, string tempFolderPath, string baseOutputName)
        {
            if (tempFolderPath == null) return false;

            // Joined with a literal backslash, so tempFolderPath is expected without a trailing
            // separator; e.g. folder "T", base "Dev" and source "a.xml" give "T\Esi_Dev.xml".
            string targetPath = tempFolderPath + "\\" + "Esi_" + baseOutputName + Path.GetExtension(sourcePath);

            // Cleared before loading because the cached names refer to DataType entries of the
            // previous document.
            _esiBaseTypeList.Clear();

            _doc = new XmlDocument();
            _doc.Load(sourcePath);

            // Only the first Device in the template is patched.
            XmlNode node = _doc.SelectSingleNode("EtherCATInfo/Descriptions/Devices/Device/Type");
            if ((node == null) || (node.Attributes == null)) return false;

            XmlAttribute xmlAttribute = node.Attributes["ProductCode"];
            if (xmlAttribute == null) return false;

            // Product code as 8-digit hex in ESI "#x" notation, e.g. 4660 becomes "#x00001234".
            xmlAttribute.Value = string.Format(CultureInfo.InvariantCulture, "#x{0:X8}", productCode);

            xmlAttribute = node.Attributes["RevisionNo"];

            // RevisionNo is optional. When present it packs the major version (at least 4 hex
            // digits), the minor version (at least 2) and taVersion (2); e.g. 1.2 with taVersion 3
            // gives "#x00010203".
            if (xmlAttribute != null)
            {
                xmlAttribute.Value =
                    string.Format("#x{0:X4}{1:X2}{2:X2}", firmwareVersion.Major, firmwareVersion.Minor, taVersion);
            }

            // Add additional info to original device name
            node = _doc.SelectSingleNode("EtherCATInfo/Descriptions/Devices/Device/Name");
            if (node != null)
            {
                var replaceXmlSpecialChars = new Dictionary<string, string> {
                    { "&", "&amp;" },
                    { "<", "&lt;" },
                    { ">", "&gt;" }
                };
            
                // Builds one pattern matching any of &, < or >, so a single Replace escapes them
                // all. Escaping is needed because the text is appended through InnerXml, which
                // parses markup. Handling & in the same pass keeps inserted entities from being
                // escaped again.
                Regex rgx = new Regex(String.Join("|", replaceXmlSpecialChars.Keys.Select(k => Regex.Escape(k))));
                string safeNameForDeviceFile = rgx.Replace(name, (m) => replaceXmlSpecialChars[m.Value]);
                // Appends firmware and TA details after the existing name; e.g. firmware 1.2, name
                // "Axis", taNumber 7 and taVersion 3 add " FW V01.02 - TA Axis (7) V03".
                node.InnerXml += String.Format(" FW V{0:d2}.{1:d2} - TA {2} ({3}) V{4:d2}",
                                                firmwareVersion.Major,
                                                firmwareVersion.Minor,
                                                safeNameForDeviceFile,
                                                taNumber,
                                                taVersion);
            }

            // Object 0x1018 subitems are found by their Name text; a template lacking them is left
            // unchanged here.
            node = _doc.SelectSingleNode("descendant::Object[Index='#x1018']/Info/SubItem[Name='ECAT: Product code']/Info/DefaultValue");
            if (node != null)
            {
                // Written as a plain decimal number, unlike the hex ProductCode attribute above.
                node.InnerText = productCode.ToString();
            }

            node = _doc.SelectSingleNode("descendant::Object[Index='#x1018']/Info/SubItem[Name='ECAT: ESI revision']/Info/DefaultValue");
            if (node != null)
            {
                node.InnerText = APEnvironment.LanrovelLesAdapter.TaIdentification.GetProductCodeRevisionFromFirmwareVersion(firmwareVersion, taVersion).ToString();
            }

            // add all parameter
            AddAllDeviceParameterToEsiFile();

            // Output is saved as ISO-8859-1 with tab indentation.
            var xmlWriterSettings = new XmlWriterSettings
            {
                Encoding = Encoding.GetEncoding("ISO-8859-1"),
                Indent = true,
                IndentChars = "\t"
            };
            // XmlWriter.Create with a file name replaces any existing file at targetPath.
            XmlWriter xw = XmlWriter.Create(targetPath, xmlWriterSettings);
            _doc.Save(xw);
            xw.Close();

            return true;
        }

        /// <summary>
        /// Must run before any add method because it sets _nodeObjects and _nodeDataTypes. Throws
        /// if the template has no Objects or no DataTypes element.
        /// </summary>
        private void AddAllDeviceParameterToEsiFile()
        {
            _nodeObjects = _doc.SelectSingleNode("descendant::Objects");
            if (_nodeObjects == null)
            {
                throw new Exception("No element 'Objects' in ESI template");
            }

            _nodeDataTypes = _doc.SelectSingleNode("descendant::DataTypes");
            if (_nodeDataTypes == null)
            {
                throw new Exception("No element 'DataTypes' in ESI template");
            }

            // The LXD file is found through the controller device GUID. Objects are processed in
            // file order, so generated objects and enum data types appear in that order.
            LXD lxd = new LXDReader().Read(APEnvironment.LanrovelParameter.GetPlcProjectLxdFileName(_lesControllerDevice.DeviceObjectGuid));
            // Reset so enum type names start from the same value on every run.
            _enumDecrementCounter = 4095;

            foreach (LXDObject lxdObject in lxd.Application.ObjectList.Objects)
            {
                // Objects that are neither record nor simple are skipped.
                if (lxdObject.IsRecordObject)
                {
                    AddParameterRecordToEsiFile(lxdObject);
                }
                else if (lxdObject.IsSimpleObject)
                {
                    AddParameterSimpleToEsiFile(lxdObject);
                }
            }
        }

        /// <summary>
        /// Emits one object for a simple LXD entry, using the parameter at subindex 0 of its index.
        /// Nothing is written when the device or that parameter, as an index parameter, cannot be
        /// found.
        /// </summary>
        private void AddParameterSimpleToEsiFile(LXDObject lxdObject)
        {
            var lesDevice = _lesControllerDevice.GetDeviceFromLes();
            if (lesDevice == null) return;

            var lesParameter = APEnvironment.EngineeringSystemProvider.ParameterManager.GetParameter(lesDevice, APEnvironment.LanrovelParameter.CreateSoftPlcParameterId(lxdObject.Index, 0)) as IIndexParameter;

            if (lesParameter == null) return;

            XmlNode nodeObjectAdd = null;
            LXDIpcAttributes lxdIpcAttributes = GetLxdIpcAttributes(lxdObject);

            // Parameter are overwritten by user -> Read our placeholder parameter from template and adjust it
            if (lxdIpcAttributes?.ParameterOverwritten == "true")
            {
                // For an overwritten parameter, the template's placeholder object with the same
                // index is emptied and refilled in place. If no placeholder exists, the parameter
                // is dropped rather than added as a new object.
                nodeObjectAdd = PrepareOverwriteSimpleOriginalParameter(lxdObject);
                if (nodeObjectAdd == null) return;
            }

            // Reached for non-overwritten parameters; the new object goes to the end of the
            // Objects section.
            if (nodeObjectAdd == null)
            {
                nodeObjectAdd = _doc.CreateElement("Object");
                _nodeObjects.AppendChild(nodeObjectAdd);
            }

            // Add index
            XmlElement newIndexNode = _doc.CreateElement("Index");
            // Index as "#x" plus four hex digits, e.g. 8192 becomes "#x2000".
            newIndexNode.InnerText = $"#x{lxdObject.Index:X4}";
            nodeObjectAdd.AppendChild(newIndexNode);

            // Add name
            XmlElement newNameNode = _doc.CreateElement("Name");
            newNameNode.InnerText = lxdObject.Name;
            nodeObjectAdd.AppendChild(newNameNode);

            // Add info
            XmlElement newInfoNode = _doc.CreateElement("Info");
            // add additional node -> type + flags
            AddAdditionalParameterElements(nodeObjectAdd, lxdObject, lxdIpcAttributes, lesParameter, SubIndexType.NoSubIndices, 0, newInfoNode, out var bitSize, out var tagNameOfDefaultValue);

            // AddAdditionalParameterElements already appended the Info node after BitSize; it is
            // filled only now. The bit size and default tag chosen by the type step decide how the
            // default is formatted.
            AddDefaultValueAndLimits(newInfoNode, lxdObject, lesParameter, bitSize, tagNameOfDefaultValue, lxdObject.Default);
        }

        /// <summary>
        /// Emits a record object with its own DataType named "DT" plus the index in four hex
        /// digits, e.g. index 0x2001 gives "DT2001". The object's Info gets one SubItem per entry
        /// with its default. The DataType gets SubItems with SubIdx, type, BitSize and BitOffs.
        /// </summary>
        private void AddParameterRecordToEsiFile(LXDObject lxdObject)
        {
            var lesDevice = _lesControllerDevice.GetDeviceFromLes();
            if (lesDevice == null) return;

            // Running bit offset into the record, despite its name; both BitSize elements receive
            // its final value.
            int byteOfsDataType = 0;
            bool parameterInTemplateOverwritten = false;
            XmlNode newObjectNode;
            XmlNode newDataTypeNode;

            // Built detached and inserted only at the end, if at all.
            newObjectNode = _doc.CreateElement("Object");

            // Add index
            XmlElement newIndexNode = _doc.CreateElement("Index");
            newIndexNode.InnerText = $"#x{lxdObject.Index:X4}";
            newObjectNode.AppendChild(newIndexNode);

            // Add name
            XmlElement newNameNode = _doc.CreateElement("Name");
            newNameNode.InnerText = lxdObject.Name;
            newObjectNode.AppendChild(newNameNode);

            // Add type
            XmlElement newTypeNode = _doc.CreateElement("Type");
            newTypeNode.InnerText = $"DT{lxdObject.Index:X4}";
            newObjectNode.AppendChild(newTypeNode);

            // Add BitSize
            XmlElement newBitSizeNode = _doc.CreateElement("BitSize");
            // Left empty until all sub-objects are laid out.
            newObjectNode.AppendChild(newBitSizeNode);

            // Add Info node
            XmlElement newInfoNode = _doc.CreateElement("Info");
            newObjectNode.AppendChild(newInfoNode);

            // Add data type
            newDataTypeNode = _doc.CreateElement("DataType");

            // Add name
            newNameNode = _doc.CreateElement("Name");
            // The data type name equals the object's Type text, which is what links the two.
            newNameNode.InnerText = newTypeNode.InnerText;
            newDataTypeNode.AppendChild(newNameNode);

            // Add BitSize
            XmlElement newBitSizeDataTypeNode = _doc.CreateElement("BitSize");
            newDataTypeNode.AppendChild(newBitSizeDataTypeNode);

            // Subindex 0 entry whose default is the number of sub-objects, e.g. 5 entries give
            // "5". With a null parameter the value is written unchanged as DefaultValue and no
            // limits are added.
            AddSubItemContent(newInfoNode, null, null, null, "SubIndex 000", -1, TagNameOfDefaultValue.DefaultValue, lxdObject.SubObjectRecord.SubObjects.Count.ToString());

            // Subindex 0 in the data type is typed USINT at bit offset 0. The bit size it reports
            // is discarded.
            AddSubItemToDataType(newDataTypeNode, null, lxdObject, null, APEnvironment.EngineeringSystemProvider.ParameterManager.GetParameter(lesDevice, APEnvironment.LanrovelParameter.CreateSoftPlcParameterId(lxdObject.Index, 0)) as IIndexParameter, SubIndexType.SubIndex0, "SubIndex 000", byteOfsDataType, out _, out _);
            // Reserves 16 bits for subindex 0, so the first real entry starts at offset 16.
            byteOfsDataType += 16;

            foreach (LXDSingleRecordSubObject lxdSubObject in lxdObject.SubObjectRecord.SubObjects)
            {
                // Looks up the parameter for each sub-object. If it is not an index parameter,
                // AddSubItemToDataType writes nothing and returns size 0, so the offset does not
                // advance, while the Info SubItem is still added.
                var lesParameter = APEnvironment.EngineeringSystemProvider.ParameterManager.GetParameter(lesDevice, APEnvironment.LanrovelParameter.CreateSoftPlcParameterId(lxdObject.Index, lxdSubObject.SubIndex));
                LXDIpcAttributes lxdIpcAttributes = GetLxdIpcAttributes(lxdSubObject);

                // Parameter are overwritten by user -> Read our placeholder parameter from template, search in field data template for our node and adjust it
                if (lxdIpcAttributes?.ParameterOverwritten == "true")
                {
                    // Overwritten entries are patched into the template's placeholder object and
                    // data type at their existing bit offsets; their size is not added to the
                    // running offset.
                    parameterInTemplateOverwritten = true;
                    OverwriteRecordOriginalParameter(lxdObject, lxdSubObject, lxdIpcAttributes, lesParameter);
                }
                else
                {
                    AddSubItemToDataType(newDataTypeNode, null, lxdSubObject, lxdIpcAttributes, lesParameter as IIndexParameter, SubIndexType.NormalSubIndex, lxdSubObject.Name, byteOfsDataType, out int bitSizeDataType, out var targetTagNameOfDefaultValue);
                    AddSubItemContent(newInfoNode, null, lxdSubObject, lesParameter as IIndexParameter, lxdSubObject.Name, bitSizeDataType, targetTagNameOfDefaultValue, lxdSubObject.Default);

                    // Each entry starts on a 16-bit boundary. E.g. offset 16 plus a 1-bit BOOL
                    // gives 17, which is padded by 15 to 32; a 32-bit DINT starting at 32 ends at
                    // 64 with no padding.
                    byteOfsDataType += bitSizeDataType;
                    if (byteOfsDataType % 16 != 0) byteOfsDataType += 16 - (byteOfsDataType % 16);
                }
            }

            // The same total goes to the object and to its data type.
            newBitSizeNode.InnerText = byteOfsDataType.ToString();
            newBitSizeDataTypeNode.InnerText = newBitSizeNode.InnerText;

            // When any entry went to the template placeholder, the newly built object and data
            // type are not inserted, and the template's own record stays in the document.
            if (parameterInTemplateOverwritten == false)
            {
                _nodeDataTypes.AppendChild(newDataTypeNode);
                _nodeObjects.AppendChild(newObjectNode);
            }
        }

        // Take the original prepared placeholder object and data type from esi exzample file and use it as a template for our current parameter by deleting old childnodes
        private XmlNode PrepareOverwriteSimpleOriginalParameter(LXDObject lxdObject)
        {
            // Find our area of xml document
            XmlNode instanceObjectNode = _doc.SelectSingleNode($"descendant::Object[Index='#x{lxdObject.Index:X4}']");
            // Returns null when the template has no object with this index, which makes the caller
            // drop the parameter.
            if (instanceObjectNode == null) return null;

            // Find our area of data type section
            XmlNode instanceDataTypeName = _doc.SelectSingleNode($"descendant::Object[Index='#x{lxdObject.Index:X4}']/Type");
            if (instanceDataTypeName == null) return null;

            // Only a "DT"-named type refers to an entry in DataTypes. The first DataType with that
            // name is removed because the caller writes a fresh type description.
            if (instanceDataTypeName.InnerText.StartsWith("DT"))
            {
                XmlNode instanceDataTypeNode = _doc.SelectSingleNode(
                    "descendant::DataType[Name='" + instanceDataTypeName.InnerText + "']");
                if (instanceDataTypeNode != null)
                {
                    instanceDataTypeNode.ParentNode?.RemoveChild(instanceDataTypeNode);
                }
            }

            // LXD should be added
            instanceObjectNode.RemoveAll();

            // The node has lost its children and attributes but keeps its position in Objects, so
            // refilling it keeps the template's order.
            return instanceObjectNode;
        }

        // Overwrite the original esi file content node with new content of esi strings
        private bool OverwriteRecordOriginalParameter(LXDObject lxdObject, LXDSingleRecordSubObject lxdSubObject, LXDIpcAttributes lxdIpcAttributes, Lanrovel.Engineering.Parameter.Contracts.Model.IParameter lesParameter)
        {
            // Find our area of xml document
            XmlNode instanceObjectNode = _doc.SelectSingleNode($"descendant::Object[Index='#x{lxdObject.Index:X4}']");
            // Returns false when the template has no object for this index, no Type under it, or
            // no DataType with that name.
            if (instanceObjectNode == null) return false;

            // Find our area of data type section
            XmlNode instanceDataTypeName = _doc.SelectSingleNode($"descendant::Object[Index='#x{lxdObject.Index:X4}']/Type");
            if (instanceDataTypeName == null) return false;

            XmlNode instanceDataTypeNode = _doc.SelectSingleNode("descendant::DataType[Name='" + instanceDataTypeName.InnerText + "']");
            if (instanceDataTypeNode == null) return false;

            // Get the index xml position - look for node <SubIndex>xx</SubIndex>
            XmlNode subIndexNode = null;
            // Counts the SubItems before the match. The count is later used as the child position
            // inside the object's Info, which relies on Info children following the same order as
            // the data type's SubItems.
            var currentIndex = 0;
            foreach (XmlNode childNode in instanceDataTypeNode.ChildNodes)
            {
                if (childNode.Name != "SubItem")
                {
                    continue;
                }

                // Reads the first child of each SubItem as its subindex; a non-numeric one never
                // matches. Matching also needs an index parameter, otherwise nothing matches and
                // false is returned.
                if (int.TryParse(childNode.FirstChild.InnerText, out var index) && lesParameter is IIndexParameter indexParameter && index == indexParameter.SubIndex)
                {
                    subIndexNode = childNode;
                    break;
                }

                currentIndex++;
            }

            if (subIndexNode == null) return false;

            // Get the byte offset - look for node <BitOffs>xx</BitOffs>
            var byteOffsDataType = -1;
            // Scans child elements in order until BitOffs. A "DT"-named Type seen before it has
            // its DataType removed.
            foreach (XmlNode childNode in subIndexNode.ChildNodes)
            {
                if (childNode.Name == "Type")
                {
                    if (childNode.InnerText.StartsWith("DT"))
                    {
                        XmlNode instanceDataType2Node = _doc.SelectSingleNode("descendant::DataType[Name='" + childNode.InnerText + "']");
                        if (instanceDataType2Node != null)
                        {
                            instanceDataType2Node.ParentNode?.RemoveChild(instanceDataType2Node);
                        }
                    }
                }
                else if (childNode.Name == "BitOffs")
                {
                    // Keeps the placeholder's existing bit offset, so the rewritten entry stays
                    // where the template put it; a non-numeric value parses as 0.
                    int.TryParse(childNode.InnerText, out byteOffsDataType);
                    break;
                }
            }

            // -1 remains only when no BitOffs element was found.
            if (byteOffsDataType == -1) return false;

            // Delete entries in data type section
            subIndexNode.RemoveAll();

            // Get the info xml position - look for node <Info>
            XmlNode itemNode = _doc.SelectSingleNode(
                "descendant::Object[Index='#x" + $"{lxdObject.Index:X4}" + "']/Info")?.ChildNodes[currentIndex];
            // Info child at the matching position; false is returned when the object has no Info
            // or too few children.
            if (itemNode == null) return false;

            // Cleared like the data type SubItem above, so both are rebuilt from the LXD entry.
            itemNode.RemoveAll();

            // Add original parameter in data type section
            AddSubItemToDataType(null, subIndexNode, lxdSubObject, lxdIpcAttributes, lesParameter as IIndexParameter, SubIndexType.NormalSubIndex, lxdSubObject.Name, byteOffsDataType, out int bitSizeDataType, out var targetTagNameOfDefaultValue);

            // Copy subitem node elements in data type section to info section of object
            AddSubItemContent(null, itemNode, lxdSubObject, lesParameter as IIndexParameter, lxdSubObject.Name, bitSizeDataType, targetTagNameOfDefaultValue, lxdSubObject.Default);

            return true;
        }

        /// <summary>
        /// Reads the attributes from the first IPC child. Returns null when there is no IPC child,
        /// when it does not hold exactly one IpcAttributes element, or when that element is not
        /// LXDIpcAttributes.
        /// </summary>
        private LXDIpcAttributes GetLxdIpcAttributes(LXDObjectElementsGroup lxdObjectElementGroup)
        {
            List<LXDElement> ipc = lxdObjectElementGroup.GetChilds("IPC");
            if ((ipc == null) || (ipc.Count == 0)) return null;

            List<LXDElement> lxdIpcAttributesList = ipc[0].GetChilds("IpcAttributes");

            if (lxdIpcAttributesList?.Count == 1)
            {
                return lxdIpcAttributesList[0] as LXDIpcAttributes;
            }

            return null;
        }

        /// <summary>
        /// Writes Name and Info, with limits and default, into a new SubItem under parentNode or
        /// into the existing nodeObjectSubIndex. parentNode is used only when nodeObjectSubIndex is
        /// null.
        /// </summary>
        private void AddSubItemContent(XmlNode parentNode, XmlNode nodeObjectSubIndex, LXDObjectElementsGroup lxdObjectElementGroup, IParameter lesParameter, string name, int bitSize, TagNameOfDefaultValue tagNameOfDefaultValue, string defaultValue)
        {
            XmlNode newNode;
            if (nodeObjectSubIndex == null)
            {
                newNode = _doc.CreateElement("SubItem");
                parentNode.AppendChild(newNode);
            }
            else
            {
                newNode = nodeObjectSubIndex;
            }

            XmlElement newNameNode = _doc.CreateElement("Name");
            newNameNode.InnerText = name;
            newNode.AppendChild(newNameNode);

            XmlElement newInfoNode = _doc.CreateElement("Info");
            newNode.AppendChild(newInfoNode);

            AddDefaultValueAndLimits(newInfoNode, lxdObjectElementGroup, lesParameter, bitSize, tagNameOfDefaultValue, defaultValue);
        }

        /// <summary>
        /// Adds MinValue and MaxValue and a default element to infoNode. Limits need the
        /// parameter's Option to be a linear value, write access and LXD limits; a default needs a
        /// non-blank string.
        /// </summary>
        private void AddDefaultValueAndLimits(XmlNode infoNode, LXDObjectElementsGroup lxdObjectElementGroup, IParameter lesParameter, int bitSize, TagNameOfDefaultValue tagNameOfDefaultValue, string defaultValue)
        {
            var withScalFactor = false;
            if (lesParameter?.Option is ILinearValue linearValue)
            {
                // Any ratio other than 1/1 means values are converted to raw units before writing.
                if (linearValue.Denominator != 1 || linearValue.Numerator != 1)
                {
                    withScalFactor = true;
                }

                // No range limits needed for ro parameter
                if ((lesParameter.Attributes.HasWriteAccess()) && (lxdObjectElementGroup.Limits != null))
                {
                    XmlElement limitNode = _doc.CreateElement("MinValue");
                    // Limits are always formatted as DefaultValue with bitSize -1, so REAL and
                    // LREAL limits carry the "#x" prefix.
                    limitNode.InnerText = ConvertLxdDataValueToConformEsiValue(lxdObjectElementGroup, lesParameter,-1,TagNameOfDefaultValue.DefaultValue, lxdObjectElementGroup.Limits.LowLimit, withScalFactor);
                    infoNode.AppendChild(limitNode);

                    limitNode = _doc.CreateElement("MaxValue");
                    limitNode.InnerText = ConvertLxdDataValueToConformEsiValue(lxdObjectElementGroup, lesParameter, -1, TagNameOfDefaultValue.DefaultValue, lxdObjectElementGroup.Limits.HighLimit, withScalFactor);
                    infoNode.AppendChild(limitNode);
                }

            }

            // An empty or whitespace default adds no default element.
            if (!string.IsNullOrWhiteSpace(defaultValue))
            {
                string descrText = "";
                switch (tagNameOfDefaultValue)
                {
                    case TagNameOfDefaultValue.DefaultValue: descrText = "DefaultValue"; break;
                    case TagNameOfDefaultValue.DefaultData: descrText = "DefaultData"; break;
                    case TagNameOfDefaultValue.DefaultString: descrText = "DefaultString"; break;
                    default:
                        break;
                }

                // The element name follows the tag from the type step: DefaultData for strings and
                // select lists, and DefaultValue for the other types, bit-coded ones included.
                XmlElement newDescrDefaultNode = _doc.CreateElement(descrText);
                newDescrDefaultNode.InnerText = ConvertLxdDataValueToConformEsiValue(lxdObjectElementGroup, lesParameter, bitSize, tagNameOfDefaultValue, defaultValue, withScalFactor);
                infoNode.AppendChild(newDescrDefaultNode);
            }
        }

        /// <summary>
        /// Writes SubIdx, Name and the type elements into a new SubItem under dataTypeNode or into
        /// the given subIndexTypeNode. Returns bitSize 0 and the DefaultValue tag, writing nothing,
        /// when lesParameter is null.
        /// </summary>
        private void AddSubItemToDataType(XmlNode dataTypeNode, XmlNode subIndexTypeNode, LXDObjectElementsGroup lxdObjectElementGroup, LXDIpcAttributes lxdIpcAttributes, IIndexParameter lesParameter, SubIndexType subIndexType, string name, int bitOffset, out int bitSize, out TagNameOfDefaultValue tagNameOfDefaultValue)
        {
            bitSize = 0;
            tagNameOfDefaultValue = TagNameOfDefaultValue.DefaultValue;

            if (lesParameter == null) return;

            XmlNode newSubItemNode;
            if (subIndexTypeNode == null)
            {
                newSubItemNode = _doc.CreateElement("SubItem");
                dataTypeNode.AppendChild(newSubItemNode);
            }
            else
            {
                newSubItemNode = subIndexTypeNode;
            }

            // Add SubIdx
            XmlElement newSubIndNode = _doc.CreateElement("SubIdx");
            // SubIdx comes from the parameter, not from the LXD sub-object.
            newSubIndNode.InnerText = lesParameter.SubIndex.ToString();
            newSubItemNode.AppendChild(newSubIndNode);

            // Add name
            XmlElement newNameNode = _doc.CreateElement("Name");
            newNameNode.InnerText = name;
            newSubItemNode.AppendChild(newNameNode);

            // Add additional node -> type + flags
            AddAdditionalParameterElements(newSubItemNode, lxdObjectElementGroup, lxdIpcAttributes, lesParameter, subIndexType, bitOffset, null, out bitSize, out tagNameOfDefaultValue);
        }

        /// <summary>
        /// Appends Type, BitSize, then Info for simple objects or BitOffs for record entries, then
        /// Flags and the properties, in that order. Returns the bit size and the default tag used
        /// later by AddDefaultValueAndLimits.
        /// </summary>
        private void AddAdditionalParameterElements(XmlNode parent, LXDObjectElementsGroup lxdObjectElementGroup, LXDIpcAttributes lxdIpcAttributes, IIndexParameter lesParameter, SubIndexType subIndexType, int bitOffset, XmlNode xmlNodeInfo, out int bitSize, out TagNameOfDefaultValue tagNameOfDefaultValue)
        {
            List<XmlNode> newList = null;
            tagNameOfDefaultValue = TagNameOfDefaultValue.DefaultValue;

            // Add type
            if ((lxdObjectElementGroup.BitTextList != null) && (lxdObjectElementGroup.BitTextList.BitTexts.Count > 0) && (lesParameter.ItemDataType!= ItemDataType.String))
            {
                // Bit texts take precedence over a select list, and strings never use either.
                // Bit-coded entries keep the base type and collect BitCoding properties that are
                // placed after Flags.
                newList = AddBitCodedList(parent, lxdObjectElementGroup, lesParameter, out bitSize);
            }
            else if ((lxdObjectElementGroup.SelectList != null) && (lxdObjectElementGroup.SelectList.SelectTexts.Count > 0) && (lesParameter.ItemDataType != ItemDataType.String))
            {
                // Select lists get their own enum data type, and their default is written as
                // DefaultData.
                AddSelectList(parent, lxdObjectElementGroup, lesParameter, out bitSize);
                tagNameOfDefaultValue = TagNameOfDefaultValue.DefaultData;
            }
            else
            {
                // Add type
                XmlElement newTypeNode = _doc.CreateElement("Type");
                newTypeNode.InnerText = GetEsiParameterDataType(lxdObjectElementGroup, lesParameter, out bitSize, out tagNameOfDefaultValue);
                // Subindex 0 of a record is typed USINT, while BitSize below still reflects the
                // parameter's own type.
                if (subIndexType == SubIndexType.SubIndex0) newTypeNode.InnerText = "USINT";

                parent.AppendChild(newTypeNode);
            }

            // Add bit size
            var newBitSizeNode = _doc.CreateElement("BitSize");
            newBitSizeNode.InnerText = bitSize.ToString();
            parent.AppendChild(newBitSizeNode);

            // For simple objects the caller's Info node goes right after BitSize; record entries
            // get their bit offset instead.
            if (subIndexType == SubIndexType.NoSubIndices)
            {
                if (xmlNodeInfo != null) parent.AppendChild(xmlNodeInfo);
            }
            else
            {
                // Add BitOffs
                var newBitOffsNode = _doc.CreateElement("BitOffs");
                newBitOffsNode.InnerText = bitOffset.ToString();
                parent.AppendChild(newBitOffsNode);
            }

            AddFlags(parent, lxdIpcAttributes, lesParameter);

            var newParent = parent;
            XmlNode newPropertyNode = null;

            // Simple objects group their properties under a Properties element, while record
            // entries get Property elements directly.
            if (subIndexType == SubIndexType.NoSubIndices)
            {
                newPropertyNode = _doc.CreateElement("Properties");
                newParent = newPropertyNode;
            }

            if (newList != null)
            {
                foreach (XmlNode node in newList)
                {
                    newParent.AppendChild(node);
                }
            }

            // Add scaling factor as parameter property inside esi file
            if (lesParameter?.Option is ILinearValue linearValue)
            {
                // Scaling is written as "Numerator/Denominator", e.g. "1/10", only when it differs
                // from 1/1.
                if (linearValue.Denominator != 1 || linearValue.Numerator != 1)
                {
                    XmlNode newXmlNode = _doc.CreateElement("Property");
                    newParent.AppendChild(newXmlNode);

                    var newXmlNameNode = _doc.CreateElement("Name");
                    newXmlNameNode.InnerText = "Scaling";
                    newXmlNode.AppendChild(newXmlNameNode);

                    XmlNode newXmlValueNode = _doc.CreateElement("Value");
                    newXmlValueNode.InnerText = string.Format("{0}/{1}", linearValue.Numerator,
                        linearValue.Denominator);
                    newXmlNode.AppendChild(newXmlValueNode);
                }
            }

            // Unit property is added only for a non-empty LXD unit.
            if (string.IsNullOrEmpty(lxdObjectElementGroup.Unit) == false)
            {
                XmlNode newXmlNode = _doc.CreateElement("Property");
                newParent.AppendChild(newXmlNode);

                var newXmlNameNode = _doc.CreateElement("Name");
                newXmlNameNode.InnerText = "Unit";
                newXmlNode.AppendChild(newXmlNameNode);

                XmlNode newXmlValueNode = _doc.CreateElement("Value");
                newXmlValueNode.InnerText = lxdObjectElementGroup.Unit;
                newXmlNode.AppendChild(newXmlValueNode);
            }

            // The Properties wrapper is appended only if something went into it.
            if ((newPropertyNode != null) && (newPropertyNode.HasChildNodes))
            {
                parent.AppendChild(newPropertyNode);
            }
        }

        /// <summary>
        /// Access is "rw" with write access, otherwise "ro". PdoMapping is "tr" when both mapping
        /// values are exactly "true", and "t" or "r" when only one is. It is omitted without IPC
        /// attributes or when neither is set.
        /// </summary>
        private void AddFlags(XmlNode parent, LXDIpcAttributes lxdIpcAttributes, IIndexParameter lesParameter)
        {
            XmlElement newFlagsNode = _doc.CreateElement("Flags");
            parent.AppendChild(newFlagsNode);

            // Add Access enries, check access for write - default is read only
            XmlElement newAccessNode = _doc.CreateElement("Access");
            newFlagsNode.AppendChild(newAccessNode);

            newAccessNode.InnerText = lesParameter.Attributes.HasWriteAccess() ? "rw" : "ro";

            if (lxdIpcAttributes != null)
            {
                // Add PDO (TxPdo as well as RxPdo from LXD doc)
                if ((lxdIpcAttributes.MappingTx == "true") && (lxdIpcAttributes.MappingRx == "true"))
                {
                    XmlElement newPdoMappingNode = _doc.CreateElement("PdoMapping");
                    newPdoMappingNode.InnerText = "tr";
                    newFlagsNode.AppendChild(newPdoMappingNode);
                }
                else if (lxdIpcAttributes.MappingTx == "true")
                {
                    XmlElement newPdoMappingNode = _doc.CreateElement("PdoMapping");
                    newPdoMappingNode.InnerText = "t";
                    newFlagsNode.AppendChild(newPdoMappingNode);
                }
                else if (lxdIpcAttributes.MappingRx == "true")
                {
                    XmlElement newPdoMappingNode = _doc.CreateElement("PdoMapping");
                    newPdoMappingNode.InnerText = "r";
                    newFlagsNode.AppendChild(newPdoMappingNode);
                }
            }
        }

        /// <summary>
        /// Creates an enum DataType with one EnumInfo per select text and points the Type element
        /// at it. The base type is also registered through GetEsiParameterDataType.
        /// </summary>
        private void AddSelectList(XmlNode parent, LXDObjectElementsGroup lxdObjectElementGroup, IIndexParameter lesParameter, out int bitSize)
        {
            var esiParameterDataType = GetEsiParameterDataType(lxdObjectElementGroup, lesParameter, out bitSize, out var _);

            // Add Type
            XmlElement newTypeNode = _doc.CreateElement("Type");
            parent.AppendChild(newTypeNode);

            // Name is "DT", the counter in four hex digits, "EN" and the bit size in two digits;
            // e.g. counter 4095 and 16 bits give "DT0FFFEN16", and the counter then drops to 4094.
            string typeIndexEn = $"DT{_enumDecrementCounter--:X4}EN{bitSize:d2}";
            newTypeNode.InnerText = typeIndexEn;

            XmlNode newDataTypeNode = _doc.CreateElement("DataType");
            _nodeDataTypes.AppendChild(newDataTypeNode);

            XmlNode newTypeNameNode = _doc.CreateElement("Name");
            newTypeNameNode.InnerText = typeIndexEn;
            newDataTypeNode.AppendChild(newTypeNameNode);

            // Add base type
            XmlNode newBaseTypeNode = _doc.CreateElement("BaseType");
            newBaseTypeNode.InnerText = esiParameterDataType;
            newDataTypeNode.AppendChild(newBaseTypeNode);

            // Add bit size
            XmlNode newBitSizeNode = _doc.CreateElement("BitSize");
            newBitSizeNode.InnerText = bitSize.ToString();
            newDataTypeNode.AppendChild(newBitSizeNode);

            // Add selectables
            foreach (LXDSelectText lxdSelectText in lxdObjectElementGroup.SelectList.SelectTexts)
            {
                XmlNode newEnumInfoNode = _doc.CreateElement("EnumInfo");
                newDataTypeNode.AppendChild(newEnumInfoNode);

                XmlNode newTextNode = _doc.CreateElement("Text");
                newTextNode.InnerText = lxdSelectText.CDATA;
                newEnumInfoNode.AppendChild(newTextNode);

                XmlNode newEnumNode = _doc.CreateElement("Enum");
                // "false" and "true", in any letter case, map to 0 and 1; other values are written
                // unchanged.
                if (lxdSelectText.Value.ToLower() == "false")
                {
                    newEnumNode.InnerText = "0";
                }
                else if (lxdSelectText.Value.ToLower() == "true")
                {
                    newEnumNode.InnerText = "1";
                }
                else
                {
                    newEnumNode.InnerText = lxdSelectText.Value;
                }

                newEnumInfoNode.AppendChild(newEnumNode);
            }
        }

        /// <summary>
        /// Returns one BitCoding property per bit text, with the bit position as Value and the text
        /// as Desc. They are returned instead of appended because the caller places them after
        /// Flags.
        /// </summary>
        private List<XmlNode> AddBitCodedList(XmlNode newSubItemNode, LXDObjectElementsGroup lxdObjectElementGroup, IIndexParameter lesParameter, out int bitSize)
        {
            var esiParameterDataType = GetEsiParameterDataType(lxdObjectElementGroup, lesParameter, out bitSize, out var _);

            // Add Type
            XmlElement newTypeNode = _doc.CreateElement("Type");
            newTypeNode.InnerText = esiParameterDataType;
            newSubItemNode.AppendChild(newTypeNode);

            // Collect BitCodings, add to Property
            var newList = new List<XmlNode>();

            foreach (LXDBitText lxdBitText in lxdObjectElementGroup.BitTextList.BitTexts)
            {
                XmlNode newXmlNode = _doc.CreateElement("Property");
                newList.Add(newXmlNode);

                var newXmlNodeName = _doc.CreateElement("Name");
                newXmlNodeName.InnerText = "BitCoding";
                newXmlNode.AppendChild(newXmlNodeName);

                // Add value
                XmlNode newXmlNodeValue = _doc.CreateElement("Value");
                newXmlNodeValue.InnerText = lxdBitText.BitPos.ToString();
                newXmlNode.AppendChild(newXmlNodeValue);

                // Add description
                XmlNode newXmlNodeDescr = _doc.CreateElement("Desc");
                newXmlNodeDescr.InnerText = lxdBitText.CDATA;
                newXmlNode.AppendChild(newXmlNodeDescr);
            }

            return newList;
        }

        /// <summary>
        /// Maps the parameter's item data type to an ESI type name and bit size, and makes sure
        /// that type exists in DataTypes. Returns null with size 0 for types not listed.
        /// </summary>
        private string GetEsiParameterDataType(LXDObjectElementsGroup lxdObjectElementGroup, Lanrovel.Engineering.Parameter.Contracts.Model.IIndexParameter parameter, out int bitSize, out TagNameOfDefaultValue tagNameOfDefaultValue)
        {
            tagNameOfDefaultValue = TagNameOfDefaultValue.DefaultValue;

            string esiParameterDataType;
            var itemDataType = parameter.ItemDataType;
            switch (itemDataType)
            {
                case ItemDataType.Sint:
                    bitSize = 8;
                    esiParameterDataType = "SINT";
                    break;
                case ItemDataType.Short:
                    bitSize = 16;
                    esiParameterDataType = "INT";
                    break;
                case ItemDataType.Dint:
                    bitSize = 32;
                    esiParameterDataType = "DINT";
                    break;
                case ItemDataType.Lint:
                    bitSize = 64;
                    esiParameterDataType = "LINT";
                    break;
                case ItemDataType.Usint:
                    bitSize = 8;
                    // Usint is written as BYTE rather than USINT.
                    esiParameterDataType = "BYTE";
                    break;
                case ItemDataType.Binary:
                    bitSize = 1;
                    esiParameterDataType = "BOOL";
                    break;
                case ItemDataType.Ushort:
                    bitSize = 16;
                    esiParameterDataType = "UINT";
                    break;
                case ItemDataType.Udint:
                    bitSize = 32;
                    esiParameterDataType = "UDINT";
                    break;
                case ItemDataType.Ulint:
                    bitSize = 64;
                    esiParameterDataType = "ULINT";
                    break;
                case ItemDataType.Lreal:
                    bitSize = 64;
                    esiParameterDataType = "LREAL";
                    break;
                case ItemDataType.Real:
                    bitSize = 32;
                    esiParameterDataType = "REAL";
                    break;
                case ItemDataType.String:
                    // Size comes from the LXD ByteLength, e.g. "10" gives STRING(10) and 80 bits.
                    // A missing or non-numeric value gives STRING(0) and 0 bits.
                    int.TryParse(lxdObjectElementGroup.DataType.ByteLength, out var byteLength);
                    esiParameterDataType = $"STRING({byteLength})";
                    bitSize = byteLength * 8;
                    tagNameOfDefaultValue = TagNameOfDefaultValue.DefaultData;
                    break;
                default:
                    bitSize = 0;
                    return null;
            }

            // Each type name is checked against the document once per run. A type the template
            // already holds is recorded without adding a new entry.
            if (_esiBaseTypeList.ContainsKey(esiParameterDataType) == false)
            {
                // Check wether base type exists in data type section
                XmlNode node3 = _doc.SelectSingleNode(
                    "descendant::DataTypes/DataType[Name='" + esiParameterDataType + "']");
                // Does not -> ad it
                if (node3 == null)
                {
                    XmlElement newDataTypeNode = _doc.CreateElement("DataType");
                    _nodeDataTypes.AppendChild(newDataTypeNode);

                    // Add type
                    XmlElement newTypeNode = _doc.CreateElement("Name");
                    newTypeNode.InnerText = esiParameterDataType;
                    newDataTypeNode.AppendChild(newTypeNode);

                    // Add BitSize
                    XmlElement newBitSizeNode = _doc.CreateElement("BitSize");
                    newBitSizeNode.InnerText = bitSize.ToString();
                    newDataTypeNode.AppendChild(newBitSizeNode);
                }

                // Recorded even when the template already had the type, so the XPath lookup is not
                // repeated.
                _esiBaseTypeList.Add(esiParameterDataType, null);
            }

            return esiParameterDataType;
        }

        /// <summary>
        /// Converts an LXD text value into ESI notation. Returns the input unchanged when the
        /// parameter or value is null.
        /// </summary>
        private string ConvertLxdDataValueToConformEsiValue(LXDObjectElementsGroup lxdObjectElementGroup, IParameter parameter, int bitSize, TagNameOfDefaultValue tagNameOfDefaultValue, string strValue, bool withScalFactor)
        {
            if (parameter == null || strValue == null) return strValue;

            string retVal;
            try
            {
                if (withScalFactor)
                {
                    var linearValue = parameter.Option as ILinearValue;
                    if (linearValue != null && double.TryParse(strValue, NumberStyles.Any, _cultureInfoEnUs, out var doubleValue))
                    {
                        // Converts an engineering value to a raw value by multiplying by
                        // Denominator, dividing by Numerator and rounding with Convert.ToInt64,
                        // which rounds halves to even; e.g. 2.5 with 1/10 gives 25. Text that does
                        // not parse falls through to the type-specific formatting.
                        doubleValue = doubleValue * linearValue.Denominator / linearValue.Numerator;
                        var longValue = Convert.ToInt64(doubleValue);
                        retVal = longValue.ToString();
                        return retVal;
                    }
                }

                var itemDataType = parameter.ItemDataType;
                switch (itemDataType)
                {
                    case ItemDataType.Binary:
                        // Any text other than "false", in any letter case, counts as true.
                        // DefaultData uses a full byte: "00" or "01".
                        if (tagNameOfDefaultValue == TagNameOfDefaultValue.DefaultValue)
                        {
                            retVal = strValue.ToLower() == "false" ? "0" : "1";
                        }
                        else
                        {
                            retVal = strValue.ToLower() == "false" ? "00" : "01";
                        }

                        break;

                    case ItemDataType.String:
                        int.TryParse(lxdObjectElementGroup.DataType.ByteLength, out var byteLength);

                        // Convert text into ascii
                        var byteArray = new List<byte>(new ASCIIEncoding().GetBytes(strValue));
                        // Bytes are ASCII, padded with zeros up to ByteLength; e.g. "AB" with
                        // length 4 gives "41420000". Longer text is not shortened.
                        if (byteArray.Count < byteLength)
                        {
                            byteArray.AddRange(new byte[byteLength - byteArray.Count]);
                        }

                        // Convert byte data to hex value
                        string hexValue = "";
                        foreach (byte b in byteArray)
                        {
                            hexValue += string.Format("{0:X2}", b);
                        }

                        retVal = hexValue;
                        break;

                    case ItemDataType.Lreal:
                        double.TryParse(strValue, NumberStyles.Any, _cultureInfoEnUs, out var doubleVal);
                        // Bytes come in BitConverter order, which is little-endian on
                        // little-endian hosts, and the "#x" prefix is added only for DefaultValue.
                        // Text that fails to parse is encoded as 0.
                        string strHexOut2 = tagNameOfDefaultValue == TagNameOfDefaultValue.DefaultValue ? "#x" : "";
                        var resByteArray2 = BitConverter.GetBytes(doubleVal);
                        foreach (byte b in resByteArray2)
                        {
                            strHexOut2 += string.Format("{0:X2}", b);
                        }

                        retVal = strHexOut2;
                        break;

                    case ItemDataType.Real:
                        float.TryParse(strValue, NumberStyles.Any, _cultureInfoEnUs, out var floatVal);
                        // Same as LREAL with 4 bytes, e.g. 1.0 gives "#x0000803F" on a
                        // little-endian host.
                        string strHexOut3 = tagNameOfDefaultValue == TagNameOfDefaultValue.DefaultValue ? "#x" : "";
                        var resByteArray3 = BitConverter.GetBytes(floatVal);
                        foreach (byte b in resByteArray3)
                        {
                            strHexOut3 += string.Format("{0:X2}", b);
                        }

                        retVal = strHexOut3;
                        break;

                    case ItemDataType.BitString8:
                        retVal = strValue;
                        break;

                    default:
                        // In case of non-defined v-objects, the default data type is double, but no . is allowed
                        int pos = strValue.IndexOf('.');
                        if (pos != -1)
                        {
                            retVal = strValue.Substring(0, pos);
                        }
                        else
                        {
                            if (tagNameOfDefaultValue == TagNameOfDefaultValue.DefaultValue)
                            {
                                retVal = strValue;
                            }
                            else if (tagNameOfDefaultValue == TagNameOfDefaultValue.DefaultData)
                            {
                                byte[] numberProcessingByteArray = null;
                                // For DefaultData a signed parse is tried first, then an unsigned
                                // one for values above long.MaxValue. Text that parses as neither
                                // is written unchanged.
                                if (long.TryParse(strValue, NumberStyles.Any, _cultureInfoEnUs, out var longValue))
                                {
                                    numberProcessingByteArray = BitConverter.GetBytes(longValue);
                                }
                                else
                                {
                                    if (ulong.TryParse(strValue, NumberStyles.Any, _cultureInfoEnUs, out var ulongValue))
                                    {
                                        numberProcessingByteArray = BitConverter.GetBytes(ulongValue);
                                    }
                                }

                                if (numberProcessingByteArray == null)
                                {
                                    retVal = strValue;
                                }
                                else
                                {
                                    string strHexOut4 = "";
                                    foreach (byte b in numberProcessingByteArray)
                                    {
                                        strHexOut4 += string.Format("{0:X2}", b);
                                    }

                                    // Keeps the first bitSize/4 hex digits of the little-endian
                                    // bytes, at least two. E.g. 300 with 16 bits gives bytes 2C 01
                                    // and so on, and the result "2C01".
                                    if (bitSize < 8) bitSize = 8;
                                    retVal = strHexOut4.Substring(0, bitSize / 4);
                                }
                            }
                            else
                            {
                                retVal = strValue;
                            }
                        }

                        break;
                }
            }
            catch
            {
                // Any failure during conversion falls back to the original text.
                retVal = strValue;
            }

            return retVal;
        }

        #endregion

        #region Static members
        /// <summary>
        /// Builds the internal ESI path next to the primary project: the project path without its
        /// extension, then the device GUID, the ESI file name and the intesi extension, e.g.
        /// "proj.ext" gives "proj.GUID.NAME.intesi". Returns null when the path has no dot after
        /// its first character, or after reporting an exception through the message service.
        /// </summary>
        public static string CreatePlcProjectEsiFileName(Guid guidPlcDevice, string esiFileName)
        {
            try
            {
                // Get rid of project extension
                int dotPos = APEnvironment.Engine.Projects.PrimaryProject.Path.LastIndexOf('.');
                if (dotPos < 1) return null;

                return
                    $"{APEnvironment.Engine.Projects.PrimaryProject.Path.Substring(0, dotPos)}." +
                    $"{guidPlcDevice}.{esiFileName}.{EsiFileNameExtensionIntern}";
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }

            return null;
        }
        #endregion

        /// <summary>
        /// Selects the layout in AddAdditionalParameterElements. NoSubIndices is for simple objects
        /// (Info and a Properties wrapper), SubIndex0 for a record's count entry (USINT type and
        /// BitOffs), and NormalSubIndex for other record entries (BitOffs).
        /// </summary>
        private enum SubIndexType
        {
            NoSubIndices = 0,
            SubIndex0 = 1,
            NormalSubIndex = 2,
        }

        /// <summary>
        /// Names the default element and decides how ConvertLxdDataValueToConformEsiValue formats
        /// the value.
        /// </summary>
        private enum TagNameOfDefaultValue
        {
            DefaultValue = 0,
            DefaultData = 1,
            DefaultString = 2,
        }
    }
}
