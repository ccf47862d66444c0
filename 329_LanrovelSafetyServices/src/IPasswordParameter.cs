/*
 * Password operations keyed by ParameterId: setting a password, comparing a plain password with
 * the device's or the parameter set's copy, and reading the stored uint hash from either.
 */
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.Services;

public interface IPasswordParameter
{
	OperationResult SetPassword( ParameterId parameterId, string password );
	OperationResult<bool> PasswordEqualsDevicePassword( ParameterId parameterId, string password );
	OperationResult<bool> PasswordEqualsParameterSetPassword( ParameterId parameterId, string password );

	OperationResult<uint> ReadPasswordHashFromDevice( ParameterId parameterId );
	OperationResult<uint> ReadPasswordHashFromParameterSet( ParameterId parameterId );
}
