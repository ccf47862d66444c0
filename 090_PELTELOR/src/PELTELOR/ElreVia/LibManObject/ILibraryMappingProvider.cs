using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Used to resolve library placeholders (mappings) dynamically.
    /// </summary>
    [ReleasedInterface]
    public interface ILibraryMappingProvider
    {
        /// <summary>
        /// Gets the target of a library placeholder.
        /// </summary>
        /// <param name="applicationObjectGuid">GUID of the application object (device)</param>
        /// <param name="stDisplayName">Library display name</param>
        /// <returns>Null, if this provider does not resolve the specified placeholder</returns>
        string GetMapping(Guid applicationObjectGuid, string stDisplayName);
    }
}
