/*
 * Turns the basic type nodes of a visual element's configuration into language-model statements
 * that assign each configured value to its member in the element instance. DoVisit_Value_GetAssign
 * picks one of three ways to build the assignment: address assignment, unit conversion through a
 * temporary instance variable, or a plain numeric or string assignment with an optional cast.
 * Helpers build the access expression from the instance path stacks, rewrite font-size and
 * text-list values, add warnings for missing or non-variable values, and write dummy text-list
 * references into the shared _statements sequence. Some helpers replace the caller's value through
 * ref parameters and set assignNow. Some also change node.Value on other nodes in the same tree,
 * so the order in which nodes are visited affects the output.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;


namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    internal partial class VarAssignGeneratorVisitor : ITypeNodeVisitor, IComplexInputsProvider
    {
        /// <summary>
        /// Returns the node's own ExactType attribute first. If the node has no ExactType but has
        /// DescriptionUseFromParent, it looks two levels up and uses the grandparent's ExactType,
        /// but only if that grandparent is a pointer type node. In every other case it returns
        /// null.
        /// </summary>
        private string EvaluateAttributeExactType(IBasicTypeNode node)
        {
            if (node.Attributes.HasAttribute("ExactType"))
            {
                return node.Attributes.GetAttributeValue("ExactType");
            }
            else if (node.Attributes.HasAttribute("DescriptionUseFromParent"))
            {
                // The node doesn't define the type, check its parent.
                IPointerTypeNode parent = node.Parent?.Parent as IPointerTypeNode;
                // A node with no parent makes the ?. return null, and a grandparent that is not a
                // pointer node makes the as-cast return null; both cases fall through to the null
                // result.
                if (parent != null && parent.Attributes.HasAttribute("ExactType"))
                {
                    return parent.Attributes.GetAttributeValue("ExactType");
                }
            }

            return null;
        }

        /// <summary>
        /// The checks run in a fixed order. A node with the AddressAssign attribute always takes
        /// the address path, even when its value is an IVariableWithConversion. Only nodes without
        /// that attribute are tested for a conversion value, and all remaining nodes go to the
        /// numeric/string path.
        /// </summary>
        private IStatement DoVisit_Value_GetAssign(IBasicTypeNode node, LazyDuplicateExpression curAccess,
            IExpression value, bool bDeactivateBackgroundDrawingInFrame, bool bUpdate)
        {
            IStatement stmt;
            if (Utilities.NodeHasOldAttribute(node, CommonAttributes.AddressAssign, "AddressAssign"))
            {
                // GenerateAssignAddress receives the OnlyVarAccess flag and the exact type name,
                // which may be null when neither the node nor its grandparent defines one.
                bool isOnlyVarAccess = node.Attributes.HasAttribute("OnlyVarAccess");
                string exactTypeString = this.EvaluateAttributeExactType(node);

                stmt = this.GenerateAssignAddress(curAccess, value, isOnlyVarAccess, exactTypeString, node);
            }
            else if (node.Value is IVariableWithConversion)
            {
                stmt = this.DoVisit_Value_GetAssign_VariableWithConversion(node, curAccess);
            }
            else
            {
                stmt = this.DoVisit_Value_GetAssign_NumOrString(node, curAccess, value,
                    bDeactivateBackgroundDrawingInFrame, bUpdate);
            }
            return stmt;
        }

        /// <summary>
        /// True when any one of three checks reports a default initialization. The
        /// default-value-for-type check counts only if the node lacks UseInitValue and the
        /// frame-background flag is false. The centering check and the element-specific check
        /// ignore both of those conditions.
        /// </summary>
        private bool DoVisit_Value_IsDefaultInitalization(IBasicTypeNode node, IExpression value, bool bDeactivateBackgroundDrawingInFrame)
        {
            if (IsDefaultValue(value, node.Type.Class) && !Utilities.NodeHasAttribute(node, CommonAttributes.UseInitValue, _context.LanguageModelVersionCombined, "UseInitValue") && !bDeactivateBackgroundDrawingInFrame)
                return true;
            if (IsDefaultInitialisation(node, value, this._needsCenter))
                return true;
            if (IsDefaultInitialisationForElement(this._elem, node))
                return true;
            return false;
        }

        private IStatement DoVisit_Value_GetAssign_NumOrString(IBasicTypeNode node, LazyDuplicateExpression curAccess,
           IExpression value, bool bDeactivateBackgroundDrawingInFrame, bool bUpdate)
        {
            IStatement stmt;
            // Every cast and the source position below are applied to value2, which starts as
            // DUP(value), so the caller's value variable is never reassigned here.
            IExpression value2 = DUP(value);

            // Check if we have to generate an any cast function.
            if (Utilities.UseAnyNumCast(node))
            {
                // Code generation must use REAL coordinate for Move Absolute instead of INT/DINT!
                TypeClass destType;
                // Move Absolute coordinates are cast to REAL instead of the node's own type.
                // Example: a DINT node with PossibleRealCoordinates and _ReplaceMoveAbsolute set
                // gets destType Real, so the value is not truncated to an integer.
                if (_ReplaceMoveAbsolute && node.Attributes.HasAttribute("PossibleRealCoordinates"))
                {
                    destType = TypeClass.Real;
                }
                else
                {
                    destType = node.Type.Class;
                }

                // The rotation-angle cast is used only when the destination is neither REAL nor
                // LREAL. A rotation angle stored as REAL or LREAL takes the ordinary numeric cast.
                if (Utilities.NodeHasCommonAttribute(node, CommonAttributes.RotationAngle, _context.LanguageModelVersionCombined) && destType != TypeClass.Real && destType != TypeClass.LReal)
                {
                    value2 = LMHelp.CreateAnyNumToNumericCastRotationAngle(value2, destType);
                }
                else
                {
                    value2 = LMHelp.CreateAnyNumToNumericCast(value2, destType);
                }
            }
            else if (Utilities.UseAnyStringCast(node))
            {
                value2 = LMHelp.CreateAnyToStringCast(value2);
            }

            // The position must be set before the assignment is built, because the non-frame
            // branch below reads value2.Position for the access expression.
            Do_Visit_Value_SetSourcePosition(node, bUpdate, value2);

            // When the element's frame background drawing is switched off, the configured value is
            // ignored and the target gets the literal TRUE.
            if (DeactivateBackgroundDrawingInFrame(bDeactivateBackgroundDrawingInFrame))
            {
                stmt = LMBuilder.CreateAssignmentStatement(null, curAccess.DuplicatedExpression, LMBuilder.CreateLiteralExpression(null, true));
            }
            else
            {
                // The access expression takes value2's position, so messages about this assignment
                // point at the value's source.
                stmt = LMBuilder.CreateAssignmentStatement(null, curAccess.DuplicatedExpressionWithSourcePos(value2.Position), value2);
            }

            return stmt;
        }

        /// <summary>
        /// Set the source position for constants, because we can have multiple visualizations in one library.
        /// </summary>
        private void Do_Visit_Value_SetSourcePosition(IBasicTypeNode node, bool bUpdate, IExpression assignmentValue)
        {
            // Only constants (with an optional expression, depending on bUpdate) are repositioned,
            // and only when the builder implements ILanguageModelBuilder6, which provides
            // SetExprementPosition.
            if (Utilities.NodeIsConstantWithOptionalExpression(node, bUpdate) && this.LMBuilder is ILanguageModelBuilder6)
            {
                ILanguageModelBuilder6 expBuilder = this.LMBuilder as ILanguageModelBuilder6;
                long pos = NodePositionLazy(node).Position;
                // A position of 0 means the node has no source position, so the expression keeps
                // the position it already has.
                if (pos != 0)
                {
                    VisualSourcePosition vsp = new VisualSourcePosition(pos);
                    // The visual position is flagged as a sub-value before the expression position
                    // is made from it.
                    vsp.IsSubValue = true;
                    expBuilder.SetExprementPosition(LMBuilder.CreateExprementPosition(vsp.Position), assignmentValue);
                }
            }
        }

        /// <summary>
        /// Builds a sequence of up to three statements in a fixed order. First a temporary "__LAZY"
        /// instance variable receives the unit-conversion result, cast to the node's type if
        /// needed. Then the target member receives that variable. Last, when the node has
        /// AssignConversionSource, the inverse-conversion assignment is added. The temporary must
        /// be written before it is read.
        /// </summary>
        private IStatement DoVisit_Value_GetAssign_VariableWithConversion(IBasicTypeNode node, LazyDuplicateExpression curAccess)
        {
            // we need dummy instance for unit conversion statement
            // but it is not used in callUsingExpression
            IVariableWithConversion varConv = (node.Value as IVariableWithConversion);
            // sequence statement
            ISequenceStatement seq = LMHelp.CreateSequenceStatement();

            // create instance variable
            IExpression instanceVar = AddInstanceVariable("__LAZY", node);
            // unit conversion
            IExpression funcCall = CreateUnitConversionUsingExpression(varConv, node);

            // rtos conversion
            if (Utilities.UseAnyNumCast(node))
            {
                // This cast always uses the node's own type class; the Move Absolute and
                // rotation-angle cases of the numeric path do not apply here.
                funcCall = LMHelp.CreateAnyNumToNumericCast(funcCall, node.Type.Class);
            }
            // assign lazy instance variable
            seq.AddStatement(LMBuilder.CreateAssignmentStatement(null,
                DUP(instanceVar), funcCall));
            // The second assignment reads instanceVar itself, while the first one wrote through
            // DUP(instanceVar).
            seq.AddStatement(LMBuilder.CreateAssignmentStatement(null,
                curAccess.DuplicatedExpression, instanceVar));

            // generates an assign statement with the inverse conversion function
            if (node.Attributes.HasAttribute("AssignConversionSource"))
            {
                // GenerateConversionAssign may return null, and then the sequence keeps only the
                // two assignments above.
                IStatement stmt = this.GenerateConversionAssign(node, varConv);
                if (stmt != null)
                {
                    seq.AddStatement(stmt);
                }
            }
            return seq;
        }

        /// <summary>
        /// Adds a warning when a node that may only take a variable access gets a literal or an
        /// operator expression. All of these must hold: a compiler at version 35.7 or later,
        /// _bCheckForPossibleOnlyVarAccess set, the node has PossibleOnlyVarAccess, and the
        /// assignment is generated for Update or UpdateMethod. A null value never triggers the
        /// warning.
        /// </summary>
        private void DoVisit_OnlyVarAccess(IBasicTypeNode node, IExpression value)
        {
            // Value has to be a variable in case of OnlyVarAccess
            if (!CompilerVersions.GE_V35_7)
                return;

            bool possibleOnlyVarAccess = false;
            if (_bCheckForPossibleOnlyVarAccess && Utilities.NodeHasAttribute(node, CommonAttributes.PossibleOnlyVarAccess, _context.LanguageModelVersionCombined, "PossibleOnlyVarAccess"))
                possibleOnlyVarAccess = true;

            if (possibleOnlyVarAccess && value != null)
            {
                // Plain variables and any other expression that is neither a literal nor an
                // operator expression pass without a message.
                if (value.IsLiteral || value is IOperatorExpression)
                {
                    if (this._assignLocation.Update || this._assignLocation.UpdateMethod)
                    {
                        LazySourcePosition lsp = NodePositionLazy(node);
                        // The warning is added to _statements at the node's lazily computed
                        // position, so it is reported where the node was configured.
                        _statements.AddStatement(LMHelp.CreateMessageStatement(Strings.Element_UseOnlyVarAccess, Severity.Warning, lsp.Position, true));
                    }
                }
            }
        }

        /// <summary>
        /// Adds a missing-configuration warning when a node that needs a value has none. A node
        /// needs a value if it has RequiresValue, or if it has PossibleRequiredValue while
        /// _bCheckForPossibleRequiredValue is set. The warning needs a compiler at version 35.6 or
        /// later and an Update or UpdateMethod location.
        /// </summary>
        private void DoVisit_RequiredValue(IBasicTypeNode node, IExpression value)
        {
            // Value may not be null
            if (!CompilerVersions.GE_V35_6)
                return;

            bool requirementChecked = Utilities.NodeHasAttribute(node, CommonAttributes.RequiresValue, _context.LanguageModelVersionCombined, "RequiresValue");

            if (this._bCheckForPossibleRequiredValue && Utilities.NodeHasAttribute(node, CommonAttributes.PossibleRequiredValue, _context.LanguageModelVersionCombined, "PossibleRequiredValue"))
                requirementChecked = true;

            if (requirementChecked && value == null)
            {
                if (this._assignLocation.Update || this._assignLocation.UpdateMethod)
                {
                    LazySourcePosition lsp = NodePositionLazy(node);

                    // An empty _stSecondNodeToCheckForRequiresValue means no second node, so the
                    // warning is always added. Otherwise it is added only when
                    // CheckNodeValueIsEmptyAndConditionalOverlay reports that the named second
                    // node is empty as well.
                    if (this._stSecondNodeToCheckForRequiresValue == string.Empty || this.CheckNodeValueIsEmptyAndConditionalOverlay(this._stSecondNodeToCheckForRequiresValue))
                    {
                        _statements.AddStatement(LMHelp.CreateMessageStatement(Strings.Element_MissingConfig, Severity.Warning, lsp.Position, true));
                    }
                }
            }
        }

        /// <summary>
        /// For a named node, the name is pushed and popped again, which yields the member access
        /// and leaves the stack depth unchanged. An unnamed node takes the current top of the
        /// stack. When _tempInstancePath exists, its result replaces the one from _instancePath,
        /// and the member name there becomes the PossibleRealCoordinates attribute value if the
        /// node has that attribute.
        /// </summary>
        private LazyDuplicateExpression DoVisist_GetLazyDuplicateExpression(IBasicTypeNode node)
        {
            LazyDuplicateExpression curAccess;
            if (!string.IsNullOrEmpty(node.Name))
            {
                this._instancePath.PushVariable(node.Name);
                curAccess = this._instancePath.Pop();

                if (this._tempInstancePath != null)
                {
                    string stVariable = node.Name;
                    if (node.Attributes.HasAttribute("PossibleRealCoordinates"))
                        stVariable = node.Attributes.GetAttributeValue("PossibleRealCoordinates");

                    this._tempInstancePath.PushVariable(stVariable);
                    curAccess = this._tempInstancePath.Pop();
                }
            }
            else
            {
                curAccess = this._instancePath.Peek();

                if (this._tempInstancePath != null)
                    curAccess = this._tempInstancePath.Peek();
            }
            return curAccess;
        }

        /// <summary>
        /// When the node has AttachedInstanceVariable and a non-empty string value, it appends one
        /// assignment and returns true; in every other case it returns false and appends nothing.
        /// The assignment's target is the member named by the attribute inside the current
        /// instance. Its source is the node's index text, mapped through GetArrayInstanceName and
        /// then parsed.
        /// </summary>
        private bool DoVisit_AttachedInstanceVariable(IBasicTypeNode node)
        {
            if (Utilities.NodeHasAttribute(node, CommonAttributes.AttachedInstanceVariable, this._context.LanguageModelVersionCombined, "AttachedInstanceVariable"))
            {
                string instanceName = node.Attributes.GetAttributeValue("AttachedInstanceVariable");
                if (node.Value != null && node.Value is string)
                {
                    string indexExpression = (string)node.Value;
                    if (!string.IsNullOrEmpty(indexExpression))
                    {
                        string fullInstanceName = this._instanceNameHelp.GetArrayInstanceName(indexExpression);
                        // Evaluate index
                        IExpression indexExpr = this.LMBuilder.ParseExpression(fullInstanceName, true);
                        // Attach to base instance
                        IVariableExpression2 instanceVar = this.LMHelp.CreateVarExpr(instanceName);
                        // The target is a component access on the top of _instancePath, read with
                        // Peek so the path is left unchanged.
                        IExpression attachedInstance = this.LMBuilder.CreateCompoAccessExpression(null, this._instancePath.Peek().DuplicatedExpression, instanceVar);
                        // Assign
                        IStatement assignment = this.LMBuilder.CreateAssignmentStatement(null, attachedInstance, indexExpr);
                        this._statements.AddStatement(assignment);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Applies only when the node's value is an IFontSizeObject, and then always sets assignNow
        /// to true. An empty expression sets value to null. A "px" unit parses the expression as it
        /// is. Any other unit is treated as points and converted to pixels by multiplying by 4 and
        /// dividing by 3. Example: 12 pt becomes 16 px.
        /// </summary>
        private void HandleFontSizeVariable(IBasicTypeNode node, ref IExpression value, out bool assignNow)
        {
            assignNow = false;
            IFontSizeObject fontSizeObject = node.Value as IFontSizeObject;
            if (fontSizeObject != null)
            {
                // Font size is represented by IFontSizeObject

                assignNow = true;
                if (string.IsNullOrEmpty(fontSizeObject.Expression))
                {
                    // Value null -> nothing to generate
                    value = null;
                    return;
                }
                if (fontSizeObject.Unit == "px")
                {
                    value = this.LMBuilder.ParseExpression(NodePosition(node), fontSizeObject.Expression, false);

                }
                else  // "pt"
                {
                    // Calculate px from pt
                    string stPragma = string.Empty;
                    long posFontLength = NodePositionLazy(node).Position;
                    // Without a source position the point conversion is skipped, so value keeps
                    // what the caller passed in while assignNow is still true.
                    if (posFontLength != 0)
                    {
                        VisualSourcePosition vsp = new VisualSourcePosition(posFontLength);
                        stPragma = vsp.PositionPragma;
                        string stExpression;
                        // On newer profiles the real literal 4.0 gives a real quotient. Example:
                        // 10 pt then gives about 13.33 instead of an integer result.
                        if (VisualizationProfileVersions.GE_V35_12)
                        {
                            stExpression = string.Format("(({0}{1})*4.0/3)", stPragma, fontSizeObject.Expression);
                        }
                        else
                        {
                            stExpression = string.Format("(({0}{1})*4/3)", stPragma, fontSizeObject.Expression);
                        }
                        value = this.LMBuilder.ParseExpression(stExpression);
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites a text-list enumeration value in one of several ways, chosen by attributes on
        /// the root of the node's tree. The root is found by walking Parent links up to the top. In
        /// some branches it clears node.Value or moves the enumeration info into another node, so
        /// that later visits of that node generate the text-list reference.
        /// </summary>
        private void HandleTextListEnumeration(IBasicTypeNode node, ref IExpression value, out bool assignNow)
        {
            assignNow = false;
            if (node != null)
            {
                ITextListEnumerationInfo textListEnum = node.Value as ITextListEnumerationInfo;

                if (textListEnum != null)
                {
                    ITypeNode root = node;
                    while (root.Parent != null) root = root.Parent;

                    // Integer sub-range combo box: the value becomes the literal TRUE, and the
                    // node's own value is cleared so it is not assigned a second time.
                    if (root.Attributes.HasAttribute("ComboBoxIntegerSubRange"))
                    {
                        value = this.LMBuilder.CreateLiteralExpression(NodePosition(node), true);
                        assignNow = true;
                        node.Value = null;
                    }
                    else if (root.Attributes.HasAttribute("ComboBoxIntegerVisuStructDynamicTexts"))
                    {
                        value = this.LMBuilder.CreateLiteralExpression(NodePosition(node), textListEnum.Type.ToString());
                        assignNow = true;
                        node.Value = null;

                        ITypeNode subRangeNode;
                        if ((subRangeNode = GetOtherNodeByAttribute("ComboBoxIntegerSubRange")) != null)
                        {
                            IBasicTypeNode subRangeChild;
                            if ((subRangeChild = GetChildNodeByAttribute(subRangeNode, "SubRangeShowOnlyExistingTexts") as IBasicTypeNode) != null)
                            {
                                subRangeChild.Value = textListEnum;
                            }
                        }

                    }
                    else
                    {
                        // Table text changes: no value is set and assignNow stays false. The first
                        // enumeration seen is moved into the text-changes node with
                        // UseAsNormalEnum false, and a dummy reference is added. If that node
                        // already holds an enumeration, this one is marked as a normal enum.
                        if (node.Attributes.HasAttribute("VisuElemsWinControlsVisuTableElementsTextChanges") && root.Attributes.HasAttribute("TableColumns"))
                        {
                            IBasicTypeNode textChangesNode = GetOtherNodeByAttribute("VisuElemsWinControlsVisuTableElementsTextChanges") as IBasicTypeNode;
                            if (textChangesNode != null)
                            {
                                if (!(textChangesNode.Value is ITextListEnumerationInfo))
                                {
                                    textListEnum.UseAsNormalEnum = false;
                                    textChangesNode.Value = textListEnum;
                                    GenerateDummyReferenceToTextlist(textListEnum.Type.ToString(), textChangesNode);
                                    return;
                                }
                                textListEnum.UseAsNormalEnum = true;
                            }
                            return;
                        }

                        value = this.LMBuilder.ParseExpression(textListEnum.Name);
                        string asrtMsg = string.Format(PELTELOR.ElreVia.VisualObject.Strings.TextListEnumerationVariableTypeMismatch_Error, textListEnum.Name);

                        IVariableReference varRef = this.LMBuilder.CreateVariableReference(NodePosition(node), value);
                        ICompiledType compilType = this.LMBuilder.ParseType(textListEnum.Type.ToString());

                        IHasTypeExpression exprIs = this.LMBuilder.CreateHasTypeExpression(NodePosition(node), varRef, compilType);

                        IPragmaAssertion asrt;
                        // From profile version 35.10, the assertion also accepts a REFERENCE TO
                        // the enumeration type, joined to the plain type check with a logical OR.
                        if (VisualizationProfileVersions.GE_V35_10)
                        {
                            IHasTypeExpression exprIsEnumReference = this.LMBuilder.CreateHasTypeExpression(NodePosition(node), varRef, this.LMBuilder.ParseType("REFERENCE TO " + compilType.ToString(), false));
                            IPragmaOperatorExpression fullExpr = (IPragmaOperatorExpression)this.LMBuilder.CreatePragmaOperatorExpression(NodePosition(node), Operator.LogicalOr, exprIs, exprIsEnumReference);
                            asrt = this.LMBuilder.CreatePragmaAssertion(NodePosition(node), fullExpr, asrtMsg);
                        }
                        else
                        {
                            asrt = (IPragmaAssertion)this.LMBuilder.CreatePragmaAssertion(NodePosition(node), exprIs, asrtMsg);
                        }
                        this.AddStatement(asrt, node);

                        // With ComboBoxIntegerAnalyzeNumVar, the Textlistname child under the
                        // first child of the dynamic-texts node gets this enumeration when its
                        // value is null or an empty string. Otherwise the enumeration is marked as
                        // a normal enum.
                        if (root.Attributes.HasAttribute("ComboBoxIntegerAnalyzeNumVar"))
                        {
                            ITypeNode subRangeNode;
                            if ((subRangeNode = GetOtherNodeByAttribute("ComboBoxIntegerVisuStructDynamicTexts")) != null)
                            {
                                IBasicTypeNode subRangeChild;
                                if ((subRangeChild = GetChildNodeByAttribute(subRangeNode.GetChild(0), "Textlistname") as IBasicTypeNode) != null)
                                {
                                    if (subRangeChild.Value == null || subRangeChild.Value.ToString().Equals(string.Empty))
                                    {
                                        textListEnum.UseAsNormalEnum = false;
                                        subRangeChild.Value = textListEnum;
                                        GenerateDummyReferenceToTextlist(textListEnum.Type.ToString(), subRangeChild);
                                        return;
                                    }
                                    textListEnum.UseAsNormalEnum = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only Textlistname nodes whose value starts with a quote are handled. The quotes are
        /// trimmed and the last dot-separated segment is kept as the list name. Example:
        /// 'Lib.Texts' gives Texts, which then gets a dummy reference.
        /// </summary>
        private void HandleDynamicTexts(IBasicTypeNode node)
        {
            if (node.Attributes.HasAttribute("Textlistname"))
            {
                if (node.Value != null && node.Value.ToString().StartsWith("'"))
                {
                    // text list name
                    string name = node.Value.ToString().Trim(new char[] { '\'' }).Split(new char[] { '.' }).Last();
                    GenerateDummyReferenceToTextlist(name, node);
                }
            }
        }

        private void GenerateDummyReferenceToTextlist(string textListName, IBasicTypeNode node)
        {
            // The base position has to point at this node before the expression position is
            // created from it, so the reference maps to this node.
            this._optBasePos.SetTypeNodeId(node.IdNumber); // Set actual node for position (e.g. to jump to the correct position when clicking on a compile error)

            // All quotes are removed, so quoted and unquoted list names give the same reference.
            string name = textListName.Replace("'", "");

            // Create references to global variables in order to be found in refactoring
            IExprementPosition pos = LMBuilder.CreateExprementPosition(this._optBasePos.Position);
            IExpression expr = LMHelp.CreateOperatorExpression(null, Operator.AddressOf, LMBuilder.CreateVariableExpression(pos, name));

            ISequenceStatement2 seq = LMHelp.CreateSequenceStatement();
            seq.AddStatement(LMBuilder.CreateAssignmentStatement(null,
                LMHelp.CreateVarExpr("i"), expr));

            // Create pragma if on a never defined object { i := ADR(name); }
            ISequenceStatement2 seq2 = LMHelp.CreateSequenceStatement();
            IExpression dummyExprement = LMHelp.CreateObjectDefined("irrelevantdefinejustforrefactoring_shouldneverbedefined");
            seq2.AddStatement(LMBuilder.CreatePragmaIfStatement(null,
                dummyExprement,
                seq,
                null));

            // Create pragma if "defined" on the global variable list of the text list
            IPouReference pouRef = LMBuilder.CreatePouReference(null, LMHelp.CreateVarExpr(string.Format("__{0}__GVL", name)));
            IExpression dummyExprement2 = LMBuilder.CreateDefinedExpression(null, pouRef);
            ISequenceStatement2 dummyStmt = LMHelp.CreateSequenceStatement();
            dummyStmt.AddStatement(LMBuilder.CreatePragmaIfStatement(null,
                dummyExprement2,
                seq2,
                null));

            _statements.AddStatement(dummyStmt);
        }

        /// <summary>
        /// A linear scan of _tnt.TypeNodes that returns the first node carrying the attribute. It
        /// returns null for an empty attribute name, a missing _tnt or no match.
        /// </summary>
        private ITypeNode GetOtherNodeByAttribute(string stAttribute)
        {
            if (!string.IsNullOrEmpty(stAttribute) && this._tnt != null)
            {
                foreach (ITypeNode node in this._tnt.TypeNodes)
                {
                    if (node.Attributes.HasAttribute(stAttribute))
                        return node;
                }
            }
            return null;
        }
        /// <summary>
        /// Searches only the direct children of the node, in index order, and returns the first
        /// match, or null for a null node, an empty attribute name or no match.
        /// </summary>
        private static ITypeNode GetChildNodeByAttribute(ITypeNode node, string stAttribute)
        {
            if (node != null && !string.IsNullOrEmpty(stAttribute))
            {
                for (int i = 0; i < node.ChildCount; i++)
                {
                    ITypeNode child = node.GetChild(i);
                    if (child.Attributes.HasAttribute(stAttribute))
                        return child;
                }
            }
            return null;
        }

        /// <summary>
        /// True only when the caller's flag is set and the element's frame-deactivation member
        /// exists and holds the boolean true. A missing member or a non-boolean value gives false.
        /// </summary>
        private bool DeactivateBackgroundDrawingInFrame(bool bDeactivateBackgroundDrawingInFrame)
        {
            if (bDeactivateBackgroundDrawingInFrame)
            {
                IVisualElemMember member = _elem.GetVisualElemMember(StaticElementOptimizer.StaticElementMemberFrameDeactivateBackgroundDrawingPath);
                if (member != null && member.Value is bool && (bool)member.Value)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
