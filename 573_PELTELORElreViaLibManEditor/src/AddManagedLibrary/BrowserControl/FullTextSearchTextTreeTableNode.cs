/*
 * Message node for the full text search tree, used for notes such as no results or an aborted
 * search. It has no library title, version, company or object guid, and its match type is Comment.
 * It shows its text and detail text without an icon or secondary text.
 */
namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary.BrowserControl
{
    using System.Drawing;
    using PELTELOR.ElreVia.Controls.Controls;

    /// <summary>
    /// Tree node for browser text node information that can irregularly occur at full text search.
    /// </summary>
    /// <seealso cref="PELTELOR.ElreVia.LibManEditor.AddManagedLibrary.BrowserControl.AbstractFullTextSearchLibraryBrowserTreeTableNode" />
    internal class FullTextSearchTextTreeTableNode
        : AbstractFullTextSearchLibraryBrowserTreeTableNode
    {
        #region data

        private readonly string _text;
        private readonly string _detailText;

        #endregion

        internal FullTextSearchTextTreeTableNode(string text, string detailText, AbstractTreeTableModel model)
            : base(null, null, null, System.Guid.Empty, FullTextSearchMatchType.Comment, model)
        {
            _text       = text;
            _detailText = detailText;
        }

        internal override LibraryBrowserPrimaryNodeData GetPrimaryNodeData()
        {
            return new LibraryBrowserPrimaryNodeData(null, _text, _detailText, null, FontStyle.Regular);
        }

        internal override string GetComparisonString()
        {
            // Callers may pass the message only as detail text, so sorting falls back to it when
            // the text is null.
            return _text ?? _detailText;
        }

        protected override string GetSecondaryNodeData()
        {
            return string.Empty;
        }
    }
}
