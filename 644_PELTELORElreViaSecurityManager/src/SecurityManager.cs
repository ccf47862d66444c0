/*
 * Provides the platform's security manager: it signs and verifies XML documents and byte arrays
 * with X.509 certificates through CMS/PKCS#7, encrypts project files and streams with a random AES
 * key that is RSA-wrapped for each certificate in a circle of trust, and wraps streams with a
 * Rijndael key derived from their SHA-256 checksum. The constructor picks a certificate provider
 * and, for enforced use cases, installs static callbacks on AuthFileStream that route back through
 * the static Singleton. OnAllSystemInstancesAvailable must run after construction, once other
 * services exist; it loads TLS validators and the UI provider and subscribes to engine,
 * project-save and download events. Signing and verification failures are reported through
 * X509InvalidSignatureWarning, whose handlers decide via ThrowException whether an
 * X509UsageException is raised or a null or empty result is returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Utilities;
using _3S.ElreVia.SecurityManager;
using ChunkedMemoryStream = ELREVIA.AuthZipArchive.ChunkedMemoryStream;

namespace PELTELOR.ElreVia.SecurityManager
{
	/// <summary>
	/// All six ISecurityManager interface versions are served by this one instance. The static
	/// callbacks at the end of the class reach it only through Singleton, so they depend on an
	/// instance having been constructed first.
	/// </summary>
	[TypeGuid("{FAC0F50B-1862-4039-BBAD-D6FB0DE10BE0}")]
	[SystemInterface("PELTELOR.ElreVia.Core.Security.ISecurityManager")]
	public class SecurityManager : ISecurityManager6, ISecurityManager5, ISecurityManager4, ISecurityManager3,
	                               ISecurityManager2, ISecurityManager, ISystemInstanceRequiresInitialization
	{
		/// <summary>
		/// Overwritten by every constructor call, so the most recently constructed instance is the
		/// one the static callbacks use.
		/// </summary>
		internal static SecurityManager Singleton = null;

		/// <summary>
		/// Component GUID looked up through ComponentManager for an optional external certificate
		/// provider; when no instance can be created, DefaultX509CertificateProvider is used
		/// instead.
		/// </summary>
		internal static readonly Guid X509_CERT_PROVIDER_GUID = new Guid("{90E12F78-11B3-4372-833B-7637B2162D9F}");

		/// <summary>
		/// 1 MiB copy buffer used by the checksum stream methods when moving data through a
		/// CryptoStream.
		/// </summary>
		const int BUFFER_SIZE = 1048576;
		const int CHECKSUM_SIZE = 32;
		/// <summary>
		/// Length in bytes of both the salt and the IV that SaveChecksumStream writes after the
		/// header and LoadChecksumStream reads back.
		/// </summary>
		const int SALT_IV_SIZES = 16;
		/// <summary>
		/// 32 bytes is both the derived Rijndael key length and the length of the SHA-256 checksum
		/// stored in a checksum stream.
		/// </summary>
		const int KEY_SIZE_BYTES = 32;
		/// <summary>
		/// Same 256-bit size in bits; KeySize is set from it before the key bytes are assigned.
		/// </summary>
		const int KEY_SIZE_BITS = 256;

		/// <summary>
		/// Guards the one-time TLS probe in TlsCommunicationSupport; set before probing, so a
		/// failed probe is not retried.
		/// </summary>
		bool _bInitialized;
		/// <summary>
		/// Stays at the enum's default value when the TLS probe fails.
		/// </summary>
		TlsVersion _tlsVersion;
		/// <summary>
		/// Null when validator creation threw; GetTlsCommunicationValidator then returns the
		/// default validator.
		/// </summary>
		IList<ITlsCommunicationValidator> _validators;
		readonly IX509CertificateProvider _certProvider;
		/// <summary>
		/// Assigned in OnAllSystemInstancesAvailable, so X509UIProvider returns null before that
		/// call.
		/// </summary>
		IX509UIProvider _uiProvider;
		/// <summary>
		/// Shared by all instances; only used to produce the salt and IV for checksum streams.
		/// </summary>
		static readonly RandomNumberGenerator RNG = new RNGCryptoServiceProvider();
		/// <summary>
		/// Set by Initialize from stored options or by any caller through CurrentUser; read by the
		/// download check and the signing callbacks.
		/// </summary>
		IX509CurrentUser _currentUser;

		/// <summary>
		/// The provider is initialized with this instance before its enforced use cases are
		/// queried. AuthFileStream hooks are installed only for enforced use cases; for the others
		/// the static hooks are left as they were.
		/// </summary>
		public SecurityManager()
		{
			// singleton without internal access but needed for SecurityPolicyAttributes
			Singleton = this;

			// No security specific exports. Check that no X509UseCase is "enforced"!
			_certProvider =
				ComponentManager.Singleton.TryCreateInstance<IX509CertificateProvider>(X509_CERT_PROVIDER_GUID)
				?? new DefaultX509CertificateProvider();
			// Passing this lets the provider call back into the manager during its own setup.
			_certProvider.Initialize(this);

			// When project-file signing is enforced, both the signature-file writer and the byte
			// signer are routed to the static methods at the end of this class.
			if (this._certProvider.IsUseCaseEnforced(X509UseCase.SignProjectFile))
			{
				AuthFileStream.ActionCreateSignatureFile = ActionCreateSignatureFile;
				AuthFileStream.FuncSignBytes = FuncSignBytes;
			}

			// Silent verification gets its own hook, independent of whether signing is enforced.
			if (this._certProvider.IsUseCaseEnforced(X509UseCase.VerifyBytesSilent))
				AuthFileStream.ActionVerifyBytes = ActionVerifyBytes;
		}

		/// <summary>
		/// Runs once all system instances exist, so APEnvironment services can be used here, which
		/// the constructor does not do. A failure while creating TLS validators is swallowed and
		/// leaves _validators null.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			try
			{
				// ToList takes a snapshot, so validators created later are not considered.
				this._validators = APEnvironment.TryCreateFirstCreateITlsCommunicationValidator().ToList();
			}
			catch
			{
				// no TLS support
			}

			// Falls back to the default UI provider when the environment supplies none.
			this._uiProvider = APEnvironment.X509UIProviderOrNull ?? new DefaultX509UIProvider();

			// Engine initialization triggers loading the active user; project saves and
			// application downloads get the certificate checks defined below.
			APEnvironment.Engine.Initialized += Engine_Initialized;
			APEnvironment.ObjectMgr.ProjectSaving += ObjectMgr_ProjectSaving;
			APEnvironment.OnlineMgr.BeforeApplicationDownload += OnlineMgr_BeforeApplicationDownload;
		}

		/// <summary>
		/// Cancels an application download when X509 encryption is enforced, the primary project
		/// contains the target object, that object implements IOnlineApplicationObject9, and it is
		/// not configured to encrypt with certificates. Downloads whose target object is missing or
		/// of another type pass unchanged.
		/// </summary>
		void OnlineMgr_BeforeApplicationDownload(object sender, OnlineCancelEventArgs e)
		{
			// error occurred, ignore
			if (e.Exception != null)
				return;

			// check if X509 encryption is enforced
			bool bIsEnforced = false;
			// An X509User's own IsBootAppEncryptionEnforced decides; for any other user, including
			// null, enforcement comes only from the provider's ApplicationDownloadEncryption use
			// case.
			var user = this.CurrentUser as X509User;
			if (user != null)
				bIsEnforced = user.IsBootAppEncryptionEnforced;
			else if (this.X509CertificateProvider.IsUseCaseEnforced(X509UseCase.ApplicationDownloadEncryption))
				bIsEnforced = this.X509CertificateProvider.IsUseCaseEnforced(X509UseCase.ApplicationDownloadEncryption);

			// check if encryption is available, otherwise abort download
			if (bIsEnforced &&
			    APEnvironment.Engine.Projects.PrimaryProject != null &&
			    APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.ObjectGuid) &&
			    APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.ObjectGuid).Object
			                 is IOnlineApplicationObject9 onlineObject &&
			    !onlineObject.EncryptedDownloadWithX509Certificates)
			{
				// Cancelling with an X509UsageException lets the caller report the missing
				// certificate rather than a generic abort.
				e.Cancel(new X509UsageException(X509UseCase.ApplicationDownloadEncryption,
				                                Resources.Error_DownloadEncryption_NoCertificate));
			}
		}

		/// <summary>
		/// Before the primary project is saved, checks whether at least one circle-of-trust
		/// certificate has a private key. If the circle is non-empty and none has one, the user is
		/// prompted, and answering Yes cancels the save. A null or empty circle, and saves of other
		/// projects, pass untouched.
		/// </summary>
		void ObjectMgr_ProjectSaving(object sender, ProjectSavingEventArgs e)
		{
			// error occurred, ignore
			if (e.Exception != null)
				return;

			if (APEnvironment.Engine.Projects.PrimaryProject != null &&
			    APEnvironment.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
			{
				// The circle of trust is read for the project being saved, which the check above
				// has matched to the primary project.
				var certsOfCircleOfTrust = APEnvironment.ObjectMgr.GetX509CircleOfTrust(e.ProjectHandle);
				if (certsOfCircleOfTrust is { Count: > 0 })
				{
					bool bCertWithPrivateKeyFound = false;
					foreach (var cert2 in certsOfCircleOfTrust)
					{
						if (cert2.HasPrivateKey)
						{
							bCertWithPrivateKeyFound = true;
							break;
						}
					}

					if (!bCertWithPrivateKeyFound)
					{
						// Yes is both the preselected answer and the one that cancels the save;
						// the last argument passes the prompt's resource name as its identifier.
						if (PromptResult.Yes == APEnvironment.MessageService.Prompt(Resources.Warning_Prompt_NoCertWithPrivateKey,
						                                                            PromptChoice.YesNo, PromptResult.Yes,
						                                                            "Warning_Prompt_NoCertWithPrivateKey"))
						{
							// The wrapping SilentOperationCancelledException carries the usage
							// error for ProtectProjectFiles as its inner exception.
							e.Cancel(new SilentOperationCancelledException(
							         new X509UsageException(X509UseCase.ProtectProjectFiles,
							                                Resources.Error_FileEncryption_NoCertificate)));
						}
					}
				}
			}
		}

		/// <summary>
		/// Invoked on every Initialized event, so the active user may be reloaded several times
		/// during a session.
		/// </summary>
		void Engine_Initialized()
		{
			// called for each profile once! but only on starting an solution with that profile
			Initialize();
		}

		/// <summary>
		/// Only the default provider can load the active user from options; if loading throws,
		/// CurrentUser keeps its previous value.
		/// </summary>
		void Initialize()
		{
			// With an external provider nothing is loaded here, so CurrentUser stays whatever a
			// caller set.
			if (this._certProvider is DefaultX509CertificateProvider cp)
			{
				try
				{
					this.CurrentUser = cp.LoadActiveUserFromOptions();
				}
				catch
				{
					// ignore errors
				}
			}
		}

		#region ISecurityManager3 Members

		/// <summary>
		/// Probes TLS 1.2 support lazily on first read by checking whether the SslProtocols enum
		/// defines Tls12; Enum.Parse throws when the name is unknown.
		/// </summary>
		public TlsVersion TlsCommunicationSupport
		{
			get
			{
				if (this._bInitialized == false)
				{
					this._bInitialized = true;
					try
					{
						// Only the parse outcome matters; the parsed value is discarded.
						Enum.Parse(typeof(SslProtocols), "Tls12");
						this._tlsVersion = TlsVersion.Tls12;
					}
					catch
					{
						// no TLS support
					}
				}

				return this._tlsVersion;
			}
		}

		/// <summary>
		/// Chooses, from the loaded validators, the trustworthy one reporting the highest
		/// ValidationSupport. Selection starts at Invalid with the default validator, and only a
		/// strictly higher level replaces the current best, so on a tie the earlier validator
		/// stays.
		/// </summary>
		public ITlsCommunicationValidator GetTlsCommunicationValidator(string stNodeName, IDeviceIdentification ident,
		                                                               Guid objectGuid)
		{
			ValidationSupport currentSupport = ValidationSupport.Invalid;
			ITlsCommunicationValidator finalValidator = DefaultTlsCommunicationValidator.Singleton;

			// loop over all found validators to search for first marked as trustworthy one
			if (this._validators != null && this._validators.Count > 0)
			{
				foreach (var validator in this._validators)
				{
					// Every validator is asked, including ones later rejected as untrustworthy, so
					// their CheckValidationSupport runs regardless.
					var tempSupport = validator.CheckValidationSupport(stNodeName, ident, objectGuid);

					// lock mode! multiple validators in secure mode not allowed
					if (tempSupport == currentSupport && currentSupport == ValidationSupport.Exlusive)
					{
						throw new TlsCommunicationException(
						                                    "Aborting communication: Multiple exclusive TLS Validators found! Check your profile!");
					}

					// Validators from assemblies that fail IsTrustworthyType are never returned,
					// whatever level they report.
					if (IsTrustworthyType(validator.GetType()) && tempSupport > currentSupport)
					{
						currentSupport = tempSupport;
						finalValidator = validator;
					}
				}
			}

			return finalValidator;
		}

		/// <summary>
		/// Plain storage with no validation; null is accepted and makes CurrentUser2 null as well.
		/// </summary>
		public IX509CurrentUser CurrentUser
		{
			get => this._currentUser;
			set => this._currentUser = value;
		}

		public IX509UIProvider X509UIProvider => this._uiProvider;

		public IX509CertificateProvider X509CertificateProvider => this._certProvider;

		#endregion

		#region XML Signing, Encryption

		/// <summary>
		/// Produces an enveloped XML-DSig signature over the whole document. Existing Signature and
		/// SignedBy elements are removed first, so re-signing replaces them. A SignedBy block
		/// holding the subject name, the provider's UTC timestamp in ticks and the base64
		/// certificate is then appended, a warning comment is inserted before the root once, and
		/// the XML is reformatted before signing. On any failure the warning event decides between
		/// throwing and returning an empty string.
		/// </summary>
		public string SignXml(X509UseCase useCase, X509Certificate2 certWithPrivateKey, string stXmlToSign, string stSource)
		{
			var stRet = string.Empty;
			try
			{
				//generate new certificate to ensure we have one without PIN
				RSACryptoServiceProvider key = (RSACryptoServiceProvider)certWithPrivateKey.PrivateKey;
				// newKey opens the key container named by the certificate's private key, using the
				// provider type and name taken from a temporary 2048-bit provider; the signature
				// is computed with newKey, not with the certificate's key object.
				RSACryptoServiceProvider newKey;
				using (var dummyProvider = new RSACryptoServiceProvider(2048))
				{
					CspKeyContainerInfo info = dummyProvider.CspKeyContainerInfo;
					var p = new CspParameters(info.ProviderType, info.ProviderName, key.CspKeyContainerInfo.KeyContainerName);
					newKey = new RSACryptoServiceProvider(2048, p);
				}
				XmlDocument doc = new XmlDocument();
				doc.PreserveWhitespace = true;
				doc.LoadXml(stXmlToSign);

				// The loop runs backwards because GetElementsByTagName returns a live list that
				// shrinks as nodes are removed.
				XmlNodeList list = doc.GetElementsByTagName("Signature");
				if (list.Count > 0)
				{
					//delete signature
					for (int i = list.Count - 1; i >= 0; i--)
						list[i].ParentNode.RemoveChild(list[i]);
				}

				list = doc.GetElementsByTagName("SignedBy");
				if (list.Count > 0)
				{
					//delete signatory info
					for (int i = list.Count - 1; i >= 0; i--)
						list[i].ParentNode.RemoveChild(list[i]);
				}

				// X509ContentType.Cert exports only the public certificate, so no private key ends
				// up in the XML.
				byte[] certData = certWithPrivateKey.Export(X509ContentType.Cert);
				if (certData != null)
				{
					// append signing information: name, time, certificate
					XmlNode nodeNode = doc.CreateNode(XmlNodeType.Element, "SignedBy", doc.DocumentElement?.NamespaceURI);

					XmlNode name = doc.CreateNode(XmlNodeType.Element, "CommonName", doc.DocumentElement?.NamespaceURI);
					name.InnerText = certWithPrivateKey.SubjectName.Name;
					nodeNode.AppendChild(name);

					XmlNode time = doc.CreateNode(XmlNodeType.Element, "SigningTimeUtc",
					                              doc.DocumentElement?.NamespaceURI);
					// Stored as DateTime ticks from the SignProjectFile timestamp whatever useCase
					// is; VerifySignedXml turns it back with long.Parse and new DateTime(ticks).
					time.InnerText = this.X509CertificateProvider.GetUtcTimeStamp(X509UseCase.SignProjectFile).Ticks.ToString();
					nodeNode.AppendChild(time);

					XmlNode cert = doc.CreateNode(XmlNodeType.Element, "Certificate", doc.DocumentElement?.NamespaceURI);
					cert.InnerText = Convert.ToBase64String(certData);
					nodeNode.AppendChild(cert);

					doc.DocumentElement?.AppendChild(nodeNode);

					// The test is made on the input string, so input that already contains the
					// comment does not get a second copy.
					if (!stXmlToSign.Contains("THIS XML HAS BEEN DIGITALLY SIGNED. DO NOT CHANGE THE CONTENT!"))
					{
						var xmlNode = doc.CreateComment("THIS XML HAS BEEN DIGITALLY SIGNED. DO NOT CHANGE THE CONTENT!");
						var elem = doc.DocumentElement;
						if (elem != null)
						{
							doc.InsertBefore(xmlNode, elem);
						}
					}

					// pretty print XML now to be aligned with format stored in file
					string stProject = Helper.BeautifyXml(doc.InnerXml.ToString());
					doc.LoadXml(stProject);
				}

				// Create a SignedXml object.
				SignedXml signedXml = new SignedXml(doc) { SigningKey = newKey };

				// Create a reference to be signed.
				Reference reference = new Reference();
				// An empty URI references the whole document, and the enveloped transform excludes
				// the Signature element itself from the digest.
				reference.Uri = "";

				// Add an enveloped transformation to the reference.
				XmlDsigEnvelopedSignatureTransform env = new XmlDsigEnvelopedSignatureTransform();
				reference.AddTransform(env);

				// Add the reference to the SignedXml object.
				signedXml.AddReference(reference);

				// Add a KeyInfo element, so the XML signature contains the certificate
				KeyInfo keyInfo = new KeyInfo();
				// The certificate in KeyInfo lets VerifySignedXml check documents that have no
				// SignedBy block.
				keyInfo.AddClause(new KeyInfoX509Data(certWithPrivateKey));
				signedXml.KeyInfo = keyInfo;

				// Compute the signature.
				signedXml.ComputeSignature();

				// Get the XML representation of the signature and save
				// it to an XmlElement object.
				XmlElement xmlDigitalSignature = signedXml.GetXml();

				// Append the element to the XML document.
				doc.DocumentElement?.AppendChild(doc.ImportNode(xmlDigitalSignature, true));
				// InnerXml is returned without further formatting; with PreserveWhitespace, any
				// later whitespace change would no longer match the digest.
				stRet = doc.InnerXml;
			}
			catch (Exception exc)
			{
				// The message combines the formatted resource text with the exception text so the
				// event handler sees the cause.
				string msg = string.Format(Resources.Error_CreatingSignatureFailed_Exception, stSource) + " " + exc.Message;

				var args = new X509InvalidSignatureEventArgs(useCase, stSource, msg);
				RaiseX509InvalidSignatureWarning(this, args);

				if (args.ThrowException)
				{
					throw new X509UsageException(useCase, msg);
				}
			}

			return stRet;
		}

		/// <summary>
		/// Requires exactly one Signature element. With one SignedBy block, its certificate and
		/// tick timestamp are used: the provider validates the certificate at that time, and the
		/// signature is checked with that certificate's key. Without SignedBy, the signature is
		/// checked with the KeyInfo key, and an IX509CertificateProvider2 must accept the first
		/// KeyInfo certificate. Any failure message goes to the warning event; the out values keep
		/// their defaults or whatever was already filled.
		/// </summary>
		public void VerifySignedXml(X509UseCase useCase, string stSignedXml, string stSource, out string stSigningInformation,
		                            out X509Certificate2Collection certs, out DateTime timeStampUtc)
		{
			stSigningInformation = string.Empty;
			timeStampUtc = default(DateTime);
			certs = null;
			X509Certificate2 signer = null;
			var stMsg = string.Empty;
			try
			{
				// Leading byte order mark characters would make LoadXml fail, so they are removed
				// first.
				stSignedXml = stSignedXml.TrimStart('\uFEFF');
				var xmlDoc = new XmlDocument();
				xmlDoc.PreserveWhitespace = true;

				// Load the passed XML file into the document object.
				xmlDoc.LoadXml(stSignedXml);

				// Find the "Signature" node and create a new XmlNodeList object.
				XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Signature");
				// Zero and several Signature elements are both treated as missing signature data.
				if (nodeList == null || nodeList.Count != 1)
				{
					stMsg = string.Format(Resources.Error_SignatureDataNotFound, stSource);
				}
				else
				{
					// metadata available? -> take certificate from there
					XmlNodeList signedBy = xmlDoc.GetElementsByTagName("SignedBy");
					if (signedBy.Count == 1)
					{
						// Each Certificate node overwrites signer and certs, so with duplicates
						// the last one is used.
						foreach (XmlNode node in signedBy[0])
						{
							if (node.Name == "Certificate")
							{
								// ok we have the data - fill certificate and corresponding list
								byte[] data = Convert.FromBase64String(node.InnerText);
								signer = new X509Certificate2();
								signer.Import(data);

								stSigningInformation = signer.Subject;
								certs = new X509Certificate2Collection { signer };
							}
							else if (node.Name == "SigningTimeUtc")
							{
								// A non-numeric value throws FormatException, which the outer
								// catch turns into the reported message.
								long ticks = long.Parse(node.InnerText);
								timeStampUtc = new DateTime(ticks);
							}
						}


						// certs holds exactly one entry only when a Certificate node was found
						// inside SignedBy.
						if (certs is { Count: 1 })
						{
							// sometimes certificate is not part of XML and SignedXml.CheckSignature then tries to get it from KeyInfo- that
							// not available! -> validations for certificate will also fail!

							// create signing time falls back to DateTime.Now if UTC is invalid
							X509CertificateProvider.ValidateCertificates(X509UseCase.VerifyBytesSilent, certs, timeStampUtc.ToLocalTime());

							// reload XML
							var signedXml = new SignedXml(xmlDoc);
							signedXml.LoadXml((XmlElement)nodeList[0]);
							// With verifySignatureOnly set to true, only the cryptographic
							// signature is checked against the embedded certificate; certificate
							// trust is left to ValidateCertificates above.
							if (!signedXml.CheckSignature(signer, true))
							{
								stMsg = string.Format(Resources.Error_InvalidXmlSignature, stSource);
							}
						}
						else
						{
							stMsg = string.Format(Resources.Error_VerifySignature_NoCertificate, stSource);
						}
					}
					else
					{
						// no metadata -> work directly with XML element
						var signedXml = new SignedXml(xmlDoc);
						signedXml.LoadXml((XmlElement)nodeList[0]);

						// The parameterless CheckSignature takes the key from the signature's
						// KeyInfo.
						if (!signedXml.CheckSignature())
						{
							stMsg = string.Format(Resources.Error_InvalidXmlSignature, stSource);
						}
						// verify certificate is trusted
						else if (X509CertificateProvider is IX509CertificateProvider2 certProvider2 && signedXml.KeyInfo != null)
						{
							// get certificate from XML to check it
							foreach (var key in signedXml.KeyInfo)
							{
								// Only the first certificate of the first X509 data clause is used
								// as the signer.
								if (key is KeyInfoX509Data data && data.Certificates != null &&
								    data.Certificates[0] is X509Certificate2)
								{
									signer = data.Certificates[0] as X509Certificate2;
									break;
								}
							}

							if (signer == null)
							{
								stMsg = string.Format(Resources.Error_VerifySignature_NoCertificate, stSource);
							}
							else
							{
								stSigningInformation = signer.Subject;
								// Without SignedBy, timeStampUtc is still the default, so that
								// value, converted to local time, is what the provider checks
								// against.
								if (!certProvider2.VerifyCertificate(X509UseCase.VerifySelfSignedTrustedCert, signer, timeStampUtc.ToLocalTime(),
								                                     out var _, out var _))
								{
									stMsg = string.Format(Resources.Error_InvalidXmlSignature, stSource);
								}
								else
								{
									certs = new X509Certificate2Collection(signer);
								}
							}
						}
					}
				}
			}
			catch (Exception exc)
			{
				// Any exception, including parse, import or validation errors, becomes the message
				// that is reported.
				stMsg = exc.Message;
			}

			// notify ui of invalid result
			if (!string.IsNullOrEmpty(stMsg))
			{
				var args = new X509InvalidSignatureEventArgs(useCase, stSource, stMsg);
				RaiseX509InvalidSignatureWarning(this, args);
				if (args.ThrowException)
				{
					throw new X509UsageException(useCase, stMsg);
				}
			}
		}

		#endregion

		#region .p7s Signing

		/// <summary>
		/// Creates a detached CMS signature with the signer identified by issuer and serial number;
		/// the digest algorithm and the signing-time attribute come from the provider for the given
		/// use case. Returns null on failure unless a handler requests an exception.
		/// </summary>
		public byte[] SignBytesCms(X509UseCase useCase, X509Certificate2 certForSigning, byte[] bytesToSign,
		                           string stSource)
		{
			byte[] byRetVal = null;

			try
			{
				// Sign the data
				// Contains the content Information to be signed.
				ContentInfo contentInfo = new ContentInfo(bytesToSign);

				// Generate the detached signature.
				// The signer's certificate is excluded from the SignedCms.
				SignedCms signedCms = new SignedCms(contentInfo, true);

				CmsSigner signer = new CmsSigner(SubjectIdentifierType.IssuerAndSerialNumber, certForSigning);
				signer.DigestAlgorithm = X509CertificateProvider.DigestAlgorithm; // default would use SHA-1
				DateTime stamp = X509CertificateProvider.GetUtcTimeStamp(useCase);
				// The signing time is a signed attribute, so it is covered by the signature and is
				// what the verifiers read back.
				signer.SignedAttributes.Add(new Pkcs9SigningTime(stamp));

				signedCms.ComputeSignature(signer);

				byRetVal = signedCms.Encode();
			}
			catch (Exception exc)
			{
				string msg = string.Format(Resources.Error_CreatingSignatureFailed_Exception, stSource) + " " + exc.Message;

				var args = new X509InvalidSignatureEventArgs(useCase, stSource, msg);
				RaiseX509InvalidSignatureWarning(this, args);

				if (args.ThrowException)
				{
					throw new X509UsageException(useCase, msg);
				}
			}

			return byRetVal;
		}

		/// <summary>
		/// Produces two independent outputs from the same plaintext: an optional detached signature
		/// in the out parameter, made only when certForSigning is non-null, and an EnvelopedCms of
		/// the plaintext for every certificate in certsForEncryption, which is returned. The
		/// envelope does not contain the signature. If encryption fails after signing, signature
		/// stays set while null is returned.
		/// </summary>
		public byte[] SignAndEncryptBytesCms(X509UseCase useCase, X509Certificate2 certForSigning,
		                                     X509Certificate2Collection certsForEncryption, byte[] bytesToSignAndEncrypt,
		                                     string stSource, out byte[] signature)
		{
			signature = null;
			byte[] signatureAndEncrypted = null;
			try
			{
				// sign unencrypted
				if (certForSigning != null)
				{
					// Contains the content Information to be signed.
					ContentInfo contentInfo = new ContentInfo(bytesToSignAndEncrypt);

					// Generate the detached signature.
					SignedCms signedCms = new SignedCms(contentInfo, true);

					CmsSigner signer = new CmsSigner(SubjectIdentifierType.IssuerAndSerialNumber, certForSigning);
					signer.DigestAlgorithm = X509CertificateProvider.DigestAlgorithm; // default would use SHA-1
					DateTime stamp = X509CertificateProvider.GetUtcTimeStamp(useCase);
					signer.SignedAttributes.Add(new Pkcs9SigningTime(stamp));

					signedCms.ComputeSignature(signer);

					signature = signedCms.Encode();
				}

				// encrypt for recipients in the recipients collection
				var cInfo = new ContentInfo(bytesToSignAndEncrypt);
				// The provider's EncryptionAlgorithm OID selects the content cipher of the
				// envelope.
				var aId = new AlgorithmIdentifier(X509CertificateProvider.EncryptionAlgorithm);
				var envelopedCMS = new EnvelopedCms(cInfo, aId);
				var recipients = new CmsRecipientCollection(SubjectIdentifierType.IssuerAndSerialNumber,
				                                            certsForEncryption);
				// Each recipient gets the content key encrypted with its certificate, so any one
				// of them can decrypt.
				envelopedCMS.Encrypt(recipients);
				signatureAndEncrypted = envelopedCMS.Encode();
			}
			catch (Exception exc)
			{
				string msg = string.Format(Resources.Error_SigningAndEncryptingBytesFailed_Exception, stSource) + " " +
				             exc.Message;

				var args = new X509InvalidSignatureEventArgs(useCase, stSource, msg);
				RaiseX509InvalidSignatureWarning(this, args);

				if (args.ThrowException)
				{
					throw new X509UsageException(useCase, msg);
				}
			}

			return signatureAndEncrypted;
		}

		/// <summary>
		/// Builds counter mode from single-block AES-ECB: the random IV is the first counter, each
		/// counter value is encrypted and XORed into the input, and the counter is incremented
		/// after every block. Output length equals input length with no padding, and HMAC-SHA256
		/// with the same key covers the ciphertext. Only 32-byte keys are processed; any other
		/// length returns an unfilled array of input length with IV and HMAC null.
		/// </summary>
		public byte[] EncryptBytesAES(X509UseCase useCase, byte[] key, byte[] input, string stSource, out byte[] IV,
		                              out byte[] HMAC)
		{
			IV = null;
			HMAC = null;
			var output = new byte[input.Length];
			if (key.Length == 32)
			{
				using (var aes = new AesCryptoServiceProvider())
				{
					aes.Padding = PaddingMode.None;
					aes.Mode = CipherMode.ECB; //that will trick it into correct modes
					aes.Key = key;

					// The IV is read after the key is set and is also returned to the caller, who
					// needs it as the starting counter to decrypt.
					IV = aes.IV;
					using (var encryptor = aes.CreateEncryptor())
					{
						int nSize = encryptor.InputBlockSize;
						byte[] counter = aes.IV; //will be copied below
						byte[] transformedBlock = new byte[nSize];
						// Example: 40-byte input, 16-byte blocks gives 2 full blocks plus rest 8,
						// so nofBlocks becomes 3; the loop handles offsets 0 and 16 and the final
						// transform covers offset 32.
						int nofBlocks = input.Length / nSize;
						var rest = input.Length % nSize;
						int nOffset = 0;
						if (rest > 0)
						{
							nofBlocks++;
						}

						// The last block is left to TransformFinalBlock below, even when the input
						// ends exactly on a block boundary.
						for (int i = 0; i < nofBlocks - 1; i++)
						{
							encryptor.TransformBlock(counter, 0, nSize, transformedBlock, 0);
							this.XorBytes(transformedBlock, input, output, nOffset);
							this.IncrementCounter(counter);
							nOffset += nSize;
						}

						//correctly transforms padded versions!
						transformedBlock = encryptor.TransformFinalBlock(counter, 0, nSize);
						this.XorBytes(transformedBlock, input, output, nOffset);
					}
				}

				//HMAC only when key is available
				var hmac = new HMACSHA256(key);
				HMAC = hmac.ComputeHash(output);
			}

			return output;
		}

		/// <summary>
		/// XORs one keystream block into output at nOffset, shortening it for a partial last block.
		/// Example: input length 40, offset 32, block 16 gives length 8, so only bytes 32 to 39 are
		/// written.
		/// </summary>
		void XorBytes(byte[] transformedBlock, byte[] input, byte[] output, int nOffset)
		{
			int length = transformedBlock.Length;
			//may be smaller than block size!
			if (input.Length < nOffset + length)
			{
				length = input.Length - nOffset;
			}

			for (int i = 0; i < length; ++i)
			{
				output[nOffset + i] = (byte)(transformedBlock[i] ^ input[nOffset + i]);
			}
		}

		/// <summary>
		/// Treats the counter as a big-endian number and adds one, carrying into earlier bytes.
		/// Example: ends 0x00 0xFF becomes 0x01 0x00; an all-0xFF counter wraps to all zero.
		/// </summary>
		void IncrementCounter(byte[] counter)
		{
			//pseudo-increment
			for (int i = counter.Length - 1; i >= 0; --i)
			{
				//need to propagate possible overflow
				if (++counter[i] != 0)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Makes an attached signature that embeds the content, and wraps it in an EnvelopedCms for
		/// a single recipient when certForEncryption is given; with null, the signed message alone
		/// is returned. VerifyAndDecryptBytesPkcs7 accepts both forms. On failure the event decides
		/// between throwing and returning null.
		/// </summary>
		public byte[] SignAndEncryptBytesPkcs7(X509UseCase useCase, X509Certificate2 certForSigning,
		                                       X509Certificate2 certForEncryption,
		                                       byte[] bytesToSignAndEncrypt, string stSource)
		{
			try
			{
				// Contains the content Information to be signed.
				ContentInfo contentInfo = new ContentInfo(bytesToSignAndEncrypt);

				// Generate the signature. (No need to encrypt)
				// The signer's certificate is included from the SignedCms.
				SignedCms signedCms = new SignedCms(contentInfo, false);

				CmsSigner signer = new CmsSigner(SubjectIdentifierType.IssuerAndSerialNumber, certForSigning);
				signer.DigestAlgorithm = this.X509CertificateProvider.DigestAlgorithm; // default would use SHA-1
				DateTime stamp = this.X509CertificateProvider.GetUtcTimeStamp(useCase);
				signer.SignedAttributes.Add(new Pkcs9SigningTime(stamp));

				signedCms.ComputeSignature(signer);

				byte[] signature = signedCms.Encode();
				if (certForEncryption == null)
					return signature;

				// Encrypt using the recipient's public key.
				ContentInfo cInfo = new ContentInfo(signature);
				// The signed message, not the raw plaintext, becomes the content of the envelope.
				AlgorithmIdentifier aId = new AlgorithmIdentifier(X509CertificateProvider.EncryptionAlgorithm);
				EnvelopedCms envelopedCMS = new EnvelopedCms(cInfo, aId);
				CmsRecipient recipient =
					new CmsRecipient(SubjectIdentifierType.IssuerAndSerialNumber, certForEncryption);
				envelopedCMS.Encrypt(recipient);
				return envelopedCMS.Encode();
			}
			catch (Exception exc)
			{
				string msg = string.Format(Resources.Error_SigningAndEncryptingBytesFailed_Exception, stSource) + " " +
				             exc.Message;

				var args = new X509InvalidSignatureEventArgs(useCase, stSource, msg);
				RaiseX509InvalidSignatureWarning(this, args);

				if (args.ThrowException)
				{
					throw new X509UsageException(useCase, msg);
				}
			}

			return null;
		}

		/// <summary>
		/// Null or empty input throws ArgumentNullException before any event. Otherwise the input
		/// is first treated as an envelope and decrypted for its first recipient; if that fails, it
		/// is decoded as a plain signed message. The signing time then feeds certificate
		/// validation, the signature is checked, and the embedded content is returned. On a
		/// reported failure that is not rethrown, null is returned.
		/// </summary>
		public byte[] VerifyAndDecryptBytesPkcs7(X509UseCase useCase, byte[] bytesSignedAndEncrypted, string stSource)
		{
			byte[] bytes = null;

			if (bytesSignedAndEncrypted == null || bytesSignedAndEncrypted.Length == 0)
				throw new ArgumentNullException();

			try
			{
				// try one by one as decode would work for no encoded content to ... detect invalid signature
				SignedCms signedCms = new SignedCms();

				// Try decryption
				try
				{
					EnvelopedCms envelCms = new EnvelopedCms();
					envelCms.Decode(bytesSignedAndEncrypted);

					// Decrypt using the Certificate private key.
					envelCms.Decrypt(envelCms.RecipientInfos[0]);
					signedCms.Decode(envelCms.ContentInfo.Content);
				}
				catch
				{
					// no encryption 
					signedCms.Decode(bytesSignedAndEncrypted);
				}

				// Find signing time, create signing time falls back to DateTime.Now if time not found
				Pkcs9SigningTime time = null;
				// The signing time is looked up only when there is exactly one signer; otherwise
				// time stays null and the default DateTime is used for validation.
				if (signedCms.SignerInfos != null && signedCms.SignerInfos.Count == 1 &&
				    signedCms.SignerInfos[0].SignedAttributes != null)
				{
					var sinfo = signedCms.SignerInfos[0];
					var oids = sinfo.SignedAttributes.GetEnumerator();
					while (oids.MoveNext())
					{
						var attr = oids.Current;
						// Attributes are matched by the dotted OID string of the signing-time
						// attribute.
						if (attr.Oid.Value == Constants.OID_SIGNING_TIME.Value)
						{
							time = new Pkcs9SigningTime(attr.Values[0].RawData);
							break;
						}
					}
				}

				X509CertificateProvider.ValidateCertificates(useCase, signedCms.Certificates,
				                                             (time?.SigningTime ?? default(DateTime)).ToLocalTime());

				// Signature-only checking leaves certificate trust to ValidateCertificates above;
				// with attached content, no external data is needed.
				signedCms.CheckSignature(true);
				bytes = signedCms.ContentInfo.Content;
			}
			catch (CryptographicException)
			{
				// Cryptographic failures get a generic invalid-signature message instead of the
				// exception text.
				string msg = string.Format(Resources.Error_InvalidByteSignature, stSource);

				var args = new X509InvalidSignatureEventArgs(useCase, stSource, msg);
				RaiseX509InvalidSignatureWarning(this, args);

				if (args.ThrowException)
				{
					throw new X509UsageException(useCase, msg);
				}
			}
			catch (Exception exc)
			{
				var args = new X509InvalidSignatureEventArgs(useCase, stSource, exc.Message);
				RaiseX509InvalidSignatureWarning(this, args);

				if (args.ThrowException)
					throw;
			}

			return bytes;
		}

		// The file forms are obsolete in the contract (callers use the byte forms below).
		void ISecurityManager2.SignFilePkcs7(X509UseCase useCase, X509Certificate2 certWithPrivateKey, string stFileToSign,
		                                     out DateTime signingTime)
		{
			throw new NotSupportedException("Use SignBytesPkcs7 instead!");
		}

		void ISecurityManager2.VerifySignedFilePkcs7(X509UseCase useCase, string stFileToVerify, out string stSigningInformation,
		                                             out X509Certificate2Collection certs, out DateTime signingTime)
		{
			throw new NotSupportedException("Use VerifySignedBytesPkcs7 instead!");
		}

		/// <summary>
		/// Creates a detached PKCS#7 signature using CmsSigner's default signer identification,
		/// with the provider's digest algorithm and a signing-time attribute. The timestamp is
		/// returned through the out parameter, and it is set before signing, so it keeps that value
		/// even when signing later fails and null is returned.
		/// </summary>
		public byte[] SignBytesPkcs7(X509UseCase useCase, X509Certificate2 certWithPrivateKey, byte[] bytesToSign,
		                             string stSource, out DateTime timestamp)
		{
			timestamp = default(DateTime);
			try
			{
				// Contains the content Information to be signed.
				ContentInfo contentInfo = new ContentInfo(bytesToSign);

				// Generate the detached signature.
				SignedCms signedCms = new SignedCms(contentInfo, true);

				CmsSigner signer = new CmsSigner(certWithPrivateKey);
				signer.DigestAlgorithm = X509CertificateProvider.DigestAlgorithm; // default would use SHA-1
				// add "signing time" attribute
				timestamp = X509CertificateProvider.GetUtcTimeStamp(useCase);
				signer.SignedAttributes.Add(new Pkcs9SigningTime(timestamp));

				signedCms.ComputeSignature(signer);

				return signedCms.Encode();
			}
			catch (Exception exc)
			{
				string msg = string.Format(Resources.Error_CreatingSignatureFailed_Exception, stSource) + " " + exc.Message;

				var args = new X509InvalidSignatureEventArgs(useCase, stSource, msg);
				RaiseX509InvalidSignatureWarning(this, args);

				if (args.ThrowException)
				{
					throw new X509UsageException(useCase, msg);
				}
			}

			return null;
		}

		/// <summary>
		/// Checks a detached signature against bytesToVerify. A missing signature is reported and
		/// ends the method early. The certificates are validated at the embedded signing time, then
		/// the signature is checked. The out values are filled only after success; timeStampUtc
		/// stays default when no signing-time attribute exists.
		/// </summary>
		public void VerifySignedBytesPkcs7(X509UseCase useCase, string stSource, byte[] bytesToVerify, byte[] bytesSignature,
		                                   out string stSigningInformation, out X509Certificate2Collection certs,
		                                   out DateTime timeStampUtc)
		{
			stSigningInformation = string.Empty;
			certs = null;
			timeStampUtc = default(DateTime);
			if (bytesSignature == null || bytesSignature.Length == 0)
			{
				string msg = string.Format(Resources.Error_SignatureDataNotFound, stSource);

				var args = new X509InvalidSignatureEventArgs(useCase, stSource, msg);
				RaiseX509InvalidSignatureWarning(this, args);

				if (args.ThrowException)
				{
					throw new X509UsageException(useCase, msg);
				}

				return;
			}

			try
			{
				// Create ContentInfo object for the encrypted message
				ContentInfo contentInfo = new ContentInfo(bytesToVerify);

				// detached sign
				SignedCms signedCms = new SignedCms(contentInfo, true);

				signedCms.Decode(bytesSignature);

				// Find signing time, 
				Pkcs9SigningTime time = null;
				if (signedCms.SignerInfos != null && signedCms.SignerInfos.Count == 1 &&
				    signedCms.SignerInfos[0].SignedAttributes != null)
				{
					var sinfo = signedCms.SignerInfos[0];
					var oids = sinfo.SignedAttributes.GetEnumerator();
					while (oids.MoveNext())
					{
						var attr = oids.Current;
						if (attr.Oid.Value == Constants.OID_SIGNING_TIME.Value)
						{
							time = new Pkcs9SigningTime(attr.Values[0].RawData);
							break;
						}
					}
				}

				X509CertificateProvider.ValidateCertificates(useCase, signedCms.Certificates,
				                                             (time?.SigningTime ?? default(DateTime)).ToLocalTime());

				signedCms.CheckSignature(true);

				// The signing information lists the common names of all certificates carried in
				// the message, not only the signer.
				stSigningInformation += Helper.GetCommonNamesFromCerts(signedCms.Certificates);
				certs = signedCms.Certificates;
				// create signing time falls back to DateTime.Now if time not found
				if (time != null)
				{
					timeStampUtc = time.SigningTime; /* already UTC*/
				}
			}
			catch (CryptographicException)
			{
				string msg = string.Format(Resources.Error_InvalidByteSignature, stSource);

				var args = new X509InvalidSignatureEventArgs(useCase, stSource, msg);
				RaiseX509InvalidSignatureWarning(this, args);

				if (args.ThrowException)
				{
					throw new X509UsageException(useCase, msg);
				}
			}
			catch (Exception exc)
			{
				var args = new X509InvalidSignatureEventArgs(useCase, stSource, exc.Message);
				RaiseX509InvalidSignatureWarning(this, args);

				if (args.ThrowException)
					throw;
			}
		}

		#endregion

		#region .cet Encryption

		/// <summary>
		/// Writes the version 1 encrypted format to a new file: the header from
		/// ImplantHeaderIvAndKey_Version1 with the RSA-wrapped IV and key for each circle member,
		/// followed by AES-CBC ciphertext with ISO10126 padding. The input stream is closed even
		/// when copying fails. A null stream or an empty circle throws X509UsageException.
		/// </summary>
		public void SaveEncryptedFile(Stream streamToEncrypt, IList<X509Certificate2> circleOfTrust, string stNewFile)
		{
			if (streamToEncrypt == null || circleOfTrust == null || circleOfTrust.Count == 0)
			{
				throw new X509UsageException(X509UseCase.EncryptProjectFiles,
				                             Resources.Error_FileEncryption_NoCertificate);
			}

			using var myAES = new AesCryptoServiceProvider();

			using var tempStream = new AuthFileStream(stNewFile, FileMode.Create);
			// The header must be written first: it sets Mode and Padding and reads the provider's
			// generated IV and key, the same values CreateEncryptor uses afterwards.
			this.ImplantHeaderIvAndKey_Version1(myAES, tempStream, circleOfTrust);

			using var encryptor = myAES.CreateEncryptor();
			using var cryptoStream = new CryptoStream(tempStream, encryptor, CryptoStreamMode.Write);

			//write to encryption stream
			try
			{
				streamToEncrypt.CopyTo(cryptoStream);
				// FlushFinalBlock emits the last padded block; without it, the ciphertext would
				// end short and could not be decrypted.
				cryptoStream.FlushFinalBlock();
				tempStream.Flush();
			}
			finally
			{
				streamToEncrypt?.Close();
			}
		}

		/// <summary>
		/// Same format as SaveEncryptedFile, written to a caller-supplied stream. Null arguments or
		/// an empty circle throw ArgumentNullException here instead of X509UsageException.
		/// </summary>
		public void SaveEncryptedStream(Stream streamToEncrypt, IList<X509Certificate2> circleOfTrust, Stream outputStream)
		{
			if (streamToEncrypt == null || circleOfTrust == null || circleOfTrust.Count == 0 || outputStream == null)
			{
				throw new ArgumentNullException();
			}

			using var myAES = new AesCryptoServiceProvider();
			// As in SaveEncryptedFile, the header is written before the encryptor is created, so
			// both use the same IV and key.
			this.ImplantHeaderIvAndKey_Version1(myAES, outputStream, circleOfTrust);

			using (var encryptor = myAES.CreateEncryptor())
			{
				using var cryptoStream = new CryptoStream(outputStream, encryptor, CryptoStreamMode.Write);

				//write to encryption stream, no StreamReader which writes line endings and a byte order mark!
				try
				{
					streamToEncrypt.CopyTo(cryptoStream);
					cryptoStream.FlushFinalBlock();
					outputStream.Flush();
				}
				finally
				{
					streamToEncrypt?.Close();
				}
			}
		}

		/// <summary>
		/// Decrypts a file written by SaveEncryptedFile in two passes: the first checks the magic
		/// bytes and the "version;count" line, the second reopens the file so
		/// ExtractIvAndKey_Version1 can read the header from offset 0 and find this certificate's
		/// entry. The rest is decrypted into a ChunkedMemoryStream returned at position 0. Any
		/// header mismatch throws X509UsageException.
		/// </summary>
		public Stream LoadEncryptedFile(X509Certificate2 certWithPrivateKey, string stFileToDecrypt, out IList<X509Certificate2> x509CircleOfTrust, out IList<string> missingCertificates)
		{
			if (certWithPrivateKey == null || string.IsNullOrEmpty(stFileToDecrypt))
				throw new ArgumentNullException();

			if (!certWithPrivateKey.HasPrivateKey)
			{
				throw new X509UsageException(X509UseCase.DecryptProjectFiles,
				                             Resources.Error_NoPrivateKey);
			}

			AuthFileStream fileStream = null;
			ChunkedMemoryStream memoryStream = null;
			x509CircleOfTrust = null;
			// Starts as an empty list, so the warning in finally fires even when extraction never
			// runs; after extraction it is null unless certificates were missing.
			missingCertificates = new LList<string>();

			using var myAES = new AesCryptoServiceProvider();
			// Mode and padding must match those set by ImplantHeaderIvAndKey_Version1 when the
			// file was written.
			myAES.Mode = CipherMode.CBC;
			myAES.Padding = PaddingMode.ISO10126;
			try
			{
				//already stored below!
				int versionNumber = 0;
				int userCount = 0;

				//get IV and key
				byte[] key = null;
				byte[] iv = null;

				// enforce unencrypted reading of header - maybe file not encrypted at all!
				using (var unencFileStream = new AuthFileStream(stFileToDecrypt, FileMode.Open, FileAccess.Read, FileShare.None, true))
				{
					using (var myReader = new StreamReader(unencFileStream, Encoding.UTF8))
					{
						var byHeader = new byte[Constants.CERT_ENCRYPTION_MAGIC.Length];
						// Magic bytes are read from the base stream before the reader buffers
						// anything, so ReadLine then starts right after them.
						myReader.BaseStream.Read(byHeader, 0, byHeader.Length);

						//test only if MAGIC string is present
						if (!StructuralComparisons.StructuralEqualityComparer.Equals(byHeader, Constants.CERT_ENCRYPTION_MAGIC))
						{
							throw new X509UsageException(X509UseCase.DecryptProjectFiles,
							                             Resources.Error_EncryptedFileHeader_Inconsistent);
						}

						//version
						string headerLine = myReader.ReadLine();
						string[] items = headerLine.Split(';');
						// Any line that does not split into exactly two fields leaves
						// versionNumber at 0, which skips extraction and ends in the
						// inconsistent-header error below.
						if (items.Length == 2)
						{
							if (!int.TryParse(items[0], out versionNumber) || versionNumber < 1)
							{
								throw new X509UsageException(X509UseCase.DecryptProjectFiles,
								                             Resources.Error_EncryptedFileHeader_Inconsistent);
							}

							if (!int.TryParse(items[1], out userCount) || userCount < 1)
							{
								throw new X509UsageException(X509UseCase.DecryptProjectFiles,
								                             Resources.Error_EncryptedFileHeader_Inconsistent);
							}
						}
					}
				}

				// length of header stream plus redundant plaintext
				fileStream = new AuthFileStream(stFileToDecrypt, FileMode.Open, FileAccess.Read);
				if (versionNumber == 1)
				{
					this.ExtractIvAndKey_Version1(certWithPrivateKey, userCount, fileStream, out iv, out key,
					                              out x509CircleOfTrust, out missingCertificates);
				}

				// The extractor always creates the circle list, so after a version 1 extraction a
				// missing key means no entry matched this certificate's thumbprint.
				if (iv == null || key == null)
				{
					if (x509CircleOfTrust != null) // We extracted something so its the wrong cert
						throw new X509UsageException(X509UseCase.DecryptProjectFiles,
						                             string.Format(Resources.Error_NotPartOfCircleOfTrust, stFileToDecrypt, certWithPrivateKey.GetNameInfo(X509NameType.SimpleName, false)));
					else // wrong file format
						throw new X509UsageException(X509UseCase.DecryptProjectFiles,
						                             Resources.Error_EncryptedFileHeader_Inconsistent);
				}

				memoryStream = new ChunkedMemoryStream();

				// Create a decrytor to perform the stream transform.
				using (var decryptor = myAES.CreateDecryptor(key, iv))
				{
					// Decryption starts at the stream's position after the last recipient entry,
					// which is where the ciphertext begins.
					using (var cryptoStream = new CryptoStream(fileStream, decryptor, CryptoStreamMode.Read))
					{
						// Fill buffer with decrypted data
						cryptoStream.CopyTo(memoryStream);
						cryptoStream.Flush();
					}
				}

				memoryStream.Position = 0;
			}
			finally
			{
				// Runs on success and failure alike; the missing-certificate warning is raised
				// whenever the list is non-null.
				fileStream?.Close();

				if (!string.IsNullOrEmpty(stFileToDecrypt) && missingCertificates != null)
				{
					var args = new X509CertificateWarningEventArgs(X509UseCase.DecryptProjectFiles, stFileToDecrypt,
					                                               null, missingCertificates);
					RaiseX509CertificateWarning(this, args);
				}
			}

			// Deserialize the object contained by the file, return.
			return memoryStream;
		}

		/// <summary>
		/// Decrypts the same format from a seekable stream, reading the header through a
		/// StreamReader and then rewinding for extraction. When this certificate is not in the
		/// circle, the error lists the circle's thumbprints and names. The input stream is closed
		/// after decrypting, and the result is a ChunkedMemoryStream at position 0.
		/// </summary>
		public Stream LoadEncryptedStream(X509Certificate2 certWithPrivateKey, Stream inputStream, string stStreamName, out IList<X509Certificate2> x509CircleOfTrust, out IList<string> missingCertificates)
		{
			if (certWithPrivateKey == null || inputStream == null)
				throw new ArgumentNullException();

			if (!certWithPrivateKey.HasPrivateKey)
			{
				throw new X509UsageException(X509UseCase.DecryptProjectFiles,
				                             Resources.Error_NoPrivateKey);
			}

			ChunkedMemoryStream memoryStream = null;
			// Setting Position requires a seekable stream; the header is always read from the
			// start, whatever the caller's position.
			inputStream.Position = 0;
			x509CircleOfTrust = null;
			missingCertificates = new LList<string>();

			using var myAES = new AesCryptoServiceProvider();
			myAES.Mode = CipherMode.CBC;
			myAES.Padding = PaddingMode.ISO10126;
			try
			{
				//already stored below!
				int versionNumber = 0;
				int userCount = 0;

				//get IV and key
				byte[] key = null;
				byte[] iv = null;

				using (var myReader = new StreamReader(inputStream, Encoding.UTF8))
				{
					var byHeader = new byte[Constants.CERT_ENCRYPTION_MAGIC.Length];
					myReader.BaseStream.Read(byHeader, 0, byHeader.Length);

					//test only if MAGIC string is present
					if (!StructuralComparisons.StructuralEqualityComparer.Equals(byHeader, Constants.CERT_ENCRYPTION_MAGIC))
					{
						throw new X509UsageException(X509UseCase.DecryptProjectFiles,
						                             Resources.Error_EncryptedFileHeader_Inconsistent);
					}

					//version
					string headerLine = myReader.ReadLine();
					string[] items = headerLine.Split(';');
					if (items.Length == 2)
					{
						if (!int.TryParse(items[0], out versionNumber) || versionNumber < 1)
						{
							throw new X509UsageException(X509UseCase.DecryptProjectFiles,
							                             Resources.Error_EncryptedFileHeader_Inconsistent);
						}

						if (!int.TryParse(items[1], out userCount) || userCount < 1)
						{
							throw new X509UsageException(X509UseCase.DecryptProjectFiles,
							                             Resources.Error_EncryptedFileHeader_Inconsistent);
						}
					}

					//header names owner
					inputStream.Position = 0;
					if (versionNumber == 1)
					{
						this.ExtractIvAndKey_Version1(certWithPrivateKey, userCount, inputStream, out iv, out key, out x509CircleOfTrust,
						                              out missingCertificates);
					}

					if (iv == null || key == null)
					{
						if (x509CircleOfTrust != null) // We extracted something so its the wrong cert
						{
							string ss = string.Format(Resources.Error_NotPartOfCircleOfTrust, stStreamName,
							                           certWithPrivateKey.GetNameInfo(X509NameType.SimpleName, false)) +
							            Environment.NewLine;
							for (var idx = 0; idx < x509CircleOfTrust.Count; idx++)
							{
								ss += Environment.NewLine + "[" + x509CircleOfTrust[idx].Thumbprint + "] " +
								      x509CircleOfTrust[idx].GetNameInfo(X509NameType.SimpleName, false);
								// The break comes after index 100 has been appended, so at most
								// 101 certificates are listed.
								if (idx == 100) // limit to 100 - if too long messageBox() goes off-screen
									break;
							}

							throw new X509UsageException(X509UseCase.DecryptProjectFiles, ss);
						}

						// wrong file format
						throw new X509UsageException(X509UseCase.DecryptProjectFiles,
						                             Resources.Error_EncryptedFileHeader_Inconsistent);
					}

					memoryStream = new ChunkedMemoryStream();

					// Create a decrytor to perform the stream transform.
					using (var decryptor = myAES.CreateDecryptor(key, iv))
					{
						using (var cryptoStream = new CryptoStream(inputStream, decryptor, CryptoStreamMode.Read))
						{
							try
							{
								// Fill buffer with decrypted data
								cryptoStream.CopyTo(memoryStream);
								cryptoStream.Flush();
							}
							finally
							{
								// The input stream is closed here even if copying fails, so
								// callers cannot reuse it afterwards.
								inputStream?.Close();
							}
						}
					}

					//return contained memory
					memoryStream.Position = 0;
				}
			}
			finally
			{
				if (!string.IsNullOrEmpty(stStreamName) && missingCertificates != null)
				{
					var args = new X509CertificateWarningEventArgs(X509UseCase.DecryptProjectFiles, stStreamName, null, missingCertificates);
					RaiseX509CertificateWarning(this, args);
				}
			}

			// Deserialize the object contained by the file, return.
			return memoryStream;
		}

		/// <summary>
		/// Creating the deformatter reads the certificate's private key; a CryptographicException
		/// there becomes an X509UsageException naming the certificate's thumbprint and simple name.
		/// </summary>
		RSAPKCS1KeyExchangeDeformatter HandleCryptographicExceptionOnDeformatterCreation(X509Certificate2 cert, X509UseCase usecase)
		{
			try
			{
				return new RSAPKCS1KeyExchangeDeformatter(cert.PrivateKey);
			}
			catch (CryptographicException)
			{
				string message = Resources.Error_InvalidProviderType + Environment.NewLine + Environment.NewLine + "[" + cert.Thumbprint + "] " + cert.GetNameInfo(X509NameType.SimpleName, false);
				throw (new X509UsageException(usecase, message));
			}
		}

		/// <summary>
		/// Writes the version 1 header: magic bytes, then a 12-byte field holding "1;count" plus a
		/// newline with zero padding, then one entry per certificate: a 302-byte zero-padded text
		/// "length;thumbprint;commonname", the RSA-wrapped IV and the RSA-wrapped key. Example:
		/// three certificates with a two-character newline give "1;3" plus newline, 5 bytes
		/// followed by 7 zero bytes.
		/// </summary>
		void ImplantHeaderIvAndKey_Version1(AesCryptoServiceProvider provider, Stream tempStream, IList<X509Certificate2> x509CircleOfTrust)
		{
			//init
			provider.Mode = CipherMode.CBC;
			provider.Padding = PaddingMode.ISO10126;

			//header information
			var myBytes = new byte[12 + Constants.CERT_ENCRYPTION_MAGIC.Length];
			Constants.CERT_ENCRYPTION_MAGIC.CopyTo(myBytes, 0);

			var converter = Encoding.UTF8;
			var userCountBytes = converter.GetBytes(
			                                        1 + ";" +
			                                        x509CircleOfTrust.Count + Environment.NewLine);
			userCountBytes.CopyTo(myBytes, Constants.CERT_ENCRYPTION_MAGIC.Length);

			tempStream.Write(myBytes, 0, myBytes.Length);

			//Header and key as per CoT member
			foreach (var cert in x509CircleOfTrust)
			{
				// Create a key formatter object to perform the key exchange.
				var keyFormatter = new RSAPKCS1KeyExchangeFormatter(cert.PublicKey.Key);
				// The deformatter result is discarded; the call makes an unusable private key
				// raise an X509UsageException for EncryptProjectFiles while the header is being
				// written.
				if (cert.HasPrivateKey)
					this.HandleCryptographicExceptionOnDeformatterCreation(cert, X509UseCase.EncryptProjectFiles);


				// Create a line that names the CoT member (this will be the intended owner of the following key)
				var headerBytes = new byte[302]; // Will give us a length of 302 bytes
				// IV and key are wrapped with the same RSA public key, so both outputs have the
				// modulus length and the single stored length describes both.
				var ivBytes = keyFormatter.CreateKeyExchange(provider.IV);
				var aesKeyBytes = keyFormatter.CreateKeyExchange(provider.Key);

				userCountBytes = converter.GetBytes(aesKeyBytes.Length + ";" +
				                                    cert.Thumbprint + ";" +
				                                    Helper.ExtractCommonNameFromX509(cert));

				// Text beyond 302 bytes is cut off, for example a very long common name; the
				// remaining bytes stay zero.
				Array.Copy(userCountBytes, headerBytes, Math.Min(userCountBytes.Length, 302));

				// Save the encrypted IV and AES keys as per intended owner of said keys

				tempStream.Write(headerBytes, 0, 302);
				tempStream.Write(ivBytes, 0, ivBytes.Length);
				tempStream.Write(aesKeyBytes, 0, aesKeyBytes.Length);

			}
		}

		/// <summary>
		/// Reads the header written by ImplantHeaderIvAndKey_Version1. For each of nUserCount
		/// entries it parses the 302-byte text, looks up the certificate by thumbprint (found ones
		/// go into the circle, missing ones are listed as "[thumbprint] name"), then either unwraps
		/// the IV and key when the thumbprint matches this certificate or skips both values. The
		/// loop continues after a match, so the circle list is complete and the stream ends at the
		/// ciphertext.
		/// </summary>
		void ExtractIvAndKey_Version1(X509Certificate2 certWithPrivateKey, int nUserCount, Stream stream, out byte[] byIv,
		                              out byte[] byKey, out IList<X509Certificate2> x509CircleOfTrust,
		                              out IList<string> missingCertificates)
		{
			// Initialize local variables
			byIv = null;
			byKey = null;
			var myBytes = new byte[12 + Constants.CERT_ENCRYPTION_MAGIC.Length];
			// The version and count in this block are ignored here; the count comes from the
			// caller's earlier parse.
			stream.Read(myBytes, 0, myBytes.Length);
			x509CircleOfTrust = new LList<X509Certificate2>();
			missingCertificates = null;

			// Create a key deformatter object to perform the key exchange.
			var keyDeformatter = this.HandleCryptographicExceptionOnDeformatterCreation(certWithPrivateKey,
			                                                                            X509UseCase.DecryptProjectFiles);

			// Loop through each user and attempt to find the one belonging to us
			for (int i = 0; i < nUserCount; i++)
			{
				// Lookup the encrypted IV and AES Key
				myBytes = new byte[302]; // This will give us a length of 302 bytes
				stream.Read(myBytes, 0, myBytes.Length);

				// Pass the header to our encoding format to get the header as string
				string[] headerItems = Encoding.UTF8.GetString(myBytes).Replace("\0", "").Split(';');

				// First column is data length
				int usedLength = 0;
				try
				{
					// A non-numeric length throws into the catch below, where only the thumbprint
					// field is recorded as missing.
					usedLength = int.Parse(headerItems[0]);

					// second & third column is hash of the certificate & Name for the CoT certificate
					X509Certificate2 cert = this.X509CertificateProvider.GetCertForThumbprint(X509UseCase.EncryptProjectFiles, headerItems[1]);
					if (cert != null)
						x509CircleOfTrust.Add(cert);
					else
					{
						if (missingCertificates == null)
							missingCertificates = new LList<string>();
						missingCertificates.Add("[" + headerItems[1] + "] " + headerItems[2]);
					}
				}
				catch
				{
					if (missingCertificates == null)
						missingCertificates = new LList<string>();
					missingCertificates.Add(headerItems[1]);
				}

				// the encrypted IV and key following the header must fit into the remaining data
				if (usedLength < 0 || (stream.CanSeek && usedLength > stream.Length - stream.Position))
				{
					throw new X509UsageException(X509UseCase.DecryptProjectFiles,
					                             Resources.Error_EncryptedFileHeader_Inconsistent);
				}

				// CoT member matches us, so the data is intended for us, read it!
				if (headerItems.Length >= 3 && headerItems[1] == certWithPrivateKey.Thumbprint)
				{
					// Read the IV and the AES key, decrypt them
					myBytes = new byte[usedLength];
					stream.Read(myBytes, 0, myBytes.Length);
					byIv = keyDeformatter.DecryptKeyExchange(myBytes);

					// Same for the key data
					myBytes = new byte[usedLength];
					stream.Read(myBytes, 0, myBytes.Length);
					byKey = keyDeformatter.DecryptKeyExchange(myBytes);
				}
				else
				{
					// Dummy-read the remaining data since its not intended for us, but still present
					if (myBytes.Length < usedLength)
						myBytes = new byte[usedLength];
					stream.Read(myBytes, 0, usedLength);

					if (myBytes.Length < usedLength)
						myBytes = new byte[usedLength];
					stream.Read(myBytes, 0, usedLength);
				}
			}
		}

		#region IX509CertificateProvider2 Members	

		public event EventHandler<X509CertificateWarningEventArgs> X509CertificateWarning;

		public event EventHandler<X509InvalidSignatureEventArgs> X509InvalidSignatureWarning;

		/// <summary>
		/// With no subscriber nothing happens, so callers checking ThrowException see whatever the
		/// event args initialized.
		/// </summary>
		public void RaiseX509CertificateWarning(object sender, X509CertificateWarningEventArgs e)
		{
			if (X509CertificateWarning != null)
				X509CertificateWarning(sender, e);
		}

		/// <summary>
		/// Handlers can set ThrowException on the args; every signing and verification path in this
		/// class reads it after raising.
		/// </summary>
		public void RaiseX509InvalidSignatureWarning(object sender, X509InvalidSignatureEventArgs e)
		{
			if (X509InvalidSignatureWarning != null)
				X509InvalidSignatureWarning(sender, e);
		}

		#endregion

		#endregion

		#region .cet Checksum Encryption

		/// <summary>
		/// Reads the format written by SaveChecksumStream: header, 16-byte salt, 16-byte IV,
		/// 32-byte checksum, ciphertext. The header bytes are skipped by position and not compared.
		/// The key is derived from the stored checksum, and the rest is decrypted into
		/// outputStream, which is rewound. The checksum is returned; this method does not compare
		/// it with the decrypted data.
		/// </summary>
		public byte[] LoadChecksumStream(byte[] byHeaderInformation, Stream inputStream, Stream outputStream)
		{
			var bySalt = new byte[SALT_IV_SIZES];
			var byIv = new byte[SALT_IV_SIZES];

			// Now read the compressed data, generate key from previously read secret data
			var checksum = new byte[KEY_SIZE_BYTES];

			// Requires a seekable input; the caller's header array is used only for its length.
			inputStream.Position = byHeaderInformation.Length;
			inputStream.Read(bySalt, 0, SALT_IV_SIZES);
			inputStream.Read(byIv, 0, SALT_IV_SIZES);
			inputStream.Read(checksum, 0, KEY_SIZE_BYTES);

			// Decrypt the stream into a local temporary stream
			var myRijndael = CreateRijndaelAlgorithm(checksum, byIv);
			// Mirrors the writer: the array read as byIv was the key-derivation salt, and the
			// array read as bySalt becomes the cipher IV.
			myRijndael.IV = bySalt;
			using (var cryptoStream = new CryptoStream(inputStream,
			                                           myRijndael.CreateDecryptor(), CryptoStreamMode.Read))
			{
				int sizeRead;
				var myBuffer = new byte[BUFFER_SIZE];
				while ((sizeRead = cryptoStream.Read(myBuffer, 0, BUFFER_SIZE)) != 0)
				{
					outputStream.Write(myBuffer, 0, sizeRead);
				}

				// Reset both streams so the reader can pick up where the writer stopped
				outputStream.Position = 0;
			}

			return checksum;
		}

		/// <summary>
		/// Hashes the whole input with SHA-256, then writes header, random salt, random IV and the
		/// plain checksum, followed by the input encrypted with a Rijndael key derived from that
		/// checksum. The input must be seekable, since it is hashed from position 0 and rewound
		/// before encrypting.
		/// </summary>
		public void SaveChecksumStream(byte[] byHeaderInformation, Stream inputStream, Stream outputStream)
		{
			using (var mySha256 = new SHA256Managed())
			{
				// Generate the checksum of the inputstream 
				inputStream.Position = 0;
				var checksum = mySha256.ComputeHash(inputStream);

				// reset input stream
				inputStream.Position = 0;

				// Generate Random Bytes to use them as initialization vector
				var bySalt = GenerateRandomBytes(SALT_IV_SIZES);
				var byIv = GenerateRandomBytes(SALT_IV_SIZES);

				// Write to outputstream [ALGORITHM_HEADER - SALT - IV- ?CHECKSUM?]
				outputStream.Write(byHeaderInformation, 0, byHeaderInformation.Length);
				outputStream.Write(bySalt, 0, SALT_IV_SIZES);
				outputStream.Write(byIv, 0, SALT_IV_SIZES);
				// The checksum is stored unencrypted, and LoadChecksumStream needs it to derive
				// the same key.
				outputStream.Write(checksum, 0, checksum.Length);

				using (var myRijndael = CreateRijndaelAlgorithm(checksum, byIv))
				{
					// The salt array is used as the cipher IV and the IV array as the derivation
					// salt, the same pairing LoadChecksumStream uses.
					myRijndael.IV = bySalt;

					using (var myCryptoStream = new CryptoStream(outputStream, myRijndael.CreateEncryptor(),
					                                             CryptoStreamMode.Write))
					{
						int myPosition;
						var myBuffer = new byte[BUFFER_SIZE];
						while ((myPosition = inputStream.Read(myBuffer, 0, BUFFER_SIZE)) != 0)
						{
							myCryptoStream.Write(myBuffer, 0, myPosition);
						}

						// Flush does not emit the final padded block; disposing the CryptoStream
						// at the end of the using block does.
						myCryptoStream.Flush();
					}
				}
			}
		}

		static byte[] GenerateRandomBytes(int nCount)
		{
			var result = new byte[nCount];
			RNG.GetBytes(result);
			return result;
		}

		/// <summary>
		/// Derives a 32-byte key from secretData with PasswordDeriveBytes using SHA256 and 1000
		/// iterations, and returns Rijndael with PKCS7 padding and the default mode. The IV is left
		/// to the caller, as both checksum methods set it right after.
		/// </summary>
		static SymmetricAlgorithm CreateRijndaelAlgorithm(byte[] secretData, byte[] salt)
		{
			// Makes sure we have at least 256 Bits key
			var passwordKey = new PasswordDeriveBytes(secretData, salt, "SHA256", 1000);

			// Create Rijndael algorithm
			var rijndael = Rijndael.Create();
			rijndael.KeySize = KEY_SIZE_BITS;
			rijndael.Key = passwordKey.GetBytes(KEY_SIZE_BYTES);
			rijndael.Padding = PaddingMode.PKCS7;

			return rijndael;
		}

		/// <summary>
		/// True only for a self-signed certificate that is not found in the current user's
		/// TrustedPublisher store.
		/// </summary>
		public bool IsUntrustedSelfSignedCertificate(X509Certificate2 cert)
		{
			return IsSelfSignedCertificate(cert, out var bIsTrusted) && !bIsTrusted;
		}

		/// <summary>
		/// Adds the certificate to the current user's TrustedPublisher store; any failure returns
		/// false without raising X509CertificateTrusted, and success raises it.
		/// </summary>
		public bool TrustCertificate(X509Certificate2 cert)
		{
			bool bSuccess = false;
			try
			{
				var myStore = new X509Store(StoreName.TrustedPublisher, StoreLocation.CurrentUser);
				myStore.Open(OpenFlags.ReadWrite);
				myStore.Add(cert);
				myStore.Close();
				bSuccess = true;
			}
			catch
			{
				// ignore errors
			}

			if (bSuccess)
			{
				this.RaiseX509CertificateTrusted(this, new X509CertificateTrustEventArgs(cert));
			}

			return bSuccess;
		}

		public event EventHandler<X509CertificateTrustEventArgs> X509CertificateTrusted;

		/// <summary>
		/// Returns true for any self-signed certificate, even when the store lookup fails;
		/// bIsTrusted is set only when exactly one store entry has the same thumbprint.
		/// OpenExistingOnly keeps a missing store from being created.
		/// </summary>
		public bool IsSelfSignedCertificate(X509Certificate2 cert, out bool bIsTrusted)
		{
			bIsTrusted = false;
			if (IsSelfSigned(cert))
			{
				X509Store myStore = null;

				bool bIsStoreOpen = false;
				try
				{
					myStore = new X509Store(StoreName.TrustedPublisher, StoreLocation.CurrentUser);
					myStore.Open(OpenFlags.OpenExistingOnly);

					bIsStoreOpen = true;

					// validOnly false counts expired or otherwise invalid certificates as matches
					// too.
					var certs = myStore.Certificates.Find(X509FindType.FindByThumbprint, cert.Thumbprint, false);
					bIsTrusted = (certs != null && 1 == certs.Count);
				}
				catch
				{
					// ignore errors
				}
				finally
				{
					if (myStore != null && bIsStoreOpen)
						myStore.Close();
				}

				return true;
			}

			return false;
		}

		#endregion

		/// <summary>
		/// Null when no user is set or the user does not implement IX509CurrentUser2; the signing
		/// callbacks treat that as having no certificate.
		/// </summary>
		internal IX509CurrentUser2 CurrentUser2 => this.CurrentUser as IX509CurrentUser2;

		/// <summary>
		/// A type counts as trustworthy when its assembly has a PlugInGuidAttribute, is known to
		/// the plug-in cache under that GUID and version, is valid in the current profile, and has
		/// the APFull key flag. Any exception during these checks yields false.
		/// </summary>
		internal static bool IsTrustworthyType(Type t)
		{
			try
			{
				// first get assembly/profile GUID & version, then search infos and use them to query for security flag data
				var ass = Assembly.GetAssembly(t);
				var attr = ass.GetCustomAttributes(typeof(PlugInGuidAttribute), false);
				if ((attr?.Length ?? 0) == 0)
					return false;

				var guid = ((PlugInGuidAttribute)attr[0]).Guid;
				var version = ass.GetName().Version;
				var pinName = new PlugInName(guid, version);

				var plugInInfo = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(pinName);
				if (plugInInfo == null)
					return false;

				// must be active
				var reporter = new CheckProfileReporter(plugInInfo);
				ComponentManager.Singleton.CheckProfile(APEnvironment.Profile, reporter);
				var isActivePlugin = reporter.PlugInValid;

				// need APFull for additional security policy features used by validator
				var hasFullSecurity = CodeAccessSecurity.CheckKeyFlagForPlugIn(pinName, "APFull");

				return isActivePlugin && hasFullSecurity;
			}
			catch
			{
				// validator info doesn't exist
			}

			return false;
		}

		void RaiseX509CertificateTrusted(object sender, X509CertificateTrustEventArgs e)
		{
			if (this.X509CertificateTrusted != null)
				this.X509CertificateTrusted(sender, e);

		}

		/// <summary>
		/// Treats a certificate as self-signed when its raw subject and issuer names are equal, or
		/// when building a chain with default settings yields fewer than two elements. Null returns
		/// false. The result of Build is not used, only the element count.
		/// </summary>
		bool IsSelfSigned(X509Certificate2 cert)
		{
			if (cert == null)
				return false;

			if (cert.SubjectName.RawData.SequenceEqual(cert.IssuerName.RawData))
				return true;

			// variant 15.11.11: check for one chain element (need to build to get)
			var chain = new X509Chain();
			chain.Build(cert);
			return chain.ChainElements.Count < 2;
		}

		/// <summary>
		/// Static byte-signing hook for AuthFileStream. Returns null when signing is unsupported or
		/// not enforced. Otherwise the current user needs a non-empty signature thumbprint that
		/// resolves to a certificate; if not, the warning event decides between an exception and
		/// null. The result is a detached PKCS#7 signature.
		/// </summary>
		public static byte[] FuncSignBytes(string stSource, byte[] bytesToSign)
		{
			if (!Singleton.X509CertificateProvider.IsUseCaseSupported(X509UseCase.SignProjectFile))
				return null;

			if (Singleton.X509CertificateProvider.IsUseCaseEnforced(X509UseCase.SignProjectFile))
			{
				X509Certificate2 certForSigning = null;
				if (Singleton.CurrentUser2 is { SignatureThumbprint: { Length: > 0 } })
				{
					certForSigning = Singleton.X509CertificateProvider
					                          .GetCertForThumbprint(X509UseCase.SignProjectFile,
					                                                Singleton.CurrentUser2.SignatureThumbprint);
				}

				if (certForSigning == null)
				{
					string msg = string.Format(Resources.Error_CreateSignature_NoCertificate, stSource);

					var args = new X509InvalidSignatureEventArgs(X509UseCase.SignProjectFile, stSource, msg);
					Singleton.RaiseX509InvalidSignatureWarning(Singleton, args);

					if (args.ThrowException)
					{
						throw new X509UsageException(X509UseCase.SignProjectFile, msg);
					}

					return null;
				}

				return Singleton.SignBytesPkcs7(X509UseCase.SignProjectFile, certForSigning, bytesToSign, stSource,
				                                out var _);
			}

			return null;
		}

		/// <summary>
		/// Static verification hook for AuthFileStream; it runs only while silent verification is
		/// enforced. The outcome surfaces only through the warning event or its exception, since
		/// all out values are discarded.
		/// </summary>
		public static void ActionVerifyBytes(string stSource, byte[] bytesToVerify, byte[] bytesSignature)
		{
			// no cert needed for verify
			if (!Singleton.X509CertificateProvider.IsUseCaseEnforced(X509UseCase.VerifyBytesSilent))
				return;

			Singleton.VerifySignedBytesPkcs7(X509UseCase.VerifyBytesSilent, stSource, bytesToVerify, bytesSignature,
			                                 out _, out _, out _);
		}

		/// <summary>
		/// Static hook that writes a detached signature next to a file, appending ".p7s" to the
		/// full path, so "file.x" gets "file.x.p7s". It needs the same enforced use case and
		/// current-user thumbprint as FuncSignBytes, and reports a missing certificate the same
		/// way.
		/// </summary>
		public static void ActionCreateSignatureFile(string stPath, byte[] bytesToSign)
		{
			// don't sign if it is not enforced
			if (!Singleton.X509CertificateProvider.IsUseCaseEnforced(X509UseCase.SignProjectFile))
				return;

			// cert needed for sign
			X509Certificate2 certForSigning = null;
			if (Singleton.CurrentUser2 is { SignatureThumbprint: { Length: > 0 } })
			{
				certForSigning = Singleton.X509CertificateProvider
				                          .GetCertForThumbprint(X509UseCase.SignProjectFile,
				                                                Singleton.CurrentUser2.SignatureThumbprint);
			}

			if (certForSigning == null)
			{
				string msg = string.Format(Resources.Error_CreateSignature_NoCertificate,
				                           stPath);

				var args = new X509InvalidSignatureEventArgs(X509UseCase.SignProjectFile, stPath, msg);
				Singleton.RaiseX509InvalidSignatureWarning(Singleton, args);

				if (args.ThrowException)
				{
					throw new X509UsageException(X509UseCase.SignProjectFile, msg);
				}

				return;
			}

			var bytes = Singleton.SignBytesPkcs7(X509UseCase.SignProjectFile, certForSigning, bytesToSign, stPath, out _);
			// SignBytesPkcs7 returns null when signing failed and no handler asked for an
			// exception; then no signature file is written.
			if (bytes != null)
			{
				AuthFile.WriteAllSignatureBytes(stPath + ".p7s", bytes);
			}
		}
	}
}
