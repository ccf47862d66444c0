using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Safety.Implementation;
using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    /// <summary>
    /// When more specific implementation settings are required for the NWL transformation, the behavior may be overwritten by inheriting the LMBuilder. The SAS implementation will rely on this approach.
    /// </summary>
    /// <remarks>Even though usual implementations are not expected to make use of the INWLLanguageModelBuilder, they may, since this is also true for the IL- and ST-LMBuilder.</remarks>
    internal static class AdVanguardNWLLanguageModelBuilder
    {
        /// <summary>
        /// Always returns false for any builder.
        /// </summary>
        public static bool IsNWLLanguageModelBuilder3(INWLLanguageModelBuilder lmbuilder)
        {
            bool result = false;
            return result;
        }

        /// <summary>
        /// saved old call because of constraint that takes SAPOU and VaguardLMBuilder per reflection
        /// </summary>
        /// <param name="lmbuilder"></param>
        /// <param name="target"></param>
        /// <param name="negate"></param>
        /// <param name="callee"></param>
        /// <param name="inputAssignments"></param>
        /// <param name="outputAssignments"></param>
        /// <returns></returns>
        public static ICallExpression2 CreateNonFormalCallExpression(INWLLanguageModelBuilder lmbuilder, IExpression target, bool negate, string callee, IList<IExpression> inputAssignments, IList<IAssignmentExpression> outputAssignments)
        {
            ICallExpression2 expression = null;
            return expression;
        }
    }
}
