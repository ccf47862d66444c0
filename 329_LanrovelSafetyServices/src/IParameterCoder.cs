/*
 * Converts between raw values and parameter values for a safety parameter: encrypting from an
 * object or string and decrypting from bytes, each returning OperationResult.
 */
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.Services;

public interface IParameterCoder
{
	OperationResult<IParameterValue> EncryptValue( ISafetyParameter parameter, object value );
	OperationResult<IParameterValue> EncryptValue( ISafetyParameter parameter, string value );
	OperationResult<IParameterValue> DecryptValue( ISafetyParameter parameter, byte[] value );
}
