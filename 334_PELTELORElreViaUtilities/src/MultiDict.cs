using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>
    /// Represents a dictionary that supports multiple values for each key.
    /// </summary>
    /// <typeparam name="TKey">The type of keys.</typeparam>
    /// <typeparam name="TValue">The type of values corresponding to a single key.</typeparam>
    /// <remarks>
    /// This dictrionary does not support null keys or null values.
    /// </remarks>
    public class MultiDict<TKey, TValue>
    {
        /// <summary>
        /// Every key maps to its own list; a key can stay present with an empty list, so
        /// count-based checks are used instead of key presence.
        /// </summary>
        private readonly LDictionary<TKey, List<TValue>> _dictionary;

        /// <summary>
        /// Fixed at construction, so the duplicate rule is the same for every value ever added.
        /// </summary>
        private readonly bool _allowDuplicates;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiDict{TKey,TValue}"/> that is empty, has the specified initial
        /// capacity, and uses the default equality comparer for the key type.
        /// </summary>
        /// <param name="size">The initial number of elements that the <see cref="MultiDict{TKey,TValue}"/> can contain.</param>
        /// <param name="allowDuplicates">Enables or disables value duplication for a corresponding key. If you intend not to
        /// store duplicate (K,V) pairs, it is recommended to disable value duplication in order to prevent the growth of the dictionary.
        /// This is <see langword="true"/> by default.</param>
        public MultiDict(int size, bool allowDuplicates = true)
        {
            _dictionary = new LDictionary<TKey, List<TValue>>(size);
            _allowDuplicates = allowDuplicates;
        }

        /// <summary>
        /// Enables or disables value duplication for a corresponding key. If you intend not to store duplicate (K,V) pairs, it
        /// is recommended to disable value duplication in order to prevent the growth of the dictionary.
        /// </summary>
        public bool AllowDuplicates
        {
            get { return _allowDuplicates; }
        }

        /// <summary>
        /// Creates an empty <see cref="MultiDict{TKey,TValue}"/>.
        /// </summary>
        /// <param name="allowDuplicates">Enables or disables value duplication for a corresponding key. If you intend not to
        /// store duplicate (K,V) pairs, it is recommended to disable value duplication in order to prevent the growth of the dictionary.
        /// This is <see langword="true"/> by default.</param>
        public static MultiDict<TKey, TValue> Create(bool allowDuplicates = true)
        {
            // Starts with capacity zero; the inner dictionary grows as keys are added.
            return new MultiDict<TKey, TValue>(0, allowDuplicates);
        }

        /// <summary>
        /// Gets whether the dictionary contains a specified key.
        /// </summary>
        /// <param name="key">The key sought.</param>
        /// <returns><see langword="true"/> when the key exists and has at least one value associated, otherwise <see langword="false"/>.</returns>
        public bool Contains(TKey key)
        {
            List<TValue> result;
            // A key whose list has become empty counts as absent, the same as a key never added.
            if (_dictionary.TryGetValue(key, out result) && result.Count > 0)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Gets the sequence of values corresponding to a specified key.
        /// </summary>
        /// <param name="key">The key whose values are sought.</param>
        /// <returns>A sequence of values corresponding to a provided key.</returns>
        public IList<TValue> this[TKey key]
        {
            get
            {
                // A missing key throws from the inner dictionary here, before the empty-list check
                // is reached.
                var result = _dictionary[key];
                if (result.Count > 0)
                {
                    return result.ToReadonlyList();
                }

                // An empty list is reported as missing, matching what Contains and TryGetValue
                // return.
                throw new KeyNotFoundException();
            }
        }

        /// <summary>
        /// Adds a key and a value to the dictionary.
        /// </summary>
        /// <param name="key">The key to be added.</param>
        /// <param name="value">The value to be associated with the given key.</param>
        public void Add(TKey key, TValue value)
        {
            List<TValue> result;
            if (!_dictionary.TryGetValue(key, out result))
            {
                result = new List<TValue>();
                // The list is stored before the duplicate check, so a rejected duplicate still
                // leaves the key registered.
                _dictionary[key] = result;
            }

            // With duplicates off each add is a linear search of the key's list, so adding n
            // distinct values costs about n squared over 2 comparisons.
            if (_allowDuplicates || !result.Contains(value))
            {
                result.Add(value);
            }
        }

        /// <summary>
        /// Shared by all calls of GetValues for missing keys; a zero-length array has nothing that
        /// callers could change.
        /// </summary>
        private static readonly TValue[] EMPTY = new TValue[0];

        /// <summary>
        /// Returns the sequence of values corresponding to a specified key. When the key is missing or has no values,
        /// <paramref name="found"/> is set to <see langword="null"/>.
        /// </summary>
        /// <param name="key">The key whose values are sought.</param>
        /// <param name="found">The sequence of values found under a specified key.</param>
        /// <returns><see langword="true"/> when at least one values is associated with a specified key, otherwise
        /// <see langword="false"/>.</returns>
        public bool TryGetValue(TKey key, out IList<TValue> found)
        {
            List<TValue> result;
            if (_dictionary.TryGetValue(key, out result) && result.Count > 0)
            {
                found = result.ToReadonlyList();
                return true;
            }

            found = null;
            return false;
        }

        /// <summary>
        /// Returns the sequence of values corresponding to a specified key. When the key is missing an empty sequence is returned.
        /// </summary>
        /// <param name="key">The key whose values are sought.</param>
        /// <returns>A sequence of values corresponding to the provided key.</returns>
        public IEnumerable<TValue> GetValues(TKey key)
        {
            List<TValue> result;
            // Returns the live internal list, unlike the indexer and TryGetValue, so later adds to
            // this key show up in an enumeration already handed out.
            return _dictionary.TryGetValue(key, out result) ? result : EMPTY;
        }
        /// <summary>
        /// Gets the number of values corresponding to a specified key.
        /// </summary>
        /// <param name="key">The key whose values count is sought.</param>
        /// <returns>The number of values corresponding a provided key.</returns>
        public int GetValueCount(TKey key)
        {
            List<TValue> result;
            // May return zero for a key that is present with an empty list.
            return _dictionary.TryGetValue(key, out result) ? result.Count : 0;
        }
        /// <summary>
        /// Removes a (key, value) pair from the dictionary. The key itself is removed once it has no values left.
        /// </summary>
        /// <param name="key">The key whose value is to be removed.</param>
        /// <param name="candidate">The value to be matched together with the given key, once matched it is removed.</param>
        /// <returns><see langword="true"/> when a (key, value) pair has been found and removed, otherwise <see langword="false"/>.</returns>
        public bool Remove(TKey key, TValue candidate)
        {
            List<TValue> results;
            bool removed;

            if (_dictionary.TryGetValue(key, out results))
            {
                // The finally block drops the key whenever its list is empty, even if Remove
                // threw, so no empty list is left behind by this method.
                try
                {
                    removed = results.Remove(candidate);
                }
                finally
                {
                    if (results.Count == 0)
                    {
                        _dictionary.Remove(key);
                    }
                }
            }
            else
            {
                return false;
            }

            return removed;
        }

        /// <summary>
        /// Adds a sequence of (key, value) pairs to the dictionary.
        /// </summary>
        /// <param name="values">The sequences of (key, value) KVPs to be added.</param>
        public void AddRange(IEnumerable<KeyValuePair<TKey, TValue>> values)
        {
            foreach (var kvp in values)
            {
                Add(kvp.Key, kvp.Value);
            }
        }

        /// <summary>
        /// Adds a sequence of values to the dictionary under a specified key.
        /// </summary>
        /// <param name="key">The key to be added.</param>
        /// <param name="newValues">The sequences of values to be added corresponding to a specified key.</param>
        public void AddRange(TKey key, IEnumerable<TValue> newValues)
        {
            List<TValue> result;
            if (!_dictionary.TryGetValue(key, out result))
            {
                result = new List<TValue>();
                _dictionary[key] = result;
            }

            if (_allowDuplicates)
            {
                // Duplicates are not checked here, including repeats inside newValues itself.
                result.AddRange(newValues);
            }
            else
            {
                foreach (var value in newValues)
                {
                    // Checking against the growing list also filters repeats within newValues, so
                    // adding 1, 1, 2 to an empty key stores 1, 2.
                    if (!result.Contains(value))
                    {
                        result.Add(value);
                    }
                }
            }
        }
    }
}
