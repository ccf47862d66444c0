using Lanrovel.Communication.Ld2.Service.Driver.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

/// <summary>
/// Timeout values are plain ints; only the queue wait is documented in milliseconds.
/// </summary>
public interface IGciConfiguration : ICommunicationConfiguration
{
	/// <summary>
	/// Gets the gci parameter identification read timeout
	/// </summary>
	int GciIdentificationReadTimeout { get; }

	/// <summary>
	/// Gets the gci parameter identification wait timeout
	/// </summary>
	int GciIdentificationWaitTimeout { get; }

	/// <summary>
	/// Gets the gci queue wait timeout in ms
	/// </summary>
	int GciQueueWaitTimeout { get; }

	/// <summary>
	/// Gets the gci receive timeout
	/// </summary>
	int ReceiveTimeoutGci { get; }
}
