/*
 * Generates the statement sequence that paints a visualization's background and its static
 * elements. The paint method gets three temporaries: a point, a flags DWORD and a background
 * structure. The generated code fills the structure with the bitmap name and size, draw flags,
 * client data, background colour and the static-element command buffer, then calls a draw function
 * with a reference to it. Compiler and profile version flags pick between older and newer forms of
 * several statements. GenerateTopLayerExpression supplies the extra argument for the newer draw
 * function.
 */
using System;
using PELTELOR.ElreVia.Core;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration {
    /// <summary>
    /// This class produces all source code needed by the visualization framework.
    /// </summary>
    internal partial class CodeGenerationVisu {

        #region Code Gen

        /// <summary>
        /// Builds the background-painting statements for paintMethod and returns them as one
        /// sequence, which is empty when there are no background settings. Callers must supply a
        /// non-null method and must have set ClientDataPtr and BackgroundClientIndexVar. The
        /// asserts only check this in debug builds. paintMethod must have at least one input
        /// argument, because it is copied into dwFlags.
        /// </summary>
        private IStatement GeneratePaintBackgroundCode(Method paintMethod) {
            Debug.Assert(paintMethod != null, "paintMethod != null");
            Debug.Assert(VisuFbBaseClassMember.ClientDataPtr != null, "VisuFbBaseClassMember.ClientDataPtr != null");
            Debug.Assert(VisuFbBaseClassMember.BackgroundClientIndexVar != null, "VisuFbBaseClassMember.BackgroundClientIndexVar != null");

            // VAR
            //     ptTemp: Visuheader.VisuElemStructures.VISUSTRUCT_POINT;
            //     dwBgFlagsTemp: DWORD;
            //     dwBgStructTemp: Visuheader.VisuElemStructures.VISUELEM_STRUCT_BACKGROUND_AND_STATIC_ELEMENT_DRAWING;
            // END_VAR

            paintMethod.DeclareVariable(VarInfo.Create(TEMP_POINT_VAR, _context.Identifiers.VisuStructPoint));
            // All three temporaries are declared before the early return, so paintMethod gets them
            // even when no background code follows.
            paintMethod.DeclareVariable(VarInfo.Create(TEMP_BACKGROUND_FLAGS_VAR, "DWORD"));
            paintMethod.DeclareVariable(VarInfo.Create(TEMP_BACKGROUND_VAR, _context.Identifiers.VisuStructBackgroundAndStaticElementDrawing));

            ISequenceStatement paintBackgroundStatement = LMHelp.CreateSequenceStatement();

            IVisualElemList3 vlst3;
            IBackgroundSettings background;

            // get background
            vlst3 = _context.VisualElemList as IVisualElemList3;
            // A list that does not implement IVisualElemList3 gives a null background, which leads
            // to the early return below.
            background = (vlst3 != null ? vlst3.Background : null);

            if (background == null) {
                return paintBackgroundStatement;
            }

            // IF user bitmap exists THEN
            //   ptTemp.VISUSTRUCT_POINT.iX := bitmaprect.width;
            //   ptTemp.VISUSTRUCT_POINT.iY := bitmaprect.height;
            // >
            // If no bitmap found, the rect width and height stay 0, because the attribute members of VISUELEM_STRUCT_BACKGROUND_AND_STATIC_ELEMENT_DRAWING are already initialized with 0.

            #region "  IF user bitmap exists THEN "

            string imageId = (background.UseBackgroundBitmap ? background.BackgroundBitmapId : null);

            // imageId is null when the bitmap is switched off, so the size step is skipped both
            // for that case and for an empty ID.
            if (!String.IsNullOrEmpty(imageId)) {
                Size? imageSize;
                // From compiler version 3.5.9 on, the intrinsic image size is used; older versions
                // use the other helper. Either one can return null, and then no size assignment is
                // emitted.
                if (CompilerVersions.GE_V35_9) {
                    imageSize = Utilities.GetIntrinsicImageSizeIfPossible(imageId, _context.VisualObject.MetaObject.ProjectHandle, _context.VisualObject.MetaObject.ObjectGuid);
                }
                else {
                    imageSize = Utilities.GetImageSizeIfPossible(imageId, _context.VisualObject.MetaObject.ProjectHandle, _context.VisualObject.MetaObject.ObjectGuid);
                }
                if (imageSize != null) {
                    // Width and height are emitted as long literals into the iX and iY components
                    // of the point temporary.
                    paintBackgroundStatement.AddStatement(LMHelp.CreateAssignStatementLiteral2Compo(TEMP_POINT_VAR, "iX", LMBuilder.CreateLiteralExpression(null, (long)imageSize.Value.Width), Operator.Assign));
                    paintBackgroundStatement.AddStatement(LMHelp.CreateAssignStatementLiteral2Compo(TEMP_POINT_VAR, "iY", LMBuilder.CreateLiteralExpression(null, (long)imageSize.Value.Height), Operator.Assign));
                }
            }

            #endregion // "  IF user bitmap exists THEN "

            // dwBgFlagsTemp := <fixed draw block flag>;
            var dwBgFlagsTemp_Expr_1_N = LMHelp.CreateVarExpr(TEMP_BACKGROUND_FLAGS_VAR);
            // This plain assignment must come before the optional OR below, so that the OR
            // combines with a defined value.
            paintBackgroundStatement.AddStatement(LMBuilder.CreateAssignmentStatement(null, dwBgFlagsTemp_Expr_1_N, LMHelp.CreateObjectExpression(_context.Identifiers.Visu_Dbf_Fixed)));

            #region "  IF NOT useBackgroundColor THEN "

            // When the background colour is unused, the final flags are the fixed flag ORed with
            // the no-background-colour flag. Otherwise they are the fixed flag alone.
            if (!background.UseBackgroundColor) {
                // dwBgFlagsTemp := dwBgFlagsTemp OR Visuheader.VisuElemStructures.VISUELEM_DRAW_BLOCK_FLAG_NO_BG_COLOR;
                var rightOpnd = LMBuilder.CreateOperatorExpression(null, Operator.Or, DUP(dwBgFlagsTemp_Expr_1_N), LMHelp.CreateObjectExpression(_context.Identifiers.Visu_Dbf_NoBgColor));
                paintBackgroundStatement.AddStatement(LMBuilder.CreateAssignmentStatement(null, DUP(dwBgFlagsTemp_Expr_1_N), rightOpnd));
            }

            #endregion // "  IF NOT useBackgroundColor THEN "

            #region "  set client data "

            // This variable expression serves as the base for every component access below, and
            // each access duplicates it.
            var tempStructVar = LMHelp.CreateVarExpr(TEMP_BACKGROUND_VAR);

            // dwBgStructTemp.pClientData := <client data pointer>;
            var memberAccess = LMBuilder.CreateCompoAccessExpression(null, DUP(tempStructVar), LMHelp.CreateVarExpr("pClientData"));
            paintBackgroundStatement.AddStatement(LMBuilder.CreateAssignmentStatement(null, memberAccess, LMHelp.CreateVarExpr(VisuFbBaseClassMember.ClientDataPtr)));

            // dwBgStructTemp.diDoPaintFlagClientIndex := <background client index>;
            memberAccess = LMBuilder.CreateCompoAccessExpression(null, DUP(tempStructVar), LMHelp.CreateVarExpr("diDoPaintFlagClientIndex"));
            paintBackgroundStatement.AddStatement(LMBuilder.CreateAssignmentStatement(null, memberAccess, LMHelp.CreateVarExpr(VisuFbBaseClassMember.BackgroundClientIndexVar)));

            // dwBgStructTemp.visu := THIS^;
            memberAccess = LMBuilder.CreateCompoAccessExpression(null, DUP(tempStructVar), LMHelp.CreateVarExpr("visu"));
            paintBackgroundStatement.AddStatement(LMBuilder.CreateAssignmentStatement(null, memberAccess, LMHelp.ThisDeref));
            #endregion // "  set client data "

            // dwBgStructTemp.stBmp :=
            memberAccess = LMBuilder.CreateCompoAccessExpression(null, DUP(tempStructVar), LMHelp.CreateVarExpr("stBmp"));
            // With no bitmap in use, stBmp receives an empty string literal.
            paintBackgroundStatement.AddStatement(LMBuilder.CreateAssignmentStatement(null, memberAccess, LMBuilder.CreateLiteralExpression(null, imageId ?? String.Empty)));

            // dwBgStructTemp.ptBmpSize := ptTemp;
            memberAccess = LMBuilder.CreateCompoAccessExpression(null, DUP(tempStructVar), LMHelp.CreateVarExpr("ptBmpSize"));
            // The point is copied after its iX and iY assignments, so ptBmpSize gets the image
            // size, or zeros when no size was emitted.
            paintBackgroundStatement.AddStatement(LMBuilder.CreateAssignmentStatement(null, memberAccess, LMHelp.CreateVarExpr(TEMP_POINT_VAR)));

            // dwBgStructTemp.dwBmpFlags := dwBgFlagsTemp;
            memberAccess = LMBuilder.CreateCompoAccessExpression(null, DUP(tempStructVar), LMHelp.CreateVarExpr("dwBmpFlags"));
            // This follows both flag statements, so the structure receives the combined flags.
            paintBackgroundStatement.AddStatement(LMBuilder.CreateAssignmentStatement(null, memberAccess, DUP(dwBgFlagsTemp_Expr_1_N)));

            // dwBgStructTemp.dwBgColor := background.BackgroundColor;
            memberAccess = LMBuilder.CreateCompoAccessExpression(null, DUP(tempStructVar), LMHelp.CreateVarExpr("dwBgColor"));
            var bgSettings2 = background as IBackgroundSettings2;
            // The named-colour path needs compiler version 3.5.5 or later, settings that implement
            // IBackgroundSettings2, and a non-null value that NamedColorHelper recognises as a
            // named colour. Every other case falls back to the plain RGB literal.
            if (CompilerVersions.GE_V35_5 && bgSettings2 != null && bgSettings2.NamedBackgroundColor != null && NamedColorHelper.IsNamedColor(bgSettings2.NamedBackgroundColor)) {
                object[] namedColorTable = (object[])bgSettings2.NamedBackgroundColor;
                // Casting the ARGB int through uint keeps the literal non-negative. For example,
                // ARGB 0xFF0000FF is negative as an int but becomes 4278190335.
                long color = (uint)NamedColorHelper.GetColor(namedColorTable).ToArgb();
                string id = NamedColorHelper.GetCanonicalName(namedColorTable);
                var literalColorExpr = LMHelp.Builder.CreateLiteralExpression(null, color);
                var idExpr = StylesNamedObjectsHelper.GetNamedObjectIdentifierExpr(id, true, LMHelp);
                var colorExpr = LMBuilder.CreateVariableReference(null, DUP(idExpr));
                var assignIdToBgColorStmt = LMBuilder.CreateAssignmentStatement(null, DUP(memberAccess), idExpr);
                var assignLiteralColorToBgColorStmt = LMBuilder.CreateAssignmentStatement(null, DUP(memberAccess), literalColorExpr);
                IStatement warningExpr;
                // From compiler version 3.5.8 on, the warning carries a source position flagged as
                // the visualization's background colour. Older versions pass no position.
                if (CompilerVersions.GE_V35_8) {
                    VisualSourcePosition visualSourcePosition = new VisualSourcePosition();
                    visualSourcePosition.VisuBackground = true;
                    visualSourcePosition.IsVisuBackgroundColor = true;
                    var position = LMBuilder.CreateExprementPosition(visualSourcePosition.Position);
                    warningExpr = LanguageModelUtils.CreateStyleEntryNotExistingWarning(this.LMHelp, id, position);
                }
                else {
                    warningExpr = LanguageModelUtils.CreateStyleEntryNotExistingWarning(this.LMHelp, id, null);
                }
                IStatement pragmaIfExpr = LMBuilder.CreatePragmaIfStatement(null, colorExpr, LMHelp.CreateSequenceStatement(assignIdToBgColorStmt), LMHelp.CreateSequenceStatement(warningExpr, assignLiteralColorToBgColorStmt));
                paintBackgroundStatement.AddStatement(pragmaIfExpr);
            }
            else {
                uint rgb;
                if (CompilerVersions.GE_V35_6) {
                    // Example with BackgroundColor 0xAA123456: version 3.5.6 or later forces the
                    // alpha byte and yields 0xFF123456, while older versions clear it and yield
                    // 0x00123456.
                    rgb = (uint)((uint)background.BackgroundColor | 0xFF000000);
                }
                else {
                    rgb = (uint)((uint)background.BackgroundColor & 0x00FFFFFF);
                }
                paintBackgroundStatement.AddStatement(LMBuilder.CreateAssignmentStatement(null, memberAccess, LMBuilder.CreateLiteralExpression(null, (long)rgb)));
            }

            // The suffix stays empty for the primary project. Other projects use their escaped
            // project ID, so the global names below differ per project.
            string projectIdSuffix = APEnvironment.Engine.Projects.GetProjectByHandle(_context.VisualObject.MetaObject.ProjectHandle).Id;
            if (APEnvironment.Engine.Projects.PrimaryProject.Handle == _context.VisualObject.MetaObject.ProjectHandle) {
                projectIdSuffix = String.Empty;
            }
            else {
                projectIdSuffix = VisuUtilities.LanguageModelUtils.EscapeProjectId(projectIdSuffix);
            }
            // Example: an object named "MainVisu" in the primary project gives "g_arrmainvisu" and
            // "g_udimainvisuCommandCount". In any other project, the escaped ID goes between the
            // lowercased name and "CommandCount".
            string sg_VarName =
                "g_arr" + _context.VisualObject.MetaObject.Name.ToLowerInvariant() + projectIdSuffix;
            string sg_CountVarName =
                "g_udi" + _context.VisualObject.MetaObject.Name.ToLowerInvariant() + projectIdSuffix + "CommandCount";

            // Both globals are addressed as components of __StaticElementDrawingCommandsGVL.
            var sg_VarExpr = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("__StaticElementDrawingCommandsGVL"), LMHelp.CreateVarExpr(sg_VarName));
            var sg_CountVarExpr = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("__StaticElementDrawingCommandsGVL"), LMHelp.CreateVarExpr(sg_CountVarName));

            // assign global variable to structure if visuelements are present
            bool visuElementsPresent = vlst3.Count < _context.VisualObject.VisualElemList.Count;

            List<IStatement> assignCheckAllPoolObjectsDefinedStatements = new List<IStatement>();
            // Without elements, pArrStaticElementBuffer, udiCommandSize and udiCommandCount all
            // get the literal 0 instead of the address, SIZEOF and count of the global array.
            IExpression pArrStaticElementBufferValueExpr = visuElementsPresent ? (IExpression)LMBuilder.CreateOperatorExpression(null, Operator.Reference, DUP(sg_VarExpr)) : LMHelp.Value_0_Literal;

            var memberAccess2 = LMBuilder.CreateCompoAccessExpression(null, DUP(tempStructVar), LMHelp.CreateVarExpr("pArrStaticElementBuffer"));
            assignCheckAllPoolObjectsDefinedStatements.Add(LMBuilder.CreateAssignmentStatement(null, memberAccess2, pArrStaticElementBufferValueExpr));

            // dwBgStructTemp.udiCommandSize := 
            memberAccess2 = LMBuilder.CreateCompoAccessExpression(null, DUP(tempStructVar), LMHelp.CreateVarExpr("udiCommandSize"));
            IExpression udiCommandSizeValueExpr = visuElementsPresent ? (IExpression)LMBuilder.CreateOperatorExpression(null, Operator.Sizeof, DUP(sg_VarExpr)) : LMHelp.Value_0_Literal;

            assignCheckAllPoolObjectsDefinedStatements.Add(LMBuilder.CreateAssignmentStatement(null, memberAccess2, udiCommandSizeValueExpr));
            memberAccess2 = LMBuilder.CreateCompoAccessExpression(null, DUP(tempStructVar), LMHelp.CreateVarExpr("udiCommandCount"));
            IExpression udiCommandCountValueExpr = visuElementsPresent ? (IExpression)DUP(sg_CountVarExpr) : LMHelp.Value_0_Literal;
            assignCheckAllPoolObjectsDefinedStatements.Add(LMBuilder.CreateAssignmentStatement(null, memberAccess2, udiCommandCountValueExpr));

            // insert assignment statements within pragma check_all_pool_objects_defined 
            IExpression operatorPragma = LMBuilder.CreatePragmaOperatorExpression(null, Operator.Defined, LMHelp.CreateCheckAllPoolObjectsDefined(), null);
            IStatement pragmaIf = LMBuilder.CreatePragmaIfStatement(null, operatorPragma, LMBuilder.CreateSequenceStatement(null, assignCheckAllPoolObjectsDefinedStatements), null);
            paintBackgroundStatement.AddStatement(pragmaIf);

            // first input argument of the paint method
            var visuPaintBackgroundVarExpr = GetNthInputArgument(paintMethod, 0);

            // GetNthInputArgument with index 0 must find a first input on paintMethod.
            Debug.Assert(visuPaintBackgroundVarExpr != null, "paramVar != null");

            // dwBgStructTemp.dwFlags := <first input argument>;
            memberAccess = LMBuilder.CreateCompoAccessExpression(null, DUP(tempStructVar), LMHelp.CreateVarExpr("dwFlags"));
            // The paint method's first input argument is passed through as the structure's
            // dwFlags.
            paintBackgroundStatement.AddStatement(LMBuilder.CreateAssignmentStatement(null, memberAccess, visuPaintBackgroundVarExpr));

            // VISU_FctDrawBackgroundAndStaticElements(<reference to dwBgStructTemp>);
            var cs = LMHelp.CreateFunctionCallStatement(_context.Identifiers.Visu_FctDrawBackgroundAndStaticElements,
                LMBuilder.CreateOperatorExpression(null, Operator.Reference, DUP(tempStructVar)));
            // From compiler version 3.5.2 on, a call is emitted only when overlay generation is
            // off or the profile is older than 3.5.16. With overlay generation on and profile
            // 3.5.16 or later, no draw call is added. Older compilers always get the one-argument
            // call.
            if (CompilerVersions.GE_V35_2) {
                if (!Utilities.GenerateOverlayVisu || !VisualizationProfileVersions.GE_V35_16) {
                    var topLayerExpr = GenerateTopLayerExpression();
                    var wcs = LMHelp.CreateFunctionCallStatement(_context.Identifiers.Visu_FctDrawBackgroundAndStaticElements2, LMBuilder.CreateOperatorExpression(null, Operator.Reference, DUP(tempStructVar)), topLayerExpr);
                    IDefinedExpression definedExpr = (IDefinedExpression)LMBuilder.CreateDefinedExpression(null, LMBuilder.CreatePouReference(null, LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("VisuElems"), LMHelp.CreateVarExpr("Visu_FctDrawBackgroundAndStaticElements2"))));
                    IStatement pragmaIfExpr = LMBuilder.CreatePragmaIfStatement(null, definedExpr, LMHelp.CreateSequenceStatement(wcs), LMHelp.CreateSequenceStatement(cs));
                    paintBackgroundStatement.AddStatement(pragmaIfExpr);
                }
            }
            else {
                paintBackgroundStatement.AddStatement(cs);
            }
            return paintBackgroundStatement;
        }

        /// <summary>
        /// Supplies the second argument for the two-argument draw call. Dialog visualizations on
        /// compiler version 3.5.15 or later get the literal FALSE. Every other case gets _visParent
        /// combined by BitOr with the literal 0.
        /// </summary>
        private IExpression GenerateTopLayerExpression() {
            if (Utilities.IsDialogVisualization(this._usage) && CompilerVersions.GE_V35_15) {
                return LMHelp.Value_FALSE_Literal;
            }
            else {
                return LMBuilder.CreateOperatorExpression(null, Operator.BitOr, LMHelp.CreateVarExpr("_visParent"), LMBuilder.CreateLiteralExpression(null, 0L));
            }
        }

        #endregion
    }
}
