using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// The IPackage interface provides access to the package information and the extracted directory
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageInstallationInfo3 : IPackageInstallationInfo2
    {
        /// <summary>
        /// Gets a value indicating whether [hide in UI].
        /// </summary>
        /// <value><c>true</c> if [hide in UI]; otherwise, <c>false</c>.</value>
	    Boolean HideInUI{get;}
    }
}
