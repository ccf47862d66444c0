using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    internal partial class CodeGenerationVisu
    {
        /// <summary>
        /// Inner class that helps to generate code for the function "GetElementInfo"
        /// </summary>
        private partial class ElementInfoHelper
        {
            /// <summary>
            /// Creates a Code that writes a segment of Temp_Struct into _pInterface.
            /// </summary>
            /// <param name="stStringVariable">the member which has to be checked, either stVariableValue and if V3.5 SP7 is used also stTitle, stOutputValue, wstVariableValue, wstTitle, wstOutputValue, dateVariableValue</param>
            /// <param name="stWStringVariable">the assignable member variant with wstring</param>
            private IStatement GetCheckedAssignment(string stStringVariable, string stWStringVariable)
            {
                IStatement returnStatement = null;

                if(CompilerVersions.GE_V35_6)
                {
                    IExpression varDeref = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr(TEMP_STRUCT), stWStringVariable);
                    IExpression interfaceDeref = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), stWStringVariable);
                    IStatement innerAssignment = LMBuilder.CreateAssignmentStatement(null, interfaceDeref, varDeref);
                    ISequenceStatement2 assignmentSequence = LMHelp.CreateSequenceStatement();
                    assignmentSequence.AddStatement(innerAssignment);

                    // Fresh expression nodes are built for the else-branch. The source is still
                    // the wide-string member of TEMP_STRUCT, and only the target changes to the
                    // narrow member.
                    varDeref = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr(TEMP_STRUCT), stWStringVariable);
                    // WSTRING is converted to STRING; for example, TEMP_STRUCT.wstTitle is
                    // converted and assigned to _pInterface.stTitle.
                    varDeref = LMBuilder.CreateConversionExpression(null, TypeClass.WString, TypeClass.String, varDeref);
                    interfaceDeref = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), stStringVariable);
                    innerAssignment = LMBuilder.CreateAssignmentStatement(null, interfaceDeref, varDeref);
                    ISequenceStatement2 conversionAssignmentSequence = LMHelp.CreateSequenceStatement();
                    conversionAssignmentSequence.AddStatement(innerAssignment);

                    IExpression condition = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), stWStringVariable);
                    IDefinedExpression innerCondition = (IDefinedExpression)LMBuilder.CreateDefinedExpression(null, LMBuilder.CreateVariableReference(null, condition));
                    returnStatement = LMBuilder.CreatePragmaIfStatement(null, LMHelp.Duplicate(innerCondition), assignmentSequence, conversionAssignmentSequence);
                }
                else
                {
                    // Without GE_V35_6, the member copied is stVariableValue, guarded at runtime
                    // by ADR(_pInterface.stVariableValue) <> 0.
                    IExpression varDeref = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr(TEMP_STRUCT), "stVariableValue");
                    IExpression interfaceDeref = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), "stVariableValue");
                    IStatement innerAssignment = LMBuilder.CreateAssignmentStatement(null, interfaceDeref, varDeref);

                    ISequenceStatement2 assignmentSequence = LMHelp.CreateSequenceStatement();
                    assignmentSequence.AddStatement(innerAssignment);
                    IExpression condition = LMBuilder.CreateOperatorExpression(null, Operator.NotEqual, LMBuilder.CreateOperatorExpression(null, Operator.Address, interfaceDeref), LMHelp.Value_0_Literal);

                    returnStatement = LMBuilder.CreateIfStatement(null, condition, assignmentSequence);
                }

                return returnStatement;
            }

            /// <summary>
            /// Creates a Code that writes a segment of Temp_Struct directly into _pInterface.
            /// </summary>
            /// <param name="stMember">the member which has to be written</param>
            private IStatement GetCheckedAssignment(string stMember)
            {
                // Builds the plain copy _pInterface.<member> := TEMP_STRUCT.<member>, which is
                // returned unchanged when GE_V35_6 is set.
                IExpression varDeref = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr(TEMP_STRUCT), stMember);
                IExpression interfaceDeref = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), stMember);
                IStatement innerAssignment = LMBuilder.CreateAssignmentStatement(null, interfaceDeref, varDeref);

                // Otherwise the copy is wrapped in IF ADR(_pInterface.<member>) <> 0, the same
                // guard as the older branch of the two-argument overload.
                if (!CompilerVersions.GE_V35_6)
                {
                    ISequenceStatement2 assignmentSequence = LMHelp.CreateSequenceStatement();
                    assignmentSequence.AddStatement(innerAssignment);
                    IExpression condition = LMBuilder.CreateOperatorExpression(null, Operator.NotEqual, LMBuilder.CreateOperatorExpression(null, Operator.Address, interfaceDeref), LMHelp.Value_0_Literal);

                    innerAssignment = LMBuilder.CreateIfStatement(null, condition, assignmentSequence);
                }

                return innerAssignment;
            }

            /// <summary>
            /// Creates the case statement for the method request "SetDialogInterfaceValues" (only if visu usage is Dialog)
            /// </summary>
            private ICase SetDialogInterfaceValues()
            {
                // Only dialog visualizations get this case. For any other usage null is returned.
                if (_codeGen._usage == VisualUsageType.Dialog)
                {
                    // TEMP_STRUCT is loaded from dwParam1 of Param first, because every later
                    // assignment reads from TEMP_STRUCT.
                    IStatement tempAssignment = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr(TEMP_STRUCT), LMHelp.CreateDerefCompo(Param, "dwParam1"));
                    
                    // The three text members get the string/wstring pair handling, while Min, Max,
                    // flags and bInit are copied by their own name.
                    IStatement tempStructVariableValueAssignment = GetCheckedAssignment("stVariableValue", "wstVariableValue");
                    IStatement tempStructTitleAssignment = GetCheckedAssignment("stTitle", "wstTitle");
                    IStatement tempStructOutputValueAssignment = GetCheckedAssignment("stOutputValue", "wstOutputValue");
                    IStatement tempStructMinAssignment = GetCheckedAssignment("stMin");
                    IStatement tempStructMaxAssignment = GetCheckedAssignment("stMax");
                    IStatement tempStructFlagsAssignment = GetCheckedAssignment("flags");
                    IStatement tempStructInitAssignment = GetCheckedAssignment("bInit");

                    IStatement tempStructCaretPositionAssignment = null;
                    IStatement tempStructSelectionStartAssignment = null;
                    IStatement tempStructSelectionEndAssignment = null;

                    // The caret and selection members are produced only when both
                    // CompilerVersions.GE_V35_9 and VisualizationProfileVersions.GE_V35_9 are set;
                    // otherwise the three variables stay null.
                    if (CompilerVersions.GE_V35_9 && VisualizationProfileVersions.GE_V35_9)
                    {
                        tempStructCaretPositionAssignment = GetCheckedAssignmentOptionalMember("iCaretPosition");
                        tempStructSelectionStartAssignment = GetCheckedAssignmentOptionalMember("iSelectionStart");
                        tempStructSelectionEndAssignment = GetCheckedAssignmentOptionalMember("iSelectionEnd");
                    }

                    ISequenceStatement2 valueAssigmentSequence = LMHelp.CreateSequenceStatement();
                    // All member writes sit inside IF _pInterface <> 0. A zero interface pointer
                    // skips them, leaving only the TEMP_STRUCT load.
                    IExpression condition = LMBuilder.CreateOperatorExpression(null, Operator.NotEqual, LMHelp.CreateVarExpr("_pInterface"), LMHelp.Value_0_Literal);
                    // The writes run in the order VariableValue, Min, Max, Title, flags, bInit,
                    // OutputValue. Only this branch appends the caret and selection members.
                    if (CompilerVersions.GE_V35_9)
                    {
                        valueAssigmentSequence.AddStatement(
                            LMBuilder.CreateIfStatement(null, condition, LMHelp.CreateSequenceStatement(tempStructVariableValueAssignment,
                            tempStructMinAssignment,
                            tempStructMaxAssignment,
                            tempStructTitleAssignment,
                            tempStructFlagsAssignment,
                            tempStructInitAssignment,
                            tempStructOutputValueAssignment,
                            tempStructCaretPositionAssignment,
                            tempStructSelectionStartAssignment,
                            tempStructSelectionEndAssignment)));
                    }
                    else
                    {
                        valueAssigmentSequence.AddStatement(
                            LMBuilder.CreateIfStatement(null, condition, LMHelp.CreateSequenceStatement(tempStructVariableValueAssignment,
                            tempStructMinAssignment,
                            tempStructMaxAssignment,
                            tempStructTitleAssignment,
                            tempStructFlagsAssignment,
                            tempStructInitAssignment,
                            tempStructOutputValueAssignment)));
                    }

                    // The case body is the TEMP_STRUCT load followed by the guarded writes,
                    // registered under the SetDialogInterfaceValues selector.
                    return CreateCase(_elemInfoIdents.SetDialogInterfaceValues, LMHelp.CreateSequenceStatement(tempAssignment, valueAssigmentSequence));
                }
                return null;
            }
            /// <summary>
            /// Gets the max sub element count case for the GetElementInfo method of the main visu.
            /// </summary>
            private ICase GetMaxSubElementCount()
            {
                // Calls the maximal-elements function with ADR(IElemArray) and the element count
                // as a literal fixed at generation time. For example, 12 entries in VisualElemList
                // yield the literal 12.
                IExpression functionCall = LMHelp.CreateFunctionCallExpression(
                    _codeGen._context.Identifiers.Visu_FctGetMaximalElementsInList,
                    LMBuilder.CreateOperatorExpression(null, Operator.Address, LMHelp.CreateVarExpr("IElemArray")),
                    LMBuilder.CreateLiteralExpression(null, _codeGen._context.VisualElemList.Count));

                // The computed count goes back through dwParam1 of Param, while the method's own
                // return value is set to ResultOk.
                IStatement assignStmnt = LMBuilder.CreateAssignmentStatement(null,
                    LMHelp.CreateDerefCompo(Param, "dwParam1"), functionCall);
                IStatement returnAssignStmnt = LMBuilder.CreateAssignmentStatement(null, ReturnValue,
                    LMHelp.CreateObjectExpression(_elemInfoIdents.ResultOk));

                return CreateCase(_elemInfoIdents.MaxSubElemCount, LMHelp.CreateSequenceStatement(assignStmnt, returnAssignStmnt));
            }

            /// <summary>
            /// The helper and builder are read from the owner's context on every access.
            /// </summary>
            private LanguageModelHelper LMHelp
            {
                get { return _codeGen._context.LMHelp; }
            }

            private ILanguageModelBuilder3 LMBuilder
            {
                get { return _codeGen._context.LMHelp.Builder; }
            }
        }

        /// <summary>
        /// Helper class for creating code for the AfterInitialize method.
        /// </summary>
        private class AfterInitializeHelper
        {
            public AfterInitializeHelper(CodeGenerationVisu codeGen)
            {
                Debug.Assert(codeGen != null, "codeGen != null");
                _codeGen = codeGen;
            }

            /// <summary>
            /// Produces IF VisParent = 0 THEN &lt;frame path statements&gt;, so only a
            /// visualization with no parent issues the frame-path request. An empty sequence is
            /// returned without the IF.
            /// </summary>
            public IStatement MethodCode
            {
                get
                {
                    // Reading SetFramePath also declares _pdataSetFramePath on the visualization
                    // function block.
                    ISequenceStatement2 controlled = SetFramePath;
                    Debug.Assert(controlled != null, "controlled != null");

                    if (controlled.Statements.Length == 0)
                    {
                        // if nothing is to do, then it is much too much effort to jump over this controlled statement
                        return controlled;
                    }

                    IExpression condExpr = _codeGen.LMBuilder.CreateOperatorExpression(null, Operator.Equal,
                        _codeGen.LMHelp.CreateVarExpr(VisuFbBaseClassMember.VisParent),
                        _codeGen.LMHelp.Value_0_Literal);

                    return _codeGen.LMBuilder.CreateIfStatement(null, condExpr, controlled);
                }
            }

            /// <summary>
            /// All statements for setting the initial frame.
            /// </summary>
            private ISequenceStatement2 SetFramePath
            {
                get
                {
                    // Fills the element-info record and then passes its address to
                    // THIS^.ElementInfo. The four field assignments precede the call because the
                    // call receives the record only through that address.
                    ISequenceStatement2 seq = _codeGen.LMHelp.CreateSequenceStatement();

                    // The record becomes a variable of the function block with type
                    // VisuElems.Visu_StructElementInfo.
                    _codeGen._visuFb.DeclareVariable(VarInfo.Create("_pdataSetFramePath", "VisuElems.Visu_StructElementInfo"));

                    IExpression lhs1 = _codeGen.LMBuilder.CreateCompoAccessExpression(null, _codeGen.LMHelp.CreateVarExpr("_pdataSetFramePath"), _codeGen.LMHelp.CreateVarExpr("iRequestedInfo"));
                    IExpression rhs1 = _codeGen.LMBuilder.CreateCompoAccessExpression(null, _codeGen.LMHelp.CreateVarExpr("VisuElems"), _codeGen.LMHelp.CreateVarExpr("VISU_ELEMINFO_SETFRAMEPATH"));
                    IStatement assignStatement1 = _codeGen.LMBuilder.CreateAssignmentStatement(null, lhs1, rhs1);
                    seq.AddStatement(assignStatement1);

                    // dwParam1 receives the address of a string literal built from string.Empty.
                    IExpression nullExpr = _codeGen.LMBuilder.CreateLiteralExpression(null, string.Empty);
                    IExpression lhs2 = _codeGen.LMBuilder.CreateCompoAccessExpression(null, _codeGen.LMHelp.CreateVarExpr("_pdataSetFramePath"), _codeGen.LMHelp.CreateVarExpr("dwParam1"));
                    IExpression rhs2 = _codeGen.LMBuilder.CreateOperatorExpression(null, Operator.Address, nullExpr);
                    IStatement assignStatement2 = _codeGen.LMBuilder.CreateAssignmentStatement(null, lhs2, rhs2);
                    seq.AddStatement(assignStatement2);

                    // dwParam2 is set to 0 and bRecursive to TRUE before the call.
                    IExpression lhs3 = _codeGen.LMBuilder.CreateCompoAccessExpression(null, _codeGen.LMHelp.CreateVarExpr("_pdataSetFramePath"), _codeGen.LMHelp.CreateVarExpr("dwParam2"));
                    IExpression rhs3 = _codeGen.LMBuilder.CreateLiteralExpression(null, 0);
                    IStatement assignStatement3 = _codeGen.LMBuilder.CreateAssignmentStatement(null, lhs3, rhs3);
                    seq.AddStatement(assignStatement3);

                    IExpression lhs4 = _codeGen.LMBuilder.CreateCompoAccessExpression(null, _codeGen.LMHelp.CreateVarExpr("_pdataSetFramePath"), _codeGen.LMHelp.CreateVarExpr("bRecursive"));
                    IExpression rhs4 = _codeGen.LMBuilder.CreateLiteralExpression(null, true);
                    IStatement assignStatement4 = _codeGen.LMBuilder.CreateAssignmentStatement(null, lhs4, rhs4);
                    seq.AddStatement(assignStatement4);

                    IExpression callParam = _codeGen.LMHelp.ThisDeref;
                    IStatement elemInfoCall = _codeGen.LMHelp.CreateMethodCallStatement(callParam, "ElementInfo", _codeGen.LMBuilder.CreateOperatorExpression(null, Operator.Address, _codeGen.LMHelp.CreateVarExpr("_pdataSetFramePath")));
                    seq.AddStatement(elemInfoCall);

                    return seq;
                }
            }

            private CodeGenerationVisu _codeGen;
        }

        /// <summary>
        /// Helper class for the construction of a 'VisuInitializeHierarchy' method.
        /// </summary>
        private class HierarchialNodeHelper
        {
            private readonly IHierarchicalProperties _hierarchicalProperties;

            public HierarchialNodeHelper(IHierarchicalProperties hierarchicalProperties)
            {
                _hierarchicalProperties = hierarchicalProperties;
            }

            /// <summary>
            /// Return a sequence of nodes with missing UPPER_INIT-Value, which are children of the root element hierarchical properties.
            /// </summary>
            public IEnumerable<IHierarchicalPropertiesNodeBase> FindIncompleteNodes()
            {
                // Without hierarchical properties the sequence is empty.
                if (_hierarchicalProperties == null)
                    yield break;

                // Performs a depth-first walk with an explicit stack seeded with StandardEntries.
                // The constructor pushes them in enumeration order, so the last entry is visited
                // first, and root-level entries are tested as well as their descendants.
                Stack<IHierarchicalPropertiesNodeBase> helperStack = new Stack<IHierarchicalPropertiesNodeBase>(_hierarchicalProperties.StandardEntries);
                while (helperStack.Any())
                {
                    // As an iterator, the method yields a node before pushing its children, and
                    // the walk advances only while the caller enumerates.
                    IHierarchicalPropertiesNodeBase node = helperStack.Pop();
                    if (InitValueMissing(node))
                        yield return node;

                    foreach (IHierarchicalPropertiesNodeBase child in node.Children)
                        helperStack.Push(child);
                }
            }

            private bool InitValueMissing(IHierarchicalPropertiesNodeBase nodeBase)
            {
                // Only property nodes with both a variable and a canonical type can report a
                // missing value; any other node counts as complete.
                if ((nodeBase is IHierarchicalPropertyNode) 
                    && (!String.IsNullOrEmpty(nodeBase.DataEntry.Variable))
                    && (!String.IsNullOrEmpty(nodeBase.DataEntry.CanonicalVariableType)))
                {
                    // Only String and MultiLineString mappings are checked. A null value counts as
                    // missing, and a string value counts as missing when it is empty or
                    // whitespace, so "  " gives true and "abc" false. A non-null value that is not
                    // a string falls through to false.
                    if ((nodeBase.DataEntry.MappingType == MappingType.String) || (nodeBase.DataEntry.MappingType == MappingType.MultiLineString))
                    {
                        if (nodeBase.DataEntry.GenericValue.Value == null)
                            return true;
                        else if (nodeBase.DataEntry.GenericValue.ValueIsString)
                            return string.IsNullOrWhiteSpace(nodeBase.DataEntry.GenericValue.Value as string);
                    }
                }
                return false;
            }
        }

    }
}
