/*
 * Holds a time amount with its unit text and gives value equality: two instances are equal only
 * when Time matches exactly and Unit strings match ordinally, with == and != routed through the
 * same private check.
 */
namespace Lanrovel.Oscilloscope2.Common
{
    /// <summary>
    /// A data structure with a time value and a unit.
    /// </summary>
    public struct TimeValue
    {
        /// <summary>
        /// The time value.
        /// </summary>
        public double Time { get; set; }

        /// <summary>
        /// The unit.
        /// </summary>
        public string Unit { get; set; }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (!(obj is TimeValue))
            {
                return false;
            }

            // The cast makes overload resolution pick the private TimeValue overload, so this does
            // not call itself again.
            return this.Equals((TimeValue) obj);
        }

        private bool Equals(TimeValue other)
        {
            if (this.Time != other.Time)
            {
                return false;
            }

            // Static string.Equals treats two null units as equal, so two default instances
            // compare equal.
            return string.Equals(this.Unit, other.Unit);
        }

        public static bool operator ==(TimeValue timeValue1, TimeValue timeValue2)
        {
            bool equals = timeValue1.Equals(timeValue2);
            return equals;
        }

        public static bool operator !=(TimeValue timeValue1, TimeValue timeValue2)
        {
            bool equals = timeValue1.Equals(timeValue2);
            return !equals;
        }
    }
}
