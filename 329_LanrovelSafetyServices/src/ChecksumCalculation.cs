/*
 * Computes CRC-32 checksums for the safety services and reduces a device checksum to its CRC part.
 * Every overload ends in the byte-array form, which runs the table-driven CRC over the bytes,
 * starting from a given base. Strings go in as UTF-8, and typed parameter values are first turned
 * into bytes by their data type. A parameter set is folded one value at a time, each result
 * serving as the base of the next. The lookup table is built once per process.
 */
using System.Globalization;
using Lanrovel.Safety.Services;

namespace Lanrovel.Safety.ChecksumCalculator;

/// <summary>
/// CRC-32 (polynomial 0xEDB88320) over raw bytes, texts, typed values and parameter sets. A base
/// checksum is continued, so hashing A and then B from A's result gives the CRC of A followed by B.
/// </summary>
public class ChecksumCalculation : IChecksumCalculation
{
	private static readonly uint[] Table = CreateTable();

	public Checksum CalculateChecksum( byte[] value )
	{
		return CalculateChecksum( value, null );
	}

	public Checksum CalculateChecksum( byte[] value, Checksum baseChecksum )
	{
		// Inverting the base undoes the final inversion below, so the register resumes where the
		// earlier run stopped; with no base it starts at 0xFFFFFFFF, the standard CRC-32 start.
		// Only the lower 32 bits of a base take part.
		uint crc = ~(uint)( baseChecksum?.Value ?? 0 );
		if( value != null )
		{
			foreach( byte b in value )
			{
				crc = Table[( crc ^ b ) & 0xFF] ^ ( crc >> 8 );
			}
		}
		// A null or empty array returns the base unchanged; with no base the result is 0, because
		// the two inversions cancel.
		return new Checksum( ~crc );
	}

	public Checksum CalculateChecksum( string value, Checksum baseChecksum )
	{
		return CalculateChecksum( value == null ? null : Encoding.UTF8.GetBytes( value ), baseChecksum );
	}

	public Checksum CalculateChecksum( short value, Checksum baseChecksum )
	{
		// The two bytes are taken in the machine's byte order.
		return CalculateChecksum( BitConverter.GetBytes( value ), baseChecksum );
	}

	/// <summary>
	/// Values are turned into bytes like the description documents do: booleans as one byte,
	/// 8-bit values widened to two bytes, other integers in their own width.
	/// </summary>
	public Checksum CalculateChecksum( object value, ParameterDataType dataType, Checksum baseChecksum )
	{
		return CalculateChecksum( GetBytes( value, dataType ), baseChecksum );
	}

	public Checksum CalculateChecksum( IEnumerable<IParameterValue> parameterValues )
	{
		Checksum checksum = null;
		foreach( IParameterValue parameterValue in parameterValues )
		{
			// Each value continues from the previous result, so changing the order of the set
			// changes the checksum.
			checksum = CalculateChecksum( parameterValue.Value, parameterValue.Parameter.DataType, checksum );
		}
		// An empty set gives the checksum of no bytes, which is 0.
		return checksum ?? CalculateChecksum( new byte[0] );
	}

	/// <summary>
	/// A device checksum holds the parameter set version in its upper 32 bits and the CRC in the
	/// lower ones.
	/// </summary>
	public Checksum DecodeChecksum( Checksum checksum )
	{
		if( checksum == null )
		{
			throw new ArgumentNullException( nameof( checksum ) );
		}
		// For example, 0x0000000312345678 keeps only 0x12345678.
		return new Checksum( checksum.Value & 0xFFFFFFFF );
	}

	private static byte[] GetBytes( object value, ParameterDataType dataType )
	{
		if( value == null )
		{
			// A null value yields no bytes, so the running checksum stays as it was.
			return null;
		}
		if( value is byte[] bytes )
		{
			// Byte arrays are hashed exactly as given, whatever the data type.
			return bytes;
		}
		var culture = CultureInfo.InvariantCulture;
		switch( dataType )
		{
			case ParameterDataType.Boolean:
			case ParameterDataType.BOOL:
			case ParameterDataType.BOOLEAN:
				// Text counts as true only for "1" or "true" in any case, and anything else, "0"
				// included, is false; non-text values go through Convert.ToBoolean and become a
				// single byte.
				return BitConverter.GetBytes( value is string text ? text == "1" || string.Equals( text, bool.TrueString, StringComparison.OrdinalIgnoreCase ) : Convert.ToBoolean( value, culture ) );
			case ParameterDataType.Byte:
			case ParameterDataType.BYTE:
			case ParameterDataType.UnsignedByte:
			case ParameterDataType.USINT:
				// For example, the byte 0x05 becomes the two bytes 05 00 on a little-endian
				// machine.
				return BitConverter.GetBytes( (short)Convert.ToByte( value, culture ) );
			case ParameterDataType.SINT:
				return BitConverter.GetBytes( (short)Convert.ToSByte( value, culture ) );
			case ParameterDataType.Short:
			case ParameterDataType.SignedWord:
				return BitConverter.GetBytes( Convert.ToInt16( value, culture ) );
			case ParameterDataType.UnsignedShort:
			case ParameterDataType.UNSIGNED16:
			case ParameterDataType.UnsignedWord:
			case ParameterDataType.Word:
				return BitConverter.GetBytes( Convert.ToUInt16( value, culture ) );
			case ParameterDataType.Integer:
			case ParameterDataType.INTEGER:
			case ParameterDataType.INTEGER32:
			case ParameterDataType.DINT:
			case ParameterDataType.SignedDoubleWord:
				return BitConverter.GetBytes( Convert.ToInt32( value, culture ) );
			case ParameterDataType.UnsignedInteger:
			case ParameterDataType.UNSIGNED32:
			case ParameterDataType.UDINT:
			case ParameterDataType.UnsignedDoubleWord:
			case ParameterDataType.DWord:
				return BitConverter.GetBytes( Convert.ToUInt32( value, culture ) );
			case ParameterDataType.Long:
			case ParameterDataType.LongInteger:
			case ParameterDataType.INTEGER64:
			case ParameterDataType.LINT:
			case ParameterDataType.SignedQuodleWord:
				return BitConverter.GetBytes( Convert.ToInt64( value, culture ) );
			case ParameterDataType.UnsigendLongInteger:
			case ParameterDataType.UNSIGNED64:
			case ParameterDataType.ULINT:
			case ParameterDataType.UnsignedQuodleWord:
			case ParameterDataType.QWord:
				return BitConverter.GetBytes( Convert.ToUInt64( value, culture ) );
			default:
				// Any other data type is hashed as the value's invariant-culture text in UTF-8.
				return Encoding.UTF8.GetBytes( Convert.ToString( value, culture ) );
		}
	}

	private static uint[] CreateTable()
	{
		var table = new uint[256];
		for( uint i = 0; i < table.Length; i++ )
		{
			uint entry = i;
			for( int bit = 0; bit < 8; bit++ )
			{
				// Builds the reflected CRC-32 table: each entry is its index passed through eight
				// shift-and-polynomial rounds.
				entry = ( entry & 1 ) != 0 ? 0xEDB88320 ^ ( entry >> 1 ) : entry >> 1;
			}
			table[i] = entry;
		}
		return table;
	}
}
