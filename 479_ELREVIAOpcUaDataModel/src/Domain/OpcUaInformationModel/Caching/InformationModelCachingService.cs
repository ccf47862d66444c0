/*
 * One process-wide instance caches information models keyed by their identification. It starts
 * with weak references, and SetCachingStrategy swaps in a completely new cache. Entries added
 * before a switch are therefore no longer found afterwards.
 */
using ELREVIA.OpcUaDataModel.Infrastructure.Caching;
using ELREVIA.OpcUaInformationModelRepository;


namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel.Caching
{
    internal class InformationModelCachingService
    {
        internal static InformationModelCachingService Instance { get; } = new InformationModelCachingService();

        private ICachingStrategy<IOpcUaInformationModelIdentification, InformationModel> _cache;

        private InformationModelCachingService()
        {
            SetCachingStrategy(CachingStrategy.WeakReferences);
        }

        /// <summary>
        /// Transaction selects a cache that keeps entries and WeakReferences selects one that holds
        /// them weakly. Any other value leaves the current cache in place.
        /// </summary>
        internal void SetCachingStrategy(CachingStrategy strategy)
        {
            switch (strategy)
            {
                case CachingStrategy.Transaction:
                    _cache = new PermanentCache<IOpcUaInformationModelIdentification, InformationModel>();
                    break;

                case CachingStrategy.WeakReferences:
                    _cache = new WeakObjectCache<IOpcUaInformationModelIdentification, InformationModel>();
                    break;
            }
        }

        internal bool TryGetValue(IOpcUaInformationModelIdentification modelId, out InformationModel informationModel)
        {
            return _cache.TryGetValue(modelId, out informationModel);
        }

        internal void Add(IOpcUaInformationModelIdentification modelId, InformationModel informationModel)
        {
            _cache.Add(modelId, informationModel);
        }
    }
}
