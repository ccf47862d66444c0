namespace PELTELOR.ElreVia.LibManObject
{
	using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// The system instance that keeps the libraries required by the project's objects in the
	/// library managers.
	/// </summary>
	[ReleasedInterface]
	public interface IRequiredLibraryProvider
	{
	}
}
