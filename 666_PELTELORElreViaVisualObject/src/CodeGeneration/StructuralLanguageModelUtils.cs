using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	internal static class StructuralLanguageModelUtils
    {
        /// <summary>
        /// A null name or helper throws; a negative profile ID is treated as zero before the
        /// attribute name is derived from it.
        /// </summary>
        public static IStatement GetProfileCompatibilityError(string stPouName, long lNecessaryProfileId, LanguageModelHelper lmHelp)
        {
            if (stPouName == null)
                throw new ArgumentNullException("stPouName");
            if (lmHelp == null)
                throw new ArgumentNullException("lmHelp");

            // If visu does not set profile -> profile = 0
            if (lNecessaryProfileId < 0)
                lNecessaryProfileId = 0;

            string stProfileAttribute = Attributes.GeneratedVisuAttributes.GetProfileCompatibilityAttribute(lNecessaryProfileId);

            IExpression hasVisuAttr_HasProfileCompatibility = lmHelp.CreatePouHasAttribute(stPouName, "visuattr_hasprofilecompatibility");

            IExpression hasProfileCompatibilityAttr = lmHelp.CreatePouHasAttribute(stPouName, stProfileAttribute);
            IExpression notHasProfileCompatibilityAttr_Pragma = lmHelp.Builder.CreatePragmaOperatorExpression(
                null,
                Operator.Not,
                hasProfileCompatibilityAttr,
                null);

            IExpression notIgnoreCompatCheck_Pragma = lmHelp.Builder.CreatePragmaOperatorExpression(
                null,
                Operator.Not,
                lmHelp.CreateCompilerDefineDefined("VISU_PROFILECOMPATIBILITY_IGNORE"),
                null);

            // The POU-specific define replaces dots in the name with underscores, so a POU named
            // Lib.Fb is silenced by VISU_PROFILECOMPATIBILITY_IGNORE_Lib_Fb.
            IExpression notIgnoreCompatCheckSingle_Pragma = lmHelp.Builder.CreatePragmaOperatorExpression(
                null,
                Operator.Not,
                lmHelp.CreateCompilerDefineDefined(string.Format("VISU_PROFILECOMPATIBILITY_IGNORE_{0}",
                    stPouName.Replace('.', '_'))),
                null);

            IExpression profileMismatch = lmHelp.Builder.CreatePragmaOperatorExpression(
                null,
                Operator.And,
                hasVisuAttr_HasProfileCompatibility,
                notHasProfileCompatibilityAttr_Pragma);
            IExpression compatCheckNotIgnored = lmHelp.Builder.CreatePragmaOperatorExpression(
                null,
                Operator.And,
                notIgnoreCompatCheck_Pragma,
                notIgnoreCompatCheckSingle_Pragma);
            // Combined condition: (has flag attribute AND NOT has profile attribute) AND (NOT
            // global define AND NOT per-POU define).
            IExpression issueError = lmHelp.Builder.CreatePragmaOperatorExpression(
                null,
                Operator.And,
                profileMismatch,
                compatCheckNotIgnored);

            IStatement errorMessage = lmHelp.CreateMessageStatement(
                Strings.VisuProfileMismatch_Error,
                Severity.Error,
                true);
            // The else part is null, so only the true branch carries a statement.
            IStatement errorMessageOnlyInPragma = lmHelp.Builder.CreatePragmaIfStatement(
                null,
                issueError,
                lmHelp.CreateSequenceStatement(errorMessage),
                null);

            return errorMessageOnlyInPragma;
        }
    }
}
