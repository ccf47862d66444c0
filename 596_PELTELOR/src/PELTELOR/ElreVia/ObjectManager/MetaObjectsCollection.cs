/*
 * Stores meta objects by object GUID. It also keeps a first-in, first-out list of GUIDs waiting
 * for lazy loading and a cached array of all keys. Add, Remove and Clear keep these three in step.
 * Each change drops the cached key array so that ObjectGuids rebuilds it on the next read. Remove
 * and Clear also drop pending GUIDs, so every queued GUID still has a stored object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ELREVIA.ProjectFormat;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal class MetaObjectsCollection : IMetaObjectsCollection, IReadOnlyCollection<IMetaObject>
	{
		private readonly LDictionary<Guid, MetaObject> _dict = new LDictionary<Guid, MetaObject>();
		private readonly LList<Guid> _lazyLoading = new LList<Guid>();
		/// <summary>
		/// Cached copy of the dictionary keys. Null means stale, and ObjectGuids rebuilds it on
		/// demand.
		/// </summary>
		private Guid[] _allObjectGuids;

		public IEnumerator<IMetaObject> GetEnumerator() { return _dict.Values.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
		public int Count { get { return _dict.Count; } }

		public bool Contains(Guid objectGuid)
		{
			return _dict.ContainsKey(objectGuid);
		}

		public bool TryGet(Guid objectGuid, out MetaObject metaObject)
		{
			return _dict.TryGetValue(objectGuid, out metaObject);
		}

		IMetaObject IMetaObjectsCollection.this[Guid objectGuid]
		{
			get { return _dict[objectGuid]; }
		}

		public MetaObject this[Guid objectGuid]
		{
			get { return _dict[objectGuid]; }
		}

		public Guid[] ObjectGuids
		{
			// Callers share one cached array, which is rebuilt only after Add, Remove or Clear
			// resets the field to null.
			get { return _allObjectGuids ?? (_allObjectGuids = _dict.Keys.ToArray()); }
		}

		public int LazyLoadingCount { get { return _lazyLoading.Count; } }

		public IEnumerable<MetaObject> AllMetaObjects { get { return _dict.Values; } }

		bool IMetaObjectsCollection.TryGet(Guid objectGuid, out IMetaObject metaObject)
		{
			MetaObject mo;
			if (_dict.TryGetValue(objectGuid, out mo))
			{
				metaObject = mo;
				return true;
			}
			metaObject = null;
			return false;
		}

		public void Add(IMetaObject metaObject, bool markForLazyLoading)
		{
			// Adding an existing GUID replaces the stored object instead of failing. The cast
			// needs the concrete MetaObject type.
			_dict[metaObject.ObjectGuid] = (MetaObject)metaObject;
			_allObjectGuids = null;
			// Adding the same GUID again with the flag set queues it again, so the pending list
			// can hold duplicates.
			if (markForLazyLoading)
				_lazyLoading.Add(metaObject.ObjectGuid);
		}

		public void Remove(Guid objectGuid)
		{
			_dict.Remove(objectGuid);
			// Walks backward so that RemoveAt does not shift entries not yet checked, and removes
			// every queued copy of the GUID.
			for (var i = _lazyLoading.Count - 1; i >= 0; i--)
				if (_lazyLoading[i] == objectGuid)
					_lazyLoading.RemoveAt(i);
			_allObjectGuids = null;
		}

		public void Clear()
		{
			_dict.Clear();
			_lazyLoading.Clear();
			_allObjectGuids = null;
		}

		public bool TryDequeueNextLazyLoadingObject(out MetaObject metaObject)
		{
			if (_lazyLoading.Count == 0)
			{
				metaObject = null;
				return false;
			}
			// Takes the oldest pending GUID first. The indexer finds it because only queued GUIDs
			// of stored objects remain.
			var objectGuid = _lazyLoading[0];
			_lazyLoading.RemoveAt(0);
			metaObject = this[objectGuid];
			return true;
		}
	}
}
