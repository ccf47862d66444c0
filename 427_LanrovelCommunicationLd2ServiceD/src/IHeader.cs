namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

/// <summary>
/// Describes the fixed fields of one gci message; ToArray includes the payload, not only the
/// header.
/// </summary>
public interface IHeader
{
	/// <summary>
	/// Contains the size in bytes from this very field up to and including the last parameters of the messages
	/// </summary>
	int ByteCountHeader { get; }

	/// <summary>
	/// Contains the size in bytes of the message content (user data).
	/// </summary>
	int ByteCountPayload { get; }

	/// <summary>
	/// Contains the direction, target or host response
	/// </summary>
	GciDirection Direction { get; }

	/// <summary>
	/// Contains the status of the services dll
	/// </summary>
	GciMessageType Gmt { get; }

	/// <summary>
	/// Contains the id for the request and response pair
	/// </summary>
	TransactionId Id { get; }

	/// <summary>
	/// Contains the service
	/// </summary>
	GciServiceId Service { get; }

	/// <summary>
	/// Contains the status of the message
	/// </summary>
	GciState State { get; }

	/// <summary>
	/// Get the message as array of bytes including header and payload
	/// </summary>
	/// <returns>All bytes</returns>
	byte[] ToArray();
}
