using System;
using System.Globalization;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Common
{
    /// <summary>
    /// A time and unit convert class.
    /// </summary>
    public static class Converter
    {
        private static TimeValue ConvertNanoseconds(ulong nanoSeconds)
        {
            string[] suffix = { "ns", "µs", "ms", "s" };

            TimeValue timeValue = default(TimeValue);

            ulong time = nanoSeconds;
            int units = 0;
            timeValue.Time = 0;
            timeValue.Unit = "s";
            // Zero is reported as 0 "s", not in nanoseconds.
            if (nanoSeconds == 0)
            {
                return timeValue;
            }

            // Exact factors of 1000 are stripped first so whole values stay exact, e.g. 5 000 000
            // ns becomes 5 "ms".
            while (units < suffix.Length && time % 1000 == 0 && units < suffix.Length)
            {
                time = time / 1000;
                units++;
            }

            timeValue.Time = time;

            // A remainder of 1000 or more becomes a fraction, e.g. 1 500 000 ns: the first loop
            // gives 1500 "µs", this loop gives 1.5 "ms".
            while (units < suffix.Length && timeValue.Time >= 1000 && units < suffix.Length)
            {
                timeValue.Time = timeValue.Time / 1000;
                units++;
            }

            // Units can reach 4, one past "s". Step back once and scale up, so 5 000 000 000 000
            // ns reaches 5 at units 4 and ends as 5000 "s".
            if (units >= suffix.Length)
            {
                // too big
                units--;
                timeValue.Time = timeValue.Time * 1000;
            }

            timeValue.Unit = suffix[units];
            return timeValue;
        }

        private static TimeValue ConvertNanoseconds(long nanoSeconds)
        {
            string[] suffix = { "ns", "µs", "ms", "s" };

            long time = nanoSeconds;
            int units = 0;

            TimeValue timeValue = default(TimeValue);

            // Zero
            if (nanoSeconds == 0)
            {
                timeValue.Time = 0;
                timeValue.Unit = "s";
                return timeValue;
            }

            while (units < suffix.Length && time % 1000 == 0)
            {
                time /= 1000;
                units++;
            }

            timeValue.Time = time;

            // Abs lets negative values scale like positive ones. % on a negative multiple of 1000
            // is 0, so -2000 ns gives -2 "µs".
            while (units < suffix.Length && System.Math.Abs(timeValue.Time) >= 1000)
            {
                timeValue.Time /= 1000;
                units++;
            }

            if (units >= suffix.Length)
            {
                // too big
                units--;
                timeValue.Time *= 1000;
            }
            
            timeValue.Unit = suffix[units];
            return timeValue;
        }

        /// <summary>
        /// Tries to parse a time string to a nanosecond value.
        /// </summary>
        /// <param name="culture">The culture information for parsing.</param>
        /// <param name="time">The time string to parse.</param>
        /// <param name="nanoSeconds">The nanosecond result value.</param>
        /// <returns>Is <c>true</c> if the parsing was successful; otherwise it is <c>false</c>.</returns>
        public static bool TryParseToNanoseconds(IFormatProvider culture, string time, out long nanoSeconds)
        {
            // On any failure the result stays 0.
            nanoSeconds = 0;
            if (string.IsNullOrEmpty(time))
            {
                return false;
            }

            // Exactly one space must separate number and unit; "1.5ms" or a doubled space fails.
            var strings = time.Split(' ');
            if (strings.Length != 2)
            {
                return false;
            }

            // The number uses the given culture's decimal separator, so text from ToString with
            // the same culture parses back.
            if (!double.TryParse(strings[0], NumberStyles.Float, culture, out var timeValue))
            {
                return false;
            }

            long factor;
            // Units are case-sensitive. "us" is accepted as a plain-text spelling of "µs".
            switch (strings[1].Trim())
            {
                case "ns":
                    factor = 1;
                    break;
                case "µs":
                case "us":
                    factor = 1000;
                    break;
                case "ms":
                    factor = 1000 * 1000;
                    break;
                case "s":
                    factor = 1000 * 1000 * 1000;
                    break;
                default:
                    return false;
            }

            // The cast truncates toward zero, so "2.5 ns" gives 2.
            nanoSeconds = (long)(timeValue * factor);
            return true;
        }

        /// <summary>
        /// Converts unsigned nanoseconds to string with appropriate time and unit.
        /// </summary>
        /// <param name="culture">The culture information for formatting.</param>
        /// <param name="nanoSeconds">The unsigned nanosecond value that should be converted.</param>
        /// <returns>The formatted time string, e.g. "50 ns".</returns>
        public static string ToString(IFormatProvider culture, ulong nanoSeconds)
        {
            var timeValue = ConvertNanoseconds(nanoSeconds);
            return string.Format(culture, "{0} {1}", timeValue.Time, timeValue.Unit);
        }

        /// <summary>
        /// Converts unsigned nanoseconds to string with appropriate time and unit.
        /// </summary>
        /// <param name="culture">The culture information for formatting.</param>
        /// <param name="nanoSeconds">The unsigned nanosecond value that should be converted.</param>
        /// <param name="digits">The number of decimal digits.</param>
        /// <returns>The formatted time string, e.g. "50 ns".</returns>
        public static string ToString(IFormatProvider culture, ulong nanoSeconds, int digits)
        {
            var timeValue = ConvertNanoseconds(nanoSeconds);

            // Math.Round rounds midpoints to even by default and throws for digits outside 0..15.
            return string.Format(culture, "{0} {1}", System.Math.Round(timeValue.Time, digits), timeValue.Unit);
        }

        /// <summary>
        /// Converts nanoseconds to string with appropriate time and unit.
        /// </summary>
        /// <param name="culture">The culture information for formatting.</param>
        /// <param name="nanoSeconds">The nanosecond value that should be converted.</param>
        /// <returns>The formatted time string, e.g. "50 ns".</returns>
        public static string ToString(IFormatProvider culture, long nanoSeconds)
        {
            var timeValue = ConvertNanoseconds(nanoSeconds);
            return string.Format(culture, "{0} {1}", timeValue.Time, timeValue.Unit);
        }

        /// <summary>
        /// Converts an <see cref="INumber"/> instance to a string.
        /// </summary>
        /// <param name="number">The number to convert.</param>
        /// <returns>The number as string.</returns>
        public static string ToString(INumber number)
        {
            if (number == null)
            {
                return string.Empty;
            }

            // Non-null results end with a space. Null gives an empty string without one.
            return number + " ";
        }

        /// <summary>
        /// Converts an <see cref="INumber"/> instance to a string with the gradation defined prefix, "k", "M", ...
        /// </summary>
        /// <param name="number">The number to convert.</param>
        /// <returns>The number as string with the suffix.</returns>
        public static string ToStringExt(this INumber number)
        {
            if (number == null)
            {
                return string.Empty;
            }

            return ToStringExt(number, 3);
        }
        
        /// <summary>
        /// Converts an <see cref="INumber"/> instance to a string with the gradation defined prefix, "k", "M", ...
        /// </summary>
        /// <param name="number">The number to convert.</param>
        /// <param name="digits">The number of decimal digits.</param>
        /// <returns>The number as string with the suffix.</returns>
        private static string ToStringExt(INumber number, int digits)
        {
            if (number == null)
            {
                return string.Empty;
            }

            // Zero is returned as is. Otherwise the lower loop would push it down to the "µ"
            // prefix.
            if (number.IsEqualTo(0))
            {
                return number.ToString();
            }

            // Index 2 is the unprefixed value and the starting point. Scaling stops at "G" upward
            // and "µ" downward, e.g. 1500 gives "1.5 k" and 0.002 gives "2 mili".
            string[] suffix = { "µ", "mili", string.Empty, "k", "M", "G" };
            int units = 2;
            var orgNumber = number;

            // Values of 1000 G or more stay in "G", and values below 1 µ stay in "µ", so the shown
            // number may fall outside 1..1000.
            while (Math.Abs(number).IsGreaterOrEqualThan(1000) && units < suffix.Length - 1)
            {
                number = number.Div(1000);
                units++;
            }

            while (Math.Abs(number).IsLessThan(1) && units > 0)
            {
                number = number.Mul(1000);
                units--;
            }

            number = Math.Round(number, digits);

            if (units >= 0 && units < suffix.Length)
            {
                // Without a prefix there is no separating space either.
                return units == 2 ? number.ToString() : number + " " + suffix[units];
            }

            return orgNumber.ToString();
        }

        /// <summary>
        /// Converts a <see cref="TriggerEdge"/> instance to a string.
        /// </summary>
        /// <param name="triggerEdge">The trigger edge to convert.</param>
        /// <returns>The trigger edge as string.</returns>
        public static string ToString(TriggerEdge triggerEdge)
        {
            switch (triggerEdge)
            {
                case TriggerEdge.Rising:
                    return Resources.Rising;
                case TriggerEdge.Falling:
                    return Resources.Falling;
                case TriggerEdge.Changing:
                    return Resources.Changing;
                case TriggerEdge.EqualToValue:
                    return Resources.EqualToValue;
                case TriggerEdge.NotEqualToValue:
                    return Resources.NotEqualToValue;
                case TriggerEdge.GreaterThanValue:
                    return Resources.GreaterThanValue;
                case TriggerEdge.LessThanValue:
                    return Resources.LessThanValue;
                // Edges not listed give an empty label.
                default:
                    return string.Empty;
            }
        }
    }
}
