using _3S.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.VisualElem.Trace.Common
{
    /// <summary>
    /// Wrapper class for <see cref="ITraceConfigurationUtilities"/> used for some conversion 
    /// functionalities. Wrapper class provides the same functions but with the other parameter structures.
    /// </summary>
    internal static class TraceConfigurationUtilitiesWrapper
    {
        #region Public operations
        #region Trace time parsing functions

        /// <summary>
        /// Yield duration as a string using the appropriate and the unique physical time unit.
        /// This method works in milliseconds.
        /// </summary>
        /// <param name="dTimeInMillis">Time to be converted to a string in milliseconds.</param>
        /// <param name="dTickDist">Tick distance between two adjacent tick marks.</param>
        /// <returns>Time duration as a string using the appropriate and the unique physical time unit.</returns>
        internal static string TimeToStr(double dTimeInMillis, double dTickDist)
        {
            // The utilities work in microseconds, so 2.5 ms becomes 2500 µs. dTickDist is converted
            // to microseconds in the same way.
            double dTimeInMicros = dTimeInMillis * 1000;
            return APEnvironment.TraceConfigurationUtilities.TimeToStr(dTimeInMicros, dTickDist * 1000);
        }

        /// <summary>
        /// Parses string in the format "number(physical time unit)". Physical time unit can be 
        /// in micro second or millisecond.
        /// </summary>
        /// <param name="stDuration">Time duration.</param>
        /// <param name="bMicroSeconds">
        /// Flag indicates whether the duration is in micro second or millisecond.
        /// </param>
        /// <param name="dDurationInMillisOrMicros">
        /// Parsed duration value in micro seconds or milliseconds correspondingly.
        /// </param>
        /// <returns>Indicator of the success of the parsing.</returns>
        internal static bool ParseDuration(string stDuration, bool bMicroSeconds, out double dDurationInMillisOrMicros)
        {
            double dParsedDurationInMicros = 0;
            bool bSuccess = APEnvironment.TraceConfigurationUtilities.ParseDuration(stDuration, 
                bMicroSeconds, out dParsedDurationInMicros);
            // The parsed value is taken as microseconds in both cases. For milliseconds it is
            // divided by 1000, so 1500 µs gives 1.5 ms.
            if (bMicroSeconds)
            {
                dDurationInMillisOrMicros = dParsedDurationInMicros;
            }
            else
            {
                dDurationInMillisOrMicros = dParsedDurationInMicros / 1000;
            }
            // On failure the out value still holds whatever the utilities returned, scaled as
            // above. Callers must check the result before using the value.
            return bSuccess;
        }
        
        #endregion
        #endregion
    }
}
