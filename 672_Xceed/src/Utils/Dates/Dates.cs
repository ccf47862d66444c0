using System;

namespace Xceed.Utils.Dates
{
	internal sealed class Dates
	{
    /// <summary>
    /// Converts the dosDate and dosTime unsigned 16-bits short values into a DateTime type.
    /// </summary>
    /// <param name="dosDate">The dos date.</param>
    /// <param name="dosTime">The dos time.</param>
    /// <returns>The DateTime object with the correct values parsed.</returns>
    public static DateTime FromDosDateTime( ushort dosDate, ushort dosTime )
    {
      // for date ushort
      int day = dosDate & DayMask;
      // DOS date bits: day 0-4, month 5-8, year 9-15, counted from 1980. For example, 0x5A21 gives
      // 2025-01-01.
      int month = ( dosDate & MonthMask ) >> 5;
      int year = ( ( dosDate & YearMask ) >> 9 ) + 1980;

      // for time ushort
      int hours = ( dosTime & HoursMask ) >> 11;
      int minutes = ( dosTime & MinutesMask ) >> 5;
      // The seconds are stored halved, so only even seconds survive a round trip.
      int seconds = ( dosTime & SecondsMask ) * 2;

      return new DateTime( year, month, day, hours, minutes, seconds );
    }

    /// <summary>
    /// Converts a DateTime into two unsigned 16-bits short value and assign it to dosDate and dosTime.
    /// </summary>
    /// <param name="dateTime">The DateTime object to parse.</param>
    /// <param name="dosDate">The output value for the date.</param>
    /// <param name="dosTime">The output value for the time.</param>
    public static void ToDosDateTime( DateTime dateTime, out ushort dosDate, out ushort dosTime )
    {
      // a date prior to 1980/1/1
      if( dateTime.Year < 1980 )
      {
        // Dates before 1980 map to the smallest value, 1980-01-01 00:00, since DOS dates cannot go
        // earlier.
        dosDate = DosDateMinValue;
        dosTime = DosTimeMinValue;
        return;
      }

      dosDate = 0;
      dosTime = 0;

      dosDate |= ( ushort )( ( dateTime.Year - 1980 ) << 9 ); // 7 bits
      dosDate |= ( ushort )( dateTime.Month << 5 ); // 4 bits
      dosDate |= ( ushort )dateTime.Day; // 5 bits

      dosTime |= ( ushort )( dateTime.Hour << 11 ); // 5 bits
      dosTime |= ( ushort )( dateTime.Minute << 5 ); // 6 bits
      dosTime |= ( ushort )( dateTime.Second / 2 ); // 5 bits
    }

    /// <summary>
    /// Converts an unix date and time counter from January 1, 1970 in England, in to a DateTime object. 
    /// </summary>
    /// <param name="unixDateTime">An unix date time counter to parse.</param>
    /// <returns>The DateTime corresponding to this counter.</returns>
    public static DateTime FromUnixDateTime( uint unixDateTime )
    {
      // 116444736000000000 is the number of 100 ns ticks from 1601 to 1970, so a value of 1 gives
      // 1970-01-01 00:00:01 UTC, which is then converted to local time.
      return DateTime.FromFileTime( unixDateTime * 10000000L + 116444736000000000L );
    }

    /// <summary>
    /// Converts a DateTime into an uint counter to represent the number of seconds since January 1, 1970 in England.
    /// </summary>
    /// <param name="dateTime">The DateTime object to parse.</param>
    /// <returns>The number of seconds since January 1, 1970.</returns>
    public static uint ToUnixDateTime( DateTime dateTime )
    {
      long fileTime = dateTime.ToFileTime( );
      // Times before 1970 return 0, and the result keeps only the low 32 bits of the seconds
      // count.
      if( fileTime < 116444736000000000 )
        return 0u;
      fileTime -= 116444736000000000L;
      fileTime /= 10000000L;
      return (uint)( fileTime & 0xFFFFFFFF );
    }

		#region Private fields
    
		private const ushort DayMask = 31; // first 5 bits
    private const ushort MonthMask = 480; // the 4 next bits
    private const ushort YearMask = 65024; // the 7 last bits

    private const ushort SecondsMask = 31;
    private const ushort MinutesMask = 2016;
    private const ushort HoursMask = 63488;
		#endregion Private fields
    
    /// <summary>
    /// 33 encodes day 1, month 1, year offset 0, which is 1980-01-01.
    /// </summary>
    public const ushort DosDateMinValue = 33;
    public const ushort DosTimeMinValue = 0;

  }
}
