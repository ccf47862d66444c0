using Lanrovel.Engineering.Oscilloscope.Contracts.SafetyValidation;

namespace Lanrovel.Oscilloscope2.SafetyValidation
{
    /// <summary>
    /// Creates the tool's safety validation: one for the tool that holds this factory, so that the device folder
    /// and the settings its views take stand for every later call.
    /// </summary>
    public class SafetyValidationFactory : ISafetyValidationFactory
    {
        private SafetyValidation _safetyValidation;

        public ISafetyValidation CreateSafetyValidation()
        {
            return _safetyValidation ?? (_safetyValidation = new SafetyValidation());
        }
    }
}
