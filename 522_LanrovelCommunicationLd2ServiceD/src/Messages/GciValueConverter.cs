using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages
{
  /// <summary>
  ///   Provides methods to convert between .Net data types and byte[] arrays that encode typed values.
  /// </summary>
  /// <remarks>
  ///   Add an unit test for new cases.<br/>
  ///   Do not add high-level or driver dependent code.
  /// </remarks>
  public static class GciValueConverter
  {
    /// <summary>
    ///   Encodes the given value as specified by the .Net type or raises an exception for unexpected types.
    /// </summary>
    /// <remarks>
    ///   Do not call this method to encode a string. Only use it in conjunction with <see cref="SoltanoDataType.UnsignedByte" />.
    /// </remarks>
    /// <param name="value">
    ///   Equatable to the .Net type given by a certain <see cref="SoltanoDataType" />. 
    /// </param>
    /// <returns>
    ///   The encoded form of the value.
    /// </returns>
    public static byte[] GetBytes( object value, SoltanoDataType dataType )
    {
      // BitConverter writes in the host's byte order. On a little-endian host, Int32 300 becomes
      // 2C 01 00 00.
      switch ( dataType )
      {
        case SoltanoDataType.Empty      : return Array.Empty<byte>();
        case SoltanoDataType.I2     : return BitConverter.GetBytes( Convert.ToInt16( value ) );
        case SoltanoDataType.I4     : return BitConverter.GetBytes( Convert.ToInt32( value ) );
        case SoltanoDataType.R4     : return BitConverter.GetBytes( Convert.ToSingle( value ) );
        case SoltanoDataType.R8: return BitConverter.GetBytes( Convert.ToDouble( value ) );
        // Surrounding spaces and NUL characters are trimmed before encoding, and no terminator is
        // appended. Both " AB " and "AB\0\0" encode as two bytes.
        case SoltanoDataType.String : return GetGciEncoding().GetBytes( value.ToString().Trim().Trim('\0') );
        // True is sent as the two bytes FF FF and false as two zero bytes. Only bool, int and byte
        // can produce true; a positive long or short, for example, encodes as false.
        case SoltanoDataType.Bool : return value is bool boolValue && boolValue ||
                                            value is int intValue && intValue > 0  ||
                                            value is byte uintValue && uintValue > 0
                                           ? new byte[]{0xff, 0xff}
                                           : new byte[2];
        // Both byte-like cases always return exactly one byte.
        case SoltanoDataType.I1:   return FromSignedByteLike( value );
        case SoltanoDataType.Ui1: return FromUnsignedByteLike( value );
        case SoltanoDataType.Ui2:        return BitConverter.GetBytes( Convert.ToUInt16( value ) );
        case SoltanoDataType.Ui4:        return BitConverter.GetBytes( Convert.ToUInt32( value ) );
        case SoltanoDataType.I8:         return BitConverter.GetBytes( Convert.ToInt64( value ) );
        case SoltanoDataType.Ui8:        return BitConverter.GetBytes( Convert.ToUInt64( value ) );
        case SoltanoDataType.ByteArray:  return (byte[]) value;
        default:                       throw new ArgumentOutOfRangeException( nameof( dataType ), dataType, null );
      }
    }
    
    private static byte[] FromUnsignedByteLike( object obj )
    {
      switch ( obj )
      {
        case byte    byteValue   : return new[]{byteValue};
        // A negative sbyte is reinterpreted rather than rejected, so -1 becomes FF. Wider types go
        // through Convert.ToByte, which throws OverflowException outside 0..255, for example for
        // int 256 or int -1.
        case sbyte   sbyteValue  : return new[]{unchecked((byte)sbyteValue)};
        case int     intValue    : return new[]{Convert.ToByte( intValue )};
        case uint    uintValue   : return new[]{Convert.ToByte( uintValue )};
        case short   shortValue  : return new[]{Convert.ToByte( shortValue )};
        case ushort  ushortValue : return new[]{Convert.ToByte( ushortValue )};
        case long    longValue   : return new[]{Convert.ToByte( longValue )};
        case ulong   ulongValue  : return new[]{Convert.ToByte( ulongValue )};
        // Null, strings, floating-point values and any other type end here with the value and its
        // type in the message.
        default: throw new OverflowException( string.Format( TextData.ErrorGciValueConverterNotAnUnsignedByte, obj, obj?.GetType() ) );
      }
    }
    
    private static byte[] FromSignedByteLike( object obj )
    {
      switch ( obj )
      {
        // A byte is copied unchanged, so 200 is sent as C8 even though it is outside the sbyte
        // range.
        case byte    uintValue   : return new[]{uintValue};
        case sbyte   intValue    : return new[]{unchecked((byte)intValue)};
        // Wider types must lie within -128..127, or Convert.ToSByte throws OverflowException. An
        // int -2 is then sent as FE.
        case int     intValue    : return new[]{unchecked((byte)Convert.ToSByte( intValue ))};
        case uint    uintValue   : return new[]{unchecked((byte)Convert.ToSByte( uintValue ))};
        case short   shortValue  : return new[]{unchecked((byte)Convert.ToSByte( shortValue ))};
        case ushort  ushortValue : return new[]{unchecked((byte)Convert.ToSByte( ushortValue ))};
        case long    longValue   : return new[]{unchecked((byte)Convert.ToSByte( longValue ))};
        case ulong   ulongValue  : return new[]{unchecked((byte)Convert.ToSByte( ulongValue ))};
        default: throw new OverflowException( string.Format( TextData.ErrorGciValueConverterNotASignedByte, obj, obj?.GetType() ) );
      }
    }
    
    /// <summary>
    ///   Converts the given string to an 8bit ASCII coded byte array.
    /// </summary>
    /// <remarks>
    ///   Only use this method to create a byte[] for set parameter requests when the type is <see cref="SoltanoDataType.CharArray"/>.
    /// </remarks>
    /// <param name="text">
    ///   The text to convert.
    /// </param>
    /// <returns>
    ///   An 8bit ASCII coded byte array that represents the given text.
    /// </returns>
    public static byte[] GetBytesWithZero( string text )
    {
      // Null or empty text still yields a single zero byte, so the receiver always gets a
      // terminated string.
      if ( string.IsNullOrEmpty( text ) )
      {
        return new byte[1];
      }

      // Characters outside ASCII become '?'. The extra slot at the end stays zero and acts as the
      // terminator, so "ab" gives 61 62 00.
      var html = Encoding.ASCII.GetBytes( text );
      var bytes = new byte[html.Length + 1];
      html.CopyTo( bytes, 0 );
      return bytes;
    }
    
    /// <summary>
    ///   Gets the string represented by the given data. 
    /// </summary>
    /// <remarks>
    ///   Uses 7bit encoding. Beware to use this method only for text that is really encoded that way!!
    /// </remarks>
    /// <param name="data"></param>
    /// <param name="offset"></param>
    /// <param name="length"></param>
    /// <returns></returns>
    public static string GetStringFromBytes( byte[] data, int offset, int length )
    {
      // Null or empty data returns an empty string without checking offset or length. Otherwise an
      // offset or length outside the array throws from the encoding.
      if ( data is null ||
           data.Length == 0 ) return "";
      
      // Leading and trailing NUL characters and spaces are removed from the decoded text.
      return Encoding.UTF7.GetString( data, offset, length ).Trim('\0',' ');
    }

    /// <summary>
    ///   Gets the value for the given data type of a subarray of given data.
    /// </summary>
    /// <param name="data">
    ///   The original array that contains encoded values.
    /// </param>
    /// <param name="dataType">
    ///   The type of value to decode.
    /// </param>
    /// <param name="startIndex">
    ///   The index from which to start decoding the value.
    /// </param>
    /// <param name="maxLength">
    ///   The maximum length in bytes to cover. May be larger than the data length. Default is unlimited.
    /// </param>
    /// <returns>
    ///   The decoded value of the given type. 
    /// </returns>
    public static object GetValue( byte[] data, SoltanoDataType dataType, int startIndex, int maxLength = int.MaxValue )
    {
      // The maximum length is capped at the bytes left after startIndex. With 10 bytes of data,
      // startIndex 4 and the default maxLength, length is 6. Only CharArray and Array_USINT use
      // it; fixed-size types read their own width and throw if the data is too short.
      int length = Math.Min( maxLength, (data.Length - startIndex) );

      switch ( dataType )
      {
        case SoltanoDataType.Empty:       
          return null;
        
        case SoltanoDataType.I2:
          return BitConverter.ToInt16( data, startIndex );
        
        case SoltanoDataType.I4:
          return BitConverter.ToInt32( data, startIndex );
        
        case SoltanoDataType.R4:
          return BitConverter.ToSingle( data, startIndex );
        
        case SoltanoDataType.R8:
          return BitConverter.ToDouble( data, startIndex );

        case SoltanoDataType.String:
          return GetGciEncoding().GetString( data, startIndex, length ).Trim().Trim('\0');

        case SoltanoDataType.Bool:
          // Any non-zero byte reads as true. Only the first byte is examined, although encoding
          // writes two.
          return data[startIndex] > 0;

        case SoltanoDataType.I1:
          // The byte is reinterpreted, so FF decodes as -1.
          return unchecked((sbyte)data[startIndex]);

        case SoltanoDataType.Ui1:
          return data[startIndex];

        case SoltanoDataType.Ui2:
          return BitConverter.ToUInt16( data, startIndex );

        case SoltanoDataType.Ui4:
          return BitConverter.ToUInt32( data, startIndex );

        case SoltanoDataType.I8:
          return BitConverter.ToInt64( data, startIndex );

        case SoltanoDataType.Ui8:
          return BitConverter.ToUInt64( data, startIndex );

        case SoltanoDataType.ByteArray:        
          return data.Skip( startIndex ).Take( length ).ToArray();

        default: throw new ArgumentOutOfRangeException( nameof( dataType ), dataType, null );
      }
    }

    /// <summary>
    /// Text values use Encoding.Default, which on .NET 8 is UTF-8.
    /// </summary>
    private static Encoding GetGciEncoding()
    {
      return Encoding.Default;
    }
  }
}
