using System;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Time
{
    /// <summary>
    /// Time constants used for (un)formatting time values when displaying the Visual Element's Time properties.
    /// </summary>
    internal sealed class TimeConstants
    {
        //Factors, may be used for unformatting time property strings
        internal const long MICROSECONDS_PER_MILLISECOND    = 1000L;
        /// <summary>
        /// Months count as 30 days and years as 365 days, so formatting and parsing agree on these
        /// fixed lengths.
        /// </summary>
        internal const long MILLISECONDS_PER_SECOND         = 1000L;
        internal const long SECONDS_PER_MINUTE              = 60L;
        internal const long MINUTES_PER_HOUR                = 60L;
        internal const long HOURS_PER_DAY                   = 24L;
        internal const long DAYS_PER_WEEK                   = 7L;
        internal const long DAYS_PER_MONTH                  = 30L;
        internal const long DAYS_PER_YEAR                   = 365L;

        /// <summary>
        /// 1000 * 60 = 60000 ms per minute.
        /// </summary>
        internal const long MILLISECONDS_PER_MINUTE = 
            MILLISECONDS_PER_SECOND * SECONDS_PER_MINUTE;

        /// <summary>
        /// 60000 * 60 = 3600000 ms per hour.
        /// </summary>
        internal const long MILLISECONDS_PER_HOUR = 
            MILLISECONDS_PER_MINUTE * MINUTES_PER_HOUR;

        /// <summary>
        /// 3600000 * 24 = 86400000 ms per day.
        /// </summary>
        internal const long MILLISECONDS_PER_DAY = 
            MILLISECONDS_PER_HOUR * HOURS_PER_DAY;

        /// <summary>
        /// 86400000 * 7 = 604800000 ms per week.
        /// </summary>
        internal const long MILLISECONDS_PER_WEEK = 
            MILLISECONDS_PER_DAY * DAYS_PER_WEEK;
        
        /// <summary>
        /// 86400000 * 30 = 2592000000 ms per month, which already exceeds int, so these constants
        /// must stay long.
        /// </summary>
        internal const long MILLISECONDS_PER_MONTH = 
            MILLISECONDS_PER_DAY * DAYS_PER_MONTH;
        
        /// <summary>
        /// 86400000 * 365 = 31536000000 ms per year.
        /// </summary>
        internal const long MILLISECONDS_PER_YEAR = 
            MILLISECONDS_PER_DAY * DAYS_PER_YEAR;

        //Units, may be used for parsing time property strings
        internal const string UNIT_US           = "us";
        /// <summary>
        /// The micro sign form is what the formatter writes; the ASCII "us" is accepted as well
        /// when parsing.
        /// </summary>
        internal const string UNIT_MICROSECOND  = "\u00B5s";//yes, a greek letter!
        internal const string UNIT_MILLISECOND  = "ms";
        internal const string UNIT_SECOND       = "s";
        /// <summary>
        /// Lower-case "m" is minutes and upper-case "M" is months, so unit matching must stay
        /// case-sensitive.
        /// </summary>
        internal const string UNIT_MINUTE       = "m";
        internal const string UNIT_HOUR         = "h";
        internal const string UNIT_DAY          = "d";
        internal const string UNIT_WEEK         = "w";
        /// <summary>
        /// Month is the only upper-case unit, which keeps it apart from minutes.
        /// </summary>
        internal const string UNIT_MONTH        = "M"; //IEC would say "month", DIN would say "Monat"
        internal const string UNIT_YEAR         = "y";
    }

    /// <summary>
    /// This class represents one digit-block of a ElreVia-time string
    /// T#23m0s100ms
    /// consists of TimeParts 23m, 0s, 100ms
    /// </summary>
    internal sealed class TimePart
    {
        //mapping of units to milliseconds per unit
        private static System.Collections.Generic.Dictionary<string, long> s_htMillisecondsPerUnit;

        /// <summary>
        /// The value stays an int, so one part can hold at most about 2.1 billion of its unit.
        /// </summary>
        private int _iValue;
        private string _stUnit;

        /// <summary>
        /// The table lists millisecond factors only; microsecond units are handled apart in the
        /// constructor.
        /// </summary>
        static TimePart()
        {
            s_htMillisecondsPerUnit = new System.Collections.Generic.Dictionary<string, long>();
            s_htMillisecondsPerUnit.Add(TimeConstants.UNIT_MILLISECOND, 
                1L);
            s_htMillisecondsPerUnit.Add(TimeConstants.UNIT_SECOND,
                TimeConstants.MILLISECONDS_PER_SECOND);
            s_htMillisecondsPerUnit.Add(TimeConstants.UNIT_MINUTE, 
                TimeConstants.MILLISECONDS_PER_MINUTE);
            s_htMillisecondsPerUnit.Add(TimeConstants.UNIT_HOUR, 
                TimeConstants.MILLISECONDS_PER_HOUR);
            s_htMillisecondsPerUnit.Add(TimeConstants.UNIT_DAY, 
                TimeConstants.MILLISECONDS_PER_DAY);
            s_htMillisecondsPerUnit.Add(TimeConstants.UNIT_WEEK, 
                TimeConstants.MILLISECONDS_PER_WEEK);
            s_htMillisecondsPerUnit.Add(TimeConstants.UNIT_MONTH,
                TimeConstants.MILLISECONDS_PER_MONTH);
            s_htMillisecondsPerUnit.Add(TimeConstants.UNIT_YEAR, 
                TimeConstants.MILLISECONDS_PER_YEAR);
        }

        /// <summary>
        /// Creates a time part from a value and its unit.
        /// </summary>
        /// <param name="iValue">the numeric value</param>
        /// <param name="stUnit">the unit of the value</param>
        /// <param name="bMicroseconds">true if the time is counted in microseconds</param>
        public TimePart(int iValue, string stUnit, bool bMicroseconds)
        {
            // Keeps the raw value and unit so ToString gives back the text as typed.
            _iValue = iValue;
            _stUnit = stUnit;
            
            // An unknown or empty unit leaves the factor at 0, so that part adds nothing to the
            // total.
            s_htMillisecondsPerUnit.TryGetValue(stUnit, out _lFactor);
            // In millisecond resolution a microsecond part gets factor 0 and is dropped, because
            // it cannot be shown in whole milliseconds.
            if ( (TimeConstants.UNIT_MICROSECOND.Equals(stUnit)) || 
                (TimeConstants.UNIT_US.Equals(stUnit))   )
            {
                if (bMicroseconds)
                    _lFactor = 1;
                else
                    _lFactor = 0;
            }
            else if ( bMicroseconds )
            {
                // In microsecond resolution every other unit is scaled by 1000, for example 2s
                // gives 2000000.
                _lFactor = _lFactor * TimeConstants.MICROSECONDS_PER_MILLISECOND;
            }
        }

        /// <summary>
        /// Set only in the constructor; it is the number of time units per unit of this part.
        /// </summary>
        private long _lFactor;

        internal long Time
        {
            get
            {
                // Both operands are long, so 100d in microseconds (8640000000000) does not
                // overflow.
                return (_lFactor * _iValue);
            }
        }

        /// <summary>
        /// Returns the value followed by its unit.
        /// </summary>
        /// <returns>the time part as string</returns>
        public override string ToString()
        {
            // Gives the part as typed, for example "23m".
            return string.Format("{0}{1}", _iValue, _stUnit);
        }
    }
}
