/*
 * Creates connection caches for a channel cache entry. It passes along the shared handle factory,
 * log and cache event hub held by this factory, together with the parent, device communication and
 * item cache given for each call.
 */
using Lanrovel.Communication.Ld2.Service.Contracts.Cache;
using Lanrovel.Communication.Ld2.Service.Contracts.Devices;
using Lanrovel.Communication.Ld2.Service.Contracts.EventHub;
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy.Factories
{
	public class ConnectionCacheFactory : IConnectionCacheFactory
	{
		private readonly ICacheEventHub cacheEventRaiser;

		private readonly IHandleFactory handleFactory;

		private readonly Logging.Contracts.ILog log;

		public ConnectionCacheFactory(Logging.Contracts.ILog log, IHandleFactory handleFactory, ICacheEventHub cacheEventRaiser)
		{
			this.log = log;
			this.handleFactory = handleFactory;
			this.cacheEventRaiser = cacheEventRaiser;
		}

		/// <summary>
		/// The caller supplies the item cache; this factory never creates one.
		/// </summary>
		public IConnectionCache Create(IChannelCacheEntry parent, IDeviceCommunication deviceCommunication, IItemCache itemCache)
		{
			return new ConnectionCache(parent, deviceCommunication, handleFactory, log, itemCache, cacheEventRaiser);
		}
	}
}
