using System;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Utilities.SignedZipArchive;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// PackageImportContext provides imported package information
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	public class PackageImportContext : IPackageImportContext
	{
		/// <summary>
		/// C'Tor
		/// </summary>
		/// <param name="installationInfo">If the status is Imported or ImportedWithGreaterVersion, this contains the installed package information</param>
		/// <param name="status">Import status dependent of the installation state of the package</param>
		/// <param name="stReason">Reason for the import status. If empty, no or unknown reason is available.</param>
		public PackageImportContext(IPackageInstallationInfo5 installationInfo, ImportStatus status, string stReason)
		{
			this.InstallationInfo = installationInfo;
			this.Status = status;
			this.Reason = stReason;
		}

		#region IPackageImportContext Members

		/// <summary>
		/// Installation information of the imported package.
		/// </summary>
		public IPackageInstallationInfo5 InstallationInfo { get; private set; }

		/// <summary>
		/// Reason for the import status.
		/// </summary>
		public string Reason { get; private set; }

		/// <summary>
		/// Status of the import
		/// </summary>
		public ImportStatus Status { get; private set; }

		#endregion
	}

	/// <summary>
	/// Signature verification information
	/// </summary>
	internal class SignatureVerificationInfo
	{
		/// <summary>
		/// The Zip-Archive supports signature verification
		/// </summary>
		internal bool SupportsVerification { get; }

		/// <summary>
		/// Signature is verified
		/// </summary>
		internal bool IsVerified { get; private set; }

		/// <summary>
		/// Verification of signature is expired
		/// </summary>
		internal bool IsExpired { get; private set; }

		/// <summary>
		/// The certificate used for signing the archive.
		/// </summary>
		internal X509Certificate2 Certificate { get; }

		/// <summary>
		/// The signature time.
		/// </summary>
		internal DateTime Timestamp { get; } = DateTime.MinValue;

		/// <summary>
		/// The archive supports timestamping
		/// </summary>
		internal bool SupportsTimestamping { get; }

		/// <summary>
		/// The certificate used for timestamping.
		/// </summary>
		internal X509Certificate2 TSACertificate { get; }

		/// <summary>
		/// Create signature verification info
		/// </summary>
		public static SignatureVerificationInfo Create(AuthZipArchive zipArchive, ISecurityManager5 securityManager)
		{
			// Archives without verification support get an all-false result with no certificate,
			// so callers must check SupportsVerification before using Certificate.
			if (zipArchive.SupportsVerification)
			{
				return Create(zipArchive.Certificate, zipArchive.Timestamp, zipArchive.TSACertificate, zipArchive.IsVerified, zipArchive.VerificationState, securityManager);
			}
			return new SignatureVerificationInfo();
		}

		/// <summary>
		/// Create sinature verification info
		/// </summary>
		public static SignatureVerificationInfo Create(IPackageSignatureData signatureData, ISecurityManager5 securityManager)
		{
			// Both a missing signature record and empty certificate bytes yield the "no
			// verification support" result instead of an exception.
			if (signatureData != null && SignatureHelper.HasRawData(signatureData.GetCertificate()))
			{
				X509Certificate2 certificate = new X509Certificate2(signatureData.GetCertificate());
				X509Certificate2 tsaCertificate = null;
				if (SignatureHelper.HasRawData(signatureData.GetTSACertificate()))
				{
					tsaCertificate = new X509Certificate2(signatureData.GetTSACertificate());
				}

				AuthZipArchiveVerificationState verificationState;
				// Verification is redone from the stored certificate, timestamp and TSA
				// certificate because no archive is available here.
				bool isVerified = PartialSignatureVerification.Verify(certificate, signatureData.TSATimestamp, tsaCertificate, out verificationState);
				return Create(certificate, signatureData.TSATimestamp, tsaCertificate, isVerified, verificationState, securityManager);
			}
			return new SignatureVerificationInfo();
		}

		private static SignatureVerificationInfo Create(X509Certificate2 certificate, DateTime timestamp, X509Certificate2 tsaCertificate, bool isVerified, AuthZipArchiveVerificationState verificationState, ISecurityManager5 securityManager)
		{
			bool isExpired = false;
			DateTime tsaTimestamp = DateTime.MinValue;

			//Verify if active package is signed with TSA certificate.
			if (verificationState != null)
			{
				// The timestamp is kept only when the verification state flags the signing time as
				// valid; otherwise MinValue is passed on and timestamping is treated as
				// unsupported.
				if ((verificationState.State & EAuthZipArchiveVerificationState.Timestamped) != 0)
				{
					tsaTimestamp = timestamp;
				}
				if ((verificationState.State & EAuthZipArchiveVerificationState.Expired) != 0)
				{
					isExpired = true;
				}
			}
			return new SignatureVerificationInfo(isVerified, isExpired, certificate, tsaTimestamp, tsaCertificate, securityManager);
		}

		private SignatureVerificationInfo()
		{
			this.IsVerified = false;
			this.IsExpired = false;
			this.Certificate = null;
			this.Timestamp = DateTime.MinValue;
			this.SupportsVerification = false;
			this.SupportsTimestamping = false;
			this.TSACertificate = null;
		}

		private SignatureVerificationInfo(bool isVerified, bool isExpired, X509Certificate2 certificate, DateTime tsaTimestamp, X509Certificate2 tsaCertificate, ISecurityManager5 securityManager)
		{
			this.SupportsVerification = true;
			this.Certificate = certificate;
			this.TSACertificate = tsaCertificate;
			// A timestamp counts only when it is neither default nor MinValue; both are the same
			// value, so either check alone would do, and an unusable TSA time leaves
			// SupportsTimestamping false.
			this.SupportsTimestamping = tsaTimestamp != default(DateTime) && tsaTimestamp != DateTime.MinValue;
			this.Timestamp = tsaTimestamp;

			if (securityManager != null)
			{
				//Validate certificate with SecurityManager
				try
				{
					X509Certificate2Collection certificates = new X509Certificate2Collection(Certificate);
					// The certificate is validated as of its own NotAfter time, so plain expiry is
					// reported through IsExpired rather than failing validation here.
					securityManager.X509CertificateProvider.ValidateCertificates(X509UseCase.VerifySignedPackage, certificates, certificates[0].NotAfter);
					SetVerifiedAndExpired(isVerified, isExpired, securityManager);
				}
				catch
				{
					this.IsVerified = false;
				}
			}
			else
			{
				// Without a security manager the archive's own verification result is used
				// unchecked and IsExpired is never set.
				this.IsVerified = isVerified;
			}
		}

		private void SetVerifiedAndExpired(bool isVerified, bool isExpired, ISecurityManager5 securityManager)
		{
			this.IsVerified = isVerified;
			if (this.IsVerified)
			{
				this.IsExpired = isExpired;

				//Consider untrusted self signed timestamp certificates as expired.
				if (!this.IsExpired && this.SupportsTimestamping && securityManager.IsUntrustedSelfSignedCertificate(this.TSACertificate))
				{
					if (DateTime.Now < this.Certificate.NotBefore || DateTime.Now > this.Certificate.NotAfter)
					{
						this.IsExpired = true;
					}
				}
			}
		}
	}
}
