/*
 * Adds a 64-bit key to a caller-owned set for every variable read within one expression, using a
 * StdTraverser to reach each variable expression.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
	internal class UsedVariablesCollector : StdVisitor
	{
        private StdTraverser _stdTraverser = new StdTraverser();
		private IScope _scope;
		/// <summary>
		/// Owned by the caller and never cleared here, so keys accumulate across calls and
		/// duplicates collapse.
		/// </summary>
		private HashSet<ulong> _hsUsedVariables;
        private PELTELOR.ElreVia.Utilities.Int64Union _union = PELTELOR.ElreVia.Utilities.Int64Union.Empty();

		public void CollectUsedVariables(IExpression expr, IScope scope, HashSet<ulong> hsUsedVariables)
		{
			_stdTraverser.Reset(this);
			_scope = scope;
			// The RValue flag makes variables at the top of the expression count as reads.
			_stdTraverser.Push(SAFlag.RValue);
			_hsUsedVariables = hsUsedVariables;
			expr.AcceptVisitor(_stdTraverser);
		}

		public override void visit(IVariableExpression variableExpr)
		{
			if (_stdTraverser.GetFlag(SAFlag.RValue) || _stdTraverser.GetFlag(SAFlag.Read))
			{
				// The key combines the expression's SignatureId with the resolved variable's Id,
				// not with the expression's VariableId.
				if ((variableExpr.VariableId >= 0) && (variableExpr.SignatureId >= 0))
				{   // only valid if variable IDs are set!

					PELTELOR.ElreVia.Core.LanguageModel.IVariable variable = (variableExpr as IExpression4).GetVariable(_scope);
					if (variable != null)
					{
						// build 64-bit key out of two 32-bit values
                        _union.m_int0 = variableExpr.SignatureId;
                        _union.m_int1 = variable.Id;
                        _hsUsedVariables.Add(_union.m_ulong);
					}
				}
			}
		}
	}
}
