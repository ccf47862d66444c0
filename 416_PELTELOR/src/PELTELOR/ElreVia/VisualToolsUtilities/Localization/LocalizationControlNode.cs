namespace PELTELOR.ElreVia.VisualToolsUtilities.Localization
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Controls.Controls;
    using Properties;

    /// <summary>Localization node to display in view.</summary>
    public class LocalizationControlNode : ITreeTableNode
    {
        /// <summary>Index of name column.</summary>
        private const int NAME_INDEX = 0;
        
        /// <summary>Parent model.</summary>
        private LocalizationControlModel _model;

        /// <summary>Array of text entries.</summary>
        private LocalizationTextEntry[] _languageTexts;

        /// <summary>Key.</summary>
        private string _key;

        /// <summary>Initializes a new instance of the <see cref="LocalizationControlNode"/> class.</summary>
        /// <param name="model">Parent model.</param>
        /// <param name="key">Key.</param>
        /// <param name="languageCount">Amount of languages to reserve for.</param>
        public LocalizationControlNode(LocalizationControlModel model, string key, int languageCount) : this(model, key)
        {
            Debug.Assert(languageCount >= 0, "languageCount >= 0");
            this._languageTexts = new LocalizationTextEntry[languageCount];
            // Replaces the array made on the line above with one holding empty entries instead of
            // nulls.
            this._languageTexts = LocalizationTextEntry.CreateArrayOfEmptyEntries(languageCount);
        }

        /// <summary>Initializes a new instance of the <see cref="LocalizationControlNode"/> class.</summary>
        /// <param name="model">Parent model.</param>
        /// <param name="key">Key.</param>
        /// <param name="languageTexts">Texts to use for each language.</param>
        public LocalizationControlNode(LocalizationControlModel model, string key, LocalizationTextEntry[] languageTexts) : this(model, key)
        {
            Debug.Assert(languageTexts != null, "languageTexts != null");
            // Cloned so later edits to the caller's array do not reach this node.
            this._languageTexts = LocalizationTextEntry.CloneArray(languageTexts);
        }

        /// <summary>Initializes a new instance of the <see cref="LocalizationControlNode"/> class.</summary>
        /// <param name="model">Parent model.</param>
        /// <param name="key">Key.</param>
        public LocalizationControlNode(LocalizationControlModel model, string key)
        {
            Debug.Assert(model != null, "model != null");
            Debug.Assert(key != null, "key != null");
            this._model = model;
            this._key = key;
        }

        /// <summary>Gets or sets key.</summary>
        internal string Key
        {
            get
            {
                return this._key;
            }

            set
            {
                // The setter rejects the empty key, so the input row's key is only set through the
                // constructor; a renamed key can never turn back into the input row.
                if (value == null)
                {
                    throw new ArgumentNullException("Key");
                }

                if (value == string.Empty)
                {
                    throw new ArgumentException(Resources.EmptyLanguageKeyNotAllowed);
                }

                this._key = value;
            }
        }

        /// <summary>Insert new language into texts.</summary>
        /// <param name="newLangIndex">Index to insert at.</param>
        internal void InsertLanguage(int newLangIndex)
        {
            // Precondition: 0 <= newLangIndex <= old length. Example: [de, fr] with index 1
            // becomes [de, empty, fr].
            LocalizationTextEntry[] oldLangTexts = this._languageTexts;
            this._languageTexts = new LocalizationTextEntry[oldLangTexts.Length + 1];

            // copy before new language
            for (int i = 0; i < newLangIndex; i++)
            {
                this._languageTexts[i] = oldLangTexts[i];
            }

            // insert empty language
            this._languageTexts[newLangIndex] = LocalizationTextEntry.CreateEmpty();

            // copy after new language
            for (int i = newLangIndex + 1; i < this._languageTexts.Length; i++)
            {
                this._languageTexts[i] = oldLangTexts[i - 1];
            }
        }

        /// <summary>Remove texts at position.</summary>
        /// <param name="index">Index of language.</param>
        internal void RemoveLanguage(int index)
        {
            Debug.Assert(index >= 0 && index < this._languageTexts.Length, "index >= 0 && index < _languageTexts.Length");

            LocalizationTextEntry[] oldLangTexts = this._languageTexts;
            // Example: [de, en, fr] with index 1 becomes [de, fr].
            this._languageTexts = new LocalizationTextEntry[oldLangTexts.Length - 1];

            // copy before new language
            for (int i = 0; i < index; i++)
            {
                this._languageTexts[i] = oldLangTexts[i];
            }

            // copy after new language
            for (int i = index; i < this._languageTexts.Length; i++)
            {
                this._languageTexts[i] = oldLangTexts[i + 1];
            }
        }

        /// <summary>Assign new localization text entry at certain language.</summary>
        /// <param name="languageIndex">Index of language.</param>
        /// <param name="textEntry">New text entry for language.</param>
        internal void SetTextEntry(int languageIndex, LocalizationTextEntry textEntry)
        {
            Debug.Assert(textEntry != null, "textEntry != null");
            // No bounds check; an index from a stale language count throws here.
            this._languageTexts[languageIndex] = textEntry;
        }

        /// <summary>Gets a value indicating whether is no target texts.</summary>
        /// <param name="column">Column of entry.</param>
        /// <returns>No data was entered for any target language column.</returns>
        public bool IsBaseOnly(int column)
        {
            // The bound allows column == length because column is a view column; language index is
            // column - 1.
            Debug.Assert(column >= 0 && column <= this._languageTexts.Length, "column >= 0 && column <= _languageTexts.Length");

            // first language column must be checked by all other language columns
            if (column == NAME_INDEX)
            {
                for (int i = 0; i < this._languageTexts.Length; i++)
                {
                    if (!this.IsBaseOnlyText(i))
                    {
                        return false;
                    }
                }

                return true;
            }

            return this.IsBaseOnlyText(column - 1);
        }

        /// <summary>Gets texts, for each language.</summary>
        internal IEnumerable<LocalizationTextEntry> LocalizationTexts
        {
            get { return this._languageTexts; }
        }

        /// <summary>Check if text is empty but base is not.</summary>
        /// <param name="index">Index of text entry.</param>
        /// <returns>Translation is missing or empty.</returns>
        private bool IsBaseOnlyText(int index)
        {
            Debug.Assert(index >= 0 && index < this._languageTexts.Length, "index >= 0 && index < _languageTexts.Length");
            // Base-only means the translation is empty while some base text is present.
            return this._languageTexts[index].Empty && !this._languageTexts[index].CompletelyEmpty;
        }

        #region ITreeTableNode

        /// <summary>Gets child count. Implements the <see cref="ITreeTableNode"/> interface.</summary>
        public int ChildCount 
        { 
            get { return 0; } 
        }

        /// <summary>Gets a node's child. Implements the <see cref="ITreeTableNode"/> interface.</summary>
        /// <param name="nIndex">Child index.</param>
        /// <returns>Child node.</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        /// <summary> indexOf child. Implements the <see cref="ITreeTableNode"/> interface.</summary>
        /// <param name="node">Child node.</param>
        /// <returns>Index of child or -1.</returns>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>Get a cell's value. Implements the <see cref="ITreeTableNode"/> interface.</summary>
        /// <param name="nColumnIndex">Index of column.</param>
        /// <returns>Value of cell.</returns>
        public object GetValue(int nColumnIndex)
        {
            // Valid columns are 0 through the language count, the key column included.
            if (nColumnIndex < 0 || nColumnIndex > this._languageTexts.Length)
            {
                throw new InvalidOperationException(string.Format("Access to column {0} not allowed", nColumnIndex));
            }

            // name?
            if (nColumnIndex == 0)
            {
                return this._key;
            }
            
            // else value from language
            return this._languageTexts[nColumnIndex - 1].EffectiveText;
        }

        /// <summary>Check if node has children. Implements the <see cref="ITreeTableNode"/> interface.</summary>
        public bool HasChildren
        {
            get { return false; }
        }

        /// <summary>Check if a cell is editable. Implements the <see cref="ITreeTableNode"/> interface.</summary>
        /// <param name="nColumnIndex">Index of column.</param>
        /// <returns>Editable?.</returns>
        public bool IsEditable(int nColumnIndex)
        {
            // Negative columns are not checked here; any column in range is editable exactly when
            // the model is not read-only.
            if (nColumnIndex > this._languageTexts.Length)
            {
                throw new InvalidOperationException(string.Format("Access to column {0} not allowed", nColumnIndex));
            }
            
            return !this._model.ReadOnly;
        }

        /// <summary>Get parent node. Implements the <see cref="ITreeTableNode"/> interface.</summary>
        public ITreeTableNode Parent
        {
            get { return null; }
        }

        /// <summary>Assign value for cell. Implements the <see cref="ITreeTableNode"/> interface.</summary>
        /// <param name="nColumnIndex">Column index.</param>
        /// <param name="value">Value to assign.</param>
        public void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex < 0 || nColumnIndex > this._languageTexts.Length)
            {
                throw new InvalidOperationException(string.Format("Access to column {0} not allowed", nColumnIndex));
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            if (!(value is string))
            {
                throw new InvalidOperationException("Tried to assign a value of an unexpected type: " + value.GetType());
            }

            // key (key gets changed)
            if (nColumnIndex == 0)
            {
                var newKey = (string)value;
                if (newKey != this._key)
                {
                    // Naming the empty input row reports an insert with its typed texts rather
                    // than a rename.
                    if (this._key == string.Empty)
                    {
                        this._model.RaiseKeyInserted(newKey, this._languageTexts);
                    }
                    else
                    {
                        this._model.RaiseKeyChanged(this, newKey);
                    }
                }
            }
            else
            {
                // language (text of cell gets changed)
                this._model.RaiseLanguageTextChanged(this, nColumnIndex - 1, (string)value);
            }
        }

        /// <summary>Swap two children of a node. Implements the <see cref="ITreeTableNode"/> interface.</summary>
        /// <exception cref="InvalidOperationException">Always - this node does not have children.</exception>
        /// <param name="nIndex1">First child.</param>
        /// <param name="nIndex2">Second child.</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
           throw new InvalidOperationException("LocalizationControlNode.SwapChildren must not be called because this node does not have children");
        }

        /// <summary>Check if node contains target texts.</summary>
        /// <returns>True if so.</returns>
        internal bool ContainsBaseTexts()
        {
            foreach (LocalizationTextEntry text in this._languageTexts)
            {
                if (!text.BaseEmpty)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>Check if node only contains base texts.</summary>
        /// <returns>True if so.</returns>
        internal bool ContainsBaseOnlyTexts()
        {
            foreach (LocalizationTextEntry text in this._languageTexts)
            {
                // False on an empty array would be skipped: with no languages this returns true.
                if (!text.Empty || text.CompletelyEmpty)
                {
                    return false;
                }
            }

            return true;
        }
        #endregion
    }
}
