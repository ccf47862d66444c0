/*
 * Caches values in a plain Dictionary with strong references, so entries live as long as the cache
 * does.
 */
using System.Collections.Generic;

namespace ELREVIA.OpcUaDataModel.Infrastructure.Caching
{
	internal class PermanentCache<TKEY, TVALUE> : ICachingStrategy<TKEY, TVALUE> where TVALUE : class
	{
		private readonly Dictionary<TKEY, TVALUE> _cache = new Dictionary<TKEY, TVALUE>();

		public void Add(TKEY key, TVALUE value)
		{
			// Indexer assignment overwrites a duplicate key instead of throwing as Dictionary.Add
			// would.
			_cache[key] = value;
		}

		public bool TryGetValue(TKEY key, out TVALUE value)
		{
			if (_cache.TryGetValue(key, out value))
				return true;

			value = default(TVALUE);
			return false;
		}
	}
}
