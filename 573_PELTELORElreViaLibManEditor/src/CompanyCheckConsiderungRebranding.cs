/*
 * Company check that asks the environment's rebranding handler whether two company names count as
 * the same.
 */
namespace PELTELOR.ElreVia.LibManEditor
{
	class CompanyCheckConsiderungRebranding : ICompanyCheck
	{
		public bool IsSameCompany(string stCompanyNameCurr, string stCompanyNameCandidate)
		{
			return APEnvironment.RebrandingHandler.IsRebrandedCompany(stCompanyNameCurr, stCompanyNameCandidate);
		}
	}
}
