using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>
    /// A set of distinct items, made from a sequence (the visual object's caches keep the characters a file name may not hold).
    /// </summary>
    public class Set<T> : HashSet<T>
    {
        public Set(IEnumerable<T> items)
            : base(items)
        {
        }
    }
}
