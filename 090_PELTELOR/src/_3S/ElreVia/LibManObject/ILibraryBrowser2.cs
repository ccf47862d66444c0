namespace PELTELOR.ElreVia.LibManObject
{
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// Provides access to all libraries and library nodes in the global standard library repository (not just the visible ones).
	/// </summary>
	[ReleasedInterface]
	public interface ILibraryBrowser2 : ILibraryBrowser
	{
		/// <summary>
		/// Retrieves all libraries in the global standard library repository, regardless of whether they are visible or not.
		/// </summary>
		/// <returns>
		/// The libraries are returned in declaration order in the list of managed libraries. Libraries can be enumerated, if any unresolvedLibrary
		/// which is throwing an exception while loading.
		/// </returns>
		IEnumerable<ILibraryBrowserLibrary> GetLibrariesIgnoreRebranded();
	}
}
