/*
 * Holds the event data raised when a text key's localization changes. The shared base carries the
 * key. One subclass reports a single new text for one language, given by index. The other subclass
 * reports a newly added key with one text entry per language. All constructors assert that the key
 * and the payload are not null.
 */
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Localization
{
    internal abstract class LanguageEventArgsBase  : EventArgs
    {
        private string _key;

        internal LanguageEventArgsBase(string key)
        {
            Debug.Assert(key != null, "key != null");
            _key = key;
        }

        internal string Key
        {
            get
            {
                return _key;
            }
        }
    }

    internal class LanguageLocalizationModifiedEventArgs : LanguageEventArgsBase
    {
        private string _newLocalization;
        /// <summary>
        /// An index into the caller's own language ordering; nothing here checks its range.
        /// </summary>
        private int _langIndex;

        internal LanguageLocalizationModifiedEventArgs(string key, string newLocalization, int langIndex)
            : base(key)
        {
            Debug.Assert(newLocalization != null, "newLocalization != null");

            _newLocalization = newLocalization;
            _langIndex = langIndex;
        }

        internal string NewLocalization
        {
            get
            {
                return _newLocalization;
            }
        }

        internal int LanguageIndex
        {
            get
            {
                return _langIndex;
            }
        }
    }


    internal class LanguageLocalizationAddedEventArgs : LanguageEventArgsBase
    {
        /// <summary>
        /// The array passed in is stored as given, not copied. The sender and every handler
        /// therefore see the same array, and changes to its elements are visible to all of them.
        /// </summary>
        private LocalizationTextEntry[] _languageTexts;

        internal LanguageLocalizationAddedEventArgs(string key, LocalizationTextEntry[] languageTexts)
            : base(key)
        {
            Debug.Assert(languageTexts != null, "languageTexts != null");

            _languageTexts = languageTexts;
        }

        internal LocalizationTextEntry[] LanguageTexts
        {
            get
            {
                return _languageTexts;
            }
        }
    }
}
