/*
 * Builds an IParameterValue for a safety parameter from an object, a string or raw bytes; unlike
 * IParameterCoder it returns the value directly.
 */
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.Services;

public interface IParameterValueFactory
{
	IParameterValue CreateParameterValue( ISafetyParameter parameter, object value );
	IParameterValue CreateParameterValue( ISafetyParameter parameter, string value );
	IParameterValue CreateParameterValue( ISafetyParameter parameter, byte[] value );
}
