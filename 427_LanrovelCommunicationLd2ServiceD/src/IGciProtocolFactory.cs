using Lanrovel.Communication.Ld2.Service.Driver.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

/// <summary>
/// Protocol Factory for Gci
/// </summary>
public interface IGciProtocolFactory
{
	/// <summary>
	/// Create a gci protocol instance
	/// </summary>
	/// <param name="config">The client configuration</param>
	/// <param name="transport">The data transport</param>
	/// <returns>The protocol instance</returns>
	IProtocol Create(IGciConfiguration config, IDataTransport transport);

	/// <summary>
	/// Create with shared gci-info.
	/// Storage contents will be initially set or updated on successful connection.
	/// </summary>
	/// <param name="config">The client configuration</param>
	/// <param name="transport">The data transport</param>
	/// <param name="storage">The shared gci-info container</param>
	IProtocol Create(IGciConfiguration config, IDataTransport transport, GciInfoContainer storage);
}
