namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core.Components;
	#endregion
	
	/// <summary>
	/// Ruleprovider for rebranding
	/// </summary>
	[ReleasedInterface]
	public interface IRebrandingProvider
	{
		/// <summary>
		/// Retrieves rebranding rules. This is usually a collection of 
		/// company name and the branded companyname.
		/// </summary>
		/// <returns></returns>
		IEnumerable<IRebranding> GetRebrandings();
	}
}
