/*
 * Serializable record of one text key together with its localized string for each language name.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Localization
{
    [Serializable]
    public class ClipboardLocalizationEntry
    {
        /// <summary>
        /// Leaves both fields null, so Key and Language2Localizations return null for an instance
        /// built this way.
        /// </summary>
        public ClipboardLocalizationEntry()
        {}


        public ClipboardLocalizationEntry(string key, Dictionary<string,string> dictLang2Localization)
        {
            System.Diagnostics.Debug.Assert(key != null, "key != null");
            System.Diagnostics.Debug.Assert(dictLang2Localization != null, "dictLang2Localization != null");

            _key = key;
            // The dictionary is stored by reference, not copied. Later changes made through the
            // caller's reference, or through Language2Localizations, show up in this entry.
            _dictLang2Localization = dictLang2Localization;
        }


        public string Key
        {
            get
            {
                return _key;
            }
        }


        public Dictionary<string,string> Language2Localizations
        {
            get
            {
                return _dictLang2Localization;
            }
        }


        #region Serialized fields

        private string _key;

        /// <summary>
        /// language => localized string
        /// </summary>
        private Dictionary<string,string> _dictLang2Localization;

		#endregion
    }
}
