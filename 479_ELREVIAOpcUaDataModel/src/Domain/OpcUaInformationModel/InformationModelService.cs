/*
 * Loads OPC UA information models together with the models they reference and merges them into one
 * cached InformationModel for each requested identification. It also answers questions about the
 * nodes of a loaded model: whether a node is unsupported, whether it can be instantiated, what
 * label its modelling rule gets, and which top-level objects can serve as folders. LoadForUri
 * takes the model list from NewestModelVersionFilter, finds each model in the repository and
 * imports its content stream in the order the list gives. The node checks delegate to
 * NodeTypeService, and several of them depend on the SupportedFeatures.AlarmsAndEvents switch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel.Caching;
using ELREVIA.OpcUaDataModel.Infrastructure;
using ELREVIA.OpcUaDataModel.Domain.PlcInformationModel;
using ELREVIA.OpcUaInformationModelRepository;
using PELTELOR.ElreVia.Core.Components;
using Opc.Ua;

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel
{
    [TypeGuid("{61196D1C-EDC9-439A-8BF2-5EC15DEF4F75}")]
    public class InformationModelService : IInformationModelService
    {
        /// <summary>
        /// Namespace URI whose index, when the model's namespace table contains it, selects the
        /// preferred default folder in AllFolderCandidates.
        /// </summary>
        private const string OPC_UA_DI_URI = "http://opcfoundation.org/UA/DI/";

        /// <summary>
        /// Shared instance created once when the type is initialised; the class holds no instance
        /// fields, so every caller can use it.
        /// </summary>
        internal static InformationModelService Instance { get; } = new InformationModelService();
        
        public IInformationModel LoadForUri(IOpcUaInformationModelIdentification modelId)
        {
            // The cache is keyed by the requested identification, and a hit returns the stored
            // InformationModel object itself.
            if (InformationModelCachingService.Instance.TryGetValue(modelId, out var cachedModel))
            {
                return cachedModel;
            }

            var result = new InformationModel(modelId);

            // The requested model and its references are expanded by NewestReferencedVersions, and
            // imports follow the order that filter returns.
            var modelsRootFirst = NewestReferencedVersions(new []{modelId});
            foreach (var originalModelId in modelsRootFirst)
            {
                var model = TryLoadInformationModel(originalModelId, out var sourceRepo);
                // A single missing model aborts the whole load with an exception, and nothing is
                // cached because the Add call is never reached.
                if (model == null)
                {
                    throw new InformationModelLoadingException(
                        string.Format(Strings.Errors_RequiredModelIsMissing, originalModelId.DisplayName));
                }

                // The content stream is disposed at the end of each iteration, after Import has
                // read it.
                using var stream = APEnvironment.OpcUaInformationModelRepository.GetInformationModelContent(sourceRepo, originalModelId);

                // The import uses the identification the repository reports for the found model
                // rather than the one that was requested.
                var foundModelId = model?.Identification ?? originalModelId;
                result.Import(foundModelId, stream);
            }

            // The cache is filled only after every model has imported without error, so a failed
            // load leaves no partial entry.
            InformationModelCachingService.Instance.Add(modelId, result);
            return result;
        }

        /// <summary>
        /// Returns null both when the repository finds nothing and when the lookup throws, so
        /// callers see a failure to find and an error the same way.
        /// </summary>
        internal IOpcUaInformationModel TryLoadInformationModel(IOpcUaInformationModelIdentification nextModelId, out IRepositorySource sourceRepo)
        {
            // The out parameter must be assigned on every path, and it stays null if
            // FindInformationModel throws before setting it.
            sourceRepo = null;
            IOpcUaInformationModel model;
            try
            {
                model = APEnvironment.OpcUaInformationModelRepository.FindInformationModel(nextModelId, out sourceRepo);
                if (model == null)
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }

            return model;
        }

        public IEnumerable<string> ListOfPreInstalledModelUrisOnDevice(int projectHandle, Guid deviceChild)
        {
            return TargetSettingsAccessService.Instance.ListOfPreInstalledModelsOnDevice(projectHandle, deviceChild).Select(id => id.ModelUri);
        }

        public bool IsUnsupportedFeature(IInformationModel model, IAddressSpaceNode node)
        {
            // Casts to the concrete types, so passing other implementations of the interfaces
            // throws InvalidCastException.
            return IsUnsupportedFeature((InformationModel)model, (AddressSpaceNode)node);
        }

        /// <summary>
        /// A node counts as unsupported if any of these hold: it is a union structure; it has an
        /// abstract type (with alarms and events enabled, types that NodeIsOfObjectType matches to
        /// BaseEventType are exempt); its data type is exactly BaseDataType; or its browse name is
        /// the literal "DefaultInstanceBrowseName".
        /// </summary>
        public bool IsUnsupportedFeature(InformationModel model, AddressSpaceNode node)
        {
            if (NodeTypeService.Instance.IsUnionStructure(model, node))
            {
                return true;
            }
            if (SupportedFeatures.Instance.AlarmsAndEvents)
            {
                if (NodeTypeService.Instance.NodeHasAbstractType(model, node) &&
                    !NodeTypeService.Instance.NodeIsOfObjectType(ObjectTypeIds.BaseEventType, model, node))
                {
                    return true;
                }
            }
            else
            {
                if (NodeTypeService.Instance.NodeHasAbstractType(model, node))
                {
                    return true;
                }
            }
            if (NodeTypeService.Instance.NodeIsExactlyOfDataType(DataTypeIds.BaseDataType, model, node))
            {
                return true;
            }
            if (node.BrowseName.Name == "DefaultInstanceBrowseName")
            {
                return true;
            }
            return false;
        }

        public bool CanInstantiateNode(AddressSpaceNode node, InformationModel model)
        {
            // Only ObjectType, VariableType and DataType nodes can be instantiated, and only when
            // they are not abstract. With alarms and events enabled, an abstract ObjectType is
            // allowed if IsEvent reports it as an event type.
            switch (node.NodeClass)
            {
                case NodeClass.ObjectType:
                    if (SupportedFeatures.Instance.AlarmsAndEvents)
                    {
                        return !node.IsAbstract || NodeTypeService.Instance.IsEvent(model, node);
                    }
                    return !node.IsAbstract;
                case NodeClass.VariableType:
                    return !node.IsAbstract;
                case NodeClass.DataType:
                    return !node.IsAbstract;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Maps the four standard modelling rules to localized text; any other rule id, or none,
        /// yields an empty string.
        /// </summary>
        public string TextForModellingRule(AddressSpaceNode node)
        {
            if (node.ModellingRuleId == ObjectIds.ModellingRule_Mandatory)
            {
                return Strings.ModellingRule_Mandatory;
            }
            if (node.ModellingRuleId == ObjectIds.ModellingRule_MandatoryPlaceholder)
            {
                return Strings.ModellingRule_Mandatory_Placeholder;
            }
            if (node.ModellingRuleId == ObjectIds.ModellingRule_Optional)
            {
                return Strings.ModellingRule_Optional;
            }
            if (node.ModellingRuleId == ObjectIds.ModellingRule_OptionalPlaceholder)
            {
                return Strings.ModellingRule_Optional_Placeholder;
            }
            return string.Empty;
        }

        /// <summary>
        /// Adds the namespace index of the URI to the set when the table contains it, and returns
        /// that index, or 0 when the URI is absent.
        /// </summary>
        private int AddNamespaceIndex(
            HashSet<int> hs,
            string stModelURI,
            IDictionary<string, ushort> namespaceTable)
        {
            if (namespaceTable.TryGetValue(stModelURI, out var idx))
            {
                int uriIdx = idx;
                if (!hs.Contains(uriIdx))
                    hs.Add(uriIdx);
            }
            return idx;
        }

        public IEnumerable<IAddressSpaceNode> AllFolderCandidates(IInformationModel informationModel, out IAddressSpaceNode preferredDefaultFolder)
        {
            var pInformationModel = (InformationModel)informationModel;
            var lstResult = new List<AddressSpaceNode>();
            var hsRelevantUriIndices = new HashSet<int>();

            var namespaceTable = pInformationModel.InverseNamespaceTable();
            // Keeping only values above 0 excludes namespace index 0, so only nodes from the
            // model's other namespaces become candidates.
            var relevantNamespaceEntries = namespaceTable.Where(kv => kv.Value > 0);
            foreach (var kv in relevantNamespaceEntries)
            {
                AddNamespaceIndex(hsRelevantUriIndices, kv.Key, namespaceTable);
            }

            // Root candidates come first in the list, before the ObjectsFolder that is appended
            // next.
            FilterRootCandidatesFromInformationModel(pInformationModel, hsRelevantUriIndices, lstResult);

            // apply always ObjectsFolder
            lstResult.Add(pInformationModel.NodeForId(ObjectIds.ObjectsFolder));

            // DI Namespace is selected per default if it exists
            AddressSpaceNode diResult = null;
            // For example, if the DI URI maps to index 2, the default becomes the candidate whose
            // NodeId is numeric 5001 in namespace 2, when such a candidate exists.
            if (namespaceTable.TryGetValue(OPC_UA_DI_URI, out var uriIdxDA))
            {
                diResult = lstResult.FirstOrDefault(asn =>
                    asn.NodeId.IdType == IdType.Numeric &&
                    Convert.ToInt32(asn.NodeId.Identifier) == 5001 && asn.NodeId.NamespaceIndex == uriIdxDA);
            }

            // The list always holds at least the ObjectsFolder entry, so First does not throw when
            // no DI candidate is found.
            preferredDefaultFolder = ((AddressSpaceNode)diResult ?? lstResult.First());
            return lstResult;
        }

        /// <summary>
        /// Picks Object nodes in the relevant namespaces that have no parent and are either folders
        /// themselves or have at least one Organizes reference to a folder. The break ensures each
        /// node is added at most once.
        /// </summary>
        private static void FilterRootCandidatesFromInformationModel(InformationModel infoModel,
            HashSet<int> hsRelevantUriIndices, List<AddressSpaceNode> lstResult)
        {
            var allObjects = infoModel.AllNodeStates().Where(n => 
                hsRelevantUriIndices.Contains(n.NodeId.NamespaceIndex)).Where(n => n.NodeClass == NodeClass.Object);

            foreach (var node in allObjects)
            {
                var model = infoModel.NodeForId(node.NodeId);
                if (!infoModel.HasParent(model))
                {
                    if (NodeTypeService.Instance.IsFolder(infoModel, model))
                    {
                        lstResult.Add(model);
                        continue;
                    }

                    var references = infoModel.GetReferences(model, ReferenceTypeIds.Organizes, true);
                    foreach (var reference in references)
                    {
                        if (!NodeTypeService.Instance.IsFolder(infoModel, reference))
                        {
                            continue;
                        }

                        lstResult.Add(model);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The depth ordering is computed entirely by SortedReferencedModelsCollector for the given
        /// root.
        /// </summary>
        public IEnumerable<IOpcUaInformationModelIdentification> ReferencedModelsSortedByDepthDesc(IOpcUaInformationModelIdentification rootId)
        {
            var collector = new SortedReferencedModelsCollector(rootId);
            return collector.ReferencedModelsSortedByDepthDescending();
        }

        public IEnumerable<IOpcUaInformationModelIdentification> NewestReferencedVersions(IEnumerable<IOpcUaInformationModelIdentification> modelIds)
        {
            var filter =  new NewestModelVersionFilter(modelIds);
            return filter.NewestReferencedVersions();
        }
    }

    /// <summary>
    /// Marked serializable, and the protected constructor below supports deserialization through
    /// SerializationInfo.
    /// </summary>
    [Serializable]
    public class InformationModelLoadingException : ApplicationException
    {
        public InformationModelLoadingException()
        {
        }

        public InformationModelLoadingException(string message) : base(message)
        {
        }

        public InformationModelLoadingException(string message, Exception innerException) : base(message,
            innerException)
        {
        }

        protected InformationModelLoadingException(SerializationInfo info, StreamingContext context) : base(info,
            context)
        {
        }
    }
}
