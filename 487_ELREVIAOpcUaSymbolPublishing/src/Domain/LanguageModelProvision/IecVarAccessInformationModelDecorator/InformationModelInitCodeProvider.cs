/*
 * Generates IEC init code that links generated variables to OPC UA metadata. Each public method
 * builds a structure initialiser through the language model builder and registers it as an
 * anonymous variable in the declarations object _lmGvl, which returns the new name. It then emits
 * an ST statement "target._opcuaMetadata REF= GVL.anon;". Because the statement refers to that
 * name, the variable must be added before the statement is built. Type descriptions produce
 * OpcUaTypeMetaData values, while members, branches and variables produce OpcUaNodeMetaData
 * values.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using ELREVIA.OpcUaDataModel.Domain.LanguageModelProvision;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccessInformationModelDecorator
{
    public class InformationModelInitCodeProvider : IIecVarAccessInitCodeProvider
    {
        /// <summary>
        /// Collaborators: _lmb builds expressions, _lmGvl owns the anonymous variables and supplies
        /// the qualifying name, _initCode collects statements, and _opcUaTypeGen turns node ids,
        /// names and node classes into IEC expressions.
        /// </summary>
        private readonly ILanguageModelBuilder _lmb;
        private readonly ILmIecVarAccessDeclarations _lmGvl;
        private readonly IInitCodeStatementCreator _initCode;
        private readonly IOpcUaTypeToIecLmConverter _opcUaTypeGen;

        public InformationModelInitCodeProvider(ILmIecVarAccessDeclarations lmGvl, ILanguageModelBuilder lmb, IOpcUaTypeToIecLmConverter opcUaTypeGen, IInitCodeStatementCreator initCode)
        {
            _lmb = lmb;
            _lmGvl = lmGvl;
            _initCode = initCode;
            _opcUaTypeGen = opcUaTypeGen;
        }

        /// <summary>
        /// When the metadata is null, nothing is declared or emitted.
        /// </summary>
        public void ForUserDefTypeDescription(ITypeDescUserDef typeDesc)
        {
            // Hard cast: metadata of any other type throws InvalidCastException.
            var md = (TypeDescMetadata) typeDesc.Metadata;
            if (md != null)
            {
                IExpression structureInit = ForWellKnownUserDefTypeUnion( md);

                var oinit = new List<IAssignmentExpression>
                {
                    // .metaType := 0:INFO_KIND_TYPE,
                    Assign("metaType", _lmb.CreateLiteralExpression(null, 0)),
                    // data := (...)
                    Assign("data", structureInit),
                };

                var metaTypeVarName =_lmGvl.AddAnonVariableWithInitialValue("SymbolicVarsBase.OpcUaTypeMetaData",
                    _lmb.CreateStructureInitialisation(null, oinit));

                var valueSpecInfoRef = _lmGvl.Name + "." + metaTypeVarName;

                ST(_lmGvl.Name + "." + typeDesc.ImplicitVariableName + "._opcuaMetadata REF= " + valueSpecInfoRef + ";");
            }
        }

        /// <summary>
        /// nodeId is always set, while encodingId is added only when EncodingId is neither null nor
        /// empty. Both are wrapped in a "wellKnown" member of the data initialiser.
        /// </summary>
        private IExpression ForWellKnownUserDefTypeUnion(TypeDescMetadata typeMetadata)
        {
            var seinit =
                new List<IAssignmentExpression>
                {
                    // .nodeId := yy
                    Assign("nodeId", _opcUaTypeGen.ForNodeId(typeMetadata.TypeId))
                };

            if (!string.IsNullOrEmpty(typeMetadata.EncodingId))
            {
                seinit.Add(Assign("encodingId", _opcUaTypeGen.ForNodeId(typeMetadata.EncodingId)));
            }

            // "data" part of VariableReferenceData
            var structureInit = _lmb.CreateStructureInitialisation(null,
                new List<IAssignmentExpression>
                {
                    Assign("wellKnown",
                        _lmb.CreateStructureInitialisation(null, seinit))
                });

            return structureInit;
        }

        /// <summary>
        /// Mirrors ForUserDefTypeDescription. It differs only in the metaType literal and in a data
        /// part holding "methodData" instead of "wellKnown"; null metadata again emits nothing.
        /// </summary>
        public void ForMethodTypeDescription(ITypeDescUserDef typeDesc)
        {
            // Throws InvalidCastException if the metadata is not TypeDescMethodMetadata.
            var methodMetadata = (TypeDescMethodMetadata) typeDesc.Metadata;
            if (methodMetadata != null)
            {
                IExpression structureInit = ForMethodTypeUnion(methodMetadata);

                var oinit = new List<IAssignmentExpression>
                {
                    // .metaType := 2:INFO_KIND_METHOD,
                    Assign("metaType", _lmb.CreateLiteralExpression(null, 2)),
                    // .data := (...),
                    Assign("data", structureInit),
                };

                var metaTypeVarName = _lmGvl.AddAnonVariableWithInitialValue("SymbolicVarsBase.OpcUaTypeMetaData",
                    _lmb.CreateStructureInitialisation(null, oinit));

                var valueSpecInfoRef = _lmGvl.Name + "." + metaTypeVarName;
                ST(_lmGvl.Name + "." + typeDesc.ImplicitVariableName + "._opcuaMetadata REF= " + valueSpecInfoRef + ";");
            }
        }

        /// <summary>
        /// Both argument node ids are always assigned, even when they are null or empty.
        /// </summary>
        private IExpression ForMethodTypeUnion(TypeDescMethodMetadata methodMetadata)
        {
            var em = new List<IAssignmentExpression>
            {
                // .inputArguments := NodeID,
                Assign("inputArguments", _opcUaTypeGen.ForNodeId(methodMetadata.InputArgumentsId)),
                // .outputArguments := NodeId
                Assign("outputArguments", _opcUaTypeGen.ForNodeId(methodMetadata.OutputArgumentsId))
            };

            //  "data" part of VariableReferenceData
            var structureInit = _lmb.CreateStructureInitialisation(null, 
                    new List<IAssignmentExpression>
                    {
                        // "methodData" part of the MethodInfo union...
                        Assign("methodData", _lmb.CreateStructureInitialisation(null, em))
                    });

            return structureInit;
        }        

        /// <summary>
        /// The statement targets element memberIdx of the companion array named
        /// qualifiedTypeVarName + "_Components". For example, "G.T" with index 3 gives
        /// "G.T_Components[3]._opcuaMetadata REF= G.&lt;anon&gt;;". Null metadata emits nothing.
        /// </summary>
        public void ForStructMemberTypeDescription(ITypeDescMember typeDescMember, string qualifiedTypeVarName, int memberIdx)
        {
            var nodeMetadata = (NodeMetadata) typeDescMember.Metadata;
            if (nodeMetadata != null)
            {
                var nodeMetadataInitializer = InitNodeMetadata(nodeMetadata);

                var anonMdVarName =
                    _lmGvl.AddAnonVariableWithInitialValue("SymbolicVarsBase.OpcUaNodeMetaData",
                        _lmb.CreateStructureInitialisation(null, nodeMetadataInitializer));

                var qualifiedAnonMdVarName = _lmGvl.Name + "." + anonMdVarName;

                // qualifiedTypeVarName is expected to be fully qualified already; only the
                // anonymous name is prefixed with the GVL name.
                ST($"{qualifiedTypeVarName}_Components[{memberIdx}]._opcuaMetadata REF= {qualifiedAnonMdVarName};");
            }
        }

        /// <summary>
        /// Unlike the type and member methods, this does not skip null metadata: ForNode still
        /// declares an anonymous variable with an empty initialiser and the REF= statement is
        /// emitted.
        /// </summary>
        public void ForBranch(IBranchTreeNode branch)
        {
            var qualifiedVarName = _lmGvl.Name + "." + branch.ImplicitLmVariableName;
            // ForNode returns the bare anonymous name, so the GVL prefix is added in the statement
            // below.
            var qualifiedAnonMdVarName = ForNode((NodeMetadata) branch.Metadata);

            ST(qualifiedVarName + "._opcuaMetadata REF= " + _lmGvl.Name + "." + qualifiedAnonMdVarName +
               ";");
        }

        /// <summary>
        /// qualifiedVarName comes from the caller as is. As with ForBranch, null metadata still
        /// produces an empty anonymous variable and a statement.
        /// </summary>
        public void ForVariable(IVariableNode varNode, string qualifiedVarName)
        {
            var qualifiedAnonMdVarName = ForNode((NodeMetadata) varNode.Metadata);

            ST(qualifiedVarName + "._opcuaMetadata REF= " + _lmGvl.Name + "." + qualifiedAnonMdVarName +
               ";");
        }

        /// <summary>
        /// Declares one OpcUaNodeMetaData anonymous variable and returns its unqualified name.
        /// </summary>
        private string ForNode(NodeMetadata nodeMetadata)
        {
            var nodeMetadataInitializer = InitNodeMetadata(nodeMetadata);

            // Only root metadata adds entryPoint; a null value fails this test and gets no
            // entryPoint.
            if(nodeMetadata is RootNodeMetadata rnm)
            {
                // "entrypoint" it is the GVL that will be treated by the runtime to give access to the namespace:
                nodeMetadataInitializer.Add(Assign("entryPoint", _opcUaTypeGen.ForNodeId(rnm.NodeId)));
            }

            var literalExp = _lmb.CreateStructureInitialisation(null, nodeMetadataInitializer);
            
            var anonMdVarName = _lmGvl.AddAnonVariableWithInitialValue("SymbolicVarsBase.OpcUaNodeMetaData",literalExp);

            return anonMdVarName;
        }

        /// <summary>
        /// Returns an empty list for null so that callers can still build an initialiser. Otherwise
        /// it always yields seven assignments, with description fixed to empty text and
        /// eventNotifier fixed to 0.
        /// </summary>
        private List<IAssignmentExpression> InitNodeMetadata(NodeMetadata nodeMetadata)
        {
            if(nodeMetadata == null)
                return new List<IAssignmentExpression>(0);

            return new List<IAssignmentExpression>
            {
                //  .displayName := (locales := [(locale := '', text := 'abc.def')]).
                Assign("displayName", _opcUaTypeGen.ForLocalizedText(nodeMetadata.DisplayNameFormatted.ToString())),
                //  .browseName := (namespaceIndex := 0, name := 'abc.def').
                Assign("browseName", _opcUaTypeGen.ForQualifiedName(nodeMetadata.BrowseNameFormatted.ToString())),
                //  .nodeClass := 1 ---> Instead of (value := OpcUa_NodeClass:OpcUa_NodeClass_Variable)
                Assign("nodeClass", _opcUaTypeGen.ForNodeClass((int) nodeMetadata.NodeClass)),
                //  .referenceParent := (namespaceIndex := 2, identifierType := OpcUa_IdType:OpcUa_IdType_Numeric, numericIdentifier := 394).
                Assign("referenceParent", _opcUaTypeGen.ForNodeId(nodeMetadata.ReferenceIdToParent)),
                //  .typedefinition := (namespaceIndex := 2, identifierType := OpcUa_IdType:OpcUa_IdType_Numeric, numericIdentifier := 394)
                Assign("typedefinition", _opcUaTypeGen.ForNodeId(nodeMetadata.TypeDefinitionId)),
                //  .description := (locales := [(locale := '', text := 'abc.def')]),
                Assign("description", _opcUaTypeGen.ForLocalizedText(string.Empty)),
                //  .eventNotifier := 0
                Assign("eventNotifier", _lmb.CreateLiteralExpression(null, 0))
            };
        }

        /// <summary>
        /// Each call passes one complete statement, including its terminating semicolon, to the
        /// statement creator.
        /// </summary>
        private void ST(string stSnippet)
        {
            _initCode.AddInitCodeStatement(stSnippet);
        }

        /// <summary>
        /// Builds the assignment "structMember := value" used in every initialiser list above.
        /// </summary>
        internal IAssignmentExpression Assign(string structMember, IExpression value)
        {
            // structMember := value

            return  _lmb.CreateAssignmentExpression(null,_lmb.CreateVariableExpression(null, structMember), value);
        }
    }
}
