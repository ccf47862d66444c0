using System;

namespace Xceed.Utils
{
  internal sealed class Convert
  {
    #region Public Methods

    /// <summary>
    /// Converts a number to its octal string representation.
    /// </summary>
    /// <param name="number">Number to convert.</param>
    /// <returns>String representation of number, expressed in base 8.</returns>
    public static string ToOctal( int number )
    {
      // Digits are built by recursion, most significant digit first; for example 64 gives "100".
      // Negative values are returned as their decimal text without conversion.
      if( number < 8 )
        return number.ToString();

      return Convert.ToOctal( System.Convert.ToInt32( number / 8 ) ) + ( number % 8 );
    }

    /// <summary>
    /// Converts a number to its octal string representation.
    /// </summary>
    /// <param name="number">Number to convert.</param>
    /// <returns>String representation of number, expressed in base 8.</returns>
    public static string ToOctal( uint number )
    {
      // Builds the same digits as the int overload; for example 9 gives "11".
      if( number < 8 )
        return number.ToString();

      return Convert.ToOctal( System.Convert.ToUInt32( number / 8 ) ) + ( number % 8 );
    }

    /// <summary>
    /// Converts a number to its octal string representation.
    /// </summary>
    /// <param name="number">Number to convert.</param>
    /// <returns>String representation of number, expressed in base 8.</returns>
    public static string ToOctal( long number )
    {
      // Builds the same digits as the int overload, over the full long range.
      if( number < 8 )
        return number.ToString();

      return Convert.ToOctal( System.Convert.ToInt64( number / 8 ) ) + ( number % 8 );
    }

    #endregion
  }
}
