/*
 * Checksum contract: four overloads take a base Checksum to start from, so a checksum can be built
 * one value at a time (bytes, string, short or a typed object); the others compute from raw bytes
 * or a whole set of parameter values, or decode a checksum.
 */
using System.Collections.Generic;
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.Services;

public interface IChecksumCalculation
{
	Checksum CalculateChecksum( byte[] value, Checksum baseChecksum );
	Checksum CalculateChecksum( string value, Checksum baseChecksum );
	Checksum CalculateChecksum( short value, Checksum baseChecksum );
	Checksum CalculateChecksum( object value, ParameterDataType dataType, Checksum baseChecksum );
	Checksum CalculateChecksum( byte[] value );
	Checksum CalculateChecksum( IEnumerable<IParameterValue> parameterValues );
	Checksum DecodeChecksum( Checksum checksum );
}
