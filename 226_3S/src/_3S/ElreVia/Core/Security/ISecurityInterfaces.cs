/*
 * Declares a channel that carries a node name and an assignable TLS validator, and a session
 * validator whose suppressed confirmations can be cleared.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Security
{
	[ReleasedInterface]
	public interface ISecureChannel
	{
		[ReleasedMember]
		ITlsCommunicationValidator TlsCommunicationValidator { get; set; }

		[ReleasedMember]
		string NodeName { get; set; }
	}

	[ReleasedInterface]
	public interface ITlsSessionValidator
	{
		[ReleasedMember]
		void ClearSuppressedConfirmations();
	}
}
