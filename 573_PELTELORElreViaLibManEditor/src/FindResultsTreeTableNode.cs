/*
 * Builds and shows the result list of a name search across libraries.
 * FindResultsTreeTableModel.Find walks each library's title and its tree of object nodes, compares
 * lowercased names and comments by substring, and collects the hits as leaf nodes in a private
 * ResultSet. That set merges hits with the same library title, company and object GUID, keeping
 * the newer library version or the better match type, and counts exact hits so the walk can stop
 * early. Find then adds the kept nodes as root rows in three passes (exact, partial, then comment)
 * capped at maxResults, or adds one nothing-found row. Each row hands its icon, texts and font
 * style to the renderer through FindResultsNodeData.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LibManEditor.LibraryRepository;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Base of every result row: a flat, read-only leaf with no children or parent. Its two columns
    /// come from the abstract GetNodeData and GetLocationString, and its library fields and Match
    /// drive the duplicate handling in ResultSet.
    /// </summary>
    internal abstract class AbstractFindResultsTreeTableNode : ITreeTableNode
    {
        /// <summary>
        /// Together with LibraryTitle and LibraryCompany this is the identity ResultSet uses to
        /// merge hits; rows that stand for no object return Guid.Empty.
        /// </summary>
        internal abstract System.Guid ObjectGuid { get; }
        /// <summary>
        /// Supplies column 0 through GetValue; the subclasses shown build a new instance on each
        /// call.
        /// </summary>
        protected abstract FindResultsNodeData GetNodeData();
        /// <summary>
        /// Supplies column 1 through GetValue.
        /// </summary>
        protected abstract string GetLocationString();
        /// <summary>The match type of this node.</summary>
        internal MatchType Match { get; private set; }

        /// <summary>Instantiate a new node.</summary>
        /// <param name="libraryDisplayName">The object's library's display name. Used to create a
        /// target settings reference in case the user chooses to open the object.</param>
        /// <param name="libraryTitle">The title of the object's library.</param>
        /// <param name="libraryVersion">The version of the object's library.</param>
        /// <param name="libraryCompany">The company of the object's library.</param>
        /// <param name="match">The match type of this node.</param>
        protected AbstractFindResultsTreeTableNode(string libraryDisplayName, string libraryTitle, Version libraryVersion, string libraryCompany, MatchType match)
        {
            // All library fields may be null, as for the nothing-found row.
            LibraryDisplayName = libraryDisplayName;
            LibraryTitle = libraryTitle;
            LibraryVersion = libraryVersion;
            LibraryCompany = libraryCompany;
            Match = match;
        }

        public int ChildCount { get { return 0; } }

        /// <summary>
        /// Rows never have children, so any index is out of range.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Column 0 yields a FindResultsNodeData for the custom renderer, and column 1 yields a
        /// plain string for the label renderer set up in the model constructor; any other index
        /// throws.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return GetNodeData();
                case 1:
                    return GetLocationString();
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren { get { return false; } }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent { get { return null; } }

        /// <summary>
        /// Every column reports itself as non-editable, so a write is an error.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is read-only.");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new ArgumentOutOfRangeException("nIndex1");
        }

        /// <summary>Display name of the containing library.</summary>
        internal string LibraryDisplayName { get; private set; }
        /// <summary>Title of the containing library.</summary>
        internal string LibraryTitle { get; }
        /// <summary>Version of the containing library.</summary>
        internal Version LibraryVersion { get; }
        /// <summary>Company of the containing library.</summary>
        internal string LibraryCompany { get; }

        /// <summary>
        /// Ranks two hits that ResultSet already deems equal. A differing type, title or company
        /// gives Different; otherwise the library version decides, so a 2.0 node compared with a
        /// 1.0 node of the same library reports Better. Equal versions give Equal, and the object
        /// subclass refines that case.
        /// </summary>
        internal virtual QualityComparison CompareQuality(AbstractFindResultsTreeTableNode node)
        {
            if (this.GetType() != node.GetType()) return QualityComparison.Different;
            if (this.LibraryTitle != node.LibraryTitle) return QualityComparison.Different;
            if (this.LibraryCompany != node.LibraryCompany) return QualityComparison.Different;
            // Uses Version's ordering operators, which compare major, minor, build and revision in
            // turn.
            if (this.LibraryVersion > node.LibraryVersion) return QualityComparison.Better;
            if (this.LibraryVersion < node.LibraryVersion) return QualityComparison.Worse;
            return QualityComparison.Equal;
        }
    }

    /// <summary>A tree table node representing a found library.</summary>
    internal class FindResultsLibraryTreeTableNode : AbstractFindResultsTreeTableNode
    {
        internal FindResultsLibraryTreeTableNode(string libraryDisplayName, string libraryTitle, Version libraryVersion, string libraryCompany, MatchType match)
            : base(libraryDisplayName, libraryTitle, libraryVersion, libraryCompany, match)
        {
        }

        /// <summary>
        /// Shows the library as bold "title, version" text, with the display name as tool tip and
        /// no detail text.
        /// </summary>
        protected override FindResultsNodeData GetNodeData()
        {
            return new FindResultsNodeData(
                LibraryIconProvider.ICON_LIBRARY,
                string.Format("{0}, {1}", LibraryTitle, LibraryVersion),
                string.Empty,
                LibraryDisplayName,
                System.Drawing.FontStyle.Bold
            );
        }

        /// <summary>
        /// Column 1 stays empty for library rows.
        /// </summary>
        protected override string GetLocationString()
        {
            return String.Empty;
        }

        /// <summary>
        /// All library rows share Guid.Empty, so ResultSet tells them apart only by title and
        /// company; two versions of one library therefore merge into the newer one.
        /// </summary>
        internal override Guid ObjectGuid { get { return Guid.Empty; } }
    }

    /// <summary>A helper class to deliver data from a find result node to the find results node renderer.
    /// While the node itself is UI-agnostic, the renderer needs input from the node in another form.</summary>
    internal class FindResultsNodeData
    {
        /// <summary>The icon.</summary>
        internal System.Drawing.Icon Icon { get; private set; }
        /// <summary>The text.</summary>
        internal string Text { get; private set; }
        /// <summary>The detail text.</summary>
        internal string DetailText { get; private set; }
        /// <summary>The tool tip text.</summary>
        internal string ToolTipText { get; private set; }
        /// <summary>The font style.</summary>
        internal System.Drawing.FontStyle FontStyle { get; private set; }

        /// <summary>
        /// Plain holder; values are stored as given, nulls included, as the nothing-found row
        /// passes them.
        /// </summary>
        internal FindResultsNodeData(System.Drawing.Icon icon, string text, string detailText, string toolTipText, System.Drawing.FontStyle fontStyle)
        {
            this.Icon = icon;
            this.Text = text;
            this.DetailText = detailText;
            this.ToolTipText = toolTipText;
            this.FontStyle = fontStyle;
        }
    }

    /// <summary>A special tree table node just containing the "Nothing found" message.</summary>
    internal class FindResultsNothingFoundTreeTableNode : AbstractFindResultsTreeTableNode
    {
        /// <summary>
        /// Carries no library data and MatchType.Comment. It is never put into ResultSet; Find adds
        /// it straight to the model when no row was produced.
        /// </summary>
        internal FindResultsNothingFoundTreeTableNode()
            : base(null, null, null, null, MatchType.Comment)
        {
        }

        internal override Guid ObjectGuid { get { return Guid.Empty; } }

        /// <summary>
        /// Only the detail text is set, so the renderer gets the localized no-results message and
        /// nulls for icon, text and tool tip.
        /// </summary>
        protected override FindResultsNodeData GetNodeData()
        {
            return new FindResultsNodeData(
                null, // icon
                null, // text
                Strings.NoResultsFound, // detail text
                null, // tool tip text
                System.Drawing.FontStyle.Regular
            );
        }

        protected override string GetLocationString()
        {
            return String.Empty;
        }
	}

    /// <summary>A tree table node representing a found <see cref="ILibraryBrowserNode"/>.</summary>
    internal class FindResultsObjectTreeTableNode : AbstractFindResultsTreeTableNode, ITreeTableNode2
    {
        /// <summary>An icon to use if the <see cref="ILibraryBrowserNode"/> is unknown to ElreVia
        /// and none of its embedded nodes is, either. Justification: in objects are either part
        /// of libraries or generic factories that don't provide an icon.</summary>
        private static readonly System.Drawing.Icon ICON_EMPTYSHEET = APEnvironment.Engine.ResourceManager.GetIcon(
            typeof(FindResultsObjectTreeTableNode), "PELTELOR.ElreVia.LibManEditor.Resources.EmptySheet.ico");

        /// <summary>
        /// The searched library node this row wraps; the constructor rejects null.
        /// </summary>
        private readonly ILibraryBrowserNode _node;

        /// <summary>Instantiate a new node.</summary>
        /// <param name="libraryDisplayName">The object's library's display name. Used to create a
        /// target settings reference in case the user chooses to open the object.</param>
        /// <param name="libraryTitle">The title of the object's library.</param>
        /// <param name="libraryVersion">The version of the object's library.</param>
        /// <param name="libraryCompany">The company of the object's library.</param>
        /// <param name="node">The library node this node results from.</param>
        /// <param name="match">The match type of this node.</param>
        internal FindResultsObjectTreeTableNode(string libraryDisplayName, string libraryTitle, Version libraryVersion, string libraryCompany, ILibraryBrowserNode node, MatchType match)
            : base(libraryDisplayName, libraryTitle, libraryVersion, libraryCompany, match)
        {
            _node = node ?? throw new ArgumentNullException("node");
        }

        /// <summary>
        /// The text is the node's own name, the detail text is its ancestor path from GetPath, and
        /// the tool tip is its possibly shortened comment from GetComment.
        /// </summary>
        protected override FindResultsNodeData GetNodeData()
        {
            return new FindResultsNodeData(
                GetIcon(),
                _node.Name,
                GetPath(),
                GetComment(),
                System.Drawing.FontStyle.Regular
            );
        }

        /// <summary>
        /// Object rows name their library as "title, version", the same text the library rows show.
        /// </summary>
        protected override string GetLocationString()
        {
            return string.Format("{0}, {1}", LibraryTitle, LibraryVersion);
        }

        /// <summary>
        /// Builds the ancestor chain outermost first, without the node's own name. For a node C
        /// under B under the root A, the loop sets path to "B", then "A: B", and stops at A because
        /// A has no parent. A root node yields an empty string.
        /// </summary>
        private string GetPath()
        {
            ILibraryBrowserNode ancestor = _node;
            string path = string.Empty;
            while (ancestor.Parent != null)
            {
                ancestor = ancestor.Parent;
                if (path.Length == 0) path = ancestor.Name;
                else path = String.Format("{0}: {1}", ancestor.Name, path);
            }
            return path;
        }

        /// <summary>
        /// A missing comment becomes empty. A comment longer than 512 characters is cut to its
        /// first 512 and marked with "[...]".
        /// </summary>
        private string GetComment()
        {
            string comment = _node.Comment;
            if (comment == null) return string.Empty;
            if (comment.Length <= 512) return comment;
            return comment.Substring(0, 512) + "[...]";
        }
        /// <summary>
        /// Looks up an icon in three steps: the editor view factory chosen for the node's type and
        /// embedded types, else the first object factory registered for the type, else the
        /// empty-sheet icon. Any exception during the lookup also ends in the empty-sheet icon, so
        /// a row always gets one.
        /// </summary>
        private System.Drawing.Icon GetIcon()
        {
            try
            {
                Type type = APEnvironment.GetType(_node.TypeGuid);
                Type[] embeddedTypes;
                // A null list of embedded GUIDs is passed on as null rather than as an empty
                // array.
                if (_node.EmbeddedTypeGuids != null)
                {
                    embeddedTypes = new Type[_node.EmbeddedTypeGuids.Length];
                    for (int ii = 0; ii < embeddedTypes.Length; ++ii)
                        embeddedTypes[ii] = APEnvironment.GetType(_node.EmbeddedTypeGuids[ii]);
                }
                else embeddedTypes = null;
                IEditorViewFactory evf = FindEditorViewFactory(type, embeddedTypes);
                if (evf != null) return evf.SmallIcon;
                IObjectFactory[] ofs = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactories(type);
                if (ofs != null && ofs.Length > 0) return ofs[0].SmallIcon;
            }
            catch
            {
            }
            return ICON_EMPTYSHEET;
        }

        /// <summary>
        /// Prefers the default editor view factory. If there is none, takes the first registered
        /// factory that is not a properties editor. Returns null when neither step yields a GUID.
        /// </summary>
        private static IEditorViewFactory FindEditorViewFactory(Type type, Type[] embeddedTypes)
        {
            Guid factoryGuid = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(type, embeddedTypes);
            if (factoryGuid == Guid.Empty)
            {
                Guid[] guids = APEnvironment.Engine.Frame.ViewFactoryManager.GetEditorViewFactories(type, embeddedTypes);
                System.Diagnostics.Debug.Assert(guids != null);
                foreach (Guid guid in guids)
                {
                    IEditorViewFactory factory = APEnvironment.Engine.Frame.ViewFactoryManager.GetEditorViewFactory(guid);
                    System.Diagnostics.Debug.Assert(factory != null);
                    // Property editor factories are never taken as the fallback.
                    if (factory is IPropertiesEditorViewFactory) continue;
                    factoryGuid = guid;
                    break;
                }
            }
            return factoryGuid == Guid.Empty ? null : APEnvironment.Engine.Frame.ViewFactoryManager.GetEditorViewFactory(factoryGuid);
        }


        /// <summary>
        /// Extends the base ranking: once type, library and version agree, different object GUIDs
        /// mean Different. The same object is then ranked by the numeric order of MatchType, so
        /// ResultSet keeps whichever row of one object has the higher MatchType value.
        /// </summary>
        internal override QualityComparison CompareQuality(AbstractFindResultsTreeTableNode node)
        {
            QualityComparison comparison = base.CompareQuality(node);
            if (comparison != QualityComparison.Equal) return comparison;
            ILibraryBrowserNode a = this._node;
            // The cast holds because the base check already returned Different for nodes of
            // another type.
            ILibraryBrowserNode b = ((FindResultsObjectTreeTableNode)node)._node;
            if (a.ObjectGuid != b.ObjectGuid) return QualityComparison.Different;
            MatchType matchA = this.Match;
            MatchType matchB = node.Match;
            if (matchA > matchB) return QualityComparison.Better;
            if (matchA < matchB) return QualityComparison.Worse;
            return QualityComparison.Equal;
        }

        internal override System.Guid ObjectGuid { get { return _node.ObjectGuid; } }

        /// <summary>Retrieve tool tip text for the given column.</summary>
        /// <param name="nColumnIndex">The index of the column the tool tip text is requested for.
        /// Do not rely on the concrete view to pass node indexes in ascending order.</param>
        /// <returns>The tool tip text for the given column.</returns>
        public string GetToolTipText(int nColumnIndex)
        {
            // Only the match column has a tool tip, the node's comment. Each request builds the
            // whole node data, including the icon lookup.
            if (nColumnIndex == 0) return GetNodeData().ToolTipText;
            return null;
        }
    }

    /// <summary>
    /// The tree table model used to show the find in project results.
    /// </summary>
    internal class FindResultsTreeTableModel : AbstractTreeTableModel
    {
        /// <summary>
        /// May be null; Find then searches nothing and shows only the nothing-found row.
        /// </summary>
        private readonly ILibraryBrowser _libraryBrowser;

        /// <summary>Instantiate new model.</summary>
        /// <param name="libraryBrowser">The target libraries to search in.</param>
        internal FindResultsTreeTableModel(ILibraryBrowser libraryBrowser)
        {
            this._libraryBrowser = libraryBrowser;
            // The renderer reads _findWhat through a lambda, so it sees the text of the latest
            // Find call rather than a value taken here.
            UnderlyingModel.AddColumn(Strings.ColumnMatch, System.Windows.Forms.HorizontalAlignment.Left,
                new FindResultsNodeRenderer(() => _findWhat), TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.Library, System.Windows.Forms.HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        /// <summary>
        /// Raw search text of the latest Find, kept for the match column renderer.
        /// </summary>
        private string _findWhat;

        /// <summary>
        /// Collects hits across the whole search; Find adds to it without clearing it first.
        /// </summary>
        private readonly ResultSet _result = new ResultSet();

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Legacy code")]
        internal void Find(string findWhat, string[] libraryFilter, int maxResults)
        {
            // Stored before the blank check, so the renderer sees even a blank search text. A
            // blank search then adds no rows at all, not even the nothing-found row.
            _findWhat = findWhat;
            if (string.IsNullOrWhiteSpace(findWhat))
            {
                return;
            }

            // Matching ignores case: both sides are lowercased with the current culture.
            findWhat = findWhat.ToLower();
            if (_libraryBrowser != null)
            {
                foreach (ILibraryBrowserLibrary library in _libraryBrowser.Libraries)
                {
                    // A null filter searches every library; otherwise the display name must appear
                    // in the filter.
                    if (libraryFilter == null || Array.IndexOf(libraryFilter, library.Name) >= 0)
                    {
                        // Only a display name that parses gets its title matched; the library row
                        // uses the parsed title, company and exact version.
                        if (Common.ParseDisplayName(library.Name, out string title, out ILibraryVersion version, out string company))
                        {
                            MatchQuality match = GetMatchQuality(title.ToLower(), findWhat);
                            switch (match)
                            {
                                case MatchQuality.Full:
                                    _result.Add(new FindResultsLibraryTreeTableNode(library.Name, title, ((IExactVersion)version).ToVersion(), company, MatchType.Exact));
                                    break;
                                case MatchQuality.Partial:
                                    _result.Add(new FindResultsLibraryTreeTableNode(library.Name, title, ((IExactVersion)version).ToVersion(), company, MatchType.Partial));
                                    break;
                            }
                        }
                        // Leaves the whole library loop once the exact-hit count reaches
                        // maxResults; partial and comment hits do not count towards that limit.
                        if (EnoughResultsFound(maxResults))
                            break;
                        // The object tree is searched whenever a version came back, and every
                        // object row gets this library's data.
                        if (version != null)
                            Find(library.Name, title, ((IExactVersion)version).ToVersion(), company, library.Nodes, findWhat, maxResults);
                        if (EnoughResultsFound(maxResults))
                            break;
                    }
                }
            }

            // Three passes put exact hits first, then partial hits, then comment hits, all drawing
            // on one maxResults budget. With maxResults 3, two exact hits and four partial hits,
            // the exact pass adds 2 (budget 1 left), the partial pass adds 1, and the rest are
            // dropped.
            foreach (AbstractFindResultsTreeTableNode item in _result)
            {
                if (item.Match == MatchType.Exact)
                {
                    if (maxResults-- > 0)
                        UnderlyingModel.AddRootNode(item);
                }
            }
            foreach (AbstractFindResultsTreeTableNode item in _result)
            {
                if (item.Match == MatchType.Partial)
                {
                    if (maxResults-- > 0)
                        UnderlyingModel.AddRootNode(item);
                }
            }
            foreach (AbstractFindResultsTreeTableNode item in _result)
            {
                if (item.Match == MatchType.Comment)
                {
                    if (maxResults-- > 0)
                        UnderlyingModel.AddRootNode(item);
                }
            }

            // An empty result shows a single nothing-found row instead of an empty table.
            if (UnderlyingModel.Sentinel.ChildCount == 0)
            {
                UnderlyingModel.AddRootNode(new FindResultsNothingFoundTreeTableNode());
            }
        }

        /// <summary>
        /// Depth-first walk over one level of object nodes and their children. A node that is
        /// hidden, has no language model or is excluded from build is skipped together with its
        /// whole subtree. Each node may add a name hit and a comment hit, and ResultSet merges the
        /// two because both carry the same object GUID.
        /// </summary>
        private void Find(string libraryDisplayName, string libraryTitle, Version libraryVersion, string libraryCompany, ILibraryBrowserNode[] nodes, string findWhat, int maxResults)
        {
            foreach (ILibraryBrowserNode node in nodes)
            {
                if (node.IsHidden) continue;
                if (!node.ProvidesLanguageModel) continue;
                if (node is ILibraryBrowserNode2 node2 && node2.IsExcludedFromBuild) continue;
                MatchQuality match = GetMatchQuality(node.Name.ToLower(), findWhat);
                switch (match)
                {
                    case MatchQuality.Full:
                        _result.Add(new FindResultsObjectTreeTableNode(libraryDisplayName, libraryTitle, libraryVersion, libraryCompany, node, MatchType.Exact));
                        break;
                    case MatchQuality.Partial:
                        _result.Add(new FindResultsObjectTreeTableNode(libraryDisplayName, libraryTitle, libraryVersion, libraryCompany, node, MatchType.Partial));
                        break;
                }
                // Checked after every addition, so the recursion unwinds as soon as the exact
                // count reaches maxResults; the caller checks again and leaves its library loop.
                if (EnoughResultsFound(maxResults))
                    return;
                // A null comment counts as empty, and any substring hit in a comment, full or
                // partial, becomes a comment hit.
                match = GetMatchQuality((node.Comment ?? string.Empty).ToLower(), findWhat);
                if (match != MatchQuality.None)
                    _result.Add(new FindResultsObjectTreeTableNode(libraryDisplayName, libraryTitle, libraryVersion, libraryCompany, node, MatchType.Comment));
                if (EnoughResultsFound(maxResults))
                    return;
                Find(libraryDisplayName, libraryTitle, libraryVersion, libraryCompany, node.Nodes, findWhat, maxResults);
                if (EnoughResultsFound(maxResults))
                    return;
            }
        }

        /// <summary>
        /// Both arguments must already be lowercased. A contained text of equal length is the whole
        /// text: "mot" in "motor" is Partial, "mot" in "mot" is Full, and a text that does not
        /// contain it is None.
        /// </summary>
        private static MatchQuality GetMatchQuality(string lowerText, string lowerFindWhat)
        {
            if (lowerText.Contains(lowerFindWhat)) return lowerText.Length == lowerFindWhat.Length ? MatchQuality.Full : MatchQuality.Partial;
            return MatchQuality.None;
        }

        /// <summary>
        /// Only exact hits count, so with maxResults 10 and no exact hits the walk never ends
        /// early.
        /// </summary>
        private bool EnoughResultsFound(int maxResult)
        {
            return _result.ExactMatchCount >= maxResult;
        }

        private enum MatchQuality
        {
            None = 0,
            Partial,
            Full
        }


        /// <summary>
        /// Set of result nodes keyed by library title, company and object GUID. Adding an equal
        /// node keeps the better of the two according to CompareQuality, and the set keeps a
        /// running count of stored exact hits for EnoughResultsFound. Add, Remove, Contains, Clear,
        /// Count, CopyTo and enumeration do real work; the set algebra members throw.
        /// </summary>
        private class ResultSet : ISet<AbstractFindResultsTreeTableNode>
        {
            /// <summary>
            /// Maps each stored node to itself, so TryGetValue with an equal probe returns the
            /// stored node.
            /// </summary>
            private readonly LDictionary<AbstractFindResultsTreeTableNode, AbstractFindResultsTreeTableNode> _inner;

            internal int ExactMatchCount { get; private set; }

            internal ResultSet()
            {
                EqualityComparer equalityComparer = new EqualityComparer();
                _inner = new LDictionary<AbstractFindResultsTreeTableNode, AbstractFindResultsTreeTableNode>(equalityComparer);
            }

            /// <summary>
            /// A new key is stored and counted. For an equal key the stored node judges the
            /// newcomer. Worse means the newcomer is better: it replaces the stored node, and the
            /// exact count moves from the old node's match type to the new one's. Equal or Better
            /// keep the stored node and return false. Different writes the newcomer into the entry
            /// and counts it.
            /// </summary>
            public bool Add(AbstractFindResultsTreeTableNode item)
            {
                _inner.TryGetValue(item, out AbstractFindResultsTreeTableNode oldItem);
                if (oldItem == null)
                {
                    _inner[item] = item;
                    if (item.Match == MatchType.Exact) ExactMatchCount++;
                    return true;
                }
                switch (oldItem.CompareQuality(item))
                {
                    case QualityComparison.Different:
                        _inner[item] = item;
                        if (item.Match == MatchType.Exact) ExactMatchCount++;
                        return true;
                    case QualityComparison.Equal:
                    default:
                        return false;
                    case QualityComparison.Worse:
                        _inner.Remove(oldItem);
                        _inner[item] = item;
                        if (oldItem.Match == MatchType.Exact) ExactMatchCount--;
                        if (item.Match == MatchType.Exact) ExactMatchCount++;
                        return true;
                }
            }

            public void ExceptWith(IEnumerable<AbstractFindResultsTreeTableNode> other)
            {
                throw new NotSupportedException();
            }

            public void IntersectWith(IEnumerable<AbstractFindResultsTreeTableNode> other)
            {
                throw new NotSupportedException();
            }

            public bool IsProperSubsetOf(IEnumerable<AbstractFindResultsTreeTableNode> other)
            {
                throw new NotSupportedException();
            }

            public bool IsProperSupersetOf(IEnumerable<AbstractFindResultsTreeTableNode> other)
            {
                throw new NotSupportedException();
            }

            public bool IsSubsetOf(IEnumerable<AbstractFindResultsTreeTableNode> other)
            {
                throw new NotSupportedException();
            }

            public bool IsSupersetOf(IEnumerable<AbstractFindResultsTreeTableNode> other)
            {
                throw new NotSupportedException();
            }

            public bool Overlaps(IEnumerable<AbstractFindResultsTreeTableNode> other)
            {
                throw new NotSupportedException();
            }

            public bool SetEquals(IEnumerable<AbstractFindResultsTreeTableNode> other)
            {
                throw new NotSupportedException();
            }

            public void SymmetricExceptWith(IEnumerable<AbstractFindResultsTreeTableNode> other)
            {
                throw new NotSupportedException();
            }

            public void UnionWith(IEnumerable<AbstractFindResultsTreeTableNode> other)
            {
                throw new NotSupportedException();
            }

            void ICollection<AbstractFindResultsTreeTableNode>.Add(AbstractFindResultsTreeTableNode item)
            {
                this.Add(item);
            }

            public void Clear()
            {
                _inner.Clear();
                ExactMatchCount = 0;
            }

            /// <summary>
            /// Beyond the comparer's match on title, company and GUID, the stored node must also
            /// have the same display name.
            /// </summary>
            public bool Contains(AbstractFindResultsTreeTableNode item)
            {
                _inner.TryGetValue(item, out AbstractFindResultsTreeTableNode existingItem);
                if (existingItem == null) return false;
                if (existingItem.LibraryDisplayName != item.LibraryDisplayName) return false;
                if (existingItem.ObjectGuid != item.ObjectGuid) return false;
                return true;
            }

            /// <summary>
            /// Copies and enumerates the keys, which are the stored nodes.
            /// </summary>
            public void CopyTo(AbstractFindResultsTreeTableNode[] array, int arrayIndex)
            {
                _inner.Keys.CopyTo(array, arrayIndex);
            }

            public int Count { get { return _inner.Count; } }

            public bool IsReadOnly { get { return false; } }

            /// <summary>
            /// Removes the stored node equal to the probe and takes it out of the exact count when
            /// it was an exact hit.
            /// </summary>
            public bool Remove(AbstractFindResultsTreeTableNode item)
            {
                _inner.TryGetValue(item, out AbstractFindResultsTreeTableNode oldItem);
                if (oldItem == null) return false;
                _inner.Remove(oldItem);
                if (oldItem.Match == MatchType.Exact) ExactMatchCount--;
                return true;
            }

            public IEnumerator<AbstractFindResultsTreeTableNode> GetEnumerator()
            {
                return _inner.Keys.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return _inner.Keys.GetEnumerator();
            }

            /// <summary>
            /// Equality for the set: same library title, company and object GUID. Version, display
            /// name, node type and match type are ignored here, so those differences are settled by
            /// CompareQuality instead.
            /// </summary>
            private class EqualityComparer : IEqualityComparer<AbstractFindResultsTreeTableNode>
            {
                public bool Equals(AbstractFindResultsTreeTableNode x, AbstractFindResultsTreeTableNode y)
                {
                    if (x.LibraryTitle != y.LibraryTitle) return false;
                    if (x.LibraryCompany != y.LibraryCompany) return false;
                    if (x.ObjectGuid != y.ObjectGuid) return false;
                    return true;
                }

                /// <summary>
                /// Hashes exactly the fields Equals compares, so equal nodes always share a hash;
                /// the type hash is the same constant for every node.
                /// </summary>
                public int GetHashCode(AbstractFindResultsTreeTableNode obj)
                {
                    return typeof(AbstractFindResultsTreeTableNode).GetHashCode()
                        ^ obj.LibraryTitle.GetHashCode()
                        ^ obj.LibraryCompany.GetHashCode()
                        ^ obj.ObjectGuid.GetHashCode();
                }
            }
        }
    }
}
