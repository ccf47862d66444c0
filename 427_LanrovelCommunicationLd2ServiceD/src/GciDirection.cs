using System;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

/// <summary>
/// Response is the top bit (128) of the byte, so it can be combined with other bits in the same
/// field.
/// </summary>
[Flags]
public enum GciDirection : byte
{
	/// <summary>
	/// The message is a request to a server, so in this direction there may be transmitted from a client-machine to the drive or to NM/SNM
	/// </summary>
	Request = 0,

	/// <summary>
	/// The message is a response from a server, so in this direction there may be transmitted from drive or NM/SNM to the client-machine
	/// </summary>
	Response = 128
}
