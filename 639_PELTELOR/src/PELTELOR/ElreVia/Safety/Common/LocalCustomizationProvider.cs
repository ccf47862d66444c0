/*
 * Answers customization lookups with one fixed entry. Only the key DisableLanguageModelCache in
 * section ProjectLanguageModelProvider is reported as present, and its value is the boxed true.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Safety.Common
{
    [TypeGuid("{EE8B15FC-9719-49CC-9F3C-35D3CE42E43A}")]
    public class LocalCustomizationProvider : IOEMCustomizationProvider
    {
        #region IOEMCustomizationProvider Members

        public bool HasValue(string stSection, string stKey)
        {
            if (stSection == "ProjectLanguageModelProvider" && stKey == "DisableLanguageModelCache")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Matches HasValue: that one pair gives true and every other pair gives null, so callers
        /// must check for null before unboxing.
        /// </summary>
        public object GetValue(string stSection, string stKey)
        {
            if (stSection == "ProjectLanguageModelProvider" && stKey == "DisableLanguageModelCache")
                return true;
            else
                return null;
        }

        #endregion
    }
}
