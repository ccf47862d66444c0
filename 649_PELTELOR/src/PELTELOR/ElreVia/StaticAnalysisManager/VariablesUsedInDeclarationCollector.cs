/*
 * Gathers the keys of variables referenced by a signature's declarations into the caller's set,
 * running one reused UsedVariablesCollector over each non-literal initial value and each compiled
 * type.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
	internal class VariablesUsedInDeclarationCollector
	{
		private UsedVariablesCollector _usedVarsCollector = new UsedVariablesCollector();

		public void CollectUsedVariables(ISignature signDecl, IScope scope, HashSet<ulong> hsUsedVariables)
		{
			foreach (PELTELOR.ElreVia.Core.LanguageModel.IVariable variable in signDecl.All)
			{
                if ((variable.Initial != null) && (!variable.Initial.IsLiteral))
				{
					_usedVarsCollector.CollectUsedVariables(variable.Initial, scope, hsUsedVariables);
				}
				if (variable.CompiledType != null)
				{
					// The explicit cast requires the compiled type object to also implement
					// IExpression.
					_usedVarsCollector.CollectUsedVariables((IExpression)variable.CompiledType, scope, hsUsedVariables);
				}
			}
		}
	}
}
