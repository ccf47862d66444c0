/*
 * Orders browser nodes for sorting. Each comparison is passed to the Compare method of the first
 * argument, chosen by its concrete node type.
 */
using System.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor.BrowserControl
{
    class LibraryBrowserComparer : IComparer
    {
        #region IComparer Members

        public int Compare(object x, object y)
        {
            LibraryCategoryNode ccx = x as LibraryCategoryNode;
            if (null != ccx)
            {
                return ccx.Compare(y);
            }

            LibraryTitleCompanyNode ctx = x as LibraryTitleCompanyNode;
            if (null != ctx)
            {
                return ctx.Compare(y);
            }

            LibraryVersionNode lvx = x as LibraryVersionNode;
            if (null != lvx)
            {
                return lvx.Compare(y);
            }

            LibraryTitleVersionCompanyNode tvx = x as LibraryTitleVersionCompanyNode;
            if (null != tvx)
            {
                return tvx.Compare(y);
            }

            // When x is none of the four node types, the pair counts as equal.
            return 0;
        }

        #endregion

        /// <summary>
        /// A shared, stateless instance that the model passes to its Sort calls.
        /// </summary>
        public static readonly LibraryBrowserComparer Singleton = new LibraryBrowserComparer();
    }
}
