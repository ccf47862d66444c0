namespace PELTELOR.ElreVia.LibManObject
{
	using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// The version part of a library reference: an exact version, the newest version, or the
	/// container's version. Its text form is given by ToString.
	/// </summary>
	[ReleasedInterface]
	public interface ILibraryVersion
	{
	}
}
