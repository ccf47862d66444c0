using System;

namespace Xceed.Utils.Dates
{
  /// <summary>
  /// Dos/UNIX dates manipulation.
  /// </summary>
  internal sealed class Dates
  {
    #region Private Constants

    private const ushort DayMask = 0x1F;      // 31 days
    private const ushort MonthMask = 0x1E0;     // 12 months
    private const ushort YearMask = 0xFE00;    // 127 (+ 1980) years
    private const ushort SecondsMask = 0x1F;      // 31 (*2)
    private const ushort MinutesMask = 0x7E0;     // 63 minutes
    private const ushort HoursMask = 0xF800;    // 24 hours

    #endregion       

    #region DosDateTime

    /// <summary>
    /// Minimum value of a Dos date (year 1980).
    /// </summary>
    [CLSCompliant( false )]
    public const ushort DosDateMinValue = 0x21;     // Jan 1 1980.

    /// <summary>
    /// Minimal value of a Dos time.
    /// </summary>
    [CLSCompliant( false )]
    public const ushort DosTimeMinValue = 0x00;     // Midnight.

    /// <summary>
    /// Converts a dos date and time to a .NET DateTime object.
    /// </summary>
    /// <param name="dosDate">Dos date to convert.</param>
    /// <param name="dosTime">Dos time to convert.</param>
    /// <returns>A DateTime object whose value is the date and time represented by dosDate and dosTime.</returns>
    [CLSCompliant( false )]
    public static DateTime FromDosDateTime( ushort dosDate, ushort dosTime )
    {
      // The date packs the year since 1980 in bits 9-15, the month in bits 5-8 and the day in bits
      // 0-4; 0x21 decodes to 1 January 1980.
      int day = ( dosDate & Dates.DayMask );
      int month = ( dosDate & Dates.MonthMask ) >> 5;
      int year = ( ( dosDate & Dates.YearMask ) >> 9 ) + 1980;

      // The time packs the hour in bits 11-15, the minute in bits 5-10 and the second halved in
      // bits 0-4.
      int hours = ( dosTime & Dates.HoursMask ) >> 11;
      int minutes = ( dosTime & Dates.MinutesMask ) >> 5;
      int seconds = ( dosTime & Dates.SecondsMask ) * 2;

      // Out-of-range fields, such as a zero month, make the DateTime constructor throw.
      return new DateTime( year, month, day, hours, minutes, seconds );
    }

    /// <summary>
    /// Converts a .NET DateTime object into a dos date and time.
    /// </summary>
    /// <param name="dateTime">DateTime object to convert.</param>
    /// <param name="dosDate">Resulting dos date.</param>
    /// <param name="dosTime">Resulting dos time.</param>
    [CLSCompliant( false )]
    public static void ToDosDateTime( DateTime dateTime, out ushort dosDate, out ushort dosTime )
    {
      // Years before 1980 cannot be encoded and are clamped to midnight on 1 January 1980.
      if( dateTime.Year < 1980 )
      {
        // Date too old. Use min value.
        dosDate = Dates.DosDateMinValue;
        dosTime = Dates.DosTimeMinValue;

        return;
      }

      dosDate = 0;
      dosTime = 0;

      dosDate |= (ushort)( ( dateTime.Year - 1980 ) << 9 );
      dosDate |= (ushort)( dateTime.Month << 5 );
      dosDate |= (ushort)( dateTime.Day );

      dosTime |= (ushort)( dateTime.Hour << 11 );
      dosTime |= (ushort)( dateTime.Minute << 5 );
      // Seconds are stored halved, so odd seconds round down; 13 is stored as 6 and read back as
      // 12.
      dosTime |= (ushort)( dateTime.Second / 2 );
    }

    #endregion

    #region UnixDateTime

    /// <summary>
    /// Converts the specified UNIX date (number of seconds since Jan 1 1970) to a .NET DateTime object.
    /// </summary>
    /// <param name="unixDateTime">UNIX date to convert.</param>
    /// <returns>A .NET DateTime object.</returns>
    [CLSCompliant( false )]
    public static DateTime FromUnixDateTime( uint unixDateTime )
    {
      // The constant is the FILETIME tick count of 1 January 1970, at 10,000,000 ticks per second.
      // FromFileTime returns local time.
      return DateTime.FromFileTime( (long)unixDateTime * 10000000L + 116444736000000000L );
    }

    /// <summary>
    /// Converts a .NET DateTime object into a 32-bit UNIX DateTime (number of seconds since Jan 1 1970).
    /// </summary>
    /// <param name="dateTime">DateTime object to convert.</param>
    /// <returns>The corresponding UNIX date.</returns>
    [CLSCompliant( false )]
    public static uint ToUnixDateTime( DateTime dateTime )
    {
      long fileTime = dateTime.ToFileTime();
      // Times before 1970 map to zero.
      if( fileTime < 116444736000000000L )
        return 0;

      fileTime -= 116444736000000000L;
      fileTime /= 10000000L;

      // Results past the 32-bit range are truncated to their low 32 bits.
      return (uint)( fileTime & (long)uint.MaxValue );
    }

    #endregion UnixDateTime
  }
}
