using Lanrovel.Datalogger.Core.Properties;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace Lanrovel.Datalogger.Core.HelperClasses
{
    /// <summary>
    ///  class to used general functions
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Written by every GetValue call and read by GetValueWithUnit and EngUnit, so the prefix
        /// always belongs to the last value scaled by GetValue; concurrent callers share it.
        /// </summary>
        private static string engUnit = String.Empty;
        
        /// <summary>
        /// Get engineering value with unit
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>string engineering value with unit</returns>
        public static string GetValueWithUnit(double value)
        {
            // GetValue runs before engUnit is read, because the left operand of the concatenation
            // is evaluated first, so the prefix matches this value.
            return (GetValue(value)).ToString(CultureInfo.InvariantCulture) + engUnit;
        }

        /// <summary>
        /// Gets the Eng Unit.
        /// </summary>
        /// <value>The Eng Unit.</value>
        public static string EngUnit
        {
            get
            {
                return engUnit;
            }
        }

        /// <summary>
        /// GetValue return the engineering value 
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>double engineering value</returns>
        public static double GetValue(double value)
        {
            int intE = 0, intM = 0;
            double d = 0, dm = 0;
            double dAbsoluteValue = Math.Abs(value);

            // Zero would never leave the multiply loop, so it returns unchanged and engUnit keeps
            // the prefix from the previous call.
            if (value == 0)
                return value;

            // Scales up in steps of 1000 until the magnitude reaches 1, e.g. 0.0047 becomes 4.7
            // with intE -3 and prefix "m".
            if (dAbsoluteValue < 1)
            {
                while (Math.Abs(value) < 1)
                {
                    value *= 1000;
                    intE -= 3;
                }
            }
            else if (dAbsoluteValue > 1)
            {
                dm = value;

                // Shifts one decimal place per pass while the rounded copy still prints the same
                // as the scaled value, so intM counts the trailing zero digits of a whole number;
                // a value with a fraction part stops after one pass.
                while (Convert.ToString(dm, CultureInfo.InvariantCulture) == Convert.ToString(value, CultureInfo.InvariantCulture) && Math.Abs(value) > 1)
                {
                    // Math.Round defaults to banker's rounding, so dm can drift from value and end
                    // the loop early on non-integers.
                    dm = Math.Round(dm / 10);
                    value /= 10;
                    intM++;
                }

                // intM / 3 is already integer division; intE is intM rounded down to a multiple of
                // three, e.g. 45000 gives intM 3, intE 3, value 45 with prefix "k".
                intE = Convert.ToInt32(intM / 3) * 3;
                d = Math.Abs(intM - intE);
                // Puts back the one or two digit shifts that did not make a full power of three,
                // e.g. 450000 gives intM 4, intE 3, d 1, value 4.5 times 10 equals 45, then "k"
                // would read 45k instead of 450k.
                value *= (Math.Pow(10, d));
            }
            else if (dAbsoluteValue == 1)
            {
                intE = 0;
            }

            if (intE == 0)
                engUnit = "";
            else if (intE == 3)
                engUnit = "k";
            else if (intE == 6)
                engUnit = "M";
            else if (intE > 6)
            {
                // Beyond mega, the extra powers are folded back into the value so "M" stays the
                // largest prefix, e.g. intE 9 multiplies by 1000.
                value *= Math.Pow(10, intE - 6);
                engUnit = "M";
            }
            else if (intE == -3)
                engUnit = "m";
            else if (intE == -6)
                engUnit = "µ";
            else if (intE == -9)
                engUnit = "n";
            else if (intE == -12)
                engUnit = "p";
            else if (intE < -12)
            {
                // Below pico, the extra negative powers shrink the value so "p" stays the smallest
                // prefix, e.g. intE -15 divides by 1000.
                value *= Math.Pow(10, intE + 12);
                engUnit = "p";
            }
            return value;
        }

        /// <summary>
        /// Get Engineering value for string
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Theengineering value</returns>
        public static string GetEng(double value)
        {
            return Utility.GetEngineeringValue(value);
        }

        /// <summary>
        /// Gets the engineering value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>the engeneering value</returns>
        public static string GetEngineeringValue(double value)
        {
            int intE = 0;
            string strEngUnit = string.Empty;
            int intM = 0;
            double d = 0;
            double dAbsoluteValue = 0;

            // Zero skips scaling and stays at intE 0, so it prints with no prefix.
            if (value != 0)
            {
                if (Math.Abs(value) < 1)
                {
                    while (Math.Abs(value) < 1)
                    {
                        value *= 1000;
                        intE -= 3;
                    }
                }
                else if (Math.Abs(value) > 1)
                {
                    dAbsoluteValue = value;

                    // Same trailing-zero count as in GetValue, kept locally so this method leaves
                    // the shared engUnit untouched.
                    while (dAbsoluteValue.ToString(CultureInfo.InvariantCulture) == value.ToString(CultureInfo.InvariantCulture) && Math.Abs(value) > 1)
                    {
                        dAbsoluteValue = Math.Round(dAbsoluteValue / 10);
                        value /= 10;
                        intM++;
                    }

                    intE = Math.Abs(intM / 3) * 3;
                    d = Math.Abs(intM - intE);
                    value *= Math.Pow(10, d);
                }
                else if (Math.Abs(value) == 1)
                {
                    intE = 0;
                }
            }

            if (intE <= 6 && intE >= -12)
            {
                if (intE == 6)
                {
                    strEngUnit = "M";
                }
                else if (intE == 3)
                {
                    strEngUnit = "k";
                }
                else if (intE == 0)
                {
                    strEngUnit = "";
                }
                else if (intE == -3)
                {
                    strEngUnit = "m";
                }
                else if (intE == -6)
                {
                    strEngUnit = "µ";
                }
                else if (intE == -9)
                {
                    strEngUnit = "n";
                }
                else if (intE == -12)
                {
                    strEngUnit = "p";
                }
            }
            else
            {
                if (intE > 6)
                {
                    value *= Math.Pow(10, intE - 6);
                    strEngUnit = "M";
                }
                else if (intE < -12)
                {
                    value *= Math.Pow(10, intE + 12);
                    strEngUnit = "p";
                }
            }

            // Formats with the current culture, unlike GetValueWithUnit, so the decimal separator
            // follows the thread culture.
            String engValue = value.ToString() + strEngUnit;
            return engValue;
        }

        /// <summary>
        /// Get rounded value
        /// </summary>
        /// <param name="userDivY">The factor.</param>
        /// <param name="digits">The digits.</param>
        public static double GetRoundedValue(double userDivY, double digits)
        {
            if (digits > 1)
            {
                // Log2 of the step bounds the decimal places to keep after dividing back, capped
                // at 15, the most Math.Round accepts.
                int digit = Convert.ToInt32(Math.Ceiling(Math.Log(digits, 2))) + 1;
                if (digit > 15)
                    digit = 15;

                // Rounds to the nearest multiple of 1/digits, e.g. 2.37 with digits 4 gives
                // round(9.48) = 9, then 9 / 4 = 2.25.
                double dValue = Math.Round((Math.Round(userDivY * digits, MidpointRounding.AwayFromZero) / (digits)), digit);
                return dValue;
            }
            else if (digits == 0)
            {
                return (Math.Round(userDivY, MidpointRounding.AwayFromZero));
            }
            else if (digits < 1)
            {
                // For a step below one, rounds to as many decimals as the step needs, e.g. 0.05
                // needs 2.
                int digit = NumberOfAfterCommaDigits(digits);

                if (digit > 15)
                    digit = 15;

                return (Math.Round(userDivY, digit, MidpointRounding.AwayFromZero));
            }
            // Reached when digits is exactly 1 or NaN; the value is returned unrounded.
            return userDivY;
        }

        /// <summary>
        /// Figures out the number of after comma digits to keep.
        /// </summary>
        /// <param name="dblValue">Value</param>
        /// <returns>Number of after comma digits to keep</returns>
        private static int NumberOfAfterCommaDigits(double dblValue)
        {
            const double Multiplicator = 10;
            int i = 0;

            if (dblValue == 0)
            {
                return 0;
            }

            // Counts decimal shifts until the value reaches at least 1, e.g. 0.05 gives 0.5 then
            // 5, so 2. A negative input gives 1 because the loop body runs once.
            do
            {
                i++;
                dblValue *= Multiplicator;
            } while (dblValue < 1);
            return i;
        }

        /// <summary>
        /// To get a user Value between UserHighValue and UserLowValue for any engineering 
        /// value between -2^63 and 2^63.
        /// </summary>
        /// <param name="dOldLowLimit">The old low limit.</param>
        /// <param name="dOldHighLimit">The old high limit.</param>
        /// <param name="dNewLowLimit">The new low limit.</param>
        /// <param name="dNewHighLimit">The new high limit.</param>
        /// <param name="dValue">The value.</param>
        /// <returns>Value between -2^63 and 2^63.</returns>
        internal static double TransformInternInUser(double dOldLowLimit, double dOldHighLimit, double dNewLowLimit, double dNewHighLimit, double dValue)
        {
            double d2 = 0;
            double dMul = 0;

            // Identical ranges pass the value through without arithmetic; otherwise dMul must be
            // non-zero or the result is infinite or NaN.
            if (dOldHighLimit == dNewHighLimit && dOldLowLimit == dNewLowLimit)
            {
                d2 = dValue;
            }
            else
            {
                dMul = dOldHighLimit - dOldLowLimit;
                // Linear map using the absolute scale, so a reversed new range is not mirrored,
                // e.g. 0..10 to 0..100 maps 5 to 50.
                d2 = (Math.Abs((dNewHighLimit - dNewLowLimit) / dMul) * (dValue - dOldLowLimit)) + (dNewLowLimit);
            }
            return d2;
        }

        /// <summary>
        /// Validate whether the valueToValidate is a double.
        /// </summary>
        /// <param name="valueToValidate">Value to be validated</param>
        /// <returns>Result</returns>
        public static bool IsDouble(string valueToValidate)
        {
            if (string.IsNullOrEmpty(valueToValidate))
            {
                return false;
            }

            double Result;
            // Parses with the current culture, so the accepted decimal separator depends on the
            // thread culture.
            return double.TryParse(valueToValidate, out Result);
        }

        /// <summary>
        /// Validate whether the valueToValidate is a integer.
        /// </summary>
        /// <param name="value">Value to be validated</param>
        /// <returns>Result</returns>
        public static bool IsInt(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            int Result;
            return int.TryParse(value, out Result);
        }

        /// <summary>
        /// Gets the value of certain bit
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="position">The position.</param>
        /// <returns>value of the bit</returns>
        public static uint GetBitValue(uint value, int position)
        {
            // Masks the single bit and shifts it to bit 0, so the result is always 0 or 1;
            // position must be 0 to 31 for the mask to fit a uint.
            return (uint)(value & (Convert.ToUInt32(Math.Pow(2, position)))) >> position;
        }

        /// <summary>
        /// Get the user decimal position with the help of com factor
        /// Ref: PM202540 
        /// </summary>
        /// <param name="factor">The factor.</param>
        /// <param name="defaultAfterComma">The Default After Comma.</param>
        /// <returns>user decimal position</returns>
        public static double GetUserDecimalPosition(double factor, int defaultAfterComma)
        {
            // The result is a power of ten: 10^n for a factor below 1, 10^-n for a factor above 1,
            // e.g. 0.01 gives 100 and 250 gives 0.001.
            double userDecPos = 1;

            // Zero would never leave the multiply loop, so it keeps the start value 1; negative
            // factors also land here and return 1.
            if (factor > 0 && factor < 1)
            {
                for (; factor < 1; factor *= 10)
                {
                    userDecPos *= 10;
                }
            }
            else if (factor > 1)
            {
                for (; factor > 1; factor /= 10)
                {
                    userDecPos /= 10;
                }
            }
            else if (factor == 1)
            {
                // Only an exact factor of 1 uses the default, e.g. defaultAfterComma 2 gives 0.01;
                // zero default returns 0 rather than 1.
                if (defaultAfterComma == 0)
                {
                    userDecPos = 0;
                }
                else
                {
                    userDecPos = (1 / Math.Pow(10, defaultAfterComma));
                }
            }

            return userDecPos;
        }

        /// <summary>
        /// Get curve symbol image acc. to number
        /// </summary>
        /// <param name="symbolNumber">The symbol number.</param>
        /// <returns>image</returns>
        public static Bitmap GetCurveSymbolImage(int symbolNumber)
        {
            Bitmap image = null;
            // Numbers outside 1 to 8 return null, so callers must handle a missing image.
            switch (symbolNumber)
            {
                case 1: //Channel 1
                    image = Resources.Ch1;
                    break;
                case 2: //Channel 2
                    image = Resources.Ch2;
                    break;
                case 3: //Channel 3
                    image = Resources.Ch3;
                    break;
                case 4: //Channel 4
                    image = Resources.Ch4;
                    break;
                case 5: //Channel 5
                    image = Resources.Ch5;
                    break;
                case 6: //Channel 6
                    image = Resources.Ch6;
                    break;
                case 7: //Channel 7
                    image = Resources.Ch7;
                    break;
                case 8: //Channel 8
                    image = Resources.Ch8;
                    break;
                default:
                    break;
            }
            return image;
        }

        /// <summary>
        /// Gets the max/min value of the array
        /// </summary>
        /// <typeparam name="T">Types of array</typeparam>
        /// <param name="isMax">is maximum value indicates</param>
        /// <param name="array">array to select the value</param>
        /// <returns>max/minvalue</returns>
        public static T GetMaxOrMinValueArray<T>(bool isMax, params T[] array)
        {
            // Copies before sorting so the caller's array keeps its order; an empty array throws
            // on the index, and T must be comparable for Sort.
            List<T> valueSorted = new List<T>(array);
            valueSorted.Sort();

            if (isMax)
            {
                return valueSorted[valueSorted.Count - 1];
            }

            return valueSorted[0];
        }

        /// <summary>
        /// Checks whether the sent channel is binary
        /// Ref: AP174575
        /// </summary>
        /// <param name="channel">IChannel</param>
        /// <returns>True if meaning is binary else False</returns>
        public static bool IsBinaryChannel(IChannel channel)
        {
            // Throws if channel or its Variable is null.
            if (channel.Variable.IsBitMeaning)
            {
                return true;
            }

            return false;
        }
    }
}
