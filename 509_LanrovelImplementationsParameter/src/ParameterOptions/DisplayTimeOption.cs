/*
 * Shows a read-only time parameter as days:hours:minutes:seconds on top of the LinearValue scaling
 * and limits. The static IsDisplayTimeParameter decides whether an LXD element qualifies. The
 * constructor records the unit that GetValueText later uses to split a raw count into those four
 * fields. If formatting fails, the base linear formatting is used instead.
 */
using System;
using Lanrovel.Engineering.Communication.Contracts.Model;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Implementations.Parameter.ParameterOptions
{
    /// <summary>
    /// Represents a display time option
    /// </summary>
    /// <seealso cref="Lanrovel.Implementations.Parameter.ParameterOptions.LinearValue" />
    internal class DisplayTimeOption : LinearValue
    {
        /// <summary>
        /// The tracing
        /// </summary>
        private readonly Engineering.ITracing tracing;

        /// <summary>
        /// Determines whether the specified LXD element is a display time parameter.
        /// </summary>
        /// <param name="lxdElement">The lxd element.</param>
        /// <param name="unit">The unit.</param>
        /// <returns>
        ///   <c>true</c> if this is a display time parameter; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsDisplayTimeParameter(LXDElement lxdElement, string unit)
        {
            // Any exception in the checks, such as a limit text that cannot be parsed, is caught
            // below and reported as not a display time parameter.
            try
            {
                // Only the exact unit texts s, ms, µs and ns qualify; any other unit rejects the
                // element before any LXD lookup is done.
                TimeUnit timeUnit = GetTimeUnit(unit);
                if (timeUnit == TimeUnit.Unknown)
                {
                    return false;
                }

                // A writable element is rejected whether the write access comes from the code
                // attributes or from the object attributes; a missing attribute element does not
                // reject it.
                LXDCodeAttributes codeAttributes = LXDServiceProvider.ResolveTemplateElement<LXDCodeAttributes>(lxdElement);
                if (codeAttributes != null)
                {
                    if (codeAttributes.AccessWrite)
                    {
                        return false;
                    }
                }

                LXDObjectAttributes objectAttributes = LXDServiceProvider.ResolveTemplateElement<LXDObjectAttributes>(lxdElement);
                if (objectAttributes != null)
                {
                    if (objectAttributes.AccessWrite)
                    {
                        return false;
                    }
                }

                // The numerator and denominator are compared as they stand in the element, so only
                // a factor whose two parts are equal passes; a missing display factor also passes.
                LXDDisplayFactor displayFactor = LXDServiceProvider.ResolveTemplateElement<LXDDisplayFactor>(lxdElement);
                if (displayFactor != null)
                {
                    if (displayFactor.Numerator != displayFactor.Denominator)
                    {
                        return false;
                    }
                }

                string limit = "";


                   // The high limit comes from the explicit LXD limits when they exist, and
                   // otherwise from the largest value of the item data type.
                   LXDLimits limits = LXDServiceProvider.ResolveTemplateElement<LXDLimits>(lxdElement);
                if (limits == null)
                     {
                         // get data type
                         Type valueDataType;
                         ItemDataType itemDataType;
                         int arrayLength;
                        // Only the item data type is used here; the value type and array length
                        // outputs are ignored.
                        ParameterBase.GetDataType(lxdElement, out valueDataType, out itemDataType, out arrayLength);

                        limit = ParameterBase.GetMaxValue(itemDataType).ToString();
                     }
                     else
                     {
                        // Explicit limits without a high limit give no upper bound to test, so the
                        // element is rejected.
                        if (String.IsNullOrEmpty(limits.HighLimit))
                        {
                            return false;
                        }

                        limit = limits.HighLimit;

                     }

                // The limit text is parsed with the LXD format provider, both for the explicit
                // limit and for the data type maximum.
                double limitDouble = Double.Parse(limit, ParameterBase.LxdFormatProvider);
                
                // The threshold is always 300 seconds, expressed in the parameter's own unit. For
                // example, an ms parameter whose item type maximum is 4294967295 passes, because
                // that exceeds 300000.
                double costom = 0;

                if (timeUnit == TimeUnit.Second)
                {
                    costom = 300;
                }
                else if (timeUnit == TimeUnit.Millisecond)
                {
                    costom = 300000;
                }
                else if (timeUnit == TimeUnit.Microsecond)
                {
                    costom = 300000000;
                }
                else if (timeUnit == TimeUnit.Nanosecond)
                {
                    costom = 300000000000;
                }
                // The comparison is strict, so a limit of exactly 300 s does not qualify.
                return limitDouble > costom;

            }
            catch(Exception)
            {
                return false;
            }

        }

      

        /// <summary>
        /// Gets or sets the time unit.
        /// </summary>
        /// <value>
        /// The time unit.
        /// </value>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Benennungsstile", Justification = "<Ausstehend>")]
        private TimeUnit Unit { get; set; }

        /// <summary>
        /// Represents a time unit
        /// </summary>
        public enum TimeUnit
        {
            
            /// <summary>
            /// Unknown time unit
            /// </summary>
            Unknown,
            /// <summary>
            /// Second
            /// </summary>
            Second,
            /// <summary>
            /// Millisecond
            /// </summary>
            Millisecond,
            /// <summary>
            /// Microsecond
            /// </summary>
            Microsecond,
            /// <summary>
            /// Nanosecond
            /// </summary>
            Nanosecond
        }

        /// <summary>
        /// Gets the time unit for the specified unit
        /// </summary>
        /// <param name="unit">The unit.</param>
        /// <returns>
        /// The time unit.
        /// </returns>
        private static TimeUnit GetTimeUnit(string unit)
        {
            // The match is exact and case-sensitive. For example, "us" or "S" map to Unknown.
            switch (unit)
            {
                case "s":
                    return TimeUnit.Second;
                case "ms":
                    return TimeUnit.Millisecond;
                case "µs":
                    return TimeUnit.Microsecond;
                case "ns":
                    return TimeUnit.Nanosecond;
                default:
                    return TimeUnit.Unknown;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayTimeOption"/> class.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="lxdElement">The LXD element.</param>
        /// <param name="unit">The unit.</param>
        public DisplayTimeOption(IParameter parameter, LXDElement lxdElement, string unit)
            : base(parameter, lxdElement)
        {
            this.tracing = Engineering.SystemManager.GetTracing(this);
            // An unrecognized unit is stored as Unknown, and GetValueText then treats the value as
            // seconds because none of its scaling branches apply.
            this.Unit = GetTimeUnit(unit);
        }

        /// <summary>
        /// Gets the value text.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="numberFormat">The number format.</param>
        /// <returns>
        /// The value as text.
        /// </returns>
        public override string GetValueText(object value, NumberFormat numberFormat)
        {
            try
            {
                // A value that cannot be converted to double throws here, which sends the call to
                // the fallback below.
                double dValue = Convert.ToDouble(value);

                // init values in seconds
                double secondsPerDay = 24 * 60 * 60;
                double secondsPerHour = 60 * 60;
                double secondsPerMinute = 60;
                double secondsPerSecond = 1;

                // convert to unit
                if (this.Unit == TimeUnit.Millisecond)
                {
                    // Each constant is scaled by the same factor, so every divisor below is
                    // counted in the parameter's unit rather than in seconds.
                    secondsPerDay *= 1000;
                    secondsPerHour *= 1000;
                    secondsPerMinute *= 1000;
                    secondsPerSecond *= 1000;
                }
                else if (this.Unit == TimeUnit.Microsecond)
                {
                    secondsPerDay *= 1000000;
                    secondsPerHour *= 1000000;
                    secondsPerMinute *= 1000000;
                    secondsPerSecond *= 1000000;
                }
                else if (this.Unit == TimeUnit.Nanosecond)
                {
                    secondsPerDay *= 1000000000;
                    secondsPerHour *= 1000000000;
                    secondsPerMinute *= 1000000000;
                    secondsPerSecond *= 1000000000;
                }

                // calculate hours:min:secs
                double days = System.Math.Truncate(dValue / secondsPerDay);
                // Example for ms and 90061500: days = 1 and rest = 3661500. Then hours = 1 and
                // rest = 61500, minutes = 1, and rest = 1500 / 1000 = 1.5, which prints as
                // 1:01:01:01.5.
                double rest = dValue - (days * secondsPerDay);
                double hours = System.Math.Truncate(rest / secondsPerHour);
                rest = rest - (hours * secondsPerHour);
                double mins = System.Math.Truncate(rest / secondsPerMinute);
                // Only the seconds field keeps its fraction. Dividing by the per-second count
                // turns what is left into seconds.
                rest = (rest - (mins * secondsPerMinute)) / secondsPerSecond;

                // build text
                return String.Format(Engineering.CultureSettings.RegionalSettings, "{0:0}:{1:00}:{2:00}:{3:00.####################}", days, System.Math.Abs(hours), System.Math.Abs(mins), System.Math.Abs(rest));
            }
            catch (System.Exception ex)
            {
                // The exception is traced, and the value is then formatted by LinearValue with the
                // requested number format.
                this.tracing.Exception("DisplayTimeOption.GetValueText failed!", ex);
                return base.GetValueText(value, numberFormat);
            }
        }

    }
}
