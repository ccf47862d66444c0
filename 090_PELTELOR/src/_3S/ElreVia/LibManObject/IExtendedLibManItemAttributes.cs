namespace PELTELOR.ElreVia.LibManObject
{
	using System;
	using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// Interface defining a set of extended ILibManItem Attributes
	/// </summary>
    [ReleasedInterface]
	public interface IExtendedLibManItemAttributes
	{
		/// <summary>
		/// Indicating whether the item should be hidden when referenced by other ILibManItems as dependency or not
		/// This attribute is considered in ILibraryResolver::GetDependencies
		/// </summary>
		Boolean HideWhenReferencedAsDependency { get; set; }

		/// <summary>
		/// Indicating whether to publish symbols from a library when linking as well, or only if explicitly opened.
		/// This attribute is considered in ILibraryResolutionData::Symbols
		/// </summary>
		Boolean PublishSymbolsInContainer { get; set; }
	}
}
