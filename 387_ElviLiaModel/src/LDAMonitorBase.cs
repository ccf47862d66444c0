/*
 * Supplies the attributes shared by monitor elements, stored as text in the base attribute
 * collection. The numeric properties convert with the invariant culture in both directions, so a
 * file reads back the same on any locale: a lower limit of 0.5 is stored as "0.5" and never as
 * "0,5".
 */
using System.Globalization;

namespace ElviLia.Model
{
    public abstract class LDAMonitorBase : LDAElement
    {
        public const string InstrumentTypeAttributeName = "InstrumentType";
        public const string DisplayTypeAttributeName = "DisplayType";
        public const string TimeBaseAttributeName = "TimeBase";
        public const string LowerLimitAttributeName = "LowerLimit";
        public const string UpperLimitAttributeName = "UpperLimit";

        protected LDAMonitorBase(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
        }

        protected LDAMonitorBase(LDAElement parentLdaElement, string name)
            : base(parentLdaElement, name)
        {
        }

        public string InstrumentType
        {
            get { return GetAttribute(InstrumentTypeAttributeName); }
            set { SetAttribute(InstrumentTypeAttributeName, value); }
        }

        public string DisplayType
        {
            get { return GetAttribute(DisplayTypeAttributeName); }
            set { SetAttribute(DisplayTypeAttributeName, value); }
        }

        public uint TimeBase
        {
            // Reading a missing or non-numeric attribute throws from uint.Parse instead of
            // returning a default, so set the value before reading it.
            get { return uint.Parse(GetAttribute(TimeBaseAttributeName), CultureInfo.InvariantCulture); }
            set { SetAttribute(TimeBaseAttributeName, value.ToString(CultureInfo.InvariantCulture)); }
        }

        public double LowerLimit
        {
            // Like TimeBase, reading throws when the attribute is absent. The lower and upper
            // limits are stored independently, and their order is not checked here.
            get { return double.Parse(GetAttribute(LowerLimitAttributeName), CultureInfo.InvariantCulture); }
            set { SetAttribute(LowerLimitAttributeName, value.ToString(CultureInfo.InvariantCulture)); }
        }

        public double UpperLimit
        {
            get { return double.Parse(GetAttribute(UpperLimitAttributeName), CultureInfo.InvariantCulture); }
            set { SetAttribute(UpperLimitAttributeName, value.ToString(CultureInfo.InvariantCulture)); }
        }
    }
}
