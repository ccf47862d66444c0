namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

/// <summary>
/// Transaction ids are assigned through SetId after construction, so the transport can number
/// requests before sending.
/// </summary>
public interface IMessageRequest
{
	/// <summary>
	/// Gets the message header
	/// </summary>
	IHeader Header { get; }

	/// <summary>
	/// Sets the transaction id
	/// </summary>
	/// <param name="tid">The transaction id</param>
	void SetId(TransactionId tid);

	/// <summary>
	/// Produce the message bytes
	/// </summary>
	/// <returns>Array of bytes for sending</returns>
	byte[] ToArray();
}

/// <summary>
/// Described a specific message request with its response type
/// </summary>
/// <typeparam name="T">The response type</typeparam>
public interface IMessageRequest<out T> : IMessageRequest
	where T : IMessageResponse
{
	/// <summary>
	/// Creates or returns the appropriate response message
	/// </summary>
	/// <returns>The response instance</returns>
	T ToResponse();
}
