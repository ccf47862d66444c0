using System.Globalization;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem.Trace.Common
{
    /// <summary>
    /// Written from their callers (the record and variable settings of the trace configuration dialog): the trace
    /// configuration utilities' buffer duration and the conversions of a variable's warning limits, in the call forms
    /// those callers use, over the utilities' own IEC number parsing.
    /// </summary>
    internal static class TraceConfigurationUtilitiesExtensions
    {
        /// <summary>
        /// The time the samples of a buffer span in microseconds: one sample every n-th cycle of the task.
        /// </summary>
        internal static double BufferDurationMicros(this ITraceConfigurationUtilities utilities, uint nSamples, uint nEveryNCycles, ulong ulTaskCycleMicros)
        {
            return (double)nSamples * nEveryNCycles * ulTaskCycleMicros;
        }

        /// <summary>
        /// A warning limit given as an IEC number literal; bError tells that the text is none (the value is 0 then).
        /// </summary>
        internal static float ConvertFromIEC(this ITraceConfigurationUtilities2 utilities, string stValue, out bool bError)
        {
            double dValue;
            bError = !utilities.ParseIECToDouble(stValue, out dValue);
            return bError ? 0f : (float)dValue;
        }

        /// <summary>
        /// A warning limit as the number literal that ConvertFromIEC reads back (the limits are shown as LREAL values).
        /// </summary>
        internal static string ConvertToIEC(this ITraceConfigurationUtilities2 utilities, float fValue, TypeClass typeClass)
        {
            return fValue.ToString("R", CultureInfo.InvariantCulture);
        }
    }
}
