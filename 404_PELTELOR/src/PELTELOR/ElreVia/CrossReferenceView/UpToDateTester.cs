using System.Collections.Generic;
namespace PELTELOR.ElreVia.CrossReferenceView
{
    /// <summary>
    /// Provides methods for creating <see cref="IUptoDateTest"/> interface implementations.
    /// </summary>
    public static class UpToDateTester
    {
        /// <summary>
        /// Creates an <see cref="IUptoDateTest"/> interface implementation that uses the precompile information condition to determine
        /// cross reference information completeness.
        /// </summary>
        internal static IUptoDateTest CreateDefaultUpToDateTest()
        {
            return new DefaultUpToDateTest();
        }

        internal static IUptoDateTest CreateUpToDateTestForStrings(string stSymbol)
        {
            // Without the early service the per-symbol tests could never force anything, so the
            // plain global-flag test is returned instead.
            if (APEnvironment.EarlyPrecompileCrossReferenceServiceOrNull == null)
                return CreateDefaultUpToDateTest();
            return new UpToDateTestForStrings(stSymbol);
        }

        /// <summary>
        /// The sequence is kept and enumerated later by the test, not copied here, so the caller
        /// must not change it meanwhile.
        /// </summary>
        internal static IUptoDateTest CreateUpToDateTestForSymbols(IEnumerable<SearchEntry> symbols)
        {
            if (APEnvironment.EarlyPrecompileCrossReferenceServiceOrNull == null)
                return CreateDefaultUpToDateTest();
            return new UpToDateTestForSymbols(symbols);
        }
    }
}
