/*
 * Company check matching names by ordinal, case-sensitive equality, so two nulls match; callers
 * share the single Instance.
 */
namespace PELTELOR.ElreVia.LibManEditor
{
	class CompanyCheckSimple : ICompanyCheck
	{
		private CompanyCheckSimple()
		{
		}

		public bool IsSameCompany(string stCompanyNameCurr, string stCompanyNameCandidate)
		{
			return stCompanyNameCurr == stCompanyNameCandidate;
		}

		internal static ICompanyCheck Instance { get; } = new CompanyCheckSimple();

	}
}
