/*
 * Builds the category tree of the library browser in one pass, inside the constructor. Each
 * filtered library is placed under every one of its category paths. A path is a '|' separated list
 * of names, and libraries without categories go under Miscellaneous. A dictionary keyed by the
 * path so far shares the category nodes between libraries. Root categories are added to the model
 * only after the whole tree is built, then sorted, all between BeginUpdate and EndUpdate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary.BrowserControl
{
    internal class CategoryViewLibraryBrowserTreeTableModel : AbstractLibraryBrowserTreeTableModel
    {
        internal CategoryViewLibraryBrowserTreeTableModel(FilterCallback filterCallback, BlacklistCallback blacklistCallback, Action beginUpdateAction, Action endUpdateAction)
           : base(Strings.ColumnLibrary, Strings.ColumnCompany, filterCallback, blacklistCallback, beginUpdateAction, endUpdateAction)
        {
            try
            {
                // BeginUpdate is inside the try block, so EndUpdate runs even if building the tree
                // throws.
                BeginUpdate();

                IEnumerable<IManagedLibrary> libraries = GetFilteredLibrarySet();

                LDictionary<string, LibraryBrowserCategoryTreeTableNode> categoryNodes = new LDictionary<string, LibraryBrowserCategoryTreeTableNode>();
                LList<ITreeTableNode> rootNodes = new LList<ITreeTableNode>();
                foreach (IManagedLibrary library in libraries)
                {
                    IManagedLibrary2 library2 = library as IManagedLibrary2;
                    // A library that is not an IManagedLibrary2 has no categories and so also goes
                    // under Miscellaneous.
                    ICollection<string> categoryPaths = library2 != null ? Common.GetCategories(library2) : null;
                    if (categoryPaths == null || categoryPaths.Count == 0)
                    {
                        /* Add to "Miscellaneous" catch-all category */
                        categoryPaths = new string[] { Strings.Miscellaneous };
                    }
                    Init(library, categoryPaths, categoryNodes, rootNodes);
                }

                foreach (ITreeTableNode rootNode in rootNodes)
                {
                    UnderlyingModel.AddRootNode(rootNode);
                }

                UnderlyingModel.Sort(null, true, LibraryBrowserNodeComparer.Singleton);
            }
            finally
            {
                EndUpdate();
            }
        }

        #region methods

        private void Init(IManagedLibrary library,
                          ICollection<string> categoryPaths,
                          LDictionary<string, LibraryBrowserCategoryTreeTableNode> categoryNodes,
                          LList<ITreeTableNode> rootNodes)
        {
            foreach (string categoryPath in categoryPaths)
            {
                // For example, "A|B" becomes ["A", "B"].
                string[] pathElements = categoryPath.Split('|');

                string path = null;
                LibraryBrowserCategoryTreeTableNode category = null;
                for (int i = 0; i < pathElements.Length; i++)
                {
                    // string.Join treats the first null as empty, so the keys become "|A" and then
                    // "|A|B". The key is the full prefix, so equal names under different parents
                    // stay separate nodes.
                    path = string.Join("|", path, pathElements[i]);
                    LibraryBrowserCategoryTreeTableNode node;
                    if (!categoryNodes.TryGetValue(path, out node))
                    {
                        // A new node is attached to the current category, or added as a root when
                        // there is none yet.
                        node = new LibraryBrowserCategoryTreeTableNode(category, pathElements[i], this);
                        if (category == null)
                        {
                            rootNodes.Add(node);
                        }
                        else
                        {
                            category.Children.Add(node);
                        }
                        categoryNodes[path] = node;
                    }
                    // Moves one level down, so the next element and finally the library node go
                    // under this node.
                    category = node;
                }

                string title;
                ILibraryVersion version;
                string company;
                // The parse result is ignored. The cast on the next line needs the parsed version
                // to be an IExactVersion.
                Common.ParseDisplayName(library.DisplayName, out title, out version, out company);
                // A library in several categories gets a separate node under each of them.
                LibraryBrowserLibraryTreeTableNode libraryNode = new LibraryBrowserLibraryTreeTableNode(category, library, title, ((IExactVersion)version).ToVersion(), company, this);
                if (category != null)
                {
                    category.Children.Add(libraryNode);
                }
            }
        }

        /// <summary>
        /// Nothing to do: the tree is complete when the constructor returns.
        /// </summary>
        internal override void HandleTimerTick()
        {
            /* NOP */
        }

        internal override void Cancel()
        {
            /* NOP */
        }

        #endregion methods
    }
}
