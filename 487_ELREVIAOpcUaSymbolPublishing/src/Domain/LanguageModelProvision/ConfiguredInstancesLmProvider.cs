/*
 * Adds each published symbol that has an IEC variable to a branch tree as a variable node, typed
 * and decorated from the OPC UA information model. The constructor resolves a global scope for the
 * application once. For each qualifying symbol, AddInstancesToRoot then builds node metadata and
 * creates a type description from the variable's compiled type through a member provider. It
 * decorates that description with information-model metadata and finally attaches the node to the
 * given root.
 */
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccessInformationModelDecorator;
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using ELREVIA.OpcUaSymbolPublishing.Domain.IecLanguageModel;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccessInformationModelDecorator.TypeMemberProvider;
using Opc.Ua;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision
{
    /// <summary>
    /// Handling dynamic provided lm symbol configuration in logic LibraryNamespace
    /// </summary>
    class ConfiguredInstancesLmProvider
    {
        #region fields
        readonly PublishedSymbolIterator _symbolRepo;
        readonly IInformationModel _infoModel;
        readonly ITypeDescFactory _typeDescFactory;
        readonly TypeDescInformationModelMetadataDecorator _typeDescDecorator;
        readonly IScope5 _scope;
        readonly ushort _appNamespaceIdx;
        #endregion

        #region constructors
        internal ConfiguredInstancesLmProvider(PublishedSymbolIterator symbolIter, IInformationModel infoModel, 
            ITypeDescFactory typeDescFactory, Guid appGuid, ushort appNamespaceIdx)
        {
            _symbolRepo = symbolIter;
            _infoModel = infoModel;
            _typeDescFactory = typeDescFactory;
            _appNamespaceIdx = appNamespaceIdx;
            _typeDescDecorator = new TypeDescInformationModelMetadataDecorator(infoModel, appGuid, appNamespaceIdx);

            ILMCompiledApplicationTypification typificator = APEnvironment.LMServiceProvider.CompileService.GetTypificator(appGuid);
            // The typificator's global scope is cast through object to IScope5. If the returned
            // scope does not implement IScope5, the constructor throws InvalidCastException.
            _scope = (IScope5)(object)typificator.CreateGlobalScope();
        }

        #endregion

        internal void AddInstancesToRoot(BranchTreeNode rootNode)
        {
            foreach (var item in _symbolRepo.All())
            {
                // Symbols without an IEC variable get no node, because the remaining steps need
                // the variable's compiled type.
                if (item.IecVariable == null) continue;
                AddInstanceToRoot(rootNode, item);
            }
        }

        private void AddInstanceToRoot(BranchTreeNode rootNode, PublishedSymbolInfo symbolInfo)
        {
            var displayName = symbolInfo.Symbol.Name;
            var instancePath = symbolInfo.InstancePath;
            var typeId = symbolInfo.Symbol.OpcUaTypeId(_infoModel);
            var variable = symbolInfo.IecVariable;
            // The node is published as an OPC UA Object organized under its parent. Its display
            // name has an empty locale, and its browse name sits in the application namespace
            // index passed to the constructor.
            var metadata = new NodeMetadata
            {
                NodeClass = NodeClass.Object,
                DisplayNameFormatted = new LocalizedText(string.Empty, displayName).ToString(),
                BrowseNameFormatted = new QualifiedName(displayName, _appNamespaceIdx).ToString(),
                TypeDefinitionId = typeId,
                ReferenceIdToParent = ReferenceTypeIds.Organizes.Format()
            };

            var node = new VariableNode(rootNode, displayName, instancePath, SymbolAccess.ReadWrite) { Metadata = metadata };
            ISignature signature;
            // Called for its out signature, which is passed to the member provider factory
            // together with the OPC UA type node looked up from the same type id.
            IecLanguageModelService.Instance.IsUserDefType(variable, _scope, out signature);

            var opcuaNode = _infoModel.NodeForId(typeId);
            var provider = ExportedUaTypeMemberProviderFactory.Create(_infoModel, opcuaNode, signature);
            // TypeDesc must be assigned before the decorator runs, because the decorator receives
            // node.TypeDesc. The node is added to the root only after both steps.
            node.TypeDesc = _typeDescFactory.CreateTypeDescriptionsFromRoot(variable.CompiledType, provider);
            _typeDescDecorator.DecorateWithInformationModelMetadata(node.TypeDesc, opcuaNode);
            rootNode.AddVariableNode(node);
        }
    }
}
