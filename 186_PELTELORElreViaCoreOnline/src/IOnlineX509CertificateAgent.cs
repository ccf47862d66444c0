using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Manages certificates stored on the device; unless noted, calls block until a reply arrives
	/// or the timeout passes.
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineX509CertificateAgent
	{
		/// <summary>
		/// Download a certificate with the specified trust level.
		/// This method is blocking and won't return to caller until we receive a response to the operation
		/// or the specified timeout occurs. If a timeout occurs we abort any further processing and forward a
		/// prepared error to caller.
		/// </summary>
		/// <param name="cert">Certificate that should be downloaded with potential private key
		/// included.</param>
		/// <param name="trustLevel">trust level for the certificate</param>
		/// <param name="backend">some data for additional implementations</param>
		void DownloadCert(X509Certificate2 cert, OnlineX509TrustLevel trustLevel, object backend = null);

		/// <summary>
		/// Upload a certificate from device store. This method will block until communication is
		/// completed or timeout occurs.
		/// </summary>
		/// <param name="byPlcThumbprint">thumbprint of certificate to upload</param>
		/// <param name="trustLevel">trust level for the certificate to upload</param>
		/// <param name="backend">some data for additional implementations</param>
		X509Certificate2 UploadCert(byte[] byPlcThumbprint, OnlineX509TrustLevel trustLevel, object backend = null);

		/// <summary>
		/// Delete a certificate from device store. This method will block until communication is
		/// completed or timeout occurs.
		/// </summary>
		/// <param name="byPlcThumbprint">thumbprint of certificate to upload</param>
		/// <param name="trustLevel">trust level for the certificate to upload</param>
		/// <param name="bDeletePrivateKey">whether we should delete an associated private key or not</param>
		/// <param name="backend">some data for additional implementations</param>
		void DeleteCert(byte[] byPlcThumbprint, OnlineX509TrustLevel trustLevel, bool bDeletePrivateKey, object backend = null);

		/// <summary>
		/// Move a copy of a certificate from one store on the device to another. This method will block until communication is
		/// completed or timeout occurs.
		/// </summary>
		/// <param name="byPlcThumbprint">thumbprint of certificate to upload</param>
		/// <param name="trustLevel">trust level of the certificate to move</param>
		/// <param name="trustLevelDestination">trust level of the certificate of destination</param>
		/// <param name="backend">some data for additional implementations for the certificate to move</param>
		/// <param name="backendDestination">some data for additional implementations for the certificate of destination</param>
		void MoveCert(byte[] byPlcThumbprint, OnlineX509TrustLevel trustLevel, OnlineX509TrustLevel trustLevelDestination, object backend = null, object backendDestination = null);

		/// <summary>
		/// List all certificates for given trust level. This method will block until communication is completed or timeout occurs.
		/// </summary>
		/// <param name="trustLevel">trust level for the certificate to upload</param>
		/// <param name="backend">some data for additional implementations</param>
		X509Certificate2Collection ListCerts(OnlineX509TrustLevel trustLevel, object backend = null);

		/// <summary>
		/// List all certificates scenario. This method will block until communication is completed or timeout occurs.
		/// </summary>
		IList<IOnlineX509Scenario> ListScenarios();

		/// <summary>
		/// Create a self signed certificate from scenario on the device.
		/// </summary>
		/// <param name="uiScenarioID">ID of the scenario to use</param>
		/// <param name="uiKeyLength">key length of the to be created certificate and private key</param>
		/// <param name="uiValidDays">duration that this certificate will be higher valid in days.</param>
		/// <param name="backend">some data for additional implementations</param>
		ushort CreateSelfSignedCert(uint uiScenarioID, uint uiKeyLength, uint uiValidDays, object backend = null);

		/// <summary>
		/// Create a certificate signing request from scenario. The private key remains on the device and is not transfered.
		/// </summary>
		/// <param name="uiScenarioID">ID of the scenario to use</param>
		/// <param name="uiKeyLength">key length of the to be created certificate and private key</param>
		/// <param name="backend">some data for additional implementations</param>
		byte[] CreateCertSigningRequest(uint uiScenarioID, uint uiKeyLength, object backend = null);

		/// <summary>
		/// Only for internal use, this method checks the operation state of the certificate billet.
		/// </summary>
		OnlineX509CertStates CheckCertOperation(ushort usHandle, OnlineX509Operation operation, bool bIsSelfSignedOperation);
	}
}
