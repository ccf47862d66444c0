using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;
using System;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// To ensure that a project that uses a visu profile that is too old is not compiled with a compiler that is too new we
    /// include this to ensure a compiler error is generated.
    /// </summary>
    internal static class CompilerVersionVisuProfileBinding
    {
        private delegate string VarFromIdentsDelegate(ILibraryIdentifiers idents);
        private static readonly Tuple<Version, VarFromIdentsDelegate>[] s_versionBindings = new[]
            {
                new Tuple<Version, VarFromIdentsDelegate>(new Version(3, 5, 6, 0), (ILibraryIdentifiers idents)=>{ return idents.VersionIdentifiers.VisuElemBase_3_5_6_0; })
            };
        private static IStatement CreateLibRequiredCheck(LanguageModelHelper lmh, string variablePath)
        {
            System.Diagnostics.Debug.Assert(lmh != null);
            System.Diagnostics.Debug.Assert(variablePath != null);
            IExpression pragmaExpr = lmh.CreateObjectExpression(variablePath);

            IDefinedExpression definedExpr = (IDefinedExpression)lmh.Builder.CreateDefinedExpression(null, lmh.Builder.CreateVariableReference(null, pragmaExpr));

            ISequenceStatement2 errorStmts = lmh.CreateSequenceStatement(lmh.CreateMessageStatement(Strings.VisuProfileTooOldOrCompilerTooNew, Severity.Error, true));

            return lmh.Builder.CreatePragmaIfStatement(null, lmh.Builder.CreatePragmaOperatorExpression(null, Operator.Negation, definedExpr, null), errorStmts, null);
        }
        internal static ISequenceStatement2 GetCompilerVersionBinding(ILibraryIdentifiers idents, LanguageModelHelper lmh, Guid objectGuidForMessage)
        {
            System.Diagnostics.Debug.Assert(idents != null);
            System.Diagnostics.Debug.Assert(lmh != null);
            ISequenceStatement2 seq = lmh.CreateSequenceStatement();
            seq.AddStatement(lmh.Builder.CreateMessageGuidPragmaStatement(objectGuidForMessage));

            foreach (Tuple<Version, VarFromIdentsDelegate> tpl in s_versionBindings)
            {
                if (IsCompilerVersionActive(tpl.Item1) == true)
                {
                    seq.AddStatement(CreateLibRequiredCheck(lmh, tpl.Item2(idents)));
                }
            }
            return seq;
        }
        internal static string GetCompilerVersionBindingString(ILibraryIdentifiers idents, LanguageModelHelper lmh, Guid objectGuidForMessage)
        {
            System.Diagnostics.Debug.Assert(idents != null);
            System.Diagnostics.Debug.Assert(lmh != null);
            LStringBuilder sb = new LStringBuilder();
            sb.AppendLine(Utilities.GetMessageGuidPragma(objectGuidForMessage));
            foreach (Tuple<Version, VarFromIdentsDelegate> tpl in s_versionBindings)
            {
                if (IsCompilerVersionActive(tpl.Item1) == true)
                {
                    sb.AppendLine($"{{IF NOT defined(variable:{tpl.Item2(idents)})}}\r\n\t{{error '{Strings.VisuProfileTooOldOrCompilerTooNew}' show_compile}}\r\n{{END_IF}}");
                }
            }
            return sb.ToString();
        }
        private static bool IsCompilerVersionActive(Version version)
        {
            // A binding without a version applies to every compiler.
            if (version == null)
                return true;

            return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)version.Major, (ushort)version.Minor, (ushort)version.Build, (ushort)version.Revision);
        }
    }

}
