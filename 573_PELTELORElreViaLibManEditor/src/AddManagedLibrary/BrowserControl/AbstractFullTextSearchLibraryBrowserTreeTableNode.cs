/*
 * Base for the flat result rows of a full-text search. Each node keeps its match type and can rank
 * itself against another node for the same library. These nodes have no children and no parent, so
 * they only appear as root rows.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary.BrowserControl
{
    internal abstract class AbstractFullTextSearchLibraryBrowserTreeTableNode : AbstractLibraryBrowserTreeTableNode
    {
        internal FullTextSearchMatchType Match { get; private set; }

        protected AbstractFullTextSearchLibraryBrowserTreeTableNode(string libraryTitle, Version libraryVersion, string libraryCompany, Guid objectGuid, FullTextSearchMatchType match, AbstractTreeTableModel model)
           : base(libraryTitle, libraryVersion, libraryCompany, objectGuid, model)
        {
            Match = match;
        }

        /// <summary>
        /// Different is returned unless both nodes have the same runtime type, title and company.
        /// Otherwise only the version decides: 2.0 against 1.5 gives Better, 1.5 against 2.0 gives
        /// Worse, and equal versions give Equal. Match plays no part in the result.
        /// </summary>
        internal virtual FullTextSearchQualityComparison CompareQuality(AbstractFullTextSearchLibraryBrowserTreeTableNode node)
        {
            if (GetType() != node.GetType())
            {
                return FullTextSearchQualityComparison.Different;
            }
            if (LibraryTitle != node.LibraryTitle)
            {
                return FullTextSearchQualityComparison.Different;
            }
            if (LibraryCompany != node.LibraryCompany)
            {
                return FullTextSearchQualityComparison.Different;
            }
            else
            {
                if (LibraryVersion > node.LibraryVersion)
                {
                    return FullTextSearchQualityComparison.Better;
                }
                else if (LibraryVersion < node.LibraryVersion)
                {
                    return FullTextSearchQualityComparison.Worse;
                }
                else
                {
                    return FullTextSearchQualityComparison.Equal;
                }
            }
        }

        internal override IList<AbstractLibraryBrowserTreeTableNode> Children => Array.Empty<AbstractLibraryBrowserTreeTableNode>();

        public override ITreeTableNode Parent => null;
    }
}
