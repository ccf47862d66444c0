/*
 * Builds language-model statement trees for several element-info cases in the generated
 * visualization code. The cases propagate a frame path to embedded frames, report the index of a
 * nested text input element, and toggle, set or clear dialog error flags. A helper also copies an
 * optional struct member behind a compile-time `defined` check. Each case builder wraps its
 * statements with CreateCase under an `_elemInfoIdents` identifier. The nested edit element and
 * dialog flag builders return null unless the usage is Dialog. All of them share the enclosing
 * helper's `Param`, `PointerToString`, `ReturnValue`, `LMBuilder` and `LMHelp`.
 */
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Compression;
using PELTELOR.ElreVia.Core.Document;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Text;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualStyles;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.OnlineWin;
using PELTELOR.ElreVia.OptionStorage;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    internal partial class CodeGenerationVisu
    {
        private partial class ElementInfoHelper
        {
            /// <summary>
            /// Builds the SetFramePath case: when `Param^.bRecursive` is true, it forwards the
            /// string at `Param^.dwParam1` and `Param^.dwParam2` to every qualifying frame element
            /// through the frame-set-path call.
            /// </summary>
            private ICase GetSetFramePath()
            {
                // Comes first in the sequence so `PointerToString` holds `dwParam1` before any of
                // the calls below dereference it.
                IStatement stat = LMBuilder.CreateAssignmentStatement(null, PointerToString, LMHelp.CreateDerefCompo(Param, "dwParam1"));
                // Despite its name, this sequence becomes the THEN body of the `bRecursive` IF
                // built at the end.
                ISequenceStatement2 elseSeq = LMHelp.CreateSequenceStatement(stat);
                var elemFrames = new List<IVisualElem8>();
                // Walks the flat element list, so frames at any nesting depth get a call.
                foreach (var flatEle in _codeGen._context.AllElementsFlat)
                {
                    // An explicit cast, so an element that does not implement IVisualElem8 throws
                    // InvalidCastException here.
                    IVisualElem8 ele = (IVisualElem8)flatEle.Element;
                    if (ele.IsFrame)
                    {
                        // Frames whose information is not IVisualFrameInfo4 are skipped without a
                        // call.
                        IVisualFrameInfo4 frameInfo = ele.FrameInformation as IVisualFrameInfo4;
                        if (frameInfo != null)
                        {
                            // Frames with zero referenced visualizations match neither branch and
                            // get no call.
                            if (frameInfo.ReferencedVisualizations.Count() > 1) //only a array of dynamically selectable visualizations need this processing
                            {
                                // The call receives, in order, the array instance expression,
                                // `THIS^`, the instance name as a string literal, the dereferenced
                                // path string and `Param^.dwParam2`.
                                IExpression instExp = _codeGen._instanceNameHelp.GetArrayInstanceNameExpr(ele.InstanceName);
                                elseSeq.AddStatement(LMHelp.CreateFunctionCallStatement(_codeGen._context.Identifiers.Visu_FctCallFrameSetPathElementInfo,
                                    instExp, LMHelp.ThisDeref, LMBuilder.CreateLiteralExpression(null, ele.InstanceName),
                                    LMBuilder.CreateDeRefAccessExpression(null, PointerToString), LMHelp.CreateDerefCompo(Param, "dwParam2")));
                            }
                            else if (frameInfo.ReferencedVisualizations.Count() == 1)
                            {
                                elemFrames.Add(ele);
                            }
                        }
                    }
                }
                if (elemFrames.Count > 0)
                {
                    IExpression datasourcesExpr = _codeGen.LMBuilder.CreateCompoAccessExpression(null, _codeGen.LMHelp.CreateVarExpr(Common.GVL_DATASOURCESINTERN), _codeGen.LMHelp.CreateVarExpr("g_Datasources"));
                    // The condition is `defined(...)` on the `g_Datasources` component of
                    // `Common.GVL_DATASOURCESINTERN`, so it is resolved at compile time rather
                    // than at runtime.
                    IExpression condition_2_0 = _codeGen.LMBuilder.CreateDefinedExpression(null, _codeGen.LMBuilder.CreateVariableReference(null, datasourcesExpr));
                    ISequenceStatement2 stat_2 = _codeGen.LMHelp.CreateSequenceStatement();
                    foreach(var frameElem in elemFrames)
                    {
                        IExpression instNameExp = _codeGen._instanceNameHelp.GetArrayInstanceNameExpr(frameElem.InstanceName);
                        stat_2.AddStatement(LMHelp.CreateFunctionCallStatement(_codeGen._context.Identifiers.Visu_FctCallFrameSetPathElementInfo,
                            instNameExp, LMHelp.ThisDeref, LMBuilder.CreateLiteralExpression(null, frameElem.InstanceName),
                            LMBuilder.CreateDeRefAccessExpression(null, PointerToString), LMHelp.CreateDerefCompo(Param, "dwParam2")));
                    }
                    // Appended after all multi-reference calls, so the generated order is the
                    // multi-reference calls in list order followed by the guarded single-reference
                    // block.
                    IStatement stat_1 = _codeGen.LMBuilder.CreatePragmaIfStatement(null, condition_2_0, _codeGen.LMHelp.CreateSequenceStatement(stat_2));
                    elseSeq.AddStatement(stat_1);
                }
                // No ELSE branch exists, so with `bRecursive` false the case performs nothing.
                IStatement ifStat = LMBuilder.CreateIfStatement(null,
                    LMHelp.CreateDerefCompo(Param, "bRecursive"),
                    elseSeq);
                return CreateCase(_elemInfoIdents.SetFramePath, LMHelp.CreateSequenceStatement(ifStat));
            }

            /// <summary>
            /// Builds the NestedEditElement case, which writes the list index of the first element
            /// named "TextInputElement" to `Param^.dwParam1` and sets the return value to ResultOk.
            /// </summary>
            private ICase GetNestedEditElement()
            {
                ICase theCase = null;

                // For any other usage, or when no element matches, null is returned and the caller
                // receives no case.
                if (_codeGen._usage == VisualUsageType.Dialog)
                {
                    IVisualElemList childList = _codeGen._context.VisualElemList;
                    int count = childList.Count;
                    // Every child is checked, including the last one in the list.
                    for (int i = 0; i < count; ++i)
                    {
                        // The comparison is a case-sensitive string match and the index comes from
                        // VisualElemList, not the flat list. For example, a match at position 3
                        // generates `dwParam1 := 3`, and `break` keeps only the first match.
                        if (childList[i].InstanceName.Equals("TextInputElement"))
                        {
                            IStatement stat_1 = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateDerefCompo(Param, "dwParam1"), LMBuilder.CreateLiteralExpression(null, i));
                            IStatement stat_2 = LMBuilder.CreateAssignmentStatement(null, ReturnValue, LMHelp.CreateObjectExpression(_elemInfoIdents.ResultOk));
                            theCase = CreateCase(_elemInfoIdents.NestedEditElement, LMHelp.CreateSequenceStatement(stat_1, stat_2));
                            break;
                        }
                    }
                }
                return theCase;
            }

            /// <summary>
            /// Builds the SetDialogFlags case, which changes the local `flags` from the `ErrorMin`
            /// and `ErrorMax` members of `VisuElems.Visu_InputFlags`, selected by
            /// `Param^.dwParam1`.
            /// </summary>
            private ICase SetDialogFlags()
            {
                ICase theCase = null;

                if (_codeGen._usage == VisualUsageType.Dialog)
                {
                    IExpression visuElemsExp = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("VisuElems"), LMHelp.CreateVarExpr("Visu_InputFlags"));

                    IExpression expr_0_0_2_0 = LMBuilder.CreateCompoAccessExpression(null, visuElemsExp, LMHelp.CreateVarExpr("ErrorMin"));
                    // XOR toggles the `ErrorMin` bits: if they are set in `flags` they are
                    // cleared, otherwise they are set.
                    IExpression expr_0_0_2_1 = LMBuilder.CreateOperatorExpression(null, Operator.XOR, LMHelp.CreateVarExpr("flags"), expr_0_0_2_0);

                    // The XOR result is wrapped in a UDINT/DINT conversion before being assigned
                    // back to `flags`.
                    IExpression expr_0_0_1 = LMHelp.Builder.CreateConversionExpression(null, TypeClass.UDINT, TypeClass.DINT, expr_0_0_2_1);
                    IStatement stat_0_0 = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("flags"), expr_0_0_1);

                    ISequenceStatement2 stat_0 = LMHelp.CreateSequenceStatement();
                    stat_0.AddStatement(stat_0_0);

                    // Same toggle as above, applied to `ErrorMax` for `dwParam1 = 2`.
                    IExpression expr_1_0_2_0 = LMBuilder.CreateCompoAccessExpression(null, visuElemsExp, LMHelp.CreateVarExpr("ErrorMax"));
                    IExpression expr_1_0_2_1 = LMBuilder.CreateOperatorExpression(null, Operator.XOR, LMHelp.CreateVarExpr("flags"), expr_1_0_2_0);

                    IExpression expr_1_0_1 = LMHelp.Builder.CreateConversionExpression(null, TypeClass.UDINT, TypeClass.DINT, expr_1_0_2_1);
                    IStatement stat_1_0 = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("flags"), expr_1_0_1);

                    ISequenceStatement2 stat_1 = LMHelp.CreateSequenceStatement();
                    stat_1.AddStatement(stat_1_0);

                    IStatement stat_2_0_0;
                    IStatement stat_2_0_1;
                    // The profile version decides what `dwParam1 = -1` does. From V35_17 on, both
                    // error bits are cleared with AND NOT, each member converted between DWORD and
                    // UDINT first. Older profiles set both bits with OR instead.
                    if (VisualizationProfileVersions.GE_V35_17)
                    {
                        //CASE 1
                        IExpression exp_2_0_0 = LMBuilder.CreateOperatorExpression(null, Operator.AND,
                            LMHelp.CreateVarExpr("flags"),
                            LMBuilder.CreateOperatorExpression(null, Operator.NOT,
                                LMHelp.Builder.CreateConversionExpression(null, TypeClass.DWORD, TypeClass.UDINT,
                                    LMBuilder.CreateCompoAccessExpression(null, visuElemsExp, LMHelp.CreateVarExpr("ErrorMax")))));
                        // `flags AND NOT ErrorMax` clears exactly the `ErrorMax` bits and leaves
                        // all other bits of `flags` untouched.
                        stat_2_0_0 = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("flags"), exp_2_0_0);

                        //CASE 2
                        IExpression exp_2_0_1 = LMBuilder.CreateOperatorExpression(null, Operator.AND,
                            LMHelp.CreateVarExpr("flags"),
                            LMBuilder.CreateOperatorExpression(null, Operator.NOT,
                                LMHelp.Builder.CreateConversionExpression(null, TypeClass.DWORD, TypeClass.UDINT,
                                    LMBuilder.CreateCompoAccessExpression(null, visuElemsExp, LMHelp.CreateVarExpr("ErrorMin")))));
                        stat_2_0_1 = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("flags"), exp_2_0_1);
                    }
                    else
                    {
                        //CASE 1
                        IExpression exp_2_0_0 = LMBuilder.CreateOperatorExpression(null, Operator.OR,
                            LMHelp.CreateVarExpr("flags"),
                            LMBuilder.CreateCompoAccessExpression(null, visuElemsExp, LMHelp.CreateVarExpr("ErrorMax")));
                        // `flags OR ErrorMax` sets the `ErrorMax` bits; the result goes through
                        // the same UDINT/DINT conversion as the toggle branches.
                        stat_2_0_0 = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("flags"),
                            LMHelp.Builder.CreateConversionExpression(null, TypeClass.UDINT, TypeClass.DINT, exp_2_0_0));
                        
                        //CASE 2
                        IExpression exp_2_0_1 = LMBuilder.CreateOperatorExpression(null, Operator.OR,
                            LMHelp.CreateVarExpr("flags"),
                            LMBuilder.CreateCompoAccessExpression(null, visuElemsExp, LMHelp.CreateVarExpr("ErrorMin")));
                        stat_2_0_1 = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("flags"),
                            LMHelp.Builder.CreateConversionExpression(null, TypeClass.UDINT, TypeClass.DINT, exp_2_0_1));
                    }

                    // `ErrorMin` is handled before `ErrorMax`, regardless of which profile branch
                    // produced the statements.
                    ISequenceStatement2 stat_2 = LMHelp.CreateSequenceStatement();
                    stat_2.AddStatement(stat_2_0_1);
                    stat_2.AddStatement(stat_2_0_0);

                    IExpression cond_1 = LMBuilder.CreateOperatorExpression(null, Operator.Equal, LMHelp.CreateDerefCompo(Param, "dwParam1"), LMHelp.Value_1_Literal);
                    IExpression cond_2 = LMBuilder.CreateOperatorExpression(null, Operator.Equal, LMHelp.CreateDerefCompo(Param, "dwParam1"),
                        LMHelp.Builder.CreateLiteralExpression(null, 2));
                    // The -1 literal is wrapped in a SINT/DINT conversion so it is compared as a
                    // signed value.
                    IExpression cond_3 = LMBuilder.CreateOperatorExpression(null, Operator.Equal, LMHelp.CreateDerefCompo(Param, "dwParam1"),
                        LMHelp.Builder.CreateConversionExpression(null, TypeClass.SINT, TypeClass.DINT,
                            LMHelp.Builder.CreateLiteralExpression(null, -1)));

                    // Generates IF 1 → toggle `ErrorMin`, ELSIF 2 → toggle `ErrorMax`, ELSIF -1 →
                    // clear or set both. Any other `dwParam1` value leaves `flags` unchanged.
                    IStatement if_1 = LMBuilder.CreateIfStatement(null,
                        cond_1,
                        stat_0,
                        LMHelp.CreateSequenceStatement(
                            LMBuilder.CreateIfStatement(null,
                                cond_2,
                                stat_1,
                                LMHelp.CreateSequenceStatement(
                                    LMBuilder.CreateIfStatement(null, cond_3, stat_2)))));

                    theCase = CreateCase(_elemInfoIdents.SetDialogFlags, LMHelp.CreateSequenceStatement(if_1));
                }
                return theCase;
            }

            /// <summary>
            /// Returns `{IF defined(_pInterface^.member)} _pInterface^.member :=
            /// TEMP_STRUCT^.member {END_IF}`, so the copy is compiled only where the interface
            /// actually has that member.
            /// </summary>
            private IStatement GetCheckedAssignmentOptionalMember(string stVariable)
            {
                IExpression exprNewStruct = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr(TEMP_STRUCT), stVariable); //"pTempStruct^.<variable>"
                IExpression exprStErr = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), stVariable); //"_pInterface^.<variable>"
                IStatement stmtAssign = LMBuilder.CreateAssignmentStatement(null, exprStErr, exprNewStruct);
                ISequenceStatement2 seqStat = LMHelp.CreateSequenceStatement(stmtAssign);
                // A second, separate expression for the same member path, used only inside the
                // `defined` condition.
                IExpression refStErr = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), stVariable);
                // The builder result is cast to IDefinedExpression; a different return type would
                // throw InvalidCastException here.
                IDefinedExpression definedExpr = (IDefinedExpression)LMBuilder.CreateDefinedExpression(null, LMBuilder.CreateVariableReference(null, refStErr));

                return LMBuilder.CreatePragmaIfStatement(null, LMHelp.Duplicate(definedExpr), seqStat);
            }
        }
    }
}
