/*
 * Adds a method that returns the language as a string, the read counterpart of SetLanguage in the
 * base interface.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    [ReleasedInterface]
    [RegisterIdentifiers(
    registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_ILanguageManager2)]
    public interface ILanguageManager2 : ILanguageManager
    {
        string GetLanguage();
    }
}
