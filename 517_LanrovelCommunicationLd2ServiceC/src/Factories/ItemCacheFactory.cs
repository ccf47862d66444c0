/*
 * Creates item caches that all share this factory's handle factory, log, metrics, cache event hub
 * and single clock. Handles and timing are therefore common to every item cache it builds.
 */
using Lanrovel.Common.Tools.Contracts.Performance;
using Lanrovel.Common.Tools.Contracts.Timing;
using Lanrovel.Communication.Ld2.Service.Contracts.Cache;
using Lanrovel.Communication.Ld2.Service.Contracts.Devices;
using Lanrovel.Communication.Ld2.Service.Contracts.EventHub;

namespace Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy.Factories
{
	public class ItemCacheFactory : IItemCacheFactory
	{
		private readonly ICacheEventHub cacheEventRaiser;

		private readonly IClock clock;

		private readonly IHandleFactory handleFactory;

		private readonly Logging.Contracts.ILog log;

		private readonly IMetrics metrics;

		public ItemCacheFactory(IHandleFactory handleFactory, Logging.Contracts.ILog log, ICacheEventHub cacheEventRaiser, IMetrics metrics, IClockRepository clocks)
		{
			this.handleFactory = handleFactory;
			this.log = log;
			this.cacheEventRaiser = cacheEventRaiser;
			this.metrics = metrics;
			// The clock is fetched once with the argument 500 and reused by every Create call
			// instead of being requested per cache.
			clock = clocks.GetClock(500);
		}

		public IItemCache Create(IDeviceCommunication deviceCommunication)
		{
			return new ItemCache(deviceCommunication, handleFactory, log, metrics, cacheEventRaiser, clock);
		}
	}
}
