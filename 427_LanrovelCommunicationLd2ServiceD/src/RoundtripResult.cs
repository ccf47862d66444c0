/*
 * Pairs a response with the state of its roundtrip.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

public class RoundtripResult<TResponse> where TResponse : IMessageResponse
{
	public RoundtripResult(TResponse response, ResponseState state)
	{
		Response = response;
		State = state;
	}
	
	/// <summary>
	/// Checks only the response for null, independent of State.
	/// </summary>
	public bool HasValue => Response != null;
	public TResponse Response { get; }
	public ResponseState State { get; }
}
