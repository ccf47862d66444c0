/*
 * Compares source positions by Position, PositionOffset and Length, so set operations such as
 * Except treat separately created positions with equal values as the same.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.IECTextEditor
{
    class SourcePositionComparer : IEqualityComparer<ISourcePosition>
    {
        #region IEqualityComparer<ISourcePosition> Members

        public bool Equals(ISourcePosition x, ISourcePosition y)
        {
            return x.Position == y.Position && x.PositionOffset == y.PositionOffset && x.Length == y.Length;
        }

        public int GetHashCode(ISourcePosition obj)
        {
            return obj.Position.GetHashCode() ^ obj.PositionOffset.GetHashCode() ^ obj.Length.GetHashCode();
        }

        #endregion
    }
}
