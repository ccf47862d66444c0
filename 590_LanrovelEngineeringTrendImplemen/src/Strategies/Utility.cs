using System;
using System.Globalization;
using System.Windows.Forms;

namespace Lanrovel.Engineering.Trend.Implementation.Strategies
{
    /// <summary>
    /// Provides utility methods.
    /// </summary>
    public sealed class Utility
    {
        #region Constructor

        /// <summary>
        /// Private constructor: the class holds only static members and is never instantiated.
        /// </summary>
        private Utility()
        {
        }

        #endregion Constructor

        #region Internal Methods

        /// <summary>
        /// Transformation from string to double.
        /// </summary>
        /// <param name="val">Value being operated.</param>
        /// <returns>Converted double value.</returns>
        internal static double ParseToDouble(object val)
        {
            // Stays 0 when the text is empty or cannot be parsed, so a failed parse cannot be told
            // apart from a real zero.
            double result = 0;

            // if there is comma, convert it to dot.
            string valString = val.ToString();
            // val must not be null, because ToString is called before any check. Every comma
            // becomes a dot, so "1,5" gives 1.5, but "1,234.5" becomes "1.234.5", fails to parse
            // and yields 0.
            if (valString.Contains(","))
            {
                valString = valString.Replace(",", ".");
            }

            if (!string.IsNullOrEmpty(valString))
            {
                // try parsing
                bool parseSuccess = double.TryParse(valString, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out result);
                
                // if parse fails, check if the string contains max or min values.
                if (!parseSuccess)
                {
                    //Because if the string is nearer to MaxValue , it cannot be parsed even if its a valid one
                    bool isMaxOrMin = valString == "1.79769313486232E+308";
                    // .NET Framework prints double.MaxValue with 15 digits, and that text rounds
                    // above MaxValue, so it fails to parse and is mapped back here. The negative
                    // text below is handled the same way for MinValue.
                    if (isMaxOrMin)
                    {
                        return double.MaxValue;
                    }
                    
                    if (valString == "-1.79769313486232E+308")
                    {
                        return double.MinValue;
                    }
                }
            }

            return result;
        }

        #endregion Internal Methods
    }
}
