using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// <see cref="IOnlineDeviceSecurity"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDeviceSecurity3 : IOnlineDeviceSecurity2
	{
		/// <summary>
		/// Sets given policies in the device.
		/// </summary>
		void SendRuntimeSecurityPolicies(ConfiguredPolicies newPolicies);

		/// <summary>
		/// Reads policies from the device as defined by the system administrator in device user management.
		/// </summary>
		/// <returns>Device policies. May also contain extended data from the optional data element.</returns>
		ConfiguredPolicies ReadRuntimeSecurityPolicies();

		/// <summary>
		/// Imports system certificate and it's private key (or key pair) in Pkcs12Container and append it to Os TrustStore, for encrypting traffic between controllers on communication layer.
		/// </summary>
		/// <param name="filePath">Full file path of the Pkcs12Container</param>
		/// <param name="password">password of the Pkcs12Container</param>
		/// <param name="exportable">A value that indicates whether all properties of the private key can be extracted from the key container.</param>
		void ImportPkcs12Container(string filePath, string password, bool exportable, object backend = null);

		/// <summary>
		/// Exports exact x509 certificate with called thumbprint address with it' certificate chain as a Pkcs12Container from the device with password.
		/// </summary>
		/// <param name="filePath">Full file path of the Pkcs12Container</param>
		/// <param name="password">password of the Pkcs12Container</param>
		/// <param name="byPlcThumbprint">thumbprint of the certificate on the target to export</param>
		void ExportPkcs12Container(string filePath, string password, byte[] byPlcThumbprint, object backend = null);
	}
}
