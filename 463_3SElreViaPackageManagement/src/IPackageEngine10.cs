using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// The IPackageEngine10 interface provides new methods to load a package file and have a view on its contents without really make any changes 
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageEngine10 : IPackageEngine9
	{
		/// <summary>
		/// Loads the compressed package for inspection.
		/// </summary>
		/// <param name="compressedStream">The compressed stream.</param>
		/// <returns></returns>
		IPackage LoadCompressedPackageForInspection(Stream compressedStream);
	}
}
