namespace PELTELOR.ElreVia.VisualToolsUtilities.Localization
{
    using System;
    using System.Diagnostics;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.VisualToolsUtilities.Properties;

    /// <summary>Undoable action for insert of localization.</summary>
    public class InsertLocalizationAction : AbstractLocalizationControlAction
    {
        /// <summary>Localization key that is to insert into the text dictionary.</summary>
        private string _newKey;

        /// <summary>Localized texts for each language.</summary>
        private LocalizationTextEntry[] _languageTexts;

        /// <summary>Fill empty node when undo is done.</summary>
        private bool _fillEmptyNodeOnUndo;

        /// <summary>Initializes a new instance of the <see cref="InsertLocalizationAction"/> class.</summary>
        /// <param name="control">Control to work on.</param>
        /// <param name="newKey">Localization key to insert into list.</param>
        /// <param name="languageTexts">Texts for each language.</param>
        /// <param name="fillEmptyNodeOnUndo">Fill an empty node again after undo.</param>
        public InsertLocalizationAction(LocalizationControl control, string newKey, LocalizationTextEntry[] languageTexts, bool fillEmptyNodeOnUndo) : base(control)
        {
            Debug.Assert(newKey != null, "newKey != null");
            Debug.Assert(languageTexts != null, "languageTexts != null");
            this._newKey = newKey;
            // Cloned so the input row being cleared later does not change the texts kept for undo.
            this._languageTexts = LocalizationTextEntry.CloneArray(languageTexts);
            this._fillEmptyNodeOnUndo = fillEmptyNodeOnUndo;
        }
        
        /// <summary>Implements the interface <see cref="AbstractLocalizationControlAction"/>.</summary>
        /// <returns>New key.</returns>
        public override object Redo()
        {
            // Returns the key so the caller can find the new row.
            base.Redo();
            return this._newKey;
        }

        /// <summary>Implement redo. Implements the interface <see cref="AbstractUndoAction"/>.</summary>
        protected override void DoRedo()
        {
            // prevent duplicate keys
            if (this.DoesAnyLanguageContainText(this._newKey) || this.DoesViewModelContainText(this._newKey))
            {
                throw new InvalidOperationException(string.Format(Resources.DuplicateTexts, this._newKey));
            }

            Debug.Assert(this._languageTexts.Length == Fun.Count<LocalizationLanguage>(this.Localization.GetAllLanguages()), "_languageTexts.Length == Fun.Count<LocalizationLanguage>(Localization.GetAllLanguages())");
            int i = 0;
            foreach (var language in this.Localization.GetAllLanguages())
            {
                // Empty texts are not stored, so a key with all empty texts lives only in the
                // view.
                if (!this._languageTexts[i].Empty)
                {
                    language.AddTextEntry(this._newKey, this._languageTexts[i]);
                }

                i++;
            }

            // add node in model
            this.LocalizationModel.AddNode(new LocalizationControlNode(this.LocalizationModel, this._newKey, this._languageTexts));
            // The typed texts move into the new row, and the input row is cleared for the next
            // key.
            this.LocalizationModel.ClearEmptyNode();

            // session handling
            this.LocalizationControl.TriggerResortModel();
            this.LocalizationControl.RefreshNodeByKeyAndFocus(this._newKey, 0); // selected item
        }

        /// <summary>Implements the interface <see cref="AbstractUndoAction"/>.</summary>
        protected override void DoUndo()
        {
            // delete localization entry
            foreach (var language in this.Localization.GetAllLanguages())
            {
                language.RemoveByKey(this._newKey);
            }

            // remove node in model
            this.LocalizationModel.RemoveNodeByKey(this._newKey);
            // Puts the typed texts back into the input row, so undo returns to the state before
            // the key was named.
            if (this._fillEmptyNodeOnUndo)
            {
                this.LocalizationModel.FillEmptyNode(this._languageTexts);
            }

            // session handling
            this.LocalizationControl.RefreshNodeByKeyAndFocus(string.Empty, 0); // selected item
        }
    }
}
