using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Pairs a path inside the package archive with its extracted local counterpart.
	/// </summary>
	[ReleasedInterface()]
	public interface IPath
	{
		/// <summary>
		/// Gets the archive path.
		/// </summary>
		/// <value>The archive path.</value>
		string ArchivePath{get;}
		/// <summary>
		/// Gets the extracted local path.
		/// </summary>
		/// <value>The extracted local path.</value>
		string ExtractedLocalPath{get;}
	}
}
