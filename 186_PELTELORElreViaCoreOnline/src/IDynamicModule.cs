using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Represents a dynamical object, like a kernel extension or a library.
	/// </summary>
	[ReleasedInterface()]
	public interface IDynamicModule
	{
		/// <summary>
		/// Returns the file name
		/// </summary>
		string Filename { get; }

		/// <summary>
		/// Returns the dynamic module name
		/// </summary>
		string ComponentName { get; }

		/// <summary>
		/// Returns whether this object is a library object
		/// </summary>
		bool IsLibraryObject { get; }

		/// <summary>
		/// Returns the library identifier of this object
		/// </summary>
		string LibraryIdentifier { get; }

		/// <summary>
		/// Returns the binary file object of this dynamic module
		/// </summary>
		byte[] GetDynamicObject();
	}
}
