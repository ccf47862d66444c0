using System;
using System.Collections.Generic;
using System.IO;

using System.Security.Cryptography.X509Certificates;

using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// The IPackageEngine11 interface provides further methods towards verification of install/uninstall actions
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageEngine11 : IPackageEngine10
	{
		/// <summary>
		/// Gets the id of the installed package.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="version">The version.</param>
		/// <returns></returns>
		IPackageInstallationContext GetInstalledPackage(string id, Version version);

        /// <summary>
        /// Gets the Contexts affected by the deletion.
        /// And the affected library is included in the context
        /// </summary>
        /// <param name="context">Has to be one of the items provided by GetInstalledPackages.</param>
        /// <returns>The contexts are IEnumerable </returns>
        IEnumerable<IPackageInstallationContext> GetContextsAffectedByDeletion(IPackageInstallationContext context);

        /// <summary>
        /// Returns the contexts of packages this package references that take part in its
        /// installation; the overload below takes an explicit search directory.
        /// </summary>
        IEnumerable<IPackageInstallationContext> GetReferencedContextsForInstallation(IPackageInstallationContext context);

		/// <summary>
		/// Gets the referenced contexts for installation.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="stSearchDir">The search directory.</param>
		/// <returns></returns>
        IEnumerable<IPackageInstallationContext> GetReferencedContextsForInstallation(IPackageInstallationContext context, string stSearchDir);

		/// <summary>
		/// Uninstalls the specified package.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="bSuppressReferenceInstallation">if set to <c>true </c>, a confirmation message box is shown for each reference that should be uninstalled.</param>
        void Uninstall(IPackageInstallationContext context,bool bSuppressReferenceInstallation);

		/// <summary>
		/// Uninstalls the specified package.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="bSuppressReferenceInstallation">if set to <c>true </c>, a confirmation message box is shown for each reference that should be uninstalled.</param>
        void UACAwareUninstall(IPackageInstallationContext context, bool bSuppressReferenceInstallation);

		/// <summary>
		/// Installs a package
		/// </summary>
		/// <param name="context"></param>
		/// <param name="bSuppressReferenceInstallation">if set to <c>true </c>, a confirmation message box is shown for each reference that should be installed.</param>
		/// <returns>true, if installation was successful</returns>
        bool Install(IPackageInstallationContext context, bool bSuppressReferenceInstallation);

		/// <summary>
		/// UACs the aware install.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="packageFile">The package file.</param>
		/// <param name="bSuppressReferenceInstallation">if set to <c>true </c>, a confirmation message box is shown for each reference that should be installed.</param>
		/// <returns></returns>
        bool UACAwareInstall(IPackageInstallationContext context, string packageFile, bool bSuppressReferenceInstallation);

		/// <summary>
		/// Determines whether [is package installed] [the specified id].
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="version">The version.</param>
		/// <returns>
		/// 	<c>true</c> if [is package installed] [the specified id]; otherwise, <c>false</c>.
		/// </returns>
        bool IsPackageInstalled(Guid id, Version version);

		/// <summary>
		/// Loads the compressed package for inspection.
		/// </summary>
		/// <param name="compressedStream">The compressed stream.</param>
		/// <param name="bLeaveOpen">if set to <c>true</c> [b leave open].</param>
		/// <returns></returns>
        IPackage LoadCompressedPackageForInspection(Stream compressedStream, bool bLeaveOpen);

		/// <summary>
		/// Signs the package file.
		/// </summary>
		/// <param name="stUnsignedPath">Path to the unsigned package file.</param>
		/// <param name="stSignedPath">Path to which the signed package file should be written.</param>
		/// <param name="certWithPrivateKey">Public certificate with private key to use for signing.</param>
        void SignPackageFile(string stUnsignedPath, string stSignedPath, X509Certificate2 certWithPrivateKey);

		/// <summary>
		/// Signs the package file.
		/// </summary>
		/// <param name="stUnsignedPath">Path to the unsigned package file.</param>
		/// <param name="stSignedPath">Path to which the signed package file should be written.</param>
		/// <param name="certWithPrivateKey">Public certificate with private key to use for signing.</param>
		/// <param name="stTsaTimestampServiceUrl">The time stamp authorities service URL.</param>
        void SignPackageFile(string stUnsignedPath, string stSignedPath, X509Certificate2 certWithPrivateKey, string stTsaTimestampServiceUrl);

		/// <summary>
		/// Verifies the package file.
		/// </summary>
		/// <param name="stPath">Path to the package file which signature should be verified.</param>
		/// <param name="certificate">Returns the certificate which signed this package-file.</param>
		/// <param name="tsaTimeStamp">Returns the date and time the signature has been timestamped by a TSA.</param>
		/// <param name="tsaCertificate">Returns the TSA's signing certificate.</param>
		/// <returns></returns>
        SignatureVerificationStates VerifyPackageFile(string stPath, out X509Certificate2 certificate, out DateTime tsaTimeStamp, out X509Certificate2 tsaCertificate);

		/// <summary>
		/// Verifies the package file.
		/// </summary>
		/// <param name="stream">Opened stream to package file which signature should be verified.
		/// It must be at the start of the stream and must be large enough to contain a signature block before
		/// the end of the file. Note that only the packages signature block is loaded by this method.</param>
		/// <param name="certificate">Returns the certificate which signed this package-file.</param>
		/// <param name="tsaTimeStamp">Returns the date and time the signature has been timestamped by a TSA.</param>
		/// <param name="tsaCertificate">Returns the TSA's signing certificate.</param>
		/// <returns></returns>
        SignatureVerificationStates VerifyPackageFile(Stream stream, out X509Certificate2 certificate, out DateTime tsaTimeStamp, out X509Certificate2 tsaCertificate);
    }
}
