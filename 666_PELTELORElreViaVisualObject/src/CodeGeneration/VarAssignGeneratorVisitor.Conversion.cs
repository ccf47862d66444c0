/*
 * Generates language-model statements that wire variables into visualization element instances:
 * addresses, unit conversion extensions, property-aware indirections, and derived type and size
 * values. The address generators append statements to a caller-supplied sequence. They then call
 * the type-assignment handlers, which find a destination node carrying a matching attribute and
 * overwrite that node's Value. Destination lookup searches the source node's later siblings, then
 * the later siblings of each ancestor in turn. Configuration problems become warning message
 * statements rather than exceptions. `_dictPropertyAssignedNodes2infovar` records the `__LAZY`
 * variable created for each property-aware node.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    partial class VarAssignGeneratorVisitor :
        ITypeNodeVisitor, IComplexInputsProvider
    {
        private void GenerateAssignAdressForVariableWithConversion(IBasicTypeNode node,
            ref ISequenceStatement result, IExprementPosition position, LazyDuplicateExpression curAccess,
            IVariableWithConversion nodeConvValue, IExpression value, bool bNeedLazyVar)
        {
            // With `UnitConversionReadOnly` the element receives only the address of a computed
            // copy, so writes through the element cannot reach the source variable; no extension
            // variables are created on this path.
            if (node.Attributes.HasAttribute("UnitConversionReadOnly"))   // Unit/UnitConversion roDontChangeVarInVisuElem
            {
                var assignmentSequence =
                    LMHelp.CreateSequenceStatement();

                // A separate REAL instance variable holds the converted result, because the
                // conversion expression itself has no address to hand over.
                IExpression infovar = AddInstanceVariable("REAL", node);

                var conversion = CreateUnitConversionUsingExpression(nodeConvValue, node);
                assignmentSequence.AddStatement(
                    LMBuilder.CreateAssignmentStatement(null, DUP(infovar), conversion));

                // The address of the REAL copy, not of the original variable, goes into
                // `curAccess`.
                assignmentSequence.AddStatement(
                    LMHelp.CreateAddressAssignStatment(curAccess.DuplicatedExpression, infovar, false)
                    );
                result.AddStatement(assignmentSequence);
                // The plain handler is used here, so the type destination gets no conversion flag
                // on this path, unlike the extension path below.
                HandleTypeAssignment(node, infovar);
                return;
            }

            // The pointer extension is later filled with `pVar`, `typeExtension` and `data`; the
            // extension data gets `ConversionData`, and `data` is then set to the extension data
            // variable.
            IExpression pVisuExtVar = AddInstanceVariable("VisuElems.PointerVarExtension", node);
            IExpression infovarExt = AddInstanceVariable("VisuElems.ExtensionData", node);
            var sequence2 = LMHelp.CreateSequenceStatement();

// #1 : IF VisuElems.<version test> THEN
            IExpression condition =
                LMBuilder.CreateDefinedExpression(null,
                    LMBuilder.CreateVariableReference(null,
                        LMBuilder.ParseExpression("VisuElems._VISUELEMBASE_VERSION_LARGEROREQUAL_3_5_4_0_")));
            condition = LMBuilder.CreatePragmaOperatorExpression(null, Operator.Not, condition, null);

            var elseClause =
                LMHelp.CreateMessageStatement(Strings.VisuProfileTooOldForConversion,
                    Severity.Error, true);

            var pragmaIf = LMBuilder.CreatePragmaIfStatement(null,
                LMHelp.Duplicate(condition),
                LMHelp.CreateSequenceStatement(elseClause), null);

            sequence2.AddStatement(pragmaIf);

// #2 : VisuElem.ExtensionData.ConversionData := VisuElems.ConversionData;
            var dataConvDataVar =
                LMHelp.CreateVarExpr("ConversionData");
            // Builds the component access `<extension data>.ConversionData`, which is assigned the
            // variable named by `nodeConvValue.Conversion`.
            var dataConvData = LMHelp.Builder.CreateCompoAccessExpression(position,
                infovarExt, dataConvDataVar);

            sequence2.AddStatement(
                LMHelp.Builder.CreateAssignmentStatement(position,
                    dataConvData,
                    LMHelp.CreateVarExpr(nodeConvValue.Conversion))
                );

            IExpression instanceVar = null;

            // When a lazy variable is needed, the value is first copied into a `__LAZY` instance
            // variable and the pointer targets that variable; otherwise the pointer targets the
            // value expression directly.
            if (bNeedLazyVar)
            {
                // Add the variable __LAZY for the node
                instanceVar = AddInstanceVariable("__LAZY", node);
                // The copy into `__LAZY` precedes the address assignment so the pointer refers to
                // a variable that already holds the value.
                sequence2.AddStatement(LMBuilder.CreateAssignmentStatement(position, DUP(instanceVar), DUP(value)));

                // #3 : {pragma off lazy_type}VisuElem.<var>: POINTER TO <type> := ADR(<value>);
                sequence2.AddStatement(
                    LMBuilder.CreatePragmaStatement2(null, "lazytypeinference off"));

                // Connect the local pointer with the visu extension
                var localPointerVar2 = LMHelp.CreateVarExpr("pVar");
                var visuExtLocalPointer =
                    LMHelp.Builder.CreateCompoAccessExpression(position,
                        pVisuExtVar, localPointerVar2);
                sequence2.AddStatement(LMHelp.CreateAddressAssignStatment(
                    visuExtLocalPointer, instanceVar, false));

                sequence2.AddStatement(
                    LMBuilder.CreatePragmaStatement2(null, "lazytypeinference on"));
            }
            else
            {
                var localPointerVar = LMHelp.CreateVarExpr("pVar");
                // Same `pVar` component as in the lazy branch, but the address assignment is
                // passed `true` as its last argument instead of `false`.
                var visuExtLocalPointer =
                    LMHelp.Builder.CreateCompoAccessExpression(position,
                        pVisuExtVar, localPointerVar);
                sequence2.AddStatement(LMHelp.CreateAddressAssignStatment(
                    visuExtLocalPointer, value, true));
            }

// #4 : VisuElem.PointerVarExtension.typeExtension := VisuElems.VisuEnumVarExtensionType.Conversion;
            var typeExtensionVar =
                LMHelp.CreateVarExpr("typeExtension");
            var infovarExtTypeExtension =
                LMHelp.Builder.CreateCompoAccessExpression(position,
                    pVisuExtVar, typeExtensionVar);

            // Builds the qualified enumeration access
            // `VisuElems.VisuEnumVarExtensionType.Conversion` in two component-access steps.
            var compoVisuElems =
                LMBuilder.CreateCompoAccessExpression(position,
                    LMHelp.CreateVarExpr("VisuElems"), LMHelp.CreateVarExpr("VisuEnumVarExtensionType"));
            var visuExtVarTypeExtension =
                LMHelp.CreateVarExpr("Conversion");
            var visuElemsVarTypeExtension =
                LMHelp.Builder.CreateCompoAccessExpression(position,
                    compoVisuElems, visuExtVarTypeExtension);

            // Tags the pointer extension's `typeExtension` with the `Conversion` enumerator.
            sequence2.AddStatement(
                LMHelp.Builder.CreateAssignmentStatement(position,
                    infovarExtTypeExtension,
                    visuElemsVarTypeExtension)
                );

            // #5 : VisuElem.PointerVarExtension.data := VisuElem.ExtensionData
            var vedVar =
                LMHelp.CreateVarExpr("data");
            var infovarExtVisuExtension =
                LMHelp.Builder.CreateCompoAccessExpression(position,
                    pVisuExtVar, vedVar);
            // Links the extension data variable into the pointer extension's `data` component.
            sequence2.AddStatement(
                LMHelp.Builder.CreateAssignmentStatement(position,
                    infovarExtVisuExtension, infovarExt));

// #6 x.__ext := ADR(VisuElem.PointerVarExtension)
            sequence2.AddStatement(
                LMHelp.CreateAddressAssignStatment(curAccess.DuplicatedExpression, pVisuExtVar, false)
                );

            // `curAccess` receives the extension's address only after every component assignment,
            // so its statement is last in the sequence.
            result.AddStatement(sequence2);

            // The type destination is derived from the same expression that `pVar` points to:
            // either the `__LAZY` variable or the original value.
            if (bNeedLazyVar)
            {
                HandleTypeAssignmentForVariableWithConversion(node, instanceVar);
            }
            else
            {
                HandleTypeAssignmentForVariableWithConversion(node, value);
            }
        }

        /// <summary>
        /// Variant of `HandleTypeAssignment` for converted variables. It has the same early exits
        /// and warnings. The destination value always becomes `GetVisuType(REF value)` cast from
        /// ANY to ENUM and OR-ed with `VisuElems.Visu_Constants.VAR_EXTENSION_CONVERSION`, with no
        /// compiler-version branch; `TypeAssignUseSystemTypeClass` overrides this with the bare REF
        /// expression.
        /// </summary>
        private void HandleTypeAssignmentForVariableWithConversion(IBasicTypeNode node, IExpression value)
        {
            // A null value leaves the destination untouched and reports nothing.
            if (value == null)
            {
                return;
            }

            if (!Utilities.NodeHasOldAttribute(node, CommonAttributes.TypeAssignSource,
                "TypeAssignSource"))
            {
                return; // attribute not present
            }

            var attributeValue = node.Attributes.GetAttributeValue("TypeAssignSource");
            // An attribute present but empty is reported as a warning and nothing is assigned.
            if (attributeValue.Length == 0)
            {   // error message: attribute without value
                AddCompilerMessage("TypeAssignmentAttributeNoValue_Warning", false, node, node.Name);
                return;
            }

            // Looks for a later sibling, or a basic node inside a later sibling's subtree, whose
            // `TypeAssignDest` equals this node's `TypeAssignSource`. Ancestors' later siblings
            // are tried next.
            var match = FindBasicTypeNodeByAssignDest(node,
                attributeValue, // AssignDest to look for
                "TypeAssignDest"); // use this AssignDest
            if (match == null)
            {
                AddCompilerMessage("TypeAssignmentDestinationNotFound_Warning", false, node, attributeValue, node.Name);
                return;
            }
            // The REF expression is positioned at the destination node, so diagnostics on it point
            // there.
            var valueOperator = LMBuilder.CreateOperatorExpression(NodePosition(match), Operator.Ref, DUP(value));

            // ST-extension: use system type class directly instead of calling GetVisuType() function
            if (match.Attributes.HasAttribute("TypeAssignUseSystemTypeClass"))
            {
                match.Value = valueOperator;
                return;
            }

            var visuType = LMBuilder.CreateConversionExpression(null,
                TypeClass.Any, TypeClass.Enum,
                LMHelp.CreateFunctionCallExpression(
                    _context.Identifiers.Visu_FctGetVisuType,  // Visu function to retrieve visu type
                    valueOperator)); // convert to ADR(value)

            // mark the type as converted: <visu type> OR VisuElems.Visu_Constants.VAR_EXTENSION_CONVERSION
            var visuConstants = LMBuilder.CreateCompoAccessExpression(null,
                LMHelp.CreateVarExpr("VisuElems"), LMHelp.CreateVarExpr("Visu_Constants"));
            var conversionFlagVar = LMHelp.CreateVarExpr("VAR_EXTENSION_CONVERSION");
            var conversionFlag = LMHelp.Builder.CreateCompoAccessExpression(null,
                visuConstants, conversionFlagVar);
            // Overwrites any earlier Value of the destination; the last handler to run for a
            // destination decides its value.
            match.Value = LMHelp.Builder.CreateOperatorExpression(null,
                Operator.Or, visuType, conversionFlag);
        }

        /// <summary>
        /// Emits an Indirection expression statement combining the value with a new `__LAZY`
        /// instance variable. It records node to variable in `_dictPropertyAssignedNodes2infovar`,
        /// then assigns the variable's address to the destination. Null arguments are only caught
        /// by the debug asserts.
        /// </summary>
        void GeneratePropertyAwareAssignment(LazyDuplicateExpression assignDestination, IExpression value,
            IBasicTypeNode node, IExprementPosition position, ISequenceStatement result)
        {
            Debug.Assert(assignDestination != null, "assignDestination != null");
            Debug.Assert(value != null, "value != null");
            Debug.Assert(node != null, "node != null");
            Debug.Assert(position != null, "position != null");
            Debug.Assert(result != null, "result != null");

            var infovar = AddInstanceVariable("__LAZY", node);
            // `value` is the first operand and `infovar` the second; the statement is emitted
            // alone, without an assignment.
            var refexpr = LMBuilder.CreateOperatorExpression(position, Operator.Indirection,
                DUP(value), infovar);
            var stmt = LMBuilder.CreateExpressionStatement(refexpr);
            result.AddStatement(stmt);

            // remember assigned node to retrieve indirection target in second loop round
            _dictPropertyAssignedNodes2infovar[node] = infovar;

            // The destination address assignment comes after the dictionary entry. A second entry
            // for the same node replaces the first.
            result.AddStatement(
                LMHelp.CreateAddressAssignStatment(assignDestination.DuplicatedExpression, infovar, true)
                );
        }

        /// <summary>
        /// Produces statements only when `UnitConversionReadOnly` is set; for any other node
        /// nothing is appended, nothing is recorded and no type handler runs. The conversion result
        /// is stored in a REAL variable first, and the indirection links that REAL variable, not
        /// the raw value, to `__LAZY`.
        /// </summary>
        private void GeneratePropertyAwareAssignmentWithConversion(
            LazyDuplicateExpression assignDestination, IExpression value,
            IBasicTypeNode node, IExprementPosition position, ISequenceStatement result,
            IVariableWithConversion nodeConvValue)
        {
            Debug.Assert(assignDestination != null, "assignDestination != null");
            Debug.Assert(value != null, "value != null");
            Debug.Assert(node != null, "node != null");
            Debug.Assert(position != null, "position != null");
            Debug.Assert(result != null, "result != null");

            if (node.Attributes.HasAttribute("UnitConversionReadOnly"))   // Unit/UnitConversion roDontChangeVarInVisuElem
            {
                var infovar = AddInstanceVariable("__LAZY", node);

                IExpression infovarI = AddInstanceVariable("REAL", node);
                var conversion = CreateUnitConversionUsingExpression(nodeConvValue, node);
                result.AddStatement(
                    LMBuilder.CreateAssignmentStatement(null, DUP(infovarI), conversion));

                // Uses the REAL copy as the first operand where the non-conversion variant uses
                // the value expression.
                var refexpr = LMBuilder.CreateOperatorExpression(position, Operator.Indirection,
                    infovarI, infovar);
                var stmt = LMBuilder.CreateExpressionStatement(refexpr);
                result.AddStatement(stmt);

                // remember assigned node to retrieve indirection target in second method half
                _dictPropertyAssignedNodes2infovar[node] = infovar;

                result.AddStatement(
                    LMHelp.CreateAddressAssignStatment(assignDestination.DuplicatedExpression, infovar, true)
                    );

                // The type destination is computed from the REAL copy.
                HandleTypeAssignment(node, infovarI);
            }
        }

        private IExpression CreateUnitConversionUsingExpression(
            IVariableWithConversion nodeConvValue, IBasicTypeNode node)
        {
            var prefixToVar = string.Empty;
            var prefixToDest = string.Empty;
            var varPosition = NodePositionLazy(node).Position;
            // Position 0 means the node has no source position, so both prefixes stay empty.
            if (varPosition != 0)
            {
                var pragmaPosition = new VisualSourcePosition(varPosition);
                prefixToDest = pragmaPosition.PositionPragma; // pragma for the destination where to write
                pragmaPosition.IsSubValueConversion = true;
                prefixToVar = pragmaPosition.PositionPragma;  // pragma for the variable where we read
            }
            var text = $"{prefixToVar}{nodeConvValue.Conversion}.Convert(ANY_TO_REAL({prefixToDest}{nodeConvValue.Variable}))";
            return LMBuilder.ParseExpression(text);
        }

        /// <summary>
        /// True only if every condition holds: the active profile implements
        /// `IVisualizationProfile3`, its language model version is at least 2.0, general property
        /// support is enabled, and the node has `OptionalPropertyAssign`. A non-matching profile
        /// yields false before any version access.
        /// </summary>
        private static bool PropertySupportActive(ITypeNode node)
        {
            Debug.Assert(node != null, "node != null");

            var profile = APEnvironment.VisualizationProfileMgr.ActiveProfile as IVisualizationProfile3;
            return
                (profile != null) &&
                profile.ProfileInfo2.LanguageModelVersionInfo.GE(2, 0) &&
                VisualOptionsWatcher.Singleton.GeneralPropertySupport &&
                node.Attributes.HasAttribute("OptionalPropertyAssign");
        }

        /// <summary>
        /// Sets the Value of the node named by this node's `TypeAssignSource`. The result is the
        /// bare `REF value` when the destination has `TypeAssignUseSystemTypeClass`. Otherwise it
        /// is a `GetVisuType(REF value)` call, cast from ANY to ENUM when
        /// `CompilerVersions.GE_V35_2` holds and left uncast otherwise.
        /// </summary>
        private void HandleTypeAssignment(IBasicTypeNode node, IExpression value)
        {
            if (value == null)
            {
                return;
            }

            if (!Utilities.NodeHasOldAttribute(node, CommonAttributes.TypeAssignSource,
                    "TypeAssignSource"))
            {
                return; // attribute not present
            }

            string attributeValue = node.Attributes.GetAttributeValue("TypeAssignSource");
            if (attributeValue.Length == 0)
            { // error message: attribute without value
                AddCompilerMessage("TypeAssignmentAttributeNoValue_Warning", false, node, node.Name);
                return;
            }

            var match = FindBasicTypeNodeByAssignDest(node,
                attributeValue,  // AssignDest to look for
                "TypeAssignDest"); // use this AssignDest
            if (match == null)
            {
                AddCompilerMessage("TypeAssignmentDestinationNotFound_Warning", false, node, attributeValue, node.Name);
                return;
            }

            var valueOperator = LMBuilder.CreateOperatorExpression(
                NodePosition(match), Operator.Ref, DUP(value));

            // ST-extension: use system type class directly instead of calling GetVisuType() function

            if (match.Attributes.HasAttribute("TypeAssignUseSystemTypeClass"))
            {
                match.Value = valueOperator;
                return;
            }

            // The compiler-version flag selects between the cast form and the plain function call;
            // both pass the same REF expression.
            if (CompilerVersions.GE_V35_2)
            {
                match.Value = LMBuilder.CreateConversionExpression(null,
                    TypeClass.Any, TypeClass.Enum,
                    LMHelp.CreateFunctionCallExpression(
                        _context.Identifiers.Visu_FctGetVisuType,  // Visu function to retrieve visu type
                        valueOperator)); // convert to ADR(value)
            }
            else
            {
                match.Value = LMHelp.CreateFunctionCallExpression(
                    _context.Identifiers.Visu_FctGetVisuType,  // Visu function to retrieve visu type
                    valueOperator); // call function with ADR(value) as parameter
            }
        }

        /// <summary>
        /// Size counterpart of `HandleTypeAssignment`. It reads `SizeAssignSource`, matches
        /// `SizeAssignDest`, and sets the destination to a SizeOf expression of the value
        /// positioned at the source node. It has the same null, missing and empty-attribute exits
        /// and the same warnings.
        /// </summary>
        private void HandleSizeAssignment(IBasicTypeNode node, IExpression value)
        {
            if (value == null)
            {
                return;
            }

            if (!Utilities.NodeHasOldAttribute(node, CommonAttributes.SizeAssignSource,
                    "SizeAssignSource"))
            {
                return; // attribute not present
            }

            string attributeValue = node.Attributes.GetAttributeValue("SizeAssignSource");
            if (attributeValue.Length == 0)
            { // error message: attribute without value
                AddCompilerMessage("SizeAssignmentAttributeNoValue_Warning", false, node, node.Name);
                return;
            }

            var match = FindBasicTypeNodeByAssignDest(node,
                attributeValue,  // AssignDest to look for
                "SizeAssignDest"); // use this AssignDest
            if (match == null)
            {
                AddCompilerMessage("SizeAssignmentDestinationNotFound_Warning", false, node, attributeValue, node.Name);
                return;
            }

            match.Value = LMHelp.Builder.CreateOperatorExpression(NodePosition(node),
                                                                       Operator.SizeOf, value);
        }

        /// <summary>
        /// Searches only nodes after the source among its parent's children, never earlier
        /// siblings. Basic siblings are tested directly and other siblings are searched
        /// depth-first. If nothing matches, the parent becomes the new source. Example: Root{A{S,
        /// B}, C{D}} from S tests B, then searches C's subtree and finds D if it matches. A null
        /// parent ends the search with null.
        /// </summary>
        private IBasicTypeNode FindBasicTypeNodeByAssignDest(ITypeNode nodeSource, string stTypeAssignDest, string stAttribute)
        {
            // find source
            ITypeNode nodeParent = nodeSource.Parent;
            if (nodeParent == null)
                return null;

            bool bSourceFound = false;

            // The source is found by reference equality; children before it are skipped.
            foreach (ITypeNode node in nodeParent)
            {
                if (!bSourceFound)
                {
                    if (nodeSource == node)
                        bSourceFound = true;
                }
                else
                {
                    var nodeBt = node as IBasicTypeNode;
                    if (nodeBt != null)
                    {
                        if (IsBasicTypeNodeWithAssignDest(nodeBt, stTypeAssignDest, stAttribute))
                        {
                            return nodeBt;
                        }
                    }
                    else // attention! could be communication typ
                    {
                        IBasicTypeNode tnSub = FindBasicTypeNodeByAssignDestInSubtree(node, stTypeAssignDest, stAttribute);
                        if (tnSub != null)
                        {
                            return tnSub;
                        }
                    }
                }
            }
            // not found behind source --> start again at parent
            return FindBasicTypeNodeByAssignDest(nodeParent, stTypeAssignDest, stAttribute);
        }

        /// <summary>
        /// Depth-first preorder search. Each child is tested before its own children, and the first
        /// match wins.
        /// </summary>
        private IBasicTypeNode FindBasicTypeNodeByAssignDestInSubtree(ITypeNode tnSubtree, string stAssignDest, string stAttribute)
        {
            foreach (ITypeNode node in tnSubtree)
            {
                if (IsBasicTypeNodeWithAssignDest(node, stAssignDest, stAttribute))
                {
                    // The cast cannot fail here because the test returns true only for
                    // `IBasicTypeNode` instances.
                    return (IBasicTypeNode)node;
                }
                IBasicTypeNode tnSub = FindBasicTypeNodeByAssignDestInSubtree(node, stAssignDest, stAttribute);
                if (tnSub != null)
                {
                    return tnSub;
                }
            }
            return null;
        }

        /// <summary>
        /// Same sibling-then-ancestor search as the basic-node version, but for structured nodes
        /// matched through `IsStructuredTypeNodeWithAssignDest`.
        /// </summary>
        private IStructuredTypeNode FindStructuredTypeNodeByAssignDest(
            ITypeNode nodeSource, string stTypeAssignDest, string stAttribute)
        {
            // find source
            ITypeNode nodeParent = nodeSource.Parent;
            if (nodeParent == null)
                return null;

            bool bSourceFound = false;

            foreach (ITypeNode node in nodeParent)
            {
                if (!bSourceFound)
                {
                    if (nodeSource == node)
                        bSourceFound = true;
                }
                else
                {
                    var node2 = node as IStructuredTypeNode;
                    if (node2 != null)
                    {
                        if (IsStructuredTypeNodeWithAssignDest(node2, stTypeAssignDest, stAttribute))
                        {
                            return node2;
                        }
                    }
                    else
                    {
                        IStructuredTypeNode tnSub = FindStructuredTypeNodeByAssignDestInSubtree(node, stTypeAssignDest, stAttribute);
                        if (tnSub != null)
                        {
                            return tnSub;
                        }
                    }
                }
            }
            // not found behind source --> start again at parent
            return FindStructuredTypeNodeByAssignDest(nodeParent, stTypeAssignDest, stAttribute);
        }

        private IStructuredTypeNode FindStructuredTypeNodeByAssignDestInSubtree(ITypeNode tnSubtree, string stAssignDest, string stAttribute)
        {
            foreach (ITypeNode node in tnSubtree)
            {
                if (IsStructuredTypeNodeWithAssignDest(node, stAssignDest, stAttribute))
                {
                    return (IStructuredTypeNode)node;
                }
                IStructuredTypeNode tnSub = FindStructuredTypeNodeByAssignDestInSubtree(node, stAssignDest, stAttribute);
                if (tnSub != null)
                {
                    return tnSub;
                }
            }
            return null;
        }

        /// <summary>
        /// Only `AssignConversionDest` can match; any other attribute name returns false. A missing
        /// attribute value compares unequal to any non-null search string, because `string.Compare`
        /// orders null before all strings.
        /// </summary>
        private bool IsStructuredTypeNodeWithAssignDest(ITypeNode tn, string stAssignDest, string stAttribute)
        {
            if (!(tn is IStructuredTypeNode))
                return false;

            if (stAttribute == "AssignConversionDest")
            {   // Unit assign conversion
                return (0 == string.Compare(tn.Attributes.GetAttributeValue("AssignConversionDest"), stAssignDest));
            }

            return false;
        }

        /// <summary>
        /// Supports `TypeAssignDest` and `SizeAssignDest`; any other attribute name yields false.
        /// The presence check runs before the value comparison.
        /// </summary>
        private bool IsBasicTypeNodeWithAssignDest(ITypeNode tn, string stAssignDest, string stAttribute)
        {
            if (!(tn is IBasicTypeNode))
                return false;

            if (stAttribute == "TypeAssignDest")
            {   // ST-extension: TypeAssignDest attribute
                if (!Utilities.NodeHasOldAttribute(tn, CommonAttributes.TypeAssignDest, "TypeAssignDest"))
                    return false;    // type assign dest attribute not present
                // `string.Compare` with no options is culture-sensitive and case-sensitive; 0
                // means equal.
                return (0 == string.Compare(tn.Attributes.GetAttributeValue("TypeAssignDest"), stAssignDest));
            }
            else if (stAttribute == "SizeAssignDest")
            {
                if (!Utilities.NodeHasOldAttribute(tn, CommonAttributes.SizeAssignDest, "SizeAssignDest"))
                    return false;    // size assign dest attribute not present
                return (0 == string.Compare(
                    tn.Attributes.GetAttributeValue("SizeAssignDest"), stAssignDest));
            }
            return false;
        }

        /// <summary>
        /// Turns a resource message into a warning or error statement and adds it at the node via
        /// `AddStatement`, with `showPrecompile` fixed to false.
        /// </summary>
        private void AddCompilerMessage(
            string resource, bool error, ITypeNode node, params object[] data)
        {
            AddStatement(GetCompilerMessagePrecomp(resource, error, false, node, data),
                node);
        }

        private IStatement GetCompilerMessagePrecomp(
            string resource, bool error, bool showPrecompile, ITypeNode node, params object[] data)
        {
            // The template is looked up by resource name. Arguments fill its placeholders in
            // order; for "destination not found" that is the attribute value, then the node name.
            var template = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), resource);
            Debug.Assert(template != null, "template != null");
            var message = string.Format(template, data);
            var pos = NodePosition(node);
            // A missing node position becomes 0.
            var position = pos?.Position ?? 0;
            // The final flag is the inverse of `showPrecompile`.
            return LMHelp.CreateMessageStatement(message,
                error ? Severity.Error : Severity.Warning, position, !showPrecompile);
        }

        /// <summary>
        /// Public name strings for visualization element kinds, declared as static readonly fields,
        /// so other code reads their values at run time.
        /// </summary>
        public static readonly string ElemFrame = "visufbframe";
        public static readonly string ElemSimple = "visufbelemsimple";
        public static readonly string ElemButton = "visufbelembutton";
        public static readonly string ElemImage = "visufbelemimage";
        public static readonly string ElemLine = "visufbelemline";
        public static readonly string ElemPie = "visufbelempie";
        public static readonly string ElemPolygon = "visufbelempolygon";
        public static readonly string ElemGroup = "visufbgroup";
        public static readonly string ElemGroupBox = "visufbgroupbox";
    }
}
