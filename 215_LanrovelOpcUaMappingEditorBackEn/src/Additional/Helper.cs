/*
 * Reads the model header of an OPC UA nodeset XML file and maps node classes or node model objects
 * to icon name strings. GetBaseModelData loads the file and takes ModelUri, PublicationDate and
 * Version from the first Models/Model element. It then collects every RequiredModel element as a
 * URI/version pair and returns them together in a BaseModelDataWithDependencies. It returns null
 * when that header is missing or incomplete, or when loading or querying throws. The GetIconName
 * overloads and GetIconNameByTypeNodeId share no state and return one of the icon name constants
 * declared below.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.Additional
{
    public class Helper
    {
        public static Contracts.Additional.BaseModelDataWithDependencies GetBaseModelData(string fullFileName)
        {
            // A null XmlResolver stops the loader from fetching external DTDs or entities
            // referenced by the file.
            var xmlDoc = new System.Xml.XmlDocument { XmlResolver = null };

            // The bare catch turns any failure into a null result, such as a missing file,
            // malformed XML or an unexpected shape. Callers cannot tell it apart from a file that
            // simply lacks a model header.
            try
            {
                xmlDoc.Load(fullFileName);


                // XPath 1.0 cannot match default-namespace elements without a prefix. So "ns" is
                // bound to the root element's own namespace, which makes the queries work whatever
                // namespace URI the file declares.
                var namespaceManager = new System.Xml.XmlNamespaceManager(xmlDoc.NameTable);
                namespaceManager.AddNamespace("ns",
                                              xmlDoc.DocumentElement.NamespaceURI);
                    
                namespaceManager.AddNamespace("ua",
                                                "http://unifiedautomation.com/Configuration/NodeSet.xsd");

                // Only the first Model under the root's Models child is read. If a file declares
                // several models, the rest are ignored here.
                var modelUriElement = //// source in nodeset is optional !
                    xmlDoc?.DocumentElement?.SelectSingleNode(@"ns:Models/ns:Model",
                                                              namespaceManager);

                // No Models/Model element means the file is treated as having no usable header.
                if (modelUriElement is null) return null;

                var modelUri = modelUriElement.Attributes["ModelUri"]?.InnerText;
                var publicationDate = modelUriElement.Attributes["PublicationDate"]?.InnerText;
                var version = modelUriElement.Attributes["Version"]?.InnerText;

                // All three attributes must exist. An attribute with an empty value still passes,
                // because only null is rejected.
                if (modelUri is null || publicationDate is null || version is null) return null;


                // READ DEPENDENDS ...
                var xmlElementDependends = xmlDoc.SelectNodes("descendant::ns:RequiredModel",
                                                              namespaceManager);

                // The descendant axis finds RequiredModel elements at any depth, in document
                // order. A duplicate entry is added twice.
                var uriVersions = new List<Contracts.Additional.BaseModelDataWithDependencies.UriVersion>();

                foreach (var xmlNode in xmlElementDependends)
                {
                    // SelectNodes yields XmlNode items, so anything that is not an XmlElement is
                    // skipped.
                    var el = xmlNode as System.Xml.XmlElement;

                    if (!(el is null))
                    {
                        // A missing ModelUri or Version attribute gives a null field rather than
                        // skipping the entry.
                        uriVersions.Add(new Contracts.Additional.BaseModelDataWithDependencies.UriVersion
                        {
                            Uri = el.Attributes["ModelUri"]?.InnerText,
                            Version = el.Attributes["Version"]?.InnerText
                        });
                    }
                }




                // The model URI fills both ModelUri and ModelId. FileName keeps only the last path
                // segment, so "C:\models\Foo.NodeSet2.xml" becomes "Foo.NodeSet2.xml".
                var baseModelData = new Contracts.Additional.BaseModelDataWithDependencies
                {
                    FileName = System.IO.Path.GetFileName(fullFileName),
                    ModelUri = modelUri,
                    ModelId = modelUri,
                    Version = version,
                    RequiredModels = uriVersions.ToArray()
                };



                return baseModelData;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// These icon names are the values returned by the mapping methods below.
        /// </summary>
        public static readonly string IconNameRootObject = "rootobject"; //// ObjectTypeIds.RootFolder
        public static readonly string IconNameGeneralObject = "generalobject"; //// == ObjectTypeIds.BaseObjectType, ObjectTypeIds.FolderType
        public static readonly string IconNameFolderObject = "folderobject";
        public static readonly string IconNameDataVariable = "datavariable";
        public static readonly string IconNamePropertyVariable = "propertyvariable";
        public static readonly string IconNameMethod = "method"; //// == ObjectTypeIds.MethodType
        public static readonly string IconNameBaseDataType = "basedatatype"; //// == DataTypeIds.BaseDataType
        public static readonly string IconNameBaseObjectType = "baseobjecttype"; //// == ObjectTypeIds.BaseObjectType
        public static readonly string IconNameBaseObjectEventType = "baseobjecteventtype"; //// == ObjectTypeIds.BaseEventType
        public static readonly string IconNameBaseObjectInterfaceType = "baseobjectinterfacetype";
        public static readonly string IconNameReferenceType = "referencetype"; //// == ObjectTypeIds.ReferenceType
        public static readonly string IconNameBaseVariableType = "basevariabletype"; //// BaseVariableType, 

        public static readonly string IconNameAllTypes = "alltypes"; //// result wenn Knoten per default im Graphen-Viewer geöffnet wird 


        /// <summary>
        /// The match is exact and case-sensitive. Any other string, such as "object" or "View", is
        /// returned unchanged, and a null input falls to default and returns null.
        /// </summary>
        public static string GetIconName(string nodeClass)
        {
            var iconName = nodeClass;

            switch (nodeClass)
            {
                case "Object":  iconName = IconNameGeneralObject;        break; //// Hard(er) coded erstmal hier drin, anstelle im Class-Model...
                case "Variable":    iconName = IconNameDataVariable;         break;
                case "Method":  iconName = IconNameMethod;               break;

                case "DataType":    iconName = IconNameBaseDataType;         break;
                case "VariableType": iconName = IconNameBaseVariableType;    break; //// gibt datenypenbezogen sehr spezielle icons die ohne dei entsprechende node-parse-info 
                                                                                    //// nicht zugänglich sind (also falsch (=rootobject) oder standardicon für alle type) wären
                case "ObjectType":  iconName = IconNameBaseObjectType;       break;
                case "ReferenceType": iconName = IconNameReferenceType;      break;
                    
                default: break;
            }

            return iconName;
        }

        /// <summary>
        /// It matches the same node class names with the same results as GetIconName(string). A
        /// real node id string matches none of the cases and comes back as it was passed in.
        /// </summary>
        public static string GetIconNameByTypeNodeId(string nodeId)
        {
            var iconName = nodeId;

            switch (nodeId)
            {
                case "Object":
                    iconName = IconNameGeneralObject; //// Hard(er) coded erstmal hier drin, anstelle im Class-Model...
                    break;
                case "Variable":
                    iconName = IconNameDataVariable;
                    break;
                case "Method":
                    iconName = IconNameMethod;
                    break;

                case "DataType":
                    iconName = IconNameBaseDataType;
                    break;
                case "VariableType":
                    iconName = IconNameBaseVariableType; //// gibt datenypenbezogen sehr spezielle icons die ohne dei entsprechende node-parse-info 
                                                         //// nicht zugänglich sind (also falsch (=rootobject) oder standardicon für alle type) wären
                    break;
                case "ObjectType":
                    iconName = IconNameBaseObjectType;
                    break;
                case "ReferenceType":
                    iconName = IconNameReferenceType;
                    break;

                default:
                    break;
            }

            return iconName;
        }

        /// <summary>
        /// The type tests run in order and the first match wins. A null argument fails every
        /// is-check, as does any node model that is not one of the six listed types, so both return
        /// IconNameAllTypes.
        /// </summary>
        public static string GetIconName(OpcUaModel.InformationModel.InformationModel.UaNodeModel uaNodeModel)
        {
            if (uaNodeModel is OpcUaModel.InformationModel.InformationModel.UaObjectModel) return IconNameGeneralObject;
            if (uaNodeModel is OpcUaModel.InformationModel.InformationModel.UaVariableModel) return IconNameDataVariable;
            if (uaNodeModel is OpcUaModel.InformationModel.InformationModel.UaMethodModel) return IconNameMethod;

            if (uaNodeModel is OpcUaModel.InformationModel.InformationModel.UaDataTypeModel) return IconNameBaseDataType;
            if (uaNodeModel is OpcUaModel.InformationModel.InformationModel.UaVariableTypeModel) return IconNameBaseVariableType;
            if (uaNodeModel is OpcUaModel.InformationModel.InformationModel.UaObjectTypeModel) return IconNameBaseObjectType;

            return IconNameAllTypes; //// result wenn Knoten per default im Graphen-Viewer geöffnet wird (ohne konkrete icon name zuordnung)
        }
    }
}
