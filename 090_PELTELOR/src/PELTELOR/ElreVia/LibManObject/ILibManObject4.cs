namespace PELTELOR.ElreVia.LibManObject
{
	using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// Interface to a LibraryManager object (a step of the ILibManObject version chain).
	/// </summary>
	[ReleasedInterface]
	public interface ILibManObject4 : ILibManObject3
	{
	}
}
