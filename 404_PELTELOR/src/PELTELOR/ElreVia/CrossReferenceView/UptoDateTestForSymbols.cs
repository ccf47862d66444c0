/*
 * Reports whether cross references for a set of search entries are available. Once precompile
 * information is not up to date and the delayed loader has stopped, the first IsUpToDate call
 * starts one task. That task forces variable and signature cross references entry by entry through
 * the early precompile service, and later calls report whether it has completed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    /// <summary>
    /// Implementor for the IUptoDateTest interface that uses the regular precompile information loading as condition.
    /// </summary>
    internal class UpToDateTestForSymbols : IUptoDateTest
    {
        private IEnumerable<SearchEntry> Symbols { get; }
        private Task Task { get; set; }

        internal UpToDateTestForSymbols(IEnumerable<SearchEntry> symbols)
        {
            this.Symbols = symbols;
        }

        /// <see cref="IUptoDateTest::IsUpToDate"/>
        public bool IsUpToDate()
        {
            if (APEnvironment.LanguageModelMgr.PrecompileInformationUpToDate)
                return true;
            else if (APEnvironment.LMServiceProvider.LanguageModelProviderService.DelayedLoaderWorking)
                return false;
            // The task is started once and never reset, and IsCompleted is also true for a faulted
            // task, so the test then reports up to date.
            if (this.Task == null)
                this.Task = ForceCrossReferences(Symbols);
            return this.Task.IsCompleted;
        }

        private static async Task ForceCrossReferences(IEnumerable<SearchEntry> symbols)
        {
            // Entries are forced one after another, each awaited before the next. An entry with
            // both ids forces its variable references and then its signature references, one with
            // only a signature forces just the latter, and one without a signature forces nothing.
            foreach (var entry in symbols)
            {
                if (entry.Signature != null && entry.Variable != null)
                {
                    await ForceVariableCrossReferences(entry.SignaturePrecompileId, entry.VariablePrecompileId);
                }
                if (entry.Signature != null)
                {
                    await ForceSignatureCrossReferences(entry.SignaturePrecompileId);
                }
            }
        }

        internal static async Task ForceVariableCrossReferences(int signaturePrecompileId, int variablePrecompileId)
        {
            if (APEnvironment.EarlyPrecompileCrossReferenceServiceOrNull != null)
            {
                await Task.Run(() =>
                {
                    APEnvironment.EarlyPrecompileCrossReferenceServiceOrNull.ForceVariableCrossReferences(signaturePrecompileId, variablePrecompileId);
                });
            }
        }
        internal static async Task ForceSignatureCrossReferences(int signaturePrecompileId)
        {
            if (APEnvironment.EarlyPrecompileCrossReferenceServiceOrNull != null)
            {
                await Task.Run(() =>
                {
                    APEnvironment.EarlyPrecompileCrossReferenceServiceOrNull.ForceSignatureCrossReferences(signaturePrecompileId);
                });
            }
        }
    }
}
