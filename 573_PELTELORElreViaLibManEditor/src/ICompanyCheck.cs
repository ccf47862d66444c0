/*
 * Decides whether a candidate company name counts as the current company.
 */
namespace PELTELOR.ElreVia.LibManEditor
{
	internal interface ICompanyCheck
	{
		bool IsSameCompany(string stCompanyNameCurr, string stCompanyNameCandidate);
	}
}
