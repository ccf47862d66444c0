namespace PELTELOR.ElreVia.LibManObject
{
	using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// Caches the results of library and placeholder resolution during one resolution run; created by
	/// the library manager and handed back to its lookups.
	/// </summary>
	[ReleasedInterface]
	public interface ILibraryResolutionContext
	{
	}
}
