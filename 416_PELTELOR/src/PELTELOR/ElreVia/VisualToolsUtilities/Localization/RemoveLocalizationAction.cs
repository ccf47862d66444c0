namespace PELTELOR.ElreVia.VisualToolsUtilities.Localization
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>Undo for removing localizations.</summary>
    internal class RemoveLocalizationAction : AbstractLocalizationControlAction
    {
        /// <summary>Key to remove.</summary>
        private string _keyToRemove;

        /// <summary>Localization data removed from the data model.</summary>
        private LocalizationTextEntry[] _languageTextsRemoved;

        /// <summary>Initializes a new instance of the <see cref="RemoveLocalizationAction"/> class.</summary>
        /// <param name="control">Control to act on.</param>
        /// <param name="key">Key to remove.</param>
        internal RemoveLocalizationAction(LocalizationControl control, string key) : base(control)
        {
            Debug.Assert(!string.IsNullOrEmpty(key), "!string.IsNullOrEmpty(key)");
            this._keyToRemove = key;
        }

        /// <summary>Implements the interface <see cref="AbstractUndoAction"/>.</summary>
        protected override void DoRedo()
        {
            // store texts
            List<LocalizationTextEntry> languageTextsRemoved = new List<LocalizationTextEntry>();
            foreach (var language in this.Localization.GetAllLanguages())
            {
                // get entry, make empty entry if entry is empty - and empty texts are not stored in the data model anyway
                var textEntry = language.GetTextEntry(this._keyToRemove);
                // Absent or fully empty entries are stored as empty ones so the array keeps one
                // slot per language.
                languageTextsRemoved.Add(textEntry == null || textEntry.CompletelyEmpty ? LocalizationTextEntry.CreateEmpty() : textEntry);

                // remove
                language.RemoveByKey(this._keyToRemove);
            }

            this._languageTextsRemoved = languageTextsRemoved.ToArray();

            // remove from model
            this.LocalizationModel.RemoveNodeByKey(this._keyToRemove);
        }

        /// <summary>Implements the interface <see cref="AbstractUndoAction"/>.</summary>
        protected override void DoUndo()
        {
            // prevent from providing a duplicate key
            Debug.Assert(!this.DoesAnyLanguageContainText(this._keyToRemove), "!DoesAnyLanguageContainText(_keyToRemove)");

            // add everywhere
            Debug.Assert(this._languageTextsRemoved.Length == Fun.Count<LocalizationLanguage>(this.Localization.GetAllLanguages()), "_languageTextsRemoved.Length == Fun.Count<LocalizationLanguage>(Localization.GetAllLanguages())");
            int index = 0;
            foreach (var language in this.Localization.GetAllLanguages())
            {
                // only add non-empty entries
                if (!this._languageTextsRemoved[index].CompletelyEmpty)
                {
                    language.AddTextEntry(this._keyToRemove, this._languageTextsRemoved[index]);
                }

                index++;
            }

            this.LocalizationModel.AddNode(new LocalizationControlNode(this.LocalizationModel, this._keyToRemove, this._languageTextsRemoved));

            // The node is appended at the end, after the input row, so a resort puts it back in
            // order.
            this.LocalizationControl.TriggerResortModel();
        }
    }
}
