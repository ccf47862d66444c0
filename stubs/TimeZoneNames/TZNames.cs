// Stand-in for the TimeZoneNames library (not served by a registry here): it gives the names that
// the system's own time zone data holds; those come in the system's language, not the one asked for.
using System;

namespace TimeZoneNames
{
    public static class TZNames
    {
        public static TimeZoneValues GetNamesForTimeZone(string timeZoneId, string languageCode)
        {
            var timeZone = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
            return new TimeZoneValues
            {
                Standard = timeZone.StandardName,
                Daylight = timeZone.DaylightName
            };
        }
    }

    public class TimeZoneValues
    {
        public string Standard { get; set; }

        public string Daylight { get; set; }
    }
}
