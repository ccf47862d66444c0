using System;
using System.Globalization;
using TimeZoneNames;

namespace Lanrovel.Engineering.Infrastructure.DateAndTime
{
    /// <summary>
    /// Klasse für getlokalisierte Zeitzonen ausgagend von dem Standard
    /// </summary>
    public static class LocalizedTimeZoneName
    {
        /// <summary>
        /// Erweiterungsmethode, um den Namen einer Zeitzone in der ausgewählten Sprache zu ermitteln.
        /// </summary>
        /// <param name="timeZone">Zeitzone, für die der lokalisierte Name ermittelt werden soll.</param>
        /// <param name="language">Sprache, in die der Zeitzone übersetzt werden soll.</param>
        public static string GetLocalizedName(this System.TimeZone timeZone, CultureInfo language)
        {
            // Names are always looked up for the local system zone; timeZone only decides standard
            // versus daylight. Only the two-letter language code is passed, so region variants of
            // a culture give the same name.
            var values = TZNames.GetNamesForTimeZone(TimeZoneInfo.Local.Id, language.TwoLetterISOLanguageName);
            // Checked at the current moment, so the result changes at each daylight-saving
            // transition.
            if (!timeZone.IsDaylightSavingTime(System.DateTime.Now))
            {
                return values.Standard;
            }
            else
            {
                return values.Daylight;
            }
        }
    }
}
