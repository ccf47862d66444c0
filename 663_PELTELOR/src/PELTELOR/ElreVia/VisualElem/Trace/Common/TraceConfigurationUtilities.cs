// Written from its callers: the trace dialogs' time, value and colour helpers (ITraceConfigurationUtilities2),
// which APEnvironment.TraceConfigurationUtilities hands out and no part implemented. Times are texts of one IEC time
// unit ("2.5ms"), as the dialogs' axis editors show them and read them back (ParseDuration: "number(time unit)").
using System;
using System.Drawing;
using System.Globalization;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.VisualElem.Trace.Common
{
    [TypeGuid("{6B0F2C1E-7D44-4C61-9E3A-2F5B8C0D4A17}")]
    internal sealed class TraceConfigurationUtilities : ITraceConfigurationUtilities2
    {
        // The IEC time units, largest first, in microseconds.
        private static readonly string[] s_units = { "d", "h", "m", "s", "ms", "us" };
        private static readonly double[] s_unitMicros = { 86400e6, 3600e6, 60e6, 1e6, 1e3, 1 };

        /// <summary>The duration in the largest unit it fills, milliseconds at the least (a TIME's resolution).</summary>
        public string TimeToStr(double dTimeInMicros, double dTickDist)
        {
            return ToStr(dTimeInMicros, s_units.Length - 2);
        }

        /// <summary>The duration in the largest unit it fills, microseconds at the least (a LTIME's resolution here).</summary>
        public string LTimeToStr(double dTimeInMicros, double dTickDist)
        {
            return ToStr(dTimeInMicros, s_units.Length - 1);
        }

        private static string ToStr(double dMicros, int iSmallestUnit)
        {
            int i = 0;
            while (i < iSmallestUnit && Math.Abs(dMicros) < s_unitMicros[i])
                i++;
            return (dMicros / s_unitMicros[i]).ToString("0.###", CultureInfo.InvariantCulture) + s_units[i];
        }

        /// <summary>
        /// Parses one or more "number unit" parts (an IEC time's prefix T#, TIME#, LT# or LTIME# allowed); a number
        /// without unit is in microseconds where bMicroSeconds is set, else in milliseconds.
        /// </summary>
        public bool ParseDuration(string stDuration, bool bMicroSeconds, out double dDurationInMicros)
        {
            dDurationInMicros = 0;
            if (string.IsNullOrWhiteSpace(stDuration))
                return false;
            string st = stDuration.Trim().ToLowerInvariant().Replace("_", string.Empty);
            int iHash = st.IndexOf('#');
            if (iHash >= 0)
            {
                string stPrefix = st.Substring(0, iHash);
                if (stPrefix != "t" && stPrefix != "time" && stPrefix != "lt" && stPrefix != "ltime")
                    return false;
                st = st.Substring(iHash + 1);
            }
            int iPos = 0;
            bool bAny = false;
            while (iPos < st.Length)
            {
                int iStart = iPos;
                while (iPos < st.Length && (char.IsDigit(st[iPos]) || st[iPos] == '.' || (iPos == iStart && (st[iPos] == '-' || st[iPos] == '+'))))
                    iPos++;
                double dNumber;
                if (!double.TryParse(st.Substring(iStart, iPos - iStart), NumberStyles.Float, CultureInfo.InvariantCulture, out dNumber))
                    return false;
                while (iPos < st.Length && st[iPos] == ' ')
                    iPos++;
                int iUnitStart = iPos;
                while (iPos < st.Length && char.IsLetter(st[iPos]))
                    iPos++;
                string stUnit = st.Substring(iUnitStart, iPos - iUnitStart);
                double dFactor;
                if (stUnit.Length == 0)
                {
                    if (bAny || iPos < st.Length)
                        return false;
                    dFactor = bMicroSeconds ? 1 : 1e3;
                }
                else
                {
                    int iUnit = Array.IndexOf(s_units, stUnit);
                    if (iUnit < 0)
                        return false;
                    dFactor = s_unitMicros[iUnit];
                }
                dDurationInMicros += dNumber * dFactor;
                bAny = true;
                while (iPos < st.Length && st[iPos] == ' ')
                    iPos++;
            }
            return bAny;
        }

        /// <summary>The value as an IEC number (invariant: a point for decimals), as ParseIECToDouble reads it back.</summary>
        public string ValueToStr(double dValue, double dTickDist)
        {
            return dValue.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// An IEC number literal: an optional type prefix (REAL#, INT#, ...), a base (2#, 8#, 16#) for integers,
        /// underscores between digits.
        /// </summary>
        public bool ParseIECToDouble(string stValue, out double dValue)
        {
            dValue = 0;
            if (string.IsNullOrWhiteSpace(stValue))
                return false;
            string st = stValue.Trim().Replace("_", string.Empty);
            bool bNegative = false;
            int iHash = st.IndexOf('#');
            if (iHash > 0 && char.IsLetter(st[0]))
            {
                st = st.Substring(iHash + 1);
                iHash = st.IndexOf('#');
            }
            if (iHash > 0)
            {
                if (st[0] == '-' || st[0] == '+')
                {
                    bNegative = st[0] == '-';
                    st = st.Substring(1);
                    iHash--;
                }
                int iBase;
                if (!int.TryParse(st.Substring(0, iHash), NumberStyles.None, CultureInfo.InvariantCulture, out iBase) || (iBase != 2 && iBase != 8 && iBase != 16))
                    return false;
                try
                {
                    ulong ul = Convert.ToUInt64(st.Substring(iHash + 1), iBase);
                    dValue = bNegative ? -(double)ul : ul;
                    return true;
                }
                catch (FormatException)
                {
                    return false;
                }
                catch (ArgumentException)
                {
                    return false;
                }
                catch (OverflowException)
                {
                    return false;
                }
            }
            return double.TryParse(st, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue);
        }

        /// <summary>The cycle time of a cyclic task (its interval in its unit); null for other tasks or where no task is given.</summary>
        public ulong? TaskCycleTimeMicros2(int iProjectHandle, Guid gdApplication, string stTaskName, ITaskObject taskObject)
        {
            if (taskObject == null || taskObject.KindOf != KindOfTask.Cyclic)
                return null;
            string stInterval = taskObject.Interval;
            double dNumber;
            if (!string.IsNullOrEmpty(taskObject.IntervalUnit) && double.TryParse(stInterval, NumberStyles.Float, CultureInfo.InvariantCulture, out dNumber))
                stInterval = stInterval + taskObject.IntervalUnit;
            double dMicros;
            if (!ParseDuration(stInterval, false, out dMicros) || dMicros <= 0)
                return null;
            return (ulong)Math.Round(dMicros);
        }

        /// <summary>The colour with its lightness multiplied by the factor (at most white), hue and saturation kept.</summary>
        public Color ChangeLuminance(Color color, double dFactor)
        {
            double dHue = color.GetHue() / 360.0;
            double dSaturation = color.GetSaturation();
            double dLightness = Math.Min(1.0, Math.Max(0.0, color.GetBrightness() * dFactor));
            double q = dLightness < 0.5 ? dLightness * (1 + dSaturation) : dLightness + dSaturation - dLightness * dSaturation;
            double p = 2 * dLightness - q;
            return Color.FromArgb(color.A, ToByte(p, q, dHue + 1.0 / 3), ToByte(p, q, dHue), ToByte(p, q, dHue - 1.0 / 3));
        }

        private static int ToByte(double p, double q, double t)
        {
            if (t < 0)
                t += 1;
            if (t > 1)
                t -= 1;
            double d = t < 1.0 / 6 ? p + (q - p) * 6 * t : t < 0.5 ? q : t < 2.0 / 3 ? p + (q - p) * (2.0 / 3 - t) * 6 : p;
            return (int)Math.Round(Math.Min(1.0, Math.Max(0.0, d)) * 255);
        }
    }
}
