using System;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core.Components;
using System.Net.Security;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.Security
{
	/// <summary>
	/// Explicit values keep the numbering fixed, so existing callers that compare or store these
	/// values see the same meaning after new members are added.
	/// </summary>
	[ReleasedEnum]
	public enum ValidationSupport
	{
		// Below every support level: where the security manager (644) starts its search for a validator.
		[ReleasedEnumMember]
		Invalid = -1,
		[ReleasedEnumMember]
		None = 0,
		[ReleasedEnumMember]
		Generic = 1,
		[ReleasedEnumMember]
		Device = 2,
		[ReleasedEnumMember]
		Exlusive = 3
	}

	[ReleasedInterface]
	public interface ITlsCommunicationValidator
	{
		/// <summary>
		/// Reports how far this validator handles the given connection, as one of the
		/// ValidationSupport levels.
		/// </summary>
		[ReleasedMember]
		ValidationSupport CheckValidationSupport(string stNodeName, IDeviceIdentification ident, Guid objectGuid);

		[ReleasedMember]
		bool IsTlsCommunicationEnforced(
			string					stNodeName,
			IDeviceIdentification	ident,
			Guid					objectGuid);


		/// <summary>
		/// Matches the shape of the .NET remote certificate validation callback, with the node name
		/// added in front.
		/// </summary>
		[ReleasedMember]
		bool ValidateServerCert(
			string					stNodeName,
			X509Certificate			certificate,
			X509Chain				chain,
			SslPolicyErrors			sslPolicyErrors);


		/// <summary>
		/// Matches the shape of the .NET local certificate selection callback, with the node name
		/// added in front.
		/// </summary>
		[ReleasedMember]
		X509Certificate SelectCertForClientAuthentication(
			string					stNodeName,
			X509CertificateCollection	localCertificates,
			X509Certificate			remoteCertificate,
			string[]				acceptableIssuers);


		/// <summary>
		/// Checks the given TLS stream.
		/// </summary>
		/// <param name="stNodeName">The connection path.</param>
		[ReleasedMember]
		void CheckTlsStream(
			string					stNodeName,
			SslStream				sslStream);
	}

	/// <summary>
	/// Members are added through derived interfaces rather than by changing a released interface,
	/// so existing implementers keep compiling.
	/// </summary>
	[ReleasedInterface]
	public interface ITlsCommunicationValidator2 : ITlsCommunicationValidator
	{
		/// <summary>Build a new node name for the certificate authentication based on the given node name.</summary>
		/// <param name="stNodeName">The name of the connection.</param>
		/// <returns>The new node name for the client authentication.</returns>
		[ReleasedMember]
		string GetCustomNodeNameForClientAuthentication(string stNodeName);
	}

	[ReleasedInterface]
	public interface ITlsCommunicationValidator3 : ITlsCommunicationValidator2
	{
		/// <summary>Register a given interceptor within the validator.</summary>
		/// <param name="interceptor">The interceptor to register.</param>
		[ReleasedMember]
		void RegisterTrustInterceptor(ITlsCommunicationTrustInterceptor interceptor);

		/// <summary>Un-register a given interceptor within the validator.</summary>
		/// <param name="interceptor">The interceptor to un-register.</param>
		[ReleasedMember]
		void UnregisterTrustInterceptor(ITlsCommunicationTrustInterceptor interceptor);
	}
}
