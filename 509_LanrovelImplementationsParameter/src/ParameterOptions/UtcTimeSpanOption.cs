/*
 * Shows a linear relative-time parameter as an absolute date and time. The raw count, in the unit
 * the parameter declares, is added to a base time and formatted with the regional short date and
 * long time patterns plus milliseconds. Parsing accepts either such a date text, converted back to
 * a count in the same unit, or a plain number. Initialize must run before formatting or parsing,
 * since it fixes the base time and the format string, and the static IsUtcTimeSpanParameter
 * decides from the LXD description and unit whether a parameter qualifies.
 */
using System;
using System.Globalization;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Implementations.Parameter.ParameterOptions
{
    internal class UtcTimeSpanOption : LinearValue, IUtcTimeSpanOption
    {
        private readonly ITracing tracing;
        /// <summary>
        /// Zero point of the raw count; 2000-01-01 unless the parameter type's DisplayAttribute
        /// parses as a date.
        /// </summary>
        private DateTime baseTime;
        private readonly string originalUnit;
        private LXDParameterType parameterType;

        private string dateTimeFormat;
        private Char[] decimalSeparators;

        public UtcTimeSpanOption(IParameter parameter, LXDElement lxdElement, LXDParameterType parameterType)
            : base(parameter, lxdElement)
        {
            this.tracing = SystemManager.GetTracing(this);
            originalUnit = parameter.Unit;
            this.parameterType = parameterType;
            Initialize();
        }

        public override string GetValueText(object value, NumberFormat numberFormat)
        {
            var time = GetUtcTime(value);
            return time.ToString(dateTimeFormat, CultureSettings.RegionalSettings).TrimEnd(decimalSeparators);
        }

        private DateTime GetUtcTime(object value)
        {
            // If the value cannot be converted to an unsigned 64-bit number, the error is traced
            // and the count stays 0, so the base time itself is returned.
            ulong rawvalue = 0;
            try
            {
                rawvalue = Convert.ToUInt64(value, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                tracing.Exception("UtcTimeSpanOption.GetValueText failed!", ex);
            }

            ulong milliseconds;
            // Scales to whole milliseconds with integer division, so finer parts are dropped; e.g.
            // unit µs with 2,500,700 gives 2500 ms, i.e. base time plus 2.5 s. Any unit other than
            // ns, µs or ms is treated as seconds.
            switch (originalUnit)
            {
                case "ns":
                    milliseconds = rawvalue / 1000000;
                    break;
                case "µs":
                    milliseconds = rawvalue / 1000;
                    break;
                case "ms":
                    milliseconds = rawvalue;
                    break;
                default:
                    milliseconds = rawvalue * 1000;
                    break;
            }

            DateTime time = baseTime.AddMilliseconds(milliseconds);
            return time;
        }

        public override Object ParseValueText(string text, IFormatProvider formatProvider)
        {
            // first handle it as a dateTime
            var dateTimeMilliseconds = TextToDate(text, CultureSettings.RegionalSettings);
            if (dateTimeMilliseconds != null)
            {
                // The date becomes a count in the parameter's unit and is re-rendered as number
                // text, so both paths go through the same base parsing.
                return base.ParseValueText(dateTimeMilliseconds.Value.ToString(formatProvider), formatProvider);
            }

            // handle it as normal uint64
            return base.ParseValueText(text, formatProvider);
        }

        public override string ValidateValue(object value)
        {
            return base.ValidateValue(value);
        }

        private UInt64? TextToDate(object value, IFormatProvider formatProvider)
        {
            // Only text matching dateTimeFormat exactly, milliseconds included, counts as a date;
            // dates before the base time clamp to 0.
            if (DateTime.TryParseExact(value.ToString() , dateTimeFormat, formatProvider, DateTimeStyles.None, out var dateTime))
            {
                if (dateTime < baseTime)
                    return 0;

                UInt64 milliseconds = Convert.ToUInt64((dateTime - baseTime).TotalMilliseconds);
                switch (originalUnit)
                {
                    case "ns":
                        return milliseconds * 1000000;
                    case "µs":
                        return milliseconds * 1000;
                    case "ms":
                        return milliseconds;
                    default:
                        // For seconds the millisecond difference is truncated; e.g. 90,500 ms
                        // gives 90.
                        return milliseconds / 1000;
                }
            }
            // no date time string
            return null;
        }

        private void Initialize()
        {
            baseTime = new DateTime(2000, 1, 1);
            if (!string.IsNullOrEmpty(parameterType.DisplayAttribute) && DateTime.TryParse(parameterType.DisplayAttribute, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime parsedBaseTime))
            {
                baseTime = parsedBaseTime;
            }

            // Inserts the decimal separator and three millisecond digits after the seconds field,
            // e.g. h:mm:ss tt becomes h:mm:ss.fff tt with a period separator; a pattern without
            // :ss gets no fraction.
            dateTimeFormat = CultureSettings.RegionalSettings.DateTimeFormat.ShortDatePattern + " " + CultureSettings.RegionalSettings.DateTimeFormat.LongTimePattern.Replace(":ss", ":ss" + CultureSettings.RegionalSettings.NumberFormat.NumberDecimalSeparator + "fff");
            decimalSeparators = CultureSettings.RegionalSettings.NumberFormat.NumberDecimalSeparator.ToCharArray();
        }

        public static bool IsUtcTimeSpanParameter(LXDElement lxdElement, string unit)
        {
            try
            {
                var lxdParameterType = lxdElement.ResolveTemplateElement<LXDParameterType>();
                // Any Display other than DateTimeRelative disqualifies, while a missing Display is
                // allowed. Any exception in these checks results in false.
                if (lxdParameterType?.Display != null && lxdParameterType.Display != "DateTimeRelative")
                    return false;
                if (string.IsNullOrEmpty(lxdParameterType.DisplayAttribute))
                    return false;
                var timeUnit = GetTimeUnit(unit);
                if (timeUnit == DisplayTimeOption.TimeUnit.Unknown)
                    return false;
                var lxdFactor = lxdElement.ResolveTemplateElement<LXDDisplayFactor>();
                // Accepted only when the display factor is absent or its numerator equals its
                // denominator, i.e. no scaling.
                if (lxdFactor != null && lxdFactor.Numerator != lxdFactor.Denominator)
                    return false;
                var lxdLimits = lxdElement.ResolveTemplateElement<LXDLimits>();
                string highLimitString = "";
                // Without limits the maximum of the item data type serves as the high limit;
                // limits lacking a HighLimit disqualify the parameter.
                if (lxdLimits == null)
                {
                    ParameterBase.GetDataType(lxdElement, out var _, out var itemDataType, out var _);
                    var maxValue = ParameterBase.GetMaxValue(itemDataType);
                    highLimitString = maxValue.ToString();
                }
                else
                {
                    if (string.IsNullOrEmpty(lxdLimits.HighLimit))
                        return false;
                    highLimitString = lxdLimits.HighLimit;
                }
                var limit = double.Parse(highLimitString, ParameterBase.LxdFormatProvider);
                // The high limit must exceed five minutes in the parameter's unit, e.g. 300 for
                // seconds or 300,000 for milliseconds.
                double timeRange = 0;
                if (timeUnit == DisplayTimeOption.TimeUnit.Second)
                    timeRange = 5 * 60;
                else if (timeUnit == DisplayTimeOption.TimeUnit.Millisecond)
                    timeRange = 5 * 60 * 1000;
                else if (timeUnit == DisplayTimeOption.TimeUnit.Microsecond)
                    timeRange = 5 * 60 * 1000 * 1000;
                else if (timeUnit == DisplayTimeOption.TimeUnit.Nanosecond)
                    timeRange = 5 * 60 * 1000 * 1000000L;
                var result = limit > timeRange;
                return result;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Maps the four supported unit strings; anything else, including null, gives Unknown.
        /// </summary>
        private static DisplayTimeOption.TimeUnit GetTimeUnit(string unit)
        {
            switch (unit)
            {
                case "s": return DisplayTimeOption.TimeUnit.Second;
                case "ms": return DisplayTimeOption.TimeUnit.Millisecond;
                case "µs": return DisplayTimeOption.TimeUnit.Microsecond;
                case "ns": return DisplayTimeOption.TimeUnit.Nanosecond;
                default: return DisplayTimeOption.TimeUnit.Unknown;
            }
        }

    }
}
