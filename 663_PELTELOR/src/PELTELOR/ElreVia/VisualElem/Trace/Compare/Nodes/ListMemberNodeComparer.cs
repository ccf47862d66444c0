/*
 * Orders list member nodes by their virtual index, ascending or descending as chosen at
 * construction. TraceMgrVariablesDiffNode uses it to order pending insertions and deletions of
 * variables.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.ProjectCompare;

    #region Class: ListMemberNodeComparer
    ///<summary>
    /// Vergleicht zwei IDiffGenericListMemberNodes nach ihren virtuellen Indizes
    /// (absteigend oder aufsteigend)
    ///</summary>
    internal sealed class ListMemberNodeComparer : IComparer<IDiffGenericListMemberNode> {
        private bool _bSortAscending;

        internal ListMemberNodeComparer(bool bSortAscending) {
            _bSortAscending = bSortAscending;
        }

        public int Compare(IDiffGenericListMemberNode x, IDiffGenericListMemberNode y) {
            // x and y are dereferenced, so neither node may be null.
            int iCompreResult = x.VirtualIndex.CompareTo(y.VirtualIndex);
            if (_bSortAscending) {
                return iCompreResult;
            }
            else {
                // Negating the result reverses the order. For indices 2 and 5, a negative result
                // becomes positive, so 5 sorts before 2.
                return -iCompreResult;
            }
        }
    }
    #endregion
}
