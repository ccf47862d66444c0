/*
 * Declares a lookup keyed by the current library string for a hard-coded replacement and whether
 * one exists.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
    [ReleasedInterface]
	public interface IHardCodedUpdateProvider
	{
		/// <summary>
		/// Also returns the replacement title and company through out parameters.
		/// </summary>
		string LookForHardCodedLibrary(string stCurrentLibrary, out string stHardCodedReplacementTitle, out string stCompany);

		bool ExistsHardCodedLibrary(string stCurrentLibrary);

	}
}
