using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// The IPackageEngine8 interface provides a new PackageIsInBlacklist() method to detect whether the current system can't handle with 64 bit systems
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageEngine8 : IPackageEngine7
	{
		/// <summary>
		/// Determines whether the current system is able to handle the package. Especially whether bitness version matches
		/// </summary>
		/// <param name="guid">The GUID.</param>
		/// <param name="version">The version.</param>
		/// <param name="bPreventInstallation"></param>
		/// <returns>
		/// 	<c>true</c> if [package is in blacklist]; otherwise, <c>false</c>.
		/// </returns>
		bool PackageIsInBlacklist(Guid guid, Version version, out bool bPreventInstallation);
	}
}
