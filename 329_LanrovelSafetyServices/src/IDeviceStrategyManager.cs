/*
 * Maps a safety device's information to the IDeviceStrategy that handles it.
 */
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Strategies;

namespace Lanrovel.Safety.Services;

public interface IDeviceStrategyManager
{
	IDeviceStrategy GetStrategy( ISafetyDeviceInformation device );
}
