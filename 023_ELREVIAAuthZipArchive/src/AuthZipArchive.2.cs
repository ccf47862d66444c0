using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Resources;
using System.Security.Cryptography.X509Certificates;

namespace ELREVIA.AuthZipArchive
{
	/// <summary>
	/// Verification state of authzip archives
	/// </summary>
	[Flags]
	public enum EAuthZipArchiveVerificationState
	{
		/// <summary>
		/// Undefined state
		/// </summary>
		Undefined = 0,
		/// <summary>
		/// Corrupted
		/// </summary>
		Corrupted = 0x1,
		/// <summary>
		/// Successful verified
		/// </summary>
		Verified = 0x2,
		/// <summary>
		/// Signing certificate is expired
		/// </summary>
		Expired = 0x4,
		/// <summary>
		/// Archive is self signed
		/// </summary>
		SelfSigned = 0x8,
		/// <summary>
		/// The timestamp provided is verified
		/// </summary>
		Timestamped = 0x10,
		/// <summary>
		/// The timestamp provider certificate is expired
		/// </summary>
		TSACertificateExpired = 0x20
	}

	/// <summary>
	/// Reason why the verification of signing certificate failed
	/// </summary>
	public enum EVerificationFailureReason
	{
		/// <summary>
		/// The timestamp is outside the certificate validity period
		/// </summary>
		SignatureNotInValidityPeriod,
		/// <summary>
		/// The certificate key container cannot be accessed
		/// </summary>
		CertificateContainsNoPrivateKey,
		/// <summary>
		/// The certificate is not designated for code signing
		/// </summary>
		CertificateCantUsedForCodeSigning,
		/// <summary>
		/// The certificate is no longer a valid certificate
		/// </summary>
		CertificateExpired
	}

	/// <summary>
	/// Use cases supported by ELREVIA X.509 policy
	/// </summary>
	public enum X509UseCase
	{
		/// <summary>
		/// Unknown
		/// </summary>
		Unknown,
		/// <summary>
		/// Client authentication
		/// </summary>
		UserAuthentication,
		/// <summary>
		/// File Encryption
		/// </summary>
		FileEncryption,
		/// <summary>
		/// File decyption
		/// </summary>
		FileDecryption,
		/// <summary>
		/// Sign files
		/// </summary>
		SignFiles,
		/// <summary>
		/// Verify signed files
		/// </summary>
		VerifySignedFiles,
		/// <summary>
		/// Sign Primary Project
		/// </summary>
		SignPrimaryProject,
		/// <summary>
		/// Verify signed Primary Project
		/// </summary>
		VerifySignedPrimaryProject,
		/// <summary>
		/// Sign Xml file
		/// </summary>
		SignXml,
		/// <summary>
		/// Verify signed Xml file
		/// </summary>
		VerifySignedXml,
		/// <summary>
		/// Verify signed library
		/// </summary>
		VerifySignedLibrary,
		/// <summary>
		/// Sign IEC 61131-3 Download Code Objects
		/// </summary>
		SignIecDownloadCode,
		/// <summary>
		/// Sign and Encrypt IEC 61131-3 Download Code Objects
		/// </summary>
		SignAndEncryptIecDownloadCode,
		/// <summary>
		/// Verify Signed and /or Encrypted IEC 61131-3 Download Code Objects
		/// </summary>
		VerifySignedAndOrEncryptedIecDownloadCode,
		/// <summary>
		/// Encrypt IEC 61131-3 Download Code Objects
		/// </summary>
		EncryptIecDownloadCode,
		/// <summary>
		/// Encrypt Primary Project
		/// </summary>
		EncryptPrimaryProject,
		/// <summary>
		/// Tls Server Authentication
		/// </summary>
		TlsServerAuthentication,
		/// <summary>
		/// Sign Compiled library
		/// </summary>
		SignCompiledLibrary,
		/// <summary>
		/// Verify signed Compiled library
		/// </summary>
		VerifySignedCompiledLibrary,
		/// <summary>
		/// Sign Package
		/// </summary>
		SignPackage,
		/// <summary>
		/// Verify signed Package
		/// </summary>
		VerifySignedPackage
	}
}
