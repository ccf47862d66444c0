/*
 * Base class that, on construction, creates three builders from one program name: a GVL, a
 * function block and a calling program, each initialized against the helper's builder with a GUID
 * derived from the visualization manager GUID. The GVL declares a retained instance of the
 * function block, and the statement added to the calling program calls that instance. Derived
 * classes can fill the function block, and the caller is already in place.
 */
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject.NativeElement
{
    /// <summary>
    /// Generates the language model for user defined type structures/Unions.
    /// Used in INTERFACE declaration and during IMPLEMENTATION phase in cs code generation. 
    /// </summary>
    internal class NativeElementUserDefTypesLanguagemodelBase
    {
        protected readonly UsedVisualizationVariablesContext _context;
        protected readonly LanguageModelHelper _lmh;
        protected readonly ILanguageModelBuilderHelper _lmbh;
        protected readonly IPouBuilder _program;
        protected readonly IProgramBuilder _programCaller;
        protected readonly IGVLBuilder _gvl;

        internal NativeElementUserDefTypesLanguagemodelBase(UsedVisualizationVariablesContext context, LanguageModelHelper lmh, ILanguageModelBuilderHelper lmbh, IProgramBuilder program)
        {
            Debug.Assert(context != null, "context != null");
            Debug.Assert(lmh != null, "lmh != null");
            Debug.Assert(lmbh != null, "lmbh != null");
            Debug.Assert(program != null, "program != null");

            _context = context;
            _lmh = lmh;
            _lmbh = lmbh;

            _gvl = APEnvironment.CreateGVLBuilder();
            // Example: a program named Vis gives VisGVL, VisFB and VisCall, with a retained GVL
            // variable Vis of type VisFB that VisCall calls.
            _gvl.Name = program.Name + "GVL";
            _gvl.Initialize(lmh.Builder, GuidHelper.CreateNameBasedGuid(Utilities.PluginGuid, context.VmoGuid, _gvl.Name), context.VmoGuid);

            _program = APEnvironment.CreateFunctionBlockBuilder();
            _program.Name = program.Name + "FB";
            // The function block's GUID is derived from program.Name itself, while the GVL and
            // caller GUIDs use their suffixed names.
            _program.Initialize(lmh.Builder, GuidHelper.CreateNameBasedGuid(Utilities.PluginGuid, context.VmoGuid, program.Name), context.VmoGuid);

            _programCaller = APEnvironment.CreateProgramBuilder();
            _programCaller.Name = program.Name + "Call";
            _programCaller.Initialize(lmh.Builder, GuidHelper.CreateNameBasedGuid(Utilities.PluginGuid, context.VmoGuid, _programCaller.Name), context.VmoGuid);
            _programCaller.AddStatement(null, lmh.Builder.CreateCallStatement(null, lmbh.Var(program.Name), null, null,
                new List<IAssignmentExpression>(), new List<IAssignmentExpression>()));

            _gvl.AddVariableDeclaration(null, VarFlag.Retain, program.Name, _program.Name);
        }

        /// <summary>
        /// Fixed global init call slot number exposed to derived classes.
        /// </summary>
        protected int GlobalInitCallSlot
        {
            get { return 56000; }
        }
    }
}
