using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// specialized version for interface entry Fonts of the 臂qual object.
    /// </summary>
	[ReleasedInterface("VisualObject", null, null)]
	public interface ILanguageFontsConfiguration2 : ILanguageFontsConfiguration
	{
        IAdditionalFontsForLanguage GetLanguageSettingWithAdditionalFonts(string stLanguage);

        IEnumerable<IAdditionalFontsForLanguage> GetAllLanguagesWithAllFonts { get; }

        /// <summary>
        /// Number of font rows shown in the display.
        /// </summary>
        short NumberDisplayedFontRows { get; set;}

        //for GetPostionText and GetContent-Methode for hidden text searching in hidden text LanguageFontText

        string GetPositionText(long nPosition);
        string GetContentString(ref long nPosition, ref int Length, bool bWord);
    }   
}
