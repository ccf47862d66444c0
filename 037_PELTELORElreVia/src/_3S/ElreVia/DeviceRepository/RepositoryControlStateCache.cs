using System;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Utilities;

namespace _3S.ElreVia.DeviceRepository {

	/// <summary>
	/// Cache, welches den Zustand des RepositoryControls speichert.
	/// </summary>
	internal class RepositoryControlStateCache {

		public RepositoryControlStateCache() {
		}

		/// <summary>
		/// Only the filter forms the key; the context argument is ignored. Any filter that is not a
		/// ChildConnectorFilter maps to the same null-filter key as having no filter at all.
		/// </summary>
		public CacheEntry GetCurrentEntry(
			IDeviceCatalogueFilter filter,
			IDeviceIdentification context) {
			//NOTE: derzeit wird nur nach dem filter gecacht
			Key key = new Key(filter as ChildConnectorFilter);
			CacheEntry crEntry = null;
			_htCache.TryGetValue(key, out crEntry);
			// A missing key yields a fresh entry with no expanded categories, no selected node,
			// top row 0 and access counter 0.
			if (crEntry == null) // add a new entry
				crEntry = AddEntry(key);
			return crEntry;
		}

		/// <summary>
		/// Post-increment: the first call returns 0. After uint.MaxValue the counter wraps to 0, so
		/// old and new entries are no longer ordered correctly.
		/// </summary>
		public uint GetNextAccessCount() {
			return _uiAccessCounter ++;
		}

		private CacheEntry AddEntry(Key key) {
			System.Diagnostics.Debug.Assert(_htCache.Count <= MAX_CACHE_SIZE);
			// At 20 entries the one with the smallest AccessCounter is evicted before insertion,
			// so the cache never grows past MAX_CACHE_SIZE.
			if (_htCache.Count == MAX_CACHE_SIZE) {
				// remove old cache with smallest access count
				Key keyRemove = null;
				uint uiSmallestCounter = uint.MaxValue;
				foreach (System.Collections.Generic.KeyValuePair<Key, CacheEntry> crPair in _htCache) {
					CacheEntry crEntry = crPair.Value;
					// Strict less-than keeps the first entry seen among equal counters.
					// Enumeration order of the dictionary decides ties.
					if (crEntry.AccessCounter < uiSmallestCounter) {
						uiSmallestCounter = crEntry.AccessCounter;
						keyRemove = crPair.Key;
					}
				}
				System.Diagnostics.Debug.Assert(keyRemove != null);
				_htCache.Remove(keyRemove);
			}
			// insert new entry
			CacheEntry crNew = new CacheEntry();
			// The indexer is used rather than Add, so an existing key would be overwritten rather
			// than throwing.
			_htCache[key] = crNew;
			return crNew;
		}

		private readonly LDictionary<Key, CacheEntry> _htCache = new LDictionary<Key, CacheEntry> ();

		public class CacheEntry {
			/// <summary>
			/// Die im Baum expandierten Kategorien.
			/// </summary>
			public IDeviceCategory[] ExpandedCategories {
				get {return _expandedCategories;}
				set {_expandedCategories = value;}
			}

			private IDeviceCategory[] _expandedCategories = new IDeviceCategory[0];

			/// <summary>
			/// Zuletzt selektierter Knoten.
			/// </summary>
			public PathToDeviceDescription LastSelectedNode {
				get {return _lastSelectedNode;}
				set {_lastSelectedNode = value;}
			}

			private PathToDeviceDescription _lastSelectedNode;

			/// <summary>
			/// Zugriffszaehler zur Bestimmung des Cache-Alters
			/// </summary>
			public uint AccessCounter {
				get {return _uiAccessCounter;}
				set {_uiAccessCounter = value;}
			}

			private uint _uiAccessCounter;
		
			/// <summary>
			/// Erste sichtbare Zeile (ist abhaengig von Fenstergroesse, SelektionsBereich).
			/// </summary>
			public int TopRow {
				get {return _nTopRow;}
				set {_nTopRow = value;}
			}

			private int _nTopRow;
		}

		// class Key represents a cache entry key: property<br/><br/>
		private sealed class Key {
			internal Key(ChildConnectorFilter filterChildConnector) {
				_filterChildConnector = filterChildConnector;
			}

			/// <summary>
			/// A null filter hashes to 0. Otherwise the filter's own hash is used, so equal filters
			/// must hash alike.
			/// </summary>
			public override int GetHashCode() {
				int hashcode = 0;
				if (_filterChildConnector != null)
					hashcode ^= _filterChildConnector.GetHashCode();
				return hashcode;
			}

			public override bool Equals(object obj) {
				// The direct cast throws for a non-Key argument; only Key instances are ever
				// compared inside the cache dictionary.
				Key crKey = (Key)obj;
				if (_filterChildConnector == null) {
					if (crKey._filterChildConnector != null)
						return false;
				} else if (!_filterChildConnector.Equals(crKey._filterChildConnector))
					return false;
				return true;
			}

			private readonly ChildConnectorFilter _filterChildConnector;
		}

		private uint _uiAccessCounter;
		private const int MAX_CACHE_SIZE = 20;
	}
}
