/*
 * Converts safety parameter values between text, raw bytes, typed CLR values and hex display text.
 * GetValueType is the single map from data type to CLR type, and every other method goes through
 * it. Text is trimmed and parsed with the invariant culture, and booleans also accept 1 and 0.
 * Bytes are read into an unsigned 64-bit number and then narrowed to the target type. Data types
 * with no CLR type are refused: CanConvert returns false, and the ConvertToObject overloads throw
 * NotSupportedException.
 */
using System;
using System.Collections;
using System.Linq;
using Lanrovel.Safety.Model;
using System.Globalization;

namespace Lanrovel.Safety.Common;

/// <summary>
/// Converts parameter values between their text, byte and typed forms. Each data type has one
/// CLR type: booleans bool, 8-bit values byte, other integers their own width.
/// </summary>
public static class Converter
{
	public static bool CanConvert( ParameterDataType dataType, string value )
	{
		// A null text, or a data type with no CLR type, fails before any parse is tried.
		if( value == null || GetValueType( dataType ) == null )
		{
			return false;
		}
		try
		{
			// The parsed result is discarded, because only whether parsing throws matters;
			// exception types other than the two below are not caught.
			ConvertToObject( dataType, value );
			return true;
		}
		catch( FormatException )
		{
			return false;
		}
		catch( OverflowException )
		{
			return false;
		}
	}

	/// <summary>
	/// A typed value can be used when it is boxed as the exact type of the data type.
	/// </summary>
	public static bool CanConvert( ParameterDataType dataType, object value )
	{
		// Only an exact type match passes: an int 5 for a UDINT parameter, or a byte for a BOOL
		// one, is refused.
		return value != null && GetValueType( dataType ) == value.GetType();
	}

	public static T Convert<T>( string value )
	{
		if( typeof( T ) == typeof( bool ) )
		{
			// Booleans bypass ChangeType so that "1" and "0" are accepted.
			return (T)(object)ToBoolean( value );
		}
		// For example, Convert<int>(" 42 ") gives 42.
		return (T)System.Convert.ChangeType( value.Trim(), typeof( T ), CultureInfo.InvariantCulture );
	}

	public static object ConvertToObject( ParameterDataType dataType, string value )
	{
		Type type = GetValueType( dataType ) ?? throw new NotSupportedException( dataType.ToString() );
		if( type == typeof( bool ) )
		{
			return ToBoolean( value );
		}
		return System.Convert.ChangeType( value.Trim(), type, CultureInfo.InvariantCulture );
	}

	/// <summary>
	/// Reads a little-endian value; missing high bytes count as zero, extra bytes are ignored.
	/// </summary>
	public static object ConvertToObject( ParameterDataType dataType, byte[] value )
	{
		Type type = GetValueType( dataType ) ?? throw new NotSupportedException( dataType.ToString() );
		var buffer = new byte[8];
		// At most eight bytes are copied; for example, {0x34, 0x12} for a SignedWord gives raw
		// 0x1234 and then the short 0x1234 on a little-endian machine.
		Array.Copy( value, buffer, Math.Min( value.Length, buffer.Length ) );
		ulong raw = BitConverter.ToUInt64( buffer, 0 );
		if( type == typeof( bool ) )
		{
			// Only the lowest byte decides a boolean.
			return ( raw & 0xFF ) != 0;
		}
		if( type == typeof( byte ) ) return (byte)raw;
		if( type == typeof( short ) ) return (short)raw;
		if( type == typeof( ushort ) ) return (ushort)raw;
		if( type == typeof( int ) ) return (int)raw;
		if( type == typeof( uint ) ) return (uint)raw;
		if( type == typeof( long ) ) return (long)raw;
		// Only ulong is left at this point, so raw is returned unchanged.
		return raw;
	}

	/// <summary>
	/// Numbers and arrays become comma-separated "0x" hex items padded to the value's width;
	/// other values keep their plain text.
	/// </summary>
	public static string GetValueString( object value )
	{
		if( value == null )
		{
			return null;
		}
		// Strings are enumerable too, so they are excluded to keep their text; each item of an
		// array or list is formatted on its own, for example byte[] {1, 255} gives "0x01,0xFF".
		if( value is IEnumerable items && !( value is string ) )
		{
			return string.Join( ",", items.Cast<object>().Select( GetValueString ) );
		}
		switch( value )
		{
			case bool flag: return flag ? "0x01" : "0x00";
			case byte number: return "0x" + number.ToString( "X2", CultureInfo.InvariantCulture );
			// Negative values print as their two's complement, for example short -1 gives
			// "0xFFFF".
			case short number: return "0x" + number.ToString( "X4", CultureInfo.InvariantCulture );
			case ushort number: return "0x" + number.ToString( "X4", CultureInfo.InvariantCulture );
			case int number: return "0x" + number.ToString( "X8", CultureInfo.InvariantCulture );
			case uint number: return "0x" + number.ToString( "X8", CultureInfo.InvariantCulture );
			case long number: return "0x" + number.ToString( "X16", CultureInfo.InvariantCulture );
			case ulong number: return "0x" + number.ToString( "X16", CultureInfo.InvariantCulture );
			default: return System.Convert.ToString( value, CultureInfo.InvariantCulture );
		}
	}

	/// <summary>
	/// This is the one place in the class that ties each data type to its CLR type;
	/// ChecksumCalculation.GetBytes keeps its own list of the same groups.
	/// </summary>
	public static Type GetValueType( ParameterDataType dataType )
	{
		switch( dataType )
		{
			case ParameterDataType.Boolean:
			case ParameterDataType.BOOL:
			case ParameterDataType.BOOLEAN:
				return typeof( bool );
			case ParameterDataType.Byte:
			case ParameterDataType.BYTE:
			case ParameterDataType.UnsignedByte:
			case ParameterDataType.USINT:
				return typeof( byte );
			case ParameterDataType.Short:
			case ParameterDataType.SignedWord:
				return typeof( short );
			case ParameterDataType.UnsignedShort:
			case ParameterDataType.UNSIGNED16:
			case ParameterDataType.UnsignedWord:
			case ParameterDataType.Word:
				return typeof( ushort );
			case ParameterDataType.Integer:
			case ParameterDataType.INTEGER:
			case ParameterDataType.INTEGER32:
			case ParameterDataType.DINT:
			case ParameterDataType.SignedDoubleWord:
				return typeof( int );
			case ParameterDataType.UnsignedInteger:
			case ParameterDataType.UNSIGNED32:
			case ParameterDataType.UDINT:
			case ParameterDataType.UnsignedDoubleWord:
			case ParameterDataType.DWord:
				return typeof( uint );
			case ParameterDataType.Long:
			case ParameterDataType.LongInteger:
			case ParameterDataType.INTEGER64:
			case ParameterDataType.LINT:
			case ParameterDataType.SignedQuodleWord:
				return typeof( long );
			case ParameterDataType.UnsigendLongInteger:
			case ParameterDataType.UNSIGNED64:
			case ParameterDataType.ULINT:
			case ParameterDataType.UnsignedQuodleWord:
			case ParameterDataType.QWord:
				return typeof( ulong );
			default:
				return null;
		}
	}

	private static bool ToBoolean( string value )
	{
		string text = value.Trim();
		if( text == "1" ) return true;
		if( text == "0" ) return false;
		// Anything other than 1, 0, or true/false in any case throws FormatException, which
		// CanConvert turns into false.
		return bool.Parse( text );
	}
}
