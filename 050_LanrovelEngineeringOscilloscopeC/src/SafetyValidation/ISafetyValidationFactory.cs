/*
 * Creates a safety validation instance.
 */
namespace Lanrovel.Engineering.Oscilloscope.Contracts.SafetyValidation
{
    public interface ISafetyValidationFactory
    {
        ISafetyValidation CreateSafetyValidation();
    }
}
