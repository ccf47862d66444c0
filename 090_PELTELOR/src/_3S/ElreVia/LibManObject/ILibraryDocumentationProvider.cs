using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Provides Documentation for installed libraries
	/// </summary>
    [ReleasedInterface]
	public interface ILibraryDocumentationProvider
	{

		/// <summary>
		/// Gets the documentation of this library. Potentially generates it.
		/// </summary>
		/// <param name="stDisplayName">DisplayName of the library/placeholder</param>
        /// <param name="objectGuid">Guid of the library/placeholder to get documentation for; use <see cref="F:System.Guid.Empty"/> for c-like libraries</param>
		/// <param name="bForceCreate"><see langword="true"/> if documentation should be rebuilt even if it exists</param>
		/// <param name="progressCallback">callback instance used to feedback progress messages</param>
		/// <returns><see cref="T:System.Uri">Uri</see> that points to the documentation</returns>
		Uri GetLibraryDocumentation(String stDisplayName, Guid objectGuid, Boolean bForceCreate, IProgressCallback progressCallback);

		/// <summary>
		/// Fetches the library documentation uri from an existing library documentation manifest file that exists in the current project directory.
		/// </summary>
		/// <param name="stDisplayName">DisplayName of the Library. Its version information as well as the information about the manifest file existence, are gathered from there.</param>
        /// <param name="objectGuid">Object Guid of the library</param>
		/// <param name="bManifestFound">Is set to <see langword="true"/> if a manifest file for the specified library was found in the current project directory or if the library is a placeholder which has already been resolved before, otherwise to <see langword="false"/>.</param>
		/// <param name="version">Is set to the version detected from the manifest file, otherwise to <see langword="null"/></param>
		/// <returns>The library documentation uri found in the manifest file for the given library or <see langword="null"/></returns>
		Uri TryGetLibraryDocumentation(string stDisplayName, Guid objectGuid, out bool bManifestFound, out Version version);

		/// <summary>
		/// Raised if documentation creation is canceled, ended successfully or failed.
		/// </summary>
		event EventHandler<LibraryDocumentationEventArgs> DocumentationCreated;
	}
}
