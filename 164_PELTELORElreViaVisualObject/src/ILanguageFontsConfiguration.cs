/*
 * Per-language font settings: enumerate them, add one by language name or as a full setting, then
 * test for, get or delete one language, or clear all.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    [ReleasedInterface("VisualObject", null, null)]
	public interface ILanguageFontsConfiguration
	{
		IEnumerable<ISingleLanguageFont> Configuration { get; }

		void AddLanguage(string stLanguage);

        void AddLanguage(ISingleLanguageFont LanguageFontSetting);
        
        bool ContainsLanguage(string stLanguage);

        ISingleLanguageFont GetLanguageSetting(string stLanguage);
		
        void DeleteLanguage(string stLanguage);

		void ClearConfiguration();
	}   
}
