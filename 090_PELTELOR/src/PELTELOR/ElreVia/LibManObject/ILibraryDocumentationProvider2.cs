using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// This interface allows an external service to provide customer specific library documentation.
    /// </summary>
    [ReleasedInterface]
    public interface ILibraryDocumentationProvider2 : ILibraryDocumentationProvider
    {
        /// <summary>
        /// Tries to retrieve the documentation for a specific library version.
        /// </summary>
        /// <param name="stDisplayName">Display name of the library</param>
        /// <param name="objectGuid">Object guid within the library with the specific version we search for</param>
        /// <param name="bManifestFound">Indicates whether the manifest file was found; otherwise it's safe not to continue searching for the library documentation</param>
        /// <returns>URI of the library documentation (may be null if no documentation was found)</returns>
        Uri TryGetLibraryDocumentationSpecificVersion(string stDisplayName, Guid objectGuid, out bool bManifestFound);

        /// <summary>
        /// Gets the base path of the documentation of a library.
        /// </summary>
        /// <param name="stDisplayName">Display name of the library</param>
        /// <returns>Base path of the library documentation</returns>
        string GetBasePath(string stDisplayName);

        /// <summary>
        /// Gets the documentation extensions of a library.
        /// </summary>
        /// <param name="stDisplayName">Display name of the library</param>
        /// <returns>Documentation extensions by key</returns>
        IDictionary<string, ILibDocExtension> GetExtensions(string stDisplayName);
    }
}
