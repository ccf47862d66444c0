namespace PELTELOR.ElreVia.LibManObject
{
	using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// A repository that holds its libraries in memory only (see IManagedLibraryManager.InsertVirtualRepository).
	/// </summary>
	[ReleasedInterface]
	public interface IVirtualManagedLibraryRepository : IManagedLibraryRepository
	{
	}
}
