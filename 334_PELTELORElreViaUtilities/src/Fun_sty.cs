using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
    // Written from its caller, the style model's validation (668): the first n items of a sequence.
    public static partial class Fun
    {
        public static IEnumerable<T> TakeN<T>(int n, IEnumerable<T> seq) { return seq.Take(n).ToList(); }
    }
}
