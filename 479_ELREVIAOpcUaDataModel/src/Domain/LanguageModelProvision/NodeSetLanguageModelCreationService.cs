using PELTELOR.ElreVia.Core.Components;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaDataModel.Infrastructure;
using ELREVIA.OpcUaInformationModelRepository;
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
namespace ELREVIA.OpcUaDataModel.Domain.LanguageModelProvision
{
    /// <summary>
    /// Provider of global constant declarations that fully describe the contents of
    /// a .NET UA statically in a LanguageModel in the device application.
    /// This class can create the LanguageModel elements for the static UA information model, based on a precompiled generator (*.NodeSet is itnerpreted using the compiled generator in the UA.net stack assemblies).
    /// </summary>
    [TypeGuid("{49CDA3FC-981A-49A3-9429-164B75DC3570}")]
    public class NodeSetLanguageModelCreationService : INodeSetLanguageModelCreationService2, INodeSetLanguageModelCreationService
    {
        /// <summary>
        /// Path to a static LanguageModel definitions of wellknown UA namespaces that will not get generated as local 
        /// UA namespaces, but will be resolveable through predefined namespaces (defined in the separate LanguageModel definitions)
        /// </summary>
        internal static readonly Guid LanguageModelNamespaceBaseGuid = new Guid("{18702B99-7A2A-4135-ACFF-D26AEA574061}");

        /// <summary>
        /// Single shared instance used by callers inside this assembly.
        /// </summary>
        internal static NodeSetLanguageModelCreationService Instance { get; } = new NodeSetLanguageModelCreationService();

        internal bool ProvideLmForAllReferencedNodeSets(IEnumerable<IOpcUaInformationModelIdentification> rootModelIds, IEnumerable<WellKnownModelId> wellKnownModels, Guid messageGuid, ILanguageModel lm)
        {
            // Models are matched to well-known ones by URI only, so any version of a well-known
            // model is skipped.
            var wellKnownModelUris = wellKnownModels.Select(m => m.ModelUri);
            var result = true;
            // Only the newest referenced version of each model is converted.
            foreach (var opcUaModelId in InformationModelService.Instance.NewestReferencedVersions(rootModelIds)
                .Where(id => !wellKnownModelUris.Contains(id.ModelUri))) // no need to store well-known namespaces => could cause difficult to track problems that such a namespace is not resolved (from a predefined library due to a wrong version(-range))
            { 
                var succeeded = ConvertNodeSetToIecLm(opcUaModelId, wellKnownModels, messageGuid, lm);
                // Conversion continues after a failure so every model gets its messages; the
                // result is false if any single model failed.
                result &= succeeded;
            }
            return result;
        }

        private bool ConvertNodeSetToIecLm(IOpcUaInformationModelIdentification opcUaModelId, IEnumerable<WellKnownModelId> wellKnownModels, Guid messageGuid, ILanguageModel lm) 
        {
            // The cast assumes the builder created by the environment implements
            // ILanguageModelBuilder3 and throws otherwise.
            var lmb = (ILanguageModelBuilder3) APEnvironment.LMServiceProvider.CreatorService.CreateLanguageModelBuilder();
            // Repository models are always generated without online change support.
            var generator = new NodeSetToLmConverter(wellKnownModels, false, messageGuid, lmb, lm);

            generator.UseInformationModelFromRepository(opcUaModelId);
            return generator.CreateLanguageModel();
        }

        /// <summary>
        /// These variable names are fixed; the generated container must declare variables with
        /// exactly these names for callers to find them.
        /// </summary>
        public INodeSetLanguageModelInformation GetLanguageModelInformation(IOpcUaInformationModelIdentification modelId) =>
            new NodetSetLanguageModelInformation() 
            { 
                GvlName = NodeDescriptionLmContainer.CreateSignatureName(modelId),
                FragmentDescriptionVarName = "uaNamespaceFragmentDescr",
                ServerNodeDescriptionVarName = "aryServerNodes",
                ServerReferenceDescriptionVarName = "aryServerReferences",
            };

        public IOpcUaTypeToIecLmConverter CreateOpcUaTypeToIecLmConverter(ILanguageModelBuilder lmb, IExpandedNodeIdConverter nodeIdConverter, IStringTable stringTable) 
            => new OpcUaBaseTypeGenerator(lmb, nodeIdConverter, stringTable);

        /// <summary>
        /// Only information models that also convert expanded node ids are accepted, because the
        /// base type generator needs that conversion.
        /// </summary>
        public IOpcUaTypeToIecLmConverter CreateOpcUaTypeToIecLmConverter(ILanguageModelBuilder lmb, IInformationModel informationModel, IStringTable stringTable) 
            => informationModel switch
            {
                IExpandedNodeIdConverter nodeIdConv => new OpcUaBaseTypeGenerator(lmb, nodeIdConv, stringTable),
                _ => throw new ArgumentException("The instance passed in 'informationModel' must implement " + nameof(IExpandedNodeIdConverter))
            };

        public INodeSetLanguageModelInformation CreateLanguageModelForLocalNodeSet(ILanguageModel lm, bool bSupportOnlineChange, Guid messageGuid, IOpcUaInformationModelIdentification modelId, IEnumerable<string> namespaceUris, object nodeStates)
        {

            var lmb = (ILanguageModelBuilder3)APEnvironment.LMServiceProvider.CreatorService.CreateLanguageModelBuilder();
            InformationModel localModel = new InformationModel(modelId, namespaceUris, nodeStates);

            // No well-known models are passed, so a local model has nothing excluded from
            // generation.
            var generator = new NodeSetToLmConverter(Array.Empty<WellKnownModelId>(), bSupportOnlineChange, messageGuid, lmb, lm);

            generator.UseLocalInformationModel(localModel);
            // The success result is ignored here; the naming information is returned even when
            // generation reported errors.
            generator.CreateLanguageModel();

            return this.GetLanguageModelInformation(modelId);
        }

    }
}
