using System;
using System.Threading.Tasks;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

/// <summary>
/// Disposable, so the owner must dispose it to release the connection.
/// </summary>
public interface IGciTransport : IDisposable
{
	/// <summary>
	/// Connect transport
	/// </summary>
	/// <returns>True if successful, false otherwise or cancelled</returns>
	Task<bool> ConnectAsync();

	/// <summary>
	/// Request - Response.
	/// This is the single "public-like" entry point of all gci transport communication.
	/// It will send any message request to the server and waits until an appropriate response is received.
	/// The roundtrip returns only after the response was received or execution was cancelled.
	/// Its task will always return a <see cref="RoundtripResult{TResponse}"/>.
	/// Take care of the returned <see cref="ResponseState"/> to rebuild proper error messages and/or handling.
	/// </summary>
	/// <typeparam name="TRequest">The request type</typeparam>
	/// <typeparam name="TResponse">The response type</typeparam>
	/// <param name="request">The request message</param>
	/// <param name="timeoutWaitMs">Waiting for other requests to complete when transport is locked</param>
	/// <param name="timeoutRunMs">Execution timeout if waiting was successful but no response within timeout</param>
	/// <returns>A <see cref="RoundtripResult{TResponse}"/> stating offline, cancelled and and have response or not</returns>
	Task<RoundtripResult<TResponse>> RoundtripAsync<TRequest, TResponse>(TRequest request, int timeoutWaitMs, int timeoutRunMs)
		where TRequest : IMessageRequest<TResponse>
		where TResponse : IMessageResponse;
}
