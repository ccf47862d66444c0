using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.Core.Security
{
	/// <summary>
	/// The constructor stores the lists as given, so callers see the same list objects the raiser
	/// passed in, or null when null was passed.
	/// </summary>
	[ReleasedClass]
	public class X509CertificateWarningEventArgs : EventArgs
	{
		public X509CertificateWarningEventArgs(
			X509UseCase useCase, 
			string stInfo,
			IList<X509Certificate2> invalidCertificates, 
			IList<string> missingCertificates)
		{
			_missingCertificates = missingCertificates;
			_invalidCertificates = invalidCertificates;
			_useCase = useCase;
			_stInfo = stInfo;
		}
		
		[ReleasedMember]
		public IList<string> MissingCertificates
		{
			get
			{
				return _missingCertificates;
			}
		}

		[ReleasedMember]
		public IList<X509Certificate2> InvalidCertificates
		{
			get
			{
				return _invalidCertificates;
			}
		}
		
		[ReleasedMember]
		public X509UseCase UseCase
		{
			get
			{
				return _useCase;
			}
		}

		[ReleasedMember]
		public string Info
		{
			get
			{
				return _stInfo;
			}
		}

		IList<string>					_missingCertificates;
		IList<X509Certificate2>			_invalidCertificates;
		/// <summary>
		/// This initializer is always overwritten by the constructor, so a warning never actually
		/// reports FileDecryption by default.
		/// </summary>
		X509UseCase						_useCase = X509UseCase.FileDecryption;
		string							_stInfo = String.Empty;
	}

	[ReleasedClass]
	public class X509InvalidSignatureEventArgs : EventArgs
	{
		public X509InvalidSignatureEventArgs(
			X509UseCase useCase,
			string stFileName,
			string stMessage)
		{
			_useCase = useCase;
			_stFileName = stFileName;
			_stMessage = stMessage;
		}
		
		[ReleasedMember]
		public X509UseCase UseCase
		{
			get
			{
				return _useCase;
			}
		}

		[ReleasedMember]
		public string FileName
		{
			get
			{
				return _stFileName;
			}
		}
		
		[ReleasedMember]
		public string Message
		{
			get
			{
				return _stMessage;
			}
		}

		/// <summary>
		/// Settable so that an event handler can pass its decision back to whoever raised the
		/// event.
		/// </summary>
		[ReleasedMember]
		public bool ThrowException
		{
			get
			{
				return _bThrowException;
			}
			set
			{
				_bThrowException = value;
			}
		}

		bool _bThrowException;
		/// <summary>
		/// Like the other field initializers here, this is always replaced by the constructor
		/// argument.
		/// </summary>
		X509UseCase _useCase = X509UseCase.FileDecryption;
		string _stFileName = String.Empty;
		string _stMessage = String.Empty;
	}

	/// <summary>
	/// Unlike the other public enums here, this type has no ReleasedEnum attribute, although its
	/// members carry ReleasedEnumMember.
	/// </summary>
	public enum EVerificationFailureReason
	{
		[ReleasedEnumMember]
		SignatureNotInValidityPeriod = 0,
		[ReleasedEnumMember]
		CertificateContainsNoPrivateKey = 1,
		[ReleasedEnumMember]
		CertificateCantUsedForCodeSigning = 2,
		[ReleasedEnumMember]
		CertificateExpired = 3,
		// Named by the visual element repository's verifier (665).
		SignedNotSignedByRoot = 10950,
	}

	[ReleasedClass]
	public class X509UsageException : Exception
	{
		/// <summary>
		/// The constructor always assigns this field, so the initializer never remains in effect.
		/// </summary>
		X509UseCase						_useCase = X509UseCase.FileEncryption;
		
		public X509UsageException(X509UseCase useCase, string message) : base(message)
		{
			_useCase = useCase;
		}

		[ReleasedMember]
		public X509UseCase UseCase 
		{
			get
			{
				return _useCase;
			}
		}
	}

	/// <summary>
	/// Derives from X509UsageException, so handlers that catch the base type also catch
	/// verification failures and can read UseCase from either.
	/// </summary>
	[ReleasedClass]
	public class X509UsageVerificationException : X509UsageException
	{
		EVerificationFailureReason		_failureReason;
	
		public X509UsageVerificationException(
			X509UseCase					useCase,
			EVerificationFailureReason	reason,
			string						message) : base(useCase, message)
		{
			_failureReason = reason;
		}

		[ReleasedMember]
		public EVerificationFailureReason FailureReason
		{
			get
			{
				return _failureReason;
			}
		}
	}
		
	[ReleasedInterface]
	public interface IX509CertificateProvider
	{
		/// <summary>
		/// Gets the security manager when the provider is initialized.
		/// </summary>
		void							Initialize(ISecurityManager securityManager);
		IList<X509Certificate2>			GetX509CircleOfTrust(X509UseCase useCase, Object optionalData);
		X509Certificate2				GetCertForThumbprint(X509UseCase useCase, string stThumbprint);
		X509Certificate2				GetCertForUserName(X509UseCase useCase, string stUserName);
		bool							IsUseCaseSupported(X509UseCase useCase);
		bool							IsUseCaseEnforced(X509UseCase useCase);
		/// <summary>
		/// Returns nothing, so problems must be reported some other way, for example by an
		/// exception such as X509UsageException or by warning events.
		/// </summary>
		void							ValidateCertificates(X509UseCase useCase, X509Certificate2Collection certs, DateTime timeOfUse);
		DateTime						GetUtcTimeStamp(X509UseCase useCase);

		/// <summary>
		/// The digest and encryption algorithms are given as OIDs.
		/// </summary>
		Oid DigestAlgorithm
		{
			get;
		}

		Oid EncryptionAlgorithm
		{
			get;
		}
	};


	[ReleasedInterface]
	public interface IX509CurrentUser
	{
		string Name { get; set; }
		string UserAuthenticationThumbprint { get; set; }
		/// <summary>
		/// The true argument makes any use of this member a compile error, while implementers still
		/// have to provide it so the interface stays compatible.
		/// </summary>
		[Obsolete("Use the two separate properties on IX509CurrentUser2 instead!", true)]
		string SigningAndEncryptionThumbprint { get; set; }
	}

	[ReleasedInterface]
	public interface IX509CurrentUser2 : IX509CurrentUser
	{
		/// <summary>
		/// These two replace the obsolete combined thumbprint with separate ones for encryption and
		/// signing.
		/// </summary>
		string CryptoThumbprint { get; set; }
		string SignatureThumbprint { get; set; }
	}

	[ReleasedInterface]
	public interface IX509CurrentUser3 : IX509CurrentUser2
	{
		string TimestampServer
		{
			get;
		}
	}

	[ReleasedInterface]
	public interface IX509CertificateProvider2 : IX509CertificateProvider
	{
		/// <summary>
		/// Gets all certificates with the given thumbprints. The certificates must be stored in the secure devices certificate store. 
		/// </summary>
		X509Certificate2Collection CollectCertificates(X509UseCase useCase, IList<string> thumbprints);

		/// <summary>
		/// Checks whether the given certificate is valid (check signature algorithm, check validity period, check key usage)
		/// </summary>
		/// <param name="useCase">For this usecase the certificate will be checked</param>
		/// <param name="cert">The certificate</param>
		/// <param name="timeOfUse">The time stamp, for the check, if the certificate is valid.</param>
		/// <param name="bExpired">OUT Parameter, tells whether the certificate is expired or not started.</param>
		/// <param name="bWrongKeyUsage">OUT Parameter, tells if the key usage of the certificate is wrong for the given <paramref name="useCase"/>.</param>
		bool VerifyCertificate(X509UseCase useCase, 
			X509Certificate2 cert, 
			DateTime timeOfUse, 
			out bool bExpired, 
			out bool bWrongKeyUsage);

		/// <summary>
		/// Gets a certificate by its thumbprint
		/// </summary>
		/// <param name="useCase">The usecase that determines the circle of trust</param>
		/// <param name="stThumbprint">The thumbprint</param>
		/// <param name="stStoreName">OUT Parameter, Will return the name of the store that contains the given certificate</param>
		X509Certificate2 GetCertForThumbprint(X509UseCase useCase, string stThumbprint, out string stStoreName);
	}

	[ReleasedInterface]
	public interface IX509SignatureInformationProvider
	{
		/// <summary>
		/// The timestamp found in the signature (or at signing time if no signature exists).
		/// </summary>
		DateTime						TimeStampUtc
		{
			get;
			set;
		}

		/// <summary>
		/// The additional signing information. The format is not fixed and not interoperably.
		/// </summary>
		string							SigningInformation
		{
			get;
			set;
		}

		/// <summary>
		/// The certificates found in the signature
		/// </summary>
		X509Certificate2Collection		Certificates
		{
			get;
		}

		/// <summary>
		/// Sets the certificates
		/// </summary>
		/// <param name="certs">The certificate collection</param>
		void							SetCertificates(X509Certificate2Collection certs);
	};

	/// <summary>
	/// Values are fixed numbers, and new use cases are only appended at the end so stored values
	/// keep their meaning.
	/// </summary>
	[ReleasedEnum]
	public enum X509UseCase
	{
		[ReleasedEnumMember]
		Unknown = 0,		// You should never check your X509Certificates for this usecase
		[ReleasedEnumMember]
		UserAuthentication = 1, 
		[ReleasedEnumMember]
		FileEncryption = 2, 
		[ReleasedEnumMember]
		FileDecryption =3, 
		[ReleasedEnumMember]
		SignFiles = 4, 
		[ReleasedEnumMember]
		VerifySignedFiles = 5, 
		[ReleasedEnumMember]
		SignPrimaryProject = 6, 
		[ReleasedEnumMember]
		VerifySignedPrimaryProject = 7, 
		[ReleasedEnumMember]
		SignXml = 8, 
		[ReleasedEnumMember]
		VerifySignedXml = 9, 
		[ReleasedEnumMember]
		VerifySignedLibrary = 10, 
		[ReleasedEnumMember]
		SignIecDownloadCode = 11, 
		[ReleasedEnumMember]
		SignAndEncryptIecDownloadCode = 12, 
		[ReleasedEnumMember]
		VerifySignedAndOrEncryptedIecDownloadCode = 13, 
		[ReleasedEnumMember]
		EncryptIecDownloadCode = 14, 
		[ReleasedEnumMember]
		EncryptPrimaryProject = 15, 
		[ReleasedEnumMember]
		TlsServerAuthentication = 16,
		[ReleasedEnumMember]
		SignCompiledLibrary = 17,
		[ReleasedEnumMember]
		VerifySignedCompiledLibrary = 18,
		[ReleasedEnumMember]
		SignPackage = 19,
		[ReleasedEnumMember]
		VerifySignedPackage = 20,
		[ReleasedEnumMember]
		SignCertificate = 21,
		[ReleasedEnumMember]
		Validate = 22,
		[ReleasedEnumMember]
		DeviceDescription = 23,
		[ReleasedEnumMember]
		Usb = 24,
		[ReleasedEnumMember]
		RepositorySignatureValidation = 25,
		// The use cases the security manager (644) names, appended with values of their own.
		[ReleasedEnumMember]
		SignProjectFile = 26,
		[ReleasedEnumMember]
		VerifyBytesSilent = 27,
		[ReleasedEnumMember]
		EncryptProjectFiles = 28,
		[ReleasedEnumMember]
		DecryptProjectFiles = 29,
		[ReleasedEnumMember]
		ProtectProjectFiles = 30,
		[ReleasedEnumMember]
		ProjectEncryption = 31,
		[ReleasedEnumMember]
		ApplicationDownloadEncryption = 32,
		[ReleasedEnumMember]
		VerifySelfSignedTrustedCert = 33,
		[ReleasedEnumMember]
		DigitalSignature = 34,
		[ReleasedEnumMember]
		Signing = 35,
		[ReleasedEnumMember]
		SignApplication = 36,
		[ReleasedEnumMember]
		Encryption = 37,
		[ReleasedEnumMember]
		Decryption = 38,
		[ReleasedEnumMember]
		X509encryption = 39,
		[ReleasedEnumMember]
		EncryptedDownload = 40,
		[ReleasedEnumMember]
		SourceOnlyTransferEncryption = 41,
		[ReleasedEnumMember]
		TlsAuthentication = 42,
		[ReleasedEnumMember]
		Authentication = 43,
		[ReleasedEnumMember]
		AuthenticationKeepPrivateKeyIntact = 44,
		[ReleasedEnumMember]
		ClientAuthentication = 45,
		[ReleasedEnumMember]
		SecuredLogin = 46,
		[ReleasedEnumMember]
		EncryptedCommunication = 47,
		[ReleasedEnumMember]
		TLsComminicationValidation = 48,
		[ReleasedEnumMember]
		ValidationContainingChain = 49,
		[ReleasedEnumMember]
		UNPROTECTED = 50,
		[ReleasedEnumMember]
		PROJECT_UNPROTECTED = 51,
		[ReleasedEnumMember]
		PROJECT_ENCRYPTION = 52,
		[ReleasedEnumMember]
		PROJECT_DECRYPTION = 53,
		[ReleasedEnumMember]
		PROJECT_MAC = 54,
		[ReleasedEnumMember]
		PROJECT_ENCRYPTION_SIGN = 55,
		[ReleasedEnumMember]
		BOOT_APPLICATION_ENCRYPTION = 56,
		[ReleasedEnumMember]
		BOOT_APPLICATION_SIGN = 57,
		[ReleasedEnumMember]
		BOOT_APPLICATION_CHECK = 58,
		[ReleasedEnumMember]
		COMPILED_LIBRARY_SIGN = 59,
		[ReleasedEnumMember]
		COMPILED_LIBRARY_VERIFICATION = 60,
		[ReleasedEnumMember]
		COMPILED_LIBRARY_SIGN_ENCRYPTION = 61,
		[ReleasedEnumMember]
		COMPILED_LIBRARY_SIGN_ENCRYPTION_RESTRICTED = 62,
		[ReleasedEnumMember]
		COMPILED_LIBRARY_ENCRYPTION_LEGACY = 63,
		[ReleasedEnumMember]
		COMPILED_LIBRARY_ENCRYPTION_RESTRICTED = 64,
		[ReleasedEnumMember]
		COMPILED_LIBRARY_ENCRYPTION_RESTRICTED_KEYAGREEMENT = 65,
		[ReleasedEnumMember]
		COMPILED_LIBRARY_DECRYPTION = 66,
		[ReleasedEnumMember]
		COMPILED_LIBRARY_DECRYPTION_RESTRICTED = 67,
		[ReleasedEnumMember]
		AUTHENTICODE_VERIFICATION = 68,
		[ReleasedEnumMember]
		USE_TIMESTAMP = 69,
		[ReleasedEnumMember]
		IPSEC_CERTIFICATE = 70,
		// Named by the visual element repository's signing (665).
		CodeSigning = Signing,
		Com = 10950,
		Ucs_PublishRelease = 10951,
	};
}
