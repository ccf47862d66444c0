/*
 * Turns a duration into a compact unit string such as "1y1M5d" or "1m30s500ms" for the time
 * property cells. GetTimeString is the entry point. When microseconds are enabled it first splits
 * off the sub-millisecond remainder, then chooses a starting method by size. Each method takes off
 * its largest whole unit and passes the remainder to the next smaller one, ending in
 * GetTimeString_LT_Day. There an external conversion splits the remaining milliseconds into hours,
 * minutes, seconds and milliseconds through the SysTimeDate callback object. The external methods
 * object is created on first use and then reused.
 */
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Time
{
    /// <summary>
    /// Helper class for formatting time values into string.
    /// </summary>
    internal sealed class TimeFormatter
    {
        /// <summary>
        /// Filled on first access through the RequiredExternalMethods8 property and read only
        /// through it.
        /// </summary>
        private IRequiredExternalMethods8 _RequiredExternalMethods8;

        /// <summary> Indexes of the time units </summary>
        private const short HOUR = 0;
        private const short MINUTE = 1;
        private const short SECOND = 2;
        private const short MILLISECOND = 3;
        /// <summary>
        /// These indexes address both iFormatedTime and bFormat. They must stay in ascending order
        /// from hour to microsecond, because the trailing-zero loop walks downward from the finest
        /// unit.
        /// </summary>
        private const short MICROSECOND = 4;

        /// <summary>
        /// Fixed for the formatter's lifetime; it decides whether GetTimeString input is counted in
        /// microseconds and whether trimming starts at the microsecond slot.
        /// </summary>
        private bool _bMicroseconds;

        /// <summary>
        /// Creates a formatter for millisecond or microsecond time values.
        /// </summary>
        /// <param name="bMicroseconds">true if the time values are counted in microseconds</param>
        internal TimeFormatter( bool bMicroseconds )
        {
            _bMicroseconds = bMicroseconds;
        }

        /// <summary>
        /// Returns the current or new _RequiredExternalMethods instance.
        /// </summary>
        private IRequiredExternalMethods8 RequiredExternalMethods8
        {
            get
            {
                if (_RequiredExternalMethods8 == null)
                {
                    // The cast throws InvalidCastException if the created object does not
                    // implement IRequiredExternalMethods8. A null result is not cached, so
                    // creation repeats on the next access.
                    _RequiredExternalMethods8 = (IRequiredExternalMethods8)APEnvironment.CreateRequiredExternalMethods();
                }
                return _RequiredExternalMethods8;
            }
        }

        /// <summary>
        /// Human readable time format for durations lower than a day
        /// </summary>
        /// <param name="liTime">time in milliseconds</param>
        /// <returns>formatted string</returns>
        private string GetTimeString_LT_Day(long liTime)
        {
            // A unit may appear only when the whole duration reaches it, so leading zero units are
            // dropped: for 90500 ms the hour flag is false while minute, second and millisecond
            // are true. A zero duration gives an empty result.
            bool[] bFormat = new bool[5]{(liTime >= TimeConstants.MILLISECONDS_PER_HOUR),
                                         (liTime >= TimeConstants.MILLISECONDS_PER_MINUTE),
                                         (liTime >= TimeConstants.MILLISECONDS_PER_SECOND),
                                         (liTime > 0),
                                         _bMicroseconds };
            long mikroSecond = 0;
            int[] iFormatedTime = new int[8];
            short idxLastUsedTimeUnit = 0 ;

            // Split the time into hours, minutes, seconds and milliseconds
            SysTimeDate sysTimeDate = new SysTimeDate();
            // Only hour, minute, second and millisecond are kept, because SysTimeDate ignores the
            // year, month and day setters; callers therefore pass only values below one day.
            RequiredExternalMethods8.VisuFctConvertHighResToUtc(liTime, sysTimeDate);
            iFormatedTime[HOUR] = sysTimeDate.Hour;
            iFormatedTime[MINUTE] = sysTimeDate.Minute;
            iFormatedTime[SECOND] = sysTimeDate.Second;
            iFormatedTime[MILLISECOND] = sysTimeDate.Millisecond;
            iFormatedTime[MICROSECOND] = (int)mikroSecond;

            // Omit time factors which have not been set. Omit zero to ensure that at least the last factor is displayed
            if (_bMicroseconds)
                idxLastUsedTimeUnit = MICROSECOND;
            else
                idxLastUsedTimeUnit = MILLISECOND;
            // Trailing zero units are trimmed from the finest unit downward, stopping at hour. If
            // the split gives 1h 0m 0s 0ms, the index ends at HOUR and only "1h" is printed.
            while (idxLastUsedTimeUnit > 0 && iFormatedTime[idxLastUsedTimeUnit] == 0)
            {
                idxLastUsedTimeUnit--;
            }

            // Format the time string
            string stTime = string.Empty;
            // Zeros between printed units are kept: a split of 1h 0m 5s 0ms gives "1h0m5s", since
            // minute passes both its flag and the trimmed index.
            if (idxLastUsedTimeUnit >= HOUR && bFormat[HOUR])
                stTime = string.Format("{0}{1}{2}", stTime, iFormatedTime[HOUR], TimeConstants.UNIT_HOUR);
            if (idxLastUsedTimeUnit >= MINUTE && bFormat[MINUTE])
                stTime = string.Format("{0}{1}{2}", stTime, iFormatedTime[MINUTE], TimeConstants.UNIT_MINUTE);
            if (idxLastUsedTimeUnit >= SECOND && bFormat[SECOND])
                stTime = string.Format("{0}{1}{2}", stTime, iFormatedTime[SECOND], TimeConstants.UNIT_SECOND);
            if (idxLastUsedTimeUnit >= MILLISECOND && bFormat[MILLISECOND])
                stTime = string.Format("{0}{1}{2}", stTime, iFormatedTime[MILLISECOND], TimeConstants.UNIT_MILLISECOND);
            if (_bMicroseconds && idxLastUsedTimeUnit >= MICROSECOND && bFormat[MICROSECOND])
                stTime = string.Format("{0}{1}{2}", stTime, iFormatedTime[MICROSECOND], TimeConstants.UNIT_MICROSECOND);

            return stTime;
        }

        private string GetTimeString_LT_Month(long liTime)
        {
            string stTime = string.Empty;
            // Weeks are removed by integer division and the remainder goes on to days; a zero week
            // count writes no "w" part.
            long lWeeks = liTime / TimeConstants.MILLISECONDS_PER_WEEK;
            liTime %= TimeConstants.MILLISECONDS_PER_WEEK;

            if (0 != lWeeks)
                stTime = string.Format("{0}{1}", lWeeks, TimeConstants.UNIT_WEEK);

            stTime += GetTimeString_LT_Week(liTime);

            return stTime;
        }

        /// <summary>
        /// Formats a time value into a human readable string.
        /// </summary>
        /// <param name="liTime">time in milliseconds, or microseconds if microseconds are enabled</param>
        /// <returns>formatted string</returns>
        internal string GetTimeString(long liTime)
        {
            string stTime = null;

            // Split microseconds off the millisecond value
            long liUSeconds = 0;

            // With microseconds enabled, 1500250 becomes 1500 ms plus a remainder of 250, which is
            // appended last with the microsecond unit.
            if (_bMicroseconds)
            {
                liUSeconds = liTime % TimeConstants.MICROSECONDS_PER_MILLISECOND;
                liTime /= TimeConstants.MICROSECONDS_PER_MILLISECOND;
            }

            // Format the milliseconds to user friendly representation
            if (liTime < TimeConstants.MILLISECONDS_PER_DAY)
            {
                stTime = GetTimeString_LT_Day(liTime);
            }
            else if (liTime < TimeConstants.MILLISECONDS_PER_WEEK)
            {
                stTime = GetTimeString_LT_Week(liTime);
            }
            else if (liTime < TimeConstants.MILLISECONDS_PER_MONTH)
            {
                stTime = GetTimeString_LT_Month(liTime);
            }
            else if (liTime < TimeConstants.MILLISECONDS_PER_YEAR)
            {
                stTime = GetTimeString_LT_Year(liTime);
            }
            else
            {
                stTime = GetTimeString_GE_Year(liTime);
            }

            // Add microseconds only if microseconds are enabled
            if (0 != liUSeconds)
            {
                stTime = string.Format("{0}{1}{2}", stTime, liUSeconds, TimeConstants.UNIT_MICROSECOND);
            }

            return stTime;
        }

        private string GetTimeString_LT_Year(long liTime)
        {
            string stTime = string.Empty;
            long lMonths = liTime / TimeConstants.MILLISECONDS_PER_MONTH;
            liTime %= TimeConstants.MILLISECONDS_PER_MONTH;

            if (0 != lMonths)
                stTime = string.Format("{0}{1}", lMonths, TimeConstants.UNIT_MONTH);

            stTime += GetTimeString_LT_Month(liTime);
            return stTime;
        }

        private string GetTimeString_GE_Year(long liTime)
        {
            string stTime = string.Empty;
            // Reached only for values of at least a year, so lYears is at least 1 here; the
            // remainder continues into months.
            long lYears = liTime / TimeConstants.MILLISECONDS_PER_YEAR;
            liTime %= TimeConstants.MILLISECONDS_PER_YEAR;

            if (0 != lYears)
                stTime = string.Format("{0}{1}", lYears, TimeConstants.UNIT_YEAR);
           
            stTime += GetTimeString_LT_Year(liTime);

            return stTime;
        }

        /// <summary>
        /// Human readable time format for durations lower than a week
        /// </summary>
        /// <param name="liTime">time</param>
        /// <returns>formatted string</returns>
        private string GetTimeString_LT_Week(long liTime)
        {
            string stTime = string.Empty;
            // For 5 days and 3 hours this writes "5d" and passes 3 hours to GetTimeString_LT_Day,
            // giving "5d3h".
            long lDays = liTime / TimeConstants.MILLISECONDS_PER_DAY;
            liTime %= TimeConstants.MILLISECONDS_PER_DAY;

            if (0 != lDays)
                stTime = string.Format("{0}{1}", lDays, TimeConstants.UNIT_DAY);

            stTime += GetTimeString_LT_Day(liTime);

            return stTime;
        }

        #region embedded class SysTimeDate

        /// <summary>
        /// Receives the fields of the external conversion through its setters. Only time-of-day
        /// fields are stored, and any field that is never set reads as zero.
        /// </summary>
        private class SysTimeDate : ISysTimeDate
        {
            private int _iHour;
            private int _iMinute;
            private int _iSecond;
            private int _iMillisecond;

            internal int Hour 
            {
                get { return _iHour; }
            }
            internal int Minute
            {
                get { return _iMinute; }
            }
            internal int Second
            {
                get { return _iSecond; }
            }
            internal int Millisecond
            {
                get { return _iMillisecond; }
            }

            #region ISysTimeDate Members

            public void Set_wyear(int wyear)
            {
                // ignore this
            }

            public void Set_wmonth(int wmonth)
            {
                // ignore this
            }

            public void Set_wday(int wday)
            {
                // ignore this
            }

            public void Set_whour(int whour)
            {
                _iHour = whour;
            }

            public void Set_wminute(int wminute)
            {
                _iMinute = wminute;
            }

            public void Set_wsecond(int wsecond)
            {
                _iSecond = wsecond;
            }

            public void Set_wmilliseconds(int wmilliseconds)
            {
                _iMillisecond = wmilliseconds;
            }

            #endregion
        }
        #endregion
    }
}
