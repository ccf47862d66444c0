using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace VisuUtilities
{
    /// <summary>
    /// eine Instanz dieser Klasse prüft IEC-Werte aus einem entsprechenden String.
    /// </summary>
    internal class IECValueChecker
    {
        /// <summary>
        /// Instanziert eine Instanz                        
        /// </summary>
        /// <param name="lmm">Der Language Model Manager</param>
        internal IECValueChecker(ILanguageModelManager21 lmm)
        {
            Debug.Assert(lmm != null, "lmm != null");

            // The converter is fetched once and reused for every check.
            _converterFromIEC = lmm.GetConverterFromIEC();
        }

        /// <summary>
        /// Prüft ob in einem IEC-String ein TIME/TIME_OF_DAY Literal steckt.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns><code>true</code>, wenn der Wert eine gültige Dauer ist, sonst <code>false</code></returns>
        internal bool IsValidDuration(string value)
        {
            // Only a FormatException means invalid. Any other exception from the converter reaches
            // the caller. Whatever GetDuration accepts counts as valid.
            try
            {
                _converterFromIEC.GetDuration(value);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        private readonly IConverterFromIEC _converterFromIEC;
    }
}
