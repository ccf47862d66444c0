/*
 * Generates the function block for a visualization's login variant. The constructor creates the
 * block, named through Common.GetVisuLoginTypename and tagged with the visual object's GUID.
 * Generate fills its implementation either with regular code or with the global error statements,
 * then adds it to the language model. The regular path declares one uniquely named BOOL variable,
 * emits a message statement for each login-visualization check finding, and ends with a parsed
 * empty ST statement.
 */
using System;
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    internal class CodeGenerationVisuLogin
    {
        private readonly CodeGenContext _context;
        private readonly FunctionBlock _visuFb;

        /// <summary>
        /// Creates a CodeGenerationVisuLogin for the visual object of the given context.
        /// </summary>
        internal CodeGenerationVisuLogin(CodeGenContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            _context = context;
            VisualObject visual = _context.VisualObject;

            string fbName = Common.GetVisuLoginTypename(visual.MetaObject.Name);
            _visuFb = new FunctionBlock(fbName);
            // MessageGuid and LanguageModelGuid are both set to the visual object's GUID.
            _visuFb.MessageGuid = visual.MetaObject.ObjectGuid;
            _visuFb.LanguageModelGuid = visual.MetaObject.ObjectGuid;
        }

        internal void Generate(GlobalErrorChecks globalErrorChecks)
        {
            Debug.Assert(globalErrorChecks != null, "globalErrorChecks != null");
            if (globalErrorChecks.NoErrors)
            {
                GenerateCode();
            }
            else
            {
                GenerateErrorCode(globalErrorChecks);
            }
            // This line runs on both paths, so the block enters the language model even when it
            // holds only error statements, with OmitUpToDateCheck passed through from the context.
            _visuFb.AddToLanguageModel(LMBuilder, LMHelp.LanguageModel, _context.OmitUpToDateCheck);
        }

        private void GenerateCode()
        {
            // generate interface variables
            UniqueSignatureVariables signVars = new UniqueSignatureVariables(_context.IdentifierGenerator, _context.VisualObject.MetaObject.Name);
            // The base name carries the visual object version as an unsigned number; for example,
            // version 5 gives s_dummyVar_5, which the identifier generator then makes unique for
            // this object.
            string basename = string.Format("s_dummyVar_{0}", (uint)_context.VisualObjectVersion);
            VarInfo peekElementVar = VarInfo.Create(signVars.GetUniqueVarname(basename), "BOOL");
            _visuFb.DeclareVariable(peekElementVar);

            // generate code
            ISequenceStatement2 seq = _visuFb.AssureImplementation(LMBuilder);
            var checks = new CheckElementsForLoginVisu();
            // Each finding becomes a message statement at its position, with Warning severity when
            // flagged as a warning and Error otherwise, each in its own sequence.
            foreach (CheckElementsForLoginVisu.LoginVisuError error in checks.CheckElements(_context.VisualObject))
            {
                Severity severity = error.Warning ? Severity.Warning : Severity.Error;
                IStatement msgStmt = LMHelp.CreateMessageStatement(error.Text, severity, LMBuilder.CreateExprementPosition(error.Position.Position), true);
                ISequenceStatement2 returnSeq = LMHelp.CreateSequenceStatement(msgStmt);

                seq.AddStatement(returnSeq);
            }

            StringBuilder builder = new StringBuilder();
            // The snippet is a single empty statement, and the parse result is cast to
            // ISequenceStatement2.
            builder.AppendLine(";");

            ISequenceStatement2 methodResult = (ISequenceStatement2)LMHelp.Builder.ParseSTSnippet(builder.ToString(), true);

            seq.AddStatement(methodResult);
        }

        private void GenerateErrorCode(GlobalErrorChecks globalErrorChecks)
        {
            Debug.Assert(globalErrorChecks != null, "globalErrorChecks != null");
            // Generate with errors
            ISequenceStatement2 seq = _visuFb.AssureImplementation(LMBuilder);
            // The error path adds only the statements from the global checks and declares no
            // variable.
            seq.AddStatement(globalErrorChecks.ErrorStatements(LMHelp));
        }

        private ILanguageModelBuilder3 LMBuilder
        {
            get
            {
                return _context.LMHelp.Builder;
            }
        }

        private LanguageModelHelper LMHelp
        {
            get { return _context.LMHelp; }
        }
    }
}
