/*
 * Reports whether cross references for one symbol string are available. The first time they are
 * not, it starts a background task that forces them through the early precompile service, and
 * later calls report whether that task has finished.
 */
using System;
using System.Threading.Tasks;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    /// <summary>
    /// Implementor for the IUptoDateTest interface that uses the regular precompile information loading as condition.
    /// </summary>
    internal class UpToDateTestForStrings : IUptoDateTest
    {
        private string Symbol { get; }
        private Task Task { get; set; }

        internal UpToDateTestForStrings(string stSymbol)
        {
            this.Symbol = stSymbol;
        }

        #region IUptoDateTest Members

        /// <see cref="IUptoDateTest.IsUpToDate"/>
        public bool IsUpToDate()
        {
            // Complete precompile information means up to date at once, and while the delayed
            // loader is still working the test waits without starting anything.
            if (APEnvironment.LanguageModelMgr.PrecompileInformationUpToDate)
                return true;
            else if (APEnvironment.LMServiceProvider.LanguageModelProviderService.DelayedLoaderWorking)
                return false;
            // The forcing task starts at most once per instance, and later calls only check
            // whether it has completed.
            if (this.Task == null)
                this.Task = ForceSymbolCrossReferences(this.Symbol);
            return this.Task.IsCompleted;
        }

        internal static async Task ForceSymbolCrossReferences(string stSymbol)
        {
            if (APEnvironment.EarlyPrecompileCrossReferenceServiceOrNull != null)
            {
                await Task.Run(() =>
                {
                    APEnvironment.EarlyPrecompileCrossReferenceServiceOrNull.ForceSymbolCrossReferences(stSymbol);
                });
            }
        }
        #endregion
    }
}
