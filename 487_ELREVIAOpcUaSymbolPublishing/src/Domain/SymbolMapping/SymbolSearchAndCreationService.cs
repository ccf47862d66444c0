/*
 * Finds IEC declarations tied to an OPC UA information model through signature attributes. One
 * search collects user-defined variables in the application's GVLs and programs whose function
 * block type carries matching opcua.mapping attributes. Another collects the mapped function block
 * types themselves, from the application and from every precompile set the precompile service
 * returns. A type matches when its model URI equals the requested one and its publication date is
 * not later than the model's, optionally narrowed to one node id. FilterEvents then narrows
 * function block results to event types that are not conditions.
 */
using PELTELOR.ElreVia.Core;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Sys;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaInformationModelRepository;
using ELREVIA.OpcUaSymbolPublishing.Domain.IecLanguageModel;
using Opc.Ua;
using IInformationModel = ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel.IInformationModel;
using IOpcUaInformationModelIdentification = ELREVIA.OpcUaInformationModelRepository.IOpcUaInformationModelIdentification;
using ILMPouSet = PELTELOR.ElreVia.Core.LanguageModel.ILMPouSet;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.SymbolMapping
{
    /// <summary>
    /// Base for search results that carry the node id read from the type's opcua.mapping.nodeid
    /// attribute.
    /// </summary>
    public class AbstractSearchResult
    {
        internal string OpcUaNodeId { get; private set; }

        protected AbstractSearchResult(string opcUaNodeId)
        {
            OpcUaNodeId = opcUaNodeId;
        }
    }

    /// <summary>
    /// A function block type found by search, with the namespace IecLanguageModelService gives for
    /// its library path and the searched application.
    /// </summary>
    public class MappedFunctionBlockSearchResult : AbstractSearchResult
    {
        internal IecPrecompileSignatureId IecPrecompileSignatureId { get; }
        internal string Namespace { get; private set; }
        
        internal MappedFunctionBlockSearchResult(IecPrecompileSignatureId iecPrecompileSignatureId, string stNamespace, string opcUaNodeId)
            : base(opcUaNodeId)
        {
            IecPrecompileSignatureId = iecPrecompileSignatureId;
            Namespace = stNamespace;
        }
    }

    /// <summary>
    /// A variable found by search, with the node id of its function block type.
    /// </summary>
    public class IecSymbolSearchResult
    {
        internal IecPrecompileVariableId IecPrecompileVariableId { get; }
        internal string OpcUaNodeId { get; private set; }

        internal IecSymbolSearchResult(IecPrecompileVariableId iecPrecompileVarId, string opcUaNodeId)
        {
            IecPrecompileVariableId = iecPrecompileVarId;
            OpcUaNodeId = opcUaNodeId;
        }
    }

    internal class SymbolSearchingService
    {
        private static readonly SymbolSearchingService _instance = new SymbolSearchingService();
        internal static SymbolSearchingService Instance => _instance;

        /// <summary>
        /// Fixed mask passed to both the signature and the variable hiding checks, so both use the
        /// same rule.
        /// </summary>
        private const GUIHidingFlags RelevantHidingFlags = unchecked((GUIHidingFlags)(-281474976251903L));

        private SymbolSearchingService()
        {
        }
        
        /// <summary>
        /// Excludes signatures hidden under the mask and any marked with the
        /// opcua_mapped_to_new_gvl attribute.
        /// </summary>
        private static bool IsRelevantSignature(_ISignature @sign) =>
            !APEnvironment.LMServiceProvider.PreCompileService.IsHiddenSignature(sign, RelevantHidingFlags)
            && !sign.HasAttribute("opcua_mapped_to_new_gvl");

        internal IEnumerable<IecSymbolSearchResult> SearchIecInstancesMappedToUaTypesInApplication(Guid appGuid, IOpcUaInformationModelIdentification modelId)
        {
            var symbols = new List<IecSymbolSearchResult>();

            // Project loading is finished and open editors are saved before the precompile set is
            // read, so the search sees the current declarations.
            ForceCompletionOfPrecompileInformation();
            SaveAllEditors();

            var preCompileSet = APEnvironment.LMServiceProvider.PreCompileService.GetPreCompileSet(appGuid);
            // Scans every GVL signature plus the application's program signatures, keeping only
            // relevant ones.
            foreach (var stVar in preCompileSet.GVLSignatureSet.Concat(preCompileSet.SignatureSet
                         .Where(sign => sign.POUType == Operator.ePROGRAM)).OfType<_ISignature>()
                         .Where(@sign => IsRelevantSignature(@sign)))
            {

                var userDefVars = stVar.AllVariables.Where(@var => @var.Type.Class == TypeClass.Userdef);
                // The scope is created per declaring POU, so the type name is resolved as seen
                // from that POU.
                var iScopeLM = (IPrecompileScope2) APEnvironment.LMServiceProvider.PreCompileService.CreatePrecompileScope(preCompileSet, stVar.ObjectGuid);
                foreach (var userDefVar in userDefVars)
                {
                    if (!APEnvironment.LMServiceProvider.PreCompileService.IsHiddenVariable(stVar, userDefVar,
                            RelevantHidingFlags))
                    {
                        var userdefType = (IUserdefType2) userDefVar.Type;
                        var typeSignature = iScopeLM.FindSignatureGlobal(userdefType.NameExpression);
                        // Kept only if the type is a function block mapped to the model; no
                        // node-id filter is applied here.
                        if (typeSignature != null
                            && (int) Operator.eFB == (int) typeSignature.POUType
                            && TypeIsMappedToInformationModel(typeSignature, modelId, string.Empty))
                        {
                            AddSymbolToResult(typeSignature, preCompileSet, stVar, symbols, userDefVar);
                        }
                    }
                }
            }

            return symbols;
        }

        private static void AddSymbolToResult(ISignature signType, ILMPreCompileSet appPrecompileSet, ISignature signVarDecl, 
            ICollection<IecSymbolSearchResult> symbols, IVariable userDefVar)
        {
            // The declaring POU's name and the application guid identify the declaration; no
            // library path is set, since only the application's own set is searched.
            var iecTypeId = new IecPrecompileSignatureId(signVarDecl.OrgName, appPrecompileSet.ApplicationGuid, string.Empty);
            // Combines the variable name with its declaring POU, so equal names in different POUs
            // give distinct ids.
            var iecVariableId = new IecPrecompileVariableId(userDefVar?.OrgName, iecTypeId);
            symbols.Add(new IecSymbolSearchResult(iecVariableId, 
                signType.GetAttributeValue("opcua.mapping.nodeid")));
        }

        internal IEnumerable<MappedFunctionBlockSearchResult> SearchMappedFunctionBlocksInApplicationAndLibraries(Guid appGuid,
            IOpcUaInformationModelIdentification modelId, string stOptNodeId)
        {
            // Application results come first, followed by each precompile set's matches in
            // enumeration order; sets with no matches are skipped.
            var result = Instance.SearchMappedFunctionBlocksInApplication(appGuid, modelId, stOptNodeId);
            foreach (var lmPrecompileSet in APEnvironment.LMServiceProvider.PreCompileService.AllPreCompileSets(false, true))
            {
                var libSearchResult = Instance.SearchMappedFunctionBlocks(appGuid, lmPrecompileSet, modelId, stOptNodeId);
                if (libSearchResult.Any())
                {
                    // Concat is lazy, but each part is an already built list, so the searches
                    // themselves run eagerly here.
                    result = result.Concat(libSearchResult);
                }
            }

            return result;
        }

        private IEnumerable<MappedFunctionBlockSearchResult> SearchMappedFunctionBlocksInApplication(Guid appGuid,
            IOpcUaInformationModelIdentification modelId, string stOptNodeId) => 
            SearchMappedFunctionBlocks(appGuid, APEnvironment.LMServiceProvider.PreCompileService.GetPreCompileSet(appGuid),
                modelId, stOptNodeId);

        private IEnumerable<MappedFunctionBlockSearchResult> SearchMappedFunctionBlocks(Guid gdApplication, 
            ILMPreCompileSet lmPrecompileSet, IOpcUaInformationModelIdentification modelId, string stOptNodeId)
        {
            var result = new List<MappedFunctionBlockSearchResult>();

            // Runs before every set is scanned, including once per set in the combined search.
            ForceCompletionOfPrecompileInformation();
            var allFbSignatures = lmPrecompileSet.SignatureSet.Where(sign => (int) sign.POUType == (int) Operator.eFB);
            foreach (var typeSign in allFbSignatures)
            {
                if (TypeIsMappedToInformationModel(typeSign, modelId, stOptNodeId))
                {
                    AddSignatureToResult(gdApplication, typeSign, lmPrecompileSet, result);
                }
            }

            return result;
        }

        private static void AddSignatureToResult(Guid gdApplication, ISignature signType, ILMPreCompileSet lmPrecompileSet,
            ICollection<MappedFunctionBlockSearchResult> result)
        {
            var iecPrecompileSignatureId = new IecPrecompileSignatureId(signType.OrgName,
                lmPrecompileSet.ApplicationGuid, lmPrecompileSet.LibraryPath);
            // The signature id keeps the set's library path, and the namespace is resolved for
            // that path relative to the searched application.
            var stNamespace = IecLanguageModelService.Instance.NamespaceFor(lmPrecompileSet.LibraryPath, gdApplication);
            result.Add(new MappedFunctionBlockSearchResult(iecPrecompileSignatureId, stNamespace, 
                signType.GetAttributeValue("opcua.mapping.nodeid")));
        }

        private bool TypeIsMappedToInformationModel(ISignature typeSign, IOpcUaInformationModelIdentification modelId, string stOptNodeId)
        {
            // Without opcua.mapping.type, a signature never counts as mapped, whatever its other
            // attributes.
            if (typeSign.HasAttribute("opcua.mapping.type"))
            {
                var modeluri = typeSign.GetAttributeValue("opcua.mapping.modeluri");
                if (modeluri != modelId.ModelUri) return false;
                // DateTime.Parse throws if the attribute is missing or not a parsable date.
                var publicationDate = DateTime.Parse(typeSign.GetAttributeValue("opcua.mapping.publicationdate"), CultureInfo.InvariantCulture);
                // A type mapped against a later publication than the requested model is rejected;
                // equal or earlier dates pass.
                if (modelId.PublicationDate < publicationDate) return false;
                
                // A null or empty filter lets any node id match; otherwise the comparison is
                // ordinal and case-sensitive.
                if (string.IsNullOrEmpty(stOptNodeId)) return true;
                var stNodeId = typeSign.GetAttributeValue("opcua.mapping.nodeid");
                return stOptNodeId.Equals(stNodeId);

            }
            return false;
        }
        
        private bool ExistsBaseTypeOfType(IEnumerable<IAddressSpaceNode> baseTypes, NodeId ofType)
            => baseTypes.Select(x => new NodeId(x.NodeIdFormatted)).Any(n => ofType == n);

        /// <summary>
        /// Lazily yields only results whose type's base types include BaseEventType but not
        /// ConditionType; results whose node id is not found in the model are dropped.
        /// </summary>
        internal IEnumerable<MappedFunctionBlockSearchResult> FilterEvents(IEnumerable<MappedFunctionBlockSearchResult> mappedInstances, IInformationModel model)
        {
            foreach (var symbol in mappedInstances)
            {
                var uaMappingNodeId = model.ToNodeId(symbol.OpcUaNodeId);
                var addressSpaceNode = model.NodeForId(uaMappingNodeId);
                if (null != addressSpaceNode)
                {
                    var baseTypes = APEnvironment.NodeTypeService.BaseTypesOfNode(model, addressSpaceNode);
                    if (ExistsBaseTypeOfType(baseTypes, ObjectTypeIds.BaseEventType)
                        && ! ExistsBaseTypeOfType(baseTypes, ObjectTypeIds.ConditionType))
                    {
                        yield return symbol;
                    }
                }
            }
        }

        /// <summary>
        /// Finishes loading the primary project; both searches call this before reading precompile
        /// sets.
        /// </summary>
        internal void ForceCompletionOfPrecompileInformation() =>
            APEnvironment.ObjectMgr.FinishLoadProject(APEnvironment.Engine.Projects.PrimaryProject.Handle);

        private static void SaveAllEditors()
        {
            var objEditors = APEnvironment.Engine.EditorManager.GetEditors();
            foreach (var objEditor in objEditors)
                objEditor.Save(true);
        }
    }
}
