using System;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Adds a check for a newer installed version blocking installation and signature verification
	/// of an already installed package.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageEngine16 : IPackageEngine15
	{
		/// <summary>
		/// Determines whether installation/uninstallation of the package should be blocked since a newer version of this package is installed.
		/// </summary>
		/// <param name="package">The package.</param>
		/// <returns>
		/// 	<c>true</c> if [uninstallation of newer installation of same package is prevented]; otherwise, <c>false</c>.
		/// </returns>
		bool NewerVersionBlocksInstallation(IPackage package);

		/// <summary>
		/// Verifies the installed package's signature.
		/// </summary>
		/// <param name="id">The ID.</param>
		/// <param name="version">The version.</param>
		/// <param name="certificate">Returns the certificate which signed this package-file.</param>
		/// <param name="tsaTimeStamp">Returns the date and time the signature has been timestamped by a TSA.</param>
		/// <param name="tsaCertificate">Returns the TSA's signing certificate.</param>
		/// <returns></returns>
		SignatureVerificationStates VerifyInstalledPackage(Guid id, Version version, out X509Certificate2 certificate, out DateTime tsaTimeStamp, out X509Certificate2 tsaCertificate);
	}
}
