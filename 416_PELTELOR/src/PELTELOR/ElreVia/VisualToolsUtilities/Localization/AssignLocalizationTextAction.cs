namespace PELTELOR.ElreVia.VisualToolsUtilities.Localization
{
    using System;
    using System.Diagnostics;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>Undo class for text change.</summary>
    internal class AssignLocalizationTextAction : AbstractLocalizationControlAction
    {
        /// <summary>Key of localization to change.</summary>
        private string _key;

        /// <summary>Index of language to change.</summary>
        private int _index;

        /// <summary>Text assigned for redo.</summary>
        private LocalizationTextEntry _newText;

        /// <summary>Text assigned for undo.</summary>
        private LocalizationTextEntry _oldText;

        /// <summary>Initializes a new instance of the <see cref="AssignLocalizationTextAction"/> class.</summary>
        /// <param name="control">Control to work on.</param>
        /// <param name="key">Target language.</param>
        /// <param name="languageIndex">Index of language.</param>
        /// <param name="newText">New text for language.</param>
        internal AssignLocalizationTextAction(LocalizationControl control, string key, int languageIndex, string newText) : base(control)
        {
            Debug.Assert(key != null, "key != null");
            Debug.Assert(newText != null, "newText != null");
            this._key = key;
            this._index = languageIndex;
            // Base text is null; for existing keys AssignText brings the stored base text back.
            this._newText = new LocalizationTextEntry(newText, null);
        }
        
        /// <summary>Implement redo. Implements the interface <see cref="AbstractUndoAction"/>.</summary>
        protected override void DoRedo()
        {
            // The old text is captured on each redo, so undo restores what was there before the
            // latest redo.
            this._oldText = this.AssignText(this._newText);
        }

        /// <summary>Implement undo. Implements the interface <see cref="AbstractUndoAction"/>.</summary>
        protected override void DoUndo()
        {
            this.AssignText(this._oldText);
        }
        
        /// <summary>Assign text from text entry to model.</summary>
        /// <param name="newTextEntry">New text entry.</param>
        /// <returns>Old text entry.</returns>
        private LocalizationTextEntry AssignText(LocalizationTextEntry newTextEntry)
        {
            // set text in data model
            var localization = this.GetLanguage(this._index);
            
            // For a real key this is the data model entry, null when the language has none.
            LocalizationTextEntry oldTextEntry;
            var node = this.LocalizationModel.FindNodeByKey(this._key);
            Debug.Assert(node != null, "node != null");

            // key is empty?
            if (this._key != string.Empty)
            {
                oldTextEntry = localization.GetTextEntry(this._key);
                if (oldTextEntry != null)
                {
                    localization.RemoveByKey(this._key);
                    // An empty translation over an entry with base text is stored as null, keeping
                    // the entry for its base text.
                    newTextEntry = new LocalizationTextEntry(newTextEntry.Text == string.Empty && !oldTextEntry.BaseEmpty ? null : newTextEntry.Text, oldTextEntry.BaseText);
                    localization.AddTextEntry(this._key, newTextEntry);
                }
                else
                {
                    localization.AddTextEntry(this._key, newTextEntry);
                }
            }
            else
            {
                // The input row has no data model entry; its old text is read from the cell as
                // shown.
                oldTextEntry = new LocalizationTextEntry((string)node.GetValue(this.ColumnIndex), null);
            }

            // set in model
            node.SetTextEntry(this._index, newTextEntry);

            // session handling
            this.LocalizationControl.RefreshNodeByKeyAndFocus(this._key, this.ColumnIndex);

            // A missing entry comes back as empty so undo clears the cell rather than passing null
            // on.
            if (oldTextEntry == null)
            {
                return LocalizationTextEntry.CreateEmpty(); // empty if no old text
            }

            return oldTextEntry;
        }

        /// <summary>Get language by index.</summary>
        /// <param name="index">Index.</param>
        /// <returns>Language at index.</returns>
        private LocalizationLanguage GetLanguage(int index)
        {
            // Language index maps to the position in GetAllLanguages, the same order as the
            // columns.
            return Fun.Nth<LocalizationLanguage>(index, this.Localization.GetAllLanguages());
        }

        /// <summary>View column to edit. +1 because column 0 is key column.</summary>
        private int ColumnIndex
        {
            // Example: language index 0 is view column 1.
            get { return this._index + 1; }
        }
    }
}
