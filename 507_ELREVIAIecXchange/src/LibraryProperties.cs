/*
 * Mutable holder of library settings; the flags default to false, the default resolution to an
 * empty string and the resolver GUID to Guid.Empty.
 */
using System;

namespace ELREVIA.IecXchange
{
    internal class LibraryProperties
    {
        internal bool HideWhenReferencedAsDependency { get; set; }
        internal string DefaultResolution { get; set; } = string.Empty;
        internal Guid ResolverGuid { get; set; } = Guid.Empty;
        internal bool PublishSymbolsInContainer { get; set; }
        internal bool SystemLibrary { get; set; }
        internal bool LinkAll { get; set; }
    }
}
