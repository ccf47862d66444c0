/*
 * Presents a StyleModel's entries as a tree table for editing. Load stores the model and the
 * layout, then Refill rebuilds four category roots (colors, fonts, images, arbitrary values) and
 * fills each with that category's entries, either as a token tree built by StyleEntriesTreeifier
 * or as one flat row per entry. Edits that nodes report through the Raise*Changed methods become
 * EntryModified and NodeRenamed events carrying entry ids; this class writes nothing back to the
 * StyleModel itself. Lookup, refresh, insert and remove helpers search the tree depth-first by
 * node id, entry id or path, and Load must run before anything that reads the base model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualStyles.Resources;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    internal class StyleControlStylesModel : AbstractTreeTableModel, IDisposable
    {
        /// <summary>
        /// Shared by GetNodePath, TokenizedEntry and TokenBasedRenamer to split and join names, so
        /// "Font-Header-Bold" has the tokens Font, Header and Bold.
        /// </summary>
        internal static readonly char TOKEN_SEPARATOR = '-';

        /// <summary>The columns in the order the constructor adds them (Optional is the attributes column).</summary>
        internal enum ModelColumns
        {
            Name,
            Value,
            Type,
            Optional,
            UsedBy,
            Comment
        }

        /// <summary>
        /// Adds the six columns in ModelColumns order, and only the used-by column cannot be
        /// resized. The Type and Attributes columns offer the helper arrays as fixed choices. The
        /// ordinal comparer is created here rather than in its field initializer because it needs
        /// this instance to look up entry indexes.
        /// </summary>
        internal StyleControlStylesModel()
        {
            this.UnderlyingModel.AddColumn(Strings.Name, HorizontalAlignment.Left, CategoryAwareLabelRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, allowResize: true);
            this.UnderlyingModel.AddColumn(Strings.Value, HorizontalAlignment.Left, new GenericRenderer(), new GenericEditor(), allowResize: true);
            this.UnderlyingModel.AddColumn(Strings.Type, HorizontalAlignment.Left, new CategoryAwareFixedChoiceRenderer(SpecialTypeStyleEntriesHelper.TYPE_VALUES), new FixedChoiceTreeTableViewEditor(SpecialTypeStyleEntriesHelper.TYPE_VALUES), allowResize: true);
            this.UnderlyingModel.AddColumn(Strings.Attributes, HorizontalAlignment.Left, new CategoryAwareFixedChoiceRenderer(StyleAttributesHelper.VALUES), new FixedChoiceTreeTableViewEditor(StyleAttributesHelper.VALUES), allowResize: true);
            this.UnderlyingModel.AddColumn(Strings.UsedInVisuElements, HorizontalAlignment.Left, CategoryAwareLabelRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, allowResize: false);
            this.UnderlyingModel.AddColumn(Strings.Comment, HorizontalAlignment.Left, CategoryAwareLabelRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, allowResize: true);
            OrdinalComparer = new OrdinalNodeComparer(this);
        }

        /// <summary>
        /// Replaces any previous contents. Refill, sorting by ordinal, ReadOnly,
        /// OptionalStyleFilePath and the used-by strings all dereference _baseModel, so Load must
        /// be called before any of them.
        /// </summary>
        internal void Load(StyleModel model, StyleControlStylesModelType type)
        {
            _baseModel = model;
            _modelType = type;
            Refill();
        }

        private void Refill()
        {
            // The categories are always re-added in this fixed order, and SortModel relies on them
            // being the first four children of Sentinel.
            this.UnderlyingModel.ClearRootNodes();

            // build up model hierarchy
            StyleControlNodeBase category = new StyleControlStylesCategoryNode(
                this, Strings.Colors, VisualizationStyleEntryType.Color);
            this.UnderlyingModel.AddRootNode(category);
            AddValueNodes(category, Utilities.FilterEntriesByType(_baseModel.DataModel.Entries, VisualizationStyleEntryType.Color));

            // build up model hierarchy
            category = new StyleControlStylesCategoryNode(
                this, Strings.Fonts, VisualizationStyleEntryType.Font);
            this.UnderlyingModel.AddRootNode(category);
            AddValueNodes(category, Utilities.FilterEntriesByType(_baseModel.DataModel.Entries, VisualizationStyleEntryType.Font));

            // build up model hierarchy
            category = new StyleControlStylesCategoryNode(
                this, Strings.Images, VisualizationStyleEntryType.Image);
            this.UnderlyingModel.AddRootNode(category);
            AddValueNodes(category, Utilities.FilterEntriesByType(_baseModel.DataModel.Entries, VisualizationStyleEntryType.Image));

            // build up model hierarchy
            category = new StyleControlStylesCategoryNode(
                this, Strings.ArbitraryValues,VisualizationStyleEntryType.Special);
            this.UnderlyingModel.AddRootNode(category);
            // This root is tagged Special but collects the Integer, CssString and Hash entries,
            // which is why DeriveNodeType reports Special for all of them.
            AddValueNodes(category, Utilities.FilterEntriesByTypes(_baseModel.DataModel.Entries, SpecialTypeStyleEntriesHelper.SPECIAL_TYPES));

            // Only the alphabetical layout is sorted after filling. Flat keeps the order
            // FilterEntriesByType returns, and Hierarchical keeps the treeifier's token order.
            if (_modelType == StyleControlStylesModelType.FlatAlphabetical)
            {
                SortModel();
            }

            // Raised only after all four categories are filled and, if required, sorted, so
            // listeners see the complete tree.
            RaiseModelReloaded();
        }

        /// <summary>
        /// In the hierarchical layout only the top-level nodes of the token tree are added to the
        /// category; each one is wrapped in a StyleControlStylesNode built from the tree node. Both
        /// flat layouts add one node per entry. A layout value not listed here adds nothing.
        /// </summary>
        private void AddValueNodes(StyleControlNodeBase parent, IEnumerable<StyleDataEntry> entries)
        {
            switch (_modelType)
            {
                case StyleControlStylesModelType.Hierarchical:
                    StyleEntriesTreeifier t = new StyleEntriesTreeifier(entries);
                    foreach (IStyleEntriesTreeNode child in t.Sentinel)
                    {
                        parent.AddChild(new StyleControlStylesNode(this, child));
                    }
                    break;
                case StyleControlStylesModelType.Flat:
                case StyleControlStylesModelType.FlatAlphabetical:
                    foreach (StyleDataEntry entry in entries)
                    {
                        parent.AddChild(new StyleControlStylesNode(this, entry));
                    }
                    break;
            }
        }

        /// <summary>
        /// Owned by this model and released in Dispose.
        /// </summary>
        internal StyleImagesCache ImagesCache
        {
            get
            {
                return _imageCache;
            }
        }

        /// <summary>
        /// Setting the current value does nothing. Switching between Flat and FlatAlphabetical
        /// keeps the nodes and only re-sorts them: Flat to FlatAlphabetical sorts by name, and
        /// going back uses the ordinal comparer, which restores the data-model order. Any change to
        /// or from Hierarchical rebuilds the tree through Refill, because the node shape differs.
        /// </summary>
        internal StyleControlStylesModelType ModelType
        {
            get
            {
                return _modelType;
            }
            set
            {
                if (ModelType != value)
                {
                    if (_modelType == StyleControlStylesModelType.Flat && value == StyleControlStylesModelType.FlatAlphabetical
                        || _modelType == StyleControlStylesModelType.FlatAlphabetical && value == StyleControlStylesModelType.Flat)
                    {
                        // refilling not needed for flat <-> flat with sort
                        _modelType = value;
                        SortModel();
                    }
                    else
                    {
                        _modelType = value;
                        Refill();
                    }
                }
            }
        }

        internal string OptionalStyleFilePath
        {
            get
            {
                return _baseModel.OptionalFilePath;
            }
        }

        internal bool ReadOnly
        {
            get
            {
                return _baseModel.ReadOnly;
            }
        }

        /// <summary>
        /// All three Raise helpers do nothing when no handler is attached.
        /// </summary>
        private void RaiseModified(StyleEntryModifedEventArgs args)
        {
            if (EntryModified != null)
                EntryModified(this, args);
        }

        private void RaiseModelReloaded()
        {
            if (ModelReloaded != null)
                ModelReloaded(this, EventArgs.Empty);
        }


        private void RaiseRenamed(StyleControlStylesNodeRenamedEventArgs args)
        {
            if (NodeRenamed != null)
                NodeRenamed(this, args);
        }

        internal event EventHandler<StyleEntryModifedEventArgs> EntryModified;
        internal event EventHandler<StyleControlStylesNodeRenamedEventArgs> NodeRenamed;
        internal event EventHandler ModelReloaded;
        


        /// <summary>
        /// Each of these forwards the entry id, the kind of change and the new value.
        /// node.StyleEntry is dereferenced, so the node must carry an entry; a node without one
        /// raises a NullReferenceException.
        /// </summary>
        internal void RaiseCommentChanged(StyleControlStylesNode node, string stComment)
        {
            RaiseModified(new StyleEntryModifedEventArgs(node.StyleEntry.Id, StyleEntryModificationType.Comment, stComment));
        }

        internal void RaiseTypeChanged(StyleControlStylesNode node, VisualizationStyleEntryType type)
        {
            RaiseModified(new StyleEntryModifedEventArgs(node.StyleEntry.Id, StyleEntryModificationType.Type, type));
        }

        internal void RaiseValueChanged(StyleControlStylesNode node, Object value)
        {
            RaiseModified(new StyleEntryModifedEventArgs(node.StyleEntry.Id, StyleEntryModificationType.Value, value));
        }

        internal void RaiseAttributesChanged(StyleControlStylesNode node, string attributes)
        {
            RaiseModified(new StyleEntryModifedEventArgs(node.StyleEntry.Id, StyleEntryModificationType.Attributes, attributes));
        }

        internal void RebuildModel()
        {
            Refill();
        }

        /// <summary>
        /// Hierarchical and FlatAlphabetical order nodes by name, while Flat orders them by each
        /// entry's index in the data model. Only the children of the four category roots are handed
        /// to the underlying sort.
        /// </summary>
        internal void SortModel()
        {
            IComparer comp;
            if (_modelType == StyleControlStylesModelType.FlatAlphabetical || _modelType == StyleControlStylesModelType.Hierarchical)
            {
                comp = LexicalComparer;
            }
            else
            {
                comp = OrdinalComparer;
            }
            // The count 4 is the number of categories Refill creates. With fewer roots, GetChild
            // would be asked for a missing index.
            for (int i = 0; i < 4; ++i)
            {
                UnderlyingModel.Sort(Sentinel.GetChild(i), true, comp);
            }
        }

        private abstract class StylesNodeComparerBase
        {
            /// <summary>
            /// Null sorts before any node and two nulls compare equal. Any other object that is not
            /// a StyleControlStylesNode, such as a category node, raises an ArgumentException.
            /// </summary>
            public int Compare(object x, object y)
            {
                if (x == null && y != null)
                {
                    return -1;
                }
                else if (y == null && x != null)
                {
                    return 1;
                }
                else if (x == null && y == null)
                {
                    return 0;
                }

                StyleControlStylesNode nodeX = x as StyleControlStylesNode;
                StyleControlStylesNode nodeY = y as StyleControlStylesNode;
                if (nodeX == null || nodeY == null)
                {
                    throw new ArgumentException("Unexpected types for comparison");
                }
                return CompareNodes(nodeX, nodeY);
            }

            protected abstract int CompareNodes(StyleControlStylesNode nodeX, StyleControlStylesNode nodeY);

        }
        private class LexicalNodeComparer : StylesNodeComparerBase, IComparer
        {
            protected override int CompareNodes(StyleControlStylesNode nodeX, StyleControlStylesNode nodeY)
            {
                // Uses string.CompareTo, which is a culture-sensitive comparison, and a null Name
                // on the left side throws.
                return nodeX.Name.CompareTo(nodeY.Name);
            }

        }
        /// <summary>
        /// Keeps a reference to the model instead of to the data model, so each comparison reads
        /// whichever StyleModel Load stored most recently.
        /// </summary>
        private class OrdinalNodeComparer : StylesNodeComparerBase, IComparer
        {
            private StyleControlStylesModel _model;

            internal OrdinalNodeComparer(StyleControlStylesModel model)
            {
                _model = model;
            }

            protected override int CompareNodes(StyleControlStylesNode nodeX, StyleControlStylesNode nodeY)
            {

                if (nodeX.StyleEntry == null || nodeY.StyleEntry == null)
                {
                    throw new ArgumentException("Nodes without styleentries cannot be compared by ordinal");
                }
                // The result is the difference of the two indexes. Entries at index 3 and index 7
                // give -4, so the entry at index 3 sorts first.
                return _model._baseModel.DataModel.GetEntryIndexById(nodeX.StyleEntry.Id) - _model._baseModel.DataModel.GetEntryIndexById(nodeY.StyleEntry.Id);
            }
        }



        internal void RaiseNameChanged(StyleControlStylesNode node, int iTokenIndex, string stName)
        {
            // Nothing is raised when the new name equals the current one. The token index is
            // passed through unchanged in the event args.
            if (node.Name != stName)
            {
                RaiseRenamed(new StyleControlStylesNodeRenamedEventArgs(node, stName, iTokenIndex));
            }
        }

        /// <summary>
        /// Never ever use this for serialization. It produces a string that cannot be validated as
        /// a token renaming proof due to lack of information about the renamer history
        /// </summary>
        internal static string GetNodePath(StyleControlStylesNode stylesNode)
        {
            // The walk climbs _Parent while the parent is a StyleControlStylesNode, so it stops
            // below the category root. A node Bold under Header under Font yields
            // "Font-Header-Bold".
            List<string> path = new List<string>(); ;
            do
            {
                path.Add(stylesNode.Name);
                stylesNode = stylesNode._Parent as StyleControlStylesNode;
            } while (stylesNode != null);
            path.Reverse();
            return String.Join(TOKEN_SEPARATOR.ToString(), path.ToArray());
        }

        /// <summary>
        /// Returns the type of the nearest category at or above the node, or Undefined when no
        /// category is found.
        /// </summary>
        internal static VisualizationStyleEntryType DeriveNodeType(StyleControlNodeBase node)
        {
            while (node != null)
            {
                StyleControlStylesCategoryNode typedNode = node as StyleControlStylesCategoryNode;
                if (typedNode != null)
                {
                    return typedNode.CategoryType;
                }
                node = node._Parent;
            }
            return VisualizationStyleEntryType.Undefined;
        }

        private TreeTableModelEventArgs CreateEventArgs(ITreeTableNode node)
        {
            // For a root node, Parent is null, so the index is looked up in Sentinel, while the
            // args still carry the null parent.
            ITreeTableNode parent = node.Parent != null ? node.Parent : Sentinel;
            return new TreeTableModelEventArgs(node.Parent, parent.GetIndex(node), node);
        }


        /// <summary>
        /// Sends a <see cref="AbstractTreeTableModel.Changed"/> event for the node declared by the given identifier
        /// in case its value etc. has changed outside of the control context, e.g. updated by a user profile
        /// </summary>
        internal ITreeTableNode RefreshNodeByEntryId(long lId)
        {
            // The id must belong to a node in the tree, because a miss returns null and
            // CreateEventArgs dereferences it.
            var node = FindNodeByEntryId(lId);
            RaiseChanged(CreateEventArgs(node));
            return node;
        }

        internal ITreeTableNode RefreshNodeByNodeId(long nodeId)
        {
            var node = FindNodeByNodeId(nodeId);
            RaiseChanged(CreateEventArgs(node));
            return node;
        }

        internal void RefreshAllNodes()
        {
            // Dropping the cache makes the next GetUsingElementsString rebuild the used-by texts.
            // Load and RebuildModel do not clear it.
            _styleName2UsedByString = null;
            RefreshAllNodes(this.Sentinel);
        }

        private void RefreshAllNodes(ITreeTableNode nodeParent)
        {
            // Raises Changed for the node first and then for each descendant, depth-first.
            RaiseChanged(CreateEventArgs(nodeParent));
            for (int i = 0; i < nodeParent.ChildCount; i++)
            {
                RefreshAllNodes(nodeParent.GetChild(i));
            }
        }

        /// <summary>
        /// Removes the node (and all children) with the given node identifier.
        /// </summary>
        internal void RemoveNodeByNodeId(long nodeId)
        {
            // The node must exist, since its _Parent is dereferenced. Removing it from its parent
            // takes its whole subtree with it.
            var node = FindNodeByNodeId(nodeId);
            var nodeParent = node._Parent;
            int idx = nodeParent.GetIndex(node);
            nodeParent.RemoveAt(idx);
        }

        internal void InsertNode(long parentNodeId, int index, StyleControlNodeBase node)
        {
            // The parent is looked up by node id anywhere in the tree, and index is passed
            // unchanged to InsertChild.
            var nodeParent = FindNodeByNodeId(parentNodeId);
            nodeParent.InsertChild(index, node);
        }

        internal StyleControlNodeBase FindNodeByNodeId(long nodeId)
        {
            // Returns the first match in depth-first pre-order. Sentinel itself is never tested,
            // and null is returned when nothing matches.
            return FindChildNodeByPredicate(this.Sentinel, node => node.NodeId == nodeId);
        }

        internal StyleControlStylesNode FindNodeByEntryId(long lId)
        {
            // The predicate admits only StyleControlStylesNodes, so the cast cannot fail. It
            // returns null when no node holds that entry id.
            return (StyleControlStylesNode)FindChildNodeByPredicate(this.Sentinel, 
                node => node is StyleControlStylesNode
                    && ((StyleControlStylesNode)node).StyleEntry != null
                    && ((StyleControlStylesNode)node).StyleEntry.Id == lId);
        }

        internal StyleControlNodeBase FindNodeByPathAndType(string currentPath, VisualizationStyleEntryType type)
        {
            // The path match ignores case, and the type match uses EquivalentTypes. Because every
            // arbitrary-value node derives Special from its category, a search for Integer also
            // matches a Hash or CssString node with the same path.
            return FindChildNodeByPredicate(this.Sentinel,
                node => node is StyleControlStylesNode
                   && EquivalentTypes(type, DeriveNodeType(node)) 
                   && currentPath.Equals(GetNodePath((StyleControlStylesNode)node), StringComparison.OrdinalIgnoreCase));
        }

        private bool EquivalentTypes(VisualizationStyleEntryType type1, VisualizationStyleEntryType type2)
        {
            // Two types are equivalent when they are identical or when both are among Integer,
            // CssString, Hash and Special.
            if (type1 == type2)
            {
                return true;
            }
            if (IsArbitraryType(type1) && IsArbitraryType(type2))
            {
                return true;
            }
            return false;
        }

        private bool IsArbitraryType(VisualizationStyleEntryType type)
        {
            return type == VisualizationStyleEntryType.Integer || type == VisualizationStyleEntryType.CssString || type == VisualizationStyleEntryType.Hash || type == VisualizationStyleEntryType.Special;
        }




        /// <summary>
        /// The counter is incremented before it is returned, so the first id from a new model is
        /// 100001. Ids are unique only within one model instance.
        /// </summary>
        internal long UniqueId()
        {
            return ++_lUniqueIdCounter;
        }

       
       


        /// <summary>
        /// Each child is cast, so every node below parent must derive from StyleControlNodeBase. A
        /// parent without children returns null.
        /// </summary>
        private StyleControlNodeBase FindChildNodeByPredicate(ITreeTableNode parent, Predicate<StyleControlNodeBase> predicate)
        {
            for (int i = 0; i < parent.ChildCount; i++)
            {
                StyleControlNodeBase child = (StyleControlNodeBase)parent.GetChild(i);
                if (predicate(child))
                {
                    return child;
                }
                child = FindChildNodeByPredicate(child, predicate);
                if (child != null)
                {
                    return child;
                }
            }
            return null;
        }


        public void Dispose()
        {
            // The cache stays usable afterwards, because images are simply reloaded on the next
            // lookup.
            _imageCache.Dispose();
        }


        /// <summary>
        /// The dictionary is built on the first call and after each RefreshAllNodes. Keys are
        /// matched with the default case-sensitive comparer, and a name that no element uses yields
        /// an empty string.
        /// </summary>
        internal string GetUsingElementsString(string entryKey)
        {
            if (_styleName2UsedByString == null)
            {
                FillUsedByDictionary();
            }
            string stUsedByString;
            if (_styleName2UsedByString.TryGetValue(entryKey, out stUsedByString))
            {
                return stUsedByString;
            }
            return String.Empty;
        }

        private void FillUsedByDictionary()
        {
            _styleName2UsedByString = new Dictionary<string, string>();

            // Without an informational profile the dictionary stays empty, so every lookup returns
            // an empty string.
            if (_baseModel.InformationalVisuProfile != null)
            {
                foreach (PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification visuElementId in _baseModel.InformationalVisuProfile.Content.Elements)
                {
                    PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification6 root = visuElementId as PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification6;

                    // Elements that do not implement IVisualElementIdentification6 are skipped.
                    if (root != null)
                    {
                        StyleEntriesVisualElementAttributesEvaluator evaluator = new StyleEntriesVisualElementAttributesEvaluator();
                        evaluator.Initialize(root);
                        List<IReferencedStyleEntry> visuElemStyleEntries = new List<IReferencedStyleEntry>();
                        visuElemStyleEntries.AddRange(evaluator.AllRequiredStyleEntries());
                        visuElemStyleEntries.AddRange(evaluator.AllRecommendedStyleEntries());
                        // Required, recommended and initialized entries are merged without
                        // removing duplicates. A name listed twice for one element gets that
                        // element's text appended twice.
                        visuElemStyleEntries.AddRange(evaluator.GetStyleInitializations());

                        foreach (IReferencedStyleEntry entry in visuElemStyleEntries)
                        {
                            string stToBeAppended;
                            // When the name is not present yet, the out value is null, which
                            // AppendToUsedByString treats as the start of a new string.
                            _styleName2UsedByString.TryGetValue(entry.StyleEntryName, out stToBeAppended);

                            // look at display types first... if none use basic type
                            if (root.LocalizedSubElementTypes.Length > 0)
                            {
                                foreach (string stElementContainingStyle in root.LocalizedSubElementTypes)
                                {
                                    AppendToUsedByString(ref stToBeAppended, stElementContainingStyle);
                                }
                            }
                            else
                            {
                                AppendToUsedByString(ref stToBeAppended, root.LocalizedName);
                            }

                            _styleName2UsedByString[entry.StyleEntryName] = stToBeAppended;
                        }
                    }
                }
            }
        }

        private void AppendToUsedByString(ref string usedBy, string toAppend)
        {
            // A line break replaces the space whenever the added text would cross a multiple of 80
            // characters. For example, with a current length of 75 and "Lamp" (4 characters),
            // 75/80 is 0 and 82/80 is 1, so ",\r\n" or the platform's new line is inserted; with a
            // current length of 10, both quotients are 0, so ", " is used.
            if (usedBy == null)
            {
                usedBy = toAppend;
            }
            else if (usedBy.Length / 80 != (usedBy.Length + toAppend.Length + 3) / 80)
            {
                usedBy = usedBy + "," + Environment.NewLine + toAppend;
            }
            else
            {
                usedBy = usedBy + ", " + toAppend;
            }
        }


        /// <summary>
        /// Node ids handed out by UniqueId start above this value.
        /// </summary>
        private long _lUniqueIdCounter = 100000;


        #region fields
        private StyleModel _baseModel;

        private readonly StyleImagesCache _imageCache = new StyleImagesCache();
        /// <summary>
        /// Null means the used-by texts have not been built yet.
        /// </summary>
        private Dictionary<string, string> _styleName2UsedByString = null;


        private readonly IComparer OrdinalComparer;

        private readonly IComparer LexicalComparer = new LexicalNodeComparer();

        /// <summary>
        /// Decides how AddValueNodes shapes the tree and which comparer SortModel uses.
        /// </summary>
        private StyleControlStylesModelType _modelType;
        #endregion

    }
}
