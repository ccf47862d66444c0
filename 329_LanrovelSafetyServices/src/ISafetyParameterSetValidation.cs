/*
 * Validates the safe operating stop settings of a parameter set, returning a bool.
 */
namespace Lanrovel.Safety.Services;

public interface ISafetyParameterSetValidation
{
	bool ValidateSafeOperatingStop();
}
