using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// The implementation of symbol-relevant calculations from LanguageModel.dll
    /// </summary>
    [ReleasedInterface]
    public interface ISymbolConfigObject10 : ISymbolConfigObject9
    {
        /// <summary>
        /// The content features currently used from LanguageModel.dll
        /// </summary>
        SymbolConfigContentFeatureFlags ContentFeatureFlags { get; set; }

        /// <summary>
        /// Computes the EffectiveContentFeatureFlags.
        /// Depending on the AvailableContentFeatureFlags the ContentFeatureFlags are really used, except for symbol config checksums.
        /// </summary>
        SymbolConfigContentFeatureFlags EffectiveContentFeatureFlags { get; }
    }
}
