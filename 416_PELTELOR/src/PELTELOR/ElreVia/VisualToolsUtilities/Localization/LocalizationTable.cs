/*
 * Maps each language name to a LocalizationLanguage and answers text lookups through it. Lookups
 * return the entry's EffectiveText, or null when the language or key is missing. Current-culture
 * lookups resolve the language through the injected ILocalizationLanguages, trying the specific
 * name before the neutral name. MergeWithBase pulls content in from a base table, and
 * RemoveBaseOnlyContent strips it out again.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;


namespace PELTELOR.ElreVia.VisualToolsUtilities.Localization
{
	public class LocalizationTable
	{
		#region c'tors

		public LocalizationTable(ILocalizationLanguages localizationLanguages)
		{
			_localizationLanguages = localizationLanguages;
		}
		#endregion


		#region public methods
        
        public LocalizationLanguage AddLanguage(string stLang)
		{
			if (stLang == null)
				throw new ArgumentNullException("stLang");
			
			// Language names must be unique. Adding the same name a second time throws
			// LocalizationException with the formatted DuplicateLanguage message instead of
			// replacing the existing language.
			if (_dictLang2LocalizationTable.ContainsKey(stLang))
                throw new LocalizationException(string.Format(global::PELTELOR.ElreVia.VisualToolsUtilities.Properties.Resources.DuplicateLanguage, stLang));
			
			LocalizationLanguage language = new LocalizationLanguage(stLang);
			_dictLang2LocalizationTable.Add(stLang, language);
			return language;
		}

		public string GetLocalizedText(string stLang, string stKey)
		{
			if (stLang == null)
				throw new ArgumentNullException("stLang");
			if (stKey == null)
				throw new ArgumentNullException("stKey");

			LocalizationLanguage  localizationLanguage;
			// An unknown language yields null rather than an exception, as does an unknown key
			// below.
			if (!_dictLang2LocalizationTable.TryGetValue(stLang, out localizationLanguage))
				return null;
			
			LocalizationTextEntry textEntry = localizationLanguage.GetTextEntry(stKey);
			if (textEntry == null)
				return null;

			return textEntry.EffectiveText;
		}

		public string GetLocalizedTextForCurrentCulture(string stKey)
		{
			if (stKey == null)
				throw new ArgumentNullException("stKey");

			LocalizationLanguage  lang = GetLanguageForCurrentCulture();

			if (lang == null)
				return null;

            System.Diagnostics.Debug.Assert(lang != null, "lang != null");

			LocalizationTextEntry textEntry = lang.GetTextEntry(stKey);
			if (textEntry == null)
				return null;

			return textEntry.EffectiveText;		
		}

		public IEnumerable<LocalizationLanguage> GetAllLanguages()
		{
			// Copies the dictionary into a SortedList, so languages come back ordered by name with
			// the default string comparer. Because the result is a separate copy, callers may add
			// or remove languages while iterating it.
			SortedList<string, LocalizationLanguage> sortedLanguages = new SortedList<string, LocalizationLanguage>(_dictLang2LocalizationTable);
			return sortedLanguages.Values;
		}

        public LocalizationLanguage GetLanguageForCurrentCulture()
        {
			LocalizationLanguage  lang;
			// Falls back from the specific culture name to the neutral one. For example, with
			// SpecificLanguage "de-CH" absent and NeutralLanguage "de" present, the "de" language
			// is returned. If neither is present, TryGetValue leaves lang null.
			if (!_dictLang2LocalizationTable.TryGetValue(_localizationLanguages.SpecificLanguage, out lang))
			{
				_dictLang2LocalizationTable.TryGetValue(_localizationLanguages.NeutralLanguage, out lang);
            }

            return lang;
        }

        public ILocalizationTableMergeable GetLocalizationTableForCurrentCulture()
        {
            LocalizationLanguage lang = GetLanguageForCurrentCulture();
            // When no language matches, an EmptyLocalizationTable is returned instead of null, so
            // every key comes back as itself.
            if (lang != null)
                return lang.GetLocalizationTable();
            else
                return new EmptyLocalizationTable();
        }
        #endregion


        #region internal

        internal void RemoveLanguage(string name)
        {
            _dictLang2LocalizationTable.Remove(name);
        }

        #endregion


        #region local merging

        public void MergeWithBase(LocalizationTable baseLocalization)
        {
            System.Diagnostics.Debug.Assert(baseLocalization != null, "baseLocalization != null");

            // Languages missing here get a fresh LocalizationLanguage, which is merged from the
            // base and added. Languages present in both tables are collected and merged in the
            // second loop. Languages that exist only in this table are left untouched.
            List<LocalizationLanguage> lstToBeMerged = new List<LocalizationLanguage>();
            foreach (LocalizationLanguage languageBase in baseLocalization.GetAllLanguages())
            {
                if (!_dictLang2LocalizationTable.ContainsKey(languageBase.Language))
                {
                    LocalizationLanguage languageNew = new LocalizationLanguage(languageBase.Language);
                    languageNew.MergeWithBase(languageBase);
                    _dictLang2LocalizationTable.Add(languageBase.Language, languageNew);
                }
                else
                {
                    lstToBeMerged.Add(languageBase);
                }
            }

            foreach (LocalizationLanguage languageBase in lstToBeMerged)
            {
                LocalizationLanguage languageExisting;
                _dictLang2LocalizationTable.TryGetValue(languageBase.Language, out languageExisting);
                System.Diagnostics.Debug.Assert(languageExisting != null, "languageExisting != null");
                languageExisting.MergeWithBase(languageBase);
            }
        }

        
        /// <summary>
        /// To be used for "save new base".
        /// </summary>
        public void RemoveBaseOnlyContent()
        {
            // Names are collected first and removed after the loop, because removing from the
            // dictionary while enumerating its Values would throw InvalidOperationException. A
            // language is dropped only when stripping its base content leaves it Empty.
            List<string> lstToRemove = new List<string>();

            foreach (LocalizationLanguage language in _dictLang2LocalizationTable.Values)
            {
                language.RemoveBaseOnlyContent();
                if (language.Empty)
                    lstToRemove.Add(language.Language);
            }

            foreach (string lang in lstToRemove)
            {
                _dictLang2LocalizationTable.Remove(lang);
            }
        }

        #endregion


        private class EmptyLocalizationTable : ILocalizationTableMergeable, ILocalizationTableGAC
        {
            public string GetLocalizedText(string stKey, out bool bLocalized)
            {
                if (stKey == null)
                    throw new ArgumentNullException("stKey");

                // Reports "not localized" and returns the key itself; for example, "Save" yields
                // "Save" with bLocalized false.
                bLocalized = false;
                return stKey;
            }

            public string GetLocalizedText(string stKey)
            {
                bool dummy;
                return GetLocalizedText(stKey, out dummy);
            }

            public ILocalizationTableMergeable MergedClone(ILocalizationTableMergeable optExtensionTexts)
            {
                // Merging into an empty table yields a clone of the extension texts, made with no
                // further extension. Without extension texts, another empty table results.
                if (optExtensionTexts == null)
                    return new EmptyLocalizationTable();
                else
                    return optExtensionTexts.MergedClone(null);
            }


            public IEnumerable<string> TextKeys
            {
                get
                {
                    yield break;
                }
            }
        }


		#region private fields

		private Dictionary<string, LocalizationLanguage>	_dictLang2LocalizationTable = new Dictionary<string, LocalizationLanguage>();
		private ILocalizationLanguages                      _localizationLanguages;

		#endregion
	}
}
