/*
 * Builds language-model statements that assign configured values to the parameters of an embedded
 * visualization instance and to type nodes of a visual element, as part of generating init and
 * update code. GenerateVisuParameterAssignments walks a visualization node's children and parses
 * each non-empty basic value into an assignment or a compiler-message statement. Parameters
 * carrying a ParameterStringOf attribute go to a separate handler, which copies a sibling
 * parameter's text and may rewrite it through GenerateNestedVisuInterfaceValue. The remaining
 * helpers emit pointer, text, bit-offset and named-object statements through AddStatement, and
 * they choose their output from _assignLocation (init or update) and the CompilerVersions flags.
 * Every source position is built from _optBasePos combined with a node's IdNumber, so the position
 * helpers yield null or empty text when no base position exists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using TextParameterStructure = VisuUtilities.TextParameterStructure;
using FrameInterfaceUtils = VisuUtilities.FrameInterfaceUtils;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// contains the code to loop over the type nodes to create init and update statements
    /// </summary>
    internal partial class VarAssignGeneratorVisitor : ITypeNodeVisitor, IComplexInputsProvider
    {
        /// <summary>
        /// Adds <see cref="ICompilerMessage"/> to the code tree if <paramref name="btn"/> has the <see cref="BasicTypeNodeFlags.Interface"/> flag and no value set
        /// </summary>
        /// <param name="btn"></param>
        /// <param name="seq"></param>
        private void AddMissingVisuParameterAssignmentIfNecessary(IBasicTypeNode btn, ISequenceStatement2 seq)
        {
            // Checked only in debug builds, so callers must pass a real sequence, because
            // seq.AddStatement would throw on null.
            Debug.Assert(seq != null, "seq != null");

            // Only a node that implements IBasicTypeNode2 and carries InterfaceVarInout gets a
            // message; an unassigned plain input parameter produces no statement at all.
            if (btn is IBasicTypeNode2 btn2 && btn2.HasFlag(BasicTypeNodeFlags.InterfaceVarInout))
            {
                // The message is added as a statement into seq, so it is reported when the
                // generated sequence is compiled rather than at this point.
                seq.AddStatement(GetCompilerMessagePrecomp("InterfaceParameterNotAssigned", true, false,
                    btn, btn.Name));
            }
        }

        /// <summary>
        /// Generates all assignments for one visualization object, including nested assignments to properties
        /// </summary>
        /// <param name="node"></param>
        /// <param name="instInfo"></param>
        /// <returns></returns>
        private ISequenceStatement2 GenerateVisuParameterAssignments(IVisualizationNode node, string instInfo)
        {
            // Collects every statement for this one visualization instance; an empty sequence is
            // returned if no child produces output.
            ISequenceStatement2 result = LMBuilder.CreateSequenceStatement(null);
            // Enumerating the visualization node yields its direct child type nodes, one per
            // interface parameter or nested structure.
            foreach (ITypeNode n in node)
            {
                // Category nodes and hierarchical property nodes are skipped entirely; the out
                // name is not used here.
                if (!Common.IsHierarchicalCategoryNode(n as IStructuredTypeNode, _context.LanguageModelVersionCombined) &&
                    !Common.IsHierarchicalPropertyNode(n, _context.LanguageModelVersionCombined, out string name2))
                {
                    if (n is IBasicTypeNode btn)
                    {
                        // A null Value and an empty string are handled differently: null may route
                        // to the ParameterStringOf handler or report a missing assignment, while
                        // empty only reports when GE_V35_4 holds.
                        if (btn.Value != null)
                        {
                            var value = btn.Value.ToString();
                            if (value != string.Empty)
                            {
                                bool bInOut = false;
                                if (btn is IBasicTypeNode2 btn2 && btn2.HasFlag(BasicTypeNodeFlags.InterfaceVarInout))
                                {
                                    bInOut = true;
                                }

                                // Equals is called on the stored object, so this matches only when
                                // Value is the string "0"; a boxed integer 0 or " 0" does not
                                // match. The warning is added, but the assignment below is still
                                // generated.
                                if (bInOut && btn.Value.Equals("0"))
                                {
                                    result.AddStatement(GetCompilerMessagePrecomp("VarInOutInterfaceParameterAssignedWith0",
                                        true, false, btn, btn.Name));
                                }

                                IExpression right = LMBuilder.ParseExpression(NodePositionPragma(btn) + value, true);
                                // Scalar parameters whose value parses to something other than a
                                // literal, such as a variable name, have their raw text recorded
                                // in _assignmentValuesInitialize; a value such as 5 parses to a
                                // literal and is not recorded.
                                if (btn.Type != null && TypeInformationUtil.IsScalarDataType(btn.Type.Name) && !(right is ILiteralExpression))
                                {
                                    _assignmentValuesInitialize.Add(value);
                                }

                                // The assignment statement is only emitted while LT_V35_15 holds;
                                // otherwise this branch contributes only the warning above and the
                                // recorded value.
                                if (CompilerVersions.LT_V35_15)
                                {
                                    // In-out parameters are bound with QueryOut instead of a plain
                                    // Assign.
                                    Operator op = bInOut ? Operator.QueryOut : Operator.Assign;

                                    IExpression left = CreateVisuParameterAssignLValue(instInfo, btn);
                                    IStatement checkedAssignResult = LMBuilder.CreateExpressionStatement((LMBuilder).CreateAssignmentExpression(NodePosition(btn), left, right, op));
                                    result.AddStatement(checkedAssignResult);
                                }
                            }
                            else if (CompilerVersions.GE_V35_4)
                            {
                                // An empty value under older compiler versions produces nothing at
                                // all for this parameter.
                                AddMissingVisuParameterAssignmentIfNecessary(btn, result);
                            }
                        }
                        else if (btn.Attributes.HasAttribute("ParameterStringOf"))
                        {
                            // Reached only when Value is null, so a parameter that has both a
                            // value and ParameterStringOf uses its own value.
                            HandleVisuInterfaceParameterStringOfAssignment(result, instInfo, btn, node);
                        }
                        else
                        {
                            // Neither a value nor a ParameterStringOf attribute: only an in-out
                            // parameter yields a message.
                            AddMissingVisuParameterAssignmentIfNecessary(btn, result);
                        }
                    }
                    else
                    {
                        // For structured children, the generator builds an access path that starts
                        // at instInfo and runs through names up to the visualization type.
                        ITypeNodeExpressionGenerator exprGen = APEnvironment.CreateExpressionGenerator();
                        exprGen.Prefix = instInfo;
                        exprGen.GenerateUpToTypeName = node.Type.Name;

                        foreach (IBasicTypeNode n2 in FindUsedChildBasicTypenodes(n))
                        {
                            // Style properties are not assigned here, so they are left out of the
                            // nested assignments.
                            if (n2 is IBasicTypeNode2 n2_2 && n2_2.HasFlag(BasicTypeNodeFlags.StyleProperty))
                            {
                                continue;
                            }

                            // The generator's Node is set only when GE_V35_8 holds; the Expression
                            // read on the next line depends on that state.
                            if (CompilerVersions.GE_V35_8)
                                exprGen.Node = n2;
                            IExpression prefix = LMBuilder.ParseExpression(exprGen.Expression, true);
                            IExpression right = LMBuilder.ParseExpression(NodePositionPragma(n2) + n2.Value.ToString(), true);
                            result.AddStatement(LMBuilder.CreateAssignmentStatement(null, prefix, right));
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// handle complicated ParameterStringOf attribute [32865]
        /// </summary>
        /// <param name="result"></param>
        /// <param name="instInfo"></param>
        /// <param name="btn"></param>
        private void HandleVisuInterfaceParameterStringOfAssignment(ISequenceStatement2 result, string instInfo,
            IBasicTypeNode btn, IVisualizationNode nodeParent)
        {
            Debug.Assert(result != null, "result != null");
            Debug.Assert(instInfo != null, "instInfo != null");
            Debug.Assert(nodeParent != null, "nodeParent != null");
            Debug.Assert(btn != null, "btn != null");
            Debug.Assert(btn.Attributes.HasAttribute("ParameterStringOf"), "btn.Attributes.HasAttribute(Attributes.ParameterStringOf)");
            // Both error checks below run independently, so an in-out parameter with an empty
            // attribute value yields two messages; any message suppresses the assignment.
            bool bCompilerMsg = false;
            if (btn is IBasicTypeNode2 btn2 && btn2.HasFlag(BasicTypeNodeFlags.InterfaceVarInout))
            {
                bCompilerMsg = true;
                result.AddStatement(GetCompilerMessagePrecomp("ParameterStringOfOnlyOnInputs_Error_Pattern", true, false,
                    btn, "ParameterStringOf"));
            }

            // The attribute value names the sibling parameter whose text becomes this parameter's
            // value.
            string sourceName = btn.Attributes.GetAttributeValue("ParameterStringOf");
            if (string.IsNullOrEmpty(sourceName))
            {
                bCompilerMsg = true;
                result.AddStatement(GetCompilerMessagePrecomp("ParameterStringOfMissingSource_Error_Pattern", true, false,
                    btn, "ParameterStringOf"));
            }

            if (!bCompilerMsg)
            {
                IBasicTypeNode btnSource = null;

                Debug.Assert(!string.IsNullOrEmpty(sourceName));
                // Linear search over the parent's children, skipping btn itself and comparing
                // names without regard to case; the first match wins.
                for (int i = 0; i < nodeParent.ChildCount; ++i)
                {
                    var btn2parent = nodeParent.GetChild(i) as IBasicTypeNode2;
                    if (!ReferenceEquals(btn2parent, btn) &&
                        string.Compare(FrameInterfaceUtils.GetVariableNameFromTypeNode(btn2parent), sourceName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        btnSource = btn2parent;
                        break;
                    }
                }

                // No sibling of that name exists, so an error naming the missing source is emitted
                // instead of an assignment.
                if (btnSource == null)
                {
                    bCompilerMsg = true;
                    result.AddStatement(GetCompilerMessagePrecomp("ParameterStringOfMissingSourceVar_Error_Pattern",
                        true, false, btn, sourceName, "ParameterStringOf"));
                }

                if (!bCompilerMsg)
                {
                    Debug.Assert(btnSource != null, "btnSource != null");

                    // A source with a null or empty value produces no assignment and no message.
                    string s = btnSource.Value?.ToString() ?? string.Empty;
                    if (s.Length > 0)
                    {
                        QuotingHelper quotingHelper = new QuotingHelper(false); // do not throw exception. this should work in modules and libraries wit localized texts
                        // Default right side: the source text with its quotes removed, as a
                        // literal.
                        IExpression right = LMBuilder.CreateLiteralExpression(null, quotingHelper.UnquoteLiteral(s));
                        // If the source text begins with an interface variable that another input
                        // mirrors through ParameterStringOf, a concatenation expression replaces
                        // the plain literal.
                        IExpression t = GenerateNestedVisuInterfaceValue(_context.InterfaceInfo, s);
                        if (t != null)
                            right = t;

                        var left = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr(instInfo), LMHelp.CreateVarExpr(btn.Name));

                        result.AddStatement(LMBuilder.CreateAssignmentStatement(null, left, right));
                    }
                }
            }
        }

        /// <summary>
        /// Returns null unless the interface info is present and the value starts with an
        /// identifier. Example: given interface variable A and input B with ParameterStringOf A,
        /// the value "A.x" scans A, matches it, finds B and yields the standard concat of B and the
        /// literal ".x".
        /// </summary>
        private IExpression GenerateNestedVisuInterfaceValue(VisualizationInterfaceInfo itfInfo, string value)
        {
            if (itfInfo == null)
            {
                return null;
            }
            Debug.Assert(value != null, "value != null");
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(value, false, false, false, false);
            IToken identifyingToken;

            // Only the first token is inspected; a value that starts with a literal or an operator
            // returns null.
            if (scanner.GetNext(out identifyingToken) != TokenType.Identifier)
            {
                return null;
            }

            string name = scanner.GetTokenText(identifyingToken);

            // Maps each ParameterStringOf target name to the input that mirrors it; the keys
            // ignore case, and a later duplicate overwrites an earlier one.
            Dictionary<string, VarInfo> dict = new Dictionary<string, VarInfo>(StringComparer.OrdinalIgnoreCase);
            bool bMatchedVar = false;
            foreach (VarInfo varInfo in itfInfo.Variables)
            {
                // Trimmed names are compared without regard to case; a matching variable is not
                // itself added to the map.
                if (string.Compare(varInfo.name.Trim(), name.Trim(), StringComparison.OrdinalIgnoreCase) == 0)
                {
                    bMatchedVar = true;
                }
                else
                {
                    if (varInfo.vartype == Operator.VarInput && varInfo.GetAttributeValue("ParameterStringOf") != null)
                    {
                        dict[varInfo.GetAttributeValue("ParameterStringOf")] = varInfo;
                    }
                }
            }

            // Both conditions are required: the token names an interface variable, and some other
            // input mirrors that variable.
            if (bMatchedVar && dict.TryGetValue(name, out VarInfo spoVarInfo))
            {
                // Cuts the identifier out of the value by its SourceOffset and Length, leaving
                // only the remaining text, which becomes the literal second concat argument.
                string valueNew = value.Remove(identifyingToken.SourceOffset, identifyingToken.Length);
                return LMHelp.CreateFunctionCallExpression(_context.Identifiers.StandardConcat,
                    LMHelp.CreateVarExpr(spoVarInfo.name),
                    LMBuilder.CreateLiteralExpression(null, valueNew));
            }

            return null;
        }

        /// <summary>
        /// A new calculator is created on each call and no result is cached.
        /// </summary>
        private long CalculateVisualizationNodeChecksum(ITypeNode node)
        {
            var checksumCalc = new VisualizationInterfaceChecksumCalculator();
            return checksumCalc.CalculateChecksumFromNode(node);
        }

        private void HandleMultipleInstancePointer(IPointerTypeNode pnode, LazyDuplicateExpression curAccess)
        {
            // Shared-instance pointers are only wired in the init method and only when
            // dynamic-instance data exists.
            if (!_assignLocation.InitMethod || _optDynamicInstances == null)
            {
                return;
            }

            var child = GetPointerChildNode(pnode);
            // Only children that MultipleUsages marks for assignment get a pointer statement.
            if (_optDynamicInstances.MultipleUsages.IsToAssign(child))
            {
                if (CompilerVersions.GE_V35_8)
                {
                    var styleEntryNames = _optDynamicInstances.MultipleUsages.GetStyleEntryNames(child);
                    if (styleEntryNames != null)
                    {
                        foreach (var styleEntryName in styleEntryNames)
                        {
                            IExprementPosition posPtrTypeNode = NodePosition(pnode);
                            var styleEntryObjectId = StylesNamedObjectsHelper.GetNamedObjectIdentifier(styleEntryName, true);
                            // The condition is the negation of "object defined", so the warning
                            // sequence runs only when the named style entry does not exist.
                            IExpression definedCondition = LMHelp.CreateObjectDefined(styleEntryObjectId);
                            IExpression definedConditionWithNegation =
                                LMBuilder.CreatePragmaOperatorExpression(null, Operator.Not,
                                    definedCondition, null);

                            IStatement statement = LanguageModelUtils.CreateStyleEntryNotExistingWarning(LMHelp, styleEntryName, posPtrTypeNode);

                            IStatement styleEntryDefinedCheck = LMBuilder.CreatePragmaIfStatement(null, definedConditionWithNegation, LMHelp.CreateSequenceStatement(statement), null);

                            AddStatement((IStatement)styleEntryDefinedCheck, pnode);
                        }
                    }
                }

                var instance = _optDynamicInstances.MultipleUsages.GetInstance(child);
                // Points the current access at the shared instance variable that MultipleUsages
                // reports for this child.
                AddStatement((IStatement)LMHelp.CreateAddressAssignStatment(curAccess.DuplicatedExpression, LMHelp.CreateVarExpr(instance), false), pnode);
            }
        }

        /// <summary>
        /// returns the given nodes source code position or <c>null</c>
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private IExprementPosition NodePosition(ITypeNode node)
        {
            IExprementPosition pos = null;
            // Returns null when either the node or the base position is missing.
            if (node != null && _optBasePos != null)
            {
                // TypeNodeId is set on the object returned by Clone, not on _optBasePos itself.
                VisualSourcePosition sp = (VisualSourcePosition)_optBasePos.Clone();
                sp.TypeNodeId = node.IdNumber;
                return LMBuilder.CreateExprementPosition(sp.Position); // if proper position is already known when calling CreateExprementPosition, we save later a different interface call for setting the position
            }
            return pos;
        }

        /// <summary>
        /// returns the given nodes source code position or <c>null</c>
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private IExprementPosition NodePositionVisuInputDeclaration(ITypeNode node, int iElemIndex)
        {
            IExprementPosition pos = null;
            if (node != null && _optBasePos != null)
            {
                VisualSourcePosition sp = (VisualSourcePosition)_optBasePos.Clone();
                // The element index is narrowed to short without a check; for example, 40000
                // becomes -25536.
                sp.ElementNumber = (short)iElemIndex;
                sp.TypeNodeId = node.IdNumber;
                // Marks the position as a visualization input declaration, unlike NodePosition.
                sp.VisuInputDeclaration = true;
                return LMBuilder.CreateExprementPosition(sp.Position); // if proper position is already known when calling CreateExprementPosition, we save later a different interface call for setting the position

            }
            return pos;
        }

        /// <summary>
        /// returns the given nodes source code position as pragma text (empty if no position is available)
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private string NodePositionPragma(ITypeNode node)
        {
            // Empty text is returned when there is no base position, so prepending the result to a
            // value leaves the value unchanged.
            if (node != null && _optBasePos != null)
            {
                VisualSourcePosition sp = (VisualSourcePosition)_optBasePos.Clone();
                sp.TypeNodeId = node.IdNumber;
                return sp.PositionPragma;
            }
            return string.Empty;
        }

        /// <summary>
        /// returns a lazy position object or <see cref="LazySourcePosition.EmptyPosition"/>
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private LazySourcePosition NodePositionLazy(ITypeNode node)
        {
            // Stores the base position and the node and defers building the position;
            // EmptyPosition stands for "no position".
            if (node != null && _optBasePos != null)
            {
                return new LazySourcePosition(_optBasePos, node);
            }
            return LazySourcePosition.EmptyPosition;
        }

        /// <summary>
        /// The statement is added only when the handler reports that it dealt with the node; the
        /// lvalue passed is null.
        /// </summary>
        private bool HandleNamedObjectAssignment(IBasicTypeNode btn, LazyDuplicateExpression curAccess)
        {
            bool res = HandleNamedObjectAssignment(btn, curAccess, null, out IStatement checkedAssignResult);

            if (res)
            {
                AddStatement(checkedAssignResult, btn);
            }

            return res;
        }

        /// <summary>
        /// Bundles the visitor's current state, including the update flag, the positions and
        /// whether static alarm colors may be skipped, into one parameter object for the shared
        /// helper.
        /// </summary>
        internal bool HandleNamedObjectAssignment(IBasicTypeNode btn, LazyDuplicateExpression curAccess, IExpression lvalue, out IStatement checkedAssignResult)
        {
            return TypeNodeValueAssignmentHelper.HandleNamedObjectAssignment(new HandleNamedObjectAssignmentParameters
                {
                    bOptimizeColorCodeGeneration = _bOptimizeColorCodeGeneration,
                    bSkipStaticAlarmColorIf = SkipStaticAlarmColorIf(btn),
                    elem = _elem,
                    pos = NodePosition(btn),
                    bUpdate = _assignLocation.Update,
                    lazySourcePos = NodePositionLazy(btn),
                    conv = _converter,
                    context = _context,
                    lmHelp = LMHelp,
                    btn = btn,
                    curAccess = curAccess,
                    lValue = lvalue,
                },
                out checkedAssignResult
            );
        }

        private bool GetSpecialTextVarName(IHierarchicalPropertiesNodeBase node, string stPath, IVisualElem ve, out string stVarName)
        {
            // Cleared first, so callers get an empty name whenever false is returned.
            stVarName = string.Empty;
            // Only scalar editor entries can map to a text variable, as the existing comment
            // explains; other editor types return false.
            if (node.DataEntry.GenericValue.EditorType == EditorType.Scalar) // in case the configured variable is a textlist entry, it is not possible to connect ID and text because it cannot be converted to a number
            {
                IVisualElemMember vem = null;
                string v = node.DataEntry.Variable;
                // Paths other than static text or tooltip leave vem null and end in false.
                if (string.IsNullOrEmpty(v))
                    return false;
                else if (TextParameterStructure.IsStaticTextOrId(stPath))
                    vem = ve.GetVisualElemMember(TextParameterStructure.TEXT_MEMBER);
                else if (TextParameterStructure.IsStaticTooltipOrId(stPath))
                    vem = ve.GetVisualElemMember(TextParameterStructure.TOOLTIP_MEMBER);

                // Matches when the element's text or tooltip member holds exactly the configured
                // variable name.
                if (vem != null && vem.Value.Equals(v))
                {
                    // ID paths get the text-id suffix, and all other matching paths get the text
                    // suffix, both appended to the variable name.
                    if (stPath.Equals(TextParameterStructure.TEXT_ID_MEMBER) || stPath.Equals(TextParameterStructure.TOOLTIP_ID_MEMBER))
                        stVarName = v + TextParameterStructure.VISUSTRUCTTEXTANDID_TEXT_ID;
                    else
                        stVarName = v + TextParameterStructure.VISUSTRUCTTEXTANDID_TEXT;
                    return true;
                }
            }
            return false;
        }

        private bool HandleFrameParameterTextCodeGeneration(IBasicTypeNode btn, IVisualElem ve, IVisualObject vo, LazyDuplicateExpression curAccess)
        {
            // Only static text or tooltip paths (or their IDs) are considered; other paths fall
            // straight through.
            var path = btn.CompletePath;
            if (TextParameterStructure.IsStaticTextOrId(path) || TextParameterStructure.IsStaticTooltipOrId(path))
            {
                var v9 = vo as IVisualObject9;
                if (v9 != null)
                {
                    // Statements are produced only in the update method, for visual objects that
                    // implement IVisualObject9 and have a frame interface configuration.
                    if (_assignLocation.UpdateMethod)
                    {
                        var fip = v9.FrameInterfaceConfiguration;
                        if (fip != null)
                        {
                            foreach (var node in fip.EntriesFlat)
                            {
                                if (GetSpecialTextVarName(node, path, ve, out string stVarName))
                                {
                                    // The built name is split on '.', and its first two segments
                                    // form a component access; for example, "a.b" becomes a.b.
                                    var nodes = stVarName.Split(new Char[] { '.' });
                                    AddStatement(LMHelp.Builder6.CreateAssignmentStatement(null, curAccess.DuplicatedExpression,
                                        (IExpression)LMHelp.CreateCompoAccess(nodes[0], nodes[1])), btn);
                                }
                            }
                        }
                    }
                }
            }

            // Returns false in every case, so HandleTextStringAssignment continues with its
            // init/update handling even after statements were added.
            return false;
        }

        private bool HandleTextStringAssignment(IBasicTypeNode btn, LazyDuplicateExpression curAccess)
        {
            // Only nodes with the AllocateText attribute are handled; otherwise false lets the
            // caller use its normal assignment.
            if (btn != null && Utilities.NodeHasOldAttribute(btn, CommonAttributes.AllocateText, "AllocateText"))
            {
                var ret = HandleFrameParameterTextCodeGeneration(btn, _elem, _context.VisualObject, curAccess);
                if (ret)
                    return ret;

                if (_assignLocation.InitMethod)
                {
                    // In init, the pointer receives the address of the string instance held by the
                    // dynamic instances; with no instance, false is returned.
                    var instance = _optDynamicInstances.GetStringInstance(btn);
                    if (instance != null)
                    {
                        AddStatement(LMHelp.CreateAddressAssignStatment(curAccess.DuplicatedExpression, LMHelp.CreateVarExpr(instance), false), btn);
                        return true;
                    }
                }
                else if (_assignLocation.UpdateMethod)
                {
                    // In update under GE_V35_9, true is returned without any statement, as noted
                    // below.
                    if (CompilerVersions.GE_V35_9)
                    {
                        // no assignment required, because in update we check the pointer in allocate text
                        return true;
                    }
                }
            }
            return false;
        }

        private bool HandleBitOffsetAssignment(IBasicTypeNode node, LazyDuplicateExpression curAccess)
        {
            var stBitOffset = "";
            // Returns true whenever the node has a bit offset, even if the profile check fails and
            // nothing is emitted.
            if (Utilities.NodeGetBitOffset(node, _context.LanguageModelVersionCombined, out stBitOffset))
            {
                // bit offset assignment only for property access (bitoffset = x)
                var profile = APEnvironment.VisualizationProfileMgr.ActiveProfile as IVisualizationProfile3;
                // Requires an active profile of type IVisualizationProfile3 whose language model
                // version passes GE(1, 0).
                if (profile != null && profile.ProfileInfo2.LanguageModelVersionInfo.GE(1, 0))
                {
                    IExpression bitOffsetAssignmentValue = null;

                    //. find the corresponding basicnode
                    var parent = ((ITypeNode)node).Parent;
                    IBasicTypeNode sourceNode = null;
                    // get the value in update function
                    if (parent != null && _assignLocation.UpdateMethod)
                    {
                        // In update, the value comes from a sibling whose name equals the
                        // bit-offset name without regard to case; the loop has no break, so the
                        // last match wins.
                        foreach (ITypeNode child in parent)
                        {
                            if (child.Name.ToLowerInvariant().Equals(stBitOffset.ToLowerInvariant()))
                            {
                                if (child is IBasicTypeNode)
                                {
                                    sourceNode = (IBasicTypeNode)child;

                                    // enum values are specified with their name and the brace prefix (see also DataModelProfilePluginModule.SetupVariablesForEntryBasicTypeNode())
                                    if (sourceNode.Value is ITextListEnumerationInfo)
                                    {
                                        // Enumeration values are passed by their Name rather than
                                        // by the raw Value.
                                        bitOffsetAssignmentValue = TypeNodeValueAssignmentHelper.GetBasicNodeAssignmentValue(_converter, sourceNode, ((ITextListEnumerationInfo)sourceNode.Value).Name, _context, NodePositionLazy(child), LMHelp, _assignLocation.Update);
                                    }
                                    else
                                    {
                                        bitOffsetAssignmentValue = TypeNodeValueAssignmentHelper.GetBasicNodeAssignmentValue(_converter, sourceNode, _context, NodePositionLazy(child), LMHelp, _assignLocation.Update);
                                    }
                                }
                            }
                        }
                    }
                    else if (_tnt != null)
                    {
                        // get the const value in init method
                        foreach (ITypeNode child in _tnt.TypeNodes)
                        {
                            if (child.Name.ToLowerInvariant().Equals(stBitOffset.ToLowerInvariant()))
                            {
                                if (child is IBasicTypeNode)
                                {
                                    sourceNode = (IBasicTypeNode)child;
                                    bitOffsetAssignmentValue = TypeNodeValueAssignmentHelper.GetBasicNodeAssignmentValue(_converter, sourceNode, _context, NodePositionLazy(child), LMHelp, _assignLocation.Update);
                                }
                            }
                        }
                    }
                    // No matching basic node leaves the value null, and then no statement is
                    // emitted.
                    if (bitOffsetAssignmentValue != null)
                    {
                        if (CompilerVersions.GE_V35_5)
                        {
                            var pos = NodePosition(sourceNode);

                            // Writes to a bool dummy variable an Xor operator expression built
                            // from the value, the pointer-offset variable and the current access.
                            var assignDummy = LMBuilder.CreateAssignmentStatement(pos, _location.GetBoolDummyVar(LMHelp),
                                LMHelp.CreateOperatorExpression(pos, Operator.Xor,
                                    bitOffsetAssignmentValue,
                                    _location.GetPointerOffsetVar(LMHelp),
                                    curAccess.DuplicatedExpression));
                            AddStatement(assignDummy, node);
                            Debug.Assert(sourceNode != null, "sourceNode != null");
                            // If the source node was assigned through a property info variable,
                            // the offset is ORed into its pVarAdr; otherwise it is ORed into the
                            // variable reached through the instance path.
                            if (_dictPropertyAssignedNodes2infovar.TryGetValue(sourceNode, out IExpression infovar))
                            {
                                var left = LMBuilder.CreateCompoAccessExpression(pos, this.DUP(infovar), LMHelp.CreateVarExpr("pVarAdr"));
                                var right = LMBuilder.CreateOperatorExpression(pos, Operator.Or,
                                    this.DUP(left),
                                    LMBuilder.CreateConversionExpression(pos, TypeClass.BOOL, TypeClass.DINT, _location.GetPointerOffsetVar(LMHelp)));
                                AddStatement(LMBuilder.CreateAssignmentStatement(pos, left, right), node);
                            }
                            else
                            {
                                var left = _instancePath.CombinedVariableAccess(stBitOffset);
                                var right = LMBuilder.CreateOperatorExpression(pos, Operator.Or,
                                    LMHelp.Duplicate(left),
                                    LMBuilder.CreateConversionExpression(pos, TypeClass.BOOL, TypeClass.DINT, _location.GetPointerOffsetVar(LMHelp)));
                                AddStatement(LMBuilder.CreateAssignmentStatement(pos, left, right), node);
                            }
                        }
                        else
                        {
                            // Without GE_V35_5, the current access is assigned an Xor expression
                            // built from the value alone.
                            IStatement assignVarPointer = LMBuilder.CreateAssignmentStatement(NodePosition(node), curAccess.DuplicatedExpression,
                                LMBuilder.CreateOperatorExpression(NodePosition(node),Operator.Xor,
                                    bitOffsetAssignmentValue));
                            AddStatement(assignVarPointer, node);
                        }

                    }
                }
                return true;
            }

            return false;
        }

        private bool CheckAlarmVariableAssigned()
        {
            // Returns true unless a ToggleColor node under m_pColorVariables exists.
            var toggleTapVarNode = Utilities.FindTypeNodeByPath(_tnt, new[] { "m_pColorVariables", "ToggleColor" }) as IBasicTypeNode;
            if (toggleTapVarNode != null)
            {
                if (!IsBlinkingConfigured())
                {
                    // With no blinking, a blank value or the "<toggle/tap variable>" placeholder
                    // counts as unset, so the result comes from the toggle/tap check on
                    // _complexInputs.
                    if (string.IsNullOrWhiteSpace((string)toggleTapVarNode.Value) || (string)toggleTapVarNode.Value == "<toggle/tap variable>")
                    {
                        return InputVariableConfiguredUtitlity.ToggleTapVarConfigured(_complexInputs);
                    }
                }
            }

            return true;
        }
        private bool IsBlinkingConfigured()
        {
            var blinkingNode = Utilities.FindTypeNodeByPath(_tnt, new[] { "m_Blinking", "Interval", "IntValue" }) as IBasicTypeNode;
            // Blinking counts as configured when the interval node exists and its value is not
            // blank.
            return blinkingNode != null && !string.IsNullOrWhiteSpace((string)blinkingNode.Value);
        }

        /// <summary>
        /// Check if the normal- and alarm colors should be skipped as constant assignable in init method
        /// </summary>
        private bool SkipStaticAlarmColorIf(IBasicTypeNode btn)
        {
            // Computed once and cached in the nullable field for later calls.
            if (!_bAlarmVariableAssigned.HasValue)
            {
                _bAlarmVariableAssigned = CheckAlarmVariableAssigned();
            }

            // Only dwFrameColor and dwFillColor are candidates. NormalColors are skipped outside
            // init. AlarmColors are skipped outside init or when no alarm variable is assigned;
            // for example, an AlarmColors dwFillColor in init with an alarm variable set is not
            // skipped.
            if (new[] { "dwFrameColor", "dwFillColor" }.Contains(btn.Name))
            {
                if (btn.Parent?.Name.Equals("NormalColors") == true && !_assignLocation.Init)
                    return true;
                else if (btn.Parent?.Name.Equals("AlarmColors") == true)
                    if (!_assignLocation.Init || !_bAlarmVariableAssigned.Value)
                        return true;
            }
            
            return false;
        }
    }
}
