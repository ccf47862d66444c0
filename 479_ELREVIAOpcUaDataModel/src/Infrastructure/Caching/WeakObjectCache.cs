/*
 * Caches values through WeakReference, so an entry does not keep its value alive, and a collected
 * value makes TryGetValue miss even though its key remains.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.OpcUaDataModel.Infrastructure.Caching
{
	internal class WeakObjectCache<TKEY, TVALUE> : ICachingStrategy<TKEY, TVALUE> where TVALUE : class
	{
		private readonly LDictionary<TKEY, WeakReference<TVALUE>> _cache = new LDictionary<TKEY, WeakReference<TVALUE>>();

		public void Add(TKEY key, TVALUE value)
		{
			_cache[key] = new WeakReference<TVALUE>(value);
		}

		public bool TryGetValue(TKEY key, out TVALUE value)
		{
			// A hit needs both the key and a still-live target. Otherwise value is set to null and
			// false is returned.
			if (_cache.TryGetValue(key, out var weakRef)
				&& weakRef.TryGetTarget(out value))
				return true;

			value = default(TVALUE);
			return false;
		}
	}
}
