/*
 * Holds an OPC UA information-model project: a main nodeset, plus the required nodesets it builds
 * on, parsed into a flat list of node models with one root for browsing and editing. Each edit
 * allocates a numeric node ID in the main model's namespace and hands the change to the editor,
 * which writes into the main nodeset. The whole nodeset is then re-parsed so that the node list,
 * root and model info match it. RunWithTransaction snapshots the nodeset first and restores it if
 * the edit or the re-parse throws. Required-model operations go through both the editor and a
 * required-models manager, then re-parse outside any snapshot. Import swaps in a new information
 * model and manager and reruns Initialize, which creates the parser, editor and ID seed that every
 * other member depends on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanrovel.OpcUaModel.InformationModel.InputModels;
using Lanrovel.OpcUaModel.InformationModel.InformationModel;
using Lanrovel.OpcUaModel.InformationModel.Nodeset;
using Lanrovel.OpcUaModel.InformationModel.Project.RequiredModels;
using Lanrovel.OpcUaModel.InformationModel.Util;
using Newtonsoft.Json;
using OpcInformationModel;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel.InformationModel;

namespace Lanrovel.OpcUaModel.InformationModel.Project
{
    public class InformationModelProject : IInformationModelBrowser
    {
        /// <summary>
        /// Hands out numeric identifiers for new nodes; Initialize seeds it once from the highest
        /// numeric ID already present, and ReCalculateNodes does not touch it.
        /// </summary>
        private readonly NodeIdGenerator _nodeIdGenerator;
        /// <summary>
        /// Flat list of every parsed node, including those from required models; ReCalculateNodes
        /// clears and refills it after each edit, so node objects taken from it go stale after any
        /// change.
        /// </summary>
        private readonly List<UaNodeModel> _nodes;
        private readonly IRequiredModelDefaultSearchPathProvider _requiredModelDefaultSearchPathProvider;
        /// <summary>
        /// Replaced as a whole by ImportUaInformationModel, so the parser and manager built from
        /// the old instance are rebuilt right after.
        /// </summary>
        private UaInformationModel _uaInformationModel;
        /// <summary>
        /// Recreated on import so that it tracks the new information model's required-model list.
        /// </summary>
        private IRequiredModelsManager _requiredModelsManager;
        /// <summary>
        /// Writes changes into UaNodeset; Initialize constructs it with this project, so it can
        /// call back into the browser members.
        /// </summary>
        private Editor _editor;
        private Parser _parser;
        /// <summary>
        /// Single top node of the parsed tree, or null before parsing yields one; RootNodes exposes
        /// it as a list of zero or one entries.
        /// </summary>
        private UaNodeModel _rootNode;

        public InformationModelProject(
            UaInformationModel uaInformationModel,
            IRequiredModelDefaultSearchPathProvider requiredModelDefaultSearchPathProvider)
        {
            // Both dependencies are checked before any field is set, so a null argument leaves no
            // half-built project.
            _uaInformationModel = uaInformationModel ?? throw new ArgumentNullException(nameof(uaInformationModel));
            _requiredModelDefaultSearchPathProvider = requiredModelDefaultSearchPathProvider ?? throw new ArgumentNullException(nameof(requiredModelDefaultSearchPathProvider));

            _nodes = new List<UaNodeModel>();
            _rootNode = null;
            // A new identifier is generated for each construction; nothing here derives it from
            // the nodeset, so loading the same model twice gives two IDs.
            ProjectId = Guid.NewGuid().ToString();
            _nodeIdGenerator = new NodeIdGenerator();
            _requiredModelsManager = new RequiredModelsManager(uaInformationModel, _requiredModelDefaultSearchPathProvider);
            // Must run last: it needs _uaInformationModel set and _nodes allocated, and it creates
            // the parser and editor used by every other member.
            Initialize();
        }

        [JsonIgnore]
        public IReadOnlyList<UaDataTypeModel> DataTypes
        {
            // Each read filters the current node list into a new list, so the result is a snapshot
            // that later edits do not update.
            get { return _nodes.OfType<UaDataTypeModel>().ToList(); }
        }

        [JsonIgnore]
        public int MainModelNamespaceIndex
        {
            // Reads the index from the model info parsed last, so it follows any re-parse.
            get { return Model.MainModeNamespaceIndex; }
        }

        [JsonIgnore]
        public IReadOnlyList<UaMethodModel> Methods
        {
            get { return _nodes.OfType<UaMethodModel>().ToList(); }
        }           

        /// <summary>
        /// Reassigned by Initialize and ReCalculateNodes on every parse, so the namespace index and
        /// URI always come from the latest nodeset state.
        /// </summary>
        public UaModelModel Model { get; private set; }

        [JsonIgnore]
        public IReadOnlyList<UaObjectModel> Objects
        {
            get { return _nodes.OfType<UaObjectModel>().ToList(); }
        }
     
        [JsonIgnore]
        public IReadOnlyList<UaObjectTypeModel> ObjectTypes
        {
            get { return _nodes.OfType<UaObjectTypeModel>().ToList(); }
        }

        public string ProjectId { get; }

        [JsonIgnore]
        public IReadOnlyList<UaReferenceTypeModel> ReferenceTypes
        {
            get { return _nodes.OfType<UaReferenceTypeModel>().ToList(); }
        }

        public IEnumerable<UaReferenceTypeModel> ReferenceTypeTree
        {
            get
            {
                // Keeps only the five base reference types listed here, matched by node ID; any
                // other reference type, including subtypes, is left out.
                return _nodes.OfType<UaReferenceTypeModel>().Where(q => q.NodeId == BaseNodesetInfo.ReferenceTypes.Aggregates
                    || q.NodeId == BaseNodesetInfo.ReferenceTypes.Organizes
                    || q.NodeId == BaseNodesetInfo.ReferenceTypes.HasComponent
                    || q.NodeId == BaseNodesetInfo.ReferenceTypes.HierarchicalReferences
                    || q.NodeId == BaseNodesetInfo.ReferenceTypes.NonHierarchicalReferences);
            }
        }

        /// <inheritdoc/>
        public IReadOnlyList<UaNodeModel> RootNodes
        {
            get
            {
                var rootUaNodes = new List<UaNodeModel>();
                // An empty list is returned when parsing produced no root, so callers see zero
                // roots rather than a null entry.
                if (_rootNode != null)
                {
                    rootUaNodes.Add(_rootNode);
                }
                return rootUaNodes;
            }
        }

        [JsonIgnore]
        public IEnumerable<UaNodeModel> ObjectsFolder
        {
            // Requires a root node: RootNodes[0] throws when the list is empty. Only direct
            // children of the root with the Objects folder ID are returned, which is zero or one
            // node.
            get { return RootNodes[0].ChildNodes.Where(q => q.NodeId == BaseNodesetInfo.Folders.Objects); }
        }

        [JsonIgnore]
        public UaNodeModel DataTypeFolder
        {
            // Walks root → Types folder → DataTypes folder; First throws InvalidOperationException
            // if either folder is absent.
            get { return RootNodes[0].ChildNodes.First(q => q.NodeId == BaseNodesetInfo.Folders.Types).ChildNodes.First(q => q.NodeId == BaseNodesetInfo.Folders.DataTypes); }
        }

        [JsonIgnore]
        public UANodeSet UaNodeset
        {
            // The editable main nodeset; the editor writes into this object and the transaction
            // snapshot restores its parts.
            get { return _uaInformationModel.MainUaModel; }
        }

        [JsonIgnore]
        public UaInformationModel UaInformationModel
        {
            get { return _uaInformationModel; }
        }

        [JsonIgnore]
        public IReadOnlyList<UaVariableModel> Variables
        {
            get { return _nodes.OfType<UaVariableModel>().ToList(); }
        }

        [JsonIgnore]
        public IReadOnlyList<UaVariableTypeModel> VariableTypes
        {
            get { return _nodes.OfType<UaVariableTypeModel>().ToList(); }
        }

        public static InformationModelProject Create(string domain, string version, DateTime publicationDate, IRequiredModelDefaultSearchPathProvider requiredModelDefaultSearchPathProvider)
        {
            // Builds a fresh project around an empty main nodeset, with the bundled core model as
            // the only required model, marked usable.
            var projectData = new UaInformationModel();
            var nodeSet = UaNodeSetLoader.CreateEmptyNodeSet(domain, version, publicationDate);
            projectData.MainUaModel = nodeSet;

            // The out parameter supplies the file path that the core model entry records as its
            // file name.
            var coreModel = CoreUaModelProvider.GetCoreModel(out var coreModelFilePath);
            var coreUaModel = new RequiredUaModel
            {
                FileName = coreModelFilePath,
                UaNodeSet = coreModel,
                CanBeUsed = true
            };
            projectData.RequiredUaModels.Add(coreUaModel);

            return new InformationModelProject(projectData, requiredModelDefaultSearchPathProvider);
        }

        /// <summary>
        /// Same as Create, but the core model is loaded from a given file, and its file name
        /// (without directory) is recorded.
        /// </summary>
        public static InformationModelProject CreateCoreModelFromFile(string domain, string version, DateTime publicationDate, string coreModelFullFileName, IRequiredModelDefaultSearchPathProvider requiredModelDefaultSearchPathProvider)
        {
            var projectData = new UaInformationModel();
            var nodeSet = UaNodeSetLoader.CreateEmptyNodeSet(domain, version, publicationDate);
            projectData.MainUaModel = nodeSet;

            var coreModel = UaNodeSetLoader.LoadNodeSetFromFile(coreModelFullFileName);
            var coreUaModel = new RequiredUaModel
            {
                FileName = Path.GetFileName(coreModelFullFileName),
                UaNodeSet = coreModel,
                CanBeUsed = true
            };

            // Relies on the empty nodeset having a first model entry with a first required-model
            // entry, which this code then aligns with the loaded core file's version and
            // publication date.
            projectData.MainUaModel.Models[0].RequiredModel[0].Version = coreModel.Models[0].Version;
            projectData.MainUaModel.Models[0].RequiredModel[0].PublicationDate = coreModel.Models[0].PublicationDate;

            projectData.RequiredUaModels.Add(coreUaModel);

            return new InformationModelProject(projectData, requiredModelDefaultSearchPathProvider);
        }

        /// <inheritdoc />
        public UaNodeModel AddObject(NodeInstance instance)
        {
            // The ID is computed before the transaction so that, after the re-parse, the new node
            // can be found by it; the generator is read once per call.
            var nextNodeId = new NodeId(Model.MainModeNamespaceIndex, _nodeIdGenerator.NextAvailableNumericNodeId);

            RunWithTransaction(() =>
            {
                _editor.AddObject(nextNodeId, instance);
            });

            // Looked up in the freshly re-parsed list, so the returned object is current; null
            // comes back if the editor created no node with that ID.
            return _nodes.FirstOrDefault(n => n.NodeId == nextNodeId);
        }

        /// <inheritdoc />
        public void AddReference(UaNodeModel uaNodeModel, NodeId referenceType, NodeId target)
        {
            RunWithTransaction(() =>
            {
                _editor.AddReference(uaNodeModel, referenceType, target);
            });
        }

        /// <inheritdoc />
        public void AddReference(UaNodeModel uaNodeModel, NodeId referenceType, NodeId target, bool isForward)
        {
            RunWithTransaction(() =>
            {
                _editor.AddReference(uaNodeModel, referenceType, target, isForward);
            });
        }

        /// <inheritdoc />
        public UaNodeModel AddVariable(NodeInstance instance)
        {
            // Both checks run before any ID is taken or any edit begins, so a bad instance changes
            // nothing.
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }

            // The data type must already be a parsed node, from the main model or a required
            // model; the node object itself is passed on to the editor.
            var dataTypeNode = _nodes.Find(q => q.NodeId == instance.DataType);
            if (dataTypeNode == null)
            {
                throw new Exception($"Data type:{instance.DataType} not found");
            }

            var nextNodeId = new NodeId(Model.MainModeNamespaceIndex, _nodeIdGenerator.NextAvailableNumericNodeId);

            RunWithTransaction(() =>
            {
                _editor.AddVariable(nextNodeId, instance, dataTypeNode);
            });

            return _nodes.FirstOrDefault(n => n.NodeId == nextNodeId);
        }

        /// <inheritdoc />
        public UaNodeModel AddMethod(NodeInstance instance)
        {
            // Same allocate, edit, re-parse, look-up sequence as AddObject.
            var nextNodeId = new NodeId(Model.MainModeNamespaceIndex, _nodeIdGenerator.NextAvailableNumericNodeId);
            RunWithTransaction(() =>
            {
                _editor.AddMethod(nextNodeId, instance);
            });

            return _nodes.FirstOrDefault(n => n.NodeId == nextNodeId);
        }

        /// <inheritdoc />
        public UaNodeModel AddMethodWithArguments(NodeInstance instance, NodeId inputArguments, NodeId outputArguments)
        {
            // Argument node IDs are passed through unchanged; the editor decides how they are
            // attached to the new method.
            var nextNodeId = new NodeId(Model.MainModeNamespaceIndex, _nodeIdGenerator.NextAvailableNumericNodeId);

            RunWithTransaction(() =>
            {
                _editor.AddMethodWithArguments(nextNodeId, instance, inputArguments, outputArguments);
            });

            return _nodes.FirstOrDefault(n => n.NodeId == nextNodeId);
        }

        /// <inheritdoc />
        public UaNodeModel AddDataType(DataTypeNode typeDef)
        {
            if (typeDef == null)
            {
                throw new ArgumentNullException(nameof(typeDef));
            }

            // Same allocate, edit, re-parse, look-up sequence; the result is found by the
            // allocated ID.
            var nextNodeId = new NodeId(Model.MainModeNamespaceIndex, _nodeIdGenerator.NextAvailableNumericNodeId);

            RunWithTransaction(() =>
            {
                _editor.AddDataType(nextNodeId, typeDef);
            });

            return _nodes.FirstOrDefault(n => n.NodeId == nextNodeId);
        }

        /// <inheritdoc />
        public IEnumerable<string> DeleteNode(NodeId nodeId, NodeId parentNodeId)
        {
            // Collects the strings the editor reports for removed optional parent nodes; stays
            // empty when nothing was deleted.
            var deletedNodes = new List<string>();

            var nodeToDelete = _nodes.Find(q => q.NodeId == nodeId);
            // Mandatory nodes are never deleted: the method returns the empty list without opening
            // a transaction. The parentNodeId argument is not used.
            if (nodeToDelete.ModellingRule == BaseNodesetInfo.ModellingRule.Mandatory)
            {
                return deletedNodes;
            }

            RunWithTransaction(() =>
            {
                var deletedOptionalParentNodes = _editor.DeleteNode(nodeId);
                // The editor may return null, which is treated as nothing extra deleted.
                if (deletedOptionalParentNodes != null)
                {
                    deletedNodes.AddRange(deletedOptionalParentNodes);
                }
            });

            return deletedNodes;
        }        

        /// <inheritdoc />
        public bool ChangeParent(NodeId nodeId, NodeId currentParentNodeId, NodeId newParentNodeId)
        {
            // Moving to the same parent is reported as success without touching the nodeset.
            if(currentParentNodeId == newParentNodeId)
            {
                return true;
            }

            var nodeToChangeParent = _nodes.Find(q => q.NodeId == nodeId);
            // Refuses moves into the node's own subtree. For example, moving A under its
            // grandchild C would be rejected because the recursion finds C among A's descendants.
            var canMoveToNewParent = CheckIfMoveHierarchyCompatible(nodeToChangeParent.ChildNodes);
            if(!canMoveToNewParent)
            {
                return false;
            }

            RunWithTransaction(() =>
            {
                _editor.ChangeParent(nodeId, currentParentNodeId, newParentNodeId);
            });

            return true;

            // Depth-first search of every descendant; returns false as soon as any descendant has
            // the new parent's ID, otherwise true.
            bool CheckIfMoveHierarchyCompatible(IEnumerable<UaNodeModel> childNodes)
            {
                foreach (var childNode in childNodes)
                {
                    if (childNode.NodeId == newParentNodeId)
                    {
                        return false;
                    }

                    if (!CheckIfMoveHierarchyCompatible(childNode.ChildNodes))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <inheritdoc />
        public NodeId CopyNode(NodeId nodeId, NodeId parentNodeId, NodeId targetParentNodeId)
        {
            // First throws InvalidOperationException when no node has the given ID.
            var nodeToCopy = _nodes.First(q => q.NodeId == nodeId);

            return CopyNode(nodeToCopy, parentNodeId, targetParentNodeId);
        }

        /// <inheritdoc />
        public NodeId CopyNode(UaNodeModel nodeToCopy, NodeId parentNodeId, NodeId targetParentNodeId)
        {
            // The source parent must be a parsed node; First throws if it is not.
            var parentUaNodeModel = _nodes.First(q => q.NodeId == parentNodeId);

            NodeId nodeIdAdded = null;
            RunWithTransaction(() =>
            {
                // Null is passed for the optional-component list, unlike the copy in
                // UpdateOptionalComponentsRecursive, which passes the selected components. The
                // captured variable carries the editor's returned ID out of the lambda.
                nodeIdAdded =  _editor.CopyNode(nodeToCopy, parentUaNodeModel, targetParentNodeId, null);
            });

            // Returns the ID of the copy as reported by the editor; if the transaction throws, the
            // exception propagates and nothing is returned.
            return nodeIdAdded;
        }

        /// <inheritdoc />
        public void DeleteReference(UaNodeModel uaNodeModel, NodeId referenceType, NodeId referenceValue)
        {
            RunWithTransaction(() =>
            {
                _editor.DeleteReference(uaNodeModel, referenceType, referenceValue);
            });
        }

        /// <inheritdoc />
        public IEnumerable<string> EditInstance(NodeId nodeId, NodeInstance instance)
        {
            var deletedChildNodes = new List<string>();
            RunWithTransaction(() =>
            {
                // The editor's result lists the child nodes it removed; the list is handed back to
                // the caller.
                var result = _editor.EditNode(nodeId, instance);
                deletedChildNodes.AddRange(result);

                // Runs inside the same transaction, so a failure here also rolls back the node
                // edit. It runs before the transaction re-parses, so it searches the node list as
                // it stood before this edit.
                UpdateOptionalComponents(nodeId, instance);
            });

            return deletedChildNodes;
        }

        /// <inheritdoc />
        public NodeInstance GetNodeInstanceFromNode(UaNodeModel uaNodeModel, UaNodeModel parentNodeOfUaNode, NodeId targetParentNodeId)
        {
            // Runs without a transaction, so no snapshot is taken and no re-parse follows.
            return _editor.GetNodeInstanceFromTemplate(uaNodeModel,  parentNodeOfUaNode, targetParentNodeId);
        }

        /// <inheritdoc />
        public int GetNextAvailableNumericNodeId()
        {
            // Returns whatever the generator's property yields at this moment; the same property
            // is what the Add methods use for new IDs.
            return _nodeIdGenerator.NextAvailableNumericNodeId;
        }

        /// <inheritdoc />
        public IEnumerable<UaNodeModel> GetFlatTypeHierarchy(NodeId typeDefinition)
        {
            var resultFlatTypeHierarchy = new List<UaNodeModel>();

            var typeNode = _nodes.Find(q => q.NodeId == typeDefinition);
            // An unknown type ID yields an empty list instead of an exception.
            if (typeNode == null)
            {
                return resultFlatTypeHierarchy;
            }

            if (typeNode.NodeClass == "ObjectType")
            {
                // Follows ParentId upward while the node class stays ObjectType. Each level is
                // inserted at the front, so the result runs from the topmost base type down to the
                // requested type. For C derived from B derived from A, the order is [A, B, C].
                while (typeNode.NodeClass == "ObjectType")
                {
                    // Update mandatory child
                    if (resultFlatTypeHierarchy.Count > 0)
                    {
                        // Before adding a base type, the mandatory children of the type just added
                        // push Mandatory onto same-named children of the base type's own child
                        // objects, not onto a copy. The parsed nodes keep this change until the
                        // next re-parse.
                        MappingChildModellingRule(resultFlatTypeHierarchy[0].ChildNodes, typeNode.ChildNodes);
                    }

                    // Add new type to the list
                    var newType = typeNode.CreateShallowClone(true);
                    // The clone receives the type's children except nested types of the same
                    // class, so subtypes listed under a type do not appear as its members.
                    newType.AddChildNodes(
                        typeNode.ChildNodes.Where(q => q.NodeClass != "ObjectType").ToArray());

                    resultFlatTypeHierarchy.Insert(0, newType);

                    // Get base type and continue
                    typeNode = _nodes.Find(q => q.NodeId == typeNode.ParentId);
                }
            }
            else if (typeNode.NodeClass == "VariableType")
            {
                // Same walk as for ObjectType, following the VariableType chain.
                while (typeNode.NodeClass == "VariableType")
                {
                    // Update mandatory child
                    if (resultFlatTypeHierarchy.Count > 0)
                    {
                        MappingChildModellingRule(resultFlatTypeHierarchy[0].ChildNodes, typeNode.ChildNodes);
                    }

                    // Add new type to the list
                    var newType = typeNode.CreateShallowClone(true);
                    newType.AddChildNodes(
                        typeNode.ChildNodes.Where(q => q.NodeClass != "VariableType").ToArray());
                    resultFlatTypeHierarchy.Insert(0, newType);

                    // Get base type and continue
                    typeNode = _nodes.Find(q => q.NodeId == typeNode.ParentId);
                }
            }
            else
            {
                // Any other node class yields the node itself, not a clone, as a one-element list.
                resultFlatTypeHierarchy.Add(typeNode);
            }

            return resultFlatTypeHierarchy;
        }

        /// <inheritdoc />
        public UaNodeModel GetUaNodeModel(string nodeId)
        {
            try
            {
                // Any failure, whether from parsing or from the lookup, becomes null, so callers
                // cannot tell a malformed ID from an unknown one.
                return GetUaNodeModel(NodeId.Parse(nodeId, null));
            }
            catch
            {
                return null;
            }
        }

        /// <inheritdoc />
        public UaNodeModel GetUaNodeModel(NodeId nodeId)
        {
            // Linear search through the whole parsed list on each call.
            return _nodes.Find(q => q.NodeId == nodeId);
        }

        /// <inheritdoc />
        public IEnumerable<UaReferenceDetail> GetUaReferenceDetails(UaNodeModel node)
        {
            var result = new List<UaReferenceDetail>();
            // A running count, not a total: only HasTypeDefinition references after the first one
            // see a count above one and become deletable through that clause.
            var hasTypeDefinitionFound = 0;

            if (node == null)
            {
                // A null node gives an empty sequence.
                return result.Distinct(new UaReferenceDetailCompare());
            }

            foreach (var uaReferenceModel in node.References)
            {
                if (uaReferenceModel.IsForward)
                {
                    if (uaReferenceModel.ReferenceType == BaseNodesetInfo.ReferenceTypes.HasTypeDefinition)
                    {
                        hasTypeDefinitionFound++;
                    }

                    var model = uaReferenceModel;
                    // The target may lie outside the parsed nodes; then the node-class, name,
                    // modelling-rule and data-type fields stay null.
                    var referenceValue = _nodes.Find(x => x.NodeId == model.Value);
                    var reference = new UaReferenceDetail
                    {
                        ReferenceType = uaReferenceModel.ReferenceType,
                        Value = uaReferenceModel.Value,
                        IsForward = uaReferenceModel.IsForward,
                        ReferenceTypeString = ReferenceTypes.Where(x => x.NodeId == uaReferenceModel.ReferenceType).Select(x => x.DisplayName.Current).FirstOrDefault(),
                        NodeClass = referenceValue?.NodeClass,
                        Name = referenceValue?.DisplayName?.Current,
                        ModellingRule = referenceValue?.ModellingRule,
                        DataType = DataTypes.Where(q => q.NodeId == (referenceValue as UaVariableModel)?.DataType).Select(x => x.DisplayName.Current).FirstOrDefault(),
                        CanDelete = hasTypeDefinitionFound > 1
                                    || (MultipleHierarchicalReference(node, uaReferenceModel)
                                        || (!uaReferenceModel.IsHierarchicalReferences()
                                      && uaReferenceModel.ReferenceType != BaseNodesetInfo.ReferenceTypes.HasTypeDefinition))
                    };

                    result.Add(reference);
                }
            }

            // Adds the inverse side: children holding a backward reference to this node show up
            // with the child's own details. CanDelete keeps its default here.
            foreach (var child in node.ChildNodes.Where(q => q.References.Any(x => x.IsForward == false)))
            {
                var r = child.References.Where(q => q.IsForward == false && q.Value == node.NodeId)
                    .Select(q =>
                    {
                        var referenceValue = child;
                        return new UaReferenceDetail
                        {
                            ReferenceType = q.ReferenceType,
                            Value = q.Value,
                            IsForward = q.IsForward,
                            ReferenceTypeString = ReferenceTypes.Where(x => x.NodeId == q.ReferenceType).Select(x => x.DisplayName.Current).FirstOrDefault(),
                            NodeClass = referenceValue?.NodeClass,
                            Name = referenceValue?.DisplayName?.Current,
                            ModellingRule = referenceValue?.ModellingRule,
                            DataType = DataTypes.Where(dataType => dataType.NodeId == (referenceValue as UaVariableModel)?.DataType).Select(x => x.DisplayName.Current).FirstOrDefault()
                        };
                    });

                result.AddRange(r);
            }

            // Forward and inverse passes can describe the same link twice; the comparer removes
            // such duplicates.
            return result.Distinct(new UaReferenceDetailCompare());
        }   

        /// <inheritdoc />
        public IReadOnlyDictionary<string, UANodeSet> LoadAllNodeSets()
        {
            // Delegates to the parser, which holds the current information model.
            return _parser.LoadAllNodeSets();
        }

        /// <inheritdoc />
        public void UpdateModelSetting(string modelUri, string version, DateTime publicationDate)
        {
            RunWithTransaction(() =>
            {
                // Model URI, version and date changes go through the transaction, so Model is
                // re-parsed afterwards.
                _editor.UpdateModelInformation(modelUri, version, publicationDate);
            });
        }

        /// <inheritdoc />
        public ModelInfo[] GetMissingRequiredModels(UANodeSet uaNodeSet)
        {
            var missingRequiredModels = new List<ModelInfo>();

            var currentRequiredUaModels = _uaInformationModel.RequiredUaModels;
            // A nodeset without a model table, or without required-model entries, reports nothing
            // missing.
            if (uaNodeSet.Models == null)
            {
                return missingRequiredModels.ToArray();
            }

            var requiredModels = uaNodeSet.Models[0].RequiredModel;
            if (requiredModels == null)
            {
                return missingRequiredModels.ToArray();
            }

            foreach (var requireModel in requiredModels)
            {
                // Matches on the first model entry of each loaded required nodeset, ignoring case.
                // A model counts as missing when absent or when present but flagged unusable.
                var found = currentRequiredUaModels.FirstOrDefault(item =>
                    string.Compare(item.UaNodeSet.Models[0].ModelUri, requireModel.ModelUri, StringComparison.InvariantCultureIgnoreCase) == 0);

                if (found == null || !found.CanBeUsed)
                {
                    // The Version constructor parses the declared version string; a value it
                    // cannot parse throws here.
                    missingRequiredModels.Add(new ModelInfo(requireModel.ModelUri, new Version(requireModel.Version)));
                }
            }

            return missingRequiredModels.ToArray();
        }

        /// <summary>
        /// Snapshot-and-restore wrapper around every nodeset edit. The deep clone is taken before
        /// the action runs, so a failure while editing or re-parsing the nodeset can put back its
        /// Items, Aliases and Models. An exception from the action or from ReCalculateNodes
        /// triggers the restore.
        /// </summary>
        private void RunWithTransaction(Action action)
        {
            // The snapshot is taken before the action, so it holds the state to return to.
            var currentNodeset = UaNodeset.DeepClone();

            try
            {
                action();

                ReCalculateNodes();
            }
            catch (Exception)
            {
                // Only these three nodeset properties are put back; any other property the action
                // changed keeps its new value.
                UaNodeset.Items = currentNodeset.Items;
                UaNodeset.Aliases = currentNodeset.Aliases;
                UaNodeset.Models = currentNodeset.Models;

                // Re-parses the restored nodeset, so the node list and Model match it before the
                // original exception is rethrown with its stack intact.
                ReCalculateNodes();

                throw;
            }
        }

        /// <summary>
        /// Recursive: for each Mandatory source child, the target child with an equal browse name
        /// becomes Mandatory, and the same rule is applied one level down between their children.
        /// Source children with no match are skipped.
        /// </summary>
        private void MappingChildModellingRule(IEnumerable<UaNodeModel> sourceTypeChildNodes,
            IEnumerable<UaNodeModel> targetTypeChildNodes)
        {
            var mandatorySourceNodes = sourceTypeChildNodes.Where(q =>
                q.ModellingRule == BaseNodesetInfo.ModellingRule.Mandatory);
            foreach (var sourceChild in mandatorySourceNodes)
            {
                var matchedTypeChild = targetTypeChildNodes.FirstOrDefault(q => q.BrowseName.Equals(sourceChild.BrowseName));
                if (matchedTypeChild != null)
                {
                    matchedTypeChild.ModellingRule = BaseNodesetInfo.ModellingRule.Mandatory;
                    MappingChildModellingRule(sourceChild.ChildNodes, matchedTypeChild.ChildNodes);
                }
            }
        }

        /// <summary>
        /// Returns one past the highest numeric ID in the main namespace, but never below
        /// minimumId. With minimumId 7000 and IDs 7010 and 7042 present, the result is 7043; with
        /// only IDs below 7000, it stays 7000. String, GUID and opaque IDs are ignored.
        /// </summary>
        private int CalNextAvailableNumericNodeId(int minimumId = 0)
        {
            var nextAvailableNumericNodeId = minimumId;

            foreach (var uaNodeModel in _nodes.Where(model => model.NodeId.NamespaceIndex == Model.MainModeNamespaceIndex))
            {
                if(uaNodeModel.NodeId.Type == NodeIdType.Numeric && nextAvailableNumericNodeId <= (int)uaNodeModel.NodeId.Id)
                {
                    nextAvailableNumericNodeId = (int)uaNodeModel.NodeId.Id + 1;
                }
            }

            return nextAvailableNumericNodeId;
        }

        private void Initialize()
        {
            // Order matters: Model must be parsed before the ID scan, because that scan filters by
            // Model's namespace index.
            _parser = new Parser(_uaInformationModel);
            Model = _parser.ParseModelInfo();
            var parsedNodes = _parser.ParseNodes(out UaNodeModel rootNode);
            _nodes.Clear();
            _nodes.AddRange(parsedNodes);

            var nextAvailableNumericId = CalNextAvailableNumericNodeId(7000);
            _nodeIdGenerator.SetInitialIdValue(nextAvailableNumericId);

            _rootNode = rootNode;

            // Created last, around the current nodeset; after an import this binds the editor to
            // the new nodeset.
            _editor = new Editor(UaNodeset, this);
        }

        /// <summary>
        /// True when a hierarchical reference's target is linked hierarchically more than once. For
        /// example, if T is organized by this node and also by another folder, two incoming
        /// references are counted, which gives true; with only this node's link and no other links
        /// from T, the count is 1.
        /// </summary>
        private bool MultipleHierarchicalReference(UaNodeModel uaNodeModel, UaReferenceModel uaReferenceModel)
        {
            if (!uaReferenceModel.IsHierarchicalReferences())
            {
                return false;
            }

            var targetNodeId = uaReferenceModel.Value;
            // Counts every hierarchical reference in the project that points to the target,
            // including the one being checked.
            var referenceFromCurrentNode = _nodes.SelectMany(q => q.References)
                                            .Where(q => q.IsHierarchicalReferences()
                                                        && q.Value == targetNodeId);

            // Also counts hierarchical references stored on the target itself, except those
            // pointing back to this node.
            var referenceFromTargetNode = _nodes.Where(q => q.NodeId == targetNodeId)
                                                .SelectMany(q => q.References)
                                                .Where(q => q.IsHierarchicalReferences()
                                                            && q.Value != uaNodeModel.NodeId);

            return referenceFromCurrentNode.Concat(referenceFromTargetNode).Count() > 1;
        }

        private void ReCalculateNodes()
        {
            // Rebuilds the node list, model info and root from the nodeset. It does not reseed the
            // ID generator and does not recreate the parser or editor.
            _nodes.Clear();

            Model = _parser.ParseModelInfo();
            var parsedNodes = _parser.ParseNodes(out UaNodeModel rootNode);

            _nodes.AddRange(parsedNodes);
            _rootNode = rootNode;
        }

        private void UpdateOptionalComponents(NodeId nodeToUpdateId, NodeInstance updatingNode)
        {
            // Nothing happens when no optional-component selection is supplied; otherwise the walk
            // starts at the instance and its type definition.
            if (updatingNode.OptionalComponents != null)
            {
                UpdateOptionalComponentsRecursive(nodeToUpdateId, updatingNode.TypeDefinition, updatingNode.OptionalComponents);
            }
        }

        /// <summary>
        /// Brings an instance subtree in line with the selected optional components. The selection
        /// is a single list of type-node IDs for the whole tree; at each level, only entries whose
        /// ParentId is the current type node apply. Deletions and copies go straight to the editor
        /// without a re-parse, so the loop works on the node objects as parsed before.
        /// </summary>
        private void UpdateOptionalComponentsRecursive(NodeId parentInstanceNodeId, NodeId parentTypeNodeId, IEnumerable<NodeId> selectedOptionalComponents)
        {
            if (parentInstanceNodeId == null)
            {
                return;
            }

            if (selectedOptionalComponents == null)
            {
                return;
            }

            // Materialized once so that it can be enumerated repeatedly and passed down the
            // recursion.
            var optionalComponentsToAdd = selectedOptionalComponents.ToList();

            if (!optionalComponentsToAdd.Any())
            {
                return;
            }

            var parentInstanceNode = _nodes.FirstOrDefault(q => q.NodeId.Equals(parentInstanceNodeId));

            if (parentInstanceNode == null)
            {
                return;
            }

            var parentTypeNode = _nodes.FirstOrDefault(q => q.NodeId.Equals(parentTypeNodeId));

            if (parentTypeNode == null)
            {
                return;
            }

            // Picks the selected type nodes that sit directly under this level's type node; any
            // other selected IDs are left for deeper levels.
            var optionalTypeNodes = optionalComponentsToAdd.SelectMany(q => _nodes.Where(x => x.NodeId.Equals(q) && x.ParentId.Equals(parentTypeNodeId))).ToList();

            // Pruning runs only when this level has selections or the type node has no type
            // definition. Optional instance children whose browse name matches no selection at
            // this level are then deleted.
            if (optionalTypeNodes.Any() || parentTypeNode.TypeDefinition == null)
            {
                // Remove those optional components that are not part of optionalComponentsToAdd
                var optionalInstanceNodesToDelete = parentInstanceNode.ChildNodes.Where(q => q.ModellingRule == BaseNodesetInfo.ModellingRule.Optional)
                    .Where(q => optionalTypeNodes.All(x => !x.BrowseName.Equals(q.BrowseName)));

                foreach (var optionalInstanceNodeToDelete in optionalInstanceNodesToDelete)
                {
                    _editor.DeleteNode(optionalInstanceNodeToDelete.NodeId);
                }
            }

            // Add new optional components
            foreach (var optionalTypeNode in optionalTypeNodes)
            {
                // The flag is true when no instance child already has the optional node's browse
                // name, so only missing components are copied; existing ones are left as they are.
                var optionalInstanceNodeExists = parentInstanceNode.ChildNodes.All(q => !q.BrowseName.Equals(optionalTypeNode.BrowseName));

                if (optionalInstanceNodeExists)
                {
                    var parentOfOptionalNode = _nodes.FirstOrDefault(q => q.NodeId.Equals(optionalTypeNode.ParentId));
                    if (parentOfOptionalNode != null)
                    {
                        // The whole selection list is passed to the copy, so the editor can bring
                        // along selected components nested under the copied one.
                        _editor.CopyNode(optionalTypeNode, parentOfOptionalNode, parentInstanceNodeId, optionalComponentsToAdd.ToList());
                    }
                }
            }

            foreach (var typeChild in parentTypeNode.ChildNodes)
            {
                // Type children are paired with instance children by browse name; unmatched type
                // children are skipped.
                var id = parentInstanceNode.ChildNodes.FirstOrDefault(x => x.BrowseName.Equals(typeChild.BrowseName)); ;
                if (id == null)
                {
                    continue;
                }

                if (typeChild.TypeDefinition != null)
                {
                    // Recurses twice per matched child: once against the child's own type
                    // definition, where one exists, and once against the type child itself.
                    // Optional components can then come from either source.
                    UpdateOptionalComponentsRecursive(id.NodeId, typeChild.TypeDefinition, optionalComponentsToAdd);
                }

                UpdateOptionalComponentsRecursive(id.NodeId, typeChild.NodeId, optionalComponentsToAdd);
            }
        }

        /// <summary>
        /// Same check as GetMissingRequiredModels, but it stops at the first missing or unusable
        /// model and returns only a flag.
        /// </summary>
        private bool MissingRequiredModels(UANodeSet uaNodeSet)
        {
            var currentRequiredUaModels = _uaInformationModel.RequiredUaModels;
            if (uaNodeSet.Models == null)
            {
                return false;
            }

            var requiredModels = uaNodeSet.Models[0].RequiredModel;
            if (requiredModels == null)
            {
                return false;
            }

            foreach (var requireModel in requiredModels)
            {
                var found = currentRequiredUaModels.FirstOrDefault(item =>
                    string.Compare(item.UaNodeSet.Models[0].ModelUri, requireModel.ModelUri, StringComparison.InvariantCultureIgnoreCase) == 0);

                if (found == null || !found.CanBeUsed)
                {
                    return true;
                }
            }

            return false;
        }

        /// <inheritdoc />
        public void ImportUaInformationModel(UANodeSet uaNodeSet)
        {
            if (uaNodeSet == null)
            {
                throw new ArgumentNullException(nameof(uaNodeSet));
            }

            // The check runs before anything is replaced, so a rejected import leaves the current
            // project as it was.
            if (MissingRequiredModels(uaNodeSet))
            {
                throw new Exceptions.FailedToImportInformationModelException("Error_MissingRequiredModels", "Can't import UA information model missing required models.");
            }

            // The import does not run in a transaction: the information model, manager and all
            // parsed state are swapped out wholesale.
            _uaInformationModel = CreateUaInformationModel(uaNodeSet, _uaInformationModel);

            _requiredModelsManager = new RequiredModelsManager(_uaInformationModel, _requiredModelDefaultSearchPathProvider);

            Initialize();
        }

        /// <summary>
        /// Builds a new information model around the imported nodeset, reusing loaded required
        /// models from the old one. It modifies the passed nodeset when its model table or
        /// required-model list is missing.
        /// </summary>
        private UaInformationModel CreateUaInformationModel(UANodeSet newUaNodeSet, UaInformationModel oldUaInformationModel)
        {
            var newUaInformationModel = new UaInformationModel
            {
                MainUaModel = newUaNodeSet
            };

            if (newUaNodeSet.Models == null)
            {
                // Without a model table, a single entry is made from the first namespace URI, with
                // version 1.0.0 and the current UTC time as publication date.
                var mainModelInformation = new ModelTableEntry
                {
                    ModelUri = newUaNodeSet.NamespaceUris[0],
                    Version = "1.0.0",
                    PublicationDateSpecified = true,
                    PublicationDate = DateTime.UtcNow
                };
                newUaNodeSet.Models = new[] { mainModelInformation };
            }

            var requiredModels = newUaNodeSet.Models[0].RequiredModel;
            if (requiredModels == null)
            {
                // Without required-model entries, the bundled core model is declared as the only
                // requirement, with its URI, version and date copied over.
                var coreModelInformation = new ModelTableEntry();
                var coreModel = CoreUaModelProvider.GetCoreModel(out _);

                coreModelInformation.ModelUri = coreModel.Models[0].ModelUri;
                coreModelInformation.Version = coreModel.Models[0].Version;
                coreModelInformation.PublicationDateSpecified = coreModel.Models[0].PublicationDateSpecified;
                coreModelInformation.PublicationDate = coreModel.Models[0].PublicationDate;

                newUaNodeSet.Models[0].RequiredModel = new[] { coreModelInformation };
                requiredModels = newUaNodeSet.Models[0].RequiredModel;
            }

            var requiredUaModels = new List<RequiredUaModel>();

            foreach (var requiredModel in requiredModels)
            {
                // Only required models already loaded in the old project are carried over, matched
                // by URI ignoring case, together with everything they in turn require. Declared
                // models not found there are left out.
                var found = oldUaInformationModel.RequiredUaModels.FirstOrDefault(item =>
                    string.Compare(item.UaNodeSet.Models[0].ModelUri, requiredModel.ModelUri, StringComparison.InvariantCultureIgnoreCase) == 0
                    );

                if (found != null)
                {
                    requiredUaModels.Add(found);
                    requiredUaModels.AddRange(GetRequiredUaModels(found.UaNodeSet, oldUaInformationModel.RequiredUaModels));
                }
            }

            // Transitive collection can add the same model several times; Distinct keeps the first
            // of each URI.
            newUaInformationModel.RequiredUaModels = Distinct(requiredUaModels); ;
            return newUaInformationModel;
        }

        /// <summary>
        /// Depth-first collection of the required models a nodeset declares, each followed by its
        /// own requirements, taken from the old project's loaded list. A nodeset without a model
        /// table or required-model entries adds nothing.
        /// </summary>
        private IEnumerable<RequiredUaModel> GetRequiredUaModels(UANodeSet uaNodeSet, IEnumerable<RequiredUaModel> oldRequiredUaModels)
        {
            var result = new List<RequiredUaModel>();

            if (uaNodeSet.Models == null || uaNodeSet.Models.Length == 0)
            {
                return result;
            }

            var requiredModels = uaNodeSet.Models[0].RequiredModel; 
            if (requiredModels == null)
            {
                return result;
            }

            foreach (var requiredModel in requiredModels)
            {
                var found = oldRequiredUaModels.FirstOrDefault(item =>
                    string.Compare(item.UaNodeSet.Models[0].ModelUri, requiredModel.ModelUri, StringComparison.InvariantCultureIgnoreCase) == 0
                );

                if (found != null)
                {
                    result.Add(found);
                    result.AddRange(GetRequiredUaModels(found.UaNodeSet, oldRequiredUaModels));
                }
            }

            return result;
        }

        /// <summary>
        /// Keeps the first model per URI, compared on the first model entry ignoring case, and
        /// preserves the input order.
        /// </summary>
        private List<RequiredUaModel> Distinct(IEnumerable<RequiredUaModel> originalCollection)
        {
            var distinctCollection = new List<RequiredUaModel>();

            foreach (var requiredUaModel in originalCollection)
            {
                if (distinctCollection.All(item => string.Compare(item.UaNodeSet.Models[0].ModelUri, requiredUaModel.UaNodeSet.Models[0].ModelUri, StringComparison.InvariantCultureIgnoreCase) != 0))
                {
                    distinctCollection.Add(requiredUaModel);
                }
            }

            return distinctCollection;
        }

        /// <inheritdoc />
        public IEnumerable<RequiredModelInfo> GetAvailableRequiredModelInfos()
        {
            // Directly used models are those with a namespace referenced from the main nodeset;
            // the rest are then marked used if a directly used model requires them, at any depth.
            // The returned items are the same objects whose flags were set.
            var requiredModels = _requiredModelsManager.GetAvailableRequiredModelInfos();

            var previouslyExistedRequiredModels = new List<ModelInfo>();
            var unknownRequiredModels = new List<RequiredModelInfo>();
            foreach (var item in requiredModels)
            {
                var modelUri = item.ModelInfo.ModelUri;
                var usedInMainModel = IsUsedInMainModel(modelUri);
                item.UsedInMainModel = usedInMainModel;
                if (usedInMainModel)
                {
                    previouslyExistedRequiredModels.Add(item.ModelInfo);
                }
                else
                {
                    unknownRequiredModels.Add(item);
                }
            }

            foreach (var unknownItem in unknownRequiredModels)
            {
                if (unknownItem.UsedInMainModel)
                {
                    continue;
                }

                unknownItem.UsedInMainModel = AnyModelsUsedInMainModelReliesOn(unknownItem.ModelInfo, previouslyExistedRequiredModels);
            }

            return requiredModels;
        }

        /// <inheritdoc />
        public AddRequiredModelResult AddRequiredModel(string modelFileFullName, IEnumerable<string> allXmlFilesInDirectory = null)
        {
            // Each early exit returns a distinct result code, so callers can tell a bad path, a
            // missing file, a load failure and an existing version apart.
            if (string.IsNullOrWhiteSpace(modelFileFullName))
            {
                return AddRequiredModelResult.InvalidModelFilePath;
            }

            if (!File.Exists(modelFileFullName))
            {
                return AddRequiredModelResult.ModelFileDoesNotExist;
            }

            UANodeSet newUaNodeSet;
            try
            {
                newUaNodeSet = UaNodeSetLoader.LoadNodeSetFromFile(modelFileFullName); 

            }
            catch
            {
                return AddRequiredModelResult.CanNotLoadProvidedModel;
            }

            var primaryRequiredUaModel = new RequiredUaModel();
            primaryRequiredUaModel.FileName = Path.GetFileName(modelFileFullName);
            primaryRequiredUaModel.UaNodeSet = newUaNodeSet;

            // An equal or newer version already registered stops the add before any change is
            // made.
            if (_requiredModelsManager.SameOrNewerVersionAlreadyExists(primaryRequiredUaModel))
            {
                return AddRequiredModelResult.SomeOrNewerVersionAlreadyExists;
            }

            var allRequiredUaModels = new List<RequiredUaModel>();
            allRequiredUaModels.Add(primaryRequiredUaModel);
            // When resolution succeeds, the primary model's usability comes from the resolver and
            // the resolved dependencies are added alongside it. Otherwise only the primary model
            // is added, with CanBeUsed left at its default.
            if (_requiredModelsManager.ResolveRequiredModels(modelFileFullName, allXmlFilesInDirectory, out var requiredUaModels, out var canBeUsed))
            {
                primaryRequiredUaModel.CanBeUsed = canBeUsed;
                allRequiredUaModels.AddRange(requiredUaModels);
            }

            // The editor updates the main nodeset first; the manager records the models only if
            // that succeeded, so both stay in step.
            var result = _editor.AddRequiredModels(Model.Uri, allRequiredUaModels);
            if (result)
            {
                _requiredModelsManager.AddRequiredModels(allRequiredUaModels);
            }

            // Re-parses whether or not the add succeeded; no snapshot is taken here, so the editor
            // alone decides what remains after a failure.
            ReCalculateNodes();

            if (!result)
            {
                return AddRequiredModelResult.FailedToAdd;
            }

            return AddRequiredModelResult.Succeeded;
        }

        /// <inheritdoc />
        public AddRequiredModelResult AddRequiredModelFromXml(string fileName, string xmlModel)
        {
            // An empty XML string reuses the InvalidModelFilePath code.
            if (string.IsNullOrWhiteSpace(xmlModel))
            {
                return AddRequiredModelResult.InvalidModelFilePath;
            }

            UANodeSet newUaNodeSet;
            try
            {
                newUaNodeSet = UaNodeSetLoader.LoadNodeSetFromXml(xmlModel);
            }
            catch
            {
                return AddRequiredModelResult.CanNotLoadProvidedModel;
            }

            var primaryRequiredUaModel = new RequiredUaModel();
            primaryRequiredUaModel.FileName = fileName;
            primaryRequiredUaModel.UaNodeSet = newUaNodeSet;

            if (_requiredModelsManager.SameOrNewerVersionAlreadyExists(primaryRequiredUaModel))
            {
                return AddRequiredModelResult.SomeOrNewerVersionAlreadyExists;
            }

            var allRequiredUaModels = new List<RequiredUaModel>();
            allRequiredUaModels.Add(primaryRequiredUaModel);
            // XML input has no directory to resolve dependencies from, so only this model is added
            // and it is marked usable outright.
            primaryRequiredUaModel.CanBeUsed = true;

            var result = _editor.AddRequiredModels(Model.Uri, allRequiredUaModels);
            if (result)
            {
                _requiredModelsManager.AddRequiredModels(allRequiredUaModels);
            }

            ReCalculateNodes();

            if (!result)
            {
                return AddRequiredModelResult.FailedToAdd;
            }

            return AddRequiredModelResult.Succeeded;
        }

        /// <inheritdoc />
        public bool RemoveRequiredModel(RequiredModelInfo requiredModelInfo)
        {
            if (requiredModelInfo == null)
            {
                return false;
            }

            var modelUri = requiredModelInfo.ModelInfo.ModelUri;
            // A model whose namespace is still referenced by the main nodeset cannot be removed.
            if (IsUsedInMainModel(modelUri))
            {
                return false;
            }

            // The models returned by the manager for this one are removed together with it, so
            // removal is refused if any of them is still in use.
            var requiredModels = _requiredModelsManager.GetRequiredModelsDependedOn(requiredModelInfo);

            foreach (var requiredModel in requiredModels)
            {
                var requiredModelUri = requiredModel.ModelInfo.ModelUri;
                if (IsUsedInMainModel(requiredModelUri))
                {
                    return false;
                }
            }

            var primaryRequiredModelInfo = new List<RequiredModelInfo>();
            primaryRequiredModelInfo.Add(requiredModelInfo);
            primaryRequiredModelInfo.AddRange(requiredModels);

            // The editor removes them first; the manager is updated only when that succeeded, and
            // the final result reflects both steps.
            var result = _editor.RemoveRequiredModels(Model.Uri, primaryRequiredModelInfo);
            if (result)
            {
                result = _requiredModelsManager.RemoveRequiredModels(primaryRequiredModelInfo);
            }

            // Always re-parses afterwards, even when the removal failed.
            ReCalculateNodes();
            return result;
        }

        /// <inheritdoc />
        public ExistenceCheckResult CheckRequiredModelExistence(string modelFileFullName)
        {
            // Delegates to the required-models manager.
            return _requiredModelsManager.CheckRequiredModelExistence(modelFileFullName);
        }

        /// <inheritdoc />
        public int GetModelNamespaceIndex(string modelUri)
        {
            // Exact, case-sensitive comparison against the namespaces in the parsed model info; -1
            // means the URI is not registered.
            foreach (var ns in Model.Namespaces)
            {
                if (ns.Uri == modelUri)
                {
                    return ns.Index;
                }
            }

            return -1;
        }

        /// <summary>
        /// Recursive search: true if any model in the list, or anything those models require at any
        /// depth, declares a requirement with the given URI, ignoring case.
        /// </summary>
        private static bool AnyModelsUsedInMainModelReliesOn(ModelInfo modelToCheck, IEnumerable<ModelInfo> modelsUsedInMainModel)
        {
            if (modelsUsedInMainModel == null || !modelsUsedInMainModel.Any())
            {
                return false;
            }

            foreach (var item in modelsUsedInMainModel)
            {
                var itemRequiredModels = item.RequiredModels;
                if (itemRequiredModels != null && itemRequiredModels.Any())
                {
                    foreach (var subItem in itemRequiredModels)
                    {
                        if (string.Compare(subItem.ModelUri, modelToCheck.ModelUri, StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            return true;
                        }

                        if (AnyModelsUsedInMainModelReliesOn(modelToCheck, subItem.RequiredModels))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private bool IsUsedInMainModel(string requiredModelUri)
        {
            // The core model URI is always treated as in use, so it can never be removed.
            if (requiredModelUri == "http://opcfoundation.org/UA/")
            {
                return true;
            }

            var modelNamespaceIndex = GetModelNamespaceIndex(requiredModelUri);
            if (modelNamespaceIndex < 0)
            {
                return false;
            }

            // For namespace index 2, the prefix is "ns=2"; the main nodeset counts as using the
            // model if any reference value on any of its nodes starts with that prefix.
            var namespacePartOfNodeId = $"ns={modelNamespaceIndex}";
            foreach (var uaNode in UaNodeset.Items)
            {
                if (uaNode.References.Any(item => item.Value.StartsWith(namespacePartOfNodeId, StringComparison.Ordinal)))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
