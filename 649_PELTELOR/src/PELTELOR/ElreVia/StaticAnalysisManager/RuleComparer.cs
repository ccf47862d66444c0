/*
 * Orders static analysis rules by ascending Id, and rules with equal Ids compare as equal.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
	public class RuleComparer : IComparer<IStaticAnalysisRule>
	{
		#region IComparer<IStaticAnalysisRule> Members

		public int Compare(IStaticAnalysisRule r1, IStaticAnalysisRule r2)
		{
			return (r1.Id.CompareTo(r2.Id));
		}

		#endregion
	}
}
