/*
 * Encodes a safety parameter value and checks and decodes it again. EncryptValue checks through
 * Converter that the value fits the parameter's data type, turns it into bytes, appends their
 * complement and wraps the result through the parameter value factory. DecryptValue compares the
 * two halves before reading the first half back as the typed value. Failures return an
 * unsuccessful OperationResult with a message; only a null parameter throws.
 */
using System;
using System.Linq;
using Lanrovel.Safety.Model;
using System.Globalization;
using Lanrovel.Safety.Common;
using Lanrovel.Safety.Services;

namespace Lanrovel.Safety.ParameterCoder;

/// <summary>
/// Encodes a parameter value as its little-endian bytes followed by their bitwise complement, so a
/// value that was damaged or not built for the parameter fails to decode.
/// </summary>
public class ParameterCoder : IParameterCoder
{
	private readonly IParameterValueFactory parameterValueFactory;

	public ParameterCoder( IParameterValueFactory parameterValueFactory )
	{
		this.parameterValueFactory = parameterValueFactory;
	}

	public OperationResult<IParameterValue> EncryptValue( ISafetyParameter parameter, object value )
	{
		if( parameter == null )
		{
			throw new ArgumentNullException( nameof( parameter ) );
		}
		if( !Converter.CanConvert( parameter.DataType, value ) )
		{
			return new OperationResult<IParameterValue>( false, null, string.Format( CultureInfo.InvariantCulture, "Value '{0}' is not valid for parameter {1}.", value, parameter.Id ) );
		}
		byte[] plain = GetBytes( value );
		int length = plain.Length;
		// For example, a short 0x1234 gives 34 12 CB ED on a little-endian machine: the bytes,
		// then each byte inverted.
		var encoded = new byte[length * 2];
		for( int i = 0; i < length; i++ )
		{
			encoded[i] = plain[i];
			encoded[length + i] = (byte)~plain[i];
		}
		return new OperationResult<IParameterValue>( true, parameterValueFactory.CreateParameterValue( parameter, encoded ) );
	}

	public OperationResult<IParameterValue> EncryptValue( ISafetyParameter parameter, string value )
	{
		if( parameter == null )
		{
			throw new ArgumentNullException( nameof( parameter ) );
		}
		if( !Converter.CanConvert( parameter.DataType, value ) )
		{
			return new OperationResult<IParameterValue>( false, null, string.Format( CultureInfo.InvariantCulture, "Value '{0}' is not valid for parameter {1}.", value, parameter.Id ) );
		}
		// ConvertToObject returns the exact CLR type, so the check in the object overload passes.
		return EncryptValue( parameter, Converter.ConvertToObject( parameter.DataType, value ) );
	}

	public OperationResult<IParameterValue> DecryptValue( ISafetyParameter parameter, byte[] value )
	{
		if( parameter == null )
		{
			throw new ArgumentNullException( nameof( parameter ) );
		}
		int length = value == null ? 0 : value.Length / 2;
		// Null, empty or odd-length input fails here, as does a data type with no CLR type; for
		// example, five bytes give a length of 2, and 5 is not 4.
		bool valid = length > 0 && value.Length == length * 2 && Converter.GetValueType( parameter.DataType ) != null;
		for( int i = 0; valid && i < length; i++ )
		{
			// Stops at the first byte whose partner is not its complement.
			valid = value[length + i] == (byte)~value[i];
		}
		if( !valid )
		{
			return new OperationResult<IParameterValue>( false, null, string.Format( CultureInfo.InvariantCulture, "The value of parameter {0} is damaged.", parameter.Id ) );
		}
		// Only the first half is read, and Converter pads or cuts it to fit the type.
		object plain = Converter.ConvertToObject( parameter.DataType, value.Take( length ).ToArray() );
		return new OperationResult<IParameterValue>( true, parameterValueFactory.CreateParameterValue( parameter, plain ) );
	}

	private static byte[] GetBytes( object value )
	{
		switch( value )
		{
			case bool flag: return BitConverter.GetBytes( flag );
			// A byte is encoded as one byte here, whereas the checksum widens it to two.
			case byte number: return new[] { number };
			case short number: return BitConverter.GetBytes( number );
			case ushort number: return BitConverter.GetBytes( number );
			case int number: return BitConverter.GetBytes( number );
			case uint number: return BitConverter.GetBytes( number );
			case long number: return BitConverter.GetBytes( number );
			// After the exact-type check, only a ulong reaches this case.
			default: return BitConverter.GetBytes( (ulong)value );
		}
	}
}
