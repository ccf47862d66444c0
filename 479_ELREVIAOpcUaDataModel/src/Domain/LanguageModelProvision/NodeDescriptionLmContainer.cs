/*
 * Builds a generated program unit that holds variable declarations for one OPC UA information
 * model. CreatePrgAsContainer must run first. It sets Name and creates the POU, whose interface
 * holds a link-always attribute, the program declaration and a VAR list, plus an empty body. It
 * keeps that VAR list and body so the Add methods can append declarations, warnings and errors to
 * them. Anonymous variable names come from one shared counter, and AdrOfVar builds addresses
 * qualified by the program name.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.OpcUaInformationModelRepository;

namespace ELREVIA.OpcUaDataModel.Domain.LanguageModelProvision
{
    public class NodeDescriptionLmContainer : IVariableDeclarationLm
    {
        public string Name { get; private set; }

        private readonly bool _supportOnlineChange;
        private readonly ILanguageModelBuilder3 _lmb;
        private readonly ILanguageModel _lm;

        /// <summary>
        /// Matches any single character other than an ASCII letter, digit or underscore, so a model
        /// URI can be turned into an identifier.
        /// </summary>
        private static readonly Regex _invalidCharPattern = new Regex("[^a-zA-Z0-9_]");

        private ISequenceStatement2 _varDeclList;
        private ISequenceStatement2 _body;
        private IVariableExpression _gvlName;
        private readonly IStatement _blobInitAttribute;
        /// <summary>
        /// Shared by both anonymous kinds, so the numbers never repeat across them: an anonymous
        /// array then a scalar give _anonArrayVar_0 and _anonVar_1.
        /// </summary>
        private uint _anonVarIndex = 0;

        internal NodeDescriptionLmContainer(bool bSupportOnlineChange, ILanguageModelBuilder3 lmb, ILanguageModel lm)
        {
            _supportOnlineChange = bSupportOnlineChange;
            _lmb = lmb;
            _lm = lm;

            // Created once and reused in front of every array declaration, so each array gets the
            // blob-init attribute.
            _blobInitAttribute = lmb.CreatePragmaAttributeStatement(null, CompileAttributes.ATTRIBUTE_BLOBINIT, string.Empty);
        }

        internal void CreatePrgAsContainer(IOpcUaInformationModelIdentification modelId, Guid messageGuid)
        {
            this.Name = CreateSignatureName(modelId);

            _gvlName = _lmb.CreateVariableExpression(null, this.Name);

            // The GUID is derived from the namespace base, the language model object and the name,
            // so the same model URI yields the same POU GUID each time.
            var pou = _lmb.CreatePou(Name, GuidHelper.CreateNameBasedGuid(
                NodeSetLanguageModelCreationService.LanguageModelNamespaceBaseGuid, _lm.LanguageModelObject, this.Name));
            // Online change is blocked when the container was built without online-change support.
            pou.InhibitOnlineChange = !_supportOnlineChange;

            this._lm.AddPou(pou);

            var composite = _lmb.CreateSequenceStatement(null);
            composite.AddStatement(_lmb.CreatePragmaAttributeStatement(null, CompileAttributes.ATTRIBUTE_LINK_ALWAYS, string.Empty));
            composite.AddStatement(_lmb.CreatePOUDeclarationStatement(null, ElreviaOperator.OperatorConstants.CML_OP_PROGRAM, Name));
            _varDeclList = _lmb.CreateSequenceStatement(null);
            var varlist = _lmb.CreateVariableDeclarationListStatement(null, VarFlag.VAR, _varDeclList);
            composite.AddStatement(varlist);

            pou.Interface = composite;
            pou.Body = _body = _lmb.CreateSequenceStatement(null);

            _body.AddStatement(_lmb.CreateMessageGuidPragmaStatement(messageGuid));
        }

        /// <summary>
        /// Requires CreatePrgAsContainer to have run, since it appends to the VAR list that method
        /// creates.
        /// </summary>
        public void AddArrayTypeVariableWithInitialValues(string varName, string baseTypeName, List<IExpression> initialValues)
        {
            var ia = _lmb.CreateArrayInitialisation(null, initialValues);
            // The upper bound is count minus one, so three values give ARRAY[0..2] OF the base
            // type.
            var type = _lmb.ParseType($"ARRAY[0..{initialValues.Count - 1}] OF {baseTypeName}");

            var varDecl = _lmb.CreateVariableDeclarationStatement(null, varName, type, ia);

            // The attribute is added just before the declaration so it applies to that array.
            _varDeclList.AddStatement(_blobInitAttribute);
            _varDeclList.AddStatement(varDecl);
        }

        public string AddAnonArrayTypeVariableWithInitialValues(string baseTypeName, List<IExpression> initialValues)
        {
            string varName = $"_anonArrayVar_{_anonVarIndex++}";
            AddArrayTypeVariableWithInitialValues(varName, baseTypeName, initialValues);
            return varName;
        }

        internal void AddVariableWithInitialValue(string varName, string typeName, IExpression initialValue)
        {
            var type = _lmb.ParseType(typeName);
            var varDecl = _lmb.CreateVariableDeclarationStatement(null, varName, type, initialValue);

            _varDeclList.AddStatement(varDecl);
        }

        internal string AddAnonVariableWithInitialValue(string typeName, IExpression initialValue)
        {
            string varName = $"_anonVar_{_anonVarIndex++}";
            AddVariableWithInitialValue(varName, typeName, initialValue);
            return varName;
        }

        /// <summary>
        /// Returns ADR(Name.varName), which reaches the variable through the program name, not
        /// directly.
        /// </summary>
        internal IExpression AdrOfVar(string varName)
        {
            // we cannot have a direct ADR operator argument because this is currently not supported as an lvalue
            // the inability to express this makes the handling of AddressSpaceLinks much more cumbersome than it should be
            return _lmb.CreateOperatorExpression(null, ElreviaOperator.OperatorConstants.CML_OP_ADDR,
                _lmb.CreateCompoAccessExpression(null, _gvlName, _lmb.CreateVariableExpression(null, varName)));
        }

        internal void AddWarning(string msg)
        {
            _body.AddStatement(_lmb.ParseSTSnippet("{warning '" + msg + "'}"));
        }

        internal void AddError(string msg)
        {
            _body.AddStatement(_lmb.ParseSTSnippet("{error '" + msg + "'}"));
        }

        internal static string CreateSignatureName(IOpcUaInformationModelIdentification modelId)
        {
            // For a ModelUri of urn:x:y, each ':' becomes '_', which gives urn_x_y__NodeSet.
            return _invalidCharPattern.Replace(modelId.ModelUri, "_") + "__NodeSet";
        }
    }
}
