/*
 * Converts between a non-generic Hashtable and a typed Dictionary in both directions through
 * indexers on a shared Singleton instance, copying every entry one by one; either conversion
 * returns null for a null input.
 */
using System.Collections.Generic;
using System.Collections;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    class DictionaryHashtableConverter<T, U>
    {
        internal readonly static DictionaryHashtableConverter<T, U> Singleton = new DictionaryHashtableConverter<T, U>();

        internal Dictionary<T, U> this[Hashtable ht, IEqualityComparer<T> comparer]
        {
            get
            {
                if (null == ht) return null;

                Dictionary<T, U> dict;
                // A null comparer gives the dictionary default key equality; a case-insensitive
                // comparer merges keys such as "a" and "A".
                if (null != comparer)
                    dict = new Dictionary<T, U>(comparer);
                else
                    dict = new Dictionary<T, U>();

                foreach (DictionaryEntry entry in ht)
                {
                    // Each key and value is cast to T and U, so an entry of another type throws
                    // InvalidCastException, and Add throws when two keys collide under the chosen
                    // comparer.
                    dict.Add((T)entry.Key, (U)entry.Value);
                }
                return dict;
            }
        }

        internal Dictionary<T, U> this[Hashtable ht] { get { return this[ht, null]; } }

        internal Hashtable this[Dictionary<T, U> dict]
        {
            get
            {
                if (null == dict) return null;

                // The new Hashtable uses default key equality, whatever comparer the source
                // dictionary had.
                Hashtable ht = new Hashtable();
                foreach (KeyValuePair<T, U> pair in dict)
                {
                    ht.Add(pair.Key, pair.Value);
                }
                return ht;
            }
        }
    }
}
