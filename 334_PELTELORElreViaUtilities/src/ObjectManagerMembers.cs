// Written from the callers in the platform's object manager (596): a stable sort by a comparison, a type check
// by interface name, and a repeated character in a string builder.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
    public static partial class Fun
    {
        /// <summary>Sorts the list in place; items that compare equal keep their order.</summary>
        public static void StableSort<T>(Comparison<T> comparison, IList<T> list)
        {
            T[] sorted = list.Select((item, index) => new KeyValuePair<int, T>(index, item))
                .OrderBy(p => p.Value, Comparer<T>.Create(comparison)).ThenBy(p => p.Key).Select(p => p.Value).ToArray();
            for (int i = 0; i < sorted.Length; i++)
                list[i] = sorted[i];
        }
    }

    public static partial class ReflectionHelper
    {
        /// <summary>Whether the type is, derives from or implements the type of the given full name.</summary>
        public static bool IsAssignableFrom(string stTypeName, Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
                if (t.FullName == stTypeName)
                    return true;
            return type != null && type.GetInterfaces().Any(i => i.FullName == stTypeName);
        }
    }

    public static class LStringBuilderMembers
    {
        extension(LStringBuilder sb)
        {
            public LStringBuilder Append(char c, int nRepeatCount) => sb.Append(new string(c, nRepeatCount));
        }
    }
}
