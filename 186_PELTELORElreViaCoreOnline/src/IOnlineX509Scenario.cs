using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{

	/// <summary>
	/// A scenario which describes the X509 certificates:
	/// This object represents a ElreVia-specific X.509 scenario or an X.509 billet on the PLC. A scenario describes
	/// the properties of a certificate without having a certificate. So the scenario could be seen as template
	/// (like a billet) for the properties of a certificate. This interfaces allows access to a service in the device
	/// that retrieves all existing scenarios (see IOnlineX509CertificateAgent).
	/// It is also possible to combine a scenario with a given key. The result of this operation will be a
	/// certificate signing request (CSR) that can be sent to a certification authority.
  /// In return that certification authority will sign that certificate request and will return an X.509
  /// certificate.
  /// The second way for a scenario is to create a self signed certificate (see
  /// IOnlineX509CertificateAgent).
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineX509Scenario
	{
		/// <summary>
		/// ID of this scenario.
		/// </summary>
		uint ID { get; set; }

		/// <summary>
		/// Component managing the billet
		/// </summary>
		string Component { get; set; }

		/// <summary>
		/// Name of this scenario.
		/// </summary>
		string Name { get; set; }

		/// <summary>
		/// Description of this scenario.
    /// </summary>
		string Description { get; set; }

		/// <summary>
		/// OId of subject of this certificate scenario.
    /// </summary>
    Oid Subject { get; set; }

		/// <summary>
		/// Readable name of the subject of this certificate scenario.
		/// </summary>
    string SubjectReadableName { get; set; }
    
		/// <summary>
		/// eMail of this scenario.
		/// </summary>
		string Email { get; set; }

		/// <summary>
		/// DnsName of this scenario.
    /// </summary>
    string DnsName { get; set; }
		
		/// <summary>
		/// Uri of this scenario.
    /// </summary>
    string Uri { get; set; }
		
		/// <summary>
		/// IpAddress of this scenario.
		/// </summary>
		string IpAddress { get; set; }

		/// <summary>
		/// Other free name to assign the scenario.
		/// </summary>
		string RegisteredOidName { get; set; }
	
		/// <summary>
		/// Additional key usages in addition to the will be added to the defined by ElreVia structure.
		/// </summary>
		IList<string> KeyUsageExtensions { get; }

		/// <summary>
		/// Key usages flags in addition to these defined by ElreVia for this scenario.
		/// </summary>
		X509KeyUsageFlags KeyUsages { get; set; }

		/// <summary>
		/// The coresponding state of the billet.
		/// </summary>
		OnlineX509CertStates State { get; set; }
	
		/// <summary>
		/// The trust level of the billet.
		/// </summary>
		OnlineX509TrustLevel TrustLevel { get; set; }
		
		/// <summary>
		/// Get thumbprint billet of the scenario for exporting a certificate.
		/// </summary>
		byte[] AccessPlcThumbprint();

		/// <summary>
		/// Mostly GUI specific PlctThumbprint
		/// </summary>
		string PlcThumbprint { get; set; }
  }
}
