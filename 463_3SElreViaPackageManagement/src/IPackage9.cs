using PELTELOR.ElreVia.Core.Components;
namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// The IPackage9 interface provides methods to get release notes and
	/// third party license. 
	/// </summary>
	[ReleasedInterface()]
	public interface IPackage9 : IPackage8
	{
		/// <summary>
		/// Release notes of the package.
		/// </summary>
		string ReleaseNotesPath { get;}

		/// <summary>
		/// Third party license of the package.
		/// </summary>
		string ThirdPartyLicensePath { get;}
	}
}
