using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// The IPackage interface provides access to the package information and the extracted directory
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageInstallationInfo5 : IPackageInstallationInfo4
	{
		/// <summary>
		/// Gets the file.
		/// </summary>
		/// <value>The file.</value>
		string File {get;}

	}
}
