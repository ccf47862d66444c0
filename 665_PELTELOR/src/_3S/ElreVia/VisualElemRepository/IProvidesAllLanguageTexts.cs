/*
 * Returns a dictionary of texts for a combined text id, plus the default language text as an out
 * parameter.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal interface IProvidesAllLanguageTexts
    {
        Dictionary<string, string> GetAllLanguageTexts(string combinedTextId, out string stDefaultLanguageText);
    }
}
