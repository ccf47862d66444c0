/*
 * Holds one library's settings: four flags, a default resolution that starts as an empty string,
 * and a resolver GUID that starts as Guid.Empty.
 */
using System;

namespace PELTELOR.ElreVia.PLCopenXML
{
	internal class LibraryProperties
	{
		internal bool HideWhenReferencedAsDependency { get; set; }

		internal bool PublishSymbolsInContainer { get; set; }

		internal bool SystemLibrary { get; set; }

		internal bool LinkAll { get; set; }

		internal string DefaultResolution { get; set; } = string.Empty;

		internal Guid ResolverGuid { get; set; } = Guid.Empty;
	}
}
