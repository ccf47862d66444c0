/*
 * Declares the security manager's contract: it reports which TLS version is supported and returns
 * a TLS validator selected by node name, device identification and object GUID.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.Security
{
	[ReleasedInterface]
	public interface ISecurityManager
	{
		[ReleasedMember]
		TlsVersion TlsCommunicationSupport { get; }

		[ReleasedMember]
		ITlsCommunicationValidator GetTlsCommunicationValidator(
			string stNodeName,
			IDeviceIdentification ident,
			Guid objectGuid);
	}

	[ReleasedEnum]
	public enum TlsVersion
	{
		[ReleasedEnumMember]
		None,
		[ReleasedEnumMember]
		Tls12
	}
}
