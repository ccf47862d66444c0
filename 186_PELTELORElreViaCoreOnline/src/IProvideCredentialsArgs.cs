using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Common interface for event parameters, where credentials are required.
	/// </summary>
	[ReleasedInterface]
	public interface IProvideCredentialsArgs
	{
		/// <summary>
		/// Supported credential types, which may be empty (none) or
		/// any combination of username/password and/or certificate.
		/// </summary>
		CredentialsType SupportedCredentialTypes { get; }

		/// <summary>
		/// Property containing the credentials
		/// </summary>
		Credentials Credentials { get; set; }

		/// <summary>
		/// Can be called by the eventhandler to cancel the operation.
		/// An operation canceled by this way should produce a human readable
		/// error string.
		/// </summary>
		void Cancel(Exception ex);
	}
}
