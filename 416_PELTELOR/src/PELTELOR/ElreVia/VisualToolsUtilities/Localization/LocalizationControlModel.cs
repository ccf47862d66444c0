namespace PELTELOR.ElreVia.VisualToolsUtilities.Localization
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;
    using PELTELOR.ElreVia.VisualToolsUtilities.Properties;

    /// <summary>Control's model.</summary>
    public class LocalizationControlModel : AbstractTreeTableModel
    {
        /// <summary>Comparer to compare on with other localization nodes by their key.</summary>
        private readonly IComparer ComparerLexicalByKey = new LexicalComparerByKey();

        /// <summary>Read only mode?</summary>
        private bool _readonly;

        /// <summary>Renderer.</summary>
        private ITreeTableViewRenderer _renderer;

        /// <summary>Initializes a new instance of the <see cref="LocalizationControlModel"/> class.</summary>
        /// <param name="renderer">Renderer of view.</param>
        internal LocalizationControlModel(ITreeTableViewRenderer renderer)
        {
            // Column 0 is always the key column; language columns start at 1, so language index i
            // is shown in view column i + 1.
            this.UnderlyingModel.AddColumn(VisualToolsUtilities.Properties.Resources.Name, HorizontalAlignment.Left, renderer, TextBoxTreeTableViewEditor.TextBox, true);

            this._renderer = renderer;
        }

        /// <summary>Load new view model from data model.</summary>
        /// <param name="model">Data model to load from.</param>
        internal void Load(IHostContentModel model)
        {
            Debug.Assert(model != null, "model != null");
            Debug.Assert(model.LocalizationDataModel != null, "model.DataModel != null");

            // Nodes read ReadOnly through the model in IsEditable, so this flag must be set before
            // any node is shown.
            this._readonly = model.ReadOnly;

            // remove nodes of a previous load
            for (int i = this.Sentinel.ChildCount - 1; i >= 0; i--)
            {
                var oldNode = this.Sentinel.GetChild(i) as LocalizationControlNode;
                if (oldNode != null)
                {
                    this.UnderlyingModel.RemoveRootNode(oldNode);
                }
            }

            // remove columns
            for (int i = this.UnderlyingModel.ColumnCount - 1; i >= 1; i--)
            {
                // Counts down and stops at 1 so the key column survives and indices of columns not
                // yet removed stay valid.
                this.UnderlyingModel.RemoveColumn(i);
            }

            // add a column for each language
            var allLanguages = model.LocalizationDataModel.Localization.GetAllLanguages();
            int letter = 0;
            foreach (var en in allLanguages)
            {
                this.InsertLanguageColumn(this.UnderlyingModel.ColumnCount, en.Language);
                // After the loop this equals the number of languages, which sizes the text array
                // of every node created below.
                letter++;
            }

            // add nodes from each language
            var keyToNodeMap = new Dictionary<string, LocalizationControlNode>();
            // Language position in GetAllLanguages is the text index in each node; it must match
            // the column order added above.
            int column = 0;
            foreach (var language in allLanguages)
            {
                // copy line
                foreach (var newLine in language.GetAllTextEntries())
                {
                    LocalizationControlNode node;
                    if (keyToNodeMap.TryGetValue(newLine.Key, out node))
                    {
                        // key already exists
                        node.SetTextEntry(column, newLine.Value);
                        // A key seen in an earlier language reuses its node, so each key gets one
                        // row even when several languages hold it.
                        this.RaiseChanged(node);
                    }
                    else
                    {
                        // create node
                        node = new LocalizationControlNode(this, newLine.Key, letter);
                        node.SetTextEntry(column, newLine.Value);
                        keyToNodeMap.Add(newLine.Key, node);
                        this.UnderlyingModel.AddRootNode(node);
                    }
                }

                column++;
            }

            // The trailing row with an empty key is the input row for new keys; most undo helpers
            // assert it exists.
            this.EnsureEmptyNode();
        }

        /// <summary>Insert a new column in view.</summary>
        /// <param name="index">Incex of new language column.</param>
        /// <param name="name">Name of new language.</param>
        private void InsertLanguageColumn(int index, string name)
        {
            Debug.Assert(name != null, "name != null");
            Debug.Assert(this._renderer != null, "_renderer != null");
            this.UnderlyingModel.InsertColumn(index, name, HorizontalAlignment.Left, this._renderer, TextBoxTreeTableViewEditor.TextBox, true);
        }

        /// <summary>Check if last node is empty node. Insert new empty node if not.</summary>
        private void EnsureEmptyNode()
        {
            // Only the last root node counts; an empty-key node elsewhere does not stop a new one
            // being added.
            if (this.Sentinel.ChildCount > 0)
            {
                var node = this.Sentinel.GetChild(this.Sentinel.ChildCount - 1) as LocalizationControlNode;
                if (node != null && node.Key == string.Empty)
                {
                    // found already empty node
                    return;
                }
            }

            // On an empty table this adds the only row, sized to the current language count.
            LocalizationControlNode emptyNode = new LocalizationControlNode(this, string.Empty, this.LanguageCount);
            this.UnderlyingModel.AddRootNode(emptyNode);
        }

        /// <summary>Read only property.</summary>
        public bool ReadOnly
        {
            get
            {
                return this._readonly;
            }
        }

        /// <summary>Gets language count.</summary>
        private int LanguageCount
        {
            // One less than the column count because column 0 holds the key; with only the key
            // column this is 0.
            get { return this.UnderlyingModel.ColumnCount - 1; }
        }

        /// <summary>Notify the view about a changed node.</summary>
        /// <param name="node">Changed node.</param>
        private void RaiseChanged(ITreeTableNode node)
        {
            // Calls the base overload with event arguments; the private overload only builds them.
            base.RaiseChanged(this.CreateEventArgs(node));
        }

        #region model events

        /// <summary>
        /// Event that is raised when language key should be modified.
        /// Parameters are cancelable
        /// </summary>
        internal event EventHandler<LanguageKeyModifiedEventArgs> KeyModified;

        /// <summary>
        /// Event that is raised when language text should be changed.
        /// Parameters are cancelable
        /// </summary>
        internal event EventHandler<LanguageLocalizationModifiedEventArgs> LocalizationModified;

        /// <summary>
        /// Event that is raised when new localization is added.
        /// Parameters are cancelable
        /// </summary>
        internal event EventHandler<LanguageLocalizationAddedEventArgs> LocalizationAdded;

        /// <summary>Event that will be raised before a compound action.</summary>
        internal event EventHandler BeginCompoundAction;

        /// <summary>Event that will be raised after a compound action.</summary>
        internal event EventHandler EndCompoundAction;

        /// <summary>Raise added key.</summary>
        /// <param name="key">Added key.</param>
        /// <param name="languageTexts">All texts with the new key.</param>
        internal void RaiseKeyInserted(string key, LocalizationTextEntry[] languageTexts)
        {
            Debug.Assert(key != null, "key != null");
            Debug.Assert(languageTexts != null, "languageTexts != null");

            // These Raise methods only report the requested edit; listeners apply it, so without a
            // subscriber a cell edit changes nothing.
            if (this.LocalizationAdded != null)
            {
                this.LocalizationAdded(this, new LanguageLocalizationAddedEventArgs(key, languageTexts));
            }
        }

        /// <summary>Raise a change of the key for a localization.</summary>
        /// <param name="node">Affected node.</param>
        /// <param name="newValue">New key.</param>
        internal void RaiseKeyChanged(LocalizationControlNode node, string newValue)
        {
            Debug.Assert(node != null, "node != null");
            Debug.Assert(newValue != null, "newValue != null");

            if (this.KeyModified != null)
            {
                this.KeyModified(this, new LanguageKeyModifiedEventArgs(node.Key, newValue));
            }
        }

        /// <summary>Raise a change of a texts</summary>
        /// <param name="node">Affected node.</param>
        /// <param name="languageIndex">Index of changed text.</param>
        /// <param name="newValue">New text.</param>
        internal void RaiseLanguageTextChanged(LocalizationControlNode node, int languageIndex, string newValue)
        {
            Debug.Assert(node != null, "node != null");

            if (this.LocalizationModified != null)
            {
                this.LocalizationModified(this, new LanguageLocalizationModifiedEventArgs(node.Key, newValue, languageIndex));
            }
        }

        #endregion

        #region functions for undo

        /// <summary>Adds a node to the model.</summary>
        /// <param name="node">Node to add.</param>
        internal void AddNode(LocalizationControlNode node)
        {
            Debug.Assert(node != null, "node != null");
            this.UnderlyingModel.AddRootNode(node);
        }

        /// <summary>Clears text of empty node.</summary>
        internal void ClearEmptyNode()
        {
            // Relies on EnsureEmptyNode having run; GetEmptyNode returns the first node whose key
            // is empty.
            Debug.Assert(this.Sentinel.ChildCount >= 1, "Sentinel.ChildCount >= 1");
            LocalizationControlNode emptyNode = this.GetEmptyNode();
            Debug.Assert(emptyNode != null && emptyNode.Key == string.Empty, "emptyNode != null emptyNode.Key == string.Empty");
            for (int i = 0; i < this.LanguageCount; i++)
            {
                emptyNode.SetTextEntry(i, LocalizationTextEntry.CreateEmpty());
            }
        }

        /// <summary>Remove a node with a specific key.</summary>
        /// <param name="key">Key to remove by.</param>
        internal void RemoveNodeByKey(string key)
        {
            Debug.Assert(key != null, "key != null");
            LocalizationControlNode node = this.FindNodeByKey(key);
            Debug.Assert(node != null, "node != null");
            this.UnderlyingModel.RemoveRootNode(node);
        }

        /// <summary>Fill empty node.</summary>
        /// <param name="languageTexts">Texts to assing to each language in it.</param>
        internal void FillEmptyNode(LocalizationTextEntry[] languageTexts)
        {
            Debug.Assert(languageTexts != null, "languageTexts != null");
            // One entry per language, in column order; a shorter array throws in the loop.
            Debug.Assert(languageTexts.Length == this.LanguageCount, "languageTexts.Length == LanguageCount");
            var node = this.GetEmptyNode();
            Debug.Assert(node != null, "emptyNode != null");
            for (int i = 0; i < this.LanguageCount; i++)
            {
                node.SetTextEntry(i, languageTexts[i]);
            }
        }

        /// <summary>Add language index.</summary>
        /// <param name="newLang">New language.</param>
        /// <returns>Index of new language</returns>
        internal int AddLanguage(string newLang)
        {
            Debug.Assert(newLang != null, "newLang != null");
            var languageIndex = -1;

            // Node updates and the column insert form one compound action so listeners can treat
            // them as a single step.
            this.CompoundAction(() =>
            {
                // get index to insert at
                languageIndex = this.GetLanguageIndex(newLang);

                // insert new texts into model
                for (int i = 0; i < this.Sentinel.ChildCount; i++)
                {
                    var node = this.Sentinel.GetChild(i) as LocalizationControlNode;
                    Debug.Assert(node != null, "node != null");
                    // Node texts are widened before the column exists so no cell is drawn with a
                    // missing text slot.
                    node.InsertLanguage(languageIndex);
                }

                // insert column
                this.InsertLanguageColumn(languageIndex + 1, newLang);
            });

            return languageIndex;
        }

        /// <summary>Remove language.</summary>
        /// <param name="language">Language to remove.</param>
        internal void RemoveLanguage(string language)
        {
            Debug.Assert(language != null, "language != null");

            this.CompoundAction(() =>
            {
                // remove from view model
                int index = this.GetLanguageIndex(language);
                // Every root node is expected to be a LocalizationControlNode, including the empty
                // input row.
                for (int i = 0; i < this.Sentinel.ChildCount; i++)
                {
                    var node = this.Sentinel.GetChild(i) as LocalizationControlNode;
                    Debug.Assert(node != null, "node != null");
                    node.RemoveLanguage(index);
                }

                // remove from control
                this.UnderlyingModel.RemoveColumn(index + 1);
            });
        }

        /// <summary>Get empty node.</summary>
        /// <returns>Node.</returns>
        private LocalizationControlNode GetEmptyNode()
        {
            return this.FindNodeByKey(string.Empty);
        }

        /// <summary>Get index, where a new language would be inserted - or the index of the language.</summary>
        /// <param name="language">Language.</param>
        /// <returns>Index of language.</returns>
        private int GetLanguageIndex(string language)
        {
            Debug.Assert(language != null, "language != null");

            // get inverse index with a sorted list - all alphabetically sorted names are in results and new language
            var l = new SortedList<string, object>();

            for (int index = 1; index < this.UnderlyingModel.ColumnCount; index++)
            {
                // SortedList.Add throws on a duplicate, so two columns with the same name break
                // this lookup.
                l.Add(this.GetColumnName(index), null);
            }

            // An existing language returns its own index, so RemoveLanguage can reuse this method.
            // Example: columns de, fr plus new en gives index 1, so en becomes view column 2.
            if (!l.ContainsKey(language))
            {
                l.Add(language, null);
            }

            int fileIndex = l.IndexOfKey(language);
            Debug.Assert(fileIndex >= 0, "languageIndex >= 0");
            return fileIndex;
        }
        #endregion

        #region public helpers

        /// <summary>Find a node with a given key.</summary>
        /// <param name="key">Key to search for.</param>
        /// <returns>Node found or null if not found.</returns>
        internal LocalizationControlNode FindNodeByKey(string key)
        {
            Debug.Assert(key != null, "key != null");
            // Linear search returning the first match; duplicate keys make later nodes unreachable
            // by key.
            return this.FindNodeByPredicate(node => node.Key == key);
        }

        /// <summary>Find a node by a predicate.</summary>
        /// <param name="predicate">Predicate to find by.</param>
        /// <returns>First node which meets the requirements of the predicate.</returns>
        private LocalizationControlNode FindNodeByPredicate(Predicate<LocalizationControlNode> predicate)
        {
            // loop through all nodes
            for (int i = 0; i < this.Sentinel.ChildCount; i++)
            {
                var node = this.Sentinel.GetChild(i) as LocalizationControlNode;
                if (node != null && predicate(node))
                {
                    return node;
                }
            }

            return null;
        }

        /// <summary>Refresh a node by key.</summary>
        /// <param name="key">Key of node to refresh.</param>
        internal void RefreshNodeByKey(string key)
        {
            Debug.Assert(key != null, "key != null");
            LocalizationControlNode node = this.FindNodeByKey(key);
            Debug.Assert(node != null, "node != null");

            this.RaiseChanged(node);
        }

        /// <summary>Refresh empty node.</summary>
        internal void RefreshEmptyNode()
        {
            LocalizationControlNode emptyNode = this.GetEmptyNode();
            Debug.Assert(emptyNode != null, "node != null");
            this.RaiseChanged(emptyNode);
        }

        /// <summary>Sort model by key.</summary>
        internal void SortModel()
        {
            // Sorts the root level only; the comparer keeps the empty-key row last.
            this.UnderlyingModel.Sort(this.Sentinel, true, this.ComparerLexicalByKey);
        }

        /// <summary>Create TreeTableEventArgs for node change.</summary>
        /// <param name="node">Node to notify about change.</param>
        private TreeTableModelEventArgs CreateEventArgs(ITreeTableNode node)
        {
            Debug.Assert(node != null, "node != null");

            // create ITreeTableEventArgs with model as parent, sentinel as subparent and no children
            return new TreeTableModelEventArgs(
                null, // sentinel's parent is null
                this.Sentinel.GetIndex(node), // get sentinel's index to make sure nodes with children work as well
                node);
        }

        /// <summary>Create a compound action.</summary>
        /// <param name="callback">Callback to call in between.</param>
        private void CompoundAction(Action callback)
        {
            // EndCompoundAction is raised in finally, so a throwing callback still closes the
            // compound action.
            try
            {
                // notify about new compound action
                if (this.BeginCompoundAction != null)
                {
                    this.BeginCompoundAction(this, EventArgs.Empty);
                }

                // If BeginCompoundAction throws, the callback is skipped but EndCompoundAction is
                // still raised.
                callback();
            }
            finally
            {
                // finish compound action
                if (this.EndCompoundAction != null)
                {
                    this.EndCompoundAction(this, EventArgs.Empty);
                }
            }
        }

        #endregion

        /// <summary>Comparer to compoare on with other localization nodes by their key.</summary>
        private class LexicalComparerByKey : IComparer
        {
            /// <summary>Compare by key.</summary>
            /// <param name="x">First node to compare.</param>
            /// <param name="y">Second node to compare.</param>
            /// <returns>Less 0 if x is smaller, larger 0 if y is smaller, 0 is same.</returns>
            public int Compare(object x, object y)
            {
                // Nulls sort before all nodes; two nulls are equal.
                if (x == null && y != null)
                {
                    return -1;
                }

                if (y == null && x != null)
                {
                    return 1;
                }

                if (x == null && y == null)
                {
                    return 0;
                }

                // cast in callback
                var lhs = x as LocalizationControlNode;
                var rhs = y as LocalizationControlNode;

                if (lhs == null || rhs == null)
                {
                    throw new ArgumentException("Unexpected types for comparison");
                }

                // The empty key always sorts after every real key, keeping the input row at the
                // bottom after a sort.
                if (lhs.Key == string.Empty && rhs.Key != string.Empty)
                {
                    return 1;
                }

                if (rhs.Key == string.Empty && lhs.Key != string.Empty)
                {
                    return -1;
                }

                // CompareTo on strings uses the current culture, so the order can vary with the UI
                // culture.
                return lhs.Key.CompareTo(rhs.Key);
            }
        }
    }
}
