/*
 * Undoable actions on the localization editor, each pairing a DoRedo with a DoUndo. They act on
 * the language data (Localization), the grid model (LocalizationModel) and the LocalizationControl
 * view. The removal actions record in redo what they are about to change, so that undo can rebuild
 * it: the cleared explicit texts per language index, or every entry of a removed language.
 * Selection actions store the selected keys and a focused key and column, and replay them through
 * the control. The undo of each removal assumes a matching redo has run first, and several steps
 * check this only with Debug.Assert.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Localization
{
    #region LocalizationControl: clear localization text and make empty

    /// <summary>
    /// Clears the explicit text of one key in every language while keeping each entry's base text,
    /// and puts the cleared texts back on undo.
    /// </summary>
    internal class RemoveExplicitTextsAction : AbstractLocalizationControlAction
    {
        private string _keyToClear;
        /// <summary>
        /// One slot per language, in GetAllLanguages order, holding the cleared text, null or
        /// String.Empty. String.Empty also marks a language that had no entry.
        /// </summary>
        private string[] _explicitTextsRemoved;
           
        internal RemoveExplicitTextsAction(LocalizationControl control, string key)
            :
            base(control)
        {
            Debug.Assert(!String.IsNullOrEmpty(key), "!string.IsNullOrEmpty(key)");
            _keyToClear = key;
        }

        #region implementation of abstract methods

        protected override void DoRedo()
        {
            List<string> explicitTexts = new List<string>();

            LocalizationControlNode node = LocalizationModel.FindNodeByKey(_keyToClear);
            Debug.Assert(node != null, "node != null");

            int languageIndex = 0;
            foreach (LocalizationLanguage lang in Localization.GetAllLanguages())
            {
                LocalizationTextEntry entry = lang.GetTextEntry(_keyToClear);
                if (entry != null)
                {
                    // Records what undo must rebuild: the entry's Text, or, for an empty entry,
                    // String.Empty if its base is empty and null otherwise.
                    explicitTexts.Add(entry.Empty ? (entry.BaseEmpty ? String.Empty : null) : entry.Text);

                    // The replacement keeps BaseText and drops the explicit text, using
                    // String.Empty instead of null when the base is empty. Example with two
                    // languages, where the first has Text "abc" and the second has no entry: the
                    // array becomes ["abc", ""] and only the first language changes.
                    LocalizationTextEntry newEntry = new LocalizationTextEntry(entry.BaseEmpty ? String.Empty : null, entry.BaseText);
                    lang.ReplaceEntry(_keyToClear, newEntry);
                    UpdateNodeWithEntry(node, languageIndex, newEntry);
                }
                else
                {
                    explicitTexts.Add(String.Empty);
                }
                languageIndex++;
            }

            // Overwritten on every redo, so a repeated redo records the state present at that
            // moment.
            _explicitTextsRemoved = explicitTexts.ToArray();
        }

        protected override void DoUndo()
        {
            // Slots are matched to languages by position, so the languages must be enumerated in
            // the same order and count as during redo.
            Debug.Assert(_explicitTextsRemoved.Length == Fun.Count<LocalizationLanguage>(Localization.GetAllLanguages()),
                "_languageTextsRemoved.Length == Fun.Count<LocalizationLanguage>(Localization.GetAllLanguages())");

            LocalizationControlNode node = LocalizationModel.FindNodeByKey(_keyToClear);
            Debug.Assert(node != null, "node != null");

            int languageIndex = 0;
            foreach (LocalizationLanguage lang in Localization.GetAllLanguages())
            {
                LocalizationTextEntry oldEntry = lang.GetTextEntry(_keyToClear);
                if (oldEntry != null)
                {
                    // Rebuilds the entry from the recorded text and the entry's current BaseText;
                    // in the example above, the first language gets "abc" back.
                    LocalizationTextEntry newEntry = new LocalizationTextEntry(_explicitTextsRemoved[languageIndex], oldEntry.BaseText);

                    lang.ReplaceEntry(_keyToClear, newEntry);
                    UpdateNodeWithEntry(node, languageIndex, newEntry);
                }
                else if (_explicitTextsRemoved[languageIndex] != String.Empty)
                {
                    // A language without an entry gets one only when its slot is not String.Empty,
                    // and the new entry has no base text. In the example, the second language
                    // stays without an entry.
                    LocalizationTextEntry entry = new LocalizationTextEntry(_explicitTextsRemoved[languageIndex], null);
                    lang.AddTextEntry(_keyToClear, entry);
                    UpdateNodeWithEntry(node, languageIndex, entry);
                }
                ++languageIndex;
            }
        }

        /// <summary>
        /// Writes the entry into the node's column for that language index, then refreshes that
        /// key's row in the control.
        /// </summary>
        private void UpdateNodeWithEntry(LocalizationControlNode node, int languageIndex, LocalizationTextEntry entry)
        {
            Debug.Assert(node != null, "node != null");
            Debug.Assert(entry != null, "entry != null");
            node.SetTextEntry(languageIndex, entry);
            LocalizationControl.RefreshNodeByKey(_keyToClear);
        }

        #endregion
    }

    /// <summary>
    /// Empties the model's empty node on redo and fills it again on undo from the texts given at
    /// construction. Those texts must therefore be the node's contents before the first redo.
    /// </summary>
    internal class ClearEmptyNodeAction : AbstractLocalizationControlAction
    {
        private LocalizationTextEntry[] _languageTexts;

        internal ClearEmptyNodeAction(LocalizationControl control, LocalizationTextEntry[] languageTexts)
            : base(control)
        {
            Debug.Assert(languageTexts != null, "languageTexts != null");
            // Keeps the array returned by CloneArray rather than the caller's array.
            _languageTexts = LocalizationTextEntry.CloneArray(languageTexts);
        }

        protected override void DoRedo()
        {
            // Each direction ends with RefreshEmptyNode so the control shows the changed node.
            LocalizationModel.ClearEmptyNode();
            LocalizationModel.RefreshEmptyNode();
        }

        protected override void DoUndo()
        {
            LocalizationModel.FillEmptyNode(_languageTexts);
            LocalizationModel.RefreshEmptyNode();
        }
    }

    #endregion LocalizationControl: clear localization text and make empty

    #region LocalizationControl: selection and focus

    /// <summary>
    /// Stores a selection as node keys plus a focused key and column, and replays it through the
    /// control; a column of -1 means no focus.
    /// </summary>
    internal abstract class LocalizationSelectAndFocusActionBase : AbstractLocalizationControlAction
    {
        protected List<string> _selectedKeys = new List<string>();
        protected string _focusedNodeKey;
        protected int _focusedColumn;
        /// <summary>
        /// When true, redo does nothing and only undo replays the stored state.
        /// </summary>
        private bool _forUndoOnly;

        internal LocalizationSelectAndFocusActionBase(LocalizationControl control, bool forUndoOnly)
            :
            base(control)
        {
            _forUndoOnly = forUndoOnly;
        }

        protected override void DoUndo()
        {
            Replay();
        }

        protected override void DoRedo()
        {
            if (!_forUndoOnly)
                Replay();
        }

        /// <summary>
        /// Lets callers change the column that replay will focus after the action is built.
        /// </summary>
        internal int FocusedColumn
        {
            get { return _focusedColumn; }
            set { _focusedColumn = value; }
        }

        /// <summary>
        /// Selects first, then focuses only when a key is stored and the column is not -1;
        /// otherwise only the selection is applied.
        /// </summary>
        private void Replay()
        {
            LocalizationControl.SelectNodesByKeys(_selectedKeys);
            if (_focusedNodeKey != null && _focusedColumn != -1)
                LocalizationControl.FocusNodeByKey(_focusedNodeKey, _focusedColumn);
        }
    }

    /// <summary>
    /// Takes its snapshot in the constructor, so it must be created before the change it is meant
    /// to undo.
    /// </summary>
    internal class LocalizationCaptureSelectionAndFocusUndoAction : LocalizationSelectAndFocusActionBase
    {
        internal LocalizationCaptureSelectionAndFocusUndoAction(LocalizationControl control, bool forUndoOnly)
            :
            base(control, forUndoOnly)
        {
            Capture();
        }

        /// <summary>
        /// Clears the list first so only the currently selected nodes are kept. With no focused
        /// node, the key becomes null and the column -1, and replay then restores only the
        /// selection.
        /// </summary>
        private void Capture()
        {
            _selectedKeys.Clear();
            foreach (LocalizationControlNode node in LocalizationControl.SelectedLocalizationNodes)
            {
                _selectedKeys.Add(node.Key);
            }

            LocalizationControlNode focusedNode;
            int focusedColumn;
            if (LocalizationControl.GetFocusedNode(out focusedNode, out focusedColumn))
            {
                _focusedNodeKey = focusedNode.Key;
                _focusedColumn = focusedColumn;
            }
            else
            {
                _focusedNodeKey = null;
                _focusedColumn = -1;
            }
        }


    }

    /// <summary>
    /// Selects the given keys and focuses keyToFocus in column 0 on both redo and undo, because
    /// forUndoOnly is false.
    /// </summary>
    internal class LocalizationSelectExplicitNodesAction : LocalizationSelectAndFocusActionBase
    {
        internal LocalizationSelectExplicitNodesAction(LocalizationControl control, IEnumerable<string> keysToSelect, string keyToFocus)
            :
            base(control, false)
        {
            _focusedNodeKey = keyToFocus;
            // Copies the keys into a new list that replaces the base's initial empty list, so
            // later changes to the caller's sequence are not seen.
            _selectedKeys = new List<string>(keysToSelect);
            _focusedColumn = 0;
        }
    }

    #endregion LocalizationControl: selection and focus

    #region LocalizationControl: add/remove language
    /// <summary>
    /// Adds a language on redo, optionally copying the texts of an existing language into it, and
    /// removes it again on undo.
    /// </summary>
    internal class AddLanguageAction : AbstractLocalizationControlAction
    {
        private string _newLangName;
        private string _optCopyTextsFrom;

        internal AddLanguageAction(LocalizationControl control, string newLangName, string optCopyTextsFrom) : base(control)
        {
            Debug.Assert(newLangName != null, "newLangName != null");
            _newLangName = newLangName;
            _optCopyTextsFrom = optCopyTextsFrom;
        }

        protected override void DoUndo()
        {
            // Removing the language from both Localization and the model also discards any texts
            // copied in by redo, so nothing else needs to be stored.
            Localization.RemoveLanguage(_newLangName);
            LocalizationModel.RemoveLanguage(_newLangName);
        }

        protected override void DoRedo()
        {
            LocalizationLanguage newLang = Localization.AddLanguage(_newLangName);
            Debug.Assert(newLang != null, "newLang != null");
            // The model returns the column index where this language's texts are then written into
            // each node.
            int newLangIndex = LocalizationModel.AddLanguage(_newLangName);
            Debug.Assert(newLangIndex >= 0 && newLangIndex < LocalizationModel.ColumnCount - 1, "newLangIndex >= 0 && newLangIndex < LocalizationModel.ColumnCount + 1");

            // With a source name, every entry of that language is copied through FromTextOrEmpty
            // into the new language, its node column and the view. The source is found by exact
            // Language string match and must exist.
            if (_optCopyTextsFrom != null)
            {
                LocalizationLanguage langBase = Fun.Find<LocalizationLanguage>(delegate(LocalizationLanguage lang) { return lang.Language == _optCopyTextsFrom;}, Localization.GetAllLanguages());
                Debug.Assert(langBase != null, "langBase != null");

                foreach (KeyValuePair<string, LocalizationTextEntry> kvp in langBase.GetAllTextEntries())
                {
                    LocalizationTextEntry newEntry = LocalizationTextEntry.FromTextOrEmpty(kvp.Value);

                    newLang.AddTextEntry(kvp.Key, newEntry);
                    LocalizationControlNode node = LocalizationModel.FindNodeByKey(kvp.Key);
                    Debug.Assert(node != null, "node != null");
                    node.SetTextEntry(newLangIndex, newEntry);

                    LocalizationControl.RefreshNodeByKey(kvp.Key);
                }
            }
        }
    }

    /// <summary>
    /// Removes a language on redo after saving all its entries, and re-adds the language with those
    /// entries on undo.
    /// </summary>
    internal class RemoveLanguageAction : AbstractLocalizationControlAction
    {
        private string _language;
        private Dictionary<string, LocalizationTextEntry> _dictTexts;

        internal RemoveLanguageAction(LocalizationControl control, string language) : base(control)
        {
            Debug.Assert(language != null, "language != null");
            _language = language;
        }

        protected override void DoUndo()
        {
            // Requires a prior redo; undo then re-adds the language at whatever column the model
            // returns and restores every saved entry into the language, its node and the view.
            Debug.Assert(_dictTexts != null, "_dictTexts != null");

            LocalizationLanguage newLang = Localization.AddLanguage(_language);
            Debug.Assert(newLang != null, "newLang != null");
            int newLangIndex = LocalizationModel.AddLanguage(_language);
            Debug.Assert(newLangIndex >= 0 && newLangIndex < LocalizationModel.ColumnCount - 1, "newLangIndex >= 0 && newLangIndex < LocalizationModel.ColumnCount + 1");

            foreach (KeyValuePair<string, LocalizationTextEntry> kvp in _dictTexts)
            { 
                newLang.AddTextEntry(kvp.Key, kvp.Value);
                LocalizationControlNode node = LocalizationModel.FindNodeByKey(kvp.Key);
                Debug.Assert(node != null, "node != null");
                node.SetTextEntry(newLangIndex, kvp.Value);

                LocalizationControl.RefreshNodeByKey(kvp.Key);
            }
        }

        protected override void DoRedo()
        {
            LocalizationLanguage lang = Fun.Find<LocalizationLanguage>(delegate(LocalizationLanguage test) { return test.Language == _language;}, Localization.GetAllLanguages());
            Debug.Assert(lang != null, "lang != null");

            // The snapshot must be taken before removal, since removal discards the language's
            // entries; each redo builds a new dictionary of the entries present at that time.
            _dictTexts = new Dictionary<string,LocalizationTextEntry>();
            foreach (KeyValuePair<string, LocalizationTextEntry> kvp in lang.GetAllTextEntries())
            {
                _dictTexts.Add(kvp.Key, kvp.Value);
            }
            
            Localization.RemoveLanguage(_language);
            LocalizationModel.RemoveLanguage(_language);
        }
    }

    #endregion LocalizationControl: add/remove language

}
