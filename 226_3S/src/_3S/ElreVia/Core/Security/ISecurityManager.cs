using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;

namespace _3S.ElreVia.Core.Security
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

	/// <summary>
	/// Tls12 is the only version member, so callers cannot ask for any other TLS version.
	/// </summary>
	[ReleasedEnum]
	public enum TlsVersion
	{
		[ReleasedEnumMember]
		None,
		[ReleasedEnumMember]
		Tls12
	}
}
