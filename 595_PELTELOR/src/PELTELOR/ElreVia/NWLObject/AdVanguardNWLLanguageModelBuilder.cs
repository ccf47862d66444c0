/*
 * Helpers for language model builders that also implement INWLLanguageModelBuilder3: one type test
 * and two calls forwarded to that interface.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
    static class AdVanguardNWLLanguageModelBuilder
    {
        public static bool IsNWLLanguageModelBuilder3(INWLLanguageModelBuilder lmbuilder)
        {
            return lmbuilder is INWLLanguageModelBuilder3;
        }
        /// <summary>
        /// Casts directly, so a builder failing IsNWLLanguageModelBuilder3 throws
        /// InvalidCastException; test it first.
        /// </summary>
        public static ICallExpression2 CreateNonFormalCallExpression(INWLLanguageModelBuilder lmbuilder, IExpression target, bool negate, string callee, IList<IExpression> inputAssignments, IList<IAssignmentExpression> outputAssignments)
        {
            return ((INWLLanguageModelBuilder3)lmbuilder).CreateNonFormalCallExpression(target, negate, callee, inputAssignments, outputAssignments);
        }
        /// <summary>
        /// Same precondition as the call expression helper above.
        /// </summary>
        public static ISequenceStatement CreateStaticImplicitVariableDeclarationSnippet(INWLLanguageModelBuilder lmbuilder, IEnumerable<IImplicitVariable> variables)
        {   
            return ((INWLLanguageModelBuilder3)lmbuilder).CreateStaticImplicitVariableDeclarationSnippet(variables);
        }
    }
}
