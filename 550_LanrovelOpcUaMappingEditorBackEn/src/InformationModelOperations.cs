/*
 * Builds an OPC UA variable NodeInstance from submitted form data. It resolves the namespace index
 * from a URI and maps the selected value rank to its numeric value. It parses the node ids and
 * fills names, access levels and other attributes, with fallbacks for blank or unparsable input.
 * When a value is supplied it is encoded as XML in one of three shapes. A single field gives a
 * single element, a two-field LocalizedText gives Locale and Text children, and other multi-field
 * values give an ExtensionObject whose body has one child per data-type field. GetName chooses the
 * element name for the first two shapes.
 */
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.BackEndWebQueries;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.BackEndWebQueries.InformationModelHelpers;
using Lanrovel.OpcUaModel.InformationModel;
using Lanrovel.OpcUaModel.InformationModel.InformationModel;
using Lanrovel.OpcUaModel.InformationModel.InputModels;
using Lanrovel.OpcUaModel.InformationModel.Nodeset;
using Lanrovel.OpcUaModel.InformationModel.Project;
using Lanrovel.OpcUaModel.InformationModel.Util;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;
using System;
using System.Xml;
using System.Collections.Generic;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation.BackEndWebQueries
{
    public class InformationModelOperations
    {
        /// <summary>
        /// Every element built here is created in this namespace and given this prefix, so
        /// serialized values read as uax:Name.
        /// </summary>
        private const String UaxPrefix = "uax";
        private const String UaxNamespaceUri = "http://opcfoundation.org/UA/2008/02/Types.xsd";

        /// <summary>
        /// Linear scan returning the first namespace whose Uri equals the given string exactly; a
        /// URI not in the model gives -1, which CreateNodeVariable turns into namespace 0.
        /// </summary>
        public int GetNamespaceIndex(InformationModelProject imProject, String selectedNamespace)
        {

            foreach (var ns in imProject.Model.Namespaces)
            {
                if (ns.Uri == selectedNamespace) return ns.Index;
            }
            return -1;
        }

        public NodeInstance CreateNodeVariable(InformationModelProject imProject, VariableTypeSelectedFormData formData)
        {
            int namespaceIndex = GetNamespaceIndex(imProject, formData.SelectedNamespace);
            // Stays -1 when no entry of the value-rank list matches the selection.
            var valueRank = -1;
            // The selection is matched against each entry's metadata ValueRank and the entry's
            // Value is taken; the break keeps the first match.
            foreach (var valueRankEntry in Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.BackEndWebQueries.InformationModelHelpers.InformationModelHelper.CreateValueRankList())
            {
                if (formData.SelectedValueRank == valueRankEntry.ValueRankMetadata.ValueRank)
                {
                    valueRank = valueRankEntry.Value;
                    break;
                }
            }

            // Starts empty so OptionalComponents is an empty list, not null, when nothing was
            // selected.
            var NodeIdsOfOptionalComponents = new List<NodeId>();


            if (formData.SelectedNodeIdsOfOptionalComponents != null)
            {
                foreach (var item in formData.SelectedNodeIdsOfOptionalComponents)
                {
                    NodeIdsOfOptionalComponents.Add(NodeId.Parse(item));
                }
            }


            var minimumSamplingInterval = formData.MinimumSamplingInterval;

            // Blank or whitespace browse and display names fall back to formData.Name. An
            // unparsable BrowseNameNsIndex gives 0, so "2" becomes 2 and "" becomes 0.
            // TypeDefinition and VariableType are both parsed from the same selected type
            // definition.
            var nodeInstance = new NodeInstance
            {
                NodeClass = NodeClassType.Variable,
                BrowseName = !string.IsNullOrWhiteSpace(formData.BrowseNameValue) ? formData.BrowseNameValue : formData.Name,
                DisplayName = !string.IsNullOrWhiteSpace(formData.DisplayNameValue) ? formData.DisplayNameValue : formData.Name,
                DataType = NodeId.Parse(formData.SelectedDatatypeNodeId),
                SymbolicName = formData.Name,
                DisplayNameLocale = formData.DisplayNameLocale,
                Description = formData.DescriptionValue,
                DescriptionLocale = formData.DescriptionLocale,
                TypeDefinition = NodeId.Parse(formData.SelectedTypeDefinitionNodeId),
                Namespace = namespaceIndex != -1 ? namespaceIndex : 0,
                BrowseNameNsIndex = int.TryParse(formData.SelectedBrowseNameNsIndex, out int browseNameNsIndex) ? browseNameNsIndex : 0,
                Parent = NodeId.Parse(formData.ParentNodeId),
                ParentReferenceType = NodeId.Parse(formData.ParentReferenceNodeId),
                AccessLevel = System.Convert.ToByte(InformationModelHelper.GetFieldValue(imProject, formData.SelectedAccessLevel, StandardNodeIds.AccessLevelType)),
                UserAccessLevel = System.Convert.ToByte(InformationModelHelper.GetFieldValue(imProject, formData.SelectedUserAccessLevel, StandardNodeIds.AccessLevelType)),
                ValueNull = formData.IsValueNull,
                ValueRank = valueRank,
                VariableType = NodeId.Parse(formData.SelectedTypeDefinitionNodeId),
                ArrayDimensions = formData.ArrayDimensionValue,
                Historizing = formData.CanHistorize,
                MinimumSamplingInterval = minimumSamplingInterval,
                OptionalComponents = NodeIdsOfOptionalComponents
            };

            // A value is built only when it is not marked null and fields were submitted;
            // otherwise Value keeps its default.
            if (!formData.IsValueNull && formData.ValueFields != null)
            {
                var uaDataType = imProject.GetUaNodeModel(NodeId.Parse(formData.SelectedDatatypeNodeId));

                // Order matters: one field always takes the simple-element path, even for
                // LocalizedText. LocalizedText is tested before the general multi-field case, so
                // its two fields are not read as a structure. With zero fields and another data
                // type, no branch matches and Value is left unset.
                if (formData.ValueFields.Length == 1)
                {
                    nodeInstance.Value = this.CreateStaticValueAsXmlElement(uaDataType, formData.ValueFields[0]);
                }
                else if (formData.SelectedDatatypeNodeId == BaseNodesetInfo.BaseDataTypes.LocalizedText.ToString())
                {
                    nodeInstance.Value = this.CreateLocalizeTextStaticValueAsXmlElement(uaDataType, formData.ValueFields);
                }
                else if (formData.ValueFields.Length > 1)
                {
                    nodeInstance.Value = this.CreateStructureStaticValueExtension(uaDataType, formData.ValueFields);
                }
            }

            return nodeInstance;
        }

        /// <summary>
        /// Returns null for a missing field id. The element is created in the uax namespace with
        /// the uax prefix.
        /// </summary>
        private XmlElement CreateStaticValueAsXmlElement(UaNodeModel uaDataType, SubmittableFieldInfo valueFieldInfo)
        {
            var xmlDocument = new XmlDocument();

            if (valueFieldInfo == null || uaDataType == null)
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(valueFieldInfo.FieldId))
            {
                return null;
            }
            else
            {
                // A data type named Int32 with value "42" becomes <uax:Int32>42</uax:Int32>.
                var xmlElement = xmlDocument.CreateElement(this.GetName(uaDataType), UaxNamespaceUri);
                xmlElement.Prefix = UaxPrefix;
                xmlElement.InnerText = valueFieldInfo.SelectedFieldValue;
                return xmlElement;
            }
        }

        private XmlElement CreateLocalizeTextStaticValueAsXmlElement(UaNodeModel uaDataType, SubmittableFieldInfo[] valueFieldInfos)
        {
            // Exactly two fields are expected: index 0 is the locale and index 1 is the text; any
            // other count gives no value.
            if (valueFieldInfos == null || valueFieldInfos.Length != 2 || uaDataType == null)
            {
                return null;
            }

            // Only both being blank suppresses the value; if just one is blank, the element is
            // still built with an empty child.
            if (string.IsNullOrWhiteSpace(valueFieldInfos[0].SelectedFieldValue)
                && string.IsNullOrWhiteSpace(valueFieldInfos[1].SelectedFieldValue))
            {
                return null;
            }
            else
            {
                var xmlDocument = new XmlDocument();

                var namespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
                namespaceManager.AddNamespace(UaxPrefix, UaxNamespaceUri);

                // Locale "en" and text "Speed" give
                // <uax:LocalizedText><uax:Locale>en</uax:Locale><uax:Text>Speed</uax:Text></uax:LocalizedText>
                // when GetName returns LocalizedText.
                XmlElement localizedTextElement = xmlDocument.CreateElement(this.GetName(uaDataType), UaxNamespaceUri);
                localizedTextElement.Prefix = UaxPrefix;


                XmlElement locale = xmlDocument.CreateElement("Locale", UaxNamespaceUri);
                locale.Prefix = UaxPrefix;
                locale.InnerText = valueFieldInfos[0].SelectedFieldValue;
                localizedTextElement.AppendChild(locale);

                XmlElement text = xmlDocument.CreateElement("Text", UaxNamespaceUri);
                text.InnerText = valueFieldInfos[1].SelectedFieldValue;
                text.Prefix = UaxPrefix;
                localizedTextElement.AppendChild(text);

                return localizedTextElement;
            }
        }

        private XmlElement CreateStructureStaticValueExtension(UaNodeModel uaDataType, SubmittableFieldInfo[] valueFieldInfos)
        {
            if (valueFieldInfos == null || valueFieldInfos.Length == 0)
            {
                return null;
            }

            // Only a UaDataTypeModel with a field definition can be encoded, because the
            // definition fields supply the child element names.
            if (!(uaDataType is UaDataTypeModel uaDataTypeModel) || uaDataTypeModel.Definition?.Fields == null)
            {
                return null;
            }

            // The ExtensionObject's TypeId carries the data type's own NodeId as text.
            var opcExtObj = new OpcInformationModel.Types.ExtensionObject
            {
                TypeId = new OpcInformationModel.Types.NodeId
                {
                    Identifier = uaDataType.NodeId.ToString()
                }
            };

            XmlDocument doc = new XmlDocument();

            var namespaceManager = new XmlNamespaceManager(doc.NameTable);
            namespaceManager.AddNamespace(UaxPrefix, UaxNamespaceUri);

            // Unlike the other encodings, the root is named from the browse name, not from
            // GetName.
            XmlElement root = doc.CreateElement(uaDataType.BrowseName.Name, UaxNamespaceUri);
            root.Prefix = UaxPrefix;

            var fieldIndex = 0;

            // Values are paired with definition fields by position. With fields X, Y and Z but
            // only two values, the whole result is null; with four values, the fourth is ignored.
            foreach (UaDataTypeFieldModel field in uaDataTypeModel.Definition.Fields)
            {
                if (valueFieldInfos.Length <= fieldIndex)
                {
                    return null;
                }

                XmlElement element = doc.CreateElement(field.Name, UaxNamespaceUri);
                element.Prefix = UaxPrefix;
                element.InnerText = valueFieldInfos[fieldIndex].SelectedFieldValue;

                root.AppendChild(element);

                fieldIndex++;
            }

            // set xml body
            opcExtObj.Body = root;

            // The wrapped ExtensionObject, with the field elements as its body, is turned into the
            // element stored as the node value.
            return XmlUtil.CreateXmlElement(null, opcExtObj);
        }

        /// <summary>
        /// The name comes from SymbolicName, then BrowseName.Name, then the current DisplayName
        /// text, taking the first one that is not null.
        /// </summary>
        private string GetName(UaNodeModel node)
        {
            if (node == null)
            {
                return null;
            }

            if (node.SymbolicName != null)
            {
                return node.SymbolicName;
            }
            else if (node.BrowseName?.Name != null)
            {
                return node.BrowseName.Name;
            }
            else
            {
                return node.DisplayName.Current;
            }
        }
    }
}
