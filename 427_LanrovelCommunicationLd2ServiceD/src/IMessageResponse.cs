using Lanrovel.Communication.Ld2.Service.Driver.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

/// <summary>
/// Responses are filled incrementally: bytes are appended until IsHeaderComplete and then
/// IsComplete report true.
/// </summary>
public interface IMessageResponse
{
	/// <summary>
	/// Get the gci response error as soltano error
	/// </summary>
	SoltanoError Error { get; }

	/// <summary>
	/// Gets the message header
	/// </summary>
	IHeader Header { get; }

	/// <summary>
	/// Gets if the message is complete
	/// </summary>
	bool IsComplete { get; }

	/// <summary>
	/// Gets a value indicating whether is header complete
	/// </summary>
	bool IsHeaderComplete { get; }

	/// <summary>
	/// Adds received bytes to the message; may be called several times for one response.
	/// </summary>
	void Append(byte[] data);

	/// <summary>
	/// Marks the response as finished once all expected bytes were appended.
	/// </summary>
	void Complete();
}
