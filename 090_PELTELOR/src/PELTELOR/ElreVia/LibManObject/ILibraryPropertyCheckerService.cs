using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Interface of the library property checker service.
	/// </summary>
	[ReleasedInterface]
	public interface ILibraryPropertyCheckerService
	{
		/// <summary>
		/// Checks a library title.
		/// </summary>
		/// <param name="stTitle">Library title.</param>
		/// <returns>Result of the check.</returns>
		IEnumerable<ELibraryPropertyCheckResult> CheckTitle(string stTitle);
		/// <summary>
		/// Checks a library company.
		/// </summary>
		/// <param name="stCompany">Library company.</param>
		/// <returns>Result of the check.</returns>
		IEnumerable<ELibraryPropertyCheckResult> CheckCompany(string stCompany);
	}
}
