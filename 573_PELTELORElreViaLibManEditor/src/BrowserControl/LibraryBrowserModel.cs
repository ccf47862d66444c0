/*
 * Tree-table model behind the library browser. Refill clears and rebuilds the root nodes through a
 * populator, and repository install and uninstall events then add or remove nodes in place. The
 * populator shares the model's two lists of version nodes, which lets an uninstall find every node
 * for a library without walking the tree. Installs that arrive between SuspendUpdate and
 * ResumeUpdate are queued and replayed on resume. Each refill, replayed install and direct install
 * ends with a sort using LibraryBrowserComparer.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using System.Collections;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;


namespace PELTELOR.ElreVia.LibManEditor.BrowserControl
{

    /// <summary>
    /// Model for the library browser.
    /// </summary>
    public class LibraryBrowserModel : AbstractTreeTableModel
    {
        public LibraryBrowserModel(bool bInsertMode)
        {
            // Adds a single unnamed column whose renderer is built with the insert-mode flag.
            UnderlyingModel.AddColumn("", HorizontalAlignment.Left, new LibraryBrowserTreeTableViewRenderer(bInsertMode), TextBoxTreeTableViewEditor.TextBox, false);

            // The populator is handed the same list instances that this model later scans in
            // OnUninstalled.
            _populator = new LibraryBrowserModelPopulator(this, bInsertMode, _allVersionNodes, _allTitleCompanyVersionNodes);
        }

        /// <summary>
        /// Subscribes to each repository returned at this moment; DetachFromEvents must be called
        /// to remove the handlers.
        /// </summary>
        public void AttachToEvents()
        {
            foreach (IManagedLibraryRepository repository in APEnvironment.ManagedLibraryMgr.GetAllRepositories())
            {
                repository.Installed += new ManagedLibraryEventHandler(OnInstalled);
                repository.Uninstalled += new ManagedLibraryEventHandler(OnUninstalled);
            }
        }

        public void DetachFromEvents()
        {
            foreach (IManagedLibraryRepository repository in APEnvironment.ManagedLibraryMgr.GetAllRepositories())
            {
                // Removing a newly created delegate works because delegates for the same target
                // and method compare equal.
                repository.Installed -= new ManagedLibraryEventHandler(OnInstalled);
                repository.Uninstalled -= new ManagedLibraryEventHandler(OnUninstalled);
            }
        }

        /// <summary>
        /// Calls nest, and installs stay queued until ResumeUpdate is called.
        /// </summary>
        public void SuspendUpdate()
        {
            _nSuspendUpdate++;
        }

        /// <summary>
        /// Replays the queue on every call, even while an earlier SuspendUpdate is still open. A
        /// call with nothing suspended drops the counter to -1 and throws before any replay.
        /// </summary>
        public void ResumeUpdate()
        {
            _nSuspendUpdate--;
            if (_nSuspendUpdate < 0)
            {
                throw new InvalidOperationException("Unbalanced calls to SuspendUpdate/ResumeUpdate");
            }

            foreach (ManagedLibraryEventArgs e in _deferredInstalledEventArgs)
            {
                // The repository filter is applied here, at replay time, because OnInstalled
                // queues events without checking it.
                if (null == _repositoryFilter || _repositoryFilter == e.Repository)
                {
                    if (_bGroupByCategory)
                    {
                        _populator.AddNodesForLibrary_GroupByCategory(e.Library, e.Repository, false);
                    }
                    else
                    {
                        _populator.AddNodesForLibrary_Flat(e.Library, e.Repository, false);
                    }
                }
            }

            // Clearing after the loop stops replayed events from being added a second time on the
            // next resume.
            _deferredInstalledEventArgs.Clear();

            Sort(null, true, LibraryBrowserComparer.Singleton);
        }


        /// <summary>
        /// Stores the filter and grouping so that later install events build nodes in the same
        /// layout, and returns the company list from the populator.
        /// </summary>
        internal string[] Refill(IManagedLibraryRepository repositoryFilter, string stCompanyFilter, bool bGroupByCategory, bool bExpertMode, LibraryBrowserFilterCallback filterCallback, LibraryBrowserBlacklistCallback blacklistCallback)
        {
            _repositoryFilter = repositoryFilter;
            _bGroupByCategory = bGroupByCategory;
            // The old root nodes are cleared before the populator builds new ones.
            UnderlyingModel.ClearRootNodes();
            string[] companies = _populator.Refill(repositoryFilter, stCompanyFilter, bGroupByCategory, bExpertMode, filterCallback, blacklistCallback);

            Sort(null, true, LibraryBrowserComparer.Singleton);
            return companies;
        }

        internal void Remove(ITreeTableNode ttn)
        {
            UnderlyingModel.RemoveRootNode(ttn);

            _populator.Remove(ttn);
        }

        /// <summary>
        /// Not deferred by SuspendUpdate, so matching nodes are removed at once. When a repository
        /// filter is set, events from other repositories are ignored.
        /// </summary>
        private void OnUninstalled(object sender, ManagedLibraryEventArgs e)
        {
            if (null != _repositoryFilter && e.Repository != _repositoryFilter)
            {
                return;
            }

            // Walks backwards so that RemoveAt does not shift entries still to be visited. With
            // matches at 0 and 2, index 2 is removed first and index 0 is still correct.
            for (int i = _allVersionNodes.Count - 1; i >= 0; i--)
            {
                if (_allVersionNodes[i].Library == e.Library)
                {
                    _allVersionNodes[i].Remove();

                    // remove from large list
                    _allVersionNodes.RemoveAt(i);
                }
            }

            for (int i = _allTitleCompanyVersionNodes.Count - 1; i >= 0; i--)
            {
                if (_allTitleCompanyVersionNodes[i].Library == e.Library)
                {
                    _allTitleCompanyVersionNodes[i].Remove();

                    // remove from large list
                    _allTitleCompanyVersionNodes.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// While updates are suspended the event is queued unchecked. Otherwise it is filtered by
        /// repository, its nodes are added in the current grouping, and the tree is sorted again.
        /// </summary>
        private void OnInstalled(object sender, ManagedLibraryEventArgs e)
        {
            if (0 == _nSuspendUpdate)
            {
                if (null != _repositoryFilter && e.Repository != _repositoryFilter)
                {
                    return;
                }

                if (_bGroupByCategory)
                {
                    _populator.AddNodesForLibrary_GroupByCategory(e.Library, e.Repository, false);
                }
                else
                {
                    _populator.AddNodesForLibrary_Flat(e.Library, e.Repository, false);
                }
                Sort(null, true, LibraryBrowserComparer.Singleton);
            }
            else
            {
                _deferredInstalledEventArgs.Add(e);
            }
        }

        /// <summary>
        /// Searches the root nodes in order and returns the first subtree match, or null.
        /// </summary>
        internal AbstractLibraryNode FindNode(IManagedLibrary library)
        {
            AbstractLibraryNode foundOrNull = null;

            int iChildCount = UnderlyingModel.Sentinel.ChildCount;
            bool bWasFound = false;
            for (int i = 0; i < iChildCount && !bWasFound; i++)
            {
                AbstractLibraryNode childOrNull = UnderlyingModel.Sentinel.GetChild(i) as AbstractLibraryNode;
                if (null != childOrNull)
                {
                    foundOrNull = childOrNull.FindNode(library);
                    bWasFound = (null != foundOrNull);
                }
            }

            return foundOrNull;
        }

        internal AbstractLibraryNode FindNode(string stTitle, string stVersion)
        {
            AbstractLibraryNode foundOrNull = null;

            int iChildCount = UnderlyingModel.Sentinel.ChildCount;
            bool bWasFound = false;
            for (int i = 0; i < iChildCount && !bWasFound; i++)
            {
                AbstractLibraryNode childOrNull = UnderlyingModel.Sentinel.GetChild(i) as AbstractLibraryNode;
                if (null != childOrNull)
                {
                    foundOrNull = childOrNull.FindNode(stTitle, stVersion);
                    bWasFound = (null != foundOrNull);
                }
            }

            return foundOrNull;
        }

        /// <summary>
        /// Lazily yields matching nodes from the subtree of each root, in root order.
        /// </summary>
        internal IEnumerable<AbstractLibraryNode> GetAffectedNodes(System.Security.Cryptography.X509Certificates.X509Certificate2 cert)
        {
            // dig into subnodes
            int iChildCount = UnderlyingModel.Sentinel.ChildCount;
            for (int i = 0; i < iChildCount; i++)
            {
                IEnumerable<AbstractLibraryNode> list = (UnderlyingModel.Sentinel.GetChild(i) as AbstractLibraryNode).GetAffectedNodes(cert);
                foreach (AbstractLibraryNode node in list)
                {
                    yield return node;
                }
            }

        }


        /// <summary>
        /// Adds the node at root level without sorting.
        /// </summary>
        internal void AddRootNode(AbstractLibraryNode node)
        {
            UnderlyingModel.AddRootNode(node);
        }

        #region intern

        /// <summary>
        /// Null means events from every repository are handled.
        /// </summary>
        IManagedLibraryRepository _repositoryFilter;

        bool _bGroupByCategory;

        /// <summary>
        /// Number of open SuspendUpdate calls; OnInstalled queues events while it is nonzero.
        /// </summary>
        int _nSuspendUpdate;

        readonly LList<LibraryVersionNode> _allVersionNodes = new LList<LibraryVersionNode>();
        readonly LList<LibraryTitleVersionCompanyNode> _allTitleCompanyVersionNodes = new LList<LibraryTitleVersionCompanyNode>();
        readonly LibraryBrowserModelPopulator _populator;
        /// <summary>
        /// Install events received while suspended, kept in arrival order.
        /// </summary>
        readonly LList<ManagedLibraryEventArgs> _deferredInstalledEventArgs = new LList<ManagedLibraryEventArgs>();

        #endregion

    }
}
