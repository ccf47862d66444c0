using System;
using System.Collections;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ApplicationObject
{
	/// <summary>
	/// Key/value store whose keys are serialized as "Properties" and cloned on duplication.
	/// </summary>
	[TypeGuid("{86B3EDF4-9DCC-4f07-85B0-CCB2D559C8B0}"), StorageVersion("3.3.2.0")]
	public class ApplicationInfoObjectProperty : GenericObject2, IApplicationInfoObjectProperty
	{
		#region data
		/// <summary>
		/// hashtable for the values by key value
		/// </summary>
		[DefaultSerialization("Properties"), StorageVersion("3.3.2.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private readonly Hashtable _properties = new Hashtable();

		#endregion

        #region caching
        // Cached keys for multiple data access
        private string[] _cachedKeys = null;
        #endregion

		#region public IProperty Members

		/// <summary>
		/// Gets a list of all stored keys.
		/// </summary>
		public string[] Keys
		{
            get
            {
                // Built lazily and reused; any put or remove clears it. The key order follows the
                // hashtable and is not stable.
                if (_cachedKeys == null)
                {
                    _cachedKeys = new string[_properties.Count];

                    Int32 idx = 0;
                    foreach (string stKey in _properties.Keys)
                        _cachedKeys[idx++] = stKey;
                }
                return _cachedKeys;
            }
		}

		/// <summary>
		/// Checks if data for the given key exists.
		/// </summary>
		/// <param name="stKey">The key to check for existance of data.</param>
		/// <returns>True, if data exists for the given key.</returns>
		public bool ContainsValue(string stKey)
		{
			// Also returns true for a key stored with a null value.
			return _properties.ContainsKey(stKey);
		}

		/// <summary>
		/// Gets data for a given key.
		/// </summary>
		/// <param name="stKey">The key.</param>
		/// <returns>Data for the key.</returns>
		public object GetValue(string stKey)
		{
			// A missing key yields null, the same as a key stored with a null value.
			return _properties[stKey];
		}

		/// <summary>
		/// Puts data for the given key.
		/// </summary>
		/// <param name="stKey">The key.</param>
		/// <param name="value">The data to put.</param>
		public void PutValue(string stKey, object value)
		{
		    _properties[stKey] = value;
            // The cached key list no longer matches the keys, so it is discarded.
            _cachedKeys = null;
		}

        /// <summary>
        /// Removes data for the given key.
        /// </summary>
        /// <param name="stKey">The key.</param>
		public void RemoveValue(string stKey)
		{
            _properties.Remove(stKey);
            // Removing an absent key is a no-op but still clears the cache.
            _cachedKeys = null;
		}
    	#endregion
	}
}
