using System;
using ELREVIA.OpcUaSymbolPublishing.Domain.IecLanguageModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using ELREVIA.OpcUaSymbolPublishing.Infrastructure;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.PreCompile
{
    public class CreatedInstancesLmContainer
    {
        readonly ILanguageModelBuilder3 _lmb;
        readonly ILanguageModel _lm;
        readonly OpcUaSymbolPublishingObject _publishingObject;

        /// <summary>
        /// Null until CreateGlobalVarListAsContainer has run.
        /// </summary>
        public string Name { get; private set; }

        internal CreatedInstancesLmContainer(ILanguageModelBuilder3 lmb, ILanguageModel lm, OpcUaSymbolPublishingObject publishingObject)
        {
            _lmb = lmb;
            _lm = lm;
            _publishingObject = publishingObject;
        }

        internal void CreateGlobalVarListAsContainer(string stBaseName, Guid applicationGuid)
        {
            Name = GetGvlName(stBaseName);
            var gvl = _lmb.CreateGlobVarlist(Name, _publishingObject.MetaObject.ObjectGuid);
            _lm.AddGlobalVariableList(gvl);

            var pragmasAndDeclarations = _lmb.CreateSequenceStatement(null);
            // The list carries the qualified-only and link-always attributes plus an
            // opcua_mapped_to_new_gvl attribute, all placed ahead of the declaration block.
            pragmasAndDeclarations.AddStatement(_lmb.CreatePragmaAttributeStatement(null, CompileAttributes.ATTRIBUTE_QUALIFIED_ONLY, string.Empty));
            pragmasAndDeclarations.AddStatement(_lmb.CreatePragmaAttributeStatement(null, CompileAttributes.ATTRIBUTE_LINK_ALWAYS, string.Empty));
            pragmasAndDeclarations.AddStatement(_lmb.CreatePragmaAttributeStatement(null, "opcua_mapped_to_new_gvl", string.Empty));

            var declarations = _lmb.CreateSequenceStatement(null);
            var declaration = _lmb.CreateVariableDeclarationListStatement(null, VarFlag.PERSISTENT, declarations);

            foreach (var symbolDeclaration in _publishingObject.SymbolRepository.AllMappedToNew())
            {
                String typeDeclaration = symbolDeclaration.IecType;
                // Types from a library are qualified with its namespace, so type MyType in
                // namespace Lib becomes Lib.MyType. When there is no namespace, the plain type
                // name is used.
                string libNamespace = IecLanguageModelService.Instance.NamespaceFor(symbolDeclaration.IecTypeId.LibraryId, applicationGuid);
                if (!string.IsNullOrEmpty(libNamespace)) { typeDeclaration = libNamespace + "." + typeDeclaration; }

                var type = _lmb.CreateComplexType(typeDeclaration, out IMessage message);
                // The symbol's Id becomes the expression position of its declaration.
                var exprPosition = _lmb.CreateExprementPosition(symbolDeclaration.Id);
                var variableDeclarationStatement = _lmb.CreateVariableDeclarationStatement(exprPosition, symbolDeclaration.Name, type, null, null);
                declarations.AddStatement(variableDeclarationStatement);
            }
            pragmasAndDeclarations.AddStatement(declaration);
            gvl.Interface = pragmasAndDeclarations;
        }

        internal static string GetGvlName(string stUniqueBaseName)
        {
            // Returns the base name unchanged, so the list is named exactly like the unique base
            // name passed in.
            return stUniqueBaseName;
        }
    }
}
