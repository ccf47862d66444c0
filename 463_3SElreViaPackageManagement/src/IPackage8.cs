using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// The IPackage8 interface provides new methods to hide packages in the 
	/// installed packages manager. 
	/// </summary>
	[ReleasedInterface()]
	public interface IPackage8 : IPackage7
	{
		/// <summary>
		/// This attribute indicates, that the package can not be uninstalled or modified
		/// </summary>
		bool ProhibitUninstallation { get; }

		/// <summary>
		/// The package id2 string used to perform StrongNamed package installation. 
		/// </summary>
		string Id2 { get; }

		/// <summary>
		/// Lists the references declared by this package, complementing Id2, which identifies
		/// packages for strong-named installation.
		/// </summary>
		IEnumerable<IReferenceInformation> ReferencedPackages { get;}
	}
}
