/*
 * Closed version interval whose null ends mean unbounded, ordered entirely by the injected
 * comparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Deployment.Repository.Versioning
{
    /// <summary>
    /// Range of versions between <see cref="From"/> and <see cref="To"/>.
    /// </summary>
    public class VersionRange<TVersion>
        where TVersion : class
    {
        private readonly IComparer<TVersion> _comparer;

        public VersionRange(TVersion from, TVersion to, IComparer<TVersion> comparer)
        {
            From = from;
            To = to;
            _comparer = comparer ?? throw new ArgumentNullException(nameof(comparer));
        }

        /// <summary>
        /// Lower bound (closed interval) or null (unbounded).
        /// </summary>
        public TVersion From { get; }
        /// <summary>
        /// Upper bound (closed interval) or null (unbounded).
        /// </summary>
        public TVersion To { get; }

        public bool Contains(TVersion version)
        {
            if (version == null) throw new ArgumentNullException(nameof(version));

            // Both bounds are inclusive: with From 1.0 and To 2.0, version 2.0 passes both checks
            // and 2.1 fails the second.
            if (From != null && _comparer.Compare(From, version) > 0) return false;
            else if (To != null && _comparer.Compare(version, To) > 0) return false;
            else return true;
        }

        public bool Overlaps(VersionRange<TVersion> range)
        {
            if (range == null) throw new ArgumentNullException(nameof(range));

            // Two closed intervals overlap when each one's start is at most the other's end. For
            // example, [1,2] and [2,3] overlap since 1 ≤ 3 and 2 ≤ 2, while [1,2] and [3,4] fail
            // on 3 ≤ 2.
            var a = FxIgnoreNull(From, range.To);
            var b = FxIgnoreNull(range.From, To);

            return a && b;
        }

        private bool FxIgnoreNull(TVersion firstFrom, TVersion secondTo)
        {
            // A null bound on either side is unbounded, so the pair always passes.
            if (firstFrom == null) return true;
            else if (secondTo == null) return true;
            else return _comparer.Compare(firstFrom, secondTo) <= 0;
        }
    }
}
