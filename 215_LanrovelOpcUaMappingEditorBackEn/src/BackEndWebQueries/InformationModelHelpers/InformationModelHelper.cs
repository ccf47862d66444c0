/*
 * Answers queries over an OPC UA information model project: parent paths of a node, tree data for
 * type and instance views, the events an object raises, the event type behind a selected event
 * tree entry, field bit masks, value-rank names and method argument lists. Event tree ids carry
 * ";LGeneratesEvent" followed by "=" and an index. TryGetEventParentEventType splits such an id.
 * It then calls TryGetEventsFromUaObject, which parses the object's XML extensions through
 * GetGeneratesEvents and remaps their namespace indexes before the event type is looked up. The
 * helper methods are static and keep no state between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Lanrovel.OpcUaModel.InformationModel.InformationModel;
using Lanrovel.OpcUaModel.InformationModel.Nodeset;
using Lanrovel.OpcUaModel.InformationModel.Project;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.ExtensionObjects;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.Additional;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;
using OpcInformationModel.Types;
using NodeId = Lanrovel.OpcUaModel.InformationModel.InformationModel.NodeId;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.BackEndWebQueries.InformationModelHelpers
{
    public class InformationModelHelper
    {
        /// <summary>
        /// Objects whose namespace index is at most this value have their event NodeIds left as
        /// they are by UpdateNamespaceIndexIfRequired.
        /// </summary>
        public static readonly int UserModelNameSpaceIndex = 1;
        /// <summary>
        /// Always searched for with a leading ';' and ordinal comparison, so the marker must follow
        /// a ';' in a tree id.
        /// </summary>
        public const string IdPartEvent = "LGeneratesEvent";
        public const string XmlElementLGeneratesEvent = "LGeneratesEvent";
        public const string XmlElementLGeneratesEventOptionalProperty = "OptionalProperty";
        /// <summary>
        /// Attribute read both on the extension's root element (the event type) and on each of its
        /// child elements (the optional properties).
        /// </summary>
        public const string XmlElementLGeneratesEventAttrNodeId = "NodeId";

        /// <summary>
        /// Gives CreateValueRankList its dimension entries 1 through 3.
        /// </summary>
        private const int MaxValueRankDimensionCount = 3;
        private const int MaxValueRankDimensionValue = 65535;

        /// <summary>
        /// Pairs the display metadata of a value rank with its numeric value; the metadata is fixed
        /// at construction while Value stays settable.
        /// </summary>
        public class ValueRankDefEntry
        {
            public ValueRankDefEntry(ValueRankMetadata valueRankMetadata, int value)
            {
                ValueRankMetadata = valueRankMetadata;
                Value = value;
            }

            public ValueRankMetadata ValueRankMetadata { get; }
            public int Value { get; set; }
        }

        public static string[] GetNodeIdPaths(InformationModelProject informationModelProject, string nodeId)
        {
            return GetNodeIdPaths(informationModelProject, informationModelProject.GetUaNodeModel(nodeId));
        }

        /// <summary>
        /// The recursive walk appends each finished path to the shared list, so a node with several
        /// parent chains yields several entries.
        /// </summary>
        public static string[] GetNodeIdPaths(InformationModelProject informationModelProject, UaNodeModel uaNode)
        {
            List<string> paths = new List<string>();
            GetNodeIdPathRecursive(informationModelProject, uaNode, uaNode.NodeId.ToString(), paths);
            return paths.ToArray();
        }

        /// <summary>
        /// Climbs from the node through inverse Organizes, HasNotifier, HasComponent and
        /// HasProperty references, prefixing each parent's NodeId and "/". At each level the first
        /// such parent continues the climb in this loop, and every further parent starts a
        /// recursive branch. For example, C with root parents A and B first sets path to "A/C",
        /// then recursion adds "B/C", and the loop then adds "A/C", giving ["B/C", "A/C"]. Each
        /// call adds exactly one path: the one it was climbing when no qualifying parent was left.
        /// </summary>
        public static string GetNodeIdPathRecursive(InformationModelProject informationModelProject, UaNodeModel uaNode, string path, List<string> paths)
        {
            if (uaNode is null)
                return null;

            UaNodeModel currentUaNode = uaNode;
            UaNodeModel parent = null;
            int nrViableParents;
            bool hasViableParents;

            do
            {
                nrViableParents = 0;
                hasViableParents = false;

                // Extra parents at the same level must be prefixed to this level's child path, not
                // to the path already extended with the first parent.
                string capturedPath = path; //path will change while the loop is executing
                foreach (UaReferenceModel reference in currentUaNode.References)
                {
                    // Inverse references point from a node to its parents.
                    if (reference.IsForward)
                        continue; // only list parents

                    if (reference.ReferenceType != BaseNodesetInfo.ReferenceTypes.Organizes &&
                        reference.ReferenceType != BaseNodesetInfo.ReferenceTypes.HasNotifier &&
                        reference.ReferenceType != BaseNodesetInfo.ReferenceTypes.HasComponent &&
                        reference.ReferenceType != BaseNodesetInfo.ReferenceTypes.HasProperty)
                        continue; // don't go to HasType, HasModellingrule and so on

                    hasViableParents = true;
                    nrViableParents += 1;
                    // Each parent after the first branches off with its own copy of the path; that
                    // branch adds its own finished path to the list.
                    if (nrViableParents > 1)
                    {
                        UaNodeModel nextNodeViaReference = informationModelProject.GetUaNodeModel(reference.Value);
                        GetNodeIdPathRecursive(informationModelProject, nextNodeViaReference, nextNodeViaReference.NodeId + "/" + capturedPath, paths);
                    }
                    else
                    {
                        parent = informationModelProject.GetUaNodeModel(reference.Value);
                        path = parent.NodeId + "/" + capturedPath;
                    }

                    currentUaNode = parent;
                }

                // Moves the climb to the first qualifying parent; when none was found the loop
                // ends instead.
                currentUaNode = parent;
            } while (hasViableParents);

            // Reached only when the current node has no qualifying parent, so the path starts at a
            // root of the hierarchy.
            paths.Add(path);
            return path;
        }

        /// <summary>
        /// Recursively lists only the type children; other children are dropped together with their
        /// subtrees. Abstract types are shown but cannot be selected. An exception ends the listing
        /// at that level and returns the entries gathered so far.
        /// </summary>
        public static MultiTreeNode[] GetTypeModelTreeDataChildren(UaTypeModel parent)
        {
            List<MultiTreeNode> list = new List<MultiTreeNode>();
            if (parent is null)
            {
                return list.ToArray();
            }

            try
            {
                foreach (UaNodeModel childNode in (parent as UaNodeModel).ChildNodes)
                {
                    if (childNode is UaTypeModel node)
                    {
                        list.Add(new MultiTreeNode
                        {
                            Name = childNode.DisplayName.Current,
                            IconName = Helper.GetIconName(childNode.NodeClass),
                            Id = childNode.NodeId.ToString(),
                            Children = GetTypeModelTreeDataChildren(node),
                            IsSelectable = !node.IsAbstract,
                        });
                    }
                }
            }
            catch
            {
                //Ignore
            }

            return list.ToArray();
        }

        /// <summary>
        /// Like the type tree, but keeps every child and marks every entry selectable; an exception
        /// also cuts that level short.
        /// </summary>
        public static MultiTreeNode[] GetUaNodeModelTreeDataChildren(UaNodeModel parent)
        {
            List<MultiTreeNode> list = new List<MultiTreeNode>();
            if (parent is null)
            {
                return list.ToArray();
            }

            try
            {
                foreach (UaNodeModel childNode in parent.ChildNodes)
                {
                    list.Add(new MultiTreeNode
                    {
                        Name = childNode.DisplayName.Current,
                        IconName = Helper.GetIconName(childNode.NodeClass),
                        Id = childNode.NodeId.ToString(),
                        Children = GetUaNodeModelTreeDataChildren(childNode),
                        IsSelectable = true,
                    });
                }
            }
            catch
            {
                //Ignore
            }

            return list.ToArray();
        }

        /// <summary>
        /// Linear search over a freshly built list: -1 gives "Scalar", 2 gives "2 Dimension", and
        /// an unlisted value such as 0 comes back as "0".
        /// </summary>
        public static string GetValueRankName(int valueRank)
        {
            ValueRankDefEntry[] list = CreateValueRankList();
            foreach (ValueRankDefEntry item in list)
            {
                if (item.Value == valueRank)
                {
                    return item.ValueRankMetadata.ValueRank;
                }
            }

            return valueRank.ToString();
        }

        /// <summary>
        /// Ordinal search for ";LGeneratesEvent" anywhere in the id; a null id throws.
        /// </summary>
        public static bool IsNodeInfoIdEvent(string id)
        {
            return id.IndexOf($";{IdPartEvent}", StringComparison.Ordinal) >= 0;
        }

        /// <summary>
        /// Walks from the event type to the node named by each ParentId, collecting variable and
        /// object children at every level, with the starting type's children first. The walk stops
        /// before BaseEventType, so its children are never included, and it also stops when a
        /// lookup yields null.
        /// </summary>
        public static List<UaNodeModel> GetEventNodeChildren(InformationModelProject informationModelProject, UaNodeModel uaNodeModelEventType, LGeneratesEvent generatesEvent)
        {
            List<UaNodeModel> eventInformationModelTreeNodes = new List<UaNodeModel>();

            do
            {
                if (uaNodeModelEventType is null || uaNodeModelEventType.NodeId == BaseNodesetInfo.EventTypes.BaseEventType)
                    return eventInformationModelTreeNodes;

                foreach (UaNodeModel childNode in uaNodeModelEventType.ChildNodes)
                {
                    if (childNode is UaVariableModel)
                    {
                        // An optional variable is kept only if its NodeId text appears in the
                        // event's OptionalPropertyNodeIds; a null event or null list drops every
                        // optional one.
                        if (IsEventPropertyOptional(childNode) && (generatesEvent?.OptionalPropertyNodeIds == null || generatesEvent.OptionalPropertyNodeIds.All(optionalNode => optionalNode != childNode.NodeId.ToString())))
                        {
                            continue;
                        }

                        eventInformationModelTreeNodes.Add(childNode);
                    }
                    else if (childNode is UaObjectModel)
                    {
                        eventInformationModelTreeNodes.Add(childNode);
                    }
                }

                uaNodeModelEventType = informationModelProject.GetUaNodeModel(uaNodeModelEventType.ParentId);
            } while (uaNodeModelEventType != null);

            return eventInformationModelTreeNodes;
        }

        private static bool IsEventPropertyOptional(UaNodeModel uaNodeModel)
        {
            return uaNodeModel.ModellingRule == BaseNodesetInfo.ModellingRule.Optional;
        }

        /// <summary>
        /// Returns from the marker's ';' to the end, for example "ns=1;i=5;LGeneratesEvent=0" gives
        /// ";LGeneratesEvent=0", and "" when there is no marker.
        /// </summary>
        public static string GetLastPartOfNodeInfoIdEvent(string id)
        {
            int index = id.IndexOf($";{IdPartEvent}", StringComparison.Ordinal);
            if (index < 0)
                return "";
            return id.Substring(index);
        }

        /// <summary>
        /// Returns true for any object with at least one extension element, even if the resulting
        /// event array is empty. The events are remapped before they are handed out.
        /// </summary>
        public static bool TryGetEventsFromUaObject(InformationModelProject currentInformationModelProject, UaNodeModel uaNodeModel, out LGeneratesEvent[] generatesEvents)
        {
            generatesEvents = null;
            if (uaNodeModel is UaObjectModel uaObjectModel && uaObjectModel.Extensions != null && uaObjectModel.Extensions.Length > 0)
            {
                generatesEvents = GetGeneratesEvents(uaObjectModel.Extensions);
                UpdateNamespaceIndexIfRequired(currentInformationModelProject, uaObjectModel, generatesEvents);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Event NodeIds on an object from a required model use that model's namespace numbering.
        /// Object index n selects RequiredUaModels[n-1], and event index k selects that nodeset's
        /// NamespaceUris[k-1]. A case-insensitive match at main-model position i becomes index i+1.
        /// For example, an object in ns 2 with event ns 1 whose URI sits at main position 3 becomes
        /// ns 4. Events with no matching URI, or with index 0, stay unchanged.
        /// </summary>
        private static void UpdateNamespaceIndexIfRequired(InformationModelProject currentInformationModelProject, UaObjectModel uaObjectModel, LGeneratesEvent[] generatesEvents)
        {
            if (uaObjectModel.NodeId.NamespaceIndex <= UserModelNameSpaceIndex)
            {
                return;
            }

            foreach (LGeneratesEvent gen in generatesEvents)
            {
                NodeId genNodeId = NodeId.Parse(gen.NodeId, null);
                if (genNodeId is null)
                {
                    // An unparsable NodeId ends the whole method, so later events in the array are
                    // not remapped either.
                    return;
                }

                var requiredUaModel = currentInformationModelProject.UaInformationModel.RequiredUaModels[uaObjectModel.NodeId.NamespaceIndex - 1];

                if (requiredUaModel?.UaNodeSet is not null && genNodeId.NamespaceIndex > 0) //Namespace 0 is always the default namespace uri and cannot be altered
                {
                    string uruNameSpace = requiredUaModel.UaNodeSet.NamespaceUris[genNodeId.NamespaceIndex - 1];
                    string[] namespaceUris = currentInformationModelProject.UaInformationModel.MainUaModel.NamespaceUris;
                    for (int i = 0; i < namespaceUris.Length; i++)
                    {
                        if (string.Compare(namespaceUris[i], uruNameSpace, StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            genNodeId.NamespaceIndex = i + 1;
                            gen.NodeId = genNodeId.ToString();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each element is reparsed into its own document with no XmlResolver, so no external
        /// resources are fetched. Element names are not checked: every element with attributes
        /// becomes an entry. The NodeId attribute of its root becomes the event type, and each
        /// child element adds one optional-property id, null when the attribute is missing.
        /// </summary>
        public static LGeneratesEvent[] GetGeneratesEvents(XmlElement[] xmlElements)
        {
            List<LGeneratesEvent> list = new List<LGeneratesEvent>();
            foreach (XmlElement xmlElement in xmlElements)
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(xmlElement.OuterXml);

                if (xmlDocument.HasChildNodes)
                {
                    if (xmlDocument.FirstChild?.Attributes != null)
                    {
                        string nodeId = xmlDocument.FirstChild.Attributes[XmlElementLGeneratesEventAttrNodeId]?.Value;
                        List<string> optionalPropertyNodeIds = new List<string>();
                        foreach (object o in xmlDocument.FirstChild.ChildNodes)
                        {
                            XmlElement xmlElementChild = o as XmlElement;
                            if (xmlElementChild != null)
                            {
                                optionalPropertyNodeIds.Add(xmlElementChild.Attributes[XmlElementLGeneratesEventAttrNodeId]?.Value);
                            }
                        }

                        list.Add(new LGeneratesEvent() { NodeId = nodeId, OptionalPropertyNodeIds = optionalPropertyNodeIds.ToArray() });
                    }
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// For "ns=1;i=1001;LGeneratesEvent=2", the text before the marker is parsed as the source
        /// object and the events at index 2 are taken. On a false result the out values set before
        /// the failing step stay filled; for example, the parent may be set while the event type is
        /// null.
        /// </summary>
        public static bool TryGetEventParentEventType(InformationModelProject currentInformationModelProject, string selectedInfoTreeId, out UaNodeModel uaNodeModelEventParent, out UaNodeModel uaNodeModelEventType, out LGeneratesEvent generatesEvent)
        {
            uaNodeModelEventParent = null;
            uaNodeModelEventType = null;
            generatesEvent = null;

            int idx = selectedInfoTreeId.IndexOf($";{IdPartEvent}", StringComparison.Ordinal);
            if (idx < 0)
            {
                return false;
            }

            string sourceNodeId = selectedInfoTreeId.Substring(0, idx);
            NodeId sourceNodeIdNodeId = NodeId.Parse(sourceNodeId, null);

            if (sourceNodeIdNodeId is null)
            {
                return false;
            }

            uaNodeModelEventParent = currentInformationModelProject.GetUaNodeModel(sourceNodeIdNodeId);
            if (uaNodeModelEventParent is null)
            {
                return false;
            }

            int eventIndex = GetEventIndexFromId(selectedInfoTreeId);
            if (!TryGetEventsFromUaObject(currentInformationModelProject, uaNodeModelEventParent, out LGeneratesEvent[] generatesEvents) || eventIndex < 0 || eventIndex >= generatesEvents.Length)
            {
                return false;
            }

            generatesEvent = generatesEvents[eventIndex];
            NodeId eventTypeNodeId = NodeId.Parse(generatesEvents[eventIndex].NodeId, null);

            if (eventTypeNodeId is null)
            {
                return false;
            }

            uaNodeModelEventType = currentInformationModelProject.GetUaNodeModel(eventTypeNodeId);

            if (uaNodeModelEventType is null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks for the first '=' after the marker, and everything after it must parse as a whole
        /// int: ";LGeneratesEvent=12" gives 12 and ";LGeneratesEvent=x" gives -1.
        /// </summary>
        private static int GetEventIndexFromId(string selectedInfoTreeId)
        {
            int idx = selectedInfoTreeId.IndexOf($";{IdPartEvent}", StringComparison.Ordinal);
            if (idx < 0)
            {
                return -1;
            }

            int idxSeparator = selectedInfoTreeId.IndexOf('=', idx);
            if (idxSeparator == -1)
            {
                return -1;
            }

            string eventIndexAsString = selectedInfoTreeId.Substring(idxSeparator + 1);
            if (!int.TryParse(eventIndexAsString, out int id))
            {
                return -1;
            }

            return id;
        }

        /// <summary>
        /// Builds a bit mask with one bit set at ValueField for each name that matches a field of
        /// the data type. Names "A" (ValueField 0) and "C" (ValueField 3) give 1 | 8 = 9. Unknown
        /// names are ignored, and a missing list or a non-data-type node gives 0.
        /// </summary>
        public static uint GetFieldValue(InformationModelProject currentInformationModelProject, IReadOnlyCollection<string> values, NodeId dataTypeNodeId)
        {
            uint flag = 0;

            if (values == null || values.Count <= 0)
            {
                return flag;
            }

            if (!(currentInformationModelProject.GetUaNodeModel(dataTypeNodeId) is UaDataTypeModel uaDataTypeModel))
            {
                return flag;
            }

            foreach (string value in values)
            {
                foreach (UaDataTypeFieldModel uaDataTypeFieldModel in uaDataTypeModel.Definition.Fields)
                {
                    if (value == uaDataTypeFieldModel.Name)
                    {
                        // C# uses only the low five bits of a shift count on uint, so a ValueField
                        // of 32 lands on bit 0.
                        flag |= (uint)1 << uaDataTypeFieldModel.ValueField;
                        break;
                    }
                }
            }

            return flag;
        }

        /// <summary>
        /// Rebuilt on every call: Scalar as -1, then 1 to 3 dimensions. Other ranks such as 0 or -2
        /// have no entry.
        /// </summary>
        public static ValueRankDefEntry[] CreateValueRankList()
        {
            List<ValueRankDefEntry> valueRankList = new List<ValueRankDefEntry>();
            valueRankList.Add(new ValueRankDefEntry(new ValueRankMetadata { ValueRank = "Scalar" }, -1));

            for (int i = 1; i <= MaxValueRankDimensionCount; ++i)
            {
                valueRankList.Add(new ValueRankDefEntry(new ValueRankMetadata { ValueRank = $"{i} Dimension" }, i));
            }

            return valueRankList.ToArray();
        }

        /// <summary>
        /// Any exception from parsing the id or looking up the node yields false.
        /// </summary>
        public static bool IsInputArgumentNode(InformationModelProject informationModelProject, string selectedNodeId)
        {
            try
            {
                return IsInputArgumentNode(informationModelProject.GetUaNodeModel(NodeId.Parse(selectedNodeId, null)));
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Requires a variable with browse name "InputArguments" whose DataType equals
        /// StandardNodeIds.ArgumentType.
        /// </summary>
        public static bool IsInputArgumentNode(UaNodeModel uaNode)
        {
            try
            {
                return uaNode is UaVariableModel variableModel && variableModel.BrowseName?.Name == "InputArguments" && variableModel.DataType == StandardNodeIds.ArgumentType;
            }
            catch
            {
                return false;
            }
        }

        public static bool IsOutputArgumentNode(InformationModelProject informationModelProject, string selectedNodeId)
        {
            try
            {
                return IsOutputArgumentNode(informationModelProject.GetUaNodeModel(NodeId.Parse(selectedNodeId, null)));
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same test as the input case, but with browse name "OutputArguments".
        /// </summary>
        public static bool IsOutputArgumentNode(UaNodeModel uaNode)
        {
            try
            {
                return uaNode is UaVariableModel variableModel && variableModel.BrowseName?.Name == "OutputArguments" && variableModel.DataType == StandardNodeIds.ArgumentType;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads only when the Value element's name contains "ListOfExtensionObject". The list is
        /// deserialized first, then each body on its own into an Argument, keeping order. Empty or
        /// failing bodies are skipped, but an exception while deserializing the outer list is not
        /// caught here.
        /// </summary>
        public static List<Argument> GetArgumentsFromXml(UaNodeModel uaNodeModel)
        {
            List<Argument> arguments = new List<Argument>();

            if (!(uaNodeModel is UaVariableModel variableModel) || variableModel.Value is null)
            {
                return arguments;
            }

            if (variableModel.Value.Name.IndexOf("ListOfExtensionObject", StringComparison.Ordinal) == -1)
            {
                return arguments;
            }

            // Both serializers are created anew on every call.
            XmlSerializer serializerList = new XmlSerializer(typeof(ListOfExtensionObject));
            XmlSerializer serializerArgument = new XmlSerializer(typeof(Argument));
            using (XmlReader reader = XmlReader.Create(new StringReader(variableModel.Value.OuterXml)))
            {
                ListOfExtensionObject listOfExtensionObject = (ListOfExtensionObject)serializerList.Deserialize(reader);
                if (listOfExtensionObject?.ExtensionObject is null)
                {
                    return arguments;
                }

                foreach (ExtensionObject extensionObject in listOfExtensionObject.ExtensionObject)
                {
                    if (extensionObject.Body is null)
                    {
                        continue;
                    }

                    using (XmlReader extReader = XmlReader.Create(new StringReader(extensionObject.Body.OuterXml)))
                    {
                        try
                        {
                            Argument argument = (Argument)serializerArgument.Deserialize(extReader);
                            if (argument != null)
                            {
                                arguments.Add(argument);
                            }
                        }
                        catch
                        {
                            //Ignored
                        }
                    }
                }
            }

            return arguments;
        }
    }
}
