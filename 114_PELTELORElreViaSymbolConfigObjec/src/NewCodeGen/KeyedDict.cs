/*
 * Dictionary whose Add takes only the value and derives the key with the function given at
 * construction.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    internal sealed class KeyedDict<TKey, TValue> : LDictionary<TKey, TValue> where TKey : class where TValue : class
    {
        private readonly Func<TValue, TKey> GetKey;

        internal KeyedDict(Func<TValue, TKey> getKey)
        {
            Trace.Assert(getKey != null);
            GetKey = getKey;
        }

        public void Add(TValue item)
        {
            Add(GetKey(item), item);
        }
    }
}
