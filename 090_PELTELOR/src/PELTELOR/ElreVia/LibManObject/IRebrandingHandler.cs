namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives
	using PELTELOR.ElreVia.Core.Components;
	#endregion
	
	/// <summary>
	/// Handling of rebrandings in installed and compiled companyname constants
	/// </summary>
	[ReleasedInterface]
	public interface IRebrandingHandler
	{
		/// <summary>
		/// Determines whether the specified new companyname is seen rebranded in contrast to the old companyname.
		/// This is useful to be able to increment/decrement the versionnumber of a library based an updated companyname
		/// instead of having a confusing behaviour.
		/// </summary>
		/// <param name="stCompanyNameOld">the old companyname constant</param>
		/// <param name="stCompanyNameNew">the new companyname constant</param>
		/// <returns>
		/// 	<c>true</c> if the company name is seen to be a rebranded version of the old companyname; otherwise, <c>false</c>.
		/// </returns>
		bool IsRebrandedCompany(string stCompanyNameOld, string stCompanyNameNew);
	}
}
