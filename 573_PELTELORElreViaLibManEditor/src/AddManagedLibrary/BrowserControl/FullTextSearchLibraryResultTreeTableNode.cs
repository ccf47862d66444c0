/*
 * Result node for a library whose name matched the search. It uses Guid.Empty as object guid, so
 * the ResultSet key is only its title and company. It shows the library title in bold with an icon
 * that is determined on first display and cached. The library display name is shown as secondary
 * text.
 */
namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary.BrowserControl
{
    using System;
    using System.Drawing;
    using PELTELOR.ElreVia.LibManEditor.LibraryRepository;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.Controls.Controls;

    /// <summary>
    /// Tree node for browser library full text search result.
    /// </summary>
    /// <seealso cref="AbstractFullTextSearchLibraryBrowserTreeTableNode" />
    internal class FullTextSearchLibraryResultTreeTableNode
        : AbstractFullTextSearchLibraryBrowserTreeTableNode
    {
        private Icon _displayIcon;
        private readonly IManagedLibrary _library;

        internal FullTextSearchLibraryResultTreeTableNode(IManagedLibrary library, string libraryTitle, Version libraryVersion, string libraryCompany, FullTextSearchMatchType match, AbstractTreeTableModel model)
            : base(libraryTitle, libraryVersion, libraryCompany, Guid.Empty, match, model)
        {
            _library = library;
        }

        internal override LibraryBrowserPrimaryNodeData GetPrimaryNodeData()
        {
            // The icon is looked up once, on first display, and reused for every later repaint.
            if(_displayIcon == null)
            {
                _displayIcon = LibraryIconProvider.DetermineLibraryIcon(_library);
            }
            // No detail text is shown; bold sets library matches apart from object matches, which
            // use regular style.
            return new LibraryBrowserPrimaryNodeData(_displayIcon, LibraryTitle, string.Empty, null, FontStyle.Bold);
        }

        internal override string GetComparisonString()
        {
            // A null title sorts as an empty string.
            return LibraryTitle ?? string.Empty;
        }

        protected override string GetSecondaryNodeData()
        {
            return LibraryDisplayName;
        }
    }
}
