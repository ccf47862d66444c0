/*
 * Builds the result tree for the full text search of the library browser. SetSearchString only
 * records the phrase and a timestamp. HandleTimerTick runs the search once the phrase has been
 * left unchanged for half a second. The search loads the library browser lazily behind a progress
 * dialog. It then collects library-name matches and object-name or comment matches into a
 * ResultSet, which keeps one node per library title, company and object guid. Finally it adds them
 * as root nodes: exact matches first, then partial, then comment, with at most MAX_RESULTS nodes
 * in total.
 */
namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary.BrowserControl
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.UndoManager;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// ITreeTableModel implementation of a library tree presenting library results for a full text search.
    /// </summary>
    internal class FullTextSearchLibraryBrowserTreeTableModel
        : AbstractLibraryBrowserTreeTableModel
    {
        /// <summary>
        /// Phrase waiting for the delay to expire; null means no search is pending.
        /// </summary>
        private string                       _delayedFindWhat;
        /// <summary>
        /// DateTime ticks of the last SetSearchString call; the delay in HandleTimerTick is
        /// measured from here, so each keystroke restarts it.
        /// </summary>
        private long                         _delayTicks;
        /// <summary>
        /// Created on the first search and reused afterwards; it stays null while loading is
        /// aborted, so the next search tries to load it again.
        /// </summary>
        private ILibraryBrowser              _libraryBrowser;
        /// <summary>
        /// Limits both the shown root nodes and the count of exact matches at which collecting
        /// stops.
        /// </summary>
        private const  int                   MAX_RESULTS = 500;
        private readonly Form                _owningDialog;

        /// <summary>
        /// Ctor, sets header texts.
        /// </summary>
        /// <param name="owningDialog">The dialog that owns the progress window.</param>
        /// <param name="filterCallback">The filter callback.</param>
        /// <param name="blacklistCallback">The blacklist callback.</param>
        /// <param name="beginUpdateAction">Action that is called upon <see cref="ITreeTableModel.BeginUpdate"/>.</param>
        /// <param name="endUpdateAction">Action that is called upon <see cref="ITreeTableModel.EndUpdate"/>.</param>
        internal FullTextSearchLibraryBrowserTreeTableModel(Form owningDialog, FilterCallback filterCallback, BlacklistCallback blacklistCallback, Action beginUpdateAction, Action endUpdateAction)
            : base(Strings.ColumnMatch, Strings.ColumnLibrary, filterCallback, blacklistCallback, beginUpdateAction, endUpdateAction)
        {
            _owningDialog = owningDialog;
        }

        /// <summary>
        /// Sets the search phrase and initiates a search.
        /// </summary>
        /// <param name="findWhat">Search phrase.</param>
        internal void SetSearchString(string findWhat)
        {
            // Nothing is searched here; a quick series of calls only overwrites the phrase and
            // restarts the delay, so a single search follows the last keystroke.
            _delayedFindWhat = findWhat;
            _delayTicks      = DateTime.Now.Ticks;
        }

        /// <summary>
        /// Actually sets the search phrase and initiates a search.
        /// </summary>
        /// <param name="findWhat">Search phrase.</param>
        private void DoSetSearchString(string findWhat)
        {
            // The browser is obtained under a modal progress window, since building it reports
            // progress through the callback.
            if(_libraryBrowser == null)
            {
                var progressWindow = APEnvironment.CreateLengthyOperationWindow();
                var entry          = APEnvironment.Engine.StartLengthyOperation();
                // The aborted-state callback yields null, so a cancelled load leaves the field
                // null and the aborted hint is shown instead of results.
                _libraryBrowser = progressWindow.StartProgressAndShowDialog(
                    _owningDialog,
                    progressCallback => ((IManagedLibraryManager9) APEnvironment.ManagedLibraryMgr).GetLibraryBrowser(progressCallback, true),
                    abortedState     => null,
                    new LengthyOperationWindowConfiguration
                    {
                        DesiredHeight = 110,
                        DesiredWidth  = 660
                    });
                // Ends the lengthy operation whether loading finished or was aborted.
                entry.Finish();
                if(_libraryBrowser == null)
                {
                    ShowSearchAbortedHint();
                }
            }

            if(_libraryBrowser == null)
            {
                return;
            }

            // A blank phrase returns before BeginUpdate, so the tree keeps whatever it showed
            // before.
            if(string.IsNullOrWhiteSpace(findWhat))
            {
                return;
            }

            // GetMatchQuality compares against lowercased names and comments, so the phrase must
            // be lowercased as well.
            findWhat = findWhat.ToLower();
            try
            {
                BeginUpdate();
                UnderlyingModel.ClearRootNodes();
                var result = new ResultSet();
                SetSearchresult(findWhat, result);
                // Budget shared by the three passes; e.g. with 480 exact and 30 partial results,
                // all exact nodes and 20 partial nodes are added and no comment nodes.
                var resultCount = MAX_RESULTS;
                UnderlyingModel.ClearRootNodes();
                // The pass order sets the tree order and the priority under the budget: exact
                // before partial before comment.
                AddNodesFromSearchResult(result, ref resultCount, FullTextSearchMatchType.Exact);
                AddNodesFromSearchResult(result, ref resultCount, FullTextSearchMatchType.Partial);
                AddNodesFromSearchResult(result, ref resultCount, FullTextSearchMatchType.Comment);
                // An empty sentinel means nothing matched, so a single text node reports that
                // instead of an empty tree.
                if(UnderlyingModel.Sentinel.ChildCount == 0)
                {
                    UnderlyingModel.AddRootNode(new FullTextSearchTextTreeTableNode(null, Strings.NoResultsFound, this));
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Matches each library name, then that library's object tree, against the lowercased
        /// phrase, skipping libraries that cannot be resolved or that the filter callback rejects.
        /// </summary>
        private void SetSearchresult(string findWhat, ResultSet result)
        {
            foreach(ILibraryBrowserLibrary browserLibrary in GetLibraries())
            {
                // Resolves the browser entry to the managed library that result nodes and the
                // filter need; the second output is discarded.
                var library = APEnvironment.ManagedLibraryMgr.FindLibrary(browserLibrary.Name, out _);

                if(library == null)
                {
                    continue;
                }

                if(FilterCallback != null && !FilterCallback(library))
                {
                    continue;
                }

                // The display name is split into title, version and company; the title alone is
                // matched, and the version is cast to IExactVersion to give the node a Version.
                if(Common.ParseDisplayName(browserLibrary.Name, out string libname, out ILibraryVersion version, out string company))
                {
                    var quality = GetMatchQuality(libname.ToLower(), findWhat);
                    switch(quality)
                    {
                        case MatchQuality.Full:
                            result.Add(new FullTextSearchLibraryResultTreeTableNode(library, libname, ((IExactVersion)version).ToVersion(), company, FullTextSearchMatchType.Exact,   this));
                            break;
                        case MatchQuality.Partial:
                            result.Add(new FullTextSearchLibraryResultTreeTableNode(library, libname, ((IExactVersion)version).ToVersion(), company, FullTextSearchMatchType.Partial, this));
                            break;
                    }
                }

                // Only exact matches count toward the stop; partial and comment matches never end
                // the search on their own.
                if(result.ExactMatchCount >= MAX_RESULTS)
                {
                    break;
                }

                // Object nodes are searched only when parsing produced a version, since every
                // object result carries the library version.
                if(version != null)
                    FindInLibrary(result, new LibraryBrowserTreeTableNodeCreationParameters(libname, ((IExactVersion)version).ToVersion(), company), browserLibrary.Nodes, findWhat, this);
                if(result.ExactMatchCount >= MAX_RESULTS)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Uses the variant that ignores rebranded libraries when the browser supports
        /// ILibraryBrowser2, otherwise the plain library list.
        /// </summary>
        private IEnumerable<ILibraryBrowserLibrary> GetLibraries()
        {
            if(_libraryBrowser is ILibraryBrowser2 libraryBrowser)
            {
                return libraryBrowser.GetLibrariesIgnoreRebranded();
            }
            return _libraryBrowser.Libraries;
        }

        /// <summary>
        /// Replaces the whole tree with a single message node, between BeginUpdate and EndUpdate
        /// like a normal search.
        /// </summary>
        private void ShowSearchAbortedHint()
        {
            try
            {
                BeginUpdate();
                UnderlyingModel.ClearRootNodes();
                UnderlyingModel.AddRootNode(new FullTextSearchTextTreeTableNode(null, Strings.SearchAborted, this));
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Adds every collected node of one match type while the shared budget lasts; the budget is
        /// decremented on each candidate, so once it reaches zero later passes add nothing.
        /// </summary>
        private void AddNodesFromSearchResult(ResultSet result, ref int resultCount, FullTextSearchMatchType eMatchTypeToConsider)
        {
            foreach (AbstractFullTextSearchLibraryBrowserTreeTableNode node in result)
            {
                if (node.Match == eMatchTypeToConsider)
                {
                    if(resultCount-- > 0)
                    {
                        UnderlyingModel.AddRootNode(node);
                    }
                }
            }
        }

        /// <summary>
        /// Polled by the owner; starts the pending search once more than half a second has passed
        /// since the last SetSearchString.
        /// </summary>
        internal override void HandleTimerTick()
        {
            // Mini-delay to avoid expensive search upon every keypress
            if(_delayedFindWhat != null)
            {
                // DateTime ticks are 100 ns each, so 5,000,000 ticks equal 0.5 s.
                if(DateTime.Now.Ticks - _delayTicks > 5000000 /* 0.5 sec */)
                {
                    string findWhat = _delayedFindWhat;
                    // The pending phrase is cleared before searching, so the next tick does not
                    // run the same search again.
                    _delayedFindWhat = null;
                    _delayTicks = 0;
                    DoSetSearchString(findWhat);
                }
            }
        }

        internal override void Cancel()
        {
        }

        /// <summary>
        /// Result of comparing one lowercased text with the phrase; Full means equal text, Partial
        /// means the phrase occurs inside a longer text.
        /// </summary>
        private enum MatchQuality
        {
            None,
            Partial,
            Full
        }

        /// <summary>
        /// Both arguments must already be lowercase. For the phrase "motor", "motor" is Full,
        /// "motorcontrol" is Partial, and "drive" is None.
        /// </summary>
        private static MatchQuality GetMatchQuality(string lowerText, string lowerFindWhat)
        {
            if(lowerText.Contains(lowerFindWhat))
            {
                if(lowerText.Length == lowerFindWhat.Length)
                {
                    return MatchQuality.Full;
                }
                else
                {
                    return MatchQuality.Partial;
                }
            }
            return MatchQuality.None;
        }

        /// <summary>
        /// A node is skipped when it is hidden or provides no language model; nodes that support
        /// ILibraryBrowserNode2 are also skipped when excluded from build.
        /// </summary>
        private static bool IsNodeToConsiderInFindInLibrary(ILibraryBrowserNode node)
        {
            if(node.IsHidden)
            {
                return false;
            }

            if(!node.ProvidesLanguageModel)
            {
                return false;
            }

            if(!(node is ILibraryBrowserNode2 ext))
            {
                return true;
            }

            return !ext.IsExcludedFromBuild;
        }

        /// <summary>
        /// Searches the library nodes recursively and adds a result to given table model, if the node matches.
        /// </summary>
        /// <param name="result">Add results to this result set.</param>
        /// <param name="libraryBrowserTreeTableNodeCreationParameters">Nodes that shall be created for this library.</param>
        /// <param name="nodes">Nodes to search in.</param>
        /// <param name="findWhat">Search criteria.</param>
        /// <param name="model">Table model to add result to.</param>
        private static void FindInLibrary(ResultSet result, LibraryBrowserTreeTableNodeCreationParameters libraryBrowserTreeTableNodeCreationParameters, ILibraryBrowserNode[] nodes, string findWhat, AbstractTreeTableModel model)
        {
            foreach(ILibraryBrowserNode node in nodes)
            {
                // Because the recursion comes after this check, a skipped node also hides its
                // whole subtree from the search.
                if(!IsNodeToConsiderInFindInLibrary(node))
                {
                    continue;
                }

                // A name match gives an Exact or Partial result for the object itself; it uses the
                // object guid, so a later comment match for the same node collides with it in the
                // ResultSet.
                var quality = GetMatchQuality(node.Name.ToLower(), findWhat);
                switch(quality)
                {
                    case MatchQuality.Full:
                        result.Add(new FullTextSearchObjectResultTreeTableNode(libraryBrowserTreeTableNodeCreationParameters.LibraryTitle, libraryBrowserTreeTableNodeCreationParameters.LibraryVersion, libraryBrowserTreeTableNodeCreationParameters.LibraryCompany, node, FullTextSearchMatchType.Exact, model));
                        break;
                    case MatchQuality.Partial:
                        result.Add(new FullTextSearchObjectResultTreeTableNode(libraryBrowserTreeTableNodeCreationParameters.LibraryTitle, libraryBrowserTreeTableNodeCreationParameters.LibraryVersion, libraryBrowserTreeTableNodeCreationParameters.LibraryCompany, node, FullTextSearchMatchType.Partial, model));
                        break;
                }

                if(result.ExactMatchCount >= MAX_RESULTS)
                {
                    break;
                }

                // A null comment is treated as empty; any containment of the phrase in the
                // comment, full or partial, yields a Comment result.
                quality = GetMatchQuality((node.Comment ?? string.Empty).ToLower(), findWhat);
                switch(quality)
                {
                    case MatchQuality.Full:
                    case MatchQuality.Partial:
                        result.Add(new FullTextSearchObjectResultTreeTableNode(libraryBrowserTreeTableNodeCreationParameters.LibraryTitle, libraryBrowserTreeTableNodeCreationParameters.LibraryVersion, libraryBrowserTreeTableNodeCreationParameters.LibraryCompany, node, FullTextSearchMatchType.Comment, model));
                        break;
                }

                if(result.ExactMatchCount >= MAX_RESULTS)
                {
                    break;
                }

                // Descends into the children; a break inside the recursion only leaves that level,
                // so the cap is checked again after it returns.
                FindInLibrary(result, libraryBrowserTreeTableNodeCreationParameters, node.Nodes, findWhat, model);
                if(result.ExactMatchCount >= MAX_RESULTS)
                {
                    break;
                }
            }
        }

        #region ResultSet

        /// <summary>
        /// Set of result nodes keyed by library title, library company and object guid; when two
        /// nodes share a key, CompareQuality decides which one stays, and ExactMatchCount follows
        /// every insert, replacement and removal.
        /// </summary>
        private class ResultSet
            : ISet<AbstractFullTextSearchLibraryBrowserTreeTableNode>
        {
            /// <summary>
            /// Maps each node to itself so that Add, Contains and Remove can reach the stored
            /// instance through an equal key.
            /// </summary>
            private readonly LDictionary<AbstractFullTextSearchLibraryBrowserTreeTableNode, AbstractFullTextSearchLibraryBrowserTreeTableNode> _inner;

            /// <summary>
            /// Number of stored nodes whose Match is Exact; the search stops once it reaches
            /// MAX_RESULTS.
            /// </summary>
            internal int ExactMatchCount { get; private set; }

            /// <summary>
            /// Library version and match type are not part of the key, so results that differ only
            /// in those fields count as the same entry.
            /// </summary>
            private class EqualityComparer
                : IEqualityComparer<AbstractFullTextSearchLibraryBrowserTreeTableNode>
            {
                public bool Equals(AbstractFullTextSearchLibraryBrowserTreeTableNode x, AbstractFullTextSearchLibraryBrowserTreeTableNode y)
                {
                    if(x.LibraryTitle != y.LibraryTitle)    return false;
                    if(x.LibraryCompany != y.LibraryCompany) return false;
                    if(x.ObjectGuid != y.ObjectGuid)        return false;

                    return true;
                }

                public int GetHashCode(AbstractFullTextSearchLibraryBrowserTreeTableNode obj)
                {
                    // Hashes the same three fields that Equals compares, so equal nodes always
                    // land on the same hash.
                    return typeof(AbstractFullTextSearchLibraryBrowserTreeTableNode).GetHashCode() ^
                        obj.LibraryTitle.GetHashCode() ^
                        obj.LibraryCompany.GetHashCode() ^
                        obj.ObjectGuid.GetHashCode();
                }
            }

            internal ResultSet()
            {
                var equalityComparer = new EqualityComparer();
                _inner = new LDictionary<AbstractFullTextSearchLibraryBrowserTreeTableNode, AbstractFullTextSearchLibraryBrowserTreeTableNode>(equalityComparer);
            }

            public bool Add(AbstractFullTextSearchLibraryBrowserTreeTableNode item)
            {
                // The lookup uses the comparer, so value is the stored node for the same title,
                // company and guid, if there is one.
                _inner.TryGetValue(item, out AbstractFullTextSearchLibraryBrowserTreeTableNode value);
                if(value == null)
                {
                    _inner[item] = item;
                    if(item.Match == FullTextSearchMatchType.Exact)    ++ExactMatchCount;
                    return true;
                }
                // CompareQuality is called on the stored node with the new node as argument;
                // Different overwrites the entry under the equal key.
                switch(value.CompareQuality(item))
                {
                    case FullTextSearchQualityComparison.Different:
                        _inner[item] = item;
                        if(item.Match == FullTextSearchMatchType.Exact)    ++ExactMatchCount;
                        return true;
                    case FullTextSearchQualityComparison.Equal:
                        return false;
                    // Worse means the stored node loses, so it is replaced by the new one and the
                    // exact count moves from the old node to the new one.
                    case FullTextSearchQualityComparison.Worse:
                        _inner.Remove(value);
                        _inner[item] = item;
                        if(value.Match == FullTextSearchMatchType.Exact)    --ExactMatchCount;
                        if(item.Match == FullTextSearchMatchType.Exact)     ++ExactMatchCount;
                        return true;
                }
                // Better, or any other comparison result, keeps the stored node and reports that
                // nothing was added.
                return false;
            }

            void ICollection<AbstractFullTextSearchLibraryBrowserTreeTableNode>.Add(AbstractFullTextSearchLibraryBrowserTreeTableNode item)
            {
                Add(item);
            }

            public void Clear()
            {
                _inner.Clear();
                ExactMatchCount = 0;
            }

            /// <summary>
            /// Beyond the key lookup, the stored node must also have the same display name and guid
            /// as the item.
            /// </summary>
            public bool Contains(AbstractFullTextSearchLibraryBrowserTreeTableNode item)
            {
                _inner.TryGetValue(item, out AbstractFullTextSearchLibraryBrowserTreeTableNode value);
                if(value == null)
                {
                    return false;
                }
                if(value.LibraryDisplayName != item.LibraryDisplayName)
                {
                    return false;
                }
                if(value.ObjectGuid != item.ObjectGuid)
                {
                    return false;
                }
                return true;
            }

            public void CopyTo(AbstractFullTextSearchLibraryBrowserTreeTableNode[] array, int arrayIndex)
            {
                _inner.Keys.CopyTo(array, arrayIndex);
            }

            public int Count => _inner.Count;

            public bool IsReadOnly => false;

            public bool Remove(AbstractFullTextSearchLibraryBrowserTreeTableNode item)
            {
                // Removes the stored instance found through the comparer and lowers the exact
                // count if that instance was an exact match.
                _inner.TryGetValue(item, out AbstractFullTextSearchLibraryBrowserTreeTableNode value);
                if(value == null)
                {
                    return false;
                }
                _inner.Remove(value);
                if(value.Match == FullTextSearchMatchType.Exact)    --ExactMatchCount;
                return true;
            }

            public IEnumerator<AbstractFullTextSearchLibraryBrowserTreeTableNode> GetEnumerator()
            {
                return _inner.Keys.GetEnumerator();
            }

            /// <summary>
            /// Set algebra is not needed by the search, so every operation of this kind throws
            /// NotSupportedException.
            /// </summary>
            public void ExceptWith(IEnumerable<AbstractFullTextSearchLibraryBrowserTreeTableNode> other)
            {
                throw new NotSupportedException();
            }

            public void IntersectWith(IEnumerable<AbstractFullTextSearchLibraryBrowserTreeTableNode> other)
            {
                throw new NotSupportedException();
            }

            public bool IsProperSubsetOf(IEnumerable<AbstractFullTextSearchLibraryBrowserTreeTableNode> other)
            {
                throw new NotSupportedException();
            }

            public bool IsProperSupersetOf(IEnumerable<AbstractFullTextSearchLibraryBrowserTreeTableNode> other)
            {
                throw new NotSupportedException();
            }

            public bool IsSubsetOf(IEnumerable<AbstractFullTextSearchLibraryBrowserTreeTableNode> other)
            {
                throw new NotSupportedException();
            }

            public bool IsSupersetOf(IEnumerable<AbstractFullTextSearchLibraryBrowserTreeTableNode> other)
            {
                throw new NotSupportedException();
            }

            public bool Overlaps(IEnumerable<AbstractFullTextSearchLibraryBrowserTreeTableNode> other)
            {
                throw new NotSupportedException();
            }

            public bool SetEquals(IEnumerable<AbstractFullTextSearchLibraryBrowserTreeTableNode> other)
            {
                throw new NotSupportedException();
            }

            public void SymmetricExceptWith(IEnumerable<AbstractFullTextSearchLibraryBrowserTreeTableNode> other)
            {
                throw new NotSupportedException();
            }

            public void UnionWith(IEnumerable<AbstractFullTextSearchLibraryBrowserTreeTableNode> other)
            {
                throw new NotSupportedException();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return _inner.Keys.GetEnumerator();
            }
        }

        #endregion

    }
}
