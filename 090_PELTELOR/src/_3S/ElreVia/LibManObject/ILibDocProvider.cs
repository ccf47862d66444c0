using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// This interface offers a method to provide library manager item docs for another application.
	/// </summary>
	[ReleasedInterface]
	public interface ILibDocProvider
	{
		/// <summary>
		/// Returns the path to an executable file that can provide the LibraryManagerItem's documentation.
		/// </summary>
		/// <value> Must be an executeable file name, e.g. "PELTELOR.ElreVia.SomeName.exe" </value>
		string ExecutablePath { get; }
	}
}
