/*
 * Builds channel cache entries, handing each new ChannelCacheEntry the connection cache factory,
 * item cache factory, log and cache event hub received once in the constructor. Every entry made
 * by one factory instance therefore shares those collaborators, and only the parent channel cache
 * and device communication vary per call.
 */
using Lanrovel.Communication.Ld2.Service.Contracts.Cache;
using Lanrovel.Communication.Ld2.Service.Contracts.Devices;
using Lanrovel.Communication.Ld2.Service.Contracts.EventHub;
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy.Factories
{
	public class ChannelCacheEntryFactory : IChannelCacheEntryFactory
	{
		private readonly ICacheEventHub cacheEventRaiser;

		private readonly IConnectionCacheFactory connectionCacheFactory;

		private readonly IItemCacheFactory itemCacheFactory;

		private readonly Logging.Contracts.ILog log;

		public ChannelCacheEntryFactory(Logging.Contracts.ILog log, IConnectionCacheFactory connectionCacheFactory, IItemCacheFactory itemCacheFactory, ICacheEventHub cacheEventRaiser)
		{
			this.log = log;
			this.connectionCacheFactory = connectionCacheFactory;
			this.itemCacheFactory = itemCacheFactory;
			this.cacheEventRaiser = cacheEventRaiser;
		}

		/// <summary>
		/// Each call returns a new entry, and nothing is cached here.
		/// </summary>
		public IChannelCacheEntry Create(IChannelCache parent, IDeviceCommunication deviceCommunication)
		{
			return new ChannelCacheEntry(parent, deviceCommunication, connectionCacheFactory, itemCacheFactory, log, cacheEventRaiser);
		}
	}
}
