/*
 * Maps input strings to generated ids that are unique within a set of names, caching each mapping
 * so repeated requests for the same string return the same id. New ids come from
 * SymbolConfigObject.GenerateAttribute and get a numeric suffix when they collide with a name
 * already in the set. When the caller supplies the set, generated ids are added to the caller's
 * set as well.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// Keeps a (hash)set of already used "unique id des Attributs".
    /// <para/>
    /// When multiple calls with an attribute that already got a unique hash happen, you get its unique hash id.
    /// <para/>
    /// Attributes are found among <see cref="ISymbolConfigSignature"/> and <see cref="ISymbolConfigVariable"/>.
    /// </summary>
    sealed class UniqueStringIdGenerator : IEnumerable<KeyValuePair<string,string>>
    {
        readonly LDictionary<string, string> _attributeHashes = new LDictionary<string, string>();
        readonly LHashSet<string> _existingHashes;

        public UniqueStringIdGenerator(LHashSet<string> usedVariableNames = null)
        {
            // Without a supplied set, a new set that compares names ignoring case is used.
            _existingHashes = usedVariableNames ?? new LHashSet<string>(StringComparer.OrdinalIgnoreCase);
        }

        internal string GetOrGenerateUniqueIdFor(string stData)
        {
            if (_attributeHashes.TryGetValue(stData, out string result))
                return result;

            var hash = SymbolConfigObject.GenerateAttribute(stData);
            var hashname = hash;

            // Suffixes start at 0: if hash H and H_0 are both taken, the loop tries H_1 and
            // returns that.
            uint i = 0;
            while (_existingHashes.Contains(hashname))
            {
                hashname = string.Format("{0}_{1}", hash, i.ToString(CultureInfo.InvariantCulture));
                ++i;
            }

            _existingHashes.Add(hashname);
            _attributeHashes[stData] = hashname;

            return hashname;
        }

        /// <summary>
        /// Only looks up existing mappings and never generates an id, so the string must have
        /// passed through GetOrGenerateUniqueIdFor first.
        /// </summary>
        internal string QueryUniqueHashFor(string stData)
        {
            return _attributeHashes[stData];
        }

        internal IEnumerable<KeyValuePair<string, string>> GetSorted()
        {
            // Copies the pairs and sorts them by key using ordinal comparison, so the order does
            // not depend on insertion.
            var rawHashes = _attributeHashes.ToLList();
            rawHashes.Sort(ComparePairs);
            return rawHashes;
        }

        private static int ComparePairs(KeyValuePair<string, string> x, KeyValuePair<string, string> y)
        {
            return StringComparer.Ordinal.Compare(x.Key, y.Key);
        }

        internal int Count => _attributeHashes.Count;
        internal bool IsEmpty => _attributeHashes.Count == 0;
        
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return _attributeHashes.GetEnumerator();
        }
    
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
