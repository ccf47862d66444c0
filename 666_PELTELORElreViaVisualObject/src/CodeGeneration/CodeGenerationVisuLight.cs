using System;
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Written from its caller (the visual object's language model) and the light target's program (Visu_Prg in
    /// TargetVisuLightHelper): the code generation that replaces the normal one when the visualization manager is
    /// a light target visualization. It writes the block <c>name__vis</c> from the light template (ITargetVisuLight),
    /// with the visualization's interface and the two methods Visu_Prg calls: Initialize(hdc, 0) once, and
    /// Paint(hdc, 0) for a start visualization or Paint(hDisplayContext, 1) from a frame. Paint draws every element
    /// with the helper's element code, which passes on <c>hDisplayContext</c> and the locals declared here.
    /// </summary>
    internal class CodeGenerationVisuLight
    {
        private const string METHOD_INITIALIZE = "Initialize";
        private const string METHOD_PAINT = "Paint";
        private const string DISPLAY_CONTEXT = "hDisplayContext";
        private const string IN_FRAME = "iInFrame";
        /// <summary>
        /// The display context handle as the light library's SysTypes name it (Visu_Prg reads its results as
        /// TVL.SysTypes.RTS_IEC_RESULT). Inferred: no file names the handle's type.
        /// </summary>
        private const string DISPLAY_CONTEXT_TYPE = "TVL.SysTypes.RTS_IEC_HANDLE";
        /// <summary>
        /// The point array Visu_Prg declares when the target gives no polygon or polyline limits.
        /// </summary>
        private const int DEFAULT_MAX_POLY_POINTS = 256;

        private readonly CodeGenContext _context;
        private readonly TargetVisuLight _targetVisuLight;
        private readonly bool _bMixtureLanguageModel;
        private readonly FunctionBlock _visuFb;

        internal CodeGenerationVisuLight(CodeGenContext context, GlobalErrorChecks globalErrorChecks, TargetVisuLight targetVisuLight, bool bMixtureLanguageModel)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            Debug.Assert(globalErrorChecks != null, "globalErrorChecks != null");

            _context = context;
            _targetVisuLight = targetVisuLight;
            _bMixtureLanguageModel = bMixtureLanguageModel;

            VisualObject visuObj = _context.VisualObject;
            _visuFb = FunctionBlockTemplates.CreateVisuFb(LMBuilder, Common.GetVisuTypename(visuObj.MetaObject.Name),
                visuObj.LanguageModelEntries.VisuFbDescription, visuObj.MetaObject.ObjectGuid, visuObj.MetaObject.ObjectGuid,
                _context.MajorLanguageModelVersion, true);
        }

        internal void Generate(GlobalErrorChecks globalErrorChecks)
        {
            Debug.Assert(globalErrorChecks != null, "globalErrorChecks != null");
            ISequenceStatement2 seq = _visuFb.AssureImplementation(LMBuilder);
            // Light and normal target visualizations in one project (GetTargetVisuLight's mixture) cannot be
            // generated together.
            if (_bMixtureLanguageModel)
            {
                seq.AddStatement(LMHelp.CreateMessageStatement(Strings.VisuLightNoMixtureAllowed_Error, Severity.Error, true));
            }
            else if (!globalErrorChecks.NoErrors)
            {
                seq.AddStatement(globalErrorChecks.ErrorStatements(LMHelp));
            }
            else
            {
                GenerateCode();
            }
            _visuFb.AddToLanguageModel(LMBuilder, LMHelp.LanguageModel, _context.OmitUpToDateCheck);
        }

        private void GenerateCode()
        {
            if (_context.InterfaceInfo != null)
            {
                // In-outs come as REFERENCE TO inputs: a frame sets them with REF= (TargetVisuLightHelper).
                foreach (VarInfo info in _context.InterfaceInfo.VariablesForInterfaceDeclaration)
                    _visuFb.DeclareVariable(info);
                foreach (IStatement msgStmt in _context.InterfaceInfo.MessageStatements(LMHelp))
                    _visuFb.AddDeclarationMessage(msgStmt);
            }

            Method initialize = AssureMethod(METHOD_INITIALIZE);
            initialize.AssureImplementation(LMBuilder);

            int iTargetPolygonPoints = -1;
            int iTargetPolylinePoints = -1;
            if (_targetVisuLight != null)
                _targetVisuLight.MaxNumOfPolygonPolylinePoints(ref iTargetPolygonPoints, ref iTargetPolylinePoints);
            // The same size as Visu_Prg's pointArr, whose points the element code copies and draws.
            int iMaxNumOfPolyPoints = DEFAULT_MAX_POLY_POINTS;
            if (iTargetPolygonPoints != -1 || iTargetPolylinePoints != -1)
                iMaxNumOfPolyPoints = Math.Max(iTargetPolygonPoints, iTargetPolylinePoints);

            Method paint = AssureMethod(METHOD_PAINT);
            paint.DeclareVariable(VarInfo.Create("_udiDrawFlags", "UDINT"));
            paint.DeclareVariable(VarInfo.Create("_stDrawTextVar", "STRING(255)"));
            paint.DeclareVariable(VarInfo.Create("_wstDrawTextVar", "WSTRING(255)"));
            paint.DeclareVariable(VarInfo.Create("_pPointArr", string.Format("POINTER TO ARRAY[0..{0}-1] OF TVL.Point", iMaxNumOfPolyPoints)));

            IMetaObject mo = _context.VisualObject.MetaObject;
            string stStyleNotInstalled;
            IVisualizationStyle style = APEnvironment.StyleUtilities.DeriveStyle(mo.ProjectHandle, mo.ObjectGuid, out stStyleNotInstalled);

            StringBuilder sb = new StringBuilder();
            StringBuilder sbErrors = new StringBuilder();
            int iMaxNumOfPolygonPoints = -1;
            int iMaxNumOfPolylinePoints = -1;
            // The helper keeps the last fill, line and font it wrote: each block starts without them.
            TargetVisuLightHelper.ResetStaticState();
            TargetVisuLightHelper.ResetStaticFontState();
            foreach (FlatVisualElementEntry entry in _context.AllElementsFlat)
            {
                // A group follows its nested elements in the flat list; it draws nothing of its own.
                IVisualElem5 group = entry.Element as IVisualElem5;
                if (group != null && group.NestedElements != null && group.NestedElements.Length > 0)
                    continue;
                ITypeNodeTree tntree = _context.DescriptionTrees.GetTypeNodeTree(entry.Element.Identification);
                TargetVisuLightHelper.GenerateCode(sb, sbErrors, entry.Element, entry.ElementIndexOrID, tntree, mo, style,
                    ref iMaxNumOfPolygonPoints, ref iMaxNumOfPolylinePoints, ref iMaxNumOfPolyPoints);
            }

            string stMessageGuid = Utilities.GetMessageGuidPragma(mo.ObjectGuid);
            if (iTargetPolygonPoints != -1 && iMaxNumOfPolygonPoints > iTargetPolygonPoints)
                sbErrors.AppendLine(string.Format("{0}{{error '{1}' show_compile}}", stMessageGuid, Strings.VisuLightMaxPolygonPoints_Error));
            if (iTargetPolylinePoints != -1 && iMaxNumOfPolylinePoints > iTargetPolylinePoints)
                sbErrors.AppendLine(string.Format("{0}{{error '{1}' show_compile}}", stMessageGuid, Strings.VisuLightMaxPolylinePoints_Error));

            ISequenceStatement2 paintBody = paint.AssureImplementation(LMBuilder);
            if (sbErrors.Length > 0)
                paintBody.AddStatement(LMBuilder.ParseSTSnippet(sbErrors.ToString(), true));
            if (sb.Length > 0)
                paintBody.AddStatement(LMBuilder.ParseSTSnippet(sb.ToString(), true));
        }

        /// <summary>
        /// The template's method of that name, or a new one with the inputs Visu_Prg and the frames pass
        /// (the display context and whether it is painted inside a frame), its guid kept in the block's description.
        /// </summary>
        private Method AssureMethod(string stName)
        {
            Method method;
            if (_visuFb.TryGetMethod(stName, out method))
                return method;

            method = new Method(stName, null);
            method.MessageGuid = _context.VisualObject.MetaObject.ObjectGuid;
            GenericFbDescription desc = _context.VisualObject.LanguageModelEntries.VisuFbDescription;
            if (desc.Methods[stName] == null)
                desc.Methods[stName] = GuidHelper.CreateNameBasedGuid(Guids.PluginGuid, _context.VisualObject.MetaObject.ObjectGuid, stName, GuidHelper.UUIDVersion.Version5);
            method.LanguageModelGuid = (Guid)desc.Methods[stName];

            VarInfo displayContext = VarInfo.Create(DISPLAY_CONTEXT, DISPLAY_CONTEXT_TYPE);
            displayContext.vartype = Operator.VarInput;
            method.DeclareVariable(displayContext);
            VarInfo inFrame = VarInfo.Create(IN_FRAME, "INT");
            inFrame.vartype = Operator.VarInput;
            method.DeclareVariable(inFrame);

            _visuFb.AddMethod(method);
            return method;
        }

        private ILanguageModelBuilder3 LMBuilder
        {
            get { return _context.LMHelp.Builder; }
        }

        private LanguageModelHelper LMHelp
        {
            get { return _context.LMHelp; }
        }
    }
}
