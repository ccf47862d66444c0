using Lanrovel.Communication.Ld2.Service.Driver.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

/// <summary>
/// Adds keep-alive settings on top of the general gci configuration.
/// </summary>
public interface IGciLinkConfiguration : IGciConfiguration, ICommunicationConfiguration
{
	/// <summary>
	/// Gets the gci keep alive cycle time
	/// </summary>
	int GciKeepAliveCycle { get; }

	/// <summary>
	/// Gets a value indicating whether gci keep alive is used
	/// </summary>
	bool UseGciKeepAlive { get; }
}
