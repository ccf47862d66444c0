/*
 * Wraps a visualization element's paint call in generated code that can draw the element with a
 * greyed "deactive" look, check user access, and add performance measurement calls around element
 * methods. PaintStatementWithDeactiveLook is the central builder: it uses GetProjectToUse to find
 * the application behind the visualization, then reads the visual manager's settings to decide
 * whether greying is wanted. The remaining helpers work on the same generated language-model
 * statements: they add measurement calls, wrap a call in start/end measurement, and pick out a
 * method's input variables by position.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utils;
using System.Diagnostics;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	internal partial class CodeGenerationVisu
	{
        /// <summary>
        /// Returns a new sequence and never changes call or elemAccess in place. The result takes
        /// one of four shapes: the bare call, the call under a visibility check, the full greying
        /// logic, or that logic under further checks. bWithUserManagement adds access checks that
        /// use LOOP_VAR, so the generated code must sit where that variable is in scope.
        /// </summary>
        private ISequenceStatement2 PaintStatementWithDeactiveLook(IStatement call, IExpression elemAccess, bool bWithUserManagement)
        {
            ISequenceStatement2 seq = LMHelp.CreateSequenceStatement();

            // The type of _pdata.dwParam1 depends on the compiler version. Both conversions to and
            // from BOOL below use it, so a change here must stay consistent in both places.
            TypeClass typeClass = TypeClass.T_POINTER;
            if (!CompilerVersions.GE_V35_5)
            {
                typeClass = TypeClass.T_DWORD;
            }

            //by default we show the element look grayed, because this is standard ELREVIA and support bugreport 84432
            bool showLookGreyed = true;
            bool useLegacyVisuCode22025 = false;
            Guid applicationGuid = Guid.Empty;
            int iProjectHandleToUse;
            // An empty appGuid means no application was resolved. That sends the code to the else
            // branch below, not to the visual manager lookup.
            GetProjectToUse(out applicationGuid, out iProjectHandleToUse);

            if (applicationGuid != Guid.Empty)
            {
                IVisualManagerObject visuManager = Utilities.FindAccordingVisualManager(iProjectHandleToUse, applicationGuid);
                // If no visual manager is found, or its settings do not implement
                // IVisualManagerViewSettings13, showLookGreyed stays at its default of true.
                if (visuManager != null && visuManager.ViewSettings is IVisualManagerViewSettings13)
                    showLookGreyed = ((IVisualManagerViewSettings13)visuManager.ViewSettings).PaintDeactiveElementsGrayedOut;
            }
            else //if no application is used then we use ALWAYS the legacy bug of ELREVIA V3 24579
            {
                showLookGreyed = true;
                useLegacyVisuCode22025 = true;
            }

            //still here among deactivated elements set the look gray set the "glitter"/grey look is the element is deactive
            if (showLookGreyed)
            {
                // The generated code asks the element itself whether it should be drawn
                // deactivated. It sets iRequestedInfo, sets dwParam1 to FALSE, then calls
                // ElementInfo with a reference to _pdata. The element writes its answer back into
                // dwParam1.
                _visuFb.DeclareVariable(VarInfo.Create("_pdata", "VisuElems.Visu_StructElementInfo"));
                var memberAccess = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("_pdata"), LMHelp.CreateVarExpr("iRequestedInfo"));
                var fbAccess = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("VisuElems"), LMHelp.CreateVarExpr("VISU_ELEMINFO_GET_DRAW_DEACTIVATED"));
                var assignStatement = LMBuilder.CreateAssignmentStatement(null, memberAccess, fbAccess);

                var paramAccess = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("_pdata"), LMHelp.CreateVarExpr("dwParam1"));
                // dwParam1 is reset to FALSE before the query, so an element that does not answer
                // leaves it FALSE. That means normal painting.
                var literalExpr = LMHelp.Builder.CreateConversionExpression(null, TypeClass.T_BOOL, typeClass, LMBuilder.CreateLiteralExpression(null, false));
                var assignStatement2 = LMBuilder.CreateAssignmentStatement(null, paramAccess, literalExpr);

                // The ElementInfo call must run after both assignments and before rootIfSeq reads
                // dwParam1. The order of the additions to computationSeq below guarantees this.
                var callMeasurementSeq = LMHelp.CreateMethodCallStatement(elemAccess, "ElementInfo", LMBuilder.CreateOperatorExpression(null, Operator.Ref, LMHelp.CreateVarExpr("_pdata")));

                IExpression currentUserCondition;
                // With user management, the element is greyed if the user lacks input access or
                // the element reports it is deactivated. For example, with input access and
                // dwParam1 FALSE, the condition is FALSE OR FALSE, so the element is painted
                // normally.
                if (bWithUserManagement)
                {
                    var acNo1 = LMHelp.CreateFunctionCallExpression("HasInputAccess", LMBuilder.CreateLiteralExpression(null, -1L), LMHelp.CreateVarExpr(LOOP_VAR));
                    var left1 = LMBuilder.CreateOperatorExpression(null, Operator.Not, acNo1);
                    var right1 = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("_pdata"), LMHelp.CreateVarExpr("dwParam1"));
                    var convertRight1 = LMHelp.Builder.CreateConversionExpression(null, typeClass, TypeClass.T_BOOL, right1);

                    currentUserCondition = LMBuilder.CreateOperatorExpression(null, Operator.Or, left1, convertRight1);
                }
                else
                {
                    var right1 = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("_pdata"), LMHelp.CreateVarExpr("dwParam1"));
                    currentUserCondition = LMHelp.Builder.CreateConversionExpression(null, typeClass, TypeClass.T_BOOL, right1);
                }

                #region CASE FOR ELEMENT DEACTIVE AND PAINTED GRAYED

                ISequenceStatement2 ifSeqLook = LMHelp.CreateSequenceStatement();

                var ttstub = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("_pCurrentClientData"), LMHelp.CreateVarExpr("GlobalData"));
                var memberstub = LMBuilder.CreateCompoAccessExpression(null, ttstub, LMHelp.CreateVarExpr("DrawingContext"));

                // The two statements set the drawing context's deactive look to TRUE before the
                // paint and back to FALSE after it. Statement2 may be replaced below by a
                // conditional restore.
                IStatement deactivateParentLookStatement = LMHelp.CreateFunctionCallStatement("_pCurrentClientData^.GlobalData.DrawingContext.SetElementLookDeactive", LMBuilder.CreateLiteralExpression(null, true));
                IStatement deactivateParentLookStatement2 = LMHelp.CreateFunctionCallStatement("_pCurrentClientData^.GlobalData.DrawingContext.SetElementLookDeactive", LMBuilder.CreateLiteralExpression(null, false));

                //for children
                if (CompilerVersions.GE_V35_11)
                {
                    var getCallDeactiveLook = LMHelp.CreateFunctionCallExpression("_pCurrentClientData^.GlobalData.DrawingContext.GetElementLookDeactive");

                    // On newer compilers the generated code first saves the current deactive look
                    // into DEACTIVEPARENT_LOOK. If an enclosing element had already set it to
                    // TRUE, the look stays TRUE after this element paints, so nested children keep
                    // the greyed look.
                    IStatement saveDeactiveLookForChildsPaint = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr(DEACTIVEPARENT_LOOK), getCallDeactiveLook);
                    ifSeqLook.AddStatement(saveDeactiveLookForChildsPaint);

                    var restoreSeq = LMHelp.CreateSequenceStatement();
                    restoreSeq.AddStatement(deactivateParentLookStatement2);

                    // The reset to FALSE happens only when the saved value was FALSE. This
                    // replaces the unconditional reset, so the order save, set, paint, conditional
                    // restore must be kept.
                    var restoreCond = LMBuilder.CreateOperatorExpression(null, Operator.Equal, LMHelp.CreateVarExpr(DEACTIVEPARENT_LOOK), LMBuilder.CreateLiteralExpression(null, false));
                    deactivateParentLookStatement2 = LMBuilder.CreateIfStatement(null, restoreCond, restoreSeq);
                }

                ifSeqLook.AddStatement(deactivateParentLookStatement); //Paint the deactive look
                ifSeqLook.AddStatement(call); //Paint the element
                ifSeqLook.AddStatement(deactivateParentLookStatement2); //for Backup Look

                #endregion

                var callStatementSeq = LMHelp.CreateSequenceStatement();
                callStatementSeq.AddStatement(call);

                var rootIfSeq = LMHelp.CreateSequenceStatement();
                // This produces IF condition THEN set look, paint, restore ELSE plain paint. The
                // same call statement appears in both branches.
                rootIfSeq.AddStatement(LMBuilder.CreateIfStatement(null, currentUserCondition, ifSeqLook, callStatementSeq));

                IStatement computationSeq = LMHelp.CreateSequenceStatement();
                ((ISequenceStatement)computationSeq).AddStatement(assignStatement);
                ((ISequenceStatement)computationSeq).AddStatement(assignStatement2);
                ((ISequenceStatement)computationSeq).AddStatement(callMeasurementSeq);
                ((ISequenceStatement)computationSeq).AddStatement(rootIfSeq);

                // Without user management and without the legacy flag, the greying logic is
                // returned unwrapped and the steps below are skipped.
                if (!bWithUserManagement && !useLegacyVisuCode22025)
                {
                    ((ISequenceStatement)seq).AddStatement(computationSeq);

                    return seq;
                }


                IStatement finalComputationStatement = computationSeq;

                if (bWithUserManagement)
                {
                    // With user management, the whole query-and-paint block runs only if
                    // HasVisibilityAccess succeeds, so an element the user may not see is not
                    // painted at all.
                    var accessId = LMHelp.CreateFunctionCallExpression("HasVisibilityAccess", LMBuilder.CreateLiteralExpression(null, -1L), LMHelp.CreateVarExpr(LOOP_VAR));
                    finalComputationStatement = LMBuilder.CreateIfStatement(null, accessId, (ISequenceStatement2)computationSeq);
                }

                if (useLegacyVisuCode22025) //if no application is set then we take the bad version to be default conform with bugreport: 84432 we use the officially contact bug from FENVAVEL or CFW
                {
                    var OkCondition = LMBuilder.CreatePragmaOperatorExpression(null, Operator.Not, LMHelp.CreateCheckAllPoolObjectsDefined(), null);

                    IExpression condition = LMBuilder.CreateOperatorExpression(null, Operator.Equal,
                        LMHelp.CreateObjectExpression("Visu__VisualManager__GVL__3.g_bPaintDeactiveElementsGrayedOut"),
                        LMBuilder.CreateLiteralExpression(null, true));

                    var seq2 = LMHelp.CreateSequenceStatement();
                    seq2.AddStatement(finalComputationStatement);

                    var seqWithoutCheck = LMHelp.CreateSequenceStatement();
                    seqWithoutCheck.AddStatement(call);

                    finalComputationStatement = LMBuilder.CreateIfStatement(null, condition, seq2, seqWithoutCheck);

                    var seq3 = LMHelp.CreateSequenceStatement();
                    seq3.AddStatement(finalComputationStatement);

                    finalComputationStatement = LMBuilder.CreatePragmaIfStatement(null, OkCondition, seq3, null);
                }



                ((ISequenceStatement)seq).AddStatement(finalComputationStatement);
            }
            else if (!bWithUserManagement)
            {
                ((ISequenceStatement)seq).AddStatement(call);
            }
            else
            {
                // When greying is off but user management is on, the call is only guarded by
                // HasVisibilityAccess, with no element query.
                var accessId = LMHelp.CreateFunctionCallExpression("HasVisibilityAccess", LMBuilder.CreateLiteralExpression(null, -1L), LMHelp.CreateVarExpr(LOOP_VAR));
                var callWithAccessStatementSeq = LMHelp.CreateSequenceStatement();
                callWithAccessStatementSeq.AddStatement(call);
                ((ISequenceStatement)seq).AddStatement(LMBuilder.CreateIfStatement(null, accessId, callWithAccessStatementSeq));
            }

            return seq;
        }

        /// <summary>
        /// Both outputs are always assigned. appGuid may be Guid.Empty when the lookup finds no
        /// application, which PaintStatementWithDeactiveLook treats as its legacy case.
        /// </summary>
        private void GetProjectToUse(out Guid appGuid, out int iProjectHandleToUse)
        {
            var visuObj = _context.VisualObject;
            var visuMetaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(visuObj.MetaObject.ProjectHandle, visuObj.MetaObject.ObjectGuid);
            // A visualization with no parent object is looked up against the primary project's
            // single application. Otherwise the application is resolved from the visualization's
            // own project and object Guid.
            if (visuMetaObject.ParentObjectGuid == Guid.Empty)
            {
                iProjectHandleToUse = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                appGuid = Utilities.GetSingleApplicationGuid(iProjectHandleToUse);
            }
            else
            {
                iProjectHandleToUse = visuObj.MetaObject.ProjectHandle;
                appGuid = Utilities.GetApplicationGuid(iProjectHandleToUse, visuObj.MetaObject.ObjectGuid);
            }
        }

        /// <summary>
        /// Appends one call to methodName with a DUP of the this-dereference, the literal 2 and
        /// methodIdent. The asserts only act in debug builds.
        /// </summary>
        void AddMethodMeasurementCall(ISequenceStatement2 sequence, string methodName, int methodIdent)
        {
            Debug.Assert(sequence != null, "sequence != null");
            Debug.Assert(methodName != null, "methodName != null");

            sequence.AddStatement(LMHelp.CreateFunctionCallStatement(methodName,
                this.DUP<IExpression>(LMHelp.ThisDeref),
                LMBuilder.CreateLiteralExpression(null, 2L),
                LMBuilder.CreateLiteralExpression(null, (long)methodIdent)));
        }

        /// <summary>
        /// Replaces call with a sequence of VisuPerformanceMeasurementStart, the original call, and
        /// VisuPerformanceMeasurementEnd. Each gets a DUP of elemAccess, the literal 1 and
        /// methodIdent. Calling this twice nests two measurement pairs.
        /// </summary>
        void ReplaceElementCallByMeasuredCall(IExpression elemAccess, int methodIdent, ref IStatement call)
        {
            Debug.Assert(elemAccess != null, "elemAccess != null");
            Debug.Assert(call != null, "call != null");

            var seq = LMHelp.CreateSequenceStatement();

            seq.AddStatement(LMHelp.CreateFunctionCallStatement("VisuPerformanceMeasurementStart",
                this.DUP<IExpression>(elemAccess),
                LMBuilder.CreateLiteralExpression(null, 1L),
                LMBuilder.CreateLiteralExpression(null, (long)methodIdent)));

            seq.AddStatement(call);

            seq.AddStatement(LMHelp.CreateFunctionCallStatement("VisuPerformanceMeasurementEnd",
                this.DUP<IExpression>(elemAccess),
                LMBuilder.CreateLiteralExpression(null, 1L),
                LMBuilder.CreateLiteralExpression(null, (long)methodIdent)));

            // The ref parameter is how the caller receives the wrapped statement. Any later use of
            // call refers to the measured sequence.
            call = seq;
        }

        /// <summary>
        /// Yields lazily, in the order of method.Variables, a variable expression for each variable
        /// whose vartype is Operator.Input. Other variables are skipped.
        /// </summary>
        IEnumerable<IExpression> MethodInputArguments(Method method)
        {
            Debug.Assert(method != null, "method != null");

            foreach (var v in method.Variables)
            {
                if (v.vartype == Operator.Input)
                    yield return LMHelp.CreateVarExpr(v.name);
            }
        }
        /// <summary>
        /// The index is zero-based over input variables only. For inputs a, b and c, index 1
        /// returns b, while index 3 or a negative index runs through the loop and returns null.
        /// </summary>
        IExpression GetNthInputArgument(Method method, int index)
        {
            Debug.Assert(method != null, "method != null");

            int i = 0;
            foreach (var arg in MethodInputArguments(method))
            {
                if (i == index)
                    return arg;
                ++i;
            }

            return null;
        }
    }
}
