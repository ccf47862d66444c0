// Written from its caller (663's trace appearance helpers, CnfH: the tick mark factor sequences joined): the sequences one
// after another, lazily, so an endless last sequence may follow.
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
    public static partial class Fun
    {
        /// <summary>The sequences one after another.</summary>
        public static IEnumerable<T> Join<T>(params IEnumerable<T>[] seqs)
        {
            return seqs.SelectMany(seq => seq);
        }
    }
}
