using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.SecurityManager.UI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.MessageService;
using System.Windows.Forms;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

namespace _3S.ElreVia.SecurityManager
{
	using PELTELOR.ElreVia.SecurityManager;

	#region Class ShowSecurityScreenCommand

	/// <summary>
	/// Shows the security screen.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_cyber_screen.htm")]
	[TypeGuid("{F3812737-3D28-455F-81E0-F85FCD212ABA}")]
	public class ShowSecurityScreenCommand : IStandardCommand
	{
		#region IStandardCommand

		/// <summary>
		/// Gets the batch command.
		/// </summary>
		/// <value>The batch command.</value>
		public string[] BatchCommand
		{
			get { return ShowSecurityScreenCommand.BATCH_COMMAND; }
		}

		/// <summary>
		/// Gets the category.
		/// </summary>
		/// <value>The category.</value>
		/// <remarks>View.CommandCategory</remarks>
		public Guid Category
		{
			get { return GUID_VIEWCOMMANDCATEGORY; }
		}

		/// <summary>
		/// Gets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			get { return Resources.SecurityScreenDescription; }
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="IStandardCommand"/> is enabled.
		/// </summary>
		/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
		public bool Enabled
		{
			get { return true; }
		}

		/// <summary>
		/// Gets the large icon.
		/// </summary>
		/// <value>The large icon.</value>
		public Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}

		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get { return Resources.SecurityScreenName; }
		}

		/// <summary>
		/// Gets the small icon.
		/// </summary>
		/// <value>The small icon.</value>
		public Icon SmallIcon
		{
			get { return UIHelper.ICON_SECURITY_SCREEN; }
		}

		/// <summary>
		/// Gets the tool tip text.
		/// </summary>
		/// <value>The tool tip text.</value>
		public string ToolTipText
		{
			get { return this.Description; }
		}

		/// <summary>
		/// Gets the unique identifier.
		/// </summary>
		/// <value>The unique identifier.</value>
		internal static readonly Guid GUID_VIEWCOMMANDGUID = new Guid("{F3812737-3D28-455F-81E0-F85FCD212ABA}");

		#endregion

		#region Fields

		private static readonly Guid GUID_VIEWCOMMANDCATEGORY = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");
		private static readonly string[] BATCH_COMMAND = new string[] { "security_manager", "show_security_screen" };

		#endregion

		#region Methods

		/// <summary>
		/// Called after the command has been added to the UI.
		/// </summary>
		public void AddedToUI()
		{
		}

		/// <summary>
		/// Creates the batch arguments.
		/// </summary>
		/// <returns>The batch arguments.</returns>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		/// <summary>
		/// Executes the batch.
		/// </summary>
		/// <param name="arguments">The arguments.</param>
		public void ExecuteBatch(string[] arguments)
		{
			if (APEnvironment.Engine.Frame != null)
			{
				IView view = APEnvironment.Engine.Frame.OpenView(SecurityViewFactory.SECURITY_SCREEN_FACTORY, null);
				if (arguments != null && arguments.Length == 1 && view is ISecurityScreen)
					(view as ISecurityScreen).SetTabControl(arguments[0]);
			}
		}
		/// <summary>
		/// Determines whether this instance is visible.
		/// </summary>
		/// <param name="bContextMenu">If set to <c>true</c>, the command is visible in a context menu.</param>
		/// <returns>
		///   <c>true</c> if this instance is visible; otherwise, <c>false</c>.
		/// </returns>
		/// <remarks>The command is only visible in the menu.</remarks>
		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu && SecurityManager.Singleton.X509CertificateProvider is DefaultX509CertificateProvider;
		}

		/// <summary>
		/// Called after the command has been removed from the UI.
		/// </summary>
		public void RemovedFromUI()
		{
		}

		#endregion
	}

	#endregion

	#region Class X509User

	/// <summary>
	/// The X509 user settings: the thumbprints of the user's certificates and the enforcement flags.
	/// </summary>
	[TypeGuid("{F9996308-BF87-4A69-BCC2-117F9FE3A025}")]
	public class X509User : IX509CurrentUser3
	{
		#region Constructor

		/// <summary>
		/// Constructs a new instance of an X509User.
		/// </summary>
		public X509User()
		{
		}

		/// <summary>
		/// Constructs a new instance of an X509User.
		/// </summary>
		/// <param name="stName">The user name. Should be unique, because the user name is the cetificate's subject name later</param>  
		/// <param name="stSignatureThumbprint">The thumbprint of the certificate re. signatures</param> 
		/// <param name="stDecryptionThumbprint">The thumbprint of the certificate re. cyrptographic operation</param> 
		public X509User(string stName, string stSignatureThumbprint, string stDecryptionThumbprint, string stCommunicationThumbprint)
		{
			m_stName = stName;
			m_stSignature = stSignatureThumbprint;
			m_stDecryption = stDecryptionThumbprint;
			m_stCommunication = stCommunicationThumbprint;
		}

		#endregion

		#region IX509CurrentUser

		/// <summary>
		/// Gets or sets the user's thumbprint to identify the correspondening end point of communication.
		/// </summary>
		public string UserAuthenticationThumbprint
		{
			get { return m_stCommunication; }
			set { m_stCommunication = value; }
		}

		/// <summary>
		/// Gets or sets the user's thumbprint for signature.
		/// </summary>
		public string SignatureThumbprint
		{
			get { return m_stSignature; }
			set { m_stSignature = value; }
		}

		/// <summary>
		/// Gets or sets the user's thumbprint for cryptographic operations.
		/// </summary>
		public string CryptoThumbprint
		{
			get { return m_stDecryption; }
			set { m_stDecryption = value; }
		}

		/// <summary>
		/// DEPRECATED, INVALID ALWAYS
		/// </summary>
		public string SigningAndEncryptionThumbprint
		{
			get { return string.Empty; }
			set { }
		}

		/// <summary>
		/// Gets or sets the user's name.
		/// </summary>
		public string Name
		{
			get { return m_stName; }
			set { m_stName = value; }
		}

		/// <summary>
		/// Gets the timestamp URL.
		/// </summary>
		public string TimestampServer
		{
			get { return this.IsTimestampingOfSignedCompiledLibrariesEnforced ? this.TimestampingServer : null; }
		}

		/// <summary>
		/// Gets or sets if Communication Encryption is enforced.
		/// </summary>
		internal bool IsCommEncryptionEnforced { get; set; }

		/// <summary>
		/// Gets or sets if Project Encryption is enforced.
		/// </summary>
		internal bool IsProjectEncryptionEnforced { get; set; }

		/// <summary>
		/// Gets or sets if Project Signing is enforced.
		/// </summary>
		internal bool IsProjectSignatureEnforced { get; set; }

		/// <summary>
		/// Gets or sets if Boot Application Encryption is enforced.
		/// </summary>
		internal bool IsBootAppEncryptionEnforced { get; set; }

		/// <summary>
		/// Gets or sets if Boot Application Signing is enforced.
		/// </summary>
		internal bool IsBootAppSignatureEnforced { get; set; }

		/// <summary>
		/// Gets or sets if Compiled Library Signing is enforced.
		/// </summary>
		internal bool IsCompiledLibrarySignatureEnforced { get; set; }

		/// <summary>
		/// Gets or sets if Timestamping Of Signed Compiled Libraries is enforced.
		/// </summary>
		internal bool IsTimestampingOfSignedCompiledLibrariesEnforced { get; set; }

		/// <summary>
		/// Gets or sets the timestamping server.
		/// </summary>
		internal string TimestampingServer { get; set; }

		#endregion
		#region Methods

		/// <summary>
		/// Returns the User Name.
		/// </summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		public override string ToString()
		{
			return m_stName;
		}

		#endregion

		#region Members

		private string m_stName = string.Empty;

		private string m_stSignature = string.Empty;

		private string m_stDecryption = string.Empty;

		private string m_stCommunication = string.Empty;

		#endregion
	}

	#endregion

	#region Class DefaultX509CertificateProvider

	/// <summary>
	/// The default implementation for an X509 certificate provider.
	/// </summary>
	public class DefaultX509CertificateProvider : IX509CertificateProvider2
	{
		#region Constructor

		/// <summary>
		/// Constructs a new instance of the default X509 certificate provider.
		/// </summary>
		public DefaultX509CertificateProvider()
		{
		}

		#endregion

		#region IX509CertificateProvider

		/// <summary>
		/// Initializes the certificate provider.
		/// </summary>
		/// <param name="securityManager">The security manager that this certificate provider is initialized for.</param>
		public void Initialize(ISecurityManager securityManager)
		{
			SecurityManager.Singleton.X509CertificateWarning += OnX509CertificateUsageError;
			SecurityManager.Singleton.X509InvalidSignatureWarning += OnX509InvalidSignatureWarning;
		}

		/// <summary>
		/// Not supported since transitive CoTs are not required and the forgotten certificates are not recognized in this implementation.
		/// </summary>
		/// <param name="useCase"></param>
		/// <param name="optionalData"></param>
		/// <returns></returns>
		public IList<X509Certificate2> GetX509CircleOfTrust(X509UseCase useCase, object optionalData)
		{
			throw new InvalidOperationException("Call IObjectManager17.GetCircleOfTrust() instead!");
		}

		/// <summary>
		/// Searches for the certificate with the given thumbprint that can be used for the respective use case.
		/// </summary>
		/// <param name="useCase">The use case in which the certificate is intended to be used.</param>
		/// <param name="stThumbprint">The thumbprint of the certificate to be found.</param>
		/// <returns>The requested certificate.</returns>
		public X509Certificate2 GetCertForThumbprint(X509UseCase useCase, string stThumbprint)
		{
			string pcertificateStore;
			return GetCertForThumbprint(useCase, stThumbprint, out pcertificateStore);
		}

		/// <summary>
		/// Searches for a certificate with the given user name that can be used for the respective use case.
		/// </summary>
		/// <param name="useCase">The use case in which the certificate is intended to be used.</param>
		/// <param name="stUserName">the name of asubject of the cert to be searched for.</param>
		/// <returns>The requested certificate.</returns>
		public X509Certificate2 GetCertForUserName(X509UseCase useCase, string stUserName)
		{
			StoreLocation location = StoreLocation.CurrentUser;

			X509Store store = null;
			bool bInStoreOpened = false;
			if (string.IsNullOrEmpty(stUserName))
				return null;

			for (int i = 0; i < m_astoreNames.Length; i++)// searching in all store names for a match
			{
				try
				{
					store = new X509Store(m_astoreNames[i], location);
					store.Open(OpenFlags.OpenExistingOnly);
					bInStoreOpened = true;
					X509Certificate2Collection fcoll = null;
					fcoll = store.Certificates.Find(X509FindType.FindBySubjectName, stUserName, false);
					if (fcoll != null && fcoll.Count > 0)
					{
						return fcoll[0];
					}
				}
				catch
				{
				}
				finally // do the clean up in finally block to ensure its execution
				{
					if (store != null && bInStoreOpened)
					{
						store.Close();
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Gets a value indicating whether the specified x509 use case is supported.
		/// </summary>
		/// <param name="useCase">The use case.</param>
		/// <returns>true, if the the specified x509 use case is supported, false otherwise.</returns>
		/// <remarks>This default implementation provides all use cases.</remarks>
		public bool IsUseCaseSupported(X509UseCase useCase)
		{
			return true;
		}

		/// <summary>
		/// Gets a value indicating whether the specified use case must be enforced.
		/// </summary>
		/// <param name="useCase">The use case.</param>
		/// <returns>true, if the specified x509 use case is enforced, false otherwise.</returns>
		/// <remarks>The result is taken from the enforcement flags of the current X509 user.</remarks>
		public bool IsUseCaseEnforced(PELTELOR.ElreVia.Core.Security.X509UseCase useCase)
		{
			X509User currentUser = SecurityManager.Singleton.CurrentUser as X509User;
			if (currentUser != null)
			{
				switch (useCase)
				{
					case X509UseCase.PROJECT_ENCRYPTION:
						return currentUser.IsProjectEncryptionEnforced;
					case X509UseCase.PROJECT_DECRYPTION:
					case X509UseCase.PROJECT_MAC:
						return currentUser.IsProjectSignatureEnforced;
					case X509UseCase.BOOT_APPLICATION_ENCRYPTION:
						return currentUser.IsBootAppEncryptionEnforced;
					case X509UseCase.BOOT_APPLICATION_CHECK:
						return currentUser.IsBootAppSignatureEnforced;
					case X509UseCase.COMPILED_LIBRARY_SIGN:
						return currentUser.IsCompiledLibrarySignatureEnforced;
					case X509UseCase.USE_TIMESTAMP:
						return true;
					default:
						return false;
				}
			}

			return false;
		}

		internal bool HasEnhancedUsage(X509Certificate2 cert, String usageOid)
		{
			bool found = false;

			var exts = cert.Extensions.OfType<X509EnhancedKeyUsageExtension>();
			foreach (var ext in exts)
			{
				var usages = ext.EnhancedKeyUsages;
				var oidEnumerator = usages.GetEnumerator();
				while (oidEnumerator.MoveNext())
				{
					if (oidEnumerator.Current.Value == usageOid)
					{
						found = true;
						break;
					}
				}
				if (found)
				{
					break;
				}
			}
			return found;
		}

		/// <summary>
		/// Validates the given X509 certificates for the given use case.
		/// </summary>
		/// <param name="useCase">The use case to validate for.</param>
		/// <param name="certs">The certificates to validate.</param>
		/// <param name="timeOfUse">The time this validation takes place, useful for storing the validation result temporarily.</param>
		public void ValidateCertificates(X509UseCase useCase, X509Certificate2Collection certs, DateTime timeOfUse)
		{
			if (certs != null && certs.Count > 0)
			{
				switch (useCase)
				{
					case X509UseCase.BOOT_APPLICATION_ENCRYPTION:
					case X509UseCase.BOOT_APPLICATION_CHECK:
					case X509UseCase.PROJECT_ENCRYPTION:
					case X509UseCase.PROJECT_MAC:
					case X509UseCase.COMPILED_LIBRARY_ENCRYPTION_RESTRICTED_KEYAGREEMENT:
					case X509UseCase.COMPILED_LIBRARY_ENCRYPTION_RESTRICTED:
					case X509UseCase.COMPILED_LIBRARY_DECRYPTION_RESTRICTED:
					case X509UseCase.COMPILED_LIBRARY_DECRYPTION:
					case X509UseCase.COMPILED_LIBRARY_VERIFICATION:
						for (X509Certificate2Enumerator enumerator = certs.GetEnumerator(); enumerator.MoveNext();)
						{
							X509Certificate2 cert = enumerator.Current;
							if (timeOfUse < cert.NotBefore || timeOfUse > cert.NotAfter)
							{
								throw new X509UsageVerificationException(useCase, EVerificationFailureReason.CertificateExpired, Resources.Error_CertificateExpired + " (" + cert.SubjectName.Name + ")");
							}
						}
						break;
					case X509UseCase.COMPILED_LIBRARY_SIGN:
					case X509UseCase.COMPILED_LIBRARY_SIGN_ENCRYPTION_RESTRICTED:
					case X509UseCase.AUTHENTICODE_VERIFICATION:
					case X509UseCase.USE_TIMESTAMP:
						for (X509Certificate2Enumerator enumerator = certs.GetEnumerator(); enumerator.MoveNext();)
						{
							X509Certificate2 cert = enumerator.Current;
							if (timeOfUse < cert.NotBefore || timeOfUse > cert.NotAfter)
							{
								throw new X509UsageVerificationException(useCase, EVerificationFailureReason.CertificateExpired, Resources.Error_CertificateExpired + " (" + cert.SubjectName.Name + ")");
							}
							if (!HasEnhancedUsage(cert, ENHANCED_KEY_USAGE_CODE_SIGNING_OID))
							{
								throw new X509UsageVerificationException(useCase, EVerificationFailureReason.CertificateCantUsedForCodeSigning, String.Format(Resources.Error_CertificateNotCodeSigning, cert.SubjectName.Name));
							}
							if (useCase == X509UseCase.COMPILED_LIBRARY_SIGN || useCase == X509UseCase.COMPILED_LIBRARY_SIGN_ENCRYPTION_RESTRICTED)
							{
								if (!cert.HasPrivateKey)
								{
									throw new X509UsageVerificationException(useCase, EVerificationFailureReason.CertificateContainsNoPrivateKey, Resources.Error_CertificateNoPrivateKey);
								}
							}
						}
						break;
					case X509UseCase.BOOT_APPLICATION_SIGN:
					case X509UseCase.PROJECT_ENCRYPTION_SIGN:
					case X509UseCase.PROJECT_DECRYPTION:
					case X509UseCase.COMPILED_LIBRARY_SIGN_ENCRYPTION:
						// Depending on the key usage flags the best certificate from a certificate chain that's integrity we check here via the trust that this provider implies
						// For certicicatechain that consists of 1 root certificate and n subordinated certificates the root certificate is always the last certificate in the chain
						X509Certificate2 referenceCert = null;
						if (certs.Count > 1)
						{
							for (X509Certificate2Enumerator enumerator = certs.GetEnumerator(); enumerator.MoveNext();)
							{
								X509Certificate2 enumCert = enumerator.Current;
								if (enumCert.Extensions != null)
								{
									for (X509ExtensionEnumerator extEnum = enumCert.Extensions.GetEnumerator(); extEnum.MoveNext();)
									{
										X509KeyUsageExtension keyUsageExtension = extEnum.Current as X509KeyUsageExtension;
										if (keyUsageExtension != null)
										{
											if (keyUsageExtension.KeyUsages.HasFlag(X509KeyUsageFlags.DigitalSignature))
											{
												referenceCert = enumCert;
												break;
											}
										}
									}
								}
								if (referenceCert != null)
								{
									break;
								}
							}
						}
						if (referenceCert == null)
						{
							referenceCert = certs[0];
						}
						if (timeOfUse < referenceCert.NotBefore || timeOfUse > referenceCert.NotAfter)
						{
							throw new X509UsageVerificationException(useCase, EVerificationFailureReason.SignatureNotInValidityPeriod, string.Format(Resources.Error_SignatureNotInValidityPeriod, referenceCert.Subject));
						}
						break;
				}
			}
		}

		/// <summary>
		/// Retrieves the current utc time stamp for the given use case.
		/// </summary>
		/// <param name="useCase">The use case.</param>
		/// <returns>The actual time stamp.</returns>
		/// <remarks>Whithout network support in CODESO V2 there's no site where you should obtain the time from - just get local time</remarks>
		public DateTime GetUtcTimeStamp(X509UseCase useCase)
		{
			return DateTime.UtcNow;
		}

		#endregion

		#region IX509CertificateProvider2 Member

		/// <summary>
		/// Gets the OID of the digest algorithm to be used in the respective use case.
		/// </summary>
		public Oid DigestAlgorithm
		{
			get { return Constants.OID_DIGEST_ALGORITHM_SHA256; }
		}

		/// <summary>
		/// Gets the OID of the encryption algorithm to be used in the respective use case.
		/// </summary>
		public Oid EncryptionAlgorithm
		{
			get { return Constants.OID_ENCRYPTION_ALGORITHM_AES256; }
		}

		/// <summary>
		/// Search for the best matching certificates for the use case of a comma separated list of thumbprints.
		/// </summary>
		/// <param name="useCase">The use case in which the collected certificates are intended to be used.</param>
		/// <param name="thumbprints">The list of thumbprints as comma separated list of hex strings</param> 
		/// <returns>The requested certificates or null if any error occured.</returns>
		public X509Certificate2Collection CollectCertificates(X509UseCase useCase, IList<string> thumbprints)
		{
			X509Certificate2Collection col = null; // there might be no members after all

			if (thumbprints != null)
			{
				foreach (string stThumb in thumbprints)
				{
					try
					{
						X509Certificate2 cert = GetCertForThumbprint(useCase, stThumb);
						if (cert != null)
						{
							if (col == null)
								col = new X509Certificate2Collection();
							col.Add(cert);
						}
					}
					catch // try to get as many as possible
					{ }
				}
			}

			return col;
		}

		/// <summary>
		/// assessment of a given certificate for a given use case
		/// </summary>
		/// <param name="useCase">a use case determines whether identity or privacy must be considered with respect to statement about the correctness</param>
		/// <param name="cert"></param>
		/// <param name="timeOfUse"></param>
		/// <returns>
		/// a boolean flag stating if a given certificate is acceptable 
		/// </returns>
		public bool VerifyCertificate(X509UseCase useCase, X509Certificate2 cert, DateTime timeOfUse, out bool bExpired, out bool bWrongKeyUsage)
		{
			bExpired = false;
			bWrongKeyUsage = false;
			bool bOk = true;

			if (cert != null)
			{
				// order in this verification is relevant: First the time validation then key verification!!!
				// otherwise the user will get another error message that insists on key usgae check overruling for expired certificates!

				if (useCase != X509UseCase.PROJECT_UNPROTECTED) // no verification for unprotected use
				{
					if (timeOfUse < cert.NotBefore || timeOfUse > cert.NotAfter)
					{
						bOk = false;
						bExpired = true;
					}
				}

				if (useCase == X509UseCase.UNPROTECTED)
				{
					bOk = false;
					bWrongKeyUsage = true;
					if (cert.Extensions != null)
					{
						for (X509ExtensionEnumerator enumEx = cert.Extensions.GetEnumerator(); enumEx.MoveNext(); )
						{
							X509EnhancedKeyUsageExtension enhKeyUseExt = enumEx.Current as X509EnhancedKeyUsageExtension;
							if (enhKeyUseExt != null)
							{
								if (enhKeyUseExt.EnhancedKeyUsages["1.3.6.1.5.5.7.3.1"] != null)
								{
									bWrongKeyUsage = false;
									break;
								}
							}
						}
						if (!bExpired && !bWrongKeyUsage)
						{
							bOk = true;
						}
					}
				}
				else
				{
					List<X509KeyUsageExtension> kues = cert.Extensions.OfType<X509KeyUsageExtension>().ToList();
					if (kues != null && kues.Count > 0)
					{
						string stThumb = cert.Thumbprint;

						bWrongKeyUsage = true;
						X509KeyUsageFlags flags;
						switch (useCase)
						{
							case X509UseCase.PROJECT_UNPROTECTED:
							case X509UseCase.COMPILED_LIBRARY_DECRYPTION:
							case X509UseCase.BOOT_APPLICATION_ENCRYPTION:
							case X509UseCase.PROJECT_ENCRYPTION:
								flags = X509KeyUsageFlags.DataEncipherment | X509KeyUsageFlags.KeyEncipherment;
								break;
							case X509UseCase.COMPILED_LIBRARY_ENCRYPTION_RESTRICTED_KEYAGREEMENT:
								flags = X509KeyUsageFlags.KeyAgreement | X509KeyUsageFlags.KeyEncipherment | X509KeyUsageFlags.NonRepudiation | X509KeyUsageFlags.DigitalSignature;
								break;
							case X509UseCase.COMPILED_LIBRARY_VERIFICATION:
							case X509UseCase.COMPILED_LIBRARY_DECRYPTION_RESTRICTED:
							case X509UseCase.PROJECT_DECRYPTION:
							case X509UseCase.PROJECT_MAC:
							case X509UseCase.BOOT_APPLICATION_CHECK:
							case X509UseCase.BOOT_APPLICATION_SIGN:
							case X509UseCase.COMPILED_LIBRARY_SIGN_ENCRYPTION:
							case X509UseCase.PROJECT_ENCRYPTION_SIGN:
								flags = X509KeyUsageFlags.DigitalSignature;
								break;
							case X509UseCase.IPSEC_CERTIFICATE:
								flags = X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign;
								break;
							default:
								return bOk;
						}
						foreach (X509KeyUsageExtension kue in kues)
						{
							if ((kue.KeyUsages & flags) > 0)
							{
								bWrongKeyUsage = false;
								break;
							}
							else
							{
								if (bWrongKeyUsage)
								{
									bOk = false;
								}
							}
						}
					}
				}
			}
			return bOk;
		}

		#endregion

		#region IX509Certificate2 private methods

		/// <summary>
		/// Searches for the certificate with the given thumbprint that can be used for the respective use case.
		/// </summary>
		/// <param name="useCase">The use case in which the certificate is intended to be used.</param>
		/// <param name="stThumbprint">The thumbprint of the certificate to be found.</param>
		/// <param name="stStoreName">Returns the name of the certificate store that contains the certificate with the given thumbprint</param>
		/// <returns>The requested certificate.</returns>
		public X509Certificate2 GetCertForThumbprint(X509UseCase useCase, string stThumbprint, out string stStoreName)
		{
			StoreLocation location = StoreLocation.CurrentUser;

			X509Store store = null;
			stStoreName = string.Empty; // initial
			bool bInStoreOpened = false;

			if (useCase == X509UseCase.COMPILED_LIBRARY_ENCRYPTION_LEGACY || useCase == X509UseCase.UNPROTECTED || useCase == X509UseCase.BOOT_APPLICATION_ENCRYPTION)
			{
				try
				{
					store = new X509Store(COMM_STORE_NAME, location);
					store.Open(OpenFlags.OpenExistingOnly);
					bInStoreOpened = true;
					X509Certificate2Collection fcoll = null;
					if (!String.IsNullOrEmpty(stThumbprint))
						fcoll = store.Certificates.Find(X509FindType.FindByThumbprint, stThumbprint, false);

					if (fcoll != null && fcoll.Count == 1)
					{
						stStoreName = COMM_STORE_NAME;
						return fcoll[0];
					}
				}
				catch
				{
				}
				finally // do the clean up in finally block to ensure its execution
				{
					if (store != null && bInStoreOpened)
					{
						store.Close();
					}
				}
			}
			for (int i = 0; i < m_astoreNames.Length; i++)// searching in all store names for a match
			{
				bInStoreOpened = false; // reset
				try
				{
					store = new X509Store(m_astoreNames[i], location);
					store.Open(OpenFlags.OpenExistingOnly);
					bInStoreOpened = true;
					X509Certificate2Collection fcoll = null;
					if (!String.IsNullOrEmpty(stThumbprint))
						fcoll = store.Certificates.Find(X509FindType.FindByThumbprint, stThumbprint, false);

					if (fcoll != null && fcoll.Count == 1)
					{
						stStoreName = m_astoreNames[i].ToString();
						return fcoll[0];
					}
				}
				catch
				{
				}
				finally // do the clean up in finally block to ensure its execution
				{
					if (store != null && bInStoreOpened)
					{
						store.Close();
					}
				}
			}
			return null;
		}

		#endregion

		// Event handler to handle the different X509 errors. 
		// We replace the SecurityManager's default functionality in several aspects!
		private void OnX509InvalidSignatureWarning(object sender, X509InvalidSignatureEventArgs e)
		{
			X509User cu = SecurityManager.Singleton.CurrentUser as X509User;
			if (cu != null)
			{
				string stMessage = e.Message;
				switch (e.UseCase)
				{
					case X509UseCase.PROJECT_DECRYPTION:
						{
							if (cu.IsProjectSignatureEnforced)
							{
								stMessage = string.Format(Resources.Error_InvalidFileSignature, e.FileName);
								APEnvironment.MessageService.Error(stMessage, "Error_InvalidFileSignature");
								e.ThrowException = true;
							}
							else
							{
								stMessage += Environment.NewLine + Environment.NewLine + Resources.Prompt_SignatureInvalid_OpenPrimaryProjectAnyway;
								if (APEnvironment.MessageService.Prompt(stMessage, PromptChoice.YES_NO, PromptResult.NO, "Prompt_Error_MissingSignature_PrimaryProject") == PromptResult.YES)
								{
									e.ThrowException = false;
								}
								else
								{
									e.ThrowException = true;
								}
							}
						}
						break;
					case X509UseCase.PROJECT_MAC:
						if (cu.IsProjectSignatureEnforced)
						{
							APEnvironment.MessageService.Error(stMessage, "Error_InvalidFileSignature");
							e.ThrowException = true;
						}
						break;
				}
			}
		}

		private void OnX509CertificateUsageError(object sender, X509CertificateWarningEventArgs e)
		{
			if (e.UseCase == X509UseCase.PROJECT_UNPROTECTED) // let's opt for the primary project missing his certificate(s)
			{
				if (e.MissingCertificates != null && e.MissingCertificates.Count > 0) // we do not prompt for unprotected certificates from mediators, you'll notice when opening the mediator project without its own primary project file
				{
					string stMissing = string.Empty;
					foreach (string member in e.MissingCertificates)
					{
						stMissing += Environment.NewLine + member;
					}
					string stMessage = string.Format(Resources.Prompt_MissingCertificates_PrimaryProject, e.Info, stMissing);
					if (PromptResult.NO == APEnvironment.MessageService.Prompt(stMessage, PromptChoice.YES_NO, PromptResult.NO, "Prompt_MissingCertificates_PrimaryProject"))
					{
						throw new SilentOperationCancelledException(null);
					}
				}
			}
			else if (e.UseCase == X509UseCase.PROJECT_ENCRYPTION && sender == APEnvironment.ObjectMgr) // let's opt for the primary project missing his certificate(s)
			{
				// When creating a new Primary project we probably messed up completely - so no certificates in user certificate store.
				// If this is caught when a new project is created or the save operation explicitly triggered, 
				// offer to save the project unencrypted (i.e this answers whether the save operation might resume!)
				string stMessage = string.Format(Resources.Prompt_PrimaryProjectSave_NoCertificates, e.Info);
				if (PromptResult.NO == APEnvironment.MessageService.Prompt(stMessage, PromptChoice.YES_NO, PromptResult.NO, "Prompt_Error_MissingCertificates_PrimaryProject"))
				{
					throw new SilentOperationCancelledException(null);
				}
			}
		}

		/// <summary>
		/// Loads the first X509 user stored in the options.
		/// </summary>
		/// <returns>The first X509 user, or null if there is none.</returns>
		internal X509User LoadActiveUserFromOptions()
		{
			X509User x509cu = null;
			try
			{
				IList<X509User> userList = Options.ReadX509UsersFromOptionXml();
				if (userList != null && userList.Count > 0)
					return userList[0];
			}
			catch
			{
			}
			return x509cu;
		}

		/// <summary>
		/// The X509 cert is added to the store if it doesn't exist previously.
		/// </summary>
		/// <param name="cert"></param>
		/// <param name="useCase"></param>
		internal static void AddCertToStore(X509Certificate2 cert, X509UseCase useCase)
		{
			if (cert == null)
			{
				return;
			}

			bool bStoreOpened = false;
			X509Store store = null;
			try
			{
				if (string.IsNullOrEmpty(cert.FriendlyName))
				{
					if (useCase == X509UseCase.UNPROTECTED)
						cert.FriendlyName = Resources.FriendlyName_EncryptedCommunication;
					else if (useCase == X509UseCase.BOOT_APPLICATION_ENCRYPTION)
						cert.FriendlyName = Resources.FriendlyName_EncryptedDownload;
				}
				store = new X509Store(COMM_STORE_NAME, StoreLocation.CurrentUser);
				store.Open(OpenFlags.ReadWrite);
				bStoreOpened = true;
				X509Certificate2Collection coll = store.Certificates.Find(X509FindType.FindByThumbprint, cert.Thumbprint, false);
				if (coll == null || coll.Count == 0)
				{
					store.Add(cert);
				}
			}
			catch
			{
			}
			finally
			{
				if (store != null && bStoreOpened)
				{
					store.Close();
				}
			}
		}

		[DllImport("crypt32.dll", CharSet = CharSet.Unicode)]
		public static extern bool CertUnregisterSystemStore([MarshalAs(UnmanagedType.LPWStr)] string systemStore, uint flags);

		internal void DeleteCertStore()
		{
			const int CERT_SYSTEM_STORE_LOCATION_SHIFT = 16;
			const int CERT_SYSTEM_STORE_CURRENT_USER = 1 << CERT_SYSTEM_STORE_LOCATION_SHIFT;

			const uint CERT_STORE_DELETE_FLAG = 0x00000010;
			CertUnregisterSystemStore(COMM_STORE_NAME, CERT_STORE_DELETE_FLAG | CERT_SYSTEM_STORE_CURRENT_USER);
		}

		#region members

		private const string ENHANCED_KEY_USAGE_CODE_SIGNING_OID = "1.3.6.1.5.5.7.3.3";

		// for the time being we use our own certificate store inside Windows cert manager
		private const string COMM_STORE_NAME = "Controller Certificates";

		private static readonly StoreName[] m_astoreNames = new StoreName[]{
										   StoreName.My,
										   StoreName.TrustedPeople,
										   StoreName.AddressBook,
										   StoreName.AuthRoot,
										   StoreName.CertificateAuthority,
										   StoreName.Root,
										   StoreName.TrustedPublisher};
		#endregion
	}

	#endregion
}
