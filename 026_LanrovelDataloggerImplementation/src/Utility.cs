using System.Globalization;

namespace Lanrovel.Datalogger.Implementation.Strategies
{
    /// <summary>
    /// Parsing helpers for the values read from configuration files.
    /// </summary>
    internal static class Utility
    {
        /// <summary>
        /// Parses a number written with a dot or a comma; text that does not parse gives 0, except the
        /// printed double.MaxValue/MinValue, which round beyond the range and are mapped back.
        /// </summary>
        internal static double ParseToDouble(object val)
        {
            double result = 0;
            string valString = val.ToString().Replace(",", ".");
            if (!string.IsNullOrEmpty(valString) && !double.TryParse(valString, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out result))
            {
                if (valString == "1.79769313486232E+308")
                {
                    return double.MaxValue;
                }

                if (valString == "-1.79769313486232E+308")
                {
                    return double.MinValue;
                }
            }

            return result;
        }
    }
}
