/*
 * Turns OPC UA nodeset data into the editor's node models: model info with its namespace list, a
 * map of nodesets keyed by model URI, and a linked node tree. ParseNodes drives the work. When the
 * cache's RefreshState returns false, it first parses every usable required nodeset as the base
 * stage and hands the result to the cache, and it then parses the main nodeset on top of those
 * base nodes. Each stage reads nodes class by class into one list and a NodeId lookup table, then
 * runs fixed passes: hierarchy linking, flagging of Objects descendants, modelling rule copying,
 * data type details and data type node lookup. In the main stage the linking, rule and data type
 * passes skip nodes whose namespace index differs from the cache's main model index.
 */
namespace Lanrovel.OpcUaModel.InformationModel.Project
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;

    using Lanrovel.OpcUaModel.InformationModel.Exceptions;
    using Lanrovel.OpcUaModel.InformationModel.InformationModel;
    using Lanrovel.OpcUaModel.InformationModel.Nodeset;
    using Lanrovel.OpcUaModel.InformationModel.Util;

    using OpcInformationModel;

    using Reference = OpcInformationModel.Reference;
    using LocalizedText = OpcInformationModel.LocalizedText;
    using NodeId = Lanrovel.OpcUaModel.InformationModel.InformationModel.NodeId;

    internal class Parser
    {
        private readonly UANodeSet _nodeSet;
        private readonly OpcUaMappingEditor.Persistence.Contracts.SerializationModel.InformationModel.UaInformationModel _uaInformationModel;
        /// <summary>
        /// Holds the base-stage nodes between calls to ParseNodes and supplies
        /// MainModelNamespaceIndex, the index every later pass uses to tell main model nodes from
        /// base nodes.
        /// </summary>
        private readonly ParserCache _baseModelCache;

        public Parser(OpcUaMappingEditor.Persistence.Contracts.SerializationModel.InformationModel.UaInformationModel uaInformationModel)
        {
            _uaInformationModel = uaInformationModel;
            _nodeSet = uaInformationModel.MainUaModel;
            // The cache is built on the main nodeset, even though the nodes it stores come from
            // the required nodesets.
            _baseModelCache = new ParserCache(_nodeSet);
        }

        /// <summary>
        /// Reads only the first entry of Models for URI, version and publication date; with no
        /// models those keep their defaults. Version.Parse throws when the model's version text is
        /// not a valid version string.
        /// </summary>
        public UaModelModel ParseModelInfo()
        {
            var result = new UaModelModel();
            if (_nodeSet.Models != null && _nodeSet.Models.Length > 0)
            {
                var model = _nodeSet.Models[0];
                result.Uri = model.ModelUri;
                result.Version = Version.Parse(model.GetVersion());
                if (model.PublicationDateSpecified)
                {
                    result.PublicationDate = model.PublicationDate;
                }
            }

            // Index 0 is always the base namespace, and the nodeset's own URIs follow from 1 in
            // file order, so NamespaceUris [A, B] gives 0 base, 1 A, 2 B.
            var index = 0;
            result.Namespaces.Add(new UaNamespaceModel { Index = index, Uri = BaseNodesetInfo.NamespaceUri });
            if (_nodeSet.NamespaceUris != null)
            {
                foreach (var namespaceUri in _nodeSet.NamespaceUris)
                {
                    result.Namespaces.Add(new UaNamespaceModel { Index = ++index, Uri = namespaceUri });
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the main-stage list, which also holds every base node, and hands back the root
        /// found by the last stage run. Calling it again reuses the cached base nodes for as long
        /// as RefreshState returns true.
        /// </summary>
        public IEnumerable<UaNodeModel> ParseNodes(out UaNodeModel rootNode)
        {
            // RefreshState returning false means the base stage must run in this call.
            var initializeCache = !_baseModelCache.RefreshState();
            List<UaNodeModel> parsedNodes;
            Dictionary<NodeId, UaNodeModel> nodeSearchTable;
            if (initializeCache)
            {
                parsedNodes = new List<UaNodeModel>();
                nodeSearchTable = new Dictionary<NodeId, UaNodeModel>();
            }
            else
            {
                // New table and list are made so that adding main nodes does not grow the cached
                // dictionary, but the node objects are shared. Children in the main namespace left
                // from an earlier main pass are therefore removed here. Otherwise a base node
                // would keep the old child object, and UpdateChildRelationship would skip the
                // newly parsed one because a child with that NodeId is already present.
                nodeSearchTable = new Dictionary<NodeId, UaNodeModel>(_baseModelCache.CachedBaseModelNodes);
                parsedNodes = new List<UaNodeModel>(nodeSearchTable.Values);
                parsedNodes.ForEach(n => n.RemoveChildNodes(c => c.NodeId.NamespaceIndex == _baseModelCache.MainModelNamespaceIndex));
            }

            // These tables come from the main nodeset. In the base stage ParseModels builds a new
            // mapping for each required nodeset but keeps this namespace table.
            var namespaceTable = new NamespaceTable(_nodeSet);
            var aliasTable = new AliasTable(_nodeSet);
            var namespaceMapping = new NamespaceMapping(namespaceTable, aliasTable);

            if (initializeCache)
            {
                // The base stage has to finish before the main stage, because main nodes find
                // their base parents, children and types through the shared list and table. The
                // table is handed to the cache before any main node is added to it.
                parsedNodes = ParseModels(out rootNode, namespaceMapping, parsedNodes, nodeSearchTable, namespaceTable, ParserStage.BaseModels);
                _baseModelCache.UpdateCachedNodes(nodeSearchTable);
            }

            // The main stage adds to the same list and table, so the returned list holds base and
            // main nodes, and rootNode is overwritten by this call's result.
            parsedNodes = ParseModels(out rootNode, namespaceMapping, parsedNodes, nodeSearchTable, namespaceTable, ParserStage.MainModel);

            return parsedNodes;
        }

        /// <summary>
        /// Keys each nodeset by the URI of its first model. The main nodeset goes in first, so a
        /// required nodeset that shares its URI, or a later required one that repeats an earlier
        /// URI, is skipped. Required models with CanBeUsed false are left out.
        /// </summary>
        public IReadOnlyDictionary<string, UANodeSet> LoadAllNodeSets()
        {
            var allNodesets = new Dictionary<string, UANodeSet>();

            var modelModel = ParseModelInfo();
            allNodesets.Add(modelModel.Uri, _nodeSet);

            foreach (var requiredUaModel in _uaInformationModel.RequiredUaModels)
            {
                if (!requiredUaModel.CanBeUsed)
                    continue;

                var requiredNodeset = requiredUaModel.UaNodeSet;
                if (!allNodesets.ContainsKey(requiredNodeset.Models[0].ModelUri))
                {
                    allNodesets.Add(requiredNodeset.Models[0].ModelUri, requiredNodeset);
                }
            }

            return allNodesets;
        }

        /// <summary>
        /// Splits at the first colon only, so "2:Motor:Speed" gives index 2 and name "Motor:Speed".
        /// Text with no colon gets index 0, and a non-numeric prefix such as "ns:Speed" gives index
        /// -1 with name "Speed". Only the whole expression is trimmed, so any spaces after the
        /// colon stay in the name.
        /// </summary>
        internal static void ParseBrowseName(string expression, out int index, out string name)
        {
            var parts = expression.Trim().Split(new[] { ':' }, 2);

            if (parts.Length == 1)
            {
                index = 0;
                name = parts[0];
                return;
            }

            if (parts.Length == 2)
            {
                if (int.TryParse(parts[0], out var number))
                {
                    index = number;
                }
                else
                {
                    index = -1;
                }

                name = parts[1];
                return;
            }

            index = -1;
            name = string.Empty;
        }

        /// <summary>
        /// A definition is built only when the source definition has a Field array. Without one,
        /// Definition stays unset, and FillDataTypeDetail later gives the data type a plain element
        /// named after its browse name. SymbolicName is taken from the node, not from the
        /// definition.
        /// </summary>
        private static UaDataTypeModel CreateDataType(UADataType uaDataType, NamespaceMapping namespaceMapping)
        {
            var dataType = new UaDataTypeModel(namespaceMapping.ParseAndMap(uaDataType.NodeId));
            if (uaDataType.Definition?.Field != null)
            {
                dataType.Definition = new UaDataTypeDefinitionModel
                {
                    BaseType = uaDataType.Definition.BaseType,
                    IsUnion = uaDataType.Definition.IsUnion,
                    Name = uaDataType.Definition.Name,
                    SymbolicName = uaDataType.SymbolicName,
                    Fields = uaDataType.Definition.Field.Select(field =>
                    new UaDataTypeFieldModel
                    {
                        DataType = namespaceMapping.ParseAndMap(field.DataType),
                        Name = field.Name,
                        ValueField = field.Value,
                        ArrayDimensions = field.ArrayDimensions,
                        ValueRank = field.ValueRank
                    }).ToList()
                };
            }

            MapTypeNodeProperties(uaDataType, dataType);
            MapNodeProperties(uaDataType, dataType, namespaceMapping);

            return dataType;
        }

        private static UaMethodModel CreateMethod(UAMethod uaMethod, NamespaceMapping namespaceMapping)
        {
            var method = new UaMethodModel(namespaceMapping.ParseAndMap(uaMethod.NodeId));

            MapInstanceNodeProperties(uaMethod, method, namespaceMapping);
            MapNodeProperties(uaMethod, method, namespaceMapping);

            return method;
        }

        private static UaObjectModel CreateObject(UAObject uaObject, NamespaceMapping namespaceMapping)
        {
            // EventNotifier and Extensions are copied as given. Object extensions are not scanned
            // for source type info the way type extensions are in MapTypeNodeProperties.
            var uaObjectModel = new UaObjectModel(namespaceMapping.ParseAndMap(uaObject.NodeId))
            {
                EventNotifier = uaObject.EventNotifier,
                Extensions = uaObject.Extensions
            };

            MapInstanceNodeProperties(uaObject, uaObjectModel, namespaceMapping);
            MapNodeProperties(uaObject, uaObjectModel, namespaceMapping);

            return uaObjectModel;
        }

        private static UaObjectTypeModel CreateObjectType(UAObjectType uaObjectType, NamespaceMapping namespaceMapping)
        {
            var objectType = new UaObjectTypeModel(namespaceMapping.ParseAndMap(uaObjectType.NodeId));

            MapTypeNodeProperties(uaObjectType, objectType);
            MapNodeProperties(uaObjectType, objectType, namespaceMapping);

            return objectType;
        }

        private static UaReferenceTypeModel CreateReferenceType(UAReferenceType uaReferenceType,
                                                                NamespaceMapping namespaceMapping)
        {
            var referenceType = new UaReferenceTypeModel(namespaceMapping.ParseAndMap(uaReferenceType.NodeId));

            MapNodeProperties(uaReferenceType, referenceType, namespaceMapping);
            MapTypeNodeProperties(uaReferenceType, referenceType);
            MapReferenceTypeNodeProperties(uaReferenceType, referenceType);

            return referenceType;
        }

        private static UaVariableModel CreateVariable(UAVariable uaVariable, NamespaceMapping namespaceMapping)
        {
            // DataType is only mapped here. FillDataTypeNode links it to the actual data type node
            // once every node of the stage exists.
            var variable = new UaVariableModel(namespaceMapping.ParseAndMap(uaVariable.NodeId))
            {
                DataType = namespaceMapping.ParseAndMap(uaVariable.DataType),
                ValueRank = uaVariable.ValueRank,
                Value = uaVariable.Value,
                ArrayDimensions = uaVariable.ArrayDimensions,
                AccessLevel = uaVariable.AccessLevel,
                UserAccessLevel = uaVariable.UserAccessLevel,
                Historizing = uaVariable.Historizing,
                MinimumSamplingInterval = uaVariable.MinimumSamplingInterval
            };

            MapInstanceNodeProperties(uaVariable, variable, namespaceMapping);
            MapNodeProperties(uaVariable, variable, namespaceMapping);

            return variable;
        }

        private static UaVariableTypeModel CreateVariableType(UAVariableType uaVariableType, NamespaceMapping namespaceMapping)
        {
            var variableType = new UaVariableTypeModel(namespaceMapping.ParseAndMap(uaVariableType.NodeId))
            {
                DataType = namespaceMapping.ParseAndMap(uaVariableType.DataType)
            };

            MapTypeNodeProperties(uaVariableType, variableType);
            MapNodeProperties(uaVariableType, variableType, namespaceMapping);

            return variableType;
        }

        private static void MapInstanceNodeProperties(UAInstance node, UaInstanceModel model, NamespaceMapping namespaceMapping)
        {
            // A null or empty ParentNodeId leaves ParentNode null instead of passing an empty id
            // to the mapper.
            model.ParentNode = !string.IsNullOrEmpty(node.ParentNodeId) ? namespaceMapping.ParseAndMap(node.ParentNodeId) : null;
        }

        /// <summary>
        /// Shared final step of every Create method. It overwrites browse name and symbolic name,
        /// but merges display name, description and references into the model's existing
        /// collections.
        /// </summary>
        private static void MapNodeProperties(UANode node, UaNodeModel model, NamespaceMapping namespaceMapping)
        {
            ParseBrowseName(node.BrowseName, out var namespaceIndex, out var name);
            // The model gets the mapped index, while the URI is looked up with the raw index in
            // this nodeset's own table. For "1:Pump" the URI is therefore entry 1 of the source
            // nodeset even if the mapped index differs. An index of -1 from a non-numeric prefix
            // is passed to both unchanged.
            model.BrowseName.NamespaceIndex = namespaceMapping.MapIndex(namespaceIndex);
            model.BrowseName.NamespaceUri = namespaceMapping.NamespaceTable.GetNamespace(namespaceIndex);
            model.BrowseName.Name = name;
            model.SymbolicName = node.SymbolicName;
            SynchronizeLocalizedTextEntries(node.DisplayName, model.DisplayName);
            SynchronizeLocalizedTextEntries(node.Description, model.Description);
            SynchronizeReferenceEntries(node.References, model.References, namespaceMapping);
        }

        private static void MapReferenceTypeNodeProperties(UAReferenceType referenceNode, UaReferenceTypeModel model)
        {
            model.Symmetric = referenceNode.Symmetric;
        }

        /// <summary>
        /// Only the Name attribute of a lanrovel:SourceTypeInfo extension is read. If several such
        /// elements exist, the last one wins.
        /// </summary>
        private static void MapTypeNodeProperties(UAType node, UaTypeModel model)
        {
            model.IsAbstract = node.IsAbstract;
            if (node.Extensions != null)
            {
                foreach (XmlElement element in node.Extensions)
                {
                    // Name is the qualified name, so the match depends on the exact prefix text
                    // written in the file, not on the namespace URI behind it.
                    if (element.Name == "lanrovel:SourceTypeInfo" && element.HasAttributes)
                    {
                        model.SourceType = element.GetAttribute("Name");
                    }
                }
            }
        }

        /// <summary>
        /// Every Parse method for a node class follows one pattern: filter Items by class with
        /// OfType, convert each match in file order, and return an empty list when Items is null.
        /// </summary>
        private static List<UaDataTypeModel> ParseDataTypes(UANodeSet nodeset, NamespaceMapping namespaceMapping)
        {
            var dataTypes = new List<UaDataTypeModel>();
            if (nodeset.Items != null)
            {
                foreach (var uaDataType in nodeset.Items.OfType<UADataType>())
                {
                    var dataType = CreateDataType(uaDataType, namespaceMapping);
                    dataTypes.Add(dataType);
                }
            }
            return dataTypes;
        }

        private static List<UaMethodModel> ParseMethods(UANodeSet nodeset, NamespaceMapping namespaceMapping)
        {
            var uaMethods = new List<UaMethodModel>();

            if (nodeset.Items != null)
            {
                foreach (var uaMethod in nodeset.Items.OfType<UAMethod>())
                {
                    var method = CreateMethod(uaMethod, namespaceMapping);
                    uaMethods.Add(method);
                }
            }
            return uaMethods;
        }

        private static List<UaObjectModel> ParseObjects(UANodeSet nodeset, NamespaceMapping namespaceMapping)
        {
            var uaObjects = new List<UaObjectModel>();
            if (nodeset.Items != null)
            {
                foreach (var uaObject in nodeset.Items.OfType<UAObject>())
                {
                    var uaObjectModel = CreateObject(uaObject, namespaceMapping);
                    uaObjects.Add(uaObjectModel);
                }
            }
            return uaObjects;
        }

        private static List<UaObjectTypeModel> ParseObjectTypes(UANodeSet nodeset, NamespaceMapping namespaceMapping)
        {
            var objectTypes = new List<UaObjectTypeModel>();
            if (nodeset.Items != null)
            {
                foreach (var uaObjectType in nodeset.Items.OfType<UAObjectType>())
                {
                    var objectType = CreateObjectType(uaObjectType, namespaceMapping);
                    objectTypes.Add(objectType);
                }
            }
            return objectTypes;
        }

        private static List<UaReferenceTypeModel> ParseReferenceTypes(UANodeSet nodeset, NamespaceMapping namespaceMapping)
        {
            var referenceTypes = new List<UaReferenceTypeModel>();
            if (nodeset.Items != null)
            {
                foreach (var uaReferenceType in nodeset.Items.OfType<UAReferenceType>())
                {
                    var objectType = CreateReferenceType(uaReferenceType, namespaceMapping);
                    referenceTypes.Add(objectType);
                }
            }

            return referenceTypes;
        }

        private static List<UaVariableModel> ParseVariables(UANodeSet nodeset, NamespaceMapping namespaceMapping)
        {
            var uaVariables = new List<UaVariableModel>();
            if (nodeset.Items != null)
            {
                foreach (var uaVariable in nodeset.Items.OfType<UAVariable>())
                {
                    var variable = CreateVariable(uaVariable, namespaceMapping);
                    uaVariables.Add(variable);
                }
            }
            return uaVariables;
        }

        private static List<UaVariableTypeModel> ParseVariableTypes(UANodeSet nodeset, NamespaceMapping namespaceMapping)
        {
            var uaVariableTypes = new List<UaVariableTypeModel>();
            if (nodeset.Items != null)
            {
                foreach (var uaVariableType in nodeset.Items.OfType<UAVariableType>())
                {
                    var variableType = CreateVariableType(uaVariableType, namespaceMapping);
                    uaVariableTypes.Add(variableType);
                }
            }
            return uaVariableTypes;
        }

        /// <summary>
        /// Makes the model's entries equal to the incoming texts while keeping existing entry
        /// objects that match. Each incoming text uses up at most one remaining match found by
        /// CompareTo. Unmatched texts are appended, and existing entries that were never matched
        /// are removed at the end. Example: existing [en "A", de "B"] with incoming [en "A", fr
        /// "C"] keeps en "A", adds fr "C" and removes de "B".
        /// </summary>
        private static void SynchronizeLocalizedTextEntries(LocalizedText[] localizedTexts, UaLocalizedTextModel localizedTextModel)
        {
            // A null array leaves the existing entries untouched instead of clearing them.
            if (localizedTexts == null)
            {
                return;
            }

            var matchedEntry = new List<UaLocalizedTextEntry>(localizedTextModel.Entries);

            foreach (var item in localizedTexts)
            {
                var entry = new UaLocalizedTextEntry
                {
                    Locale = item?.Locale ?? string.Empty,
                    Text = item?.Value ?? string.Empty
                };

                // Matching runs against the shrinking copy, so duplicates pair one to one: two
                // equal incoming texts against one equal existing entry keep that entry and append
                // one new copy.
                var matched = matchedEntry.FirstOrDefault(it => it.CompareTo(entry) == 0);

                if (matched != null)
                {
                    matchedEntry.Remove(matched);
                }
                else
                {
                    localizedTextModel.Entries.Add(entry);
                }
            }

            foreach (var uaLocalizedTextEntry in matchedEntry)
            {
                localizedTextModel.Entries.Remove(uaLocalizedTextEntry);
            }
        }

        /// <summary>
        /// Uses the same keep, append and remove scheme as the localized text version. Two
        /// references are equal when the mapped reference type, the direction and the mapped target
        /// all match.
        /// </summary>
        private static void SynchronizeReferenceEntries(Reference[] references, List<UaReferenceModel> referenceModel, NamespaceMapping namespaceMapping)
        {
            var matchedEntry = new List<UaReferenceModel>(referenceModel);

            foreach (var item in references)
            {
                var entry = new UaReferenceModel
                {
                    IsForward = item.IsForward,
                    ReferenceType = namespaceMapping.ParseAndMap(item.ReferenceType),
                    Value = namespaceMapping.ParseAndMap(item.Value)
                };

                var matched = matchedEntry.FirstOrDefault(it =>
                                                        it.ReferenceType == entry.ReferenceType
                                                        && it.IsForward == entry.IsForward
                                                        && it.Value == entry.Value);

                if (matched != null)
                {
                    matchedEntry.Remove(matched);
                }
                else
                {
                    referenceModel.Add(entry);
                }
            }

            foreach (var uaReferenceModel in matchedEntry)
            {
                referenceModel.Remove(uaReferenceModel);
            }
        }

        /// <summary>
        /// This method and UpdateChildRelationship do the same work with their arguments swapped:
        /// they set the child's ParentId and add the child once, judged by NodeId. A node reached
        /// through several hierarchical references is listed under every one of those parents, but
        /// keeps the ParentId set by the last reference processed.
        /// </summary>
        private static void UpdateParentRelationship(UaNodeModel node, UaNodeModel parent)
        {
            node.ParentId = parent.NodeId;

            if (parent.ChildNodes.All(it => it.NodeId != node.NodeId))
            {
                parent.AddChildNodes(node);
            }
        }

        /// <summary>
        /// Used for forward references, where the node that holds the reference is the parent.
        /// </summary>
        private static void UpdateChildRelationship(UaNodeModel parent, UaNodeModel childNode)
        {
            childNode.ParentId = parent.NodeId;

            if (parent.ChildNodes.All(it => it.NodeId != childNode.NodeId))
            {
                parent.AddChildNodes(childNode);
            }
        }

        /// <summary>
        /// Parses either the main nodeset or every usable required nodeset, then runs the passes
        /// over the whole list. The order of the passes matters: StructureNodes builds ChildNodes
        /// and ParentId, and both the Objects flagging and the modelling rule walk read them.
        /// </summary>
        private List<UaNodeModel> ParseModels(out UaNodeModel rootNode,
            NamespaceMapping namespaceMapping,
            List<UaNodeModel> nodes,
            Dictionary<NodeId, UaNodeModel> nodeSearchTable,
            NamespaceTable namespaceTable,
            ParserStage parserStage)
        {
            if (parserStage == ParserStage.MainModel)
            {
                ParseNodes(_nodeSet, namespaceMapping, ref nodes, ref nodeSearchTable);
            }

            if (parserStage == ParserStage.BaseModels)
            {
                // Parse required nodesets
                foreach (var requiredUaModel in _uaInformationModel.RequiredUaModels)
                {
                    if (!requiredUaModel.CanBeUsed)
                        continue;

                    var nodeSet = requiredUaModel.UaNodeSet;
                    var requiredNamespaceTable = new NamespaceTable(nodeSet);
                    var requiredAliasTable = new AliasTable(nodeSet);
                    // Each required nodeset gets a mapping built from its own namespace and alias
                    // tables together with the main namespace table, so its ids are read against
                    // its own tables.
                    namespaceMapping = new NamespaceMapping(requiredNamespaceTable, namespaceTable, requiredAliasTable);
                    ParseNodes(nodeSet, namespaceMapping, ref nodes, ref nodeSearchTable);
                }
            }

            rootNode = StructureNodes(nodes, nodeSearchTable, parserStage, out var objectsNode);
            SetObjectsNodeDescendantProperty(objectsNode);
            StructureModellingRule(nodes, parserStage);
            FillDataTypeDetail(nodes, parserStage);
            FillDataTypeNode(nodes, parserStage);

            return nodes;
        }

        /// <summary>
        /// Adds nodes class by class: object types, variable types, reference types, data types,
        /// objects, variables, methods. This fixes the order of the list that later passes walk, so
        /// StructureNodes, for example, reaches types before instances.
        /// </summary>
        private void ParseNodes(UANodeSet nodeSets,
                                NamespaceMapping namespaceMapping,
                                ref List<UaNodeModel> parsedNodes,
                                ref Dictionary<NodeId, UaNodeModel> nodeSearchTable)
        {
            var objectTypes = ParseObjectTypes(nodeSets, namespaceMapping);
            parsedNodes.AddRange(objectTypes);
            UpdateNodeSearchTable(objectTypes, nodeSearchTable);

            var variableTypes = ParseVariableTypes(nodeSets, namespaceMapping);
            parsedNodes.AddRange(variableTypes);
            UpdateNodeSearchTable(variableTypes, nodeSearchTable);

            var referenceTypes = ParseReferenceTypes(nodeSets, namespaceMapping);
            parsedNodes.AddRange(referenceTypes);
            UpdateNodeSearchTable(referenceTypes, nodeSearchTable);

            var dataTypes = ParseDataTypes(nodeSets, namespaceMapping);
            parsedNodes.AddRange(dataTypes);
            UpdateNodeSearchTable(dataTypes, nodeSearchTable);

            var objects = ParseObjects(nodeSets, namespaceMapping);
            parsedNodes.AddRange(objects);
            UpdateNodeSearchTable(objects, nodeSearchTable);

            var variables = ParseVariables(nodeSets, namespaceMapping);
            parsedNodes.AddRange(variables);
            UpdateNodeSearchTable(variables, nodeSearchTable);

            var methods = ParseMethods(nodeSets, namespaceMapping);
            parsedNodes.AddRange(methods);
            UpdateNodeSearchTable(methods, nodeSearchTable);
        }

        private void UpdateNodeSearchTable(IEnumerable<UaNodeModel> uaNodes, Dictionary<NodeId, UaNodeModel> nodeSearchTable)
        {
            foreach (var uaNode in uaNodes)
            {
                // Dictionary.Add throws ArgumentException on a repeated key. A NodeId defined
                // twice, within one nodeset or across nodesets, therefore stops the parse, and in
                // the main stage so does a main node whose NodeId equals a cached base node's.
                nodeSearchTable.Add(uaNode.NodeId, uaNode);
            }
        }

        private void SetObjectsNodeDescendantProperty(UaNodeModel objectsNode)
        {
            // The Objects folder itself is never flagged; only its instance descendants are.
            if (objectsNode == null)
            {
                return;
            }

            SetObjectsNodeDescendantProperty(objectsNode.ChildNodes);
        }

        private void SetObjectsNodeDescendantProperty(IEnumerable<UaNodeModel> objectsDescendantNodes)
        {
            if (objectsDescendantNodes == null)
            {
                return;
            }

            foreach (var objectsDescendantNode in objectsDescendantNodes)
            {
                // Descent continues only through instance nodes. A type node below Objects is
                // neither flagged nor walked into, so instances under it stay unflagged.
                if (objectsDescendantNode is UaInstanceModel uaInstance)
                {
                    uaInstance.DescendantOfObjects = true;
                    SetObjectsNodeDescendantProperty(objectsDescendantNode.ChildNodes);
                }
            }
        }

        /// <summary>
        /// For data types with a definition, it builds a default value from the description
        /// variable of the DefaultXml encoding and resolves each field's type name. For data types
        /// without one, it stores an element named after the browse name. It searches the whole
        /// list, so in the main stage base nodes also serve as encodings and field types.
        /// </summary>
        private void FillDataTypeDetail(List<UaNodeModel> nodes, ParserStage parserStage)
        {
            var mainModelNamespaceIndex = _baseModelCache.MainModelNamespaceIndex;
            foreach (var uaDataTypeModel in nodes.OfType<UaDataTypeModel>())
            {
                if (parserStage == ParserStage.MainModel && uaDataTypeModel.NodeId.NamespaceIndex != mainModelNamespaceIndex)
                {
                    continue;
                }

                if (uaDataTypeModel.Definition != null)
                {
                    // The encoding is the first node in list order that has an inverse HasEncoding
                    // reference to this data type and the symbolic name DefaultXml.
                    var encodingNode = nodes.Where(q =>
                    {
                        return q.References.Any(x => !x.IsForward
                            && x.ReferenceType == BaseNodesetInfo.ReferenceTypes.HasEncoding
                            && x.Value == uaDataTypeModel.NodeId);
                    }).FirstOrDefault(q => q.SymbolicName == "DefaultXml");

                    // Any HasDescription reference of the encoding, in either direction, is
                    // followed to the first node with that NodeId. A missing encoding or
                    // description yields null, and no value is set.
                    var valueNode = encodingNode?.References
                                                .Where(r => r.ReferenceType == BaseNodesetInfo.ReferenceTypes.HasDescription)
                                                .SelectMany(r => nodes.Where(x => x.NodeId == r.Value))
                                                .FirstOrDefault();

                    if (valueNode is UaVariableModel valueModel)
                    {
                        // The first 20 characters are dropped and every "']" is removed. The rest
                        // becomes the body of an ExtensionObject whose TypeId identifier is the
                        // encoding node's IdPart.
                        var valueString = valueModel.Value.InnerText.Substring(20).Replace("']", string.Empty);

                        var extensionObject = new OpcInformationModel.Types.ExtensionObject
                        {
                            TypeId = new OpcInformationModel.Types.NodeId
                            {
                                Identifier = encodingNode.NodeId.IdPart
                            },
                            Body = XmlUtil.CreateXmlElement(string.Empty, valueString)
                        };
                        uaDataTypeModel.Value = XmlUtil.CreateXmlElement("uax", extensionObject);
                    }

                    foreach (var uaDataTypeFieldModel in uaDataTypeModel.Definition.Fields)
                    {
                        // A field whose type is not among the nodes gets a null DataTypeName.
                        uaDataTypeFieldModel.DataTypeName = nodes.Find(q => q.NodeId == uaDataTypeFieldModel.DataType)?.BrowseName.Name;
                    }
                }
                else
                {
                    uaDataTypeModel.Value = XmlUtil.CreateXmlElement(uaDataTypeModel.BrowseName.Name);
                }
            }
        }

        /// <summary>
        /// Links nodes into a tree through their hierarchical references and returns the Root
        /// folder node. A forward reference makes the target a child of the node, and an inverse
        /// one makes the target its parent. Targets missing from the table are ignored.
        /// </summary>
        private UaNodeModel StructureNodes(List<UaNodeModel> allNodes, IReadOnlyDictionary<NodeId, UaNodeModel> uaNodeSearchTable, ParserStage parserStage, out UaNodeModel objectsNode)
        {
            UaNodeModel rootNode = null;
            objectsNode = null;
            var mainModelNamespaceIndex = _baseModelCache.MainModelNamespaceIndex;

            foreach (var uaNode in allNodes)
            {
                // Root and Objects are checked before the namespace filter, so in the main stage
                // they are found among the base nodes. The first match in list order wins.
                if (rootNode == null && uaNode.NodeId == BaseNodesetInfo.Folders.Root)
                {
                    rootNode = uaNode;
                }

                if (objectsNode == null && uaNode.NodeId == BaseNodesetInfo.Folders.Objects)
                {
                    objectsNode = uaNode;
                }

                // Base nodes were linked when the base stage ran, so the main stage follows only
                // references held by main model nodes.
                if (parserStage == ParserStage.MainModel && uaNode.NodeId.NamespaceIndex != mainModelNamespaceIndex)
                {
                    continue;
                }

                var hierarchicalReferences = uaNode.References.Where(r => r.IsHierarchicalReferences());

                foreach (var reference in hierarchicalReferences)
                {
                    if (reference.IsForward && uaNodeSearchTable.ContainsKey(reference.Value))
                    {
                        var childNode = uaNodeSearchTable[reference.Value];
                        UpdateChildRelationship(uaNode, childNode);
                    }
                    else if (!reference.IsForward && uaNodeSearchTable.ContainsKey(reference.Value))
                    {
                        var parent = uaNodeSearchTable[reference.Value];
                        UpdateParentRelationship(uaNode, parent);
                    }
                }
            }

            if (rootNode == null)
            {
                // Parsing fails here when no Root node is in the list; in the main stage that node
                // has to come from the cached base nodes.
                throw new InvalidInformationModelException("Can't get root node.");
            }

            return rootNode;
        }

        /// <summary>
        /// For each instance, walks its type chain from TypeDefinition up through each type's
        /// ParentId, as set by StructureNodes. The walk stops at null, at the ObjectTypes folder or
        /// at an id not in the list, and copies modelling rules from each type's children onto the
        /// instance's children.
        /// </summary>
        private void StructureModellingRule(List<UaNodeModel> allNodes, ParserStage parserStage)
        {
            var mainModelNamespaceIndex = _baseModelCache.MainModelNamespaceIndex;
            foreach (var uaInstanceModel in allNodes.OfType<UaInstanceModel>())
            {
                if (parserStage == ParserStage.MainModel && uaInstanceModel.NodeId.NamespaceIndex != mainModelNamespaceIndex)
                {
                    continue;
                }

                var typeDefinition = uaInstanceModel.TypeDefinition;
                while (typeDefinition != null && typeDefinition != BaseNodesetInfo.Folders.ObjectTypes)
                {
                    var uaType = allNodes.Find(q => q.NodeId == typeDefinition);
                    if (uaType == null)
                    {
                        break;
                    }

                    // Rules are applied from the most derived type upward, and a later type
                    // overwrites any rule that is not Mandatory. Example: if type T2 gives child
                    // Speed Optional and its parent T1 gives it Mandatory, Speed ends Mandatory;
                    // if T2 gives Mandatory, it stays Mandatory whatever T1 says.
                    MappingModellingRule(uaInstanceModel.ChildNodes, uaType.ChildNodes);
                    typeDefinition = uaType.ParentId;
                }
            }
        }

        /// <summary>
        /// Pairs children by browse name equality and recurses into each pair, so nested instance
        /// children take rules from the matching nested type children. Type children with no
        /// matching instance child are skipped. When several instance children share a browse name,
        /// only the first gets the rule.
        /// </summary>
        private void MappingModellingRule(IEnumerable<UaNodeModel> childNodes, IEnumerable<UaNodeModel> uaTypeNodeModels)
        {
            foreach (var uaTypeNodeModel in uaTypeNodeModels)
            {
                var childNode = childNodes.FirstOrDefault(q => q.BrowseName.Equals(uaTypeNodeModel.BrowseName));
                if (childNode != null)
                {
                    if (childNode.ModellingRule != BaseNodesetInfo.ModellingRule.Mandatory)
                    {
                        childNode.ModellingRule = uaTypeNodeModel.ModellingRule;
                    }

                    MappingModellingRule(childNode.ChildNodes, uaTypeNodeModel.ChildNodes);
                }
            }
        }

        /// <summary>
        /// Links each variable's DataType id to the node object in the list, which in the main
        /// stage includes base nodes. An unknown id gives null.
        /// </summary>
        private void FillDataTypeNode(List<UaNodeModel> nodes, ParserStage parserStage)
        {
            var mainModelNamespaceIndex = _baseModelCache.MainModelNamespaceIndex;
            foreach (var uaObjectModel in nodes.OfType<UaVariableModel>())
            {
                if (parserStage == ParserStage.MainModel && uaObjectModel.NodeId.NamespaceIndex != mainModelNamespaceIndex)
                {
                    continue;
                }

                uaObjectModel.DataTypeNode = nodes.Find(q => q.NodeId == uaObjectModel.DataType);
            }
        }
    }
}
