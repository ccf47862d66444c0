/*
 * Leaf node for a library inside a category in the browser tree. It shows the library title with
 * an icon taken from a LazyIcon, and the company as secondary text. The icon can arrive after the
 * node is first shown: CheckForNewIcons compares the current LazyIcon result with the icon last
 * shown and raises Changed when they differ. When no LazyIcon is given, GetPrimaryNodeData
 * determines the icon directly and wraps it as an already completed LazyIcon.
 */
namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary.BrowserControl
{
    using System;
    using System.Drawing;
    using PELTELOR.ElreVia.LibManEditor.LibraryRepository;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.Controls.Controls;
    using System.Collections.Generic;

    /// <summary>
    /// Tree node for browser libraries.
    /// </summary>
    /// <seealso cref="PELTELOR.ElreVia.LibManEditor.AddManagedLibrary.BrowserControl.AbstractLibraryBrowserTreeTableNode" />
    internal class LibraryBrowserLibraryTreeTableNode
        : AbstractLibraryBrowserTreeTableNode
        , INewIconChecker
    {
        #region data

        private readonly LibraryBrowserCategoryTreeTableNode _parent;
        private readonly IManagedLibrary                     _library;
        /// <summary>
        /// Supplies the icon, possibly still loading; it is set on first display when the
        /// constructor did not provide it.
        /// </summary>
        private LazyIcon                                     _lazyIcon;
        /// <summary>
        /// Icon last handed out, used by CheckForNewIcons to notice that loading has finished.
        /// </summary>
        private System.Drawing.Icon                          _curIcon;

        #endregion

        #region construction

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="model">The model that contains this node.</param>
        internal LibraryBrowserLibraryTreeTableNode(LibraryBrowserCategoryTreeTableNode parent, IManagedLibrary library, string libraryTitle, Version libraryVersion, string libraryCompany, AbstractTreeTableModel model, LazyIcon lazyIcon)
            : base(libraryTitle, libraryVersion, libraryCompany, Guid.Empty, model)
        {
            _parent   = parent;
            _library  = library;
            _lazyIcon = lazyIcon;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="model">The model that contains this node.</param>
        internal LibraryBrowserLibraryTreeTableNode(LibraryBrowserCategoryTreeTableNode parent, IManagedLibrary library, string libraryTitle, Version libraryVersion, string libraryCompany, AbstractTreeTableModel model)
            : base(libraryTitle, libraryVersion, libraryCompany, Guid.Empty, model)
        {
            _parent   = parent;
            _library  = library;
        }
        #endregion

        #region INewIconChecker Members

        /// <summary>
        /// Checks for new icons.
        /// </summary>
        public void CheckForNewIcons()
        {
            // Intended for repeated polling: Changed is raised only when the icon object differs
            // from the one last shown, so unchanged polls cause no redraw.
            var newIcon = _lazyIcon.GetOrLoading();
            if(newIcon != _curIcon)
            {
                _curIcon = newIcon;
                RaiseChanged(this);
            }
        }

        #endregion

        internal override LibraryBrowserPrimaryNodeData GetPrimaryNodeData()
        {
            // The constructor without a LazyIcon leaves the field null, so the icon is determined
            // here on first display and wrapped as complete.
            if(_lazyIcon == null)
            {
                var icon = LibraryIconProvider.DetermineLibraryIcon(_library);
                _lazyIcon = LazyIcon.FromComplete(icon);
            }
            // Recording the shown icon here keeps CheckForNewIcons from raising Changed for an
            // icon that is already displayed.
            _curIcon = _lazyIcon.GetOrLoading();
            return new LibraryBrowserPrimaryNodeData(_curIcon, LibraryTitle, null, null, FontStyle.Regular);
        }

        internal override string GetComparisonString()
        {
            return LibraryTitle;
        }

        protected override string GetSecondaryNodeData()
        {
            return LibraryCompany;
        }

        /// <summary>
        /// Get child nodes.
        /// </summary>
        internal override IList<AbstractLibraryBrowserTreeTableNode> Children
        {
            get
            {
                // Libraries have no child nodes in this tree, so an empty array is returned.
                return Array.Empty<AbstractLibraryBrowserTreeTableNode>();
            }
        }

        public override ITreeTableNode Parent
        {
            get
            {
                // Returns the category passed in, which can be null.
                return _parent;
            }
        }
    }
}
