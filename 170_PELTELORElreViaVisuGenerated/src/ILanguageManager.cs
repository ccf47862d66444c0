/*
 * Declares language selection by a string and two text lookups, each keyed by a text list name and
 * an index string.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    [ReleasedInterface]
    [RegisterIdentifiers(
    registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_ILanguageManager)]
    public interface ILanguageManager 
    {
        void SetLanguage(string stLanguage);
	
        string GetText(string stTextList, string stTextIndex);
	
        string GetDefaultText(string stTextList, string stTextIndex);
    }
}
