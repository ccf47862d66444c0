using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Resolves a combined text id to its text per language plus the default text.
    /// </summary>
    internal interface IProvidesAllLanguageTexts
    {
        Dictionary<string, string> GetAllLanguageTexts(string combinedTextId, out string stDefaultLanguageText);
    }
}
