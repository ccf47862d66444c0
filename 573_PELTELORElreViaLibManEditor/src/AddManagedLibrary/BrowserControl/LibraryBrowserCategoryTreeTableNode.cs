/*
 * Category node that groups library nodes in the browser tree. It has no library data, shows a
 * bold category icon with its name, and owns a mutable list of children that callers fill. Its
 * Parent is always null, so categories sit at the top level.
 */
namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary.BrowserControl
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.LibManEditor.LibraryRepository;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// Tree node for browser categories.
    /// These nodes serve as root nodes for the library entries.
    /// </summary>
    /// <seealso cref="PELTELOR.ElreVia.LibManEditor.AddManagedLibrary.BrowserControl.AbstractLibraryBrowserTreeTableNode" />
    internal class LibraryBrowserCategoryTreeTableNode
        : AbstractLibraryBrowserTreeTableNode
    {
        /// <summary>
        /// The icon for categories.
        /// </summary>
        private static readonly Icon ICON_CATEGORY = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryBrowserCategoryTreeTableNode), "PELTELOR.ElreVia.LibManEditor.Resources.Category.ico");

        #region data

        private readonly string _name;
        /// <summary>
        /// Created empty and handed out through Children, so library nodes are added to this list
        /// by the code that builds the tree.
        /// </summary>
        private readonly LList<AbstractLibraryBrowserTreeTableNode> _children = new LList<AbstractLibraryBrowserTreeTableNode>();

        #endregion

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="model">The model that contains this node.</param>
        internal LibraryBrowserCategoryTreeTableNode(LibraryBrowserCategoryTreeTableNode parent, string name, AbstractTreeTableModel model)
            : base(null, null, null, System.Guid.Empty, model)
        {
            _name   = name;
        }

        internal override LibraryBrowserPrimaryNodeData GetPrimaryNodeData()
        {
            // Only the icon and name are shown; there is no detail or comment text.
            return new LibraryBrowserPrimaryNodeData(ICON_CATEGORY, _name, null, null, FontStyle.Bold);
        }

        internal override string GetComparisonString()
        {
            // Categories sort by their name.
            return _name;
        }

        protected override string GetSecondaryNodeData()
        {
            return string.Empty;
        }

        internal override IList<AbstractLibraryBrowserTreeTableNode> Children
        {
            get
            {
                return _children;
            }
        }

        /// <summary>
        /// Always null, so a category is a root in the tree no matter what was passed to the
        /// constructor.
        /// </summary>
        public override ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }
    }
}
